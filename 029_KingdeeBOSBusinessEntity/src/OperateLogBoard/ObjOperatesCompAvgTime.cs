using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.OperateLogBoard
{
    /// <summary>
    /// 某对象的重复操作用时对比对象
    /// </summary>
    public class ObjOperatesCompAvgTime
    {
        /// <summary>
        /// 对象类型
        /// </summary>
        public String ObjectTypeId { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime BeginTime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// 比较的开始时间
        /// </summary>
        public DateTime CompareBeginTime { get; set; }

        /// <summary>
        /// 比较的结束时间
        /// </summary>
        public DateTime CompareEndTime { get; set; }

        /// <summary>
        /// 操作的对比集合
        /// </summary>
        public List<OperateCompareAvgTime> OperateCompareTimes { get; set; }
    }
}
