using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace RalleNo.Tests
{
    public class PhotoTests
    {
        [Fact]
        public void SnapshotIsPostedWithItsCaptionAndLinked()
        {
            using (SocialForm main = new SocialForm())
            {
                main.Show();
                Ui.Find<Button>(main, "PhotoButton").PerformClick();
                FacebookPhotoForm form = Ui.OpenForm<FacebookPhotoForm>();
                Button post = Ui.Find<Button>(form, "PostBtn");
                Ui.Pump(() => post.Enabled);
                // The snapshot's bytes are read before posting, so the upload can be compared with
                // them.
                byte[] snapshot = File.ReadAllBytes(form.Panel.PhotoPost.File.Path);
                form.Panel.Caption.Text = "From the tests";
                post.PerformClick();
                Control info = Ui.Find<Panel>(form, "infoPanel");
                Ui.Pump(() => info.Controls.OfType<LinkLabel>().Any());

                string url = info.Controls.OfType<LinkLabel>().Single().Text;
                // Photo links end in "fbid=" followed by the photo id.
                string id = url.Substring("https://www.facebook.com/photo.php?fbid=".Length);
                Assert.Equal(snapshot, File.ReadAllBytes(Ui.StoredFile(id)));
                // The path is read before Close, because closing the form must delete this temp
                // snapshot.
                string temp = form.Panel.PhotoPost.File.Path;
                form.Close();
                Assert.False(File.Exists(temp));
                main.Close();
            }
        }
    }
}
