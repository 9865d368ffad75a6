/*
 * Builds the SELECT column and the FROM join for a field reached through a second lookup. The
 * column comes from the second source table. The join attaches that table to the column produced
 * by the base flex field. GetSQLFrom adds to the base join text and shares the tables list with
 * other fields, so each alias is joined once. SplitEntityTable and SubEntityTable only add a
 * reference to another EntityTable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.QueryElement
{
    /// <summary>
    /// 主表参照二次参照查询字段
    /// </summary>
    [Serializable]
    public class SelectFlexLookUpField : SelectFlexField
    {
        /// <summary>
        /// 主表参照二次参照的查询字段信息
        /// </summary>
        public ILookUpField LookUpField2 { get; set; }
        public Table SrcTable2 { get; set; }
        /// <summary>
        /// 主表参照二次参照的显示属性名
        /// </summary>
        public string DispalyFieldName2 { get; set; }
        public bool IsLocale2 { get; set; }
        public override String GetSelectFieldName()
        {
            // Example: alias t2, display field FName and FieldName FX give "t2.FName As FX"; the
            // alias is the one GetSQLFrom joins.
            return SrcTable2.TableNameAs + "." + DispalyFieldName2 + " As " + this.FieldName;
        }
        public override String GetSelectFieldNameNoAs()
        {
            return SrcTable2.TableNameAs + "." + DispalyFieldName2;
        }

        public override string GetSQLFrom(Context ctx, List<string> tables)
        {
            // The base joins are written first, so the ON clause below can use the base field's
            // column as the join key.
            StringBuilder sqlFrom = new StringBuilder(base.GetSQLFrom(ctx, tables));
            string srcTableName = this.SrcTable2.TableName;
            string srcTableNameAs = this.SrcTable2.TableNameAs;
            // tables holds the aliases already joined; a later field with the same alias adds no
            // second join.
            if (tables.Contains(this.SrcTable2.TableNameAs) == false)
            {
                sqlFrom.AppendLine(" LEFT JOIN ").Append(" ").Append(srcTableName);
                sqlFrom.Append(" ").Append(srcTableNameAs);
                sqlFrom.Append(" ").Append(" ON ").Append("(").Append(base.GetSelectFieldNameNoAs())
                    .Append("=").Append(this.SrcTable2.PkFullFieldName);
                if (this.IsLocale2)
                {
                    // Limits the joined table to the user's locale, e.g. " AND t2.FLocaleId=2052"
                    // when LCID is 2052.
                    sqlFrom.Append(" AND ").Append(srcTableNameAs).Append(".FLocaleId=");
                    sqlFrom.Append(ctx.UserLocale.LCID);
                }
                sqlFrom.Append(")");
                tables.Add(srcTableNameAs);
            }
            return sqlFrom.ToString();
        }
    }
    [Serializable]
    public class SplitEntityTable : EntityTable
    {
        public EntityTable EntityTable { get; set; }
    }
    [Serializable]
    public class SubEntityTable : EntityTable
    {
        public EntityTable EntityTable { get; set; }
    }
}
