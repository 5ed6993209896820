using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace RalleNo.Tests
{
    public class YouTubeTests
    {
        [Fact]
        public void VideoIsUploadedAndItsWatchPageLinked()
        {
            string file = Ui.SmallVideo();
            new YouTubeVideoPoster(new VideoContent { File = file, FileName = "clip.avi" }).Run();
            // Run returns before the form shows, so this waits for it.
            YouTubeVideoForm form = Ui.OpenForm<YouTubeVideoForm>();
            Assert.Equal(Lang.Resources.Title, Ui.Find<Label>(form, "label2").Text);
            Assert.Equal(Lang.Resources.Description, Ui.Find<Label>(form, "label1").Text);
            Button post = Ui.Find<Button>(form, "PostBtn");
            // PerformClick does nothing on a disabled button, so this waits for Post to be
            // enabled.
            Ui.Pump(() => post.Enabled);
            post.PerformClick();
            Control info = Ui.Find<Panel>(form, "infoPanel");
            // The link label appears in infoPanel only once the upload has finished.
            Ui.Pump(() => info.Controls.OfType<LinkLabel>().Any());

            string url = info.Controls.OfType<LinkLabel>().Single().Text;
            Assert.StartsWith("https://www.youtube.com/watch?v=", url);
            Assert.DoesNotContain("feature=", url);
            // The video id follows "watch?v=" with any trailing '&' trimmed. The stored upload is
            // named by that id.
            string id = url.Substring("https://www.youtube.com/watch?v=".Length).TrimEnd('&');
            Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(Ui.StoredFile(id)));
            form.Close();
        }

        [Fact]
        public void DeclinedSignInClosesThePost()
        {
            // Makes the service at standin.control deny the sign-in for this run.
            Ui.Arm("deny-authsub");
            new YouTubeVideoPoster(new VideoContent { File = Ui.SmallVideo(), FileName = "clip.avi" }).Run();
            YouTubeVideoForm form = Ui.OpenForm<YouTubeVideoForm>();
            Ui.Pump(() => form.IsDisposed || !form.Visible);
            // A declined sign-in leaves no post panel behind.
            Assert.Null(form.Panel);
        }
    }
}
