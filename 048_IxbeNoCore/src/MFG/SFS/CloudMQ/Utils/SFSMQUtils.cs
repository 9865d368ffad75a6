/*
 * Removes messages still waiting in the SFS receive application's queue. DeleteMessage takes
 * business message ids and opens its own control connection to list the waiting messages. It maps
 * matching SFSMessageIds to queue record ids and passes them to DeleteMessages. DeleteMessages
 * removes each one through RemoveMsg and reports all failures together in one exception.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Schedules;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.SFS.CloudMQ.MessageInfo;
using MDS;
using MDS.Communication;
using MDS.Communication.Messages.ControllerMessages;
using MDS.Management;
using MDS.Settings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.Core.MFG.SFS.CloudMQ.Utils
{
    /// <summary>
    /// SFS消息队列帮助类
    /// </summary>
    public static class SFSMQUtils
    {
        /// <summary>
        /// An empty lstMessageId matches nothing, so no removal request is sent, though the waiting
        /// list is still fetched.
        /// </summary>
        public static void DeleteMessage(Context ctx,List<string> lstMessageId)
        { 
            List<int> lstRecordIds = new List<int>(); 
            //新建一个控制连接（只用来获取和删除waiting状态消息）
            ServerInfoItem server = MDSSettings.Instance.GetThisServer();
            MDSController _controller = new MDSController(server.IpAddress, server.Port);
            _controller.Connect();
            // The reply must carry type id 102 and be a GetApplicationWaitingResponseMessage;
            // otherwise a KDBusinessException is thrown before anything is deleted.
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
                // Only waiting messages of the queue named like ALLETRA_SFS_RECIVE_APP are
                // considered, so print-queue messages are never found here.
                if (item.Name.Equals("AlleTra_SFS_Recive_App"))
                {
                    foreach (var waitingmesg in item.ClientWaitingMessages)
                    {
                        var messageData = GeneralHelper.DeserializeObject(waitingmesg.Data) as AsyncMessage;
                        // When IsLoadMQMessageByContextDbId is on, messages whose context DBId
                        // differs from ctx.DBId are skipped.
                        if (bIsLoadByContextDbId == false || (messageData != null && messageData.Context.DBId == ctx.DBId))
                        {
                            var messageInfo = messageData.DataInfo as SFSMessageInfo;
                            if(lstMessageId.Contains(messageInfo.SFSMessageId))
                            {
                                lstRecordIds.Add(waitingmesg.RecordId); 
                            }
                        }
                    }
                }
            }
            if (!ListUtils.IsEmpty(lstRecordIds))
            {
                DeleteMessages(_controller, lstRecordIds);
            }
        }

        /// <summary>
        /// Every record id is tried even after a failure. Failures are gathered by record id and
        /// thrown at the end, so removals that already succeeded stay done.
        /// </summary>
        public static void DeleteMessages(MDSController _controller,List<int> lstRecordids)
        {
            Dictionary<int, string> dicResults = new Dictionary<int, string>(); //key: 记录id， value： 执行结果
            foreach (int id in lstRecordids)
            {
                //  删除消息队列请求
                RemoveMsgResponseMessage result = RemoveMsg(_controller, "AlleTra_SFS_Recive_App", id);
                if (!result.Removed)
                {
                    dicResults.Add(id, result.ResultMessage);
                }
            }
            if (dicResults.Count > 0)
            {
                // For example, if records 5 and 9 fail, the text is "【5】" plus the reason for 5, a
                // line break, then "【9】" plus the reason for 9.
                var failinfos = dicResults.Select(r => string.Format("【{0}】{1}", r.Key, r.Value));
                var errInfo = string.Join("\r\n", failinfos);
                throw new KDBusinessException("", errInfo);
            }
             
        }


        /// <summary>
        /// 删除消息队列
        /// </summary>
        /// <param name="_controller">控制连接</param>
        /// <param name="appName">接收端名称</param>
        /// <param name="recordId">记录ID</param>
        private static RemoveMsgResponseMessage RemoveMsg(MDSController _controller,string appName, int recordId)
        {
            // Sends one removal request naming the application and record id, and returns the
            // controller's reply cast to RemoveMsgResponseMessage.
            RemoveMsgMessage ctlMsg = new RemoveMsgMessage() { ApplicationName = appName, RecordId = recordId };
            return _controller.SendMessageAndGetResponse(ctlMsg) as RemoveMsgResponseMessage;
        }
    }
}
