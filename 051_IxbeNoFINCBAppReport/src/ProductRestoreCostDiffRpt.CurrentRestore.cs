/*
 * Builds SQL that fills and adjusts a report temp table comparing a product's restored cost in the
 * current range of periods with a second, comparison range. Most methods only append SqlObject
 * statements to a caller's list, and the statements run when that list is executed;
 * InsertCurRestDataFromDiff is the one that executes its own list. The instance's FilterCondition
 * is shared state: ShowWay decides whether cost items stay separate, and the period and
 * cost-centre settings feed both filter strings and GetSqlParams. The filter strings and
 * GetSqlParams are meant to be used together, because the parameter names they rely on (@FDIMEID,
 * @FDIMEID1, @FID and the rest) must match. Within a list, flag updates are queued ahead of the
 * inserts and merges that read FNeedRestore.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using static Kingdee.BOS.Context;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.BD.Contracts;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using IxbeNo.FIN.CB.Contracts;
using IxbeNo.FIN.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Transactions;

namespace IxbeNo.FIN.CB.App.Report
{
    /// <summary>
    /// 【还原】产品成本还原对比分析.
    /// </summary>
    public partial class ProductRestoreCostDiffRpt : AbstractCBReportService
    {
        /// <summary>
        /// Queues one INSERT…SELECT that copies line-type 20 rows from T_CB_PRORESTORECALDATA into
        /// strTempTable, summed per product, unit, material and expense type. Only products present
        /// in both range tables and cost centres present in the cost-centre/product table are
        /// taken. Nothing runs until the caller executes sqlobjs.
        /// </summary>
        private void InsertCalMaterialToTable(List<SqlObject> sqlobjs, string strTempTable, string strCalProductRangeTable, string strCostCenterProductTable)
        {
            // When ShowWay is Cost, the cost item becomes an output column and a grouping key.
            // Otherwise every cost item collapses to 0 and a blank number, so all cost items of
            // one product/material pair sum into a single row.
            bool flag = FilterCondition.ShowWay == CBCA_RptCostShowType_Restore.Cost;
            StringBuilder sb = new StringBuilder();
            // The target list has 24 columns, including FCURRAMOUNT and FDIFFAMOUNT. The SELECT
            // below binds to it by position, so its two "FAMOUNT" aliases land in FCURRAMOUNT and
            // FDIFFAMOUNT, and any column added here must be added there in the same place.
            sb.AppendFormat(GetInsertSqlByAmount(strTempTable), new object[0]);
            sb.AppendFormat(" SELECT T0.FPRODUCTID,T0.FBASICUNITID, \n");
            if (flag)
            {
                sb.AppendFormat(" T0.FCOSTITEMID,COSTITEM.FNUMBER AS FCOSTITEMID_FNUMBER, ");
            }
            else
            {
                sb.AppendFormat(" 0 AS FCOSTITEMID, ' ' AS FCOSTITEMID_FNUMBER, ");
            }
            sb.AppendFormat(" T0.FMATERIALID,0 AS FEXPENSEITEMID, ");
            sb.AppendFormat(" 0 AS FCURRUSEDHOUR,0 AS FCURRPRICE,SUM(T0.FCURRCOSTAMOUNT) AS FCURRCOSTAMOUNT,SUM(T0.FCURRCOSTAMOUNT) AS FAMOUNT, \n");
            // At this stage the comparison cost and amount columns receive the same current-period
            // sum as the current columns, while hours, prices and the three difference columns
            // start at 0.
            sb.AppendFormat(" 0 AS FDIFFUSEDHOUR,0 AS FDIFFPRICE,SUM(T0.FCURRCOSTAMOUNT) AS FDIFFCOSTAMOUNT,SUM(T0.FCURRCOSTAMOUNT) AS FAMOUNT, \n");
            sb.AppendFormat(" 0 AS FQUANTITYDIFF,0 AS FPRICEDIFF,0 AS FTOTALDIFFAMOUNT, \n");
            // FQTYDIGITS is a grouping key, but price and amount precision take MAX. Rows in one
            // group with different precisions therefore collapse to the largest.
            sb.AppendFormat(" T0.FQTYDIGITS,MAX(T0.FPRICEDIGITS) AS FPRICEDIGITS,MAX(T0.FAMOUNTDIGITS) AS FAMOUNTDIGITS,T0.FEXPTYPE,{0} AS FLINEDATATYPE \n", 20);
            // FIDENTITYID restarts at 1 in each insert statement, numbered in product order. It is
            // unique only together with product and line type, which is the key
            // UpdatestrTempTableAmout matches on.
            sb.AppendFormat(" ,(ROW_NUMBER() OVER(ORDER BY T0.FPRODUCTID)) AS FIDENTITYID,0 as FSELECTTYPE \n");
            sb.AppendFormat(" FROM {0} T0 \n", "T_CB_PRORESTORECALDATA");
            sb.AppendFormat(" INNER JOIN {0} T1 ON T1.FPRODUCTID=T0.FPRODUCTID ", strCalProductRangeTable);
            sb.AppendFormat(" INNER JOIN {0} T2 ON T2.FCOSTCENTERID=T0.FCOSTCENTERID AND T2.FPRODUCTID=T1.FPRODUCTID ", strCostCenterProductTable);
            // This is an inner join even when cost items are not shown, so a row whose cost item
            // has no T_HS_COSTITEM entry is dropped in both modes.
            sb.AppendFormat(" INNER JOIN {0} COSTITEM ON COSTITEM.FCOSTITEMID=T0.FCOSTITEMID", "T_HS_COSTITEM");
            sb.AppendFormat(" WHERE T0.FLINEDATATYPE={0} ", 20);
            // Skips a product that already has type-20 rows in the temp table, so a repeated call
            // adds no duplicates for it.
            sb.AppendFormat(" AND NOT EXISTS(SELECT 1 FROM {0} where FPRODUCTID=t0.FPRODUCTID and FLINEDATATYPE={1} ) ", strTempTable, 20);
            sb.AppendFormat(" GROUP BY T0.FPRODUCTID,T0.FBASICUNITID,T0.FMATERIALID,T0.FEXPTYPE, \n");
            if (flag)
            {
                sb.AppendFormat(" T0.FCOSTITEMID,COSTITEM.FNUMBER, ");
            }
            sb.AppendFormat(" T0.FQTYDIGITS ");
            sqlobjs.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// Queues two statements. The first flags FNeedRestore on temp-table rows whose material is
        /// itself a product in the temp table. The second inserts line-type 10 detail rows for
        /// materials that were not flagged.
        /// </summary>
        private void InsertCalMaterialDetailToTable(List<SqlObject> sqlobjs, string strTempTable, string strProductRangeTable, string strCalProductRangeTable, string strCostCenterProductTable)
        {
            bool flag = FilterCondition.ShowWay == CBCA_RptCostShowType_Restore.Cost;
            StringBuilder sb = new StringBuilder();
            // The subquery text is built once and used both as the SET value and as the EXISTS
            // condition, so only rows it finds get updated, and they get 1. Without the WHERE
            // EXISTS, unmatched rows would be set to the empty result of the subquery.
            sb.AppendFormat(" update {0} as t0 set (FNeedRestore) =( ", strTempTable);
            // Marks where the subquery starts so it can be copied out of the builder when the
            // statement is closed.
            int subStart = sb.Length;
            sb.AppendFormat(" select top 1 1 ");
            sb.AppendFormat(" from {0} t1 ", strTempTable);
            // Only type-20 rows are flagged, and only if they are not yet flagged and their
            // material differs from their own product. A product listing itself as a material is
            // therefore never marked.
            sb.AppendFormat(" where t0.FMATERIALID = t1.FPRODUCTID AND t0.FLINEDATATYPE={0} and t0.FMATERIALID<>t0.FPRODUCTID AND t0.FNeedRestore=0 ", 20);
            //选中关联比例不还原，关联材料所在的行，回写大循环，再次匹配。
            if (!FilterCondition.IsRestoreJointConsumedMat)
            {
                // The enum is cast to its integer value so that it appears as a number in the SQL
                // text.
                sb.AppendFormat(" AND t0.FEXPTYPE={0} ", (int)CBCA_RptMatExpenseType.Material);
            }
            // This copies the subquery built since subStart into the EXISTS. For example, "set
            // (FNeedRestore) =( select top 1 1 from T t1 where … )" becomes "… ) where exists(
            // select top 1 1 from T t1 where … )".
            sb.AppendFormat(" ) where exists( {0} ) ", sb.ToString(subStart, sb.Length - subStart));
            sqlobjs.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));

            // The builder is reused, and the flag update is already queued ahead of the insert
            // whose NOT EXISTS reads FNeedRestore.
            sb.Clear();
            sb.AppendFormat(GetInsertSqlByAmount(strTempTable), new object[0]);
            sb.AppendFormat(" SELECT T0.FPRODUCTID,T0.FBASICUNITID, \n");
            if (flag)
            {
                sb.AppendFormat(" T0.FCOSTITEMID,COSTITEM.FNUMBER AS FCOSTITEMID_FNUMBER,");
            }
            else
            {
                sb.AppendFormat(" 0 AS FCOSTITEMID, ' ' AS FCOSTITEMID_FNUMBER, ");
            }
            // Unlike the type-20 rows, these detail rows keep the expense item and group by it.
            sb.AppendFormat(" T0.FMATERIALID,T0.FEXPENSEITEMID, ");
            sb.AppendFormat(" 0 AS FCURRUSEDHOUR,0 AS FCURRPRICE,SUM(T0.FCURRCOSTAMOUNT) AS FCURRCOSTAMOUNT,SUM(T0.FCURRCOSTAMOUNT) AS FAMOUNT, \n");
            sb.AppendFormat(" 0 AS FDIFFUSEDHOUR,0 AS FDIFFPRICE,SUM(T0.FCURRCOSTAMOUNT) AS FDIFFCOSTAMOUNT,SUM(T0.FCURRCOSTAMOUNT) AS FAMOUNT, \n");
            sb.AppendFormat(" 0 AS FQUANTITYDIFF,0 AS FPRICEDIFF,0 AS FTOTALDIFFAMOUNT, \n");
            sb.AppendFormat(" T0.FQTYDIGITS,MAX(T0.FPRICEDIGITS) AS FPRICEDIGITS,MAX(T0.FAMOUNTDIGITS) AS FAMOUNTDIGITS,T0.FEXPTYPE, \n");
            sb.AppendFormat(" {0} AS FLINEDATATYPE \n", 10);
            sb.AppendFormat(" ,(ROW_NUMBER() OVER(ORDER BY T0.FPRODUCTID)) AS FIDENTITYID,0 as FSELECTTYPE \n");
            sb.AppendFormat(" FROM {0} T0 \n", "T_CB_PRORESTORECALDATA");
            sb.AppendFormat(" INNER JOIN {0} T1 ON T1.FPRODUCTID=T0.FPRODUCTID ", strCalProductRangeTable);
            sb.AppendFormat(" INNER JOIN {0} T2 ON T2.FCOSTCENTERID=T0.FCOSTCENTERID AND T2.FPRODUCTID=T1.FPRODUCTID ", strCostCenterProductTable);
            sb.AppendFormat(" INNER JOIN {0} COSTITEM ON COSTITEM.FCOSTITEMID=T0.FCOSTITEMID", "T_HS_COSTITEM");
            sb.AppendFormat(" WHERE T0.FLINEDATATYPE={0} ", 10);
            // A type-10 row is left out when its material is flagged for restore on any temp-table
            // row.
            sb.AppendFormat(" AND not exists( Select 1 from {0} df where df.FNeedRestore=1 AND df.FMATERIALID = T0.FMATERIALID) ", strTempTable);
            // Per-product guard: a product that already has type-10 rows gets no more from this
            // call.
            sb.AppendFormat(" AND NOT EXISTS(SELECT 1 FROM {0} where FPRODUCTID=t0.FPRODUCTID and FLINEDATATYPE={1}) ", strTempTable, 10);
            sb.AppendFormat(" GROUP BY T0.FPRODUCTID,T0.FBASICUNITID,T0.FMATERIALID,T0.FEXPTYPE,\n");
            if (flag)
            {
                sb.AppendFormat(" T0.FCOSTITEMID,COSTITEM.FNUMBER, ");
            }
            sb.AppendFormat(" T0.FEXPENSEITEMID,T0.FQTYDIGITS ");
            sqlobjs.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));

        }

        /// <summary>
        /// 获取所有子材料Id
        /// </summary>
        /// <param name="childMaterHashset">结果集</param>
        /// <param name="beginMaterialId">开始ID</param>
        private void GetAllChildMaterialIds(Dictionary<long, HashSet<long>> restoreDic, HashSet<long> childMaterHashset, long beginMaterialId, int Leve)
        {
            // Depth-first walk over restoreDic (id → child ids) that adds the start id and every
            // id reachable from it to childMaterHashset. The visited check stops cycles. Leve is
            // passed by value, so siblings share their parent's depth. With Leve = 0 at the first
            // call, the start is level 1, a node at level 20 still expands, and its children at
            // level 21 are added but not expanded. An id first reached deep is not expanded again
            // if reached later at a shallower depth.
            Leve++;
            if (childMaterHashset.Contains(beginMaterialId) == false)
            {
                childMaterHashset.Add(beginMaterialId);
                // Expansion happens only while Leve is below 21 and the id has a child entry; ids
                // without an entry are leaves.
                if(Leve<21&& restoreDic.ContainsKey(beginMaterialId))
                {
                    foreach (var materID in restoreDic[beginMaterialId])
                    {
                        GetAllChildMaterialIds(restoreDic, childMaterHashset, materID, Leve);
                    }
                }
            }
        }

        /// <summary>
        /// 【还原】需要还原的数据来自差异分析的
        /// </summary>
        private void InsertCurRestDataFromDiff(string strTempTable, string strCurrDiffWorkHour, string strMaterialUsed)
        {
            // Queues three groups of statements and executes them in one call. Each group touches
            // only products that are materials flagged FNeedRestore=1 in the temp table (ids > 0)
            // and that lack a work-hour row for one of the two FISCURPERIOD values. The work-hour
            // inserts are queued last because they create the very rows whose absence the two
            // earlier groups test for. If run first, they would stop those groups from copying
            // anything.
            List<SqlObject> sqlObjs = new List<SqlObject>();
            UpdateCurRestMaterialUsedDataFormDiff(sqlObjs, strTempTable, strCurrDiffWorkHour, strMaterialUsed);
            UpdateCurRestDiffDataFormDiff(sqlObjs, strTempTable, strCurrDiffWorkHour, strMaterialUsed);
            InsertCurRestWorkHourDataFormDiff(sqlObjs, strTempTable, strCurrDiffWorkHour, strMaterialUsed);
            FINDBUtils.ExecuteBatchWithTime(this.Context, sqlObjs);
        }

        /// <summary>
        /// 【还原】需要还原的数据来自差异分析的
        /// 更新投入材料明细表
        /// </summary>
        private void UpdateCurRestMaterialUsedDataFormDiff(List<SqlObject> sqlobjs, string strTempTable, string strCurrDiffWorkHour, string strMaterialUsed)
        {
            // This is the text appended after each MERGE, obtained for the current database
            // context.
            string strSqlEnd = CommonFunction.GetCharForMergeInto(this.Context);
            StringBuilder sb = new StringBuilder();
            //【当期数量为0，差异不为0】数据
            sb.Clear();
            sb.AppendFormat("/*dialect*/  MERGE INTO {0} t0 USING ( ", strMaterialUsed);
            sb.AppendFormat(" select distinct fproductid,fmaterialid,fcostitemid,fexpensesitemid,fcurrcompleteqty,fdiffcompleteqty,fexptype,flevel ");
            sb.AppendFormat(" from {0} ", strMaterialUsed);
            // The outer table is referenced by its full name because the subquery's own table is
            // unaliased.
            sb.AppendFormat(" where fcurrcompleteqty=0 and fdiffcompleteqty<>0 and exists(select 1 from {0} where FNeedRestore=1 and FMATERIALID={1}.FPRODUCTID and FMATERIALID>0) ", strTempTable, strMaterialUsed);
            // This selects products with no FISCURPERIOD='1' work-hour row whose current quantity
            // is 0 but whose comparison quantity is not.
            sb.AppendFormat(" and not exists(select 1 from {0} where FISCURPERIOD='{1}' and FPRODUCTID={2}.FPRODUCTID)", strCurrDiffWorkHour, 1, strMaterialUsed);
            sb.AppendFormat(" )t1 on (t1.fproductid=t0.fproductid and t1.fmaterialid=t0.fmaterialid and t1.fcostitemid=t0.fcostitemid and t1.fexpensesitemid=t0.fexpensesitemid and t1.fexptype=t0.fexptype and t1.flevel=t0.flevel)", new object[0]);
            // Example: a row with current quantity 0 and comparison quantity 50 ends with current
            // quantity 50, and the comparison quantity stays 50.
            sb.AppendFormat(" when matched then update set t0.fcurrcompleteqty=t1.fdiffcompleteqty ");
            sb.AppendFormat(" {0} ", strSqlEnd);
            sqlobjs.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));

            //【当期数量不为0，差异为0】数据
            sb.Clear();
            sb.AppendFormat("/*dialect*/  MERGE INTO {0} t0 USING ( ", strMaterialUsed);
            // This is the mirror case, summed per merge key. If two source rows share a key with
            // current quantities 30 and 20, every target row with that key gets a comparison
            // quantity of 50.
            sb.AppendFormat(" select distinct fproductid,fmaterialid,fcostitemid,fexpensesitemid,SUM(fcurrcompleteqty) as fcurrcompleteqty,SUM(fdiffcompleteqty) as fdiffcompleteqty,fexptype,flevel ");
            sb.AppendFormat(" from {0} ", strMaterialUsed);
            sb.AppendFormat(" where fdiffcompleteqty=0 and fcurrcompleteqty<>0 and exists(select 1 from {0} where FNeedRestore=1 and FMATERIALID={1}.FPRODUCTID and FMATERIALID>0) ", strTempTable, strMaterialUsed);
            // This applies to products with no FISCURPERIOD='0' work-hour row whose comparison
            // quantity is 0 but whose current quantity is not.
            sb.AppendFormat(" and not exists(select 1 from {0} where FISCURPERIOD='{1}' and FPRODUCTID={2}.FPRODUCTID)", strCurrDiffWorkHour, 0, strMaterialUsed);
            sb.AppendFormat(" GROUP BY fproductid,fmaterialid,fcostitemid,fexpensesitemid,fexptype,flevel ");
            sb.AppendFormat(" )t1 on (t1.fproductid=t0.fproductid and t1.fmaterialid=t0.fmaterialid and t1.fcostitemid=t0.fcostitemid and t1.fexpensesitemid=t0.fexpensesitemid and t1.fexptype=t0.fexptype and t1.flevel=t0.flevel)", new object[0]);
            sb.AppendFormat(" when matched then update set t0.fdiffcompleteqty=t1.fcurrcompleteqty ");
            sb.AppendFormat(" {0} ", strSqlEnd);
            sqlobjs.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// 【还原】需要还原的数据来自差异分析的
        /// 回写还原临时表
        /// </summary>
        private void UpdateCurRestDiffDataFormDiff(List<SqlObject> sqlobjs, string strTempTable, string strCurrDiffWorkHour, string strMaterialUsed)
        {
            // Does the same mirroring on the report temp table, copying hours, price, cost amount
            // and amount from one side to the empty side. Rows are matched on product, material,
            // expense type, line type, cost item, expense item and select type.
            string strSqlEnd = CommonFunction.GetCharForMergeInto(this.Context);
            StringBuilder sb = new StringBuilder();
            //【当期数量为0,便差异不为0】数据
            sb.Clear();
            sb.AppendFormat("/*dialect*/  MERGE INTO {0} t0 USING ( ", strTempTable);
            sb.AppendFormat(" select t0.FPRODUCTID,t0.FMATERIALID,t0.FEXPTYPE,t0.FLINEDATATYPE,t0.FCOSTITEMID,t0.FEXPENSEITEMID,t0.FSELECTTYPE, ");
            sb.AppendFormat(" t0.fdiffusedhour,t0.fdiffprice,t0.fdiffcostamount,t0.FDIFFAMOUNT ");
            sb.AppendFormat(" from {0} t0 ", strTempTable);
            // Rows with no current cost but a comparison cost take their current columns from the
            // comparison columns.
            sb.AppendFormat(" where t0.fcurrcostamount=0 and t0.fdiffcostamount<>0  ");
            sb.AppendFormat(" and exists(select 1 from {0} where FNeedRestore=1 and FMATERIALID=t0.FPRODUCTID and FMATERIALID>0) ", strTempTable);
            sb.AppendFormat(" and not exists(select 1 from {0} where FISCURPERIOD='{1}' and FPRODUCTID=t0.FPRODUCTID)", strCurrDiffWorkHour, 1);
            sb.AppendFormat(" )t1 on(t1.FPRODUCTID=t0.FPRODUCTID and t1.FMATERIALID=t0.FMATERIALID and t1.FEXPTYPE=t0.FEXPTYPE  ");
            sb.AppendFormat(" and t1.FLINEDATATYPE=t0.FLINEDATATYPE and t1.FCOSTITEMID=t0.FCOSTITEMID and t1.FEXPENSEITEMID=t0.FEXPENSEITEMID and t1.FSELECTTYPE=t0.FSELECTTYPE)");
            sb.AppendFormat(" when matched then update set t0.fcurrusedhour=t1.fdiffusedhour,t0.fcurrprice=t1.fdiffprice,t0.fcurrcostamount=t1.fdiffcostamount ,t0.FCURRAMOUNT=t1.FDIFFAMOUNT,t0.FDIFFAMOUNT=t1.FDIFFAMOUNT ");
            sb.AppendFormat(" {0} ", strSqlEnd);
            sqlobjs.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));

            //【当期数量不为0,便差异为0】数据
            sb.Clear();
            sb.AppendFormat("/*dialect*/  MERGE INTO {0} t0 USING ( ", strTempTable);
            sb.AppendFormat(" select t0.FPRODUCTID,t0.FMATERIALID,t0.FEXPTYPE,t0.FLINEDATATYPE,t0.FCOSTITEMID,t0.FEXPENSEITEMID,t0.FSELECTTYPE, ");
            sb.AppendFormat(" t0.fcurrusedhour,t0.fcurrprice,t0.fcurrcostamount,t0.FCURRAMOUNT ");
            sb.AppendFormat(" from {0} t0 ", strTempTable);
            // Rows with no comparison cost but a current cost take their comparison columns from
            // the current columns.
            sb.AppendFormat(" where t0.fdiffcostamount=0 and t0.fcurrcostamount<>0  ");
            sb.AppendFormat(" and exists(select 1 from {0} where FNeedRestore=1 and FMATERIALID=t0.FPRODUCTID and FMATERIALID>0) ", strTempTable);
            sb.AppendFormat(" and not exists(select 1 from {0} where FISCURPERIOD='{1}' and FPRODUCTID=t0.FPRODUCTID)", strCurrDiffWorkHour, 0);
            sb.AppendFormat(" )t1 on(t1.FPRODUCTID=t0.FPRODUCTID and t1.FMATERIALID=t0.FMATERIALID and t1.FEXPTYPE=t0.FEXPTYPE  ");
            sb.AppendFormat(" and t1.FLINEDATATYPE=t0.FLINEDATATYPE and t1.FCOSTITEMID=t0.FCOSTITEMID and t1.FEXPENSEITEMID=t0.FEXPENSEITEMID and t1.FSELECTTYPE=t0.FSELECTTYPE)");
            sb.AppendFormat(" when matched then update set t0.fdiffusedhour=t1.fcurrusedhour,t0.fdiffprice=t1.fcurrprice,t0.fdiffcostamount=t1.fcurrcostamount ,t0.FDIFFAMOUNT=t1.FCURRAMOUNT  ");
            sb.AppendFormat(" {0} ", strSqlEnd);
            sqlobjs.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// 【还原】需要还原的数据来自差异分析的
        /// 更新工时明细表
        /// </summary>
        private void InsertCurRestWorkHourDataFormDiff(List<SqlObject> sqlobjs, string strTempTable, string strCurrDiffWorkHour, string strMaterialUsed)
        {
            // Adds the missing work-hour row for each flagged product by copying its existing row
            // with FISCURPERIOD flipped. Example: a product with only a '0' row of 8 hours and 100
            // units gains a '1' row with 8 hours and 100 units.
            CommonFunction.GetCharForMergeInto(this.Context);
            StringBuilder sb = new StringBuilder();
            //【当期数量为0,便差异不为0】数据
            sb.Clear();
            sb.AppendFormat(" INSERT /*+append*/ INTO {0} (FPRODUCTID,FCOMPLETEHOUR,FCOMPLETEQTY,FISCURPERIOD) \n", strCurrDiffWorkHour);
            // FISCURPERIOD is written as the quoted text '1' or '0', matching how every query here
            // compares it.
            sb.AppendFormat(" select FPRODUCTID,FCOMPLETEHOUR,FCOMPLETEQTY,'{0}' as FISCURPERIOD ", 1);
            sb.AppendFormat(" from {0} ", strCurrDiffWorkHour);
            sb.AppendFormat(" where FISCURPERIOD='{0}' ", 0);
            sb.AppendFormat(" and exists(select 1 from {0} where FNeedRestore=1 and FMATERIALID={1}.FPRODUCTID and FMATERIALID>0) ", strTempTable, strCurrDiffWorkHour);
            // The NOT EXISTS guard stops a second run from adding another copy. Inside it, the
            // unqualified FPRODUCTID resolves to alias A and is compared with the outer table
            // named in full.
            sb.AppendFormat(" and not exists(select 1 from {0} A where A.FISCURPERIOD='{1}' and FPRODUCTID={0}.FPRODUCTID)", strCurrDiffWorkHour, 1);
            sb.AppendFormat(" ");
            sqlobjs.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));

            //【当期数量不为0,便差异为0】数据
            sb.Clear();
            sb.AppendFormat(" INSERT /*+append*/ INTO {0} (FPRODUCTID,FCOMPLETEHOUR,FCOMPLETEQTY,FISCURPERIOD) \n", strCurrDiffWorkHour);
            // This is the reverse copy: a '1' row becomes a '0' row for products that lack one.
            sb.AppendFormat(" select FPRODUCTID,FCOMPLETEHOUR,FCOMPLETEQTY,'{0}' as FISCURPERIOD ", 0);
            sb.AppendFormat(" from {0} ", strCurrDiffWorkHour);
            sb.AppendFormat(" where FISCURPERIOD='{0}' ", 1);
            sb.AppendFormat(" and exists(select 1 from {0} where FNeedRestore=1 and FMATERIALID={1}.FPRODUCTID and FMATERIALID>0) ", strTempTable, strCurrDiffWorkHour);
            sb.AppendFormat(" and not exists(select 1 from {0} A where A.FISCURPERIOD='{1}' and FPRODUCTID={0}.FPRODUCTID)", strCurrDiffWorkHour, 0);
            sb.AppendFormat(" ");
            sqlobjs.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// 更新合计数据
        /// </summary>
        /// <param name="strTempTable"></param>
        private void UpdatestrTempTableAmout(List<SqlObject> sqlobjs, string strTempTable)
        {
            // Self-merge that sets each row's current and comparison amounts to its current and
            // comparison cost amounts. Rows are matched by product, line type and FIDENTITYID.
            // Afterwards it queues the FNeedRestore update from UpdateNeedRestoreFromCalData, so
            // that update runs after the amounts are set.
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("  MERGE INTO {0} t0 USING ( ", strTempTable);
            sb.AppendFormat(" select  t0.FPRODUCTID, t0.FLINEDATATYPE,t0.FIDENTITYID,t0.FCURRCOSTAMOUNT ,t0.FDIFFCOSTAMOUNT ");
            sb.AppendFormat(" from {0} t0 ", strTempTable);
            sb.AppendFormat(" )t1 on(t1.FPRODUCTID=t0.FPRODUCTID and t1.FLINEDATATYPE=t0.FLINEDATATYPE and t1.FIDENTITYID=t0.FIDENTITYID and t1.FLINEDATATYPE=t0.FLINEDATATYPE) ");
            sb.AppendFormat(" when matched then update set t0.FCURRAMOUNT=t1.FCURRCOSTAMOUNT,t0.FDIFFAMOUNT=t1.FDIFFCOSTAMOUNT ");
            sqlobjs.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
            //更新需要还原的数据
            UpdateNeedRestoreFromCalData(sqlobjs, strTempTable);
        }

        private string GetCurrFilterString()
        {
            StringBuilder stb = new StringBuilder();
            stb.AppendFormat(" INNER JOIN T_BD_MATERIAL MAT ON MAT.FMATERIALID = productDime.FPRODUCTID  \n");
            stb.AppendFormat(" LEFT JOIN T_CB_COSTCENTER CC ON CC.FCOSTCENTERID = productDime.FCOSTCENTERID  \n");
            stb.AppendFormat(" where product.FENDINITKEY='1' and acctg.FDIMENSIONID=@FDIMEID  ");
            // Periods are compared as year*100+period. For example, year 10 period 3 is 1003,
            // period 12 is 1012, and year 11 period 1 is 1101, so numeric order matches period
            // order.
            stb.AppendFormat(" and acctg.FYEAR*100+acctg.FPERIOD>=@FSTARTACCTGID and acctg.FYEAR*100+acctg.FPERIOD<=@FENDACCTGID");//期间：年*100+期间，与结果成本中的核算期间对应
            // With no cost centres there is no filter. One id is written as a literal. Several ids
            // become an IN over the @FID table parameter, sized by the number of distinct ids, so
            // two equal ids still take the IN path with a single value.
            if (this.FilterCondition.IncludedCostCenterIds != null && this.FilterCondition.IncludedCostCenterIds.Length > 0)
            {
                if (this.FilterCondition.IncludedCostCenterIds.Length > 1)
                {
                    var key = this.FilterCondition.IncludedCostCenterIds;
                    string inPara = StringUtils.GetSqlWithCardinality(key.Distinct().ToList().Count, "@FID", 1, true);
                    stb.AppendFormat(" AND CC.FCOSTCENTERID in {0} ", inPara);
                }
                else
                {
                    stb.AppendFormat(" AND CC.FCOSTCENTERID={0} \n", this.FilterCondition.IncludedCostCenterIds.FirstOrDefault());
                }
            }
            // When removeBackOrder is set and the class's backOrderInfoTempTable name is
            // non-empty, product dimensions listed in that table are excluded.
            if(FilterCondition.removeBackOrder && !StringUtils.IsEmpty(backOrderInfoTempTable))
                stb.AppendFormat("  and  productDime.FProductDimeId not in (select FMATERIALID from {0}   ) ", backOrderInfoTempTable);

            return stb.ToString();
        }

        /// <summary>
        /// Same tail as GetCurrFilterString, but bound to the parameters ending in 1, which carry
        /// the comparison range. The cost-centre and back-order filters are identical, so both
        /// sides cover the same cost centres.
        /// </summary>
        private string GetDiffFilterString()
        {
            StringBuilder stb = new StringBuilder();
            stb.AppendFormat(" INNER JOIN T_BD_MATERIAL MAT ON MAT.FMATERIALID = productDime.FPRODUCTID  \n");
            stb.AppendFormat(" LEFT JOIN T_CB_COSTCENTER CC ON CC.FCOSTCENTERID = productDime.FCOSTCENTERID  \n");
            stb.AppendFormat(" where product.FENDINITKEY='1' and acctg.FDIMENSIONID=@FDIMEID1  ");
            stb.AppendFormat(" and acctg.FYEAR*100+acctg.FPERIOD>=@FSTARTACCTGID1 and acctg.FYEAR*100+acctg.FPERIOD<=@FENDACCTGID1");//期间：年*100+期间，与结果成本中的核算期间对应
            if (this.FilterCondition.IncludedCostCenterIds != null && this.FilterCondition.IncludedCostCenterIds.Length > 0)
            {
                if (this.FilterCondition.IncludedCostCenterIds.Length > 1)
                {
                    var key = this.FilterCondition.IncludedCostCenterIds;
                    string inPara = StringUtils.GetSqlWithCardinality(key.Distinct().ToList().Count, "@FID", 1, true);
                    stb.AppendFormat(" AND CC.FCOSTCENTERID in {0} ", inPara);
                }
                else
                {
                    stb.AppendFormat(" AND CC.FCOSTCENTERID={0} \n", this.FilterCondition.IncludedCostCenterIds.FirstOrDefault());
                }
            }
            if (FilterCondition.removeBackOrder && !StringUtils.IsEmpty(backOrderInfoTempTable))
                stb.AppendFormat("  and  productDime.FProductDimeId not in (select FMATERIALID from {0}   ) ", backOrderInfoTempTable);
            return stb.ToString();
        }

        /// <summary>
        /// One list serves both filter strings, so a statement combining the current and comparison
        /// tails binds every name it uses. Example: Year 10, Period 3, EndYear 10 and EndPeriod 6
        /// give 1003 and 1006.
        /// </summary>
        private List<SqlParam> GetSqlParams()
        {
            List<SqlParam> parms = new List<SqlParam>();
            parms.Add(new SqlParam("@FDIMEID", KDDbType.Int64, this.FilterCondition.DimeId));
            parms.Add(new SqlParam("@FSTARTACCTGID", KDDbType.Int64, this.FilterCondition.Year * 100 + this.FilterCondition.Period));
            parms.Add(new SqlParam("@FENDACCTGID", KDDbType.Int64, this.FilterCondition.EndYear * 100 + this.FilterCondition.EndPeriod));//期间：年*100+期间，与成本结果中的核算期间对应
            parms.Add(new SqlParam("@FDIMEID1", KDDbType.Int64, this.FilterCondition.DimeId));
            parms.Add(new SqlParam("@FSTARTACCTGID1", KDDbType.Int64, this.FilterCondition.DiffYear * 100 + this.FilterCondition.DiffPeriod));
            parms.Add(new SqlParam("@FENDACCTGID1", KDDbType.Int64, this.FilterCondition.DiffEndYear * 100 + this.FilterCondition.DiffEndPeriod));//期间：年*100+期间，与成本结果中的核算期间对应
            if (this.FilterCondition.IncludedCostCenterIds != null && this.FilterCondition.IncludedCostCenterIds.Length > 1)
            {
                // @FID is added only when there is more than one cost centre, matching the
                // filters, which inline a single id. It is passed as an integer table of the
                // distinct ids, the same count used when the IN text was built.
                parms.Add(new SqlParam("@FID", KDDbType.udt_inttable, this.FilterCondition.IncludedCostCenterIds.Distinct().ToArray()));//要计算的成本中心
            }  
            return parms;
        }

        /// <summary>
        /// Returns the 22-column target list without FCURRAMOUNT and FDIFFAMOUNT. Any SELECT used
        /// with it must supply values in exactly this order. The append hint is honoured by Oracle
        /// and read as a comment elsewhere.
        /// </summary>
        private string GetInsertSql(string strTempTable)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(" INSERT /*+append*/ INTO {0} (FPRODUCTID,FBASICUNITID,FCOSTITEMID,FCOSTITEMID_FNUMBER,FMATERIALID,FEXPENSEITEMID, \n", strTempTable);
            sb.AppendFormat(" FCURRUSEDHOUR,FCURRPRICE,FCURRCOSTAMOUNT, \n");
            sb.AppendFormat(" FDIFFUSEDHOUR,FDIFFPRICE,FDIFFCOSTAMOUNT, \n");
            sb.AppendFormat(" FQUANTITYDIFF,FPRICEDIFF,FTOTALDIFFAMOUNT, \n");
            sb.AppendFormat(" FQTYDIGITS,FPRICEDIGITS,FAMOUNTDIGITS,FEXPTYPE,FLINEDATATYPE,FIDENTITYID,FSELECTTYPE) \n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the 24-column target list, which adds FCURRAMOUNT after FCURRCOSTAMOUNT and
        /// FDIFFAMOUNT after FDIFFCOSTAMOUNT. The selects in InsertCalMaterialToTable and
        /// InsertCalMaterialDetailToTable follow this order.
        /// </summary>
        private string GetInsertSqlByAmount(string strTempTable)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(" INSERT /*+append*/ INTO {0} (FPRODUCTID,FBASICUNITID,FCOSTITEMID,FCOSTITEMID_FNUMBER,FMATERIALID,FEXPENSEITEMID, \n", strTempTable);
            sb.AppendFormat(" FCURRUSEDHOUR,FCURRPRICE,FCURRCOSTAMOUNT, FCURRAMOUNT, \n");
            sb.AppendFormat(" FDIFFUSEDHOUR,FDIFFPRICE,FDIFFCOSTAMOUNT, FDIFFAMOUNT,  \n");
            sb.AppendFormat(" FQUANTITYDIFF,FPRICEDIFF,FTOTALDIFFAMOUNT, \n");
            sb.AppendFormat(" FQTYDIGITS,FPRICEDIGITS,FAMOUNTDIGITS,FEXPTYPE,FLINEDATATYPE,FIDENTITYID,FSELECTTYPE) \n");
            return sb.ToString();
        }
    }
}
