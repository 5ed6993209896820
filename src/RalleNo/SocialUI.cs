namespace RalleNo
{
    using System.Windows.Forms;

    /// <summary>
    /// Message boxes and label texts shared by the panels and dialogs.
    /// </summary>
    public class SocialUI
    {
        public static void ShowError(string message)
        {
            MessageBox.Show(message, Lang.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Turns a caption into a label: "Link" gives "Link:".
        /// </summary>
        public static string Colonize(string text)
        {
            text = (text ?? "").TrimEnd();
            return text.EndsWith(":") ? text : text + ":";
        }
    }
}
