namespace Kingdee.BOS.BusinessEntity.CloudPlatform
{
    /// <summary>
    /// All fields are strings that stay null until set. Which ones a call needs depends on the
    /// request being made, since prod_inst_code applies only to group messages.
    /// </summary>
    public class LoginRobotInfo//登录机器人请求参数
    {
        /// <summary>
        /// 请求体Headers
        /// </summary>
        public string productID { get; set; }

        /// <summary>
        /// 请求体Body
        /// </summary>
        public string auth_code { get; set; }

        /// <summary>
        /// 登录房间的提问
        /// </summary>
        public string questionInfo { get; set; }

        /// <summary>
        /// 要登录企业的实例编码(仅Post发送群消息时使用字段中文字符编码)
        /// </summary>
        public string prod_inst_code { get; set; }

        /// <summary>
        /// 创建房间时的企业id
        /// </summary>
        public string eid { get; set; }

        /// <summary>
        /// 聊天的openid 一般任意字符串
        /// </summary>
        public string openid { get; set; }
    }
}
