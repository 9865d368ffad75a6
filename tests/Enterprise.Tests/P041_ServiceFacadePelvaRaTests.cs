using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.ServiceFacade.PelvaRa;
using Kingdee.BOS.ServiceFacade.PelvaRa.Metadata;
using Kingdee.BOS.ServiceFacade.PelvaRa.Print;
using Kingdee.BOS.ServiceFacade.PelvaRa.Remote;
using Kingdee.BOS.ServiceFacade.PelvaRa.Report;
using Kingdee.BOS.ServiceFacade.PelvaRa.Workflow;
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

        // A loopback server that records each request's path and body and answers 404, except for
        // paths ending in "chunked", which get "hello" in a chunked 200 reply.
        static string Listen(BlockingCollection<string> seen)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    var c = listener.GetContext();
                    using (var r = new StreamReader(c.Request.InputStream)) seen.Add(c.Request.RawUrl + " " + r.ReadToEnd());
                    c.Response.StatusCode = c.Request.RawUrl.EndsWith("chunked") ? 200 : 404;
                    c.Response.SendChunked = true;
                    byte[] body = Encoding.UTF8.GetBytes(c.Response.StatusCode == 200 ? "hello" : "");
                    c.Response.OutputStream.Write(body, 0, body.Length);
                    c.Response.Close();
                }
            }) { IsBackground = true }.Start();
            return url;
        }

        [Fact]
        public void AChunkedReplyReachesTheCallbackOfAnAsyncWebApiRequest()
        {
            var seen = new BlockingCollection<string>();
            var answers = new BlockingCollection<string>();
            new KDBizHttpClient("", new List<object>(), false) { Url = Listen(seen) + "chunked" }.AsyncRequest(answers.Add);
            Assert.True(answers.TryTake(out string answer, 10000));
            Assert.Equal("hello", answer);
        }

        [Fact]
        public void ProxiesSendTheirOwnOperationAndArgumentsAndCallBackWhenTheServerRefuses()
        {
            var seen = new BlockingCollection<string>();
            var answers = new BlockingCollection<string>();
            string url = Listen(seen);

            Assert.ThrowsAny<System.Exception>(() => new SysReportServiceProxy { HostURL = url, Compressed = false }.GetData("TTABLEX", 1, 9));
            Assert.True(seen.TryTake(out string request, 10000));
            Assert.Contains("TTABLEX", request);

            new IBPMFlowModelServiceProxy { HostURL = url }.GetModelByVersion("v1", m => answers.Add("model"));
            Assert.True(seen.TryTake(out request, 10000));
            Assert.Contains(".GetModelByVersion.", request);

            new DataCenterServiceProxy { HostURL = url }.GetMCInfoByClientAsync(i => answers.Add("mc " + (i == null)));
            new WorkflowMetadataServiceProxy { HostURL = url }.GetVariableGroup(g => answers.Add("group " + (g == null)));
            var got = new List<string>();
            for (int i = 0; i < 3 && answers.TryTake(out string a, 10000); i++) got.Add(a);
            got.Sort();
            Assert.Equal(new[] { "group True", "mc True", "model" }, got);
        }

        [Fact]
        public void TheTemplateFlagAndTheBizHostReachTheServerInItsArgumentOrder()
        {
            var seen = new BlockingCollection<string>();
            string url = Listen(seen);

            Assert.ThrowsAny<System.Exception>(() => new MetadataServiceProxy { HostURL = url, Compressed = false }.GetObjectTypeTemplate());
            Assert.True(seen.TryTake(out string request, 10000));
            Assert.Contains("ap2=true", request);

            var query = new Kingdee.BOS.BizTipsInfo.KDBizTipsQueryParameter();
            Assert.ThrowsAny<System.Exception>(() => new BizTipsInfosServiceProxy { HostURL = url, Compressed = false }.GetBizTipsInfos("erp1", query));
            Assert.True(seen.TryTake(out request, 10000));
            Assert.Contains("ap0=%22erp1%22", request);
        }
    }
}
