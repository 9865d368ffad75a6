/*
 * Sending side of the SFS queue. SendMessage suppresses any ambient transaction, connects and
 * hands the AsyncMessage to the base send client. It then queues DoAsynExecute on a background
 * worker to write a row into the SFC_DIMQLogInfo form, logging rather than throwing when that
 * fails. HandleWaitingMessage opens a separate control connection and deletes waiting
 * receive-queue messages that duplicate the outgoing one, returning their SFSMessageIds. The
 * subclasses differ only in application names: one pair for ordinary messages and one for print
 * messages.
 */
using Kingdee.BOS;
using Kingdee.BOS.CloudQueue;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Schedules;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.SFS.CloudMQ.MessageInfo;
using IxbeNo.Core.MFG.SFS.CloudMQ.Utils;
using MDS;
using MDS.Communication;
using MDS.Communication.Messages.ControllerMessages;
using MDS.Management;
using MDS.Settings;
using System;
using System.Collections.Generic;
using System.Transactions;

namespace IxbeNo.Core.MFG.SFS.CloudMQ.Client
{
    /// <summary>
    /// 消息队列发送端客户端
    /// </summary>
    public class SFSMQBaseSendClient : AbstractMessageSendClient<SFSMQBaseSendClient>
    {
        /// <summary>
        /// Control connection, replaced on each HandleWaitingMessage call; it is used only to query
        /// and remove waiting messages, never to send.
        /// </summary>
        private MDSController _controller;

        public SFSMQBaseSendClient() : base("AlleTra_SFS_Send_App", "AlleTra_SFS_Recive_App") { }
        public SFSMQBaseSendClient(string sendAppName, string receiveAppName) : base(sendAppName, receiveAppName) { }

        public override void SendMessage(AsyncMessage msg)
        {
            // Suppress keeps the connect, the send and the task queueing out of any transaction
            // the caller has open.
            using (var ts = new CommonTransactionScope(TransactionScopeOption.Suppress))
            {
                this.Connect();

                //发送消息
                base.SendMessage(msg);
                // The log write runs on the MainWorker queue after the send, so the caller does
                // not wait for the save. The callback only logs a failed result; the send stands
                // either way.
                MainWorker.QuequeTask(msg.Context, () => { this.DoAsynExecute(msg); },
                    (result)=> 
                    {
                        if(result.Success == false)
                        {
                            Logger.Error("SendMessage", ResManager.LoadKDString("保存消息队列日志&更新失效消息失败！", "002405000004531", SubSystemType.MFG), result.Exception);
                        }
                     });
                ts.Complete();
            }
        }

