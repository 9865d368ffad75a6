/*
 * Draws an electronic-signature preview directly onto a GDI+ Graphics rather than into a print
 * document. The constructor stores the pixel rectangle in document units and marks the helper as a
 * preview. It also fills ESignatureInfos with PreviewAmount placeholder items, so the preview
 * content comes from those items rather than from signature results. DrawBorder, DrawString and
 * DrawImage each convert the document-unit rectangle they receive back to pixels, truncate it to
 * integers and draw on Graphics.
 */
using System;
using System.Drawing;
using TextRenderer = System.Windows.Forms.TextRenderer;
using System.Linq;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using DevExpress.XtraPrinting;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.IO;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.NotePrint;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.Util.ESignature
{
    public class ESignatureRendererHelper:AbStractESignatureHelper
    {
        private Graphics graphics;

        public Graphics Graphics
        {
            get { return this.graphics; }
            set { this.graphics = value; }
        }

        private ESignatureRenderer eSignatureRenderer;

        public ESignatureRenderer ESignatureRenderer
        {
            get { return this.eSignatureRenderer; }
            set { this.eSignatureRenderer = value; }
        }

        public ESignatureRendererHelper(Graphics graphics, PageContainer c, ESignatureObject objESignature, Rectangle rect, Style style, ESignatureRenderer eSignatureRenderer)
        {
            this.Graphics = graphics;
            this.RectangleF = DevExpress.XtraPrinting.GraphicsUnitConverter.PixelToDoc(rect);
            this.ESignatureObject =objESignature;
            this.Style = style;
            this.IsPreview = true;
            // Each item's text is the localized label from ResManager followed by its number.
            // PreviewAmount 3 yields three items numbered 1, 2 and 3, and 0 yields an empty list.
            // A negative amount makes Enumerable.Range throw ArgumentOutOfRangeException.
            this.ESignatureInfos = Enumerable.Range(1, objESignature.PreviewAmount).Select(pu => new ESignatureInfo { Text = ResManager.LoadKDString("节点", "002425000006718", SubSystemType.Form, new object[0]) + pu }).ToList();
            this.ESignatureRenderer = eSignatureRenderer;
        }



        public override void DrawBorder(System.Drawing.RectangleF rectf)
        {
            rectf = DevExpress.XtraPrinting.GraphicsUnitConverter.DocToPixel(rectf);
            // The int casts truncate each coordinate toward zero, and the border is drawn with a
            // default 1-pixel black pen regardless of Style.
            var rect = new Rectangle((int)rectf.X, (int)rectf.Y, (int)rectf.Width, (int)rectf.Height);
            using (var pen = new Pen(Color.Black))
            {
                this.Graphics.DrawRectangle(pen, rect);
            }
        }

        public override void DrawString(string text, RectangleF textRect)
        {
            var rectf = DevExpress.XtraPrinting.GraphicsUnitConverter.DocToPixel(textRect);
            Rectangle rect = new Rectangle((int)rectf.X, (int)rectf.Y, (int)rectf.Width, (int)rectf.Height);
            // Text is inset by border plus padding on every side; e.g. BorderWidth 1 and
            // PaddingWidth 2 turn a 100×40 rectangle at (10, 10) into 94×34 at (13, 13).
            var expand = this.ESignatureObject.BorderWidth + this.ESignatureObject.PaddingWidth;
            var rct = new Rectangle(rect.Left + expand,
                rect.Top + expand,
                rect.Width - 2 * expand,
                rect.Height - 2 * expand);
            // The actual text drawing and its styling are delegated to R1PrintStringRender's
            // keep-clip instance.
            var render = R1PrintStringRender.GetKeepClipInstance();
            render.DrawText(this.Graphics, rct, text, this.Style, text);
        }

        public override void DrawImage(Image image, RectangleF imageRect)
        {
            var rectf = DevExpress.XtraPrinting.GraphicsUnitConverter.DocToPixel(imageRect);
            Rectangle rect = new Rectangle((int)rectf.X, (int)rectf.Y, (int)rectf.Width, (int)rectf.Height);
            // Images use the same inset as DrawString.
            var expand = this.ESignatureObject.BorderWidth + this.ESignatureObject.PaddingWidth;
            var rct = new Rectangle(rect.Left + expand,
                rect.Top + expand,
                rect.Width - 2 * expand,
                rect.Height - 2 * expand);
            // The image is disposed right after it is drawn, so callers must not use it
            // afterwards.
            if (image != null)
            {
                this.Graphics.DrawImage(image, rct);
                image.Dispose();
            }
        }
    }
}
