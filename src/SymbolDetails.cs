/*
 * Drives the detail panel for the stock selected in TradeCenter through currentStockId. Start
 * caches the price label, the arrow and the four sell and four buy rows. FixedUpdate polls
 * TradeCenter's last price and redraws the price, the arrow, the buy quantities and the sell
 * values only when that price changes. Sell rows offer a quarter, a half, three quarters or all of
 * the holding, and buy rows spend fixed sums from 10,000,000 to 10,000,000,000. A click sends the
 * trade through API.Game, rereads world data, adjusts the local holding and redraws the rows
 * behind a loading overlay.
 */
using RTLTMPro;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SymbolDetails : MonoBehaviour
{
    private float currentPrice;
    private RTLTextMeshPro txtPrice;
    private Image priceArrow;

    private RTLTextMeshPro s1Qty;
    private RTLTextMeshPro s1Price;
    private RTLTextMeshPro b1Qty;
    private RTLTextMeshPro s2Qty;
    private RTLTextMeshPro s2Price;
    private RTLTextMeshPro b2Qty;
    private RTLTextMeshPro s3Qty;
    private RTLTextMeshPro s3Price;
    private RTLTextMeshPro b3Qty;
    private RTLTextMeshPro s4Qty;
    private RTLTextMeshPro s4Price;
    private RTLTextMeshPro b4Qty;

    private Button btnS1;
    private Button btnS2;
    private Button btnS3;
    private Button btnS4;
    private Button btnB1;
    private Button btnB2;
    private Button btnB3;
    private Button btnB4;
    private void Start()
    {
        txtPrice = gameObject.GetChild("ChartArea/LastPrice").GetComponent<RTLTextMeshPro>();
        priceArrow = gameObject.GetChild("ChartArea/Arrow").GetComponent<Image>();
        
        btnS1 = gameObject.GetChild("Sell/Sell1").GetComponent<Button>();
        btnS2 = gameObject.GetChild("Sell/Sell2").GetComponent<Button>();
        btnS3 = gameObject.GetChild("Sell/Sell3").GetComponent<Button>();
        btnS4 = gameObject.GetChild("Sell/Sell4").GetComponent<Button>();
        btnB1 = gameObject.GetChild("Buy/Buy1").GetComponent<Button>();
        btnB2 = gameObject.GetChild("Buy/Buy2").GetComponent<Button>();
        btnB3 = gameObject.GetChild("Buy/Buy3").GetComponent<Button>();
        btnB4 = gameObject.GetChild("Buy/Buy4").GetComponent<Button>();

        s1Qty = gameObject.GetChild("Sell/Sell1/Quantity").GetComponent<RTLTextMeshPro>();
        s1Price = gameObject.GetChild("Sell/Sell1/Price").GetComponent<RTLTextMeshPro>();
        s2Qty = gameObject.GetChild("Sell/Sell2/Quantity").GetComponent<RTLTextMeshPro>();
        s2Price = gameObject.GetChild("Sell/Sell2/Price").GetComponent<RTLTextMeshPro>();
        s3Qty = gameObject.GetChild("Sell/Sell3/Quantity").GetComponent<RTLTextMeshPro>();
        s3Price = gameObject.GetChild("Sell/Sell3/Price").GetComponent<RTLTextMeshPro>();
        s4Qty = gameObject.GetChild("Sell/Sell4/Quantity").GetComponent<RTLTextMeshPro>();
        s4Price = gameObject.GetChild("Sell/Sell4/Price").GetComponent<RTLTextMeshPro>();

        b1Qty = gameObject.GetChild("Buy/Buy1/Quantity").GetComponent<RTLTextMeshPro>();
        b2Qty = gameObject.GetChild("Buy/Buy2/Quantity").GetComponent<RTLTextMeshPro>();
        b3Qty = gameObject.GetChild("Buy/Buy3/Quantity").GetComponent<RTLTextMeshPro>();
        b4Qty = gameObject.GetChild("Buy/Buy4/Quantity").GetComponent<RTLTextMeshPro>();

        // Sell quantities are set once here; afterwards they are redrawn only after a trade or
        // when TradeCenter.ShowStockSymbol calls this method.
        SetSellButtonQtys();
    }
    private void FixedUpdate()
    {
        (float price, Color color, float rotation) = TradeCenter.Instance.GetLastPrice(TradeCenter.Instance.currentStockId);
        // currentPrice starts at 0, so until TradeCenter has a price for the stock (GetLastPrice
        // returns 0) nothing is drawn.
        if (price != currentPrice)
        {
            currentPrice = price;
            string format;
            // The thresholds match the list rows: for example 2.5 uses N1 and 0.75 uses N4.
            if (price > 100f)
            {
                format = "N0";
            }
            else if (price > 2f)
            {
                format = "N1";
            }
            else if (price > 1f)
            {
                format = "N2";
            }
            else if (price == 0)
            {
                format = "N0";
            }
            else
            {
                format = "N4";
            }
            txtPrice.text = price.ToString(format);
            txtPrice.color = priceArrow.color = color;
            priceArrow.rectTransform.rotation = new Quaternion(0f, 0f, rotation, priceArrow.rectTransform.rotation.w);
            TradeCenter.Instance.GetCurrentSymbolTitle();
            SetBuyButtons(currentPrice);
            SetSellButtons(currentPrice);
        }
    }
    /// <summary>
    /// Each row shows the value of its sell quantity at the given price. stock is a long, so stock
    /// / 4 and stock * 3 / 4 divide as integers before multiplying: with 10 units at 2.5, the
    /// values are 2 × 2.5 = 5, then 12.5 floored to 12, then 7 × 2.5 = 17.5 floored to 17, then 25.
    /// </summary>
    private void SetSellButtons(float price)
    {
        var stock = TradeCenter.Instance.GetCurrentStock();
        var total1 = Math.Floor(stock / 4 * price);
        var total2 = Math.Floor(stock / 2 * price);
        var total3 = Math.Floor(stock * 3 / 4 * price);
        var total4 = Math.Floor(stock * price);

        if (stock <= 0)
        {
            s1Price.text = s2Price.text = s3Price.text = s4Price.text = "-";
            return;
        }
        // A row stays blank unless its value is positive and larger than the row before, so equal
        // values are never shown twice.
        s1Price.text = total1 <= 0 ? "" : $"ارزش: {total1:N0}";
        s2Price.text = total2 <= total1 || total2 == 0 ? "" : $"ارزش: {total2:N0}";
        s3Price.text = total3 <= total2 || total3 == 0 ? "" : $"ارزش: {total3:N0}";
        s4Price.text = total4 <= total3 || total4 == 0 ? "" : $"ارزش: {total4:N0}";

    }
    /// <summary>
    /// Writes the holding label and the four sell quantities, and enables only the sell buttons
    /// that would sell a positive amount larger than the row before. With a holding of 3, the rows
    /// are 0, 1, 2 and 3, so the first row is blank and disabled; with a holding of 1, only the
    /// last row is enabled.
    /// </summary>
    public void SetSellButtonQtys()
    {
        var stock = TradeCenter.Instance.GetCurrentStock();
        var stock1 = Math.Floor(stock / 4d);
        var stock2 = Math.Floor(stock / 2d);
        var stock3 = Math.Floor(stock / 4d * 3);
        var stock4 = Math.Floor(stock * 1d);

        gameObject.GetChild("Current").GetComponent<RTLTextMeshPro>().text = $"موجودی: {stock:N0}";

        if (stock <= 0)
        {
            s1Qty.text = s2Qty.text = s3Qty.text = s4Qty.text = "";
            btnS1.interactable = btnS2.interactable = btnS3.interactable = btnS4.interactable = false;
            return;
        }
        s1Qty.text = stock1 <= 0 ? "" : $"{stock1:N0}";
        s2Qty.text = stock2 <= stock1 || stock2 <= 0 ? "" : $"{stock2:N0}";
        s3Qty.text = stock3 <= stock2 || stock3 <= 0 ? "" : $"{stock3:N0}";
        s4Qty.text = stock4 <= stock3 || stock4 <= 0 ? "" : $"{stock4:N0}";

        btnS1.interactable = stock1 > 0;
        btnS2.interactable = stock2 > stock1 && stock2 > 0;
        btnS3.interactable = stock3 > stock2 && stock3 > 0;
        btnS4.interactable = stock4 > stock3 && stock4 > 0;
    }
    private void SetBuyButtons(float price)
    {
        // Each quantity is the fixed sum divided by the price and floored, using the same sums
        // that BuyButtonClicked spends; at a price of 2.5 the first row shows 4,000,000.
        b1Qty.text = Math.Floor(10000000f / price).ToString("N0");
        b2Qty.text = Math.Floor(100000000f / price).ToString("N0");
        b3Qty.text = Math.Floor(1000000000f / price).ToString("N0");
        b4Qty.text = Math.Floor(10000000000f / price).ToString("N0");
        // All four buy buttons follow the world's CanBuyStocks flag; money is checked only when a
        // button is clicked.
        btnB1.interactable = btnB2.interactable = btnB3.interactable = btnB4.interactable = GameData.world.CanBuyStocks;
    }
    public async void SellButtonClicked(int no)
    {
        var stock = TradeCenter.Instance.GetCurrentStock();
        if (stock == 0) return;
        // Quantities match the sell rows; any other button number sells the whole holding.
        var qty = no switch
        {
            1 => (long)Math.Floor(stock / 4d),
            2 => (long)Math.Floor(stock / 2d),
            3 => (long)Math.Floor(stock / 4d * 3),
            4 => (long)Math.Floor(stock * 1d),
            _ => (long)Math.Floor(stock * 1d)
        };
        // The last row uses the holding itself rather than the floored double, so selling
        // everything is exact.
        if (no == 4) qty = stock;
        if (qty <= 0) return;
        var stockId = TradeCenter.Instance.currentStockId;
        var curPrice = TradeCenter.Instance.GetLastPrice(TradeCenter.Instance.currentStockId).price;
        var eventId = TradeCenter.Instance.currentEventId;
        GameManager.Instance.ShowLoading();
        await API.Game.SellStock(GameData.Current_World_ID, stockId, qty, eventId, curPrice);
        var response = await API.Game.Read_World_Data(GameData.Current_World_ID);
        // The holding is reduced locally after the reread, and a successful reread then replaces
        // the whole world object, so this adjustment only remains when the reread fails.
        AddStockQuantity(stockId, -qty);
        
        if (response.Success) GameData.world = response.Response.World;

        SetSellButtonQtys();
        SetSellButtons(TradeCenter.Instance.GetLastPrice(TradeCenter.Instance.currentStockId).price);
        GameManager.Instance.HideLoading();
    }
    public async void BuyButtonClicked(int no)
    {

        var amount = no switch
        {
            1 => 10000000L,
            2 => 100000000L,
            3 => 1000000000L,
            4 => 10000000000L,
            _ => 10000000L
        };
        if(GameData.world.Money < amount)
        {
            GameManager.Instance.ShowToast("شما به اندازه کافی پول برای خرید راز ارز ندارید.");
            return;
        }
        var stockId = TradeCenter.Instance.currentStockId;
        var curPrice = TradeCenter.Instance.GetLastPrice(TradeCenter.Instance.currentStockId).price;
        var eventId = TradeCenter.Instance.currentEventId;
        // The cast truncates: 10,000,000 at a price of 3 buys 3,333,333 units.
        var qty = (long)(amount / curPrice);
        GameManager.Instance.ShowLoading();
        await API.Game.BuyStock(GameData.Current_World_ID, stockId, qty, eventId, curPrice);
        var response = await API.Game.Read_World_Data(GameData.Current_World_ID);
        // As with selling, the local increase only persists if the world reread fails.
        AddStockQuantity(stockId, qty);

        if (response.Success) GameData.world = response.Response.World;

        var price = TradeCenter.Instance.GetLastPrice(TradeCenter.Instance.currentStockId).price;
        {
            SetBuyButtons(price);
            SetSellButtonQtys();
            SetSellButtons(price);
        }

        GameManager.Instance.HideLoading();
    }
    /// <summary>
    /// Adds qty, which is negative for a sale, to the holding for stockId in GameData.world.Stocks
    /// and clamps the result at zero. A missing entry is created only for a positive qty, by
    /// copying the array into one that is one element longer. A sale of a stock not held changes
    /// nothing, and a qty of 0 returns after only turning a null array into an empty one.
    /// </summary>
    private void AddStockQuantity(int stockId, long qty)
    {
        if (GameData.world.Stocks == null) GameData.world.Stocks = Array.Empty<API.ClientStock>();
        if (qty == 0) return;
        for (var i = 0; i < GameData.world.Stocks.Length; i++)
        {
            if (GameData.world.Stocks[i].StockId == stockId)
            {
                GameData.world.Stocks[i].Qty += qty;
                if (GameData.world.Stocks[i].Qty < 0) GameData.world.Stocks[i].Qty = 0;
                return;
            }
        }
        if (qty < 0) return;
        var new_list = new API.ClientStock[GameData.world.Stocks.Length + 1];
        for (var i = 0; i < GameData.world.Stocks.Length; i++) new_list[i] = GameData.world.Stocks[i];
        new_list[new_list.Length - 1] = new API.ClientStock()
        {
            StockId = stockId,
            Qty = qty
        };
        GameData.world.Stocks = new_list;
    }
}
