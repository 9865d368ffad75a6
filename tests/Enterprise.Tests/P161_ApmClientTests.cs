using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Kingdee.BOS;
using Kingdee.BOS.Apm;
using Kingdee.BOS.ServiceFacade.PelvaRa;
using Xunit;

// Needs a ProjectReference to 161_KingdeeBOSApmClient (the client 013's ServiceContainer creates by name).
namespace Enterprise.Tests
{
    public class P161_ApmClientTests
    {
        [Fact]
        public void AMonitoredCallsTraceGoesThroughTheClientToTheApmServiceOfTheSite()
        {
            // The site's service takes only a token its own login gave, and that login stops at the licence here:
            // a loopback listener answers as the site does for a client it signed in, and keeps what the client sent.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            string path = null, cookie = null, form = null;
            var server = new Thread(() =>
            {
                HttpListenerContext c = listener.GetContext();
                path = c.Request.Url.AbsolutePath;
                cookie = c.Request.Headers["Cookie"];
                form = new StreamReader(c.Request.InputStream).ReadToEnd();
                byte[] body = Encoding.UTF8.GetBytes("true");
                c.Response.OutputStream.Write(body, 0, body.Length);
                c.Response.Close();
            }) { IsBackground = true };
            server.Start();

            string siteSetting = ServiceClientConfig.KDServiceSite;
            Context clientContext = ClientSession.CurrentContext;
            // The client program's part: the site it works with (the setting KDServiceSite) and its signed-in context.
            ServiceClientConfig.KDServiceSite = "http://127.0.0.1:" + port + "/";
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
                Assert.EndsWith("/Kingdee.BOS.Apm.ServicesStub.DispatcherRequestService.Send.common.kdsvc", path);
                Assert.Contains("kdservice-sessionid=p161", cookie);
                Assert.Contains("MonitoredCall", Uri.UnescapeDataString(form));
            }
            finally
            {
                listener.Close();
                ApmConfig.Config = null;
                ServiceClientConfig.KDServiceSite = siteSetting;
                ClientSession.CurrentContext = clientContext;
            }
        }
    }
}
