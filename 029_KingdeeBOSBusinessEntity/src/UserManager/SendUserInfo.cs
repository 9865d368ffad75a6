using System;

namespace Kingdee.BOS.BusinessEntity.UserManager
{
    /// <summary>
    /// 单点登录类
    /// </summary>
    public class SendUserInfo
    {
        /// <summary>
        /// One entry per user and send type, so a UserId can repeat across entries.
        /// </summary>
        public Int64 UserId { get; set; }

        /// <summary>
        /// 是发送一次的，还是一直发送的
        /// 一个用户只发送一次可能一个用户存在于多个发送类型
        /// </summary>
        public SendUserType UserType { get; set; }

        /// <summary>
        /// 发送时间
        /// </summary>
        public DateTime sendTime { get; set; }
    }
}
