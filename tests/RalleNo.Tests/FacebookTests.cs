using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace RalleNo.Tests
{
    public class FacebookTests
    {
        /// <summary>
        /// Opens the post as the main window's button does, and waits until the sign-in is done.
        /// </summary>
        static FacebookVideoForm StartPost(string file)
        {
            new FacebookVideoPoster(new VideoContent { File = file, FileName = "clip.avi" }).Run();
            FacebookVideoForm form = Ui.OpenForm<FacebookVideoForm>();
            Ui.Pump(() => Ui.Find<Button>(form, "PostBtn").Enabled);
            return form;
        }

        [Fact]
        public void VideoIsUploadedSharedOnThePageAndLinked()
        {
            string file = Ui.SmallVideo();
            FacebookVideoForm form = StartPost(file);
            Ui.Find<Button>(form, "PostBtn").PerformClick();
            Control info = Ui.Find<Panel>(form, "infoPanel");
            Ui.Pump(() => info.Controls.OfType<LinkLabel>().Any());

            string url = info.Controls.OfType<LinkLabel>().Single().Text;
            // The link is the site root followed by the video id.
            string id = url.Substring("https://www.facebook.com/".Length);
            Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(Ui.StoredFile(id)));
            // The last line of the page's feed log must hold the shared video link and the caption
            // text.
            string feed = File.ReadAllLines(Path.Combine(Ui.Store, "feed-" + FacebookUtil.SolidWorksPage + ".log")).Last();
            Assert.Contains("https://www.facebook.com/v/" + id, feed);
            Assert.Contains(Lang.Resources.MySolidWorksVideo, feed);
            form.Close();
            // Closing the form leaves the source video on disk.
            Assert.True(File.Exists(file));
        }

        [Fact]
        public void PostingNowhereAndAnAnswerWithoutIdAreShownAsErrors()
        {
            FacebookVideoForm form = StartPost(Ui.SmallVideo());
            Ui.Find<CheckBox>(form, "myWallCheckBox").Checked = false;
            Ui.Find<CheckBox>(form, "swPageCheckBox").Checked = false;
            Button post = Ui.Find<Button>(form, "PostBtn");
            // With neither target checked, the post is refused with a message, and the button
            // stays visible so the user can pick a target and try again.
            Assert.Equal(Lang.Resources.PostLocationRequired, Ui.AnswerMessageBox(() => post.PerformClick()));
            Assert.True(post.Visible);

            Ui.Find<CheckBox>(form, "myWallCheckBox").Checked = true;
            Ui.Arm("omit-id");
            Assert.Equal(Lang.Resources.MissingVideoId, Ui.AnswerMessageBox(() => post.PerformClick()));
            // Besides the message box, the status label must also switch to the Error text.
            Assert.Equal(Lang.Resources.Error, Ui.Find<Label>(form, "statusLbl").Text);
            form.Close();
        }

        [Fact]
        public void AppAccessTokenComesFromTheService()
        {
            string token = FacebookUtil.SwsAccessToken;
            Assert.False(string.IsNullOrEmpty(token));
            // A second read must give the same token.
            Assert.Equal(token, FacebookUtil.SwsAccessToken);
        }
    }
}
