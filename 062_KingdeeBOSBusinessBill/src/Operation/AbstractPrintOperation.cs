/*
 * Drives template (note) printing for a form view. It reads the user's saved print setup for the
 * form, turns it into print jobs, and sends print or preview actions back to the view.
 * NotePrintCommand is the entry point: it reserves a slot in the shared print queue, lets form
 * plug-ins edit or cancel the jobs, then either computes pages on a background task behind a
 * progress form or groups the jobs by printer and sends them straight away. Its completion paths
 * are arranged to run option.AfterNotePrint, which releases the reserved slot. DoReportAction
 * builds jobs from the enabled advanced settings or from the single default template and hands
 * them to PreparePageNumber.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper.Report;
using Kingdee.BOS.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using ulReportAdvSetting = System.Tuple<Kingdee.BOS.Core.NotePrint.ReportAdvantageSetting, int>;
using ReportAdvantageSetting = Kingdee.BOS.Core.NotePrint.ReportAdvantageSetting;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 套打单据抽取公共
    /// </summary>
    public abstract partial class AbstractPrintOperation : AbstractDynamicFormOperation
    {
        public const string strSetupInfo = "NotePrintSetup";

        public const string NotePrint_DynamicForm = "dynamicformpreview";

        /// <summary>
        /// Print types are compared case-insensitively in SendNotePrintAction to pick the client
        /// action.
        /// </summary>
        internal const string Print = "print";

        internal const string Preview = "preview";

        
        /// <summary>
        /// Cache behind SettingInfo. Null means either not loaded yet or no saved setup, so a
        /// missing setup is fetched again on every read.
        /// </summary>
        private JSONArray _settingInfo = null;


        /// <summary>
        /// 动态表单设定参数
        /// </summary>
        public JSONArray SettingInfo
        {
            get
            {
                if (_settingInfo == null)
                {
                    string formId = this.View.BillBusinessInfo.GetForm().Id;
                    string noteSetupInfo = PrintServiceHelper.LoadNotePrintPara(this.View.Context, formId, this.View.Context.UserId);

                    // An empty result or a bare "<Root />" counts as no setup. The cache stays
                    // null and SettingInfo returns null.
                    noteSetupInfo = StringUtils.FixedOrcalXMLString(noteSetupInfo);
                    if (!string.IsNullOrWhiteSpace(noteSetupInfo) && noteSetupInfo != "<Root />")
                    {
                        // The array holds key/value entries that GetSingleNoteID and
                        // GetValidateRptSetting scan.
                        _settingInfo = new JSONArray(noteSetupInfo);
                    }
                }
                return _settingInfo;
            }
            set
            {
                // Assigning null forces the next read to reload from PrintServiceHelper.
                _settingInfo = value;
            }
        }

        /// <summary>
        /// 创建打印前事件参数
        /// </summary>
        /// <param name="printJobList"></param>
        /// <param name="printType"></param>
        /// <param name="pageNumber"></param>
        /// <param name="printBarName"></param>
        /// <returns></returns>
        internal BeforeNotePrintEventArgs CreateBeforeNoePrintEventArgs(List<PrintJob> printJobList, string printType, JSONObject pageNumber = null, string printBarName = null)
        {
            // DoSysRptPrintByRptPrintArgs passes null for both PageNumberSetting and PrintBarName.
            return new BeforeNotePrintEventArgs
            {
                PrintJobs = printJobList,
                PageNumberSetting = pageNumber,
                PrintType = printType,
                PrintBarName = printBarName,
            };
        }

        /// <summary>
        /// 以套打方式，传入待打印的单据Id
        /// </summary>
        /// <param name="e"></param>
        /// <param name="option"></param>
        internal void NotePrintCommand(BeforeNotePrintEventArgs e, InnerPrintOption option = null)        
        {
            try
            {
                // Nothing to print is a silent no-op: no queue slot is reserved and AfterNotePrint
                // is not run.
                if (this.View == null || e == null || e.PrintJobs == null || !e.PrintJobs.Any())
                {
                    return;
                }

                // A default option is needed because AfterNotePrint is assigned on it below.
                if (option == null)
                {
                    option = new InnerPrintOption();
                }

                PrintUtil.PrintTask printTask = null;
                // Waits up to 10 000 ms for a queue slot. On timeout the user sees the message
                // with the current queue size, and nothing is printed.
                if (!PrintUtil.CreatePrintTaskWithTimeOut(this.View, (int)TimeSpan.FromSeconds(10).TotalMilliseconds, out printTask))
                {
                    var strTips = string.Format("{0}\r\n{1}",
                        ResManager.LoadKDString("等待排队超时，请稍后重试", "002012030034581", SubSystemType.BOS),
                        string.Format("当前排队个数:{0}", PrintUtil.GetQueueSize(this.View.Context)));
                    this.View.ShowMessage(strTips);
                    return;
                }
                
                // 套打结束
                option.AfterNotePrint = () =>
                {
                    // Assigning this lambda replaced any AfterNotePrint the caller had set.
                    // Finishing a print now means marking the reserved task complete, which frees
                    // the slot.
                    if (printTask != null)
                    {
                        printTask.SetComplete();
                    }
                };
                // The persistence flag is read once and stamped on every job before plug-ins see
                // them, so a plug-in can still override it per job.
                var enablePersistent = EnableNotePersistent();
                e.PrintJobs.ForEach(x =>
                {
                    // 数据持久化
                    x.EnablePersistent = enablePersistent;
                });
                var dynaPlugIn = this.View.GetService<DynamicFormViewPlugInProxy>();
                if (dynaPlugIn != null)
                {
                    // Plug-ins may replace PrintJobs or set Cancel. Everything below works on the
                    // jobs as they are after this call.
                    dynaPlugIn.FireBeforeNotePrintCommand(e);//事件中可以修改PrintJobs和脚本
                }
                // A cancelled print still has to release the reserved slot.
                if (e.Cancel)
                {
                    DoAfterNotePrint(option);
                    return;
                }
                NotePrintCommandInner(e, option);
            }
            catch (Exception ex)
            {
                // The slot is released before logging, so a failure does not hold the queue for
                // later prints.
                DoAfterNotePrint(option);
                Logger.Error("NotePrint.NotePrintCommand", ex.Message, ex);
                if (this.View == null)
                {
                    return;
                }
                this.View.ShowErrMessage(string.Format("ErrMsg:{0};\r\nStrackTrace:{1}", ex.Message, ex.StackTrace));
            }
        }

        private bool EnableNotePersistent()
        {
            // A new PrintSystemCache is created on each call; nothing is kept on this instance.
            return new PrintSystemCache(this.View.Context).EnablePersistent();
        }

        #region 套打主流程

        private void NotePrintCommandInner(BeforeNotePrintEventArgs e, InnerPrintOption option)
        {
            // Progress printing is on unless the view session holds "NotePrintProgress". When
            // present, that value decides, with false as the fallback passed to Object2Bool.
            var enableProgressPrint = true;
            ViewSessionData sd;
            if (ViewPrintUtils.TryGetValueInSession(this.View, "NotePrintProgress", out sd))
            {
                enableProgressPrint = ObjectUtils.Object2Bool(sd.Value, false);
            }

            // 根据进度条指令计算
            if (enableProgressPrint)
            {
                ProgressPrint(e, option);
                return;
            }

            try
            {
                // Jobs are grouped by printer, one PrintCommandArg per printer. For example, jobs
                // on printers A, A, B give two commands: A with two jobs and B with one.
                List<PrintCommandArg> printCommandCollection = new List<PrintCommandArg>();
                // Start 实例化打印任务
                var groups = e.PrintJobs.GroupBy(printJob => printJob.Printer);
                foreach (var enumJob in groups)
                {
                    var printCommandArg = new PrintCommandArg(enumJob.ToList(), e);
                    printCommandCollection.Add(printCommandArg);
                }
                // End 实例化打印任务
                foreach (var printCommandArg in printCommandCollection)
                {
                    // AfterSingleNotePrintCommandSend is called once per printer group, after that
                    // group's action is added.
                    SendPrintAction(printCommandArg, option == null ? null : option.AfterSingleNotePrintCommandSend);
                }
            }
            finally
            {
                // The finally block releases the slot even if building or sending a command
                // throws.
                DoAfterNotePrint(option);
            }
        }

        private void DoAfterNotePrint(InnerPrintOption option)
        {
            if (option != null && option.AfterNotePrint != null)
            {
                option.AfterNotePrint();
            }
        }

        /// <summary>
        /// 进度条打印
        /// </summary>
        /// <param name="e"></param>
        private void ProgressPrint(BeforeNotePrintEventArgs e, InnerPrintOption option)
        {
            // 报表计算允许时间设定
            var wait = TimeSpan.FromSeconds(2);
            // The background task computes the pages for every printer group. A null task means
            // there is nothing to wait for, so the slot is released at once.
            var printTask = CreateBackgroundPrintTask(e);
            if (printTask == null)
            {
                DoAfterNotePrint(option);
                return;
            }
            // The same callback runs either inline after a fast finish or from the worker's
            // completion. Its finally block releases the slot exactly where the print ends.
            Action callback = () =>
            {
                try
                {
                    // A task that did not run to completion and carries no exception ends
                    // silently. A faulted task shows its message and stack trace.
                    if (printTask.Status != TaskStatus.RanToCompletion)
                    {
                        StringBuilder sb = new StringBuilder();
                        if (printTask.Exception == null)
                        {
                            return;
                        }
                        sb.AppendLine(string.Format("Task ErrMsg:{0},StrackTrace:{1}", printTask.Exception.Message, printTask.Exception.StackTrace));
                        this.View.ShowErrMessage(sb.ToString());
                        return;
                    }

                    // A null result sends no actions but still reaches the finally block.
                    if (printTask.Result == null)
                    {
                        return;
                    }

                    foreach (var printCommandArg in printTask.Result)
                    {
                        SendPrintAction(printCommandArg, option == null ? null : option.AfterSingleNotePrintCommandSend);
                    }
                }
                finally
                {
                    DoAfterNotePrint(option);
                }
            };

            // 在指定时间内完成报表计算则直接打印
            if (printTask.Wait(wait))
            {
                callback();
                return;
            }

            // For slower calculations a progress form is shown. A queued worker then blocks until
            // the task ends.
            ViewUtils.ShowProcessForm(this.View, x => { }, ResManager.LoadKDString("正在进行打印页面计算", "002012030031928", SubSystemType.BOS));
            MainWorker.QuequeTask(this.View.Context, delegate
            {
                try
                {
                    printTask.Wait();
                }
                catch (Exception ex)
                {
                    // Failures are only logged here; the callback then reads printTask.Exception
                    // and reports it to the user.
                    Logger.Error("NotePrint.ProgressPrint", ex.Message, ex);
                }
                finally
                {
                    // Setting the rate to 100 in finally lets the progress form reach its end
                    // whether or not the task failed.
                    this.View.Session["ProcessRateValue"] = 100;
                }
            }, asynResult => callback());
        }


        /// <summary>
        /// 创建后台打印任务
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private Task<List<PrintCommandArg>> CreateBackgroundPrintTask(BeforeNotePrintEventArgs e)
        {
            Task<List<PrintCommandArg>> printTask = null;
            // HttpContext.Current belongs to the calling thread. It is captured here and
            // reassigned on the worker before each page generation, so the code run there sees the
            // request's context.
            var httpCtx = HttpContext.Current;
            Func<List<PrintCommandArg>> funcTask = () =>
            {
                var printCommandCollection = new List<PrintCommandArg>();
                var groups = e.PrintJobs.GroupBy(printJob => printJob.Printer);
                foreach (var enumJob in groups)
                {
                    var printCommandArg = new PrintCommandArg(enumJob.ToList(), e);
                    HttpContext.Current = httpCtx;
                    GenerateBackgroundNotePrintPage(printCommandArg);
                    printCommandCollection.Add(printCommandArg);
                }
                return printCommandCollection;
            };
            // The task's result is the list of commands with their pages already generated, which
            // the ProgressPrint callback then sends.
            printTask = MainWorker.AddToQueueTask(funcTask, null, this.View.Context);
            return printTask;
        }

        private void GenerateBackgroundNotePrintPage(PrintCommandArg arg)
        {
            if (arg == null)
            {
                return;
            }
            // The type is resolved at run time by assembly-qualified name, and
            // GenerateBackgroundReport is found by reflection. The argument order below must match
            // that method's parameters.
            Type type = TypesContainer.GetOrRegister("Kingdee.BOS.Web.Printing.NotePrintService,Kingdee.BOS.Web");
            var obj = Activator.CreateInstance(type);
            var method = obj.GetType().GetMethod("GenerateBackgroundReport");
            try
            {
                method.Invoke(obj, new object[] { this.View, arg.PrintActionKey, arg.PrintType, arg.PrintJobs, arg.PageNumber });
            }
            catch (Exception ex)
            {
                // MethodInfo.Invoke wraps exceptions thrown by the target in a
                // TargetInvocationException. The inner exception is rewrapped in a KDException so
                // its own message reaches the caller.
                if (ex.InnerException == null)
                {
                    throw ex;
                }
                throw new KDException("PrintOperate.GenerateBackgroundNotePrintPage", ex.InnerException.Message, ex.InnerException);
            }
        }

        private void SendPrintAction(PrintCommandArg printCommandArg, Action<string, List<PrintJob>> afterAction)
        {
            // Null or empty commands are skipped, and afterAction is not called for them.
            if (printCommandArg == null ||
                printCommandArg.PrintJobs == null ||
                !printCommandArg.PrintJobs.Any())
            {
                return;
            }
            var param = new NotePrintParameterBase(printCommandArg.PrintActionKey, this.View)
            {
                PrintJob = printCommandArg.PrintJobs
            };
            if (printCommandArg.PageNumber != null)
            {
                param.PageNumber = printCommandArg.PageNumber;
            }

            // The client action is added first; afterAction then gets the same key and job list
            // that were sent.
            SendNotePrintAction(printCommandArg);
            if (afterAction == null)
            {
                return;
            }
            afterAction(printCommandArg.PrintActionKey, printCommandArg.PrintJobs);
        }

        /// <summary>
        /// 通知报表打印
        /// </summary>
        /// <returns></returns>
        private void SendNotePrintAction(PrintCommandArg printCommandArg)
        {
            // The client uses pageID and printJobId to tie the action to this view and to the
            // generated print job.
            var parametr = new JSONObject();
            parametr.Put("pageID", this.View.PageId);
            parametr.Put("printJobId", printCommandArg.PrintActionKey);
            parametr.Put("action", printCommandArg.PrintType);
            var funcKey = string.Empty;
            // Preview and merged preview map to "printPreview" and carry the bar name and menu
            // config. Print and merged print map to "print". Any other type leaves funcKey as an
            // empty string.
            if (StringUtils.EqualsIgnoreCase(printCommandArg.PrintType, Preview)
                || StringUtils.EqualsIgnoreCase(printCommandArg.PrintType, "PrintMergePreview"))
            {
                funcKey = "printPreview";
                parametr.Put("printBarName", printCommandArg.PrintBarName);
                SetPreviewMenuConfig(parametr, printCommandArg);
            }
            else if (StringUtils.EqualsIgnoreCase(printCommandArg.PrintType, Print)
                || StringUtils.EqualsIgnoreCase(printCommandArg.PrintType, "PrintMerge"))
            {
                funcKey = Print;
            }
            // The printer address is an empty string when Printer is null or empty; otherwise it
            // is its string form.
            parametr.Put("printerAddress", ObjectUtils.IsNullOrEmpty(printCommandArg.Printer) ? string.Empty : Convert.ToString(printCommandArg.Printer));
            this.View.AddAction(funcKey, parametr);
        }

        /// <summary>
        /// 设置预览按钮配置信息
        /// </summary>
        /// <param name="jsonObj">下发参数</param>
        /// <param name="arg">打印请求参数</param>
        private void SetPreviewMenuConfig(JSONObject jsonObj, PrintCommandArg arg)
        {
            if (null == jsonObj || null == arg)
            {
                return;
            }
            //获取打印预览参数, 公共打印参数获取
            JSONObject originalPreviewSetting = (null != arg.EventArgs && null != arg.EventArgs.Options && arg.EventArgs.Options.ContainsKey("PreviewMenuConfig"))
                ? arg.EventArgs.Options["PreviewMenuConfig"] as JSONObject : null;
            bool showPreviewButton = arg.ShowPreviewButton;
            // With no custom config and the preview button shown, nothing is added, and the client
            // keeps its default preview menu.
            if (null == originalPreviewSetting)
            {
                if (showPreviewButton)
                {
                    return;
                }
            }
            // In every other case the config is rebuilt with the print bar item's visibility set
            // from ShowPreviewButton.
            JSONObject previewMenuConfig = new BarItemsBuilder(originalPreviewSetting)
                .SetPrintBarItemVisible(arg.ShowPreviewButton)
                .CreateConfig();
            JSONObject buttonsMeta = new JSONObject();
            // The payload nests as ServicePara.printConfig.ButtonMetaData.
            buttonsMeta["ButtonMetaData"] = previewMenuConfig;
            JSONObject printConfig = new JSONObject();
            printConfig["printConfig"] = buttonsMeta;
            jsonObj["ServicePara"] = printConfig;
        }

        #endregion
        #region 报表打印准备
        /// <summary>
        /// 图形套打
        /// </summary>
        /// <param name="printType"></param>
        public virtual void DoReportAction(string printType, string billId)
        {
            // The settings decide how many jobs are built for this one bill, one job per usable
            // template.
            RptPrintArgs rptPrintArgs = GetRptPrintArgs();
            DoSysRptPrintByRptPrintArgs(printType, billId, rptPrintArgs);           
        }
        /// <summary>
        /// 获取单据打印设置模板
        /// </summary>
        /// <returns></returns> 
        public string GetSingleNoteID()
        {
            string reportNote = string.Empty;
            if (SettingInfo != null)
            {
                // An entry with key "reportNote" and a value other than empty or "empty" wins at
                // once. Entries with an empty key and a usable value are remembered, and a later
                // one overwrites an earlier one. For example, [{"",T1},{"",T2}] gives T2, while
                // [{"",T1},{"reportNote",T3}] gives T3.
                foreach (Dictionary<string, object> dicSet in SettingInfo)
                {
                    if (!dicSet["key"].IsNullOrEmptyOrWhiteSpace() && dicSet["key"].Equals("reportNote")
                        && !dicSet["value"].IsNullOrEmptyOrWhiteSpace() && !dicSet["value"].Equals("empty"))
                    {
                        reportNote = dicSet["value"].ToString();
                        break;
                    }
                    if (dicSet["key"].IsNullOrEmptyOrWhiteSpace()
                        && !dicSet["value"].IsNullOrEmptyOrWhiteSpace() && !dicSet["value"].Equals("empty"))
                    {
                        reportNote = dicSet["value"].ToString();
                    }
                }
            }
            // With no usable entry, the form's own Note is the template.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(reportNote))
            {
                reportNote = this.View.BusinessInfo.GetForm().Note;
            }
            return reportNote;
        }

        /// <summary>
        /// 增强模式 
        /// </summary>
        internal RptPrintArgs GetRptPrintArgs()
        {
            // There are three outcomes. With no enabled advanced row, the model is Default and the
            // list is the single default setting, which may be null. With valid advanced rows, the
            // model is Advanced with those rows. With any advanced row in error, the model is
            // Advanced with a null list.
            var modelType = PrintModelType.Default;
            List<ReportAdvantageSetting> settingList ;
            var rptSettingTuple = GetValidateRptSetting(true);
            if (rptSettingTuple.Item1)
            {
                settingList = rptSettingTuple.Item2;
                modelType = PrintModelType.Advanced;
            }
            else
            {
                var setting = GetDefaultSetting(true);
                settingList = new List<ReportAdvantageSetting>() { setting };
            }
            return new RptPrintArgs { RptAdvantageSettings = settingList, PrintModelType = modelType };
        }
        private void DoSysRptPrintByRptPrintArgs(string printType, string billId, RptPrintArgs rptPrintArgs)
        {
            // A null settings list, which GetValidateRptSetting returns after reporting errors,
            // ends here with no further message.
            if (rptPrintArgs==null||rptPrintArgs.RptAdvantageSettings == null || rptPrintArgs.RptAdvantageSettings.Count == 0)
            {
                return;
            }
            List<PrintJob> printJobList = new List<PrintJob>();
            foreach (var advSetting in rptPrintArgs.RptAdvantageSettings)
            {
                // A null entry comes from GetDefaultSetting after it has already shown its own
                // message.
                if (advSetting == null)
                    continue;
                List<PrintJobItem> printJobs = new List<PrintJobItem>();
                // Each setting yields one job holding a single (bill, template) item. For example,
                // two enabled advanced rows print the same bill twice, once per template.
                printJobs.Add(new PrintJobItem(billId, advSetting.TemplateId));
                var singleJob = new PrintJob()
                {
                    Id = Guid.NewGuid().ToString(),
                    FormId = this.View.BillBusinessInfo.GetForm().Id,
                    IsEconomizePaper = advSetting.IsEconomizePaper,
                    PrintJobItems = printJobs,
                    BatchPrintPageCount = this.BatchPrintPageCount
                };
                printJobList.Add(singleJob);
            }
            // The list is empty only when every setting was null, as in the default case with no
            // valid template.
            if (printJobList.Count <= 0)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("没有符合条件的数据", "002012030026833", SubSystemType.BOS));
                return;
            }
            BeforeNotePrintEventArgs e = CreateBeforeNoePrintEventArgs(printJobList, printType, null, null);

            //准备页数,查询页数生成可执行打印到服务器代码
            PreparePageNumber(e);
        }
        /// <summary>
        /// 获取打印设置
        /// </summary>
        /// <returns></returns>
        private Tuple<bool, List<ReportAdvantageSetting>> GetValidateRptSetting(bool showMsg)
        {
            // Each enabled setting is paired with its 1-based position among "advantageSetting"
            // entries, counting disabled ones too, so messages name the row the user sees.
            List<ulReportAdvSetting> tmpAdvantageSettingList = new List<ulReportAdvSetting>();
            int index = 0;
            StringBuilder sb = new StringBuilder();
            var hasEnable = false;
            if (SettingInfo != null)
            {
                for (int i = 0; i < SettingInfo.Count; i++)
                {
                    // Each array element is read back as JSON text. That text is checked for its
                    // key and then deserialized whole into a ReportAdvantageSetting.
                    var setJson = SettingInfo.GetJsonString(i);
                    if (setJson == null)
                    {
                        continue;
                    }
                    var jsonSetting = JSONObject.Parse(setJson);
                    if (jsonSetting.ContainsKey("key") && Kingdee.BOS.Util.ObjectUtils.Object2String(jsonSetting["key"]) == "advantageSetting")
                    {
                        var setting = JsonConvert.DeserializeObject<ReportAdvantageSetting>(setJson);
                        if (setting == null)
                        {
                            continue;
                        }
                        index++;
                        hasEnable |= setting.Enable;
                        if (setting.Enable)
                        {
                            // A row with an empty template is reported but still added, so it also
                            // goes through the existence check below.
                            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(setting.TemplateId))
                            {
                                sb.AppendLine(string.Format("高级设置中第{0}行设置模板为空,请调整套打设计中的高级设置", index));
                            }
                            tmpAdvantageSettingList.Add(new ulReportAdvSetting(setting, index));
                        }
                    }
                }
            }
            // Without any enabled row, the caller falls back to the default template.
            if (!hasEnable)
            {
                return new Tuple<bool, List<ReportAdvantageSetting>>(false, null);
            }
            // Existence is checked in one batch call. A null result marks every row as missing.
            var hasExistedList = GetNoteTemplateExistBatch(tmpAdvantageSettingList.Select(x => x.Item1.TemplateId).ToList());
            foreach (var setting in tmpAdvantageSettingList)
            {
                
                if (hasExistedList == null || !hasExistedList.ContainsKey(setting.Item1.TemplateId))
                {
                    sb.AppendLine(string.Format("高级设置中第{0}行设置模板不存在，请调整套打设计中的高级设置", setting.Item2));
                }
            }
            // Any collected error returns (true, null): advanced mode is still chosen, but nothing
            // is printed. For example, if row 1 has an existing template and row 2 has a missing
            // one, row 2 is reported and neither prints.
            if (sb.Length > 0)
            {
                if (showMsg)
                {
                    this.View.ShowErrMessage(sb.ToString());
                }
                return new Tuple<bool, List<ReportAdvantageSetting>>(true, null);
            }
            return new Tuple<bool, List<ReportAdvantageSetting>>(true, tmpAdvantageSettingList.Select(x => x.Item1).ToList());
        }
        private ReportAdvantageSetting GetDefaultSetting(bool showMsg)
        {
            // The default setting uses the template chosen by GetSingleNoteID. It returns null,
            // after an optional message, when no template is chosen or the chosen one does not
            // exist.
            var setting = new ReportAdvantageSetting();
            string templateId = GetSingleNoteID();
            if (string.IsNullOrWhiteSpace(templateId))
            {
                if (showMsg)
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("请先选择一个套打模板, 然后再导出.", "002012030025324", SubSystemType.BOS));
                }
                return null;
            }
            if (!IsNoteTemplateExist(templateId))
            {
                if (showMsg)
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("当前模板不存在, 请重新选择模板, 然后再导出.", "002012030025325", SubSystemType.BOS));
                }
                return null;
            }
            // Enable is set so the default setting looks like an enabled advanced row to
            // DoSysRptPrintByRptPrintArgs.
            setting.Enable = true;
            setting.TemplateId = templateId;
            return setting;
        }
        #endregion
    }
}
