/*
 * Drives note printing for one view. Init records the view, action type and print jobs, and takes
 * the form id and metadata from the first job; a Generate method then turns the jobs into NotePage
 * lists. PrintImplFactory supplies an implementation for each job, and its GetPages builds the
 * pages. The newer paths hand each implementation running counters, serializer delegates and a
 * shared result list, then read the counters back so the next job continues the page sequence.
 * With persistence on, pages are serialized and saved in numbered batches through
 * PrintServiceHelper.SavePageData, and the caller gets null with true instead of pages. Init must
 * run before any Generate call.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.NotePrinting.Framework.BehaivorLog;
using Kingdee.BOS.NotePrinting.KDNote;
using Kingdee.BOS.NotePrinting.ReportOne.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using Kingdee.BOS.NotePrinting.Resources;
using Kingdee.BOS.NotePrinting.Util;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.Report;
using Kingdee.BOS.Util;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Kingdee.BOS.NotePrinting.Framework.PrintImpl
{
    public class NotePrintImplement
    {
        /// <summary>
        /// Built lazily by PrintCacheManager and reset to null by Init, so each Init starts with a
        /// fresh cache bound to the current view's context.
        /// </summary>
        private PrintCacheManager _printCacheManager;

        /// <summary>
        /// 打印视图
        /// </summary>
        internal IDynamicFormView PrintView { get; private set; }

        /// <summary>
        /// 打印操作类型（打印、预览）
        /// </summary>
        internal PrintActionType PrintActionType { get; private set; }

        /// <summary>
        /// 打印对象元数据
        /// </summary>
        internal FormMetadata BillMetadata { get; private set; }

        /// <summary>
        /// 打印任务信息
        /// </summary>
        internal List<PrintJob> PrintJobs { get; private set; }

        /// <summary>
        /// 打印相关的插件代理
        /// </summary>
        internal DynamicFormViewPlugInProxy EventProxy { get; private set; }

        #region [Getter]
        /// <summary>
        /// 上下文
        /// </summary>
        internal Context Context => this.PrintView?.Context;

        /// <summary>
        /// 打印缓存管理
        /// </summary>
        internal PrintCacheManager PrintCacheManager
        {
            get
            {
                // Created on first access with the Context of that moment; before Init the view is
                // null, so that Context is null too.
                this._printCacheManager = this._printCacheManager ?? new PrintCacheManager(this.Context);
                return this._printCacheManager;
            }
        }

        /// <summary>
        /// 控制参数，代码参数设置（传递参数用）
        /// </summary>
        internal ConcurrentDictionary<string, object> Option
        {
            get
            {
                // Created on first read, so callers of Option never receive null.
                if (option == null) option = new ConcurrentDictionary<string, object>();
                return option;
            }
        }
        ConcurrentDictionary<string, object> option { get; set; }

        /// <summary>
        /// 元数据标识
        /// </summary>
        internal string FormId { get; private set; }
        #endregion

        #region [Public Method]
        /// <summary>
        /// The view, action type and PrintJobs are assigned before the argument checks, so a null
        /// or empty job list throws after those properties have already been replaced.
        /// </summary>
        public void Init(IDynamicFormView view, PrintActionType actionType, List<PrintJob> printJobs)
        {
            this.PrintView = view;
            this.PrintActionType = actionType;
            this.PrintJobs = printJobs;
            if (printJobs == null) throw new KDBusinessException("Argument Error", "PrintJobs cannot be null, NotePrintImplement.printJobs");
            // An empty list and a list whose first entry is null both throw; the first job's form
            // id then decides the metadata for every job.
            var firstPrintJob = printJobs.FirstOrDefault();
            if (firstPrintJob == null) throw new KDBusinessException("Argument Error", "FirstPrintJob cannot be null, NotePrintImplement.printJobs");
            this.FormId = firstPrintJob.FormId;
            // Context is read from the view assigned above, so the view must be set before
            // metadata is loaded.
            this.BillMetadata = FormMetaDataCache.GetCachedFormMetaData(this.Context, this.FormId);
            this.EventProxy = this.PrintView.GetService<DynamicFormViewPlugInProxy>();
            // Clearing the cache makes the next PrintCacheManager access build a new one for this
            // view's context.
            this._printCacheManager = null;
        }

        /// <summary>
        /// 生成Page.
        /// </summary>
        public List<NotePage> GeneratePage()
        {
            #region 获取Pages
            // Without Init there is no view, and the method returns null rather than an empty
            // list.
            if (PrintView == null) return null;
            List<NotePage> resultPages = new List<NotePage>();
            int maxNotePrintPage = KDConfiguration.Current.MaxNotePrintPage;
            foreach (PrintJob printJob in this.PrintJobs)
            {
                AbstractPrintImpl printImpl = PrintImplFactory.GetPrintImplObj(this, printJob);
                if (printImpl == null) continue;
                // 如果当前打印任务不是后台打印任务，并且是桌面客户端，超过最大打印张数就退出打印预处理
                var currentPrintJobItem = printJob.PrintJobItems.FirstOrDefault();
                // The cap applies to foreground jobs (first item missing or not a background task)
                // on a desktop client. It is checked before a job builds its pages, so the last
                // job can overshoot: with a limit of 100 and 95 pages collected, the next job may
                // add 20 to reach 115, and only the job after it stops the loop.
                if ((currentPrintJobItem == null || !currentPrintJobItem.IsBackgroundPrintTask) && this.Context.ClientInfo != null
                    && this.Context.ClientInfo.ClientType == ClientType.Desktop && resultPages.Count >= maxNotePrintPage)
                {
                    break;
                }
                // A null page list skips the job, just as a null implementation from the factory
                // does.
                var pages = printImpl.GetPages();
                if (pages == null) continue;
                resultPages.AddRange(pages);
            }
            return resultPages;
            #endregion
        }

        /// <summary>
        /// 生成Page，新版，带页码持久化开关
        /// </summary>
        /// <param name="printJobId">当前打印任务ID</param>
        /// <returns>生成的page列表，tuple.item2表示是否进行了持久化操作</returns>
        public Tuple<List<NotePage>, bool> GeneratePageNew(string printJobId)
        {
            // This null check covers all three paths below. List and bill views, move report views
            // and all other views each have their own generation method.
            if (PrintView == null) return null;
            if (PrintView is Kingdee.BOS.Core.List.IListView || PrintView is Kingdee.BOS.Core.Bill.IBillView)
            {
                //如果是列表或者单据视图，那么执行单据视图打印流程
                return GenerateBillPage(printJobId);
            }
            else if (PrintView is Kingdee.BOS.Core.Report.IMoveReportView)
            {
                return GenerateMoveReportPage(printJobId);
            }
            else
            {
                return GeneratePageCore(printJobId);
            }
        }

        /// <summary>
        /// 生成单据视图的打印页
        /// </summary>
        /// <param name="printJobId">当前打印任务ID</param>
        /// <returns>打印页，可能为null或空集，item2表示是否持久化保存过</returns>
        private Tuple<List<NotePage>, bool> GenerateBillPage(string printJobId)
        {
            PrintJob firstPrintJob = this.PrintJobs.FirstOrDefault();

            //是否启用持久化
            bool enablePersistent = !ObjectUtils.IsNullOrEmptyOrWhiteSpace(printJobId)
               && this.NotePageSerializerDelegate != null && firstPrintJob != null && firstPrintJob.EnablePersistent;
            int notePrintPageCount = 0;
            List<NotePage> resultPages = new List<NotePage>();
            int maxNotePrintPage = KDConfiguration.Current.MaxNotePrintPage;

            // The BP site flag and the cross ids come from the first job and are handed unchanged
            // to every implementation.
            bool isToBPSite = firstPrintJob != null && firstPrintJob.IsToBPSite;
            string printCrossEntryId = firstPrintJob == null ? string.Empty : firstPrintJob.PrintCrossEntryId;
            string printCrossId = firstPrintJob == null ? string.Empty : firstPrintJob.PrintCrossId;

            // isPersistentSave and notePrintPageCount are set on each implementation before
            // GetPages and read back after it. A later job thus knows whether earlier ones already
            // saved pages and where numbering stands.
            bool isPersistentSave = false;

            #region 交叉打印
            // When cross-template economize printing applies, one implementation built without a
            // job handles all jobs, and the per-job loop below runs over an empty sequence.
            bool isCrossEconomizePaper = this.CheckCrossTemplateEconomize();
            if (isCrossEconomizePaper)
            {
                // 性能日志：交叉模板首次生成（统计Page 构建／序列化耗时）
                var __sw2 = new System.Diagnostics.Stopwatch();
                // Times the cross build; the elapsed time goes to the asynchronous log call after
                // GetPages.
                __sw2.Start();
                var implCross = PrintImplFactory.GetPrintImplObj(this);
                if (implCross == null)
                {
                    // With no bill implementation there is nothing to print: an empty list and
                    // false are returned, and the per-job loop is not tried.
                    return new Tuple<List<NotePage>, bool>(resultPages, false);
                }
                implCross.NotePrintPageCount = notePrintPageCount;
                implCross.NeedPersistent = enablePersistent;
                implCross.NotePageSerializerDelegate = NotePageSerializerDelegate;
                implCross.BatchNotePageSerializerDelegate = BatchNotePageSerializerDelegate;
                implCross.PrintJobId = printJobId;
                implCross.IsToBPSite = isToBPSite;
                implCross.PrintCrossId = printCrossId;
                implCross.PrintCrossEntryId = printCrossEntryId;
                implCross.IsPersistentSave = isPersistentSave;
                // resultPages is handed over as AllGuides. This method never adds pages itself, so
                // whatever is saved or returned at the end is what the implementations left in
                // this shared list.
                implCross.AllGuides = resultPages;
                implCross.IsCrossEconomizePaper = true;
                // 性能优化：将列表打印模式下的 PKValueList 传入实现类，使内部解析直接使用该 ID 列表，避免再次访问列表数据源
                if (PrintView is Kingdee.BOS.Core.List.IListView)
                {
                    var pkData = (PrintView as Kingdee.BOS.Core.List.IListView).Model.GetPKData();
                    // Only the first value of each row is used, converted to string and
                    // de-duplicated in first-seen order: rows starting with 1001, 1001 and 1002
                    // give 1001 and 1002.
                    if (pkData != null)
                    {
                        // 提取首列（主键）并去重，保持顺序
                        implCross.PKValueList = pkData
                            .Select(x => Kingdee.BOS.Util.ObjectUtils.GetString(x[0]))
                            .Distinct()
                            .ToList();
                    }
                }
                var pages = implCross.GetPages();
                // The cross implementation's flags are read back so the final save below can
                // decide on the same terms as the per-job path.
                isPersistentSave = implCross.IsPersistentSave;
                notePrintPageCount = implCross.NotePrintPageCount;
                __sw2.Stop();
                Kingdee.BOS.NotePrinting.Framework.BehaivorLog.NotePrintLogUtils.WriteCrossTemplateEconomizeLogAsync(this.Context, this.FormId, this.PrintJobs, __sw2.Elapsed);
            }
            #endregion

            // The sequence is empty after the cross path ran, so per-job implementations are
            // created only in the normal case.
            foreach (var printJob in isCrossEconomizePaper ? Enumerable.Empty<PrintJob>() : this.PrintJobs)
            {
                AbstractPrintImpl printImpl = PrintImplFactory.GetPrintImplObj(this, printJob);
                if (printImpl == null) continue;
                // 如果当前打印任务不是后台打印任务，并且是桌面客户端，超过最大打印张数就退出打印预处理
                PrintJobItem currentPrintJobItem = printJob.PrintJobItems.FirstOrDefault();
                // Same desktop cap as in GeneratePage; here the count grows only through the
                // shared AllGuides list.
                if ((currentPrintJobItem == null || !currentPrintJobItem.IsBackgroundPrintTask) && this.Context.ClientInfo != null
                    && this.Context.ClientInfo.ClientType == ClientType.Desktop && resultPages.Count >= maxNotePrintPage)
                {
                    break;
                }
                printImpl.NotePrintPageCount = notePrintPageCount;
                printImpl.NeedPersistent = enablePersistent;
                printImpl.NotePageSerializerDelegate = NotePageSerializerDelegate;
                printImpl.BatchNotePageSerializerDelegate = BatchNotePageSerializerDelegate;
                printImpl.PrintJobId = printJobId;
                printImpl.IsToBPSite = isToBPSite;
                printImpl.PrintCrossId = printCrossId;
                printImpl.PrintCrossEntryId = printCrossEntryId;
                printImpl.IsPersistentSave = isPersistentSave;
                printImpl.AllGuides = resultPages;
                // Pages are collected through AllGuides rather than through the return value.
                printImpl.GetPages();
                isPersistentSave = printImpl.IsPersistentSave;
                notePrintPageCount = printImpl.NotePrintPageCount;
            }

            //保存剩余的页码数据
            if (isPersistentSave || (isToBPSite && notePrintPageCount > 0))
            {
                // Reached when an implementation has already saved pages or, for BP site jobs,
                // when numbering has advanced. The remaining pages are saved here, so none are
                // returned in memory.
                if (!ListUtils.IsEmpty(resultPages))
                {
                    List<PrintDetail> printDetails = new List<PrintDetail>(resultPages.Count);
                    for (var i = 0; i < resultPages.Count; i++)
                    {
                        var notePage = resultPages[i];
                        // The XAML is detached before serializing, so PageData holds the page
                        // without it and XamlData carries it alongside.
                        var xamlStr = notePage.Xaml;
                        notePage.Xaml = string.Empty;
                        // Sequence numbers continue after the pages already saved: with 40 saved
                        // and 3 left, these get 41, 42 and 43.
                        int seq = notePrintPageCount + i + 1;
                        var serializerInfo = new Tuple<int, string>(seq, this.NotePageSerializerDelegate(resultPages[i]));
                        printDetails.Add(new PrintDetail
                        {
                            Seq = seq,
                            PageData = serializerInfo.Item2,
                            XamlData = xamlStr,
                        });
                    }

                    NotePagePersistentInfo pagePersistentInfo = new NotePagePersistentInfo(printJobId, PagePersistentType.RemoteFile);
                    pagePersistentInfo.PrintDetails = printDetails;
                    // All remaining pages go in one save call, stored as a remote file under the
                    // job id.
                    var resInfo = PrintServiceHelper.SavePageData(this.Context, pagePersistentInfo);
                    // Clearing the list and the detail references lets the serialized data go once
                    // it has been saved.
                    resultPages.Clear();
                    pagePersistentInfo.PrintData = null;
                    pagePersistentInfo.PrintDetails = null;
                    pagePersistentInfo = null;
                }

                // True with no pages tells the caller to read pages from storage; this is also
                // returned when nothing was left to save.
                return new Tuple<List<NotePage>, bool>(null, true);
            }
            else
            {
                return new Tuple<List<NotePage>, bool>(resultPages, false);
            }
        }

        /// <summary>
        /// 生成bosMave的打印页
        /// </summary>
        /// <param name="printJobId">当前打印任务ID</param>
        /// <returns>打印页，可能为null或空集，item2表示是否持久化保存过</returns>
        private Tuple<List<NotePage>, bool> GenerateMoveReportPage(string printJobId)
        {
            PrintJob firstPrintJob = this.PrintJobs.FirstOrDefault();
            //是否启用持久化
            bool enablePersistent = !ObjectUtils.IsNullOrEmptyOrWhiteSpace(printJobId)
               && this.NotePageSerializerDelegate != null && firstPrintJob != null && firstPrintJob.EnablePersistent;
            int notePrintPageCount = 0;
            List<NotePage> resultPages = new List<NotePage>();
            bool isPersistentSave = false;
            // Unlike the bill path, this loop has no desktop page cap and no cross printing; every
            // job with an implementation runs.
            foreach (PrintJob printJob in this.PrintJobs)
            {
                // 先记录 MoveReportView 的模型层页码，防止 BosMove 打印流程完成时，
                // 模型层当前的页码没有记录下来，当前模型层位置是处于 Last 的状态。
                var modelCurrentPosition = (PrintView as Kingdee.BOS.Core.Report.IMoveReportView).Model.CurrentPosition;
                AbstractPrintImpl printImpl = PrintImplFactory.GetPrintImplObj(this, printJob);
                if (printImpl == null) continue;

                // Set for every move report job before GetPages, together with the same counters
                // and delegates the bill path passes.
                printImpl.IsInvokeFromPersistent = true;
                printImpl.NotePrintPageCount = notePrintPageCount;
                printImpl.NeedPersistent = enablePersistent;
                printImpl.NotePageSerializerDelegate = NotePageSerializerDelegate;
                printImpl.BatchNotePageSerializerDelegate = BatchNotePageSerializerDelegate;
                printImpl.PrintJobId = printJobId;
                printImpl.IsPersistentSave = isPersistentSave;
                printImpl.AllGuides = resultPages;
                printImpl.GetPages();
                // 执行完毕之后，把位置记录恢复。
                (PrintView as Kingdee.BOS.Core.Report.IMoveReportView).Model.CurrentPosition = modelCurrentPosition;
                isPersistentSave = printImpl.IsPersistentSave;
                notePrintPageCount = printImpl.NotePrintPageCount;
            }

            //保存剩余的页码数据
            if (isPersistentSave)
            {
                // No save happens in this loop itself, so isPersistentSave can only have been set
                // by an implementation.
                if (!ListUtils.IsEmpty(resultPages))
                {
                    List<PrintDetail> printDetails = new List<PrintDetail>(resultPages.Count);
                    for (var i = 0; i < resultPages.Count; i++)
                    {
                        var notePage = resultPages[i];
                        var xamlStr = notePage.Xaml;
                        notePage.Xaml = string.Empty;
                        // Numbering continues from the count the last implementation reported.
                        int seq = notePrintPageCount + i + 1;
                        var serializerInfo = new Tuple<int, string>(seq, this.NotePageSerializerDelegate(resultPages[i]));
                        printDetails.Add(new PrintDetail
                        {
                            Seq = seq,
                            PageData = serializerInfo.Item2,
                            XamlData = xamlStr,
                        });
                    }

                    NotePagePersistentInfo pagePersistentInfo = new NotePagePersistentInfo(printJobId, PagePersistentType.RemoteFile);
                    pagePersistentInfo.PrintDetails = printDetails;
                    var resInfo = PrintServiceHelper.SavePageData(this.Context, pagePersistentInfo);
                    resultPages.Clear();
                    pagePersistentInfo.PrintData = null;
                    pagePersistentInfo.PrintDetails = null;
                    pagePersistentInfo = null;
                }

                return new Tuple<List<NotePage>, bool>(null, true);
            }
            else
            {
                return new Tuple<List<NotePage>, bool>(resultPages, false);
            }
        }
        /// <summary>
        /// 生成Page，新版，带页码持久化开关
        /// </summary>
        /// <param name="printJobId">当前打印任务ID</param>
        /// <returns>生成的page列表，tuple.item2表示是否进行了持久化操作</returns>
        public Tuple<List<NotePage>, bool> GeneratePageCore(string printJobId)
        {
            #region 获取Pages
            if (PrintView == null) return null;

            // Batch threshold: once the in-memory pages exceed it after a job, they are saved and
            // the list is emptied.
            int permisstentSize = KDConfiguration.Current.NotePrintPermisstentSize;

            var firstPrintJob = this.PrintJobs.FirstOrDefault();

            //是否启用持久化
            bool enablePersistent = !ObjectUtils.IsNullOrEmptyOrWhiteSpace(printJobId)
                && this.NotePageSerializerDelegate != null && firstPrintJob != null && firstPrintJob.EnablePersistent;
            int notePrintPageCount = 0;
            var resultPages = new List<NotePage>();
            int maxNotePrintPage = KDConfiguration.Current.MaxNotePrintPage;
            foreach (PrintJob printJob in this.PrintJobs)
            {
                AbstractPrintImpl printImpl = PrintImplFactory.GetPrintImplObj(this, printJob);
                if (printImpl == null) continue;
                // 如果当前打印任务不是后台打印任务，并且是桌面客户端，超过最大打印张数就退出打印预处理
                var currentPrintJobItem = printJob.PrintJobItems.FirstOrDefault();
                // Same cap as in GeneratePage, but measured only on pages not yet saved, since
                // every batch save empties the list.
                if ((currentPrintJobItem == null || !currentPrintJobItem.IsBackgroundPrintTask) && this.Context.ClientInfo != null
                    && this.Context.ClientInfo.ClientType == ClientType.Desktop && resultPages.Count >= maxNotePrintPage)
                {
                    break;
                }
                var pages = printImpl.GetPages();
                if (pages == null) continue;
                resultPages.AddRange(pages);

                // With a threshold of 50, a job that brings the list to 60 saves pages 1 to 60 and
                // raises the count to 60. A later job adding 10 stays below the threshold, and
                // those 10 are saved at the end as 61 to 70.
                if (enablePersistent && resultPages.Count > permisstentSize)
                {
                    List<PrintDetail> printDetails = new List<PrintDetail>(resultPages.Count);
                    for (var i = 0; i < resultPages.Count; i++)
                    {
                        var notePage = resultPages[i];
                        var xamlStr = notePage.Xaml;
                        notePage.Xaml = string.Empty;
                        int seq = notePrintPageCount + i + 1;
                        var serializerInfo = new Tuple<int, string>(seq, this.NotePageSerializerDelegate(resultPages[i]));
                        printDetails.Add(new PrintDetail
                        {
                            Seq = seq,
                            PageData = serializerInfo.Item2,
                            XamlData = xamlStr,
                        });
                    }

                    NotePagePersistentInfo pagePersistentInfo = new NotePagePersistentInfo(printJobId, PagePersistentType.RemoteFile);
                    pagePersistentInfo.PrintDetails = printDetails;
                    var resInfo = PrintServiceHelper.SavePageData(this.Context, pagePersistentInfo);
                    // Adding the batch size after the save keeps sequence numbers continuous
                    // across batches.
                    notePrintPageCount += printDetails.Count;
                    resultPages.Clear();
                    pagePersistentInfo.PrintData = null;
                    pagePersistentInfo.PrintDetails = null;
                    pagePersistentInfo = null;
                }
            }

            //保存剩余的页码数据
            if (notePrintPageCount > 0)
            {
                // A positive count means at least one batch was saved, so the leftovers are saved
                // too and the caller gets null with true. If no batch was ever saved, pages stay
                // in memory even with persistence on.
                if (!ListUtils.IsEmpty(resultPages))
                {
                    List<PrintDetail> printDetails = new List<PrintDetail>(resultPages.Count);
                    for (var i = 0; i < resultPages.Count; i++)
                    {
                        var notePage = resultPages[i];
                        var xamlStr = notePage.Xaml;
                        notePage.Xaml = string.Empty;
                        int seq = notePrintPageCount + i + 1;
                        var serializerInfo = new Tuple<int, string>(seq, this.NotePageSerializerDelegate(resultPages[i]));
                        printDetails.Add(new PrintDetail
                        {
                            Seq = seq,
                            PageData = serializerInfo.Item2,
                            XamlData = xamlStr,
                        });
                    }

                    NotePagePersistentInfo pagePersistentInfo = new NotePagePersistentInfo(printJobId, PagePersistentType.RemoteFile);
                    pagePersistentInfo.PrintDetails = printDetails;
                    var resInfo = PrintServiceHelper.SavePageData(this.Context, pagePersistentInfo);
                    resultPages.Clear();

                    pagePersistentInfo.PrintData = null;
                    pagePersistentInfo.PrintDetails = null;
                    pagePersistentInfo = null;
                }

                return new Tuple<List<NotePage>, bool>(null, true);
            }
            else
            {
                return new Tuple<List<NotePage>, bool>(resultPages, false);
            }


            #endregion
        }

        /// <summary>
        /// 合并option中的选项，以代码提供的为准
        /// </summary>
        /// <param name="mergeOption"></param>
        public void FillOption(ConcurrentDictionary<string, object> mergeOption)
        {
            // A null argument leaves Option untouched.
            if (mergeOption == null) return;
            foreach (var item in mergeOption)
            {
                // Existing keys are overwritten: Option {A:1} merged with {A:2, B:3} becomes {A:2,
                // B:3}.
                this.Option[item.Key] = item.Value;
            }
        }
        #endregion

        /// <summary>
        /// 是否支持交叉打印
        /// 此方法需要满足以下情况  
        /// 1 每条打印任务上指定的是开启省纸打印 ； IsEconomizePaper = true;
        /// 2 单据上设置每页一张，单据全部启用省纸交叉打印, UsePaperInfo = true;
        /// 3 需要比较设置的纸张尺寸和打印模板尺寸是否一致；
        /// </summary>
        /// <returns></returns>
        private bool CheckCrossTemplateEconomize()
        {
            // The system parameter is checked first; when it is off, no job data is read.
            bool systemParameterOpenEconomize = PrintParameterUtil.IsCrossEconomizePaper(this.Context);
            if (systemParameterOpenEconomize == false)
            {
                return false;
            }
            //单据打印任务数
            int billJobCount = this.PrintJobs.Count;
            //如果打印任务数小于2，表示当前只有1条任务，仅单据一页一张，没有交叉的必要
            if (billJobCount < 2) return false;

            // Each set collects the distinct values found across jobs; cross printing requires
            // every set to end with exactly one value.
            HashSet<bool> economizePaper = new HashSet<bool>();
            HashSet<int> paperWidth = new HashSet<int>();
            HashSet<int> paperHeight = new HashSet<int>();
            // Orientation is compared ignoring case, so Portrait and portrait count as the same
            // value.
            HashSet<string> paperOrientation = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < billJobCount; i++)
            {
                var currJob = this.PrintJobs[i];
                // A single job without economize paper rules out cross printing for all jobs.
                if (!currJob.IsEconomizePaper)
                {
                    return false;
                }
                economizePaper.Add(currJob.IsEconomizePaper);
                var printItem = currJob.PrintJobItems.FirstOrDefault();
                // A job with no items adds no paper size and does not block the check.
                if (printItem == null) continue;
                // The item's own paper size is used when it says so; otherwise the size is read
                // from the print info of the template's report model.
                if (printItem.UsePaperInfo)
                {
                    paperWidth.Add(printItem.PaperWidth);
                    paperHeight.Add(printItem.PaperHeight);
                    paperOrientation.Add(printItem.PaperOrientation);
                }
                else
                {
                    // These defaults remain when the template, its model or its print info is
                    // missing. They are compared like any other size, so such a job matches only
                    // jobs that also fell back.
                    int width = -1;
                    int height = -1;
                    string orientation = string.Empty;
                    //未勾选单据设置中设置纸张尺寸
                    var currTemplateMetadata = this.PrintCacheManager.GetMetadataByTemplateId(printItem.TemplateId);
                    if (currTemplateMetadata != null)
                    {
                        var currTemplateModel = KDNoteHelper.BuildReportModel(currTemplateMetadata.Xml);
                        if (currTemplateModel != null)
                        {
                            var printInfo = R1PrintModelHelper.GetPrintInfo(currTemplateModel);
                            if (printInfo != null)
                            {
                                width = printInfo.PaperWidth;
                                height = printInfo.PaperHeight;
                                orientation = printInfo.Orientation;
                            }
                        }
                    }
                    paperWidth.Add(width);
                    paperHeight.Add(height);
                    paperOrientation.Add(orientation);
                }
            }
            if (economizePaper.Count == 0 || economizePaper.Count > 1) return false;
            // If no job had items, the sets are empty and the check fails. Jobs whose widths,
            // heights and orientations agree pass, whichever source each job used.
            if (paperWidth.Count == 0 || paperWidth.Count > 1) return false;
            if (paperHeight.Count == 0 || paperHeight.Count > 1) return false;
            if (paperOrientation.Count == 0 || paperOrientation.Count > 1) return false;
            return true;
        }

        /// <summary>
        /// Persistence requires this; the enable checks test it for null. It turns one page into
        /// the string stored as PageData.
        /// </summary>
        public Func<NotePage, string> NotePageSerializerDelegate { get; set; }
        /// <summary>
        /// Passed on to every implementation without a null check here.
        /// </summary>
        public Func<List<NotePage>, string, string> BatchNotePageSerializerDelegate { get; set; }

        /// <summary>
        /// Set by GeneratePageBySinglePrintJob from the implementation that built the pages.
        /// </summary>
        public RuntimeModel RuntimeModel { get; set; }

        public List<NotePage> GeneratePageBySinglePrintJob()
        {
            // Only the first job is printed; the result is null when there are no jobs or no
            // implementation matches the view.
            if (ListUtils.IsEmpty(PrintJobs)) return null;
            var impl = PrintImplFactory.GetPrintImplObj(this, PrintJobs[0]);
            if (impl == null) return null;
            var pages = impl.GetPages();
            this.RuntimeModel = impl.RuntimeModel;
            return pages;
        }
    }
}
