/*
 * Declares third-party message operations: querying message data, saving SMS requests, and reading
 * the settings that decide whether third-party SMS is enabled. ConvertToCloudObject takes the same
 * loose fields as the second Save, minus the context, and returns the CloudSMSInfo that the first
 * Save accepts.
 */
using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.CloudPlatform;
using Kingdee.BOS.Msg;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 第三方移动管理相关操作
    /// </summary>
    public interface IThirdMsgService
    {
        /// <summary>
        /// 获取描点signde数据
        /// </summary>
        /// <param name="ctx">context</param>
        /// <param name="query">查询条件</param>
        CloudApiResult<List<ThirdMsgData>> GetThirdMsgData(Context ctx, ThirdMsgQueryPar query);

        /// <summary>
        /// 发送短信消息
        /// </summary>
        /// <param name="ctx">context</param>
        /// <param name="smsInfo">短信内容</param>
        ResultInfo<CloudApiInfo> Save(Context ctx, CloudSMSInfo smsInfo);

        /// <summary>
        /// Loose-field form of Save. phones is a list, so one call can carry several numbers next
        /// to a single receiverId.
        /// </summary>
        ResultInfo<CloudApiInfo> Save(Context ctx, SMSMessageType messageType, string msgDeital, string smsContent, 
            List<string> phones, long receiverId);

        /// <summary>
        /// 判断第三方短信是否已启用且设置信息类型为第三方短信
        /// </summary>
        bool IsStartThirdMsg(Context ctx);

        /// <summary>
        /// 获取描点登录信息
        /// </summary>
        DynamicObject GetThirdMsgSetting(Context ctx);

        /// <summary>
        /// 将数据转换为云签短信对象
        /// </summary>
        CloudSMSInfo ConvertToCloudObject(SMSMessageType messageType, string msgDeital, string smsContent,
            List<string> phones, long receiverId);

        /// <summary>
        /// IsSendSms answers with a bool, while NotStartThirdMsgAndSMSTips returns a string.
        /// </summary>
        bool IsSendSms(Context ctx);

        string NotStartThirdMsgAndSMSTips(Context ctx);
    }
}
