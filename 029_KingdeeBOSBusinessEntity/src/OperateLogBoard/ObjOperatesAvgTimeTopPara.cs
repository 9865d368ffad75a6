/*
 * Query parameters for a top-N ranking of average repeat-operation time over a time window.
 * GetHashCode combines all three fields, so it can serve as a cache key.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.OperateLogBoard
{

    /// <summary>
    /// 对象重复操作平均用时排行入参
    /// </summary>
    public class ObjOperatesAvgTimeTopPara
    {
        /// <summary>
        /// 重复操作平均用时开始时间
        /// </summary>
        public DateTime BeginTime { get; set; }

        /// <summary>
        /// 重复操作平均用时结束时间
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// 重复操作平均用时排行取前几
        /// </summary>
        public int TopNum { get; set; }
        /// <summary>
        /// 获取哈希码
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Starts at 17 and multiplies by 23 before adding each field: ((17·23 + h(Begin))·23 +
            // h(End))·23 + TopNum. In the default unchecked context, overflow wraps around. Equal
            // fields always give the same hash.
            int hashcode = 17;
            hashcode = hashcode * 23 + this.BeginTime.GetHashCode();
            hashcode = hashcode * 23 + this.EndTime.GetHashCode();
            hashcode = hashcode * 23 + this.TopNum.GetHashCode();
            return hashcode;
        }


    }
}
