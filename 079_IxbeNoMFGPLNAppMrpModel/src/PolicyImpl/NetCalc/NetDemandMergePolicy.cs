/*
 * Groups the main net demand rows of an MRP demand dimension into demand groups, then folds the
 * non-main rows into those groups. Before execution, the non-main rows are set aside in
 * OtherNetDemandContexts. Execution splits the main rows by seven plan-order fields and runs every
 * merge policy on each split. Any row no policy claimed gets its own group, and the result is
 * stored in MrpNetDemandContextGroupRows. Afterwards, each non-main row is either summed into a
 * matching row or added to the group holding its plan order; the IsProcessedByMergePolicy flag
 * carries state between these steps.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn.Args;
using IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.MergePolicy;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc
{
    /// <summary>
    /// 需求队列合并策略
    /// </summary>
    public class NetDemandMergePolicy : AbstractNetCalcPolicy
    {

        /// <summary>
        /// 当前可用于合并的需求队列合并策略
        /// </summary>
        private List<AbstractMergeDemandPolicy> mergeDemandPolicys;

        /// <summary>
        /// 队列合并策略调用样式
        /// </summary>
        public override Enu_NetCalcPolicyCallStyle CallStyle
        {
            get { return Enu_NetCalcPolicyCallStyle.KdMiddleBatchExecutionMode; }
        }

        /// <summary>
        /// 非主构件数据行
        /// </summary>
        public IEnumerable<MrpNetDemandContext> OtherNetDemandContexts { get; set; }

        /// <summary>
        /// 策略初始化阶段
        /// </summary>
        protected override void OnInitializeDataPolicy()
        {
            base.OnInitializeDataPolicy();
            // The list is built once per initialization; OnExecuteDataPolicy passes it to the
            // plug-in merge-rule event and then runs its entries on every key group.
            mergeDemandPolicys = MrpGlobalDataContext.CreateMergeDemandPolicy();
        }

        /// <summary>
        /// 策略执行之前
        /// </summary>
        /// <returns></returns>
        protected override bool BeforeExecuteDataPolicy()
        {
            // Flattens the net demand rows of all demand rows and splits them by IsMainDemand;
            // only the false group is kept here, for AfterExecuteDataPolicy. With no non-main
            // rows, the property keeps whatever value it had before.
            var dictGroupNetDemandContext = MrpDemandDimContext.MrpDemandContextRows.SelectMany(o => o.MrpNetDemandContextList)
                        .GroupBy(o => o.IsMainDemand)
                        .ToDictionary(o => o.Key);
            IGrouping<bool, MrpNetDemandContext> otherNetDemandGroupContext;
            if (dictGroupNetDemandContext.TryGetValue(false, out otherNetDemandGroupContext))
            {
                OtherNetDemandContexts = otherNetDemandGroupContext;
            }
            return base.BeforeExecuteDataPolicy();
        }

        /// <summary>
        /// 策略处理过程
        /// </summary>
        protected override void OnExecuteDataPolicy()
        {
            // 合并后的需求数据存储容器(父)
            var lstGroupDemandData = new List<MrpNetDemandContextGroup>();

            #region 插件扩展：合并规则
            // The plug-in hook fires once per execution, before any grouping, and receives the
            // merge policy list.
            if (PlugInProxy != null)
            {
                var customArgs = new NCCustomMergeRuleEventArgs(mergeDemandPolicys);
                PlugInProxy.FireOnCustomDemandQueueMergeRule(customArgs);
            }
            #endregion

            // 按照合并键分组后的需求行分组数据
            var netDemandRows = InitalMrpNetDemandRowsGroup(this.MrpDemandDimContext.MrpDemandContextRows);
            // Each group holds the main demand rows whose plan orders share all seven key values.
            foreach (var groupDemandRow in netDemandRows)
            {
                // 遍历所有的需求队列合并策略
                foreach (var mergeDemandPolicy in mergeDemandPolicys)
                {
                    // 策略运行前初始化上下文
                    mergeDemandPolicy.IntializeContext(groupDemandRow, ExtendServiceProvider);
                    var orderGroup = mergeDemandPolicy.Execute();
                    // Groups returned by the policy are appended and their rows flagged; the
                    // fallback loop below depends on that flag.
                    AddSortedGroupedDemandData(lstGroupDemandData, orderGroup);
                }
                foreach (var item in groupDemandRow)
                {
                    // A flagged row already sits in a policy-built group, so skipping it keeps it
                    // from being placed a second time.
                    if (item.IsProcessedByMergePolicy)
                    {
                        continue;
                    }
                    // A row that no policy grouped becomes a one-row group headed by itself, so it
                    // is still carried forward.
                    var lstNetDemandContext = new MrpNetDemandContextGroup(ExtendServiceProvider)
                    {
                        HeadRow = item
                    };
                    lstNetDemandContext.MrpNetDemandContextRows.Add(item);
                    lstGroupDemandData.Add(lstNetDemandContext);
                }
            }

            // 按照新规则分组策略
            this.MrpDemandDimContext.MrpNetDemandContextGroupRows = lstGroupDemandData;
        }

        /// <summary>
        /// 处理非主构件数据
        /// </summary>
        protected override void AfterExecuteDataPolicy()
        {
            base.AfterExecuteDataPolicy();
            // When BeforeExecuteDataPolicy found no non-main rows, there is nothing to fold in.
            if (ListUtils.IsEmpty(OtherNetDemandContexts))
            {
                return;
            }
            foreach (var item in OtherNetDemandContexts)
            {
                // Groups are matched by plan order through MrpPlanOrderComparer. A non-main row
                // whose plan order matches no grouped row is added to no group.
                var demandGroupContext = FindCurNetDemandGroup(item, this.MrpDemandDimContext.MrpNetDemandContextGroupRows);
                if (demandGroupContext != null)
                {
                    // Within the matched group, a row with the same owner demand context absorbs
                    // the quantity instead of gaining a new member.
                    var mrpNetDemandContext = FindSrcMrpDemand(item, demandGroupContext.MrpNetDemandContextRows);
                    if (mrpNetDemandContext == null)
                    {
                        // The row is flagged before being handed to the group's FillDemandData as
                        // a new member.
                        item.IsProcessedByMergePolicy = true;
                        demandGroupContext.FillDemandData(new List<MrpNetDemandContext> { item });
                    }
                    else
                    {
                        // Example: an existing row at 10 and a non-main row at 4 leave the
                        // existing row at 14, and the non-main row itself is not placed in the
                        // group.
                        mrpNetDemandContext.NetDemandQty += item.NetDemandQty;
                    }
                }
            }
        }

        /// <summary>
        /// 追加排序后的分组数据
        /// </summary>
        /// <param name="lstGroupDemandData"></param>
        /// <param name="demandGroupRows"></param>
        protected void AddSortedGroupedDemandData(
            List<MrpNetDemandContextGroup> lstGroupDemandData,
            IEnumerable<MrpNetDemandContextGroup> demandGroupRows)
        {
            // A null target list or an empty input leaves the target unchanged.
            if (lstGroupDemandData == null || ListUtils.IsEmpty(demandGroupRows))
            {
                return;
            }
            foreach (var item in demandGroupRows)
            {
                foreach (var netDemandContext in item.MrpNetDemandContextRows)
                {
                    // Flagged rows are skipped by the single-row fallback in OnExecuteDataPolicy.
                    netDemandContext.IsProcessedByMergePolicy = true;
                }
                lstGroupDemandData.Add(item);
            }
        }

        /// <summary>
        /// 初始化需求数据行的分组
        /// </summary>
        /// <param name="mrpDemandContextRows">需求数据行集</param>
        /// <returns></returns>
        protected IEnumerable<IGrouping<DynamicObjectGroupKey.Key, MrpNetDemandContext>> InitalMrpNetDemandRowsGroup(
            IEnumerable<MrpDemandContext> mrpDemandContextRows)
        {
            // The key reads seven FBillHead fields of the MRP plan order metadata. Example: two
            // main demands equal in all seven fields share a group, while a different FMtoNo alone
            // puts them in separate groups.
            var groupKeyItem = new DynamicObjectGroupKey(new string[]
            {
                            "FAuxPropId",
                            "FReleaseType",
                            "FBomId",
                            "FSupplyOrgId",
                            "FInStockOrgId",
                            "FMtoNo",
                            "FDemandOrgId"
                        }, this.MrpGlobalDataContext.MrpDynamicMetaContainer.PlanOrderMetadata_Mrp.BusinessInfo, "FBillHead");
            var lstNetDemandContext = new List<MrpNetDemandContext>();
            // 获取到所有的主需求
            var dictGroupNetDemandContext = mrpDemandContextRows.SelectMany(o => o.MrpNetDemandContextList)
                        .GroupBy(o => o.IsMainDemand)
                        .ToDictionary(o => o.Key);
            IGrouping<bool, MrpNetDemandContext> mainNetDemandContext;
            // Without main demands, the empty list yields no groups, and OnExecuteDataPolicy
            // stores an empty group list.
            if (dictGroupNetDemandContext.TryGetValue(true, out mainNetDemandContext))
            {
                lstNetDemandContext = mainNetDemandContext.ToList();
            }

            // GroupBy is deferred, so keys are computed from each row's MrpPlanOrder only when
            // OnExecuteDataPolicy enumerates the result.
            var lstGroupDemandData = lstNetDemandContext.GroupBy(demandRow =>
            {
                return groupKeyItem.GetKey(demandRow.MrpPlanOrder);
            });
            return lstGroupDemandData;
        }

        /// <summary>
        /// 查找父需求
        /// </summary>
        /// <param name="mrpNetDemandContext"></param>
        /// <param name="mrpNetDemandContextGroupRows"></param>
        /// <returns></returns>
        private MrpNetDemandContextGroup FindCurNetDemandGroup(MrpNetDemandContext mrpNetDemandContext, IEnumerable<MrpNetDemandContextGroup> mrpNetDemandContextGroupRows)
        {
            // Groups are scanned in stored order and the first one containing an equal plan order
            // wins; null means no group matched.
            foreach (var mrpDemandContextGroup in mrpNetDemandContextGroupRows)
            {
                if (mrpDemandContextGroup.MrpNetDemandContextRows.Contains(mrpNetDemandContext, new MrpPlanOrderComparer()))
                {
                    return mrpDemandContextGroup;
                }
            }
            return null;
        }

        /// <summary>
        /// 找到需求来源
        /// </summary>
        /// <param name="mrpNetDemandContext"></param>
        /// <param name="mrpNetDemandContextRows"></param>
        /// <returns></returns>
        private MrpNetDemandContext FindSrcMrpDemand(MrpNetDemandContext mrpNetDemandContext, IEnumerable<MrpNetDemandContext> mrpNetDemandContextRows)
        {
            foreach (var item in mrpNetDemandContextRows)
            {
                // The first row with an equal owner demand context is returned; null tells the
                // caller to add the row instead of summing.
                if (item.OwnerDemandContext.Equals(mrpNetDemandContext.OwnerDemandContext))
                {
                    return item;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Treats two net demand rows as equal when their MrpPlanOrder objects are equal;
    /// FindCurNetDemandGroup uses it to locate a group by plan order.
    /// </summary>
    public class MrpPlanOrderComparer : IEqualityComparer<MrpNetDemandContext>
    {
        public bool Equals(MrpNetDemandContext x, MrpNetDemandContext y)
        {
            return x.MrpPlanOrder.Equals(y.MrpPlanOrder);
        }

        public int GetHashCode(MrpNetDemandContext obj)
        {
            return obj.GetHashCode();
        }
    }
}
