using System.Windows.Forms;

namespace RalleNo
{
    /// <summary>
    /// Text box where Return inserts a line break instead of triggering a form's accept button.
    /// </summary>
    public class MultiLineTextBox : System.Windows.Forms.TextBox
    {
        public MultiLineTextBox()
        {
            Multiline = true;
            this.AcceptsReturn = true;
            this.WordWrap = true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Inserted at the caret, in place of any selection.
                this.SelectedText = "\r\n";
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // 0x100 is WM_KEYDOWN. Handling Return here stops the form from using it as a dialog
            // key, and returning true keeps OnKeyDown from also inserting.
            if (msg.Msg == 0x100 && keyData == Keys.Return)
            {
                this.SelectedText = "\r\n";
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            base.OnPreviewKeyDown(e);
        }
    }
}
