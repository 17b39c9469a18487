/*
 * Runs the avatar-and-background-color step of the profile dialog. ShowState fills the avatar list
 * from Settings.Data.ProfileAvatars, highlights the current avatar and color swatch, and starts
 * the shared Animator's exit from the main state. SetAvatar and SetColor update curAvatarId and
 * curColor from the clicked UI element and preview them through ShowTempAvatar. SaveButtonClicked
 * checks the cost against LookPack inventory, sends both values to Auth.SetAvatar and reloads user
 * data. Start must run first, because every other method uses the animator and content objects it
 * caches.
 */
using API;
using RTLTMPro;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AvatarChange : MonoBehaviour
{
    private Animator animator;
    private GameObject cContent;
    private GameObject aContent;
    /// <summary>
    /// Index into Settings.Data.ProfileAvatars, not the avatar's Id; SaveButtonClicked and
    /// ShowTempAvatar index the array with it.
    /// </summary>
    private int curAvatarId;
    /// <summary>
    /// Pending background color, shown in the preview and sent on save.
    /// </summary>
    private Color curColor = Color.white;
    void Start()
    {
        // GameObject.Find only returns active objects, so the profile BG must be active when Start
        // runs.
        animator = GameObject.Find("Canvas/dlgProfile/BG").GetComponent<Animator>();
        aContent = GameObject.Find("Canvas/dlgProfile/BG").GetChild("AvatarState/AvatarSV/Viewport/Content");
        cContent = GameObject.Find("Canvas/dlgProfile/BG").GetChild("AvatarState/ColorSV/Viewport/Content");
    }

    public void ShowState()
    {
        // CreateIcons is async void, so the state change below starts while sprites are still
        // loading.
        CreateIcons();

        animator.SetInteger("NextState", 3);
        animator.Play("MainStateExit");
        // Moves the close button to a fixed spot for this state; CancelButtonClicked and
        // SaveButtonClicked move it back to (822, 526).
        GameObject.Find("Canvas/dlgProfile/CloseButton").GetComponent<RectTransform>().anchoredPosition = new Vector2(1051, 679);
    }

    private async void CreateIcons()
    {
        // Child 0 is kept as the template that the other entries are cloned from. Destroy is
        // deferred to the end of the frame, so indices do not shift during this loop.
        for (int i = 1; i < aContent.transform.childCount; i++)
            Destroy(aContent.transform.GetChild(i).gameObject);

        var curIcon = aContent.transform.GetChild(0);
        // Reset so the first entry is used for saving when no entry matches GameData.Avatar.
        curAvatarId = 0;

        for (int i = 0; i < Settings.Data.ProfileAvatars.Length; i++)
        {
            if (i > 0)
                curIcon = Instantiate(curIcon, curIcon.parent);
            // SetAvatar parses this name back with Substring(4). For example, "Item12" gives index
            // 12.
            curIcon.name = "Item" + i.ToString();
            Image cImage = curIcon.gameObject.GetChild("Image").GetComponent<Image>();

            // Awaiting inside the loop loads the icons one after another.
            cImage.sprite = await Base.Load_Resource(Settings.Data.ProfileAvatars[i].Avatar);

            // There are three display cases: free when AmberCost is 0, purchased when the Id is in
            // PurchasedAvatars, and otherwise the price with the cost icon shown.
            if (Settings.Data.ProfileAvatars[i].AmberCost == 0)
            {
                curIcon.gameObject.GetChild("Cost/Icon").gameObject.SetActive(false);
                curIcon.gameObject.GetChild("Cost/Value").GetComponent<RTLTextMeshPro>().text = "رایگان";
            }
            else if (GameData.PurchasedAvatars != null && GameData.PurchasedAvatars.Contains(Settings.Data.ProfileAvatars[i].Id))
            {
                curIcon.gameObject.GetChild("Cost/Icon").gameObject.SetActive(false);
                curIcon.gameObject.GetChild("Cost/Value").GetComponent<RTLTextMeshPro>().text = "خرید شده";
            }
            else
            {
                curIcon.gameObject.GetChild("Cost/Icon").gameObject.SetActive(true);
                string cAmber = Settings.Data.ProfileAvatars[i].AmberCost.ToString();
                // Pads with three spaces per digit plus one. For example, a cost of 250 becomes 10
                // spaces followed by "250".
                cAmber = new string(' ', cAmber.Length * 3) + " " + cAmber;
                curIcon.gameObject.GetChild("Cost/Value").GetComponent<RTLTextMeshPro>().text = cAmber;
            }


            // All highlights are stopped first; only the entry whose sprite path equals
            // GameData.Avatar plays and becomes the selection.
            curIcon.GetComponent<Animation>().Stop();

            if (GameData.Avatar == Settings.Data.ProfileAvatars[i].Avatar)
            {
                curIcon.GetComponent<Animation>().Play();
                curAvatarId = i;
            }
        }
        // Rebuilds the layout now so the content rect accounts for the icons that were just added.
        LayoutRebuilder.ForceRebuildLayoutImmediate(aContent.transform as RectTransform);

        curColor = GameData.Avatar_Background_Color;
        for (int i = 0; i < cContent.transform.childCount; i++)
        {
            cContent.transform.GetChild(i).GetComponent<Animation>().Stop();
            // Highlights the swatch whose Image color matches the saved background color.
            if (cContent.transform.GetChild(i).GetComponent<Image>().color == GameData.Avatar_Background_Color)
                cContent.transform.GetChild(i).GetComponent<Animation>().Play();
        }
    }

    public void CancelButtonClicked()
    {
        // Nothing is sent to the server; OnReloadUserData listeners are invoked before the state
        // animates out.
        GameManager.Instance.OnReloadUserData.Invoke();
        GameObject.Find("Canvas/dlgProfile/CloseButton").GetComponent<RectTransform>().anchoredPosition = new Vector2(822, 526);
        animator.Play("AvatarStateExit");
    }

    public async void SaveButtonClicked()
    {
        var Cost = Settings.Data.ProfileAvatars[curAvatarId].AmberCost;
        // An avatar that is already purchased is treated as free, so no inventory check applies to
        // it.
        if (GameData.PurchasedAvatars != null && GameData.PurchasedAvatars.Contains(Settings.Data.ProfileAvatars[curAvatarId].Id))
            Cost = 0;

        // For example, a cost of 50 with 30 LookPack shows the not-enough dialog and sends no
        // request.
        if (Cost > 0 && GameData.Inventory.GetValue(InventoryItemType.LookPack) < Cost)
        {
            GameManager.Instance.ShowNotEnoughDialog(InventoryItemType.LookPack, false);
            return;
        }

        GameManager.Instance.ShowLoading();
        // Sends the color converted by GameData.ColorToInt and the avatar's Id, not its list
        // index.
        var res = await Auth.SetAvatar(GameData.ColorToInt(curColor), Settings.Data.ProfileAvatars[curAvatarId].Id);
        if (!res.Success)
        {
            GameManager.Instance.HideLoading();
            GameManager.Instance.ShowToast("متاسفانه امکان تغییر آواتار وجود ندارد!");
            return;
        }

        // Awaited so the loader stays up until the user data has been reloaded.
        await GameManager.Instance.ReloadUserData();

        GameManager.Instance.HideLoading();

        GameObject.Find("Canvas/dlgProfile/CloseButton").GetComponent<RectTransform>().anchoredPosition = new Vector2(822, 526);
        animator.Play("AvatarStateExit");
    }

    public void SetColor()
    {
        // currentSelectedGameObject is the swatch just clicked, and it must carry an Image.
        curColor = EventSystem.current.currentSelectedGameObject.GetComponent<Image>().color;
        // Alpha is forced to 1 so the preview and the saved color are opaque whatever the swatch's
        // alpha.
        curColor.a = 1;
        for (int i = 0; i < cContent.transform.childCount; i++)
        {
            // Rewinding to time 0 and sampling applies the clip's first frame, so stopped swatches
            // return to their unselected look instead of freezing mid-clip.
            cContent.transform.GetChild(i).GetComponent<Animation>()["SelectionAnimation"].time = 0;
            cContent.transform.GetChild(i).GetComponent<Animation>().Sample();
            cContent.transform.GetChild(i).GetComponent<Animation>().Stop();
        }
        EventSystem.current.currentSelectedGameObject.GetComponent<Animation>().Play();
        ShowTempAvatar();
    }

    public void SetAvatar()
    {
        // The clicked object's name must be "Item" followed by digits, as written in CreateIcons;
        // otherwise int.Parse throws.
        curAvatarId = int.Parse(EventSystem.current.currentSelectedGameObject.name.Substring(4));
        for (int i = 0; i < aContent.transform.childCount; i++)
        {
            aContent.transform.GetChild(i).GetComponent<Animation>()["SelectionAnimation"].time = 0;
            aContent.transform.GetChild(i).GetComponent<Animation>().Sample();
            aContent.transform.GetChild(i).GetComponent<Animation>().Stop();
        }
        EventSystem.current.currentSelectedGameObject.GetComponent<Animation>().Play();
        ShowTempAvatar();
    }

    private async void ShowTempAvatar()
    {
        // The background color is applied at once, and the sprite only after the load completes.
        GameObject.Find("Canvas/dlgProfile/BG/AvatarPlace/BG").GetComponent<Image>().color = curColor;
        Image curAvatar = GameObject.Find("Canvas/dlgProfile/BG/AvatarPlace/BG/Avatar").GetComponent<Image>();
        curAvatar.sprite = await Base.Load_Resource(Settings.Data.ProfileAvatars[curAvatarId].Avatar);
    }
}
