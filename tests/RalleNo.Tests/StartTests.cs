using System.Windows.Forms;
using Xunit;

namespace RalleNo.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainWindowOpensWithTheRecorderAndThePhotoButton()
        {
            using (SocialForm form = new SocialForm())
            {
                form.Show();
                Ui.Pump(() => form.Visible);
                // The title comes from the resources, while the button texts are expected as fixed
                // English words.
                Assert.Equal(Lang.Resources.SolidWorksRecorder, form.Text);
                Assert.True(form.VideoPanel.Visible);
                Assert.Equal("Record", Ui.Find<Button>(form, "RecordButton").Text);
                Assert.Equal("Photo", Ui.Find<Button>(form, "PhotoButton").Text);
                form.Close();
            }
        }
    }
}
