/*
 * Exports every page of a paged (moving) report to Excel, using the legacy XLS writer or the XLSX
 * builder depending on the configured file type. ExecuteOperation checks the view kind and, when a
 * progress bar is laid out, runs the export on a background worker while the session value
 * ProcessRateValue reports progress. DoExport walks page positions 0 to ListCount-1 and fetches
 * each page's table from one of three sources. It turns each page into a string table with a
 * caption row and title rows above it, and collects these tables into per-part DataSets. A writer
 * callback then turns each part into a file, and the resulting paths are offered for download; the
 * model's CurrentPosition is moved while paging and restored after the page loop.
 */
using Kingdee.BOS.Business.Bill.Utils;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.PlugIn;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Excel;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.Excel;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public class ExportRptAllPage : Operation.Export
    {
        /// <summary>
        /// Pages per output part: after each page whose one-based number is a multiple of this
        /// value, DoExport starts a new part. With 1000000, a 2500-page report stays in a single
        /// part.
        /// </summary>
        private int _reportSplitFileByPages = 1000000;

        public override IFormOperation GetNewInstance()
        {
            return new ExportRptAllPage();
        }

        /// <summary>
        /// Loads the user's export settings for this form before InitVariable, then exports either
        /// on a queued worker with a progress form or synchronously on the calling thread.
        /// </summary>
        protected override IOperationResult ExecuteOperation()
        {
            // A flow-controlled request ends here without exporting anything.
            if(this.CheckIsFlowControlled())
                return null;
            LoadExportUserSetting(this.View.BillBusinessInfo.GetForm().Id);
            this.InitVariable();
            IOperationResult operationResult = (IOperationResult)null;
            // Only paged report views expose ListCount and CurrentPosition; any other view gets a
            // configuration error message instead.
            if(this.View is IMoveReportView)
            {
                if(this.View.LayoutInfo.GetAppearance("FProgressBar") != null)
                {
                    // The progress form's PageId is kept so the failure branch can close that
                    // form.
                    DynamicFormShowParameter progressFormParameter = ViewUtils.ShowProcessForm(this.View, r1 => { }, true, string.Empty);
                    ProgressBar control = this.View.GetControl<ProgressBar>("FProgressBar");
                    if(control != null)
                    {
                        control.Start(1);
                        // The export runs as a queued task. A session ProcessRateValue of 100
                        // tells the progress form the work is done, and SendDynamicFormAction
                        // sends the view's actions from inside the task.
                        MainWorker.QuequeTask(this.View.Context, () =>
                        {
                            try
                            {
                                this.ExportAllReport();
                                this.View.Session["ProcessRateValue"] = (object)100;
                                this.View.SendDynamicFormAction(this.View);
                            }
                            catch (Exception ex)
                            {
                                // On failure the rate is also set to 100 so progress stops, the
                                // stack trace is shown, and the progress form is closed
                                // explicitly.
                                this.View.Session["ProcessRateValue"] = (object)100;
                                this.View.ShowErrMessage(ex.StackTrace, ResManager.LoadKDString("执行引出操作", "002012030003373", SubSystemType.BOS), MessageBoxType.Error);
                                IDynamicFormView progressView = this.View.GetView(progressFormParameter.PageId);
                                if(progressView != null)
                                {
                                    progressView.Close();
                                    this.View.SendDynamicFormAction(progressView);
                                }
                            }
                        }, ar =>
                        {
                            // The completion callback acts only when the task failed with an
                            // exception. It logs the exception and shows the inner exception's
                            // message when there is one.
                            if(ar.Success || ar.Exception == null)
                                return;
                            Logger.Error("ExportAllReport", "分页帐表引出所有页出错。", ar.Exception);
                            if(ar.Exception.InnerException != null)
                                this.View.ShowErrMessage(ar.Exception.InnerException.Message, "", MessageBoxType.Notice);
                        });
                    }
                    else
                    {
                        // Without a progress bar control the rate is set to 100 first and the
                        // export runs synchronously.
                        this.View.Session["ProcessRateValue"] = (object)100;
                        this.ExportAllReport();
                    }
                }
                else
                    this.ExportAllReport();
            }
            else
                this.View.ShowErrMessage(ResManager.LoadKDString("操作配置错误，此操作仅适用于分页账表。", "002012030003388", SubSystemType.BOS), "", MessageBoxType.Notice);
            // operationResult is never assigned, so this returns null on every path.
            return operationResult;
        }

        /// <summary>
        /// XLS writer: each part is written with ExcelOperation to its FilePath, and its
        /// OutServicePath is collected for download.
        /// </summary>
        private void ExportAllReportV1(int listCount)
        {
            this.DoExport(listCount, (Func<List<ExcelInfo>, List<string>, BuildResult>)((infos, paths) =>
            {
                foreach (ExcelInfo info in infos)
                {
                    ExcelOperation excelOperation = new ExcelOperation(this.View);
                    try
                    {
                        // BeginExport, DataSetToExcel and EndExport must run in this order; the
                        // operation is disposed in finally even when writing throws.
                        excelOperation.BeginExport();
                        excelOperation.DataSetToExcel(info.Data, false, info.ListHeaders);
                        excelOperation.EndExport(info.FilePath, this.ExportFileType);
                    }
                    finally
                    {
                        excelOperation?.Dispose();
                    }
                    // A path is added only after its file is written; an exception stops the loop
                    // and propagates out of DoExport.
                    paths.Add(info.OutServicePath);
                }
                return new BuildResult()
                {
                    Success = true
                };
            }));
        }

        /// <summary>
        /// Picks the writer by ExportFileType; file types other than XLS and XLSX export nothing.
        /// </summary>
        private void ExportAllReport()
        {
            int listCount = ((IMoveReportModel)this.View.Model).ListCount;
            // A report with no pages produces no file and no download.
            if(listCount == 0)
                return;
            if(this.ExportFileType == SaveFileType.XLS)
                this.ExportAllReportV1(listCount);
            else if(this.ExportFileType == SaveFileType.XLSX)
                this.ExportAllReportV2(listCount);
        }

        /// <summary>
        /// 导出标题
        /// </summary>
        private void ExportReportTitles(DataTable dt, ReportTitles reportTitles)
        {
            // Lays visible report titles out three per row in new rows inserted at the top, so
            // they sit above the caption row added by BuildExportListData.
            DataTable toDt = dt;
            if(reportTitles == null)
                return;
            int count = reportTitles.Count;
            if(count == 0)
                return;
            // Titles use columns 0 to 2, so narrower tables get extra unnamed columns.
            for(int i = toDt.Columns.Count; i < 3; ++i)
                toDt.Columns.Add(new DataColumn());
            int index1 = 0;
            int index2 = 0;
            int num = 0;
            SysReportForm form = this.View.BillBusinessInfo.GetForm() as SysReportForm;
            string orgIsolationKey = form == null ? null : form.OrgIsolationKey;
            for(int index3 = 0; index3 < count; ++index3)
            {
                ReportTitle reportTitle = reportTitles[index3];
                // A title is kept only if its key is in the layout, its control is visible, and it
                // is not the form's org isolation key (when that key is set).
                if(this.View.LayoutInfo.ContainsKey(reportTitle.TitleKey) && this.View.LayoutInfo.GetControlAppearance(reportTitle.TitleKey).IsBillVisible() && (ObjectUtils.IsNullOrEmptyOrWhiteSpace((object)orgIsolationKey) || !StringUtils.EqualsIgnoreCase(orgIsolationKey, reportTitle.TitleKey)))
                {
                    // A new row is started at every third kept title. With five titles, rows 0 and
                    // 1 are inserted: row 0 holds titles 1 to 3, and row 1 holds titles 4 and 5 in
                    // columns 0 and 1.
                    if(index2 % 3 == 0)
                    {
                        DataRow row = toDt.NewRow();
                        toDt.Rows.InsertAt(row, index1);
                        num = index1++;
                    }
                    Control control = this.View.GetControl(reportTitle.TitleKey);
                    if(control != null)
                    {
                        string text = control.Text;
                        string titleValue = reportTitle.TitleValue;
                        // Boolean values are shown as a check mark or blank, compared
                        // case-insensitively.
                        if(titleValue.ToLower().Equals("true"))
                            titleValue = "√";
                        else if(titleValue.ToLower().Equals("false"))
                            titleValue = string.Empty;
                        // With a label the cell reads "label:value"; without one it holds only the
                        // value.
                        if(string.IsNullOrEmpty(text))
                            toDt.Rows[num][index2 % 3] = (object)titleValue;
                        else
                            toDt.Rows[num][index2 % 3] = (object)(text + ":" + titleValue);
                    }
                    // The position advances even when the control is missing, so that title's cell
                    // stays empty.
                    ++index2;
                }
            }
        }

        /// <summary>
        /// Builds a string-typed copy of dt limited to header fields present in dt. Its first row
        /// holds the captions and the rows after it hold the data. The copy is added to ds.
        /// </summary>
        private DataTable BuildExportListData(
          DataSet ds,
          DataTable dt,
          List<string> columnnames,
          List<ListHeader> listHeaders)
        {
            DataTable table = new DataTable();
            for(int index = 0; index < listHeaders.Count; ++index)
            {
                string fieldName = listHeaders[index].FieldName;
                // Headers whose field is missing from dt get no column, and their caption is
                // removed from columnnames so the captions stay aligned with the columns.
                if(dt.Columns.Contains(fieldName))
                {
                    DataColumn column = new DataColumn(fieldName, typeof(string));
                    table.Columns.Add(column);
                }
                else
                {
                    string say = ((object)listHeaders[index].Caption).ToString();
                    // The same caption transform as in DoExport: "Amount&USD" becomes
                    // "(Amount)USD"; captions without '&' after the first character are unchanged.
                    // Remove drops only the first matching caption.
                    string oldValue = say.IndexOf("&") > 0 ? string.Format("({0}", (object)say.Replace("&", ")")) : say;
                    columnnames.Remove(oldValue);
                }
            }
            // Captions are written by position, matching the order in which the columns were
            // added.
            DataRow row1 = table.NewRow();
            for(int index = 0; index < columnnames.Count<string>(); ++index)
                row1[index] = (object)columnnames[index];
            table.Rows.Add(row1);
            // Each value is looked up by column name and stored as its ToString text.
            foreach(DataRow row2 in (InternalDataCollectionBase)dt.Rows)
            {
                DataRow row3 = table.NewRow();
                foreach(DataColumn column in (InternalDataCollectionBase)table.Columns)
                    row3[column] = (object)row2[column.ColumnName].ToString();
                table.Rows.Add(row3);
            }
            ds.Tables.Add(table);
            return table;
        }

        /// <summary>
        /// Opens the BOS_FileDownLoad form as a toolbox, passing the file URL under the "url" key
        /// and flagging it as exported data.
        /// </summary>
        protected void DownLoadFile(string url)
        {
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.FormId = "BOS_FileDownLoad";
            showParameter.OpenStyle.ShowType = ShowType.Toolbox;
            showParameter.CustomParams.Add("IsExportData", "true");
            showParameter.CustomParams.Add(nameof(url), url);
            this.View.ShowForm(showParameter);
        }

        /// <summary>
        /// 根据导出范围分批取数据
        /// </summary>
        /// <param name="reportIndex">开始导出的页面</param>
        private Dictionary<int, DataTable> BatchGetReportData(MoveRptAllPage allPage, int reportIndex)
        {
            if(ObjectUtils.IsNullOrEmptyOrWhiteSpace((object)allPage.AllPageTableName))
                throw new KDException("", ResManager.LoadKDString("ExportAllPage导出模式下，必须指定AllPageTableName值", "002012030032881", SubSystemType.BOS));
            if(ObjectUtils.IsNullOrEmptyOrWhiteSpace((object)allPage.AllPageSplitColName))
                throw new KDException("", ResManager.LoadKDString("ExportAllPage导出模式下，必须指定AllPageSplitColName值，用于区分不同维度数据", "002012000013131", SubSystemType.BOS));
            // One query reads 201 pages: split column values from reportIndex through
            // reportIndex+200, inclusive. Starting at 0 returns pages 0 to 200, and the next call
            // starts at 201.
            Dictionary<int, DataTable> dictionary = new Dictionary<int, DataTable>();
            string selectSql = string.Format("SELECT * FROM {0} WHERE {1}  BETWEEN {2}  AND {3} ", (object)allPage.AllPageTableName, (object)allPage.AllPageSplitColName, (object)reportIndex, (object)(reportIndex + 200));
            DataTable table = DBServiceHelper.ExecuteDataSet(this.View.Context, DbQueryUtils.OptimizeSelectSQL(this.View.Context, selectSql, true)).Tables[0];
            // Every index in the range gets an entry, using an empty clone when a page has no
            // rows, so the caller can find every position it asked for.
            for(int index = reportIndex; index <= reportIndex + 200; ++index)
            {
                DataRow[] dataRowArray = table.Select(string.Format("{0} = '{1}'", (object)allPage.AllPageSplitColName, (object)index));
                DataTable dataTable;
                if(dataRowArray.Length == 0)
                    dataTable = table.Clone();
                else
                    dataTable = ((IEnumerable<DataRow>)dataRowArray).CopyToDataTable<DataRow>();
                dictionary[index] = dataTable;
            }
            return dictionary;
        }

        /// <summary>
        /// 引出数据前的一些准备工作；并分批写到每个文件中，每个文件有自己的path；如果生成的文件路径大于1，则提示下载多个文件到本地
        /// </summary>
        private ExportResult DoExport(
          int listCount,
          Func<List<Operation.ExportRptAllPage.ExcelInfo>, List<string>, BuildResult> funcCreateExcel)
        {
            // Builds the per-page tables into ExcelInfo parts, hands them to funcCreateExcel to
            // write the files, then offers one download or several.
            ExportResult exportResult = new ExportResult();
            string outServicePathBase = "";
            string filePathBase = "";
            // The user's current page is saved here and restored after the loop, because one
            // branch moves CurrentPosition to each page.
            int currentPosition1 = ((IMoveReportModel)this.View.Model).CurrentPosition;
            ((ISysReportModel)this.View.Model).RptParams.CustomParams["MoveRptOperationName"] = (object)MoveRptExportOperation.ExportRptAllPage;
            this.View.Session["ProcessRateValue"] = (object)1;
            bool flag = false;
            this.InitializePath(out filePathBase, out outServicePathBase);
            // ".xlsx" is stripped before ".xls"; in the reverse order "report.xlsx" would become
            // "reportx".
            filePathBase = filePathBase.Replace(".xlsx", "").Replace(".xls", "");
            outServicePathBase = outServicePathBase.Replace(".xlsx", "").Replace(".xls", "");
            List<ListHeader> curHeaderList = (List<ListHeader>)null;
            List<List<ListHeader>> headerList = new List<List<ListHeader>>();
            int partIndex = 1;
            List<Operation.ExportRptAllPage.ExcelInfo> infos = new List<Operation.ExportRptAllPage.ExcelInfo>();
            DataSet dataSet = new DataSet();
            // Part 1 exists before the loop. Its .xls paths are used only by the XLS writer; the
            // XLSX writer builds its own names.
            Operation.ExportRptAllPage.ExcelInfo excelInfo = new Operation.ExportRptAllPage.ExcelInfo();
            excelInfo.FileIndex = partIndex;
            excelInfo.Data = dataSet;
            excelInfo.FilePath = string.Format("{0}_part{1}.xls", (object)filePathBase, (object)partIndex);
            excelInfo.OutServicePath = string.Format("{0}_part{1}.xls", (object)outServicePathBase, (object)partIndex);
            excelInfo.ListHeaders = headerList;
            infos.Add(excelInfo);
            // The all-page settings decide where each page's data comes from; a null result sends
            // every page through GetExportData.
            MoveRptAllPage moveRptAllPage = ((IMoveReportModel)this.View.Model).ExportMoveRptAllPage();
            Dictionary<int, DataTable> dictionary = (Dictionary<int, DataTable>)null;
            // Marks the start of the export in the log; the call after the download marks its end.
            this.LogMessage(0, "", true, false);
            for(int currentPosition2 = 0; currentPosition2 < listCount; ++currentPosition2)
            {
                bool fromBatchedData = false;
                // The flag set after the previous page's split check starts a new part with its
                // own DataSet and header list.
                if(flag)
                {
                    ++partIndex;
                    dataSet = new DataSet();
                    headerList = new List<List<ListHeader>>();
                    flag = false;
                    excelInfo = new Operation.ExportRptAllPage.ExcelInfo();
                    excelInfo.FileIndex = partIndex;
                    excelInfo.Data = dataSet;
                    excelInfo.FilePath = string.Format("{0}_part{1}.xls", (object)filePathBase, (object)partIndex);
                    excelInfo.OutServicePath = string.Format("{0}_part{1}.xls", (object)outServicePathBase, (object)partIndex);
                    excelInfo.ListHeaders = headerList;
                    infos.Add(excelInfo);
                }
                IReportData data = (IReportData)null;
                DataTable exportData1 = (DataTable)null;
                ReportTitles reportTitles = (ReportTitles)null;
                //如果导出方式为ExportAllPage并且已经配置了导出范围
                if(this.ExportFileType == SaveFileType.XLSX && moveRptAllPage != null && moveRptAllPage.ExportType == MoveRptExportType.ExportAllPage)
                {
                    //分批取数据
                    if(dictionary == null || !dictionary.ContainsKey(currentPosition2))
                        dictionary = this.BatchGetReportData(moveRptAllPage, currentPosition2);
                    // Pages missing from the batch are skipped.
                    if(!dictionary.Keys.Contains(currentPosition2))
                        continue;
                    exportData1 = dictionary[currentPosition2];
                    //标题
                    if(moveRptAllPage.AllPageSplitTitles != null && moveRptAllPage.AllPageSplitTitles.ContainsKey(currentPosition2))
                        reportTitles = moveRptAllPage.AllPageSplitTitles[currentPosition2];
                    // Batched pages are wrapped as report data with IsAssignReportHeader set, and
                    // later get their headers from AllPageDynamicHeaderList.
                    data = (IReportData)new ReportData()
                    {
                        DataSource = exportData1,
                        ReportProperty = ((ISysReportModel)this.View.Model).ReportProperty,
                        IsAssignReportHeader = true
                    };
                    fromBatchedData = true;
                }
                else if(moveRptAllPage != null && moveRptAllPage.ListReport != null && moveRptAllPage.ListReport.Count > 0)
                {
                    // With per-page temp tables, each page's whole table and its titles are read
                    // directly. Pages not in ListReport leave data and the table null and are not
                    // written.
                    if(moveRptAllPage.ListReport.ContainsKey(currentPosition2))
                    {
                        ReportPerPages reportPerPages = moveRptAllPage.ListReport[currentPosition2];
                        exportData1 = DBServiceHelper.ExecuteDataSet(this.View.Context, string.Format("select * from {0}", (object)reportPerPages.TableName)).Tables[0];
                        reportTitles = reportPerPages.ReportTitles;
                        data = (IReportData)new ReportData();
                        data.DataSource = exportData1;
                    }
                }
                else
                {
                    //当前报表位置(也就是页数)
                    ((IMoveReportModel)this.View.Model).CurrentPosition = currentPosition2;
                    // Otherwise the model is moved to the page and returns its export data with
                    // all rows (0, -1) and that page's titles.
                    data = ((ISysReportModel)this.View.Model).GetExportData(0, -1, currentPosition2);
                    reportTitles = data.ReportTitles;
                }
                // Batched data gets its columns from the configured dynamic headers. Other sources
                // let the view return the header list along with the table.
                if(fromBatchedData)
                {
                    curHeaderList = moveRptAllPage.AllPageDynamicHeaderList;
                    if(data.DynamicHeader == null)
                        data.DynamicHeader = new DynamicHeader();
                    foreach(ListHeader listHeader in moveRptAllPage.AllPageDynamicHeaderList)
                        data.DynamicHeader.DynamicExtHeader.AddChild(listHeader.FieldName, listHeader.Caption, listHeader.ColType, listHeader.Visible);
                    exportData1 = ((ISysReportViewService)this.View).GetExportData(data);
                }
                else
                    exportData1 = ((ISysReportViewService)this.View).GetExportData(data, out curHeaderList);
                headerList.Add(curHeaderList);
                // A null table is skipped. An empty table is also skipped when the parameter to
                // hide no-data pages is on.
                if(exportData1 != null && (!ParameterUtils.GetNotDspNoDataPage((ISysReportView)this.View) || exportData1.Rows.Count != 0))
                {
                    // Sheet names: a temp table for page index 2 becomes "Sheet3", while a table
                    // named "Sales" becomes "Sales2".
                    if(exportData1.TableName.StartsWith("tmp", StringComparison.OrdinalIgnoreCase))
                        exportData1.TableName = string.Format("Sheet{0}", (object)(currentPosition2 + 1));
                    else
                        exportData1.TableName += currentPosition2;
                    List<string> columnnames = curHeaderList.Select<ListHeader, string>((Func<ListHeader, string>)(p => p.Caption.ToString().IndexOf("&") <= 0 ? p.Caption.ToString() : string.Format("({0}", (object)p.Caption.ToString().Replace("&", ")")))).ToList<string>();
                    // The caption row is built first, so the title rows inserted by
                    // ExportReportTitles end up above it.
                    this.ExportReportTitles(this.BuildExportListData(dataSet, exportData1, columnnames, curHeaderList), reportTitles);
                    if(exportData1 != null)
                        this.LogMessage(exportData1.Rows.Count, exportData1.TableName, false, false);
                    // Once copied into dataSet, the source table is disposed.
                    exportData1.Dispose();
                    exportData1 = (DataTable)null;
                    // After page 1000000 (index 999999) the remainder is 0, so the next page opens
                    // part 2.
                    int num = (currentPosition2 + 1) % this._reportSplitFileByPages;
                    if(num == 0)
                        flag = true;
                    // Progress is kept at 1 or more while pages remain, because 100 signals
                    // completion.
                    int processValue = this.GetProcessValue(currentPosition2 + 1, listCount);
                    if(processValue == 0)
                        processValue = 1;
                    this.View.Session["ProcessRateValue"] = (object)processValue;
                }
            }
            // Report plugins receive the DataSet filled last through AfterGetAllPageDataSet before
            // any file is written.
            DynamicFormViewPlugInProxy service = this.View.GetService<DynamicFormViewPlugInProxy>();
            if(service is SysReportViewPlugInProxy)
            {
                AfterGetAllPageDataSetEventArgs e = new AfterGetAllPageDataSetEventArgs(dataSet);
                ((SysReportViewPlugInProxy)service).FireAfterGetAllPageDataSet(e);
            }
            ((IMoveReportModel)this.View.Model).CurrentPosition = currentPosition1;
            List<string> paths = new List<string>();
            // The writer fills paths; a failed build returns its message without downloading
            // anything.
            BuildResult buildResult = funcCreateExcel(infos, paths);
            if(!buildResult.Success)
            {
                exportResult.Success = false;
                exportResult.Message = buildResult.Message;
                return exportResult;
            }
            // One file uses the single-file download form; several files go through DownLoadFiles.
            if(paths.Count == 1)
                this.DownLoadFile(paths[0]);
            else if(paths.Count > 1)
                this.DownLoadFiles(paths);
            this.LogMessage(0, "", false, true);
            exportResult.Success = true;
            return exportResult;
        }

        /// <summary>
        /// XLSX writer run through ImportExportUtils.ExecuteExportExcelTask. Each part becomes an
        /// ExcelBuilder2 workbook with one sheet per page table.
        /// </summary>
        private void ExportAllReportV2(int listCount)
        {
            ImportExportUtils.ExecuteExportExcelTask(this.View, ResManager.LoadKDString("引出所有页", "002012030033705", SubSystemType.BOS), listCount, (Func<Func<bool>, ExportResult>)(exportBreak => this.DoExport(listCount, (Func<List<Operation.ExportRptAllPage.ExcelInfo>, List<string>, BuildResult>)((infos, paths) =>
            {
                // The base name joins the form name, a timestamp down to hundredths of a second
                // and the user id, then passes it through GetValidFileName.
                string validFileName = PathUtils.GetValidFileName(((Element)this.View.BillBusinessInfo.GetForm()).Name + "_" + DateTime.Now.ToString("yyyyMMddHHmmssff") + "_" + (object)this.View.Context.UserId);
                foreach(Operation.ExportRptAllPage.ExcelInfo excelInfo in infos)
                {
                    string str = validFileName + "_part" + (object)excelInfo.FileIndex + ".xlsx";
                    using(ExcelBuilder2 excelBuilder2 = new ExcelBuilder2(str))
                    {
                        // Files are written to OutDiretory; the URL added to paths afterwards
                        // points to the temp file location.
                        excelBuilder2.OutputDiretory = this.OutDiretory;
                        ExcelBuildParameter excelBuildParameter = new ExcelBuildParameter();
                        for(int index = 0; index < excelInfo.Data.Tables.Count; ++index)
                        {
                            List<ListHeader> curHeaderList = excelInfo.ListHeaders[index];
                            DataTable tb = excelInfo.Data.Tables[index];
                            // The row callback returns all rows of the table at once, with HasNext
                            // false.
                            excelBuildParameter.AddSheetBuildParameter(index, tb.TableName, (ExcelHeader2)null, (List<IExcelRow2>)null, (Func<GetRowsResult2>)(() =>
                            {
                                IList<IExcelRow2> excelRow2List = (IList<IExcelRow2>)new List<IExcelRow2>();
                                int columnCount = tb.Columns.Count;
                                foreach(DataRow row in (InternalDataCollectionBase)tb.Rows)
                                {
                                    ExcelRow2 excelRow2 = new ExcelRow2(columnCount);
                                    for(int i = 0; i < columnCount; ++i)
                                    {
                                        // A column's header is found by FieldName, with '.'
                                        // replaced by '_' and compared case-insensitively; this
                                        // lookup repeats for each cell.
                                        ListHeader listHeader = curHeaderList.FirstOrDefault<ListHeader>((Func<ListHeader, bool>)(f => StringUtils.EqualsIgnoreCase(f.FieldName.Replace('.', '_'), tb.Columns[i].ColumnName)));
                                        bool isNumberHeader = this.IsNumberHeader(listHeader);
                                        string s = !ObjectUtils.IsNullOrEmptyOrWhiteSpace((object)row[i]) ? row[i].ToString() : string.Empty;
                                        if(isNumberHeader)
                                        {
                                            CellStyle cellStyle = new CellStyle();
                                            // The number format follows the decimals in the text:
                                            // "1234.50" gives scale 2 and "#,##0.00", while "12"
                                            // gives "#,##0". Values are still written as strings.
                                            int decimalScale = StringUtils.GetDecimalScale(Convert.ToString(s));
                                            cellStyle.Format = decimalScale <= 0 ? "#,##0" : string.Format("#,##0.{0}", (object)new string('0', decimalScale));
                                            excelRow2.SetCellStyle(i, cellStyle);
                                        }
                                        excelRow2[i] = (object)s;
                                    }
                                    excelRow2List.Add((IExcelRow2)excelRow2);
                                }
                                return new GetRowsResult2()
                                {
                                    HasNext = false,
                                    Rows = excelRow2List
                                };
                            }));
                        }
                        // A failed build throws KDException, which stops writing the remaining
                        // parts.
                        BuildResult buildResult = excelBuilder2.Build(excelBuildParameter);
                        if(!buildResult.Success)
                            throw new KDException(nameof(Export), buildResult.Message);
                        paths.Add(PathUtils.GetServerPath(KeyConst.TEMPFILEPATH, PathUtils.UrlEncode(str)));
                    }
                }
                return new BuildResult()
                {
                    Success = true
                };
            }))));
        }

        /// <summary>
        /// Decimal, int, numeric, float and money column types count as numeric; a null header does
        /// not.
        /// </summary>
        private bool IsNumberHeader(ListHeader h)
        {
            if(h == null)
                return false;
            if(h.ColType.Equals(SqlStorageType.SqlDecimal) || h.ColType.Equals(SqlStorageType.Sqlint) || (h.ColType.Equals(SqlStorageType.SqlNumeric) || h.ColType.Equals(SqlStorageType.SqlFloat)))
                return true;
            return h.ColType.Equals(SqlStorageType.SqlMoney);
        }

        /// <summary>
        /// One output part: its number, a DataSet holding one table per exported page, the XLS
        /// write path and download path, and header lists added per page.
        /// </summary>
        private class ExcelInfo
        {
            public int FileIndex { get; set; }

            public DataSet Data { get; set; }

            public string FilePath { get; set; }

            public string OutServicePath { get; set; }

            public List<List<ListHeader>> ListHeaders { get; set; }
        }
    }
}
