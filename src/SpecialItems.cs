/*
 * Drives one dialog shared by five stats: health, happiness, smartness, look and money. ShowDialog
 * records the chosen type in _curType, fills the title, icon, value and description, and shows
 * either the quarter and full buttons or the bronze, silver and gold buttons. Each click handler
 * checks the local inventory count first and shows a not-enough dialog if the count is too low.
 * Otherwise it calls Trade_Inventory behind a loading indicator. On success it replaces
 * GameData.world and GameData.Inventory with the response and closes the dialog. On failure it
 * shows a toast and leaves the dialog open.
 */
using System;
using Cysharp.Threading.Tasks;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;

public class SpecialItems : MonoBehaviour
{
    /// <summary>
    /// Values start at 1 to match the ints passed to ShowDialog, with Money equal to 5. Any other
    /// int falls through to the helpers' default cases.
    /// </summary>
    public enum DialogType
    {
        Health = 1,
        Happiness,
        Smartness,
        Look,
        Money
    }
    /// <summary>
    /// Root of the shared dialog. Its child paths are looked up again on every call.
    /// </summary>
    [SerializeField] public GameObject Dialog;
    /// <summary>
    /// Set by ShowDialog and read by every helper and by the quarter and full handlers, so those
    /// handlers act on the dialog opened most recently.
    /// </summary>
    private DialogType _curType;
    [SerializeField] private Sprite MoneyIcon;
    [SerializeField] private Sprite HealthIcon;
    [SerializeField] private Sprite HappinessIcon;
    [SerializeField] private Sprite SmartnessIcon;
    [SerializeField] private Sprite LookIcon;

    /// <summary>
    /// The int is cast without a check. For example, 0 gives an empty title, HealthIcon, the value
    /// "0%" and an empty description. It also shows the quarter and full buttons with an empty pack
    /// name and the HealthPack sprite.
    /// </summary>
    public void ShowDialog(int type)
    {
        _curType = (DialogType)type;
        Dialog.GetChild("Dialog/Title").GetComponent<RTLTextMeshPro>().text = Dialog.GetChild("Dialog/Title/Inner").GetComponent<RTLTextMeshPro>().text = GetTitle();
        Dialog.GetChild("Dialog/Icon").GetComponent<Image>().sprite = GetIcon();
        Dialog.GetChild("Dialog/Value").GetComponent<RTLTextMeshPro>().text = GetValue();
        Dialog.GetChild("Dialog/Desc").GetComponent<RTLTextMeshPro>().text = GetDesc();

        // Money has no quarter or full trade, so only the three money-pack buttons are shown.
        if (_curType == DialogType.Money)
        {
            Dialog.GetChild("Dialog/btnQuarter").SetActive(false);
            Dialog.GetChild("Dialog/btnFull").SetActive(false);
            Dialog.GetChild("Dialog/btnBronze").SetActive(true);
            Dialog.GetChild("Dialog/btnSilver").SetActive(true);
            Dialog.GetChild("Dialog/btnGold").SetActive(true);
        }
        else
        {
            // The counts written on the buttons, 1 and 3, match the inventory checks in
            // QuarterClicked and FullClicked.
            Dialog.GetChild("Dialog/btnQuarter/Text").GetComponent<RTLTextMeshPro>().text = "<b>افزایش 25%</b>\r\n<size=70%>با مصرف 1 " + GetPackName() + "</size>";
            Dialog.GetChild("Dialog/btnFull/Text").GetComponent<RTLTextMeshPro>().text = "<b>حداکثر افزایش</b>\r\n<size=70%>با مصرف 3 " + GetPackName() + "</size>";
            // Both buttons get the same pack sprite.
            Dialog.GetChild("Dialog/btnQuarter/Icon").GetComponent<Image>().sprite = Dialog.GetChild("Dialog/btnFull/Icon").GetComponent<Image>().sprite = GetPackSprite();
            Dialog.GetChild("Dialog/btnQuarter").SetActive(true);
            Dialog.GetChild("Dialog/btnFull").SetActive(true);
            Dialog.GetChild("Dialog/btnBronze").SetActive(false);
            Dialog.GetChild("Dialog/btnSilver").SetActive(false);
            Dialog.GetChild("Dialog/btnGold").SetActive(false);
        }
        Dialog.SetActive(true);
        // The suffix is the enum name, such as "Money". For an undefined value, ToString gives the
        // number instead.
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("DIALOG:OPEN:SPECIAL_ITEMS:" + _curType.ToString());
    }

    private Sprite GetPackSprite()
    {
        // The sprite comes from the shop, for the pack that GetInventoryItemType maps the current
        // type to.
        return GameManager.Shopping.GetSprite(GetInventoryItemType());
    }

