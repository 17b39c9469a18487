/*
 * Fills the in-game profile dialog from GameData.world each time the dialog is enabled. The
 * scrolling description gets the age, birth city, current city, total wealth and achievements. The
 * dialog also shows the full name and the avatar, which is loaded asynchronously. It then sizes
 * the scroll content to the description's preferred height and sends an analytics event.
 */
using System;
using System.Text;
using RTLTMPro;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PersonInfoDialog : MonoBehaviour
{
    async void OnEnable()
    {
        RTLTextMeshPro rtl = gameObject.GetChild("Border/Scroll View/Viewport/Content/Desc").GetComponent<RTLTextMeshPro>();
        rtl.text = "سن: " + GameData.world.Age.ToString() + "سال\r\n" +
                                    "زاده: " + GameData.world.BirthCityName + "\r\n" +
                                    "ساکن: " + GameData.world.CurrentCityName + "\r\n" +
                                    "مجموع دارایی‌ها: " + GameData.world.Wealth.AsMoneyString() + GetAchivements();

        gameObject.GetChild("Border/Fullname").GetComponent<RTLTextMeshPro>().text = gameObject.GetChild("Border/Fullname/Inner").GetComponent<RTLTextMeshPro>().text = GameData.world.Fullname;
        Image avatar = gameObject.GetChild("Border/Avatar").GetComponent<Image>();
        avatar.sprite = await API.Base.Load_Resource(GameData.world.Avatar);

        RectTransform content = gameObject.GetChild("Border/Scroll View/Viewport/Content").GetComponent<RectTransform>();
        // Only the height changes, so the content scrolls over exactly the text.
        content.sizeDelta = new Vector2(content.sizeDelta.x, rtl.preferredHeight);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("DIALOG:OPEN:IN_GAME_PROFILE");
    }

    /// <summary>
    /// Returns "" when there are no achievements. Otherwise returns a larger heading followed by
    /// one "* " line per achievement title.
    /// </summary>
    private string GetAchivements()
    {
        if (GameData.world.Achievements == null || GameData.world.Achievements.Length < 1)
        {
            return "";
        }

        StringBuilder result = new StringBuilder("\r\n\r\n<size=150%>موفقیت‌ها</size>\r\n");
        foreach (API.ClientAchievement ach in GameData.world.Achievements)
        {
            result.Append("* " + ach.Title + "\r\n");
        }

        return result.ToString();
    }
}
