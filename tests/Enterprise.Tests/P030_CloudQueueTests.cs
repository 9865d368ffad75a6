using System.Threading;
using Kingdee.BOS.CloudQueue;
using Kingdee.BOS.CloudQueue.Client;
using Kingdee.BOS.Core.Schedules;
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
                    received = e.MessageData;
                    e.IsAcknowledge = true;
                    arrived.Set();
                };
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
    }
}
