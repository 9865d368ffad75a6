/*
 * Builds the cost calculation report's rows in database tables. MaterialExpSql fills a temporary
 * table through a chain of SQL batches chosen by the filter's display options. After each batch it
 * executes the statements, clears the shared statement list and refreshes the table's statistics
 * before building the next batch. SumGist then copies that table into the report table, either
 * unchanged or grouped by product, cost center or both, as FilterCondition.SumGist selects.
 * UpdateProductUnitCost finishes with merge statements that fill unit cost and usage quantity
 * columns by joining rows of the same period and product or cost center. GetStartAcctgId picks the
 * accounting period id the report starts from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Parameters;
using IxbeNo.FIN.Core.Object.Acctg;

namespace IxbeNo.FIN.CB.App.Report
{
    /// <summary>
    /// 成本计算单
    /// </summary>
    public partial class CostCalBillRpt : AbstractCBReportService
    {
        /// <summary>
        /// Returns the AcctgId of the entry whose year and period equal the filter's. Otherwise it
        /// returns the first entry's id when the filter falls before that entry, and 0 in every
        /// other case. The first element is treated as the opening period. For example, if the
        /// first entry is year Y period 5 and the filter asks for year Y period 2 with no matching
        /// entry, the result is the first entry's id. A filter later than the first entry that
        /// matches nothing gives 0.
        /// </summary>
        private long GetStartAcctgId(Hs_OutAcctgTable[] acctgs)
        {
            var startAcctgId = 0L;
            // 指定的年度期间就是启用会计期间
            if (acctgs.Any(r => r.Year == FilterCondition.Year && r.Period == FilterCondition.Period))
            {
                // The Any check above guarantees a match here, so FirstOrDefault cannot return
                // null. If several entries match, the first one wins.
                startAcctgId = acctgs.Where(r => r.Year == FilterCondition.Year && r.Period == FilterCondition.Period)
                    .FirstOrDefault().AcctgId;
            }
            else
            {
                var firstAcctg = acctgs.FirstOrDefault();
                // 没有开账，返回0
                if (firstAcctg == null)
                {
                    // An empty array means no period has been opened, so the method returns 0
                    // before it reads firstAcctg.
                    return 0L;
                }
                // 选择的会计期间小于启用会计期间，则取启用会计期间
                if (FilterCondition.Year < firstAcctg.Year
                    || (FilterCondition.Year == firstAcctg.Year && FilterCondition.Period < firstAcctg.Period))
                {
                    // When the filter lies after the first entry but matches no entry,
                    // startAcctgId keeps its initial 0.
                    startAcctgId = firstAcctg.AcctgId;
                }
            }
            return startAcctgId;
        }

        /// <summary>
        /// 材料、费用期初余额处理，并插入数据库
        /// </summary>
        /// <param name="strTempTable">临时报表数据存储表名</param>
        protected void MaterialExpSql(string strTempTable)
        {
            // 没有会计期间抛出，则直接返回
            if (FilterCondition.StartAcctgId <= 0 || FilterCondition.EndAcctgId <= 0)
            {
                // The temp table is left untouched when either boundary period id is zero or
                // negative.
                return;
            }
            // One list is shared by every step. It is cleared after each execution so that no
            // batch of statements runs twice.
            List<SqlObject> sqlobjs = new List<SqlObject>();
            //计算本期完工产品成本、本期发生额、产成品入库数量
            ProductCal(sqlobjs, strTempTable);
            // The product calculation batch runs and the table statistics are refreshed before any
            // later batch is built.
            FINDBUtils.ExecuteBatchWithTime(this.Context, sqlobjs);
            sqlobjs.Clear();
            CommonFunction.GetAnalyzeTableStat(this.Context, strTempTable);

            // With the AccountingCost display only the product calculation and the order total
            // rows are produced, and every detail block below is skipped.
            if (FilterCondition.ShowWay != CBCA_RptCostShowType.AccountingCost)
            {
                // 显示材料和其他费用明细 && 按显示方式合计金额（月初、本期、累计）时，不显示科目行，以下要执行两个 FIsShowMaterial为true，时显示材料明细行，此时不显示科目行
                if (!(FilterCondition.ShowWay == CBCA_RptCostShowType.Total && FilterCondition.IsShowMaterial))
                {
                    //将科目插入到临时表中
                    ShowCostItemDetial(sqlobjs, strTempTable);
                    FINDBUtils.ExecuteBatchWithTime(this.Context, sqlobjs);
                    sqlobjs.Clear();
                    CommonFunction.GetAnalyzeTableStat(this.Context, strTempTable);
                }
                // 显示材料和其他费用明细
                if (FilterCondition.IsShowMaterial)
                {
                    //插入成本计算单材料明细表计算的材料
                    ShowMaterialDetial(sqlobjs, strTempTable);
                    FINDBUtils.ExecuteBatchWithTime(this.Context, sqlobjs);
                    sqlobjs.Clear();
                    CommonFunction.GetAnalyzeTableStat(this.Context, strTempTable);
                }
                // 显示其他费用明细
                if (FilterCondition.IsShowDetailByExpense || (FilterCondition.IsShowMaterial && FilterCondition.ShowWay == CBCA_RptCostShowType.Total))
                {
                    //插入成本计算单其他明细表计算的费用
                    //按科目显示明细和按显示方式合计金额（月初、本期、累计）显示其他费用明细
                    ShowMaterialAndExpenseDetial(sqlobjs, strTempTable);
                    FINDBUtils.ExecuteBatchWithTime(this.Context, sqlobjs);
                    sqlobjs.Clear();
                    CommonFunction.GetAnalyzeTableStat(this.Context, strTempTable);
                }
                // 不显示辅助生产费用差异内容的
                if (!FilterCondition.ShowIndirectExpenseDetial)
                {
                    // This batch removes rows from the temp table when the indirect expense detail
                    // option is off.
                    DeleteIndirectExpenseDetial(sqlobjs, strTempTable);
                    FINDBUtils.ExecuteBatchWithTime(this.Context, sqlobjs);
                    sqlobjs.Clear();
                    CommonFunction.GetAnalyzeTableStat(this.Context, strTempTable);
                } 
            }
            // 插入工单合计行
            ShowProOrderTotal(sqlobjs, strTempTable);
            FINDBUtils.ExecuteBatchWithTime(this.Context, sqlobjs);
            CommonFunction.GetAnalyzeTableStat(this.Context, strTempTable);

            FlexParameters p = new FlexParameters("1", 1);
            // 更新辅助属性显示名称值
            CommonFunction.GetAuxPropShowValueUseCache(this.Context, p, strTempTable, "FAuxPropId", "FAIDPROPERTYFIELD_FNAME");
        }

        /// <summary>
        /// 根据成本集的不同，插入工单合计行
        /// </summary>
        /// <param name="sqlobjs">SqlObject集</param>
        /// <param name="strTempTable">临时报表数据存储表名</param>
        protected virtual void ShowProOrderTotal(List<SqlObject> sqlobjs, string strTempTable)
        { }

        /// <summary>
        /// （按物料和成本项目分组）材料出库核算->成本计算单明细表汇算
        /// </summary>
        /// <param name="strTempTable">需要处理的数据临时表名</param>
        protected virtual void SumGist(string strTempTable, string tableName)
        {
            // All three strings stay empty when SumGist is not "1", "2" or "3", and that sends the
            // data through the direct transfer path below.
            string extraField = ""; //根据计算依据增加的汇总字段
            string sumFieldExpress = ""; //根据计算依据增加的汇总表达式
            string sumGroupExpress = ""; //根据计算依据增加的汇总分组
            if (FilterCondition.SumGist == "1")
            {
                // sumGroupExpress orders the sequence, extraField feeds the GROUP BY, and
                // sumFieldExpress is the SELECT form in which the key gets a 'Z' suffix.
                sumGroupExpress = "FPRODUCTID";
                extraField = "FPRODUCTID,FPRODUCTID_FNUMBER,FPRODUCTID_FNAME,FSPECIFICATION";
                sumFieldExpress = "FPRODUCTID || 'Z' as FPRODUCTID,FPRODUCTID_FNUMBER,FPRODUCTID_FNAME,FSPECIFICATION";
            }
            else if (FilterCondition.SumGist == "2")
            {
                sumGroupExpress = "FCOSTCENTERID,FPRODUCTID";
                extraField = "FCOSTCENTERID,FCOSTCENTERNUMBER,FCOSTCENTERNAME,FPRODUCTID,FPRODUCTID_FNUMBER,FPRODUCTID_FNAME,FSPECIFICATION";
                sumFieldExpress = "FCOSTCENTERID || 'Z' as FCOSTCENTERID,FCOSTCENTERNUMBER,FCOSTCENTERNAME,FPRODUCTID,FPRODUCTID_FNUMBER,FPRODUCTID_FNAME,FSPECIFICATION";
            }
            else if (FilterCondition.SumGist == "3")
            {
                sumGroupExpress = "FCOSTCENTERID";
                extraField = "FCOSTCENTERID,FCOSTCENTERNUMBER,FCOSTCENTERNAME";
                sumFieldExpress = "FCOSTCENTERID || 'Z' as FCOSTCENTERID,FCOSTCENTERNUMBER,FCOSTCENTERNAME";
            }
            // 更新数量精度
            this.UpdatePriceDigits();
            UpdateBillStatus(strTempTable);
            // An empty grouping key copies the temp table rows to the report table without
            // aggregation.
            if (sumGroupExpress.IsNullOrEmptyOrWhiteSpace()) 
            {
                // 键为空表示不选按物料和成本项目汇总分组
                TransferDataToRptTable(strTempTable, tableName);
            }
            else
            {
                StringBuilder sb_sql = new StringBuilder();
                // This column list is formatted into KSQL_SEQ further down. The chosen grouping
                // columns sit between the period sequence and the cost item columns.
                sb_sql.AppendFormat("FYearPeriodSeq,{0},FCOSTITEMID_FNUMBER,FExpType,FMaterialId,FEXPENSEITEMFIELD_FNUMBER,FBillNoSeq", sumGroupExpress);
                StringBuilder sb_sql2 = new StringBuilder();
                // This GROUP BY list must name every non-aggregated column that sb_sql3 selects.
                // It groups on the raw FCOSTITEMID_FNUMBER, and FBillNoSeq is grouped as well.
                sb_sql2.AppendFormat("FYearPeriod,FYearPeriodSeq,{0},FCostItemId,FCOSTITEMID_FNUMBER,FCOSTITEMID_FNAME,", extraField);
                sb_sql2.AppendLine("FExpensesItemId,FEXPENSEITEMFIELD_FNUMBER,FEXPENSEITEMFIELD_FNAME,FExpType,FMaterialId,FMATERIALFIELD_FNUMBER,FMATERIALFIELD_FNAME,FBillNoSeq");
                StringBuilder sb_sql3 = new StringBuilder();
                sb_sql3.AppendFormat("FYearPeriod,FYearPeriodSeq,{0}", sumFieldExpress);
                // The cost item number is kept only on rows whose FBillNoSeq is '1'. Every other
                // row shows a single blank, which is valid because FBillNoSeq is part of the
                // group.
                sb_sql3.Append(",FCostItemId,case FBillNoSeq when '1' then FCOSTITEMID_FNUMBER else ' ' end  as FCOSTITEMID_FNUMBER,FCOSTITEMID_FNAME,");
                sb_sql3.AppendLine("FExpensesItemId,FEXPENSEITEMFIELD_FNUMBER,FEXPENSEITEMFIELD_FNAME,FExpType,FMaterialId,FMATERIALFIELD_FNUMBER,FMATERIALFIELD_FNAME,FBillNoSeq");
                StringBuilder sb_sql1 = new StringBuilder();

                // Digit settings and unit names are not summed, so MAX picks one value for each
                // group.
                sb_sql1.AppendFormat(" select max(FQTYDIGITS) as FQTYDIGITS,max(FAMOUNTDIGITS) as FAMOUNTDIGITS,MAX(FBASICUNITFIELD_FNAME) AS FBASICUNITFIELD_FNAME,{0}",sb_sql3.ToString());
                sb_sql1.AppendLine(" ,sum(FPlanQty) as FPlanQty,sum(FBeginQty) as FBeginQty,sum(FBeginAmount) as FBeginAmount,sum(FCurrInputQty) as FCurrInputQty,sum(FCurrInputAmount) as FCurrInputAmount");
                sb_sql1.AppendLine(" ,sum(FAdjCurrInputQty) as FAdjCurrInputQty,sum(FAdjCurrInputAmount) as FAdjCurrInputAmount,sum(FSumCurrInputQty) as FSumCurrInputQty,sum(FSumCurrInputAmount) as FSumCurrInputAmount");
                sb_sql1.AppendLine(" ,sum(FSumInputQty) as FSumInputQty,sum(FSumInputAmount) as FSumInputAmount,sum(FEndQty) as FEndQty,sum(FEndAmount) as FEndAmount,sum(FCompleteQty) as FCompleteQty");
                sb_sql1.AppendLine(" ,sum(FCompleteAmount) as FCompleteAmount,sum(FSumQualifiedInQty) as FSumQualifiedInQty,sum(FSumQualifiedInAmount) as FSumQualifiedInAmount");
                // The grouped unit cost is the total completed amount divided by the total
                // completed quantity, rounded to 10 places. For example, an amount of 150 over a
                // quantity of 4 gives 37.5. A quantity of 0 gives 0 instead of a division error.
                sb_sql1.AppendLine(" ,sum(FSumDysInQty) as FSumDysInQty,sum(FSumDysInAmount) as FSumDysInAmount,sum(FSumWasteInQty) as FSumWasteInQty,sum(FProductUseQty) as FProductUseQty,case when sum(FCompleteQty)=0 then 0 else round(sum(FCompleteAmount)/sum(FCompleteQty),10) end as FProductUseCost ");
                sb_sql1.AppendLine(" ,sum(FSumWasteInAmount) as FSumWasteInAmount,sum(FSumCompleteQty) as FSumCompleteQty,sum(FSumProductUseQty) as FSumProductUseQty,case when sum(FSumCompleteQty)=0 then 0 else round(sum(FSumCompleteAmount)/sum(FSumCompleteQty),10) end as FSumProductUseCost,sum(FSumCompleteAmount) as FSumCompleteAmount");
                sb_sql1.AppendFormat(",{0} ", string.Format(KSQL_SEQ, sb_sql.ToString()));
                // SELECT ... INTO creates tableName from the query result.
                sb_sql1.AppendFormat(" into {0} ", tableName);
                sb_sql1.AppendFormat(" from {0} ", strTempTable);
                string costCenterFilter = CostCenterFilterLast();
                if (!StringUtils.IsEmpty(FilterString))
                {
                    // Rows are chosen by fid through a subquery over the same temp table, so the
                    // user filter and the cost center text apply to whole fid sets.
                    sb_sql1.AppendFormat(" where fid in ( select fid from {0} where {1} {2} )", strTempTable, FilterString,costCenterFilter);
                }
                else
                {
                    // With no user filter, 1=1 keeps the WHERE clause valid when only the cost
                    // center text follows.
                    sb_sql1.AppendFormat(" where fid in ( select fid from {0} where 1=1  {1}   )",strTempTable,costCenterFilter);
                }
                sb_sql1.AppendFormat(" group by {0}", sb_sql2.ToString());
                FINDBUtils.ExecuteWithTime(this.Context, sb_sql1.ToString(), null);
            }
            // Unit costs are updated on both paths, but statements are generated only for SumGist
            // "1", "2" or "3".
            UpdateProductUnitCost(tableName);
        }

        /// <summary>
        /// 更新产品单位成本
        /// </summary>
        protected void UpdateProductUnitCost(string tableName)
        {
            Logger.Info(LogSubSystem.GeneralLedger.ToString(), string.Format("UpdateProductUnitCostByOracle-tempTable:{0}", tableName));
            List<string> sqlArray = new List<string>();
            this.UpdateProductUnitCostSql(sqlArray, tableName);
            // For any other SumGist value the list stays empty and nothing is executed.
            if (sqlArray.Count > 0)
            {
                FINDBUtils.ExecuteBatchWithTime(
                    this.Context, sqlArray, sqlArray.Count);
            }
        }

        /// <summary>
        /// 更新产品单位成本
        /// </summary>
        /// <param name="sqlArray"></param>
        /// <param name="tableName"></param>
        private void UpdateProductUnitCostSql(List<string> sqlArray,string tableName)
        {
            StringBuilder sb_sql = new StringBuilder();
            // Oracle merge statements end with a semicolon, while other database types get no
            // terminator.
            string end = Context.DatabaseType == DatabaseType.Oracle ? ";" : "";
            if (this.FilterCondition.SumGist == "1")
            {
                //更新字段产品单位成本
                sb_sql.AppendFormat("/*dialect*/ merge into {0} t0 using (", tableName);
                // Each t1 row (blank product number) gets its own completed amount divided by the
                // completed quantity of a t2 row (non-blank number) with the same period and
                // product. For example, 300 over 60 gives 5, and a t2 quantity of 0 gives 0.
                sb_sql.AppendFormat(" select (case when t2.FCompleteQty=0 then 0 else round(t1.FCOMPLETEAMOUNT/t2.FCompleteQty,10) end) FPRODUCTUSECOST, ");
                sb_sql.AppendFormat(" (case when t2.FSumCompleteQty=0 then 0 else round(t1.FSumCompleteAmount/t2.FSumCompleteQty,10) end) FSUMPRODUCTUSECOST,");
                sb_sql.AppendFormat(" t1.FIDENTITYID");
                sb_sql.AppendFormat(" from {0} t2 ", tableName);
                sb_sql.AppendFormat(" inner join {0} t1 on  t1.FYearPeriodSeq=t2.FYearPeriodSeq and t1.FProductID=t2.FProductID", tableName);
                sb_sql.AppendFormat(" where t2.FProductID_FNumber <>N' ' ");
                sb_sql.AppendFormat(" and t1.FProductID_FNumber =N' ' ");
                // Target rows are matched through t1's FIDENTITYID, so only rows with a blank
                // product number are updated.
                sb_sql.AppendFormat(" ) t3 on (t0.FIDENTITYID=t3.FIDENTITYID)");
                sb_sql.AppendFormat(" WHEN MATCHED THEN UPDATE SET t0.FPRODUCTUSECOST=t3.FPRODUCTUSECOST,t0.FSUMPRODUCTUSECOST=t3.FSUMPRODUCTUSECOST{0}", end);
                sqlArray.Add(sb_sql.ToString());
                sb_sql.Clear();
                //更新字段产品单位成本产成品占用数量
                sb_sql.AppendFormat("/*dialect*/ merge into {0} t0 using (", tableName);
                // The usage quantity is the ratio of t1's completed quantity to t2's. For example,
                // 30 over 60 gives 0.5, and a t2 quantity of 0 gives 0.
                sb_sql.AppendFormat(" select (case when t2.FCompleteQty=0 then 0 else round(t1.FCOMPLETEQTY/t2.FCompleteQty,10) end) FPRODUCTUSEQTY, ");
                sb_sql.AppendFormat(" (case when t2.FSumCompleteQty=0 then 0 else round(t1.FSumCompleteQTY/t2.FSumCompleteQty,10) end) FSUMPRODUCTUSEQTY,");
                sb_sql.AppendFormat(" t1.FIDENTITYID");
                sb_sql.AppendFormat(" from {0} t2 ", tableName);
                sb_sql.AppendFormat(" inner join {0} t1 on  t1.FYearPeriodSeq=t2.FYearPeriodSeq and t1.FProductID=t2.FProductID", tableName);
                sb_sql.AppendFormat(" where t2.FProductID_FNumber <>N' ' ");
                sb_sql.AppendFormat(" and t1.FProductID_FNumber =N' ' ");
                sb_sql.AppendFormat(" ) t3 on (t0.FIDENTITYID=t3.FIDENTITYID)");
                sb_sql.AppendFormat(" WHEN MATCHED THEN UPDATE SET t0.FPRODUCTUSEQTY=t3.FPRODUCTUSEQTY,t0.FSUMPRODUCTUSEQTY=t3.FSUMPRODUCTUSEQTY{0}", end);
                sqlArray.Add(sb_sql.ToString());
            }
            else if (this.FilterCondition.SumGist == "2")
            {
                //更新字段产品单位成本
                sb_sql.AppendFormat("/*dialect*/ merge into {0} t0 using (",tableName);
                sb_sql.AppendFormat(" select (case when t2.FCompleteQty=0 then 0 else round(t1.FCOMPLETEAMOUNT/t2.FCompleteQty,10) end) FPRODUCTUSECOST, ");
                sb_sql.AppendFormat(" (case when t2.FSumCompleteQty=0 then 0 else round(t1.FSumCompleteAmount/t2.FSumCompleteQty,10) end) FSUMPRODUCTUSECOST,");
                sb_sql.AppendFormat(" t1.FIDENTITYID");
                sb_sql.AppendFormat(" from {0} t2 ", tableName);
                // For the cost center and product grouping, the join also requires the same cost
                // center.
                sb_sql.AppendFormat(" inner join {0} t1 on  t1.FYearPeriodSeq=t2.FYearPeriodSeq and t1.FCOSTCENTERID=t2.FCOSTCENTERID and t1.FProductID=t2.FProductID", tableName);
                sb_sql.AppendFormat(" where t2.FProductID_FNumber <>N' ' ");
                sb_sql.AppendFormat(" and t1.FProductID_FNumber =N' ' ");
                sb_sql.AppendFormat(" ) t3 on (t0.FIDENTITYID=t3.FIDENTITYID)");
                sb_sql.AppendFormat(" WHEN MATCHED THEN UPDATE SET t0.FPRODUCTUSECOST=t3.FPRODUCTUSECOST,t0.FSUMPRODUCTUSECOST=t3.FSUMPRODUCTUSECOST{0}", end);
                sqlArray.Add(sb_sql.ToString());
                sb_sql.Clear();
                //更新字段产品单位成本产成品占用数量
                sb_sql.AppendFormat("/*dialect*/ merge into {0} t0 using (", tableName);
                sb_sql.AppendFormat(" select (case when t2.FCompleteQty=0 then 0 else round(t1.FCOMPLETEQTY/t2.FCompleteQty,10) end) FPRODUCTUSEQTY, ");
                sb_sql.AppendFormat(" (case when t2.FSumCompleteQty=0 then 0 else round(t1.FSumCompleteQTY/t2.FSumCompleteQty,10) end) FSUMPRODUCTUSEQTY,");
                sb_sql.AppendFormat(" t1.FIDENTITYID");
                sb_sql.AppendFormat(" from {0} t2 ", tableName);
                sb_sql.AppendFormat(" inner join {0} t1 on  t1.FYearPeriodSeq=t2.FYearPeriodSeq and t1.FCOSTCENTERID=t2.FCOSTCENTERID and t1.FProductID=t2.FProductID", tableName);
                sb_sql.AppendFormat(" where t2.FProductID_FNumber <>N' ' ");
                sb_sql.AppendFormat(" and t1.FProductID_FNumber =N' ' ");
                sb_sql.AppendFormat(" ) t3 on (t0.FIDENTITYID=t3.FIDENTITYID)");
                sb_sql.AppendFormat(" WHEN MATCHED THEN UPDATE SET t0.FPRODUCTUSEQTY=t3.FPRODUCTUSEQTY,t0.FSUMPRODUCTUSEQTY=t3.FSUMPRODUCTUSEQTY{0}", end);
                sqlArray.Add(sb_sql.ToString());
            }
            else if (this.FilterCondition.SumGist == "3")
            {
                //更新字段产品单位成本
                sb_sql.AppendFormat("/*dialect*/ merge into {0} t0 using (", tableName);
                sb_sql.AppendFormat(" select (case when t2.FCompleteQty=0 then 0 else round(t1.FCOMPLETEAMOUNT/t2.FCompleteQty,10) end) FPRODUCTUSECOST, ");
                sb_sql.AppendFormat(" (case when t2.FSumCompleteQty=0 then 0 else round(t1.FSumCompleteAmount/t2.FSumCompleteQty,10) end) FSUMPRODUCTUSECOST,");
                sb_sql.AppendFormat(" t1.FIDENTITYID");
                sb_sql.AppendFormat(" from {0} t2 ", tableName);
                // For the cost center grouping, the rows are paired by cost center only, and the
                // blank and non-blank test moves to the cost center number.
                sb_sql.AppendFormat(" inner join {0} t1 on  t1.FYearPeriodSeq=t2.FYearPeriodSeq and t1.FCOSTCENTERID=t2.FCOSTCENTERID ", tableName);
                sb_sql.AppendFormat(" where t2.FCOSTCENTERNUMBER <>N' ' ");
                sb_sql.AppendFormat(" and t1.FCOSTCENTERNUMBER =N' ' ");
                sb_sql.AppendFormat(" ) t3 on (t0.FIDENTITYID=t3.FIDENTITYID)");
                sb_sql.AppendFormat(" WHEN MATCHED THEN UPDATE SET t0.FPRODUCTUSECOST=t3.FPRODUCTUSECOST,t0.FSUMPRODUCTUSECOST=t3.FSUMPRODUCTUSECOST{0}",end);
                sqlArray.Add(sb_sql.ToString());
                sb_sql.Clear();
                //更新字段产品单位成本产成品占用数量
                sb_sql.AppendFormat("/*dialect*/ merge into {0} t0 using (", tableName);
                sb_sql.AppendFormat(" select (case when t2.FCompleteQty=0 then 0 else round(t1.FCOMPLETEQTY/t2.FCompleteQty,10) end) FPRODUCTUSEQTY, ");
                sb_sql.AppendFormat(" (case when t2.FSumCompleteQty=0 then 0 else round(t1.FSumCompleteQTY/t2.FSumCompleteQty,10) end) FSUMPRODUCTUSEQTY,");
                sb_sql.AppendFormat(" t1.FIDENTITYID");
                sb_sql.AppendFormat(" from {0} t2 ", tableName);
                // This uses the same cost center pairing as the cost merge above, this time to
                // fill the usage quantity ratios.
                sb_sql.AppendFormat(" inner join {0} t1 on  t1.FYearPeriodSeq=t2.FYearPeriodSeq and t1.FCOSTCENTERID=t2.FCOSTCENTERID ", tableName);
                sb_sql.AppendFormat(" where t2.FCOSTCENTERNUMBER <>N' ' ");
                sb_sql.AppendFormat(" and t1.FCOSTCENTERNUMBER =N' ' ");
                sb_sql.AppendFormat(" ) t3 on (t0.FIDENTITYID=t3.FIDENTITYID)");
                sb_sql.AppendFormat(" WHEN MATCHED THEN UPDATE SET t0.FPRODUCTUSEQTY=t3.FPRODUCTUSEQTY,t0.FSUMPRODUCTUSEQTY=t3.FSUMPRODUCTUSEQTY{0}",end);
                sqlArray.Add(sb_sql.ToString());
            }
           
        }
    }
}
