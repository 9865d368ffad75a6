/*
 * Hands the data policy list to initialization handlers. The list reference cannot be replaced,
 * but its contents can be edited, and name and description are free settable fields.
 */
using System;
using System.Collections.Generic;
using IxbeNo.Core.MFG.PLN.MrpModel;

namespace IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn.Args
{
    /// <summary>
    /// 初始化数据规则事件参数
    /// </summary>
    public class InitializeDataPolicyEventArgs : EventArgs
    {
        public InitializeDataPolicyEventArgs(IList<IMrpDataPolicy> policies)
        {
            // The caller's list is stored by reference, so a handler that adds or removes policies
            // changes the list the caller holds.
            this.DataPolicies = policies;
        }

        /// <summary>
        /// 数据规则集合
        /// </summary>
        public IList<IMrpDataPolicy> DataPolicies { get; private set; }

        /// <summary>
        ///  数据规则名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 数据规则描述
        /// </summary>
        public string Description { get; set; }
    }
}
