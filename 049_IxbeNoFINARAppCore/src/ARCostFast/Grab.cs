/*
 * Recomputes sales cost for receivable lines and writes it back to the database. The constructor
 * splits the incoming bill lines into two sets: the approved lines to cost, and a per-line result
 * table pre-filled with a status code. GetCost then loads the upstream outbound rows each
 * receivable line was drawn from and asks the inventory costing service for cost per accounting
 * dimension. It writes line totals, per-dimension cost rows and header dates back to the database.
 * Steps share state through properties filled in a fixed order: the constructor, then cost
 * fetching (IsWholeBill, AccountSysByOrg, BillCostCal), then the lookups built at the start of
 * SaveCostData. Callers read the outcome from the returned ReturnData, keyed by bill id and then
 * entry id.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.Core.Object.IV;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.FIN.AR.App.Core.ARCostFast
{
    /// <summary>
    /// 成本倒抓（核算成本）
    /// </summary>
    public class Grab
    {
        /// <summary>
        /// 会计体系ID，一般都传DefaultAcctsys=201
        /// </summary>
        public long DefaultAcctsys { get; set; }

        /// <summary>
        /// Platform context passed to every database call, service lookup and calendar lookup in
        /// this class; the constructor sets it once.
        /// </summary>
        protected Context Ctx { get; set; }

        /// <summary>
        /// Holds the bill ids given to the constructor; it stays empty when the bill info passed in
        /// is null or has no bills.
        /// </summary>
        protected List<long> BillID { get; set; }

        /// <summary>
        /// Distinct entry ids of approved lines only (document status C); these are the lines whose
        /// upstream outbound rows GetOutStock looks up.
        /// </summary>
        protected List<long> BillEntryID { get; set; }
        /// <summary>
        /// 单据信息(单据内码，{单据行内码,单据行内容})
        /// </summary>
        protected Dictionary<long, List<DynamicObject>> BillInfo { get; set; }
        /// <summary>
        /// Settlement organization per bill id, taken from the first line seen for each bill.
        /// GetAcctSystemBySettle reads it to choose accounting dimensions, and GetAcctSystem reads
        /// it to pick one dimension per bill.
        /// </summary>
        protected Dictionary<long, long> SettleOrgID { get; set; }
        /// <summary>
        /// 结算组织核算维度
        /// </summary>
        protected Dictionary<long, List<CalDimension>> AccountSysByOrg { get; set; }
        /// <summary>
        /// 返回的状态信息
        /// </summary>
        protected Dictionary<long, Dictionary<long, GetCostResult>> ReturnData { get; set; }
        /// <summary>
        /// 存储单据行是否整单
        /// </summary>
        protected Dictionary<string, bool> IsWholeBill { get; set; }
        /// <summary>
        /// 存储单据行对应的关账日期
        /// </summary>
        protected Dictionary<long, DateTime> BillCostCal { get; set; }
 
        /// <summary>
        /// Used only to reserve a block of sequence ids for the cost rows before they are bulk
        /// inserted in SaveCostData.
        /// </summary>
        protected IDBService dbService { get; set; }

        /// <summary>
        /// 成本倒抓构造函数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstBillID">应收合并单编号集合（SO链接，当界面多选单据时）</param>
        public Grab(Context ctx,List<long> lstBillID, Dictionary<long, List<DynamicObject>> dctBillInfo)
             : this(ctx, dctBillInfo, 1)
        {
        }

        /// <summary>
        /// Builds the working state from the caller's bill lines keyed by bill id. Every line,
        /// approved or not, gets a result entry. Only lines with document status C stay in BillInfo
        /// and BillEntryID, so unapproved lines are reported back but never costed.
        /// </summary>
        public Grab(Context ctx, Dictionary<long, List<DynamicObject>> dctBillInfo,int intType)
        {
            // Must be set before the service lookup below, which takes the context.
            Ctx = ctx;
            //单据内码
            BillID = new List<long>();
            //合计单行2（含日期）
            BillInfo = dctBillInfo;
            // Result per bill and entry. Each starts with the status from ConvertToGetCostResult,
            // and later steps only replace a status that is still 0, so the first non-zero status
            // set for a line is the one reported.
            ReturnData = new Dictionary<long, Dictionary<long, GetCostResult>>();
            SettleOrgID = new Dictionary<long, long>();
            //应收单（应收合并单、应收单、销售发票）明细内码集合
            BillEntryID = new List<long>();
            // The service is resolved here once and kept for SaveCostData, where it reserves ids.
            dbService = ServiceFactory.GetService<IDBService>(Ctx);
            IsWholeBill = new Dictionary<string, bool>();
            // With null or empty input, BillInfo keeps the passed value and BillID and BillEntryID
            // stay empty. GetCost then finds no outbound rows and returns the empty result without
            // touching the database.
            if (dctBillInfo != null && dctBillInfo.Count > 0)
            {
                // Bill ids come from the dictionary keys, so each bill appears once.
                BillID = dctBillInfo.Keys.ToList();
                Dictionary<long, List<DynamicObject>> dctTmp = new Dictionary<long, List<DynamicObject>>();
                List<DynamicObject> doTmp = new List<DynamicObject>();
                foreach (KeyValuePair<long, List<DynamicObject>> kvp in dctBillInfo)
                {
                    // Only approved lines are kept for costing. For a bill whose lines are all
                    // unapproved, the filtered list is empty, but the bill key still stays in
                    // BillInfo with that empty list.
                    doTmp = kvp.Value.Where(p => Convert.ToString(p["fdocumentstatus"]) == "C").ToList();
                    dctTmp[kvp.Key] = doTmp;
                    // The same entry id can be added from more than one bill here; the list is
                    // deduplicated after the loop.
                    BillEntryID.AddRange(doTmp.Select(p => Convert.ToInt64(p["FENTRYID"])).Distinct().ToList());
                    // This inner loop walks all lines, including unapproved ones, so ReturnData
                    // has an entry for every line passed in, not only the costed ones.
                    foreach (DynamicObject doData in kvp.Value)
                    {
                        // The entry id is the inner key of ReturnData and the key later steps use
                        // to find a line's result.
                        long lngEntryId = Convert.ToInt64(doData["FENTRYID"]);
                        if (ReturnData.ContainsKey(kvp.Key))
                        {
                            // If an entry id repeats within one bill, the later line's result
                            // replaces the earlier one.
                            ReturnData[kvp.Key][lngEntryId]= ConvertToGetCostResult(doData);
                        }
                        else
                        {
                            // The first line of a bill creates its inner dictionary; the branch
                            // above handles every later line of the same bill.
                            Dictionary<long, GetCostResult> dctEntryResult = new Dictionary<long, GetCostResult>();
                            dctEntryResult[lngEntryId] = ConvertToGetCostResult(doData);
                            ReturnData[kvp.Key] = dctEntryResult;
                        }
                        // Only the first line of each bill sets the settlement org; later lines of
                        // the same bill with a different value do not change it.
                        if (!SettleOrgID.ContainsKey(kvp.Key))
                        {
                            SettleOrgID[kvp.Key] = Convert.ToInt64(doData["FSettleOrgID"]);
                        }
                    }
                }
                // From here on BillInfo holds approved lines only; the caller's dictionary itself
                // is not changed.
                BillInfo = dctTmp;
            }
            // Distinct keeps the first occurrence of each id and drops later repeats, including
            // ids collected from different bills.
            BillEntryID = BillEntryID.Distinct().ToList();
        }

        /// <summary>
        /// Chooses the initial status code for one line by testing rules in order, and the first
        /// rule that matches wins. A result of 0 means the line is eligible for costing. Example:
        /// an approved line with business type FY gets 6 even when its write-off flags would also
        /// match the next rule.
        /// </summary>
        protected GetCostResult ConvertToGetCostResult(DynamicObject doData)
        {
            int intMsgType = 0;
            // An unapproved line gets 2 before any other test, so it never receives a later
            // status, since every later step only replaces 0.
            if (Convert.ToString(doData["fdocumentstatus"]) != "C")
            {
                intMsgType = 2;         //业务流程追溯中
            }
            else if(Convert.ToString(doData["fbusinesstype"]) == "FY")
            {
                intMsgType = 6;         //费用
            }
            else if (Convert.ToString(doData["FIsWriteOff"]) == "1" && "2,3".Contains(Convert.ToString(doData["FMatchMethodID"])))
            {
                // Reached only when the write-off flag is 1 and the match method text is found
                // inside the literal "2,3", such as "2" or "3".
                intMsgType = 7;         //退款单，CRM预收回写退款单
            }
            else if (Convert.ToString(doData["FSETACCOUNTTYPE"]) == "1"
                && Convert.ToString(doData["FBYVERIFY"]) == "1")
            {
                // Settlement type 1 with verify flag 1 gives 4. This test comes before the two
                // rules below, so such lines never fall through to 3.
                intMsgType = 4;          //应收单按发票结算
            }
            else if ("1,2".Contains(Convert.ToString(doData["FSETACCOUNTTYPE"]))
                && Convert.ToString(doData["fsourcetype"]).Trim().Length <= 0)
            {
                // Settlement type 1 or 2 with a blank source type gives 3. Type 1 lines with
                // verify flag 1 were already taken above, so only the remaining type 1 or type 2
                // lines land here.
                intMsgType = 3;          //非期初错误单据
            }
            else if (Convert.ToString(doData["FSETACCOUNTTYPE"]) == "3"
                && Convert.ToString(doData["fsourcetype"]).Trim().Length <= 0
                && !"BC".Contains(Convert.ToString(doData["fopenstatus"])))
            {
                // Settlement type 3 also needs a blank source type, and lines whose open status is
                // B or C are excluded from this rule.
                intMsgType = 3;          //非期初错误单据
            }
            // Bill number, entry id and sequence come straight from the line; the status code is
            // the only value computed here.
            return new GetCostResult(
                    Convert.ToString(doData["fbillno"]),
                    Convert.ToInt64(doData["FENTRYID"]),
                    Convert.ToInt64(doData["FSEQ"]),
                    false,
                    string.Empty,
                    intMsgType);
        }

        #region 结算成本核心比算法

        /// <summary>
        /// 标题:设置单据行 非正常反馈信息
        /// 日期:2016-3-16
        /// </summary>
        /// <param name="lstBusBill"></param>
        /// <param name="lstOutBill"></param>
        public virtual void SetMsgType3(List<CostDataBusiness> lstBusBill, List<CostData> lstOutBill)
        {
            // Marks with status 3 each line whose business rows cannot be matched to an outbound
            // row, and leaves every non-zero status alone. Outbound rows are indexed by FEntryID
            // and business rows by bill id. A business row counts as matched when some outbound
            // row's FEntryID equals its FSrcEntryID.
            Dictionary<long, List<CostData>> dctOutBill = lstOutBill.GroupBy(x => x.FEntryID).ToDictionary(x => x.Key, y => y.ToList());
            Dictionary<long, List<CostDataBusiness>> dctBusBill = lstBusBill.GroupBy(x => x.FID).ToDictionary(x => x.Key, y => y.ToList());
            Dictionary<long, List<CostDataBusiness>> dctFidENtry;
            //全部倒抓不到，单据行对应的消息类型设置为3
            foreach (KeyValuePair<long, List<DynamicObject>> kvp in BillInfo)
            {
                if (dctBusBill.ContainsKey(kvp.Key))
                {
                    foreach (DynamicObject doData in kvp.Value)
                    {
                        long lngEntryId = Convert.ToInt64(doData["FENTRYID"]);
                        // The business rows of the bill are regrouped by line on each pass. The
                        // grouping depends only on the bill, so every line of the same bill sees
                        // the same dictionary.
                        dctFidENtry = dctBusBill[kvp.Key].GroupBy(x => x.FEntryID).ToDictionary(x => x.Key, y => y.ToList());
                        if (dctFidENtry.ContainsKey(lngEntryId))
                        {
                            foreach (CostDataBusiness costData in dctFidENtry[lngEntryId])
                            {
                                // One unmatched business row is enough to mark the line, even when
                                // other business rows for the same line did match.
                                if (!dctOutBill.ContainsKey(costData.FSrcEntryID) 
                                    && ReturnData.ContainsKey(kvp.Key)
                                    && ReturnData[kvp.Key].ContainsKey(lngEntryId)
                                    && ReturnData[kvp.Key][lngEntryId].MsgType == 0)
                                {
                                    ReturnData[kvp.Key][lngEntryId].MsgType = 3;
                                }
                            }
                        }
                        else
                        {
                            // A line with no business row at all is also marked 3, as long as its
                            // status is still 0.
                            if (ReturnData.ContainsKey(kvp.Key)
                                    && ReturnData[kvp.Key].ContainsKey(lngEntryId)
                                    && ReturnData[kvp.Key][lngEntryId].MsgType == 0)
                            {
                                ReturnData[kvp.Key][lngEntryId].MsgType = 3;
                            }
                        }
                    }
                }
                else
                {
                    //全部倒抓不到，单据行对应的消息类型设置为3
                    if (ReturnData.ContainsKey(kvp.Key))
                    {
                        // The bill has no business rows, so every line of the bill whose status is
                        // still 0 gets 3.
                        foreach (KeyValuePair<long, GetCostResult> costData in ReturnData[kvp.Key])
                        {
                            if (costData.Value.MsgType == 0)
                            {
                                costData.Value.MsgType = 3;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 重新倒抓成本
        /// </summary>
        /// <returns></returns>
        public virtual Dictionary<long, Dictionary<long, GetCostResult>> GetCost()
        {
            // Runs the whole pipeline. The order must stay as written: GetCostDataFromHS fills
            // AccountSysByOrg and BillCostCal, and SaveCostData reads those together with
            // IsWholeBill. This early exit fires only for a non-null empty BillInfo. A null
            // BillInfo goes on and stops at the outbound check below, because BillEntryID is empty
            // then.
            if (BillInfo != null && BillInfo.Count <= 0)
            {
                return ReturnData;
            }
            //属于销售出库产生的应收单
            List<CostData> lstOutBill = GetOutStock(BillEntryID);
            // No upstream rows were reached, so statuses stay as set by the constructor and
            // GetOutStock and nothing is written to the database.
            if (lstOutBill == null || !lstOutBill.Any())
            {
                return ReturnData;
            }
            // Builds IsWholeBill from the reached rows; it must run before SaveCostData, whose
            // amount rules branch on it.
            GetIsWholeBill(lstOutBill);
            //得到需要的核算成本数据
            List<IVCostParamsObject> HSCostResult = GetCostDataFromHS(lstOutBill);
            //保存单据行
            SaveCostData(HSCostResult, lstOutBill, 1);
            // ReturnData is the same dictionary the constructor built; every earlier step updated
            // its entries in place.
            return ReturnData;
        }

        /// <summary>
        /// 存储单据行是否整单
        /// </summary>
        /// <param name="lstCData"></param>
        protected void GetIsWholeBill(List<CostData> lstCData)
        {
            // Builds a FID&FEntryID key for each outbound row and keeps false if any row with that
            // key says false. Example: flags true, false, true for one key give false, because
            // only a false flag can replace a stored true.
            Dictionary<string, bool> dctRes = new Dictionary<string, bool>();
            string strKey;
            foreach (CostData cData in lstCData)
            {
                strKey = string.Format("{0}&{1}", cData.FID, cData.FEntryID);
                if (!dctRes.ContainsKey(strKey))
                {
                    dctRes[strKey] = cData.FIsWholeBill;
                }
                else if (!cData.FIsWholeBill && dctRes[strKey])
                {
                    dctRes[strKey] = cData.FIsWholeBill;
                }
            }
            // Replaces the whole dictionary. Readers treat a missing key as false, so lines
            // without outbound rows take the prorated path.
            IsWholeBill = dctRes;
        }


        /// <summary>
        /// 抓取到成本的出库单行集合（包含差量）
        /// </summary>
        /// <param name="lstBusBill"></param>
        /// <param name="lstOutBill"></param>
        /// <returns></returns>
        protected virtual List<CostData> GetOutStockUnionOutAndBus(List<CostDataBusiness> lstBusBill, List<CostData> lstOutBill)
        {
            // For each source entry referenced by the business rows, either reuses the outbound
            // rows (when counts and absolute quantities agree) or rebuilds rows from the business
            // side with outbound details copied in. Returns an empty list when either input list
            // is empty.
            List<CostData> returnData = new List<CostData>();
            if (lstBusBill.Count > 0 && lstOutBill.Count > 0)
            {
                // Only the first business row per source entry and the first outbound row per
                // entry id are kept for lookups. Further rows are reached only through the
                // filtered lists used below.
                Dictionary<long, CostDataBusiness> dctBusBill = lstBusBill.GroupBy(x => x.FSrcEntryID).ToDictionary(x => x.Key, y => y.FirstOrDefault());
                Dictionary<long, CostData> dctOutBill = lstOutBill.GroupBy(x => x.FEntryID).ToDictionary(x => x.Key, y => y.FirstOrDefault());
                List<long> lstSrcEntry = lstBusBill.Select(p => p.FSrcEntryID).Distinct().ToList();
                foreach (long lngStryID in lstSrcEntry)
                {
                    // Matching totals mean the outbound rows can be reused one for one and marked
                    // whole bill. Otherwise each business row becomes its own row with
                    // FIsWholeBill false.
                    if (IsSumQtyEqualForEntry(lstBusBill, lstOutBill, lngStryID))
                    {
                        // In this branch p.FEntryID equals lngStryID, which came from the business
                        // rows, so every dictionary lookup finds its key. The quantity is negated
                        // when its sign differs from the first business row: outbound 5 against
                        // business -5 gives -5.
                        returnData.AddRange(lstOutBill.Where(p => p.FEntryID == lngStryID).Select(p => new CostData
                        {
                            FID = dctBusBill.ContainsKey(p.FEntryID) ? dctBusBill[p.FEntryID].FID : 0,
                            FEntryID = dctBusBill.ContainsKey(p.FEntryID) ? dctBusBill[p.FEntryID].FEntryID : 0,
                            FSID = p.FSID,
                            FFormID = p.FFormID,
                            FOutBillId = p.FOutBillId,
                            FOutBillNo = p.FOutBillNo,
                            FSSEQ = p.FSSEQ,
                            FIsRevit = p.FIsRevit,
                            FBASICUNITQTY = (p.FBASICUNITQTY > 0 && dctBusBill[p.FEntryID].FBASICUNITQTY < 0) || (p.FBASICUNITQTY < 0 && dctBusBill[p.FEntryID].FBASICUNITQTY > 0) ? p.FBASICUNITQTY * -1 : p.FBASICUNITQTY,
                            SettleOrg = dctBusBill.ContainsKey(p.FEntryID) ? dctBusBill[p.FEntryID].FSettleOrgID : 0,
                            FSTABLENAME = p.FSTABLENAME,
                            FSrcBillDate = p.FSrcBillDate,
                            FOutBASICUNITQTY = p.FOutBASICUNITQTY,
                            FIsWholeBill = true,
                            ParentRow0ZF = dctBusBill.ContainsKey(p.FEntryID) ? dctBusBill[p.FEntryID].ParentRow0ZF : p.ParentRow0ZF
                        }).ToList());
                    }
                    else
                    {
                        // A row built here counts as reached only when an outbound row exists for
                        // its source entry and that row's FSID is not 0. All other rows drop out
                        // in the final filter.
                        returnData.AddRange(lstBusBill.Where(p => p.FSrcEntryID == lngStryID).Select(p => new CostData
                        {
                            FID = p.FID,
                            FEntryID = p.FEntryID,
                            FSID = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FSID : 0,
                            FFormID = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FFormID : string.Empty,
                            FOutBillId = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FOutBillId : 0,
                            FOutBillNo = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FOutBillNo : string.Empty,
                            FSSEQ = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FSSEQ : 0,
                            FIsRevit = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FSID != 0 : false,
                            FBASICUNITQTY = p.FBASICUNITQTY,
                            SettleOrg = p.FSettleOrgID,
                            FSTABLENAME = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FSTABLENAME : string.Empty,
                            FSrcBillDate = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FSrcBillDate : new DateTime(1900, 1, 1),
                            FOutBASICUNITQTY = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FOutBASICUNITQTY : 0m,
                            FIsWholeBill = false,
                            ParentRow0ZF = p.ParentRow0ZF
                        }).ToList());
                    }
                }
            }
            // Rows from the first branch keep the outbound row's own FIsRevit, so unreached
            // outbound rows are dropped here as well.
            return returnData.Where(p => p.FIsRevit).ToList();
        }

        /// <summary>
        /// 判断应收单行（同组织内）抓取的期初出库总数量与出库单行一致（正负）
        /// </summary>
        protected bool IsSumQtyEqualForEntry(List<CostDataBusiness> lstBusBill, List<CostData> lstOutBill,long lngEntryID)
        {
            // Compares the business rows drawn from one outbound entry with that entry's outbound
            // rows. The row counts must match, and the absolute sums of business FBASICUNITQTY and
            // outbound FOutBASICUNITQTY must be equal. Example: business 3 and 2 against outbound
            // 4 and 1 gives 2 rows each and 5 each, so true. Business -5 against outbound 5 is
            // also true, because signs are ignored.
            bool blnRes = true;
            List<CostDataBusiness> lstBus = lstBusBill.Where(p => p.FSrcEntryID == lngEntryID).ToList();
            List<CostData> lstOut = lstOutBill.Where(p => p.FEntryID == lngEntryID).ToList();
            if (lstBus.Count != lstOut.Count)
            {
                blnRes = false;
            }
            else
            {
                decimal deciBus = lstBus.Sum(p => p.FBASICUNITQTY);
                decimal deciOut = lstOut.Sum(p => p.FOutBASICUNITQTY);
                if (Math.Abs(deciBus) != Math.Abs(deciOut))
                {
                    blnRes = false;
                }
            }
            return blnRes;
        }

        /// <summary>
        /// 调用核算成本接口
        /// </summary>
        /// <param name="lstOutBill"></param>
        protected List<IVCostParamsObject> GetCostDataFromHS(List<CostData> lstOutBill)
        {
            // Loaded on first use and kept for the life of the object, so the first call fixes the
            // dimensions for every settlement org in SettleOrgID.
            if (AccountSysByOrg == null)
            {
                AccountSysByOrg = GetAcctSystemBySettle();
            }
            List<IVCostParamsObject> lstHsParamsObj = new List<IVCostParamsObject>();
            List<CalDimension> lstCal;
            IVCostParamsObject tmpHsParamsObj;
            // Builds one request per outbound row and per accounting dimension of that row's
            // settlement org. Example: 2 rows whose org has 3 dimensions give 6 requests. A row
            // whose org has no dimensions, or whose outbound bill number is blank, gives none.
            foreach (CostData data in lstOutBill)
            {
                if (AccountSysByOrg.ContainsKey(data.SettleOrg))
                {
                    lstCal = AccountSysByOrg[data.SettleOrg];
                    foreach (CalDimension c in lstCal)
                    {
                        // The blank-number test sits inside the dimension loop, so a row without
                        // an outbound bill number is skipped for every dimension.
                        if (data.FOutBillNo.Trim().Length > 0)
                        {
                            tmpHsParamsObj = new IVCostParamsObject();
                            tmpHsParamsObj.AcctSys = c.AcctSystemId;
                            tmpHsParamsObj.AcctOrg = c.AcctOrgId;
                            tmpHsParamsObj.AcctPolicy = c.AcctPolicyId;
                            tmpHsParamsObj.EntryId = data.FEntryID;
                            // SrcEntryId carries the outbound line id (FSID). GetCostCalDate and
                            // GetOutBUnitQty rely on this to match results back to outbound rows.
                            tmpHsParamsObj.SrcEntryId = data.FSID;
                            tmpHsParamsObj.SrcSeq = data.FSSEQ;
                            // The quantity sent is the row's possibly sign-adjusted FBASICUNITQTY,
                            // not the outbound quantity; the save step divides by the outbound
                            // quantity to prorate.
                            tmpHsParamsObj.BasicUnitQty = data.FBASICUNITQTY;
                            tmpHsParamsObj.SrcBillFormId = data.FFormID;
                            tmpHsParamsObj.SrcId = data.FOutBillId;
                            tmpHsParamsObj.SrcBillNo = data.FOutBillNo;
                            lstHsParamsObj.Add(tmpHsParamsObj);
                        }
                    }
                }
            }
            List<IVCostParamsObject> lstCostResult = new List<IVCostParamsObject>();
            if (lstHsParamsObj.Count > 0)
            {
                // The costing service is called only when there is at least one request; otherwise
                // the result list stays empty.
                lstCostResult = new IVCommonService().GetCostData(Ctx, lstHsParamsObj);
            }
            // Drops results whose cost amount, cost quantity and cost price are all 0, so such
            // lines are treated as not grabbed later.
            List<IVCostParamsObject> HSCostResult = lstCostResult.Where(p => p.CostAmount != 0
                    || p.CostBaseUnitQty != 0 || p.CostPrice != 0)
                    .ToList();
            // Side effect: rebuilds BillCostCal from these filtered results, which SaveCostData
            // later writes into the header rows.
            GetCostCalDate(lstOutBill, HSCostResult);
            return HSCostResult;
        }

        /// <summary>
        /// 得到成本计算截止日期
        /// </summary>
        /// <param name="lstOutBill"></param>
        /// <param name="results"></param>
        private void GetCostCalDate(List<CostData> lstOutBill, List<IVCostParamsObject> results)
        {
            // Finds, for each bill, the latest cost closing date among the periods its outbound
            // rows fall in. BillCostCal is rebuilt on each call. Bills with no match get no entry,
            // and their header closing date is written as null.
            BillCostCal = new Dictionary<long, DateTime>();
            if (lstOutBill != null && lstOutBill.Count > 0)
            {
                // Results are grouped under bill number & outbound line & accounting system, the
                // same format the lookup key uses below. Both sides rely on default ToString of
                // the values.
                Dictionary<string, List<IVCostParamsObject>> dctInfo = results.GroupBy(x => string.Format("{0}&{1}&{2}", x.SrcBillNo, x.SrcEntryId, x.AcctSys))
                    .ToDictionary(x => x.Key, y => y.ToList());
                // One calendar serves all rows. It is taken from the first row with a settlement
                // org above 0; when no row has one, 0 is passed.
                long lngDefAcctId = CommonFunction.GetDefaultAccountCalendarIdByOrg(Ctx, lstOutBill.Where(p => p.SettleOrg > 0).Select(p => p.SettleOrg).FirstOrDefault());
                Dictionary<string, DateTime> dctHs = GetCostCalInfo();
                Dictionary<string, Tuple<long, long>> dctYearPeriod = new Dictionary<string, Tuple<long, long>>();
                string strKey;
                Tuple<long, long> tupYP;
                List<IVCostParamsObject> innerList;
                foreach (CostData data in lstOutBill)
                {
                    // Initial sales outbound rows take no part in the closing date.
                    if (data.FFormID != "SAL_INITOUTSTOCK")
                    {
                        // The key uses DefaultAcctsys, so only results under the default
                        // accounting system can set the closing date.
                        strKey = string.Format("{0}&{1}&{2}", data.FOutBillNo, data.FSID, DefaultAcctsys);
                        if (dctInfo.ContainsKey(strKey))
                        {
                            // Converts the outbound bill date to the calendar's year and period,
                            // using the cache shared across rows.
                            tupYP = GetYearPeriod(dctYearPeriod, lngDefAcctId, data.FSrcBillDate.ToShortDateString());
                            innerList = dctInfo[strKey];
                            foreach (IVCostParamsObject ivp in innerList)
                            {
                                // strKey is reused here for the closing-date lookup. The order
                                // policy, org, system, year, period must match the key built in
                                // GetCostCalInfo.
                                strKey = string.Format("{0}&{1}&{2}&{3}&{4}", ivp.AcctPolicy, ivp.AcctOrg, ivp.AcctSys, tupYP.Item1, tupYP.Item2);
                                if (dctHs.ContainsKey(strKey))
                                {
                                    // When several results apply to one bill, the latest closing
                                    // date is kept: a date d1 and a later date d2 give d2.
                                    if (BillCostCal.ContainsKey(data.FID))
                                    {
                                        if (BillCostCal[data.FID] < dctHs[strKey])
                                        {
                                            BillCostCal[data.FID] = dctHs[strKey];
                                        }
                                    }
                                    else
                                    {
                                        BillCostCal[data.FID] = dctHs[strKey];
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Caches calendar year and period per short date string, so each distinct day costs one
        /// lookup. The string is made and parsed with the current culture, and any time of day is
        /// discarded. On a cache miss, year and period start at 0 and hold whatever the calendar
        /// call writes back.
        /// </summary>
        private Tuple<long, long> GetYearPeriod(Dictionary<string, Tuple<long, long>> dctYearPeriod, long calendarId,string dtShortDate)
        {
            if (dctYearPeriod.ContainsKey(dtShortDate))
            {
                return dctYearPeriod[dtShortDate];
            }
            long lngYear = 0;
            long lngPeriod = 0;
            CommonFunction.GetYearPeriodOfDateByAcctCalendar(Ctx, calendarId, Convert.ToDateTime(dtShortDate), ref lngYear, ref lngPeriod);
            dctYearPeriod[dtShortDate] = Tuple.Create(lngYear, lngPeriod);
            return dctYearPeriod[dtShortDate];
        }

        /// <summary>
        /// Reads the latest closing date for every accounting system, finance org, policy, year and
        /// period that has one. The exists clause keeps only rows whose system is flagged default
        /// and whose policy is that system's default policy for the org.
        /// </summary>
        private Dictionary<string, DateTime> GetCostCalInfo()
        {
            Dictionary<string, DateTime> dctData = new Dictionary<string, DateTime>();
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(@"SELECT T1.FACCTSYSTEMID,T1.FFINORGID,T1.FACCTPOLICYID,T0.FYEAR,T0.FPERIOD,max(T0.FACCTGENDDATE) as FACCTGENDDATE "
                    + "FROM T_HS_OUTACCTG T0 "
                    + "INNER JOIN T_HS_CALDIMENSIONS T1 ON T0.FDIMENSIONID = T1.FDIMENSIONID "
                    + "where t0.FACCTGENDDATE is not null ");
            sb.AppendLine(" and exists (select 1 from T_ORG_ACCTSYSENTRY a1 inner join T_ORG_ACCOUNTSYSTEM a2 on a1.FACCTSYSTEMID=a2.FACCTSYSTEMID where a2.FISDEFAULT='1' and a1.FACCTSYSTEMID=T1.FACCTSYSTEMID and a1.FMAINORGID=T1.FFINORGID and a1.FDEFACCTPOLICY=T1.FACCTPOLICYID) ");
            sb.AppendFormat("group by T1.FACCTSYSTEMID,T1.FFINORGID,T1.FACCTPOLICYID,T0.FYEAR,T0.FPERIOD ");
            DynamicObjectCollection dyc = DBUtils.ExecuteDynamicObject(Ctx, sb.ToString());
            // No rows leaves the dictionary empty, so GetCostCalDate finds no closing dates.
            if (dyc != null && dyc.Count > 0)
            {
                // The SQL already groups by these five columns, so each key normally holds one
                // row; Max keeps the latest if several rows format to the same key.
                dctData = dyc.GroupBy(x => string.Format("{0}&{1}&{2}&{3}&{4}", x["FACCTPOLICYID"],
                    x["FFINORGID"], x["FACCTSYSTEMID"],x["FYEAR"],x["FPERIOD"])).ToDictionary(x => x.Key, y => y.Select(x => Convert.ToDateTime(x["FACCTGENDDATE"])).ToList().Max());
            }
            return dctData;
        }

        /// <summary>
        /// 获取核算维度
        /// </summary>
        /// <param name="lngBillID"></param>
        /// <returns></returns>
        protected CalDimension GetAcctSystem(long lngBillID)
        {
            // Returns the dimension of the bill's settlement org whose accounting system equals
            // DefaultAcctsys, or null when there is none. A bill missing from SettleOrgID is
            // looked up under org 0.
            CalDimension calDimension;
            long lngSOID = 0;
            List<CalDimension> lstCal;
            if (AccountSysByOrg == null)
            {
                AccountSysByOrg = GetAcctSystemBySettle();
            }
            calDimension = null;
            if (SettleOrgID.ContainsKey(lngBillID))
            {
                lngSOID = SettleOrgID[lngBillID];
            }
            if (AccountSysByOrg.ContainsKey(lngSOID))
            {
                lstCal = AccountSysByOrg[lngSOID];
                // Only the first matching dimension is used, so with several policies under the
                // default system, list order decides which one sets the line total.
                calDimension = lstCal.Where(o => DefaultAcctsys == o.AcctSystemId).FirstOrDefault();
            }
            return calDimension;
        }

        /// <summary>
        /// 获取各结算组织对应的核算维度
        /// </summary>
        /// <returns></returns>
        private Dictionary<long, List<CalDimension>> GetAcctSystemBySettle()
        {
            // Builds the dimension list once per distinct settlement org. The allowed accounting
            // systems come from the org's IV system parameters. When the parameter object is
            // missing, lacks an ACCTSYS property or has an empty collection, the list falls back
            // to DefaultAcctsys alone.
            Dictionary<long, List<CalDimension>> dctAcctSysBySO = new Dictionary<long, List<CalDimension>>();
            ISystemParameterService systemParameterService = ServiceFactory.GetSystemParameterService(Ctx);
            List<long> acctsysList;
            DynamicObject systemFormSO_ID;
            foreach (KeyValuePair<long, long> kv in SettleOrgID)
            {
                if (!dctAcctSysBySO.ContainsKey(kv.Value))
                {
                    // Parameters are loaded per org, and only for orgs not yet in the dictionary,
                    // so bills sharing an org share one load.
                    systemFormSO_ID = systemParameterService.Load(Ctx, kv.Value, 0, "IV_SystemParameter", 0, true);
                    if (systemFormSO_ID == null)
                    {
                        acctsysList = new List<long>() { DefaultAcctsys };
                    }
                    else if (!systemFormSO_ID.DynamicObjectType.Properties.Contains("ACCTSYS"))
                    {
                        acctsysList = new List<long>() { DefaultAcctsys };
                    }
                    else if ((((systemFormSO_ID["ACCTSYS"]) as DynamicObjectCollection).Count) > 0)
                    {
                        acctsysList = (systemFormSO_ID["ACCTSYS"] as DynamicObjectCollection).Select(o => Convert.ToInt64(o["ACCTSYS_ID"])).ToList();
                    }
                    else
                    {
                        acctsysList = new List<long>() { DefaultAcctsys };
                    }
                    // Keeps only the org's dimensions whose accounting system is in the allowed
                    // list. An org with none ends with an empty list, so its rows get no cost
                    // request.
                    dctAcctSysBySO[kv.Value] = GetAcctSysOrgListBySubOrgId(kv.Value).Where(cd1 => acctsysList.Contains(cd1.AcctSystemId)).ToList();
                }
            }
            return dctAcctSysBySO;
        }

        #region 注释:获取会计体系和会计主体列表
        /// <summary>
        /// 获取会计体系和会计主体列表
        /// </summary>
        /// <returns>会计体系和会计主体列表</returns>
        private List<CalDimension> GetAcctSysOrgListBySubOrgId(long subOrgId)
        {
            // Two steps: query the accounting system rows for the org, then expand each row into
            // one or more dimensions.
            DynamicObjectCollection acctSysOrgs = GetAcctSysOrgDatasBySubOrgId(subOrgId);
            return GetAcctSysOrgListBySubOrgId(acctSysOrgs);
        }
        #endregion

        #region 注释:查询数据系统内置数据
        /// <summary>
        /// 查询数据系统内置数据
        /// </summary>
        /// <param name="subOrgId">业务组织内码</param>
        /// <returns>会计体系内置数据信息</returns>
        private DynamicObjectCollection GetAcctSysOrgDatasBySubOrgId(long subOrgId)
        {
            StringBuilder strSQL = new StringBuilder();
            // Returns one row per accounting system entry that lists the org as a sub-org. Rows
            // are limited to forbid status A, document status C and account type 1. The org id is
            // passed as a parameter.
            strSQL.AppendFormat(@" SELECT T3.FAcctSystemID,T1.FMainOrgID,T1.FDEFACCTPOLICY as FACCTPOLICYID,T1.FACCTPOLICYLST,T3.FIsDefault FROM {0} T1 INNER JOIN {1} T2 
                                    ON T2.FEntryID=T1.FEntryID INNER JOIN {2} T3 
                                    ON T3.FAcctSystemID=T1.FAcctSystemID 
                                    WHERE T3.FForbidStatus='A' AND T1.FACOUNTTYPE=1 AND T2.FSubOrgID=@FSubOrgID 
                                    and T3.FDocumentStatus='C'", "T_ORG_ACCTSYSENTRY", "T_ORG_ACCTSYSDETAIL", "T_ORG_ACCOUNTSYSTEM");
            DynamicObjectCollection subOrgIdRelateAcctOrgData = DBUtils.ExecuteDynamicObject(
                                                                               Ctx,
                                                                               strSQL.ToString(),
                                                                                null, null, CommandType.Text,
                                                                               new SqlParam("@FSubOrgID", KDDbType.Int64, subOrgId)
                                                                            );
            return subOrgIdRelateAcctOrgData;
        }
        #endregion

        #region 注释:根据查询出的会计体系和会计组织列表
        /// <summary>
        /// 根据查询出的会计体系和会计组织列表
        /// </summary>
        /// <param name="subOrgIdRelateAcctOrgData">查询出的会计体系和会计组织列表</param>
        /// <returns>与组织相关会计主体和会计组织列表信息</returns>
        private List<CalDimension> GetAcctSysOrgListBySubOrgId(DynamicObjectCollection subOrgIdRelateAcctOrgData)
        {
            // Each row yields its default policy dimension, plus one for each other policy in
            // FACCTPOLICYLST that already has an HS calc dimension for the same system and main
            // org. Example: list "11,12" with default 11 and an HS entry for policy 12 adds a
            // second dimension for 12. A list without a comma adds nothing beyond the default.
            List<CalDimension> acctSysOrgCol = new List<CalDimension>();
            if (subOrgIdRelateAcctOrgData == null || subOrgIdRelateAcctOrgData.Count == 0)
            {
                return acctSysOrgCol;
            }
            foreach (DynamicObject acctSysOrgInfo in subOrgIdRelateAcctOrgData)
            {
                acctSysOrgCol.Add(ConvertToCalDim(acctSysOrgInfo, Convert.ToInt64(acctSysOrgInfo["FACCTPOLICYID"])));
                string strAcctPolicyLst = Convert.ToString(acctSysOrgInfo["FACCTPOLICYLST"]).Trim();
                if (strAcctPolicyLst.Contains(","))
                {
                    string[] acctPolicyIds = strAcctPolicyLst.Split(',');
                    if (acctPolicyIds != null && acctPolicyIds.Length > 0)
                    {
                        // Queried once per row that has a multi-policy list, keyed by that row's
                        // main org.
                        Dictionary<string, List<DynamicObject>> dicHsStartDimInfo = GetHsStartDimInfo(Convert.ToInt64(acctSysOrgInfo["FMainOrgID"]));
                        foreach (string acctPolicyId in acctPolicyIds)
                        {
                            // Skips the default policy, which was already added above, and any
                            // policy without a calc dimension under this system.
                            if (acctPolicyId != Convert.ToString(acctSysOrgInfo["FACCTPOLICYID"])
                                && dicHsStartDimInfo.ContainsKey(string.Format("{0}&{1}", acctSysOrgInfo["FAcctSystemID"], acctPolicyId)))
                            {
                                acctSysOrgCol.Add(ConvertToCalDim(acctSysOrgInfo, Convert.ToInt64(acctPolicyId)));
                            }
                        }
                    }
                }
            }
            return acctSysOrgCol;
        }

        private CalDimension ConvertToCalDim(DynamicObject doData, long policyId)
        {
            // The policy id comes from the argument, so one query row can produce several
            // dimensions that differ only in policy.
            return new CalDimension()
            {
                AcctSystemId = Convert.ToInt64(doData["FAcctSystemID"]),
                AcctOrgId = Convert.ToInt64(doData["FMainOrgID"]),
                AcctPolicyId =  policyId
            };
        }

        /// <summary>
        /// 获取结算成本服务相关信息
        /// </summary>
        /// <param name="subOrgId">组织内码</param>
        /// <returns>key:会计体系+会计政策,value:会计体系内置数据</returns>
        private Dictionary<string, List<DynamicObject>> GetHsStartDimInfo(long subOrgId)
        {
            // Keys are system&policy as stored for the finance org, and the caller only tests
            // whether a key exists. The org id is a long formatted into the SQL text.
            Dictionary<string, List<DynamicObject>> hsStartDimDic = new Dictionary<string, List<DynamicObject>>();
            DynamicObjectCollection acctSysOrgInfos = DBUtils.ExecuteDynamicObject(
                                                                         Ctx,
                                                                         string.Format("select FACCTSYSTEMID,FACCTPOLICYID from T_HS_CALDIMENSIONS where FFINORGID={0} ", subOrgId));
            if (acctSysOrgInfos != null && acctSysOrgInfos.Count > 0)
            {
                hsStartDimDic = acctSysOrgInfos.GroupBy(x => string.Format("{0}&{1}", x["FACCTSYSTEMID"], x["FACCTPOLICYID"]))
                    .ToDictionary(x => x.Key, y => y.ToList());
            }
            return hsStartDimDic;
        }
        #endregion

        /// <summary>
        /// 获取单据行抓取的出库单行信息
        /// </summary>
        /// <param name="lstEntry">出库单行ID</param>
        /// <returns></returns>
        protected List<CostData> GetOutStock(List<long> lstEntry)
        {
            // Loads the link rows of the given receivable entries and lets each upstream form type
            // run its own grab over its rows. Rows not reached get status 3, and every matched row
            // gets its outbound bill number. Only rows marked FIsRevit are returned. Each of the
            // six calls receives the full list but acts only on rows whose form id starts with its
            // prefix.
            List<CostData> lstCostData = GetOutStockByAR(lstEntry);
            if (lstCostData != null && lstCostData.Count > 0)
            {
                lstCostData = GetOutStockByFormID(lstCostData, "SAL_OUTSTOCK");
                lstCostData = GetOutStockByFormID(lstCostData, "SAL_RETURNSTOCK");
                lstCostData = GetOutStockByFormID(lstCostData, "SAL_INITOUTSTOCK");
                lstCostData = GetOutStockByFormID(lstCostData, "IOS_ARSETTLEMENT");
                lstCostData = GetOutStockByFormID(lstCostData, "SAL_CONSIGNMENTSETTLE");
                lstCostData = GetOutStockByFormID(lstCostData, "SUB_EXCONSUME");
                //更新没抓到成本的结果信息
                UpdateReturnResult(lstCostData);
                //只保留抓取到成本的行
                lstCostData = lstCostData.Where(p => p.FIsRevit).ToList();
            }
            return lstCostData;
        }

        /// <summary>
        /// 更新没抓到成本的结果信息
        /// </summary>
        /// <param name="lstCostData"></param>
        protected void UpdateReturnResult(List<CostData> lstCostData)
        {
            // Rows not reached get status 3, but only when their status is still 0. The outbound
            // bill number is recorded for every row found in ReturnData, reached or not. Rows
            // whose bill or entry is not in ReturnData are skipped.
            if (lstCostData != null && lstCostData.Count > 0)
            {
                foreach (CostData costData in lstCostData)
                {
                    if (ReturnData.ContainsKey(costData.FID) && ReturnData[costData.FID].ContainsKey(costData.FEntryID))
                    {
                        if (!costData.FIsRevit && ReturnData[costData.FID][costData.FEntryID].MsgType == 0)
                        {
                            ReturnData[costData.FID][costData.FEntryID].MsgType = 3;
                        }
                        ReturnData[costData.FID][costData.FEntryID].HsBillNo = costData.FOutBillNo;
                    }
                }
            }
        }

        /// <summary>
        /// 获取关联出来的出库单行信息
        /// </summary>
        /// <param name="lstCostData"></param>
        /// <param name="strFormID"></param>
        /// <returns></returns>
        private List<CostData> GetOutStockByFormID(List<CostData> lstCostData, string strFormID)
        {
            // Selects rows whose upper-cased form id starts with strFormID and runs the matching
            // grab on them. The input list is returned as the same list, neither filtered nor
            // reordered. A form id with no case here gets no grab.
            List<CostData> lstOutCost = lstCostData.Where(p => p.FFormID.ToUpperInvariant().StartsWith(strFormID)).ToList();
            if (lstOutCost.Count <= 0)
            {
                return lstCostData;
            }
            OutBill outBill = null;
            switch (strFormID.ToUpperInvariant())
            {
                case "SAL_OUTSTOCK":
                    outBill = new OutBillByOutStock(Ctx, lstOutCost);
                    break;
                case "SAL_RETURNSTOCK":
                    outBill = new OutBillByReturnStock(Ctx, lstOutCost);
                    break;
                case "SAL_INITOUTSTOCK":
                    outBill = new OutBillByInitOutStock(Ctx, lstOutCost);
                    break;
                case "IOS_ARSETTLEMENT":
                    outBill = new OutBillByZZJS(Ctx, lstOutCost);
                    break;
                case "SAL_CONSIGNMENTSETTLE":
                    outBill = new OutBillByJSJS(Ctx, lstOutCost);
                    break;
                case "SUB_EXCONSUME":
                    outBill = new OutBillBySUB_EXCONSUME(Ctx, lstOutCost);
                    break;
                default:
                    break;
            }
            if (outBill != null)
            {
                // The grab object receives only the selected rows of one form type.
                outBill.Grab();
            }
            return lstCostData;

        }

        /// <summary>
        /// 销售出库产生的应收单抓取SCM出库单行
        /// </summary>
        /// <param name="lstEntry"></param>
        /// <returns></returns>
        private List<CostData> GetOutStockByAR(List<long> lstEntry)
        {
            // Returns one CostData per link row of each requested receivable entry; entries
            // without a link row are dropped by the inner join. Every row starts as not reached,
            // with blank outbound bill number and zero bill id and sequence, for the form-specific
            // grabs to fill.
            List<CostData> returnData = new List<CostData>();
            if (lstEntry != null && lstEntry.Count > 0)
            {
                StringBuilder strSql = new StringBuilder();
                strSql.AppendLine("select t3.FID,t3.FSETTLEORGID,t0.FEntryId,isnull(t1.FSID,t0.FSRCROWID) as FSID, ");
                // A single-valued source type that is one of the listed forms becomes the form id.
                // Otherwise the link's conversion-rule source form is used, or a single space when
                // that is null.
                strSql.AppendLine("case when charindex(',',t0.fsourcetype)=0 and t0.fsourcetype in ('SAL_OUTSTOCK','SAL_RETURNSTOCK','SAL_INITOUTSTOCK','STK_TRANSFERIN','STK_TRANSFEROUT','SUB_EXCONSUME') ");
                strSql.AppendLine("then t0.fsourcetype else isnull(t1.FFormID,' ') end as FFormID,");
                strSql.AppendLine("isnull(t1.FSTABLENAME,' ') as FSTABLENAME,t1.FBASICUNITQTY ");
                strSql.AppendLine("from t_AR_receivableEntry t0 ");
                // The entry ids travel as one table-valued parameter split on the server; the
                // count only feeds the cardinality hint.
                strSql.AppendFormat("inner join (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FID, ',',1)) b) tid on t0.FEntryID=tid.FID ",lstEntry.Count);
                strSql.AppendLine("inner join t_AR_receivable t3 on t0.FID=t3.FID ");
                strSql.AppendLine("inner join (select a1.fentryid, a1.fsid,a1.FSTABLENAME, a2.FSOURCEFORMID as FFormID,a1.FBASICUNITQTY ");
                strSql.AppendLine("    from t_AR_receivableEntry_LK a1 ");
                strSql.AppendLine("    left join T_META_CONVERTRULE a2 on a1.FRULEID=a2.FID ");
                strSql.AppendLine(") t1 on t0.FEntryID=t1.FEntryID ");
                List<SqlParam> lstSqlParam = new List<SqlParam>();
                lstSqlParam.Add(new SqlParam("@FID", KDDbType.udt_inttable, lstEntry.ToArray()));
                DynamicObjectCollection dycData = DBUtils.ExecuteDynamicObject(Ctx, strSql.ToString(), null, null, CommandType.Text,
                    lstSqlParam.ToArray());
                if (dycData != null && dycData.Count > 0)
                {
                    // Queried once per call, and only when link rows exist, to tell which entries
                    // point at returned initial outbound lines.
                    List<long> lstIniTHEntryID = GetIniTHEntryIds(lstEntry);
                    foreach (DynamicObject doData in dycData)
                    {
                        CostData costData = new CostData();
                        costData.FID = Convert.ToInt64(doData["FId"]);
                        costData.FEntryID = Convert.ToInt64(doData["FEntryId"]);
                        costData.FSID = Convert.ToInt64(doData["FSID"]);
                        costData.FSSEQ = 0;
                        costData.FOutBillId = 0;
                        costData.FOutBillNo = string.Empty;
                        costData.FFormID = Convert.ToString(doData["FFormID"]);
                        costData.FSTABLENAME = Convert.ToString(doData["FSTABLENAME"]);
                        costData.FBASICUNITQTY = Convert.ToDecimal(doData["FBASICUNITQTY"]);
                        costData.FIsRevit = false;
                        costData.SettleOrg = Convert.ToInt64(doData["FSETTLEORGID"]);
                        // A zero-quantity row gets a sign factor for GetCostAmtByP0. The factor is
                        // -1 when the row links to a returned initial outbound line or its form is
                        // SAL_RETURNSTOCK, otherwise 0, which ParentRow0Direction skips. Rows with
                        // a non-zero quantity leave ParentRow0ZF unassigned here.
                        if (costData.FBASICUNITQTY == 0)
                        {
                            if (lstIniTHEntryID.Contains(costData.FEntryID))
                            {
                                costData.ParentRow0ZF = -1;
                            }
                            else
                            {
                                costData.ParentRow0ZF = Convert.ToString(doData["FFormID"]) == "SAL_RETURNSTOCK" ? -1 : 0;
                            }
                        }
                        returnData.Add(costData);
                    }
                }
            }
            
            return returnData;
        }

        /// <summary>
        /// 获取被退回的期初出库单行
        /// </summary>
        /// <param name="lstEntry"></param>
        /// <returns></returns>
        protected List<long> GetIniTHEntryIds(List<long> lstEntry)
        {
            // Returns the distinct receivable entries among lstEntry that link to an initial sales
            // outbound line whose header carries one fixed bill type id. GetOutStockByAR gives
            // these entries factor -1.
            List<long> lstRes = new List<long>();
            if (lstEntry != null && lstEntry.Count > 0)
            {
                StringBuilder strSql = new StringBuilder();
                strSql.AppendFormat(@"select t2.FENTRYID from T_AR_RECEIVABLEENTRY t2 ");
                strSql.AppendFormat("inner join (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FID, ',',1)) b) tid on t2.FEntryID=tid.FID ", lstEntry.Count);
                // The link is matched by table-name prefix and then joined to the initial outbound
                // line by bill id and entry id.
                strSql.AppendFormat(@"inner join t_AR_receivableEntry_LK t3 on t2.FENTRYID=t3.FENTRYID and t3.FSTABLENAME like 'T_SAL_INITOUTSTOCKENTRY%' ");
                strSql.AppendFormat(@"inner join T_SAL_INITOUTSTOCKENTRY t4 on t3.fsbillid=t4.fid and t3.fsid=t4.fentryid ");
                strSql.AppendFormat(@"inner join T_SAL_INITOUTSTOCK t5 on t4.fid=t5.fid and t5.FBILLTYPEID='5518f60aee8191' ");
                List<SqlParam> lstSqlParam = new List<SqlParam>();
                lstSqlParam.Add(new SqlParam("@FID", KDDbType.udt_inttable, lstEntry.ToArray()));
                DynamicObjectCollection dycData = DBUtils.ExecuteDynamicObject(Ctx, strSql.ToString(), null, null, CommandType.Text,
                    lstSqlParam.ToArray());
                if (dycData != null && dycData.Count > 0)
                {
                    lstRes = dycData.Select(p => Convert.ToInt64(p["FENTRYID"])).Distinct().ToList();
                }
            }
            return lstRes;
        }

        #endregion

        #region 保存成本数据
        private Dictionary<string, List<IVCostParamsObject>> HSCostDataForEntry { get; set; }  //存放核算返回的计算好的参数,  Key值 应收单行ID-核算方案ID-财务组织ID-会计体系ID
        private Dictionary<long, List<IVCostParamsObject>> HSCostDataForCostEntry { get; set; }  //存放核算返回的计算好的参数,  Key值 应收单行ID
        /// <summary>
        /// Display names per upstream form id, filled by GetBillTypeName and written into each cost
        /// row's outbound type column.
        /// </summary>
        private Dictionary<string, string> BillTypeName { get; set; }

        /// <summary>
        /// Maps FFormID&amp;FSID of each outbound row to its outbound base quantity; GetOutBUnitQty
        /// reads it to prorate cost.
        /// </summary>
        private Dictionary<string, decimal> OutBillBasicUnitQty { get; set; }

        /// <summary>
        /// Key:出库清单ID，value：整单出库且二级出库为0时取到的0抓1标志
        /// </summary>
        private Dictionary<string, decimal> ParentRow0Direct { get; set; }

        #region 批量插入优化
        /// <summary>
        /// Sequence ids reserved in one call for all cost rows of one save, consumed in order
        /// through IdsIndex.
        /// </summary>
        private long[] Ids { get; set; }
        
        /// <summary>
        /// Reset to 0 after each reservation; each generated cost row takes the next id.
        /// </summary>
        private long IdsIndex { get; set; }
        #endregion
        
        /// <summary>
        /// Groups costing results two ways in one pass: by entry, policy, org and system, and by
        /// entry alone. Consecutive items with the same key form a run that is flushed when the key
        /// changes. A key that reappears later appends to its existing list, so the result equals a
        /// full grouping in input order. Example: keys A, A, B, A give A with three items and B
        /// with one.
        /// </summary>
        private void ConvertHSCostForEntry(List<IVCostParamsObject> HSCostResult)
        {
            HSCostDataForEntry = new Dictionary<string, List<IVCostParamsObject>>();
            HSCostDataForCostEntry = new Dictionary<long, List<IVCostParamsObject>>();
            if (HSCostResult != null && HSCostResult.Count > 0)
            {
                List<IVCostParamsObject> lstTemp=new List<IVCostParamsObject>();
                List<IVCostParamsObject> lstTemp1 = new List<IVCostParamsObject>();
                // Seeded from the first result, which is safe only because the count was checked
                // just above.
                string strOldKey = string.Format("{0}&{1}&{2}&{3}",
                    HSCostResult[0].EntryId, HSCostResult[0].AcctPolicy,
                    HSCostResult[0].AcctOrg, HSCostResult[0].AcctSys);
                string strTempKey;
                long lngOldEntryId = HSCostResult[0].EntryId;
                foreach (IVCostParamsObject ivp in HSCostResult)
                {
                    strTempKey = string.Format("{0}&{1}&{2}&{3}",
                    ivp.EntryId, ivp.AcctPolicy, ivp.AcctOrg, ivp.AcctSys);
                    if (strOldKey == strTempKey)
                    {
                        lstTemp.Add(ivp);
                    }
                    else
                    {
                        // Flushes the finished run under its key before starting a new run with
                        // the current item.
                        if (HSCostDataForEntry.ContainsKey(strOldKey))
                        {
                            HSCostDataForEntry[strOldKey].AddRange(lstTemp);
                        }
                        else
                        {
                            HSCostDataForEntry[strOldKey] = lstTemp;
                        }
                        lstTemp = new List<IVCostParamsObject>();
                        lstTemp.Add(ivp);
                        strOldKey = strTempKey;
                    }

                    // The entry-only grouping runs alongside the four-part grouping and follows
                    // the same run-and-flush pattern.
                    long lngEntryID = ivp.EntryId;
                    if (lngOldEntryId == lngEntryID)
                    {
                        lstTemp1.Add(ivp);
                    }
                    else
                    {
                        if (HSCostDataForCostEntry.ContainsKey(lngOldEntryId))
                        {
                            HSCostDataForCostEntry[lngOldEntryId].AddRange(lstTemp1);
                        }
                        else
                        {
                            HSCostDataForCostEntry[lngOldEntryId] = lstTemp1;
                        }
                        lstTemp1 = new List<IVCostParamsObject>();
                        lstTemp1.Add(ivp);
                        lngOldEntryId = lngEntryID;
                    }
                }
                // The last run of each grouping is never flushed inside the loop, so it is added
                // here.
                if (lstTemp.Count > 0)
                {
                    if (HSCostDataForEntry.ContainsKey(strOldKey))
                    {
                        HSCostDataForEntry[strOldKey].AddRange(lstTemp);
                    }
                    else
                    {
                        HSCostDataForEntry[strOldKey] = lstTemp;
                    }
                }
                if (lstTemp1.Count > 0)
                {
                    if (HSCostDataForCostEntry.ContainsKey(lngOldEntryId))
                    {
                        HSCostDataForCostEntry[lngOldEntryId].AddRange(lstTemp1);
                    }
                    else
                    {
                        HSCostDataForCostEntry[lngOldEntryId] = lstTemp1;
                    }
                }
            }
        }

        /// <summary>
        /// Maps each outbound row's FFormID&amp;FSID to its outbound base quantity; when several
        /// rows share a key, the last one wins.
        /// </summary>
        protected void OutBillQty(List<CostData> lstOutBill)
        {
            Dictionary<string, decimal> dctData = new Dictionary<string, decimal>();
            foreach (CostData costData in lstOutBill)
            {
                dctData[string.Format("{0}&{1}", costData.FFormID, costData.FSID)] = costData.FOutBASICUNITQTY;
            }
            OutBillBasicUnitQty = dctData;
        }

        /// <summary>
        /// 标题：求整单出库为0时的价格，0抓1标志字段FROWID、FPARENTROWID
        /// 日期:2016-7-1
        /// </summary>
        /// <param name="lstOutBill"></param>
        protected void ParentRow0Direction(List<CostData> lstOutBill)
        {
            // Stores only non-zero factors, keyed by FID&FEntryID of the receivable line, so
            // GetCostAmtByP0 treats a missing key as no change.
            Dictionary<string, decimal> dctData = new Dictionary<string, decimal>();
            foreach (CostData costData in lstOutBill)
            {
                if (costData.ParentRow0ZF != 0)
                {
                    dctData[string.Format("{0}&{1}", costData.FID, costData.FEntryID)] = costData.ParentRow0ZF;
                }
            }
            ParentRow0Direct = dctData;
        }
        #endregion

        /// <summary>
        /// 保存成本数据
        /// </summary>
        /// <param name="HSCostResult"></param>
        /// <param name="lstOutBill"></param>
        /// <param name="intType"></param>
        protected void SaveCostData(List<IVCostParamsObject> HSCostResult, List<CostData> lstOutBill, int intType)
        {
            // intType 1 selects the receivable tables and 2 the sales invoice tables; the three
            // names chosen here are used for the table shapes and the updates.
            string strTableName = "T_AR_RECEIVABLEENTRY";
            string strCostTableName = "T_AR_SOCCOSTENTRY";
            string strHeadTable = "T_AR_RECEIVABLE_O";
            if (intType == 2)
            {
                strTableName = "T_IV_SALESICENTRY";
                strCostTableName = "T_IV_SOCCOSTENTRY";
                strHeadTable = "T_IV_SALESIC_O";
            }

            //明细表行
            DataTable tbDetailData = CommonFunction.GenerateMatchDataTable(strTableName, GetDetailField());
            //成本明细表行
            DataTable tbCostEntryData = CommonFunction.GenerateMatchDataTable(strCostTableName, GetCostEntryField());
            //单据头
            DataTable tbHeadData = CommonFunction.GenerateMatchDataTable(strHeadTable, GetHeadFieldByTwo());                     
            // Database server time, written as the last grab time in each header row produced
            // below.
            DateTime dtNow = CommonFunction.GetSystemTime(Ctx);
            // These four lookups must be built before the id count and the per-bill generation
            // below, which read all of them.
            ConvertHSCostForEntry(HSCostResult);
            OutBillQty(lstOutBill);
            ParentRow0Direction(lstOutBill);
            GetBillTypeName();
            // Upper bound on cost rows: one per costing result of each line in BillInfo. All ids
            // are reserved up front, and GeneCostEntry takes one id per result even when it does
            // not add the row.
            int intSeqCount = SaveCostData_GetSeqCount();
            
            #region  批量优化
            // With no results the whole per-bill pass is skipped, so no detail, cost or head rows
            // are produced and only the status update below runs.
            if (intSeqCount>0)
            {
               // First outbound row per receivable entry; supplies the outbound bill number for
               // lines that got nothing.
               Dictionary<long, CostData> dctOutData = lstOutBill.GroupBy(x => x.FEntryID).ToDictionary(x => x.Key,
                    y => y.Select(p => p).ToList().FirstOrDefault());
               Ids = dbService.GetSequenceInt64(Ctx, tbCostEntryData.TableName, intSeqCount).ToArray();
               IdsIndex = 0;
                // Both generators run for every bill, and a head row is added when either one
                // produced a row.
                foreach (KeyValuePair<long, List<DynamicObject>> kvp in BillInfo)
                {
                    bool blnGene = false;
                    if (SaveCostData_GeneEntry(tbDetailData, kvp.Key))
                    {
                        blnGene = true;
                    }
                    if (SaveCostData_GeneCostEntry(tbCostEntryData, kvp.Key))
                    {
                        blnGene = true;
                    }
                    if (blnGene)
                    {
                        // The header gets the bill's closing date from GetCostCalDate when there
                        // is one, otherwise a null date.
                        if (BillCostCal.ContainsKey(kvp.Key))
                        {
                            AddHeadData(tbHeadData, kvp.Key, dtNow, BillCostCal[kvp.Key]);
                        }
                        else
                        {
                            AddHeadData(tbHeadData, kvp.Key, dtNow);
                        }
                    }
                    else
                    {
                        // Nothing was generated for the bill, so its lines still at 0 get status 1
                        // and take the outbound bill number of their outbound row.
                        if (ReturnData.ContainsKey(kvp.Key))
                        {
                            foreach (KeyValuePair<long, GetCostResult> result in ReturnData[kvp.Key])
                            {
                                if (result.Value.MsgType == 0)
                                {
                                    result.Value.MsgType = 1;
                                }
                                if (dctOutData.ContainsKey(result.Value.FEntryID))
                                {
                                    result.Value.HsBillNo = dctOutData[result.Value.FEntryID].FOutBillNo;
                                }
                            }
                        }
                    }
                }
            }
            // Entries whose old cost rows are cleared: every line that got a new total, plus the
            // receivable lines named by new cost rows.
            List<long> lstDelete = new List<long>();
            if (tbDetailData != null && tbDetailData.Rows != null && tbDetailData.Rows.Count > 0)
            {
                lstDelete = tbDetailData.AsEnumerable().Select(p => Convert.ToInt64(p["FENTRYID"]))
                    .ToList();
            }
            else
            {
                // No line got a new total, so each outbound row's line still at 0 gets status 1,
                // and its outbound bill number is recorded.
                foreach(CostData data in lstOutBill)
                {
                    if (ReturnData.ContainsKey(data.FID)
                                && ReturnData[data.FID].ContainsKey(data.FEntryID))
                    {
                        if (ReturnData[data.FID][data.FEntryID].MsgType == 0)
                        {
                            ReturnData[data.FID][data.FEntryID].MsgType = 1;
                        }
                        ReturnData[data.FID][data.FEntryID].HsBillNo = data.FOutBillNo;
                    }
                }
            }
            if (tbCostEntryData != null && tbCostEntryData.Rows != null && tbCostEntryData.Rows.Count > 0)
            {
                lstDelete.AddRange(tbCostEntryData.AsEnumerable().Select(p => Convert.ToInt64(p["FDENTRYID"])));
                lstDelete = lstDelete.Distinct().ToList();
            }
            // Old cost rows are deleted before the insert below, so a rerun replaces them instead
            // of adding to them; lines not in lstDelete keep their old rows.
            if (intType == 1)
            {
                ClearCostEntryInfo(lstDelete,"T_AR_SOCCOSTENTRY");
            }
            else
            {
                ClearCostEntryInfo(lstDelete, "T_IV_SOCCOSTENTRY");
            }
          
                //执行数据库操作
               BatchSqlParam objEntrySql;
                if (tbDetailData != null && tbDetailData.Rows.Count > 0)
                {
                    // Sets FCOSTAMTSUM on the detail table, matched on FID and FENTRYID.
                    objEntrySql = new BatchSqlParam(strTableName, tbDetailData);
                    objEntrySql.AddSetExpression("FCOSTAMTSUM", KDDbType.Decimal, "FCOSTAMTSUM");
                    objEntrySql.AddWhereExpression("FID", KDDbType.Int64, "FID");
                    objEntrySql.AddWhereExpression("FENTRYID", KDDbType.Int64, "FENTRYID");

                    DBUtils.BatchUpdate(Ctx, objEntrySql);
                }
            
                BatchSqlParam objHeadSql;
                if (tbHeadData != null && tbHeadData.Rows.Count > 0)
                {
                    // Header stamp: last grab time and closing date, matched on FID.
                    objHeadSql = new BatchSqlParam(strHeadTable, tbHeadData);
                    objHeadSql.AddSetExpression("FGETCOSTLASTEDDATE", KDDbType.DateTime, "FGETCOSTLASTEDDATE");
                    objHeadSql.AddSetExpression("FCOSTCALDATE", KDDbType.DateTime, "FCOSTCALDATE");
                    objHeadSql.AddWhereExpression("FID", KDDbType.Int64, "FID");

                    DBUtils.BatchUpdate(Ctx, objHeadSql);
                }

               if (tbCostEntryData != null && tbCostEntryData.Rows.Count > 0)
               {
                   // The insert runs after the delete, so the fresh rows are not removed by it.
                   DBUtils.BulkInserts(Ctx, tbCostEntryData);
               }
                #endregion
        }

        /// <summary>
        /// 生成单据头，更新用的数据
        /// </summary>
        /// <param name="dtHead"></param>
        /// <param name="BillId"></param>
        /// <param name="dtDate"></param>
        private void AddHeadData(DataTable dtHead, long BillId, DateTime dtDate, DateTime? dtCostCalDate = null)
        {
            // A null closing date is stored as DBNull, so the header column is cleared instead of
            // keeping an older value.
            DataRow newRow = dtHead.NewRow();
            newRow["FID"] = BillId;
            newRow["FGETCOSTLASTEDDATE"] = dtDate;
            if (!dtCostCalDate.HasValue)
            {
                newRow["FCOSTCALDATE"] = DBNull.Value;
            }
            else
            {
                newRow["FCOSTCALDATE"] = dtCostCalDate;
            }
            dtHead.Rows.Add(newRow);
        }

        /// <summary>
        /// Sums the result counts of each line. Example: a bill whose lines have 2 and 3 results
        /// plus one without any gives 5. An entry id listed twice is counted twice.
        /// </summary>
        private int SaveCostData_GetSeqCount()
        {
            int intCount = 0;
            List<DynamicObject> lstData;
            long lngEntryId;
            foreach (KeyValuePair<long, List<DynamicObject>> kvp in BillInfo)
            {
                if (BillInfo.ContainsKey(kvp.Key))
                {
                    lstData = BillInfo[kvp.Key];
                    if (lstData != null && lstData.Count > 0)
                    {
                        foreach (DynamicObject doBill in lstData)
                        {
                            lngEntryId = Convert.ToInt64(doBill["FEntryId"]);
                            if (HSCostDataForCostEntry.ContainsKey(lngEntryId))
                            {
                                intCount += HSCostDataForCostEntry[lngEntryId].Count;
                            }
                        }
                    }
                }
            }
            return intCount;
        }

        /// <summary>
        /// Queues one FCOSTAMTSUM row for each approved line of the bill and sets its result flag.
        /// Only results under the bill's default dimension count toward the total. Returns true
        /// when at least one line had such results.
        /// </summary>
        private bool SaveCostData_GeneEntry(DataTable dtEntry, long lngBillID)
        {
            bool blnRes = false;
            //本单据应收出库单行
            List<DynamicObject> lstData = new List<DynamicObject>();
            if (BillInfo.ContainsKey(lngBillID))
            {
                decimal deciDire = 1;
                lstData = BillInfo[lngBillID];
                CalDimension calDimension = GetAcctSystem(lngBillID);
                //获取不到核算维度，直接更新为空
                if (calDimension == null)
                {
                    // With no dimension, every line is queued with 0 and statuses still at 0
                    // become 8. The method still returns false, so the header is stamped only if
                    // the cost-entry step adds rows.
                    foreach (DynamicObject doBill in lstData)
                    {
                        AddEntry(dtEntry, doBill, 0);
                    }
                    //修改信息接收区域返回状态
                    if (ReturnData.ContainsKey(lngBillID))
                    {
                        foreach (KeyValuePair<long, GetCostResult> kvp in ReturnData[lngBillID])
                        {
                            if (kvp.Value.MsgType == 0)
                            {
                                kvp.Value.MsgType = 8;
                            }
                        }
                    }
                }
                else
                {
                    short sAmountDigits = 0;
                    if (lstData != null && lstData.Count > 0)
                    {
                        // Amount precision comes from the bill's first line, and 0 means 2
                        // decimals.
                        sAmountDigits = Convert.ToInt16(lstData[0]["FAMOUNTDIGITS"]);
                    }
                    if (sAmountDigits == 0)
                    {
                        sAmountDigits = 2;
                    }
                    bool blnIsWholeBill = false;
                    foreach (DynamicObject doBill in lstData)
                    {
                        decimal decSumCost = 0;
                        string strKey = string.Format("{0}&{1}", doBill["FId"], doBill["FEntryId"]);
                        // Whole-bill flag for the line from IsWholeBill; a missing key counts as
                        // false.
                        if (IsWholeBill.ContainsKey(strKey))
                        {
                            blnIsWholeBill = IsWholeBill[strKey];
                        }
                        else
                        {
                            blnIsWholeBill = false;
                        }
                        List<IVCostParamsObject> lstCosrData = new List<IVCostParamsObject>();
                        // This key matches HSCostDataForEntry: entry, policy, org and system of
                        // the bill's single default dimension.
                        strKey = string.Format("{0}&{1}&{2}&{3}", doBill["FEntryId"], calDimension.AcctPolicyId, calDimension.AcctOrgId, calDimension.AcctSystemId);
                        if (HSCostDataForEntry.ContainsKey(strKey))
                        {
                            lstCosrData = HSCostDataForEntry[strKey];
                        }
                        if (lstCosrData != null && lstCosrData.Count > 0)
                        {
                            foreach (IVCostParamsObject ivp in lstCosrData)
                            {
                                //负差调的成本，写到红字入库成本金额反算抓到的正金额乘以-1（目前HS没有返回BillType）
                                if ((ivp.CostAmount > 0 && (ivp.CostPrice * ivp.BasicUnitQty) < 0) ||
                                    (ivp.CostAmount < 0 && (ivp.CostPrice * ivp.BasicUnitQty) > 0))
                                {
                                    // The sign is reversed when the cost amount's sign differs
                                    // from price times quantity. Example: amount 100, price 10,
                                    // quantity -10 gives -100, so the direction is -1.
                                    deciDire = -1;
                                }
                                else
                                {
                                    deciDire = 1;
                                }
                                //T_SAL_INITOUTSTOCK存在负数的数量，操作后么次要的效果就是所有的数都变正数了，如-1—>1，这样，反而导致单价变为0
                                //解决方案：如果是数量为负数的话，需将old的解决方案通过方向调整回来
                                if (blnIsWholeBill)
                                {
                                    // For a whole bill the full result amount is added, with only
                                    // the direction applied.
                                    decSumCost += ivp.CostAmount * deciDire;
                                }
                                else
                                {
                                    //根据产品要求“里面保留 当成本核算参数返回值基本单位数量为0时，判断抓取的上游出库单（或调拨单）行基本单位数量不为0，才加上返回成本金额”
                                    decimal decUnitQty = GetOutBUnitQty(ivp.SrcBillFormId, ivp.SrcEntryId);
                                    // Prorated by the outbound quantity. Example: amount 100,
                                    // result quantity 3, outbound quantity 10 gives 30, rounded to
                                    // the amount digits, then multiplied by the direction.
                                    if (decUnitQty != 0)
                                    {
                                        decSumCost += System.Convert.ToDecimal(FINCommonFunc.GetAmountValueWithScale(ivp.CostAmount * Math.Abs(ivp.BasicUnitQty) / Math.Abs(decUnitQty), sAmountDigits)) * deciDire;
                                    }
                                    else
                                    {
                                        // With outbound quantity 0, price times quantity is used
                                        // and rounded; the direction is not applied on this path.
                                        decSumCost += System.Convert.ToDecimal(FINCommonFunc.GetAmountValueWithScale(ivp.CostPrice * ivp.BasicUnitQty, sAmountDigits));
                                    }
                                }
                            }
                            // Applied once to the summed total, not to each result.
                            decSumCost = GetCostAmtByP0(doBill, decSumCost);
                            AddEntry(dtEntry, doBill, decSumCost);
                            //设置消息返回状态
                            SetMsgType(doBill, true, 1);
                            blnRes = true;
                        }
                        else
                        {
                            // A line without results under the default dimension gets status 1 if
                            // its status is still 0.
                            SetMsgType(doBill, false, 1);
                        }
                    }
                }
            }
            return blnRes;
        }

        /// <summary>
        /// 设置消息返回状态
        /// </summary>
        /// <param name="doData">出库单行</param>
        /// <param name="isSuccess">是否抓取到成本</param>
        /// <param name="msgType">消息类型</param>
        private void SetMsgType(DynamicObject doData, bool isSuccess, int msgType = 1)
        {
            // Looks up the line by FID and FENTRYID; a line absent from ReturnData is ignored.
            long lngBillId = Convert.ToInt64(doData["FID"]);
            long lngEntryID = Convert.ToInt64(doData["FENTRYID"]);
            if (ReturnData.ContainsKey(lngBillId) && ReturnData[lngBillId].ContainsKey(lngEntryID))
            {
                ReturnData[lngBillId][lngEntryID].IsSuccess = isSuccess;
                if (!isSuccess && ReturnData[lngBillId][lngEntryID].MsgType == 0)
                {
                    ReturnData[lngBillId][lngEntryID].MsgType = msgType;
                }
            }
        }

        /// <summary>
        /// 标题：当单据行为销售出库的单据行=0（基本单位数量）且出库清单ID为期初出库单或销售出库单服务时，并且二级出库单价为空以及整单出库的二级出库ID为0，那么需要反算二级出库的金额
        /// 日期:2016-7-1
        /// </summary>
        /// <param name="doBill"></param>
        /// <param name="decCostAmount"></param>
        private decimal GetCostAmtByP0(DynamicObject doBill, decimal decCostAmount)
        {
            // Applies the stored factor only to a line with price quantity 0, a non-blank row id
            // and a blank parent row id. Example: 50 with factor -1 gives -50. A missing key or
            // factor 0 leaves the amount as it is.
            decimal decRes = decCostAmount;
            if (Convert.ToDecimal(doBill["FPRICEQTY"]) == 0 && Convert.ToString(doBill["FROWID"]).Trim().Length > 0 
                && Convert.ToString(doBill["FPARENTROWID"]).Trim().Length == 0)
            {
                string strKey = string.Format("{0}&{1}", doBill["FID"], doBill["FEntryID"]);
                if (ParentRow0Direct.ContainsKey(strKey) 
                    && ParentRow0Direct[strKey] != 0)
                {
                    decRes *= ParentRow0Direct[strKey];
                }
            }
            return decRes;
        }

        private decimal GetOutBUnitQty(string formId, long entryId)
        {
            // Unknown keys give 0, which sends callers to the price-times-quantity path.
            string strKey = string.Format("{0}&{1}", formId, entryId);
            if (OutBillBasicUnitQty.ContainsKey(strKey))
            {
                return OutBillBasicUnitQty[strKey];
            }
            return 0;
        }

        /// <summary>
        /// 添加应收出库单行的核算成本
        /// </summary>
        /// <param name="dtEntry"></param>
        /// <param name="doBillEntry"></param>
        /// <param name="costAmt"></param>
        private void AddEntry(DataTable dtEntry, DynamicObject doBillEntry, decimal costAmt)
        {
            // The columns set here must match GetDetailField, which defines the table shape.
            DataRow dr = dtEntry.NewRow();
            dr["FID"] = doBillEntry["FId"];
            dr["FENTRYID"] = doBillEntry["FEntryId"];
            dr["FCOSTAMTSUM"] = costAmt;
            dtEntry.Rows.Add(dr);
        }

        /// <summary>
        /// 保存成本计算明细
        /// </summary>
        /// <param name="dtCostEntry">成本明细表</param>
        /// <param name="lngBillID">单据内码</param>
        /// <returns></returns>
        private bool SaveCostData_GeneCostEntry(DataTable dtCostEntry, long lngBillID)
        {
            // Queues one cost row per costing result of each line, across all dimensions and not
            // only the default one. It uses the same amount rules as SaveCostData_GeneEntry, but
            // per result instead of summed.
            bool blnRes = false;
            if (!BillInfo.ContainsKey(lngBillID))
            {
                return blnRes;
            }
            //本单据应收出库单行
            List<DynamicObject> lstBusData = BillInfo[lngBillID];
            if (lstBusData != null && lstBusData.Count > 0)
            {
                List<long> lstEntry = new List<long>();
                Dictionary<long, DynamicObject> dctBill = new Dictionary<long, DynamicObject>();
                long lngEntry;
                foreach (DynamicObject doBill in lstBusData)
                {
                    lngEntry = Convert.ToInt64(doBill["FEntryId"]);
                    // lstEntry keeps repeated ids, while dctBill keeps the last line per id.
                    dctBill[lngEntry] = doBill;
                    lstEntry.Add(lngEntry);
                }
                decimal decSumCost = 0;
                //精确到价格的位数
                short sAmountDigits = Convert.ToInt16(lstBusData[0]["FAMOUNTDIGITS"]);
                if (sAmountDigits == 0)
                {
                    sAmountDigits = 2;
                }

                decimal decDire = 1;
                List<IVCostParamsObject> lstCosrData;
                bool blnIsWholeBill = false;
                string strKey;
                DynamicObject doData;
                DataRow drCostEntry;
                foreach (long l in lstEntry)
                {
                    strKey = string.Format("{0}&{1}", lngBillID, l);
                    if (IsWholeBill.ContainsKey(strKey))
                    {
                        blnIsWholeBill = IsWholeBill[strKey];
                    }
                    else
                    {
                        blnIsWholeBill = false;
                    }
                    lstCosrData = new List<IVCostParamsObject>();
                    if (HSCostDataForCostEntry.ContainsKey(l))
                    {
                        lstCosrData = HSCostDataForCostEntry[l];
                    }
                    if (lstCosrData.Count > 0)
                    {
                        foreach (IVCostParamsObject ivp in lstCosrData)
                        {
                            // Results were grouped by entry, so ivp.EntryId equals l and the
                            // lookup finds the line.
                            if (dctBill.ContainsKey(ivp.EntryId))
                            {
                                doData = dctBill[ivp.EntryId];
                                decSumCost = 0;
                                //负差调的成本，写到红字入库成本金额反算抓到的正金额乘以-1（目前HS没有返回BillType）
                                if ((ivp.CostAmount > 0 && (ivp.CostPrice * ivp.BasicUnitQty) < 0) ||
                                    (ivp.CostAmount < 0 && (ivp.CostPrice * ivp.BasicUnitQty) > 0))
                                {
                                    decDire = -1;
                                }
                                else
                                {
                                    decDire = 1;
                                }
                                //T_SAL_INITOUTSTOCK存在负数的数量，操作后么次要的效果就是所有的数都变正数了，如-1—>1，这样，反而导致单价变为0
                                //解决方案：如果是数量为负数的话，需将old的解决方案通过方向调整回来
                                if (blnIsWholeBill)
                                {
                                    decSumCost = ivp.CostAmount * decDire;
                                }
                                else
                                {
                                    //根据产品要求“里面保留 当成本核算参数返回值基本单位数量为0时，判断抓取的上游出库单（或调拨单）行基本单位数量不为0，才加上返回成本金额”
                                    decimal decUnitQty = GetOutBUnitQty(ivp.SrcBillFormId, ivp.SrcEntryId);
                                    if (decUnitQty != 0)
                                    {
                                        decSumCost = System.Convert.ToDecimal(FINCommonFunc.GetAmountValueWithScale(ivp.CostAmount * Math.Abs(ivp.BasicUnitQty) / Math.Abs(decUnitQty), sAmountDigits)) * decDire;
                                    }
                                    else
                                    {
                                        decSumCost = System.Convert.ToDecimal(FINCommonFunc.GetAmountValueWithScale(ivp.CostPrice * ivp.BasicUnitQty, sAmountDigits));
                                    }
                                }
                                drCostEntry = dtCostEntry.NewRow();
                                drCostEntry["FID"] = lngBillID;
                                // The reserved id is taken here, before the add check below, so a
                                // dropped row still uses one id.
                                drCostEntry["FENTRYID"] = Ids[IdsIndex++];  //批量优化
                                drCostEntry["FMETRIALID"] = doData["FMaterialID"];
                                drCostEntry["FPRICEUNIT"] = doData["FPRICEUNITID"];
                                drCostEntry["FPRICEUNITQTY"] = doData["FPRICEQTY"];
                                // Form ids missing from BillTypeName get an empty outbound type.
                                if (BillTypeName.ContainsKey(ivp.SrcBillFormId))
                                {
                                    drCostEntry["FOUTSTOCKTYPE"] = BillTypeName[ivp.SrcBillFormId];
                                }
                                else
                                {
                                    drCostEntry["FOUTSTOCKTYPE"] = string.Empty;
                                }
                                drCostEntry["FBILLNOSRC"] = ivp.SrcBillNo;
                                drCostEntry["FROWNOSRC"] = ivp.SrcEntryId;
                                drCostEntry["FSEQSRC"] = ivp.SrcSeq;
                                drCostEntry["FACCTSYS"] = ivp.AcctSys;
                                drCostEntry["FACCTPOLICY"] = ivp.AcctPolicy;
                                drCostEntry["FFINORGID"] = ivp.AcctOrg;
                                drCostEntry["FCOSTPRICE"] = ivp.CostPrice;
                                drCostEntry["FBASEQTY"] = ivp.BasicUnitQty;
                                // The same line-level factor as the total, so cost rows and the
                                // total agree in sign.
                                decSumCost = GetCostAmtByP0(doData, decSumCost);
                                drCostEntry["FCOSTAMT"] = decSumCost;
                                drCostEntry["FDENTRYID"] = ivp.EntryId;
                                drCostEntry["FBASICUNIT"] = doData["FBASICUNITID"];
                                drCostEntry["FBILLIDSRC"] = ivp.SrcId;
                                drCostEntry["FFORMIDSRC"] = ivp.SrcBillFormId;
                                // Zero-quantity results are kept only for lines with a row id and
                                // no parent row id, the same lines GetCostAmtByP0 adjusts.
                                // Otherwise the row is dropped and its id stays unused.
                                if (ivp.BasicUnitQty != 0
                                    || (ivp.BasicUnitQty == 0
                                        && Convert.ToString(doData["FPARENTROWID"]).Trim().Length == 0
                                        && Convert.ToString(doData["FROWID"]).Trim().Length > 0)
                                    )
                                {
                                    dtCostEntry.Rows.Add(drCostEntry);
                                    blnRes = true;
                                }
                            }
                        }
                    }
                }
            }
            return blnRes;
        }

        /// <summary>
        /// 清除应收出库单行的核算成本
        /// </summary>
        /// <param name="lstEntrysNoC"></param>
        protected void ClearARCostInfoByEntry(List<long> lstEntrysNoC)
        {
            // Resets costing for receivable entries in one batch: deletes their cost rows, zeroes
            // their totals, and clears the grab and closing dates on every bill owning one of
            // them. All three statements share one table parameter.
            if (lstEntrysNoC != null && lstEntrysNoC.Count > 0)
            {
                List<SqlObject> lstSql = new List<SqlObject>();
                StringBuilder strSql = new StringBuilder();
                SqlParam sqlParam = new SqlParam("@FID", KDDbType.udt_inttable, lstEntrysNoC.ToArray());
                strSql.Clear();
                strSql.AppendFormat(@"delete from T_AR_SOCCOSTENTRY where exists (");
                strSql.AppendFormat(@"select 1 from (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FID, ',',1)) b) tid where T_AR_SOCCOSTENTRY.FDEntryID=tid.FID ) ", lstEntrysNoC.Count);
                lstSql.Add(new SqlObject(strSql.ToString(), sqlParam));

                strSql.Clear();
                strSql.AppendFormat(@"update t_AR_ReceivableEntry set fcostamtsum=0 where exists ( ");
                strSql.AppendFormat(@"select 1 from (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FID, ',',1)) b) tid where t_AR_ReceivableEntry.FEntryID=tid.FID ) ", lstEntrysNoC.Count);
                lstSql.Add(new SqlObject(strSql.ToString(), sqlParam));

                strSql.Clear();
                strSql.AppendFormat(@"update t_AR_Receivable_O set FGETCOSTLASTEDDATE=null,FCOSTCALDATE=null where exists ( ");
                strSql.AppendFormat(@"    select 1 from t_AR_ReceivableEntry t1 ");
                strSql.AppendFormat(@"    inner join ({0}) tid on t1.FEntryID=tid.FID ", StringUtils.GetSqlWithCardinality(lstEntrysNoC.Count, "@FID", 1, true));
                strSql.AppendFormat(@"    where t_AR_Receivable_O.fid=t1.fid ");
                strSql.AppendFormat(@"  ) ");
                lstSql.Add(new SqlObject(strSql.ToString(), sqlParam));
                DBUtils.ExecuteBatch(Ctx, lstSql);
            }

        }


        /// <summary>
        /// 清除销售发票出库单行的核算成本
        /// </summary>
        /// <param name="lstEntry"></param>
        protected void ClearIVCostInfoByEntry(List<long> lstEntry)
        {
            // The same reset for the sales invoice tables, run as three separate statements.
            if (lstEntry != null && lstEntry.Count > 0)
            {
                SqlParam sqlParam = new SqlParam("@FID", KDDbType.udt_inttable, lstEntry.ToArray());
                StringBuilder strSql = new StringBuilder();
                strSql.Clear();
                strSql.AppendFormat(@"delete from T_IV_SOCCOSTENTRY where exists (");
                strSql.AppendFormat(@"select 1 from (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FID, ',',1)) b) tid where T_IV_SOCCOSTENTRY.FDEntryID=tid.FID ) ", lstEntry.Count);
                DBUtils.Execute(Ctx, strSql.ToString(), sqlParam);

                strSql.Clear();
                strSql.AppendFormat(@"update T_IV_SALESICENTRY set fcostamtsum=0 where exists ( ");
                strSql.AppendFormat(@"select 1 from (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FID, ',',1)) b) tid where T_IV_SALESICENTRY.FEntryID=tid.FID ) ", lstEntry.Count);
                DBUtils.Execute(Ctx, strSql.ToString(), sqlParam);

                strSql.Clear();
                strSql.AppendFormat(@"update T_IV_SALESIC_O set FGETCOSTLASTEDDATE=null,FCOSTCALDATE=null where exists ( ");
                strSql.AppendFormat(@"    select 1 from T_IV_SALESICENTRY t1 ");
                strSql.AppendFormat(@"    inner join ({0}) tid on t1.FEntryID=tid.FID ", StringUtils.GetSqlWithCardinality(lstEntry.Count, "@FID", 1, true));
                strSql.AppendFormat(@"    where T_IV_SALESIC_O.fid=t1.fid ");
                strSql.AppendFormat(@"  ) ");
                DBUtils.Execute(Ctx, strSql.ToString(), sqlParam);
            }
        }

        /// <summary>
        /// Deletes cost rows whose FDENTRYID is in the list; costEntryTabName is placed into the
        /// SQL text as given.
        /// </summary>
        protected void ClearCostEntryInfo(List<long> lstInEntryID,string costEntryTabName)
        {
            if (lstInEntryID != null && lstInEntryID.Count > 0)
            {
                string sql =
                    string.Format("delete from {0} where FDENTRYID in {1} ",
                        costEntryTabName,
                        StringUtils.GetSqlWithCardinality(lstInEntryID.Count, "@FID", 1, true));
                DBUtils.Execute(Ctx, sql,
                    new SqlParam("@FID", KDDbType.udt_inttable, lstInEntryID.ToArray()));
            }
        }

        #region 数据表基础信息
        /// <summary>
        /// 获取明细的要更新的字段
        /// </summary>
        /// <returns></returns>
        private List<KeyValuePair<string, System.Data.DbType>> GetDetailField()
        {
            // FID and FENTRYID serve as where keys and FCOSTAMTSUM as the set value in
            // SaveCostData's batch update.
            return new List<KeyValuePair<string, DbType>>()
            {
                new KeyValuePair<string,DbType>("FID",System.Data.DbType.Int64),
                new KeyValuePair<string,DbType>("FENTRYID",System.Data.DbType.Int64),
                new KeyValuePair<string,DbType>("FCOSTAMTSUM",System.Data.DbType.Decimal)
            };
        }

        /// <summary>
        /// 将相关核算信息加入到业务数据模型成本计算明细中
        /// </summary>
        /// <returns></returns>
        private List<KeyValuePair<string, System.Data.DbType>> GetCostEntryField()
        {
            // These columns must cover every column set in SaveCostData_GeneCostEntry: FENTRYID
            // holds the reserved id, and FDENTRYID holds the receivable line it belongs to.
            return new List<KeyValuePair<string, DbType>>()
                    {
                        new KeyValuePair<string,DbType>("FID",DbType.Int64),
                        new KeyValuePair<string,DbType>("FENTRYID",System.Data.DbType.Int64),
                        new KeyValuePair<string,DbType>("FMETRIALID",System.Data.DbType.Int64),
                        new KeyValuePair<string,DbType>("FPRICEUNIT",System.Data.DbType.Int64),
                        new KeyValuePair<string,DbType>("FPRICEUNITQTY",System.Data.DbType.Decimal),
                        new KeyValuePair<string,DbType>("FOUTSTOCKTYPE",System.Data.DbType.String),
                        new KeyValuePair<string,DbType>("FBILLNOSRC",System.Data.DbType.String),
                        new KeyValuePair<string,DbType>("FROWNOSRC",System.Data.DbType.Int64),
                        new KeyValuePair<string,DbType>("FSEQSRC",System.Data.DbType.Decimal),
                        new KeyValuePair<string,DbType>("FACCTSYS",System.Data.DbType.Int64),
                        new KeyValuePair<string,DbType>("FACCTPOLICY",System.Data.DbType.Int64),
                        new KeyValuePair<string,DbType>("FFINORGID",System.Data.DbType.Int64),
                        new KeyValuePair<string,DbType>("FCOSTPRICE" ,System.Data.DbType.Decimal),
                        new KeyValuePair<string,DbType>("FBASEQTY" ,System.Data.DbType.Decimal),
                        new KeyValuePair<string,DbType>("FCOSTAMT" ,System.Data.DbType.Decimal),
                        new KeyValuePair<string,DbType>("FDENTRYID" ,System.Data.DbType.Int64),
                        new KeyValuePair<string,DbType>("FBASICUNIT" ,System.Data.DbType.Int64),
                        new KeyValuePair<string,DbType>("FBILLIDSRC" ,System.Data.DbType.Int64),
                        new KeyValuePair<string,DbType>("FFORMIDSRC" ,System.Data.DbType.String)
                    };
        }

        /// <summary>
        /// 获取头表更新的字段
        /// </summary>
        /// <returns></returns>
        private List<KeyValuePair<string, System.Data.DbType>> GetHeadFieldByTwo()
        {
            // FID is the where key; the two dates are the set values in the header update.
            return new List<KeyValuePair<string, DbType>>()
            {
                new KeyValuePair<string,DbType>("FID",System.Data.DbType.Int64),
                new KeyValuePair<string,DbType>("FGETCOSTLASTEDDATE" ,System.Data.DbType.DateTime),
                new KeyValuePair<string,DbType>("FCOSTCALDATE" ,System.Data.DbType.DateTime)
            };
        }
        #endregion

        private void GetBillTypeName()
        {
            // Rebuilt on each save. Forms other than these six get an empty outbound type on their
            // cost rows.
            BillTypeName = new Dictionary<string, string>();
            BillTypeName["SAL_OUTSTOCK"] = ResManager.LoadKDString("销售出库单", "003018000032079", SubSystemType.FIN);
            BillTypeName["SAL_RETURNSTOCK"] = ResManager.LoadKDString("销售退料单", "003018000032073", SubSystemType.FIN);
            BillTypeName["SAL_INITOUTSTOCK"] = ResManager.LoadKDString("期初销售出库单", "003018000032087", SubSystemType.FIN);
            BillTypeName["STK_TRANSFEROUT"] = ResManager.LoadKDString("分步式调出单", "003018000032088", SubSystemType.FIN);
            BillTypeName["STK_TRANSFERIN"] = ResManager.LoadKDString("分步式调入单", "003018000032089", SubSystemType.FIN);
            BillTypeName["SUB_EXCONSUME"] = ResManager.LoadKDString("委外超耗单", "003184000022273", SubSystemType.FIN);
        }
    }
}
