/*
 * Implements the wizard panel that uploads a video to YouTube: it collects a title and
 * description, authorizes through YouTubeAuthDialog when its session has no valid token, and
 * uploads on a background worker. Start either shows the options at once or waits for the dialog,
 * whose Completed, FormClosing and FormClosed events all lead to AuthDone. AuthDone enables
 * posting only if the session became authorized and otherwise dismisses the panel. Send copies the
 * text into a PostState, which PostWork fills with the watch URL or an error, and PostWorkDone
 * shows the outcome.
 */
namespace RalleNo
{
    using RalleNo.Lang;
    using System;
    using System.IO;
    using System.Linq;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Text.RegularExpressions;
    using Google.GData.Client;
    using Google.GData.Extensions;
    using Google.GData.Extensions.MediaRss;
    using Google.YouTube;

    public class YouTubeVideoPanel : PostWiz
    {
        private VideoContent videoPost;
        private YouTubeSession session;
        private YouTubeAuthDialog authDlg;
        private ThreadBackgroundWorker postWorker;
        private string titleString;
        private string descrString;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox Description;
        private System.Windows.Forms.TextBox Title;
        private System.Windows.Forms.Label label2;

        /// <summary>
        /// Setting a video shows its thumbnail and copies its title into the Title box, leaving the
        /// existing values when either is missing; the upload later reads the video's File.
        /// </summary>
        public VideoContent VideoPost
        {
            get { return videoPost; }
            set
            {
                videoPost = value;
                if (videoPost != null)
                {
                    if (videoPost.Thumbnail != null)
                    {
                        PhotoBox.Image = videoPost.Thumbnail;
                    }
                    if (!String.IsNullOrEmpty(videoPost.Title))
                    {
                        Title.Text = videoPost.Title;
                    }
                }
            }
        }

        public YouTubeAuthDialog AuthDialog
        {
            get { return authDlg; }
            set { authDlg = value; }
        }

        public YouTubeVideoPanel()
        {
            InitializeComponent();
            formHeader1.TitleText = Resources.PostToYoutube;
            label1.Text = Resources.Description;
            label2.Text = Resources.Title;
            CancelBtn.Click += new EventHandler(CancelBtn_Click);
            PostBtn.Click += new EventHandler(PostBtn_Click);

            // The panel uses its own new session, so its token is not shared with
            // YouTubeUtil.SocialSession.
            session = YouTubeUtil.CreateSocialSession();
        }

        /// <summary>
        /// Without a valid token the Post button stays disabled and the auth step is shown while
        /// the dialog runs; otherwise the options appear directly.
        /// </summary>
        public void Start()
        {
            if (!session.Authorized)
            {
                PostBtn.Enabled = false;
                ShowAuth();
                Show();
                ShowForm();
                Authorize();
            }
            else
            {
                ShowOptions();
                PostBtn.Enabled = true;
                Show();
                ShowForm();
            }
        }

