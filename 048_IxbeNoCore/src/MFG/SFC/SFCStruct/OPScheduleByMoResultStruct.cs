using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.SFC.SFCStruct
{
    /// <summary>
    /// 工序计划保存结果参数结构 - 工序生产计划排产
    /// </summary>
    [Serializable]
    public class OPScheduleByMoResultStruct
    {
        /// <summary>
        /// 排产日志ID
        /// </summary>
        public long SchedulingLogId { get; set; }

        /// <summary>
        /// 返回的提示信息列表
        /// </summary>
        public List<string> ErrorMsgList { get; set; }

        /// <summary>
        /// 下一次排产的时间
        /// </summary>
        public Dictionary<long, DateTime> DicOPlanIdAndNextSchdTime { get; set; }

        /// <summary>
        /// 第一次排产的时间
        /// </summary>
        public Dictionary<long, DateTime> DicOPlanIdAndFirstSchdTime { get; set; }

        /// <summary>
        /// 最后一次排产的时间
        /// </summary>
        public Dictionary<long, DateTime> DicOPlanIdAndLastSchdTime { get; set; }

        /// <summary>
        /// 保存成功后获取的工序作业计划及ID
        /// </summary>
        public Dictionary<long, DynamicObject> DicScheduledOpPlan { get; set; }
    }
}
