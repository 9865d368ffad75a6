/*
 * Turns the MRP demand rows of a reorder-point plan into planned net demand. For each demand row
 * it first runs a batch-adjust policy and looks up the reorder settings for the row's plan
 * dimension and organization. It goes on only for the last row of its organization and demand
 * date. An order is needed when the reorder level exceeds the surplus supply and no order is
 * already registered in the lead-time window; such a need is stored in a per-organization map
 * keyed by its lead-time date and later released through the inherited split.
 * CurrentRopMrpDemandContext carries the released row into FixNetDemandContextInfo, which rewrites
 * the dates, ownership and sales-order fields of the generated order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.EnumConst;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.App;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.Contracts.PLN;
using Kingdee.BOS.Resource;
using Kingdee.BOS;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.ServiceHelper;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc
{
    /// <summary>
    /// MRP：生成净需求单策略(ROP)-【供应链组师业务化插件】需要用到该动态库，如果有调整需要修改该类时需注意是否会影响到供应链组师业务化
    /// </summary>
    public class CreateRopNetDemandPolicy : CreateNetDemandPolicy
    {
        /// <summary>
        /// Holds the released row whose demand date drives FixNetDemandContextInfo; it is set only
        /// while SplitDemandInfoBySupplyRule runs and is null otherwise.
        /// </summary>
        private MrpDemandContext CurrentRopMrpDemandContext { get; set; }

        /// <summary>
        /// 执行数据策略前操作
        /// </summary>
        /// <returns></returns>
        protected override bool BeforeExecuteDataPolicy()
        {
            // 非ROP计划
            if (!MrpGlobalDataContext.IsRopPlan) return true;
            // For ROP plans the base checks decide the result; any other plan gets true without
            // running them.
            return base.BeforeExecuteDataPolicy();
        }

        /// <summary>
        /// Runs once per demand row; a row that fails a check simply returns, and only the last row
        /// of its organization and demand date can register or release ROP planned orders.
        /// </summary>
        protected override void OnExecuteDataPolicy()
        {
            //先对按批量调整的需求数量进行调整，再从安全库存-在订单点策略里面取数进行供应推算
            ExecBatchAjdustForRop();
            var demandContextRow = MrpDemandDimContext.MrpDemandContext;
            DemandData currentRowDemandData = (DemandData)demandContextRow.DemandDataEntity;
            MaterialData currentMaterialData = (MaterialData)MrpGlobalDataContext.MaterialDataObject(currentRowDemandData.MaterialId_Id);

            //获取再订单点数据
            DynamicObject ropReOrderInfo = GetRopReOrderInfo(currentRowDemandData);
            // A row without reorder settings is logged under the ROP log class and skipped, so no
            // order is registered for it.
            if (ropReOrderInfo == null)
            {
                ExtendServiceProvider.GetService<IMrpLogService>().WriteLog(string.Format(ResManager.LoadKDString("ROP物料【{0}】，维度：【{1}】，在安全库存设置中不存在匹配的再订单点信息设置，请检查！", "015095000038424", SubSystemType.MFG), currentMaterialData.MaterialNumber, currentRowDemandData.DPlanDimKey), Enu_MrpLogClass.ROP, Enu_MrpLogDetailClass.NoRopReOrderInfo, false);
                return;
            }
            //获取该需求维度下的最后一个需求时间--即最早需求时间的需求维度
            DateTime demanDateTime = demandContextRow.DemandDataEntity.GetDynamicValue<DateTime>("DemandDate", default(DateTime));
            long demandOrgId = demandContextRow.DemandDataEntity.GetDynamicValue<long>("DemandOrgId_Id", default(long));
            List<MrpDemandContext> demandContextRowList = null;
            // These are the demand rows of this organization grouped by demand date; the keys are
            // used again below to decide whether a registered order comes before the next demand
            // date.
            Dictionary<DateTime, IGrouping<DateTime, MrpDemandContext>> demNd = MrpDemandDimContext.DicDemandContextByDemandDate[demandOrgId];
            var demandDateData = demNd[demanDateTime];
            // Rows sharing a demand date form one group, and only its last row goes on, so several
            // rows on one date are handled once.
            demandContextRowList = demandDateData.ToList();
            //ROP计划由于不是以"物料+完工日期+供应组织+货主"为唯一维度，故在此进行处理以符合允许扩展维度的逻辑
            if (!demandContextRowList.Last().Equals(demandContextRow))
            {
                return;
            }
            // TryGetValue sets the out value to null on a miss, so the map is created and stored
            // in the shared context, where later rows of the same organization see the orders
            // registered here.
            Dictionary<DateTime, MrpDemandContext> dicPlanOrder = new Dictionary<DateTime, MrpDemandContext>();
            if (!MrpDemandDimContext.DicRopNeedPlanOrder.TryGetValue(demandOrgId, out dicPlanOrder))
            {
                dicPlanOrder = new Dictionary<DateTime, MrpDemandContext>();
                MrpDemandDimContext.DicRopNeedPlanOrder[demandOrgId] = dicPlanOrder;
            }

            // Surplus is computed before registration so that the reorder-level test sees supply
            // already allocated to this row.
            decimal sSurPlusSupplyQty = GetSurPlusSupply(demandContextRow);
            var newDemandDateTime = demanDateTime;
            if (IsNeedCreateRopPlanOder(demanDateTime, demandContextRow, ropReOrderInfo, sSurPlusSupplyQty))
            {
                // The need is keyed by the lead-time-shifted date; an existing entry on that date
                // is replaced by this row.
                newDemandDateTime = GetPlanDemandDateTime(demanDateTime, currentMaterialData);
                dicPlanOrder[newDemandDateTime] = demandContextRow;
            }
            // 更新完毕后开始计算
            var needRemoveDateKeyList = new List<DateTime>();
            MrpDemandContext demandContextRow_second = null;
            foreach (var dicPlanOrderItem in dicPlanOrder)
            {
                demandContextRow_second = null;
                // Entries dated before this demand date are left for their own rows, while an
                // entry on exactly this date is released now.
                if (dicPlanOrderItem.Key == demanDateTime)
                {
                    demandContextRow_second = dicPlanOrderItem.Value;
                    needRemoveDateKeyList.Add(dicPlanOrderItem.Key);
                }
                else if (dicPlanOrderItem.Key > demanDateTime)
                {
                    // A later entry is released only if no other demand date of this organization
                    // falls in (this date, entry date]. Example: with demand dates Jan 5 and Jan 8
                    // and the current row on Jan 5, an entry at Jan 7 is released now, while one
                    // at Jan 10 waits for the Jan 8 row.
                    var needExc = !demNd.Keys.Any(p => p <= dicPlanOrderItem.Key && p > demanDateTime);
                    if (needExc)
                    {
                        demandContextRow_second = dicPlanOrderItem.Value;
                        needRemoveDateKeyList.Add(dicPlanOrderItem.Key);
                    }
                }
                if (demandContextRow_second != null)
                {
                    // The quantity comes from the current row's surplus and the reorder settings;
                    // the stored row only supplies the dates, through CurrentRopMrpDemandContext.
                    decimal rodDemandQty = GetRopDemandQty(demandContextRow, ropReOrderInfo);
                    // A zero or negative quantity leaves the method at once, which also skips the
                    // removal step below.
                    if (rodDemandQty <= 0) return;
                    // FixNetDemandContextInfo reads this property, so it is set just around the
                    // split and cleared right after it.
                    CurrentRopMrpDemandContext = demandContextRow_second;
                    //定义计算下层物料需求数量
                    SplitDemandInfoBySupplyRule(demandContextRow, rodDemandQty);
                    CurrentRopMrpDemandContext = null;
                }
            }
            // Keys are removed after the loop because changing a Dictionary while enumerating it
            // throws.
            foreach (var item in needRemoveDateKeyList)
            {
                dicPlanOrder.Remove(item);
            }
        }

        /// <summary>
        /// 获取需求数据对象
        /// </summary>
        /// <param name="demandContextRow"></param>
        /// <returns></returns>
        protected override DynamicObject GetDemandData(MrpDemandContext demandContextRow)
        {
            // The demand entity is returned as is, with no lookup.
            return demandContextRow.DemandDataEntity;
        }

        /// <summary>
        /// 修改净需求单的基本信息
        /// </summary>
        /// <param name="demandContextRow"></param>
        /// <param name="mrpNetDemandContext"></param>
        protected override void FixNetDemandContextInfo(MrpDemandContext demandContextRow, MrpNetDemandContext mrpNetDemandContext)
        {
            base.FixNetDemandContextInfo(demandContextRow, mrpNetDemandContext);
            // Dates come from the released row in CurrentRopMrpDemandContext, not from
            // demandContextRow, so that property must be set when this runs.
            DemandData orgDemandRowView = (DemandData)CurrentRopMrpDemandContext.DemandDataEntity;
            MrpPlanOrderBillView netDemandRowView = (MrpPlanOrderBillView)mrpNetDemandContext.MrpPlanOrder;
            DateTime orgDemandDate = CurrentRopMrpDemandContext.DemandDataEntity.GetDynamicValue<DateTime>("DemandDate", default(DateTime));

            MaterialData materialRow = (MaterialData)MrpGlobalDataContext.MaterialDataObject(orgDemandRowView.MaterialId_Id);
            DateTime planDemandDate = GetPlanDemandDateTime(orgDemandDate, materialRow);

            // The demand and finish dates take the lead-time-shifted date, while the start dates
            // keep the released row's original demand date.
            netDemandRowView.DemandDate =
                netDemandRowView.FirmFinishDate = netDemandRowView.PlanFinishDate = planDemandDate;
            netDemandRowView.FirmStartDate = netDemandRowView.PlanStartDate = orgDemandDate;

            netDemandRowView.AddExtendAttribute(Enu_MrpPlanOrderControl.DemandConVerted);
            // Demand type and every sales-order link are cleared, so the order is not tied to the
            // source demand's sales order.
            netDemandRowView.DemandType = string.Empty;
            netDemandRowView.SaleOrderNo = string.Empty;
            netDemandRowView.SaleOrderEntrySeq = 0;
            netDemandRowView.SaleOrderId = 0;
            netDemandRowView.SaleOrderEntryId = 0;
            //默认取需求组织 跟原来逻辑一致
            netDemandRowView.InStockOrgId_Id = netDemandRowView.DemandOrgId_Id;
            netDemandRowView.OwnerTypeId = "BD_OwnerOrg";
            netDemandRowView.OwnerId_Id = netDemandRowView.DemandOrgId_Id;
            // First throws if the order has no sub-head row.
            MrpPlanOrderBillView.PLSubHead plSubHeadRow = netDemandRowView.PLSubHeadList.First();
            plSubHeadRow.MrpNote = "ROP";
        }

        protected override List<SUPPLYMANAGEENTRY> GetValidSupplyManagerInfo(MrpDemandContext demandContextRow)
        {
            DemandData demandRowView = (DemandData)demandContextRow.DemandDataEntity;
            MaterialData materialRow = (MaterialData)MrpGlobalDataContext.MaterialDataObject(demandRowView.MaterialId_Id);
            string erpClsId = materialRow.ErpClsId;
            int materialErpClsId = 0;
            // A value that does not parse leaves 0, which falls through to the Firmed branch.
            int.TryParse(erpClsId, out materialErpClsId);

            if (materialErpClsId == 2
                || materialErpClsId == 5
                || materialErpClsId == 9
                || materialErpClsId == 12
                || materialErpClsId == 13)
            {
                // ToString("D") stores the enum's numeric value as text.
                demandRowView.ReleaseType = Enu_ReleaseType.FirmPlanned.ToString("D");
            }
            else if (materialErpClsId == 3)
            {
                demandRowView.ReleaseType = Enu_ReleaseType.Confirmed.ToString("D");
            }
            else
            {
                demandRowView.ReleaseType = Enu_ReleaseType.Firmed.ToString("D");
            }
            //生成供应管理实体数据
            List<SUPPLYMANAGEENTRY> supplyManageEntrys = new List<SUPPLYMANAGEENTRY>();
            // Only one supply entry is built, and its supply organization is forced to the demand
            // organization.
            SUPPLYMANAGEENTRY supplyManagerEntry = MrpNetCalcUtil.CreateSupplyManageEntry(MrpGlobalDataContext, demandRowView);
            supplyManagerEntry.DataEntity.SetDynamicObjectItemValue("SupplyOrgId_Id", demandRowView.DemandOrgId_Id);
            supplyManagerEntry.CreatedByHand = true;  // ROP的供应管理必定默认为"手工选择"
            supplyManageEntrys.Add(supplyManagerEntry);
            return supplyManageEntrys;
        }

        protected override DynamicObject LoadDataPolicyData()
        {
            // The data policy record is loaded by a fixed id.
            return MFGBillFieldLinkUtil.LoadDataMapObjectById(Context, "MRP_DATAPOLICY", "40223");
        }

        protected decimal GetRopDemandQty(MrpDemandContext demandContextRow, DynamicObject ropReOrderInfo)
        {
            decimal rodDemandQty = 0;
            // 获取未来需求数量：指未来这个需求日期之前的所有计划订单供应量之和
            decimal orgSurPlusSupplyQty = GetSurPlusSupply(demandContextRow);
            // A maximum stock of zero selects the reorder-level branch; otherwise the order fills
            // up to the maximum stock.
            if (ropReOrderInfo.GetDynamicValue<decimal>("BaseMaxStock", 0) == 0)
            {
                decimal demandQty = ropReOrderInfo.GetDynamicValue<decimal>("BaseReOrderGood", 0) - orgSurPlusSupplyQty;
                // With no max stock, the shortfall below the reorder level is rounded half away
                // from zero to a whole number of economic lots. Example: reorder level 100,
                // surplus 30, lot 25 gives 70/25 = 2.8, rounded to 3, so 75. A zero lot size
                // takes the shortfall as it is.
                decimal econReOrderQty = ropReOrderInfo.GetDynamicValue<decimal>("BaseEconReOrderQty", 0);
                rodDemandQty = econReOrderQty == 0 ? demandQty : MathUtil.Round(demandQty / econReOrderQty, 0, RoundMode.MidPointAwayFromZero) * econReOrderQty;
            }
            else
            {
                // Example: max stock 500 and surplus 120 give 380. A surplus above the max gives a
                // negative quantity, which the caller treats as no demand.
                rodDemandQty = ropReOrderInfo.GetDynamicValue<decimal>("BaseMaxStock", 0) - orgSurPlusSupplyQty;
            }
            return rodDemandQty;
        }

        protected bool IsNeedCreateRopPlanOder(DateTime demandDateTime, MrpDemandContext demandContextRow, DynamicObject ropReOrderInfo, decimal SurPlusSupplyQty)
        {
            bool bIsNeedCreateRopPlanOder = false;
            DemandData orgDemandRowView = (DemandData)demandContextRow.DemandDataEntity;
            MaterialData materialMData = (MaterialData)MrpGlobalDataContext.MaterialDataObject(orgDemandRowView.MaterialId_Id);
            // Both conditions must hold: no order registered in the lead-time window, and a
            // reorder level strictly above the surplus. Example: level 100 with surplus 80 needs
            // an order; surplus 100 does not.
            if (!IsExistsPlanOrderInLeadTime(demandDateTime, orgDemandRowView.DemandOrgId_Id, materialMData)
                    && ropReOrderInfo.GetDynamicValue<decimal>("BaseReOrderGood", 0) > SurPlusSupplyQty)
            {
                bIsNeedCreateRopPlanOder = true;
            }
            return bIsNeedCreateRopPlanOder;
        }

        private DateTime GetPlanDemandDateTime(DateTime demandDateTime, MaterialData materialRow)
        {
            // A zero lead time keeps the date and skips the calendar lookup.
            if (materialRow.FixLeadTime == 0)
            {
                return demandDateTime;
            }

            //物料前置期价格进行换算
            long fixLeadTime = Convert.ToInt64(Math.Ceiling(materialRow.FixLeadTime / (decimal)materialRow.FixLeadTimeType.ToEnumValue(1)));
            //按工作日历进行推算
            long WorkCalId = MrpDSDataUtil.FindWorkCalId(MrpGlobalDataContext, materialRow.UseOrgId_Id, 1);
            // The lead time is first divided by the factor its type converts to and rounded up, so
            // 10 with a factor of 7 gives 2. The date is then offset by that count on the work
            // calendar of the material's use organization.
            var plancalculateDate = MFGCalendarHelperUtil.GetWorkDate(this.Context, demandDateTime, fixLeadTime, WorkCalId, materialRow.StartDate, false);

            // 再度确认，如果当前天为2023-01-13（当前日期），物料可用时间设置了2023-01-15 ，那么按照天数计数时将会被推到2023-01-12，明显小于可用日期起始日期，因此此时推到可用时间起始日期进行处理
            if (plancalculateDate < materialRow.StartDate)
            {
                plancalculateDate = materialRow.StartDate;
            }
            return plancalculateDate.Value;
        }
        private bool IsExistsPlanOrderInLeadTime(DateTime demandDateTime, long demandOrgId, MaterialData materialRow)
        {
            // The window runs from the demand date to its lead-time date, both inclusive; an
            // organization with no map yet counts as having no order.
            DateTime planDemandDateTime = GetPlanDemandDateTime(demandDateTime, materialRow);
            Dictionary<DateTime, MrpDemandContext> dicPlanOrder = new Dictionary<DateTime, MrpDemandContext>();
            if (MrpDemandDimContext.DicRopNeedPlanOrder.Keys.Contains(demandOrgId))
            {
                dicPlanOrder = MrpDemandDimContext.DicRopNeedPlanOrder[demandOrgId];
            }
            bool bEx = false;
            foreach (var key in dicPlanOrder.Keys)
            {
                if (key >= demandDateTime && key <= planDemandDateTime)
                {
                    bEx = true;
                }
            }
            return bEx;
        }

        /// <summary>
        /// 获取当前需求的过剩供应量
        /// </summary>
        /// <param name="demandContextRow"></param>
        /// <returns></returns>
        private decimal GetSurPlusSupply(MrpDemandContext demandContextRow)
        {
            // Surplus is the sum of the positive quantities of the row's ahead and delay supply
            // entries, plus firm quantity minus demand quantity for each of the row's net demand
            // orders not already linked from those entries.
            decimal sSurPlusSupplyQty = 0;
            // 挤掉的净需求订单：MRP_PLANORDER
            HashSet<string> dicPkIdOfSupplyRelatedNetPlanOrder = new HashSet<string>();
            HashSet<string> dicNetOrderFormTypes = new HashSet<string>();
            dicNetOrderFormTypes.Add("MRP_PLANORDER");
            List<DynamicObject> totalSupplyDatas = new List<DynamicObject>();
            totalSupplyDatas.AddRange(demandContextRow.SupplyAheadDataEntities);
            totalSupplyDatas.AddRange(demandContextRow.SupplyDelayDataEntities);
            foreach (DynamicObject supplyItem in totalSupplyDatas)
            {
                string formTypeId = supplyItem.GetDynamicValue<string>("RelationFormId_Id");
                string pkId = supplyItem.GetDynamicValue<string>("Id");
                // A supply entry that points to a net plan order records the mapped id, so that
                // order is not counted a second time below.
                if (dicNetOrderFormTypes.Contains(formTypeId) && MrpDemandDimContext.DicNetPlanOrderPkIdMapToSupplyId.Keys.Contains(pkId))
                {
                    dicPkIdOfSupplyRelatedNetPlanOrder.Add(MrpDemandDimContext.DicNetPlanOrderPkIdMapToSupplyId[pkId]);
                }
                decimal baseSupplyQty = supplyItem.GetDynamicValue<decimal>("BaseSupplyQty");
                // Zero or negative supply quantities are not added.
                if (baseSupplyQty > 0)
                {
                    sSurPlusSupplyQty = sSurPlusSupplyQty + baseSupplyQty;
                }
            }
            foreach (MrpNetDemandContext item in demandContextRow.MrpNetDemandContextList)
            {
                if (!dicPkIdOfSupplyRelatedNetPlanOrder.Contains(Convert.ToString(item.MrpPlanOrder["PkId"])))
                {
                    // Example: supplies of 40 and 20, with the 20 linked to order P1. P1 (firm 50,
                    // demand 30) is skipped and P2 (firm 25, demand 10) adds 15, giving 75.
                    sSurPlusSupplyQty += item.MrpPlanOrder.GetDynamicObjectItemValue<decimal>("BaseFirmQty") - item.MrpPlanOrder.GetDynamicObjectItemValue<decimal>("BaseDemandQty");
                }
            }
            return sSurPlusSupplyQty;
        }
        private DynamicObject GetRopReOrderInfo(DemandData demandRowView)
        {
            DynamicObject ropReOrderInfo = null;
            // The key joins the plan dimension and the demand organization with an underscore; a
            // missing key returns null, which the caller logs.
            string key = demandRowView.DPlanDimKey + "_" + demandRowView.DemandOrgId_Id; // 物料+组织
            MrpDemandDimContext.DicRopReOrderInfo.TryGetValue(key, out ropReOrderInfo);
            return ropReOrderInfo;
        }

        /// <summary>
        /// 对 定普运量/按批量调整策略 先执行调整
        /// </summary>
        private void ExecBatchAjdustForRop()
        {
            // A fresh batch-adjust policy runs with data policy 40220 on the same
            // MrpDemandDimContext, so its changes land in the context that the following steps
            // read. It runs for every row, before any check that returns early.
            AbstractNetCalcPolicy dataPolicy = new DemandBatchAdjustPolicy();
            MrpDataPolicyContext policyContext = new MrpDataPolicyContext()
            {
                DataPolicyId = 40220
            };
            dataPolicy.InitializeContext(policyContext, ExtendServiceProvider);
            dataPolicy.MrpDemandDimContext = MrpDemandDimContext;
            dataPolicy.Execute();
        }
    }
}
