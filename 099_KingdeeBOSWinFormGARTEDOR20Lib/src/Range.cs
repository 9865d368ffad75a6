// Part 099: a block of cells of a report sheet (the active cell, the selection, a looked-up cell);
// reads and writes go to the sheet's FarPoint cells. Written from 046's calls.
using System;
using System.Drawing;
using FarPoint.Win.Spread;
using Kingdee.BOS.MeldaRo.Enums;

namespace Kingdee.BOS.WinForm.GARTEDOR20Lib
{
    public partial class KDRange
    {
        private readonly GARTEDORWorkSheet _sheet;

        public KDRange(GARTEDORWorkSheet sheet, int row, int column, int rowCount, int columnCount)
        {
            _sheet = sheet;
            RowIndex = row; ColumnIndex = column;
            RowCount = Math.Max(1, rowCount); ColumnCount = Math.Max(1, columnCount);
            NoteIndicatorSize = new Size(6, 6);
        }

        public GARTEDORWorkSheet Sheet { get { return _sheet; } }
        public int RowIndex { get; private set; }
        public int ColumnIndex { get; private set; }
        public int RowCount { get; private set; }
        public int ColumnCount { get; private set; }
        /// <summary>Last row / column of the block.</summary>
        public int RowIndex2 { get { return RowIndex + RowCount - 1; } }
        public int ColumnIndex2 { get { return ColumnIndex + ColumnCount - 1; } }

        private Cell First { get { return _sheet.GARTEDORSheet.Cells[RowIndex, ColumnIndex]; } }

        public object Value
        {
            get { return _sheet.GetValue(RowIndex, ColumnIndex); }
            set { ForEach((r, c) => _sheet.SetValue(r, c, value)); }
        }
        public string Text
        {
            get { return First.Text; }
            set { ForEach((r, c) => _sheet.SetText(r, c, value)); }
        }
        public string Formula
        {
            get { return _sheet.GetFormula(RowIndex, ColumnIndex) ?? ""; }
            set { ForEach((r, c) => _sheet.SetFormula(r, c, value)); }
        }
        public string ItemFormula
        {
            get { return _sheet.GetItemFormula(RowIndex, ColumnIndex); }
            set { ForEach((r, c) => _sheet.SetItemFormula(r, c, value)); }
        }
        public object Tag
        {
            get { return _sheet.GetTag(RowIndex, ColumnIndex); }
            set { ForEach((r, c) => _sheet.SetTag(r, c, value)); }
        }
        public string Note
        {
            get { return First.Note; }
            set { ForEach((r, c) => _sheet.GARTEDORSheet.Cells[r, c].Note = value); }
        }
        public CellNoteStyle NoteStyle { get; set; }
        public Size NoteIndicatorSize { get; set; }
        public bool Locked
        {
            get { return First.Locked; }
            set { ForEach((r, c) => _sheet.GARTEDORSheet.Cells[r, c].Locked = value); }
        }
        /// <summary>The number format of the cells (a KD...Format); kept in the cell's style as its cell type's format.</summary>
        public object Format
        {
            get { return KDFormats.Get(_sheet, RowIndex, ColumnIndex); }
            set { ForEach((r, c) => KDFormats.Set(_sheet, r, c, value)); }
        }
        public Font Font
        {
            get { return First.Font; }
            set { ForEach((r, c) => _sheet.GARTEDORSheet.Cells[r, c].Font = value); }
        }
        public Color ForeColor
        {
            get { return First.ForeColor; }
            set { ForEach((r, c) => _sheet.GARTEDORSheet.Cells[r, c].ForeColor = value); }
        }
        public Color BackColor
        {
            get { return First.BackColor; }
            set { ForEach((r, c) => _sheet.GARTEDORSheet.Cells[r, c].BackColor = value); }
        }
        public GARTEDOREnums.enuHAlign HorizontalAlignment
        {
            get
            {
                switch (First.HorizontalAlignment)
                {
                    case CellHorizontalAlignment.Left: return GARTEDOREnums.enuHAlign.enuHAlignLeft;
                    case CellHorizontalAlignment.Center: return GARTEDOREnums.enuHAlign.enuHAlignCenter;
                    default: return GARTEDOREnums.enuHAlign.None;
                }
            }
        }
        public GARTEDOREnums.enuVAlign VerticalAlignment
        {
            get
            {
                switch (First.VerticalAlignment)
                {
                    case CellVerticalAlignment.Top: return GARTEDOREnums.enuVAlign.enuVAlignTop;
                    case CellVerticalAlignment.Center: return GARTEDOREnums.enuVAlign.enuVAlignCenter;
                    case CellVerticalAlignment.Bottom: return GARTEDOREnums.enuVAlign.enuVAlignBottom;
                    default: return GARTEDOREnums.enuVAlign.None;
                }
            }
        }
        public float ColumnWidth
        {
            get { return _sheet.GARTEDORSheet.Columns[ColumnIndex].Width; }
            set { for (int c = ColumnIndex; c <= ColumnIndex2; c++) _sheet.GARTEDORSheet.Columns[c].Width = value; }
        }
        public float RowHeight
        {
            get { return _sheet.GARTEDORSheet.Rows[RowIndex].Height; }
            set { for (int r = RowIndex; r <= RowIndex2; r++) _sheet.GARTEDORSheet.Rows[r].Height = value; }
        }
        public float GetPreferredColumnWidth() { return _sheet.GARTEDORSheet.GetPreferredColumnWidth(ColumnIndex, false); }
        /// <summary>Height one line of the cell's font needs (at least the sheet's default row height).</summary>
        public float GetPreferredRowHeight()
        {
            Font f = First.Font ?? Control.DefaultFontOf();
            return Math.Max(f.GetHeight() + 4, _sheet.GARTEDORSheet.Rows[RowIndex].Height);
        }

