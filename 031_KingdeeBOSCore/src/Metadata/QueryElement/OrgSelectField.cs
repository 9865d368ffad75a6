/*
 * Builds the SELECT column and LEFT JOIN text for organization-typed query fields, in three levels
 * that extend each other. OrgSelectField joins the base data table on this field's value, then
 * joins SrcTable2 on a shared master field, optionally narrowed by use-organization rules.
 * OrgRefPropSelectField adds SrcTable3 keyed to SrcTable2's primary key, and OrgLookUpSelectField
 * adds SrcTable4 keyed to the SrcTable3 column. Every GetSQLFrom shares one tables list of aliases
 * already joined, adds each alias it joins, and skips aliases already present, so one alias is
 * joined once per query.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using System;
using System.Collections.Generic;
using System.Text;

namespace Kingdee.BOS.Core.Metadata.QueryElement
{
    /// <summary>
    /// 查询字段：组织类型的字段
    /// </summary>
    public class OrgSelectField : SelectComplexField
    {
        /// <summary>
        /// 组织字段对应的基础资料字段
        /// </summary>
        public ILookUpField LookUpField { get; set; }

        /// <summary>
        /// 组织表
        /// </summary>
        public Table SrcTable2 { get; set; }

        /// <summary>
        /// 基础资料对应主键字段名，如FMASTERID，针对共享型属性字段，此字段为共享基础资料的主键
        /// </summary>
        public string MasterFieldName { get; set; }

        /// <summary>
        /// 使用组织字段名
        /// </summary>
        public string UseOrgFieldName { get; set; }

        /// <summary>
        /// 单据的创建组织字段名 或者 单据的所用组织字段名
        /// </summary>
        public string BillOrgFieldName { get; set; }

        /// <summary>
        /// 当前登录组织id
        /// </summary>
        public long UseOrgId { get; set; }

        /// <summary>
        /// Selects SrcTable2's primary key under this field's name, so the value is the id of the
        /// matching row in that table, not the raw field value.
        /// </summary>
        public override string GetSelectFieldName()
        {
            return GetSelectFieldNameNoAs() + " As " + this.FieldName;
        }

        public override string GetSelectFieldNameNoAs()
        {
            return SrcTable2.PkFullFieldName;
        }

        /// <summary>
        /// SrcTable is joined first because the ON clause of SrcTable2 refers to SrcTable's alias;
        /// the caller's tables list is changed in place.
        /// </summary>
        public override string GetSQLFrom(Context ctx, List<string> tables)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(GetSQLFromJoinSrcTable(tables));
            string srcTableName = SrcTable2.TableName;
            string srcTableNameAs = SrcTable2.TableNameAs;
            if (!tables.Contains(SrcTable2.TableNameAs))
            {
                sb.AppendLine(" LEFT JOIN ")
                .Append(" ").Append(srcTableName);
                sb.Append(" ").Append(srcTableNameAs);
                sb.Append(" ").Append(" ON ").Append("(");
                // SrcTable and SrcTable2 are matched on the same column name, so every SrcTable2
                // row sharing the master id matches; GetOrgFieldFilter then narrows by
                // organization.
                sb.Append(SrcTable.TableNameAs).Append(".").Append(MasterFieldName).Append("=");
                sb.Append(srcTableNameAs).Append(".").Append(MasterFieldName);
                sb.Append(GetOrgFieldFilter());
                sb.Append(")");
                tables.Add(srcTableNameAs);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Joins SrcTable where this field's own column equals SrcTable's primary key, giving the
        /// row the field points at.
        /// </summary>
        private string GetSQLFromJoinSrcTable(List<string> tables)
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
                sb.Append(this.FullFieldName).Append("=").Append(SrcTable.PkFullFieldName);
                sb.Append(")");
                tables.Add(srcTableNameAs);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 使用组织时的过滤
        /// </summary>
        /// <returns></returns>
        private string GetOrgFieldFilter()
        {
            StringBuilder sb = new StringBuilder();
            // With no login organization id and no bill organization column there is nothing to
            // filter on, and the join keeps every row that shares the master id.
            if (UseOrgId == 0 && String.IsNullOrWhiteSpace(BillOrgFieldName))
            {
                //没有使用组织过滤
                return "";
            }

            // Reached only when a filter could apply, so LookUpField and its LookUpObject must be
            // set by then.
            if (LookUpField.LookUpObject.StrategyType == Enu_BaseDataStrategyType.Share)
            {
                //共享型资料，不需要区分控制
                return "";
            }

            string srcTableName = SrcTable2.TableNameAs;
            // Login organization only: for alias t2, column C and UseOrgId 100 this yields " AND (
            // t2.C = 0 OR t2.C=100)", so rows with zero in the column also match.
            if (string.IsNullOrWhiteSpace(BillOrgFieldName))
            {
                sb.Append(" AND ");
                sb.AppendFormat("( {0}.{1} = 0 OR ", srcTableName, UseOrgFieldName);
                sb.Append(srcTableName).Append(".").Append(UseOrgFieldName).Append("=");
                sb.Append(UseOrgId).Append(")");
                return sb.ToString();
            }

            // Bill organization only: BillOrgFieldName is written in as a column expression, so
            // each row is compared with the bill's own organization value instead of a constant.
            if (UseOrgId == 0)
            {
                sb.Append(" AND ");
                sb.AppendFormat("( {0}.{1} = 0 OR ", srcTableName, UseOrgFieldName);
                sb.Append(srcTableName).Append(".").Append(UseOrgFieldName).Append("=");
                sb.Append(BillOrgFieldName);
                sb.Append(")");
                return sb.ToString();
            }

            // Both set: with UseOrgId 100 and bill column B this yields " AND ( t2.C = 0  OR
            // (t2.C=100 AND B=0) OR t2.C=B)", so the login organization is used only for bills
            // whose organization column is 0.
            sb.Append(" AND ").Append("(");
            sb.AppendFormat(" {0}.{1} = 0 ", srcTableName, UseOrgFieldName);
            sb.Append(" OR (").Append(srcTableName).Append(".").Append(UseOrgFieldName).Append("=");
            sb.Append(UseOrgId.ToString());
            sb.Append(" AND ");
            sb.Append(BillOrgFieldName).Append("=0").Append(")");
            sb.Append(" OR ");
            sb.Append(srcTableName).Append(".").Append(UseOrgFieldName).Append("=");
            sb.Append(BillOrgFieldName);
            sb.Append(")");
            return sb.ToString();
        }
    }

    /// <summary>
    /// 字段组合成SQL中，两个字段组合在一起，如A.FMask取值为变量"A"，A.FNumber
    /// 因为需要用两个表共同的别名，此时才会使用组合字段
    /// </summary>
    public abstract class OrgRefPropSelectField : OrgSelectField
    {
        /// <summary>
        /// 组合的第二个表
        /// </summary>
        public Table SrcTable3 { get; set; }

        /// <summary>
        /// 组合的第二个字段，组合中的第一个字段就用当前类的定义
        /// </summary>
        public string DispalyFieldName3 { get; set; }

        /// <summary>
        /// 获取当前字段所对应数据库的select 字段（带As）。
        /// </summary>
        /// <returns></returns>
        public override string GetSelectFieldName()
        {
            // Selects SrcTable3's display column, not the SrcTable2 key that the base class would
            // return.
            return GetSelectFieldNameNoAs() + " As " + this.FieldName;
        }

        /// <summary>
        /// 获取当前字段所对应数据库的select 字段(不带As)。
        /// </summary>
        /// <returns></returns>
        public override string GetSelectFieldNameNoAs()
        {
            return SrcTable3.TableNameAs + "." + DispalyFieldName3;
        }

        /// <summary>
        /// When true, the SrcTable3 join also requires FLocaleId equal to the current user's
        /// locale, keeping only that language's row.
        /// </summary>
        public bool IsLocale3 { get; set; }

        /// <summary>
        /// 生成join表达式
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tables"></param>
        /// <returns></returns>
        public override string GetSQLFrom(Context ctx, List<string> tables)
        {
            StringBuilder sb = new StringBuilder();
            // The base joins run first because this ON clause refers to SrcTable2's primary key.
            sb.Append(base.GetSQLFrom(ctx, tables));
            string srcTableName = SrcTable3.TableName;
            string srcTableNameAs = SrcTable3.TableNameAs;
            if (!tables.Contains(SrcTable3.TableNameAs))
            {
                sb.AppendLine(" LEFT JOIN ")
                .Append(" ").Append(srcTableName);
                sb.Append(" ").Append(srcTableNameAs);
                sb.Append(" ").Append(" ON ").Append("(");
                // SrcTable2 and SrcTable3 share a primary key value; SrcTable3 rows are reached by
                // that id and optionally cut down by locale.
                sb.Append(SrcTable2.PkFullFieldName).Append("=").Append(SrcTable3.PkFullFieldName);
                if (IsLocale3)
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
    }

    /// <summary>
    /// 资料查找属性，如[用户].姓名
    /// </summary>
    public class OrgLookUpSelectField : OrgRefPropSelectField
    {
        /// <summary>
        /// 组合资料对应查询字段的表
        /// </summary>
        public Table SrcTable4 { get; set; }

        /// <summary>
        /// 组合资料对应的查询字段名，对应查询对象字段的显示方案
        /// </summary>
        public string DispalyFieldName4 { get; set; }

        /// <summary>
        /// Same locale rule as IsLocale3, applied to the SrcTable4 join.
        /// </summary>
        public bool IsLocale4 { get; set; }

        /// <summary>
        /// 获取当前字段所对应数据库的select 字段（带As）。
        /// </summary>
        /// <returns></returns>
        public override string GetSelectFieldName()
        {
            return GetSelectFieldNameNoAs() + " As " + this.FieldName;
        }

        /// <summary>
        /// 获取当前字段所对应数据库的select 字段(不带As)。
        /// </summary>
        /// <returns></returns>
        public override string GetSelectFieldNameNoAs()
        {
            // Selects the column of the fourth table, reached through the SrcTable3 column.
            return SrcTable4.TableNameAs + "." + DispalyFieldName4;
        }

        /// <summary>
        /// 生成join表达式
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tables"></param>
        /// <returns></returns>
        public override string GetSQLFrom(Context ctx, List<string> tables)
        {
            // The base builds the SrcTable, SrcTable2 and SrcTable3 joins first, since the
            // SrcTable4 condition uses the SrcTable3 column.
            StringBuilder sb = new StringBuilder(base.GetSQLFrom(ctx, tables));
            string srcTableName = SrcTable4.TableName;
            string srcTableNameAs = SrcTable4.TableNameAs;
            if (!tables.Contains(SrcTable4.TableNameAs))
            {
                sb.AppendLine(" LEFT JOIN ")
                .Append(" ").Append(srcTableName);
                sb.Append(" ").Append(srcTableNameAs);
                sb.Append(" ").Append(" ON ").Append("(");
                // base.GetSelectFieldNameNoAs gives the SrcTable3 alias and DispalyFieldName3, so
                // that column's value must equal SrcTable4's primary key.
                sb.Append(base.GetSelectFieldNameNoAs()).Append("=").Append(SrcTable4.PkFullFieldName);
                if (IsLocale4)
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
    }

    /// <summary>
    /// 资料引用属性，如[单据日期].FYEAR, [单据日期].YEAR（这种定义下，$FYEAR会被解释为[单据日期].FYEAR，而不是查找而来）
    /// </summary>
    public sealed class OrgSimpleSelectField : OrgRefPropSelectField
    {
    }
}
