/*
 * Runs the terminal dialog that sends the player on a trip or an immigration to another city.
 * Switching tabs sets TravelOnlyList and refills the province dropdown, which refills the city
 * dropdown and the cities list kept in step with its options. Each city change recomputes
 * reqMoney. DoTrip and DoImmigrate recompute the cost from the current selections, check the
 * player's money, call the server, reload the world and close the dialog. A trip also plays an
 * animation with the destination's image.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using RTLTMPro;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TerminalBuilding : MonoBehaviour
{
    public static TerminalBuilding Instance;

    public GameObject Dialog;
    public Animation AnimationObject;
    TMP_Dropdown ddProvince, ddCity;

    /// <summary>
    /// Set in SetProvinces; Set_Cities indexes its Provinces, so SetProvinces must run before any
    /// province change is handled.
    /// </summary>
    API.API_Country iran;


    /// <summary>
    /// Holds cities in the same order as ddCity's options, so ddCity.value indexes it directly.
    /// </summary>
    List<API.API_City> cities = new List<API.API_City> { };
    /// <summary>
    /// True on the trip tab and false on the immigration tab; it picks both the city filter and the
    /// cost formula.
    /// </summary>
    bool TravelOnlyList = false;
    /// <summary>
    /// Last cost from RecalculateCost, compared with the player's money by both actions.
    /// </summary>
    long reqMoney;

    public void ShowDialog()
    {
        ShowTripTab();
        Dialog.SetActive(true);
    }


    void Start()
    {
        #region provinces and cities
        ddProvince = Dialog.GetChild("Dialog/Destination/selProvince").GetComponent<TMP_Dropdown>();
        ddCity = Dialog.GetChild("Dialog/Destination/selCity").GetComponent<TMP_Dropdown>();

        // A province change rebuilds the city list, and a city change recomputes the cost. The
        // travel type and companion toggles are not wired here.
        ddProvince.onValueChanged.AddListener(Set_Cities);
        ddCity.onValueChanged.AddListener(RecalculateCost);
        #endregion
    }

    /// <summary>
    /// Economy gives 0, Normal 1 and any other state 2; the cost formula and the travel call both
    /// use this code.
    /// </summary>
    private byte GetTravelType()
    {
        //ترتیب سهم هزینه ها در مسافرت
        //توریستی # با هواپیما
        //عادی بدون خواب # بدون وسیله
        //اقتصادی # با قطار
        if (Dialog.GetChild("Dialog/tabTrip/Type/Economy").GetComponent<Toggle>().isOn) return 0;
        if (Dialog.GetChild("Dialog/tabTrip/Type/Normal").GetComponent<Toggle>().isOn) return 1;
        return 2;
    }

    private byte GetTravelCompanion()
    {
        // Alone gives 0, WithFamily 1, otherwise 2.
        if (Dialog.GetChild("Dialog/tabTrip/Companions/Alone").GetComponent<Toggle>().isOn) return 0;
        if (Dialog.GetChild("Dialog/tabTrip/Companions/WithFamily").GetComponent<Toggle>().isOn) return 1;
        return 2; //با دوستان
    }

    public void ShowTripTab()
    {
        Dialog.GetChild("Dialog/TabArea/Trip").GetComponent<Button>().interactable = false;
        Dialog.GetChild("Dialog/TabArea/Immigration").GetComponent<Button>().interactable = true;

        Dialog.GetChild("Dialog/tabTrip").SetActive(true);
        Dialog.GetChild("Dialog/tabImmigrate").SetActive(false);

        TravelOnlyList = true;
        SetProvinces();
    }

    public void ShowImmigrationTab()
    {
        Dialog.GetChild("Dialog/TabArea/Trip").GetComponent<Button>().interactable = true;
        Dialog.GetChild("Dialog/TabArea/Immigration").GetComponent<Button>().interactable = false;

        Dialog.GetChild("Dialog/tabTrip").SetActive(false);
        Dialog.GetChild("Dialog/tabImmigrate").SetActive(true);

        TravelOnlyList = false;
        SetProvinces();
    }

    private void SetProvinces()
    {
        // Requires a GeoData entry with ID 97; its provinces fill the dropdown and one is picked
        // at random.
        iran = Settings.Data.GeoData.FirstOrDefault(x => x.ID == 97);

        List<TMP_Dropdown.OptionData> data = new List<TMP_Dropdown.OptionData> { };

        foreach (var item in iran.Provinces)
        {
            data.Add(new TMP_Dropdown.OptionData(item.Title));
        }

        ddProvince.options = data;
        var v = new System.Random().Next(iran.Provinces.Length);
        // Assigning value raises onValueChanged only when it differs from the old value, so
        // Set_Cities is also called directly; when the event fires too, the list is just rebuilt
        // twice.
        ddProvince.value = v;
        Set_Cities(v);
    }

    private void Set_Cities(int v)
    {
        List<TMP_Dropdown.OptionData> data = new List<TMP_Dropdown.OptionData> { };

        cities.Clear();

        foreach (var item in iran.Provinces[v].Counties)
        {
            foreach (var c in item.Cities)
            {
                // On the trip tab, cities without a travel image are left out; the player's
                // current city is left out on both tabs.
                if (TravelOnlyList && c.TravelImage == null) continue;
                if (GameData.world.CurrentCityId == c.ID) continue;

                // A city whose name differs from its county's gets the county in parentheses.
                if (c.Title == item.Title)
                    data.Add(new TMP_Dropdown.OptionData(c.Title));
                else
                    data.Add(new TMP_Dropdown.OptionData(c.Title + " (" + item.Title + ")"));
                cities.Add(c);
            }
        }

        ddCity.options = data;
        // With no eligible city, cities stays empty and the cost label keeps its old text, so both
        // action methods return at once.
        if (data.Count > 0)
        {
            ddCity.value = new System.Random().Next(data.Count);
            // The argument is ignored; the cost is read from ddCity.value.
            RecalculateCost(0);
        }
    }

    /// <summary>
    /// Trip cost is TravelBaseCost × type factor (1, 2 or 5) × companion factor (1, 2 or 1.5) ×
    /// city-size factor (1 to 5). For base 1000, Normal, WithFamily and a Big city: 1000 × 2 × 2 ×
    /// 3 = 12,000. Immigration cost is ImmigrateBaseCost × city-size factor, so 50,000 for a Medium
    /// city gives 75,000. The cast to long drops any fraction.
    /// </summary>
    public void RecalculateCost(int v)
    {
        if (cities.Count == 0) return;
        var city = cities[ddCity.value];

        if (TravelOnlyList)
        {
            //ترتیب سهم هزینه ها در مسافرت
            //توریستی # با هواپیما
            //عادی بدون خواب # بدون وسیله
            //اقتصادی # با قطار
            byte travelType = GetTravelType();
            byte travelCompanion = GetTravelCompanion();


            int baseCost = GameData.world.TravelBaseCost;

            //نوع سفر
            int Ct;
            switch (travelType)
            {
                case 1:
                    Ct = 2;
                    break;
                case 2:
                    Ct = 5;
                    break;
                default:
                    Ct = 1;
                    break;
            }
            float Ct1 = baseCost * Ct;

            //نوع مشارکت
            float Co;
            switch (travelCompanion)
            {
                case 1:
                    Co = 2;
                    break;
                case 2:
                    Co = 1.5f;
                    break;
                default:
                    Co = 1;
                    break;
            }

            double Ct_Cc = Ct1 * Co;

            double kCp;
            switch (city.Type)
            {
                case API.CityType.Huge:
                    kCp = 5.0;
                    break;
                case API.CityType.Big:
                    kCp = 3.0;
                    break;
                case API.CityType.Large:
                    kCp = 2.0;
                    break;
                case API.CityType.Medium:
                    kCp = 1.5;
                    break;
                case API.CityType.Small:
                default:
                    kCp = 1.0;
                    break;
            }

            reqMoney = (long)(Ct_Cc * kCp);
            Dialog.GetChild("Dialog/tabTrip/Cost").GetComponent<RTLTextMeshPro>().text = (reqMoney).ToString("N0");
        }
        else
        {

            var baseCost = GameData.world.ImmigrateBaseCost;
            double kCp;
            switch (city.Type)
            {
                case API.CityType.Huge:
                    kCp = 5.0;
                    break;
                case API.CityType.Big:
                    kCp = 3.0;
                    break;
                case API.CityType.Large:
                    kCp = 2.0;
                    break;
                case API.CityType.Medium:
                    kCp = 1.5;
                    break;
                case API.CityType.Small:
                default:
                    kCp = 1.0;
                    break;
            }
            reqMoney = (long)(baseCost * kCp);
            Dialog.GetChild("Dialog/tabImmigrate/Cost").GetComponent<RTLTextMeshPro>().text = (reqMoney).ToString("N0");
        }
    }

    public async void DoTrip()
    {
        if (cities.Count == 0) return;

        // A base cost of zero or less blocks the trip with a toast before any cost is computed.
        if (GameData.world.TravelBaseCost <= 0)
        {
            GameManager.Instance.ShowToast("شما شرایط سفر را ندارید.");
            return;
        }

        // Recomputed here because changing the toggles does not call RecalculateCost.
        RecalculateCost(0);
        if (GameData.world.Money < reqMoney)
        {
            NotEnoughMoney.ShowDialog(reqMoney);
            return;
        }

        var city = cities[ddCity.value];

        // Only cities with a travel image can be visited.
        if (city.TravelImage == null)
        {
            return;
        }

        GameManager.Instance.ShowLoading();
        await API.Game.Travel(GameData.Current_World_ID, city.ID, GetTravelType(), GetTravelCompanion());
        // The world is read back after the travel call and replaces local data only on success;
        // the dialog closes and loading hides either way.
        var res = await API.Game.Read_World_Data(GameData.Current_World_ID);

        if (res.Success)
        {
            GameData.world = res.Response.World;
            GameData.Inventory = res.Response.Inventory;
            GameData.world.Changed();
        }

        Dialog.SetActive(false);
        GameManager.Instance.HideLoading();

        // Runs after loading is hidden, so the animation is visible.
        await ShowTripImage(city.TravelImage, city.Title);

    }

    /// <summary>
    /// Waits for the image to load before setting the caption and playing TravelAnimation.
    /// </summary>
    async UniTask ShowTripImage(string travelImage, string cityName)
    {
        var obj = AnimationObject.gameObject.GetChild("Animation/Image");
        var image = obj.GetComponent<Image>();
        image.sprite = await API.Base.Load_Resource(travelImage);
        AnimationObject.gameObject.GetChild("Animation/Image/Text").GetComponent<RTLTextMeshPro>().text = "خاطره سفر " + cityName;

        AnimationObject.Play("TravelAnimation");
    }

    public async void DoImmigrate()
    {
        if (cities.Count == 0) return;

        if (GameData.world.ImmigrateBaseCost <= 0)
        {
            GameManager.Instance.ShowToast("شما شرایط مهاجرت را ندارید.");
            return;
        }
        RecalculateCost(0);
        if (GameData.world.Money < reqMoney)
        {
            NotEnoughMoney.ShowDialog(reqMoney);
            return;
        }

        var city = cities[ddCity.value];
        GameManager.Instance.ShowLoading();

        await API.Game.Immigrate(GameData.Current_World_ID, city.ID);
        // As with a trip, local data is replaced only if reading the world succeeds, and the
        // dialog closes regardless.
        var res = await API.Game.Read_World_Data(GameData.Current_World_ID);

        if (res.Success)
        {

            GameData.world = res.Response.World;
            GameData.Inventory = res.Response.Inventory;
            GameData.world.Changed();
        }

        Dialog.SetActive(false);
        GameManager.Instance.HideLoading();
    }

    private void Awake()
    {
        // A second instance removes only this component, not its GameObject, and the first
        // Instance stays.
        if (Instance != null && Instance != this)
        {
            Destroy(this);
            return;
        }

        Instance = this;
    }
}
