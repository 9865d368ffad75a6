/*
 * Turns a report model into printable pages. The design page is imported into a widget tree once,
 * then executed again for every page against the runtime data, and each result is queued, filtered
 * by output position and exported to a painter that a caller collects by page index with
 * GetOutputPage. Execute drives the loop: in ordinary mode it moves the main data source forward
 * one record per page, and while widgets have output pending (the nested Pagination registry, kept
 * up to date by ExecuteHelper.ExecutChildren) it keeps producing pages and relives finished
 * contexts. ExecuteHelper and DataHelper are the callbacks widgets use during execution to reach
 * the runtime model, formula macros, page-number state and the table of output widgets. A
 * DelayVarProvider must be set before Execute, because the page-total variable is filled through
 * it during and after the loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using Kingdee.BOS.Log;
using Kingdee.BOS.NotePrinting.Ctrl.Common.Util;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.NotePrinting.DataProvider;
using Kingdee.BOS.NotePrinting.Framework.Config;
using Kingdee.BOS.NotePrinting.Framework.Handler;
using Kingdee.BOS.NotePrinting.Model;
using Kingdee.BOS.NotePrinting.ReportOne.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Script;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Exporter;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Importer;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Context;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.LayoutGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.LayoutGrid.Context;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine
{
    /**
   * 打印引擎.<br>
   * 以R1ReportModel为输入，生成可以用来打印的PrintablePage对象。
   * 引擎执行器。
   */
    public class R1PrintEngine
    {
        private const string GetRowNumber = "GetRowNumber(0)";

        /**
         * 报表模型.
         */
        private RuntimeModel currentRuntimeModel;
        /**
         * 监听器
         */
        private IR1PrintEngineListener listener;


        /**
         * 分页器.
         */
        private Pagination paginationObject;

        /**
         * 外部执行辅助接口.
         */
        internal IWidgetExecuteHelper executeHelper;

        /// <summary>
        /// 自定义序号
        /// </summary>
        private CustomPageNumParam _customPageNumParam;

        /// <summary>
        /// Receives the begin, check and end output callbacks from Execute and ExportPage; Execute
        /// calls it without a null check, so it must be set before Execute runs.
        /// </summary>
        public IR1PrintEngineListener Listener
        {
            get { return listener; }
            set { listener = value; }
        }


        /// <summary>
        /// Registry of widgets that still have output pending and of contexts of widgets that
        /// finished; Execute asks it whether another page is needed, and
        /// ExecuteHelper.ExecutChildren adds or removes entries as widgets finish or stop
        /// mid-output.
        /// </summary>
        public Pagination PaginationObject
        {
            get { return paginationObject; }
            set { paginationObject = value; }
        }


        public RuntimeModel CurrentRuntimeModel
        {
            get { return currentRuntimeModel; }
            set { currentRuntimeModel = value; }
        }

        /**
         * 得到报表模型.
         */

        private ReportModel GetModel()
        {
            // Dereferences the runtime model without a check; the constructor calls this, so a
            // null model fails at construction with a NullReferenceException.
            return currentRuntimeModel.ReportModel;
        }

        /**
         * 得到打印参数.
         */

        private R1PrintInfo GetPrintInfo()
        {
            return R1PrintModelHelper.GetPrintInfo(GetModel());
        }

        /// <summary>
        /// 是否真实的页满
        /// </summary>
        internal bool IsRealPageFull { get; set; }

        private ScriptExecutor scriptExecutor = new ScriptExecutor();
        /**
       * 输出过的页面.
       */
        private Hashtable outputPages = new Hashtable();

        /**
       * 执行过的页面.
       */
        private ArrayList executedPages = new ArrayList();
        /**
         * 用于记录打印对象已执行后的对象引用
         */
        private Hashtable outputWidgets = new Hashtable();
        /**
         * 判断是否强截结束
         */
        private bool _forceStop = false;
        /**
         * 强截一定页数执行
         */
        private int _forceStopPages = 0;
        /// <summary>
        /// 本地变量,记录总页码变量的计数
        /// </summary>
        private int pageTotalIndex = 1;
        /// <summary>
        /// 本地变量,记录按页重新排序、按交叉分页重新排序
        /// </summary>
        private bool isReCountPageNumber = false;
        /// <summary>
        /// 本地变量,记录分栏重新排序、行分栏重新排序
        /// </summary>
        private bool isNewPageNumWhenEconomizePages = false;

        public R1PrintEngine(RuntimeModel model, IR1PrintEngineListener eListener)
        {
            // The execute helper and the pagination registry both exist before any data source is
            // inspected. MainDataSourceName stays null when the model declares no data extends;
            // otherwise it names the extend chosen by AnalyseMainDataSource, which Execute steps
            // through one record per page in ordinary mode.
            CurrentRuntimeModel = model;
            Listener = eListener;

            executeHelper = new ExecuteHelper(this);
            paginationObject = new R1PrintEngine.Pagination();

            DataExtend[] exts = GetModel().DataManager.GetDataExtends();

            if (exts.Length > 0)
            {
                DataExtend mainDataSource = this.AnalyseMainDataSource(exts);
                paginationObject.MainDataSourceName = mainDataSource.Name;
            }
        }

        /// <summary>
        /// 设置说明器
        /// </summary>
        /// <param name="dpv">说明器</param>
        
        public void SetDelayVarProvider(DelayVarProvider dpv)
        {
            (executeHelper as ExecuteHelper).SetDelayVarProvider(dpv);
        }

        /**
     * 强截执行结束.
     */
        
        public void ForceStop()
        {
            // Sets the flag that IsForceStop checks at the top of each Execute iteration, so a
            // page already being executed completes and the loop ends before the next one starts.
            _forceStop = true;
        }

        /**
     * 设置强截执行页数.
     */
        public void SetPagesOfForceStop(int n)
        {
            // Zero or less disables the page cap; IsForceStop compares it with the current page
            // index.
            _forceStopPages = n;
        }

        /// <summary>
        /// 自定义序号总数参数对象
        /// </summary>
        internal void SetCustomPageNumParam(CustomPageNumParam customPageNumParam)
        {
            // When set, Execute advances its group and cross page counters for each page, copies
            // the group values onto the page and rolls both back when a page turns out over full;
            // RunFormulaByInstance also uses its CrossPageIndex for GetPageNumber() in unprefixed
            // text.
            _customPageNumParam = customPageNumParam;
        }

        private bool IsForceStop(int pageIndex)
        {
            // True when ForceStop was called or a positive cap is reached. With _forceStopPages =
            // 3, page indexes 0, 1 and 2 pass and the loop stops once the index reaches 3, so
            // three pages are produced as long as numbering is not restarted in between.
            return _forceStop || (_forceStopPages > 0 && (!(pageIndex < _forceStopPages)));
        }

        /**
         * 得到制定份数.
         */

        
        public Page GetOutputPage(int index)
        {
            // Hands a finished page over once: the painter stored by ExportPage under that index
            // is returned and removed, and a missing index yields null because the Hashtable
            // indexer returns null for an absent key. Since ExportPage uses Hashtable.Add, a page
            // must be taken here before another page with the same index is exported, or that
            // export throws ArgumentException.
            if (outputPages != null && outputPages.Count > 0)
            {
                Page result = (Page)outputPages[index];
                outputPages.Remove(index);
                return result;
            }

            return null;
        }
        /**
      * 导入模型.
      */

        private Widget.PWPage ImportPage()
        {
            // Builds the executable widget tree from the report's design page and static
            // resources, lets the data provider adjust it through FireImportPage, and stamps the
            // template key; Execute calls this once and then re-executes the same tree for every
            // page.
            R1PrintD2WImporter importer = null;

            try
            {
                importer = new R1PrintD2WImporter(currentRuntimeModel.StaticRes);
            }
            catch (Exception e)
            {
                throw (e);
            }

            IR1Page page = GetModel().Page;

            Widget.PWPage outputPage = importer.Translate(page, CurrentRuntimeModel.EventProxy) as Widget.PWPage;
            if (CurrentRuntimeModel.DataProvider != null)
            {
                CurrentRuntimeModel.DataProvider.FireImportPage(outputPage, this);
            }
            if (currentRuntimeModel.StaticRes != null) {
                outputPage.TemplateId = currentRuntimeModel.StaticRes.TemplateKey;
            }
            return outputPage;
        }
        /// <summary>
        /// 分片页索引
        /// </summary>
        public int PageIdx { get; set; }

        /**
      * 将模型输出成可以打印的结构.
      */
        public void Execute(int pageWidth, int pageHeight)
        {
            // Resets the page counters, both the instance fields and the static mirrors read by
            // the static RunFormula, then loops once per page until no more output is needed, the
            // force-stop condition holds or a page overflows. Each iteration decides whether more
            // output exists, executes the page tree, filters its panels, queues it and exports
            // every leading page that is no longer unsure; after the loop the page total is filled
            // and any pages still queued are exported.
            listener.BeginOutput();
            Widget.PWPage page = ImportPage();
            // GetDelayVarProvider throws when SetDelayVarProvider was not called, so the provider
            // has to be set before Execute.
            page.VarProvider = executeHelper.GetDelayVarProvider();
            //计数所需变量
            bool needOutputPage = true;
            this.PageIdx = 0;
            int pageIdxTemp = 0;
            PageTotalIndex = 1;
            pageTotalIndex = 1;
            IsReCountPageNumber = false;
            isReCountPageNumber = false;
            IsNewPageNumWhenEconomizePages = false;
            isNewPageNumWhenEconomizePages = false;
            //是否有待恢复的块索引
            bool hasPendingPageIndex = false;

            int pageIndexTmp1 = 0;
            //是否继续执行
            bool executeMore = true;
            //是否输出新的总页数
            bool isOutputNewPageTotal = false;
            //是否过滤空行
            bool isNeedFilterEmptyLine = false;
            //是否首次重新计数总页数
            bool isFirstCountingPageNumber = true;

            // Both settings are computed once per run and written to the static fields as well as
            // to the instance fields; the statics are shared by every engine instance, so the most
            // recent run to start decides what the static formula helper reads.
            IsNewPageNumWhenEconomizePages = this.IsNewPageNumberWhenDifBill(this.GetPrintInfo());
            isNewPageNumWhenEconomizePages = this.IsNewPageNumberWhenDifBill(this.GetPrintInfo());

            // Per-page renumbering applies when any top-level data grid, or a data grid nested
            // inside layout grids, has NewPageNumber set.
            IsReCountPageNumber = this.IsNewPageNumber(page);
            isReCountPageNumber = this.IsNewPageNumber(page);

            // The handler gets the track info and a callback that reports true while no widget has
            // output pending; ExportPage calls AddNotePage on it once for each exported page.
            NotePageHandler notePageHandler = new NotePageHandler(
                CurrentRuntimeModel == null ? null : CurrentRuntimeModel.TrackInfo,
                () => (PaginationObject != null && !(paginationObject.IsPaginateByObject())));

            while (needOutputPage)
            {
                // Both stop tests run before any data is advanced, so stopping leaves the main
                // data source on the record of the last completed page.
                if (IsForceStop(this.PageIdx))
                {
                    break;
                }
                else if (this.IsRealPageFull)
                {
                    break;
                }
                // needOutputPage is cleared here and set again only by a branch below that finds
                // more output; if it stays false and a page was already produced, nothing more is
                // executed and the loop ends.
                needOutputPage = false;
                isNeedFilterEmptyLine = false;

                // Object pagination means the last page left at least one widget unfinished;
                // another page is always requested in this branch, and registered contexts of
                // widgets that already finished are prepared for it.
                if (PaginationObject.IsPaginateByObject())
                {
                    isOutputNewPageTotal = false;
                    //分页对象
                    needOutputPage = true;

                    // Only contexts tied to a data source are examined. A context whose source is
                    // not at its end, or is the main source, is relived; a detail source at its
                    // end is relived and restarted through SecondSpring when it asks for a second
                    // birth, relived when it asks for relive, and otherwise left as it is. IsEOF
                    // returns false on a data-access error, which takes that context down the
                    // relive path.
                    foreach (object c in PaginationObject.IteratorContext())
                    {
                        IPaginationContext paginationContext = (IPaginationContext)c;

                        //如果不是数据源记录，不执行
                        if (!(paginationContext is IDatasourceContext))
                        {
                            continue;
                        }

                        IDatasourceContext datasourceContext = (IDatasourceContext)paginationContext;
                        string secondSpringDatasource = datasourceContext.SecondSpringDatasource();

                        if (executeHelper.DataHelper.IsEOF(secondSpringDatasource))
                        {
                            if (PaginationObject.IsMainDataSource(secondSpringDatasource))
                            {
                                paginationContext.Relive();
                            }
                            else
                            {
                                //是否需要二次重生
                                if (datasourceContext.IsRequestSecondBirth())
                                {
                                    paginationContext.Relive();
                                    CurrentRuntimeModel.SecondSpring(secondSpringDatasource);
                                }
                                else
                                {
                                    if (paginationContext.IsRequestRelive)
                                    {
                                        paginationContext.Relive();
                                    }
                                    else
                                    {
                                        needOutputPage = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            paginationContext.Relive();
                        }
                    }
                }
                else
                {
                    //普通对象
                    string mainDsName = PaginationObject.MainDataSourceName;
                    // In ordinary mode one main record is consumed per page: when the main source
                    // has another row the model moves to it, every finished context is relived so
                    // grids start over for the new record, and isOutputNewPageTotal marks that a
                    // new record began. HasNext reads ordinary errors as no further row, which
                    // ends page production.
                    if (executeHelper.DataHelper.HasNext(mainDsName))
                    {
                        CurrentRuntimeModel.Next(mainDsName);
                        needOutputPage = true;
                        PaginationObject.ReliveAll();
                        isOutputNewPageTotal = true;
                    }
                    else
                    {

                    }
                }

                //前一页是否确定，不确定则恢复块索引，并重现生成
                if ((!needOutputPage) && hasPendingPageIndex)
                    PageIdx = pageIndexTmp1;
                // Just above, a count parked for economize renumbering is restored when no more
                // data exists, so the final total uses the last record's count instead of zero.
                // The PageIdx == 0 test lets the first iteration produce one page even when the
                // main source has no further row.
                if (needOutputPage || (PageIdx == 0))
                {
                    // With per-page renumbering each new main record restarts numbering at zero,
                    // so page indexes and the remembered previous count refer to pages within one
                    // record.
                    if (isReCountPageNumber && isOutputNewPageTotal)
                    {
                        PageIdx = 0;
                        pageIdxTemp = 0;
                    }
                    //加入开始打印的记录
                    listener.BeginPageOutput(page.ID, PageIdx);
                    // Contexts are reset before every execution so each widget starts the page
                    // from its saved pagination state.
                    PaginationObject.ResetStateAll();
                                    
                    // Post-increment: the page gets the zero-based index and PageIdx becomes the
                    // number of pages so far, e.g. the first page gets 0 and PageIdx becomes 1.
                    page.PageIndex = PageIdx++;
                    if (_customPageNumParam != null)
                    {
                        // The group counter is advanced before its index and total key are copied
                        // to the page, the cross counter afterwards; both are undone below if the
                        // page is found over full.
                        _customPageNumParam.AddGroupPage();
                        page.GroupPageIndex = _customPageNumParam.GroupPageIndex;
                        page.GroupPageTotalKey = _customPageNumParam.GroupPageTotalKey;
                        _customPageNumParam.AddCrossPage();
                    }
                    // Keeps the count after this page so it can be put back if PageIdx is found at
                    // zero after execution.
                    int tempPageIdx = PageIdx;//4.0新增，当打印对象比页面长时，不执行协调处理,否则会死循环
                    Widget.PWPage executedPage = ExecutePage(page, pageWidth, pageHeight);
                    //第一页且非分页时，不过滤面板
                    if (PageIdx == 1 && !PaginationObject.IsPaginateByObject())
                    {
                    }
                    //其余情况按输出位置过滤面板
                    else
                    {
                        // Panels are filtered by their output position code, read after this page
                        // executed. With PageIdx 1 and nothing pending, nothing is removed.
                        // Otherwise, on the first page while pagination is pending code 2 is
                        // removed, on later pages with nothing pending code 1 is removed, and on
                        // later pages while pagination is pending every code except 0 is removed.
                        // Panels without a style or with a blank code stay. The loop runs from the
                        // end so RemoveAt does not shift children still to be visited.
                        int childCount = executedPage.GetChildren().Count;
                        for (int i = childCount - 1; i >= 0; i--)
                        {
                            IPrintWidget printWidget = executedPage.GetChildren()[i] as IPrintWidget;
                            if (printWidget.Style == null)
                            {
                                continue;
                            }
                            string outputPos = printWidget.Style.GetOutputPos();
                            if (!string.IsNullOrWhiteSpace(outputPos))
                            {
                                if (PageIdx == 1)
                                {
                                    if (outputPos.Equals("2"))
                                    {
                                        executedPage.GetChildren().RemoveAt(i);
                                    }
                                }
                                //不是分页的第一个分页，过滤第一栏面板
                                else if (!PaginationObject.IsPaginateByObject())
                                {
                                    if (outputPos.Equals("1"))
                                    {
                                        executedPage.GetChildren().RemoveAt(i);
                                    }
                                }
                                else
                                {
                                    if (!outputPos.Equals("0"))
                                    {
                                        executedPage.GetChildren().RemoveAt(i);
                                    }
                                }
                            }
                        }
                    }

                    // The page is queued, then ExportPage with the unsure check exports from the
                    // head of the queue up to the first page that still reports itself unsure, so
                    // that page and every page after it stay queued.
                    executedPages.Add(executedPage);

                    ExportPage(notePageHandler, true);
                    // When execution marks the page over full the loop stops at once and the
                    // custom counters are rolled back; whatever is still queued is exported after
                    // the loop.
                    if (this.IsRealPageFull)
                    {
                        if (_customPageNumParam != null)
                        {
                            _customPageNumParam.SubtractGroupPage();
                            _customPageNumParam.SubtractCrossPage();
                        }

                        break;
                    }
                    //当该页确定的时候，清空所拥有的打印对象
                    this.outputWidgets.Clear();

                    // A page that left output pending forces another iteration and clears
                    // executeMore, so the economize parking in the else branch is not reached; the
                    // flag that triggers a page-total fill is raised only if PageIdx is zero here.
                    if (PaginationObject.IsPaginateByObject())
                    {
                        //未确定，保留块索引，计数索引
                        needOutputPage = true;
                        executeMore = false;
                        if ((!isOutputNewPageTotal && PageIdx == 0)
                            || (isFirstCountingPageNumber && PageIdx == 0))
                        {
                            isNeedFilterEmptyLine = true;
                        }
                    }
                    else
                    {
                        // With nothing pending the page completed a main record. A zero PageIdx
                        // with a new record becomes 1, a zero PageIdx otherwise is restored from
                        // tempPageIdx, and with economize renumbering the count is parked in
                        // pageIndexTmp1 and PageIdx restarts at 0 for the next record, to be
                        // restored at the top of the loop if no next record follows.
                        executeMore = true;
                        isNeedFilterEmptyLine = true;
                        if (PageIdx == 0 && isOutputNewPageTotal)
                        {
                            PageIdx = 1;
                        }
                        else if (PageIdx == 0)
                        {
                            PageIdx = tempPageIdx;//恢复打印块块索引
                        }
                        else if (needOutputPage && (executeMore && isNewPageNumWhenEconomizePages))
                        {
                            pageIndexTmp1 = PageIdx;
                            //记录待恢复的块索引
                            hasPendingPageIndex = true;
                            //块索引置零
                            PageIdx = 0;
                        }
                    }

                    // When renumbering applies, the count for the finished group is written to the
                    // page-total variable, the provider moves to its next instance and
                    // PageTotalIndex counts the groups for the static formula helper. Example with
                    // economize renumbering and one page per record: after each record PageIdx was
                    // parked at 0 and pageIdxTemp is 0, so pageTotal is filled with 1.
                    if (isNeedFilterEmptyLine && (isReCountPageNumber || (executeMore && isNewPageNumWhenEconomizePages)))
                    {
                        if (PageIdx == 0 && pageIdxTemp != 0)
                        {
                            executeHelper.GetDelayVarProvider().fillValue("pageTotal", pageIdxTemp + 1);
                        }
                        else if (PageIdx == 0)
                        {
                            executeHelper.GetDelayVarProvider().fillValue("pageTotal", PageIdx + 1);
                        }
                        else
                        {
                            executeHelper.GetDelayVarProvider().fillValue("pageTotal", PageIdx);
                        }
                        pageTotalIndex++;
                        PageTotalIndex++;
                        executeHelper.GetDelayVarProvider().RunNextInst();
                    }

                    // pageIdxTemp keeps this iteration's count for the next total fill;
                    // isFirstCountingPageNumber is true only while the first page is being
                    // produced.
                    pageIdxTemp = PageIdx;
                    isFirstCountingPageNumber = false;
                }
            }

            // After the loop the page total is set to the final PageIdx; in the economize example
            // the count restored at the top of the last iteration makes this 1 rather than 0.
            listener.CheckOutput();
            if (isReCountPageNumber || isNewPageNumWhenEconomizePages)
                executeHelper.GetDelayVarProvider().fillValue("pageTotal", PageIdx);
            else
                executeHelper.GetDelayVarProvider().fillValue("pageTotal", PageIdx);

            // Queued pages are exported here without the unsure check, so each executed page
            // reaches outputPages before EndOutput is reported.
            if (executedPages.Count > 0)
            {

                ExportPage(notePageHandler, false);
            }
            listener.EndOutput();

        }



        /**
         * 生成所有可以打印的对象.
         * @return 输出的打印对象。
         */

        private Widget.PWPage ExecutePage(Widget.PWPage page, int pageWidth, int pageHeight)
        {
            // Sizes the page to the requested width and height at its design origin, reduced by
            // the protected height from the runtime config when that is positive, e.g. height 1100
            // with a protected height of 50 gives 1050. The same tree object is resized on every
            // call.
            Rectangle pageRect = new Rectangle(page.Rectangle.Location, new Size(pageWidth, pageHeight));
            if (CurrentRuntimeModel != null && CurrentRuntimeModel.ConfigInstance != null)
            {
                int restrictCount = RuntimeConfigArgUtil.PageProtectedHeight(CurrentRuntimeModel.ConfigInstance);
                if (restrictCount > 0)
                {
                    pageRect = new Rectangle(pageRect.Location, new Size(pageRect.Width, pageRect.Height - restrictCount));
                }
            }

            page.Rectangle = pageRect;

            // Execution receives executeHelper, through which widgets reach data, formulas,
            // output-widget registration and the pagination registry.
            Widget.PWPage outputPage = (Widget.PWPage)page.Execute(executeHelper);

            //回写动态纸高
            R1PrintInfo printInfo = R1PrintModelHelper.GetPrintInfo(this.currentRuntimeModel.ReportModel);
            // With dynamic paper the paper height becomes the height that overflowed the page plus
            // the current custom height, e.g. OverHeight 300 and custom height 500 give 800, and
            // the output page takes the printable height derived from that paper.
            if (printInfo.IsDynamicPaper)
            {
                printInfo.DynamicPaperHeight = outputPage.OverHeight + printInfo.GetCustomHeight();
                printInfo.SetCustomPaper(printInfo.GetCustomWidth(), printInfo.DynamicPaperHeight);
                outputPage.Rectangle = new Rectangle(page.Rectangle.Location, new Size(pageWidth, printInfo.GetPrintableAreaSize().Height));
            }

            // The shared data-usage context is adjusted for this output page before the next page
            // is executed.
            executeHelper.GetDataContext().RemoveOverdoData(outputPage);

            return outputPage;
        }


        /**
         * 导出当前页之前的所有已经生成的页面.
         * @param pageIndex 页索引
         */    
        private void ExportPage(NotePageHandler pageHandler, bool checkUnsure)
        {
            // Exports from the head of the queue in order; with checkUnsure the first unsure page
            // stops the scan, so later pages wait behind it and page order is kept. A new exporter
            // is built from the model option for each page, the page is counted by the handler,
            // translated to a painter stored under its PageIndex and reported to the listener.
            int i = 0;
            for (int length = executedPages.Count; i < length; i++)
            {
                Widget.PWPage page = (Widget.PWPage)executedPages[i];
                if ((checkUnsure) && page.IsUnsure())
                {
                    break;
                }

                R1PrintW2VExporter exporter = null;

                try
                {
                    exporter = new R1PrintW2VExporter(CurrentRuntimeModel == null ? null : CurrentRuntimeModel.Option);
                }
                catch (Exception e)
                {
                    throw (e);
                }

                pageHandler.AddNotePage();

                IPainter imagePage = exporter.Translate(page);
                // Hashtable.Add throws ArgumentException if a painter with this PageIndex has not
                // yet been taken by GetOutputPage.
                outputPages.Add(page.PageIndex, imagePage);
                listener.EndPageOutput(page.ID, page.PageIndex);
            }
            // Removal happens after the scan so indexes used during it stay valid; removing index
            // 0 i times drops exactly the exported prefix.
            for (int i2 = 0; i2 < i; i2++)
            {
                executedPages.RemoveAt(0);
            }
        }

        private DataExtend AnalyseMainDataSource(DataExtend[] exts)
        {
            // Picks the first extend that does not depend on another source: one with no parameter
            // sources whose name is not StampDataSource (compared ignoring case), or one whose
            // first parameter source names no referenced data. When none qualifies the first
            // extend is used; the constructor calls this only with a non-empty array, so exts[0]
            // exists.
            for (int i = 0; i < exts.Length; i++)
            {
                DataExtend dataExt = exts[i];
                IList paramSources = dataExt.GetParamSources();

                if (paramSources.Count == 0)
                {
                    if (!"StampDataSource".Equals(dataExt.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        return dataExt;
                    }
                }
                else
                {
                    DataParameterSource paramSource = (DataParameterSource)paramSources[0];

                    if (StringUtil.IsEmpty(paramSource.GetReferenceDataName()))
                    {
                        return dataExt;
                    }
                }
            }

            return exts[0];
        }

        public static void MarkOutputId(IWidgetExecuteHelper helper, IList outputs)
        {
            // Registers each IPrintWidget in the list with the helper by ID and skips other
            // entries; ExecuteHelper.MarkOutputId lets a later widget with the same ID replace an
            // earlier one.
            for (int i = 0, length = outputs.Count; i < length; i++)
            {
                object output = outputs[i];
                if (output is IPrintWidget)
                {
                    helper.MarkOutputId((IPrintWidget)output);
                }
            }
        }

        /// <summary>
        /// 执行某一Widget的公式，如果公式以“=”或“$”开头的，将会被替换为计算结果
        /// </summary>
        /// <param name="helper">执行环境</param>
        /// <param name="widget">Widget</param>
        /// <param name="target">公式</param>
        /// <returns>计算结果</returns>
        [Obsolete("存在缺陷，该方法已废弃，其他地方调用时通过当前对象的实例化去访问,调用RunFormulaByInstance")]
        public static object RunFormula(IWidgetExecuteHelper helper, IPrintWidget widget, string target)
        {
            // Only text starting with = or $ is evaluated, with the marker stripped before the
            // helper runs it; anything else gives null. When either static renumbering flag is
            // set, every pageTotal in the result becomes pageTotal followed by PageTotalIndex,
            // e.g. pageTotal3 for index 3, matching the group count Execute raises after each
            // total fill.
            if ((target != null && (target.StartsWith("=") || target.StartsWith("$"))))
            {
                object obj = helper.RunFormula(widget, target.Substring(1));
                if (IsReCountPageNumber || IsNewPageNumWhenEconomizePages)
                {
                    if (obj != null && obj.ToString().IndexOf("pageTotal") != -1)
                    {
                        obj = obj.ToString().Replace("pageTotal", "pageTotal" + PageTotalIndex.ToString());
                    }
                }
                return obj;
            }

            return null;
        }
        internal object RunFormulaByInstance(IWidgetExecuteHelper helper, IPrintWidget widget, string target)
        {
            // Prefixed formulas on data-grid cells go to the static cell overload, which
            // substitutes row, group, page and time macros; other widgets use the helper's
            // RunFormula. Unprefixed text changes only when a custom numbering parameter exists
            // and does not use the real page number, in which case GetPageNumber() becomes its
            // CrossPageIndex; every other case gives null.
            if (target != null)
            {
                if (target.StartsWith("=") || target.StartsWith("$"))
                {
                    object obj = null;
                    if (widget is PWDataGridCell)
                        obj = RunFormula(helper, widget as PWDataGridCell, target);
                    else
                        obj = helper.RunFormula(widget, target.Substring(1));
                    return obj;
                }
                if (_customPageNumParam != null && !_customPageNumParam.IsCrossPageUsedRealNum
                    && target.IndexOf("GetPageNumber()") > -1)
                {
                    return target.Replace("GetPageNumber()", _customPageNumParam.CrossPageIndex.ToString());
                }
            }
            return null;
        }


        public static object RunFormula(IWidgetExecuteHelper helper, PWDataGridCell widget, string target)
        {
            // Substitutes known macros in a prefixed cell formula with values from the cell and
            // returns literal text. Null comes back when the target is null or unprefixed, or when
            // none of the macros occurs.
            string result = null;
            if ((target != null && (target.StartsWith("=") || target.StartsWith("$"))))
            {
                bool hasRule = false;
                result = target.Substring(1);

                // When the cell context asks for rollback the row number is reduced by one, e.g.
                // row 5 is output as 4. The search uses the original target while replacement
                // works on the text after the marker.
                if (target.IndexOf("GetRowNumber(0)") >= 0)
                {
                    hasRule = true;
                    string rowNumber;
                    CellExecuteContext cellContext = widget.GetContext() as CellExecuteContext;

                    if (cellContext != null && cellContext.NeedRollBackWhileOutputtingRowNumber)
                    {
                        rowNumber = (widget.getRowNumber(0) - 1).ToString();
                    }
                    else
                    {
                        rowNumber = widget.getRowNumber(0).ToString();
                    }
                    result = result.Replace("GetRowNumber(0)", rowNumber.ToString());
                }

                string groupstr = widget.getGroupNumber().ToString();
                if (target.IndexOf("GetGroupNumber(0)") >= 0)
                {
                    hasRule = true;
                    result = result.Replace("GetGroupNumber(0)", groupstr.ToString());
                }

                if (target.IndexOf("GetGroupNumberRowNum(0)") >= 0)
                {
                    string strrownum = widget.getGroupNumberRowNum().ToString();
                    hasRule = true;
                    result = result.Replace("GetGroupNumberRowNum(0)", strrownum.ToString());
                }

                groupstr = widget.GetPageNumber().ToString();
                while (result.IndexOf("GetPageNumber()") >= 0)
                {
                    hasRule = true;
                    result = result.Replace("GetPageNumber()", groupstr.ToString());
                }

                groupstr = widget.GetPageTotal().ToString();
                while (result.IndexOf("GetPageTotal()") >= 0)
                {
                    hasRule = true;
                    result = result.Replace("GetPageTotal()", groupstr.ToString());
                }

                while (result.IndexOf("Now()") >= 0)
                {
                    hasRule = true;
                    result = result.Replace("Now()", DateTime.Now.ToString());
                }

                // When no zone time can be obtained the loop breaks instead of repeating, and the
                // macro text stays in the result.
                while (result.IndexOf("CurrentZoneTime()") >= 0)
                {
                    hasRule = true;
                    string tempResult = GetNowSystemTimeZone(helper);
                    if (!string.IsNullOrWhiteSpace(tempResult))
                    {
                        result = result.Replace("CurrentZoneTime()", tempResult);
                    }
                    else
                    {
                        break;
                    }
                }

                // Turns the substituted text into a value. If DelayVarProvider reports it contains
                // a delayed variable without being one, quotes and " + " joins are removed and the
                // rest is wrapped by makeVarSign; otherwise quotes and every plus sign are
                // removed, including any inside literal text. Example: ="Page "+GetPageNumber() on
                // page 3 becomes "Page "+3 and then Page 3.
                if (hasRule && !DelayVarProvider.isVar(result) && DelayVarProvider.isContainsVar(result))
                {
                    result = result.Replace("\"", "").Replace(" + ", "");
                    return DelayVarProvider.makeVarSign(result);
                }
                else if (hasRule)
                {
                    result = result.Replace("\"", "").Replace("+", "");
                    return result;
                }
                else
                {
                    return null;
                }
            }

            return result;
        }

        /// <summary>
        /// 获取当前系统的时区时间，当前(当前按登录人时区转换后)
        /// </summary>
        /// <param name="helper"></param>
        /// <returns></returns>
        private static string GetNowSystemTimeZone(IWidgetExecuteHelper helper)
        {
            // Returns an empty string unless the helper reaches an engine whose data provider is a
            // BaseDataProvider with a context; then DateTime.Now is converted from the context's
            // system time zone to the current user's zone and formatted with the current culture.
            string result = string.Empty;
            if (helper != null && helper.GetCurPrintEngine() != null && helper.GetCurPrintEngine().CurrentRuntimeModel != null)
            {
                if (helper.GetCurPrintEngine().CurrentRuntimeModel.DataProvider is BaseDataProvider)
                {
                    Context context = (helper.GetCurPrintEngine().CurrentRuntimeModel.DataProvider as BaseDataProvider).Context;
                    if (context != null)
                    {

                        DateTime result01 = context.SystemTimeZone.ConvertTime(DateTime.Now, context.CurrentUserTimeZone);
                        result = result01.ToString();
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// These three statics are shared by every engine instance: Execute resets and updates them
        /// on each run alongside the instance fields, and the static RunFormula reads them to
        /// rename pageTotal.
        /// </summary>
        [Obsolete("废弃，使用静态变量")]
        public static int PageTotalIndex = 1;
        [Obsolete("废弃，使用静态变量")]
        public static bool IsReCountPageNumber = false;
        [Obsolete("废弃，使用静态变量")]
        public static bool IsNewPageNumWhenEconomizePages = false;

        /**
        * 设置数据刷新接受者.
        * @param robber
        */
        public void SetFreshOutputRobber(IFreshOutputRobber robber)
        {
        }

        /// <summary>
        /// 获取和创建脚本执行器
        /// </summary>
        /// <returns></returns>
        private ScriptExecutor GetScriptExecutor()
        {
            if (scriptExecutor == null)
            {
                scriptExecutor = new ScriptExecutor();
            }

            return scriptExecutor;
        }

        /// <summary>
        /// 刷新输出机器人接口.
        /// </summary>        
        public interface IFreshOutputRobber
        {
            /**
             * 刷新输出.
             */
            void rob(Widget.PWPage page);
        }
        /**
     * 创建输出后的父对象.
     * @param parentOfParent 父对象的父对象
     * @param parent 父对象
     * @return 输出后的父对象
     */

        public static TreePath CreateOutputedParent(TreePath parentOfParent, IPrintWidget parent)
        {
            if (parentOfParent == null)
            {
                return new TreePath(parent);
            }
            else
{
                return parentOfParent.PathByAddingChild(parent);
            }
        }

        /// <summary>
        /// 计算打印对象是否动态纸张或分栏纸张
        /// </summary>
        /// <returns>是-返回true；否-返回false</returns>
        internal bool IsDyanmicPaperOrEconomizePaper()
        {
            // A missing model, report model or print info answers true; otherwise true means
            // dynamic paper or horizontally or vertically economized paper.
            if (this.currentRuntimeModel == null)
            {
                return true;
            }
            if (this.currentRuntimeModel.ReportModel == null)
            {
                return true;
            }

            R1PrintInfo printInfo = R1PrintModelHelper.GetPrintInfo(this.currentRuntimeModel.ReportModel);
            if (printInfo == null)
            {
                return true;
            }

            return printInfo.IsDynamicPaper || printInfo.IsHorEconomizePaper || printInfo.IsVerEconomizePaper;
        }

        /// <summary>
        /// 判断是否是分栏页
        /// </summary>
        /// <param name="printInfo"></param>
        /// <returns></returns>
        public bool IsNewPageNumberWhenDifBill(R1PrintInfo printInfo)
        {
            // True only when the print info asks for renumbering by economize paper, the paper is
            // horizontally or vertically economized, and the data provider reports economize-page
            // mode; the provider is read only after the first two checks pass.
            bool isFirstPage = false;
            if (printInfo.IsNewPageNumByEconomizePaper)
            {
                if ((printInfo.IsHorEconomizePaper || printInfo.IsVerEconomizePaper)
                    && this.CurrentRuntimeModel.DataProvider.IsEconomizePage)
                    isFirstPage = true;
            }

            return isFirstPage;
        }

        /// <summary>
        /// 计算是否需要重新计数页码,按页执行重新计算
        /// </summary>
        /// <param name="page">总页</param>
        /// <returns>是-返回true；否-返回false</returns>
        public bool IsNewPageNumber(Widget.PWPage page)
        {
            // Scans only the page's direct children: a data grid with NewPageNumber set gives
            // true, a layout grid is searched recursively, and other widgets are ignored. A null
            // page or one without children gives false.
            bool needNewPageNumber = false;
            if (page != null)
            {
                if (page.GetChildren().Count > 0)
                {
                    foreach (object pwp in page.GetChildren())
                    {
                        if (pwp as PWDataGrid != null)
                        {
                            if (((PWDataGrid)pwp).NewPageNumber)
                            {
                                needNewPageNumber = true;
                                break;
                            }
                        }
                        else if (pwp as PWLayoutGrid != null)
                        {
                            if (this.IsNewPageNumber((PWLayoutGrid)pwp, 1))
                            {
                                needNewPageNumber = true;
                                break;
                            }
                        }
                    }
                }
            }

            return needNewPageNumber;
        }


        /// <summary>
        /// 递归判断行表格是否按页重新计数
        /// </summary>
        /// <param name="page">行表格</param>
        /// <returns>是-返回true；否-返回false</returns>
        private bool IsNewPageNumber(AbstractPrintWidget widget, int deep = 1)
        {
            // Walks every row and cell of a layout grid and skips cells with neither a value nor
            // children. A nested data grid with NewPageNumber set gives true, and nested layout
            // grids recurse through RecursionLimitUtils.Run with a limit of 50 and the current
            // depth passed by reference. Each break leaves only the loop over one cell's children;
            // later cells are still scanned, but a true result is not cleared.
            bool needNewPageNumber = false;
            if (widget as PWLayoutGrid != null)
            {
                PWLayoutGrid layoutGrid = widget as PWLayoutGrid;
                int rowCount = layoutGrid.getRowsCount();
                for (int i = 0; i < rowCount; i++)
                {
                    PWLayoutGridRow pwlgr = layoutGrid.getRow(i);
                    for (int j = 0; j < pwlgr.getCellCount(); j++)
                    {
                        PWLayoutGridCell pwlgc = pwlgr.getCell(j);
                        if (pwlgc != null && ((pwlgc.getCellValue() != null)
                            || (pwlgc.GetChildren() != null && pwlgc.GetChildren().Count > 0)))
                        {
                            if (pwlgc.GetChildren().Count > 0)
                            {
                                foreach (object chi in pwlgc.GetChildren())
                                {
                                    if (chi as PWDataGrid != null)
                                    {
                                        if (((PWDataGrid)chi).NewPageNumber)
                                        {
                                            needNewPageNumber = true;
                                            break;
                                        }
                                    }
                                    else if (chi as PWLayoutGrid != null)
                                    {
                                        int currDepth = deep;
                                        var codeNeedNewPageNumber = RecursionLimitUtils.Run(ref currDepth, 50, () =>
                                        {
                                            return IsNewPageNumber((PWLayoutGrid)chi, currDepth);
                                        }, "R1PrintEngine.IsNewPageNumber");

                                        if (codeNeedNewPageNumber)
                                        {
                                            needNewPageNumber = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (widget as PWDataGrid != null)
            {
                // Given a data grid directly, only its own NewPageNumber flag is read.
                if (((PWDataGrid)widget).NewPageNumber)
                    needNewPageNumber = true;
            }
            return needNewPageNumber;
        }

        /// <summary>
        /// 创建一个新的多列的PWLayoutGrid对象
        /// </summary>
        /// <param name="orginWidget">原始的Widget对象</param>
        /// <param name="splitCount">需要拆分的列数</param>
        /// <param name="value">需要的回写总数的文本值，从后往前赋值，以,分割</param>
        /// <returns>返回新生成的PWLayoutGrid对象</returns>
        public static PWLayoutGrid CreateLayoutGrid(IPrintWidget orginWidget, int splitCount, string value)
        {
            // Builds a one-row layout grid on the original widget's rectangle with splitCount
            // equal columns, each cell styled like the original, and fills the cells from the
            // right with comma-separated values. Column width uses integer division, e.g. width
            // 100 split 3 gives 33 per column and leaves 1 unassigned; a splitCount of 0 throws
            // DivideByZeroException.
            PWLayoutGrid pw = new PWLayoutGrid();
            pw.Rectangle = orginWidget.Rectangle;
            pw.ID = string.Format("{0}_splitCurrecyLayoutGrid", orginWidget.ID);
            pw.WidgetType = "LayoutGrid";
            pw.IsPrintable = true;
            pw.Style = orginWidget.Style;
            PWLayoutGridRow pwlr = pw.addRow();
            pwlr.ID = string.Format("{0}_splitCurrecyLayoutGridRow", orginWidget.ID);
            pwlr.IsPrintable = true;
            pwlr.setHeight(orginWidget.Rectangle.Height);
            int width = orginWidget.Rectangle.Width;
            int itemwidth = width / splitCount;
            for (int i = 0; i < splitCount; i++)
            {
                PWLayoutGridColumn pwlc = pw.addColumn();
                pwlc.ID = string.Format("{0}_splitCurrecyLayoutGridColumn{1}", orginWidget.ID, i);
                pwlc.IsPrintable = true;
                pwlc.setWidth(itemwidth);
            }
            for (int j = 0; j < splitCount; j++)
            {
                PWLayoutGridCell pwlgc = pwlr.getCell(j);
                pwlgc.ID = string.Format("{0}_splitCurrecyLayoutGridCell{1}", orginWidget.ID, j);
                pwlgc.IsPrintable = true;
                pwlgc.Style = orginWidget.Style;
            }
            //按,分隔，回写总数；从后往前回写，不够空着
            if (!string.IsNullOrWhiteSpace(value))
            {
                // Values are assigned right to left: with 3 cells, "1,2,3,4,5" puts 3, 4 and 5
                // into the cells and drops 1 and 2, while "7,8" leaves the first cell empty and
                // fills the others with 7 and 8.
                string[] currencys = value.Split(new char[] { ',' });
                if (currencys.Count() > 0)
                {
                    int curi = pwlr.getCellCount();
                    for (int i = currencys.Count(); i > 0; i--)
                    {
                        string currency = currencys[i - 1];
                        if (curi > 0)
                        {
                            PWLayoutGridCell pwlgc = pwlr.getCell(curi - 1);
                            pwlgc.setCellValue(new Widget.Datagrid.CellValue.CellValueText(currency));
                        }
                        curi--;
                    }
                }
            }
            return pw;
        }

        /// <summary>
        /// Keeps two lists for Execute: widgets whose output is still pending after the last page,
        /// and pagination contexts of widgets that finished, which are relived for the next page or
        /// main record. Both lists ignore duplicate adds.
        /// </summary>
        public class Pagination
        {
            private string temporaryPage;
            public string TemporaryPage
            {
                get { return temporaryPage; }
                set { temporaryPage = value; }
            }
            /**
             * 主数据源名字定义.
             */
            private string mainDataSourceName;

            /**
             * 等到主数据源名字.
             * @return 主数据源名字.
             */

            public string MainDataSourceName
            {
                get { return mainDataSourceName; }
                set { mainDataSourceName = value; }
            }
            public bool IsMainDataSource(string compareDs)
            {
                // Plain string equality, so a null argument matches when no main data source name
                // was set.
                return MainDataSourceName == compareDs;
            }

            /**
             * 分页对象集合.
             */
            private ArrayList paginatingObject = new ArrayList();


            private ArrayList contexts = new ArrayList();

            public void AddPaginatingObject(IPaginationSupport obj)
            {
                if (!paginatingObject.Contains(obj))
                {
                    paginatingObject.Add(obj);
                }
            }

            /**
             * 移除scrolling对象.
             */

            public void RemovePaginatingObject(IPaginationSupport obj)
            {
                paginatingObject.Remove(obj);
            }
            /**
             * 是否是执行分页.
             * @return 分页对象集合大于0为真
             */
            public bool IsPaginateByObject()
            {
                // Any pending widget means the last executed page left output unfinished, which
                // makes Execute request another page.
                return paginatingObject.Count > 0;
            }
            /**
             * 是否是主数据源导致的分页
             * @return
             */

            public bool IsMainDsPaginate()
            {

                // True only when exactly one widget is pending and it reads from the main data
                // source.
                if (paginatingObject.Count == 1)
                {
                    object o = paginatingObject[0];
                    if (o is IDatasourceSupport)
                    {
                        return IsMainDataSource(((IDatasourceSupport)o).getDatasource());
                    }
                }
                return false;
            }
            /**
             * 是否只有Datagrid不是MasterDeatlGrid引起的分页
             * @return
             */

            public bool IsSimpleDatagridPaginate()
            {
                // True only when exactly one widget is pending and it is a simple data grid that
                // supports a data source.
                bool isSimpleDataGrid = false;
                if (paginatingObject.Count == 1)
                {
                    object o = paginatingObject[0];
                    if (o is IDatasourceSupport && o is PWSimpleDataGrid)
                    {
                        isSimpleDataGrid = true;
                    }
                }
                return isSimpleDataGrid;
            }

            /**
             * 注册分页上下文.
             * @param context 分页上下文
             */

            public void RegisterContext(IPaginationContext context)
            {
                // ExecutChildren registers a context when its widget finishes and unregisters it
                // when the widget has output pending again.
                if (!contexts.Contains(context))
                {
                    contexts.Add(context);
                }
            }

            /**
             * 移除分页上下文.
             * @param context 分页上下文
             */

            public void UnregisterContext(IPaginationContext context)
            {
                if (contexts.Contains(context))
                {
                    contexts.Remove(context);
                }
            }

            /**
             * 遍历分页上下文对象集合.
             * @return 分页上下文对象集合（ArrayList）
             */

            public ArrayList IteratorContext()
            {
                // Returns the live list, not a copy; adding or removing contexts while a caller
                // enumerates it makes the ArrayList enumerator throw InvalidOperationException.
                return contexts;
            }

            /**
             * 执行所有分页上下文对象的唤醒方法.
             */

            public void ReliveAll()
            {
                // Execute calls this when it moves to the next main record, so every finished
                // widget can output again for that record.
                foreach (object o in contexts)
                {
                    IPaginationContext context = (IPaginationContext)o;
                    context.Relive();
                }
            }
/**
             * 执行所有分页上下文对象的重置方法.
             */

            public void ResetStateAll()
            {
                // Execute calls this before each page execution.
                foreach (object o in contexts)
                {
                    IPaginationContext context = (IPaginationContext)o;
                    context.ResetState();
                }
            }
        }

        /// <summary>
        /// Gives widgets read access to the engine's runtime model. Most reads catch exceptions and
        /// return a neutral value: null for field values and mappings, false for tests and -1 for
        /// positions and counts. HasNext and IsBOF rethrow KDNotePrintRuntimeException, and the
        /// stay, cursor, row-data, permission and head-source calls have no catch, so their errors
        /// reach the caller.
        /// </summary>
        internal class DataHelper : IDataHelper
        {
            private R1PrintEngine engine;
            public DataHelper(R1PrintEngine engine)
            {
                this.engine = engine;
            }

            /**
             * 取得字段值.
             * @param ds 数据源名字
             * @param field 字段
             * @return 字段值
             */

            public object GetFieldValue(string ds, string field)
            {
                // Same as the three-argument overload with isMerged false.
                return GetFieldValue(ds, field, false);
            }

            /**
             * 取得字段值.
             * @param ds 数据源名字
             * @param field 字段
             * @param isMerged 是否合并单据体数据源
             * @return 字段值
             */

            public object GetFieldValue(string ds, string field, bool isMerged)
            {
                try
                {
                    // Errors are logged with the data source and field names and turned into null,
                    // so the caller gets null instead of an exception.
                    return engine.CurrentRuntimeModel.GetFieldData(ds, field, isMerged);
                }
                catch (Exception e)
                {
                    StringBuilder errorMessage = new StringBuilder(ResManager.LoadKDString("取字段值发生异常。", "002024030007165", SubSystemType.NT));
                    errorMessage.Append(ResManager.LoadKDString("数据源：", "002024030007168", SubSystemType.NT));
                    errorMessage.Append(ds);
                    errorMessage.Append(ResManager.LoadKDString("  字段：", "002024030007171", SubSystemType.NT));
                    errorMessage.Append(field);
                    Kingdee.BOS.Log.Logger.Error(ResManager.LoadKDString("套打:", "002425030027237", Kingdee.BOS.Resource.SubSystemType.NT), errorMessage.ToString(), e);

                    return null;
                }
            }


            public object GetRealFieldValue(string ds, string field, bool isMerged)
            {
                try
                {
                    // Same error handling as GetFieldValue, but the value comes from
                    // GetRealFieldData.
                    return engine.CurrentRuntimeModel.GetRealFieldData(ds, field, isMerged);
                }
                catch (Exception e)
                {
                    StringBuilder errorMessage = new StringBuilder(ResManager.LoadKDString("取字段值发生异常。", "002024030007165", SubSystemType.NT));
                    errorMessage.Append(ResManager.LoadKDString("数据源：", "002024030007168", SubSystemType.NT));
                    errorMessage.Append(ds);
                    errorMessage.Append(ResManager.LoadKDString("  字段：", "002024030007171", SubSystemType.NT));
                    errorMessage.Append(field);
                    Kingdee.BOS.Log.Logger.Error(ResManager.LoadKDString("套打:", "002425030027237", Kingdee.BOS.Resource.SubSystemType.NT), errorMessage.ToString(), e);

                    return null;
                }
            }

            /**
             * 取得原始字段值.
             * @param ds 数据源
             * @param field 字段
             * @param rowDiff 取值位置的行偏移量。以当前行为基准，取下一行时，rowDiff为1；取上一行时，rowDiff为-1。
             * @return 原始字段值
             */

            public object GetOriginalFieldValue(string ds, string field, int rowDiff)
            {
                try
                {
                    // rowDiff is relative to the current row, e.g. 1 for the next row and -1 for
                    // the previous one; errors are logged and give null.
                    return engine.CurrentRuntimeModel.GetOriginalFieldValue(ds, field, rowDiff);
                }
                catch (Exception e)
                {
                    StringBuilder errorMessage = new StringBuilder(ResManager.LoadKDString("取字段值发生异常。", "002024030007165", SubSystemType.NT));
                    errorMessage.Append(ResManager.LoadKDString("数据源：", "002024030007168", SubSystemType.NT));
                    errorMessage.Append(ds);
                    errorMessage.Append(ResManager.LoadKDString("  字段：", "002024030007171", SubSystemType.NT));
                    errorMessage.Append(field);
                    Kingdee.BOS.Log.Logger.Error(ResManager.LoadKDString("套打:", "002425030027237", Kingdee.BOS.Resource.SubSystemType.NT), errorMessage.ToString(), e);

                    return null;
                }
            }


            /**
             * 取上一行字段值.
             * @param ds 数据源
             * @param field 字段
             * @return 字段值
             */

            public object GetPreviousRowFieldValue(string ds, string field)
            {
                try
                {
                    // Errors are logged under the method name and give null.
                    return engine.CurrentRuntimeModel.GetPreviousRowFieldData(ds, field);
                }
                catch (Exception e)
                {
                    Kingdee.BOS.Log.Logger.Error(ResManager.LoadKDString("套打:", "002425030027237", Kingdee.BOS.Resource.SubSystemType.NT), "GetPreviousRowFieldValue()", e);

                    return null;
                }
            }


            /**
             * 取得预计算数据源(下一行的字段).
             * @param ds 数据源
             * @param field 字段
             * @return 字段值
             */

            public object GetPropheticRowFieldData(string ds, string field)
            {
                try
                {
                    // Errors are logged under the method name and give null.
                    return engine.CurrentRuntimeModel.GetPropheticRowFieldData(ds, field);
                }
                catch (Exception e)
                {
                    Kingdee.BOS.Log.Logger.Error(ResManager.LoadKDString("套打:", "002425030027237", Kingdee.BOS.Resource.SubSystemType.NT), "GetPropheticRowFieldData()", e);

                    return null;
                }
            }

            /**
             * 判断字段是否是数字类型.
             * @param ds 数据源
             * @param field 字段
             * @return 为真说明是数字
             */

            public bool IsNumberField(string ds, string field)
            {
                Type fieldType;

                try
                {
                    // Only int, float, double, decimal and long count as numbers; other numeric
                    // types such as short or byte, a null type, or a lookup error give false.
                    fieldType = engine.CurrentRuntimeModel.GetFieldType(ds, field);
                }
                catch (Exception)
                {
                    return false;
                }

                return (fieldType == typeof(int) || fieldType == typeof(float)
                    || fieldType == typeof(double) || fieldType == typeof(decimal) || fieldType==typeof(long));
            }

            /**
             * 判断是否有下一行数据.
             * @param ds 数据源.
             * @return 为真表示有下一行数据
             */

            public bool HasNext(string ds)
            {
                try
                {
                    // KDNotePrintRuntimeException propagates, and Execute does not catch it; any
                    // other error reads as no further row, which in ordinary mode ends page
                    // production.
                    return engine.CurrentRuntimeModel.HasNext(ds);
                }
                catch (KDNotePrintRuntimeException)
                {
                    throw;
                }
                catch (Exception)
                {
                    return false;
                }
            }

            /**
             * 下一个记录.
             * @param ds 数据源
             * @return 布尔值
             */

            public bool Next(string ds)
            {
                try
                {
                    // Any error reads as a failed move.
                    return engine.CurrentRuntimeModel.Next(ds);
                }
                catch (Exception)
                {
                    return false;
                }
            }

            /**
             * 设置停留.
             * @param ds 数据源名字
             * @param isStay 是否停留
             */

            public void SetStay(string ds, bool isStay)
            {
                // Not wrapped in a try block, so errors from the model reach the caller.
                engine.CurrentRuntimeModel.SetStay(ds, isStay);
            }

            /**
             * 是否停留.
             * @param ds 数据源名字
             * @return boolean 是否停留
             */

            public bool GetStay(string ds)
            {
                return engine.CurrentRuntimeModel.GetStay(ds);
            }

            /**
             * 断数据源是否到数据源的尾部
             * @param ds 数据源
             * @return 是否到数据源的尾部
             */

            public bool IsEOF(string ds)
            {
                try
                {
                    // An error reads as not at the end, which in Execute leads to reliving the
                    // context.
                    return engine.CurrentRuntimeModel.IsEOF(ds);
                }
                catch (Exception)
                {
                    return false;
                }
            }


            /**
             * 判数据源是否到数据源的首部.
             * @param ds 数据源
             * @return 是否到数据源的首部
             */

            public bool IsBOF(string ds)
            {
                try
                {
                    return engine.CurrentRuntimeModel.IsBOF(ds);
                }
                catch (KDNotePrintRuntimeException)
                {
                    throw;
                }
                catch (Exception)
                {
                    return false;
                }
            }

            /**
             * 得到该数据源当前游标所停留的位置.
             * @param ds 数据源
             * @return index
             */

            public int GetCurrentPositon(string ds)
            {
                try
                {
                    // -1 signals a failed lookup.
                    return engine.CurrentRuntimeModel.GetCurrentPositon(ds);
                }
                catch (Exception)
                {
                    return -1;
                }
            }

            /**
             * 得到指定数据源中的记录总行数.
             * @param ds 数据源
             * @return 记录行数
             */

            public int GetRowsCount(string ds)
            {
                try
                {
                    return engine.CurrentRuntimeModel.GetRowsCount(ds);
                }
                catch (Exception)
                {
                    return -1;
                }
            }

            /**
             * 得到某个数据源的字段映射关系.
             * @param ds 数据源名
             * @return 字段映射关系（空或错误状态返回null）
             */

            public Hashtable GetFieldMapping(string ds)
            {
                try
                {
                    return engine.CurrentRuntimeModel.GetFieldMapping(ds);
                }
                catch (Exception)
                {
                    return null;
                }
            }
            /**
             * 判断上下文是相关的还是不相关的。<br>
             * 如果是true表示是相关的.
             */

            public bool IsContextRelative()
            {
                // Always false, so the context is reported as unrelated.
                return false;
            }

            /**
             * 取得指定数据源游标当前索引的行对应的数据(只有当主数据源以SQL方式获取,且是相关环境时有效）.
             * @param ds 数据源
             * @return 数据源当前游标所停留的行的数据
             */

            public DataTable GetCurrentRowData(string ds)
            {
                // Passed straight to the model without catching errors.
                return engine.CurrentRuntimeModel.GetCurrentRowData(ds);
            }
            /**
             * 将数据源的游标移动到指定的cursorIndex行
             * @param ds 数据源名
             * @param cursorIndex 指定的行数
             * @return 该行是否存在
             */

            public bool MoveCursor(string ds, int cursorIndex)
            {
                return engine.CurrentRuntimeModel.MoveCursor(ds, cursorIndex);
            }

            /**
             * 判断当前字段是否有权限功能.
             * @param ds
             * @param field
             * @return
             */

            public bool HasPermission(string ds, string field)
            {
                return engine.CurrentRuntimeModel.HasPermission(ds, field);
            }

            /// <summary>
            /// 判断是否是表头/表身内的表头数据源
            /// </summary>
            /// <param name="ds"></param>
            /// <returns></returns>
            public bool IsHeadOrSubHead(string ds)
            {
                // Only a BaseDataProvider can answer; any other provider gives false.
                BaseDataProvider baseDataProvider = engine.currentRuntimeModel.DataProvider as BaseDataProvider;
                if (baseDataProvider == null)
                    return false;
                return baseDataProvider.IsBillHeadOrSubBillHead(ds);
            }
            public object GetFieldValueHandler(string ds, string field, IWidgetFieldOutPut outputObj)
            {
                // Widgets listed in the runtime config's first-row set read through
                // OutputFirstRow; all others read the current row through
                // GetFieldValueHandlerInner.
                if (IsOutputFirstRow(outputObj))
                {
                    return OutputFirstRow(ds, field, outputObj);
                }
                return GetFieldValueHandlerInner(ds, field, outputObj);
            }

            internal bool IsOutputFirstRow(IWidgetFieldOutPut outputObj)
            {
                // False for outputs that are not print widgets, when no config or set is
                // available, or when the ID is not in the set; the ID is converted with
                // ObjectUtils.Object2String before the lookup.
                AbstractPrintWidget widget = outputObj as AbstractPrintWidget;
                if (widget == null)
                {
                    return false;
                }

                HashSet<string> controlRowWidget = null;
                if (engine != null && engine.currentRuntimeModel != null && engine.currentRuntimeModel.ConfigInstance != null)
                {
                    controlRowWidget = RuntimeConfigArgUtil.GetOutputFirstRowCtrlSet(engine.currentRuntimeModel.ConfigInstance);
                }
                if (controlRowWidget == null)
                {
                    return false;
                }
                string wgId = ObjectUtils.Object2String(widget.ID);
                if (controlRowWidget.Contains(wgId))
                    return true;
                return false;
            }

            internal object OutputFirstRow(string ds, string field, IWidgetFieldOutPut outputObj)
            {
                // Exchange is given the engine's execute helper and a FirstRowDataHelper built on
                // this helper, the value is read through the new helper, and UnExchange in finally
                // reverts the exchange even when the read throws.
                DataHelperExchanger exchanger = new DataHelperExchanger();
                object result;
                try
                {
                    FirstRowDataHelper tmpHelper = new FirstRowDataHelper(this);
                    exchanger.Exchange(engine.executeHelper, tmpHelper);
                    result = tmpHelper.GetFieldValueHandlerInner(ds, field, outputObj);
                }
                finally
                {
                    exchanger.UnExchange();
                }
                return result;
            }

            public object GetFieldValueHandlerInner(string ds, string field, IWidgetFieldOutPut outputObj)
            {
                // The raw value goes to the output widget in a SetFieldValueArg together with this
                // helper, and whatever FieldValue holds after SetFieldValue is returned, so the
                // widget can replace it. Without an output widget the raw value is returned.
                object value = GetFieldValue(ds, field);
                if (outputObj != null)
                {
                    SetFieldValueArg arg = new SetFieldValueArg()
                    {
                        DataHelper = this,
                        FieldValue = value,
                    };
                    outputObj.SetFieldValue(arg);
                    return arg.FieldValue;
                }
                return value;
            }

            public bool IsDataSourceEmpty(string dataSource)
            {
                try
                {
                    // Errors are logged and reported as not empty.
                    return engine.CurrentRuntimeModel.IsDataSourceEmpty(dataSource);
                }
                catch (Exception ex)
                {
                    Kingdee.BOS.Log.Logger.Error("BOS", "DataHelper.IsDataSourceEmpty", ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// Callbacks that widgets use while executing: laying out and executing child widgets,
        /// evaluating formula macros, recording output widgets by ID on the engine, and reaching
        /// the engine, its data helper, the delayed-variable provider and one data-usage context
        /// shared by all pages of the engine.
        /// </summary>
        public class ExecuteHelper : IWidgetExecuteHelper
        {
            private IDataHelper dataHelper;
            /**
             * 变量说明器
             */
            private DelayVarProvider delayVarProvider;



            /**
             * 打印引擎.
             */
            public R1PrintEngine r1PrintEngine;
            private DataUsingContext dataUsingContext = new DataUsingContext();

            public ExecuteHelper(R1PrintEngine engine)
            {

                r1PrintEngine = engine;
                // The data helper is created for the same engine, so both helpers read the same
                // runtime model.
                dataHelper = new R1PrintEngine.DataHelper(engine);
            }
            /**
               * 数据里辅助者.
               */
            public IDataHelper DataHelper
            {
                get { return dataHelper; }
                set { dataHelper = value; }
            }


            /**
             * 输出部件Id标识.
             * @param widget 输出部件.
             */

            public void MarkOutputId(IPrintWidget widget)
            {

                // Replaces any widget already recorded under this ID, since Hashtable.Add throws
                // on a duplicate key; Execute clears the table once a page is no longer over full.
                if (r1PrintEngine.outputWidgets[widget.ID] != null)
                {
                    r1PrintEngine.outputWidgets.Remove(widget.ID);
                }

                r1PrintEngine.outputWidgets.Add(widget.ID, widget);
            }

            /**
             * 执行部件脚本.
             * @param widget 对象ID
             * @param type 脚本类型（前处理|后处理）
             */

            public void RunScript(IPrintWidget widget, int type)
            {
                string script;

                // Only the pre and post script types are accepted; any other type throws before
                // the script text is read, and an empty script does nothing.
                if (type == IWidgetExecuteHelperConst.ScriptType_Pre)
                {
                    script = widget.PreScript;
                }
                else if (type == IWidgetExecuteHelperConst.ScriptType_Post)
                {
                    script = widget.Script;
                }

                else
                {
                    throw new Exception(ResManager.LoadKDString("错误的参数", "002024030007174", SubSystemType.NT));
                }

                if (!string.IsNullOrEmpty(script))
                {
                    try
                    {
                    }
                    catch (Exception e)
                    {
                        StringBuilder exceptionMessage = new StringBuilder();
                        exceptionMessage.Append((type == IWidgetExecuteHelperConst.ScriptType_Pre ? ResManager.LoadKDString("前处理", "002024030007177", SubSystemType.NT) : ResManager.LoadKDString("后处理", "002024030007180", SubSystemType.NT)));
                        exceptionMessage.Append(ResManager.LoadKDString("脚本执行错误，对象ID：", "002024030007183", SubSystemType.NT) + widget.ID);
                        exceptionMessage.Append(ResManager.LoadKDString("，脚本：", "002024030007186", SubSystemType.NT) + script);
                        Kingdee.BOS.Log.Logger.Error(ResManager.LoadKDString("套打:", "002425030027237", Kingdee.BOS.Resource.SubSystemType.NT), exceptionMessage.ToString(), e);

                    }
                }
            }
            /**
             * 执行公式.
             *
             * @param widget 对象ID
             * @param formula 公式
             * @return 公式执行结果
             */

            public object RunFormula(IPrintWidget widget, string formula)
            {
                // Substitutes page-number, page-total, Now() and CurrentZoneTime() macros and
                // returns literal text, or null when the formula is blank, has none of these
                // macros or fails. Number and total are read from the widget before any search, so
                // a widget that is not an AbstractPrintWidget fails the cast, is logged and yields
                // null. The final conversion matches the static cell overload: makeVarSign for
                // delayed-variable text, otherwise quotes and every plus sign are removed.
                if (!string.IsNullOrWhiteSpace(formula))
                {
                    //增加计算公式中变量和表达式的处理
                    //如果返回的值为null，则表示公式不可执行
                    try
                    {
                        bool hasRule = false;

                        object result = ((AbstractPrintWidget)widget).GetPageNumber();
                        while (formula.IndexOf("GetPageNumber()") >= 0)
                        {
                            hasRule = true;
                            formula = formula.Replace("GetPageNumber()", result.ToString());
                        }

                        result = ((AbstractPrintWidget)widget).GetPageTotal();
                        while (formula.IndexOf("GetPageTotal()") >= 0)
                        {
                            hasRule = true;
                            formula = formula.Replace("GetPageTotal()", result.ToString());
                        }
                        while (formula.IndexOf("Now()") >= 0)
                        {

                            hasRule = true;
                            formula = formula.Replace("Now()", DateTime.Now.ToString());
                        }

                        // When no zone time can be obtained the loop breaks instead of repeating,
                        // and the macro text stays in the formula.
                        while (formula.IndexOf("CurrentZoneTime()") >= 0)
                        {
                            hasRule = true;
                            string tempResult = R1PrintEngine.GetNowSystemTimeZone(this);
                            if (!string.IsNullOrWhiteSpace(tempResult))
                            {
                                formula = formula.Replace("CurrentZoneTime()", tempResult);
                            }
                            else
                            {
                                break;
                            }
                        }

                        if (hasRule && !DelayVarProvider.isVar(formula) && DelayVarProvider.isContainsVar(formula))
                        {
                            formula = formula.Replace("\"", "").Replace(" + ", "");
                            return DelayVarProvider.makeVarSign(formula);
                        }
                        else if (hasRule)
                        {
                            formula = formula.Replace("\"", "").Replace("+", "");
                            return formula;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    catch (Exception e)
                    {
                        Kingdee.BOS.Log.Logger.Error(ResManager.LoadKDString("套打:", "002425030027237", Kingdee.BOS.Resource.SubSystemType.NT), ResManager.LoadKDString("公式执行错误，对象ID：", "002024030027251", SubSystemType.NT) + widget.ID, e);

                    }
                }


                return null;
            }


            public object RunFormulaIncludingPageTotal(IPrintWidget widget, string target)
            {
                return r1PrintEngine.RunFormulaByInstance(this, widget, target);
            }


            /**
             * 执行子级对象.
             * @param widgetContainer 输入的对象容器
             * @param outputWidgetContainer 输出的对象容器
             */

            public void ExecutChildren(IPrintWidgetContainer widgetContainer,
                    IPrintWidgetContainer outputWidgetContainer)
            {
                // Executes a container's children into its output container in two passes. Plain
                // widgets run first in design order and are added at once; widgets that paginate
                // or contain others are deferred, with the one bound to the main data source moved
                // to the end. The deferred pass spaces growing data grids below each other, adds
                // the results and updates the engine's Pagination registry depending on whether
                // each widget finished.
                if (!widgetContainer.HasChildren())
                {
                    return;
                }

                //主数据源放最后处理
                IPrintWidget masterOutput = null;


                IList listLaterExec = new ArrayList();

                //是否外层已执行
                bool hasTempWidgetExecuted = false;

                
                foreach (object o in widgetContainer.GetChildren())
                {
                    IPrintWidget child = (IPrintWidget)o;

                    // Grids marked ForceToDead on an earlier page are skipped entirely.
                    if (child is IPaginationSupport || child is IPrintWidgetContainer)
                    {
                        //执行分页对象.
                        if (child is PWDataGrid && ((PWDataGrid)child).ForceToDead)
                        {
                            continue;
                        }
                        if (child is IDatasourceSupport)
                        {
                            if (r1PrintEngine.PaginationObject.IsMainDataSource(((IDatasourceSupport)child).getDatasource()))
                            {
                                masterOutput = child;
                                continue;
                            }
                        }
                        listLaterExec.Add(child);
                    }
                    else
                    {
                        // Container links are set before execution so the child can find its
                        // design and output parents.
                        child.WidgetContainer = widgetContainer;
                        child.OutputWidgetContainer = outputWidgetContainer;
                        //执行打印对象.
                        IPrintWidget output = ExecutWidget(outputWidgetContainer, child, -1);
                        // A currency widget with splitting enabled and a positive split count is
                        // executed first for its text, then replaced by a layout grid built by
                        // CreateLayoutGrid from that text and executed in its place; e.g. text
                        // "1,2,3" in 4 cells leaves the first cell empty.
                        if (output is PWCurrency)
                        {
                            if ((output as PWCurrency).getFormatDescription().IsCurrencySplit)
                            {
                                int split = (output as PWCurrency).CurrencySplitCount;
                                if (split > 0)
                                {
                                    string value = ((AbstractPrintWidgetText)output).getOutputText();
                                    PWLayoutGrid pw = CreateLayoutGrid(child, split, value);
                                    pw.WidgetContainer = widgetContainer;
                                    pw.OutputWidgetContainer = outputWidgetContainer;
                                    output = ExecutWidget(outputWidgetContainer, pw, -1);
                                }

                            }
                        }
                        else if (child is PWText)
                        {
                            // A text inside a layout-grid cell that still has content left marks
                            // the container's children as paginating, which keeps the flag from
                            // being cleared after this pass.
                            if (widgetContainer != null && widgetContainer.GetContext() != null)
                            {
                                ExecuteContext container = widgetContainer.GetContext();
                                if (container != null && container is LayoutGridCellExecuteContext)
                                {
                                    PWLayoutGridCell cell = child.WidgetContainer as PWLayoutGridCell;
                                    if (cell != null && cell.isRemainContent())
                                    {
                                        widgetContainer.GetContext().setChildrenPaginating(true);
                                        hasTempWidgetExecuted = true;
                                    }

                                }
                            }

                        }


                        outputWidgetContainer.AddChild(output);
                    }
                }

                // 最后处理主数据源.
                if (masterOutput != null)
                {
                    listLaterExec.Add(masterOutput);
                }

                // Cleared only when no text set it in the first pass; deferred widgets below can
                // set it again.
                if (hasTempWidgetExecuted == false) widgetContainer.GetContext().setChildrenPaginating(false);

                if (listLaterExec.Count > 0)
                {
                    // lastOutputBottom is the output bottom of the last deferred data grid, and
                    // dataGridLastOutputPosY and dataGridLastOutputHeight are that grid's design
                    // top and height; alreadyUsedHeight stays -1 until a data grid has been
                    // output. Example: a grid designed at Y 100 with height 50 outputs with height
                    // 200, so lastOutputBottom is 300, and a next child designed at Y 170 gets 300
                    // + 170 - 100 - 50 = 320.
                    int lastOutputBottom = 0;
                    int dataGridLastOutputPosY = 0;
                    int dataGridLastOutputHeight = 0;
                    bool intelReplicateLine = false;
                    int alreadyUsedHeight = -1;
                    foreach (object o1 in listLaterExec)
                    {
                        // Once a widget with output pending and no repeat-at-page rows is met, the
                        // remaining deferred widgets, including the main-source one at the end,
                        // are not executed for this page.
                        if (intelReplicateLine)
                        {
                            break;
                        }
                        IPrintWidget child = (IPrintWidget)o1;
                        if (lastOutputBottom > 0)
                        {
                            alreadyUsedHeight = lastOutputBottom + child.Rectangle.Y - dataGridLastOutputPosY - dataGridLastOutputHeight;
                        }
                        int currDataGridLastOutputPosY = child.Rectangle.Y;
                        int currLastOutputHeight = child.Rectangle.Height;

                        IPrintWidget output = ExecutWidget(outputWidgetContainer, child, alreadyUsedHeight);

                        if (output is PWDataGrid)
                        {
                            // A later data grid is moved down to keep its design gap below the
                            // grown grid: with the numbers above and an output Y of 170 the gap is
                            // 20, so its Y becomes 320. The first grid is not moved because
                            // lastOutputBottom is still 0. The owner's OverHeight grows by how far
                            // the grid exceeded its design height, 150 in the example.
                            int outputInterval = output.Rectangle.Y - dataGridLastOutputPosY - dataGridLastOutputHeight;
                            if (lastOutputBottom != 0 && outputInterval > 0)
                            {
                                Point point1 = new Point(output.Rectangle.X, lastOutputBottom + outputInterval);
                                output.Rectangle = new Rectangle(point1, output.Rectangle.Size);
                            }
                            dataGridLastOutputPosY = currDataGridLastOutputPosY;
                            dataGridLastOutputHeight = currLastOutputHeight;
                            lastOutputBottom = output.Rectangle.Y + output.Rectangle.Height;

                            (widgetContainer as AbstractPrintWidget).GetContext().getOwner().OverHeight += output.Rectangle.Height - currLastOutputHeight;

                        }
                        if (output is PWSimpleDataGrid)
                        {
                            // A simple data grid is added only if some cell has output text or a
                            // non-blank child; a grid whose rows are all blank is left out of the
                            // output, though its pagination state is still updated below.
                            bool isAllLineBlank = true;
                            foreach (AbstractPWSimpleDataGridRow pwrow in (output as PWSimpleDataGrid).getOutputRows())
                            {
                                foreach (int cellindex in pwrow.RowCells.Keys)
                                {
                                    PWSimpleDataGridCell cell = pwrow.getCell(cellindex);
                                    if (cell == null)
                                    {
                                        continue;
                                    }
                                    string text = cell.getOutputText();
                                    if (!string.IsNullOrEmpty(text))
                                    {
                                        isAllLineBlank = false;
                                        break;
                                    }
                                    if (!IsSimpleDataGridCellChildrenBlank(cell))
                                    {
                                        isAllLineBlank = false;
                                        break;
                                    }

                                }
                            }
                            if (!isAllLineBlank)
                            {
                                outputWidgetContainer.AddChild(output);
                            }

                        }
                        else
                        {
                            outputWidgetContainer.AddChild(output);
                        }

                        // A finished widget leaves the pending list, its context joins the
                        // registry so Execute can relive it later, and the context is marked dead;
                        // in non-economize mode a finished data grid that shares the deferred list
                        // with another data grid is flagged ForceToDead, so later pages skip it.
                        // An unfinished widget is added to the pending list, its context leaves
                        // the registry, and the container is marked as having paginating children.
                        if (child is IPaginationSupport)
                        {
                            IPaginationSupport pagenationObject = (IPaginationSupport)child;
                            IPaginationContext outputContext = (IPaginationContext)child.GetContext();
                            if (pagenationObject.IsOutputEnd())
                            {
                                r1PrintEngine.PaginationObject.RemovePaginatingObject(pagenationObject);


                                //子对象输出结束后，加入到context，共main数据源context来控制倒序输出
                                r1PrintEngine.PaginationObject.RegisterContext(outputContext);


                                outputContext.Dead();
                                //如果是普通打印模式，不是跳转页，处理最后一行空白问题
                                if (child is PWDataGrid)
                                {
                                    if (!r1PrintEngine.currentRuntimeModel.DataProvider.IsEconomizePage)
                                    {

                                        //将循环的Datagrid后续强制终结。
                                        if (IsMultDatagridInParent(listLaterExec))
                                        {
                                            (child as PWDataGrid).ForceToDead = true;
                                        }
                                    }
                                }

                            }
                            else
                            {
                                //确认最后一行是否股票行，是否需要逆序反复输出
                                if (!IsDataGridRepeatPage(child))
                                {
                                    intelReplicateLine = true;
                                }

                                r1PrintEngine.PaginationObject.AddPaginatingObject(pagenationObject);
                                r1PrintEngine.PaginationObject.UnregisterContext(outputContext);
                                widgetContainer.GetContext().setChildrenPaginating(true);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// 执行Widget
            /// </summary>
            /// <param name="parent">Widget的容器对象</param>
            /// <param name="widget">Widget对象</param>
            /// <returns>Widget执行结果</returns>
            private IPrintWidget ExecutWidget(IPrintWidgetContainer parent, IPrintWidget widget, int alreadyUsedHeight = -1)
            {
                // Prepares the child's context from the parent before running it: container size,
                // owner, height already used above it, whether and how far it may grow (from the
                // parent when it supports height adjustment, otherwise no growth with the
                // container height as limit), the path of outputted parents and the parent's data
                // helper. A parent that is an AbstractPrintWidget gets BeforeExecute with the
                // child first.
                ExecuteContext pc = widget.GetContext();
                Rectangle containerRect = parent.Rectangle;
                pc.setContainerHeight(containerRect.Height);
                pc.setContainerWidth(containerRect.Width);
                pc.setOwner(parent.GetContext().getOwner());
                pc.AlreadyUsedHeight = alreadyUsedHeight;
                if (parent is IAdjustHeightSupport)
                {
                    IAdjustHeightSupport p = (IAdjustHeightSupport)parent;
                    pc.setAdjustHeight(p.isAdjustHeight());
                    pc.setMaxHeightToAdjust(p.getMaxHeightToAdjust());
                    if (p.isAdjustHeight())
                    {
                        pc.SetPictureNotAdjustHeight(p.GetPicturNotAdjustHeight());
                    }
                }
                else
                {
                    pc.setAdjustHeight(false);
                    pc.setMaxHeightToAdjust(containerRect.Height);
                }



                pc.setOutputedParent(CreateOutputedParent(parent.GetOutputedParent(), parent));
                pc.passContextDataHelper(parent.GetContext());

                if (parent is AbstractPrintWidget)
                {
                    AbstractPrintWidget abstractParent = parent as AbstractPrintWidget;
                    AbstractPrintWidget.BeforeExecuteArg arg = new AbstractPrintWidget.BeforeExecuteArg()
                    {
                        DesignChildWidget = widget,
                    };
                    abstractParent.BeforeExecute(arg);
                }

                IPrintWidget output = widget.Execute(this);

                return output;
            }

            /**
             * 获取延迟变量相关的实现.
             * @return 延迟变量相关
             */
            public DelayVarProvider GetDelayVarProvider()
            {
                // Throws when no provider was set; Execute calls this at its start, so
                // SetDelayVarProvider has to come first.
                if (delayVarProvider == null)
                {
                    throw new Exception(ResManager.LoadKDString("必须由外部传入一个打印框架知道的延迟变量提供者", "002024030007189", SubSystemType.NT));
                }
                return delayVarProvider;
            }

            /**
             * 外部设置延迟变量相关
             * @param dvp
             */

            public void SetDelayVarProvider(DelayVarProvider dvp)
            {
                delayVarProvider = dvp;
            }

            /**
             * 得到数据使用上下文
             * @return
             */

            public DataUsingContext GetDataContext()
            {
                return dataUsingContext;
            }

            /**
             * 是否包含两个及以上的PWDataGrid的父控件
             * @param listLaterExec
             * @return
             */
            private bool IsMultDatagridInParent(IList listLaterExec)
            {
                // True only with two or more PWDataGrid entries; a null list counts as none.
                int count = 0;
                if (listLaterExec != null)
                {
                    foreach (object o in listLaterExec)
                    {
                        if (o is PWDataGrid)
                        {
                            count++;
                        }
                    }
                }
                return count >= 2;
            }

            private bool IsDataGridRepeatPage(IPrintWidget child)
            {
                // True when any detail row of a data grid has getRepeatAtPage above 0; the !ret
                // guard keeps the first true. Non-grids give false, which makes ExecutChildren
                // stop its deferred pass when such a widget is left unfinished.
                bool ret = false;
                if (child is PWDataGrid)
                {
                    PWDataGrid pdataGrid = child as PWDataGrid;
                    for (int i = 0; i < pdataGrid.getRowsCount(); i++)
                    {
                        AbstractPWDataGridRow prow = pdataGrid.getRow(i);
                        if (prow is PWDetailRow && !ret)
                        {
                            ret = (prow as PWDetailRow).getRepeatAtPage() > 0;
                        }

                    }
                }
                return ret;
            }

            public bool GetIsExportRunTime()
            {
                // Reads through the engine and model without null checks.
                return r1PrintEngine.CurrentRuntimeModel.IsExportRunTime;
            }
            public R1PrintEngine GetCurPrintEngine()
            {
                return r1PrintEngine;
            }

            public bool GetIsPrintWithImage()
            {
                // False when engine, model or config is missing; otherwise the value of the
                // NotePrint_Export_PrintWithImage variable from the runtime config.
                bool value = false;
                if (r1PrintEngine == null)
                    return false;

                if (r1PrintEngine.currentRuntimeModel == null)
                    return false;
                if (r1PrintEngine.currentRuntimeModel.ConfigInstance == null)
                    return false;

                RuntimeConfig instance = r1PrintEngine.currentRuntimeModel.ConfigInstance;
                instance.GetVariable("NotePrint_Export_PrintWithImage", out value);

                return value;
            }

            /// <summary>
            /// 判断单元格子对象是否空白
            /// </summary>
            /// <param name="outputCell"></param>
            /// <returns></returns>
            private bool IsSimpleDataGridCellChildrenBlank(PWSimpleDataGridCell outputCell)
            {
                // A null cell counts as blank. Only text, adjusting text, currency, barcode,
                // picture and e-signature children are inspected; the first with a non-blank
                // output value makes the cell non-blank, and children of any other type do not
                // change the result.
                bool isblank = true;
                if (outputCell == null)
                {
                    return isblank;
                }
                if (outputCell.GetChildren() != null)
                {
                    IList chilList = outputCell.GetChildren();
                    foreach (object chi in chilList)
                    {
                        if (chi == null)
                        {
                            continue;
                        }
                        else if (chi is PWText || chi is PWAdjustHeightText || chi is PWCurrency)
                        {
                            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace((chi as AbstractPrintWidgetText).getOutputValue()))
                            {
                                isblank = false;
                                break;
                            }

                        }
                        //图片和条码为必然执行打印行，所以为玩空白行
                        else if (chi is PWBarcode)
                        {
                            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace((chi as PWBarcode).getOutputValue()))
                            {
                                isblank = false;
                                break;
                            }
                        }
                        else if (chi is PWPicture)
                        {
                            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace((chi as PWPicture).getOutputValue()))
                            {
                                isblank = false;
                                break;
                            }
                        }
                        else if (chi is PWESignature)
                        {
                            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace((chi as PWESignature).getValue()))
                            {
                                isblank = false;
                                break;
                            }
                        }
                    }
                }
                return isblank;
            }
        }
    }
}
