/*
 * Opens the workflow discussion list for the process instance started by a bill. In a list view it
 * uses the single selected row; in a bill view it uses the current bill's primary key.
 * WorkflowChartServiceHelper finds the process instance id, and GetShowParameterDiscussList builds
 * the form that is shown inside a container. ExecuteOperation returns null on every path.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Workflow.ServiceHelper;

namespace Kingdee.BOS.Business.Bill.Operation.Workflow
{
    /// <summary>
    /// 工作联系单-反馈
    /// </summary>
    public class WorkflowFeedBack : AbstractDynamicFormOperation
    {
        /// <summary>
        /// 享元设计模式，分离视图与数据，减少内存占用。
        /// 每次都会调用，返回的实例必须是独立的多个实例
        /// </summary>
        /// <returns></returns>
        public override IFormOperation GetNewInstance()
        {
            return new WorkflowFeedBack();
        }

        /// <summary>
        /// 操作前处理
        /// </summary>
        /// <returns></returns>
        protected override IOperationResult ExecuteOperation()
        {
            if (View is IListView)
            {
                if (ListView.CurrentSelectedRowInfo != null)
                {
                    // Feedback is given for one record only, so selecting more than one primary
                    // key is rejected.
                    if (SelectedRows.GetPrimaryKeyValues().Length > 1)
                    {
                        View.ShowWarnningMessage("不支持批量反馈，请重新选择数据。", "");
                        return null;
                    }

                    var procInstId = WorkflowChartServiceHelper.GetProcInstIdByBillInst(View.Context, ListView.CurrentSelectedRowInfo.FormID, ListView.CurrentSelectedRowInfo.PrimaryKeyValue);
                    // An empty process instance id means no workflow was started for this record,
                    // so there is no discussion to show.
                    if (procInstId == string.Empty)
                    {
                        View.ShowWarnningMessage("该单据或基础资料未启动流程", "");
                        return null;
                    }

                    DynamicFormShowParameter formParameter = GetShowParameterDiscussList(View, procInstId);
                    View.ShowForm(formParameter);
                }
                else
                { View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.BOS), ""); }
            }
            else if (View is Kingdee.BOS.Core.Bill.IBillView)
            {

                // The primary key is converted to a string because the process lookup takes the
                // bill id as text.
                var pkValue = BillView.Model.GetPKValue().ToString();
                var procInstId = WorkflowChartServiceHelper.GetProcInstIdByBillInst(View.Context, BillView.BillBusinessInfo.GetForm().Id, pkValue);
                if (procInstId == string.Empty)
                {
                    View.ShowWarnningMessage("该单据或基础资料未启动流程", "");
                    return null;
                }

                DynamicFormShowParameter formParameter = GetShowParameterDiscussList(View, procInstId);
                View.ShowForm(formParameter);
            }
            return null;
        }
        /// <summary>
        /// 构造讨论版界面参数
        /// </summary>
        /// <param name="parentView"></param>
        /// <param name="procInstId"></param>
        /// <returns></returns>
        private static DynamicFormShowParameter GetShowParameterDiscussList(IDynamicFormView parentView, string procInstId)
        {
            // The page id combines the parent page id and the process instance, so reopening the
            // same process from the same page yields the same page and cache id.
            var pageId = $"{parentView.PageId}_WF_DiscussList_{procInstId}";
            // HTML clients get the WF_DiscussList form, and every other client type gets
            // WF_DiscussListNew.
            DynamicFormShowParameter formParameter = new DynamicFormShowParameter()
            {
                FormId = parentView.ClientType == ClientType.Html ? "WF_DiscussList" : "WF_DiscussListNew",
                PageId = pageId,
                ParentPageId = parentView.PageId
            };
            // The form is cached under its page id and shown inside the tbWFShowDiscuss container
            // of the parent page rather than as a separate window.
            formParameter.OpenStyle.CacheId = pageId;
            formParameter.OpenStyle.ShowType = ShowType.InContainer;
            formParameter.OpenStyle.TagetKey = "tbWFShowDiscuss";
            // The discussion form reads the process instance id from its custom parameters.
            formParameter.CustomParams.Add("procInstId", procInstId);
            return formParameter;
        }
    }
}
