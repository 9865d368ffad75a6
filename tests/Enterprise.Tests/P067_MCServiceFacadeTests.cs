using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Kingdee.BOS.MC.ServiceFacade.PelvaRa;
using Xunit;

namespace Enterprise.Tests
{
    public class P067_MCServiceFacadeTests
    {
        /// <summary>Answers one POST on a free loopback port; hands back its URL path and form fields.</summary>
        static Task<(string path, NameValueCollection form)> AnswerOnce(out string baseUrl, int status, string reply)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            baseUrl = "http://127.0.0.1:" + port + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(baseUrl);
            listener.Start();
            return Task.Run(() =>
            {
                try
                {
                    HttpListenerContext ctx = listener.GetContext();
                    string body;
                    using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
                    byte[] data = Encoding.UTF8.GetBytes(reply);
                    ctx.Response.StatusCode = status;
                    ctx.Response.ContentType = "text/plain; charset=utf-8";
                    ctx.Response.ContentLength64 = data.Length;
                    // Closed after the answer: Mono's listener may otherwise write to the kept-alive connection as it closes.
                    ctx.Response.KeepAlive = false;
                    ctx.Response.OutputStream.Write(data, 0, data.Length);
                    ctx.Response.Close();
                    return (ctx.Request.Url.AbsolutePath, HttpUtility.ParseQueryString(body));
                }
                finally
                {
                    listener.Close();
                }
            });
        }

        [Fact]
        public void RegistBusinessAppServerPostsItsArgumentsToTheManagementCentreAndReadsTheResultBack()
        {
            var served = AnswerOnce(out string url, 200, "{\"Successful\":true,\"Message\":\"registered\",\"Result\":\"app-7\"}");
            var proxy = new ManagementCenterServiceProxy { HostURL = url };

            var result = proxy.RegistBusinessAppServer("PC-1", "127.0.0.1", "http://127.0.0.1/k3cloud/");

            Assert.True(served.Wait(30000), "no request reached the listener");
            var (path, form) = served.Result;
            Assert.Equal("/Kingdee.BOS.MC.ServiceFacade.ServicesStub.ManagementCenterService.RegistBusinessAppServer.common.kdsvc", path);
            Assert.Equal(new[] { "\"PC-1\"", "\"127.0.0.1\"", "\"http://127.0.0.1/k3cloud/\"" }, new[] { form["ap0"], form["ap1"], form["ap2"] });
            Assert.True(result.Successful, result.Result);
            Assert.Equal("registered", result.Message);
            Assert.Equal("app-7", result.Result);
        }

        [Fact]
        public void NewIdsAreMadeLocallyWhenTheObjectIdServiceFails()
        {
            var served = AnswerOnce(out string url, 500, "down");
            var proxy = new ObjectIdServiceProxy { HostURL = url };

            string[] ids = proxy.GenerateNewId(3);

            Assert.True(served.Wait(30000), "no request reached the listener");
            var (path, form) = served.Result;
            Assert.Equal("/Kingdee.BOS.MC.ServiceFacade.ServicesStub.ObjectIdService.GenerateNewId.common.kdsvc", path);
            Assert.Equal("3", form["ap0"]);
            Assert.Equal(3, ids.Length);
            Assert.Equal(3, ids.Distinct().Count());
            Assert.All(ids, id => Assert.Matches("^[0-9a-f]{24}$", id));
        }

        [Fact]
        public void AFailedHealthCentreReadReturnsItsStatusAndMessage()
        {
            var served = AnswerOnce(out string url, 200, "{\"Successful\":false,\"Message\":\"host not found\",\"Result\":\"no data collected\"}");
            var proxy = new Kingdee.BOS.MC.ServiceFacade.PelvaRa.HealthCenter.HealthCenterProxy { HostURL = url };

            var result = proxy.GetHealthCenterDatas("h1", "app", "cpu");

            Assert.True(served.Wait(30000), "no request reached the listener");
            Assert.Equal("/Kingdee.BOS.MC.ServiceFacade.ServicesStub.HealthCenter.HealthCenterService.GetHealthCenterDatas.common.kdsvc", served.Result.path);
            Assert.False(result.Successful);
            Assert.Equal("host not found", result.Message);
        }
    }
}
