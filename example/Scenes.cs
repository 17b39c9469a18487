// The engine's part of loading a scene: creates the objects that the game's scenes hold, with the
// serialized fields set as the scene files would set them. The example and the tests share it.
using System;
using RTLTMPro;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's object tree in code, addressing objects by slash-separated paths. Private
/// serialized fields are filled through Engine.Set, which names the field as a string, so renaming
/// such a field in a component is not caught when compiling.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Every text label below is an RTLTextMeshPro. Program finds its labels with
	/// GetComponent&lt;RTLTextMeshPro&gt;, so changing this type would leave those lookups
	/// returning null.
	/// </summary>
	static readonly Type Text = typeof(RTLTextMeshPro);

	/// <summary>Builds each scene when the engine loads it, and registers the prefabs.</summary>
	public static void Hook()
	{
		// Each call to Hook adds another handler. Calling it twice would build every scene twice
		// per load.
		SceneManager.sceneLoaded += (scene, mode) =>
		{
			// Scenes with any other name get no objects from this handler.
			if (scene.name == "LoadingScene") LoadingScene();
			if (scene.name == "MainMenuScene") MainMenuScene();
		};
		// The prefab is registered when Hook runs, before any scene loads, so the dialog can be
		// loaded from Resources as soon as the first scene starts.
		RegisterDialogPrefab();
	}

	public static void RegisterDialogPrefab()
	{
		Engine.Build(() =>
		{
			var panel = Engine.Create("ALDialog", typeof(RectTransform));
			Engine.Create("ALDialog/TextBackground/Title", Text);
			Engine.Create("ALDialog/TextBackground/Text", Text);
			Engine.Create("ALDialog/TextBackground/Icon", typeof(Image));
			Engine.Create("ALDialog/PrimaryButton", typeof(Image), typeof(Button));
			Engine.Create("ALDialog/PrimaryButton/Text", Text);
			// Only the root panel is registered, under the key "ALDialog/ALDialog", which differs
			// from its object path "ALDialog". Loaders must use the key, and they reach the title,
			// text, icon and button as children of the panel.
			Resources.Register("ALDialog/ALDialog", panel);
		});
	}

	/// <summary>The first scene: the lasting GameManager, the loading canvas, its hint and progress bar.</summary>
	public static void LoadingScene()
	{
		// The GameManager is built first, before the loading canvas and the LoadingScene
		// component.
		var manager = GameManagerObject();
		var canvas = Engine.Create("Canvas", typeof(Canvas));
		var loading = Engine.Create("LoadingScene", typeof(LoadingScene)).GetComponent<LoadingScene>();
		// LoadingScene has no other link to the canvas than this private field, set by name.
		Engine.Set(loading, "_canvas", canvas);
		Engine.Create("Canvas/Hint", Text);
		Engine.Create("Canvas/ProgressBar", typeof(Image), typeof(ProgressBar));
		Engine.Create("Canvas/Fadeout", typeof(Image), typeof(Fadeout));
	}

	/// <summary>
	/// Returns the component so that callers outside the loading scene can build the manager on its
	/// own.
	/// </summary>
	public static GameManager GameManagerObject()
	{
		var go = Engine.Create("GameManager", typeof(GameManager));
		var gm = go.GetComponent<GameManager>();
		gm.EffectsSource = Engine.Create("GameManager/Effects", typeof(AudioSource)).GetComponent<AudioSource>();
		gm.MusicSource = Engine.Create("GameManager/Music", typeof(AudioSource)).GetComponent<AudioSource>();
		gm.StartMusic = Resources.Load<AudioClip>("Start");
		gm.GameBackground = Resources.Load<AudioClip>("Background");
		// The loading overlay and the network error dialog are made and then switched off, so both
		// start hidden.
		gm.LoadingObject = Engine.Create("GameManager/Canvas/Loading", typeof(CanvasGroup));
		gm.LoadingObject.SetActive(false);
		gm.NetworkErrorDialog = Engine.Create("GameManager/Canvas/NetworkError", typeof(RectTransform));
		gm.NetworkErrorDialog.SetActive(false);
		Engine.Create("GameManager/Canvas/Toast", typeof(RectTransform), typeof(Animator));
		Engine.Create("GameManager/Canvas/Toast/Text", Text);
		var rate = Engine.Create("GameManager/Canvas/RateUsDialog", typeof(RectTransform));
		// The four parts of the rate dialog get only a RectTransform: they are placeholders with
		// no image or text component.
		foreach (var path in new[] { "Bubble/Text", "Bubble/Text2", "LikeDislikes", "StoreRating" })
			Engine.Create("GameManager/Canvas/RateUsDialog/dlgRateUs/" + path, typeof(RectTransform));
		// The dialog is switched off only after its children exist, so the whole subtree starts
		// hidden.
		rate.SetActive(false);
		var notEnough = Engine.Create("GameManager/Canvas/NotEnoughItem", typeof(RectTransform));
		Engine.Create("GameManager/Canvas/NotEnoughItem/btnVideo", typeof(Image), typeof(Button));
		Engine.Create("GameManager/Canvas/NotEnoughItem/btnVideo/Text", Text);
		Engine.Create("GameManager/Canvas/NotEnoughItem/Message", Text);
		Engine.Create("GameManager/Canvas/NotEnoughItem/ItemIcon", typeof(Image));
		notEnough.SetActive(false);
		// The not-enough-item dialog is reachable only through this private field, which is set by
		// name.
		Engine.Set(gm, "dlgNotEnoughItem", notEnough);
		return gm;
	}

	/// <summary>The main menu: the user's profile box and dialog, the elixir count and the continue button.</summary>
	public static MainMenu MainMenuScene()
	{
		foreach (var path in new[] { "UserProfile/AvatarBack", "UserProfile/AvatarFront" })
			Engine.Create("Canvas/" + path, typeof(Image));
		// Program waits until "Canvas/UserProfile/Username" has text, then reads "Elexir/Title"
		// and "MainBorder/Continue/ContinueLabel". These paths must stay exactly as written,
		// spelling included, or those lookups find nothing.
		foreach (var path in new[] { "UserProfile/Username", "MainBorder/Continue/ContinueLabel", "MainBorder/Continue/ContinueLabel Shadow", "Elexir/Title", "Elexir/Title Shadow" })
			Engine.Create("Canvas/" + path, Text);
		Engine.Create("Canvas/MainBorder/Continue", typeof(Image), typeof(Button));
		Engine.Create("EventSystem", typeof(EventSystem));
		var profile = Engine.Create("Canvas/dlgProfile", typeof(RectTransform));
		// The profile dialog's subtree is filled while the dialog is still active, and it is
		// switched off only afterwards.
		ProfileDialog();
		profile.SetActive(false);
		var promotionDialog = Engine.Create("Canvas/PromotionDialog", typeof(RectTransform));
		Engine.Create("Canvas/PromotionDialog/Background", typeof(Image));
		promotionDialog.SetActive(false);
		var promotionIcon = Engine.Create("Canvas/PromotionIcon", typeof(Image), typeof(Button));
		// MainMenu reaches the profile dialog, the promotion dialog and the promotion icon only
		// through these three private fields, which are set by name.
		var menu = Engine.Create("MainMenu", typeof(MainMenu)).GetComponent<MainMenu>();
		Engine.Set(menu, "dlgProfile", profile);
		Engine.Set(menu, "PromotionDialog", promotionDialog);
		Engine.Set(menu, "PromotionIcon", promotionIcon);
		return menu;
	}

	/// <summary>The profile dialog's card and its states: user name, avatar with colours, referral code and share.</summary>
	static void ProfileDialog()
	{
		// bg ends with a slash so it can prefix relative paths. item is the first entry of the
		// avatar scroll list, and its cost label and icon are made from it.
		const string bg = "Canvas/dlgProfile/BG/", item = "AvatarState/AvatarSV/Viewport/Content/Item0";
		Engine.Create("Canvas/dlgProfile/BG", typeof(Animator));
		Engine.Create("Canvas/dlgProfile/CloseButton", typeof(Image), typeof(Button));
		foreach (var path in new[] { "CID", "Username", item + "/Cost/Value" })
			Engine.Create(bg + path, Text);
		foreach (var path in new[] { "AvatarPlace/BG", "AvatarPlace/BG/Avatar", item + "/Image", item + "/Cost/Icon" })
			Engine.Create(bg + path, typeof(Image));
		foreach (var path in new[] { "btnChangeUsername", "btnAvatar", "btnRefCode", "btnShare" })
			Engine.Create(bg + "MainState/" + path, typeof(Image), typeof(Button));
		Engine.Create(bg + "MainState/btnShare", typeof(Share));
		Engine.Create(bg + item, typeof(Button), typeof(Animation));
		// The colour buttons are named by their index, Color0 to Color5. For example, Color0 is
		// white and Color1 is pure red.
		Color[] colors = { Color.white, new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1), new Color(1, 1, 0), new Color(1, 0, 1) };
		for (int i = 0; i < colors.Length; i++)
			Engine.Create(bg + "AvatarState/ColorSV/Viewport/Content/Color" + i, typeof(Image), typeof(Button), typeof(Animation)).GetComponent<Image>().color = colors[i];
		Engine.Create(bg + "AvatarState", typeof(AvatarChange));
		// The username state's private "text" field is pointed at its own input field. The
		// referral-code state on the next line is wired the same way.
		Engine.Set(Engine.Create(bg + "UsernameState", typeof(UsernameChange)).GetComponent<UsernameChange>(), "text", Engine.Create(bg + "UsernameState/inpUsername", typeof(TMP_InputField)).GetComponent<TMP_InputField>());
		Engine.Set(Engine.Create(bg + "RefCodeState", typeof(SetRefCode)).GetComponent<SetRefCode>(), "text", Engine.Create(bg + "RefCodeState/inpRefCode", typeof(TMP_InputField)).GetComponent<TMP_InputField>());
	}
}
