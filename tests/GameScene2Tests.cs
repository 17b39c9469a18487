/*
 * Tests the game-scene dialogs that sit outside the building viewer: special-item trades, the
 * not-enough-money video, the easter-egg reward, game over, the city change, the in-game tutorial
 * and the main-menu button. Most tests build a small scene through Scene, which hands Play a build
 * callback that runs once GameScene loads. Each test then calls the components directly or clicks
 * them, and checks both the client's GameData world and the server's World. It also counts the
 * request names the fake server received. AdsManager keeps its ad cooldown and loaded zones in
 * static fields, so AdsReady resets them by reflection and Dispose runs it after every test.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using API;
using RTLTMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GameScene2Tests : GameSceneTest
{
	/// <summary>
	/// Assigned inside Scene's build callback, so it is only set once Scene has returned.
	/// </summary>
	SpecialItems Special;

	/// <summary>The game scene with the dialogs beside the bottom bar, the special-items dialog and the shop that names and draws the items.</summary>
	void Scene(Action more = null) => Play(() =>
	{
		// Dialogs builds the dialogs hidden. Every object the SpecialItems and NotEnoughMoney
		// components use is created in this callback, before those components are added further
		// down.
		Dialogs();
		// Each shop sprite field is set by a name built from the item, for example "Health" gives
		// the field "HealthSprite" and loads the sprite "Health". The special-items dialog later
		// shows these sprites; J30 checks that the full button shows "Look".
		var shop = Engine.Create("Shopping", typeof(ShoppingManager)).GetComponent<ShoppingManager>();
		foreach (var name in new[] { "Health", "Look", "Smartness", "Happiness", "BronzeBar", "SilverBar", "GoldBar" })
			Engine.Set(shop, name + "Sprite", Resources.Load<Sprite>(name));
		// The images and texts of the special-items dialog are created under one root, and its
		// Dialog field points to that root.
		foreach (var path in new[] { "Icon", "btnQuarter/Icon", "btnFull/Icon", "btnBronze", "btnSilver", "btnGold" })
			Engine.Create("Canvas/dlgSpecialItems/Dialog/" + path, typeof(Image));
		foreach (var path in new[] { "Title", "Title/Inner", "Value", "Desc", "btnQuarter/Text", "btnFull/Text" })
			Engine.Create("Canvas/dlgSpecialItems/Dialog/" + path, Txt);
		Special = Engine.Create("Canvas/SpecialItems", typeof(SpecialItems)).GetComponent<SpecialItems>();
		// The dialog starts hidden. Tests treat "Dialog inactive again" as the sign that a trade
		// has completed.
		Special.Dialog = Hidden(Go("Canvas/dlgSpecialItems"));
		// The field names follow the same pattern, for example "Look" gives LookIcon loaded from
		// the sprite "LookIcon", which J30 checks on the dialog's top icon.
		foreach (var name in new[] { "Money", "Health", "Happiness", "Smartness", "Look" })
			Engine.Set(Special, name + "Icon", Resources.Load<Sprite>(name + "Icon"));
		// Gives the not-enough-money dialog the SpecialItems instance, which its magic button
		// opens (checked in J31's second test).
		Engine.Set(Engine.Create("Canvas/dlgNotEnoughMoney", typeof(NotEnoughMoney)).GetComponent<NotEnoughMoney>(), "SpecialItemsDialogClass", Special);
		// Runs last inside the same build, so a test's extra objects can attach under the shared
		// ones.
		more?.Invoke();
	});

	/// <summary>
	/// Takes the same lock as OnServer, so the count is never read while the server is answering a
	/// call.
	/// </summary>
	long Count(InventoryItemType t) { lock (Server.Sync) return World.Owner.Count(t); }
	/// <summary>
	/// The not-enough-item dialog sits under GameManager, not this test's Canvas, so Scene does not
	/// build it.
	/// </summary>
	const string NotEnough = "GameManager/Canvas/NotEnoughItem/";

	/// <summary>Lets an ad be shown now: the cooldown has passed and no zone is remembered as loaded.</summary>
	static void AdsReady()
	{
		// LastAdsView and LoadedZones are private static fields, reachable only through NonPublic
		// and Static binding flags.
		var flags = BindingFlags.NonPublic | BindingFlags.Static;
		// A view time one day in the past makes any cooldown look already elapsed.
		typeof(AdsManager).GetField("LastAdsView", flags).SetValue(null, DateTime.UtcNow.AddDays(-1));
		((IDictionary)typeof(AdsManager).GetField("LoadedZones", flags).GetValue(null)).Clear();
	}

	/// <summary>
	/// AdsManager's static state outlives the test, so it is reset before the base class tears
	/// down.
	/// </summary>
	public override void Dispose()
	{
		AdsReady();
		base.Dispose();
	}

	/// <summary>
	/// Starts with 4 look packs and no health packs; Look starts at 50, shown as "50%". A quarter
	/// trade gives 50 + 25 = 75 and leaves 3 packs. A full trade reaches 100 and leaves none on the
	/// server. Trying health then shows the not-enough dialog, with a video for the quarter amount
	/// but not for the full one.
	/// </summary>
	[Fact]
	public void J30_SpecialItems_QuarterAndFullTrades_NotEnoughOffersTheShop()
	{
		Server.StartItems = new[] { (InventoryItemType.LookPack, 4L), (InventoryItemType.HealthPack, 0L) };
		Scene();
		// This overload takes the DialogType as an int.
		Special.ShowDialog((int)SpecialItems.DialogType.Look);
		Assert.Equal("ظاهر", Text("Canvas/dlgSpecialItems/Dialog/Title").text);
		Assert.Equal("میزان فعلی: 50%", Text("Canvas/dlgSpecialItems/Dialog/Value").text);
		Assert.Contains("1 کهربا", Text("Canvas/dlgSpecialItems/Dialog/btnQuarter/Text").text);
		Assert.Equal("Look", Get<Image>("Canvas/dlgSpecialItems/Dialog/btnFull/Icon").sprite.name);
		Assert.Equal("LookIcon", Get<Image>("Canvas/dlgSpecialItems/Dialog/Icon").sprite.name);
		Assert.True(Shown("Canvas/dlgSpecialItems/Dialog/btnQuarter") && !Shown("Canvas/dlgSpecialItems/Dialog/btnGold"));

		Special.QuarterClicked();
		// The trade goes through the server, so the test waits for the dialog to close before
		// checking the values.
		Until(() => !Special.Dialog.activeSelf);
		// GameData.world is the client's copy; the later asserts on World read the server's copy.
		Assert.Equal(75, GameData.world.Look);
		Assert.Equal(3, GameData.Inventory.GetValue(InventoryItemType.LookPack));
		Special.ShowDialog((int)SpecialItems.DialogType.Look);
		Special.FullClicked();
		Until(() => !Special.Dialog.activeSelf);
		Assert.Equal(100, World.Look);
		Assert.Equal(0, Count(InventoryItemType.LookPack));

		Special.ShowDialog((int)SpecialItems.DialogType.Health);
		Special.QuarterClicked();
		Assert.True(Shown(NotEnough + "btnVideo"));
		Assert.Contains("ریواس", Text(NotEnough + "Message").text);
		Special.FullClicked();
		Assert.False(Shown(NotEnough + "btnVideo"));
		// Only the two completed trades sent "ti"; the refused health attempts added no such
		// request.
		Assert.Equal(2, Server.Received.Count(p => p == "ti"));
	}

	/// <summary>
	/// Starts with one MoneyPack1 and one MoneyPack3; money starts at 5,000,000. Bronze gives
	/// 15,000,000 (+10,000,000). Gold then gives 1,015,000,000 (+1,000,000,000) and uses up the
	/// MoneyPack3. With no packs left, silver shows only a message, and bronze shows the video
	/// button.
	/// </summary>
	[Fact]
	public void J30_SpecialItems_BarTrades_NotEnoughOffersVideoOnlyForBronze()
	{
		Server.StartItems = new[] { (InventoryItemType.MoneyPack1, 1L), (InventoryItemType.MoneyPack3, 1L) };
		Scene();
		// The MagicStick dialog shows the bar buttons instead of the quarter and full buttons.
		Special.ShowDialog(SpecialItemTypes.MagicStick);
		Assert.Equal("میزان فعلی: 5,000,000", Text("Canvas/dlgSpecialItems/Dialog/Value").text);
		Assert.True(Shown("Canvas/dlgSpecialItems/Dialog/btnBronze") && Shown("Canvas/dlgSpecialItems/Dialog/btnSilver") && !Shown("Canvas/dlgSpecialItems/Dialog/btnFull"));
		Special.BronzeClicked();
		Until(() => !Special.Dialog.activeSelf);
		Assert.Equal(15000000, GameData.world.Money);
		Special.ShowDialog(SpecialItemTypes.MagicStick);
		Special.GoldClicked();
		Until(() => !Special.Dialog.activeSelf);
		Assert.Equal(1015000000, World.Money);
		Assert.Equal(0, Count(InventoryItemType.MoneyPack3));

		Special.ShowDialog(SpecialItemTypes.MagicStick);
		// The method name is used as it stands.
		Special.SilverCliecked();
		Assert.True(Shown(NotEnough + "Message") && !Shown(NotEnough + "btnVideo"));
		Assert.Contains("شمش نقره", Text(NotEnough + "Message").text);
		Special.BronzeClicked();
		Assert.True(Shown(NotEnough + "btnVideo"));
		Assert.Equal(2, Server.Received.Count(p => p == "ti"));
	}

	/// <summary>
	/// FindObjectsOfTypeAll also finds the component while its object is inactive; Single fails the
	/// test unless there is exactly one.
	/// </summary>
	NotEnoughMoney MoneyDialog => Resources.FindObjectsOfTypeAll<NotEnoughMoney>().Single();
	/// <summary>
	/// transform.Find still reaches a child under a hidden parent, which GameObject.Find would not.
	/// </summary>
	GameObject VideoButton => MoneyDialog.transform.Find("btnVideo").gameObject;

	/// <summary>
	/// With ads ready, a 3,000,000 shortfall offers a video. Watching it adds the missing 3,000,000
	/// to the starting 5,000,000, giving 8,000,000 on both sides. A second request during the
	/// cooldown disables the button and shows a countdown.
	/// </summary>
	[Fact]
	public void J31_NotEnoughMoney_VideoPaysTheMissingMoney()
	{
		Scene();
		// Called again after the scene has started, so the video is available when the dialog
		// opens.
		AdsReady();
		NotEnoughMoney.ShowDialog(3000000);
		Assert.True(MoneyDialog.gameObject.activeSelf && VideoButton.activeSelf && VideoButton.GetComponent<Button>().interactable);
		Assert.Equal("دیدن ویدیو تبلیغاتی ", VideoButton.transform.Find("Text").GetComponent<RTLTextMeshPro>().text);
		MoneyDialog.ShowVideoClicked();
		Until(() => !MoneyDialog.gameObject.activeSelf);
		Assert.Equal(8000000, World.Money);
		Assert.Equal(8000000, GameData.world.Money);

		NotEnoughMoney.ShowDialog(3000000);
		Assert.False(VideoButton.GetComponent<Button>().interactable);
		// The button text ends in a minutes:seconds countdown of 04:xx or 05:xx.
		Assert.Matches("0[45]:[0-9]{2}$", VideoButton.transform.Find("Text").GetComponent<RTLTextMeshPro>().text);
	}

	/// <summary>
	/// 10,000,001 is one over ten million, and at that amount no video button is shown. The magic
	/// button then closes the money dialog and opens the special-items dialog with its gold button.
	/// </summary>
	[Fact]
	public void J31_NotEnoughMoney_NoVideoAboveTenMillion_MagicButtonOpensTheBars()
	{
		Scene();
		AdsReady();
		NotEnoughMoney.ShowDialog(10000001);
		Assert.True(MoneyDialog.gameObject.activeSelf);
		Assert.False(VideoButton.activeSelf);
		MoneyDialog.ShowMagicDialogClicked();
		Assert.False(MoneyDialog.gameObject.activeSelf);
		Assert.True(Special.Dialog.activeSelf && Shown("Canvas/dlgSpecialItems/Dialog/btnGold"));
		Assert.Equal("پول", Text("Canvas/dlgSpecialItems/Dialog/Title/Inner").text);
	}

	/// <summary>
	/// Assigned by EggShown's build callback.
	/// </summary>
	EasterEgg Egg;

	/// <summary>The game scene with the easter egg's reward panel; the egg is shown as a tap on its icon shows it.</summary>
	void EggShown()
	{
		Scene(() =>
		{
			// The Animator is added with EasterEgg so Cracked can wait on its state.
			Egg = Engine.Create("Canvas/EasterEgg", typeof(Animator), typeof(EasterEgg)).GetComponent<EasterEgg>();
			Engine.Create("Canvas/EasterEgg/Reward/Text/Inner", Txt);
			Engine.Create("Canvas/EasterEgg/Reward/Text", Txt);
			Engine.Create("Canvas/EasterEgg/Reward", typeof(Image));
			Engine.Create("Canvas/EasterEgg/Reward/Double", typeof(Image));
		});
		// Makes sure the double-reward button is interactable, which the assert below checks.
		AdsReady();
		// Takes the world's single easter-egg action and passes its IParam and ActionIndex, as a
		// tap on its icon does.
		var icon = GameData.world.Actions.Single(a => a.ActionType == ActionType.EasterEgg);
		EasterEgg.ShowEasterEggDialog(icon.IParam, icon.ActionIndex);
		Assert.True(Shown("Canvas/EasterEgg") && Shown("Particles"));
		Assert.True(Go("Canvas/EasterEgg/ButtonDouble").GetComponent<Button>().interactable);
		Assert.StartsWith("دریافت 2 جایزه", Text("Canvas/EasterEgg/ButtonDouble/Text").text);
	}

	/// <summary>
	/// Waits for the CrackEgg animation state. It then checks that server and client both hold the
	/// expected number of health packs and that the reward shows the health sprite. The Double
	/// marker must be shown only for a doubled reward.
	/// </summary>
	void Cracked(int packs, bool doubled)
	{
		Until(() => Egg.GetComponent<Animator>().CurrentState == "CrackEgg");
		Assert.Equal(packs, Count(InventoryItemType.HealthPack));
		Assert.Equal(packs, GameData.Inventory.GetValue(InventoryItemType.HealthPack));
		Assert.Equal("Health", Go("Canvas/EasterEgg/Reward").GetComponent<Image>().sprite.name);
		Assert.Equal("ریواس", Text("Canvas/EasterEgg/Reward/Text/Inner").text);
		Assert.Equal(doubled, Shown("Canvas/EasterEgg/Reward/Double"));
	}

	[Fact]
	public void J32_EasterEgg_SingleReward()
	{
		EggShown();
		Egg.GetRewardClicked();
		// The plain reward leaves two health packs on both sides, with no Double marker.
		Cracked(2, false);
	}

	[Fact]
	public void J32_EasterEgg_DoubleRewardWithVideo_ThenNoVideoDuringTheCooldown()
	{
		EggShown();
		Egg.PlayVideoClicked();
		// The video reward leaves three health packs and shows the Double marker.
		Cracked(3, true);
		// A second video during the cooldown only shows a toast. The server records the "dsa"
		// request just once.
		Egg.PlayVideoClicked();
		Assert.Equal("متاسفانه ویدیو برای نمایش وجود ندارد!", ToastText.text);
		Assert.Equal(1, Server.Received.Count(p => p == "dsa"));
	}

	[Fact]
	public void J37_GameOver_TombstoneThenReturnToMainMenu()
	{
		Scene(() =>
		{
			Engine.Create("Canvas/Gameover/MainMenuButton", typeof(Image), typeof(Button));
			Engine.Create("Canvas/Gameover/Ground/Avatar", typeof(Image));
			foreach (var t in new[] { "Fullname", "Father", "Age" })
				Engine.Create($"Canvas/Gameover/Ground/Texts/{t}/Inner", Txt);
			foreach (var t in new[] { "Fullname", "Father", "Age" })
				Engine.Create($"Canvas/Gameover/Ground/Texts/{t}", Txt);
			// The game-over panel is hidden before the GameOver component is added to Canvas.
			Hidden(Go("Canvas/Gameover"));
			Engine.Create("Canvas", typeof(GameOver));
		});
		// A few frames with a living character must not show the panel.
		Engine.RunFrames(5);
		Assert.False(Shown("Canvas/Gameover"));

		// Kills the character on the server under the lock and sets the client world to the
		// server's view directly.
		OnServer(w => { Server.Die(w, "تصادف"); GameData.world = Server.View(w); });
		Until(() => Shown("Canvas/Gameover"));
		// The tombstone shows the full name from Play's world, the father's name and an age of 0.
		Assert.Equal("علی احمدی", Text("Canvas/Gameover/Ground/Texts/Fullname/Inner").text);
		Assert.Equal("فرزند " + World.FatherName, Text("Canvas/Gameover/Ground/Texts/Father").text);
		Assert.Equal("وفات: 0 سالگی", Text("Canvas/Gameover/Ground/Texts/Age").text);
		Assert.NotNull(Go("Canvas/Gameover/Ground/Avatar").GetComponent<Image>().sprite);

		Click("Canvas/Gameover/MainMenuButton");
		// Also waits for the username text, so the main menu has finished loading the user data.
		Until(() => SceneManager.GetActiveScene().name == "MainMenuScene" && Text("Canvas/UserProfile/Username")?.text != null);
		Assert.Null(GameData.Current_World_ID);
		// Two more frames let the main menu update the Continue button, which stays hidden because
		// no world is current.
		Engine.RunFrames(2);
		Assert.False(Shown("Canvas/MainBorder/Continue"));
	}

	[Fact]
	public void J38_ChangeCity_ShowsTheNewCityPictures()
	{
		Scene(() =>
		{
			Engine.Create("Canvas/Mask/Game/Background", typeof(Image));
			Engine.Create("Canvas/Mask/Game/Symbol", typeof(Image));
			Engine.Create("Canvas/Mask/Fade", typeof(Image));
			Engine.Create("Canvas/Mask", typeof(ChangeCity));
		});
		// Waits for the fade of the first city check to end.
		Until(() => !Shown("Canvas/Mask/Fade"));
		// Awake and Start each run the first check, and its picture is read from a file in real time:
		// both have ended after a second.
		var start = DateTime.UtcNow;
		Until(() => !Shown("Canvas/Mask/Fade") && DateTime.UtcNow - start > TimeSpan.FromSeconds(1));
		var background = Go("Canvas/Mask/Game/Background").GetComponent<Image>().sprite;
		Assert.NotNull(background);
		Assert.NotEqual("symbol", Go("Canvas/Mask/Game/Symbol").GetComponent<Image>().sprite.name);
		Assert.Equal("تهران", ChangeCity.curCity);

		// Changes CityId on the server and gives the client the new view. Changed then tells
		// listeners, and two frames later the fade starts. Once the fade ends, curCity has
		// changed, the server has served that city's background file, the background sprite is
		// replaced and the symbol sprite is named "symbol".
		OnServer(w => { w.CityId = 112; GameData.world = Server.View(w); });
		GameData.world.Changed();
		Engine.RunFrames(2);
		Assert.True(Shown("Canvas/Mask/Fade"));
		Until(() => !Shown("Canvas/Mask/Fade"));
		Assert.Equal("تجریش", ChangeCity.curCity);
		Assert.Contains("city_bg_112.png", Server.Received);
		Assert.NotSame(background, Go("Canvas/Mask/Game/Background").GetComponent<Image>().sprite);
		Assert.Equal("symbol", Go("Canvas/Mask/Game/Symbol").GetComponent<Image>().sprite.name);

		// Changed with the same city must not fade again.
		GameData.world.Changed();
		Engine.RunFrames(2);
		Assert.False(Shown("Canvas/Mask/Fade"));
	}

	[Fact]
	public void J39_GameTutorial_StepsAndSkip()
	{
		// Saves tutorial step 7, then builds the world directly on the server instead of through
		// Play.
		Settings.Load();
		Settings.Data.TutorialStep = 7;
		var user = Server.AddUser("device");
		GameData.world = Server.View(Server.CreateWorld(user, "سارا", "رضایی", Gender.Female, 211, "av_f1"));
		GameData.TestSamples = new[] { new TestSample { TestId = 1, TestGroup = 1 } };
		TutorialManagerGame tutorial = null;
		Engine.Build(() =>
		{
			// Pages 4 to 10 start hidden; the tutorial itself decides which one to show.
			for (int i = 4; i <= 10; i++) Hidden(Engine.Create($"Canvas/TutorialGame/{i}", typeof(RectTransform)));
			Engine.Create("Canvas/TutorialGame/5/SceneMask/Bubble/Text", Txt);
			var character = Hidden(Engine.Create("Canvas/TutorialGame/Character", typeof(Image)));
			tutorial = Engine.Create("Canvas/TutorialGame", typeof(Animator), typeof(TutorialManagerGame)).GetComponent<TutorialManagerGame>();
			Engine.Set(tutorial, "anim", tutorial.GetComponent<Animator>());
			Engine.Set(tutorial, "characterPos", character.GetComponent<RectTransform>());
		});
		Assert.True(Shown("Canvas/TutorialGame/5") && Shown("Canvas/TutorialGame/Character"));
		Assert.Equal("W1", tutorial.GetComponent<Animator>().CurrentState);
		Assert.Contains("اصفهان", Text("Canvas/TutorialGame/5/SceneMask/Bubble/Text").text);
		Assert.StartsWith("'سارا'", Text("Canvas/TutorialGame/5/SceneMask/Bubble/Text").text);
		// Load rereads the saved settings, so the assert checks what was stored and not only what
		// is in memory.
		Settings.Load();
		Assert.Equal(5, Settings.Data.TutorialStep);

		// While page 5 is showing, NextPage(6) changes nothing; only NextPage(5) moves on to page
		// 6.
		tutorial.NextPage(6);
		Assert.True(Shown("Canvas/TutorialGame/5"));
		tutorial.NextPage(5);
		Assert.True(Shown("Canvas/TutorialGame/6") && !Shown("Canvas/TutorialGame/5"));
		Assert.Equal("W3", tutorial.GetComponent<Animator>().CurrentState);
		Assert.Equal(2000f, Go("Canvas/TutorialGame/Character").GetComponent<RectTransform>().anchoredPosition.x);

		// Skip hides the page and the character and saves step 0.
		tutorial.Skip();
		Assert.False(Shown("Canvas/TutorialGame/6") || Shown("Canvas/TutorialGame/Character"));
		Settings.Load();
		Assert.Equal(0, Settings.Data.TutorialStep);
	}

	[Fact]
	public void J40_MainMenuButton_BackToMainMenuWithItsMusic()
	{
		// The scene's music clip starts as "Background". The click switches it to "Start", plays
		// it, and loads the main menu.
		Scene(() => Engine.Create("Canvas/Upper Bar/MainMenuButton", typeof(Image), typeof(Button), typeof(MainMenuButton)));
		Assert.Equal("Background", GameManager.Instance.MusicSource.clip.name);
		Click("Canvas/Upper Bar/MainMenuButton");
		Assert.Equal("Start", GameManager.Instance.MusicSource.clip.name);
		Assert.True(GameManager.Instance.MusicSource.isPlaying);
		Until(() => SceneManager.GetActiveScene().name == "MainMenuScene" && Text("Canvas/UserProfile/Username")?.text == GameData.Username);
	}
}
