/*
 * Displays the first pending server notification as a modal popup with up to six option buttons,
 * an icon or person panel, and per-layout button colours and grid sizing. Update checks
 * GameData.world each frame and fills and opens the popup whenever notifications are waiting and
 * it is hidden. A button press sends the chosen option index to the server, replaces the world
 * with the response and hides the popup. Child objects are found once and cached, while button
 * listeners are attached on enable and removed on disable.
 */
using System;
using Newtonsoft.Json;
using RTLTMPro;
using TMPro;
using API;
using UnityEngine;
using UnityEngine.UI;

public class Popup : MonoBehaviour
{
    GameObject go; // Main GameObject
    GameObject gOption1, gOption2, gOption3, gOption4, gOption5, gOption6, gPersonInfo;

    RTLTextMeshPro txtTitle, txtText, txtTitleShadow,

        txtOption1, txtOption2, txtOption3,
        txtOption4, txtOption5, txtOption6,
        txtPersonInfo;

    Image imgIcon;
    public Color GreenColor;
    public Color RedColor;
    public Color ColorDefault;
    public Color CancelColor;

    /// <summary>
    /// Fixed endpoints for the progress bar colours, blended in GetProgressColor.
    /// </summary>
    static Color colGreen = new Color(0.004449993f, 0.9433962f, 0.1728062f);
    static Color colYellow = new Color(1,0.9433962f, 0.1728062f);
    static Color colRedLight = new Color(1,0,0);

    private void OnEnable()
    {
        // Child lookups run only on the first enable; later enables reuse the cached references.
        if (go == null)
        {
            go = GetGO();

            imgIcon = go.GetChild("Icon").GetComponent<Image>();

            txtTitle = go.GetChild("TitleText").GetComponent<RTLTextMeshPro>();
            txtTitleShadow = go.GetChild("TitleText Shadow").GetComponent<RTLTextMeshPro>();
            txtText = go.GetChild("PopupText").GetComponent<RTLTextMeshPro>();

            gOption1 = go.GetChild("Option1");
            gOption2 = go.GetChild("Option2");
            gOption3 = go.GetChild("Option3");
            gOption4 = go.GetChild("Option4");
            gOption5 = go.GetChild("Option5");
            gOption6 = go.GetChild("Option6");
            gPersonInfo = go.GetChild("PersonInfo");

            txtOption1 = go.GetChild("Option1Text").GetComponent<RTLTextMeshPro>();
            txtOption2 = go.GetChild("Option2Text").GetComponent<RTLTextMeshPro>();
            txtOption3 = go.GetChild("Option3Text").GetComponent<RTLTextMeshPro>();
            txtOption4 = go.GetChild("Option4Text").GetComponent<RTLTextMeshPro>();
            txtOption5 = go.GetChild("Option5Text").GetComponent<RTLTextMeshPro>();
            txtOption6 = go.GetChild("Option6Text").GetComponent<RTLTextMeshPro>();
            txtPersonInfo = gPersonInfo.GetChild("Text").GetComponent<RTLTextMeshPro>();
        }

        // Listeners are added on every enable and cleared in OnDisable, so they do not pile up
        // across enable cycles. Button n sends option index n-1.
        gOption1.GetComponent<Button>().onClick.AddListener(Option1Clicked);
        gOption2.GetComponent<Button>().onClick.AddListener(Option2Clicked);
        gOption3.GetComponent<Button>().onClick.AddListener(Option3Clicked);
        gOption4.GetComponent<Button>().onClick.AddListener(Option4Clicked);
        gOption5.GetComponent<Button>().onClick.AddListener(Option5Clicked);
        gOption6.GetComponent<Button>().onClick.AddListener(Option6Clicked);
    }

