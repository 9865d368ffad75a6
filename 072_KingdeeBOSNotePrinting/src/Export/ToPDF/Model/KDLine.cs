/*
 * Holds one named stroke read from the layout and, once Analysis runs, turns its text colour and
 * comma-separated dash list into a parsed colour, dash array and line type. PageInfo looks these
 * strokes up by names of the form border name plus _left, _top, _right or _bottom to override that
 * side of a border.
 */
using Kingdee.BOS.NotePrinting.Export.ToPDF.Model.Params;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Utils;
using Kingdee.BOS.NotePrinting.Util;
using System;
using System.Globalization;
using System.Linq;

namespace Kingdee.BOS.NotePrinting.Export.ToPDF.Model
{
    [System.Diagnostics.DebuggerDisplay("{ShowDebugInfo()}")]
    class KDLine
    {
        public string Stroke { get; set; }
        public double X1 { get; set; }
        public double Y1 { get; set; }
        public double X2 { get; set; }
        public double Y2 { get; set; }

        /// <summary>
        /// Treated as DIP: PageInfo converts it with DIPToPoint when it uses this stroke to
        /// override a border side.
        /// </summary>
        public double StrokeThickness { get; set; }
        public string StrokeDashArray { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// 解析后的颜色
        /// </summary>
        internal ARGB Color { get; private set; }

        internal double[] DashPattern { get; private set; }

        internal LineType LineType { get; private set; }


        /// <summary>
        /// Color, DashPattern and LineType hold their defaults until this runs, so it must be
        /// called before PageInfo reads them. An empty Stroke gives black. A dash list such as
        /// "4,2" gives {4, 2} and marks the line Dotted. Without a dash list, LineType is left
        /// unchanged.
        /// </summary>
        internal void Analysis()
        {
            Color = ARGBs.Black;
            if (!string.IsNullOrEmpty(this.Stroke))
            {
                Color = this.Stroke.Hex2Argb();
            }
            if (!string.IsNullOrEmpty(this.StrokeDashArray))
            {
                var arr = this.StrokeDashArray.Split(',');
                // double.Parse uses the invariant culture and throws on an empty or non-numeric
                // item, so "2,,1" fails here.
                DashPattern = arr.Select(x => double.Parse(x, CultureInfo.InvariantCulture)).ToArray();
            }
            if (DashPattern != null && DashPattern.Length > 0)
            {
                this.LineType = LineType.Dotted;
            }
        }
        #region  debugger信息
        private string ShowDebugInfo()
        {
            return $"Stroke={this.Stroke} Point1={this.X1},{this.Y1} Point2={this.X2},{this.Y2} Thickness={this.StrokeThickness} Dash={this.StrokeDashArray}";
        }
        #endregion
    }
}
