using System;
using System.Reflection;
using System.Threading;
using Kingdee.BOS;
using Kingdee.BOS.Apm;
using Kingdee.BOS.ServiceFacade.PelvaRa;
using Xunit;

// Needs a ProjectReference to 161_KingdeeBOSApmClient (the client 013's ServiceContainer creates by name).
namespace Enterprise.Tests
{
    public class P161_ApmClientTests : IClassFixture<WebSiteFixture>
    {
        readonly WebSiteFixture site;

        public P161_ApmClientTests(WebSiteFixture site) { this.site = site; }

        [Fact]
        public void AMonitoredCallsTraceGoesThroughTheClientToTheApmServiceOfTheSite()
        {
            string siteSetting = ServiceClientConfig.KDServiceSite;
            Context clientContext = ClientSession.CurrentContext;
            // The client program's part: the site it works with (the setting KDServiceSite) and its signed-in context.
            ServiceClientConfig.KDServiceSite = site.BaseUrl;
            ClientSession.CurrentContext = new Context { UserToken = "p161" };
            ApmConfig.InitConfig(new ApmConfig { DbInfo = new DbInfo("p161", "p161", 161), RequestId = "p161", TraceId = "p161-trace" });
            try
            {
                using (new ApmWatcher("Enterprise.Tests.P161", "MonitoredCall", null))
                {
                    Thread.Sleep(5);
                }

                // The dispatcher's worker sends the batch through the client; only a batch the service took marks a send.
                IDispatcher dispatcher = ApgaldeRoHelper.GetQueueDispatcherInst();
                FieldInfo lastSend = typeof(AsyncQueueDispatcher).GetField("_lastSendTime", BindingFlags.Instance | BindingFlags.NonPublic);
                for (int i = 0; i < 300 && (DateTime)lastSend.GetValue(dispatcher) == DateTime.MinValue; i++)
                {
                    Thread.Sleep(100);
                }
                Assert.NotEqual(DateTime.MinValue, (DateTime)lastSend.GetValue(dispatcher));
            }
            finally
            {
                ApmConfig.Config = null;
                ServiceClientConfig.KDServiceSite = siteSetting;
                ClientSession.CurrentContext = clientContext;
            }
        }
    }
}
