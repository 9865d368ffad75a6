/*
 * Describes an SMS send request: the message text, its type, its detail and a category number,
 * plus a list of PhoneInfo recipients. Each recipient ties a user id to a phone number and an
 * optional name. Both classes are Serializable and hold only properties.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Msg
{
    /// <summary>
    /// 短信消息体
    /// </summary>
    [Serializable]
    public class SMSMessageInfo
    {
        /// <summary>
        /// 收信人，电话列表
        /// </summary>
        public List<PhoneInfo> PhoneInfos { get; set; }

        /// <summary>
        /// 短信消息体
        /// </summary>
        public string SMSMessage { get; set; }
        /// <summary>
        /// 短信类型
        /// </summary>
        public SMSMessageType MessageType { get; set; }

        /// <summary>
        /// 消息详细内容
        /// </summary>
        public string MessgeDetail { get; set; }

        /// <summary>
        /// 短信分类：1：领料、2：采购、3：协同、4：其他 ，默认-1
        /// </summary>
        public int SmsType { get; set; }
    }
    /// <summary>
    /// 联系人信息
    /// </summary>
    [Serializable]
    public class PhoneInfo
    {
        /// <summary>
        /// Leaves ReceiverUser at 0 and Phone and ReceiverName null until they are set.
        /// </summary>
        public PhoneInfo()
        {

        }
        /// <summary>
        /// ReceiverName stays null with this overload.
        /// </summary>
        public PhoneInfo(long user, string phoneNumber)
        {
            this.ReceiverUser = user;
            this.Phone = phoneNumber;
        }
        public PhoneInfo(long user, string phoneNumber, string receiverName)
        {
            this.ReceiverUser = user;
            this.Phone = phoneNumber;
            this.ReceiverName = receiverName;
        }
        public long ReceiverUser { get; set; }
        public String Phone { get; set; }

        public String ReceiverName { get; set; }
    }
}
