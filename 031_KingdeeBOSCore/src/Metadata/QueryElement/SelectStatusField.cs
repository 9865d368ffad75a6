/*
 * Query select field that LEFT JOINs its source table to the entity table on primary key alone,
 * adding the join text once per alias through the shared tables list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Metadata.QueryElement;

namespace Kingdee.BOS.Core.Metadata.QueryElement
{
    /// <summary>
    /// 选择单据状态字段
    /// </summary>
    [Serializable]
    public class SelectStatusField : SelectComplexField
    {
        /// <summary>
        /// 状态值
        /// </summary>
        public string StatusValue { get; set; }

        public override string GetSQLFrom(Context ctx, List<string> tables)
        {
            string tableName = this.SrcTable.TableName;
            string tableNameAs = this.SrcTable.TableNameAs;
            StringBuilder sb = new StringBuilder();
            // A repeated alias yields an empty string, so callers can join together every field's
            // GetSQLFrom output without duplicate joins.
            if (!tables.Contains(tableNameAs))
            {
                sb.AppendLine(" LEFT JOIN ").Append(tableName);
                sb.Append(" ").Append(tableNameAs);
                sb.Append(" ON ").Append("(");
                sb.Append(this.EntityTable.PkFullFieldName).Append("=").Append(this.SrcTable.PkFullFieldName);
                sb.Append(")");
                tables.Add(tableNameAs);
            }

            return sb.ToString();
        }
    }
}
