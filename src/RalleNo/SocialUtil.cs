namespace RalleNo
{
    using System.Diagnostics;
    using System.IO;
    using System.Net;

    public class SocialUtil
    {
        /// <summary>
        /// Replaces the characters a file name can't hold with '_'.
        /// </summary>
        public static string SafeFileName(string name)
        {
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(c, '_');
            }
            return name;
        }

        public static void AbortBackgroundWorker(ThreadBackgroundWorker worker)
        {
            worker.Abort();
        }

        public static void OpenBrowser(string url)
        {
            Process.Start(url);
        }

        /// <summary>
        /// Every web request of the program goes through the user's proxy.
        /// </summary>
        public static HttpWebRequest CreateHttpWebRequest(string url)
        {
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
            req.Proxy = SocialContext.Instance.UserProxy;
            return req;
        }
    }
}
