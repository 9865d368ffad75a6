// Part 099: GARTEDORWorkBook, the report workbook control: a Windows Forms control holding one FarPoint
// spread (GARTEDORCtrl) whose sheets it shows as GARTEDORWorkSheet; defined names, options, protection,
// the workbook blob (Spread XML) and the undoable edits ReportCtl calls. Written from 046's calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using Kingdee.BOS.MeldaRo.Enums;
using Kingdee.BOS.SyveDor;
using Kingdee.BOS.SyveDor.Entity;
using Kingdee.BOS.SyveDor.Model;

namespace Kingdee.BOS.WinForm.GARTEDOR20Lib
{
    /// <summary>
    /// Holds only the enums used by the undo calls and carries no state.
    /// </summary>
    public class GARTEDORUndoAction
    {
        public enum GARTEDORReplaceType { CellValue, CellFormula, CellNotes, CellTags }
        public enum CellRangeMoveType { Left, Right, Up, Down }
    }

    public partial class GARTEDORWorkBook : UserControl
    {
        private GARTEDORWorkSheet _activeSheet;
        private string _password;

        public GARTEDORWorkBook()
        {
            // The spread fills the control. Its default sheets are cleared so that it holds only
            // sheets added through Sheets.
            GARTEDORCtrl = new FpSpread { Dock = DockStyle.Fill };
            GARTEDORCtrl.Sheets.Clear();
            Controls.Add(GARTEDORCtrl);
            Sheets = new GARTEDORWorkSheets(this);
            Names = new KDNames();
            GARTEDORCtrlExtProperty = new WorkBookExtProperty();
            DisplayWorkbookTabs = true;
            DragFillMode = DragFillMode.Sequential;
            CalculationMode = GARTEDOREnums.CalculationMode.Auto;
            // A static slot points the function wizard at this workbook. OnEnter sets it again, so
            // with several workbooks the slot names the one most recently entered.
            Kingdee.BOS.WinForm.GARTEDORFunc.FuncWizard.ClassModule.ModPublic.CurrentWorkBook = this;
        }

        protected override void OnEnter(System.EventArgs e)
        {
            Kingdee.BOS.WinForm.GARTEDORFunc.FuncWizard.ClassModule.ModPublic.CurrentWorkBook = this;
            base.OnEnter(e);
        }

        public event GARTEDORSelectionChanged GARTEDORSelectionChangedHandler;

        /// <summary>The FarPoint spread that holds the sheets.</summary>
        public FpSpread GARTEDORCtrl { get; private set; }
        public GARTEDORWorkSheets Sheets { get; private set; }
        public KDNames Names { get; private set; }
        public WorkBookExtProperty GARTEDORCtrlExtProperty { get; set; }

        public GARTEDORWorkSheet ActiveSheet
        {
            get { return _activeSheet; }
            set
            {
                _activeSheet = value;
                // The field is stored even when the value is null or a sheet absent from Sheets.
                // Only a sheet found in Sheets moves the spread's active sheet, using its index in
                // Sheets.
                int i = value == null ? -1 : Sheets.IndexOf(value);
                if (i >= 0) GARTEDORCtrl.ActiveSheetIndex = i;
            }
        }
        public KDRange ActiveCell { get { return _activeSheet == null ? null : _activeSheet.ActiveCell; } }
        public KDRange Selection { get { return _activeSheet == null ? null : _activeSheet.Selection; } }
        /// <summary>The selection before the current one (the block last copied or cut from).</summary>
        public KDRange LastSelection { get; protected set; }
        public string ActiveCellTypeName
        {
            get
            {
                var cell = ActiveCell; if (cell == null) return "";
                var ct = cell.GetCellRangeType();
                var kd = ct as KDFormatCellType;
                // A KD-formatted cell reports its format's class, for example "KDPercentFormat". A
                // KDFormatCellType without a format reports "KDFormatCellType", and no active cell
                // or no cell type gives "".
                if (kd != null && kd.KDFormat != null) return kd.KDFormat.GetType().Name;
                return ct == null ? "" : ct.GetType().Name;
            }
        }