    /// <summary>
    /// Acts on the front notification, the one Update displayed. The popup is hidden whether or not
    /// the call succeeds; on success the server's world replaces the local one, so whether the
    /// popup reopens depends on the Notifications of that new world.
    /// </summary>
    async void DoAction(byte optionNo) {
        var notification = GameData.world.Notifications[0];

        GameManager.Instance.ShowLoading();

        var response = await API.Game.Do_Server_Event_Action(worldId: GameData.Current_World_ID, 
                                                             index: notification.ActionIndex, 
                                                             option: optionNo);

        GameManager.Instance.HideLoading();

        if (response.Success) {
            GameData.world = response.Response.world;
            GameData.world.Changed();

            // The server decides whether the building view closes, with its current building, page
            // and path cleared first, or only refreshes.
            if (response.Response.CloseActionsDialog){
                BuildingViewer.Instance.curBuilding = null;
                BuildingViewer.Instance.curPage.Clear();
                BuildingViewer.Instance.curPath.Clear();

                BuildingViewer.Instance.HideBuilding();
            } else {
                BuildingViewer.Instance.RefreshBuildingView();
            }
            
        }

        go.SetActive(false);
    }

    void Option1Clicked() {
        DoAction(0);
    }

    void Option2Clicked() {
        DoAction(1);
    }

    void Option3Clicked() {
        DoAction(2);
    }

    void Option4Clicked() {
        DoAction(3);
    }

    void Option5Clicked() {
        DoAction(4);
    }

    void Option6Clicked() {
        DoAction(5);
    }

    private void Update()
    {
        if (GameData.world != null)
            if (GameData.world.Notifications.Length > 0)
            {
                // The popup is filled only while hidden, so it is built once per showing rather
                // than every frame.
                if (!go.activeInHierarchy)
                {
                    var notification = GameData.world.Notifications[0];

                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("POPUP:OPEN:" + GameData.Current_World_ID);
                    
                    txtTitle.text = notification.Title;
                    txtTitleShadow.text = notification.Title;
                    txtText.text = notification.Message;

                    // All six options are hidden first, then the first N are labelled and shown;
                    // options past the sixth have no button.
                    gOption1.SetActive(false);
                    gOption2.SetActive(false);
                    gOption3.SetActive(false);
                    gOption4.SetActive(false);
                    gOption5.SetActive(false);
                    gOption6.SetActive(false);

                    if (notification.Options.Length > 0)
                    {
                        txtOption1.text = notification.Options[0];
                        gOption1.SetActive(true);
                    }

                    if (notification.Options.Length > 1)
                    {
                        txtOption2.text = notification.Options[1];
                        gOption2.SetActive(true);
                    }

                    if (notification.Options.Length > 2)
                    {
                        txtOption3.text = notification.Options[2];
                        gOption3.SetActive(true);
                    }

                    if (notification.Options.Length > 3)
                    {
                        txtOption4.text = notification.Options[3];
                        gOption4.SetActive(true);
                    }

                    if (notification.Options.Length > 4)
                    {
                        txtOption5.text = notification.Options[4];
                        gOption5.SetActive(true);
                    }

                    if (notification.Options.Length > 5)
                    {
                        txtOption6.text = notification.Options[5];
                        gOption6.SetActive(true);
                    }

                    // Gets the option count, which some layouts use as the grid constraint and to
                    // pick the cancel button.
                    SetLayout(notification.Layout, notification.Options.Length);

                    // A person info text switches to the person panel with progress bars and the
                    // avatar; without it the panel is hidden and the notification's own icon is
                    // used.
                    if (notification.PersonInfoText != null){ // Just for NotificationLayout to be TwoRowThreeColumnsMax or TwoRowThreeColumnsMaxLastCancel                    
                        go.GetChild("PersonInfo").SetActive(true);

                        go.GetChild("PersonInfo/Text").GetComponent<RTLTextMeshPro>().text 
                            = notification.PersonInfoText;

                        for (int i = 1; i <= 3; i++)
                        {
                            var item = go.GetChild("PersonInfo/ProgressArea/ProgressItem" + i); // item = GameObject

                            // Items beyond the number of titles are hidden: with two titles, items
                            // 1 and 2 show and item 3 is hidden. Values use the same index, so
                            // PersonProgressValues needs at least as many entries as there are
                            // titles.
                            if (notification.PersonProgressTitles.Length < i){
                                item.SetActive(false);
                            } else {
                                item.SetActive(true);
                                item.GetChild("Title").GetComponent<RTLTextMeshPro>().text = notification.PersonProgressTitles[i-1];
                                // Values are percentages: 45 fills the bar to 0.45.
                                item.GetChild("ProgressBar/Fill").GetComponent<Image>().fillAmount = notification.PersonProgressValues[i-1]/100f;
                                item.GetChild("ProgressBar/Fill").GetComponent<Image>().color = GetProgressColor(notification.PersonProgressValues[i-1]);
                            }
                        }

                        SetIcon(notification.Avatar);
                    } else {
                        // Icon instead of Person
                        go.GetChild("PersonInfo").SetActive(false);
                        SetIcon(notification.Icon);
                    }

                    // Activating before the rebuild lets the forced passes below lay out the new
                    // text and options in this same frame; the true argument includes inactive
                    // children.
                    go.SetActive(true);

                    // Force Rebuild UI
                    foreach (var grid in go.GetComponentsInChildren<Beardy.GridLayoutGroup>(true))
                        LayoutRebuilder.ForceRebuildLayoutImmediate(grid.GetComponent<RectTransform>());

                    foreach (var grid in go.GetComponentsInChildren<VerticalLayoutGroup>(true))
                        LayoutRebuilder.ForceRebuildLayoutImmediate(grid.GetComponent<RectTransform>());

                    foreach (var grid in go.GetComponentsInChildren<LayoutGroup>(true))
                        LayoutRebuilder.ForceRebuildLayoutImmediate(grid.GetComponent<RectTransform>());
                }
            }
    }

