using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Web;
using System.Windows.Forms;

namespace RalleNo
{
    /// <summary>
    /// Posts a picture with its caption to the user's Facebook photos: signs in, shows the
    /// options, uploads on a worker thread, then shows the link. The panel owns the photo and
    /// disposes it with itself.
    /// </summary>
    public class FacebookPhotoPanel : PostWiz
    {
        /// <summary>
        /// Carries the inputs to the worker and the results back. The worker sets Error and Url on
        /// its own thread and touches no controls.
        /// </summary>
        private class PostState
        {
            public PhotoContent Post;
            public string Caption;
            public FacebookAuthTool Auth;
            public Exception Error;
            public string Url;
        }

        private PhotoContent photoPost;
        private FacebookAuthTool fbAuth;
        private FacebookAuthDialog authDlg;
        private ThreadBackgroundWorker postWorker;
        private Label captionLbl;
        public MultiLineTextBox Caption;

        public FacebookPhotoPanel()
        {
            captionLbl = new Label();
            captionLbl.AutoSize = true;
            captionLbl.Location = new Point(-2, 0);
            captionLbl.Text = Lang.Resources.Description;
            Caption = new MultiLineTextBox();
            Caption.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            // Placed 17 pixels down so that the box sits under its label.
            Caption.Location = new Point(0, 17);
            Caption.Size = new Size(391, 90);
            optionsPanel.Controls.Add(captionLbl);
            optionsPanel.Controls.Add(Caption);
            formHeader1.TitleText = Lang.Resources.PostToFacebook;
            // Cancel closes the whole form, not just this panel.
            CancelBtn.Click += (s, e) => Dismiss();
            PostBtn.Click += (s, e) => Send();
        }

        /// <summary>
        /// Gets/sets the photo; its picture is shown above the caption.
        /// </summary>
        public PhotoContent PhotoPost
        {
            get { return photoPost; }
            set
            {
                photoPost = value;
                // A null photo or a photo without a file leaves the picture already shown
                // unchanged.
                if (photoPost != null && photoPost.File != null)
                {
                    // The picture is copied into a new Bitmap and the loaded image is disposed.
                    // Image.FromFile keeps the file open until its image is disposed.
                    using (Image image = Image.FromFile(photoPost.File.Path))
                    {
                        PhotoBox.Image = new Bitmap(image);
                    }
                }
            }
        }

        /// <summary>
        /// Post stays disabled until sign-in succeeds. The form is shown before the sign-in dialog
        /// runs, so the status is visible while the user signs in.
        /// </summary>
        public void Start()
        {
            PostBtn.Enabled = false;
            ShowAuth();
            Show();
            ShowForm();
            Authorize();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (authDlg != null && !authDlg.IsDisposed)
                {
                    authDlg.Dispose();
                }
                authDlg = null;
                if (postWorker != null)
                {
                    // The worker is stopped before the photo is disposed, because the worker reads
                    // the photo's file.
                    SocialUtil.AbortBackgroundWorker(postWorker);
                    postWorker = null;
                }
                if (photoPost != null)
                {
                    photoPost.Dispose();
                    photoPost = null;
                }
            }
            base.Dispose(disposing);
        }

        private void Authorize()
        {
            authDlg = new FacebookAuthDialog();
            // An existing auth tool is reused, so a sign-in from an earlier call is kept.
            if (fbAuth == null)
            {
                fbAuth = new FacebookAuthTool();
                fbAuth.AppId = FacebookUtil.SwsAppId;
            }
            authDlg.FacebookAuth = fbAuth;
            // Both events lead to AuthDone, so closing the dialog without completing still ends
            // the wait.
            authDlg.Completed += AuthDone;
            authDlg.FormClosed += AuthDone;
            authDlg.Run();
        }

        /// <summary>
        /// Reached through Completed or FormClosed; the handlers are unhooked on the first call.
        /// </summary>
        private void AuthDone(object sender, EventArgs e)
        {
            // The dialog can raise its events after this panel has been disposed.
            if (IsDisposed)
            {
                return;
            }
            authDlg.Completed -= AuthDone;
            authDlg.FormClosed -= AuthDone;
            if (fbAuth.Authorized)
            {
                ShowOptions();
                PostBtn.Enabled = true;
            }
            else
            {
                // A declined or failed sign-in closes the form, which ends the post.
                Dismiss();
            }
        }

