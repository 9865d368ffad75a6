using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.SFC.ParamOption
{
    /// <summary>
    /// 工序生产计划排产 - 排产助手-排产参数
    /// </summary>
    public class OpSchedule4MoOption
    {
        /// <summary>
        /// 按序排序后的工序作业计划
        /// </summary>
        public SortedList<int, DynamicObject> SortedOpPlans { get; set; }

        /// <summary>
        /// 排产参数
        /// </summary>
        public DynamicObject ScheduleParam { get; set; }

        /// <summary>
        /// 来源类型
        /// </summary>
        public string ScheduleSource { get; set; }

        /// <summary>
        /// 排产条件
        /// </summary>
        public DynamicObject ScheduleConditionObj { get; set; }

        /// <summary>
        /// 排产起始时间
        /// </summary>
        public DateTime ScheduleStartTime { get; set; }

        /// <summary>
        /// 旧产线ID
        /// </summary>
        public long OldPrdLineId { get; set; }
    }
}
