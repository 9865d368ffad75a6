/*
 * Builds and runs SQL against the report's result temp table, whose name the caller passes in as
 * strTempTable. Three things happen here: expense rows are inserted for materials not flagged
 * FNeedRestore=1, type-30 rows are reduced by the flagged type-20 amounts, and products whose
 * calculation-model data lies outside the report periods are flagged FNeedRestoreFromCalData=1.
 * The update and merge methods only append statements to lists the caller supplies.
 * InsertTempSubExpenseDataForNoNeedRestore runs its own batch. InsertRestoreDataFromCalData reads
 * FNeedRestoreFromCalData, so the merge statement must have been executed before it is called, or
 * the probe finds nothing.
 */
#region


using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Util;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.CB.Common.BusinessEntity;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object.Acctg;
using IxbeNo.FIN.CB.Common.Core;
using System.Transactions;
#endregion

namespace IxbeNo.FIN.CB.App.Report
{
    public partial class ProductRestoreCostDiffRpt : AbstractCBReportService
    {
        /// <summary>
        /// 插入不需要还原的费用例
        /// </summary>
        /// <param name="strTempTable">还原的结果数据表</param>
        private void InsertTempSubExpenseDataForNoNeedRestore(string strTempTable, string strProductRangeTable)
        {
            // Both INSERT statements are collected here and run together in one batch at the end,
            // so the helper temp table must stay alive until then.
            List<SqlObject> objList = new List<SqlObject>();
            StringBuilder sbSql = new StringBuilder();
            // When cost items are expanded, rows keep their real cost item and its number.
            // Otherwise every branch writes 0 and ' ', so the grouping folds all cost items of a
            // product, material, expense type and expense item into one row.
            bool blCanExpand = FilterCondition.ShowWay == CBCA_RptCostShowType_Restore.ExpandCostItem;

            #region 临时表名

            //跳号 1：结转压分
            string strSrcCurtInfo = ProductResDiffRptPara.S_CB_PROORDERINFO;
            // Defaults are the fixed carry-over tables. They are replaced below when split tables
            // are enabled.
            string strSrcCurtCostMat = ProductResDiffRptPara.S_CB_CostMatterial;
            string strSrcCurtCostItem = ProductResDiffRptPara.S_CB_CostMatterialDetail;

            //跳号 2：还原结转
            string strSrcRestoreInfo = ProductResDiffRptPara.Diff_CB_PROORDERINFO;
            // The restore-side tables feed the FDIFFCOSTAMOUNT half of each UNION ALL, while the
            // carry-over tables feed FCURRCOSTAMOUNT.
            string strSrcRestoreCostMat = ProductResDiffRptPara.Diff_CB_CostMatterial;
            string strSrcRestoreCostItem = ProductResDiffRptPara.Diff_CB_CostMatterialDetail;

            //分库的情况
            if (this.EnableSplitTable)
            {
                //跳号 1：结转压分
                strSrcCurtInfo = FilterCondition.SplitInfoTable;
                // With split tables, all six sources come from the filter condition instead, so
                // both periods read from that split set.
                strSrcCurtCostMat = FilterCondition.SplitCostMaterialTable;
                strSrcCurtCostItem = FilterCondition.SplitCostMaterialDetailTable;

                //跳号 2：还原结转
                strSrcRestoreInfo = FilterCondition.SplitDiffInfoTable;
                strSrcRestoreCostMat = FilterCondition.SplitDiffCostMaterialTable;
                strSrcRestoreCostItem = FilterCondition.SplitDiffCostMaterialDetailTable;
            }
            //需要还原的物料
            string strMatNoRestore = CommonFunction.GetTempTableName(this.Context);

            #endregion

            #region 不需要还原的物料的直接材料

            sbSql.Clear();
            // SELECT ... INTO creates the helper table from the rows present now, so later inserts
            // into strTempTable do not change its contents.
            sbSql.AppendFormat(" SELECT DISTINCT FMATERIALID INTO {0} FROM {1} WHERE FNeedRestore=1 ", strMatNoRestore, strTempTable);
            DBUtils.Execute(this.Context, sbSql.ToString());

            sbSql.Clear();

            //费用类型数据
            sbSql.Clear();

            // First insert: expense rows for materials that are not in the flagged set, written
            // with line data type 10.
            sbSql.AppendFormat(" INSERT /*+append*/ INTO {0} (FPRODUCTID,FBASICUNITID,FCOSTITEMID,FCOSTITEMID_FNUMBER,FMATERIALID,FEXPENSEITEMID, \n", strTempTable);
            sbSql.AppendFormat(" FCURRUSEDHOUR,FCURRPRICE,FCURRCOSTAMOUNT,FCURRAMOUNT, \n");
            sbSql.AppendFormat(" FDIFFUSEDHOUR,FDIFFPRICE,FDIFFCOSTAMOUNT,FDIFFAMOUNT, \n");
            sbSql.AppendFormat(" FQUANTITYDIFF,FPRICEDIFF,FTOTALDIFFAMOUNT, \n");
            sbSql.AppendFormat(" FQTYDIGITS,FPRICEDIGITS,FAMOUNTDIGITS,FEXPTYPE,FLINEDATATYPE,FIDENTITYID,FSELECTTYPE) \n");
            sbSql.AppendFormat(" SELECT TMP.FPRODUCTID,baseunit.FBaseUnitId,TMP.FCOSTITEMID,TMP.FCOSTITEMID_FNUMBER,TMP.FMATERIALID,TMP.FEXPENSEITEMID, \n");
            // Each inner branch fills only one side and puts 0 in the other, so summing the union
            // merges both periods into one row per key.
            sbSql.AppendFormat(" 0 AS FCURRUSEDHOUR,0 AS FCURRPRICE,SUM(TMP.FCURRCOSTAMOUNT) AS FCURRCOSTAMOUNT,SUM(TMP.FCURRCOSTAMOUNT) AS FCURRAMOUNT, \n");
            sbSql.AppendFormat(" 0 AS FDIFFUSEDHOUR,0 AS FDIFFPRICE,SUM(TMP.FDIFFCOSTAMOUNT) AS FDIFFCOSTAMOUNT,SUM(TMP.FDIFFCOSTAMOUNT) AS FDIFFAMOUNT, \n");
            // FTOTALDIFFAMOUNT is current minus restore, e.g. 100 carried over and 80 restored
            // gives 20. Usage hours, prices and quantity and price differences are written as 0
            // for these rows.
            sbSql.AppendFormat(" 0 AS FQUANTITYDIFF,0 AS FPRICEDIFF,(SUM(TMP.FCURRCOSTAMOUNT)-SUM(TMP.FDIFFCOSTAMOUNT)) AS FTOTALDIFFAMOUNT, \n");
            // Quantity digits reuse the currency's price digits, and amount digits are fixed at
            // 10.
            sbSql.AppendFormat(" CURR.FPRICEDIGITS AS FQTYDIGITS,CURR.FPRICEDIGITS,10 AS FAMOUNTDIGITS,TMP.FEXPTYPE, \n");
            sbSql.AppendFormat(" {0} AS FLINEDATATYPE \n", 10);
            // ROW_NUMBER restarts at 1 inside each INSERT statement, ordered by product only.
            sbSql.AppendFormat(" ,(ROW_NUMBER() OVER(ORDER BY TMP.FPRODUCTID)) AS FIDENTITYID,0 as FSELECTTYPE \n");
            sbSql.AppendFormat(" FROM ( \n");

            #region 取结转期间的还原结果

            //汇总结转期间的产品费用
            sbSql.AppendFormat(" SELECT productDime.FPRODUCTID AS FPRODUCTID, \n");
            sbSql.AppendFormat(" COSTM.FMATERIALID, \n");
            sbSql.AppendFormat(" COSTM.FEXPTYPE, \n");
            // The same expansion switch is applied in both branches and in both GROUP BY lists, so
            // the column set of each UNION ALL branch stays aligned.
            sbSql.AppendFormat(blCanExpand ?
                                   " COSTMD.FCOSTITEMID,COSTITEM.FNUMBER AS FCOSTITEMID_FNUMBER, \n" :
                                   " 0 AS FCOSTITEMID,' ' AS FCOSTITEMID_FNUMBER, \n");

            //结转-费用项目
            sbSql.AppendFormat(" COSTMD.FEXPENSESITEMID AS FEXPENSEITEMID,  \n");
            //结转期间的产品成本
            sbSql.AppendFormat(" SUM(COSTMD.FQUALIFIEDINAMOUNT)+SUM(COSTMD.FDYSINAMOUNT)+SUM(COSTMD.FWASTEINAMOUNT) AS FCURRCOSTAMOUNT, \n");
            // Carry-over branch: the amount is the sum of the qualified, FDYSINAMOUNT and waste
            // in-amounts, and the restore side is 0.
            sbSql.AppendFormat(" 0 AS FDIFFCOSTAMOUNT \n");
            sbSql.AppendFormat(" FROM {0} product  ", strSrcCurtInfo);
            sbSql.AppendFormat(" INNER JOIN T_CB_PROORDERDIME productDime ON product.FProductDimeId = productDime.FProductDimeId  \n");
            sbSql.AppendFormat(" INNER JOIN T_HS_OUTACCTG acctg ON product.FACCTGID = acctg.FId  \n");
            sbSql.AppendFormat(" INNER JOIN {0} COSTM ON product.FID = COSTM.FID  ", strSrcCurtCostMat);
            sbSql.AppendFormat(" INNER JOIN {0} COSTMD ON COSTM.FENTRYID = COSTMD.FENTRYID  ", strSrcCurtCostItem);
            sbSql.AppendFormat(" LEFT JOIN {0} COSTITEM ON COSTITEM.FCOSTITEMID=COSTMD.FCOSTITEMID", "T_HS_COSTITEM");
            // With a product filter, the inner join drops every product that is not in the range
            // table.
            if (IsProductFilter)
            {
                sbSql.AppendFormat(" INNER JOIN {0} range ON productDime.FPRODUCTID = range.FPRODUCTID  \n", strProductRangeTable);
            }
            // The carry-over and restore branches use different filter strings, and the parameters
            // from GetSqlParams are attached to the whole statement.
            sbSql.AppendFormat(" {0} ", GetCurrFilterString());

            // Grouping inside each branch keeps one row per product, material, expense type,
            // expense item and, when expanding, cost item.
            sbSql.AppendFormat(" GROUP BY productDime.FPRODUCTID,COSTM.FMATERIALID,COSTM.FEXPTYPE{0},COSTMD.FEXPENSESITEMID \n",
                               blCanExpand ? ",COSTMD.FCOSTITEMID,COSTITEM.FNUMBER" : string.Empty);

            // UNION ALL keeps a carry-over row and a restore row with identical keys as two rows,
            // and the outer SUM combines them.
            sbSql.AppendFormat(" UNION ALL \n");

            #endregion

            #region 取还原期间的还原结果

            //汇总还原期间的产品费用
            sbSql.AppendFormat(" SELECT productDime.FPRODUCTID AS FPRODUCTID, \n");
            sbSql.AppendFormat(" COSTM.FMATERIALID, \n");
            sbSql.AppendFormat(" COSTM.FEXPTYPE, \n");
            sbSql.AppendFormat(blCanExpand ?
                                   " COSTMD.FCOSTITEMID,COSTITEM.FNUMBER AS FCOSTITEMID_FNUMBER, \n" :
                                   " 0 AS FCOSTITEMID,' ' AS FCOSTITEMID_FNUMBER, \n");

            //还原-费用项目
            sbSql.AppendFormat(" COSTMD.FEXPENSESITEMID AS FEXPENSEITEMID,  \n");
            // Restore branch: the current side is 0 and the same three in-amounts are summed into
            // FDIFFCOSTAMOUNT.
            sbSql.AppendFormat(" 0 AS FCURRCOSTAMOUNT, \n");
            sbSql.AppendFormat(" SUM(COSTMD.FQUALIFIEDINAMOUNT)+SUM(COSTMD.FDYSINAMOUNT)+SUM(COSTMD.FWASTEINAMOUNT) AS FDIFFCOSTAMOUNT \n");
            sbSql.AppendFormat(" FROM {0} product  ", strSrcRestoreInfo);
            sbSql.AppendFormat(" INNER JOIN T_CB_PROORDERDIME productDime ON product.FProductDimeId = productDime.FProductDimeId  \n");
            sbSql.AppendFormat(" INNER JOIN T_HS_OUTACCTG acctg ON product.FACCTGID = acctg.FId  \n");
            sbSql.AppendFormat(" INNER JOIN {0} COSTM ON product.FID = COSTM.FID  ", strSrcRestoreCostMat);
            sbSql.AppendFormat(" INNER JOIN {0} COSTMD ON COSTM.FENTRYID = COSTMD.FENTRYID  ", strSrcRestoreCostItem);
            sbSql.AppendFormat(" LEFT JOIN {0} COSTITEM ON COSTITEM.FCOSTITEMID=COSTMD.FCOSTITEMID", "T_HS_COSTITEM");
            if (IsProductFilter)
            {
                sbSql.AppendFormat(" INNER JOIN {0} range ON productDime.FPRODUCTID = range.FPRODUCTID  \n", strProductRangeTable);
            }
            sbSql.AppendFormat(" {0} ", GetDiffFilterString());

            sbSql.AppendFormat(" GROUP BY productDime.FPRODUCTID,COSTM.FMATERIALID,COSTM.FEXPTYPE{0},COSTMD.FEXPENSESITEMID \n",
                           blCanExpand ? ",COSTMD.FCOSTITEMID,COSTITEM.FNUMBER" : string.Empty);

            #endregion

            // The union is aliased TMP and aggregated again below with the base unit and currency
            // digits.
            sbSql.AppendFormat(" ) TMP \n");

            // The base unit is looked up by product id, so union rows whose product has no
            // base-material record are dropped by the inner join.
            sbSql.AppendFormat(" INNER JOIN T_BD_MATERIALBASE baseunit ON baseunit.FMaterialId = TMP.FPRODUCTID  \n");
            // The currency id from the filter is written straight into the SQL text. It only
            // supplies the digit columns and matches at most one currency row.
            sbSql.AppendFormat(" INNER JOIN T_BD_CURRENCY CURR ON CURR.FCURRENCYID={0} \n", ((AbstractFilterCondition)FilterCondition).CurrencyId);
            // Rows where both sides are 0 are removed before the outer SUM; a row with only one
            // nonzero side is kept.
            sbSql.AppendFormat(" where (TMP.FCURRCOSTAMOUNT<>0 or TMP.FDIFFCOSTAMOUNT<>0) \n");
            // The NOT EXISTS drops every material in the flagged set, so only materials without
            // FNeedRestore=1 are inserted here.
            sbSql.AppendFormat(" and not exists( Select 1 from {0} df where (df.FMATERIALID = TMP.FMATERIALID)) ", strMatNoRestore);
            // The outer grouping repeats the inner keys plus base unit and price digits, so each
            // key yields one inserted row.
            sbSql.AppendFormat(" GROUP BY TMP.FPRODUCTID,baseunit.FBaseUnitId,TMP.FMATERIALID,TMP.FEXPTYPE,TMP.FCOSTITEMID,TMP.FCOSTITEMID_FNUMBER,TMP.FEXPENSEITEMID \n");
            sbSql.AppendFormat(" ,CURR.FPRICEDIGITS ");
            // The statement is queued and runs in the batch at the end of the method.
            objList.Add(new SqlObject(sbSql.ToString(), GetSqlParams()));

            #endregion

            #region 子项费用与子项直接材料并存时，子项费用需要包括子项直接材料

            sbSql.Clear();

            // Second insert: the same period aggregation, limited to a product's own material when
            // that material is also in the flagged set.
            sbSql.AppendFormat(" INSERT /*+append*/ INTO {0} (FPRODUCTID,FBASICUNITID,FCOSTITEMID,FCOSTITEMID_FNUMBER,FMATERIALID,FEXPENSEITEMID, \n", strTempTable);
            sbSql.AppendFormat(" FCURRUSEDHOUR,FCURRPRICE,FCURRCOSTAMOUNT,FCURRAMOUNT, \n");
            sbSql.AppendFormat(" FDIFFUSEDHOUR,FDIFFPRICE,FDIFFCOSTAMOUNT,FDIFFAMOUNT, \n");
            sbSql.AppendFormat(" FQUANTITYDIFF,FPRICEDIFF,FTOTALDIFFAMOUNT, \n");
            sbSql.AppendFormat(" FQTYDIGITS,FPRICEDIGITS,FAMOUNTDIGITS,FEXPTYPE,FLINEDATATYPE,FIDENTITYID,FSELECTTYPE) \n");
            sbSql.AppendFormat(" SELECT TMP.FPRODUCTID,baseunit.FBaseUnitId,TMP.FCOSTITEMID,TMP.FCOSTITEMID_FNUMBER,TMP.FMATERIALID,TMP.FEXPENSEITEMID, \n");
            sbSql.AppendFormat(" 0 AS FCURRUSEDHOUR,0 AS FCURRPRICE,SUM(TMP.FCURRCOSTAMOUNT) AS FCURRCOSTAMOUNT,SUM(TMP.FCURRCOSTAMOUNT) AS FCURRAMOUNT, \n");
            sbSql.AppendFormat(" 0 AS FDIFFUSEDHOUR,0 AS FDIFFPRICE,SUM(TMP.FDIFFCOSTAMOUNT) AS FDIFFCOSTAMOUNT,SUM(TMP.FDIFFCOSTAMOUNT) AS FDIFFAMOUNT, \n");
            sbSql.AppendFormat(" 0 AS FQUANTITYDIFF,0 AS FPRICEDIFF,(SUM(TMP.FCURRCOSTAMOUNT)-SUM(TMP.FDIFFCOSTAMOUNT)) AS FTOTALDIFFAMOUNT, \n");
            sbSql.AppendFormat(" CURR.FPRICEDIGITS AS FQTYDIGITS,CURR.FPRICEDIGITS,10 AS FAMOUNTDIGITS,TMP.FEXPTYPE, \n");
            sbSql.AppendFormat(" {0} AS FLINEDATATYPE \n", 10);
            sbSql.AppendFormat(" ,(ROW_NUMBER() OVER(ORDER BY TMP.FPRODUCTID)) AS FIDENTITYID,0 as FSELECTTYPE \n");
            sbSql.AppendFormat(" FROM ( \n");

            #region 取结转期间的还原结果

            //汇总结转期间的产品费用
            sbSql.AppendFormat(" SELECT productDime.FPRODUCTID AS FPRODUCTID, \n");
            sbSql.AppendFormat(" COSTM.FMATERIALID, \n");
            sbSql.AppendFormat(" COSTM.FEXPTYPE, \n");
            sbSql.AppendFormat(blCanExpand ?
                                   " COSTMD.FCOSTITEMID, COSTITEM.FNUMBER AS FCOSTITEMID_FNUMBER, \n" :
                                   " 0 AS FCOSTITEMID, ' ' AS FCOSTITEMID_FNUMBER, \n");

            //结转-费用项目
            sbSql.AppendFormat(" COSTMD.FEXPENSESITEMID AS FEXPENSEITEMID,  \n");
            //结转期间的产品成本
            sbSql.AppendFormat(" SUM(COSTMD.FQUALIFIEDINAMOUNT)+SUM(COSTMD.FDYSINAMOUNT)+SUM(COSTMD.FWASTEINAMOUNT) AS FCURRCOSTAMOUNT, \n");
            sbSql.AppendFormat(" 0 AS FDIFFCOSTAMOUNT \n");
            sbSql.AppendFormat(" FROM {0} product  ", strSrcCurtInfo);
            sbSql.AppendFormat(" INNER JOIN T_CB_PROORDERDIME productDime ON product.FProductDimeId = productDime.FProductDimeId  \n");
            sbSql.AppendFormat(" INNER JOIN T_HS_OUTACCTG acctg ON product.FACCTGID = acctg.FId  \n");
            sbSql.AppendFormat(" INNER JOIN {0} COSTM ON product.FID = COSTM.FID  ", strSrcCurtCostMat);
            sbSql.AppendFormat(" INNER JOIN {0} COSTMD ON COSTM.FENTRYID = COSTMD.FENTRYID  ", strSrcCurtCostItem);
            sbSql.AppendFormat(" LEFT JOIN {0} COSTITEM ON COSTITEM.FCOSTITEMID=COSTMD.FCOSTITEMID", "T_HS_COSTITEM");
            if (IsProductFilter)
            {
                sbSql.AppendFormat(" INNER JOIN {0} range ON productDime.FPRODUCTID = range.FPRODUCTID  \n", strProductRangeTable);
            }
            sbSql.AppendFormat(" {0} ", GetCurrFilterString());

            sbSql.AppendFormat(" GROUP BY productDime.FPRODUCTID,COSTM.FMATERIALID,COSTM.FEXPTYPE{0},COSTMD.FEXPENSESITEMID \n",
                               blCanExpand ? ",COSTMD.FCOSTITEMID,COSTITEM.FNUMBER" : string.Empty);

            sbSql.AppendFormat(" UNION ALL \n");

            #endregion

            #region 取还原期间的还原结果

            //汇总还原期间的产品费用
            sbSql.AppendFormat(" SELECT productDime.FPRODUCTID AS FPRODUCTID, \n");
            sbSql.AppendFormat(" COSTM.FMATERIALID, \n");
            sbSql.AppendFormat(" COSTM.FEXPTYPE, \n");
            sbSql.AppendFormat(blCanExpand ?
                                   " COSTMD.FCOSTITEMID, COSTITEM.FNUMBER AS FCOSTITEMID_FNUMBER, \n" :
                                   " 0 AS FCOSTITEMID, ' ' AS FCOSTITEMID_FNUMBER, \n");

            //还原-费用项目
            sbSql.AppendFormat(" COSTMD.FEXPENSESITEMID AS FEXPENSEITEMID,  \n");
            sbSql.AppendFormat(" 0 AS FCURRCOSTAMOUNT, \n");
            sbSql.AppendFormat(" SUM(COSTMD.FQUALIFIEDINAMOUNT)+SUM(COSTMD.FDYSINAMOUNT)+SUM(COSTMD.FWASTEINAMOUNT) AS FDIFFCOSTAMOUNT \n");
            sbSql.AppendFormat(" FROM {0} product  ", strSrcRestoreInfo);
            sbSql.AppendFormat(" INNER JOIN T_CB_PROORDERDIME productDime ON product.FProductDimeId = productDime.FProductDimeId  \n");
            sbSql.AppendFormat(" INNER JOIN T_HS_OUTACCTG acctg ON product.FACCTGID = acctg.FId  \n");
            sbSql.AppendFormat(" INNER JOIN {0} COSTM ON product.FID = COSTM.FID  ", strSrcRestoreCostMat);
            sbSql.AppendFormat(" INNER JOIN {0} COSTMD ON COSTM.FENTRYID = COSTMD.FENTRYID  ", strSrcRestoreCostItem);
            sbSql.AppendFormat(" LEFT JOIN {0} COSTITEM ON COSTITEM.FCOSTITEMID=COSTMD.FCOSTITEMID", "T_HS_COSTITEM");
            if (IsProductFilter)
            {
                sbSql.AppendFormat(" INNER JOIN {0} range ON productDime.FPRODUCTID = range.FPRODUCTID  \n", strProductRangeTable);
            }
            sbSql.AppendFormat(" {0} ", GetDiffFilterString());

            sbSql.AppendFormat(" GROUP BY productDime.FPRODUCTID,COSTM.FMATERIALID,COSTM.FEXPTYPE{0},COSTMD.FEXPENSESITEMID \n",
                           blCanExpand ? ",COSTMD.FCOSTITEMID,COSTITEM.FNUMBER" : string.Empty);

            #endregion

            sbSql.AppendFormat(" ) TMP \n");


            sbSql.AppendFormat(" INNER JOIN T_BD_MATERIALBASE baseunit ON baseunit.FMaterialId = TMP.FPRODUCTID  \n");
            sbSql.AppendFormat(" INNER JOIN T_BD_CURRENCY CURR ON CURR.FCURRENCYID={0} \n", ((AbstractFilterCondition)FilterCondition).CurrencyId);

            // The distinct (product, material) pairs are read from the result table when this
            // statement runs. Rows from the first insert cannot match, because that insert
            // excluded flagged materials and this join requires a flagged one.
            sbSql.AppendFormat(" inner join (select distinct FPRODUCTID,FMATERIALID from {0}) t1 on  TMP.FPRODUCTID=t1.FPRODUCTID  and  TMP.FMATERIALID=t1.FMATERIALID  ",
                               strTempTable);
            // Only self-referencing pairs qualify, where the product appears as its own material,
            // e.g. product 7 with material 7.
            sbSql.AppendFormat("  and  t1.FMATERIALID=t1.FPRODUCTID ");
            // The pair must also be in the flagged helper table, which makes this the complement
            // of the NOT EXISTS in the first insert.
            sbSql.AppendFormat("  inner join {0} t2 on  T2.FMATERIALID=t1.FPRODUCTID ", strMatNoRestore);
            // Unlike the first insert, there is no NOT EXISTS here: the joins above have already
            // restricted the rows to flagged materials.
            sbSql.AppendFormat(" where (TMP.FCURRCOSTAMOUNT<>0 or TMP.FDIFFCOSTAMOUNT<>0) \n");
            sbSql.AppendFormat(" GROUP BY TMP.FPRODUCTID,baseunit.FBaseUnitId,TMP.FMATERIALID,TMP.FEXPTYPE,TMP.FCOSTITEMID,TMP.FCOSTITEMID_FNUMBER,TMP.FEXPENSEITEMID \n");
            sbSql.AppendFormat(" ,CURR.FPRICEDIGITS ");

            // The statement is queued behind the first insert and shares the same parameters.
            objList.Add(new SqlObject(sbSql.ToString(), GetSqlParams()));

            #endregion


            // Both inserts run here, and only after that is the helper table dropped.
            FINDBUtils.ExecuteBatchWithTime(this.Context, objList);

            //删除临时表
            CommonFunction.DropTempTable(this.Context, strMatNoRestore, true);
        }



