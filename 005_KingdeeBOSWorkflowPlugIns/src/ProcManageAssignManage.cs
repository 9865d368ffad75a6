/*
 * Opens the assignment list page inside the "FFrameAssignment" container when this form
 * initialises. It picks the history form for completed assignments and the current form otherwise,
 * and passes the completion flag on to that page.
 */
using System.Collections.Generic;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Workflow.PlugIns
{
    public class ProcManageAssignManage : AbstractProcManageDynamicFormPlugIn
    {
        /// <summary>
        /// 初始化页面
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // The "IsCompleted" custom parameter must be present and read as "True" or "False";
            // any other text makes bool.Parse throw.
            bool isCompleted = bool.Parse(e.Paramter.GetCustomParameter("IsCompleted").ToString());
            string isCompletedFormName = isCompleted ? WFBillConst.ProcManageAssignHis  : WFBillConst.ProcManageAssign;
            var param = new Dictionary<string, string>
            {
                {"IsCompleted", isCompleted.ToString()}
            };
            ShowProcForm(isCompletedFormName, "FFrameAssignment", true,param);

        }
    }
}
