/*
 * Shared base for the brick parsers: each subclass turns one DevExpress brick into entries on a
 * PageInfo. BorderHandler is the common first step for text and image bricks. It converts the
 * brick's rectangle and works out four border widths. It may emit one dashed KDLine per side, then
 * registers a Border style and appends a Border to pageInfo.BorderList, returning it so the caller
 * can attach its content. The alignment helpers map a TextAlignment to a string form and a KD enum
 * form; TextParser sets both on one style, so each pair must stay in step.
 */
using DevExpress.XtraPrinting;
using PageInfo = Kingdee.BOS.NotePrinting.Export.ToPDF.Model.PageInfo;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Model;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Utils;
using Kingdee.BOS.NotePrinting.DevExtend;
using Kingdee.BOS.NotePrinting.Model;
using System;
using System.Drawing;
using GraphicsDpi = Kingdee.BOS.NotePrinting.Export.ToPDF.Utils.GraphicsDpi;

namespace Kingdee.BOS.NotePrinting.Export.ToPDF.DevParser
{
    /// <summary>
    /// DevParserManager holds the subclasses and chooses one by brick type; Parse is called once
    /// per brick, before that brick's children are visited.
    /// </summary>
    internal abstract class BaseParser
    {
        /// <summary>
        /// clipRect is the clip rectangle from the parent iteration, or RectangleF.Empty for a
        /// page; the subclasses here write their results into pageInfo and return nothing.
        /// </summary>
        public abstract void Parse(PageInfo pageInfo, BrickBase brick, RectangleF clipRect);

