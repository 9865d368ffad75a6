/*
 * Adds table bookkeeping to query fields, and defines the base for fields whose values come from
 * another table reached through a LEFT JOIN.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using System.Collections.Generic;
using System;

namespace Kingdee.BOS.Core.Metadata.QueryElement
{
    /// <summary>
    /// 需要查询表的字段
    /// </summary>
    public partial class SelectField
    {
        /// <summary>
        /// 字段对应的表的无歧义名称，一般为表名加表的别名，T_BD_MATERIAL t0这种形式
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// 同一表名在该查询中出现的次数
        /// </summary>
        public int TableIndex { get; set; }

        /// <summary>
        /// 当前查询字段绑定的字段。
        /// </summary>
        public IDataEntityField Field { get; set; }

    }

    [Serializable]
    public abstract class SelectComplexField : SelectField
    {
        /// <summary>
        /// 当前字段对应的数据库表（用于构件join）
        /// </summary>
        public Table SrcTable { get; set; }

        /// <summary>
        /// Implementations return join text only for aliases not yet in tables and add those
        /// aliases to it, so fields sharing the list never join the same alias twice.
        /// </summary>
        public abstract string GetSQLFrom(Context ctx, List<string> tables);
    }
}
