/*
 * Turns on grab mode after data binding when neither intelligent nor balanced distribution is
 * switched on.
 */
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Util;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Workflow.PlugIns.ShareCenter
{
    [Description("共享中心-业务委托，表单插件"), HotUpdate]
    public class DistPolicyEdit : AbstractBillPlugIn
    {
        public override void AfterBindData(EventArgs e)
        {
            bool? isIntelligent = (bool?)Model.GetValue("FIsIntelligent");
            bool? isBalance = (bool?)Model.GetValue("FIsBalance");
            // A null value counts as off, so a policy with both flags unset or false gets FIsGrab
            // set to true; if either flag is true, FIsGrab is left as it is.
            if (isIntelligent != true && isBalance != true)
            {
                Model.SetValue("FIsGrab", true);    // 均衡关闭并且智能关闭，自动打开抢单，防止为空
            }
            base.AfterBindData(e);
        }
    }
}
