/*
 * Opens an import dialog after passing three gates in order: file-server flow control, server
 * memory usage against a configured ratio, and the import queue's resource check. Each failing
 * gate shows a message and returns null. List views open a data import form and refresh the list
 * on success. Other views open a form whose returned DataSet is handed to model plug-ins through a
 * before-import event. ExecuteOperation itself always returns null.
 */
using System;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.FileServer;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public class ImportData : AbstractDynamicFormOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new ImportData();
        }

        protected override IOperationResult ExecuteOperation()
        {

            // The gates stop at the first failure, so a flow-controlled server never reaches the
            // memory or queue checks.
            if (CheckIsFlowControlled())
            {
                return null;
            }
            //2016-3-22 根据系统参数设置来限制服务器使用内存过大情况
            if (IsOutOfMemory())
            {
                return null;
            }
            //2016-06-28 加入资源控制
            if (!Kingdee.BOS.Util.ImportQueueUtils.CheckImportQueue(this.View.Context, msg =>
            {
                this.View.ShowMessage(msg);
            }))
            {
                return null;
            }

            IOperationResult opResult = null;
            // The import runs inside a modal form, and its outcome arrives in that form's callback
            // rather than in the returned result.
            if (this.View is IListView)
            {
                DoImportData();
            }
            else if (this.View != null)
            {
                DoImportDataIntoDynamicForm();
            }
            return opResult;
        }

        /// <summary>
        /// 权限验证
        /// </summary>
        /// <param name="result">操作结果</param>
        /// <returns>是否通过</returns>
        protected override bool DoAuthPermission(IOperationResult result)
        {
            // When permission fails and no ids are selected, the first entry of the result's
            // OperateResult is shown here; with a selection nothing is shown at this point.
            bool isImportAuth = DoImportAuthPermission(result);
            if (!isImportAuth && ListUtils.IsEmpty(this.SelectedIDs))
            {
                this.View.ShowMessage(result.OperateResult[0].Message);
            }
            return isImportAuth;
        }

        private bool DoImportAuthPermission(IOperationResult result)
        {
            // With no permission item configured, the operation is allowed. List views still copy
            // the selection into PassIds so later steps see the same ids.
            if (string.IsNullOrWhiteSpace(this.FormOperation.PermissionItemId))
            {
                if (this.View is IListView)
                {
                    this.PassIds = this.SelectedIDs;
                }
                return true;
            }

            if (this.View is IListView)
            {
                string[] ids;
                if (this.SelectedIDs != null && this.SelectedIDs.Length > 0)
                {
                    ids = this.SelectedIDs.Select(p => p.ToString()).ToArray();
                }
                else
                {
                    // With no selection the permission is checked against a single empty id, and
                    // an empty pass list then counts as denied.
                    ids = new string[] { "" };
                }
                this.PassIds = this.FuncPermissionAuth(ids);
                if (this.PassIds.Length == 0)
                {
                    result.OperateResult = this.GetPermissionAuthResult();
                    return false;
                }
            }
            else if (this.View is IBillView)
            {
                // When the model has no primary key value, the check runs with an empty key.
                string key = "";
                if (this.BillView.Model.GetPKValue() != null)
                {
                    key = this.BillView.Model.GetPKValue().ToString();
                }
                if (!this.FuncPermissionAuth(key, true, "", true))
                {
                    result.OperateResult = this.GetPermissionAuthResult();
                    return false;
                }
            }
            else if (this.View is ISysReportView)
            {
                // For system reports the permission is checked with no id; a failure adds its
                // details to the result.
                if (this.FuncPermissionAuth(new string[] { "" }).Length == 0)
                {
                    result.OperateResult = this.GetPermissionAuthResult();
                    return false;
                }
            }
            // Views of any other kind pass without a check.
            return true;
        }

        private void DoImportData()
        {
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.FormId = "BOS_DoImportData";
            showParameter.OpenStyle.ShowType = ShowType.Modal;
            showParameter.CustomParams.Add("FormID", this.View.BillBusinessInfo.GetForm().Id);
            showParameter.Resizable = false;
            // The callback expects ReturnData to be text that parses as a boolean. "True"
            // refreshes the list unless the forbid-refresh parameter is set; an unparseable value
            // skips the refresh but still reaches the log step.
            this.View.ShowForm(showParameter, delegate(FormResult p)
            {
                if (p.ReturnData != null)
                {
                    bool isSuccess;
                    if (bool.TryParse(p.ReturnData.ToString(), out isSuccess))
                    {
                        if (isSuccess && !ParameterUtils.GetForbidOpRefleshData(this.ListView))
                        {
                            this.ListView.Refresh();
                        }
                    }
                    // The log text is read from the view's own open parameter, not from the dialog
                    // result. It is written only when the operation is set to write operation
                    // logs.
                    var message = this.View.OpenParameter.GetCustomParameter("ImportDataLogMessage");
                    if (message != null && this.FormOperation.WriteOperateLog)
                    {
                        this.WriteLog(message.ToString(), "");
                    }
                }
            });
        } 

        private void DoImportDataIntoDynamicForm()
        {
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.FormId = "BOS_ImportDataIntoDynamicForm";
            showParameter.OpenStyle.ShowType = ShowType.Modal;
            showParameter.Resizable = false;
            showParameter.CustomParams.Add("FormID", this.View.BillBusinessInfo.GetForm().Id);
            // Only a DataSet return is used; a null or any other type ends the callback without
            // action.
            this.View.ShowForm(showParameter, delegate(FormResult result)
            {
                if (result.ReturnData != null)
                {
                    var importData = result.ReturnData;
                    if (!(importData is DataSet))
                    {
                        return;
                    }
                    var data = importData as DataSet;
                    // When the view has no model plug-in proxy, the before-import event is not
                    // raised.
                    var proxy = this.View.GetService<DynamicFormModelPlugInProxy>();
                    if (proxy != null)
                    {
                        BeforeImportDataArgs importDataEvent = new BeforeImportDataArgs(data, this.View);
                        proxy.FireBeforeImportData(importDataEvent);
                        if (importDataEvent.Cancel)
                        {
                            return;
                        }
                    }
                }
            });
        }

        /// <summary>
        /// 是否流控
        /// </summary>
        private bool CheckIsFlowControlled()
        {
            // Shows the file server's flow-control message as an error and returns true when the
            // file server reports flow control for this context.
            if (FileServerHelper.GetIsFlowControlled(this.View.Context))
            {
                this.View.ShowErrMessage(Kingdee.BOS.FileServer.Core.Object.MessageResource.FlowControlledMessage);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 是否超过当前设置的内存使用率
        /// </summary>
        /// <returns></returns>
        private bool IsOutOfMemory()
        {
            // A configured ratio of 0 turns the check off, and a measured rate of 0 also lets the
            // import proceed. Example: with the ratio at 80 and a measured rate of 85.3, the check
            // gives 85.3 > 80, so the message names 80 and the import stops. At exactly 80 the
            // import proceeds, because the comparison is strict.
            int radio = KDConfiguration.Current.ImportMaxMemoryUsage;
            if (radio == 0)
            {
                return false;
            }
            double used = LocalComputer.GetMemoryUsedRate();
            if (used == 0)
            {
                return false;
            }
            if (used > radio)
            {
                this.View.ShowMessage(string.Format(ResManager.LoadKDString("当前服务器内存使用率已超过{0}％，请等服务器资源释放后再引入！", "00215177030032817", SubSystemType.BOS), radio));
                return true;
            }
            return false;
        }
    }
}
