/*
 * Runs the same daily-production license check as PRD_LineEdit, with the same argument, after the
 * base handler and before the daily-output list opens.
 */
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List.PlugIn.Args;
using IxbeNo.MFG.BusinessCommon;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Base
{
    [Description("产线日产量列表插件")]
    public class PRD_LineList : AbstractMFGListPlugIn
    {
        /// <summary>
        /// 打开表单之前
        /// </summary>
        /// <param name="e"></param>
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            base.PreOpenForm(e);
            MFGLicenseVerifier.CheckDailyProduction(
            e.Context, 300);        
      
        
        }
    }
}
