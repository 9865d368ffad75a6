/*
 * Builds and runs SQL that turns the totals in a cost-difference report's temp table into per-unit
 * figures, for both the current period and the comparison ("diff") period. The three
 * Update…ToTempTable methods do not run anything; they append MERGE or UPDATE statements to a list
 * that the caller owns. The statements read each other's results: unit cost and unit usage are
 * written first, then price is computed from them, so the list has to run in the order it was
 * built. UpdateRptTable runs its statements at once against the result table. It renames subtotal
 * lines and zeroes the figures of products that had no completed output in each period range.
 * ProdInfo and RelaInfo are small holders for a product's level and for a
 * product-to-semi-finished-material link.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq.Expressions;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.BD.Contracts;
using IxbeNo.FIN;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using IxbeNo.FIN.Core;

namespace IxbeNo.FIN.CB.App.Report
{
    public partial class ProductRestoreCostDiffRpt : AbstractCBReportService
    {
        /// <summary>
        /// 按完工数量计算单位成本
        /// </summary>
        void UpdateCostToTempTable(List<string> updateSqls, string strTempTable, string strCurrDiffWorkHour)
        {
            StringBuilder sb = new StringBuilder();

            // Suffix appended after the update clause of every MERGE built here; its text comes
            // from the current context and is used as returned.
            string orderby = CommonFunction.GetCharForMergeInto(this.Context);

            // Current-period unit cost. Temp rows join, by product, the work-hour rows flagged
            // CurryPeriod. The source re-selects the temp table's own key columns, so the ON
            // clause matches each row back to itself. SQL MERGE allows at most one source row per
            // target row, so strCurrDiffWorkHour may hold only one row per product and period
            // flag. Example: FCURRCOSTAMOUNT 1000, FCOMPLETEQTY 40, FAMOUNTDIGITS 2 gives 25.00; a
            // quantity of 0 gives 0, not a division error.
            sb.AppendFormat("/*dialect*/  MERGE INTO {0} t0 USING ( ", strTempTable);
            sb.AppendFormat(" select t0.FLINEDATATYPE,t0.fproductid,t0.FMATERIALID,t0.fcostitemid,t0.fexptype,t0.FEXPENSEITEMID,t0.FSELECTTYPE,CASE WHEN t1.FCOMPLETEQTY=0 THEN 0 ELSE ");
            sb.AppendFormat(" round(t0.FCURRCOSTAMOUNT/t1.FCOMPLETEQTY, t0.FAMOUNTDIGITS) END FCURRCOSTAMOUNT");
            sb.AppendFormat(" from {0} t1 ", strCurrDiffWorkHour);
            sb.AppendFormat(" INNER JOIN {0} t0 ON t1.FPRODUCTID = t0.FPRODUCTID ", strTempTable);
            sb.AppendFormat(" where T1.FISCURPERIOD={0}", (int)CostProportioning.CurryPeriod);
            sb.AppendFormat(" ) t1 ON (t1.FLINEDATATYPE = t0.FLINEDATATYPE and t1.fproductid=t0.fproductid and t1.FMATERIALID=t0.FMATERIALID and t1.fcostitemid=t0.fcostitemid and t1.FEXPENSEITEMID=t0.FEXPENSEITEMID and t1.fexptype=t0.fexptype and t1.FSELECTTYPE=t0.FSELECTTYPE) ");
            sb.AppendFormat(" when matched then update set t0.FCURRCOSTAMOUNT=t1.FCURRCOSTAMOUNT {0}", orderby);

            // The total is overwritten in place with the unit value. If this statement ran a
            // second time on the same table, it would divide again.
            updateSqls.Add(sb.ToString());
            sb.Clear();

            // Same division for the comparison period, using the rows flagged NextPeriod and the
            // FDIFFCOSTAMOUNT column.
            sb.AppendFormat("/*dialect*/  MERGE INTO {0} t0 USING ( ", strTempTable);
            sb.AppendFormat(" select t0.FLINEDATATYPE,t0.fproductid,t0.FMATERIALID,t0.fcostitemid,t0.FEXPENSEITEMID,t0.fexptype,t0.FSELECTTYPE,CASE WHEN t1.FCOMPLETEQTY=0 THEN 0 ELSE ");
            sb.AppendFormat(" round(t0.FDIFFCOSTAMOUNT/t1.FCOMPLETEQTY, t0.FAMOUNTDIGITS) END FDIFFCOSTAMOUNT");
            sb.AppendFormat(" from {0} t1 ", strCurrDiffWorkHour);
            sb.AppendFormat(" INNER JOIN {0} t0 ON t1.FPRODUCTID = t0.FPRODUCTID ", strTempTable);
            sb.AppendFormat(" where t1.FISCURPERIOD={0}", (int)CostProportioning.NextPeriod);
            sb.AppendFormat(" ) t1 ON (t1.FLINEDATATYPE = t0.FLINEDATATYPE and t1.fproductid=t0.fproductid and t1.FMATERIALID=t0.FMATERIALID and t1.fcostitemid=t0.fcostitemid and t1.FEXPENSEITEMID=t0.FEXPENSEITEMID and t1.fexptype=t0.fexptype and t1.FSELECTTYPE=t0.FSELECTTYPE) ");
            sb.AppendFormat(" when matched then update set t0.FDIFFCOSTAMOUNT=t1.FDIFFCOSTAMOUNT {0}", orderby);

            updateSqls.Add(sb.ToString());
        }

        /// <summary>
        /// 更新已使用的半成品的成本数据
        /// </summary>
        void UpdateUsedToTempTable(List<string> updateSqls, string strTempTable, string strCurrDiffWorkHour, string strMaterialUsed)
        {
            string orderby = CommonFunction.GetCharForMergeInto(this.Context);

            StringBuilder sb = new StringBuilder();

            // Empty unless costs are shown unrestored. In that case the joins to strMaterialUsed
            // also have to match on cost item; otherwise used quantities match only on product,
            // material and expense type.
            string wherecostid = string.Empty;

            if (FilterCondition.ShowWay.Equals(CBCA_RptCostShowType_Restore.NoRestore))
                wherecostid = " and t0.FCOSTITEMID=matu.FCOSTITEMID";

            // Value-type rows on AssemblyFee or Charge lines get hours per completed unit, rounded
            // to 10 places. Example: FCOMPLETEHOUR 120, FCOMPLETEQTY 40 gives 3. The result is 0
            // when the quantity is 0 or the row has no current cost. The total hours are stored in
            // FCURRCOMPLETEQTY.
            sb.AppendFormat("/*dialect*/  MERGE INTO {0} t0 USING ( ", strTempTable);
            sb.AppendFormat(" select t0.FLINEDATATYPE,t0.fproductid,t0.FMATERIALID,t0.fcostitemid,t0.fexptype,t0.FEXPENSEITEMID,t0.FSELECTTYPE,CASE WHEN (t1.FCOMPLETEQTY=0 or t0.FCURRCOSTAMOUNT=0) THEN 0 ELSE ");
            sb.AppendFormat(" round(t1.FCOMPLETEHOUR/t1.FCOMPLETEQTY, 10) END FCURRUSEDHOUR,t1.FCOMPLETEHOUR");
            sb.AppendFormat(" from {0} t1 ", strCurrDiffWorkHour);
            sb.AppendFormat(" INNER JOIN {0} t0 ON t1.FPRODUCTID = t0.FPRODUCTID ", strTempTable);
            sb.AppendFormat(" where T1.FISCURPERIOD={0}", (int)CostProportioning.CurryPeriod);
            // FEXPTYPE is compared with a quoted value, so the enum's integer is written inside
            // quotes.
            sb.AppendFormat(" AND t0.FEXPTYPE='{0}' ", (int)MaterialValueType.ValueType);
            sb.AppendFormat(" AND t0.FLINEDATATYPE IN ({0},{1}) ", (int)LineDataType.AssemblyFee, (int)LineDataType.Charge);//物料的成本数据为数量
            sb.AppendFormat(" ) t1 ON (t1.FLINEDATATYPE = t0.FLINEDATATYPE and t1.fproductid=t0.fproductid and t1.FMATERIALID=t0.FMATERIALID and t1.fcostitemid=t0.fcostitemid and t1.fexptype=t0.fexptype and t1.FEXPENSEITEMID=t0.FEXPENSEITEMID and t1.FSELECTTYPE=t0.FSELECTTYPE) ");
            sb.AppendFormat(" when matched then update set t0.FCURRUSEDHOUR=t1.FCURRUSEDHOUR,t0.FCURRCOMPLETEQTY=t1.FCOMPLETEHOUR {0}", orderby);
            updateSqls.Add(sb.ToString());
            sb.Clear();

            // Comparison-period version of the statement above. It is gated on FDIFFCOSTAMOUNT and
            // writes the FDIFF… columns.
            sb.AppendFormat("/*dialect*/  MERGE INTO {0} t0 USING ( ", strTempTable);
            sb.AppendFormat(" select t0.FLINEDATATYPE,t0.fproductid,t0.FMATERIALID,t0.fcostitemid,t0.fexptype,t0.FEXPENSEITEMID,t0.FSELECTTYPE,CASE WHEN (t1.FCOMPLETEQTY=0 or t0.FDIFFCOSTAMOUNT=0) THEN 0 ELSE ");
            sb.AppendFormat(" round(t1.FCOMPLETEHOUR/t1.FCOMPLETEQTY, 10) END FDIFFUSEDHOUR  ,t1.FCOMPLETEHOUR  ");
            sb.AppendFormat(" from {0} t1 ", strCurrDiffWorkHour);
            sb.AppendFormat(" INNER JOIN {0} t0 ON t1.FPRODUCTID = t0.FPRODUCTID ", strTempTable);
            sb.AppendFormat(" where T1.FISCURPERIOD={0}", (int)CostProportioning.NextPeriod);
            sb.AppendFormat(" AND t0.FEXPTYPE='{0}' ", (int)MaterialValueType.ValueType);
            sb.AppendFormat(" AND t0.FLINEDATATYPE IN ({0},{1}) ", (int)LineDataType.AssemblyFee, (int)LineDataType.Charge);//物料的成本数据为数量
            sb.AppendFormat(" ) t1 ON (t1.FLINEDATATYPE = t0.FLINEDATATYPE and t1.fproductid=t0.fproductid and t1.FMATERIALID=t0.FMATERIALID and t1.fcostitemid=t0.fcostitemid and t1.fexptype=t0.fexptype and t1.FEXPENSEITEMID=t0.FEXPENSEITEMID and t1.FSELECTTYPE=t0.FSELECTTYPE) ");
            sb.AppendFormat(" when matched then update set t0.FDIFFUSEDHOUR=t1.FDIFFUSEDHOUR ,t0.FDIFFCOMPLETEQTY=t1.FCOMPLETEHOUR {0}", orderby);
            updateSqls.Add(sb.ToString());
            sb.Clear();

            // RestoreRatio and ProCostMaterial rows on AssemblyFee, Charge or Material lines take
            // their usage from strMaterialUsed. Usage is the consumed quantity divided by the
            // product's completed quantity. Example: 80 consumed for 40 completed gives 2. The raw
            // consumed quantity goes into FCURRCOMPLETEQTY.
            sb.AppendFormat("/*dialect*/  MERGE INTO {0} t0 USING ( ", strTempTable);
            sb.AppendFormat(" select t0.FLINEDATATYPE,t0.fproductid,t0.fcostitemid,t0.FMATERIALID,t0.FEXPTYPE,t0.FEXPENSEITEMID,t0.FSELECTTYPE, ");
            sb.AppendFormat(" CASE WHEN (t1.FCOMPLETEQTY=0 or t0.FCURRCOSTAMOUNT=0) THEN 0 ELSE round(matu.FCURRCOMPLETEQTY/t1.FCOMPLETEQTY, 10) END FCURRUSEDHOUR , ");
            sb.AppendFormat(" CASE WHEN (matu.FCURRCOMPLETEQTY=0 ) THEN 0 ELSE  matu.FCURRCOMPLETEQTY  END FCURRCOMPLETEQTY ");
            sb.AppendFormat(" from {0} t1 ", strCurrDiffWorkHour);
            sb.AppendFormat(" inner join {0} matu ON t1.FPRODUCTID = matu.FPRODUCTID", strMaterialUsed);
            // Rows match strMaterialUsed by product, material and expense type, plus cost item
            // when wherecostid is set. A temp row with no matching strMaterialUsed row keeps its
            // earlier values.
            sb.AppendFormat(" INNER JOIN {0} t0 ON matu.FPRODUCTID = t0.FPRODUCTID AND t0.FMATERIALID=matu.FMATERIALID AND t0.FEXPTYPE=matu.FEXPTYPE {1}", strTempTable, wherecostid);
            sb.AppendFormat(" where T1.FISCURPERIOD={0}", (int)CostProportioning.CurryPeriod);
            sb.AppendFormat(" AND t0.FEXPTYPE IN ('{0}', '{1}') ", (int)AuxValueType.RestoreRatio, (int)AuxValueType.ProCostMaterial);//直接材料费小计的成本数据为单耗
            sb.AppendFormat(" AND t0.FLINEDATATYPE IN ({0},{1},{2}) ", (int)LineDataType.AssemblyFee, (int)LineDataType.Charge, (int)LineDataType.Material);//物料的
            sb.AppendFormat(" ) t1 ON (t1.FLINEDATATYPE = t0.FLINEDATATYPE and t1.fproductid=t0.fproductid and t1.fcostitemid=t0.fcostitemid and t1.FMATERIALID=t0.FMATERIALID and t1.FEXPTYPE=t0.FEXPTYPE and t1.FEXPENSEITEMID=t0.FEXPENSEITEMID and t1.FSELECTTYPE=t0.FSELECTTYPE) ");
            sb.AppendFormat(" when matched then update set t0.FCURRUSEDHOUR=t1.FCURRUSEDHOUR ,t0.FCURRCOMPLETEQTY=t1.FCURRCOMPLETEQTY {0} ", orderby);
            updateSqls.Add(sb.ToString());
            sb.Clear();

            // Comparison-period counterpart, reading matu.FDIFFCOMPLETEQTY and the NextPeriod
            // rows.
            sb.AppendFormat("/*dialect*/  MERGE INTO {0} t0 USING ( ", strTempTable);
            sb.AppendFormat(" select t0.FLINEDATATYPE,t0.fproductid,t0.fcostitemid,t0.FMATERIALID,t0.FEXPTYPE,t0.FEXPENSEITEMID,t0.FSELECTTYPE, ");
            sb.AppendFormat(" CASE WHEN (t1.FCOMPLETEQTY=0 or t0.FDIFFCOSTAMOUNT=0) THEN 0 ELSE round(matu.FDIFFCOMPLETEQTY/t1.FCOMPLETEQTY, 10) END FDIFFUSEDHOUR ,");
            sb.AppendFormat(" CASE WHEN (matu.FDIFFCOMPLETEQTY=0 ) THEN 0 ELSE  matu.FDIFFCOMPLETEQTY  END FDIFFCOMPLETEQTY ");
            sb.AppendFormat(" from {0} t1 ", strCurrDiffWorkHour);
            sb.AppendFormat(" inner join {0} matu ON t1.FPRODUCTID = matu.FPRODUCTID", strMaterialUsed);
            sb.AppendFormat(" INNER JOIN {0} t0 ON t1.FPRODUCTID = t0.FPRODUCTID AND t0.FMATERIALID=matu.FMATERIALID AND t0.FEXPTYPE=matu.FEXPTYPE {1}", strTempTable, wherecostid);
            sb.AppendFormat(" where T1.FISCURPERIOD={0}", (int)CostProportioning.NextPeriod);
            sb.AppendFormat(" AND t0.FEXPTYPE IN ('{0}', '{1}') ", (int)AuxValueType.RestoreRatio, (int)AuxValueType.ProCostMaterial);//直接材料费小计的成本数据为单耗
            sb.AppendFormat(" AND t0.FLINEDATATYPE IN ({0},{1},{2}) ", (int)LineDataType.AssemblyFee, (int)LineDataType.Charge, (int)LineDataType.Material);//物料的
            sb.AppendFormat(" ) t1 ON (t1.FLINEDATATYPE = t0.FLINEDATATYPE and t1.fproductid=t0.fproductid and t1.fcostitemid=t0.fcostitemid and t1.FMATERIALID=t0.FMATERIALID and t1.FEXPTYPE=t0.FEXPTYPE and t1.FEXPENSEITEMID=t0.FEXPENSEITEMID and t1.FSELECTTYPE=t0.FSELECTTYPE) ");
            sb.AppendFormat(" when matched then update set t0.FDIFFUSEDHOUR=t1.FDIFFUSEDHOUR ,t0.FDIFFCOMPLETEQTY=t1.FDIFFCOMPLETEQTY {0}", orderby);
            updateSqls.Add(sb.ToString());
            sb.Clear();



            // RestoreRatio rows on Material lines have FCURRCOMPLETEQTY replaced by the product's
            // completed quantity. Run in list order, this overwrites the consumed quantity that
            // the statement before it stored for those rows. FCURRUSEDHOUR from that statement
            // stays as it was.
            sb.AppendFormat("/*dialect*/  MERGE INTO {0} t0 USING ( ", strTempTable);
            sb.AppendFormat(" select t0.FLINEDATATYPE,t0.fproductid,t0.FMATERIALID,t0.fcostitemid,t0.fexptype,t0.FEXPENSEITEMID,t0.FSELECTTYPE,  ");
            sb.AppendFormat("  t1.FCOMPLETEQTY AS FCURRCOMPLETEQTY  ");
            sb.AppendFormat(" from {0} t1 ", strCurrDiffWorkHour);
            sb.AppendFormat(" INNER JOIN {0} t0 ON t1.FPRODUCTID = t0.FPRODUCTID ", strTempTable);
            sb.AppendFormat(" where T1.FISCURPERIOD={0}", (int)CostProportioning.CurryPeriod);
            sb.AppendFormat(" AND t0.FEXPTYPE='{0}' ", (int)AuxValueType.RestoreRatio);//物料的成本数据为数量
            sb.AppendFormat(" AND t0.FLINEDATATYPE ={0} ", (int)LineDataType.Material);//加工生产的
            sb.AppendFormat(" ) t1 ON (t1.FLINEDATATYPE = t0.FLINEDATATYPE and t1.fproductid=t0.fproductid and t1.FMATERIALID=t0.FMATERIALID and t1.fcostitemid=t0.fcostitemid and t1.fexptype=t0.fexptype and t1.FEXPENSEITEMID=t0.FEXPENSEITEMID and t1.FSELECTTYPE=t0.FSELECTTYPE) ");
            sb.AppendFormat(" when matched then update set t0.FCURRCOMPLETEQTY=t1.FCURRCOMPLETEQTY {0}", orderby);
            updateSqls.Add(sb.ToString());
            sb.Clear();

            // Same overwrite of FDIFFCOMPLETEQTY for the comparison period.
            sb.AppendFormat("/*dialect*/  MERGE INTO {0} t0 USING ( ", strTempTable);
            sb.AppendFormat(" select t0.FLINEDATATYPE,t0.fproductid,t0.FMATERIALID,t0.fcostitemid,t0.fexptype,t0.FEXPENSEITEMID,t0.FSELECTTYPE,  ");
            sb.AppendFormat("  t1.FCOMPLETEQTY AS  FDIFFCOMPLETEQTY ");
            sb.AppendFormat(" from {0} t1 ", strCurrDiffWorkHour);
            sb.AppendFormat(" INNER JOIN {0} t0 ON t1.FPRODUCTID = t0.FPRODUCTID ", strTempTable);
            sb.AppendFormat(" where T1.FISCURPERIOD={0}", (int)CostProportioning.NextPeriod);
            sb.AppendFormat(" AND t0.FEXPTYPE='{0}' ", (int)AuxValueType.RestoreRatio);//物料的成本数据为数量
            sb.AppendFormat(" AND t0.FLINEDATATYPE ={0} ", (int)LineDataType.Material);//加工生产的
            sb.AppendFormat(" ) t1 ON (t1.FLINEDATATYPE = t0.FLINEDATATYPE and t1.fproductid=t0.fproductid and t1.FMATERIALID=t0.FMATERIALID and t1.fcostitemid=t0.fcostitemid and t1.fexptype=t0.fexptype and t1.FEXPENSEITEMID=t0.FEXPENSEITEMID and t1.FSELECTTYPE=t0.FSELECTTYPE) ");
            sb.AppendFormat(" when matched then update set t0.FDIFFCOMPLETEQTY=t1.FDIFFCOMPLETEQTY {0}", orderby);
            updateSqls.Add(sb.ToString());
        }

        /// <summary>
        /// 计算单价
        /// </summary>
        void UpdateRateToTempTable(List<string> updateSqls, string strTempTable)
        {
            StringBuilder sb = new StringBuilder();

            // Price is unit cost divided by unit usage, rounded to 10 places. Example: 25 / 3
            // gives 8.3333333333. It reads the values written by the two methods above, so it must
            // run after their statements. Rows with zero usage are skipped and keep their earlier
            // price.
            sb.AppendFormat(" UPDATE {0} SET FCURRPRICE= ", strTempTable);
            sb.AppendFormat(" round(FCURRCOSTAMOUNT/FCURRUSEDHOUR, 10) ");
            sb.AppendFormat(" WHERE FCURRUSEDHOUR<>0", strTempTable);

            updateSqls.Add(sb.ToString());
            sb.Clear();

            // Same calculation for the comparison period, from FDIFFCOSTAMOUNT and FDIFFUSEDHOUR.
            sb.AppendFormat(" UPDATE {0} SET FDIFFPRICE= ", strTempTable);
            sb.AppendFormat(" round(FDIFFCOSTAMOUNT/FDIFFUSEDHOUR, 10) ");
            sb.AppendFormat(" WHERE FDIFFUSEDHOUR<>0", strTempTable);

            updateSqls.Add(sb.ToString());
        }

        /// <summary>
        /// 运行数据要处理
        /// </summary>
        /// <param name="tableName">结果表</param>
        void UpdateRptTable(string tableName)
        {
            // Unlike the methods above, this one runs its SQL itself instead of handing statements
            // back.
            List<string> updateSql = new List<string>();
            //要更名
            if (FilterCondition.ShowWay == CBCA_RptCostShowType_Restore.Restore &&
                FilterCondition.IsShowMaterial)//物料要更名为 
            {
                // Only in restored view with materials shown: each MaterialSubTotal line is
                // relabelled according to its expense type (RestoreRatio, ProCostMaterial or
                // ValueType). The label is loaded as a localized resource string.
                updateSql.Add(string.Format("UPDATE {0} SET FMATERIALFIELD_FNAME=N'{1}' WHERE FEXPTYPE='{2}' AND FLINEDATATYPE={3}", tableName, ResManager.LoadKDString("直接材料费小计", "003215000009725", SubSystemType.CB), (int)AuxValueType.RestoreRatio, (int)LineDataType.MaterialSubTotal));
                updateSql.Add(string.Format("UPDATE {0} SET FMATERIALFIELD_FNAME=N'{1}' WHERE FEXPTYPE='{2}' AND FLINEDATATYPE={3}", tableName, ResManager.LoadKDString("间接材料费小计", "003215000009726", SubSystemType.CB), (int)AuxValueType.ProCostMaterial, (int)LineDataType.MaterialSubTotal));
                updateSql.Add(string.Format("UPDATE {0} SET FMATERIALFIELD_FNAME=N'{1}' WHERE FEXPTYPE='{2}' AND FLINEDATATYPE={3}", tableName, ResManager.LoadKDString("加工费小计", "003215000009727", SubSystemType.CB), (int)MaterialValueType.ValueType, (int)LineDataType.MaterialSubTotal));
            }

            // The renames run before the zeroing updates below.
            FINDBUtils.ExecuteBatchWithTime(this.Context, updateSql, 100);

            //产品完工数量0则全部设置为0
            int iUseTable = GetUseTable();

            string prodInfoH = string.Empty;
            string prodCost = string.Empty;

            // The value from GetUseTable picks the source of order info and cost-calculation rows:
            // the base tables (0), the _H tables (1) or the V_ views (2).
            if (iUseTable == 0)
            {
                prodInfoH = "T_CB_PROORDERINFO";
                prodCost = "T_CB_COSTCALEXPENSE";
            }
            else if (iUseTable == 1)
            {
                prodInfoH = "T_CB_PROORDERINFO_H";
                prodCost = "T_CB_COSTCALEXPENSE_H";
            }
            else if (iUseTable == 2)
            {
                prodInfoH = "V_CB_PROORDERINFO";
                prodCost = "V_CB_COSTCALEXPENSE";
            }

            // In split-table mode the filter condition's own table names replace that choice for
            // the current range.
            if (EnableSplitTable)
            {
                prodInfoH = FilterCondition.SplitInfoTable;
                prodCost = FilterCondition.SplitCostCalExpenseTable;
            }

            StringBuilder sb = new StringBuilder();

            // Every product with no completed output in the range Year/Period to EndYear/EndPeriod
            // has its current-period figures set to 0.
            sb.AppendFormat(" update {0} set FCURRAMOUNT=0,FCURRCOMPLETEQTY=0,FCURRUSEDHOUR=0,FCURRPRICE=0,FCURRCOSTAMOUNT=0 ", tableName);
            sb.AppendFormat(" where FPRODUCTID not in ( ");
            sb.AppendFormat(" select mat1.FMATERIALID ");
            sb.AppendFormat(" from T_CB_PROORDERDIME dime ");
            sb.AppendFormat(" inner join {0} info_V on dime.FPRODUCTDIMEID=info_V.FPRODUCTDIMEID ", prodInfoH);
            sb.AppendFormat(" inner join {0} exp_v on exp_v.FID=info_V.FID ", prodCost);
            // The double join on FMASTERID widens each product to every material id that shares
            // its master id. A product counts as completed if output was recorded under any of
            // those ids.
            sb.AppendFormat(" inner join T_BD_MATERIAL mat on mat.FMATERIALID=dime.FPRODUCTID ");
            sb.AppendFormat(" inner join T_BD_MATERIAL mat1 on mat.FMASTERID=mat1.FMASTERID ");
            sb.AppendFormat(" inner join T_HS_OUTACCTG acctg on acctg.FID=info_V.FACCTGID ");
            sb.AppendFormat(" where ");
            sb.AppendFormat(" acctg.FDIMENSIONID={0} ", this.FilterCondition.DimeId);
            // A period is encoded as year*100+period. Example: period 3 of year Y becomes Y*100+3,
            // so all periods of Y sort after those of Y-1 and a single range check covers spans
            // across year ends.
            sb.AppendFormat(" and acctg.FYEAR*100+acctg.FPERIOD>={0} ", this.FilterCondition.Year * 100 + this.FilterCondition.Period);
            sb.AppendFormat(" and acctg.FYEAR*100+acctg.FPERIOD<={0} ", this.FilterCondition.EndYear * 100 + this.FilterCondition.EndPeriod);
            // Output counts when any of FQualifiedInQty, FDysInQty or FWasteInQty is nonzero.
            sb.AppendFormat(" and (exp_v.FQualifiedInQty<>0 or exp_v.FDysInQty<>0 or exp_v.FWasteInQty<>0) ");
            sb.AppendFormat(" group by mat1.FMATERIALID )");

            DBUtils.Execute(this.Context, sb.ToString());

            // Split mode switches to the comparison-range tables. Without split mode, both updates
            // read the same tables chosen above.
            if (EnableSplitTable)
            {
                prodInfoH = FilterCondition.SplitDiffInfoTable;
                prodCost = FilterCondition.SplitDiffCostCalExpenseTable;
            }

            sb.Clear();
            // Same zeroing for the comparison figures, bounded by DiffYear/DiffPeriod to
            // DiffEndYear/DiffEndPeriod.
            sb.AppendFormat(" update {0} set FDIFFAMOUNT=0,FDIFFCOMPLETEQTY=0,FDIFFUSEDHOUR=0,FDIFFPRICE=0,FDIFFCOSTAMOUNT=0 ", tableName);
            sb.AppendFormat(" where FPRODUCTID not in ( ");
            sb.AppendFormat(" select mat1.FMATERIALID ");
            sb.AppendFormat(" from T_CB_PROORDERDIME dime ");
            sb.AppendFormat(" inner join {0} info_V on dime.FPRODUCTDIMEID=info_V.FPRODUCTDIMEID ", prodInfoH);
            sb.AppendFormat(" inner join {0} exp_v on exp_v.FID=info_V.FID ", prodCost);
            sb.AppendFormat(" inner join T_BD_MATERIAL mat on mat.FMATERIALID=dime.FPRODUCTID ");
            sb.AppendFormat(" inner join T_BD_MATERIAL mat1 on mat.FMASTERID=mat1.FMASTERID ");
            sb.AppendFormat(" inner join T_HS_OUTACCTG acctg on acctg.FID=info_V.FACCTGID ");
            sb.AppendFormat(" where ");
            sb.AppendFormat(" acctg.FDIMENSIONID={0} ", this.FilterCondition.DimeId);
            sb.AppendFormat(" and acctg.FYEAR*100+acctg.FPERIOD>={0} ", this.FilterCondition.DiffYear * 100 + this.FilterCondition.DiffPeriod);
            sb.AppendFormat(" and acctg.FYEAR*100+acctg.FPERIOD<={0} ", this.FilterCondition.DiffEndYear * 100 + this.FilterCondition.DiffEndPeriod);
            sb.AppendFormat(" and (exp_v.FQualifiedInQty<>0 or exp_v.FDysInQty<>0 or exp_v.FWasteInQty<>0) ");
            sb.AppendFormat(" group by mat1.FMATERIALID ) ");

            DBUtils.Execute(this.Context, sb.ToString());
        }

        #region 整条线成本还原消耗的半成品明细
        /// <summary>
        /// 产品层级
        /// </summary>
        internal class ProdInfo
        {
            /// <summary>
            /// Stores the product id and level as given; there is no check on either value.
            /// </summary>
            public ProdInfo(int prod, int level)
            {
                this.Prod = prod;
                this.Level = level;
            }
            /// <summary>
            /// 产品
            /// </summary>
            public int Prod { get; set; }
            /// <summary>
            /// 层级
            /// </summary>
            public int Level { get; set; }
        }

        /// <summary>
        /// 产品上下级关系
        /// </summary>
        internal class RelaInfo
        {
            /// <summary>
            /// Stores the target product id and the semi-finished material id as given; there is no
            /// check on either value.
            /// </summary>
            public RelaInfo(int prod, int mat)
            {
                this.Prod = prod;
                this.Mat = mat;
            }
            /// <summary>
            /// 目标产品
            /// </summary>
            public int Prod { get; set; }

            /// <summary>
            /// 半成品
            /// </summary>
            public int Mat { get; set; }
        }
        #endregion
    }
}
