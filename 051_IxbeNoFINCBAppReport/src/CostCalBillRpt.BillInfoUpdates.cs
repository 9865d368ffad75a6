/*
 * Rewrites cost-calculation report temp tables in place with SQL merges, deletes and locale
 * lookups, and builds optional range clauses for the report query. When activity costing is on for
 * the filter's accounting system, organization and policy, the activity-cost merge folds the rows
 * of order dimensions that share a product number, bill sequence and period onto one
 * representative dimension. It then recomputes unit costs, deletes the folded PO dimensions,
 * realigns FID and refreshes cost-center labels, using two temporary tables that it drops at the
 * end. The sub-bill and product-name updates each merge one temp table into itself, and rows
 * holding the default FBillNoSeq act as the source or target of header and product fields. The
 * filter helpers append parameterized AND clauses to the caller's StringBuilder and add the
 * matching SqlParam entries to the caller's list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.CB.App.Core;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using IxbeNo.FIN.Core;

namespace IxbeNo.FIN.CB.App.Report
{
    /// <summary>
    /// 成本计算单表报表服务类
    /// </summary>
    public partial class CostCalBillRpt : AbstractCBReportService
    {
        /// <summary>
        /// 合并作业成本
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="condition"></param>
        protected virtual void CombineActivityCost(string tableName, CostCalBillFilterCondition condition)
        {
            // Nothing is changed when activity costing is off for the filter's accounting system,
            // organization and policy, and the report table is left exactly as built.
            if (!CBAppCommFunction.GetActivityCostYesNo(Context, condition.AcntSystemId, condition.AcntOrgId, condition.AcntPolicyId))
            {
                return;
            }

            StringBuilder sb = new StringBuilder();

            // Two names are reserved. Index 0 holds the representative-dimension lookup built
            // next, and index 1 holds a snapshot of the report table taken before the delete. Both
            // are dropped together at the end.
            string[] tmpCullTable = AppServiceContext.DBService.CreateTemporaryTableName(Context, 2);
            string tmpTable_Payload = tmpCullTable[0];

            // For PO-type dimensions, each product number, bill sequence and period gets one row
            // keeping the smallest FID and, independently, the smallest dimension id. That
            // dimension is where the combined costs land. For example, dimensions 7 and 9 under
            // the same order line and period yield dimension 7.
            sb.AppendFormat("    select min(S0.FID) FID,min(S1.FPRODUCTDIMEID) FPRODUCTDIMEID,S1.FPRODUCTNO,");
            sb.AppendFormat("    S1.FBILLSEQ  AS FBILLSEQ,S0.FYEARPERIODSEQ INTO {0} from {1} S0", tmpTable_Payload, tableName);
            sb.AppendFormat("    INNER JOIN T_CB_PROORDERDIME S1 ON S0.FPRODUCTDIMEID = S1.FPRODUCTDIMEID");
            sb.AppendFormat("    where S1.FPROORDERTYPE ='PO'  ");
            sb.AppendFormat("    group  by S1.FPRODUCTNO,S1.FBILLSEQ,S0.FYEARPERIODSEQ ");
            DBUtils.Execute(Context, sb.ToString());

            sb.Clear();
            // Source rows are grouped across all dimensions of one product number, bill sequence
            // and period, per cost item, expense item, expense type, material, FBillNoSeq and
            // product. They are then matched to the report on the representative dimension: an
            // existing row is overwritten and a missing one is inserted.
            sb.AppendFormat(" merge into {0} T0 ", tableName);
            sb.AppendFormat(" using (select TEP.FYEARPERIODSEQ,TEP.FCOSTITEMID,TEP.FEXPENSESITEMID,TEP.FEXPTYPE,TEP.FMATERIALID,TEP.FBILLNOSEQ,TEP.FPRODUCTID,T1.FPRODUCTNO,T1.FBILLSEQ,MAX(TEP.FALLOSTD_FNAME) AS FALLOSTD_FNAME, ", tableName);
            sb.AppendFormat(" Min(TEPFID.FID) FID, Min(TEPFID.FPRODUCTDIMEID) FPRODUCTDIMEID,Min(T2.FCOSTCENTERID) FCOSTCENTERID,Max(TEP.FQTYDIGITS) FQTYDIGITS,Max(TEP.FAMOUNTDIGITS) FAMOUNTDIGITS, ");
            // Quantities use Max, so they are the largest figure among the combined dimensions
            // rather than a total, while amounts use Sum. For example, amounts 100 and 50, each
            // with quantity 4, give amount 150 and quantity 4.
            sb.AppendFormat(" Max(TEP.FBEGINQTY) FBEGINQTY,Sum(TEP.FBEGINAMOUNT) FBEGINAMOUNT,Max(TEP.FCURRINPUTQTY)  FCURRINPUTQTY, Sum(TEP.FCURRINPUTAMOUNT) FCURRINPUTAMOUNT, ");
            sb.AppendFormat(" Max(TEP.FADJCURRINPUTQTY)  FADJCURRINPUTQTY,Sum(TEP.FADJCURRINPUTAMOUNT) FADJCURRINPUTAMOUNT,Max(TEP.FSUMCURRINPUTQTY)  FSUMCURRINPUTQTY, ");
            sb.AppendFormat(" Sum(TEP.FSUMCURRINPUTAMOUNT) FSUMCURRINPUTAMOUNT,Max(TEP.FSUMINPUTQTY)  FSUMINPUTQTY,Sum(TEP.FSUMINPUTAMOUNT) FSUMINPUTAMOUNT,Max(TEP.FENDQTY)  FENDQTY, ");
            sb.AppendFormat(" Sum(TEP.FENDAMOUNT) FENDAMOUNT,Max(TEP.FCOMPLETEQTY)  FCOMPLETEQTY,Max(T3.FCOMPLETEQTY)  FTMPCOMPLETEQTY,Max(TEP.FPRODUCTUSEQTY)  FPRODUCTUSEQTY,MAX(TEP.FSUMPRODUCTUSEQTY) FSUMPRODUCTUSEQTY,Sum(TEP.FCOMPLETEAMOUNT) FCOMPLETEAMOUNT, ");
            sb.AppendFormat(" Max(TEP.FSUMQUALIFIEDINQTY)  FSUMQUALIFIEDINQTY,Sum(TEP.FSUMQUALIFIEDINAMOUNT) FSUMQUALIFIEDINAMOUNT,Max(TEP.FSUMDYSINQTY)  FSUMDYSINQTY, ");
            sb.AppendFormat(" Sum(TEP.FSUMDYSINAMOUNT) FSUMDYSINAMOUNT,Max(TEP.FSUMWASTEINQTY)  FSUMWASTEINQTY,Sum(TEP.FSUMWASTEINAMOUNT) FSUMWASTEINAMOUNT,Max(TEP.FSUMCOMPLETEQTY) FSUMCOMPLETEQTY,Max(T3.FSUMCOMPLETEQTY)  FTMPSUMCOMPLETEQTY, ");
            sb.AppendFormat(" Sum(TEP.FSUMCOMPLETEAMOUNT) FSUMCOMPLETEAMOUNT,Min(TEP.FEXPENSEITEMFIELD_FNUMBER) FEXPENSEITEMFIELD_FNUMBER, Min(TEP.FEXPENSEITEMFIELD_FNAME) FEXPENSEITEMFIELD_FNAME, ");
            sb.AppendFormat(" Min(TEP.FMATERIALFIELD_FNUMBER) FMATERIALFIELD_FNUMBER,Min(TEP.FMATERIALFIELD_FNAME) FMATERIALFIELD_FNAME,Min(TEP.FCOSTITEMID_FNUMBER) FCOSTITEMID_FNUMBER,min(TEP.FCOSTITEMID_FNAME) FCOSTITEMID_FNAME ");
            sb.AppendFormat(" from {0} TEP ", tableName);
            sb.AppendFormat(" inner join {0} T1 on TEP.FPRODUCTDIMEID = T1.FPRODUCTDIMEID ", "T_CB_PROORDERDIME");
            sb.AppendFormat(" inner join {0} T2 on T1.FPROORDERTYPE = T2.FPROORDERTYPE AND T1.FPRODUCTNO = T2.FNUMBER  and T1.FBILLENTRYID = T2.FPROORDERENTRYID ", "T_CB_PROORDERTYPE");
            // Joining the payload by product number, bill sequence and period attaches the
            // representative FID and dimension id to every source row, which sends the combined
            // totals to that single dimension.
            sb.AppendFormat(" inner join {0} TEPFID on (T1.FPRODUCTNO = TEPFID.FPRODUCTNO and T1.FBILLSEQ = TEPFID.FBILLSEQ and TEP.FYEARPERIODSEQ = TEPFID.FYEARPERIODSEQ) ", tmpTable_Payload);
            // T3 is the same dimension's row whose FBILLNOSEQ is a single space in that period.
            // Its completed quantities are the divisors for the unit costs below. A source row
            // with no such row drops out of the merge.
            sb.AppendFormat(" inner join {0} T3 on T3.FPRODUCTDIMEID=TEP.FPRODUCTDIMEID and T3.FBILLNOSEQ=' ' and TEP.FYEARPERIODSEQ = T3.FYEARPERIODSEQ", tableName);
            // Only order types with FPROCESSTRACK '1' contribute, so dimensions of other order
            // types are not combined here.
            sb.AppendFormat(" where T2.FPROCESSTRACK = '1' ");
            sb.AppendFormat(" group by T1.FPRODUCTNO, T1.FBILLSEQ, TEP.FYEARPERIODSEQ, TEP.FCOSTITEMID, TEP.FEXPENSESITEMID, TEP.FEXPTYPE, TEP.FMATERIALID, TEP.FBILLNOSEQ, TEP.FPRODUCTID ) T ");
            sb.AppendFormat(" on (T0.FPRODUCTDIMEID = T.FPRODUCTDIMEID and T0.FYEARPERIODSEQ = T.FYEARPERIODSEQ  and T0.FCOSTITEMID = T.FCOSTITEMID and T0.FEXPENSESITEMID = T.FEXPENSESITEMID ");
            sb.AppendFormat(" and T0.FEXPTYPE = T.FEXPTYPE and T0.FMATERIALID = T.FMATERIALID and T0.FBILLNOSEQ = T.FBILLNOSEQ )  ");
            sb.AppendFormat(" when matched then update set ");
            sb.AppendFormat(" T0.FCOSTCENTERID = T.FCOSTCENTERID,T0.FBEGINQTY=T.FBEGINQTY,T0.FBEGINAMOUNT = T.FBEGINAMOUNT,T0.FCURRINPUTQTY = T.FCURRINPUTQTY, T0.FCURRINPUTAMOUNT = T.FCURRINPUTAMOUNT,  ");
            sb.AppendFormat(" T0.FADJCURRINPUTQTY = T.FADJCURRINPUTQTY,T0.FADJCURRINPUTAMOUNT = T.FADJCURRINPUTAMOUNT,T0.FSUMCURRINPUTQTY = T.FSUMCURRINPUTQTY, T0.FSUMCURRINPUTAMOUNT = T.FSUMCURRINPUTAMOUNT, ");
            sb.AppendFormat(" T0.FSUMINPUTQTY = T.FSUMINPUTQTY,T0.FSUMINPUTAMOUNT = T.FSUMINPUTAMOUNT, T0.FENDQTY = T.FENDQTY,T0.FENDAMOUNT = T.FENDAMOUNT,T0.FCOMPLETEQTY = T.FCOMPLETEQTY,T0.FCOMPLETEAMOUNT = T.FCOMPLETEAMOUNT, ");
            sb.AppendFormat(" T0.FSUMQUALIFIEDINQTY = T.FSUMQUALIFIEDINQTY, T0.FSUMQUALIFIEDINAMOUNT = T.FSUMQUALIFIEDINAMOUNT, T0.FSUMDYSINQTY = T.FSUMDYSINQTY,T0.FSUMDYSINAMOUNT = T.FSUMDYSINAMOUNT, ");
            sb.AppendFormat(" T0.FSUMWASTEINQTY = T.FSUMWASTEINQTY,T0.FSUMWASTEINAMOUNT = T.FSUMWASTEINAMOUNT,T0.FSUMCOMPLETEQTY = T.FSUMCOMPLETEQTY,T0.FSUMCOMPLETEAMOUNT = T.FSUMCOMPLETEAMOUNT, ");
            // Unit cost is the completed amount divided by the T3 completed quantity, rounded to
            // 10 places. It is 0 when that quantity is 0, which avoids a division by zero. For
            // example, 150 / 4 gives 37.5.
            sb.AppendFormat(" T0.FPRODUCTUSECOST = case T.FTMPCOMPLETEQTY when 0 then 0  else Round(T.FCOMPLETEAMOUNT / T.FTMPCOMPLETEQTY , 10) end , ");
            sb.AppendFormat(" T0.FSUMPRODUCTUSECOST = case T.FTMPSUMCOMPLETEQTY when 0 then 0  else Round(T.FSUMCOMPLETEAMOUNT / T.FTMPSUMCOMPLETEQTY , 10) end, T0.FALLOSTD_FNAME = T.FALLOSTD_FNAME ");
            // Inserted rows get the same values and the same unit-cost formulas as updated rows,
            // so both paths give identical figures.
            sb.AppendFormat("   when not matched then insert ");
            sb.AppendFormat("   (FPRODUCTDIMEID,FMATERIALID,FMATERIALFIELD_FNUMBER,FMATERIALFIELD_FNAME,FEXPTYPE,FID,FQTYDIGITS,FAMOUNTDIGITS,FCOSTITEMID,FCOSTITEMID_FNUMBER,FCOSTITEMID_FNAME,FEXPENSESITEMID,");
            sb.AppendFormat("    FEXPENSEITEMFIELD_FNUMBER,FEXPENSEITEMFIELD_FNAME,FYEARPERIODSEQ,FBILLNOSEQ,FPRODUCTID,FCOSTCENTERID, FBEGINAMOUNT,FCURRINPUTAMOUNT,FADJCURRINPUTAMOUNT,FSUMCURRINPUTAMOUNT,");
            sb.AppendFormat("    FSUMINPUTAMOUNT,FENDAMOUNT,FCOMPLETEAMOUNT,FSUMQUALIFIEDINAMOUNT,FSUMDYSINAMOUNT, FSUMWASTEINAMOUNT,FSUMCOMPLETEAMOUNT,FBEGINQTY,FCURRINPUTQTY,FADJCURRINPUTQTY,FSUMCURRINPUTQTY,");
            sb.AppendFormat("    FSUMINPUTQTY,FENDQTY,FCOMPLETEQTY,FPRODUCTUSEQTY,FSUMPRODUCTUSEQTY, FSUMQUALIFIEDINQTY,FSUMDYSINQTY,FSUMWASTEINQTY,FSUMCOMPLETEQTY,FPRODUCTUSECOST,FSUMPRODUCTUSECOST,FALLOSTD_FNAME) ");
            sb.AppendFormat(" values (T.FPRODUCTDIMEID,T.FMATERIALID, T.FMATERIALFIELD_FNUMBER,T.FMATERIALFIELD_FNAME,T.FEXPTYPE,T.FID,T.FQTYDIGITS,T.FAMOUNTDIGITS,T.FCOSTITEMID,T.FCOSTITEMID_FNUMBER,T.FCOSTITEMID_FNAME, ");
            sb.AppendFormat("   T.FEXPENSESITEMID,T.FEXPENSEITEMFIELD_FNUMBER,T.FEXPENSEITEMFIELD_FNAME,T.FYEARPERIODSEQ,T.FBILLNOSEQ,T.FPRODUCTID,T.FCOSTCENTERID,T.FBEGINAMOUNT,T.FCURRINPUTAMOUNT,T.FADJCURRINPUTAMOUNT, ");
            sb.AppendFormat("   T.FSUMCURRINPUTAMOUNT,T.FSUMINPUTAMOUNT,T.FENDAMOUNT,T.FCOMPLETEAMOUNT,T.FSUMQUALIFIEDINAMOUNT,T.FSUMDYSINAMOUNT,T.FSUMWASTEINAMOUNT,T.FSUMCOMPLETEAMOUNT,T.FBEGINQTY,");
            sb.AppendFormat("   T.FCURRINPUTQTY,T.FADJCURRINPUTQTY,T.FSUMCURRINPUTQTY, T.FSUMINPUTQTY,T.FENDQTY,T.FCOMPLETEQTY,T.FPRODUCTUSEQTY,T.FSUMPRODUCTUSEQTY,T.FSUMQUALIFIEDINQTY,T.FSUMDYSINQTY,T.FSUMWASTEINQTY,T.FSUMCOMPLETEQTY, ");
            sb.AppendFormat("   case T.FTMPCOMPLETEQTY when 0 then 0  else Round(T.FCOMPLETEAMOUNT / T.FTMPCOMPLETEQTY , 10) end , ");
            sb.AppendFormat("   case T.FTMPSUMCOMPLETEQTY when 0 then 0  else Round(T.FSUMCOMPLETEAMOUNT / T.FTMPSUMCOMPLETEQTY , 10) end,T.FALLOSTD_FNAME ) ");
            FINDBUtils.ExecuteWithTime(Context, sb.ToString());

            // The delete below reads this snapshot rather than the table it deletes from, so its
            // candidate set is fixed as it stood right after the merge.
            DBUtils.Execute(Context, string.Format("SELECT * INTO {0} FROM {1} ", tmpCullTable[1], tableName));
            sb.Clear();
            // Removes every row of a PO-type dimension that shares product number, bill sequence
            // and period with a representative dimension but is not that dimension. Afterwards
            // only the representative's combined rows remain for that order line. Bill sequences
            // pass through tochar on both sides before comparison.
            sb.AppendFormat(" delete from {0} where FPRODUCTDIMEID in ", tableName);
            sb.AppendFormat(" (select DISTINCT T.FPRODUCTDIMEID from {0} T inner join {1} T1 ", tmpCullTable[1], tmpTable_Payload);
            sb.AppendFormat(" on ( T1.FPRODUCTNO = T.FPRODUCTNO and tochar(T1.FBILLSEQ) = tochar(T.FBILLSEQ) ");
            sb.AppendFormat(" and T1.FYEARPERIODSEQ = T.FYEARPERIODSEQ  and T1.FPRODUCTDIMEID <> T.FPRODUCTDIMEID )  ");
            sb.AppendFormat(" inner join {0} DIME1 on T.FPRODUCTDIMEID = DIME1.FPRODUCTDIMEID  AND  DIME1.FPROORDERTYPE ='PO') ", "T_CB_PROORDERDIME");
            FINDBUtils.ExecuteWithTime(Context, sb.ToString());

            sb.Clear();
            // Realigns FID. Rows whose dimension, product number, bill sequence and period match a
            // payload row but carry a different FID take the payload's smallest FID. Rows with no
            // payload match fail the inequality because t2.FID is null, so they keep their FID.
            sb.AppendFormat(" merge into {0} T0 using(", tableName);
            sb.AppendFormat(" select distinct t0.FPRODUCTDIMEID,t2.FID,t1.FPRODUCTNO,t1.FBILLSEQ,t0.FYEARPERIODSEQ");
            sb.AppendFormat(" from {0} t0", tableName);
            // The self-join only admits rows with a non-blank product number, and it takes that
            // number and bill sequence from a row with the same dimension, FID and period.
            sb.AppendFormat(" inner join {0} t1 on t1.FPRODUCTDIMEID=t0.FPRODUCTDIMEID and t1.FID=t0.FID and t1.FYEARPERIODSEQ=t0.FYEARPERIODSEQ and t1.FPRODUCTNO<>N' '", tableName);
            sb.AppendFormat(" left join T_CB_PROORDERDIME dime on dime.FPRODUCTDIMEID=t0.FPRODUCTDIMEID AND dime.FPROORDERTYPE='{0}'", ProOrderType.GX.ToString());
            sb.AppendFormat(" left join {0} t2 on t2.FPRODUCTDIMEID=t0.FPRODUCTDIMEID and t2.FPRODUCTNO=t1.FPRODUCTNO and tochar(t2.FBILLSEQ)=tochar(t1.FBILLSEQ) and t2.FYEARPERIODSEQ=t0.FYEARPERIODSEQ", tmpTable_Payload);
            sb.AppendFormat(" where t0.FID<>t2.FID");
            sb.AppendFormat(" ) T on T0.FPRODUCTDIMEID=T.FPRODUCTDIMEID and T0.FYEARPERIODSEQ=T.FYEARPERIODSEQ");
            sb.AppendFormat(" when matched then update set T0.FID=T.FID");
            DBUtils.Execute(Context, sb.ToString());

            sb.Clear();
            sb.AppendFormat(" merge into {0} T0 using(", tableName);
            // Refreshes the cost-center number and the user-locale name from the cost-center
            // tables for rows whose cost-center number is not blank. A center with no name in that
            // locale gets N' '.
            sb.AppendFormat(" select distinct T1.FPRODUCTNO,T1.FBILLSEQ,T1.FPRODUCTID,T1.FPRODUCTDIMEID,T1.FCOSTCENTERID,isnull(T2.FNUMBER,' ') FNUMBER,isnull(T3.FNAME,N' ') FNAME,T1.FYEARPERIODSEQ");
            sb.AppendFormat(" from {0} T1 inner join T_CB_COSTCENTER T2 on T1.FCOSTCENTERID=T2.FCOSTCENTERID", tableName);
            sb.AppendFormat(" and T1.FCOSTCENTERNUMBER<>N' ' ");
            sb.AppendFormat(" left join T_CB_COSTCENTER_L T3 on T1.FCOSTCENTERID=T3.FCOSTCENTERID and T3.FLOCALEID={0}  ", Context.UserLocale.LCID);
            sb.AppendFormat(" ) T4 on T0.FCOSTCENTERID=T4.FCOSTCENTERID and T0.FPRODUCTDIMEID=T4.FPRODUCTDIMEID ");
            sb.AppendFormat(" and T0.FPRODUCTNO=T4.FPRODUCTNO and T4.FBILLSEQ=T0.FBILLSEQ and T4.FPRODUCTID=T0.FPRODUCTID and T4.FYEARPERIODSEQ=T0.FYEARPERIODSEQ ");
            sb.AppendFormat(" when matched then update set ");
            sb.AppendFormat(" T0.FCOSTCENTERNUMBER=T4.FNUMBER,T0.FCOSTCENTERNAME=T4.FNAME where T0.FCOSTCENTERNUMBER<>N' ' ");
            DBUtils.Execute(Context, sb.ToString());

            // Releases both temporary tables reserved at the start.
            CommonFunction.DropTempTable(Context, tmpCullTable, true);
        }
        //更新成本子单据信息
        public virtual void UpdateCostSubBillInfo(string strTempTable)
        {
            // Copies header fields from the row holding the default FBillNoSeq to every other row
            // of the same fid, product and cost center: period, order number, cost-center labels,
            // product labels, batch, MTO, auxiliary property, plan quantity, bill type and status.
            // Values are read as they stand at call time, so any refresh of the default rows has
            // to run before this to be carried over.
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(" merge into {0} T0 using (", strTempTable);
            sb.AppendFormat(" select fid,FYearPeriod,FOrderBillNo,FOrderBillSeq,FCOSTCENTERID,FCOSTCENTERNUMBER,FCOSTCENTERNAME,FBillNoSeq,FPRODUCTEDTYPE,FPRODUCTNO,FBILLSeq");
            sb.AppendFormat(" ,FPRODUCTID,FPRODUCTID_FNUMBER,FPRODUCTID_FNAME,FSPECIFICATION,FBOMNUMBERFIELD_FNUMBER,FBATCHFIELD_FNAME,FMTONO,FAUXPROPID,FAIDPROPERTYFIELD_FNAME,FBASICUNITFIELD_FNAME,FPlanQty,FBILLTYPENAME,FBILLSTATUS");
            sb.AppendFormat(" from {0}  where FBillNoSeq ='{1}'", strTempTable, GetDefaultFBillNoSeq());
            // The inequality stops the source row from matching itself. If a fid has no
            // default-sequence row for that product and cost center, its other rows keep their
            // values.
            sb.AppendFormat(" ) T1 on (T0.fid=T1.fid and T0.FPRODUCTID=T1.FPRODUCTID and T0.FCOSTCENTERID=T1.FCOSTCENTERID and T0.FBillNoSeq !=T1.FBillNoSeq)");
            sb.AppendFormat(" when matched then update set ");
            sb.AppendFormat(" T0.FYearPeriod=T1.FYearPeriod");
            sb.AppendFormat(" ,T0.FOrderBillNo=T1.FOrderBillNo");
            sb.AppendFormat(" ,T0.FOrderBillSeq=T1.FOrderBillSeq");
            sb.AppendFormat(" ,T0.FCOSTCENTERNUMBER=T1.FCOSTCENTERNUMBER");
            sb.AppendFormat(" ,T0.FCOSTCENTERNAME=T1.FCOSTCENTERNAME");
            sb.AppendFormat(" ,T0.FPRODUCTEDTYPE=T1.FPRODUCTEDTYPE");
            sb.AppendFormat(" ,T0.FPRODUCTNO=T1.FPRODUCTNO");
            sb.AppendFormat(" ,T0.FBILLSeq=T1.FBILLSeq");
            sb.AppendFormat(" ,T0.FPRODUCTID_FNUMBER=T1.FPRODUCTID_FNUMBER");
            sb.AppendFormat(" ,T0.FPRODUCTID_FNAME=T1.FPRODUCTID_FNAME  ");
            sb.AppendFormat(" ,T0.FSPECIFICATION=T1.FSPECIFICATION");
            sb.AppendFormat(" ,T0.FBOMNUMBERFIELD_FNUMBER=T1.FBOMNUMBERFIELD_FNUMBER");
            sb.AppendFormat(" ,T0.FBATCHFIELD_FNAME=T1.FBATCHFIELD_FNAME  ");
            sb.AppendFormat(" ,T0.FMTONO=T1.FMTONO");
            sb.AppendFormat(" ,T0.FAUXPROPID=T1.FAUXPROPID");
            sb.AppendFormat(" ,T0.FAIDPROPERTYFIELD_FNAME=T1.FAIDPROPERTYFIELD_FNAME  ");
            sb.AppendFormat(" ,T0.FBASICUNITFIELD_FNAME=T1.FBASICUNITFIELD_FNAME");
            sb.AppendFormat(" ,T0.FPlanQty=T1.FPlanQty");
            sb.AppendFormat(" ,T0.FBILLTYPENAME=T1.FBILLTYPENAME");
            sb.AppendFormat(" ,T0.FBILLSTATUS=T1.FBILLSTATUS");
            FINDBUtils.ExecuteWithTime(Context, sb.ToString());

        }
        //根据使用组织更新品名规格
        public virtual void UpdateProductNameInfoByUseOrgId(string strTempTable)
        {
            // Replaces product number, name and specification on default-FBillNoSeq rows with
            // values from the material record tied to the order type, with names taken in the
            // user's locale.
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("  merge into {0} T0 using", strTempTable);
            sb.AppendFormat(" (  select DISTINCT t0.fid,t0.FBillNoSeq,isnull(MATL.FNAME,N' ') AS FPRODUCTID_FNAME,ISNULL(MATL.FSPECIFICATION,N' ') AS FPRODUCT_SPECIFICATION,product_M.FNUMBER AS FPRODUCTID_FNUMBER ");
            sb.AppendFormat("     from {0} t0 ", strTempTable);
            sb.AppendFormat("     INNER JOIN T_CB_PROORDERDIME T1 on T1.FProductDimeId = t0.FProductDimeId ");
            // Materials are joined by master id, and the next join narrows them to the record
            // whose own id equals the order type's product. Among records sharing a master id,
            // only that one supplies the labels.
            sb.AppendFormat("     INNER JOIN T_BD_MATERIAL product_M ON product_M.FMASTERID = T1.FPRODUCTID");
            sb.AppendFormat("     INNER JOIN T_CB_PROORDERTYPE ORDERTYPE ON T1.FPROORDERTYPE = ORDERTYPE.FPROORDERTYPE AND T1.FBILLENTRYID = ORDERTYPE.FPROORDERENTRYID  ");
            sb.AppendFormat("     and T1.FPRODUCTNO=ORDERTYPE.FNUMBER and product_M.FMATERIALID=ORDERTYPE.FPRODUCTID and T1.FCOSTCENTERID=ORDERTYPE.FCOSTCENTERID ");
            // Left join: a material with no text in the user's locale gives N' ' for name and
            // specification instead of dropping the row.
            sb.AppendFormat("     LEFT JOIN T_BD_MATERIAL_L MATL ON MATL.FMATERIALID=product_M.FMATERIALID AND MATL.FLOCALEID={0} ", Context.UserLocale.LCID);
            sb.AppendFormat("      where t0.FBillNoSeq ='{0}'", GetDefaultFBillNoSeq());
            // Matching on fid and FBillNoSeq touches only default-sequence rows, because the
            // source holds no others.
            sb.AppendFormat("  ) T1  on (T0.fid=T1.fid and T0.FBillNoSeq =T1.FBillNoSeq  )");
            sb.AppendFormat(" when matched then update set ");
            sb.AppendFormat(" T0.FSPECIFICATION=T1.FPRODUCT_SPECIFICATION ");
            sb.AppendFormat(" , T0.FPRODUCTID_FNUMBER=T1.FPRODUCTID_FNUMBER  ");
            sb.AppendFormat(" , T0.FPRODUCTID_FNAME=T1.FPRODUCTID_FNAME  ");
            FINDBUtils.ExecuteWithTime(Context, sb.ToString());
        }
        //更新单据状态
        public void UpdateBillStatus(string strTempTable)
        {
            // Replaces each non-blank status code with its caption in the user's locale from the
            // form enum metadata. The code column itself is overwritten, so a second call would
            // look up captions as enum values.
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("  merge into {0} T0 using", strTempTable);
            sb.AppendFormat(" (  select DISTINCT t0.fid,t0.FBillNoSeq,ISNULL(ENUM_L2.FCAPTION,N' ') AS FBILLSTATUS_NAME ");
            sb.AppendFormat("     from {0} t0 ", strTempTable);
            // Enum items are limited to a single enum by its fixed id. A code with no item, or
            // with no caption in the locale, becomes N' '.
            sb.AppendFormat("     LEFT JOIN {0} ENUM2 ON ENUM2.FVALUE=t0.FBILLSTATUS AND ENUM2.FID='{1}' ", "T_META_FORMENUMITEM", "07795099-e00d-4ef1-a8b1-7c07ba12e4ec");
            sb.AppendFormat("     LEFT JOIN {0} ENUM_L2 ON ENUM2.FENUMID=ENUM_L2.FENUMID AND ENUM_L2.FLOCALEID={1} ", "T_META_FORMENUMITEM_L", Context.UserLocale.LCID);
            sb.AppendFormat("     where t0.FBILLSTATUS <> N' ' ");
            sb.AppendFormat("  ) T1  on (T0.fid=T1.fid and T0.FBillNoSeq =T1.FBillNoSeq)");
            sb.AppendFormat(" when matched then update set ");
            sb.AppendFormat(" T0.FBILLSTATUS=T1.FBILLSTATUS_NAME");
            FINDBUtils.ExecuteWithTime(Context, sb.ToString());
        }
        /// <summary>
        /// 成本中心过滤器
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="paras"></param>
        protected virtual void CostCenterFilter(StringBuilder sb, List<SqlParam> paras)
        {
            // A blank or whitespace-only bound is skipped, so an empty filter adds nothing. Set
            // bounds are inclusive and compared as strings on the cost-center number. The caller's
            // query must alias the cost-center table as center. Each clause and its parameter are
            // added together so they stay in step.
            if (!string.IsNullOrWhiteSpace(FilterCondition.StartCostCenterNo))
            {
                sb.AppendLine(" and center.FNumber>=@FStartCostCenterNo ");
                paras.Add(new SqlParam("@FStartCostCenterNo", DbType.String, FilterCondition.StartCostCenterNo));
            }

            if (!string.IsNullOrWhiteSpace(FilterCondition.EndCostCenterNo))
            {
                sb.AppendLine(" and center.FNumber<=@FEndCostCenterNo ");
                paras.Add(new SqlParam("@FEndCostCenterNo", DbType.String, FilterCondition.EndCostCenterNo));
            }
        }


        /// <summary>
        /// 成本项目过滤器
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="paras"></param>
        protected virtual void ExpenseItemFilter(StringBuilder sb, List<SqlParam> paras)
        {
            // Same pattern for expense items: an inclusive string range on exp.FNumber, with each
            // bound added only when non-blank. The caller's SQL must expose an exp alias.
            if (!string.IsNullOrWhiteSpace(FilterCondition.StartExpenseItemNo))
            {
                sb.AppendLine(" and exp.FNumber>=@FStartExpenseItemNo ");
                paras.Add(new SqlParam("@FStartExpenseItemNo", DbType.String, FilterCondition.StartExpenseItemNo));
            }

            if (!string.IsNullOrWhiteSpace(FilterCondition.EndExpenseItemNo))
            {
                sb.AppendLine(" and exp.FNumber<=@FEndExpenseItemNo ");
                paras.Add(new SqlParam("@FEndExpenseItemNo", DbType.String, FilterCondition.EndExpenseItemNo));
            }
        }



        /// <summary>
        /// 订单过滤器
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="paras"></param>
        protected virtual void OrderBillNoFilter(StringBuilder sb, List<SqlParam> paras)
        {
            // Inclusive range on the product alias's order bill number. With start "A" and end
            // "C", numbers from "A" up to "C" in string order are kept, so "B100" passes and "C1"
            // does not.
            if (!string.IsNullOrWhiteSpace((FilterCondition.StartOrderBillNo)))
            {
                sb.AppendLine(" and product.FORDERBILLNO>=@FStartOrderBillNo ");
                paras.Add(new SqlParam("@FStartOrderBillNo", DbType.String, FilterCondition.StartOrderBillNo));
            }

            if (!string.IsNullOrWhiteSpace(FilterCondition.EndOrderBillNo))
            {
                sb.AppendLine(" and product.FORDERBILLNO<=@FEndOrderBillNo ");
                paras.Add(new SqlParam("@FEndOrderBillNo", DbType.String, FilterCondition.EndOrderBillNo));
            }
        }
    }
}
