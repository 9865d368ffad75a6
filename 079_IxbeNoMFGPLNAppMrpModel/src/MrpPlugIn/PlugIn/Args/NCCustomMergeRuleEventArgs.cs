/*
 * Exposes the demand merge policy list so handlers can add or remove merge rules in place, without
 * swapping the list itself.
 */
using IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.MergePolicy;
using System;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn.Args
{
    /// <summary>
    /// 净需求计算需求合并规则参数,放开此参数,允许开发者添加或者移除需求合并规则.
    /// </summary>
    public class NCCustomMergeRuleEventArgs : EventArgs
    {
        public NCCustomMergeRuleEventArgs(List<AbstractMergeDemandPolicy> mergePolicies)
        {
            // Stored by reference, so a handler's changes reach the caller's list.
            this.MergePolicies = mergePolicies;
        }

        public List<AbstractMergeDemandPolicy> MergePolicies { get; private set; }
    }
}
