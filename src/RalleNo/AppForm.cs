namespace RalleNo
{
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;

    public class AppForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.Container components = null;

        public AppForm()
        {
            InitializeComponent();
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread for COM-based features
        /// such as the clipboard and drag and drop.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            // The entry point runs SocialForm, not AppForm, with a resizable border and a visible
            // size grip.
            System.Windows.Forms.Application.Run(new SocialForm { FormBorderStyle = FormBorderStyle.Sizable, SizeGripStyle = SizeGripStyle.Show });
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "Application";
        }
        #endregion
    }
}
