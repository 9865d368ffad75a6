// Part 099: one sheet of the report workbook control — a FarPoint SheetView (GARTEDORSheet) with the
// report's own sheet fields (id, sample id, type, cycle...), item formulas, cell tags and locked ranges.
using System;
using System.Collections.Generic;
using System.Linq;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using Kingdee.BOS.MeldaRo.Enums;
using Kingdee.BOS.SyveDor.BusinessClass;
using Kingdee.BOS.SyveDor.Model;

namespace Kingdee.BOS.WinForm.GARTEDOR20Lib
{
    /// <summary>A row of a sheet whose index the dynamic ranges move as rows are inserted.</summary>
    public class KDRow { public KDRow(int index) { Index = index; } public int Index { get; set; } }
    /// <summary>A column of a sheet whose index the dynamic ranges move as columns are inserted.</summary>
    public class KDColumn { public KDColumn(int index) { Index = index; } public int Index { get; set; } }

    /// <summary>
    /// Wraps one FarPoint SheetView with the report's sheet fields and a link to its workbook, and
    /// gives callers cell access by zero-based row and column. Setters first grow the sheet through
    /// EnsureSize, so writing past the end raises RowCount or ColumnCount instead of failing.
    /// Report item formulas are kept in a private dictionary keyed by packed row and column, beside
    /// the FarPoint cells. Inserts and deletes go through InsertRows, DeleteRow, InsertColumns and
    /// DeleteCol so those keys shift with the cells, and KDRows and KDColumns forward to the same
    /// methods. Selection changes notify the workbook, and Name and Visible changes raise
    /// GARTEDORSheetPropertyChangedHandler.
    /// </summary>
    public class KDRows
    {
        private readonly GARTEDORWorkSheet _sheet;
        internal KDRows(GARTEDORWorkSheet sheet) { _sheet = sheet; }
        /// <summary>
        /// Each read makes a new KDRow that holds only the index, so two reads of one index give
        /// different objects.
        /// </summary>
        public KDRow this[int index] { get { return new KDRow(index); } }
        /// <summary>
        /// Appending at the end moves no existing row, so the item formulas need no shift.
        /// </summary>
        public void Add(int count) { _sheet.RowCount += count; }
        public void Insert(int row, int count) { _sheet.InsertRows(row, count); }
        public void Remove(int row, int count) { _sheet.DeleteRow(row, count); }
    }

    public class KDColumns
    {
        private readonly GARTEDORWorkSheet _sheet;
        internal KDColumns(GARTEDORWorkSheet sheet) { _sheet = sheet; }
        /// <summary>
        /// Each read makes a new KDColumn that holds only the index.
        /// </summary>
        public KDColumn this[int index] { get { return new KDColumn(index); } }
        /// <summary>
        /// Appending columns at the end leaves the item formula keys valid.
        /// </summary>
        public void Add(int count) { _sheet.ColumnCount += count; }
        public void Insert(int column, int count) { _sheet.InsertColumns(column, count); }
        public void Remove(int column, int count) { _sheet.DeleteCol(column, count); }
    }

    public partial class GARTEDORWorkSheet
    {
        /// <summary>
        /// Keys come from Key(row, column). Values are never empty, because SetItemFormula removes
        /// the entry for null or "".
        /// </summary>
        private readonly Dictionary<long, string> _itemFormulas = new Dictionary<long, string>();
        /// <summary>
        /// Null means no explicit selection, and Selection then falls back to the active cell.
        /// </summary>
        private KDRange _selection;

        /// <summary>
        /// The sheet starts visible with automatic calculation. Setting Visible here raises no
        /// event, since no handler can be attached yet.
        /// </summary>
        public GARTEDORWorkSheet(GARTEDORWorkBook book, SheetView sheet)
        {
            GARTEDORWorkBook = book;
            GARTEDORSheet = sheet;
            Rows = new KDRows(this);
            Columns = new KDColumns(this);
            Visible = true;
            GARTEDORSheetTag = new Dictionary<string, object>();
            DynamicRangeSchemeList = new List<KDDynamicRangeScheme>();
            PrintInfo = new KDPrintInfo();
            CalculationMode = GARTEDOREnums.CalculationMode.Auto;
        }

