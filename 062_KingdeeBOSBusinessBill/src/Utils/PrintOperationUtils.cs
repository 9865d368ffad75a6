/*
 * Sends note-print output for a form view to the client in one of three ways: synchronously,
 * through a local background task with a progress form, or by handing page generation to a
 * configured BP site and polling its status. Both public print entries end in
 * NotePrintCommandInner, which groups the print jobs by printer into one PrintCommandArg per
 * printer. Each PrintCommandArg is finally passed to SendPrintAction, which adds a JSON action to
 * the view. The View field is set there and read by every later print step, including callbacks on
 * worker threads, so one instance should drive one print run at a time. The confirmation methods
 * at the end show a yes/no dialog and rerun a print or export when the user answers yes.
 */
using Kingdee.BOS.Business.Bill.Operation;
using Kingdee.BOS.Business.Bill.Utils.Args;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper.Report;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace Kingdee.BOS.Business.Bill.Utils
{
    /// <summary>
    /// 单据打印工具类
    /// </summary>
    public class PrintOperationUtils
    {
        /// <summary>
        /// Assigned only in NotePrintCommandInner, so the private print helpers that read it must
        /// run after that call; the confirmation methods use their own view parameter instead.
        /// </summary>
        private IDynamicFormView View;

        /// <summary>
        /// Created lazily by StartExcuteHeartbeatTimer and reset to null by DisposeHeartbeatTimer,
        /// so a repeated start within one run does not create a second timer.
        /// </summary>
        private Timer heartbeatTimer;

        /// <summary>
        /// Called with the print action key after a command is sent, but only when the event args'
        /// PrintType is "Print" or "PrintMerge" (any case), so previews are never recorded.
        /// </summary>
        public Action<string> RecordOperationAction { get; set; }

        /// <summary>
        /// 版式配置打印、套打打印
        /// </summary>
        /// <param name="view">视图对象</param>
        /// <param name="printJobs">打印任务</param>
        public void GeneratePreviewPrintData(IDynamicFormView view, List<PrintJob> printJobs)
        {
            // The mode is taken from the first job alone, so all jobs are treated as merged or all
            // as unmerged; an empty list fails at index 0.
            string printType = "print";
            if (printJobs[0].IsMergedPrint)
            {
                printType = "PrintMerge";
            }
            // No page number setting or print bar name is passed, so both stay null in the event
            // args.
            BeforeNotePrintEventArgs notePrintEventArgs = CreateBeforeNoePrintEventArgs(printJobs, printType);

            // 版式配置直接打印，无“页码范围”等参数
            NotePrintCommandInner(view, notePrintEventArgs, null);
        }

        /// <summary>
        /// option may be null; in that case the per-command callback and the after-print callback
        /// are both skipped.
        /// </summary>
        public void NotePrintCommandInner(IDynamicFormView view, BeforeNotePrintEventArgs e, InnerPrintOption option)
        {
            this.View = view;
            // Background mode is the default; only a "NotePrintProgress" session entry whose value
            // converts to false selects the synchronous branch below.
            bool isBackground = true;
            ViewSessionData isBackgroundPrint;
            if (Kingdee.BOS.Core.NotePrint.ViewPrintUtils.TryGetValueInSession(this.View, "NotePrintProgress", out isBackgroundPrint))
            {
                isBackground = ObjectUtils.Object2Bool(isBackgroundPrint.Value);
            }

            if (isBackground)
                this.ProgressPrint(e, option);
            else
            {
                try
                {
                    // 同打印机的打印数据只需生成一份  多个打印机的打印数据生成多份
                    var printCommandSorted = new List<PrintCommandArg>();
                    // One command per distinct printer; for example, jobs on printers A, A and B
                    // give two commands, [A, A] and [B], in the order each printer first appears.
                    foreach (var printGroup in e.PrintJobs.GroupBy(printJob => printJob.Printer))
                    {
                        var printCommand = new PrintCommandArg(printGroup.ToList(), e);
                        printCommandSorted.Add(printCommand);
                    }
                    // If sending one command throws, the remaining commands are not sent, but the
                    // finally block still runs the after-print callback.
                    printCommandSorted.ForEach(x => this.SendPrintAction(x, option == null ? null : option.AfterSingleNotePrintCommandSend));
                }
                finally
                {
                    this.DoAfterNotePrint(option);
                }
            }
        }

        /// <summary>
        /// 触发打印后动作
        /// </summary>
        /// <param name="option"></param>
        private void DoAfterNotePrint(InnerPrintOption option)
        {
            if (option != null && option.AfterNotePrint != null)
            {
                option.AfterNotePrint();
            }
        }

        /// <summary>
        /// 带进度的打印：满足条件时分派到BPSite跨任务打印，否则本地打印
        /// </summary>
        /// <param name="e"></param>
        private void ProgressPrint(BeforeNotePrintEventArgs e, InnerPrintOption option)
        {
            // IsToBPSite sends large list-view batches to the BP site; everything else is
            // generated locally.
            if (this.IsToBPSite(e.PrintJobs))
            {
                this.ProgressCrossTaskPrint(e, option);
            }
            else
            {
                this.ProgressNomalPrint(e, option);
            }
        }

        /// <summary>
        /// 单次/本地打印进度
        /// </summary>
        /// <param name="e"></param>
        private void ProgressNomalPrint(BeforeNotePrintEventArgs e, InnerPrintOption option)
        {
            // Page generation is queued on MainWorker; a null task means nothing was queued, so
            // the after-print callback fires right away and nothing is sent.
            var printTask = this.CreateBackgroundPrintTask(e);
            if (printTask == null)
            {
                this.DoAfterNotePrint(option);
                return;
            }
            // Reads task.Result, so it must only run once the task has finished successfully; it
            // sends each generated command in order.
            var completeCallBack = new Action<Task<List<PrintCommandArg>>>(task =>
            {
                foreach (var arg in task.Result)
                {
                    this.SendPrintAction(arg, option == null ? null : option.AfterSingleNotePrintCommandSend);
                }
            });
            // Does nothing for a task without an exception; otherwise it logs the innermost
            // exception and shows its message to the user.
            var errorCallback = new Action<Task<List<PrintCommandArg>>>(task =>
            {
                if (task.Exception == null) return;
                // 有异常，报错
                var errInfo = new StringBuilder();
                var innerErr = GetInnerErr(task.Exception);
                Kingdee.BOS.Log.Logger.Error("NotePrint.ProgresssPrint", innerErr.Message, innerErr);
                errInfo.AppendLine(string.Format(ResManager.LoadKDString("套打打印发生异常，异常信息:{0}", "00215177000019067", SubSystemType.BOS), innerErr.Message));
                this.View.ShowErrMessage(errInfo.ToString());
            });

            //完成处理
            printTask.ContinueWith(t =>
            {
                // This continuation runs whether the task succeeded or failed, so the after-print
                // callback always fires. The UI language is set again first because the
                // continuation may run on another thread.
                CultureInfoUtils.SetCurrentLanguage(this.View.Context);
                this.DoAfterNotePrint(option);
            });
            //直接等待任务完成，为了提升相应效率，设置等待2秒
            try
            {
                // 2s内没有完成，弹出进度条
                if (printTask.Wait(TimeSpan.FromSeconds(2d)))
                {
                    // Finished within 2 seconds: the results are sent from the calling thread, and
                    // no progress form is shown.
                    completeCallBack(printTask);
                    return;
                }
            }
            catch (Exception)
            {
                // Wait throws when the task faulted within the 2 seconds, so the error path runs
                // here and the progress form is never opened.
                errorCallback(printTask);
                return;
            }

            // 启用进度条
            ViewUtils.ShowProcessFormInCurrentForm(this.View, x =>
            {
            }, false, ResManager.LoadKDString("正在进行打印页面计算", "002012030031928", SubSystemType.BOS));
            
            // Handles tasks that took longer than 2 seconds. It is a second continuation on the
            // same task, with no fixed order relative to the after-print continuation above.
            printTask.ContinueWith(t =>
            {
                try
                {
                    CultureInfoUtils.SetCurrentLanguage(this.View.Context);
                    if (printTask.Status == TaskStatus.RanToCompletion)
                    {
                        completeCallBack(printTask);
                    }
                    else
                    {
                        errorCallback(printTask);
                    }
                }
                finally
                {
                    // The rate is set to 100 in every outcome, as the cross-task path also does
                    // when it ends, so the progress form reaches its end even when sending or
                    // error handling throws.
                    this.View.Session["ProcessRateValue"] = 100;
                }
            });
        }

        /// <summary>
        /// Walks the InnerException chain and returns the innermost exception; for A wrapping B
        /// wrapping C it returns C. The current depth and a limit of 200 are passed to
        /// RecursionLimitUtils.Run on each step.
        /// </summary>
        private static Exception GetInnerErr(Exception e, int depth = 1)
        {
            if (e.InnerException != null)
            {
                var currDepth = depth;
                return RecursionLimitUtils.Run(ref currDepth, 200, () => GetInnerErr(e.InnerException, currDepth), "NotePrintReportService.GetInnerErr");
            }
            return e;
        }

        /// <summary>
        /// 后台套打生成打印页面
        /// </summary>
        /// <param name="e">套打打印参数</param>
        private Task<List<PrintCommandArg>> CreateBackgroundPrintTask(BeforeNotePrintEventArgs e)
        {
            Task<List<PrintCommandArg>> task = null;
            // 使用主线程队列，避免忘记设置K3 会话信息
            var httpCtx = HttpContext.Current;
            // The HttpContext is captured on the calling thread and restored inside the worker
            // delegate before each page generation, so code reading HttpContext.Current sees the
            // original request.
            var printCommandSorted = new Func<List<PrintCommandArg>>(() =>
            {
                var printCommandSortedTemp = new List<PrintCommandArg>();
                foreach (var printGroup in e.PrintJobs.GroupBy(printJob => printJob.Printer))
                {
                    var printCommand = new PrintCommandArg(printGroup.ToList(), e);

                    HttpContext.Current = httpCtx;
                    // An exception here faults the task and skips the remaining printer groups;
                    // ProgressNomalPrint reports it through its error path.
                    GenerateBackgroundNotePrintPage(printCommand);
                    printCommandSortedTemp.Add(printCommand);
                }
                return printCommandSortedTemp;
            });
            task = MainWorker.AddToQueueTask(printCommandSorted, null, this.View.Context);
            return task;
        }

        /// <summary>
        /// 跨任务（生成打印页到指定的BPSite，解决Web应用池压力不均的问题）打印
        /// </summary>
        /// <param name="e"></param>
        /// <param name="option"></param>
        private void ProgressCrossTaskPrint(BeforeNotePrintEventArgs e, InnerPrintOption option)
        {
            // Jobs with no items are skipped; for example, jobs with 10, 0 and 5 items give a
            // total of 15, which is stored as the progress denominator.
            int allPrintItems = e.PrintJobs.Where(p => !ListUtils.IsEmpty(p.PrintJobItems))
                .Sum(q => q.PrintJobItems.Count());
            
            // 打印进度表
            PrintCrossParameter printCrossParam = new PrintCrossParameter()
            {
                FormId = e.PrintJobs[0].FormId,
                Status = BackgroundPrintTaskStatus.Doing,
                TotalItemCount = allPrintItems,
            };
            // 打印时的【同一打印方案模式】对应的打印方案
            printCrossParam.SchemeId = GetCrossPrintSchemeId(View);
            // The task record is created first, and its id is stored on the parameter before
            // CreateCrossPrintTask runs, because every entry record and job is tagged with that
            // id.
            string printcrossid = PrintServiceHelper.CreatePrintCrossTask(View.Context, printCrossParam);
            printCrossParam.PrintCrossId = printcrossid;
            // Generation starts on MainWorker; its result is read only after polling reports
            // Completed.
            var printTask = this.CreateCrossPrintTask(e, printCrossParam);
            ViewUtils.ShowProcessFormInCurrentForm(this.View, x =>
            {
            }, true, ResManager.LoadKDString("正在进行打印页面计算", "002012030031928", SubSystemType.BOS));

            // Polling runs on a separate queued task, so this method returns while the BP site is
            // still working.
            MainWorker.QuequeTask(this.View.Context, () =>
            {
                try
                {
                    // A placeholder only; the do-while body always runs at least once, which
                    // replaces it before the status is checked.
                    var task = new PrintCrossParameter();
                    // The heartbeat keeps calling the background service for as long as polling
                    // lasts; the finally block stops it.
                    this.StartExcuteHeartbeatTimer();
                    do
                    {
                        task = PrintServiceHelper.GetPrintCrossTask(View.Context, printcrossid);
                        // 计算本地进度
                        if (task.ItemCount != 0 && task.TotalItemCount != 0)
                        {
                            // Example: 37 of 120 items gives 30.83, which truncates to 30. The
                            // value is capped at 99 so that only the finally block writes 100.
                            // While ItemCount is 0, the rate is left unchanged.
                            int rate = (int)( (double)task.ItemCount / task.TotalItemCount * 100);
                            if (rate > 99)
                            {
                                rate = 99;
                            }
                            this.View.Session["ProcessRateValue"] = rate;
                        } 
                        // The sleep comes before the status check, so the loop waits another 2
                        // seconds even after the task has left the Doing state.
                        Thread.Sleep(2000);
                    }
                    // 如果是执行中状态，睡眠并轮询数据库
                    while (task.Status == BackgroundPrintTaskStatus.Doing);
                    // 如果是失败状态， 获取失败信息报错给用户
                    if (task.Status == BackgroundPrintTaskStatus.Failure)
                    {
                        // The error text comes from the task record, which CreateCrossPrintTask
                        // fills when generation fails.
                        var errInfo = new StringBuilder();
                        errInfo.AppendLine(
                            string.Format(
                                ResManager.LoadKDString("套打打印发生异常，异常信息:{0}", "00215177000019067",
                                    SubSystemType.BOS), task.ErrorMsg));
                        this.View.ShowErrMessage(errInfo.ToString());
                        return;
                    }
                    // 如果是成功，直接捞出 PCA 等待Web后发print action给Client本地Pca 执行
                    if (task.Status == BackgroundPrintTaskStatus.Completed)
                    {
                        // Result waits for the generation task if it has not finished yet. Any
                        // status other than Failure or Completed ends polling without sending
                        // anything.
                        foreach (var arg in printTask.Result)
                        {
                            // The page persistence info is set before the print action is sent for
                            // each command.
                            SetNotePagePersistentInfo(arg);
                            SendPrintAction(arg, option == null ? null : option.AfterSingleNotePrintCommandSend);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Catches failures from polling, waiting on the result, or sending. The
                    // innermost exception is logged and shown to the user.
                    var errInfo = new StringBuilder();
                    var innerErr = GetInnerErr(ex);
                    Kingdee.BOS.Log.Logger.Error("NotePrint.ProgresssPrint", innerErr.Message, innerErr);
                    errInfo.AppendLine(
                        string.Format(
                            ResManager.LoadKDString("套打打印发生异常，异常信息:{0}", "00215177000019067", SubSystemType.BOS),
                            innerErr.Message));
                    this.View.ShowErrMessage(errInfo.ToString());
                }
                finally
                {
                    // In every outcome, the heartbeat is stopped first, then the after-print
                    // callback fires, and then the rate is set to 100 to end the progress display.
                    this.DisposeHeartbeatTimer();
                    this.DoAfterNotePrint(option);
                    this.View.Session["ProcessRateValue"] = 100; // 结束
                }
            }, result => { });
        }

        /// <summary>
        /// UI_Thread to Async_Thread
        /// </summary>
        /// <param name="e"></param>
        /// <param name="printCrossParam"></param>
        /// <returns></returns>
        private Task<List<PrintCommandArg>> CreateCrossPrintTask(BeforeNotePrintEventArgs e, PrintCrossParameter printCrossParam)
        {
            Task<List<PrintCommandArg>> task = null;
            // 使用主线程队列，避免忘记设置K3 会话信息
            var httpCtx = HttpContext.Current;
            // Builds one entry and one parameter per printer group, then asks the background
            // service to generate pages for all groups in a single call.
            var cross = new Func<List<PrintCommandArg>>(() =>
            {
                List<PrintCommandArg> result = new List<PrintCommandArg>();
                List<PrintCenterParam> pcparams = new List<PrintCenterParam>();
                try
                {
                    foreach (var printGroup in e.PrintJobs.GroupBy(printJob => printJob.Printer))
                    {
                        var printCommand = new PrintCommandArg(printGroup.ToList(), e);
                        // The captured HttpContext is restored before each group because
                        // GetCrossPrintTaskParam calls services on this worker thread.
                        HttpContext.Current = httpCtx;
                        // 生成参数
                        PrintCenterParam pcparam = this.GetCrossPrintTaskParam(printCommand, printCrossParam);
                        pcparams.Add(pcparam);

                        result.Add(printCommand);
                    }

                    // One call covers every printer group; if it throws, the catch below marks the
                    // whole task as failed.
                    PrintServiceHelper.GenerateBackgroundReport(View.Context, pcparams);
                    return result;
                }
                catch (Exception ex)
                {
                    Kingdee.BOS.Log.Logger.Error("NotePrint.ProgresssPrint", "CreateCrossPrintTask invoke error", ex);
                    var msg = ex.ToString();
                    // The stored message is limited to 2000 characters; for example, a
                    // 5000-character exception text keeps only its first 2000.
                    if (msg.Length > 2000)
                    {
                        msg = msg.Substring(0, 2000);
                    }
                    // Marking the record as Failure is what ends the polling loop in
                    // ProgressCrossTaskPrint with an error message. The partial result list is
                    // still returned, but it is not sent.
                    printCrossParam.Status = BackgroundPrintTaskStatus.Failure;
                    printCrossParam.ErrorMsg = msg;
                    PrintServiceHelper.UpdatePrintCrossTaskStatus(View.Context, printCrossParam);
                    return result;
                }
            });
            task = MainWorker.AddToQueueTask(cross, null, this.View.Context);

            return task;
        }

        /// <summary>
        /// Creates an entry record under the cross task for this command's action key, then tags
        /// each job in the parameter's list with the task id, the entry id and the BP-site flag.
        /// </summary>
        private PrintCenterParam GetCrossPrintTaskParam(PrintCommandArg arg, PrintCrossParameter printCrossParam)
        {
            // 创建打印子表
            PrintCrossEntry printCrossEntry = new PrintCrossEntry()
            {
                PrintCrossId = printCrossParam.PrintCrossId,
                ActionKey = arg.PrintActionKey,
            };
            string printCrossEntryId = PrintServiceHelper.CreatePrintCrossTaskEntry(View.Context, printCrossEntry);
            PrintCenterParam para = new PrintCenterParam()
            {
                PrintActionKey = arg.PrintActionKey,
                PrintActionType = arg.PrintType,
                PrintJobs = arg.PrintJobs,
                PageNumberSetting = arg.PageNumber
            };
            para.PrintCrossParameter = printCrossParam;
            foreach (var pjob in para.PrintJobs)
            {
                pjob.IsToBPSite = true;
                pjob.PrintCrossId = printCrossParam.PrintCrossId;
                pjob.PrintCrossEntryId = printCrossEntryId;
            }

            return para;
        }

        /// <summary>
        /// 是否到BPSite
        /// </summary>
        /// <param name="PrintJobs"></param>
        /// <returns></returns>
        private bool IsToBPSite(List<PrintJob> PrintJobs)
        {
            // Returns false, meaning print locally, when any of these holds: no BP site URL, no
            // jobs, a view that is not a list view, single-bill printing, any job with
            // user-defined data, or fewer items than BPSitePrintItemCount. For example, with a
            // threshold of 100, 99 items print locally and 100 go to the BP site.
            bool result = false;
            if (StringUtils.IsEmpty(KDConfiguration.Current.BPSiteUrl)
                || ListUtils.IsEmpty(PrintJobs)
                || !(this.View is Kingdee.BOS.Core.List.IListView))
            {
                return result;
            }

            if (PrintJobs[0].IsSingleBillPrint)
            {
                // 单张打印不能分派，原因如下：
                // 预打印的单独任务必须使用独占线程模式，否则容易卡死其他正常线程
                // 打印任务多种、数据结构复杂，改造成本大
                return result;
            }
            
            // 存在自定义打印数据时，不分派
            if (PrintJobs.Any(q => q.UserDefineData != null))
            {
                return result;
            }

            int allPrintItems = PrintJobs.Where(p => !ListUtils.IsEmpty(p.PrintJobItems))
                .Sum(q => q.PrintJobItems.Count());
            if (allPrintItems < KDConfiguration.Current.BPSitePrintItemCount) // 达到配置张数才进行分派打印
            {
                return result;
            }

            result = true;
            return result;
        }

        /// <summary>
        /// set printbarname
        /// </summary>
        /// <param name="arg"></param>
        private void SetNotePagePersistentInfo(PrintCommandArg arg)
        {
            // The service type is resolved by its assembly-qualified name and a new instance is
            // created on each call; true is passed along with the view and the action key.
            if (arg == null) return;
            Type type = TypesContainer.GetOrRegister("Kingdee.BOS.Web.Printing.NotePrintService,Kingdee.BOS.Web");
            object service = Activator.CreateInstance(type);
            MethodInfo method = service.GetType().GetMethod("SetNotePagePersistentInfo");
            try
            {
                method.Invoke(service, new object[] { this.View, arg.PrintActionKey, true });
            }
            catch (Exception ex)
            {
                // MethodInfo.Invoke wraps the target's exception in a TargetInvocationException,
                // so the inner exception is rethrown as a KDException with its own message.
                if (ex.InnerException != null)
                    throw new KDException("PrintOperate.SetNotePagePersistentInfo", ex.InnerException.Message, ex.InnerException);
                throw ex;
            }
        }

        /// <summary>
        /// 生成打印页面【后台调用】 - 支持多张跨线程调用
        /// </summary>
        /// <param name="arg">套打打印命令</param>
        private void GenerateBackgroundNotePrintPage(PrintCommandArg arg)
        {
            // Uses the same reflection pattern as SetNotePagePersistentInfo, passing the command's
            // action key, print type, jobs and page number to the service's
            // GenerateBackgroundReport.
            if (arg == null) return;

            Type type = TypesContainer.GetOrRegister("Kingdee.BOS.Web.Printing.NotePrintService,Kingdee.BOS.Web");
            object service = Activator.CreateInstance(type);
            MethodInfo method = service.GetType().GetMethod("GenerateBackgroundReport");
            try
            {
                method.Invoke(service, new object[] { this.View, arg.PrintActionKey, arg.PrintType, arg.PrintJobs, arg.PageNumber });
            }
            catch (Exception ex)
            {
                if (ex.InnerException != null)
                    throw new KDException("PrintOperate.GenerateBackgroundNotePrintPage", ex.InnerException.Message, ex.InnerException);
                throw ex;
            }
        }

        #region[用于传递页面打印请求的打印指令]
        /// <summary>
        /// 触发打印动作
        /// </summary>
        /// <param name="printCommandArg"></param>
        private void SendPrintAction(PrintCommandArg printCommandArg, Action<string, List<PrintJob>> afterAction)
        {
            // A null command, or one without jobs, sends nothing and skips both callbacks.
            if (printCommandArg == null
               || printCommandArg.PrintJobs == null
               || !printCommandArg.PrintJobs.Any())
            {
                return;
            }

            try
            {
                var para = new NotePrintParameterBase(printCommandArg.PrintActionKey, View)
                {
                    PrintJob = printCommandArg.PrintJobs,
                };
                if (printCommandArg.PageNumber != null)
                {
                    para.PageNumber = printCommandArg.PageNumber;
                }

                // The client action is added before the per-command callback and before the
                // operation record, so both of those run only after a successful add.
                this.SendNotePrintAction(printCommandArg);
                if (afterAction != null)
                {
                    afterAction(printCommandArg.PrintActionKey, printCommandArg.PrintJobs);
                }
                // Recording depends on the event args' PrintType, not on the command's own
                // PrintType.
                if (printCommandArg != null && printCommandArg.EventArgs != null && !printCommandArg.EventArgs.PrintType.IsNullOrEmptyOrWhiteSpace())
                {
                    if (printCommandArg.EventArgs.PrintType.EqualsIgnoreCase("Print") || printCommandArg.EventArgs.PrintType.EqualsIgnoreCase("PrintMerge"))
                    {
                        if (RecordOperationAction != null)
                        {
                            RecordOperationAction(printCommandArg.PrintActionKey);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // 长任务机制防线程中断
                string prefix = "LongTaskId_";
                // On failure, any long task registered under "LongTaskId_" plus the action key is
                // released before the original exception is rethrown unchanged.
                string taskId = ObjectUtils.GetString(View.OpenParameter.GetCustomParameter($"{prefix}{printCommandArg.PrintActionKey}"));
                if (!taskId.IsNullOrEmptyOrWhiteSpace())
                {
                    // 释放资源
                    View.ReleaseLongTaskWatcher(taskId);
                    // 删除打印生成的长任务ID的session
                    View.OpenParameter.GetCustomParameter($"{prefix}{printCommandArg.PrintActionKey}", true);
                }

                throw;
            }
        }

        private void SendNotePrintAction(PrintCommandArg printCommandArg)
        {
            // The client action carries the page id, the action key as the print job id, the print
            // type and the printer address.
            var json = new JSONObject();
            json.Put("pageID", this.View.PageId);
            json.Put("printJobId", printCommandArg.PrintActionKey);
            json.Put("action", printCommandArg.PrintType);
            string actionId = "";
            // Preview types become a "printPreview" action with a bar name and menu config, and
            // print types become "print". Any other type keeps the initial actionId, and the
            // action is still added.
            if (printCommandArg.PrintType.EqualsIgnoreCase("preview") || printCommandArg.PrintType.EqualsIgnoreCase("PrintMergePreview"))
            {
                actionId = "printPreview";
                json.Put("printBarName", printCommandArg.PrintBarName);
                this.SetPreviewMenuConfig(json, printCommandArg);
            }
            else if (printCommandArg.PrintType.EqualsIgnoreCase("print") || printCommandArg.PrintType.EqualsIgnoreCase("PrintMerge"))
            {
                actionId = "print";
            }
            // A null or empty printer gives an empty address.
            json.Put("printerAddress", (printCommandArg.Printer.IsNullOrEmpty() ? string.Empty : Convert.ToString(printCommandArg.Printer)));
            this.View.AddAction(actionId, json);
        }

        /// <summary>
        /// Reads a configured "PreviewMenuConfig" from the event options if one exists. With no
        /// configured value and the preview button shown, views that are neither bill nor list
        /// views get no menu config. Otherwise the builder output is nested as
        /// ServicePara.printConfig.ButtonMetaData in the action JSON.
        /// </summary>
        private void SetPreviewMenuConfig(JSONObject jsonObj, PrintCommandArg arg)
        {
            if (jsonObj == null || arg == null)
            {
                return;
            }
            // 预览菜单配置
            var printMenuConfig = (arg.EventArgs?.Options != null && arg.EventArgs.Options.ContainsKey("PreviewMenuConfig")) ?
                arg.EventArgs.Options["PreviewMenuConfig"] as JSONObject : null;
            bool toWriteReportButton = arg.ShowPreviewButton;
            if (printMenuConfig == null) // 无已配置值
            {
                // 显示预览按钮，且既非单据页面也非列表页面时，不生成菜单配置
                if (toWriteReportButton
                    && !(View is IBillViewService)
                    && !(View is IListView)
                    )
                {
                    return;
                }
            }

            // The builder is also used when printMenuConfig is null, for example on bill or list
            // views or when the preview button is hidden.
            var cfgVer1 = new BarItemsBuilder(printMenuConfig)
                .SetPrintBarItemVisible(arg.ShowPreviewButton) // 设置预览按钮可见性
                .CreateConfig(this.View);

            // 构造菜单信息
            JSONObject printMetaData = new JSONObject();
            printMetaData["ButtonMetaData"] = cfgVer1;
            
            JSONObject servicePara = new JSONObject();
            servicePara["printConfig"] = printMetaData;

            // 塞入action里
            jsonObj["ServicePara"] = servicePara;
        }
        
        #endregion
        
        #region[多任务的处理]
        /// <summary>
        /// The interval comes from the "AppHearbeat" app setting in seconds. Missing, invalid or
        /// smaller values become 300; for example, 120 becomes 300 while 600 is kept. The first
        /// beat fires immediately.
        /// </summary>
        private void StartExcuteHeartbeatTimer()
        {
            if (this.heartbeatTimer == null)
            {
                int jzTimeInterval = 0;
                int.TryParse(ConfigurationManager.AppSettings.Get("AppHearbeat"), out jzTimeInterval);
                if (jzTimeInterval < 300)
                {
                    jzTimeInterval = 300;
                }

                this.heartbeatTimer = new Timer(this.HeartBeat, null, TimeSpan.FromMilliseconds(0d), TimeSpan.FromSeconds(jzTimeInterval));
            }
        }

        /// <summary>
        /// Runs on a timer thread; errors are logged and swallowed so that one failed beat does not
        /// affect polling.
        /// </summary>
        private void HeartBeat(object obj)
        {
            try
            {
                PrintServiceHelper.BackgroundServiceHeartBeat();
            }
            catch (Exception e)
            {
                Logger.Error("BPSite HeartBeat", "BPSite heartbeat error", e);
            }
        }

        /// <summary>
        /// Resetting the field to null lets a later cross-task run start a new timer.
        /// </summary>
        private void DisposeHeartbeatTimer()
        {
            if (this.heartbeatTimer != null)
            {
                this.heartbeatTimer.Dispose();
                this.heartbeatTimer = null;
            }
        }
        #endregion

        #region[工具处理]

        /// <summary>
        /// Only the fields given here are set; everything else keeps the default of
        /// BeforeNotePrintEventArgs.
        /// </summary>
        private BeforeNotePrintEventArgs CreateBeforeNoePrintEventArgs(
            List<PrintJob> printJobList, string printType, JSONObject pageNumber = null, string printBarName = null)
        {  
            return new BeforeNotePrintEventArgs()
            {
                PrintJobs = printJobList,
                PageNumberSetting = pageNumber,
                PrintType = printType,
                PrintBarName = printBarName
            };
        }

        /// <summary>
        /// 获取跨任务打印进度时的打印方案ID
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        private string GetCrossPrintSchemeId(IDynamicFormView view)
        {
            // Only list views supply a scheme id, which is saved for the print center as a side
            // effect; other views get string.Empty.
            string schemeId = string.Empty;
            if (view is IListViewService)
            {
                schemeId = (view as IListViewService).SaveSchemeForPrintCenter();
            }
            return schemeId;
        }

        #endregion

        #region[打印交互]
        /// <summary>
        /// 展示交互确认【套打打印专属】
        /// </summary>
        /// <param name="view"></param>
        /// <param name="warnningMessageList"></param>
        /// <param name="redoAction"></param>
        /// <param name="param"></param>
        public void ShowInteractionResult(IDynamicFormView view, List<string> warnningMessageList, Func<object, IOperationResult> redoAction, object param)
        {
            // redoAction runs only when the dialog returns a K3DisplayerModel whose IsOK is true;
            // its returned IOperationResult is discarded.
            var displayerModel = this.GetShowK3DisplayerModel(view, warnningMessageList);
            view.ShowK3Displayer(displayerModel, formResult =>
            {
                if (redoAction != null && formResult != null && formResult.ReturnData is K3DisplayerModel && (formResult.ReturnData as K3DisplayerModel).IsOK)
                {
                    redoAction(param);
                }
            }, "BOS_K3Displayer");
        }

        /// <summary>
        /// 版式打印交互确认
        /// </summary>
        /// <param name="view"></param>
        /// <param name="warnningMessageList"></param>
        /// <param name="redoAction"></param>
        /// <param name="param"></param>
        public void ShowAdvancedPrintInteractionResult<T>(IDynamicFormView view, List<string> warnningMessageList, Action<T> redoAction, T param, Action<string, string> Action = null, string actionParam1 = null, string actionParam2 = null)
        {
            // Same check as ShowInteractionResult; the optional Action runs after redoAction, with
            // the two string arguments passed through.
            var displayerModel = this.GetShowK3DisplayerModel(view, warnningMessageList);
            view.ShowK3Displayer(displayerModel, formResult =>
            {
                if (redoAction != null && formResult != null && formResult.ReturnData is K3DisplayerModel && (formResult.ReturnData as K3DisplayerModel).IsOK)
                {
                    redoAction(param);
                    if (Action != null)
                    {
                        Action(actionParam1, actionParam2);
                    }
                }
            }, "BOS_K3Displayer");
        }

        /// <summary>
        /// 打印输出交互确认
        /// </summary>
        /// <param name="view"></param>
        /// <param name="warnningMessageList"></param>
        /// <param name="redoAction"></param>
        /// <param name="param"></param>
        public void ShowAdvancedExportInteractionResult(IDynamicFormView view, List<string> warnningMessageList, Func<NotePrintExportArg, bool> redoAction, NotePrintExportArg param, Action<string, string> Action, string actionParam1, string actionParam2)
        {
            // redoAction is the last condition checked, so the export runs only after a yes
            // answer, and Action runs only when the export returns true.
            var displayerModel = this.GetShowK3DisplayerModel(view, warnningMessageList);
            view.ShowK3Displayer(displayerModel, formResult =>
            {
                if (redoAction != null && formResult != null && formResult.ReturnData is K3DisplayerModel && (formResult.ReturnData as K3DisplayerModel).IsOK && redoAction(param))
                {
                    if (Action != null)
                    {
                        Action(actionParam1, actionParam2);
                    }
                }
            }, "BOS_K3Displayer");
        }

        /// <summary>
        /// Builds the yes/no dialog with localized captions and one message per warning, in list
        /// order. A null warning list fails in the foreach.
        /// </summary>
        private K3DisplayerModel GetShowK3DisplayerModel(IDynamicFormView view, List<string> warnningMessageList)
        {
            string formTitle = ResManager.LoadKDString("有信息需要您确认，是否继续？", "00215177000007000", SubSystemType.BOS);
            string title = ResManager.LoadKDString("提示信息", "002024030025303", SubSystemType.BOS);
            string okName = ResManager.LoadKDString("是", "002022030011815", SubSystemType.BOS);
            string cancelName = ResManager.LoadKDString("否", "002022030011812", SubSystemType.BOS);
            var displayerModel = Kingdee.BOS.Core.DynamicForm.K3DisplayerModel.Create(view.Context, title);
            displayerModel.Option.SetVariableValue("_FormTitle_", formTitle);
            displayerModel.OKButton.Visible = true;
            displayerModel.OKButton.Caption = new LocaleValue(okName);
            displayerModel.CancelButton.Visible = true;
            displayerModel.CancelButton.Caption = new LocaleValue(cancelName);
            // The width of the second field appearance is set only for the current user's locale.
            displayerModel.FieldAppearances[1].Width[view.Context.UserLocale.LCID] = "540";// 设置描述性文本宽度
            foreach (string message in warnningMessageList)
            {
                displayerModel.AddMessage(message);
            }
            return displayerModel;
        }
        #endregion
    }
}
