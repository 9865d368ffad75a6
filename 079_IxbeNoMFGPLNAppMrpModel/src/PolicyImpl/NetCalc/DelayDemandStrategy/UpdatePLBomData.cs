/*
 * Marks plan-order BOM entries behind delay-demand rows as no longer reserved and saves the
 * changed plan orders in one batch. OnExecuteSubLogicUnit filters the demand rows and groups them
 * by the plan order they came from. It then loads those plan orders and passes each one, with its
 * group of rows, to updatePLBomData. That method gives each matching BOM entry a new priority and
 * reserve type and collects the plan order entity. SavePlItemData writes the collected entities at
 * the end.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.DelayDemandStrategy
{
    /// <summary>
    /// Description : 倒冲策略
    /// </summary>
    public class UpdatePLBomData : AbstractDelayDemandStrategy
    {
        protected override void OnExecuteSubLogicUnit()
        {
            // Keys are the parent plan order's ParentInterId, and each value holds every
            // qualifying demand row of that plan order; the keys later serve as the ids to load.
            var dicDemandRow = new Dictionary<string, List<MrpDemandContext>>();
            var rows = MrpDemandContextRows;

            foreach (var row in rows)
            {
                var drow = (DemandData)row.DemandDataEntity;
                var mrow = (MaterialData)row.MaterialDataEntity;
                // A row is kept only if all four checks pass: its parent is a plan order form, the
                // parent id is present, the row is reserved in some way, and it carries the
                // delay-demand extend attribute.
                if (drow.ParentFormId_Id != "PLN_PLANORDER" && drow.ParentFormId_Id != "MRP_PLANORDER")
                    continue;
                if (string.IsNullOrEmpty(drow.ParentInterId))
                    continue;
                if (drow.ReserveType == IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveType.Enu_NoReserve.ToString("D"))
                    continue;
                if (!MrpNetCalcUtil.HasDemandExtendAttribute(drow, Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpDemandExtendControl.Enu_DelayDemand_11))
                    continue;

                List<MrpDemandContext> relateRow;
                if (dicDemandRow.TryGetValue(drow.ParentInterId, out relateRow))
                    relateRow.Add(row);
                else
                {
                    relateRow = new List<MrpDemandContext>();
                    relateRow.Add(row);
                    dicDemandRow.Add(drow.ParentInterId, relateRow);
                }
            }

            if (ListUtils.IsEmpty(dicDemandRow))
                return;

            // All grouped plan orders are loaded in one call, typed by the plan order metadata, so
            // each loaded view's Id matches a ParentInterId key.
            var earliestSPList = AppServiceContext.ViewService.Load(Context, dicDemandRow.Keys.ToArray(), this.MrpGlobalDataContext.MrpDynamicMetaContainer.PlanOrderMetadata.BusinessInfo.GetDynamicObjectType());

            var planOrderItems = new List<DynamicObject>();
            foreach (PlanOrderBillView temDataView in earliestSPList)
            {
                temDataView.ComputeId = this.MrpGlobalDataContext.ComputeId;
                // The loaded Id, turned back into a string, looks up the demand rows grouped under
                // it.
                updatePLBomData(dicDemandRow[temDataView.Id.ToString()], temDataView, ref planOrderItems);
            }

            SavePlItemData(planOrderItems);
        }

        protected virtual void updatePLBomData(Object demanddata, PlanOrderBillView pldataview, ref List<DynamicObject> planOrderItems)
        {
            var rows = demanddata as List<MrpDemandContext>;
            foreach (var row in rows)
            {
                var demandRowView = (DemandData)row.DemandDataEntity;
                // A demand row maps to the BOM entry whose Id equals its RelationEntryId; rows
                // with no matching entry change nothing.
                var entry = pldataview.PLBOMENTRYList.ToArray().FirstOrDefault(o => o.Id.ToString() == demandRowView.RelationEntryId);

                if (entry != null)
                {
                    // The entry takes the highest priority among the row's reserve links; for
                    // example, links with priorities 2, 5 and 3 give 5.
                    entry.Priority = row.MrpRelationLinkDataList.Max(o => ((ReserveLinkView)o.ReserveLinkDataEntity).Priority);
                    entry.ReserveType = IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveType.Enu_NoReserve.ToString("D");
                    planOrderItems.Add(pldataview.DataEntity);
                }
            }
        }

        private void SavePlItemData(IEnumerable<DynamicObject> planOrderItems)
        {
            if (ListUtils.IsEmpty(planOrderItems))
                return;

            // One save call covers every collected entity and takes its object type from the first
            // item, so every item must share that plan order type.
            MFGDataManagerUtil.SaveData(Context, planOrderItems, planOrderItems.First().DynamicObjectType, true, true);
        }
    }
}
