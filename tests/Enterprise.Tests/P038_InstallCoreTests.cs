using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Kingdee.BOS.Install.Core;
using Xunit;

namespace Enterprise.Tests
{
    public class P038_InstallCoreTests
    {
        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private static (int status, string body) Send(string url, string post = null)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Timeout = 10000;
            if (post != null)
            {
                request.Method = "POST";
                byte[] data = Encoding.UTF8.GetBytes(post);
                using (var s = request.GetRequestStream()) s.Write(data, 0, data.Length);
            }
            HttpWebResponse response;
            try { response = (HttpWebResponse)request.GetResponse(); }
            catch (WebException ex) when (ex.Response != null) { response = (HttpWebResponse)ex.Response; }
            using (response)
            using (var reader = new System.IO.StreamReader(response.GetResponseStream()))
                return ((int)response.StatusCode, reader.ReadToEnd());
        }

        [Fact]
        public void TheHttpServiceAnswersADeployRequestOnLoopbackThroughItsHandler()
        {
            string root = "http://127.0.0.1:" + FreePort() + "/";
            var service = new HttpService { HostUrl = new List<string> { root } };
            service.DepHander = req => req.Identity == "boom"
                ? throw new InvalidOperationException("no disk")
                : new CommonHttpResponse { Data = "hello " + req.Identity + "/" + req.Data };
            service.Start();
            try
            {
                (int status, string body) answer = (0, null);
                for (int i = 0; i < 50 && answer.status == 0; i++)
                {
                    try { answer = Send(root + "K3Cloud/CDPService.dep", "{\"Identity\":\"node1\",\"Data\":\"v8\"}"); }
                    catch (WebException) { Thread.Sleep(100); }
                }
                Assert.Equal(200, answer.status);
                Assert.Equal("{\"Code\":\"0\",\"Data\":\"hello node1/v8\",\"Msg\":\"\"}", answer.body);

                Assert.Equal((200, "1"), Send(root + "GetDeployVersion.dep"));
                string failed = Send(root + "x/common", "{\"Identity\":\"boom\"}").body;
                Assert.Contains("\"Code\":\"-1\"", failed);
                Assert.Contains("no disk", failed);
                Assert.Equal(404, Send(root + "nothing.here").status);
            }
            finally
            {
                service.Stop();
            }
        }

        private static SocketClientManager Client(int port, Action<string> onReply)
        {
            var client = new SocketClientManager("127.0.0.1", port);
            client.OperHander = (guid, msg, version) => onReply(msg);
            Assert.Equal(SocketError.Success, client.Connect());
            return client;
        }

        [Fact]
        public void TheSocketServerTakesItsListenAddressFromTheSetting()
        {
            FreshDomain.Run(ListenAddressFromSetting); // it reads appSettings
        }

        private static void ListenAddressFromSetting()
        {
            Assert.Equal(IPAddress.Loopback, new SocketServiceManager(FreePort(), 4).Address);
        }

