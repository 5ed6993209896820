using System.Linq;
using System.Windows.Forms;
using SolidWorks.Interop.sldworks;
using Xunit;

namespace RalleNo.Tests
{
    public class AddinTests
    {
        [Fact]
        public void ConnectingOpensTheMainWindowAndDisconnectingClosesIt()
        {
            SwAddin addin = new SwAddin();
            Assert.True(addin.ConnectToSW(new SldWorks(), 1));
            // Single() fails if connecting opened no main window or more than one.
            SocialForm form = Application.OpenForms.OfType<SocialForm>().Single();
            Ui.Pump(() => form.Visible);

            Assert.True(addin.DisconnectFromSW());
            Assert.True(form.IsDisposed);
            Assert.Empty(Application.OpenForms.OfType<SocialForm>());
        }
    }
}
