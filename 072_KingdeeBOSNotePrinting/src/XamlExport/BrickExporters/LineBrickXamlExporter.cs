/*
 * Writes a DevExpress LineBrick as a XAML Line element. The exporter looks up the brick's shared
 * line style, then shrinks the brick's pixel rectangle by its borders. The LinkBrickExt extensions
 * turn that rectangle into two endpoints by line direction and map the dash style to a stroke dash
 * array.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;

namespace Kingdee.BOS.NotePrinting.XamlExport.BrickExporters
{
    internal class LineBrickXamlExporter : VisualBrickXamlExporter
    {
        #region Methods: Line Brick
        /// <summary>
        /// Starts from a rectangle at the origin with the brick's size, converts it to pixels, then
        /// takes off the border widths on each axis. For example, a 100x20 pixel brick with 1-pixel
        /// borders on all sides gives 98x18.
        /// </summary>
        private static System.Drawing.RectangleF GetLineClientRectInPixels(LineBrick lineBrick) {
            System.Drawing.RectangleF rect = DocToPixel(new System.Drawing.RectangleF(System.Drawing.PointF.Empty, lineBrick.Size));
            rect.Width -= GetBorderWidth(BorderSide.Left, lineBrick) + GetBorderWidth(BorderSide.Right, lineBrick);
            rect.Height -= GetBorderWidth(BorderSide.Top, lineBrick) + GetBorderWidth(BorderSide.Bottom, lineBrick);
            return rect;
        }
        #endregion
        #region Overrides
        protected override void WriteBrickToXamlCore(XamlWriter writer, VisualBrick brick, XamlExportContext exportContext)
        {
            LineBrick lineBrick = brick as LineBrick;
            // Any brick that is not a LineBrick is rejected, since everything below relies on
            // line-only members.
            if(lineBrick == null)
                throw new ArgumentException("brick");
            writer.WriteStartElement(XamlTag.Line);

            // The style name comes from the resource map keyed by this brick, so the brick must
            // already be registered there or the indexer fails.
            writer.WriteAttribute(XamlAttribute.Style, string.Format(staticResourceFormat, exportContext.ResourceMap.LineStylesDictionary[lineBrick]));

            // Both endpoints are computed from the same border-reduced rectangle, so the line
            // stays inside the borders.
            System.Drawing.RectangleF clientRect = GetLineClientRectInPixels(lineBrick);
            writer.WriteAttribute(XamlAttribute.X1, lineBrick.GetPoint1(clientRect).X);
            writer.WriteAttribute(XamlAttribute.Y1, lineBrick.GetPoint1(clientRect).Y);
            writer.WriteAttribute(XamlAttribute.X2, lineBrick.GetPoint2(clientRect).X);
            writer.WriteAttribute(XamlAttribute.Y2, lineBrick.GetPoint2(clientRect).Y);
            writer.WriteAttribute(XamlAttribute.StrokeDashArray, lineBrick.GetDashPattern(lineBrick.LineStyle));
            
            writer.WriteEndElement();
        }
        #endregion
    }


    public static class LinkBrickExt
    {
        /// <summary>
        /// Picks the start point by direction: a horizontal line starts at mid-left, a vertical one
        /// at top-centre, and a slant at bottom-left. Any other direction starts at top-left. With
        /// a 98x18 rectangle at the origin, a horizontal line starts at (0,9).
        /// </summary>
        public static System.Drawing.PointF GetPoint1(this LineBrick linebrick, System.Drawing.RectangleF rect)
        {
            if (linebrick.LineDirection == LineDirection.Horizontal)
            {
                return new System.Drawing.PointF(rect.Left, rect.Top + rect.Height / 2);
            }
            else if (linebrick.LineDirection == LineDirection.Vertical)
            {
                return new System.Drawing.PointF(rect.Left + rect.Width / 2, rect.Top);
            }
            else if (linebrick.LineDirection == LineDirection.Slant)
            {
                return new System.Drawing.PointF(rect.Left, rect.Bottom);
            }
            else
            {
                return new System.Drawing.PointF(rect.Left, rect.Top);
            }
        }

        /// <summary>
        /// Mirrors GetPoint1. A horizontal line ends at mid-right and a vertical one at
        /// bottom-centre. A slant ends at top-right, so it rises left to right, and any other
        /// direction ends at bottom-right, giving the opposite diagonal.
        /// </summary>
        public static System.Drawing.PointF GetPoint2(this LineBrick linebrick, System.Drawing.RectangleF rect)
        {
            if (linebrick.LineDirection == LineDirection.Horizontal)
            {
                return new System.Drawing.PointF(rect.Right, rect.Top + rect.Height / 2);
            }
            else if (linebrick.LineDirection == LineDirection.Vertical)
            {
                return new System.Drawing.PointF(rect.Left + rect.Width / 2, rect.Bottom);
            }
            else if (linebrick.LineDirection == LineDirection.Slant)
            {
                return new System.Drawing.PointF(rect.Right, rect.Top);
            }
            else
            {
                return new System.Drawing.PointF(rect.Right, rect.Bottom);
            }
        }

        /// <summary>
        /// Returns alternating dash and gap lengths for WPF StrokeDashArray, which measures them in
        /// multiples of stroke thickness. Dash gives {3,3}, three on and three off. Any unlisted
        /// style, such as Solid, gets an empty array, which draws a continuous stroke.
        /// </summary>
        public static float[] GetDashPattern(this LineBrick linebrick, DashStyle style)
        {
            switch (style)
            {
                case DashStyle.Dash:
                    return new float[] { 3, 3 };
                case DashStyle.Dot:
                    return new float[] { 1, 2 };
                case DashStyle.DashDot:
                    return new float[] { 5, 3, 1, 3 };
                case DashStyle.DashDotDot:
                    return new float[] { 5, 3, 1, 3, 1, 3 };
                default:
                    return new float[0];
            }
        }
    }
}
