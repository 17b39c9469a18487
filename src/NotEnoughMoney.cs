/*
 * Shows a dialog when the player lacks money, offering either a rewarded video for the needed
 * amount or a switch to the magic-stick item dialog. The static ShowDialog stores the amount and
 * whether a video is allowed. The button handlers and a once-per-second refresh then read that
 * shared static state.
 */
using System;
using API;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NotEnoughMoney : MonoBehaviour
{
    /// <summary>
    /// Static so the static ShowDialog can set them; currentValue is both the needed amount and the
    /// reward requested after a video.
    /// </summary>
    private static long currentValue;
    private static bool showVideo;
    [SerializeField]
    private SpecialItems SpecialItemsDialogClass;
    private static GameObject Dialog;

    public static void ShowDialog(long requiredMoney)
    {
        currentValue = requiredMoney;
        // Video is offered only up to 10,000,000: 5,000,000 shows the button, 20,000,000 hides it.
        showVideo = currentValue <= 10000000;

        Dialog = GameObject.Find("Canvas/Bottom Bar")
                            .transform.parent.gameObject
                            .GetChild("dlgNotEnoughMoney");

        RefreshVideoButton();

        Dialog.SetActive(true);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("DIALOG_NOT_ENOUGH_MONEY:" + (showVideo ? "WITH_VIDEO" : "WITHOUT_VIDEO"), requiredMoney);
    }

    public async void ShowVideoClicked()
    {
        (bool result, string token) = await AdsManager.PlayRewarded("YOUR_REWARDED_AD_UNIT_ID");

        // An unfinished or failed ad ends here with no reward and the dialog left open.
        if (!result)
            return;

        GameManager.Instance.ShowLoading();

        await API.Game.AdsVideoReward(validationId: token,
                                      item: null,
                                      worldId: GameData.Current_World_ID,
                                      money: currentValue);
        // The amount is added locally after the server call, then user data is reloaded from the
        // server.
        GameData.world.Money += currentValue;

        await GameManager.Instance.ReloadUserData();

        GameManager.Instance.HideLoading();

        Dialog.SetActive(false);
    }

    public void ShowMagicDialogClicked()
    {
        this.SpecialItemsDialogClass.ShowDialog(SpecialItemTypes.MagicStick);

        Dialog.SetActive(false);
    }

    private static void RefreshVideoButton()
    {
        GameObject gVideo = Dialog.GetChild("btnVideo");

        if (!showVideo)
        {
            gVideo.SetActive(false);
            return;
        }

        Button btn = gVideo.GetComponent<Button>();
        btn.interactable = AdsManager.CanSeeAds();

        gVideo.GetChild("Text").GetComponent<RTLTMPro.RTLTextMeshPro>().text = "دیدن ویدیو تبلیغاتی " + AdsManager.TimeToAds();
        gVideo.SetActive(true);
    }

    float dt = 0;
    private void FixedUpdate()
    {
        if (!showVideo)
            return;

        // Refreshes about once a second, so the button's enabled state and countdown text follow
        // the ad timer.
        dt += Time.fixedDeltaTime;

        if (dt < 1)
            return;

        dt = 0;

        RefreshVideoButton();
    }
}
