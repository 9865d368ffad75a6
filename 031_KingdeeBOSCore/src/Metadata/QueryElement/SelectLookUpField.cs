/*
 * Query select field for a lookup: the field's own column is a key into SrcTable, and a LEFT JOIN
 * brings in a display column from that table. GetSQLFrom writes the join text and records the
 * alias in a list shared across fields, so another field on the same table adds nothing. IsLocale
 * limits the join to rows for the user's locale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.Metadata.QueryElement
{
    /// <summary>
    /// 内联外键选择字段
    /// </summary>
    [Serializable]
    public class SelectLookUpField : SelectComplexField
    {
        private string _dispalyFieldName;

        /// <summary>
        /// 值字段対象
        /// </summary>
        public ILookUpField LookUpField { get; set; }

        /// <summary>
        /// 显示字段名称
        /// </summary>
        public string DispalyFieldName
        {
            get { return _dispalyFieldName; }
            set { _dispalyFieldName = value; }
        }

        /// <summary>
        /// 获取选择字段名
        /// </summary>
        /// <returns></returns>
        public override string GetSelectFieldName()
        {
            return this.SrcTable.TableNameAs + "." + DispalyFieldName + " As " + FieldName;
        }

        /// <summary>
        /// 获取选择字段名
        /// </summary>
        /// <returns></returns>
        public override string GetSelectFieldNameNoAs()
        {
            return this.SrcTable.TableNameAs + "." + DispalyFieldName;
        }

        /// <summary>
        /// 是否区分多语言
        /// </summary>
        public bool IsLocale { get; set; }

        /// <summary>
        /// Returns an empty string when the alias is already in tables. Otherwise it returns text
        /// like " LEFT JOIN T_X t1 ON (t0.FX=t1.FID)", with a line break after LEFT JOIN from
        /// AppendLine and the user's LCID condition added when IsLocale is set, then adds the alias
        /// to tables.
        /// </summary>
        public override string GetSQLFrom(Context ctx, List<string> tables)
        {
            string tableName = this.SrcTable.TableName;
            string tableNameAs = this.SrcTable.TableNameAs;
            StringBuilder sb = new StringBuilder();
            if (!tables.Contains(this.SrcTable.TableNameAs))
            {
                sb.AppendLine(" LEFT JOIN ").Append(" ").Append(tableName);
                sb.Append(" ").Append(tableNameAs);
                sb.Append(" ").Append(" ON ").Append("(");
                sb.Append(this.FullFieldName).Append("=").Append(this.SrcTable.PkFullFieldName);
                if (IsLocale)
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