        /// <summary>
        /// 文本、图片会对应多种边框样式，增加边框class并记录数据到Model中
        /// </summary>
        /// <param name="pageInfo"></param>
        /// <param name="brick"></param>
        /// <returns></returns>
        protected Border BorderHandler(PageInfo pageInfo, VisualBrick brick)
        {
            // Only the brick's own Location and Size are used here; no container offset or
            // BrickInnerOffset is added to the rectangle.
            var rectF = new RectangleF(brick.Location, brick.Size);
            var rectD = GraphicsDpi.DocToDIP(rectF);
            // A GUID in N format names the Border and prefixes its per-side line names, e.g.
            // "<guid>_left", which ties the lines to their box.
            var borderName = Guid.NewGuid().ToString("N");

            //处理自定义四边边框宽度
            var borderWidthArray = brick.TextValue as int[];
            if (brick is KDImageBrick)
            {
                // For KDImageBrick, BorderWidthArray replaces whatever TextValue held. If it is
                // null, the uniform widths below apply.
                borderWidthArray = (brick as KDImageBrick).BorderWidthArray;
            }
            //如果为null或长度不为4，就按原来的处理
            if (borderWidthArray == null || borderWidthArray.Length != 4)
            {
                // The cast truncates, e.g. a BorderWidth of 1.6 gives 1. Any Sides value other
                // than None gives all four sides this width, whichever sides are actually flagged.
                var borderWidth = (int)brick.BorderWidth;
                if (brick.Style.Sides == BorderSide.None)
                {
                    borderWidthArray = new int[] { 0, 0, 0, 0 };
                }
                else
                {
                    borderWidthArray = new int[] { borderWidth, borderWidth, borderWidth, borderWidth };
                }
            }

            // Negative sizes after conversion are clamped to zero so the Border and the line
            // endpoints never run backwards.
            rectD.Width = rectD.Width > 0 ? rectD.Width : 0;
            rectD.Height = rectD.Height > 0 ? rectD.Height : 0;

            // Both strings stay null for bricks that are neither KDTextBrick nor KDImageBrick, so
            // those bricks never get per-side lines.
            string strokeDashArray = null;
            string strokeColorArray = null;

            //如果有自定义边框虚线，则取边框虚线和边框颜色
            if (brick is KDTextBrick)
            {
                var textBrick = brick as KDTextBrick;
                strokeDashArray = textBrick.StrokeDashArray;
                strokeColorArray = textBrick.StrokeColorArray;
            }
            else if (brick is KDImageBrick)
            {
                var imageBrick = brick as KDImageBrick;
                strokeDashArray = imageBrick.StrokeDashArray;
                strokeColorArray = imageBrick.StrokeColorArray;
            }


            // This flag is set when at least one side has a dash pattern. It decides both whether
            // lines are drawn and the Border's BorderBrush at the end.
            var isExistNoneLine = false;
            //画边框
            if (!string.IsNullOrWhiteSpace(strokeDashArray) && !string.IsNullOrWhiteSpace(strokeColorArray))
            {
                // Dash patterns are split on '|' and colors on ',', each in left, top, right,
                // bottom order. Anything other than exactly four of each silently skips the
                // per-side lines, e.g. "a||b" gives three parts and nothing is drawn.
                var arrays = strokeDashArray.Split('|');
                var colors = strokeColorArray.Split(',');
                //一定是4位
                if (arrays != null && arrays.Length == 4 && colors != null && colors.Length == 4)
                {
                    var arraysLength = arrays.Length;
                    //查看是否存在自定义虚线
                    for (int i = 0; i < arraysLength; i++)
                    {
                        // One non-blank pattern is enough. Sides with a blank pattern are still
                        // drawn below with that blank string as their dash array, as long as their
                        // width is non-zero.
                        var dashArray = arrays[i];
                        if (!string.IsNullOrWhiteSpace(dashArray))
                        {
                            isExistNoneLine = true;
                            break;
                        }
                    }

                    if (isExistNoneLine)
                    {
                        //隐藏原边框的边线，按四边分别画线
                        /*
                                      2
                               +----------------------+
                             1 |                      | 3
                               |                      |
                               +----------------------+
                                      4
                        */

                        //计算第1位
                        if (borderWidthArray[0] != 0)
                        {
                            // Each side becomes its own KDLine along one rectangle edge, and only
                            // when that side's width is non-zero. Coordinates come from the
                            // converted rectangle, but the thickness is the raw integer width.
                            // Analysis runs after all properties are set and before the line is
                            // added to the page.
                            var lineModel = new KDLine();
                            lineModel.X1 = rectD.Left;
                            lineModel.Y1 = rectD.Top;
                            lineModel.X2 = rectD.Left;
                            lineModel.Y2 = rectD.Top + rectD.Height;
                            lineModel.StrokeDashArray = arrays[0];
                            lineModel.Stroke = colors[0];
                            lineModel.StrokeThickness = borderWidthArray[0];
                            lineModel.Name = string.Format("{0}_left", borderName);
                            lineModel.Analysis();
                            pageInfo.AddKDLine(lineModel);
                        }

                        //计算第2位
                        if (borderWidthArray[1] != 0)
                        {
                            // Top edge: runs from the top-left corner to the top-right corner,
                            // using the second pattern, color and width.
                            var lineModel = new KDLine();
                            lineModel.X1 = rectD.Left;
                            lineModel.Y1 = rectD.Top;
                            lineModel.X2 = rectD.Left + rectD.Width;
                            lineModel.Y2 = rectD.Top;
                            lineModel.StrokeDashArray = arrays[1];
                            lineModel.Stroke = colors[1];
                            lineModel.StrokeThickness = borderWidthArray[1];
                            lineModel.Name = string.Format("{0}_top", borderName);
                            lineModel.Analysis();
                            pageInfo.AddKDLine(lineModel);
                        }

                        //计算第3位
                        if (borderWidthArray[2] != 0)
                        {
                            // Right edge: runs down at Left + Width, using the third pattern,
                            // color and width.
                            var lineModel = new KDLine();
                            lineModel.X1 = rectD.Left + rectD.Width;
                            lineModel.Y1 = rectD.Top;
                            lineModel.X2 = rectD.Left + rectD.Width;
                            lineModel.Y2 = rectD.Top + rectD.Height;
                            lineModel.StrokeDashArray = arrays[2];
                            lineModel.Stroke = colors[2];
                            lineModel.StrokeThickness = borderWidthArray[2];
                            lineModel.Name = string.Format("{0}_right", borderName);
                            lineModel.Analysis();
                            pageInfo.AddKDLine(lineModel);
                        }

                        //计算第4位
                        if (borderWidthArray[3] != 0)
                        {
                            // Bottom edge: runs across at Top + Height, using the fourth pattern,
                            // color and width.
                            var lineModel = new KDLine();
                            lineModel.X1 = rectD.Left;
                            lineModel.Y1 = rectD.Top + rectD.Height;
                            lineModel.X2 = rectD.Left + rectD.Width;
                            lineModel.Y2 = rectD.Top + rectD.Height;
                            lineModel.StrokeDashArray = arrays[3];
                            lineModel.Stroke = colors[3];
                            lineModel.StrokeThickness = borderWidthArray[3];
                            lineModel.Name = string.Format("{0}_bottom", borderName);
                            lineModel.Analysis();
                            pageInfo.AddKDLine(lineModel);
                        }
                    }
                }
            }

            // The style is always built from the four widths, whether or not per-side lines were
            // drawn. Each value is stored twice, as a string and through a Set call, and both must
            // be changed together.
            var borderStyle = new Style();
            borderStyle.BorderThickness = string.Format("{0},{1},{2},{3}", borderWidthArray[0], borderWidthArray[1], borderWidthArray[2], borderWidthArray[3]);
            borderStyle.SetXBorderThickness(borderWidthArray[0], borderWidthArray[1], borderWidthArray[2], borderWidthArray[3]);
            // Colors are written as eight hex digits of ToArgb, alpha first, e.g. opaque red
            // becomes #FFFF0000.
            borderStyle.BorderBrush = string.Format("#{0:X8}", brick.BorderColor.ToArgb());
            borderStyle.SetBorderColor(brick.BorderColor.A, brick.BorderColor.R, brick.BorderColor.G, brick.BorderColor.B);
            borderStyle.Background = string.Format("#{0:X8}", brick.BackColor.ToArgb());
            borderStyle.SetBackgroundColor(brick.BackColor.A, brick.BackColor.R, brick.BackColor.G, brick.BackColor.B);
            borderStyle.Padding = string.Format("{0},{1},{2},{3}", brick.Style.Padding.Left, brick.Style.Padding.Top, brick.Style.Padding.Right, brick.Style.Padding.Bottom);
            borderStyle.SetXPadding(brick.Style.Padding.Left, brick.Style.Padding.Top, brick.Style.Padding.Right, brick.Style.Padding.Bottom);
            borderStyle.TargetType = "Border";
            // The key is built from the four string forms only, so two bricks with equal
            // thickness, border color, background and padding produce the same key.
            borderStyle.Key = string.Format("{0}_{1}_{2}_{3}", borderStyle.BorderThickness, borderStyle.BorderBrush,
                borderStyle.Background, borderStyle.Padding);
            // The style is added to the page before the Border that points to it through
            // TargetStyle.
            pageInfo.AddStyle(borderStyle);
            var border = new Border();
            border.Name = borderName;
            border.TargetStyle = borderStyle.Key;
            border.Width = rectD.Width;
            border.Height = rectD.Height;
            border.Left = rectD.Left;
            border.Top = rectD.Top;
            //画虚线线框
            border.BorderBrush = isExistNoneLine ? "#00000000" : string.Empty;
            // 原始块
            border.IsOriginalRect = true;
            // With dashed sides, the Border's own BorderBrush gets a zero-alpha color so only the
            // KDLines show; otherwise it stays empty. The Border is appended in traversal order
            // and also returned so the caller can fill its TextBlock or ImageBlock.
            pageInfo.BorderList.Add(border);

            return border;
        }

