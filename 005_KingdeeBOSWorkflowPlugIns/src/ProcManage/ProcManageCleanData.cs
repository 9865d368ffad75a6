/*
 * Cleanup options dialog. The clean toolbar item reads the FTextLog and FRedundanceLog field
 * values into a list of two booleans, returns the list to the parent window and closes. The quit
 * item closes without returning anything.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using System.Collections.Generic;
using System.ComponentModel;

namespace Kingdee.BOS.Workflow.PlugIns.ProcManage
{
    [Description("数据清理插件")]
    public class ProcManageCleanData : AbstractDynamicFormPlugIn
    {
        public override void BeforeBindData(System.EventArgs e)
        {
            base.BeforeBindData(e);
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // The key is upper-cased before matching, so the match ignores case and every case
            // label must be written in upper case.
            switch (e.BarItemKey.ToUpper())
            {
                case "TBCLEANBUTTON":
                    //清理掉
                    CheckButtonClean();
                    View.Close();
                    break;
                case "TBQUITBUTTON":
                    View.Close();
                    break;
                default:
                    break;
            }
        }

        private void CheckButtonClean()
        {
            // Each flag is true only when the field value's text is "true", in any case.
            var firID = this.Model.GetValue("FTextLog").ToString().ToLower() == "true";
            var SeceID = this.Model.GetValue("FRedundanceLog").ToString().ToLower() == "true";
            // The parent reads the flags by position: index 0 is FTextLog and index 1 is
            // FRedundanceLog.
            var result = new List<bool>()
            {
                firID,SeceID
            };
            View.ReturnToParentWindow(result);
        }
    }
}
