/*
 * Builds the receiver list for a send request by merging ids resolved from a receiver template
 * with the ids listed on the request. Four GetRecevierIds overloads cover the two request kinds,
 * SendMessageInfo and AbstractMessageSendInfo, each with and without a business object and its
 * BusinessInfo. All four follow the same steps and differ only in which MessageReceiverService
 * method resolves the template.
 */
using Kingdee.BOS.App.MessageCenter.Log;
using Kingdee.BOS.App.MessageCenter.MessageReceiver;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.App.MessageCenter.Message
{
    /// <summary>
    /// 消息发送处理者帮助类
    /// </summary>
    public class SendMessageHandleHelper
    {
        /// <summary>
        /// 获取发送消息收件人列表
        /// </summary>
        /// <returns>发送信息合并后的接收人ID列表</returns>
        public static long[] GetRecevierIds(Context ctx, SendMessageInfo sendMessageInfo)
        {  
            // Template receivers go in first, then the explicit ReceiverIds; Distinct keeps the
            // first occurrence, so e.g. template [3, 5] and explicit [5, 7] give [3, 5, 7].
            var collection = new List<long>();
            // Without a template id the service is not called and only the explicit ids count.
            if (!StringUtils.IsEmpty(sendMessageInfo.ReceiverTemplateId))
            {
                var templateReceivers = new MessageReceiverService().GetReceiverIds(ctx, sendMessageInfo.ReceiverTemplateId);
                // An empty template result is only logged at Debug level, and the call goes on
                // with the explicit ids instead of failing.
                if (ListUtils.IsEmpty(templateReceivers))
                {    
                    LogHelper.Debug($"get recevier ids by template id is empty.id:{sendMessageInfo.ReceiverTemplateId}");
                }
                else
                {   
                    collection.AddRange(templateReceivers);
                }
                
            }
            if (!ListUtils.IsEmpty(sendMessageInfo.ReceiverIds))
            {
                collection.AddRange(sendMessageInfo.ReceiverIds);
            }
            // With no template receivers and no explicit ids the result is an empty array, not
            // null.
            return collection.Distinct().ToArray();
        }

        /// <summary>
        /// 获取发送消息接收人列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sendMessageInfo"></param>
        /// <param name="dyObj"></param>
        /// <param name="businessInfo"></param>
        /// <returns></returns>
        public static long[] GetRecevierIds(Context ctx, SendMessageInfo sendMessageInfo, DynamicObject dyObj, BusinessInfo businessInfo)
        {    
            var collection = new List<long>();
            if (!StringUtils.IsEmpty(sendMessageInfo.ReceiverTemplateId))
            {   
                // The whole request, the business object and its BusinessInfo are handed to the
                // service together for template resolution.
                var templateReceivers = new MessageReceiverService().GetReceiverIds(ctx, sendMessageInfo, dyObj, businessInfo);
                if (ListUtils.IsEmpty(templateReceivers))
                {
                    LogHelper.Debug($"get recevier ids by template id is empty.id:{sendMessageInfo.ReceiverTemplateId}");
                } 
                else
                {
                    collection.AddRange(templateReceivers);
                }
            }
            if (!ListUtils.IsEmpty(sendMessageInfo.ReceiverIds))
            {
                collection.AddRange(sendMessageInfo.ReceiverIds);
            }
            return collection.Distinct().ToArray();
        }


        /// <summary>
        /// Same merge as the first overload, for AbstractMessageSendInfo requests.
        /// </summary>
        public static long[] GetRecevierIds(Context ctx, AbstractMessageSendInfo messageSendInfo)
        {
            var collection = new List<long>();
            if (!StringUtils.IsEmpty(messageSendInfo.ReceiverTemplateId))
            {
                var templateReceivers = new MessageReceiverService().GetReceiverIds(ctx, messageSendInfo.ReceiverTemplateId);
                if (ListUtils.IsEmpty(templateReceivers))
                {
                    LogHelper.Debug($"get recevier ids by template id is empty.id:{messageSendInfo.ReceiverTemplateId}");
                }
                else
                {
                    collection.AddRange(templateReceivers);
                }

            }
            if (!ListUtils.IsEmpty(messageSendInfo.ReceiverIds))
            {
                collection.AddRange(messageSendInfo.ReceiverIds);
            }
            return collection.Distinct().ToArray();
        }

        /// <summary>
        /// 获取发收人列表，由结果合并
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="messageSendInfo"></param>
        /// <param name="dyObj"></param>
        /// <param name="businessInfo"></param>
        /// <returns></returns>
        public static long[] GetRecevierIds(Context ctx, AbstractMessageSendInfo messageSendInfo, DynamicObject dyObj, BusinessInfo businessInfo)
        {
            var collection = new List<long>();
            if (!StringUtils.IsEmpty(messageSendInfo.ReceiverTemplateId))
            {
                // Resolves through GetReceiverIdsByReceiverTemplateId with only the template id
                // plus the business object, instead of the whole request.
                var templateReceivers = new MessageReceiverService().GetReceiverIdsByReceiverTemplateId(ctx, messageSendInfo.ReceiverTemplateId, dyObj, businessInfo);
                if (ListUtils.IsEmpty(templateReceivers))
                {
                    LogHelper.Debug($"get recevier ids by template id is empty.id:{messageSendInfo.ReceiverTemplateId}");
                }
                else
                {
                    collection.AddRange(templateReceivers);
                }
            }
            if (!ListUtils.IsEmpty(messageSendInfo.ReceiverIds))
            {
                collection.AddRange(messageSendInfo.ReceiverIds);
            }
            return collection.Distinct().ToArray();
        }
    }
}
