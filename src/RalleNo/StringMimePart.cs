using System.IO;
using System.Text;

namespace RalleNo
{
    /// <summary>
    /// A form field of a multipart body, sent as UTF-8 text.
    /// </summary>
    class StringMimePart : MimePart
    {
        private byte[] data;

        public StringMimePart(string name, string value)
        {
            Name = name;
            data = Encoding.UTF8.GetBytes(value);
        }

        public override long DataSize
        {
            get { return data.Length; }
        }

        public override long WriteData(Stream output)
        {
            output.Write(data, 0, data.Length);
            return data.Length;
        }

        protected override void GeneratePart()
        {
            Headers["Content-Disposition"] = "form-data; name=\"" + Name + "\"";
        }
    }
}
