/*
 * Stores the order-progress-tracking user parameter: when the save toolbar button is clicked, the
 * FIsEntireBill checkbox is read from the model and saved for the current user under the
 * PRD_PROSCHEDULETRACK key as the text "True" or "False".
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System.ComponentModel;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    [Description("订单进度跟踪用户参数")]
    public class ProScheDuleTrackUserParam : AbstractDynamicFormPlugIn
    {
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);

            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbnSave"))
            {
                bool isEntireBill = (bool)View.Model.GetValue("FIsEntireBill");
                UserParamterServiceHelper.Save(base.Context, "PRD_PROSCHEDULETRACK", this.Context.UserId, isEntireBill ? "True" : "False", "UserParameter", true);
            }
        }
    }
}
