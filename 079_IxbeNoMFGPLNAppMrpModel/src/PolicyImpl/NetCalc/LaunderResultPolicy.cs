/*
 * Assigns primary keys, in batch, to the plan orders and requirement orders that net calculation
 * produced. It scans the group rows of the demand-dimension context and collects every non-null
 * order item of each kind. Each collection is passed, with the dynamic object type from the
 * matching metadata, to the database service's AutoSetPrimaryKey.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.MFG.App;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc
{
    /// <summary>
    /// 计算结果整理：为计算结果中的计划订单和组织间需求单设置主键
    /// </summary>
    public class LaunderResultPolicy : AbstractNetCalcPolicy
    {
        #region Override
        /// <summary>
        /// 调用模式
        /// </summary>
        public override Enu_NetCalcPolicyCallStyle CallStyle
        {
            get
            {
                return Enu_NetCalcPolicyCallStyle.KdMiddleBatchExecutionMode;
            }
        }


        #region 代码形式成批执行模式
        /// <summary>
        /// 为计划订单和组织间需求单成批设置主键
        /// </summary>
        protected override void OnExecuteDataPolicy()
        {
            var opWithPlanOrder = MrpDemandDimContext.MrpNetDemandContextGroupRows.Where(o => o.PlanOrderItem != null);
            var opWithRequirementOrder = MrpDemandDimContext.MrpNetDemandContextGroupRows.Where(o => o.RequirementOrderItem != null);
            // A kind with no rows is skipped, so the database service is only called with
            // non-empty arrays. Plan orders take the plan order metadata type, and requirement
            // orders take the requirement order metadata type.
            if (!ListUtils.IsEmpty(opWithPlanOrder))
                AppServiceContext.DBService.AutoSetPrimaryKey(this.Context, opWithPlanOrder.Select(o => o.PlanOrderItem).ToArray(),
                    this.MrpGlobalDataContext.MrpDynamicMetaContainer.PlanOrderMetadata.BusinessInfo.GetDynamicObjectType());
            if (!ListUtils.IsEmpty(opWithRequirementOrder))
                AppServiceContext.DBService.AutoSetPrimaryKey(this.Context, opWithRequirementOrder.Select(o => o.RequirementOrderItem).ToArray(),
                    this.MrpGlobalDataContext.MrpDynamicMetaContainer.RequirementOrderMetadata.BusinessInfo.GetDynamicObjectType());
        }
        #endregion
        #endregion
    }
}
