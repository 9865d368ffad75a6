/*
 * Fills cost records whose FSID is a sales outbound line with that line's bill data. UpdateRevit
 * marks every record and sets its link table name to the outbound entry table. UpdateBillSeqNo
 * sends the distinct FSID values as one table parameter and reads each outbound line's header id,
 * bill number, sequence, date and pricing base quantity. It copies these onto every record with
 * that FSID, along with a whole-bill flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.App.Data;
using Kingdee.BOS;
using System.Data;

namespace IxbeNo.FIN.AR.App.Core.ARCostFast
{
    ///<summary>
    ///销售出库单
    ///</summary>
    public class OutBillByOutStock : OutBill
    {
        public OutBillByOutStock(Context ctx, List<CostData> lstOutBillData)
            : base(ctx, lstOutBillData)
        {
        }

        protected override void UpdateRevit()
        {
            foreach (CostData costData in OutBillData)
            {
                // Every record is flagged and pointed at the outbound entry table, whatever its
                // current values are.
                costData.FIsRevit = true;
                costData.FSTABLENAME = "T_SAL_OUTSTOCKENTRY";
            }
        }
        protected override void UpdateBillSeqNo()
        {
            // FSID is read as the outbound entry id; duplicates are removed before the parameter
            // is built.
            List<long> lstEntryID = OutBillData.Select(p => p.FSID).Distinct().ToList();
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat("select a2.FEntryID as FSID,a1.FID,a1.FBILLNO,a2.FSEQ,a1.FDATE,a3.FPRICEBASEQTY from T_SAL_OUTSTOCK a1 ");
            sbSql.AppendFormat("inner join T_SAL_OUTSTOCKENTRY a2 on a2.FID=a1.FID ");
            sbSql.AppendFormat("inner join T_SAL_OUTSTOCKENTRY_F a3 on a3.FID=a2.FID and a3.FEntryID=a2.FEntryID ");
            // The count only feeds the cardinality hint; the ids themselves come from @FID.
            sbSql.AppendFormat("inner join (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FID, ',',1)) b) tid on a2.FEntryID=tid.FID ", lstEntryID.Count);
            List<SqlParam> listPar = new List<SqlParam>();
            listPar.Add(new SqlParam("@FID", KDDbType.udt_inttable, lstEntryID.ToArray()));
            DynamicObjectCollection dyColl = DBUtils.ExecuteDynamicObject(Ctx, sbSql.ToString(), null, null, CommandType.Text, listPar.ToArray());
            if (dyColl != null && dyColl.Count > 0)
            {
                // Grouping by FSID lets one query row update every record that shares that
                // outbound line.
                Dictionary<long, List<CostData>> dic = OutBillData.GroupBy(x => x.FSID).ToDictionary(g => g.Key, x => x.ToList());
                foreach (DynamicObject dyObj in dyColl)
                {
                    if (dic.ContainsKey(Convert.ToInt64(dyObj["FSID"])))
                    {
                        List<CostData> lstOutBillData = dic[Convert.ToInt64(dyObj["FSID"])];
                        foreach (CostData costData in lstOutBillData)
                        {
                            costData.FOutBillId = Convert.ToInt64(dyObj["FID"]);
                            costData.FOutBillNo = Convert.ToString(dyObj["FBILLNO"]);
                            costData.FSSEQ = Convert.ToInt64(dyObj["FSEQ"]);
                            costData.FSrcBillDate = Convert.ToDateTime(dyObj["FDATE"]);
                            costData.FOutBASICUNITQTY= Convert.ToDecimal(dyObj["FPRICEBASEQTY"]);
                            // Whole bill when the outbound quantity equals the record's base
                            // quantity ignoring sign, e.g. 10 and -10. Records with no matching
                            // line are left as they were.
                            costData.FIsWholeBill = Math.Abs(costData.FOutBASICUNITQTY) == Math.Abs(costData.FBASICUNITQTY);
                        }
                    }
                }
            }
        }

    }

}