        public event GARTEDORSheetPropertyChanged GARTEDORSheetPropertyChangedHandler;

        public GARTEDORWorkBook GARTEDORWorkBook { get; internal set; }
        /// <summary>The FarPoint sheet that holds the cells.</summary>
        public SheetView GARTEDORSheet { get; private set; }
        /// <summary>
        /// The cast requires the sheet's data model to be a DefaultSheetDataModel, or it throws
        /// InvalidCastException.
        /// </summary>
        public DefaultSheetDataModel DataModel { get { return (DefaultSheetDataModel)GARTEDORSheet.Models.Data; } }
        public KDRows Rows { get; private set; }
        public KDColumns Columns { get; private set; }

        public string Name
        {
            get { return GARTEDORSheet.SheetName; }
            // Every rename raises the property event with "Name", including renames through FName.
            set { GARTEDORSheet.SheetName = value; OnPropertyChanged("Name"); }
        }
        /// <summary>The report's name of the sheet (the tab text).</summary>
        public string FName { get { return Name; } set { Name = value; } }
        /// <summary>
        /// Only code inside this library sets the index, and FIndex reads it.
        /// </summary>
        public int SheetIndex { get; internal set; }
        public int FIndex { get { return SheetIndex; } }
        public Guid FSheetID { get; set; }
        public Guid FSampleSheetID { get; set; }
        public GARTEDOREnums.enuSheetType FSheetType { get; set; }
        public GARTEDOREnums.enuCycle FCycleID { get; set; }
        public int FCurrUnit { get; set; }
        public Dictionary<string, object> GARTEDORSheetTag { get; set; }
        public FormulaDefaultParams SheetFormulaDefaultParams { get; set; }
        public List<KDDynamicRangeScheme> DynamicRangeSchemeList { get; private set; }
        public GARTEDOREnums.CalculationMode CalculationMode { get; set; }
        public GARTEDOREnums.enumSheetDisplayModel DisplayModel { get; set; }
        public KDPrintInfo PrintInfo { get; set; }
        public bool Visible
        {
            get { return GARTEDORSheet.Visible; }
            set { GARTEDORSheet.Visible = value; OnPropertyChanged("Visible"); }
        }
        /// <summary>True while the whole sheet is protected.</summary>
        public bool IsLocked { get { return GARTEDORSheet.Protect; } }

        public int RowCount { get { return GARTEDORSheet.RowCount; } set { GARTEDORSheet.RowCount = value; } }
        public int ColumnCount { get { return GARTEDORSheet.ColumnCount; } set { GARTEDORSheet.ColumnCount = value; } }
        /// <summary>Rows up to the last one holding a value or formula.</summary>
        public int ValidRowCount { get { return GARTEDORSheet.GetLastNonEmptyRow(NonEmptyItemFlag.Data) + 1; } }
        /// <summary>
        /// One past the last column holding data, so it works as a count.
        /// </summary>
        public int ValidColumnCount { get { return GARTEDORSheet.GetLastNonEmptyColumn(NonEmptyItemFlag.Data) + 1; } }

        /// <summary>
        /// Each read builds a new one-cell KDRange at the FarPoint active cell.
        /// </summary>
        public KDRange ActiveCell { get { return GetCell(GARTEDORSheet.ActiveRowIndex, GARTEDORSheet.ActiveColumnIndex); } }
        public KDRange Selection
        {
            get { return _selection ?? ActiveCell; }
        }

