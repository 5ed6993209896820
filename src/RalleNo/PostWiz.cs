namespace RalleNo
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// The steps of a post, shown in turn in one panel: signing in, the options, then the status
    /// of the upload. The service's logo stands on the left, the picture of the post above the
    /// options.
    /// </summary>
    public class PostWiz : UserControl
    {
        protected FormHeader formHeader1;
        protected Panel btnPanel;
        protected Panel midPanel;
        protected Panel panel1;
        protected Panel panel2;
        protected Panel bodyPanel;
        protected Panel optionsPanel;
        protected Panel statusPanel;
        protected PictureBox PhotoBox;
        protected PictureBox pictureBox1;
        protected Panel borderPanel;
        protected Label statusLbl;
        protected ProgressBar progBar;
        protected Panel infoPanel;
        protected Button PostBtn;
        protected Button CancelBtn;

        /// <summary>
        /// The texts are set after InitializeComponent because the buttons are created there.
        /// </summary>
        public PostWiz()
        {
            InitializeComponent();
            PostBtn.Text = Lang.Resources.Post;
            CancelBtn.Text = Lang.Resources.Cancel;
        }

        /// <summary>
        /// Shows that the user is being signed in.
        /// </summary>
        public void ShowAuth()
        {
            statusLbl.Text = Lang.Resources.Authenticate;
            ShowStatus();
        }

        public void ShowOptions()
        {
            // The options and the status fill the same body panel, so only one of them is visible
            // at a time.
            statusPanel.Visible = false;
            optionsPanel.Visible = true;
        }

        public void ShowStatus()
        {
            // The marquee style is used because the length of the work is unknown; PostWorkDone
            // switches back to Blocks.
            progBar.Style = ProgressBarStyle.Marquee;
            optionsPanel.Visible = false;
            statusPanel.Visible = true;
        }

        /// <summary>
        /// Shows the form that holds this panel.
        /// </summary>
        public void ShowForm()
        {
            Form form = FindForm();
            // The form is found through the parent chain, so this does nothing until the panel is
            // placed on a form.
            if (form != null && !form.Visible)
            {
                form.Show();
            }
        }

        /// <summary>
        /// Closes the form that holds this panel.
        /// </summary>
        public void Dismiss()
        {
            Form form = FindForm();
            if (form != null)
            {
                // Closing the form also ends this panel's part in the post; every way out of the
                // wizard goes through here.
                form.Close();
            }
        }

        /// <summary>
        /// Sizes and positions fit the 509 by 432 panel. The body panel starts at y 185, just below
        /// the 160-pixel picture.
        /// </summary>
        private void InitializeComponent()
        {
            this.formHeader1 = new FormHeader();
            this.btnPanel = new Panel();
            this.midPanel = new Panel();
            this.panel1 = new Panel();
            this.panel2 = new Panel();
            this.bodyPanel = new Panel();
            this.optionsPanel = new Panel();
            this.statusPanel = new Panel();
            this.PhotoBox = new PictureBox();
            this.pictureBox1 = new PictureBox();
            this.borderPanel = new Panel();
            this.statusLbl = new Label();
            this.progBar = new ProgressBar();
            this.infoPanel = new Panel();
            this.PostBtn = new Button();
            this.CancelBtn = new Button();
            this.SuspendLayout();

            this.formHeader1.Dock = DockStyle.Top;
            this.formHeader1.Size = new Size(509, 33);

            this.btnPanel.Dock = DockStyle.Bottom;
            this.btnPanel.Size = new Size(509, 43);
            this.btnPanel.Controls.Add(this.PostBtn);
            this.btnPanel.Controls.Add(this.CancelBtn);
            this.PostBtn.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.PostBtn.Location = new Point(340, 10);
            this.PostBtn.Size = new Size(75, 23);
            this.PostBtn.Name = "PostBtn";
            this.CancelBtn.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.CancelBtn.Location = new Point(421, 10);
            this.CancelBtn.Size = new Size(75, 23);
            this.CancelBtn.Name = "CancelBtn";

            this.midPanel.Dock = DockStyle.Fill;
            this.midPanel.Size = new Size(509, 356);
            this.midPanel.Controls.Add(this.panel2);
            this.midPanel.Controls.Add(this.panel1);
            this.midPanel.Controls.Add(this.borderPanel);

            this.borderPanel.Dock = DockStyle.Bottom;
            this.borderPanel.Size = new Size(509, 1);
            this.borderPanel.BackColor = SystemColors.ControlDark;

            this.panel1.Dock = DockStyle.Left;
            this.panel1.Size = new Size(88, 355);
            this.panel1.Controls.Add(this.pictureBox1);
            this.pictureBox1.Location = new Point(12, 15);
            this.pictureBox1.Size = new Size(64, 64);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBox1.Image = Properties.Resources.Facebook64;

            this.panel2.Dock = DockStyle.Fill;
            this.panel2.Size = new Size(421, 355);
            this.panel2.Controls.Add(this.PhotoBox);
            this.panel2.Controls.Add(this.bodyPanel);
            this.PhotoBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.PhotoBox.Location = new Point(15, 15);
            this.PhotoBox.Size = new Size(391, 160);
            this.PhotoBox.SizeMode = PictureBoxSizeMode.Zoom;
            this.PhotoBox.Name = "PhotoBox";

            this.bodyPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.bodyPanel.Location = new Point(15, 185);
            this.bodyPanel.Size = new Size(391, 155);
            this.bodyPanel.Controls.Add(this.optionsPanel);
            this.bodyPanel.Controls.Add(this.statusPanel);
            this.optionsPanel.Dock = DockStyle.Fill;
            this.optionsPanel.Size = new Size(391, 155);
            this.optionsPanel.Name = "optionsPanel";
            this.statusPanel.Dock = DockStyle.Fill;
            this.statusPanel.Size = new Size(391, 155);
            this.statusPanel.Visible = false;
            this.statusPanel.Name = "statusPanel";
            this.statusPanel.Controls.Add(this.statusLbl);
            this.statusPanel.Controls.Add(this.progBar);
            this.statusPanel.Controls.Add(this.infoPanel);
            this.statusLbl.AutoSize = true;
            this.statusLbl.Location = new Point(0, 0);
            this.statusLbl.Name = "statusLbl";
            this.progBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.progBar.Location = new Point(0, 20);
            this.progBar.Size = new Size(391, 16);
            this.progBar.Style = ProgressBarStyle.Marquee;
            this.infoPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.infoPanel.Location = new Point(0, 44);
            this.infoPanel.Size = new Size(391, 40);
            this.infoPanel.Name = "infoPanel";

            // The filling panel is added first, so the header and the buttons dock around it.
            this.Controls.Add(this.midPanel);
            this.Controls.Add(this.btnPanel);
            this.Controls.Add(this.formHeader1);
            this.Size = new Size(509, 432);
            this.ResumeLayout(false);
        }
    }
}
