using System;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// SYNEVO.ERPWebApi.Stub's SQL service, registered in the site's kdservice registry, asked through the facade:
    /// without a signed-in context it runs no SQL.
    /// </summary>
    public class P084_ERPWebApiStubTests : IClassFixture<WebSiteFixture>
    {
        readonly WebSiteFixture site;

        public P084_ERPWebApiStubTests(WebSiteFixture site) { this.site = site; }

        [Fact]
        public void ExecutDataSetWithoutASignedInContextAsksForALoginAndRunsNoSql()
        {
            var (status, body) = site.Post("SYNEVO.ERPWebApi.Stub.CustomWebApiService.ExecutDataSet.common.kdsvc",
                "parameters=" + Uri.EscapeDataString("[\"0A1B2C3D4E5F6071\"]"), "t1");
            Assert.Equal(200, status);
            Assert.Equal("{\"resultCode\":\"0010\",\"resultMsg\":\"请重新登录！\",\"data\":null}", body);
        }
    }
}
