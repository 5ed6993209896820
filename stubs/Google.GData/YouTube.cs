// Stand-in for the Google Data (GData) .NET client library, written for this program.
// Google.YouTube: the video entry, the request settings and the upload request.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Google.GData.Client;
using Google.GData.Extensions;
using Google.GData.Extensions.MediaRss;

namespace Google.YouTube
{
    public class YouTubeEntry
    {
        public bool Private { get; set; }

        public MediaFileSource MediaSource { get; set; }
    }

    public class Video
    {
        public Video()
        {
            YouTubeEntry = new YouTubeEntry();
            Tags = new ExtensionCollection<MediaCategory>();
        }

        public string Title { get; set; }

        public string Description { get; set; }

        public YouTubeEntry YouTubeEntry { get; private set; }

        public ExtensionCollection<MediaCategory> Tags { get; private set; }

        /// <summary>
        /// The Atom id of an entry read from the service.
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// The yt:videoid of an entry read from the service.
        /// </summary>
        public string VideoId { get; private set; }

        /// <summary>
        /// The entry's text/html alternate link.
        /// </summary>
        public Uri WatchPage { get; private set; }

        internal static readonly XNamespace Atom = "http://www.w3.org/2005/Atom";
        internal static readonly XNamespace Media = "http://search.yahoo.com/mrss/";
        internal static readonly XNamespace Yt = "http://gdata.youtube.com/schemas/2007";

        internal byte[] ToAtom()
        {
            XElement group = new XElement(Media + "group",
                new XElement(Media + "title", new XAttribute("type", "plain"), Title ?? ""),
                new XElement(Media + "description", new XAttribute("type", "plain"), Description ?? ""));
            foreach (MediaCategory tag in Tags)
            {
                XElement category = new XElement(Media + "category", tag.Value ?? "");
                if (tag.Scheme != null)
                    category.Add(new XAttribute("scheme", tag.Scheme));
                group.Add(category);
            }
            if (YouTubeEntry.Private)
                group.Add(new XElement(Yt + "private"));
            XElement entry = new XElement(Atom + "entry",
                new XAttribute("xmlns", Atom.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "media", Media.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "yt", Yt.NamespaceName),
                group);
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = new UTF8Encoding(false);
            using (MemoryStream buffer = new MemoryStream())
            {
                using (XmlWriter writer = XmlWriter.Create(buffer, settings))
                {
                    new XDocument(entry).Save(writer);
                }
                return buffer.ToArray();
            }
        }

        internal static Video FromAtom(XElement entry)
        {
            Video video = new Video();
            video.Id = (string)entry.Element(Atom + "id");
            video.Title = (string)entry.Element(Atom + "title");
            XElement group = entry.Element(Media + "group");
            if (group != null)
            {
                if (video.Title == null)
                    video.Title = (string)group.Element(Media + "title");
                video.Description = (string)group.Element(Media + "description");
                video.VideoId = (string)group.Element(Yt + "videoid");
                video.YouTubeEntry.Private = group.Element(Yt + "private") != null;
                foreach (XElement category in group.Elements(Media + "category"))
                    video.Tags.Add(new MediaCategory(category.Value, (string)category.Attribute("scheme")));
            }
            foreach (XElement link in entry.Elements(Atom + "link"))
            {
                string href = (string)link.Attribute("href");
                if ((string)link.Attribute("rel") == "alternate" && (string)link.Attribute("type") == "text/html" && href != null)
                {
                    video.WatchPage = new Uri(href);
                    break;
                }
            }
            return video;
        }
    }

    public class YouTubeRequestSettings
    {
        public YouTubeRequestSettings(string applicationName, string developerKey, string authSubToken)
        {
            ApplicationName = applicationName;
            DeveloperKey = developerKey;
            AuthSubToken = authSubToken;
        }

        internal string ApplicationName { get; private set; }

        internal string DeveloperKey { get; private set; }

        internal string AuthSubToken { get; private set; }
    }

