// The engine's part of loading GameScene for the game-scene tests: a world made for the user on the
// server, continued from the main menu, and the scene's objects, each part built only where a test needs it.
using System;
using System.Linq;
using RTLTMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public abstract class GameSceneTest : GameTest
{
	protected static readonly Type Txt = typeof(RTLTextMeshPro);
	protected GameServer.World World;

	/// <summary>Starts the game, gives the user a newborn world (changed by setup) and continues it into GameScene, whose objects build creates.</summary>
	protected void Play(Action build, Action<GameServer.World> setup = null)
	{
		StartGame();
		lock (Server.Sync)
		{
			World = Server.CreateWorld(Server.Users[0], "علی", "احمدی", API.Gender.Male, 111, "av_m1");
			setup?.Invoke(World);
		}
		// The main menu's reload of the user data brings the world (a reload that was already on its way does not).
		Until(() => { if (GameData.Current_World_ID != World.Id) _ = GameManager.Instance.ReloadUserData(); return GameData.Current_World_ID == World.Id; });
		SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == "GameScene") build(); };
		MainMenu.Continue_Current_World();
		Until(() => SceneManager.GetActiveScene().name == "GameScene" && !GameManager.Instance.LoadingObject.activeSelf);
		Engine.Frame();
	}

	/// <summary>Runs a server-side change while no call is answered.</summary>
	protected void OnServer(Action<GameServer.World> change) { lock (Server.Sync) change(World); }

	protected static GameObject Go(string path) => GameObject.Find(path);
	protected static GameObject Hidden(GameObject go) { go.SetActive(false); return go; }

	static GameObject Bar(string path, int max = 300)
	{
		var text = Engine.Create(path + "/Title", Txt);
		var box = Engine.Create(path, typeof(Image), typeof(AutoTextSize));
		var size = box.GetComponent<AutoTextSize>();
		(size.TextObject, size.MaxWidth, size.MinWidth, size.MaxFontSize) = (text, max, 100, 40);
		return box;
	}

	/// <summary>The upper bar (name, money, avatar, age banner, stat bars), the diary notification and the age button.</summary>
	protected static void Bars()
	{
		Bar("Canvas/Upper Bar/Character Name");
		Engine.Create("Canvas/Upper Bar/Money/Value", Txt);
		Engine.Create("Canvas/Upper Bar/Avatar Box/Avatar", typeof(Image));
		var labels = Engine.Create("Canvas/Upper Bar", typeof(UserLabels)).GetComponent<UserLabels>();
		Engine.Set(labels, "MoneyAnimator", Engine.Create("Canvas/Upper Bar/Money", typeof(Animator)).GetComponent<Animator>());
		Bar("Canvas/Upper Bar/Age").AddComponent<AgeAnim>();
		foreach (var stat in new[] { "Health", "Happiness", "Look", "Smartness" })
		{
			Engine.Create($"Canvas/Upper Bar/{stat}/Progress Bar/Bar/Fill", typeof(Image));
			Engine.Create($"Canvas/Upper Bar/{stat}/Percent", Txt);
			Engine.Create($"Canvas/Upper Bar/{stat}", typeof(CharacteristicsBar));
		}
		Engine.Create("Canvas/Notifications/Mask/Text", Txt);
		Engine.Create("Canvas/Notifications", typeof(Image));
		Engine.Create("Canvas/Diaries", typeof(DiariesNotification));
		var age = Engine.Create("Canvas/Bottom Bar/AgeButton", typeof(Image), typeof(Button), typeof(AgeButton));
		Engine.Set(age.GetComponent<AgeButton>(), "FadeObject", Hidden(Engine.Create("Canvas/Fade", typeof(Image))));
	}

	public static readonly string[] Buildings = { "Home", "School", "Prison", "Stadium", "Amusement Park", "Bank", "Beauty Salon", "Work",
		"Skill Center", "CrimeCenter", "CulturalScientificCenter", "Hospital", "Store", "TradeCenter", "Terminal" };

	/// <summary>The city map with a button and a board for each building.</summary>
	protected static void Map()
	{
		foreach (var b in Buildings)
		{
			Engine.Create($"Canvas/Mask/Game/Buildings/{b}", typeof(Image), typeof(Button));
			Engine.Create($"Canvas/Mask/Game/Buildings/{b}/Board/Title", Txt);
		}
		Engine.Create("Canvas/Mask/Game/Buildings", typeof(BuildingInteractions));
		var tutorial = Engine.Create("Canvas/TutorialGame", typeof(Animator), typeof(TutorialManagerGame)).GetComponent<TutorialManagerGame>();
		Engine.Set(tutorial, "anim", tutorial.GetComponent<Animator>());
		Engine.Set(tutorial, "characterPos", Hidden(Engine.Create("Canvas/TutorialGame/Character", typeof(Image))).GetComponent<RectTransform>());
	}

	static GameObject Progress(string path, int count)
	{
		for (int i = 1; i <= count; i++)
		{
			Engine.Create($"{path}/ProgressItem{i}/Title", Txt);
			Engine.Create($"{path}/ProgressItem{i}/ProgressBar/Fill", typeof(Image));
		}
		return Go(path);
	}

	/// <summary>The building viewer with its info panels, tab and icon prefabs, back button; the dialogs that icons open.</summary>
	protected static void Viewer()
	{
		const string v = "Canvas/Buildings", info = v + "/ContentArea/Info";
		Engine.Create(v + "/Border", typeof(Image));
		Engine.Create(v + "/TitleArea/Title", Txt);
		foreach (var part in new[] { "/Tabs", "/Scroll View", "/Scroll View/Viewport/Content", "/Spacers" }) Engine.Create(v + part, typeof(RectTransform));
		var back = Engine.Create(v + "/BackButton", typeof(Image), typeof(Button), typeof(BuildingBackButton));
		back.GetComponent<Button>().onClick.AddListener(back.GetComponent<BuildingBackButton>().Click);
		foreach (var t in new[] { "General/Title", "General/Subtitle", "Person/Name", "Person/RelationAge", "School/Name", "School/Level", "School/Subject",
			"Work/Name", "Work/Workplace", "Work/Salary", "Skill/Title", "Skill/Subtitle" }) Engine.Create($"{info}/{t}", Txt);
		foreach (var i in new[] { "General/Icon", "Person/Avatar", "School/Icon", "Work/Icon", "Skill/Icon" }) Engine.Create($"{info}/{i}", typeof(Image));
		Hidden(Engine.Create(info + "/Person/Avatar/Dead", typeof(Image)));
		Progress(info + "/Person", 4);
		foreach (var k in new[] { "School", "Work", "Skill" }) Progress($"{info}/{k}", 1);
		foreach (Transform panel in Go(info).transform) panel.gameObject.SetActive(false);

		var tab = Engine.Create("TabPrefab", typeof(Image), typeof(Button));
		Engine.Create("TabPrefab/Title", Txt);
		var icon = Engine.Create("IconPrefab", typeof(Image), typeof(Button));
		foreach (var i in new[] { "Icon", "Progress", "ProgressBack", "CostIncome", "Dead", "Disabled" }) Engine.Create("IconPrefab/" + i, typeof(Image));
		Engine.Create("IconPrefab/Title", Txt);
		Engine.Create("IconPrefab/CostIncome/Value", Txt);
		foreach (var i in new[] { "CostIncome", "Dead", "Disabled" }) Hidden(Go("IconPrefab/" + i));
		Resources.Register("TabPrefab", tab);
		Resources.Register("IconPrefab", icon);

		var viewer = Engine.Create("BuildingViewer", typeof(BuildingViewer)).GetComponent<BuildingViewer>();
		viewer.BuildingsObject = Hidden(Go(v));
		(viewer.TabPrefab, viewer.IconPrefab) = (tab, icon);
		(viewer.OneColBorderImage, viewer.TwoColBorderImage) = (Resources.Load<Sprite>("border1"), Resources.Load<Sprite>("border2"));
		(viewer.IncomeTagImage, viewer.CostTagImage) = (Resources.Load<Sprite>("income"), Resources.Load<Sprite>("cost"));
		Dialogs();
	}

	/// <summary>The dialogs beside the bottom bar that building icons open, and the particles of the easter egg.</summary>
	protected static void Dialogs()
	{
		Engine.Create("Canvas/Bottom Bar", typeof(RectTransform));
		Engine.Create("Canvas/dlgNotEnoughMoney/btnVideo", typeof(Image), typeof(Button));
		Engine.Create("Canvas/dlgNotEnoughMoney/btnVideo/Text", Txt);
		Engine.Create("Canvas/EasterEgg/ButtonDouble", typeof(Image), typeof(Button));
		Engine.Create("Canvas/EasterEgg/ButtonDouble/Text", Txt);
		foreach (var d in new[] { "Canvas/dlgNotEnoughMoney", "Canvas/EasterEgg", "Particles" }) Hidden(Engine.Create(d, typeof(RectTransform)));
	}

	/// <summary>The pop-up's option colours: green, red, default, cancel.</summary>
	protected static readonly Color[] PopupColors = { new Color(0, 1, 0), new Color(1, 0, 0), Color.white, new Color(0.5f, 0.5f, 0.5f) };

	/// <summary>The event pop-up with six options, the person box and the icon.</summary>
	protected static Popup PopupDialog()
	{
		const string p = "Canvas/Popup";
		foreach (var t in new[] { "TitleText", "TitleText Shadow", "PopupText", "PersonInfo/Text" }) Engine.Create($"{p}/{t}", Txt);
		Engine.Create(p + "/TextArea/Icon", typeof(Image));
		Engine.Create(p + "/OptionsArea", typeof(RectTransform), typeof(Beardy.GridLayoutGroup));
		for (int i = 1; i <= 6; i++)
		{
			Engine.Create($"{p}/OptionsArea/Option{i}", typeof(Image), typeof(Button));
			Engine.Create($"{p}/OptionsArea/Option{i}/Option{i}Text", Txt);
		}
		Progress(p + "/PersonInfo/ProgressArea", 3);
		Hidden(Go(p));
		var popup = Engine.Create("Canvas/PopupManager", typeof(Popup)).GetComponent<Popup>();
		(popup.GreenColor, popup.RedColor, popup.ColorDefault, popup.CancelColor) = (PopupColors[0], PopupColors[1], PopupColors[2], PopupColors[3]);
		return popup;
	}
}
