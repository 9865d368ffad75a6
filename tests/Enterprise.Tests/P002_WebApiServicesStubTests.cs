using System;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The Web API login of Kingdee.BOS.WebApi.ServicesStub, registered in the site's kdservice registry, asked
    /// through the service facade on loopback. The sign-in service behind it is a stand-in that refuses every login.
    /// </summary>
    public class P002_WebApiServicesStubTests : IClassFixture<WebSiteFixture>
    {
        readonly WebSiteFixture site;

        public P002_WebApiServicesStubTests(WebSiteFixture site) { this.site = site; }

        const string ValidateUser = "Kingdee.BOS.WebApi.ServicesStub.AuthService.ValidateUser.common.kdsvc";

        static string Parameters(string json) { return "parameters=" + Uri.EscapeDataString(json); }

        [Fact]
        public void ValidateUserAnswersTheRefusedLoginResultSerialised()
        {
            var (status, body) = site.Post(ValidateUser, Parameters("[\"100001\",\"Administrator\",\"888888\",2052]"));
            Assert.Equal(200, status);
            Assert.StartsWith("{\"LoginResultType\":0,", body);
            Assert.Contains("\"Context\":null", body);
        }

        [Fact]
        public void ValidateUserWithoutAnAccountIdAnswersTheStubsOwnError()
        {
            var (status, body) = site.Post(ValidateUser, Parameters("[\"\",\"Administrator\",\"888888\",2052]"));
            Assert.Equal(500, status);
            Assert.Contains("没有指定数据中心。", body);
        }
    }
}
