/*
 * Drives the game's start-up and network helpers against the loopback server set up by GameTest,
 * then checks the server's request log, the saved settings, UI text, analytics events and quit or
 * URL records. Each fact boots the game or calls it directly and pumps the engine with Until until
 * a condition holds. Filtering Server.Received down to a few request names before comparing checks
 * both how many requests were sent and their order. Device and Registered seed a user the server
 * already knows, and the Await helpers block on UniTask results by pumping the engine instead of
 * awaiting.
 */
using System;
using System.IO;
using System.Linq;
using API;
using Cysharp.Threading.Tasks;
using GameAnalyticsSDK;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartTests : GameTest
{
	/// <summary>
	/// Every dialog check appends a child path to this prefix, so it targets whichever object
	/// GameObject.Find returns first under the cloned dialog.
	/// </summary>
	const string Dialog = "Canvas/ALDialog(Clone)/";

	/// <summary>
	/// The null-conditional access makes a missing dialog count as not matching yet instead of
	/// throwing, so the wait fails with "timed out" only after Until's default 20 seconds.
	/// </summary>
	static void Shows(string part, string text) => Until(() => Text(Dialog + part)?.text == text);

	/// <summary>
	/// The task only advances while the engine runs, so completion is polled through Until;
	/// GetResult then returns the value or rethrows the task's exception.
	/// </summary>
	static T Await<T>(UniTask<T> task)
	{
		var awaiter = task.GetAwaiter();
		Until(() => awaiter.IsCompleted);
		return awaiter.GetResult();
	}

	/// <summary>
	/// Same as the generic version; GetResult is still called so a failed task surfaces its
	/// exception.
	/// </summary>
	static void Await(UniTask task)
	{
		var awaiter = task.GetAwaiter();
		Until(() => awaiter.IsCompleted);
		awaiter.GetResult();
	}

	/// <summary>A device the server knows, with its permanent token saved and no valid temporary token.</summary>
	User Device()
	{
		// Loading first means the server registers the same Device_UID the game will read, and the
		// permanent token is written to both sides so they match.
		Settings.Load();
		var user = Server.AddUser(Settings.Data.Device_UID);
		user.PermanentToken = Settings.Data.Permenant_Token = "permanent-token-" + user.Id;
		Settings.Save();
		return user;
	}

	User Registered()
	{
		var user = Device();
		// Renewing with the saved permanent token must succeed before the user is handed to the
		// test.
		Assert.True(Await(Auth.Renew()));
		return user;
	}

	/// <summary>
	/// Single throws unless exactly one entry has the type, so this also asserts there is no
	/// duplicate and no missing entry.
	/// </summary>
	static long Count(InventoryItem[] items, InventoryItemType type) => items.Single(i => i.Type == type).Quantity;

	[Fact]
	public void J1_StartUp_RegistersTheDeviceAndOpensTheMainMenu()
	{
		Boot();
		Until(() => !string.IsNullOrEmpty(Text("Canvas/Hint")?.text));
		Until(MenuShown);

		var user = Assert.Single(Server.Users);
		// Only these four names are kept, and Assert.Equal compares sequences in order, so
		// start-up must send each one exactly once, in this order.
		Assert.Equal(new[] { "ping", "gai", "rrc", "r" }, Server.Received.Where(p => p is "ping" or "gai" or "rrc" or "r"));
		Settings.Load();
		Assert.Equal((user.DeviceId, user.PermanentToken, user.TemporaryToken), (Settings.Data.Device_UID, Settings.Data.Permenant_Token, Settings.Data.Temporary_Token));
		Assert.Equal(Server.Hints, Settings.Data.Hints);
		Assert.Equal(97, Settings.Data.GeoData[0].ID);
		Assert.Equal(4, Settings.Data.ProfileAvatars.Length);
		Assert.True(GameAnalytics.Initialized);
		Assert.Contains("Design:REGISTER:" + user.DeviceId, GameAnalytics.Events);
		Assert.Contains("Design:SCENE:MAINMENU", GameAnalytics.Events);
		Assert.True(GameManager.Instance.MusicSource.isPlaying && !GameManager.Instance.MusicSource.mute);
		Assert.Equal(user.Username, Text("Canvas/UserProfile/Username").text);
		Assert.Equal(user.Count(InventoryItemType.LifeElixir).ToString(), Text("Canvas/Elexir/Title").text);
		// A freshly registered user has no world, so no Continue button is expected.
		Assert.Null(GameObject.Find("Canvas/MainBorder/Continue"));
	}

	[Fact]
	public void J1_FirstRunOfARegisteredDevice_KeepsItsUserAndWorld()
	{
		Settings.Load();
		var user = Server.AddUser(Settings.Data.Device_UID);
		// The user and world exist before boot, so start-up should reuse them rather than register
		// a second user.
		var world = Server.CreateWorld(user, "سارا", "کریمی", Gender.Female, 111, "av_f1");
		Settings.Data.MuteSound = true;
		Settings.Data.Hints = new[] { "راهنمای ذخیره شده" };
		Settings.Save();
		Boot();
		Until(() => Text("Canvas/Hint")?.text == "راهنمای ذخیره شده");
		Until(MenuShown);

		// Assert.Same proves boot created no second user.
		Assert.Same(user, Assert.Single(Server.Users));
		Assert.Equal(user.PermanentToken, Settings.Data.Permenant_Token);
		Assert.Equal(user.Username, Text("Canvas/UserProfile/Username").text);
		Assert.Equal("ادامه زندگی\r\n" + world.FullName, Text("Canvas/MainBorder/Continue/ContinueLabel").text);
		Assert.True(GameManager.Instance.MusicSource.mute && GameManager.Instance.EffectsSource.mute);
	}

	[Fact]
	public void J1_NoConnection_RetriesThenExits()
	{
		Server.InternetDown = true;
		Boot();
		Shows("TextBackground/Title", "خطای عدم دسترسی به اینترنت");
		// The lock is taken because the server runs on another thread; switching to API down moves
		// the retry past the connectivity check to the server error.
		lock (Server.Sync) (Server.InternetDown, Server.ApiDown) = (false, true);
		Click(Dialog + "PrimaryButton");
		Shows("TextBackground/Title", "خطای عدم ارتباط با سرور");
		Assert.Equal("خروج", Text(Dialog + "SecondaryAction/Text").text);
		Click(Dialog + "SecondaryAction");
		Until(() => Application.IsQuitting);
		Assert.DoesNotContain("gai", Server.Received);
		// Each failed phase records three ping requests followed by one request with an empty
		// path, and "gai" is never sent.
		Assert.Equal(new[] { "ping", "ping", "ping", "", "ping", "ping", "ping", "" }, Server.Received.Where(p => p is "ping" or ""));
	}

	[Fact]
	public void J1_Maintenance_ShowsTheMessageAndQuits()
	{
		Server.MaintenanceMessage = "بازی در حال بروزرسانی است.";
		Boot();
		Shows("TextBackground/Text", Server.MaintenanceMessage);
		Assert.Equal("خروج", Text(Dialog + "PrimaryButton/Text").text);
		Assert.Null(GameObject.Find(Dialog + "SecondaryAction"));
		Click(Dialog + "PrimaryButton");
		Until(() => Application.IsQuitting);
		// The maintenance stop comes before "rrc", yet the hints are still saved.
		Assert.DoesNotContain("rrc", Server.Received);
		Settings.Load();
		Assert.Equal(Server.Hints, Settings.Data.Hints);
	}

	[Fact]
	public void J1_Updates_ForcedQuitsAndOptionalMayWait()
	{
		Server.MinimumWorkingVersion = 2;
		Boot();
		Shows("TextBackground/Title", "خطای عدم بروزرسانی");
		Assert.Null(GameObject.Find(Dialog + "SecondaryAction"));
		Click(Dialog + "PrimaryButton");
		Until(() => Application.IsQuitting);
		Assert.Equal("https://g1.game-updates.example", Application.LastOpenedURL);
		Assert.DoesNotContain("rrc", Server.Received);

		(Server.MinimumWorkingVersion, Server.AvailableVersion, Application.QuitCount, Application.LastOpenedURL) = (1, 2, 0, null);
		SceneManager.Load("LoadingScene");
		Shows("TextBackground/Title", "بروزرسانی");
		Assert.Equal("بعدا", Text(Dialog + "SecondaryAction/Text").text);
		Click(Dialog + "SecondaryAction");
		Until(MenuShown);
		Assert.Equal((0, null), (Application.QuitCount, Application.LastOpenedURL));
	}

	[Fact]
	public void J1_InfoMessage_WithoutAndWithALink()
	{
		Server.InfoMessage = "رویداد تازه";
		Boot();
		Shows("TextBackground/Text", "رویداد تازه");
		Assert.Equal("خوندم", Text(Dialog + "PrimaryButton/Text").text);
		Assert.Null(GameObject.Find(Dialog + "SecondaryAction"));
		Click(Dialog + "PrimaryButton");
		Until(MenuShown);

		Server.InfoUrl = "https://news.example/1";
		// The progress is reset, as the GameTest constructor does, before loading the first scene
		// a second time.
		LoadingScene.ProgressValue = 0;
		SceneManager.Load("LoadingScene");
		// With a link, the primary button is relabelled and the reading label moves to the
		// secondary action.
		Shows("PrimaryButton/Text", "توضیحات بیشتر");
		Assert.Equal("خوندم", Text(Dialog + "SecondaryAction/Text").text);
		Click(Dialog + "PrimaryButton");
		Until(MenuShown);
		Assert.Equal("https://news.example/1", Application.LastOpenedURL);
		Assert.Equal(0, Application.QuitCount);
	}

	[Fact]
	public void J2_TokenRenewal_RenewsAndSavesBeforeTheCall()
	{
		var user = Device();
		// With the expiry four minutes ahead, the call renews first, giving "rt" before "gud", and
		// the new temporary token is saved.
		Settings.Data.Token_Expire_Time = DateTime.Now.AddMinutes(4);
		var data = Await(Game.Get_User_Data());
		Assert.Equal(user.Username, data.Response.Username);
		Assert.Equal(new[] { "rt", "gud" }, Server.Received.Where(p => p is "rt" or "gud"));
		Settings.Load();
		Assert.Equal(user.TemporaryToken, Settings.Data.Temporary_Token);

		// The renewed token is now current, so this call sends no "rt".
		Assert.True(Await(Game.Get_User_Data()).Success);
		Assert.Equal(new[] { "rt", "gud", "gud" }, Server.Received.Where(p => p is "rt" or "gud"));

		var old = user.TemporaryToken;
		// With eight minutes left, the call goes out first and the renewal follows, giving "gud"
		// then "rt".
		user.TokenExpires = DateTime.UtcNow.AddMinutes(8);
		Settings.Data.Token_Expire_Time = DateTime.Now.AddMinutes(8);
		Assert.True(Await(Game.Get_User_Data()).Success);
		Assert.Equal(new[] { "rt", "gud", "gud", "gud", "rt" }, Server.Received.Where(p => p is "rt" or "gud"));
		Settings.Load();
		Assert.Equal(user.TemporaryToken, Settings.Data.Temporary_Token);
		Assert.NotEqual(old, user.TemporaryToken);

		// The manual renewal returns the server's new token but does not save it, so Settings
		// still holds the earlier one.
		var renewed = Await(Auth.Renew_Maual());
		Assert.True(renewed.Success);
		Assert.Equal(user.TemporaryToken, renewed.Response.TemporaryToken);
		Assert.NotEqual(Settings.Data.Temporary_Token, renewed.Response.TemporaryToken);
	}

	[Fact]
	public void J3_Retries_FourAttemptsTwoSecondsApartThen999()
	{
		Registered();
		int Calls() { lock (Server.Sync) return Server.Received.Count(p => p == "gud"); }
		Server.ApiDown = true;
		var call = Game.Get_User_Data();
		// After three failed attempts the API comes back, so the fourth attempt succeeds and the
		// count stops at 4.
		Until(() => Calls() == 3);
		lock (Server.Sync) Server.ApiDown = false;
		Assert.True(Await(call).Success);
		Assert.Equal(4, Calls());

		Server.ApiDown = true;
		Debug.Errors.Clear();
		// All four attempts fail: calls go from 4 to 8 and status 999 is returned after 6 to 6.5
		// seconds, which is three gaps of 2 seconds.
		float start = Time.time;
		var failed = Await(Game.Get_User_Data());
		Assert.Equal((false, 999), (failed.Success, failed.Status_Code));
		Assert.Equal(8, Calls());
		Assert.InRange(Time.time - start, 6f, 6.5f);
		// This reads the digit after "tolapi" in each logged error; each host must equal the
		// previous one modulo 4 plus 1, so a run such as 3, 4, 1, 2 cycles through four hosts.
		var hosts = Debug.Errors.Where(e => e.Contains("tolapi")).Select(e => e[e.IndexOf("tolapi") + 6] - '0').ToArray();
		Assert.Equal(4, hosts.Length);
		Assert.Equal(hosts.Skip(1), hosts.Take(3).Select(h => h % 4 + 1));

		Server.ApiDown = false;
		// An unreadable "gud" response also ends in status 999.
		Server.Garbled = "gud";
		var unreadable = Await(Game.Get_User_Data());
		Assert.Equal((false, 999), (unreadable.Success, unreadable.Status_Code));
	}

	[Fact]
	public void J4_Pictures_FetchedOnceCachedAndPlaceholder()
	{
		// Cached pictures are stored as res_<id>.png in persistentDataPath.
		string Cached(string id) => Path.Combine(Application.persistentDataPath, "res_" + id + ".png");
		int Fetches(string id) { lock (Server.Sync) return Server.Received.Count(p => p == id + ".png"); }

		Assert.NotEqual("defaulticon", Await(Base.Load_Resource("a1")).name);
		// The second load comes from the cache, which the final fetch counts of 1 confirm.
		Assert.Equal(2, Await(Base.Load_Resource("a1")).texture.width);
		Assert.True(File.Exists(Cached("a1")));
		Assert.True(Await(Base.Cache_Resource("b2")) && Await(Base.Cache_Resource("b2")));
		Assert.True(File.Exists(Cached("b2")));

		Image image = null, again = null;
		Engine.Build(() =>
		{
			image = Engine.Create("Canvas/Picture", typeof(Image)).GetComponent<Image>();
			again = Engine.Create("Canvas/Again", typeof(Image)).GetComponent<Image>();
		});
		// The placeholder is set before the task is awaited and replaced once it completes; the
		// second image for c3 is served from the cache.
		var lazy = Base.Lazy_Load_Resource("c3", image);
		Assert.Equal("defaulticon", image.sprite.name);
		Await(lazy);
		Assert.NotEqual("defaulticon", image.sprite.name);
		Await(Base.Lazy_Load_Resource("c3", again));
		Assert.NotEqual("defaulticon", again.sprite.name);
		Assert.Equal((1, 1, 1), (Fetches("a1"), Fetches("b2"), Fetches("c3")));

		// A missing picture is fetched three times, leaves no cache file and yields the
		// placeholder; an empty id yields the placeholder too.
		Server.MissingPictures.Add("d4");
		Assert.Equal("defaulticon", Await(Base.Load_Resource("d4")).name);
		Assert.False(File.Exists(Cached("d4")));
		Assert.Equal(3, Fetches("d4"));
		Assert.Equal("defaulticon", Await(Base.Load_Resource("")).name);
	}

	[Fact]
	public void J44_LootBoxWheelTestAndAuthTest_ReturnTheServersAnswer()
	{
		var user = Registered();
		var box = Await(Game.Open_Loot_Box(InventoryItemType.LootBox1)).Response.Inventory;
		Assert.Equal((0, 2, 2), (Count(box, InventoryItemType.LootBox1), Count(box, InventoryItemType.HealthPack), Count(box, InventoryItemType.HappinessPack)));

		var wheel = Await(Game.Play_Fortune_Wheel()).Response.Inventory;
		Assert.Equal(4, Count(wheel, InventoryItemType.LifeElixir));
		Assert.True(user.NextWheel > DateTime.UtcNow);

		var world = Server.CreateWorld(user, "علی", "احمدی", Gender.Male, 111, "av_m1");
		// A key of {1, 0} against answers {1, 1} gives one correct answer out of two, and the
		// diary's last entry must contain that count.
		world.Test = new[] { new ClientTest { Question = "1 + 1", Answers = new[] { "1", "2" } }, new ClientTest { Question = "2 + 2", Answers = new[] { "4", "5" } } };
		world.TestKey = new byte[] { 1, 0 };
		var test = Await(Game.Take_Test(world.Id, new byte?[] { 1, 1 })).Response;
		Assert.Equal((2, 1), (test.TotalQuestions, test.CorrectAnswers));
		Assert.Contains("1 از 2", test.World.Diary.Last());

		Assert.True(Await(Auth.Test()).Success);
	}
}
