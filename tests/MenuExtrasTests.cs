/*
 * Tests smaller main-menu and GameManager features: the mute toggle, the one-time rate-us dialog,
 * the version label, the elixir refill countdown and the promotion offer. Each test builds the
 * needed objects by hand inside Engine.Build and then calls the components' public handlers
 * directly. Saved settings are checked by loading Settings again, so a test sees what was written
 * and not only what is in memory. Server state is changed under Server.Sync and then Reload is
 * called before the client is observed.
 */
using System;
using API;
using Cysharp.Threading.Tasks;
using MyketPlugin;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuExtrasTests : GameTest
{
	static GameManager Manager()
	{
		// Settings are loaded before the GameManager is built so it starts from the stored values;
		// the frame after the build runs its start-up.
		Settings.Load();
		GameManager gm = null;
		Engine.Build(() => gm = Scenes.GameManagerObject());
		Engine.Frame();
		return gm;
	}

	static bool SavedSetting(Func<SettingData, bool> read)
	{
		// Loading again before the read checks the persisted value rather than the in-memory one.
		Settings.Load();
		return read(Settings.Data);
	}

	[Fact]
	public void J14_Sound_MutesBothSources_SavesState_ShowsIcon()
	{
		var gm = Manager();
		// Mute is set before the sound button exists; on its first frame the button picks its icon
		// from the current state.
		gm.SetMute(true);
		Assert.True(gm.MusicSource.mute && gm.EffectsSource.mute);
		Sound sound = null;
		Engine.Build(() =>
		{
			sound = Engine.Create("Canvas/Sound", typeof(Image), typeof(Button), typeof(Sound)).GetComponent<Sound>();
			sound.ImageToggle = sound.GetComponent<Image>();
			sound.MuteImage = Resources.Load<Sprite>("mute");
			sound.UnmuteImage = Resources.Load<Sprite>("unmute");
		});
		Engine.Frame();
		Assert.Equal("mute", sound.ImageToggle.sprite.name);

		// Each toggle flips both the music and effects sources together and swaps the icon.
		sound.ToggleSound();
		Assert.False(gm.MusicSource.mute || gm.EffectsSource.mute);
		Assert.Equal("unmute", sound.ImageToggle.sprite.name);
		sound.ToggleSound();
		Assert.True(gm.MusicSource.mute && gm.EffectsSource.mute);
		Assert.Equal("mute", sound.ImageToggle.sprite.name);
		// The final muted state is the one that was saved.
		Assert.True(SavedSetting(s => s.MuteSound));
	}

	[Fact]
	public void J15_RateUs_ShowsOnlyOnce_OpensStorePage()
	{
		var gm = Manager();
		const string Dlg = "GameManager/Canvas/RateUsDialog";
		var dialog = gm.transform.Find("Canvas/RateUsDialog").gameObject;
		Engine.Build(() => Engine.Create(Dlg, typeof(RateUsDialog)));

		// The first show displays the first bubble text and the like/dislike buttons, not the
		// second text or the store rating.
		gm.ShowRateUsDialog();
		Assert.True(Shown(Dlg + "/dlgRateUs/Bubble/Text") && Shown(Dlg + "/dlgRateUs/LikeDislikes"));
		Assert.False(Shown(Dlg + "/dlgRateUs/Bubble/Text2") || Shown(Dlg + "/dlgRateUs/StoreRating"));
		// Showing the dialog saves a flag straight away.
		Assert.True(SavedSetting(s => s.ShowedRateUsDialog));
		dialog.SetActive(false);
		// With the flag saved, a second call does not reactivate the hidden dialog.
		gm.ShowRateUsDialog();
		Assert.False(dialog.activeSelf);

		dialog.SetActive(true);
		// Only the calls made by OpenRateUs are checked.
		AndroidJavaObject.Calls.Clear();
		dialog.GetComponent<RateUsDialog>().OpenRateUs();
		// Opening the rating sends an ACTION_VIEW intent with a myket comment URI, starts the
		// activity and then hides the dialog.
		Assert.Contains("android.content.Intent.setAction(android.content.Intent.ACTION_VIEW)", AndroidJavaObject.Calls);
		Assert.Contains(AndroidJavaObject.Calls, c => c.StartsWith("android.net.Uri.parse(myket://comment?id="));
		Assert.Contains(AndroidJavaObject.Calls, c => c.EndsWith("currentActivity.startActivity(android.content.Intent)"));
		Assert.False(dialog.activeSelf);
	}

	[Fact]
	public void J16_VersionLabel_ShowsTheAppVersion()
	{
		Engine.Build(() => Engine.Create("Canvas/Version", typeof(RTLTextMeshPro), typeof(VersionLabel)));
		Engine.Frame();
		// The label combines the app version and version name from CONFIGS.
		Assert.Equal($"نسخه {CONFIGS.APP_VERSION} {CONFIGS.APP_VERSION_NAME}", Text("Canvas/Version").text);
	}

	[Fact]
	public void J18_Refill_CountsDown_RefillsWhenDue_NothingAtMaximum()
	{
		StartGame();
		Engine.Build(() =>
		{
			foreach (var text in new[] { "Title", "Shadow" }) Engine.Create("Canvas/Elexir/Refill/" + text, typeof(RTLTextMeshPro));
			// The refill countdown starts hidden and is shown by the Refill component once it
			// runs.
			GameObject.Find("Canvas/Elexir/Refill").SetActive(false);
			Engine.Create("Canvas/Elexir", typeof(Refill));
		});
		Until(() => Shown("Canvas/Elexir/Refill"));
		// A fresh countdown reads just under one hour, between 00:59:50 and 00:59:59; the shadow
		// label mirrors the title.
		Assert.Matches(@"^00:59:5\d$", Text("Canvas/Elexir/Refill/Title").text);
		Assert.Equal(Text("Canvas/Elexir/Refill/Title").text, Text("Canvas/Elexir/Refill/Shadow").text);

		// Setting NextRefill to now makes the refill due, so after the reload the count rises from
		// 3 to 4 on both labels and the countdown starts again.
		lock (Server.Sync) Me.NextRefill = DateTime.UtcNow;
		Reload();
		Until(() => Text("Canvas/Elexir/Title").text == "4" && Text("Canvas/Elexir/Title Shadow").text == "4");
		Assert.Equal(4, Me.Count(InventoryItemType.LifeElixir));
		Until(() => Shown("Canvas/Elexir/Refill"));
		Assert.Matches(@"^00:59:5\d$", Text("Canvas/Elexir/Refill/Title").text);

		// At 5 elixirs a due refill shows no countdown and sends no request; only the single "re"
		// from the earlier refill is recorded.
		lock (Server.Sync) { Me.Items[InventoryItemType.LifeElixir] = 5; Me.NextRefill = DateTime.UtcNow; }
		Reload();
		Engine.RunFrames(50);
		Assert.False(Shown("Canvas/Elexir/Refill"));
		Assert.Single(Server.Received, "re");
	}

	[Fact]
	public void J19_Promotion_IconBannerCountdown_UnpaidKeepsIt_PaidHidesIt()
	{
		var menu = StartGame();
		Promotion promo = null;
		GameObject dialog = null, icon = null;
		Engine.Build(() =>
		{
			// A minimal shop with six inventory labels, built so the promotion purchase has a
			// shopping manager.
			var shop = Engine.Create("Shop", typeof(ShoppingManager)).GetComponent<ShoppingManager>();
			shop.DialogShopping = Engine.Create("Canvas/Shop", typeof(RectTransform));
			for (int i = 1; i <= 6; i++) Engine.Create($"Canvas/Shop/Inventory/Item{i}/Value", typeof(RTLTextMeshPro));
			shop.DialogShopping.SetActive(false);
			dialog = Engine.Create("Canvas/Promo/Dialog/Background", typeof(Image)).transform.parent.gameObject;
			dialog.SetActive(false);
			icon = Engine.Create("Canvas/Promo/Icon", typeof(Image), typeof(Button));
			Engine.Create("Canvas/Promo/Icon/Timer", typeof(RTLTextMeshPro), typeof(PromotionTimer));
			icon.SetActive(false);
			promo = Engine.Create("Canvas/Promo", typeof(Promotion)).GetComponent<Promotion>();
			// The dialog and icon are assigned to the component's fields through Engine.Set rather
			// than public fields.
			Engine.Set(promo, "PromotionDialog", dialog);
			Engine.Set(promo, "PromotionIcon", icon);
		});
		Engine.Frame();
		// The icon is turned on at start.
		Assert.True(icon.activeSelf);
		Until(() => Text("Canvas/Promo/Icon/Timer").text != "");
		// The timer shows just under 20 hours left.
		Assert.Matches(@"^19:59:\d\d$", Text("Canvas/Promo/Icon/Timer").text);

		// The flag is cleared so that clicking the icon is shown to set it again.
		GameData.ShowedPromotion = false;
		Click("Canvas/Promo/Icon");
		Until(() => dialog.activeSelf);
		Assert.NotNull(dialog.transform.Find("Background").GetComponent<Image>().sprite);
		Assert.True(GameData.ShowedPromotion);

		// With no purchase override the store purchase fails: one order gets a single "Purchase
		// fails" error, a toast appears, and the dialog, the icon and GameData.Promotion all
		// remain, with the overlay hidden.
		promo.StartPromotionPurchase();
		Until(() => { lock (Server.Sync) return Server.Orders.Count == 1 && Server.Orders[0].Errors.Count == 1; });
		Engine.RunFrames(5);
		Assert.Equal("promo_1", Server.Orders[0].Sku);
		Assert.StartsWith("Purchase fails", Server.Orders[0].Errors[0]);
		Assert.Contains("خطایی", ToastText.text);
		Assert.True(dialog.activeSelf && icon.activeSelf && GameData.Promotion != null);
		Assert.False(GameManager.Instance.LoadingObject.activeSelf);

		// With the override the purchase succeeds; it is started from the main menu object this
		// time.
		MyketIAB.PurchaseOverride = sku => new MyketPurchase();
		menu.StartPromotionPurchase();
		Until(() => GameData.Promotion == null);
		// The scene's own promotion dialog and icon are hidden.
		Assert.False(Shown("Canvas/PromotionDialog") || Shown("Canvas/PromotionIcon"));
		// The objects built here are hidden as well, and the server marks the promotion bought
		// with the elixir count at 23.
		Until(() => Me.PromotionBought && !icon.activeSelf && !dialog.activeSelf && !GameManager.Instance.LoadingObject.activeSelf);
		Assert.Equal(23, Me.Count(InventoryItemType.LifeElixir));
	}
}
