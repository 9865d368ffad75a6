using System;

namespace IxbeNo.Core.Mobile.Message.Query
{
    /// <summary>
    /// 消息查询实体信息
    /// </summary>
    public class LightAppMessageQueryInfo
    {
        /// <summary>
        /// 消息类型
        /// 轻应用消息的类型请参考：<see cref="MessageTypeConst"/>
        /// </summary>
        public int MsgType { get; set; }

        /// <summary>
        /// 消息类型集合
        /// 消息类型两个同时传入时，以 MsgType 优先
        /// </summary>
        public int[] MsgTypes { get; set; }

        /// <summary>
        /// 时间范围起始日期
        /// </summary>
        public DateTime? BeginTime { get; set; }

        /// <summary>
        /// 时间范围结束日期
        /// </summary>
        public DateTime? EndTime { get; set; }

        /// <summary>
        /// 查看状态，传入“Y”、“N”，可不传（全部）
        /// SPO对应：0-未查看 1-已查看，默认为0
        /// </summary>
        public string ViewStatus { get; set; }

        /// <summary>
        /// 单据编码/业务编号
        /// </summary>
        public string SearchStr { get; set; }

        /// <summary>
        /// 消息来源ID集合
        /// </summary>
        public string[] SourceIds { get; set; }

        /// <summary>
        /// 排序依据和排序方式
        /// </summary>
        public string OrderBy { get; set; }
    }
}