        private void Send()
        {
            statusLbl.Text = Lang.Resources.Posting;
            PostBtn.Visible = false;
            ShowStatus();
            postWorker = new ThreadBackgroundWorker();
            postWorker.DoWork += PostWork;
            postWorker.RunWorkerCompleted += PostWorkDone;
            // The caption is read here on the UI thread, because the worker must not touch
            // controls.
            postWorker.RunWorkerAsync(new PostState { Post = photoPost, Caption = Caption.Text.Trim(), Auth = fbAuth });
        }

        private void PostWork(object sender, DoWorkEventArgs e)
        {
            // Every failure is caught and stored in the state, so PostWorkDone always gets the
            // state back as the result.
            PostState state = (PostState)e.Argument;
            try
            {
                PostPhoto(state);
            }
            catch (Exception ex)
            {
                state.Error = ex;
            }
            e.Result = state;
        }

        private void PostWorkDone(object sender, RunWorkerCompletedEventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }
            PostState state = (PostState)e.Result;
            progBar.Style = ProgressBarStyle.Blocks;
            if (e.Error != null || state.Error != null)
            {
                statusLbl.Text = Lang.Resources.Error;
                SocialUI.ShowError((e.Error ?? state.Error).Message);
            }
            else
            {
                statusLbl.Text = Lang.Resources.Posted;
                // Maximum is assigned first, then Value, so Value never exceeds Maximum and the
                // bar shows full.
                progBar.Value = progBar.Maximum = 1;
                Label linkLbl = new Label();
                linkLbl.Text = SocialUI.Colonize(Lang.Resources.Link).Trim() + " ";
                linkLbl.AutoSize = true;
                infoPanel.Controls.Add(linkLbl);
                LinkLabel link = new LinkLabel();
                // The URL is copied into a local so the click handler keeps the posted link.
                string url = state.Url;
                link.Text = url;
                link.AutoSize = true;
                // This puts the link on the label's line, directly after the label's trailing
                // space.
                link.Location = new Point(linkLbl.Right - 3, linkLbl.Top);
                link.Click += (s, a) => SocialUtil.OpenBrowser(url);
                infoPanel.Controls.Add(link);
            }
            CancelBtn.Text = Lang.Resources.Done;
        }

        /// <summary>
        /// Runs on the worker thread: uploads the picture with its caption to the user's photos
        /// and builds the link from the id that comes back.
        /// </summary>
        private void PostPhoto(PostState state)
        {
            NameValueCollection query = new NameValueCollection();
            query.Add("access_token", state.Auth.AccessToken);
            FormUploader multi = new FormUploader();
            // The caption was trimmed, so a caption of only whitespace also gets the default text.
            multi.Parts.Add(new StringMimePart("message", state.Caption == "" ? Lang.Resources.MySolidWorksPhoto : state.Caption));
            FileMimePart part = new FileMimePart("source", state.Post.File.Path, "image/png");
            part.FileName = state.Post.FileName;
            multi.Parts.Add(part);
            // The access token travels in the query string, not in the form body.
            HttpWebRequest req = SocialUtil.CreateHttpWebRequest(WebUtil.MakeUrl("https://graph.facebook.com/me/photos", query));
            string id = null;
            using (HttpWebResponse res = multi.Upload(req))
            {
                Dictionary<string, object> dict = WebUtil.ReadJson(res);
                if (dict != null && dict.ContainsKey("id") && dict["id"] != null)
                {
                    id = dict["id"].ToString().Trim();
                }
            }
            // A reply without an id counts as a failure. Throwing here lets PostWork record it as
            // the error.
            if (string.IsNullOrEmpty(id))
            {
                throw new Exception(Lang.Resources.MissingPhotoId);
            }
            // The id is URL-encoded before it goes into the link's query string.
            state.Url = "https://www.facebook.com/photo.php?fbid=" + HttpUtility.UrlEncode(id);
        }
    }
}
