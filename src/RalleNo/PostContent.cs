namespace RalleNo
{
    using System;
    using System.Drawing;
    using System.IO;

    /// <summary>
    /// What a post sends; disposing it releases what it holds.
    /// </summary>
    public class PostContent : IDisposable
    {
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    /// <summary>
    /// A recorded video. Disposing it releases the thumbnail only: the recording stays on disk
    /// for other posts.
    /// </summary>
    public class VideoContent : PostContent
    {
        public string File;
        public string FileName;
        public string Title;
        public Image Thumbnail;

        protected override void Dispose(bool disposing)
        {
            if (disposing && Thumbnail != null)
            {
                Thumbnail.Dispose();
                Thumbnail = null;
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// A new file name in the temp folder; the file is deleted on Dispose.
    /// </summary>
    public class TempFile : IDisposable
    {
        public string Path;

        public TempFile(string extension)
        {
            Path = System.IO.Path.ChangeExtension(
                System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName()), extension);
        }

        public void Dispose()
        {
            if (Path != null)
            {
                System.IO.File.Delete(Path);
                Path = null;
            }
        }
    }
}
