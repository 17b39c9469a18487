/*
 * Controls the main menu scene. If GameData is not loaded, Start sends the game back to scene 0.
 * Otherwise it finds the UI elements, fills them through Load_Data, starts a user data reload and
 * may show the promotion banner. OnEnable subscribes the profile dialog and menu labels to
 * GameManager's reload event, and Update starts a reload every 60 seconds. Update also handles
 * double-press exit on the back key. Continue_Current_World reloads the saved world and switches
 * to GameScene with the same preload pattern as a new game.
 */
using System;
using System.Collections;
using UnityEngine;
using RTLTMPro;
using API;
using Cysharp.Threading.Tasks;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class MainMenu : MonoBehaviour
{
    RTLTextMeshPro txtName, txtContinue, txtContinueShadow, txtElixir, txtElixirShadow;
    GameObject objContinue;
    Image avatarBack, avatarFront;
    [SerializeField]
    GameObject dlgProfile, PromotionDialog, PromotionIcon;

    float tRefresh;
    bool isPaused;
    void Start()
    {
        // Returning early leaves the UI fields null; Update's check on objContinue then skips the
        // refresh logic.
        if (!GameData.Loaded)
        {
            SceneManager.LoadScene(0);
            return;
        }
        // Avatar caching runs in the background and is not awaited.
        UniTask.Create(CacheAvatarImages);
        avatarBack = GameObject.Find("Canvas/UserProfile/AvatarBack").GetComponent<Image>();
        avatarFront = GameObject.Find("Canvas/UserProfile/AvatarFront").GetComponent<Image>();
        txtName = GameObject.Find("Canvas/UserProfile/Username").GetComponent<RTLTextMeshPro>();
        objContinue = GameObject.Find("Canvas/MainBorder/Continue");
        txtContinue = GameObject.Find("Canvas/MainBorder/Continue/ContinueLabel").GetComponent<RTLTextMeshPro>();
        txtContinueShadow = GameObject.Find("Canvas/MainBorder/Continue/ContinueLabel Shadow").GetComponent<RTLTextMeshPro>();
        txtElixir = GameObject.Find("Canvas/Elexir/Title").GetComponent<RTLTextMeshPro>();
        txtElixirShadow = GameObject.Find("Canvas/Elexir/Title Shadow").GetComponent<RTLTextMeshPro>();

        objContinue.GetComponent<Button>().onClick.AddListener(Continue_Current_World);

        LoadDataAsync();
        UniTask.Create(GameManager.Instance.ReloadUserData);

        // The banner opens automatically once per session; ShowedPromotion is set only after the
        // banner image has loaded.
        if(GameData.Promotion != null && !GameData.ShowedPromotion)
        {
            ShowPromotionDialog();
            PromotionIcon.SetActive(true);
        }
    }

    async void ShowPromotionDialog()
    {
        var sprite = await Base.Load_Resource(GameData.Promotion.BannerImage);
        // If the banner fails to load, the flag stays false, so the next Start tries again.
        if (sprite == null)
            return;

        PromotionDialog.GetChild("Background").GetComponent<Image>().sprite = sprite;
        PromotionDialog.SetActive(true);

        GameData.ShowedPromotion = true;
    }

    static async UniTask CacheAvatarImages()
    {
        for (int i = 0; i < Settings.Data.ProfileAvatars.Length; i++)
        {
            await Base.Cache_Resource(Settings.Data.ProfileAvatars[i].Avatar);
        }
    }

    async UniTask Load_Data()
    {
        txtName.text = GameData.Username;

        // With no saved world id, the continue button is hidden.
        if (GameData.Current_World_ID != null)
        {
            objContinue.SetActive(true);
            // The label and its shadow get the same two-line text, ending with the world name.
            txtContinueShadow.text= txtContinue.text = "ادامه زندگی\r\n" + GameData.World_Name;
        }
        else
            objContinue.SetActive(false);

        txtElixir.text = txtElixirShadow.text = GameData.Inventory.GetValue(InventoryItemType.LifeElixir).ToString();

        avatarBack.color = GameData.Avatar_Background_Color;
        avatarFront.sprite = await Base.Load_Resource(GameData.Avatar);

        // Icon visibility follows whether a promotion exists each time data reloads.
        if (GameData.Promotion != null)
        {
            PromotionIcon.SetActive(true);
        }
        else
        {
            PromotionIcon.SetActive(false);
        }
    }

    /// <summary>
    /// Static, and used as the continue button's listener. It does nothing when there is no saved
    /// world.
    /// </summary>
    public static async void Continue_Current_World()
    {
        if (GameData.Current_World_ID == null)
            return;

        GameManager.Instance.ShowLoading();

        var res = await Game.Read_World_Data(GameData.Current_World_ID);
        // A failed read only hides loading and shows a toast; GameData is not touched.
        if (!res.Success)
        {
            GameManager.Instance.HideLoading();

            GameManager.Instance.ShowToast("متاسفانه موقتا امکان ادامه زندگی در این جهان مقدور نمیباشد");
            return;
        }

        await Base.Cache_Resource(res.Response.World.CityBackgroundImage);
        await Base.Cache_Resource(res.Response.World.CitySymbolImage);

        GameManager.Instance.PlayGameMusic();
        
        GameData.world = res.Response.World;
        GameData.world.Changed();
        // The world id and name already in GameData are kept, since they identify the world that
        // was just read.
        GameData.Inventory = res.Response.Inventory;

        // Activation is held back and the loop waits past 0.89, because progress stops at 0.9
        // until activation is allowed.
        AsyncOperation SceneAsyncOP = SceneManager.LoadSceneAsync("GameScene", LoadSceneMode.Single);
        SceneAsyncOP.allowSceneActivation = false;
        while (!SceneAsyncOP.isDone && SceneAsyncOP.progress <= 0.89f)
        {
            await UniTask.NextFrame();
        }

        // Unlike the new-world flow, activation and hiding the loading screen come before the
        // analytics events here.
        SceneAsyncOP.allowSceneActivation = true;
        GameManager.Instance.HideLoading();

        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("CONTINUE:" + GameData.Current_World_ID);
        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "AGE", GameData.Current_World_ID, GameData.world.Age);
    }

    /// <summary>
    /// Opens a two-second exit window: a toast is shown, the loop yields each frame until 2 seconds
    /// of UTC time pass, then isPaused clears.
    /// </summary>
    async void pauseGame()
    {
        GameManager.Instance.ShowToast("برای خروج یکبار دیگر دکمه عقب را بزنید");
        DateTime start_t = DateTime.UtcNow;
        while (DateTime.UtcNow.Subtract(start_t) <= TimeSpan.FromSeconds(2))
        {
            await UniTask.Yield();
        }
        isPaused = false;
    }

    // Update is called once per frame
    void Update()
    {
        // The first Escape opens the window; a second Escape while it is open calls
        // Application.Quit.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!isPaused)
            {
                isPaused = true;
                pauseGame();
            }
            else
                Application.Quit();
        }

        // Reading the name throws if objContinue is null or destroyed. The catch then skips the
        // periodic reload.
        try
        {
            _ = objContinue.name;
        }
        catch
        {
            return;
        }

        // Every 60 seconds of scaled time a reload starts, and the OnReloadUserData listeners then
        // refresh the UI.
        tRefresh += Time.deltaTime;
        if(tRefresh >= 60)
        {
            tRefresh = 0;

            UniTask.Create(GameManager.Instance.ReloadUserData);
        }
    }

    public void OpenProfileDialog()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("DIALOG:OPEN:USER_PROFILE");
        SetProfileDialogUI();

        dlgProfile.SetActive(true);
        // After the dialog is activated, its close button is placed at the fixed anchored position
        // (822, 526).
        GameObject.Find("Canvas/dlgProfile/CloseButton").GetComponent<RectTransform>().anchoredPosition = new Vector2(822, 526);
    }

    /// <summary>
    /// Fields set before the await appear at once; the avatar sprite follows when its load
    /// finishes.
    /// </summary>
    async void SetProfileDialogUI()
    {
        dlgProfile.GetChild("BG/CID").GetComponent<TMP_Text>().text = Settings.Data.Device_UID;
        dlgProfile.GetChild("BG/Username").GetComponent<RTLTextMeshPro>().text = GameData.Username;
        dlgProfile.GetChild("BG/UsernameState/inpUsername").GetComponent<TMP_InputField>().text = GameData.Username;
        dlgProfile.GetChild("BG/AvatarPlace/BG").GetComponent<Image>().color = GameData.Avatar_Background_Color;
        dlgProfile.GetChild("BG/AvatarPlace/BG/Avatar").GetComponent<Image>().sprite = await Base.Load_Resource(GameData.Avatar);
        // These buttons are interactable only while GameData allows each action.
        dlgProfile.GetChild("BG/MainState/btnRefCode").GetComponent<Button>().interactable = GameData.CanSetRefCode;
        dlgProfile.GetChild("BG/MainState/btnChangeUsername").GetComponent<Button>().interactable = GameData.CanChangeUsername;

    }

    private void OnEnable()
    {
        // Each reload refreshes both the profile dialog and the menu labels. OnDisable removes the
        // same listeners, so enable and disable cycles stay balanced.
        GameManager.Instance.OnReloadUserData.AddListener(SetProfileDialogUI);
        GameManager.Instance.OnReloadUserData.AddListener(LoadDataAsync);

        PromotionIcon.GetComponent<Button>().onClick.AddListener(ShowPromotionDialog);

        if (GameData.Promotion != null)
        {
            PromotionIcon.SetActive(true);
        }
    }

    public async void StartPromotionPurchase()
    {
        // Only a successful purchase clears the promotion and hides both the dialog and its icon.
        if(await GameManager.Shopping.PurchasePromotion())
        {
            GameData.Promotion = null;
            PromotionDialog.SetActive(false);
            PromotionIcon.SetActive(false);
        }
    }

    /// <summary>
    /// Wraps the awaitable Load_Data so it fits where a parameterless void callback is needed, such
    /// as the reload event.
    /// </summary>
    async void LoadDataAsync()
    {
        await Load_Data();
    }

    private void OnDisable()
    {
        // Any exception while unsubscribing is ignored, so disabling this component does not
        // throw.
        try
        {
            GameManager.Instance.OnReloadUserData.RemoveListener(SetProfileDialogUI);
            GameManager.Instance.OnReloadUserData.RemoveListener(LoadDataAsync);

            PromotionIcon.GetComponent<Button>().onClick.RemoveListener(ShowPromotionDialog);
        }
        catch { }
    }

    public void CloseProfileDialog()
    {
        StartCoroutine(StartCloseAnimation());
    }

    private IEnumerator StartCloseAnimation()
    {
        // The close state is played, then one frame is yielded before reading state info. The loop
        // waits until normalizedTime passes 1, meaning one full play of the clip, before
        // deactivating the dialog.
        var animator = dlgProfile.GetChild("BG").GetComponent<Animator>();

        animator.Play("DialogCloseState");
        yield return null;

        while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime <= 1f)
            yield return null;

        dlgProfile.SetActive(false);
    }
}
