using Kingdee.BOS.JSON;
using System;

namespace Kingdee.BOS.Msg
{
    /// <summary>
    /// 消息参数
    /// </summary>
    public class ErrorLogMessage
    {

        /// <summary>
        /// ID
        /// </summary>
        public int id { get; set; }

        /// <summary>
        /// 消息来源
        /// </summary>
        public string msgSource { get; set; }

        /// <summary>
        /// 消息时间
        /// </summary>
        public DateTime msgtime { get; set; }

        /// <summary>
        /// 消息类型
        /// </summary>
        public XTMsgType msgType { get; set; }
        /// <summary>
        /// 消息体
        /// </summary>
        public String msgBody { get; set; }

        /// <summary>
        /// 异常信息
        /// </summary>
        public String errorInfo { get; set; }

        /// <summary>
        /// 是否成功
        /// </summary>
        public Boolean isSuccess { get; set; }

        /// <summary>
        /// 消息摘要
        /// </summary>
        public string msgSummary { get; set; }
        /// <summary>
        /// 是否是回执消息
        /// </summary>
        public bool IsBackMsg {
            // Defaults to false, so an entry counts as an outgoing message unless a caller marks
            // it as a receipt.
            get; set;
        }
        /// <summary>
        /// 原始发送数据
        /// </summary>
        public String OriginalData { get; set; }

        
    }
}