        public GARTEDOREnums.CalculationMode CalculationMode { get; set; }
        public bool EditMode { get; set; }
        public bool DisplayWorkbookTabs { get; set; }
        public bool TabStripInsertTab { get; set; }
        public GARTEDOREnums.KDScrollBarPolicy HorizontalScrollBarPolicy { get; set; }
        public GARTEDOREnums.KDScrollBarPolicy VerticalScrollBarPolicy { get; set; }
        public bool AllowDragDrop { get; set; }
        public bool AllowDragFill { get; set; }
        public bool DragFillDataOnly { get; set; }
        public DragFillMode DragFillMode { get; set; }
        public Font GARTEDORCtrlFont { get { return GARTEDORCtrl.Font; } set { GARTEDORCtrl.Font = value; } }
        public bool IsOpenCompleted { get; set; }
        public bool IsWorkBookChanged { get; set; }
        public bool IsEditingInRelation { get; set; }
        /// <summary>True while every sheet is locked.</summary>
        public bool IsLock { get { return Sheets.Count > 0 && Sheets.All(s => s.IsLocked); } }
        public bool ShowZero { get; private set; }
        public bool ShowGridLines { get; private set; }
        public bool ShowRowHeader { get; private set; }
        public bool ShowColumnHeader { get; private set; }

        public void DisplayZero(bool show) { ShowZero = show; }
        /// <summary>
        /// Only the grid-line setting reaches the sheets, through each existing sheet's print info,
        /// so sheets added later keep their own setting. The other three Display methods only
        /// record the flag.
        /// </summary>
        public void DisplayGridLines(bool show) { ShowGridLines = show; foreach (var s in Sheets) s.GARTEDORSheet.PrintInfo.ShowGrid = show; }
        public void DisplayRowHeader(bool show) { ShowRowHeader = show; }
        public void DisplayColumnHeader(bool show) { ShowColumnHeader = show; }

        public void LockSheets() { foreach (var s in Sheets) s.LockSheet(); }
        public void UnLockSheets() { foreach (var s in Sheets) s.UnlockSheet(); }

        #region protection
        public bool ProtectStructure { get; private set; }
        public bool ProtectWindows { get; private set; }
        /// <summary>Protects the workbook with a password; false when it is protected already.</summary>
        public bool Protect(string password, bool structure, bool windows)
        {
            // Either flag being set counts as protected, so a second Protect fails and leaves the
            // password unchanged. Calling with both flags false returns true but leaves the
            // workbook unprotected.
            if (ProtectStructure || ProtectWindows) return false;
            // A null password is stored as "", matching UnProtect, which also treats null as "".
            _password = password ?? "";
            ProtectStructure = structure; ProtectWindows = windows;
            return true;
        }
        /// <summary>Lifts the protection when the password matches.</summary>
        public bool UnProtect(string password)
        {
            // An unprotected workbook unlocks with any password.
            if (!(ProtectStructure || ProtectWindows)) return true;
            // The comparison is ordinal, so "abc" does not match "ABC". On success both flags are
            // cleared and the stored password is dropped.
            if (!string.Equals(_password, password ?? "")) return false;
            ProtectStructure = ProtectWindows = false; _password = null;
            return true;
        }
        #endregion

        #region cursor, viewports
        public Cursor GetCursor() { return Cursor; }
        public void SetCursor(Cursor cursor) { Cursor = cursor; }
        /// <summary>
        /// The viewport methods describe a single viewport covering the active sheet. The bottom
        /// row is RowCount - 1 and the right column is ColumnCount - 1, both 0 with no active
        /// sheet, and the viewport arguments are ignored.
        /// </summary>
        public int GetRowViewportCount() { return 1; }
        public int GetColumnViewportCount() { return 1; }
        public int GetViewportBottomRow(int rowViewport, int columnViewport) { return _activeSheet == null ? 0 : _activeSheet.RowCount - 1; }
        public int GetViewportRightColumn(int rowViewport, int columnViewport) { return _activeSheet == null ? 0 : _activeSheet.ColumnCount - 1; }
        public void RemoveViewport(int column, int row) { }
        #endregion

