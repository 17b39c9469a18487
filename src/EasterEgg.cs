/*
 * Runs a reward dialog. A static call opens it and records which action and reward item it is for.
 * Its two buttons then claim the reward from the server, either directly or after a rewarded
 * video. On success the reward's sprite and title are shown and a CrackEgg animation plays. The
 * static fields link the two steps, so ShowEasterEggDialog must run before either button is used.
 */
using System.Linq;
using UnityEngine;
using API;
using Cysharp.Threading.Tasks;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using RTLTMPro;
using TMPro;

public class EasterEgg : MonoBehaviour
{
    private static InventoryItemType currentReward = InventoryItemType.none;
    private static int currentActionIndex = 0;

    /// <summary>
    /// The dialog is found as the "EasterEgg" child of the parent of Canvas/Bottom Bar, and a root
    /// object named Particles is activated. iParam is read as an InventoryItemType value.
    /// </summary>
    public static void ShowEasterEggDialog(int iParam, int actionIndex) {
        var dialog = GameObject.Find("Canvas/Bottom Bar").transform.parent.gameObject.GetChild("EasterEgg");
        dialog.GetChild("ButtonDouble").GetComponent<Button>().interactable = AdsManager.CanSeeAds();
        dialog.GetChild("ButtonDouble/Text").GetComponent<RTLTextMeshPro>().text = "دریافت 2 جایزه\r\n<size=80%>با دیدن ویدیو " + AdsManager.TimeToAds() + "</size>";

        dialog.SetActive(true);
        var allObjs = SceneManager.GetActiveScene().GetRootGameObjects();
        allObjs.FirstOrDefault(x => x.name == "Particles").SetActive(true);

        currentActionIndex = actionIndex;
        currentReward = (InventoryItemType)iParam;
    }

    public async void GetRewardClicked() {
        GameManager.Instance.ShowLoading();
        var res = await Game.Do_Server_Action(GameData.Current_World_ID, currentActionIndex, false, "");
        Debug.Log("Success: " + res.Success);
        // User data is reloaded whether or not the action succeeded, so the loading screen covers
        // the refresh in both cases.
        await GameManager.Instance.ReloadUserData();
        GameManager.Instance.HideLoading();
        if (!res.Success) return;

        await UniTask.NextFrame();

        this.gameObject.GetChild("Reward").GetComponent<Image>().sprite = GameManager.Shopping.GetSprite(currentReward);
        // The title goes into both the text and its Inner child.
        this.gameObject.GetChild("Reward/Text").GetComponent<RTLTextMeshPro>().text =
            this.gameObject.GetChild("Reward/Text/Inner").GetComponent<RTLTextMeshPro>().text = GameManager.Shopping.GetItemTitle(currentReward);
        this.gameObject.GetChild("Reward/Double").SetActive(false);
        this.GetComponent<Animator>().Play("CrackEgg");
    }

    public async void PlayVideoClicked() {
        if (!AdsManager.CanSeeAds()) {
            Debug.LogWarning("Cannot see ads");
            GameManager.Instance.ShowToast("متاسفانه ویدیو برای نمایش وجود ندارد!");
            return;
        }
        // Only a successful ad continues. Its zone id is sent with the true flag, while the plain
        // claim sends false and an empty string.
        var adResult = await AdsManager.PlayRewarded("YOUR_REWARDED_ZONE_ID");
        if (!adResult.success) {
            return;
        }
        GameManager.Instance.ShowLoading();
        var res = await Game.Do_Server_Action(GameData.Current_World_ID, currentActionIndex, true, adResult.zoneId);
        await GameManager.Instance.ReloadUserData();
        GameManager.Instance.HideLoading();
        if (!res.Success) return;

        await UniTask.NextFrame();

        this.gameObject.GetChild("Reward").GetComponent<Image>().sprite = GameManager.Shopping.GetSprite(currentReward);
        this.gameObject.GetChild("Reward/Text").GetComponent<RTLTextMeshPro>().text =
            this.gameObject.GetChild("Reward/Text/Inner").GetComponent<RTLTextMeshPro>().text = GameManager.Shopping.GetItemTitle(currentReward);
        // Unlike the plain claim, this path shows the Double marker on the reward.
        this.gameObject.GetChild("Reward/Double").SetActive(true);
        this.GetComponent<Animator>().Play("CrackEgg");
    }

    private float dt = 0f;
    private void FixedUpdate() {
        // Once a second of fixed time has accumulated, each later fixed step refreshes the video
        // button's enabled state and its wait-time text.
        dt += Time.fixedDeltaTime;
        if (dt < 1.0f) {
            return;
        }
        this.gameObject.GetChild("ButtonDouble").GetComponent<Button>().interactable = AdsManager.CanSeeAds();
        this.gameObject.GetChild("ButtonDouble/Text").GetComponent<RTLTextMeshPro>().text = "دریافت 2 جایزه\r\n<size=80%>با دیدن ویدیو " + AdsManager.TimeToAds() + "</size>";
    }
}