        /// <summary>Shows one decimal place more (add) or fewer in the number formats of the block.</summary>
        public void SetDesc(bool add) { ChangeDecimals(f => f.DecimalPlaces + (add ? 1 : -1)); }
        /// <summary>Sets the decimal places of the number formats of the block.</summary>
        public void SetDesc(int decimals) { ChangeDecimals(f => decimals); }
        private void ChangeDecimals(Func<KDDecimalFormat, int> places)
        {
            ForEach((r, c) =>
            {
                var f = KDFormats.Get(_sheet, r, c) as KDDecimalFormat ?? new KDNumberFormat();
                f.DecimalPlaces = Math.Max(0, Math.Min(16, places(f)));
                KDFormats.Set(_sheet, r, c, f);
            });
        }
        /// <summary>Starts a note of the cell with the user's name as its first line.</summary>
        public void EditCellNote(string userName)
        {
            if (string.IsNullOrEmpty(Note)) Note = userName + ":";
            NoteStyle = CellNoteStyle.StickyNote;
        }
        /// <summary>Makes this cell the active cell of its sheet.</summary>
        public void ShowActiveCell() { _sheet.SetActiveCell(RowIndex, ColumnIndex, false); }
        /// <summary>The cell type of the first cell.</summary>
        public object GetCellRangeType() { return First.CellType; }
        /// <summary>Removes merged blocks (spans) inside the range.</summary>
        public void UnMerge() { ForEach((r, c) => _sheet.GARTEDORSheet.AddSpanCell(r, c, 1, 1)); } // a 1x1 block replaces the merged one anchored there

        private void ForEach(Action<int, int> action)
        {
            for (int r = RowIndex; r <= RowIndex2; r++)
                for (int c = ColumnIndex; c <= ColumnIndex2; c++)
                    action(r, c);
        }
    }

    internal static class Control
    {
        public static Font DefaultFontOf() { return System.Windows.Forms.Control.DefaultFont; }
    }
}
