/*
 * Exposes the delay-demand strategy list so handlers can add or remove strategies in place. The
 * property cannot be reassigned, but the list itself can be edited.
 */
using IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.DelayDemandStrategy;
using System;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn.Args
{
    /// <summary>
    /// 净需求计划延迟处理策略参数-允许开发者添加或者删除AlleTra自带的延迟处理策略
    /// </summary>
    public class NCCustomDelayDemandPolicyEventArgs : EventArgs
    {
        public NCCustomDelayDemandPolicyEventArgs(List<AbstractDelayDemandStrategy> delayDemandPolicies)
        {
            // The list is kept by reference, so edits made by a handler reach the caller.
            this.DelayDemandPolicies = delayDemandPolicies;
        }

        /// <summary>
        /// 计划参数,通过修改此对象里面的内容,可以实现添加或者删除K3工作台上自带的延迟处理策略
        /// </summary>
        public List<AbstractDelayDemandStrategy> DelayDemandPolicies { get; private set; }
    }
}
