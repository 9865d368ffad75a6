/*
 * Rebuilds the rows of a product cost-difference report held in one temporary table, so that where
 * a product's output consumes another product, the consumed product's own cost lines are rolled
 * down into it. Each method writes to the temporary table it is given through set-based SQL.
 * FMergeType is the state shared between steps: 2 marks rows created by the restore, -1 is a
 * short-lived marker while cost items are merged, 1 marks detail rows, and 0 marks the rows that
 * survive. MergerRestoreCost sums every row with FMergeType above zero, so FMergeType 2 rows that
 * CalcRestore has already inserted are folded into the totals. CalcRestore and MergerRestoreCost
 * end by refreshing table statistics after rewriting the table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Util;
using IxbeNo.FIN.App.Core;

namespace IxbeNo.FIN.CB.App.Report
{
    public partial class ProductRestoreCostDiffRpt : AbstractCBReportService
    {
        /// <summary>
        /// Walks product levels from 1 upward and queues one INSERT per level that explodes
        /// restore-flagged rows into the cost lines of the product they consume. The queued inserts
        /// run as one batch, and then two MERGE statements fill totals, amounts and completed
        /// quantities. strGroupTable is joined on FPRODUCTID and supplies the total cost used as
        /// the denominator of each line's share.
        /// </summary>
        private void CalcRestore(List<ProdInfo> calcLevelInfo, string strTempTable, string strGroupTable)
        {
            List<SqlObject> lstParam = new List<SqlObject>();
            StringBuilder strSQL = new StringBuilder();

            var iLevel = 1;
            // productIds is a deferred query that captures iLevel, so each Count() and Select
            // re-reads it for the current level. The loop stops at the first level with no
            // entries, so a level after a gap is never reached.
            var productIds = calcLevelInfo.Where(x => x.Level == iLevel);

            while (productIds.Count() > 0)
            {
                var listProd = productIds.Select(f => f.Prod).Distinct().ToList();
                // Builds the row source for the @FID integer-table parameter, joined below as P.
                // Only rows whose consumed material is one of this level's products are exploded.
                var ff = StringUtils.GetSqlWithCardinality(listProd.Count, "@FID", 1, true);
                // The builder is reused for every level, so it must be cleared; each SqlObject
                // keeps the string it got from ToString.
                strSQL.Clear();
                strSQL.AppendFormat(" INSERT /*+append*/ INTO {0} (FPRODUCTID,FBASICUNITID,FCOSTITEMID,FCOSTITEMID_FNUMBER,FMATERIALID,FEXPENSEITEMID, \n", strTempTable);
                strSQL.AppendFormat(" FCURRUSEDHOUR,FCURRPRICE,FCURRCOSTAMOUNT,FCURRAMOUNT, \n");
                strSQL.AppendFormat(" FDIFFUSEDHOUR,FDIFFPRICE,FDIFFCOSTAMOUNT,FDIFFAMOUNT, \n");
                strSQL.AppendFormat(" FCURRCOMPLETEQTY,FDIFFCOMPLETEQTY, \n");
                strSQL.AppendFormat(" FQUANTITYDIFF,FPRICEDIFF,FTOTALDIFFAMOUNT, \n");
                strSQL.AppendFormat(" FQTYDIGITS,FPRICEDIGITS,FAMOUNTDIGITS,FEXPTYPE,FLINEDATATYPE,FMergeType,FIDENTITYID,FSELECTTYPE) \n");
                strSQL.AppendFormat(" SELECT S.FPRODUCTID,S.FBASICUNITID,SEI.FCOSTITEMID,SEI.FCOSTITEMID_FNUMBER,SEI.FMATERIALID,SEI.FEXPENSEITEMID, \n");
                // Hours multiply: an S row with 2 hours consuming a product whose SEI line has 3
                // hours gives 6.
                strSQL.AppendFormat(" S.FCURRUSEDHOUR * SEI.FCURRUSEDHOUR AS FCURRUSEDHOUR, \n");
                // Price is the cost share divided by the multiplied hours, for example 25 / 6 =
                // 4.1667 at four price digits. It falls to 0 when the hours product or the product
                // total is 0, which avoids dividing by zero.
                strSQL.AppendFormat(" CASE WHEN S.FCURRUSEDHOUR * SEI.FCURRUSEDHOUR = 0 Or SM.FCURRCOSTAMOUNT =0 then 0 ELSE ROUND((S.FCURRCOSTAMOUNT * TO_DECIMAL((SEI.FCURRCOSTAMOUNT/SM.FCURRCOSTAMOUNT),38,20))/(S.FCURRUSEDHOUR * SEI.FCURRUSEDHOUR), SEI.FPRICEDIGITS) END  AS FCURRPRICE, \n");
                // The cost share is S cost times SEI cost over the product total. With S = 100,
                // SEI = 30 and SM = 120, the ratio 0.25 (wrapped in TO_DECIMAL(…,38,20)) gives 25,
                // rounded to SEI's amount digits.
                strSQL.AppendFormat(" CASE WHEN SM.FCURRCOSTAMOUNT =0 THEN 0 ELSE ROUND(S.FCURRCOSTAMOUNT * TO_DECIMAL(SEI.FCURRCOSTAMOUNT/SM.FCURRCOSTAMOUNT,38,20),SEI.FAMOUNTDIGITS) END AS FCURRCOSTAMOUNT, \n");
                // Amounts and completed quantities start at 0 and are filled in by the last MERGE
                // of this method.
                strSQL.AppendFormat(" 0  AS FCURRAMOUNT, \n");
                strSQL.AppendFormat(" S.FDIFFUSEDHOUR * SEI.FDIFFUSEDHOUR AS FDIFFUSEDHOUR, \n");
                strSQL.AppendFormat(" CASE WHEN S.FDIFFUSEDHOUR * SEI.FDIFFUSEDHOUR = 0 OR SM.FDIFFCOSTAMOUNT =0 THEN 0 ELSE ROUND((S.FDIFFCOSTAMOUNT * TO_DECIMAL((SEI.FDIFFCOSTAMOUNT/SM.FDIFFCOSTAMOUNT),38,20))/(S.FDIFFUSEDHOUR * SEI.FDIFFUSEDHOUR), SEI.FPRICEDIGITS) END AS FDIFFPRICE, \n");
                strSQL.AppendFormat(" CASE WHEN SM.FDIFFCOSTAMOUNT =0 THEN 0 ELSE ROUND(S.FDIFFCOSTAMOUNT * TO_DECIMAL(SEI.FDIFFCOSTAMOUNT/SM.FDIFFCOSTAMOUNT,38,20),SEI.FAMOUNTDIGITS) END AS FDIFFCOSTAMOUNT, \n");
                strSQL.AppendFormat("  0 AS FDIFFAMOUNT,   \n");
                strSQL.AppendFormat(" 0 as  FCURRCOMPLETEQTY,  0 as  FDIFFCOMPLETEQTY, \n");
                strSQL.AppendFormat(" 0 AS FQUANTITYDIFF, \n");
                strSQL.AppendFormat(" 0 AS FPRICEDIFF, \n");
                strSQL.AppendFormat(" 0 AS FTOTALDIFFAMOUNT, \n");
                strSQL.AppendFormat(" SEI.FQTYDIGITS,SEI.FPRICEDIGITS,SEI.FAMOUNTDIGITS,SEI.FEXPTYPE, \n");
                strSQL.AppendFormat(" SEI.FLINEDATATYPE, \n");
                // FMergeType 2 tags the generated rows. The completion MERGE below matches only
                // this value.
                strSQL.AppendFormat(" 2 As FMergeType, ");
                // FIDENTITYID restarts at 1 in each level's insert, so values repeat across
                // levels.
                strSQL.AppendFormat(" (ROW_NUMBER() OVER(ORDER BY S.FPRODUCTID)) AS FIDENTITYID,SEI.FSELECTTYPE \n");
                strSQL.AppendFormat(" FROM {0} S \n", strTempTable);
                strSQL.AppendFormat(" INNER JOIN {0} P ON P.FID=S.FMATERIALID ", ff);
                // Self-join: SEI holds the cost lines of the product that S consumes
                // (SEI.FPRODUCTID = S.FMATERIALID).
                strSQL.AppendFormat(" INNER JOIN {0} SEI ON S.FMATERIALID = SEI.FPRODUCTID  \n", strTempTable);
                strSQL.AppendFormat(" INNER JOIN {0} SM ON SEI.FPRODUCTID = SM.FPRODUCTID \n", strGroupTable);
                // Only restore-flagged CurrOut rows are exploded, and only into SEI lines that are
                // not flagged themselves and are not of type CurrMaterialEnterStock.
                strSQL.AppendFormat(" where S.FNeedRestore = 1 AND S.FLINEDATATYPE = {0} \n", (int)CostDetailDataType.CurrOut);
                strSQL.AppendFormat(" AND SEI.Fneedrestore=0 AND SEI.FLINEDATATYPE <> {0}", (int)CostDetailDataType.CurrMaterialEnterStock);
                // Nothing runs yet. Statements are queued in level order and executed together
                // after the loop.
                lstParam.Add(new SqlObject(strSQL.ToString(), new List<SqlParam>() { new SqlParam("@FID", KDDbType.udt_inttable, listProd.ToArray()) }));

                iLevel++;
            }
            //批量添加由还原导致的领料和完工入库
            FINDBUtils.ExecuteBatchWithTime(Context, lstParam);

            strSQL.Clear();
            lstParam.Clear();

            // Recomputes the summary row of each product and unit (material 0, FMergeType 0, type
            // OutCost, expense type 0, select type 20) from the sums of its FMergeType 0, line
            // type 20 material rows that need no restore.
            strSQL.AppendFormat("    /*dialect*/   Merge into   {0} T0 using (          ", strTempTable);
            strSQL.AppendLine("       select  temp01.FPRODUCTID,temp01.FBASICUNITID,SUM(temp01.FCURRCOSTAMOUNT) as FCURRCOSTAMOUNT ,");
            strSQL.AppendLine("       SUM(temp01.FDIFFCOSTAMOUNT) as FDIFFCOSTAMOUNT, 0 as fmergetype, 0 as FMATERIALID ,");
            strSQL.AppendFormat("       {0}  as FLINEDATATYPE , 0  as FEXPTYPE  ,  20 as FSELECTTYPE , ", (int)CostDetailDataType.OutCost);
            strSQL.AppendFormat("   SUM( temp01.FcurrAmount) as  FcurrAmount , SUM( temp01.FDIFFAmount) as FDIFFAmount  ");
            strSQL.AppendFormat("       from {0}  temp01   ", strTempTable);
            // The left join with the check that temp02.FPRODUCTID is null keeps only products that
            // are not themselves consumed as a material by any row. A product's rows are excluded
            // once some row uses it.
            strSQL.AppendFormat("       left  join  {0}   temp02 ", strTempTable);
            strSQL.AppendLine("       on temp02.FMATERIALID=temp01.FPRODUCTID");
            strSQL.AppendLine("       where  temp01.fmergetype=0  and temp01.FLINEDATATYPE=20  ");
            strSQL.AppendLine("              and temp01.fmaterialid >0  and temp01.FNeedrestore =0");
            strSQL.AppendLine("              and temp02 .FPRODUCTID is null    ");
            strSQL.AppendLine("       group  by  temp01.FPRODUCTID,temp01.FBASICUNITID     ");
            // Only existing summary rows are updated. The MERGE has no insert branch, so a product
            // without a matching summary row gets no new row.
            strSQL.AppendLine("         ) T1 on  T0.FPRODUCTID=T1.FPRODUCTID  and T0.FBASICUNITID=T1.FBASICUNITID");
            strSQL.AppendLine("        and T0.fmergetype=T1.fmergetype");
            strSQL.AppendLine("        and T0.FMATERIALID=T1.FMATERIALID  and T0.FLINEDATATYPE=T1.FLINEDATATYPE ");
            strSQL.AppendLine("        and T0.FEXPTYPE=T1.FEXPTYPE and T0.FSELECTTYPE=T1.FSELECTTYPE");
            strSQL.AppendLine("     when matched then update set T0.FCURRCOSTAMOUNT=T1.FCURRCOSTAMOUNT , ");
            strSQL.AppendLine("      T0.FDIFFCOSTAMOUNT=T1.FDIFFCOSTAMOUNT  ,");
            strSQL.AppendLine("      T0.FcurrAmount=T1.FcurrAmount  ,");
            strSQL.AppendLine("      T0.FDIFFAmount=T1.FDIFFAmount  ");
            DBUtils.Execute(Context, strSQL.ToString());

            strSQL.Clear();
            strSQL.AppendFormat("  /*dialect*/  MERGE INTO {0} t0 USING (  ", strTempTable);

            // Takes the smallest completed quantity among a product's FMergeType 0
            // CurrMaterialEnterStock rows. With two such rows of 10 and 12, 10 is used.
            strSQL.AppendFormat("   select 2 as FMergeType, Tem.FPRODUCTID,min(Tem.FCURRCOMPLETEQTY) as FCURRCOMPLETEQTY,min(Tem.FDIFFCOMPLETEQTY) as FDIFFCOMPLETEQTY  ");
            strSQL.AppendFormat("    from  {0}  Tem", strTempTable);
            strSQL.AppendFormat("    where  Tem.FMergeType=0 and  Tem.FLINEDATATYPE = {0} ", (int)CostDetailDataType.CurrMaterialEnterStock);
            strSQL.Append("           group by Tem.FPRODUCTID  ) T1  ");
            // The constant 2 makes the MERGE touch only the restore rows inserted above, matched
            // by their product.
            strSQL.Append("      on(T0.FPRODUCTID=T1.FPRODUCTID  and T0.FMergeType=T1.FMergeType ) ");
            // Amount is the completed quantity times the unit cost, and completed quantity becomes
            // quantity times hours. With quantity 10, cost 25 and hours 6, the amount is 250 and
            // the completed quantity is 60. SET reads T0's values from before the update, so the
            // order of assignments does not matter.
            strSQL.AppendFormat(" when matched then update set T0.FCURRAMOUNT=T1.FCURRCOMPLETEQTY*T0.FCURRCOSTAMOUNT,T0.FDIFFAMOUNT=T1.FDIFFCOMPLETEQTY*T0.FDIFFCOSTAMOUNT,");
            strSQL.AppendFormat(" T0.FDIFFCOMPLETEQTY=T1.FDIFFCOMPLETEQTY*T0.FDIFFUSEDHOUR,T0.FCURRCOMPLETEQTY=T1.FCURRCOMPLETEQTY*T0.FCURRUSEDHOUR  ");
            DBUtils.Execute(Context, strSQL.ToString());

            strSQL.Clear();
            // Refreshes statistics on the temporary table after the batch of inserts and updates.
            CommonFunction.GetAnalyzeTableStat(Context, strTempTable);
        }

        /// <summary>
        /// 差异数据替换本期数据
        /// </summary>
        /// <param name="strTempTable"></param>
        private void UpdateCurrDataFromDiffData(string strTempTable)
        {
            List<SqlObject> lstParam = new List<SqlObject>();
            // A per-context suffix that is appended to the end of the MERGE statement.
            string charMergeInto = CommonFunction.GetCharForMergeInto(Context);
            StringBuilder strSQL = new StringBuilder();

            strSQL.Clear();
            // Source rows have zero current cost and price but a nonzero difference cost.
            strSQL.AppendFormat("/*dialect*/  MERGE INTO {0} t0 USING ( ", strTempTable);
            strSQL.AppendFormat(" select t0.FPRODUCTID,t0.FMATERIALID,t0.FEXPTYPE,t0.FLINEDATATYPE,t0.fdiffusedhour,t0.fdiffprice,t0.fdiffcostamount ");
            strSQL.AppendFormat(" from {0} t0 ", strTempTable);
            strSQL.AppendFormat(" where t0.fcurrcostamount=0 and t0.fcurrprice=0 and t0.fdiffcostamount<>0  ");
            // The rows must also belong to a product that some restore-flagged row consumes as its
            // material.
            strSQL.AppendFormat(" and exists(select 1 from {0} where FNeedRestore=1 and FMATERIALID=t0.FPRODUCTID and FMATERIALID>0) ", strTempTable);
            strSQL.AppendFormat(" )t1 on(t1.FPRODUCTID=t0.FPRODUCTID and t1.FMATERIALID=t0.FMATERIALID and t1.FEXPTYPE=t0.FEXPTYPE and t1.FLINEDATATYPE=t0.FLINEDATATYPE) ");
            // Copies the difference hours, price and cost into the current columns of the matching
            // row, keyed by product, material, expense type and line type.
            strSQL.AppendFormat(" when matched then update set t0.fcurrusedhour=t1.fdiffusedhour,t0.fcurrprice=t1.fdiffprice,t0.fcurrcostamount=t1.fdiffcostamount");
            strSQL.AppendFormat(" {0}", charMergeInto);
            lstParam.Add(new SqlObject(strSQL.ToString(), new List<SqlParam>()));
            strSQL.Clear();

            FINDBUtils.ExecuteBatchWithTime(Context, lstParam);
        }

        /// <summary>
        /// 把一个产品配置了多个材料成本项目的合并成一个
        /// </summary>
        /// <param name="strTempTable"></param>
        private void MergerProductTwoCostItem(string strTempTable)
        {
            // Probe for any product, material, line type and expense type that has more than one
            // BalReStore or CurrOut row, meaning several cost items.
            string strSql = string.Format(" select 1 as fcount from {0} where FLINEDATATYPE in ({1}, {2}) group by fproductid,fmaterialid,FLINEDATATYPE,fexptype having count(*)>1 ",
                strTempTable, (int)CostDetailDataType.BalReStore, (int)CostDetailDataType.CurrOut);
            var needMerge = false;
            using (IDataReader r = DBUtils.ExecuteReader(Context, strSql))
            {
                // The first row read is enough, so the reader breaks at once.
                while (r.Read())
                {
                    needMerge = true;
                    break;
                }
            }

            // With no duplicates, nothing is changed.
            if (needMerge == false)
            {
                return;
            }

            List<SqlObject> lstParam = new List<SqlObject>();
            string charMergeInto = CommonFunction.GetCharForMergeInto(Context);
            StringBuilder strSQL = new StringBuilder();

            strSQL.Clear();
            // Moves the cost item and number of each BalReStore or CurrOut row to a material cost
            // item configured for any material that shares its FMASTERID.
            strSQL.AppendFormat("/*dialect*/  MERGE INTO {0} t0 USING ( ", strTempTable);
            strSQL.AppendFormat(" select distinct t0.FPRODUCTID,t0.FMATERIALID,t0.FEXPTYPE,t0.FLINEDATATYPE,T3.FCOSTITEMID,T5.FNUMBER as FCOSTITEMID_FNUMBER ");
            strSQL.AppendFormat(" from {0} t0 ", strTempTable);
            strSQL.AppendFormat(" inner join {0} t1 on t1.FMATERIALID=t0.FMATERIALID ", "t_bd_Material");
            strSQL.AppendFormat(" inner join {0} t2 on t2.FMASTERID=t1.FMASTERID ", "t_bd_Material");
            strSQL.AppendFormat(" inner join T_CB_MATERIALCOSTITEMENTRY T3 ");
            strSQL.AppendFormat("   on t2.FMATERIALID = T3.FMATERIALID ");            
            strSQL.AppendFormat(" inner join  T_CB_MATERIALCOSTITEMSET T4 ");
            strSQL.AppendFormat("   on T4.FMATERIALCOSTITEMID = T3.FMATERIALCOSTITEMID ");
            strSQL.AppendFormat(" inner join T_HS_COSTITEM T5 on T5.FCOSTITEMID=T3.FCOSTITEMID");
            // Only configured items different from the row's current one are candidates. A row
            // whose only configured item equals its own finds no source row and is left unchanged.
            strSQL.AppendFormat("  where T3.FCOSTITEMID<>t0.FCOSTITEMID and T4.FFORBIDSTATUS = 'A' ");
            strSQL.AppendFormat("  and t0.FLINEDATATYPE in ({0}, {1}) \n", (int)CostDetailDataType.BalReStore, (int)CostDetailDataType.CurrOut);
            // If the accounting org has at least one set with status 'A', only that org's sets
            // apply. Otherwise the subquery returns 0, and only sets with FAPPLYORGID 0 are used.
            strSQL.AppendFormat("  and T4.FAPPLYORGID = ");
            strSQL.AppendFormat("  (select case when count(1)>0 then {0} else 0 end ", FilterCondition.AcntOrgId);
            strSQL.AppendFormat("   from T_CB_MATERIALCOSTITEMSET  where FAPPLYORGID = ");
            strSQL.AppendFormat("   {0} and FFORBIDSTATUS = 'A') ", FilterCondition.AcntOrgId);
            strSQL.AppendFormat(" )t1 on(t1.FPRODUCTID=t0.FPRODUCTID and t1.FMATERIALID=t0.FMATERIALID and t1.FEXPTYPE=t0.FEXPTYPE and t1.FLINEDATATYPE=t0.FLINEDATATYPE) ");
            strSQL.AppendFormat(" when matched then update set t0.FCOSTITEMID=t1.FCOSTITEMID,t0.FCOSTITEMID_FNUMBER=t1.FCOSTITEMID_FNUMBER {0} ", charMergeInto);

            lstParam.Add(new SqlObject(strSQL.ToString(), new List<SqlParam>()));
            strSQL.Clear();

            // Inserts one aggregated row per full dimension key, cost item included, summing costs
            // and amounts.
            strSQL.AppendFormat(" INSERT /*+append*/ INTO {0} (FPRODUCTID,FBASICUNITID,FCOSTITEMID,FCOSTITEMID_FNUMBER,FMATERIALID,FEXPTYPE,FEXPENSEITEMID,FLINEDATATYPE, \n", strTempTable);
            strSQL.AppendFormat(" FCURRUSEDHOUR,FCURRPRICE,FCURRCOSTAMOUNT,FCURRAMOUNT,\n");
            strSQL.AppendFormat(" FDIFFUSEDHOUR,FDIFFPRICE,FDIFFCOSTAMOUNT,FDIFFAMOUNT,\n");
            strSQL.AppendFormat(" FQUANTITYDIFF,FPRICEDIFF,FTOTALDIFFAMOUNT, \n");
            strSQL.AppendFormat(" FQTYDIGITS,FPRICEDIGITS,FAMOUNTDIGITS,FMergeType,FNeedRestore,FIDENTITYID) \n");
            strSQL.AppendFormat(" SELECT S.FPRODUCTID,S.FBASICUNITID,S.FCOSTITEMID,S.FCOSTITEMID_FNUMBER,S.FMATERIALID,S.FEXPTYPE,S.FEXPENSEITEMID,S.FLINEDATATYPE, \n");
            // Hours and prices are set to 0 in the merged row rather than summed.
            strSQL.AppendFormat(" 0 AS FCURRUSEDHOUR, \n");
            strSQL.AppendFormat(" 0 AS FCURRPRICE, \n");
            strSQL.AppendFormat(" SUM(S.FCURRCOSTAMOUNT) As FCURRCOSTAMOUNT, \n");
            strSQL.AppendFormat(" SUM(S.FCURRAMOUNT) As FCURRAMOUNT, \n");
            strSQL.AppendFormat(" 0 AS FDIFFUSEDHOUR, \n");
            strSQL.AppendFormat(" 0 AS FDIFFPRICE, \n");
            strSQL.AppendFormat(" SUM(S.FDIFFCOSTAMOUNT) AS FDIFFCOSTAMOUNT, \n");
            strSQL.AppendFormat(" SUM(S.FDIFFAMOUNT) AS FDIFFAMOUNT, \n");
            strSQL.AppendFormat(" 0 AS FQUANTITYDIFF, \n");
            strSQL.AppendFormat(" 0 AS FPRICEDIFF, \n");
            strSQL.AppendFormat(" 0 AS FTOTALDIFFAMOUNT, \n");
            strSQL.AppendFormat(" MAX(S.FQTYDIGITS)As FQTYDIGITS,MAX(S.FPRICEDIGITS)As FPRICEDIGITS,Max(S.FAMOUNTDIGITS)As FAMOUNTDIGITS, \n");
            // FMergeType -1 keeps the new rows apart from the originals during the delete that
            // follows. MAX of FNeedRestore flags the merged row if any part was flagged.
            strSQL.AppendFormat(" -1 As FMergeType,MAX(S.FNeedRestore) AS FNeedRestore, ");
            strSQL.AppendFormat(" (ROW_NUMBER() OVER(ORDER BY S.FPRODUCTID)) AS FIDENTITYID \n");
            strSQL.AppendFormat(" FROM {0} S \n", strTempTable);
            // The grouping reads rows of these types at any FMergeType.
            strSQL.AppendFormat(" where S.FLINEDATATYPE in ({0}, {1}) \n", (int)CostDetailDataType.BalReStore, (int)CostDetailDataType.CurrOut);
            strSQL.AppendFormat(" Group by S.FPRODUCTID,S.FBASICUNITID,S.FCOSTITEMID,S.FCOSTITEMID_FNUMBER,S.FMATERIALID,S.FEXPTYPE,S.FEXPENSEITEMID,S.FLINEDATATYPE \n");
            lstParam.Add(new SqlObject(strSQL.ToString(), new List<SqlParam>()));

            strSQL.Clear();
            // Removes the original FMergeType 0 rows of the two merged types. The -1 rows survive
            // this step.
            strSQL.AppendFormat(" DELETE FROM {0} WHERE FMergeType =0 and FLINEDATATYPE in ({1},{2}) ", strTempTable,
                (int)CostDetailDataType.BalReStore, (int)CostDetailDataType.CurrOut);
            lstParam.Add(new SqlObject(strSQL.ToString(), new List<SqlParam>()));

            strSQL.Clear();
            // Promotes the merged rows to 0. The batch must keep the order insert, delete, update,
            // or the new rows would be deleted too.
            strSQL.AppendFormat(" UPDATE {0} SET FMergeType=0 WHERE FMergeType = -1  ", strTempTable);
            lstParam.Add(new SqlObject(strSQL.ToString(), new List<SqlParam>()));

            FINDBUtils.ExecuteBatchWithTime(Context, lstParam);
        }

        // 还原本期数据，需要合并本期和还原，按还原标记合并
        private void MergerRestoreCost(string strTempTable)
        {
            List<SqlObject> lstParam = new List<SqlObject>();
            StringBuilder strSQL = new StringBuilder();

            strSQL.Clear();
            // Every current row becomes a detail row (1), next to the restore rows (2), so that
            // the insert below can regroup both sets.
            strSQL.AppendFormat(" update {0} set FMergeType=1 where FMergeType=0 ", strTempTable);
            lstParam.Add(new SqlObject(strSQL.ToString(), new List<SqlParam>()));

            strSQL.Clear();
            // Inserts one FMergeType 0 row per dimension key and select type. It sums hours,
            // costs, completed quantities and amounts across detail and restore rows.
            strSQL.AppendFormat(" INSERT /*+append*/ INTO {0} (FPRODUCTID,FBASICUNITID,FCOSTITEMID,FCOSTITEMID_FNUMBER,FMATERIALID,FEXPTYPE,FEXPENSEITEMID,FLINEDATATYPE, \n", strTempTable);
            strSQL.AppendFormat(" FCURRUSEDHOUR,FCURRPRICE,FCURRCOSTAMOUNT, \n");
            strSQL.AppendFormat(" FCURRCOMPLETEQTY,FDIFFCOMPLETEQTY, \n");
            strSQL.AppendFormat(" FCURRAMOUNT,FDIFFAMOUNT, \n");
            strSQL.AppendFormat(" FDIFFUSEDHOUR,FDIFFPRICE,FDIFFCOSTAMOUNT, \n");
            strSQL.AppendFormat(" FQUANTITYDIFF,FPRICEDIFF,FTOTALDIFFAMOUNT, \n");
            strSQL.AppendFormat(" FQTYDIGITS,FPRICEDIGITS,FAMOUNTDIGITS,FMergeType,FIDENTITYID,FSELECTTYPE) \n");
            strSQL.AppendFormat(" SELECT S.FPRODUCTID,S.FBASICUNITID,S.FCOSTITEMID,S.FCOSTITEMID_FNUMBER,S.FMATERIALID,S.FEXPTYPE,S.FEXPENSEITEMID,S.FLINEDATATYPE, \n");
            strSQL.AppendFormat(" SUM(S.FCURRUSEDHOUR) AS FCURRUSEDHOUR, \n");
            // Price is recomputed from the sums. Cost 100 over 4 hours plus 25 over 6 hours gives
            // 125 / 10 = 12.5, and it is 0 when total hours are 0.
            strSQL.AppendFormat(" CASE WHEN SUM(S.FCURRUSEDHOUR) = 0 THEN 0 ELSE ROUND(SUM(S.FCURRCOSTAMOUNT)/SUM(S.FCURRUSEDHOUR), MAX(S.FPRICEDIGITS)) END AS FCURRPRICE, \n");
            strSQL.AppendFormat(" SUM(S.FCURRCOSTAMOUNT) As FCURRCOSTAMOUNT, \n");
            strSQL.AppendFormat(" SUM(S.FCURRCOMPLETEQTY) As FCURRCOMPLETEQTY, \n");
            strSQL.AppendFormat(" SUM(S.FDIFFCOMPLETEQTY) As FDIFFCOMPLETEQTY, \n");

            strSQL.AppendFormat(" SUM(S.FCURRAMOUNT)  AS FCURRAMOUNT, \n");
            strSQL.AppendFormat(" SUM(S.FDIFFAMOUNT)  AS FDIFFAMOUNT, \n");
            strSQL.AppendFormat(" SUM(S.FDIFFUSEDHOUR) AS FDIFFUSEDHOUR, \n");
            strSQL.AppendFormat(" CASE WHEN SUM(S.FDIFFUSEDHOUR) = 0 THEN 0 ELSE ROUND(SUM(S.FDIFFCOSTAMOUNT)/SUM(S.FDIFFUSEDHOUR), MAX(S.FPRICEDIGITS)) END AS FDIFFPRICE, \n");
            strSQL.AppendFormat(" SUM(S.FDIFFCOSTAMOUNT) AS FDIFFCOSTAMOUNT, \n");
            strSQL.AppendFormat(" 0 AS FQUANTITYDIFF, \n");
            strSQL.AppendFormat(" 0 AS FPRICEDIFF, \n");
            strSQL.AppendFormat(" 0 AS FTOTALDIFFAMOUNT, \n");
            strSQL.AppendFormat(" MAX(S.FQTYDIGITS)As FQTYDIGITS,MAX(S.FPRICEDIGITS)As FPRICEDIGITS,Max(S.FAMOUNTDIGITS)As FAMOUNTDIGITS, \n");
            strSQL.AppendFormat(" 0 As FMergeType, ");
            strSQL.AppendFormat(" (ROW_NUMBER() OVER(ORDER BY S.FPRODUCTID)) AS FIDENTITYID,S.FSELECTTYPE \n");
            strSQL.AppendFormat(" FROM {0} S \n", strTempTable);
            // Restore-flagged rows are left out, so a restored line contributes only through the
            // component rows generated from it.
            strSQL.AppendFormat(" where S.FMergeType > 0 AND S.FNeedRestore = 0 \n");
            strSQL.AppendFormat(" Group by S.FPRODUCTID,S.FBASICUNITID,S.FCOSTITEMID,S.FCOSTITEMID_FNUMBER,S.FMATERIALID,S.FEXPTYPE,S.FEXPENSEITEMID,S.FLINEDATATYPE,S.FSELECTTYPE \n");
            lstParam.Add(new SqlObject(strSQL.ToString(), new List<SqlParam>()));

            FINDBUtils.ExecuteBatchWithTime(Context, lstParam);
            lstParam.Clear();

            strSQL.Clear();

            // Recomputes each summary row (material 0, type OutCost, select type 20) per product,
            // cost item and expense type from the new FMergeType 0 material rows of line type 20.
            // Unlike the summary update in CalcRestore, it keys on cost item and expense type
            // instead of unit.
            strSQL.AppendFormat(" Merge into   {0} T0 using (          ", strTempTable);
            strSQL.AppendLine("       select  temp01.FPRODUCTID,temp01.FCOSTITEMID,SUM(temp01.FCURRCOSTAMOUNT) as FCURRCOSTAMOUNT ,");
            strSQL.AppendLine("       SUM(temp01.FDIFFCOSTAMOUNT) as FDIFFCOSTAMOUNT, 0 as fmergetype, 0 as FMATERIALID ,");
            strSQL.AppendFormat("       {0}  as FLINEDATATYPE , temp01.FEXPTYPE  as FEXPTYPE  ,  20 as FSELECTTYPE , ", (int)CostDetailDataType.OutCost);
            strSQL.AppendFormat("   SUM( temp01.FcurrAmount) as  FcurrAmount , SUM( temp01.FDIFFAmount) as FDIFFAmount  ");
            strSQL.AppendFormat("       from {0}  temp01   ", strTempTable);
            strSQL.AppendLine("       where  temp01.fmergetype=0  and temp01.FLINEDATATYPE=20  ");
            strSQL.AppendLine("              and temp01.fmaterialid >0   ");
            strSQL.AppendLine("       group  by  temp01.FPRODUCTID,temp01.FCOSTITEMID ,temp01.FEXPTYPE  ");
            strSQL.AppendLine("         ) T1 on  T0.FPRODUCTID=T1.FPRODUCTID  and T0.FCOSTITEMID=T1.FCOSTITEMID ");
            strSQL.AppendLine("        and T0.fmergetype=T1.fmergetype");
            strSQL.AppendLine("        and T0.FMATERIALID=T1.FMATERIALID  and T0.FLINEDATATYPE=T1.FLINEDATATYPE ");
            strSQL.AppendLine("        and T0.FEXPTYPE=T1.FEXPTYPE and T0.FSELECTTYPE=T1.FSELECTTYPE");
            strSQL.AppendLine("     when matched then update set T0.FCURRCOSTAMOUNT=T1.FCURRCOSTAMOUNT , ");
            strSQL.AppendLine("      T0.FDIFFCOSTAMOUNT=T1.FDIFFCOSTAMOUNT  ,");
            strSQL.AppendLine("      T0.FcurrAmount=T1.FcurrAmount  ,");
            strSQL.AppendLine("      T0.FDIFFAmount=T1.FDIFFAmount  ");
            DBUtils.Execute(Context, strSQL.ToString());

            // Refreshes statistics before the copy, which reads the whole table.
            CommonFunction.GetAnalyzeTableStat(Context, strTempTable);

            string tempbakup = CommonFunction.GetTempTableName(Context);
            strSQL.Clear();
            // SELECT INTO copies into a fresh temporary table only the rows with FMergeType 0 or
            // less, leaving out the detail rows (1) and restore rows (2).
            strSQL.AppendFormat(" SELECT * INTO {0} FROM {1} WHERE FMergeType <= 0 ", tempbakup, strTempTable);
            lstParam.Add(new SqlObject(strSQL.ToString(), new List<SqlParam>()));

            strSQL.Clear();
            // The table is emptied and then refilled from the copy. These three statements must
            // run in this order within one batch.
            strSQL.AppendFormat(" TRUNCATE TABLE {0} ", strTempTable);
            lstParam.Add(new SqlObject(strSQL.ToString(), new List<SqlParam>()));

            strSQL.Clear();
            // SELECT * works because the copy was made from this same table and has its columns in
            // the same order.
            strSQL.AppendFormat(" INSERT /*+append*/ INTO {0} SELECT * FROM {1} ", strTempTable, tempbakup);
            lstParam.Add(new SqlObject(strSQL.ToString(), new List<SqlParam>()));

            FINDBUtils.ExecuteBatchWithTime(Context, lstParam);
            lstParam.Clear();

            // Refreshes statistics again now that the table holds only the merged rows.
            CommonFunction.GetAnalyzeTableStat(Context, strTempTable);
        }
    }
}
