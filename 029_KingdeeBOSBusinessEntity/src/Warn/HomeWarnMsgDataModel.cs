using System;

namespace Kingdee.BOS.BusinessEntity.Warn
{
    /// <summary>
    /// One warning-message row. FWarnId and FMessageId are strings, unlike the long CardId on
    /// cards. FProcessStatus and FWarnLevel are raw ints without an enum.
    /// </summary>
    public class HomeWarnMsgDataModel
    {
        /// <summary>
        /// 预警方案的 ID
        /// </summary>
        public string FWarnId { get; set; }

        /// <summary>
        /// 预警方案的名称
        /// </summary>
        public string FWarnName { get; set; }

        /// <summary>
        /// 处理状态
        /// </summary>
        public int FProcessStatus { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime FCreateTime { get; set; }

        /// <summary>
        /// 消息数量
        /// </summary>
        public int MsgCount { get; set; }

        /// <summary>
        /// 事项级别
        /// </summary>
        public int FWarnLevel { get; set; }

        /// <summary>
        /// 预警消息的 ID
        /// </summary>
        public string FMessageId { get; set; }

        /// <summary>
        /// 是否展示业务流程
        /// </summary>
        public bool IsShowProcess { get; set; }

        /// <summary>
        /// 合并消息的标题
        /// </summary>
        public string FMergeTitle { get; set; }
    }
}
