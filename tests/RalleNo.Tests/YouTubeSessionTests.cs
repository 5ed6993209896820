using System;
using Xunit;

namespace RalleNo.Tests
{
    public class YouTubeSessionTests
    {
        [Fact]
        public void ATokenSetNowIsAuthorized()
        {
            // Setting a token stamps AuthTime with now, so it is authorized at once.
            YouTubeSession session = new YouTubeSession { SessionToken = "token" };
            Assert.True(session.Authorized);
            Assert.Equal("token", session.SessionToken);
        }

        [Theory]
        [InlineData(-31)]
        [InlineData(5)]
        public void ATokenOutsideTheCacheWindowIsDropped(int minutes)
        {
            YouTubeSession session = new YouTubeSession { SessionToken = "token" };
            session.AuthTime = DateTime.Now.AddMinutes(minutes);
            Assert.False(session.Authorized);
            Assert.Null(session.SessionToken);
        }

        [Theory]
        [InlineData(null)]
        [InlineData("")]
        public void NoTokenResetsAuthTime(string token)
        {
            // Null and empty both count as no token.
            YouTubeSession session = new YouTubeSession { SessionToken = "token" };
            session.SessionToken = token;
            Assert.Equal(DateTime.MinValue, session.AuthTime);
            Assert.False(session.Authorized);
        }
    }
}
