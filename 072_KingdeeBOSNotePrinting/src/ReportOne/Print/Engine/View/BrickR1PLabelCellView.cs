/*
 * Turns a label cell into a printable text brick. Paint places a KDTextBrick at the painter's
 * offset, sized from the painter bounds converted from pixels to document units. It then sets
 * colour, wrap and clip flags, a font that may be shrunk to fit, alignment, spacing, padding,
 * borders and text, and passes the brick to ControlDrawHandler.DrawBrick. One static instance,
 * handed out by createPainterView, serves every cell, and Paint keeps no state between calls.
 * PaintBorders fills four-slot arrays in left, top, right, bottom order, or copies the parent's
 * border when configured and the cell draws none of its own. Paint casts the painter to LabelCell,
 * so other painter types cannot be drawn here.
 */
#region

using System;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.View;
using Kingdee.BOS.NotePrinting.Framework.Handler;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Render.R1Print;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Properties;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.FontMeasurer;
using Kingdee.BOS.NotePrinting.Resources;
using Kingdee.BOS.NotePrinting.Util;
using Kingdee.BOS.Util;
using Kingdee.BOS.NotePrinting.DevExtend;
using System.Text.RegularExpressions;
using Kingdee.BOS.NotePrinting.Framework.Config;
using CommonUtil = Kingdee.BOS.NotePrinting.Util.CommonUtil;


