/*
 * Renders a runtime report model into DevExpress printing pages for preview, XAML export, Excel
 * export, and export into a PrintingSystem the caller supplies. Each path first obtains a
 * KDPrinter from a NotePrinter. InitContent then fills a new R1PrintPageProvider through
 * Generater, wraps it in a BufferPrintJob and adds the job to that printer. The printer's
 * ControlPrint yields papers by index until getPaper returns null, and each paper is painted onto
 * a PrintingSystem graph. The runtime model, the latest page provider, the printer, the shared
 * _printingSystem and the _pages list are all shared between calls, so PageCount and the XAML
 * exports are only meaningful after a build has run.
 */
using DevExpress.XtraPrinting;
using Page = DevExpress.XtraPrinting.Page;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraPrinting.Preview;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.NotePrinting.Ctrl.Print;
using Kingdee.BOS.NotePrinting.Ctrl.Print.Control;
using Kingdee.BOS.NotePrinting.Ctrl.Print.PrintJob;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.NotePrinting.Framework.Config;
using Kingdee.BOS.NotePrinting.Framework.Handler;
using Kingdee.BOS.NotePrinting.Framework.Object;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Form2.UI;
using Kingdee.BOS.NotePrinting.KDNote;
using Kingdee.BOS.NotePrinting.Model;
using Kingdee.BOS.NotePrinting.ReportOne.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using Kingdee.BOS.NotePrinting.Resources;
using Kingdee.BOS.NotePrinting.XamlExport;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Reflection;
using System.Text;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Browser
{
    public class R1PrintCtrl : IDisposable
    {
        /// <summary>
        /// 存放用于创建单据内容的对象
        /// </summary>
        private RuntimeModel _runtimeModel;

        /// <summary>
        /// 用于创建Print子页面
        /// </summary>
        private R1PrintPageProvider _pageProvider;

        /// <summary>
        /// 经济型打印/多模板经济型打印使用，经济型替换
        /// </summary>
        private IPrintVariantListener _variantListener;

        /// <summary>
        /// 存放用于生产预览的打印引擎
        /// </summary>
        private KDPrinter _printer;

        /// <summary>
        /// 强制分页分页数
        /// </summary>
        private int _forceStopPages;

        /// <summary>
        /// Created in the constructor; no other code in this class reads it.
        /// </summary>
        private ImageServiceHelper _imageServiceHelper;

        /// <summary>
        /// Shared system used by preview, single-page XAML export and the Excel export loop. It is
        /// unlocked only while it is being built or shown, and disposing it also disposes the
        /// per-page systems that BuildAllPage creates.
        /// </summary>
        PrintingSystem _printingSystem = new PrintingSystem();
        /// <summary>
        /// Pages collected by BuildAllPage, one per paper and in paper order. It is appended to and
        /// never cleared here, so each further build adds to the earlier pages.
        /// </summary>
        List<Page> _pages = new List<Page>();

        /// <summary>
        /// 打印器
        /// </summary>
        public KDPrinter Printer
        {
            get { return _printer; }
            set { _printer = value; }
        }

        /// <summary>
        /// 强制分页目前用于服务器端打印图片，后续分页可能用于预览分页。
        /// </summary>
        public int ForceStopPages
        {
            get { return _forceStopPages; }
            set { _forceStopPages = value; }
        }

        /// <summary>
        /// 变量替换监听器，经济型打印使用
        /// </summary>
        public IPrintVariantListener VariantListener
        {
            get { return _variantListener; }
            set { _variantListener = value; }
        }

        /// <summary>
        /// 预览后的页面数量，必须先执行预览后，才能获取到正确的值
        /// </summary>
        public int PageCount
        {
            get
            {
                // Returns -1 until some build or GeneratePage has assigned a printer; after that
                // the count comes from the printer's print job.
                if (_printer == null)
                    return -1;
                return _printer.GetPrintJob().GetPageCount();
            }
        }
        /// <summary>
        /// 静态资源
        /// </summary>
        public StaticResource StaticResource { get; set; }

        /// <summary>
        /// Hook that receives _pages just before ExportAllXamlOnly serializes them, so the caller
        /// can inspect or alter the page list first.
        /// </summary>
        internal Action<List<Page>> BeforeExportXamlAction { get; set; }

        private int GetMaxPageCount()
        {
            // Without a background print task or a data provider, only the configured note page
            // limit applies.
            if (_runtimeModel == null || !_runtimeModel.IsBackgroundPrintTask || _runtimeModel.DataProvider == null)
                return KDConfiguration.Current.MaxNotePrintPage;

            int val = _runtimeModel.DataProvider.GetBackgroundPrintMaxPageCount();
            int max = KDConfiguration.Current.MaxNotePrintPage;
            // Background tasks take the larger of the two limits. For example, a configured limit
            // of 50 and a background limit of 200 give 200.
            return Math.Max(val, max);
        }

        /// <summary>
        /// 执行预览之前，required
        /// </summary>
        /// <param name="runtimeModel"></param>
        public R1PrintCtrl(RuntimeModel runtimeModel)
        {
            // The model is kept for every later build. The page limit is computed here, once, and
            // becomes the default ForceStopPages.
            _runtimeModel = runtimeModel;
            _forceStopPages = GetMaxPageCount();
            _imageServiceHelper = new ImageServiceHelper();
        }

        public virtual void CreatePrintJob(object templateModel)
        {
            // The argument must be a RuntimeModel, or the cast throws. This path works on the
            // passed model, not on _runtimeModel.
            RuntimeModel runtimeModel = (RuntimeModel)templateModel;
            runtimeModel.ReInitialize();
            // A limit of 0 means paging is not forced. CreatePageProvider also replaces
            // _pageProvider, which EconomizePageProvider and GeneratePage later read.
            R1PrintPageProvider pageProvider = CreatePageProvider(0);
            Generate(runtimeModel, true, pageProvider);
            Kingdee.BOS.NotePrinting.ReportOne.Common.ReportModel reportModel = runtimeModel.ReportModel;
            R1PrintInfo pi = R1PrintModelHelper.GetPrintInfo(reportModel);
        }

        private void ConfigPageSetting(R1PrintInfo pi, PrintingSystem ps)
        {
            // Margins in the print info are in tenths of a millimetre. Dividing by 10 with integer
            // division gives whole millimetres, and negative values are clamped to 0.
            int left = (int)pi.MarginLeft;
            int right = (int)pi.MarginRight;
            int top = (int)pi.MarginTop;
            int bottom = (int)pi.MarginBottom;
            Margins m = new Margins(left < 0 ? 0 : left / 10,
                                     right < 0 ? 0 : right / 10,
                                     top < 0 ? 0 : top / 10,
                                     bottom < 0 ? 0 : bottom / 10);

            // Stays the default size unless custom dimensions or a parseable paper name replace it
            // below.
            Size paperSize = DevExpress.XtraPrinting.Native.PageSizeInfo.DefaultSize;

            string printerName = "";
            string paperName = "";

            PaperKind kind = PaperKind.A4;
            // Custom paper keeps PaperKind.Custom with an explicit size. Named paper takes its kind
            // and size from the parsed name.
            if (pi.IsCustomPaper)
            {
                int customWidth = pi.GetCustomWidth();
                int customHeight = pi.GetCustomHeight();
                // Dereferences Printer, so a printer must already be assigned before page settings
                // are configured.
                Printer.setDynamicPaper(pi.IsDynamicPaper);
                float width = (float)((float)customWidth / 10);
                float height = (float)((float)customHeight / 10);
                // Dynamic paper with a nonzero DynamicPaperHeight overrides the template height. A
                // zero value keeps the custom height.
                if (pi.IsDynamicPaper && pi.DynamicPaperHeight != 0)
                {
                    height = (float)((float)pi.DynamicPaperHeight / 10);
                }
                kind = PaperKind.Custom;
                paperName = kind.ToString();
                paperSize = new Size((int)width, (int)height);
                // Converts millimetres (25.4 per inch) to hundredths of an inch. For example, a
                // custom 2100 x 2970 becomes 210 x 297 mm, which becomes about 827 x 1169.
                paperSize = GraphicsUnitConverter.Convert(paperSize, 25.4f, 100f);
            }
            else
            {
                paperName = pi.PaperName;
                try
                {
                    // The stored paper name must match a PaperKind member name. If parsing throws,
                    // the catch below keeps the default size, kind stays A4, and xps.PaperName
                    // still receives the unparsed name.
                    kind = (PaperKind)Enum.Parse(typeof(PaperKind), paperName);
                    paperSize = DevExpress.XtraPrinting.Native.PageSizeInfo.GetPageSize(kind);
                }
                catch (Exception)
                {
                    paperSize = DevExpress.XtraPrinting.Native.PageSizeInfo.DefaultSize;
                }
                
            }
            bool landscape = false;
            // Case-insensitive comparison, so "landscape" also selects landscape. Any other value,
            // including null, gives portrait.
            if (string.Compare("LANDSCAPE", pi.Orientation, true) == 0)
            {
                landscape = true;
            }
            XtraPageSettings xps = ps.PageSettings;
            // Margins are converted from millimetres to hundredths of an inch here. For example, a
            // MarginLeft of 254 becomes 25 mm, then about 98.
            xps.Assign(DevExpress.XtraReports.UI.XRConvert.ConvertMargins(m, 25.4f, 100f), new Margins(0, 0, 0, 0), kind, paperSize, landscape);
            xps.PaperName = paperName;
            xps.PrinterName = printerName;
        }

        private R1PrintInfo InitContent()
        {
            // The listener must be set on the model before generation so that variable replacement
            // applies while pages are produced.
            _runtimeModel.VariantListener = _variantListener;
            // Uses ForceStopPages, which defaults to the limit computed in the constructor, so a
            // caller can change the page cap before building.
            R1PrintPageProvider pageProvider = CreatePageProvider(ForceStopPages);

            Generate(_runtimeModel, true, pageProvider);

            ReportModel reportModel = _runtimeModel.ReportModel;
            R1PrintInfo pi = R1PrintModelHelper.GetPrintInfo(reportModel);

            // The job is added to whatever Printer holds, so every caller of InitContent assigns
            // Printer first.
            IPrintJob pj = CreatePrintJob(pi, pageProvider, _runtimeModel);
            Printer.AddPrintJob(pj);
            return pi;
        }

        private R1PrintPageProvider CreatePageProvider(int forceStopPages)
        {
            _pageProvider = CreatePageProviderInner(forceStopPages);
            return _pageProvider;
        }

        /// <summary>
        /// 配置PageProvider数据
        /// </summary>
        /// <param name="forceStopPages">强制分页,小于等于0表示无需强制分页，用于图片</param>
        /// <returns></returns>
        private R1PrintPageProvider CreatePageProviderInner(int forceStopPages)
        {
            R1PrintPageProvider pageProvider;
            if (_runtimeModel != null)
                pageProvider = new R1PrintPageProvider(_runtimeModel.IsBackgroundPrintTask);
            else
                pageProvider = new R1PrintPageProvider();
            
            // According to the parameter's own documentation, a value of zero or less turns forced
            // paging off.
            pageProvider.SetPagesOfForceStop(forceStopPages);
            return pageProvider;
        }

        private void Generate(RuntimeModel runtimeModel, bool sync, R1PrintPageProvider pageProvider, IR1PrintEngineListener engineListener = null)
        {
            R1PrintGenerateParam generateParam = new R1PrintGenerateParam();
            generateParam.PageProvider = pageProvider;
            generateParam.RuntimeModel = runtimeModel;
            generateParam.EngineListener = engineListener;
            generateParam.Sync = sync;
            Generate(generateParam);
        }

        private void Generate(R1PrintGenerateParam printGenerateParam)
        {
            Generater generater = new Generater(printGenerateParam.PageProvider, printGenerateParam.RuntimeModel);
            generater.EngineListener = printGenerateParam.EngineListener;
            generater.CustomPageNumParam = printGenerateParam.CustomPageNumParam;
            // Pages are produced only when Sync is true. With Sync false, the Generater is created
            // and nothing is generated; every caller in this class passes true.
            if (printGenerateParam.Sync)
            {
                generater.Generate();
            }
        }

        private IPrintJob CreatePrintJob(R1PrintInfo pi, R1PrintPageProvider pageProvider, RuntimeModel runtimeModel)
        {
            // Caching, static resources, tracking and configuration all come from the
            // _runtimeModel field, whichever model the runtimeModel argument is.
            NotePrintOption option = new NotePrintOption()
            {
                PrintCacheManager = _runtimeModel.PrintCacheManager,
                StaticResource = StaticResource,
                TrackInfo = _runtimeModel.TrackInfo,
                ConfigInstance = _runtimeModel.ConfigInstance
            };
            IPrintJob pj = new BufferPrintJob(option);
            pj.SetPageProvider(pageProvider);
            // Variables whose values are resolved late are parsed through the page provider's
            // delayed variable provider.
            pj.SetVariantParser(pageProvider.GetDelayVarProvider());
            return pj;
        }

        /// <summary>
        /// 预览打印，弹出预览窗口，执行预览打印
        /// </summary>
        public void PrintPreview()
        {
            // Builds only when the document is still empty, and with index 0, so the preview shows
            // just the first paper.
            CreateIfEmpty();

            // Hides the open, save, print, direct print and page setup commands, which leaves the
            // preview window view-only.
            _printingSystem.SetCommandVisibility(new PrintingSystemCommand[] 
            {
                PrintingSystemCommand.Open,
                PrintingSystemCommand.Save,
                PrintingSystemCommand.Print,
                PrintingSystemCommand.PrintDirect,
                PrintingSystemCommand.PageSetup
            }, CommandVisibility.None);
            ((PrintPreviewFormEx)_printingSystem.PreviewFormEx).PrintControl.ShowPageMargins = false;

            _printingSystem.Unlock();
            // Sets the non-public Document field correctImportBrickBounds, reached by name through
            // reflection. The Excel export sets the same field before writing XLSX.
            FieldInfo info = typeof(DevExpress.XtraPrinting.Document).GetField("correctImportBrickBounds", (BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly));
            info.SetValue(_printingSystem.Document, true);
            // The system is unlocked for the modal dialog and locked again after the dialog
            // closes.
            _printingSystem.PreviewFormEx.ShowDialog();
            _printingSystem.Lock();
        }

        /// <summary>
        /// 导出为Xaml格式的页面
        /// </summary>
        /// <param name="index">导出的页码索引</param>
        /// <returns>Xaml字符串</returns>
        public string ExportXamlPage(int index)
        {
            // Always rebuilds, painting only the paper at index. That single paper then lands on
            // page 0, which is why Pages[0] is exported below.
            CreateIfEmpty(index);
            StringBuilder sb = new StringBuilder(5 * 1024);
            Page page = _printingSystem.Pages[0];
            if (page != null)
            {
                // The page number in the XAML is index + 1 and the total comes from PageCount. For
                // example, index 2 of 5 papers is exported as page 3 of 5.
                new XamlExporter().Export(sb, page, index + 1, this.PageCount, XamlCompatibility.Silverlight, "DevExpress.XtraPrinting.v13.1");
                return sb.ToString();
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 导出所有页的Xaml格式内容
        /// </summary>
        /// <returns>Xaml字符串</returns>
        public List<string> ExportAllXamlPage()
        {
            // Rebuilds every paper into _pages with a fresh printer and print job, then serializes
            // them all.
            BuildPage(-1);
            return ExportAllXamlOnly();
        }

        internal List<string> ExportAllXamlOnly()
        {
            List<string> result = new List<string>();
            if (BeforeExportXamlAction != null)
                BeforeExportXamlAction(_pages);

            StringBuilder sb = new StringBuilder(5 * 1024);
            // One StringBuilder is reused and cleared after each page. Null pages are skipped but
            // keep their position in numbering, because the number is i + 1.
            for (int i = 0; i < _pages.Count; i++)
            {
                Page page = _pages[i];
                if (page != null)
                {
                    // Each exporter is null-safe on a missing runtime model. It receives
                    // configuration, static resources and the print cache so images and resources
                    // can be resolved during export.
                    new XamlExporter() { ConfigInstance = _runtimeModel == null ? null : _runtimeModel.ConfigInstance, StaticResource = StaticResource, PrintCacheManager = _runtimeModel == null ? null : _runtimeModel.PrintCacheManager }.Export(sb, page, i + 1, this.PageCount, XamlCompatibility.Silverlight, "DevExpress.XtraPrinting.v13.1");
                    result.Add(sb.ToString());
                    sb.Clear();
                }
            }
            return result;
        }

        /// <summary>
        /// 预览后才生产的数据，减少生成再预览
        /// </summary>
        /// <param name="index"></param>
        private void CreateIfEmpty(int index)
        {
            // Unlike the parameterless overload, this one rebuilds whether or not the document
            // already has pages.
            CreateDocument(_printingSystem, index);
        }

        private void CreateIfEmpty()
        {
            if (_printingSystem.Document.PageCount == 0)
                CreateDocument(_printingSystem, 0);
        }

        private void CreateDocument(PrintingSystem printingSys, int index = -1)
        {
            // The wait cursor is restored in finally, so it is reset even when building throws.
            DevExpress.XtraPrinting.Native.CursorStorage.SetCursor(System.Windows.Forms.Cursors.WaitCursor);
            try
            {
                BuildDocument(printingSys, index);
            }
            finally
            {
                DevExpress.XtraPrinting.Native.CursorStorage.RestoreCursor();
            }
        }

        private void BuildDocument(PrintingSystem ps, int index = -1)
        {
            // Every build creates a new printer and adds a new print job, so earlier results held
            // by Printer are replaced.
            NotePrinter notePrinter = new NotePrinter();
            Printer = notePrinter.GetPrinter();
            R1PrintInfo pi = InitContent();

            ConfigPageSetting(pi, ps);

            ControlPrint print = Printer.GetControlPrint();
            ps.Graph.Modifier = BrickModifier.Detail;

            float offsetX = 0;
            float offsetY = 0;

            bool forceOnePage = true;
            // An index of -1 means paint every paper from 0 onward. Any other index paints only
            // that paper and stops.
            if (index == -1)
            {
                index = 0;
                forceOnePage = false;
            }

            ps.Unlock();
            ps.Graph.PageUnit = GraphicsUnit.Document;
            // Clears earlier content before Begin, so repeated builds do not stack onto old
            // bricks.
            ps.ClearContent();
            ps.Begin();
            for (; ; )
            {
                Paper paper = print.getPaper(index);
                // A null paper ends the loop. For a single-paper request with an index past the
                // last paper, nothing is painted.
                if (paper == null)
                {
                    break;
                }
                paper.getPainterInfo().Graphics = ps.Graph;
                paper.getPainterInfo().AddOffset(offsetX, offsetY);
                paper.painting(null, paper.getPainterInfo());

                if (forceOnePage)
                {
                    break;
                }

                // Papers are stacked down one long document. The offset grows by the usable page
                // height, converted from hundredths of an inch to pixels, so 1069 becomes about
                // 1026 at 96 pixels per inch.
                float convertPaperHeight = GraphicsUnitConverter.Convert(ps.PageSettings.UsablePageSize.Height, 100f, GraphicsDpi.Pixel);
                offsetY += convertPaperHeight;
                index++;
            }

            // Watermark type 0 is used both when the configuration asks for it and when there is
            // no model or configuration; only type 0 applies the template image.
            int useWaterMarkType = _runtimeModel != null && _runtimeModel.ConfigInstance != null ? RuntimeConfigArgUtil.DevWaterMarkOption(_runtimeModel.ConfigInstance) : 0;
            R1PrintPage model = (R1PrintPage)_runtimeModel.ReportModel.Page;
            if (useWaterMarkType == 0)
            {
                if (model.Img != null)
                {
                    Watermark newWM = new Watermark();
                    newWM.Image = model.Img;
                    // The template image is set as a top-left watermark on the whole system.
                    newWM.ImageAlign = ContentAlignment.TopLeft;
                    ps.Watermark.CopyFrom(newWM);
                }
            }

            ps.Document.Name = "R1-Report Document";

            // End must come before Lock; Lock then keeps later edits out until the next build or
            // preview unlocks it.
            ps.End();
            ps.Lock();
        }

        private void BuildPage(int index = -1)
        {
            // Unlike BuildDocument and the export paths, this printer is created with
            // StaticResource.
            NotePrinter notePrinter = new NotePrinter(StaticResource);
            Printer = notePrinter.GetPrinter();
            R1PrintInfo pi = InitContent();

            BuildAllPage(pi);
        }

        internal void BuildAllPage(R1PrintInfo printInfo)
        {
            // Expects Printer to already hold the print job, as BuildPage arranges through
            // InitContent.
            ControlPrint print = Printer.GetControlPrint();

            int pageIndex = 0;

            this._printingSystem.Unlock();
            int useWaterMarkType = _runtimeModel != null && _runtimeModel.ConfigInstance != null ? RuntimeConfigArgUtil.DevWaterMarkOption(_runtimeModel.ConfigInstance) : 0;

            // Counts one real page per paper produced, using the model's tracking info when a
            // model is present.
            RealPageHandler realHandler = new RealPageHandler(_runtimeModel != null ? _runtimeModel.TrackInfo : null);
            for (; ; )
            {
                Paper paper = print.getPaper(pageIndex);
                if (paper == null)
                    break;
                realHandler.AddRealPage();
                // Each paper gets its own PrintingSystem with the same page settings. This keeps
                // every paper on a separate page object rather than one stacked document.
                PrintingSystem ps = new PrintingSystem();

                ConfigPageSetting(printInfo, ps);

                ps.Graph.Modifier = BrickModifier.Detail;
                ps.Graph.PageUnit = GraphicsUnit.Document;

                try
                {
                    ps.Begin();
                    paper.getPainterInfo().Graphics = ps.Graph;
                    // Offsets are cleared, so each paper is drawn at the origin of its own page.
                    paper.getPainterInfo().ClearOffset();
                    paper.painting(null, paper.getPainterInfo());
                    R1PrintPage model = (R1PrintPage)_runtimeModel.ReportModel.Page;
                    if (useWaterMarkType == 0 && model.Img != null)
                    {
                        Watermark newWM = new Watermark();
                        newWM.Image = model.Img;
                        newWM.ImageAlign = ContentAlignment.TopLeft;
                        ps.Watermark.CopyFrom(newWM);
                    }
                    ps.Document.Name = "R1-Report Document";

                    ps.End();
                }
                finally
                {
                }

                if (ps.Pages.Count > 0)
                {
                    // Only the first page of each per-paper system is kept, so content that a
                    // paper spills onto further pages is not collected.
                    _pages.Add(ps.Pages[0]);
                }
                // The per-paper systems stay alive, because _pages references their pages, until
                // _printingSystem is disposed, which disposes them through this handler.
                _printingSystem.Disposed += delegate
                {
                    if (ps != null)
                        ps.Dispose();
                };

                pageIndex++;
            }
            _printingSystem.Lock();
        }

        /// <summary>
        /// 导出为Excel文件
        /// </summary>
        public void Export(string filePath, string fileType)
        {
            NotePrinter notePrinter = new NotePrinter();
            Printer = notePrinter.GetPrinter();
            R1PrintInfo pi = InitContent();

            ControlPrint print = Printer.GetControlPrint();

            float offsetX = 0;
            float offsetY = 0;
            int index = 0;

            // Collects one page per paper for the XLSX file; each page is painted in
            // _printingSystem first and then moved here.
            PrintingSystem outputExcelPS = new PrintingSystem();

            ConfigPageSetting(pi, outputExcelPS);

            outputExcelPS.Graph.Modifier = BrickModifier.Detail;
            outputExcelPS.Graph.PageUnit = GraphicsUnit.Document;

            this._printingSystem.Unlock();
            for (; ; )
            {
                Paper paper = print.getPaper(index);
                if (paper == null)
                {
                    break;
                }

                // _printingSystem is cleared for every paper, so after each End its page 0 is
                // exactly that paper.
                _printingSystem.Graph.PageUnit = GraphicsUnit.Document;
                _printingSystem.ClearContent();
                try
                {
                    _printingSystem.Begin();
                    paper.getPainterInfo().Graphics = _printingSystem.Graph;
                    // offsetX and offsetY stay 0 in this loop, so no paper is shifted.
                    paper.getPainterInfo().AddOffset(offsetX, offsetY);
                    paper.painting(null, paper.getPainterInfo());

                    _printingSystem.Document.Name = "R1-Report Document";

                    _printingSystem.End();
                }
                finally
                {
                }
                if (_printingSystem.Pages.Count > 0)
                {
                    outputExcelPS.Pages.Add(_printingSystem.Pages[0]);
                }

                index++;
            }
            this._printingSystem.Lock();

            // No file is written when no paper produced a page.
            if (outputExcelPS.Pages.Count > 0)
            {
                FieldInfo info = typeof(DevExpress.XtraPrinting.Document).GetField("correctImportBrickBounds", (BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly));
                info.SetValue(outputExcelPS.Document, true);

                XlsxExportOptions xlsl = new XlsxExportOptions();
                // Exports one file in which the pages follow one another.
                xlsl.ExportMode = XlsxExportMode.SingleFilePageByPage;

                outputExcelPS.ExportToXlsx(filePath, xlsl);
            }
        }

        /// <summary>
        /// 按页导出
        /// </summary>
        /// <param name="exportPS"></param>
        /// <param name="offsetX"></param>
        /// <param name="offsetY"></param>
        public void Export(PrintingSystem exportPS, ref float offsetX, ref float offsetY, string exportType)
        {
            // Only the exact string "1" selects export by content height. Null, empty or any other
            // value uses full page height.
            Export(exportPS, ref offsetX, ref offsetY, !string.IsNullOrEmpty(exportType) && exportType == "1");
        }

        /// <summary>
        /// 由于用户在xls文件中最后一行与单据内容中间得预留一个单据高度，因此需要按单据内容高度导出
        /// </summary>
        /// <param name="exportPS"></param>
        /// <param name="offsetX"></param>
        /// <param name="offsetY"></param>
        public void Export(PrintingSystem exportPS, ref float offsetX, ref float offsetY, ExportType exportType)
        {
            Export(exportPS, ref offsetX, ref offsetY, exportType == ExportType.OnlyContent);
        }

        public void ExportCrossTemplateEconomize(PrintingSystem printingSystem, R1PrintInfo r1PrintInfo, ref float offsetX, ref float offsetY, Kingdee.BOS.Core.NotePrint.ExportType exportType)
        {
            ExportCrossTemplateEconomize(printingSystem, r1PrintInfo, ref offsetX, ref offsetY, exportType == Kingdee.BOS.Core.NotePrint.ExportType.OnlyContent);
        }

        /// <summary>
        /// Paints all papers into exportPS one below another. Because the offsets are ref, a caller
        /// can pass the same system and offsets to several controls so that their documents
        /// continue each other. Neither Begin nor End is called on exportPS here.
        /// </summary>
        private void Export(PrintingSystem exportPS, ref float offsetX, ref float offsetY, bool isExportByContent)
        {
            NotePrinter notePrinter = new NotePrinter();
            Printer = notePrinter.GetPrinter();
            R1PrintInfo pi = InitContent();
            ConfigPageSetting(pi, exportPS);

            ControlPrint print = Printer.GetControlPrint();

            exportPS.Graph.Modifier = BrickModifier.Detail;
            exportPS.Graph.PageUnit = GraphicsUnit.Document;
            int nativeIndex = 0;
            
            for (; ; )
            {
                Paper paper = print.getPaper(nativeIndex);
                if (paper == null)
                {
                    return;
                }

                try
                {
                    paper.getPainterInfo().Graphics = exportPS.Graph;
                    // The first paper keeps any offset its painter already holds. Later papers are
                    // reset before the running offset is added.
                    if (nativeIndex > 0)
                        paper.getPainterInfo().ClearOffset();
                    paper.getPainterInfo().AddOffset(offsetX, offsetY);
                    paper.painting(null, paper.getPainterInfo());
                    exportPS.Document.Name = "R1-Report Document";

                    float currPageHeight = GraphicsUnitConverter.Convert(exportPS.PageSettings.UsablePageSize.Height, 100f, GraphicsDpi.Pixel);
                    if (isExportByContent)
                    {
                        // By-content export advances only by the painted content height plus a 20
                        // unit gap. For example, content 400 high moves offsetY by 420 instead of
                        // a full page.
                        currPageHeight = paper.getContentHeight() + 20;
                    }
                    offsetY += currPageHeight;
                    nativeIndex++;
                    // Image-page tracking is recorded once per paper, only for full-page export.
                    if (!isExportByContent)
                    {
                        TraceInfo(pi);
                    }
                }
                finally
                {
                }
            }
        }

        /// <summary>
        /// 预览跨模板经济型的单据，其他地方已经处理过打印机页面一致的情况，只需处理单据内容过多或过少的情况就可以了
        /// </summary>
        /// <param name="printingSystem"></param>
        /// <param name="r1PrintInfo"></param>
        /// <param name="offsetX"></param>
        /// <param name="offsetY"></param>
        /// <param name="isExportByContent"></param>
        private void ExportCrossTemplateEconomize(PrintingSystem printingSystem, R1PrintInfo r1PrintInfo, ref float offsetX, ref float offsetY, bool isExportByContent)
        {
            // Relies on an existing printer and print job, for example from GeneratePage, and on
            // page info from the caller. It does no generation and silently does nothing without a
            // printer.
            if (Printer == null) return;
            ConfigPageSetting(r1PrintInfo, printingSystem);

            ControlPrint print = Printer.GetControlPrint();

            printingSystem.Graph.Modifier = BrickModifier.Detail;
            printingSystem.Graph.PageUnit = GraphicsUnit.Document;
            int nativeIndex = 0;

            for (; ; )
            {
                Paper paper = print.getPaper(nativeIndex);
                if (paper == null)
                {
                    return;
                }

                try
                {
                    paper.getPainterInfo().Graphics = printingSystem.Graph;
                    if (nativeIndex > 0)
                        paper.getPainterInfo().ClearOffset();
                    paper.getPainterInfo().AddOffset(offsetX, offsetY);
                    paper.painting(null, paper.getPainterInfo());
                    printingSystem.Document.Name = "R1-Report Document";

                    float currPageHeight = GraphicsUnitConverter.Convert(printingSystem.PageSettings.UsablePageSize.Height, 100f, GraphicsDpi.Pixel);
                    if (isExportByContent)
                    {
                        currPageHeight = paper.getContentHeight() + 20;
                    }
                    offsetY += currPageHeight;
                    nativeIndex++;
                    // Tracking here additionally requires the model's export file type to be
                    // Excel.
                    if (!isExportByContent && _runtimeModel.ExportFileType == Core.NotePrint.ExportFileType.Excel)
                    {
                        TraceInfo(r1PrintInfo);
                    }
                }
                finally
                {
                }
                
            }
        }

        /// <summary>
        /// 记录操作日志
        /// </summary>
        /// <param name="r1PrintInfo"></param>
        private void TraceInfo(R1PrintInfo r1PrintInfo)
        {
            // Nothing is recorded without a model, tracking info or print info.
            if (_runtimeModel != null && _runtimeModel.TrackInfo != null && r1PrintInfo != null)
            {
                bool isWithImage = _runtimeModel.ConfigInstance != null ? RuntimeConfigArgUtil.IsPrintWithImage(_runtimeModel.ConfigInstance) : false;
                if (isWithImage)
                {
                    // The region starts at the top-left margin and spans the printable area, all
                    // in tenths of a millimetre.
                    Size printableAreaSize = r1PrintInfo.GetPrintableAreaSize();

                    int x = r1PrintInfo.MarginLeft;
                    int y = r1PrintInfo.MarginTop;
                    int width = printableAreaSize.Width;
                    int height = printableAreaSize.Height;

                    Rectangle region = new Rectangle(x, y, width, height);
                    // Converts at 254 tenths of a millimetre per inch to pixels, then to document
                    // units. For example, an x of 254 becomes 96 pixels and then 300 document
                    // units.
                    Rectangle pixelRegion = GraphicsUnitConverter.Convert(region, 254f, GraphicsDpi.Pixel);
                    RectangleF docRegion = GraphicsUnitConverter.PixelToDoc((RectangleF)pixelRegion);
                    var param = new BuildImagePageParam();
                    param.TenthsOfAMillimeterRegion = region;

                    param.PixelRegion = pixelRegion;
                    param.DocRegion = docRegion;
                    param.RuntimeModel = _runtimeModel;
                    param.StaticResource = StaticResource;
                    _runtimeModel.TrackInfo.AddBuildImagePageInfo(param);
                }
                else
                {
                    // When printing without images, only a marker entry is recorded and no region
                    // is built.
                    _runtimeModel.TrackInfo.AddBuildImagePageWithOutInfo();
                }
            }
        }

        public void Dispose()
        {
            if (_printingSystem != null)
            {
                // Disposing the shared system also triggers disposal of the per-page systems
                // subscribed in BuildAllPage. The printer is not disposed here.
                _printingSystem.Dispose();
            }
        }

        #region 打印解析循环引用


        internal R1PrintPageProvider EconomizePageProvider
        {
            get
            {
                if (_pageProvider == null)
                {
                    // Created lazily with the configured note page limit, not the
                    // background-adjusted ForceStopPages.
                    int forceStopPages = KDConfiguration.Current.MaxNotePrintPage;
                    _pageProvider = CreatePageProvider(forceStopPages);
                }
                return _pageProvider;
            }
        }

        internal void GeneratePage(RuntimeArgs runtimeArgs)
        {
            // Rebinds this controller to the model, resources and listener carried in runtimeArgs,
            // so one controller can generate several models in turn.
            _runtimeModel = runtimeArgs.PageModel;
            StaticResource = runtimeArgs.TemplateResource;
            VariantListener = runtimeArgs.VarListener;
            // An existing printer is kept, so each call adds another print job to the same
            // printer.
            if (Printer == null)
            {
                NotePrinter notePrinter = new NotePrinter(StaticResource);
                Printer = notePrinter.GetPrinter();
            }

            _runtimeModel.VariantListener = _variantListener;
            var generateParam = new R1PrintGenerateParam();
            generateParam.RuntimeModel = _runtimeModel;
            generateParam.Sync = true;
            // Uses _pageProvider as it stands, which is normally set through EconomizePageProvider
            // or an earlier build, so successive models share one page provider.
            generateParam.PageProvider = _pageProvider;
            // The economize listener and custom page numbering let the engine adjust paging and
            // page numbers across the shared provider.
            generateParam.EngineListener = runtimeArgs.EconomizeListener;
            generateParam.CustomPageNumParam = runtimeArgs.PageNumParam;
            Generate(generateParam);

            ReportModel reportModel = _runtimeModel.ReportModel;
            R1PrintInfo pi = R1PrintModelHelper.GetPrintInfo(reportModel);

            IPrintJob pj = CreatePrintJob(pi, _pageProvider, _runtimeModel);
            Printer.AddPrintJob(pj);
        }
        #endregion
    }
}
