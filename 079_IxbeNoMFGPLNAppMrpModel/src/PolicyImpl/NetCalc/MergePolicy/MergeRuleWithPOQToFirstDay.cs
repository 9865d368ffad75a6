/*
 * Merge policy built on MergeRuleWithPOQBase that returns true from BeforeExecuteDataPolicy
 * without the base IsPOQMeger check and runs the base execute step, which only resets the group
 * list to empty.
 */
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.PLN.App.MrpModel;



//合并方式 按计划订单的日期合并

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.MergePolicy
{
    /// <summary>
    /// 按计划订单(PO或MO)日期合并 计划边界 当前日期合并到第一计划日期
    /// </summary>
    public class MergeRuleWithPOQToFirstDay: MergeRuleWithPOQBase
    {
        
        #region 覆盖基类方法
        /// <summary>
        /// 前置数据策略
        /// </summary>
        protected override bool BeforeExecuteDataPolicy()
        {
            return true;
        }

        /// <summary>
        /// 执行数据策略
        /// </summary>
        protected override void OnExecuteDataPolicy()
        {
            base.OnExecuteDataPolicy();
        }

        #endregion 覆盖基类方法

    }

}
