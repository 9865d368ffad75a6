/*
 * Wraps IThirdMsgService so callers can query third-party messages, send SMS, and read the related
 * switches and settings. Each static method gets the service from ServiceFactory for the given
 * context, forwards its arguments unchanged, and closes the service in finally so it is released
 * even if the call throws. The enable checks and Save are independent calls: the helper does not
 * consult IsStartThirdMsg or IsSendSms before sending, so a caller that wants that gate has to
 * check them itself.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.CloudPlatform;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Msg;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// 第三方消息服务
    /// </summary>
    public class ThirdMsgServiceHelper
    {
        /// <summary>
        /// 获取第三方消息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="query">查询参数</param>
        /// <returns>消息</returns>
        public static CloudApiResult<List<ThirdMsgData>> GetThirdMsgData(Context ctx, ThirdMsgQueryPar query)
        {
            IThirdMsgService r = ServiceFactory.GetService<IThirdMsgService>(ctx);
            try
            {
                // query is passed through as is, and the result comes back wrapped in
                // CloudApiResult rather than the ResultInfo used by Save.
                return r.GetThirdMsgData(ctx, query);
            }
            finally
            {
                ServiceFactory.CloseService(r);
            }
        }

        /// <summary>
        /// 调用短信平台发送短信
        /// </summary>
        /// <param name="ctx">当前登录用户上下文</param>
        /// <param name="smsInfo">短信发送的内容</param>
        /// <returns>ResultInfo</returns>
        public static ResultInfo<CloudApiInfo> Save(Context ctx, CloudSMSInfo smsInfo)
        {
            IThirdMsgService r = ServiceFactory.GetService<IThirdMsgService>(ctx);
            try
            {
                // This overload hands over a ready CloudSMSInfo. The overload below forwards the
                // same kind of request as separate fields, and both return
                // ResultInfo<CloudApiInfo>.
                return r.Save(ctx, smsInfo);
            }
            finally
            {
                ServiceFactory.CloseService(r);
            }
        }

        /// <summary>
        /// 调用短信平台发送短信
        /// </summary>
        /// <param name="ctx">当前登录用户上下文</param>
        /// <param name="messageType">短信类型</param>
        /// <param name="msgDeital">短信标题</param>
        /// <param name="smsContent">短信内容</param>
        /// <param name="phones">手机号列表</param>
        /// <param name="receiverId">接收人ID</param>
        /// <returns>ResultInfo</returns>
        public static ResultInfo<CloudApiInfo> Save(Context ctx, SMSMessageType messageType, string msgDeital, string smsContent, System.Collections.Generic.List<string> phones, long receiverId)
        {
            IThirdMsgService r = ServiceFactory.GetService<IThirdMsgService>(ctx);
            try
            {
                // The arguments go to the service in their declared order. phones is the caller's
                // list reference and receiverId a single long, so one call carries several numbers
                // but only one receiver ID.
                return r.Save(ctx, messageType, msgDeital, smsContent, phones, receiverId);
            }
            finally
            {
                ServiceFactory.CloseService(r);
            }
        }

        /// <summary>
        /// 判断有没有启用第三方业务消息集成
        /// </summary>
        /// <param name="ctx">环境变量</param>
        /// <returns>true/false</returns>
        public static bool IsStartThirdMsg(Context ctx)
        {
            IThirdMsgService r = ServiceFactory.GetService<IThirdMsgService>(ctx);
            try
            {
                // Each check opens and closes its own service instance, so calling IsStartThirdMsg
                // and IsSendSms back to back costs two acquisitions.
                return r.IsStartThirdMsg(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(r);
            }
        }

        /// <summary>
        /// 获取第三方业务消息的配置
        /// </summary>
        /// <param name="ctx">环境变量</param>
        /// <returns>DynamicObject</returns>
        public static DynamicObject GetThirdMsgSetting(Context ctx)
        {
            IThirdMsgService r = ServiceFactory.GetService<IThirdMsgService>(ctx);
            try
            {
                // The setting comes back as an untyped DynamicObject, and the helper does not read
                // any of its fields.
                return r.GetThirdMsgSetting(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(r);
            }
        }

        /// <summary>
        /// 判断是否启用了短信
        /// </summary>
        /// <param name="ctx">环境变量</param>
        /// <returns>bool</returns>
        public static bool IsSendSms(Context ctx)
        {
            IThirdMsgService r = ServiceFactory.GetService<IThirdMsgService>(ctx);
            try
            {
                return r.IsSendSms(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(r);
            }
        }

        /// <summary>
        /// 短信提示消息
        /// </summary>
        /// <param name="ctx">环境变量</param>
        /// <returns>短信提示消息</returns>
        public static string NotStartThirdMsgAndSMSTips(Context ctx)
        {
            IThirdMsgService r = ServiceFactory.GetService<IThirdMsgService>(ctx);
            try
            {
                // The tip text produced by the service is returned unchanged; the helper adds no
                // formatting of its own.
                return r.NotStartThirdMsgAndSMSTips(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(r);
            }
        }
    }
}
