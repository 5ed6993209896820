using System;
using System.Collections.Generic;
using System.Net;
using AutomaticProxy;
using Xunit;

namespace RalleNo.Tests
{
    public class ProxyTests
    {
        /// <summary>
        /// A pattern must match the whole host, ignoring case, with '*' matching any run of
        /// characters including dots. So "*.corp" fails for "x.corp.net", and "x.corp" fails for
        /// "ax.corp".
        /// </summary>
        [Theory]
        [InlineData("*.corp", "x.corp", true)]
        [InlineData("*.corp", "A.X.CORP", true)]
        [InlineData("*.corp", "x.corp.net", false)]
        [InlineData("x.corp", "ax.corp", false)]
        public void BypassPatternsMatchTheWholeHostWithStarAsWildcard(string pattern, string host, bool expected)
        {
            Assert.Equal(expected, AutoProxy.BypassMatch(new List<string> { pattern }, host));
        }

        /// <summary>
        /// "&lt;local&gt;" matches only host names without a dot.
        /// </summary>
        [Theory]
        [InlineData("intranet", true)]
        [InlineData("intranet.corp", false)]
        public void LocalMatchesOnlyDotlessHosts(string host, bool expected)
        {
            Assert.Equal(expected, AutoProxy.BypassMatch(new List<string> { "<local>" }, host));
        }

        [Fact]
        public void BypassMatchStripsTheScheme()
        {
            // A leading scheme is removed before the host is matched.
            Assert.True(AutoProxy.BypassMatch(new List<string> { "x.corp" }, "http://x.corp"));
        }

        [Fact]
        public void WithoutWinHttpTheFallbackProxyAnswers()
        {
            WebProxy fallback = new WebProxy("http://127.0.0.1:9", false, new[] { "intranet" });
            AutoProxy proxy = new AutoProxy(fallback);
            Uri outside = new Uri("http://www.example.com/");
            Uri inside = new Uri("http://intranet/");
            Assert.Equal(new Uri("http://127.0.0.1:9/"), proxy.GetProxy(outside));
            Assert.False(proxy.IsBypassed(outside));
            // "intranet" is on the fallback proxy's bypass list.
            Assert.True(proxy.IsBypassed(inside));
        }

        [Fact]
        public void WithAProxyAddressTheBypassHostsDecide()
        {
            // Once ProxyAddress is set, BypassHosts decide. As with WebProxy, a bypassed host gets
            // its own address back from GetProxy.
            AutoProxy proxy = new AutoProxy(new WebProxy("http://127.0.0.1:9", false));
            proxy.ProxyAddress = new Uri("http://127.0.0.1:8/");
            proxy.BypassHosts.Add("*.corp");
            Uri outside = new Uri("http://www.example.com/");
            Uri inside = new Uri("http://x.corp/");
            Assert.Equal(proxy.ProxyAddress, proxy.GetProxy(outside));
            Assert.False(proxy.IsBypassed(outside));
            Assert.Equal(inside, proxy.GetProxy(inside));
            Assert.True(proxy.IsBypassed(inside));
        }
    }
}