    /// <summary>
    /// A null or empty icon name hides the icon and skips loading; otherwise the icon is shown at
    /// once and its sprite is set when the asynchronous load finishes.
    /// </summary>
    async void SetIcon(string icon) {
        if (icon == null || icon.Length < 1) {
            go.GetChild("TextArea/Icon").SetActive(false);
            return;
        } else {
            go.GetChild("TextArea/Icon").SetActive(true);
        }

        imgIcon = go.GetChild("TextArea/Icon").GetComponent<Image>();
        imgIcon.sprite = await API.Base.Load_Resource(icon);
    }

    /// <summary>
    /// Each listed layout sets every option colour, the cell width (860 or 440) and the constraint
    /// count. An unlisted layout changes nothing and keeps whatever the previous notification set.
    /// </summary>
    void SetLayout(API.NotificationLayout layout, int noOfOptions) {
        var o1 = gOption1.GetComponent<Image>();
        var o2 = gOption2.GetComponent<Image>();
        var o3 = gOption3.GetComponent<Image>();
        var o4 = gOption4.GetComponent<Image>();
        var o5 = gOption5.GetComponent<Image>();
        var o6 = gOption6.GetComponent<Image>();
        var optionsArea = go.GetChild("OptionsArea").GetComponent<Beardy.GridLayoutGroup>();

        switch (layout)
        {
            case NotificationLayout.GreenOnly:
                o1.color = GreenColor;
                o6.color = o5.color = o4.color = o3.color = o2.color = ColorDefault; 
                optionsArea.cellSize = new Vector2(860, 140);
                optionsArea.constraintCount = 1;
                break;
            case NotificationLayout.RedOnly:
                o1.color = RedColor;
                o6.color = o5.color = o4.color = o3.color = o2.color = ColorDefault; 
                optionsArea.cellSize = new Vector2(860, 140);
                optionsArea.constraintCount = 1;
                break;
            case NotificationLayout.OneRowGreenRed:
                o1.color = GreenColor;
                o2.color = RedColor;
                o6.color = o5.color = o4.color = o3.color = ColorDefault; 
                optionsArea.cellSize = new Vector2(440, 140);
                optionsArea.constraintCount = 1;
                break;
            case NotificationLayout.TwoRowGreenRed:
                o1.color = GreenColor;
                o2.color = RedColor;
                o6.color = o5.color = o4.color = o3.color = ColorDefault; 
                // The constraint follows the option count here, so three options give a constraint
                // count of 3.
                optionsArea.constraintCount = noOfOptions;
                optionsArea.cellSize = new Vector2(860, 140);
                break;
            case NotificationLayout.OneRow:
                o6.color = o5.color = o4.color = o3.color = o2.color = o1.color = ColorDefault; 
                optionsArea.constraintCount = 2;
                optionsArea.cellSize = new Vector2(440, 140);
                break;
            case NotificationLayout.SimpleVertical:
                o6.color = o5.color = o4.color = o3.color = o2.color = o1.color = ColorDefault; 
                optionsArea.constraintCount = noOfOptions;
                optionsArea.cellSize = new Vector2(860, 140);
                break;
            case NotificationLayout.TwoRowThreeColumnsMax:
                o6.color = o5.color = o4.color = o3.color = o2.color = o1.color = ColorDefault; 
                optionsArea.cellSize = new Vector2(440, 140);
                optionsArea.constraintCount = 2;
                break;
            case NotificationLayout.TwoRowThreeColumnsMaxLastCancel:
                o6.color = o5.color = o4.color = o3.color = o2.color = o1.color = ColorDefault; 
                optionsArea.cellSize = new Vector2(440, 140);
                // The last shown option takes the cancel colour: with 4 options that is o4. A
                // count of 0 or above 6 recolours nothing.
                switch(noOfOptions)
                {
                    case 1: o1.color = CancelColor; break;
                    case 2: o2.color = CancelColor; break;
                    case 3: o3.color = CancelColor; break;
                    case 4: o4.color = CancelColor; break;
                    case 5: o5.color = CancelColor; break;
                    case 6: o6.color = CancelColor; break;
                }
                optionsArea.constraintCount = 2;
                break;
            case NotificationLayout.VerticalWithLastCellCancel:
                o6.color = o5.color = o4.color = o3.color = o2.color = o1.color = ColorDefault; 
                switch(noOfOptions)
                {
                    case 1: o1.color = CancelColor; break;
                    case 2: o2.color = CancelColor; break;
                    case 3: o3.color = CancelColor; break;
                    case 4: o4.color = CancelColor; break;
                    case 5: o5.color = CancelColor; break;
                    case 6: o6.color = CancelColor; break;
                }
                optionsArea.cellSize = new Vector2(860, 140);
                optionsArea.constraintCount = noOfOptions;
                break;
            default:
                break;
        }

        // Only queues a layout pass; Update also forces an immediate rebuild after showing the
        // popup.
        LayoutRebuilder.MarkLayoutForRebuild(optionsArea.transform as RectTransform);
    }
    
