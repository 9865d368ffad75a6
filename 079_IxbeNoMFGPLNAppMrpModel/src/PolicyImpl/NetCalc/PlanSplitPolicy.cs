/*
 * Splits each demand group's main plan orders into batches of the material's plan batch split
 * quantity and rebuilds the group list. A group passes through unchanged when it has no rows, the
 * material class is unsupported, the batch quantity is not positive or the total does not exceed
 * one batch. In a split group, each non-main demand becomes its own group and each batch becomes a
 * new group. DoPlanSplit seeds a SplitParamContext that DoSplitNetDemandContext carries by ref
 * across rows, so one batch can span several rows. CloneMrpNetDemandContext produces each piece
 * with its own quantity, date and batch PkId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc
{
    /// <summary>
    /// 计算策略：运算类型【计划拆分策略】
    /// </summary>
    public class PlanSplitPolicy : AbstractNetCalcPolicy
    {
        /// <summary>
        /// Running state for one group's split: the 1-based batch number, the quantity still open
        /// in the current batch (ConvertQty), the unplaced rest of the current row (LinkedQty), the
        /// open batch's group and rows, and the total batch count. Being a struct, it must be
        /// passed by ref for changes to persist across rows.
        /// </summary>
        private struct SplitParamContext
        {
            public long CurrentBillCount { get; set; }

            public decimal ConvertQty { get; set; }

            public decimal LinkedQty { get; set; }

            public bool IsNewSplit { get; set; }

            public MrpNetDemandContextGroup NewDemandContextGroup { get; set; }

            public List<MrpNetDemandContext> NewNetDemandContexts { get; set; }

            public long SplitBillCount { get; set; }

            public CalendarCacheObject CalendarCacheObject { get; set; }

            public DateTime? DemandDate { get; set; }

            public DateTime CurrentDate { get; set; }
        }

        #region 执行

        public override Enu_NetCalcPolicyCallStyle CallStyle
        {
            get
            {
                return Enu_NetCalcPolicyCallStyle.KdMiddleBatchExecutionMode;
            }
        }

        protected override bool BeforeExecuteDataPolicy()
        {
            var planScemaData = (PlanSchemaDataView)this.MrpGlobalDataContext.SchemaData;
            // When the schema's plan split option is off, this returns true without calling the
            // base check.
            if (!planScemaData.OtherOptionList.First().IsPlanSplit)
                return true;
            return base.BeforeExecuteDataPolicy();
        }

        protected override void OnExecuteDataPolicy()
        {
            List<MrpNetDemandContextGroup> mrpNetDemandContextGroupRows = new List<MrpNetDemandContextGroup>();
            foreach (var demandContextGroup in this.MrpDemandDimContext.MrpNetDemandContextGroupRows)
            {
                IEnumerable<MrpNetDemandContext> netDemandContexts = demandContextGroup.MrpNetDemandContextRows;
                // Groups without demand rows are kept as they are.
                if (ListUtils.IsEmpty(netDemandContexts))
                {
                    mrpNetDemandContextGroupRows.Add(demandContextGroup);
                    continue;
                }
                IEnumerable<DynamicObject> planOrders = netDemandContexts.Select(o => o.MrpPlanOrder);
                if (ListUtils.IsEmpty(planOrders))
                {
                    mrpNetDemandContextGroupRows.Add(demandContextGroup);
                    continue;
                }
                // Split settings come from the first plan order's material and are applied to the
                // whole group.
                var materialView = (MrpCalcBillView.MaterialData)this.MrpGlobalDataContext.MaterialDataObject(((MrpPlanOrderBillView)planOrders.FirstOrDefault()).MaterialId_Id);
                //1.满足拆分标准：物料属性在支持范围内
                //2.基础资料[物料]增加属性【计划批次拆分批量】、【计划间隔天数】
                //3.需求 不大于【计划批次拆分批量】不拆分
                var planBatchSplitQty = materialView.PlanBatchSplitQty;
                var planIntervalsDays = materialView.PlanIntervalsDays;
                // The quantity to split is the sum of BaseFirmQty over main demands only; non-main
                // rows neither count toward it nor get split.
                var firmQty = netDemandContexts.Where(o => o.IsMainDemand).Select(o => o.MrpPlanOrder).Sum(o => Convert.ToDecimal(o["BaseFirmQty"]));
                var supportPlanTypes = new List<string>()
                {
                    "2",
                    "3",
                    "9",
                    "1",
                    "12"
                };
                // No split occurs when the batch quantity is 0 or less, when the total fits in one
                // batch (batch 100 and total 100 stay whole), or when ErpClsId is not in the list
                // above.
                if (planBatchSplitQty <= 0 || planBatchSplitQty >= firmQty || !supportPlanTypes.Contains(materialView.ErpClsId))
                {
                    mrpNetDemandContextGroupRows.Add(demandContextGroup);
                    continue;
                }
                DoPlanSplit(mrpNetDemandContextGroupRows,
                    demandContextGroup,
                    firmQty,
                    planBatchSplitQty,
                    planIntervalsDays, materialView);
            }
            // The rebuilt list replaces the original: kept groups appear once, and split groups
            // are replaced by their non-main and batch groups in the order they were produced.
            this.MrpDemandDimContext.MrpNetDemandContextGroupRows = mrpNetDemandContextGroupRows;
        }

        private void DoPlanSplit(List<MrpNetDemandContextGroup> mrpNetDemandContextGroupRows,
            MrpNetDemandContextGroup demandContextGroup,
            decimal firmQty,
            decimal planBatchSplitQty,
            long planIntervalsDays,
            MrpCalcBillView.MaterialData materialView)
        {
            IEnumerable<MrpNetDemandContext> netDemandContexts = demandContextGroup.MrpNetDemandContextRows;
            IEnumerable<DynamicObject> planOrders = netDemandContexts.Select(o => o.MrpPlanOrder);
            // For example, firmQty 250 and batch 100 give Ceiling(2.5) = 3 batches of 100, 100 and
            // 50. The base date is the earliest demand date over all rows, non-main included, and
            // today is taken without its time part.
            var paramCtx = new SplitParamContext()
            {
                CurrentBillCount = 0,
                ConvertQty = 0,
                IsNewSplit = true,
                NewDemandContextGroup = new MrpNetDemandContextGroup(this.ExtendServiceProvider),
                NewNetDemandContexts = new List<MrpNetDemandContext>(),
                SplitBillCount = Convert.ToInt64(Math.Ceiling(firmQty / planBatchSplitQty)),
                CalendarCacheObject = MFGCalendarHelperUtil.LoadCalendarCacheObject(this.Context, materialView.WorkCalId, false),
                DemandDate = planOrders.Min(o => ((MrpPlanOrderBillView)o).DemandDate),
                CurrentDate = this.MrpGlobalDataContext.SysDateTime.Date
            };
            foreach (MrpNetDemandContext netDemandContext in netDemandContexts)
            {
                //非主需求不拆分，直接加入下个环节
                if (!netDemandContext.IsMainDemand)
                {
                    // Non-main rows are appended as they are met, between batches that close at
                    // different points.
                    AddNoneMainDemand(netDemandContext, mrpNetDemandContextGroupRows);
                    continue;
                }
                //每个行转成数量
                paramCtx.LinkedQty = Convert.ToDecimal(netDemandContext.MrpPlanOrder["BaseFirmQty"]);
                DoSplitNetDemandContext(netDemandContext,
                    mrpNetDemandContextGroupRows,
                    firmQty,
                    planBatchSplitQty,
                    planIntervalsDays, ref paramCtx);
            }
        }

        private void AddNoneMainDemand(MrpNetDemandContext netDemandContext, List<MrpNetDemandContextGroup> mrpNetDemandContextGroupRows)
        {
            var demandContextGroup = new MrpNetDemandContextGroup(this.ExtendServiceProvider);
            //0.1 创建需求数据包
            demandContextGroup.BomExpandResultList = new List<DynamicObject>();
            var contextRows = new List<MrpNetDemandContext>();
            contextRows.Add(netDemandContext);
            demandContextGroup.FillDemandData(contextRows);
            mrpNetDemandContextGroupRows.Add(demandContextGroup);
        }

        private void DoSplitNetDemandContext(MrpNetDemandContext netDemandContext,
            List<MrpNetDemandContextGroup> mrpNetDemandContextGroupRows,
            decimal firmQty,
            decimal planBatchSplitQty,
            long planIntervalsDays,
            ref SplitParamContext curParamCtx)
        {
            // Example with batch 100 and main rows of 60 and 190 (total 250, 3 batches): row 1
            // puts 60 in batch 1, leaving 40 open. Row 2 puts 40 into batch 1 and closes it, then
            // 100 into batch 2, then the 50 remainder into batch 3.
            while (curParamCtx.LinkedQty > 0)
            {
                if (curParamCtx.IsNewSplit)
                {
                    //0.1 计算本次拆分待转换的数量
                    curParamCtx.CurrentBillCount += 1;
                    // ConvertQty is always 0 when a batch opens, so += acts as assignment; the
                    // last batch takes the remainder, for example 250 - 100 * (3 - 1) = 50.
                    if (curParamCtx.CurrentBillCount == curParamCtx.SplitBillCount)
                        curParamCtx.ConvertQty += firmQty - planBatchSplitQty * (curParamCtx.SplitBillCount - 1);
                    else
                        curParamCtx.ConvertQty += planBatchSplitQty;
                    //0.2 创建需求数据包
                    curParamCtx.NewDemandContextGroup = new MrpNetDemandContextGroup(this.ExtendServiceProvider);
                    curParamCtx.NewDemandContextGroup.BomExpandResultList = new List<DynamicObject>();
                    curParamCtx.NewNetDemandContexts = new List<MrpNetDemandContext>();
                    curParamCtx.IsNewSplit = false;
                }
                //每次新拆分的分配日期=最早需求日期 - （拆分批数 - 当前拆分批数）*计划间隔天数 
                DateTime? demandDate = curParamCtx.CalendarCacheObject.GetWorkDate(
                    curParamCtx.DemandDate,
                    -(curParamCtx.SplitBillCount - curParamCtx.CurrentBillCount) * planIntervalsDays,
                    true,
                    null);
                //如果按照拆分运算之后，需求日期小于系统当前日期，则按系统当前日期运算
                demandDate = curParamCtx.CurrentDate.CompareTo(demandDate) > 0 ? curParamCtx.CurrentDate : demandDate;
                // If the batch has room for the whole rest of the row, the row ends here;
                // otherwise the piece fills the batch and the row keeps its remainder.
                if (curParamCtx.ConvertQty >= curParamCtx.LinkedQty)
                {
                    var newNetDemandContext1 = CloneMrpNetDemandContext(netDemandContext, curParamCtx, demandDate, curParamCtx.LinkedQty);
                    curParamCtx.NewNetDemandContexts.Add(newNetDemandContext1);
                    curParamCtx.ConvertQty -= curParamCtx.LinkedQty;
                    curParamCtx.LinkedQty = 0;
                }
                else
                {
                    var newNetDemandContext2 = CloneMrpNetDemandContext(netDemandContext, curParamCtx, demandDate, curParamCtx.ConvertQty);
                    curParamCtx.NewNetDemandContexts.Add(newNetDemandContext2);
                    curParamCtx.LinkedQty -= curParamCtx.ConvertQty;
                    curParamCtx.ConvertQty = 0;
                }
                //本批待转换数量已用尽
                if (curParamCtx.ConvertQty <= 0)
                {
                    // A full batch becomes a group with all its pieces and is appended to the
                    // result.
                    curParamCtx.NewDemandContextGroup.FillDemandData(curParamCtx.NewNetDemandContexts);
                    mrpNetDemandContextGroupRows.Add(curParamCtx.NewDemandContextGroup);
                    curParamCtx.IsNewSplit = true;
                }
                //需求仍有剩余时，则创建新的一批（拆分批）
                if (curParamCtx.LinkedQty > 0)
                {
                    // The loop then opens another batch for the row's remaining quantity.
                    curParamCtx.IsNewSplit = true;
                }
            }
        }

        private MrpNetDemandContext CloneMrpNetDemandContext(MrpNetDemandContext netDemandContext,
            SplitParamContext curParamCtx,
            DateTime? demandDate,
            decimal baseQty)
        {
            //1.克隆行后修改相应属性
            var newNetDemandContext = new MrpNetDemandContext(netDemandContext.OwnerDemandContext);
            newNetDemandContext.IsMainDemand = netDemandContext.IsMainDemand;
            newNetDemandContext.IsProcessedByMergePolicy = netDemandContext.IsProcessedByMergePolicy;
            // The cloned plan order carries over the source row's other fields, while its
            // quantities and date are overwritten below.
            var newPlanOrder = (MrpPlanOrderBillView)(OrmUtils.Clone(netDemandContext.MrpPlanOrder, false, true) as DynamicObject);
            // NewNetDemandContexts is a shared list even though the struct arrives by value, so
            // pieces of the same batch take the PkId of the batch's first piece.
            if (!ListUtils.IsEmpty(curParamCtx.NewNetDemandContexts))
            {
                //同一拆分批次的计划单共用单据标识（FPkId）
                newPlanOrder.PkId = ((MrpPlanOrderBillView)curParamCtx.NewNetDemandContexts.FirstOrDefault().MrpPlanOrder).PkId;
            }
            else
            {
                // The first piece of a batch gets a new sequential GUID written as 32 hex digits
                // without hyphens.
                newPlanOrder.PkId = SequentialGuid.NewGuid().ToString("N");
            }
            // The suggested, order, firm and demand quantities all become the piece quantity.
            newNetDemandContext.NetDemandQty = baseQty;
            newPlanOrder.BaseSugQty = baseQty;
            newPlanOrder.BaseOrderQty = baseQty;
            newPlanOrder.BaseFirmQty = baseQty;
            newPlanOrder.BaseDemandQty = baseQty;
            newPlanOrder.DemandDate = demandDate;
            var plSubHead = newPlanOrder.PLSubHeadList.FirstOrDefault();
            // Yield follows the piece as a percentage; for example, 50 at a YieldRate of 98 gives
            // 49.
            plSubHead.BaseYieldQty = baseQty * Convert.ToDecimal(plSubHead.YieldRate) / 100;
            newNetDemandContext.MrpPlanOrder = newPlanOrder.DataEntity;
            return newNetDemandContext;
        }
        #endregion
    }
}
