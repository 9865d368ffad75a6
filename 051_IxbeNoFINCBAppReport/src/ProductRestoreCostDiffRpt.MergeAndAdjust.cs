/*
 * Builds and balances the rows of a restore-cost comparison report that sit in a temporary table,
 * driving everything through batches of generated SQL. MergerByExp rolls product-cost and
 * by-material rows up by product, unit, expense item and line type, then rebuilds the table so
 * that only rows marked FMergeType 3 remain. MergerByCostItem adds per-cost-item summary rows,
 * built from deal-item rows, beside the rows already present. AdjustCost runs its balancing passes
 * in a fixed order. Each of the two passes shown here finds where a total row differs from the sum
 * of its detail rows and adds the whole gap to the detail row with the largest current cost
 * amount. All methods share the temp table name passed in and read the show-way switches on
 * FilterCondition.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.DataEntity.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.BD.Contracts;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.CB.App.Core;
using IxbeNo.FIN.CB.Common.BusinessEntity;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using IxbeNo.FIN.CB.Common.Core;
using IxbeNo.FIN.CB.Contracts;
using IxbeNo.FIN.Contracts;
using IxbeNo.FIN.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Transactions;

/// <summary>
/// 产品成本还原对比分析  + 部门成本还原对比分析
/// </summary>
namespace IxbeNo.FIN.CB.App.Report
{
    public partial class ProductRestoreCostDiffRpt : AbstractCBReportService
    {

        /// <summary>
        /// Merges rows by expense item. The five statements are queued in a list and only run when
        /// the batch is submitted, so their order in the list is the order of execution.
        /// </summary>
        private void MergerByExp(string strTempTable)
        {
            List<SqlObject> list = new List<SqlObject>();
            StringBuilder sbSql = new StringBuilder();

            // FSELECTTYPE is not in this column list, so merged rows get whatever the table
            // supplies for it.
            sbSql.AppendFormat(" INSERT /*+append*/ INTO {0} (FPRODUCTID,FBASICUNITID,FCOSTITEMID,FCOSTITEMID_FNUMBER,FMATERIALID,FEXPTYPE,FEXPENSEITEMID,FLINEDATATYPE, \n", strTempTable);
            sbSql.AppendFormat(" FCURRUSEDHOUR,FCURRPRICE,FCURRCOSTAMOUNT, FCURRAMOUNT, FCURRCOMPLETEQTY,  \n");
            sbSql.AppendFormat(" FDIFFUSEDHOUR,FDIFFPRICE,FDIFFCOSTAMOUNT, FDIFFAMOUNT, FDIFFCOMPLETEQTY, \n");
            sbSql.AppendFormat(" FQUANTITYDIFF,FPRICEDIFF,FTOTALDIFFAMOUNT, \n");
            sbSql.AppendFormat(" FQTYDIGITS,FPRICEDIGITS,FAMOUNTDIGITS,FMergeType,FIDENTITYID) \n");

            // Cost item, material and expense type are written as 0 or a blank number and are not
            // grouping columns. Rows that differ only in those columns therefore collapse into one
            // row per expense item.
            sbSql.AppendFormat(" SELECT S.FPRODUCTID,S.FBASICUNITID,0 As FCOSTITEMID,' ' as FCOSTITEMID_FNUMBER,0 As FMATERIALID,0 As FEXPTYPE,S.FEXPENSEITEMID,S.FLINEDATATYPE, \n");

            sbSql.AppendFormat(" SUM(S.FCURRUSEDHOUR) AS FCURRUSEDHOUR, \n");
            // Price is recomputed from the summed amounts, not summed itself. For example, hours 2
            // and 3 with cost 10 and 20 give 5 hours and a price of 30/5 = 6, rounded to the
            // largest price precision in the group. A zero hour total yields 0 instead of a
            // division error.
            sbSql.AppendFormat(" CASE WHEN SUM(S.FCURRUSEDHOUR) = 0 THEN 0 ELSE ROUND(SUM(S.FCURRCOSTAMOUNT)/SUM(S.FCURRUSEDHOUR), MAX(S.FPRICEDIGITS)) END AS FCURRPRICE, \n");
            sbSql.AppendFormat(" SUM(S.FCURRCOSTAMOUNT) As FCURRCOSTAMOUNT, SUM(S.FCURRAMOUNT) As FCURRAMOUNT , \n");
            // FLINEDATATYPE is a grouping column, so the CASE may test it outside an aggregate.
            // Only product-cost rows carry a completed quantity; by-material rows get 0.
            sbSql.AppendFormat(" CASE WHEN S.FLINEDATATYPE={0} THEN SUM(S.FCURRCOMPLETEQTY) ELSE 0 END  FCURRCOMPLETEQTY ,  \n ", (int)CBCA_RestoreLineDataType.RestoreProdCost);

            sbSql.AppendFormat(" SUM(S.FDIFFUSEDHOUR) AS FDIFFUSEDHOUR, \n");
            sbSql.AppendFormat(" CASE WHEN SUM(S.FDIFFUSEDHOUR) = 0 THEN 0 ELSE ROUND(SUM(S.FDIFFCOSTAMOUNT)/SUM(S.FDIFFUSEDHOUR), MAX(S.FPRICEDIGITS)) END AS FDIFFPRICE, \n");
            sbSql.AppendFormat(" SUM(S.FDIFFCOSTAMOUNT) AS FDIFFCOSTAMOUNT,SUM(S.FDIFFAMOUNT) As FDIFFAMOUNT ,  \n");
            sbSql.AppendFormat(" CASE WHEN S.FLINEDATATYPE={0} THEN SUM(S.FDIFFCOMPLETEQTY) ELSE 0 END  FDIFFCOMPLETEQTY, \n ", (int)CBCA_RestoreLineDataType.RestoreProdCost);
    
            // Quantity, price and total difference start at 0 on merged rows; nothing in this
            // method fills them.
            sbSql.AppendFormat(" 0 AS FQUANTITYDIFF, \n");
            sbSql.AppendFormat(" 0 AS FPRICEDIFF, \n");
            sbSql.AppendFormat(" 0 AS FTOTALDIFFAMOUNT, \n");

            // Precision columns take the largest value in each group, so no row loses digits after
            // the merge.
            sbSql.AppendFormat(" MAX(S.FQTYDIGITS)As FQTYDIGITS,MAX(S.FPRICEDIGITS)As FPRICEDIGITS,Max(S.FAMOUNTDIGITS)As FAMOUNTDIGITS, \n");
            sbSql.AppendFormat(" 3 As FMergeType, ");
            // Merged rows are numbered 1..n in product order. The order of rows within one product
            // is left to the database.
            sbSql.AppendFormat(" (ROW_NUMBER() OVER(ORDER BY S.FPRODUCTID)) AS FIDENTITYID \n");
                   
            sbSql.AppendFormat(" FROM {0} S \n", strTempTable);
            // Only these two line types are read. Rows of any other type are not carried into
            // FMergeType 3 and disappear at the truncate below.
            sbSql.AppendFormat(" where S.FLINEDATATYPE in ({0}, {1}) \n", (int)CBCA_RestoreLineDataType.RestorePingangOutItemByMat, (int)CBCA_RestoreLineDataType.RestoreProdCost);
            sbSql.AppendFormat(" Group by S.FPRODUCTID,S.FBASICUNITID,S.FEXPENSEITEMID,S.FLINEDATATYPE \n");

            list.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
            ///---------------先把明细行中的数据Copy出来,后面插入回临时表
            string strTableMergerExp = CommonFunction.GetTempTableName(this.Context);
            sbSql.Clear();
            // Saves every FMergeType 3 row, including the rows just inserted, into a fresh temp
            // table before the original is emptied.
            sbSql.AppendFormat(" SELECT * INTO {0} FROM {1} WHERE FMergeType = 3 ", strTableMergerExp,strTempTable);
            list.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));


            ///先清空临时表
            sbSql.Clear();
            // Empties the report table, which removes the source detail rows that fed the merge.
            sbSql.AppendFormat(" TRUNCATE TABLE {0} ", strTempTable);
            list.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));

            /// 把第一行明细数据插入Copy回去
            sbSql.Clear();
            // SELECT * works here because the copy was created from this same table with SELECT *
            // INTO, so the columns line up by position.
            sbSql.AppendFormat(" INSERT /*+append*/ INTO {0} SELECT * FROM {1} ", strTempTable, strTableMergerExp);
            list.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));

            ///提交
            FINDBUtils.ExecuteBatchWithTime(this.Context, list);
            list.Clear();
            // Statistics are refreshed because the table's whole row set has just been replaced.
            CommonFunction.GetAnalyzeTableStat(Context, strTempTable);
        }
        /// <summary>
        /// Adds one summary row per product and cost item, derived from deal-item rows. The source
        /// rows stay in the table, and the later AdjustCost passes balance the two levels against
        /// each other.
        /// </summary>
        private void MergerByCostItem(string strTempTable)
        {
            // No summary rows are built when the product view shows materials and
            // SaveRestoreFromCalData is set.
            if (this.FilterCondition.ShowWay == CBCA_RptCostShowType_Restore.Product
    && this.FilterCondition.IsShowMaterial && SaveRestoreFromCalData)
            {
                return;
            }

            ///先插入把 还原数据合并后插入
            List<SqlObject> list = new List<SqlObject>();
            // Detail-material mode applies only to the cost-object view. It changes both the
            // FEXPTYPE written and the grouping below.
            bool isShowMat = (this.FilterCondition.ShowWay == CBCA_RptCostShowType_Restore.CostObj && this.FilterCondition.IsShowDetailMaterial);
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat(" INSERT /*+append*/ INTO {0} (FPRODUCTID,FBASICUNITID,FCOSTITEMID,FCOSTITEMID_FNUMBER,FMATERIALID,FEXPTYPE,FEXPENSEITEMID,FLINEDATATYPE, \n", strTempTable);
            sbSql.AppendFormat(" FCURRUSEDHOUR,FCURRPRICE,FCURRCOSTAMOUNT,FCURRAMOUNT,  \n");
            sbSql.AppendFormat(" FDIFFUSEDHOUR,FDIFFPRICE,FDIFFCOSTAMOUNT,FDIFFAMOUNT,  \n");
            sbSql.AppendFormat(" FQUANTITYDIFF,FPRICEDIFF,FTOTALDIFFAMOUNT, \n");
            sbSql.AppendFormat(" FQTYDIGITS,FPRICEDIGITS,FAMOUNTDIGITS,FMergeType,FIDENTITYID,FSELECTTYPE) \n");

            sbSql.AppendFormat(" SELECT S.FPRODUCTID,S.FBASICUNITID,S.FCOSTITEMID,S.FCOSTITEMID_FNUMBER,0 as FMATERIALID");
            // In detail-material mode expense type is written as 0. Otherwise the source expense
            // type is kept and is also a grouping key.
            sbSql.AppendFormat(",{0}", isShowMat ? "0 as FEXPTYPE" : "S.FEXPTYPE");
            // The new rows are typed RestoreRowDataByMat, while the source filter reads
            // RestoreRowDealItem. Rows inserted by this statement are therefore never read back by
            // it.
            sbSql.AppendFormat(" ,0 AS FEXPENSEITEMID,{0} as FLINEDATATYPE,0 AS FCURRUSEDHOUR, \n", (int)CBCA_RestoreLineDataType.RestoreRowDataByMat);

            // Used hours are stored as 0, but the price is still taken from the summed source
            // hours. For example, cost 30 over 5 source hours gives a price of 6, stored beside 0
            // hours.
            sbSql.AppendFormat(" CASE WHEN SUM(S.FCURRUSEDHOUR) = 0 THEN 0 ELSE ROUND(SUM(S.FCURRCOSTAMOUNT)/SUM(S.FCURRUSEDHOUR), MAX(S.FPRICEDIGITS)) END AS FCURRPRICE, \n");
            sbSql.AppendFormat(" SUM(S.FCURRCOSTAMOUNT) As FCURRCOSTAMOUNT,SUM(S.FCURRAMOUNT) As FCURRAMOUNT, \n");

            sbSql.AppendFormat(" 0 AS FDIFFUSEDHOUR, \n");
            sbSql.AppendFormat(" CASE WHEN SUM(S.FDIFFUSEDHOUR) = 0 THEN 0 ELSE ROUND(SUM(S.FDIFFCOSTAMOUNT)/SUM(S.FDIFFUSEDHOUR), MAX(S.FPRICEDIGITS)) END AS FDIFFPRICE, \n");
            sbSql.AppendFormat(" SUM(S.FDIFFCOSTAMOUNT) AS FDIFFCOSTAMOUNT, SUM(S.FDIFFAMOUNT) AS FDIFFAMOUNT,\n");

            sbSql.AppendFormat(" 0 AS FQUANTITYDIFF, \n");
            sbSql.AppendFormat(" 0 AS FPRICEDIFF, \n");
            // Unlike MergerByExp, the total difference is summed here rather than reset to 0.
            sbSql.AppendFormat(" SUM(S.FTOTALDIFFAMOUNT) AS FTOTALDIFFAMOUNT, \n");

            sbSql.AppendFormat(" MAX(S.FQTYDIGITS)As FQTYDIGITS,MAX(S.FPRICEDIGITS)As FPRICEDIGITS,Max(S.FAMOUNTDIGITS)As FAMOUNTDIGITS, \n");
            sbSql.AppendFormat(" 0 As FMergeType, ");
            // Numbering starts at 1 again. The adjustment updates look rows up by FIDENTITYID
            // together with product and line type, so the numbers only need to be distinct within
            // this line type.
            sbSql.AppendFormat(" (ROW_NUMBER() OVER(ORDER BY S.FPRODUCTID,S.FCOSTITEMID_FNUMBER,S.FLINEDATATYPE)) AS FIDENTITYID,{0} \n", (int)CBCA_CostSelectType.SavedValue);

            sbSql.AppendFormat(" FROM {0} S \n", strTempTable);
            sbSql.AppendFormat(" where S.FLINEDATATYPE ={0} \n", (int)CBCA_RestoreLineDataType.RestoreRowDealItem);
            if (isShowMat)
            {
                // Groups by expense item but writes 0 as FEXPENSEITEMID. A cost item with several
                // expense items therefore gets several summary rows that look alike in those
                // columns.
                sbSql.AppendFormat(" Group by S.FPRODUCTID,S.FBASICUNITID,S.FCOSTITEMID,S.FCOSTITEMID_FNUMBER,S.FEXPENSEITEMID,S.FLINEDATATYPE \n");
            }
            else
            {
                sbSql.AppendFormat(" Group by S.FPRODUCTID,S.FBASICUNITID,S.FCOSTITEMID,S.FCOSTITEMID_FNUMBER,S.FEXPTYPE,S.FLINEDATATYPE \n");
            }

            list.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));


            FINDBUtils.ExecuteBatchWithTime(this.Context, list);

        }

        #region 横向调整核算成本和还原成本（方案或计划列）
        /// <summary>
        /// The passes depend on each other's results. The product-level totals are pushed onto
        /// cost-item summary rows first, those rows are then pushed onto deal-item rows, and the
        /// expense passes run after that.
        /// </summary>
        private void AdjustCost(string strTempTable)
        {
            AdjustCostItemByPro(strTempTable);
            AdjustSubMatByCostOrPro(strTempTable);

            AdjustCostExpenseBySubMat(strTempTable);
            AdjustCostByExpense(strTempTable);

        }
        /// <summary>
        /// 竖向调整核算成本(按产品->成本项目汇总时)
        /// </summary>
        /// <param name="strTempTable"></param>
        private void AdjustCostItemByPro(string strTempTable)
        {
            // This pass applies only in the cost-object view; every other show way leaves the
            // table unchanged.
            if (this.FilterCondition.ShowWay != CBCA_RptCostShowType_Restore.CostObj)
            {
                return;
            }
            else
            {
                List<SqlObject> list = new List<SqlObject>();
                StringBuilder sbSql = new StringBuilder();

                //根据上面各个物料的部门月结审核的金额调整，纵向调整一下核算=产品过滤核算金额 和 调整的差异
                sbSql.Clear();
                // The gap is the product-cost row's amount minus the sum of that product's
                // cost-item summary rows, computed separately for current cost and difference.
                sbSql.AppendFormat(" Select T.FPRODUCTID,(T.FCURRCOSTAMOUNT-S.FCURRCOSTAMOUNT) As ToCurrAdj, \n ");
                sbSql.AppendFormat(" (T.FDIFFCOSTAMOUNT-S.FDIFFCOSTAMOUNT) As ToDiffAdj \n ");
                sbSql.AppendFormat(" FROM {0} T \n", strTempTable);//产品
                sbSql.AppendFormat(" INNER JOIN ( \n");
                sbSql.AppendFormat(" Select SS.FPRODUCTID,Sum(SS.FCURRCOSTAMOUNT) As FCURRCOSTAMOUNT,Sum(SS.FDIFFCOSTAMOUNT) As FDIFFCOSTAMOUNT \n ");//成本项目汇总行数据
                sbSql.AppendFormat(" FROM {0} SS \n ", strTempTable);
                sbSql.AppendFormat(" WHERE SS.FLINEDATATYPE = {0} \n ", (int)CBCA_RestoreLineDataType.RestoreRowDataByMat);
                sbSql.AppendFormat(" Group by SS.FPRODUCTID \n ");
                sbSql.AppendFormat(" ) S ON S.FPRODUCTID=T.FPRODUCTID \n ");
                sbSql.AppendFormat(" WHERE T.FLINEDATATYPE = {0}  \n ", (int)CBCA_RestoreLineDataType.RestoreProdCost);
                // Only products whose totals differ are returned. A NULL on either side compares
                // as unknown, so that product drops out.
                sbSql.AppendFormat(" AND (T.FCURRCOSTAMOUNT<>S.FCURRCOSTAMOUNT OR T.FDIFFCOSTAMOUNT<>S.FDIFFCOSTAMOUNT) \n ");
                // Product IDs are parsed as Int32 and later bound as Int64 parameters.
                var res = DBUtils.ExecuteEnumerable(this.Context, sbSql.ToString())
                         .Select(m => new
                         {
                             Prod = Int32.Parse(m["FPRODUCTID"].ToString()),//产品ID
                             ToCurrAdj = (decimal)m["ToCurrAdj"],//需要调整的核算金额
                             ToDiffAdj = (decimal)m["ToDiffAdj"]//需要调整的差异金额
                         }).ToList();

                sbSql.Clear();
                foreach (var o in res)
                {

                    //往成本项目汇总行上贴平衡 
                    sbSql.Clear();
                    sbSql.AppendFormat(" UPDATE {0} SET FCURRCOSTAMOUNT=(FCURRCOSTAMOUNT + @ToCurrAdj), \n ", strTempTable);
                    sbSql.AppendFormat(" FDIFFCOSTAMOUNT=(FDIFFCOSTAMOUNT + @ToDiffAdj) \n ");
                    // The whole gap goes onto the single summary row with the largest current
                    // cost. For example, a product total of 100 against rows 60 and 39.99 gives a
                    // gap of 0.01, which turns 60 into 60.01 so the rows sum to 100. If rows tie
                    // on cost, the database picks one of them.
                    sbSql.AppendFormat(" WHERE FPRODUCTID = @FPRODUCTID AND FLINEDATATYPE = {0} AND FIDENTITYID =( \n ", (int)CBCA_RestoreLineDataType.RestoreRowDataByMat);
                    sbSql.AppendFormat(" Select top 1 FIDENTITYID \n ");
                    sbSql.AppendFormat(" From {0} ", strTempTable);
                    sbSql.AppendFormat(" WHERE FPRODUCTID = @FPRODUCTID AND FLINEDATATYPE = {0} \n ", (int)CBCA_RestoreLineDataType.RestoreRowDataByMat);
                    sbSql.AppendFormat(" ORDER BY FCURRCOSTAMOUNT DESC ");
                    sbSql.AppendFormat(")");


                    list.Add(new SqlObject(sbSql.ToString()
                                           , new List<SqlParam>() 
                                           {
                                                new SqlParam("@FPRODUCTID", KDDbType.Int64,o.Prod),
                                                new SqlParam("@ToCurrAdj", KDDbType.Decimal,o.ToCurrAdj),
                                                new SqlParam("@ToDiffAdj", KDDbType.Decimal,o.ToDiffAdj)
                                            }));

                }


                // One batch holds an update for each unbalanced product.
                FINDBUtils.ExecuteBatchWithTime(this.Context, list);
                list.Clear();
            }


        }
        /// <summary>
        /// 调整核算金额、计划金额(和材料有关的行与相关的行)
        /// </summary>
        /// <param name="strTempTable"></param>
        private void AdjustSubMatByCostOrPro(string strTempTable)
        {
            List<SqlObject> list = new List<SqlObject>();
            StringBuilder sbSql = new StringBuilder();

            //方案或计划多列
            ///竖向调材料与其它对象之间差异(将材料物料差异平铺到其它相关行)
            if (this.FilterCondition.ShowWay == CBCA_RptCostShowType_Restore.CostObj)
            {
                //根据上面各个物料的部门月结审核的金额调整，纵向调整一下核算 和 调整的差异（汇总物料的核算金额和汇总物料的差异金额）
                sbSql.Clear();
                // T is the sum of RestoreRowDataByMat rows per product and cost item, S the sum of
                // RestoreRowDealItem rows. The gap is T minus S.
                sbSql.AppendFormat(" Select T.FPRODUCTID,T.FCOSTITEMID,(T.FCURRCOSTAMOUNT-S.FCURRCOSTAMOUNT) As ToCurrAdj, \n ");
                sbSql.AppendFormat(" (T.FDIFFCOSTAMOUNT-S.FDIFFCOSTAMOUNT) As ToDiffAdj \n ");
                sbSql.AppendFormat(" FROM (  "); //成本对象本身公用部分
                sbSql.AppendFormat(" Select SS.FPRODUCTID,SS.FCOSTITEMID,Sum(SS.FCURRCOSTAMOUNT)As FCURRCOSTAMOUNT, \n ");
                sbSql.AppendFormat(" Sum(SS.FDIFFCOSTAMOUNT)As FDIFFCOSTAMOUNT \n");
                sbSql.AppendFormat(" FROM {0} SS \n ", strTempTable);
                sbSql.AppendFormat(" WHERE SS.FLINEDATATYPE = {0} \n ", (int)CBCA_RestoreLineDataType.RestoreRowDataByMat);
                sbSql.AppendFormat(" Group by SS.FPRODUCTID,SS.FCOSTITEMID ) T \n ");
                sbSql.AppendFormat(" INNER JOIN ( \n");
                sbSql.AppendFormat(" Select SS.FPRODUCTID,SS.FCOSTITEMID,Sum(SS.FCURRCOSTAMOUNT)As FCURRCOSTAMOUNT, \n ");
                sbSql.AppendFormat(" Sum(SS.FDIFFCOSTAMOUNT)As FDIFFCOSTAMOUNT \n");
                sbSql.AppendFormat(" FROM {0} SS \n ", strTempTable);
                sbSql.AppendFormat(" WHERE SS.FLINEDATATYPE = {0} \n ", (int)CBCA_RestoreLineDataType.RestoreRowDealItem);
                sbSql.AppendFormat(" Group by SS.FPRODUCTID,SS.FCOSTITEMID \n ");
                sbSql.AppendFormat(" ) S ON S.FPRODUCTID=T.FPRODUCTID AND S.FCOSTITEMID=T.FCOSTITEMID \n ");
                // Pairs that already agree, or that have a NULL sum, produce no update.
                sbSql.AppendFormat(" WHERE (T.FCURRCOSTAMOUNT<>S.FCURRCOSTAMOUNT OR T.FDIFFCOSTAMOUNT<>S.FDIFFCOSTAMOUNT) \n ");
                var res = DBUtils.ExecuteEnumerable(this.Context, sbSql.ToString())
                         .Select(m => new
                         {
                             Prod = Int32.Parse(m["FPRODUCTID"].ToString()),//产品ID
                             CostItem = Int32.Parse(m["FCOSTITEMID"].ToString()),
                             ToCurrAdj = (decimal)m["ToCurrAdj"],//需要调整的核算金额
                             ToDiffAdj = (decimal)m["ToDiffAdj"]//需要调整的差异金额
                         }).ToList();

                sbSql.Clear();
                foreach (var o in res)
                {

                    //往成本项目核算金额和差异金额往成本项目汇总行上贴平衡 
                    sbSql.Clear();
                    sbSql.AppendFormat(" UPDATE {0} SET FCURRCOSTAMOUNT=(FCURRCOSTAMOUNT + @ToCurrAdj) \n ", strTempTable);
                    // In an UPDATE, the SET expressions read the column values from before the
                    // update, so the adjustment is added again to price the new amount. For
                    // example, cost 50 plus 0.5 over 10 hours gives a price of 5.05. Zero hours
                    // keeps the price at 0.
                    sbSql.AppendFormat(" ,FCURRPRICE=CASE WHEN FCURRUSEDHOUR = 0 THEN 0 ELSE ROUND((FCURRCOSTAMOUNT + @ToCurrAdj1)/FCURRUSEDHOUR, FPRICEDIGITS) END \n ");
                    sbSql.AppendFormat(" ,FDIFFCOSTAMOUNT=(FDIFFCOSTAMOUNT + @ToDiffAdj) \n ");
                    sbSql.AppendFormat(" ,FDIFFPRICE=CASE WHEN FDIFFUSEDHOUR = 0 THEN 0 ELSE ROUND((FDIFFCOSTAMOUNT + @ToDiffAdj1)/FDIFFUSEDHOUR, FPRICEDIGITS) END \n ");
                    // The target is the deal-item row with the largest current cost for this
                    // product and cost item. The subquery repeats the same filter so that it picks
                    // only among those rows.
                    sbSql.AppendFormat(" WHERE FPRODUCTID = @FPRODUCTID AND FCOSTITEMID = @FCOSTITEMID AND FLINEDATATYPE = {0} AND FIDENTITYID =( \n ", (int)CBCA_RestoreLineDataType.RestoreRowDealItem);
                    sbSql.AppendFormat(" Select top 1 FIDENTITYID \n ");
                    sbSql.AppendFormat(" From {0} ", strTempTable);
                    sbSql.AppendFormat(" WHERE FPRODUCTID = @FPRODUCTID1 AND FCOSTITEMID = @FCOSTITEMID1 AND FLINEDATATYPE = {0} \n ", (int)CBCA_RestoreLineDataType.RestoreRowDealItem);
                    sbSql.AppendFormat(" ORDER BY FCURRCOSTAMOUNT DESC ");
                    sbSql.AppendFormat(")");


                    // Each named placeholder gets its own parameter, with the same value bound
                    // twice under the plain and the 1-suffixed names.
                    list.Add(new SqlObject(sbSql.ToString()
                                           , new List<SqlParam>() 
                                           {
                                                new SqlParam("@ToCurrAdj", KDDbType.Decimal,o.ToCurrAdj),
                                                new SqlParam("@ToCurrAdj1", KDDbType.Decimal,o.ToCurrAdj),
                                                new SqlParam("@ToDiffAdj", KDDbType.Decimal,o.ToDiffAdj),
                                                new SqlParam("@ToDiffAdj1", KDDbType.Decimal,o.ToDiffAdj),
                                                new SqlParam("@FPRODUCTID", KDDbType.Int64,o.Prod),
                                                new SqlParam("@FCOSTITEMID", KDDbType.Int64, o.CostItem),
                                                new SqlParam("@FPRODUCTID1", KDDbType.Int64,o.Prod),
                                                new SqlParam("@FCOSTITEMID1", KDDbType.Int64, o.CostItem)
                                            }));
                }


            }
            else if (FilterCondition.ShowWay == CBCA_RptCostShowType_Restore.Product)///竖向调材料与其它对象之间差异(将材料物料差异平铺到其它相关行)
            {
                //根据上面各个物料的部门月结审核的金额调整，纵向调整一下核算=产品过滤核算金额 和 调整的差异
                sbSql.Clear();
                // In the product view, T is the product-cost row and S is the sum of that
                // product's RestorePingangOutItemByMat rows. The resulting gap is applied to a
                // deal-item row, not to those rows.
                sbSql.AppendFormat(" Select T.FPRODUCTID,(T.FCURRCOSTAMOUNT-S.FCURRCOSTAMOUNT) As ToCurrAdj, \n ");
                sbSql.AppendFormat(" (T.FDIFFCOSTAMOUNT-S.FDIFFCOSTAMOUNT) As ToDiffAdj \n ");
                sbSql.AppendFormat(" FROM {0} T \n", strTempTable);//产品
                sbSql.AppendFormat(" INNER JOIN ( \n");
                sbSql.AppendFormat(" Select SS.FPRODUCTID,Sum(SS.FCURRCOSTAMOUNT)As FCURRCOSTAMOUNT, \n ");
                sbSql.AppendFormat(" Sum(SS.FDIFFCOSTAMOUNT)As FDIFFCOSTAMOUNT \n");
                sbSql.AppendFormat(" FROM {0} SS \n ", strTempTable);
                sbSql.AppendFormat(" WHERE SS.FLINEDATATYPE = {0} \n ", (int)CBCA_RestoreLineDataType.RestorePingangOutItemByMat);
                sbSql.AppendFormat(" Group by SS.FPRODUCTID \n ");
                sbSql.AppendFormat(" ) S ON S.FPRODUCTID=T.FPRODUCTID \n ");
                sbSql.AppendFormat(" WHERE T.FLINEDATATYPE = {0} \n ", (int)CBCA_RestoreLineDataType.RestoreProdCost);
                sbSql.AppendFormat(" AND (T.FCURRCOSTAMOUNT<>S.FCURRCOSTAMOUNT OR T.FDIFFCOSTAMOUNT<>S.FDIFFCOSTAMOUNT) \n ");
                var res = DBUtils.ExecuteEnumerable(this.Context, sbSql.ToString())
                         .Select(m => new
                         {
                             Prod = Int32.Parse(m["FPRODUCTID"].ToString()),//产品ID
                             ToCurrAdj = (decimal)m["ToCurrAdj"],//需要调整的核算金额
                             ToDiffAdj = (decimal)m["ToDiffAdj"]//需要调整的差异金额
                         }).ToList();

                sbSql.Clear();
                foreach (var o in res)
                {

                    //往成本项目核算金额和差异金额往成本项目汇总行上贴平衡 
                    sbSql.Clear();
                    sbSql.AppendFormat(" UPDATE {0} SET FCURRCOSTAMOUNT=(FCURRCOSTAMOUNT + @ToCurrAdj) \n ", strTempTable);
                    sbSql.AppendFormat(" ,FCURRPRICE=CASE WHEN FCURRUSEDHOUR = 0 THEN 0 ELSE ROUND((FCURRCOSTAMOUNT + @ToCurrAdj1)/FCURRUSEDHOUR, FPRICEDIGITS) END \n ");
                    sbSql.AppendFormat(" ,FDIFFCOSTAMOUNT=(FDIFFCOSTAMOUNT + @ToDiffAdj) \n ");
                    sbSql.AppendFormat(" ,FDIFFPRICE=CASE WHEN FDIFFUSEDHOUR = 0 THEN 0 ELSE ROUND((FDIFFCOSTAMOUNT + @ToDiffAdj1)/FDIFFUSEDHOUR, FPRICEDIGITS) END \n ");
                    // Without a cost-item filter, the largest deal-item row across the whole
                    // product absorbs the gap, and its price is recomputed as in the branch above.
                    sbSql.AppendFormat(" WHERE FPRODUCTID = @FPRODUCTID AND FLINEDATATYPE = {0} AND FIDENTITYID =( \n ", (int)CBCA_RestoreLineDataType.RestoreRowDealItem);
                    sbSql.AppendFormat(" Select top 1 FIDENTITYID \n ");
                    sbSql.AppendFormat(" From {0} ", strTempTable);
                    sbSql.AppendFormat(" WHERE FPRODUCTID = @FPRODUCTID1 AND FLINEDATATYPE = {0} \n ", (int)CBCA_RestoreLineDataType.RestoreRowDealItem);
                    sbSql.AppendFormat(" ORDER BY FCURRCOSTAMOUNT DESC ");
                    sbSql.AppendFormat(")");
                    list.Add(new SqlObject(sbSql.ToString()
                                           , new List<SqlParam>() 
                                           {
                                                new SqlParam("@ToCurrAdj", KDDbType.Decimal,o.ToCurrAdj),
                                                new SqlParam("@ToCurrAdj1", KDDbType.Decimal,o.ToCurrAdj),
                                                new SqlParam("@ToDiffAdj", KDDbType.Decimal,o.ToDiffAdj),
                                                new SqlParam("@ToDiffAdj1", KDDbType.Decimal,o.ToDiffAdj),
                                                new SqlParam("@FPRODUCTID", KDDbType.Int64,o.Prod),
                                                new SqlParam("@FPRODUCTID1", KDDbType.Int64,o.Prod)
                                            }));

                }

            }


            // Both branches share this one batch. For any other show way no statement is queued,
            // so the list passed here is empty.
            FINDBUtils.ExecuteBatchWithTime(this.Context, list);
            list.Clear();

        }
        #endregion
    }
}