#endregion

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.View
{
    public class BrickR1PLabelCellView : BasicPainterView
    {
// ReSharper disable once InconsistentNaming
        protected static BrickR1PLabelCellView labelUI = new BrickR1PLabelCellView();

        /// <summary>
        /// Returns the same shared instance on every call; R1PLabelCell.UpdateView uses it as its
        /// view.
        /// </summary>
        public static BasicPainterView createPainterView()
        {
            return labelUI;
        }
        /// <summary>
        /// 判断是否使用缩放打印
        /// </summary>
        /// <param name="staticResource"></param>
        /// <param name="painter"></param>
        /// <returns></returns>
        private bool UseShrinkVersion(StaticResource staticResource,IPainter painter)
        {
            // True only when the stored property is a boxed int equal to 1; a null resource, a
            // missing value or any other type gives false.
            if (staticResource == null) return false;
            object value = staticResource.GetProperty(painter.ControlKey, ShrinkVersionProperty.Instance().PropKey);
            if(value is int && ((int)value == 1))
                { return true; }
            return false;
        }

        /// <summary> 获取缩放打印具体版本 </summary>
        /// <param name="staticResource"></param>
        /// <param name="painter"></param>
        /// <returns></returns>
        private int GetShrinkVersionOption(StaticResource staticResource, IPainter painter)
        {
            // With no static resources the version is 0; otherwise the property is converted with
            // 0 as the fallback. The result selects the font measurer in Paint.
            if (staticResource == null) return 0;
            object value = staticResource.GetProperty(painter.ControlKey, ShrinkVersionProperty.Instance().PropKey);
            return ObjectUtils.Object2Int(value, 0);
        }
        /// <summary>
        /// 绘制
        /// </summary>
        /// <param name="g"></param>
        /// <param name="painter"></param>
        /// <param name="graInfo"></param>
        public override void Paint(Graphics g, IPainter painter, PainterInfo graInfo)
        {
            // Bounds supply only the size; the position comes from the offsets in graInfo.
            var bounds = painter.getPainterBounds();
            Color bgColor = painter.GetBackGround();
            using (var ctextBrick = new KDTextBrick())
            {
                ctextBrick.Location = GraphicsUnitConverter.PixelToDoc(new PointF(graInfo.offsetX, graInfo.offsetY));
                ctextBrick.Size = GraphicsUnitConverter.PixelToDoc(new SizeF(bounds.Width, bounds.Height));
                // Color.Empty means no background, so the brick keeps its default.
                if (bgColor != Color.Empty)
                {
                    ctextBrick.BackColor = bgColor;
                }

                // 文字属性 
                Style style = painter.Style;
                // Falling back to the default style keeps every later style call off a null
                // reference.
                if (style == null) style = Styles.getDefaultStyle();

                // add font color
                Color fontColor = style.getFontColor();
                // In black-and-white mode any colour whose channels differ becomes black, while
                // greys survive: (255,0,0) turns black, but (128,128,128) is kept.
                if (((LabelCell)painter).isBlackWhite())
                {
                    if (fontColor.B != fontColor.R || fontColor.B != fontColor.G)
                        fontColor = Color.Black;
                }

                //单据正显示时，应不换行 SPDI-7113
                bool useRender = false;
                // An enabled adjust-height render stops NoWrap from being added below, so text can
                // wrap even when the style does not ask for wrapping.
                if (painter is IAdjustHeightRenderSupport)
                {
                    if(((IAdjustHeightRenderSupport)painter).IsUseAdjustHeightRender())
                    {
                        useRender = true;
                    }
                }

                // change it to support line break logic
                StringFormat stringFormat = StringFormatUtils.GetDefaultCopy();

                var format = stringFormat.FormatFlags;
                // NoWrap is added only when neither the style nor the adjust-height render allows
                // wrapping.
                if (!style.isWrapText() && !useRender)
                {
                    format = format | StringFormatFlags.NoWrap;
                }

                // Unless the cell keeps clipping, NoClip lets text draw past the brick bounds.
                if (!((LabelCell)painter).isKeepClip())
                {
                    format = format | StringFormatFlags.NoClip;
                }

                ctextBrick.StringFormat = new BrickStringFormat(format);

                var font = style.getKDFont();
                Font newFont = null;
                // This text is used only to measure a shrunk font; the brick text is set further
                // down.
                string txt = ((LabelCell)painter).getParserText(graInfo);
                // Wrap plus shrink: the shrink version picks a measurer. When none exists,
                // ComplexTextRenderer computes the font from the bounds and the cleaned text.
                if (style.isWrapText() && style.isShrinkText())
                {
                    var calctxt = txt;
                    if(!string.IsNullOrWhiteSpace(txt))
                    {
                        // Only the fallback renderer sees the cleaned text: carriage returns are
                        // removed and a newline is appended, so "A\r\nB" becomes "A\nB\n". A
                        // measurer gets the raw text.
                        string removeRegex = "\\r";
                        calctxt = Regex.Replace(txt, removeRegex, "") + "\n";
                    }
                    var version = GetShrinkVersionOption(graInfo.StaticRes, painter);
                    AbstractFontMeasurer measurer = FontMeasurerFactory.GetShrinkAndWrapMeasurer(version);
                    if (measurer == null)
                    {
                        var renderer = new ComplexTextRenderer();
                        newFont = renderer.GetCalcFont(bounds, calctxt, style);
                    }
                    else
                    {
                        newFont = measurer.MeasureFont(txt, font,bounds);
                    }
                }
                else if (style.isShrinkText())
                {
                    var version = GetShrinkVersionOption(graInfo.StaticRes, painter);
                    AbstractFontMeasurer measurer = FontMeasurerFactory.GetShrinkMeasurer(version);
                    if(measurer == null)
                    {
                        newFont = AdjustHeightRenderer.CalcShrinkTextFont(graInfo, painter, style, format);
                    }
                    else
                    {
                        newFont = measurer.MeasureFont(txt, font,bounds);
                    }
                }

                // Borders are applied before the font; the early return inside PaintBorders skips
                // only the cell's own border settings.
                PaintBorders(ctextBrick, painter, graInfo, style);
                // newFont stays null when shrinking is off or the calculation returns null, so the
                // style font is used.
                if (newFont != null)
                {
                    ctextBrick.Style.Font = newFont;
                }
                else
                {
                    ctextBrick.Style.Font = style.getKDFont();
                }

                ctextBrick.Style.ForeColor = fontColor;

                HorizontalAlignment horizotal = style.getHorizontalAlign();
                VerticalAlignment vertical = style.getVerticalAlign();

                // Any vertical value other than TOP or BOTTOM centres the text.
                if (vertical == VerticalAlignment.TOP)
                    ctextBrick.VertAlignment = VertAlignment.Top;
                else if (vertical == VerticalAlignment.BOTTOM)
                    ctextBrick.VertAlignment = VertAlignment.Bottom;
                else
                    ctextBrick.VertAlignment = VertAlignment.Center;

                // JUSTIFY and DISTRIBUTED both anchor near and justify the text; DISTRIBUTED also
                // sets IsDistributed. Any other value keeps the brick's default.
                if (horizotal == HorizontalAlignment.LEFT)
                {
                    ctextBrick.HorzAlignment = HorzAlignment.Near;
                }
                else if (horizotal == HorizontalAlignment.RIGHT)
                {
                    ctextBrick.HorzAlignment = HorzAlignment.Far;
                }
                else if (horizotal == HorizontalAlignment.CENTER)
                {
                    ctextBrick.HorzAlignment = HorzAlignment.Center;
                }
                else if (horizotal == HorizontalAlignment.JUSTIFY)
                {
                    ctextBrick.HorzAlignment = HorzAlignment.Near;
                    ctextBrick.Style.TextAlignment = TextAlignment.MiddleJustify;
                }
                else if (horizotal == HorizontalAlignment.DISTRIBUTED)
                {
                    ctextBrick.HorzAlignment = HorzAlignment.Near;
                    ctextBrick.Style.TextAlignment = TextAlignment.MiddleJustify;
                    ctextBrick.IsDistributed = true;
                }

                // A new brick is made on each call, so this is only ever switched on when the
                // painter asks for it.
                if (painter.IsUseStretchInPdfExport)
                    ctextBrick.IsUseStretch = true;

                float spacing = style.getLinespacing();
                // Line and character spacing are passed on as multiples, unchanged.
                ctextBrick.LineHeightMultiple = spacing;
                float wordSpacing = style.getWordspacing();
                ctextBrick.CharPitchMultiple = wordSpacing;

                // 设置填充值
                Rect pad = style.getPadding();
                // PaddingInfo takes left, right, top, bottom, which differs from the top, right,
                // bottom, left order used for borders.
                ctextBrick.Padding = new PaddingInfo(pad.getLeft(), pad.getRight(), pad.getTop(),
                    pad.getBottom());
                string rtxt = ((LabelCell)painter).getParserText(graInfo);
                int encode = graInfo.getEncode();
                // The brick shows the parsed text for this PainterInfo.
                ctextBrick.Text = rtxt;
                // IsTextCutOff is internal to R1PLabelCell, so only that painter type can pass it
                // to the brick.
                if(painter is R1PLabelCell)
                {
                    R1PLabelCell r1p = (R1PLabelCell)painter;
                    if(r1p != null)
                    {
                        ctextBrick.IsTextCutOff = r1p.IsTextCutOff;
                    }
                }
                // Drawing happens inside the using block; the brick is disposed once Paint leaves
                // it.
                ControlDrawHandler.DrawBrick(graInfo,painter,ctextBrick);
            }
        }

        /// <summary>
        /// Slots 0 to 3 of strokeWidth, strokeColorArray and strokeDashArray stand for left, top,
        /// right and bottom. A side with no border leaves width 0 and a null colour and dash.
        /// </summary>
        private void PaintBorders(KDTextBrick textbrick, IPainter painter, PainterInfo pi, Style style)
        {
            LineStyle border = null;
            // Starts with no sides and gains one flag for each side that has a border.
            BorderSide sides = 0;
            // thickness and strokecolor end up holding the last side present in left, top, right,
            // bottom order. With left width 1 and bottom width 2, BorderWidth becomes 2.
            int thickness = 0;
            Color strokecolor = Color.Empty;
            border = style.getBorderLineStyle(Position.LEFT);
            int[] strokeWidth = new int[4];
            bool isBold = false;
            bool isLeftBold = false;
            int splitSize = 0;
            string[] strokeColorArray = new String[4];
            string[] strokeDashArray = new String[4];
            // Extra bold width comes only from an R1PLabelCell whose IsBold is set.
            if (painter is R1PLabelCell)
            {
                var r1p = painter as R1PLabelCell;
                if (r1p.IsBold)
                {
                    isBold = true;
                    isLeftBold = r1p.IsLeftBold;
                    splitSize = r1p.SplitBoldSize;
                }
            }
            // A null style and NULL_LINE both mean the side has no border.
            if (border != null && border != LineStyle.NULL_LINE)
            {
                sides = BorderSide.Left;
                // 粗线显示
                thickness = style.getBorderLineStyle(Position.LEFT).getWidth();
                strokecolor = style.getBorderColor(Position.LEFT);
                strokeColorArray[0] = CommonUtil.GetColorARGBValue(strokecolor);
                PenStyle linePenStyle = style.getBorderPenStyle(Position.LEFT);
                // A dash pattern is kept only for a named pen other than "Solid"; solid lines
                // leave the slot null.
                if (linePenStyle != null && !StringUtils.IsEmpty(linePenStyle.getName()) && linePenStyle.getName() != "Solid")
                {
                    strokeDashArray[0] = linePenStyle.getDashStringWithSplit();
                }
                strokeWidth[0] = thickness;
                // With thickness 1 and SplitBoldSize 2, the left width becomes 3. When IsLeftBold
                // is false the right side is widened instead, and top and bottom never are.
                if (isBold && isLeftBold)
                    strokeWidth[0] = thickness + splitSize;
            }
            border = style.getBorderLineStyle(Position.TOP);
            if (border != null && border != LineStyle.NULL_LINE)
            {
                sides |= BorderSide.Top;
                thickness = style.getBorderLineStyle(Position.TOP).getWidth();
                strokecolor = style.getBorderColor(Position.TOP);
                strokeColorArray[1] = CommonUtil.GetColorARGBValue(strokecolor);
                PenStyle linePenStyle = style.getBorderPenStyle(Position.TOP);
                if (linePenStyle != null && !StringUtils.IsEmpty(linePenStyle.getName()) && linePenStyle.getName() != "Solid")
                {
                    strokeDashArray[1] = linePenStyle.getDashStringWithSplit();
                }
                strokeWidth[1] = thickness;
            }
            border = style.getBorderLineStyle(Position.RIGHT);
            if (border != null && border != LineStyle.NULL_LINE)
            {
                sides |= BorderSide.Right;
                thickness = style.getBorderLineStyle(Position.RIGHT).getWidth();
                strokecolor = style.getBorderColor(Position.RIGHT);
                strokeColorArray[2] = CommonUtil.GetColorARGBValue(strokecolor);
                PenStyle linePenStyle = style.getBorderPenStyle(Position.RIGHT);
                if (linePenStyle != null && !StringUtils.IsEmpty(linePenStyle.getName()) && linePenStyle.getName() != "Solid")
                {
                    strokeDashArray[2] = linePenStyle.getDashStringWithSplit();
                }
                strokeWidth[2] = thickness;

                if (isBold && !isLeftBold)
                    strokeWidth[2] = thickness + splitSize;
            }

            border = style.getBorderLineStyle(Position.BOTTOM);
            if (border != null && border != LineStyle.NULL_LINE)
            {
                sides |= BorderSide.Bottom;
                thickness = style.getBorderLineStyle(Position.BOTTOM).getWidth();
                strokecolor = style.getBorderColor(Position.BOTTOM);
                strokeColorArray[3] = CommonUtil.GetColorARGBValue(strokecolor);
                PenStyle linePenStyle = style.getBorderPenStyle(Position.BOTTOM);
                if (linePenStyle != null && !StringUtils.IsEmpty(linePenStyle.getName()) && linePenStyle.getName() != "Solid")
                {
                    strokeDashArray[3] = linePenStyle.getDashStringWithSplit();
                }
                strokeWidth[3] = thickness;
            }
            // The parent's border is used only when the runtime config allows it, the cell fills
            // both directions, it has no border of its own and a parent border is present. It is
            // then copied whole and the cell's own values are skipped.
            if (((pi != null) && (pi.ConfigInstance != null)) && RuntimeConfigArgUtil.ControlUseParentBorderStyle(pi.ConfigInstance) && painter.IsHorizontalFill && painter.IsVerticalFill)
            {
                if (strokeWidth.Length == 4 && strokeWidth[0] == 0 && strokeWidth[1] == 0 &&
                strokeWidth[2] == 0 && strokeWidth[3] == 0 && painter.ParentBorderProperty != null)
                {
                    textbrick.TextValue = painter.ParentBorderProperty.ParentBorderWidthArray;
                    textbrick.Style.Sides = painter.ParentBorderProperty.Sides;
                    textbrick.Style.BorderWidth = painter.ParentBorderProperty.BorderWidth;
                    textbrick.Style.BorderColor = painter.ParentBorderProperty.BorderColor;
                    textbrick.StrokeColorArray = painter.ParentBorderProperty.StrokeColorArray;
                    textbrick.StrokeDashArray = painter.ParentBorderProperty.StrokeDashArray;
                    return;
                }
            }
            // Otherwise the brick gets the cell's own borders: the per-side widths go into
            // TextValue, and the shared width and colour are the last side found.
            textbrick.Style.Sides = sides;
            textbrick.Style.BorderWidth = thickness;
            textbrick.Style.BorderColor = strokecolor;
            textbrick.TextValue = strokeWidth;
            // Null slots join as empty strings, so a border on the top only gives ",<argb>,,".
            // Dash patterns are joined with "|" instead.
            textbrick.StrokeColorArray = string.Join<string>(",", strokeColorArray);
            textbrick.StrokeDashArray = string.Join<string>("|", strokeDashArray);
        }
    }
}
