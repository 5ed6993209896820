/*
 * Builds a wizard panel that posts a local video to Facebook through the Graph API, plus a
 * controller that opens the form holding it. Start disables posting and runs the auth dialog.
 * AuthDone then either shows the options or dismisses the panel. Send copies the trimmed title,
 * description and check box choices into a PostState and hands it to a background worker. On that
 * worker, PostVideo uploads the file as a multipart form. FanPost then keeps polling until the
 * video's metadata can be read and shared to a page feed. PostWorkDone runs afterwards, reads the
 * same PostState and shows either the error or a link to the video.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace RalleNo
{
    public class FacebookVideoPanel : PostWiz
    {
        /// <summary>
        /// Carries the inputs to the worker and brings back its results (VideoId, Url, Error), so
        /// the worker never reads form controls itself.
        /// </summary>
        private class PostState
        {
            public VideoContent Post;
            public string Title;
            public string Description;
            public bool PostToWall;
            public bool PostToSW;
            public FacebookUtil.PostDialogVisibility Visibility;
            public FacebookAuthTool Auth;
            /// <summary>
            /// Set by PostVideo from the upload reply and used to build Url and the metadata
            /// request.
            /// </summary>
            public string VideoId;
            public Exception Error;
            public string Url;
        }

        /// <summary>
        /// Backing field for VideoPost; Send hands this same object to the worker without copying
        /// it.
        /// </summary>
        private VideoContent videoPost;
        private FacebookAuthTool fbAuth;
        private FacebookAuthDialog authDlg;
        private ThreadBackgroundWorker postWorker;
        public FacebookAuthTool Auth;
        private string titleString;
        private string descrString;

        #region Designer

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label4;
        /// <summary>
        /// InitializeComponent leaves this box checked and disabled. When it is unchecked,
        /// PostVideo adds no_story to the upload.
        /// </summary>
        private System.Windows.Forms.CheckBox myWallCheckBox;
        private System.Windows.Forms.CheckBox swPageCheckBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        public TextBox Title;
        public TextBox Description;
        private FlowLayoutPanel flowLayoutPanel1;

        #endregion

        #region Public Members

        /// <summary>
        /// Gets/sets the video
        /// </summary>
        public VideoContent VideoPost
        {
            get { return videoPost; }
            // Changes only the parts the video supplies: a null thumbnail leaves the preview as it
            // is, and an empty title keeps any text already typed.
            set
            {
                videoPost = value;
                if (videoPost != null)
                {
                    if (videoPost.Thumbnail != null)
                    {
                        PhotoBox.Image = videoPost.Thumbnail;
                    }
                    if (!string.IsNullOrEmpty(videoPost.Title))
                    {
                        Title.Text = videoPost.Title;
                    }
                }
            }
        }

        /// <summary>
        /// Is called to start the wizard
        /// </summary>
        public void Start()
        {
            // The Post button stays disabled until AuthDone sees an authorized token, so Send
            // cannot run without an access token.
            PostBtn.Enabled = false;
            ShowAuth();
            Show();
            ShowForm();
            Authorize();
        }

        /// <summary>
        /// Disposes the control
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Exceptions from each teardown step are swallowed, so one failure does not stop the
            // rest or keep base.Dispose from running.
            if (disposing)
            {
                if (components != null)
                {
                    try
                    {
                        components.Dispose();
                    }
                    catch { }
                    components = null;
                }
                if (authDlg != null)
                {
                    if (!authDlg.IsDisposed)
                    {
                        try
                        {
                            authDlg.Dispose();
                        }
                        catch { }
                    }
                    authDlg = null;
                }
                if (postWorker != null)
                {
                    try
                    {
                        // Stops an upload or polling loop that is still running when the panel
                        // goes away.
                        SocialUtil.AbortBackgroundWorker(postWorker);
                    }
                    catch { }
                    postWorker = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates a new control
        /// </summary>
        public FacebookVideoPanel()
        {
            InitializeComponent();
            formHeader1.TitleText = Lang.Resources.PostToFacebook;
            myWallCheckBox.Text = Lang.Resources.MyWall;
            swPageCheckBox.Text = Lang.Resources.TheSolidWorksPage;
            label2.Text = Lang.Resources.PostTo;
            label1.Text = Lang.Resources.Description;
            label4.Text = Lang.Resources.Title;
            CancelBtn.Click += CancelBtn_Click;
            PostBtn.Click += PostBtn_Click;
        }

        #endregion

        #region Auth

        private void Authorize()
        {
            // A new dialog is made on each call, but an existing fbAuth is reused, so an earlier
            // token and AppId carry over.
            authDlg = new FacebookAuthDialog();
            if (fbAuth == null)
            {
                fbAuth = new FacebookAuthTool();
                fbAuth.AppId = FacebookUtil.SwsAppId;
            }
            authDlg.FacebookAuth = fbAuth;
            authDlg.Completed += AuthCompleted;
            authDlg.FormClosing += AuthClosing;
            authDlg.FormClosed += AuthClosed;
            authDlg.Run();
        }

        /// <summary>
        /// Closing the dialog can raise Completed, FormClosing and FormClosed in turn. The first
        /// call unhooks all three, so the later events no longer reach this method.
        /// </summary>
        private void AuthDone()
        {
            // The panel may already be disposed when the dialog closes. In that case the controls
            // must not be touched.
            if (IsDisposed)
            {
                return;
            }
            authDlg.Completed -= AuthCompleted;
            authDlg.FormClosing -= AuthClosing;
            authDlg.FormClosed -= AuthClosed;
            if (authDlg.FacebookAuth.Authorized)
            {
                ShowOptions();
                PostBtn.Enabled = true;
            }
            else
            {
                // Cancelling or failing the login closes the whole wizard instead of leaving a
                // panel that cannot post.
                Dismiss();
            }
        }

        private void AuthCompleted(object sender, EventArgs e)
        {
            AuthDone();
        }

        private void AuthClosing(object sender, FormClosingEventArgs e)
        {
            AuthDone();
        }

        private void AuthClosed(object sender, FormClosedEventArgs e)
        {
            AuthDone();
        }

        #endregion

        #region Post

        private void Send()
        {
            try
            {
                // With neither target chosen, nothing is uploaded and the options stay on screen
                // for another try.
                if (!myWallCheckBox.Checked && !swPageCheckBox.Checked)
                {
                    SocialUI.ShowError(Lang.Resources.PostLocationRequired);
                    return;
                }
                titleString = Title.Text.Trim();
                descrString = Description.Text.Trim();
                ShowPosting();
                postWorker = new ThreadBackgroundWorker();
                postWorker.DoWork += PostWork;
                postWorker.RunWorkerCompleted += PostWorkDone;
                // All UI values are read here, on the UI thread, before the worker starts.
                // Visibility is always set to Public.
                PostState state = new PostState();
                state.Post = videoPost;
                state.Title = titleString;
                state.Description = descrString;
                state.PostToWall = myWallCheckBox.Checked;
                state.PostToSW = swPageCheckBox.Checked;
                state.Visibility = FacebookUtil.PostDialogVisibility.Public;
                state.Auth = fbAuth;
                postWorker.RunWorkerAsync(state);
            }
            catch (Exception ex)
            {
                SocialUI.ShowError(ex.Message);
            }
        }

        private void ShowPosting()
        {
            statusLbl.Text = Lang.Resources.Posting;
            PostBtn.Visible = false;
            ShowStatus();
        }

        /// <summary>
        /// Any exception is stored on the state rather than thrown, and the state is always
        /// returned as the result. PostWorkDone can then read it whether the upload succeeded or
        /// failed.
        /// </summary>
        private void PostWork(object sender, DoWorkEventArgs e)
        {
            PostState state = null;
            try
            {
                state = (PostState)e.Argument;
                PostVideo(state);
            }
            catch (Exception ex)
            {
                if (state != null)
                {
                    state.Error = ex;
                }
            }
            finally
            {
                e.Result = state;
            }
        }

        private void PostWorkDone(object sender, RunWorkerCompletedEventArgs e)
        {
            // The worker can finish after the panel is closed. Touching disposed controls here
            // would throw.
            if (IsDisposed)
            {
                return;
            }
            PostState state = (PostState)e.Result;
            if (e.Error != null || state.Error != null)
            {
                statusLbl.Text = Lang.Resources.Error;
                progBar.Style = ProgressBarStyle.Blocks;
                // An error raised by the worker itself takes priority over one recorded in the
                // state.
                Exception ex = (e.Error == null) ? state.Error : e.Error;
                SocialUI.ShowError(ex.Message);
            }
            else
            {
                statusLbl.Text = Lang.Resources.Posted;
                progBar.Style = ProgressBarStyle.Blocks;
                // Setting Maximum to 1 and then Value to 1 shows a full bar once the marquee style
                // is switched off.
                progBar.Value = progBar.Maximum = 1;
                Label linkLbl = new Label();
                linkLbl.Text = SocialUI.Colonize(Lang.Resources.Link).Trim() + " ";
                linkLbl.AutoSize = true;
                infoPanel.Controls.Add(linkLbl);
                LinkLabel link = new LinkLabel();
                // Copied to a local so the click handler opens this exact address.
                string url = state.Url;
                link.Text = url;
                link.AutoSize = true;
                // Places the link just right of the "Link:" label, overlapping it by 3 pixels to
                // close the label's padding gap.
                link.Location = new Point(linkLbl.Right - 3, linkLbl.Top);
                link.Click += (object s, EventArgs a) => { SocialUtil.OpenBrowser(url); };
                infoPanel.Controls.Add(link);
            }
            CancelBtn.Text = Lang.Resources.Done;
        }

        /// <summary>
        /// Runs on the worker thread. It uploads the video to the caller's own video list using the
        /// token in the query string, then either fills in VideoId and Url or throws.
        /// </summary>
        private void PostVideo(PostState state)
        {
            state.VideoId = null;
            NameValueCollection postParts = new NameValueCollection();
            postParts.Add("access_token", state.Auth.AccessToken);
            string url = WebUtil.MakeUrl("https://graph-video.facebook.com/me/videos", postParts);
            FormUploader multi = new FormUploader();
            // An empty title is replaced by a localized default, because the title part is always
            // sent. An empty description is left out.
            string title = state.Title.Trim();
            if (title == "")
            {
                title = Lang.Resources.MySolidWorksVideo;
            }
            multi.Parts.Add(new StringMimePart("title", title));
            string description = state.Description.Trim();
            if (description != "")
            {
                multi.Parts.Add(new StringMimePart("description", description));
            }
            if (!state.PostToWall)
            {
                multi.Parts.Add(new StringMimePart("no_story", "1"));
            }
            // Always labels the file as video/avi, whatever its real format. The upload name comes
            // from the content's FileName.
            FileMimePart part = new FileMimePart("file", state.Post.File, "video/avi");
            part.FileName = state.Post.FileName;
            multi.Parts.Add(part);
            HttpWebRequest req = SocialUtil.CreateHttpWebRequest(url);
            // 12 × 60 × 60 × 1000 = 43,200,000 ms, a 12-hour limit for large uploads.
            req.Timeout = 12 * 60 * 60 * 1000;
            HttpWebResponse res = multi.Upload(req);
            if (res != null)
            {
                Dictionary<string, object> dict = WebUtil.ReadJson(res);
                // A null response, a reply that is not a JSON object, or one with no usable id all
                // leave VideoId null, and the check below turns that into an error.
                if (dict != null && dict.ContainsKey("id") && dict["id"] != null)
                {
                    state.VideoId = dict["id"].ToString().Trim();
                }
            }
            if (state.VideoId == null || state.VideoId == "")
            {
                throw new Exception(Lang.Resources.MissingVideoId);
            }
            // The id is URL-encoded before it is joined onto the base, so unusual characters
            // cannot break the link.
            state.Url = "https://www.facebook.com/" + HttpUtility.UrlEncode(state.VideoId);
            if (state.PostToSW)
            {
                FanPost(state);
            }
        }

        /// <summary>
        /// Retries TryFanPost every 15 seconds. The clock is checked only after a failed try, so a
        /// try that starts before 15 minutes can still succeed, and failure is reported after the
        /// first failed try past 15 minutes.
        /// </summary>
        private void FanPost(PostState state)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            while (true)
            {
                if (TryFanPost(state))
                {
                    break;
                }
                if (sw.Elapsed.TotalMinutes > 15)
                {
                    throw new Exception(Lang.Resources.FacebookVideoTimeout);
                }
                // Blocks only the worker thread; the UI keeps responding during the wait.
                System.Threading.Thread.Sleep(15 * 1000);
            }
            sw.Stop();
        }

        /// <summary>
        /// Returns false while the video's metadata cannot be read yet. Once it can be read, it
        /// shares the video to the page feed and returns true, or throws on bad metadata or a
        /// failed post.
        /// </summary>
        private bool TryFanPost(PostState state)
        {
            // Check if video is ready
            NameValueCollection postParts = new NameValueCollection();
            postParts.Add("access_token", state.Auth.AccessToken);
            string url = WebUtil.MakeUrl("https://graph.facebook.com/" + state.VideoId, postParts);
            HttpWebRequest req = SocialUtil.CreateHttpWebRequest(url);
            string msg = WebUtil.ResponseText(req);
            if (msg == null)
            {
                return false;
            }
            msg = msg.Trim();
            // An empty body, false or 0 all count as not ready.
            if (msg == "false" || msg == "0" || msg == "")
            {
                return false;
            }

            // Parse the video's metadata to choose a source and a picture
            JavaScriptSerializer jss = new JavaScriptSerializer();
            Dictionary<string, object> data = jss.Deserialize<Dictionary<string, object>>(msg);
            string picture = null;
            if (data.ContainsKey("picture"))
            {
                picture = data["picture"].ToString().Trim();
            }
            // Fallback player address, used when embed_html is missing or has no embed src.
            string source = "http://www.facebook.com/v/" + state.VideoId;
            if (data.ContainsKey("embed_html"))
            {
                string embed = data["embed_html"].ToString().Trim();
                Match match = Regex.Match(embed, "embed\\s+src\\s*=\\s*\"?([^\\s\"]*)", RegexOptions.IgnoreCase);
                if (match.Success)
                {
                    source = match.Groups[1].Value;
                }
            }
            if (data.ContainsKey("format"))
            {
                ArrayList formats = data["format"] as ArrayList;
                if (formats != null)
                {
                    int maxHeight = 0;
                    foreach (object obj in formats)
                    {
                        Dictionary<string, object> format = obj as Dictionary<string, object>;
                        if (format != null && format.ContainsKey("height"))
                        {
                            int height = 0;
                            if (int.TryParse(format["height"].ToString().Trim(), out height))
                            {
                                // Keeps the picture of the tallest format that has a non-empty
                                // picture. For heights 130 then 480, both with pictures, the 480
                                // one wins. A taller format with no picture still raises
                                // maxHeight, so shorter formats after it cannot replace the
                                // picture.
                                if (height > maxHeight)
                                {
                                    if (format.ContainsKey("picture"))
                                    {
                                        string pic = format["picture"].ToString().Trim();
                                        if (pic.Length > 0)
                                        {
                                            picture = pic;
                                        }
                                    }
                                    maxHeight = height;
                                }
                            }
                        }
                    }
                }
            }

            // Throws when neither the top-level picture nor any format gave one. FanPost passes
            // the exception on, and PostWork records it.
            if (source == null || picture == null)
            {
                throw new Exception(Lang.Resources.FacebookVideoInfoFailed);
            }

            // Share the video on the page's feed
            postParts = new NameValueCollection();
            postParts["access_token"] = state.Auth.AccessToken;
            postParts["source"] = source;
            postParts["picture"] = picture;
            // The caption falls back from the title to the description, then to the localized
            // default video name.
            string caption = state.Title.Trim();
            if (caption == "")
            {
                caption = state.Description.Trim();
                if (caption == "")
                {
                    caption = Lang.Resources.MySolidWorksVideo;
                }
            }
            if (caption != "")
            {
                postParts["caption"] = caption;
            }

            // Posts to the fixed page id in FacebookUtil, not to the user's own feed.
            url = "https://graph.facebook.com/" + FacebookUtil.SolidWorksPage + "/feed";
            req = SocialUtil.CreateHttpWebRequest(url);
            WebUtil.PostForm(req, postParts);
            using (HttpWebResponse res = (HttpWebResponse)req.GetResponse())
            {
                Dictionary<string, object> dict = WebUtil.ReadJson(res);
                if (dict["id"] != null)
                {
                    string id = dict["id"].ToString().Trim();
                }
            }
            return true;
        }

        #endregion

        #region Events

        void PostBtn_Click(object sender, EventArgs e)
        {
            Send();
        }

        private void CancelBtn_Click(object sender, EventArgs e)
        {
            Dismiss();
        }

        #endregion

        /// <summary>
        /// Designer layout: Title, Description, the "Post To" label and a flow panel holding both
        /// check boxes are stacked in optionsPanel. Both boxes start checked, and the wall box
        /// starts disabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.myWallCheckBox = new System.Windows.Forms.CheckBox();
            this.swPageCheckBox = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.Description = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.Title = new System.Windows.Forms.TextBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.midPanel.SuspendLayout();
            this.panel2.SuspendLayout();
            this.bodyPanel.SuspendLayout();
            this.optionsPanel.SuspendLayout();
            this.statusPanel.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // formHeader1
            // 
            this.formHeader1.TitleText = "Post to Facebook";
            // 
            // btnPanel
            // 
            this.btnPanel.Location = new System.Drawing.Point(0, 389);
            // 
            // midPanel
            // 
            this.midPanel.Size = new System.Drawing.Size(509, 356);
            // 
            // panel2
            // 
            this.panel2.Size = new System.Drawing.Size(421, 355);
            // 
            // bodyPanel
            // 
            this.bodyPanel.Location = new System.Drawing.Point(15, 185);
            this.bodyPanel.Size = new System.Drawing.Size(391, 155);
            // 
            // optionsPanel
            // 
            this.optionsPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.optionsPanel.Controls.Add(this.flowLayoutPanel1);
            this.optionsPanel.Controls.Add(this.Title);
            this.optionsPanel.Controls.Add(this.label4);
            this.optionsPanel.Controls.Add(this.label2);
            this.optionsPanel.Controls.Add(this.Description);
            this.optionsPanel.Controls.Add(this.label1);
            this.optionsPanel.Size = new System.Drawing.Size(391, 155);
            // 
            // PhotoBox
            // 
            this.PhotoBox.Size = new System.Drawing.Size(391, 160);
            // 
            // panel1
            // 
            this.panel1.Size = new System.Drawing.Size(88, 355);
            // 
            // borderPanel
            // 
            this.borderPanel.Location = new System.Drawing.Point(0, 355);
            // 
            // myWallCheckBox
            // 
            this.myWallCheckBox.AutoSize = true;
            this.myWallCheckBox.Checked = true;
            this.myWallCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.myWallCheckBox.Enabled = false;
            this.myWallCheckBox.Location = new System.Drawing.Point(0, 0);
            this.myWallCheckBox.Margin = new System.Windows.Forms.Padding(0);
            this.myWallCheckBox.Name = "myWallCheckBox";
            this.myWallCheckBox.Size = new System.Drawing.Size(64, 17);
            this.myWallCheckBox.TabIndex = 12;
            this.myWallCheckBox.Text = global::RalleNo.Lang.Resources.MyWall;
            this.myWallCheckBox.UseVisualStyleBackColor = true;
            // 
            // swPageCheckBox
            // 
            this.swPageCheckBox.AutoSize = true;
            this.swPageCheckBox.Checked = true;
            this.swPageCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.swPageCheckBox.Location = new System.Drawing.Point(67, 0);
            this.swPageCheckBox.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.swPageCheckBox.Name = "swPageCheckBox";
            this.swPageCheckBox.Size = new System.Drawing.Size(130, 17);
            this.swPageCheckBox.TabIndex = 13;
            this.swPageCheckBox.Text = global::RalleNo.Lang.Resources.TheSolidWorksPage;
            this.swPageCheckBox.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(-2, 119);
            this.label2.Margin = new System.Windows.Forms.Padding(0, 10, 0, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(47, 13);
            this.label2.TabIndex = 11;
            this.label2.Text = "Post To:";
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
            this.Description.TabIndex = 10;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(-2, 47);
            this.label1.Margin = new System.Windows.Forms.Padding(0, 10, 0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(63, 13);
            this.label1.TabIndex = 9;
            this.label1.Text = "Description:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(-2, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(30, 13);
            this.label4.TabIndex = 7;
            this.label4.Text = "Title:";
            // 
            // Title
            // 
            this.Title.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Title.Location = new System.Drawing.Point(0, 17);
            this.Title.Margin = new System.Windows.Forms.Padding(0, 4, 0, 0);
            this.Title.Name = "Title";
            this.Title.Size = new System.Drawing.Size(391, 20);
            this.Title.TabIndex = 8;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this.myWallCheckBox);
            this.flowLayoutPanel1.Controls.Add(this.swPageCheckBox);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 138);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0, 6, 0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(197, 17);
            this.flowLayoutPanel1.TabIndex = 14;
            // 
            // FacebookVideoPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "FacebookVideoPanel";
            this.Size = new System.Drawing.Size(509, 432);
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
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }

    /// <summary>
    /// Drives one posting session. It owns the video content, creates the form, loads the content
    /// into its panel and starts the wizard.
    /// </summary>
    public class FacebookVideoPoster : PostController
    {
        private VideoContent post;
        private FacebookVideoForm postForm;

        public FacebookVideoPoster(VideoContent post)
        {
            this.post = post;
        }

        /// <summary>
        /// VideoPost is set before Panel.Start so the thumbnail and title show while the user logs
        /// in.
        /// </summary>
        protected override void Start()
        {
            postForm = new FacebookVideoForm();
            postForm.Panel.VideoPost = post;
            postForm.FormClosing += PostClosing;
            postForm.FormClosed += PostClosed;
            postForm.Panel.Start();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (postForm != null)
                {
                    if (!postForm.IsDisposed)
                    {
                        try
                        {
                            postForm.Dispose();
                        }
                        catch { }
                    }
                    postForm = null;
                }
                // Frees the video content if the form was never closed, for example when the
                // controller is disposed first.
                if (post != null)
                {
                    try
                    {
                        post.Dispose();
                    }
                    catch { }
                    post = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Reports completion as soon as closing begins. PostClosed reports it again after the form
        /// has closed.
        /// </summary>
        void PostClosing(object sender, FormClosingEventArgs e)
        {
            SetDone(null);
        }

        /// <summary>
        /// The content is released when the form closes and then set to null, so Dispose does not
        /// free it a second time.
        /// </summary>
        void PostClosed(object sender, FormClosedEventArgs e)
        {
            SetDone(null);
            if (post != null)
            {
                try
                {
                    post.Dispose();
                }
                catch { }
                post = null;
            }
        }
    }
}