        #region blob
        /// <summary>The workbook (all sheets) as Spread XML.</summary>
        public byte[] GetBlob()
        {
            // A workbook with no sheets yields an empty array rather than the XML of an empty
            // spread.
            if (GARTEDORCtrl.Sheets.Count == 0) return new byte[0];
            using (var ms = new MemoryStream())
            {
                FarPoint.Win.Spread.Model.SpreadSerializer.SaveXml(GARTEDORCtrl, ms, false);
                return ms.ToArray();
            }
        }
        /// <summary>Replaces the sheets with those of a blob GetBlob wrote.</summary>
        public void Open(byte[] data)
        {
            // The spread reads the stream itself. Its sheets are then copied to a list, and the
            // wrapper is cleared and rebuilt with one GARTEDORWorkSheet per loaded SheetView, each
            // added after the current last sheet.
            using (var ms = new MemoryStream(data)) GARTEDORCtrl.Open(ms);
            var loaded = GARTEDORCtrl.Sheets.ToList();
            Sheets.Clear();
            foreach (SheetView sv in loaded) Sheets.Add(Sheets[Sheets.Count - 1], new GARTEDORWorkSheet(this, sv));
            // IsOpenCompleted is set only after every loaded sheet has been wrapped.
            IsOpenCompleted = true;
        }
        #endregion

