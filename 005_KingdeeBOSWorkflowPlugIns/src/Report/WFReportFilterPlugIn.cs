/*
 * Hides the FOrgs and FGropTitle1 filter controls after data binding when the context is the
 * standard edition. An error on one control is swallowed, so the other control is still handled.
 */
using System;

using Kingdee.BOS.Util;
using Kingdee.BOS.Core.CommonFilter.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;

namespace Kingdee.BOS.Workflow.PlugIns.Report
{
    [HotUpdate]

    public class WFReportFilterPlugIn : AbstractCommonFilterPlugIn
    {
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            if (Context.IsStandardEdition())
            {
                string[] controlKeys = new string[] { "FOrgs", "FGropTitle1" };
                foreach (var controlKey in controlKeys)
                {
                    try
                    {
                        Control cntrl = View.GetControl(controlKey);
                        cntrl.Visible = false;
                    }
                    catch
                    {

                    }
                }
            }
        }
    }
}
