/*
 * Exports the data behind a bill list, a system report or a SQL-backed report to Excel files in a
 * server temp folder, then hands them to the client for download. ExecuteOperation runs the
 * flow-control and data-loaded checks, fixes the file name and paths through InitVariable, and
 * then picks a path by view type and file format. XLS exports go through builders that fill a
 * DataTable and write it with ExcelOperation; XLSX exports go through DoExport with a page fetcher
 * and a summary fetcher. Large XLS exports are split into numbered part files or several sheets,
 * but only after the user confirms. Progress is published in the "ProcessRateValue" session entry,
 * and for XLSX a view-close handler sets isExportBreak.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Newtonsoft.Json.Linq;

using Kingdee.BOS.Authentication;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Business.Bill.Utils;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Import;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Metadata.Util;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.CrossReport;
using Kingdee.BOS.Core.Report.EasyReport;
using Kingdee.BOS.Core.Report.PivotReport;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.FileServer.Core.Object;
using Kingdee.BOS.FileServer.ProxyService;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.Excel;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.Excel;
using Kingdee.BOS.Business.Bill;
namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 引出数据
    /// </summary>
    public class Export : AbstractExport
    {
        private const long EXCELMAXSIZE = 1000000L;
        /// <summary>
        /// Extra parameters for the list export; ExportListV1 passes them to GetExportData.
        /// </summary>
        private Dictionary<string, object> exportPara;
        /// <summary>
        /// Server-relative download path of the export file, with the file name URL-encoded; set by
        /// InitVariable and handed out by InitializePath.
        /// </summary>
        private string _outServicePath = "";
        /// <summary>
        /// Physical path of the export file including its .xls or .xlsx extension; set by
        /// InitVariable.
        /// </summary>
        private string _filePath = "";
        /// <summary>
        /// Form name plus timestamp with no extension; DatatableToExcel uses it as the DataTable
        /// name.
        /// </summary>
        private string _fileName = "";

        /// <summary>
        /// 附加参数：列表的引出
        /// </summary>
        protected Dictionary<string, object> ExportPara
        {
            get
            {
                // Creates an empty dictionary on first read, or after null was assigned, so the
                // getter never returns null.
                return this.exportPara ?? (this.exportPara = new Dictionary<string, object>());
            }
            set
            {
                this.exportPara = value;
            }
        }

        /// <summary>
        /// 获取新的操作实例。
        /// </summary>
        /// <returns>新的操作实例。</returns>
        public override IFormOperation GetNewInstance()
        {
            // A fresh instance starts with empty path fields and no export parameters;
            // InitVariable fills the paths on each run.
            return new Export();
        }

        /// <summary>
        /// Chooses the list export path by format; a format other than XLS or XLSX exports nothing
        /// here.
        /// </summary>
        private void ExportList()
        {
            // XLS, and any ListSelectedExport instance whatever its format, take the DataTable
            // path of ExportListV1.
            if (ExportFileType == SaveFileType.XLS || this is ListSelectedExport)
            {
                // The return keeps a ListSelectedExport with XLSX format from also starting
                // ExportListV2.
                AsynExport(new Action(ExportListV1));
                return;
            }
            if (ExportFileType == SaveFileType.XLSX)
            {
                ((IDynamicFormViewService)View).SetViewCloseHandler(delegate { isExportBreak = true; });
                AsynExport(new Action(ExportListV2));
            }
        }


        /// <summary>
        /// 抛出一个错误异常：供扩展重写实现服务操作错误
        /// </summary>
        protected override IOperationResult ExecuteOperation()
        {
            #region 检查操作权限
            // When the flow-control check returns true, the operation returns null and exports
            // nothing.
            if (CheckIsFlowControlled())
                return null;

            base.ExecuteOperation();
            #endregion
            // Clears any break flag left by a view-close handler from an earlier run before a new
            // export starts.
            isExportBreak = false;
            // Must run before any export branch: it resets progress to 0 and fixes the file name
            // and paths that InitializePath later returns.
            InitVariable();
            IOperationResult operationResult = null;
            // List and both report view types need their data loaded; otherwise the method returns
            // the null result and nothing is exported.
            if (this.View is IListView || this.View is ISysReportView || this.View is ISQLReportView)
            {
                if (!CommonUtils.IsDataLoaded(this.View))
                {
                    return operationResult;
                }
            }
            if (this.View is ICrossReportView)
            {
                // Cross reports are exported by invoking the grid control's "Export" method
                // instead of this class's builders.
                View.GetControl(KeyConst.GRID_KEY).InvokeControlMethod(nameof(Export), new object[] { });
            }
            else if (this.View is IListView)
            {
                // Lists with visible image columns and more than 1000 rows first ask the user;
                // only a Yes answer calls ExportList.
                if (IsTooManyPicture())
                {
                    string string_0 = string.Format(ResManager.LoadKDString("引出数据包含图片内容且超过1000行，会导致占用服务器资源过大，或引出失败，是否继续？{0}建议：{0}1、减少引出行数；{0}2、引出格式设置为excel2007-2010进行引出；", "002012030032812", SubSystemType.BOS, new object[0]), Environment.NewLine);
                    View.ShowMessage(string_0, MessageBoxOptions.YesNo, delegate (MessageBoxResult msgResult)
                    {
                        if (msgResult == MessageBoxResult.Yes)
                        {
                            ExportList();
                        }
                    }, "", MessageBoxType.Error);
                }
                else
                {
                    ExportList();
                }
            }
            else if (this.View is ISysReportView)
            {
                // Pivot reports are exported on the client: an "export" action carrying the page
                // id is added to the view.
                EasyReportType easyReportType = ((ISysReportView)this.View).EasyReportType;
                if (easyReportType == EasyReportType.PivotReport)
                {
                    JSONObject jsonObject = new JSONObject();
                    jsonObject.Put("pageID", this.View.PageId);
                    jsonObject.Put("action", "export");
                    this.View.AddAction("export", jsonObject);
                }
                else
                {
                    // XLS goes through ExportReportTask, which may ask before splitting into
                    // several files; XLSX pages rows through ExportReportV2.
                    if (ExportFileType == SaveFileType.XLS)
                    {
                        ExportReportTask(new Action(ExportReportV1));
                    }
                    else if (ExportFileType == SaveFileType.XLSX)
                    {
                        ((IDynamicFormViewService)View).SetViewCloseHandler(delegate { isExportBreak = true; });
                        AsynExport(new Action(ExportReportV2));
                    }
                }
            }
            else if (this.View is ISQLReportView)
            {
                object obj;
                // 设置标识，用于权限过滤
                if (!this.View.Session.TryGetValue(this.View.PageId + "ExportSQLReport", out obj))
                {
                    // Marks this page as exporting a SQL report, for permission filtering; the key
                    // is page id plus "ExportSQLReport", and the entry is added only when absent.
                    this.View.Session.Add(this.View.PageId + "ExportSQLReport", true);
                }

                // Same format split as for system reports, using the SQL report builders.
                if (ExportFileType == SaveFileType.XLS)
                {
                    ExportReportTask(new Action(ExportSQLReportV1));
                }
                else if (ExportFileType == SaveFileType.XLSX)
                {
                    ((IDynamicFormViewService)View).SetViewCloseHandler(delegate { isExportBreak = true; });
                    AsynExport(new Action(ExportSQLReportV2));
                }
                // 执行完设置标识，用于权限过滤
                if (this.View.Session.TryGetValue(this.View.PageId + "ExportSQLReport", out obj))
                {
                    // The flag is removed once the export call returns, so it does not stay on the
                    // page for later operations.
                    this.View.Session.Remove(this.View.PageId + "ExportSQLReport");
                }
            }
            // operationResult is only ever assigned null, so every path returns null.
            return operationResult;
        }

        private void ExportReportV2()
        {
            // XLSX export of a system report; a row count of zero shows an error message and
            // writes no file.
            int rowCount = ((ISysReportModel)this.View.Model).GetRowCount();
            if (rowCount == 0)
            {
                View.ShowMessage(ResManager.LoadKDString("没有可以引出的数据。", "002012030006067", SubSystemType.BOS, new object[0]), MessageBoxType.Error);
                return;
            }

            // Visible report columns; their order sets the column order, widths and title lookup
            // in the sheet.
            List<ListHeader> listHeaders = ((ISysReportViewService)View).GetListField();
            ExcelHeader2 excelHeader = new ExcelHeader2(listHeaders.Count);
            // 不显示报表抬头，只导出简单列网格内容
            bool onlyDSPGrid = false;
            // Title rows are dropped only when ParameterData declares FOnlyDSPGrid and it is true;
            // the value is cast straight to bool.
            if (this.View.Model.ParameterData != null && this.View.Model.ParameterData.DynamicObjectType.Properties.ContainsKey("FOnlyDSPGrid"))
            {
                onlyDSPGrid = (bool)this.View.Model.ParameterData["FOnlyDSPGrid"];
            }
            if (!onlyDSPGrid)
            {
                // Title rows are added to the header before the column caption row, so they appear
                // above it in the sheet.
                List<IExcelRow2> list = GetReportTitles();
                if (list != null && list.Count > 0)
                {
                    excelHeader.Rows.AddRange(list);
                }
            }

            //导出列表头
            ExcelRow2 excelRow = new ExcelRow2(listHeaders.Count);
            for (int i = 0; i < listHeaders.Count; i++)
            {
                ListHeader listHeader = listHeaders[i];
                excelHeader.SetColumnWidth(i, listHeader.Width);
                string caption = listHeader.Caption.ToString();
                // A caption with "&" after its first character becomes a bracketed form, e.g.
                // "Qty&Unit" gives "(Qty)Unit"; a leading "&" is left as it is.
                if (caption.IndexOf("&") > 0)
                {
                    caption = "(" + caption.Replace("&", ")");
                }
                excelRow[i] = caption;
            }

            // Model plug-ins may rename column titles through BeforeExportTitle before the caption
            // row is finished.
            var bpp = this.View.GetService<DynamicFormModelPlugInProxy>();
            List<ExportExcelTitle> exportExcelTitleList = new List<ExportExcelTitle>();
            for (int i = 0; i < listHeaders.Count; i++)
            {
                ListHeader listHeader = listHeaders[i];
                var eTitle = new ExportExcelTitle(listHeader.Key, excelRow[i].ToString());
                exportExcelTitleList.Add(eTitle);
            }
            var eArgs = new BeforeExportTitleArg(exportExcelTitleList);
            if (bpp != null)
            {
                bpp.FireBeforeExportTitle(eArgs);
            }
            if (eArgs.ExportExcelTitleList != null)
            {
                for (int i = 0; i < listHeaders.Count; i++)
                {
                    var fieldKey = listHeaders[i].Key;
                    // Titles are matched to columns by key, ignoring case, and the first match
                    // wins; columns with no match keep their caption.
                    var et = eArgs.ExportExcelTitleList.FirstOrDefault(s => s.Key.EqualsIgnoreCase(fieldKey));
                    if (et != null)
                    {
                        excelRow[i] = et.Title;
                    }
                }
            }

            // The caption row is the last header row; the DoExport call below pages rows through
            // the view service and appends its summary rows.
            excelHeader.Rows.Add(excelRow);
            // 行导出，支持合计
            DoExport(excelHeader, rowCount, (startIndex, limit, isUseLocalCache) => ((ISysReportViewService)View).GetRows(startIndex, limit),
                () => ((ISysReportViewService)View).GetSummaryRows());
            // Logs the report row count once the export has run.
            LogMessage(rowCount, "", true, true);
        }

        /// <summary>
        /// Lays the visible report titles out three per row as "caption:value" cells; returns null
        /// when the model has no titles.
        /// </summary>
        private List<IExcelRow2> GetReportTitles()
        {
            List<IExcelRow2> excelRows = new List<IExcelRow2>();
            ExcelRow2 excelRow = null;

            ReportTitles reportTitles = ((ISysReportModel)View.Model).GetReportTitles();
            if (reportTitles == null)
            {
                return null;
            }
            // num counts only the titles that get a cell, so placement skips hidden titles and the
            // org isolation title.
            int num = 0;
            SysReportForm sysReportForm = View.BillBusinessInfo.GetForm() as SysReportForm;
            // Key of the org isolation title on a SysReportForm; null for other forms, in which
            // case no title is excluded.
            string text = ((sysReportForm != null) ? sysReportForm.OrgIsolationKey : null);
            for (int i = 0; i < reportTitles.Count; i++)
            {
                ReportTitle reportTitle = reportTitles[i];
                // Titles missing from the layout or not visible on the bill are skipped and take
                // no cell.
                if (!View.LayoutInfo.ContainsKey(reportTitle.TitleKey) || !View.LayoutInfo.GetControlAppearance(reportTitle.TitleKey).IsBillVisible())
                {
                    continue;
                }
                // The org isolation title is left out, matched ignoring case.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(text) || !StringUtils.EqualsIgnoreCase(text, reportTitle.TitleKey))
                {
                    // A new three-cell row starts at every multiple of three; e.g. 5 placed titles
                    // give two rows, the second holding two filled cells.
                    if (num % 3 == 0)
                    {
                        excelRow = new ExcelRow2(3);
                        excelRows.Add(excelRow);
                    }
                    if (View.LayoutInfo.ContainsKey(reportTitle.TitleKey))
                    {
                        var control = View.GetControl(reportTitle.TitleKey);
                        if (control != null)
                        {
                            var caption = control.Text;
                            var titleValue = reportTitle.TitleValue;
                            // Blank values become empty, "true" becomes a tick and "false" becomes
                            // empty, compared ignoring case.
                            if (string.IsNullOrWhiteSpace(titleValue))
                                titleValue = string.Empty;
                            else if (titleValue.ToLower().Equals("true"))
                                titleValue = "√";
                            else if (titleValue.ToLower().Equals("false"))
                                titleValue = string.Empty;

                            // Titles whose control has no text export only the value.
                            if (string.IsNullOrEmpty(caption))
                            {
                                excelRow[num % 3] = titleValue;
                            }
                            else
                            {
                                excelRow[num % 3] = caption + ":" + titleValue;
                            }
                        }
                    }
                    // num advances even when the control is not found, leaving an empty cell in
                    // that slot.
                    num++;
                }
            }
            return excelRows;
        }

        private void ExportSQLReportV2()
        {
            // XLSX export of a SQL report; zero rows shows an error message and no file is
            // written.
            int rowCount = ((ISQLReportModel)View.Model).GetRowCount();
            if (rowCount == 0)
            {
                View.ShowMessage(ResManager.LoadKDString("没有可以引出的数据。", "002012030006067", SubSystemType.BOS, new object[0]), MessageBoxType.Error);

                return;
            }

            List<ListHeader> listHeaders = this.GetSQLReportHeaders();
            // A SQL report with no grid fields returns without a message or a file.
            if (listHeaders.Count == 0)
            {
                return;
            }

            ExcelHeader2 excelHeader = new ExcelHeader2(listHeaders.Count);
            // 导出列表头
            ExcelRow2 excelRow = new ExcelRow2(listHeaders.Count);
            // Same caption handling as ExportReportV2, but no plug-in title event is raised here.
            for (int i = 0; i < listHeaders.Count; i++)
            {
                var listHeader = listHeaders[i];
                excelHeader.SetColumnWidth(i, listHeader.Width);
                string caption = listHeader.Caption.ToString();
                if (caption.IndexOf("&") > 0)
                {
                    caption = "(" + caption.Replace("&", ")");
                }
                excelRow[i] = caption;
            }

            // Single header row; the DoExport call below uses the SQL view service for pages and
            // summary rows.
            excelHeader.Rows.Add(excelRow);
            // 行导出，支持合计
            this.DoExport(excelHeader, rowCount, (startIndex, limit, isUseLocalCache) => ((ISQLReportViewService)this.View).GetRows(startIndex, limit), () => ((ISQLReportViewService)this.View).GetSummaryRows());
            // Logs the SQL report row count after the export has run.
            LogMessage(rowCount, "", true, true);
        }

        private void ExportListV2()
        {
            // The finally block removes the export model created below even when counting or
            // writing throws, or when zero rows end the method early.
            try
            {
                // The same empty extra filter goes to both CreateExportModel and the page fetcher,
                // so the count and the rows agree.
                string extraFitlerString = string.Empty;
                ((IListViewService)this.View).CreateExportModel(FormOperation.PermissionItemId, extraFitlerString);

                // The count comes from the export model just created with the operation's
                // permission item.
                int count = ((IListViewService)this.View).GetExportAllRecordsCount();
                if (count == 0)
                {
                    // The message adds a hint about permission within the queried organisation
                    // range, since a zero count can come from permission filtering.
                    this.View.ShowMessage(ResManager.LoadKDString("没有可以引出的数据。", "002012030006067", SubSystemType.BOS, new object[0]) +
                        ResManager.LoadKDString("请确认在查询的组织范围内有引出当前单据的权限。", "002012030028146", SubSystemType.BOS), MessageBoxType.Error);
                    return;
                }

                // Only visible list columns are exported; image fields get no special handling on
                // this path.
                List<ListHeader> headers = ((IListModel)this.View.Model).Header.GetChilds().Where(h => h.Visible).ToList();
                // 显示字段表头
                ExcelHeader2 excelHeader = new ExcelHeader2(headers.Count);
                ExcelRow2 excelRow = new ExcelRow2(headers.Count);
                for (int i = 0; i < headers.Count; i++)
                {
                    var header = headers[i];
                    excelRow[i] = header.Caption.ToString();
                    excelHeader.SetColumnWidth(i, header.Width);
                }
                excelHeader.Rows.Add(excelRow);

                // DoExport chooses page start, size and local-cache use; rows are fetched under
                // the operation's permission item.
                this.DoExport(excelHeader, count,
                (startIndex, limit, isUseLocalCache) => ((IListViewService)View).GetRows(startIndex, limit, this.FormOperation.PermissionItemId, isUseLocalCache, extraFitlerString),
                () => ((IListViewService)View).GetSummaryRows(FormOperation.PermissionItemId));
                // Logs the exported record count.
                LogMessage(count, "", true, true);
            }
            finally
            {
                ((IListViewService)this.View).RemoveExportModel();
            }
        }

        /// <summary>
        /// 判断是否需要异步模式引出，满足以下条件：
        /// 1）引出数据大于1000行；
        /// 2）带有图片信息。
        /// 简单列表引出，这种方式将会将大量二进制流放到内存中转换excelfile中，容易造成内存溢出。
        /// </summary>
        private bool IsTooManyPicture()
        {
            // 显示字段表头
            List<ListHeader> headers = ((IListModel)this.View.Model).Header.GetChilds().Where(h => h.Visible).ToList();
            // Picture columns are found either directly or through a base property field whose
            // source field is an image, file-server image or picture field.
            bool hasPictureField = false;
            foreach (var h in headers)
            {
                Field field = this.View.BillBusinessInfo.GetField(h.Key);
                if (field is ImageField || field is ImageFileServerField || field is PictureField)
                {
                    hasPictureField = true;
                    break;
                }
                if (field is BasePropertyField)
                {
                    var basePropField = (field as BasePropertyField).SourceField;
                    if (basePropField is ImageField || basePropField is ImageFileServerField || basePropField is PictureField)
                    {
                        hasPictureField = true;
                        break;
                    }
                }
            }
            // Without picture columns the method returns false before any export model is created.
            if (!hasPictureField)
                return false;

            ((IListViewService)this.View).CreateExportModel(FormOperation.PermissionItemId, string.Empty);
            // Creates the export model only to count records; exactly 1000 rows does not prompt,
            // 1001 does.
            int count = ((IListViewService)this.View).GetExportAllRecordsCount();
            // 超过1000行才提示
            if (count > 1000)
                return true;

            return false;
        }

        private void ExportReportV1()
        {
            // XLS export of a system report, split into part files when rows exceed the per-file
            // limit.
            List<ListHeader> dataColumns = ((ISysReportViewService)View).GetListField();
            List<string> list = dataColumns.Select(p => p.Caption.ToString()).ToList();
            for (int i = 0; i < list.Count; i++)
            {
                string text = list[i];
                // Same "&" bracketing as ExportReportV2, written back into the caption list.
                if (text.IndexOf("&") > 0)
                {
                    text = "(" + text.Replace("&", ")");
                    list[i] = text;
                }
            }
            // Plug-ins may change titles through BeforeExportTitle.
            var bpp = this.View.GetService<DynamicFormModelPlugInProxy>();
            List<ExportExcelTitle> exportExcelTitleList = new List<ExportExcelTitle>();
            for (int i = 0; i < dataColumns.Count; i++)
            {
                ListHeader listHeader = dataColumns[i];
                var eTitle = new ExportExcelTitle(listHeader.Key, list[i]);
                exportExcelTitleList.Add(eTitle);
            }
            var eArgs = new BeforeExportTitleArg(exportExcelTitleList);
            if (bpp != null)
            {
                bpp.FireBeforeExportTitle(eArgs);
            }
            // Column names are read in list order from the event's title list, not matched back by
            // key as in ExportReportV2.
            List<string> columnnames = eArgs.ExportExcelTitleList.Select(s => s.Title).ToList();

            bool onlyDSPGrid = false;
            if (this.View.Model.ParameterData != null && this.View.Model.ParameterData.DynamicObjectType.Properties.ContainsKey("FOnlyDSPGrid"))
            {
                onlyDSPGrid = (bool)this.View.Model.ParameterData["FOnlyDSPGrid"];
            }
            string outServicePath = string.Empty;
            string filePath = string.Empty;
            List<string> excelFiles = new List<string>();
            // Extensions are stripped so DatatableToExcel can append its part suffix and add the
            // extension again.
            InitializePath(out filePath, out outServicePath);
            filePath = filePath.Replace(".xlsx", "").Replace(".xls", "");
            outServicePath = outServicePath.Replace(".xlsx", "").Replace(".xls", "");
            int maxrowcount = GetReportCountPerExportFile();
            int rowCount = ((ISysReportModel)View.Model).GetRowCount();
            // 报表行拆分存放到多个Excel文件中
            if (rowCount > maxrowcount)
            {
                // Ceiling division: e.g. 25,000 rows at 10,000 per file gives 3 chunks, read from
                // rows 0, 10,000 and 20,000.
                int chunkCount = ((rowCount % maxrowcount != 0) ? (rowCount / maxrowcount + 1) : (rowCount / maxrowcount));
                int partIndex = 1;
                // The loop bound is chunkCount * maxrowcount, so the last chunk may ask for more rows
                // than remain. GetExportData is expected to return only the rows that are left.
                for (int i = 0; i < chunkCount * maxrowcount; i += maxrowcount)
                {
                    DataTable exportData = ((ISysReportViewService)this.View).GetExportData(i, maxrowcount);
                    // partIndex starts at 1, so every chunk file gets a "_part" suffix; part
                    // numbers run 1, 2, 3.
                    excelFiles.Add(DatatableToExcel(outServicePath, filePath, partIndex++, exportData, onlyDSPGrid, columnnames, dataColumns));
                    // Integer math: with 3 chunks 100/3 is 33, so progress reads 33, 66 and 99;
                    // with more than 100 chunks the quotient is 0.
                    int progressRate = 100 / chunkCount * (partIndex - 1);
                    if (progressRate < 100)
                    {
                        this.View.Session["ProcessRateValue"] =  progressRate;
                    }
                }
                // All part files are downloaded together, and only then is progress set to 100.
                DownLoadFiles(excelFiles);
                this.View.Session["ProcessRateValue"] =  100;
            }
            else
            {
                // Small exports read every row at once and write a single file with index 0.
                DataTable exportData = ((ISysReportViewService)this.View).GetExportData(0, rowCount);
                this.View.Session["ProcessRateValue"] =  40;
                string path = DatatableToExcel(outServicePath, filePath, 0, exportData, onlyDSPGrid, columnnames, dataColumns);
                this.View.Session["ProcessRateValue"] = 80;
                DownLoadFile(path);
                this.View.Session["ProcessRateValue"] = 100;
            }
            LogMessage(rowCount, "", true, true);
        }

        /// <summary>
        /// Writes one DataTable to an Excel file and returns the matching server path for download.
        /// </summary>
        private string DatatableToExcel(string OutServicePath, string filePath, int t, DataTable dt, bool onlyDSPGrid, List<string> columnsNames, List<ListHeader> listField)
        {
            string tOrPart = (t == 0) ? "" : "_part";
            // Format order is path, suffix, index: t = 0 gives "name0.xls" and t = 2 gives
            // "name_part2.xls"; XLSX uses the same pattern with ".xlsx".
            string fileNameFinal = string.Format("{0}{2}{1}.xls", filePath, t, tOrPart);
            string serverPathName = string.Format("{0}{2}{1}.xls", OutServicePath, t, tOrPart);
            if (this.ExportFileType == SaveFileType.XLSX)
            {
                fileNameFinal = string.Format("{0}{2}{1}.xlsx", filePath, t, tOrPart);
                serverPathName = string.Format("{0}{2}{1}.xlsx", OutServicePath, t, tOrPart);
            }
            using (ExcelOperation excelOperation = new ExcelOperation(View))
            {
                // headRowCount stays 0 when titles are skipped, so column names start at the top.
                int headRowCount = 0;
                string errMessage = "";
                if (!onlyDSPGrid) // 报表抬头，只导出简单列树形列表，其他则全导出
                    ExportReportTitles(excelOperation, out headRowCount, ref errMessage);
                // ExportReportTitles writes nothing into errMessage, so the Info log line only
                // appears if a caller sets it.
                if (errMessage.Length > 0)
                {
                    Logger.Info("ExportReport", errMessage);
                }

                // Blank cells are replaced with a space before the data is written.
                dt = Format(dt);
                dt.TableName = this._fileName;
                excelOperation.ExportToFile(listField, dt);
                // headRowCount tells FillColumnName how many title rows come before the column
                // names.
                excelOperation.FillColumnName(columnsNames, headRowCount);
                excelOperation.EndExport(fileNameFinal, this.ExportFileType);
            }
            return serverPathName;
        }

        /// <summary>
        /// Replaces every cell that ObjectUtils treats as null, empty or whitespace with a single
        /// space, in place; a null table or one with no columns is returned unchanged.
        /// </summary>
        private DataTable Format(DataTable dt)
        {
            string str = " ";
            if (dt != null && dt.Columns.Count > 0)
            {
                foreach (DataColumn column in dt.Columns)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        object val = row[column];
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(val))
                        {
                            row[column] = str;
                        }
                    }
                }
            }
            return dt;
        }

        protected void ExportReportTitles(ExcelOperation helper, out int headRowCount, ref string errMessage)
        {
            // Reads the titles from the system report model and delegates to the overload below.
            ReportTitles reportTitles = ((ISysReportModel)(this.View.Model)).GetReportTitles();
            ExportReportTitles(helper, out headRowCount, ref errMessage, reportTitles);
        }

        protected void ExportReportTitles(ExcelOperation helper, out int headRowCount, ref string errMessage, ReportTitles reportTitles)
        {
            // headRowCount is 0 when titles are null or empty, and then no title table is written.
            headRowCount = 0;
            if (reportTitles == null)
                return;
            int titleCount = reportTitles.Count;
            if (titleCount == 0)
                return;

            // 报表抬头3列

            DataTable dataTable = new DataTable();
            // The title table has three untyped columns, matching the three-per-row layout of
            // GetReportTitles.
            DataColumn column1 = new DataColumn();
            DataColumn column2 = new DataColumn();
            DataColumn column3 = new DataColumn();
            dataTable.Columns.Add(column1);
            dataTable.Columns.Add(column2);
            dataTable.Columns.Add(column3);
            // The same skipping rules as GetReportTitles decide which titles take a slot.
            int num = 0;
            SysReportForm sysReportForm = View.BillBusinessInfo.GetForm() as SysReportForm;
            string text = ((sysReportForm != null) ? sysReportForm.OrgIsolationKey : null);
            for (int i = 0; i < titleCount; i++)
            {
                ReportTitle reportTitle = reportTitles[i];
                if (!View.LayoutInfo.ContainsKey(reportTitle.TitleKey) || !View.LayoutInfo.GetControlAppearance(reportTitle.TitleKey).IsBillVisible())
                {
                    continue;
                }
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(text) || !StringUtils.EqualsIgnoreCase(text, reportTitle.TitleKey))
                {
                    DataRow dataRow;
                    // Every third placed title opens a new row and adds one to headRowCount; e.g.
                    // 7 placed titles give 3 rows.
                    if (num % 3 == 0)
                    {
                        dataRow = dataTable.NewRow();
                        dataTable.Rows.Add(dataRow);
                        headRowCount += 1;
                    }
                    // When no control is found the slot stays empty, but num still advances.
                    var control = View.GetControl(reportTitle.TitleKey);
                    if (control != null)
                    {
                        var caption = control.Text;
                        var titleValue = reportTitle.TitleValue;
                        if (string.IsNullOrWhiteSpace(titleValue))
                            titleValue = string.Empty;
                        else if (titleValue.ToLower().Equals("true"))
                            titleValue = "√";
                        else if (titleValue.ToLower().Equals("false"))
                            titleValue = string.Empty;

                        if (string.IsNullOrEmpty(caption))
                        {
                            // Cells are always written to the most recently added row, at column
                            // num modulo 3.
                            dataTable.Rows[dataTable.Rows.Count - 1][num % 3] = titleValue;
                        }
                        else
                        {
                            dataTable.Rows[dataTable.Rows.Count - 1][num % 3] = caption + ":" + titleValue;
                        }
                    }
                    num++;
                }
            }
            // Writes the title table into the workbook before the report data.
            helper.ExportToFile(dataTable);
        }

        private void ExportPivotReport()
        {
        }

        /// <summary>
        /// Starts an XLS report export, asking first when it will be split into several files.
        /// </summary>
        private void ExportReportTask(Action ExportFunction)
        {
            // The row count comes from whichever report model the view has; a view of neither type
            // keeps 0.
            int num = 0;
            if (this.View is ISysReportView)
            {
                num = ((ISysReportModel)(this.View.Model)).GetRowCount();
            }
            if (this.View is ISQLReportView)
            {
                num = ((ISQLReportModel)(this.View.Model)).GetRowCount();
            }
            // Zero rows returns with no message and no export.
            if (num == 0)
            {
                return;
            }
            int reportCountPerExportFile = GetReportCountPerExportFile();
            if (num > reportCountPerExportFile)
            {
                // File count by ceiling division, shown in the prompt; e.g. 25,000 rows at 10,000
                // per file gives 3 files.
                int arg = ((num % reportCountPerExportFile != 0) ? (num / reportCountPerExportFile + 1) : (num / reportCountPerExportFile));
                View.ShowMessage(ResManager.LoadKDString("可能会因为生成文件太大，不能成功引出文件。", "002012000002386", SubSystemType.BOS, new object[0]), MessageBoxOptions.YesNo, delegate (MessageBoxResult result)
                {
                    if (result == MessageBoxResult.Yes)
                    {
                        // Only a Yes answer starts the export.
                        AsynExport(ExportFunction);
                    }
                }, string.Format(ResManager.LoadKDString("当前引出数据量较大，将会按照{0}条数据一个文件，引出到{1}个文件中。是否继续？", "002024030030865", SubSystemType.BOS, new object[0]), reportCountPerExportFile, arg), MessageBoxType.Error);
            }
            else
            {
                // At or under the per-file limit, the export starts without asking.
                AsynExport(ExportFunction);
            }
        }

        /// <summary>
        /// 导出数据，使用excelhelper，采用导出的方式获取新的服务器信息
        /// </summary>
        private void ExportSQLReportV1()
        {
            // Headers come from the report's grid fields; with none the method returns before any
            // file is written.
            List<ListHeader> dataColumns = this.GetSQLReportHeaders();
            int rowCount = ((ISQLReportModel)(this.View.Model)).GetRowCount();
            if (dataColumns.Count == 0)
            {
                return;
            }

            // Unlike system reports, "&" is simply removed from SQL report captions.
            List<string> list = dataColumns.Select(p => p.Caption.ToString().Replace("&", "")).ToList();

            string outServicePath = string.Empty;
            string filePath = string.Empty;
            List<string> sqlExcelFiles = new List<string>();
            this.InitializePath(out filePath, out outServicePath);
            filePath = filePath.Replace(".xlsx", "").Replace(".xls", "");
            outServicePath = outServicePath.Replace(".xlsx", "").Replace(".xls", "");
            // Splitting and progress follow ExportReportV1: ceiling chunk count, 1-based part
            // files and integer progress steps.
            int maxrowcount = this.GetReportCountPerExportFile();

            if (rowCount > maxrowcount)
            {
                int sqlChunkCount = ((rowCount % maxrowcount != 0) ? (rowCount / maxrowcount + 1) : (rowCount / maxrowcount));
                int sqlPartIndex = 1;
                for (int i = 0; i < sqlChunkCount * maxrowcount; i += maxrowcount)
                {
                    DataTable exportData = ((ISQLReportViewService)this.View).GetExportData(i, maxrowcount);
                    sqlExcelFiles.Add(this.SQLDataToExcel(outServicePath, filePath, sqlPartIndex++, exportData, list, dataColumns));
                    // E.g. 4 chunks give progress 25, 50 and 75; the fourth step, 100, is skipped
                    // and set after the download.
                    int sqlProgressRate = 100 / sqlChunkCount * (sqlPartIndex - 1);
                    if (sqlProgressRate < 100)
                    {
                        this.View.Session["ProcessRateValue"] = sqlProgressRate;
                    }
                }
                this.DownLoadFiles(sqlExcelFiles);
                this.View.Session["ProcessRateValue"] = 100;
            }
            else
            {
                // A single file with index 0 holds all rows.
                DataTable exportData = ((ISQLReportViewService)this.View).GetExportData(0, rowCount);
                this.View.Session["ProcessRateValue"] = 40;
                string path = this.SQLDataToExcel(outServicePath, filePath, 0, exportData, list, dataColumns);
                this.View.Session["ProcessRateValue"] = 80;
                this.DownLoadFile(path);
                this.View.Session["ProcessRateValue"] = 100;
            }
            LogMessage(rowCount, "", true, true);
        }

        /// <summary>
        /// Same file naming as DatatableToExcel; SQL reports get no title rows, so column names go
        /// at row 0.
        /// </summary>
        private string SQLDataToExcel(string OutServicePath, string filePath, int t, DataTable dt, List<string> columnsNames, List<ListHeader> listField)
        {
            string tOrPart = (t == 0) ? "" : "_part";
            string fileNameFinal = string.Format("{0}{2}{1}.xls", filePath, t, tOrPart);
            string serverPathName = string.Format("{0}{2}{1}.xls", OutServicePath, t, tOrPart);
            if (this.ExportFileType == SaveFileType.XLSX)
            {
                fileNameFinal = string.Format("{0}{2}{1}.xlsx", filePath, t, tOrPart);
                serverPathName = string.Format("{0}{2}{1}.xlsx", OutServicePath, t, tOrPart);
            }
            using (ExcelOperation excelOperation = new ExcelOperation(this.View))
            {
                // BeginExport is called here before writing; the system report path does not call
                // it.
                excelOperation.BeginExport();
                excelOperation.ExportToFile(listField, dt);
                excelOperation.FillColumnName(columnsNames, 0);
                excelOperation.EndExport(fileNameFinal, this.ExportFileType);
            }
            return serverPathName;
        }

        /// <summary>
        /// Export type of a base property field by its source field; any other field, including a
        /// missing one, is common data.
        /// </summary>
        private ExportDataType GetBasePropPicExpType(string key)
        {
            var bpf = this.View.BillBusinessInfo.GetField(key) as BasePropertyField;
            if (bpf == null)
                return ExportDataType.CommonData;
            var fieldObj = bpf.SourceField;
            // File-server images and pictures are read from the file server, image fields from
            // base64 data in the database.
            if (fieldObj is ImageFileServerField || fieldObj is PictureField)
            {
                return ExportDataType.FileServerImage;
            }
            else if (fieldObj is ImageField)
            {
                return ExportDataType.DatabaseImage;
            }
            return ExportDataType.CommonData;
        }

        /// <summary>
        /// XLS list export: fetches all rows at once, builds a DataTable with image bytes resolved,
        /// then writes one sheet or confirms a split into several sheets.
        /// </summary>
        private void ExportListV1()
        {
            List<ExcelField> fields = new List<ExcelField>();
            // 通过设置ListModel对象，控制导出的列
            ListHeader listHeader = ((IListModel)View.Model).Header;
            // 要导出的字段列表: 序号+字段类型
            List<int> columnIndexs = new List<int>();
            // exportDataTypeList and columnIndexs run in step with the DataTable columns: entry j
            // gives column j's type and its position in the full child list.
            List<ExportDataType> exportDataTypeList = new List<ExportDataType>();
            // 根据ListHead只生成仅有要导出的字段列的Datatable
            DataTable dt = new DataTable();

            if (listHeader != null && listHeader.GetChildCount() > 0)
            {
                for (int i = 0; i < listHeader.GetChilds().Count; i++)
                {
                    ListHeader childHead = listHeader.GetChilds()[i];
                    // 过滤不可见列
                    if (!childHead.Visible)
                    {
                        continue;
                    }

                    fields.Add(new ExcelField()
                    {
                        FieldName = childHead.FieldName,
                        Caption = ((string)(childHead.Caption))
                    });

                    // 使用String列承载真实类型：一、为了方便后续使用“ToString()”方法直接导出。二、不能导出Image类型。
                    Type changeType = typeof(string);
                    ExportDataType exportDataType = ExportDataType.CommonData;
                    // Image columns are typed byte[] so picture data is kept in binary form; all
                    // other columns are strings.
                    if (childHead.FieldAppearance is ImageFieldAppearance || GetBasePropPicExpType(childHead.Key) == ExportDataType.DatabaseImage)
                    {
                        changeType = typeof(byte[]);
                        exportDataType = ExportDataType.DatabaseImage;
                    }
                    else if (childHead.FieldAppearance is ImageFileServerFieldAppearance || childHead.FieldAppearance is PictureFieldAppearance || GetBasePropPicExpType(childHead.Key) == ExportDataType.FileServerImage)
                    {
                        changeType = typeof(byte[]);
                        exportDataType = ExportDataType.FileServerImage;
                    }
                    // A repeated field name gets its child index appended, e.g. a second "FName"
                    // at index 5 becomes "FName5".
                    if (!dt.Columns.Contains(childHead.FieldName))
                    {
                        dt.Columns.Add(childHead.FieldName, changeType);
                    }
                    else
                    {
                        dt.Columns.Add(childHead.FieldName + i, changeType);
                    }
                    exportDataTypeList.Add(exportDataType);
                    // Stores the index among all child headers, hidden ones included, since the
                    // JSON rows are read by that position.
                    columnIndexs.Add(i);
                }
            }

            var excelHelper = new ExcelOperation(this.View);
            try
            {
                // A very large limit so one call returns every row.
                int rowCountCnst = 1000000000;
                IListViewService listView = (IListViewService)View;
                JSONObject jsonObject = listView.GetExportData(0, rowCountCnst, this.FormOperation.PermissionItemId, this.ExportPara);

                // A result without "rows" is treated as a missing export permission.
                if (!jsonObject.ContainsKey("rows"))
                {
                    this.View.ShowMessage(string.Format(ResManager.LoadKDString("您没有“{0}”的“引出”权限！", "002012030006064", SubSystemType.BOS), this.View.BillBusinessInfo.GetForm().Name), MessageBoxType.Error);
                    return;
                }

                JSONArray rows = (JSONArray)jsonObject["rows"];
                // An empty result adds a permission hint that depends on whether the context is
                // standard edition.
                if (rows.Count == 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("没有可以引出的数据。", "002012030006067", SubSystemType.BOS, new object[0]) +
                        (this.View.Context.IsStandardEdition() ? ResManager.LoadKDString("请确认是否拥有引出当前单据的权限。", "002012030032912", SubSystemType.BOS) : ResManager.LoadKDString("请确认在查询的组织范围内有引出当前单据的权限。", "002012030028146", SubSystemType.BOS)),
                        MessageBoxType.Error);
                    return;
                }

                // Fills dt from the JSON rows, decoding or downloading image data per cell.
                GetTable(ref dt, columnIndexs, rows, exportDataTypeList);

                // Above this many rows the table is split into several sheets.
                int maxrowcount = this.GetBillCountPerExportFile();// 一个报表可以拆分成多个EXCEL文件
                string outServicePath = string.Empty;
                string filePath = string.Empty;
                this.InitializePath(out filePath, out outServicePath);

                List<string> columnnames = fields.Select(p => p.Caption).ToList();
                // The split path asks first; the single-sheet path below writes straight away.
                if (dt.Rows.Count > maxrowcount)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("可能会因为生成文件太大，不能成功引出文件。", "002012000002386", SubSystemType.BOS, new object[0]),
                        MessageBoxOptions.YesNo, delegate (MessageBoxResult result)
                        {
                            if (result == MessageBoxResult.Yes)
                            {
                                // The callback uses its own helper rather than excelHelper, which
                                // the finally block disposes.
                                using (var helper = new ExcelOperation(this.View))
                                {
                                    helper.BeginExport();
                                    // Each part table carries its own header row, so
                                    // FillColumnName is not called on this path.
                                    using (var ds = this.ReBuildExportListData(dt, columnnames, maxrowcount, null))
                                    {
                                        // The source table is disposed once copied into the data
                                        // set.
                                        dt.Dispose();
                                        dt = null;
                                        helper.DateSetToExcel(ds, false);
                                        helper.EndExport(filePath, this.ExportFileType);
                                    }
                                    helper.DownLoadFile(outServicePath);
                                }
                            }
                        }, ResManager.LoadKDString("当前引出数据量较大，将会拆分数据到多个工作簿中。是否继续？", "002012000002387", SubSystemType.BOS, new object[0]), MessageBoxType.Error);
                }
                else
                {
                    // Column names go in row 0, followed by the data, into one sheet.
                    excelHelper.BeginExport();
                    excelHelper.FillColumnName(columnnames, 0);
                    excelHelper.ExportToFile(dt);
                    excelHelper.EndExport(filePath, this.ExportFileType);
                    excelHelper.DownLoadFile(outServicePath);
                    LogMessage(dt.Rows.Count, "", true, true);
                }
            }
            finally
            {
                excelHelper?.Dispose();
            }
        }

        /// <summary>
        /// Splits dt into tables of at most maxrowcount data rows, each starting with a header row,
        /// named "&lt;form name&gt;_Part&lt;n&gt;".
        /// </summary>
        private DataSet ReBuildExportListData(DataTable dt, List<string> columnnames, int maxrowcount, List<ListHeader> listHeaders)
        {
            DataSet ds = new DataSet();
            DataTable dataTable;
            // With listHeaders, only their fields that exist in dt are copied; with null, dt's
            // full schema is cloned.
            if (listHeaders != null)
            {
                dataTable = new DataTable();
                for (int i = 0; i < listHeaders.Count; i++)
                {
                    var fieldName = listHeaders[i].FieldName;
                    if (dt.Columns.Contains(fieldName))
                    {
                        var col = new DataColumn(fieldName, dt.Columns[fieldName].DataType);
                        dataTable.Columns.Add(col);
                    }
                }
            }
            else
                dataTable = dt.Clone();

            int tableIndex = 1;
            string formName = this.View.BillBusinessInfo.GetForm().Name;
            // Parts are numbered from 1.
            dataTable.TableName = string.Format("{0}_Part{1}", formName, tableIndex);

            int rowIndex = 0;
            foreach (DataRow row in dt.Rows)
            {
                // Each table's first row holds the column names, set by position; columnnames must
                // not exceed the table's columns.
                if (rowIndex == 0)
                {
                    var headerRowNew = dataTable.NewRow();
                    for (int i = 0; i < columnnames.Count(); i++)
                    {
                        headerRowNew[i] = columnnames[i];
                    }

                    dataTable.Rows.Add(headerRowNew);
                }


                var newRow = dataTable.NewRow();
                foreach (DataColumn col in dataTable.Columns)
                {
                    // Values are copied by column name, so the part table's column order decides
                    // the output order.
                    newRow[col] = row[col.ColumnName];
                }
                dataTable.Rows.Add(newRow);
                rowIndex++;
                // A full table is stored and replaced by an empty clone: e.g. 25 rows at 10 per
                // part give Part1 and Part2 with 11 rows each and Part3 with 6.
                if (rowIndex == maxrowcount)
                {
                    rowIndex = 0;
                    ds.Tables.Add(dataTable);
                    dataTable = dataTable.Clone();
                    tableIndex++;
                    dataTable.TableName = string.Format("{0}_Part{1}", formName, tableIndex);
                }
            }
            // A trailing clone with no rows, left when the row count divides evenly, is not added.
            if (dataTable.Rows.Count > 0)
            {
                ds.Tables.Add(dataTable);
            }
            return ds;
        }

        /// <summary>
        /// Copies each JSON row into dt; j is the DataTable column and colIndex the position in the
        /// JSON row array.
        /// </summary>
        private void GetTable(ref DataTable dt, List<int> columnIndexs, JSONArray rows, List<ExportDataType> exportTypeList)
        {
            for (int i = 0; i < rows.Count; i++)
            {
                DataRow row = dt.NewRow();
                for (int j = 0; j < columnIndexs.Count; j++)
                {
                    int colIndex = columnIndexs[j];

                    switch (exportTypeList[j])
                    {
                        case ExportDataType.DatabaseImage:
                            // Database images arrive as base64 text and are stored as bytes.
                            row[j] = Convert.FromBase64String(((JSONArray)rows[i])[colIndex].ToString());
                            break;

                        case ExportDataType.FileServerImage:
                            string value = ((JSONArray)rows[i])[colIndex].ToString();
                            // Takes the word characters after "fileId=", ignoring case; e.g.
                            // "...fileId=abc123&x=1" gives "abc123".
                            Regex regex = new Regex(@"(?<=fileId=)[\w]+", RegexOptions.IgnoreCase);
                            var fileId = ObjectUtils.GetString(regex.Match(value));
                            // A missing id or a failed download leaves the cell null.
                            byte[] data = this.GetImageByte(fileId);
                            row[j] = data;
                            break;

                        default:
                            row[j] = ((JSONArray)rows[i])[colIndex];
                            break;
                    }
                }
                dt.Rows.Add(row);
            }
        }

        /// <summary>
        /// Builds a report header from a SQL grid field, using the field name as both key and field
        /// name.
        /// </summary>
        private ReportHeader CreateSQLReportHeader(RptFilterGridField f)
        {
            ReportHeader reportHeader = new ReportHeader();
            reportHeader.Key = f.FieldName;
            reportHeader.FieldName = f.FieldName;
            reportHeader.Caption = f.Field.Name;
            reportHeader.ColType = (SqlStorageType)f.Field.FieldType;
            // VarBinary columns whose element type is 4 are exported as varchar.
            if (reportHeader.ColType.Equals(SqlStorageType.ST_VarBinary) && f.Field.ElementType == 4)
            {
                reportHeader.ColType = SqlStorageType.ST_Varchar;
            }
            // Org fields are hidden when the context is not multi-org.
            if (f.Field is OrgField && !this.View.Model.Context.IsMultiOrg)
            {
                reportHeader.Visible = false;
            }
            return reportHeader;
        }

        /// <summary>
        /// Returns an empty list when the form is not a SysReportForm or its SQL data source has no
        /// fields; callers then return without exporting.
        /// </summary>
        private List<ListHeader> GetSQLReportHeaders()
        {
            List<ListHeader> listHeaders = new List<ListHeader>();
            SysReportForm sysReportForm = this.View.BillBusinessInfo.GetForm() as SysReportForm;
            if (sysReportForm == null || sysReportForm.SQLDataSource == null || sysReportForm.SQLDataSource.FieldList.Count == 0)
            {
                return listHeaders;
            }

            ISQLReportModel sqlReportModel = ((ISQLReportView)this.View).Model;
            // Headers come from the model's grid fields, in their order, not from the data source
            // field list.
            if (sqlReportModel.RptGridFields != null && sqlReportModel.RptGridFields.Count > 0)
            {
                foreach (RptFilterGridField f in sqlReportModel.RptGridFields)
                {
                    ReportHeader header = this.CreateSQLReportHeader(f);
                    listHeaders.Add(header);
                }
            }
            return listHeaders;
        }

        /// <summary>
        /// Downloads file bytes for a file-server id; any exception is swallowed and null returned,
        /// so one bad image does not stop the export.
        /// </summary>
        private byte[] GetImageByte(string fileId)
        {
            if (!string.IsNullOrWhiteSpace(fileId))
            {
                try
                {
                    TFileInfo tfileInfo = new TFileInfo { FileId = fileId, CTX = View.Context };
                    return new UpDownloadService().GetFileData(tfileInfo);
                }
                catch
                {
                    return null;
                }
            }
            else
                return null;
        }

        /// <summary>
        /// Resets progress and fixes the temp directory, file name and both paths for this run.
        /// </summary>
        protected void InitVariable()
        {
            this.View.Session["ProcessRateValue"] = 0;
            var serverDir = "~" + PathUtils.GetServerPath(KeyConst.TEMPFILEPATH);
            // Needs a current HTTP context to map the temp folder to a physical directory.
            OutDiretory = HttpContext.Current.Server.MapPath(serverDir);

            // The name is the form name plus a 16-digit timestamp down to hundredths of a second.
            string fileName = string.Format("{0}_{1}", View.BillBusinessInfo.GetForm().Name, DateTime.Now.ToString("yyyyMMddHHmmssff"));
            fileName = PathUtils.GetValidFileName(fileName);
            // "+" is removed after the name is made valid.
            fileName = fileName.Replace("+", string.Empty);
            _fileName = fileName;
            if (ExportFileType == SaveFileType.XLSX)
            {
                fileName += ".xlsx";
            }
            else
            {
                fileName += ".xls";
            }
            // The server path URL-encodes the file name; the physical path below uses it
            // unencoded.
            _outServicePath = PathUtils.GetServerPath(KeyConst.TEMPFILEPATH, PathUtils.UrlEncode(fileName));
            _filePath = PathUtils.GetPhysicalPath(KeyConst.TEMPFILEPATH, fileName);
        }


        /// <summary>
        /// Ensures the temp directory exists, then returns the paths set by InitVariable, which
        /// must have run first.
        /// </summary>
        protected void InitializePath(out string filePath, out string outServicePath)
        {
            this.InitDirectioy();
            outServicePath = this._outServicePath;
            filePath = this._filePath;
        }

        /// <summary>
        /// Creates the directory mapped by InitVariable when it does not exist yet.
        /// </summary>
        private void InitDirectioy()
        {
            var tPath = OutDiretory;
            if (!Directory.Exists(tPath))
            {
                Directory.CreateDirectory(tPath);
            }
        }
    }
}
