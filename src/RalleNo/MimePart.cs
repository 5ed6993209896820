/*
 * Base for one part of a multipart body: a subclass supplies the data and its length and may fill
 * Headers in GeneratePart, while this class builds the header bytes lazily, caches them, and
 * writes header, data and a closing CRLF. Size equals the bytes Write emits as long as DataSize
 * matches what WriteData writes.
 */
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.IO;

namespace RalleNo
{
    public abstract class MimePart
    {
        private byte[] header;
        private bool generated;
        private string boundary;

        public abstract long DataSize { get; }

        public abstract long WriteData(Stream output);

        public string Name { get; set; }

        public long Size
        {
            // Header length counts UTF-8 bytes, so non-ASCII header text adds more than its
            // character count.
            get { return Header.Length + BodySize; }
        }

        public byte[] Header
        {
            get
            {
                Generate();
                return header;
            }
        }

        public virtual long BodySize
        {
            get { return DataSize + crlf.Length; }
        }

        public virtual long Write(Stream output)
        {
            output.Write(Header, 0, Header.Length);
            long written = Header.Length;
            written += WriteData(output);
            output.Write(crlf, 0, crlf.Length);
            written += crlf.Length;
            return written;
        }

        public static long CopyStream(Stream input, Stream output)
        {
            var buffer = new byte[8192];
            long ret = 0;
            int rd;
            // Loops until Read returns 0, so an empty input copies nothing and returns 0.
            while ((rd = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, rd);
                ret += rd;
            }

            return ret;
        }

        public NameValueCollection Headers = new NameValueCollection();

        public string Boundary
        {
            get { return boundary; }
            // Any assignment while the boundary is null, or any different value, clears the cache
            // so the next Header read regenerates it.
            set { if (boundary == null || boundary != value)
                      generated = false; boundary = value; }
        }

        protected virtual void GeneratePart()
        {
        }

        private void Generate()
        {
            // Changes made to Headers after generation are not picked up until a Boundary change
            // clears the cache.
            if (!generated)
            {
                GeneratePart();
                var sb = new StringBuilder();
                // Each value of a multi-valued key gets its own "key: value" line, in the order
                // Headers holds them.
                foreach (var key in Headers.AllKeys)
                    foreach (var val in Headers.GetValues(key))
                    {
                        sb.Append(key);
                        sb.Append(": ");
                        sb.Append(val).Append("\r\n");
                    }

                // A blank line ends the header block. Lines end in CRLF on every platform, as
                // multipart bodies require.
                sb.Append("\r\n");
                header = System.Text.Encoding.UTF8.GetBytes(sb.ToString());
                generated = true;
            }
        }


        static byte[] crlf = System.Text.Encoding.UTF8.GetBytes("\r\n");
    }
}
