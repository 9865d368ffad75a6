/*
 * Fills cost records that point at sales return lines with the return bill's data. UpdateRevit
 * flags every record and sets its link table name to the return entry table. UpdateBillSeqNo takes
 * only records whose FFormID is SAL_RETURNSTOCK in any letter case and looks up their FSID values
 * as return entry ids in one query. It copies header id, bill number, sequence, date, pricing base
 * quantity and the whole-bill flag onto each matching record. It also sets ParentRow0ZF from
 * whether that quantity is zero.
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
    ///退货单
    ///</summary>
    public class OutBillByReturnStock : OutBill
    {
        public OutBillByReturnStock(Context ctx, List<CostData> lstOutBillData)
            : base(ctx, lstOutBillData)
        {
        }

        protected override void UpdateRevit()
        {
            foreach (CostData costData in OutBillData)
            {
                // Unlike UpdateBillSeqNo, this touches every record, including those whose form is
                // not SAL_RETURNSTOCK.
                costData.FIsRevit = true;
                costData.FSTABLENAME = "T_SAL_RETURNSTOCKENTRY";
            }
        }
        protected override void UpdateBillSeqNo()
        {
            // ToUpperInvariant makes the form check case-insensitive, so FFormID must not be null
            // on any record.
            List<long> lstEntryID = OutBillData.Where(p => p.FFormID.ToUpperInvariant().Equals("SAL_RETURNSTOCK")).Select(p => p.FSID).Distinct().ToList();
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat("select a2.FEntryID as FSID,a1.FID,a1.FBILLNO,a2.FSEQ,a1.FDATE,a3.FPRICEBASEQTY from T_SAL_RETURNSTOCK a1 ");
            sbSql.AppendFormat("inner join T_SAL_RETURNSTOCKENTRY a2 on a2.FID=a1.FID ");
            sbSql.AppendFormat("inner join T_SAL_RETURNSTOCKENTRY_F a3 on a3.FID=a2.FID and a3.FEntryID=a2.FEntryID ");
            // The count only sets the cardinality hint; the ids are passed through @FID.
            sbSql.AppendFormat("inner join (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FID, ',',1)) b) tid on a2.FEntryID=tid.FID ", lstEntryID.Count);
            List<SqlParam> listPar = new List<SqlParam>();
            listPar.Add(new SqlParam("@FID", KDDbType.udt_inttable, lstEntryID.ToArray()));
            DynamicObjectCollection dyColl = DBUtils.ExecuteDynamicObject(Ctx, sbSql.ToString(), null, null, CommandType.Text, listPar.ToArray());
            if (dyColl != null && dyColl.Count > 0)
            {
                // The map covers only sales return lines, so other
                // forms stay untouched.
                Dictionary<long, List<CostData>> dic = OutBillData.Where(p => p.FFormID.ToUpperInvariant().Equals("SAL_RETURNSTOCK")).GroupBy(x => x.FSID).ToDictionary(g => g.Key, x => x.ToList());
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
                            costData.FOutBASICUNITQTY = Convert.ToDecimal(dyObj["FPRICEBASEQTY"]);
                            // Whole bill when the return quantity and the record's base quantity
                            // match ignoring sign, e.g. -3 and 3.
                            costData.FIsWholeBill = Math.Abs(costData.FOutBASICUNITQTY) == Math.Abs(costData.FBASICUNITQTY);
                            // ParentRow0ZF is -1 when the return line's pricing base quantity is
                            // zero and 0 otherwise, e.g. quantity 0 gives -1 and quantity 3 gives
                            // 0.
                            costData.ParentRow0ZF = Convert.ToDecimal(dyObj["FPRICEBASEQTY"]) == 0 ? -1 : 0;
                        }
                    }
                }
            }
        }

    }

}