        [Fact]
        public void TheSocketServerAnswersEachClientAndDropsAnUnsignedMessage()
        {
            int port = FreePort();
            var server = new SocketServiceManager(new IPEndPoint(IPAddress.Loopback, port), 4);
            var requests = new List<string>();
            server.OperHander = (guid, msg, version) => { lock (requests) requests.Add(msg); server.SendMsg(guid, "echo:" + msg, null); };
            server.Start();
            try
            {
                var replies = new System.Collections.Concurrent.BlockingCollection<string>();
                SocketClientManager first = Client(port, replies.Add), second = Client(port, replies.Add);
                first.SendMsg("ping", null);
                Assert.True(replies.TryTake(out string reply, 10000));
                Assert.Equal("echo:ping", reply);
                // When one client leaves, the server still serves the others.
                first.Disconnect();
                Thread.Sleep(200);
                second.SendMsg("pong", null);
                Assert.True(replies.TryTake(out reply, 10000));
                Assert.Equal("echo:pong", reply);
                second.Disconnect();
                // Disposing one client leaves the next one able to connect.
                second.Dispose();
                Client(port, replies.Add).Disconnect();

                // Protocol 2 carries a signature that must verify against the cloud key; a forged one closes the connection.
                byte[] body = Encoding.UTF8.GetBytes("install");
                byte[] forged = new SocketMessageHandler_2().FormateMsg("install", new Dictionary<string, object> { { "HA", SocketHelper.GetMsgHash(body) }, { "SG", Convert.ToBase64String(new byte[128]) } });
                using (var raw = new TcpClient("127.0.0.1", port))
                {
                    raw.ReceiveTimeout = 10000;
                    raw.GetStream().Write(forged, 0, forged.Length);
                    Assert.Equal(0, raw.GetStream().Read(new byte[16], 0, 16));
                }
                lock (requests) Assert.Equal(new[] { "ping", "pong" }, requests);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void TheSocketServerTakesEveryMessageOfOneWriteIncludingThoseAfterAHeartbeat()
        {
            int port = FreePort();
            var server = new SocketServiceManager(new IPEndPoint(IPAddress.Loopback, port), 4);
            var requests = new System.Collections.Concurrent.BlockingCollection<string>();
            server.OperHander = (guid, msg, version) => requests.Add(msg);
            server.Start();
            try
            {
                var handler = new SocketMessageHandler_1();
                var stream = new List<byte>(handler.FormateHeatBit(false, null));
                stream.AddRange(handler.FormateMsg("ping", null));
                stream.AddRange(handler.FormateMsg("pong", null));
                using (var raw = new TcpClient("127.0.0.1", port))
                {
                    raw.GetStream().Write(stream.ToArray(), 0, stream.Count);
                    var got = new List<string>();
                    for (int i = 0; i < 2 && requests.TryTake(out string request, 10000); i++) got.Add(request);
                    got.Sort(StringComparer.Ordinal); // each message is handed on asynchronously
                    Assert.Equal(new[] { "ping", "pong" }, got);
                }
            }
            finally
            {
                server.Stop();
            }
        }

        public class Part
        {
            public string Name { get; set; }
            public int Qty { get; set; }
            public List<Part> Items { get; set; }
        }

        [Fact]
        public void TheWebApiConverterWritesObjectsAndListsThatItReadsBack()
        {
            var part = new Part { Name = "bolt", Qty = 3, Items = new List<Part> { new Part { Name = "nut", Qty = 2 } } };
            string json = Kingdee.BOS.Install.Core.WebApi.JsonConvert.SerializeObject(part);
            Part back = Kingdee.BOS.Install.Core.WebApi.JsonConvert.DeserializeObject<Part>(json, typeof(Part));
            Assert.Equal(("bolt", 3, "nut", 2), (back.Name, back.Qty, back.Items[0].Name, back.Items[0].Qty));
            Assert.Equal("[1,2]", Kingdee.BOS.Install.Core.WebApi.JsonConvert.SerializeObject(new List<int> { 1, 2 }));
            Assert.Equal("[1,2]", Kingdee.BOS.Install.Core.WebApi.JsonConvert.SerializeObject(new[] { 1, 2 }));
            Assert.Equal("bolt", Kingdee.BOS.Install.Core.WebApi.JsonConvert.SerializeObject("bolt"));
        }

        [Fact]
        public void SiteArgumentsWithSlashesInAPathStayValuesAndAreNotTakenAsSwitches()
        {
            SiteModel model = SiteModel.Parse(new[] { "mode=site", "path=D:/release/queue" });
            Assert.False(model.Remove);
            Assert.False(model.Quiet);
            Assert.Equal("D:/release/queue", model.LocalPath);
            Assert.Equal(SiteMode.Website, model.Mode);
            Assert.True(SiteModel.Parse(new[] { "/r" }).Remove);
        }

        [Fact]
        public void AStartArgumentCopiedPerPackageKeepsTheCallersCrossUpgradeChoice()
        {
            StartArg copy = new StartArg { IsUpgrade = true }.CopyBaseTo<StartArg>();
            Assert.True(copy.IsUpgrade);
            Assert.False(copy.CrossUpgrade);
            Assert.True(new StartArg { CrossUpgrade = true }.CopyBaseTo<StartArg>().CrossUpgrade);
        }
    }
}
