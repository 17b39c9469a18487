/*
 * Static wrappers over Base.Send_Request that send each auth route its MessagePack payload and
 * return the typed API_Response. Only Renew touches shared state: it reads the permanent token
 * from Settings.Data and, on success, writes the new temporary token and expiry back and saves
 * Settings.
 */
using System;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace API
{
public static class Auth
{

    public static async UniTask<API_Response<ApiGetAppInfoResponse>> Get_App_Info()
    {
        return await Base.Send_Request<ApiGetAppInfoResponse>("gai", false);
    }

    public static async UniTask<API_Response<ApiRegisterResponse>> Register(ApiRegisterPayload payload)
    {
        return await Base.Send_Request<ApiRegisterPayload, ApiRegisterResponse>("r", payload, false, false);
    }
    /// <summary>
    /// Returns false and leaves Settings unchanged when the request fails; otherwise stores the new
    /// temporary token and expiry, saves, and returns true.
    /// </summary>
    public static async UniTask<bool> Renew()
    {
        ApiRenewPayload token = new()
        {
            PermanentToken = Settings.Data.Permenant_Token,
        };
        API_Response<ApiRenewResponse> response = await Base.Send_Request<ApiRenewPayload, ApiRenewResponse>("rt", token, true, true);
        // Checked first so a failed call never overwrites the stored token.
        if (!response.Success) return false;
        Settings.Data.Temporary_Token = response.Response.TemporaryToken;
        Settings.Data.Token_Expire_Time = response.Response.TokenExpireTime;
        if (response.Response.TokenExpireTime.Year > 2023) Debug.LogError("Recevied Date By Renew: " + response.Response.TokenExpireTime.ToString());
        // Saves both fields together so the stored token and its expiry stay in step.
        Settings.Save();
        return true;
    }
    /// <summary>
    /// Sends the same renewal request as Renew but returns the raw response without storing the
    /// token or saving Settings, leaving that to the caller.
    /// </summary>
    public static async UniTask<API_Response<ApiRenewResponse>> Renew_Maual()
    {
        ApiRenewPayload token = new()
        {
            PermanentToken = Settings.Data.Permenant_Token,
        };
        return await Base.Send_Request<ApiRenewPayload, ApiRenewResponse>("rt", token, true, true);
    }
    public static async UniTask<API_Response<ApiRequestRegisterChallengeResponse>> Request_Register_Challenge()
    {
        return await Base.Send_Request<ApiRequestRegisterChallengeResponse>("rrc", false);
    }
    public static async UniTask<API_Response> Test()
    {
        return await Base.Send_Request<bool>("test", true, true);
    }
    /// <summary>
    /// The outer Success reports whether the call went through, while the inner response's Success
    /// is the server's own answer about the code.
    /// </summary>
    public static async UniTask<API_Response<ApiSetRefCodeResponse>> SetRefCode(uint RefCode)
    {
        string path = "srefcode";
        ApiSetRefCodePayload payload = new()
        {
            RefCode = RefCode
        };
        return await Base.Send_Request<ApiSetRefCodePayload, ApiSetRefCodeResponse>(path, payload,true,false);
    }
    public static async UniTask<API_Response<ApiSetUsernameResponse>> SetUsername(string Username)
    {
        string path = "suser";
        ApiSetUsernamePayload payload = new()
        {
            Username = Username
        };
        return await Base.Send_Request<ApiSetUsernamePayload, ApiSetUsernameResponse>(path, payload,true,false);
    }
    /// <summary>
    /// Unlike the other setters, this uses the overload without a response type, so callers get
    /// only Success and Status_Code.
    /// </summary>
    public static async UniTask<API_Response> SetAvatar(int Color, int AvatarId)
    {
        string path = "savatar";
        ApiSetAvatarPayload payload = new()
        {
            AvatarId = AvatarId,
            Color = Color
        };
        Debug.LogWarning("AvatarId: " + AvatarId);
        Debug.LogWarning("Color: " + Color);
        return await Base.Send_Request(path, payload, true);
    }

}
}
