/*
 * Describes a multipart form-data part whose body is streamed from a file on disk; GeneratePart
 * fills the headers that the base class turns into cached header bytes, and WriteData copies the
 * file after them.
 */
using System;
using System.IO;

namespace RalleNo
{
    class FileMimePart : MimePart
    {
        private string fileName;

        public FileMimePart(string name, string filePath, string contentType)
        {
            Name = name;
            FilePath = filePath;
            ContentType = contentType ?? "application/octet-stream";
        }

        public string FilePath { get; set; }

        public string FileName
        {
            get
            {
                // An explicit FileName wins; otherwise a path such as C:\data\photo.png yields
                // photo.png.
                if (fileName == null && FilePath != null)
                    return Path.GetFileName(FilePath);
                return fileName;
            }
            set { fileName = value; }
        }

        public string ContentType { get; set; }

        public override long DataSize
        {
            // Reads the length from disk on each call, so it matches what WriteData copies only
            // while the file is unchanged.
            get { return new FileInfo(FilePath).Length; }
        }

        public override long WriteData(Stream output)
        {
            using (var fs = File.OpenRead(FilePath))
                return CopyStream(fs, output);
        }

        protected override void GeneratePart()
        {
            Headers["Content-Disposition"] = "form-data; name=\"" + Name + "\"; filename=\"" + FileName + "\"";
            Headers["Content-Type"] = ContentType;
        }
    }
}
