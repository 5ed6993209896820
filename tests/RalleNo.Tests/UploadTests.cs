using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace RalleNo.Tests
{
    public class UploadTests : IDisposable
    {
        /// <summary>
        /// GetTempFileName creates the file, and Dispose deletes it after each test.
        /// </summary>
        readonly string file = Path.GetTempFileName();
        /// <summary>
        /// The bytes 13, 10, 45, 45 are CR, LF and "--". This shows that file data resembling a
        /// line break and boundary prefix passes through unchanged.
        /// </summary>
        readonly byte[] fileData = { 0, 1, 2, 255, 13, 10, 45, 45 };
        readonly FormUploader uploader = new FormUploader();
        /// <summary>
        /// Non-ASCII text checks that the part is written as UTF-8.
        /// </summary>
        readonly StringMimePart text = new StringMimePart("title", "Grüße");
        readonly FileMimePart photo;
        byte[] body;
        long sentLength;

        public UploadTests()
        {
            File.WriteAllBytes(file, fileData);
            photo = new FileMimePart("source", file, "image/png");
            uploader.Parts.Add(text);
            uploader.Parts.Add(photo);
        }

        public void Dispose()
        {
            File.Delete(file);
        }

        void Upload()
        {
            // Port 0 makes the OS pick a free port. The probe then releases it so HttpListener can
            // bind it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string url = "http://127.0.0.1:" + port + "/";
            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add(url);
                listener.Start();
                // GetContext blocks, so the server runs on another task while this thread sends.
                Task server = Task.Run(() =>
                {
                    HttpListenerContext context = listener.GetContext();
                    using (MemoryStream received = new MemoryStream())
                    {
                        context.Request.InputStream.CopyTo(received);
                        body = received.ToArray();
                    }
                    sentLength = context.Request.ContentLength64;
                    context.Response.StatusCode = 200;
                    context.Response.Close();
                });
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                // No proxy, so the loopback request goes straight to the listener.
                req.Proxy = null;
                req.Timeout = 10000;
                using (HttpWebResponse res = uploader.Upload(req))
                {
                    Assert.Equal(HttpStatusCode.OK, res.StatusCode);
                }
                // Waiting guarantees that body and sentLength are set before the test reads them.
                Assert.True(server.Wait(10000));
            }
        }

        [Fact]
        public void ContentLengthIsWhatUploadWrites()
        {
            Upload();
            Assert.Equal(uploader.ContentLength, body.Length);
            Assert.Equal(uploader.ContentLength, sentLength);
        }

        [Fact]
        public void EachPartSitsBetweenBoundaryLines()
        {
            Upload();
            string boundary = uploader.Boundary;
            // Each part is "--boundary" CRLF, its header, its content, then CRLF. The body ends
            // with "--boundary--" CRLF and has no preamble.
            byte[] expected = Bytes("--" + boundary + "\r\n")
                .Concat(text.Header).Concat(Bytes("Grüße\r\n"))
                .Concat(Bytes("--" + boundary + "\r\n"))
                .Concat(photo.Header).Concat(fileData).Concat(Bytes("\r\n"))
                .Concat(Bytes("--" + boundary + "--\r\n")).ToArray();
            Assert.Equal(expected, body);
            // The header ends with an empty line, CRLF CRLF, before the content.
            Assert.Equal("Content-Disposition: form-data; name=\"title\"\r\n\r\n", Encoding.UTF8.GetString(text.Header));
            Assert.Equal("Content-Disposition: form-data; name=\"source\"; filename=\"" + Path.GetFileName(file) + "\"\r\n"
                + "Content-Type: image/png\r\n\r\n", Encoding.UTF8.GetString(photo.Header));
        }

        static byte[] Bytes(string s)
        {
            return Encoding.UTF8.GetBytes(s);
        }
    }
}
