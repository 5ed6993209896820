using System.IO;
using Xunit;

namespace RalleNo.Tests
{
    public class PhotoContentTests
    {
        [Fact]
        public void DisposingDeletesTheTempFile()
        {
            TempFile temp = new TempFile(".png");
            File.WriteAllBytes(temp.Path, new byte[] { 1, 2, 3 });
            string path = temp.Path;
            PhotoContent photo = new PhotoContent { File = temp };
            photo.Dispose();
            // Dispose both deletes the file from disk and sets File to null.
            Assert.False(File.Exists(path));
            Assert.Null(photo.File);
        }
    }
}
