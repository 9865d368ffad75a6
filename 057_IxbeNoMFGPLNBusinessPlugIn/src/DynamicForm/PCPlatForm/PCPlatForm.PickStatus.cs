/*
 * Works out a pick-material status code from 1 to 4 for production order entries and subcontract
 * entries, using their grouped PPBOM rows, and starts network control on orders. The two status
 * methods run the same tests in the same order and write "PickMtrlStatus" on the entry. Each
 * matching test overwrites the code set by earlier ones, so the last test that matches wins.
 * ValidateNetWorkCtrl starts network control once per distinct non-zero order ID, records a fatal
 * error for each start that fails, and returns the IDs whose start did not fail. CommitNetworkCtrl
 * passes a list of results to the batch commit service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.Core.MFG.EntityHelper;

using IxbeNo.MFG.ServiceHelper;
using Kingdee.BOS.Core.NetworkCtrl;
using IxbeNo.BD.ServiceHelper;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.PCPlatForm
{
    /// <summary>
    /// 生管平台 客户端插件
    /// </summary>
    public partial class PCPlatForm : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Sets PickMtrlStatus on moEntryData from the PPBOM rows grouped under moPrdEntryId, with
        /// missing quantities read as 0. Later matches overwrite earlier ones: a single row with
        /// FMUSTQTY 0 and FNOPICKEDQTY 0 first gets 1, then 3.
        /// </summary>
        private void CalMoPickStatus(long moPrdEntryId, DynamicObject moEntryData, Dictionary<long, IGrouping<long, DynamicObject>> dicPPBOMDatas)
        {
            IGrouping<long, DynamicObject> moEntryPPBOMData;
            if (dicPPBOMDatas.TryGetValue(moPrdEntryId, out moEntryPPBOMData))
            {
                // Status 1 needs every row's FMUSTQTY to be at most its FNOPICKEDQTY, so one row
                // with must 10 and FNOPICKEDQTY 3 fails it.
                bool bHasNoPick = moEntryPPBOMData.All(a => a.GetDynamicValue("FMUSTQTY", 0m) <= a.GetDynamicValue("FNOPICKEDQTY", 0m));
                if (bHasNoPick)
                {
                    moEntryData.SetDynamicObjectItemValue("PickMtrlStatus", 1);
                }

                bool bIsPortionPastMust = moEntryPPBOMData.Any(a => a.GetDynamicValue("FNOPICKEDQTY", 0m) > 0 && a.GetDynamicValue("FNOPICKEDQTY", 0m) < a.GetDynamicValue("FMUSTQTY", 0m));
                if (bIsPortionPastMust)
                {
                    moEntryData.SetDynamicObjectItemValue("PickMtrlStatus", 2);
                }

                // The flag is reassigned here, so the fallback check below sees only this second
                // test (FNOPICKEDQTY positive and above FMUSTQTY). A status 2 written by the first
                // test stays on the entry.
                bIsPortionPastMust = moEntryPPBOMData.Any(a => a.GetDynamicValue("FNOPICKEDQTY", 0m) > 0
                                                               && a.GetDynamicValue("FNOPICKEDQTY", 0m) >
                                                               a.GetDynamicValue("FMUSTQTY", 0m));
                if (bIsPortionPastMust)
                {
                    moEntryData.SetDynamicObjectItemValue("PickMtrlStatus", 2);
                }

                // Status 3 replaces 1 or 2 when every FNOPICKEDQTY is exactly zero, because the
                // test runs after them.
                bool bPastOutNone = moEntryPPBOMData.All(a => a.GetDynamicValue("FNOPICKEDQTY", 0m) == 0);
                if (bPastOutNone)
                {
                    moEntryData.SetDynamicObjectItemValue("PickMtrlStatus", 3);
                }

                // Status 4 needs every FNOPICKEDQTY at or below zero with at least one below it.
                // For example, a row with must 5 and FNOPICKEDQTY -2 matches nothing earlier and
                // ends at 4.
                bool bHasPast = moEntryPPBOMData.All(a => a.GetDynamicValue("FNOPICKEDQTY", 0m) <= 0);
                bool bHasReturn = moEntryPPBOMData.Any(a => a.GetDynamicValue("FNOPICKEDQTY", 0m) < 0);
                if (bHasPast && bHasReturn)
                {
                    moEntryData.SetDynamicObjectItemValue("PickMtrlStatus", 4);
                }

                // Runs only when no flag above is true. Rows (must 5, FNOPICKEDQTY -1) and (must
                // 5, FNOPICKEDQTY 5) match none of them, and here -1 < 5 gives 2. If this test
                // fails as well, PickMtrlStatus keeps whatever value it already had.
                if (!(bHasNoPick || bIsPortionPastMust || bPastOutNone || bHasPast && bHasReturn))
                {
                    bool bIsPortion = moEntryPPBOMData.Any(a => a.GetDynamicValue("FNOPICKEDQTY", 0m) < a.GetDynamicValue("FMUSTQTY", 0m));
                    if (bIsPortion)
                    {
                        moEntryData.SetDynamicObjectItemValue("PickMtrlStatus", 2);
                        return;
                    }
                }
            }
            else
            {
                // 无领料记录，未领料
                moEntryData.SetDynamicObjectItemValue("PickMtrlStatus", 1);
            }
        }

        /// <summary>
        /// Subcontract counterpart keyed by subEntryId, with the same tests in the same overwrite
        /// order. A change to either method only keeps them agreeing if it is made in both.
        /// </summary>
        private void CalSubPickStatus(long subEntryId, DynamicObject subEntryData, Dictionary<long, IGrouping<long, DynamicObject>> dicPPBOMDatas)
        {
            IGrouping<long, DynamicObject> subEntryPPBOMData;
            if (dicPPBOMDatas.TryGetValue(subEntryId, out subEntryPPBOMData))
            {
                // As in the production order version, status 1 here needs every must quantity at
                // or below its FNOPICKEDQTY. The comparison runs the same way, so the two methods
                // agree on the same data.
                bool bHasPickOut = subEntryPPBOMData.All(a => a.GetDynamicValue("FMUSTQTY", 0m) <= a.GetDynamicValue("FNOPICKEDQTY", 0m));
                if (bHasPickOut)
                {
                    subEntryData.SetDynamicObjectItemValue("PickMtrlStatus", 1);
                }

                bool bIsPortionPastMust = subEntryPPBOMData.Any(a => a.GetDynamicValue("FNOPICKEDQTY", 0m) > 0 && a.GetDynamicValue("FNOPICKEDQTY", 0m) < a.GetDynamicValue("FMUSTQTY", 0m));
                if (bIsPortionPastMust)
                {
                    subEntryData.SetDynamicObjectItemValue("PickMtrlStatus", 2);
                }

                // As above, this reassignment is the only value of the flag that the fallback
                // check reads.
                bIsPortionPastMust = subEntryPPBOMData.Any(a => a.GetDynamicValue("FNOPICKEDQTY", 0m) > 0
                                                                && a.GetDynamicValue("FNOPICKEDQTY", 0m) >
                                                                a.GetDynamicValue("FMUSTQTY", 0m));
                if (bIsPortionPastMust)
                {
                    subEntryData.SetDynamicObjectItemValue("PickMtrlStatus", 2);
                }

                bool bPastOutNone = subEntryPPBOMData.All(a => a.GetDynamicValue("FNOPICKEDQTY", 0m) == 0);
                if (bPastOutNone)
                {
                    subEntryData.SetDynamicObjectItemValue("PickMtrlStatus", 3);
                }

                bool bHasPast = subEntryPPBOMData.All(a => a.GetDynamicValue("FNOPICKEDQTY", 0m) <= 0);
                bool bHasReturn = subEntryPPBOMData.Any(a => a.GetDynamicValue("FNOPICKEDQTY", 0m) < 0);
                if (bHasPast && bHasReturn)
                {
                    subEntryData.SetDynamicObjectItemValue("PickMtrlStatus", 4);
                }

                // Fallback that sets 2 when no earlier flag held and some FNOPICKEDQTY is below
                // its FMUSTQTY.
                if (!(bHasPickOut || bIsPortionPastMust || bPastOutNone || bHasPast && bHasReturn))
                {
                    bool bIsPortion = subEntryPPBOMData.Any(a => a.GetDynamicValue("FNOPICKEDQTY", 0m) < a.GetDynamicValue("FMUSTQTY", 0m));
                    if (bIsPortion)
                    {
                        subEntryData.SetDynamicObjectItemValue("PickMtrlStatus", 2);
                        return;
                    }
                }
            }
            else
            {
                // 无领料记录，未领料
                subEntryData.SetDynamicObjectItemValue("PickMtrlStatus", 1);
            }
        }

        /// <summary>
        /// Builds an ORDERID to BILLNO map, skipping ID 0 and keeping the first BILLNO seen for a
        /// repeated ID, then starts network control on those orders. networkCtrlResults carries
        /// every result, failed ones included.
        /// </summary>
        private List<long> ValidateNetWorkCtrl(List<DynamicObject> orderEntryDatas, FormMetadata metaData, IOperationResult operationResult, out List<NetworkCtrlResult> networkCtrlResults)
        {
            Dictionary<object, string> dicData = new Dictionary<object, string>();
            foreach (var cntDatas in orderEntryDatas)
            {
                string Number = cntDatas.GetDynamicValue<string>("BILLNO");
                long orderContractId = cntDatas.GetDynamicValue<long>("ORDERID");

                if (!dicData.Keys.Contains(orderContractId) && orderContractId != 0)
                {
                    dicData.Add(orderContractId, Number);
                }
            }
            networkCtrlResults = new List<NetworkCtrlResult>();
            // With no IDs collected, the service call is skipped and the out list stays empty, so
            // the returned list is empty too.
            if (!ListUtils.IsEmpty(dicData))
            {
                networkCtrlResults = MFGServiceHelper.DoStartNetworkCtrl(this.Context, metaData.BusinessInfo, dicData);
            }
            var success = new List<long>();
            // For each result whose StartSuccess is false, a FatalError entry keyed by InterID is
            // added to operationResult.
            var dealNetCtrlResult = networkCtrlResults.Where(w => !w.StartSuccess).ToList();
            foreach (var item in dealNetCtrlResult)
            {
                var operate = new OperateResult()
                {
                    Name = ResManager.LoadKDString("生管平台订单操作", "0151515153521030047009",
                        SubSystemType.MFG),
                    Message = item.Message,
                    SuccessStatus = false,
                    PKValue = item.InterID,
                    MessageType = MessageType.FatalError
                };
                operationResult.OperateResult.Add(operate);
                // Despite its name, success collects the IDs of failed starts, and these are
                // removed from the return value below.
                success.Add(Convert.ToInt64(item.InterID));
            }

            // For example, IDs 11 and 12 with the start for 12 failing return [11].
            var unCommit = dicData.Keys.Select(s => Convert.ToInt64(s)).Distinct().ToList();
            if (!success.IsEmpty())
            {
                unCommit = unCommit.Except(success).ToList();
            }

            return unCommit;
        }

        /// <summary>
        /// Passes the given results, such as the out list from ValidateNetWorkCtrl, to the batch
        /// commit service in one call.
        /// </summary>
        private void CommitNetworkCtrl(List<NetworkCtrlResult> networkCtrlResults)
        {
            NetworkCtrlServiceHelper.BatchCommitNetCtrl(this.Context, networkCtrlResults);
        }
    }
}