        /// <summary>
        /// 字体对齐转换
        /// </summary>
        /// <param name="alignment"></param>
        /// <param name="isDistributed"></param>
        /// <returns></returns>
        protected string GetTextHorizontalAligment(TextAlignment alignment, bool isDistributed)
        {
            // Only the horizontal part of the value matters, e.g. MiddleRight and BottomRight both
            // give "Right". Justify variants give "Distributed" when isDistributed is true and
            // "Justify" otherwise; any other value throws ArgumentException.
            switch (alignment)
            {
                case TextAlignment.TopCenter:
                case TextAlignment.MiddleCenter:
                case TextAlignment.BottomCenter:
                    return "Center";
                case TextAlignment.TopRight:
                case TextAlignment.MiddleRight:
                case TextAlignment.BottomRight:
                    return "Right";
                case TextAlignment.TopLeft:
                case TextAlignment.MiddleLeft:
                case TextAlignment.BottomLeft:
                    return "Left";
                case TextAlignment.TopJustify:
                case TextAlignment.MiddleJustify:
                case TextAlignment.BottomJustify:
                    return isDistributed ? "Distributed" : "Justify";
                default:
                    throw new ArgumentException("alignment");
            }
        }

        /// <summary>
        /// Only the vertical part matters: the four Top variants give "Top", the Middle ones
        /// "Center" and the Bottom ones "Bottom"; other values throw.
        /// </summary>
        protected string GetVerticalAlignment(TextAlignment alignment)
        {
            switch (alignment)
            {
                case TextAlignment.TopLeft:
                case TextAlignment.TopCenter:
                case TextAlignment.TopRight:
                case TextAlignment.TopJustify:
                    return "Top";
                case TextAlignment.MiddleLeft:
                case TextAlignment.MiddleCenter:
                case TextAlignment.MiddleRight:
                case TextAlignment.MiddleJustify:
                    return "Center";
                case TextAlignment.BottomLeft:
                case TextAlignment.BottomCenter:
                case TextAlignment.BottomRight:
                case TextAlignment.BottomJustify:
                    return "Bottom";
                default:
                    throw new ArgumentException("alignment");
            }
        }
        /// <summary>
        /// 字体对齐转换
        /// </summary>
        /// <param name="alignment"></param>
        /// <param name="isDistributed">两端分散对齐</param>
        /// <returns></returns>
        protected KDTextAlignment GetKDTextAligment(TextAlignment alignment, bool isDistributed)
        {
            // Same mapping as GetTextHorizontalAligment, but it returns KDTextAlignment.
            // TextParser applies both results to one style, so a change to one mapping needs the
            // same change in the other.
            switch (alignment)
            {
                case TextAlignment.TopCenter:
                case TextAlignment.MiddleCenter:
                case TextAlignment.BottomCenter:
                    return KDTextAlignment.Center;
                case TextAlignment.TopRight:
                case TextAlignment.MiddleRight:
                case TextAlignment.BottomRight:
                    return KDTextAlignment.Right;
                case TextAlignment.TopLeft:
                case TextAlignment.MiddleLeft:
                case TextAlignment.BottomLeft:
                    return KDTextAlignment.Left;
                case TextAlignment.TopJustify:
                case TextAlignment.MiddleJustify:
                case TextAlignment.BottomJustify:
                    return isDistributed ? KDTextAlignment.Distributed : KDTextAlignment.Justify;
                default:
                    throw new ArgumentException("alignment");
            }
        }

        /// <summary>
        /// Enum twin of GetVerticalAlignment, e.g. TopJustify gives KDVerticalAlignment.Top; other
        /// values throw ArgumentException.
        /// </summary>
        protected KDVerticalAlignment GetKDVerticalAlignment(TextAlignment alignment)
        {
            switch (alignment)
            {
                case TextAlignment.TopLeft:
                case TextAlignment.TopCenter:
                case TextAlignment.TopRight:
                case TextAlignment.TopJustify:
                    return KDVerticalAlignment.Top;
                case TextAlignment.MiddleLeft:
                case TextAlignment.MiddleCenter:
                case TextAlignment.MiddleRight:
                case TextAlignment.MiddleJustify:
                    return KDVerticalAlignment.Center;
                case TextAlignment.BottomLeft:
                case TextAlignment.BottomCenter:
                case TextAlignment.BottomRight:
                case TextAlignment.BottomJustify:
                    return KDVerticalAlignment.Bottom;
                default:
                    throw new ArgumentException("alignment");
            }
        }
    }
}
