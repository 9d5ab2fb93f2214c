// Stand-in for Unity's WWW, WWWForm and UnityWebRequest: real HTTP through HttpClient; not the
// engine. When STANDIN_WEB_BASE (e.g. http://127.0.0.1:8085) is set, every request goes to that
// base with its path and query kept, so the game's fixed addresses reach the local stand-in server.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	internal sealed class WebResponse
	{
		public byte[] bytes = new byte[0];
		public string error;
	}

	internal static class Web
	{
		static readonly HttpClient client = new HttpClient();

		internal static string Route(string url)
		{
			var web = Environment.GetEnvironmentVariable("STANDIN_WEB_BASE");
			if (string.IsNullOrEmpty(web))
				return url;
			var path = url.IndexOf('/', url.IndexOf("://", StringComparison.Ordinal) + 3);
			return web.TrimEnd('/') + (path < 0 ? "/" : url.Substring(path));
		}

		/// <summary>Starts at once: a GET, or a POST of the url-encoded form.</summary>
		internal static Task<WebResponse> Send(string url, List<KeyValuePair<string, string>> form)
		{
			return Task.Run(async () =>
			{
				var response = new WebResponse();
				try
				{
					var message = form == null ? await client.GetAsync(Route(url)) : await client.PostAsync(Route(url), new FormUrlEncodedContent(form));
					response.bytes = await message.Content.ReadAsByteArrayAsync();
					if (!message.IsSuccessStatusCode)
						response.error = (int)message.StatusCode + " " + message.ReasonPhrase;
				}
				catch (Exception e)
				{
					response.error = e.Message;
				}
				return response;
			});
		}
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));

		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
	}

	public class WWW : IDisposable
	{
		readonly Task<WebResponse> request;

		public WWW(string url) : this(url, null)
		{
		}

		public WWW(string url, WWWForm form)
		{
			request = Web.Send(url, form?.fields);
		}

		public bool isDone => request.IsCompleted;

		public byte[] bytes => isDone ? request.Result.bytes : new byte[0];

		public string text => Encoding.UTF8.GetString(bytes);

		public string error => isDone ? request.Result.error : null;

		public static string EscapeURL(string s) => WebUtility.UrlEncode(s);

		public void Dispose()
		{
		}
	}
}

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		readonly string url;
		internal Task<WebResponse> request;

		UnityWebRequest(string url)
		{
			this.url = url;
			downloadHandler = new DownloadHandler(this);
		}

		public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);

		public DownloadHandler downloadHandler { get; }

		public bool isDone => request != null && request.IsCompleted;

		/// <summary>
		/// Only 0 or 1 here, never a fraction while downloading, unlike Unity, which reports
		/// partial progress.
		/// </summary>
		public float downloadProgress => isDone ? 1 : 0;

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			request = Web.Send(url, null);
			return new UnityWebRequestAsyncOperation(this);
		}

		public void Dispose()
		{
		}
	}

	public class DownloadHandler
	{
		readonly UnityWebRequest owner;

		internal DownloadHandler(UnityWebRequest owner)
		{
			this.owner = owner;
		}

		public string text => owner.isDone ? Encoding.UTF8.GetString(owner.request.Result.bytes) : string.Empty;
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		readonly UnityWebRequest webRequest;

		internal UnityWebRequestAsyncOperation(UnityWebRequest webRequest)
		{
			this.webRequest = webRequest;
		}

		public override bool isDone => webRequest.isDone;

		public override float progress => webRequest.downloadProgress;
	}
}
