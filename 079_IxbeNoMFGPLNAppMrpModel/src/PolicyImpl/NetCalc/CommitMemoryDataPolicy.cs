/*
 * Copies the results held for one demand dimension into the global MRP data context, and runs in
 * the last-batch call style. Planned orders and requirement orders from each net demand group are
 * appended to the global lists. Supply rows that do not come from the planned-order form are added
 * unless already present. Reservation links with positive demand and at least one entry are queued
 * for saving, and also go to the replace list when both the metadata HoldIndDemRLD and the
 * demand's ReplacePolicy are non-blank. Links with zero or negative demand that already have an Id
 * are queued for deletion.
 */
using System;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using IxbeNo.MFG.App;
using Kingdee.BOS.ServiceFacade.KDServiceFx;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using Kingdee.BOS.Core.Util;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc
{
    /// <summary>
    /// 提交内存数据
    /// </summary>
    [MrpProgressItem("P0033", "20")]
    public class CommitMemoryDataPolicy : AbstractNetCalcPolicy
    {

        /// <summary>
        /// Declares that this policy runs in the last-batch execution mode.
        /// </summary>
        public override Enu_NetCalcPolicyCallStyle CallStyle
        {
            get
            {
                return Enu_NetCalcPolicyCallStyle.KdLastBatchExecutionMode;
            }
        }

        /// <summary>
        /// 提交数据
        /// </summary>
        protected override void OnExecuteDataPolicy()
        {
            //需求行
            foreach (var item in this.MrpDemandDimContext.MrpNetDemandContextGroupRows)
            {
                //计划订单
                if (item.PlanOrderItem != null)
                {
                    // Orders are appended without a duplicate check, unlike the supply rows below.
                    this.MrpGlobalDataContext.ListPlanOrders.Add(item.PlanOrderItem);
                }             
                //需求订单
                if (item.RequirementOrderItem != null)
                {
                    this.MrpGlobalDataContext.ListRequirementOrders.Add(item.RequirementOrderItem);
                }
            }

            

            //需求行
            foreach (var demandContext in this.MrpDemandDimContext.MrpDemandContextRows)
            {
                //在制品
                foreach (var supplyRow in demandContext.SupplyDataEntities)
                {
                    var supplyView = (MrpCalcBillView.SupplyData)supplyRow;

                    //如果旧的单据体里没有当前单据行 则追加
                    if (!supplyView.RelationFormId_Id.Equals("MRP_PLANORDER") &&
                        !(this.MrpGlobalDataContext.ListSupplyDataItems).Contains(supplyRow))
                    {
                        this.MrpGlobalDataContext.ListSupplyDataItems.Add(supplyRow);
                    }
                }

                // Computed once per demand row, because it depends only on the metadata and on
                // that row's ReplacePolicy.
                bool isReplacePolicy = !ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.MrpMetadataContext.HoldIndDemRLD)
                                       && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(demandContext.DemandDataEntity.GetDynamicValue<string>("ReplacePolicy"));

                //预留关联数据
                foreach (var relationLink in demandContext.MrpRelationLinkDataList)
                {
                    var reserveLinkView = (ReserveLinkView)relationLink.ReserveLinkDataEntity;

                    //调用方式为 AbstractReserveCalcPolicy 的类-》需要保存预留关联数据
                    //该预留的需求行对应的所有预留关联数据，都要保存        
                    if (reserveLinkView.BaseDemandQty > decimal.Zero && !ListUtils.IsEmpty(reserveLinkView.EntityList))
                    {
                        // The saved object is the link's underlying DataEntity, while the replace
                        // list receives the view cast to DynamicObject.
                        this.MrpGlobalDataContext.ListReserveLinkItems.Add(reserveLinkView.DataEntity);
                        if (isReplacePolicy)
                        {
                            this.MrpGlobalDataContext.ReplaceRelaReserveLinkItems.Add((DynamicObject)reserveLinkView);
                        }
                    }

                    //说明原先需求不足 后续已预留 相当于已转正  则将这条数据删除或者对应记录反向取消
                    if (reserveLinkView.BaseDemandQty <= decimal.Zero && reserveLinkView.Id > 0)
                    {
                        // The save branch needs positive demand and this branch needs zero or
                        // less, so a link is either saved or deleted, never both; deletion needs
                        // an existing Id greater than 0.
                        this.MrpGlobalDataContext.ListReserveLinkDeletedItems.Add(reserveLinkView.Id);
                    }
                }
            }
        }
    }
}
