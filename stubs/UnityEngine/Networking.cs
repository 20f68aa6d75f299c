// Stand-in for UnityWebRequest: a real HTTP GET through HttpClient, which honours the http_proxy setting. The request
// is carried out when it is sent, so a run does not depend on how fast frames go. Written for this project.
using System;
using System.Net.Http;

namespace UnityEngine.Networking
{
	public class DownloadHandler { public string text { get; internal set; } = ""; }

	public class UnityWebRequestAsyncOperation : AsyncOperation { }

	public class UnityWebRequest : IDisposable
	{
		public enum Result { Success, ConnectionError, ProtocolError }
		static HttpClient s_Client;
		static string s_strProxy;
		/// <summary>A client for the http_proxy setting as it is now.</summary>
		static HttpClient Client()
		{
			string proxy = Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY") ?? "";
			if (s_Client == null || proxy != s_strProxy)
			{
				s_strProxy = proxy;
				s_Client = new HttpClient(new HttpClientHandler { Proxy = proxy.Length > 0 ? new System.Net.WebProxy(proxy) : null, UseProxy = proxy.Length > 0 });
			}
			return s_Client;
		}
		public string url;
		public int timeout;
		public long responseCode { get; private set; }
		public string error { get; private set; }
		public Result result { get; private set; }
		public bool isNetworkError { get { return result == Result.ConnectionError; } }
		public bool isHttpError { get { return result == Result.ProtocolError; } }
		public DownloadHandler downloadHandler = new DownloadHandler();

		public static UnityWebRequest Get(string url) { return new UnityWebRequest { url = url }; }

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			try
			{
				using var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(timeout > 0 ? timeout : 30));
				using HttpResponseMessage r = Client().GetAsync(url, cts.Token).GetAwaiter().GetResult();
				responseCode = (long)r.StatusCode;
				downloadHandler.text = System.Text.Encoding.UTF8.GetString(r.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult());
				result = r.IsSuccessStatusCode ? Result.Success : Result.ProtocolError;
				if (!r.IsSuccessStatusCode) error = "HTTP/1.1 " + responseCode + " " + r.ReasonPhrase;
			}
			catch (Exception e) when (e is HttpRequestException || e is OperationCanceledException)
			{
				result = Result.ConnectionError;
				error = e.Message;
			}
			return new UnityWebRequestAsyncOperation { isDone = true };
		}
		public void Dispose() { }
	}
}
