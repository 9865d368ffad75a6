/*
 * Exports the rows selected on a list to Excel files and offers them for download. GetExportData
 * loads each selected bill once, by distinct primary key, and keeps only the bills that pass the
 * operation's function permission. ExportDataForExcel turns each batch of those bills into a
 * DataSet using the import template. DoExportData writes one workbook per DataSet under the temp
 * folder and opens the download form. When the layout has an "FProgressBar" control, the export
 * runs on a worker thread while a progress form is shown; otherwise it runs inline. The session
 * value "ProcessRateValue" is set to 0 before the export and to 100 when a progress-bar run ends.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.Excel;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 引出列表中选中的数据。
    /// </summary>
    public class ExportSelectedData : AbstractExport
    {
        /// <summary>
        /// Physical path of the export file without its extension. InitVariable sets it, and
        /// DoExportData adds ".xls", ".xlsx" or a "_partN" suffix.
        /// </summary>
        private string _FilePath = "";
        /// <summary>
        /// URL-style server path that matches _FilePath and is handed to the download form.
        /// </summary>
        private string _OutServicePath = "";
        private SaveFileType _fileType = SaveFileType.XLS;

        /// <summary>
        /// Physical temp directory resolved by MapPath. InitDirectioy creates it if it does not
        /// exist.
        /// </summary>
        private string _directioy = "";

        public override IFormOperation GetNewInstance()
        {
            return new ExportSelectedData();
        }

        protected override IOperationResult ExecuteOperation()
        {
            // When the operation is flow-controlled, it stops here and returns null before any
            // setting is loaded or any file is created.
            if (CheckIsFlowControlled())
            {
                return null;
            }

            // 根据当前的用户，取不同单据引出的个性化设置
            LoadExportUserSetting(this.View.BillBusinessInfo.GetForm().Id);

            // 变量初始化
            InitVariable();

            IOperationResult result = null;
            if (this.View is IListView)
            {
                // The threaded path with a progress form is used only when the view's layout has
                // an "FProgressBar" appearance.
                if (this.View.LayoutInfo.GetAppearance("FProgressBar") != null)
                {
                    DynamicFormShowParameter progressFormParameter = null;

                    if (this.View.Model is IListModelService)
                    {
                        IListModelService modelTmp = (IListModelService)this.View.Model;
                        // The list model is marked busy while exporting. The flag is cleared only
                        // in the progress form's close callback.
                        modelTmp.IsBusy = true;
                        progressFormParameter = this.View.ShowProcessFormDefault(
                                (r1) => { modelTmp.IsBusy = false; },
                                ResManager.LoadKDString("正在引出文件", "002012030023639", SubSystemType.BOS));
                    }
                    else
                    {
                        progressFormParameter = this.View.ShowProcessForm((r1) => { }, ResManager.LoadKDString("正在引出文件", "002012030023639", SubSystemType.BOS));
                    }

                    ProgressBar progress = this.View.GetControl<ProgressBar>("FProgressBar");
                    if (progress != null)
                    {
                        // The progress control is started before the worker task is queued.
                        progress.Start(1);

                        // 启动工作线程，执行导出任务
                        Kingdee.BOS.KDThread.MainWorker.QuequeTask(this.View.Context,
                            () =>
                            {
                                try
                                {
                                    // The export runs on a worker thread. InitVariable has already
                                    // run on the calling thread, so paths that depend on
                                    // HttpContext are resolved before this point.
                                    DoExportData();
                                    
                                    // The rate is set to 100 before SendDynamicFormAction, so the
                                    // pushed update reports the export as finished.
                                    this.View.Session["ProcessRateValue"] = 100;
                                    this.View.SendDynamicFormAction(this.View);
                                }
                                catch (Exception ex)
                                {
                                    // The rate is also set to 100 on failure, so the progress
                                    // display can end.
                                    this.View.Session["ProcessRateValue"] = 100;

                                    // An out-of-memory error, whether thrown directly or wrapped
                                    // as the inner exception, gets a message asking the user to
                                    // filter and export in smaller batches.
                                    if ((ex is OutOfMemoryException || ex.InnerException is OutOfMemoryException))
                                    {
                                        this.View.ShowMessage(ResManager.LoadKDString("内存不足，请改变过滤条件，分批引出数据。",
                                            "002012030026390",SubSystemType.BOS),MessageBoxType.Error);
                                    }
                                    else
                                    {
                                        // Any other error shows its stack trace.
                                        this.View.ShowErrMessage(ex.StackTrace,
                                                ResManager.LoadKDString("执行引出操作", "002012030003373",SubSystemType.BOS),MessageBoxType.Error);
                                    }

                                    // On failure, the progress form is closed explicitly and that
                                    // change is pushed to the client.
                                    IDynamicFormView progressForm = this.View.GetView(progressFormParameter.PageId);
                                    if (progressForm != null)
                                    {
                                        progressForm.Close();
                                        this.View.SendDynamicFormAction(progressForm);
                                    }
                                }
                            }, ar =>
                            {
                                // The completion callback only logs failures that carry an
                                // exception.
                                if (!ar.Success && ar.Exception != null)
                                {
                                    Logger.Error("ExportSelectedData", "执行引出操作出错。", ar.Exception);
                                }
                            }
                        );
                    }
                    else
                    {
                        // The layout declares the progress bar but the control could not be
                        // obtained, so the export runs inline and is marked complete.
                        DoExportData();
                        this.View.Session["ProcessRateValue"] = 100;
                    }
                }
                else
                {
                    DoExportData();
                }
            }
            else if (this.View != null)
            {
                ExportDataFromDynamicForm();
            }

            return result;
        }

        protected override bool DoAuthPermission(IOperationResult result)
        {
            return base.DoAuthPermission(result);
        }

        /// <summary>
        /// 变量初始化
        /// </summary>
        private void InitVariable()
        {
            this.View.Session["ProcessRateValue"] = 0;
            // The "~" prefix makes the path application-relative, as MapPath expects.
            string strTempSavePath = "~" + PathUtils.GetServerPath(KeyConst.TEMPFILEPATH);
            // This reads HttpContext.Current, which is available on the request thread where
            // InitVariable runs.
            _directioy = HttpContext.Current.Server.MapPath(strTempSavePath);

            //初始化目录
            InitDirectioy();

            // The file name is the form name followed by "_" and a 16-digit timestamp to
            // hundredths of a second. Two exports of the same form within the same hundredth of a
            // second get the same name.
            string strFileName = string.Format("{0}_{1}", this.View.BillBusinessInfo.GetForm().Name, DateTime.Now.ToString("yyyyMMddHHmmssff"));
            // A form name such as "In/Out" becomes "InOut" before the name is validated and turned
            // into a path.
            strFileName = RemoveIllegalChar(strFileName);
            strFileName = PathUtils.GetValidFileName(strFileName);
            _FilePath = PathUtils.GetPhysicalPath(KeyConst.TEMPFILEPATH, strFileName);
            // Only the file name is URL-encoded. The extension is appended later in DoExportData.
            _OutServicePath = PathUtils.GetServerPath(KeyConst.TEMPFILEPATH, PathUtils.UrlEncode(strFileName));
        }

        /// <summary>
        /// 初始化目录
        /// </summary>
        private void InitDirectioy()
        {
            string filePath = _directioy;
            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }
        }


        /// <summary>
        /// 去除非法字符，例如'/'、'\'字符会截断文件名，导致出现文件找不到现象
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private string RemoveIllegalChar(string fileName)
        {
            // Only '/' and '\' are removed here. Any other characters are handled by
            // PathUtils.GetValidFileName.
            string[] illegalStr = new string[] { "/", "\\" };
            foreach (string strTemp in illegalStr)
            {
                fileName = fileName.Replace(strTemp, "");
            }
            return fileName;
        }

        /// <summary>
        /// 按FormatId取得数据
        /// </summary>
        private void DoExportData()
        {
            var ds = this.ExportDataForExcel();
            List<string> fileUrls = new List<string>();

            // With no data, no file is written and nothing is logged.
            if (ds == null || ds.Count == 0)
            {
                return;
            }
            else
            {
                // This logging call is paired with the one at the end of the method, and both run
                // only when there is data.
                this.LogMessage(0, "", true, false);

                // A single batch produces one file with no "_part" suffix and is passed to
                // ExportToFile with the extra true argument.
                if (ds.Count == 1)
                {
                    var dataSource = ds[0];
                    if (dataSource == null)
                    {
                        return;
                    }
                    // 启动导出
                    using (var excelOperation = new ExcelOperation(this.View))
                    {

                        // 至此，已经得到需要引出的数据，打开Excel导出工作对象
                        excelOperation.BeginExport();
                        // 将数据写入Excel
                        excelOperation.ExportToFile(dataSource, true);

                        // With _FilePath "X", this becomes "X.xlsx" or "X.xls". Both the physical
                        // path and the download URL get the same extension.
                        if (_fileType == SaveFileType.XLSX)
                        {
                            _FilePath = _FilePath + ".xlsx";
                            _OutServicePath = _OutServicePath + ".xlsx";
                        }
                        else
                        {
                            _FilePath = _FilePath + ".xls";
                            _OutServicePath = _OutServicePath + ".xls";
                        }
                        excelOperation.EndExport(_FilePath, _fileType);
                        
                        // 引出后，提供下载文件
                        this.DownLoadFile(_OutServicePath);    
                    }


                    // One log entry is written per table, giving its row count and name.
                    foreach (DataTable dataTable in dataSource.Tables)
                    {
                        this.LogMessage(dataTable.Rows.Count, dataTable.TableName, false, false);
                    }
                }
                else if (ds.Count > 1)
                {
                    // Several batches produce one file each, numbered from 1. The third batch
                    // becomes "X_part3.xls".
                    for (var i = 0; i < ds.Count; i++)
                    {
                        var dataSource = ds[i];
                        string fileFullPath = string.Empty;
                        string serverPathFull = string.Empty;
                        // A null batch is skipped, but the counter still advances, so part numbers
                        // can have gaps.
                        if (dataSource != null)
                        {
                            using (var excelOperation = new ExcelOperation(this.View))
                            {
                                // 至此，已经得到需要引出的数据，打开Excel导出工作对象
                                excelOperation.BeginExport();

                                // 将数据写入Excel
                                excelOperation.ExportToFile(dataSource);
                                if (_fileType == SaveFileType.XLSX)
                                {
                                    fileFullPath = string.Format("{0}_part{1}.xlsx", _FilePath, i + 1);
                                    serverPathFull = string.Format("{0}_part{1}.xlsx", _OutServicePath, i + 1);
                                }
                                else
                                {
                                    fileFullPath = string.Format("{0}_part{1}.xls", _FilePath, i + 1);
                                    serverPathFull = string.Format("{0}_part{1}.xls", _OutServicePath, i + 1);
                                }
                                // The URL is recorded before EndExport writes the file.
                                fileUrls.Add(serverPathFull);
                                excelOperation.EndExport(fileFullPath, _fileType);
                            }


                            foreach (DataTable dataTable in dataSource.Tables)
                            {
                                this.LogMessage(dataTable.Rows.Count, dataTable.TableName, false, false);
                            }
                        }
                    }
                    // All parts are offered together in one download form.
                    this.DownLoadFiles(fileUrls);
                    
                }

                this.LogMessage(0, "", false, true);
            }
        }

        private void ExportDataFromDynamicForm()
        {
        }

        #region Excel导出方法

        /// <summary>
        ///  将引出数据按批次转换为Excel数据集。
        /// </summary>
        internal List<DataSet> ExportDataForExcel()
        {
            // Returns null or the permission-filtered bills.
            var dataArrays = this.GetExportData();

            // 没有数据，则直接返回
            if (dataArrays == null || dataArrays.Length == 0)
            {
                return null;
            }

            var dataSets = new List<DataSet>();

            // Splits the loaded bills into groups, and each group becomes its own DataSet.
            var batchDyArray = this.GetBachDyArray(dataArrays);

            foreach (var item in batchDyArray)
            {
                // 根据动态实体对象，取对应的动态Excel模型数据
                var excelData = InOutDataServiceHelper.GetExportDataByImportTemplate(this.View.Context, this.View.BillBusinessInfo, item, true);
                // One group with no exportable tables shows a notice and aborts the whole export,
                // dropping DataSets already built.
                if (excelData.Tables.Count == 0)
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("该单据中字段均不能引出！", "002012030003382",SubSystemType.BOS), "", MessageBoxType.Notice);
                    return null;
                }

                dataSets.Add(excelData);
            }

            return dataSets;
        }
        #endregion

        #region 权限、行过滤处理
        /// <summary>
        /// 取引出数据
        /// </summary>
        private DynamicObject[] GetExportData()
        {
            ListSelectedRowCollection rows = this.ListView.SelectedRowsInfo;
            //处理多行引出时重复引出问题
            var values = rows.GetPKEntryIdValues();
            // Distinct bill ids ensure each bill is loaded once. Selected rows (100,1), (100,2)
            // and (101,1) give ["100","101"].
            var pkIds = values.Select(x => x.Key.ToString()).Distinct().ToArray();
            DynamicObject[] expRows = BusinessDataServiceHelper.Load(
                this.View.Context,
                pkIds,
                this.View.BillBusinessInfo.GetDynamicObjectType());
            if (expRows != null && expRows.Length > 0)
            {
                //业务对象标识属性名称
                string pkName = ((DynamicMetadata)this.View.BillBusinessInfo.GetDynamicObjectType().PrimaryKey).Name;
                // When VerifyExportPermission returns false, every loaded bill is exported without
                // permission filtering.
                if (!VerifyExportPermission())
                {
                    return expRows.ToArray();
                }
                // 当没有指定权限项时，表示不进行权限控制，直接将数返回
                string permissionItemId = this.FormOperation.PermissionItemId;
                // An operation with no permission item id skips the permission check.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(permissionItemId))
                    return expRows.ToArray();

                // Checks the operation's permission item on each loaded bill. Each result carries
                // the bill's id and a Passed flag.
                var i = this.View.Model.FuncPermissionAuth(expRows, permissionItemId, this.FormOperation.OperationName, true);

                // 获取通过权限验证的对象标识，并转为数组
                var _values = from p in i
                              where p.Passed == true
                              select p.Id;
                string[] exportedIds = _values.ToArray();

                // If no bill passes, the user is told they lack export permission for this form,
                // and nothing is exported.
                if (exportedIds == null || exportedIds.Count() == 0)
                {
                    this.View.ShowMessage(string.Format(ResManager.LoadKDString("您没有“{0}”的“引出”权限！", "002012030006064",SubSystemType.BOS),
                        this.View.BillBusinessInfo.GetForm().Name), MessageBoxType.Notice);
                    return null;
                }

                // 将通过权限过虑的数据提取出来
                DynamicObjectCollection targetObjs = new DynamicObjectCollection(expRows[0].DynamicObjectType);
                foreach (var dy in expRows)
                {
                    // Ids are matched on the string form of each bill's primary key, and bills
                    // keep the order in which they were loaded.
                    if (exportedIds.Contains(dy[pkName].ToString()))
                    {
                        targetObjs.Add(dy);
                    }
                }

                if (targetObjs == null || targetObjs.Count == 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("没有可以引出的数据。", "002012030006067",SubSystemType.BOS), MessageBoxType.Notice);
                    return null;
                }

                return targetObjs.ToArray();
            }
            else
            {
                // When Load returns nothing, the user sees a notice, and the null or empty result
                // below makes the caller stop.
                this.View.ShowMessage(ResManager.LoadKDString("没有可以引出的数据。",
                    "002012030006067",SubSystemType.BOS), MessageBoxType.Notice);
            }

            return expRows;
        }
        #endregion

        #region 导出文件相关

        /// <summary>
        /// 下载导出的文件
        /// </summary>
        /// <param name="url">文件URL</param>
        protected void DownLoadFile(string url)
        {
            var filePage = new DynamicFormShowParameter();
            filePage.FormId = "BOS_FileDownLoad";
            filePage.OpenStyle.ShowType = ShowType.Floating;

            // "IsExportData" marks the download as exported data, and the single URL is passed as
            // a plain string parameter.
            filePage.CustomParams.Add("IsExportData", "true");
            filePage.CustomParams.Add("url", url);
            this.View.ShowForm(filePage);
        }


        /// <summary>
        /// 下载导出的文件
        /// </summary>
        /// <param name="urls">文件URL列表</param>
        protected void DownLoadFiles(List<string> urls)
        {
            var filePage = new DynamicFormShowParameter();
            filePage.FormId = "BOS_FileDownLoad";
            filePage.OpenStyle.ShowType = ShowType.Floating;

            filePage.CustomParams.Add("IsExportData", "true");
            // A list of URLs is not a string, so it is passed in CustomComplexParams rather than
            // CustomParams.
            filePage.CustomComplexParams.Add("urls", urls);
            this.View.ShowForm(filePage);
        }
        #endregion
    }
}
