/*
 * Lets a user start a background update of scheduled quantities on production orders, either for
 * every order of the chosen organization or for order numbers picked from a filtered list. The
 * update button first checks the production order permission, then that an organization is chosen.
 * It then packs the form's settings into an option object and hands it to a service that the
 * loading form resolves by class and method name. When that task ends, its validation errors and
 * operation results are merged, with repeated messages removed, and shown in one batch dialog. The
 * curDateTime field is set once per plug-in instance and feeds both the default start date and the
 * option's current date.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PRD.MOScheduling;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    [Description("更新已排表单插件")]
    public class UpdateMoScheduleQty : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Set once when the plug-in is created, so OnLoad and UpdateScheduled both measure from
        /// the same instant, even if the form stays open for hours.
        /// </summary>
        DateTime curDateTime = DateTime.Now;

        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            base.PreOpenForm(e);
            //MO正向排程 的License ：7.0版本MO正向排程权益名称变更，参照7.2标准产品形态“多行产线排产试用”License名称：“多行产线排产试用”，License ID：300 
            MFGLicenseVerifier.CheckDailyProduction(e.Context, 300);
        }
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The default start is the begin-of-day value two days before curDateTime, so opening
            // on day D gives the start of D-2.
            View.Model.SetValue("FStrDate", DateTimeFormatUtils.BeginDateTimeOfDay(curDateTime.AddDays(-2)));
        }
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);

            // Keys are upper-cased before matching, so the case of the button key in metadata does
            // not matter.
            switch (e.Key.ToUpperInvariant())
            {
                case "FUPDATEBTN":
                    // The permission check shows its own message on failure, so only the
                    // organization error needs handling here.
                    if (this.ValidatePermission())
                    {
                        string errMsg = string.Empty;
                        if (!this.RefreashVerify(out errMsg))
                        {
                            this.View.ShowErrMessage(errMsg);
                            e.Cancel = true;
                            return;
                        }
                        // Runs only after both checks pass, so UpdateScheduled can rely on a
                        // positive FOrgId.
                        this.UpdateScheduled();
                    }
                    break;
                default:
                    break;
            }

        }
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Field.Key.ToUpperInvariant())
            {
                case "FORGID":
                    // The bill number lookup filters on FOrgId, so numbers chosen under the
                    // previous organization are cleared rather than kept.
                    View.Model.SetValue("FBillNo", null);
                    break;
                default:
                    break;
            }
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            switch (e.FieldKey.ToUpperInvariant())
            {
                case "FBILLNO":
                    SelectMoBillNo(e);
                    break;
                default:
                    break;
            }
        }

        private void SelectMoBillNo(BeforeF7SelectEventArgs e)
        {
            //刷新前进行判断
            string errMsg = string.Empty;
            // Refuses to open the lookup without an organization, so the filter never uses the -1
            // default.
            if (!this.RefreashVerify(out errMsg))
            {
                this.View.ShowErrMessage(errMsg);
                e.Cancel = true;
                return;
            }

            long orgId = MFGBillUtil.GetValue<Int64>(this.Model, "FOrgId", -1);
            StringBuilder filterSql = new StringBuilder();
            // {0} and {1} are filled with 'C' and 1, and {2} with the chosen organization id.
            // Orders must match every listed condition, including having a workshop and scheduling
            // enabled.
            filterSql.AppendLine(string.Format(" FProductType='1' AND FDocumentStatus = '{0}' AND FCancelStatus = 'A' AND FIsSuspend ='0' AND FStatus <> '{1}'   AND FPRDORGID = {2} AND FISENABLESCHEDULE='1'\r\n             AND FWORKSHOPID>0 ", 'C', 1, orgId));
            GetBillNoByF7(e, "PRD_MO", filterSql.ToString());
        }

        private void GetBillNoByF7(BeforeF7SelectEventArgs e, string formId, string filter = "")
        {
            // An empty form id opens nothing and leaves FBILLNO unchanged.
            if (formId.Length == 0)
            {
                return;
            }
            ListSelBillShowParameter parameter = new ListSelBillShowParameter();
            parameter.FormId = formId;
            parameter.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
            parameter.ParentPageId = View.PageId;
            parameter.IsShowApproved = e.IsShowApproved;
            // Lookup mode returns the selected rows to the callback below instead of opening the
            // orders.
            parameter.IsLookUp = true;
            // Newest bill numbers are listed first.
            parameter.ListFilterParameter = new ListRegularFilterParameter() { Filter = filter, OrderBy = " FBILLNO DESC " };
            this.View.ShowForm(parameter, (result) =>
            {
                if ((result != null) && (result.ReturnData != null) && (result.ReturnData as ListSelectedRowCollection).Count > 0)
                {
                    ListSelectedRowCollection collection = result.ReturnData as ListSelectedRowCollection;
                    long entryId = 0;
                    // Only the first selected row's entry key is checked. If it parses to zero or
                    // less, a message is shown and nothing is written. A key that fails to parse
                    // passes through.
                    if (long.TryParse(collection[0].EntryPrimaryKeyValue, out entryId) && entryId <= 0)
                    {
                        View.ShowMessage(ResManager.LoadKDString("请选择生产订单的一条分录", "015078000002333", SubSystemType.MFG));
                        return;
                    }
                    string billNo = string.Empty;
                    // Each selected row adds its bill number, so two entries of one order repeat
                    // it. For example, rows MO1, MO1, MO2 give "MO1;MO1;MO2", and UpdateScheduled
                    // later reduces this to MO1 and MO2 with Distinct.
                    foreach (var item in collection)
                    {
                        billNo += item.BillNo + ";";
                    }
                    // Only the trailing separator is trimmed, so the field holds numbers joined by
                    // ';'.
                    View.Model.SetValue("FBILLNO", billNo.TrimEnd(';'));
                }

            });
        }

        private bool RefreashVerify(out string errMsg)
        {
            bool result = true;
            StringBuilder sb = new StringBuilder();
            long orgId = MFGBillUtil.GetValue<long>(this.Model, "FOrgId", -1);
            // An unset organization reads as -1 and fails this check, as does 0.
            if (orgId <= 0)
            {
                //请选择组织!
                sb.Append(ResManager.LoadKDString("请选择组织!", "0151515153530000025242", SubSystemType.MFG));
                result = false;
            }
            errMsg = sb.ToString();
            return result;
        }

        /// <summary>
        /// 权限验证
        /// </summary>
        /// <returns></returns>
        private bool ValidatePermission()
        {
            bool result = true;
            // The result of the framework check is returned as is. A false result also shows the
            // missing "modify" permission message.
            result = MFGCommonUtil.AuthPermissionBeforeShowF7Form(this.View, "PRD_MO", "f323992d896745fbaab4a2717c79ce2e");
            if (!result)
            {
                this.View.ShowMessage(ResManager.LoadKDString("没有生产订单的“修改”权限！", "0151515153530000016489", SubSystemType.MFG));
                result = false;
            }
            return result;
        }


        /// <summary>
        /// 更新已排
        /// </summary>
        private void UpdateScheduled()
        {
            UpdateScheduleOption op = new UpdateScheduleOption();
            //组织
            long orgId = MFGBillUtil.GetValue<Int64>(this.Model, "FOrgId", -1);


            // Only the value "2" means specific orders. Any other value leaves billNos as an empty
            // list.
            string index = MFGBillUtil.GetValue<string>(this.Model, "FRadioGroupMo");

            // 订单编号
            List<string> billNos = new List<string>();
            string strBillNos;


            if (index == "2")
            {
                strBillNos = MFGBillUtil.GetValue<string>(this.View.Model, "FBillNo");
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(strBillNos))
                {
                    // Splitting on ';' mirrors how GetBillNoByF7 joins the numbers.
                    billNos = strBillNos.Split(';').Distinct().ToList();
                }
                else
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("指定订单,订单编号不能为空!", "0151515153530000025243", SubSystemType.MFG));
                    return;
                }
            }
            //更新组
            string updateGroup = MFGBillUtil.GetValue<string>(this.Model, "FRadioGroup");
            //开始日期
            DateTime strDate = MFGBillUtil.GetValue<DateTime>(this.Model, "FStrDate");
            //完工量依据（下达量-入库量）、（下达量-领料量）
            var finishQty = MFGBillUtil.GetValue<string>(this.Model, "FFinishQtyDepend");

            op.OrgId = orgId;
            op.UpdateGroup = updateGroup;
            op.FStarDate = strDate;
            // Uses the begin of the day the plug-in was created, not the moment the button is
            // pressed.
            op.CurrentDate = DateTimeFormatUtils.BeginDateTimeOfDay(curDateTime);
            op.BillNos = billNos;

            // 异步处理任务代理
            var taskItem = new TaskProxyItem();
            // The background method receives these positionally, so the order must stay: option,
            // progress task id, context.
            List<object> parameters = new List<object>()
            {
                 op,                    // 页面层的自定义参数
                 taskItem.TaskId,     // 进度条任务ID
                 this.Context         // 上下文
            };
            taskItem.Parameters = parameters.ToArray();
            // The service is found by its assembly-qualified name at run time, so a renamed class
            // or assembly only fails when the task starts.
            taskItem.ClassName = "IxbeNo.MFG.PRD.App.Core.MultiLineMoScheduling.MultiLineMoScheduleService,IxbeNo.MFG.PRD.App.Core";
            taskItem.MethodName = "UpdateScheduleQtyByUpdateOption";      // 后台接口方法名
            taskItem.ProgressQueryInterval = 1;
            taskItem.Title = ResManager.LoadKDString("[更新已排]操作", "0151515153530000016516", SubSystemType.MFG);
            // The callback runs after the background task finishes and receives its collected
            // errors and results.
            FormUtils.ShowLoadingForm(this.View, taskItem, null, true, (op1) =>
            {
                OperateResultCollection allOperateResult = new OperateResultCollection();
                List<string> validationMessage = new List<string>();
                // Validation errors are kept once per distinct message text and marked as fatal
                // failures. The original rows' PKValue is only kept for the first occurrence.
                foreach (var extErr in op1.ValidationErrors)
                {
                    if (!validationMessage.Contains(extErr.Message))
                    {

                        allOperateResult.Add(
                            new OperateResult()
                            {
                                Message = extErr.Message,
                                MessageType = MessageType.FatalError,
                                Name = ResManager.LoadKDString("更新已排操作", "0151515153530000016517", SubSystemType.MFG),
                                PKValue = extErr.BillPKID,
                                RowIndex = 0,
                                SuccessStatus = false
                            });
                        validationMessage.Add(extErr.Message);
                    }

                }
                List<string> opMessage = new List<string>();
                // Operation results are deduplicated the same way but separately, so one text can
                // appear once as an error and once as a success.
                foreach (OperateResult item in op1.OperateResult)
                {
                    if (!opMessage.Contains(item.Message))
                    {
                        allOperateResult.Add(new OperateResult()
                        {
                            Message = item.Message,
                            MessageType = MessageType.Normal,
                            Name = ResManager.LoadKDString("更新已排操作", "0151515153530000016517", SubSystemType.MFG),
                            PKValue = item.PKValue,
                            RowIndex = 0,
                            SuccessStatus = true
                        });
                        opMessage.Add(item.Message);
                    }
                }
                // The task's own collections are emptied once their contents are copied into
                // allOperateResult.
                op1.OperateResult.Clear();
                op1.ValidationErrors.Clear();
                opMessage.Clear();
                validationMessage.Clear();
                // No dialog appears when the task reported neither errors nor results.
                if (!ListUtils.IsEmpty(allOperateResult))
                {
                    this.View.ShowOperateResult(allOperateResult, "BOS_BatchTips");
                }
            });
        }
    }
}
