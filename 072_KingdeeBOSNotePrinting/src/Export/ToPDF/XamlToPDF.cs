/*
 * Converts one or more XAML strings, or a list of DevExpress printing pages, into a PDF file. Each
 * constructor first installs a process-wide PdfSharp font resolver. It then turns its input into
 * PageInfo models: XAML goes through the ParserManager and pages through a DevParserManager, and
 * both receive the same PDFParam. SaveToPDF hands the page list and those parameters to the
 * PDFManager to write the file, then releases the models and pages, so one instance serves one
 * file.
 */
using Kingdee.BOS.Log;
using Kingdee.BOS.NotePrinting.Export.ToPDF.DevParser;
using Kingdee.BOS.NotePrinting.Export.ToPDF.FontResolver;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Model;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Parser;
using Kingdee.BOS.NotePrinting.Export.ToPDF.PDF;
using Kingdee.BOS.NotePrinting.Util;
using PdfSharp.Fonts;
using System;
using System.Collections.Generic;
using System.IO;
using DevExpress.XtraPrinting;
using PageInfo = Kingdee.BOS.NotePrinting.Export.ToPDF.Model.PageInfo;

namespace Kingdee.BOS.NotePrinting.Export.ToPDF
{
    /// <summary>
    /// No single constructor fills both the XAML list and the DevExpress pages. Only the page-info
    /// list is used by both input paths.
    /// </summary>
    public class XamlToPDF
    {
        /// <summary>
        /// 集合
        /// </summary>
        private readonly List<string> _xamls = new List<string>(8);
        /// <summary>
        /// 页面信息集合
        /// </summary>
        private readonly List<PageInfo> _pageInfoList = new List<PageInfo>(8);
        /// <summary>
        /// Dev页面集合
        /// </summary>
        private readonly PageList _pages = null;

        /// <summary>
        /// 解析管理器
        /// </summary>
        private readonly ParserManager _parserManager = new ParserManager();
        /// <summary>
        /// PDF管理器
        /// </summary>
        private readonly PDFManager _pdfManager = new PDFManager();

        /// <summary>
        /// PDF生成所需的参数相关类
        /// </summary>
        private readonly PDFParam _pdfParam = new PDFParam();

        /// <summary>
        /// 构造函数-单个xaml
        /// </summary>
        /// <param name="xaml"></param>
        public XamlToPDF(string xaml)
            : this(new List<string>() { xaml })
        {

        }

        /// <summary>
        /// 构造函数-多个xaml
        /// </summary>
        /// <param name="xamls"></param>
        public XamlToPDF(List<string> xamls)
            : this(xamls, null)
        {

        }

        /// <summary>
        /// 构造函数-多个xaml
        /// </summary>
        /// <param name="xamls"></param>
        /// <param name="pdfParam"></param>
        public XamlToPDF(List<string> xamls, PDFParam pdfParam)
        {
            // The resolver is global, so the first instance to get here sets it for every later
            // instance.
            this.InitFontResolver();

            // A null argument falls back to a default PDFParam, so the parsers and the PDF manager
            // never receive null.
            this._pdfParam = pdfParam ?? new PDFParam();

            this._xamls.Clear();
            // The caller's strings are copied into this instance's own list, so the clearing in
            // ReleaseResource leaves the caller's list intact. A null list throws here.
            this._xamls.AddRange(xamls);

            // Parsing runs now, during construction, and only after _pdfParam has been resolved.
            this.InitXamlToModel();
        }

        /// <summary>
        /// 构造函数-Dev集合
        /// </summary>
        /// <param name="pages"></param>
        public XamlToPDF(PageList pages)
            : this(pages, null)
        {

        }

        /// <summary>
        /// 构造函数-Dev集合
        /// </summary>
        /// <param name="pages"></param>
        /// <param name="pdfParam"></param>
        public XamlToPDF(PageList pages, PDFParam pdfParam)
        {
            this.InitFontResolver();

            this._pdfParam = pdfParam ?? new PDFParam();

            // Kept only so that ReleaseResource can release each page once the PDF has been
            // written.
            this._pages = pages;

            var devParserManager = new DevParserManager(pages, this._pdfParam);
            // Replaces the field's initial empty list with the models built from the DevExpress
            // controls.
            this._pageInfoList = devParserManager.DevCtrlToPageInfo();
        }

