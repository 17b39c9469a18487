/*
 * Tests the random and custom new-game dialogs, the shop and its billing flow, the not-enough-item
 * dialog and rewarded ads, all on the main menu. The constructor resets static billing and ads
 * state through reflection, and Scene builds the tutorial, both new-game dialogs and the shop
 * hierarchy on top of the started menu. Generated waits until GameScene is active and checks that
 * exactly one gw request created the world. Purchases go through MyketIAB stubs whose
 * PurchaseOverride decides whether a store payment succeeds, and ads go through Adivery flags that
 * force an unrewarded view, a load failure or no answer.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using API;
using AdiveryUnity;
using MyketPlugin;
using RTLTMPro;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class NewGameShopTests : GameTest
{
	static readonly Type Txt = typeof(RTLTextMeshPro);
	/// <summary>
	/// Flags for reading private static fields.
	/// </summary>
	const BindingFlags Statics = BindingFlags.NonPublic | BindingFlags.Static;
	/// <summary>
	/// Roots of the shop, the random and custom dialog boxes, and the GameManager's not-enough
	/// dialog.
	/// </summary>
	const string Shop = "Canvas/Shop/", Random = "Canvas/dlgNewRandom/Box/", Custom = "Canvas/dlgNewCustom/Box/", NotEnough = "GameManager/Canvas/NotEnoughItem/";
	ShoppingManager Shopping;
	static GameManager GM => GameManager.Instance;

	public NewGameShopTests()
	{
		// Static state of the billing flow and the ads that an earlier game may have left behind.
		var step = typeof(ShoppingMyKet).GetField("NextStep", Statics);
		// Sets NextStep to its enum's zero value without naming the enum type.
		step.SetValue(null, Enum.ToObject(step.FieldType, 0));
		// Clears the ad cooldown and the loaded-zone cache so each test starts with ads available.
		AdsCooledDown();
		((IDictionary)typeof(AdsManager).GetField("LoadedZones", Statics).GetValue(null)).Clear();
	}

	/// <summary>
	/// A last view a day ago counts as cooled down.
	/// </summary>
	static void AdsCooledDown() => typeof(AdsManager).GetField("LastAdsView", Statics).SetValue(null, DateTime.UtcNow.AddDays(-1));

	static GameObject Go(string path, params Type[] components) => Engine.Create(path, components);
	static GameObject Find(string path) => GameObject.Find(path);
	/// <summary>
	/// Reads the server user's count under the server lock.
	/// </summary>
	long Count(InventoryItemType t) { lock (Server.Sync) return Me.Count(t); }

	/// <summary>The main menu with its tutorial, the new-game buttons and dialogs, and the shop.</summary>
	void Scene(Action started = null)
	{
		StartGame();
		// Runs after the game starts and before the UI is built, which lets a test seed orders and
		// store purchases that the shop picks up when it starts.
		started?.Invoke();
		Engine.Build(() =>
		{
			foreach (var child in new[] { "1", "2", "3", "4", "Character" })
				Go("Canvas/Tutorial/" + child, typeof(RectTransform)).SetActive(false);
			var tutorial = Go("Canvas/Tutorial", typeof(Animator), typeof(TutorialManager)).GetComponent<TutorialManager>();
			Engine.Set(tutorial, "anim", tutorial.GetComponent<Animator>());
			Engine.Set(tutorial, "characterPos", tutorial.transform.Find("Character"));

			// Four random-character cards, each with a name, an avatar and three animations used
			// as selection marks.
			for (int i = 1; i <= 4; i++)
			{
				var c = Random + "Character" + i;
				Go(c, typeof(Image), typeof(Button));
				Go(c + "/Name", Txt);
				Go(c + "/Avatar", typeof(Image));
				foreach (var a in new[] { "/Rect/TopBar", "/Rect/WhiteBack", "/Rect/TopBar/WhiteTopBack" }) Go(c + a, typeof(Animation));
			}
			foreach (var box in new[] { Random, Custom })
			{
				Go(box + "Close Button", typeof(Button));
				Go(box + "Start Button/Title", Txt);
				Go(box + "Start Button/TitleShadow", Txt);
				Go(box + "Start Button", typeof(Button));
			}
			// The random dialog starts hidden and the NewRandom button opens it.
			Go("Canvas/dlgNewRandom", typeof(Dialog_New_Random)).SetActive(false);
			Go("Canvas/NewRandom", typeof(Image), typeof(Button), typeof(New_Random_Game));

			Go(Custom + "FirstName", typeof(TMP_InputField));
			Go(Custom + "LastName", typeof(TMP_InputField));
			Go(Custom + "Gender/Male", typeof(Toggle));
			Go(Custom + "Gender/Female", typeof(Toggle));
			Go(Custom + "Province", typeof(TMP_Dropdown));
			Go(Custom + "City", typeof(TMP_Dropdown));
			for (int i = 1; i <= 4; i++)
			{
				Go(Custom + "Avatar" + i, typeof(Image), typeof(Button), typeof(Animation));
				Go(Custom + "Avatar" + i + "/Image", typeof(Image));
			}
			// dlgNewCustom exists only as the parent of the form objects above, so it is found and
			// hidden here.
			Find("Canvas/dlgNewCustom").SetActive(false);
			Go("Canvas/NewCustom", typeof(Image), typeof(Button), typeof(New_Custom_Game));

			Shopping = Go("Shop", typeof(ShoppingManager)).GetComponent<ShoppingManager>();
			Shopping.DialogShopping = Go("Canvas/Shop", typeof(RectTransform));
			// Every private Sprite field of ShoppingManager gets the resource of the same name, so
			// sprite-name checks such as ShoppingTabSpritePressed compare against field names.
			foreach (var f in typeof(ShoppingManager).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(Sprite)))
				f.SetValue(Shopping, Resources.Load<Sprite>(f.Name));
			for (int i = 1; i <= 6; i++) Go($"{Shop}Inventory/Item{i}/Value", Txt);
			for (int i = 1; i <= 3; i++) Go(Shop + "Tab" + i, typeof(Image), typeof(Button));
			// Tabs 1 and 3 use a bundle template with six item counts; tab 2 uses a single-item
			// template.
			foreach (var tab in new[] { 1, 3 })
			{
				var item = $"{Shop}TabItems{tab}/Scroll View/ViewPort/Content/Item/";
				Go(item.TrimEnd('/'), typeof(Image), typeof(Button));
				foreach (var p in new[] { "TitlePart/Text", "TitlePart/TextShadow", "Bottom/Price", "Bottom/BeforeDiscountPrice/Text" }) Go(item + p, Txt);
				foreach (var n in new[] { "Elixir", "Health", "Look", "Happiness", "Smartness", "GoldBar" }) Go(item + "Numbers/" + n + "/Holder/Value", Txt);
			}
			var single = Shop + "TabItems2/Scroll View/ViewPort/Content/Item/";
			Go(single.TrimEnd('/'), typeof(Image), typeof(Button));
			foreach (var p in new[] { "Body/Numbers/Ribbon/Text", "Body/Numbers/Holder/Value", "Bottom/Price", "Bottom/BeforeDiscountPrice/Text" }) Go(single + p, Txt);
			Go(single + "Body/Numbers/Icon", typeof(Image));
			for (int i = 1; i <= 6; i++) Go(Shop + "TabItems2/SubTabs/SubTab" + i, typeof(Image), typeof(Button));
			// A vertical scroll rect with a top pivot and 600-unit content, so J22 can check the
			// normalized position each sub-tab scrolls to.
			var scroll = Go(Shop + "TabItems2/Scroll View", typeof(ScrollRect)).GetComponent<ScrollRect>();
			scroll.vertical = true;
			scroll.horizontal = false;
			scroll.content = (RectTransform)scroll.transform.Find("ViewPort/Content");
			scroll.content.pivot = new Vector2(0.5f, 1f);
			scroll.content.sizeDelta = new Vector2(100, 600);
			Shopping.DialogShopping.SetActive(false);
		});
		// Three frames let the built components run their start-up.
		Engine.RunFrames(3);
	}

	void Generated()
	{
		Until(() => SceneManager.GetActiveScene().name == "GameScene" && !GM.LoadingObject.activeSelf);
		lock (Server.Sync) Assert.Equal(Me.WorldId, GameData.Current_World_ID);
		// Exactly one gw request was made to create the world.
		Assert.Single(Server.Received, "gw");
	}

	[Fact]
	public void J20_NewRandomGame_ShowsFourCharactersAndStartsTheChosenOne()
	{
		Scene();
		// Moving the tutorial past page 1 lets the dialog's tutorial steps apply: opening it gives
		// step 3.
		TutorialManager.Instance.NextPage(1);
		Click("Canvas/NewRandom");
		Until(() => Shown("Canvas/dlgNewRandom") && !GM.LoadingObject.activeSelf);
		var offered = Me.Offered;
		for (int i = 0; i < 4; i++)
		{
			var c = offered[i];
			// A card reads first and last name, the gender word and the city name, separated by
			// CRLF.
			Assert.Equal($"{c.First_Name} {c.Last_Name}\r\n{(c.Gender == Gender.Female ? "زن" : "مرد")}\r\n{c.CityName}", Text($"{Random}Character{i + 1}/Name").text);
			Assert.NotNull(Get<Image>($"{Random}Character{i + 1}/Avatar").sprite);
		}
		// Starting a random world costs one elixir.
		Assert.Equal("شروع زندگی -1", Text(Random + "Start Button/Title").text);
		Assert.Equal(3, Settings.Data.TutorialStep);

		Click(Random + "Start Button");
		Generated();
		Assert.Equal(offered[0].First_Name + " " + offered[0].Last_Name, GameData.World_Name);
		// The count drops from 3 to 2 on the server and in GameData.
		Assert.Equal(2, Count(InventoryItemType.LifeElixir));
		Assert.Equal(2, GameData.Inventory.GetValue(InventoryItemType.LifeElixir));
	}

	[Fact]
	public void J20_NewRandomGame_SelectionTutorialNotEnoughElixirFailureAndClose()
	{
		Scene();
		TutorialManager.Instance.NextPage(1);
		Click("Canvas/NewRandom");
		Until(() => Shown("Canvas/dlgNewRandom") && !GM.LoadingObject.activeSelf);
		Engine.Frame();
		// The first card is marked as selected when the dialog opens.
		Assert.True(Get<Animation>(Random + "Character1/Rect/TopBar").isPlaying);

		// Picking card 3 advances the tutorial to step 4, shows page 4 and moves the mark from
		// card 1.
		Click(Random + "Character3");
		Engine.Frame();
		Assert.Equal(4, Settings.Data.TutorialStep);
		Assert.True(Shown("Canvas/Tutorial/4"));
		Assert.True(Get<Animation>(Random + "Character3/Rect/WhiteBack").isPlaying);
		Assert.False(Get<Animation>(Random + "Character1/Rect/TopBar").isPlaying);

		// With no offered characters on the server the start fails: a toast, no overlay, and the
		// menu scene stays.
		lock (Server.Sync) Me.Offered = null;
		Click(Random + "Start Button");
		Until(() => ToastText.text.Contains("امکان شروع دنیای جدید وجود ندارد"));
		Engine.RunFrames(2);
		Assert.False(GM.LoadingObject.activeSelf);
		Assert.Equal("MainMenuScene", SceneManager.GetActiveScene().name);

		// With zero elixirs, start opens the not-enough dialog with its video button and sends no
		// gw request.
		lock (Server.Sync) Me.Items[InventoryItemType.LifeElixir] = 0;
		GM.ReloadUserData();
		Until(() => GameData.Inventory.GetValue(InventoryItemType.LifeElixir) == 0);
		int sent = Server.Received.Count(r => r == "gw");
		Click(Random + "Start Button");
		Assert.True(Shown(NotEnough + "btnVideo"));
		Assert.Contains("اکسیر زندگی", Text(NotEnough + "Message").text);
		Assert.Equal(sent, Server.Received.Count(r => r == "gw"));

		var selected = Get<Animation>(Random + "Character3/Rect/WhiteBack");
		Click(Random + "Close Button");
		// Closing the dialog also stops the selection animation.
		Assert.False(Shown("Canvas/dlgNewRandom") || selected.isPlaying);
	}

	void OpenCustom()
	{
		Click("Canvas/NewCustom");
		// Opening is complete once the first avatar is marked as the default choice.
		Until(() => Shown("Canvas/dlgNewCustom") && !GM.LoadingObject.activeSelf && Get<Animation>(Custom + "Avatar1").isPlaying);
	}

	void Names(string first, string last)
	{
		Get<TMP_InputField>(Custom + "FirstName").text = first;
		Get<TMP_InputField>(Custom + "LastName").text = last;
	}

	[Fact]
	public void J21_NewCustomGame_ListsPlacesAndStartsTheWorld()
	{
		Scene();
		OpenCustom();
		var province = Get<TMP_Dropdown>(Custom + "Province");
		// Provinces of country 97 in the fake geography fill the dropdown in order.
		var geo = Server.Geo.Single(c => c.ID == 97).Provinces;
		Assert.Equal(geo.Select(p => p.Title), province.options.Select(o => o.text));
		var counties = geo[province.value].Counties;
		// Cities are listed county by county; a city whose title differs from its county gets the
		// county in parentheses.
		Assert.Equal(counties.SelectMany(c => c.Cities.Select(ci => ci.Title == c.Title ? ci.Title : $"{ci.Title} ({c.Title})")), Get<TMP_Dropdown>(Custom + "City").options.Select(o => o.text));
		// A custom world costs two elixirs.
		Assert.Equal("شروع زندگی -2", Text(Custom + "Start Button/Title").text);

		// Changing the province rebuilds the city list; the third entry shows the parenthesised
		// form.
		province.value = 1;
		var city = Get<TMP_Dropdown>(Custom + "City");
		Assert.Equal(new[] { "اصفهان", "کاشان", "نیاسر (کاشان)" }, city.options.Select(o => o.text));
		// City index 2 is the city with id 222 on the server.
		city.value = 2;
		Names("مریم", "کریمی");
		Click(Custom + "Start Button");
		Generated();
		lock (Server.Sync)
		{
			var world = Server.Worlds[Me.WorldId];
			// With no other choice made, the form creates a female world with avatar av_f1.
			Assert.Equal((222, Gender.Female, "av_f1"), (world.CityId, world.Gender, world.Avatar));
		}
		Assert.Equal("مریم کریمی", GameData.World_Name);
		// 3 elixirs minus 2 leaves 1.
		Assert.Equal(1, Count(InventoryItemType.LifeElixir));
	}

	[Fact]
	public void J21_NewCustomGame_FormResetAvatarsByGenderNameChecksNotEnoughElixir()
	{
		Scene();
		OpenCustom();
		var female = Get<Toggle>(Custom + "Gender/Female");
		var male = Get<Toggle>(Custom + "Gender/Male");
		Names("مریم", "کریمی");
		Click(Custom + "Avatar3");
		// Closing resets the form: empty names, female selected and no avatar 3 mark.
		Click(Custom + "Close Button");
		Assert.False(Shown("Canvas/dlgNewCustom"));
		OpenCustom();
		Assert.Equal(("", ""), (Get<TMP_InputField>(Custom + "FirstName").text, Get<TMP_InputField>(Custom + "LastName").text));
		Assert.True(female.isOn && !male.isOn && !Get<Animation>(Custom + "Avatar3").isPlaying);

		Click(Custom + "Avatar2");
		female.isOn = false;
		// Switching to male marks avatar 1 again; picking avatar 3 then moves the mark.
		male.isOn = true;
		Until(() => Get<Animation>(Custom + "Avatar1").isPlaying);
		Click(Custom + "Avatar3");
		Assert.True(Get<Animation>(Custom + "Avatar3").isPlaying);
		Assert.False(Get<Animation>(Custom + "Avatar1").isPlaying);

		// Two letters is too short and 21 too long; StartsWith is used because the length toasts
		// continue past the shared prefix.
		foreach (var (first, last, toast) in new[] { ("", "", "نام شخصیت را وارد نمایید"), ("عل", "", "نام شخصیت باید بین 3"), ("علی", "", "نام خانوادگی شخصیت را وارد نمایید"), ("علی", new string('ب', 21), "نام خانوادگی شخصیت باید بین 3") })
		{
			Names(first, last);
			Click(Custom + "Start Button");
			Assert.StartsWith(toast, ToastText.text);
		}

		// With one elixir the custom start opens the not-enough dialog without a video button and
		// sends no gw request.
		lock (Server.Sync) Me.Items[InventoryItemType.LifeElixir] = 1;
		GM.ReloadUserData();
		Until(() => GameData.Inventory.GetValue(InventoryItemType.LifeElixir) == 1);
		Names("علی", "رضایی");
		Click(Custom + "Start Button");
		Assert.True(Shown(NotEnough + "Message"));
		Assert.False(Shown(NotEnough + "btnVideo"));
		Assert.DoesNotContain("gw", Server.Received);

		// With 5 elixirs the start succeeds, the world is male with av_m3, and 3 elixirs remain.
		lock (Server.Sync) Me.Items[InventoryItemType.LifeElixir] = 5;
		GM.ReloadUserData();
		Until(() => GameData.Inventory.GetValue(InventoryItemType.LifeElixir) == 5);
		Click(Custom + "Start Button");
		Generated();
		lock (Server.Sync) Assert.Equal((Gender.Male, "av_m3"), (Server.Worlds[Me.WorldId].Gender, Server.Worlds[Me.WorldId].Avatar));
		Assert.Equal(3, Count(InventoryItemType.LifeElixir));
	}

	/// <summary>
	/// Content returns a tab's item container, Txt1 a text under an item, and On whether a child is
	/// active.
	/// </summary>
	static Transform Content(int tab) => Find($"{Shop}TabItems{tab}/Scroll View/ViewPort/Content").transform;
	static string Txt1(Transform item, string path) => item.Find(path).GetComponent<RTLTextMeshPro>().text;
	static bool On(Transform item, string path) => item.Find(path).gameObject.activeSelf;

	[Fact]
	public void J22_ShopDialog_TabsItemsInventoryHeaderAndSubTabs()
	{
		Scene();
		Go("Canvas/StoreButton", typeof(Store)).GetComponent<Store>().OnClick();
		Engine.Frame();
		// The header shows 3 in Item6 and 2 in Item2.
		Assert.Equal("3", Text(Shop + "Inventory/Item6/Value").text);
		Assert.Equal("2", Text(Shop + "Inventory/Item2/Value").text);
		Assert.True(Shown(Shop + "TabItems1") && !Shown(Shop + "TabItems2") && !Shown(Shop + "TabItems3"));
		// The selected tab shows the pressed sprite with its button disabled; the others show the
		// active sprite and stay clickable.
		Assert.Equal(("ShoppingTabSpritePressed", false), (Get<Image>(Shop + "Tab1").sprite.name, Get<Button>(Shop + "Tab1").enabled));
		Assert.Equal(("ShoppingTabSpriteActive", true), (Get<Image>(Shop + "Tab2").sprite.name, Get<Button>(Shop + "Tab2").enabled));
		var bundles = Content(1);
		// Tab 1 lists a small and a big bundle; only the small one shows a pre-discount price.
		Assert.Equal(2, bundles.childCount);
		var (small, big) = (bundles.GetChild(0), bundles.GetChild(1));
		Assert.Equal(("بسته کوچک", "49,000 تومان", "59,000 تومان"), (Txt1(small, "TitlePart/Text"), Txt1(small, "Bottom/Price"), Txt1(small, "Bottom/BeforeDiscountPrice/Text")));
		Assert.True(On(small, "Bottom/BeforeDiscountPrice") && On(small, "Numbers/Health") && !On(small, "Numbers/Look"));
		Assert.Equal("5", Txt1(small, "Numbers/Elixir/Holder/Value"));
		Assert.Equal("بسته بزرگ", Txt1(big, "TitlePart/TextShadow"));
		Assert.True(!On(big, "Bottom/BeforeDiscountPrice") && On(big, "Numbers/Look") && On(big, "Numbers/Smartness"));

		// An offer ending now is hidden in tab 3.
		lock (Server.Sync) Server.OfferEnds["offer_week"] = DateTime.UtcNow;
		Reload();
		Shopping.ShowShoppingDialog(3);
		Engine.Frame();
		Assert.False(Content(3).GetChild(0).gameObject.activeSelf);
		lock (Server.Sync)
		{
			// Both offers are extended a day, and a second offer is added with DisplayOrder 1.
			Server.OfferEnds["offer_week"] = Server.OfferEnds["offer_day"] = DateTime.UtcNow.AddDays(1);
			Server.StoreItems.Add(new ClientStoreItem { SKU = "offer_day", Title = "پیشنهاد روز", Price = 9000, DisplayOrder = 1, Inventory = new[] { (InventoryItemType.HealthPack, 1) } });
		}
		Reload();
		Shopping.ShowShoppingDialog(3);
		Engine.Frame();
		var offer = Content(3);
		Assert.Equal(2, offer.childCount);
		Assert.True(offer.GetChild(0).gameObject.activeSelf && offer.GetChild(1).gameObject.activeSelf);
		Assert.Equal(("پیشنهاد ویژه", "پیشنهاد روز"), (Txt1(offer.GetChild(0), "TitlePart/Text"), Txt1(offer.GetChild(1), "TitlePart/Text")));
		Assert.True(On(offer.GetChild(0), "Numbers/GoldBar") && On(offer.GetChild(0), "Numbers/Elixir") && !On(offer.GetChild(0), "Numbers/Health"));
		Assert.Equal("10", Txt1(offer.GetChild(0), "Numbers/Elixir/Holder/Value"));

		Shopping.ShowShoppingDialog(2);
		Engine.Frame();
		Assert.True(!Shown(Shop + "TabItems1") && Shown(Shop + "TabItems2"));
		var singles = Content(2);
		// Tab 2 lists six single items by ribbon text, with the gold bar using GoldBarSprite.
		Assert.Equal(new[] { "اکسیر زندگی", "ریواس", "زعفران", "کندر", "کهربا", "شمش طلا" }, Enumerable.Range(0, 6).Select(i => Txt1(singles.GetChild(i), "Body/Numbers/Ribbon/Text")));
		Assert.Equal("GoldBarSprite", singles.GetChild(5).Find("Body/Numbers/Icon").GetComponent<Image>().sprite.name);
		Assert.Equal("18,000 تومان", Txt1(singles.GetChild(1), "Bottom/BeforeDiscountPrice/Text"));
		Assert.Equal("ShoppingSubTabPressed", Get<Image>(Shop + "TabItems2/SubTabs/SubTab1").sprite.name);

		// The layout group stacks the items from the top, 100 apart.
		for (int i = 0; i < singles.childCount; i++) ((RectTransform)singles.GetChild(i)).anchoredPosition = new Vector2(0, -50 - 100 * i);
		var scroll = Get<ScrollRect>(Shop + "TabItems2/Scroll View");
		// Each sub-tab should scroll to its expected normalized y: 0 for sub-tab 1, 1 for sub-tab
		// 6 and 0.2 for sub-tab 2.
		foreach (var (sub, y) in new[] { (1, 0f), (6, 1f), (2, 0.2f) })
		{
			Shopping.ShowShoppingTab2SubTab(sub);
			Until(() => Math.Abs(scroll.normalizedPosition.y - y) < 0.001f);
			Assert.Equal("ShoppingSubTabPressed", Get<Image>(Shop + "TabItems2/SubTabs/SubTab" + sub).sprite.name);
			// The next sub-tab wraps with sub % 6 + 1, so after 6 comes 1, and shows the active
			// sprite.
			Assert.Equal("ShoppingSubTabActive", Get<Image>(Shop + "TabItems2/SubTabs/SubTab" + (sub % 6 + 1)).sprite.name);
		}

		Shopping.ShopingDialogClose();
		Assert.False(Shown("Canvas/Shop"));
	}

	void Buy(int tab, int row)
	{
		Shopping.ShowShoppingDialog(tab);
		Engine.Frame();
		// Invokes the row's click handler directly instead of going through input.
		Content(tab).GetChild(row).GetComponent<Button>().onClick.Invoke();
	}

	[Fact]
	public void J23_Purchase_UnpaidReportsTheErrorAndHidesTheOverlay()
	{
		Scene();
		Buy(2, 0);
		Content(2).GetChild(0).GetComponent<Button>().onClick.Invoke();
		Until(() => { lock (Server.Sync) return Server.Orders.Count == 1 && Server.Orders[0].Errors.Count == 1; });
		Engine.RunFrames(3);
		lock (Server.Sync)
		{
			// Without an override the purchase fails: the elixir_5 order is not done and holds one
			// "Purchase fails" error, and the elixir count stays 3.
			Assert.Equal(("elixir_5", false), (Server.Orders[0].Sku, Server.Orders[0].Done));
			Assert.StartsWith("Purchase fails", Server.Orders[0].Errors[0]);
		}
		Assert.Contains("در خرید خطایی رخ داده", ToastText.text);
		Assert.False(GM.LoadingObject.activeSelf);
		Assert.Equal(3, Count(InventoryItemType.LifeElixir));
	}

	[Fact]
	public void J23_Purchase_UnconsumedRecoveredAtShopStart_PaidOneProceedsConsumesAndReloads()
	{
		Scene(() =>
		{
			// Seeds a server order and an unconsumed store purchase tied to it by payload before
			// the shop starts.
			lock (Server.Sync) Server.Orders.Add(new GameServer.Order { Id = "old", Sku = "health_3", UserId = Me.Id, StoreId = 1 });
			MyketIAB.Purchases.Add(new MyketPurchase { ProductId = "health_3", PurchaseToken = "t1", DeveloperPayload = "old" });
		});
		// At shop start the purchase is recovered and consumed, the order gets token t1 and health
		// reaches 4, with a success toast.
		Until(() => MyketIAB.Purchases.Count == 0 && GameData.Inventory.GetValue(InventoryItemType.HealthPack) == 4);
		lock (Server.Sync) Assert.Equal(("t1", 4L), (Server.Orders[0].Token, Me.Count(InventoryItemType.HealthPack)));
		Assert.StartsWith("خرید با موفقیت انجام شد", ToastText.text);
		Until(() => { lock (Server.Sync) return Server.Orders[0].Errors.Count == 1; });

		MyketIAB.PurchaseOverride = sku => new MyketPurchase();
		lock (Server.Sync) Server.Received.Clear();
		Buy(2, 1);
		// A paid purchase of row 1 makes a second order that ends in "Success", sends proceedp and
		// gud, and leaves no store purchase.
		Until(() => { lock (Server.Sync) return Server.Orders.Count == 2 && Server.Orders[1].Errors.Contains("Success"); });
		Until(() => !GM.LoadingObject.activeSelf && Server.Received.Contains("gud"));
		Assert.True(Server.Orders[1].Done && Server.Received.Contains("proceedp"));
		Assert.Empty(MyketIAB.Purchases);
		// Health goes from 4 to 7, and the header label follows.
		Assert.Equal(7, Count(InventoryItemType.HealthPack));
		Assert.Equal("7", Text(Shop + "Inventory/Item4/Value").text);
		// The recovered order's only error is now "Success".
		lock (Server.Sync) Assert.Equal(new[] { "Success" }, Server.Orders[0].Errors);

		// The store no longer holds the purchase when the game consumes it.
		MyketIAB.PurchaseOverride = sku => { var bought = new MyketPurchase(); Engine.Post(() => MyketIAB.Purchases.Remove(bought)); return bought; };
		Buy(2, 1);
		// With the purchase removed from the store first, the consume fails, the order gets
		// "Consume fails" and an error toast.
		Until(() => { lock (Server.Sync) return Server.Orders.Count == 3 && Server.Orders[2].Errors.Count == 1; });
		Until(() => !GM.LoadingObject.activeSelf);
		lock (Server.Sync) Assert.StartsWith("Consume fails", Server.Orders[2].Errors[0]);
		Assert.Contains("در خرید خطایی رخ داده", ToastText.text);
	}

	[Fact]
	public void J24_NotEnoughItem_VideoRewardsTheItem_ShopOpensTheItemsSubTab()
	{
		Scene();
		// The health-pack dialog offers an enabled video button, names the item and shows
		// HealthSprite.
		GM.ShowNotEnoughDialog(InventoryItemType.HealthPack, true);
		Assert.True(Get<Button>(NotEnough + "btnVideo").interactable);
		Assert.Equal("دیدن ویدیو تبلیغاتی ", Text(NotEnough + "btnVideo/Text").text);
		Assert.Contains("ریواس", Text(NotEnough + "Message").text);
		Assert.Equal("HealthSprite", Get<Image>(NotEnough + "ItemIcon").sprite.name);
		// Watching the video hides the dialog and gives two health packs.
		GM.NotEnoughItemPlayAdsVideo();
		Until(() => !Shown("GameManager/Canvas/NotEnoughItem") && !GM.LoadingObject.activeSelf);
		Assert.Equal(2, Count(InventoryItemType.HealthPack));
		Assert.Equal(2, GameData.Inventory.GetValue(InventoryItemType.HealthPack));

		// Each item opens its own shop sub-tab: look pack 2, elixir 6, money pack 1, smartness 3;
		// only the money pack has no video button.
		foreach (var (item, sub) in new[] { (InventoryItemType.LookPack, 2), (InventoryItemType.LifeElixir, 6), (InventoryItemType.MoneyPack3, 1), (InventoryItemType.SmartnessPack, 3) })
		{
			GM.ShowNotEnoughDialog(item, true);
			Assert.Equal(item != InventoryItemType.MoneyPack3, Shown(NotEnough + "btnVideo"));
			GM.NotEnoughItemOpenShopping();
			Assert.False(Shown("GameManager/Canvas/NotEnoughItem"));
			Assert.True(Shown(Shop + "TabItems2"));
			Engine.RunFrames(2);
			Assert.Equal("ShoppingSubTabPressed", Get<Image>(Shop + "TabItems2/SubTabs/SubTab" + sub).sprite.name);
			Assert.Equal("ShoppingSubTabActive", Get<Image>(Shop + "TabItems2/SubTabs/SubTab" + (sub % 6 + 1)).sprite.name);
		}
	}

	(bool success, string zone)? result;

	async void Play(string zone)
	{
		// Cleared first so that Played waits for this call's result and not an earlier one.
		result = null;
		result = await AdsManager.PlayRewarded(zone);
	}

	void Played(string zone, bool success)
	{
		Play(zone);
		// Waits up to 30 seconds; success yields the zone, failure an empty zone.
		Until(() => result.HasValue, 30);
		Assert.Equal((success, success ? zone : ""), result.Value);
		Engine.RunFrames(2);
		Assert.False(GM.LoadingObject.activeSelf);
	}

	[Fact]
	public void J25_RewardedAds_RewardCooldownUnrewardedCloseAndError()
	{
		Scene();
		Played("zone1", true);
		Assert.Contains("Ad:RewardReceived:RewardedVideo:Adivery:zone1=0", GameAnalyticsSDK.GameAnalytics.Events);
		// A rewarded view starts a five-minute cooldown shown as 05:00 or 04:5x.
		Assert.False(AdsManager.CanSeeAds());
		Assert.Matches(@"^0(5:00|4:5\d)$", AdsManager.TimeToAds());
		GM.ShowNotEnoughDialog(InventoryItemType.LifeElixir, true);
		// During the cooldown the not-enough video button is disabled and shows the time left.
		Assert.False(Get<Button>(NotEnough + "btnVideo").interactable);
		Assert.Matches(@"^دیدن ویدیو تبلیغاتی 0(5:00|4:5\d)$", Text(NotEnough + "btnVideo/Text").text);

		AdsCooledDown();
		Assert.True(AdsManager.CanSeeAds());
		Assert.Equal("", AdsManager.TimeToAds());
		// An unrewarded view fails with the watch-to-the-end toast.
		Adivery.NextShowRewarded = false;
		Played("zone1", false);
		Assert.Equal("باید تبلیغ را تا انتها تماشا نمایید.", ToastText.text);

		// A load failure gives the cannot-show toast, logs an Adivery warning and starts no
		// cooldown.
		Adivery.FailNextLoad = true;
		Played("zone2", false);
		Assert.Equal("متاسفانه امکان نمایش ویدیو وجود ندارد!", ToastText.text);
		Assert.Contains(GameAnalyticsSDK.GameAnalytics.Events, e => e.StartsWith("Error:Warning:Adivery:zone2"));
		Assert.True(AdsManager.CanSeeAds());
	}

	[Fact]
	public void J25_RewardedAds_UnansweredRequestTimesOut()
	{
		Scene();
		// When the ad service never answers, the request ends as a failure within the 30-second
		// wait.
		Adivery.Silent = true;
		Played("zone3", false);
		Assert.Equal("متاسفانه امکان نمایش ویدیو وجود ندارد!", ToastText.text);
	}
}
