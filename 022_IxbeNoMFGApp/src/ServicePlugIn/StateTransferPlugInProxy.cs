/*
 * Dispatches state-run events to the registered state transfer plug-ins. Each Fire method passes
 * its argument to the matching handler of every plug-in in PlugIns order, one method for before a
 * state executes and one for after.
 */
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.PRD.PlugIn;

namespace IxbeNo.MFG.App.ServicePlugIn
{
    /// <summary>
    /// 制造状态插件流转服务插件引擎
    /// </summary>
    public class StateTransferPlugInProxy : AbstractPlugInProxy<AbstractStateTransferServicePlugIn>
    {
        #region 触发事件组

        /// <summary>
        /// 当状态执行前
        /// </summary>
        /// <param name="e"></param>
        public void FireOnBeforeStateRun(BeforeExecuteArg e)
        {
            // No plug-in is skipped, but an exception thrown by one stops the loop for the
            // plug-ins after it.
            foreach (AbstractStateTransferServicePlugIn item in this.PlugIns)
            {
                item.BeforeExecuteState(e);
            }
        }

		/// <summary>
        /// 当状态执行后
        /// </summary>
        /// <param name="e"></param>
        public void FireOnAfterSateRun(AfterExecuteArg e)
        {
            foreach (var item in this.PlugIns)
            {
                item.AfterExecuteState(e);
            }
        }
        #endregion
    }
}
