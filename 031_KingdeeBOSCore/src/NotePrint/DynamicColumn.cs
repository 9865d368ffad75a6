/*
 * Describes a column added at print time: its caption, its source field key, and whether and how
 * it is totalled.
 */
using System;

namespace Kingdee.BOS.Core.NotePrint
{
    /// <summary>
    /// 动态列
    /// </summary>
    public class DynamicColumn
    {
        /// <summary>
        /// Plain backing fields; every property reads and writes its field directly, with no
        /// validation.
        /// </summary>
        private String caption;
        private String fieldKey;
        private Boolean isStatistic;
        /// <summary>
        /// StatisticType and StatisticScope are bare integers whose meanings are not defined in
        /// this class. A new column has both at 0 and IsStatistic set to false.
        /// </summary>
        private Int32 statisticType;
        private Int32 statisticScope;
        /// <summary>
        /// 标题
        /// </summary>
        public String Caption { get { return caption; } set { caption = value; } }
        /// <summary>
        /// 字段标识
        /// </summary>
        public String FieldKey { get { return fieldKey; } set { fieldKey = value; } }
        /// <summary>
        /// 是否动态统计
        /// </summary>
        public Boolean IsStatistic { get { return isStatistic; } set { isStatistic = value; } }
        /// <summary>
        /// 统计类型
        /// </summary>
        public Int32 StatisticType { get { return statisticType; } set { statisticType = value; } }
        /// <summary>
        /// 统计范围
        /// </summary>
        public Int32 StatisticScope { get { return statisticScope; } set { statisticScope = value; } }
    }
}