    /// <summary>
    /// Searches every loaded GameObject, inactive ones included, for the first whose name matches
    /// ignoring case, and returns null if none does. The truthiness test skips objects Unity
    /// reports as destroyed.
    /// </summary>
    GameObject GetGO(string name = "Popup")
    {
        GameObject[] allObjects = Resources.FindObjectsOfTypeAll<GameObject>();

        foreach (var item in allObjects)
            if (item.name.Equals(name, StringComparison.OrdinalIgnoreCase)) // -> IgnoreCase is important
                if (item) // exists
                    return item;

        return null;
    }

    private void OnDisable()
    {
        gOption1.GetComponent<Button>().onClick.RemoveAllListeners();
        gOption2.GetComponent<Button>().onClick.RemoveAllListeners();
        gOption3.GetComponent<Button>().onClick.RemoveAllListeners();
        gOption4.GetComponent<Button>().onClick.RemoveAllListeners();
        gOption5.GetComponent<Button>().onClick.RemoveAllListeners();
        gOption6.GetComponent<Button>().onClick.RemoveAllListeners();
    }

	/// <summary>
	/// Maps a progress value to a colour: 70 and up is green, 31 to 60 yellow, 20 and below red,
	/// with linear blends between. For v = 65 the blend factor is 10*(0.65-0.6) = 0.5, halfway from
	/// yellow to green; v = 25 likewise gives 0.5 between red and yellow.
	/// </summary>
	private Color GetProgressColor(byte v) {
		if (v >= 70) {
			return colGreen;
		} else if (v > 60)
		{
			return Color.Lerp(colYellow, colGreen, 10*(v/100f-0.6f));
		} else if (v > 30)
		{
			return colYellow;
		} else if (v > 20)
		{
			return Color.Lerp(colRedLight, colYellow, 10*(v/100f-0.2f));
		} else {
			return colRedLight;
		}
	}
}
