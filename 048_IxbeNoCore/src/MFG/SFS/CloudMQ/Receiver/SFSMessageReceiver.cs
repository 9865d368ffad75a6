/*
 * Business-side receiver. Receive gets a new receive client from the factory with the stored
 * predicate, connects it and subscribes a handler. The handler logs each message and marks it for
 * acknowledgement when the predicate accepts its SFSMessageInfo.
 */
using Kingdee.BOS.Core.Schedules;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.SFS.CloudMQ.Client;
using IxbeNo.Core.MFG.SFS.CloudMQ.Factory;
using IxbeNo.Core.MFG.SFS.CloudMQ.MessageInfo;
using System;

namespace IxbeNo.Core.MFG.SFS.CloudMQ.Receiver
{
    /// <summary>
    /// 消息接收
    /// </summary>
    public class SFSMessageReceiver
    {
        /// <summary>
        /// 需要判断的合法性
        /// </summary>
        private Func<SFSMessageInfo, bool> _canAcknown;

        private bool _isPrint;
        public SFSMessageReceiver(Func<SFSMessageInfo, bool> canAcknown,bool isPrint = false)
        {
            this._canAcknown = canAcknown;
            _isPrint = isPrint;
        }
        /// <summary>
        /// 接收消息（业务系统调用）
        /// </summary>
        public void Receive()
        {
            // The factory builds a new client on every call, so each Receive call adds another
            // connected listener.
            SFSMQBaseReceiveClient client = SFSCloudMQFactory.GetSFSMQReceiveClient(_canAcknown, _isPrint);
            if (client != null)
            {
                client.Connect();
                client.SFSMessageRecived += msgClient_MSMessageRecived;
            }
        }

        /// <summary>
        /// 消息队列通讯组件事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <param name="canAcknown"></param>
        private void msgClient_MSMessageRecived(object sender, SFSMessageRecivedEventArgs<AsyncMessage> e, Func<SFSMessageInfo, bool> canAcknown)
        {
            AsyncMessage msg = e.MessageData;
            Logger.Info("msgClient_MSMessageRecived", ResManager.LoadKDString("开始接收消息", "002405000004534", SubSystemType.MFG));    
            var mesginfo = msg.DataInfo as SFSMessageInfo;
            Logger.Info(ResManager.LoadKDString("接收到的消息为", "002405000004535", SubSystemType.MFG), mesginfo.ToString());

            //执行接收方法
            if (canAcknown(mesginfo))
            {
                // Setting this flag is what makes AbstractSFSMQReceiveClient call Acknowledge; a
                // rejected message stays unacknowledged.
                e.IsAcknowledge = true;
            }
        }
    }

}
