/*
 * Tests the game scene's upper bar, city map, building viewer, server actions started from
 * building icons, event pop-up, diary and person info. Each test calls Play with a build of the
 * GameSceneTest parts it needs. Play also takes a setup that changes the server's world before the
 * client loads it. Because GameObject.Find skips inactive objects, "Go(...) == null" is used
 * throughout to mean "hidden". Open, Icon, IconText and OptionColor read values back from the
 * built hierarchy.
 */
using System.IO;
using System.Linq;
using API;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameSceneTests : GameSceneTest
{
	/// <summary>
	/// The root of the viewer's info panels; paths below it end in the panel name.
	/// </summary>
	const string Info = "Canvas/Buildings/ContentArea/Info/";

	[Fact]
	public void J26_AgeAYear_UpdatesWorldLabelsBarsBannerAndDiary()
	{
		// Sets Smartness to 10 so the low stat blinks. A trailing newline is added to the first
		// diary entry.
		Play(Bars, w => { w.Smartness = 10; w.Diary[0] += "\n"; });
		var age = Go("Canvas/Upper Bar/Age").transform;
		Until(() => Text("Canvas/Upper Bar/Health/Percent").text == "80%" && age.localPosition.x == 0);
		Assert.Equal("صفر سالگی", Text("Canvas/Upper Bar/Age/Title").text);
		Assert.Equal("علی احمدی", Text("Canvas/Upper Bar/Character Name/Title").text);
		Assert.Equal("5 میلیون", Text("Canvas/Upper Bar/Money/Value").text);
		var health = Get<Image>("Canvas/Upper Bar/Health/Progress Bar/Bar/Fill");
		// Health is 80, so the fill is 0.8 with the shown green.
		Assert.Equal((0.8f, new Color(0.004449993f, 0.9433962f, 0.1728062f)), (health.fillAmount, health.color));
		var smart = Get<Image>("Canvas/Upper Bar/Smartness/Progress Bar/Bar/Fill");
		Until(() => Text("Canvas/Upper Bar/Smartness/Percent").text == "10%");
		var red = smart.color.r;
		Engine.Frame();
		// Between two frames the red channel changes while green stays 0.
		Assert.True(smart.color.r != red && smart.color.g == 0, "a low stat blinks red");
		Until(() => age.localPosition.x > 0);
		age.gameObject.SetActive(false);
		age.gameObject.SetActive(true);
		Until(() => Go("Canvas/Notifications") == null);

		// Puts 9 life elixirs on the server before ageing; the client inventory must show 9 after
		// the age request.
		OnServer(w => w.Owner.Items[InventoryItemType.LifeElixir] = 9);
		Click("Canvas/Bottom Bar/AgeButton");
		Until(() => GameData.world.Age == 1);
		var fade = Go("Canvas/Fade");
		Assert.NotNull(fade);
		Assert.Equal(9, GameData.Inventory.GetValue(InventoryItemType.LifeElixir));
		Until(() => Text("Canvas/Upper Bar/Age/Title").text == "1 سالگی" && age.localPosition.x == 0);
		// Ageing raises money from 5 to 6 million and plays the money animator's Increase state.
		Assert.Equal("6 میلیون", Text("Canvas/Upper Bar/Money/Value").text);
		Assert.Equal("Increase", Get<Animator>("Canvas/Upper Bar/Money").CurrentState);
		Until(() => Text("Canvas/Notifications/Mask/Text")?.text?.StartsWith("1 ساله شدم. ") == true);
		// Waits until the fade is gone and every action icon has been saved as res_<Icon>.png in
		// persistentDataPath.
		Until(() => !fade.activeSelf && GameData.world.Actions.All(a => File.Exists(Application.persistentDataPath + "/res_" + a.Icon + ".png")));
		Until(() => Go("Canvas/Notifications") == null && Get<Image>("Canvas/Upper Bar/Avatar Box/Avatar").sprite != null);
	}

	/// <summary>
	/// A building counts as open when its button is interactable, and its board must be visible
	/// exactly then.
	/// </summary>
	static bool Open(string building)
	{
		bool open = Get<Button>("Canvas/Mask/Game/Buildings/" + building).interactable;
		Assert.Equal(open, Go($"Canvas/Mask/Game/Buildings/{building}/Board") != null);
		return open;
	}

	[Fact]
	public void J27_Buildings_OpenByTheWorldAndHomeEndsTutorial()
	{
		// At age 17 the child buildings are open and the adult ones and Prison are closed. After
		// one age step the adult buildings open, and Prison stays closed.
		Play(() => { Bars(); Map(); Viewer(); }, w => w.Age = 17);
		string[] adult = { "Work", "Bank", "CrimeCenter", "TradeCenter" };
		Assert.All(new[] { "Home", "School", "Terminal", "Beauty Salon", "Amusement Park" }, b => Assert.True(Open(b), b));
		Assert.All(adult.Append("Prison"), b => Assert.False(Open(b), b));

		Click("Canvas/Bottom Bar/AgeButton");
		Until(() => Open("Work"));
		Assert.All(adult, b => Assert.True(Open(b), b));
		Assert.False(Open("Prison"));

		// The tutorial is at step 1 until Home is opened, and opening Home sets it to 0.
		Assert.Equal(1, Settings.Data.TutorialStep);
		Hidden(Go("Canvas/Mask/Game/Buildings")).SetActive(true);
		Click("Canvas/Mask/Game/Buildings/Home");
		Assert.Equal("خانه", Text("Canvas/Buildings/TitleArea/Title").text);
		Assert.Equal(0, Settings.Data.TutorialStep);
	}

	/// <summary>
	/// The viewer's icons are the Content object's children, in the order shown.
	/// </summary>
	static Transform Icons => Go("Canvas/Buildings/Scroll View/Viewport/Content").transform;
	static GameObject Icon(int i, string child = null) => child == null ? Icons.GetChild(i).gameObject : Icons.GetChild(i).Find(child).gameObject;
	static bool Shows(int i, string child) => Icon(i, child).activeSelf;
	static string IconText(int i, string child) => Icon(i, child).GetComponent<RTLTMPro.RTLTextMeshPro>().text;
	static string IconTitle(int i) => IconText(i, "Title");

	[Fact]
	public void J28_BuildingViewer_TabsIconsPagesAndBack()
	{
		Play(Viewer);
		BuildingViewer.Instance.ShowBuilding(Building.Home);
		Assert.Equal("خانه", Text("Canvas/Buildings/TitleArea/Title").text);
		Assert.Equal("شهر تهران", Text(Info + "General/Subtitle").text);
		Assert.Equal(new[] { "خانواده", "خانه" }, Enumerable.Range(1, 2).Select(i => Text($"Canvas/Buildings/Tabs/Tab{i}/Title").text));
		// The selected tab is not interactable and has a white title.
		Assert.False(Get<Button>("Canvas/Buildings/Tabs/Tab1").interactable);
		Assert.Equal(Color.white, Text("Canvas/Buildings/Tabs/Tab1/Title").color);
		Assert.Equal(new[] { "مادر", "پدر", "پدربزرگ" }, Enumerable.Range(0, Icons.childCount).Select(IconTitle));
		Assert.Equal(0.8f, Icon(0, "Progress").GetComponent<Image>().fillAmount);
		// The third icon shows the Dead marker and no progress; the first shows progress but no
		// Dead marker.
		Assert.True(Shows(2, "Dead") && !Shows(0, "Dead") && !Shows(2, "Progress"));

		Click("Canvas/Buildings/Tabs/Tab2");
		Assert.True(Get<Button>("Canvas/Buildings/Tabs/Tab1").interactable);
		Assert.Equal("مهمانی", IconTitle(1));
		// On the second tab, the second icon has a 3 million cost with the cost tag. It is
		// disabled, and the first icon shows no cost.
		Assert.Equal(("3 میلیون", "cost"), (IconText(1, "CostIncome/Value"), Icon(1, "CostIncome").GetComponent<Image>().sprite.name));
		Assert.True(Shows(1, "Disabled") && !Icon(1).GetComponent<Button>().interactable && !Shows(0, "CostIncome"));

		Click("Canvas/Buildings/Tabs/Tab1");
		Icon(0).GetComponent<Button>().onClick.Invoke();
		// curPage holds the open tab index and then the icon index.
		Assert.Equal(new[] { 0, 1 }, BuildingViewer.Instance.curPage);
		Assert.Null(Go(Info + "General"));
		Assert.Equal((World.MotherName, "مادر\r\n25 ساله"), (Text(Info + "Person/Name").text, Text(Info + "Person/RelationAge").text));
		Assert.Equal("رابطه", Text(Info + "Person/ProgressItem1/Title").text);
		// A person page shows two progress items, and the Dead marker stays hidden for a living
		// person.
		Assert.True(Go(Info + "Person/ProgressItem2") != null && Go(Info + "Person/ProgressItem3") == null && Go(Info + "Person/Avatar/Dead") == null);
		Assert.Equal(new[] { "گفتگو", "هدیه" }, Enumerable.Range(0, Icons.childCount).Select(IconTitle));

		Click("Canvas/Buildings/BackButton");
		Assert.Equal("شهر تهران", Text(Info + "General/Subtitle").text);
		Assert.Equal(3, Icons.childCount);
		Click("Canvas/Buildings/BackButton");
		Assert.Null(Go("Canvas/Buildings"));
	}

	[Fact]
	public void J28_BuildingInfo_EachKind()
	{
		Play(Viewer, w => (w.Employed, w.Job, w.Salary) = (true, "کارمند بانک|بانک ملی", 60000000));
		var viewer = BuildingViewer.Instance;
		viewer.ShowBuilding(Building.School);
		Assert.Equal(("مدرسه تهران", "پیش‌دبستانی", "نمره"), (Text(Info + "School/Name").text, Text(Info + "School/Level").text, Text(Info + "School/ProgressItem1/Title").text));
		var fill = Get<Image>(Info + "School/ProgressItem1/ProgressBar/Fill");
		// A fill of 0.3 is drawn in the shown yellow.
		Assert.Equal((0.3f, new Color(1, 0.9433962f, 0.1728062f)), (fill.fillAmount, fill.color));

		viewer.ShowBuilding(Building.Work);
		Assert.Null(Go(Info + "School"));
		// Job "A|B" is shown as name A and workplace B. Salary 60000000 is shown with thousands
		// separators.
		Assert.Equal(("کارمند بانک", "بانک ملی", "حقوق سالیانه: 60,000,000"), (Text(Info + "Work/Name").text, Text(Info + "Work/Workplace").text, Text(Info + "Work/Salary").text));
		Assert.Equal(("5 میلیون", "income"), (IconText(0, "CostIncome/Value"), Icon(0, "CostIncome").GetComponent<Image>().sprite.name));

		viewer.ShowBuilding(Building.SkillCenter);
		Assert.Equal(("مهارت‌ها", "سطح 0"), (Text(Info + "Skill/Title").text, Text(Info + "Skill/Subtitle").text));

		viewer.ShowBuilding(Building.AmusementPark);
		Assert.Equal(("شهربازی", ""), (Text(Info + "General/Title").text, Text(Info + "General/Subtitle").text));
		Assert.Null(Go(Info + "General/Icon"));

		viewer.ShowBuilding(Building.Home);
		Assert.NotNull(Go(Info + "General/Icon"));
		Icon(2).GetComponent<Button>().onClick.Invoke();
		// The third Home icon is a dead relative, so the Dead marker shows and the progress items
		// are hidden.
		Assert.Equal("پدربزرگ\r\n78 ساله", Text(Info + "Person/RelationAge").text);
		Assert.True(Go(Info + "Person/Avatar/Dead") != null && Go(Info + "Person/ProgressItem1") == null);
	}

	[Fact]
	public void J28_ServerActions_PaidRefusedClosingAndEasterEgg()
	{
		// Starts with 2,500,000 money. The first paid action brings it to 500,000 and raises
		// MotherLove from 80 to 90. Repeating it can't be paid, so the not-enough-money dialog
		// opens, the server records one "dsa" request, and the viewer stays open.
		Play(Viewer, w => (w.Money, w.Employed, w.Job, w.Salary) = (2500000, true, "کارگر|کارخانه", 1));
		var viewer = BuildingViewer.Instance;
		viewer.ShowBuilding(Building.Home);
		Icon(0).GetComponent<Button>().onClick.Invoke();
		var love = Get<Image>(Info + "Person/ProgressItem1/ProgressBar/Fill");
		Assert.Equal(0.8f, love.fillAmount);
		Icon(1).GetComponent<Button>().onClick.Invoke();
		Until(() => GameData.world.Money == 500000);
		Assert.Equal((500000L, 90), (World.Money, World.MotherLove));
		Assert.Equal(0.9f, Get<Image>(Info + "Person/ProgressItem1/ProgressBar/Fill").fillAmount);

		Icon(1).GetComponent<Button>().onClick.Invoke();
		Assert.NotNull(Go("Canvas/dlgNotEnoughMoney/btnVideo"));
		Assert.Single(Server.Received, "dsa");
		Assert.NotNull(Go("Canvas/Buildings"));

		viewer.ShowBuilding(Building.Work);
		// This work action clears Employed on the server and closes the viewer, leaving
		// curBuilding null.
		Icon(1).GetComponent<Button>().onClick.Invoke();
		Until(() => Go("Canvas/Buildings") == null);
		Assert.False(World.Employed);
		Assert.Null(viewer.curBuilding);

		viewer.ShowBuilding(Building.AmusementPark);
		Assert.Equal("تخم مرغ شانسی", IconTitle(1));
		// The amusement park's second icon opens the easter egg and its particles and closes the
		// viewer.
		Icon(1).GetComponent<Button>().onClick.Invoke();
		Assert.True(Go("Canvas/EasterEgg") != null && Go("Particles") != null && Go("Canvas/Buildings") == null);
	}

	/// <summary>
	/// Returns the background colour of option i (1-based).
	/// </summary>
	static Color OptionColor(int i) => Get<Image>($"Canvas/Popup/OptionsArea/Option{i}").color;

	[Fact]
	public void J29_Popup_ShowsEventAndSendsTheOption()
	{
		// Clears the server's notifications and adds notification 1, which shows as the pop-up
		// once the scene loads.
		Play(() => { Viewer(); PopupDialog(); }, w => { w.Notifications.Clear(); Server.Notify(w, 1); });
		Until(() => Go("Canvas/Popup") != null);
		Assert.Equal(("دعوا", "دعوا", "یکی از همکلاسی‌ها با تو دعوا راه انداخت."), (Text("Canvas/Popup/TitleText").text, Text("Canvas/Popup/TitleText Shadow").text, Text("Canvas/Popup/PopupText").text));
		Assert.Equal("به معلم بگو", Text("Canvas/Popup/OptionsArea/Option3/Option3Text").text);
		// Only three options are shown, and there is no person box for this event.
		Assert.True(Go("Canvas/Popup/OptionsArea/Option4") == null && Go("Canvas/Popup/PersonInfo") == null);
		Until(() => Get<Image>("Canvas/Popup/TextArea/Icon").sprite != null);

		// Choosing option 3 sends it to the server. The pop-up closes, the notification list
		// empties, and the event's outcome ends the last diary entry.
		Click("Canvas/Popup/OptionsArea/Option3");
		Until(() => Go("Canvas/Popup") == null);
		Assert.Empty(GameData.world.Notifications);
		Assert.EndsWith("دعوا را به معلم گفتم.", World.Diary.Last());
	}

	[Fact]
	public void J29_Popup_LayoutsAndPersonInfo()
	{
		// Notification 2 carries person info with two progress items.
		Play(() => { Viewer(); PopupDialog(); }, w => { w.Notifications.Clear(); Server.Notify(w, 2); });
		Until(() => Go("Canvas/Popup") != null);
		Assert.Equal(World.Notifications[0].PersonInfoText, Text("Canvas/Popup/PersonInfo/Text").text);
		Assert.Equal("زیرکی", Text("Canvas/Popup/PersonInfo/ProgressArea/ProgressItem2/Title").text);
		Assert.Equal(0.9f, Get<Image>("Canvas/Popup/PersonInfo/ProgressArea/ProgressItem2/ProgressBar/Fill").fillAmount);
		Assert.True(Go("Canvas/Popup/PersonInfo/ProgressArea/ProgressItem3") == null && Go("Canvas/Popup/TextArea/Icon") != null);

		var grid = Get<Beardy.GridLayoutGroup>("Canvas/Popup/OptionsArea");
		// Each expected string holds the colours of options 1 to 3 as letters, then the cell width
		// and the column count. For example, GreenOnly "GWW860 1" means green, white, white, width
		// 860, one column.
		foreach (var (layout, expected) in new[] { (NotificationLayout.GreenOnly, "GWW860 1"), (NotificationLayout.RedOnly, "RWW860 1"), (NotificationLayout.OneRowGreenRed, "GRW440 1"),
			(NotificationLayout.TwoRowGreenRed, "GRW860 3"), (NotificationLayout.OneRow, "WWW440 2"), (NotificationLayout.SimpleVertical, "WWW860 3"),
			(NotificationLayout.TwoRowThreeColumnsMax, "WWW440 2"), (NotificationLayout.TwoRowThreeColumnsMaxLastCancel, "WWC440 2"), (NotificationLayout.VerticalWithLastCellCancel, "WWC860 3") })
		{
			// Deactivating the pop-up and replacing the notifications makes the next frame show it
			// again with the new layout.
			Go("Canvas/Popup").SetActive(false);
			GameData.world.Notifications = new[] { new ClientNotification { Title = "t", Message = "m", Options = new[] { "a", "b", "c" }, Layout = layout } };
			Engine.Frame();
			// Each colour is looked up in PopupColors, and its index picks G, R, W or C. A colour
			// outside the array gives index -1, the indexer throws, and the test fails.
			string shown = new string(Enumerable.Range(1, 3).Select(i => "GRWC"[System.Array.IndexOf(PopupColors, OptionColor(i))]).ToArray());
			Assert.Equal(expected, shown + grid.cellSize.x + " " + grid.constraintCount);
			// These test notifications carry no person info or icon, so both stay hidden.
			Assert.True(Go("Canvas/Popup/PersonInfo") == null && Go("Canvas/Popup/TextArea/Icon") == null);
		}
	}

	[Fact]
	public void J35_Diary_OpensWithEachYearAndCloses()
	{
		Play(() =>
		{
			Engine.Create("Canvas/Diary/Scroll View/Viewport/Content/Text", Txt);
			Engine.Create("Canvas/Diary", typeof(Image));
			Engine.Create("Canvas/Bottom Bar/DiaryButton", typeof(Button), typeof(AnimPaper)).GetComponent<AnimPaper>().Sprites
				= new[] { "paper0", "paper1", "paper2" }.Select(Resources.Load<Sprite>).ToArray();
		}, w => { w.Age = 2; w.Diary.AddRange(new[] { "", "دو ساله شدم." }); });
		var paper = Go("Canvas/Bottom Bar/DiaryButton").GetComponent<AnimPaper>();
		Assert.Null(Go("Canvas/Diary"));
		paper.Clicked();
		var text = Text("Canvas/Diary/Scroll View/Viewport/Content/Text");
		Until(() => text.text.Length > 0);
		// The open diary uses the last paper sprite; once closed it shows the first one again.
		Assert.Equal("paper2", Get<Image>("Canvas/Diary").sprite.name);
		Assert.Equal("\r\n\r\n<b>صفر سالگی:</b>\r\nدر شهر تهران به دنیا آمدم.</b>\r\n\r\n<b>2 سالگی:</b>\r\nدو ساله شدم.</b>", text.text);
		paper.Clicked();
		Until(() => Go("Canvas/Diary") == null);
		// The diary is hidden by then, so it is found with includeInactive set to true.
		Assert.Equal("paper0", GameObject.FindObjectsOfType<Image>(true).First(i => i.name == "Diary").sprite.name);
	}

	[Fact]
	public void J36_PersonInfo_ShowsTheCharacter()
	{
		Play(() =>
		{
			foreach (var t in new[] { "Scroll View/Viewport/Content/Desc", "Fullname/Inner" }) Engine.Create("Canvas/PersonInfo/Border/" + t, Txt);
			Engine.Create("Canvas/PersonInfo/Border/Fullname", Txt);
			Engine.Create("Canvas/PersonInfo/Border/Avatar", typeof(Image));
			Engine.Create("Canvas/PersonInfo", typeof(PersonInfoDialog)).SetActive(false);
		}, w => { w.CityId = 211; w.Achievements.Add(new ClientAchievement { Title = "اولین شغل" }); });
		// The dialog was created inactive, so it is found with includeInactive and then activated
		// before its texts are read.
		var dialog = GameObject.FindObjectsOfType<PersonInfoDialog>(true).Single().gameObject;
		dialog.SetActive(true);
		var desc = Text("Canvas/PersonInfo/Border/Scroll View/Viewport/Content/Desc");
		Assert.Equal("سن: 0سال\r\nزاده: تهران\r\nساکن: اصفهان\r\nمجموع دارایی‌ها: 5 میلیون\r\n\r\n<size=150%>موفقیت‌ها</size>\r\n* اولین شغل\r\n", desc.text);
		Assert.Equal(("علی احمدی", "علی احمدی"), (Text("Canvas/PersonInfo/Border/Fullname").text, Text("Canvas/PersonInfo/Border/Fullname/Inner").text));
		Until(() => Get<Image>("Canvas/PersonInfo/Border/Avatar").sprite != null);
		// The content's height must equal the description's preferred height, so the scroll view
		// fits the text.
		Assert.Equal(desc.preferredHeight, Get<RectTransform>("Canvas/PersonInfo/Border/Scroll View/Viewport/Content").sizeDelta.y);
	}
}
