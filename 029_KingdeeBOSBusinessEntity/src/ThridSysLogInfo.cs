using System;

namespace Kingdee.BOS.BusinessEntity
{/// <summary>
   /// 系统同步日志
   /// </summary>
    public class ThridSysLogInfo
    {

        /// <summary>
        /// 接收时间
        /// </summary>
        public DateTime ReceiveTime { get; set; }

        /// <summary>
        /// 发送时间
        /// </summary>
        public DateTime SendTime { get; set; }

        /// <summary>
        /// 数据类型
        /// </summary>
        public int InterfaceType { get; set; }

        /// <summary>
        /// 消息来源
        /// </summary>
        public string MsgSource { get; set; }

        /// <summary>
        /// 消息摘要
        /// </summary>
        public string MsgSummary { get; set; }

        /// <summary>
        /// 消息内容
        /// </summary>
        public string MsgInfo { get; set; }

        /// <summary>
        /// 处理结果
        /// </summary>
        public string ResultInfo { get; set; }

        /// <summary>
        /// 处理结果
        /// </summary>
        public bool Issuccess { get; set; }
    }
}
