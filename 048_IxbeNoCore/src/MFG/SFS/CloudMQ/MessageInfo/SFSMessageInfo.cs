/*
 * Serializable payload placed in AsyncMessage.DataInfo for SFS queue messages. It carries routing
 * fields, identifiers and text content, and derives Key from the receive dimension.
 */
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;


namespace IxbeNo.Core.MFG.SFS.CloudMQ.MessageInfo
{
    [Serializable]
    public class SFSMessageInfo
    {
        /// <summary>
        /// 构造器
        /// </summary>
        public SFSMessageInfo()
        {
            // Every new instance gets a fresh sequential GUID. The sender logs it as MessageId,
            // and SFSMQUtils.DeleteMessage matches waiting messages by it.
            SFSMessageId = SequentialGuid.NewGuid().ToString();
        }

        /// <summary>
        /// 唯一标识ID
        /// </summary>
        public string SFSMessageId { get; set; }


        public string DbId { get; set; }

        public DateTime MessageSendTime { get; set; }

        /// <summary>
        /// 接收维度（B：按用户，其他：按设备）
        /// </summary>
        public string ReceiveDimenson { get; set; }

        /// <summary>
        /// 消息类型
        /// </summary>
        public string MessageType { get; set; }

        /// <summary>
        /// 业务类型
        /// </summary>
        public string BusinessType { get; set; }

        /// <summary>
        /// 根据维度返回userid或者设备id
        /// </summary>
        public string Key
        {
            // ReceiveDimenson B yields UserId, and anything else, including null, yields EqmId.
            // For example, B with UserId 1001 gives "1001", and A with EqmId 55 gives "55".
            // Waiting-message matching compares this string.
            get
            {
                if (this.ReceiveDimenson == "B") return this.UserId.ToString();
                else return this.EqmId.ToString();
            }
        }

        /// <summary>
        /// 组织ID
        /// </summary>
        public long orgId { get; set; }


        /// <summary>
        /// 用户ID
        /// </summary>
        public long UserId { get; set; }

        /// <summary>
        /// 设备ID
        /// </summary>
        public long EqmId { get; set; }

        /// <summary>
        /// 消息内容
        /// </summary>
        public string Content { get; set; }
        /// <summary>
        /// 生产跟踪号
        /// </summary>
        public string PrdTrackNo { get; set; }
        /// <summary>
        /// 产品序列号
        /// </summary>
        public string PrdSerialNo { get; set; }


        /// <summary>
        /// 重写ToString
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Uses a localized format string; SFSMessageId, DbId, PrdTrackNo and PrdSerialNo are
            // left out of the text.
            return string.Format(ResManager.LoadKDString("发送时间：{0}，业务类型：{1}，消息类型：{2}，消息维度：{3}，组织id：{4}，设备id：{5}，消息内容：{6}，用户id：{7}", "002405000004533", SubSystemType.MFG, new object[0]), MessageSendTime, BusinessType, MessageType, ReceiveDimenson, orgId, EqmId, Content, UserId);
        }
    }
}
