/*
 * Manages an inventory dialog for nine item types. ItemsList, ItemNames, ItemUsage and
 * ItemDescription are parallel arrays, and index i also maps to child i under Dialog/Items.
 * OnEnable attaches a click listener to each item button that shows that index, and OnDisable
 * removes the listeners. ShowDialog writes every stock count, selects item 0 and activates the
 * dialog.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using RTLTMPro;

public class Inventory : MonoBehaviour
{
    public GameObject InventoryDialogObject;
    public Sprite FrameActiveImage, FrameInactiveImage;
    
    /// <summary>
    /// This order decides which child of Dialog/Items and which text entries belong to each item
    /// type.
    /// </summary>
    private API.InventoryItemType[] ItemsList = new API.InventoryItemType[]
    {
        API.InventoryItemType.LifeElixir,
        API.InventoryItemType.HealthPack,
        API.InventoryItemType.HappinessPack,
        API.InventoryItemType.LookPack,
        API.InventoryItemType.SmartnessPack,
        API.InventoryItemType.MoneyPack3,
        API.InventoryItemType.MoneyPack2,
        API.InventoryItemType.MoneyPack1,
        API.InventoryItemType.Date
    };

    /// <summary>
    /// Kept in the same order as ItemsList. Adding an item needs a matching entry here, in
    /// ItemUsage and in ItemDescription, plus one more child under Dialog/Items.
    /// </summary>
    private string[] ItemNames = new string[]
    {
        "اکسیر زندگی",
        "ریواس",
        "زعفران",
        "کهربا",
        "کندر",
        "شمش طلا",
        "شمش نقره",
        "شمش برنز",
        "خرما"
    };

    private string[] ItemUsage = new string[]
    {
        "شروع زندگی شخصیت‌های جدید",
        "بهبود سلامتی و افزایش طول عمر",
        "بالاتر بردن سطح شادی",
        "زیباتر نمودن شخصیت و بهبود ظاهر",
        "افزایش زیرکی و زرنگی",
        "قابل تبدیل به یه خروار پول (1 میلیارد)",
        "قابل تبدیل به یه گونی پول (100 میلیون)",
        "قابل تبدیل به یه مشت پول (10 میلیون)",
        "افزایش بازدیدکنندگان قبرستان (در دست احداث)",
    };

    private string[] ItemDescription = new string[]
    {
        "پادشاهان بسیار سال‌ها به دنبال این اکسیر بوده تا با آن زندگی‌های مختلفی را تجربه کنند. حال این اکسیر به رایگان در اختیار شماست.",
        "در طب سنتی، برای ریواس خواص متنوعی ثبت شده اما در این دنیا یک خاصیت بیشتر ندارد و آن بهبود جادویی سلامت شخصیت درون بازی شماست!",
        "زعفران، معروفترین محصول صادراتی ایران بوده که  استفاده از آن موجب شاد و شنگول شدن فرد میشود، اما مصرف بیش از حد آن در بین همگان مذموم است.",
        "درمورد خاصیت مغناطیسی کهربا سخن‌های فراوان گفته شده، اما برای اولین بار ما به شما میگوییم که خاصیت مغناطیسی آن توانایی جذب دلها را نیز دارد.",
        "جناب ابن سینا در کتاب قانون، از میان خواص بسیار کندر، تنها بر روی افزایش هوش و زیرکی دست گذاشته و زیر آن خط کشیده‌ است.",
        "افزایش روزانه و در بعضی موارد ثانیه‌ای قیمت طلا بر همگان واضح و مبرهن است. بنابراین به شما توصیه میشود تا میتوانید شمش طلا برای مواقع لازم نگهداری کنید.",
        "چناچه پول خرید شمش طلا را ندارید، به شما توصیه اکید میشود ظروف نقره‌ای خانه خود را دست کم نگرفته و در اولین فرصت همه آنها را تبدیل به شمش کنید و در زیر بالشت شب‌ها نگهداری کنید.",
        "اگر نه قدرت خرید شمش طلا دارید و نه نقره ای در پستوی خانه، باکی نیست! دلالیٍ برنزی‌جات و نگهداشتن شمش آن از پسندیده‌ترین کارهاست.",
        "از قدیم الایام قراردادن خرما در کنار قبر اموات، موجب جلب توجه زندگان و افزایش طلب‌ آمرزش و شادی روح میت میشود."
    };

    private UnityEngine.UI.Button btnClose;
    /// <summary>
    /// Public, but OnEnable replaces it with a new array each time.
    /// </summary>
    public UnityEngine.UI.Button[] btnItems;

    private void OnEnable()
    {
        // Listeners are added on each enable and removed in OnDisable, so repeated enable and
        // disable cycles do not stack duplicate handlers.
        btnClose = InventoryDialogObject.transform.Find("Dialog/CloseButton").GetComponent<UnityEngine.UI.Button>();
        btnClose.onClick.AddListener(CloseDialog);

        btnItems = new Button[ItemsList.Length];
        for (int i = 0; i < ItemsList.Length; i++)
        {
            btnItems[i] = InventoryDialogObject.transform.Find("Dialog/Items").GetChild(i).GetComponent<UnityEngine.UI.Button>();
            // The lambda captures a per-iteration copy. Capturing i would leave every button
            // holding the final loop value, ItemsList.Length, which is past the end of the arrays.
            var temp = i;
            btnItems[i].onClick.AddListener(() => ShowItemInfo(temp));
        }
    }

    private void OnDisable()
    {
        // RemoveAllListeners clears every runtime listener on these buttons, including ones added
        // by other code.
        btnClose.onClick.RemoveAllListeners();
        
        for (int i = 0; i < ItemsList.Length; i++)
        {
            btnItems[i].onClick.RemoveAllListeners();
        }
    }

    public void ShowDialog()
    {
        // Counts are written before the dialog becomes visible, so it opens with current stock.
        SetItemsCount();
        ShowItemInfo(0);
        InventoryDialogObject.SetActive(true);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("DIALOG:OPEN:INVENTORY");
    }

    void ShowItemInfo(int n)
    {
        var container = InventoryDialogObject.transform.Find("Dialog/Items").transform;

        Color c;
        // Grey tint used for every frame except the selected one; the parse result is not checked.
        ColorUtility.TryParseHtmlString("#9A9A9A", out c);
        
        for (int i = 0; i < ItemsList.Length; i++)
        {
            // The selected item gets a white tint and the active frame sprite; all others get grey
            // and the inactive sprite.
            container.GetChild(i).Find("Frame").GetComponent<Image>().color = i == n ? Color.white : c;
            container.GetChild(i).Find("Frame").GetComponent<Image>().sprite = i == n ? FrameActiveImage : FrameInactiveImage;
        }

        // The info icon is copied from the selected item's own icon in the list, so no separate
        // sprite table is needed.
        InventoryDialogObject.transform.Find("Dialog/Info/Icon").GetComponent<Image>().sprite = container.GetChild(n).Find("Icon").GetComponent<Image>().sprite;
        InventoryDialogObject.transform.Find("Dialog/Info/Title").GetComponent<RTLTextMeshPro>().text = ItemNames[n];
        // The stock here is plain ToString, while the list uses "N0". For example, 1500 shows as
        // 1500 here and with a group separator from the current culture in the list.
        InventoryDialogObject.transform.Find("Dialog/Info/Stock").GetComponent<RTLTextMeshPro>().text = "موجودی: " + GameData.Inventory.GetValue(ItemsList[n]);
        // TextMeshPro rich-text bold tags mark the two labels, and a blank line separates usage
        // from description.
        InventoryDialogObject.transform.Find("Dialog/Info/Description/Text").GetComponent<RTLTextMeshPro>().text = $"<b>استفاده:</b> {ItemUsage[n]}\r\n\r\n<b>توضیحات:</b> {ItemDescription[n]}";
    }

    void SetItemsCount()
    {
        var container = InventoryDialogObject.transform.Find("Dialog/Items").transform;

        for (int i = 0; i < ItemsList.Length; i++)
        {
            // "N0" gives whole numbers with the current culture's group separators.
            container.GetChild(i).Find("Stock/Text").GetComponent<RTLTextMeshPro>().text = GameData.Inventory.GetValue(ItemsList[i]).ToString("N0");
        }
    }
    
    void CloseDialog()
    {
        // Only the dialog object is hidden; this component stays enabled.
        InventoryDialogObject.SetActive(false);
    }
}
