/*
 * Runs the startup sequence: Start loads local settings, sets up analytics, audio and ads, then
 * awaits the network check, server app info, first-time registration and user data in that order,
 * stopping at the first step that returns false. Each successful step writes a larger value (10,
 * 25, 50, 75, 100) to the static ProgressValue, which ProgressBar animates toward and turns into
 * Main_Menu at 100. Every server call retries for as long as the user picks the primary button of
 * an ALDialog added to _canvas; any other choice ends the chain.
 */
using System;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;
using API;

public class LoadingScene : MonoBehaviour
{
	/// <summary>
	/// Registration runs only when Permenant_Token is null or shorter than 10 characters. The
	/// REGISTER design event is sent only after Register_Device succeeds.
	/// </summary>
	private async UniTask<bool> Register_For_the_First_Time(int progress)
	{
		if (Settings.Data.Permenant_Token == null || Settings.Data.Permenant_Token.Length < 10)
		{
			if (!await Register_Device())
				return false;
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("REGISTER:" + Settings.Data.Device_UID);
        }
		ProgressValue = progress;
		return true;
	}

	/// <summary>
	/// Fetches a challenge, then posts a payload built from its answer, SystemInfo and Display
	/// values and campaign data, each call in its own retry loop. On success the permanent token,
	/// temporary token and expiry go into Settings.Data and are saved.
	/// </summary>
	async UniTask<bool> Register_Device()
    {
		API_Response<ApiRequestRegisterChallengeResponse> challenge = await Auth.Request_Register_Challenge();
		while (!challenge.Success)
		{
			if (!(await Show_No_Internet_Dialog(true)))
				return false;
			challenge = await Auth.Request_Register_Challenge();
		}
		DeviceInfo device = new DeviceInfo
        {
            Name = SystemInfo.deviceName,
            Model = SystemInfo.deviceModel,
            Os = SystemInfo.operatingSystem,
            MemorySize = SystemInfo.systemMemorySize,
            CpuCores = SystemInfo.processorCount,
            ScreenWidth = Display.main.systemWidth,
            ScreenHeight = Display.main.systemHeight
        };
        CampaignInfo campaignInfo = await GetCampaignData();
        ApiRegisterPayload registerPayload = new ApiRegisterPayload
        {
            ChallengeId = challenge.Response.ChallengeId,
            ChallengeA = Solve_Register_Challenge(challenge.Response.ChallengeQ),
            Device = device,
            Store = AppStore.Myket,
            UTMSource = campaignInfo.UTMSource,
            UTMCampaign = campaignInfo.UTMCampaign,
            UTMContent = campaignInfo.UTMContent,
            UTMMedium = campaignInfo.UTMMedium,
            UTMTerm = campaignInfo.UTMTerm
        };
        API_Response<ApiRegisterResponse> responce = await Auth.Register(registerPayload);
		while (!responce.Success)
        {
			if (! await Show_No_Internet_Dialog(true))
				return false;
			responce = await Auth.Register(registerPayload);
		}
		Settings.Data.Permenant_Token = responce.Response.PermanentToken;
		Settings.Data.Temporary_Token = responce.Response.TemporaryToken;
        Settings.Data.Token_Expire_Time = responce.Response.TokenExpireTime;
        if (responce.Response.TokenExpireTime.Year > 2023)
            Debug.LogError("Recevied Date By Register: " + responce.Response.TokenExpireTime.ToString());
        Settings.Save();
        return true;
	}

	/// <summary>
	/// Turns eight characters of Q into offsets by subtracting fixed letters, builds a five-place
	/// number from positions 4, 2, 5, 3, 0 and a three-place number from positions 6, 1, 7, and
	/// returns their decimal sum. Q must have at least eight characters or indexing throws.
	/// Example: if each character is one above its subtracted letter, n1 = 11111, n2 = 111 and the
	/// result is "11222".
	/// </summary>
	string Solve_Register_Challenge(string Q)
    {
		int n2 = (Q[6] - 'O') * 10 * 10 + (Q[1] - 'E') * 10 + (Q[7] - 'P');
		int n1 = (Q[4] - 'M') * 10 * 10 * 10 * 10 + (Q[2] - 'J') * 10 * 10 * 10 + (Q[5] - 'B') * 10 * 10 + (Q[3] - 'I') * 10 + (Q[0] - 'K');
		return (n1 + n2).ToString();
    }

	async UniTask<CampaignInfo> GetCampaignData()
    {
		await UniTask.DelayFrame(1);
		return new CampaignInfo();
	}

