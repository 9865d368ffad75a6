// Part 099: the rest of the sheet operations ReportCtl and its dialogs call (sizes, properties of a
// block, sums, copy, sort, paste, drag-fill, split lines). Written from 046's calls.
using System;
using System.Collections.Generic;
using System.Linq;
using FarPoint.Win.Spread;
using Kingdee.BOS.MeldaRo.Enums;
using Kingdee.BOS.WinForm.GARTEDOR20Lib.EventArgs;

namespace Kingdee.BOS.WinForm.GARTEDOR20Lib
{
    public partial class GARTEDORWorkSheet
    {
        /// <summary>Defined names of the sheet.</summary>
        public KDNames Names { get { return _names ?? (_names = new KDNames()); } }
        private KDNames _names;
        private object _clipboard;

        public string ActiveCellTypeName { get { return GARTEDORWorkBook == null ? "" : GARTEDORWorkBook.ActiveCellTypeName; } }
        /// <summary>How far the selection overlaps merged blocks.</summary>
        public GARTEDOREnums.SelectionMergedStatus SelectionMergedStatus
        {
            get
            {
                var sel = Selection;
                bool any = false, all = true;
                for (int r = sel.RowIndex; r <= sel.RowIndex2; r++)
                    for (int c = sel.ColumnIndex; c <= sel.ColumnIndex2; c++)
                    {
                        bool merged = GARTEDORSheet.GetSpanCell(r, c) != null;
                        any |= merged; all &= merged;
                    }
                return !any ? GARTEDOREnums.SelectionMergedStatus.NotMerge : all ? GARTEDOREnums.SelectionMergedStatus.FullMerge : GARTEDOREnums.SelectionMergedStatus.PartMerge;
            }
        }

        public void SetRowHeight(int height) { var s = Selection; for (int r = s.RowIndex; r <= s.RowIndex2; r++) GARTEDORSheet.Rows[r].Height = height; }
        public void SetColumnWidth(int width) { var s = Selection; for (int c = s.ColumnIndex; c <= s.ColumnIndex2; c++) GARTEDORSheet.Columns[c].Width = width; }
        public void ResetRowHeaderColWidth() { }

        /// <summary>The value of one property ("Tag", "Note", "Value", "Formula", "ItemFormula") of each cell of a block, by "row,column".</summary>
        public Dictionary<string, object> GetCellRangProperty(int row, int column, int rowCount, int columnCount, string property)
        {
            var result = new Dictionary<string, object>();
            for (int r = row; r < row + rowCount; r++)
                for (int c = column; c < column + columnCount; c++)
                {
                    object v = GetProperty(r, c, property);
                    if (v != null) result[r + "," + c] = v;
                }
            return result;
        }
        /// <summary>Puts back what GetCellRangProperty read.</summary>
        public void SetCellRangePerperty(int row, int column, int rowCount, int columnCount, string property, Dictionary<string, object> values)
        {
            if (values == null) return;
            foreach (var p in values)
            {
                string[] rc = p.Key.Split(',');
                int r = int.Parse(rc[0]), c = int.Parse(rc[1]);
                if (r < row || r >= row + rowCount || c < column || c >= column + columnCount) continue;
                SetProperty(r, c, property, p.Value);
            }
        }
        private object GetProperty(int r, int c, string property)
        {
            switch (property)
            {
                case "Tag": return GetTag(r, c);
                case "Note": return GARTEDORSheet.Cells[r, c].Note;
                case "Formula": return GetFormula(r, c);
                case "ItemFormula": var f = GetItemFormula(r, c); return f == "" ? null : f;
                default: return GetValue(r, c);
            }
        }
        private void SetProperty(int r, int c, string property, object value)
        {
            switch (property)
            {
                case "Tag": SetTag(r, c, value); break;
                case "Note": GARTEDORSheet.Cells[r, c].Note = value as string; break;
                case "Formula": SetFormula(r, c, value as string); break;
                case "ItemFormula": SetItemFormula(r, c, value as string); break;
                default: SetValue(r, c, value); break;
            }
        }

