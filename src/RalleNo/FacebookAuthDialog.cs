using System;
using System.Windows.Forms;
using RalleNo.Lang;
using ExtendedWebBrowser;

namespace RalleNo
{
    public partial class FacebookAuthDialog : HookForm
    {
        #region Constructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        public FacebookAuthDialog()
        {
            InitializeComponent();

            // Set any text and images that need to be dynamically
            // inserted and fixed:
            this.Text = LangResourceManager.DefaultMessage(
                "Authorize",
                Resources.Authenticate);
            this.Icon = Properties.Resources.SolidWorksIcon;
        }
        #endregion

        #region Completed Event

        /// <summary>
        /// Handlers are added and removed under a lock on the form, while SetDone raises the event
        /// without taking it.
        /// </summary>
        event EventHandler completedEvent;

        public event EventHandler Completed
        {
            add
            {
                lock (this)
                {
                    completedEvent += value;
                }
            }
            remove
            {
                lock (this)
                {
                    completedEvent -= value;
                }
            }
        }
        #endregion

        #region Public Methods
        public void Run()
        {
            // The form stays hidden during the initial redirects and is only shown once the flow
            // needs the user (see ProcessAuth).
            Visible = false;
            Browser = new WebBrowser2();
            Browser.Visible = false;
            Browser.Dock = DockStyle.Fill;
            Browser.Navigating += new WebBrowserNavigatingEventHandler(Navigating);
            Browser.Navigated += new WebBrowserNavigatedEventHandler(Navigated);
            // FacebookAuth must be assigned before Run is called, or this throws.
            Browser.Navigate(FacebookAuth.AuthUrl);

        }
        #endregion

        #region Public Fields

        public FacebookAuthTool FacebookAuth;

        public WebBrowser2 Browser;

        #endregion

        private bool done;

        #region Event Handling

        /**
         * Processes a navigation in the embedded browser and looks
         * for the navigation that indicates that the flow has been
         * completed.
         */
        bool ProcessAuth(Uri url, bool popup)
        {
            // Returns true once a final result (Success or Error) is known; after that, every
            // later navigation is cancelled or ignored.
            FacebookAuthStatus status = FacebookAuthStatus.None;
            try
            {
                // After completion, status stays None, so no further URLs are processed and
                // SetDone is not raised again.
                if (!done)
                {
                    status = FacebookAuth.ProcessResult(url);
                    if (status == FacebookAuthStatus.None)
                    {
                        // Only a completed navigation that is not the result page shows the
                        // browser, because it means a login page is waiting for the user.
                        if (popup)
                        {
                            // This is valid! Let's show the browser instead
                            if (!Controls.Contains(Browser))
                            {
                                if (!Browser.Visible)
                                    Browser.Visible = true;
                                // Browser is added once; Contains stops the controls being cleared
                                // and the form resized on every later page.
                                Size = new System.Drawing.Size(600, 500);
                                Controls.Clear();
                                Controls.Add(Browser);
                                
                            }
                            if (!this.Visible)
                            {
                                this.Visible = true;
                                Show();

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while processing or showing the browser ends the flow as an Error
                // rather than leaving it half open.
                SocialUI.ShowError(ex.Message);
                status = FacebookAuthStatus.Error;
            }

            try
            {
                // Completion errors are swallowed here because the status has already been
                // decided.
                if (status != FacebookAuthStatus.None)
                    TrySetDone(null, true);
            }
            catch
            {
            }

            return (status != FacebookAuthStatus.None);
        }


        private void Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            // Just in case we should wish to prevent any further interaction
            if (IsDisposed) return;

            // Cancelling the navigation to the result page keeps the browser from loading the
            // redirect target once the token is captured.
            if (ProcessAuth(e.Url, false))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// This event is received when navigation completes in the browser
        /// </summary>
        private void Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            // Just in case we should wish to prevent any further interaction
            if (IsDisposed) return;

            ProcessAuth(e.Url, true);
        }

        void StopNav(object sender, WebBrowserNavigatingEventArgs e)
        {
            // We have to prevent any navigation at this point,
            // as it might cause deadlocks in the browser or other
            // very ugly issues
            e.Cancel = true;
        }
        
        void NavDone(object sender, WebBrowserNavigatedEventArgs e)
        {
        }

        /// <summary>
        /// The done flag makes this run at most once, and a disposed form never raises Completed.
        /// The event gets null args.
        /// </summary>
        void SetDone(EventArgs e)
        {
            if (!done && !IsDisposed)
            {
                done = true;
                if (this.Visible)
                    this.Hide();
                if (completedEvent != null)
                    completedEvent(this, null);
            }
        }

        void TrySetDone(EventArgs e, bool showError)
        {
            try
            {
                SetDone(e);
            }
            catch (Exception ex)
            {
                if (showError)
                    SocialUI.ShowError(ex.Message);
            }
        }
        #endregion
    }
}
