/*
 * Holds a YouTube application's credentials and session token together with a cache lifetime, and
 * supplies a lazily created shared session plus the switch that decides whether the YouTube option
 * is shown. Setting SessionToken stamps AuthTime, and reading Authorized clears the token once it
 * is older than AuthCacheDuration.
 */
namespace RalleNo
{
    using System;
    using System.Windows.Forms;
    using Google.GData.Client;
    using Google.YouTube;

    public class YouTubeSession
    {
        public string AppName;
        public string DevKey;
        public Uri CallbackUrl;

        private string sessionToken;

        public bool Authorized
        {
            get
            {
                TimeSpan dur = DateTime.Now - AuthTime;
                // With the 30-minute default, a token set at 10:00 still counts at exactly 10:30
                // and is cleared after that; a clock set back before AuthTime gives a negative
                // span and also clears it.
                if (dur > AuthCacheDuration || dur.TotalSeconds < 0)
                    SessionToken = null;
                return !String.IsNullOrEmpty(SessionToken);
            }
        }

        public string SessionToken
        {
            get { return sessionToken; }
            set
            {
                // A null or empty token resets AuthTime to MinValue, so Authorized stays false.
                AuthTime = !String.IsNullOrEmpty(value)
                    ? DateTime.Now : DateTime.MinValue;
                sessionToken = value;
            }
        }

        public DateTime AuthTime = DateTime.MinValue;
        public TimeSpan AuthCacheDuration = new TimeSpan(0, 30, 0);
    }

    internal class YouTubeUtil
    {
        public static string SocialAppName = "SolidWorks Social";
        public static string SocialDevKey = "YOUR_YOUTUBE_DEVELOPER_KEY";
        public static Uri SocialCallbackUrl = new Uri("http://www.cadvendor.example");
        public static bool YouTubeEnabled = false;

        /// <summary>
        /// Uses the youTube setting when set, otherwise extras, otherwise YouTubeEnabled; -1 is
        /// treated as unset and 1 as on.
        /// </summary>
        public static bool ShowYouTube {
            get {
                int youTube = SocialContext.Instance.Config.GetBool("youTube");
                if (youTube == -1)
                {
                    int extras = SocialContext.Instance.Config.GetBool("extras");
                    if (extras == -1) return YouTubeEnabled;
                    return extras == 1;
                }
                return youTube == 1;
            }
        }

        static YouTubeSession socialSession;

        /// <summary>
        /// Created from the static defaults on first read; assigning null makes the next read
        /// create a fresh session.
        /// </summary>
        public static YouTubeSession SocialSession
        {
            get
            {
                if (socialSession == null)
                {
                    socialSession = CreateSocialSession();
                }
                return socialSession;
            }
            set { socialSession = value; }
        }

        /// <summary>
        /// Each call returns a new session with no token, so callers that use it instead of
        /// SocialSession do not share authorization.
        /// </summary>
        public static YouTubeSession CreateSocialSession()
        {
            return new YouTubeSession
            {
                AppName = SocialAppName,
                DevKey = SocialDevKey,
                CallbackUrl = SocialCallbackUrl
            };
        }
    }
}