        /// <summary>Sets the sum formulas: each key is "row|column|parameters", each value the formula.</summary>
        public void FillSumFormula(Dictionary<string, string> sumFormulas, string itemKind)
        {
            foreach (var p in sumFormulas)
            {
                string[] parts = p.Key.Split('|');
                SetFormula(int.Parse(parts[0]), int.Parse(parts[1]), p.Value);
            }
        }
        /// <summary>Puts a fetch formula into a cell (the formula text with its parameters).</summary>
        public void FillCellFormula(int row, int column, string selectFormula, string cellFormula, string parameters)
        {
            SetFormula(row, column, string.IsNullOrEmpty(cellFormula) ? selectFormula : cellFormula);
        }
        /// <summary>A cell needs the chosen fetch formula when it is empty or holds the same formula.</summary>
        public bool IsNeddFillCellFormula(string itemDataSource, string selectFormula, string cellFormula)
        {
            return string.IsNullOrEmpty(cellFormula) || string.Equals(selectFormula, cellFormula, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Clears the whole sheet (with its styles unless dataOnly).</summary>
        public void ClearSheet(bool dataOnly) { ClearRange(0, 0, RowCount, ColumnCount, dataOnly); }
        public bool IsEmptySheet() { return ValidRowCount == 0 && ValidColumnCount == 0; }

        /// <summary>A new sheet (not yet in the workbook) with this sheet's cells, styles and sheet fields.</summary>
        public GARTEDORWorkSheet CopySheet()
        {
            var copy = new GARTEDORWorkSheet(GARTEDORWorkBook, new SheetView(Name + "_1"));
            copy.RowCount = RowCount; copy.ColumnCount = ColumnCount;
            for (int r = 0; r < RowCount; r++)
                for (int c = 0; c < ColumnCount; c++)
                {
                    string f = GetFormula(r, c);
                    if (!string.IsNullOrEmpty(f)) copy.SetFormula(r, c, f); else copy.SetValue(r, c, GetValue(r, c));
                    copy.SetTag(r, c, GetTag(r, c));
                    copy.SetItemFormula(r, c, GetItemFormula(r, c));
                    var st = GARTEDORSheet.Models.Style.GetDirectInfo(r, c, null);
                    if (st != null) copy.SetStyleInfo(r, c, st);
                }
            copy.FSheetType = FSheetType; copy.FCycleID = FCycleID; copy.FCurrUnit = FCurrUnit; copy.FSampleSheetID = FSampleSheetID;
            copy.SheetFormulaDefaultParams = SheetFormulaDefaultParams;
            return copy;
        }

        /// <summary>Sorts the rows (byRows) or columns of a block by their first cell's value.</summary>
        public void SortRange(int row, int column, int rowCount, int columnCount, bool byRows, bool ascending)
        {
            int lines = byRows ? rowCount : columnCount, width = byRows ? columnCount : rowCount;
            var data = Enumerable.Range(0, lines).Select(i => Enumerable.Range(0, width)
                .Select(j => byRows ? GetValue(row + i, column + j) : GetValue(row + j, column + i)).ToArray()).ToList();
            var sorted = ascending ? data.OrderBy(d => d[0], Comparer.Instance).ToList() : data.OrderByDescending(d => d[0], Comparer.Instance).ToList();
            for (int i = 0; i < lines; i++)
                for (int j = 0; j < width; j++)
                    if (byRows) SetValue(row + i, column + j, sorted[i][j]); else SetValue(row + j, column + i, sorted[i][j]);
        }
        private class Comparer : IComparer<object>
        {
            public static readonly Comparer Instance = new Comparer();
            public int Compare(object x, object y)
            {
                decimal a, b;
                if (decimal.TryParse(Convert.ToString(x), out a) && decimal.TryParse(Convert.ToString(y), out b)) return a.CompareTo(b);
                return string.Compare(Convert.ToString(x), Convert.ToString(y), StringComparison.CurrentCulture);
            }
        }

        /// <summary>Copies the selection (what Paste puts down).</summary>
        public void Copy()
        {
            var s = Selection;
            _clipboard = GetCellRangProperty(s.RowIndex, s.ColumnIndex, s.RowCount, s.ColumnCount, "Formula")
                .Concat(GetCellRangProperty(s.RowIndex, s.ColumnIndex, s.RowCount, s.ColumnCount, "Value"))
                .GroupBy(p => p.Key).ToDictionary(g => ToRelative(g.Key, s), g => g.First().Value);
        }
        /// <summary>Puts the copied block down at the active cell; false when nothing was copied.</summary>
        public bool Paste(GARTEDOREnums.enuPasteType pasteType, bool isSample)
        {
            var copied = _clipboard as Dictionary<string, object>;
            if (copied == null) return false;
            var at = ActiveCell;
            foreach (var p in copied)
            {
                string[] rc = p.Key.Split(',');
                int r = at.RowIndex + int.Parse(rc[0]), c = at.ColumnIndex + int.Parse(rc[1]);
                var text = p.Value as string;
                if (text != null && text.StartsWith("=")) SetFormula(r, c, text.Substring(1)); else SetValue(r, c, p.Value);
            }
            return true;
        }
        private static string ToRelative(string key, KDRange from)
        {
            string[] rc = key.Split(',');
            return (int.Parse(rc[0]) - from.RowIndex) + "," + (int.Parse(rc[1]) - from.ColumnIndex);
        }

        /// <summary>Fills the drag-fill target block from its source block (values repeated, numbers counted on).</summary>
        public void DragAndFill(KDDragFillBlockCompletedEventArgs args, bool isSample)
        {
            for (int r = 0; r < args.FillRowCount; r++)
                for (int c = 0; c < args.FillColumnCount; c++)
                {
                    int sr = args.Row + r % args.RowCount, sc = args.Column + c % args.ColumnCount;
                    string f = GetFormula(sr, sc);
                    if (!string.IsNullOrEmpty(f)) SetFormula(args.FillRow + r, args.FillColumn + c, f);
                    else SetValue(args.FillRow + r, args.FillColumn + c, GetValue(sr, sc));
                }
        }

        /// <summary>Freezes the rows above and the columns left of the given cell (the split lines).</summary>
        public void LockSplitLine(int row, int column) { GARTEDORSheet.FrozenRowCount = Math.Max(0, row); GARTEDORSheet.FrozenColumnCount = Math.Max(0, column); }
        public void UnLockSplitLine() { GARTEDORSheet.FrozenRowCount = 0; GARTEDORSheet.FrozenColumnCount = 0; }
    }
}
