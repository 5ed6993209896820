/*
 * Runs the AuthSub sign-in for a YouTube session inside a hidden form with an embedded browser,
 * and stores the resulting session token on the shared YouTubeSession. Run starts an empty
 * background worker whose completion builds the browser and navigates to the AuthSub request URL.
 * Every browser navigation then goes through ProcessAuth, which recognizes the callback URL, the
 * error page, or a page that needs the user, and shows the form only in that last case. A
 * successful callback starts a second worker that exchanges the one-time request token for a
 * session token, and each finished outcome ends in SetDone, which raises Completed at most once.
 */
namespace RalleNo
{
    using System;
    using System.Linq;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Web;
    using System.Xml.XPath;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using System.Drawing;
    using global::System.Net;
    using Google.GData.Client;
    using Google.GData.Extensions;

    /// <summary>
    /// Session must be assigned before Run, because both the request URL and the callback match are
    /// built from Session.CallbackUrl. Completed is raised with null as its event args.
    /// </summary>
    public class YouTubeAuthDialog : HookForm
    {
        public ExtendedWebBrowser.WebBrowser2 Browser;
        public event EventHandler Completed;
        /// <summary>
        /// One-time token read from the callback query string; PostAuth exchanges it for the
        /// session token.
        /// </summary>
        public string RequestToken;
        /// <summary>
        /// When true, DocumentCompleted replaces the block that warns about an unregistered site on
        /// each loaded page.
        /// </summary>
        public bool RemoveRegWarning = true;
        public YouTubeSession Session;
        ThreadBackgroundWorker preAuth;
        ThreadBackgroundWorker postAuth;
        /// <summary>
        /// Set once by SetDone; after that ProcessAuth ignores further URLs and Completed cannot
        /// fire again.
        /// </summary>
        bool done = false;
        private System.ComponentModel.IContainer components = null;

        public YouTubeAuthDialog()
        {
            InitializeComponent();

            Text = RalleNo.Lang.LangResourceManager.DefaultMessage("Authorize",
                RalleNo.Lang.Resources.Authenticate);

            Icon = RalleNo.Properties.Resources.SolidWorksIcon;
        }

        public void Run()
        {
            // The form stays hidden; it appears only if ProcessAuth meets a page that needs the
            // user.
            Visible = false;

            preAuth = new ThreadBackgroundWorker();
            preAuth.DoWork += PreAuth;
            preAuth.RunWorkerCompleted += PreAuthDone;
            preAuth.RunWorkerAsync();
        }

        /// <summary>
        /// Empty; all setup happens in PreAuthDone once this worker completes.
        /// </summary>
        void PreAuth(object sender, DoWorkEventArgs e)
        {
        }

