namespace RalleNo
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Windows.Forms;

    /// <summary>
    /// The main window: the screen recorder, and a button that posts a snapshot of the screen.
    /// </summary>
    public class SocialForm : AppForm
    {
        public VideoPanel VideoPanel;
        private Button photoBtn;

        public SocialForm()
        {
            // Sets up the UI language before any text is read.
            SocialContext context = SocialContext.Instance;

            VideoPanel = new VideoPanel();
            VideoPanel.Dock = DockStyle.Fill;
            photoBtn = new Button();
            photoBtn.Text = Lang.Resources.Photo;
            photoBtn.Image = Properties.Resources.Snapshot;
            photoBtn.ImageAlign = ContentAlignment.MiddleLeft;
            photoBtn.Dock = DockStyle.Bottom;
            photoBtn.Height = 40;
            photoBtn.Name = "PhotoButton";
            photoBtn.Click += (s, e) => PostSnapshot();

            SuspendLayout();
            Controls.Add(VideoPanel);
            Controls.Add(photoBtn);
            ClientSize = new Size(360, 320);
            Text = Lang.Resources.SolidWorksRecorder;
            Icon = Properties.Resources.SolidWorksIcon;
            ResumeLayout(false);
        }

        /// <summary>
        /// Takes a picture of the screen into a temporary PNG file and opens the photo post with it.
        /// </summary>
        public void PostSnapshot()
        {
            PhotoContent photo = new PhotoContent();
            try
            {
                photo.File = new TempFile(".png");
                photo.FileName = Lang.Resources.MySolidWorksPhoto + ".png";
                Rectangle bounds = Screen.PrimaryScreen.Bounds;
                using (Bitmap bitmap = new Bitmap(bounds.Width, bounds.Height))
                {
                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        g.CopyFromScreen(bounds.Location, Point.Empty, bounds.Size);
                    }
                    bitmap.Save(photo.File.Path, ImageFormat.Png);
                }
            }
            catch (Exception ex)
            {
                photo.Dispose();
                SocialUI.ShowError(Lang.Resources.SnapshotError + " " + ex.Message);
                return;
            }
            FacebookPhotoForm form = new FacebookPhotoForm();
            form.Panel.PhotoPost = photo;
            form.Panel.Start();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            PostController.CleanupPosts();
            base.OnFormClosed(e);
        }
    }
}
