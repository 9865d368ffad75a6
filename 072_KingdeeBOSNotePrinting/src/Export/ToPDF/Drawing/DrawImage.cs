/*
 * Places one image cell on the PDF page. The caller sets the border, thickness, image block,
 * target document and a form cache; Draw then computes the target rectangle and picks a route.
 * Blocks with a static resource key are rendered once into an XForm that is cached and reused,
 * while the rest are decoded and drawn directly each time. Image bytes come from the block's
 * in-memory Image first and, failing that, from a Base64 entry on the page looked up by the
 * block's target style.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using Kingdee.BOS.Log;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Model;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Utils;
using Kingdee.BOS.NotePrinting.Util;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace Kingdee.BOS.NotePrinting.Export.ToPDF.Drawing
{
    internal sealed class DrawImage : AbstractDraw
    {
        private Border _border;
        private Thickness _thickness;
        private ImageBlock _imageBlock;
        private PdfDocument _document;
        /// <summary>
        /// Cache of rendered forms keyed by "{templateId}_{staticResKey}". The caller owns it, so a
        /// repeated static image is built only once for as long as the same dictionary is passed
        /// in.
        /// </summary>
        private Dictionary<string, XForm> _xformDic;

        internal DrawImage(PDFParam pdfParam, PageInfo pageInfo, XGraphics graphics)
            : base(pdfParam, pageInfo, graphics)
        {
        }

        internal void SetBorder(Border border)
        {
            this._border = border;
        }

        internal void SetThickness(Thickness thickness)
        {
            _thickness = thickness;
        }

        internal void SetImageBlock(ImageBlock imageBlock)
        {
            _imageBlock = imageBlock;
        }

        internal void SetDocument(PdfDocument document)
        {
            _document = document;
        }

        internal void SetXFormDic(Dictionary<string, XForm> xformDic)
        {
            _xformDic = xformDic;
        }

        internal override void Draw()
        {
            if (PageInfo == null) throw new ArgumentNullException("PageInfo is null!");
            // A missing image block, document or form cache means nothing is drawn; only a missing
            // page is treated as an error.
            if (_imageBlock == null) return;
            if (_document == null) return;
            if (_xformDic == null) return;

            double left = 0;
            double right = 0;
            double top = 0;
            double bottom = 0;

            if (_thickness != null)
            {
                left = _thickness.Left;
                right = _thickness.Right;
                top = _thickness.Top;
                bottom = _thickness.Bottom;
            }

            double x = GraphicsDpi.DIPToPoint(PageInfo.Left + _border.Left);
            double y = GraphicsDpi.DIPToPoint(PageInfo.Top + _border.Top);
            // Same rectangle rule as the border background: half of each pair of thicknesses is
            // taken off the size, so a 60 DIP tall border with top and bottom thickness 4 leaves
            // 56 before conversion.
            double width = GraphicsDpi.DIPToPoint(_border.Width - (left + right) / 2);
            double height = GraphicsDpi.DIPToPoint(_border.Height - (top + bottom) / 2);

            try
            {
                // A blank StaticResKey marks the image as dynamic, so it bypasses the form cache.
                if (string.IsNullOrWhiteSpace(_imageBlock.StaticResKey))
                {
                    // 绘制动态图片
                    DrawDynamicImage(x, y, width, height);
                }
                else
                {
                    // 绘制静态图片
                    DrawStaticImage(x, y, width, height);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 绘制静态图片
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        private void DrawStaticImage(double x, double y, double width, double height)
        {
            // A null form means no image bytes could be found, and nothing is drawn.
            XForm xform = GetOrAddXForm();

            if (xform != null)
            {
                // 绘制 Form
                XGraphics.DrawImage(xform, x, y, width, height);
            }
        }

        /// <summary>
        /// 获取或增加 Form
        /// </summary>
        /// <returns></returns>
        private XForm GetOrAddXForm()
        {
            XForm xform = null;

            // A blank TemplateId falls back to "cache", so a block with no template and key "logo"
            // uses the entry "cache_logo". The same key under two templates gives two separate
            // entries.
            string templateId = string.IsNullOrWhiteSpace(_imageBlock.TemplateId) ? "cache" : _imageBlock.TemplateId;
            string key = string.Format("{0}_{1}", templateId, _imageBlock.StaticResKey);

            if (_xformDic.ContainsKey(key))
            {
                xform = _xformDic[key];
            }
            else
            {
                // When no stream is available nothing is cached, so a later call with the same key
                // tries to load the image again.
                using (Stream stream = GetImageStream())
                {
                    if (stream != null)
                    {
                        // 创建 Form
                        XImage xImage = XImage.FromStream(stream);
                        // The form takes the size of the in-memory Image when there is one,
                        // otherwise the decoded pixel size, both passed through
                        // GraphicsDpi.DIPToPoint. The form is then stretched into the target
                        // rectangle when drawn.
                        double width = GraphicsDpi.DIPToPoint(_imageBlock.Image != null ? _imageBlock.Image.Width : xImage.PixelWidth);
                        double height = GraphicsDpi.DIPToPoint(_imageBlock.Image != null ? _imageBlock.Image.Height : xImage.PixelHeight);
                        xform = new XForm(_document, XUnit.FromPoint(width), XUnit.FromPoint(height));

                        // 绘制 Form
                        using (XGraphics gfx = XGraphics.FromForm(xform))
                        {
                            // The image is drawn once at the form origin at its natural size;
                            // later uses only scale the finished form into each target rectangle.
                            gfx.DrawImage(xImage, 0, 0);
                            gfx.Save();
                        }

                        // 添加到缓存中
                        _xformDic[key] = xform;
                    }
                }
            }

            return xform;
        }

        /// <summary>
        /// 绘制动态图片
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        private void DrawDynamicImage(double x, double y, double width, double height)
        {
            // The stream is disposed in the finally block whether decoding and drawing succeed or
            // throw.
            Stream stream = null;
            try
            {
                stream = GetImageStream();
                if (stream != null)
                {
                    XImage xImage = XImage.FromStream(stream);
                    XGraphics.DrawImage(xImage, x, y, width, height);
                }
            }
            finally
            {
                if (stream != null) stream.Dispose();
            }
        }

        /// <summary>
        /// 获取图片流
        /// </summary>
        /// <returns></returns>
        private Stream GetImageStream()
        {
            // Sources are tried in order: the block's in-memory Image, then
            // ImageUtil.GetImageStream on that same Image, then a Base64 entry from the page. The
            // first non-null stream wins, and null is returned when all of them fail.
            Stream stream = null;

            if (_imageBlock.Image != null)
            {
                // 从控件实时获取图片
                try
                {
                    MemoryStream memoryStream = new MemoryStream();

                    ImageFormat format = ImageFormat.Png;
                    string strImageFormatGuid = string.Empty;
                    // The encoded format follows the Image's RawFormat GUID; an empty or unlisted
                    // GUID keeps the default Png.
                    if (_imageBlock.Image.RawFormat != null && !Guid.Empty.Equals(_imageBlock.Image.RawFormat.Guid))
                    {
                        strImageFormatGuid = _imageBlock.Image.RawFormat.Guid.ToString();
                    }
                    switch (strImageFormatGuid)
                    {
                        case "b96b3cab-0728-11d3-9d7b-0000f81ef32e":
                            format = ImageFormat.Bmp;
                            break;
                        case "b96b3cac-0728-11d3-9d7b-0000f81ef32e":
                            format = ImageFormat.Emf;
                            break;
                        case "b96b3cad-0728-11d3-9d7b-0000f81ef32e":
                            format = ImageFormat.Wmf;
                            break;
                        case "b96b3cae-0728-11d3-9d7b-0000f81ef32e":
                            format = ImageFormat.Jpeg;
                            break;
                        case "b96b3cb0-0728-11d3-9d7b-0000f81ef32e":
                            format = ImageFormat.Gif;
                            break;
                        case "b96b3cb1-0728-11d3-9d7b-0000f81ef32e":
                            format = ImageFormat.Tiff;
                            break;
                        case "b96b3cb5-0728-11d3-9d7b-0000f81ef32e":
                            format = ImageFormat.Icon;
                            break;
                    }

                    _imageBlock.Image.Save(memoryStream, format);
                    // Rewinding to the start lets XImage.FromStream read the bytes just written.
                    memoryStream.Position = 0;
                    stream = memoryStream;
                }
                catch (Exception e)
                {
                    // A failed save is logged and swallowed, leaving the stream null so the
                    // ImageUtil fallback below is tried.
                    Logger.Error("BOS", "DrawImage.GetImageStream Error", e);
                }

                if (stream == null)
                {
                    stream = ImageUtil.GetImageStream(_imageBlock.Image, 100, false);
                }
            }

            // The Base64 route is used only when neither in-memory route produced a stream and the
            // block names a target style.
            if (stream == null && !string.IsNullOrWhiteSpace(_imageBlock.TargetStyle))
            {
                Base64String base64String = PageInfo.GetBase64String(_imageBlock.TargetStyle);
                if (base64String != null && base64String.Stream != null)
                {
                    stream = base64String.Stream;
                }
            }

            return stream;
        }

    }
}