        public void SetActiveCell(int row, int column) { SetActiveCell(row, column, true); }
        /// <summary>
        /// With clearSelection false an earlier AddSelection survives, as the block commands need.
        /// The notification always reports the single active cell.
        /// </summary>
        public void SetActiveCell(int row, int column, bool clearSelection)
        {
            GARTEDORSheet.ActiveRowIndex = row;
            GARTEDORSheet.ActiveColumnIndex = column;
            if (clearSelection) _selection = null;
            if (GARTEDORWorkBook != null) GARTEDORWorkBook.RaiseSelectionChanged(this, row, column, row, column);
        }
        public void AddSelection(int row, int column, int row2, int column2)
        {
            // row2 and column2 are inclusive, so rows 2 to 4 give a rowCount of 3.
            _selection = new KDRange(this, row, column, row2 - row + 1, column2 - column + 1);
            if (GARTEDORWorkBook != null) GARTEDORWorkBook.RaiseSelectionChanged(this, row, column, row2, column2);
        }
        public void ClearSelection() { _selection = null; }

        public KDRange GetCell(int row, int column) { return new KDRange(this, row, column, 1, 1); }
        public KDRange GetRange(int row, int column) { return GetCell(row, column); }
        public KDRange GetRange(int row, int column, int rowCount, int columnCount) { return new KDRange(this, row, column, rowCount, columnCount); }
        /// <summary>The cell or range named in A1 form ("B3", "A1:C4").</summary>
        public KDRange GetRange(string a1)
        {
            // "A1:C4" gives 1, 1, 4, 3, which becomes a range at (0, 0) with 4 rows and 3 columns.
            int[] p = Kingdee.BOS.MeldaRo.Util.Tools.ConvertA1ToNumber(a1 ?? ""); // 1-based: row, column, row2, column2
            return new KDRange(this, p[0] - 1, p[1] - 1, p[2] - p[0] + 1, p[3] - p[1] + 1);
        }

        public object GetValue(int row, int column) { return GARTEDORSheet.GetValue(row, column); }
        /// <summary>
        /// Writes grow the sheet to fit, while the getters above and below read without growing it.
        /// </summary>
        public void SetValue(int row, int column, object value) { EnsureSize(row, column); GARTEDORSheet.SetValue(row, column, value); }
        public string GetText(int row, int column) { return GARTEDORSheet.Cells[row, column].Text; }
        public void SetText(int row, int column, string text) { EnsureSize(row, column); GARTEDORSheet.Cells[row, column].Text = text; }
        public string GetFormula(int row, int column) { return GARTEDORSheet.GetFormula(row, column); }
        public void SetFormula(int row, int column, string formula) { EnsureSize(row, column); GARTEDORSheet.SetFormula(row, column, formula); }
        public object GetTag(int row, int column) { return GARTEDORSheet.Cells[row, column].Tag; }
        public void SetTag(int row, int column, object tag) { EnsureSize(row, column); GARTEDORSheet.Cells[row, column].Tag = tag; }

        /// <summary>The report item formula of a cell (what the item fill puts there; "" when none).</summary>
        public string GetItemFormula(int row, int column)
        {
            // A cell with no item formula gives "".
            string f; return _itemFormulas.TryGetValue(Key(row, column), out f) ? f : "";
        }
        public void SetItemFormula(int row, int column, string itemFormula)
        {
            EnsureSize(row, column);
            // Null or "" removes the entry, so the dictionary holds only real formulas.
            if (string.IsNullOrEmpty(itemFormula)) _itemFormulas.Remove(Key(row, column));
            else _itemFormulas[Key(row, column)] = itemFormula;
        }

        public StyleInfo GetStyleInfo(int row, int column)
        {
            // Only the cell's direct style is read. When it has none, a new StyleInfo is returned,
            // and changes to it are kept only after SetStyleInfo.
            return GARTEDORSheet.Models.Style.GetDirectInfo(row, column, null) ?? new StyleInfo();
        }
        public void SetStyleInfo(int row, int column, StyleInfo style)
        {
            EnsureSize(row, column);
            GARTEDORSheet.Models.Style.SetDirectInfo(row, column, style);
        }

