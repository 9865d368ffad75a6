/*
 * Turns a runtime report model into pages and serves them by index to a print job. Generate builds
 * a fresh R1PrintEngine for each run, gives it the force-stop page count, the shared
 * delay-variable provider and custom page numbering, and runs it. The engine reports each finished
 * page to a listener, by default the nested EngineListener, which forwards pages as they are or,
 * in economy paper mode, buffers them and packs several onto one body-sized sheet. Pages go into a
 * lazily created SyncPageList that Get reads under a lock, and Finish closes that list so readers
 * see the end. Failures and debug text become a prompt page instead of an exception.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.View;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.Util;
using Kingdee.BOS.NotePrinting.Model;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Browser
{
    /// <summary>
    /// Serves two roles at once: it produces pages through Generate and hands them out through Get,
    /// both backed by the same page list.
    /// </summary>
    public class R1PrintPageProvider : Ctrl.Print.PrintJob.IPageProvider, Kingdee.BOS.NotePrinting.ZENTEDEX.Form2.UI.INotePageProvider
    {
        public R1PrintPageProvider() : base()
        {

        }
        public R1PrintPageProvider(bool isBackgroundPrint) : this()
        {
            this.isBackgroundPrintTask = isBackgroundPrint;
        }

        /// <summary>
        /// Gaps between packed pages in pixels, converted from VerPageSpace and HorPageSpace in
        /// Generate. Each is updated only when its economy flag is on; otherwise it keeps its last
        /// value, which is 0 at first.
        /// </summary>
        private int _verDistance = 0;
        private int _horDistance = 0;
        public bool IsVerEconomizePage
        {
            get
            {
                return _isVerEconomizePage;
            }
        }

        public bool IsHorEconomizePage
        {
            get
            {
                return _isHorEconomizePage;
            }
        }

        public int VerDistance
        {
            get
            {
                return _verDistance;
            }
        }

        public int HorDistance
        {
            get
            {
                return _horDistance;
            }
        }

        /// <summary>
        /// Answers true when the page list cannot be created, so callers then treat the provider as
        /// unable to take more pages.
        /// </summary>
        internal bool IsPageListFull
        {
            get
            {
                Ctrl.Print.Util.SyncPageList list = GetLogicList();
                if (list != null)
                    return logicPageList.IsFull;
                return true;
            }
        }

        private Ctrl.Print.Util.SyncPageList logicPageList;

        /// <summary>
        /// Creates the page list on first use and reuses it afterwards. An IOException during
        /// creation yields null and leaves the field unset, so the next call tries again.
        /// </summary>
        private Ctrl.Print.Util.SyncPageList GetLogicList()
        {
            if (logicPageList == null)
            {
                try
                {
                    logicPageList = CreatePageList();
                }
                catch (System.IO.IOException ioe)
                {
                    return null;
                }
            }
            return logicPageList;
        }

        /// <summary>
        /// Background print tasks build the list from forceStopPages, interactive ones from the
        /// configured MaxNotePrintPage. The value is read only when a list is created, so
        /// SetPagesOfForceStop has to run before the list is first touched for it to affect the
        /// list.
        /// </summary>
        private Ctrl.Print.Util.SyncPageList CreatePageList() {
            if (isBackgroundPrintTask)
                return new Ctrl.Print.Util.SyncPageList(forceStopPages);
            else
                return new Ctrl.Print.Util.SyncPageList(KDConfiguration.Current.MaxNotePrintPage);
        }

        internal R1PrintEngine engine = null;

        /// <summary>
        /// Setting a non-null engine also records it in LastRuntimeEngine; setting null, as
        /// Generate does after each run, clears only Engine.
        /// </summary>
        internal R1PrintEngine Engine
        {
            get { return this.engine; }
            set {
                engine = value;
                if (engine != null)
                {
                    LastRuntimeEngine = engine;
                }
            }
        }

        /// <summary>
        /// Keeps the most recent engine after Engine is cleared, so that engine stays reachable
        /// once a run has ended.
        /// </summary>
        internal R1PrintEngine LastRuntimeEngine { get; set; } 

        private bool _isVerEconomizePage;
        private bool _isHorEconomizePage;
        
        /// <summary>
        /// Packs the loose arguments into an R1PrintGenerateParam, leaving CustomPageNumParam
        /// unset, and runs the main overload.
        /// </summary>
        internal void Generate(RuntimeModel runtimeModel, int pageWidth, int pageHeight, IR1PrintEngineListener engineListener) {
            R1PrintGenerateParam generateParamObj = new R1PrintGenerateParam();
            generateParamObj.RuntimeModel = runtimeModel;
            generateParamObj.PageWidth = pageWidth;
            generateParamObj.PageHeight = pageHeight;
            generateParamObj.EngineListener = engineListener;
            Generate(generateParamObj);
         }

        /// <summary>
        /// Runs one full generation: it reads the economy settings from the report's print info,
        /// then creates, configures and executes a new engine, and finally drops it. Any exception
        /// from the run is caught here and shown as a prompt page, so callers see the outcome only
        /// through the page list.
        /// </summary>
        internal void Generate(R1PrintGenerateParam r1PrintGenerateParam) {
            RuntimeModel runtimeModel = r1PrintGenerateParam.RuntimeModel;
            int pageWidth = r1PrintGenerateParam.PageWidth;
            int pageHeight = r1PrintGenerateParam.PageHeight;
            IR1PrintEngineListener engineListener = r1PrintGenerateParam.EngineListener;
           
            // Advances the shared delay-variable provider before the new engine receives it.
            GetDelayVarProvider().RunNextInst();
            R1PrintInfo info = R1PrintModelHelper.GetPrintInfo(runtimeModel.ReportModel);
            _isVerEconomizePage = info.IsVerEconomizePaper;
            if (_isVerEconomizePage) {
                _verDistance = ReportOne.Common.Utils.Util.lom2Pixel(info.VerPageSpace);
            }
            _isHorEconomizePage = info.IsHorEconomizePaper;
            if (_isHorEconomizePage) {
                _horDistance = ReportOne.Common.Utils.Util.lom2Pixel(info.HorPageSpace);
            }
            // Without a caller-supplied listener, the nested EngineListener is used, sized from
            // the same page height and width that Execute receives.
            if (engineListener == null)
            {
                engineListener = new EngineListener(this, pageHeight, pageWidth);
            }  
            this.Engine = new R1PrintEngine(runtimeModel, engineListener);
            // The engine is configured before Execute, and forceStopPages is passed as it stands
            // at this moment.
            this.Engine.SetPagesOfForceStop(forceStopPages);
            this.Engine.SetDelayVarProvider(GetDelayVarProvider());
            this.Engine.SetCustomPageNumParam(r1PrintGenerateParam.CustomPageNumParam);
            

            try
            {
                // The engine calls back into the listener for each page during Execute, so with
                // the default listener pages reach the list while this call runs.
                this.Engine.Execute(pageWidth, pageHeight);

                // When the run collected debug text, a new empty page list replaces the old one,
                // which discards every page already produced. The debug text then becomes the only
                // page, and Finish closes the new list.
                if (runtimeModel.ConfigInstance != null
                    && runtimeModel.ConfigInstance.DebugMsgBuilder.Length > 0)
                {
                    //清除已经输出的模版
                    logicPageList = CreatePageList();
                    AddExceptionPromptPage(runtimeModel, pageWidth, pageHeight,
                                            runtimeModel.ConfigInstance.DebugMsgBuilder.ToString(), null);

                    Finish();//一定要加输出完成的标识
                }
                
            }
            catch (Exception e)
            {
                // Three cases pick the prompt text. If e's InnerException is a
                // KDNotePrintRuntimeException, the prompt shows that exception's message and its
                // inner message, with the inner exception's stack trace. If e itself is a
                // KDNotePrintRuntimeException with an inner exception, the prompt shows both
                // messages and the inner stack trace. Anything else shows its own message and
                // stack trace.
                KDNotePrintRuntimeException ke = e.InnerException as KDNotePrintRuntimeException;
                if (ke != null)
                {
                    AddExceptionPromptPage(runtimeModel, pageWidth, pageHeight
                        , string.Format("Error Message: {0}\r\n{1}", ke.Message, ke.InnerException == null ? string.Empty : ke.InnerException.Message)
                        , ke.InnerException == null ? string.Empty : ExceptionUtils.GetExceptionStackTrace(ke.InnerException));
                }
                else
                {
                    ke = e as KDNotePrintRuntimeException;
                    if (ke != null && ke.InnerException != null)
                    {
                        AddExceptionPromptPage(runtimeModel, pageWidth, pageHeight
                                                , string.Format("Error Message: {0}\r\nInnerException Message:{1}", ke.Message, ke.InnerException.Message)
                                                , Kingdee.BOS.Util.ExceptionUtils.GetExceptionStackTrace(e.InnerException));
                    }
                    else
                    {
                        AddExceptionPromptPage(runtimeModel, pageWidth, pageHeight
                                                , e.Message
                                                , Kingdee.BOS.Util.ExceptionUtils.GetExceptionStackTrace(e));
                    }
                }
                // With the default listener this flushes buffered economy pages and closes the
                // list, unless its CancelEndOutput is set. Any buffered pages therefore land after
                // the prompt page.
                engineListener.EndOutput();
                Kingdee.BOS.Log.Logger.Error(Kingdee.BOS.Resource.ResManager.LoadKDString("套打:", "002425030027237", Kingdee.BOS.Resource.SubSystemType.K3FORMCOMMON, new object[0]), Kingdee.BOS.Resource.ResManager.LoadKDString("执行异常", "002024030027249", Kingdee.BOS.Resource.SubSystemType.K3FORMCOMMON), e);
            }
            // Clearing Engine after each run makes a later ForceStop do nothing until the next run
            // starts.
            this.Engine = null;
             
        }
        

        public void Generate(RuntimeModel runtimeModel, int pageWidth, int pageHeight)
        {
            Generate(runtimeModel, pageWidth, pageHeight, null);
        }

        /// <summary>
        /// Closes the page list, so readers waiting for more pages see the output as complete.
        /// </summary>
        public void ErrorForceStopped() {//错误强制停止 
            Finish();
        }

        /// <summary>
        /// Affects only a run in progress; between runs Engine is null.
        /// </summary>
        public void ForceStop()
        {
            if (Engine != null)
            {
                Engine.ForceStop();
            }
        }
        
        /// <summary>
        /// 强制停止
        /// </summary>
        private int forceStopPages = 0;

        /// <summary>
        /// 当前是否为后台打印任务
        /// </summary>
        private bool isBackgroundPrintTask = false;

        /// <summary>
        /// Also handed to each new engine in Generate.
        /// </summary>
        public void SetPagesOfForceStop(int n)
        {
            this.forceStopPages = n;
        }

        /// <summary>
        /// Builds one page holding a left- and top-aligned, wrapping label and adds it to the page
        /// list. The label text is the localized error header with the prompt, followed by a line
        /// break and the stack trace. A null stack trace adds nothing after the line break.
        /// </summary>
        private void AddExceptionPromptPage(RuntimeModel model, int pageWidth, int pageHeight,string prompt, string stackTrace) {
            R1PrintInfo printInfo = R1PrintModelHelper.GetPrintInfo(model.ReportModel);
            Size size = printInfo.GetPrintableAreaSize();
            int width = ReportOne.Common.Utils.Util.lom2Pixel(pageWidth);
            int height = 0; 
            // On dynamic paper the height passed in may be int.MaxValue, as Generater sends, so
            // the printable-area height is used instead; fixed paper uses pageHeight. Both sizes
            // are converted with lom2Pixel.
            if (printInfo.IsDynamicPaper)
            {
                height = ReportOne.Common.Utils.Util.lom2Pixel(size.Height);
            }else
            {
                height = ReportOne.Common.Utils.Util.lom2Pixel(pageHeight);
            }
            //创建页面
            StyleAttributes sa = Styles.getDefaultSA();
            sa.setHorizontalAlign(HorizontalAlignment.LEFT);
            sa.setVerticalAlign(VerticalAlignment.TOP);
            sa.setWrapText(true);
            Style style = Styles.getStyle(sa);
            R1PLabelCell promptLabel = new R1PLabelCell();
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(Kingdee.BOS.Resource.ResManager.LoadKDString("【执行过程发生异常】: {0}", "002024030006793", Kingdee.BOS.Resource.SubSystemType.K3FORMCOMMON,new object[0]) + "\r\n" + stackTrace, prompt);
            promptLabel.Text = sb.ToString();
            promptLabel.Style = style;
            promptLabel.setPainterBounds(0, 0, width, height);
            Ctrl.Print.UI.Component.Page page = new Ctrl.Print.UI.Component.Page();
            page.setPainterBounds(0, 0, width, height);
            page.addPainter(promptLabel);
            AddPage(page);
        }

        /// <summary>
        /// Returns null only when index lies past the produced pages and the list has been closed.
        /// Every other index, including one not yet produced while a run is still going, is left to
        /// SyncPageList.GetPage. Both checks and the read happen under a lock on the list.
        /// </summary>
        public Ctrl.Print.UI.Component.Page Get(int index, Ctrl.Print.Control.PaperInfo info)
        {
            Ctrl.Print.Util.SyncPageList l = GetLogicList();
            lock (l)
            {
                if (index >= l.GetPageCount()
                        && l.IsCompleted())
                {
                    return null;
                }
                return l.GetPage(index);
            }
        }

        DelayVarProvider delayVarProvider;

        /// <summary>
        /// One provider is created lazily and shared by every run of this instance; Generate
        /// advances it with RunNextInst before each engine.
        /// </summary>
        public Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.DelayVarProvider GetDelayVarProvider()
        {
            if (delayVarProvider == null)
            {
                delayVarProvider = new DelayVarProvider();
            }
            return delayVarProvider;
        }


        public void SetListener(Kingdee.BOS.NotePrinting.ZENTEDEX.Form2.UI.INotePageProviderListener l)
        {

        }
 



        /// <summary>
        /// Forwards to the lazily created list, creating it if needed.
        /// </summary>
        internal void AddPage(Ctrl.Print.UI.Component.Page page)
        {
            GetLogicList().AddPage(page);
        }

        /// <summary>
        /// Closing the list marks output as complete; Get relies on that to return null past the
        /// last page.
        /// </summary>
        internal void Finish()
        {
            GetLogicList().Close();
        }

        /// <summary>
        /// Receives engine callbacks for one run. Without economy paper it forwards each page as
        /// is. With it, pages are trimmed and kept in tempPages, then merged by TogetherPage once
        /// the next page no longer fits on the body area.
        /// </summary>
        internal class EngineListener : IR1PrintEngineListener
        {
            private R1PrintPageProvider printEnginer;
            //主体高度、宽度
            private float bodyHeight = 0;
            private float bodyWidth = 0;
            //除主体除外，最后一次剩余高度
            private float remainHeight;
            //除主体除外，最后一次剩余宽度
            private float remainWidth;
            /// <summary>
            /// Pages waiting to be packed onto the current sheet, in output order; TogetherPage
            /// removes them from the front.
            /// </summary>
            private System.Collections.ArrayList tempPages = new System.Collections.ArrayList();
            private int distance = 10;
            /// <summary>
            /// Height left after the last row wrap in the two-mode layout. It persists between
            /// callbacks, starts at bodyHeight and is reset to it when a sheet is output from
            /// EndPageOutput.
            /// </summary>
            private float beforeRemainHeight;

            /// <summary>
            /// When true, EndOutput and CheckOutput return at once: buffered pages are not flushed
            /// and the page list is not closed.
            /// </summary>
            public bool CancelEndOutput = false;

            /// <summary>
            /// Body sizes arrive in lom units and are stored as print points, which the layout code
            /// then compares directly with page widths and heights.
            /// </summary>
            public EngineListener(R1PrintPageProvider enginer, int bodyHeight, int bodyWidth) {
                printEnginer = enginer;
                this.bodyHeight = Kingdee.BOS.NotePrinting.Ctrl.Print.Util.KDPrinterUtils.lomToPrintPoint(bodyHeight);
                this.bodyWidth = Kingdee.BOS.NotePrinting.Ctrl.Print.Util.KDPrinterUtils.lomToPrintPoint(bodyWidth);
                this.beforeRemainHeight = this.bodyHeight;
            }

            public void BeginOutput()
            {
                
            }

            public void BeginPageOutput(string id, int idx)
            {

            }

            /// <summary>
            /// Called by the engine after page idx is finished. Without economy paper the page goes
            /// straight to the output handler. Otherwise the page is buffered and the whole buffer
            /// is laid out again, with i counting the pages that fit. When a page does not fit, the
            /// first i pages are merged and output, and the pages from i onward stay buffered to
            /// start the next sheet.
            /// </summary>
            public void EndPageOutput(string id, int idx)
            {
                Ctrl.Print.UI.Component.Page page = printEnginer.Engine.GetOutputPage(idx);
                if ((!printEnginer.IsVerEconomizePage &&
                   !printEnginer.IsHorEconomizePage))
                {
                    Framework.PageGererateListener.PageGenerateListenerUtil.OutputPageHandler(this, printEnginer, page);
                    return;
                }
                // Trimming to the painters' extent packs small pages by the space they actually
                // use rather than their full size.
                CutPageBlankTail(page);
                tempPages.Add(page);
                // The layout restarts from a full body area on every call, since the buffer is
                // replayed from its first page.
                remainHeight = bodyHeight;
                remainWidth = bodyWidth;
                int i = 0;
                bool bOutput = false;
                float rowHeight = 0;
                // Both modes: pages fill a row left to right and wrap to a new row when the width
                // runs out.
                if (printEnginer.IsVerEconomizePage
                    && printEnginer.IsHorEconomizePage)
                {//页面经济型，横排纵排，横排优先
                    int pageCount = tempPages.Count;
                    for (; i < pageCount; i++)
                    {
                        Ctrl.Print.UI.Component.Page temp = tempPages[i] as Ctrl.Print.UI.Component.Page;
                        rowHeight = Math.Max(rowHeight, temp.getHeight());
                        if (i == 0)
                        {
                            // The first page opens the sheet: its width plus HorDistance and its
                            // height plus VerDistance are taken off the body area.
                            remainWidth -= (temp.getWidth() + printEnginer.HorDistance);
                            remainHeight -= (temp.getHeight() + printEnginer.VerDistance);
                        }
                        else
                        {
                            remainWidth -= temp.getWidth();
                            // Row overflow. If the height left cannot hold the tallest page of the
                            // row, the loop stops. Otherwise the height left is recorded in
                            // beforeRemainHeight, the row height and gap are subtracted, and a new
                            // row starts holding this page.
                            if (remainWidth < 0)
                            {
                                if (remainHeight < rowHeight)
                                {
                                    beforeRemainHeight = bodyHeight;
                                    bOutput = true;
                                    break;
                                }
                                beforeRemainHeight = remainHeight;
                                remainHeight -= rowHeight;
                                rowHeight = 0;
                                remainHeight -= printEnginer.VerDistance;
                                remainWidth = bodyWidth - temp.getWidth();
                            }
                            else
                            {
                                // After a recorded wrap, a page added to that row must also fit
                                // into the recorded height; a taller page ends the sheet.
                                if (beforeRemainHeight == bodyHeight)
                                {
                                    
                                }
                                else
                                {
                                    if (beforeRemainHeight < temp.getHeight())
                                    {
                                        beforeRemainHeight = bodyHeight;
                                        bOutput = true;
                                        break;
                                    }
                                }
                            }
                            remainWidth -= printEnginer.HorDistance;
                        }
                    }
                }

                //输出时，显示不同情况下的输出效果
                else if (printEnginer.IsVerEconomizePage ||
                         printEnginer.IsHorEconomizePage)
                {//页面经济型 横排或者纵排
                    // Single mode, horizontal only: pages share one row until the width runs out,
                    // then the sheet is output. With bodyWidth 1000, widths 300 and HorDistance
                    // 10, 690 is left after the first page, then 390, then 90, and -210 at the
                    // fourth, so i is 3 and three pages are merged.
                    int pageCount = tempPages.Count;
                    for (; i < pageCount; i++)
                    {
                        Ctrl.Print.UI.Component.Page temp = tempPages[i] as Ctrl.Print.UI.Component.Page;
                        rowHeight = Math.Max(rowHeight, temp.getHeight());
                        if (i == 0)
                        {
                            remainWidth -= (temp.getWidth() + printEnginer.HorDistance);
                            remainHeight -= (temp.getHeight() + printEnginer.VerDistance);
                        }
                        else
                        {
                            //如果值为横排优先 remainWidth就时某页的宽度
                            if (printEnginer.IsHorEconomizePage)
                            {
                                remainWidth -= temp.getWidth();
                            }
                            else
                            {//从第二页开始，强制换行
                                // Vertical only, where each page after the first forces a new row.
                                // With bodyHeight 1000, heights 300 and VerDistance 10, 690 is
                                // left after the first page, 380 after the second and 70 after the
                                // third. The fourth drives it to -230, so i is 3.
                                remainWidth = -1;
                            }
                            if (remainWidth < 0)
                            {
                                // Without vertical mode, a full row ends the sheet; with it, a new
                                // row starts while height remains.
                                if (printEnginer.IsVerEconomizePage)
                                {
                                    remainHeight -= rowHeight;
                                    if (remainHeight < 0)
                                    {//不需要更新，退出循环
                                        bOutput = true;
                                        break;
                                    }
                                    rowHeight = 0;
                                    remainHeight -= printEnginer.VerDistance;
                                    remainWidth = bodyWidth - temp.getWidth();
                                }
                                else
                                {//不需要更新，退出循环
                                    bOutput = true;
                                    break;
                                }
                            }//end of remainWidth<0
                        }
                    }
                }//end of page pro select if

                remainWidth -= printEnginer.HorDistance;
                if (bOutput)
                {
                    //输出页面上
                    Framework.PageGererateListener.PageGenerateListenerUtil.OutputPageHandler(this, printEnginer, TogetherPage(i));
                    // After a merged sheet is output, a full page list sets the engine's
                    // IsRealPageFull flag.
                    if (printEnginer.IsPageListFull)
                    {
                        if (printEnginer.engine != null)
                        {
                            printEnginer.engine.IsRealPageFull = true;
                        }
                    }
                }
            }

            /// <summary>
            /// Variant of EndPageOutput that adds pages straight to the page list through AddPage
            /// instead of the output handler. When a page does not fit, ++i includes it, so the
            /// page that broke the layout goes onto the output sheet as well. Without economy paper
            /// the page is added unchanged.
            /// </summary>
            public void EndPageOutputobl(string id, int idx)
            {
                Ctrl.Print.UI.Component.Page page = printEnginer.Engine.GetOutputPage(idx);
                if ((printEnginer.IsVerEconomizePage &&
                   printEnginer.IsHorEconomizePage))
                {
                    CutPageBlankTail(page);
                    tempPages.Add(page);
                    remainHeight = bodyHeight;
                    remainWidth = bodyWidth;
                    int i = 0;
                    bool bOutput = false;
                    float rowHeight = 0;
                    int pageCount = tempPages.Count;
                    for (; i < pageCount; i++)
                    {
                        Ctrl.Print.UI.Component.Page temp = tempPages[i] as Ctrl.Print.UI.Component.Page;
                        rowHeight = Math.Max(rowHeight, temp.getHeight());
                        if (i == 0)
                        {
                            remainWidth -= (temp.getWidth() + printEnginer.HorDistance);
                            remainHeight -= (temp.getHeight() + printEnginer.VerDistance);
                        }
                        // Unlike in EndPageOutput, this line also runs for the first page, so the
                        // first page's width is taken off twice.
                        remainWidth -= temp.getWidth();
                        if (remainWidth < 0)
                        {
                            if (remainHeight < rowHeight)
                            {
                                bOutput = true;
                                break;
                            }
                            beforeRemainHeight = remainHeight;
                            remainHeight -= rowHeight;
                            rowHeight = 0;
                            remainHeight -= printEnginer.VerDistance;
                            remainWidth = bodyWidth - temp.getWidth();
                        }
                        else
                        {

                            if (beforeRemainHeight < temp.getHeight())
                            {//导致页面没有输出， 单独的输出该页面
                                bOutput = true;
                                break;
                            }
                        }
                        remainWidth -= printEnginer.HorDistance;
                    }
                    //输出时，显示不同情况下的输出效果
                    if (bOutput)
                    {
                        printEnginer.AddPage(TogetherPage(++i));
                    }
                }
                else if (printEnginer.IsVerEconomizePage ||
                         printEnginer.IsHorEconomizePage)
                {
                    CutPageBlankTail(page);
                    tempPages.Add(page);
                    remainHeight = bodyHeight;
                    remainWidth = bodyWidth;
                    int i = 0;
                    bool bOutput = false;
                    float rowHeight = 0;
                    int pageCount = tempPages.Count;
                    for (; i < pageCount; i++)
                    {
                        Ctrl.Print.UI.Component.Page temp = tempPages[i] as Ctrl.Print.UI.Component.Page;
                        rowHeight = Math.Max(rowHeight, temp.getHeight());
                        if (i == 0)
                        {
                            remainWidth -= (temp.getWidth() + printEnginer.HorDistance);
                            remainHeight -= (temp.getHeight() + printEnginer.VerDistance);
                        }
                        //如果值为横排优先 remainWidth就时某页的宽度
                        if (printEnginer.IsHorEconomizePage)
                        {
                            remainWidth -= temp.getWidth();
                        }
                        else
                        {//从第二页开始，强制换行
                            remainWidth = -1;
                        }
                        if (remainWidth < 0)
                        {
                            if (printEnginer.IsVerEconomizePage)
                            {
                                remainHeight -= rowHeight;
                                if (remainHeight < 0)
                                {//不需要更新，退出循环
                                    bOutput = true;
                                    break;
                                }
                                rowHeight = 0;
                                remainHeight -= printEnginer.VerDistance;
                                remainWidth = bodyWidth - temp.getWidth();
                            }
                            else
                            {//不需要更新，退出循环
                                bOutput = true;
                                break;
                            }
                        }//end of remainWidth<0
                        remainWidth -= printEnginer.HorDistance;
                    }
                    if (bOutput)
                    {
                        printEnginer.AddPage(TogetherPage(++i));
                    }
                }
                else
                {
                    printEnginer.AddPage(page);
                }
            }

            public void CheckOutput()
            {
                EndOutput(CancelEndOutput);
            }

            public void EndOutput()
            {
                EndOutput(CancelEndOutput);
            }

            /// <summary>
            /// Flushes the buffer: with economy paper, all remaining pages are merged into one
            /// sheet without re-running the fit test and output. The page list is then closed.
            /// </summary>
            internal void EndOutput(bool caneleOutput)
            {
                if (caneleOutput)
                    return;

                if (printEnginer.IsVerEconomizePage ||
                         printEnginer.IsHorEconomizePage)
                {
                    //输出时，显示不同情况下的输出效果
                    if (tempPages.Count > 0)
                    {
                        // TogetherPage removes every remaining page from the buffer here, so a
                        // later call finds it empty.
                        Ctrl.Print.UI.Component.Page page = TogetherPage(tempPages.Count);
                        Framework.PageGererateListener.PageGenerateListenerUtil.OutputPageHandler(this, printEnginer, page);
                    }
                }

                printEnginer.Finish();
            }
            /// <summary>
            /// 删除页面最后的未使用的空白部分
            /// </summary>
            private void CutPageBlankTail(Ctrl.Print.UI.Component.Page page)
            {
                // Shrinks the page to its painters' bounding box: the height becomes the lowest
                // bottom edge plus 6 and the width the rightmost edge, each only when smaller than
                // the current value. A page with no painters and a positive size gets height 6 and
                // width 0.
                float yy = 0;
                float xx = 0;
                foreach (object obj in page.getAllPainter())
                {
                    Ctrl.Print.UI.Component.IPainter p = obj as Ctrl.Print.UI.Component.IPainter;
                    float _y = p.getY() + p.getHeight();
                    float _x = p.getX() + p.getWidth();
                    if (yy < _y)
                    {
                        yy = _y;
                    }
                    if (xx < _x)
                    {
                        xx = _x;
                    }
                }
                if (yy < page.getHeight())
                {
                    page.setHeight(yy + 6);
                }
                if (xx < page.getWidth())
                {
                    page.setWidth(xx);
                }
            }

            /// <summary>
            /// Takes the first pageCount buffered pages off the buffer. The first page grows to the
            /// full body size and holds the others as painters. Rows wrap when vertical mode is on
            /// and horizontal mode is off, or when the next page would reach the body width.
            /// </summary>
            private Ctrl.Print.UI.Component.Page TogetherPage(int pageCount)
            {
                
                // The first buffered page becomes the sheet. _temp keeps the page's original size,
                // so the first row height is still known after the page is enlarged.
                Ctrl.Print.UI.Component.Page page = tempPages[0] as Ctrl.Print.UI.Component.Page;
                tempPages.RemoveAt(0);
                Ctrl.Print.UI.Component.Page _temp = new Ctrl.Print.UI.Component.Page();
                _temp.setHeight(page.getHeight());
                _temp.setWidth(page.getWidth());
                // _x is where the next page would start in the current row: right after the first
                // page and one HorDistance gap.
                float _x = page.getWidth() + printEnginer.HorDistance;
                float _y = page.getY();
                float rowHeight = page.getHeight();
                // The sheet takes the full body size, so the other pages, added as painters, have
                // room on it.
                page.setWidth(bodyWidth);
                page.setHeight(bodyHeight);
               
                for (int i = 1; i < pageCount; i++)
                {
                    Ctrl.Print.UI.Component.Page temp = tempPages[0] as Ctrl.Print.UI.Component.Page;
                    tempPages.RemoveAt(0);
                    // _temp is the previous page placed; its height counts toward the height of
                    // its row.
                    rowHeight = Math.Max(rowHeight, _temp.getHeight());
                    //将temp添加页面中
                    page.addPainter(temp);
                    if (printEnginer.IsHorEconomizePage)
                    {
                        // With bodyWidth 1000, widths 300 and HorDistance 10, the second page goes
                        // at x 310 and the third at 620. A fourth would reach 1230, so in vertical
                        // mode it wraps to a new row.
                        if (_x + temp.getWidth() < bodyWidth)
                        {
                            temp.setX(_x);
                        }
                    }
                    if (printEnginer.IsVerEconomizePage)
                    {//纵排
                        // A wrap moves _x back to the sheet's left edge and _y down by the row's
                        // tallest page plus VerDistance, then starts a new row height.
                        if ((!printEnginer.IsHorEconomizePage)
                            || (_x + temp.getWidth() >= bodyWidth))
                        {
                            _x = page.getX();
                            _y = _y + rowHeight + printEnginer.VerDistance;
                            rowHeight = 0;
                            temp.setX(_x);
                        }
                    }
                    temp.setY(_y);
                    _x = _x + temp.getWidth() + printEnginer.HorDistance;
                    _temp = temp;
                }
                return page;
            }
        }
    }
}
