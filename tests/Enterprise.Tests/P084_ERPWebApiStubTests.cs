using System;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// SYNEVO.ERPWebApi.Stub's SQL service, registered in the site's kdservice registry, asked through the facade:
    /// a token that no login on the site gave is refused before any SQL runs.
    /// </summary>
    public class P084_ERPWebApiStubTests : IClassFixture<WebSiteFixture>
    {
        readonly WebSiteFixture site;

        public P084_ERPWebApiStubTests(WebSiteFixture site) { this.site = site; }

        [Fact]
        public void ExecutDataSetWithATokenThatNoLoginGaveIsRefusedAndRunsNoSql()
        {
            var (status, body) = site.Post("SYNEVO.ERPWebApi.Stub.CustomWebApiService.ExecutDataSet.common.kdsvc",
                "parameters=" + Uri.EscapeDataString("[\"0A1B2C3D4E5F6071\"]"), "t1");
            Assert.Equal(403, status);
            Assert.DoesNotContain("resultCode", body);
        }
    }
}
