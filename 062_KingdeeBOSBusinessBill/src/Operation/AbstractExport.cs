/*
 * Supplies the shared machinery that bill, list and report export operations build on. It loads a
 * user's saved export preferences, splits records into per-file batches, runs the export on a
 * background worker behind a progress form, and writes paged rows into one or more Excel files.
 * DoExport and DoTemplateExport take caller-supplied delegates that fetch a page of rows by start
 * index and size. Each Excel builder pulls pages through a callback until the data ends, the
 * export is stopped, or a file reaches its row cap, and then a new numbered file is started.
 * Progress and tip text travel through the view's Session keys "ProcessRateValue" and
 * "ProcessTips". LoadExportUserSetting, called from ExecuteOperation, sets ExportFileType and
 * ExportPageSize before any export runs, and finished files are handed to the download form.
 */
using Kingdee.BOS.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Excel;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Report.CrossReport;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.Excel;
using Kingdee.BOS.ServiceHelper.FileServer;
using Kingdee.BOS.Core.Objects.InputOutput;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Objects.Export;
using Kingdee.BOS.FileServer.Core.Object;
using System.Data;
using Kingdee.BOS.Core.Const;
using System.Diagnostics;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.FileServer.ProxyService;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Log;
using Kingdee.BOS.ServiceHelper.OSS;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Apm;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 单据引出抽象类
    /// </summary>
    public abstract class AbstractExport : AbstractDynamicFormOperation
    {
        /// <summary>
        /// EXCEL文件最大引出行数
        /// </summary>
        protected const int EXCELMAXROWCOUNT = 1000000;

        /// <summary>
        /// EXCEL97文件最大引出行数
        /// </summary>
        protected const int EXCEL97MAXCOUNT = 65500;

        /// <summary>
        /// Prefix of the per-user parameter key; LoadExportUserSetting appends the hash code of the
        /// upper-cased form id to it.
        /// </summary>
        private const string STRSETUPINFO = "ExportSetting";

        /// <summary>
        /// 权限验证开关
        /// </summary>
        public const string CUSTOMOPENPARAMETER_VERIFYEXPORTPERMISSION = "VerifyExportPermission";

        /// <summary>
        /// 是否终止引出标志
        /// </summary>
        protected bool isExportBreak = false;

        /// <summary>
        /// 引出excel行数
        /// </summary>
        protected int ExcelSheetMaxCount { get {
                // Only XLSX gets the 1,000,000-row limit; XLS and any other file type fall back to
                // 65,500.
                if (ExportFileType == SaveFileType.XLSX)
                {
                    return EXCELMAXROWCOUNT;
                }
                return EXCEL97MAXCOUNT;
            } 
        }

        /// <summary>
        /// 记录日志开始、引出完成信息
        /// </summary>
        /// <param name="exportCount">引出数据行数</param>
        /// <param name="tableName">分录名称</param>
        /// <param name="isInit">是否初始化，初始化将清除原有信息</param>
        /// <param name="isWrite">是否写日志</param>
        protected void LogMessage(long exportCount = 0, string tableName = "", bool isInit = true, bool isWrite = true)
        {
            // When the operation has operate logging turned off, no log text is built or written,
            // and _logMessage stays as it was.
            if (!this.FormOperation.WriteOperateLog)
            {
                return;
            }
            // With isInit false, successive calls append to the same buffer, such as one "view ...
            // exported N rows" entry per entry table, and a final call with isWrite true writes
            // them together.
            if (isInit)
            {
                this._logMessage.Clear();
            }
            // A zero or negative count adds no text, so a call like LogMessage(0, "", false, true)
            // only flushes what is already buffered.
            if (exportCount > 0)
            {
                string str = string.Empty;
                if (string.IsNullOrWhiteSpace(tableName))
                {
                    str = string.Format(ResManager.LoadKDString("成功引出{0}行数据", "002012030036947", SubSystemType.BOS, new object[0]), exportCount);
                }
                else
                {
                    str = string.Format(ResManager.LoadKDString("视图【{0}】成功引出{1}行数据；", "002012030032471", SubSystemType.BOS, new object[0]), tableName, exportCount);
                }
                this._logMessage.Append(str);
            }
            if (isWrite)
            {
                // The written message is cut to its first 2000 characters, so longer buffers lose
                // their tail.
                var logmsg = this._logMessage.ToString().Length > 2000 ? this._logMessage.ToString().Substring(0, 2000) : this._logMessage.ToString();
                this.WriteLog(logmsg);
            }
        }

        /// <summary>
        /// 重写验证权限
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        protected override bool DoAuthPermission(IOperationResult result)
        {
            // A form operation with no permission item is allowed outright; otherwise the decision
            // goes to the base class's functional permission check.
            if (string.IsNullOrWhiteSpace(this.FormOperation.PermissionItemId))
            {
                return true;
            }
            return base.FuncPermissionAuth(string.Empty, true, string.Empty, true);
        }

        /// <summary>
        /// 加载用户偏好后，执行操作逻辑
        /// </summary>
        /// <returns></returns>
        protected override IOperationResult ExecuteOperation()
        {
            // Preferences are loaded first so that ExportFileType, _isMergeHead and ExportPageSize
            // are set before the base class runs the operation body that performs the export.
            this.LoadExportUserSetting(this.View.BillBusinessInfo.GetForm().Id);
            return base.ExecuteOperation();
        }

        /// <summary>
        /// 加载用户偏好
        /// </summary>
        /// <param name="formId"></param>
        protected void LoadExportUserSetting(string formId)
        {
            // Settings are stored per user under STRSETUPINFO plus the hash of the upper-cased
            // form id, so the same form id in any letter case maps to one key.
            var objStr = UserParamterServiceHelper.Load(this.View.Context, STRSETUPINFO + formId.ToUpper().GetHashCode(), this.View.Context.UserId, "");
            // An empty string or the bare "<Root />" document counts as no saved setting and
            // selects XLSX.
            if (!string.IsNullOrWhiteSpace(objStr) && objStr != "<Root />")
            {
                var jsonArray = new JSONArray(objStr);
                var fileType = GetValuebyKey(jsonArray, "filetype");
                if (!ObjectUtils.IsNullOrEmpty(fileType))
                {
                    // If the stored text does not parse as a SaveFileType, TryParse still assigns
                    // its out argument, leaving ExportFileType at the enum's default value rather
                    // than its previous value.
                    Enum.TryParse(fileType, out ExportFileType);
                }
                // The merge-head flag is read from the raw setting text, not from the parsed
                // array, and changes only when a setting exists; otherwise the field keeps its
                // initial true.
                _isMergeHead = ParameterUtils.GetExportUserInfoIsMergeHead(objStr);
            }
            else
            {
                ExportFileType = SaveFileType.XLSX;
            }
            // The page size always comes from the system parameter here, replacing the
            // configuration value the field was initialised with.
            ExportPageSize = SystemParameterServiceHelper.GetOutputBatchCount(View.Context);
        }

        /// <summary>
        /// 获取每个文件导出的单据数
        /// </summary>
        /// <returns></returns>
        protected int GetBillCountPerExportFile()
        {
            // The configured count is capped at 100,000. A value of 0 passes through, and
            // GetBachDyArray then returns one batch while CheckDataSet returns one part.
            var count = KDConfiguration.Current.BillCountPerExportFile;
            if (count > 100000)
            {
                return 100000;
            } 
            return count;
        }

        /// <summary>
        /// 获取每个文件导出的报表数
        /// </summary>
        /// <returns></returns>
        protected int GetReportCountPerExportFile()
        {
            // Same 100,000 cap as the bill count, read from the report setting instead.
            var count = KDConfiguration.Current.ReportCountPerExportFile;
            if (count > 100000)
            {
                return 100000;
            }
            return count;
        }

        /// <summary>
        /// 根据设置的单个文件最大导出记录数，对导出结果集分组, 返回分组结果
        /// </summary>
        /// <param name="dys"></param>
        /// <returns></returns>
        protected List<DynamicObject[]> GetBachDyArray(DynamicObject[] dys)
        {
            var result = new List<DynamicObject[]>();            
            // count is the maximum number of records per file. Example: 25,000 objects with count
            // 10,000 give batches of 10,000, 10,000 and 5,000.
            var count = GetBillCountPerExportFile();
            //不做分文件处理
            if (count == 0)
            {
                result.Add(dys);
                return result;
            }

            // An array that fits within one file is returned as a single batch holding the
            // original array.
            if (dys.Length <= count)
            {
                result.Add(dys);
            }
            else
            {
                DynamicObject[] bachDys;
                var index = 0;
                // Each pass takes the next count objects, so the final batch holds whatever
                // remains and may be shorter than count.
                while (index < dys.Length)
                {
                    bachDys = dys.Skip(index).Take(count).ToArray();
                    if (bachDys != null && bachDys.Length > 0)
                    {
                        result.Add(bachDys);
                    }
                    index += count;
                }
            }
            return result;
        }

        /// <summary>
        /// 根据设置的单个文件最大导出记
        /// 录数，对导出结果集分组, 返回分组结果
        /// </summary>
        /// <param name="dys"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        protected List<DynamicObject[]> GetBachDyArray(DynamicObject[] dys, int count)
        {
            var result = new List<DynamicObject[]>();
            // Unlike the overload above, count here sets roughly how many batches to form: the
            // batch size is dys.Length / count, rounded down. Example: 10 objects with count 3
            // give a batch size of 3 and batches of 3, 3, 3 and 1, so four groups.
            var cnt = dys.Length / count;
            //不做分文件处理
            if (cnt == 0)
            {
                result.Add(dys);
                return result;
            }

                DynamicObject[] bachDys;
                var index = 0;
                while (index < dys.Length)
                {
                    bachDys = dys.Skip(index).Take(cnt).ToArray();
                    if (bachDys != null && bachDys.Length > 0)
                    {
                        result.Add(bachDys);
                    }
                    index += cnt;
                }

            return result;
        }

        /// <summary>
        /// 检查数据集
        /// </summary>
        /// <param name="ds"></param>
        /// <returns></returns>
        protected int CheckDataSet(DataSet ds)
        {
            // Returns how many parts a data set should be split into. The part size is five times
            // the per-file bill count, and the total is the row count of the largest table.
            var orgCount = GetBillCountPerExportFile();
            var count = 0;
            foreach (DataTable dt in ds.Tables)
            {
                if (dt != null && dt.Rows.Count > count)
                {
                    count = dt.Rows.Count;
                }
            }
            // A non-positive per-file setting means no splitting, so the result is one part
            // whatever the row count.
            if (orgCount <= 0)
            {
                return 1;
            }
            // Parts are counted by rounding up. Example: a per-file count of 1,000 gives a part
            // size of 5,000. 12,000 rows give 12000 / 5000 = 2 plus 1 for the 2,000-row remainder,
            // so 3. Exactly 10,000 rows give 2, and 5,000 rows or fewer give 1.
            if (count > orgCount * 5)
            {
                if (count % (orgCount * 5) != 0)
                {
                    return count / (orgCount * 5) + 1;
                }
                return count / (orgCount * 5);
            }

            return 1;
        }

        /// <summary>
        /// Finds the first element of a settings array whose "key" entry equals key and returns its
        /// "value" as a string. A null array, or no matching element, yields an empty string.
        /// </summary>
        private string GetValuebyKey(JSONArray jsonArray, string key)
        {
            var ret = string.Empty;
            if (jsonArray == null)
            {
                return ret;
            }
            for (var i = 0; i < jsonArray.Count; i++)
            {
                // Each element is expected to be a dictionary carrying "key" and "value" entries,
                // as stored in the user setting text.
                var input = jsonArray[i] as Dictionary<string, object>;
                if (input["key"] != null && input["key"].ToString() == key)
                {
                    ret = input["value"].Object2String();
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// 验证权限开关
        /// </summary>
        /// <returns></returns>
        protected bool VerifyExportPermission()
        {
            // Only an explicit custom parameter that parses as false turns verification off; a
            // missing value or one that does not parse as a boolean keeps it on.
            var custom = this.ListView.OpenParameter.GetCustomParameter(CUSTOMOPENPARAMETER_VERIFYEXPORTPERMISSION);
            bool tmp;
            if (custom != null && bool.TryParse(custom.ToString(), out tmp) && tmp == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 检查流量控制
        /// </summary>
        /// <returns></returns>
        protected bool CheckIsFlowControlled()
        {
            // The error is shown here when the file server reports flow control, so callers only
            // need to stop on a true result.
            if (FileServerHelper.GetIsFlowControlled(View.Context))
            {
                View.ShowErrMessage(MessageResource.FlowControlledMessage);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 判断是否被终止了引出
        /// </summary>
        /// <returns></returns>
        protected bool IsExportBreak()
        {
            // The export counts as stopped when the flag is set or when the view's user token
            // resolves to no context.
            Context ctx = UserServiceHelper.GetContextByToken(View.Context.UserToken);
            if (isExportBreak || ctx == null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="files"></param>
        protected void DeleteFiles(List<string> files)
        {
            // Missing paths are skipped and any failure to delete is swallowed, so cleanup does
            // not interrupt the caller's own error handling.
            foreach (var file in files)
            {
                if (File.Exists(file))
                {
                    try
                    {
                        File.Delete(file);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// 异步执行引出
        /// </summary>
        /// <param name="funExport"></param>
        protected void AsynExport(Action funExport)
        {
            // The export runs on a background worker only when the form layout includes a
            // FProgressBar appearance and its control is found; otherwise funExport runs on the
            // calling thread.
            if (this.View.LayoutInfo.GetAppearance("FProgressBar") != null)
            {
                DynamicFormShowParameter progressFormParameter = null;
                // For report, cross report and list models, the IsBusy flag is raised before the
                // worker starts and lowered by the progress form's close callback.
                if (this.View.Model is ISysReportModelService)
                {
                    var tmp = (ISysReportModelService)this.View.Model;
                    tmp.IsBusy = true;
                    progressFormParameter = this.View.ShowProcessFormDefault(r1 =>
                    {
                        tmp.IsBusy = false;
                    }, true);
                }
                else if (this.View.Model is ICrossReportModelService)
                {
                    var tmp = (ICrossReportModelService)this.View.Model;
                    tmp.IsBusy = true;
                    progressFormParameter = this.View.ShowProcessFormDefault(r1 =>
                    {
                        tmp.IsBusy = false;
                    }, true);
                }
                else if (this.View.Model is IListModelService)
                {
                    var tmp = (IListModelService)this.View.Model;
                    tmp.IsBusy = true;
                    progressFormParameter = this.View.ShowProcessFormDefault(r1 =>
                    {
                        tmp.IsBusy = false;
                    }, true);
                }
                else
                {
                    // Other models get a progress form with an empty close callback, since there
                    // is no busy flag to clear.
                    progressFormParameter = this.View.ShowProcessForm(r1 =>
                    {
                    }, true);
                }
                var progressBar = View.GetControl<ProgressBar>("FProgressBar");
                if (progressBar != null)
                {
                    progressBar.Start(1);
                    // The APM configuration and the view context are captured here. The APM
                    // setting and the view language are reapplied inside the worker so the queued
                    // task runs with the same settings as the request.
                    var apmConfig = ApmConfig.Config;
                    var ctx = this.View.Context;
                    Action action = () =>
                    {
                        ApmConfig.Config = apmConfig;
                        CultureInfoUtils.SetCurrentLanguage(this.View.Context);
                        try
                        {                            
                            funExport();
                            // Setting the rate to 100 and pushing the view action lets the
                            // progress form see completion.
                            this.View.Session["ProcessRateValue"] = 100;
                            View.SendDynamicFormAction(View);
                        }
                        catch (Exception ex)
                        {
                            // On failure the rate is also forced to 100 so the progress display
                            // ends. The message differs when memory ran out, and the progress view
                            // is closed before the exception is rethrown.
                            this.View.Session["ProcessRateValue"] = 100;
                            if (ex is OutOfMemoryException || (ex.InnerException is OutOfMemoryException))
                            {
                                this.View.ShowMessage(ResManager.LoadKDString("内存不足，请改变过滤条件，分批引出数据。", "002012030026390", SubSystemType.BOS, new object[0]), MessageBoxType.Advise);
                            }
                            else
                            {
                                this.View.ShowErrMessage(ex.StackTrace, ex.Message, MessageBoxType.Advise);
                            }
                            var progressView = this.View.GetView(progressFormParameter.PageId);
                            if (progressView != null)
                            {
                                progressView.Close();
                                this.View.SendDynamicFormAction(progressView);
                            }
                            // Rethrowing hands the exception to the worker, whose callback below
                            // logs it and shows the inner exception's message when there is one.
                            throw;
                        }
                    };
                    Action<AsynResult> callback = delegate (AsynResult ar)
                    {
                        if (!ar.Success && ar.Exception != null)
                        {
                            Logger.Error("ExprotData", "执行引出操作出错。", ar.Exception);
                            if (ar.Exception.InnerException != null)
                            {
                                this.View.ShowErrMessage(ar.Exception.InnerException.Message);
                            }
                        }
                    };
                    MainWorker.QuequeTask(ctx, action, callback);
                }
                else
                {
                    // When the layout declares the progress bar but no control is found, the rate
                    // is set to 100 up front and the export runs synchronously.
                    this.View.Session["ProcessRateValue"] = 100;
                    funExport();
                }

            }
            else
            {
                funExport();
            }              
        }

        /// <summary>
        /// 执行引出
        /// </summary>
        protected void DoExport(ExcelHeader2 header, int totalCount, Func<int, int, bool, List<IExcelRow2>> getData, Func<List<IExcelRow2>> getSummaryRows = null)
        {
            // Overall timing for the import/export log starts here; the stopwatch below times each
            // phase for the message text saved with the export record.
            var time = DateTime.Now;

            var para = new ExportRecordParameter();
            para.FormId = this.View.BillBusinessInfo.GetForm().Id;
            para.TotalRows = totalCount;

            var stopwatch = Stopwatch.StartNew();
            var msgData = string.Empty;
            //1、记录导出状态, 导出开始
            var recId = InOutDataServiceHelper.JoinToExportQueue(this.View.Context, para);
            para.RecordId = recId;            
            //2、导出完成, 更新导出记录
            var isUpdateExportStatus = false;
            try
            {
                //3、排队并更新导出状态为'进行中'
                if (!InOutDataServiceHelper.WaitToExport(this.View.Context, recId, IsExportBreak, (string msg) => this.View.Session["ProcessTips"] = msg))
                {
                    return;
                }
                
                // The per-file cap is always the XLSX limit, since every file here is written as
                // .xlsx regardless of ExportFileType.
                int maxRowCount = EXCELMAXROWCOUNT;
                int queryCount = this.ExportPageSize;
                bool isEnableExportCache = KDConfiguration.Current.IsEnableExportCache;
                int startIndex = 0;
                int rowCount = 0;
                var vUrls = new List<string>();
                var vFiles = new List<string>();
                // The base name combines form name, a timestamp to hundredths of a second and the
                // user id; GetValidFileName then filters out characters not allowed in file names.
                var file = string.Format("{0}_{1}_{2}", this.View.BillBusinessInfo.GetForm().Name, System.DateTime.Now.ToString("yyyyMMddHHmmssff"), this.View.Context.UserId);
                bool finished = false;
                //非法字符过滤
                file = PathUtils.GetValidFileName(file);
                stopwatch.Stop();
                msgData += string.Format(ResManager.LoadKDString("导出初始化消耗:{0}(ms){1}", "002012030032977", SubSystemType.BOS), stopwatch.ElapsedMilliseconds, System.Environment.NewLine);
                int cntFile = 0;

                // TotalRows is reset and from here on counts rows actually fetched, so the success
                // record reports what was exported rather than the expected total.
                para.TotalRows = 0;

                // Each pass writes one file, and passes after the first add a numbered split-file
                // suffix. The loop ends only when the row callback sets finished.
                while (!finished)
                {
                    rowCount = 0;
                    var fileName = file;
                    if (cntFile > 0)
                    {
                        fileName += string.Format(ResManager.LoadKDString("_分文件{0}", "002012030032781", SubSystemType.BOS), cntFile);
                    }
                    fileName += ".xlsx";
                    // Physical paths are kept for deletion on stop or error, and URL-encoded
                    // server paths are kept for the download form.
                    vFiles.Add(PathUtils.GetPhysicalPath(KeyConst.TEMPFILEPATH, fileName));
                    vUrls.Add(PathUtils.GetServerPath(KeyConst.TEMPFILEPATH, PathUtils.UrlEncode(fileName)));
                    
                    var builder = new ExcelBuilder2(fileName);
                    try
                    {
                        builder.OutputDiretory = this.OutDiretory;
                        builder.SetHeader(header);
                        // The builder calls this delegate for more rows while HasNext is true.
                        // Counters are captured variables, so startIndex carries over from one
                        // file to the next while rowCount restarts per file.
                        var result = builder.Build(delegate ()
                           {
                               var getRowSRet = new GetRowsResult2();
                               // A stop seen inside the callback ends this file and the outer
                               // loop, and records the break on the export record.
                               if (IsExportBreak())
                               {
                                   getRowSRet.HasNext = false;
                                   getRowSRet.IsBreak = true;
                                   finished = true;

                                   //终止导出
                                   InOutDataServiceHelper.UpdateExportBreak(this.View.Context, recId);
                                   isUpdateExportStatus = true;
                               }
                               else
                               {
                                   // Each request is trimmed so a file never passes the cap.
                                   // Example: with a page size of 300,000 and 900,000 rows already
                                   // in this file, only 100,000 are requested.
                                   var availableRowCnt = queryCount;
                                   if (rowCount + availableRowCnt >= maxRowCount)
                                   {
                                       availableRowCnt = maxRowCount - rowCount;
                                   }
                                   stopwatch.Restart();
                                   // The cache flag is true only for the first page of the whole
                                   // export, and only when caching is enabled in configuration.
                                   var rows = getData(startIndex, availableRowCnt, isEnableExportCache && startIndex == 0);
                                   stopwatch.Stop();
                                   msgData += string.Format(ResManager.LoadKDString("获取数据从'{0}'到'{1}'消耗:{2}(ms){3}", "002012030032978", SubSystemType.BOS), startIndex + 1, startIndex + availableRowCnt, stopwatch.ElapsedMilliseconds, System.Environment.NewLine);

                                   stopwatch.Restart();
                                   if (rows != null && rows.Count > 0)
                                   {
                                       //记录引出的行数
                                       para.TotalRows += rows.Count;
                                       getRowSRet.Rows = rows;
                                       getRowSRet.HasNext = true;
                                       startIndex += rows.Count;
                                       rowCount += rows.Count;

                                       // Progress is scaled to 90 percent of the expected total.
                                       // Example: 45,000 of 100,000 rows fetched gives 40, because
                                       // integer arithmetic rounds down.
                                       this.View.Session["ProcessRateValue"] = startIndex * 90 / totalCount;
                                       // A short page that also brings the fetched count up to the
                                       // expected total marks the end. Summary rows are appended
                                       // to this last page and the outer loop stops.
                                       if(rows.Count < availableRowCnt && para.TotalRows >= totalCount)
                                       {
                                           getRowSRet.HasNext = false;
                                           if (getSummaryRows != null)
                                           {
                                               foreach (var row in getSummaryRows())
                                               {
                                                   getRowSRet.Rows.Add(row);
                                               }
                                           }
                                           finished = true;
                                       }
                                   }
                                   else
                                   {
                                       // An empty or null page also ends the export, and summary
                                       // rows are written only when at least one row was fetched
                                       // before.
                                       getRowSRet.HasNext = false;
                                       //导出合计行
                                       if (startIndex > 0 && getSummaryRows != null)
                                       {
                                           getRowSRet.Rows = getSummaryRows();
                                       }
                                       finished = true;
                                   }

                                   // Reaching the cap ends the current file without setting
                                   // finished, so the outer loop opens a new split file and
                                   // continues from startIndex.
                                   if (rowCount >= maxRowCount)
                                   {
                                       getRowSRet.HasNext = false;
                                   }
                               }
                               return getRowSRet;
                           }
                        );                       
                        // A stop after Build records the break and deletes every file created so
                        // far, including earlier split files, then returns without offering a
                        // download.
                        if (IsExportBreak())
                        {
                            //终止导出
                            InOutDataServiceHelper.UpdateExportBreak(this.View.Context, recId);
                            isUpdateExportStatus = true;
                            DeleteFiles(vFiles);
                            return;
                        }
                        // A failed build records the error, removes all files, shows the message
                        // and throws. The outer catch then records the error again with the
                        // exception message.
                        if (!result.Success)
                        {
                            //执行错误
                            InOutDataServiceHelper.UpdateExportError(this.View.Context, recId, result.Message);
                            isUpdateExportStatus = true;                            

                            DeleteFiles(vFiles);
                            this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("引出过程发生异常！详细信息：{0}", "002012030032759", SubSystemType.BOS), result.Message));
                            throw new KDException("Export", result.Message);
                        }
                    }
                    finally
                    {
                        // The builder is disposed after each file whether the build succeeded or
                        // threw.
                        builder?.Dispose();
                    }
                    cntFile++;
                }

                #region 引出之前已经将锁清除, 下边的代码为了防止某些情况锁没有清除而单据再次进行锁定操作
                ((IDynamicFormViewService)this.View).ClearViewCloseHandler();
                #endregion
                var logType = string.Empty;
                // The log type names the kind of view being exported; other view types log an
                // empty type.
                if (this.View is IListView)
                {
                    logType = ResManager.LoadKDString("按列表引出", "002012030033042", SubSystemType.BOS);
                }
                else if (this.View is ISysReportView)
                {
                    logType = ResManager.LoadKDString("报表引出", "002012030033044", SubSystemType.BOS);
                }
                else if (this.View is ISQLReportView)
                {
                    logType = ResManager.LoadKDString("SQL账表引出", "002012030033045", SubSystemType.BOS);
                }
                OSLogServiceHelper.PutImportExportLog(this.View, logType, "Export", totalCount, (long)(DateTime.Now - time).TotalMilliseconds);

                // Message data longer than 2000 characters is cut to its first 1900.
                if (msgData.Length > 2000)
                {
                    msgData = msgData.Substring(0, 1900);
                }
                para.MessageData = $"{logType},{msgData}";

                // One file is offered as a single URL and split exports as a URL list; with no
                // files, no download form opens.
                if (vUrls.Count == 1)
                {  
                    DownLoadFile(vUrls[0]);
                }
                else if (vUrls.Count > 1)
                {
                    DownLoadFiles(vUrls);
                }
            }
            catch (Exception ex)
            {
                //执行错误
                InOutDataServiceHelper.UpdateExportError(this.View.Context, recId, ex.Message);
                // Setting the flag keeps the finally block from also reporting success while the
                // exception propagates.
                isUpdateExportStatus = true;
                throw;
            }
            finally
            {
                // Success is recorded with para, whose TotalRows and MessageData were filled
                // during the export.
                if (!isUpdateExportStatus)
                {
                    InOutDataServiceHelper.UpdateExportSuccess(View.Context, para);
                }
            }
        }

        /// <summary>
        /// 下载单个文件
        /// </summary>
        /// <param name="url"></param>
        protected void DownLoadFile(string url)
        {
            // The download form opens inside the current container and receives the file URL as a
            // plain string custom parameter.
            var para = new DynamicFormShowParameter();
            para.FormId = "BOS_FileDownLoad";
            para.OpenStyle.ShowType = ShowType.InContainer;
            para.CustomParams.Add("IsExportData", "true");
            para.CustomParams.Add("url", url);
            this.View.ShowForm(para);
        }

        /// <summary>
        /// 下载多个文件
        /// </summary>
        /// <param name="urls"></param>
        protected void DownLoadFiles(List<string> urls)
        {
            var para = new DynamicFormShowParameter();
            para.FormId = "BOS_FileDownLoad";
            para.OpenStyle.ShowType = ShowType.InContainer;
            para.CustomParams.Add("IsExportData", "true");
            // The list goes through CustomComplexParams, while the single-file form receives its
            // URL as a string in CustomParams.
            para.CustomComplexParams.Add("urls", urls);
            this.View.ShowForm(para);
        }

        /// <summary>
        /// 触发导出事件
        /// </summary>
        /// <param name="args"></param>
        protected void FireBeforeExportDataNew(BeforeExportDataNewArgs args)
        {
            // Model plug-ins receive the BeforeExportDataNew event only when a view exists and
            // provides the plug-in proxy service; otherwise nothing happens.
            if (this.View != null)
            {
                DynamicFormModelPlugInProxy proxy = this.View.GetService<DynamicFormModelPlugInProxy>();
                if (proxy != null)
                {
                    proxy.FireBeforeExportDataNew(args);
                }
            }
        }

        /// <summary>
        /// 获取当前Excel引出类型
        /// </summary>
        /// <returns></returns>
        protected BOSEnums.ExcelFileType GeExcelFileType()
        {
            // Only XLS maps to the XLS Excel type; every other SaveFileType yields XLSX.
            if (this.ExportFileType == SaveFileType.XLS)
            {
                return BOSEnums.ExcelFileType.XLS;
            }
            return BOSEnums.ExcelFileType.XLSX;
        }

        /// <summary>
        /// 获取需要分组的字段列表
        /// </summary>
        /// <returns></returns>
        protected List<string> GetNumberFieldList()
        {
            // Collects the keys of every decimal field in the bill's business info; the template
            // export passes them to the Excel settings as numeric columns.
            var fieldList = View.BillBusinessInfo.GetFieldList().OfType<DecimalField>().ToList();
            var ret = new List<string>();
            foreach (var field in fieldList)
            {
                if (field != null)
                {
                    ret.Add(field.Key);
                }
            }
            return ret;
        }

        /// <summary>
        /// 模板引出
        /// </summary>
        /// <returns></returns>
        protected void DoTemplateExport(int totalCount, Func<int, int, bool, DataSet> getData, Func<DataSet> getHeaderData)
        {
            // Follows DoExport's paging loop but writes DataSets through BuildByDataSet. It keeps
            // no export queue record, no per-page timing and no summary rows.
            var time = DateTime.Now;
            var numberic = GetNumberFieldList();
        // The XLSX row cap applies here too, whatever ExportFileType is set to.
        int maxRowCount = EXCELMAXROWCOUNT;
            int queryCount = this.ExportPageSize;
            bool isEnableExportCache = KDConfiguration.Current.IsEnableExportCache;
            int startIndex = 0;
            int rowCount = 0;
            var vUrls = new List<string>();
            var vFiles = new List<string>();
            var file = string.Format("{0}_{1}_{2}", View.BillBusinessInfo.GetForm().Name, System.DateTime.Now.ToString("yyyyMMddHHmmssff"), View.Context.UserId);
            bool finished = false;
            //非法字符过滤
            file = PathUtils.GetValidFileName(file);
            int cntFile = 0;
            // Each pass writes one file with the same split-file naming as DoExport, and finished
            // is set only by the row callback.
            while (!finished)
            {
                rowCount = 0;
                var fileName = file;
                if (cntFile > 0)
                {
                    fileName += string.Format(ResManager.LoadKDString("_分文件{0}", "002012030032781", SubSystemType.BOS), cntFile);
                }
                fileName += ".xlsx";
                vFiles.Add(PathUtils.GetPhysicalPath(KeyConst.TEMPFILEPATH, fileName));
                vUrls.Add(PathUtils.GetServerPath(KeyConst.TEMPFILEPATH, PathUtils.UrlEncode(fileName)));
                var builder = new ExcelBuilder2(fileName);
                try
                {
                    builder.OutputDiretory = this.OutDiretory;
                    var format = GeExcelFileType();
                    var ctx = new ExportQueryDataParameter();
                    if (this.ListView != null)
                    {
                        //过滤 组织隔离 时用到
                        ctx.IsolationOrgList = this.ListView.Model.FilterParameter.IsolationOrgList;
                    }
                    // Header data is fetched again for each file, and the sheet gets alternating
                    // row colours and numeric formatting for the decimal fields.
                    var dataSet = getHeaderData();
                    builder.SetExcelFormat(new Excel.Setting.ExcelSetting()
                    {
                        FrozenSetting = new Excel.Setting.Frozen(2, 2),
                        IsIntervalColor = true,
                        NumbericFieldList = numberic
                    });
                    builder.SetHeader(dataSet);
                    var result = builder.BuildByDataSet(delegate ()
                    {
                        var getRowSRet = new GetRowsResult2();
                        // A stop ends this file and the outer loop, but unlike DoExport no break
                        // is written to any record.
                        if (IsExportBreak())
                        {
                            getRowSRet.HasNext = false;
                            getRowSRet.IsBreak = true;
                            finished = true;
                        }
                        else
                        {
                            var availableRowCnt = queryCount;
                            if (rowCount + availableRowCnt >= maxRowCount)
                            {
                                availableRowCnt = maxRowCount - rowCount;
                            }
                            // The cache flag is true only for the first page, and only when export
                            // caching is enabled.
                            var dt = getData(startIndex, availableRowCnt, isEnableExportCache && startIndex == 0);
                            // Any data set with at least one table counts as another page, and
                            // startIndex advances by the requested count, not by the rows
                            // returned. A null or table-less data set ends the export.
                            if (dt != null && dt.Tables.Count > 0)
                            {
                                getRowSRet.RowDataSet = dt;
                                getRowSRet.HasNext = true;
                                // Progress is computed before startIndex moves, so it reflects
                                // only the rows requested before this page.
                                this.View.Session["ProcessRateValue"] = startIndex * 90 / totalCount;
                                startIndex += availableRowCnt;
                            }
                            else
                            {
                                getRowSRet.HasNext = false;
                                finished = true;
                            }
                        }
                        return getRowSRet;
                    }
                   );
                    // On a stop, all files made so far are deleted and no download is offered.
                    if (IsExportBreak())
                    {
                        DeleteFiles(vFiles);
                        return;
                    }
                    // A failed build deletes the files, shows the error and throws, with no export
                    // record to update.
                    if (!result.Success)
                    {
                        //执行错误
                        DeleteFiles(vFiles);
                        this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("引出过程发生异常！详细信息：{0}", "002012030032759", SubSystemType.BOS), result.Message));
                        throw new KDException("Export", result.Message);
                    }
                }
                finally
                {
                    builder?.Dispose();
                }
                cntFile++;
            }
            #region 引出之前已经将锁清除, 下边的代码为了防止某些情况锁没有清除而单据再次进行锁定操作
            ((IDynamicFormViewService)this.View).ClearViewCloseHandler();
            #endregion
            // The import/export log gets the fixed type "ExportByTemplate" and the expected total,
            // not a fetched count.
            OSLogServiceHelper.PutImportExportLog(this.View, "ExportByTemplate", "Export", totalCount, (long)(DateTime.Now - time).TotalMilliseconds);

            if (vUrls.Count == 1)
            {
                DownLoadFile(vUrls[0]);
            }
            else if (vUrls.Count > 1)
            {
                DownLoadFiles(vUrls);
            }
        }

        /// <summary>
        /// 保存文件目录
        /// </summary>
        protected string OutDiretory = "";
        /// <summary>
        /// 文件类型
        /// </summary>
        protected SaveFileType ExportFileType = SaveFileType.XLS;

        /// <summary>
        /// 每页引出的行数
        /// </summary>
        protected int ExportPageSize = KDConfiguration.Current.ExportPageSize;
        /// <summary>
        /// 是否合并表头
        /// </summary>
        protected bool _isMergeHead = true;
        /// <summary>
        /// Shared buffer for LogMessage that keeps its text between calls until a call with isInit
        /// clears it.
        /// </summary>
        private StringBuilder _logMessage = new StringBuilder();
    }
}
