/*
 * Finds, for receivable lines that come from consignment settlement rows, the sales outbound or
 * sales return line that settled each one. Grab sends the distinct receivable entry ids as one
 * table parameter. It joins the link table to the settlement rows and, by settle type, to the
 * outbound or return link, entry, amount and header tables, and drops rows whose stock bill has
 * cancel status B. Each result row is matched back to the cost records by receivable entry id plus
 * settlement entry id. Those records get the stock line id, form id, link table name, date,
 * quantity and whole-bill flag, and then UpdateRevit and UpdateBillSeqNo run on them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.App.Data;
using Kingdee.BOS;
using System.Data;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace IxbeNo.FIN.AR.App.Core.ARCostFast
{
    ///<summary>
    ///寄售结算出库单
    ///</summary>
    public class OutBillByJSJS : OutBill
    {
        public OutBillByJSJS(Context ctx, List<CostData> lstOutBillData)
            : base(ctx, lstOutBillData)
        {
        }

        ///<summary>
        ///提取源单信息
        ///</summary>
        public override void Grab()
        {
            ///提单FEntryId
            List<long> lstEntryID = OutBillData.Select(p => p.FEntryID).Distinct().ToList();


            //修改为实际出库数量
            StringBuilder _strBuild = new StringBuilder();
            _strBuild.AppendLine("select distinct data.FEntryId,data.FJSEntryID,min(data.FSID) as FSID ,min(data.FFormID) as FFormID,min(data.FSTABLENAME) as FSTABLENAME,min(data.FDATE) as FDATE,");
            _strBuild.AppendLine("min(data.FPRICEBASEQTY) as FPRICEBASEQTY ");
            _strBuild.AppendLine("from ( ");
            // FSID takes the return line id for settle type RETURN and the outbound line id for
            // DELIVER; any other type gives null, which the filters below drop.
            _strBuild.AppendLine("  select t1.FEntryId,t4.fentryid as FJSEntryID,case when t4.FSETTLETYPE='RETURN' then t5.FENTRYID when t4.FSETTLETYPE='DELIVER' then t6.FENTRYID end as FSID, ");
            _strBuild.AppendLine("  case when t4.FSETTLETYPE='RETURN' then 'SAL_RETURNSTOCK' when t4.FSETTLETYPE='DELIVER' then 'SAL_OUTSTOCK' end as FFormID,t1.FSTABLENAME, ");
            _strBuild.AppendLine("  case when t4.FSETTLETYPE='RETURN' then T52.FDATE when t4.FSETTLETYPE='DELIVER' then T62.FDATE end as FDATE, ");
            _strBuild.AppendLine("  case when t4.FSETTLETYPE='RETURN' then t55.FPRICEBASEQTY when t4.FSETTLETYPE='DELIVER' then t66.FPRICEBASEQTY end as FPRICEBASEQTY ");
            _strBuild.AppendLine("  from t_AR_receivableEntry_LK t1 ");
            // The link's FSBILLID and FSID must equal the settlement header and row ids, so only
            // receivable lines tied to consignment settlement rows remain.
            _strBuild.AppendLine("  inner join T_SAL_CONSIGSETTENTRYROW t4 on t4.FID =t1.FSBILLID and t4.FENTRYID=t1.FSID ");
            // The ids arrive through @FID and are split by fn_StrSplit; the count is written only
            // into the cardinality hint.
            _strBuild.AppendFormat("  inner join (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FID, ',',1)) b) tid on t1.FEntryId=tid.FID ", lstEntryID.Count);
            // The like filter keeps only return links whose source table name starts with the
            // settlement row table; the outbound join below does the same.
            _strBuild.AppendLine("  left join T_SAL_RETURNSTOCKENTRY_LK t5 on t4.FID =t5.FSBILLID and t4.FENTRYID=t5.FSID and t5.FSTABLENAME like 'T_SAL_CONSIGSETTENTRYROW%' ");
            _strBuild.AppendLine("  left join T_SAL_RETURNSTOCKENTRY t51 on T5.FENTRYID=T51.FENTRYID ");
            _strBuild.AppendLine("  left join T_SAL_RETURNSTOCKENTRY_F t55 on t55.FID=t51.FID and t55.FEntryID=t51.FEntryID ");
            _strBuild.AppendLine("  left join T_SAL_RETURNSTOCK t52 on T52.FID=T51.FID ");
            _strBuild.AppendLine("  left join T_SAL_OUTSTOCKENTRY_LK t6 on t4.FID=t6.FSBILLID and t4.FENTRYID =t6.FSID and t6.FSTABLENAME like 'T_SAL_CONSIGSETTENTRYROW%' ");
            _strBuild.AppendLine("  left join T_SAL_OUTSTOCKENTRY t61 on T6.FENTRYID=T61.FENTRYID ");
            _strBuild.AppendLine("  left join T_SAL_OUTSTOCKENTRY_F t66 on t66.FID=t61.FID and t66.FEntryID=t61.FEntryID ");
            _strBuild.AppendLine("  left join T_SAL_OUTSTOCK t62 on T62.FID=T61.FID ");
            // Receivable lines with zero base quantity are skipped.
            _strBuild.AppendFormat("  where t4.FSETTLETYPE in ('RETURN','DELIVER') and t1.FBASICUNITQTY<>0 ");
                                         
            // A row passes only if the stock bill for its settle type has cancel status other than
            // B; a null status fails the comparison, so a row with no stock bill is dropped too.
            _strBuild.AppendFormat("  and case when t4.FSETTLETYPE='RETURN' and T52.FCANCELSTATUS<>'B' then 1 when t4.FSETTLETYPE='DELIVER' and T62.FCANCELSTATUS<>'B' then 1 else 0 end=1 ");
            // Rows with no stock line id or no form id are removed before grouping.
            _strBuild.AppendLine(") data where isnull(data.FSID,0)<>0 and isnull(data.FFormID,' ')<>' ' ");
            _strBuild.AppendLine("Group by data.FEntryId,data.FJSEntryID ");

            List<SqlParam> listPar = new List<SqlParam>();
            listPar.Add(new SqlParam("@FID", KDDbType.udt_inttable, lstEntryID.ToArray()));
            DynamicObjectCollection dyColl = DBUtils.ExecuteDynamicObject(Ctx, _strBuild.ToString(), null, null, CommandType.Text, listPar.ToArray());
            if (dyColl != null && dyColl.Count > 0)
            {
                // Records are keyed as FEntryID&FSID, e.g. 3001&77, so a key matches only when the
                // record's FSID equals the settlement entry id returned as FJSEntryID.
                Dictionary<string, List<CostData>> dic = OutBillData.GroupBy(x => string.Format("{0}&{1}", x.FEntryID, x.FSID)).ToDictionary(g => g.Key, x => x.ToList());
                foreach (DynamicObject dyObj in dyColl)
                {
                    string sKey = string.Format("{0}&{1}", dyObj["FEntryId"], dyObj["FJSEntryID"]);
                    if (dic.ContainsKey(sKey))
                    {
                        List<CostData> lstOutBillData = dic[sKey];
                        foreach (CostData costData in lstOutBillData)
                        {
                            // FSID is overwritten with the outbound or return line id, so the
                            // record no longer points at the settlement row.
                            costData.FSID = Convert.ToInt64(dyObj["FSID"]);
                            costData.FFormID = Convert.ToString(dyObj["FFormID"]);
                            costData.FSTABLENAME = Convert.ToString(dyObj["FSTABLENAME"]);
                            costData.FSrcBillDate = Convert.ToDateTime(dyObj["FDATE"]);
                            costData.FOutBASICUNITQTY= Convert.ToDecimal(dyObj["FPRICEBASEQTY"]);
                            // Whole bill means the stock quantity and the record's base quantity
                            // match ignoring sign, e.g. -5 and 5. Records with no matching row
                            // keep their earlier values.
                            costData.FIsWholeBill = Math.Abs(costData.FOutBASICUNITQTY) == Math.Abs(costData.FBASICUNITQTY);
                        }
                    }
                }
            }

            // Runs after the loop, so both steps see the new FSID and FFormID; they also run when
            // the query returns nothing.
            UpdateRevit();
            UpdateBillSeqNo();
        }

    }

}
