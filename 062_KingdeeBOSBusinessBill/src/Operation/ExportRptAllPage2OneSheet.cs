/*
 * Exports every page of a paged report to Excel by one of two routes. For XLSX output where the
 * model's all-page export has the AllPageTable type, ExportMoveReport builds a header from the
 * all-page titles and column list, and DoExport pulls rows from the all-page table through
 * GetReportData in identity ranges. Otherwise ExportAllReport reads each page and adds its report
 * titles as leading columns with ExportReportTitles. It merges the pages into one DataTable,
 * writes a part file through DataTableToExcel whenever the merged rows pass ExcelSheetMaxCount,
 * and then offers one file or the list of parts for download. The export runs through AsynExport,
 * and progress is kept in the ProcessRateValue session entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.PlugIn;
using Kingdee.BOS.Excel;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.Excel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata.EntityElement;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 将报表中所有页数据导出到一个Sheet页上的操作类
    /// </summary>
    [Description("将报表中所有页数据导出到一个Sheet页上的操作类"), HotUpdate]
    public class ExportRptAllPage2OneSheet : Export
    {
        /// <summary>
        /// Assigned only on the AllPageTable route, before ExportMoveReport runs; GetReportTitles
        /// and GetReportData read its table name, titles and column list, so neither can run before
        /// it is set.
        /// </summary>
        private MoveRptAllPage rptAllPage;

        /// <summary>
        /// 获取在各创建点提供的操作或服务的新实例
        /// </summary>
        /// <returns>新的IFormOperation实例</returns>
        public override IFormOperation GetNewInstance()
        {
            // Each creation point gets a fresh instance, so per-export state such as rptAllPage is
            // not shared between exports.
            return new ExportRptAllPage2OneSheet();
        }

        /// <summary>
        /// 具体执行操作
        /// </summary>
        /// <returns>操作结果</returns>
        protected override IOperationResult ExecuteOperation()
        {
            // When flow control applies, no export is started and null is returned.
            if (CheckIsFlowControlled())
            {
                return null;
            }
            LoadExportUserSetting(this.View.BillBusinessInfo.GetForm().Id);
            this.InitVariable();
            IOperationResult operationResult = null;
            // ExportAllReport is handed to AsynExport; the operation result returned here is
            // always null, and the outcome shows up through messages and the download form
            // instead.
            this.AsynExport(new Action(this.ExportAllReport));
            return operationResult;
        }

        /// <summary>
        /// 全部页报表数据引出到一个Sheet页
        /// </summary>
        private void ExportAllReport()
        {
            // A model with no pages produces no file and no message.
            int listCount = ((IMoveReportModel)this.View.Model).ListCount;
            if (listCount == 0)
            {
                return;
            }
            // The page the user has open is saved, because the loop below moves CurrentPosition
            // through every page and it is put back afterwards.
            int currentPosition = ((IMoveReportModel)this.View.Model).CurrentPosition;
            ((ISysReportModel)this.View.Model).RptParams.CustomParams["MoveRptOperationName"] = MoveRptExportOperation.Invalid;
            List<ListHeader> listField = ((ISysReportViewService)this.View).GetListField();
            List<string> headNames = (from p in listField
                                      select (p.Caption.ToString().IndexOf("&") <= 0) ? p.Caption.ToString() : string.Format("({0}", p.Caption.ToString().Replace("&", ")"))).ToList<string>();
            string filePath = "";
            string OutServicePath = "";
            // Progress starts at 1 and is raised after each page, never written below 1.
            this.View.Session["ProcessRateValue"] = 1;
            List<string> list = new List<string>();
            this.InitializePath(out OutServicePath, out filePath);
            // The extension is stripped here because DataTableToExcel adds "_partN" and the
            // extension that matches ExportFileType.
            OutServicePath = OutServicePath.Replace(".xlsx", "").Replace(".xls", "");
            filePath = filePath.Replace(".xlsx", "").Replace(".xls", "");
            // num is the part counter; DataTableToExcel raises it before naming a file, so parts
            // are numbered from 1.
            int num = 0;
            // isAddColumn records that the title column headers are already in listField, so later
            // pages add their title columns without new headers; startNewColumnCaption records
            // that the current table already holds its caption row.
            bool isAddColumn = false;
            string errMessage = "";
            DataTable dataTable = new DataTable();
            bool isRestTable = false;
            bool startNewColumnCaption = false;
            MoveRptAllPage allPage = ((IMoveReportModel)this.View.Model).ExportMoveRptAllPage();
            this.LogMessage(0L, "", true, false);
            bool flag = false;
            // The streaming route is taken only for XLSX output with an AllPageTable export; flag
            // then skips the part-file and download steps that follow the loop.
            if (ExportFileType == SaveFileType.XLSX && allPage != null && allPage.ExportType == MoveRptExportType.AllPageTable)
            {
                flag = true;
                this.rptAllPage = allPage;
                this.ExportMoveReport();
            }
            else
            {
                // Holds the merged row count, which includes the caption row that
                // ExportReportTitles inserts at the top of a table.
                int mergedRowCount = 0;
                for (int index = 0; index < listCount; index++)
                {
                    if (isRestTable)
                    {
                        dataTable = new DataTable();
                        isRestTable = false;
                        startNewColumnCaption = false;
                    }
                    IReportData exportData = null;
                    DataTable reportData = null;
                    ReportTitles reportTitles = null;
                    // When the model returned per-page temporary tables, each page index is read
                    // from its own table together with its own titles, and an index missing from
                    // ListReport leaves exportData null; otherwise the model is moved to the page
                    // and asked for that page's export data.
                    if (allPage != null && allPage.ListReport != null && allPage.ListReport.Count > 0)
                    {
                        if (allPage.ListReport.ContainsKey(index))
                        {
                            ReportPerPages reportPerPages = allPage.ListReport[index];
                            reportData = DBServiceHelper.ExecuteDataSet(this.View.Context, string.Format("select * from {0}", reportPerPages.TableName)).Tables[0];
                            reportTitles = reportPerPages.ReportTitles;
                            exportData = new ReportData
                            {
                                DataSource = reportData
                            };
                        }
                    }
                    else
                    {
                        ((IMoveReportModel)this.View.Model).CurrentPosition = index;
                        exportData = ((ISysReportModel)this.View.Model).GetExportData(0, -1, index);
                        reportTitles = exportData.ReportTitles;
                    }
                    // The view turns the report data into the DataTable that is merged; a null
                    // result skips the page without updating progress.
                    reportData = ((ISysReportViewService)this.View).GetExportData(exportData);
                    if (reportData != null)
                    {
                        // With the don't-display-empty-pages parameter on, pages without rows are
                        // skipped entirely; otherwise an empty page is still merged, which can add
                        // its columns to the merged table.
                        if (!ParameterUtils.GetNotDspNoDataPage((ISysReportView)this.View) || reportData.Rows.Count != 0)
                        {
                            if (reportData.Rows.Count > 0)
                            {
                                // Title columns and the caption row are added only to pages that
                                // have rows; an error message stops the whole export before this
                                // page is merged or any further part is written.
                                this.ExportReportTitles(reportData, ref errMessage, reportTitles, listField, ref isAddColumn, ref startNewColumnCaption);
                            }
                            if (errMessage.Length > 0)
                            {
                                this.View.ShowErrMessage(errMessage, "", MessageBoxType.Advise);
                                return;
                            }
                            // Merge adds the page's rows and any columns the merged table lacks,
                            // so pages with different title columns still end up in one schema.
                            dataTable.Merge(reportData);
                            this.LogMessage((long)reportData.Rows.Count, reportData.TableName, false, false);
                            mergedRowCount = dataTable.Rows.Count;
                            reportData.Dispose();
                            // Parts are written only once the merged rows pass the limit; with an
                            // exact multiple, say 2000 rows and a limit of 1000, two parts are
                            // written and the last slice is empty.
                            if (mergedRowCount > ExcelSheetMaxCount)
                            {
                                // Walks mergedRowCount / ExcelSheetMaxCount + 1 slices of the merged rows.
                                // With a limit of 1000 and 2500 rows, that gives slices 0–999 and
                                // 1000–1999, each written as a part file, and a remainder of 500.
                                for (int j = 0; j < mergedRowCount / ExcelSheetMaxCount + 1; j++)
                                {
                                    DataRow[] pageData = this.GetPageData(dataTable, j * ExcelSheetMaxCount, ExcelSheetMaxCount);
                                    // Only a slice of exactly ExcelSheetMaxCount rows is written
                                    // as a part; a shorter slice is the remainder, which stays in
                                    // memory to collect later pages.
                                    if (pageData.Length == ExcelSheetMaxCount)
                                    {
                                        string item = this.DataTableToExcel(filePath, OutServicePath, ref num, listField,
                                            pageData.CopyToDataTable<DataRow>());
                                        list.Add(item);
                                    }
                                    else
                                    {
                                        // CopyToDataTable throws on an empty sequence, so an empty
                                        // remainder becomes an empty clone that keeps the columns;
                                        // the remainder has no caption row, and
                                        // startNewColumnCaption stops later pages from adding one.
                                        dataTable = pageData.Length > 0 ? pageData.CopyToDataTable<DataRow>() : dataTable.Clone();
                                        startNewColumnCaption = true;
                                    }
                                }
                            }
                            // Progress is the share of pages done out of listCount, with 0 raised
                            // to 1.
                            int value = this.GetProcessValue(index + 1, listCount);
                            if (value == 0)
                            {
                                value = 1;
                            }
                            this.View.Session["ProcessRateValue"] = value;
                        }
                    }
                }
                ((IMoveReportModel)this.View.Model).CurrentPosition = currentPosition;
            }
            if (!flag)
            {
                // The rows still in dataTable become the last part, even when there are none.
                if (!isRestTable)
                {
                    list.Add(this.DataTableToExcel(filePath, OutServicePath, ref num, listField, dataTable));
                }
                // A single part is downloaded directly, several are shown together on the batch
                // download form, and the closing log call runs in either case.
                if (list.Count == 1)
                {
                    this.DownLoadFile(list[0]);
                }
                else if (list.Count > 1)
                {
                    this.DownLoadFiles(list);
                }
                this.LogMessage(0L, "", false, true);
            }
        }

        /// <summary>
        /// Takes up to limit rows from start on, returning fewer near the end and an empty array
        /// when start is past the last row; with 2500 rows, start 2000 and limit 1000 it returns
        /// 500. The array holds the table's own DataRow objects.
        /// </summary>
        private DataRow[] GetPageData(DataTable dt, int start, int limit)
        {
            List<DataRow> list = new List<DataRow>();
            int num = 0;
            int rowIndex = start;
            while (rowIndex < dt.Rows.Count && limit > num)
            {
                num++;
                DataRow item = dt.Rows[rowIndex];
                list.Add(item);

                ++rowIndex;
            }
            return list.ToArray();
        }

        /// <summary>
        /// 根据表头获取Excel数据
        /// </summary>
        /// <returns></returns>
        private List<IExcelRow2> GetReportTitles()
        {
            // Lays the titles out three to an Excel row as "caption:value" cells; five titles give
            // two rows, the second with two filled cells.
            List<IExcelRow2> list = new List<IExcelRow2>();
            ExcelRow2 excelRow = null;
            ReportTitles allPageReportTitles = this.rptAllPage.AllPageReportTitles;
            // No all-page titles gives null, which ExportMoveReport treats as no title rows; zero
            // titles give an empty list.
            if (allPageReportTitles == null)
            {
                return null;
            }
            int num = 0;
            for (int i = 0; i < allPageReportTitles.Count; i++)
            {
                ReportTitle reportTitle = allPageReportTitles[i];
                if (num % 3 == 0)
                {
                    excelRow = new ExcelRow2(3);
                    list.Add(excelRow);
                }
                excelRow[num % 3] = string.Format("{0}:{1}", reportTitle.TitleCaption, reportTitle.TitleValue);
                num++;
            }
            return list;
        }

        /// <summary>
        /// 引出移动型报表数据
        /// </summary>
        private void ExportMoveReport()
        {
            bool onlyDSPGrid;

            // The all-page table name is required before any query; without it the export stops
            // with an exception.
            if (rptAllPage.AllPageTableName.IsNullOrEmptyOrWhiteSpace())
            {
                throw new KDException("", ResManager.LoadKDString("ExportAllPage导出模式下，必须指定AllPageTableName值", "002012030032881", SubSystemType.BASE));
            }

            // The row count drives DoExport and the log; an empty table shows a no-data message
            // and writes no file.
            string strSql = string.Format("SELECT COUNT(*) FROM {0} ", rptAllPage.AllPageTableName);
            var modelCount = DBServiceHelper.ExecuteScalar<int>(View.Context, strSql, 0);
            if (modelCount == 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("没有可以引出的数据。", "002012030006067", SubSystemType.BASE), MessageBoxType.Advise);
                return;
            }
            // A column list is required because it sets the column widths, the caption row and the
            // fields each data row takes.
            if (rptAllPage.AllPageDynamicHeaderList == null || rptAllPage.AllPageDynamicHeaderList.Count == 0)
            {
                throw new KDException("", ResManager.LoadKDString("ExportAllPage导出模式下,必须指定AllPageDynamicHeaderList属性", "002012000012324", SubSystemType.BASE));
            }

            int columnCount = rptAllPage.AllPageDynamicHeaderList.Count;
            ExcelHeader2 excelHeader = new ExcelHeader2(rptAllPage.AllPageDynamicHeaderList.Count);

            // FOnlyDSPGrid set true in the parameter data leaves the report title rows out, so the
            // sheet starts with the caption row; a missing property counts as false.
            if (View.Model.ParameterData != null && View.Model.ParameterData.DynamicObjectType.Properties.ContainsKey("FOnlyDSPGrid"))
            {
                onlyDSPGrid = (bool)View.Model.ParameterData["FOnlyDSPGrid"];
            }
            else
            {
                onlyDSPGrid = false;
            }
            if (onlyDSPGrid == false)
            {
                var reportTitles = GetReportTitles();
                if (reportTitles != null && reportTitles.Count > 0)
                {
                    excelHeader.Rows.AddRange(reportTitles);
                }
            }
            ExcelRow2 tileRow = new ExcelRow2(columnCount);
            for (int i = 0; i < columnCount; i++)
            {
                ListHeader listHeader = rptAllPage.AllPageDynamicHeaderList[i];
                excelHeader.SetColumnWidth(i, listHeader.Width);
                var headerTitle = listHeader.Caption.ToString();
                // A caption with '&' after its first character gets parentheses around the part
                // before it: "Qty&kg" becomes "(Qty)kg"; a leading '&' is left alone. Page
                // captions in ExportAllReport and ExportReportTitles use the same rewrite.
                if (headerTitle.IndexOf("&") > 0)
                {
                    headerTitle = "(" + headerTitle.Replace("&", ")");
                }
                tileRow[i] = headerTitle;
            }

            // Model plug-ins may change column titles through BeforeExportTitle; each title is
            // keyed by its column key.
            DynamicFormModelPlugInProxy modelPlugInProxy = this.View.GetService<DynamicFormModelPlugInProxy>();
            List<ExportExcelTitle> excelTitleList = new List<ExportExcelTitle>();
            for (int i = 0; i < rptAllPage.AllPageDynamicHeaderList.Count; i++)
            {
                var listHeader = rptAllPage.AllPageDynamicHeaderList[i];
                var excelTitle = new ExportExcelTitle(listHeader.Key, tileRow[i].ToString());
                excelTitleList.Add(excelTitle);
            }
            BeforeExportTitleArg arg = new BeforeExportTitleArg(excelTitleList);

            if (modelPlugInProxy != null)
            {
                modelPlugInProxy.FireBeforeExportTitle(arg);
            }
            // Returned titles are matched to columns by key ignoring case; columns with no match
            // keep the caption built above, and a null list keeps all of them.
            if (arg.ExportExcelTitleList != null)
            {
                for (int i = 0; i < columnCount; i++)
                {
                    var listHeader = rptAllPage.AllPageDynamicHeaderList[i];
                    var excelTitle = arg.ExportExcelTitleList.FirstOrDefault(s => s.Key.EqualsIgnoreCase(listHeader.Key));
                    if (excelTitle != null)
                    {
                        tileRow[i] = excelTitle.Title;
                    }
                }
            }

            // The caption row is added after any title rows, so it is the last header row.
            excelHeader.Rows.Add(tileRow);

            // DoExport gets the total row count and GetReportData as the callback that supplies
            // rows by start and limit.
            Func<int, int, bool, List<IExcelRow2>> handle = GetReportData;

            DoExport(excelHeader, modelCount, handle);
            this.LogMessage(modelCount, "", true, true);
        }

        private List<IExcelRow2> GetReportData(int startRow, int limit, bool isCache)
        {
            // Rows are picked by the report's identity field, counted from 1: startRow 0 with
            // limit 1000 reads identities 1 to 1000, and startRow 1000 reads 1001 to 2000.
            string strSql = string.Format("SELECT * FROM {0} WHERE {1}  BETWEEN {2}  AND {3} ",
                rptAllPage.AllPageTableName, ((ISysReportModel)this.View.Model).ReportProperty.IdentityFieldName, startRow + 1, startRow + limit);
            strSql = DbQueryUtils.OptimizeSelectSQL(this.View.Context, strSql, true);

            List<IExcelRow2> rowDataList = new List<IExcelRow2>();
            DataTable dataTable = DBServiceHelper.ExecuteDataSet(View.Context, strSql).Tables[0];
            ReportData reportData = new ReportData
            {
                DataSource = dataTable,
                ReportProperty = ((ISysReportModel)View.Model).ReportProperty,
                IsAssignReportHeader = true
            };
            // The dynamic header is filled from the all-page column list, so the view's
            // GetExportData sees the same columns as the sheet header.
            if (reportData.DynamicHeader == null)
            {
                reportData.DynamicHeader = new DynamicHeader();
            }
            foreach (ListHeader header in rptAllPage.AllPageDynamicHeaderList)
            {
                reportData.DynamicHeader.DynamicExtHeader.AddChild(header.FieldName, header.Caption, header.ColType, header.Visible);
            }

            DataTable exportDataTable = ((ISysReportViewService)this.View).GetExportData(reportData);
            // Export-data handlers get the table before it becomes Excel rows, and the last
            // argument tells them whether this is the first chunk, which is true when startRow is
            // 0.
            BeforeExportDataNewArgs args = new BeforeExportDataNewArgs(exportDataTable, BOSEnums.ExportOperateType.ExportOperateBillList, startRow == 0);

            FireBeforeExportDataNew(args);

            // A null table from the view gives an empty chunk.
            if (exportDataTable == null)
            {
                return rowDataList;
            }

            for (int i = 0; i < exportDataTable.Rows.Count; i++)
            {
                DataRow row = exportDataTable.Rows[i];
                ExcelRow2 dataRow = new ExcelRow2(rptAllPage.AllPageDynamicHeaderList.Count);
                for (int j = 0; j < rptAllPage.AllPageDynamicHeaderList.Count; j++)
                {
                    ListHeader header = rptAllPage.AllPageDynamicHeaderList[j];
                    // A header field missing from the data leaves that cell empty.
                    if (exportDataTable.Columns.Contains(header.FieldName))
                    {
                        object val = row[header.FieldName];
                        // Numeric columns get a number style on each cell, with as many decimals
                        // as the value's text shows: a scale of 2 gives "#,##0.00" and a scale of
                        // 0 gives "#,##0", so cells in one column can differ.
                        if (header.ColType == SqlStorageType.SqlDecimal || header.ColType == SqlStorageType.SqlInt || header.ColType == SqlStorageType.SqlDecimalN
                            || header.ColType == SqlStorageType.SqlFloat || header.ColType == SqlStorageType.SqlMoney)
                        {
                            CellStyle contentStyle = new CellStyle();
                            contentStyle.CellType = ExcelCellType.Number;
                            int decimalScale = Convert.ToString(val).GetDecimalScale();
                            contentStyle.Format = decimalScale > 0 ? string.Format("#,##0.{0}", new string('0', decimalScale)) : "#,##0";
                            dataRow.SetCellStyle(j, contentStyle);
                        }

                        dataRow[j] = val;
                    }
                }
                rowDataList.Add(dataRow);
            }

            return rowDataList;
        }

        /// <summary>
        /// 批量下载
        /// </summary>
        /// <param name="urls">文件下载地址列表</param>
        private void DownLoadFiles(List<string> urls)
        {
            // Opens the batch download form in a new main tab and passes the part file paths as
            // the urls parameter.
            DynamicFormShowParameter parameter = new DynamicFormShowParameter();
            parameter.FormId = "BOS_FileDownLoad";
            parameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
            parameter.CustomParams.Add("IsExportData", "true");
            parameter.CustomComplexParams.Add("urls", urls);
            this.View.ShowForm(parameter);
        }

        /// <summary>
        /// 把DataTable数据转成excel
        /// </summary>
        /// <param name="OutServicePath">文件路径</param>
        /// <param name="filePath">下载地址</param>
        /// <param name="t">文件序号</param>
        /// <param name="listField">列头</param>
        /// <param name="destDt">目标表数据</param>
        private string DataTableToExcel(string OutServicePath, string filePath, ref int t, List<ListHeader> listField, DataTable destDt)
        {
            // The counter is raised before use, so the first part is _part1, and the extension
            // follows ExportFileType. The second argument plus that suffix is the path EndExport
            // writes to; the first argument plus the same suffix is returned for download.
            ++t;
            string fileName = String.Format("{0}_part{1}.xls", filePath, t);
            string outFileName = String.Format("{0}_part{1}.xls", OutServicePath, t);
            if (ExportFileType == SaveFileType.XLSX)
            {
                fileName = String.Format("{0}_part{1}.xlsx", filePath, t);
                outFileName = String.Format("{0}_part{1}.xlsx", OutServicePath, t);
            }
            using (ExcelOperation excelOperation = new ExcelOperation(this.View))
            {
                excelOperation.BeginExport();
                // Each part gets one sheet, named after the form.
                excelOperation.AddSheet(this.View.BusinessInfo.GetForm().Name.ToString());
                // 导出
                excelOperation.ExportToFile(listField, destDt);
                excelOperation.EndExport(fileName, ExportFileType);
            }

            return outFileName;
        }

        /// <summary>
        /// 导出报表头列
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="errMessage"></param>
        /// <param name="reportTitles"></param>
        /// <param name="ListField"></param>
        private void ExportReportTitles(DataTable dt, ref string errMessage, ReportTitles reportTitles, List<ListHeader> ListField, ref bool isAddColumn, ref bool startNewColumnCaption)
        {
            // Without titles, the page gets neither title columns nor a caption row.
            if (reportTitles == null)
            {
                return;
            }
            // flag records whether headers for the title columns are in ListField and is written
            // back to isAddColumn after the loop.
            bool flag = isAddColumn;
            int count = reportTitles.Count;
            var skip = 0;
            var form = View.BillBusinessInfo.GetForm() as SysReportForm;
            string orgKey = (form != null) ? form.OrgIsolationKey : null;
            for (int i = 0; i < count; i++)
            {
                ReportTitle reportTitle = reportTitles[i];

                // Titles that are not in the layout or not visible on the bill are left out of the
                // export.
                if (!this.View.LayoutInfo.ContainsKey(reportTitle.TitleKey)
                    || !this.View.LayoutInfo.GetControlAppearance(reportTitle.TitleKey).IsBillVisible())
                {
                    continue;
                }

                // A title whose key equals the form's organization isolation key is never exported
                // as a column.
                if (orgKey.IsNullOrEmptyOrWhiteSpace() || !orgKey.EqualsIgnoreCase(reportTitle.TitleKey))
                {
                    string key = string.Empty;
                    string caption = string.Empty;
                    string titleValue = string.Empty;
                    Control control = this.View.GetControl(reportTitle.TitleKey);
                    if (control == null)
                    {
                        continue;
                    }
                    if (control != null)
                    {
                        key = reportTitle.TitleKey;
                        caption = control.Text;
                        titleValue = reportTitle.TitleValue;
                        // When the data already has a column with the title's key, the title
                        // column is named ReportTitle_ plus the key instead; if that name is taken
                        // too, the title is skipped.
                        if (dt.Columns.Contains(key))
                        {
                            key = string.Format("ReportTitle_{0}", reportTitle.TitleKey);
                            if (dt.Columns.Contains(key))
                            {
                                continue;
                            }
                        }
                        // Headers are inserted into ListField only for the first page that adds
                        // title columns, so later pages reuse them without duplicates; each header
                        // is inserted at the same position as its column.
                        if (!isAddColumn)
                        {
                            ListField.Insert(skip, new ListHeader(key, new LocaleValue(caption), true)
                            {
                                ColType = SqlStorageType.Sqlnvarchar
                            });
                            flag = true;
                        }
                    }
                    // Each title becomes a string column placed at position skip, so the titles
                    // become the leading columns in their own order, and every row gets the
                    // title's value.
                    dt.Columns.Add(key, typeof(string));
                    dt.Columns[key].SetOrdinal(skip);

                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        dt.Rows[j][key] = titleValue;
                    }
                    skip++;
                }
            }
            isAddColumn = flag;
            // The caption row is built once per table from every ListField header that has a
            // column in dt and is inserted as row 0; startNewColumnCaption then stops later pages
            // from adding another.
            if (!startNewColumnCaption)
            {
                // ToDictionary throws if two titles share a TitleKey.
                Dictionary<string, ReportTitle> dictionary = reportTitles.ToDictionary((ReportTitle p) => p.TitleKey);
                DataRow dataRow = dt.NewRow();
                for (int i = 0; i < ListField.Count; i++)
                {
                    ListHeader currenthead = ListField[i];
                    if (dt.Columns.Contains(currenthead.Key))
                    {
                        string value = string.Empty;
                        if (currenthead.Caption.ToString().IndexOf("&") > 0)
                        {
                            value = string.Format("({0}", currenthead.Caption.ToString().Replace("&", ")"));
                        }
                        else
                        {
                            value = currenthead.Caption.ToString();
                        }
                        dataRow[currenthead.Key] = value;
                    }
                }
                dt.Rows.InsertAt(dataRow, 0);
                startNewColumnCaption = true;
            }
        }

        /// <summary>
        /// 添加列头
        /// </summary>
        /// <param name="headFields">列头</param>
        /// <param name="headNames">列标题</param>
        /// <param name="errMessage"></param>
        private void AddColNames(ref List<ListHeader> headFields, ref List<string> headNames, ref string errMessage)
        {
            // Puts a header and a caption for each report title in front of the given lists, in
            // title order; a title whose control is not found is skipped.
            List<ListHeader> list = new List<ListHeader>();
            List<string> titleNames = new List<string>();
            ReportTitles reportTitles = ((ISysReportModel)this.View.Model).GetReportTitles();
            if (reportTitles == null)
            {
                return;
            }
            int count = reportTitles.Count;
            if (count != 0)
            {
                for (int i = 0; i < count; i++)
                {
                    ReportTitle reportTitle = reportTitles[i];
                    string fieldName = string.Empty;
                    string caption = string.Empty;
                    if (this.View.LayoutInfo.ContainsKey(reportTitle.TitleKey))
                    {
                        Control control = this.View.GetControl(reportTitle.TitleKey);
                        if (control != null)
                        {
                            fieldName = reportTitle.TitleKey;
                            caption = control.Text;
                            list.Add(new ListHeader(fieldName, new LocaleValue(caption), true)
                            {
                                ColType = SqlStorageType.Sqlnvarchar
                            });
                            titleNames.Add(caption);
                        }
                    }
                    else
                    {
                        // A title key missing from the layout sets the error message and returns
                        // before the lists are replaced, so they stay unchanged.
                        errMessage = string.Format(ResManager.LoadKDString("在元数据字段列表中未找到对应的报表头字段:{0}", "002012030003379", SubSystemType.BASE), reportTitle.TitleKey);
                        return;
                    }
                }
            }
            list.AddRange(headFields);
            headFields = list;
            titleNames.AddRange(headNames);
            headNames = titleNames;
        }
    }
}
