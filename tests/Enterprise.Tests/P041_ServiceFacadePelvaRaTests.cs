using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.ServiceFacade.PelvaRa;
using Kingdee.BOS.ServiceFacade.PelvaRa.Print;
using Xunit;

namespace Enterprise.Tests
{
    public class P041_ServiceFacadePelvaRaTests : IClassFixture<WebSiteFixture>
    {
        readonly WebSiteFixture site;

        public P041_ServiceFacadePelvaRaTests(WebSiteFixture site) { this.site = site; }

        [Fact]
        public void ABarcodeCallGoesThroughTheJsonProxyToTheWebHostItWasPointedAtAndTheFacadesAnswerComesBack()
        {
            // With the XML input format off (the default), the proxy hands the call to NewBarcodeServiceProxy,
            // which must carry this proxy's host; the facade answers a service it does not serve with 404.
            var proxy = new BarcodeServiceProxy { HostURL = site.BaseUrl };

            var ex = Assert.Throws<ServiceException>(() => proxy.CalculateBarcodeWidth(new BarcodeParameter(), "4006381333931"));

            Assert.Equal(404, ex.Code);
            Assert.Contains("~/Kingdee.BOS.ServiceFacade.ServicesStub.Print.NewBarcodeService.CalculateBarcodeWidth.common.kdsvc", ex.Message);
        }
    }
}
