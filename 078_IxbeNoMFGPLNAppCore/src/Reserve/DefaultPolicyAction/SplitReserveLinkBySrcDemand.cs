// 078's own logic unit named by ReserveDefaultPolicy.OnConverting (step 14), written from the files beside it:
// the source-demand split rows ConvertDemandAction outputs (SrcDemandInfo = OriDemandInfo = the source demand row,
// NewDemandInfo = the new bill row that becomes the source demand) and the change rows ChangSrcDemandAction (step 15)
// reads, built as its SplitLinkByChangeSrcDemand builds them for the next level down.
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.MFG.Common.BusinessEntity.PLN;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.DefaultPolicyAction
{
    /// <summary>
    /// 预留转换：按源需求拆分行拆分源头预留关系，并输出变更来源方的拆分行
    /// </summary>
    public class SplitReserveLinkBySrcDemand : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        [InputProperty]
        public List<ReserveLinkView> ReserveLinkDataInDb { get; set; }

        /// <summary>
        /// 源单需求单新拆分生成Row（转换动作输出）
        /// </summary>
        [InputProperty]
        public List<DemandSplictRow> SrcDemandSplictRows { get; set; }

        [InputProperty, OutputProperty]
        public List<DynamicObject> DeleteLinks { get; set; }

        [InputProperty, OutputProperty]
        public List<DynamicObject> ReservelinkData { get; set; }

        /// <summary>
        /// 变更来源方的拆分行（ChangSrcDemandAction 读取）
        /// </summary>
        [OutputProperty]
        public List<DemandSplictRow> ChangeSrcDemandRows { get; set; }

        public override string Name
        {
            get
            {
                return "SplitReserveLinkBySrcDemand";
            }
        }

        public override void Do()
        {
            this.ChangeSrcDemandRows = new List<DemandSplictRow>();
            if (ListUtils.IsEmpty(this.SrcDemandSplictRows) || ListUtils.IsEmpty(this.ReserveLinkDataInDb))
            {
                return;
            }
            foreach (DemandSplictRow splictRow in this.SrcDemandSplictRows)
            {
                decimal leftQty = splictRow.NewDemandQty;
                // The source demand's own links (source = demand = the source row) give their share to
                // the new source row, in the order they were loaded, until the quantity is used up.
                List<ReserveLinkView> srcLinks = this.ReserveLinkDataInDb.Where(p => p.EntityList.Count > 0
                    && IsBill(splictRow.SrcDemandInfo, p.SrcFormID_Id, p.SrcInterID, p.SrcEntryID)
                    && IsBill(splictRow.OriDemandInfo, p.DemandFormID_Id, p.DemandInterID, p.DemandEntryID)).ToList();
                foreach (ReserveLinkView oriLink in srcLinks)
                {
                    if (leftQty <= 0)
                    {
                        break;
                    }
                    decimal linkQty = Math.Min(leftQty, oriLink.BaseDemandQty);
                    ReserveLinkView newLink = SplitReserveLinkAction.SplitLink(oriLink, linkQty, this.ReservelinkData, this.DeleteLinks);
                    if (newLink == null)
                    {
                        continue;
                    }
                    leftQty -= linkQty;
                    newLink.SrcFormID_Id = splictRow.NewDemandInfo.FormID;
                    newLink.SrcInterID = splictRow.NewDemandInfo.InterID;
                    newLink.SrcEntryID = splictRow.NewDemandInfo.EntryID;
                    newLink.SrcBillNo = splictRow.NewDemandInfo.BillNo;
                    newLink.DemandFormID_Id = splictRow.NewDemandInfo.FormID;
                    newLink.DemandInterID = splictRow.NewDemandInfo.InterID;
                    newLink.DemandEntryID = splictRow.NewDemandInfo.EntryID;
                    newLink.DemandBillNO = splictRow.NewDemandInfo.BillNo;
                    if (splictRow.newDemandPriority > 0)
                    {
                        newLink.Priority = splictRow.newDemandPriority;
                    }
                    // Each supply that moved is the parent of the child links under the old source;
                    // ChangSrcDemandAction moves those to the new source in turn.
                    foreach (ReserveLinkView.Entity newEntryRow in newLink.EntityList)
                    {
                        DemandSplictRow changeRow = new DemandSplictRow();
                        changeRow.SrcDemandInfo = splictRow.SrcDemandInfo;
                        changeRow.OriDemandInfo.FormID = newEntryRow.SupplyFormID_Id;
                        changeRow.OriDemandInfo.InterID = newEntryRow.SupplyInterID;
                        changeRow.OriDemandInfo.EntryID = newEntryRow.SupplyEntryID;
                        changeRow.OriDemandInfo.BillNo = newEntryRow.SupplyBillNO;
                        changeRow.NewDemandInfo = splictRow.NewDemandInfo;
                        changeRow.NewDemandQty = newEntryRow.BaseSupplyQty;
                        changeRow.YieldRate = newEntryRow.YieldRate;
                        changeRow.newDemandPriority = newLink.Priority;
                        this.ChangeSrcDemandRows.Add(changeRow);
                    }
                }
            }
        }

        private static bool IsBill(OriBillInfo billInfo, string formId, string interId, string entryId)
        {
            return StringUtils.EqualsIgnoreCase(billInfo.FormID, formId)
                && StringUtils.EqualsIgnoreCase(billInfo.InterID, interId)
                && StringUtils.EqualsIgnoreCase(billInfo.EntryID, entryId);
        }
    }
}
