// What every test shares: one engine, a fresh game-server stand-in on loopback, clean local files,
// and the start-up run as the engine runs it.
using System;
using System.IO;
using RTLTMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected readonly GameServer.Server Server = new GameServer.Server();

	static GameTest() => Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Engine.Reset();
		foreach (var file in Directory.GetFiles(Application.persistentDataPath)) File.Delete(file);
		GameData.Loaded = false;
		GameData.Promotion = null;
		GameData.ShowedPromotion = false;
		LoadingScene.ProgressValue = 0;
		LoadingScene.Main_Menu = false;
		Application.QuitCount = 0;
		Application.LastOpenedURL = null;
		GameAnalyticsSDK.GameAnalytics.Events.Clear();
		AdiveryUnity.Adivery.Reset();
		MyketPlugin.MyketIAB.Purchases.Clear();
		MyketPlugin.MyketIAB.PurchaseOverride = null;
		Debug.Errors.Clear();
		Server.Start();
		Environment.SetEnvironmentVariable("WEB_HOST_OVERRIDE", Server.BaseUrl);
	}

	public virtual void Dispose()
	{
		Engine.Reset();
		Server.Stop();
	}

	/// <summary>Loads the first scene, as the player does by opening the game.</summary>
	protected static void Boot()
	{
		Scenes.Hook();
		SceneManager.Load("LoadingScene");
	}

	protected static bool MenuShown() => !string.IsNullOrEmpty(Text("Canvas/UserProfile/Username")?.text);

	/// <summary>Runs the start-up from the first scene until the main menu shows the user's data.</summary>
	protected MainMenu StartGame()
	{
		Boot();
		Until(MenuShown);
		return UnityEngine.Object.FindObjectOfType<MainMenu>();
	}

	/// <summary>The first user that the server knows: the one this device registers.</summary>
	protected GameServer.User Me => Server.Users[0];

	protected static RTLTextMeshPro ToastText => Text("GameManager/Canvas/Toast/Text");

	protected static void Until(Func<bool> condition, double seconds = 20) => Assert.True(Engine.RunUntil(condition, seconds), "timed out");

	protected static RTLTextMeshPro Text(string path) => GameObject.Find(path)?.GetComponent<RTLTextMeshPro>();

	protected static void Click(string path) => GameObject.Find(path).GetComponent<Button>().onClick.Invoke();

	protected static T Get<T>(string path) => GameObject.Find(path).GetComponent<T>();

	protected static bool Shown(string path) => GameObject.Find(path) != null;

	/// <summary>Reloads the user's data as the menu's scripts do, once a reload already running has ended.</summary>
	protected static void Reload()
	{
		var done = default(Cysharp.Threading.Tasks.UniTask.Awaiter);
		Until(() => !(done = GameManager.Instance.ReloadUserData().GetAwaiter()).IsCompleted);
		Until(() => done.IsCompleted);
	}
}
