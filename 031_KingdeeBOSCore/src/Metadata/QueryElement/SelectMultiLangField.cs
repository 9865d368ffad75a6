/*
 * Query select field for multilingual text. It LEFT JOINs the language table on the entity's entry
 * key, always limited to the current user's locale, and records the alias so the join is written
 * once.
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
    /// 选择多语言字段
    /// </summary>
    [Serializable]
    public class SelectMultiLangField : SelectComplexField
    {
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
                // Joins on EntryPkFullFieldName, the entry key, not on this field's column; there
                // is no IsLocale switch, so the locale condition is always added.
                sb.Append(this.EntityTable.EntryPkFullFieldName).Append("=").Append(this.SrcTable.PkFullFieldName);
                sb.Append(" AND ").Append(tableNameAs).Append(".FLocaleId=");
                sb.Append(ctx.UserLocale.LCID).Append(")");
                tables.Add(tableNameAs);
            }

            return sb.ToString();
        }
    }
}
