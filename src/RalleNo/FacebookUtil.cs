using System;
using System.Runtime.Serialization.Json;
using System.Windows.Forms;


namespace RalleNo
{
    /// <summary>
    /// This class provides utility methods required to interface with Facebook.
    /// </summary>
    class FacebookUtil
    {
       
        #region Public constants
        /// <summary>
        /// Application ID of the SolidWorks application.
        /// </summary>
        public static string SwsAppId = "YOUR_FACEBOOK_APP_ID";

        /// <summary>
        /// Application secret of SolidWorks application.
        /// </summary>
        public static string SwsAppSecret = "";

        /// <summary>
        /// Application ID of the test application.
        /// </summary>
        public static string SwsTestAppId = "YOUR_FACEBOOK_TEST_APP_ID";

        /// <summary>
        /// Application secret of the test application.
        /// </summary>
        public static string SwsTestAppSecret = "";

        /// <summary>
        /// The SolidWorks main Facebook page ID.
        /// </summary>
        public static string SolidWorksPage = "solidworks";

        /// <summary>
        /// Enumeration of Facebook post dialog visibility values.
        /// </summary>
        public enum PostDialogVisibility {Public = 1, Friends, Me }
        #endregion

        #region Private vars
        private static DateTime swsAccessTokenTime;
        private static string swsAccessToken;
        private static FacebookAuthTool fbAuth;
        #endregion

        #region Public properties
        /// <summary>
        /// The access token for the SolidWorks application.
        /// </summary>
        public static string SwsAccessToken
        {
            get
            {
                // The app token is fetched again whenever it is more than 300 seconds old, so a
                // value set through the setter is kept only until then.
                if (DateTime.Now - swsAccessTokenTime > TimeSpan.FromSeconds(300))
                {
                    // swsAccessTokenTime starts at DateTime.MinValue, so the first read always
                    // fetches.
                    swsAccessToken = FacebookAuthUtil.GetAppAccessToken(SwsAppId, SwsAppSecret, SocialContext.Instance.UserProxy);
                    swsAccessTokenTime = DateTime.Now;
                }
                return swsAccessToken;

            }

            set { swsAccessToken = value; }
        }

        /// <summary>
        /// Gets the Authentication provider used to authenticate with Facebook.
        /// </summary>
        public static FacebookAuthTool FacebookAuth
        {
            get
            {
                if (fbAuth == null)
                {
                    // Created lazily with the production app ID, and then shared by every caller.
                    fbAuth = new FacebookAuthTool()
                    {
                        AppId = SwsAppId
                    };
                }

                return fbAuth;
            }

            set { fbAuth = value; }
        }
        #endregion
    }
}