        /// <summary>
        /// 更新覆盖需要还原的子项物料的数据
        /// </summary>
        /// <param name="strTempTable"></param>
        /// <param name="sqlobjs"></param>
        private void UpdateTempDataForNeedStoreSubMaterial (List<String> sqlobjs, string strTempTable)
        {
            #region 去除还原过程中的子项物料的影响

            StringBuilder sbSql = new StringBuilder();
            sbSql.Clear();
            // The row-value SET writes both amounts from a single correlated subquery. The
            // statement is only appended to sqlobjs, so it runs wherever the caller executes that
            // list.
            sbSql.AppendFormat(" update {0} as t0 set (FCurrCostAmount,FDiffCostAmount) =( ", strTempTable);
            sbSql.AppendFormat(" select t0.FCurrCostAmount-t1.FCurrCostAmount, t0.FDiffCostAmount-t1.FDiffCostAmount ");
            sbSql.AppendFormat(" from ( ");
            // The ISNULL around each SUM makes the subtracted amount 0 when a side has no values,
            // so the subtraction does not turn the result into null.
            sbSql.AppendFormat(" select FPRODUCTID,FCostItemID,isnull(Sum(FCurrCostAmount),0) As FCurrCostAmount, IsNull(Sum(FDiffCostAmount),0) As FDiffCostAmount ");

            
            sbSql.AppendFormat(" from {0} ", strTempTable);
            // Only line type 20 rows flagged FNeedRestore=1 are summed, grouped per product and
            // cost item.
            sbSql.AppendFormat(" where FNeedRestore = 1 AND FLINEDATATYPE={0} ", 20);
            sbSql.AppendFormat(" group by FPRODUCTID,FCostItemID ");

            sbSql.AppendFormat(" )t1 ");
            // Only rows with a matching type-20 group are updated, since for others the subquery
            // would return no row and the row-value assignment would set both amounts to null.
            sbSql.AppendFormat(" where t0.FPRODUCTID = t1.FPRODUCTID  AND t0.FCostItemID = t1.FCostItemID AND t0.FLINEDATATYPE={0} ", 30);
            // Unless jointly consumed materials are restored, only rows with expense type 0 take
            // part. The same condition is repeated in the outer WHERE so that the set of updated
            // rows matches the subquery.
            if (!FilterCondition.IsRestoreJointConsumedMat)
            {
                sbSql.AppendFormat("   AND t0.FEXPTYPE={0} ", 0);
            }
            sbSql.AppendFormat(" ) ");
            // Target rows are line type 30 of the same product and cost item. For example, 500
            // current minus a type-20 sum of 120 leaves 380.
            sbSql.AppendFormat(" where t0.FLINEDATATYPE={0} ", 30);
            if (!FilterCondition.IsRestoreJointConsumedMat)
            {
                sbSql.AppendFormat("   AND t0.FEXPTYPE={0} ", 0);
            }
            // The EXISTS applies the same product, cost-item, flag and type-20 test as the
            // subquery, so the subquery always finds a row for any updated target.
            sbSql.AppendFormat(" AND exists (select 1 from {0} t2 where t2.FNeedRestore = 1 AND t2.FLINEDATATYPE={1} AND t2.FPRODUCTID = t0.FPRODUCTID AND t2.FCostItemID = t0.FCostItemID) ", strTempTable, 20);
            // Plain SQL text is added without parameters, because every value in it is inlined.
            sqlobjs.Add(sbSql.ToString());
            #endregion
        }

