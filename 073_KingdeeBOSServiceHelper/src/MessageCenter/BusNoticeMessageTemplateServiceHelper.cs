/*
 * Reads message reminder templates and their per-channel content through the bus notice template
 * service. Every method resolves the service for the context and passes the template id and any
 * channel selector straight through. It returns the service's answer from inside the try block.
 * The finally block closes the service after that value is computed, and also when the call
 * throws. Nothing is cached here, so repeated calls for the same template go to the service each
 * time.
 */
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Contracts.MessageCenter;
using Kingdee.BOS.Util;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceHelper.MessageCenter
{
    public class BusNoticeMessageTemplateServiceHelper
    {
        #region GetMessageTemplateInfo 根据提醒模板ID取得消息提醒模板内容
        /// <summary>
        /// 根据提醒模板ID取得消息提醒模板内容
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mssageTempleateId"></param>
        /// <returns></returns>
        public static MessageTemplateInfo GetMessageTemplateInfo(Context ctx, string mssageTempleateId)
        {
            // The service is acquired outside the try block. A failure here skips CloseService
            // because no instance exists yet.
            IBusNoticeMessageTemplateService service = ServiceFactory.GetService<IBusNoticeMessageTemplateService>(ctx);
            try
            {
                return service.GetMessageTemplateInfo(ctx, mssageTempleateId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region GetMessageTemplateChannelInfo 根据提醒模板ID取得消息提醒模板内容
        /// <summary>
        /// 根据提醒模板ID取得消息提醒模板通道内容
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mssageTempleateId"></param>
        /// <param name="msgChannel"></param>
        /// <returns></returns>
        public static MessageTemplateChannelInfo GetMessageTemplateChannelInfo(Context ctx, string mssageTempleateId, int msgChannel)
        {
            IBusNoticeMessageTemplateService service = ServiceFactory.GetService<IBusNoticeMessageTemplateService>(ctx);
            try
            {
                // The channel is a plain int passed on unchanged. No range check is done here, so
                // an unknown channel number reaches the service as it is.
                return service.GetMessageTemplateChannelInfo(ctx, mssageTempleateId, msgChannel);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region GetMessageTemplateChannelInfos 根据提醒模板ID取得消息提醒模板通道内容列表
        /// <summary>
        /// 根据提醒模板ID取得消息提醒模板通道内容列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mssageTempleateId"></param>
        /// <param name="msgChannels"></param>
        /// <returns></returns>
        public static List<MessageTemplateChannelInfo> GetMessageTemplateChannelInfos(Context ctx, string mssageTempleateId,int[] msgChannels)
        {
            IBusNoticeMessageTemplateService service = ServiceFactory.GetService<IBusNoticeMessageTemplateService>(ctx);
            try
            {
                // The channel array is forwarded as given, including a null or empty array or
                // duplicate entries. Handling them is left to the service.
                return service.GetMessageTemplateChannelInfos(ctx, mssageTempleateId,msgChannels);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region GetAllMessageTemplateChannelInfos 根据提醒模板ID取得消息提醒模板通道内容列表
        /// <summary>
        /// 根据提醒模板ID取得消息提醒模板通道内容列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mssageTempleateId"></param>
        /// <returns></returns>
        public static List<MessageTemplateChannelInfo> GetAllMessageTemplateChannelInfos(Context ctx, string mssageTempleateId)
        {
            IBusNoticeMessageTemplateService service = ServiceFactory.GetService<IBusNoticeMessageTemplateService>(ctx);
            try
            {
                // Unlike GetMessageTemplateChannelInfos, this takes no channel list. The service
                // alone decides which channels come back for the template.
                return service.GetAllMessageTemplateChannelInfos(ctx, mssageTempleateId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion
    }
}