    public class YouTubeRequest
    {
        const string UploadUrl = "https://uploads.gdata.youtube.com/feeds/api/users/default/uploads";

        readonly YouTubeRequestSettings settings;

        public YouTubeRequest(YouTubeRequestSettings settings)
        {
            if (settings == null)
                throw new ArgumentNullException("settings");
            this.settings = settings;
            Service = new Service(new GDataRequestFactory(settings.ApplicationName));
        }

        public Service Service { get; private set; }

        /// <summary>
        /// Uploads the video's file with its metadata in one multipart request and returns the
        /// entry the service created.
        /// </summary>
        public Video Upload(Video video)
        {
            if (video == null)
                throw new ArgumentNullException("video");
            MediaFileSource source = video.YouTubeEntry.MediaSource;
            if (source == null)
                throw new ArgumentException("The video has no media source.", "video");
            string contentType = String.IsNullOrEmpty(source.ContentType) ? "application/octet-stream" : source.ContentType;
            string boundary = "END_OF_PART_" + Guid.NewGuid().ToString("N");
            byte[] head = Concat(
                Encoding.ASCII.GetBytes("--" + boundary + "\r\nContent-Type: application/atom+xml; charset=UTF-8\r\n\r\n"),
                video.ToAtom(),
                Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\nContent-Type: " + contentType + "\r\nContent-Transfer-Encoding: binary\r\n\r\n"));
            byte[] tail = Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");

            GDataRequestFactory factory = Service.RequestFactory;
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(UploadUrl);
            request.Method = "POST";
            request.Proxy = WebRequest.DefaultWebProxy;
            request.ContentType = "multipart/related; boundary=\"" + boundary + "\"";
            if (factory != null)
            {
                request.Timeout = factory.Timeout;
                request.ReadWriteTimeout = factory.Timeout;
                if (!String.IsNullOrEmpty(factory.UserAgent))
                    request.UserAgent = factory.UserAgent;
            }
            if (!String.IsNullOrEmpty(settings.AuthSubToken))
                request.Headers[HttpRequestHeader.Authorization] = AuthSubUtil.AuthHeader(settings.AuthSubToken, null, "POST", UploadUrl);
            if (!String.IsNullOrEmpty(settings.DeveloperKey))
                request.Headers["X-GData-Key"] = "key=" + settings.DeveloperKey;
            request.Headers["GData-Version"] = "2";
            request.Headers["Slug"] = Slug(source.Name);
            request.AllowWriteStreamBuffering = false;
            request.SendChunked = false;

            using (FileStream file = File.OpenRead(source.Path))
            {
                request.ContentLength = head.Length + file.Length + tail.Length;
                using (Stream body = request.GetRequestStream())
                {
                    body.Write(head, 0, head.Length);
                    file.CopyTo(body, 81920);
                    body.Write(tail, 0, tail.Length);
                }
            }

            string reply = Http.GetText(request);
            XDocument document;
            try
            {
                document = XDocument.Parse(reply);
            }
            catch (XmlException ex)
            {
                throw new GDataRequestException("The upload reply is not an Atom entry: " + ex.Message, reply);
            }
            if (document.Root == null || document.Root.Name != Video.Atom + "entry")
                throw new GDataRequestException("The upload reply is not an Atom entry.", reply);
            Video uploaded = Video.FromAtom(document.Root);
            uploaded.YouTubeEntry.MediaSource = source;
            return uploaded;
        }

        static byte[] Concat(params byte[][] parts)
        {
            using (MemoryStream buffer = new MemoryStream())
            {
                foreach (byte[] part in parts)
                    buffer.Write(part, 0, part.Length);
                return buffer.ToArray();
            }
        }

        /// <summary>
        /// Percent-encodes a file name for the Slug header (printable ASCII stays as it is).
        /// </summary>
        static string Slug(string name)
        {
            StringBuilder slug = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                if (b >= 0x20 && b < 0x7F && b != (byte)'%')
                    slug.Append((char)b);
                else
                    slug.Append('%').Append(b.ToString("X2"));
            }
            return slug.ToString();
        }
    }
}