        #region undoable edits (applied at once)
        internal void RaiseSelectionChanged(GARTEDORWorkSheet sheet, int row, int column, int row2, int column2)
        {
            // The handler is copied to a local first, so the null test and the call see the same
            // delegate. Selection changes on sheets other than the active one are dropped.
            var h = GARTEDORSelectionChangedHandler;
            if (h != null && sheet == _activeSheet) h(this, new KDSelectionChangedEventArgs(row, column, row2, column2));
        }
        public void PerformCellNoteEditUndoAction(int row, int column, string note)
        {
            // These single-cell and resize edits do nothing without an active sheet, and each edit
            // that runs sets IsWorkBookChanged.
            if (_activeSheet == null) return;
            _activeSheet.GARTEDORSheet.Cells[row, column].Note = note; IsWorkBookChanged = true;
        }
        public void PerformaFormulaEditorUndoAction(int row, int column, string formula, SheetView sheet)
        {
            // Acts on the SheetView passed in, which need not be the active sheet.
            sheet.SetFormula(row, column, formula); IsWorkBookChanged = true;
        }
        public void PerformCellItemFormulaEditUndoAction(int row, int column, string itemFormula)
        {
            if (_activeSheet == null) return;
            _activeSheet.SetItemFormula(row, column, itemFormula); IsWorkBookChanged = true;
        }
        public void PerformSheetResizeUndoAction(int rowCount, int columnCount)
        {
            if (_activeSheet == null) return;
            _activeSheet.RowCount = rowCount; _activeSheet.ColumnCount = columnCount; IsWorkBookChanged = true;
        }
        public void PerformSheetVisibleUndoAction(GARTEDORWorkSheet sheet, bool visible) { sheet.Visible = visible; IsWorkBookChanged = true; }
        public void PerformRowVisibleUndoAction(int row, int row2, bool visible) { PerformRowVisibleUndoAction(_activeSheet, row, row2, visible); }
        public void PerformRowVisibleUndoAction(GARTEDORWorkSheet sheet, int row, int row2, bool visible)
        {
            // Both bounds are inclusive, so rows 3 to 5 change three rows, and a row2 below row
            // changes none. The column version works the same way.
            for (int r = row; r <= row2; r++) sheet.GARTEDORSheet.Rows[r].Visible = visible;
            IsWorkBookChanged = true;
        }
        public void PerformColumnVisibleUndoAction(int column, int column2, bool visible) { PerformColumnVisibleUndoAction(_activeSheet, column, column2, visible); }
        public void PerformColumnVisibleUndoAction(GARTEDORWorkSheet sheet, int column, int column2, bool visible)
        {
            for (int c = column; c <= column2; c++) sheet.GARTEDORSheet.Columns[c].Visible = visible;
            IsWorkBookChanged = true;
        }
        /// <summary>Clears a block of the sheet (what clearType names) and keeps the active cell.</summary>
        public void PerformClearRangeUndoAction(GARTEDORWorkSheet sheet, int activeRow, int activeColumn, int row, int column, int rowCount, int columnCount, CellRangeClearType clearType)
        {
            // A clear type not listed clears nothing, yet the active cell is still reset and the
            // workbook is still marked changed.
            switch (clearType)
            {
                case CellRangeClearType.ALL: sheet.ClearRange(row, column, rowCount, columnCount, false); break;
                case CellRangeClearType.DATAONLY: sheet.ClearRange(row, column, rowCount, columnCount, true); break;
                case CellRangeClearType.STYLEONLY: sheet.ClearFormat(row, column, rowCount, columnCount); break;
            }
            sheet.SetActiveCell(activeRow, activeColumn, false);
            IsWorkBookChanged = true;
        }
        /// <summary>Sets formulas (a Tuple of formula and value, or a formula text), item formulas or notes of cells keyed "row:column".</summary>
        public void PerformCellRangeFormulaUndoAction(Dictionary<string, object> cells, bool isSample)
        {
            // For example, key "2:3" with Tuple("", "abc") clears the formula and sets the value
            // "abc", and key "0:0" with "=A2" sets that formula. A tuple value of "" is stored as
            // null.
            ApplyByCell(cells, (r, c, v) =>
            {
                var fv = v as Tuple<string, object>;
                string formula = fv != null ? fv.Item1 : v as string;
                // A null or empty formula is passed as null, which removes the cell's formula, and
                // so does a value that is neither a string nor a tuple.
                _activeSheet.SetFormula(r, c, string.IsNullOrEmpty(formula) ? null : formula);
                if (fv != null && string.IsNullOrEmpty(formula)) _activeSheet.SetValue(r, c, fv.Item2 as string == "" ? null : fv.Item2);
            });
        }
        public void PerformCellRangeItemFormulaUndoAction(Dictionary<string, object> cells, bool isSample) { ApplyByCell(cells, (r, c, v) => _activeSheet.SetItemFormula(r, c, v as string)); }
        public void PerformCellRangeNoteEditUndoAction(Dictionary<string, object> cells, bool isSample) { ApplyByCell(cells, (r, c, v) => _activeSheet.GARTEDORSheet.Cells[r, c].Note = v as string); }
        private void ApplyByCell(Dictionary<string, object> cells, Action<int, int, object> apply)
        {
            // A null dictionary or no active sheet returns without marking the workbook changed,
            // but an empty dictionary still marks it.
            if (_activeSheet == null || cells == null) return;
            foreach (var p in cells)
            {
                // Keys must be "row:column" with integer parts. A malformed key throws during
                // parsing, which leaves earlier cells applied and IsWorkBookChanged unset.
                string[] rc = p.Key.Split(':');
                apply(int.Parse(rc[0]), int.Parse(rc[1]), p.Value);
            }
            IsWorkBookChanged = true;
        }
        #endregion

        public virtual void Preview() { }
        public virtual void Print() { }
        public virtual void PrintRange() { }
        /// <summary>Renames a sheet; false when the old name is absent or the new one is taken or empty.</summary>
        public virtual bool ReNameSheetByGartedor(string sOldSheetName, string sNewSheetName)
        {
            // Delegates to the sheet collection, and frmRenameSheet relies on a false result to
            // keep its dialog open.
            return Sheets.RenameSheet(sOldSheetName, sNewSheetName);
        }
    }
}
