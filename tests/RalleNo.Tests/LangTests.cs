using System.Globalization;
using System.Threading;
using RalleNo.Lang;
using Xunit;

namespace RalleNo.Tests
{
    public class LangTests
    {
        /// <summary>
        /// The English text of MissingPhotoId, expected for every language that has no translation
        /// of its own.
        /// </summary>
        const string English = "No photo id came back from the server.";

        [Theory]
        [InlineData("pl-PL")]
        [InlineData("fr-FR")]
        [InlineData("de-DE")]
        public void LanguagesWithoutTranslationsShowTheEnglishText(string name)
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            CultureInfo uiCulture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Assert.NotNull(SocialContext.Instance);
                CultureInfo language = new CultureInfo(name);
                // Both the lookup with an explicit culture and the property, which uses
                // CurrentUICulture, must fall back to English.
                Assert.Equal(English, LangResourceManager.Instance.GetString("MissingPhotoId", language));
                Thread.CurrentThread.CurrentUICulture = language;
                Assert.Equal(English, Lang.Resources.MissingPhotoId);
            }
            finally
            {
                // Both cultures are restored so that later tests on this thread run with the
                // earlier settings.
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = uiCulture;
            }
        }

        [Theory]
        [InlineData("en-GB", "Authorize")]
        [InlineData("fr-FR", "Autoriser")]
        public void DefaultMessageIsTheEnglishTextOnlyForEnglish(string name, string expected)
        {
            CultureInfo uiCulture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(name);
                // The first argument is returned only for an English UI language. en-GB counts as
                // English, so the match is on the language, not the region.
                Assert.Equal(expected, LangResourceManager.DefaultMessage("Authorize", "Autoriser"));
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = uiCulture;
            }
        }
    }
}
