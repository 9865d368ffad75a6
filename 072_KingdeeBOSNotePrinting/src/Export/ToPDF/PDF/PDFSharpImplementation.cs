/*
 * Renders parsed pages to one PDF file with PdfSharp. For each PageInfo it adds a page sized from
 * DIPs to points, then walks the page's borders, drawing each border's frame, then its text, then
 * its image, and finally the page's lines, so later layers paint over earlier ones. PDFParam is
 * passed to every drawing helper, and the XForm cache is handed to every image draw on every page
 * and across ToFile calls on this instance. The file is written once, after all pages are drawn.
 */
using Kingdee.BOS.NotePrinting.Export.ToPDF.Drawing;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Interface;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Model;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Parser;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Utils;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.NotePrinting.Export.ToPDF.PDF
{
    internal class PDFSharpImplementation : IPDF
    {
        /// <summary>
        /// PDF参数信息
        /// </summary>
        public PDFParam PDFParam { get; set; }

        /// <summary>
        /// XForms字典
        /// </summary>
        internal Dictionary<string, XForm> XFormDic { get; private set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public PDFSharpImplementation()
        {
            // Keys are compared ignoring case, so two keys differing only in case share one entry;
            // 8 is only the starting capacity.
            XFormDic = new Dictionary<string, XForm>(8, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 另存PDF文件
        /// </summary>
        /// <param name="pageInfoList">过渡模型页</param>
        /// <param name="filePath">路径</param>
        public void ToFile(List<PageInfo> pageInfoList, string filePath)
        {
            // A null or empty list creates no document and writes no file.
            if (pageInfoList != null && pageInfoList.Count > 0)
            {
                using (PdfDocument document = new PdfDocument())
                {
                    foreach (var pageInfo in pageInfoList)
                    {
                        PdfPage page = document.AddPage();
                        XGraphics gfx = XGraphics.FromPdfPage(page);
                        // 设置画布大小
                        double pageWidth = GraphicsDpi.DIPToPoint(pageInfo.Width);
                        double pageHeight = GraphicsDpi.DIPToPoint(pageInfo.Height);
                        // Example: a page 794 DIPs wide becomes 794 × 72 / 96 = 595.5 points,
                        // rounded to four decimals by DIPToPoint.
                        page.Width = new XUnit(pageWidth, XGraphicsUnit.Point);
                        page.Height = new XUnit(pageHeight, XGraphicsUnit.Point);

                        // 边线、文本、图片
                        if (pageInfo.BorderList != null && pageInfo.BorderList.Count > 0)
                        {
                            foreach (Border border in pageInfo.BorderList)
                            {
                                Style style = pageInfo.GetStyle(border.TargetStyle);
                                // A border whose style key does not resolve is skipped entirely,
                                // including its text and image.
                                if (style == null) continue;
                                // 绘制边线
                                DrawBorder drawBorder = new DrawBorder(PDFParam, pageInfo, gfx);
                                drawBorder.SetBorder(border);
                                drawBorder.SetBorderStyle(style);
                                drawBorder.Draw();

                                // 绘制文本
                                if (border.TextBlock != null)
                                {
                                    // Text is drawn after the frame, so it sits on top of it, and
                                    // it receives the style's border thickness along with the
                                    // border.
                                    DrawText drawText = new DrawText(PDFParam, pageInfo, gfx);
                                    drawText.SetBorder(border);
                                    drawText.SetThickness(style.XBorderThickness);
                                    drawText.SetTextBlock(border.TextBlock);
                                    drawText.Draw();
                                }

                                // 绘制图片
                                if (border.ImageBlock != null)
                                {
                                    DrawImage drawImage = new DrawImage(PDFParam, pageInfo, gfx);
                                    drawImage.SetBorder(border);
                                    drawImage.SetThickness(style.XBorderThickness);
                                    drawImage.SetImageBlock(border.ImageBlock);
                                    // Unlike the text helper, the image helper also gets the
                                    // document and the shared XForm cache.
                                    drawImage.SetDocument(document);
                                    drawImage.SetXFormDic(XFormDic);
                                    drawImage.Draw();
                                }
                            }
                        }

                        // 线条
                        DrawLine drawLine = new DrawLine(PDFParam, pageInfo, gfx);
                        // Lines are drawn after every border on the page, so they appear above
                        // frames, text and images, and they are drawn even when the page has no
                        // borders.
                        drawLine.Draw();
                    }
                    // Save runs only after every page is drawn; an exception while drawing means
                    // this call writes no file, and the using block disposes the document either
                    // way.
                    document.Save(filePath);
                }
            }
        }
    }
}