        void PreAuthDone(object sender, RunWorkerCompletedEventArgs e)
        {
            // The form may have been disposed while the worker was running.
            if (IsDisposed) return;

            bool success = false;
            try
            {
                // Builds the AuthSub request URL for the YouTube GData scope with the session's
                // callback as the return address; the flags ask for a non-secure token that can be
                // exchanged for a session token.
                string url = AuthSubUtil.getRequestUrl(Session.CallbackUrl.ToString(), "http://gdata.youtube.com", false, true);

                // Created hidden and not yet added to Controls; ProcessAuth docks it into the form
                // only when a page needs the user.
                Browser = new ExtendedWebBrowser.WebBrowser2();
                Browser.Visible = false;
                Browser.Dock = DockStyle.Fill;
                Browser.Navigating += Navigating;
                Browser.Navigated += Navigated;
                Browser.DocumentCompleted += DocumentCompleted;
                Browser.Navigate(url);

                success = true;
            }
            catch (Exception ex)
            {
                SocialUI.ShowError(ex.Message);
            }

            try
            {
                // A failure before navigation starts ends the dialog at once, so Completed still
                // fires.
                if (!success)
                {
                    TrySetDone(null, true);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Classifies url and acts on it. The error page gives Error; the callback path gives
        /// Success when a token query value is present and Deny otherwise; any other URL leaves the
        /// status None and, when popup is true, shows the browser. Any status other than None
        /// detaches the browser handlers and hides the form; Success then starts the token
        /// exchange, while Deny and Error end the dialog. Returns true when the URL was handled,
        /// which Navigating uses to cancel loading that page.
        /// </summary>
        bool ProcessAuth(Uri url, bool popup)
        {
            PostFormAuthStatus status = PostFormAuthStatus.None;

            try
            {
                // Once done is set, every URL yields None, so late navigations do nothing.
                if (!done)
                {
                    Uri oops = new Uri("http://www.youtube.com/oops");

                    // The host is compared exactly and the path case-insensitively, so a path of
                    // /OOPS on the same host also counts as the error page.
                    if (url.Host == oops.Host && String.Equals(url.AbsolutePath, oops.AbsolutePath, StringComparison.OrdinalIgnoreCase))
                    {
                        status = PostFormAuthStatus.Error;
                    }
                    else if (url.Host == Session.CallbackUrl.Host && url.AbsolutePath == Session.CallbackUrl.AbsolutePath)
                    {
                        // For a callback query of ?token=abc, RequestToken becomes abc and the
                        // status Success; ?token= or no token at all gives Deny.
                        NameValueCollection qs = HttpUtility.ParseQueryString(url.Query);
                        RequestToken = qs["token"];
                        status = String.IsNullOrEmpty(RequestToken)
                            ? PostFormAuthStatus.Deny
                            : PostFormAuthStatus.Success;
                    }
                    else if (popup)
                    {
                        // First page that needs the user: the form grows to 950 by 575, drops any
                        // other controls and docks the browser as its only child.
                        if (!Controls.Contains(Browser))
                        {
                            if (!Browser.Visible) Browser.Visible = true;
                            Size = new Size(950, 575);
                            Controls.Clear();
                            Controls.Add(Browser);
                        }
                        if (!Visible)
                        {
                            Visible = true;
                            Show();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SocialUI.ShowError(ex.Message);
                status = PostFormAuthStatus.Error;
            }

            try
            {
                // Unsubscribing first keeps later browser events from reaching ProcessAuth again.
                if (status != PostFormAuthStatus.None)
                {
                    Browser.Navigating -= Navigating;
                    Browser.Navigated -= Navigated;
                    Browser.DocumentCompleted -= DocumentCompleted;
                    if (Browser.Visible) Browser.Hide();
                    if (Visible) Hide();

                    // Success does not end the dialog here; PostAuthDone calls TrySetDone after
                    // the token exchange.
                    if (status == PostFormAuthStatus.Success)
                    {
                        postAuth = new ThreadBackgroundWorker();
                        postAuth.DoWork += PostAuth;
                        postAuth.RunWorkerCompleted += PostAuthDone;
                        postAuth.RunWorkerAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                SocialUI.ShowError(ex.Message);
                status = PostFormAuthStatus.Error;
            }

            try
            {
                if (status == PostFormAuthStatus.Deny
                    || status == PostFormAuthStatus.Error)
                {
                    TrySetDone(null, true);
                }
            }
            catch
            {
            }

            return status != PostFormAuthStatus.None;
        }

        /// <summary>
        /// Runs with popup false, so a page is not shown before it loads; a handled URL is
        /// canceled, so the callback and error pages never load in the browser.
        /// </summary>
        void Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            if (IsDisposed) return;

            if (ProcessAuth(e.Url, false))
                e.Cancel = true;
        }

        /// <summary>
        /// Only this path, with popup true, can make the form visible for a page that needs the
        /// user.
        /// </summary>
        void Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            if (IsDisposed) return;

            ProcessAuth(e.Url, true);
        }

        /// <summary>
        /// Rewrites each div whose inner HTML starts with a warning image followed by the text
        /// saying the site has not registered with YouTube, replacing it with a centered link
        /// padded by 100 non-breaking spaces.
        /// </summary>
        void DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            if (IsDisposed) return;

            try
            {
                if (RemoveRegWarning)
                {
                    ExtendedWebBrowser.WebBrowser2 browser = (ExtendedWebBrowser.WebBrowser2) sender;
                    HtmlDocument doc = browser.Document;
                    foreach (HtmlElement div in doc.GetElementsByTagName("div"))
                    {
                        string html = div.InnerHtml;
                        if (String.IsNullOrEmpty(html)) continue;
                        if (!Regex.IsMatch(html, "^\\s*<\\s*img[^>]+src\\s*=\\s*[^>]*warn.*?>\\s*(?:<\\s*b.*?>\\s*)?This website has not registered with YouTube", RegexOptions.IgnoreCase))
                            continue;
                        string newHtml = "<center><br><br><a href=\"http://www.cadvendor.example\" target=\"_blank\">SolidWorks</a>";
                        for (int i = 0; i < 100; i++)
                        {
                            newHtml += "&nbsp;";
                        }
                        newHtml += "<br><br></center>";
                        // Clearing the class removes the page's styling from the replaced block.
                        div.SetAttribute("class", "");
                        div.InnerHtml = newHtml;
                    }
                }
            }
            catch (Exception ex)
            {
                SocialUI.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Runs on the worker; on failure the error is shown and e.Result stays null, which
        /// PostAuthDone reports as an authorization failure.
        /// </summary>
        void PostAuth(object sender, DoWorkEventArgs e)
        {
            try
            {
                e.Result = AuthSubUtil.exchangeForSessionToken(RequestToken, null);
            }
            catch (Exception ex)
            {
                SocialUI.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Stores a non-empty exchanged token on the shared session, which stamps AuthTime and
        /// makes Authorized true; a null or empty result is shown as a failure instead. The dialog
        /// ends either way.
        /// </summary>
        void PostAuthDone(object sender, RunWorkerCompletedEventArgs e)
        {
            if (IsDisposed) return;

            try
            {
                if (e.Result == null)
                {
                    SocialUI.ShowError(RalleNo.Lang.LangResourceManager.DefaultMessage("Authorization failed.",
                        RalleNo.Lang.Resources.OperationFailed));
                }
                else
                {
                    string token = (string)e.Result;
                    if (token == "")
                    {
                        SocialUI.ShowError(RalleNo.Lang.LangResourceManager.DefaultMessage("Authorization failed.",
                            RalleNo.Lang.Resources.OperationFailed));
                    }
                    else
                    {
                        Session.SessionToken = token;
                    }
                }
            }
            catch (Exception ex)
            {
                SocialUI.ShowError(ex.Message);
            }

            try
            {
                TrySetDone(null, true);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Hides the form and raises Completed only on the first call; e is not used, and handlers
        /// receive null.
        /// </summary>
        void SetDone(EventArgs e)
        {
            if (!done)
            {
                done = true;
                if (Visible) Hide();
                if (Completed != null)
                    Completed(this, null);
            }
        }

        /// <summary>
        /// Wraps SetDone so an exception from a Completed handler is shown when showError is true,
        /// rather than escaping into the browser or worker callback.
        /// </summary>
        void TrySetDone(EventArgs e, bool showError)
        {
            try
            {
                SetDone(e);
            }
            catch (Exception ex)
            {
                if (showError) SocialUI.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The browser is not among the form's controls when no page needed the user.
            if (disposing && Browser != null)
            {
                Browser.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "YouTubeAuthDialog";
        }

        #endregion
    }
}
