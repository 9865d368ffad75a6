/*
 * Fetches cost for accounts-receivable bills and sales invoices and reports the outcome per bill.
 * The public entry points choose a path by intType: 1 works on receivable bills and any other
 * value works on invoices. Each path loads the bills' lines with their settlement types or
 * upstream links and splits them into groups. Each group goes to a grab object in a fixed order.
 * AddResult merges each group's per-line results into one map and records the lines that
 * succeeded, so later groups skip them. ConvertResult then turns the map into one OperateResult
 * per bill, and bills that fully succeeded go on to a cost-difference adjustment.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.AR.App.Core.ARCost;
using IxbeNo.FIN.AR.App.Core.ARCostFast;
using IxbeNo.FIN.AR.App.Core.CostDiff;
using IxbeNo.FIN.AR.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
namespace IxbeNo.FIN.AR.App.Core
{
    /// <summary>
    /// Service behind IARService with no instance state. Every method works only from its arguments
    /// and the database, and each grab, adjust or timely-schedule object is created fresh for the
    /// call that uses it.
    /// </summary>
    public class ARService : IARService
    {
        /// <summary>
        /// Form IDs of upstream outbound, return, settlement and consumption documents, joined by
        /// commas. Callers test membership with string.Contains on the upper-cased source type, so
        /// this is a substring check on the whole joined list rather than an exact match against
        /// one item.
        /// </summary>
        private const string CBBILLFORMIDS = "SAL_OUTSTOCK,SAL_RETURNSTOCK,SAL_INITOUTSTOCK,IOS_ARSETTLEMENT,SAL_CONSIGNMENTSETTLE,SUB_EXCONSUME";
        /// <summary>
        /// 发货结果追踪查询单据获取成本(核算组织申请单据成本刷新)
        /// </summary>
        public IOperationResult GetCost(Context ctx, long lngID, int intType)
        {
            // The subclass is chosen from intType and the bill header. The three properties below
            // are then set on whichever object comes back, before GetCostData runs.
            GetCost _getCost = GetCostClassObject(ctx, lngID, intType);
            _getCost.Ctx = ctx;
            _getCost.BillID = lngID;
            // The default accounting system is read again on each call, not cached.
            _getCost.DefaultAcctsys = CommonFunction.GetDefaultAccountSystemID(ctx);
            return _getCost.GetCostData();
        }

        private GetCost GetCostClassObject(Context ctx,long lngID,int intType)
        {
            // Type 2 means the ID belongs to an invoice, so no receivable header lookup is done.
            if (intType == 2)
            {
                return new GetCostByIV();
            }
            StringBuilder _sb = new StringBuilder();
            // The long ID is formatted straight into the SQL text, and only the three header
            // columns that decide the subclass are read.
            _sb.AppendFormat("select fsetaccounttype,fredblue,fbyverify from {0} where fid={1} ", "T_AR_RECEIVABLE", lngID);
            DynamicObjectCollection _dataCollection = DBUtils.ExecuteDynamicObject(ctx, _sb.ToString());
            if (_dataCollection != null && _dataCollection.Count > 0)
            {
                // Settlement type 3 with red/blue flag 1 selects GetCostByFFin. Only the first
                // returned row is checked.
                if (Convert.ToString(_dataCollection[0]["fsetaccounttype"]).Equals("3") && Convert.ToString(_dataCollection[0]["fredblue"]).Equals("1"))
                {
                    return new GetCostByFFin();
                }
                else if (Convert.ToString(_dataCollection[0]["fsetaccounttype"]).Equals("2") && Convert.ToString(_dataCollection[0]["fbyverify"]).Equals("2"))
                {
                    return new GetCostByHHook();
                }
                else if (Convert.ToString(_dataCollection[0]["fsetaccounttype"]).Equals("3") && Convert.ToString(_dataCollection[0]["fredblue"]).Equals("0"))
                {
                    return new GetCostByFin();
                }
            }           
            // Reached when no header row is found, when the settlement type is 1, or when none of
            // the combinations above match.
            return new GetCost();
        }

        /// <summary>
        /// Batch form that returns a map from bill ID text to whether every line of that bill got
        /// its cost. Duplicate IDs in lstBillID are removed before processing.
        /// </summary>
        public Dictionary<string, bool> GetCost(Context ctx, List<long> lstBillID,int intType)
        {
            //获取核算体系数据
            long defaultAccountSys = CommonFunction.GetDefaultAccountSystemID(ctx);
            Dictionary<string, bool> dicResult = new Dictionary<string, bool>();
            // Only 1 selects receivables. Every other value, not just 2, takes the invoice path.
            if (intType == 1)
            {
                IOperationResult result = GetCostForAR(ctx, lstBillID.Distinct().ToList(), defaultAccountSys);
                foreach (OperateResult ord in result.OperateResult)
                {
                    // Number holds the bill's internal ID as text, as set in ConvertResult. The
                    // indexer overwrites rather than throws if a number repeats.
                    dicResult[ord.Number] = ord.SuccessStatus;
                }              
            }
            else
            {
                IOperationResult result = GetCostForIV(ctx, lstBillID.Distinct().ToList(), defaultAccountSys);
                foreach (OperateResult ord in result.OperateResult)
                {
                    dicResult[ord.Number] = ord.SuccessStatus;
                }   
            }
            return dicResult;
        }

        /// <summary>
        /// 获取应收单成本
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstBillID"></param>
        /// <param name="defaultAccountSys"></param>
        /// <returns></returns>
        private IOperationResult GetCostForAR(Context ctx, List<long> lstBillID, long defaultAccountSys)
        {
            // Returned as a fresh, unfilled OperationResult when none of the requested bills is
            // found.
            IOperationResult returnResult = new OperationResult();
            // One row per bill line, carrying the header settlement type, red/blue flag and
            // fbyverify plus the line's own source type. This drives the grouping below.
            DynamicObjectCollection dyBillInfo = GetARBillInfoForDoc(ctx, lstBillID);
            if (dyBillInfo != null && dyBillInfo.Count > 0)
            {
                //获取成本
                Dictionary<long, Dictionary<long, GetCostResult>> retData = new Dictionary<long, Dictionary<long, GetCostResult>>();
                //一般应收单
                List<long> dataNormal = dyBillInfo.Where(p => Convert.ToString(p["FSetAccountType"]) == "1").Select(p => Convert.ToInt64(p["FID"])).Distinct().ToList();
                if (dataNormal.Count > 0)
                {
                    // Grab receives both the bill IDs and the line details keyed by bill. The
                    // empty list means no line is excluded.
                    Grab normalAr = new Grab(ctx, dataNormal, GetARBillInfo(ctx, dataNormal, new List<string>()));
                    normalAr.DefaultAcctsys = CommonFunction.GetDefaultAccountSystemID(ctx);
                    // Result shape used throughout: bill ID → (entry ID → per-line result).
                    Dictionary<long, Dictionary<long, GetCostResult>> result = normalAr.GetCost();
                    foreach (var kv in result)
                    {
                        retData.Add(kv.Key, kv.Value);
                    }
                }

                //挂账
                List<DynamicObject> dataHook = dyBillInfo.Where(p => Convert.ToString(p["FSetAccountType"]) == "2").ToList();
                if (dataHook != null && dataHook.Count > 0)
                {
                    Dictionary<long, Dictionary<long, GetCostResult>> result = GetCostForHookAR(ctx, dataHook, defaultAccountSys);
                    foreach (var kv in result)
                    {
                        retData.Add(kv.Key, kv.Value);
                    }
                }

                //财务应收单
                List<DynamicObject> dataFin = dyBillInfo.Where(p => Convert.ToString(p["FSetAccountType"]) == "3").ToList();
                if (dataFin != null && dataFin.Count > 0)
                {
                    Dictionary<long, Dictionary<long, GetCostResult>> result = GetCostForFinAR(ctx, dataFin, defaultAccountSys);
                    foreach (var kv in result)
                    {
                        retData.Add(kv.Key, kv.Value);
                    }
                }

                // Bills are ordered by the bill number of their first entry and rebuilt into a
                // dictionary. ConvertResult walks it to build one OperateResult per bill.
                returnResult = ConvertResult(retData.OrderBy(x => x.Value.Select(p => p.Value.BillNo).FirstOrDefault()).ToDictionary(x => x.Key, y => y.Value));

                // Runs after conversion because the adjustment is driven by which bills
                // ConvertResult marked as successful.
                CostDiffForAR(ctx, returnResult, dyBillInfo, defaultAccountSys);
            }
            return returnResult;
        }

        /// <summary>
        /// Collects the bills whose OperateResult succeeded and runs AdjustAR on them.
        /// ConvertResult marks a bill successful only when none of its lines failed, so partly
        /// costed bills are not adjusted.
        /// </summary>
        private void CostDiffForAR(Context ctx, IOperationResult result, DynamicObjectCollection docBillInfo, long defaultAccountSys)
        {
            if (result != null && result.OperateResult != null && result.OperateResult.Count > 0)
            {
                List<long> success = new List<long>();
                foreach (OperateResult o in result.OperateResult)
                {
                    if (o.SuccessStatus)
                    {
                        // Number was written from the bill ID, so it converts back to the long
                        // key.
                        success.Add(Convert.ToInt64(o.Number));
                    }
                }
                // Nothing is adjusted when no bill fully succeeded.
                if (success.Count > 0)
                {
                    AdjustAR ajustObj = new AdjustAR(ctx, success.Distinct().ToList());
                    ajustObj.DefaultAcctsys = defaultAccountSys;
                    ajustObj.Execute();
                }
            }
        }

        /// <summary>
        /// 挂账应收单获取成本
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstBillInfo"></param>
        /// <returns></returns>
        private Dictionary<long, Dictionary<long, GetCostResult>> GetCostForHookAR(Context ctx, List<DynamicObject> lstBillInfo, long defaultAccountSys)
        {
            Dictionary<long, Dictionary<long, GetCostResult>> result = new Dictionary<long, Dictionary<long, GetCostResult>>();

            // Hook bills whose fbyverify is anything but 2 take the ordinary Grab path, the same
            // one used for settlement type 1 receivables.
            List<long> dataNormalHook = lstBillInfo.Where(p => Convert.ToString(p["fbyverify"]) != "2").Select(p => Convert.ToInt64(p["FID"])).Distinct().ToList();
            if (dataNormalHook != null && dataNormalHook.Count > 0)
            {
                Grab grabObj = new Grab(ctx, dataNormalHook, GetARBillInfo(ctx, dataNormalHook, new List<string>()));
                grabObj.DefaultAcctsys = defaultAccountSys;
                Dictionary<long, Dictionary<long, GetCostResult>> returnData = grabObj.GetCost();
                foreach (var datarow in returnData)
                {
                    result.Add(datarow.Key, datarow.Value);
                }
            }

            // fbyverify 2 selects GrabByRedHook. fbyverify is a header column, so a bill goes to
            // one branch only and result.Add sees each key once.
            List<long> dataRedHook = lstBillInfo.Where(p => Convert.ToString(p["fbyverify"]) == "2").Select(p => Convert.ToInt64(p["FID"])).Distinct().ToList();
            if (dataRedHook != null && dataRedHook.Count > 0)
            {
                GrabByRedHook grabByRedHookObj = new GrabByRedHook(ctx, dataRedHook, GetARBillInfo(ctx, dataRedHook, new List<string>()));
                grabByRedHookObj.DefaultAcctsys = defaultAccountSys;
                Dictionary<long, Dictionary<long, GetCostResult>> returnData = grabByRedHookObj.GetCost();
                foreach (var datarow in returnData)
                {
                    result.Add(datarow.Key, datarow.Value);
                }
            }
            return result;
        }

        /// <summary>
        /// 财务应收单获取成本
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstBillInfo"></param>
        /// <returns></returns>
        private Dictionary<long, Dictionary<long, GetCostResult>> GetCostForFinAR(Context ctx, List<DynamicObject> lstBillInfo, long defaultAccountSys)
        {
            Dictionary<long, Dictionary<long, GetCostResult>> result = new Dictionary<long, Dictionary<long, GetCostResult>>();
            // Keys of the form "fid&entryid" for lines that have already got their cost. Every
            // later step skips them, so the order of the four steps decides which grabber handles
            // a line.
            List<string> lstHavedGet = new List<string>();

            //红应收
            List<long> dataArRed = lstBillInfo.Where(p => Convert.ToString(p["fredblue"]) == "1").Select(p => Convert.ToInt64(p["FID"])).Distinct().ToList();
            Dictionary<long, Dictionary<long, GetCostResult>> returnData;
            if (dataArRed != null && dataArRed.Count > 0)
            {
                // lstHavedGet is still empty here, so every line of these bills is loaded.
                GrabByFFin grabObj = new GrabByFFin(ctx, dataArRed, GetARBillInfo(ctx, dataArRed, lstHavedGet));
                grabObj.DefaultAcctsys = defaultAccountSys;
                returnData = grabObj.GetCost();
                // Only successful lines are recorded. Failed red lines stay open and can be picked
                // up again by the final catch-all step.
                lstHavedGet.AddRange(AddResult(result, returnData));
            }

            //来源为应收单的蓝字应收
            List<long> dataAr = lstBillInfo.Where(p => !lstHavedGet.Contains(string.Format("{0}&{1}", p["FID"], p["FEntryID"])) && Convert.ToString(p["fredblue"]) != "1" && Convert.ToString(p["fsourcetype"]) == "AR_receivable").Select(p => Convert.ToInt64(p["FID"])).Distinct().ToList();
            if (dataAr != null && dataAr.Count > 0)
            {
                // GetARBillInfo drops lines already in lstHavedGet, but it still passes the bill's
                // other open lines, not only those matching this step's source type.
                GrabByFin71 grabObj = new GrabByFin71(ctx, dataAr, GetARBillInfo(ctx, dataAr, lstHavedGet));
                grabObj.DefaultAcctsys = defaultAccountSys;
                returnData = grabObj.GetCost();
                lstHavedGet.AddRange(AddResult(result, returnData));
            }

            // Step 3: blue, still-open lines whose source form ID is found in CBBILLFORMIDS go to
            // GrabByFinFromOutBill.
            List<long> dataBill = lstBillInfo.Where(p => !lstHavedGet.Contains(string.Format("{0}&{1}", p["FID"], p["FEntryID"])) && Convert.ToString(p["fredblue"]) != "1" && CBBILLFORMIDS.Contains(Convert.ToString(p["fsourcetype"]).ToUpperInvariant())).Select(p => Convert.ToInt64(p["FID"])).Distinct().ToList();
            if (dataBill != null && dataBill.Count > 0)
            {
                GrabByFinFromOutBill grabObj = new GrabByFinFromOutBill(ctx, dataBill, GetARBillInfo(ctx, dataBill, lstHavedGet));
                grabObj.DefaultAcctsys = defaultAccountSys;
                returnData = grabObj.GetCost();
                lstHavedGet.AddRange(AddResult(result, returnData));
            }

            // Step 4: every line still not costed, red or blue and of any source type, goes to
            // GrabByFin72. For example, a red line that failed in step 1 is skipped by steps 2 and
            // 3 (both need fredblue other than 1) and is retried here.
            List<long> dataOther = lstBillInfo.Where(p => !lstHavedGet.Contains(string.Format("{0}&{1}", p["FID"], p["FEntryID"]))).Select(p => Convert.ToInt64(p["FID"])).Distinct().ToList();
            if (dataOther != null && dataOther.Count > 0)
            {
                GrabByFin72 grabObj = new GrabByFin72(ctx, dataOther, GetARBillInfo(ctx, dataOther, lstHavedGet));
                grabObj.DefaultAcctsys = defaultAccountSys;
                Dictionary<long, Dictionary<long, GetCostResult>> costResult = grabObj.GetCost();
                lstHavedGet.AddRange(AddResult(result, costResult));
            }
            return result;
        }

        /// <summary>
        /// 将获取成功的单据行加入到总返回结果
        /// </summary>
        /// <param name="returnData"></param>
        /// <param name="returnDataSub"></param>
        /// <returns></returns>
        private List<string> AddResult(Dictionary<long, Dictionary<long, GetCostResult>> returnData, Dictionary<long, Dictionary<long, GetCostResult>> returnDataSub)
        {
            List<string> lstReturn = new List<string>();
            foreach (var rowData in returnDataSub) //循环来源返回数据
            {
                foreach (var rowLine in rowData.Value) //循环来源返回数据
                {
                    if (returnData.ContainsKey(rowData.Key))
                    {
                        if (returnData[rowData.Key].ContainsKey(rowLine.Key))
                        {
                            // A success overrides an earlier failure by setting IsSuccess on the
                            // stored object, while the stored bill number, sequence and message
                            // type stay as first recorded. An earlier success is kept even if this
                            // pass failed.
                            if (!returnData[rowData.Key][rowLine.Key].IsSuccess && rowLine.Value.IsSuccess)
                            {//本次获取成功的，替换历史数据中的值
                                returnData[rowData.Key][rowLine.Key].IsSuccess = true;
                            }
                        }
                        else
                        {
                            // New line under a bill already in the map, keyed by the result's
                            // FEntryID.
                            returnData[rowData.Key][rowLine.Value.FEntryID] = new GetCostResult(rowLine.Value.BillNo, rowLine.Value.FEntryID, rowLine.Value.FSeq, rowLine.Value.IsSuccess, rowLine.Value.HsBillNo, rowLine.Value.MsgType);
                        }
                    }
                    else
                    {
                        // First result for this bill: a fresh inner map holding a copy of the
                        // line.
                        Dictionary<long, GetCostResult> dataAddItem = new Dictionary<long, GetCostResult>();
                        dataAddItem[rowLine.Key] = new GetCostResult(rowLine.Value.BillNo, rowLine.Value.FEntryID, rowLine.Value.FSeq, rowLine.Value.IsSuccess, rowLine.Value.HsBillNo, rowLine.Value.MsgType);
                        returnData[rowData.Key] = dataAddItem;
                    }
                    // Reported even when the line had already succeeded earlier. The duplicate key
                    // does not change later Contains checks. Example: bill 1001, entry 5
                    // succeeding gives "1001&5".
                    if (rowLine.Value.IsSuccess) //获取成功的，将单据内码+“&”+单据体内码加入到返回列表中
                    {
                        lstReturn.Add(string.Format("{0}&{1}", rowData.Key, rowLine.Value.FEntryID));
                    }
                }
            }
            return lstReturn;
        }


        /// <summary>
        /// Reads one row per receivable line (header fields plus entry ID, sequence and source
        /// type) for the given bills, ordered by bill and then entry.
        /// </summary>
        private DynamicObjectCollection GetARBillInfoForDoc(Context ctx, List<long> lstBillID)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat("select t1.fid,t1.fbillno,t1.fsetaccounttype,t1.fredblue,t1.fbyverify,t3.fentryid,t3.fseq,t3.fsourcetype ");
            sbSql.AppendFormat("from T_AR_RECEIVABLE t1 ");
            // fn_StrSplit turns the single integer-table parameter into a row source of IDs, so
            // any number of bills goes in one parameter. lstBillID.Count feeds only the
            // cardinality hint.
            sbSql.AppendFormat("  inner join (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FID, ',',1)) b) tid on t1.FID=tid.FID ", lstBillID.Count);
            sbSql.AppendFormat("inner join T_AR_RECEIVABLEENTRY t3 on t1.fid=t3.fid ");
            sbSql.AppendFormat("order by t1.fid,t3.fentryid ");

            List<SqlParam> lstParam = new List<SqlParam>();
            lstParam.Add(
                        new SqlParam(
                            "@FID",
                            KDDbType.udt_inttable,
                            lstBillID.ToArray()
                        )
             );
            DBUtils.ExecuteDynamicObject(ctx, sbSql.ToString(), null, null, CommandType.Text, lstParam.ToArray());
            return DBUtils.ExecuteDynamicObject(ctx, sbSql.ToString(), null, null, CommandType.Text, lstParam.ToArray());
        }

        /// <summary>
        /// 获取应收单成本计算基本信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstBillID"></param>
        /// <returns></returns>
        private Dictionary<long, List<DynamicObject>> GetARBillInfo(Context ctx, List<long> lstBillID,List<string> lstHavedGet)
        {
            // Loads the costing fields for every line of the given bills, including the amount
            // precision of the main book currency. It drops lines already in lstHavedGet and
            // groups the rest by bill ID. Because the joins are inner joins, a line with no _O
            // row, finance row or matching currency yields no row.
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat("select t1.fid,t1.fbillno,t1.fdocumentstatus,t3.fopenstatus,t1.FSETTLEORGID, cur.FAMOUNTDIGITS, ");
            sbSql.AppendFormat("       t3.FENTRYID,t3.fseq,t3.FMaterialID,t3.FPRICEUNITID,t3.FPRICEQTY,t3.FBASICUNITID,t1.FIsWriteOff,t1.FMatchMethodID, ");
            sbSql.AppendFormat("       t1.fsetaccounttype,t1.fbusinesstype,t1.fbilltypeid,t1.fredblue,t1.fbyverify,t3.fsourcetype,t4.FPARENTROWID,t4.FROWID ");
            sbSql.AppendFormat("from T_AR_RECEIVABLE t1 ");
            sbSql.AppendFormat("  inner join (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FID, ',',1)) b) tid on t1.FID=tid.FID ", lstBillID.Count);
            sbSql.AppendFormat("inner join T_AR_RECEIVABLEFIN t2 on t1.fid=t2.fid ");
            sbSql.AppendFormat("inner join T_AR_RECEIVABLEENTRY t3 on t1.fid=t3.fid ");
            sbSql.AppendFormat("inner join T_AR_RECEIVABLEENTRY_O t4 on t3.fid=t4.fid and t3.fentryid=t4.fentryid ");
            sbSql.AppendFormat("inner join T_BD_CURRENCY cur on t2.FMAINBOOKSTDCURRID=cur.FCURRENCYID ");
            sbSql.AppendFormat("order by t1.fid,t3.fentryid ");

            List<SqlParam> lstParam = new List<SqlParam>();
            lstParam.Add(
                        new SqlParam(
                            "@FID",
                            KDDbType.udt_inttable,
                            lstBillID.ToArray()
                        )
             );
            DynamicObjectCollection arCollection= DBUtils.ExecuteDynamicObject(ctx, sbSql.ToString(), null, null, CommandType.Text, lstParam.ToArray());
            Dictionary<long, List<DynamicObject>> returnData = new Dictionary<long, List<DynamicObject>>();
            if (arCollection != null && arCollection.Count > 0)
            {
                // Keys use the same "fid&entryid" format as AddResult. A bill whose lines are all
                // excluded gets no key at all.
                List<DynamicObject> lstData = arCollection.Where(x => !lstHavedGet.Contains(string.Format("{0}&{1}", x["fid"], x["FENTRYID"]))).ToList();
                if (lstData != null && lstData.Count > 0)
                {
                    foreach (DynamicObject rdata in lstData)
                    {
                        // Rows arrive ordered by fid and then entry ID, so each bill's list keeps
                        // entry order.
                        long fid = Convert.ToInt64(rdata["FID"]);
                        if (returnData.ContainsKey(fid))
                        {
                            returnData[fid].Add(rdata);
                        }
                        else
                        {
                            List<DynamicObject> lstTempData = new List<DynamicObject>();
                            lstTempData.Add(rdata);
                            returnData[fid] = lstTempData;
                        }
                    }
                }
            }
            return returnData;
        }


        /// <summary>
        /// 销售出库单/红蓝发票获取成本
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstBillID"></param>
        /// <param name="defaultAccountSys"></param>
        /// <returns></returns>
        private IOperationResult GetCostForIV(Context ctx, List<long> lstBillID, long defaultAccountSys)
        {
            IOperationResult returnResult = new OperationResult();
            // One row per invoice line and upstream link. FUp1 fields describe the receivable the
            // invoice line came from, and FUp2 fields describe the receivable that receivable came
            // from. A missing link leaves those fields empty.
            DynamicObjectCollection dyBillInfo = GetIVFromDataForDoc(ctx, lstBillID);
            if (dyBillInfo != null && dyBillInfo.Count > 0)
            {
                Dictionary<long, Dictionary<long, GetCostResult>> retData = new Dictionary<long, Dictionary<long, GetCostResult>>(); ;
                // Same skip-list scheme as GetCostForFinAR, scoped to this invoice run.
                List<string> lstHavedGet = new List<string>();
                // Group A: lines whose direct upstream receivable has settlement type 3 go through
                // the four-step GetCostForIVFromFin.
                List<DynamicObject> dataAr7 = dyBillInfo.Where(p => Convert.ToString(p["FUp1SetAccountType"]) == "3").ToList();
                if (dataAr7 != null && dataAr7.Count > 0)
                {
                    Dictionary<long, Dictionary<long, GetCostResult>> result = GetCostForIVFromFin(ctx, dataAr7, defaultAccountSys);
                    // GetCostForIVFromFin keeps its own skip list. Its successes reach this outer
                    // list only through AddResult here.
                    lstHavedGet.AddRange(AddResult(retData, result));
                }
                // Group B: still-open lines linked to a settlement type 1 receivable go to
                // GrabByIV10.
                List<long> dataAr10 = dyBillInfo.Where(p => !lstHavedGet.Contains(string.Format("{0}&{1}", p["FID"], p["FENTRYID"])) && Convert.ToString(p["FUp1SetAccountType"]) == "1" && Convert.ToString(p["FUp1TableName"]).ToUpperInvariant().Contains("T_AR_RECEIVABLEENTRY")).Select(p => Convert.ToInt64(p["FID"])).Distinct().ToList();
                if (dataAr10 != null && dataAr10.Count > 0)
                {
                    GrabByIV10 grabObj = new GrabByIV10(ctx, dataAr10, GetIVBillInfo(ctx, dataAr10,lstHavedGet));
                    grabObj.DefaultAcctsys = defaultAccountSys;
                    Dictionary<long, Dictionary<long, GetCostResult>> result = grabObj.GetCost();
                    lstHavedGet.AddRange(AddResult(retData, result));
                }
                // Group C: still-open lines linked from another invoice line (source table
                // T_IV_SALESICENTRY) go to GrabByRedIV, whatever the FUp1 settlement type.
                List<long> dataSalesIc = dyBillInfo.Where(p => !lstHavedGet.Contains(string.Format("{0}&{1}", p["FID"], p["FENTRYID"])) && Convert.ToString(p["FUp1TableName"]).ToUpperInvariant().Contains("T_IV_SALESICENTRY")).Select(p => Convert.ToInt64(p["FID"])).Distinct().ToList();
                if (dataSalesIc != null && dataSalesIc.Count > 0)
                {
                    GrabByRedIV grabObj = new GrabByRedIV(ctx, dataSalesIc, GetIVBillInfo(ctx, dataSalesIc, lstHavedGet));
                    grabObj.DefaultAcctsys = defaultAccountSys;
                    Dictionary<long, Dictionary<long, GetCostResult>> result = grabObj.GetCost();
                    lstHavedGet.AddRange(AddResult(retData, result));
                }
                // Group D: every remaining line goes to GrabByIV10No, including lines with no
                // upstream link and lines that failed earlier.
                List<long> dataOther = dyBillInfo.Where(p => !lstHavedGet.Contains(string.Format("{0}&{1}", p["FID"], p["FENTRYID"]))).Select(p => Convert.ToInt64(p["FID"])).Distinct().ToList();

                if (dataOther != null && dataOther.Count > 0)
                {
                    GrabByIV10No grabObj = new GrabByIV10No(ctx, dataOther, GetIVBillInfo(ctx, dataOther, lstHavedGet));
                    grabObj.DefaultAcctsys = defaultAccountSys;
                    Dictionary<long, Dictionary<long, GetCostResult>> result = grabObj.GetCost();
                    lstHavedGet.AddRange(AddResult(retData, result));
                }
                // Same ordering and conversion as the receivable path.
                returnResult = ConvertResult (retData.OrderBy(x => x.Value.Select(p => p.Value.BillNo).FirstOrDefault()).ToDictionary(x => x.Key, y => y.Value));

                // Invoices that fully succeeded then go to AdjustIV.
                CostDiffForIV(ctx, returnResult, dyBillInfo, defaultAccountSys);

            }
            return returnResult;
        }

        /// <summary>
        /// Invoice counterpart of CostDiffForAR. Only bills whose every line succeeded are passed
        /// to AdjustIV, and nothing runs when there are none.
        /// </summary>
        private void CostDiffForIV(Context ctx, IOperationResult result, DynamicObjectCollection docBillInfo, long defaultAccountSys)
        {
            if (result != null && result.OperateResult != null && result.OperateResult.Count > 0)
            {
                List<long> success = new List<long>();
                foreach (OperateResult o in result.OperateResult)
                {
                    if (o.SuccessStatus)
                    {
                        success.Add(Convert.ToInt64(o.Number));
                    }
                }
                if (success.Count > 0)
                {
                    AdjustIV ajustObj = new AdjustIV(ctx, success.Distinct().ToList());
                    ajustObj.DefaultAcctsys = defaultAccountSys;
                    ajustObj.Execute();
                }
            }
        }

        /// <summary>
        /// 获取基于7.1来源的发票的成本
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstBillInfo"></param>
        /// <param name="defaultAccountSys"></param>
        /// <returns></returns>
        private Dictionary<long, Dictionary<long, GetCostResult>> GetCostForIVFromFin(Context ctx, List<DynamicObject> lstBillInfo, long defaultAccountSys)
        {
            Dictionary<long, Dictionary<long, GetCostResult>> result = new Dictionary<long, Dictionary<long, GetCostResult>>();
            // Local skip list, so each step below excludes lines already costed by an earlier
            // step.
            List<string> lstHavedGet = new List<string>();
            //1.上游单据为红字应收(或是应收被反审核)
            List<long> dataArRed = lstBillInfo.Where(p => Convert.ToString(p["FUp1SetAccountType"]) == "3" && Convert.ToString(p["FUp1RedBlue"]) == "1" && Convert.ToString(p["FUp1TableName"]).ToUpperInvariant().Contains("T_AR_RECEIVABLEENTRY")
            && Convert.ToString(p["FUp2SetAccountType"]) == "3" && Convert.ToString(p["FUp2TableName"]).ToUpperInvariant().Contains("T_AR_RECEIVABLEENTRY") && Convert.ToString(p["FUp2RedBlue"]) == "0").Select(p => Convert.ToInt64(p["FID"])).Distinct().ToList();
            if (dataArRed != null && dataArRed.Count > 0)
            {
                // lstHavedGet is empty at this point, so no lines are excluded.
                GrabByIVFromRedFin grabObj = new GrabByIVFromRedFin(ctx, dataArRed, GetIVBillInfo(ctx, dataArRed, lstHavedGet));
                grabObj.DefaultAcctsys = defaultAccountSys;
                Dictionary<long, Dictionary<long, GetCostResult>> data = grabObj.GetCost();
                lstHavedGet.AddRange(AddResult(result, data));
            }

            //2.上游单据为应收(根据发票来源，逆推截取阶段，取截取阶段对应的支取阶段的单据;用红字信息表做明细来源，通过明细的出库单内码及单据体关联信息计算
            List<DynamicObject> dataArRset = lstBillInfo.Where(p => !lstHavedGet.Contains(string.Format("{0}&{1}", p["FID"], p["FENTRYID"]))
                && Convert.ToString(p["FUp1SetAccountType"]) == "3" && Convert.ToString(p["FUp1TableName"]).ToUpperInvariant().Contains("T_AR_RECEIVABLEENTRY")
                && Convert.ToString(p["FUp2SetAccountType"]) == "2" && Convert.ToString(p["FUp2TableName"]).ToUpperInvariant().Contains("T_AR_RECEIVABLEENTRY")).ToList();
            if (dataArRset != null && dataArRset.Count > 0)
            {
                List<long> lstBillID = dataArRset.Select(p => Convert.ToInt64(p["FID"])).Distinct().ToList();
                // The entry IDs restrict GetIVBillInfo to the lines that matched this step, so
                // other lines on the same invoice stay open for later steps.
                List<long> lstEntryID = dataArRset.Select(p => Convert.ToInt64(p["FENTRYID"])).Distinct().ToList();
                GrabByIV71 grabObj = new GrabByIV71(ctx, lstBillID, GetIVBillInfo(ctx, lstBillID, lstHavedGet, lstEntryID));
                grabObj.DefaultAcctsys = defaultAccountSys;
                Dictionary<long, Dictionary<long, GetCostResult>> data = grabObj.GetCost();
                lstHavedGet.AddRange(AddResult(result, data));
            }

            //3.上游单据为应收(从生成应收单到销售出库单,直接取发票的出库单). 
            List<DynamicObject> dataArRse = lstBillInfo.Where(p => !lstHavedGet.Contains(string.Format("{0}&{1}", p["FID"], p["FENTRYID"]))
                && Convert.ToString(p["FUp1SetAccountType"]) == "3" && Convert.ToString(p["FUp1TableName"]).ToUpperInvariant().Contains("T_AR_RECEIVABLEENTRY") && CBBILLFORMIDS.Contains(Convert.ToString(p["FUp1SourceType"]).ToUpperInvariant())).ToList();
            if (dataArRse != null && dataArRse.Count > 0)
            {
                List<long> lstBillID = dataArRse.Select(p => Convert.ToInt64(p["FID"])).Distinct().ToList();
                List<long> lstEntryID = dataArRse.Select(p => Convert.ToInt64(p["FENTRYID"])).Distinct().ToList();
                GrabByIVFromOutBill grabObj = new GrabByIVFromOutBill(ctx, lstBillID, GetIVBillInfo(ctx, lstBillID, lstHavedGet, lstEntryID));
                grabObj.DefaultAcctsys = defaultAccountSys;
                Dictionary<long, Dictionary<long, GetCostResult>> data = grabObj.GetCost();
                lstHavedGet.AddRange(AddResult(result, data));
            }

            //4.上游单据为应收(生成应收单下推,从应收单取）
            List<DynamicObject> dataGenAr = lstBillInfo.Where(p => !lstHavedGet.Contains(string.Format("{0}&{1}", p["FID"], p["FENTRYID"]))
                && Convert.ToString(p["FUp1SetAccountType"]) == "3" && Convert.ToString(p["FUp1TableName"]).ToUpperInvariant().Contains("T_AR_RECEIVABLEENTRY") && !CBBILLFORMIDS.Contains(Convert.ToString(p["FUp1SourceType"]).ToUpperInvariant())
                && Convert.ToString(p["FUp2SetAccountType"]) == string.Empty).ToList();
            if (dataGenAr != null && dataGenAr.Count > 0)
            {
                List<long> lstBillID = dataGenAr.Select(p => Convert.ToInt64(p["FID"])).Distinct().ToList();
                List<long> lstEntryID = dataGenAr.Select(p => Convert.ToInt64(p["FENTRYID"])).Distinct().ToList();
                GrabByIV72 grabObj = new GrabByIV72(ctx, lstBillID, GetIVBillInfo(ctx, lstBillID, lstHavedGet, lstEntryID));
                grabObj.DefaultAcctsys = defaultAccountSys;
                Dictionary<long, Dictionary<long, GetCostResult>> data = grabObj.GetCost();
                lstHavedGet.AddRange(AddResult(result, data));
            }
            return result;
        }



        /// <summary>
        /// Invoice counterpart of GetARBillInfo, with the same grouped-by-bill shape and
        /// lstHavedGet filter plus an optional entry-ID filter. When lstBillEntryID is null or
        /// empty, every open line passes.
        /// </summary>
        private Dictionary<long, List<DynamicObject>> GetIVBillInfo(Context ctx, List<long> lstBillID, List<string> lstHavedGet,List<long> lstBillEntryID=null)
        {
            StringBuilder sbSql = new StringBuilder();
            // Receivable-only columns are filled with constants so the rows carry the same column
            // names as GetARBillInfo rows. The invoice line's source bill type is exposed as
            // fsourcetype.
            sbSql.AppendFormat("select t1.fid,t1.fbillno,t1.fdocumentstatus,t3.fopenstatus,t1.FSETTLEORGID, cur.FAMOUNTDIGITS,'0' as FSETACCOUNTTYPE,'0' as FBYVERIFY,' ' as fbusinesstype,' ' as fbilltypeid, ");
            sbSql.AppendFormat("       t3.FENTRYID,t3.fseq,t3.FMaterialID,t3.FPRICEUNITID,t3.FPRICEQTY,t3.FBASICUNITID,t3.FSRCBILLTYPEID as fsourcetype,t4.FPARENTROWID,t4.FROWID, ");
            sbSql.AppendLine("         ' ' as FIsWriteOff,0 as FMatchMethodID ");
            sbSql.AppendFormat("from T_IV_SALESIC t1 ");
            sbSql.AppendFormat("  inner join (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FID, ',',1)) b) tid on t1.FID=tid.FID ", lstBillID.Count);
            sbSql.AppendFormat("inner join T_IV_SALESICENTRY t3 on t1.fid=t3.fid ");
            sbSql.AppendFormat("inner join T_IV_SALESICENTRY_O t4 on t3.fid=t4.fid and t3.fentryid=t4.fentryid ");
            // Currency precision comes from the invoice header's main book currency.
            sbSql.AppendFormat("inner join T_BD_CURRENCY cur on t1.FMAINBOOKSTDCURRID=cur.FCURRENCYID ");
            sbSql.AppendFormat("order by t1.fid,t3.fentryid ");

            List<SqlParam> lstParam = new List<SqlParam>();
            lstParam.Add(
                        new SqlParam(
                            "@FID",
                            KDDbType.udt_inttable,
                            lstBillID.ToArray()
                        )
             );
             
            DynamicObjectCollection arCollection = DBUtils.ExecuteDynamicObject(ctx, sbSql.ToString(), null, null, CommandType.Text, lstParam.ToArray());
            Dictionary<long, List<DynamicObject>> returnData = new Dictionary<long, List<DynamicObject>>();
            if (arCollection != null && arCollection.Count > 0)
            {
                List<DynamicObject> lstData = arCollection.Where(x => !lstHavedGet.Contains(string.Format("{0}&{1}", x["fid"], x["FENTRYID"]))).ToList();
                if (lstData != null && lstData.Count > 0)
                {
                    bool blFind = false;
                    foreach (DynamicObject rdata in lstData)
                    {
                        if (lstBillEntryID != null && lstBillEntryID.Count > 0)
                        {
                            // Entry IDs are matched against the whole list gathered across all
                            // selected invoices, not per invoice.
                            blFind = lstBillEntryID.Contains(Convert.ToInt64(rdata["FENTRYID"]));
                        }
                        else
                        {
                            blFind = true;
                        }
                        if (blFind)
                        {
                            long fid = Convert.ToInt64(rdata["FID"]);
                            if (returnData.ContainsKey(fid))
                            {
                                returnData[fid].Add(rdata);
                            }
                            else
                            {
                                List<DynamicObject> lstTempData = new List<DynamicObject>();
                                lstTempData.Add(rdata);
                                returnData[fid] = lstTempData;
                            }
                        }
                    }
                }
            }
            return returnData;

        }

        /// <summary>
        /// 获取销售/退货出库单以及发票的成本信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstBillID"></param>
        /// <returns></returns>
        private DynamicObjectCollection GetIVFromDataForDoc(Context ctx, List<long> lstBillID)
        {
            // Follows two link levels with left joins: invoice line → link row → upstream
            // receivable line and header → that line's link row → its source receivable line and
            // header. An invoice line with several link rows appears several times. A line with no
            // link still appears once, with the upstream fields empty.
            StringBuilder strSb = new StringBuilder();
            strSb.AppendFormat("select t1.FID,t1.FBILLNO,t2.FENTRYID,t2.fseq,t3.FSOURCETYPE as FUp1SourceType,t5.FSOURCETYPE as FUp2SourceType,t4.FSETACCOUNTTYPE as FUp1SetAccountType, ");
            strSb.AppendFormat("t4.FREDBLUE as FUp1RedBlue, ");
            strSb.AppendFormat("t6.FSETACCOUNTTYPE as FUp2SetAccountType,t6.FREDBLUE as FUp2RedBlue,lk.FSTABLENAME as FUp1TableName,lkr.FSTABLENAME as FUp2TableName ");
            strSb.AppendFormat("from T_IV_SALESIC t1 ");
            strSb.AppendFormat("  inner join (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FID, ',',1)) b) tid on t1.FID=tid.FID ", lstBillID.Count);
            strSb.AppendFormat("inner join T_IV_SALESICENTRY t2 on t1.FID=t2.FID ");
            strSb.AppendFormat("left join T_IV_SALESICENTRY_LK lk on lk.FENTRYID=t2.FENTRYID ");
            strSb.AppendFormat("left join T_AR_RECEIVABLEENTRY t3 on lk.FSBILLID=t3.FID and lk.FSID=t3.FENTRYID ");
            strSb.AppendFormat("left join T_AR_RECEIVABLE t4 on t3.FID=t4.FID ");
            strSb.AppendFormat("left join T_AR_RECEIVABLEENTRY_LK lkr on lkr.FENTRYID =t3.FENTRYID ");
            strSb.AppendFormat("left join T_AR_RECEIVABLEENTRY t5 on t5.FID=lkr.FSBILLID and t5.FENTRYID =lkr.FSID ");
            strSb.AppendFormat("left join T_AR_RECEIVABLE t6 on t6.FID =t5.FID ");
            strSb.AppendFormat("order by t1.FID,t2.FENTRYID ");
            List<SqlParam> lstParam = new List<SqlParam>();
            lstParam.Add(
                        new SqlParam(
                            "@FID",
                            KDDbType.udt_inttable,
                            lstBillID.ToArray()
                        )
             );
            return DBUtils.ExecuteDynamicObject(ctx, strSb.ToString(), null, null, CommandType.Text, lstParam.ToArray());
        }



        /// <summary>
        /// 及时调度（获取实时成本调用方法）
        /// </summary>
        /// <param name="ctx">上下文</param>       
        /// <returns></returns>
        public IOperationResult RunByTimelyGetCost(Context ctx, List<DynamicObject> autoTimeData, bool isAuto)
        {
            // A new service object is created per call and the work is delegated to it, with
            // isAuto passed through unchanged.
            TimelyGetCost.TimelyGetCostService timelyGetCost = new TimelyGetCost.TimelyGetCostService();

            return timelyGetCost.RunByTimelyGetCost(ctx, autoTimeData, isAuto);
        }

        /// <summary>
        /// 查询及时调度获取成本日志单据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="fid"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetTimelyGetCostData(Context ctx, String fid)
        {
            // Delegates the log lookup by fid to a fresh TimelyGetCostService.
            TimelyGetCost.TimelyGetCostService timelyGetCost = new TimelyGetCost.TimelyGetCostService();
            return timelyGetCost.GetTimelyGetCostData(ctx, fid);
        }
        /// <summary>
        /// 查询及时获取成本调度执行结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="timelyIds"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetResultMsg(Context ctx, List<Int64> timelyIds)
        {
            // Delegates the result lookup for the given schedule IDs to a fresh
            // TimelyGetCostService.
            TimelyGetCost.TimelyGetCostService timelyGetCost = new TimelyGetCost.TimelyGetCostService();

            return timelyGetCost.GetResultMsg(ctx, timelyIds);
        }

        /// <summary>
        /// Same dispatch as the batch GetCost, but returns the full IOperationResult with names and
        /// messages instead of a success map. intType 1 means receivables, and any other value
        /// means invoices.
        /// </summary>
        public IOperationResult GetCostPlus(Context ctx, List<long> lstBillID, int intType)
        {
            //获取核算体系数据
            long defaultAccountSys = CommonFunction.GetDefaultAccountSystemID(ctx);
            IOperationResult retResult = null;

            if (intType == 1)
            {
                retResult = GetCostForAR(ctx, lstBillID.Distinct().ToList(), defaultAccountSys);
            }
            else
            {
                retResult = GetCostForIV(ctx, lstBillID.Distinct().ToList(), defaultAccountSys);
            }
            return retResult;
        }


        protected IOperationResult ConvertResult(Dictionary<long, Dictionary<long, GetCostResult>> retData)
        {
            // Builds one OperateResult per bill. Number is the bill ID, Name shows the first
            // entry's bill number, and SuccessStatus is true only if no line failed. A null or
            // empty map gives a result with nothing added.
            IOperationResult retResult = new OperationResult();
            if (retData != null && retData.Count > 0)
            {
                // All message templates are loaded once per call, before the loop.
                string strMsgBillClosed = ResManager.LoadKDString("单据未审核！", "003184000021413", SubSystemType.FIN);
                string strMsgReadCost = ResManager.LoadKDString("第({0})行没有查询到对应的核算单据成本数据！", "003184000021530", SubSystemType.FIN);
                string strMsgGetCostSucceed = ResManager.LoadKDString("获取成本成功！", "003184000021415", SubSystemType.FIN);
                string strMsgGetCostPSucceed = ResManager.LoadKDString("获取成本部分成功！", "003184000021416", SubSystemType.FIN);
                string strMsgGetCostFail = ResManager.LoadKDString("获取成本失败！", "003184000021417", SubSystemType.FIN);
                string strMsgGetCostFormat = ResManager.LoadKDString("获取成本：{0}", "003184000021474", SubSystemType.FIN);
                string strMsgNotFoundAccountBill = ResManager.LoadKDString("没有找到上游核算单据！", "003184000021503", SubSystemType.FIN);
                string strMsgReadBillNo = ResManager.LoadKDString("单据编号：({0})", "003184000021531", SubSystemType.FIN);
                string strMsgAdjustNotGetCost = ResManager.LoadKDString("调整单不获取成本", "003184000021477", SubSystemType.FIN);
                string strMsgOtherCostNotGetCost = ResManager.LoadKDString("费用单据不获取成本", "003184000021480", SubSystemType.FIN);
                string strMsgVerifyBillNotGetCost = ResManager.LoadKDString("转销单据不获取成本", "003184000021481", SubSystemType.FIN);
                string strMsgInvoiceNotGetCost = ResManager.LoadKDString("请检查单据组织对应的发票管理参数[发票成本取数核算体系]设置是否正确", "003184000021526", SubSystemType.FIN);
                string strMsgNotSucceedLine = ResManager.LoadKDString("不成功行号：({0})", "003184000021532", SubSystemType.FIN);
                string strMsgMayLine = ResManager.LoadKDString("相关行号：({0})", "003184000021533", SubSystemType.FIN);
                foreach (var rowVoucher in retData)
                {
                    OperateResult ord = new OperateResult();
                    ord.Number = Convert.ToString(rowVoucher.Key);
                    // Example: lines {ok, fail, ok} give false, and all three ok gives true.
                    ord.SuccessStatus = !rowVoucher.Value.Values.ToList().Exists(x => x.IsSuccess == false);//成功获取的凭证
                    ord.Name = string.Format(strMsgGetCostFormat, rowVoucher.Value.FirstOrDefault().Value.BillNo);//单据编号：
                    ord.Message = string.Empty;
                    if (ord.SuccessStatus)
                    {
                        ord.Message = string.Format(strMsgGetCostSucceed, rowVoucher.Key);//获取成本成功
                    }
                    else
                    {
                        // Partial success means at least one line succeeded. The distinct sequence
                        // numbers of the failed lines are then listed, capped by GetSubString.
                        if (rowVoucher.Value.Values.ToList().Exists(x => x.IsSuccess)) //部分成功
                        {
                            ord.Message += strMsgGetCostPSucceed;

                            List<long> lstFail = rowVoucher.Value.Values.ToList().Where(p => p.IsSuccess == false).Select(p => p.FSeq).Distinct().ToList();//获取失败的的行
                            if (lstFail != null && lstFail.Count > 0)
                            {
                                ord.Message += string.Format(strMsgNotSucceedLine, GetSubString(string.Join(",", lstFail.ToArray())));
                            }
                            if (ord.Message.Length > 0)
                            {
                                ord.Message += " ";
                            }
                        }
                        // Message type 1 marks rows with no cost data on the accounting bill.
                        // These sequences are not made distinct, and the related accounting bill
                        // numbers follow when non-blank.
                        List<long> lstFail1 = rowVoucher.Value.Values.Where(p => p.MsgType == 1).Select(p => p.FSeq).ToList();//没有查询到核算单据成本数据的行
                        if (lstFail1 != null && lstFail1.Count > 0)
                        {
                            ord.Message += string.Format(strMsgReadCost, GetSubString(string.Join(",", lstFail1.ToArray())));
                        }
                        List<string> lstFail1BillNo = rowVoucher.Value.Values.Where(p => p.MsgType == 1 && (Convert.ToString(p.HsBillNo).Trim()).Length > 0).Select(p => p.HsBillNo).Distinct().ToList();//没有查询到成本数据的核算单据编号
                        if (lstFail1BillNo != null && lstFail1BillNo.Count > 0)
                        {
                            ord.Message += string.Format(strMsgReadBillNo, GetSubString(string.Join(",", lstFail1BillNo.ToArray())));
                        }
                        if (ord.Message.Length > 0)
                        {
                            ord.Message += " ";
                        }
                        // Types 2 and 3 each add their text once, however many lines carry them.
                        // Type 3 then also lists its line sequences and accounting bill numbers.
                        if (rowVoucher.Value.Values.ToList().Exists(x => x.MsgType == 2)) //单据未审核
                        {
                            ord.Message += strMsgBillClosed;
                        }
                        if (rowVoucher.Value.Values.ToList().Exists(x => x.MsgType == 3)) //没有找到上游核算单据
                        {
                            ord.Message += strMsgNotFoundAccountBill;
                        }
                        List<long> lstFail3 = rowVoucher.Value.Values.Where(p => p.MsgType == 3).Select(p => p.FSeq).ToList();//没有找到上游核算单据的行
                        if (lstFail3 != null && lstFail3.Count > 0)
                        {
                            ord.Message += string.Format(strMsgMayLine, GetSubString(string.Join(",", lstFail3.ToArray())));
                        }
                        List<string> lstFail3BillNo = rowVoucher.Value.Values.Where(p => p.MsgType == 3 && (Convert.ToString(p.HsBillNo).Trim()).Length > 0).Select(p => p.HsBillNo).Distinct().ToList();//没有找到上游核算单据的单据编号
                        if (lstFail3BillNo != null && lstFail3BillNo.Count > 0)
                        {
                            ord.Message += string.Format(strMsgReadBillNo, GetSubString(string.Join(",", lstFail3BillNo.ToArray())));
                        }
                        if (ord.Message.Length > 0)
                        {
                            ord.Message += " ";
                        }
                        // Types 4, 6, 7 and 8 each append a fixed note when any line carries that
                        // type.
                        if (rowVoucher.Value.Values.ToList().Exists(x => x.MsgType == 4)) //4.调整单不获取成本
                        {
                            ord.Message += strMsgAdjustNotGetCost;
                        }
                        if (rowVoucher.Value.Values.ToList().Exists(x => x.MsgType == 6)) //6.费用单据不获取成本
                        {
                            ord.Message += strMsgOtherCostNotGetCost;
                        }
                        if (rowVoucher.Value.Values.ToList().Exists(x => x.MsgType == 7)) //7.转销单不获取成本
                        {
                            ord.Message += strMsgVerifyBillNotGetCost;
                        }
                        if (rowVoucher.Value.Values.ToList().Exists(x => x.MsgType == 8)) //8.发票成本取数核算体系参数设置有误
                        {
                            ord.Message += strMsgInvoiceNotGetCost;
                        }

                        // If nothing was appended, for example when every failed line has a type
                        // not checked above, the generic failure text is used.
                        if (ord.Message.Length <= 0)
                        {
                            ord.Message = strMsgGetCostFail;//获取成本失败
                        }
                    }
                    retResult.OperateResult.Add(ord);
                }
            }
            return retResult;
        }

        /// <summary>
        /// Caps a joined list at 100 characters followed by "...". Null and short strings are
        /// returned unchanged. Example: a 150-character list becomes its first 100 characters plus
        /// "...", 103 characters in all.
        /// </summary>
        private string GetSubString(string src)
        {
            if (src != null && src.Length > 100)
            {
                return src.Substring(0, 100) + "...";
            }
            else
            {
                return src;
            }
        }
    }
}
