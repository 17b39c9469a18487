/*
 * Drives the main menu scene through its user flows and checks the results against the fake
 * server's state in Me and Server. Each test calls StartGame, then acts through clicks, key
 * presses or direct calls on menu components. Because server round trips finish asynchronously,
 * each test waits with Until before it asserts on UI text, dialog animator states, analytics
 * events or the requests the server received. Server data is changed under Server.Sync and then
 * Reload is called so the menu reads the new values. Shared helpers open the profile dialog in a
 * chosen state, feed a series of inputs that each expect a toast, and select avatar or colour
 * entries through the event system.
 */
using System;
using System.IO;
using System.Linq;
using API;
using Cysharp.Threading.Tasks;
using GameAnalyticsSDK;
using RTLTMPro;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests : GameTest
{
	/// <summary>
	/// Bg is the root of the profile dialog's content and Board the root of the leaderboard rows;
	/// Wrong is the toast expected for every rejected referral code in J10.
	/// </summary>
	const string Bg = "Canvas/dlgProfile/BG/", Wrong = "کد معرف صحیح نمی باشد.", Board = "Canvas/dlgLeaderboard/Border/BG/";
	/// <summary>
	/// The three-argument Color constructor sets alpha to 1, so this equals the fully opaque red
	/// that the avatar backgrounds are compared with.
	/// </summary>
	static readonly Color Red = new Color(1, 0, 0);

	/// <summary>
	/// Looked up again on every read, so after a scene reload it returns the new dialog's animator
	/// and not a destroyed one; tests read its CurrentState and its NextState parameter.
	/// </summary>
	static Animator Dialog => GameObject.Find("Canvas/dlgProfile/BG").GetComponent<Animator>();

	/// <summary>Opens the profile dialog; its states' scripts start on the next frame.</summary>
	T Profile<T>(string state)
	{
		StartGame().OpenProfileDialog();
		Engine.Frame();
		// The state name is appended to Bg, so "UsernameState" resolves to
		// Canvas/dlgProfile/BG/UsernameState.
		return Get<T>(Bg + state);
	}

	/// <summary>Types each value and saves, expecting the toast that the value gives.</summary>
	static void Expect(Action save, TMP_InputField input, params (string Value, string Toast)[] cases)
	{
		foreach (var (value, toast) in cases)
		{
			// Clearing first means the wait below can only pass on a toast raised by this value;
			// two cases in a row with the same toast, such as "abcd" and 21 letters in J8, would
			// otherwise pass without the second save doing anything.
			ToastText.text = "";
			input.text = value;
			save();
			// Waits instead of checking at once because some values are judged by the server and
			// their toast arrives only after the round trip.
			Until(() => ToastText.text == toast);
		}
	}

	[Fact]
	public void J5_MainMenu_ShowsUserData_ReloadsEveryMinute_QuitsOnSecondBack()
	{
		StartGame();
		// The label shows the fake user's name, and the elixir counter shows the user's starting
		// count of 3.
		Assert.Equal(Me.Username, Text("Canvas/UserProfile/Username").text);
		Assert.Equal("3", Text("Canvas/Elexir/Title Shadow").text);
		// Continue stays hidden while the user has no world on the server.
		Assert.False(Shown("Canvas/MainBorder/Continue"));
		// The avatar sprite loads asynchronously, and the promotion dialog is expected to open by
		// itself on the first load.
		Until(() => Get<Image>("Canvas/UserProfile/AvatarFront").sprite != null && Shown("Canvas/PromotionDialog"));
		Assert.Equal(Color.white, Get<Image>("Canvas/UserProfile/AvatarBack").color);
		Assert.DoesNotContain(Debug.Errors, e => e?.Contains("Exception") == true);

		// The world is created only after the menu is up, so Continue can appear only once the
		// menu reloads user data.
		lock (Server.Sync) Server.CreateWorld(Me, "سارا", "کریمی", Gender.Female, 111, "av_f1");
		// Waits up to 60 seconds; the label joins first and last name after a CRLF.
		Until(() => Text("Canvas/MainBorder/Continue/ContinueLabel Shadow")?.text == "ادامه زندگی\r\nسارا کریمی", 60);
		// Proves the reload was periodic and not immediate: the label appeared only after a minute
		// of game time.
		Assert.True(Time.time >= 60);

		// The first Escape only shows the press-again toast and leaves the quit count alone; the
		// second Escape quits.
		int quits = Application.QuitCount;
		Input.Press(KeyCode.Escape);
		Engine.RunFrames(2);
		Assert.Equal("برای خروج یکبار دیگر دکمه عقب را بزنید", ToastText.text);
		Assert.Equal(quits, Application.QuitCount);
		Input.Press(KeyCode.Escape);
		Engine.RunFrames(2);
		Assert.Equal(quits + 1, Application.QuitCount);

		// Loading the scene again checks the second visit: the promotion now appears only as its
		// icon, and the dialog stays closed.
		SceneManager.LoadScene("MainMenuScene");
		Engine.Frame();
		Until(() => Get<Image>("Canvas/UserProfile/AvatarFront").sprite != null);
		// Ten extra frames give the promotion logic time to run, so the hidden dialog is not just
		// a result of checking too early.
		Engine.RunFrames(10);
		Assert.True(Shown("Canvas/PromotionIcon") && !Shown("Canvas/PromotionDialog"));
	}

	[Fact]
	public void J6_Continue_LoadsGameScene_ToastWhenReadFails()
	{
		StartGame();
		lock (Server.Sync) Server.CreateWorld(Me, "علی", "رضایی", Gender.Male, 111, "av_m1");
		// Reload makes the menu see the world created above, so Continue is shown and can be
		// clicked.
		Reload();
		Server.ApiDown = true;
		Click("Canvas/MainBorder/Continue");
		// The wait also requires the loading overlay to be gone, which proves the failure path
		// clears it.
		Until(() => ToastText.text == "متاسفانه موقتا امکان ادامه زندگی در این جهان مقدور نمیباشد" && !GameManager.Instance.LoadingObject.activeSelf);
		Assert.Equal("MainMenuScene", SceneManager.GetActiveScene().name);

		// With the API back, the same button loads GameScene.
		Server.ApiDown = false;
		Click("Canvas/MainBorder/Continue");
		Until(() => SceneManager.GetActiveScene().name == "GameScene" && !GameManager.Instance.LoadingObject.activeSelf);
		Assert.Equal("علی رضایی", GameData.world.Fullname);
		// 111 is the city id passed to CreateWorld above; the city's background and symbol images
		// are expected under persistentDataPath with that id in their names.
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "res_city_bg_111.png")) && File.Exists(Path.Combine(Application.persistentDataPath, "res_city_sym_111.png")));
		// Entering the game switches the music source to the game background clip.
		Assert.Equal(GameManager.Instance.GameBackground, GameManager.Instance.MusicSource.clip);
	}

	[Fact]
	public void J7_ProfileDialog_ShowsUserCardAndCloses()
	{
		var menu = StartGame();
		menu.OpenProfileDialog();
		// The avatar sprite arrives asynchronously, so the card is read only after it is set.
		Until(() => Get<Image>(Bg + "AvatarPlace/BG/Avatar").sprite != null);
		// The CID label shows the device UID from settings.
		Assert.Equal(Settings.Data.Device_UID, Text(Bg + "CID").text);
		Assert.Equal(Me.Username, Text(Bg + "Username").text);
		Assert.Equal(Me.Username, Get<TMP_InputField>(Bg + "UsernameState/inpUsername").text);
		Assert.Equal(Color.white, Get<Image>(Bg + "AvatarPlace/BG").color);
		Assert.True(Get<Button>(Bg + "MainState/btnRefCode").interactable && Get<Button>(Bg + "MainState/btnChangeUsername").interactable);
		// (822, 526) is the close button's position in the main state; J9 shows the avatar state
		// moving it to (1051, 679) and a save moving it back.
		Assert.Equal(new Vector2(822, 526), Get<RectTransform>("Canvas/dlgProfile/CloseButton").anchoredPosition);
		// Opening the dialog logs a design analytics event.
		Assert.Contains("Design:DIALOG:OPEN:USER_PROFILE", GameAnalytics.Events);

		menu.CloseProfileDialog();
		// Five frames in, the animator is in DialogCloseState while the dialog object is still
		// active; it is deactivated only later, so checking for hidden right after the close call
		// would fail.
		Engine.RunFrames(5);
		Assert.Equal("DialogCloseState", Dialog.CurrentState);
		Assert.True(Shown("Canvas/dlgProfile"));
		Until(() => !Shown("Canvas/dlgProfile"));
	}

	[Fact]
	public void J8_UsernameChange_ChecksLength_ServerRefusesDuplicateAndInvalid_SuccessReloads()
	{
		var change = Profile<UsernameChange>("UsernameState");
		change.ShowState();
		// NextState 1 selects the username state in the dialog's animator; the avatar state uses 3
		// and the referral state uses 4.
		Assert.Equal(1, Dialog.Parameters["NextState"]);
		// The main state plays its exit before the username state shows.
		Assert.Equal("MainStateExit", Dialog.CurrentState);
		// The fake server refuses names in ReservedNames as already taken.
		Server.ReservedNames.Add("Taken Name");
		string length = "طول نام کاربری باید بین 5 تا 20 باشد", old = Me.Username;
		// Empty, 4 letters and 21 letters are refused on the client against the 5–20 length range;
		// "Taken Name" and "bad!name" pass those checks and are refused by the server with two
		// different toasts.
		Expect(change.SaveButtonClicked, Get<TMP_InputField>(Bg + "UsernameState/inpUsername"), ("", "نام کاربری جدید را وارد نمایید"), ("abcd", length), (new string('a', 21), length),
			("Taken Name", "این نام کاربری قبلا ثبت شده. نام دیگری وارد نمایید."), ("bad!name", "این نام کاربری قابل ثبت نمی‌باشد. نام دیگری انتخاب نمایید"));
		// Exactly two suser requests arrive: only the two server-judged cases were sent, so the
		// client-side refusals make no request.
		Assert.Equal(2, Server.Received.Count(p => p == "suser"));
		// A refused change leaves the stored username as it was.
		Assert.Equal(old, Me.Username);

		Get<TMP_InputField>(Bg + "UsernameState/inpUsername").text = "پرنده آبی";
		change.SaveButtonClicked();
		// A successful save leaves the username state and disables the change-username button, so
		// the main state no longer offers a second change.
		Until(() => Dialog.CurrentState == "UsernameStateExit" && !Get<Button>(Bg + "MainState/btnChangeUsername").interactable);
		// The new name reaches the server user, the menu's header label and the dialog's card.
		Assert.Equal("پرنده آبی", Me.Username);
		Assert.Equal("پرنده آبی", Text("Canvas/UserProfile/Username").text);
		Assert.Equal("پرنده آبی", Text(Bg + "Username").text);
	}

	/// <summary>
	/// Reads the cost label of the avatar list entry at that index; the null-conditional returns
	/// null if the label has no text component.
	/// </summary>
	static string Cost(int item) => Text(Bg + "AvatarState/AvatarSV/Viewport/Content/Item" + item + "/Cost/Value")?.text;
	/// <summary>
	/// Tests treat a playing Animation on a list entry as the mark of the selected entry.
	/// </summary>
	static Animation Item(string path) => Get<Animation>(Bg + "AvatarState/" + path);

	static void Pick(AvatarChange avatars, string path)
	{
		// SetColor and SetAvatar take no argument, so the entry is first made the event system's
		// selected object; paths that start with "Color" are colour swatches, all others are
		// avatars.
		EventSystem.current.SetSelectedGameObject(GameObject.Find(Bg + "AvatarState/" + path));
		if (path.StartsWith("Color")) avatars.SetColor();
		else avatars.SetAvatar();
	}

	/// <summary>Shows the avatar state and waits until its icons are made: the user's white swatch is marked last.</summary>
	static AvatarChange Show(AvatarChange avatars)
	{
		avatars.ShowState();
		// Color0 is the white swatch, and its playing mark shows the list was filled and the
		// user's current colour selected.
		Until(() => Item("ColorSV/Viewport/Content/Color0").isPlaying);
		return avatars;
	}

	[Fact]
	public void J9_AvatarChange_ListsCosts_SavesChosenAvatarAndColour()
	{
		var avatars = Show(Profile<AvatarChange>("AvatarState"));
		// NextState 3 is the avatar state.
		Assert.Equal(3, Dialog.Parameters["NextState"]);
		// While the avatar state is open, the close button sits at a different position than in
		// the main state.
		Assert.Equal(new Vector2(1051, 679), Get<RectTransform>("Canvas/dlgProfile/CloseButton").anchoredPosition);
		// Items 0 and 1 are free, item 2 costs 2 look packs and item 3 costs 20; Trim removes
		// padding around the labels.
		Assert.Equal(new[] { "رایگان", "رایگان", "2", "20" }, Enumerable.Range(0, 4).Select(i => Cost(i).Trim()));
		// The cost icon is hidden for free items and shown for priced ones.
		Assert.False(Shown(Bg + "AvatarState/AvatarSV/Viewport/Content/Item1/Cost/Icon"));
		Assert.True(Shown(Bg + "AvatarState/AvatarSV/Viewport/Content/Item2/Cost/Icon"));
		// Item0 is marked as the user's current avatar.
		Assert.True(Item("AvatarSV/Viewport/Content/Item0").isPlaying);

		Pick(avatars, "AvatarSV/Viewport/Content/Item2");
		Pick(avatars, "ColorSV/Viewport/Content/Color1");
		// Picking a new avatar and colour unmarks the entries that were selected before.
		Assert.False(Item("AvatarSV/Viewport/Content/Item0").isPlaying || Item("ColorSV/Viewport/Content/Color0").isPlaying);
		// The preview background turns red as soon as the swatch is picked, before anything is
		// saved.
		Assert.Equal(Red, Get<Image>(Bg + "AvatarPlace/BG").color);
		avatars.SaveButtonClicked();
		Until(() => Dialog.CurrentState == "AvatarStateExit");
		// List index 2 is stored as pa_3.
		Assert.Equal("pa_3", Me.Avatar);
		// The 2-pack avatar uses up the user's look packs and leaves zero.
		Assert.Equal(0, Me.Count(InventoryItemType.LookPack));
		Assert.Equal(Red, Get<Image>("Canvas/UserProfile/AvatarBack").color);
		Assert.Equal(new Vector2(822, 526), Get<RectTransform>("Canvas/dlgProfile/CloseButton").anchoredPosition);
	}

	[Fact]
	public void J9_AvatarChange_PurchasedIsFree_NotEnoughLookPack_CancelRestores()
	{
		StartGame();
		// Marks avatar 3 (list index 2, pa_3) as already bought and empties the look packs.
		lock (Server.Sync) { Me.PurchasedAvatars.Add(3); Me.Items[InventoryItemType.LookPack] = 0; }
		// Adds a ShoppingManager only when GameManager.Shopping is unset.
		Engine.Build(() => { if (!GameManager.Shopping) Engine.Create("Shop", typeof(ShoppingManager)); });
		Reload();
		var avatars = Show(Profile<AvatarChange>("AvatarState"));
		// A bought avatar shows the bought label in place of a price.
		Assert.Equal("خرید شده", Cost(2));

		Pick(avatars, "AvatarSV/Viewport/Content/Item3");
		Pick(avatars, "ColorSV/Viewport/Content/Color2");
		// Item3 costs 20 with no packs in stock, so saving opens the not-enough dialog for the
		// look pack item and sends no savatar request.
		avatars.SaveButtonClicked();
		Assert.Contains("کهربا", Text("GameManager/Canvas/NotEnoughItem/Message").text);
		Assert.DoesNotContain("savatar", Server.Received);

		// Cancel leaves the state at once and restores the preview to the user's white background.
		avatars.CancelButtonClicked();
		Assert.Equal("AvatarStateExit", Dialog.CurrentState);
		Assert.Equal(Color.white, Get<Image>(Bg + "AvatarPlace/BG").color);

		// Shows the state again through the same component.
		Show(avatars);
		Pick(avatars, "AvatarSV/Viewport/Content/Item2");
		// The bought avatar saves with zero look packs.
		avatars.SaveButtonClicked();
		Until(() => Dialog.CurrentState == "AvatarStateExit");
		Assert.Equal("pa_3", Me.Avatar);
	}

	[Fact]
	public void J10_RefCode_ChecksInput_ServerVerdict_SuccessReloads()
	{
		var refCode = Profile<SetRefCode>("RefCodeState");
		GameServer.User friend;
		// Another server user whose referral code is the valid one.
		lock (Server.Sync) friend = Server.AddUser("friend");
		refCode.ShowState();
		// NextState 4 is the referral-code state.
		Assert.Equal(4, Dialog.Parameters["NextState"]);
		var input = Get<TMP_InputField>(Bg + "RefCodeState/inpRefCode");
		// Empty input has its own toast; a non-numeric value, two unknown numbers and the user's
		// own code all get the same Wrong toast.
		Expect(refCode.SaveButtonClicked, input, ("", "کد معرف را وارد نمایید."), ("12ab", Wrong), ("99999999", Wrong), ("999000001", Wrong), (Me.OwnRefCode.ToString(), Wrong));
		// Only one of these cases reached the server; the rest were refused before any request.
		Assert.Equal(1, Server.Received.Count(p => p == "srefcode"));

		input.text = friend.OwnRefCode.ToString();
		refCode.SaveButtonClicked();
		// A valid code leaves the state and disables the referral button.
		Until(() => Dialog.CurrentState == "RefCodeStateExit" && !Get<Button>(Bg + "MainState/btnRefCode").interactable);
		// The user's elixir count rises from 3 to 4, and the friend is also expected to hold 4.
		Assert.Equal("4", Text("Canvas/Elexir/Title").text);
		Assert.Equal(4, friend.Count(InventoryItemType.LifeElixir));
	}

	[Fact]
	public void J11_Share_SendsOwnCodeToAndroid_OnceUntilFocusReturns()
	{
		var share = Profile<Share>("MainState/btnShare");
		// Clears the recorded Android calls under their lock, so only calls from these clicks are
		// counted.
		lock (AndroidJavaObject.Calls) AndroidJavaObject.Calls.Clear();
		share.OnClick();
		// The share intent carries the user's own referral code as EXTRA_TEXT, and an activity is
		// started for it.
		Assert.Contains(AndroidJavaObject.Calls, c => c.Contains("putExtra(android.content.Intent.EXTRA_TEXT") && c.Contains(Me.OwnRefCode.ToString()));
		Assert.Contains(AndroidJavaObject.Calls, c => c.Contains("startActivity"));
		int calls = AndroidJavaObject.Calls.Count;
		// A second click before the app regains focus adds no Android calls.
		share.OnClick();
		Assert.Equal(calls, AndroidJavaObject.Calls.Count);
		// Broadcasting OnApplicationFocus(true) acts as a return from the share sheet; one frame
		// later a click shares again.
		Engine.Broadcast("OnApplicationFocus", true);
		Engine.Frame();
		share.OnClick();
		Assert.True(AndroidJavaObject.Calls.Count > calls);
	}

	[Fact]
	public void J12_Leaderboard_ShowsOwnRankAndTopRows_TitleRefreshes()
	{
		StartGame();
		Leaderboard board = null;
		Engine.Build(() =>
		{
			// Builds ten ranking rows UP1–UP10 plus the UserPlace row for the current user, each
			// with rank, username and score texts and two avatar images.
			foreach (var row in Enumerable.Range(1, 10).Select(i => "Scroll View/Viewport/Content/UP" + i).Append("UserPlace"))
			{
				foreach (var text in new[] { "Rank", "Username", "Score/Value" }) Engine.Create(Board + row + "/" + text, typeof(RTLTextMeshPro));
				foreach (var image in new[] { "Avatar/BG", "Avatar/Avatar" }) Engine.Create(Board + row + "/" + image, typeof(Image));
			}
			var dialog = Engine.Create("Canvas/dlgLeaderboard");
			// The dialog starts inactive, so ShowDialog is what shows it.
			dialog.SetActive(false);
			Engine.Create("Canvas/Rank/Title", typeof(RTLTextMeshPro));
			Engine.Create("Canvas/Rank/Title Shadow", typeof(RTLTextMeshPro));
			board = Engine.Create("Canvas/Rank", typeof(Leaderboard)).GetComponent<Leaderboard>();
			board.dlgLeaderboard = dialog;
		});
		Engine.Frame();
		// Before any score is loaded, the rank title shows "-".
		Assert.Equal("-", Text("Canvas/Rank/Title").text);

		// A score of 30 puts the user third among the fake server's users.
		lock (Server.Sync) Me.Score = 30;
		Reload();
		board.ShowDialog();
		Until(() => Shown("Canvas/dlgLeaderboard"));
		// The user's own row shows rank 3, score 30 and the username.
		Assert.Equal(new[] { "3", "30", Me.Username }, new[] { "Rank", "Score/Value", "Username" }.Select(t => Text(Board + "UserPlace/" + t).text));
		string Row(int i, string part) => Text(Board + "Scroll View/Viewport/Content/UP" + i + "/" + part)?.text;
		// The top rows list the other users with the current user in third place; the first row's
		// score is 120.
		Assert.Equal(new[] { "قهرمان", "ستاره", Me.Username, "پهلوان" }, Enumerable.Range(1, 4).Select(i => Row(i, "Username")));
		Assert.Equal("120", Row(1, "Score/Value"));
		Assert.Equal(Red, Get<Image>(Board + "Scroll View/Viewport/Content/UP1/Avatar/BG").color);
		// Only four users are ranked, so row five stays hidden.
		Assert.False(Shown(Board + "Scroll View/Viewport/Content/UP5"));
		// The menu's rank title is later refreshed to the new rank.
		Until(() => Text("Canvas/Rank/Title").text == "3");
	}
}
