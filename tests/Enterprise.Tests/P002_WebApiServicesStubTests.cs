using System;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The Web API login of Kingdee.BOS.WebApi.ServicesStub, registered in the site's kdservice registry, asked
    /// through the service facade on loopback. The sign-in stand-in signs a user of T_SEC_USER in (no password: the
    /// sign-in service is not had); 002's login then meets the licence checks, which stay in force and refuse.
    /// </summary>
    public class P002_WebApiServicesStubTests : IClassFixture<WebSiteFixture>
    {
        readonly WebSiteFixture site;

        public P002_WebApiServicesStubTests(WebSiteFixture site) { this.site = site; }

        const string ValidateUser = "Kingdee.BOS.WebApi.ServicesStub.AuthService.ValidateUser.common.kdsvc";

        static string Parameters(string json) { return "parameters=" + Uri.EscapeDataString(json); }

        // The site and the tests share the local database (KDDBConnectionString); the user table is the test's own.
        static void CreateUsers()
        {
            var ctx = new Context();
            DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_SEC_USER");
            DBUtils.Execute(ctx, "CREATE TABLE T_SEC_USER (FUSERID BIGINT, FNAME VARCHAR(80), FUSERTYPE VARCHAR(10))");
            DBUtils.Execute(ctx, "INSERT INTO T_SEC_USER VALUES (100, 'Administrator', '1')");
        }

        static void DropUsers()
        {
            DBUtils.Execute(new Context(), "DROP TABLE IF EXISTS T_SEC_USER");
        }

        [Fact]
        public void ValidateUserSignsTheUserInAndAnswersTheLicenceChecksRefusalSerialised()
        {
            FreshDomain.Run(CreateUsers);
            try
            {
                var (status, body) = site.Post(ValidateUser, Parameters("[\"100001\",\"Administrator\",\"888888\",2052]"));
                Assert.Equal(200, status);
                Assert.StartsWith("{\"LoginResultType\":0,\"Message\":\"The organisation features are not licensed.\"", body);
                Assert.Contains("\"UserName\":\"Administrator\"", body);

                (status, body) = site.Post(ValidateUser, Parameters("[\"100001\",\"Nobody\",\"888888\",2052]"));
                Assert.Equal(200, status);
                Assert.StartsWith("{\"LoginResultType\":0,\"Message\":\"The user is not known to the local data centre.\"", body);
                Assert.Contains("\"Context\":null", body);
            }
            finally
            {
                FreshDomain.Run(DropUsers);
            }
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
