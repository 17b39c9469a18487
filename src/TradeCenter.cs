/*
 * Simulates stock prices and market news and serves them to the trade screens through the single
 * Instance. Every second of fixed time, each stock in GameData.Stocks gets a new price in a
 * per-stock list capped at three points. Every 30 seconds a market event is chosen and its text is
 * shown, and that event shifts the target price of the stocks it lists by Effect percent.
 * GetLastPrice turns the last two points into a price, a colour and an arrow rotation.
 */
using RTLTMPro;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TradeCenter : MonoBehaviour
{
    public const int MAX_POINT_PER_STOCK = 3;

    private const float PRICE_REFRESH_TIME = 1f;
    private const float EVENT_REFRESH_TIME = 30f;
    private const int NO_EVENT_PROB = 70; // %70

    [SerializeField] private Color UpColor;
    [SerializeField] private Color DownColor;

    [SerializeField] private GameObject Dialog;
    [SerializeField] private RTLTextMeshPro NewsText;

    public int currentEventId;

    private float dtRefreshPrice = 0f;
    private float dtRefreshEvent = 0f;

    private Dictionary<int, List<float>> StockPrices = new Dictionary<int, List<float>>();
    private System.Random rnd = new System.Random();

    /// <summary>
    /// Used when currentEventId is 0; its Effect of 0 lets prices only drift around their base.
    /// </summary>
    API.SystemStockEvent noEvent = new API.SystemStockEvent()
    {
        Id = 0,
        Text = "بازار راز ارزها در ثبات به سر می‌برد.",
        StockIds = null,
        Effect = 0
    };

    public static TradeCenter Instance { get; private set; } = null;
    public void ShowDialog()
    {
        ShowAllItems();
        Dialog.SetActive(true);
    }

    public int currentStockId;
    public async void ShowStockSymbol(int stockId)
    {
        currentStockId = stockId;
        var symbol = GameData.Stocks.FirstOrDefault(x => x.Id == stockId);
        if (symbol == null) return;
        // Gives TradeChart this stock's last price and clears its price list before the panel
        // opens.
        TradeChart.curPrice = GetLastPrice(currentStockId).price;
        TradeChart.lstPrices.Clear();
        Dialog.GetChild("ShowAll").SetActive(false);
        Dialog.GetChild("BackButton").SetActive(true);

        var icon = Dialog.GetChild("ShowItem/Icon").GetComponent<Image>();
        icon.sprite = await API.Base.Load_Resource(symbol.Icon);
        Dialog.GetChild("ShowItem/Title").GetComponent<RTLTextMeshPro>().text = symbol.Title;
        Dialog.GetChild("ShowItem").SetActive(true);

        Dialog.GetChild("ShowItem").GetComponent<SymbolDetails>().SetSellButtonQtys();
    }

    /// <summary>
    /// Direction comes from the last two points: a rise or an equal price counts as up (UpColor,
    /// rotation 0) and a fall as down (DownColor, 180). With one point the direction is picked at
    /// random on each call, and with no data the price is 0 in DownColor.
    /// </summary>
    public (float price, Color color, float rotation) GetLastPrice(int id)
    {
        if (!StockPrices.ContainsKey(id)) return (0, DownColor, 180);
        var lst = StockPrices[id];
        if (lst.Count == 0) return (0, DownColor, 190);
        if (lst.Count == 1)
        {
            if(rnd.Next(2) < 1)
            {
                return (lst[0], DownColor, 180);
            }
            return (lst[0], UpColor, 0);
        }
        return lst[lst.Count - 1] >= lst[lst.Count - 2] ? (lst[lst.Count - 1], UpColor, 0) : (lst[lst.Count - 1], DownColor, 180);
    }
    public void ShowAllItems()
    {
        Dialog.GetChild("ShowAll").SetActive(true);
        Dialog.GetChild("ShowItem").SetActive(false);
        Dialog.GetChild("BackButton").SetActive(false);
        // Id 0 means no stock is selected; GetCurrentStock then returns 0 and
        // GetCurrentSymbolTitle returns an empty string.
        currentStockId = 0;
    }
    private void FixedUpdate()
    {
        float dt = Time.fixedDeltaTime;
        dtRefreshEvent += dt;
        dtRefreshPrice += dt;
        if (dtRefreshPrice >= PRICE_REFRESH_TIME)
        {
            dtRefreshPrice = 0f;
            RefreshPrices();
        }
        if (dtRefreshEvent >= EVENT_REFRESH_TIME)
        {
            dtRefreshEvent = 0f;
            RefreshStocksEvent();
            // News is shown right after the event is chosen, so its text matches the event that
            // RefreshPrices now uses.
            ShowStockNews();
        }
    }
    private void ShowStockNews()
    {
        if (currentEventId == 0)
        {
            NewsText.text = noEvent.Text;
            return;
        }
        NewsText.text = GameData.StockEvents.FirstOrDefault(x => x.Id == currentEventId).Text;
    }
    private void RefreshStocksEvent()
    {
        if (GameData.StockEvents == null || GameData.StockEvents.Length < 1)
        {
            currentEventId = 0;
            return;
        }

        // rnd.Next(100) yields 0 to 99, so 70 of the 100 outcomes mean no event.
        if (rnd.Next(100) < NO_EVENT_PROB)
        {
            currentEventId = 0;
            return;
        }

        if (GameData.StockEvents.Length == 1) currentEventId = GameData.StockEvents[0].Id;
        else currentEventId = GameData.StockEvents[rnd.Next(GameData.StockEvents.Length)].Id;
    }
    private void RefreshPrices()
    {
        if (GameData.Stocks == null || GameData.Stocks.Length == 0) return;

        var c_event = currentEventId == 0 ? noEvent : GameData.StockEvents.FirstOrDefault(x => x.Id == currentEventId);

        for (var i = 0; i < GameData.Stocks.Length; i++)
        {
            var newPrice = CalculateNewPrice(GameData.Stocks[i], ref c_event);
            int stockId = GameData.Stocks[i].Id;
            if(!StockPrices.ContainsKey(stockId)) StockPrices.Add(stockId, new());
            StockPrices[stockId].Add(newPrice);
            // Only the latest MAX_POINT_PER_STOCK prices are kept; the oldest is dropped after
            // each add.
            if (StockPrices[stockId].Count > MAX_POINT_PER_STOCK) StockPrices[stockId].RemoveAt(0);
        }
    }
    private float CalculateNewPrice(API.SystemStock stock, ref API.SystemStockEvent curEvent)
    {
        int eff = 0;
        float curPrice;
        if (!StockPrices.ContainsKey(stock.Id)) curPrice = stock.BasePrice;
        else
        {
            var lst = StockPrices[stock.Id];
            curPrice = lst[lst.Count - 1];
        }
        if (curEvent.Id != 0)
        {
            if(curEvent.StockIds != null && curEvent.StockIds.Length != 0)
            {
                if(curEvent.StockIds.Contains(stock.Id)) eff = curEvent.Effect;
            }
        }
        // The target is the base price scaled by the event effect and by a random factor in [0.99,
        // 1.01); the step from the current price is then limited. With a base of 100 and an Effect
        // of 20, the target is about 120, but from a current price of 100 the new price lands
        // between 101 and 102, so prices move about 1 to 2 percent per second until they are
        // within 2 percent of the target.
        var price = stock.BasePrice * (100 + eff) / 100f * (0.99 + rnd.NextDouble() * 0.02);

        if (price > 1.02 * curPrice) price = curPrice * (1.01 + rnd.NextDouble() * 0.01);
        else if (price < 0.98 * curPrice) price = curPrice * (0.98 + rnd.NextDouble() * 0.01);

        return (float)price;
    }
    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            // Destroy(this) removes only this component from a duplicate and leaves its GameObject
            // in place.
            Destroy(this);
        }
        else
        {
            Instance = this;
        }
    }
    public string GetCurrentSymbolTitle()
    {
        if(currentStockId == 0) return "";
        for(var i = 0; i < GameData.Stocks.Length; i++)
        {
            if(GameData.Stocks[i].Id == currentStockId) return GameData.Stocks[i].Title;
        }
        return "";
    }
    public long GetCurrentStock(int stockId)
    {
        if (stockId == 0) return 0L;
        if (GameData.world.Stocks == null) return 0L;
        for (var i = 0; i < GameData.world.Stocks.Length; i++)
        {
            if (GameData.world.Stocks[i].StockId == stockId) return GameData.world.Stocks[i].Qty;
        }
        return 0L;
    }
    public long GetCurrentStock() => GetCurrentStock(currentStockId);
}