        /// <summary>
        /// 保存至PDF文件
        /// </summary>
        /// <param name="filePath"></param>
        public void SaveToPDF(string filePath)
        {
            // An empty or whitespace path is rejected before any directory or file work is done.
            if (string.IsNullOrWhiteSpace(filePath)) throw new ArgumentException("filePath不能为空");

            string dir = Path.GetDirectoryName(filePath);
            // Creates the missing target folder, including any intermediate folders.
            if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);

            // Passes the PDF manager the same parameter object the parsers used.
            this._pdfManager.SetPDFParam(this._pdfParam);
            this._pdfManager.ToFile(this._pageInfoList, filePath);

            // Runs only if ToFile returns normally. Afterwards the page list is empty, so a second
            // SaveToPDF call would pass ToFile an empty list.
            this.ReleaseResource();
        }

        /// <summary>
        /// Static lock shared by all instances; it guards the one-time assignment of the global
        /// font resolver.
        /// </summary>
        private static readonly object _staticObj = new object();
        /// <summary>
        /// 初始化字体解析器
        /// <para>解决PDF不支持中文的问题</para>
        /// </summary>
        private void InitFontResolver()
        {
            if (null == GlobalFontSettings.FontResolver)
            {
                lock (_staticObj)
                {
                    // The check is repeated inside the lock so that two threads that both saw null
                    // do not each install a resolver.
                    if (null == GlobalFontSettings.FontResolver)
                    {
                        GlobalFontSettings.FontResolver = new UnicodeFontResolver();
                    }
                }
            }
        }

        /// <summary>
        /// 初始化Xaml解析为PDF数据结构数据
        /// </summary>
        private void InitXamlToModel()
        {
            // The parameters are set before XamlToModel so the parser has them while it appends
            // pages to _pageInfoList.
            this._parserManager.SetPDFParam(this._pdfParam);
            this._parserManager.XamlToModel(this._xamls, this._pageInfoList);
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        private void ReleaseResource()
        {
            if (this._xamls != null && this._xamls.Count > 0)
            {
                this._xamls.Clear();
            }
            // Walks every border on every page, dropping text blocks and disposing images, then
            // clears each page's border and line lists.
            if (this._pageInfoList != null && this._pageInfoList.Count > 0)
            {
                foreach (var page in this._pageInfoList)
                {
                    if (page.BorderList != null && page.BorderList.Count > 0)
                    {
                        foreach (var border in page.BorderList)
                        {
                            try
                            {
                                if (border.TextBlock != null)
                                {
                                    //WPF的Block是无法主动释放的, 它没实现IDispose接口, 可以设为null方便GC
                                    border.TextBlock = null;
                                }
                                // Only images without a StaticResKey are disposed. A keyed image
                                // keeps both its Image and its ImageBlock here.
                                if (border.ImageBlock != null && border.ImageBlock.Image != null && string.IsNullOrWhiteSpace(border.ImageBlock.StaticResKey))
                                {
                                    border.ImageBlock.Image.Dispose();
                                    border.ImageBlock.Image = null;
                                    border.ImageBlock = null;
                                }
                            }
                            catch (Exception e)
                            {
                                // A failure on one border is logged, its references are nulled
                                // anyway, and the loop continues with the remaining borders.
                                Logger.Error("BOS", "Release Resource Error!", e);
                                border.TextBlock = null;
                                border.ImageBlock.Image = null;
                                border.ImageBlock = null;
                            }

                        }
                    }
                    page.BorderList.Clear();
                    page.Lines.Clear();
                }
                this._pageInfoList.Clear();
            }

            // Set only by the DevExpress constructors; for XAML input this is null and the block
            // is skipped.
            if (this._pages != null && this._pages.Count > 0)
            {
                var count = this._pages.Count;
                Page page;
                for (var i = 0; i < count; i++)
                {
                    page = this._pages[i];
                    if (page != null)
                    {
                        // Null entries in the page list are skipped.
                        page.ReleaseResource();
                    }
                }
            }
        }
    }
}