	/// <summary>
	/// Settings must load first because Device_UID, MuteSound and the hint list come from
	/// Settings.Data. When a step returns false, ProgressValue stays at the last reached value, so
	/// the bar halts there.
	/// </summary>
	private async void Start()
	{
		if (!Load_Settings(10))
			return;
		GameAnalyticsSDK.GameAnalytics.SetCustomId(Settings.Data.Device_UID);
		GameAnalyticsSDK.GameAnalytics.Initialize();
		// Vsync is turned off because Unity ignores targetFrameRate while vSyncCount is above
		// zero.
		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = 50;

		GameManager.Instance.SetMute(Settings.Data.MuteSound);
		GameManager.Instance.PlayStartMusic();
		AdsManager.Init();

		if (!await Check_Internet_Connection(25))
			return;

		if (!await Get_Server_Info(50))
			return;

		if (!await Register_For_the_First_Time(75))
			return;

		if (!await Get_User_Data(100))
			return;
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SCENE:MAINMENU");
	}

	/// <summary>
	/// Each failed fetch logs an error event with its status code before asking to retry. On
	/// success GameData.Load receives the response and progress reaches 100.
	/// </summary>
	private async UniTask<bool> Get_User_Data(int progress)
	{
		API_Response<ApiUserDataResponse> apiResponse = await Game.Get_User_Data();
		while (!apiResponse.Success)
        {
            GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Error, "GET_USER_DATA:" + apiResponse.Status_Code.ToString());
            if (!await Show_No_Internet_Dialog(true))
				return false;
			apiResponse = await Game.Get_User_Data();
		}
		GameData.Load(apiResponse.Response);
		ProgressValue = progress;
		return true;
	}

	/// <summary>
	/// Any exception from Settings.Load shows the error dialog and returns false.
	/// Show_Settings_Error is async void, so this returns at once while the dialog stays up until
	/// the app quits. A GameObject named Hint with an RTLTextMeshPro must exist.
	/// </summary>
	bool Load_Settings(int progress)
    {
		try
		{
			Settings.Load();
		}
		catch
		{
			Show_Settings_Error();
			return false;
		}
		GameObject.Find("Hint").GetComponent<RTLTMPro.RTLTextMeshPro>().text = Get_Random_Hint();
		ProgressValue = progress;
		return true;
	}

	string Get_Random_Hint()
    {
		System.Random rnd = new System.Random();
		int count = Settings.Data.Hints.Length;
		if (count == 0)
			return "";
		return Settings.Data.Hints[rnd.Next(count)];
	}

	async void Show_Settings_Error()
    {
		ALDialog dialog= _canvas.AddComponent<ALDialog>();
		await dialog.Show("متاسفانه امکان ذخیره اطلاعات روی گوشی شما مقدور نمی‌باشد.", "خطا", DialogAction.Exit, "error");
		Application.Quit();
	}

	async UniTask<bool> Check_Internet_Connection(int progress)
	{
		bool connected = await Network_Available();
		if (!connected)
        {
			Application.Quit();
			return false;
		}
		ProgressValue = progress;
		return true;
	}

	/// <summary>
	/// Loops until Base.Ping returns true. When it fails, Base.Ping_Google chooses the dialog: if
	/// that also fails the internet dialog is shown, otherwise the server dialog. An exception from
	/// either ping is logged as a DNS error and shows the internet dialog. Declining any dialog
	/// returns false.
	/// </summary>
	async UniTask<bool> Network_Available()
	{
		bool available = false;
		while (!available)
        {
			try
			{
				bool online = await Base.Ping();
				if (!online)
                {
                    GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Error, "PING API");
                    bool connected = await Base.Ping_Google();
					if (!connected)
                    {
                        GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Error, "PING GOOGLE");
						bool retry = await Show_No_Internet_Dialog();
						if (!retry)
							return false;
					}
                    else
                    {
						bool retry = await Show_No_Internet_Dialog(true);
						if (!retry)
							return false;
					}
				}
                else
                {
					available = true;
				}
			}
			catch
			{
                GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Error, "DNS_ERROR:");
                bool retry = await Show_No_Internet_Dialog();
				if (!retry)
					return false;
			}
		}
		return available;
	}

	/// <summary>
	/// The server flag only switches message and title. The result is true only for the primary
	/// button, and each call adds another ALDialog to _canvas.
	/// </summary>
	private async UniTask<bool> Show_No_Internet_Dialog(bool server=false)
    {
		ALDialog dialog= _canvas.AddComponent<ALDialog>();
		string message = server ? "متاسفانه در حال حاضر امکان اتصال به سرور مقدور نمی‌باشد. درصورت اطمینان از اینترنت خود لطفا چند دقیقه دیگر مجددا تلاش نمایید." : "اینترنت شما فعال نمیباشد.";
		string title = server ? "خطای عدم ارتباط با سرور" : "خطای عدم دسترسی به اینترنت";
		var result = await dialog.Show(message, title, DialogAction.New("بررسی مجدد", BrinoviaColor.Green), "nowifi", DialogAction.New("خروج", BrinoviaColor.Red));
        return result == DialogResult.Primary_Action;
    }
    /// <summary>
    /// Hints, avatars and geo data are saved before any dialog, so they are kept even when a later
    /// check stops startup. A non-null MaintenanceMessage always ends the chain, while an info
    /// message only delays it.
    /// </summary>
    private async UniTask<bool> Get_Server_Info(int progress)
	{
		API_Response<ApiGetAppInfoResponse> serverInfo = await Auth.Get_App_Info();
		while (!serverInfo.Success)
        {
            GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Error, "SERVER_INFO:"+ serverInfo.Status_Code.ToString());
            if (!(await Show_No_Internet_Dialog(true)))
                return false;
            serverInfo = await Auth.Get_App_Info();
		}
		Settings.Data.Hints = serverInfo.Response.Hints;
        Settings.Data.ProfileAvatars = serverInfo.Response.ProfileAvatars;
        Settings.Data.GeoData = serverInfo.Response.GeoData;
        Settings.Save();
		if (serverInfo.Response.MaintenanceMessage != null)
        {
			await Show_Maintenance_Dialog(serverInfo.Response.MaintenanceMessage);
			return false;
		}
		// The forced check comes first. With APP_VERSION 5, MinimumWorkingVersion 6 and
		// AvailableVersion 7, only the forced dialog appears. With a minimum of 5 and an available
		// version of 7, the optional dialog is offered instead.
		if (serverInfo.Response.MinimumWorkingVersion > CONFIGS.APP_VERSION)
        {
			if (!(await Show_Update_Dialog(true)))
				return false;
		}
		if (serverInfo.Response.AvailableVersion > CONFIGS.APP_VERSION)
		{
			if (!(await Show_Update_Dialog(false)))
				return false;
		}
		if (serverInfo.Response.InfoMessage != null)
        {
			await Show_Info_Dialog(serverInfo.Response.InfoMessage, serverInfo.Response.InfoUrl);
		}
        ProgressValue = progress;
        return true;
	}

    private async UniTask Show_Info_Dialog(string info_Message, string info_Url)
    {
		ALDialog dialog = _canvas.AddComponent<ALDialog>();
		if (info_Url == null)
        {
			await dialog.Show(info_Message, "", DialogAction.New("خوندم", BrinoviaColor.Green), "info");
			return;
		}
		if ( (await dialog.Show(info_Message, "", DialogAction.New("توضیحات بیشتر", BrinoviaColor.Green), "info", DialogAction.New("خوندم", BrinoviaColor.Red))) == DialogResult.Primary_Action)
        {
			Application.OpenURL(info_Url);
		}
	}

	/// <summary>
	/// A forced update opens the update URL and quits whichever button closes the dialog. The
	/// optional dialog returns false only after its primary button opens the URL and quits; the
	/// secondary button returns true.
	/// </summary>
	private async UniTask<bool> Show_Update_Dialog(bool Force_Update)
	{
		ALDialog dialog = _canvas.AddComponent<ALDialog>();
		if (Force_Update)
		{
			await dialog.Show("متاسفانه نسخه بازی شما قدیمی شده و نیاز فوری به بروزرسانی داره!", "خطای عدم بروزرسانی", DialogAction.New("دریایفت بروزرسانی", BrinoviaColor.Green), "error");
			Application.OpenURL(Get_Update_Url());
			Application.Quit();
			return false;
		}
		if ( (await dialog.Show("یک نسخه جدید برای بازی با کلی تغییرات خوب اومده!", "بروزرسانی", DialogAction.New("بروزرسانی", BrinoviaColor.Green), "info", DialogAction.New("بعدا", BrinoviaColor.Red))) == DialogResult.Primary_Action)
		{
			Application.OpenURL(Get_Update_Url());
			Application.Quit();
			return false;
		}
		return true;
	}

	string Get_Update_Url()
    {
		return "https://g1.game-updates.example";
	}

	async UniTask Show_Maintenance_Dialog(string Message)
    {
		ALDialog dialog = _canvas.AddComponent<ALDialog>();
		await dialog.Show(Message, "", DialogAction.Exit, "info");
		Application.Quit();
	}

	/// <summary>
	/// Target percentage for ProgressBar, which steps its own value toward it one unit per frame.
	/// </summary>
	public static int ProgressValue;

	/// <summary>
	/// Raised by ProgressBar when the bar reaches 100 and cleared by Fadeout when the fade starts.
	/// </summary>
	public static bool Main_Menu;

    [SerializeField]
    GameObject _canvas;

    public static AsyncOperation mainScene;
}

public class CampaignInfo
{
    public string UTMSource;
    public string UTMMedium;
    public string UTMCampaign;
    public string UTMContent;
    public string UTMTerm;
}
