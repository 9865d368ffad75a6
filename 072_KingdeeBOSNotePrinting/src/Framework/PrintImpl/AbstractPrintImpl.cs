/*
 * Turns print jobs into lists of NotePage objects, each holding one XAML page from the report
 * engine. The abstract base reads the view, metadata, jobs, event proxy and cache manager from the
 * shared NotePrintImplement, and subclasses supply the data provider and the runtime model.
 * Single-bill printing goes through GeneratePagesByPrintJobItem. Economize-paper printing flattens
 * and sorts job items in GetCrossTemplateEconomize, then pulls runtime arguments from an
 * overridable iterator into GeneratePageEconomize. Page-number settings are shared across those
 * calls through PageNumParamDic. PrintImplUtils collapses per-bill job items into merged items
 * whose BillId is a comma-separated id list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using BarcodeLib;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.NotePrinting.DataProvider;
using Kingdee.BOS.NotePrinting.KDNote;
using Kingdee.BOS.NotePrinting.Model;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Browser;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using Kingdee.BOS.NotePrinting.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.NotePrinting.Framework.PrintImpl
{
    /// <summary>
    /// 打印实现的协作基类
    /// [外部请勿使用]
    /// </summary>
    internal abstract class AbstractPrintImpl
    {
        /// <summary>
        /// Owner of the print session; every forwarding property below reads from it.
        /// </summary>
        protected readonly NotePrintImplement PrintImpl;

        public int NotePrintPageCount;

        public bool IsInvokeFromPersistent = false;

        public bool IsToBPSite = false;

        /// <summary>
        /// 将页面对象转换为可序列化字符串的方法
        /// </summary>
        public System.Func<NotePage, string> NotePageSerializerDelegate { get; set; }

        /// <summary>
        /// 将一批页面对象转换为可序列化字符串的方法
        /// </summary>
        public System.Func<List<NotePage>, string, string> BatchNotePageSerializerDelegate { get; set; }

        /// <summary>
        /// 是否需要持久化
        /// </summary>
        public bool NeedPersistent;

        public bool IsPersistentSave = false;

        /// <summary>
        /// 生成好的全量的单据数据集合
        /// </summary>
        public List<NotePage> AllGuides = null;

        /// <summary>
        /// 生成好的同个打印任务的单据数据集合
        /// 只在相同套打的同一个打印任务中，经济打印专用
        /// </summary>
        protected List<PrintJobItem> PrintJobItems;

        /// <summary>
        /// Number of flattened job items, set by GetCrossTemplateEconomize before page generation
        /// starts.
        /// </summary>
        protected int RptTotal = 0;

        /// <summary>
        /// Position in PrintJobItems, reset to 0 by GetCrossTemplateEconomize; the first item is
        /// taken from this index.
        /// </summary>
        protected int RptIdx = 0;

        /// <summary>
        /// Page-number parameters keyed case-insensitively, created on demand by GetPageNumParam;
        /// all values are handed to GenerateAllXaml when economize pages are rendered.
        /// </summary>
        protected volatile Dictionary<string, CustomPageNumParam> PageNumParamDic = new Dictionary<string, CustomPageNumParam>(StringComparer.OrdinalIgnoreCase);

        public string PrintJobId;

        public string PrintCrossId;

        public string PrintCrossEntryId;

        private KDNote.ImageServiceHelper _imageServiceHelper;

        // ReSharper disable SuspiciousTypeConversion.Global

        protected internal IDynamicFormView PrintView => PrintImpl.PrintView;

        protected PrintActionType PrintActionType => PrintImpl.PrintActionType;
        
        protected internal FormMetadata BillMetadata => PrintImpl.BillMetadata;
        
        protected internal List<PrintJob> PrintJobs => PrintImpl.PrintJobs;

        protected internal DynamicFormViewPlugInProxy EventProxy => PrintImpl.EventProxy;
        
        /// <summary>
        /// Null when there is no print view, so callers of Context must tolerate null.
        /// </summary>
        protected internal Kingdee.BOS.Context Context => PrintView?.Context;

        protected PrintCacheManager PrintCacheManager => PrintImpl.PrintCacheManager;


        public RuntimeModel RuntimeModel { get; set; }

        /// <summary>
        /// 整批打印是否需要经济纸打印
        /// </summary>
        public bool IsCrossEconomizePaper { get; set; } = false;

        /// <summary>
        /// 通知名称套打化后，页面有模板交叉使用，需要按照套打的数据查询顺序排序
        /// </summary>
        internal List<string> PKValueList { get; set; } = null;

        /// <summary>
        /// Keeps the shared implementation object; the forwarding properties read it on each
        /// access, so it must be set before any of them is used.
        /// </summary>
        public AbstractPrintImpl(NotePrintImplement printImpl)
        {
            PrintImpl = printImpl;
            _imageServiceHelper = new KDNote.ImageServiceHelper();
        }

        /// <summary>
        /// Supplied by subclasses; GeneratePagesByPrintJobItem calls it both to initialize a
        /// provider and to fill the model creation arguments.
        /// </summary>
        internal abstract Kingdee.BOS.NotePrinting.DataProvider.BaseDataProvider GetDataProvider();
        
        internal abstract List<NotePage> GetPages();

        /// <summary>
        /// 创建运行时模型的参数
        /// </summary>
        internal class RuntimeModelCreateArgs
        {
            /// <summary>
            /// Provider that feeds bill data into the report model being built.
            /// </summary>
            public AbstractPrintDataProvider DataProvider;
            
            public string TemplateId;
            
            public bool BackgroundPrintTask;
            
            public RuntimeTrackInfo TrackInfo;
        }

        /// <summary>
        /// Subclass hook used by GeneratePagesByPrintJobItem; CreateDefautlRuntimeModel is the
        /// stock implementation a subclass can call.
        /// </summary>
        protected abstract RuntimeModel CreateRuntimeModel(RuntimeModelCreateArgs modelCreateArgs);

        /// <summary>
        /// 根据套打定义元数据生成报表引擎运行时的报表模型
        /// </summary>
        /// <param name="modelCreateArgs">创建报表模型需要的参数</param>
        /// <returns></returns>
        protected RuntimeModel CreateDefautlRuntimeModel(RuntimeModelCreateArgs modelCreateArgs)
        {
            // Template XML and static resources both come from the cache manager by template id,
            // so the template must be resolvable there.
            var noteData = PrintCacheManager.GetMetadataByTemplateId(modelCreateArgs.TemplateId);
            var printOption = new Framework.Object.NotePrintOption()
            {
                PrintCacheManager = PrintCacheManager,
                StaticResource = PrintCacheManager.GetResourceByTemplateId(modelCreateArgs.TemplateId),
                TrackInfo = modelCreateArgs.TrackInfo
            };
            var runtimeModel = KDNoteHelper.LoadR1ModelWithOption(noteData.Xml, modelCreateArgs.DataProvider, printOption);
            // The event proxy, background flag and cache manager are attached after loading, so
            // the engine model can raise plug-in events and reach cached resources.
            runtimeModel.EventProxy = EventProxy;
            runtimeModel.IsBackgroundPrintTask = modelCreateArgs.BackgroundPrintTask;
            runtimeModel.PrintCacheManager = this.PrintCacheManager;
            return runtimeModel;
        }

        /// <summary>
        /// 根据指定的打印任务信息生成报表页面
        /// </summary>
        /// <param name="jobItem">单据对应的打印任务</param>
        /// <returns></returns>
        protected List<NotePage> GeneratePagesByPrintJobItem(PrintJobItem jobItem)
        {
            var pages = new List<NotePage>();
            var provider = GetDataProvider();
            // Loads the bill's data for this template, with the entry sort SQL applied.
            provider.InitializeProvider(jobItem.BillId, jobItem.TemplateId, jobItem.EtySortSql);
            var createArgs = new RuntimeModelCreateArgs()
            {
                DataProvider = GetDataProvider(),
                TemplateId = jobItem.TemplateId,
                BackgroundPrintTask = jobItem.IsBackgroundPrintTask,
                TrackInfo = jobItem.TrackInfo
            };  
            var runtimeModel = CreateRuntimeModel(createArgs);
            // Paper settings are applied before export, so the exported pages use the job's paper
            // rather than the template's default.
            SetPrintPaperInfo(runtimeModel, jobItem);
            // 调用引擎导出每一张套打页并添加到页面列表中
            using (var printControl = new R1PrintCtrl(runtimeModel))
            {
                printControl.StaticResource = PrintCacheManager.GetResourceByTemplateId(jobItem.TemplateId);
                var printVariantListener = new VariantListener(Context);
                printControl.VariantListener = printVariantListener;
                // The engine returns one XAML string per page; the list position becomes
                // NotePage.Index, starting at 0.
                var xamls = printControl.ExportAllXamlPage();
                for (var i = 0; i < xamls.Count; i++)
                {
                    // Every page of one bill shares the same runtime model instance and carries
                    // the bill, template and job item ids for later merging.
                    var page = new NotePage
                    {
                        Xaml = xamls[i],
                        RuntimeModel = runtimeModel,
                        Index = i,
                        BillId = jobItem.BillId,
                        TemplateId = jobItem.TemplateId,
                        PrintJobItemId = jobItem.PrintJobItemId
                    };
                    pages.Add(page);
                }
            }
            return pages;
        }

        protected List<NotePage> GetCrossTemplateEconomize()
        {
            List<NotePage> result;
            // No jobs yields an empty list, not null.
            if (PrintJobs == null || PrintJobs.Count == 0)
                return new List<NotePage>();

            //给PrintJobItems排序
            var currIdx = 1;
            PrintJobItems = new List<PrintJobItem>(64);
            foreach (var job in PrintJobs)
            {
                foreach (var item in job.PrintJobItems)
                {
                    item.PrintJobId = job.Id;
                    if (PKValueList != null && PKValueList.Count > 0)
                    {
                        // PrintJobSort is the bill's position in PKValueList, matched
                        // case-insensitively, or -1 if absent; without PKValueList items keep
                        // their existing PrintJobSort.
                        var idx = PKValueList.FindIndex(x => StringUtils.EqualsIgnoreCase(x, item.BillId));
                        item.PrintJobSort = idx;
                    }

                    // TemplateSort is the 1-based position of the owning job, so items of the same
                    // bill are ordered by job.
                    item.TemplateSort = currIdx;
                    PrintJobItems.Add(item);
                }
                currIdx++;
            }

            // Example: job 1 holds bills B and A, job 2 holds bill A, and PKValueList is [A, B].
            // The keys are (1,1), (0,1) and (0,2), giving the order A/job1, A/job2, B/job1.
            // OrderBy is stable, so equal keys keep their input order.
            PrintJobItems = PrintJobItems.OrderBy(x => x.PrintJobSort)
                                         .ThenBy(x => x.TemplateSort)
                                         .ToList();

            RptTotal = PrintJobItems.Count;
            RptIdx = 0;
            var jobItem = PrintJobItems[RptIdx];
            // The base iterator reports no more items straight away, so nothing is executed unless
            // a subclass overrides CrossTemplateEconomizeIterator.
            return result = GeneratePageEconomize(jobItem, CrossTemplateEconomizeIterator);
        }

        /// <summary>
        /// 跨模板经济纸打印时逐个提供待生成的报表运行参数
        /// </summary>
        protected virtual Tuple<bool, RuntimeArgs> CrossTemplateEconomizeIterator()
        {
            // Item1 false signals the end of input; Item2 carries the next report's runtime
            // arguments.
            return new Tuple<bool, RuntimeArgs>(false, null);
        }

        /// <summary>
        /// 根据指定的打印任务信息生成经济纸张的报表页面
        /// </summary>
        /// <param name="firstJobItem">第一张单据对应的打印任务</param>
        /// <param name="generateFunc">逐个提供报表运行参数的方法</param>
        protected virtual List<NotePage> GeneratePageEconomize(PrintJobItem firstJobItem, Func<Tuple<bool, RuntimeArgs>> generateFunc)
        {
            var pages = new List<NotePage>();
            
            R1PrintInfo noteEmpPrintInfo;
            List<string> xamls;
            using (var econReportGenerator = new KDNote.EconomizeGenerator())
            {
                // The loop is capped at one million iterations; normally it ends when the iterator
                // returns false or a page fills.
                for (var i = 0; i < 1000000; i++)
                {
                    var t = generateFunc();
                    if (t.Item1 == false)
                    {
                        break;
                    }
                    econReportGenerator.ExecutePage(t.Item2);
                    // 经济纸情况下页数不需要循环
                    if (econReportGenerator.IsPageFull)
                    {
                        // Once the economize page is full, no further reports are pulled in this
                        // call.
                        break;
                    }
                    // For catalogue generation, each report's titles and current position are
                    // recorded on its page model, but only when the provider is a
                    // SysReportNoteDataProvider.
                    if (t.Item2 != null && t.Item2.PageModel != null && t.Item2.PageModel.IsGenerateCatalogue)
                    {
                        if (t.Item2.PageModel.PrintedInfoLsit == null)
                            t.Item2.PageModel.PrintedInfoLsit = new List<PrintedInfo>();
                        if (t.Item2.PageModel.DataProvider is SysReportNoteDataProvider dataProvider)
                        {
                            t.Item2.PageModel.PrintedInfoLsit.Add(new PrintedInfo
                            {
                                HeadObject = dataProvider.ReportTitles,
                                CurrentPosition = t.Item2.CurrentPosition
                            });
                        }
                    }
                }
                noteEmpPrintInfo = econReportGenerator.PrintInfo;
                // Rendering happens inside the using block, so XAML is produced before the
                // generator is disposed; the shared page-number parameters control numbering.
                xamls = econReportGenerator.GenerateAllXaml(this.PageNumParamDic.Values.ToList());
            }

            if (xamls != null)
            {
                // With sorted job items present, every page gets all their bill ids joined, e.g.
                // "1001,1002,1001". Otherwise it uses the first item's BillId.
                var firstBillId = ListUtils.IsEmpty(PrintJobItems) ? firstJobItem.BillId : string.Join(",", PrintJobItems.Select(x => x.BillId));
                // Pages are tagged with the first sorted item's id, or firstJobItem's when no
                // items were collected.
                var firstPrintJobItemId = ListUtils.IsEmpty(PrintJobItems) ? firstJobItem.PrintJobItemId
                    : PrintJobItems.Select(x => x.PrintJobItemId).FirstOrDefault();

                // 导出页面的时候
                for (var i = 0; i < xamls.Count; i++)
                {
                    var page = new NotePage
                    {
                        Xaml = xamls[i],                  // 保存XAML段落
                        R1PrintInfo = noteEmpPrintInfo,        // 保存套打引擎内部使用的报表模型
                        Index = i,                        // 保存页面的顺序
                        BillId = firstBillId,                  // 保存单据的唯一标识
                        TemplateId = firstJobItem.TemplateId,    // 保存使用了哪个模板
                        PrintJobItemId = firstPrintJobItemId            // 保存当前页使用的打印任务的明细编号，后面合并打印任务的时候还有用处
                    };
                    pages.Add(page);
                }
            }

            // Returns null, not an empty list, when the generator produced no XAML, so callers
            // must check for null.
            return xamls == null ? null : pages;
        }

        /// <summary>
        /// 根据纸张信息设置活动报表模型的打印纸张
        /// </summary>
        /// <param name="runtimeModel">要设置纸张的报表模型</param>
        /// <param name="jItem">打印任务中保存的纸张信息</param>
        protected void SetPrintPaperInfo(RuntimeModel runtimeModel, PrintJobItem jItem)
        {
            // When the job item does not carry paper info, the template's own paper settings stay
            // untouched.
            if (jItem.UsePaperInfo)
            {
                var info = R1PrintModelHelper.GetPrintInfo(runtimeModel.ReportModel);
                info.PaperName = jItem.PaperName;
                if (string.IsNullOrWhiteSpace(info.PaperName))
                {
                    // A blank paper name stops printing with a business exception asking the user
                    // to choose paper in the print settings.
                    throw new KDBusinessException("??????", ResManager.LoadKDString("请在套打设置中选择打印纸张后再打印。", "002130000005200", SubSystemType.BOS));
                }
                info.Orientation = jItem.PaperOrientation;
                // "CUSTOM" is matched case-insensitively; only then are the job's width and height
                // applied.
                if (info.PaperName.ToUpperInvariant() == "CUSTOM")
                {
                    info.SetCustomPaper(jItem.PaperWidth, jItem.PaperHeight);
                }
                info.MarginTop = jItem.MarginTop;
                info.MarginBottom = jItem.MarginBottom;
                info.MarginLeft = jItem.MarginLeft;
                info.MarginRight = jItem.MarginRight;
            }
        }

        /// <summary>
        /// Get-or-create: the first request for a key creates and stores a parameter, and later
        /// requests, in any letter case, return that same object.
        /// </summary>
        protected CustomPageNumParam GetPageNumParam(string key)
        {
            CustomPageNumParam param = null;
            if(PageNumParamDic.ContainsKey(key))
            {
                param = PageNumParamDic[key];
            }
            else
            {
                param = new CustomPageNumParam(key);
                // New parameters take the cross-page real-number setting from the current
                // context's print parameters.
                param.SetIsCrossPageUsedRealNum(PrintParameterUtil.IsCrossPageUsedRealNum(this.Context));
                PageNumParamDic[key] = param;
            }
            return param;
        }
    }

    /// <summary>
    /// Both helpers build fresh PrintJobItem objects, so the input items are left unchanged.
    /// </summary>
    internal static class PrintImplUtils
    {
        /// <summary>
        /// 将打印任务明细按照相同的套打编码进行分组，并转化为打印任务对象集合
        /// 由于套打的打印任务默认情况下是经济纸张打印，因此需要进行分组
        /// </summary>
        /// <param name="printJobItems">打印任务中包含的所有单据的打印任务集合</param>
        /// <returns></returns>
        public static List<PrintJobItem> MergePrintJobItem2PrintJobItem(List<PrintJobItem> printJobItems)
        {
            var result = new List<PrintJobItem>();
            // 为减少后面复杂的判断场景，直接将套打编码和传入单据编号集进行去重后传回调用方
            var idList = printJobItems.Select(p => p.BillId).ToArray();
            // An empty input returns an empty list before idList[0] is read.
            if (idList.Length < 1)
                return result;
            var billIds = string.Join(",", idList.Distinct());
            var printJobItemGroupByTemplate = printJobItems.Where(p => p.BillId == idList[0]).ToArray();
            foreach (var printJobItem in printJobItemGroupByTemplate)
            {
                var newJobItem = new PrintJobItem(billIds, printJobItem.TemplateId, printJobItem.BillTypeId);
                newJobItem.UsePaperInfo = printJobItem.UsePaperInfo;
                newJobItem.TrackInfo = printJobItem.TrackInfo;
                // Paper name, orientation, size and margins are copied only when paper info is in
                // use, matching how SetPrintPaperInfo reads them.
                if (printJobItem.UsePaperInfo)
                {
                    newJobItem.PaperName = printJobItem.PaperName;
                    newJobItem.PaperOrientation = printJobItem.PaperOrientation;
                    newJobItem.PaperWidth = printJobItem.PaperWidth;
                    newJobItem.PaperHeight = printJobItem.PaperHeight;
                    newJobItem.MarginTop = printJobItem.MarginTop;
                    newJobItem.MarginBottom = printJobItem.MarginBottom;
                    newJobItem.MarginLeft = printJobItem.MarginLeft;
                    newJobItem.MarginRight = printJobItem.MarginRight;
                }
                newJobItem.IsBackgroundPrintTask = printJobItem.IsBackgroundPrintTask;
                newJobItem.SortString = printJobItem.SortString;
                newJobItem.EtySortSql = printJobItem.EtySortSql;
                result.Add(newJobItem);
            }
            return result;
        }

        /// <summary>
        /// Collapses all items into one item built from the first item's template, form, sorting,
        /// selection and paper settings.
        /// </summary>
        public static List<PrintJobItem> EconomizePrintJotItem2PrintJobItem(List<PrintJobItem> printJobItems)
        {
            var result = new List<PrintJobItem>();
            var printJobItem = printJobItems.FirstOrDefault();
            // An empty input yields an empty list.
            if (printJobItem == null)
                return result;

            var idArray = printJobItems.Select(p => p.BillId);
            // 为减少后面复杂的判断场景，直接将套打编码和传入单据编号集进行去重后传回调用方
            var billIds = string.Join(",", idArray.ToArray());
            var newJobItem = new PrintJobItem
            {
                BillId = null,
                BillTypeId = printJobItem.BillTypeId,
                EtySortSql = printJobItem.EtySortSql,
                FormId = printJobItem.FormId,
                SelectedEtyIds = printJobItem.SelectedEtyIds,
                SelectRowIDs = printJobItem.SelectRowIDs,
                SortString = printJobItem.SortString,
                TemplateId = printJobItem.TemplateId,
                TrackInfo = printJobItem.TrackInfo
            };
            newJobItem.BillId = billIds;
            newJobItem.UsePaperInfo = printJobItem.UsePaperInfo;
            newJobItem.IsBackgroundPrintTask = printJobItem.IsBackgroundPrintTask;
            // As in the merge helper, paper fields are copied only when UsePaperInfo is set.
            if (printJobItem.UsePaperInfo)
            {
                newJobItem.PaperName = printJobItem.PaperName;
                newJobItem.PaperOrientation = printJobItem.PaperOrientation;
                newJobItem.PaperWidth = printJobItem.PaperWidth;
                newJobItem.PaperHeight = printJobItem.PaperHeight;
                newJobItem.MarginTop = printJobItem.MarginTop;
                newJobItem.MarginBottom = printJobItem.MarginBottom;
                newJobItem.MarginLeft = printJobItem.MarginLeft;
                newJobItem.MarginRight = printJobItem.MarginRight;
            }
            result.Add(newJobItem);
            return result;
        }
    }
}
