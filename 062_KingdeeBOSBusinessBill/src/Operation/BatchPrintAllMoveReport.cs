/*
 * Opens a batch note-print preview for a move report that covers all report data, not one job per
 * record. Permission for list views is reduced to a list-data check. Execution needs a move report
 * view in note-print mode and a single template that exists. It then builds one print job with one
 * item and shows the batch print form with the report's row count as the page total.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 报表批量套打预览(打印全部报表数据)
    /// BatchPrintAllMoveReport
    /// </summary>
    public class BatchPrintAllMoveReport : AbstractPrintOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new BatchPrintAllMoveReport();
        }

        /// <summary>
        /// 权限校验,如果要不再列表需要进行数据校验那么重载该方法,如果返回false,将终止操作
        /// </summary>
        protected override bool DoAuthPermission(IOperationResult result)
        {
            // List views are checked only by ValidateListData(false); every other view uses the
            // base permission check.
            if (this.View is IListView)
            {
                bool chkData = ValidateListData(false);
                return chkData;
            }
            else
            {
                return base.DoAuthPermission(result);
            }

        }

        /// <summary>
        /// 执行套打(打印预览)
        /// </summary>
        protected override IOperationResult ExecuteOperation()
        {
            // The result is never assigned, so every path returns null and problems are reported
            // only through error messages.
            IOperationResult result = null;
            JSONObject reportAll = new JSONObject();
            var mv = this.View as IMoveReportView;
          
            // Outside a move report view or note-print mode the operation does nothing.
            if (this.View is IMoveReportView && this.IsNotePrint)
            {
                string noteId = GetSingleNoteID();
                if (string.IsNullOrWhiteSpace(noteId))
                {
                    View.ShowErrMessage(ResManager.LoadKDString("请选择一个套打模板,然后再打印预览操作.", "002012030003091", Kingdee.BOS.Resource.SubSystemType.BOS));
                    return result;
                }
                if (!IsNoteTemplateExist(noteId))
                {
                    View.ShowErrMessage(ResManager.LoadKDString("当前模板不存在, 请重新选择模板, 然后再打印预览操作.", "002012030003469", Kingdee.BOS.Resource.SubSystemType.BOS));
                    return result;
                }

                List<PrintJobItem> items = new List<PrintJobItem>();
                // One item under the fixed key "allMoveReportData" stands for the whole report, so
                // the preview gets exactly one job.
                PrintJobItem item = new PrintJobItem("allMoveReportData", noteId);
               
               
                items.Add(item);

                PrintJob job = new PrintJob();
                job.Id = Guid.NewGuid().ToString();
                job.FormId = this.View.BillBusinessInfo.GetForm().Id;
                job.PrintJobItems = items;

                List<PrintJob> jobs = new List<PrintJob>();
                if (job.PrintJobItems.Count > 0)
                {
                    jobs.Add(job);
                }

                // 打印预览
                var dynamicFormShowParameter = new Kingdee.BOS.Core.DynamicForm.DynamicFormShowParameter();
                dynamicFormShowParameter.FormId = "BOS_PatchPrint";
                dynamicFormShowParameter.ParentPageId = this.View.PageId;
                // 返回页数
                dynamicFormShowParameter.CustomParams.Add("PageTotal", mv.Model.ListCount.ToString());
                dynamicFormShowParameter.CustomComplexParams.Add("PrintJobs", jobs);
                this.View.ShowForm(dynamicFormShowParameter);
            }
            return result;
        }
    }
}
