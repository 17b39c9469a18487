/*
 * Shows or hides a promotion icon and dialog according to GameData.Promotion. While enabled it
 * listens for user-data reloads to re-check the promotion, and every 300 seconds of fixed time it
 * asks GameManager to reload user data, which leads to that check. Clicking the icon loads the
 * banner before opening the dialog, and a successful purchase clears the promotion and hides both.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

public class Promotion : MonoBehaviour
{
    [SerializeField] private GameObject PromotionDialog;
    [SerializeField] private GameObject PromotionIcon;

    private float dt;

    private void Start()
    {
        RefreshData();
    }
    private void FixedUpdate()
    {
        dt += Time.fixedDeltaTime;
        if (dt < 300) return; dt = 0f;
        UniTask.Create(() => GameManager.Instance.ReloadUserData());
    }
    private void RefreshData()
    {
        if (GameData.Promotion == null)
        {
            if (PromotionDialog.activeInHierarchy) PromotionDialog.SetActive(false);
            if (PromotionIcon.activeInHierarchy) PromotionIcon.SetActive(false);
            return;
        }
        if (!PromotionIcon.activeInHierarchy) PromotionIcon.SetActive(true);
    }
    private void OnEnable()
    {
        GameManager.Instance.OnReloadUserData.AddListener(RefreshData);
        PromotionIcon.GetComponent<Button>().onClick.AddListener(ShowPromotionDialog);
    }
    private async void ShowPromotionDialog()
    {
        Sprite new_image = await API.Base.Load_Resource(GameData.Promotion.BannerImage);
        // If the banner fails to load, the dialog stays closed and ShowedPromotion is left
        // unchanged.
        if (new_image == null) return;
        PromotionDialog.GetChild("Background").GetComponent<Image>().sprite = new_image;
        PromotionDialog.SetActive(true);
        GameData.ShowedPromotion = true;
    }
    public async void StartPromotionPurchase()
    {
        var success = await GameManager.Shopping.PurchasePromotion();
        if (success)
        {
            // With the promotion cleared, a later RefreshData call keeps both the icon and the
            // dialog hidden.
            GameData.Promotion = null;
            PromotionDialog.SetActive(false);
            PromotionIcon.SetActive(false);
        }
    }
    private void OnDisable()
    {
        GameManager.Instance.OnReloadUserData.RemoveListener(RefreshData);
        PromotionIcon.GetComponent<Button>().onClick.RemoveListener(ShowPromotionDialog);
    }
}