        /// <summary>
        /// 更新需要还原的计算过模型的数据
        /// </summary>
        /// <param name="sqlobjs"></param>
        /// <param name="strTempTable"></param>
        private void UpdateNeedRestoreFromCalData(List<SqlObject> sqlobjs, string strTempTable)
        {
            // When only completed products are restored, nothing is added to sqlobjs, so no row
            // gets FNeedRestoreFromCalData=1 from this method.
            if (FilterCondition.OnlyRestoreCompletData)      //只还原完工产品，则不需要还原计算模型中的数据
            { return; }

            StringBuilder sbSql = new StringBuilder();
            List<SqlParam> lstParams = new List<SqlParam>();
            CommonFunction.GetCharForMergeInto(Context);
            // The accounting records of the filtered dimension are loaded to derive the period
            // bounds used below.
            Hs_OutAcctgTable[] currAcctgTable = CommonFunction.GetOrmInfos<Hs_OutAcctgTable>(Context,
                             string.Format("FDIMENSIONID={0} ", FilterCondition.DimeId));
            #region 准备SQL语句参数

            // Start and end are compared with year*100+period in the SQL. For example, year 2
            // period 3 gives 203, so periods sort correctly while they stay below 100.
            long lgStartPeriod = GetStartYearPeriod(currAcctgTable, false);
            long lgEndPeriod = GetEndYearPeriod(currAcctgTable, false);

            #endregion

            sbSql.Clear();
            sbSql.AppendFormat(" merge into {0} t0 using ", strTempTable);
            sbSql.AppendLine(" (");
            sbSql.AppendFormat(" \tselect data.FPRODUCTID from {0} data", "T_CB_PRORESTORECALDATA");
            // The FMATERIALID>0 test sits in the join condition, so calculation rows with a
            // non-positive material are skipped.
            sbSql.AppendFormat(" \tinner join {0} acctg on acctg.FID=data.FACCTGID and data.FMATERIALID>0",
                "T_HS_OUTACCTG");
            // Only calculation data for periods strictly before the start or after the end of the
            // report range is selected; periods equal to a bound are excluded.
            sbSql.AppendFormat(" \twhere acctg.FDIMENSIONID = {0} and (acctg.FYEAR*100+acctg.FPERIOD < {1} or acctg.FYEAR*100+acctg.FPERIOD >{2})",
                 FilterCondition.DimeId
                , lgStartPeriod
                , lgEndPeriod);
            // A null or empty cost-center list adds no filter, so calculation data from all cost
            // centers counts.
            if (FilterCondition.IncludedCostCenterIds != null && FilterCondition.IncludedCostCenterIds.Length > 0)
            {
                // With more than one entry, the distinct ids are bound as an integer table
                // parameter. A list like [5, 5] still takes this path and yields one id.
                if (FilterCondition.IncludedCostCenterIds.Length > 1)
                {
                    // The cardinality placeholder is sized to the distinct count, matching the
                    // array bound to @FID below.
                    string strIds = StringUtils.GetSqlWithCardinality(FilterCondition.IncludedCostCenterIds.Distinct().ToList().Count, "@FID", 1, true);
                    sbSql.AppendFormat(" AND data.FCOSTCENTERID in {0} ", strIds);
                    lstParams.Add(new SqlParam("@FID", KDDbType.udt_inttable, FilterCondition.IncludedCostCenterIds.Distinct().ToArray()));
                }
                else
                {
                    // A single id is written straight into the SQL text instead of being bound as
                    // a parameter.
                    sbSql.AppendFormat(" AND data.FCOSTCENTERID={0} \n",
                        FilterCondition.IncludedCostCenterIds.FirstOrDefault());
                }
            }
            // Grouping by product makes each product appear once in the source, so the merge
            // matches each target row at most once per product.
            sbSql.AppendLine(" group by data.FPRODUCTID ) t1 ");
            // Only result rows whose material is such a product and that are not already flagged
            // FNeedRestore=1 are matched.
            sbSql.AppendLine(" on (t1.FPRODUCTID=t0.FMATERIALID and t0.FNeedRestore=0)");
            // The merge has no NOT MATCHED branch, so it only sets flags and never inserts rows.
            sbSql.AppendLine(" when matched then update set t0.FNeedRestoreFromCalData=1");
            // The parameter list is empty unless the multi-id branch added @FID.
            sqlobjs.Add(new SqlObject(sbSql.ToString(), lstParams));
        }

