/*
 * Fills cost records whose FSID is a line of the T_SUB_EXCONSUME bill with that line's bill data.
 * UpdateRevit flags every record and sets its link table name to the entry table. UpdateBillSeqNo
 * looks up the distinct FSID values as entry ids in one query. It copies header id, bill number,
 * sequence, date and base unit quantity onto each record with that FSID, then sets the whole-bill
 * flag.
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
    ///发料补料
    ///</summary>
    public class OutBillBySUB_EXCONSUME :OutBill
    {
        public OutBillBySUB_EXCONSUME(Context ctx, List<CostData> lstOutBillData)
            : base(ctx, lstOutBillData)
        {
        }

        protected override void UpdateRevit()
        {
            foreach (CostData costData in OutBillData)
            {
                // Every record is flagged and pointed at the T_SUB_EXCONSUMEENTRY table, whatever
                // it held before.
                costData.FIsRevit = true;
                costData.FSTABLENAME = "T_SUB_EXCONSUMEENTRY";
            }
        }
        protected override void UpdateBillSeqNo()
        {
            List<long> lstEntryID = OutBillData.Select(p => p.FSID).Distinct().ToList();
            StringBuilder sbSql = new StringBuilder();
            // The quantity here is FBASEUNITQTY read from the entry table itself, with no
            // amount-table join as in the sales bills.
            sbSql.AppendFormat("select a2.FEntryID as FSID,a1.FID,a1.FBILLNO,a2.FSEQ,a1.FDATE,a2.FBASEUNITQTY from T_SUB_EXCONSUME a1 ");
            sbSql.AppendFormat("inner join T_SUB_EXCONSUMEENTRY a2 on a2.FID=a1.FID ");
            // The count goes only into the cardinality hint; the ids are passed through @FID.
            sbSql.AppendFormat("inner join (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FID, ',',1)) b) tid on a2.FEntryID=tid.FID ", lstEntryID.Count);
            List<SqlParam> listPar = new List<SqlParam>();
            listPar.Add(new SqlParam("@FID", KDDbType.udt_inttable, lstEntryID.ToArray()));
            DynamicObjectCollection dyColl = DBUtils.ExecuteDynamicObject(Ctx, sbSql.ToString(), null, null, CommandType.Text, listPar.ToArray());
            if (dyColl != null && dyColl.Count > 0)
            {
                // Grouping by FSID lets one query row update every record sharing that entry line.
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
                            costData.FOutBASICUNITQTY = Convert.ToDecimal(dyObj["FBASEUNITQTY"]);
                            // Whole bill when the two quantities match ignoring sign, e.g. 4 and
                            // -4. Records without a matching line keep their old values.
                            costData.FIsWholeBill = Math.Abs(costData.FOutBASICUNITQTY) == Math.Abs(costData.FBASICUNITQTY);
                        }
                    }
                }
            }
        }

    }

}
