/*
 * Runs the custom-character dialog for starting a new world. Clicking the host button runs
 * Start_New, which fetches avatar lists from Game.Get_Custom_Game_Data, caches every avatar image,
 * resets the form, and fills the province and city dropdowns from the GeoData entry with ID 97. It
 * then shows four avatars for the chosen gender. Set_Cities keeps the cities list parallel to the
 * city dropdown, and Change_Selected_Avatar records a 1-based slot. StartWorld checks the form and
 * elixir balance, calls Game.Generate_World, stores the result in GameData and loads GameScene.
 */
using API;
using GameAnalyticsSDK;
using RTLTMPro;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class New_Custom_Game : MonoBehaviour
{
    private GameObject dlgNewCustom;

    /// <summary>
    /// Set by Start_New before the dialog is shown; Set_Cities reads its provinces.
    /// </summary>
    private API_Country iran;

    /// <summary>
    /// Slot number from 1 to 4; StartWorld subtracts 1 to index fAvatars or mAvatars.
    /// </summary>
    private int Selected_Avatar;
    (string Avatar, int Id, short Job)[] fAvatars;
    (string Avatar, int Id, short Job)[] mAvatars;
    /// <summary>
    /// One per avatar button. Each must hold a clip named "SelectionAnimation", which StopAnimation
    /// rewinds.
    /// </summary>
    private Animation animAvatar1;
    private Animation animAvatar2;
    private Animation animAvatar3;
    private Animation animAvatar4;
    /// <summary>
    /// Entry i matches option i of the City dropdown, so StartWorld can read the city ID from the
    /// dropdown value.
    /// </summary>
    List<API_City> cities = new List<API_City>();

    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(Start_New);

        // GameObject.Find skips inactive objects, so a scan of all loaded Transforms is used to
        // reach the hidden dialog.
        dlgNewCustom = FindInActiveObjectByName("dlgNewCustom");

        animAvatar1 = dlgNewCustom.transform.Find("Box/Avatar1").GetComponent<Animation>();
        animAvatar2 = dlgNewCustom.transform.Find("Box/Avatar2").GetComponent<Animation>();
        animAvatar3 = dlgNewCustom.transform.Find("Box/Avatar3").GetComponent<Animation>();
        animAvatar4 = dlgNewCustom.transform.Find("Box/Avatar4").GetComponent<Animation>();

        dlgNewCustom.transform.Find("Box/Close Button").GetComponent<Button>().onClick.AddListener(CloseDialog);
        dlgNewCustom.transform.Find("Box/Start Button").GetComponent<Button>().onClick.AddListener(StartWorld);
        dlgNewCustom.transform.Find("Box/Province").GetComponent<TMP_Dropdown>().onValueChanged.AddListener(Set_Cities);
        // Each lambda passes its button's fixed slot number.
        dlgNewCustom.transform.Find("Box/Avatar1").GetComponent<Button>().onClick.AddListener(() => Change_Selected_Avatar(1));
        dlgNewCustom.transform.Find("Box/Avatar2").GetComponent<Button>().onClick.AddListener(() => Change_Selected_Avatar(2));
        dlgNewCustom.transform.Find("Box/Avatar3").GetComponent<Button>().onClick.AddListener(() => Change_Selected_Avatar(3));
        dlgNewCustom.transform.Find("Box/Avatar4").GetComponent<Button>().onClick.AddListener(() => Change_Selected_Avatar(4));
    }

    private async void Start_New()
    {
        // Each failure below hides the loader and shows the network error, leaving the dialog
        // closed.
        GameManager.Instance.ShowLoading();
        var res = await Game.Get_Custom_Game_Data();
        if (!res.Success)
        {
            GameManager.Instance.HideLoading();
            GameManager.Instance.ShowNetworkError();
            return;
        }

        // Every male avatar and then every female avatar must cache successfully; the first
        // failure aborts the whole setup.
        for (int i = 0; i < res.Response.Male.Length; i++)
            if (!await Base.Cache_Resource(res.Response.Male[i].Avatar))
            {
                GameManager.Instance.HideLoading();
                GameManager.Instance.ShowNetworkError();
                return;
            }

        for (int i = 0; i < res.Response.Female.Length; i++)
            if (!await Base.Cache_Resource(res.Response.Female[i].Avatar))
            {
                GameManager.Instance.HideLoading();
                GameManager.Instance.ShowNetworkError();
                return;
            }

        dlgNewCustom.transform.Find("Box/FirstName").GetComponent<TMP_InputField>().text = "";
        dlgNewCustom.transform.Find("Box/LastName").GetComponent<TMP_InputField>().text = "";
        // Resets the form so female is on and male is off.
        dlgNewCustom.transform.Find("Box/Gender/Male").GetComponent<Toggle>().isOn = false;
        dlgNewCustom.transform.Find("Box/Gender/Female").GetComponent<Toggle>().isOn = true;
        // Removing before adding keeps repeated openings from stacking listeners. ShowAvatars
        // receives the Female toggle's state, so false switches to the male list.
        dlgNewCustom.transform.Find("Box/Gender/Female").GetComponent<Toggle>().onValueChanged.RemoveListener(ShowAvatars);
        dlgNewCustom.transform.Find("Box/Gender/Female").GetComponent<Toggle>().onValueChanged.AddListener(ShowAvatars);

        // Expects an entry with ID 97 in GeoData.
        iran = Settings.Data.GeoData.FirstOrDefault(x => x.ID == 97);
        var prLst = new List<TMP_Dropdown.OptionData>();
        foreach (var p in iran.Provinces)
        {
            prLst.Add(new TMP_Dropdown.OptionData(p.Title));
        }
        dlgNewCustom.transform.Find("Box/Province").GetComponent<TMP_Dropdown>().options = prLst;
        // Picks a random province index in [0, Length).
        dlgNewCustom.transform.Find("Box/Province").GetComponent<TMP_Dropdown>().value = new System.Random().Next(iran.Provinces.Length);
        // TMP_Dropdown raises onValueChanged only when the value changes, so Set_Cities is called
        // directly to cover an unchanged index. When the value does change, the cities are built
        // twice with the same result.
        Set_Cities(dlgNewCustom.transform.Find("Box/Province").GetComponent<TMP_Dropdown>().value);

        // Assigned before ShowAvatars, which indexes these arrays.
        fAvatars = res.Response.Female;
        mAvatars = res.Response.Male;

        // Passes true to match the Female toggle set on above.
        ShowAvatars(true);

        // The title and its shadow get the same text: a fixed label, a dash and the elixir
        // requirement.
        dlgNewCustom.transform.Find("Box/Start Button/Title").GetComponent<RTLTextMeshPro>().text = "شروع زندگی -" + GameData.ServerSettings.StartCustomGameElixirReq.ToString();
        dlgNewCustom.transform.Find("Box/Start Button/TitleShadow").GetComponent<RTLTextMeshPro>().text = "شروع زندگی -" + GameData.ServerSettings.StartCustomGameElixirReq.ToString();

        dlgNewCustom.SetActive(true);
        GameAnalytics.NewDesignEvent("DIALOG:OPEN:CUSTOM_GAME");
        GameManager.Instance.HideLoading();
    }

    private void Set_Cities(int v)
    {
        var citiesLst = new List<TMP_Dropdown.OptionData>();
        // Cleared together with the new option list so both stay the same length.
        cities.Clear();

        foreach (var c in iran.Provinces[v].Counties)
            foreach (var ci in c.Cities)
            {
                // A city with the same title as its county is listed alone. Otherwise the county
                // is added in brackets; for example, city A in county B becomes "A (B)".
                if (ci.Title == c.Title)
                    citiesLst.Add(new TMP_Dropdown.OptionData(ci.Title));
                else
                    citiesLst.Add(new TMP_Dropdown.OptionData(ci.Title + " (" + c.Title + ")"));
                cities.Add(ci);
            }

        dlgNewCustom.transform.Find("Box/City").GetComponent<TMP_Dropdown>().options = citiesLst;
        // Picks a random city index; Next returns 0 when the list is empty.
        dlgNewCustom.transform.Find("Box/City").GetComponent<TMP_Dropdown>().value = new System.Random().Next(citiesLst.Count);
    }

    private async void ShowAvatars(bool Female)
    {
        // Each chosen array needs at least four entries. The images load one after another, and
        // slot 1 is selected once all four are set.
        dlgNewCustom.transform.Find("Box/Avatar1/Image").GetComponent<Image>().sprite = await Base.Load_Resource(Female ? fAvatars[0].Avatar : mAvatars[0].Avatar);
        dlgNewCustom.transform.Find("Box/Avatar2/Image").GetComponent<Image>().sprite = await Base.Load_Resource(Female ? fAvatars[1].Avatar : mAvatars[1].Avatar);
        dlgNewCustom.transform.Find("Box/Avatar3/Image").GetComponent<Image>().sprite = await Base.Load_Resource(Female ? fAvatars[2].Avatar : mAvatars[2].Avatar);
        dlgNewCustom.transform.Find("Box/Avatar4/Image").GetComponent<Image>().sprite = await Base.Load_Resource(Female ? fAvatars[3].Avatar : mAvatars[3].Avatar);

        Change_Selected_Avatar(1);
    }

    private void Change_Selected_Avatar(int v)
    {
        Selected_Avatar = v;

        StopAnimation(ref animAvatar1);
        StopAnimation(ref animAvatar2);
        StopAnimation(ref animAvatar3);
        StopAnimation(ref animAvatar4);

        // Only values 1 to 4 start a highlight; any other value leaves all four stopped but is
        // still stored.
        switch (v)
        {
            case 1:
                animAvatar1.Play();
                break;
            case 2:
                animAvatar2.Play();
                break;
            case 3:
                animAvatar3.Play();
                break;
            case 4:
                animAvatar4.Play();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Rewinds to time 0, then samples to apply the first frame's pose before stopping. This leaves
    /// the button in its unselected look rather than frozen mid-clip.
    /// </summary>
    private void StopAnimation(ref Animation anim)
    {
        anim["SelectionAnimation"].time = 0f;
        anim.Sample();
        anim.Stop();
    }

    private void CloseDialog()
    {
        // Clears every highlight so the next opening starts from a neutral state.
        StopAnimation(ref animAvatar1);
        StopAnimation(ref animAvatar2);
        StopAnimation(ref animAvatar3);
        StopAnimation(ref animAvatar4);

        dlgNewCustom.SetActive(false);
    }

    private async void StartWorld()
    {
        var fName = dlgNewCustom.transform.Find("Box/FirstName").GetComponent<TMP_InputField>().text;
        // Each name is checked in two steps: empty text gives one toast, and a length outside 3 to
        // 20 UTF-16 characters gives another. For example, "Al" fails and "Ali" passes.
        if (fName == null || fName == "")
        {
            GameManager.Instance.ShowToast("نام شخصیت را وارد نمایید");
            return;
        }
        if (fName.Length < 3 || fName.Length > 20)
        {
            GameManager.Instance.ShowToast("نام شخصیت باید بین 3  تا 20 حرف داشته باشد.");
            return;
        }
        var lName = dlgNewCustom.transform.Find("Box/LastName").GetComponent<TMP_InputField>().text;
        if (lName == null || lName == "")
        {
            GameManager.Instance.ShowToast("نام خانوادگی شخصیت را وارد نمایید");
            return;
        }
        if (lName.Length < 3 || lName.Length > 20)
        {
            GameManager.Instance.ShowToast("نام خانوادگی شخصیت باید بین 3  تا 20 حرف داشته باشد.");
            return;
        }
        var isMale = dlgNewCustom.transform.Find("Box/Gender/Male").GetComponent<Toggle>().isOn;
        var cityId = cities[dlgNewCustom.transform.Find("Box/City").GetComponent<TMP_Dropdown>().value].ID;
        // Subtracting 1 maps slot 1 to 4 onto array index 0 to 3; the Male toggle picks the array.
        var avatar = isMale ? mAvatars[Selected_Avatar - 1] : fAvatars[Selected_Avatar - 1];

        // The elixir balance is checked after the form is read and before any network call.
        if (GameData.Inventory.GetValue(InventoryItemType.LifeElixir) < GameData.ServerSettings.StartCustomGameElixirReq)
        {
            GameManager.Instance.ShowNotEnoughDialog(InventoryItemType.LifeElixir, false);
            return;
        }

        GameManager.Instance.ShowLoading();

        var res = await Game.Generate_World(fName, lName, isMale ? Gender.Male : Gender.Female, cityId, avatar.Id, avatar.Job, true);
        if (!res.Success)
        {
            GameManager.Instance.HideLoading();
            GameManager.Instance.ShowToast("متاسفانه امکان شروع دنیای جدید وجود ندارد!");
            return;
        }

        //preload big pictures
        await Base.Cache_Resource(res.Response.World.CityBackgroundImage);
        await Base.Cache_Resource(res.Response.World.CitySymbolImage);

        GameManager.Instance.PlayGameMusic();

        // GameData is updated with the new world, ID, name and inventory before the scene loads.
        GameData.world = res.Response.World;
        GameData.world.Changed();
        GameData.Current_World_ID = res.Response.Id;
        GameData.World_Name = res.Response.WorldName;
        GameData.Inventory = res.Response.Inventory;

        var sceneLoad = SceneManager.LoadSceneAsync("GameScene");
        // With activation disabled, Unity holds progress at 0.9 and isDone stays false. The loop
        // waits frame by frame until progress passes 0.89, then allows activation.
        sceneLoad.allowSceneActivation = false;
        while (!sceneLoad.isDone && sceneLoad.progress <= 0.89f)
        {
            await Cysharp.Threading.Tasks.UniTask.NextFrame();
        }
        sceneLoad.allowSceneActivation = true;

        // Analytics events are sent after activation is allowed, using the new world ID and age.
        GameAnalytics.NewDesignEvent("NEW_CUSTOM_GAME:" + GameData.Current_World_ID);
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "AGE", GameData.Current_World_ID, GameData.world.Age);

        GameManager.Instance.HideLoading();
    }

    GameObject FindInActiveObjectByName(string name)
    {
        // FindObjectsOfTypeAll also returns inactive objects; only those with no hide flags are
        // compared. Names are matched ignoring case, the first match is returned, and the result
        // is null if nothing matches.
        Transform[] objs = Resources.FindObjectsOfTypeAll<Transform>();
        for (int i = 0; i < objs.Length; i++)
        {
            if (objs[i].hideFlags == HideFlags.None && objs[i].name.Equals(name, StringComparison.OrdinalIgnoreCase))
            {
                return objs[i].gameObject;
            }
        }
        return null;
    }
}
