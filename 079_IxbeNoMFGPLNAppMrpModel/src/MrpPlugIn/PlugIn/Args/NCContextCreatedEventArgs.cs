/*
 * Carries the net-calculation demand context once it has been created. A handler can supply a
 * replacement through CustomMrpDemandContext while the original stays read-only.
 */
using System;
using IxbeNo.Core.MFG.PLN.MrpEntity;

namespace IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn.Args
{
    /// <summary>
    /// 初始化净需求计划请求参数后事件参数
    /// </summary>
    public class NCContextCreatedEventArgs : EventArgs
    {
        public NCContextCreatedEventArgs(MrpDemandContext mrpDemandContext)
        {
            // The original context is fixed at construction, but CustomMrpDemandContext stays null
            // unless a handler sets it.
            this.MrpDemandContext = mrpDemandContext;
        }

        /// <summary>
        /// 净需求计算请求数据
        /// </summary>
        public MrpDemandContext MrpDemandContext { get; private set; }

        /// <summary>
        /// 自定义请求参数
        /// </summary>
        public MrpDemandContext CustomMrpDemandContext { get; set; }
    }
}
