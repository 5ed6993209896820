using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using Xunit;

namespace RalleNo.Tests
{
    public class ConfigTests : IDisposable
    {
        readonly List<string> files = new List<string>();

        public void Dispose()
        {
            foreach (string file in files)
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// keyValues must alternate key and value; an odd count throws at keyValues[i + 1]. Each
        /// call writes a new temp file, which Dispose deletes.
        /// </summary>
        Configuration Open(params string[] keyValues)
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".config");
            files.Add(path);
            string adds = "";
            for (int i = 0; i < keyValues.Length; i += 2)
            {
                adds += "<add key=\"" + keyValues[i] + "\" value=\"" + keyValues[i + 1] + "\" />";
            }
            File.WriteAllText(path, "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><appSettings>" + adds + "</appSettings></configuration>");
            ExeConfigurationFileMap map = new ExeConfigurationFileMap { ExeConfigFilename = path };
            return ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
        }

        /// <summary>
        /// GetBool gives 1 or 0 for the listed words in any letter case, and -1 for any other word.
        /// </summary>
        [Theory]
        [InlineData("TRUE", 1)]
        [InlineData("1", 1)]
        [InlineData("On", 1)]
        [InlineData("yes", 1)]
        [InlineData("False", 0)]
        [InlineData("0", 0)]
        [InlineData("OFF", 0)]
        [InlineData("No", 0)]
        [InlineData("maybe", -1)]
        public void GetBoolReadsTheWordsInAnyCase(string word, int expected)
        {
            AppConfig config = new AppConfig { Settings = Open("flag", word) };
            Assert.Equal(expected, config.GetBool("flag"));
        }

        /// <summary>
        /// A value in the file beats a default, a default is used only when the file lacks the key,
        /// and a key found nowhere gives -1.
        /// </summary>
        [Fact]
        public void GetBoolUsesDefaultsOnlyForKeysMissingFromTheFile()
        {
            AppConfig config = new AppConfig { Settings = Open("inFile", "off") };
            config.Defaults["inFile"] = "on";
            config.Defaults["onlyDefault"] = "yes";
            Assert.Equal(0, config.GetBool("inFile"));
            Assert.Equal(1, config.GetBool("onlyDefault"));
            Assert.Equal(-1, config.GetBool("nowhere"));
        }

        /// <summary>
        /// The first answer for a name is kept: neither a new Settings file nor a new default
        /// changes it, not even a cached -1. Only SetBool replaces it.
        /// </summary>
        [Fact]
        public void GetBoolCachesTheFirstAnswer()
        {
            AppConfig config = new AppConfig { Settings = Open("flag", "on") };
            Assert.Equal(1, config.GetBool("flag"));
            Assert.Equal(-1, config.GetBool("unset"));
            config.Settings = Open("flag", "off", "unset", "on");
            config.Defaults["flag"] = "off";
            Assert.Equal(1, config.GetBool("flag"));
            Assert.Equal(-1, config.GetBool("unset"));
            config.SetBool("flag", 0);
            Assert.Equal(0, config.GetBool("flag"));
        }

        /// <summary>
        /// GetString caches the raw text under the same name, and GetBool then gives -1 rather than
        /// reading "on".
        /// </summary>
        [Fact]
        public void GetBoolAnswersMinusOneForAStringCachedUnderItsName()
        {
            AppConfig config = new AppConfig { Settings = Open("flag", "on") };
            Assert.Equal("on", config.GetString("flag"));
            Assert.Equal(-1, config.GetBool("flag"));
        }

        /// <summary>
        /// A youTube value of 1 or 0 decides, -1 falls to extras, and when both are -1
        /// YouTubeEnabled decides.
        /// </summary>
        [Theory]
        [InlineData(1, 0, false, true)]
        [InlineData(0, 1, true, false)]
        [InlineData(-1, 1, false, true)]
        [InlineData(-1, 0, true, false)]
        [InlineData(-1, -1, true, true)]
        public void ShowYouTubeTakesTheYouTubeSettingThenExtrasThenTheDefault(int youTube, int extras, bool enabled, bool expected)
        {
            // This is the shared singleton's config. Its entries and YouTubeEnabled are saved here
            // and restored in finally, and keys that were absent stay absent, so other tests see
            // the old state.
            AppConfig config = SocialContext.Instance.Config;
            object oldYouTube, oldExtras;
            bool hadYouTube = config.dict.TryGetValue("youTube", out oldYouTube);
            bool hadExtras = config.dict.TryGetValue("extras", out oldExtras);
            bool oldEnabled = YouTubeUtil.YouTubeEnabled;
            try
            {
                config.SetBool("youTube", youTube);
                config.SetBool("extras", extras);
                YouTubeUtil.YouTubeEnabled = enabled;
                Assert.Equal(expected, YouTubeUtil.ShowYouTube);
            }
            finally
            {
                YouTubeUtil.YouTubeEnabled = oldEnabled;
                config.dict.Remove("youTube");
                config.dict.Remove("extras");
                if (hadYouTube) config.dict["youTube"] = oldYouTube;
                if (hadExtras) config.dict["extras"] = oldExtras;
            }
        }
    }
}
