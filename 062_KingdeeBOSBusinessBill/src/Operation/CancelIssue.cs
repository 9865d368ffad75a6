/*
 * Cancels the issuing of records to organizations. Execute validates the selection into PassIds
 * and fires the plug-in BeforeDoOperation event, which may replace the ids or cancel. It then
 * checks permission, optionally asks for confirmation, and opens ORG_ShareOrg to pick
 * organizations. When that dialog returns a list, destOrgIds is stored and Operation runs with the
 * plug-in proxy. ExecuteOperation calls ExecIssue, which sends keys, business info and destOrgIds
 * to BusinessDataServiceHelper.CancelIssue and turns each returned row into a per-record result.
 * It then refreshes the view.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public class CancelIssue : AbstractDynamicFormOperation
    {
        /// <summary>
        /// Filled only in IssuePrompt's dialog callback and sent by ExecIssue as DESTORGIDS. It
        /// stays null until that dialog returns data.
        /// </summary>
        private List<string> destOrgIds;

        public override IFormOperation GetNewInstance()
        {
            return new CancelIssue();
        }

        /// <summary>
        /// IsSuccess is always set to true here. The per-record outcomes live in OperateResult. A
        /// list view refreshes unless the forbid-refresh parameter is set; a bill view always
        /// refreshes.
        /// </summary>
        protected override IOperationResult ExecuteOperation()
        {
            IOperationResult result = new OperationResult();
            OperateResultCollection results = ExecIssue();
            result.OperateResult = results;
            result.IsShowMessage = true;
            result.IsSuccess = true;

            if (this.View is IListView)
            {
                if (!ParameterUtils.GetForbidOpRefleshData(ListView))
                {
                    this.View.Refresh();
                }
            }
            else
            {
                this.View.Refresh();
            }
            return result;
        }

        /// <summary>
        /// A null result is replaced by an empty one. The tips form differs between list and bill
        /// views.
        /// </summary>
        public override void ShowOperationResult(IOperationResult result)
        {
            if (result == null)
            {
                result = new OperationResult();
            }
            if (this.View is IListView)
            {
                this.View.ShowOperateResult(result.OperateResult, "BOS_ListBatchTips");
            }
            else
            {
                this.View.ShowOperateResult(result.OperateResult, "BOS_BillBatchTips");
            }
        }


        /// <summary>
        /// In a list view with no current row selected, this warns and returns false before the
        /// base permission check runs.
        /// </summary>
        protected override bool DoAuthPermission(IOperationResult result)
        {
            if (this.View is IListView && ListView.CurrentSelectedRowInfo == null)
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.BOS), "", MessageBoxOptions.OK, null, MessageBoxType.Notice);
                return false;
            }
            return base.DoAuthPermission(result);
        }
        /// <summary>
        /// Does nothing for a null result or one with no validation errors. Otherwise it wraps the
        /// errors in a ValidationException for the base display.
        /// </summary>
        private void ShowOperateValidationResult(IOperationResult result)
        {
            if (result == null)
            {
                return;
            }
            if (result.ValidationErrors.Count != 0)
            {
                ValidationException ex = new ValidationException("", result.ValidationErrors.ToArray());
                base.ShowOperateValidationResult(ex);
            }
        }

        public override bool Execute()
        {
            try
            {
                IOperationResult opResult = new OperationResult();
                opResult = ExecuteValidation();
                if (opResult.IsSuccess)
                {
                    #region 操作结果提示

                    var proxy = this.View.GetService<DynamicFormViewPlugInProxy>();
                    // Plug-ins may change e.Ids, and PassIds is reassigned so the share dialog
                    // uses the possibly changed keys.
                    BeforeDoOperationEventArgs e = new BeforeDoOperationEventArgs(this, PassIds, opResult, base.Option);
                    proxy.FireBeforeDoOperation(e);
                    PassIds = e.Ids;
                    if (!e.Cancel)
                    {
                        if (DoAuthPermission(opResult))
                        {
                            // Confirmation is asked only when ConfirmInfo is non-blank. Any answer
                            // other than Yes ends without opening the share dialog.
                            if (this.FormOperation.ConfirmInfo != null && this.FormOperation.ConfirmInfo.ToString().Trim().Length > 0)
                            {
                                this.View.ShowMessage(this.FormOperation.ConfirmInfo.ToString(), MessageBoxOptions.YesNo, (result) =>
                                {
                                    if (result == MessageBoxResult.Yes)
                                    {
                                        IssuePrompt(opResult, proxy);
                                    }
                                });
                            }
                            else
                            {
                                IssuePrompt(opResult, proxy);
                            }
                        }
                        else
                        {
                            // When permission is refused, the validation result is shown through
                            // ShowOperationResult.
                            ShowOperationResult(opResult);
                        }
                    }

                    // Reports validation success only. The organization dialog and the cancel
                    // itself finish later, in callbacks.
                    return opResult != null && opResult.IsSuccess;
                    #endregion
                }
                else
                {
                    //操作前提示
                    ShowOperateValidationResult(opResult);
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception raised while preparing the operation is shown as an error message
                // and turns into false.
                this.View.ShowMessage(ex.Message, MessageBoxType.Error);
                return false;
            }
        }

        /// <summary>
        /// A list view validates the keys of CanDealWithRows, and a bill view validates its model's
        /// primary key. Null is returned when a list has no current row or the view is neither
        /// kind.
        /// </summary>
        private IOperationResult ExecuteValidation()
        {
            IOperationResult opResult = new OperationResult();
            //校验
            if (this.View is IListView)
            {
                if (((IListView)this.View).CurrentSelectedRowInfo != null)
                {
                    var listView = this.View as IListView;

                    //正在处理中的单据
                    ListSelectedRowCollection rows = listView.CanDealWithRows;
                    PassIds = rows.GetPrimaryKeyValues();

                    // Runs the operation's validators at the View timing point, before any dialog
                    // is shown.
                    var result = BusinessDataServiceHelper.Validate(listView.Context, listView.BillBusinessInfo, PassIds, this.FormOperation.Operation, Enum_TimingPoint.View);
                    return result;
                }
                else
                    return null;
            }
            else if (this.View is IBillView)
            {
                var billView = this.View as IBillView;
                var pkValue = billView.Model.GetPKValue();
                PassIds = new object[] { pkValue };

                var result = BusinessDataServiceHelper.Validate(billView.Context, billView.BillBusinessInfo, PassIds, this.FormOperation.Operation, Enum_TimingPoint.View);
                return result;
            }
            else
                return null;
        }
        /// <summary>
        /// DestTableName is the first entry's table plus _ISSUE, so T_X becomes T_X_ISSUE.
        /// SelectedIDs is PassIds joined with commas, for example 1001,1002.
        /// </summary>
        protected void IssuePrompt(IOperationResult opResult, DynamicFormViewPlugInProxy proxy)
        {
            BillShowParameter preBillShowParam = new BillShowParameter();
            preBillShowParam.PKey = "";
            preBillShowParam.FormId = "ORG_ShareOrg";
            preBillShowParam.CustomParams.Add("Type", "-1");
            preBillShowParam.CustomParams.Add("DestTableName", this.View.BillBusinessInfo.Entrys[0].TableName + "_ISSUE");
            preBillShowParam.CustomParams.Add("SelectedIDs", string.Join<object>(",", PassIds));
            this.View.ShowForm(preBillShowParam, delegate (FormResult results)
            {
                var result = results.ReturnData;
                if (result != null)
                {
                    // The return data is cast to List<string>. A null return leaves destOrgIds
                    // unchanged and skips Operation.
                    destOrgIds = (List<string>)result;
                    opResult = Operation(proxy);
                }
            });
        }

        /// <summary>
        /// 分配的具体执行
        /// </summary>
        /// <param name="orgIds"></param>
        /// <returns></returns>
        protected IOperationResult ExecuteAllocate(List<long> orgIds)
        {
            // Builds the same result as ExecuteOperation: ExecIssue's per-row results marked
            // successful, followed by the same refresh rules.
            IOperationResult result = new OperationResult();
            OperateResultCollection results = ExecIssue();
            result.OperateResult = results;
            result.IsShowMessage = true;
            result.IsSuccess = true;

            if (this.View is IListView)
            {
                if (!ParameterUtils.GetForbidOpRefleshData(ListView))
                {
                    this.View.Refresh();
                }
            }
            else
            {
                this.View.Refresh();
            }

            return result;
        }

        /// <summary>
        /// 取消下发的具体执行
        /// </summary>
        /// <returns></returns>
        private OperateResultCollection ExecIssue()
        {
            // Sends selectedIds, the business info and destOrgIds to the server-side cancel and
            // reads back one status row per record and organization.
            var bizInfo = (this.View is IListView) ? ((IListView)(this.View)).BillBusinessInfo : this.View.BusinessInfo;
            var para1 = new JSONObject();
            para1.Put("PKIDS", selectedIds);
            para1.Put("BUSINESSINFO", bizInfo);
            para1.Put("DESTORGIDS", destOrgIds);
            //执行取消下发
            DataTable dt = BusinessDataServiceHelper.CancelIssue(this.View.Context, para1);

            OperateResultCollection rs = new OperateResultCollection();
            foreach (DataRow row in dt.Rows)
            {
                OperateResult r = new OperateResult();
                r.Name = ResManager.LoadKDString("取消下发", "002012030003325", SubSystemType.BOS);
                // FStatus 1 means the record was cancelled from that org. Any other value is
                // reported as the record not existing there. Either way, PKValue comes from the
                // row's first column.
                if (Convert.ToInt32(row["FStatus"]) == 1)
                {
                    r.SuccessStatus = true;
                    r.Message = string.Format(ResManager.LoadKDString("【{0}】成功从【{1}】中取消下发", "002012030003328", SubSystemType.BOS), row["FName"], row["FOrgName"]);
                    r.PKValue = row[0].ToString();
                }
                else
                {
                    r.SuccessStatus = false;
                    r.Message = string.Format(ResManager.LoadKDString("【{0}】在【{1}】中不存在", "002012030003331", SubSystemType.BOS), row["FName"], row["FOrgName"]);
                    r.PKValue = row[0].ToString();
                }
                rs.Add(r);
            }

            return rs;
        }
    }
}
