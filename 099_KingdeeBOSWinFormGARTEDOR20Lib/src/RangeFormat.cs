// Part 099: what the cell-format dialog reads from a selection — its borders, and whether all its cells
// share a font, colour, alignment or border — and the per-cell changes it builds ("row,column" -> new value).
// Written from 046's calls (frmCellFormate*.cs).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using FarPoint.Win;
using FarPoint.Win.Spread;
using Kingdee.BOS.MeldaRo.Enums;

namespace Kingdee.BOS.WinForm.GARTEDOR20Lib
{
    public class KDBorderSide
    {
        public KDBorderSide(ComplexBorderSide side) { Color = side.Color; BorderWidth = side.Width; DashStyle = side.DashStyle; }
        public Color Color { get; private set; }
        public int BorderWidth { get; private set; }
        public DashStyle DashStyle { get; private set; }
    }

    /// <summary>The outer borders of a selection (a side is null when its cells have none).</summary>
    public class KDBorder
    {
        public KDBorderSide KDHorizontalTopBorderSide { get; internal set; }
        public KDBorderSide KDHorizontalBottomBorderSide { get; internal set; }
        public KDBorderSide KDVerticalLeftBorderSide { get; internal set; }
        public KDBorderSide KDVerticalRightBorderSide { get; internal set; }
    }

    public partial class KDRange
    {
        private IEnumerable<Cell> AllCells()
        {
            for (int r = RowIndex; r <= RowIndex2; r++)
                for (int c = ColumnIndex; c <= ColumnIndex2; c++)
                    yield return _sheet.GARTEDORSheet.Cells[r, c];
        }
        private static ComplexBorder BorderOf(Cell cell) { return cell.Border as ComplexBorder; }
        private static KDBorderSide Side(ComplexBorderSide s) { return s == null ? null : new KDBorderSide(s); }

        public KDBorder Border
        {
            get
            {
                var sheet = _sheet.GARTEDORSheet;
                return new KDBorder
                {
                    KDHorizontalTopBorderSide = Side(BorderOf(sheet.Cells[RowIndex, ColumnIndex]) == null ? null : BorderOf(sheet.Cells[RowIndex, ColumnIndex]).Top),
                    KDHorizontalBottomBorderSide = Side(BorderOf(sheet.Cells[RowIndex2, ColumnIndex]) == null ? null : BorderOf(sheet.Cells[RowIndex2, ColumnIndex]).Bottom),
                    KDVerticalLeftBorderSide = Side(BorderOf(sheet.Cells[RowIndex, ColumnIndex]) == null ? null : BorderOf(sheet.Cells[RowIndex, ColumnIndex]).Left),
                    KDVerticalRightBorderSide = Side(BorderOf(sheet.Cells[RowIndex, ColumnIndex2]) == null ? null : BorderOf(sheet.Cells[RowIndex, ColumnIndex2]).Right),
                };
            }
        }

