/*
 * Query select field that follows a lookup through two tables. The inherited join reaches the
 * first source table, and a second LEFT JOIN goes from that table's display column to SrcTable2.
 * The query selects SrcTable2's DispalyFieldName2 column. The shared tables list records aliases
 * already joined, so each table is added once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.Metadata.QueryElement
{
    /// <summary>
    /// 选择复杂字段
    /// </summary>
    [Serializable]
    public class SelectComplexLookUpField : SelectLookUpField
    {
        /// <summary>
        /// 值字段対象
        /// </summary>
        public BaseDataField ControlField { get; set; }
        /// <summary>
        /// 数据来源表
        /// </summary>
        public Table SrcTable2 { get; set; }

        /// <summary>
        /// 显示字段名称
        /// </summary>
        public string DispalyFieldName2 { get; set; }


        public bool IsLocale2 { get; set; }

        /// <summary>
        /// 获取选择字段名
        /// </summary>
        /// <returns></returns>
        public override string GetSelectFieldName()
        {
            // Selects from the second table's alias, named as FieldName, for example "t2.FNAME As
            // FMyField".
            return SrcTable2.TableNameAs + "." + DispalyFieldName2 + " As " + FieldName;
        }

        /// <summary>
        /// 获取选择字段名
        /// </summary>
        /// <returns></returns>
        public override string GetSelectFieldNameNoAs()
        {
            return this.SrcTable2.TableNameAs + "." + DispalyFieldName2;
        }

        public override string GetSQLFrom(Context ctx, List<string> tables)
        {
            // The base join text comes first, so the first table's alias is in tables before the
            // second join refers to its column.
            StringBuilder sb = new StringBuilder(base.GetSQLFrom(ctx, tables));
            string tableName = this.SrcTable2.TableName;
            string tableNameAs = this.SrcTable2.TableNameAs;
            if (!tables.Contains(this.SrcTable2.TableNameAs))
            {
                sb.AppendLine(" LEFT JOIN ").Append(" ").Append(tableName);
                sb.Append(" ").Append(tableNameAs);
                sb.Append(" ").Append(" ON ").Append("(");
                // Joins on the first table's display column, not this field's own column. With
                // IsLocale2 set, the join also keeps only rows for the user's locale id.
                sb.Append(base.GetSelectFieldNameNoAs()).Append("=").Append(this.SrcTable2.PkFullFieldName);
                if (IsLocale2)
                {
                    sb.Append(" AND ").Append(tableNameAs).Append(".FLocaleId=");
                    sb.Append(ctx.UserLocale.LCID);
                }
                sb.Append(")");
                tables.Add(tableNameAs);
            }

            return sb.ToString();
        }

    }
}
