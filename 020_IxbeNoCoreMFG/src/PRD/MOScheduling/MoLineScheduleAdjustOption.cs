// Written for 020 (IxbeNo.Core.MFG), src/PRD/MOScheduling/, from 080's callers
// (MulLineScheduleQuery.cs:381-431 fills it and opens the adjust form with it as custom parameter
// "moLineScheduleAdjustOption"; MoLineScheduleAdjust.cs:32-60/451 reads it back with MFGBillUtil.GetParam).
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.EntityElement;

namespace IxbeNo.Core.MFG.PRD.MOScheduling
{
    /// <summary>
    /// 多线排产调整参数
    /// </summary>
    public class MoLineScheduleAdjustOption
    {
        /// <summary>排产开始日期</summary>
        public DateTime ScheduleStartDate { get; set; }

        /// <summary>排产结束日期</summary>
        public DateTime ScheduleEndDate { get; set; }

        /// <summary>生产线</summary>
        public List<long> LineIds { get; set; }

        /// <summary>生产订单分录</summary>
        public List<long> MoEntryIds { get; set; }

        /// <summary>有生产订单修改权限</summary>
        public bool IsCanModify { get; set; }

        /// <summary>调整单据体（打开的调整界面设置）</summary>
        public Entity ScheduleAdjustEntity { get; set; }
    }
}
