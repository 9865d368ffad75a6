/*
 * Base merge policy for POQ-style merging of planned orders, giving subclasses the checks and
 * rewrites they use while grouping demands. The execute step starts MrpNetDemandContextGroupRows
 * as an empty list. The after step walks whatever groups are then in it and clears sale-order
 * fields on the plan orders of any group that does not hold exactly one row. The helpers compare
 * two plan orders' organisations, BOM, MTO number and auxiliary property, and work out the end of
 * a merge window from a start date and the material's order interval. Others redirect or search
 * reserve-link entries by SupplyInterID so that links name a given order's PkId. Each reserve-link
 * helper has two overloads with identical bodies, one for MrpPlanOrderBillView and one for
 * MrpRequirementOrderView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.MrpModel;
using IxbeNo.MFG.PLN.App.MrpModel.Util;

//合并方式 按计划订单的日期合并

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.MergePolicy
{
    /// <summary>
    /// 按计划订单的日期合并 计划边界基类
    /// </summary>
    public class MergeRuleWithPOQBase : AbstractMergeDemandPolicy
    {
        #region 覆盖基类方法
        /// <summary>
        /// 前置数据策略
        /// </summary>
        protected override bool BeforeExecuteDataPolicy()
        {
            // Returns false when MrpNetCalcUtil.IsPOQMeger reports true for the current schema and
            // material row, and true otherwise.
            return !MrpNetCalcUtil.IsPOQMeger(this.MrpGlobalDataContext.SchemaDataView, MaterialRowView);
        }

        /// <summary>
        /// 执行数据策略
        /// </summary>
        protected override void OnExecuteDataPolicy()
        {
            // A fresh empty list replaces any groups from an earlier run, so
            // AfterExecuteDataPolicy only sees groups added after this point.
            this.MrpNetDemandContextGroupRows = new List<MrpNetDemandContextGroup>();
        }


        #endregion 覆盖基类方法

        #region 抽象的尾保方法
        /// <summary>
        /// 判断POQ 维度匹配
        /// </summary>
        protected bool IsPOQDimensionMatch(PlanOrderBillView srcPlanOrder, PlanOrderBillView targetPlanOrder)
        {
            bool result = true;
            // Any one difference among these four fields returns false at once, and the auxiliary
            // property service is then not called.
            if (targetPlanOrder.SupplyOrgId_Id != srcPlanOrder.SupplyOrgId_Id ||
                targetPlanOrder.InStockOrgId_Id != srcPlanOrder.InStockOrgId_Id ||
                targetPlanOrder.BomId_Id != srcPlanOrder.BomId_Id ||
                targetPlanOrder.MtoNo != srcPlanOrder.MtoNo)
            {
                result = false;
                return result;
            }

            //辅助属性按计划定义
            var context = this.MrpMetadataContext.DSMatchOption;
            // DSMatchOption is reached through the shared MrpMetadataContext, so its MatchType is
            // saved, forced to Handle for this one call and then put back; without the restore,
            // later matching elsewhere would keep running with Handle.
            var oldMatchType = context.MatchType;
            context.MatchType = Enu_AuxPropIdMatchType.Handle;
            result = ExtendServiceProvider.GetService<IMrpDSDataService>().IsAuxPropIdMatch(Context, srcPlanOrder.MaterialId_Id, srcPlanOrder.AuxPropId_Id
                , targetPlanOrder.AuxPropId_Id, context);
            context.MatchType= oldMatchType;
            return result;
        }

        /// <summary>
        /// Walks every group, every context row in it, each relation link of the row's owner demand
        /// context, and each entry of that link's reserve view. An entry whose SupplyInterID is in
        /// lstPkId is changed to the PkId of the given order, so reservations that named any listed
        /// order now name this one. An empty lstPkId returns without touching anything.
        /// </summary>
        protected void ReFlashPoqReflact(IEnumerable<MrpNetDemandContextGroup> groupTmp, List<String> lstPkId, MrpPlanOrderBillView mrpPlanOrderBillView)
        {
            if (ListUtils.IsEmpty(lstPkId))
            {
                return;
            }
            foreach (var itemGroup in groupTmp)
            {
                foreach (var itemContext in itemGroup.MrpNetDemandContextRows)
                {
                    foreach (var itemRelationLink in itemContext.OwnerDemandContext.MrpRelationLinkDataList)
                    {
                        MrpReserveLinkView reserveLinkView = itemRelationLink.ReserveLinkDataEntity;
                        foreach (var item in reserveLinkView.EntityList)
                        {
                            if (lstPkId.Contains(item.SupplyInterID))
                            {
                                item.SupplyInterID = mrpPlanOrderBillView.PkId;
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Same walk and rewrite as the overload above, with the new SupplyInterID taken from an
        /// MrpRequirementOrderView. lstPkId.Contains is a linear scan, so the cost grows with the
        /// id count times the number of reserve entries.
        /// </summary>
        protected void ReFlashPoqReflact(IEnumerable<MrpNetDemandContextGroup> groupTmp, List<String> lstPkId, MrpRequirementOrderView mrpPlanOrderBillView)
        {
            if (ListUtils.IsEmpty(lstPkId))
            {
                return;
            }
            foreach (var itemGroup in groupTmp)
            {
                foreach (var itemContext in itemGroup.MrpNetDemandContextRows)
                {
                    foreach (var itemRelationLink in itemContext.OwnerDemandContext.MrpRelationLinkDataList)
                    {
                        MrpReserveLinkView reserveLinkView = itemRelationLink.ReserveLinkDataEntity;
                        foreach (var item in reserveLinkView.EntityList)
                        {
                            if (lstPkId.Contains(item.SupplyInterID))
                            {
                                item.SupplyInterID = mrpPlanOrderBillView.PkId;
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Flat form of ReFlashPoqReflact that takes the context rows directly instead of groups,
        /// and also returns early when the row sequence is empty. Example: with lstPkId holding A
        /// and B and the order's PkId X, entries naming A, B and C become X, X and C.
        /// </summary>
        protected void ResetReserveSupplyInterId(IEnumerable<MrpNetDemandContext> mrpNetCalContextRows, List<string> lstPkId, MrpPlanOrderBillView mrpPlanOrderBillView)
        {
            if (ListUtils.IsEmpty(lstPkId) ||
                ListUtils.IsEmpty(mrpNetCalContextRows))
            {
                return;
            }

            foreach (var itemContext in mrpNetCalContextRows)
            {
                foreach (var itemRelationLink in itemContext.OwnerDemandContext.MrpRelationLinkDataList)
                {
                    MrpReserveLinkView reserveLinkView = itemRelationLink.ReserveLinkDataEntity;
                    foreach (var item in reserveLinkView.EntityList)
                    {
                        if (lstPkId.Contains(item.SupplyInterID))
                        {
                            item.SupplyInterID = mrpPlanOrderBillView.PkId;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same as the overload above, for an MrpRequirementOrderView target.
        /// </summary>
        protected void ResetReserveSupplyInterId(IEnumerable<MrpNetDemandContext> mrpNetCalContextRows, List<string> lstPkId, MrpRequirementOrderView mrpPlanOrderBillView)
        {
            if (ListUtils.IsEmpty(lstPkId) ||
                ListUtils.IsEmpty(mrpNetCalContextRows))
            {
                return;
            }

            foreach (var itemContext in mrpNetCalContextRows)
            {
                foreach (var itemRelationLink in itemContext.OwnerDemandContext.MrpRelationLinkDataList)
                {
                    MrpReserveLinkView reserveLinkView = itemRelationLink.ReserveLinkDataEntity;
                    foreach (var item in reserveLinkView.EntityList)
                    {
                        if (lstPkId.Contains(item.SupplyInterID))
                        {
                            item.SupplyInterID = mrpPlanOrderBillView.PkId;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 是否已经有安全库存需求 在未来合并
        /// </summary>
        /// <param name="mrpNetCalcContext"></param>
        /// <returns></returns>
        protected bool IsHasSrcDemandInfo(MrpNetDemandContext mrpNetCalcContext, MrpPlanOrderBillView mrpPlanOrderBillView)
        {
            bool result = false;
            // The query flattens each relation link's reserve entries and keeps the link view once
            // per entry whose SupplyInterID equals the order's PkId, so a link with two matching
            // entries is listed twice without changing the answer. Any hit makes the result true.
            // A reserve link entity that is not an MrpReserveLinkView makes the cast throw
            // InvalidCastException.
            var partRequirementView = (
                from p in mrpNetCalcContext.OwnerDemandContext.MrpRelationLinkDataList
                let relationReserveLink = (MrpReserveLinkView)p.ReserveLinkDataEntity
                from c in relationReserveLink.EntityList
                where c.SupplyInterID == mrpPlanOrderBillView.PkId
                select relationReserveLink).ToList();
            if (!ListUtils.IsEmpty(partRequirementView))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// 是否已经有安全库存需求 在未来合并
        /// </summary>
        /// <param name="mrpNetCalcContext"></param>
        /// <returns></returns>
        protected bool IsHasSrcDemandInfo(MrpNetDemandContext mrpNetCalcContext, MrpRequirementOrderView mrpPlanOrderBillView)
        {
            // Same test against an MrpRequirementOrderView's PkId.
            bool result = false;
            var partRequirementView = (
                from p in mrpNetCalcContext.OwnerDemandContext.MrpRelationLinkDataList
                let relationReserveLink = (MrpReserveLinkView)p.ReserveLinkDataEntity
                from c in relationReserveLink.EntityList
                where c.SupplyInterID == mrpPlanOrderBillView.PkId
                select relationReserveLink).ToList();
            if (!ListUtils.IsEmpty(partRequirementView))
            {
                result = true;
            }
            return result;
        }


        #endregion 抽象的尾保方法

        #region 私有方法


        /// <summary>
        /// 设置日期
        /// </summary>
        protected DateTime? GetDateTimeScopeByMaterial(DateTime? MinDate)
        {
            // A null start gives null. The week and month branches work from the date with its
            // time dropped, while the day branch passes the original MinDate to the calendar.
            DateTime? result = null;
            if (!MinDate.HasValue)
            {
                return result;
            }
            var orderMinDate = MinDate.Value.Date;
            //获取日历

            CalendarCacheObject workCalendar = MFGCalendarHelperUtil.LoadCalendarCacheObject(this.Context, this.MaterialRowView.WorkCalId, false); 
            // The cast to long drops any fraction of OrderIntervalTime. The unit is matched by
            // comparing OrderIntervalTimeType with the enum's numeric string from ToString("D").
            var intervalVal = (long)this.MaterialRowView.OrderIntervalTime;
            if (this.MaterialRowView.OrderIntervalTimeType == Enu_OrderIntervalTimeUnit.KdDay
                .ToString("D"))
            {
                // The offset is interval minus one, so an interval of 3 passes an offset of 2 to
                // GetWorkDate.
                result = workCalendar.GetWorkDate(MinDate, (intervalVal - 1), false);
            }
            else if (this.MaterialRowView.OrderIntervalTimeType == Enu_OrderIntervalTimeUnit.KdWeek.ToString("D"))
            {
                // Steps back by the number DayOfWeekMFG returns for the date, then forward seven
                // days per interval; with an interval of 2 the window ends 14 days after the date
                // it stepped back to.
                int firstDayOfWeek = orderMinDate.DayOfWeekMFG();
                var orderMinDateForFirstDayOfWeek = orderMinDate.AddDays(-firstDayOfWeek);
                result = orderMinDateForFirstDayOfWeek.AddDays(intervalVal * 7);
            }
            else
            {
                // Any other unit is treated as months. The date is taken to the first of its
                // month, then forward interval months, then back one day to the last day.
                // For example, 15 March with an interval of 2 gives 30 April. Because the day is
                // fixed after the months are added, the end is always a true month end.
                result = orderMinDate.AddDays(1 - orderMinDate.Day)
                    .AddMonths((int)intervalVal).AddDays(-1);
            }
            //为确保 result 大于订单初始需求日，将最后时间由 00:00 调整为 23:59:59。
            if (result != null)
            {
                // Example: 30 April 00:00 becomes 30 April 23:59:59.
                result = result.Value.Date.AddHours(23).AddMinutes(59).AddSeconds(59);
            }
            return result;
        }


        #endregion 私有方法

        #region 保留方法
        /// <summary>
        /// 后置数据策略
        /// </summary>
        protected override void AfterExecuteDataPolicy()
        {
            // Base processing runs first. Then each group with other than one row has its plan
            // orders' demand type, sale order number, id, entry id and entry sequence cleared, so
            // no plan order in a merged group keeps one sale order's reference. A group of one
            // keeps its fields, and an empty group has no rows to clear.
            base.AfterExecuteDataPolicy();
            foreach (var item in this.MrpNetDemandContextGroupRows)
            {
                if (item.MrpNetDemandContextRows.Count != 1)
                {
                    foreach (var mrpData in item.MrpNetDemandContextRows)
                    {
                        MrpPlanOrderBillView planOrderView = mrpData.MrpPlanOrder;
                        planOrderView.DemandType = String.Empty;
                        planOrderView.SaleOrderNo = String.Empty;
                        planOrderView.SaleOrderId = 0;
                        planOrderView.SaleOrderEntryId = 0;
                        planOrderView.SaleOrderEntrySeq = 0;
                    }
                }
            }
        }

        #endregion
    }

}
