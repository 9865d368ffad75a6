/*
 * Checks that SCMBackAppService.CancelTask sends its call to the site named by the ComputeSiteUrl
 * setting. The test writes a temporary config file that points ComputeSiteUrl at the fixture's web
 * host, creates an application domain that uses that file, and runs CancelGoesToTheComputeSite
 * there through a FreshDomain.Runner. The domain is unloaded and the file deleted afterwards, even
 * if the test fails.
 */
using System;
using System.IO;
using IxbeNo.SCM.App.BackService;
using Kingdee.BOS;
using Kingdee.BOS.ServiceFacade.PelvaRa;
using Xunit;

namespace Enterprise.Tests
{
    public class P008_SCMAppBackServiceTests : IClassFixture<WebSiteFixture>
    {
        readonly WebSiteFixture site;

        public P008_SCMAppBackServiceTests(WebSiteFixture site) { this.site = site; }

        [Fact]
        public void ACancelIsRoutedToTheBackServiceStubOnTheComputeSiteTheSettingNames()
        {
            // The compute site is the setting ComputeSiteUrl: a domain whose config file points it at the web host.
            string config = Path.Combine(Path.GetTempPath(), "p008_" + Guid.NewGuid().ToString("N") + ".config");
            File.WriteAllText(config, "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><appSettings>"
                + "<add key=\"ComputeSiteUrl\" value=\"" + site.BaseUrl + "\" /></appSettings></configuration>");
            AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
            setup.ConfigurationFile = config;
            AppDomain domain = AppDomain.CreateDomain("p008", null, setup);
            try
            {
                var runner = (FreshDomain.Runner)domain.CreateInstanceAndUnwrap(typeof(FreshDomain.Runner).Assembly.FullName, typeof(FreshDomain.Runner).FullName);
                // Run reports the outcome across the domain boundary as a string; null means the
                // method ran without failing.
                string failure = runner.Run(CancelGoesToTheComputeSite);
                Assert.Null(failure);
            }
            finally
            {
                AppDomain.Unload(domain);
                File.Delete(config);
            }
        }

        static void CancelGoesToTheComputeSite()
        {
            var service = new SCMBackAppService();

            // The facade serves no SCM back service, so it answers 404 for exactly the routed name.
            var ex = Assert.Throws<ServiceException>(() => service.CancelTask(new Context(), "T-008"));

            Assert.Equal(404, ex.Code);
            // The message carries the service route, which is built from the CancelTask method
            // name with a .common.kdsvc suffix.
            Assert.Contains("~/IxbeNo.SCM.WebApi.ServicesStub.BackService.SCMBackService.CancelTask.common.kdsvc", ex.Message);
        }
    }
}