        private List<string> HandleWaitingMessage(Context ctx, AsyncMessage sendMessage)
        {
            List<string> lstMessageId = new List<string>();
            #region 删除失效消息
            List<int> lstWaitingMessageId = new List<int>();
            var dataInfo = sendMessage.DataInfo as SFSMessageInfo;
            // Type D messages get an empty list at once. They are never matched against waiting
            // messages, and no control connection is opened for them.
            if(dataInfo.MessageType == "D")
            {
                return lstMessageId;
            }
            //新建一个控制连接（只用来获取和删除waiting状态消息）
            ServerInfoItem server = MDSSettings.Instance.GetThisServer();
            _controller = new MDSController(server.IpAddress, server.Port);
            _controller.Connect();
            // Asks the server for every application's waiting messages. The reply must have type
            // id 102 and be a GetApplicationWaitingResponseMessage; otherwise a
            // KDBusinessException is thrown.
            ControlMessage response = _controller.SendMessageAndGetResponse(new GetApplicationWaitingMessage());

            //校验响应消息类型（102：等待消息查询响应）
            if (response.MessageTypeId != 102)
            {
                throw new KDBusinessException("", "Response message to GetApplicationListMessage must be a MessageTypeIdGetApplicationWaitingResponseMessage");
            }

            GetApplicationWaitingResponseMessage msgApplicationListResponseMessage = response as GetApplicationWaitingResponseMessage;
            if (msgApplicationListResponseMessage == null)
            {
                throw new KDBusinessException("", "Incorrect message type. MessageTypeId = " + response.MessageTypeId + ", but Type of object: " + response.GetType().Name);
            }
            //当前有需要筛选DbId(System.Configuration.ConfigurationManager.AppSettings["IsLoadMQMessageByContextDbId"])
            bool bIsLoadByContextDbId = KDConfiguration.Current.IsLoadMQMessageByContextDbId;
            foreach (var item in msgApplicationListResponseMessage.ClientWaitingMessageInfos)
            {
                // Only the queue named like ALLETRA_SFS_RECIVE_APP is scanned, whatever receive
                // name this instance was built with.
                if (item.Name.Equals("AlleTra_SFS_Recive_App"))
                {
                    foreach (var waitingmesg in item.ClientWaitingMessages)
                    {
                        var messageData = GeneralHelper.DeserializeObject(waitingmesg.Data) as AsyncMessage;
                        // With IsLoadMQMessageByContextDbId off, every waiting message is
                        // examined. With it on, only messages whose context DBId equals ctx.DBId
                        // are examined.
                        if(bIsLoadByContextDbId == false || (messageData != null && messageData.Context.DBId == ctx.DBId))
                        {
                            var messageInfo = messageData.DataInfo as SFSMessageInfo;
                            // A waiting message is superseded when all four fields match. For
                            // example, a new message with BusinessType X, MessageType Y,
                            // ReceiveDimenson B and UserId 7 has Key "7", and a waiting one with
                            // X, Y, B and Key "7" is collected. Types D and E never match.
                            if (dataInfo.MessageType != "D" && dataInfo.MessageType != "E" &&
                                dataInfo.BusinessType == messageInfo.BusinessType &&
                                dataInfo.MessageType == messageInfo.MessageType &&
                                dataInfo.ReceiveDimenson == messageInfo.ReceiveDimenson && 
                                dataInfo.Key == messageInfo.Key)
                            {
                                // RecordId is the queue's id used for removal; SFSMessageId is the
                                // business id this method returns.
                                lstWaitingMessageId.Add(waitingmesg.RecordId);
                                lstMessageId.Add(messageInfo.SFSMessageId); //失效消息id
                            }
                        }
                    }
                }
            }
            // DeleteMessages tries every removal and throws afterwards if any failed.
            if (!ListUtils.IsEmpty(lstWaitingMessageId))
            {
                SFSMQUtils.DeleteMessages(_controller, lstWaitingMessageId);
            }
            #endregion
            return lstMessageId;
        }
        protected void DoAsynExecute(AsyncMessage msg)
        {
            #region 记录消息队列日志
            //记录消息队列日志
            var dateinfo = msg.DataInfo as SFSMessageInfo;

            // Creates an empty object of the log form's type and copies the message fields into
            // it. MessageId receives SFSMessageId, which ties the log row to the queued message.
            FormMetadata targetFormMetaData = MetaDataServiceHelper.GetFormMetaData(msg.Context, "SFC_DIMQLogInfo");
            DynamicObject objlog = targetFormMetaData.BusinessInfo.GetDynamicObjectType().CreateInstance() as DynamicObject;


            objlog["SendDatetime"] = TimeServiceHelper.GetSystemDateTime(msg.Context);
            objlog["BusinessType"] = dateinfo.BusinessType;
            objlog["MessageType"] = dateinfo.MessageType;
            objlog["ReceiveDimenson"] = dateinfo.ReceiveDimenson;
            objlog["UserId_Id"] = msg.Context.UserId;
            objlog["DeviceId_Id"] = dateinfo.EqmId;
            objlog["MessageStatus"] = "A";
            objlog["MessagContent"] = dateinfo.Content;
            objlog["MessageId"] = dateinfo.SFSMessageId;
            objlog["PrdTrackNo"] = dateinfo.PrdTrackNo;
            objlog["PrdSerialNo"] = dateinfo.PrdSerialNo;

            // A failed save is only written to the log; no exception leaves this method.
            IOperationResult saveresult = Kingdee.BOS.ServiceHelper.BusinessDataServiceHelper.Save(msg.Context, targetFormMetaData.BusinessInfo, new DynamicObject[] { objlog }, null, "");
            
            if (!saveresult.IsSuccess)
            {
                KDException ex = new KDException("DoAsynExecute", ResManager.LoadKDString("保存消息队列日志失败！", "002405000004532", SubSystemType.MFG));
                Logger.Error("DoAsynExecute", ResManager.LoadKDString("保存消息队列日志失败！", "002405000004532", SubSystemType.MFG), ex);
            }
            #endregion
        }
    }

    public class SFSMQMessageSendClient : SFSMQBaseSendClient
    {
        public SFSMQMessageSendClient() : base("AlleTra_SFS_Send_App", "AlleTra_SFS_Recive_App") { }
    }

    public class SFSMQPrintSendClient : SFSMQBaseSendClient
    {
        public SFSMQPrintSendClient() : base("AlleTra_SFSPrint_Send_App", "AlleTra_SFSPrint_Recive_App") { }
    }
}
