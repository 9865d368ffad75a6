/*
 * Helpers for exporting form data to Excel. ExecuteExportExcelTask wraps a caller-supplied export
 * in a queued, tracked job. It registers a record, waits its turn and runs the export with a
 * callback that reports cancellation. It then stores a final status of break, error or success.
 * DoCustomExport builds a DataTable from dynamic objects and header definitions, writes it to an
 * .xlsx file and starts the download.
 */
using Kingdee.BOS.Business.Bill.Utils.Args;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Objects.InputOutput;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.Excel;
using Kingdee.BOS.ServiceHelper.OSS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Kingdee.BOS.Business.Bill.Utils
{
    /// <summary>
    /// 导入导出的工具类
    /// </summary>
    public static class ImportExportUtils
    {
        /// <summary>
        /// 执行导出excel的任务
        /// </summary>
        /// <param name="view">界面</param>
        /// <param name="operateName">操作名</param>
        /// <param name="totalCount">导出数量</param>
        /// <param name="funcExport">执行导出的逻辑</param>
        /// <returns></returns>
        public static bool ExecuteExportExcelTask(this IDynamicFormView view, string operateName, int totalCount, Func<Func<bool>, ExportResult> funcExport)
        {
            // Set whenever a break or error status has been written, so the finally block writes
            // success only if neither happened.
            bool isUpdateExportStatus = false;
            var dtBegin = System.DateTime.Now;
            bool isExportBreak = false;
            ExportRecordParameter exportRecord = new ExportRecordParameter() { FormId = view.BillBusinessInfo.GetForm().Id, TotalRows = totalCount };
            //登记导出记录
            long recId = InOutDataServiceHelper.JoinToExportQueue(view.Context, exportRecord);
            exportRecord.RecordId = recId;

            try
            {
                //切换到新单据时处理
                ((IDynamicFormViewService)view).SetViewCloseHandler(() =>
                {
                    isExportBreak = true;
                });

                // Passed both to the queue wait and to the export itself. It returns true when the
                // view was closed or the user's token no longer resolves to a context, and records
                // the break on the export record as a side effect.
                Func<bool> isBreak = () =>
                {
                    Context useContext = UserServiceHelper.GetContextByToken(view.Context.UserToken);
                    if (isExportBreak || useContext == null)
                    {
                        InOutDataServiceHelper.UpdateExportBreak(view.Context, recId);
                        isUpdateExportStatus = true;
                        return true;
                    }
                    return false;
                };

                //等待导出
                if (!InOutDataServiceHelper.WaitToExport(view.Context, recId, isBreak, msg =>
                {
                    view.Session["ProcessTips"] = msg;
                }))
                {
                    // The export never ran, so no log entry is written. The finally block still
                    // runs: it marks success only when isBreak did not already record a break.
                    return false;
                }

                // The export function receives isBreak so it can stop partway; a failed result
                // records its message as the export error.
                var result = funcExport(isBreak);
                if (!result.Success)
                {
                    InOutDataServiceHelper.UpdateExportError(view.Context, recId, result.Message);
                    isUpdateExportStatus = true;
                    return false;
                }
                //操作记录
                OSLogServiceHelper.PutImportExportLog(
                    view,
                    operateName,
                    "Export",
                    totalCount,
                    (long)(System.DateTime.Now - dtBegin).TotalMilliseconds
                );
                return true;
            }
            catch (Exception ex)
            {
                InOutDataServiceHelper.UpdateExportError(view.Context, recId, ex.Message);
                isUpdateExportStatus = true;
                // The error status is stored before rethrowing, so the finally block does not also
                // mark the record as successful.
                throw;
            }
            finally
            {
                // Reached on success and also on any return where no break or error was recorded.
                if (!isUpdateExportStatus)
                {
                    // The close handler is removed on every exit so the closure that sets
                    // isExportBreak cannot run after this method has finished.
                    InOutDataServiceHelper.UpdateExportSuccess(view.Context, exportRecord);
                }

                //取消闭包抛异常问题
                ((IDynamicFormViewService)view).ClearViewCloseHandler();
            }
        }

        /// <summary>
        /// 自定义引出: the header rows (one per list in args.Headers, each cell the field's Caption)
        /// then one row per data object, its values read by the first header row's FieldName;
        /// the file goes to args.Directory (default the temp-file folder) and is offered for download.
        /// </summary>
        public static void DoCustomExport(this IDynamicFormView view, DoCustomExportArgs args)
        {
            // Columns come only from the first header row; later header rows only add caption
            // lines. With no headers the table has no columns, yet one empty row is still added
            // for each data object.
            List<ExcelField> fields = args.Headers.Count > 0 ? args.Headers[0] : new List<ExcelField>();
            DataTable table = new DataTable();
            foreach (ExcelField field in fields)
            {
                table.Columns.Add(field.FieldName, typeof(object));
            }
            foreach (DynamicObject data in args.DataSource)
            {
                DataRow row = table.NewRow();
                foreach (ExcelField field in fields)
                {
                    // Fields missing from an object are skipped and their cells stay empty. Null
                    // values are stored as DBNull.Value because a DataRow cell cannot hold null.
                    if (data.DynamicObjectType.Properties.ContainsKey(field.FieldName))
                    {
                        row[field.FieldName] = data[field.FieldName] ?? DBNull.Value;
                    }
                }
                table.Rows.Add(row);
            }
            // With no file name given, the name is built from the form id and the current time
            // down to hundredths of a second, giving for example "<formId>_" followed by 16
            // digits.
            string fileName = string.IsNullOrWhiteSpace(args.FileName)
                ? string.Format("{0}_{1}", view.BillBusinessInfo.GetForm().Id, DateTime.Now.ToString("yyyyMMddHHmmssff"))
                : args.FileName;
            fileName = PathUtils.GetValidFileName(fileName) + ".xlsx";
            string directory = string.IsNullOrWhiteSpace(args.Directory) ? KeyConst.TEMPFILEPATH : args.Directory;
            using (ExcelOperation operation = new ExcelOperation(view))
            {
                operation.BeginExport();
                // Header list i is written as caption row i, so two header lists give two header
                // lines above the data.
                for (int i = 0; i < args.Headers.Count; i++)
                {
                    operation.FillColumnName(args.Headers[i].Select(f => f.Caption).ToList(), i);
                }
                operation.ExportToFile(table);
                // The file is saved under its physical path, and the download uses the URL-encoded
                // name under the server path of the same directory.
                operation.EndExport(PathUtils.GetPhysicalPath(directory, fileName), SaveFileType.XLSX);
                operation.DownLoadFile(PathUtils.GetServerPath(directory, PathUtils.UrlEncode(fileName)));
            }
        }

    }
}
