// Part 099: the report workbook control of Kingdee.BOS.WinForm.SoldeRelCtl — a Windows Forms control that
// hosts one FarPoint spread (GARTEDORCtrl) and shows its sheets as GARTEDORWorkSheet, with defined names,
// selection, protection and the undoable edits the report control calls. Written from 046's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using Kingdee.BOS.MeldaRo.Enums;
using Kingdee.BOS.SyveDor;
using Kingdee.BOS.SyveDor.Model;

namespace Kingdee.BOS.WinForm.GARTEDOR20Lib
{
    public delegate void GARTEDORSelectionChanged(object sender, KDSelectionChangedEventArgs e);
    public delegate void GARTEDORSheetPropertyChanged(object sender, Kingdee.BOS.MeldaRo.Portable.KDSheetPropertyChangeEventArgs e);

    public enum DragFillMode { Sequential, CustomList }
    public enum CellNoteStyle { HideNote, ShowNoteIndicator, StickyNote }
    public enum CellRangeClearType { ALL, DATAONLY, STYLEONLY, FormulaOnly, ItemFormulaOnly, CommentsOnly }
    public enum CellRangeBorderStyle { None, Custom }
    public enum KDPrintHeader { Auto, None, Print, Continued }
    public enum CellInfoProperty { Value, Formula, ItemFormula, Tag, Note }

    public class KDSelectionChangedEventArgs : System.EventArgs
    {
        public KDSelectionChangedEventArgs(int rowBegin, int columnBegin, int rowEnd, int columnEnd)
        {
            RowBegin = rowBegin; ColumnBegin = columnBegin; RowEnd = rowEnd; ColumnEnd = columnEnd;
        }
        public int RowBegin { get; private set; }
        public int ColumnBegin { get; private set; }
        public int RowEnd { get; private set; }
        public int ColumnEnd { get; private set; }
    }

