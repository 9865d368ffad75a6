/*
 * Exports the rows of a bill list, or data that a form plugin supplies, to Excel files laid out
 * like the bill's import template, then opens a download form for the result. ExecuteOperation
 * prepares the temp directory and base file paths, then picks a route. For a list view in XLS
 * format, the whole selection is loaded, permission-filtered and written through ExcelOperation,
 * possibly split into parts. For XLSX, primary keys are paged through GetImportTemplateData and
 * streamed by DoExport into one or more ExcelBuilder2 files, each capped by a row limit. Any other
 * view exports the headers and rows a model plugin returns. InitVariable must run before these
 * routes, and pkIdList must be filled before GetImportTemplateData is called.
 */
using Kingdee.BOS.Business.Bill.Utils;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Objects.Export;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Excel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.Excel;
using Kingdee.BOS.ServiceHelper.OSS;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 按引入模板引出数据
    /// </summary>
    public class ExportDataByImportTemplate : AbstractExport
    {
        /// <summary>
        /// 用于记录最终保存的本地文件地址
        /// </summary>
        private string _FilePath = "";
        /// <summary>
        /// 用于记录最终返回客户端下载的url地址
        /// </summary>
        private string _OutServicePath = "";
        /// <summary>
        /// 记录物理目录
        /// </summary>
        private string _directioy = "";
        /// <summary>
        /// Limit on the largest columns × rows product reported by DataSetMaxSize; above it,
        /// DoExportData asks the user to confirm before writing files.
        /// </summary>
        private const long EXCELMAXSIZE = 5000000;

        /// <summary>
        /// Distinct primary keys of the list rows, filled by ExportByImport and read in pages by
        /// GetImportTemplateData; DoExport also compares against its count when skipping pages that
        /// yield no data.
        /// </summary>
        private List<object> pkIdList;

        /// <summary>
        /// 表单操作实例
        /// </summary>
        public override IFormOperation GetNewInstance()
        {
            // Returns a new instance with empty path fields and no key list.
            return new ExportDataByImportTemplate();
        }

        /// <summary>
        /// 执行导出逻辑
        /// </summary>
        protected override IOperationResult ExecuteOperation()
        {
            Action closeHandler;
            // When flow control applies, null is returned before the base logic or InitVariable
            // runs, so nothing is exported.
            if (CheckIsFlowControlled())
            {
                return null;
            }
            base.ExecuteOperation();

            // Must come before any export route: it resets the progress value, creates the temp
            // directory DoExport writes into, and sets the base paths that CreateExcel and
            // ExportDataFromDynamicForm extend.
            this.InitVariable();
            IOperationResult operationResult = null;
            if (this.View is IListView)
            {
                // Only XLS and XLSX are handled; for any other ExportFileType a list view exports
                // nothing.
                if (this.ExportFileType == SaveFileType.XLS)//03
                {
                    this.AsynExport(new Action(this.DoExportData));
                }
                else if (this.ExportFileType == SaveFileType.XLSX)//07
                {
                    ((IDynamicFormViewService)this.View).SetViewCloseHandler(closeHandler = delegate ()
                    {
                        // Closing the view sets isExportBreak; DoExport checks IsExportBreak
                        // before each page and, on a break, stops and deletes the files already
                        // started.
                        this.isExportBreak = true;
                    });
                    // XLSX exports are read page by page through ExportByImport and DoExport
                    // instead of loading everything at once.
                    this.AsynExport(new Action(this.ExportByImport));
                }


            }
            else if (this.View != null)
            {
                // Views that are not lists take their headers and rows from a model plugin and are
                // exported without the asynchronous wrapper.
                this.ExportDataFromDynamicForm();
            }
            return operationResult;
        }

        /// <summary>
        /// Page callback for DoExport: takes the keys at positions startRow to startRow+limit-1 of
        /// pkIdList (startRow 2000, limit 500 gives keys 2000 to 2499), loads those bills, keeps
        /// those the user may export and converts them to an import-template data set. Returns null
        /// when the page loads nothing or nothing passes the check; DoExport reads that as a cue to
        /// try the next page.
        /// </summary>
        private DataSet GetImportTemplateData(int startRow, int limit, bool isCache)
        {
            var ids = this.pkIdList.Skip(startRow).Take(limit).ToArray();

            DynamicObject[] selectedDys = null;
            var loadedData = BusinessDataServiceHelper.Load(this.View.Context, ids, this.View.BillBusinessInfo.GetDynamicObjectType());
            if (loadedData != null && loadedData.Length > 0)
            {
                string pkName = this.View.BillBusinessInfo.GetDynamicObjectType().PrimaryKey.Name;
                // Rows are re-sorted against ids so the page follows the key order of pkIdList.
                loadedData = CommonUtils.SortbySpecialPk(loadedData, ids);
                // Without export permission verification every loaded bill is kept, and the
                // non-null selectedDys then skips the per-bill check below.
                if (!VerifyExportPermission())
                {
                   
                    selectedDys = loadedData.ToArray();
                }
                string permissionItemId = this.FormOperation.PermissionItemId;
                // An empty permission item also means no per-bill check.
                if (selectedDys != null || permissionItemId.IsNullOrEmptyOrWhiteSpace())
                {
                    
                    selectedDys = loadedData.ToArray();
                }
                else
                {
                    // 进行用户权限检查
                    List<PermissionAuthResult> results =
                        this.View.Model.FuncPermissionAuth(loadedData, permissionItemId,

                            this.FormOperation.OperationName, true);

                    // Ids of bills that passed; each bill's primary key is compared with them as a
                    // string.
                    IEnumerable<string> hasPermissionPKId =
                        from p in results
                        where p.Passed
                        select p.Id;

                    
                    var dataNeededToBeExported = hasPermissionPKId.ToArray();

                    if (dataNeededToBeExported.Length == 0)
                    {
                        // Returns null with no message, unlike GetExportData, so a page without
                        // permitted bills lets the export move on.
                        return null;
                    }

                    var selectedData = new DynamicObjectCollection(loadedData[0].DynamicObjectType);
                    foreach (DynamicObject dy in loadedData)
                    {
                        if (dataNeededToBeExported.Contains(dy[pkName].ToString()))
                        {
                            selectedData.Add(dy);
                        }
                    }
                    //如果选中的数据都没有权限,不执行引出
                    if (selectedData.Count == 0)
                    {
                        return null;
                    }

                    selectedDys = selectedData.ToArray();
                }


            }

            if (selectedDys == null)
            {
                return null;
            }
            
            // Converts only the permitted bills into the template-shaped data set.
            var dataset = InOutDataServiceHelper.GetExportDataByImportData(this.View.Context, this.View.BillBusinessInfo, selectedDys, true);
            
            var exportFileType = this.GeExcelFileType();
            // Plugins may change the data set before it is written; the third argument is true
            // only for the first page (startRow == 0).
            var dataArgs = new BeforeExportDataNewArgs(dataset, BOSEnums.ExportOperateType.Export, startRow == 0)
            {
                ExportFileType = exportFileType,
            };
            FireBeforeExportDataNew(dataArgs);

            return dataset;
        }

        private void ExportByImport()
        {
            // Key table of the list rows; the first column of each row holds the primary key.
            var idTable = base.ListView.Model.GetPKData();

            if (idTable ==null)
            {
                return;
            }

            // Keeps each key once, so a bill that appears on several list rows is exported once.
            pkIdList = idTable.Select(s => s[0]).Distinct().ToList();
            if (pkIdList.Count == 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("没有可以引出的数据。", "002012030006067", SubSystemType.BOS, new object[0]), MessageBoxType.Notice);
                return;
            }

            // idTable.Count, not the distinct key count, is the total used for the progress value.
            DoExport(idTable.Count, GetImportTemplateData);

            LogMessage(idTable.Count, "", true, true);
        }

        /// <summary>
        /// Collects the keys of all decimal fields so they can be passed to ExcelBuilder2 as
        /// NumbericFieldList.
        /// </summary>
        private List<string> GetNumberFieldList()
        {

            var decimalfieldlist = this.View.BillBusinessInfo.GetFieldList().OfType<DecimalField>().ToList();
            List<string> fieldList = new List<string>();
            foreach (var item in decimalfieldlist)
            {
                if (item != null)
                {
                    fieldList.Add(item.Key);
                }
            }

            return fieldList;
        }

        /// <summary>
        /// 执行导出
        /// </summary>
        /// <param name="totalCount">总数量</param>
        /// <param name="getData">引出数据回调函数</param>
        protected void DoExport(int totalCount, Func<int, int, bool, DataSet> getData)
        {
            // The outer loop writes one .xlsx file per segment, and each file is capped at
            // maxRowCount data rows. Inside a segment, ExcelBuilder2 keeps calling the row
            // callback, which asks getData for the next page. Only running out of data or a break
            // sets finished. A full file just ends the segment, so the loop opens another.
            // startIndex and rowCount are shared with the callback closure.
            var startTime = DateTime.Now;
            var numberFieldList = this.GetNumberFieldList();
            int maxRowCount = EXCELMAXROWCOUNT;
            int queryCount = ExportPageSize;
            bool isEnableExportCache = KDConfiguration.Current.IsEnableExportCache;
            int startIndex = 0, rowCount = 0;

            var fileServers = new List<String>();
            var filePhysicalPaths = new List<String>();
            // Base name is the form name, a timestamp to hundredths of a second and the user id,
            // made file-safe below.
            string fileName = string.Format("{0}_{1}_{2}", this.View.BillBusinessInfo.GetForm().Name, DateTime.Now.ToString("yyyyMMddHHmmssff"), this.View.Context.UserId);

            bool finished = false;
            fileName = PathUtils.GetValidFileName(fileName);

            int fileSegCount = 0;

            while (!finished)
            {
                rowCount = 0;
                var currFileName = fileName;
                // The first file keeps the base name; later files append a localized segment
                // suffix formatted with fileSegCount (1, 2, ...).
                if (fileSegCount > 0)
                {
                    currFileName += string.Format(ResManager.LoadKDString("_分文件{0}", "002012030032781", SubSystemType.BOS), fileSegCount);
                }
                currFileName += ".xlsx";

                // Paths are recorded before the file is built, so a failure or break can delete
                // every file started so far.
                filePhysicalPaths.Add(PathUtils.GetPhysicalPath(KeyConst.TEMPFILEPATH, currFileName));
                fileServers.Add(PathUtils.GetServerPath(KeyConst.TEMPFILEPATH, PathUtils.UrlEncode(currFileName)));

                using (var excelBuilder = new ExcelBuilder2(currFileName))
                {
                    // Files are written into the temp directory that InitVariable mapped and
                    // created.
                    excelBuilder.OutputDiretory = this._directioy;

                    var exportFileType = this.GeExcelFileType();

                    var queryParameter = new ExportQueryDataParameter();
                    if (base.ListView != null)
                    {
                        queryParameter.IsolationOrgList = base.ListView.Model.FilterParameter.IsolationOrgList;
                    }
                    // Header rows come from the bill's import template, with the list's isolation
                    // organizations passed in the query parameter when a list view exists.
                    var headerDataSet = InOutDataServiceHelper.GetExportDataByImportHeader(this.View.Context,
                        this.View.BillBusinessInfo, true, queryParameter);

                    var dataArgs = new BeforeExportDataNewArgs(headerDataSet, BOSEnums.ExportOperateType.Export)
                    {
                        ExportFileType = exportFileType,
                        IsExportHeader = true
                    };
                    // Plugins see the header data set first, marked by IsExportHeader.
                    this.FireBeforeExportDataNew(dataArgs);
                    // Sets the frozen pane through Frozen(2, 2), interval row colouring and the
                    // decimal field list.
                    excelBuilder.SetExcelFormat(new Kingdee.BOS.Excel.Setting.ExcelSetting()
                    {
                        FrozenSetting = new Kingdee.BOS.Excel.Setting.Frozen(2, 2),
                        IsIntervalColor = true,
                        NumbericFieldList = numberFieldList,
                    });

                    excelBuilder.SetHeader(headerDataSet);

                    var result = excelBuilder.BuildByDataSet(() =>
                    {
                        var getResult = new GetRowsResult2();
                        // Checked before every page; finished is set too, so no further segment is
                        // opened.
                        if (IsExportBreak())
                        {
                            getResult.HasNext = false;
                            getResult.IsBreak = true;
                            finished = true;
                        }
                        else if (rowCount >= maxRowCount)
                        {
                            // This file already holds maxRowCount rows: close it but leave
                            // finished false so the outer loop starts a new segment.
                            getResult.HasNext = false;
                        }
                        else
                        {
                            // 并发为queryCount，每个导出线程处理queryCount行
                            int len = queryCount;
                            // 保证该Excel文件记录不大于最大行数
                            if (rowCount + queryCount >= maxRowCount) len = maxRowCount - rowCount;

                            // With a page size of 1000 and a limit of 2500, pages are read at
                            // rowCount 0 and 1000; at 2000, len drops to 500, and rowCount then
                            // reaches 2500, so the file closes. The cache flag is true only for
                            // the first page.
                            var dataset = getData(startIndex, len, isEnableExportCache && startIndex == 0);
                            // A null page had no exportable bill; keep advancing by len while keys
                            // remain, so such pages neither end the export nor count toward the
                            // file's rows.
                            while (dataset == null && pkIdList != null && startIndex + len < pkIdList.Count && !IsExportBreak())
                            {
                                startIndex += len;
                                dataset = getData(startIndex, len, isEnableExportCache && startIndex == 0);
                            }
                            if (dataset != null && dataset.Tables.Count > 0)
                            {
                                getResult.RowDataSet = dataset;
                                getResult.HasNext = true;
                                // Progress is scaled to 0–90 from startIndex, e.g. startIndex 3000
                                // of totalCount 10000 gives 27.
                                View.Session["ProcessRateValue"] = startIndex * 90 / totalCount;
                                startIndex += len;
                                rowCount += len;
                            }
                            else
                            {
                                getResult.HasNext = false;
                                // No more data: end this file and the whole export.
                                finished = true;
                            }
                        }

                        return getResult;
                    });
                    // After a break, all files written so far are removed and no download is
                    // offered.
                    if (IsExportBreak())
                    {
                        DeleteFiles(filePhysicalPaths);
                        return;
                    }
                    // A failed build also removes every file, then shows the message and throws,
                    // so logging and download are skipped.
                    if (!result.Success)
                    {
                        DeleteFiles(filePhysicalPaths);
                        this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("引出过程发生异常！详细信息：{0}", "002012030032759", SubSystemType.BOS), result.Message));
                        throw new KDException("Export", result.Message);
                    }
                }
                ++fileSegCount;
            }
            ((IDynamicFormViewService)this.View).ClearViewCloseHandler();
            // Logs the export with totalCount and the elapsed milliseconds.
            OSLogServiceHelper.PutImportExportLog(this.View, ResManager.LoadKDString("按引入模板引出数据", "002012030035092", SubSystemType.BOS), "Export", totalCount,
                            (long)(DateTime.Now - startTime).TotalMilliseconds);

            //返回下载的Url地址
            if (fileServers.Count == 1)
            {
                // One file opens a single-URL download; several files are offered together.
                DownLoadFile(fileServers[0]);
            }
            else if (fileServers.Count > 1)
            {
                DownLoadFiles(fileServers);
            }

        }

        /// <summary>
        /// Loads and permission-filters the whole selection, then converts it batch by batch as
        /// GetBachDyArray splits it. When CheckDataSet returns more than 1 for a batch, that batch
        /// is split again using that value and each sub-batch is converted on its own. Data sets
        /// without tables are dropped; null is returned when nothing can be exported.
        /// </summary>
        internal List<DataSet> ExportDataForExcel()
        {
            var selectDys = GetExportData();
            if (selectDys == null || selectDys.Length == 0)
            {
                return null;
            }
            var bachLists = GetBachDyArray(selectDys);
            List<DataSet> datasets = new List<DataSet>();
            var queryParameter = new ExportQueryDataParameter();
            if (base.ListView != null)
            {
                queryParameter.IsolationOrgList = base.ListView.Model.FilterParameter.IsolationOrgList;
            }
            foreach (var items in bachLists)
            {
                var dataset = InOutDataServiceHelper.GetExportDataByImportTemplate(this.View.Context, this.View.BillBusinessInfo, items, true, queryParameter);
                var ExcelMax = CheckDataSet(dataset);
                if (ExcelMax > 1)
                {
                    var nextBachItems = GetBachDyArray(items, ExcelMax);
                    foreach (var Bachitems in nextBachItems)
                    {
                        var bachDataset = InOutDataServiceHelper.GetExportDataByImportTemplate(this.View.Context, this.View.BillBusinessInfo, Bachitems, true, queryParameter);
                        if (bachDataset.Tables.Count != 0)
                        {
                            datasets.Add(bachDataset);
                        }
                    }
                }
                else
                {
                    if (dataset.Tables.Count != 0)
                    {
                        datasets.Add(dataset);
                    }
                }
            }
            return datasets;
        }
        private void DoExportData()
        {
            var dataSets = this.ExportDataForExcel();
            if (dataSets == null || dataSets.Count == 0)
            {
                return;
            }
            long maxSize=this.DataSetMaxSize(dataSets);
            // If the largest table exceeds EXCELMAXSIZE, the user must confirm. CreateExcel then
            // runs only in the OK callback, and the return below keeps it from also running right
            // away.
            if (maxSize > EXCELMAXSIZE)
            {
                this.View.ShowMessage(ResManager.LoadKDString("继续操作可能大量占用服务器资源，导致其他用户操作变慢，甚至系统崩溃。也可能因为生成文件太大，不能成功创建文件，导致引出失败。", "002012030028755", SubSystemType.BOS,
                       new object[0]), MessageBoxOptions.OKCancel, delegate (MessageBoxResult result)
                       {
                           if (result == MessageBoxResult.OK)
                           {
                               this.CreateExcel(dataSets);
                           }
                       }, ResManager.LoadKDString("当前引出数据量较大，会消耗服务器大量资源，也可能生成文件失败。请确认是否继续？", "002012030028754", SubSystemType.BOS, new object[0]), MessageBoxType.Notice);
                return;
            }
            this.CreateExcel(dataSets);

        }

        /// <summary>
        /// Writes each data set to its own file through ExcelOperation, after plugins may change
        /// it. One data set goes to the base path plus .xlsx or .xls. Several go to _partN files
        /// numbered from 1 by list position, e.g. the third becomes name_part3.xls; a null entry
        /// leaves a gap in that numbering.
        /// </summary>
        private void CreateExcel(List<DataSet> dataSets, bool isautofillcolor = true)
        {
            if (dataSets.Count == 1)
            {
                var dataSet = dataSets[0];
                if (dataSet == null)
                {
                    return;
                }

                var exportFileType = this.GeExcelFileType();
                var dataArgs = new BeforeExportDataNewArgs(dataSet, BOSEnums.ExportOperateType.Export)
                {
                    ExportFileType = exportFileType
                };
                this.FireBeforeExportDataNew(dataArgs);
                using (var uitl = new ExcelOperation(this.View))
                {
                    uitl.BeginExport();
                    uitl.ExportFileWithoutPlugIn(dataSet, isautofillcolor, null);
                    if (this.ExportFileType == SaveFileType.XLSX)
                    {
                        // The base paths are extended in place, so they must still be as
                        // InitVariable set them.
                        this._FilePath += ".xlsx";
                        this._OutServicePath += ".xlsx";
                    }
                    else
                    {
                        this._FilePath += ".xls";
                        this._OutServicePath += ".xls";
                    }
                    uitl.EndExport(_FilePath, this.ExportFileType);
                    DownLoadFile(this._OutServicePath);
                }
            }
            else if (dataSets.Count > 1)
            {
                List<string> listDownLoadUrl = new List<string>();
                for (int i = 0; i < dataSets.Count; i++)
                {
                    var dataSet = dataSets[i];
                    string tempFile = string.Empty;
                    string outServerFile = string.Empty;
                    if (dataSet != null)
                    {                   
                        var exportFileType = this.GeExcelFileType();
                        var dataArgs = new BeforeExportDataNewArgs(dataSet, BOSEnums.ExportOperateType.Export)
                        {
                            ExportFileType = exportFileType
                        };
                        this.FireBeforeExportDataNew(dataArgs);

                        using (var uitl = new ExcelOperation(this.View))
                        {
                            uitl.BeginExport();
                            
                            uitl.ExportFileWithoutPlugIn(dataSet, isautofillcolor, null);
                            if (this.ExportFileType == SaveFileType.XLSX)
                            {
                                tempFile = string.Format("{0}_part{1}.xlsx", _FilePath, i + 1);
                                outServerFile = string.Format("{0}_part{1}.xlsx", _OutServicePath, i + 1);
                            }
                            else
                            {
                                tempFile = string.Format("{0}_part{1}.xls", _FilePath, i + 1);
                                outServerFile = string.Format("{0}_part{1}.xls", _OutServicePath, i + 1);
                            }
                            // The URL is queued before EndExport writes the file.
                            listDownLoadUrl.Add(outServerFile);
                            uitl.EndExport(tempFile, this.ExportFileType);
                        }                     
                    }
                }
                DownLoadFiles(listDownLoadUrl);
            }
            this.LogMessage(0, "", false, true);
        }

        /// <summary>
        /// Returns the largest columns × rows product over all non-empty tables, logging each
        /// counted table's row count. A 40-column table of 150000 rows gives 6000000, which is
        /// above EXCELMAXSIZE. Tables without columns or rows are ignored, and a null or empty list
        /// gives 0.
        /// </summary>
        private long DataSetMaxSize(List<DataSet> lstds)
        {
            this.LogMessage(0, "",true);

            long maxSize = 0;
            if (lstds != null && lstds.Count() > 0)
            {
                foreach (var ds in lstds)
                {
                    if (ds != null && ds.Tables.Count != 0)
                    {
                        foreach (DataTable dt in ds.Tables)
                        {
                            if (dt != null && dt.Columns.Count != 0 && dt.Rows.Count != 0)
                            {
                                this.LogMessage(dt.Rows.Count, dt.TableName);

                                var dsSize = (long)(dt.Columns.Count * dt.Rows.Count);
                                maxSize = dsSize > maxSize ? dsSize : maxSize;
                            }
                        }
                    }
                }
            }

            return maxSize;
        }

        /// <summary>
        /// A model plugin fills BeforeExportData: Headers name the Excel columns and DataSource
        /// supplies the rows. A missing or empty data source shows an error; missing headers write
        /// nothing and open no download.
        /// </summary>
        private void ExportDataFromDynamicForm()
        {
            DynamicFormModelPlugInProxy service = this.View.GetService<DynamicFormModelPlugInProxy>();
            if (service != null)
            {
                BeforeExportDataArgs beforeExportDataArgs = new BeforeExportDataArgs();
                service.FireBeforeExportData(beforeExportDataArgs);
                if (beforeExportDataArgs.DataSource == null || beforeExportDataArgs.DataSource.Count == 0)
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("请提供需要引出的数据！", "002012030003385", SubSystemType.BOS, new object[0]), "");
                    return;
                }
                List<ExcelField> headers = beforeExportDataArgs.Headers;
                List<DynamicObject> dataSource = beforeExportDataArgs.DataSource;
                using (ExcelOperation excelOperation = new ExcelOperation(this.View))
                {
                    if (headers != null && headers.Count > 0)
                    {
                        excelOperation.BeginExport();
                        excelOperation.FillColumnName(headers, 0);
                        DataTable dataTable = new DataTable();
                        DataRow dataRow = null;
                        foreach (DynamicObject current in dataSource)
                        {
                            // Columns are the union of property names, added as rows are visited,
                            // so rows handled before a column first appears keep it empty.
                            foreach (DynamicProperty objectProperty in current.DynamicObjectType.Properties)
                            {
                                if (!dataTable.Columns.Contains(objectProperty.Name))
                                {
                                    dataTable.Columns.Add(objectProperty.Name);
                                }
                            }
                            dataRow = dataTable.NewRow();
                            foreach (DataColumn dataColumn in dataTable.Columns.Cast<DataColumn>())
                            {
                                // A column the row has no property for is left empty.
                                if (current.DynamicObjectType.Properties.ContainsKey(dataColumn.ColumnName))
                                {
                                    dataRow[dataColumn] = current[dataColumn.ColumnName];
                                }
                            }
                            dataTable.Rows.Add(dataRow);
                        }
                        // Writes the headers and the built table into the sheet.
                        excelOperation.ExportToExcel(headers, dataTable, true);
                        if (this.ExportFileType == SaveFileType.XLSX)
                        {
                            this._FilePath += ".xlsx";
                            this._OutServicePath += ".xlsx";
                        }
                        else
                        {
                            this._FilePath += ".xls";
                            this._OutServicePath += ".xls";
                        }
                        excelOperation.EndExport(this._FilePath, this.ExportFileType);
                        this.DownLoadFile(this._OutServicePath);
                    }
                }
            }
        }

        /// <summary>
        /// Loads every distinct selected bill by key, in list order, and returns those the user may
        /// export. When none remain, it shows a notice and returns null. The per-bill check is
        /// skipped when export permission is not verified or the operation has no permission item.
        /// If Load returns null, null comes back without a notice.
        /// </summary>
        private DynamicObject[] GetExportData()
        {
            var idTable = base.ListView.Model.GetPKData();

            if (idTable == null)
            {
                return null;
            }

            // Keys are turned into strings here, while ExportByImport keeps the raw key objects.
            object[] filterPKIds = idTable.Select(p => p[0].ToString()).Distinct().ToArray();

            DynamicObject[] loadedData = BusinessDataServiceHelper.Load(this.View.Context, filterPKIds, this.View.BillBusinessInfo.GetDynamicObjectType());
            if (loadedData != null && loadedData.Length > 0)
            {
                string pkName = this.View.BillBusinessInfo.GetDynamicObjectType().PrimaryKey.Name;
                loadedData = CommonUtils.SortbySpecialPk(loadedData, filterPKIds);
                if (!VerifyExportPermission())
                {
                    return loadedData.ToArray();
                }

                string permissionItemId = this.FormOperation.PermissionItemId;
                if (permissionItemId.IsNullOrEmptyOrWhiteSpace())
                {
                    return loadedData.ToArray();
                }

                // 进行用户权限检查
                List<PermissionAuthResult> results =
                    this.View.Model.FuncPermissionAuth(loadedData, permissionItemId,
                        this.FormOperation.OperationName, true);


                IEnumerable<string> hasPermissionPKId =
                    from p in results
                    where p.Passed
                    select p.Id;


                var dataNeededToBeExported = hasPermissionPKId.ToArray();

                if (dataNeededToBeExported.Length == 0)
                {
                    // Unlike the paged route, the whole-selection route tells the user when no
                    // bill passes.
                    this.View.ShowMessage(string.Format(ResManager.LoadKDString("您没有“{0}”的“引出”权限！", "002012030006064", SubSystemType.BOS), this.View.BillBusinessInfo.GetForm().Name),
                        MessageBoxType.Notice);
                    return null;
                }

                var selectedData = new DynamicObjectCollection(loadedData[0].DynamicObjectType);
                foreach (DynamicObject dy in loadedData)
                {
                    if (dataNeededToBeExported.Contains(dy[pkName].ToString()))
                    {
                        selectedData.Add(dy);
                    }
                }
                if (selectedData.Count == 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("没有可以引出的数据。", "002012030006067", SubSystemType.BOS), MessageBoxType.Notice);
                    return null;
                }
                return selectedData.ToArray();
            }

            if (loadedData != null && loadedData.Length == 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("没有可以引出的数据。", "002012030006067", SubSystemType.BOS), MessageBoxType.Notice);
            }

            return loadedData;
        }

        /// <summary>
        /// 初始化全局变量以及进行一些前置工作
        /// </summary>
        private void InitVariable()
        {
            View.Session["ProcessRateValue"] = 0;//先预设进度条的值为0

            string relativePath = "~" + PathUtils.GetServerPath(KeyConst.TEMPFILEPATH);//~/Temp/
            // Relies on HttpContext.Current, so it needs a current web request.
            this._directioy = HttpContext.Current.Server.MapPath(relativePath);//获取服务器该区域的实质路径
            this.InitDirectioy();

            // 获取文件名
            string fileName = string.Format("{0}_{1}",
                this.View.BillBusinessInfo.GetForm().Name,
                DateTime.Now.ToString("yyyyMMddHHmmssff"));
            // Slashes and plus signs are stripped before the general validity check, e.g. a form
            // name "A/B" yields "AB_" plus the timestamp.
            fileName = this.RemoveIllegalChar(fileName);
            fileName = PathUtils.GetValidFileName(fileName);

            // No extension yet; CreateExcel and ExportDataFromDynamicForm append .xlsx or .xls.
            this._FilePath = PathUtils.GetPhysicalPath(KeyConst.TEMPFILEPATH, fileName);
            this._OutServicePath = PathUtils.GetServerPath(KeyConst.TEMPFILEPATH,
                PathUtils.UrlEncode(fileName));
        }

        #region 公共方法

        /// <summary>
        /// 如果目录不存在则创建指定文件目录
        /// </summary>
        private void InitDirectioy()
        {
            // Creates the mapped temp directory when it is missing, so later writes have a target.
            string templocation = this._directioy;
            if (!Directory.Exists(templocation))
            {
                Directory.CreateDirectory(templocation);
            }
        }

        /// <summary>
        /// 移除文件名中的非法字符
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private string RemoveIllegalChar(string fileName)
        {
            // Removes forward slash, backslash and plus sign from the name.
            string[] c = new string[] { "/", @"\", "+" };
            foreach (string s in c)
                fileName = fileName.Replace(s, "");
            return fileName;
        }
        #endregion

        //下载文件
        protected void DownLoadFile(String url)
        {
            // Opens the floating BOS_FileDownLoad form with one url and the IsExportData flag.
            DynamicFormShowParameter parameter = new DynamicFormShowParameter();
            parameter.FormId = "BOS_FileDownLoad";
            parameter.OpenStyle.ShowType = ShowType.Floating;
            parameter.CustomParams.Add("IsExportData", "true");
            parameter.CustomParams.Add("url", url);
            this.View.ShowForm(parameter);
        }


        //下载多文件
        protected void DownLoadFiles(List<String> urls)
        {
            // Same as DownLoadFile, but passes the URL list as the complex parameter urls.
            DynamicFormShowParameter parameter = new DynamicFormShowParameter();
            parameter.FormId = "BOS_FileDownLoad";
            parameter.OpenStyle.ShowType = ShowType.Floating;
            parameter.CustomParams.Add("IsExportData", "true");
            parameter.CustomComplexParams.Add("urls", urls);
            this.View.ShowForm(parameter);
        }
    }


}