        private bool Same<T>(Func<Cell, T> read) { return AllCells().Select(read).Distinct().Count() <= 1; }
        public bool IsSameFontName() { return Same(c => c.Font == null ? null : c.Font.Name); }
        public bool IsSameFontSize() { return Same(c => c.Font == null ? 0f : c.Font.Size); }
        public bool IsSameFontStyle(FontStyle style) { return AllCells().All(c => (c.Font == null ? FontStyle.Regular : c.Font.Style) == style); }
        public bool IsFontBoldAndItalic() { return IsSameFontStyle(FontStyle.Bold | FontStyle.Italic); }
        public bool IsAllFontUnderLine() { return AllCells().All(c => c.Font != null && c.Font.Underline); }
        public bool IsAllFontStrikeout() { return AllCells().All(c => c.Font != null && c.Font.Strikeout); }
        public bool IsSameFontColor() { return Same(c => c.ForeColor); }
        public bool IsSameBackColor() { return Same(c => c.BackColor); }
        public bool IsSameCellType() { return Same(c => c.CellType == null ? null : c.CellType.GetType()); }
        public bool IsSameHorizontalAlign() { return Same(c => c.HorizontalAlignment); }
        public bool IsSameVerticalAlign() { return Same(c => c.VerticalAlignment); }
        public bool IsSameStyle() { return Same(c => c.StyleName); }
        /// <summary>Whether all cells wrap their text (a text cell type with word wrap).</summary>
        public bool IsSelectionAutoNewLined() { return AllCells().All(c => c.CellType is FarPoint.Win.Spread.CellType.TextCellType && ((FarPoint.Win.Spread.CellType.TextCellType)c.CellType).WordWrap); }
        /// <summary>Whether the named border ("HTop", "HBottom") is the same on every column of the selection.</summary>
        public bool IsSameTopOrBottomBorder(string edge)
        {
            int r = edge == "HTop" ? RowIndex : RowIndex2;
            return Enumerable.Range(ColumnIndex, ColumnCount).Select(c => BorderOf(_sheet.GARTEDORSheet.Cells[r, c])).Select(b => b == null ? null : (edge == "HTop" ? b.Top : b.Bottom)).Distinct().Count() <= 1;
        }
        /// <summary>Whether the named border ("VLeft", "VRight") is the same on every row of the selection.</summary>
        public bool IsSameLeftOrRigthBorder(string edge)
        {
            int c = edge == "VLeft" ? ColumnIndex : ColumnIndex2;
            return Enumerable.Range(RowIndex, RowCount).Select(r => BorderOf(_sheet.GARTEDORSheet.Cells[r, c])).Select(b => b == null ? null : (edge == "VLeft" ? b.Left : b.Right)).Distinct().Count() <= 1;
        }
        /// <summary>Whether the inner borders ("HMid": between rows, "VMid": between columns) are all the same.</summary>
        public bool IsSameMidBorder(string edge)
        {
            return AllCells().Select(BorderOf).Select(b => b == null ? null : (edge == "HMid" ? b.Bottom : b.Right)).Distinct().Count() <= 1;
        }

        private Dictionary<string, object> ForAll(Func<int, int, object> value)
        {
            var d = new Dictionary<string, object>();
            for (int r = RowIndex; r <= RowIndex2; r++)
                for (int c = ColumnIndex; c <= ColumnIndex2; c++)
                    d[r + "," + c] = value(r, c);
            return d;
        }
        /// <summary>The colour each cell gets.</summary>
        public Dictionary<string, object> GetRangeNewProperty(Color color) { return ForAll((r, c) => color); }
        public Dictionary<string, object> GetRangeNewProperty(GARTEDOREnums.enuHAlign align) { return ForAll((r, c) => align); }
        public Dictionary<string, object> GetRangeNewProperty(GARTEDOREnums.enuVAlign align) { return ForAll((r, c) => align); }
        /// <summary>The font each cell gets (its own font with the given name, size and style).</summary>
        public Dictionary<string, object> GetRangeNewFont(string fontName, float size, FontStyle style)
        {
            return ForAll((r, c) => new Font(string.IsNullOrEmpty(fontName) ? Control.DefaultFontOf().Name : fontName, size > 0 ? size : Control.DefaultFontOf().Size, style));
        }
        /// <summary>The border each cell gets from the six edge settings (top, middle horizontal, bottom, left, middle vertical, right; keys "HTopColor", "HTopWidth", "HTopDashStyle", "HTopVisible"...).</summary>
        public Dictionary<string, object> GetRangeNewBorder(Dictionary<string, object> hTop, Dictionary<string, object> hMid, Dictionary<string, object> hBottom,
            Dictionary<string, object> vLeft, Dictionary<string, object> vMid, Dictionary<string, object> vRight)
        {
            return ForAll((r, c) => new ComplexBorder(
                EdgeSide(c == ColumnIndex ? vLeft : vMid, c == ColumnIndex ? "VLeft" : "VMid"),
                EdgeSide(r == RowIndex ? hTop : hMid, r == RowIndex ? "HTop" : "HMid"),
                EdgeSide(c == ColumnIndex2 ? vRight : vMid, c == ColumnIndex2 ? "VRight" : "VMid"),
                EdgeSide(r == RowIndex2 ? hBottom : hMid, r == RowIndex2 ? "HBottom" : "HMid")));
        }
        private static ComplexBorderSide EdgeSide(Dictionary<string, object> d, string prefix)
        {
            object visible;
            if (d == null || !d.TryGetValue(prefix + "Visible", out visible) || !(visible is bool) || !(bool)visible) return null;
            return new ComplexBorderSide((Color)d[prefix + "Color"], Convert.ToInt32(d[prefix + "Width"]), (DashStyle)d[prefix + "DashStyle"]);
        }
    }
}
