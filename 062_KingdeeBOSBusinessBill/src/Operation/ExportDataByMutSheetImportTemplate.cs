/*
 * Exports a bill's records to Excel in the layout of its multi-sheet import template, or exports
 * rows supplied by form plug-ins when the view is not a list. ExecuteOperation loads the export
 * settings and calls InitVariable to build the file's base paths. It then runs DoExportData, on a
 * background worker when a progress bar is present. DoExportData calls ExportDataForExcel, which
 * uses GetExportData to load and permission-filter the selected records, then builds one DataSet
 * per group. The largest table size decides whether to ask for confirmation before CreateExcel
 * writes one file or numbered parts and opens the download form. InitVariable must run before any
 * file is written, because the later steps append the extension to the paths it sets.
 */
using Kingdee.BOS.Business.Bill.PlugIn;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.Excel;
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
    /// 按多页签引入模板引出数据。
    /// </summary>
    public class ExportDataByMutSheetImportTemplate : AbstractExport
    {
        /// <summary>
        /// 获取操作类实例
        /// </summary>
        /// <returns></returns>
        public override IFormOperation GetNewInstance()
        {
            // Each call gets a fresh instance, so every run starts with its own path and file-type
            // fields.
            return new ExportDataByMutSheetImportTemplate();
        }

        /// <summary>
        /// 执行引出操作。
        /// </summary>
        /// <returns></returns>
        protected override IOperationResult ExecuteOperation()
        {
            // When CheckIsFlowControlled reports true, the method returns null before any
            // settings, paths or progress value are set up.
            if (CheckIsFlowControlled())
            {
                return null;
            }
            // 注入引出个性化
            base.LoadExportUserSetting(this.View.BillBusinessInfo.GetForm().Id);
            // This runs before any branch, so the session progress value is reset to 0 and
            // _FilePath and _OutServicePath exist before either export path uses them.
            this.InitVariable();
            IOperationResult result = null;
            if (this.View is IListView)
            {
                // A list layout without an FProgressBar appearance exports synchronously on the
                // calling thread, with no progress form.
                if (this.View.LayoutInfo.GetAppearance("FProgressBar") == null)
                {
                    this.DoExportData();
                    return result;
                }
                DynamicFormShowParameter progressFormParameter = null;
                if (this.View.Model is IListModelService)
                {
                    // The list model is marked busy while the progress form is open, and the
                    // form's close callback clears the flag again.
                    var mode2 = this.View.Model as IListModelService;
                    mode2.IsBusy = true;
                    progressFormParameter = ViewUtils.ShowProcessFormDefault(this.View, (FormResult r1) => { mode2.IsBusy = false; }, ResManager.LoadKDString("正在引出文件", "002012030023639", SubSystemType.FORM, new object[0]));
                } else {
                    progressFormParameter = ViewUtils.ShowProcessForm(this.View, (FormResult r1) => {}, ResManager.LoadKDString("正在引出文件", "002012030023639", SubSystemType.FORM, new object[0]));
                }
                ProgressBar progressBar = base.View.GetControl<ProgressBar>("FProgressBar");
                if (progressBar != null)
                {
                    progressBar.Start(1);
                    Context context = base.View.Context;
                    // The export runs later on a worker thread through MainWorker.QuequeTask,
                    // using the context captured above. Both the success path and the catch path
                    // set ProcessRateValue to 100, so the progress form reaches completion even
                    // when the export throws.
                    Action exportAction = delegate()
                    {
                        try
                        {
                            this.DoExportData();
                            base.View.Session["ProcessRateValue"] = 100;
                            base.View.SendDynamicFormAction(base.View);
                        }
                        catch (Exception ex3)
                        {
                            base.View.Session["ProcessRateValue"] = 100;
                            // Out-of-memory errors, whether thrown directly or wrapped as the
                            // inner exception, get a resource message instead of the stack trace.
                            // All other errors show their stack trace and message.
                            if (!(ex3 is OutOfMemoryException) && !(ex3.InnerException is OutOfMemoryException))
                            {
                                base.View.ShowErrMessage(ex3.StackTrace, ex3.Message, MessageBoxType.Error);
                            } else {
                                base.View.ShowMessage(ResManager.LoadKDString("内存不足，请改变过滤条件，分批引出数据。", "002012030026390", SubSystemType.FORM, new object[0]), MessageBoxType.Error);
                            }
                            // After a failure, the progress form is looked up by the page id from
                            // its show parameter and closed, if it is still open.
                            IDynamicFormView dynamicFormView = base.View.GetView(progressFormParameter.PageId);
                            if (dynamicFormView != null)
                            {
                                dynamicFormView.Close();
                                base.View.SendDynamicFormAction(dynamicFormView);
                            }
                        }
                    };
                    // This completion callback only writes a log entry when the task reports
                    // failure with an exception. Exceptions caught inside exportAction do not
                    // reach it.
                    MainWorker.QuequeTask(context, exportAction, delegate(AsynResult ar)
                    {
                        if (!ar.Success && ar.Exception != null)
                        {
                            Logger.Error("ExprotData", "按多页签引入模板引出数据出错。", ar.Exception);
                        }
                    });
                } else {
                    // The layout has the appearance but the control was not found, so progress is
                    // set to complete and the export runs synchronously.
                    base.View.Session["ProcessRateValue"] = 100;
                    this.DoExportData();
                }
            } else if (this.View != null) {
                // Any non-list view takes the plug-in driven export. When View is null, nothing is
                // exported.
                this.ExportDataFromDynamicForm();
            }
            // result is never assigned, so the operation returns null on every path.
            return result;
        }

        /// <summary>
        /// 重写权限校验方法
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        protected override bool DoAuthPermission(IOperationResult result)
        {
            // Permission checking is left entirely to the base implementation.
            return base.DoAuthPermission(result);
        }

        /// <summary>
        /// 按多页签导出引入模板
        /// </summary>
        /// <returns></returns>
        internal List<DataSet> ExportDataForExcel()
        {
            // A null or empty result means GetExportData has already shown its own message, or
            // there was nothing selected.
            DynamicObject[] exportData = this.GetExportData();
            if (exportData == null || exportData.Length == 0)
            {
                return null;
            }
            // Each group returned by GetBachDyArray becomes its own DataSet, and later its own
            // file.
            List<DynamicObject[]> bachDyArray = this.GetBachDyArray(exportData);
            List<DataSet> list = new List<DataSet>();
            foreach (DynamicObject[] customSouces in bachDyArray)
            {
                DataSet exportDataByMutSheetImportTemplate = InOutDataServiceHelper.GetExportDataByMutSheetImportTemplate(this.View.Context, this.View.BillBusinessInfo, customSouces, true);
                // A DataSet with no tables stops the whole export and discards the sets already
                // built. For example, with three groups where the second yields no tables, the
                // method returns null and the first set is dropped.
                if (exportDataByMutSheetImportTemplate.Tables.Count == 0)
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("该单据中字段均不能引出！", "002012030003382", SubSystemType.FORM, new object[0]), "", MessageBoxType.Advise);
                    return null;
                }
                list.Add(exportDataByMutSheetImportTemplate);
            }
            return list;
        }

        /// <summary>
        /// 执行引出操作
        /// </summary>
        private void DoExportData()
        {
            List<DataSet> dataSets = this.ExportDataForExcel();
            // Returns silently here; any user message was already shown upstream.
            if (dataSets == null || dataSets.Count == 0)
            {
                return;
            }
            long num = this.DataSetMaxSize(dataSets);
            // The check uses the largest single table, not a total across tables. For example, 50
            // columns by 100,001 rows gives 5,000,050 cells and asks for confirmation. 50 columns
            // by 100,000 rows gives exactly 5,000,000 cells and exports directly.
            if (num > 5000000L)
            {
                // The confirmation is asynchronous: CreateExcel runs only inside the Yes callback.
                // The return after this call keeps the export from also running unconditionally.
                this.View.ShowMessage(ResManager.LoadKDString("继续操作可能大量占用服务器资源，导致其他用户操作变慢，甚至系统崩溃。也可能因为生成文件太大，不能成功创建文件，导致引出失败。", "002012030028755", SubSystemType.FORM, new object[0]), MessageBoxOptions.YesNo, delegate(MessageBoxResult result)
                {
                        if (result == MessageBoxResult.Yes)
                        {
                            this.CreateExcel(dataSets);
                        }
                }, ResManager.LoadKDString("当前引出数据量较大，会消耗服务器大量资源，也可能生成文件失败。请确认是否继续？", "002012030028754", SubSystemType.FORM, new object[0]), MessageBoxType.Advise);
                return;
            }
            this.CreateExcel(dataSets);
        }

        /// <summary>
        /// 创建excel
        /// </summary>
        /// <param name="dataSets"></param>
        private void CreateExcel(List<DataSet> dataSets, bool isautofillcolor = true)
        {
            // A single DataSet becomes one file named with the base path plus the extension.
            // Several DataSets become numbered part files handed to DownLoadFiles as a list.
            if (dataSets.Count == 1)
            {
                DataSet dataSet = dataSets[0];
                if (dataSet == null)
                {
                    return;
                }
                using (ExcelOperation excelOperation = new ExcelOperation(this.View))
                {
                    excelOperation.BeginExport();
                    excelOperation.ExportToFile(dataSet, isautofillcolor, null);
                    // The extension is appended to both the physical path and the download URL, so
                    // the two keep naming the same file. _fileType is assigned only by its
                    // initializer within this class.
                    if (this._fileType == SaveFileType.DEFAULT)
                    {
                        this._FilePath += ".xlsx";
                        this._OutServicePath += ".xlsx";
                    }
                    else
                    {
                        this._FilePath += ".xls";
                        this._OutServicePath += ".xls";
                    }
                    excelOperation.EndExport(this._FilePath, this._fileType);
                    this.DownLoadFile(this._OutServicePath);
                }
            }
            else if (dataSets.Count > 1)
            {
                List<string> list = new List<string>();
                for (int i = 0; i < dataSets.Count; i++)
                {
                    // Part numbers come from the list index, so a null DataSet is skipped but
                    // still uses up its number. For example, with sets [A, null, C], the files are
                    // _part1 and _part3.
                    DataSet partDataSet = dataSets[i];
                    string print = string.Empty;
                    string listUrl = string.Empty;
                    if (partDataSet != null)
                    {
                        using (ExcelOperation excelOperation2 = new ExcelOperation(this.View))
                        {
                            excelOperation2.BeginExport();
                            excelOperation2.ExportToFile(partDataSet, isautofillcolor, null);
                            if (this._fileType == SaveFileType.DEFAULT)
                            {
                                print = string.Format("{0}_part{1}.xlsx", this._FilePath, i + 1);
                                listUrl = string.Format("{0}_part{1}.xlsx", this._OutServicePath, i + 1);
                            }
                            else
                            {
                                print = string.Format("{0}_part{1}.xls", this._FilePath, i + 1);
                                listUrl = string.Format("{0}_part{1}.xls", this._OutServicePath, i + 1);
                            }
                            // The URL list is built for the download form, while the physical path
                            // is where EndExport writes the file.
                            list.Add(listUrl);
                            excelOperation2.EndExport(print, this._fileType);
                        }
                    }
                }
                this.DownLoadFiles(list);
            }
            // This runs whichever branch was taken, including when the list is empty and no file
            // was written.
            this.LogMessage(0, "", false, true);
        }

        /// <summary>
        /// 获取最大单元格数
        /// </summary>
        /// <param name="lstds"></param>
        /// <returns></returns>
        private long DataSetMaxSize(List<DataSet> lstds)
        {
            // Each non-empty table's row count and name are passed to LogMessage while the maximum
            // is searched.
            this.LogMessage(0, "", true, false);
            long num = 0L;
            if (lstds != null && lstds.Count<DataSet>() > 0)
            {
                foreach (DataSet dataSet in lstds)
                {
                    if (dataSet != null && dataSet.Tables.Count != 0)
                    {
                        foreach (DataTable dataTable in dataSet.Tables)
                        {
                            // Null tables and tables with no columns or no rows are skipped, so
                            // they never affect the maximum.
                            if (dataTable != null && dataTable.Columns.Count != 0 && dataTable.Rows.Count != 0)
                            {
                                this.LogMessage(dataTable.Rows.Count, dataTable.TableName, false, false);
                                long cellCount = (long)(dataTable.Columns.Count * dataTable.Rows.Count);
                                // Keeps the largest product of columns and rows seen so far. For
                                // example, tables of 10×1000 and 20×300 give 10,000 and 6,000, so
                                // 10,000 is returned.
                                num = ((cellCount > num) ? cellCount : num);
                            }
                        }
                    }
                }
            }
            return num;
        }

        /// <summary>
        /// 从动态表单引出数据
        /// </summary>
        private void ExportDataFromDynamicForm()
        {
            // Without the model plug-in proxy, there is no way to ask plug-ins for data, so
            // nothing is exported.
            DynamicFormModelPlugInProxy dynamicFormModelPlugInProxy = this.View.GetService<DynamicFormModelPlugInProxy>();
            if (dynamicFormModelPlugInProxy == null)
            {
                return;
            }
            BeforeExportDataArgs beforeExportDataArgs = new BeforeExportDataArgs();
            // Plug-ins fill DataSource and Headers on the args object during this event. An empty
            // DataSource shows a message and stops.
            dynamicFormModelPlugInProxy.FireBeforeExportData(beforeExportDataArgs);
            if (beforeExportDataArgs.DataSource == null || beforeExportDataArgs.DataSource.Count == 0)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请提供需要引出的数据！", "002012030003385", SubSystemType.FORM, new object[0]), "", MessageBoxType.Advise);
                return;
            }
            List<ExcelField> headers = beforeExportDataArgs.Headers;
            List<DynamicObject> dataSource = beforeExportDataArgs.DataSource;
            using (ExcelOperation excelOperation = new ExcelOperation(this.View))
            {
                // With no headers, the method returns inside the using block, so the
                // ExcelOperation is disposed without BeginExport ever being called.
                if (headers == null || headers.Count <= 0)
                {
                    return;
                }
                excelOperation.BeginExport();
                excelOperation.FillColumnName(headers, 0);
                DataTable dataTable = new DataTable();
                DataRow dataRow = null;
                foreach (DynamicObject dynamicObject in dataSource)
                {
                    // Columns are the union of property names, added in the order rows are met.
                    // For example, if the first row has A and B and the second has A and C, the
                    // table gets A, B and C.
                    foreach (DynamicProperty dynamicProperty in dynamicObject.DynamicObjectType.Properties)
                    {
                        if (!dataTable.Columns.Contains(dynamicProperty.Name))
                        {
                            dataTable.Columns.Add(dynamicProperty.Name);
                        }
                    }
                    dataRow = dataTable.NewRow();
                    foreach (DataColumn dataColumn in dataTable.Columns)
                    {
                        // Each value is read by column name from the current row; a column the
                        // row has no property for is left empty.
                        if (dynamicObject.DynamicObjectType.Properties.ContainsKey(dataColumn.ColumnName))
                        {
                            dataRow[dataColumn] = dynamicObject[dataColumn.ColumnName];
                        }
                    }
                    dataTable.Rows.Add(dataRow);
                }
                // Values in the table are written under the plug-in supplied headers.
                excelOperation.ExportToFile(headers, dataTable, null);
                if (this._fileType == SaveFileType.DEFAULT)
                {
                    this._FilePath += ".xlsx";
                    this._OutServicePath += ".xlsx";
                }
                else
                {
                    this._FilePath += ".xls";
                    this._OutServicePath += ".xls";
                }
                // The extension above follows _fileType, while EndExport is passed
                // SaveFileType.BIGEXCEL explicitly.
                excelOperation.EndExport(this._FilePath, SaveFileType.BIGEXCEL);
                this.DownLoadFile(this._OutServicePath);
            }
        }

        /// <summary>
        /// 获取引出数据
        /// </summary>
        /// <returns></returns>
        private DynamicObject[] GetExportData()
        {
            // Primary keys come from the list model's PK data, which is read from its first
            // column.
            DynamicObjectCollection pkdata = base.ListView.Model.GetPKData();
            if (pkdata == null)
            {
                return null;
            }
            // Values are turned into strings and de-duplicated, so repeated keys load one object.
            // For example, "1001", "1001", "1002" becomes ["1001", "1002"].
            string[] array = (from p in pkdata.Select((DynamicObject p) => p[0].ToString()).Distinct<string>()
            select p).ToArray<string>();
            DynamicObject[] loadedObjects = BusinessDataServiceHelper.Load(this.View.Context, array, this.View.BillBusinessInfo.GetDynamicObjectType());
            if (loadedObjects != null && loadedObjects.Length > 0)
            {
                string name = this.View.BillBusinessInfo.GetDynamicObjectType().PrimaryKey.Name;
                // When export permission is not verified, or the operation has no permission item,
                // every loaded object is returned unfiltered.
                if (!this.VerifyExportPermission())
                {
                    return loadedObjects.ToArray<DynamicObject>();
                }
                string permissionItemId = base.FormOperation.PermissionItemId;
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(permissionItemId))
                {
                    return loadedObjects.ToArray<DynamicObject>();
                }
                // 基础资料以及功能权限方案是否拥有此权限过滤
                List<PermissionAuthResult> source = this.View.Model.FuncPermissionAuth(loadedObjects, permissionItemId, base.FormOperation.OperationName, true);
                // Only ids whose authorization result passed are kept. Objects are then matched by
                // the string form of their primary key value.
                IEnumerable<string> source2 = from p in source
                                              where p.Passed
                                              select p.Id;
                string[] authOrgs = source2.ToArray<string>();
                // If no object passed, a message naming the form is shown and null is returned.
                if (authOrgs == null || authOrgs.Count<string>() == 0)
                {
                    this.View.ShowMessage(string.Format(ResManager.LoadKDString("您没有“{0}”的“引出”权限！", "002012030006064", SubSystemType.FORM, new object[0]), this.View.BillBusinessInfo.GetForm().Name), MessageBoxType.Advise);
                    return null;
                }
                // The filtered collection uses the first loaded object's type, which the length
                // check above guarantees exists.
                DynamicObjectCollection dynamicObjectCollection = new DynamicObjectCollection(loadedObjects[0].DynamicObjectType, null);
                foreach (DynamicObject dynamicObject in loadedObjects)
                {
                    if (authOrgs.Contains(dynamicObject[name].ToString()))
                    {
                        dynamicObjectCollection.Add(dynamicObject);
                    }
                }
                if (dynamicObjectCollection == null || dynamicObjectCollection.Count == 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("没有可以引出的数据。", "002012030006067", SubSystemType.FORM, new object[0]), MessageBoxType.Advise);
                    return null;
                }
                return dynamicObjectCollection.ToArray<DynamicObject>();
            } else {
                // This branch is reached when Load returned null or an empty array. An empty array
                // shows the no-data message, and the value is returned as is.
                if (loadedObjects.Length == 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("没有可以引出的数据。", "002012030006067", SubSystemType.FORM, new object[0]), MessageBoxType.Advise);
                }
                return loadedObjects;
            }
        }

        /// <summary>
        /// 变量赋值
        /// </summary>
        private void InitVariable()
        {
            // Progress starts at 0 here; the worker sets it to 100 when done.
            this.View.Session["ProcessRateValue"] = 0;
            string serverPath = "~" + PathUtils.GetServerPath(KeyConst.TEMPFILEPATH);
            // The temp folder's virtual path is mapped to a physical directory through the current
            // HTTP request. This is why InitVariable runs on the calling thread before any worker
            // starts.
            this._directioy = HttpContext.Current.Server.MapPath(serverPath);
            this.InitDirectioy();
            // The base name is the form name plus a timestamp down to hundredths of a second, for
            // example "Name_" followed by 16 digits. Slashes, backslashes and plus signs are
            // removed, and the result goes through GetValidFileName.
            string text = string.Format("{0}_{1}", this.View.BillBusinessInfo.GetForm().Name, DateTime.Now.ToString("yyyyMMddHHmmssff"));
            text = this.RemoveIllegalChar(text);
            text = PathUtils.GetValidFileName(text);
            // The physical path and the URL-encoded server path share the same base name. The
            // extension is added later at export time.
            this._FilePath = PathUtils.GetPhysicalPath(KeyConst.TEMPFILEPATH, text);
            this._OutServicePath = PathUtils.GetServerPath(KeyConst.TEMPFILEPATH, PathUtils.UrlEncode(text));
        }

        /// <summary>
        /// 初始化目录
        /// </summary>
        private void InitDirectioy()
        {
            string directioy = this._directioy;
            if (!Directory.Exists(directioy))
            {
                Directory.CreateDirectory(directioy);
            }
        }

        /// <summary>
        /// 文件名去除非法字符
        /// </summary>
        /// <returns></returns>
        private string RemoveIllegalChar(string fileName)
        {
            // Each listed character is removed entirely, not replaced. For example, "A/B+C"
            // becomes "ABC".
            string[] array = new string[]
            {
                "/",
                "\\",
                "+"
            };
            foreach (string oldValue in array)
            {
                fileName = fileName.Replace(oldValue, "");
            }
            return fileName;
        }

        /// <summary>
        /// 下载 
        /// </summary>
        /// <param name="url"></param>
        protected void DownLoadFile(string url)
        {
            // Opens the BOS_FileDownLoad form in a modeless main tab, passing the single URL and
            // the IsExportData flag as string parameters.
            DynamicFormShowParameter dynamicFormShowParameter = new DynamicFormShowParameter();
            dynamicFormShowParameter.FormId = "BOS_FileDownLoad";
            dynamicFormShowParameter.OpenStyle.ShowType = ShowType.MainNewTabPageModeless;
            dynamicFormShowParameter.CustomParams.Add("IsExportData", "true");
            dynamicFormShowParameter.CustomParams.Add("url", url);
            this.View.ShowForm(dynamicFormShowParameter);
        }

        /// <summary>
        /// Same as DownLoadFile, but the list of part URLs is passed through CustomComplexParams
        /// under "urls".
        /// </summary>
        protected void DownLoadFiles(List<string> urls)
        {
            DynamicFormShowParameter dynamicFormShowParameter = new DynamicFormShowParameter();
            dynamicFormShowParameter.FormId = "BOS_FileDownLoad";
            dynamicFormShowParameter.OpenStyle.ShowType = ShowType.MainNewTabPageModeless;
            dynamicFormShowParameter.CustomParams.Add("IsExportData", "true");
            dynamicFormShowParameter.CustomComplexParams.Add("urls", urls);
            this.View.ShowForm(dynamicFormShowParameter);
        }

        /// <summary>
        /// Physical output path. It has no extension until an export appends one.
        /// </summary>
        private string _FilePath = "";

        /// <summary>
        /// Server-side URL for the same file, built from the URL-encoded base name.
        /// </summary>
        private string _OutServicePath = "";

        private SaveFileType _fileType = SaveFileType.BIGEXCEL;

        /// <summary>
        /// Physical temp directory that InitDirectioy creates if it is missing.
        /// </summary>
        private string _directioy = "";

        private const long EXCELMAXSIZE = 5000000L;
    }
}
