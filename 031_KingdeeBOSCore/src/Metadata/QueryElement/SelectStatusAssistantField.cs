/*
 * Query select field that LEFT JOINs a status table on the entity's primary key and one status
 * value, writing the join once per alias.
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
    public class SelectStatusAssistantField : SelectComplexField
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
            if (!tables.Contains(tableNameAs))
            {
                sb.AppendLine(" LEFT JOIN ").Append(tableName);
                sb.Append(" ").Append(tableNameAs);
                sb.Append(" ON ").Append("(");
                sb.Append(this.EntityTable.PkFullFieldName).Append("=").Append(this.SrcTable.PkFullFieldName);
                sb.Append(" AND ").Append(tableNameAs).Append(".FStatusValue='");
                // A null StatusValue becomes an empty literal and each single quote is doubled, so
                // a'b is written as 'a''b'.
                sb.Append((StatusValue ?? string.Empty).Replace("'", "''")).Append("')");
                tables.Add(tableNameAs);
            }

            return sb.ToString();
        }
    }
}
