/*
 * Adds a plan area nesting check to the plan area list's toolbar. After the user confirms in a
 * Yes/No box, the service check runs. If the check fails, its operation result is put into the
 * view session under "ResultData" and the PLN_PWSNESTCHECK form opens as a child page. If it
 * succeeds, a message reports that no nesting was found.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Resource;

using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.ServiceHelper.PLN;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Base
{
    public class PlanAreaList : AbstractMFGListPlugIn
    {
        public override void BarItemClick(
            BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            switch (e.BarItemKey)
            {
                case "tbPANesCheck":
                    this.View.ShowMessage(ResManager
                        .LoadKDString("是否进行计划区嵌套检查？",
                            "015098000002868", SubSystemType.MFG),
                        MessageBoxOptions.YesNo, (x) => {
                            // Only a Yes answer runs the check; any other answer does nothing.
                            if (x == MessageBoxResult.Yes)
                            {
                                this.NestingCheck();
                            }
                        });
                    break;
            }
        }

        private void NestingCheck()
        {
            var operationResult = PlanAreaServiceHelper
                .PlanWorkshopNestingCheck(this.Context);

            // A failed result is what leads to the result form, since the success branch reports
            // that there is no nesting.
            if (!operationResult.IsSuccess)
            {
                DynamicFormShowParameter parameter =
                    new BillShowParameter();
                parameter.FormId = "PLN_PWSNESTCHECK";
                parameter.ParentPageId = this.View.PageId;
                parameter.MultiSelect = false;
                // Checking for the key first lets a repeated check replace the earlier stored
                // result instead of adding the same key again.
                if (this.View.Session.ContainsKey("ResultData"))
                {
                    this.View.Session["ResultData"] = operationResult;
                }
                else
                {
                    this.View.Session.Add("ResultData", operationResult);
                }
                // The result is stored in the session before ShowForm is called.
                this.View.ShowForm(parameter);
            }
            else
            {
                this.View.ShowMessage(ResManager
                    .LoadKDString("计划区嵌套检查完毕,无嵌套情况!",
                        "015098000002869", SubSystemType.MFG));
            }
        }
    }
}