    /// <summary>The defined names of a workbook or sheet (the report keeps its own fields in them: FRptID, FNumber...),
    /// over the calculation model's name list.</summary>
    public class KDNames : IEnumerable<KDName>
    {
        private readonly KDNameList _names = new KDNameList();
        /// <summary>The name, created hidden and empty when absent.</summary>
        public KDName this[string name] { get { return _names[name, true]; } }
        /// <summary>The name; when absent, created if create is set, else null.</summary>
        public KDName this[string name, bool create] { get { return _names[name, create]; } }
        /// <summary>Adds (or resets) a name; visible names are the ones the user sees in the name box.</summary>
        public KDName Add(string name, string refersTo, bool visible)
        {
            KDName n = _names[name, true];
            n.RefersTo = refersTo ?? "";
            n.Hidden = !visible;
            return n;
        }
        public int Count { get { return _names.Count; } }
        public bool Contains(string name) { return _names.ContainsKey(name); }
        public KDNameList NameList { get { return _names; } }
        public IEnumerator<KDName> GetEnumerator() { return _names.Values.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class GARTEDORWorkSheets : IEnumerable<GARTEDORWorkSheet>
    {
        private readonly GARTEDORWorkBook _book;
        private readonly List<GARTEDORWorkSheet> _sheets = new List<GARTEDORWorkSheet>();
        internal GARTEDORWorkSheets(GARTEDORWorkBook book) { _book = book; }
        public int Count { get { return _sheets.Count; } }
        public int VisibleCount { get { return _sheets.Count(s => s.Visible); } }
        public GARTEDORWorkSheet this[int index] { get { return index >= 0 && index < _sheets.Count ? _sheets[index] : null; } }
        public GARTEDORWorkSheet this[string name] { get { return _sheets.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase)); } }
        public IEnumerable<string> Names { get { return _sheets.Select(s => s.Name); } }
        public int IndexOf(GARTEDORWorkSheet sheet) { return _sheets.IndexOf(sheet); }
        public int IndexOf(string name) { return _sheets.FindIndex(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase)); }
        /// <summary>Adds a new sheet of that name at the end.</summary>
        public GARTEDORWorkSheet Add(string name)
        {
            var sheet = new GARTEDORWorkSheet(_book, new SheetView(name));
            Insert(_sheets.Count, sheet);
            return sheet;
        }
        /// <summary>Adds newSheet after the sheet 'after' (at the end when after is null).</summary>
        public GARTEDORWorkSheet Add(GARTEDORWorkSheet after, GARTEDORWorkSheet newSheet)
        {
            int i = after == null ? _sheets.Count : _sheets.IndexOf(after) + 1;
            Insert(i, newSheet);
            return newSheet;
        }
        /// <summary>Adds count new sheets after 'after' (the end when null), the first named name (or "SheetN"); the last added.</summary>
        public GARTEDORWorkSheet Add(GARTEDORWorkSheet after, object before, object afterObject, int count, object type, string name)
        {
            GARTEDORWorkSheet last = after;
            for (int i = 0; i < Math.Max(1, count); i++)
            {
                string n = i == 0 && !string.IsNullOrEmpty(name) ? name : NewName();
                last = Add(last, new GARTEDORWorkSheet(_book, new SheetView(n)));
            }
            return last;
        }
        private string NewName()
        {
            int i = _sheets.Count + 1;
            while (this["Sheet" + i] != null) i++;
            return "Sheet" + i;
        }
        internal void Insert(int index, GARTEDORWorkSheet sheet)
        {
            sheet.GARTEDORWorkBook = _book;
            _sheets.Insert(index, sheet);
            _book.GARTEDORCtrl.Sheets.Insert(index, sheet.GARTEDORSheet);
            Renumber();
            if (_book.ActiveSheet == null) _book.ActiveSheet = sheet;
        }
        /// <summary>Puts the sheet first.</summary>
        public void MoveFirst(GARTEDORWorkSheet sheet)
        {
            if (!_sheets.Remove(sheet)) return;
            _book.GARTEDORCtrl.Sheets.Remove(sheet.GARTEDORSheet);
            _sheets.Insert(0, sheet);
            _book.GARTEDORCtrl.Sheets.Insert(0, sheet.GARTEDORSheet);
            Renumber();
        }
        public bool Remove(string name)
        {
            var sheet = this[name];
            if (sheet == null) return false;
            _sheets.Remove(sheet);
            _book.GARTEDORCtrl.Sheets.Remove(sheet.GARTEDORSheet);
            Renumber();
            if (_book.ActiveSheet == sheet) _book.ActiveSheet = _sheets.FirstOrDefault();
            return true;
        }
        public void Clear()
        {
            _sheets.Clear(); _book.GARTEDORCtrl.Sheets.Clear(); _book.ActiveSheet = null;
        }
        public bool RenameSheet(string oldName, string newName)
        {
            var sheet = this[oldName];
            if (sheet == null || string.IsNullOrWhiteSpace(newName) || (this[newName] != null && this[newName] != sheet)) return false;
            sheet.Name = newName;
            return true;
        }
        /// <summary>Makes the named sheet active and moves its active cell.</summary>
        public void SetActiveCell(string sheetName, int row, int column)
        {
            var sheet = this[sheetName];
            if (sheet == null) return;
            _book.ActiveSheet = sheet;
            sheet.SetActiveCell(row, column);
        }
        public void SetTag(string sheetName, object tag) { var s = this[sheetName]; if (s != null) s.GARTEDORSheet.Tag = tag; }
        public KDRange GetCell(string sheetName, int row, int column) { var s = this[sheetName]; return s == null ? null : s.GetCell(row, column); }
        private void Renumber() { for (int i = 0; i < _sheets.Count; i++) _sheets[i].SheetIndex = i; }
        public IEnumerator<GARTEDORWorkSheet> GetEnumerator() { return _sheets.ToList().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
namespace Kingdee.BOS.WinForm.GARTEDOR20Lib.EventArgs
{
    /// <summary>A finished drag-fill: the source block and the block it was filled into.</summary>
    public class KDDragFillBlockCompletedEventArgs : System.EventArgs
    {
        public KDDragFillBlockCompletedEventArgs(int row, int column, int rowCount, int columnCount, int fillRow, int fillColumn, int fillRowCount, int fillColumnCount)
        {
            Row = row; Column = column; RowCount = rowCount; ColumnCount = columnCount;
            FillRow = fillRow; FillColumn = fillColumn; FillRowCount = fillRowCount; FillColumnCount = fillColumnCount;
        }
        public int Row { get; private set; }
        public int Column { get; private set; }
        public int RowCount { get; private set; }
        public int ColumnCount { get; private set; }
        public int FillRow { get; private set; }
        public int FillColumn { get; private set; }
        public int FillRowCount { get; private set; }
        public int FillColumnCount { get; private set; }
    }
}
