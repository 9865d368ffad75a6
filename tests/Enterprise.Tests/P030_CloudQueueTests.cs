/*
 * Sends messages through the cloud queue and checks they arrive. Each test connects a receiving
 * client, subscribes to its received event, sends one message through the matching send path and
 * waits up to ten seconds for the handler to signal. The handler stores the message, sets
 * IsAcknowledge and then sets the event, so the asserts only run after delivery has happened. A
 * timed-out wait fails the test before received is read. The second test checks that the sender's
 * Context, including its LightApp and WXApp parts, travels with a Web API log entry.
 */
using System.Threading;
using Kingdee.BOS;
using Kingdee.BOS.CloudQueue;
using Kingdee.BOS.CloudQueue.Client;
using Kingdee.BOS.Core.Schedules;
using Kingdee.BOS.LogPlatform;
using Xunit;

namespace Enterprise.Tests
{
    public class P030_CloudQueueTests
    {
        [Fact]
        public void AMessageSentByTheSendClientReachesTheReceiveClient()
        {
            AsyncMessage received = null;
            var arrived = new ManualResetEventSlim();
            using (var receiver = new MessageReciveClient())
            {
                receiver.MSMessageRecived += (sender, e) =>
                {
                    // The message is stored before arrived is set, so the waiting test thread
                    // reads a filled value once Wait returns true.
                    received = e.MessageData;
                    e.IsAcknowledge = true;
                    arrived.Set();
                };
                // In both tests the handler is attached and the client connected before anything
                // is sent.
                receiver.Connect();

                MessageClientFactory.GetMessageSendClient().SendMessage(new AsyncMessage
                {
                    ServiceType = "Demo.MessageService,Demo",
                    NewDataInfo = "{\"billNo\":\"P030-1\"}"
                });

                Assert.True(arrived.Wait(10000));
                Assert.Equal("Demo.MessageService,Demo", received.ServiceType);
                Assert.Equal("{\"billNo\":\"P030-1\"}", received.NewDataInfo);
                receiver.DisConnect();
            }
        }

        [Fact]
        public void AWebApiLogEntryGoesThroughTheLogChannelWithItsContext()
        {
            AsyncMessage received = null;
            var arrived = new ManualResetEventSlim();
            using (var receiver = new LogMQReciveClient())
            {
                receiver.MSMessageRecived += (sender, e) =>
                {
                    received = e.MessageData;
                    e.IsAcknowledge = true;
                    arrived.Set();
                };
                receiver.Connect();

                // Each context part gets its own distinct value, so the asserts can tell which
                // part arrived.
                var ctx = new Context { UserName = "p030", LightApp = new LightAppContext { openid = "o-30" }, WXApp = new WeiXinContext { OpenID = "w-30" } };
                new LogMQSendClient().WriteWebApiLog(ctx, new WebApiLogObject { TrackCode = "P030-log" });

                Assert.True(arrived.Wait(10000));
                Assert.Equal("p030", received.Context.UserName);
                Assert.Equal("o-30", received.Context.LightApp.openid);
                Assert.Equal("w-30", received.Context.WXApp.OpenID);
                Assert.Equal("P030-log", ((WebApiLogObject)received.DataInfo).TrackCode);
                receiver.DisConnect();
            }
        }
    }
}
