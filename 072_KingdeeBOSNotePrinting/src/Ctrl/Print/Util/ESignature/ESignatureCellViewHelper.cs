/*
 * Prints an electronic-signature cell into a DevExpress XtraPrinting document through bricks drawn
 * on PainterInfo.Graphics. The constructor casts the painter to ESignatureCell. It copies that
 * cell's signature setting, signature results, preview flag and items into the base helper's
 * properties, along with a document-unit rectangle and a style. Paint draws the cell's background
 * and borders, picks which items to show and passes them to the base class's vertical or
 * horizontal layout. DrawBorder, DrawString and DrawImage replace the base helper's drawing
 * methods with brick-based versions.
 */
using System.Collections.Generic;
using System.Drawing;
using DevExpress.Drawing;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.NotePrinting.Framework.Handler;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.Util.ESignature
{
    public class ESignatureCellViewHelper : AbStractESignatureHelper
    {
        /// <summary>
        /// Supplies the pixel offset of the cell (offsetX, offsetY) and the Graphics that every
        /// brick here is drawn into.
        /// </summary>
        private PainterInfo painterInfo;

        public PainterInfo PainterInfo
        {
            get { return this.painterInfo; }
            set { this.painterInfo = value; }
        }

        /// <summary>
        /// The cell being printed; its bounds give the printed width and height, and its background
        /// color is used by DrawString.
        /// </summary>
        private IPainter painter;

        public IPainter Painter
        {
            get { return this.painter; }
            set { this.painter = value; }
        }

        /// <summary>
        /// Signature results taken from the cell; when non-null they take priority over
        /// ESignatureInfos in Paint.
        /// </summary>
        private List<ESignatureResult> signatureResult;

        private List<ESignatureResult> SignatureResult
        {
            get { return this.signatureResult; }
            set { this.signatureResult = value; }
        }

        /// <summary>
        /// The painter must be an ESignatureCell; any other painter makes the cast below throw
        /// InvalidCastException after its bounds have already been read.
        /// </summary>
        public ESignatureCellViewHelper(IPainter painter, PainterInfo graInfo)
        {
            this.PainterInfo = graInfo;
            this.Painter = painter;
            RectangleF rct = painter.getPainterBounds();
            // A painter without a style of its own falls back to the style Styles.getStyle returns
            // for Styles.getEmptySA().
            Style style = painter.Style ?? Styles.getStyle(Styles.getEmptySA());
            // The rectangle combines the pixel offset from PainterInfo with the painter's pixel
            // width and height, each converted to document units separately.
            PointF ptp = DevExpress.XtraPrinting.GraphicsUnitConverter.PixelToDoc(new PointF(graInfo.offsetX, graInfo.offsetY));
            SizeF szsf = DevExpress.XtraPrinting.GraphicsUnitConverter.PixelToDoc(new SizeF(rct.Width, rct.Height));
            RectangleF rcdoc = new RectangleF(ptp, szsf);
            ESignatureCell esCell = (ESignatureCell)painter;
            this.RectangleF = rcdoc;
            this.ESignatureObject = esCell.ESignatureSetting;
            this.SignatureResult = esCell.SignatureResults;
            this.IsPreview = esCell.IsPreview;
            this.Style = style;
            this.ESignatureInfos = esCell.Items;
        }


        public override void Paint()
        {
            // This empty TextBrick carries only the cell's background color and borders, and it is
            // disposed when the using block ends.
            using (VisualBrick brick = new TextBrick())
            {
                brick.Text = "";
                // Location and size repeat the constructor's conversion, so the background brick
                // covers the same area as RectangleF.
                brick.Location = DevExpress.XtraPrinting.GraphicsUnitConverter.PixelToDoc(new PointF(this.PainterInfo.offsetX, this.PainterInfo.offsetY));
                brick.Size = DevExpress.XtraPrinting.GraphicsUnitConverter.PixelToDoc(new SizeF(this.Painter.getPainterBounds().Width, this.Painter.getPainterBounds().Height));
                brick.BackColor = this.Style.getBackground();
                this.PaintBorders(brick, this.Painter, this.Style);
                List<ESignaturePaintItem> list;
                // Results win over configured items: whenever SignatureResult is non-null, even if
                // it is empty, ESignatureInfos is ignored.
                if (this.SignatureResult != null)
                {
                    list = this.GetPaintItemByESignatureResult(this.SignatureResult);
                }
                else
                {
                    list = this.GetPaintItemByEsignatureInfo(this.ESignatureInfos);
                }

                // Any orientation value other than Vertical uses the horizontal layout.
                if (this.ESignatureObject.Orientation == EnumESignatureOrientation.Vertical)
                {
                    this.PaintVertical(list);
                }
                else
                {
                    this.PaintHorz(list);
                }
            }

            return;
        }

        /// <summary>
        /// Draws an empty string into rc so that only the border sides chosen by GetBorderSide
        /// appear, then makes the returned brick's background transparent.
        /// </summary>
        public override void DrawBorder(RectangleF rc)
        {
            using (var tran = this.PainterInfo.Graphics.DrawString("", Color.Black, rc,
                       this.GetBorderSide()
                   ))
            {
                tran.BackColor = Color.Transparent;
            }
        }

        /// <summary>
        /// A side is included when its line style is neither null nor NULL_LINE; e.g. only LEFT and
        /// BOTTOM styled gives Left | Bottom, and no styled side gives BorderSide.None.
        /// </summary>
        private BorderSide GetBorderSide()
        {
            var sides = BorderSide.None;
            var lineStyle = this.Style.getBorderLineStyle(Position.LEFT);
            if (lineStyle != null && lineStyle != Kingdee.BOS.NotePrinting.ZENTEDEX.Style.LineStyle.NULL_LINE)
            {
                sides |= BorderSide.Left;
            }

            lineStyle = this.Style.getBorderLineStyle(Position.TOP);
            if (lineStyle != null && lineStyle != Kingdee.BOS.NotePrinting.ZENTEDEX.Style.LineStyle.NULL_LINE)
            {
                sides |= BorderSide.Top;
            }

            lineStyle = this.Style.getBorderLineStyle(Position.RIGHT);
            if (lineStyle != null && lineStyle != Kingdee.BOS.NotePrinting.ZENTEDEX.Style.LineStyle.NULL_LINE)
            {
                sides |= BorderSide.Right;
            }

            lineStyle = this.Style.getBorderLineStyle(Position.BOTTOM);
            if (lineStyle != null && lineStyle != Kingdee.BOS.NotePrinting.ZENTEDEX.Style.LineStyle.NULL_LINE)
            {
                sides |= BorderSide.Bottom;
            }

            return sides;
        }

        public override void DrawImage(Image image, RectangleF imageRect)
        {
            // A null image draws nothing.
            if (image != null)
            {
                // The image brick gets no border sides, so only the image itself is drawn.
                var brickStyle = new BrickStyle(
                    new BrickStyle(BorderSide.None, 1.0f, Color.Black,
                        Color.Black, Color.Black, this.Style.getKDFont(),
                        null));
                var cell = new ImageBrick(brickStyle);
                try
                {
                    cell.BackColor = Color.Transparent;
                    cell.Image = image;

                    // DrawBrick places the brick at imageRect; the brick object itself is disposed
                    // in the finally block right afterwards.
                    this.PainterInfo.Graphics.DrawBrick((Brick)cell, imageRect);
                    // The image is not disposed here; its disposal is tied to the PrintingSystem's
                    // Disposed event, so it stays alive as long as that printing system exists and
                    // callers should not dispose it themselves.
                    this.PainterInfo.Graphics.PrintingSystem.Disposed += (sender, e) =>
                    {
                        if (image != null)
                        {
                            image.Dispose();
                        }
                    };
                }
                finally
                {
                    if (cell != null) cell.Dispose();
                }
            }
        }

        public override void DrawString(string text, RectangleF textRect)
        {
            // The background comes from the painter, while the font and font color come from
            // Style.
            var bgColor = this.Painter.GetBackGround();

            var brickStyle = new BrickStyle(
                BorderSide.None, 1.0f, Color.Black, bgColor,
                this.Style.getFontColor(), this.Style.getKDFont(), null);
            var horAlign = HorzAlignment.Center;
            var vertAlign = VertAlignment.Center;
            // Alignment is matched on the ToString() text of the style value, case-sensitively;
            // e.g. "right" maps to Far, and any text not listed maps to HorzAlignment.Default.
            switch (this.Style.getHorizontalAlign().ToString())
            {
                case "left":
                    horAlign = HorzAlignment.Near;
                    break;
                case "right":
                    horAlign = HorzAlignment.Far;
                    break;
                case "center":
                    horAlign = HorzAlignment.Center;
                    break;
                default:
                    horAlign = HorzAlignment.Default;
                    break;
            }

            // Vertical alignment is mapped the same way: "middle" gives Center, and unknown text
            // gives VertAlignment.Default.
            switch (this.Style.getVerticalAlign().ToString())
            {
                case "middle":
                    vertAlign = VertAlignment.Center;
                    break;
                case "bottom":
                    vertAlign = VertAlignment.Bottom;
                    break;
                case "top":
                    vertAlign = VertAlignment.Top;
                    break;
                default:
                    vertAlign = VertAlignment.Default;
                    break;
            }

            brickStyle.SetAlignment(horAlign, vertAlign);

            var cell = new TextBrick(brickStyle);
            try
            {
                cell.BackColor = Color.Transparent;
                cell.Text = text;

                this.PainterInfo.Graphics.DrawBrick((Brick)cell, textRect);
            }
            finally
            {
                if (cell != null) cell.Dispose();
            }
        }

        /// <summary>
        /// Collects the sides to draw in the order left, top, right, bottom. Each present side
        /// overwrites lineWidth and clr, so all sides use the width and color of the last present
        /// side. E.g. LEFT 1 wide in red plus BOTTOM 2 wide in blue gives Left | Bottom, both drawn
        /// 2 wide in blue.
        /// </summary>
        private void PaintBorders(VisualBrick brick, IPainter painter, Style style)
        {
            LineStyle lineStyle = null;
            BorderSide type = BorderSide.None;
            var lineWidth = 0;
            var clr = Color.Empty;
            lineStyle = style.getBorderLineStyle(Position.LEFT);
            if (lineStyle != null && (lineStyle != Kingdee.BOS.NotePrinting.ZENTEDEX.Style.LineStyle.NULL_LINE))
            {
                type = BorderSide.Left;
                lineWidth = style.getBorderLineStyle(Position.LEFT).getWidth();
                clr = style.getBorderColor(Position.LEFT);
            }

            lineStyle = style.getBorderLineStyle(Position.TOP);
            if (lineStyle != null && (lineStyle != Kingdee.BOS.NotePrinting.ZENTEDEX.Style.LineStyle.NULL_LINE))
            {
                type |= BorderSide.Top;
                lineWidth = style.getBorderLineStyle(Position.TOP).getWidth();
                clr = style.getBorderColor(Position.TOP);
            }

            lineStyle = style.getBorderLineStyle(Position.RIGHT);
            if (lineStyle != null && (lineStyle != Kingdee.BOS.NotePrinting.ZENTEDEX.Style.LineStyle.NULL_LINE))
            {
                type |= BorderSide.Right;
                lineWidth = style.getBorderLineStyle(Position.RIGHT).getWidth();
                clr = style.getBorderColor(Position.RIGHT);
            }

            lineStyle = style.getBorderLineStyle(Position.BOTTOM);
            if (lineStyle != null && (lineStyle != Kingdee.BOS.NotePrinting.ZENTEDEX.Style.LineStyle.NULL_LINE))
            {
                type |= BorderSide.Bottom;
                lineWidth = style.getBorderLineStyle(Position.BOTTOM).getWidth();
                clr = style.getBorderColor(Position.BOTTOM);
            }

            brick.Style.Sides = type;
            // When no side is present, the method returns before DrawBrick, so the brick from
            // Paint is not drawn at all, background included.
            if (brick.Style.Sides == BorderSide.None) return;
            brick.Style.BorderWidth = lineWidth;
            brick.Style.BorderColor = clr;
            // This brick goes through ControlDrawHandler with both PainterInfo and the painter,
            // unlike the other bricks here, which use PainterInfo.Graphics.DrawBrick.
            ControlDrawHandler.DrawBrick(this.PainterInfo, painter, brick);
        }
    }
}
