/*
 * Chooses and implements the print strategy for system reports. GetSysPrintImpl looks at the first
 * job item and the view. Any view that is not a movable report view, or any other bill id, gets a
 * current-page printer. A movable report view whose bill id is "allMoveReportData" gets one of
 * five movable-report printers, chosen by three things: whether a whole-book export succeeds,
 * whether book-print options are present, and whether paper-economize mode is on. Each nested
 * printer extends AbstractSysRptPrintImpl, exposes its data provider through GetDataProvider, and
 * builds NotePage lists in GetPages, either with one generation run per report position or, in
 * economize mode, with one run fed by a callback that yields the next position's runtime
 * arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Log;
using Kingdee.BOS.NotePrinting.DataProvider;
using Kingdee.BOS.NotePrinting.Framework.Calculate;
using Kingdee.BOS.NotePrinting.Framework.Calculate.ExpressionContext;
using Kingdee.BOS.NotePrinting.KDNote;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper.Report;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.NotePrinting.Framework.PrintImpl
{
    /// <summary>
    /// 系统报表打印工厂类
    /// </summary>
    internal static class SysRptPrintFactory
    {
        /// <summary>
        /// 获取系统报表打印实现
        /// </summary>
        /// <param name="printImpl"></param>
        /// <param name="printJob"></param>
        /// <returns></returns>
        public static AbstractPrintImpl GetSysPrintImpl(NotePrintImplement printImpl, PrintJob printJob)
        {
            // A null job or a null item list returns null instead of throwing; an empty list does
            // the same just below.
            if (printJob == null || printJob.PrintJobItems == null)
            {
                return null;
            }
            // Only the first job item drives the choice and the printer; any further items in the
            // job are not read by this factory.
            PrintJobItem printJobItem = printJob.PrintJobItems.FirstOrDefault();
            if (printJobItem == null)
            {
                return null;
            }

            // The movable-report path needs both conditions: the view implements IMoveReportView
            // and the bill id equals "allMoveReportData", ignoring case. In every other case
            // control skips to the SysRptPrintCurPage at the end.
            var moveReportView = printImpl.PrintView as IMoveReportView;
            if (moveReportView != null
                && StringUtils.EqualsIgnoreCase(printJobItem.BillId, "allMoveReportData"))
            {
                // Inside the movable-report path, a blank template id or a view without a model
                // returns null rather than falling back to the current-page printer.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(printJobItem.TemplateId))
                {
                    return null;
                }

                if (printImpl.PrintView.Model == null)
                {
                    return null;
                }

                MoveRptAllPage moveRptAllPage = null;
                // An exception during export is logged and swallowed, which leaves moveRptAllPage
                // null, so the whole-book branch is skipped and one of the per-page printers below
                // is returned.
                try
                {
                    if (moveReportView.Model.RptParams != null && moveReportView.Model.RptParams.CustomParams != null)
                    {
                        // 采用AllPage导出System Report时，需要把FormOperation设为MoveRptExportOperation AllPage
                        moveReportView.Model.RptParams.CustomParams["MoveRptOperationName"] = MoveRptExportOperation.AllPage;
                    }
                    moveRptAllPage = moveReportView.Model.ExportMoveRptAllPage();
                }
                catch (Exception ex)
                {
                    Logger.Error("NotePrint.MoveReportAll",
                        $"Generate MoveRptAllPage Error, ErrMsg:{ex.Message}", ex);
                }

                // Whole-book printing needs an export of type All with at least one dynamic
                // header; a null export, another export type or an empty header list all take the
                // per-page branch.
                if (moveRptAllPage != null
                    && moveRptAllPage.ExportType == MoveRptExportType.All
                    && moveRptAllPage.AllPageDynamicHeaderList != null
                    && moveRptAllPage.AllPageDynamicHeaderList.Count > 0)
                {
                    // 整本账簿打印
                    object value;
                    MoveRptPrintParam printParam = null;

                    // Parameter mode needs both options. The param must cast to MoveRptPrintParam
                    // and the record must cast to DynamicObject; if either is missing or of
                    // another type, selection continues with the economize flag.
                    if (printImpl.Option.TryGetValue("BOS_MoveRptBookPrint_Param", out value))
                    {
                        printParam = value as MoveRptPrintParam;
                    }

                    if (printParam != null && printImpl.Option.TryGetValue("BOS_MoveRptBookPrint_Record", out value))
                    {
                        var recordObj = value as DynamicObject;
                        if (recordObj != null)
                        {
                            // The record's first field, converted with Object2Int, is passed into
                            // the runtime parameters as the book total page figure.
                            int bookTotalPage = ObjectUtils.Object2Int(recordObj[0]);
                            var runtimeParam = new MoveRptPrintParamRuntime(printParam, bookTotalPage);
                            return new MoveRptAllPageByAllDataMoveRptPrintParam(printImpl, printJobItem, moveRptAllPage, runtimeParam, recordObj);
                        }
                    }

                    // Parameter mode is checked before this flag, so when both apply the parameter
                    // printer wins and economize mode is ignored.
                    if (printJob.IsEconomizePaper)
                    {
                        return new MoveRptAllPageByAllDataEconomize(printImpl, printJobItem, moveRptAllPage);
                    }
                    
                    return new MoveRptAllPageByAllData(printImpl, printJobItem, moveRptAllPage);
                }

                // The same economize or plain split as above, but these printers walk the view's
                // report positions one by one instead of using an exported all-page snapshot.
                if (printJob.IsEconomizePaper)
                {
                    return new MoveRptAllPageByPageEconomize(printImpl, printJobItem);
                }
                // 可移动式联查单据入口
                return new MoveRptAllPageByPage(printImpl, printJobItem);
            }

            // 系统报表入口
            return new SysRptPrintCurPage(printImpl, printJobItem);
        }

        /// <summary>
        /// 系统报表打印【系统报表入口】
        /// </summary>
        private class SysRptPrintCurPage : AbstractSysRptPrintImpl
        {
            private readonly PrintJobItem PrintJobItem;
            private readonly SysReportNoteDataProvider DataProvider;

            public SysRptPrintCurPage(NotePrintImplement printImpl, PrintJobItem printJobItem) : base(printImpl)
            {
                this.PrintJobItem = printJobItem;
                // The provider is created once against the view as it stands, so this printer
                // prints the view's current data through a single provider.
                this.DataProvider = new SysReportNoteDataProvider(this.PrintView, this.BillMetadata, this.EventProxy);
            }

            internal override List<NotePage> GetPages()
            {
                // When AllGuides is null a local list is used, so nothing accumulates outside this
                // call; the generated pages are returned in either case.
                var allGuides = this.AllGuides == null ? new List<NotePage>() : this.AllGuides;
                var pages = this.GeneratePagesByPrintJobItem(this.PrintJobItem);
                // Only a persistent invocation also appends the pages to the shared AllGuides
                // list.
                if (this.IsInvokeFromPersistent && allGuides != null)
                {
                    allGuides.AddRange(pages);
                }
                return pages;
            }

            internal override BaseDataProvider GetDataProvider()
            {
                return this.DataProvider;
            }
        }

        /// <summary>
        /// 可移动式联查单据打印【可移动式联查单据入口】
        /// </summary>
        private class MoveRptAllPageByPage : AbstractSysRptPrintImpl
        {
            private readonly PrintJobItem PrintJobItem;
            /// <summary>
            /// Not readonly: it is replaced for every report position, so GetDataProvider returns
            /// the provider of the position being generated.
            /// </summary>
            private SysReportNoteDataProvider DataProvider;

            public MoveRptAllPageByPage(NotePrintImplement printImpl, PrintJobItem printJobItem) : base(printImpl)
            {
                this.PrintJobItem = printJobItem;
                this.DataProvider = this.CreateNewSysRptDataProvider();
            }

            /// <summary>
            /// The cast holds because the factory builds this class only after checking that
            /// PrintView is an IMoveReportView.
            /// </summary>
            protected IMoveReportView MoveRptView { get { return (IMoveReportView)this.PrintView; } }

            SysReportNoteDataProvider CreateNewSysRptDataProvider()
            {
                return new SysReportNoteDataProvider(this.PrintView, this.BillMetadata, this.EventProxy);
            }

            internal override List<NotePage> GetPages()
            {
                // A persistent invocation saves pages to storage in batches as they pile up; the
                // other path keeps every page in memory and returns them together.
                if (this.IsInvokeFromPersistent)
                {
                    return this.GetPagesFormPersistent();
                }
                return this.GetCurrentPrintJobPages();
            }

            private List<NotePage> GetPagesFormPersistent()
            {
                var allGuides = this.AllGuides == null ? new List<NotePage>() : this.AllGuides;

                ViewSessionData sessionData;
                // Batch threshold: once the accumulated page count goes above this configured
                // size, the batch is saved and the list cleared.
                int persistented = KDConfiguration.Current.NotePrintPermisstentSize;
                bool isPersisted = false;

                // A "pageNumber" session value picks a single report position; without it every
                // position from 0 to ListCount - 1 is printed in order.
                if (!ViewPrintUtils.TryGetValueInSession(this.PrintView, "pageNumber", out sessionData))
                {
                    int totalPageCnt = this.MoveRptView.Model.ListCount;
                    for (int i = 0; i < totalPageCnt; i++)
                    {
                        // Each position gets a fresh provider, marked to print all data and
                        // pointed at the zero-based position, and it is stored in DataProvider
                        // before generation so GetDataProvider returns it during that run.
                        this.DataProvider = this.CreateNewSysRptDataProvider();
                        this.DataProvider.isPrintAllData = true;
                        this.DataProvider.pageIndex = i;

                        var pages = this.GeneratePagesByPrintJobItem(this.PrintJobItem);
                        allGuides.AddRange(pages);

                        // Saving happens only when NeedPersistent is set and the count is strictly
                        // above the threshold. With a threshold of 100, a list holding exactly 100
                        // pages waits; when it reaches 105, all 105 pages are saved in one batch.
                        if (this.NeedPersistent && allGuides.Count > persistented)
                        {
                            isPersisted = true;
                            var details = new List<PrintDetail>(allGuides.Count);
                            for (int j = 0; j < allGuides.Count; j++)
                            {
                                var page = allGuides[j];
                                var pageXaml = page.Xaml;
                                // Xaml is detached before serialization, so the serialized page
                                // data leaves it out and the markup is stored on its own in
                                // XamlData. The page object keeps an empty Xaml afterwards.
                                page.Xaml = string.Empty;

                                // Sequence numbers continue across batches. Starting from
                                // NotePrintPageCount 0, a first batch of 105 pages gets Seq 1 to
                                // 105; the count then becomes 105, so the next batch starts at
                                // 106.
                                int pageNo = this.NotePrintPageCount + j + 1;
                                var detail = new Tuple<int, string>(pageNo, this.NotePageSerializerDelegate(allGuides[j]));
                                var pageData = new PrintDetail
                                {
                                    Seq = pageNo,
                                    PageData = detail.Item2,
                                    XamlData = pageXaml
                                };
                                details.Add(pageData);
                            }

                            // Each batch is saved under the print job id as Normal persistent
                            // data, not as book data.
                            var printData = new NotePagePersistentInfo(this.PrintJobId, PagePersistentType.Normal);
                            printData.PrintDetails = details;
                            PrintServiceHelper.SavePageData(this.Context, printData);

                            this.NotePrintPageCount += details.Count;
                            // Clearing keeps the next batch's j-based numbering in line with the
                            // updated NotePrintPageCount; without it, pages would be saved twice
                            // and numbered wrongly.
                            allGuides.Clear();

                            // References are dropped after saving so the serialized strings of
                            // this batch can be collected before the next positions are generated.
                            printData.PrintData = null;
                            printData.PrintDetails = null;
                            printData = null;
                        }
                    }

                    // IsPersistentSave is only ever set to true here, never reset. Pages generated
                    // after the last batch stay in allGuides and are returned to the caller.
                    if (isPersisted)
                    {
                        this.IsPersistentSave = isPersisted;
                    }
                }
                else
                {
                    // The session value is one-based. A pageNumber of 3 sets both the model's
                    // CurrentPosition and the provider's pageIndex to 2. This single-position path
                    // never saves batches.
                    int index = ObjectUtils.Object2Int(sessionData.Value);
                    this.DataProvider = this.CreateNewSysRptDataProvider();
                    this.DataProvider.isPrintAllData = true;
                    this.MoveRptView.Model.CurrentPosition = index - 1;
                    this.DataProvider.pageIndex = index - 1;

                    var pages = this.GeneratePagesByPrintJobItem(this.PrintJobItem);
                    allGuides.AddRange(pages);

                    // The session value is removed after use, so a later print without a new value
                    // prints every position again.
                    ViewPrintUtils.TryRemoveValueInSession(this.PrintView, sessionData);
                }


                return allGuides;
            }

            /// <summary>
            /// Same position walk as the persistent path but with no batching; pages go into a new
            /// list and AllGuides is left untouched.
            /// </summary>
            private List<NotePage> GetCurrentPrintJobPages()
            {
                var retList = new List<NotePage>();
                ViewSessionData sessionData;
                if (!ViewPrintUtils.TryGetValueInSession(this.PrintView, "pageNumber", out sessionData))
                {
                    int totalPageCnt = this.MoveRptView.Model.ListCount;
                    for (int i = 0; i < totalPageCnt; i++)
                    {
                        this.DataProvider = this.CreateNewSysRptDataProvider();
                        this.DataProvider.isPrintAllData = true;
                        this.DataProvider.pageIndex = i;

                        var pages = this.GeneratePagesByPrintJobItem(this.PrintJobItem);
                        retList.AddRange(pages);
                    }
                }
                else
                {
                    int index = ObjectUtils.Object2Int(sessionData.Value);
                    this.DataProvider = this.CreateNewSysRptDataProvider();
                    this.DataProvider.isPrintAllData = true;
                    this.MoveRptView.Model.CurrentPosition = index - 1;
                    this.DataProvider.pageIndex = index - 1;

                    var pages = this.GeneratePagesByPrintJobItem(this.PrintJobItem);
                    retList.AddRange(pages);

                    ViewPrintUtils.TryRemoveValueInSession(this.PrintView, sessionData);
                }

                return retList;
            }


            internal override BaseDataProvider GetDataProvider()
            {
                return this.DataProvider;
            }
        }

        /// <summary>
        /// 可移动式联查单据打印【可移动式联查单据入口】 - 省纸模式
        /// </summary>
        private class MoveRptAllPageByPageEconomize : AbstractSysRptPrintImpl
        {
            private readonly PrintJobItem PrintJobItem;
            private SysReportNoteDataProvider DataProvider;

            public MoveRptAllPageByPageEconomize(NotePrintImplement printImpl, PrintJobItem printJobItem) : base(printImpl)
            {
                this.PrintJobItem = printJobItem;
                this.DataProvider = this.CreateNewSysRptDataProvider();
            }

            protected IMoveReportView MoveRptView { get { return (IMoveReportView)this.PrintView; } }

            private SysReportNoteDataProvider CreateNewSysRptDataProvider()
            {
                return new SysReportNoteDataProvider(this.PrintView, this.BillMetadata, this.EventProxy);
            }

            internal override BaseDataProvider GetDataProvider()
            {
                return this.DataProvider;
            }

            internal override List<NotePage> GetPages()
            {
                // One runtime model is built from a provider at position 0 and then reused; the
                // callback below swaps in a fresh provider per position through HookDataProvider,
                // so GeneratePageEconomize can lay out several positions in one run.
                var allGuides = this.AllGuides == null ? new List<NotePage>() : this.AllGuides;

                int totalMoveRptCnt = this.MoveRptView.Model.ListCount;
                int curRptIdx = 0;
                this.DataProvider = this.CreateNewSysRptDataProvider();
                this.DataProvider.isPrintAllData = true;
                this.DataProvider.pageIndex = curRptIdx;
                var createRTModelArgs = new AbstractPrintImpl.RuntimeModelCreateArgs
                {
                    BackgroundPrintTask = this.PrintJobItem.IsBackgroundPrintTask,
                    DataProvider = this.DataProvider,
                    TemplateId = this.PrintJobItem.TemplateId
                };
                var runtimeModel = this.CreateRuntimeModel(createRTModelArgs);
                // If CreateRuntimeModel returns null, catalogue and paper settings are skipped and
                // RuntimeModel is set to null.
                if (runtimeModel != null)
                {
                    runtimeModel.IsGenerateCatalogue = this.PrintJobItem.IsGenerateCatalogue;
                    this.SetPrintPaperInfo(runtimeModel, this.PrintJobItem);
                }
                this.RuntimeModel = runtimeModel;

                // The callback yields one position per call. With ListCount 3 it returns args for
                // positions 0, 1 and 2, then (false, null); with ListCount 0 the first call
                // already returns false. Position 0 gets its own new provider, separate from the
                // one used to build the model.
                var func = new Func<Tuple<bool, RuntimeArgs>>(() =>
                {
                    bool moveNext = curRptIdx < totalMoveRptCnt;
                    if (!moveNext)
                        return new Tuple<bool, RuntimeArgs>(false, null);

                    this.DataProvider = this.CreateNewSysRptDataProvider();
                    this.DataProvider.isPrintAllData = true;
                    this.DataProvider.pageIndex = curRptIdx;
                    runtimeModel.HookDataProvider(this.DataProvider);

                    var arg = new RuntimeArgs
                    {
                        PageModel = runtimeModel,
                        TemplateResource = this.PrintCacheManager.GetResourceByTemplateId(this.PrintJobItem.TemplateId),
                        VarListener = new VariantListener(this.Context),
                        CurrentPosition = curRptIdx
                    };

                    // The index is increased only after the args are built, so CurrentPosition
                    // carries the position just prepared and the next call moves to the following
                    // one.
                    ++curRptIdx;
                    return new Tuple<bool, RuntimeArgs>(true, arg);
                });

                var pages = this.GeneratePageEconomize(this.PrintJobItem, func);
                if (this.IsInvokeFromPersistent && allGuides != null)
                {
                    allGuides.AddRange(pages);
                }
                return pages;
            }
        }

        /// <summary>
        /// 可移动式联查单据打印【账簿打印】入口
        /// </summary>
        internal class MoveRptAllPageByAllData : AbstractSysRptPrintImpl
        {
            private readonly MoveRptAllPage MoveRptAllPage;
            private readonly MoveRptAllPageDataProvider RptDataProvider;
            private readonly PrintJobItem PrintJobItem;

            public MoveRptAllPageByAllData(NotePrintImplement printImpl, PrintJobItem printJobItem, MoveRptAllPage moveRptAllPage) : base(printImpl)
            {
                this.MoveRptAllPage = moveRptAllPage;
                this.PrintJobItem = printJobItem;
                // One provider over the exported snapshot; GetPages steps it with MoveNext and
                // runs page generation once per step.
                this.RptDataProvider = new MoveRptAllPageDataProvider(this.MoveRptView, this.EventProxy, this.BillMetadata, this.MoveRptAllPage);
            }

            private IMoveReportView MoveRptView { get { return (IMoveReportView)this.PrintView; } }

            internal override BaseDataProvider GetDataProvider()
            {
                return this.RptDataProvider;
            }
            internal override List<NotePage> GetPages()
            {
                var allGuides = this.AllGuides == null ? new List<NotePage>() : this.AllGuides;

                var retList = new List<NotePage>();
                // The loop stops when MoveNext returns false; if the first call returns false the
                // result is an empty list.
                while (this.RptDataProvider.MoveNext())
                {
                    var pages = this.GeneratePagesByPrintJobItem(this.PrintJobItem);
                    retList.AddRange(pages);
                }
                if (this.IsInvokeFromPersistent && allGuides != null)
                {
                    allGuides.AddRange(retList);
                }
                return retList;
            }
        }

        /// <summary>
        /// 可移动式联查单据打印【账簿打印】入口 - 省纸模式
        /// </summary>
        internal class MoveRptAllPageByAllDataEconomize : AbstractSysRptPrintImpl
        {
            private readonly MoveRptAllPage MoveRptAllPage;
            private readonly MoveRptAllPageDataProvider RptDataProvider;
            private readonly PrintJobItem PrintJobItem;

            public MoveRptAllPageByAllDataEconomize(NotePrintImplement printImpl, PrintJobItem printJobItem, MoveRptAllPage moveRptAllPage) : base(printImpl)
            {
                this.MoveRptAllPage = moveRptAllPage;
                this.PrintJobItem = printJobItem;
                this.RptDataProvider = new MoveRptAllPageDataProvider(this.MoveRptView, this.EventProxy, this.BillMetadata, this.MoveRptAllPage);
            }

            private IMoveReportView MoveRptView { get { return (IMoveReportView)this.PrintView; } }

            internal override BaseDataProvider GetDataProvider()
            {
                return this.RptDataProvider;
            }
            internal override List<NotePage> GetPages()
            {
                var allGuides = this.AllGuides == null ? new List<NotePage>() : this.AllGuides;

                var createRTModelArgs = new AbstractPrintImpl.RuntimeModelCreateArgs
                {
                    DataProvider = this.RptDataProvider,
                    BackgroundPrintTask = this.PrintJobItem.IsBackgroundPrintTask,
                    TemplateId = this.PrintJobItem.TemplateId
                };
                var runtimeModel = this.CreateRuntimeModel(createRTModelArgs);

                // Unlike the per-page economize printer, the same provider is advanced in place
                // and hooked again on each call, and the args carry no CurrentPosition.
                var func = new Func<Tuple<bool, RuntimeArgs>>(() =>
                {
                    var retValue = this.RptDataProvider.MoveNext();
                    if (!retValue)
                        return new Tuple<bool, RuntimeArgs>(false, null);

                    runtimeModel.HookDataProvider(this.RptDataProvider);

                    var arg = new RuntimeArgs
                    {
                        PageModel = runtimeModel,
                        TemplateResource = this.PrintCacheManager.GetResourceByTemplateId(this.PrintJobItem.TemplateId),
                        VarListener = new VariantListener(this.Context),
                    };

                    return new Tuple<bool, RuntimeArgs>(true, arg);
                });

                var pages = this.GeneratePageEconomize(this.PrintJobItem, func);
                if (this.IsInvokeFromPersistent && allGuides != null)
                {
                    allGuides.AddRange(pages);
                }
                return pages;
            }
        }

        /// <summary>
        /// 可移动式联查单据打印【账簿打印】入口 - 参数设置模式
        /// </summary>
        private class MoveRptAllPageByAllDataMoveRptPrintParam : AbstractSysRptPrintImpl
        {
            /// <summary>
            /// An immutable pair of a one-based book number and the pages already used in that
            /// book; it is replaced, never changed, as entries are placed.
            /// </summary>
            private class BookInfo
            {
                public BookInfo(int bookIdx, int pageUseCount)
                {
                    this.BookIdx = bookIdx;
                    this.PageUseCount = pageUseCount;
                }
                public int BookIdx { get; private set; }
                public int PageUseCount { get; private set; }
            }

            private readonly MoveRptAllPage MoveRptAllPage;
            private readonly MoveRptAllPageDataProvider RptDataProvider;
            private readonly PrintJobItem PrintJobItem;
            /// <summary>
            /// Replaced by the record the server returns after each successful status update, so
            /// later updates start from the latest saved state.
            /// </summary>
            private DynamicObject _recordObj;
            /// <summary>
            /// Collects error text from title evaluation and saving; once it is not empty, GetPages
            /// stops and writes it to the record.
            /// </summary>
            private StringBuilder _errMsgBuilder;
            private readonly MoveRptPrintParamRuntime MoveRptPrintParam;
            private BookInfo CurBookInfo;

            public MoveRptAllPageByAllDataMoveRptPrintParam(NotePrintImplement printImpl, PrintJobItem printJobItem, MoveRptAllPage moveRptAllPage, MoveRptPrintParamRuntime runtimeParam, DynamicObject recordObj) : base(printImpl)
            {
                this.MoveRptAllPage = moveRptAllPage;
                this.PrintJobItem = printJobItem;
                this.MoveRptPrintParam = runtimeParam;
                this._recordObj = recordObj;
                this._errMsgBuilder = new StringBuilder();
                this.RptDataProvider = new MoveRptAllPageDataProvider(this.MoveRptView, this.EventProxy, this.BillMetadata, this.MoveRptAllPage);
            }

            private IMoveReportView MoveRptView { get { return (IMoveReportView)this.PrintView; } }

            internal override BaseDataProvider GetDataProvider()
            {
                return this.RptDataProvider;
            }
            internal override List<NotePage> GetPages()
            {
                var allGuides = this.AllGuides == null ? new List<NotePage>() : this.AllGuides;

                // The record status is written as 1 before generation, as 2 after every entry is
                // processed, and as 3, with the collected error text, at the first entry that
                // fails.
                this.UpdateRecordInfo(1);
                // The title expression is parsed once and then evaluated again for each entry.
                var exp = new NExpression(this.MoveRptPrintParam.TitleExpression);
                var retList = new List<NotePage>();
                while (this.RptDataProvider.MoveNext())
                {
                    // Each entry's pages are saved to the book right after they are generated.
                    var pages = this.GeneratePagesByPrintJobItem(this.PrintJobItem);
                    this.SaveMoveRptPrintBookDetail(exp, pages);
                    // Processing stops at the first entry that produced an error: later entries
                    // are not generated and status 2 is not written.
                    if (this._errMsgBuilder.Length > 0)
                    {
                        this.UpdateRecordInfo(3, this._errMsgBuilder.ToString());
                        return retList;
                    }
                }

                this.UpdateRecordInfo(2);
                if (this.IsInvokeFromPersistent && allGuides != null)
                {
                    allGuides.AddRange(retList);
                }
                return retList;
            }

            /// <summary>
            /// Sets the status and, only for non-blank text, the remarks. A failed or null update
            /// result keeps the old record object and raises no error.
            /// </summary>
            private void UpdateRecordInfo(int status, string messageInfo = null)
            {
                this._recordObj["FBillStatus"] = status;
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(messageInfo))
                    this._recordObj["FRemarks"] = messageInfo;
                var resultInfo = PrintServiceHelper.UpdateMoveRptPrintBookRecord(this.Context, this._recordObj);
                if (resultInfo != null && resultInfo.Successful)
                    this._recordObj = resultInfo.Result;
            }

            private bool SaveMoveRptPrintBookDetail(NExpression exp, List<NotePage> notePageList)
            {
                // The first entry starts in book 1 with no pages used.
                if (this.CurBookInfo == null)
                {
                    this.CurBookInfo = new BookInfo(bookIdx: 1, pageUseCount: 0);
                }

                // Null pages are dropped so that the page count used for numbering and the saved
                // details cover only real pages.
                notePageList = notePageList.Where(x => x != null).ToList();
                // The delegate gets the current book number, the pages already used and this
                // entry's page count; when it returns false, the entry is moved to a new book
                // starting at page 0.
                Func<int, int, int, bool> checkDelegate = this.MoveRptPrintParam.CheckPageSizeDelegate;

                var curBookInfo = this.CurBookInfo;
                // Example: book 1 has 40 pages used and the entry has 12. If the check passes, the
                // entry fills pages 41 to 52 of book 1; if it fails, it fills pages 1 to 12 of
                // book 2.
                if (!checkDelegate(this.CurBookInfo.BookIdx, this.CurBookInfo.PageUseCount, notePageList.Count))
                {
                    curBookInfo = new BookInfo(bookIdx: this.CurBookInfo.BookIdx + 1, pageUseCount: 0);
                }

                var printData = new MoveRptPrintData
                {
                    RecordId = this.MoveRptPrintParam.RecordId,
                    BookNumber = curBookInfo.BookIdx,
                    // 账簿上的起始页码
                    StartPageNumber = curBookInfo.PageUseCount + 1,
                    // 账簿上的终止页码
                    EndPageNumber = curBookInfo.PageUseCount + notePageList.Count
                };

                // The title is computed from the current report titles together with printData, so
                // the expression can see the book number and page range set above.
                ReportTitles titles = this.RptDataProvider.GetCurReportTitles();
                var retValue = NExpCalculate.DefaultInstance().Run(exp, new ReportTitlesExpContext(titles, printData));
                if (retValue != null && retValue.ResultCode == ResultCode.Success)
                {
                    printData.Title = ObjectUtils.Object2String(retValue.Result);
                }
                else
                {
                    // A title failure is recorded, but the entry is still saved, without a title;
                    // GetPages stops after this entry.
                    this._errMsgBuilder.AppendLine($"Create Title Error:{retValue?.Message}");
                }

                var ret = this.SaveMoveRptPrintBookDetail(printData, notePageList);
                // The running book state advances from the possibly new book by the entry's page
                // count, whatever the save result; in the example above it becomes book 1 with 52
                // pages, or book 2 with 12.
                this.CurBookInfo = new BookInfo(bookIdx: curBookInfo.BookIdx, pageUseCount: curBookInfo.PageUseCount + notePageList.Count);
                return ret;
            }

            private bool SaveMoveRptPrintBookDetail(MoveRptPrintData printData, List<NotePage> notePageList)
            {
                // The book header is saved first; its result identifies the page data saved below,
                // so a failure here skips saving pages.
                var bookInfoResultObj = PrintServiceHelper.SaveMoveRptPrintBookData(this.Context, printData);
                if (bookInfoResultObj == null || !bookInfoResultObj.Successful)
                {
                    this._errMsgBuilder.AppendLine($"SaveMoveRptPrintBookInfo Error:{bookInfoResultObj?.Message}");
                    Logger.Error(nameof(MoveRptAllPageByAllDataMoveRptPrintParam), $"SaveMoveRptPrintBookInfo, Msg:{bookInfoResultObj?.Message}", null);
                    return false;
                }

                var pageDetailList = new List<PrintDetail>(notePageList.Count);
                for (int i = 0; i < notePageList.Count; i++)
                {
                    var page = notePageList[i];
                    var xamlStr = page.Xaml;
                    // Xaml is detached before serialization and stored separately in XamlData, as
                    // in the per-page printer.
                    page.Xaml = string.Empty;

                    // Seq restarts at 1 for each entry, numbering pages within the entry; their
                    // place in the book is given by the start and end page numbers saved with the
                    // header.
                    int pageNo = i + 1;
                    var pageData = String.Empty;
                    //防止传空导致序列化序列化出错
                    if (this.PrintImpl.NotePageSerializerDelegate != null)
                    {
                        pageData = this.PrintImpl.NotePageSerializerDelegate(notePageList[i]);
                    }
                    var detail = new Tuple<int, string>(pageNo, pageData);
                    var data = new PrintDetail
                    {
                        Seq = pageNo,    // 不使用detail.Item1， 避免出错
                        PageData = detail.Item2,
                        XamlData = xamlStr
                    };
                    pageDetailList.Add(data);
                }

                // The pages are stored under the id returned by the header save, with the
                // MoveRptBook persistent type.
                var persistentData = new NotePagePersistentInfo(bookInfoResultObj.Result, PagePersistentType.MoveRptBook)
                {
                    PrintDetails = pageDetailList
                };
                
                var resultInfo = PrintServiceHelper.SavePageData(this.Context, persistentData);

                // References are dropped after saving so the serialized page data can be collected
                // before the next entry.
                persistentData.PrintData = null;
                persistentData.PrintDetails = null;
                persistentData = null;

                // A failed page save adds to the error text, which makes GetPages stop after this
                // entry and write status 3.
                if (resultInfo == null || !resultInfo.Successful)
                {
                    this._errMsgBuilder.AppendLine($"SaveMoveRptPrintBookPageData Error:{resultInfo?.Message}");
                    Logger.Error(nameof(MoveRptAllPageByAllDataMoveRptPrintParam), $"SaveMoveRptPrintBookPageData, Msg:{resultInfo?.Message}", null);
                    return false;
                }
                return true;
            }
        }
    }
}
