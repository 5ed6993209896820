namespace RalleNo
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// The record/stop button: one click starts a recording, the next one stops it.
    /// </summary>
    public class RecordTool : UserControl
    {
        private Button button;
        private bool recording;

        public event EventHandler RecordClicked;
        public event EventHandler StopClicked;

        public RecordTool()
        {
            button = new Button();
            button.Dock = DockStyle.Fill;
            button.ImageAlign = ContentAlignment.MiddleLeft;
            button.Name = "RecordButton";
            button.Click += ButtonClick;
            Controls.Add(button);
            Size = new Size(160, 72);
        }

        public void ShowRecording()
        {
            recording = true;
            button.Text = Lang.Resources.Stop;
            button.Image = Properties.Resources.StopRecording64;
        }

        public void ShowStopped()
        {
            recording = false;
            button.Text = Lang.Resources.Record;
            button.Image = Properties.Resources.Record64;
        }

        private void ButtonClick(object sender, EventArgs e)
        {
            EventHandler handler = recording ? StopClicked : RecordClicked;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
