using System;
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.Core.Msg
{
    /// <summary>
    /// 消息信息
    /// </summary>
    [Serializable]
    public class BasicPlatformMessageInfo
    {
        /// <summary>
        /// 接口类型
        /// </summary>
        public BPInterfaceType InterfaceType { get; set; }
        /// <summary>
        /// 消息来源
        /// </summary>
        public BPMsgSourceNumber SoureNumber { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        public string MsgDescription { get; set; }
        /// <summary>
        /// 标题
        /// </summary>
        public string MsgTitle { get; set; }
        /// <summary>
        /// 消息内容
        /// </summary>
        public string MsgContent { get; set; }
        /// <summary>
        /// 接收人
        /// </summary>
        public long[] ReceiverIds { get; set; }
        /// <summary>
        /// 发送人
        /// </summary>
        public long SenderId { get; set; }
        /// <summary>
        /// 业务对象标识
        /// </summary>
        public string ObjectTypeId { get; set; }
        /// <summary>
        /// 内码信息
        /// </summary>
        public string PkId { get; set; }

        /// <summary>
        /// Not annotated like the other fields; no meaning is implied by the shown code.
        /// </summary>
        public string SubSystem { get; set; }

        public string RelateID { get; set; }
    }
}
