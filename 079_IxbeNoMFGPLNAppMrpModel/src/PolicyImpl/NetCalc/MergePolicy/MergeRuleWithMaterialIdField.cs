/*
 * Merges demands for the same material that fall on the same demand date. The merge only happens
 * when the material's IsMrpComReq flag is set.
 */
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.Core.MFG.EntityHelper;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.MergePolicy
{
    /// <summary>
    /// 按物料分组的合并策略
    /// 不考虑是否分源单分组
    /// （旧逻辑是 保证与类型：合并需求- 需求来源reqOrder）
    ///
    /// </summary>
    public class MergeRuleWithMaterialIdField : MergeRuleWithGroupBase
    {
        #region Override
        protected override bool BeforeExecuteDataPolicy()
        {
            // Returning true skips the merge, so a material without the flag returns the empty
            // result list.
            return !MaterialRowView.IsMrpComReq;
        }

        /// <summary>
        /// 组合键分组
        /// </summary>
        protected override DynamicObjectGroupKey.Key GetDemandDataGroupKey(MrpNetDemandContext demandRow, IEnumerable<MrpNetDemandContext> lstDemandRows)
        {
            // 获取需求日期
            var demandDate = demandRow.OwnerDemandContext.DemandDataEntity["DemandDate"]; // 需求日期
            // A row with no demand date gets the base class's unique GUID key and is never merged.
            if (demandDate == null)
                return base.GetDemandDataGroupKey(demandRow, lstDemandRows);
            // MaterialRowView is fixed for each policy instance, so rows differ only by date.
            // Example: dates D1, D1, D2 yield one group of two rows.
            return new DynamicObjectGroupKey.Key(
                    new object[] { MaterialRowView.MasterId, Convert.ToDateTime(demandDate) },
                    (DynamicObject)MaterialRowView);
        }
        #endregion
    }
}
