using Kingdee.BOS.Msg;

namespace Kingdee.BOS.BusinessEntity.CloudPlatform
{
    /// <summary>
    /// 云平台短信请求类
    /// </summary>
    public class CloudSMSInfo : SMSMessageInfo
    {
        /// <summary>
        /// 获取或设置 发送方账户ID
        /// </summary>
        public string sender_id { get; set; }

        /// <summary>
        /// 获取或设置 接收方账户ID
        /// </summary>
        public string reciver_id { get; set; }

        /// <summary>
        /// 获取或设置 模版编号
        /// </summary>
        public string smscode { get; set; }

        /// <summary>
        /// 手机号国家代码
        /// </summary>
        public int country_code { get; set; }
        /// <summary>
        /// 模板消息请求位置
        /// </summary>
        public bool isAutoSend { get; set; }


        /// <summary>
        /// These fields extend the inherited SMSMessageInfo. country_code is an int, so it is 0
        /// when unset and cannot keep leading zeros.
        /// </summary>
        public string smsType { get; set; }
    }
}