        /// <summary>Locks the cells of the block (row..row2, column..column2).</summary>
        public void LockRange(int row, int column, int row2, int column2) { SetLocked(row, column, row2, column2, true); }
        /// <summary>Unlocks the cells of the block again.</summary>
        public void ResetLockedRange(int row, int column, int row2, int column2) { SetLocked(row, column, row2, column2, false); }
        /// <summary>
        /// Protects the whole sheet. IsLocked reports this flag.
        /// </summary>
        public void LockSheet() { GARTEDORSheet.Protect = true; }
        public void UnlockSheet() { GARTEDORSheet.Protect = false; }
        /// <summary>Locks every cell that holds a formula.</summary>
        public void LockRefFormulaCells()
        {
            // Every cell is scanned, and only cells that hold a formula now are locked. No cell is
            // unlocked.
            for (int r = 0; r < RowCount; r++)
                for (int c = 0; c < ColumnCount; c++)
                    if (!string.IsNullOrEmpty(GARTEDORSheet.GetFormula(r, c))) GARTEDORSheet.Cells[r, c].Locked = true;
        }

        /// <summary>Clears values, formulas, item formulas, tags and notes of a block; unless dataOnly, also its styles.</summary>
        public void ClearRange(int row, int column, int rowCount, int columnCount, bool dataOnly)
        {
            // The block is clamped to the sheet, so a block past the edge is partly cleared and
            // the sheet never grows.
            for (int r = row; r < Math.Min(row + rowCount, RowCount); r++)
                for (int c = column; c < Math.Min(column + columnCount, ColumnCount); c++)
                {
                    // Each cell's formula, value, tag and note are set to null, and its item
                    // formula key is removed.
                    GARTEDORSheet.SetFormula(r, c, null);
                    GARTEDORSheet.SetValue(r, c, null);
                    GARTEDORSheet.Cells[r, c].Tag = null;
                    GARTEDORSheet.Cells[r, c].Note = null;
                    _itemFormulas.Remove(Key(r, c));
                    // Styles are removed only when dataOnly is false. ClearFormat removes the
                    // styles alone.
                    if (!dataOnly) GARTEDORSheet.Models.Style.SetDirectInfo(r, c, null);
                }
        }
        public void ClearFormat(int row, int column, int rowCount, int columnCount)
        {
            for (int r = row; r < Math.Min(row + rowCount, RowCount); r++)
                for (int c = column; c < Math.Min(column + columnCount, ColumnCount); c++)
                    GARTEDORSheet.Models.Style.SetDirectInfo(r, c, null);
        }

        public void InsertRows(int row, int count)
        {
            // Item formulas at or below row move down by count to stay with their cells.
            GARTEDORSheet.AddRows(row, count);
            ShiftItemFormulas(row, count, true);
        }
        public void DeleteRow(int row, int count)
        {
            // Each cell at or below row takes the cell count rows further down, and rows read past
            // the end become empty. RowCount then shrinks but never below row. With 10 rows,
            // deleting 3 at row 4: rows 4 to 6 take 7 to 9, and the sheet ends with 7 rows.
            for (int r = row; r < RowCount; r++)
                for (int c = 0; c < ColumnCount; c++) MoveCell(r + count, c, r, c);
            RowCount = Math.Max(row, RowCount - count);
            // Item formula keys at or after row + count move up by count.
            ShiftItemFormulas(row + count, -count, true);
        }
        public void InsertColumns(int column, int count)
        {
            // Columns are inserted through the data model, and item formulas at or right of column
            // move right by count.
            DataModel.AddColumns(column, count);
            ShiftItemFormulas(column, count, false);
        }
        public void DeleteCol(int column, int count)
        {
            // Each cell at or right of column takes the cell count columns further right. Columns
            // read past the end become empty. ColumnCount then shrinks but not below column.
            for (int c = column; c < ColumnCount; c++)
                for (int r = 0; r < RowCount; r++) MoveCell(r, c + count, r, c);
            ColumnCount = Math.Max(column, ColumnCount - count);
            ShiftItemFormulas(column + count, -count, false);
        }

