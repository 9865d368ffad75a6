/*
 * Builds a report that compares each product's per-unit cost over a current period range with its
 * per-unit cost over a comparison period range. BuilderReportSqlAndTempTable reads the filter,
 * creates session temp tables and fills them with UNION ALL queries. In each query the current
 * branch zeroes the comparison columns and the comparison branch zeroes the current ones, so a
 * final GROUP BY puts both sides on one row. Update statements then turn totals into per-unit
 * cost, usage and price, and push rounding gaps onto the largest child row. The result is copied
 * into the report table with master-data names and the difference columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.FIN;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.CB.Common.BusinessEntity;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object.Acctg;
using IxbeNo.FIN.Core.Parameters;
using Kingdee.BOS.App.Core;

namespace IxbeNo.FIN.CB.App.Report
{
    /// <summary>
    /// 产品期间成本对比分析表
    /// </summary>
    [Description("产品期间成本对比分析表")]
    public class ProductPerRealCostDiffRpt : AbstractCBReportService
    {
        /// <summary>
        /// Turns FCURRCOSTAMOUNT and FDIFFCOSTAMOUNT on every temp row, whatever its line type,
        /// from period totals into per-unit cost. Each value is divided by the completed quantity
        /// of the same product key in the work-hour table: FISCURPERIOD 1 for the current side, 0
        /// for the comparison side. A zero quantity gives 0 rather than a division error. Example:
        /// a current total of 1200 with 300 completed gives 4. UpdateRateToTempTable reads these
        /// unit costs later, so this must be queued first.
        /// </summary>
        private void UpdateCostToTempTable(List<string> updateSqls, string strTempTable, string strCurrDiffWorkHour)
        {
            StringBuilder strSql = new StringBuilder();
            // The SET subquery must return one value per temp row. It does, because the work-hour
            // table holds one row per product key and period side, and strJoinByFilterParameter
            // matches the same grouping columns that table was grouped by.
            strSql.AppendFormat(" update {0} as t0 set (FCURRCOSTAMOUNT) =( ", strTempTable);
            strSql.AppendFormat(" select CASE WHEN t1.FCOMPLETEQTY=0 THEN 0 ELSE ");
            strSql.AppendFormat(" round(t0.FCURRCOSTAMOUNT/t1.FCOMPLETEQTY, 10) END" );
            strSql.AppendFormat(" from {0} t1 ", strCurrDiffWorkHour);
            strSql.AppendFormat(" where t1.FPRODUCTID = t0.FPRODUCTID {0} AND T1.FISCURPERIOD={1})", string.Format(strJoinByFilterParameter, "t1.", "t0."), 1);
            // This EXISTS guard repeats the subquery's match, so only rows that have a
            // current-side work-hour row are updated. Rows without one keep their total amount
            // untouched instead of receiving an empty subquery result.
            strSql.AppendFormat(" where exists (select 1 from {0} t1 where t1.FPRODUCTID = t0.FPRODUCTID {1} AND T1.FISCURPERIOD={2})", strCurrDiffWorkHour, string.Format(strJoinByFilterParameter, "t1.", "t0."), 1);
            updateSqls.Add(strSql.ToString());

            // The same division for the comparison side, using the FISCURPERIOD 0 rows. The
            // builder is reused for this statement, so it is cleared first.
            strSql.Clear();
            strSql.AppendFormat(" update {0} as t0 set (FDIFFCOSTAMOUNT) =( ", strTempTable);
            strSql.AppendFormat(" select CASE WHEN t1.FCOMPLETEQTY=0 THEN 0 ELSE ");
            strSql.AppendFormat(" round(t0.FDIFFCOSTAMOUNT/t1.FCOMPLETEQTY, 10) END");
            strSql.AppendFormat(" from {0} t1 ", strCurrDiffWorkHour);
            strSql.AppendFormat(" where t1.FPRODUCTID = t0.FPRODUCTID {0} AND T1.FISCURPERIOD={1})", string.Format(strJoinByFilterParameter, "t1.", "t0."), 0);
            strSql.AppendFormat(" where exists (select 1 from {0} t1 where t1.FPRODUCTID = t0.FPRODUCTID {1} AND T1.FISCURPERIOD={2})", strCurrDiffWorkHour, string.Format(strJoinByFilterParameter, "t1.", "t0."), 0);
            updateSqls.Add(strSql.ToString());

            // The reconciliation statements are queued after both divisions so they work on values
            // already rounded to 10 places. strSql is passed along only as a scratch buffer.
            AdjustToBiggestChild(updateSqls, strTempTable, strSql);
        }

        /// <summary>
        /// 更新耗用/工时
        /// </summary>
        private void UpdateUsedToTempTable(List<string> updateSqls, string strTempTable, string strCurrDiffWorkHour, string strMaterialUsed)
        {
            // Fills FCURRUSEDHOUR and FDIFFUSEDHOUR with usage per finished unit through four
            // MERGE statements. The first two give process rows the completed hours divided by
            // completed quantity. The other two give material-in and material-out rows the
            // consumed material quantity divided by the product's completed quantity. Only rows of
            // line type 10 and SubType are touched, so product and MainType rows keep the usage of
            // 0 set at insert. Example: 600 hours over 300 units gives 2; 45 units of a child
            // material over 300 gives 0.15.
            StringBuilder strSql = new StringBuilder();
            string strCostItemSql = string.Empty;
            string strMaterialUsedJoinCostItem = string.Empty;
            // In cost-item mode the material-used rows are split per cost item. Both the source
            // column list and the ON condition therefore gain FCOSTITEMID, so each temp row is
            // paired with the slice for its own cost item.
            if (FilterCondition.ShowWay == CBCA_RptCostShowType.Product_CostItem_Expense_Material)
            {
                strCostItemSql = " and t0.FCOSTITEMID=T.FCOSTITEMID";
                strMaterialUsedJoinCostItem = " ,matu.FCOSTITEMID";
            }
            // The MERGE source is the work-hour table reduced to one row per product key, with the
            // per-unit hours already computed. Matching rows only receive the value; nothing is
            // inserted.
            strSql.AppendFormat(" MERGE INTO {0} T0 USING ", strTempTable);
            strSql.AppendFormat(" ( ");
            // strInsertByFilterParameter, formatted with "T1.", exposes the selected grouping
            // columns in the source. Without them the ON condition built from
            // strJoinByFilterParameter could not compare them.
            strSql.AppendFormat(" SELECT T1.FPRODUCTID {0},CASE WHEN t1.FCOMPLETEQTY=0 THEN 0 ELSE round(t1.FCOMPLETEHOUR/t1.FCOMPLETEQTY, 10) END FCURRUSEDHOUR ", string.Format(this.strInsertByFilterParameter, "T1."));
            strSql.AppendFormat(" FROM {0} T1 WHERE T1.FISCURPERIOD={1} ", strCurrDiffWorkHour, 1);
            strSql.AppendFormat(" ) T ON ( T.FPRODUCTID = T0.FPRODUCTID {0} ) ", string.Format(this.strJoinByFilterParameter, "T.", "T0."));
            // The WHERE after UPDATE SET limits this matched update to process-type rows. Material
            // rows are left for the material merges below, which overwrite the same column with
            // their own ratio.
            strSql.AppendFormat(" WHEN MATCHED THEN UPDATE SET T0.FCURRUSEDHOUR=T.FCURRUSEDHOUR ");
            strSql.AppendFormat(" WHERE T0.FEXPTYPE='{0}' ", (int)CB_ExpType.ExpTypeProcess);
            // Line type 10 and CostRptLineDataType.SubType are the two detail levels that carry a
            // usage value. Product and MainType rows stay at 0.
            strSql.AppendFormat(" AND T0.FLINEDATATYPE IN ({0},{1}) ", 10, CostRptLineDataType.SubType);
            updateSqls.Add(strSql.ToString());

            strSql.Clear();
            strSql.AppendFormat(" MERGE INTO {0} T0 USING ", strTempTable);
            strSql.AppendFormat(" ( ");
            // Same computation from the FISCURPERIOD 0 rows, written to the comparison usage
            // column.
            strSql.AppendFormat(" SELECT T1.FPRODUCTID {0},CASE WHEN t1.FCOMPLETEQTY=0 THEN 0 ELSE round(t1.FCOMPLETEHOUR/t1.FCOMPLETEQTY, 10) END FDIFFUSEDHOUR ", string.Format(this.strInsertByFilterParameter, "T1."));
            strSql.AppendFormat(" FROM {0} T1 WHERE T1.FISCURPERIOD={1} ", strCurrDiffWorkHour, 0);
            strSql.AppendFormat(" ) T ON ( T.FPRODUCTID = T0.FPRODUCTID {0} ) ", string.Format(this.strJoinByFilterParameter, "T.", "T0."));
            strSql.AppendFormat(" WHEN MATCHED THEN UPDATE SET T0.FDIFFUSEDHOUR=T.FDIFFUSEDHOUR ");
            strSql.AppendFormat(" WHERE T0.FEXPTYPE='{0}' ", (int)CB_ExpType.ExpTypeProcess);
            strSql.AppendFormat(" AND T0.FLINEDATATYPE IN ({0},{1}) ", 10, CostRptLineDataType.SubType);
            updateSqls.Add(strSql.ToString());

            strSql.Clear();
            // Material usage merge, current side. The source joins each product's work-hour row to
            // its material-used rows, so the denominator is the product's completed quantity and
            // the numerator is the consumed quantity of one child material.
            strSql.AppendFormat(" MERGE INTO {0} T0 USING ", strTempTable);
            strSql.AppendFormat(" ( ");
            // strMaterialUsedJoinCostItem is either empty or ",matu.FCOSTITEMID". It sits after
            // FEXPTYPE so that, in cost-item mode, the source exposes the FCOSTITEMID that
            // strCostItemSql compares.
            strSql.AppendFormat(" SELECT T1.FPRODUCTID {0},matu.FMATERIALID,matu.FEXPTYPE {1},", string.Format(this.strInsertByFilterParameter, "T1."), strMaterialUsedJoinCostItem);
            // Example: 45 consumed over 300 completed gives 0.15 per unit. When the product
            // completed nothing in the current range the usage is 0, not a division error.
            strSql.AppendFormat(" CASE WHEN T1.FCOMPLETEQTY=0 THEN 0 ELSE round(matu.FCURRCOMPLETEQTY/T1.FCOMPLETEQTY, 10) END FCURRUSEDHOUR ");
            strSql.AppendFormat(" FROM {0} T1 ", strCurrDiffWorkHour);
            strSql.AppendFormat(" inner join {0} matu ON T1.FPRODUCTID = matu.FPRODUCTID {1}", strMaterialUsed, string.Format(strJoinByFilterParameter, "T1.", "matu."));
            // A material-used row holds both sides' quantities in one row. The side is chosen here
            // by filtering the work-hour rows on FISCURPERIOD and by reading FCURRCOMPLETEQTY,
            // while the comparison merge below reads FDIFFCOMPLETEQTY.
            strSql.AppendFormat(" WHERE T1.FISCURPERIOD={0} ",1);
            // A temp row matches on product key, child material and exp type, plus cost item in
            // cost-item mode. These are the same columns the material-used table was grouped on.
            strSql.AppendFormat(" ) T ON (T.FPRODUCTID = T0.FPRODUCTID {0} and T0.FMATERIALID=T.FMATERIALID AND T0.FEXPTYPE=T.FEXPTYPE {1}) ", string.Format(strJoinByFilterParameter, "T.", "T0."), strCostItemSql);
            strSql.AppendFormat(" WHEN MATCHED THEN UPDATE SET T0.FCURRUSEDHOUR=T.FCURRUSEDHOUR ");
            // Only rows whose exp type is CB_ExpType.ExpTypeIn or ExpTypeOut take a material
            // quantity. Process rows received hours from the first two merges.
            strSql.AppendFormat(" WHERE t0.FEXPTYPE IN ('{0}', '{1}') ", (int)CB_ExpType.ExpTypeIn, (int)CB_ExpType.ExpTypeOut);
            strSql.AppendFormat(" AND t0.FLINEDATATYPE IN ({0},{1}) ", 10, CostRptLineDataType.SubType);
            updateSqls.Add(strSql.ToString());

            // Comparison-side counterpart of the material merge. It divides FDIFFCOMPLETEQTY by
            // the comparison-period completed quantity (FISCURPERIOD 0).
            strSql.Clear();
            strSql.AppendFormat(" MERGE INTO {0} T0 USING ", strTempTable);
            strSql.AppendFormat(" ( ");
            strSql.AppendFormat(" SELECT T1.FPRODUCTID {0},matu.FMATERIALID,matu.FEXPTYPE {1},", string.Format(this.strInsertByFilterParameter, "T1."), strMaterialUsedJoinCostItem);
            strSql.AppendFormat(" CASE WHEN T1.FCOMPLETEQTY=0 THEN 0 ELSE round(matu.FDIFFCOMPLETEQTY/T1.FCOMPLETEQTY, 10) END FDIFFUSEDHOUR ");
            strSql.AppendFormat(" FROM {0} T1 ", strCurrDiffWorkHour);
            strSql.AppendFormat(" inner join {0} matu ON T1.FPRODUCTID = matu.FPRODUCTID {1}", strMaterialUsed, string.Format(strJoinByFilterParameter, "T1.", "matu."));
            strSql.AppendFormat(" WHERE T1.FISCURPERIOD={0} ", 0);
            strSql.AppendFormat(" ) T ON (T.FPRODUCTID = T0.FPRODUCTID {0} and t0.FMATERIALID=t.FMATERIALID AND t0.FEXPTYPE=t.FEXPTYPE {1}) ", string.Format(strJoinByFilterParameter, "T.", "T0."), strCostItemSql);
            strSql.AppendFormat(" WHEN MATCHED THEN UPDATE SET T0.FDIFFUSEDHOUR=T.FDIFFUSEDHOUR ");
            strSql.AppendFormat(" WHERE t0.FEXPTYPE IN ('{0}', '{1}') ", (int)CB_ExpType.ExpTypeIn, (int)CB_ExpType.ExpTypeOut);
            strSql.AppendFormat(" AND t0.FLINEDATATYPE IN ({0},{1}) ", 10, CostRptLineDataType.SubType);
            updateSqls.Add(strSql.ToString());
        }

        /// <summary>
        /// 更新单价 
        /// </summary>
        private void UpdateRateToTempTable(List<string> updateSqls, string strTempTable)
        {
            // Derives the unit price or rate as per-unit cost divided by per-unit usage. It reads
            // the results of both earlier update groups, so it must stay last in the batch.
            // Example: a unit cost of 4 with a usage of 2 gives a price of 2.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat(" UPDATE {0} SET FCURRPRICE= ", strTempTable);
            // The WHERE FCURRUSEDHOUR<>0 filter keeps zero-usage rows at their default price of 0
            // instead of dividing by zero. This covers every product and MainType row.
            strSql.AppendFormat(" round(FCURRCOSTAMOUNT/FCURRUSEDHOUR, 10) ");
            strSql.AppendFormat(" WHERE FCURRUSEDHOUR<>0");
            updateSqls.Add(strSql.ToString());

            strSql.Clear();
            // Same calculation on the comparison columns, with the same guard against a zero
            // usage.
            strSql.AppendFormat(" UPDATE {0} SET FDIFFPRICE= ", strTempTable);
            strSql.AppendFormat(" round(FDIFFCOSTAMOUNT/FDIFFUSEDHOUR, 10) ");
            strSql.AppendFormat(" WHERE FDIFFUSEDHOUR<>0");
            updateSqls.Add(strSql.ToString());
        }

        /// <summary>
        /// Runs on the finished report table after the session scope has ended. Only in
        /// cost-item-and-expense mode with child materials shown, it writes a localized subtotal
        /// caption into the child-material name column of MainType rows, one caption per exp type:
        /// material in, material out and process. Those rows carry FMATERIALID 0, so their name
        /// column would otherwise be blank. In other modes the list stays empty and the batch
        /// receives no statements.
        /// </summary>
        private void UpdateRptTable(string tableName)
        {
            List<string> updateSqls = new List<string>();
            // The mode check matches the one in InsertSumForMaterialToTable. That is the only
            // insert that writes MainType rows with a non-zero FEXPTYPE.
            if (FilterCondition.ShowWay == CBCA_RptCostShowType.Product_CostItem_Expense && FilterCondition.IsShowMaterial)
            {
                updateSqls.Add(string.Format("UPDATE {0} SET FMATERIALFIELD_FNAME=N'{1}' WHERE FEXPTYPE='{2}' AND FLINEDATATYPE={3}",
                    tableName, ResManager.LoadKDString("直接材料费小计", "003215000009725", SubSystemType.FIN), (int)CB_ExpType.ExpTypeIn, CostRptLineDataType.MainType));
                updateSqls.Add(string.Format("UPDATE {0} SET FMATERIALFIELD_FNAME=N'{1}' WHERE FEXPTYPE='{2}' AND FLINEDATATYPE={3}",
                    tableName, ResManager.LoadKDString("间接材料费小计", "003215000009726", SubSystemType.FIN), (int)CB_ExpType.ExpTypeOut, CostRptLineDataType.MainType));
                updateSqls.Add(string.Format("UPDATE {0} SET FMATERIALFIELD_FNAME=N'{1}' WHERE FEXPTYPE='{2}' AND FLINEDATATYPE={3}",
                    tableName, ResManager.LoadKDString("加工费小计", "003215000009727", SubSystemType.FIN), (int)CB_ExpType.ExpTypeProcess, CostRptLineDataType.MainType));
            }
            FINDBUtils.ExecuteBatchWithTime(this.Context, updateSqls, 100);
        }

        /// <summary>
        /// 成本项目表需要根据汇总区数据（费用）进行调整
        /// </summary>
        private void AdjustToBiggestChild(List<string> updateSqls, string strTempTable, StringBuilder sb)
        {
            //仅显示费用时，会存在费用区数据不足的情况
            if (FilterCondition.ShowWay == CBCA_RptCostShowType.Product_Expense)
            {
                // In expense-only display nothing is queued, so unit costs stay exactly as divided
                // and are not reconciled against the product row.
                return;
            }
            // The current and comparison columns are reconciled independently, each by its own
            // MERGE. The column name is passed in as strUpdatedKey.
            AdjustCostItemTypeByPro(updateSqls, strTempTable, sb, "FCURRCOSTAMOUNT");
            AdjustCostItemTypeByPro(updateSqls, strTempTable, sb, "FDIFFCOSTAMOUNT");
        }


        /// <summary>
        /// 调整成本项目数据
        /// </summary>
        private void AdjustCostItemTypeByPro(List<string> updateSqls, string strTempTable, StringBuilder sb, string strUpdatedKey)
        {
            // Pushes the gap between each product row and the sum of its MainType rows onto a
            // single MainType row, so that after per-unit rounding the children again add up to
            // the parent. T1 holds the gap per product key and T2 picks the child with the largest
            // value, using the lowest FIDENTITYID on ties. Example: the product row is 10/3 =
            // 3.3333333333 and two children are each 5/3 rounded to 1.6666666667, summing to
            // 3.3333333334. The gap of -0.0000000001 goes to the lower-identity child, which
            // becomes 1.6666666666.
            sb.Clear();
            sb.AppendFormat(" merge into {0} T0 using ( ", strTempTable);
            // Summing FADJUSTAMOUNT and taking MIN(FIDENTITYID) per product key collapses the join
            // to one target row per product. Without this, tied largest children could each
            // receive the gap.
            sb.AppendFormat("  select SUM(T1.FADJUSTAMOUNT) as FADJUSTAMOUNT,MIN(T2.FIDENTITYID) as FIDENTITYID,T2.FLINEDATATYPE ");
            sb.AppendFormat("  from ( ");
            // The UNION ALL puts the product row value in FUPDATEDAMOUNT and the children's sum in
            // FSUMCOSTAMOUNT. Grouping by product key and subtracting then gives the gap in one
            // pass.
            sb.AppendFormat("     select FPRODUCTID {0},SUM(FUPDATEDAMOUNT)-SUM(FSUMCOSTAMOUNT) AS FADJUSTAMOUNT ", string.Format(this.strInsertByFilterParameter, "TMP."));
            sb.AppendFormat("     from ( ");
            sb.AppendFormat("        select t0.FPRODUCTID {0},{1} AS FUPDATEDAMOUNT,0 AS FSUMCOSTAMOUNT ", string.Format(strInsertByFilterParameter, "t0."), strUpdatedKey);
            sb.AppendFormat("        from {0} t0", strTempTable);
            // Exactly one product row exists per product key, because InsertSumProductToTable
            // groups by that key.
            sb.AppendFormat("        where t0.FLINEDATATYPE={0} ", CostRptLineDataType.ProductType);
            sb.AppendFormat("        union all ");
            sb.AppendFormat("        select t0.FPRODUCTID {0},0 AS FUPDATEDAMOUNT,SUM({1}) AS FSUMCOSTAMOUNT ", string.Format(strInsertByFilterParameter, "t0."), strUpdatedKey);
            sb.AppendFormat("        from {0} t0", strTempTable);
            // The children's values are summed inside the branch so the outer grouping sees one
            // child total per key.
            sb.AppendFormat("        where t0.FLINEDATATYPE={0} ", CostRptLineDataType.MainType);
            sb.AppendFormat("        group by t0.FPRODUCTID {0} ", string.Format(strGroupByFilterParameter, "t0."));
            sb.AppendFormat("     ) TMP ");
            sb.AppendFormat("     group by TMP.FPRODUCTID {0}", string.Format(strGroupByFilterParameter, "TMP."));
            sb.AppendFormat("  ) T1 ");
            sb.AppendFormat("  inner join ( ");
            // T2 joins every MainType row back to the per-key maximum, which yields all rows
            // holding the largest value. MIN then chooses one of them.
            sb.AppendFormat("        select MIN(T11.FIDENTITYID) AS FIDENTITYID, T11.FPRODUCTID {0},T11.FLINEDATATYPE ", string.Format(strInsertByFilterParameter, "T11."));
            sb.AppendFormat("        from {0} T11 ", strTempTable);
            sb.AppendFormat("        inner join ( ");
            // The maximum is taken per product key. A negative gap can therefore land on the
            // largest child, which keeps the largest possible value for the subtraction.
            sb.AppendFormat("              select t0.FPRODUCTID {0},MAX({1}) AS {1} ", string.Format(strInsertByFilterParameter, "t0."), strUpdatedKey);
            sb.AppendFormat("              from {0} t0", strTempTable);
            sb.AppendFormat("              where t0.FLINEDATATYPE={0} ", CostRptLineDataType.MainType);
            sb.AppendFormat("              group by t0.FPRODUCTID {0}", string.Format(strGroupByFilterParameter, "t0."));
            // Matching on the value as well as the key is what restricts the candidates to rows
            // that hold the maximum.
            sb.AppendFormat("        ) T12 on T12.FPRODUCTID=T11.FPRODUCTID {0} and T11.{1}=T12.{1}  ", string.Format(strJoinByFilterParameter, "T12.", "T11."), strUpdatedKey);
            sb.AppendFormat("        where T11.FLINEDATATYPE={0} ", CostRptLineDataType.MainType);
            sb.AppendFormat("        group by T11.FPRODUCTID {0},T11.FLINEDATATYPE ", string.Format(strGroupByFilterParameter, "T11."));
            sb.AppendFormat("   ) T2 on T2.FPRODUCTID=T1.FPRODUCTID {0} ", string.Format(strJoinByFilterParameter, "T2.", "T1."));
            // Products whose children already add up are left out, so the MERGE only writes rows
            // that need a correction. Products with no MainType rows drop out at the inner join to
            // T2.
            sb.AppendFormat(" where T1.FADJUSTAMOUNT<>0 ");
            sb.AppendFormat(" group by T1.FPRODUCTID {0},T2.FLINEDATATYPE", string.Format(strGroupByFilterParameter, "T1."));
            // FIDENTITYID is numbered separately inside each insert statement. The match therefore
            // needs FLINEDATATYPE as well to hit the one MainType row chosen and not a product or
            // SubType row with the same number.
            sb.AppendFormat(" ) T on (T0.FIDENTITYID=T.FIDENTITYID AND T0.FLINEDATATYPE=T.FLINEDATATYPE) ");
            // The gap is added to the current value, so running the statement a second time would
            // find a zero gap and change nothing.
            sb.AppendFormat(" WHEN MATCHED THEN UPDATE SET T0.{0} = T0.{0}+T.FADJUSTAMOUNT ", strUpdatedKey);
            updateSqls.Add(sb.ToString());
        }

        /// <summary>
        /// 子项物料类型需要更成本项目数据进行调整
        /// </summary>
        private void AdjustSubMatTypeByCostItem(List<string> updateSqls, string strTempTable, StringBuilder sb, string strUpdatedKey)
        {
            // Reconciles SubType rows against their MainType parent per product, cost item and exp
            // type, adding the gap to the largest SubType row (lowest FIDENTITYID on ties).
            // Nothing is queued unless child materials are shown.
            if (!FilterCondition.IsShowMaterial)
            {
                return;
            }

            // Uses the correlated UPDATE ... SET (column) = (subquery) form. The subquery returns
            // the row's own value plus the gap.
            sb.Clear();
            sb.AppendFormat(" UPDATE {0} AS t0 SET({1}) = \n", strTempTable, strUpdatedKey);

            sb.AppendFormat(" (SELECT t0.{0}+t1.FADJUSTAMOUNT \n",strUpdatedKey);
            sb.AppendFormat(" FROM ( ");
            // Parent value minus the sum of the children gives the gap, following the same UNION
            // ALL pattern as AdjustCostItemTypeByPro, one level lower.
            sb.AppendFormat(" SELECT FPRODUCTID,FCOSTITEMID,FEXPTYPE,SUM(FUPDATEDAMOUNT)-SUM(FSUMCOSTAMOUNT) AS FADJUSTAMOUNT \n");
            sb.AppendFormat(" FROM ( ");
            sb.AppendFormat(" select FPRODUCTID,FCOSTITEMID,FEXPTYPE,{0} AS FUPDATEDAMOUNT,0 AS FSUMCOSTAMOUNT \n", strUpdatedKey);
            sb.AppendFormat(" from {0} \n", strTempTable);
            sb.AppendFormat(" where FLINEDATATYPE={0} \n", CostRptLineDataType.MainType);
            sb.AppendFormat(" UNION ALL \n");
            sb.AppendFormat(" SELECT FPRODUCTID,FCOSTITEMID,FEXPTYPE,0 AS FUPDATEDAMOUNT,SUM({0}) AS FSUMCOSTAMOUNT \n", strUpdatedKey);
            sb.AppendFormat(" from {0} \n", strTempTable);
            sb.AppendFormat(" where FLINEDATATYPE={0} \n", CostRptLineDataType.SubType);
            sb.AppendFormat(" GROUP BY FPRODUCTID,FCOSTITEMID,FEXPTYPE) TMP \n");
            sb.AppendFormat(" GROUP BY TMP.FPRODUCTID,TMP.FCOSTITEMID,TMP.FEXPTYPE \n");
            sb.AppendFormat(" ) t1 \n");

            sb.AppendFormat(" INNER JOIN ( \n");
            // Among the SubType rows of each product, cost item and exp type, picks the one
            // holding the largest value, using MIN(FIDENTITYID) to break ties.
            sb.AppendFormat(" SELECT MIN(t11.FIDENTITYID) AS FIDENTITYID,t11.FPRODUCTID, \n");
            sb.AppendFormat(" t11.FCOSTITEMID,t11.FEXPTYPE,t11.FLINEDATATYPE \n");
            sb.AppendFormat(" FROM {0} t11 \n", strTempTable);
            sb.AppendFormat(" INNER JOIN ( \n");
            sb.AppendFormat(" SELECT FPRODUCTID,FCOSTITEMID,FEXPTYPE,MAX({0}) AS {0} \n", strUpdatedKey);
            sb.AppendFormat(" from {0} \n", strTempTable);
            sb.AppendFormat(" WHERE FLINEDATATYPE={0} \n", CostRptLineDataType.SubType);
            sb.AppendFormat(" GROUP BY FPRODUCTID,FCOSTITEMID,FEXPTYPE) t12 ON t12.FPRODUCTID=t11.FPRODUCTID \n");
            sb.AppendFormat(" and t11.{0}=t12.{0} \n", strUpdatedKey);
            sb.AppendFormat(" AND t12.FCOSTITEMID=t11.FCOSTITEMID \n");
            sb.AppendFormat(" AND t12.FEXPTYPE=t11.FEXPTYPE \n");
            sb.AppendFormat(" where t11.FLINEDATATYPE={0} \n", CostRptLineDataType.SubType);
            sb.AppendFormat(" group by t11.FPRODUCTID,t11.FCOSTITEMID,t11.FEXPTYPE,t11.FLINEDATATYPE \n");
            sb.AppendFormat(" ) t2 ON t2.FPRODUCTID=t1.FPRODUCTID \n");
            sb.AppendFormat(" AND t2.FCOSTITEMID=t1.FCOSTITEMID \n");
            sb.AppendFormat(" AND t2.FEXPTYPE=t1.FEXPTYPE \n");
            // The subquery is tied to the outer row by identity and line type, and only non-zero
            // gaps produce a value.
            sb.AppendFormat(" where t0.FIDENTITYID=t2.FIDENTITYID  \n");
            sb.AppendFormat(" AND t0.FLINEDATATYPE=t2.FLINEDATATYPE \n");
            sb.AppendFormat(" AND t1.FADJUSTAMOUNT<>0) \n");
            updateSqls.Add(sb.ToString());
        }

        /// <summary>
        /// 费用表需要根据子项物料进行调整
        /// </summary>
        private void AdjustSubExpTypeBySubMat(List<string> updateSqls, string strTempTable, StringBuilder sb, string strUpdatedKey)
        {
            // Applies the same reconciliation one level lower. Line type 10 rows are adjusted
            // against their SubType row per product, cost item and child material, and only
            // materials with an ID above 0 count. Nothing is queued unless child materials are
            // shown.
            if (!FilterCondition.IsShowMaterial)
            {
                return;
            }

            // Builds a correlated UPDATE whose subquery yields the row's value plus the gap for
            // the largest type-10 row.
            sb.Clear();
            sb.AppendFormat(" UPDATE {0} AS t0 SET({1}) = \n", strTempTable, strUpdatedKey);

            sb.AppendFormat(" (SELECT t0.{0}+t1.FADJUSTAMOUNT \n", strUpdatedKey);
            sb.AppendFormat(" FROM ( ");
            sb.AppendFormat(" SELECT FPRODUCTID,FCOSTITEMID,FMATERIALID,SUM(FUPDATEDAMOUNT)-SUM(FSUMCOSTAMOUNT) AS FADJUSTAMOUNT \n");
            sb.AppendFormat(" FROM ( ");
            sb.AppendFormat(" select FPRODUCTID,FCOSTITEMID,FMATERIALID,{0} AS FUPDATEDAMOUNT,0 AS FSUMCOSTAMOUNT \n", strUpdatedKey);
            sb.AppendFormat(" from {0} \n", strTempTable);
            // The SubType value is the target total for the type-10 rows that share its product,
            // cost item and material.
            sb.AppendFormat(" where FLINEDATATYPE={0} AND FMATERIALID>0 \n", CostRptLineDataType.SubType);
            sb.AppendFormat(" UNION ALL \n");
            sb.AppendFormat(" SELECT FPRODUCTID,FCOSTITEMID,FMATERIALID,0 AS FUPDATEDAMOUNT,SUM({0}) AS FSUMCOSTAMOUNT \n", strUpdatedKey);
            sb.AppendFormat(" from {0} \n", strTempTable);
            sb.AppendFormat(" where FLINEDATATYPE={0} AND FMATERIALID>0 \n", 10);
            sb.AppendFormat(" GROUP BY FPRODUCTID,FCOSTITEMID,FMATERIALID) TMP \n");
            sb.AppendFormat(" GROUP BY TMP.FPRODUCTID,TMP.FCOSTITEMID,TMP.FMATERIALID \n");
            sb.AppendFormat(" ) t1 \n");

            sb.AppendFormat(" INNER JOIN ( \n");
            // Picks the largest type-10 row per product, cost item and material, using the lowest
            // FIDENTITYID on ties.
            sb.AppendFormat(" SELECT MIN(t11.FIDENTITYID) AS FIDENTITYID,t11.FPRODUCTID,t11.FCOSTITEMID,t11.FMATERIALID,t11.FLINEDATATYPE \n");
            sb.AppendFormat(" FROM {0} t11 \n", strTempTable);
            sb.AppendFormat(" INNER JOIN ( \n");
            sb.AppendFormat(" SELECT FPRODUCTID,FCOSTITEMID,FMATERIALID,MAX({0}) AS {0} \n", strUpdatedKey);
            sb.AppendFormat(" from {0} \n", strTempTable);
            sb.AppendFormat(" WHERE FLINEDATATYPE={0} \n", 10);
            sb.AppendFormat(" GROUP BY FPRODUCTID,FCOSTITEMID,FMATERIALID) t12 ON t12.FPRODUCTID=t11.FPRODUCTID \n");
            sb.AppendFormat(" and t11.{0}=t12.{0} \n", strUpdatedKey);
            sb.AppendFormat(" AND t12.FCOSTITEMID=t11.FCOSTITEMID \n");
            sb.AppendFormat(" AND t12.FMATERIALID=t11.FMATERIALID \n");
            sb.AppendFormat(" where t11.FLINEDATATYPE={0} \n", 10);
            sb.AppendFormat(" group by t11.FPRODUCTID,t11.FCOSTITEMID,t11.FMATERIALID,t11.FLINEDATATYPE \n");
            sb.AppendFormat(" ) t2 ON t2.FPRODUCTID=t1.FPRODUCTID \n");
            sb.AppendFormat(" AND t2.FCOSTITEMID=t1.FCOSTITEMID \n");
            sb.AppendFormat(" AND t2.FMATERIALID=t1.FMATERIALID \n");
            sb.AppendFormat(" where t0.FIDENTITYID=t2.FIDENTITYID  \n");
            sb.AppendFormat(" AND t0.FLINEDATATYPE=t2.FLINEDATATYPE \n");
            sb.AppendFormat(" AND t1.FADJUSTAMOUNT<>0) \n");
            updateSqls.Add(sb.ToString());
        }

        #region Override
        /// <summary>
        /// 报表过滤条件
        /// </summary>
        protected ProPerRealCostDiffFilterCon FilterCondition { get; set; }

        /// <summary>
        /// 单位成本的小数位
        /// </summary>
        protected int PriceDigits { get; set; }

        /// <summary>
        /// Composite-format fragment with a {0} alias placeholder that lists the grouping columns
        /// the user displays (FBOMID, FLOT, FMTONO, FAUXPROPID). It is empty when none are shown.
        /// It is always passed through string.Format before use; for example, with only BOM shown
        /// and "T1.", it becomes ",T1.FBOMID".
        /// </summary>
        protected string strInsertByFilterParameter = string.Empty;

        /// <summary>
        /// Like the insert fragment, but it always yields all four dimension columns. Displayed
        /// ones appear plain and the rest as Max(...) aggregates, so every SELECT that feeds
        /// GetInsertSql keeps the same column count and order.
        /// </summary>
        protected string strSelectByFilterParameter = string.Empty;

        /// <summary>
        /// GROUP BY fragment with a {0} alias placeholder, covering only the displayed dimension
        /// columns. The aggregated columns of the select fragment need no grouping.
        /// </summary>
        protected string strGroupByFilterParameter = string.Empty;

        /// <summary>
        /// Join fragment with {0} and {1} alias placeholders that yields conditions like " and
        /// T.FBOMID=T0.FBOMID". Rows from different temp tables then match on the full product key,
        /// not on FPRODUCTID alone.
        /// </summary>
        protected string strJoinByFilterParameter = string.Empty;

        /// <summary>
        /// Name of the integer temp table that holds product dimension IDs to exclude, built by
        /// getBackOrderInfoId. The filter strings read it through its FMATERIALID column. It is
        /// released at the end of the build.
        /// </summary>
        public string backOrderInfoTempTable { get; set; }
        /// <summary>
        /// 产品ID区间
        /// </summary>
        public string strProductRangeTable { get; set; }
        /// <summary>
        /// 账簿启用分表功能，且开启此功能后才设置为true
        /// </summary>
        public bool EnableSplitTable { get; set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        public ProductPerRealCostDiffRpt()
        {
            // Ensures FilterCondition is never null before the first build.
            // BuilderReportSqlAndTempTable replaces it with a fresh instance on every run.
            FilterCondition = new ProPerRealCostDiffFilterCon();
        }

        /// <summary>
        /// Entry point for building the report data, and the order of steps matters.
        /// EnableSplitTable is set before ConvertCustomFilterToCondition because that method reads
        /// it. GroupByFilterParameter runs before any SQL is built. The back-order table is created
        /// before the product range table because the range insert excludes its IDs. Inserts
        /// precede updates. When the condition is invalid, only the empty main temp table is
        /// copied, which yields an empty report.
        /// </summary>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            base.BuilderReportSqlAndTempTable(filter, tableName);
            // Decides whether every query reads from per-range physical tables or from the V_CB_*
            // views.
            EnableSplitTable = CostTableUtil.EnableSplitTable(this.Context);
            //自定义过滤条件
            DynamicObject customFilter = filter.FilterParameter.CustomFilter;
            // A negative value is treated as "not supplied". The digit count then falls back to
            // the decimal setting of the currency tied to the chosen accounting policy.
            this.PriceDigits = filter.ParameterData.GetValue<int>("FPRICEDIGITS");
            this.backOrderInfoTempTable = string.Empty;
            this.strProductRangeTable = string.Empty;
            if (this.PriceDigits < 0) //参数错误
            {
                int iPriceDigits = 0;
                long currencyId = CommonFunction.GetCurrencyIDByAcctPolicy(this.Context, customFilter.GetValue<long>("ACCTPOLICYID_Id"));
                CommonFunction.GetCurrencyDecimal(this.Context, currencyId, out iPriceDigits);
                this.PriceDigits = iPriceDigits;
            }
            // A new condition object per build means bounds that are set only when a material,
            // cost item or expense is chosen cannot carry over from an earlier run.
            this.FilterCondition = new ProPerRealCostDiffFilterCon();
            // The flag is reset and then UpdatePriceDigits may set it. In this class it becomes
            // true, which makes TurnDataInToRptTable write this.PriceDigits as FPRICEDIGITS on
            // every row instead of each row's currency digits.
            IsDevelopByCustomer = false;
            UpdatePriceDigits();
            // Must follow the flag handling and precede GroupByFilterParameter and IsValid, since
            // both the SQL builders and the validity check read the condition filled here.
            ConvertCustomFilterToCondition(filter, this.FilterCondition);
            // Fills the four grouping fragments from the columns the report displays. Every later
            // SQL builder formats these fragments.
            this.GroupByFilterParameter(filter);
            List<string> tempTables = new List<string>();
            //分区会话开始
            using (new SessionScope())
            {
                // The main temp table is created even when the filter is invalid, so
                // TurnDataInToRptTable always has a source table.
                string tempTable = DBUtils.CreateSessionTemplateTable(this.Context,
                    "TM_CB_PROORDERINFO", CreateBillTempTable());
                tempTables.Add(tempTable);
                // The helper tables and all queries are skipped for an invalid condition.
                // backOrderInfoTempTable and strProductRangeTable then keep the empty strings set
                // above.
                if (this.FilterCondition.IsValid())
                {
                    // Holds completed hours and quantity per product key, with both period sides
                    // as separate rows.
                    string strCurrDiffWorkHour = DBUtils.CreateSessionTemplateTable(this.Context,
                        "TM_CB_CURRDIFFWORKHOUR", CreateCurrDiffWorkHour());
                    string strMaterialUsed = DBUtils.CreateSessionTemplateTable(this.Context,
                        "TM_CB_MATERIALUSED", CreateMaterialUsed());
                    //产生需要过滤的产品
                    backOrderInfoTempTable = getBackOrderInfoId(this.Context);
                    // Creates and fills the product list that GetCurrFilterString and
                    // GetDiffFilterString inner-join, limiting every data query to these products.
                    GetProductRangeByFilter();
                    this.InsertDataToTempTable(tempTable, strCurrDiffWorkHour, strMaterialUsed);
                    // Statistics are gathered on the freshly filled tables before the update
                    // statements join them to each other.
                    CommonFunction.GetAnalyzeTableStat(this.Context, tempTable);
                    CommonFunction.GetAnalyzeTableStat(this.Context, strCurrDiffWorkHour);
                    CommonFunction.GetAnalyzeTableStat(this.Context, strMaterialUsed);
                    // Division, usage and price updates need the completed rows from all three
                    // tables, so they run only after the inserts.
                    this.UpdateDataToTempTable(tempTable, strCurrDiffWorkHour, strMaterialUsed);
                    CommonFunction.GetAnalyzeTableStat(this.Context, tempTable);
                    // The helper tables join the truncate list only when they were created, so
                    // DeleteLocalTempData never gets a name that does not exist.
                    tempTables.Add(strCurrDiffWorkHour);
                    tempTables.Add(strMaterialUsed);
                }
                // The copy runs even for an invalid filter and then produces a report table with
                // no rows.
                this.TurnDataInToRptTable(tempTable, tableName);
                this.DeleteLocalTempData(tempTables);
                // The back-order table and the product range table are not session template
                // tables, so they are released explicitly here.
                ComFuncFINOthers.ClearUdtIntTempTable(this.Context, backOrderInfoTempTable);
                //清空产品过滤临时表
                CommonFunction.DropTempTable(this.Context, strProductRangeTable);
            }
            // Caption updates run on the report table after the temp tables are cleared.
            this.UpdateRptTable(tableName);
        }

        /// <summary>
        /// 取出所有需要过滤的订单
        /// </summary>
        private string getBackOrderInfoId(Context ctx)
        {
            // Collects product dimension IDs to exclude and returns the name of an integer temp
            // table holding them. The list is seeded with 0, so it is never empty even when
            // nothing is excluded.
            List<long> notIDs = new List<long>();
            // With the removal option off, the table holds only this 0.
            notIDs.Add(0);
            // When the option is set, the query looks for orders in either period range whose
            // product appears among the materials consumed on the same order.
            if (FilterCondition.removeBackOrder)
            {
                
                List<SqlParam> ls = new List<SqlParam>();
                ls.Add(new SqlParam("@FDIMEID", DbType.Int64, FilterCondition.DimeId));
                // Year*100+Period gives a sortable period key; for example, 2023 period 5 becomes
                // 202305.
                int yearPriod = FilterCondition.Year * 100 + FilterCondition.Period;
                int diffYearPriod = FilterCondition.DiffYear * 100 + FilterCondition.DiffPeriod;
                // The earlier start and the later end of the two ranges are used so one query
                // covers both. Example: a current range of 202301–202303 and a comparison range of
                // 202201–202203 give 202201 through 202303.
                ls.Add(new SqlParam("@FSTARTACCTGID", DbType.Int64, yearPriod < diffYearPriod ? yearPriod : diffYearPriod));
                int yearEndPriod = FilterCondition.EndYear * 100 + FilterCondition.EndPeriod;
                int diffYearEndPriod = FilterCondition.DiffEndYear * 100 + FilterCondition.DiffEndPeriod;
                ls.Add(new SqlParam("@FENDACCTGID", DbType.Int64, yearEndPriod > diffYearEndPriod ? yearEndPriod : diffYearEndPriod));
                // The product number parameters are added only when a bound is set, matching
                // GetBackOrderFilterString, which adds the placeholders under the same checks.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.StartProductNumber))
                {
                    ls.Add(new SqlParam("@FStartProductNumber", DbType.String, FilterCondition.StartProductNumber));
                }
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.EndProductNumber))
                {
                    ls.Add(new SqlParam("@FEndProductNumber", DbType.String, FilterCondition.EndProductNumber));
                }
                string strPriodOrderInfoTable = "V_CB_PROORDERINFO";
                string costMatterialTable = "V_CB_COSTMATTERIAL";
                // In split-table mode, one physical table is resolved for the covering range. The
                // earliest start (year, period) and the latest end are passed in that order.
                if (EnableSplitTable)
                {
                    int endYear = yearPriod < diffYearPriod ? FilterCondition.Year : FilterCondition.DiffYear;
                    int endPeriod = yearPriod < diffYearPriod ? FilterCondition.Period : FilterCondition.DiffPeriod;
                    int startYear = yearEndPriod > diffYearEndPriod ? FilterCondition.EndYear : FilterCondition.DiffEndYear;
                    int startPeriod = yearEndPriod > diffYearEndPriod ? FilterCondition.EndPeriod : FilterCondition.DiffEndPeriod;
                    // The order info and cost material tables are resolved with the same range
                    // arguments, so both read the same set of periods.
                    strPriodOrderInfoTable = CostTableUtil.GetOnlyTargetTable(Context,
                        "T_CB_PROORDERINFO", base.AcctgSystemId, base.AcctgOrgId, base.AcctPolicyId, endYear, endPeriod, startYear, startPeriod);
                    costMatterialTable = CostTableUtil.GetOnlyTargetTable(Context,
                        "T_CB_CostMatterial", base.AcctgSystemId, base.AcctgOrgId, base.AcctPolicyId, endYear, endPeriod, startYear, startPeriod);
                }
                // Joins order dimension, order info, cost material and accounting period rows, so
                // each order is checked within its own accounting period.
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("    ");
                sb.AppendFormat("  select  productDime.FPRODUCTDIMEID  ");
                sb.AppendFormat("  from T_CB_PROORDERDIME productDime  ");
                // strPriodOrderInfoTable is either the V_CB_PROORDERINFO view or the split table
                // resolved above.
                sb.AppendFormat("  inner join {0} product on productDime.FPRODUCTDIMEID=product.FPRODUCTDIMEID  ", strPriodOrderInfoTable);
                sb.AppendFormat("  inner join {0}  costmat on costmat.FID=product.FID ", costMatterialTable);
                sb.AppendFormat("  inner join  T_HS_OUTACCTG  acctg on acctg.FID=product.FACCTGID ");

                // Adds the material join, the base WHERE clause and the optional product number
                // bounds. The string contains no braces, so passing it as a format string leaves
                // it unchanged.
                sb.AppendFormat(GetBackOrderFilterString());
                // Keeps only orders whose own product is also listed as a consumed material on
                // that order.
                sb.AppendFormat("   and  productDime.FPRODUCTID=costmat.FMATERIALID ");
                // An order can list its product in several material rows. Grouping returns each
                // dimension ID once.
                sb.AppendFormat("  group by productDime.FPRODUCTDIMEID ");

                // Any rows returned are added after the seeded 0. A null or empty result leaves
                // the list as only 0.
                DynamicObjectCollection notIDsdata = DBUtils.ExecuteDynamicObject(ctx, sb.ToString(), null, null, CommandType.Text, ls.ToArray());
                if (notIDsdata != null && notIDsdata.Count > 0)
                {
                    foreach (DynamicObject d1 in notIDsdata)
                    {
                        notIDs.Add(Convert.ToInt64(d1["FPRODUCTDIMEID"]));
                    }
                }
            }
            string backOrderInfoTempTable = string.Empty;
            // The returned name is stored in backOrderInfoTempTable by the caller and read by both
            // filter strings.
            backOrderInfoTempTable = ComFuncFINOthers.GetUdtIntTempTable(this.Context, notIDs);
            return backOrderInfoTempTable;
        }

        /// <summary>
        /// 获取当期和去前期的产品范围
        /// </summary>
        private void GetProductRangeByFilter()
        {
            // Creates a plain temp table of product IDs and fills it with the distinct products
            // that have orders in the range covering both periods. It applies the product number
            // bounds and excludes back-order dimensions. Every data query inner-joins this table,
            // and it is dropped at the end of the build.
            strProductRangeTable = AppServiceContext.DBService.CreateTemporaryTableName(this.Context, 1)[0];
            // The table has a single non-null integer column, FPRODUCTID.
            DBUtils.Execute(this.Context, string.Format("CREATE TABLE {0}{1}", strProductRangeTable, "(FPRODUCTID   INT     NOT NULL    DEFAULT 0)"));

            // The parameters cover the union of the two ranges, computed the same way as in
            // getBackOrderInfoId.
            List<SqlParam> paramSql = new List<SqlParam>();
            paramSql.Add(new SqlParam("@FDIMEID", DbType.Int64, FilterCondition.DimeId));
            // Example: current 2023/1–2023/3 and comparison 2022/4–2022/6 give @FSTARTACCTGID
            // 202204 and @FENDACCTGID 202303.
            int yearPriod = FilterCondition.Year * 100 + FilterCondition.Period;
            int diffYearPriod = FilterCondition.DiffYear * 100 + FilterCondition.DiffPeriod;
            paramSql.Add(new SqlParam("@FSTARTACCTGID", DbType.Int64, yearPriod < diffYearPriod ? yearPriod : diffYearPriod));
            int yearEndPriod = FilterCondition.EndYear * 100 + FilterCondition.EndPeriod;
            int diffYearEndPriod = FilterCondition.DiffEndYear * 100 + FilterCondition.DiffEndPeriod;
            paramSql.Add(new SqlParam("@FENDACCTGID", DbType.Int64, yearEndPriod > diffYearEndPriod ? yearEndPriod : diffYearEndPriod));
            // Split-table resolution uses the same earliest-start and latest-end arguments as the
            // back-order query.
            string strPriodOrderInfoTable = "V_CB_PROORDERINFO";
            if (EnableSplitTable)
            {
                int endYear = yearPriod < diffYearPriod ? FilterCondition.Year : FilterCondition.DiffYear;
                int endPeriod = yearPriod < diffYearPriod ? FilterCondition.Period : FilterCondition.DiffPeriod;
                int startYear = yearEndPriod > diffYearEndPriod ? FilterCondition.EndYear : FilterCondition.DiffEndYear;
                int startPeriod = yearEndPriod > diffYearEndPriod ? FilterCondition.EndPeriod : FilterCondition.DiffEndPeriod;
                strPriodOrderInfoTable = CostTableUtil.GetOnlyTargetTable(Context,
                    "T_CB_PROORDERINFO", base.AcctgSystemId, base.AcctgOrgId, base.AcctPolicyId, endYear, endPeriod, startYear, startPeriod);
            }
            StringBuilder insertSql = new StringBuilder();
            insertSql.AppendFormat(" insert into {0}", strProductRangeTable);
            // DISTINCT stores each product once, however many orders or periods it has. This keeps
            // the later inner joins from multiplying rows.
            insertSql.AppendFormat(" select distinct productDime.FPRODUCTID as FPRODUCTID");
            insertSql.AppendFormat(" from {0} productDime", "T_CB_PROORDERDIME");
            insertSql.AppendFormat(" inner join {0} product on productDime.FPRODUCTDIMEID=product.FPRODUCTDIMEID", strPriodOrderInfoTable);
            insertSql.AppendFormat(" inner join {0} acctg on acctg.FID=product.FACCTGID", "T_HS_OUTACCTG");
            insertSql.AppendFormat(" inner join {0} mat ON mat.FMATERIALID = productDime.FPRODUCTID", "t_bd_Material");
            // Uses the same FENDINITKEY and dimension conditions as GetCurrFilterString, so the
            // range never holds products the data queries would reject on those grounds.
            insertSql.AppendFormat(" where product.FENDINITKEY='1' and acctg.FDIMENSIONID=@FDIMEID");
            // Both sides of the range compare the combined key acctg.FYEAR*100+acctg.FPERIOD with
            // the YYYYPP parameters.
            insertSql.AppendFormat(" and acctg.FYEAR*100+acctg.FPERIOD >=@FSTARTACCTGID and acctg.FYEAR*100+acctg.FPERIOD<=@FENDACCTGID");
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.StartProductNumber))
            {
                // The placeholder and the parameter are added together, so the parameter list
                // always matches the SQL text.
                insertSql.AppendFormat(" and mat.FNUMBER>=@FStartProductNumber");
                paramSql.Add(new SqlParam("@FStartProductNumber", DbType.String, FilterCondition.StartProductNumber));
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.EndProductNumber))
            {
                insertSql.AppendFormat(" and mat.FNUMBER<=@FEndProductNumber");
                paramSql.Add(new SqlParam("@FEndProductNumber", DbType.String, FilterCondition.EndProductNumber));
            }
            // The exclusion is skipped only when no back-order table name exists. When the table
            // holds just the seeded 0, the condition removes nothing real.
            if (!StringUtils.IsEmpty(backOrderInfoTempTable))
            {
                insertSql.AppendFormat(" and productDime.FProductDimeId not in (select FMATERIALID from {0}) ", backOrderInfoTempTable);
            }
            // Executes the fill with the same parameter list that was built alongside the SQL
            // text.
            DBUtils.Execute(this.Context, insertSql.ToString(), paramSql);
            // Statistics are gathered before the inserts join this table.
            CommonFunction.GetAnalyzeTableStat(this.Context, strProductRangeTable);
        }

        /// <summary>
        /// Returns an empty title set when the condition is invalid, so no lookup objects are read.
        /// Otherwise it shows the accounting system, organization, policy and currency names, plus
        /// both period ranges formatted with the same localized template.
        /// </summary>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            ReportTitles reportTitle = new ReportTitles();
            // Checks the FilterCondition built by the last BuilderReportSqlAndTempTable run.
            if (!this.FilterCondition.IsValid())
            {
                return reportTitle;
            }
            // Titles are read from the custom filter's lookup objects, not from the condition,
            // which stores only IDs and numbers.
            DynamicObject customFilter = filter.FilterParameter.CustomFilter;
            //账簿体系
            reportTitle.AddTitle("FACCTGSYSTEMNAME", customFilter.GetValue<DynamicObject>("ACCTGSYSTEMID")["Name"].ToString());

            //财经组织
            reportTitle.AddTitle("FACCTGORGNAME", customFilter.GetValue<DynamicObject>("ACCTGORGID")["Name"].ToString());

            //会计政策
            reportTitle.AddTitle("FACCTPOLICYNAME", customFilter.GetValue<DynamicObject>("ACCTPOLICYID")["Name"].ToString());

            //币别
            reportTitle.AddTitle("FCurrencyNAME", customFilter.GetValue<DynamicObject>("CurrencyID")["Name"].ToString());

            //期间
            reportTitle.AddTitle("FPERIOD", string.Format(ResManager.LoadKDString("{0}年{1}期-{2}年{3}期", "003215000009708", SubSystemType.FIN),
                this.FilterCondition.Year, this.FilterCondition.Period, this.FilterCondition.EndYear, this.FilterCondition.EndPeriod));

            //对比期间
            reportTitle.AddTitle("FDIFFPERIOD", string.Format(ResManager.LoadKDString("{0}年{1}期-{2}年{3}期", "003215000009708", SubSystemType.FIN),
                this.FilterCondition.DiffYear, this.FilterCondition.DiffPeriod, this.FilterCondition.DiffEndYear, this.FilterCondition.DiffEndPeriod));
            return reportTitle;
        }

        /// <summary>
        /// 获取报表列头
        /// </summary>
        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            // Product columns come first, then cost item, child material and expense columns
            // depending on the display mode. Grouped current, comparison, difference and
            // completion blocks follow. Each field key must match a column that
            // TurnDataInToRptTable writes into the report table.
            ReportHeader tempHead = new ReportHeader();

            //产品编码
            tempHead.AddChild("FPRODUCTID_FNUMBER", new LocaleValue(ResManager.LoadKDString("产品编码", "003215000008944", SubSystemType.FIN), LCID));

            //产品名称
            tempHead.AddChild("FPRODUCTID_FNAME", new LocaleValue(ResManager.LoadKDString("产品名称", "003215000008947", SubSystemType.FIN), LCID));

            //规格型号
            tempHead.AddChild("FSPECIFICATION", new LocaleValue(ResManager.LoadKDString("规格型号", "003215000008950", SubSystemType.FIN), LCID));

            //基本单位
            tempHead.AddChild("FBASICUNITFIELD_FNAME", new LocaleValue(ResManager.LoadKDString("基本单位", "003215000009073", SubSystemType.FIN), LCID));

            //BOM版本
            tempHead.AddChild("FBOMNUMBERFIELD_FNUMBER", new LocaleValue(ResManager.LoadKDString("BOM版本", "003215000010497", SubSystemType.FIN), LCID));

            //批号
            tempHead.AddChild("FBATCHFIELD_FNAME", new LocaleValue(ResManager.LoadKDString("批号", "003215000009061", SubSystemType.FIN), LCID));

            //计划跟踪号
            tempHead.AddChild("FMTONO", new LocaleValue(ResManager.LoadKDString("计划跟踪号", "003215000010899", SubSystemType.FIN), LCID));

            //辅助属性
            tempHead.AddChild("FAIDPROPERTYFIELD_FNAME", new LocaleValue(ResManager.LoadKDString("辅助属性", "003215000008992", SubSystemType.FIN), LCID));

            //显示方式
            if (this.FilterCondition.ShowWay != CBCA_RptCostShowType.Product_Expense)
            {
                // Cost item columns appear only in the cost-item-expense-material mode, the only
                // mode whose inserts set FCOSTITEMID on rows.
                if (this.FilterCondition.ShowWay == CBCA_RptCostShowType.Product_CostItem_Expense_Material)
                {
                    //成本项目编码
                    tempHead.AddChild("FCOSTITEMID_FNUMBER", new LocaleValue(ResManager.LoadKDString("成本项目编码", "003215000010893", SubSystemType.FIN), LCID));
                    //成本项目名称
                    tempHead.AddChild("FCOSTITEMID_FNAME", new LocaleValue(ResManager.LoadKDString("成本项目名称", "003215000010894", SubSystemType.FIN), LCID));
                }
                // The child-material columns appear whenever materials are requested, in any mode
                // other than expense-only.
                if (this.FilterCondition.IsShowMaterial)
                {
                    //子项物料编码
                    tempHead.AddChild("FMATERIALFIELD_FNUMBER", new LocaleValue(ResManager.LoadKDString("子项物料编码", "003215000009712", SubSystemType.FIN), LCID));
                    //子项物料名称
                    tempHead.AddChild("FMATERIALFIELD_FNAME", new LocaleValue(ResManager.LoadKDString("子项物料名称", "003215000009713", SubSystemType.FIN), LCID));
                }
                //费用
                if (this.FilterCondition.IsShowDetailByExpense || this.FilterCondition.ShowWay == CBCA_RptCostShowType.Product_CostItem_Expense)
                {
                    //费用项目编码
                    tempHead.AddChild("FEXPENSEITEMFIELD_FNUMBER", new LocaleValue(ResManager.LoadKDString("费用项目编码", "003215000009082", SubSystemType.FIN), LCID));
                    //费用项目名称
                    tempHead.AddChild("FEXPENSEITEMFIELD_FNAME", new LocaleValue(ResManager.LoadKDString("费用项目名称", "003215000009085", SubSystemType.FIN), LCID));
                }
            }

            //本期
            ListHeader currheader = tempHead.AddChild();
            // The current block shows unit usage, unit price and unit cost. Their product equals
            // unit cost on rows where usage is non-zero.
            currheader.Caption = new LocaleValue(ResManager.LoadKDString("本期", "003215000011620", SubSystemType.FIN));
            currheader.AddChild("FCURRUSEDHOUR", new LocaleValue(ResManager.LoadKDString("单位耗用量/工时", "003215000011621", SubSystemType.FIN)), SqlStorageType.SqlDecimal, true);
            currheader.AddChild("FCURRPRICE", new LocaleValue(ResManager.LoadKDString("单价/费率", "003215000011622", SubSystemType.FIN)), SqlStorageType.SqlDecimal, true);
            currheader.AddChild("FCURRCOSTAMOUNT", new LocaleValue(ResManager.LoadKDString("本期单位成本", "003215000015638", SubSystemType.FIN)), SqlStorageType.SqlDecimal, true);

            //对比期间
            ListHeader diffheader = tempHead.AddChild();
            diffheader.Caption = new LocaleValue(ResManager.LoadKDString("对比期间", "003215000011624", SubSystemType.FIN));
            diffheader.AddChild("FDIFFUSEDHOUR", new LocaleValue(ResManager.LoadKDString("单位耗用量/工时", "003215000011621", SubSystemType.FIN)), SqlStorageType.SqlDecimal, true);
            diffheader.AddChild("FDIFFPRICE", new LocaleValue(ResManager.LoadKDString("单价/费率", "003215000011622", SubSystemType.FIN)), SqlStorageType.SqlDecimal, true);
            diffheader.AddChild("FDIFFCOSTAMOUNT", new LocaleValue(ResManager.LoadKDString("对比成本", "003215000011625", SubSystemType.FIN)), SqlStorageType.SqlDecimal, true);

            //差异
            ListHeader diferrheader = tempHead.AddChild();
            diferrheader.Caption = new LocaleValue(ResManager.LoadKDString("差异", "003215000011626", SubSystemType.FIN));
            // Quantity difference plus price difference equals the total difference when unit cost
            // equals usage times price. See the worked example in TurnDataInToRptTable.
            diferrheader.AddChild("FQUANTITYDIFF", new LocaleValue(ResManager.LoadKDString("量差", "003215000011627", SubSystemType.FIN)), SqlStorageType.SqlDecimal, true);
            diferrheader.AddChild("FPRICEDIFF", new LocaleValue(ResManager.LoadKDString("价差", "003215000011628", SubSystemType.FIN)), SqlStorageType.SqlDecimal, true);
            diferrheader.AddChild("FTOTALDIFFAMOUNT", new LocaleValue(ResManager.LoadKDString("总差异", "003215000011629", SubSystemType.FIN)), SqlStorageType.SqlDecimal, true);
            diferrheader.AddChild("FDIFFRATE", new LocaleValue(ResManager.LoadKDString("差异率%", "003215000022586", SubSystemType.FIN)), SqlStorageType.SqlDecimal, true);

            //产出数量(完工数量)
            ListHeader currprdheader = tempHead.AddChild();
            currprdheader.Caption = new LocaleValue(ResManager.LoadKDString("本期完工", "003215000009718", SubSystemType.FIN));
            currprdheader.AddChild("FCURRCOMPLETEQTY", new LocaleValue(ResManager.LoadKDString("完工数量", "003215000015639", SubSystemType.FIN)), SqlStorageType.SqlDecimal, true);
            currprdheader.AddChild("FCURRCOMPLETEAMOUNT", new LocaleValue(ResManager.LoadKDString("本期完工成本", "003215000015640", SubSystemType.FIN)), SqlStorageType.SqlDecimal, true);

            ListHeader diffprdheader = tempHead.AddChild();
            diffprdheader.Caption = new LocaleValue(ResManager.LoadKDString("对比期间完工", "003215000015641", SubSystemType.FIN));
            diffprdheader.AddChild("FDIFFCOMPLETEQTY", new LocaleValue(ResManager.LoadKDString("完工数量", "003215000015639", SubSystemType.FIN)), SqlStorageType.SqlDecimal, true);
            diffprdheader.AddChild("FDIFFCOMPLETEAMOUNT", new LocaleValue(ResManager.LoadKDString("对比完工成本", "003215000015642", SubSystemType.FIN)), SqlStorageType.SqlDecimal, true);

            // Header building also registers the decimal control list, so the two stay in step.
            this.GenerateDecimalControlField();
            return tempHead;
        }

        /// <summary>
        /// 小数位控制
        /// </summary>
        public override void GenerateDecimalControlField()
        {
            // Each entry ties a displayed column to a per-row column that holds its decimal
            // places. Every row stores FPRICEDIGITS, FQTYDIGITS and FAMOUNTDIGITS. The inserts set
            // FQTYDIGITS to the currency's price digits and FAMOUNTDIGITS to 10. FPRICEDIGITS may
            // be replaced by PriceDigits during the copy.
            List<DecimalControlField> decimalField = new List<DecimalControlField>();
            //单价小数位控制
            decimalField.Add(new DecimalControlField()
            {
                ByDecimalControlFieldName = "FCURRPRICE",
                DecimalControlFieldName = "FPRICEDIGITS"
            });
            decimalField.Add(new DecimalControlField()
            {
                ByDecimalControlFieldName = "FDIFFPRICE",
                DecimalControlFieldName = "FPRICEDIGITS"
            });
            decimalField.Add(new DecimalControlField()
            {
                ByDecimalControlFieldName = "FPRICEDIFF",
                DecimalControlFieldName = "FPRICEDIGITS"
            });
            decimalField.Add(new DecimalControlField()
            {
                ByDecimalControlFieldName = "FCURRCOSTAMOUNT",
                DecimalControlFieldName = "FPRICEDIGITS"
            });
            decimalField.Add(new DecimalControlField()
            {
                ByDecimalControlFieldName = "FDIFFCOSTAMOUNT",
                DecimalControlFieldName = "FPRICEDIGITS"
            });

            //金额小数位控制
            decimalField.Add(new DecimalControlField()
            {
                ByDecimalControlFieldName = "FTOTALDIFFAMOUNT",
                DecimalControlFieldName = "FAMOUNTDIGITS"
            });
            // The difference rate is stored rounded to 2 places, but it is displayed with the
            // digits held in FQTYDIGITS.
            decimalField.Add(new DecimalControlField()
            {
                ByDecimalControlFieldName = "FDIFFRATE",
                DecimalControlFieldName = "FQTYDIGITS"
            });

            //数量小数位控制
            decimalField.Add(new DecimalControlField()
            {
                ByDecimalControlFieldName = "FCURRUSEDHOUR",
                DecimalControlFieldName = "FQTYDIGITS"
            });
            decimalField.Add(new DecimalControlField()
            {
                ByDecimalControlFieldName = "FDIFFUSEDHOUR",
                DecimalControlFieldName = "FQTYDIGITS"
            });
            // The quantity difference is displayed with the amount digits, not the quantity
            // digits.
            decimalField.Add(new DecimalControlField()
            {
                ByDecimalControlFieldName = "FQUANTITYDIFF",
                DecimalControlFieldName = "FAMOUNTDIGITS"
            });
            decimalField.Add(new DecimalControlField()
            {
                ByDecimalControlFieldName = "FCURRCOMPLETEQTY",
                DecimalControlFieldName = "FQTYDIGITS"
            });
            decimalField.Add(new DecimalControlField()
            {
                ByDecimalControlFieldName = "FDIFFCOMPLETEQTY",
                DecimalControlFieldName = "FQTYDIGITS"
            });
            decimalField.Add(new DecimalControlField()
            {
                ByDecimalControlFieldName = "FCURRCOMPLETEAMOUNT",
                DecimalControlFieldName = "FAMOUNTDIGITS"
            });
            decimalField.Add(new DecimalControlField()
            {
                ByDecimalControlFieldName = "FDIFFCOMPLETEAMOUNT",
                DecimalControlFieldName = "FAMOUNTDIGITS"
            });
            // Replaces any list set earlier, so repeated header builds do not stack entries.
            this.ReportProperty.DecimalControlFieldList = decimalField;
        }

        #region 客户来源

        /// <summary>
        /// 根据小数位来源设置（基础价格小数位控制）
        /// </summary>
        protected virtual void UpdatePriceDigits()
        {
            // Virtual hook. This version only sets IsDevelopByCustomer to true, which makes the
            // report use PriceDigits on every row. An override that leaves the flag false keeps
            // each row's currency price digits.
            IsDevelopByCustomer = true;
        }

        #endregion 客户来源

        /// <summary>
        /// 将自定义过滤条件的数据转换成FilterCondition对象
        /// </summary>
        public override void ConvertCustomFilterToCondition(IRptParams filter, AbstractFilterCondition condition)
        {
            // Copies the custom filter into the condition: IDs, both period ranges, display
            // options and optional item number bounds. It then resolves the dimension, accounting
            // period IDs and split tables. It writes both through the cast parameter and through
            // the FilterCondition property, which are the same object when called from
            // BuilderReportSqlAndTempTable.
            ProPerRealCostDiffFilterCon reportCondition = condition as ProPerRealCostDiffFilterCon;
            // With no custom filter, the condition keeps its defaults and no dimension or split
            // tables are resolved.
            if (filter == null || filter.FilterParameter == null || filter.FilterParameter.CustomFilter == null)
            {
                return;
            }
            DynamicObject customFilter = filter.FilterParameter.CustomFilter;

            // These IDs identify the accounting system, organization, policy and currency that all
            // queries and titles refer to.
            reportCondition.AcntSystemId = customFilter.GetValue<long>("ACCTGSYSTEMID_Id");
            reportCondition.AcntOrgId = customFilter.GetValue<long>("ACCTGORGID_Id");
            reportCondition.AcntPolicyId = customFilter.GetValue<long>("ACCTPOLICYID_Id");
            reportCondition.CurrencyId = customFilter.GetValue<long>("CurrencyID_Id");

            // Start and end of the current range, then the comparison range. Each is combined
            // later as Year*100+Period.
            reportCondition.Year = customFilter.GetValue<int>("Year");
            reportCondition.Period = customFilter.GetValue<int>("Period");
            reportCondition.EndYear = customFilter.GetValue<int>("ENDYEAR");
            reportCondition.EndPeriod = customFilter.GetValue<int>("ENDPERIOD");
            reportCondition.DiffYear = customFilter.GetValue<int>("DIFFYEAR");
            reportCondition.DiffPeriod = customFilter.GetValue<int>("DIFFPeriod");
            reportCondition.DiffEndYear = customFilter.GetValue<int>("DIFFENDYEAR");
            reportCondition.DiffEndPeriod = customFilter.GetValue<int>("DIFFENDPERIOD");

            // The display options chosen here decide which insert methods run and which header
            // columns appear.
            reportCondition.IsShowMaterial = customFilter.GetValue<bool>("FISSHOWMATERIA", false);
            // A missing value casts 0 to CBCA_RptCostShowType.
            reportCondition.ShowWay = (CBCA_RptCostShowType)customFilter.GetValue<int>("FSHOWWAY", 0);
            reportCondition.IsShowDetailByExpense = customFilter.GetValue<bool>("ISSHOWDETAIL", false);
            reportCondition.removeBackOrder = customFilter.GetValue<bool>("FREMOVEBACKORDER", false);
            reportCondition.OnlyRestorcptData = customFilter.GetValue<bool>("FONLYRESTORCPTDATA", false);

            // Bounds are stored as item numbers, not IDs, because every query compares FNUMBER
            // ranges. Each bound is set only when an item was chosen (ID above 0).
            if (customFilter.GetValue<long>("STARTMATERIALID_Id") > 0)
            {
                reportCondition.StartProductNumber = (customFilter["STARTMATERIALID"] as DynamicObject)["Number"].ToString();
            }
            if (customFilter.GetValue<long>("ENDMATERIALID_Id") > 0)
            {
                reportCondition.EndProductNumber = (customFilter["ENDMATERIALID"] as DynamicObject)["Number"].ToString();
            }
            if (customFilter.GetValue<long>("STARTCOSTITEMID_Id") > 0)
            {
                reportCondition.StartCostItemNumber = (customFilter["STARTCOSTITEMID"] as DynamicObject)["Number"].ToString();
            }
            if (customFilter.GetValue<long>("ENDCOSTITEMID_Id") > 0)
            {
                reportCondition.EndCostItemNumber = (customFilter["ENDCOSTITEMID"] as DynamicObject)["Number"].ToString();
            }
            if (customFilter.GetValue<long>("STARTEXPENSEID_Id") > 0)
            {
                reportCondition.StartExpenseItemNumber = (customFilter["STARTEXPENSEID"] as DynamicObject)["Number"].ToString();
            }
            if (customFilter.GetValue<long>("ENDEXPENSEID_Id") > 0)
            {
                reportCondition.EndExpenseItemNumber = (customFilter["ENDEXPENSEID"] as DynamicObject)["Number"].ToString();
            }
            // This dimension ID becomes @FDIMEID and @FDIMEID1 in every query.
            reportCondition.DimeId = CommonFunction.GetDimensionIDByAcctPolicy(this.Context, reportCondition.AcntSystemId, reportCondition.AcntOrgId, reportCondition.AcntPolicyId);
            // 查询所涉及期间的的会计期间
            Hs_OutAcctgTable[] acctgs = CommonFunction.GetOrmInfos<Hs_OutAcctgTable>(Context,
                string.Format("FDIMENSIONID={0} ", reportCondition.DimeId));

            // GetStartAcctgId and GetEndAcctgId search the periods loaded above, with isDiff
            // choosing between the current and comparison years and periods.
            FilterCondition.StartAcctgId = GetStartAcctgId(acctgs, false);
            FilterCondition.EndAcctgId = GetEndAcctgId(acctgs, false);
            FilterCondition.DiffStartAcctgId = GetStartAcctgId(acctgs, true);
            FilterCondition.DiffEndAcctgId = GetEndAcctgId(acctgs, true);
            // Repeats the copy of removeBackOrder through the FilterCondition property, which
            // getBackOrderInfoId reads.
            FilterCondition.removeBackOrder = reportCondition.removeBackOrder;
            // If either end of the current range cannot be resolved, both are zeroed. A range is
            // therefore either fully resolved or fully zero.
            if (FilterCondition.StartAcctgId == 0 || FilterCondition.EndAcctgId == 0)
            {
                FilterCondition.StartAcctgId = 0;
                FilterCondition.EndAcctgId = 0;
            }
            // Same rule for the comparison range.
            if (FilterCondition.DiffStartAcctgId == 0 || FilterCondition.DiffEndAcctgId == 0)
            {
                FilterCondition.DiffStartAcctgId = 0;
                FilterCondition.DiffEndAcctgId = 0;
            }
            // In split-table mode, each period range gets its own physical tables. The insert
            // methods use these names in place of the V_CB_* views.
            if (EnableSplitTable)
            {
                // The current-side tables are resolved from Year/Period through EndYear/EndPeriod.
                this.FilterCondition.SplitInfoTable = CostTableUtil.GetOnlyTargetTable(Context,
                        "T_CB_PROORDERINFO", base.AcctgSystemId, base.AcctgOrgId, base.AcctPolicyId,
                        FilterCondition.Year, FilterCondition.Period, FilterCondition.EndYear, FilterCondition.EndPeriod);
                this.FilterCondition.SplitCostMaterialTable = CostTableUtil.GetOnlyTargetTable(Context,
                        "T_CB_CostMatterial", base.AcctgSystemId, base.AcctgOrgId, base.AcctPolicyId,
                        FilterCondition.Year, FilterCondition.Period, FilterCondition.EndYear, FilterCondition.EndPeriod);
                this.FilterCondition.SplitCostMaterialDetailTable = CostTableUtil.GetOnlyTargetTable(Context,
                        "T_CB_CostMatterialDetail", base.AcctgSystemId, base.AcctgOrgId, base.AcctPolicyId,
                        FilterCondition.Year, FilterCondition.Period, FilterCondition.EndYear, FilterCondition.EndPeriod);
                this.FilterCondition.SplitCostCalExpenseTable = CostTableUtil.GetOnlyTargetTable(Context,
                        "T_CB_CostCalExpense", base.AcctgSystemId, base.AcctgOrgId, base.AcctPolicyId,
                        FilterCondition.Year, FilterCondition.Period, FilterCondition.EndYear, FilterCondition.EndPeriod);
                this.FilterCondition.SplitCostCalExpenseDetailTable = CostTableUtil.GetOnlyTargetTable(Context,
                        "T_CB_CostCalExpenseDetail", base.AcctgSystemId, base.AcctgOrgId, base.AcctPolicyId,
                        FilterCondition.Year, FilterCondition.Period, FilterCondition.EndYear, FilterCondition.EndPeriod);

                // The comparison-side tables are resolved from DiffYear/DiffPeriod through
                // DiffEndYear/DiffEndPeriod.
                this.FilterCondition.SplitDiffInfoTable = CostTableUtil.GetOnlyTargetTable(Context,
                        "T_CB_PROORDERINFO", base.AcctgSystemId, base.AcctgOrgId, base.AcctPolicyId,
                        FilterCondition.DiffYear, FilterCondition.DiffPeriod, FilterCondition.DiffEndYear, FilterCondition.DiffEndPeriod);
                this.FilterCondition.SplitDiffCostMaterialTable = CostTableUtil.GetOnlyTargetTable(Context,
                        "T_CB_CostMatterial", base.AcctgSystemId, base.AcctgOrgId, base.AcctPolicyId,
                        FilterCondition.DiffYear, FilterCondition.DiffPeriod, FilterCondition.DiffEndYear, FilterCondition.DiffEndPeriod);
                this.FilterCondition.SplitDiffCostMaterialDetailTable = CostTableUtil.GetOnlyTargetTable(Context,
                        "T_CB_CostMatterialDetail", base.AcctgSystemId, base.AcctgOrgId, base.AcctPolicyId,
                        FilterCondition.DiffYear, FilterCondition.DiffPeriod, FilterCondition.DiffEndYear, FilterCondition.DiffEndPeriod);
                this.FilterCondition.SplitDiffCostCalExpenseTable = CostTableUtil.GetOnlyTargetTable(Context,
                        "T_CB_CostCalExpense", base.AcctgSystemId, base.AcctgOrgId, base.AcctPolicyId,
                        FilterCondition.DiffYear, FilterCondition.DiffPeriod, FilterCondition.DiffEndYear, FilterCondition.DiffEndPeriod);
                this.FilterCondition.SplitDiffCostCalExpenseDetailTable = CostTableUtil.GetOnlyTargetTable(Context,
                          "T_CB_CostCalExpenseDetail", base.AcctgSystemId, base.AcctgOrgId, base.AcctPolicyId,
                        FilterCondition.DiffYear, FilterCondition.DiffPeriod, FilterCondition.DiffEndYear, FilterCondition.DiffEndPeriod);

            }
            // The user's filter expression is kept as given. TurnDataInToRptTable places it in a
            // WHERE clause against the report table.
            FilterCondition.FilterString = filter.FilterParameter.FilterString;
        }

        /// <summary>
        /// 将数据插入到临时表
        /// </summary>
        private void InsertDataToTempTable(string strTempTable, string strCurrDiffWorkHour, string strMaterialUsed)
        {
            // Collects every insert statement first and executes them in one batch. The helper
            // tables are filled first, then product rows, then either expense-only MainType rows
            // or the cost item, material and expense-detail rows. Last comes the removal of
            // type-10 rows without an expense item. Auxiliary property names are filled
            // afterwards.
            List<Kingdee.BOS.App.Data.SqlObject> sqlobjs = new List<SqlObject>();
            //完工数量/金额
            InsertCompleteWorkHourAndQtyToTable(sqlobjs, strCurrDiffWorkHour);
            //材料耗用
            InsertMaterialUsedToTable(sqlobjs, strMaterialUsed);
            //插入汇总数据（产品级）
            InsertSumProductToTable(sqlobjs, strTempTable);

            //仅显示费用
            if (FilterCondition.ShowWay == CBCA_RptCostShowType.Product_CostItem_Expense && !FilterCondition.IsShowMaterial)
            {
                // Cost-item-and-expense mode without materials shows one MainType row per expense
                // item instead of the material breakdown.
                InsertDataByOnlyShowExpense(sqlobjs, strTempTable);
            }
            else
            {
                //插入成本项目
                InsertCostItemToTable(sqlobjs, strTempTable);
                //插入汇总数据(子项物料类型/费用内子项物料)
                InsertSumForMaterialToTable(sqlobjs, strTempTable);
                //插入子项物料类型
                InsertMaterialToTable(sqlobjs, strTempTable);
                //插入子项物料（费用内子项物料）/子项物料费用
                InsertMaterialDetailToTable(sqlobjs, strTempTable);
            }

            //清除产品或物料
            DeleteWoringRepertDate(sqlobjs, strTempTable);

            // Statements run in the order they were added, so the deletion queued last sees every
            // inserted row.
            FINDBUtils.ExecuteBatchWithTime(this.Context, sqlobjs);
            // Reads FAUXPROPID on each temp row and writes the display text into
            // FAIDPROPERTYFIELD_FNAME. This is why the data is placed in the temp table before the
            // update.
            FlexParameters fparams = new FlexParameters("1", 1);
            //先将数据转到临时表，而后更新
            CommonFunction.GetAuxPropShowValueUseCache(this.Context, fparams, strTempTable, "FAUXPROPID", "FAIDPROPERTYFIELD_FNAME");
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        private void UpdateDataToTempTable(string strTempTable, string strCurrDiffWorkHour, string strMaterialUsed)
        {
            // Cost division, usage, then price. The price statements read the results of the first
            // two, so this order must not change.
            List<string> updateSqls = new List<string>();
            //更新单位成本
            UpdateCostToTempTable(updateSqls, strTempTable, strCurrDiffWorkHour);
            //更新材料耗用/工时耗用
            UpdateUsedToTempTable(updateSqls, strTempTable, strCurrDiffWorkHour, strMaterialUsed);
            //更新单价
            UpdateRateToTempTable(updateSqls, strTempTable);
            // All update statements run as one ordered batch.
            FINDBUtils.ExecuteBatchWithTime(this.Context, updateSqls, 1);
        }

        /// <summary>
        /// 将临时表的表插入报表表
        /// </summary>
        private void TurnDataInToRptTable(string tempTable, string rptTableName)
        {
            // Copies the temp table into the report table with SELECT ... INTO, resolving names
            // through left joins. Descriptive columns are blanked on rows where they would repeat,
            // and the difference columns are computed. It then applies the cost and expense item
            // bounds and, when a user filter string exists, that filter, followed by renumbering.
            StringBuilder insertSql = new StringBuilder();
            insertSql.AppendFormat(" SELECT TMP.FPRODUCTID, \n");
            // With a filter string, product descriptors are filled on every row, so conditions on
            // them also match child rows. The merge at the end blanks them again on rows that are
            // not product rows.
            if(!ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.FilterString))
            {
                insertSql.AppendFormat(" PMAT.FNUMBER  AS FPRODUCTID_FNUMBER, ");
                insertSql.AppendFormat(" PMATL.FNAME AS FPRODUCTID_FNAME, ");
                insertSql.AppendFormat(" PMATL.FSpecification  AS FSPECIFICATION, ");
                insertSql.AppendFormat(" BOM.FNumber AS FBOMNUMBERFIELD_FNUMBER, ");
                insertSql.AppendFormat(" LOT.FNumber AS FBATCHFIELD_FNAME, ");
                insertSql.AppendFormat(" TMP.FMTONO,");
                insertSql.AppendFormat(" TMP.FAIDPROPERTYFIELD_FNAME, ");

            }
            else
            {
                // Without a filter string, product descriptors appear only on product rows. Other
                // rows get a single-space string.
                insertSql.AppendFormat(" CASE WHEN TMP.FLINEDATATYPE={0} THEN PMAT.FNUMBER ELSE N' ' END AS FPRODUCTID_FNUMBER, \n", CostRptLineDataType.ProductType);
                insertSql.AppendFormat(" CASE WHEN TMP.FLINEDATATYPE={0} THEN PMATL.FNAME ELSE N' ' END AS FPRODUCTID_FNAME, \n", CostRptLineDataType.ProductType);
                insertSql.AppendFormat(" CASE WHEN TMP.FLINEDATATYPE={0} THEN PMATL.FSpecification ELSE N' ' END AS FSPECIFICATION, \n", CostRptLineDataType.ProductType);
                insertSql.AppendFormat(" CASE WHEN TMP.FLINEDATATYPE={0} THEN BOM.FNumber ELSE N' ' END AS FBOMNUMBERFIELD_FNUMBER, \n", CostRptLineDataType.ProductType);
                insertSql.AppendFormat(" CASE WHEN TMP.FLINEDATATYPE={0} THEN LOT.FNumber ELSE N' ' END AS FBATCHFIELD_FNAME, \n", CostRptLineDataType.ProductType);
                insertSql.AppendFormat(" CASE WHEN TMP.FLINEDATATYPE={0} THEN TMP.FMTONO ELSE N' ' END AS FMTONO, \n", CostRptLineDataType.ProductType);
                insertSql.AppendFormat(" CASE WHEN TMP.FLINEDATATYPE={0} THEN TMP.FAIDPROPERTYFIELD_FNAME ELSE N' ' END AS FAIDPROPERTYFIELD_FNAME, \n", CostRptLineDataType.ProductType);
            }
            // The unit ID is copied on every row, but its name only on product rows.
            insertSql.AppendFormat(" TMP.FBASICUNITID, \n");
            insertSql.AppendFormat(" CASE WHEN TMP.FLINEDATATYPE={0} THEN UNIT_L.FNAME ELSE N' ' END AS FBASICUNITFIELD_FNAME,  \n", CostRptLineDataType.ProductType);
            insertSql.AppendFormat(" TMP.FCOSTITEMID, \n");
            // Cost item number and name appear only on MainType rows.
            insertSql.AppendFormat(" CASE WHEN TMP.FLINEDATATYPE={0} THEN TMP.FCOSTITEMID_FNUMBER ELSE ' ' END AS FCOSTITEMID_FNUMBER, \n", CostRptLineDataType.MainType);
            // A MainType row whose cost item has no localized name shows the fallback caption
            // instead of a blank.
            insertSql.AppendFormat(" CASE WHEN TMP.FLINEDATATYPE={0} THEN \n", CostRptLineDataType.MainType);
            insertSql.AppendFormat(" ISNULL(COSTL.FNAME,N'{0}') ELSE N' ' END AS FCOSTITEMID_FNAME, \n", ResManager.LoadKDString("成本项目匹配方案未设置", "003215000011630", SubSystemType.FIN));
            insertSql.AppendFormat(" TMP.FMATERIALID, \n");
            // The child material number and name appear only on SubType rows.
            insertSql.AppendFormat(" CASE WHEN TMP.FLINEDATATYPE={0} THEN MMAT.FNUMBER ELSE N' ' END AS FMATERIALFIELD_FNUMBER, \n", CostRptLineDataType.SubType);
            insertSql.AppendFormat(" CASE WHEN TMP.FLINEDATATYPE={0} THEN MMATL.FNAME ELSE N' ' END AS FMATERIALFIELD_FNAME, \n", CostRptLineDataType.SubType);
            insertSql.AppendFormat(" TMP.FEXPENSEITEMID, \n");
            // Expense numbers and names are not blanked, so type-10 and expense-only rows show
            // their own expense item.
            insertSql.AppendFormat(" EXP.FNUMBER AS FEXPENSEITEMFIELD_FNUMBER, \n");
            insertSql.AppendFormat(" EXPL.FNAME AS FEXPENSEITEMFIELD_FNAME, \n");
            insertSql.AppendFormat(" TMP.FCURRUSEDHOUR, \n");
            insertSql.AppendFormat(" TMP.FCURRPRICE, \n");
            insertSql.AppendFormat(" TMP.FCURRCOSTAMOUNT, \n");
            insertSql.AppendFormat(" TMP.FDIFFUSEDHOUR, \n");
            insertSql.AppendFormat(" TMP.FDIFFPRICE, \n");
            insertSql.AppendFormat(" TMP.FDIFFCOSTAMOUNT, \n");
            insertSql.AppendFormat(" TMP.FCURRCOMPLETEQTY,TMP.FCURRCOMPLETEAMOUNT, \n");
            insertSql.AppendFormat(" TMP.FDIFFCOMPLETEQTY,TMP.FDIFFCOMPLETEAMOUNT, \n");
            // Quantity difference is the usage change priced at the comparison price. Price
            // difference is the price change applied to the current usage. Example: current usage
            // 2 at price 2.5 (cost 5) and comparison usage 1.5 at price 3 (cost 4.5) give
            // (2−1.5)×3 = 1.5 and (2.5−3)×2 = −1, which sum to the total difference of 0.5.
            insertSql.AppendFormat(" ROUND((TMP.FCURRUSEDHOUR-TMP.FDIFFUSEDHOUR)*TMP.FDIFFPRICE,TMP.FAMOUNTDIGITS) AS FQUANTITYDIFF, \n");
            // The price difference is rounded with the row's price digits, while the quantity
            // difference uses its amount digits.
            insertSql.AppendFormat(" ROUND((TMP.FCURRPRICE-TMP.FDIFFPRICE)*TMP.FCURRUSEDHOUR,TMP.FPRICEDIGITS) AS FPRICEDIFF, \n");
            // Total difference is current unit cost minus comparison unit cost, with no extra
            // rounding.
            insertSql.AppendFormat(" TMP.FCURRCOSTAMOUNT-TMP.FDIFFCOSTAMOUNT AS FTOTALDIFFAMOUNT, \n");
            // The rate is 0 when either the difference or the comparison cost is 0, which avoids
            // division by zero. Example: 0.5×100/4.5 rounds to 11.11.
            insertSql.AppendFormat(" CASE WHEN (TMP.FCURRCOSTAMOUNT-TMP.FDIFFCOSTAMOUNT)*TMP.FDIFFCOSTAMOUNT=0 THEN 0 ELSE ROUND((TMP.FCURRCOSTAMOUNT-TMP.FDIFFCOSTAMOUNT)*100/TMP.FDIFFCOSTAMOUNT, 2) END AS FDIFFRATE,");
            insertSql.AppendFormat(" TMP.FQTYDIGITS, \n");
            // With the default UpdatePriceDigits, IsDevelopByCustomer is true, so the else branch
            // writes the fixed PriceDigits.
            if (!this.IsDevelopByCustomer)
            {
                insertSql.AppendFormat(" TMP.FPRICEDIGITS, \n");
            }
            else
            {
                // PriceDigits is an int and is inserted as a literal.
                insertSql.AppendFormat("  {0} as  FPRICEDIGITS, \n", this.PriceDigits);
            }
            insertSql.AppendFormat(" TMP.FAMOUNTDIGITS, \n");
            insertSql.AppendFormat(" TMP.FEXPTYPE, \n");
            insertSql.AppendFormat(" TMP.FLINEDATATYPE, \n");
            // FNEEDSHOWDATA starts at 0 on every row. Each filter step marks the rows to keep with
            // 1 and deletes the rest.
            insertSql.AppendFormat("  0   as  FNEEDSHOWDATA, \n");
            // KSQL_SEQ is formatted with this ordering to produce the row sequence column. The
            // order is product key, cost item number, exp type, child material, line type
            // descending, then expense number.
            insertSql.AppendFormat(" {0} ", string.Format(KSQL_SEQ, "TMP.FPRODUCTID ASC " +
                                                                    string.Format(strGroupByFilterParameter, "TMP.") +
                                                                    ",TMP.FCOSTITEMID_FNUMBER,TMP.FEXPTYPE ASC,TMP.FMATERIALID ASC,TMP.FLINEDATATYPE DESC,TMP.FEXPENSEITEMFIELD_FNUMBER"));
            // SELECT ... INTO creates the report table from this query.
            insertSql.AppendFormat(" into {0} ", rptTableName);
            insertSql.AppendFormat(" FROM {0} TMP \n", tempTable);
         
                // Left joins keep temp rows whose master data is missing. Their names then come
                // through as null.
                insertSql.AppendFormat(" LEFT JOIN T_BD_MATERIAL PMAT ON PMAT.FMATERIALID=TMP.FPRODUCTID \n");
                insertSql.AppendFormat(" LEFT JOIN T_BD_MATERIAL_L PMATL ON PMAT.FMATERIALID=PMATL.FMATERIALID AND PMATL.FLOCALEID={0} \n", LCID);
                insertSql.AppendFormat(" LEFT JOIN T_BD_UNIT_L UNIT_L on TMP.FBASICUNITID=UNIT_L.FUNITID AND UNIT_L.FLOCALEID={0} \n", LCID);
                insertSql.AppendFormat(" LEFT JOIN T_HS_COSTITEM_L COSTL ON TMP.FCOSTITEMID=COSTL.FCOSTITEMID AND COSTL.FLOCALEID={0} \n", LCID);
                insertSql.AppendFormat(" LEFT JOIN T_BD_MATERIAL MMAT ON MMAT.FMATERIALID=TMP.FMATERIALID \n");
                insertSql.AppendFormat(" LEFT JOIN T_BD_MATERIAL_L MMATL ON MMAT.FMATERIALID=MMATL.FMATERIALID AND MMATL.FLOCALEID={0} \n", LCID);
                insertSql.AppendFormat(" LEFT JOIN T_BD_EXPENSE EXP ON EXP.FEXPID=TMP.FEXPENSEITEMID \n");
                insertSql.AppendFormat(" LEFT JOIN T_BD_EXPENSE_L EXPL ON EXP.FEXPID=EXPL.FEXPID AND EXPL.FLOCALEID={0} \n", LCID);
                // BOM and lot numbers are resolved from FBOMID and FLOT. When those dimensions are
                // not displayed, the values come from the Max(...) picks in the select fragment.
                insertSql.AppendFormat(" LEFT JOIN {0} BOM on TMP.FBOMID=BOM.FID \n", "t_eng_bom");
                insertSql.AppendFormat(" LEFT JOIN {0} LOT on TMP.FLOT=LOT.FLOTID \n", "T_BD_LOTMASTER");
          
            // Keeps every product row, and keeps any other row only if its completed quantity and
            // amount over both sides do not sum to zero.
            if (this.FilterCondition.OnlyRestorcptData)
            {
                insertSql.AppendFormat(" where TMP.FLINEDATATYPE={0}  \n", CostRptLineDataType.ProductType);
                insertSql.AppendFormat(" or (TMP.FLINEDATATYPE<>{0}  and     \n", CostRptLineDataType.ProductType);
                insertSql.AppendFormat(" TMP.FCURRCOMPLETEQTY+TMP.FCURRCOMPLETEAMOUNT+ \n");
                insertSql.AppendFormat(" TMP.FDIFFCOMPLETEQTY+TMP.FDIFFCOMPLETEAMOUNT <>0 ) \n");
            }
            // The copy must finish before the filter steps below, which read and delete report
            // table rows.
            FINDBUtils.ExecuteWithTime(this.Context, insertSql.ToString());

            //读取部分成本项目或费用项目数据
            GetCostItemOrExpenseItemFilter(this.Context, rptTableName);

            // This branch only runs when the user supplied a filter expression.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.FilterString))
            {
                insertSql.Clear();
                // Marks rows matching the user expression. Rows still at 0 are deleted next, which
                // is why GetCostItemOrExpenseItemFilter resets the flag to 0 before this step.
                insertSql.AppendFormat(" update {0} set FNEEDSHOWDATA=1  where  {1} ", rptTableName, FilterCondition.FilterString);
                DBUtils.Execute(this.Context, insertSql.ToString());
                
                insertSql.Clear();
                // Removes every row the expression did not mark.
                insertSql.AppendFormat(" delete from {0} where FNEEDSHOWDATA=0 ", rptTableName);
                DBUtils.Execute(this.Context, insertSql.ToString());

                insertSql.Clear();
                // Blanks product descriptors on rows that are not product rows and renumbers
                // FIDENTITYID from 1 in the existing order, closing gaps left by the deletions.
                // Example: remaining identities 1, 4 and 5 become 1, 2 and 3.
                insertSql.AppendFormat(" merge into {0} T0 using (  ", rptTableName);
                insertSql.AppendFormat(" SELECT FIDENTITYID, ");

                insertSql.AppendFormat(" CASE WHEN FLINEDATATYPE={0} THEN  FPRODUCTID_FNUMBER   ELSE N' ' END AS  FPRODUCTID_FNUMBER, ", CostRptLineDataType.ProductType);
                insertSql.AppendFormat(" CASE WHEN FLINEDATATYPE={0} THEN  FPRODUCTID_FNAME     ELSE N' ' END AS  FPRODUCTID_FNAME ,", CostRptLineDataType.ProductType);
                insertSql.AppendFormat(" CASE WHEN FLINEDATATYPE={0} THEN  FSPECIFICATION       ELSE N' ' END AS  FSPECIFICATION ," , CostRptLineDataType.ProductType);
                insertSql.AppendFormat(" CASE WHEN FLINEDATATYPE={0} THEN  FBOMNUMBERFIELD_FNUMBER       ELSE N' ' END AS  FBOMNUMBERFIELD_FNUMBER ,", CostRptLineDataType.ProductType);
                insertSql.AppendFormat(" CASE WHEN FLINEDATATYPE={0} THEN  FBATCHFIELD_FNAME             ELSE N' ' END AS  FBATCHFIELD_FNAME ,", CostRptLineDataType.ProductType);
                insertSql.AppendFormat(" CASE WHEN FLINEDATATYPE={0} THEN  FMTONO                        ELSE N' ' END AS  FMTONO ,", CostRptLineDataType.ProductType);
                insertSql.AppendFormat(" CASE WHEN FLINEDATATYPE={0} THEN  FAIDPROPERTYFIELD_FNAME       ELSE N' ' END AS  FAIDPROPERTYFIELD_FNAME ,", CostRptLineDataType.ProductType);
  
                // ROW_NUMBER over the current FIDENTITYID order keeps the relative order of rows
                // while making the numbers consecutive.
                insertSql.AppendFormat(" ROW_NUMBER() OVER( ORDER BY FIDENTITYID ASC ) as FIDENTITYID1 ");
                insertSql.AppendFormat(" from {0} ", rptTableName);
                // The ON (1=1) condition pairs every row with every source row. The WHERE on the
                // old identity below picks the single source row that belongs to each target row.
                insertSql.AppendFormat(" ) T1 on (1=1) ");
                insertSql.AppendFormat(" when matched then update set  ");
                insertSql.AppendFormat(" T0.FIDENTITYID=T1.FIDENTITYID1,  ");
                insertSql.AppendFormat("T0.FPRODUCTID_FNUMBER=T1.FPRODUCTID_FNUMBER, ");
                insertSql.AppendFormat("T0.FPRODUCTID_FNAME=T1.FPRODUCTID_FNAME, ");
                insertSql.AppendFormat("T0.FSPECIFICATION=T1.FSPECIFICATION, ");
                insertSql.AppendFormat("T0.FBOMNUMBERFIELD_FNUMBER=T1.FBOMNUMBERFIELD_FNUMBER, ");
                insertSql.AppendFormat("T0.FBATCHFIELD_FNAME=T1.FBATCHFIELD_FNAME, ");
                insertSql.AppendFormat("T0.FMTONO=T1.FMTONO, ");
                insertSql.AppendFormat("T0.FAIDPROPERTYFIELD_FNAME=T1.FAIDPROPERTYFIELD_FNAME ");

                // Without this condition each target row would be paired with every source row.
                insertSql.AppendFormat(" where T0.FIDENTITYID=T1.FIDENTITYID ");
                DBUtils.Execute(this.Context, insertSql.ToString());
            }

        }

        /// <summary>
        /// 临时表建表语句
        /// </summary>
        private string CreateBillTempTable()
        {
            // Column definitions for the main temp table. Every column is NOT NULL with a default,
            // so an insert that omits one, such as FAIDPROPERTYFIELD_FNAME or FNEEDSHOWDATA, gets
            // a space or 0. Every insert built on GetInsertSql sets FIDENTITYID from ROW_NUMBER,
            // so identities restart in each statement.
            StringBuilder strBill = new StringBuilder();
            strBill.AppendLine("(");
            strBill.AppendLine("FPRODUCTID             INT                  NOT NULL    DEFAULT 0,");
            strBill.AppendLine("FBASICUNITID           INT                  NOT NULL    DEFAULT 0,");
            strBill.AppendLine("FBOMID                 INT                  NOT NULL    DEFAULT 0,");
            strBill.AppendLine("FLOT                   INT                  NOT NULL    DEFAULT 0,");
            strBill.AppendLine("FMTONO                 NVARCHAR(510)        NOT NULL    DEFAULT ' ',");
            strBill.AppendLine("FAUXPROPID             INT                  NOT NULL    DEFAULT 0,");
            strBill.AppendLine("FAIDPROPERTYFIELD_FNAME      NVARCHAR(510)  NOT NULL    DEFAULT ' ',");
            strBill.AppendLine("FCOSTITEMID            INT                  NOT NULL    DEFAULT 0,");
            strBill.AppendLine("FCOSTITEMID_FNUMBER    VARCHAR(255)         NOT NULL    DEFAULT ' ',");
            strBill.AppendLine("FMATERIALID            INT                  NOT NULL    DEFAULT 0,");
            strBill.AppendLine("FEXPENSEITEMID         INT                  NOT NULL    DEFAULT 0,");
            strBill.AppendLine("FEXPENSEITEMFIELD_FNUMBER    VARCHAR(255)         NOT NULL    DEFAULT ' ',");
            strBill.AppendLine("FCURRUSEDHOUR          DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            strBill.AppendLine("FCURRPRICE             DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            strBill.AppendLine("FCURRCOSTAMOUNT        DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            strBill.AppendLine("FDIFFUSEDHOUR          DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            strBill.AppendLine("FDIFFPRICE             DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            strBill.AppendLine("FDIFFCOSTAMOUNT        DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            strBill.AppendLine("FCURRCOMPLETEQTY       DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            strBill.AppendLine("FCURRCOMPLETEAMOUNT    DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            strBill.AppendLine("FDIFFCOMPLETEQTY       DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            strBill.AppendLine("FDIFFCOMPLETEAMOUNT    DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            strBill.AppendLine("FQUANTITYDIFF          DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            strBill.AppendLine("FPRICEDIFF             DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            strBill.AppendLine("FTOTALDIFFAMOUNT       DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            strBill.AppendLine("FQTYDIGITS             INT                  NOT NULL    DEFAULT 0,");
            strBill.AppendLine("FPRICEDIGITS           INT                  NOT NULL    DEFAULT 0,");
            strBill.AppendLine("FAMOUNTDIGITS          INT                  NOT NULL    DEFAULT 0,");
            strBill.AppendLine("FEXPTYPE               CHAR(1)              NOT NULL    DEFAULT '0',");
            strBill.AppendLine("FLINEDATATYPE          INT                  NOT NULL    DEFAULT 0,");
            // FIDENTITYID is unique only within one line type, because each insert numbers its
            // rows separately.
            strBill.AppendLine("FIDENTITYID            INT                  NOT NULL    DEFAULT 0");
            strBill.AppendLine(")");
            return strBill.ToString();
        }

        /// <summary>
        /// Work-hour table with one row per product key and period side. FISCURPERIOD is 1 for the
        /// current side and 0 for the comparison side. Its hour and quantity totals are the
        /// denominators in UpdateCostToTempTable and UpdateUsedToTempTable.
        /// </summary>
        private string CreateCurrDiffWorkHour()
        {
            StringBuilder strBill = new StringBuilder();
            strBill.AppendLine("(");
            strBill.AppendLine("FPRODUCTID             INT                  NOT NULL    DEFAULT 0,");
            strBill.AppendLine("FBOMID                 INT                  NOT NULL    DEFAULT 0,");
            strBill.AppendLine("FLOT                   INT                  NOT NULL    DEFAULT 0,");
            strBill.AppendLine("FMTONO                 NVARCHAR(510)        NOT NULL    DEFAULT ' ',");
            strBill.AppendLine("FAUXPROPID             INT                  NOT NULL    DEFAULT 0,");
            strBill.AppendLine("FCOMPLETEHOUR          DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            strBill.AppendLine("FCOMPLETEQTY           DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            // Both inserts set FISCURPERIOD explicitly, so the default of 1 never decides which
            // side a row belongs to.
            strBill.AppendLine("FISCURPERIOD           INT                  NOT NULL    DEFAULT 1");
            strBill.AppendLine(")");
            return strBill.ToString();
        }

        /// <summary>
        /// Material usage table with one row per product key, child material and exp type, plus
        /// cost item in cost-item mode. Each row holds both sides' consumed quantities.
        /// </summary>
        private string CreateMaterialUsed()
        {
            StringBuilder strBill = new StringBuilder();
            strBill.AppendLine("(");
            strBill.AppendLine("FPRODUCTID             INT                  NOT NULL    DEFAULT 0,");
            strBill.AppendLine("FBOMID                 INT                  NOT NULL    DEFAULT 0,");
            strBill.AppendLine("FLOT                   INT                  NOT NULL    DEFAULT 0,");
            strBill.AppendLine("FMTONO                 NVARCHAR(510)        NOT NULL    DEFAULT ' ',");
            strBill.AppendLine("FAUXPROPID             INT                  NOT NULL    DEFAULT 0,");
            strBill.AppendLine("FMATERIALID            INT                  NOT NULL    DEFAULT 0,");
            // The current and comparison quantities sit side by side because the insert merges
            // both branches with GROUP BY.
            strBill.AppendLine("FCURRCOMPLETEQTY       DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            strBill.AppendLine("FDIFFCOMPLETEQTY       DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            strBill.AppendLine("FEXPTYPE               CHAR(1)              NOT NULL    DEFAULT '0',");
            strBill.AppendLine("FCOSTITEMID            INT                  NOT NULL    DEFAULT 0,");
            strBill.AppendLine("FEXPENSESITEMID            INT                  NOT NULL    DEFAULT 0");
            strBill.AppendLine(")");
            return strBill.ToString();
        }

        /// <summary>
        /// Returns the AcctgId of the end period. An exact match wins. Otherwise, an end later than
        /// the last loaded period is clamped to that period's ID, and anything else returns 0. An
        /// empty array also returns 0. Example: with periods loaded up to 2023/12, an end of 2024/3
        /// gives 2023/12's ID, while a missing 2023/6 gives 0.
        /// </summary>
        private long GetEndAcctgId(Hs_OutAcctgTable[] acctgs, bool isDiff)
        {
            // isDiff chooses between the comparison and current range ends.
            int endYear = isDiff ? FilterCondition.DiffEndYear : FilterCondition.EndYear;
            int endPeriod = isDiff ? FilterCondition.DiffEndPeriod : FilterCondition.EndPeriod;
            long endAcctgId = 0;
            // 此处均只需拿到AcctgId
            if (acctgs.Any(r => r.Year == endYear && r.Period == endPeriod))
            {
                // The Any check above guarantees FirstOrDefault finds a row here.
                endAcctgId = acctgs.Where(r => r.Year == endYear && r.Period == endPeriod)
                    .FirstOrDefault().AcctgId;
            }
            else
            {
                // Treats the last element of the array as the latest period.
                Hs_OutAcctgTable startAcctgPeriod = acctgs.LastOrDefault();
                if (startAcctgPeriod == null)
                {
                    return 0L;
                }
                // Clamps only when the requested end lies after that period, comparing years first
                // and then periods.
                if (endYear > startAcctgPeriod.Year ||
                    (endYear == startAcctgPeriod.Year &&
                    endPeriod > startAcctgPeriod.Period))
                {
                    endAcctgId = startAcctgPeriod.AcctgId;
                }
            }
            return endAcctgId;
        }


        /// <summary>
        /// Mirror of GetEndAcctgId for the range start. An exact match wins, and a start earlier
        /// than the first loaded period is clamped to it. Any other missing start gives 0.
        /// </summary>
        private long GetStartAcctgId(Hs_OutAcctgTable[] acctgs, bool isDiff)
        {
            int startYear = isDiff ? FilterCondition.DiffYear : FilterCondition.Year;
            int startPeriod = isDiff ? FilterCondition.DiffPeriod : FilterCondition.Period;
            long startAcctgId = 0;
            // 此处均只需拿到AcctgId
            if (acctgs.Any(r => r.Year == startYear && r.Period == startPeriod))
            {
                // The Any check guarantees a row is found.
                startAcctgId = acctgs.Where(r => r.Year == startYear && r.Period == startPeriod)
                    .FirstOrDefault().AcctgId;
            }
            else
            {
                // Treats the first element of the array as the earliest period.
                Hs_OutAcctgTable startAcctgPeriod = acctgs.FirstOrDefault();
                if (startAcctgPeriod == null)
                {
                    return 0L;
                }
                // Example: with periods starting at 2023/3, a start of 2023/1 gives 2023/3's ID,
                // while a missing 2023/7 gives 0.
                if (startYear < startAcctgPeriod.Year ||
                    (startYear == startAcctgPeriod.Year &&
                    startPeriod < startAcctgPeriod.Period))
                {
                    startAcctgId = startAcctgPeriod.AcctgId;
                }
            }
            return startAcctgId;
        }

        /// <summary>
        /// 删除本地临时表数据
        /// </summary>
        private void DeleteLocalTempData(List<string> tempTables)
        {
            // A null or empty list is a no-op. Otherwise each table is truncated, not dropped.
            if (tempTables == null || tempTables.Count == 0)
            {
                return;
            }
            List<string> deleteSqls = new List<string>();
            foreach (string table in tempTables)
            {
                // One TRUNCATE statement per table, all run in one batch.
                deleteSqls.Add(string.Format(" truncate table {0}", table));
            }
            // The batch receives every statement in one call, sized to the list count.
            FINDBUtils.ExecuteBatchWithTime(this.Context, deleteSqls, deleteSqls.Count);
        }

        /// <summary>
        /// 根据成本项目或费用项目过滤
        /// </summary>
        private void GetCostItemOrExpenseItemFilter(Context ctx, string tmpTable)
        {
            // Returns at once when no cost item or expense bound is set, leaving every row in
            // place.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.StartCostItemNumber)
                && ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.EndCostItemNumber)
                && ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.StartExpenseItemNumber)
                && ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.EndExpenseItemNumber))
            {
                return;
            }

            // The statements below run in order as one batch. Mark, delete, prune single-row
            // groups, then reset the flag.
            List<string> updateSqls = new List<string>();

            //成本项目/费用项目过滤，最后将不满足的数据先置0，而后更新
            StringBuilder sb = new StringBuilder();
            // Marks rows that pass the bounds with FNEEDSHOWDATA=1. The source starts from every
            // report row; the joins and WHERE below narrow it depending on which bounds are set.
            sb.AppendFormat(" merge into {0} T0 using (", tmpTable);
            // DISTINCT keeps one source row per identity, so the MERGE never sees the same target
            // twice.
            sb.AppendFormat(" select distinct t0.FPRODUCTID,t0.fproductid_fnumber,t0.fproductid_fname,t0.fcostitemid_fname,t0.FMATERIALID,t0.fmaterialfield_fnumber,t0.FEXPENSEITEMID,t0.fexpenseitemfield_fnumber,t0.FIDENTITYID");
            sb.AppendFormat(" from {0} t0", tmpTable);
            // With expense bounds, a row passes when its expense number lies within them or when
            // it has no expense number at all.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.StartExpenseItemNumber) || !ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.EndExpenseItemNumber))
            {
                // The self-join on the same FIDENTITYID compares each row with itself. It only
                // serves to apply the expense condition.
                sb.AppendFormat(" inner join {0} t1 on t1.FPRODUCTID=t0.FPRODUCTID and t0.FIDENTITYID=t1.FIDENTITYID ", tmpTable);
                // Rows without an expense item pass through the IS NULL branch, which keeps
                // product, MainType and SubType rows in place.
                sb.AppendFormat(" and ((t1.FMATERIALID=t0.FMATERIALID and t1.fexpenseitemfield_fnumber>='{0}' and t1.fexpenseitemfield_fnumber<='{1}') OR (t1.fexpenseitemfield_fnumber is null ))",
                    EscapeSqlValue(FilterCondition.StartExpenseItemNumber),
                    EscapeSqlValue(FilterCondition.EndExpenseItemNumber));
            }
            // With cost item bounds, rows with FCOSTITEMID 0 always pass. Others need their cost
            // item number within the bounds that NumberRange builds.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.StartCostItemNumber) || !ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.EndCostItemNumber))
            {
                // The left join keeps rows whose cost item is missing from the master table, so
                // the FCOSTITEMID=0 test can still let them through.
                sb.AppendFormat(" left join {0} t2 on t2.FCOSTITEMID=t0.FCOSTITEMID", "T_HS_COSTITEM");
                // NumberRange adds only the bounds that are set. The 1=1 keeps the parentheses
                // valid when it returns empty.
                sb.AppendFormat(" where t0.FCOSTITEMID=0 or (1=1{0})", NumberRange("t2.FNUMBER", FilterCondition.StartCostItemNumber, this.FilterCondition.EndCostItemNumber));
            }
            // Rows are matched back by identity, which is unique within the report table at this
            // point.
            sb.AppendFormat(" ) T1 on T1.FIDENTITYID=T0.FIDENTITYID");
            sb.AppendFormat(" when matched then update set T0.FNEEDSHOWDATA=1");
            updateSqls.Add(sb.ToString());

            sb.Clear();
            // Removes every row not marked above.
            sb.AppendFormat(" delete from {0} where FNEEDSHOWDATA=0", tmpTable);
            updateSqls.Add(sb.ToString());

            // This pruning step needs both an expense bound and the child-material display.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.StartExpenseItemNumber) || !ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.EndExpenseItemNumber))
            {
                if (FilterCondition.IsShowMaterial)
                {
                    sb.Clear();
                    // Among non-product rows, any group of product, material and exp type left
                    // with a single row loses that row. Example: a SubType row whose type-10
                    // expense rows were all filtered out is removed.
                    sb.AppendFormat(" DELETE FROM {0} WHERE FIDENTITYID IN(SELECT MAX(FIDENTITYID) AS FIDENTITYID FROM {0} ", tmpTable);
                    sb.AppendFormat(" WHERE FLINEDATATYPE <> {0} GROUP BY FPRODUCTID,FMATERIALID,FEXPTYPE HAVING COUNT(1)=1)", CostRptLineDataType.ProductType);
                    updateSqls.Add(sb.ToString());
                }
            }

            sb.Clear();
            // Any product left with a single row, which can only be its product row, is removed.
            sb.AppendFormat(" DELETE FROM {0} WHERE FIDENTITYID IN(SELECT MAX(FIDENTITYID) AS FIDENTITYID FROM {0} GROUP BY FPRODUCTID HAVING COUNT(1)=1)", tmpTable);
            updateSqls.Add(sb.ToString());

            sb.Clear();
            // Resets the flag because the user filter step afterwards marks matching rows and
            // deletes those still at 0.
            sb.AppendFormat(" update {0} set FNEEDSHOWDATA=0  ", tmpTable);
            updateSqls.Add(sb.ToString());

            // Executes the queued statements in order.
            FINDBUtils.ExecuteBatchNoTimeOut(ctx, updateSqls, 1);
        }

        /// <summary>
        /// 第一至第四步，产品级
        /// </summary>
        private void InsertCompleteWorkHourAndQtyToTable(List<SqlObject> sqlobjs, string strCurrDiffWorkHour)
        {
            // Builds one SQL template for the work-hour table and formats it twice: once for the
            // current side (FISCURPERIOD 1, current tables) and once for the comparison side (0,
            // comparison tables). The first branch takes completed quantity from the expense table
            // and the second takes completed hours from the material table. The outer GROUP BY
            // merges the two branches into one row per product key.
            string strPriodOrderInfoTable = "V_CB_PROORDERINFO";
            string costMatterialTable = "V_CB_CostMatterial";
            string costCalExpenseTable = "V_CB_CostCalExpense";
            // Without split tables, both sides read the same views and only the period parameters
            // differ.
            string strDiffOrderInfoTable = strPriodOrderInfoTable;
            string diffCostMatterialTable = costMatterialTable;
            string diffCostCalExpenseTable = costCalExpenseTable;
            // In split-table mode, each side reads the physical tables resolved for its own range.
            if (EnableSplitTable)
            {
                strPriodOrderInfoTable = FilterCondition.SplitInfoTable;
                costMatterialTable = FilterCondition.SplitCostMaterialTable;
                costCalExpenseTable = FilterCondition.SplitCostCalExpenseTable;
                strDiffOrderInfoTable = FilterCondition.SplitDiffInfoTable;
                diffCostMatterialTable = FilterCondition.SplitDiffCostMaterialTable;
                diffCostCalExpenseTable = FilterCondition.SplitDiffCostCalExpenseTable;
            }
            StringBuilder insertSql = new StringBuilder();
            // Append and AppendLine leave {0}–{4} as literal placeholders for the final
            // string.Format. AppendFormat parts are substituted immediately, so they must not
            // contain leftover braces.
            insertSql.AppendLine(" INSERT /*+append*/ INTO {0} ");
            // strInsertByFilterParameter is formatted with an empty alias, giving unqualified
            // column names for the insert list.
            insertSql.AppendFormat(" (FPRODUCTID {0},FCOMPLETEHOUR,FCOMPLETEQTY,FISCURPERIOD)", string.Format(strInsertByFilterParameter, string.Empty));
            insertSql.AppendFormat(" select TMP.FPRODUCTID {0},SUM(TMP.FCOMPLETEHOUR) AS FCOMPLETEHOUR,SUM(TMP.FCOMPLETEQTY) AS FCOMPLETEQTY", string.Format(strInsertByFilterParameter, "TMP."));
            // {1} becomes 1 for the current statement and 0 for the comparison one.
            insertSql.AppendLine(" ,{1} AS FISCURPERIOD");
            insertSql.AppendFormat(" FROM ( \n");
            // Each branch puts 0 in the other's measure, so summing after UNION ALL gives both
            // values on one row.
            insertSql.AppendFormat(" select productDime.FPRODUCTID,product.FBOMID,product.FLOT,productDime.FMTONO,product.FAUXPROPID,0 AS FCOMPLETEHOUR,");
            // Production orders take the MAX of each quantity column per order group, while other
            // order types take the SUM. Example: three rows of 100 give 100 for a production order
            // and 300 otherwise.
            insertSql.AppendFormat(" CASE WHEN productDime.FPROORDERTYPE='{0}' THEN MAX(masResult.FQUALIFIEDINQTY)+MAX(masResult.FDYSINQTY)+MAX(masResult.FWASTEINQTY)  \n", ProOrderType.ProductionOrder.ToString());
            insertSql.AppendFormat(" ELSE SUM(masResult.FQUALIFIEDINQTY)+SUM(masResult.FDYSINQTY)+SUM(masResult.FWASTEINQTY) END AS FCOMPLETEQTY ");
            // {2} is the order info table for the side being built.
            insertSql.Append(" FROM {2} product ");
            // {3} is the cost calculation expense table, the source of completed quantity.
            insertSql.Append(" INNER JOIN {3} masResult ON product.FID = masResult.FID  ");
            insertSql.AppendFormat(" INNER JOIN T_CB_PROORDERDIME productDime ON product.FProductDimeId = productDime.FProductDimeId  \n");
            insertSql.AppendFormat(" INNER JOIN T_HS_OUTACCTG acctg ON product.FACCTGID = acctg.FId  \n");
            // The first branch uses GetCurrFilterString with unsuffixed parameters. The product
            // range join and the back-order exclusion come from there.
            insertSql.AppendFormat(" {0} ", GetCurrFilterString());
            insertSql.AppendFormat(" group by product.FACCTGID, productDime.FPRODUCTID,product.FBOMID,product.FLOT,productDime.FMTONO,product.FAUXPROPID,productDime.FFORMID,productDime.FBILLID,productDime.FBILLENTRYID,productDime.FPROORDERTYPE ");
            insertSql.AppendFormat(" UNION ALL \n");
            // Completed hours are the sum of the three quantity columns from the material table
            // rows.
            insertSql.AppendFormat(" select productDime.FPRODUCTID,product.FBOMID,product.FLOT,productDime.FMTONO,product.FAUXPROPID,SUM(masResult.FQUALIFIEDINQTY)+SUM(masResult.FDYSINQTY)+SUM(masResult.FWASTEINQTY) AS FCOMPLETEHOUR,0 AS FCOMPLETEQTY ");
            insertSql.Append(" FROM {2} product ");
            // {4} is the cost material table, the source of completed hours.
            insertSql.Append(" INNER JOIN {4} masResult ON product.FID = masResult.FID  ");
            insertSql.AppendFormat(" INNER JOIN T_CB_PROORDERDIME productDime ON product.FProductDimeId = productDime.FProductDimeId  \n");
            insertSql.AppendFormat(" INNER JOIN T_HS_OUTACCTG acctg ON product.FACCTGID = acctg.FId  \n");
            // The second branch uses GetDiffFilterString and its parameters with the suffix 1.
            insertSql.AppendFormat(" {0} ", GetDiffFilterString());
            // Only material rows with FEXPTYPE '9' count towards completed hours.
            insertSql.AppendFormat(" AND masResult.FEXPTYPE='{0}' \n", 9);
            insertSql.AppendFormat(" group by product.FACCTGID, productDime.FPRODUCTID,product.FBOMID,product.FLOT,productDime.FMTONO,product.FAUXPROPID,productDime.FFORMID,productDime.FBILLID,productDime.FBILLENTRYID,productDime.FPROORDERTYPE ");

            insertSql.AppendFormat(" ) TMP ");
            // Grouping by product key plus displayed dimensions merges the hour and quantity
            // branches into one row per key.
            insertSql.AppendFormat(" group by TMP.FPRODUCTID {0} ", string.Format(strGroupByFilterParameter, "TMP."));

            // Both branches of a statement must read the same period side. paramSql1 therefore
            // gives the unsuffixed and suffixed names the same current range.
            List<SqlParam> paramSql1 = new List<SqlParam>();
            paramSql1.Add(new SqlParam("@FDIMEID", DbType.Int64, FilterCondition.DimeId));
            // Example: Year 2023 and Period 1 give 202301.
            paramSql1.Add(new SqlParam("@FSTARTACCTGID", DbType.Int64, this.FilterCondition.Year * 100 + this.FilterCondition.Period));
            paramSql1.Add(new SqlParam("@FENDACCTGID", DbType.Int64, this.FilterCondition.EndYear * 100 + this.FilterCondition.EndPeriod));

            // The suffixed copies feed GetDiffFilterString in the second branch of the current
            // statement.
            paramSql1.Add(new SqlParam("@FDIMEID1", DbType.Int64, FilterCondition.DimeId));
            paramSql1.Add(new SqlParam("@FSTARTACCTGID1", DbType.Int64, this.FilterCondition.Year * 100 + this.FilterCondition.Period));
            paramSql1.Add(new SqlParam("@FENDACCTGID1", DbType.Int64, this.FilterCondition.EndYear * 100 + this.FilterCondition.EndPeriod));

            // paramSql2 gives both name sets the comparison range.
            List<SqlParam> paramSql2 = new List<SqlParam>();
            paramSql2.Add(new SqlParam("@FDIMEID", DbType.Int64, FilterCondition.DimeId));
            paramSql2.Add(new SqlParam("@FSTARTACCTGID", DbType.Int64, this.FilterCondition.DiffYear * 100 + this.FilterCondition.DiffPeriod));
            paramSql2.Add(new SqlParam("@FENDACCTGID", DbType.Int64, this.FilterCondition.DiffEndYear * 100 + this.FilterCondition.DiffEndPeriod));

            paramSql2.Add(new SqlParam("@FDIMEID1", DbType.Int64, FilterCondition.DimeId));
            paramSql2.Add(new SqlParam("@FSTARTACCTGID1", DbType.Int64, this.FilterCondition.DiffYear * 100 + this.FilterCondition.DiffPeriod));
            paramSql2.Add(new SqlParam("@FENDACCTGID1", DbType.Int64, this.FilterCondition.DiffEndYear * 100 + this.FilterCondition.DiffEndPeriod));
            // The current statement fills {0}–{4} with the work-hour table, 1 and the current
            // tables.
            sqlobjs.Add(new SqlObject(string.Format(insertSql.ToString(), strCurrDiffWorkHour, 1, strPriodOrderInfoTable, costCalExpenseTable, costMatterialTable), paramSql1));
            // The comparison statement uses 0 and the comparison tables.
            sqlobjs.Add(new SqlObject(string.Format(insertSql.ToString(), strCurrDiffWorkHour, 0, strDiffOrderInfoTable, diffCostCalExpenseTable, diffCostMatterialTable), paramSql2));
        }

        /// <summary>
        /// 插入材料耗用
        /// </summary>
        private void InsertMaterialUsedToTable(List<SqlObject> sqlobjs, string strMaterialUsed)
        {
            // Fills the material usage table in one statement. The current branch reads the
            // current tables with GetCurrFilterString and the comparison branch reads the
            // comparison tables with GetDiffFilterString. GetSqlParams supplies the current range
            // to the unsuffixed names and the comparison range to the suffixed ones.
            string strPriodOrderInfoTable = "V_CB_PROORDERINFO";
            string costMatterialTable = "V_CB_CostMatterial";
            string costMatterialDetailTable = "V_CB_COSTMATTERIALDETAIL";
            string strPriodOrderInfoTable1 = "V_CB_PROORDERINFO";
            string costMatterialTable1 = "V_CB_CostMatterial";
            string costMatterialDetailTable1 = "V_CB_COSTMATTERIALDETAIL";
            if (EnableSplitTable)
            {
                strPriodOrderInfoTable = FilterCondition.SplitInfoTable;
                costMatterialTable = FilterCondition.SplitCostMaterialTable;
                costMatterialDetailTable = FilterCondition.SplitCostMaterialDetailTable;
                strPriodOrderInfoTable1 = FilterCondition.SplitDiffInfoTable;
                costMatterialTable1 = FilterCondition.SplitDiffCostMaterialTable;
                costMatterialDetailTable1 = FilterCondition.SplitDiffCostMaterialDetailTable;
            }
            // These fragments stay empty outside cost-item mode, so the statement then has no cost
            // item column.
            string strInsertCostItemKey = string.Empty;
            string strSelectCostItemKey = string.Empty;
            string strGroupByCostItemKey = string.Empty;
            string strJoinCostItemAlias = string.Empty;
            // In cost-item mode, FCOSTITEMID is added to the insert list, the inner select and
            // grouping, and the outer grouping.
            if (this.FilterCondition.ShowWay == CBCA_RptCostShowType.Product_CostItem_Expense_Material)
            {
                strInsertCostItemKey = ",FCOSTITEMID";
                strJoinCostItemAlias = " ,materDetail.FCOSTITEMID";
                // isnull turns a missing left-joined detail into cost item 0.
                strSelectCostItemKey = " ,isnull(materDetail.FCOSTITEMID,0) as FCOSTITEMID";
                strGroupByCostItemKey = " ,TMP.FCOSTITEMID";
            }
            StringBuilder sbSql = new StringBuilder();
            // The detail table is left-joined, so material rows without detail still appear.
            string sqlString = string.Format(@" FROM {0} product 
                                                   INNER JOIN {1} masResult ON product.FID = masResult.FID
                                                   LEFT JOIN {2} materDetail on masResult.FENTRYID =materDetail.FEntryId
                                                   INNER JOIN T_CB_PROORDERDIME productDime ON product.FProductDimeId = productDime.FProductDimeId
                                                   INNER JOIN T_HS_OUTACCTG acctg ON product.FACCTGID = acctg.FId ",
                strPriodOrderInfoTable, costMatterialTable, costMatterialDetailTable);

            string sqlString1 = string.Format(@" FROM {0} product 
                                                   INNER JOIN {1} masResult ON product.FID = masResult.FID
                                                   LEFT JOIN {2} materDetail on masResult.FENTRYID =materDetail.FEntryId
                                                   INNER JOIN T_CB_PROORDERDIME productDime ON product.FProductDimeId = productDime.FProductDimeId
                                                   INNER JOIN T_HS_OUTACCTG acctg ON product.FACCTGID = acctg.FId ",
 strPriodOrderInfoTable1, costMatterialTable1, costMatterialDetailTable1);

            // The inner grouping includes the accounting period and order dimensions. The outer
            // query regroups to the product key.
            string sqlGroup = string.Format(@" GROUP BY product.FACCTGID, productDime.FPRODUCTID,product.FBOMID,product.FLOT,productDime.FMTONO,product.FAUXPROPID,masResult.FMATERIALID,masResult.FEXPTYPE {0} ", strJoinCostItemAlias);

            // Column order here must match the outer select below.
            sbSql.AppendFormat(" INSERT INTO {0} (FPRODUCTID {1},FMATERIALID,FCURRCOMPLETEQTY,FDIFFCOMPLETEQTY,FEXPTYPE {2}) \n", strMaterialUsed, string.Format(strInsertByFilterParameter, string.Empty), strInsertCostItemKey);
            sbSql.AppendFormat(" select TMP.FPRODUCTID {0},TMP.FMATERIALID, \n", string.Format(strInsertByFilterParameter, "TMP."));
            sbSql.AppendFormat(" SUM(TMP.FCURRCOMPLETEQTY) AS FCURRCOMPLETEQTY, \n");
            sbSql.AppendFormat(" SUM(TMP.FDIFFCOMPLETEQTY) AS FDIFFCOMPLETEQTY,TMP.FEXPTYPE {0} \n", strSelectCostItemKey);
            sbSql.AppendFormat(" FROM ( \n");
            sbSql.AppendFormat(" select productDime.FPRODUCTID,product.FBOMID,product.FLOT,productDime.FMTONO,product.FAUXPROPID,masResult.FMATERIALID, \n");
            // The quantity is weighted by the detail's share of the material amount. Example: a
            // material quantity of 50, a material amount of 1000 and a detail amount of 250 give
            // 12.5. When the material amount is 0, the full quantity counts (factor 1).
            sbSql.AppendFormat(" sum((masResult.FQualifiedInQty+masResult.FDysInQty+masResult.FWasteInQty)*(case when masResult.FQualifiedInAmount+masResult.FDysInAmount+masResult.FWasteInAmount=0 then 1 else (materDetail.FQualifiedInAmount+materDetail.FDysInAmount+materDetail.FWasteInAmount)/(masResult.FQualifiedInAmount+masResult.FDysInAmount+masResult.FWasteInAmount) end)) AS FCURRCOMPLETEQTY, ");
            sbSql.AppendFormat(" 0 AS FDIFFCOMPLETEQTY, \n");
            sbSql.AppendFormat(" masResult.FEXPTYPE {0} \n", strJoinCostItemAlias);
            // The current branch is followed by the group-by clause shared with the comparison
            // branch.
            sbSql.AppendFormat(" {0} {1} {2} ", sqlString, GetCurrFilterString(), sqlGroup);

            // The comparison branch mirrors the current one with the quantities in the other
            // column.
            sbSql.AppendFormat(" UNION ALL \n");
            sbSql.AppendFormat(" select productDime.FPRODUCTID,product.FBOMID,product.FLOT,productDime.FMTONO,product.FAUXPROPID,masResult.FMATERIALID, \n");
            sbSql.AppendFormat(" 0 AS FCURRCOMPLETEQTY, \n");
            sbSql.AppendFormat(" sum((masResult.FQualifiedInQty+masResult.FDysInQty+masResult.FWasteInQty)*(case when masResult.FQualifiedInAmount+masResult.FDysInAmount+masResult.FWasteInAmount=0 then 1 else (materDetail.FQualifiedInAmount+materDetail.FDysInAmount+materDetail.FWasteInAmount)/(masResult.FQualifiedInAmount+masResult.FDysInAmount+masResult.FWasteInAmount) end)) AS FDIFFCOMPLETEQTY, ");
            sbSql.AppendFormat(" masResult.FEXPTYPE {0} \n", strJoinCostItemAlias);
            sbSql.AppendFormat(" {0} {1} {2} ", sqlString1, GetDiffFilterString(), sqlGroup);
            sbSql.AppendFormat(" ) TMP \n");
            // Merges both branches into one row per product key, material and exp type, plus cost
            // item in cost-item mode.
            sbSql.AppendFormat(" group by TMP.FPRODUCTID {0},TMP.FMATERIALID,TMP.FEXPTYPE {1} \n", string.Format(strGroupByFilterParameter, "TMP."), strGroupByCostItemKey);
            // GetSqlParams supplies both the unsuffixed and suffixed period parameters.
            List<SqlParam> paramSql = GetSqlParams();
            sqlobjs.Add(new SqlObject(sbSql.ToString(), paramSql));
        }

        /// <summary>
        /// 取出产品汇总行
        /// </summary>
        private void InsertSumProductToTable(List<SqlObject> sqlobjs, string strTempTable)
        {
            // Inserts the product rows. Cost and completion come from the cost calculation expense
            // table, and the completed quantity uses the MAX rule for production orders. The
            // derived product table keeps only orders that have material detail rows, and only
            // those with an expense in the bounds when expense bounds are set. DISTINCT lists each
            // order once however many detail rows it has.
            string strPriodOrderInfoTable = "V_CB_PROORDERINFO";
            string strCostCalExpenseTable = "V_CB_CostCalExpense";
            string strPriodOrderInfoTable1 = "V_CB_PROORDERINFO";
            string strCostCalExpenseTable1 = "V_CB_CostCalExpense";
            string strCostMatterialTable = "V_CB_CostMatterial";
            string strCostMatterialTable1 = "V_CB_COSTMATTERIALDETAIL";
            string strCostMatterialTable2 = "V_CB_CostMatterial";
            string strCostMatterialTable3 = "V_CB_COSTMATTERIALDETAIL";
            // In split-table mode, the current and comparison sides each use their own resolved
            // tables.
            if (EnableSplitTable)
            {
                strPriodOrderInfoTable = FilterCondition.SplitInfoTable;
                strCostCalExpenseTable = FilterCondition.SplitCostCalExpenseTable;
                strPriodOrderInfoTable1 = FilterCondition.SplitDiffInfoTable;
                strCostCalExpenseTable1 = FilterCondition.SplitDiffCostCalExpenseTable;
                strCostMatterialTable = FilterCondition.SplitCostMaterialTable;
                strCostMatterialTable1 = FilterCondition.SplitCostMaterialDetailTable;
                strCostMatterialTable2 = FilterCondition.SplitDiffCostMaterialTable;
                strCostMatterialTable3 = FilterCondition.SplitDiffCostMaterialDetailTable;
            }

            // Without expense bounds, any order with material detail qualifies.
            string strExpenseFilter = string.Empty;
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.StartExpenseItemNumber) || !ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.EndExpenseItemNumber))
            {
                // The filter is placed inside the derived table, so it restricts which orders
                // count, not which expense rows are summed.
                strExpenseFilter = string.Format(" INNER JOIN T_BD_EXPENSE EXP ON EXP.FEXPID= COSTMD.FEXPENSESITEMID WHERE EXP.FNUMBER>='{0}' AND EXP.FNUMBER<='{1}' ", EscapeSqlValue(FilterCondition.StartExpenseItemNumber), EscapeSqlValue(this.FilterCondition.EndExpenseItemNumber));
            }
            StringBuilder sbSql = new StringBuilder();
            // The material tables serve only to qualify orders. The amounts are read from
            // masResult.
            string curSQLTableStr = string.Format(@" FROM (SELECT DISTINCT product1.FID, product1.FProductDimeId,product1.FACCTGID,product1.FAUXPROPID,product1.FLOT,product1.FBOMID,product1.FENDINITKEY FROM {0} product1 
                                                   INNER JOIN {2} COSTM ON product1.FID = COSTM.FID
                                                   INNER JOIN {3} COSTMD ON COSTM.FENTRYID = COSTMD.FENTRYID {4}) product
                                                   INNER JOIN {1} masResult ON product.FID = masResult.FID
                                                   INNER JOIN T_CB_PROORDERDIME productDime ON product.FProductDimeId = productDime.FProductDimeId
                                                   INNER JOIN T_HS_OUTACCTG acctg ON product.FACCTGID = acctg.FId 
                                                   ", strPriodOrderInfoTable, strCostCalExpenseTable, strCostMatterialTable, strCostMatterialTable1, strExpenseFilter);
            string diffSQLTableStr = string.Format(@" FROM (SELECT DISTINCT product1.FID, product1.FProductDimeId,product1.FACCTGID,product1.FAUXPROPID,product1.FLOT,product1.FBOMID,product1.FENDINITKEY FROM {0} product1 
                                                   INNER JOIN {2} COSTM ON product1.FID = COSTM.FID
                                                   INNER JOIN {3} COSTMD ON COSTM.FENTRYID = COSTMD.FENTRYID {4}) product
                                                   INNER JOIN {1} masResult ON product.FID = masResult.FID
                                                   INNER JOIN T_CB_PROORDERDIME productDime ON product.FProductDimeId = productDime.FProductDimeId
                                                   INNER JOIN T_HS_OUTACCTG acctg ON product.FACCTGID = acctg.FId 
                                                    ", strPriodOrderInfoTable1, strCostCalExpenseTable1, strCostMatterialTable2, strCostMatterialTable3, strExpenseFilter);
            // Grouping per order within each accounting period lets the production order MAX rule
            // apply per order.
            string sqlGroup = string.Format(@" GROUP BY product.FACCTGID, productDime.FPRODUCTID,productDime.FFORMID,productDime.FBILLID,productDime.FBILLENTRYID,productDime.FPROORDERTYPE {0}", string.Format(this.strGroupByFilterParameter, string.Empty));

            // GetInsertSql gives the positional column list that the SELECT below must match.
            sbSql.AppendFormat(this.GetInsertSql(strTempTable));
            // Product rows carry cost item 0, material 0 and expense 0 so the report's blanking
            // rules treat them as product rows.
            sbSql.AppendFormat(" SELECT FPRODUCTID,baseunit.FBaseUnitId {0} ,0 AS FCOSTITEMID,' ' AS FCOSTITEMID_FNUMBER,0 AS FMATERIALID,0 AS FEXPENSEITEMID,N' ' AS FEXPENSEITEMFIELD_FNUMBER, \n", string.Format(this.strSelectByFilterParameter, "TMP."));
            sbSql.AppendFormat(" 0 AS FCURRUSEDHOUR,0 AS FCURRPRICE,SUM(FCURRCOSTAMOUNT) AS FCURRCOSTAMOUNT, \n");
            sbSql.AppendFormat(" 0 AS FDIFFUSEDHOUR,0 AS FDIFFPRICE,SUM(FDIFFCOSTAMOUNT) AS FDIFFCOSTAMOUNT, \n");
            sbSql.AppendFormat(" SUM(FCURRCOMPLETEQTY) AS FCURRCOMPLETEQTY,SUM(FCURRCOMPLETEAMOUNT) AS FCURRCOMPLETEAMOUNT,");
            sbSql.AppendFormat(" SUM(FDIFFCOMPLETEQTY) AS FDIFFCOMPLETEQTY,SUM(FDIFFCOMPLETEAMOUNT) AS FDIFFCOMPLETEAMOUNT,");
            sbSql.AppendFormat(" 0 AS FQUANTITYDIFF,0 AS FPRICEDIFF,(SUM(FCURRCOSTAMOUNT)-SUM(FDIFFCOSTAMOUNT)) AS FTOTALDIFFAMOUNT, \n");
            // FQTYDIGITS takes the currency's price digits, FAMOUNTDIGITS is 10 and FEXPTYPE is
            // '0'.
            sbSql.AppendFormat(" CURR.FPRICEDIGITS AS FQTYDIGITS,CURR.FPRICEDIGITS,10 AS FAMOUNTDIGITS,'0' AS FEXPTYPE,{0} AS FLINEDATATYPE \n", CostRptLineDataType.ProductType);
            // FIDENTITYID numbers rows within this statement only, ordered by product key.
            sbSql.AppendFormat(" ,(ROW_NUMBER() OVER(ORDER BY FPRODUCTID {0})) AS FIDENTITYID ", string.Format(this.strGroupByFilterParameter, "TMP."));
            sbSql.AppendFormat(" FROM ( \n");
            sbSql.AppendFormat(" select productDime.FPRODUCTID AS FPRODUCTID {0} \n", string.Format(this.strSelectByFilterParameter, string.Empty));
            // The current cost amount and the current completed amount are the same sum. The first
            // later becomes a unit cost while the second stays a total.
            sbSql.AppendFormat(" ,SUM(masResult.FQUALIFIEDINAMOUNT)+SUM(masResult.FDYSINAMOUNT)+SUM(masResult.FWASTEINAMOUNT) AS FCURRCOSTAMOUNT, \n");
            sbSql.AppendFormat(" 0 AS FDIFFCOSTAMOUNT, \n");
            // Same MAX-or-SUM rule as the work-hour table.
            sbSql.AppendFormat(" CASE WHEN productDime.FPROORDERTYPE='{0}' THEN MAX(masResult.FQUALIFIEDINQTY)+MAX(masResult.FDYSINQTY)+MAX(masResult.FWASTEINQTY)  \n", ProOrderType.ProductionOrder.ToString());
            sbSql.AppendFormat(" ELSE SUM(masResult.FQUALIFIEDINQTY)+SUM(masResult.FDYSINQTY)+SUM(masResult.FWASTEINQTY) END AS FCURRCOMPLETEQTY,");
            sbSql.AppendFormat(" SUM(masResult.FQUALIFIEDINAMOUNT)+SUM(masResult.FDYSINAMOUNT)+SUM(masResult.FWASTEINAMOUNT) AS FCURRCOMPLETEAMOUNT, \n");
            sbSql.AppendFormat(" 0 AS FDIFFCOMPLETEQTY,0 AS FDIFFCOMPLETEAMOUNT ");
            sbSql.AppendFormat(" {0} {1} {2} ", curSQLTableStr, GetCurrFilterString(), sqlGroup);
            // The comparison branch puts its values in the comparison columns and zeros elsewhere.
            sbSql.AppendFormat(" UNION ALL \n");
            sbSql.AppendFormat(" select productDime.FPRODUCTID AS FPRODUCTID {0} \n", string.Format(this.strSelectByFilterParameter, string.Empty));
            sbSql.AppendFormat(" ,0 AS FCURRCOSTAMOUNT, \n");
            sbSql.AppendFormat(" SUM(masResult.FQUALIFIEDINAMOUNT)+SUM(masResult.FDYSINAMOUNT)+SUM(masResult.FWASTEINAMOUNT) AS FDIFFCOSTAMOUNT, \n");
            sbSql.AppendFormat(" 0 AS FCURRCOMPLETEQTY,0 AS FCURRCOMPLETEAMOUNT, \n");
            sbSql.AppendFormat(" CASE WHEN productDime.FPROORDERTYPE='{0}' THEN MAX(masResult.FQUALIFIEDINQTY)+MAX(masResult.FDYSINQTY)+MAX(masResult.FWASTEINQTY)  \n", ProOrderType.ProductionOrder.ToString());
            sbSql.AppendFormat(" ELSE SUM(masResult.FQUALIFIEDINQTY)+SUM(masResult.FDYSINQTY)+SUM(masResult.FWASTEINQTY) END AS FDIFFCOMPLETEQTY,");
            sbSql.AppendFormat(" SUM(masResult.FQUALIFIEDINAMOUNT)+SUM(masResult.FDYSINAMOUNT)+SUM(masResult.FWASTEINAMOUNT) AS FDIFFCOMPLETEAMOUNT");
            sbSql.AppendFormat(" {0} {1} {2} ", diffSQLTableStr, GetDiffFilterString(), sqlGroup);
            sbSql.AppendFormat(" ) TMP \n");
            // The inner joins drop products that have no material or base data record.
            sbSql.AppendFormat(" INNER JOIN t_bd_Material product_M ON TMP.FPRODUCTID = product_M.FMATERIALID  \n");
            sbSql.AppendFormat(" INNER JOIN T_BD_MATERIALBASE baseunit ON baseunit.FMaterialId = product_M.FMATERIALID  \n");
            // The currency join supplies FPRICEDIGITS for the digit columns.
            sbSql.AppendFormat(" INNER JOIN T_BD_CURRENCY CURR ON CURR.FCURRENCYID={0} \n", ((AbstractFilterCondition)FilterCondition).CurrencyId);
            // The outer GROUP BY merges the current and comparison branches into one product row
            // per product key.
            sbSql.AppendFormat(" GROUP BY TMP.FPRODUCTID,baseunit.FBaseUnitId {0} \n", string.Format(this.strGroupByFilterParameter, "TMP."));
            sbSql.AppendFormat(" ,CURR.FPRICEDIGITS ");

            // GetSqlParams supplies the current range for the first branch and the comparison
            // range for the second.
            sqlobjs.Add(new SqlObject(sbSql.ToString(), GetSqlParams()));
        }

        /// <summary>
        /// 取单项目
        /// </summary>
        private void InsertCostItemToTable(List<SqlObject> sqlobjs, string strTempTable)
        {
            // Runs only in cost-item-expense-material mode. It inserts one MainType row per
            // product key and cost item, from the expense detail table.
            if (this.FilterCondition.ShowWay != CBCA_RptCostShowType.Product_CostItem_Expense_Material)
            {
                return;
            }
            // Table names are resolved the same way as in the other inserts.
            string strPriodOrderInfoTable = "V_CB_PROORDERINFO";
            string strCostCalExpenseTable = "V_CB_CostCalExpense";
            string strCostCalExpenseTable1 = "V_CB_CostCalExpenseDetail";
            string strPriodOrderInfoTable1 = "V_CB_PROORDERINFO";
            string strCostCalExpenseTable2 = "V_CB_CostCalExpense";
            string strCostCalExpenseTable3 = "V_CB_CostCalExpenseDetail";
            if (EnableSplitTable)
            {
                strPriodOrderInfoTable = FilterCondition.SplitInfoTable;
                strCostCalExpenseTable = FilterCondition.SplitCostCalExpenseTable;
                strCostCalExpenseTable1 = FilterCondition.SplitCostCalExpenseDetailTable;
                strPriodOrderInfoTable1 = FilterCondition.SplitDiffInfoTable;
                strCostCalExpenseTable2 = FilterCondition.SplitDiffCostCalExpenseTable;
                strCostCalExpenseTable3 = FilterCondition.SplitDiffCostCalExpenseDetailTable;
            }
            StringBuilder sbSql = new StringBuilder();
            // Each expense detail row is joined to its cost item master to get the cost item
            // number.
            string curSQLTableStr = string.Format(@" FROM {0} product 
                                                   INNER JOIN T_CB_PROORDERDIME productDime ON product.FProductDimeId = productDime.FProductDimeId
                                                   INNER JOIN T_HS_OUTACCTG acctg ON product.FACCTGID = acctg.FId
                                                   INNER JOIN {1} EXPE ON product.FID = EXPE.FID
                                                   INNER JOIN {2} EXPED ON EXPE.FENTRYID = EXPED.FENTRYID 
                                                   INNER JOIN {3} COSTITEM ON EXPED.FCOSTITEMID=COSTITEM.FCOSTITEMID", strPriodOrderInfoTable, strCostCalExpenseTable, strCostCalExpenseTable1, "T_HS_COSTITEM");
            string diffSQLTableStr = string.Format(@" FROM {0} product 
                                                   INNER JOIN T_CB_PROORDERDIME productDime ON product.FProductDimeId = productDime.FProductDimeId
                                                   INNER JOIN T_HS_OUTACCTG acctg ON product.FACCTGID = acctg.FId
                                                   INNER JOIN {1} EXPE ON product.FID = EXPE.FID
                                                   INNER JOIN {2} EXPED ON EXPE.FENTRYID = EXPED.FENTRYID 
                                                   INNER JOIN {3} COSTITEM ON EXPED.FCOSTITEMID=COSTITEM.FCOSTITEMID", strPriodOrderInfoTable1, strCostCalExpenseTable2, strCostCalExpenseTable3, "T_HS_COSTITEM");
            // Grouping by cost item ID and number yields one row per cost item.
            string sqlGroup = string.Format(@" GROUP BY productDime.FPRODUCTID,EXPED.FCOSTITEMID,COSTITEM.FNUMBER {0} ", string.Format(strGroupByFilterParameter, string.Empty));
            sbSql.AppendFormat(this.GetInsertSql(strTempTable));
            // Cost item rows carry material 0 and expense 0.
            sbSql.AppendFormat(" SELECT TMP.FPRODUCTID,baseunit.FBaseUnitId {0} ,TMP.FCOSTITEMID,TMP.FCOSTITEMID_FNUMBER,0 AS FMATERIALID,0 AS FEXPENSEITEMID,N' ' AS FEXPENSEITEMFIELD_FNUMBER, \n",
                string.Format(this.strSelectByFilterParameter, "TMP."));
            sbSql.AppendFormat(" 0 AS FCURRUSEDHOUR,0 AS FCURRPRICE,SUM(TMP.FCURRCOSTAMOUNT) AS FCURRCOSTAMOUNT, \n");
            sbSql.AppendFormat(" 0 AS FDIFFUSEDHOUR,0 AS FDIFFPRICE,SUM(TMP.FDIFFCOSTAMOUNT) AS FDIFFCOSTAMOUNT, \n");
            // The completed quantity stays 0. Only the product row carries quantities.
            sbSql.AppendFormat(" 0 AS FCURRCOMPLETEQTY,SUM(FCURRCOMPLETEAMOUNT) AS FCURRCOMPLETEAMOUNT,");
            sbSql.AppendFormat(" 0 AS FDIFFCOMPLETEQTY,SUM(FDIFFCOMPLETEAMOUNT) AS FDIFFCOMPLETEAMOUNT,");
            sbSql.AppendFormat(" 0 AS FQUANTITYDIFF,0 AS FPRICEDIFF,(SUM(TMP.FCURRCOSTAMOUNT)-SUM(TMP.FDIFFCOSTAMOUNT)) AS FTOTALDIFFAMOUNT, \n");
            // These rows are of type MainType, the level that AdjustCostItemTypeByPro reconciles.
            sbSql.AppendFormat(" CURR.FPRICEDIGITS AS FQTYDIGITS,CURR.FPRICEDIGITS,10 AS FAMOUNTDIGITS,'0' AS FEXPTYPE,{0} AS FLINEDATATYPE \n", CostRptLineDataType.MainType);
            sbSql.AppendFormat(" ,(ROW_NUMBER() OVER(ORDER BY FPRODUCTID {0})) AS FIDENTITYID \n", string.Format(this.strGroupByFilterParameter, "TMP."));
            sbSql.AppendFormat(" FROM ( \n");
            sbSql.AppendFormat(" select productDime.FPRODUCTID AS FPRODUCTID {0} \n", string.Format(this.strSelectByFilterParameter, string.Empty));
            sbSql.AppendFormat(" ,EXPED.FCOSTITEMID, COSTITEM.FNUMBER AS FCOSTITEMID_FNUMBER, \n");
            sbSql.AppendFormat(" SUM(EXPED.FQUALIFIEDINAMOUNT)+SUM(EXPED.FDYSINAMOUNT)+SUM(EXPED.FWASTEINAMOUNT) AS FCURRCOSTAMOUNT, \n");
            sbSql.AppendFormat(" 0 AS FDIFFCOSTAMOUNT, \n");
            sbSql.AppendFormat(" SUM(EXPED.FQUALIFIEDINAMOUNT)+SUM(EXPED.FDYSINAMOUNT)+SUM(EXPED.FWASTEINAMOUNT) AS FCURRCOMPLETEAMOUNT, \n");
            sbSql.AppendFormat(" 0 AS FDIFFCOMPLETEAMOUNT \n");
            sbSql.AppendFormat(" {0} {1} {2} ", curSQLTableStr, GetCurrFilterString(), sqlGroup);
            sbSql.AppendFormat(" UNION ALL \n");
            sbSql.AppendFormat(" select productDime.FPRODUCTID AS FPRODUCTID {0} \n", string.Format(this.strSelectByFilterParameter, string.Empty));
            sbSql.AppendFormat(" ,EXPED.FCOSTITEMID, COSTITEM.FNUMBER AS FCOSTITEMID_FNUMBER, \n");
            sbSql.AppendFormat(" 0 AS FCURRCOSTAMOUNT, \n");
            sbSql.AppendFormat(" SUM(EXPED.FQUALIFIEDINAMOUNT)+SUM(EXPED.FDYSINAMOUNT)+SUM(EXPED.FWASTEINAMOUNT) AS FDIFFCOSTAMOUNT, \n");
            sbSql.AppendFormat(" 0 AS FCURRCOMPLETEAMOUNT,");
            sbSql.AppendFormat(" SUM(EXPED.FQUALIFIEDINAMOUNT)+SUM(EXPED.FDYSINAMOUNT)+SUM(EXPED.FWASTEINAMOUNT) AS FDIFFCOMPLETEAMOUNT \n");
            sbSql.AppendFormat(" {0} {1} {2} ", diffSQLTableStr, GetDiffFilterString(), sqlGroup);
            sbSql.AppendFormat(" ) TMP \n");
            sbSql.AppendFormat(" INNER JOIN t_bd_Material product_M ON TMP.FPRODUCTID = product_M.FMATERIALID  \n");
            sbSql.AppendFormat(" INNER JOIN T_BD_MATERIALBASE baseunit ON baseunit.FMaterialId = product_M.FMATERIALID  \n");
            sbSql.AppendFormat(" INNER JOIN T_BD_CURRENCY CURR ON CURR.FCURRENCYID={0} \n", ((AbstractFilterCondition)FilterCondition).CurrencyId);
            // Merges both sides per product key and cost item.
            sbSql.AppendFormat(" GROUP BY TMP.FPRODUCTID,baseunit.FBaseUnitId {0} ,TMP.FCOSTITEMID,TMP.FCOSTITEMID_FNUMBER \n", string.Format(this.strGroupByFilterParameter, "TMP."));
            sbSql.AppendFormat(" ,CURR.FPRICEDIGITS ");
            sqlobjs.Add(new SqlObject(sbSql.ToString(), GetSqlParams()));
        }

        /// <summary>
        /// 插入汇总数据(子项物料类型/费用内子项物料)
        /// </summary>
        private void InsertSumForMaterialToTable(List<SqlObject> sqlobjs, string strTempTable)
        {
            // Inserts one MainType row per product key and exp type from material detail. The
            // inner query also groups by expense item so that ExpenseWhere can filter by expense
            // number before the outer query regroups by exp type alone.
            string strPriodOrderInfoTable = "V_CB_PROORDERINFO";
            string strCostMatterialTable = "V_CB_CostMatterial";
            string strCostMatterialTable1 = "V_CB_CostMatterialDetail";
            string strPriodOrderInfoTable1 = "V_CB_PROORDERINFO";
            string strCostMatterialTable2 = "V_CB_CostMatterial";
            string strCostMatterialTable3 = "V_CB_CostMatterialDetail";
            if (EnableSplitTable)
            {
                strPriodOrderInfoTable = FilterCondition.SplitInfoTable;
                strCostMatterialTable = FilterCondition.SplitCostMaterialTable;
                strCostMatterialTable1 = FilterCondition.SplitCostMaterialDetailTable;
                strPriodOrderInfoTable1 = FilterCondition.SplitDiffInfoTable;
                strCostMatterialTable2 = FilterCondition.SplitDiffCostMaterialTable;
                strCostMatterialTable3 = FilterCondition.SplitDiffCostMaterialDetailTable;
            }
            // Runs only in cost-item-and-expense mode with materials shown. In any other mode, no
            // MainType rows come from here.
            if (this.FilterCondition.ShowWay != CBCA_RptCostShowType.Product_CostItem_Expense || !FilterCondition.IsShowMaterial)
            {
                return;
            }
            StringBuilder sbSql = new StringBuilder();
            // The material and material detail tables supply the amounts per exp type.
            string curSQLTableStr = string.Format(@" FROM {0} product 
                                                   INNER JOIN T_CB_PROORDERDIME productDime ON product.FProductDimeId = productDime.FProductDimeId
                                                   INNER JOIN T_HS_OUTACCTG acctg ON product.FACCTGID = acctg.FId
                                                   INNER JOIN {1} COSTM ON product.FID = COSTM.FID
                                                   INNER JOIN {2} COSTMD ON COSTM.FENTRYID = COSTMD.FENTRYID ", strPriodOrderInfoTable, strCostMatterialTable, strCostMatterialTable1);
            string diffSQLTableStr = string.Format(@" FROM {0} product 
                                                   INNER JOIN T_CB_PROORDERDIME productDime ON product.FProductDimeId = productDime.FProductDimeId
                                                   INNER JOIN T_HS_OUTACCTG acctg ON product.FACCTGID = acctg.FId
                                                   INNER JOIN {1} COSTM ON product.FID = COSTM.FID
                                                   INNER JOIN {2} COSTMD ON COSTM.FENTRYID = COSTMD.FENTRYID ", strPriodOrderInfoTable1, strCostMatterialTable2, strCostMatterialTable3);
            // Grouping by expense item inside each exp type is what allows the expense filter to
            // remove individual expense items.
            string sqlGroup = string.Format(@" GROUP BY productDime.FPRODUCTID,COSTM.FEXPTYPE,COSTMD.FEXPENSESITEMID {0} ", string.Format(strGroupByFilterParameter, string.Empty));

            sbSql.AppendFormat(this.GetInsertSql(strTempTable));
            // These rows carry material 0, so they group apart from SubType rows.
            sbSql.AppendFormat(" SELECT TMP.FPRODUCTID,baseunit.FBaseUnitId {0} ,0 AS FCOSTITEMID,' ' AS FCOSTITEMID_FNUMBER,0 AS FMATERIALID,0 AS FEXPENSEITEMID,N' ' AS FEXPENSEITEMFIELD_FNUMBER, \n", string.Format(this.strSelectByFilterParameter, "TMP."));
            sbSql.AppendFormat(" 0 AS FCURRUSEDHOUR,0 AS FCURRPRICE,SUM(TMP.FCURRCOSTAMOUNT) AS FCURRCOSTAMOUNT, \n");
            sbSql.AppendFormat(" 0 AS FDIFFUSEDHOUR,0 AS FDIFFPRICE,SUM(TMP.FDIFFCOSTAMOUNT) AS FDIFFCOSTAMOUNT, \n");
            sbSql.AppendFormat(" 0 AS FCURRCOMPLETEQTY,SUM(FCURRCOMPLETEAMOUNT) AS FCURRCOMPLETEAMOUNT,");
            sbSql.AppendFormat(" 0 AS FDIFFCOMPLETEQTY,SUM(FDIFFCOMPLETEAMOUNT) AS FDIFFCOMPLETEAMOUNT,");
            sbSql.AppendFormat(" 0 AS FQUANTITYDIFF,0 AS FPRICEDIFF,(SUM(TMP.FCURRCOSTAMOUNT)-SUM(TMP.FDIFFCOSTAMOUNT)) AS FTOTALDIFFAMOUNT, \n");
            // FEXPTYPE comes from the data. UpdateRptTable later uses it to choose the subtotal
            // caption.
            sbSql.AppendFormat(" CURR.FPRICEDIGITS AS FQTYDIGITS,CURR.FPRICEDIGITS,10 AS FAMOUNTDIGITS,TMP.FEXPTYPE,{0} AS FLINEDATATYPE \n", CostRptLineDataType.MainType);
            sbSql.AppendFormat(" ,(ROW_NUMBER() OVER(ORDER BY FPRODUCTID {0})) AS FIDENTITYID \n", string.Format(this.strGroupByFilterParameter, "TMP."));
            sbSql.AppendFormat(" FROM ( \n");
            sbSql.AppendFormat(" SELECT productDime.FPRODUCTID AS FPRODUCTID {0} \n", string.Format(this.strSelectByFilterParameter, string.Empty));
            // FEXPENSESITEMID is aliased FEXPENSEITEMID so ExpenseWhere can join on
            // TMP.FEXPENSEITEMID.
            sbSql.AppendFormat(" ,COSTM.FEXPTYPE,COSTMD.FEXPENSESITEMID AS FEXPENSEITEMID, \n");
            sbSql.AppendFormat(" SUM(COSTMD.FQUALIFIEDINAMOUNT)+SUM(COSTMD.FDYSINAMOUNT)+SUM(COSTMD.FWASTEINAMOUNT) AS FCURRCOSTAMOUNT, \n");
            sbSql.AppendFormat(" 0 AS FDIFFCOSTAMOUNT, \n");
            sbSql.AppendFormat(" SUM(COSTMD.FQUALIFIEDINAMOUNT)+SUM(COSTMD.FDYSINAMOUNT)+SUM(COSTMD.FWASTEINAMOUNT) AS FCURRCOMPLETEAMOUNT, \n");
            sbSql.AppendFormat(" 0 AS FDIFFCOMPLETEAMOUNT \n");
            sbSql.AppendFormat(" {0} {1} {2} ", curSQLTableStr, GetCurrFilterString(), sqlGroup);
            sbSql.AppendFormat(" UNION ALL \n");
            sbSql.AppendFormat(" SELECT productDime.FPRODUCTID AS FPRODUCTID {0} \n", string.Format(this.strSelectByFilterParameter, string.Empty));
            sbSql.AppendFormat(" ,COSTM.FEXPTYPE, COSTMD.FEXPENSESITEMID AS FEXPENSEITEMID,\n");
            sbSql.AppendFormat(" 0 AS FCURRCOSTAMOUNT, \n");
            sbSql.AppendFormat(" SUM(COSTMD.FQUALIFIEDINAMOUNT)+SUM(COSTMD.FDYSINAMOUNT)+SUM(COSTMD.FWASTEINAMOUNT) AS FDIFFCOSTAMOUNT, \n");
            sbSql.AppendFormat(" 0 AS FCURRCOMPLETEAMOUNT, \n");
            sbSql.AppendFormat(" SUM(COSTMD.FQUALIFIEDINAMOUNT)+SUM(COSTMD.FDYSINAMOUNT)+SUM(COSTMD.FWASTEINAMOUNT) AS FDIFFCOMPLETEAMOUNT \n");
            sbSql.AppendFormat(" {0} {1} {2} ", diffSQLTableStr, GetDiffFilterString(), sqlGroup);
            sbSql.AppendFormat(" ) TMP \n");
            sbSql.AppendFormat(" INNER JOIN t_bd_Material product_M ON TMP.FPRODUCTID = product_M.FMATERIALID  \n");
            sbSql.AppendFormat(" INNER JOIN T_BD_MATERIALBASE baseunit ON baseunit.FMaterialId = product_M.FMATERIALID  \n");
            // ExpenseWhere appends an inner join to the expense master and a WHERE with the
            // bounds, or nothing when no bound is set.
            sbSql.AppendFormat(" INNER JOIN T_BD_CURRENCY CURR ON CURR.FCURRENCYID={0} {1}\n", ((AbstractFilterCondition)FilterCondition).CurrencyId, ExpenseWhere());
            // The final regroup by exp type sums away the expense item.
            sbSql.AppendFormat(" GROUP BY TMP.FPRODUCTID,baseunit.FBaseUnitId {0} ,TMP.FEXPTYPE \n", string.Format(this.strGroupByFilterParameter, "TMP."));
            sbSql.AppendFormat(" ,CURR.FPRICEDIGITS ");

            sqlobjs.Add(new SqlObject(sbSql.ToString(), GetSqlParams()));
        }

        /// <summary>
        /// 插入子项物料类型
        /// </summary>
        private void InsertMaterialToTable(List<SqlObject> sqlobjs, string strTempTable)
        {
            // Inserts SubType rows, one per product key, child material (ID above 0) and exp type,
            // plus cost item in cost-item mode. It requires child materials to be shown.
            if (!FilterCondition.IsShowMaterial)
            {
                return;
            }
            string strPriodOrderInfoTable = "V_CB_PROORDERINFO";
            string strCostMatterialTable = "V_CB_CostMatterial";
            string strCostMatterialTable1 = "V_CB_CostMatterialDetail";
            string strPriodOrderInfoTable1 = "V_CB_PROORDERINFO";
            string strCostMatterialTable2 = "V_CB_CostMatterial";
            string strCostMatterialTable3 = "V_CB_CostMatterialDetail";
            if (EnableSplitTable)
            {
                strPriodOrderInfoTable = FilterCondition.SplitInfoTable;
                strCostMatterialTable = FilterCondition.SplitCostMaterialTable;
                strCostMatterialTable1 = FilterCondition.SplitCostMaterialDetailTable;
                strPriodOrderInfoTable1 = FilterCondition.SplitDiffInfoTable;
                strCostMatterialTable2 = FilterCondition.SplitDiffCostMaterialTable;
                strCostMatterialTable3 = FilterCondition.SplitDiffCostMaterialDetailTable;
            }
            // The same flag shapes the inner select, the inner grouping and the outer columns.
            bool bCostItem = this.FilterCondition.ShowWay == CBCA_RptCostShowType.Product_CostItem_Expense_Material;
            StringBuilder sbSql = new StringBuilder();
            string curSQLTableStr = string.Format(@" FROM {0} product 
                                                   INNER JOIN T_CB_PROORDERDIME productDime ON product.FProductDimeId = productDime.FProductDimeId
                                                   INNER JOIN T_HS_OUTACCTG acctg ON product.FACCTGID = acctg.FId
                                                   INNER JOIN {1} COSTM ON product.FID = COSTM.FID
                                                   INNER JOIN {2} COSTMD ON COSTM.FENTRYID = COSTMD.FENTRYID 
                                                   INNER JOIN {3} COSTITEM ON COSTMD.FCOSTITEMID=COSTITEM.FCOSTITEMID", strPriodOrderInfoTable, strCostMatterialTable, strCostMatterialTable1, "T_HS_COSTITEM");
            string diffSQLTableStr = string.Format(@" FROM {0} product 
                                                   INNER JOIN T_CB_PROORDERDIME productDime ON product.FProductDimeId = productDime.FProductDimeId
                                                   INNER JOIN T_HS_OUTACCTG acctg ON product.FACCTGID = acctg.FId
                                                   INNER JOIN {1} COSTM ON product.FID = COSTM.FID
                                                   INNER JOIN {2} COSTMD ON COSTM.FENTRYID = COSTMD.FENTRYID 
                                                   INNER JOIN {3} COSTITEM ON COSTMD.FCOSTITEMID=COSTITEM.FCOSTITEMID", strPriodOrderInfoTable1, strCostMatterialTable2, strCostMatterialTable3, "T_HS_COSTITEM");
            // The cost item columns are added to the grouping only in cost-item mode. Otherwise
            // they are constants.
            string sqlGroup = string.Format(@" GROUP BY productDime.FPRODUCTID {0} ,COSTM.FMATERIALID,COSTMD.FEXPENSESITEMID,COSTM.FEXPTYPE{1} ",
                string.Format(strGroupByFilterParameter, string.Empty), bCostItem ? ",COSTMD.FCOSTITEMID,COSTITEM.FNUMBER" : string.Empty);
            sbSql.AppendFormat(this.GetInsertSql(strTempTable));
            // The expense item is not carried into the outer row. It only serves the ExpenseWhere
            // filter.
            sbSql.AppendFormat(" SELECT TMP.FPRODUCTID,baseunit.FBaseUnitId {0} ,TMP.FCOSTITEMID,TMP.FCOSTITEMID_FNUMBER,TMP.FMATERIALID,0 AS FEXPENSEITEMID,N' ' AS FEXPENSEITEMFIELD_FNUMBER, \n",
                string.Format(this.strSelectByFilterParameter, "TMP."));
            sbSql.AppendFormat(" 0 AS FCURRUSEDHOUR,0 AS FCURRPRICE,SUM(TMP.FCURRCOSTAMOUNT) AS FCURRCOSTAMOUNT, \n");
            sbSql.AppendFormat(" 0 AS FDIFFUSEDHOUR,0 AS FDIFFPRICE,SUM(TMP.FDIFFCOSTAMOUNT) AS FDIFFCOSTAMOUNT, \n");
            sbSql.AppendFormat(" 0 AS FCURRCOMPLETEQTY,SUM(FCURRCOMPLETEAMOUNT) AS FCURRCOMPLETEAMOUNT,");
            sbSql.AppendFormat(" 0 AS FDIFFCOMPLETEQTY,SUM(FDIFFCOMPLETEAMOUNT) AS FDIFFCOMPLETEAMOUNT,");
            sbSql.AppendFormat(" 0 AS FQUANTITYDIFF,0 AS FPRICEDIFF,(SUM(TMP.FCURRCOSTAMOUNT)-SUM(TMP.FDIFFCOSTAMOUNT)) AS FTOTALDIFFAMOUNT, \n");
            sbSql.AppendFormat(" CURR.FPRICEDIGITS AS FQTYDIGITS,CURR.FPRICEDIGITS,10 AS FAMOUNTDIGITS,TMP.FEXPTYPE,{0} AS FLINEDATATYPE \n", CostRptLineDataType.SubType);
            sbSql.AppendFormat(" ,(ROW_NUMBER() OVER(ORDER BY FPRODUCTID {0})) AS FIDENTITYID \n", string.Format(this.strGroupByFilterParameter, "TMP."));
            sbSql.AppendFormat(" FROM ( \n");
            sbSql.AppendFormat(" SELECT productDime.FPRODUCTID AS FPRODUCTID {0} \n", string.Format(this.strSelectByFilterParameter, string.Empty));
            sbSql.AppendFormat(" ,COSTM.FMATERIALID, \n");
            sbSql.AppendFormat(" COSTM.FEXPTYPE, \n");
            // Outside cost-item mode, the constants 0 and ' ' keep the column shape the outer
            // select and insert expect.
            sbSql.AppendFormat(bCostItem ? " COSTMD.FCOSTITEMID, COSTITEM.FNUMBER AS FCOSTITEMID_FNUMBER, COSTMD.FEXPENSESITEMID AS FEXPENSEITEMID, " : " 0 AS FCOSTITEMID,' ' AS FCOSTITEMID_FNUMBER, COSTMD.FEXPENSESITEMID AS FEXPENSEITEMID,\n");
            sbSql.AppendFormat(" SUM(COSTMD.FQUALIFIEDINAMOUNT)+SUM(COSTMD.FDYSINAMOUNT)+SUM(COSTMD.FWASTEINAMOUNT) AS FCURRCOSTAMOUNT, \n");
            sbSql.AppendFormat(" 0 AS FDIFFCOSTAMOUNT, \n");
            sbSql.AppendFormat(" SUM(COSTMD.FQUALIFIEDINAMOUNT)+SUM(COSTMD.FDYSINAMOUNT)+SUM(COSTMD.FWASTEINAMOUNT) AS FCURRCOMPLETEAMOUNT, \n");
            sbSql.AppendFormat(" 0 AS FDIFFCOMPLETEAMOUNT \n");
            sbSql.AppendFormat(" {0} {1} ", curSQLTableStr, GetCurrFilterString());
            // GetCurrFilterString ends with a WHERE clause, so this AND extends it.
            sbSql.AppendFormat(" AND COSTM.FMATERIALID>0 \n");
            sbSql.AppendFormat(" {0} ", sqlGroup);

            sbSql.AppendFormat(" UNION ALL \n");
            sbSql.AppendFormat(" SELECT productDime.FPRODUCTID AS FPRODUCTID {0} \n", string.Format(this.strSelectByFilterParameter, string.Empty));
            sbSql.AppendFormat(" ,COSTM.FMATERIALID, \n");
            sbSql.AppendFormat(" COSTM.FEXPTYPE, \n");
            sbSql.AppendFormat(bCostItem ? " COSTMD.FCOSTITEMID, COSTITEM.FNUMBER AS FCOSTITEMID_FNUMBER, COSTMD.FEXPENSESITEMID AS FEXPENSEITEMID, \n" : " 0 AS FCOSTITEMID,' ' AS FCOSTITEMID_FNUMBER,COSTMD.FEXPENSESITEMID AS FEXPENSEITEMID, \n");
            sbSql.AppendFormat(" 0 AS FCURRCOSTAMOUNT, \n");
            sbSql.AppendFormat(" SUM(COSTMD.FQUALIFIEDINAMOUNT)+SUM(COSTMD.FDYSINAMOUNT)+SUM(COSTMD.FWASTEINAMOUNT) AS FDIFFCOSTAMOUNT, \n");
            sbSql.AppendFormat(" 0 AS FCURRCOMPLETEAMOUNT, \n");
            sbSql.AppendFormat(" SUM(COSTMD.FQUALIFIEDINAMOUNT)+SUM(COSTMD.FDYSINAMOUNT)+SUM(COSTMD.FWASTEINAMOUNT) AS FDIFFCOMPLETEAMOUNT \n");
            sbSql.AppendFormat(" {0} {1} ", diffSQLTableStr, GetDiffFilterString() );
            sbSql.AppendFormat(" AND COSTM.FMATERIALID>0 \n");
            sbSql.AppendFormat(" {0} ", sqlGroup);
            sbSql.AppendFormat(" ) TMP \n");
            sbSql.AppendFormat(" INNER JOIN t_bd_Material product_M ON TMP.FPRODUCTID = product_M.FMATERIALID  \n");
            sbSql.AppendFormat(" INNER JOIN T_BD_MATERIALBASE baseunit ON baseunit.FMaterialId = product_M.FMATERIALID  \n");
            sbSql.AppendFormat(" INNER JOIN T_BD_CURRENCY CURR ON CURR.FCURRENCYID={0} {1 }\n", ((AbstractFilterCondition)FilterCondition).CurrencyId, ExpenseWhere());
            // The outer grouping includes the cost item columns, which are constants outside
            // cost-item mode.
            sbSql.AppendFormat(" GROUP BY TMP.FPRODUCTID,baseunit.FBaseUnitId {0} ,TMP.FMATERIALID,TMP.FEXPTYPE,TMP.FCOSTITEMID,TMP.FCOSTITEMID_FNUMBER \n", string.Format(this.strGroupByFilterParameter, "TMP."));
            sbSql.AppendFormat(" ,CURR.FPRICEDIGITS ");

            sqlobjs.Add(new SqlObject(sbSql.ToString(), GetSqlParams()));
        }

        /// <summary>
        /// 插入子项物料费用
        /// </summary>
        private void InsertMaterialDetailToTable(List<SqlObject> sqlobjs, string strTempTable)
        {
            // 成本费用 需要取子项物料费用
            if (!FilterCondition.IsShowDetailByExpense
                && (this.FilterCondition.ShowWay != CBCA_RptCostShowType.Product_CostItem_Expense
                || !FilterCondition.IsShowMaterial))
            {
                // Returns unless detail-by-expense is requested, or the mode is
                // cost-item-and-expense with materials shown.
                return;
            }
            // Inserts line type 10 rows, one per product key, child material, exp type and expense
            // item, plus cost item in cost-item mode. Expense numbers come from a left join to the
            // expense master.
            string strPriodOrderInfoTable = "V_CB_PROORDERINFO";
            string strCostMatterialTable = "V_CB_CostMatterial";
            string strCostMatterialTable1 = "V_CB_CostMatterialDetail";
            string strPriodOrderInfoTable1 = "V_CB_PROORDERINFO";
            string strCostMatterialTable2 = "V_CB_CostMatterial";
            string strCostMatterialTable3 = "V_CB_CostMatterialDetail";
            if (EnableSplitTable)
            {
                strPriodOrderInfoTable = FilterCondition.SplitInfoTable;
                strCostMatterialTable = FilterCondition.SplitCostMaterialTable;
                strCostMatterialTable1 = FilterCondition.SplitCostMaterialDetailTable;
                strPriodOrderInfoTable1 = FilterCondition.SplitDiffInfoTable;
                strCostMatterialTable2 = FilterCondition.SplitDiffCostMaterialTable;
                strCostMatterialTable3 = FilterCondition.SplitDiffCostMaterialDetailTable;
            }
            // The bounds become a WHERE clause after the left join at the end of the statement.
            string strExpenseFilter = string.Empty;
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.StartExpenseItemNumber) || !ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.EndExpenseItemNumber))
            {
                // A WHERE on the left-joined EXP drops rows whose expense number is outside the
                // bounds or missing.
                strExpenseFilter = string.Format(" WHERE EXP.FNUMBER>='{0}' AND EXP.FNUMBER<='{1}' ", EscapeSqlValue(FilterCondition.StartExpenseItemNumber), EscapeSqlValue(this.FilterCondition.EndExpenseItemNumber));
            }
            // Controls whether the cost item columns are grouped or filled with constants.
            bool bCostItem = this.FilterCondition.ShowWay == CBCA_RptCostShowType.Product_CostItem_Expense_Material;
            StringBuilder sbSql = new StringBuilder();
            string curSQLTableStr = string.Format(@" FROM {0} product 
                                                   INNER JOIN T_CB_PROORDERDIME productDime ON product.FProductDimeId = productDime.FProductDimeId
                                                   INNER JOIN T_HS_OUTACCTG acctg ON product.FACCTGID = acctg.FId
                                                   INNER JOIN {1} COSTM ON product.FID = COSTM.FID
                                                   INNER JOIN {2} COSTMD ON COSTM.FENTRYID = COSTMD.FENTRYID 
                                                   INNER JOIN {3} COSTITEM ON COSTITEM.FCOSTITEMID=COSTMD.FCOSTITEMID", strPriodOrderInfoTable, strCostMatterialTable, strCostMatterialTable1, "T_HS_COSTITEM");
            string diffSQLTableStr = string.Format(@" FROM {0} product 
                                                   INNER JOIN T_CB_PROORDERDIME productDime ON product.FProductDimeId = productDime.FProductDimeId
                                                   INNER JOIN T_HS_OUTACCTG acctg ON product.FACCTGID = acctg.FId
                                                   INNER JOIN {1} COSTM ON product.FID = COSTM.FID
                                                   INNER JOIN {2} COSTMD ON COSTM.FENTRYID = COSTMD.FENTRYID 
                                                   INNER JOIN {3} COSTITEM ON COSTITEM.FCOSTITEMID=COSTMD.FCOSTITEMID", strPriodOrderInfoTable1, strCostMatterialTable2, strCostMatterialTable3, "T_HS_COSTITEM");
            // Grouping on expense item keeps one row per expense within each material and exp
            // type.
            string sqlGroup = string.Format(@" GROUP BY productDime.FPRODUCTID {0} ,COSTM.FMATERIALID,COSTM.FEXPTYPE{1},COSTMD.FEXPENSESITEMID ",
                string.Format(strGroupByFilterParameter, string.Empty), bCostItem ? ",COSTMD.FCOSTITEMID,COSTITEM.FNUMBER" : string.Empty);
            sbSql.AppendFormat(this.GetInsertSql(strTempTable));
            // ISNULL shows a single space when the expense master row is missing.
            sbSql.AppendFormat(" SELECT TMP.FPRODUCTID,baseunit.FBaseUnitId {0} ,TMP.FCOSTITEMID,TMP.FCOSTITEMID_FNUMBER,TMP.FMATERIALID,TMP.FEXPENSEITEMID,ISNULL(EXP.FNUMBER,N' ') AS FEXPENSEITEMFIELD_FNUMBER, \n",
                string.Format(this.strSelectByFilterParameter, "TMP."));
            sbSql.AppendFormat(" 0 AS FCURRUSEDHOUR,0 AS FCURRPRICE,SUM(TMP.FCURRCOSTAMOUNT) AS FCURRCOSTAMOUNT, \n");
            sbSql.AppendFormat(" 0 AS FDIFFUSEDHOUR,0 AS FDIFFPRICE,SUM(TMP.FDIFFCOSTAMOUNT) AS FDIFFCOSTAMOUNT, \n");
            sbSql.AppendFormat(" 0 AS FCURRCOMPLETEQTY,SUM(FCURRCOMPLETEAMOUNT) AS FCURRCOMPLETEAMOUNT,");
            sbSql.AppendFormat(" 0 AS FDIFFCOMPLETEQTY,SUM(FDIFFCOMPLETEAMOUNT) AS FDIFFCOMPLETEAMOUNT,");
            sbSql.AppendFormat(" 0 AS FQUANTITYDIFF,0 AS FPRICEDIFF,(SUM(TMP.FCURRCOSTAMOUNT)-SUM(TMP.FDIFFCOSTAMOUNT)) AS FTOTALDIFFAMOUNT, \n");
            sbSql.AppendFormat(" CURR.FPRICEDIGITS AS FQTYDIGITS,CURR.FPRICEDIGITS,10 AS FAMOUNTDIGITS,TMP.FEXPTYPE, \n");
            // The line type is the literal 10, the level that the usage merges and
            // DeleteWoringRepertDate also address.
            sbSql.AppendFormat(" {0} AS FLINEDATATYPE \n", 10);
            sbSql.AppendFormat(" ,(ROW_NUMBER() OVER(ORDER BY FPRODUCTID {0})) AS FIDENTITYID \n", string.Format(this.strGroupByFilterParameter, "TMP."));
            sbSql.AppendFormat(" FROM ( \n");
            sbSql.AppendFormat(" SELECT productDime.FPRODUCTID AS FPRODUCTID {0} \n", string.Format(this.strSelectByFilterParameter, string.Empty));
            sbSql.AppendFormat(" ,COSTM.FMATERIALID, \n");
            sbSql.AppendFormat(" COSTM.FEXPTYPE, \n");
            sbSql.AppendFormat(bCostItem ? " COSTMD.FCOSTITEMID,COSTITEM.FNUMBER AS FCOSTITEMID_FNUMBER, \n" : " 0 AS FCOSTITEMID,' ' AS FCOSTITEMID_FNUMBER, \n");
            sbSql.AppendFormat(" COSTMD.FEXPENSESITEMID AS FEXPENSEITEMID,  \n");
            sbSql.AppendFormat(" SUM(COSTMD.FQUALIFIEDINAMOUNT)+SUM(COSTMD.FDYSINAMOUNT)+SUM(COSTMD.FWASTEINAMOUNT) AS FCURRCOSTAMOUNT, \n");
            sbSql.AppendFormat(" 0 AS FDIFFCOSTAMOUNT, \n");
            sbSql.AppendFormat(" SUM(COSTMD.FQUALIFIEDINAMOUNT)+SUM(COSTMD.FDYSINAMOUNT)+SUM(COSTMD.FWASTEINAMOUNT) AS FCURRCOMPLETEAMOUNT, \n");
            sbSql.AppendFormat(" 0 AS FDIFFCOMPLETEAMOUNT \n");
            sbSql.AppendFormat(" {0} {1} {2} ", curSQLTableStr, GetCurrFilterString(), sqlGroup);
            sbSql.AppendFormat(" UNION ALL \n");
            sbSql.AppendFormat(" SELECT productDime.FPRODUCTID AS FPRODUCTID {0} \n", string.Format(this.strSelectByFilterParameter, string.Empty));
            sbSql.AppendFormat(" ,COSTM.FMATERIALID, \n");
            sbSql.AppendFormat(" COSTM.FEXPTYPE, \n");
            sbSql.AppendFormat(bCostItem ? " COSTMD.FCOSTITEMID,COSTITEM.FNUMBER AS FCOSTITEMID_FNUMBER, \n" : " 0 AS FCOSTITEMID,' ' AS FCOSTITEMID_FNUMBER, \n");
            sbSql.AppendFormat(" COSTMD.FEXPENSESITEMID AS FEXPENSEITEMID,  \n");
            sbSql.AppendFormat(" 0 AS FCURRCOSTAMOUNT, \n");
            sbSql.AppendFormat(" SUM(COSTMD.FQUALIFIEDINAMOUNT)+SUM(COSTMD.FDYSINAMOUNT)+SUM(COSTMD.FWASTEINAMOUNT) AS FDIFFCOSTAMOUNT, \n");
            sbSql.AppendFormat(" 0 AS FCURRCOMPLETEAMOUNT, \n");
            sbSql.AppendFormat(" SUM(COSTMD.FQUALIFIEDINAMOUNT)+SUM(COSTMD.FDYSINAMOUNT)+SUM(COSTMD.FWASTEINAMOUNT) AS FDIFFCOMPLETEAMOUNT \n");
            sbSql.AppendFormat(" {0} {1} {2} ", diffSQLTableStr, GetDiffFilterString(), sqlGroup);
            sbSql.AppendFormat(" ) TMP \n");
            sbSql.AppendFormat(" INNER JOIN t_bd_Material product_M ON TMP.FPRODUCTID = product_M.FMATERIALID  \n");
            sbSql.AppendFormat(" INNER JOIN T_BD_MATERIALBASE baseunit ON baseunit.FMaterialId = product_M.FMATERIALID  \n");
            sbSql.AppendFormat(" INNER JOIN T_BD_CURRENCY CURR ON CURR.FCURRENCYID={0} \n", ((AbstractFilterCondition)FilterCondition).CurrencyId);
            // strExpenseFilter, when present, is attached here as the statement's WHERE clause.
            sbSql.AppendFormat(" LEFT JOIN T_BD_EXPENSE EXP ON EXP.FEXPID=TMP.FEXPENSEITEMID {0} \n", strExpenseFilter);
            // EXP.FNUMBER is grouped because it is selected outside any aggregate.
            sbSql.AppendFormat(" GROUP BY TMP.FPRODUCTID,baseunit.FBaseUnitId {0} ,TMP.FMATERIALID,TMP.FEXPTYPE,TMP.FCOSTITEMID,TMP.FCOSTITEMID_FNUMBER,TMP.FEXPENSEITEMID,EXP.FNUMBER \n", string.Format(this.strGroupByFilterParameter, "TMP."));
            sbSql.AppendFormat(" ,CURR.FPRICEDIGITS ");

            sqlobjs.Add(new SqlObject(sbSql.ToString(), GetSqlParams()));
        }

        /// <summary>
        /// Used in cost-item-and-expense mode without materials. It inserts one MainType row per
        /// product key and expense item from the expense detail table, with cost item 0, material 0
        /// and FEXPTYPE '0'.
        /// </summary>
        private void InsertDataByOnlyShowExpense(List<SqlObject> sqlobjs, string strTempTable)
        {
            // In split-table mode, each side uses its own resolved expense tables.
            string strPriodOrderInfoTable = "V_CB_PROORDERINFO";
            string strCostCalExpenseTable = "V_CB_CostCalExpense";
            string strCostCalExpenseTable1 = "V_CB_CostCalExpenseDetail";
            string strPriodOrderInfoTable1 = "V_CB_PROORDERINFO";
            string strCostCalExpenseTable2 = "V_CB_CostCalExpense";
            string strCostCalExpenseTable3 = "V_CB_CostCalExpenseDetail";
            if (EnableSplitTable)
            {
                strPriodOrderInfoTable = FilterCondition.SplitInfoTable;
                strCostCalExpenseTable = FilterCondition.SplitCostCalExpenseTable;
                strCostCalExpenseTable1 = FilterCondition.SplitCostCalExpenseDetailTable;
                strPriodOrderInfoTable1 = FilterCondition.SplitDiffInfoTable;
                strCostCalExpenseTable2 = FilterCondition.SplitDiffCostCalExpenseTable;
                strCostCalExpenseTable3 = FilterCondition.SplitDiffCostCalExpenseDetailTable;
            }
            // As in InsertMaterialDetailToTable, the bounds end up as a WHERE after the left join
            // to the expense master.
            string strExpenseFilter = string.Empty;
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.StartExpenseItemNumber) || !ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.EndExpenseItemNumber))
            {
                strExpenseFilter = string.Format(" WHERE EXP.FNUMBER>='{0}' AND EXP.FNUMBER<='{1}' ", EscapeSqlValue(FilterCondition.StartExpenseItemNumber), EscapeSqlValue(this.FilterCondition.EndExpenseItemNumber));
            }
            StringBuilder sbSql = new StringBuilder();
            string curSQLTableStr = string.Format(@" FROM {0} product 
                                                   INNER JOIN T_CB_PROORDERDIME productDime ON product.FProductDimeId = productDime.FProductDimeId
                                                   INNER JOIN T_HS_OUTACCTG acctg ON product.FACCTGID = acctg.FId
                                                   INNER JOIN {1} EXPE ON product.FID = EXPE.FID
                                                   INNER JOIN {2} EXPED ON EXPE.FENTRYID = EXPED.FENTRYID ", strPriodOrderInfoTable, strCostCalExpenseTable, strCostCalExpenseTable1);
            string diffSQLTableStr = string.Format(@" FROM {0} product 
                                                   INNER JOIN T_CB_PROORDERDIME productDime ON product.FProductDimeId = productDime.FProductDimeId
                                                   INNER JOIN T_HS_OUTACCTG acctg ON product.FACCTGID = acctg.FId
                                                   INNER JOIN {1} EXPE ON product.FID = EXPE.FID
                                                   INNER JOIN {2} EXPED ON EXPE.FENTRYID = EXPED.FENTRYID ", strPriodOrderInfoTable1, strCostCalExpenseTable2, strCostCalExpenseTable3);
            // Grouping per expense item gives one MainType row per expense.
            string sqlGroup = string.Format(@" GROUP BY productDime.FPRODUCTID {0} ,EXPED.FEXPENSESITEMID ", string.Format(strGroupByFilterParameter, string.Empty));
            sbSql.AppendFormat(this.GetInsertSql(strTempTable));
            // ISNULL shows a space when the expense master row is missing.
            sbSql.AppendFormat(" SELECT TMP.FPRODUCTID,baseunit.FBaseUnitId {0} ,0 AS FCOSTITEMID, ' ' AS FCOSTITEMID_FNUMBER, 0 AS FMATERIALID,TMP.FEXPENSEITEMID,ISNULL(EXP.FNUMBER,N' ') AS FEXPENSEITEMFIELD_FNUMBER, \n",
                string.Format(this.strSelectByFilterParameter, "TMP."));
            sbSql.AppendFormat(" 0 AS FCURRUSEDHOUR,0 AS FCURRPRICE,SUM(FCURRCOSTAMOUNT) AS FCURRCOSTAMOUNT, \n");
            sbSql.AppendFormat(" 0 AS FDIFFUSEDHOUR,0 AS FDIFFPRICE,SUM(FDIFFCOSTAMOUNT) AS FDIFFCOSTAMOUNT, \n");
            sbSql.AppendFormat(" 0 AS FCURRCOMPLETEQTY,SUM(FCURRCOMPLETEAMOUNT) AS FCURRCOMPLETEAMOUNT,");
            sbSql.AppendFormat(" 0 AS FDIFFCOMPLETEQTY,SUM(FDIFFCOMPLETEAMOUNT) AS FDIFFCOMPLETEAMOUNT,");
            sbSql.AppendFormat(" 0 AS FQUANTITYDIFF,0 AS FPRICEDIFF,(SUM(FCURRCOSTAMOUNT)-SUM(FDIFFCOSTAMOUNT)) AS FTOTALDIFFAMOUNT, \n");
            // FEXPTYPE '0' means these rows never match the exp-type conditions used by the usage
            // merges.
            sbSql.AppendFormat(" CURR.FPRICEDIGITS AS FQTYDIGITS,CURR.FPRICEDIGITS,10 AS FAMOUNTDIGITS,'0' AS FEXPTYPE, \n");
            sbSql.AppendFormat(" {0} AS FLINEDATATYPE \n", CostRptLineDataType.MainType);
            sbSql.AppendFormat(" ,(ROW_NUMBER() OVER(ORDER BY FPRODUCTID {0})) AS FIDENTITYID \n", string.Format(this.strGroupByFilterParameter, "TMP."));
            sbSql.AppendFormat(" FROM ( \n");
            sbSql.AppendFormat(" select productDime.FPRODUCTID AS FPRODUCTID {0} \n", string.Format(this.strSelectByFilterParameter, string.Empty));
            sbSql.AppendFormat(" ,EXPED.FEXPENSESITEMID AS FEXPENSEITEMID, \n");
            sbSql.AppendFormat(" SUM(EXPED.FQUALIFIEDINAMOUNT)+SUM(EXPED.FDYSINAMOUNT)+SUM(EXPED.FWASTEINAMOUNT) AS FCURRCOSTAMOUNT, \n");
            sbSql.AppendFormat(" 0 AS FDIFFCOSTAMOUNT, \n");
            sbSql.AppendFormat(" SUM(EXPED.FQUALIFIEDINAMOUNT)+SUM(EXPED.FDYSINAMOUNT)+SUM(EXPED.FWASTEINAMOUNT) AS FCURRCOMPLETEAMOUNT, \n");
            sbSql.AppendFormat(" 0 AS FDIFFCOMPLETEAMOUNT \n");
            sbSql.AppendFormat(" {0} {1} {2} ", curSQLTableStr, GetCurrFilterString(), sqlGroup);
            sbSql.AppendFormat(" UNION ALL \n");
            sbSql.AppendFormat(" select productDime.FPRODUCTID AS FPRODUCTID {0} \n", string.Format(this.strSelectByFilterParameter, string.Empty));
            sbSql.AppendFormat(" ,EXPED.FEXPENSESITEMID AS FEXPENSEITEMID, \n");
            sbSql.AppendFormat(" 0 AS FCURRCOSTAMOUNT, \n");
            sbSql.AppendFormat(" SUM(EXPED.FQUALIFIEDINAMOUNT)+SUM(EXPED.FDYSINAMOUNT)+SUM(EXPED.FWASTEINAMOUNT) AS FDIFFCOSTAMOUNT, \n");
            sbSql.AppendFormat(" 0 AS FCURRCOMPLETEAMOUNT, \n");
            sbSql.AppendFormat(" SUM(EXPED.FQUALIFIEDINAMOUNT)+SUM(EXPED.FDYSINAMOUNT)+SUM(EXPED.FWASTEINAMOUNT) AS FDIFFCOMPLETEAMOUNT \n");
            sbSql.AppendFormat(" {0} {1} {2} ", diffSQLTableStr, GetDiffFilterString(), sqlGroup);
            sbSql.AppendFormat(" ) TMP \n");
            sbSql.AppendFormat(" INNER JOIN t_bd_Material product_M ON TMP.FPRODUCTID = product_M.FMATERIALID  \n");
            sbSql.AppendFormat(" INNER JOIN T_BD_MATERIALBASE baseunit ON baseunit.FMaterialId = product_M.FMATERIALID  \n");
            sbSql.AppendFormat(" INNER JOIN T_BD_CURRENCY CURR ON CURR.FCURRENCYID={0} \n", ((AbstractFilterCondition)FilterCondition).CurrencyId);
            // Rows outside the expense bounds are dropped by the WHERE attached here.
            sbSql.AppendFormat(" LEFT JOIN T_BD_EXPENSE EXP ON EXP.FEXPID=TMP.FEXPENSEITEMID {0} \n", strExpenseFilter);
            sbSql.AppendFormat(" GROUP BY TMP.FPRODUCTID,baseunit.FBaseUnitId {0} ,TMP.FEXPENSEITEMID,EXP.FNUMBER \n", string.Format(this.strGroupByFilterParameter, "TMP."));
            sbSql.AppendFormat(" ,CURR.FPRICEDIGITS ");
            sqlobjs.Add(new SqlObject(sbSql.ToString(), GetSqlParams()));
        }

        /// <summary>
        /// Deletes line type 10 rows without an expense item. It is queued after all inserts, so it
        /// sees every row of that type.
        /// </summary>
        private void DeleteWoringRepertDate(List<SqlObject> sqlobjs, string strTempTable)
        {
            string sbSql = string.Format(" DELETE FROM {0} WHERE FLINEDATATYPE={1} AND FEXPENSEITEMID=0",
                strTempTable, 10);
            sqlobjs.Add(new SqlObject(sbSql.ToString(), GetSqlParams()));
        }

        /// <summary>
        /// Returns the join and WHERE text for the current side. Callers must alias their tables as
        /// product, productDime and acctg. It ends inside a WHERE clause so callers can append AND
        /// conditions. The back-order exclusion is added only when that table name is set.
        /// </summary>
        private string GetCurrFilterString()
        {
            StringBuilder strFilter = new StringBuilder();
            // The inner join to the product range table limits every query to the products
            // collected by GetProductRangeByFilter.
            strFilter.AppendFormat(" INNER JOIN {0} prdRange ON prdRange.FPRODUCTID = productDime.FPRODUCTID", strProductRangeTable);
            strFilter.AppendFormat(" where product.FENDINITKEY='1' and acctg.FDIMENSIONID=@FDIMEID");
            strFilter.AppendFormat(" and acctg.FYEAR*100+acctg.FPERIOD >=@FSTARTACCTGID and  acctg.FYEAR*100+acctg.FPERIOD<=@FENDACCTGID");
            // The exclusion reads the FMATERIALID column of the integer temp table.
            if (backOrderInfoTempTable != null && backOrderInfoTempTable != "")
            {
                strFilter.AppendFormat(" and productDime.FProductDimeId not in (select FMATERIALID from {0})", backOrderInfoTempTable);
            }
            return strFilter.ToString();
        }
        private string GetBackOrderFilterString()
        {
            StringBuilder strFilter = new StringBuilder();
            strFilter.AppendFormat(" INNER JOIN T_BD_MATERIAL MAT ON MAT.FMATERIALID = productDime.FPRODUCTID  \n");
            strFilter.AppendFormat(" where product.FENDINITKEY='1' and acctg.FDIMENSIONID=@FDIMEID  ");
            strFilter.AppendFormat(" and acctg.FYEAR*100+acctg.FPERIOD >=@FSTARTACCTGID and acctg.FYEAR*100+acctg.FPERIOD<=@FENDACCTGID");
            // Each bound is added only when set, matching the parameter additions in
            // getBackOrderInfoId.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.StartProductNumber))
            {
                strFilter.AppendFormat(" AND MAT.FNUMBER>=@FStartProductNumber \n");
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.EndProductNumber))
            {
                strFilter.AppendFormat(" AND MAT.FNUMBER<=@FEndProductNumber \n");
            }
            return strFilter.ToString();
        }

        /// <summary>
        /// Comparison-side counterpart of GetCurrFilterString. It uses the parameter names with the
        /// suffix 1, so one statement can carry both ranges.
        /// </summary>
        private string GetDiffFilterString()
        {
            StringBuilder strFilter = new StringBuilder();
            strFilter.AppendFormat(" INNER JOIN {0} prdRange ON prdRange.FPRODUCTID = productDime.FPRODUCTID", strProductRangeTable);
            strFilter.AppendFormat(" where product.FENDINITKEY='1' and acctg.FDIMENSIONID=@FDIMEID1");
            strFilter.AppendFormat(" and acctg.FYEAR*100+acctg.FPERIOD >=@FSTARTACCTGID1 and acctg.FYEAR*100+acctg.FPERIOD<=@FENDACCTGID1");
            // The back-order exclusion is appended here without checking the table name.
            strFilter.AppendFormat(" and productDime.FProductDimeId not in (select FMATERIALID from {0})", backOrderInfoTempTable);
            return strFilter.ToString();
        }

        /// <summary>
        /// Supplies both parameter sets: the unsuffixed names get the current range and the
        /// suffixed names the comparison range. Example: 2023/1–2023/3 and 2022/1–2022/3 give
        /// 202301/202303 and 202201/202203.
        /// </summary>
        private List<SqlParam> GetSqlParams()
        {
            List<SqlParam> paramSql = new List<SqlParam>();
            paramSql.Add(new SqlParam("@FDIMEID", DbType.Int64, FilterCondition.DimeId));
            paramSql.Add(new SqlParam("@FSTARTACCTGID", DbType.Int64, this.FilterCondition.Year * 100 + this.FilterCondition.Period));
            paramSql.Add(new SqlParam("@FENDACCTGID", DbType.Int64, this.FilterCondition.EndYear * 100 + this.FilterCondition.EndPeriod));
            paramSql.Add(new SqlParam("@FDIMEID1", DbType.Int64, FilterCondition.DimeId));
            paramSql.Add(new SqlParam("@FSTARTACCTGID1", DbType.Int64, this.FilterCondition.DiffYear * 100 + this.FilterCondition.DiffPeriod));
            paramSql.Add(new SqlParam("@FENDACCTGID1", DbType.Int64, this.FilterCondition.DiffEndYear * 100 + this.FilterCondition.DiffEndPeriod));
            return paramSql;
        }

        /// <summary>
        /// Positional column list for the main temp table. Each SELECT must list the same number of
        /// columns in the same order, with the four dimension columns from
        /// strSelectByFilterParameter directly after FBASICUNITID.
        /// </summary>
        private string GetInsertSql(string strTempTable)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat(" INSERT INTO {0} (FPRODUCTID,FBASICUNITID,FBOMID,FLOT,FMTONO,FAUXPROPID,FCOSTITEMID,FCOSTITEMID_FNUMBER,FMATERIALID,FEXPENSEITEMID,FEXPENSEITEMFIELD_FNUMBER, \n", strTempTable);
            strSql.AppendFormat(" FCURRUSEDHOUR,FCURRPRICE,FCURRCOSTAMOUNT, \n");
            strSql.AppendFormat(" FDIFFUSEDHOUR,FDIFFPRICE,FDIFFCOSTAMOUNT, \n");
            strSql.AppendFormat(" FCURRCOMPLETEQTY,FCURRCOMPLETEAMOUNT, \n");
            strSql.AppendFormat(" FDIFFCOMPLETEQTY,FDIFFCOMPLETEAMOUNT, \n");
            strSql.AppendFormat(" FQUANTITYDIFF,FPRICEDIFF,FTOTALDIFFAMOUNT, \n");
            strSql.AppendFormat(" FQTYDIGITS,FPRICEDIGITS,FAMOUNTDIGITS,FEXPTYPE,FLINEDATATYPE,FIDENTITYID) \n");
            return strSql.ToString();
        }

        /// <summary>
        /// 选择column ,group By group by
        /// </summary>
        private void GroupByFilterParameter(IRptParams filter)
        {
            // The fragments are cleared first so a rebuild does not append columns to the previous
            // run's text.
            this.strInsertByFilterParameter = string.Empty;
            this.strSelectByFilterParameter = string.Empty;
            this.strGroupByFilterParameter = string.Empty;
            this.strJoinByFilterParameter = string.Empty;
            List<string> fColId = new List<string>();
            // Only the four dimension column keys matter here. Other displayed columns are
            // ignored.
            foreach (ColumnField column in filter.FilterParameter.ColumnInfo)
            {
                switch (column.RealKey)
                {
                    case "FBOMNUMBERFIELD_FNUMBER":
                        fColId.Add("FBOMNUMBERFIELD_FNUMBER");
                        break;
                    case "FBATCHFIELD_FNAME":
                        fColId.Add("FBATCHFIELD_FNAME");
                        break;
                    case "FMTONO":
                        fColId.Add("FMTONO");
                        break;
                    case "FAIDPROPERTYFIELD_FNAME":
                        fColId.Add("FAIDPROPERTYFIELD_FNAME");
                        break;
                }
            }
            // The blocks must stay in BOM, lot, MTO, auxiliary order so the select fragment
            // matches the insert column order. Example with only FMTONO shown: the select fragment
            // becomes ",Max({0}FBOMID) as FBOMID,Max({0}FLOT) as FLOT,{0}FMTONO,Max({0}FAUXPROPID)
            // as FAUXPROPID", and the group fragment becomes ",{0}FMTONO".
            if (fColId.Contains("FBOMNUMBERFIELD_FNUMBER"))
            {
                this.strInsertByFilterParameter += ",{0}FBOMID";
                this.strSelectByFilterParameter += ",{0}FBOMID";
                this.strGroupByFilterParameter += ",{0}FBOMID";
                this.strJoinByFilterParameter += " and {0}FBOMID={1}FBOMID";
            }
            else
            {
                // A dimension that is not displayed is aggregated with Max, so rows merge across
                // its values while the column still gets a value.
                this.strSelectByFilterParameter += ",Max({0}FBOMID) as FBOMID";
            }
            if (fColId.Contains("FBATCHFIELD_FNAME"))
            {
                this.strInsertByFilterParameter += ",{0}FLOT";
                this.strSelectByFilterParameter += ",{0}FLOT";
                this.strGroupByFilterParameter += ",{0}FLOT";
                this.strJoinByFilterParameter += " and {0}FLOT={1}FLOT";
            }
            else
            {
                this.strSelectByFilterParameter += ",Max({0}FLOT) as FLOT";
            }
            if (fColId.Contains("FMTONO"))
            {
                this.strInsertByFilterParameter += ",{0}FMTONO";
                this.strSelectByFilterParameter += ",{0}FMTONO";
                this.strGroupByFilterParameter += ",{0}FMTONO";
                this.strJoinByFilterParameter += " and {0}FMTONO={1}FMTONO";
            }
            else
            {
                this.strSelectByFilterParameter += ",Max({0}FMTONO) as FMTONO";
            }
            if (fColId.Contains("FAIDPROPERTYFIELD_FNAME"))
            {
                this.strInsertByFilterParameter += ",{0}FAUXPROPID";
                this.strSelectByFilterParameter += ",{0}FAUXPROPID";
                this.strGroupByFilterParameter += ",{0}FAUXPROPID";
                this.strJoinByFilterParameter += " and {0}FAUXPROPID={1}FAUXPROPID";
            }
            else
            {
                this.strSelectByFilterParameter += ",Max({0}FAUXPROPID) as FAUXPROPID";
            }
        }

        /// <summary>
        /// Returns an inner join to the expense master with the expense bounds as a WHERE clause,
        /// or an empty string when no bound is set. Callers place it directly after their last
        /// join.
        /// </summary>
        private string ExpenseWhere()
        {
            string Expense = string.Empty;
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.StartExpenseItemNumber) || !ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.EndExpenseItemNumber))
            {
                Expense = string.Format(" INNER JOIN T_BD_EXPENSE EXP ON EXP.FEXPID= TMP.FEXPENSEITEMID WHERE 1=1{0} ",
                    NumberRange("EXP.FNUMBER", FilterCondition.StartExpenseItemNumber, this.FilterCondition.EndExpenseItemNumber));
            }
            return Expense;
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal; for
        /// example, O'K becomes O''K. Null stays null.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Builds comparison conditions only for the bounds that are set, each starting with " and
        /// ". Example: a start of 100 and a blank end give " and EXP.FNUMBER&gt;='100'". With both
        /// bounds blank it returns an empty string.
        /// </summary>
        private static string NumberRange(string column, string start, string end)
        {
            string range = string.Empty;
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(start))
            {
                range += string.Format(" and {0}>='{1}'", column, EscapeSqlValue(start));
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(end))
            {
                range += string.Format(" and {0}<='{1}'", column, EscapeSqlValue(end));
            }
            return range;
        }

        #endregion
    }
}
