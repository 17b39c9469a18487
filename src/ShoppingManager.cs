/*
 * Drives the in-game shop dialog: it switches between three tabs, fills each tab's scrolling list
 * from GameData.StoreItems and starts a purchase through ShoppingMyKet when a row is clicked. Each
 * list keeps its first child as a template row, destroys the other children and clones the
 * template once for every store item that passes that tab's filter. Each row's click handler holds
 * the item's index in GameData.StoreItems, so PurchaseItem and the list builders must see the same
 * array. Building the single-item list also records one row per item type, which the sub-tab
 * buttons later scroll to.
 */
using API;
using Cysharp.Threading.Tasks;
using GameAnalyticsSDK;
using RTLTMPro;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShoppingManager : MonoBehaviour
{
    public GameObject DialogShopping;
    /// <summary>
    /// The pressed sprite marks the selected main tab and the active sprite marks the others; the
    /// two sub-tab sprites below work the same way for the sub-tabs of tab 2.
    /// </summary>
    [SerializeField] private Sprite ShoppingTabSpriteActive;
    [SerializeField] private Sprite ShoppingTabSpritePressed;
    [SerializeField] private Sprite ShoppingSubTabActive;
    [SerializeField] private Sprite ShoppingSubTabPressed;

    [Header("Items Sprites")]
    [SerializeField] private Sprite ElixirSprite;
    [SerializeField] private Sprite HealthSprite;
    [SerializeField] private Sprite HappinessSprite;
    [SerializeField] private Sprite SmartnessSprite;
    [SerializeField] private Sprite LookSprite;
    [SerializeField] private Sprite GoldBarSprite;
    [SerializeField] private Sprite DateSprite;
    [SerializeField] private Sprite BronzeBarSprite;
    [SerializeField] private Sprite SilverBarSprite;

    /// <summary>
    /// Only tab numbers 1 to 3 select anything: for any other value every panel is hidden, every
    /// tab button stays clickable, no list is rebuilt, but the dialog still opens.
    /// </summary>
    public void ShowShoppingDialog(int TabNo)
    {
        GameAnalytics.NewDesignEvent("DIALOG:OPEN:SHOPPING");
        DialogShopping.GetChild("TabItems1").SetActive(TabNo == 1);
        DialogShopping.GetChild("TabItems2").SetActive(TabNo == 2);
        DialogShopping.GetChild("TabItems3").SetActive(TabNo == 3);

        DialogShopping.GetChild("Tab1").GetComponent<Image>().sprite = TabNo == 1 ? ShoppingTabSpritePressed : ShoppingTabSpriteActive;
        // The button of the selected tab is disabled, so clicking it again does not rebuild its
        // list.
        DialogShopping.GetChild("Tab1").GetComponent<Button>().enabled = TabNo != 1;

        DialogShopping.GetChild("Tab2").GetComponent<Image>().sprite = TabNo == 2 ? ShoppingTabSpritePressed : ShoppingTabSpriteActive;
        DialogShopping.GetChild("Tab2").GetComponent<Button>().enabled = TabNo != 2;

        DialogShopping.GetChild("Tab3").GetComponent<Image>().sprite = TabNo == 3 ? ShoppingTabSpritePressed : ShoppingTabSpriteActive;
        DialogShopping.GetChild("Tab3").GetComponent<Button>().enabled = TabNo != 3;

        // Inventory counters are refreshed on every open, whichever tab is chosen.
        SetShoppingInventory();

        if (TabNo == 1) ShowShoppingBundles();
        if (TabNo == 2)
        {
            ShowShoppingIndividualItems();
            // This must follow ShowShoppingIndividualItems, because the sub-tab scroll targets are
            // the rows that method has just created.
            ShowShoppingTab2SubTab(1);
        }
        if (TabNo == 3) ShowShoppingLimitedOffers();
        DialogShopping.SetActive(true);
    }

    /// <summary>
    /// Only hides the dialog; the built rows stay until the next ShowShoppingDialog rebuilds them.
    /// </summary>
    public void ShopingDialogClose()
    {
        GameAnalytics.NewDesignEvent("DIALOG:CLOSE:SHOPPING");
        DialogShopping.SetActive(false);
    }



    /// <summary>
    /// Each of the six inventory slots shows one item type's count with thousands separators from
    /// the current culture, for example 12345 becomes "12,345" in an invariant or English culture.
    /// </summary>
    public void SetShoppingInventory()
    {
        DialogShopping.GetChild("Inventory/Item1/Value").GetComponent<RTLTextMeshPro>().text = GameData.Inventory.GetValue(InventoryItemType.MoneyPack3).ToString("N0");
        DialogShopping.GetChild("Inventory/Item2/Value").GetComponent<RTLTextMeshPro>().text = GameData.Inventory.GetValue(InventoryItemType.LookPack).ToString("N0");
        DialogShopping.GetChild("Inventory/Item3/Value").GetComponent<RTLTextMeshPro>().text = GameData.Inventory.GetValue(InventoryItemType.SmartnessPack).ToString("N0");
        DialogShopping.GetChild("Inventory/Item4/Value").GetComponent<RTLTextMeshPro>().text = GameData.Inventory.GetValue(InventoryItemType.HealthPack).ToString("N0");
        DialogShopping.GetChild("Inventory/Item5/Value").GetComponent<RTLTextMeshPro>().text = GameData.Inventory.GetValue(InventoryItemType.HappinessPack).ToString("N0");
        DialogShopping.GetChild("Inventory/Item6/Value").GetComponent<RTLTextMeshPro>().text = GameData.Inventory.GetValue(InventoryItemType.LifeElixir).ToString("N0");
    }

    /// <summary>
    /// Shows store items with no expiry and more than one inventory entry as bundle rows; items
    /// with one entry go to tab 2, and items with an expiry go to tab 3.
    /// </summary>
    private void ShowShoppingBundles()
    {
        var Content = DialogShopping.GetChild("TabItems1/Scroll View/ViewPort/Content").transform;
        var ChildCount = Content.childCount;
        // Index 0 is kept as the template. Destroy is deferred until the end of the frame, so
        // childCount and GetChild(i) stay valid while this loop runs, and SetActive(false) hides
        // the old rows at once.
        for (int i = 1; i < ChildCount; i++)
        {
            Content.GetChild(i).gameObject.SetActive(false);
            Destroy(Content.GetChild(i).gameObject);
        }

        int StoreItemsCount = 0;

        // The template is activated here so it can be filled; it is hidden again at the end if no
        // item passed the filter.
        var obj = Content.GetChild(0).gameObject;
        obj.SetActive(true);

        for (int i = 0; i < GameData.StoreItems.Length; i++)
        {
            var item = GameData.StoreItems[i];
            if (item.ExpiresAt == null && item.Inventory.Length > 1)
            {
                // The first matching item reuses the template itself; each later one clones the
                // row filled last, which is why every field is overwritten or reset below.
                if (StoreItemsCount > 0)
                {
                        obj = Instantiate(obj, obj.transform.parent);
                }

                // The same title goes into the text and into the shadow text under it.
                obj.GetChild("TitlePart/Text").GetComponent<RTLTextMeshPro>().text = obj.GetChild("TitlePart/TextShadow").GetComponent<RTLTextMeshPro>().text = item.Title;
                obj.transform.Find("Bottom/Price").GetComponent<RTLTextMeshPro>().text = item.Price.ToString("N0") + " تومان";
                // The pre-discount price is shown only when it is higher than the price: 50000
                // against 40000 shows it, while equal values hide it.
                obj.GetChild("Bottom/BeforeDiscountPrice").SetActive(item.PriceWithoutDiscount > item.Price);
                obj.transform.Find("Bottom/BeforeDiscountPrice/Text").GetComponent<RTLTextMeshPro>().text = item.PriceWithoutDiscount.ToString("N0") + " تومان";

                // Every quantity badge is hidden first, because a cloned row carries the badges of
                // the row it was copied from.
                obj.GetChild("Numbers/Elixir").SetActive(false);
                obj.GetChild("Numbers/Health").SetActive(false);
                obj.GetChild("Numbers/Look").SetActive(false);
                obj.GetChild("Numbers/Happiness").SetActive(false);
                obj.GetChild("Numbers/Smartness").SetActive(false);

                // Clearing listeners keeps a cloned row from also calling the purchase of the row
                // it was copied from.
                obj.GetComponent<Button>().onClick.RemoveAllListeners();
                // The loop variable is copied because the lambda would otherwise capture the
                // shared i and, by click time, would see its final value, which is
                // StoreItems.Length.
                int index = i;
                obj.GetComponent<Button>().onClick.AddListener(() => PurchaseItem(index));
                // Only the five listed types get a badge here, and other types are ignored; if a
                // type appears twice, the later quantity overwrites the earlier one.
                foreach (var invItem in item.Inventory)
                {
                    switch (invItem.Item1)
                    {
                        case InventoryItemType.LifeElixir:
                            obj.GetChild("Numbers/Elixir").SetActive(true);
                            obj.GetChild("Numbers/Elixir/Holder/Value").GetComponent<RTLTextMeshPro>().text = invItem.Item2.ToString("N0");
                            break;
                        case InventoryItemType.HealthPack:
                            obj.GetChild("Numbers/Health").SetActive(true);
                            obj.GetChild("Numbers/Health/Holder/Value").GetComponent<RTLTextMeshPro>().text = invItem.Item2.ToString("N0");
                            break;
                        case InventoryItemType.LookPack:
                            obj.GetChild("Numbers/Look").SetActive(true);
                            obj.GetChild("Numbers/Look/Holder/Value").GetComponent<RTLTextMeshPro>().text = invItem.Item2.ToString("N0");
                            break;
                        case InventoryItemType.HappinessPack:
                            obj.GetChild("Numbers/Happiness").SetActive(true);
                            obj.GetChild("Numbers/Happiness/Holder/Value").GetComponent<RTLTextMeshPro>().text = invItem.Item2.ToString("N0");
                            break;
                        case InventoryItemType.SmartnessPack:
                            obj.GetChild("Numbers/Smartness").SetActive(true);
                            obj.GetChild("Numbers/Smartness/Holder/Value").GetComponent<RTLTextMeshPro>().text = invItem.Item2.ToString("N0");
                            break;
                        default:
                            break;
                    }
                }

                StoreItemsCount++;
            }

        }

        // Example: two matching bundles fill the template plus one clone, so the count is 2 and
        // the template stays visible; with none, the template is hidden and the list is empty.
        Content.GetChild(0).gameObject.SetActive(StoreItemsCount > 0);
        // UI overflow does not calculate correctly and consider the hidden items 
        LayoutRebuilder.ForceRebuildLayoutImmediate(Content.transform as RectTransform);
    }

    /// <summary>
    /// Shows every store item that has an expiry value, whatever the number of its inventory
    /// entries; a row with no inventory entries shows title and price but no badges.
    /// </summary>
    private void ShowShoppingLimitedOffers()
    {
        var Content = DialogShopping.GetChild("TabItems3/Scroll View/ViewPort/Content").transform;
        var ChildCount = Content.childCount;
        for (int i = 1; i < ChildCount; i++)
        {
            Content.GetChild(i).gameObject.SetActive(false);
            Destroy(Content.GetChild(i).gameObject);
        }

        int StoreItemsCount = 0;

        var obj = Content.GetChild(0).gameObject;
        obj.SetActive(true);

        for (int i = 0; i < GameData.StoreItems.Length; i++)
        {
            var item = GameData.StoreItems[i];
            if (item.ExpiresAt != null)
            {
                if (StoreItemsCount > 0)
                {
                        obj = Instantiate(obj, obj.transform.parent);
                }

                obj.GetChild("TitlePart/Text").GetComponent<RTLTextMeshPro>().text = obj.GetChild("TitlePart/TextShadow").GetComponent<RTLTextMeshPro>().text = item.Title;
                obj.transform.Find("Bottom/Price").GetComponent<RTLTextMeshPro>().text = item.Price.ToString("N0") + " تومان";
                obj.GetChild("Bottom/BeforeDiscountPrice").SetActive(item.PriceWithoutDiscount > item.Price);
                obj.transform.Find("Bottom/BeforeDiscountPrice/Text").GetComponent<RTLTextMeshPro>().text = item.PriceWithoutDiscount.ToString("N0") + " تومان";

                obj.GetChild("Numbers/Elixir").SetActive(false);
                obj.GetChild("Numbers/Health").SetActive(false);
                obj.GetChild("Numbers/Look").SetActive(false);
                obj.GetChild("Numbers/Happiness").SetActive(false);
                obj.GetChild("Numbers/Smartness").SetActive(false);
                // Unlike the bundle rows, these rows also have a gold bar badge, which the
                // MoneyPack3 case below turns on.
                obj.GetChild("Numbers/GoldBar").SetActive(false);

                obj.GetComponent<Button>().onClick.RemoveAllListeners();
                int index = i;
                obj.GetComponent<Button>().onClick.AddListener(() => PurchaseItem(index));
                foreach (var invItem in item.Inventory)
                {
                    switch (invItem.Item1)
                    {
                        case InventoryItemType.LifeElixir:
                            obj.GetChild("Numbers/Elixir").SetActive(true);
                            obj.GetChild("Numbers/Elixir/Holder/Value").GetComponent<RTLTextMeshPro>().text = invItem.Item2.ToString("N0");
                            break;
                        case InventoryItemType.HealthPack:
                            obj.GetChild("Numbers/Health").SetActive(true);
                            obj.GetChild("Numbers/Health/Holder/Value").GetComponent<RTLTextMeshPro>().text = invItem.Item2.ToString("N0");
                            break;
                        case InventoryItemType.LookPack:
                            obj.GetChild("Numbers/Look").SetActive(true);
                            obj.GetChild("Numbers/Look/Holder/Value").GetComponent<RTLTextMeshPro>().text = invItem.Item2.ToString("N0");
                            break;
                        case InventoryItemType.HappinessPack:
                            obj.GetChild("Numbers/Happiness").SetActive(true);
                            obj.GetChild("Numbers/Happiness/Holder/Value").GetComponent<RTLTextMeshPro>().text = invItem.Item2.ToString("N0");
                            break;
                        case InventoryItemType.SmartnessPack:
                            obj.GetChild("Numbers/Smartness").SetActive(true);
                            obj.GetChild("Numbers/Smartness/Holder/Value").GetComponent<RTLTextMeshPro>().text = invItem.Item2.ToString("N0");
                            break;
                        case InventoryItemType.MoneyPack3:
                            obj.GetChild("Numbers/GoldBar").SetActive(true);
                            obj.GetChild("Numbers/GoldBar/Holder/Value").GetComponent<RTLTextMeshPro>().text = invItem.Item2.ToString("N0");
                            break;

                        default:
                            break;
                    }
                }
                StoreItemsCount++;
            }

        }

        Content.GetChild(0).gameObject.SetActive(StoreItemsCount > 0);
        // UI overflow does not calculate correctly and consider the hidden items 
        LayoutRebuilder.ForceRebuildLayoutImmediate(Content.transform as RectTransform);
    }

    /// <summary>
    /// Shows store items with no expiry and exactly one inventory entry, one row each, titled and
    /// iconed by that entry's type.
    /// </summary>
    private void ShowShoppingIndividualItems()
    {
        var Content = DialogShopping.GetChild("TabItems2/Scroll View/ViewPort/Content").transform;
        var ChildCount = Content.childCount;
        for (int i = 1; i < ChildCount; i++)
        {
            Content.GetChild(i).gameObject.SetActive(false);
            Destroy(Content.GetChild(i).gameObject);
        }

        int StoreItemsCount = 0;

        // The scroll targets are cleared before the rebuild, so a sub-tab never points at a row
        // that is being destroyed; a type with no row leaves its field null.
        rtElixir = rtHealth = rtHappiness = rtLook = rtSmartness = rtGoldbar = null;

        var obj = Content.GetChild(0).gameObject;
        obj.SetActive(true);

        for (int i = 0; i < GameData.StoreItems.Length; i++)
        {
            var item = GameData.StoreItems[i];
            if (item.ExpiresAt == null && item.Inventory.Length == 1)
            {
                if (StoreItemsCount > 0)
                {
                    obj = Instantiate(obj, obj.transform.parent);
                }

                // Title and icon come from the item type, not from the store item's own Title.
                obj.GetChild("Body/Numbers/Ribbon/Text").GetComponent<RTLTextMeshPro>().text = GetItemTitle(item.Inventory[0].Item1);
                obj.GetChild("Body/Numbers/Holder/Value").GetComponent<RTLTextMeshPro>().text = item.Inventory[0].Item2.ToString("N0");
                obj.GetChild("Body/Numbers/Icon").GetComponent<Image>().sprite = GetSprite(item.Inventory[0].Item1);
                obj.GetChild("Bottom/Price").GetComponent<RTLTextMeshPro>().text = item.Price.ToString("N0") + " تومان";
                obj.GetChild("Bottom/BeforeDiscountPrice").SetActive(item.PriceWithoutDiscount > item.Price);
                obj.GetChild("Bottom/BeforeDiscountPrice/Text").GetComponent<RTLTextMeshPro>().text = item.PriceWithoutDiscount.ToString("N0") + " تومان";

                obj.GetComponent<Button>().onClick.RemoveAllListeners();
                int index = i;
                obj.GetComponent<Button>().onClick.AddListener(() => PurchaseItem(index));

                // If several single-item entries share a type, the last one in StoreItems order
                // becomes that sub-tab's scroll target.
                if (InventoryItemType.LifeElixir == item.Inventory[0].Item1) rtElixir = obj;
                if (InventoryItemType.HealthPack == item.Inventory[0].Item1) rtHealth = obj;
                if (InventoryItemType.HappinessPack == item.Inventory[0].Item1) rtHappiness = obj;
                if (InventoryItemType.SmartnessPack == item.Inventory[0].Item1) rtSmartness = obj;
                if (InventoryItemType.LookPack == item.Inventory[0].Item1) rtLook = obj;
                if (InventoryItemType.MoneyPack3 == item.Inventory[0].Item1) rtGoldbar = obj;


                StoreItemsCount++;
            }

        }

        Content.GetChild(0).gameObject.SetActive(StoreItemsCount > 0);
        // UI overflow does not calculate correctly and consider the hidden items 
        LayoutRebuilder.ForceRebuildLayoutImmediate(Content.transform as RectTransform);
    }

    /// <summary>
    /// Maps an item type to its inspector sprite; any type not listed falls back to the elixir
    /// sprite.
    /// </summary>
    public Sprite GetSprite(InventoryItemType item)
    {
        switch (item)
        {
            case InventoryItemType.LifeElixir:
                return ElixirSprite;
            case InventoryItemType.HealthPack:
                return HealthSprite;
            case InventoryItemType.HappinessPack:
                return HappinessSprite;
            case InventoryItemType.LookPack:
                return LookSprite;
            case InventoryItemType.SmartnessPack:
                return SmartnessSprite;
            case InventoryItemType.MoneyPack1:
                return BronzeBarSprite;
            case InventoryItemType.MoneyPack2:
                return SilverBarSprite;
            case InventoryItemType.MoneyPack3:
                return GoldBarSprite;
            case InventoryItemType.Date:
                return DateSprite;
            default:
                return ElixirSprite;
        }
    }

    /// <summary>
    /// Returns the display name shown in the individual item ribbons; types not listed get "-".
    /// </summary>
    public string GetItemTitle(InventoryItemType item)
    {
        switch (item)
        {
            case InventoryItemType.LifeElixir:
                return "اکسیر زندگی";
            case InventoryItemType.HealthPack:
                return "ریواس";
            case InventoryItemType.HappinessPack:
                return "زعفران";
            case InventoryItemType.LookPack:
                return "کهربا";
            case InventoryItemType.SmartnessPack:
                return "کندر";
            case InventoryItemType.MoneyPack1:
                return "شمش برنزی";
            case InventoryItemType.MoneyPack2:
                return "شمش نقره\u200Cای";
            case InventoryItemType.MoneyPack3:
                return "شمش طلا";
            case InventoryItemType.Date:
                return "خرما";
            default:
                return "-";
        }
    }

    /// <summary>
    /// Sub-tabs map in order 1 gold bar, 2 look, 3 smartness, 4 health, 5 happiness, 6 elixir; they
    /// only change sprites and scroll the shared list, and they do not filter it or disable their
    /// own buttons.
    /// </summary>
    public void ShowShoppingTab2SubTab(int SubTabNo)
    {
        DialogShopping.GetChild("TabItems2/SubTabs/SubTab1").GetComponent<Image>().sprite = SubTabNo != 1 ? ShoppingSubTabActive : ShoppingSubTabPressed;
        DialogShopping.GetChild("TabItems2/SubTabs/SubTab2").GetComponent<Image>().sprite = SubTabNo != 2 ? ShoppingSubTabActive : ShoppingSubTabPressed;
        DialogShopping.GetChild("TabItems2/SubTabs/SubTab3").GetComponent<Image>().sprite = SubTabNo != 3 ? ShoppingSubTabActive : ShoppingSubTabPressed;
        DialogShopping.GetChild("TabItems2/SubTabs/SubTab4").GetComponent<Image>().sprite = SubTabNo != 4 ? ShoppingSubTabActive : ShoppingSubTabPressed;
        DialogShopping.GetChild("TabItems2/SubTabs/SubTab5").GetComponent<Image>().sprite = SubTabNo != 5 ? ShoppingSubTabActive : ShoppingSubTabPressed;
        DialogShopping.GetChild("TabItems2/SubTabs/SubTab6").GetComponent<Image>().sprite = SubTabNo != 6 ? ShoppingSubTabActive : ShoppingSubTabPressed;
        var scroll = DialogShopping.GetChild("TabItems2/Scroll View").GetComponent<ScrollRect>();

        // When no row of the chosen type was built, the sprites still change but no scroll starts.
        if (SubTabNo == 1 && rtGoldbar != null)
            StartCoroutine(scroll.FocusOnItemCoroutine(rtGoldbar.GetComponent<RectTransform>(), 1f));
        if (SubTabNo == 2 && rtLook != null)
            StartCoroutine(scroll.FocusOnItemCoroutine(rtLook.GetComponent<RectTransform>(), 1f));
        if (SubTabNo == 3 && rtSmartness != null)
            StartCoroutine(scroll.FocusOnItemCoroutine(rtSmartness.GetComponent<RectTransform>(), 1f));
        if (SubTabNo == 4 && rtHealth != null)
            StartCoroutine(scroll.FocusOnItemCoroutine(rtHealth.GetComponent<RectTransform>(), 1f));
        if (SubTabNo == 5 && rtHappiness != null)
            StartCoroutine(scroll.FocusOnItemCoroutine(rtHappiness.GetComponent<RectTransform>(), 1f));
        if (SubTabNo == 6 && rtElixir != null)
            StartCoroutine(scroll.FocusOnItemCoroutine(rtElixir.GetComponent<RectTransform>(), 1f));
    }

    /// <summary>
    /// StoreItemRow is an index into GameData.StoreItems, not a position in the visible list; an
    /// index outside the array throws before any analytics event is sent.
    /// </summary>
    public void PurchaseItem(int StoreItemRow)
    {
        var sku = GameData.StoreItems[StoreItemRow].SKU;
        GameAnalytics.NewDesignEvent("SHOPPING:START:" + sku);

        // The purchase is only started here; its outcome is handled through the events that
        // OnEnable registers.
        ShoppingMyKet.Start(sku);
    }

    /// <summary>
    /// Registering here and unregistering in OnDisable keeps event handlers attached only while
    /// this component is enabled.
    /// </summary>
    private void OnEnable()
    {
        ShoppingMyKet.RegisterEvents();
    }

    private void OnDisable()
    {
        ShoppingMyKet.UnregisterEvents();
    }
    /// <summary>
    /// Rows created by ShowShoppingIndividualItems, one per item type, used as scroll targets by
    /// ShowShoppingTab2SubTab.
    /// </summary>
    private GameObject rtElixir;
    private GameObject rtHealth;
    private GameObject rtHappiness;
    private GameObject rtLook;
    private GameObject rtSmartness;
    private GameObject rtGoldbar;

    /// <summary>
    /// Publishes this instance through GameManager.Shopping in Awake, which runs before Start and
    /// before other objects' Start methods.
    /// </summary>
    private void Awake()
    {
        GameManager.Shopping = this;
    }

    private void Start()
    {
        // Runs once on startup, after the OnEnable registration, so purchase events raised by this
        // check have handlers attached.
        ShoppingMyKet.CheckNotConsumedPurchases();

    }

    /// <summary>
    /// Three-state result of the promotion purchase: null means still waiting, true or false is the
    /// outcome. Nothing in this class sets it to true or false.
    /// </summary>
    internal bool? PromotionSuccess = null;


    /// <summary>
    /// Returns true immediately when there is no promotion; otherwise starts the promotion purchase
    /// and waits, one frame at a time, until PromotionSuccess is given a value.
    /// </summary>
    internal async UniTask<bool> PurchasePromotion()
    {
        if (GameData.Promotion == null) return true;

        var sku = GameData.Promotion.SKU;
        GameAnalytics.NewDesignEvent("SHOPPING:START:" + sku);

        // Reset before starting, so a result left from an earlier promotion purchase is not
        // returned for this one.
        PromotionSuccess = null;
        ShoppingMyKet.Start(sku);


        // Polls once per frame on the UniTask player loop; if PromotionSuccess is never assigned,
        // the returned task does not complete.
        while (!PromotionSuccess.HasValue)
            await UniTask.NextFrame();

        return PromotionSuccess.Value;

    }
}
