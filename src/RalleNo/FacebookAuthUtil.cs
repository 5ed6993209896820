using System.Web;
using System.Net;
using System.IO;
using System.Collections.Specialized;

namespace RalleNo
{
	class FacebookAuthUtil
	{
		/// <summary>
		/// Get an Application Access Token for the Facebook application.
		/// </summary>
		/// <param name="clientId">Facebook developer app client id.</param>
		/// <param name="clientSecret">Facebook developer app client secret.</param>
		/// <param name="proxy">Proxy object.</param>
		/// <returns>
		/// null if no token could be obtained; otherwise, the token.
		/// </returns>
		public static string GetAppAccessToken(string clientId, string clientSecret,
			IWebProxy proxy)
		{
			// Returns null when the body is empty or has no access_token field; network or HTTP
			// errors propagate from GetResponse as exceptions.
			string accessToken = null;

			NameValueCollection @params = new NameValueCollection();
			@params.Add("client_id", clientId);
			@params.Add("client_secret", clientSecret);
			@params.Add("grant_type", "client_credentials");

			// The client secret travels in the query string of this URL, so anything that logs
			// request URLs also records it.
			string url = WebUtil.MakeUrl("https://graph.facebook.com/oauth/access_token", @params);
			HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
			req.Proxy = proxy;

			NameValueCollection qs = null;

			using (WebResponse resp = req.GetResponse())
			{
				using (Stream stream = resp.GetResponseStream())
				{
					using (StreamReader reader = new StreamReader(stream, System.Text.Encoding.UTF8))
					{
						string result = reader.ReadToEnd();

						if (result != null && result != "")
						{
							// The body is parsed as form-encoded key=value pairs.
							qs = HttpUtility.ParseQueryString(result);
							if (qs["access_token"] != null)
							{
								accessToken = qs["access_token"];
							}
						}
					}
				}
			}

			return accessToken;
		}
	}
}
