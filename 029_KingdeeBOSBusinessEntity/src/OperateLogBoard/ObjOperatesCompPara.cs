/*
 * Query parameters comparing one object type's repeat-operation times across two time windows.
 * GetHashCode combines all six fields, so the same query always gives the same hash.
 */
using System;
using System.Linq;

namespace Kingdee.BOS.BusinessEntity.OperateLogBoard
{
    /// <summary>
    /// 某对象的重复操作用时对比入参
    /// </summary>
    public class ObjOperatesCompPara
    {
        /// <summary>
        /// 对象类型
        /// </summary>
        public String ObjectTypeId { get; set; }

        /// <summary>
        /// 操作列表
        /// </summary>
        public String[] OperateNames { get; set; }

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
        /// 获取哈希码
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            int hashcode = 17;
            // A null ObjectTypeId or OperateNames adds 0 instead of throwing.
            hashcode = hashcode * 23 + (this.ObjectTypeId == null ? 0 : this.ObjectTypeId.GetHashCode());
            // The names are joined with no separator, so their order matters. It also means that
            // ["ab","c"] and ["a","bc"] give the same hash.
            hashcode = hashcode * 23 + (this.OperateNames == null ? 0 : string.Join("", this.OperateNames).GetHashCode());
            // The four dates are added in a fixed order. Swapping the main window and the compare
            // window changes the hash.
            hashcode = hashcode * 23 + this.BeginTime.GetHashCode();
            hashcode = hashcode * 23 + this.EndTime.GetHashCode();
            hashcode = hashcode * 23 + this.CompareBeginTime.GetHashCode();
            hashcode = hashcode * 23 + this.CompareEndTime.GetHashCode();
            return hashcode;
        }

    }
}
