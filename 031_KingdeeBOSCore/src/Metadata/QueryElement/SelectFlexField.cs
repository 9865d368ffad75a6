/*
 * Builds the select column and LEFT JOIN for a flex-field column read from SrcTable, and maps its
 * sub-column kind to a position within the flex entry's columns. The join links this field's
 * column to SrcTable's primary key and, when IsLocale is set, also to the current user's locale.
 * The tables list passed to GetSQLFrom is updated so SrcTable is joined only once per query.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using System;
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS.Core;

namespace Kingdee.BOS.Core.Metadata.QueryElement
{
    /// <summary>
    /// 基础资料关键字段
    /// </summary>
    [Serializable]
    public class SelectFlexField : SelectComplexField
    {
        /// <summary>
        /// 对应的辅助属性组字段
        /// </summary>
        public IRelatedFlexGroupField FlexGroupField { get; set; }

        /// <summary>
        /// 显示的字段名称
        /// </summary>
        public string DispalyFieldName { get; set; }

        /// <summary>
        /// 是否直接获取相关属性字段。
        /// </summary>
        public bool IsDisplayProperty { get; set; }

        /// <summary>
        /// 获取当前字段所对应数据库的select 字段（带As）。
        /// </summary>
        /// <returns></returns>
        public override string GetSelectFieldName()
        {
            // Reads DispalyFieldName from SrcTable's alias and returns it under this field's name.
            return SrcTable.TableNameAs + "." + DispalyFieldName + " As " + this.FieldName;
        }

        public override string GetSelectFieldNameNoAs()
        {
            return SrcTable.TableNameAs + "." + DispalyFieldName;
        }

        /// <summary>
        /// When true, the join keeps only the SrcTable row whose FLocaleId is the current user's
        /// locale id.
        /// </summary>
        public bool IsLocale { get; set; }

        /// <summary>
        /// Returns an empty string if another field has already joined this alias, so only the
        /// first field sharing SrcTable writes the join.
        /// </summary>
        public override string GetSQLFrom(Context ctx, List<string> tables)
        {
            string srcTableName = SrcTable.TableName;
            string srcTableNameAs = SrcTable.TableNameAs;
            StringBuilder sb = new StringBuilder();
            if (!tables.Contains(SrcTable.TableNameAs))
            {
                sb.AppendLine(" LEFT JOIN ")
                .Append(" ").Append(srcTableName);
                sb.Append(" ").Append(srcTableNameAs);
                sb.Append(" ").Append(" ON ").Append("(");
                // The field's own column must equal SrcTable's primary key.
                sb.Append(this.FullFieldName).Append("=").Append(SrcTable.PkFullFieldName);
                if (IsLocale)
                {
                    sb.Append(" AND ")
                    .Append(srcTableNameAs).Append(".FLocaleId=");
                    sb.Append(ctx.UserLocale.LCID);
                }
                sb.Append(")");
                tables.Add(srcTableNameAs);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 子项的类型
        /// </summary>
        internal SubFlexFieldType SubFlexType { get; set; }

        /// <summary>
        /// 在辅助属性分录中的列位置（基于0），因为Bit和编码名称是合成一个列，所以还会对外暴露名称和编码位置
        /// </summary>
        /// <param name="tabIndex"></param>
        /// <returns></returns>
        public int GetFlexSubColIndex(int tabIndex)
        {
            // Each entry index takes three columns, Default, Number and Name, at offsets 0, 1 and
            // 2; for example, tabIndex 2 with Name gives 2 * 3 + 2 = 8.
            return tabIndex * 3 + (int)SubFlexType;
        }

        /// <summary>
        /// 辅助属性的子字段类型枚举，用于getdatacount返回列时用
        /// </summary>
        internal enum SubFlexFieldType
        {
            /// <summary>
            /// bit名称的列
            /// </summary>
            Default = 0,

            /// <summary>
            /// 编码
            /// </summary>
            Number = 1,

            /// <summary>
            /// 名称
            /// </summary>
            Name = 2
        }
    }
}
