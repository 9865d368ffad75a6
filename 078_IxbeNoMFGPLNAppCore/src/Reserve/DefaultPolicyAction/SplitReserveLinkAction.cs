// 078's own logic unit named by ReserveDefaultPolicy.OnConverting (step 13), written from the files beside it:
// the demand split rows ConvertDemandAction / ConvertDemandSupplyAction output (ReserveLinkExtend.CreateDemandSplictRow:
// SrcDemandInfo = the link's source demand, OriDemandInfo = the converted bill row, NewDemandInfo = the new bill row),
// split as the unconvert mirror RepeatDemandAction.SplitLinkByCurrentDemand does.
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
    /// 预留转换：按需求拆分行拆分预留关系（原需求单据 -> 新生成的需求单据）
    /// </summary>
    public class SplitReserveLinkAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        [InputProperty]
        public List<ReserveLinkView> ReserveLinkDataInDb { get; set; }

        /// <summary>
        /// 需求拆分行（转换动作输出）
        /// </summary>
        [InputProperty]
        public List<DemandSplictRow> DemandSplictRows { get; set; }

        [InputProperty, OutputProperty]
        public List<DynamicObject> DeleteLinks { get; set; }

        [InputProperty, OutputProperty]
        public List<DynamicObject> ReservelinkData { get; set; }

        public override string Name
        {
            get
            {
                return "SplitReserveLinkAction";
            }
        }

        public override void Do()
        {
            if (ListUtils.IsEmpty(this.DemandSplictRows) || ListUtils.IsEmpty(this.ReserveLinkDataInDb))
            {
                return;
            }
            foreach (DemandSplictRow splictRow in this.DemandSplictRows)
            {
                // The links whose demand is the converted row move their share to the new demand row;
                // without such links, the child links whose parent is the converted row move theirs to
                // the new parent row. The row's quantity is taken from the links in load order, as
                // ConvertDemandAction measured it against them (one row per link).
                bool byParent = false;
                List<ReserveLinkView> oriLinks = this.ReserveLinkDataInDb.Where(p => p.EntityList.Count > 0 && IsSameSource(p, splictRow.SrcDemandInfo)
                    && IsSameBill(splictRow.OriDemandInfo, p.DemandFormID_Id, p.DemandInterID, p.DemandEntryID)).ToList();
                if (oriLinks.Count == 0)
                {
                    oriLinks = this.ReserveLinkDataInDb.Where(p => p.EntityList.Count > 0 && IsSameSource(p, splictRow.SrcDemandInfo)
                        && IsSameBill(splictRow.OriDemandInfo, p.ParentFormID_Id, p.ParentInterID, p.ParentEntryID)).ToList();
                    byParent = true;
                }
                decimal leftQty = splictRow.NewDemandQty;
                foreach (ReserveLinkView oriLink in oriLinks)
                {
                    if (leftQty <= 0)
                    {
                        break;
                    }
                    decimal linkQty = Math.Min(leftQty, oriLink.BaseDemandQty);
                    ReserveLinkView newLink = SplitLink(oriLink, linkQty, this.ReservelinkData, this.DeleteLinks);
                    if (newLink == null)
                    {
                        continue;
                    }
                    leftQty -= linkQty;
                    if (byParent)
                    {
                        newLink.ParentFormID_Id = splictRow.NewDemandInfo.FormID;
                        newLink.ParentInterID = splictRow.NewDemandInfo.InterID;
                        newLink.ParentEntryID = splictRow.NewDemandInfo.EntryID;
                        newLink.ParentBillNO = splictRow.NewDemandInfo.BillNo;
                        continue;
                    }
                    newLink.DemandFormID_Id = splictRow.NewDemandInfo.FormID;
                    newLink.DemandInterID = splictRow.NewDemandInfo.InterID;
                    newLink.DemandEntryID = splictRow.NewDemandInfo.EntryID;
                    newLink.DemandBillNO = splictRow.NewDemandInfo.BillNo;
                    if (splictRow.NewDemandDate.HasValue && splictRow.NewDemandDate.Value > DateTime.MinValue)
                    {
                        newLink.DemandDate = splictRow.NewDemandDate;
                    }
                }
            }
        }

        private static bool IsSameSource(ReserveLinkView link, OriBillInfo srcDemandInfo)
        {
            return IsSameBill(srcDemandInfo, link.SrcFormID_Id, link.SrcInterID, link.SrcEntryID);
        }

        /// <summary>
        /// A bill row given without entry (plan orders are keyed by form and inter id) matches every entry.
        /// </summary>
        private static bool IsSameBill(OriBillInfo billInfo, string formId, string interId, string entryId)
        {
            return StringUtils.EqualsIgnoreCase(billInfo.FormID, formId)
                && StringUtils.EqualsIgnoreCase(billInfo.InterID, interId)
                && (string.IsNullOrWhiteSpace(billInfo.EntryID) || StringUtils.EqualsIgnoreCase(billInfo.EntryID, entryId));
        }

        /// <summary>
        /// Splits splitQty of the link's demand off into a clone that takes the matching supply rows
        /// (highest supply priority first, as the other split units order them). The clone is queued for
        /// saving; the original keeps the rest, or is deleted when no supply is left on it. Returns null
        /// when there is nothing to split.
        /// </summary>
        internal static ReserveLinkView SplitLink(ReserveLinkView oriLink, decimal splitQty, List<DynamicObject> reservelinkData, List<DynamicObject> deleteLinks)
        {
            if (splitQty <= 0 || oriLink.BaseDemandQty <= 0)
            {
                return null;
            }
            decimal actualQty = Math.Min(splitQty, oriLink.BaseDemandQty);
            ReserveLinkView newLink = oriLink.CloneLinkView(false);
            List<ReserveLinkView.Entity> oriEntryRows = oriLink.EntityList.ToList();
            newLink.EntityList.Clear();
            oriLink.BaseDemandQty = oriLink.BaseDemandQty - actualQty;
            newLink.BaseDemandQty = actualQty;
            string orderBy = "SupplyPriority DESC,ConsumPriority ASC,SupplyDate ASC";
            foreach (ReserveLinkView.Entity newEntryRow in oriLink.SplictLinkSupplyInConvert(actualQty, orderBy))
            {
                newLink.EntityList.Add(newEntryRow);
            }
            if (newLink.EntityList.Count > 0)
            {
                reservelinkData.Add(newLink.DataEntity);
            }
            foreach (ReserveLinkView.Entity deleteRow in oriEntryRows.Where(p => p.BaseSupplyQty <= 0))
            {
                oriLink.EntityList.Remove(deleteRow);
            }
            if (oriLink.EntityList.Count <= 0)
            {
                // The fixed scrap of a link that goes away moves to the new link.
                newLink.BaseFixScrapQty = oriLink.BaseFixScrapQty;
                oriLink.BaseFixScrapQty = 0;
                reservelinkData.Remove(oriLink.DataEntity);
                if (!deleteLinks.Contains(oriLink.DataEntity))
                {
                    deleteLinks.Add(oriLink.DataEntity);
                }
            }
            else if (!reservelinkData.Contains(oriLink.DataEntity))
            {
                reservelinkData.Add(oriLink.DataEntity);
            }
            return newLink;
        }
    }
}
