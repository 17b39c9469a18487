/*
 * Sends client requests to one of four numbered API hosts as MessagePack bodies with LZ4
 * compression, and wraps each reply in an API_Response with a status code and a success flag.
 * Before any authenticated call, the public Send_Request overloads renew the token through
 * Check_For_Renew and Refresh_Token, then pass the call to Send_Request_With_Retry. The static
 * currentAPI field is shared state: GetBaseUrl reads it, and failed sends and pings move it to the
 * next host, so each retry goes to a different host. The rest of the class caches PNG images by id
 * under the persistent data path and turns them into sprites, using the bundled "defaulticon" when
 * an image cannot be had.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using Cysharp.Threading.Tasks;
using MessagePack;
using System.IO;
using MessagePack.Resolvers;
using System.Text;

namespace API
{
	public static class Base
	{
		public const string MAIN_DOMAIN = "bramevio.com";

		private static TimeSpan CONNECTION_TIMEOUT = TimeSpan.FromSeconds(30);

		/// <summary>
		/// A composite resolver tries its resolvers in order, so DateTime and decimal use the
		/// native formatters before the standard and generated ones are tried.
		/// </summary>
		public static readonly IFormatterResolver resolver = CompositeResolver.Create(
            NativeDateTimeResolver.Instance,
            NativeDecimalResolver.Instance,
            StandardResolver.Instance,
            GeneratedResolver.Instance
        );

        /// <summary>
        /// Used both to serialize payloads and to deserialize replies, so the server must use the
        /// same LZ4 block-array compression.
        /// </summary>
        private static readonly MessagePackSerializerOptions msgOptions
            = MessagePackSerializerOptions.Standard
                .WithResolver(resolver)
                .WithCompression(MessagePackCompression.Lz4BlockArray);
		
		internal class AcceptAnyCertificate : CertificateHandler {
            protected override bool ValidateCertificate(byte[] certificateData) {
                return true;
            }
        }

		/// <summary>
		/// Next(4) yields 0–3, so the starting host is 1–4, picked at random for each run.
		/// </summary>
		private static int currentAPI = new System.Random().Next(4) + 1;
		private static int no_of_refreshs = 0;
		
		private static string GetBaseUrl() {
			if(currentAPI < 1)
				currentAPI = 1;

			if(currentAPI > 4)
				currentAPI= 4;

			return "https://tolapi" + currentAPI + "." + MAIN_DOMAIN + "/";
		}

		private const double MIN_TOKEN_EXPIRE_TIME_IN_MINUTES = 5;
		
		/// <summary>
		/// Returns status 408 without any network call when token renewal fails, and passing
		/// skip_changed skips that check. Success means a 2xx status. A 2xx reply whose body fails
		/// to deserialize is reported as status 999 with Success false.
		/// </summary>
		public static async UniTask<API_Response<Tout>> Send_Request<Tin, Tout>(string command, Tin payload, bool isAPI = true, bool skip_changed = false) {
			
			//We need to refresh our token
			if(isAPI && !skip_changed && !await Check_For_Renew()) {
				return new API_Response<Tout>() {
					Response = default(Tout),
					Status_Code = 408,
					Success = false,
				};
			}

			(int status_code, byte[] content) = await Send_Request_With_Retry<Tin>(command, payload, isAPI);

			bool success = status_code >= 200 && status_code < 300;
			Tout val = default(Tout);

            if(success) {
				try {
					val = MessagePackSerializer.Deserialize<Tout>(content, msgOptions);
				} catch {
					return new API_Response<Tout>() {
						Response = default(Tout),
						Success = false,
						Status_Code = 999
						
					};
				}
            }
			
			return new API_Response<Tout>()
			{
				Success = success,
				Status_Code = status_code,
				Response = val,
			};
		}
		
		/// <summary>
		/// Has no payload: it passes null typed as int?, so the retry helper builds a bodiless
		/// POST.
		/// </summary>
		public static async UniTask<API_Response<Tout>> Send_Request<Tout>(string command, bool isAPI = true)
		{
            //We need to refresh our token
			if(isAPI && !await Check_For_Renew()) {
				return new API_Response<Tout>() {
					Response = default(Tout),
					Status_Code = 408,
					Success = false,
				};
			}

			(int status_code, byte[] content) = await Send_Request_With_Retry<int?>(command, null, isAPI);

			bool success = status_code >= 200 && status_code < 300;
			Tout val = default(Tout);
			if(success) {
				try {
					val = MessagePackSerializer.Deserialize<Tout>(content, msgOptions);
				} catch(Exception e) {
					Debug.LogError("Could not deserilize data from server: " + e.Message);
					return new API_Response<Tout>() {
						Response = default(Tout),
						Success = false,
						Status_Code = 999
						
					};
				}
			}

			return new API_Response<Tout>()
			{
				Success = success,
				Status_Code = status_code,
				Response = val,
			};
		}

		/// <summary>
		/// Refreshes once the expiry is less than five minutes away or already past. Example:
		/// expiry 12:10 UTC at 12:06 gives −4 ≥ −5, so it refreshes; at 12:00 it gives −10, so it
		/// returns true without refreshing.
		/// </summary>
		private static async UniTask<bool> Check_For_Renew() {
			DateTime now = DateTime.Now;
			now = now.ToUniversalTime();

			DateTime timeInDb = Settings.Data.Token_Expire_Time;
			
			//Check to see if we need to refresh our tokens
			TimeSpan difference = now.Subtract(timeInDb.ToUniversalTime());
			if(difference.TotalMinutes >= -MIN_TOKEN_EXPIRE_TIME_IN_MINUTES) {
				if(!await Refresh_Token())	
					return false;
			}

			return true;
		}

		/// <summary>
		/// Reports only the status; any response body is discarded.
		/// </summary>
		public static async UniTask<API_Response> Send_Request<Tin>(string command, Tin payload, bool isAPI = true) {
			if(isAPI) {
				if(!await Check_For_Renew()) {
					return new API_Response {
						Status_Code = 408,
						Success = false,
					};
				}
			}
			(int status_code, byte[] content) = await Send_Request_With_Retry<Tin>(command, payload, isAPI);

			bool success = status_code >= 200 && status_code < 300;
			return new API_Response {
				Success = success,
				Status_Code = status_code
			};
		}

		/// <summary>
		/// A null payload gets an empty POST. Otherwise the Put factory attaches the serialized
		/// bytes and the method is then forced to POST. The attempts count goes down by one on each
		/// recursive retry.
		/// </summary>
		private static async UniTask<(int, byte[])> Send_Request_With_Retry<Tin>(string url, Tin payload, bool auth, int attempts = CONFIGS.RETRY_ATTEMPTS_FOR_API_CALLSS) {
			using (UnityWebRequest req = payload == null ? new UnityWebRequest(GetBaseUrl() + url, "POST") : UnityWebRequest.Put(GetBaseUrl() + url, MessagePackSerializer.Serialize(payload, msgOptions))) {
				try {
					req.method = "POST";
					req.SetRequestHeader("Content-type", "application/json");
					req.timeout = CONFIGS.TIMEOUT_FOR_API_CALLS_IN_SECONDS;
					req.SetRequestHeader("AID", 1.ToString()); //AID Field is the app ID.
					req.SetRequestHeader("CID", Settings.Data.Device_UID); //CID Field is the device ID.

					if(auth)
						req.SetRequestHeader("TID", Settings.Data.Temporary_Token);

					using(DownloadHandlerBuffer buff = new DownloadHandlerBuffer()) {
						req.downloadHandler = buff;
						await req.SendWebRequest();
						// A REFRESHTOKEN response header triggers a token renewal before the
						// status is looked at.
						if(req.GetResponseHeader("REFRESHTOKEN") != null) {
							await Auth.Renew();
						}

						// Any status above 299 moves to the next host, wrapping 4 to 1, so the
						// retry below hits another host.
						if(req.responseCode > 299){
							currentAPI = currentAPI >= 4 ? 1 : currentAPI + 1;
						}

						// Only statuses of 400 and above are retried, after two seconds. A 3xx
						// status is returned at once, and the last attempt's status is returned as
						// is.
						if(req.responseCode >= 400 && attempts > 1)
						{
							// Waint x seconds and try again
							await UniTask.Delay(2000);
							return await Send_Request_With_Retry<Tin>(url, payload, auth, attempts - 1);
						}

						return buff.data.Length > 0
							? ((int)req.responseCode, buff.data)
							: ((int)req.responseCode, Array.Empty<byte>());
					}
				}
				catch(System.Exception e) {
					// A thrown exception also rotates the host. Once attempts are used up, the
					// caller gets 999 with an empty body.
					currentAPI = currentAPI >= 4 ? 1 : currentAPI + 1;
					Debug.LogError(e);
					// Try again after a slight delay
					if (attempts <= 1) return (999, Array.Empty<byte>());
					await UniTask.Delay(2000);
					return await Send_Request_With_Retry<Tin>(url, payload, auth, attempts - 1);
				}
			}
		}

		/// <summary>
		/// Makes up to three checks. A failed check rotates the host, so the checks can reach three
		/// different hosts, for example 2, 3, 4.
		/// </summary>
		public static async UniTask<bool> Ping() {
			if(await Is_Page_Ok(GetBaseUrl() + "ping")) return true;
			if(await Is_Page_Ok(GetBaseUrl() + "ping")) return true;
			if(await Is_Page_Ok(GetBaseUrl() + "ping")) return true;
			return false;
		}
		/// <summary>
		/// Goes through Is_Page_Ok, so a failure here also advances currentAPI.
		/// </summary>
		public static async UniTask<bool> Ping_Google() => await Is_Page_Ok("https://www.google.com");

		/// <summary>
		/// Returns true only on 2xx, within the ping timeout.
		/// </summary>
		private static async UniTask<bool> Is_Page_Ok(string url) {
			using(UnityWebRequest req = UnityWebRequest.Get(url)) {
				req.timeout = CONFIGS.TIMEOUT_FOR_PING_IN_SECONDS;
				try {
					await req.SendWebRequest();

					if(req.responseCode > 299){
						currentAPI = currentAPI >= 4 ? 1 : currentAPI + 1;
					}

					return req.responseCode >= 200 && req.responseCode < 300;
				} catch {
					currentAPI = currentAPI >= 4 ? 1 : currentAPI + 1;
					return false;
				}
			}
		}
		
		/// <summary>
		/// The counter acts as a gate: callers wait one frame at a time while another refresh runs.
		/// They then check the expiry again, because the earlier refresh may already have extended
		/// it, and in that case they skip a second Auth.Renew.
		/// </summary>
		public static async UniTask<bool> Refresh_Token() {
			// Check if we are already refreshing the token, If we are, return.
			while(no_of_refreshs > 0){
				await UniTask.DelayFrame(1);
			}

			no_of_refreshs++;

			DateTime now = DateTime.Now;
			now = now.ToUniversalTime();

			TimeSpan difference = now.Subtract(Settings.Data.Token_Expire_Time.ToUniversalTime());
			if(difference.TotalMinutes < -MIN_TOKEN_EXPIRE_TIME_IN_MINUTES) {
				no_of_refreshs--;
				return true;
			}

			bool result = await Auth.Renew();
			no_of_refreshs--;
			return result;
		}

		/// <summary>
		/// Looks for the cached file at persistentDataPath/res_&lt;id&gt;.png and downloads it if
		/// it is absent. A zero-length cached file is deleted and downloaded again. LoadImage
		/// resizes the 2×2 placeholder texture, and the sprite uses a bottom-left pivot at 100
		/// pixels per unit.
		/// </summary>
		public static async UniTask<Sprite> Load_Resource(string id) {
			if(string.IsNullOrEmpty(id))
				return Resources.Load<Sprite>("defaulticon");

			var fPath = Application.persistentDataPath + "/res_" + id + ".png";
			if(!File.Exists(fPath)) {
				if(!await Download_Resource(id))
					return Resources.Load<Sprite>("defaulticon");
			}

			if(!File.Exists(fPath))
				return Resources.Load<Sprite>("defaulticon");

			byte[] data = await File.ReadAllBytesAsync(fPath);
			//Cleanup empty files
			if(data.Length == 0) {
				File.Delete(fPath);
				if(!await Download_Resource(id))
					return Resources.Load<Sprite>("defaulticon");
			}

			data = await File.ReadAllBytesAsync(fPath);

			var texture = new Texture2D(2, 2);
			texture.LoadImage(data, true);
			return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0f, 0f), 100.0f);
		}

		/// <summary>
		/// An empty id counts as cached, because there is nothing to fetch.
		/// </summary>
		public static async UniTask<bool> Cache_Resource(string id) {
			if(string.IsNullOrEmpty(id))
				return true;

			var fPath = Application.persistentDataPath + "/res_" + id + ".png";
			if(File.Exists(fPath))
				return true;
			else
				return await Download_Resource(id);
		}

		/// <summary>
		/// Shows the cached image at once, or shows the default icon while the download runs.
		/// </summary>
		public static async UniTask Lazy_Load_Resource(string id, UnityEngine.UI.Image img) {
			if(string.IsNullOrEmpty(id)) {
				img.sprite = Resources.Load<Sprite>("defaulticon");
				return;
			}

			var fPath = Application.persistentDataPath + "/res_" + id + ".png";

			//Load from cache
			if(File.Exists(fPath)) {
				byte[] data = File.ReadAllBytes(fPath);
				var texture = new Texture2D(2, 2);
				texture.LoadImage(data, true);
				img.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0f, 0f), 100.0f);
			} else {
				img.sprite = Resources.Load<Sprite>("defaulticon");
				if(!await Download_Resource(id))
					return;
				// A destroyed Unity Image compares equal to null, so the check is repeated after
				// each step that can outlast the scene.
				if(img == null) //This can happen when the user left the current scene
					return;
				byte[] data = File.ReadAllBytes(fPath);
				var texture = new Texture2D(2, 2);
				texture.LoadImage(data, true);
				if(img == null) //This can happen when the user left the current scene
					return;
				img.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0f, 0f), 100.0f);
			}
		}

		/// <summary>
		/// Makes three attempts in all, waiting 1 s and then 3 s between them. Only status 200
		/// counts as success.
		/// </summary>
		private static async UniTask<bool> Download_Resource(string id, int attempt = 1)
		{
			var fPath = Application.persistentDataPath + "/res_" + id + ".png";
			if(File.Exists(fPath))
				return true;

			var sb = new StringBuilder("https://tolcdn.bramevio.com/");
			sb.Append(id);
			sb.Append(".png");
			using(UnityWebRequest req = UnityWebRequest.Get(sb.ToString())) {
				try {
					await req.SendWebRequest();

					if(req.responseCode == 200) {
						// Written aside and moved in whole, so a load of the same picture never reads a half-written file.
						var tPath = fPath + "." + Guid.NewGuid().ToString("N");
						await File.WriteAllBytesAsync(tPath, req.downloadHandler.data);
						// If another download finished first, this copy is dropped and the
						// existing file is kept.
						if(File.Exists(fPath)) File.Delete(tPath); else File.Move(tPath, fPath);
						return true;
					}
				} catch {
					Debug.LogWarning("Download Resource Error: " + id);
				}
				
				//Retry download
				if(attempt == 3)
					return false;
				
				await UniTask.Delay(attempt == 1 ? 1000 : 3000);
				return await Download_Resource(id, attempt + 1);
			}
		}
	}
}