        /// <summary>
        /// 插入还原过的计算过模型的数据
        /// </summary>
        /// <param name="strTempTable"></param>
        /// <param name="strCCProductRecurTable"></param>
        /// <param name="strCostCenterProductTable"></param>
        private void InsertRestoreDataFromCalData(string strTempTable, string strCCProductRecurTable, string strCostCenterProductTable, string strProductRangeTable,
            string strCalDataProductRangeTable, string strCurrDiffWorkHour, string strMaterialUsed, string fromRestorMaterialTable)
        {
            //判断是否存在计算模型
            string strSql = string.Format(" select top 1 1 as FCount from {0} where FNeedRestoreFromCalData=1 ", strTempTable);
            // The probe looks for any row flagged by the merge. When nothing is found, the result
            // is 0 and the calculation-data steps are skipped.
            int iCount = DBUtils.ExecuteScalar<int>(this.Context, strSql, 0, null);
            // SaveRestoreFromCalData is set on the instance, so it stays true only when a flagged
            // row exists.
            bool blHaveCalData = true;
            SaveRestoreFromCalData = true;
            // With no flagged row, the flag goes back to false and none of the three helper calls
            // run.
            if (iCount == 0)
            {
                blHaveCalData = false;
                SaveRestoreFromCalData = false;
            }
            //有的情况下，则获取相应的值
            if (blHaveCalData)
            {
                //获取成本中心包含的产品
                InsertCostCenterProductData(strTempTable, strCCProductRecurTable, strCostCenterProductTable, fromRestorMaterialTable);
                //获取需要还原的模型里面对应的数据产品
                GetCalDataProductRangeByRecursive(strTempTable, strCalDataProductRangeTable, strCCProductRecurTable);
                //获取工时、材料、费用的计算模型数据
                InsertCalDataToTempTable(strTempTable, strCurrDiffWorkHour, strMaterialUsed, strProductRangeTable, strCalDataProductRangeTable, strCostCenterProductTable);
            }
        }
    }
}
