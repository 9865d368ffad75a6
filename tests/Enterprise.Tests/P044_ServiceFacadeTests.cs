using Xunit;

namespace Enterprise.Tests
{
    public class P044_ServiceFacadeTests : IClassFixture<WebSiteFixture>
    {
        readonly WebSiteFixture site;

        public P044_ServiceFacadeTests(WebSiteFixture site) { this.site = site; }

        const string Send = "Kingdee.BOS.Apm.ServicesStub.DispatcherRequestService.Send.common.kdsvc";

        [Fact]
        public void ARequestReachesTheAuthServiceThroughThePipelineAndItsAnswerComesBackSerialised()
        {
            // A service that needs no login: a user token that no login gave finds no context.
            var (status, body) = site.Post("Kingdee.BOS.WebApi.ServicesStub.AuthService.ValidateUserToken.common.kdsvc", "ap0=%22t1%22", "t1");
            Assert.Equal(200, status);
            Assert.Equal("null", body);
        }

        [Fact]
        public void AServiceThatNeedsLoginRefusesAnEmptyTokenAndOneThatNoLoginGave()
        {
            var (status, body) = site.Post(Send, "parameters=%5B%5B%5D%5D");
            Assert.Equal(403, status);
            Assert.Contains("showConfirm", body);
            (status, body) = site.Post(Send, "ap0=%5B%5D", "t1");
            Assert.Equal(403, status);
            Assert.Contains("showConfirm", body);
        }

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
