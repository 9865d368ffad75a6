using System;
using Newtonsoft.Json;

namespace Kingdee.BOS.Core
{
    /// <summary>
    /// 消息对象
    /// </summary>
    public class ScheduleMsg
    {
        /// <summary>
        /// 日程类型ID
        /// </summary>
        public string ScheduleTypeId { get; set; }

        /// <summary>
        /// 日程Id
        /// </summary>
        public string ScheduleMsgId { get; set; }

        /// <summary>
        /// 日程名
        /// </summary>
        public string ScheduelName { get; set; }

        /// <summary>
        /// 详细信息
        /// </summary>
        public string MsgDetail { get; set; }

        /// <summary>
        /// 消息类型
        /// </summary>
        public int MsgType { get; set; }

        /// <summary>
        /// 发生时间
        /// </summary>
        public DateTime HappenTime { get; set; }
    }

    /// <summary>
    /// MsgTypes is a string that may name several types, as described in its comment.
    /// </summary>
    [Serializable]
    public class ScheduleMsgConfig
    {
        /// <summary>
        /// 消息接收人
        /// </summary>
        public String MsgReceiver
        {
            get;
            set;
        }
        /// <summary>
        /// 消息类型 0 弹窗 1 系统
        /// </summary>
        public String MsgTypes
        {
            get;
            set;
        }

        public String ScheduleTypeId
        {
            get;
            set;
        }
    }
}
