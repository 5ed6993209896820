// Stand-in for the Google Data (GData) .NET client library, written for this program.
// Google.GData.Client: AuthSub sign-in helpers, the media file to upload, the request factory
// settings and the error raised when the service refuses a request.
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace Google.GData.Client
{
    public static class AuthSubUtil
    {
        const string RequestUrl = "https://www.google.com/accounts/AuthSubRequest";
        const string SessionTokenUrl = "https://www.google.com/accounts/AuthSubSessionToken";

        /// <summary>
        /// The page where the user grants access; it then redirects to next with ?token=.
        /// </summary>
        public static string getRequestUrl(string next, string scope, bool secure, bool session)
        {
            return RequestUrl
                + "?next=" + Uri.EscapeDataString(next)
                + "&scope=" + Uri.EscapeDataString(scope)
                + "&secure=" + (secure ? "1" : "0")
                + "&session=" + (session ? "1" : "0");
        }

        /// <summary>
        /// Trades a one-time token for a session token. With a key the request is signed
        /// (secure AuthSub); with null it is not.
        /// </summary>
        public static string exchangeForSessionToken(string onetimeToken, AsymmetricAlgorithm key)
        {
            if (String.IsNullOrEmpty(onetimeToken))
                throw new ArgumentException("No one-time token given.", "onetimeToken");
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(SessionTokenUrl);
            request.Method = "GET";
            request.Proxy = WebRequest.DefaultWebProxy;
            request.Headers[HttpRequestHeader.Authorization] = AuthHeader(onetimeToken, key, "GET", SessionTokenUrl);
            string reply = Http.GetText(request);
            using (StringReader reader = new StringReader(reply))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    line = line.Trim();
                    if (line.StartsWith("Token=", StringComparison.Ordinal))
                        return line.Substring("Token=".Length);
                }
            }
            throw new GDataRequestException("The session token reply has no Token line: " + reply.Trim(), reply);
        }

        internal static string AuthHeader(string token, AsymmetricAlgorithm key, string method, string url)
        {
            string header = "AuthSub token=\"" + token + "\"";
            if (key == null)
                return header;
            RSA rsa = key as RSA;
            if (rsa == null)
                throw new NotSupportedException("Only RSA keys can sign AuthSub requests.");
            long timestamp = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            byte[] nonceBytes = new byte[8];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                random.GetBytes(nonceBytes);
            }
            ulong nonce = BitConverter.ToUInt64(nonceBytes, 0);
            string data = method + " " + url + " " + timestamp + " " + nonce;
            byte[] signature = rsa.SignData(Encoding.UTF8.GetBytes(data), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1);
            return header + " data=\"" + data + "\" sig=\"" + Convert.ToBase64String(signature) + "\" sigalg=\"rsa-sha1\"";
        }
    }

    /// <summary>
    /// A file on disk sent as the media part of an upload; it is read only when sent.
    /// </summary>
    public class MediaFileSource
    {
        public MediaFileSource(string path, string contentType)
        {
            if (String.IsNullOrEmpty(path))
                throw new ArgumentException("No file given.", "path");
            Path = path;
            ContentType = contentType;
        }

        public string Path { get; private set; }

        public string ContentType { get; private set; }

        public string Name
        {
            get { return System.IO.Path.GetFileName(Path); }
        }
    }

    public class GDataRequestFactory
    {
        public GDataRequestFactory(string userAgent)
        {
            UserAgent = userAgent;
            Timeout = 100000;
        }

        public string UserAgent { get; set; }

        /// <summary>
        /// Request timeout in milliseconds.
        /// </summary>
        public int Timeout { get; set; }
    }

    public class Service
    {
        public Service(GDataRequestFactory requestFactory)
        {
            RequestFactory = requestFactory;
        }

        public GDataRequestFactory RequestFactory { get; set; }
    }

    /// <summary>
    /// The service answered with an error; Message carries the server's text.
    /// </summary>
    public class GDataRequestException : Exception
    {
        public GDataRequestException(string message, string responseString)
            : base(message)
        {
            ResponseString = responseString;
        }

        public string ResponseString { get; private set; }
    }

    static class Http
    {
        /// <summary>
        /// Gets the response body of a request that succeeded; an error status becomes a
        /// GDataRequestException with the server's text.
        /// </summary>
        internal static string GetText(HttpWebRequest request)
        {
            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    return ReadBody(response);
                }
            }
            catch (WebException ex)
            {
                HttpWebResponse response = ex.Response as HttpWebResponse;
                if (response == null)
                    throw;
                using (response)
                {
                    string text = ReadBody(response);
                    string message = (int)response.StatusCode + " " + response.StatusDescription;
                    if (text.Trim().Length > 0)
                        message += ": " + text.Trim();
                    throw new GDataRequestException(message, text);
                }
            }
        }

        static string ReadBody(HttpWebResponse response)
        {
            Encoding encoding = Encoding.UTF8;
            try
            {
                if (!String.IsNullOrEmpty(response.CharacterSet))
                    encoding = Encoding.GetEncoding(response.CharacterSet);
            }
            catch (ArgumentException)
            {
            }
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), encoding))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
