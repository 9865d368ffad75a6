/*
 * Collects pages from one or more R1PrintCtrl exports into a single DevExpress PrintingSystem and
 * writes them out as an XLS, XLSX or PDF file. The expected order is Begin, one or more Build
 * calls, End, then ToFile; ToFile does nothing unless a Build overload has run on this instance.
 * Before writing, every inner brick of each page's composite bricks is rewritten in place:
 * page-number tokens are replaced, PDF text gets font substitution, and Excel images get a 300 dpi
 * resolution. PDF output goes through DevExpress directly, through a configured export queue, or
 * through a XAML-to-PDF converter. BuildWithImage can swap selected pages for server-rendered
 * images, and Dispose releases the PrintingSystem.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Export;
using DevExpress.XtraPrinting.Export.Pdf;
using Kingdee.BOS.BusinessEntity.OSS.LogModel;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.NotePrinting.DevExtend;
using Kingdee.BOS.NotePrinting.Export.ToPDF;
using Kingdee.BOS.NotePrinting.Framework.BehaivorLog;
using Kingdee.BOS.NotePrinting.Framework.PrintImpl;
using Kingdee.BOS.NotePrinting.Model;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Browser;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.Resources;
using Kingdee.BOS.NotePrinting.Util;
using Kingdee.BOS.NotePrinting.Util.Fonts;
using Kingdee.BOS.NotePrinting.XamlExport;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper.Report;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Log = Kingdee.BOS.Log.Logger;
using ImageUtil = Kingdee.BOS.NotePrinting.Util.ImageUtil;
using MethodHook = Kingdee.BOS.Detour.MethodHook;

namespace Kingdee.BOS.NotePrinting.KDNote
{
    /// <summary>
    /// Owns one PrintingSystem for its lifetime and follows the dispose pattern with a finalizer;
    /// font decisions and build offsets are per-instance state shared by every export made through
    /// it.
    /// </summary>
    public class ExportHelper : IDisposable
    {
        /// <summary>
        /// The document that Build fills and ToFile writes; Dispose(true) disposes it and sets it
        /// to null.
        /// </summary>
        private PrintingSystem exportPS;

        /// <summary>
        /// Used only by BuildWithImage to stamp page numbers into page XAML and to turn that XAML
        /// into images.
        /// </summary>
        private ImageServiceHelper _imageServiceHelper;

        /// <summary>
        /// Set only by the ExportHelperParam constructor; when null, the custom XAML PDF path
        /// exports without a template static resource.
        /// </summary>
        private PrintCacheManager _printCacheManager;

        /// <summary>
        /// Token in text bricks replaced by the current page number during special handling.
        /// </summary>
        private const string ReplcaeKey_LocalPage = "GetPageNumber()";

        /// <summary>
        /// Token in text bricks replaced by the total page count, either the physical count or the
        /// largest CrossPageIndex in PageNumParamList.
        /// </summary>
        private const string ReplcaeKey_TotalPage = "GetPageTotal()";

        /// <summary>
        /// When non-empty, InnerBrickHandle uses these entries for cross-page totals and group page
        /// keys before the common replacement runs.
        /// </summary>
        private List<CustomPageNumParam> pageNumParamList;

        public List<CustomPageNumParam> PageNumParamList
        {
            get
            {
                return pageNumParamList;
            }
            set
            {
                pageNumParamList = value;
            }
        }

        /// <summary>
        /// Reads the default page settings once per AppDomain and discards the value; any exception
        /// is logged instead of failing type initialization.
        /// </summary>
        static ExportHelper()
        {
            try
            {
                System.Drawing.Printing.PageSettings pageSettings = PageSettingsHelper.Instance.DefaultSettings;
            }
            catch (Exception ex)
            {
                Kingdee.BOS.Log.Logger.Error("NotePrinting", "Kingdee.BOS.NotePrinting.KDNote.ExportHelper", ex);
            }
        }

        public ExportHelper()
        {
            exportPS = new PrintingSystem();

            this._imageServiceHelper = new ImageServiceHelper();

            // Font family name to marker, compared case-insensitively, so names differing only in
            // case share one decision.
            this._fontDic = new Dictionary<string, int>(16, StringComparer.OrdinalIgnoreCase);
            this._fontHash = new HashSet<Font>();
        }

        /// <summary>
        /// A null param keeps the defaults: no cache manager and the language id 2052.
        /// </summary>
        public ExportHelper(ExportHelperParam param) : this()
        {
            if (param != null)
            {
                this._printCacheManager = param.PrintCacheManager;
                this._language = param.CultureLanguage;
            }
        }

        /// <summary>
        /// Passed by ref to every Build overload together with offsetY, so any position change one
        /// export makes is seen by the next Build on this instance.
        /// </summary>
        private float offsetX = 0f;

        private float offsetY = 0f;

        /// <summary>
        /// Gate for ToFile; it is set before the export runs, so it stays true even if that export
        /// throws.
        /// </summary>
        private bool hasBuild = false;

        private string _directioy = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, KeyConst.TEMPFILEPATH);

        /// <summary>
        /// Language id passed to FontFamily.GetName, so the same font yields the same _fontDic key
        /// for the whole instance.
        /// </summary>
        private int _language = 2052;

        /// <summary>
        /// Per-family decision kept across PDF exports on this instance: -9999 means the font
        /// registered for PDF and is kept, 1 means it is replaced with SimSun.
        /// </summary>
        private Dictionary<string, int> _fontDic;

        private HashSet<Font> _fontHash;

        /// <summary>
        /// Wraps any failure in a KDException that keeps the original message and inner exception;
        /// End passes exceptions through unchanged.
        /// </summary>
        public void Begin()
        {
            try
            {
                exportPS.Begin();
            }
            catch (Exception ex)
            {
                throw new KDException("NotePrint.PrintExport.ExportHelper.Begin", ex.Message, ex);
            }
        }

        public void End()
        {
            exportPS.End();
        }

        public void Build(R1PrintCtrl browser, string exportType)
        {
            this.hasBuild = true;
            // The control appends its pages to exportPS and may move the shared offsets for the
            // next call.
            browser.Export(this.exportPS, ref this.offsetX, ref this.offsetY, exportType);
        }

        public void Build(R1PrintCtrl browser, ExportType exportType)
        {
            this.hasBuild = true;
            browser.Export(exportPS, ref this.offsetX, ref this.offsetY, exportType);
        }

        /// <summary>
        /// Same as Build, but exports through the cross-template economize path with the given
        /// print info.
        /// </summary>
        public void BuildCrossTemplateEconomize(R1PrintCtrl r1PrintCtrl, R1PrintInfo printInfo, ExportType exportType)
        {
            this.hasBuild = true;
            r1PrintCtrl.ExportCrossTemplateEconomize(exportPS, printInfo, ref this.offsetX, ref this.offsetY, exportType);
        }

        [Obsolete("废弃")]
        public void ToFile(string filePath, string fileType, string sheetName)
        {
            // Sets DevExpress Document's non-public correctImportBrickBounds flag through
            // reflection before any export.
            FieldInfo field = typeof(Document).GetField("correctImportBrickBounds", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
            field.SetValue(this.exportPS.Document, true);

            // The type string is compared case-insensitively with the enum names; anything other
            // than EXCELX or PDF is written as XLS.
            if (fileType.Equals(ExportFileType.EXCELX.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                ExcelSpecialHandle();
                XlsxExportOptions exportOption = new XlsxExportOptions(TextExportMode.Value);
                exportOption.SheetName = sheetName;
                MethodHook.Install(null);
                this.exportPS.ExportToXlsx(filePath, exportOption);
            }
            else if (fileType.Equals(ExportFileType.PDF.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                PDFSpecialHandle();
                PdfExportOptions pdfExportOption = new PdfExportOptions();
                pdfExportOption.DocumentOptions.Title = sheetName;
                this.exportPS.ExportToPdf(filePath, pdfExportOption);
            }
            else
            {
                ExcelSpecialHandle();
                XlsExportOptions exportOption = new XlsExportOptions(TextExportMode.Value);
                exportOption.SheetName = sheetName;
                MethodHook.Install(null);
                this.exportPS.ExportToXls(filePath, exportOption);
            }
        }

        [Obsolete("废弃")]
        public void ToFile(string filePath, ExportFileType fileType, string sheetName)
        {
            FieldInfo field = typeof(Document).GetField("correctImportBrickBounds", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
            field.SetValue(this.exportPS.Document, true);
            switch (fileType)
            {
                case ExportFileType.EXCELX:
                    ExcelSpecialHandle();
                    XlsxExportOptions exportOption = new XlsxExportOptions(TextExportMode.Value);
                    exportOption.SheetName = sheetName;
                    MethodHook.Install(null);
                    this.exportPS.ExportToXlsx(filePath, exportOption);
                    break;
                case ExportFileType.PDF:
                    PDFSpecialHandle();
                    PdfExportOptions pdfExportOption = new PdfExportOptions();
                    pdfExportOption.DocumentOptions.Title = sheetName;
                    this.exportPS.ExportToPdf(filePath, pdfExportOption);
                    break;
                default:
                    ExcelSpecialHandle();
                    XlsExportOptions xlsExportOption = new XlsExportOptions(TextExportMode.Value);
                    xlsExportOption.SheetName = sheetName;
                    MethodHook.Install(null);
                    this.exportPS.ExportToXls(filePath, xlsExportOption);
                    break;
            }

        }

        /// <summary>
        /// Logs, then always throws a KDException for a non-null exception; only a null exception
        /// returns, and ToFile then records the file as if it had been written.
        /// </summary>
        private void PackageDevException(Exception e, ExportFileType exportType)
        {
            if (e == null) return;

            Kingdee.BOS.Log.Logger.Error("NotePrint.ExportHelper", e.Message, e);

            // An ArgumentException thrown by a Bitmap constructor (TargetSite named .ctor on type
            // Bitmap) gets a localized message about the bound image data; every other exception
            // gets the export type and message.
            if (e is ArgumentException)
            {
                ArgumentException argExcp = (ArgumentException)e;

                if (argExcp.TargetSite != null && argExcp.TargetSite.ReflectedType != null
                    && StringUtils.EqualsIgnoreCase(argExcp.TargetSite.ReflectedType.Name, "Bitmap")
                    && StringUtils.EqualsIgnoreCase(argExcp.TargetSite.Name, ".ctor"))
                {
                    throw new KDException("NotePrint", ResManager.LoadKDString("图片异常，检查当前套打中关联的图片控件所绑定的数据是否存在异常，如dpi异常", "00215212000013867", SubSystemType.BOS), e);
                }
            }

            throw new KDException("NotePrint", string.Format("PrintExport to {0} Error, Msg:{1}", exportType, e.Message), e);
        }

        public void ToFile(PrintExportInfo pExInfo, ExportFileInfo fileInfo, ExportArgs args)
        {
            // Missing export info or file info, or no prior Build, returns silently without
            // writing a file or recording anything.
            if (pExInfo == null || fileInfo == null) return;

            if (!hasBuild) return;

            // Same reflection flag as the older overloads, but skipped when the field cannot be
            // found.
            FieldInfo field = typeof(Document).GetField("correctImportBrickBounds", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (field != null)
            {
                field.SetValue(this.exportPS.Document, true);
            }

            try
            {
                switch (pExInfo.FileType)
                {
                    case ExportFileType.EXCELX:

                        ExcelSpecialHandle();

                        XlsxExportOptions xlsxOption = new XlsxExportOptions(TextExportMode.Value);
                        // A null args gives an empty sheet name.
                        xlsxOption.SheetName = args == null ? string.Empty : args.SheetName;
                        MethodHook.Install(null);
                        this.exportPS.ExportToXlsx(fileInfo.FilePath, xlsxOption);
                        break;

                    case ExportFileType.PDF:

                        ExportToPdf(pExInfo, fileInfo, args);

                        break;
                    default:

                        ExcelSpecialHandle();

                        XlsExportOptions xlsOption = new XlsExportOptions(TextExportMode.Value);
                        xlsOption.SheetName = args == null ? string.Empty : args.SheetName;
                        MethodHook.Install(null);
                        this.exportPS.ExportToXls(fileInfo.FilePath, xlsOption);

                        break;
                }
            }
            catch (Exception ex)
            {
                // PackageDevException rethrows, so the file is added to ExportFileInfos below only
                // when the export succeeded.
                PackageDevException(ex, pExInfo.FileType);
            }

            // The list is created on first use and each call appends, so one PrintExportInfo can
            // collect several files.
            if (pExInfo.ExportFileInfos == null) pExInfo.ExportFileInfos = new List<ExportFileInfo>();
            pExInfo.ExportFileInfos.Add(fileInfo);
        }

        /// <summary>
        /// Picks one of three PDF routes: custom XAML export when UsedCustomExportPDF is set,
        /// otherwise a queued DevExpress export when the queue is enabled and a task can be
        /// created, otherwise a direct DevExpress export.
        /// </summary>
        private void ExportToPdf(PrintExportInfo printExportInfo, ExportFileInfo fileInfo, ExportArgs args)
        {
            if (printExportInfo.UsedCustomExportPDF)
            {
                // Fonts are loaded once before the first custom PDF export.
                if (!FontLoader.IsInitialized)
                {
                    FontLoader.Load();
                }
                ExportCustomPDF(printExportInfo, fileInfo, args);
                return;
            }
            else
            {
                bool useExportQueue = KDConfiguration.Current.IsExportQueue;
                if (useExportQueue)
                {
                    // A null task falls through to the direct export below.
                    ExportTask task = ExportQueueUtil.CreateExportTask(printExportInfo.SourceType);
                    if (task != null)
                    {
                        task.ExecuteExportTask = () =>
                        {
                            ExportPDFWithDev(fileInfo, args);
                        };
                        ExportQueueUtil.EnqueueTask(task);

                        // The timeout is configured in minutes, for example 5 becomes 300000 ms; a
                        // timeout is only logged and the method still returns without exporting
                        // directly.
                        bool isExportSuccess = task.WaitExecute((int)TimeSpan.FromMinutes(KDConfiguration.Current.ExportQueueTimeOut).TotalMilliseconds);
                        if (!isExportSuccess)
                        {
                            Kingdee.BOS.Log.Logger.Debug("BOS", string.Format("Task TimeOut"));
                        }
                        // An exception captured by the queued task is rethrown here, so ToFile's
                        // PackageDevException handling still applies.
                        if (task.exception != null)
                        {
                            throw task.exception;
                        }
                        return;
                    }
                }
                ExportPDFWithDev(fileInfo, args);
            }
        }

        /// <summary>
        /// Runs PDF special handling on the bricks, then exports with args.PdfTitle as the document
        /// title, or an empty title when args is null.
        /// </summary>
        private void ExportPDFWithDev(ExportFileInfo fileInfo, ExportArgs args)
        {
            PDFSpecialHandle();
            PdfExportOptions pdfOption = new PdfExportOptions();
            pdfOption.DocumentOptions.Title = args == null ? string.Empty : args.PdfTitle;
            this.exportPS.ExportToPdf(fileInfo.FilePath, pdfOption);
        }

        /// <summary>
        /// Writes the PDF through XamlToPDF instead of DevExpress. With no pages or no TrackInfo it
        /// returns without creating a file. ExportCustomPDFType 0 hands the DevExpress pages
        /// straight to XamlToPDF; any other value first exports each page to a XAML string.
        /// </summary>
        private void ExportCustomPDF(PrintExportInfo printExportInfo, ExportFileInfo fileInfo, ExportArgs args)
        {
            if (this.exportPS == null || this.exportPS.Pages == null || this.exportPS.Pages.Count == 0) return;
            if (printExportInfo == null || printExportInfo.TrackInfo == null) return;

            // True limits handling to page tokens and the check-mark character; alignment and font
            // substitution are skipped.
            PDFSpecialHandle(true);

            int exportType = KDConfiguration.Current.ExportCustomPDFType;

            if(exportType == 0)
            {
                XamlToPDF xtoPDF = new XamlToPDF(this.exportPS.Pages);
                xtoPDF.SaveToPDF(fileInfo.FilePath);
            }
            else
            {
                // The template id of the first export item selects the static resource; when there
                // are no items or no cache manager, the resource stays null.
                string templateId = string.Empty;
                if (!ListUtils.IsEmpty(printExportInfo.ExportItems))
                {
                    var item = printExportInfo.ExportItems.FirstOrDefault();
                    if (item != null)
                    {
                        templateId = item.TemplateId;
                    }
                }

                StaticResource staticResource = null;

                if (_printCacheManager != null && !string.IsNullOrEmpty(templateId))
                {
                    staticResource = _printCacheManager.GetResourceByTemplateId(templateId);
                }

                // One XAML string per page in page order; the page number passed to the exporter
                // is one-based.
                List<string> xamlList = new List<string>(this.exportPS.Pages.Count);

                StringBuilder strXML = new StringBuilder(5 * 1024);

                for (int i = 0; i < this.exportPS.Pages.Count; i++)
                {
                    Page iPage = this.exportPS.Pages[i];

                    XamlExportParam xep = new XamlExportParam() { StrXml = strXML, Page = iPage, PageNumber = (i + 1), PageCount = this.exportPS.Pages.Count, Compatibility = XamlCompatibility.Silverlight, TargetAssemblyName = "DevExpress.XtraPrinting.v13.1", IsRemoveBom = true };
                    XamlExporter xe = new XamlExporter();
                    xe.StaticResource = staticResource;
                    xe.PrintCacheManager = _printCacheManager;
                    xe.XamlExporterNonClient = true;

                    xe.Export(xep);
                    // The builder is reused for every page, so it is cleared right after its text
                    // is copied out.
                    xamlList.Add(strXML.ToString());
                    strXML.Clear();
                }

                if (!ListUtils.IsEmpty(xamlList))
                {
                    XamlToPDF xtoPDF = new XamlToPDF(xamlList);
                    xtoPDF.SaveToPDF(fileInfo.FilePath);
                }
            }

        }

        /// <summary>
        /// Per-brick context for the handling actions: the brick, its one-based page number and the
        /// physical page count.
        /// </summary>
        class ExportSpecialHandleInfo
        {
            public BrickBase BrickBase;
            public int CurrentPage;
            public int TotalPage;
        }

        /// <summary>
        /// Replaces both page tokens with the info numbers, for example
        /// "GetPageNumber()/GetPageTotal()" on the third of five pages becomes "3/5". Replacement
        /// is in place, so tokens already replaced by InnerBrickHandle are not touched again.
        /// </summary>
        private Action<ExportSpecialHandleInfo> CommmonAction = new Action<ExportSpecialHandleInfo>((ExportSpecialHandleInfo info) =>
        {
            if (info.BrickBase is TextBrickBase)
            {
                TextBrickBase txtBase = info.BrickBase as TextBrickBase;

                txtBase.Text = txtBase.Text.Replace(ReplcaeKey_LocalPage, info.CurrentPage.ToString())
                    .Replace(ReplcaeKey_TotalPage, info.TotalPage.ToString());
            }
        });

        /// <summary>
        /// Visits only the bricks inside top-level CompositeBricks, page by page; other top-level
        /// bricks are skipped. Text is changed in place, so a later export on the same document
        /// sees numbers instead of tokens.
        /// </summary>
        private void InnerBrickHandle(Action<ExportSpecialHandleInfo> brickBaseAction)
        {
            int currPage = 0;
            int pageCount = 0;

            if (this.exportPS == null || this.exportPS.Pages == null || this.exportPS.Pages.Count == 0) return;

            // An empty or null PageNumParamList skips all custom numbering, and the action then
            // fills both tokens with physical values.
            bool validNumParam = !ListUtils.IsEmpty(this.PageNumParamList);
            bool isCrossPageUsedRealNum = false;
            pageCount = this.exportPS.Pages.Count;
            int totalPageCount = pageCount;
            if (validNumParam)
            {
                // Only the first entry's flag is used; the total becomes the largest
                // CrossPageIndex, for example 10 even when this document has 4 pages.
                isCrossPageUsedRealNum = this.PageNumParamList.Select(x => x.IsCrossPageUsedRealNum).FirstOrDefault();
                totalPageCount = this.PageNumParamList.Max(x => x.CrossPageIndex);
            }
            for (int i = 0; i < pageCount; i++)
            {
                currPage = i + 1;
                Page page = this.exportPS.Pages[i];
                // Null pages and pages without bricks are skipped, but currPage was already
                // advanced, so later pages keep their physical numbers.
                if (page == null || page.InnerBricks == null || page.InnerBricks.Count == 0)
                {
                    continue;
                }
                foreach (Brick brick in page.InnerBricks)
                {
                    if (!(brick is CompositeBrick))
                    {
                        continue;
                    }
                    foreach (Brick brickInner in (brick as CompositeBrick).InnerBricks)
                    {
                        if (validNumParam)
                        {
                            TextBrickBase txtBase = brickInner as TextBrickBase;
                            if (txtBase != null)
                            {
                                // With the flag set, the total is reset to the physical count and
                                // the current-page token is filled here; without it the
                                // current-page token is left for the action, which also uses the
                                // physical page number.
                                if (isCrossPageUsedRealNum)
                                {
                                    totalPageCount = pageCount;
                                    txtBase.Text = txtBase.Text.Replace(ReplcaeKey_LocalPage, currPage.ToString());
                                }
                                txtBase.Text = txtBase.Text.Replace(ReplcaeKey_TotalPage, totalPageCount.ToString());
                                // Each group key is replaced with that entry's GroupPageIndex, in
                                // list order.
                                foreach (var item in this.PageNumParamList)
                                {
                                    txtBase.Text = txtBase.Text.Replace(item.GroupPageTotalKey, item.GroupPageIndex.ToString());
                                }
                            }
                        }

                        // TotalPage is always the physical count, so any total token still left is
                        // filled with it by CommmonAction.
                        ExportSpecialHandleInfo info = new ExportSpecialHandleInfo() { BrickBase = brickInner, CurrentPage = currPage, TotalPage = pageCount };
                        brickBaseAction.Invoke(info);
                    }
                }
            }
        }

        private void PDFSpecialHandle()
        {
            PDFSpecialHandle(false);
        }

        /// <summary>
        /// Builds the per-brick PDF action and runs it over every page through InnerBrickHandle.
        /// </summary>
        private void PDFSpecialHandle(bool usedCustomExportPDF)
        {
            Action<ExportSpecialHandleInfo> PDFAction = new Action<ExportSpecialHandleInfo>((ExportSpecialHandleInfo info) =>
            {
                this.CommmonAction.Invoke(info);

                if (info.BrickBase is TextBrickBase)
                {
                    TextBrickBase txtBase = info.BrickBase as TextBrickBase;

                    // Replaces the checked-box character with a plain check mark.
                    txtBase.Text = txtBase.Text.Replace("☑", "√");
                }

                // Alignment is adjusted only for the DevExpress PDF route.
                if (info.BrickBase is KDTextBrick && !usedCustomExportPDF)
                {
                    KDTextBrick txtBase = info.BrickBase as KDTextBrick;
                    txtBase.AdjusTextAlignment();
                }

                //特殊处理导出pdf时，接收打印过程中使用的字体
                if (!usedCustomExportPDF)
                { 
                    if (info.BrickBase is TextBrick)
                    {
                        string fontFamilyName = string.Empty;
                        TextBrick textBrick = info.BrickBase as TextBrick;
                        if (textBrick != null && textBrick.Font != null)
                        {
                            // The family name in _language is the key for _fontDic.
                            fontFamilyName = textBrick.Font.FontFamily.GetName(this._language);


                            if (this._fontDic.ContainsKey(fontFamilyName))
                            {
                        //1.已处理过的字体：标记值小于0时保留原字体，否则替换为宋体
                                int optResult = this._fontDic[fontFamilyName];
                                // The return ends the action for this brick only; the loop goes on
                                // with the next brick.
                                if (optResult < 0) return;
                                textBrick.Font = new Font("SimSun", textBrick.Font.Size, textBrick.Font.Style, textBrick.Font.Unit);
                            }
                            else
                            {
                                //2.设置为标记值（-9999代表不满足FontFamily.GetName的字体，优先使用原始字体注册测试）；
                                bool nameIsSuccess = true;
                                try
                                {

                                    // Tries to register the font with the PDF font table; the
                                    // result is only a test and is disposed at once.
                                    PdfFonts fonts = new PdfFonts();
                                    PdfFont newFont = fonts.RegisterFont(textBrick.Font, false);
                                    if (newFont != null)
                                        newFont.Dispose();
                                    // A successful registration marks the family as kept, so later
                                    // bricks with this family skip the test.
                                    this._fontDic[fontFamilyName] = -9999;
                                }
                                catch (Exception)
                                {
                                    nameIsSuccess = false;
                                }
                                //3.统计已替换的不支持字体，判断是否已超过阈值；
                                //4.若未超过阈值，则此类字体均替换为系统宋体；
                                //5.若超过阈值，则抛出异常提示修改字体；
                                if (!nameIsSuccess)
                                {
                                    // Collects the families already replaced with SimSun
                                    // (non-negative markers) plus the current one.
                                    var errorDic1 = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                                    foreach (var item in this._fontDic)
                                    {
                                        if (item.Value < 0) continue;
                            
                                        errorDic1.Add(item.Key);
                                    }
                                    errorDic1.Add(fontFamilyName);
                                    int threshold1 = KDConfiguration.Current.ExportFontErrorCount;
                                    // For example, with a threshold of 3 and two families already
                                    // marked 1, a third failing family reaches the count of 3 and
                                    // the export fails with all three names listed; a threshold of
                                    // 1 or less fails on the first unsupported font.
                                    if (errorDic1.Count >= threshold1)
                                    {
                                        string msg1 = string.Format(ResManager.LoadKDString("当前模板中存在很多套打导出不支持的字体(如：{0})，不支持导出，请修改字体再导出，建议使用宋体。", "00215212000008554", SubSystemType.BOS), string.Join("、", errorDic1));
                                        throw new Exception(msg1);
                                    }
                                    // Below the threshold the brick keeps its size, style and unit
                                    // but uses SimSun.
                                    textBrick.Font = new Font("SimSun", textBrick.Font.Size, textBrick.Font.Style, textBrick.Font.Unit);
                            //标记该字体已替换为宋体
                                    this._fontDic[fontFamilyName] = 1;
                                }
                            
                            
                            }
                        }
                    }
                }
            });
            this.InnerBrickHandle(PDFAction);
        }

        /// <summary>
        /// Builds the per-brick Excel action: page tokens via CommmonAction, then image resolution
        /// set to 300 dpi.
        /// </summary>
        private void ExcelSpecialHandle()
        {

            Action<ExportSpecialHandleInfo> ExcelAction = new Action<ExportSpecialHandleInfo>(info =>
            {
                this.CommmonAction.Invoke(info);

                if (info.BrickBase is ImageBrick)
                {
                    try
                    {
                        ImageBrick imageBrick = info.BrickBase as ImageBrick;

                        if (imageBrick.Image != null)
                        {
                            Bitmap bitmap = null;
                            bool bitmapNeedDispose = false;

                            // An image that is already a Bitmap has its resolution set directly
                            // and stays on the brick.
                            if (imageBrick.Image is Bitmap)
                            {
                                bitmap = imageBrick.Image as Bitmap;
                                bitmapNeedDispose = false;
                            }
                            else
                            {
                                // Other image types are copied into a new Bitmap, which then
                                // replaces the brick's image.
                                bitmap = new Bitmap(imageBrick.Image);
                                bitmapNeedDispose = true;
                            }

                            if (bitmap == null) return;

                            bitmap.SetResolution(300, 300);

                            if (bitmapNeedDispose)
                            {
                                // The old image is disposed only for a KDImageBrick whose
                                // StaticResKey is empty; other bricks keep their old image
                                // undisposed.
                                if (imageBrick is KDImageBrick)
                                {
                                    KDImageBrick kdImageBrick = imageBrick as KDImageBrick;
                                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(kdImageBrick.StaticResKey))
                                    {
                                        imageBrick.Image.Dispose();
                                    }
                                }

                                imageBrick.Image = bitmap;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // An image error is logged and that brick is left as is, so the export
                        // continues.
                        Kingdee.BOS.Log.Logger.Error("BOS", "ExportHelper.ExcelSpecialHandle Error!", ex);
                    }
                }
            });

            this.InnerBrickHandle(ExcelAction);
        }

        /// <summary>
        /// Replaces the content of selected PDF pages with rendered images. Pages are listed in
        /// TrackInfo.NeedBuildImagePageInfo by zero-based index. The first pass exports those pages
        /// to numbered XAML, the service turns the XAML into images, and the second pass crops each
        /// image and puts it on its page.
        /// </summary>
        public void BuildWithImage(Context ctx, PrintExportInfo printExportInfo)
        {
            // Returns early, without timing or logging, for non-PDF exports, missing track info,
            // an empty document or an empty page map.
            if (printExportInfo == null || printExportInfo.TrackInfo == null || printExportInfo.FileType != ExportFileType.PDF) return;
            if (this.exportPS == null || this.exportPS.Pages == null || this.exportPS.Pages.Count == 0) return;

            Dictionary<int, object> pageImageCache = printExportInfo.TrackInfo.NeedBuildImagePageInfo;
            if (pageImageCache == null || pageImageCache.Count < 1) return;

            int pageCount = this.exportPS.Pages.Count;

            List<string> xamlList = new List<string>(pageCount);
            StringBuilder strXML = new StringBuilder(5 * 1024);
            Stopwatch st = new Stopwatch();
            st.Start();
            try
            {
                for (int i = 0; i < pageCount; i++)
                {
                    // Pages missing from the map keep their normal content.
                    if (!pageImageCache.ContainsKey(i)) continue;

                    Page iPage = this.exportPS.Pages[i];

                    BuildImagePageParam pageCacheParam = pageImageCache[i] as BuildImagePageParam;
                    if (pageCacheParam == null) throw new ArgumentException("pageParam is null");
                    if (pageCacheParam.RuntimeModel == null) throw new ArgumentException("pageParam.RuntimeModel is null");

                    XamlExporter xe = new XamlExporter()
                    {
                        ConfigInstance = pageCacheParam.RuntimeModel.ConfigInstance,
                        StaticResource = pageCacheParam.StaticResource,
                        PrintCacheManager = pageCacheParam.RuntimeModel.PrintCacheManager
                    };
                    // Each page is exported with its own runtime configuration and static
                    // resource.
                    xe.Export(strXML, iPage, i + 1, pageCount, XamlCompatibility.Silverlight, "DevExpress.XtraPrinting.v13.1");

                    // The helper stamps the one-based page number and the total into the XAML
                    // before it is collected.
                    xamlList.Add(this._imageServiceHelper.HandlePageNumber(strXML, i + 1, pageCount));
                    strXML.Clear();
                }

                if (xamlList == null || xamlList.Count < 1) return;

                DynamicObjectCollection transformConfigs = PrintServiceHelper.GetXamlTransformConfig(ctx);
                // Images come back for the collected XAML, and the second loop takes them in
                // order.
                List<Image> imageList = this._imageServiceHelper.GetImageByHttpHost(xamlList, transformConfigs);

                if (imageList == null || imageList.Count < 1) return;
                int count = 0;
                // Walks the listed pages in the same order as the first loop, so the running count
                // pairs each page with its image; if fewer images come back than listed pages, the
                // indexer throws and is reported through the catch below.
                for (int i = 0; i < pageCount; i++)
                {
                    if (!pageImageCache.ContainsKey(i)) continue;

                    Page iPage = this.exportPS.Pages[i];

                    BuildImagePageParam pageCacheParam = pageImageCache[i] as BuildImagePageParam;
                    if (pageCacheParam == null) throw new ArgumentException("pageParam is null");
                    if (pageCacheParam.RuntimeModel == null) throw new ArgumentException("pageParam.RuntimeModel is null");

                    Image iImg = imageList[count];
                    int x = 2;//2 倍分辨率
                    Rectangle rBefore = new Rectangle();
                    // For example, a PixelRegion of (10, 20, 300, 400) becomes a crop of (20, 40,
                    // 600, 800).
                    rBefore.X = pageCacheParam.PixelRegion.X * x;
                    rBefore.Y = pageCacheParam.PixelRegion.Y * x;
                    rBefore.Width = pageCacheParam.PixelRegion.Width * x;
                    rBefore.Height = pageCacheParam.PixelRegion.Height * x;

                    // The full image is disposed right after cropping; only the cropped copy is
                    // kept.
                    Image iImgCrop = ImageUtil.CropImage(iImg, rBefore);
                    iImg.Dispose();

                    if (!ListUtils.IsEmpty(iPage.InnerBricks))
                    {
                        // Only the first top-level brick is used, and only when it is a
                        // CompositeBrick; otherwise the page keeps its content, but the count
                        // still advances.
                        CompositeBrick cpBrick = iPage.InnerBricks[0] as CompositeBrick;

                        if (cpBrick != null)
                        {
                            if (iImgCrop != null)
                            {
                                Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Style eStyle = Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Styles.getStyle(Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Styles.getEmptySA());

                                // The page's existing bricks are dropped, leaving one borderless
                                // image brick at the origin sized to DocRegion.
                                cpBrick.InnerBricks.Clear();

                                KDImageBrick kdi = new KDImageBrick();
                                kdi.Image = iImgCrop;
                                kdi.Rect = new RectangleF(0, 0, pageCacheParam.DocRegion.Width, pageCacheParam.DocRegion.Height);
                                kdi.BackColor = eStyle.getBackground();
                                kdi.Sides = BorderSide.None;
                                kdi.PrintingSystem = this.exportPS;

                                cpBrick.InnerBricks.Add(kdi);
                            }
                        }
                    }
                    count++;
                }

            }
            catch (Exception ex)
            {
                // Any failure is logged and rethrown as a KDException carrying a localized message
                // followed by the original message.
                Kingdee.BOS.Log.Logger.Error("NotePrint.ExportHelper.BuildWithImage", ex.Message, ex);

                string errMsg = ResManager.LoadKDString("生成PDF异常，请联系管理员检查JobProcess服务", "00215212000007510", SubSystemType.BOS);
                errMsg += "\r\n" + ex.Message;
                throw new KDException("NotePrint", errMsg, ex);
            }
            finally
            {
                // Runs for every path that entered the try, including the early returns inside it,
                // and logs the PDF export time and page count asynchronously.
                st.Stop();
                TimeSpan ts = st.Elapsed;

                NotePrintLogUtils.WriteLogAsync(ctx, printExportInfo.FormId, "", NotePrintBehaviorType.EXPORTPDF, pageCount, ts);
            }
        }

        #region IDispose

        ~ExportHelper()
        {
            // The finalizer passes false, so the PrintingSystem is not touched from finalization.
            Dispose(false);
        }

        private bool disposed = false;

        public void Dispose()
        {
            // After disposal the finalizer is not needed, so it is suppressed.
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls do nothing after the first.
            if (this.disposed) return;

            if (disposing)
            {
                // 释放托管资源
                if (this.exportPS != null)
                {
                    this.exportPS.Dispose();
                    this.exportPS = null;
                }
            }

            this.disposed = true;
        }

        #endregion
    }
}
