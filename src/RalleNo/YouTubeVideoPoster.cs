/*
 * Drives a YouTube video post through a YouTubeVideoForm and owns the VideoContent being posted.
 * Start creates the form, hands it the video and starts its panel; closing the form reports
 * completion through SetDone and disposes the video, and Dispose releases whatever is still held.
 */
namespace RalleNo
{
    using System.Windows.Forms;
    using System.Xml.XPath;

    public class YouTubeVideoPoster : PostController
    {
        public YouTubeVideoPoster(VideoContent post)
        {
            this.post = post;
        }

        /// <summary>
        /// The video is assigned before Panel.Start, so its thumbnail and title are in place when
        /// the panel appears.
        /// </summary>
        protected override void Start()
        {
            postForm = new YouTubeVideoForm();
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
                        try { postForm.Dispose(); }
                        catch { }
                    }
                    postForm = null;
                }
                if (post != null)
                {
                    try { post.Dispose(); }
                    catch { }
                    post = null;
                }
            }
            base.Dispose(disposing);
        }

        private void PostClosing(object sender, FormClosingEventArgs e)
        {
            SetDone(null);
        }

        /// <summary>
        /// SetDone is called on both closing and closed; post is cleared after disposal so Dispose
        /// does not dispose it again.
        /// </summary>
        private void PostClosed(object sender, FormClosedEventArgs e)
        {
            SetDone(null);
            if (post != null)
            {
                try { post.Dispose(); }
                catch { }
                post = null;
            }
        }

        VideoContent post;
        YouTubeVideoForm postForm;
    }
}