        /// <summary>
        /// Disposes the auth dialog and passes any upload worker to
        /// SocialUtil.AbortBackgroundWorker; each step swallows exceptions so the remaining cleanup
        /// still runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    try { components.Dispose(); }
                    catch { }
                    components = null;
                }
                if (authDlg != null)
                {
                    if (!authDlg.IsDisposed)
                    {
                        try { authDlg.Dispose(); }
                        catch { }
                    }
                    authDlg = null;
                }
                if (postWorker != null)
                {
                    try { SocialUtil.AbortBackgroundWorker(postWorker); }
                    catch { }
                    postWorker = null;
                }
            }
            base.Dispose(disposing);
        }

        #region Authorize

        void Authorize()
        {
            authDlg = new YouTubeAuthDialog();
            authDlg.Session = session;
            authDlg.Completed += AuthCompleted;
            authDlg.FormClosing += AuthClosing;
            authDlg.FormClosed += AuthClosed;
            authDlg.Run();
        }

        /// <summary>
        /// Whichever of the three dialog events comes first runs this; removing all three handlers
        /// keeps the others from calling it again.
        /// </summary>
        void AuthDone()
        {
            if (IsDisposed) return;

            authDlg.Completed -= AuthCompleted;
            authDlg.FormClosing -= AuthClosing;
            authDlg.FormClosed -= AuthClosed;

            // Closing the dialog before finishing leaves the session unauthorized, which dismisses
            // the panel.
            if (session.Authorized)
            {
                ShowOptions();
                PostBtn.Enabled = true;
                BringToFront();
                Focus();
            }
            else Dismiss();
        }

        void AuthCompleted(object sender, EventArgs e)
        {
            AuthDone();
        }

        void AuthClosing(object sender, FormClosingEventArgs e)
        {
            AuthDone();
        }

        void AuthClosed(object sender, FormClosedEventArgs e)
        {
            AuthDone();
        }

        #endregion

        #region Send

        /// <summary>
        /// Reads the text boxes on the UI thread into a PostState, so the worker never touches
        /// controls; an empty or blank title falls back to the default video title resource.
        /// </summary>
        void Send()
        {
            try
            {
                titleString = Title.Text.Trim();
                if (titleString == "") titleString = Resources.MySolidWorksVideo;
                descrString = Description.Text.Trim();

                ShowPosting();

                postWorker = new ThreadBackgroundWorker();
                postWorker.DoWork += PostWork;
                postWorker.RunWorkerCompleted += PostWorkDone;

                PostState state = new PostState();
                state.Post = videoPost;
                state.Title = titleString;
                state.Description = descrString;

                postWorker.RunWorkerAsync(state);
            }
            catch (Exception ex)
            {
                SocialUI.ShowError(ex.Message);
            }
        }

        void ShowPosting()
        {
            PostBtn.Visible = false;
            statusLbl.Text = Resources.Posting;
            ShowStatus();
        }

        /// <summary>
        /// Exceptions are caught into state.Error, and the finally block always sets the state as
        /// the result for PostWorkDone to read.
        /// </summary>
        void PostWork(object sender, DoWorkEventArgs e)
        {
            PostState state = null;
            try
            {
                state = (PostState)e.Argument;
                PostVideo(state);
            }
            catch (Exception ex)
            {
                if (state != null) state.Error = ex;
            }
            finally
            {
                e.Result = state;
            }
        }

        void PostWorkDone(object sender, RunWorkerCompletedEventArgs e)
        {
            if (IsDisposed) return;

            PostState state = (PostState)e.Result;
            if (e.Error != null || state.Error != null)
            {
                statusLbl.Text = Resources.Error;
                progBar.Style = ProgressBarStyle.Blocks;
                // When both are set, the worker-level error is the one shown.
                Exception ex = e.Error == null ? state.Error : e.Error;
                SocialUI.ShowError(ex.Message);
            }
            else
            {
                statusLbl.Text = Resources.Posted;
                progBar.Style = ProgressBarStyle.Blocks;
                // Setting Maximum and Value to 1 shows a full block-style bar.
                progBar.Value = progBar.Maximum = 1;
                Label linkLbl = new Label();
                linkLbl.Text = SocialUI.Colonize(Resources.Link).Trim() + " ";
                linkLbl.AutoSize = true;
                infoPanel.Controls.Add(linkLbl);
                LinkLabel urlLbl = new LinkLabel();
                string url = state.Url;
                urlLbl.Text = url;
                urlLbl.AutoSize = true;
                // Places the link 3 pixels left of the label's right edge, on the same row.
                urlLbl.Location = new Point(linkLbl.Right - 3, linkLbl.Top);
                // The lambda captures the local url, so each link opens the address from its own
                // upload.
                urlLbl.Click += (s, a) =>
                {
                    SocialUtil.OpenBrowser(url);
                };
                infoPanel.Controls.Add(urlLbl);
            }
            CancelBtn.Text = Resources.Done;
        }

        /// <summary>
        /// Carries the input to the worker and the result back; Url is set on success and Error on
        /// failure.
        /// </summary>
        class PostState
        {
            public VideoContent Post;
            public string Title;
            public string Description;
            public Exception Error;
            public string Url;
        }

        /// <summary>
        /// Uploads state.Post.File as a public video in the Tech category, authenticated with the
        /// session token, then stores the watch page URL in state.
        /// </summary>
        void PostVideo(PostState state)
        {
            // Create new video object
            var vid = new Google.YouTube.Video();
            vid.Title = state.Title;
            vid.Description = state.Description;
            vid.YouTubeEntry.Private = false;
            vid.Tags.Add(new MediaCategory("Tech", "http://gdata.youtube.com/schemas/2007/categories.cat"));
            // The file is always sent with the video/avi content type.
            vid.YouTubeEntry.MediaSource = new MediaFileSource(state.Post.File, "video/avi");
            var settings = new YouTubeRequestSettings(
                session.AppName, session.DevKey, session.SessionToken);
            var request = new YouTubeRequest(settings);
            ((GDataRequestFactory)request.Service.RequestFactory).Timeout = 12*60*60*1000;
            // Upload blocks until the transfer finishes, within the 12-hour timeout of
            // 12*60*60*1000 milliseconds set on the request factory.
            var newVid = request.Upload(vid);
            // The separator is kept: a query of ?v=abc&feature=xyz becomes ?v=abc&.
            string watchPage = newVid.WatchPage.ToString();
            // strip "&feature= ..." from link as it's meaningless
            state.Url = Regex.Replace(watchPage, @"([\&\?])feature=[^\&\#]*", "$1", RegexOptions.IgnoreCase);
        }

        void PostBtn_Click(object sender, EventArgs e)
        {
            Send();
        }

        /// <summary>
        /// After a post the Cancel button reads Done, and both labels dismiss the panel.
        /// </summary>
        void CancelBtn_Click(object sender, EventArgs e)
        {
            Dismiss();
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Title and Description are placed in optionsPanel; the other panels come from PostWiz and
        /// are only sized here.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.Description = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.Title = new System.Windows.Forms.TextBox();
            this.midPanel.SuspendLayout();
            this.panel2.SuspendLayout();
            this.bodyPanel.SuspendLayout();
            this.optionsPanel.SuspendLayout();
            this.statusPanel.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // formHeader1
            // 
            this.formHeader1.TitleText = "Post to YouTube";
            // 
            // btnPanel
            // 
            this.btnPanel.Location = new System.Drawing.Point(0, 343);
            // 
            // midPanel
            // 
            this.midPanel.Size = new System.Drawing.Size(509, 310);
            // 
            // panel2
            // 
            this.panel2.Size = new System.Drawing.Size(421, 309);
            // 
            // bodyPanel
            // 
            this.bodyPanel.Location = new System.Drawing.Point(15, 185);
            this.bodyPanel.Size = new System.Drawing.Size(391, 109);
            // 
            // optionsPanel
            // 
            this.optionsPanel.Controls.Add(this.Title);
            this.optionsPanel.Controls.Add(this.label2);
            this.optionsPanel.Controls.Add(this.Description);
            this.optionsPanel.Controls.Add(this.label1);
            this.optionsPanel.Size = new System.Drawing.Size(391, 109);
            // 
            // statusPanel
            // 
            this.statusPanel.Size = new System.Drawing.Size(391, 109);
            // 
            // PhotoBox
            // 
            this.PhotoBox.Size = new System.Drawing.Size(391, 160);
            // 
            // panel1
            // 
            this.panel1.Size = new System.Drawing.Size(88, 309);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = RalleNo.Properties.Resources.YouTube64;
            // 
            // borderPanel
            // 
            this.borderPanel.Location = new System.Drawing.Point(0, 309);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(-1, 47);
            this.label1.Margin = new System.Windows.Forms.Padding(0, 10, 0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(63, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Description:";
            // 
            // Description
            // 
            this.Description.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Description.Location = new System.Drawing.Point(0, 64);
            this.Description.Margin = new System.Windows.Forms.Padding(0, 4, 0, 0);
            this.Description.Multiline = true;
            this.Description.Name = "Description";
            this.Description.Size = new System.Drawing.Size(391, 45);
            this.Description.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(-1, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(30, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Title:";
            // 
            // Title
            // 
            this.Title.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Title.Location = new System.Drawing.Point(0, 17);
            this.Title.Margin = new System.Windows.Forms.Padding(0, 4, 0, 0);
            this.Title.Name = "Title";
            this.Title.Size = new System.Drawing.Size(391, 20);
            this.Title.TabIndex = 3;
            // 
            // YouTubeVideoPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "YouTubeVideoPanel";
            this.Size = new System.Drawing.Size(509, 386);
            this.midPanel.ResumeLayout(false);
            this.midPanel.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.bodyPanel.ResumeLayout(false);
            this.optionsPanel.ResumeLayout(false);
            this.optionsPanel.PerformLayout();
            this.statusPanel.ResumeLayout(false);
            this.statusPanel.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
