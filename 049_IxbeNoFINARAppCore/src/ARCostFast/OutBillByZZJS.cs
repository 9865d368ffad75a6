/*
 * Finds, for receivable lines linked to rows of T_IOS_ARSettlementDetail, the bill line behind
 * each settlement row. Grab queries by the distinct receivable entry ids. For each row it takes
 * the source entry and form, or the business entry and form when the source entry id is 0, plus
 * the settlement header date and the row's FBasePriceQty. These are written onto every cost record
 * with that FEntryID, and then UpdateRevit and UpdateBillSeqNo run on the same records.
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
    ///组装拆卸结算单
    ///</summary>
    public class OutBillByZZJS : OutBill
    {
        public OutBillByZZJS(Context ctx, List<CostData> lstOutBillData)
            :base(ctx, lstOutBillData)
        {
        }

        ///<summary>
        ///提取源单信息
        ///</summary>
        public override void Grab()
        {
            ///提单FEntryId
            List<long> lstEntryID = OutBillData.Select(p => p.FEntryID).Distinct().ToList();


            StringBuilder _strBuild = new StringBuilder();
            // When FSRCEntryID is 0, the business entry and form are used instead, e.g.
            // FSRCEntryID 0 with FBizEntryID 88 gives FSID 88 and FFormID from FBizFormID.
            _strBuild.AppendLine("select t1.FEntryId,t1.FSID as FPSID,case when t3.FSRCEntryID=0 then t3.FBizEntryID else t3.FSRCEntryID end as FSID,");
            _strBuild.AppendLine("    case when t3.FSRCEntryID=0 then t3.FBizFormID else t3.FSRCFORMID end as FFormID,t1.FSTABLENAME ,T4.FDATE,t5.FBasePriceQty ");
            _strBuild.AppendLine("from t_AR_receivableEntry_LK t1 ");
            _strBuild.AppendLine("inner join T_IOS_ARSettlementDetail t3 on t1.FSBILLID =t3.FID and t1.FSID =t3.FDETAILID ");
            _strBuild.AppendLine("inner join T_IOS_ARSettlementDetail_R t5 on t5.FID=t3.FID and t5.FDetailID=t3.FDetailID ");
            _strBuild.AppendLine(" inner join T_IOS_ARSettlement  t4 on t4.FID =t3.FID   ");
            // charindex(...)=1 keeps only link rows whose table name starts with
            // T_IOS_ARSettlementDetail.
            _strBuild.AppendLine("    and charindex('T_IOS_ARSettlementDetail',t1.FSTABLENAME)=1 ");
            // The count feeds only the cardinality hint; the ids come from @FID.
            _strBuild.AppendFormat("  inner join (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FID, ',',1)) b) tid on t1.FEntryId=tid.FID ", lstEntryID.Count);
            
            List<SqlParam> listPar = new List<SqlParam>();
            listPar.Add(new SqlParam("@FID", KDDbType.udt_inttable, lstEntryID.ToArray()));
            DynamicObjectCollection dyColl = DBUtils.ExecuteDynamicObject(Ctx, _strBuild.ToString(), null, null, CommandType.Text, listPar.ToArray());
            if (dyColl != null && dyColl.Count > 0)
            {
                // Records are matched by FEntryID alone. The query does no grouping, so if one
                // receivable entry yields several rows, each later row overwrites the values the
                // earlier one set.
                Dictionary<long, List<CostData>> dic = OutBillData.GroupBy(x => x.FEntryID).ToDictionary(g => g.Key, x => x.ToList());
                foreach (DynamicObject dyObj in dyColl)
                {
                    if (dic.ContainsKey(Convert.ToInt64(dyObj["FEntryId"])))
                    {
                        List<CostData> lstOutBillData = dic[Convert.ToInt64(dyObj["FEntryId"])];
                        foreach (CostData costData in lstOutBillData)
                        {
                            // FSID and FFormID now name the bill line behind the settlement row
                            // instead of the row itself.
                            costData.FSID = Convert.ToInt64(dyObj["FSID"]);
                            costData.FFormID = Convert.ToString(dyObj["FFormID"]);
                            costData.FSTABLENAME = Convert.ToString(dyObj["FSTABLENAME"]);
                            costData.FSrcBillDate = Convert.ToDateTime(dyObj["FDATE"]);
                            costData.FOutBASICUNITQTY= Convert.ToDecimal(dyObj["FBasePriceQty"]);
                            // Whole bill when the quantities match ignoring sign, e.g. 2 and -2.
                            // Records with no matching row keep their earlier values.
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
