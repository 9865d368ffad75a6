using Newtonsoft.Json.Linq;

namespace Kingdee.BOS.Core.Robot
{
    /// <summary>
    /// 机器人消息输入
    /// </summary>
    public class RobotMessageInput
    {
        /// <summary>
        /// 群消息META URL
        /// </summary>
        public string WebhookUrl
        {
            get;
            set;
        }

        /// <summary>
        /// 群消息关键字
        /// </summary>
        public string KeyWord
        {
            get;
            set;
        }

        /// <summary>
        /// 群消息加签密匙
        /// </summary>
        public string SecretKey
        {
            get;
            set;
        }

        /// <summary>
        /// 轻应用id
        /// </summary>
        public string LightAppId
        {
            get;
            set;
        }

        /// <summary>
        /// 缩略图URL
        /// </summary>
        public string ThumbUrl
        {
            get;
            set;
        }

        /// <summary>
        /// 详情URL
        /// </summary>
        public string WebpageUrl
        {
            get;
            set;
        }

        /// <summary>
        /// 消息内容
        /// </summary>
        public string Content
        {
            get;
            set;
        }

        /// <summary>
        /// 消息标题
        /// </summary>
        public string Title
        {
            get;
            set;
        }

        /// <summary>
        /// 平台
        /// </summary>
        public string PlatformType
        {
            get;
            set;
        }

        /// <summary>
        /// 企业微信账号名称
        /// </summary>
        public string CorpId
        {
            get;
            set;
        }

        public string SuiteId
        {
            get;
            set;
        }

        /// <summary>
        /// Free-form extra options as a JSON object; null unless a caller sets it.
        /// </summary>
        public JObject Option
        {
            get;
            set;
        }

        /// <summary>
        /// appName
        /// </summary>
        public string AppName
        {
            get;
            set;
        }

        /// <summary>
        /// CustomStyle
        /// </summary>
        /// <remarks>
        /// 自定义样式 1表单式样  默认值
        /// </remarks>
        public int CustomStyle
        {
            // As an int this starts at 0 unless set; the remark names 1 as the form style.
            get;
            set;
        }

        /// <summary>
        /// PrimaryContent
        /// </summary>
        public string PrimaryContent
        {
            get;
            set;
        }

        /// <summary>
        /// MsgType
        /// </summary>
        /// <remarks>
        /// 消息类型：自定义消息为1，其他为0
        /// </remarks>
        public int MsgType
        {
            // Same coding as RobotSocketMessageData.msgtype: 1 for a custom message, 0 for any
            // other.
            get;
            set;
        }
    }
}
