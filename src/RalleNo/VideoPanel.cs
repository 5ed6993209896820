namespace RalleNo
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// Records the screen to an AVI file, then offers to post the recording. While recording,
    /// corner marks show the recorded area and a tray icon stops the recording when clicked.
    /// </summary>
    public class VideoPanel : UserControl
    {
        private RecordHelper recordHelper = new RecordHelper();
        private ScreenRecorder recorder;
        private OverlayForm overlay;
        private PictureBox thumbBox;
        private Label infoLbl;
        private FlowLayoutPanel postPanel;
        private Button facebookBtn;
        private Button youTubeBtn;

        /// <summary>
        /// The last finished recording and its first frame.
        /// </summary>
        public string VideoFile;
        public Image Thumbnail;

        public VideoPanel()
        {
            recordHelper.VideoPanel = this;
            RecordTool tool = recordHelper.RecordTool;
            tool.Dock = DockStyle.Top;
            tool.RecordClicked += (s, e) => Record();
            tool.StopClicked += (s, e) => Stop();

            thumbBox = new PictureBox();
            thumbBox.Dock = DockStyle.Fill;
            thumbBox.SizeMode = PictureBoxSizeMode.Zoom;
            infoLbl = new Label();
            infoLbl.Dock = DockStyle.Bottom;
            infoLbl.Height = 36;
            infoLbl.Name = "InfoLabel";

            facebookBtn = new Button();
            facebookBtn.Text = Lang.Resources.PostToFacebook;
            facebookBtn.AutoSize = true;
            facebookBtn.Name = "FacebookButton";
            facebookBtn.Click += (s, e) => new FacebookVideoPoster(CreateContent()).Run();
            youTubeBtn = new Button();
            youTubeBtn.Text = Lang.Resources.PostToYoutube;
            youTubeBtn.AutoSize = true;
            youTubeBtn.Name = "YouTubeButton";
            youTubeBtn.Click += (s, e) => new YouTubeVideoPoster(CreateContent()).Run();
            postPanel = new FlowLayoutPanel();
            postPanel.Dock = DockStyle.Bottom;
            postPanel.AutoSize = true;
            postPanel.Visible = false;
            postPanel.Controls.Add(facebookBtn);
            postPanel.Controls.Add(youTubeBtn);

            Controls.Add(thumbBox);
            Controls.Add(infoLbl);
            Controls.Add(postPanel);
            Controls.Add(tool);
        }

        /// <summary>
        /// Starts recording the whole screen into a new file.
        /// </summary>
        public void Record()
        {
            try
            {
                recorder = new ScreenRecorder();
                recorder.Source = ScreenRecorder.CaptureSourceType.Desktop;
                recorder.FileClosed += RecorderFileClosed;
                recorder.RecorderError = RecorderFailed;
                recorder.Start();
            }
            catch (Exception ex)
            {
                DisposeRecorder();
                SocialUI.ShowError(ex.Message);
                return;
            }
            postPanel.Visible = false;
            infoLbl.Text = "";
            recordHelper.RecordTool.ShowRecording();
            recordHelper.ShowRecording();
            // The marks of an area as large as the screen fall outside it, and the frame would
            // cover the whole screen: where windows can't be see-through (Mono on X11) it would
            // hide the screen from the recording and take its clicks.
            if (!recorder.SourceRectangle.Contains(Screen.PrimaryScreen.Bounds))
            {
                overlay = new OverlayForm();
                overlay.Display(recorder.SourceRectangle);
            }
        }

        /// <summary>
        /// Ends the recording; the file is finished by the recorder, which then raises FileClosed.
        /// </summary>
        public void Stop()
        {
            recordHelper.ShowStopped();
            recordHelper.RecordTool.ShowStopped();
            CloseOverlay();
            if (recorder != null && recorder.State == ScreenRecorder.RecorderState.Recording)
            {
                recorder.Close();
            }
        }

        /// <summary>
        /// A new content for each post, as the posters dispose what they are given.
        /// </summary>
        private VideoContent CreateContent()
        {
            return new VideoContent
            {
                File = VideoFile,
                FileName = Path.GetFileName(VideoFile),
                Thumbnail = Thumbnail == null ? null : (Image)Thumbnail.Clone()
            };
        }

        private void RecorderFileClosed(object sender, ScreenRecorder.RecordingInfo info)
        {
            // Raised on the recorder's encoding thread, which the recorder's Dispose joins.
            BeginInvoke(new MethodInvoker(() =>
            {
                ScreenRecorder done = (ScreenRecorder)sender;
                if (Thumbnail != null)
                {
                    Thumbnail.Dispose();
                }
                Thumbnail = done.GetFirstImage();
                thumbBox.Image = Thumbnail;
                VideoFile = done.AviWriter.AviFile;
                infoLbl.Text = string.Format("{0} ({1:hh\\:mm\\:ss}) {2}", info.FrameCount, info.Time, VideoFile);
                facebookBtn.Visible = true;
                youTubeBtn.Visible = YouTubeUtil.ShowYouTube;
                postPanel.Visible = true;
                DisposeRecorder();
            }));
        }

        private void RecorderFailed(object sender, EventArgs e)
        {
            ScreenRecorder failed = (ScreenRecorder)sender;
            BeginInvoke(new MethodInvoker(() =>
            {
                recordHelper.ShowStopped();
                recordHelper.RecordTool.ShowStopped();
                CloseOverlay();
                SocialUI.ShowError(failed.ErrorException != null ? failed.ErrorException.Message : Lang.Resources.RecorderFailed);
                DisposeRecorder();
            }));
        }

        private void CloseOverlay()
        {
            if (overlay != null)
            {
                overlay.Close();
                overlay = null;
            }
        }

        private void DisposeRecorder()
        {
            if (recorder != null)
            {
                recorder.Dispose();
                if (recorder.AviWriter != null)
                {
                    recorder.AviWriter.Dispose();
                }
                recorder = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                recordHelper.ShowStopped();
                CloseOverlay();
                DisposeRecorder();
                if (Thumbnail != null)
                {
                    Thumbnail.Dispose();
                    Thumbnail = null;
                }
            }
            base.Dispose(disposing);
        }
    }
}
