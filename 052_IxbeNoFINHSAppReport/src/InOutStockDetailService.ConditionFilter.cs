/*
 * Builds the extra WHERE condition that the in/out stock detail report uses to apply the user's
 * filter-tab condition to stock dimension rows. BuildConditionTabFilter puts together a subquery
 * over either the inventory stock dimension table or the accounting stock dimension table. It adds
 * only the display columns and joins that the filter rows or the filter string mention, then wraps
 * the subquery in an EXISTS tied to STOCKDIM.FENTRYID. Auxiliary-property and stock-location names
 * come from a shared cache table when the cache service reports one. Otherwise they come from temp
 * tables that the method creates and keeps in instance fields, so later calls on the same instance
 * reuse them. The display dimension field picks the source table and the column that links it to
 * material.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.BD.Contracts;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.App.Core.SplitTable;
using IxbeNo.FIN.Contracts;
using IxbeNo.FIN.Core.Parameters;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.FIN.HS.App.Report
{
    public partial class InOutStockDetailService : AbstratCostReport
    {
        /// <summary>
        /// Returns either an empty string or ' and exists (select 1 from (&lt;select
        /// list&gt;&lt;from/joins&gt;) EXT where &lt;filter&gt; and EXT.FDIMEENTRYID =
        /// STOCKDIM.FENTRYID) '. The caller's query must therefore expose a STOCKDIM alias, and the
        /// filter string must be written against EXT's column aliases. A column is added when its
        /// field name is among the filter rows or occurs anywhere in the filter string. As a side
        /// effect the method may create temp tables and set assiPropTable and assiPropSpliteTable.
        /// </summary>
        private string BuildConditionTabFilter(FilterParameter filterParam)
        {
            // A blank filter string gives an empty condition even when filter rows exist, because
            // the rows only decide which columns EXT exposes.
            if (string.IsNullOrWhiteSpace(filterParam.FilterString))
            {
                return string.Empty;
            }
            // The filter applied inside EXT stays the raw filter string unless the flex
            // auxiliary-property block below rewrites its $$FASSIPROPERTYID prefixes.
            string text = filterParam.FilterString;
            // The select list and the FROM/JOIN text are built apart and joined only at the end,
            // so every alias a select column uses must be brought in by a join appended to
            // fromSql.
            StringBuilder stringBuilder = new StringBuilder();
            StringBuilder fromSql = new StringBuilder();
            // Distinct field names of the filter rows, each mapped to itself and used only as a
            // set for ContainsKey. Distinct is needed because ToDictionary throws on a duplicate
            // key.
            Dictionary<string, string> dictionary = (from k in (from i in filterParam.FilterRows
            select i.FilterField.FieldName).Distinct<string>()
            select k).ToDictionary((string k) => k, (string v) => v);
            string columnName = string.Empty;
            // By-stock-dimension display reads T_HS_InivStockDimension, whose material column is
            // FMATERIALID. The else branch reads T_HS_StockDimension, whose material column is
            // FMASTERID. Both expose their FENTRYID as FDIMEENTRYID for the correlation.
            if (this._dispalyDimType == InOutStockDetailService.DisplayDimType.ByStockDim)
            {
                columnName = "STOCKDIM.FENTRYID";
                stringBuilder.Append(" select dime.FENTRYID FDIMEENTRYID ");
                fromSql.AppendFormat(" from {0} dime ", "T_HS_InivStockDimension");
                // The mat alias can come from this join or from the group, type or property
                // branches below. Each later branch adds it only when no earlier branch did,
                // because a second join under the alias mat would make the SQL invalid.
                if (dictionary.ContainsKey("FMATERIALNUMBER") || filterParam.FilterString.Contains("FMATERIALNUMBER"))
                {
                    stringBuilder.Append(",mat.FNUMBER FMATERIALNUMBER");
                    fromSql.AppendFormat(" inner join {0} mat on dime.FMATERIALID = mat.FMATERIALID ", "t_bd_Material");
                }
                // One matL join serves both the name and the specification columns. Material
                // names, groups and categories use the log locale's LCID; stock, owner,
                // organisation, status, enum and range names use the user locale.
                if (dictionary.ContainsKey("FMATERIALNAME") || dictionary.ContainsKey("FMODEL") || filterParam.FilterString.Contains("FMATERIALNAME") || filterParam.FilterString.Contains("FMODEL"))
                {
                    if (dictionary.ContainsKey("FMATERIALNAME") || filterParam.FilterString.Contains("FMATERIALNAME"))
                    {
                        stringBuilder.Append(",isnull(matL.FNAME,N' ')FMATERIALNAME");
                    }
                    if (dictionary.ContainsKey("FMODEL") || filterParam.FilterString.Contains("FMODEL"))
                    {
                        stringBuilder.Append(",isnull(matL.FSPECIFICATION,N' ') FMODEL");
                    }
                    fromSql.AppendFormat(" left join {0} matL on dime.FMATERIALID = matL.FMATERIALID and matL.FLOCALEID={1} ", "t_bd_Material_l", base.Context.LogLocale.LCID);
                }
                if (dictionary.ContainsKey("FMATERIALGROUP") || filterParam.FilterString.Contains("FMATERIALGROUP"))
                {
                    stringBuilder.Append(",isnull (matGL.FNAME ,N' ') FMATERIALGROUP");
                    // Example: filtering on FMATERIALGROUP alone adds the mat join here. Filtering
                    // on both FMATERIALNUMBER and FMATERIALGROUP takes mat from the number branch
                    // and appends only matGL.
                    if (!dictionary.ContainsKey("FMATERIALNUMBER") && !filterParam.FilterString.Contains("FMATERIALNUMBER"))
                    {
                        fromSql.AppendFormat(" inner join {0} mat on dime.FMATERIALID = mat.FMATERIALID ", "t_bd_Material");
                    }
                    fromSql.AppendFormat(" left join {0} matGL on mat.FMATERIALGROUP = matGL.FID and matGL.FLOCALEID={1} ", "T_BD_MATERIALGROUP_L", base.Context.LogLocale.LCID);
                }
                if (dictionary.ContainsKey("FMATERTYPE") || filterParam.FilterString.Contains("FMATERTYPE"))
                {
                    if (!dictionary.ContainsKey("FMATERIALNUMBER") && !filterParam.FilterString.Contains("FMATERIALNUMBER") && !dictionary.ContainsKey("FMATERIALGROUP") && !filterParam.FilterString.Contains("FMATERIALGROUP"))
                    {
                        fromSql.AppendFormat(" inner join {0} mat on mat.FMATERIALID = dime.FMATERIALID ", "t_bd_Material");
                    }
                    stringBuilder.Append(",isnull (cateL.FNAME,N' ') FMATERTYPE");
                    // matTypeTable is appended as raw join text. The next join and the property
                    // branch read MAT_T.FCATEGORYID and mat_T.FERPCLSID from it, so it has to
                    // introduce that alias.
                    fromSql.Append(this.matTypeTable);
                    fromSql.AppendFormat(" left join {0} cateL on cateL.FCATEGORYID = MAT_T.FCATEGORYID and cateL.FLOCALEID={1} ", "T_BD_MATERIALCATEGORY_L", base.Context.LogLocale.LCID);
                }
                if (dictionary.ContainsKey("FMATERPROPERTY") || filterParam.FilterString.Contains("FMATERPROPERTY"))
                {
                    // The property branch also needs mat_T. It appends mat and matTypeTable itself
                    // only when the type branch did not, following the same one-alias rule as mat.
                    if (!dictionary.ContainsKey("FMATERTYPE") && !filterParam.FilterString.Contains("FMATERTYPE"))
                    {
                        if (!dictionary.ContainsKey("FMATERIALNUMBER") && !filterParam.FilterString.Contains("FMATERIALNUMBER") && !dictionary.ContainsKey("FMATERIALGROUP") && !filterParam.FilterString.Contains("FMATERIALGROUP"))
                        {
                            fromSql.AppendFormat(" inner join {0} mat on mat.FMATERIALID = dime.FMATERIALID ", "t_bd_Material");
                        }
                        fromSql.Append(this.matTypeTable);
                    }
                    stringBuilder.Append(",isnull(enumL.FCAPTION,N' ') FMATERPROPERTY");
                    // This is an inner join, so when FMATERPROPERTY is requested, EXT keeps only
                    // rows whose material FERPCLSID matches an enum item with the fixed FID. The
                    // caption comes from the left-joined localized row and falls back to N' '.
                    fromSql.AppendFormat(" inner join {0} enum on enum.FID = '{1}' and enum.FValue  = mat_T.FERPCLSID ", "T_META_FORMENUMITEM", "ac14913e-bd72-416d-a50b-2c7432bbff63");
                    fromSql.AppendFormat(" left  join {0} enumL on enum.FENUMID = enumL.FENUMID and enumL.FLOCALEID = {1} ", "T_META_FORMENUMITEM_L", base.Context.UserLocale.LCID);
                }
                if (dictionary.ContainsKey("FLOTNO") || filterParam.FilterString.Contains("FLOTNO"))
                {
                    stringBuilder.Append(",isnull(lot.fnumber,N' ') FLOTNO");
                    fromSql.AppendFormat(" left join {0} lot on dime.FLOT = lot.FLOTID ", "T_BD_LOTMASTER");
                }
                if (dictionary.ContainsKey("FSTOCKNAME") || filterParam.FilterString.Contains("FSTOCKNAME"))
                {
                    stringBuilder.Append(",isnull(STOCKL.FNAME,N' ') FSTOCKNAME");
                    fromSql.AppendFormat(" left join {0} STOCKL on dime.FSTOCKID = stockl.FSTOCKID and STOCKL.FLOCALEID= {1} ", "t_BD_Stock_L", base.Context.UserLocale.LCID);
                }
                // FMTONO is read straight from the dimension row, so no join is needed.
                if (dictionary.ContainsKey("FMTONO") || filterParam.FilterString.Contains("FMTONO"))
                {
                    stringBuilder.Append(",dime.FMTONO");
                }
                if (dictionary.ContainsKey("FBOMNO") || filterParam.FilterString.Contains("FBOMNO"))
                {
                    stringBuilder.Append(",isnull(bom.FNUMBER,N' ') FBOMNO");
                    fromSql.AppendFormat(" left join {0}  bom on dime.FBOMID = bom.FID ", "t_eng_bom");
                }
                if (dictionary.ContainsKey("FOWNERNAME") || filterParam.FilterString.Contains("FOWNERNAME"))
                {
                    stringBuilder.Append(",isnull(orgL.FNAME,N' ' ) FOWNERNAME");
                    fromSql.AppendFormat(" left join {0} orgL on dime.FCARGOOWNERID = orgL.FORGID and  orgL.FLOCALEID={1} ", "T_ORG_ORGANIZATIONS_L", base.Context.UserLocale.LCID);
                }
                if (dictionary.ContainsKey("FSTOCKORGNAME") || filterParam.FilterString.Contains("FSTOCKORGNAME"))
                {
                    stringBuilder.Append(",isnull(orgL1.FNAME,N' ' ) FSTOCKORGNAME");
                    fromSql.AppendFormat(" left join {0} orgL1 on dime.FSTOCKORGID = orgL1.FORGID and  orgL1.FLOCALEID={1} ", "T_ORG_ORGANIZATIONS_L", base.Context.UserLocale.LCID);
                }
                if (dictionary.ContainsKey("FSTOCKSTATUSNAME") || filterParam.FilterString.Contains("FSTOCKSTATUSNAME"))
                {
                    stringBuilder.Append(",isnull(staL.FNAME,N' ') FSTOCKSTATUSNAME");
                    fromSql.AppendFormat(" left join {0} staL on dime.FSTOCKSTATUSID = staL.FSTOCKSTATUSID and staL.FLOCALEID={1} ", "T_BD_STOCKSTATUS_L", base.Context.UserLocale.LCID);
                }
                // Range number and range name both reach the range through HSDime, which links the
                // inventory dimension's FDIMEENTRYID to T_HS_StockDimension. The name branch adds
                // HSDime only when the number branch did not, for the same single-alias reason as
                // mat.
                if (dictionary.ContainsKey("FACCTGRANGENUMBER") || filterParam.FilterString.Contains("FACCTGRANGENUMBER"))
                {
                    stringBuilder.Append(",isnull(rang.FNUMBER,N' ') FACCTGRANGENUMBER");
                    fromSql.AppendFormat(" left join {0} HSDime on dime.FDIMEENTRYID=hsdime.FENTRYID ", "T_HS_StockDimension");
                    fromSql.AppendFormat(" left join {0} rang on rang.FACCTGRANGEID = HSDime.FACCTGRANGEID ", "T_HS_ACCTGRANGE");
                }
                if (dictionary.ContainsKey("FACCTGRANGENAME") || filterParam.FilterString.Contains("FACCTGRANGENAME"))
                {
                    stringBuilder.Append(",isnull(rangL.FNAME,N' ') FACCTGRANGENAME");
                    if (!dictionary.ContainsKey("FACCTGRANGENUMBER") && !filterParam.FilterString.Contains("FACCTGRANGENUMBER"))
                    {
                        fromSql.AppendFormat(" left join {0} HSDime on dime.FDIMEENTRYID=hsdime.FENTRYID ", "T_HS_StockDimension");
                    }
                    fromSql.AppendFormat(" left join {0} rangL on hsdime.FACCTGRANGEID = rangL.FACCTGRANGEID and rangL.FLOCALEID={1} ", "T_HS_ACCTGRANGE_L", base.Context.UserLocale.LCID);
                }
            }
            else
            {
                // Same correlation column as the other branch. Here material is reached through
                // dime.FMASTERID.
                columnName = "STOCKDIM.FENTRYID";
                stringBuilder.Append(" select dime.FENTRYID FDIMEENTRYID ");
                fromSql.AppendFormat(" from {0} dime ", "T_HS_StockDimension");
                if (dictionary.ContainsKey("FMATERIALNUMBER") || filterParam.FilterString.Contains("FMATERIALNUMBER"))
                {
                    stringBuilder.Append(",mat.FNUMBER FMATERIALNUMBER");
                    fromSql.AppendFormat(" inner join {0} mat on dime.FMASTERID = mat.FMATERIALID ", "t_bd_Material");
                }
                if (dictionary.ContainsKey("FMATERIALNAME") || dictionary.ContainsKey("FMODEL") || filterParam.FilterString.Contains("FMATERIALNAME") || filterParam.FilterString.Contains("FMODEL"))
                {
                    if (dictionary.ContainsKey("FMATERIALNAME") || filterParam.FilterString.Contains("FMATERIALNAME"))
                    {
                        stringBuilder.Append(",isnull(matL.FNAME,N' ')FMATERIALNAME");
                    }
                    if (dictionary.ContainsKey("FMODEL") || filterParam.FilterString.Contains("FMODEL"))
                    {
                        stringBuilder.Append(",isnull(matL.FSPECIFICATION,N' ') FMODEL");
                    }
                    fromSql.AppendFormat(" left join {0} matL on dime.FMASTERID = matL.FMATERIALID and matL.FLOCALEID={1} ", "t_bd_Material_l", base.Context.LogLocale.LCID);
                }
                if (dictionary.ContainsKey("FMATERIALGROUP") || filterParam.FilterString.Contains("FMATERIALGROUP"))
                {
                    stringBuilder.Append(",isnull (matGL.FNAME ,N' ') FMATERIALGROUP");
                    if (!dictionary.ContainsKey("FMATERIALNUMBER") && !filterParam.FilterString.Contains("FMATERIALNUMBER"))
                    {
                        fromSql.AppendFormat(" inner join {0} mat on dime.FMASTERID = mat.FMATERIALID ", "t_bd_Material");
                    }
                    fromSql.AppendFormat(" left join {0} matGL on mat.FMATERIALGROUP = matGL.FID and matGL.FLOCALEID={1} ", "T_BD_MATERIALGROUP_L", base.Context.LogLocale.LCID);
                }
                if (dictionary.ContainsKey("FMATERTYPE") || filterParam.FilterString.Contains("FMATERTYPE"))
                {
                    if (!dictionary.ContainsKey("FMATERIALNUMBER") && !filterParam.FilterString.Contains("FMATERIALNUMBER") && !dictionary.ContainsKey("FMATERIALGROUP") && !filterParam.FilterString.Contains("FMATERIALGROUP"))
                    {
                        fromSql.AppendFormat(" inner join {0} mat on mat.FMATERIALID = dime.FMASTERID ", "t_bd_Material");
                    }
                    stringBuilder.Append(",isnull (cateL.FNAME,N' ') FMATERTYPE");
                    fromSql.Append(this.matTypeTable);
                    fromSql.AppendFormat(" left join {0} cateL on cateL.FCATEGORYID = MAT_T.FCATEGORYID and cateL.FLOCALEID={1} ", "T_BD_MATERIALCATEGORY_L", base.Context.LogLocale.LCID);
                }
                if (dictionary.ContainsKey("FMATERPROPERTY") || filterParam.FilterString.Contains("FMATERPROPERTY"))
                {
                    if (!dictionary.ContainsKey("FMATERTYPE") && !filterParam.FilterString.Contains("FMATERTYPE"))
                    {
                        if (!dictionary.ContainsKey("FMATERIALNUMBER") && !filterParam.FilterString.Contains("FMATERIALNUMBER") && !dictionary.ContainsKey("FMATERIALGROUP") && !filterParam.FilterString.Contains("FMATERIALGROUP"))
                        {
                            fromSql.AppendFormat(" inner join {0} mat on mat.FMATERIALID = dime.FMASTERID ", "t_bd_Material");
                        }
                        fromSql.Append(this.matTypeTable);
                    }
                    stringBuilder.Append(",isnull(enumL.FCAPTION,N' ') FMATERPROPERTY");
                    fromSql.AppendFormat(" inner join {0} enum on enum.FID = '{1}' and enum.FValue  = mat_T.FERPCLSID ", "T_META_FORMENUMITEM", "ac14913e-bd72-416d-a50b-2c7432bbff63");
                    fromSql.AppendFormat(" left  join {0} enumL on enum.FENUMID = enumL.FENUMID and enumL.FLOCALEID = {1} ", "T_META_FORMENUMITEM_L", base.Context.UserLocale.LCID);
                }
                if (dictionary.ContainsKey("FLOTNO") || filterParam.FilterString.Contains("FLOTNO"))
                {
                    // The accounting dimension row carries the lot number itself, so no lot join
                    // is made.
                    stringBuilder.Append(",dime.FLOTNUMBER FLOTNO");
                }
                if (dictionary.ContainsKey("FSTOCKNAME") || filterParam.FilterString.Contains("FSTOCKNAME"))
                {
                    stringBuilder.Append(",isnull(STOCKL.FNAME,N' ') FSTOCKNAME");
                    fromSql.AppendFormat(" left join {0} STOCKL on dime.FSTOCKID = stockl.FSTOCKID and STOCKL.FLOCALEID= {1} ", "t_BD_Stock_L", base.Context.UserLocale.LCID);
                }
                if (dictionary.ContainsKey("FMTONO") || filterParam.FilterString.Contains("FMTONO"))
                {
                    stringBuilder.Append(",dime.FMTONO");
                }
                if (dictionary.ContainsKey("FBOMNO") || filterParam.FilterString.Contains("FBOMNO"))
                {
                    stringBuilder.Append(",isnull(bom.FNUMBER,N' ') FBOMNO");
                    fromSql.AppendFormat(" left join {0} bom on dime.FBOMID = bom.FID ", "t_eng_bom");
                }
                // This branch joins no owner, stock organisation or stock status table, so these
                // three columns are the constant N' ' and any filter on them compares against a
                // single space.
                if (dictionary.ContainsKey("FOWNERNAME") || filterParam.FilterString.Contains("FOWNERNAME"))
                {
                    stringBuilder.Append(",N' '  FOWNERNAME");
                }
                if (dictionary.ContainsKey("FSTOCKORGNAME") || filterParam.FilterString.Contains("FSTOCKORGNAME"))
                {
                    stringBuilder.Append(",N' '  FSTOCKORGNAME");
                }
                if (dictionary.ContainsKey("FSTOCKSTATUSNAME") || filterParam.FilterString.Contains("FSTOCKSTATUSNAME"))
                {
                    stringBuilder.Append(",N' ' FSTOCKSTATUSNAME");
                }
                // Here the range id sits on the dimension row. The number uses an inner join, so
                // rows whose FACCTGRANGEID has no T_HS_ACCTGRANGE row leave EXT when the number is
                // requested; the name uses a left join.
                if (dictionary.ContainsKey("FACCTGRANGENUMBER") || filterParam.FilterString.Contains("FACCTGRANGENUMBER"))
                {
                    stringBuilder.Append(",isnull(rang.FNUMBER,N' ') FACCTGRANGENUMBER");
                    fromSql.AppendFormat(" inner join {0} rang on rang.FACCTGRANGEID = dime.FACCTGRANGEID ", "T_HS_ACCTGRANGE");
                }
                if (dictionary.ContainsKey("FACCTGRANGENAME") || filterParam.FilterString.Contains("FACCTGRANGENAME"))
                {
                    stringBuilder.Append(",isnull(rangL.FNAME,N' ') FACCTGRANGENAME");
                    fromSql.AppendFormat(" left join {0} rangL on dime.FACCTGRANGEID = rangL.FACCTGRANGEID and rangL.FLOCALEID={1} ", "T_HS_ACCTGRANGE_L", base.Context.UserLocale.LCID);
                }
            }
            // Optional begin and end materials from the custom filter. Each bound that is set adds
            // a number comparison, with single quotes doubled before the value is embedded in
            // N'...'. Example: begin number A01 and no end gives ' select FMATERIALID from
            // t_bd_Material where 1 = 1  and FNUMBER >= N'A01''.
            DynamicObject dynamicObject = filterParam.CustomFilter["MATERIALID"] as DynamicObject;
            DynamicObject endMaterial = filterParam.CustomFilter["ENDMATERIALID"] as DynamicObject;
            StringBuilder materialFilterSql = new StringBuilder();
            // materialFilterSql stays empty when neither bound is set. The temp-table loads below
            // then take every nonzero id in the dimension table.
            if (dynamicObject != null || endMaterial != null)
            {
                materialFilterSql.AppendFormat(" select FMATERIALID from {0} where 1 = 1 ", "t_bd_Material");
                if (dynamicObject != null)
                {
                    materialFilterSql.AppendFormat(" and FNUMBER >= N'{0}'", Convert.ToString(dynamicObject["Number"]).Replace("'", "''"));
                }
                if (endMaterial != null)
                {
                    materialFilterSql.AppendFormat(" and FNUMBER <= N'{0}'", Convert.ToString(endMaterial["Number"]).Replace("'", "''"));
                }
            }
            // Item1 tells whether a shared aux-property cache table is available, and Item2 is its
            // name. When Item1 is true, the aux-property name join and the flex columns read that
            // table, and no aux-property ids are loaded here.
            Tuple<bool, string> auxPropCacheTable = AppServiceContext.GetService<IAuxPropCacheService>().GetAuxPropCacheTable(base.Context);
            if (dictionary.ContainsKey("FASSIPROPNAME") || dictionary.ContainsKey("FSTOCKPLACENAME") || filterParam.FilterString.Contains("FASSIPROPNAME") || filterParam.FilterString.Contains("FSTOCKPLACENAME"))
            {
                StringBuilder assiPropSql = new StringBuilder();
                // The temp table is created and filled only while assiPropTable is empty. A later
                // call on the same instance reuses the rows loaded by the first call, with that
                // call's material range and requested columns.
                if (string.IsNullOrWhiteSpace(this.assiPropTable))
                {
                    this.assiPropTable = CommonFunction.GetTempTableName(base.Context);
                    assiPropSql.AppendFormat(" create table {0}  ", this.assiPropTable);
                    // Every column has a default, so aux-property rows carry FSTOCKPLACEID 0 and
                    // stock-location rows carry FASSIPROPID 0. The two kinds share one table, but
                    // each join matches on its own id column and skips id 0.
                    assiPropSql.AppendFormat("( FASSIPROPID     INT           NOT NULL DEFAULT 0 ,", new object[0]);
                    assiPropSql.AppendFormat("  FASSIPROPNAME   NVARCHAR(510) NOT NULL DEFAULT ' ' ,", new object[0]);
                    assiPropSql.AppendFormat("  FSTOCKPLACEID   INT           NOT NULL DEFAULT 0 ,", new object[0]);
                    assiPropSql.AppendFormat("  FSTOCKPLACENAME NVARCHAR(510) NOT NULL DEFAULT ' ' )", new object[0]);
                    DBUtils.Execute(base.Context, assiPropSql.ToString());
                    assiPropSql.Clear();
                    // Aux-property ids are loaded only when no cache exists, because otherwise the
                    // FASSIPROPNAME join reads the cache table.
                    if (!auxPropCacheTable.Item1 && (dictionary.ContainsKey("FASSIPROPNAME") || filterParam.FilterString.Contains("FASSIPROPNAME")))
                    {
                        assiPropSql.AppendFormat(" insert /*+append*/ into {0} (FASSIPROPID) ", this.assiPropTable);
                        assiPropSql.AppendFormat(" select distinct FAUXPROPID from {0} where FAUXPROPID<>0 ", (this._dispalyDimType == InOutStockDetailService.DisplayDimType.ByStockDim) ? "T_HS_InivStockDimension" : "T_HS_StockDimension");
                        if (!string.IsNullOrWhiteSpace(materialFilterSql.ToString()))
                        {
                            assiPropSql.AppendFormat(" and {0} in ({1}) ", (this._dispalyDimType == InOutStockDetailService.DisplayDimType.ByStockDim) ? "FMATERIALID" : "FMASTERID", materialFilterSql.ToString());
                        }
                        DBUtils.Execute(base.Context, assiPropSql.ToString());
                        assiPropSql.Clear();
                        // The index is built after the insert. Then GetAuxPropShowValueUseCache is
                        // given the table, FASSIPROPID as the id column and FASSIPROPNAME as the
                        // column that the join below reads.
                        assiPropSql.AppendFormat(" create clustered index {0} ON {1} (FASSIPROPID) ", CommonFunction.GetTempTableIndexName(""), this.assiPropTable);
                        DBUtils.Execute(base.Context, assiPropSql.ToString());
                        assiPropSql.Clear();
                        FlexParameters para = new FlexParameters("", 1);
                        CommonFunction.GetAuxPropShowValueUseCache(base.Context, para, this.assiPropTable, "FASSIPROPID", "FASSIPROPNAME");
                    }
                    // Stock-location ids are loaded whenever they are requested, since their join
                    // never uses the cache table.
                    if (dictionary.ContainsKey("FSTOCKPLACENAME") || filterParam.FilterString.Contains("FSTOCKPLACENAME"))
                    {
                        assiPropSql.AppendFormat(" insert /*+append*/ into {0} (FSTOCKPLACEID) ", this.assiPropTable);
                        assiPropSql.AppendFormat(" select distinct FSTOCKLOCID from {0} where FSTOCKLOCID<>0 ", (this._dispalyDimType == InOutStockDetailService.DisplayDimType.ByStockDim) ? "T_HS_InivStockDimension" : "T_HS_StockDimension");
                        if (!string.IsNullOrWhiteSpace(materialFilterSql.ToString()))
                        {
                            assiPropSql.AppendFormat(" and {0} in ({1}) ", (this._dispalyDimType == InOutStockDetailService.DisplayDimType.ByStockDim) ? "FMATERIALID" : "FMASTERID", materialFilterSql.ToString());
                        }
                        DBUtils.Execute(base.Context, assiPropSql.ToString());
                        assiPropSql.Clear();
                        assiPropSql.AppendFormat(" create index {0} ON {1} (FSTOCKPLACEID) ", CommonFunction.GetTempTableIndexName(""), this.assiPropTable);
                        DBUtils.Execute(base.Context, assiPropSql.ToString());
                        assiPropSql.Clear();
                        FlexParameters para2 = new FlexParameters("", 2);
                        CommonFunction.GetFlexShowName(base.Context, para2, this.assiPropTable, "FSTOCKPLACEID", "FSTOCKPLACENAME");
                    }
                }
                if (dictionary.ContainsKey("FASSIPROPNAME") || filterParam.FilterString.Contains("FASSIPROPNAME"))
                {
                    stringBuilder.Append(",isnull(ASSIT.FASSIPROPNAME,N' ') FASSIPROPNAME");
                    // The ON clause also requires dime.FAUXPROPID<>0, so rows without an aux
                    // property stay unmatched and show N' '.
                    fromSql.AppendFormat(" left join {0} ASSIT on dime.FAUXPROPID = ASSIT.FASSIPROPID and dime.FAUXPROPID<>0 ", auxPropCacheTable.Item1 ? auxPropCacheTable.Item2 : this.assiPropTable);
                }
                if (dictionary.ContainsKey("FSTOCKPLACENAME") || filterParam.FilterString.Contains("FSTOCKPLACENAME"))
                {
                    stringBuilder.Append(",isnull(ASSIT1.FSTOCKPLACENAME,N' ') FSTOCKPLACENAME");
                    fromSql.AppendFormat(" left join {0} ASSIT1 on dime.FSTOCKLOCID = ASSIT1.FSTOCKPLACEID and dime.FSTOCKLOCID<>0 ", this.assiPropTable);
                }
            }
            // Keys starting with $$FASSIPROPERTYID name single flex columns. They are served from
            // assiPropSpliteTable, which is built once per instance and only when no cache table
            // exists.
            if (dictionary.Any((KeyValuePair<string, string> i) => i.Key.StartsWith("$$FASSIPROPERTYID")) || filterParam.FilterString.Contains("$$FASSIPROPERTYID"))
            {
                if (string.IsNullOrWhiteSpace(this.assiPropSpliteTable) && !auxPropCacheTable.Item1)
                {
                    string arg = (this._dispalyDimType == InOutStockDetailService.DisplayDimType.ByStockDim) ? "T_HS_InivStockDimension" : "T_HS_StockDimension";
                    StringBuilder auxPropSql = new StringBuilder();
                    auxPropSql.AppendFormat("select distinct FAUXPROPID from {0} where FAUXPROPID <> 0 ", arg);
                    if (!string.IsNullOrWhiteSpace(materialFilterSql.ToString()))
                    {
                        auxPropSql.AppendFormat(" and {0} in ({1}) ", (this._dispalyDimType == InOutStockDetailService.DisplayDimType.ByStockDim) ? "FMATERIALID" : "FMASTERID", materialFilterSql.ToString());
                    }
                    // source stays empty when no nonzero aux-property id is in range, and it is
                    // still passed to CreateAuxPropData. The returned table name is stored, so
                    // later calls skip this block.
                    List<long> source = new List<long>();
                    DynamicObjectCollection dynamicObjectCollection = DBUtils.ExecuteDynamicObject(base.Context, auxPropSql.ToString(), null, null, CommandType.Text, new SqlParam[0]);
                    if (!ListUtils.IsEmpty<DynamicObject>(dynamicObjectCollection))
                    {
                        source = dynamicObjectCollection.Select((DynamicObject i) => Convert.ToInt64(i["FAUXPROPID"])).ToList<long>();
                    }
                    IBDFlexService service = IxbeNo.BD.Contracts.ServiceFactory.GetService<IBDFlexService>(base.Context);
                    Dictionary<long, DynamicObject> crtlDict = new Dictionary<long, DynamicObject>();
                    this.assiPropSpliteTable = service.CreateAuxPropData(base.Context, crtlDict, source, "FASSIPROPID", 1);
                }
                // Flex columns are added only when there is a table to join. Otherwise the filter
                // keeps its $$FASSIPROPERTYID names.
                if (!string.IsNullOrWhiteSpace(this.assiPropSpliteTable) || auxPropCacheTable.Item1)
                {
                    // Flex column names come from the filter-row keys and from tokens found by
                    // scanning the filter string. In each one, $$FASSIPROPERTYID is replaced by
                    // FASSIPROPID.
                    List<string> list = (from k in dictionary
                    where k.Key.StartsWith("$$FASSIPROPERTYID")
                    select k).Select((KeyValuePair<string, string> k) => k.Key.Replace("$$FASSIPROPERTYID", "FASSIPROPID")).ToList<string>();
                    // A token starts at each $$FASSIPROPERTYID and ends at the next space, or at a
                    // comma that comes before that space. Example: in '$$FASSIPROPERTYIDX = 1' the
                    // token is $$FASSIPROPERTYIDX, giving column FASSIPROPIDX. When no space
                    // follows, the comma test can never move the end, so the scan stops without
                    // adding that token.
                    int num = filterParam.FilterString.IndexOf("$$FASSIPROPERTYID");
                    while (num > -1)
                    {
                        int propKeyEnd = filterParam.FilterString.IndexOf(" ", num);
                        int commaPos = filterParam.FilterString.IndexOf(",", num);
                        if (commaPos < propKeyEnd && commaPos > -1)
                        {
                            propKeyEnd = commaPos;
                        }
                        if (propKeyEnd <= -1)
                        {
                            break;
                        }
                        string item = filterParam.FilterString.Substring(num, propKeyEnd - num);
                        list.Add(item.Replace("$$FASSIPROPERTYID", "FASSIPROPID"));
                        // The next search starts at the end of the token, so each occurrence is
                        // read once. The loop ends when IndexOf returns -1.
                        num = filterParam.FilterString.IndexOf("$$FASSIPROPERTYID", propKeyEnd);
                    }
                    // Distinct drops names found in both the rows and the string, so no select
                    // alias is repeated.
                    list = list.Distinct<string>().ToList<string>();
                    StringBuilder auxPropColumnsSql = new StringBuilder();
                    foreach (string auxPropColumn in list)
                    {
                        // Each flex column is selected under its own name, with N' ' when there is
                        // no match. For example: ,isnull(ASSITS.FASSIPROPIDX,N' ') FASSIPROPIDX.
                        auxPropColumnsSql.AppendFormat(",isnull(ASSITS.{0},N' ') {0} ", auxPropColumn);
                    }
                    stringBuilder.Append(auxPropColumnsSql.ToString());
                    fromSql.AppendFormat("  LEFT JOIN {0} ASSITS ON ASSITS.FASSIPROPID = dime.FAUXPROPID ", auxPropCacheTable.Item1 ? auxPropCacheTable.Item2 : this.assiPropSpliteTable);
                    // The filter gets the same replacement, so it refers to the EXT aliases just
                    // added.
                    text = filterParam.FilterString.Replace("$$FASSIPROPERTYID", "FASSIPROPID");
                }
            }
            if (stringBuilder.Length == 0)
            {
                return string.Empty;
            }
            // Example: a ByStockDim call whose filter is FLOTNO = 'L1' yields ' and exists (select
            // 1 from ( select dime.FENTRYID FDIMEENTRYID ,isnull(lot.fnumber,N' ') FLOTNO from
            // T_HS_InivStockDimension dime  left join T_BD_LOTMASTER lot on dime.FLOT = lot.FLOTID
            // ) EXT where FLOTNO = 'L1' and EXT.FDIMEENTRYID = STOCKDIM.FENTRYID) '.
            return string.Format(" and exists (select 1 from ({0}) EXT where {1} and EXT.FDIMEENTRYID = {2}) ", stringBuilder.ToString() + fromSql.ToString(), text, columnName);
        }
    }
}
