/*
 * Plug-in for the manufacturing-policy list whose toolbar click handler passes every click to the
 * base list plug-in without any handling of its own.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Base
{
    /// <summary>
    /// 制造策略单据列表
    /// </summary>
    public class ManufacturePolicyList : AbstractMFGListPlugIn
    {
        /// <summary>
        /// <see cref="Description">按钮点击事件</see>
        /// </summary>
        /// <param name="e">按钮点击事件参数</param>
        public override void BarItemClick(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
        }
    }
}
