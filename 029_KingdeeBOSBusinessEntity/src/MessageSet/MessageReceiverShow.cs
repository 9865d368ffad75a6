namespace Kingdee.BOS.BusinessEntity.MessageSet
{
    using System;
    using System.Collections.Generic;
    
    /// <summary>
    /// 消息接收者展示模型
    /// </summary>
    public class MessageReceiverShow
    {
        /// <summary>
        /// ReceiverList always starts as an empty list so callers can add without a null check.
        /// </summary>
        public MessageReceiverShow()
        {
            this.ReceiverList = new List<Receiver>();
        }

        /// <summary>
        /// 消息接收者-通用连接字符串--id:name,id:name
        /// </summary>
        public string ReceiverJoinStr { get; set; }

        /// <summary>
        /// 消息接收者-base64编码
        /// </summary>
        public string ReceiverBase64Code { get; set; }

        /// <summary>
        /// 消息接收者列表
        /// </summary>
        public List<Receiver> ReceiverList { get; set; }
    }

    /// <summary>
    /// One receiver entry; Type holds values such as Group, User, Field or Role.
    /// </summary>
    public class Receiver
    {
        /// <summary>
        /// 接收方类型(Group, User, Field, Role...)
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 接收人名称
        /// </summary>
        public string ReceiverName { get; set; }
    }
}
