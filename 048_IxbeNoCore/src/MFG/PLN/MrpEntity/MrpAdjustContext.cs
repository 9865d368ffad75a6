using System;
using Kingdee.BOS.Orm.DataEntity;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.Core.MFG.PLN.MrpEntity
{
    /// <summary>
    /// 调整相关的上下文
    /// </summary>
    public class MrpAdjustContext
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public MrpAdjustContext() { }

        /// <summary>
        /// 预留关联明细内码（与预留关联明细一一对应）
        /// </summary>
        public String RLEntryId { get; set; }

        /// <summary>
        /// 调整菜单类别
        /// </summary>
        public PLN_MrpException.Enu_MrpAdjustMenu AdjustMenuType { get; set; }

        /// <summary>
        /// 调整的天数
        /// </summary>
        public long AdjDays { get; set; }

        /// <summary>
        /// 供需日期
        /// </summary>
        public DateTime? FinishDate { get; set; }

        /// <summary>
        /// 调整后供需日期
        /// </summary>
        public DateTime? AdjFinishDate { get; set; }

        /// <summary>
        /// 计划单的开工日期
        /// </summary>
        public DateTime? PlanStartDate { get; set; }

        /// <summary>
        /// 调整后的计划单的开工日期
        /// </summary>
        public DateTime? AdjStartDate { get; set; }

        /// <summary>
        /// 对比行的调整信息
        /// </summary>
        public DynamicObject MrpAdjustRow { get; set; }
    }
}
