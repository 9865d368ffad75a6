/*
 * Drives printing from a list view. ExecuteOperation acts only when the view is an IListView whose
 * model is an IListModel, and then branches on the template type from GetPrintType. Note templates
 * go to ExecuteNoteOperation and Excel templates go to ExecuteExcelPrintOperation. Any other
 * template type uses the note path for the two merge modes and the WNReport path for plain print
 * and preview. Each path collects bill ids, either the permitted selected rows or all permitted
 * rows according to IsSelectPk, and passes them to a base-class action together with OperationType
 * converted by OperationType2String.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 列表打印操作的插件
    /// </summary>
    public abstract class AbstractListPrintOperation : AbstractPrintOperation
    {
    	    //打印类型
        private static readonly string PrintType_PrintMergePreview = "PrintMergePreview";

        //打印类型
        private static readonly string PrintType_PrintMerge = "PrintMerge";

        //打印类型
        private static readonly string PrintType_Preview = "preview";

        //打印类型
        private static readonly string PrintType_Print = "print";

        /// <summary>
        /// 打印方式的类型
        /// </summary>
        protected internal enum PrintOperationType
        {
            /// <summary>
            /// Each of the four modes maps to the ExcelPrintAction with the same name and to one
            /// string key in OperationType2String. The two merge modes also send non-note,
            /// non-Excel templates to the note path instead of WNReport.
            /// </summary>
            PrintMerge,
            PreviewMerge,
            Print,
            Preview
        }

        /// <summary>
        /// Subclasses fix the mode and choose between printing the selection or the whole list,
        /// with or without entry rows. The setters are private, so these three values stay as
        /// constructed for the life of the operation.
        /// </summary>
        internal AbstractListPrintOperation(PrintOperationType operationType, bool isSelectRow, bool isSelectEntryRow)
        {
            OperationType = operationType;
            IsSelectPk = isSelectRow;
            IsSelectEntryId = isSelectEntryRow;
        }

        /// <summary>
        /// 是否为选择的行数进行操作
        /// </summary>
        protected internal bool IsSelectPk
        {
            get;
            private set;
        }

        /// <summary>
        /// 打印类型
        /// </summary>
        protected internal PrintOperationType OperationType
        {
            get;
            private set;
        }

        /// <summary>
        /// 是否支持按分录行单据打印
        /// </summary>
        protected internal bool IsSelectEntryId
        {
            get;
            private set;
        }

        /// <summary>
        /// 权限验证
        /// </summary>
        /// <param name="result">操作返回结果</param>
        /// <returns>是否验证通过</returns>
        protected override bool DoAuthPermission(IOperationResult result)
        {
            // On a list view the check is ValidateListData over either the selected rows or the
            // whole list, and the result argument is not used. Any other view falls back to the
            // base check.
            if (this.View is IListView)
            {
                return ValidateListData(IsSelectPk);
            }
            return base.DoAuthPermission(result);
        }

        /// <summary>
        /// execute operation
        /// </summary>
        protected override IOperationResult ExecuteOperation()
        {
            // operationResult is never assigned on any path, so callers always get null. The user
            // sees the outcome only through the messages shown on the view.
            IOperationResult operationResult = null;
            if (!(this.View is IListView))
            {
                return operationResult;
            }
            if (!(this.View.Model is IListModel))
            {
                return operationResult;
            }
            // Note templates always take the note path, whatever the mode. Only the third branch
            // looks at OperationType to choose between the note and WNReport paths.
            var printType = this.GetPrintType;
            if (printType == PrintType.NoteType)
            {
                ExecuteNoteOperation();
            }
            else if (printType == PrintType.ExcelType)
            {
                // The batch quick-print variants are recognised by the runtime class name,
                // upper-cased first. A subclass with another name skips this check even if it
                // prints in batches.
                var typeName = GetType().Name.ToUpperInvariant();
                if (typeName.Equals("PATCHALLPRINTQUICK") || typeName.Equals("PATCHSELECTEDPRINTQUICK"))
                {
                    //采用Excel模板，不支持分批打印！
                    View.ShowWarnningMessage(ResManager.LoadKDString("采用Excel模板，不支持分批打印！", "00215177000015644", SubSystemType.BOS), "", 
                        MessageBoxOptions.OK, null, MessageBoxType.Advert);
                    return operationResult;
                }
                ExecuteExcelPrintOperation();
            }
            else
            {
                // With a template that is neither note nor Excel, PrintMerge and PreviewMerge
                // still use the note pipeline, while Print and Preview go to WNReport.
                if (OperationType == PrintOperationType.PrintMerge
                    || OperationType == PrintOperationType.PreviewMerge)
                {
                    ExecuteNoteOperation();
                }
                else
                {
                    ExecuteWNReportOperation();
                }
            }
            
            return operationResult;
        }

        /// <summary>
        /// execute single operation
        /// </summary>
        /// <param name="Id">单据id</param>
        protected override IOperationResult ExecuteSingleOperation(object Id)
        {
            // The id is ignored and the whole list operation runs again, so a single-row call
            // behaves the same as a batch call.
            return ExecuteOperation();
        }

        /// <summary>
        /// 执行套打
        /// </summary>
        private void ExecuteNoteOperation()
        {
            // IsSelectPk picks the source of ids: the user's selected rows, or every row in the
            // list model.
            if (IsSelectPk)
            {
                ExecuteSelectRowPrint();
            }
            else
            {
                ExecuteAllRowPrint();
            }
        }

        /// <summary>
        /// 执行选择行打印
        /// </summary>
        private void ExecuteSelectRowPrint()
        {
            //2> 选择的行数
            if (ListView.SelectedRowsInfo.Count <= 0)
            {
                // An empty selection stops here with its own message, before any permission
                // filtering runs.
                this.View.ShowErrMessage(ResManager.LoadKDString("请选择要连续套打的记录.", "002012030003460", SubSystemType.BOS));
                return;
            }
            //3> 获取可打印的行
            string[] billIds = GetSelectedAllowPKs();
            // Rows were selected but none passed the permission filter, so the message asks the
            // user to check print permission. The wording changes to preview for Preview and
            // PreviewMerge.
            if (billIds.Length == 0)
            {
                bool isPre = (OperationType == PrintOperationType.Preview || OperationType == PrintOperationType.PreviewMerge);
                string message = isPre ? ResManager.LoadKDString("没有可以预览的数据,请您确认拥有该数据的打印权限。", "002012030003451", SubSystemType.BOS) : ResManager.LoadKDString("没有可以打印的数据,请您确认拥有该数据的打印权限。", "002012030003436", SubSystemType.BOS);
                this.View.ShowErrMessage(message);
                return;
            }

            //4) 执行操作
            this.DoAction(billIds);
        }

        /// <summary>
        /// 全选操作
        /// </summary>
        private void ExecuteAllRowPrint()
        {
            bool isPre;
            string strErrMessage;
            //1> 行数
            var listModel = (IListModelService)ListView.Model;
            // An empty list gets the plain no-data message. That keeps it apart from the later
            // case where rows exist but the permission filter removes all of them.
            if (listModel.GetRowCount(listModel.TableName) <= 0)
            {
                isPre = (OperationType == PrintOperationType.Preview 
                    || OperationType == PrintOperationType.PreviewMerge);
                strErrMessage = isPre ? ResManager.LoadKDString("没有可以预览的数据。", "002012030003448", SubSystemType.BOS) : ResManager.LoadKDString("没有可以打印的数据。", "002012030003433", SubSystemType.BOS);
                this.View.ShowErrMessage(strErrMessage);
                return;
            }

            //3> 获取可打印的行
            List<string> pkIds = GetAllAllowPKs();
            if (pkIds.Count == 0)
            {
                isPre = (OperationType == PrintOperationType.Preview 
                    || OperationType == PrintOperationType.PreviewMerge);
                strErrMessage = isPre ? ResManager.LoadKDString("没有可以预览的数据,请您确认拥有该数据的打印权限。", "002012030003451", SubSystemType.BOS) : ResManager.LoadKDString("没有可以打印的数据,请您确认拥有该数据的打印权限。", "002012030003436", SubSystemType.BOS);
                this.View.ShowErrMessage(strErrMessage);
                return;
            }

            //4) 执行操作
            this.DoAction(pkIds.ToArray());
        }

        /// <summary>
        /// 执行指定打印操作
        /// </summary>
        /// <param name="billIds"></param>
        protected internal void DoAction(string[] billIds)
        {
            // Every note print, whether from the selection or from all rows, goes through
            // DoPrintActionOld.
            DoPrintActionOld(billIds);
        }

        /// <summary>
        /// 获得服务器保存路径
        /// </summary>
        /// <returns></returns>
        internal List<string> GetExportFiles(
            IDynamicFormView view,
            List<PrintOperationItem> printOpItems,
            ExportFileType fileType,
            ExportType exportType)
        {
            //判断视图是否继承IDynamicFormViewService
            var service = view as IDynamicFormViewService;
            // Returns null rather than an empty list when the view cannot export, so callers must
            // check for null before using the result.
            if (service == null)
            {
                return null;
            }
            // The temp folder under the application base directory is created on demand, so the
            // first export on a fresh server does not fail on a missing folder.
            string tempFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, KeyConst.TEMPFILEPATH);
            if (!Directory.Exists(tempFilePath))
            {
                Directory.CreateDirectory(tempFilePath);
            }

            var paths = new List<string>();

            // Each PrintOperationItem becomes one export item, but all items go into a single
            // file. When the view can export, the returned list therefore holds exactly one path.
            PrintExportInfo exportInfo = new PrintExportInfo()
            {
                PageId = view.PageId,
                FormId = view.BillBusinessInfo.GetForm().Id,
                ExportItems = new List<PrintExportItem>()
            };
            foreach (PrintOperationItem opItem in printOpItems)
            {
                var exportItem = new PrintExportItem()
                {
                    BillIds = opItem.BillIds,
                    TemplateId = opItem.TemplateId,
                    Economize = false,
                    SortString = null
                };
                exportInfo.ExportItems.Add(exportItem);
            }
            exportInfo.FileType = fileType;
            exportInfo.ExportType = exportType;

            // 清除文件名的非法字符
            string fileName = ObjectUtils.IsNullOrEmptyOrWhiteSpace(exportInfo.ExportFileName)
                ? string.Format("{0}_{1}", view.BillBusinessInfo.GetForm().Name, DateTime.Now.ToString("yyyyMMddHHmmssff"))
                : exportInfo.ExportFileName;
            // When ExportFileName is blank, the name is the form name, an underscore and a
            // 16-digit timestamp down to hundredths of a second. The extension is added only after
            // the name has been cleaned.
            fileName = PathUtils.GetValidFileName(fileName);

            // XLSX gives .xlsx, PDF gives .pdf, and every other type falls back to .xls.
            if (exportInfo.FileType == ExportFileType.XLSX)
            {
                fileName += ".xlsx";
            }
            else if (exportInfo.FileType == ExportFileType.PDF)
            {
                fileName += ".pdf";
            }
            else
            {
                fileName += ".xls";
            }

            // FilePath is the physical target that ExportNotePrint writes to. The returned entry
            // is the server path for the same folder and file name, with the name URL-encoded.
            exportInfo.FilePath = PathUtils.GetPhysicalPath(KeyConst.TEMPFILEPATH, fileName);
            //调用打印的导出方法
            service.ExportNotePrint(exportInfo);

            string path = PathUtils.GetServerPath(KeyConst.TEMPFILEPATH, PathUtils.UrlEncode(fileName));
            paths.Add(path);
            return paths;
        }

        #region 套打通用接口

        /// <summary>
        /// 打印预览和打印操作
        /// </summary>
        private void DoPrintActionOld(string[] billIds)
        {
            // Interactive printing takes precedence over the advanced report-format setting, which
            // takes precedence over normal printing. All three receive the same ids, mode string
            // and entry-row flag.
            if (this.GetSelectTemplateParm())
            {
                //交互打印
                this.DoInteractiveAction(billIds, this.OperationType2String(this.OperationType), IsSelectEntryId);
                return;
            }
            if (this.IsAdvancedSetting)
            {
                //报表格式
                this.DoAdvancedAction(billIds, this.OperationType2String(this.OperationType), IsSelectEntryId, null);
                return;
            }

            this.DoNormalAction(billIds, this.OperationType2String(this.OperationType), IsSelectEntryId);
        }
        #endregion

        #region WNReport报表打印

        /// <summary>
        /// 报表打印操作
        /// </summary>
        private void ExecuteWNReportOperation()
        {
            // The ids go straight to DoWNReportAction with no emptiness check, so an empty array
            // is passed on as it is.
            if (IsSelectPk)
                {
                    string[] billIds = this.GetSelectedAllowPKs();
                    this.DoWNReportAction(billIds, this.OperationType2String(this.OperationType), IsSelectEntryId);
                }
                else
                {
                    string[] billIds = this.GetAllAllowPKs().ToArray();
                    this.DoWNReportAction(billIds, this.OperationType2String(this.OperationType), IsSelectEntryId);
                }
        }


        #endregion

        #region excel单据转换打印
        private void ExecuteExcelPrintOperation()
        {
            // The default value stays only if OperationType holds a value outside the four cases.
            ExcelPrintAction printAction = default(ExcelPrintAction);
            switch(OperationType)
            {
                case PrintOperationType.PrintMerge:
                    printAction = ExcelPrintAction.PrintMerge;
                    break;
                case PrintOperationType.PreviewMerge:
                    printAction = ExcelPrintAction.PreviewMerge;
                    break;
                case PrintOperationType.Print:
                    printAction = ExcelPrintAction.Print;
                    break;
                case PrintOperationType.Preview:
                    printAction = ExcelPrintAction.Preview;
                    break;
            }
            string[] billIds = null;
            if (IsSelectPk)
            {
                billIds = this.GetSelectedAllowPKs();
            }
            else
            {
                billIds = this.GetAllAllowPKs().ToArray();
            }
            // Both the selected-row and all-row sources end here, and both get the plain no-data
            // message, not the permission-worded one.
            if (billIds.Length <= 0)
            {
                bool isPre = (OperationType == PrintOperationType.Preview || OperationType == PrintOperationType.PreviewMerge);
                string message = isPre ? ResManager.LoadKDString("没有可以预览的数据。", "002012030003448", SubSystemType.BOS) : ResManager.LoadKDString("没有可以打印的数据。", "002012030003433", SubSystemType.BOS);
                this.View.ShowErrMessage(message);
                return;
            }

            DoExcelPrintAction(printAction, billIds);
        }
        #endregion

        /// <summary>
        /// 操作类型转换为易懂字符串
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private string OperationType2String(PrintOperationType type)
        {
            // Any value outside the four cases yields string.Empty.
            PrintOperationType tp = type;
            switch (tp)
            {
                case PrintOperationType.Preview:
                    return PrintType_Preview;
                case PrintOperationType.Print:
                    return PrintType_Print;
                case PrintOperationType.PreviewMerge:
                    return PrintType_PrintMergePreview;
                case PrintOperationType.PrintMerge:
                    return PrintType_PrintMerge;
                default:
                    break;
            }
            return string.Empty;
        }
    }
}
