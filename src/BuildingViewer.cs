/*
 * Drives a building's action dialog. ShowBuilding sets the building and resets navigation.
 * RefreshBuildingView then clears the old tabs and icons, fills the info panel, builds one tab per
 * distinct action group on the current page, and sizes the frame. Tabs and icons both come from
 * GameData.world.Actions filtered by building and page number, so world data must be loaded first.
 * curPage works as a navigation stack whose last entry is the page shown, and curPath holds the
 * matching titles. An icon click pushes a page, runs a server action that replaces the world data,
 * or opens an easter egg dialog and closes this one.
 */
using MessagePack.Formatters;
using RTLTMPro;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BuildingViewer : MonoBehaviour
{
    public GameObject BuildingsObject;

    public GameObject TabPrefab, IconPrefab;
    public Camera CurrentCamera;

    /// <summary>
    /// Resolved by path under BuildingsObject in Start; every view method uses them, so none may
    /// run before Start.
    /// </summary>
    Transform contentArea, borderObject, infoArea;
    private Transform tabArea;

    /// <summary>
    /// Assigned in Start, not Awake, so it stays null until this component's first frame.
    /// </summary>
    public static BuildingViewer Instance { get; private set; }

    /// <summary>
    /// Null when no building is shown; RefreshBuildingView returns early then, but the other view
    /// helpers read .Value and assume it is set.
    /// </summary>
    public API.Building? curBuilding = null;

    /// <summary>
    /// مسیر فعلی
    /// 0 صفحه اصلی
    /// </summary>
    public List<int> curPage = new List<int> { };

    /// <summary>
    /// مسیر فعلی
    /// نام اعمال جاری
    /// </summary>
    public List<string> curPath = new List<string> { };

    private List<Button> UsedButtons = new List<Button> { };

    public Sprite OneColBorderImage, TwoColBorderImage;


    public Sprite IncomeTagImage, CostTagImage;

    /// <summary>
    /// shomareye tab jari
    /// </summary>
    public int curTab = 1;


    // Start is called before the first frame update
    void Start()
    {
        Instance = this;
        contentArea = BuildingsObject.GetChild("Viewport/Content").transform;

        infoArea = BuildingsObject.GetChild("ContentArea/Info").transform;
        borderObject = BuildingsObject.GetChild("Border").transform;

        tabArea = BuildingsObject.GetChild("Tabs").transform;
    }


    /// <summary>
    /// Opens a building at root page 0 with an empty path and the first tab. The title is set only
    /// here, not on each refresh.
    /// </summary>
    public void ShowBuilding(API.Building building)
    {
        curBuilding = building;
        curPage.Clear();
        curPage.Add(0);
        curPath.Clear();
        SetDialogTitle();

        curTab = 1;

        RefreshBuildingView();

        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("BUILDING:OPEN:" + building.ToString());
    }

    public void RefreshBuildingView()
    {
        if (!curBuilding.HasValue)
        {
            return;
        }
        // Activates the dialog root if it is off, so ShowBuilding also opens the dialog.
        if (!BuildingsObject.activeInHierarchy)
        {
            BuildingsObject.SetActive(true);
        }
        // Old objects are cleared first, and ResizeDialog runs last because it measures the info
        // panel SetPageInfo has just filled.
        RemoveCurrentObjects();

        // اطلاعات
        SetPageInfo();

        ShowPageTabs();


        ResizeDialog();

    }

    private void ShowPageTabs()
    {
        // تب ها
        int curPageNo = curPage.Last();
        var tabs = GetTabs(curBuilding.Value, curPageNo);

        // Tab objects are named Tab1..TabN so ShowTab can find them by name.
        for (int i = 1; i <= tabs.Length; i++)
        {
            var newTab = Instantiate(TabPrefab, tabArea);

            newTab.name = "Tab" + i;
            newTab.transform.Find("Title").GetComponent<RTLTextMeshPro>().text = tabs[i - 1];

            // A copy of i is captured because the lambda would otherwise share the loop variable,
            // and every tab would get its final value, tabs.Length + 1.
            int temp = i;
            newTab.GetComponent<Button>().onClick.AddListener(() => ShowTab(temp));
        }

        // With no groups on this page the icon area is emptied and no tab is selected.
        if (tabs.Length == 0)
        {
            ShowEmptyTab();
        }
        else
        {
            // Reuses curTab so a refresh after a server action keeps the open tab; ShowTab falls
            // back to 1 if the page now has fewer tabs.
            ShowTab(curTab);
        }
    }

    private void ResizeDialog()
    {
        var building = curBuilding.Value;

        int curPageNo = curPage.Last();

        // More than four tabs switch the frame to the wide two-column layout.
        var showTwoSide = GetTabs(building, curPageNo).Length > 4;


        // Rebuilt at once so sizeDelta already reflects the new info content; read earlier, it
        // would give the previous page's height.
        LayoutRebuilder.ForceRebuildLayoutImmediate(infoArea.GetComponent<RectTransform>());

        float height = infoArea.GetComponent<RectTransform>().sizeDelta.y;


        // The scroll view gets what the info panel leaves of 1110 units: an info height of 310
        // leaves 800.
        SetTransformHeight(BuildingsObject.GetChild("Scroll View").GetComponent<RectTransform>(), 1110f - height);


        if (showTwoSide == false)
        {
            borderObject.GetComponent<Image>().sprite = OneColBorderImage;

            SetTransformX(BuildingsObject.GetChild("BackButton").GetComponent<RectTransform>(), 530.0f);
            SetTransformX(BuildingsObject.GetChild("ContentArea").GetComponent<RectTransform>(), -30);
            SetTransformX(BuildingsObject.GetChild("Spacers").GetComponent<RectTransform>(), -13.31f);
            SetTransformX(BuildingsObject.GetChild("TitleArea").GetComponent<RectTransform>(), 1600);
            SetTransformX(tabArea.GetComponent<RectTransform>(), 1252);
        }
        else
        {
            borderObject.GetComponent<Image>().sprite = TwoColBorderImage;

            SetTransformX(BuildingsObject.GetChild("BackButton").GetComponent<RectTransform>(), 290.0f);
            SetTransformX(BuildingsObject.GetChild("ContentArea").GetComponent<RectTransform>(), -262f);
            SetTransformX(BuildingsObject.GetChild("Spacers").GetComponent<RectTransform>(), -250.0f);
            SetTransformX(BuildingsObject.GetChild("TitleArea").GetComponent<RectTransform>(), 1325);
            SetTransformX(tabArea.GetComponent<RectTransform>(), 1030);
        }



        LayoutRebuilder.ForceRebuildLayoutImmediate(BuildingsObject.GetComponent<RectTransform>());
    }


    /// <summary>
    /// Only anchored x changes and y is kept; the z from localPosition is dropped when the Vector3
    /// becomes the Vector2 anchoredPosition.
    /// </summary>
    private void SetTransformX(RectTransform tr, float pos)
    {
        tr.anchoredPosition = new Vector3(pos, tr.anchoredPosition.y, tr.localPosition.z);
    }

    private void SetTransformHeight(RectTransform tr, float height)
    {
        tr.sizeDelta = new Vector2(tr.sizeDelta.x, height);
    }


    private void ShowEmptyTab()
    {
        RemoveAllIcons();
    }

    /// <summary>
    /// Resets every tab to interactable with a grey title, then disables the chosen one and makes
    /// its title white to mark it. Finally it rebuilds the icons from the actions whose group
    /// matches that tab's title.
    /// </summary>
    private void ShowTab(int tabNo)
    {
        curTab = tabNo;
        int curPageNo = curPage.Last();
        string[] tabs = GetTabs(curBuilding.Value, curPageNo);

        if (tabs.Length == 0)
        {
            curTab = 1;
            return;
        }

        // A stale index falls back to the first tab, such as 3 after the page shrank to two tabs.
        if (tabNo > tabs.Length)
        {
            curTab = 1;
            tabNo = 1;
        }

        ColorUtility.TryParseHtmlString("#525252", out var color);

        for (int i = 1; i <= tabs.Length; i++)
        {
            tabArea.Find("Tab" + i).GetComponent<Button>().interactable = true;
            tabArea.Find("Tab" + i + "/Title").GetComponent<RTLTextMeshPro>().color = color;
        }
        tabArea.Find("Tab" + tabNo).GetComponent<Button>().interactable = false;
        tabArea.Find("Tab" + tabNo + "/Title").GetComponent<RTLTextMeshPro>().color = UnityEngine.Color.white;

        string tab = tabs[tabNo - 1];
        var icons = GetIcons(curBuilding.Value, curPageNo, tab);

        // Old icons are destroyed before new ones are created, so the grid holds only this tab's
        // actions.
        RemoveAllIcons();

        foreach (var icon in icons)
        {
            GenerateIcon(icon);
        }
    }

    private void GenerateIcon(API.ClientActionIcon icon)
    {
        var newIcon = Instantiate(IconPrefab, contentArea);
        API.Base.Lazy_Load_Resource(icon.Icon, newIcon.transform.Find("Icon").GetComponent<Image>());
        newIcon.transform.Find("Title").GetComponent<RTLTextMeshPro>().text = icon.Title;

        #region progress
        // The bar shows only for progress 1 to 199; 0 and 200 or more hide it. Fill is
        // progress/100, so 45 gives 0.45.
        if (icon.Progress > 0 && icon.Progress < 200)
        {
            newIcon.GetChild("Progress").SetActive(true);
            newIcon.GetChild("ProgressBack").SetActive(true);

            newIcon.transform.Find("Progress").GetComponent<Image>().fillAmount = (icon.Progress / 100f);
            newIcon.transform.Find("Progress").GetComponent<Image>().color = GetProgressColor(icon.Progress);
        }
        else
        {
            newIcon.GetChild("Progress").SetActive(false);
            newIcon.GetChild("ProgressBack").SetActive(false);
        }
        #endregion

        // A positive RequiredMoney shows a cost tag, and -1 or below shows an income tag with the
        // absolute amount, so -500 shows 500. At 0 the tag keeps its prefab state.
        if (icon.RequiredMoney > 0)
        {
            newIcon.GetChild("CostIncome").SetActive(true);
            newIcon.GetChild("CostIncome").GetComponent<Image>().sprite = CostTagImage;
            newIcon.GetChild("CostIncome/Value").GetComponent<RTLTextMeshPro>().text = icon.RequiredMoney.AsMoneyString();
        }

        if (icon.RequiredMoney <= -1)
        {
            newIcon.GetChild("CostIncome").SetActive(true);
            newIcon.GetChild("CostIncome").GetComponent<Image>().sprite = IncomeTagImage;
            newIcon.GetChild("CostIncome/Value").GetComponent<RTLTextMeshPro>().text = (-icon.RequiredMoney).AsMoneyString();
        }

        newIcon.GetChild("Dead").SetActive(icon.Special == 1);

        // The click action is still wired below, but the button is non-interactable, so it cannot
        // fire.
        if (icon.Disabled)
        {
            newIcon.GetComponent<Button>().interactable = false;
            newIcon.GetChild("Disabled").SetActive(true);
        }

        SetIconButtonAction(newIcon.GetComponent<Button>(), icon);
    }

    private void SetIconButtonAction(Button button, API.ClientActionIcon icon)
    {
        switch (icon.ActionType)
        {
            case API.ActionType.OpenPage:
                UsedButtons.Add(button);
                button.onClick.AddListener(() =>
                {

                    // Pushes the target page onto the navigation stack and its title, with line
                    // breaks removed, onto the path; the refresh shows that page from its first
                    // tab.
                    curPage.Add(icon.IParam);
                    curPath.Add(icon.Title.Replace("\r", "").Replace("\n", ""));
                    curTab = 1;
                    RefreshBuildingView();
                });
                break;
            case API.ActionType.ServerAction:
                UsedButtons.Add(button);
                button.onClick.AddListener(async () =>
                {
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("ACTION:" + icon.Group + ":" + icon.Title + ":" + icon.PageNo);
                    // Only positive costs are checked, and the dialog gets the shortfall: a cost
                    // of 800 with 500 in hand reports 300.
                    if (icon.RequiredMoney > 0 && GameData.world.Money < icon.RequiredMoney)
                    {
                        NotEnoughMoney.ShowDialog(icon.RequiredMoney - GameData.world.Money);
                        return;
                    }

                    GameManager.Instance.ShowLoading();
                    // Loading is hidden whatever the result; on failure nothing else changes and
                    // the dialog stays as it was.
                    var res = await API.Game.Do_Server_Action(GameData.Current_World_ID, icon.ActionIndex, false);
                    GameManager.Instance.HideLoading();

                    if (res.Success)
                    {
                        // The returned world replaces the local one, and Changed is called before
                        // this dialog redraws from the new action list.
                        GameData.world = res.Response.World;
                        GameData.world.Changed();


                        // On a server-requested close, state is cleared first so a later refresh
                        // returns early instead of using the old building.
                        if (res.Response.CloseActionsDialog)
                        {
                            curBuilding = null;
                            curPage.Clear();
                            curPath.Clear();
                            HideBuilding();
                        }
                        else
                        {
                            Instance.RefreshBuildingView();
                        }
                    }

                });
                break;
            case API.ActionType.EasterEgg:
                UsedButtons.Add(button);
                button.onClick.AddListener(() =>
                {
                    EasterEgg.ShowEasterEggDialog(icon.IParam, icon.ActionIndex);

                    curBuilding = null;
                    curPage.Clear();
                    curPath.Clear();
                    HideBuilding();
                });
                break;
            case API.ActionType.OpenUrlInternal:
            case API.ActionType.OpenUrlExternal:
                break;
        }
    }


    private void SetPageInfo()
    {
        int curPageNo = curPage.Last();
        BuildingInfo.SetInfo(infoArea, curBuilding.Value, curPageNo);
    }

    private void SetDialogTitle()
    {
        this.BuildingsObject.transform.Find("TitleArea/Title").GetComponent<RTLTextMeshPro>().text = BuildingInfo.GetBuildingName(curBuilding.Value);
    }

    private void RemoveCurrentObjects()
    {
        RemoveAllIcons();

        while (tabArea.childCount > 0)
        {
            var tmpButton = tabArea.GetChild(0).GetComponent<Button>();
            if (tmpButton != null)
            {
                tmpButton.onClick.RemoveAllListeners();
            }

            // DestroyImmediate lets the while loop end: the child goes at once and childCount
            // falls, while a deferred Destroy would leave child 0 in place forever.
            DestroyImmediate(tabArea.GetChild(0).gameObject);
        }

        // Info children are only deactivated, not destroyed.
        for (int i = 0; i < infoArea.childCount; i++)
        {
            infoArea.GetChild(i).gameObject.SetActive(false);
        }
    }

    private void RemoveAllIcons()
    {
        while (contentArea.childCount > 0)
        {
            var tmpButton = contentArea.GetChild(0).GetComponent<Button>();
            if (tmpButton != null)
            {
                tmpButton.onClick.RemoveAllListeners();
            }


            DestroyImmediate(contentArea.GetChild(0).gameObject);
        }
    }

    public void HideBuilding()
    {
        RemoveCurrentObjects();


        BuildingsObject.SetActive(false);
    }


    private static Color colGreen = new Color(0.004449993f, 0.9433962f, 0.1728062f, 1f);
    private static Color colYellow = new Color(1f, 0.9433962f, 0.1728062f, 1f);
    private static Color colRedLight = new Color(255f / 255, 0f / 255, 0f / 255);

    /// <summary>
    /// Maps progress to a colour: 70 and above is green, 31 to 60 yellow, 20 and below red, with
    /// linear blends between. For 65, t = 10 × (0.65 − 0.6) = 0.5, halfway from yellow to green.
    /// For 25, t = 0.5, halfway from red to yellow.
    /// </summary>
    private UnityEngine.Color GetProgressColor(byte v)
    {
        if (v >= 70)
        {
            // green
            return colGreen;
        }
        else if (v > 60)
        {
            // از زرد به سبز
            return Color.Lerp(colYellow, colGreen, 10 * (v / 100f - 0.6f));
        }
        else if (v > 30)
        {
            // زرد
            return colYellow;
        }
        else if (v > 20)
        {
            // از قرمز به زرد
            return Color.Lerp(colRedLight, colYellow, 10 * (v / 100f - 0.2f));
        }
        else
        {
            // قرمز
            return colRedLight;
        }



    }


    /// <summary>
    /// Returns this building's actions on this page whose group equals the tab title after trimming
    /// both, in GameData.world.Actions order.
    /// </summary>
    private API.ClientActionIcon[] GetIcons(API.Building building, int pageNo, string group)
    {
        List<API.ClientActionIcon> r = new List<API.ClientActionIcon>();
        foreach (var item in GameData.world.Actions)
        {
            if (item.Building == building && item.PageNo == pageNo && item.Group.Trim() == group.Trim())
            {
                r.Add(item);
            }
        }
        return r.ToArray();
    }
    /// <summary>
    /// Collects trimmed group names in first-seen order without duplicates, so groups "A", "B ",
    /// "A" give tabs A then B. Tab numbers elsewhere are 1-based positions in this array.
    /// </summary>
    private string[] GetTabs(API.Building building, int pageNo)
    {
        List<string> r = new List<string>();
        foreach (var item in GameData.world.Actions)
        {

            if (item.Building == building && item.PageNo == pageNo)
            {
                string group = item.Group.Trim();
                if (!r.Contains(group))
                {
                    r.Add(group);
                }
            }
        }
        return r.ToArray();
    }

    void OnDisable()
    {
        RemoveCurrentObjects();
    }


    /// <summary>
    /// Amounts under 1000 print with digit grouping; larger ones are divided by their scale,
    /// rounded up and printed with one decimal plus the scale word. For 1500: 1500/1000 = 1.5,
    /// Ceiling gives 2, shown as 2.0 with the thousand word. 999,999 becomes 1,000.0 thousand.
    /// </summary>
    private string Money_To_String(long money)
    {
        //رقم صفر تا 999 تومان	عدد نمایش داده میشود
        //رقم هزار تا 999 هزار تومان	398 هزار 
        //رقم 1 میلیون تا 999 میلیون تومان	398 میلیون 
        //رقم 1 میلیارد الی 999 میلیارد تومان	398 میلیارد 
        //رقم 1 هزار میلیارد الی 999 هزار میلیارد تومان	398 هزار میلیارد 

        if (money < 1000)
        {
            return money.ToString("N0");
            //less than thousand
        }
        else if (money < 1000000)
        {
            // thousand
            return Math.Ceiling(money / 1000.0).ToString("N1") + " هزار";
        }
        else if (money < 1000000000)
        {
            //million
            return Math.Ceiling(money / 1000000.0).ToString("N1") + " میلیون";
        }
        else if (money < 1000000000000)
        {
            //Billion
            return Math.Ceiling(money / 1000000000.0).ToString("N1") + " میلیارد";
        }
        else if (money < 1000000000000000)
        {
            //Trillion
            return Math.Ceiling(money / 1000000000000.0).ToString("N1") + " هزار میلیارد";
        }

        //Quadrillion
        return Math.Ceiling(money / 1000000000000000.0).ToString("N1") + " میلیون میلیارد";
    }

}
