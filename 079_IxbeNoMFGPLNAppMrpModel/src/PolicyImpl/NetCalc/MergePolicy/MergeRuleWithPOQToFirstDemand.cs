/*
 * Merge policy built on MergeRuleWithPOQBase that returns true from BeforeExecuteDataPolicy
 * without the base IsPOQMeger check and keeps the base execute step, which resets the group list;
 * it also works out POQIntervalDays when initialised.
 */
using System;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.PLN.App.MrpModel;


//合并方式 按计划订单的日期合并

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.MergePolicy
{
    /// <summary>
    /// 按计划订单(PO或MO)日期合并 计划边界 当前日期合并到当前日期
    /// </summary>
    public class MergeRuleWithPOQToFirstDemand : MergeRuleWithPOQBase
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

        protected long POQIntervalDays { get; set; }

        protected override void OnInitialize()
        {
            // Divides OrderIntervalTime by the decimal that ToEnumValue(1) yields for the unit
            // type string and rounds up, so 5 over 2 gives 3; a zero divisor would throw
            // DivideByZeroException.
            this.POQIntervalDays = (long)Math.Ceiling(this.MaterialRowView.OrderIntervalTime / (decimal)this.MaterialRowView.OrderIntervalTimeType.ToEnumValue(1));
        }
        #endregion 覆盖基类方法

    }

}
