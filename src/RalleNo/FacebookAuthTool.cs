using System;
using System.Collections.Specialized;
using System.Linq;

namespace RalleNo
{
    /// <summary>
    /// This class handles authentication with Facebook.
    /// It keeps track of the authentication result and scope, and exposes this to other classes.
    /// </summary>
    public class FacebookAuthTool
    {
        #region Public Properties

        /// <summary>
        /// The Facebook application ID.
        /// </summary>
        public string AppId;

        /// <summary>
        /// The permission scope requested from the user.
        /// </summary>
        public string[] Scope;

        /// <summary>
        /// The access token received from Facebook.
        /// </summary>
        public string AccessToken;

        /// <summary>
        /// The URL result from Facebook.
        /// </summary>
        public Uri ResultUrl;

        /// <summary>
        /// Backing field for AuthStatus; ClearAuth writes it directly so that clearing does not
        /// reset AuthTime.
        /// </summary>
        private FacebookAuthStatus authStatus;

        /// <summary>
        /// Gets / sets the authorization status of the access token.
        /// </summary>
        public FacebookAuthStatus AuthStatus
        {
            get
            {
                // Reading the status expires it: once more than AuthCacheDuration (25 minutes by
                // default) has passed since the last assignment, the token and result values are
                // cleared and None is returned.
                if (DateTime.Now - AuthTime > AuthCacheDuration)
                    ClearAuth();

                return authStatus;
            }
            set
            {
                // Every assignment, including None, restarts the cache window, so the expiry
                // counts from the last status change.
                AuthTime = DateTime.Now;
                authStatus = value;
            }
        }

        /// <summary>
        /// Returns true if the access token has been authorized.
        /// </summary>
        public bool Authorized
        {
            // Goes through AuthStatus rather than the field, so an expired token reports false.
            get { return AuthStatus == FacebookAuthStatus.Success; }
        }

        /// <summary>
        /// Gets the Facebook URL to open for authentication. This handles
        /// application ID and scope.
        /// </summary>
        public string AuthUrl
        {
            get
            {
                NameValueCollection nvc = new NameValueCollection();
                nvc.Add("client_id", AppId);
                nvc.Add("redirect_uri", "https://www.facebook.com/connect/login_success.html");
                nvc.Add("response_type", "token");
                nvc.Add("display", "popup");
                // A null Scope is replaced with a default list and kept, while an empty array
                // means no scope parameter is sent.
                if (Scope == null)
                    Scope = new[] { "read_stream", "publish_stream", "user_photos", "photo_upload", "user_videos", "offline_access" };
                if (Scope.Length > 0)
                    nvc.Add("scope", string.Join(",", Scope));
                // The redirect target must match the path ProcessResult looks for, or no result is
                // ever recognized.
                string url = WebUtil.MakeUrl("https://www.facebook.com/dialog/oauth", nvc);
                return url;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Processes the specified (final) URL of the Facebook
        /// authentication. This determines what happened.
        /// </summary>
        /// <param name="url">The URL the browser navigated to.</param>
        /// <returns>The resulting authentication status.</returns>
        public FacebookAuthStatus ProcessResult(Uri url)
        {
            // Resetting to None first means any URL that is not the success page reports None,
            // which the dialog treats as "still in progress".
            AuthStatus = FacebookAuthStatus.None;
            string path = url.AbsolutePath;

            // Both success and error redirects land on this page, so the access token decides the
            // outcome.
            if (path.IndexOf("/login_success.html") != -1)
            {
                // OAUTH call: https://www.facebook.com/connect/login_success.html ...
                ResultValues = System.Web.HttpUtility.ParseQueryString(url.Query ?? "");
                // The token comes back in the fragment, so fragment values are merged over the
                // query values; a leading '#' is stripped before parsing.
                if (url.Fragment != null)
                {
                    string fragStr = url.Fragment.StartsWith("#") ? url.Fragment.Substring(1) : url.Fragment;
                    WebUtil.MergeNvc(ResultValues, System.Web.HttpUtility.ParseQueryString(fragStr));
                }

                // Process any possible result
                AccessToken = ResultValues["access_token"];
                // A token that is only whitespace counts as an error; a valid token is stored
                // trimmed.
                if (AccessToken == null || (AccessToken = AccessToken.Trim()).Length == 0)
                    AuthStatus = FacebookAuthStatus.Error;
                else
                    AuthStatus = FacebookAuthStatus.Success;
                ResultUrl = url;
            }

            return AuthStatus;
        }

        /// <summary>
        /// Description of the Facebook error.
        /// </summary>
        public string ErrorDescription
        {
            // Returns null when the last result had no error_description or has been cleared.
            get { return ResultValues["error_description"]; }
        }

        /// <summary>
        /// Clears the authentication results.
        /// </summary>
        public void ClearAuth()
        {
            // Writes the field, not the property, because the property getter calls this method
            // and using the setter would restart AuthTime.
            authStatus = FacebookAuthStatus.None;
            AccessToken = null;
            ResultValues.Clear();
            ResultUrl = null;
        }

        #endregion

        #region Public Fields

        /* Fields holding the authentication result */

        /// <summary>
        /// The time that the access token was acquired.
        /// </summary>
        public DateTime AuthTime = DateTime.MinValue;

        /// <summary>
        /// Specifies how long the Authenticated state can be cached.
        /// </summary>
        public TimeSpan AuthCacheDuration = new TimeSpan(0, 25, 0);

        #endregion

        #region Public Variables
        /// <summary>
        /// The result values returned from Facebook.
        /// </summary>
        public NameValueCollection ResultValues = new NameValueCollection();
        #endregion
    }
}
