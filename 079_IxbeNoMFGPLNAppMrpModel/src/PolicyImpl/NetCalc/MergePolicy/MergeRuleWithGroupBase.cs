/*
 * Merges eligible demands that share a group key into MrpNetDemandContextGroup objects, keeping
 * only keys that have two or more rows. Subclasses choose the key by overriding
 * GetDemandDataGroupKey. The default key is a new sequential GUID per row, so every group has a
 * single row and this class by itself merges nothing.
 */
using System.Collections.Generic;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using System.Linq;
using Kingdee.BOS.Util;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.MergePolicy
{
    /// <summary>
    /// 按源单分组的合并策略
    /// （旧逻辑是 保证与类型：合并需求- 需求来源reqOrder）
    /// </summary>
    public class MergeRuleWithGroupBase : AbstractMergeDemandPolicy
    {
        protected const string CST_NullSrcInfo_GroupKey = "9F427216-777F-4998-A311-28D5968E209C";

        protected DynamicObjectGroupKey DemandSourceInfoComparer { get; set; }

        protected override void OnExecuteDataPolicy()
        {
            var result = new List<MrpNetDemandContextGroup>();
            if (ListUtils.IsEmpty(DemandDataEntities)) return;

            // The first eligible row decides for the whole set. If its demand carries the
            // independent-demand extend attribute, nothing is merged and the result list stays as
            // IntializeContext set it.
            var demand = (DemandData)DemandDataEntities.FirstOrDefault().OwnerDemandContext.DemandDataEntity;
            //如果是独立需求则不参加合并
            if (MrpNetCalcUtil.HasDemandExtendAttribute(demand, IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpDemandExtendControl.KdIndependDemand))
            {
                return;
            }

            var groupDatas = DemandDataEntities.GroupBy(dRow => GetDemandDataGroupKey(dRow, DemandDataEntities));
            foreach (var datas in groupDatas)
            {
                // Example: keys A, A, B give one group of two rows, and the lone B row stays
                // unmerged.
                if (datas.IsCountGreaterThan(1))
                {
                    var group = new MrpNetDemandContextGroup(this.ExtendServiceProvider);
                    group.FillDemandData(datas);
                    result.Add(group);
                }
            }
            MrpNetDemandContextGroupRows = result;
        }
        protected override void OnInitialize()
        {
            // Built from the FSRCFORMID and FSRCINTERID fields of the FBillHead entity in the
            // reserve-link metadata.
            DemandSourceInfoComparer = new DynamicObjectGroupKey(new string[] { "FSRCFORMID", "FSRCINTERID" }, this.MrpGlobalDataContext.MrpDynamicMetaContainer.ReserveLinkMetaData_MRP.BusinessInfo, "FBillHead");
        }

        /// <summary>
        /// 组合键分组
        /// </summary>
        protected virtual DynamicObjectGroupKey.Key GetDemandDataGroupKey(MrpNetDemandContext demandRow, IEnumerable<MrpNetDemandContext> lstDemandRows)
        {
            // 如果是不聚合，那么使用guid隔离分组
            return new DynamicObjectGroupKey.Key(new object[] { SequentialGuid.NewGuid().ToString("N") }, demandRow.MrpPlanOrder);
        }
    }
}
