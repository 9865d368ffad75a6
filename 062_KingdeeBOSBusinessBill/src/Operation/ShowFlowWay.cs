/*
 * Shows the workflow chart form for one bill. ExecuteOperation takes the bill key from the single
 * selected list row or from the open bill's "Id". It asks the workflow service for the process
 * instance tied to that form and bill, then opens the chart form with that instance id. Warnings
 * about selection or a missing instance return null, while an empty key returns an empty result
 * without any message.
 */
using System;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Workflow.ServiceHelper;
using Newtonsoft.Json;
using Kingdee.BOS.ServiceHelper;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 流程图操作
    /// </summary>
    public class ShowFlowWay : AbstractDynamicFormOperationExt
    {
        public override IFormOperation GetNewInstance()
        {
            return new ShowFlowWay();
        }

        protected override IOperationResult ExecuteOperation()
        {
            IOperationResult result = new OperationResult();

            var opt = this.Option;
            string billInstanceId = string.Empty;
            if (this.View is IListView)
            {
                // A list needs one current row; no row or several selected rows stop here with a
                // message.
                if (base.ListView.CurrentSelectedRowInfo == null)
                {
                    this.View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.BOS));
                    return null;
                }
                if (base.ListView.SelectedRowsInfo.Count > 1)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请选择一条纪录！", "002012030003505", SubSystemType.BOS));
                    return null;
                }

                billInstanceId = base.ListView.CurrentSelectedRowInfo.PrimaryKeyValue;
            }
            else
            {
                // 传入单据ID
                billInstanceId = Convert.ToString(this.View.Model.DataObject["Id"]);
            }

            if(string.IsNullOrWhiteSpace(billInstanceId))
            {
                return result;
            }

            var entityId = this.View.BillBusinessInfo.GetForm().Id;
            // The form id and the bill key together identify the bill whose process instance is
            // sought.
            var procInstId = WorkflowChartServiceHelper.GetProcInstIdByBillInst(this.View.Context, entityId, billInstanceId);
            if (string.IsNullOrWhiteSpace(procInstId))
            {
                this.View.ShowMessage(ResManager.LoadKDString("流程实例不存在。", "002525030026825", SubSystemType.BOS));
                return null;
            }

            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.FormId = this._flowWayFormId;
            showParameter.CustomParams.Add("procInstId", procInstId);
            this.View.ShowForm(showParameter);

            return result;
        }

        /// <summary>
        /// Form id of the chart page; the only parameter passed to it is "procInstId".
        /// </summary>
        private readonly string _flowWayFormId = "WF_D_FlowWay";
    }
}
