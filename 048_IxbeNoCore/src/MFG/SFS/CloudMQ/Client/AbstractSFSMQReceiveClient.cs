/*
 * Base for queue receive clients. The constructor opens an MDSClient for the named application at
 * the server address from MDSSettings, and Connect hooks the raw receive event and connects. Each
 * delivered message is deserialized into an AsyncMessage and offered to SFSMessageRecived
 * subscribers together with the acknowledge predicate. A message is acknowledged only when a
 * subscriber sets IsAcknowledge on the shared event args. GetInstance gives one lazily created T
 * per closed generic type, while direct construction gives independent clients.
 */
using Kingdee.BOS.CloudQueue;
using Kingdee.BOS.Core.Schedules;
using IxbeNo.Core.MFG.SFS.CloudMQ.MessageInfo;
using MDS;
using MDS.Client;
using MDS.Settings;
using System;

namespace IxbeNo.Core.MFG.SFS.CloudMQ.Client
{
    /// <summary>
    /// 消息队列接收端客户端抽象类
    /// </summary>
    /// <typeparam name="T">单例约束</typeparam>
    public abstract class AbstractSFSMQReceiveClient<T> : IMessageReciveClient<AsyncMessage>, IDisposable where T : new()
    {
        /// <summary>
        /// 如果不是单例,请勿调用此此消息地址，直接new即可
        /// </summary>
        public static T _client;
        /// <summary>
        /// 消息接收事件
        /// </summary>
        public event MSMessageRecivedHandle<AsyncMessage> MSMessageRecived;


        /// <summary>
        /// SFS事件
        /// </summary>
        public event SFSMessageReceivedHandler<AsyncMessage> SFSMessageRecived;

        /// <summary>
        /// 客户端
        /// </summary>
        private MDSClient _mdsClient;

        /// <summary>
        /// 获取单例实例
        /// </summary>
        /// <returns></returns>
        public static T GetInstance()
        {
            // Double-checked creation: the outer test skips locking once the instance exists. The
            // test is repeated under the lock so two threads racing past the first check still
            // create only one T.
            if (_client == null)
            {
                var type = typeof(T);
                bool lockTaken = false;
                try
                {
                    // Locks on the Type object of T. lockTaken tells the finally block whether
                    // Exit is owed, so a failure while acquiring never releases a lock that was
                    // not held.
                    System.Threading.Monitor.Enter(type, ref lockTaken);
                    if (_client == null)
                    {
                        _client = new T();
                    }
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(type);
                    }
                }

            }
            return _client;
        }

        /// <summary>
        /// Predicate handed to every SFSMessageRecived handler to decide acknowledgement. It is
        /// null when the one-argument constructor was used and no subclass assigns it.
        /// </summary>
        protected Func<SFSMessageInfo, bool> _canAcknown;

        public AbstractSFSMQReceiveClient(string applicationName)
        {
            ServerInfoItem server = MDSSettings.Instance.GetThisServer();
            _mdsClient = new MDSClient(applicationName, server.IpAddress, server.Port);
        }

        public AbstractSFSMQReceiveClient(string applicationName, Func<SFSMessageInfo, bool> canAcknown)
        {
            ServerInfoItem server = MDSSettings.Instance.GetThisServer();
            _mdsClient = new MDSClient(applicationName, server.IpAddress, server.Port);
            _canAcknown = canAcknown;
        }
        /// <summary>
        /// 连接服务端
        /// </summary>
        public virtual void Connect()
        {
            _mdsClient.MessageReceived += mdsClient_MessageReceived;
            _mdsClient.Connect();
        }

        /// <summary>
        /// 消息队列消息接收
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void mdsClient_MessageReceived(object sender, MessageReceivedEventArgs e)
        {

            AsyncMessage msg = GeneralHelper.DeserializeObject(e.Message.MessageData) as AsyncMessage;

            // When no SFSMessageRecived handler is attached, nothing is acknowledged. A handler
            // that leaves IsAcknowledge false also leaves the message unacknowledged.
            if (SFSMessageRecived != null)
            {
                SFSMessageRecivedEventArgs<AsyncMessage> args = new SFSMessageRecivedEventArgs<AsyncMessage>(msg);
                SFSMessageRecived(sender, args, _canAcknown);
                if (args.IsAcknowledge)
                {
                    e.Message.Acknowledge();
                }
            }
        }

        /// <summary>
        /// 断开连接
        /// </summary>
        public virtual void DisConnect()
        {
            _mdsClient.Disconnect();
        }
        /// <summary>
        /// 释放
        /// </summary>
        public virtual void Dispose()
        {
            if (_mdsClient != null)
                _mdsClient.Dispose();
        }
    }
}
