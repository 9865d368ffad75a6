/*
 * Shows the workflow chart for one document. Mobile bill views open the mobile chart, while mobile
 * lists and other mobile forms only get a notice. List views need exactly one selected row that
 * passed permission; bill views use the current data object's Id. The document id is resolved to a
 * current process instance plus any earlier ones. A current instance opens the chart form
 * directly; otherwise a lookup list of the earlier instances lets the user pick one, whose chart
 * then opens.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.JSON;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Mobile.Bill;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Workflow.ServiceHelper;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public class ShowWorkflowChart : AbstractDynamicFormOperationExt
    {
        public override IFormOperation GetNewInstance()
        {
            return new ShowWorkflowChart();
        }

        protected override IOperationResult ExecuteOperation()
        {
            IOperationResult result;
            
            if (View is IMobileView || View is IMobileListView)
            {
                result = ExecuteMobileOperation();
            }
            else if (View is Kingdee.BOS.Core.List.IListView)
            {
                // PassIds holds the ids left after permission checks; when there are none, the
                // operation ends without a message.
                if (PassIds == null || PassIds.Length <= 0)
                {
                    return null;
                }
                result = ExecuteListOperation(PassIds);
            }
            else
            {
                result = ExecuteBillOperation();
            }
            return result;
        }

        private IOperationResult ExecuteMobileOperation()
        {
            if (View is IMobileBillView)
            {
                string formId = ((IMobileBillView)View).BillView.BusinessInfo.GetForm().Id;
                string key = ((IMobileBillView)View).BillModel.DataObject["Id"].ToString();

                IOperationResult resultMob = new OperationResult();
                // Success is whatever the mobile view's ShowWFChart returns.
                resultMob.IsSuccess = ((IMobileView)View).ShowWFChart(formId, key);
                return resultMob;
            }
            if (View is IMobileListView)
            {
                View.ShowMessage(ResManager.LoadKDString("移动单据列表不支持查看流程图操作。","002012030033468", SubSystemType.BOS), MessageBoxType.Advise);
                return null;
            }

            // Mobile views that are neither bills nor lists end here.
            View.ShowMessage(ResManager.LoadKDString("移动表单不支持查看流程图操作。", "002012030033469", SubSystemType.BOS), MessageBoxType.Advise);
            return null;
        }

        protected override IOperationResult ExecuteSingleOperation(object Id)
        {
            IOperationResult result;
            if (View is IListView)
            {
                // A single id is wrapped in an array so the list path's one-row rule applies.
                result = ExecuteListOperation(new object[] { Id });
            }
            else
            {
                result = ExecuteBillOperation();
            }
            return result;
        }

        private IOperationResult ExecuteBillOperation()
        {
            string formId = View.BusinessInfo.GetForm().Id;
            IOperationResult result = new OperationResult();
            result.IsSuccess = true;

            var key = View.Model.DataObject["Id"].ToString();
            string[] hisProcInstIdArr;
            string procInstId = WorkflowChartServiceHelper.GetCurrentProcInstIdByBill(View.Context, formId, key, out hisProcInstIdArr);

            // The notice appears only when there is neither a current instance nor any earlier
            // one, and the caller then receives null.
            if (string.IsNullOrWhiteSpace(procInstId) && ListUtils.IsEmpty(hisProcInstIdArr))
            {
                result.IsSuccess = false;
                View.ShowMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("未找到单据对应的流程实例，无流程图可供查看！", "002012030003502", SubSystemType.BOS), MessageBoxType.Advise);
                return null;
            }

            ShowWorkflow(procInstId, hisProcInstIdArr);
            return result;
        }

        private IOperationResult ExecuteListOperation(object[] Ids)
        {
            // Both the passed ids and the list's selected rows are checked. Example: with two rows
            // selected and one of them passing permission, SelectedRowsInfo.Count is 2, so the
            // action is refused.
            if (Ids.Length > 1 || ListView.SelectedRowsInfo.Count > 1)
            {
                View.ShowMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("请选择一条纪录！", "002012030003505", SubSystemType.BOS), MessageBoxType.Advise);
                return null;
            }

            // An empty id array is reported as missing permission.
            if (Ids.Length == 0)
            {
                View.ShowMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("您没有权限查看流程图！", "002012030003508", SubSystemType.BOS), MessageBoxType.Advise);
                return null;
            }

            string formId = View.BillBusinessInfo.GetForm().Id;
            IOperationResult result = new OperationResult();
            result.IsSuccess = true;

            string[] hisProcInstIdArr;
            // Only the first id is used, and the rule above ensures there is exactly one.
            string procInstId = WorkflowChartServiceHelper.GetCurrentProcInstIdByBill(View.Context, formId, Ids[0].ToString(), out hisProcInstIdArr);

            if (string.IsNullOrWhiteSpace(procInstId) && ListUtils.IsEmpty(hisProcInstIdArr))
            {
                result.IsSuccess = false;
                View.ShowMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("未找到单据对应的流程实例，无流程图可供查看！", "002012030003502", SubSystemType.BOS), MessageBoxType.Advise);
                return null;
            }

            ShowWorkflow(procInstId, hisProcInstIdArr);
            return result;
        }

        /// <summary>
        /// 显示流程实例对应的流程图
        /// </summary>
        /// <param name="procInstId"></param>
        private void ShowWorkflowChartForm(string procInstId)
        {
            //参数
            JSONObject jsonObj = new JSONObject();
            // The instance id reaches the chart form inside the serialized ProcKeys parameter,
            // with the version and definition ids left empty.
            jsonObj.Add("ProcInstanceId", procInstId);
            jsonObj.Add("VersionId", "");
            jsonObj.Add("ProcDefId", "");
            string procName = WorkflowChartServiceHelper.GetProcNameByProcInstId(this.View.Context, procInstId);
            DynamicFormShowParameter showParam = new DynamicFormShowParameter();
            showParam.FormId = WFDynamicFormConst.CHART_FORMID;
            showParam.OpenStyle.ShowType = ShowType.Modal;
            showParam.CustomParams.Add("ProcKeys", KDObjectConverter.SerializeObject(jsonObj));
            // The caption adds the process name looked up for this instance.
            showParam.Caption = Kingdee.BOS.Resource.ResManager.LoadKDString("流程图—", "002406030017557", SubSystemType.BOS) + procName;
            this.View.ShowForm(showParam);
        }

        private void ShowWorkflow(string procInstId, string[] hisProcInstIds)
        {
            // A current instance takes precedence over history; the history list opens only when
            // there is none.
            if (!procInstId.IsNullOrEmptyOrWhiteSpace())
            {
                ShowWorkflowChartForm(procInstId);
                return;
            }
            ShowHistoryList(hisProcInstIds);
        }

        /// <summary>
        /// 历史流程不点开
        /// </summary>
        /// <param name="procInstId"></param>
        private void ShowHistoryList(string[] procInstId)
        {
            if (ListUtils.IsEmpty(procInstId))
            {
                return;
            }
            // Single quotes in each id are doubled so every id stays one quoted literal in the
            // filter. Example: ids A and O'1 give FPROCINSTID in ('A','O''1'). A null id passes
            // through and joins as empty text.
            string filter = string.Join("','", procInstId.Select(id => id == null ? id : id.Replace("'", "''")));
            ListShowParameter listShowParameter = new ListShowParameter();
            listShowParameter.FormId = "WF_ProcInstBillView";
            listShowParameter.IsShowQuickFilter = false;
            // The list opens as a single-select lookup, and the callback uses the first returned
            // row.
            listShowParameter.IsLookUp = true;
            listShowParameter.MultiSelect = false;
            listShowParameter.ListFilterParameter.Filter = string.Format("FPROCINSTID in ('{0}')", filter);
            this.View.ShowForm(listShowParameter, delegate(FormResult result)
            {
                object returnData = result.ReturnData;
                if (returnData == null)
                {
                    return;
                }
                // A cancelled lookup or any result that is not a row collection closes without
                // opening a chart.
                if (!(returnData is ListSelectedRowCollection))
                {
                    return;
                }
                var rows = returnData as ListSelectedRowCollection;
                if (rows != null && rows.Count > 0)
                {
                    string selectedProcInstId = rows[0].PrimaryKeyValue;
                    ShowWorkflowChartForm(selectedProcInstId);
                }
            });
        }
    }
}
