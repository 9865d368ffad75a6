/*
 * Builds cost results for red sales invoice entries by tracing each entry back to the receivable
 * entries it came from, either through invoice link tables or through billing match log rows.
 * GetCost runs one fixed sequence: it gathers the business rows, then the outbound rows for their
 * source entries, then sets the whole-bill flags, then fetches cost data, then saves it. Every
 * step reports into the shared ReturnData dictionary, which is what the method returns.
 * GetBusinessBill must run before GetOutStock, because the outbound lookup is keyed by the
 * FSrcEntryID values that the business rows provide.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.AR.Common.BusinessEntity;
using IxbeNo.FIN.AR.Common.Core;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object.IV;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS.Orm;

namespace IxbeNo.FIN.AR.App.Core.ARCostFast
{
    using Kingdee.BOS.Orm.DataEntity;
    public class GrabByRedIV : Grab
    {
        /// <summary>
        /// Passes the fixed value 2 to the base constructor, the same value GetCost hands to
        /// SaveCostData.
        /// </summary>
        public GrabByRedIV(Context ctx, List<long> lstBillID, Dictionary<long, List<DynamicObject>> dctBillInfo) : base(ctx, dctBillInfo, 2)
        {
        }

        public override Dictionary<long, Dictionary<long, GetCostResult>> GetCost()
        {
            // Only a non-null, empty BillInfo returns at once; a null BillInfo goes on to the
            // lookups.
            if (BillInfo != null && BillInfo.Count <= 0)
            {
                return ReturnData;
            }
            // If no outbound or business rows are found, ReturnData comes back as it stands, with
            // whatever message types the lookups set on it.
            List<CostData> lst = GetOutStockByIV();
            if (lst == null || !lst.Any())
            {
                return ReturnData;
            }
            // Order matters: the whole-bill flags are set on lst before the cost query reads it,
            // and SaveCostData needs both the query parameters and the same lst.
            GetIsWholeBill(lst);
            List<IVCostParamsObject> lstParams = GetCostDataFromHS(lst);
            SaveCostData(lstParams, lst, 2);
            return ReturnData;
        }

        /// <summary>
        /// 取出库单，优先取出库单，出库单缺失的情况下取业务单
        /// </summary>
        /// <returns></returns>
        private List<CostData> GetOutStockByIV()
        {
            // Each business row's FSrcEntryID is a receivable entry ID: from the link row tC for
            // linked invoices, or FTARGETENTRYID for billing match log rows.
            List<CostDataBusiness> lstCDB = GetBusinessBill();
            List<long> lstSrcEntryID = lstCDB.Select(p => p.FSrcEntryID).Distinct().ToList();
            List<CostData> lstOut = GetOutStock(lstSrcEntryID);
            SetMsgType3(lstCDB, lstOut);
            List<CostData> lstOutUnion = new List<CostData>();
            // Rows are grouped by red invoice FID so that each BillID can find its own rows in one
            // lookup.
            var dctCDB = lstCDB.GroupBy(x => x.FID).ToDictionary(x => x.Key, y => y.ToList<CostDataBusiness>());
            foreach (long id in BillID)
            {
                if (dctCDB.ContainsKey(id))
                {
                    List<CostDataBusiness> lstBus = dctCDB[id];
                    // Keeps the outbound rows whose FEntryID is among this bill's source entry
                    // IDs; the inner list is rebuilt for each outbound row tested.
                    List<CostData> lst = lstOut.Where(p => lstBus.Select(q => q.FSrcEntryID).ToList().Contains(p.FEntryID)).ToList();
                    lstOutUnion.AddRange(GetOutStockUnionOutAndBus(lstBus, lst));
                }
                else
                {
                    // A bill with no business rows has every result still at MsgType 0 changed to
                    // 3; other message types are left unchanged.
                    if (ReturnData.ContainsKey(id))
                    {
                        foreach (KeyValuePair<long, GetCostResult> item in ReturnData[id])
                        {
                            if (item.Value.MsgType == 0)
                            {
                                item.Value.MsgType = 3;
                            }
                        }
                    }
                }
            }
            return lstOutUnion;
        }
        
        /// <summary>
        /// Reads red invoice entries linked to blue invoice entries, then to receivable entries of
        /// an account type of 1, and appends the matched rows from the billing match log.
        /// </summary>
        private List<CostDataBusiness> GetBusinessBill()
        {
            List<CostDataBusiness> lstCDB = new List<CostDataBusiness>();
            // With no entry IDs, both queries are skipped and an empty list is returned.
            if(this.BillEntryID != null && this.BillEntryID.Count > 0)
            {
                StringBuilder sbSql = new StringBuilder();
                // The link quantity is negated, so a link row of 5 becomes -5 on the business row.
                sbSql.AppendFormat("select t4.FSOURCETYPE,t2.FID,t2.FENTRYID ,tC.FBASICUNITQTY*-1.0 as FBASICUNITQTY,t1.FSETTLEORGID ,tC.FSID as FSrcEntryID from T_IV_SALESIC t1 ");
                sbSql.AppendFormat("inner join T_IV_SALESICENTRY t2 on t1.FID=t2.FID ");
                // The entry IDs go in as an integer table parameter; their count is only placed in
                // the cardinality hint.
                sbSql.AppendFormat("inner join (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FENTRYID, ',',1)) b) tryid on t2.FENTRYID=tryid.FID ", this.BillEntryID.Count);
                sbSql.AppendFormat("inner join T_IV_SALESICENTRY_LK t3 on t2.FENTRYID=t3.FENTRYID and t3.FSTABLENAME like 'T_IV_SALESICENTRY%' ");
                sbSql.AppendFormat("inner join T_IV_SALESICENTRY ta on t3.FSBILLID=TA.FID AND T3.FSID=TA.FENTRYID ");
                // FREDBLUE='0' limits the source side of the link to blue invoices.
                sbSql.AppendFormat("INNER JOIN T_IV_SALESIC TB ON TA.FID=TB.FID AND TB.FREDBLUE='0' ");
                sbSql.AppendFormat("INNER JOIN T_IV_SALESICENTRY_LK TC ON TA.FENTRYID=TC.FENTRYID ");
                sbSql.AppendFormat("inner join T_AR_RECEIVABLEENTRY t4 on t4.FID=tC.FSBillID and t4.FEntryID=tC.FSID ");
                sbSql.AppendFormat("inner join T_AR_RECEIVABLE t5 on t4.FID=t5.FID and t5.FSetAccountType='1' ");
                List<SqlParam> listPara = new List<SqlParam>();
                listPara.Add(new SqlParam("@FENTRYID", KDDbType.udt_inttable, this.BillEntryID.ToArray()));
                DynamicObjectCollection dyRows = DBUtils.ExecuteDynamicObject(this.Ctx, sbSql.ToString(), null, null, CommandType.Text, listPara.ToArray());
                if(dyRows != null && dyRows.Count > 0)
                {
                    // Only source entries whose receivable source type is SAL_INITOUTSTOCK are
                    // looked up with GetIniTHEntryIds.
                    List<long> arrInit = dyRows.Where(p => Convert.ToString(p["FSOURCETYPE"]) == "SAL_INITOUTSTOCK").Select(p => Convert.ToInt64(p["FSrcEntryID"])).Distinct().ToList();
                    List<long> inithandEntrys = GetIniTHEntryIds(arrInit);
                    foreach (DynamicObject dr in dyRows)
                    {
                        CostDataBusiness cdb = new CostDataBusiness();
                        cdb.FID = Convert.ToInt64(dr["FID"]);
                        cdb.FEntryID = Convert.ToInt64(dr["FENTRYID"]);
                        cdb.FSrcEntryID = Convert.ToInt64(dr["FSrcEntryID"]);
                        cdb.FBASICUNITQTY = Convert.ToDecimal(dr["FBASICUNITQTY"]);
                        cdb.FSettleOrgID = Convert.ToInt64(dr["fsettleorgId"]);
                        // Only zero-quantity rows get ParentRow0ZF. It is 1 if the source entry
                        // came back from GetIniTHEntryIds, 1 for a SAL_RETURNSTOCK source, and -1
                        // for any other source; non-zero rows keep the default.
                        if(cdb.FBASICUNITQTY == 0)
                        {
                            if (inithandEntrys.Contains(cdb.FSrcEntryID))
                            {
                                cdb.ParentRow0ZF = 1;
                            }
                            else
                            {
                                cdb.ParentRow0ZF = Convert.ToString(dr["FSOURCETYPE"]) == "SAL_RETURNSTOCK" ? 1 : -1;
                            }
                        }
                        lstCDB.Add(cdb);
                    }
                }
            }
            GetBusinessBillByHand(lstCDB);
            return lstCDB;
        }

        /// <summary>
        /// Adds rows for invoice entries that have no invoice link row (t4.fsid is null) and whose
        /// match log source form is IV_SALESIC or IV_SALESOC. FCUROPENQTY is summed per bill, row,
        /// settle org and target entry; unlike the linked query, it is not negated. Every added row
        /// gets ParentRow0ZF -1.
        /// </summary>
        private void GetBusinessBillByHand(List<CostDataBusiness> lstCDB)
        {
            if (this.BillEntryID != null && this.BillEntryID.Count > 0)
            {
                StringBuilder sbSql = new StringBuilder();
                sbSql.AppendFormat("select t1.fsrcbillid as FID,t1.fsrcrowid as FEntryID,t1.FSETTLEORGID,t1.FTARGETENTRYID as FSrcEntryID,sum(t1.FCUROPENQTY) as FBASICUNITQTY ");
                sbSql.AppendFormat("from T_AR_BILLINGMATCHLOGENTRY t1 ");
                sbSql.AppendFormat("inner join (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FENTRYID, ',',1)) b) tryid on t1.fsrcrowid=tryid.FID ", this.BillEntryID.Count);
                sbSql.AppendFormat("left join t_iv_salesicentry_lk t4 on t1.fsrcrowid=t4.fentryid ");
                sbSql.AppendFormat("where t4.fsid is null and t1.FSOURCEFROMID in ('{0}','{1}') ","IV_SALESIC","IV_SALESOC");
                sbSql.AppendFormat("group by t1.fsrcbillid,t1.fsrcrowid,t1.FSETTLEORGID,t1.FTARGETENTRYID ");
                List<SqlParam> listPara = new List<SqlParam>();
                listPara.Add(new SqlParam("@FENTRYID", KDDbType.udt_inttable, this.BillEntryID.ToArray()));
                DynamicObjectCollection dyRows = DBUtils.ExecuteDynamicObject(this.Ctx, sbSql.ToString(), null, null, CommandType.Text, listPara.ToArray());
                if (dyRows != null && dyRows.Count > 0)
                {
                    lstCDB.AddRange(dyRows.Select(p => new CostDataBusiness
                    {
                        FID = Convert.ToInt64(p["FID"]),
                        FEntryID = Convert.ToInt64(p["FENTRYID"]),
                        FSrcEntryID = Convert.ToInt64(p["FSrcEntryID"]),
                        FBASICUNITQTY = Convert.ToDecimal(p["FBASICUNITQTY"]),
                        FSettleOrgID = Convert.ToInt64(p["fsettleorgId"]),
                        ParentRow0ZF = -1
                    }).ToList());
                }
            }
        }
    }
}
