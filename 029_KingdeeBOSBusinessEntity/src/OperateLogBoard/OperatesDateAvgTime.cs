using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.OperateLogBoard
{
    /// <summary>
    /// 单日操作重复用时
    /// </summary>
    public class OperatesDateAvgTime
    {
        /// <summary>
        /// 指定日期
        /// </summary>
        public DateTime SpeciDate { get; set; }

        /// <summary>
        /// 操作重复用时列表
        /// </summary>
        public List<OperateAvgTime> OperateAvgTimes { get; set; }
    }
}
