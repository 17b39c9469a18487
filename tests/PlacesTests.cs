/*
 * Exercises the places scene through a scripted engine: `Engine.Build` creates GameObjects at
 * slash-separated paths with the listed components, and the frame calls advance time. Found
 * objects are read back by the same paths. Most tests first call `Play`, which creates a world on
 * the fake server and publishes a view of it as `GameData.world`. They then build only the
 * hierarchy the component under test looks up, and drive it through public methods, clicks,
 * gesture raises or key presses. After any change to the server-side world `w`, a test reassigns
 * `GameData.world` from `Server.View(w)` so the game sees the new age, money or stocks.
 */
using System.Linq;
using API;
using RTLTMPro;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PlacesTests : GameTest
{
	/// <summary>Starts the game and gives the user a world in Tehran of the given age and money.</summary>
	GameServer.World Play(byte age, long money)
	{
		StartGame();
		// Captures the last refresh time and waits for it to change, so the game's first data
		// refresh has finished before the scene is loaded and the world is replaced.
		var loaded = GameData.LastRefreshTime;
		Until(() => GameData.LastRefreshTime != loaded);
		SceneManager.Load("PlacesScene");
		var w = Server.CreateWorld(Server.Users[0], "علی", "احمدی", Gender.Male, 111, "av_m1");
		w.Age = age;
		w.Money = money;
		GameData.Current_World_ID = w.Id;
		// Tests repeat this assignment whenever they change w afterwards; otherwise the game keeps
		// reading the earlier view.
		GameData.world = Server.View(w);
		return w;
	}

	/// <summary>
	/// Prefix for every path inside the terminal dialog.
	/// </summary>
	const string T = "Canvas/Terminal/Dialog/";

	TerminalBuilding Terminal()
	{
		TerminalBuilding terminal = null;
		// Builds the objects the terminal finds by path: destination dropdowns, trip and
		// immigration tab buttons, the four trip toggles and both cost labels.
		Engine.Build(() =>
		{
			Engine.Create("Canvas/Bottom Bar", typeof(RectTransform));
			Engine.Create("Canvas/dlgNotEnoughMoney/btnVideo/Text", typeof(RTLTextMeshPro));
			Engine.Create("Canvas/dlgNotEnoughMoney/btnVideo", typeof(Button));
			// The not-enough-money dialog starts hidden, so the refusal test can check that
			// `DoTrip` activates it.
			GameObject.Find("Canvas/dlgNotEnoughMoney").SetActive(false);
			foreach (var p in new[] { "Destination/selProvince", "Destination/selCity" }) Engine.Create(T + p, typeof(TMP_Dropdown));
			foreach (var p in new[] { "TabArea/Trip", "TabArea/Immigration" }) Engine.Create(T + p, typeof(Button));
			foreach (var p in new[] { "Type/Economy", "Type/Normal", "Companions/Alone", "Companions/WithFamily" }) Engine.Create(T + "tabTrip/" + p, typeof(Toggle));
			foreach (var p in new[] { "tabTrip/Cost", "tabImmigrate/Cost" }) Engine.Create(T + p, typeof(RTLTextMeshPro));
			Engine.Create("Canvas/Animation/Image/Text", typeof(RTLTextMeshPro));
			Engine.Create("Canvas/Animation/Image", typeof(Image));
			var dialog = GameObject.Find("Canvas/Terminal");
			// The dialog is deactivated before the terminal is created, so it stays hidden until
			// `ShowDialog`.
			dialog.SetActive(false);
			terminal = Engine.Create("Terminal", typeof(TerminalBuilding)).GetComponent<TerminalBuilding>();
			terminal.Dialog = dialog;
			terminal.AnimationObject = Engine.Create("Canvas/Animation", typeof(Animation)).GetComponent<Animation>();
		});
		// One frame lets the newly created components run before the test uses them.
		Engine.Frame();
		return terminal;
	}

	static string[] Options(string dropdown) => Get<TMP_Dropdown>(T + "Destination/" + dropdown).options.Select(o => o.text).ToArray();

	/// <summary>
	/// The province is set first because the city dropdown's options depend on it. The city is then
	/// picked by its index among the current options; an absent name gives index -1.
	/// </summary>
	static void Choose(int province, string city)
	{
		Get<TMP_Dropdown>(T + "Destination/selProvince").value = province;
		Get<TMP_Dropdown>(T + "Destination/selCity").value = System.Array.IndexOf(Options("selCity"), city);
	}

	/// <summary>
	/// Sets each toggle independently, so combinations the UI would normally exclude, such as all
	/// four off, can be priced. The cost is recalculated directly instead of waiting for toggle
	/// events.
	/// </summary>
	static string Cost(bool economy, bool normal, bool alone, bool family)
	{
		Get<Toggle>(T + "tabTrip/Type/Economy").isOn = economy;
		Get<Toggle>(T + "tabTrip/Type/Normal").isOn = normal;
		Get<Toggle>(T + "tabTrip/Companions/Alone").isOn = alone;
		Get<Toggle>(T + "tabTrip/Companions/WithFamily").isOn = family;
		TerminalBuilding.Instance.RecalculateCost(0);
		return Text(T + "tabTrip/Cost").text;
	}

	[Fact]
	public void J33_Terminal_TripListsCostsAndTravelsWithAMemory()
	{
		var w = Play(20, 100000000);
		var terminal = Terminal();
		terminal.ShowDialog();
		// The trip tab opens by default: its button is not interactable and only the trip panel
		// exists.
		Assert.False(Get<Button>(T + "TabArea/Trip").interactable);
		Assert.True(GameObject.Find(T + "tabTrip") != null && GameObject.Find(T + "tabImmigrate") == null);
		Assert.Equal(new[] { "تهران", "اصفهان", "فارس" }, Options("selProvince"));
		Choose(1, "اصفهان");
		Assert.Equal(new[] { "اصفهان", "کاشان" }, Options("selCity"));
		// Isfahan, economy, alone costs 3,000,000; after switching to Rey the same options cost
		// 2,000,000.
		Assert.Equal("3,000,000", Cost(true, false, true, false));
		Choose(0, "ری");
		Assert.Equal(new[] { "ری" }, Options("selCity"));
		Assert.Equal("2,000,000", Cost(true, false, true, false));
		Assert.Equal("8,000,000", Cost(false, true, false, true));
		// With every toggle off, the Rey trip costs 15,000,000; this is the selection `DoTrip`
		// charges below.
		Assert.Equal("15,000,000", Cost(false, false, false, false));

		terminal.DoTrip();
		Until(() => terminal.AnimationObject.IsPlaying("TravelAnimation"));
		// 100,000,000 minus the last shown cost of 15,000,000 leaves 85,000,000, both on the
		// server world and in the client view.
		Assert.Equal(85000000, w.Money);
		Assert.Equal(85000000, GameData.world.Money);
		Assert.Equal("خاطره سفر ری", Text("Canvas/Animation/Image/Text").text);
		// The trip requests its memory image from the server, and the animation's image gets a
		// sprite other than the default one.
		Assert.Contains("travel_121.png", Server.Received);
		Assert.NotEqual("defaulticon", Get<Image>("Canvas/Animation/Image").sprite.name);
		Assert.Null(GameObject.Find("Canvas/Terminal"));
	}

	[Fact]
	public void J33_Terminal_Immigrates()
	{
		var w = Play(20, 100000000);
		var terminal = Terminal();
		terminal.ShowDialog();
		terminal.ShowImmigrationTab();
		// After switching tabs, the states flip: Trip becomes clickable and Immigration does not.
		Assert.True(Get<Button>(T + "TabArea/Trip").interactable && !Get<Button>(T + "TabArea/Immigration").interactable);
		Assert.True(GameObject.Find(T + "tabTrip") == null && GameObject.Find(T + "tabImmigrate") != null);
		Choose(0, "تجریش (تهران)");
		// The immigration city list for province 0 differs from the trip list, which held only
		// Rey.
		Assert.Equal(new[] { "تجریش (تهران)", "ری" }, Options("selCity"));
		Assert.Equal("30,000,000", Text(T + "tabImmigrate/Cost").text);
		Choose(2, "زرقان (شیراز)");
		// Moving to province 2 changes the cost from 30,000,000 to 20,000,000; immigrating then
		// leaves 100,000,000 - 20,000,000 = 80,000,000.
		Assert.Equal("20,000,000", Text(T + "tabImmigrate/Cost").text);

		terminal.DoImmigrate();
		Until(() => GameObject.Find("Canvas/Terminal") == null);
		// 312 is the city id the test expects for the chosen destination, both on the server world
		// and in the view.
		Assert.Equal(312, w.CityId);
		Assert.Equal(312, GameData.world.CurrentCityId);
		Assert.Equal(80000000, GameData.world.Money);
	}

	[Fact]
	public void J33_Terminal_RefusesWithoutMoneyOrAge()
	{
		// 1,000,000 is below the 2,000,000 Rey trip cost, so `DoTrip` shows the not-enough-money
		// dialog.
		var w = Play(20, 1000000);
		var terminal = Terminal();
		terminal.ShowDialog();
		Choose(0, "ری");
		terminal.DoTrip();
		Assert.True(GameObject.Find("Canvas/dlgNotEnoughMoney").activeSelf);
		terminal.ShowImmigrationTab();
		// Age 15 is refused for immigration and age 11 for travel; each refusal is reported
		// through the toast.
		w.Age = 15;
		GameData.world = Server.View(w);
		terminal.DoImmigrate();
		Assert.Equal("شما شرایط مهاجرت را ندارید.", ToastText.text);
		w.Age = 11;
		GameData.world = Server.View(w);
		terminal.ShowTripTab();
		terminal.DoTrip();
		Assert.Equal("شما شرایط سفر را ندارید.", ToastText.text);
		Engine.RunFrames(5);
		// Extra frames give any queued request time to arrive before checking that neither request
		// code reached the server.
		Assert.DoesNotContain(Server.Received, r => r == "trv" || r == "imgr");
	}

	/// <summary>
	/// Prefix for every path inside the single-symbol detail view.
	/// </summary>
	const string S = "Canvas/Trade/ShowItem/";

	TradeCenter Trade()
	{
		TradeCenter trade = null;
		Engine.Build(() =>
		{
			// The template row is created inactive. The list test expects it to stay first among
			// the content's children, followed by rows named 1 to 4.
			const string t = "Canvas/Trade/ShowAll/Scroll View/Viewport/Content/Template/";
			foreach (var p in new[] { "Icon", "Arrow" }) Engine.Create(t + p, typeof(Image));
			foreach (var p in new[] { "Title", "Current", "Price" }) Engine.Create(t + p, typeof(RTLTextMeshPro));
			Engine.Create(t.TrimEnd('/'), typeof(Button)).SetActive(false);
			Engine.Create("Canvas/Trade/ShowAll", typeof(AllItems));
			Engine.Create("Canvas/Trade/BackButton", typeof(Button));
			foreach (var p in new[] { "Icon", "ChartArea/Arrow" }) Engine.Create(S + p, typeof(Image));
			foreach (var p in new[] { "Title", "Current", "ChartArea/LastPrice" }) Engine.Create(S + p, typeof(RTLTextMeshPro));
			// The chart needs both the line renderer it draws into and the `TradeChart` behaviour.
			Engine.Create(S + "ChartArea/Chart", typeof(UnityEngine.UI.Extensions.UILineRenderer), typeof(TradeChart));
			// Four sell buttons and four buy buttons, each with its quantity label; sell buttons
			// also get a price label.
			for (int i = 1; i <= 4; i++)
			{
				foreach (var p in new[] { $"Sell/Sell{i}/Quantity", $"Sell/Sell{i}/Price", $"Buy/Buy{i}/Quantity" }) Engine.Create(S + p, typeof(RTLTextMeshPro));
				foreach (var p in new[] { $"Sell/Sell{i}", $"Buy/Buy{i}" }) Engine.Create(S + p, typeof(Button));
			}
			Engine.Create("Canvas/Trade/ShowItem", typeof(SymbolDetails));
			var news = Engine.Create("Canvas/News", typeof(RTLTextMeshPro));
			var dialog = GameObject.Find("Canvas/Trade");
			dialog.SetActive(false);
			trade = Engine.Create("TradeCenter", typeof(TradeCenter)).GetComponent<TradeCenter>();
			// `Engine.Set` assigns members by name. White and black make up and down arrow colours
			// easy to tell apart.
			Engine.Set(trade, "Dialog", dialog);
			Engine.Set(trade, "NewsText", news.GetComponent<RTLTextMeshPro>());
			Engine.Set(trade, "UpColor", Color.white);
			Engine.Set(trade, "DownColor", Color.black);
		});
		return trade;
	}

	/// <summary>
	/// Path of the list row for symbol 1.
	/// </summary>
	const string Gold = "Canvas/Trade/ShowAll/Scroll View/Viewport/Content/1/";

	[Fact]
	public void J34_TradeCenter_ListsSymbolsOpensOneAndDrawsItsChart()
	{
		var w = Play(20, 100000000);
		w.Stocks[1] = 1234;
		GameData.world = Server.View(w);
		var trade = Trade();
		// Frames are run before opening, so prices have already been generated when the list is
		// filled.
		Engine.RunFrames(10);
		trade.ShowDialog();
		Until(() => GameObject.Find(Gold) != null);
		Engine.RunFrames(20);
		Assert.Equal(new[] { "Template", "1", "2", "3", "4" }, GameObject.Find("Canvas/Trade/ShowAll/Scroll View/Viewport/Content").transform.Cast<Transform>().Select(c => c.name));
		Assert.Equal("طلا", Text(Gold + "Title").text);
		// Holdings are shown with N0 grouping, so 1234 reads 1,234; a symbol with no holdings
		// shows 0.
		Assert.Equal("موجودی: 1,234", Text(Gold + "Current").text);
		Assert.Equal("موجودی: 0", Text("Canvas/Trade/ShowAll/Scroll View/Viewport/Content/2/Current").text);
		Until(() => Text(Gold + "Price").text == trade.GetLastPrice(1).price.ToString("N0"));
		Assert.Equal(trade.GetLastPrice(1).color, Get<Image>(Gold + "Arrow").color);
		// Symbol 4's price is formatted with four decimals, while symbol 1 uses N0.
		Assert.Equal(trade.GetLastPrice(4).price.ToString("N4"), Text("Canvas/Trade/ShowAll/Scroll View/Viewport/Content/4/Price").text);
		// The back button exists only in the detail view; it appears once a row is clicked and the
		// list is hidden.
		Assert.Null(GameObject.Find("Canvas/Trade/BackButton"));

		Click(Gold.TrimEnd('/'));
		Until(() => GameObject.Find(S + "Title") != null);
		Assert.Equal("طلا", Text(S + "Title").text);
		Assert.Null(GameObject.Find("Canvas/Trade/ShowAll"));
		Assert.NotNull(GameObject.Find("Canvas/Trade/BackButton"));
		Engine.RunFrames(2);
		Assert.Equal("موجودی: 1,234", Text(S + "Current").text);
		Until(() => Text(S + "ChartArea/LastPrice").text == trade.GetLastPrice(1).price.ToString("N0"));

		Engine.RunFrames(60);
		var points = Get<UnityEngine.UI.Extensions.UILineRenderer>(S + "ChartArea/Chart").Points;
		// After 60 more frames the chart holds 10 to 16 points, one per stored price.
		Assert.InRange(points.Length, 10, 16);
		Assert.Equal(TradeChart.lstPrices.Count, points.Length);
		// The x values are spaced 0.01 apart from 0. The y values are scaled so the lowest price
		// maps to 0 and the highest to 1.
		Assert.Equal(Enumerable.Range(0, points.Length).Select(j => j / 100f), points.Select(v => v.x));
		Assert.Equal(0f, points.Min(v => v.y));
		Assert.Equal(1f, points.Max(v => v.y));
	}

	[Fact]
	public void J34_TradeCenter_PricesStayInBoundsFollowTheEventAndMakeNews()
	{
		Play(20, 0);
		var trade = Trade();
		// `Stocks` is indexed from 0 while `GetLastPrice` takes ids from 1, so index 0 pairs with
		// id 1 and index 1 with id 2.
		float gold = GameData.Stocks[0].BasePrice, oil = GameData.Stocks[1].BasePrice;
		var seen = new System.Collections.Generic.HashSet<float>();
		for (int i = 0; i < 580; i++)
		{
			// Event 1 starts at frame 60. The first 21 frames are skipped before checking bounds.
			if (i == 60) trade.currentEventId = 1;
			Engine.Frame();
			if (i < 21) continue;
			// Symbol 2 stays within 3% of its base price throughout.
			Assert.InRange(trade.GetLastPrice(2).price, oil * 0.97f, oil * 1.03f);
			seen.Add(trade.GetLastPrice(1).price);
			// Symbol 1 may drift toward 80% of its base while the event is active; it stays
			// between 0.8 × 0.97 and 1.03 of base. More than 20 distinct values show it kept
			// moving.
			Assert.InRange(trade.GetLastPrice(1).price, gold * 0.8f * 0.97f, gold * 1.03f);
		}
		Assert.True(seen.Count > 20);
		// By the end, symbol 1 sits within 3% of 80% of its base.
		Assert.InRange(trade.GetLastPrice(1).price, gold * 0.8f * 0.97f, gold * 0.8f * 1.03f);
		Until(() => Text("Canvas/News").text != "");
		// The event may have returned to 0 by now, so the expected headline is chosen from the
		// current id.
		Assert.Equal(trade.currentEventId == 0 ? "بازار راز ارزها در ثبات به سر می‌برد." : GameData.StockEvents.First(e => e.Id == trade.currentEventId).Text, Text("Canvas/News").text);
	}

	/// <summary>
	/// Reads the four labels whose path differs only in the button number.
	/// </summary>
	static string[] Texts(string format) => Enumerable.Range(1, 4).Select(i => Text(S + string.Format(format, i)).text).ToArray();

	[Fact]
	public void J34_TradeCenter_SellsAndBuysAtTheShownPrice()
	{
		var w = Play(20, 5000000);
		w.Stocks[1] = 10;
		GameData.world = Server.View(w);
		var trade = Trade();
		Engine.RunFrames(30);
		trade.ShowDialog();
		trade.ShowStockSymbol(1);
		Until(() => GameObject.Find(S + "Title") != null);
		// A time scale of 0 freezes prices, so p stays the price the buttons were computed from.
		Time.timeScale = 0;
		Engine.RunFrames(2);
		var p = trade.GetLastPrice(1).price;
		var details = GameObject.Find("Canvas/Trade/ShowItem").GetComponent<SymbolDetails>();
		// With 10 held, the sell buttons offer 2, 5, 7 and 10, each valued at floor(q × p).
		Assert.Equal(new[] { "2", "5", "7", "10" }, Texts("Sell/Sell{0}/Quantity"));
		Assert.Equal(new[] { 2, 5, 7, 10 }.Select(q => $"ارزش: {System.Math.Floor(q * p):N0}"), Texts("Sell/Sell{0}/Price"));
		// The buy buttons show how many units 1e7, 1e8, 1e9 and 1e10 would buy: floor(amount / p).
		Assert.Equal(new[] { 1e7f, 1e8f, 1e9f, 1e10f }.Select(a => System.Math.Floor(a / p).ToString("N0")), Texts("Buy/Buy{0}/Quantity"));

		details.BuyButtonClicked(1);
		// 5,000,000 is below the 1e7 spend of buy button 1, so only a toast is shown.
		Assert.Equal("شما به اندازه کافی پول برای خرید راز ارز ندارید.", ToastText.text);
		w.Money = 50000000;
		GameData.world = Server.View(w);
		details.BuyButtonClicked(1);
		long bought = (long)(1e7 / p);
		Until(() => Text(S + "Current").text == $"موجودی: {10 + bought:N0}");
		// After buying floor(1e7 / p) units, money drops by the cost rounded up: ceil(bought × p).
		Assert.Equal(50000000 - (long)System.Math.Ceiling(bought * (double)p), w.Money);

		// Button 4 sells everything held. The sell labels then empty and the sell buttons are
		// disabled.
		details.SellButtonClicked(4);
		Until(() => Text(S + "Current").text == "موجودی: 0");
		Assert.Equal(0, w.Stocks[1]);
		Assert.Equal(new[] { "", "", "", "" }, Texts("Sell/Sell{0}/Quantity"));
		Assert.False(Get<Button>(S + "Sell/Sell1").interactable);
		// Each buy and each sell is followed by one `rwd` request, in this order.
		Assert.Equal(new[] { "byst", "rwd", "sest", "rwd" }, Server.Received.Where(r => r == "byst" || r == "sest" || r == "rwd"));

		// A holding this large checks that sell quantities and balances stay exact long integers.
		w.Stocks[1] = 98765432101;
		GameData.world = Server.View(w);
		details.SetSellButtonQtys();
		foreach (var no in new[] { 1, 2, 3 })
		{
			// Each sell removes exactly the quantity its label showed, with grouping commas
			// stripped, from the current holding.
			long held = w.Stocks[1], shown = long.Parse(Text(S + $"Sell/Sell{no}/Quantity").text.Replace(",", ""));
			details.SellButtonClicked(no);
			Until(() => Text(S + "Current").text == $"موجودی: {held - shown:N0}");
			Assert.Equal(held - shown, w.Stocks[1]);
		}
	}

	[Fact]
	public void J41_ZoomAndMove_KeepsScaleAndPositionInBounds()
	{
		TouchScript.Gestures.TransformGestures.TransformGesture gesture = null;
		Engine.Build(() =>
		{
			var map = Engine.Create("Canvas/Map", typeof(RectTransform), typeof(TouchScript.Gestures.TransformGestures.TransformGesture), typeof(ZoomAndMove));
			var rect = (RectTransform)map.transform;
			// The map is 4000 by 2000 with its pivot at the bottom-left corner, starting at
			// (-2000, -1000).
			rect.sizeDelta = new Vector2(4000, 2000);
			rect.pivot = Vector2.zero;
			rect.localPosition = new Vector3(-2000, -1000, 0);
			gesture = map.GetComponent<TouchScript.Gestures.TransformGestures.TransformGesture>();
			map.GetComponent<ZoomAndMove>().gesture = gesture;
		});
		Engine.Frame();
		var map = GameObject.Find("Canvas/Map").transform;
		void Is(float scale, float? x = null, float? y = null)
		{
			Assert.Equal(scale, map.localScale.x, 3);
			Assert.Equal(scale, map.localScale.y, 3);
			// Bounds: the left edge stays at or left of -1600, and the right edge, x + 4000 ×
			// scale, stays at or right of 1600; y uses 800 and 2000 in the same way.
			Assert.InRange(map.localPosition.x, 1600 - 4000 * scale - 0.1f, -1600f);
			Assert.InRange(map.localPosition.y, 800 - 2000 * scale - 0.1f, -800f);
			if (x != null) Assert.Equal(x.Value, map.localPosition.x, 1);
			if (y != null) Assert.Equal(y.Value, map.localPosition.y, 1);
		}
		// Starting from scale 1, this raise gives 1.15. Growing around the relative point (0.5,
		// 0.5) shifts x by 0.5 × 4000 × 0.15 = 300 and y by 150.
		gesture.Raise(Vector3.zero, 1.5f, new Vector2(0.5f, 0.5f));
		Is(1.15f, -2300, -1150);
		gesture.Raise(new Vector3(100, 100, 0), 1.002f, Vector2.zero);
		Is(1.15f, -2100, -950);
		gesture.Raise(new Vector3(1000, 1000, 0), 1f, Vector2.zero);
		// Large moves are clamped to the bounds: (1000, 1000) stops at (-1600, -800), and (-5000,
		// -5000) stops at (1600 - 4600, 800 - 2300).
		Is(1.15f, -1600, -800);
		gesture.Raise(new Vector3(-5000, -5000, 0), 1f, Vector2.zero);
		Is(1.15f, 1600 - 4600, 800 - 2300);
		for (int i = 0; i < 10; i++)
		{
			// From 1.15, each zoom-in raise adds 0.2, reaching the cap of 2. Each zoom-out raise
			// then subtracts 0.2, down to the floor of 1.
			gesture.Raise(Vector3.zero, 2f, new Vector2(0.3f, 0.6f));
			Is(Mathf.Min(2, 1.35f + 0.2f * i));
		}
		for (int i = 0; i < 10; i++)
		{
			gesture.Raise(Vector3.zero, 0.5f, new Vector2(1, 1));
			Is(Mathf.Max(1, 1.8f - 0.2f * i));
		}
	}

	[Fact]
	public void J42_HorseMiniGame_CameraRaceColoursAndScrolling()
	{
		// `State` is static, so it is reset before building to keep earlier tests from leaking
		// into this one.
		MiniGameHorse.State = MiniGameHorseState.Opening;
		var body = new Color(0.5f, 0.3f, 0.1f);
		Engine.Build(() =>
		{
			var reference = Engine.Create("Start");
			reference.transform.position = new Vector3(10, 2, 0);
			var cam = Engine.Create("Camera", typeof(Camera), typeof(MiniGameHorse));
			cam.transform.position = new Vector3(0, 0, -10);
			Engine.Set(cam.GetComponent<MiniGameHorse>(), "ReferencePoint", reference.transform);
			foreach (var part in new[] { "Zin", "LeftEar", "LeftHand", "LeftLeg", "Hip", "Head", "RightEar", "RightHand", "Body", "RightLeg", "Tale", "Yal" })
				Engine.Create("Horse/" + part, typeof(SpriteRenderer));
			var horse = Engine.Create("Horse", typeof(Animation), typeof(MG1Horse)).GetComponent<MG1Horse>();
			horse.BodyColor = body;
			horse.HairColor = Color.black;
			horse.SaddleColor = Color.white;
			var ground = Engine.Create("Ground", typeof(SpriteRenderer), typeof(MovingEnvironments));
			ground.GetComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(200, 100), new Rect(0, 0, 200, 100), new Vector2(0.5f, 0.5f));
			Engine.Set(ground.GetComponent<MovingEnvironments>(), "RelativeSpeed", 0.5f);
		});
		Engine.Frame();
		// The camera sits at the reference point offset by 5 × 1920/1080 in x and 5 in y, keeping
		// its own z.
		Assert.Equal(new Vector3(10 + 5f * 1920 / 1080, 7, -10), GameObject.Find("Camera").transform.position);
		// Each colour goes to its own parts: body to Head, hair to Yal, saddle to Zin.
		Assert.Equal(body, Get<SpriteRenderer>("Horse/Head").color);
		Assert.Equal(Color.black, Get<SpriteRenderer>("Horse/Yal").color);
		Assert.Equal(Color.white, Get<SpriteRenderer>("Horse/Zin").color);
		var horseAnim = Get<Animation>("Horse");
		Assert.Equal("IdleHorse", horseAnim.Playing);
		var ground = GameObject.Find("Ground").transform;
		Engine.RunFrames(5);
		// While opening, the ground does not move.
		Assert.Equal(0, ground.position.x);

		Input.Press(KeyCode.Space);
		Engine.RunFrames(4);
		Assert.Equal(MiniGameHorseState.Running, MiniGameHorse.State);
		Assert.Equal("Running", horseAnim.Playing);
		float last = 0;
		for (int i = 0; i < 200; i++)
		{
			Engine.Frame();
			// While running, the ground moves every frame and stays between -2 and 0.
			Assert.InRange(ground.position.x, -2f, 0f);
			Assert.NotEqual(last, ground.position.x);
			last = ground.position.x;
		}

		Input.Press(KeyCode.Space);
		Engine.RunFrames(300);
		// A second press returns to Opening within 300 frames; the idle animation plays again and
		// the ground stops.
		Assert.Equal(MiniGameHorseState.Opening, MiniGameHorse.State);
		Assert.Equal("IdleHorse", horseAnim.Playing);
		last = ground.position.x;
		Engine.RunFrames(5);
		Assert.Equal(last, ground.position.x);
	}

	[Fact]
	public void J43_SmallBehaviours_NiniBlinksAndShowMeShowsLate()
	{
		var sprites = Enumerable.Range(0, 3).Select(i => Resources.Load<Sprite>("nini" + i)).ToArray();
		Engine.Build(() =>
		{
			var nini = Engine.Create("NiniAnimation", typeof(Image), typeof(NiniAnimation));
			Engine.Set(nini.GetComponent<NiniAnimation>(), "NiniSprites", sprites);
			Engine.Create("Popup", typeof(Canvas), typeof(ShowMe));
		});
		var seen = new System.Collections.Generic.List<string>();
		Engine.Frame();
		// The popup canvas is disabled on the first frame and enabled between 0.5 and 0.6 seconds.
		Assert.False(Get<Canvas>("Popup").enabled);
		Until(() => Get<Canvas>("Popup").enabled);
		Assert.InRange(Time.time, 0.5f, 0.6f);
		while (Time.time < 5f)
		{
			Engine.Frame();
			var name = Get<Image>("NiniAnimation").sprite?.name;
			// Only sprite changes are recorded, so a sprite held for several frames appears once.
			if (name != null && (seen.Count == 0 || seen[^1] != name)) seen.Add(name);
			if (Time.time < 3f) Assert.Empty(seen);
		}
		// No sprite is shown before 3 seconds; by 5 seconds the sequence has run nini1, nini2,
		// nini1, nini0.
		Assert.Equal(new[] { "nini1", "nini2", "nini1", "nini0" }, seen);
	}

	[Fact]
	public void J43_SmallBehaviours_ExamplesListAutoTextSizeAndClickableArea()
	{
		AutoTextSize size = null;
		Engine.Build(() =>
		{
			var list = Engine.Create("Canvas/Examples", typeof(RectTransform), typeof(ExamplesList));
			list.GetComponent<ExamplesList>().Content = (RectTransform)Engine.Create("Canvas/Examples/Content", typeof(RectTransform)).transform;
			Engine.Create("Canvas/Button", typeof(Image), typeof(Clickable_Area_For_Buttons));
			size = Engine.Create("Canvas/Name", typeof(Image), typeof(AutoTextSize)).GetComponent<AutoTextSize>();
			size.TextObject = Engine.Create("Canvas/Name/Text", typeof(RTLTextMeshPro));
			size.TextObject.transform.localPosition = new Vector3(10, 0, 0);
			size.MaxWidth = 300;
			size.MinWidth = 100;
			size.MaxFontSize = 40;
		});
		Engine.Frame();
		// The examples list hides itself at start, and the clickable area sets a 0.1 alpha hit
		// threshold on its image.
		Assert.Null(GameObject.Find("Canvas/Examples"));
		Assert.Equal(0.1f, Get<Image>("Canvas/Button").alphaHitTestMinimumThreshold);

		// The inactive list is found with `includeInactive` set to true.
		var list = Object.FindObjectsOfType<ExamplesList>(true).Single();
		list.Content.localPosition = new Vector3(0, 500, 0);
		list.ShowHide();
		Assert.NotNull(GameObject.Find("Canvas/Examples"));
		// Showing the list resets its scrolled content to the origin; a second call hides it
		// again.
		Assert.Equal(Vector3.zero, list.Content.localPosition);
		list.ShowHide();
		Assert.Null(GameObject.Find("Canvas/Examples"));

		var text = size.TextObject.GetComponent<RTLTextMeshPro>();
		text.text = "نام بسیار بلند شخصیت";
		size.Set_Size();
		// The long name shrinks the font to 29, the text to 292 wide and the box to 272.
		Assert.Equal(29, text.fontSize);
		Assert.Equal(292, ((RectTransform)text.transform).sizeDelta.x);
		Assert.Equal(272, ((RectTransform)size.transform).sizeDelta.x);
		text.text = "علی";
		size.Set_Size();
		// The short name keeps the maximum font of 40, and the text width is held at the minimum
		// of 100.
		Assert.Equal(40, text.fontSize);
		Assert.Equal(100, ((RectTransform)text.transform).sizeDelta.x);
	}
}