        /// <summary>Moves value, formula and tag of one cell to another (empty when the source is outside the sheet).</summary>
        private void MoveCell(int fromRow, int fromColumn, int toRow, int toColumn)
        {
            // Only the upper bounds are tested, so callers pass RowCount or a column past the end
            // to empty the target.
            bool inside = fromRow < RowCount && fromColumn < ColumnCount;
            string formula = inside ? DataModel.GetFormula(fromRow, fromColumn) : null;
            // The target's formula is cleared first so its value can be written. A source formula
            // is copied back afterwards, and the source's value is copied only when it has no
            // formula.
            DataModel.SetFormula(toRow, toColumn, null);
            DataModel.SetValue(toRow, toColumn, inside && string.IsNullOrEmpty(formula) ? DataModel.GetValue(fromRow, fromColumn) : null);
            if (!string.IsNullOrEmpty(formula)) DataModel.SetFormula(toRow, toColumn, formula);
            // Only the value, formula and tag move. The target's style, note and locked flag stay
            // as they were.
            GARTEDORSheet.Cells[toRow, toColumn].Tag = inside ? GARTEDORSheet.Cells[fromRow, fromColumn].Tag : null;
        }

        /// <summary>Registers a function with the sheet's calculation engine (by "Type, Assembly" name).</summary>
        public void AddGARTEDORFunctionInfo(string functionTypeName)
        {
            // GetType with throwOnError false returns null for an unknown name. A type that is not
            // a FunctionInfo, or that has no public parameterless constructor, is not registered.
            var t = System.Type.GetType(functionTypeName, false);
            var f = t == null ? null : System.Activator.CreateInstance(t) as FarPoint.CalcEngine.FunctionInfo;
            if (f != null) AddGARTEDORFunctionInfo(f);
        }
        public void AddGARTEDORFunctionInfo(FarPoint.CalcEngine.FunctionInfo function)
        {
            // A name that is already registered keeps its first function.
            if (DataModel.GetCustomFunction(function.Name) == null) DataModel.AddCustomFunction(function);
        }
        public void ClearCustomFunctions() { DataModel.ClearCustomFunctions(); }

        private void SetLocked(int row, int column, int row2, int column2, bool locked)
        {
            // Both corners are inclusive, and the cells are not checked against the sheet's size.
            for (int r = row; r <= row2; r++)
                for (int c = column; c <= column2; c++)
                    GARTEDORSheet.Cells[r, c].Locked = locked;
        }
        private void EnsureSize(int row, int column)
        {
            // The sheet only grows here and never shrinks.
            if (row >= RowCount) RowCount = row + 1;
            if (column >= ColumnCount) ColumnCount = column + 1;
        }
        private void ShiftItemFormulas(int from, int delta, bool rows)
        {
            // The keys change with the shift, so the entries are copied, the dictionary is
            // cleared, and each entry is added back under its new key.
            var moved = _itemFormulas.ToList();
            _itemFormulas.Clear();
            foreach (var p in moved)
            {
                // This reverses Key: the row comes from the bits above 20, the column from the low
                // 20 bits.
                int r = (int)(p.Key >> 20), c = (int)(p.Key & 0xFFFFF);
                if (rows && r >= from) r += delta;
                if (!rows && c >= from) c += delta;
                // An entry shifted to a negative row or column is dropped.
                if (r >= 0 && c >= 0) _itemFormulas[Key(r, c)] = p.Value;
            }
        }
        /// <summary>
        /// With the row shifted above the low 20 bits, Key(3, 5) = 3 × 1048576 + 5 = 3145733, which
        /// decodes to row 3 and column 5. Columns must stay below 1048576, or they spill into the
        /// row bits.
        /// </summary>
        private static long Key(int row, int column) { return ((long)row << 20) | (uint)column; }
        private void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so removing it between the null check and
            // the call cannot cause a null call.
            var h = GARTEDORSheetPropertyChangedHandler;
            if (h != null) h(this, new Kingdee.BOS.MeldaRo.Portable.KDSheetPropertyChangeEventArgs(propertyName));
        }
    }
}
