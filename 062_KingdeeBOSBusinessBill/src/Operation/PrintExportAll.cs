/*
 * Runs the print-export operation. It checks permission according to the kind of view, collects
 * template ids when a barcode move report is printing, and then opens the BOS_SELECTEXPORTFORMATE
 * form. The real work happens only in that form's close callback. The callback puts the chosen
 * file type and export type into a PrintExportInfo, lets form plugins change or replace it through
 * FireBeforePrintExport, and passes it to Process. Process runs Export either inline or on a
 * background worker behind a progress form. The session key ProcessRateValue is set to 0 before an
 * export and to 100 after it.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 打印导出
    /// </summary>
    public class PrintExportAll : AbstractPrintOperation
    {
        /// <summary>
        /// Returns a fresh instance in its default state.
        /// </summary>
        public override IFormOperation GetNewInstance()
        {
            return new PrintExportAll();
        }

        /// <summary>
        /// Sets the session progress value back to 0 before an export begins.
        /// </summary>
        protected void InitVariable(Kingdee.BOS.JSON.JSONObject jo)
        {
            View.Session["ProcessRateValue"] = 0;
        }

        /// <summary>
        /// Both out values are always set to empty strings.
        /// </summary>
        [Obsolete("废弃")]
        protected void InitializePath(out string filePath, out string outServicePath)
        {
            outServicePath = string.Empty;
            filePath = string.Empty;
        }

        // 打开文件下载页面，把服务端生成的文件提供给客户端下载
        protected void DownLoadFile(string url, string customDir)
        {
           
            // Passes the server path as "url" and flags the request as a data export. Export
            // supplies an empty customDir when the file sits in the default temp directory, and
            // whitespace-only text is also dropped here.
            DynamicFormShowParameter parameter = new DynamicFormShowParameter();
            parameter.FormId = "BOS_FileDownLoad";
            parameter.OpenStyle.ShowType = ShowType.NonModal;
            parameter.CustomParams.Add("IsExportData", "true");
            parameter.CustomParams.Add("url", url);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(customDir))
            {
                parameter.CustomParams.Add("customDir", customDir);
            }
            View.ShowForm(parameter);
        }

        /// <summary>
        /// List views validate the list data only. Bill views must pass both data validation and
        /// the print-export permission check. Any other view falls back to the base check.
        /// </summary>
        protected override bool DoAuthPermission(IOperationResult result)
        {
            if (View is Kingdee.BOS.Core.List.IListView)
            {
                return this.ValidateListData(true);
            }
            else if (View is Kingdee.BOS.Core.Bill.IBillView)
            {
                // Because of short-circuit evaluation, the permission check runs only when the
                // bill data is valid.
                return this.ValidateBillData()
                    && this.DoPrintExportAuthPermission(result);
            }
            return base.DoAuthPermission(result);
        }

        /// <summary>
        /// Ignores Id and runs the whole operation, so the export is not split per record.
        /// </summary>
        protected override IOperationResult ExecuteSingleOperation(object Id)
        {
            return ExecuteOperation();
        }

        protected override IOperationResult ExecuteOperation()
        {
            // result is never assigned, so every path returns null.
            IOperationResult result = null;           
            List<string> billIds = new List<string>();
            List<string> templateIds = new List<string>();
            List<string> sortStrs = new List<string>();
            string templateFormateId = string.Empty;
            //判断是否是条码管理中心
            if (this.IsNotePrint && View is Kingdee.BOS.Core.Report.IMoveReportView)
            {
                // Only the barcode move-report path fills the template list: one template id for
                // each non-null advanced setting.
                var arg = GetRptPrintArgs();
                if (arg == null || arg.RptAdvantageSettings == null)
                {
                    return result;
                }
                // Null settings are skipped. Each kept setting adds its template id together with
                // the placeholder bill id "allMoveReportData".
                foreach (var t in arg.RptAdvantageSettings)
                {
                    if (t != null)
                    {
                        templateIds.Add(t.TemplateId);
                        billIds.Add("allMoveReportData");
                    }
                }
                // If every setting was null, nothing is printed.
                if (templateIds.Count == 0)
                {
                    return result;
                }
                billIds.Add("allMoveReportData");
            }
            // For views other than system or SQL reports, an empty bill list means the move-report
            // branch found nothing. The user gets a notice and no export form opens. System and
            // SQL report views go on with empty lists.
            if (billIds.Count == 0 && !(View is Kingdee.BOS.Core.Report.ISysReportView) && !(View is Kingdee.BOS.Core.Report.ISQLReportView))
            {
                View.ShowErrMessage(ResManager.LoadKDString("没有符合条件的数据","002012030026833", SubSystemType.BOS, new object[] { }), "", MessageBoxType.Notice);
                return result;
            }
           
            // PageId and FormId tie the export to the current page and its form metadata. The sort
            // list is always empty here.
            Kingdee.BOS.Core.NotePrint.PrintExportInfo pExInfo = new Kingdee.BOS.Core.NotePrint.PrintExportInfo();
            pExInfo.PageId = View.PageId;
            pExInfo.FormId = View.BillBusinessInfo.GetForm().Id;
            pExInfo.BillIds = billIds;
            pExInfo.TemplateIds = templateIds;
            pExInfo.SortStrs = sortStrs;
            // 自动压缩
            pExInfo.AutoZip = true;
            DynamicFormShowParameter fParameter = new DynamicFormShowParameter();
            fParameter.FormId = "BOS_SELECTEXPORTFORMATE";
            fParameter.ParentPageId = View.PageId;
            // The callback runs only after the format form closes, so ExecuteOperation returns and
            // writes its log before any export happens. The log entry is written even if the user
            // then cancels.
            this.View.ShowForm(fParameter, res =>
            {
                // Closing the format form without a choice ends the operation quietly.
                if (null == res.ReturnData)
                {
                    return;
                }
                JSON.JSONObject jo = res.ReturnData as JSON.JSONObject;
                // fileType must be an ExportFileType name, or Enum.Parse throws. exportType is
                // read as an integer and cast to ExportType.
                var exportTypeTmp = (ExportFileType)Enum.Parse(typeof(ExportFileType), jo.Get("fileType").ToString());
                Kingdee.BOS.Core.NotePrint.ExportType typeTmp = (Kingdee.BOS.Core.NotePrint.ExportType)Convert.ToInt32(jo.Get("exportType"));

                pExInfo.FileType = exportTypeTmp;
                pExInfo.ExportType = typeTmp;
                InitVariable(jo);
                //里面会返回真实的pExInfo，有些二开会会修改pExInfo，也会覆盖导出打印导出的pExInfo。
                var formProxy = View.GetService<DynamicFormViewPlugInProxy>();
                var exParam = new Kingdee.BOS.Core.DynamicForm.PlugIn.Args.BeforePrintExportEventArgs()
                {
                    ExportInfo = pExInfo
                };
                formProxy.FireBeforePrintExport(exParam);
                // A plugin that sets ExportInfo to null cancels the export. Otherwise the plugin's
                // object, which may be a replacement, is what gets exported.
                if (null == exParam.ExportInfo)
                {
                    return;
                }
                this.Process(exParam.ExportInfo);
                return;
            });
            //打印导出多次会产生多条导出日志
            base.WriteLog(ResManager.LoadKDString("执行套打导出操作", "002012030025361", SubSystemType.BOS, new object[] { }), string.Empty);
            return result;
        }
        private void Process(Kingdee.BOS.Core.NotePrint.PrintExportInfo pExInfo)
        {
            // The progress form is shown only when the layout has an FProgressBar control.
            if (this.View.LayoutInfo.GetAppearance("FProgressBar") != null)
            {
                Kingdee.BOS.Core.DynamicForm.DynamicFormShowParameter ppShowForm = null;

                if (View.Model is Kingdee.BOS.Core.Report.ISysReportModelService)
                {
                    Kingdee.BOS.Core.Report.ISysReportModelService modelTmp = (Kingdee.BOS.Core.Report.ISysReportModelService)View.Model;
                    // Marks the report model busy. The progress form's close callback clears the
                    // flag again, so the model stays busy until that form closes.
                    modelTmp.IsBusy = true;
                    ppShowForm = ViewUtils.ShowProcessFormDefault(View, (r1) => { modelTmp.IsBusy = false; }, true, ResManager.LoadKDString("正在导出文件", "002012030025360", SubSystemType.BOS));
                }
                else if (View.Model is Kingdee.BOS.Core.Report.CrossReport.ICrossReportModelService)
                {
                    Kingdee.BOS.Core.Report.CrossReport.ICrossReportModelService modelTmp = (Kingdee.BOS.Core.Report.CrossReport.ICrossReportModelService)View.Model;
                    modelTmp.IsBusy = true;
                    ppShowForm = ViewUtils.ShowProcessFormDefault(View, (r1) => { modelTmp.IsBusy = false; }, true, ResManager.LoadKDString("正在导出文件", "002012030025360", SubSystemType.BOS));
                }
                else if (View.Model is Kingdee.BOS.Core.List.IListModelService)
                {
                    Kingdee.BOS.Core.List.IListModelService modelTmp = (Kingdee.BOS.Core.List.IListModelService)View.Model;
                    modelTmp.IsBusy = true;
                    ppShowForm = ViewUtils.ShowProcessFormDefault(View, (r1) => { modelTmp.IsBusy = false; }, true, ResManager.LoadKDString("正在导出文件", "002012030025360", SubSystemType.BOS));

                }
                else
                {
                    // Models that are not report or list models get a plain progress form with a
                    // no-op close callback.
                    ppShowForm = ViewUtils.ShowProcessForm(View, (r1) => { }, true, ResManager.LoadKDString("正在导出文件", "002012030025360", SubSystemType.BOS));
                }
                var ppView = this.View.GetControl<ProgressBar>("FProgressBar");
                if (ppView != null)
                {
                    // Starts the progress bar polling with an interval of 1.
                    ppView.Start(1);
                    var ile = this.View.Context.UserLocale.LCID;
                    // Export calls HttpContext.Current.Server.MapPath, so the request context is
                    // captured here and restored inside the worker thread.
                    var ctx = System.Web.HttpContext.Current;
                    Kingdee.BOS.KDThread.MainWorker.QuequeTask(this.View.Context, () =>
                    {
                        System.Web.HttpContext.Current = ctx;
                        try
                        {
                            // Progress is set to 100 after a successful export, and the view
                            // actions are pushed to the client from the worker.
                            this.Export(pExInfo);
                            View.Session["ProcessRateValue"] = 100;
                            View.SendDynamicFormAction(View);
                        }
                        catch (Exception ex)
                        {
                            // On failure, progress is also set to 100 and the error is shown. The
                            // progress form is then closed and its state sent, so it does not stay
                            // open.
                            View.Session["ProcessRateValue"] = 100;
                            View.ShowErrMessage(ex.StackTrace, ex.Message);
                            IDynamicFormView formView = this.View.GetView(ppShowForm.PageId);
                            if (null != formView)
                            {
                                formView.Close();
                                View.SendDynamicFormAction(formView);
                            }
                        }
                    }, (asyncResult) =>
                    {
                    });
                }
                else
                {
                    // With no progress bar control, the export runs synchronously on the current
                    // thread after progress is set to 100.
                    View.Session["ProcessRateValue"] = 100;
                    this.Export(pExInfo);
                }
            }
            else
            {
                // Without a progress bar in the layout, the export runs inline and the session
                // value is not touched.
                this.Export(pExInfo);
            }
        }

        private void Export(Kingdee.BOS.Core.NotePrint.PrintExportInfo pExInfo)
        {
            try
            {
                // Builds the virtual temp path by prefixing "~" to the server temp path.
                string outPath = "~" + Kingdee.BOS.Util.PathUtils.GetServerPath(KeyConst.TEMPFILEPATH);
                System.Web.HttpContext.Current.Server.MapPath(outPath);
                // The file name is the localized print label, the form name with every "+"
                // removed, and a timestamp running from year down to hundredths of a second (16
                // digits), joined by underscores.
                string fileName = string.Format("{0}_{1}_{2}", ResManager.LoadKDString("套打", "002012030025359", SubSystemType.BOS), Convert.ToString((string)this.View.BillBusinessInfo.GetForm().Name).Replace("+", string.Empty), DateTime.Now.ToString("yyyyMMddHHmmssff"));
                fileName = fileName + "." + pExInfo.FileType;
                // The extension comes from the enum name of FileType. The whole name is then
                // passed through GetValidFileName before the physical path is built.
                fileName = Kingdee.BOS.Util.PathUtils.GetValidFileName(fileName);
                string filePath = Kingdee.BOS.Util.PathUtils.GetPhysicalPath(KeyConst.TEMPFILEPATH, fileName);
                pExInfo.FilePath = filePath;
                // The export's own Id is used as its dynamic subdirectory.
                pExInfo.ExportDynamicDirectory = pExInfo.Id;
                // Only system report views produce files here. For any other view the check below
                // sees whatever ExportFileInfos the info already holds.
                if (View is Kingdee.BOS.Core.Report.ISysReportViewService)
                {
                    Kingdee.BOS.Core.Report.ISysReportViewService sysReportView = View as Kingdee.BOS.Core.Report.ISysReportViewService;
                    sysReportView.ExportNotePrint(pExInfo);
                }
                // A null or empty file list shows a "no file generated" notice, and nothing is
                // downloaded.
                if (null == pExInfo.ExportFileInfos || pExInfo.ExportFileInfos.Count <= 0)
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("没有生成文件", "002012030033919", SubSystemType.BOS, new object[] { }), "", MessageBoxType.Notice);
                    return;
                }
                else
                {
                    string suffixDir = string.Empty;
                    // Only the first generated file is offered for download, so zipping with
                    // AutoZip is what makes several outputs arrive as one file.
                    var exportFile = pExInfo.ExportFileInfos[0];
                    // A custom directory is passed on only when it is set and differs from the
                    // default temp path.
                    if (exportFile.FileServiceDirectory != null && exportFile.FileServiceDirectory != KeyConst.TEMPFILEPATH)
                    {
                        suffixDir = exportFile.FileServiceDirectory;
                    }
                    this.DownLoadFile(exportFile.FileServicePath,suffixDir);
                }
            }
            catch (Exception ex)
            {
                // Errors are both shown to the user and logged under "PrintExport". Nothing is
                // rethrown, so a background caller never sees the failure.
                View.ShowErrMessage(ex.StackTrace, ex.Message);
                Kingdee.BOS.Log.Logger.Error("PrintExport", "执行导出操作出错。", ex);
            }

        }
    }
}
