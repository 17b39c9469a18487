// Stand-in for Unity's UnityEngine.Networking web requests (UnityWebRequest, download/upload and
// certificate handlers). Sends real HTTP with one shared HttpClient. When the environment variable
// WEB_HOST_OVERRIDE is set (e.g. "http://127.0.0.1:5123"), it replaces the scheme, host and port of
// every request's URL, keeping the path and query.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

		static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

		readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		Dictionary<string, string> responseHeaders;
		CancellationTokenSource cts;
		bool isDisposed;

		public string url { get; set; }
		public string method { get; set; }
		/// <summary>Seconds before a request without an answer fails; 0 waits forever.</summary>
		public int timeout { get; set; }
		public long responseCode { get; private set; }
		public Result result { get; private set; }
		public string error { get; private set; }
		public DownloadHandler downloadHandler { get; set; }
		public UploadHandler uploadHandler { get; set; }

		public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

		public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };
		public static UnityWebRequest Put(string uri, byte[] bodyData) => new UnityWebRequest(uri, "PUT")
		{
			uploadHandler = new UploadHandlerRaw(bodyData),
			downloadHandler = new DownloadHandlerBuffer()
		};

		public void SetRequestHeader(string name, string value) => requestHeaders[name] = value;

		public string GetResponseHeader(string name)
			=> responseHeaders != null && responseHeaders.TryGetValue(name, out var v) ? v : null;

		/// <summary>The URL with scheme and host replaced by WEB_HOST_OVERRIDE when it is set.</summary>
		static string Target(string url)
		{
			string host = Environment.GetEnvironmentVariable("WEB_HOST_OVERRIDE");
			if (string.IsNullOrEmpty(host)) return url;
			return host.TrimEnd('/') + new Uri(url).PathAndQuery;
		}

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			var op = new UnityWebRequestAsyncOperation(this);
			int generation = Engine.Generation;
			result = Result.InProgress;
			cts = new CancellationTokenSource();
			if (timeout > 0) cts.CancelAfter(TimeSpan.FromSeconds(timeout));
			HttpRequestMessage msg;
			try
			{
				msg = new HttpRequestMessage(new HttpMethod(method), Target(url));
			}
			catch (Exception e)
			{
				Finish(op, generation, 0, null, null, Result.ConnectionError, e.Message);
				return op;
			}
			if (uploadHandler?.data != null) msg.Content = new ByteArrayContent(uploadHandler.data);
			foreach (var h in requestHeaders)
				if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value))
					msg.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
			var token = cts.Token;
			Engine.BeginIO();
			Task.Run(async () =>
			{
				try
				{
					using (var res = await client.SendAsync(msg, token))
					{
						byte[] body = await res.Content.ReadAsByteArrayAsync(token);
						var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
						foreach (var h in res.Headers) headers[h.Key] = string.Join(", ", h.Value);
						foreach (var h in res.Content.Headers) headers[h.Key] = string.Join(", ", h.Value);
						int code = (int)res.StatusCode;
						bool failed = code >= 400;
						Finish(op, generation, code, body, headers, failed ? Result.ProtocolError : Result.Success,
							failed ? "HTTP/1.1 " + code + " " + res.ReasonPhrase : null);
					}
				}
				catch (OperationCanceledException)
				{
					Finish(op, generation, 0, null, null, Result.ConnectionError, isDisposed ? "Request aborted" : "Request timeout");
				}
				catch (Exception)
				{
					Finish(op, generation, 0, null, null, Result.ConnectionError, "Cannot connect to destination host");
				}
				finally
				{
					msg.Dispose();
					Engine.EndIO();
				}
			});
			return op;
		}

		/// <summary>Stores the outcome and completes the operation on the loop thread, inside a frame,
		/// unless the engine was reset since the request was sent.</summary>
		void Finish(UnityWebRequestAsyncOperation op, int generation, long code, byte[] body, Dictionary<string, string> headers, Result res, string err)
		{
			Engine.Post(() =>
			{
				// A reply that comes back after the engine was reset is dropped here, so its
				// operation never completes and the request's result stays InProgress.
				if (generation != Engine.Generation) return;
				responseCode = code;
				responseHeaders = headers;
				result = res;
				error = err;
				if (body != null && downloadHandler != null) downloadHandler.received = body;
				op.Complete();
			});
		}

		public void Dispose()
		{
			if (isDisposed) return;
			isDisposed = true;
			cts?.Cancel();
			downloadHandler?.Dispose();
			uploadHandler?.Dispose();
		}
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; }
		public UnityWebRequestAsyncOperation(UnityWebRequest webRequest) { this.webRequest = webRequest; }
	}

	public class DownloadHandler : IDisposable
	{
		internal byte[] received;
		public byte[] data => received ?? Array.Empty<byte>();
		public virtual void Dispose() { }
	}

	public class DownloadHandlerBuffer : DownloadHandler { }

	public class UploadHandler : IDisposable
	{
		public byte[] data { get; protected set; }
		public virtual void Dispose() { }
	}

	public class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data) { this.data = data; }
	}

	/// <summary>
	/// Nothing here calls this method, since no request takes a certificate handler; HttpClient's
	/// own default validation decides instead, whereas Unity lets the handler assigned to a request
	/// decide.
	/// </summary>
	public class CertificateHandler
	{
		/// <summary>Decides whether a server certificate is accepted; the base class accepts none.</summary>
		protected virtual bool ValidateCertificate(byte[] certificateData) => false;
	}
}
