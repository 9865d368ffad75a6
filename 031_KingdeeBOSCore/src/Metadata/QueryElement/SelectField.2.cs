using Kingdee.BOS.Core.Metadata.FieldElement;
using System.Collections.Generic;
using System;

namespace Kingdee.BOS.Core.Metadata.QueryElement
{
    /// <summary>
    /// 需要查询表的字段
    /// </summary>
    [Serializable]
    public class SelectField
    {
        /// <summary>
        /// 同一查询内不能重复的字段名，不能有空格
        /// </summary>
        public string FieldName { get; set; }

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

        /// <summary>
        /// 带点命名的字段全名（共享字段时，值为mastersecdb.t_sec_user.fusername这种形式）
        /// </summary>
        public string FullFieldName { get; set; }

        /// <summary>
        /// 获取当前字段所对应数据库的select 字段（带As）。
        /// </summary>
        /// <returns></returns>
        public virtual string GetSelectFieldName()
        {
            // FieldName is the column alias, so it has to be unique within the query and contain
            // no spaces.
            return FullFieldName + " As " + this.FieldName;
        }

        /// <summary>
        /// 获取当前字段所对应数据库的select 字段(不带As)。
        /// </summary>
        /// <returns></returns>
        public virtual string GetSelectFieldNameNoAs()
        {
            return FullFieldName;
        }
    }

    /// <summary>
    /// A field that needs its own table join; GetSQLFrom appends to the shared alias list any alias
    /// it joins.
    /// </summary>
    [Serializable]
    public abstract class SelectComplexField : SelectField
    {
        /// <summary>
        /// 当前字段对应的数据库表（用于构件join）
        /// </summary>
        public Table SrcTable { get; set; }

        /// <summary>
        /// Implementations return an empty string when their aliases are already in tables, and add
        /// each alias they join, so the list must be shared across all fields of one query.
        /// </summary>
        public abstract string GetSQLFrom(Context ctx, List<string> tables);
    }
}
