/*
 * Shows a tray icon while something is recording and lets a click on it stop that. RecordIcon is
 * built on first access with its text, icon and click handlers already attached; ShowRecording
 * makes it visible with a balloon tip, and ShowStopped hides, disposes and clears it. Clicking the
 * icon or its balloon calls ShowStopped, then stops VideoPanel if one is set.
 */
namespace RalleNo
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    class RecordHelper
    {
        #region Properties

        /// <summary>
        /// May be null, in which case a click only removes the icon.
        /// </summary>
        public VideoPanel VideoPanel;

        NotifyIcon recordIcon;
        public NotifyIcon RecordIcon
        {
            get
            {
                if (recordIcon == null)
                {
                    recordIcon = new NotifyIcon();
                    recordIcon.Icon = Properties.Resources.ReelCameraIcon;
                    recordIcon.Text = Lang.Resources.SolidWorksRecorder;
                    recordIcon.BalloonTipIcon = ToolTipIcon.Info;
                    recordIcon.BalloonTipText = Lang.Resources.SolidWorksRecorder;
                    recordIcon.Click += new EventHandler(ClickRecordIcon);
                    recordIcon.BalloonTipClicked += new EventHandler(ClickRecordIcon);
                }
                return recordIcon;
            }
            set
            {
                recordIcon = value;
            }
        }

        RecordTool recordTool;
        public RecordTool RecordTool
        {
            get
            {
                if (recordTool == null)
                {
                    recordTool = new RecordTool();
                    // A new RecordTool starts out in its stopped display state.
                    recordTool.ShowStopped();
                }
                return recordTool;
            }
            set
            {
                recordTool = value;
            }
        }
        #endregion

        #region Methods

        public void ShowRecording()
        {
            RecordIcon.Text = Lang.Resources.ClickToStopRecording;
            RecordIcon.Visible = true;
            RecordIcon.ShowBalloonTip(5, Lang.Resources.SolidWorksRecorder, Lang.Resources.ClickHereToStopRecording, ToolTipIcon.Info);
        }

        public void ShowStopped()
        {
            RecordIcon.Visible = false;
            RecordIcon.Dispose();
            // Clearing the field makes the next access build a fresh icon with its handlers
            // attached again.
            RecordIcon = null;
        }

        private void ClickRecordIcon(object sender, EventArgs e)
        {
            ShowStopped();
            if (this.VideoPanel != null)
            {
                this.VideoPanel.Stop();
            }
        }
        #endregion
    }
}