    private string GetPackName()
    {
        switch (_curType)
        {
            case DialogType.Health: return "ریواس";
            case DialogType.Happiness: return "زعفران";
            case DialogType.Smartness: return "کندر";
            case DialogType.Look: return "کهربا";
            case DialogType.Money: return "";
            default: return "";
        }
    }

    /// <summary>
    /// Stats are shown as percentages. Money uses "N0", a whole number with group separators in the
    /// current culture, such as "1,234,567" under an English culture.
    /// </summary>
    private string GetValue()
    {
        string value;
        switch (_curType)
        {
            case DialogType.Health: value = GameData.world.Health.ToString() + "%"; break;
            case DialogType.Happiness: value = GameData.world.Happiness.ToString() + "%"; break;
            case DialogType.Smartness: value = GameData.world.Smartness.ToString() + "%"; break;
            case DialogType.Look: value = GameData.world.Look.ToString() + "%"; break;
            case DialogType.Money: value = GameData.world.Money.ToString("N0"); break;
            default: value = "0%"; break;
        }
        return "میزان فعلی: " + value;
    }

    private string GetDesc()
    {
        switch (_curType)
        {
            case DialogType.Health: return "سلامتی مهمترین شاخص هر فرد در دنیاست. صفر شدن آن موجب مرگ فرد و بالا بودن آن موجب انجام صحیح تر کارها میشود.";
            case DialogType.Happiness: return "از دست دادن شادی در بعضی موارد با از دست دادن سلامتی یکسان است. همانطور که نبود آن باعث افسردگی و بیماری می‌شود.";
            case DialogType.Look: return "توی ارتباط با بقیه افراد اولین چیزی که اونها میبینن ظاهر شماست. ظاهر خوب شاید باعث بدست آوردن همه چیز نشه، ولی نداشتنش فرصت های زیادی ازتون میگیره.";
            case DialogType.Smartness: return "توانایی شما در تحصیل و انجام کارها با زیرکی ارتباط مستقیم داره. پس تا میتونید روی زیرکی خودتون توی دنیا کار کنید.";
            case DialogType.Money: return "با پول خیلی چیزاها رو میشه خرید و البته چیزایی هم هست که با پول قابل خرید نیست. اما همیشه بیشتر داشتنش بهتره...";
            default: return "";
        }
    }

    private string GetTitle()
    {
        switch (_curType)
        {
            case DialogType.Health: return "سلامتی";
            case DialogType.Happiness: return "شادی";
            case DialogType.Smartness: return "زیرکی";
            case DialogType.Look: return "ظاهر";
            case DialogType.Money: return "پول";
            default: return "";
        }
    }

    private Sprite GetIcon()
    {
        switch (_curType)
        {
            case DialogType.Health: return HealthIcon;
            case DialogType.Happiness: return HappinessIcon;
            case DialogType.Smartness: return SmartnessIcon;
            case DialogType.Look: return LookIcon;
            case DialogType.Money: return MoneyIcon;
            default: return HealthIcon;
        }
    }

    /// <summary>
    /// Money maps to MoneyPack3, the same pack the gold button spends. Undefined values map to
    /// HealthPack.
    /// </summary>
    private API.InventoryItemType GetInventoryItemType()
    {
        switch (_curType)
        {
            case DialogType.Health: return API.InventoryItemType.HealthPack;
            case DialogType.Happiness: return API.InventoryItemType.HappinessPack;
            case DialogType.Smartness: return API.InventoryItemType.SmartnessPack;
            case DialogType.Look: return API.InventoryItemType.LookPack;
            case DialogType.Money: return API.InventoryItemType.MoneyPack3;
            default: return API.InventoryItemType.HealthPack;
        }
    }
    /// <summary>
    /// Spends one pack to raise the current stat by a quarter. The stock is checked locally before
    /// the server is contacted.
    /// </summary>
    public async void QuarterClicked()
    {
        if (GameData.Inventory.GetValue(GetInventoryItemType()) < 1)
        {
            GameManager.Instance.ShowNotEnoughDialog(GetInventoryItemType(), true);
            return;
        }

        GameManager.Instance.ShowLoading();
        // Health, happiness, smartness and look map to their quarter trades. Any other type,
        // including Money, falls back to HealthQuarter.
        API.API_Response<API.ApiTradeInventoryResponse> response = await API.Game.Trade_Inventory(GameData.Current_World_ID,
            (_curType == DialogType.Health ? API.TradeType.HealthQuarter :
            (_curType == DialogType.Happiness ? API.TradeType.HappinessPackQuarter :
            (_curType == DialogType.Smartness ? API.TradeType.SmartnessQuarter :
            (_curType == DialogType.Look ? API.TradeType.LookQuarter :
            API.TradeType.HealthQuarter)))));

        // The loading indicator is hidden before the result is checked, so it is cleared on both
        // outcomes.
        GameManager.Instance.HideLoading();
        if (!response.Success)
        {
            // On failure the dialog stays open and the local data is left as it was.
            GameManager.Instance.ShowToast("خطا! لطفا دوباره تلاش کنید!");
        }
        else
        {
            // On success, the world and the inventory are replaced wholesale by the server's
            // copies.
            GameData.world = response.Response.World;
            GameData.Inventory = response.Response.Inventory;
            Dialog.SetActive(false);
        }

    }

