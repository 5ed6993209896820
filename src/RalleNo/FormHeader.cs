namespace RalleNo
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// The title band across the top of a posting panel.
    /// </summary>
    public class FormHeader : UserControl
    {
        private Label titleLbl;

        public FormHeader()
        {
            titleLbl = new Label();
            titleLbl.Dock = DockStyle.Fill;
            titleLbl.TextAlign = ContentAlignment.MiddleLeft;
            // The 12-pixel left padding keeps the title off the panel's left edge.
            titleLbl.Padding = new Padding(12, 0, 0, 0);
            // Uses the control's own font family at 11 points, bold.
            titleLbl.Font = new Font(Font.FontFamily, 11F, FontStyle.Bold);
            Controls.Add(titleLbl);
            BackColor = Color.White;
            // The header is docked Top in PostWiz, so its width follows the parent; only the
            // height of 33 stays.
            Size = new Size(509, 33);
        }

        public string TitleText
        {
            get { return titleLbl.Text; }
            set { titleLbl.Text = value; }
        }
    }
}
