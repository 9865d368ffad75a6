using Xunit;

namespace Enterprise.Tests
{
    public class P044_ServiceFacadeTests : IClassFixture<WebSiteFixture>
    {
        readonly WebSiteFixture site;

        public P044_ServiceFacadeTests(WebSiteFixture site) { this.site = site; }

        [Fact]
        public void AnUnknownServiceIsAnsweredWithTheFacadesNotFoundMessage()
        {
            var (status, body) = site.Post("Kingdee.BOS.Nope.Do.common.kdsvc", "parameters=%5B%5D", "t1");
            Assert.Equal(404, status);
            Assert.Contains("showConfirm", body);
            Assert.Contains("Kingdee.BOS.Nope.Do.common.kdsvc", body);
        }
    }
}
