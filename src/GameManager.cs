/*
 * Acts as the central persistent controller for audio, the loading overlay, toasts, user-data
 * reloads, and the rate-us and not-enough-item dialogs. Awake keeps a single instance across
 * scenes, and Start caches the toast and rate-us objects, so both must run before ShowToast or
 * ShowRateUsDialog. ShowNotEnoughDialog records the missing item, which the dialog's handlers read
 * later. The video path plays a rewarded ad, claims the reward from the server and reloads user
 * data, while the shop path opens the matching shop sub-tab.
 */
using System;
using API;
using Cysharp.Threading.Tasks;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {
	public static GameManager Instance { get; private set; }
	public static ShoppingManager Shopping { get; set; }
	
    public AudioSource EffectsSource;
    public AudioSource MusicSource;

    public AudioClip StartMusic;
    public AudioClip GameBackground;

    public GameObject LoadingObject;
    public GameObject NetworkErrorDialog;

    public  UnityEvent OnReloadUserData;
    
    private Transform objToast;
    private GameObject dlgRateUs;
    
    [SerializeField] private GameObject dlgNotEnoughItem;
    public async void NotEnoughItemPlayAdsVideo()
    {
	    
	    (bool success, string zoneId) result;
	    string adsZoneId;
	    // MoneyPack2, MoneyPack3 and any other unlisted item fall back to the coin pack zone,
	    // although ShowNotEnoughDialog never offers video for the first two.
	    switch (_notEnoughItem)
	    {
		    case InventoryItemType.MoneyPack1:
			    adsZoneId = "YOUR_ADIVERY_COIN_PACK_ZONE_ID";
			    break;

		    case InventoryItemType.LifeElixir:
			    adsZoneId = "YOUR_ADIVERY_LIFE_ELIXIR_ZONE_ID";
			    break;
		    
		    case InventoryItemType.HealthPack:
			    adsZoneId = "YOUR_ADIVERY_HEALTH_PACK_ZONE_ID";
			    break;
		    
		    case InventoryItemType.HappinessPack:
			    adsZoneId = "YOUR_ADIVERY_HAPPINESS_PACK_ZONE_ID";
			    break;
		    
		    case InventoryItemType.SmartnessPack:
			    adsZoneId = "YOUR_ADIVERY_SMARTNESS_PACK_ZONE_ID";
			    break;
		    
		    case InventoryItemType.LookPack:
			    adsZoneId = "YOUR_ADIVERY_LOOK_PACK_ZONE_ID";
			    break;
		    default:
			    adsZoneId = "YOUR_ADIVERY_COIN_PACK_ZONE_ID";
			    break;
		}

	    result = await AdsManager.PlayRewarded(adsZoneId);
	    Debug.LogWarning("Adivery: Not Enough Items - Did");
	    if (!result.success) return;
		    
	    Debug.LogWarning("Adivery: Not Enough Items - Success Ad");
	    // PlayRewarded hides the loading overlay before it returns, so the overlay is shown again
	    // for the server call.
	    ShowLoading();
	    var apiResult = await Game.AdsVideoReward(result.zoneId, _notEnoughItem);
	    if (!apiResult.Success)
	    {
		    GameAnalytics.NewErrorEvent(GAErrorSeverity.Warning,"Ads reward error");
		    Debug.LogWarning("Adivery: Not Enough Items - Api Fails");
	    }
	    Debug.LogWarning("Adivery: Not Enough Items - Reloading");
	    // User data reloads whether or not the server accepted the reward.
	    await ReloadUserData();
	    dlgNotEnoughItem.SetActive(false);
	    HideLoading();

    }

    public async void NotEnoughItemOpenShopping()
    {
	    dlgNotEnoughItem.SetActive(false);
		Shopping.ShowShoppingDialog(2);

		// The sub-tab is chosen one frame after the shop dialog opens.
		await UniTask.NextFrame();
		
		// Money packs and unlisted items open sub-tab 1, and the other packs map to sub-tabs 2 to
		// 6.
		switch (_notEnoughItem)
	    {
		    case InventoryItemType.MoneyPack1:
			    Shopping.ShowShoppingTab2SubTab(1);
				break;
		    case InventoryItemType.MoneyPack2:
			    Shopping.ShowShoppingTab2SubTab(1);
			    break;
		    case InventoryItemType.MoneyPack3:
			    Shopping.ShowShoppingTab2SubTab(1);
			    break;

		    case InventoryItemType.LookPack:
			    Shopping.ShowShoppingTab2SubTab(2);
			    break;
		    case InventoryItemType.SmartnessPack:
			    Shopping.ShowShoppingTab2SubTab(3);
			    break;
		    case InventoryItemType.HealthPack:
			    Shopping.ShowShoppingTab2SubTab(4);
			    break;
		    case InventoryItemType.HappinessPack:
			    Shopping.ShowShoppingTab2SubTab(5);
			    break;
		    case InventoryItemType.LifeElixir:
			    Shopping.ShowShoppingTab2SubTab(6);
			    break;
		    default:
			    Shopping.ShowShoppingTab2SubTab(1);
			    break;
	    }
	    
	}
    
    /// <summary>
    /// Shared by every instance; ShowLoading checks it after its delay to learn whether HideLoading
    /// ran in the meantime.
    /// </summary>
    private static bool loading;
    // Use this for initialization
    void Start () {

        objToast = this.transform.Find("Canvas/Toast");
        dlgRateUs = gameObject.GetChild("Canvas/RateUsDialog");
    }
    private void Awake()
    {
        if (Instance == null)
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			// A second copy is destroyed at once, so Instance always keeps the first one.
			DestroyImmediate(this.gameObject);
		}        
    }

    public async void ShowLoading()
    {
	    if (loading) return;
	    loading = true;
        LoadingObject.SetActive(true);
        // The overlay is active at once but becomes visible only after 500 ms, so operations that
        // finish sooner never flash it.
        await UniTask.Delay(500);
        if (loading) LoadingObject.GetComponent<CanvasGroup>().alpha = 1;
    }

    public async void HideLoading()
    {
	    loading = false;
	    LoadingObject.GetComponent<CanvasGroup>().alpha = 0;
	    // The alpha drops at once, and the object deactivates one frame later.
	    await UniTask.NextFrame();
	    LoadingObject.SetActive(false);
    }

    public void ShowNetworkError()
    {
        NetworkErrorDialog.SetActive(true);
    }


    public void SetMute(bool mute)
    {
        MusicSource.mute = mute;
        EffectsSource.mute = mute;
    }

    /// <summary>
    /// Effects follow the music's new mute state, which is saved to settings and returned; SetMute
    /// changes both sources without saving.
    /// </summary>
    public bool ToggleSound()
    {
        MusicSource.mute = !MusicSource.mute;
        EffectsSource.mute = MusicSource.mute;
        
        Settings.Data.MuteSound = MusicSource.mute ;
        Settings.Save();
        return MusicSource.mute;
    }

    public void PlayStartMusic()
    {
        MusicSource.Stop();
        MusicSource.clip = StartMusic;
        MusicSource.Play();
    }

    public void PlayGameMusic()
    {
        MusicSource.Stop();
        MusicSource.clip = GameBackground;
        MusicSource.Play();
    }

    public void ShowToast(string text)
    {
        var toastAnimator = objToast.GetComponent<Animator>();
        var toastText = objToast.Find("Text").GetComponent<RTLTMPro.RTLTextMeshPro>();

        toastText.text = text;

        // Width is the text width plus 200, clamped to 600..2000, so text 300 wide gives 600 and
        // text 1000 wide gives 1200.
        var width = toastText.preferredWidth + 200;
        if (width < 600)
        {
            width = 600;
        }
        else if (width > 2000)
        {
            width = 2000;
        }

        objToast.GetComponent<RectTransform>().sizeDelta = new Vector2(width, objToast.GetComponent<RectTransform>().sizeDelta.y);

        // Playing from normalized time 0 restarts the animation even while a toast is still
        // showing.
        toastAnimator.Play("ToastAnimation",-1,0);
    }



    private bool reloadingUserData = false;
    public async UniTask ReloadUserData() {
        // A call made while a reload is running returns at once without waiting for it. A failed
        // fetch leaves GameData unchanged and raises no event.
        if (reloadingUserData) return;
        reloadingUserData = true;
        API_Response<ApiUserDataResponse> res = await Game.Get_User_Data();
        if (res.Success)
        {
            GameData.Load(res.Response);
            OnReloadUserData.Invoke();
        }

        reloadingUserData = false;
    }


    private InventoryItemType _notEnoughItem;
    public void ShowNotEnoughDialog(InventoryItemType item, bool allowVideo = false)
    {
	    // These money packs never offer a video, whatever the caller passes.
	    if (item == InventoryItemType.MoneyPack2 || item == InventoryItemType.MoneyPack3)
	    {
		    allowVideo = false;
	    }
	    
	    dlgNotEnoughItem.GetChild("btnVideo").SetActive(allowVideo);
	    // The video button is shown according to allowVideo but is clickable only once the ad
	    // cooldown has passed; its label appends the remaining time, which is empty when ready.
	    dlgNotEnoughItem
		    .GetChild("btnVideo")
		    .GetComponent<Button>()
		    .interactable = AdsManager.CanSeeAds();
		
	    dlgNotEnoughItem
		    .GetChild("btnVideo/Text")
		    .GetComponent<RTLTMPro.RTLTextMeshPro>()
		    .text = "دیدن ویدیو تبلیغاتی " + AdsManager.TimeToAds();
		
		
		dlgNotEnoughItem
			.GetChild("Message")
			.GetComponent<RTLTMPro.RTLTextMeshPro>()
			.text = "شما به اندازه کافی <color=#0A168E>" + Shopping.GetItemTitle(item) + "</color> ندارید!";
		dlgNotEnoughItem.GetChild("ItemIcon").GetComponent<Image>().sprite = Shopping.GetSprite(item);
		
		// Read later by the video and shop handlers to pick the ad zone or the shop sub-tab.
		_notEnoughItem = item;
		dlgNotEnoughItem.SetActive(true);
		GameAnalytics.NewDesignEvent("NOT_ENOUGH_ITEM:"+item.ToString() + ":" + (allowVideo ? "WITH_VIDEO" : "WITHOUT_VIDEO"));
    }

    public void ShowRateUsDialog()
    {
	    // The flag is saved before the dialog appears, so it shows at most once. Each showing
	    // starts at the like/dislike step, with the second text and the store rating hidden.
	    if (Settings.Data.ShowedRateUsDialog) return;
	    Settings.Data.ShowedRateUsDialog = true;
	    Settings.Save();
	    dlgRateUs.GetChild("dlgRateUs/Bubble/Text").SetActive(true);
	    dlgRateUs.GetChild("dlgRateUs/LikeDislikes").SetActive(true);
	    dlgRateUs.GetChild("dlgRateUs/Bubble/Text2").SetActive(false);
	    dlgRateUs.GetChild("dlgRateUs/StoreRating").SetActive(false);
	    dlgRateUs.SetActive(true);
    }
}
