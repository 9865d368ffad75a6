/*
 * Client plug-in for one scheduled accounting bill that acts on the schedule type referenced by
 * FSCHEDULEDID. After binding, it shows the tbGetCreateInfo item only for out-stock accounting and
 * cost calculation types. After a successful RUNTEST it runs the schedule at once in debug mode.
 * EDITDATE opens the schedule type for editing, and GETCREATEINFO opens the parameter form for the
 * bill's accounting type with the schedule type id. PreOpenForm runs a view-only license check
 * before the base handler.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using IxbeNo.FIN.Business.PlugIn;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.HS.Common.BusinessEntity;
using IxbeNo.FIN.HS.Common.Core;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.ComponentModel;

namespace IxbeNo.FIN.HS.Business.PlugIn.ScheduledAcctg
{
    /// <summary>
    /// 计划任务核算表单客户端插件
    /// </summary>
    [Description("计划任务核算表单客户端插件")]
    public class ScheduledAcctgEdit : AbstractBillPlugIn
    {
        /// <summary>
        /// 数据绑定后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            int acctgtype = Convert.ToInt32(this.Model.GetValue("FACCTGTYPE"));
            // The item is hidden only when the type is neither OutStockAcctg nor CostCal, the same
            // two types GETCREATEINFO can handle.
            if (!acctgtype.Equals((int)ScheduledAcctgType.OutStockAcctg))
            {
                if (!acctgtype.Equals((int)ScheduledAcctgType.CostCal))
                {
                    this.View.GetMainBarItem("tbGetCreateInfo").Visible = false;
                }
            }
        }

        /// <summary>
        /// 操作完成后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            // Nothing follows a missing or failed operation result.
            if ((e.OperationResult == null) || (!e.OperationResult.IsSuccess))
            {
                return;
            }

            // 立即执行试算
            if (e.Operation.Operation.ToUpperInvariant() == "RUNTEST" || e.Operation.Operation.ToUpperInvariant() == "EDITDATE" )
            {
                var scheduleType = this.View.Model.GetValue("FSCHEDULEDID") as DynamicObject;
                // A bill without a schedule type reference, or with an empty ID, gets the warning
                // and stops.
                if (scheduleType == null || string.IsNullOrWhiteSpace(Convert.ToString(scheduleType["ID"])))
                {
                    this.View.ShowWarnningMessage(ResManager.LoadKDString("检测到计划配置的时间不正确，请调整！", "003043000020031", Kingdee.BOS.Resource.SubSystemType.FI));
                    return;
                }

                var typeId = Convert.ToString(scheduleType["ID"]);
                // The schedule is looked up by type id; none found, or one without a ScheduleId,
                // counts as a bad schedule setup.
                var schedule = ScheduleBusinessServiceHelper.GetScheduleByTypeId(this.Context, typeId);
                if (schedule == null || string.IsNullOrEmpty(schedule.ScheduleId))
                {
                    this.View.ShowWarnningMessage(ResManager.LoadKDString("检测到计划配置的时间不正确，请调整！", "003043000020031", Kingdee.BOS.Resource.SubSystemType.FI));
                    return;
                }

                if (e.Operation.Operation.ToUpperInvariant() == "RUNTEST")
                {
                    // 立即执行试算
                    schedule.IsDebug = true;
                    // IsDebug is set before the run so the schedule executes as a trial run; the
                    // refresh then shows its results.
                    PaaSScheduleServiceHelper.RunSchedule(this.Context, schedule);
                    this.View.Refresh();
                }
                else
                {
                    // EDITDATE opens the schedule type for editing in a modal window and refreshes
                    // the bill when it closes.
                    var formId = "BOS_SCHEDULETYPE";
                    var parameter = new BillShowParameter();
                    // The form is keyed by the ScheduleTypeId of the fetched schedule rather than
                    // the id read from the bill.
                    parameter.PKey = schedule.ScheduleTypeId;
                    parameter.FormId = formId;
                    // Navigation is turned off so the modal shows only this one schedule type,
                    // opened in edit mode.
                    parameter.AllowNavigation = false;
                    parameter.Status = OperationStatus.EDIT;
                    parameter.OpenStyle.ShowType = Kingdee.BOS.Core.DynamicForm.ShowType.Modal;
                    // The bill is refreshed when the modal closes, whatever it returns.
                    this.View.ShowForm(parameter, result =>
                    {
                        this.View.Refresh();
                    });
                }
            }

            // 下推新建
            if (e.Operation.Operation.ToUpperInvariant() == "GETCREATEINFO")
            {
                // 根据核算类型界面，自动跳转到配置界面
                int acctgType = System.Convert.ToInt32(this.Model.GetValue("FACCTGTYPE"));
                // Any other accounting type leaves formId empty, and the check below then returns
                // without opening anything.
                string formId = string.Empty;
                switch (acctgType)
                {
                    case (int)ScheduledAcctgType.OutStockAcctg:
                        formId = "HS_ScheduleOutStockParam";
                        break;
                    case (int)ScheduledAcctgType.CostCal:
                        formId = "HS_ScheduleCostCalParam";
                        break;
                    default:
                        break;

                }

                if (string.IsNullOrWhiteSpace(formId))
                {
                    return;
                }

                // 获取计划任务类型ID
                var scheduleTypeObj = this.View.Model.GetValue("FSCHEDULEDID") as DynamicObject;
                // Unlike the RUNTEST path, the schedule itself is not fetched here; only a
                // non-empty type id is required.
                if (scheduleTypeObj == null || string.IsNullOrWhiteSpace(Convert.ToString(scheduleTypeObj["ID"])))
                {
                    this.View.ShowWarnningMessage(ResManager.LoadKDString("获取对象为空！", "003043000025568", Kingdee.BOS.Resource.SubSystemType.FI));
                    return;
                }
                var typeId = Convert.ToString(scheduleTypeObj["ID"]);

                BillShowParameter parameter = new BillShowParameter();
                parameter.FormId = formId;
                parameter.ParentPageId = View.PageId;
                // Opened in the default style with this bill's page as parent, not as a modal.
                parameter.OpenStyle.ShowType = Kingdee.BOS.Core.DynamicForm.ShowType.Default;

                // 计划任务类型ID
                parameter.CustomComplexParams.Add("FSCHEDULEID", typeId);

                // On close the bill refreshes, so changes made in the parameter form appear here.
                View.ShowForm(parameter, result =>
                {
                    View.Refresh();
                });
            }
        }

        /// <summary>
        /// 权限控制
        /// </summary>
        /// <param name="e"></param>
        public override void PreOpenForm(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.PreOpenFormEventArgs e)
        {
            // 权限控制，强制转换为只读的使用组织判断
            LicenseVerifier.CheckViewOnlyOperation(e.Context, e.OpenParameter.Caption);

            // The license check runs before the base handler opens the form.
            base.PreOpenForm(e);
        }
    }
}
