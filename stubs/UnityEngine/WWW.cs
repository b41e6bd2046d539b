// Stand-in for Unity's WWW and WWWForm: real HTTP through HttpClient, done when the request is made; http_proxy is honoured.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;

namespace UnityEngine
{
	public class WWWForm
	{
		internal Dictionary<string, string> fields = new Dictionary<string, string>();
		public void AddField(string fieldName, string value) => fields[fieldName] = value;
	}

	public class WWW
	{
		public string text = "";
		public string error;

		public WWW(string url) : this(url, null) { }

		/// <summary>
		/// The constructor blocks until the answer arrives or ten seconds pass, whereas Unity's WWW
		/// returns at once and finishes later.
		/// </summary>
		public WWW(string url, WWWForm form)
		{
			string proxy = Environment.GetEnvironmentVariable("http_proxy");
			HttpClientHandler handler = new HttpClientHandler { UseProxy = !string.IsNullOrEmpty(proxy) };
			if (handler.UseProxy)
				handler.Proxy = new WebProxy(proxy);
			using HttpClient client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(10) };
			try
			{
				HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (form != null)
					request.Content = new FormUrlEncodedContent(form.fields);
				using HttpResponseMessage response = client.Send(request);
				text = new StreamReader(response.Content.ReadAsStream()).ReadToEnd();
				if (!response.IsSuccessStatusCode)
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
	}
}
