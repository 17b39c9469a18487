/*
 * Keeps a scrolling list of stock rows in step with GameData.Stocks, once per second of fixed
 * time. Each tick first removes rows whose numeric name no longer matches a stock and rebuilds the
 * symbols dictionary from the rows that stay. It then clones the template for each stock id
 * missing from that dictionary, and finally rewrites each row's holding, price text and arrow from
 * TradeCenter. Rows are found by their name, which is the stock id, so the three steps must run in
 * this order.
 */
using RTLTMPro;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AllItems : MonoBehaviour
{
    private float dt;
    private GameObject SymbolTemplate;
    private void Start()
    {
        SymbolTemplate = gameObject.GetChild("Scroll View/Viewport/Content/Template");
    }
    private void FixedUpdate()
    {
        dt += Time.fixedDeltaTime;
        // Runs the body at most once per accumulated second; dt is reset to zero rather than
        // reduced, so any surplus over one second is dropped.
        if (dt < 1f) return; dt = 0f;
        var content = gameObject.GetChild($"Scroll View/Viewport/Content").transform;
        RemoveExcessSymbols(ref content);
        AddNewSymbols(ref content);
        SetCurrentSymbols(ref content);

    }
    private void SetCurrentSymbols(ref Transform conent)
    {
        if (GameData.Stocks == null) return;
        for (var i = 0; i < GameData.Stocks.Length; i++)
        {
            var symbol = gameObject.GetChild($"Scroll View/Viewport/Content/{GameData.Stocks[i].Id}");
            if (symbol == null) continue;
            symbol.GetChild("Current").GetComponent<RTLTextMeshPro>().text = $"موجودی: {TradeCenter.Instance.GetCurrentStock(GameData.Stocks[i].Id):N0}";
            (float price, Color color, float rotation) = TradeCenter.Instance.GetLastPrice(GameData.Stocks[i].Id);
            string format;
            // Decimals shrink as the price gets smaller: 150 uses N0, 5.5 uses N1, 1.5 uses N2,
            // 0.5 uses N4, and exactly 0 uses N0.
            if(price > 100f)
            {
                format = "N0";
            }
            else if(price > 2f)
            {
                format = "N1";
            }
            else if(price > 1f)
            {
                format = "N2";
            }
            else if(price == 0)
            {
                format = "N0";
            }
            else
            {
                format = "N4";
            }
            symbol.GetChild("Price").GetComponent<RTLTextMeshPro>().text = $"{price.ToString(format)}";
            symbol.GetChild("Arrow").GetComponent<Image>().color = color;
            symbol.GetChild("Arrow").GetComponent<Image>().rectTransform.rotation = new Quaternion(0f, 0f, rotation, symbol.GetChild("Arrow").GetComponent<Image>().rectTransform.rotation.w);
        }
    }
    /// <summary>
    /// Only the keys, the ids of rows already present, are read; RemoveExcessSymbols clears and
    /// refills it on each tick.
    /// </summary>
    private Dictionary<int, int> symbols = new Dictionary<int, int>() { };
    private void AddNewSymbols(ref Transform tContent)
    {
        if (GameData.Stocks == null) return;
        if (GameData.Stocks.Length == 0) return;
        for (var i = 0; i < GameData.Stocks.Length; i++)
        {
            if (!symbols.ContainsKey(GameData.Stocks[i].Id))
            {
                // Copies the id into a local so the click handler captures this iteration's value
                // rather than the shared loop counter.
                int id = GameData.Stocks[i].Id;
                GameObject new_symbol = Instantiate(SymbolTemplate, tContent);
                new_symbol.name = $"{id}";
                API.Base.Lazy_Load_Resource(GameData.Stocks[i].Icon, new_symbol.GetChild("Icon").GetComponent<UnityEngine.UI.Image>());
                new_symbol.GetChild("Title").GetComponent<RTLTextMeshPro>().text = GameData.Stocks[i].Title;
                new_symbol.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => { TradeCenter.Instance.ShowStockSymbol(id); });
                new_symbol.SetActive(true);
            }
        }
    }
    private void RemoveExcessSymbols(ref Transform content)
    {
        symbols.Clear();
        // Walks the children from last to first because DestroyImmediate removes a child at once
        // and would shift the indices still to be visited.
        for (var i = content.childCount - 1; i >= 0; i--)
        {
            // Only active children with integer names count as rows, so inactive or non-numeric
            // children are never destroyed or recorded.
            if (content.GetChild(i).gameObject.activeInHierarchy && int.TryParse(content.GetChild(i).name, out int id))
            {
                if (!SymbolExist(id)) DestroyImmediate(content.GetChild(i).gameObject);
                else symbols.Add(id, 0);
            }
        }
    }
    private bool SymbolExist(int id)
    {
        if (GameData.Stocks == null) return false;
        if (GameData.Stocks.Length == 0) return false;
        for (var i = 0; i < GameData.Stocks.Length; i++)
        {
            if (GameData.Stocks[i].Id == id) return true;
        }
        return false;
    }
}
