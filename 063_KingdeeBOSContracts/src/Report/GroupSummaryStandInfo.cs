/*
 * Holds data per grouping field for report group summaries: a base-data grouping table name,
 * joined level-group columns and the field.
 */
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Contracts.Report
{
    /// <summary>
    /// Being a struct, each assignment copies all three property values.
    /// </summary>
    public struct GroupSummaryStandInfo
    {
        /// <summary>
        /// 基础资料的分组表名称
        /// </summary>
        public string BaseDataGroupTableName { get; set; }

        /// <summary>
        /// 级次分组对应的字段in 拼接的字符串（仅分组字段是级次分组类型的有值）
        /// </summary>
        public string LevelGroupColumns { get; set; }

        /// <summary>
        /// 分组字段的字段实体对象
        /// </summary>
        public Field GroupField { get; set; }
    }
}
