using System;
using System.Collections.Generic;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.BusinessEntity.OperateLogBoard
{
    /// <summary>
    /// （用于日志报表统计的）操作用时每日统计对象
    /// </summary>
    public class ObjOperateDayStastic
    {
        /// <summary>
        /// 类型
        /// </summary>
        public string ObjectTypeId { get; set; }
        /// <summary>
        /// 操作
        /// </summary>
        public string OperateName { get; set; }
        /// <summary>
        /// 操作日期
        /// </summary>
        public DateTime OperateDate { get; set; }
        /// <summary>
        /// 操作次数
        /// </summary>
        public int NumOfTimes { get; set; }
        /// <summary>
        /// 平均用时
        /// </summary>
        public decimal AvgTimeConsumed { get; set; }
        /// <summary>
        /// 总用时
        /// </summary>
        public decimal SumTimeConsumed { get; set; }
    }

    /// <summary>
    /// 特别设计的、用于复合key的Dictionary 的key对象
    /// </summary>
    public class ObjOperateKey
    {
        /// <summary>
        /// 类型
        /// </summary>
        public string ObjectTypeId { get; set; }
        /// <summary>
        /// 操作
        /// </summary>
        public string OperateName { get; set; }

        /// <summary>
        /// 重写Equals
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Requires the exact same runtime type, so a subclass instance never equals a base
            // key.
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            ObjOperateKey other = (ObjOperateKey)obj;
            // String comparison is ordinal and case-sensitive. Two null fields count as equal.
            return ObjectTypeId == other.ObjectTypeId && OperateName == other.OperateName;
        }

        /// <summary>
        /// 重写HashCodes
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // This combines both fields with 17 and 23 so that swapped values usually hash
            // differently. A null field counts as 0, which matches Equals treating two nulls as
            // equal.
            int hash = 17;
            hash = hash * 23 + (ObjectTypeId != null ? ObjectTypeId.GetHashCode() : 0);
            hash = hash * 23 + (OperateName != null ? OperateName.GetHashCode() : 0);
            return hash;
        }
    }
    /// <summary>
    /// 操作平均用时对象(with 操作名)
    /// </summary>
    public class OperateAvgTime
    {
        /// <summary>
        ///  操作
        /// </summary>
        public string OperateName { get; set; }
        /// <summary>
        /// 平均用时
        /// </summary>
        public decimal AvgTimeConsumed { get; set; }
    }

    /// <summary>
    /// 操作的次数和用时对象(without 类别id)
    /// </summary>
    public class ObjOperateNumAndTime : OperateAvgTime
    {
        /// <summary>
        /// 类型
        /// </summary>
        public string ObjectTypeId { get; set; }
        /// <summary>
        /// 操作次数
        /// </summary>
        public int NumOfTimes { get; set; }
        /// <summary>
        /// 总用时
        /// </summary>
        public decimal SumTimeConsumed { get; set; }
        /// <summary>
        ///  总排序(根据操作时长排序)
        /// </summary>
        public int Rank { get; set; }
    }

    /// <summary>
    /// 操作平均用时对象
    /// </summary>
    public class ObjOperatesAvgTime
    {
        /// <summary>
        ///类型Id
        /// </summary>
        public string ObjectTypeId { get; set; }

        /// <summary>
        /// 操作平均用时列表
        /// </summary>
        public List<OperatesDateAvgTime> OperatesDateAvgTimes { get; set; }
    }

    /// <summary>
    /// 获取“操作平均用时”列表的入参
    /// </summary>
    public class ObjOperatesAvgTimePara
    {
        /// <summary>
        /// 类型Id
        /// </summary>
        public string ObjectTypeId { get; set; }
        /// <summary>
        /// 操作
        /// </summary>
        public string[] OperateNames { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime BeginTime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// 重写HashCodes
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // The same 17/23 scheme over the id, the concatenated names and both times.
            int hash = 17;
            hash = hash * 23 + (ObjectTypeId != null ? ObjectTypeId.GetHashCode() : 0);
            // Names are joined with no separator, so ["ab","c"] and ["a","bc"] hash alike. The
            // order of names affects the hash.
            hash = hash * 23 + (OperateNames != null ? string.Join("", OperateNames).GetHashCode() : 0);
            hash = hash * 23 + BeginTime.GetHashCode();
            hash = hash * 23 + EndTime.GetHashCode();
            return hash;
        }
    }

    /// <summary>
    /// 操作（用时）排行榜
    /// </summary>
    public class ObjOperatesAvgTimeTop
    {
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime BeginTime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndTime { get; set; }
        /// <summary>
        /// 指定几行
        /// </summary>
        public int TopNum { get; set; }
        /// <summary>
        /// 操作的次数和用时对象列表
        /// </summary>
        public List<ObjOperateNumAndTime> ObjOperateNumAndTimes { get; set; }
    }
}
