/*
 * Builds and indexes the temporary tables behind the dull material analysis report.
 * DullMaterailFilter turns the chosen inventory dimensions into correlated EXISTS clauses against
 * the stock bill table. GetJoinFelxSql produces LEFT JOINs for auxiliary property and stock
 * location data. FillRptData combines both with the inventory table to fill a fresh report table,
 * then writes prices and amounts into it from the selected price source.
 * BuilderReportSqlAndTempTable reads that report table for the cached row at the current position
 * and groups it by stock organisation and material into the table the framework shows. Every
 * temporary table name goes into tbNameList so CloseReport can drop them together, and _isBusy
 * stays raised while tables are being written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.BD.Contracts;
using IxbeNo.SCM.Contracts;
using Kingdee.BOS;
using Kingdee.BOS.Core.List;

namespace IxbeNo.SCM.App.Stock.Report
{
    /// <summary>
    /// 呆滞物料分析表动态报表
    /// </summary>
    public partial class DullMaterialAnalysisRpt : SysReportBaseService
    {
        /// <summary>
        /// 构建临时表数据，与系统报表统一处理
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="tableName"></param>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // Raised before any SQL runs and lowered only after the SELECT INTO below finishes;
            // CloseReport hands this flag to RptHelper.DropTmpTable.
            _isBusy = true;

            // CacheDataList is indexed by filter.CurrentPosition, and each row supplies the
            // organisation, and optionally the owner, for one page; when it is empty nothing is
            // written to tableName.
            if (this.CacheDataList.Count > 0)
            {
                // sumFields appears both in the select list and in the GROUP BY, and both SQL
                // shapes below need it to be empty or to end with a comma.
                string sumFields = GetSumField();
                string extFields = "";
                // By default all three price columns divide the summed FAmount by their own summed
                // quantity.
                string extFields_amt = " FAmount ";
                string extFields_amt_base = " FAmount ";
                string extFields_amt_aux = " FAmount ";
                // With price source 1 the code sums each row's quantity times that row's price
                // instead, which gives a quantity-weighted average: rows of 10 at 2.00 and 30 at
                // 3.00 sum to 20+90=110, and 110/40 gives FBasePrice 2.75.
                if (_priceSource == 1)
                {
                    extFields_amt = "FBASEQTY*FBasePrice";
                    extFields_amt_base = "FQTY*FPrice";
                    extFields_amt_aux = "FSECQTY*FSecPrice";
                }

                string sortField = filter.FilterParameter.SortString;
                if (!string.IsNullOrEmpty(sortField))
                {
                    // The sort text is substituted into KSQL_SEQ, which is appended to the select
                    // list below.
                    KSQL_SEQ = String.Format(KSQL_SEQ, sortField);
                    // Direction words are stripped to leave bare column names, so "fQty
                    // desc,FStockId" becomes FQTY and FSTOCKID after trimming.
                    var sortNameArr = sortField.ToUpperInvariant().Replace("DESC", "").Replace("ASC", "").Split(',');
                    foreach (string arg in sortNameArr)
                    {
                        string sortItem = arg.Trim();
                        // These three columns are already in the fixed select and group lists, so
                        // adding them again would repeat them.
                        if (sortItem != "FSTOCKORGNUMBER"
                            && sortItem != "FSTOCKORGNAME"
                            && sortItem != "FMATERIALNUMBER")
                        {
                            string sfs = sumFields.ToUpperInvariant();
                            // This is a substring test against the upper-cased list, so a column
                            // whose name is contained in one already listed is not added again.
                            if (!sfs.Contains(arg.Trim()))
                            {
                                // The trailing comma keeps sumFields in the comma-terminated form
                                // that both the SELECT and the GROUP BY expect.
                                sumFields += string.Format("{0},", arg); //由于排序关注的字段也需要输出(否则根据这些字段再次排序时会报错)
                            }
                        }
                    }
                }
                else
                {
                    //如果不添加排序的情况下时，按照物料编码默认排序
                    KSQL_SEQ = String.Format(KSQL_SEQ, "FMATERIALID");
                }

                //基于库存组织来统计报表
                DataRow row = this.CacheDataList[filter.CurrentPosition];

                StringBuilder builder = new StringBuilder();
                // These fixed columns are the grouping keys, so rows that differ only in lot,
                // stock, location and so on collapse into one row per organisation and material.
                builder.AppendLine(" SELECT FSTOCKORGID,FStockOrgNumber,FStockOrgName, ");
                builder.AppendLine(" FMATERIALID,FMaterialNumber,");
                builder.AppendLine(" FBASEUNITID ,FBaseUnitName,FUnitID,FUnitName,FSECUNITID,FSecUnitName,");
                // Quantities are totalled over every inventory row of the group, and those totals
                // are the divisors of the price columns that follow.
                builder.AppendLine(" SUM(FBASEQTY) AS FBASEQTY ,SUM(FQTY) AS FQTY, SUM(FSECQTY) AS FSECQTY,FPRECISION,FBASEPRECISION,FSECPRECISION,");
                // The zero-sum test avoids a division by zero and yields price 0. The quotient is
                // rounded to FPriceDecimal, which is also a grouping column, so each group has a
                // single rounding precision.
                builder.AppendFormat(" CASE WHEN SUM(FBASEQTY) = 0 THEN 0 ELSE TO_DECIMAL(ROUND(TO_DECIMAL(SUM({0}), 23,10)/TO_DECIMAL(SUM(FBASEQTY), 23,10),FPriceDecimal), 23,10)  END AS FBasePrice ,", extFields_amt);
                builder.AppendFormat(" CASE WHEN SUM(FQTY)= 0 THEN 0 ELSE TO_DECIMAL(ROUND(TO_DECIMAL(SUM({0}), 23,10)/TO_DECIMAL(SUM(FQTY), 23,10),FPriceDecimal), 23,10) END AS FPrice, ", extFields_amt_base);
                builder.AppendFormat(" CASE WHEN SUM(FSECQTY)= 0 THEN 0 ELSE TO_DECIMAL(ROUND(TO_DECIMAL(SUM({0}), 23,10)/TO_DECIMAL(SUM(FSECQTY), 23,10),FPriceDecimal), 23,10) END AS FSecPrice, ", extFields_amt_aux);
                // Amount is rounded to the group's FAmountDecimal, independently of the rounded
                // prices, so price times quantity need not equal it exactly.
                builder.AppendLine(" TO_DECIMAL(ROUND(SUM(FAmount), FAmountDecimal),23,10) AS FAmount,");
                builder.AppendLine(" FPriceDecimal,FAmountDecimal");

                // The select list ends with the sort and summary fields, the extra fields and the
                // KSQL_SEQ expression.
                builder.AppendLine(string.Format(" ,{0}{1}{2}", sumFields, extFields, KSQL_SEQ));
                // SELECT INTO creates tableName from the report table that FillRptData filled.
                builder.AppendLine(string.Format(" INTO {0} FROM {1} AS T", tableName, _tmpRptTable));
                // The organisation id from the cached row is inserted straight into the text, so
                // only this page's organisation is read.
                builder.AppendLine(string.Format("  WHERE T.FSTOCKORGID={0}", row["FSTOCKORGID"]));
                // When pages are split by owner, the owner type and owner of the same cached row
                // also limit the rows.
                if (isSplitPageByOwner)
                {
                    builder.AppendFormat(" AND T.FOWNERTYPEID='{0}' AND T.FOWNERID={1}", row["FOWNERTYPEID"], row["FOWNERID"]);
                }
                // The GROUP BY repeats sumFields, extFields and the fixed columns, so every
                // non-aggregated column in the select list is grouped.
                builder.AppendFormat(" GROUP BY {0} FSTOCKORGID,FStockOrgNumber,FStockOrgName,{1} ", sumFields, extFields);
                builder.AppendLine(" FMATERIALID,FMaterialNumber, FBASEUNITID ,FBaseUnitName,FUnitID,FUnitName,FSECUNITID,FSecUnitName,FPRECISION ,FBASEPRECISION,FSECPRECISION ,\r\n                                   FPriceDecimal,FAmountDecimal");

                DBUtils.Execute(this.Context, builder.ToString());
                _isBusy = false;
            }
        }

        /// <summary>
        /// 获取所有数据,存储于dt
        /// </summary>
        /// <param name="tablename"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        protected override DataTable GetReportData(string tablename, IRptParams filter)
        {
            // The base class loads the rows from tablename, and GetThisRptPageData reshapes that
            // table before it is returned.
            DataTable tmp = base.GetReportData(tablename, filter);
            return GetThisRptPageData(tmp);
        }

        /// <summary>
        /// 指定需要汇总（求和）的列
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // Only quantities and amount get a summed total. Price columns are ratios, so the code
            // leaves them out of the summary.
            return new List<SummaryField>() {      //前端应该指定--列增减时都不需要修改
                new SummaryField("FBaseQty",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FSecQty",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FAmount",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM)
            };
        }

        /// <summary>
        /// 关闭报表, 删除临时表
        /// </summary>
        public override void CloseReport()
        {
            //清理报表缓存的临时表
            RptHelper.DropTmpTable(this.Context, _isBusy, tbNameList);
        }

        /// <summary>
        /// 获取过滤维度
        /// </summary>
        private void DullMaterailFilter()
        {
            // {0} is a placeholder for the alias of the subquery table, filled in later with TIN
            // or TOUT. Organisation and material are always matched, and the leading " AND " is
            // cut off once the list is complete.
            _dimenFilter = " AND TV.FMATERIALID={0}.FMATERIALID AND TV.FSTOCKORGID={0}.FSTOCKORGID ";
            // Lists the same columns as the match conditions, in the same order, as a
            // comma-separated string.
            _dimenFields = "FSTOCKORGID,FMATERIALID";
            // Reset on every call so that a run with fewer dimensions keeps no clauses from an
            // earlier one; when no dimensions are chosen, all three stay empty and no movement
            // filter applies.
            sqlInDullFilter = string.Empty;
            sqlOutDullFilter = string.Empty;
            sqlFilterDate = string.Empty;

            // All movement filters are built only inside this block, so an empty or null dimension
            // list leaves them empty.
            if (inventoryDimension != null && inventoryDimension.Count() > 0)
            {
                foreach (string dimen in inventoryDimension)
                {
                    // Names are compared after upper-casing, so any casing of a dimension name
                    // matches.
                    switch (dimen.ToUpperInvariant())
                    {
                        case "FLOTID":  //批号
                            _dimenFilter += " AND TV.FLOTID={0}.FLOTID";
                            _dimenFields += ",FLOTID";
                            break;

                        case "FBOMID":  //BOM
                            _dimenFilter += " AND TV.FBOMID={0}.FBOMID";
                            _dimenFields += ",FBOMID";
                            break;

                        case "FMTONO":  //计划跟踪号
                            _dimenFilter += " AND TV.FMTONO={0}.FMTONO";
                            _dimenFields += ",FMTONO";
                            break;

                        case "FPROJECTNO":
                            _dimenFilter += " AND TV.FPROJECTNO={0}.FPROJECTNO";
                            _dimenFields += ",FPROJECTNO";
                            break;

                        case "FPRODUCEDATE":    //生产日期
                            // A null-safe comparison is used because NULL = NULL is not true in
                            // SQL, and rows with no produce date on both sides would otherwise
                            // never match.
                            _dimenFilter += "  AND ((TV.FPRODUCEDATE IS NULL AND {0}.FPRODUCEDATE IS NULL) OR (TV.FPRODUCEDATE = {0}.FPRODUCEDATE) ) ";
                            _dimenFields += ",FPRODUCEDATE";
                            break;

                        case "FEXPIRYDATE":     //有效期至
                            // Same null-safe comparison as for produce date, applied to the expiry
                            // date.
                            _dimenFilter += "  AND ((TV.FEXPIRYDATE IS NULL AND {0}.FEXPIRYDATE IS NULL) OR (TV.FEXPIRYDATE = {0}.FEXPIRYDATE) ) ";
                            _dimenFields += ",FEXPIRYDATE";
                            break;

                        case "FSTOCKID":        //仓库
                            _dimenFilter += " AND TV.FSTOCKID={0}.FSTOCKID";
                            _dimenFields += ",FSTOCKID";
                            break;

                        case "FSTOCKSTATUSID":  //库存状态
                            _dimenFilter += " AND TV.FSTOCKSTATUSID={0}.FSTOCKSTATUSID";
                            _dimenFields += ",FSTOCKSTATUSID";
                            break;

                        case "FOWNERTYPEID":	//货主类型
                            _dimenFilter += " AND TV.FOWNERTYPEID={0}.FOWNERTYPEID";
                            _dimenFields += ",FOWNERTYPEID";
                            break;

                        case "FOWNERID":		//货主
                            _dimenFilter += " AND TV.FOWNERID={0}.FOWNERID";
                            _dimenFields += ",FOWNERID";
                            break;

                        case "FKEEPERTYPEID":	//保管者类型
                            _dimenFilter += " AND  TV.FKEEPERTYPEID={0}.FKEEPERTYPEID";
                            _dimenFields += ",FKEEPERTYPEID";
                            break;

                        case "FKEEPERID":		//保管者
                            _dimenFilter += " AND  TV.FKEEPERID={0}.FKEEPERID";
                            _dimenFields += ",FKEEPERID";
                            break;

                        // 仓位
                        case "FSTOCKLOCID":
                            // The condition and the field list use the mixed-case FStockLocId
                            // spelling, while the case label is upper-case.
                            _dimenFilter += " AND  TV.FStockLocId={0}.FSTOCKLOCID";
                            _dimenFields += ",FStockLocId";
                            break;

                        // 辅助属性
                        case "FAUXPROPID":
                            _dimenFilter += " AND  TV.FAUXPROPID={0}.FAUXPROPID";
                            _dimenFields += ",FAUXPROPID";
                            break;

                        // Dimension names not listed above add nothing to the filter.
                        default:
                            continue;
                    }
                }

                // 含有维度
                if (!string.IsNullOrWhiteSpace(_dimenFilter))
                {
                    // 去除第一个AND
                    _dimenFilter = _dimenFilter.Substring(5, _dimenFilter.Length - 5);

                    //1：查询日期后无任何库存异动；2：查询日期前无任何库存异动
                    if (_DullRange == "1")
                    {
                        // Range 1 keeps an inventory row only when the stock bill table has no row
                        // for the same dimensions with FQTYADDOPTION=1 and none with
                        // FQTYADDOPTION=0. With FLOTID chosen, the inner condition reads
                        // "TV.FMATERIALID=TIN.FMATERIALID AND TV.FSTOCKORGID=TIN.FSTOCKORGID  AND
                        // TV.FLOTID=TIN.FLOTID".
                        sqlInDullFilter = string.Format("   AND NOT EXISTS (SELECT 1 FROM {0} TIN WHERE {1} AND  FQTYADDOPTION=1 ) ", _tmpStockBillTb, string.Format(_dimenFilter, "TIN"));
                        sqlOutDullFilter = string.Format(" AND NOT EXISTS (SELECT 1 FROM {0} TOUT WHERE {1} AND  FQTYADDOPTION=0  ) ", _tmpStockBillTb, string.Format(_dimenFilter, "TOUT"));
                    }
                    else if (_DullRange == "2")
                    {
                        // Range 2 requires at least one FQTYADDOPTION=1 row dated on or before
                        // endDate, formatted by GetKsqlDatetime, and forbids every FQTYADDOPTION=0
                        // row for the same dimensions.
                        sqlInDullFilter = string.Format("  AND EXISTS (SELECT 1 FROM {0} TIN WHERE {1}  AND  FQTYADDOPTION=1 AND FBILLDATE <= {2} ) ", _tmpStockBillTb, string.Format(_dimenFilter, "TIN"), GetKsqlDatetime(endDate, false));
                        sqlOutDullFilter = string.Format(" AND NOT EXISTS (SELECT 1 FROM {0} TOUT WHERE {1}  AND  FQTYADDOPTION=0 ) ", _tmpStockBillTb, string.Format(_dimenFilter, "TOUT"));
                    }
                    else
                    {
                        // Any other range value applies only the FQTYADDOPTION=0 exclusion and
                        // sets no condition on FQTYADDOPTION=1 rows.
                        sqlOutDullFilter = string.Format(" AND NOT EXISTS (SELECT 1 FROM {0} TOUT WHERE {1}  AND  FQTYADDOPTION=0 ) ", _tmpStockBillTb, string.Format(_dimenFilter, "TOUT"));
                    }
                }
            }
        }

        /// <summary>
        ///  拉取数据放临时表
        /// </summary>
        /// <param name="filter"></param>
        private void FillRptData(IRptParams filter, string strFlexSql)
        {
            // The table from a previous fill is dropped before a new name is taken, so repeated
            // queries do not pile up report tables.
            if (!string.IsNullOrWhiteSpace(_tmpRptTable))
            {
                RptHelper.DropTmpTable(this.Context, _tmpRptTable);
            }

            // The new name is registered in tbNameList, which lets CloseReport drop it.
            _tmpRptTable = RptHelper.CreateTmpTableName(this.Context, tbNameList);

            string sql = string.Empty;
            List<SqlObject> sqlPars = new List<SqlObject>();
            List<SqlParam> paraList = new List<SqlParam>();

            // Copies the filtered inventory rows with their display columns. Prices and amount
            // start at zero and both decimal counts at 2, and the pricing steps below overwrite
            // them. {2} takes the flex joins, {3} the base filter and {4} to {6} the movement and
            // date clauses. Rows whose FQTY is zero are excluded.
            sql = string.Format(
                @"SELECT FGuid,FSTOCKORGID,                    --库存组织ID
	                                        FStockOrgNumber,	    --库存组织编码
	                                        FStockOrgName,		--库存组织名称
	                                        FOwnerTypeId,	--货主类别ID
                                            FOWNERTYPENAME,
	                                        FOWNERID,						--货主ID
	                                        FOwnerNumber,		--货主编码
	                                        FOwnerName,			--货主名称
                                            FKEEPERTYPEID,					--保管者类型
                                            FKEEPERTYPENAME,
                                            FKEEPERID,						--保管者
                                            FKEEPERNumber,             --#保管者编码
                                            FKEEPERNAME,         --保管者名称
	                                        FMATERIALTYPEID,					--存货类别ID
	                                        FMaterialTypeName,	--存货类别名称
	                                        FMATERIALID,					--物料ID
                                            FMaterialNumber,		--物料编码
                                            FMaterialName,		--物料名称
                                            FMaterialModel, --规格型号
                                            FLotID,					--批号主档ID
	                                        FLotNo,				--批号
                                            FMTONO,               --#计划跟踪号
                                            FPROJECTNO,
                                            FBOMID,                         --BOMID
                                            FBOMNumber,
	                                        TV.FAuxPropId,		--辅助属性(注意)
                                            FAUXPROP,
                                            TV.FAuxPropId AS FAuxPropIdR,
	                                        FSTOCKID,						--仓库ID
                                            FPRODUCEDATE,--生成日期
                                            FEXPIRYDATE,  --生成日期
                                            FErpClsID,                     --物料属性枚举值
                                            FERPCLSNAME ,                   --物料属性名称
                                            FMaterialGroupName AS FMaterialGroup,                 --物料分组
                                            FMaterialGroup_FNumber,         --物料分组编码
                                            FMaterialGroupName,   --物料分组名称
	                                        FStockNumber,		--仓库编码
	                                        FStockName,			--仓库名称
                                            FSTOCKSTATUSID,					--库存状态
                                            FSTOCKSTATUSNUMBER,          --库存状态编码
                                            FSTOCKSTATUSNAME,    --库存状态名称
	                                        TV.FStockLocId,		--仓位ID(注意)
                                            FSTOCKLOC,                --仓位
                                            TV.FStockLocId AS FStockLocIdR,		--仓位ID(注意)
	                                        FBASEUNITID,					--基本单位ID
	                                        FBaseUnitName,		--基本单位
	                                        FUnitID,		--库存单位ID
	                                        FUnitName,			--库存单位
	                                        FSECUNITID,						--辅助单位ID
	                                        FSecUnitName,		--辅助单位
	                                        FBASEQTY,						--基本数量
	                                        FQTY,							--库存数量
	                                        FSECQTY,						--辅助单位数量
                                            FPRECISION,                      --单位精度
                                            FBASEPRECISION,                 --基本单位精度
                                            FSECPRECISION                  --辅助单位精度
                                            ,CONVERT(DECIMAL(23,10),0.0) AS FBasePrice
                                            ,CONVERT(DECIMAL(23,10),0.0) AS FPrice
                                            ,CONVERT(DECIMAL(23,10),0.0) AS FSecPrice
                                            ,CONVERT(DECIMAL(23,10),0.0) AS FAmount
                                            ,2 AS FPriceDecimal
                                            ,2 AS FAmountDecimal
                                           -- ,FQTY AS LeftQty
                             
                                            INTO {0}
                                            FROM {1} TV {2}
                                            WHERE  {3} {4} {5} {6}  AND TV.FQTY<>0
                                            ", _tmpRptTable, _tmpInvTable, strFlexSql, _filterStr, sqlInDullFilter, sqlOutDullFilter, sqlFilterDate);

            sqlPars.Add(new SqlObject(sql, paraList));
            DBUtils.ExecuteBatch(this.Context, sqlPars);
            // The FGUID and FMATERIALID indexes are built before the merges below, which match
            // rows on material.
            CreateTmpRptTablIndex();

            // Sources 3, 4 and 5 take an average cost per base unit from _tmpQcpTable and do not
            // call MergeNewInOutPrice for the main pricing.
            if (_priceSource == 3 || _priceSource == 4 || _priceSource == 5)                //出入库（成本计价）
            {
                //关联条件：库存组织、物料、货主（可选）、仓库（可选）
                List<string> sqlGroupFields = new List<string>();
                // The first list feeds the subquery's select, the second its GROUP BY, and the
                // third the ON clause. Each key added to one list is added to the others too, so
                // every grouped key is also matched.
                List<string> sqlGroupFields2 = new List<string>();
                List<string> sqlJoinFields = new List<string>();

                sqlGroupFields.Add("FSTOCKORGID");
                sqlGroupFields.Add("FMATERIALID");

                sqlGroupFields2.Add("FSTOCKORGID");
                sqlGroupFields2.Add("FMATERIALID");
                sqlJoinFields.Add("IT2.FSTOCKORGID=IT.FSTOCKORGID ");
                sqlJoinFields.Add("IT2.FMATERIALID=IT.FMATERIALID ");

                // Owner keys are added only when the owner type column and either the owner id or
                // the owner name column are shown; otherwise cost is averaged across owners.
                if (lstColumnField.Exists(m => m.ToUpper().Trim() == "FOWNERTYPEID"))
                {
                    if ((lstColumnField.Exists(n => n.ToUpper().Trim() == "FOWNERID"))
                        || (lstColumnField.Exists(n => n.ToUpper().Trim() == "FOWNERNAME")))
                    {
                        sqlGroupFields.Add("FCARGOOWNERTYPE");
                        sqlGroupFields.Add("FCARGOOWNERID");

                        sqlGroupFields2.Add("FCARGOOWNERTYPE");
                        sqlGroupFields2.Add("FCARGOOWNERID");
                        sqlJoinFields.Add("IT.FOWNERTYPEID = IT2.FCARGOOWNERTYPE ");
                        sqlJoinFields.Add("IT.FOWNERID = IT2.FCARGOOWNERID ");
                    }
                }

                // Stock is a key only when a stock column is shown and IsHsStockFields is set;
                // otherwise cost is averaged across stocks.
                if ((lstColumnField.Exists(g => g.ToUpper().Trim() == "FSTOCKID"))
                || (lstColumnField.Exists(g => g.ToUpper().Trim() == "FSTOCKNAME")))
                {
                    if(IsHsStockFields)
                    {
                        sqlGroupFields.Add("FSTOCKID");
                        sqlGroupFields2.Add("FSTOCKID");
                        sqlJoinFields.Add("IT.FSTOCKID = IT2.FSTOCKID ");
                    }
                }

                // The list still holds the insert statement that already ran and is cleared so
                // that only the merge runs next.
                sqlPars.Clear();
                // The merge is sent in native dialect, so type, null-replacement and string-length
                // function names are picked by database type.
                string dbType = this.Context.DatabaseType == DatabaseType.MS_SQL_Server ? "DECIMAL" : "NUMBER";
                string dbIsnullFun = this.Context.DatabaseType == DatabaseType.MS_SQL_Server ? "ISNULL" : "NVL";
                string dbStrlenFun = this.Context.DatabaseType == DatabaseType.MS_SQL_Server ? "LEN" : "LENGTH";
                // FAVGAMOUNT is per base unit, and the other values are scaled from it. With
                // average 4, base quantity 12 and stock quantity 3, the row gets FBasePrice 4,
                // FAmount 48 and FPrice 48/3=16. A zero quantity yields price 0.
                string sqlPrice = string.Format(" CAST(IT2.FAVGAMOUNT AS {0}(23,10)) ", dbType);
                string sqlAmtPrice = string.Format("CAST((CASE WHEN IT.FQTY=0 THEN 0 ELSE CAST(IT2.FAVGAMOUNT*IT.FBaseQty AS {0}(23,10))/IT.FQTY END) AS {0}(23,10))", dbType);
                string sqlAmtSecPrice = string.Format("CAST((CASE WHEN IT.FSecQty=0 THEN 0 ELSE CAST(IT2.FAVGAMOUNT*IT.FBaseQty AS {0}(23,10))/IT.FSecQty END) AS {0}(23,10))", dbType);
                string sqlAmt = string.Format("CAST(IT2.FAVGAMOUNT*IT.FBaseQty AS {0}(23,10))", dbType);

                // The average is SUM(FAMOUNT)/SUM(FQTY) and is forced to 0 when the sum is zero.
                // It is also 0 when the quantity is below 0.001 and the decimal places of the
                // quantity plus the integer digits of the amount exceed 12. For example, a sum
                // written as 0.00005 counts as 5 places, and an amount of 12345678.9 adds 8
                // digits, giving 13. That test keeps the quotient within the integer digits of
                // DECIMAL(23,10).
                sql = string.Format(
                @"/*dialect*/ 
                                merge into {0} IT using (SELECT {9}
                                                            ,FPRICEDIGITS ,FAMOUNTDIGITS
                                                            ,(CASE WHEN SUM(FQTY)=0 THEN 0 
                                                                   WHEN SUM(FQTY)<0.001 AND ({12}(RTRIM(REPLACE(SUM(FQTY),'0',' ')))-2+{12}(FLOOR(ABS(SUM(FAMOUNT)))))>12 THEN 0 
                                                              ELSE CAST(CAST(SUM(FAMOUNT) AS {8}(23,10))/SUM(FQTY) AS {8}(23,10)) END) AS FAVGAMOUNT
                                                    FROM {1}
                                                    GROUP BY {10}
                                                            ,FPRICEDIGITS ,FAMOUNTDIGITS) IT2
                                ON ({11})
                                WHEN MATCHED THEN UPDATE SET 
                                    IT.FBasePrice = {2}, IT.FPrice = {3}, IT.FSecPrice = {4}, IT.FAmount = {5}, 
                                    IT.FPriceDecimal = {6}(IT2.FPRICEDIGITS,IT.FPriceDecimal), IT.FAmountDecimal = {6}(IT2.FAMOUNTDIGITS,IT.FAmountDecimal) {7} "
                                , _tmpRptTable, _tmpQcpTable, sqlPrice, sqlAmtPrice, sqlAmtSecPrice, sqlAmt 
                                , dbIsnullFun, this.Context.DatabaseType == DatabaseType.MS_SQL_Server ? ";" : "", dbType
                                , string.Join(",", sqlGroupFields)
                                , string.Join(",", sqlGroupFields2)
                                , string.Join(" AND ", sqlJoinFields)
                                , dbStrlenFun);

                // Only matched rows are updated, so rows with no cost group keep zero prices.
                // ISNULL/NVL keeps the existing decimal counts when the cost source has none, and
                // SQL Server gets the terminating semicolon that its MERGE statement requires.
                sqlPars.Add(new SqlObject(sql, paraList));
                DBUtils.ExecuteBatch(this.Context, sqlPars);
                   
            }
            else if (_priceSource == 1) //出入库均价
            {
                // Price source 1 is priced by MergeNewInOutPrice with these flag values, and any
                // other value uses the call below with a different combination.
                MergeNewInOutPrice(filter, startDate, false, true, false);
            }
            else
            {
                MergeNewInOutPrice(filter, startDate, false, false, true);
            }

            // When set, one more MergeNewInOutPrice pass runs with all three flags true, after the
            // main pricing.
            if (_ioPriceForZero)
            {
                MergeNewInOutPrice(filter, startDate, true, true, true);
            }
            
            // Lowered only after every pricing step has finished.
            _isBusy = false;
        }

        /// <summary>
        /// 创建出入库价格临时表索引
        /// </summary>
        private void CreateNewpTableIndex()
        {
            // The index name is the upper-cased table name with TMP replaced by IM, and the
            // KSQL_INDEXES check lets the call repeat without failing on an existing index.
            string sql = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FMATERIALID)", _tmpNewpTable.ToUpper().Replace("TMP", "IM"), _tmpNewpTable);
            DBUtils.Execute(this.Context, sql);
        }

        /// <summary>
        /// 获取需要连接的辅助属性表语句
        /// </summary>
        /// <returns></returns>
        private string GetJoinFelxSql()
        {
            StringBuilder str = new StringBuilder();

            string localTableSql = string.Empty;
            IBDFlexService flexSrv = IxbeNo.BD.Contracts.ServiceFactory.GetService<IBDFlexService>(this.Context);
            // Joins are built only when the upper-cased base filter mentions FAUXPROPID somewhere
            // after its first character.
            if (_filterStr.ToUpperInvariant().IndexOf("FAUXPROPID") > 0)
            {
                localTableSql = string.Format("select distinct FAUXPROPID from {0} ", _tmpInvTable);
                // Distinct ids already in the inventory table are passed to the flex service so
                // that it builds data only for ids present in the report.
                IList<long> auxpropId = DBUtils.ExecuteDynamicObject(this.Context, localTableSql).Select(p => Convert.ToInt64(p["FAUXPROPID"])).ToList();

                //物料辅助属性
                tempAuxTableName = flexSrv.CreateAuxPropData(this.Context, auxPropDatas, auxpropId, "FAUXPROPID", 1);
                // LEFT JOIN keeps inventory rows with no auxiliary data. The TV alias must match
                // the alias that FillRptData gives the inventory table after FROM.
                str.AppendFormat("  LEFT JOIN {0} ON TV.FAUXPROPID={0}.FAUXPROPID  ", tempAuxTableName);
                // The created table is registered so CloseReport drops it with the others.
                tbNameList.Add(tempAuxTableName);
            }

            // Same steps for stock locations, keyed on FSTOCKLOCID, with 0 as the last argument
            // instead of 1.
            if (_filterStr.ToUpperInvariant().IndexOf("FSTOCKLOCID") > 0)
            {
                localTableSql = string.Format("select distinct FSTOCKLOCID from {0} ", _tmpInvTable);
                IList<long> stocklocId = DBUtils.ExecuteDynamicObject(this.Context, localTableSql).Select(p => Convert.ToInt64(p["FSTOCKLOCID"])).ToList();

                //仓位辅助属性
                tempStockLocTableName = flexSrv.CreateAuxPropData(this.Context, stockLocDatas, stocklocId, "FSTOCKLOCID", 0);
                str.AppendFormat("  LEFT JOIN {0} ON TV.FSTOCKLOCID={0}.FSTOCKLOCID  ", tempStockLocTableName);
                tbNameList.Add(tempStockLocTableName);
            }
            // Returns an empty string when the filter mentions neither column, so FillRptData's
            // FROM clause gets no joins.
            return str.ToString();
        }

        /// <summary>
        /// 创建表索引
        /// </summary>
        private void CreateInvTableIndex()
        {
            // IU is used for the FGUID index and IM for the FMATERIALID index, which gives two
            // distinct names on the same table.
            string sql = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FGUID)", _tmpInvTable.ToUpper().Replace("TMP", "IU"), _tmpInvTable);
            DBUtils.Execute(this.Context, sql);
            sql = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FMATERIALID)", _tmpInvTable.ToUpper().Replace("TMP", "IM"), _tmpInvTable);
            DBUtils.Execute(this.Context, sql);
        }

        /// <summary>
        /// 创建表索引
        /// </summary>
        private void CreateStockBillTblIndex()
        {
            // The FMATERIALID index supports the correlated EXISTS subqueries from
            // DullMaterailFilter, which always match on material.
            string sql = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FGUID)", _tmpStockBillTb.ToUpper().Replace("TMP", "IU"), _tmpStockBillTb);
            DBUtils.Execute(this.Context, sql);
            sql = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FMATERIALID)", _tmpStockBillTb.ToUpper().Replace("TMP", "IM"), _tmpStockBillTb);
            DBUtils.Execute(this.Context, sql);
        }

        /// <summary>
        /// 创建期初临时表索引
        /// </summary>
        private void CreateQcTableIndex()
        {
            // Only material is indexed here; the merge in FillRptData groups this table by
            // material together with the other keys.
            string sql = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FMATERIALID)", _tmpQcpTable.ToUpper().Replace("TMP", "IM"), _tmpQcpTable);
            DBUtils.Execute(this.Context, sql);
        }

        /// <summary>
        /// 创建表索引
        /// </summary>
        private void CreateTmpRptTablIndex()
        {
            // Called from FillRptData right after the SELECT INTO creates the report table, and
            // before the pricing merges run.
            string sql = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FGUID)", _tmpRptTable.ToUpper().Replace("TMP", "IU"), _tmpRptTable);
            DBUtils.Execute(this.Context, sql);
            sql = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FMATERIALID)", _tmpRptTable.ToUpper().Replace("TMP", "IM"), _tmpRptTable);
            DBUtils.Execute(this.Context, sql);
        }
    }
}
