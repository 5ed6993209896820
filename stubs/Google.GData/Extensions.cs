// Stand-in for the Google Data (GData) .NET client library, written for this program.
// Google.GData.Extensions and its MediaRss part: the tag collection and the media:category tag.
using System;
using System.Collections.ObjectModel;

namespace Google.GData.Extensions
{
    public class ExtensionCollection<T> : Collection<T>
    {
    }
}

namespace Google.GData.Extensions.MediaRss
{
    /// <summary>
    /// A media:category element: the category name and the scheme it belongs to.
    /// </summary>
    public class MediaCategory
    {
        public MediaCategory(string value, string scheme)
        {
            Value = value;
            Scheme = scheme;
        }

        public string Value { get; private set; }

        public string Scheme { get; private set; }
    }
}
