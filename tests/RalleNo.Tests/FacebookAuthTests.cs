using System;
using System.Collections.Specialized;
using System.Web;
using Xunit;

namespace RalleNo.Tests
{
    public class FacebookAuthTests
    {
        /// <summary>
        /// Only a result on this redirect page is treated as the end of sign-in.
        /// </summary>
        const string Success = "https://www.facebook.com/connect/login_success.html";

        [Fact]
        public void TokenInTheFragmentIsASuccess()
        {
            FacebookAuthTool tool = new FacebookAuthTool();
            // An expires_in of 0 does not stop this from counting as a success.
            Assert.Equal(FacebookAuthStatus.Success, tool.ProcessResult(new Uri(Success + "#access_token=abc&expires_in=0")));
            Assert.Equal("abc", tool.AccessToken);
            Assert.True(tool.Authorized);
        }

        [Fact]
        public void TheFragmentWinsOverTheQuery()
        {
            FacebookAuthTool tool = new FacebookAuthTool();
            tool.ProcessResult(new Uri(Success + "?access_token=old#access_token=abc"));
            Assert.Equal("abc", tool.AccessToken);
        }

        /// <summary>
        /// "%20%20" decodes to two spaces, so an empty or blank token counts as Error, as does an
        /// error answer that has no token.
        /// </summary>
        [Theory]
        [InlineData("#access_token=")]
        [InlineData("#access_token=%20%20")]
        [InlineData("?error=access_denied&error_description=denied")]
        public void AMissingOrBlankTokenIsAnError(string result)
        {
            FacebookAuthTool tool = new FacebookAuthTool();
            Assert.Equal(FacebookAuthStatus.Error, tool.ProcessResult(new Uri(Success + result)));
            Assert.False(tool.Authorized);
        }

        [Fact]
        public void AnyOtherPageIsStillRunning()
        {
            FacebookAuthTool tool = new FacebookAuthTool();
            // A token on any page other than the redirect page is ignored, and the status stays
            // None.
            Assert.Equal(FacebookAuthStatus.None, tool.ProcessResult(new Uri("https://www.facebook.com/dialog/oauth#access_token=abc")));
        }

        [Fact]
        public void TheStatusExpiresAfterTheCacheDuration()
        {
            FacebookAuthTool tool = new FacebookAuthTool();
            tool.ProcessResult(new Uri(Success + "#access_token=abc"));
            // Moving AuthTime back past AuthCacheDuration makes the tool forget the sign-in: not
            // authorized, status None and no token.
            tool.AuthTime = DateTime.Now - tool.AuthCacheDuration - TimeSpan.FromMinutes(1);
            Assert.False(tool.Authorized);
            Assert.Equal(FacebookAuthStatus.None, tool.AuthStatus);
            Assert.Null(tool.AccessToken);
        }

        [Fact]
        public void AuthUrlAsksForATokenSentToTheSuccessPage()
        {
            FacebookAuthTool tool = new FacebookAuthTool { AppId = "12345" };
            // response_type=token asks for the token in the redirect's fragment, which is where
            // ProcessResult reads it first.
            NameValueCollection query = HttpUtility.ParseQueryString(new Uri(tool.AuthUrl).Query);
            Assert.Equal("12345", query["client_id"]);
            Assert.Equal(Success, query["redirect_uri"]);
            Assert.Equal("token", query["response_type"]);
        }
    }
}
