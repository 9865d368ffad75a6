/*
 * A list plug-in that, for the batch push operation, offers the target bills defined for the
 * PRD_PPBOM form and ties the selected entries to PRD_PPBOM entry ids. It also swaps in a
 * substituted tracking result for that same operation. Both handlers read the list's selected
 * entry keys, and all other operations keep the base behaviour.
 */
using Kingdee.BOS.BusinessEntity.BillTrack;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.EntityHelper;
namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// 生产月末在制转移列表插件
    /// </summary>
    [Description("生产月末在制转移列表插件")]
    public class MOMonEndTransferList : BaseControlList
    {
        #region 重写自BaseControlList
        /// <summary>
        /// 显示转换前
        /// </summary>
        /// <param name="e"></param>
        public override void OnShowConvertOpForm(ShowConvertOpFormEventArgs e)
        {
            base.OnShowConvertOpForm(e);
            base.OnShowConvertOpForm(e);
            // Only batch push is reshaped; any other conversion keeps what the base call set.
            if (e.ConvertOperation == FormOperationEnum.BatchTransferNew)
            {

                // If e.Bills is not a List of ConvertBillElement, a fresh list is used, and it is
                // written back to e.Bills at the end.
                List<ConvertBillElement> convertBill = (List<ConvertBillElement>)(e.Bills as List<ConvertBillElement>) ; ;
                if (convertBill == null)
                {
                    convertBill = new List<ConvertBillElement>();
                }
                // Rules are read for PRD_PPBOM rather than for this list's form, so the offered
                // targets are those PRD_PPBOM can push to.
                var bills = ConvertServiceHelper.GetConvertBills(Context, e.ConvertOperation, "PRD_PPBOM", true);
                //过滤掉“用料清单批量变更(PRD_PPBOMChange)”和“即时调拨单(STK_TransferDirect)”
                ConvertBillElement convertBillPPBOMChange = bills.Where(z => z.FormID.Equals("PRD_PPBOMChange"))
                                                        .Select(x => x).ToList().FirstOrDefault();
                // FirstOrDefault gives null when no such rule exists, and Remove(null) then leaves
                // the list unchanged.
                bills.Remove(convertBillPPBOMChange);
                ConvertBillElement convertBillSTK_TransferDirect = bills.Where(z => z.FormID.Equals("STK_TransferDirect"))
                                                        .Select(x => x).ToList().FirstOrDefault();
                bills.Remove(convertBillSTK_TransferDirect);
                convertBill.AddRange(bills);
                if (bills == null) return;

                List<string> sourceLinkId = new List<string>();
                List<string> tragetLinkId = this.ListView.SelectedRowsInfo.GetEntryPrimaryKeyValues().ToList();

                // Keys that fail to parse become 0 before the service looks up each entry's
                // FPPBOMENTRYID.
                DynamicObjectCollection dyColl = PRDMonEndTransferServiceHelper.GetEntryIsForTansfer(this.Context,
                    tragetLinkId.Select(o => OtherExtend.ConvertTo<long>(o, 0)).ToList());
                sourceLinkId.AddRange(dyColl.Select(o => o["FPPBOMENTRYID"].ToString()).ToList());
                // Every remaining target form gets the same pair of id lists, with the PRD_PPBOM
                // ids as source and the selected ids as target.
                bills.ForEach(o =>
                {
                    e.AddReplaceRelation("PRD_PPBOM", o.FormID, sourceLinkId, tragetLinkId);
                });

                e.Bills = convertBill;
            }

        }
        #endregion

        #region 重写自BaseControlList
        /// <summary>
        /// 显示转换结果，如果操作是“批量转换成其他单据”，就需要特殊处理
        /// </summary>
        /// <param name="e">参数</param>
        public override void OnShowTrackResult(ShowTrackResultEventArgs e)
        {
            base.OnShowTrackResult(e);

            FormOperationEnum trackOperationEnum = e.TrackOperation;
            if (trackOperationEnum != FormOperationEnum.BatchTransferNew)
                return;

            BillNode trackNode = e.TrackResult as BillNode;
            string[] selectedId = this.ListView.SelectedRowsInfo.GetEntryPrimaryKeyValues();
            // The ids are parsed as in OnShowConvertOpForm and passed with the target form key to
            // the base helper.
            e.TrackResult = GetPRDReplacedTrackResultForTransfer(trackNode, selectedId.Select(o => OtherExtend.ConvertTo<long>(o, 0)).ToList(), e.TargetFormKey);
        }
        #endregion
    }
}
