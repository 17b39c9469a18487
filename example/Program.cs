// The start: runs the game-server stand-in on loopback, points the web setting at it, loads the
// first scene as the engine would and runs frames until the main menu shows the user's data.
using System;
using System.IO;
using RTLTMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static int Main()
	{
		var server = new GameServer.Server();
		server.Start();
		Environment.SetEnvironmentVariable("WEB_HOST_OVERRIDE", server.BaseUrl);
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-example-" + Guid.NewGuid().ToString("N"));
		// A device that played before: the server knows it and its world, the phone has no tokens yet.
		Settings.Load();
		server.CreateWorld(server.AddUser(Settings.Data.Device_UID), "سارا", "کریمی", API.Gender.Female, 111, "av_f1");

		bool quit = false;
		Application.quitting += () => quit = true;
		Scenes.Hook();
		SceneManager.Load("LoadingScene");

		RTLTextMeshPro Label(string path) => GameObject.Find(path)?.GetComponent<RTLTextMeshPro>();
		bool shown = Engine.RunUntil(() => quit || !string.IsNullOrEmpty(Label("Canvas/UserProfile/Username")?.text), 60);
		if (!shown || quit)
		{
			Console.WriteLine("The main menu did not show.");
			return 1;
		}

		var continueButton = GameObject.Find("Canvas/MainBorder/Continue");
		Console.WriteLine("User name: " + Label("Canvas/UserProfile/Username").text);
		Console.WriteLine("Elixir: " + Label("Canvas/Elexir/Title").text);
		Console.WriteLine("Continue: " + (continueButton != null ? Label("Canvas/MainBorder/Continue/ContinueLabel").text.Replace("\r\n", " ") : "(hidden: no world)"));
		Application.Quit();
		server.Stop();
		return 0;
	}
}