    /// <summary>
    /// Same flow as QuarterClicked, but it needs at least three packs and uses the full trades,
    /// falling back to HealthFull.
    /// </summary>
    public async void FullClicked()
    {
        if (GameData.Inventory.GetValue(GetInventoryItemType()) < 3)
        {
            GameManager.Instance.ShowNotEnoughDialog(GetInventoryItemType(), false);
            return;
        }

        GameManager.Instance.ShowLoading();
        API.API_Response<API.ApiTradeInventoryResponse> response = await API.Game.Trade_Inventory(GameData.Current_World_ID,
            (_curType == DialogType.Health ? API.TradeType.HealthFull :
            (_curType == DialogType.Happiness ? API.TradeType.HappinessFull :
            (_curType == DialogType.Smartness ? API.TradeType.SmartnessFull :
            (_curType == DialogType.Look ? API.TradeType.LookFull :
            API.TradeType.HealthFull)))));

        GameManager.Instance.HideLoading();
        if (!response.Success)
        {
            GameManager.Instance.ShowToast("خطا! لطفا دوباره تلاش کنید!");
        }
        else
        {
            GameData.world = response.Response.World;
            GameData.Inventory = response.Response.Inventory;
            Dialog.SetActive(false);
        }

    }

    /// <summary>
    /// The money buttons ignore _curType. Each one spends a single pack of its own tier, MoneyPack1
    /// here.
    /// </summary>
    public async void BronzeClicked()
    {
        if (GameData.Inventory.GetValue(API.InventoryItemType.MoneyPack1) < 1)
        {
            GameManager.Instance.ShowNotEnoughDialog(API.InventoryItemType.MoneyPack1, true);
            return;
        }

        GameManager.Instance.ShowLoading();
        API.API_Response<API.ApiTradeInventoryResponse> response = await API.Game.Trade_Inventory(GameData.Current_World_ID, API.TradeType.MoneyPack1);

        GameManager.Instance.HideLoading();
        if (!response.Success)
        {
            GameManager.Instance.ShowToast("خطا! لطفا دوباره تلاش کنید!");
        }
        else
        {
            GameData.world = response.Response.World;
            GameData.Inventory = response.Response.Inventory;
            Dialog.SetActive(false);
        }

    }

    /// <summary>
    /// Spends one MoneyPack2, with the same flow as BronzeClicked.
    /// </summary>
    public async void SilverCliecked()
    {
        if (GameData.Inventory.GetValue(API.InventoryItemType.MoneyPack2) < 1)
        {
            GameManager.Instance.ShowNotEnoughDialog(API.InventoryItemType.MoneyPack2, false);
            return;
        }

        GameManager.Instance.ShowLoading();
        API.API_Response<API.ApiTradeInventoryResponse> response = await API.Game.Trade_Inventory(GameData.Current_World_ID, API.TradeType.MoneyPack2);

        GameManager.Instance.HideLoading();

        if (!response.Success)
        {
            GameManager.Instance.ShowToast("خطا! لطفا دوباره تلاش کنید!");
        }
        else
        {
            GameData.world = response.Response.World;
            GameData.Inventory = response.Response.Inventory;
            Dialog.SetActive(false);
        }

    }

    /// <summary>
    /// Spends one MoneyPack3, with the same flow as BronzeClicked.
    /// </summary>
    public async void GoldClicked()
    {
        if (GameData.Inventory.GetValue(API.InventoryItemType.MoneyPack3) < 1)
        {
            GameManager.Instance.ShowNotEnoughDialog(API.InventoryItemType.MoneyPack3, false);
            return;
        }

        GameManager.Instance.ShowLoading();
        API.API_Response<API.ApiTradeInventoryResponse> response = await API.Game.Trade_Inventory(GameData.Current_World_ID, API.TradeType.MoneyPack3);
        GameManager.Instance.HideLoading();

        if (!response.Success)
        {
            GameManager.Instance.ShowToast("خطا! لطفا دوباره تلاش کنید!");
        }
        else
        {
            GameData.world = response.Response.World;
            GameData.Inventory = response.Response.Inventory;
            Dialog.SetActive(false);
        }
    }

}

public static class SpecialItemTypes
{
    /// <summary>
    /// Equals Money's value, 5, so passing MagicStick to ShowDialog opens the money dialog.
    /// </summary>
    public const int MagicStick = (int)SpecialItems.DialogType.Money;
}
