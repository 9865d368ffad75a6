// Part 099: the rest of the workbook operations ReportCtl and its dialogs call: sheet fields from the
// report record, styles, search and replace, inserting/deleting cells, rows and columns, Excel export,
// sheet tab colours and key moves. Written from 046's calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using FarPoint.Win.Spread;
using Kingdee.BOS.MeldaRo.Enums;
using Kingdee.BOS.SyveDor.BusinessClass;
using Kingdee.BOS.SyveDor.Entity;

namespace Kingdee.BOS.WinForm.GARTEDOR20Lib
{
    public partial class GARTEDORWorkBook
    {
        /// <summary>
        /// Holds the workbook's editing commands, which act on the active sheet or on sheets chosen
        /// by index or name. They copy sheet fields and whole sheets in from a report record or a
        /// sample file, load named styles, colour formula cells and sheet tabs, shift and clear
        /// blocks, search and replace, and export sheets to Excel. Most edits end by setting
        /// IsWorkBookChanged. Search and both replace overloads share the private Matcher, Cells
        /// and CellHit helpers, so the same options pick the same cells. Block edits pass the work
        /// to the sheet's ShiftBlock and MoveCell. This dictionary keeps tab colours by sheet
        /// index, apart from the sheets themselves, so RefreshSheetTabBackColor must prune it after
        /// sheets are removed.
        /// </summary>
        private readonly Dictionary<int, Color> _tabColors = new Dictionary<int, Color>();

        /// <summary>Where Enter moves the active cell (None: it stays).</summary>
        public GARTEDOREnums.enuDirection EnterKeyMove { get; private set; }
        public Color FormulaCellBackColor { get; private set; }
        public bool IsEditingCellInRelation { get; private set; }

        /// <summary>Takes the sheet fields (ids, type, cycle...) of the report's sheets, matched by name.</summary>
        public void InitWorkSheets(Context ctx, List<EKDSheet> sheets)
        {
            // A null list leaves every sheet as it is.
            if (sheets == null) return;
            foreach (EKDSheet e in sheets)
            {
                // Sheets are matched by the record's FName. A record entry with no sheet of that
                // name is skipped, and no sheet is created for it.
                var ws = Sheets[e.FName];
                if (ws == null) continue;
                ws.FSheetID = e.FSheetID;
                ws.FSampleSheetID = e.FSampleSheetID;
                ws.FSheetType = e.FSheetType;
            }
        }
        /// <summary>Loads the report's named styles (Spread XML of a style-only workbook); nothing when empty.</summary>
        public void InitGARTEDORStyle(byte[] style)
        {
            // Null or empty bytes mean the report has no named styles to add.
            if (style == null || style.Length == 0) return;
            // A separate FpSpread is used only to parse the bytes. Its sheets are dropped and only
            // its NamedStyles are kept.
            var spread = new FpSpread();
            using (var ms = new MemoryStream(style)) spread.Open(ms);
            // A style whose name is already in GARTEDORCtrl.NamedStyles is not added again.
            // Loading the same bytes twice adds nothing, and the first definition of a name stays.
            foreach (NamedStyle ns in spread.NamedStyles)
                if (GARTEDORCtrl.NamedStyles[ns.Name] == null) GARTEDORCtrl.NamedStyles.Add(ns);
        }
        /// <summary>The formula default parameters of a sheet (by id), else the workbook's.</summary>
        public FormulaDefaultParams GetFormulaDefaultParams(string sheetId)
        {
            // Ids are compared as strings from Guid.ToString, so sheetId must use that default
            // lower-case hyphenated form. Any other spelling falls back to the workbook's
            // parameters.
            var sheet = Sheets.FirstOrDefault(s => s.FSheetID.ToString() == sheetId);
            // A sheet that matches but has no parameters of its own also falls back to
            // GARTEDORCtrlExtProperty.FormulaDefaultParams.
            return sheet != null && sheet.SheetFormulaDefaultParams != null ? sheet.SheetFormulaDefaultParams : GARTEDORCtrlExtProperty.FormulaDefaultParams;
        }
        /// <summary>Fills the named sheets of the report record into this workbook (replacing sheets of the same name).</summary>
        public void FillSheetByEDalvaVia(EDalvaVia report, List<string> sheetNames)
        {
            // A record with no blob leaves the workbook unchanged.
            if (report == null || report.Blob == null || report.Blob.Length == 0) return;
            var source = new GARTEDORWorkBook();
            source.Open(report.Blob);
            // The temporary workbook gets the record's sheet fields before copying, so each copied
            // sheet carries the report's FSheetID, FSampleSheetID and FSheetType.
            source.InitWorkSheets(null, report.Sheets);
            // A null name list copies nothing. Names missing from the record are skipped.
            foreach (string name in sheetNames ?? new List<string>())
            {
                var from = source.Sheets[name];
                if (from == null) continue;
                // The copy keeps the requested name. Any sheet here with that name is removed
                // first, so the workbook never ends up with two sheets of that name.
                var copy = from.CopySheet();
                copy.Name = name;
                var existing = Sheets[name];
                if (existing != null) Sheets.Remove(name);
                Sheets.Add(Sheets[Sheets.Count - 1], copy);
            }
        }
        /// <summary>Adds the sheet of a sample file (Spread XML) at the end; its name.</summary>
        public string InsertSampleSheet(Context ctx, string fileName)
        {
            var source = new GARTEDORWorkBook();
            // Only the first sheet of the file is taken. A missing or unreadable file makes
            // File.ReadAllBytes or Open throw.
            source.Open(File.ReadAllBytes(fileName));
            var from = source.Sheets[0];
            // An empty string tells the caller that no sheet was added.
            if (from == null) return "";
            var copy = from.CopySheet();
            string name = from.Name; int n = 1;
            while (Sheets[name] != null) name = from.Name + "(" + (n++) + ")";
            copy.Name = name;
            Sheets.Add(Sheets[Sheets.Count - 1], copy);
            return name;
        }

        /// <summary>
        /// When disabled, None is stored whatever direction was passed, so Enter leaves the active
        /// cell where it is.
        /// </summary>
        public void SetEnterKeyMoveActive(bool enable, GARTEDOREnums.enuDirection direction) { EnterKeyMove = enable ? direction : GARTEDOREnums.enuDirection.None; }
        /// <summary>
        /// Every cell of every sheet is visited, so the cost is RowCount × ColumnCount per sheet.
        /// Only cells that hold a formula at the time of the call are coloured.
        /// </summary>
        public void SetFormulaCellBackColor(Color color)
        {
            FormulaCellBackColor = color;
            foreach (var s in Sheets)
                for (int r = 0; r < s.RowCount; r++)
                    for (int c = 0; c < s.ColumnCount; c++)
                        if (!string.IsNullOrEmpty(s.GetFormula(r, c))) s.GARTEDORSheet.Cells[r, c].BackColor = color;
        }
        /// <summary>Marks the sheet's tab (sample/locked colour).</summary>
        public void SetSheetTabBackColor(int sheetIndex) { _tabColors[sheetIndex] = Color.LightSteelBlue; }
        /// <summary>
        /// A sheet index that was never marked returns Color.Empty.
        /// </summary>
        public Color GetSheetTabBackColor(int sheetIndex) { Color c; return _tabColors.TryGetValue(sheetIndex, out c) ? c : Color.Empty; }
        /// <summary>
        /// Drops the colours of indexes that no longer name a sheet. The keys are copied with
        /// ToList first, because removing entries while enumerating Keys would throw.
        /// </summary>
        public void RefreshSheetTabBackColor() { foreach (int i in _tabColors.Keys.Where(i => Sheets[i] == null).ToList()) _tabColors.Remove(i); }
        /// <summary>Sets the border of the selection (Custom leaves it to the format dialog).</summary>
        public void SetBorderWithBorderStype(CellRangeBorderStyle style, bool isSample)
        {
            // Without a selection nothing changes. The bounds are inclusive: RowIndex to RowIndex2
            // and ColumnIndex to ColumnIndex2.
            var s = Selection; if (s == null) return;
            for (int r = s.RowIndex; r <= s.RowIndex2; r++)
                for (int c = s.ColumnIndex; c <= s.ColumnIndex2; c++)
                    if (style == CellRangeBorderStyle.None) ActiveSheet.GARTEDORSheet.Cells[r, c].Border = null;
            IsWorkBookChanged = true;
        }

        /// <summary>
        /// These take event-handler arguments so they can be attached to events. They ignore the
        /// arguments and only set or clear IsEditingCellInRelation.
        /// </summary>
        public void EditingCellInRelation(object sender, System.EventArgs e) { IsEditingCellInRelation = true; }
        public void StopEditCellInRelation(object sender, System.EventArgs e) { IsEditingCellInRelation = false; }

        #region rows, columns, cells
        /// <summary>
        /// The row and column commands take their start and count from Selection. The sheet methods
        /// they call also move the item formulas along with the cells.
        /// </summary>
        public void PerformRowsInsertUndoAction() { var s = Selection; ActiveSheet.InsertRows(s.RowIndex, s.RowCount); IsWorkBookChanged = true; }
        public void PerformRowsDeleteUndoAction() { var s = Selection; ActiveSheet.DeleteRow(s.RowIndex, s.RowCount); IsWorkBookChanged = true; }
        public void PerformColumnsInsertUndoAction() { var s = Selection; ActiveSheet.InsertColumns(s.ColumnIndex, s.ColumnCount); IsWorkBookChanged = true; }
        public void PerformColumnsDeleteUndoAction() { var s = Selection; ActiveSheet.DeleteCol(s.ColumnIndex, s.ColumnCount); IsWorkBookChanged = true; }
        /// <summary>Inserts a block of empty cells, moving the cells there right or down.</summary>
        public void PerformCellRangeInsertUndoAction(int activeRow, int activeColumn, int row, int column, int sourceRow, int sourceColumn, int rowCount, int columnCount, GARTEDORUndoAction.CellRangeMoveType moveType)
        {
            // Right or Down opens the block by moving its cells away (see ShiftBlock). The active
            // cell is then set without clearing the current selection.
            ActiveSheet.ShiftBlock(row, column, rowCount, columnCount, moveType);
            ActiveSheet.SetActiveCell(activeRow, activeColumn, false);
            IsWorkBookChanged = true;
        }
        /// <summary>Deletes a block of cells, moving the cells after it left or up.</summary>
        public void PerformCellRangeDeleteUndoAction(int activeRow, int activeColumn, int sourceRow, int sourceColumn, int row, int column, int rowCount, int columnCount, GARTEDORUndoAction.CellRangeMoveType moveType, bool isSample)
        {
            // This is the same ShiftBlock call as the insert. Only Left or Up closes the block, so
            // the caller picks the direction that matches a delete.
            ActiveSheet.ShiftBlock(row, column, rowCount, columnCount, moveType);
            ActiveSheet.SetActiveCell(activeRow, activeColumn, false);
            IsWorkBookChanged = true;
        }
        /// <summary>Makes the active cell a link: its text, and the link (a sheet!cell or an address) in its tag.</summary>
        public void PerforHyperLinkUndoAction(string showText, string linkTarget, string linkText, bool changeShowText)
        {
            // With no active cell nothing is set.
            var cell = ActiveCell; if (cell == null) return;
            if (changeShowText) cell.Text = showText;
            // linkTarget "Sheet2" with linkText "B3" gives the link "Sheet2!B3". An empty linkText
            // stores linkTarget alone.
            cell.Format = new KDHyperLinkFormat { Link = string.IsNullOrEmpty(linkText) ? linkTarget : linkTarget + "!" + linkText };
            IsWorkBookChanged = true;
        }
        #endregion

        #region search and replace
        /// <summary>Finds the text in the sheets from sheetIndex to lastSheetIndex, starting after (row, column) of the first; the found cell's text ("" when none).</summary>
        public string Search(int sheetIndex, int lastSheetIndex, string text, bool caseSensitive, bool exactMatch, bool byColumns, bool useWildcards,
            bool inCellText, bool inNotes, bool inTags, bool inFormulas, int row, int column, bool isReplace, ref int foundSheet, ref int foundRow, ref int foundColumn)
        {
            // Sheets are searched in order up to lastSheetIndex or the last sheet. Only the first
            // sheet starts after (row, column). Later sheets start at row 0, column -1, so their
            // first cell is checked too.
            for (int i = sheetIndex; i <= lastSheetIndex && i < Sheets.Count; i++)
            {
                var s = Sheets[i];
                string found = Search(i, text, caseSensitive, exactMatch, byColumns, useWildcards, inCellText, inNotes, inTags, inFormulas,
                    i == sheetIndex ? row : 0, i == sheetIndex ? column : -1, s.RowCount - 1, s.ColumnCount - 1, isReplace, ref foundRow, ref foundColumn);
                // The first sheet with a hit wins. When nothing is found, foundSheet, foundRow and
                // foundColumn keep the values the caller passed.
                if (!string.IsNullOrEmpty(found)) { foundSheet = i; return found; }
            }
            return "";
        }
        /// <summary>Finds the text in one sheet after (row, column) up to (endRow, endColumn); the found cell's text ("" when none).</summary>
        public string Search(int sheetIndex, string text, bool caseSensitive, bool exactMatch, bool byColumns, bool useWildcards,
            bool inCellText, bool inNotes, bool inTags, bool inFormulas, int row, int column, int endRow, int endColumn, bool isReplace, ref int foundRow, ref int foundColumn)
        {
            // An empty search text never matches.
            var s = Sheets[sheetIndex]; if (s == null || string.IsNullOrEmpty(text)) return "";
            var match = Matcher(text, caseSensitive, exactMatch, useWildcards);
            // The end bounds are clamped to the sheet, so the multi-sheet overload can pass each
            // sheet's full size.
            int rows = Math.Min(endRow, s.RowCount - 1), cols = Math.Min(endColumn, s.ColumnCount - 1);
            foreach (var rc in Cells(rows, cols, byColumns))
            {
                // Cells always walks from (0, 0), so every cell up to and including the start is
                // skipped in walk order. A repeated search therefore moves on past the last hit.
                // By rows from (2, 3): (2, 3) and (1, 9) are skipped, and (2, 4) and then (3, 0)
                // are checked.
                if (byColumns ? (rc.Item2 < column || (rc.Item2 == column && rc.Item1 <= row)) : (rc.Item1 < row || (rc.Item1 == row && rc.Item2 <= column))) continue;
                string hit = CellHit(s, rc.Item1, rc.Item2, match, inCellText, inNotes, inTags, inFormulas);
                if (hit != null) { foundRow = rc.Item1; foundColumn = rc.Item2; return hit; }
            }
            return "";
        }
        /// <summary>Replaces in one cell (what replaceType names).</summary>
        public void PerformReplaceUndoAction(int sheetIndex, int row, int column, string findText, string replaceText, GARTEDORUndoAction.GARTEDORReplaceType replaceType, bool caseSensitive)
        {
            var s = Sheets[sheetIndex]; if (s == null) return;
            // The case rule for replacing comes from caseSensitive alone. exactMatch and wildcards
            // only decide whether a cell is hit.
            var opt = caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase;
            // The find text is escaped, so it is replaced literally even though Regex.Replace is
            // used. A $ in the replacement is doubled so it is not read as a group reference.
            // Every occurrence in the field is replaced, and a null field stays null. Find "a.b"
            // and replace "$1" turn "xa.bya.b" into "x$1y$1".
            Func<string, string> rep = t => t == null ? null : Regex.Replace(t, Regex.Escape(findText), (replaceText ?? "").Replace("$", "$$"), opt);
            switch (replaceType)
            {
                case GARTEDORUndoAction.GARTEDORReplaceType.CellFormula: s.SetFormula(row, column, rep(s.GetFormula(row, column))); break;
                case GARTEDORUndoAction.GARTEDORReplaceType.CellNotes: s.GARTEDORSheet.Cells[row, column].Note = rep(s.GARTEDORSheet.Cells[row, column].Note); break;
                case GARTEDORUndoAction.GARTEDORReplaceType.CellTags: s.SetTag(row, column, rep(s.GetTag(row, column) as string)); break;
                // The default case, covering cell text and any other replace type, rewrites the
                // cell text.
                default: s.SetText(row, column, rep(s.GetText(row, column))); break;
            }
            IsWorkBookChanged = true;
        }
        /// <summary>Replaces every match in the block of the active sheet (allSheets: of every sheet); the number replaced.</summary>
        public int PerformReplaceUndoAction(bool allSheets, string findText, string replaceText, bool caseSensitive, bool exactMatch, bool byColumns, bool useWildcards,
            bool inCellText, bool inNotes, bool inTags, bool inFormulas, int startRow, int startColumn, int endRow, int endColumn, int sheetIndex, int row,
            GARTEDORUndoAction.GARTEDORReplaceType replaceType)
        {
            int count = 0;
            var match = Matcher(findText, caseSensitive, exactMatch, useWildcards);
            // With allSheets every sheet is scanned. Otherwise only the active sheet is scanned,
            // and sheetIndex and row are not used for that choice.
            var sheets = allSheets ? Sheets.ToList() : new List<GARTEDORWorkSheet> { ActiveSheet };
            foreach (var s in sheets.Where(x => x != null))
            {
                // With allSheets the block arguments are ignored and whole sheets are scanned.
                // Otherwise the block is clamped to the sheet's size.
                int r2 = allSheets ? s.RowCount - 1 : Math.Min(endRow, s.RowCount - 1), c2 = allSheets ? s.ColumnCount - 1 : Math.Min(endColumn, s.ColumnCount - 1);
                for (int r = allSheets ? 0 : startRow; r <= r2; r++)
                    for (int c = allSheets ? 0 : startColumn; c <= c2; c++)
                        if (CellHit(s, r, c, match, inCellText, inNotes, inTags, inFormulas) != null)
                        {
                            // The matched cell is rewritten through the single-cell overload by
                            // sheet index. replaceType, not the field that matched, decides which
                            // field is changed.
                            PerformReplaceUndoAction(Sheets.IndexOf(s), r, c, findText, replaceText, replaceType, caseSensitive);
                            // The count is of cells hit, not of occurrences replaced.
                            count++;
                        }
            }
            return count;
        }
        /// <summary>
        /// Yields every cell from (0, 0) to the inclusive last row and column, column by column
        /// when byColumns is set, else row by row.
        /// </summary>
        private static IEnumerable<Tuple<int, int>> Cells(int lastRow, int lastColumn, bool byColumns)
        {
            if (byColumns) { for (int c = 0; c <= lastColumn; c++) for (int r = 0; r <= lastRow; r++) yield return Tuple.Create(r, c); }
            else { for (int r = 0; r <= lastRow; r++) for (int c = 0; c <= lastColumn; c++) yield return Tuple.Create(r, c); }
        }
        private static Func<string, bool> Matcher(string text, bool caseSensitive, bool exactMatch, bool useWildcards)
        {
            // After escaping, \* becomes .* and \? becomes a single dot, so "a*c" becomes "a.*c".
            // Without exactMatch the pattern may match anywhere in the text, so "b?d" hits
            // "abcde".
            string pattern = useWildcards ? Regex.Escape(text).Replace(@"\*", ".*").Replace(@"\?", ".") : Regex.Escape(text);
            if (exactMatch) pattern = "^" + pattern + "$";
            var re = new Regex(pattern, caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase);
            // A null field never matches.
            return t => t != null && re.IsMatch(t);
        }
        /// <summary>
        /// Fields are tried in the order text, formula, note, tag, and the first match's content is
        /// returned. Tags count only when they are strings. Null means no field matched.
        /// </summary>
        private static string CellHit(GARTEDORWorkSheet s, int r, int c, Func<string, bool> match, bool inText, bool inNotes, bool inTags, bool inFormulas)
        {
            if (inText && match(s.GetText(r, c))) return s.GetText(r, c);
            if (inFormulas && match(s.GetFormula(r, c))) return s.GetFormula(r, c);
            if (inNotes && match(s.GARTEDORSheet.Cells[r, c].Note)) return s.GARTEDORSheet.Cells[r, c].Note;
            if (inTags && match(s.GetTag(r, c) as string)) return (string)s.GetTag(r, c);
            return null;
        }
        #endregion

        /// <summary>Writes the named sheets to an Excel file ("xls" or "xlsx") on the stream; false when nothing was written.</summary>
        public bool SaveExcel(string fileType, string[] sheetNames, Stream stream)
        {
            // The stream is disposed on every path, including the early false return.
            using (stream)
            {
                var spread = new FpSpread();
                // The new control's default sheets are removed, so only the named sheets are
                // written.
                spread.Sheets.Clear();
                foreach (string name in sheetNames ?? new string[0])
                {
                    var s = Sheets[name];
                    // Copies are exported and this workbook's sheets stay as they are. Unknown
                    // names are skipped, and the order follows sheetNames.
                    if (s != null) spread.Sheets.Add(s.CopySheet().GARTEDORSheet);
                }
                if (spread.Sheets.Count == 0) return false;
                // Any fileType other than "xlsx", in any case, writes the older xls format.
                var flags = string.Equals(fileType, "xlsx", StringComparison.OrdinalIgnoreCase) ? FarPoint.Excel.ExcelSaveFlags.UseOOXMLFormat : FarPoint.Excel.ExcelSaveFlags.NoFlagsSet;
                return spread.SaveExcel(stream, flags);
            }
        }
    }

    public partial class GARTEDORWorkSheet
    {
        /// <summary>Moves the cells beside a block: Right/Down open the block (cells move away), Left/Up close it (cells after it move in).</summary>
        internal void ShiftBlock(int row, int column, int rowCount, int columnCount, GARTEDORUndoAction.CellRangeMoveType moveType)
        {
            switch (moveType)
            {
                // Right grows ColumnCount first, then walks from the last column leftwards, so
                // each cell is copied before its source is overwritten. Only rows row to
                // row+rowCount-1 move. Inserting at column 2 with columnCount 1 in a 5-column
                // sheet makes 6 columns: 5←4, 4←3, 3←2.
                case GARTEDORUndoAction.CellRangeMoveType.Right:
                    ColumnCount += columnCount;
                    for (int c = ColumnCount - 1; c >= column + columnCount; c--) for (int r = row; r < row + rowCount; r++) MoveCell(r, c - columnCount, r, c);
                    // Row RowCount lies past the last row, so MoveCell reads nothing and empties
                    // the opened block.
                    for (int c = column; c < column + columnCount; c++) for (int r = row; r < row + rowCount; r++) MoveCell(RowCount, c, r, c);
                    break;
                // Down mirrors Right with rows: RowCount grows, rows move down from the bottom,
                // then the opened rows are emptied.
                case GARTEDORUndoAction.CellRangeMoveType.Down:
                    RowCount += rowCount;
                    for (int r = RowCount - 1; r >= row + rowCount; r--) for (int c = column; c < column + columnCount; c++) MoveCell(r - rowCount, c, r, c);
                    for (int r = row; r < row + rowCount; r++) for (int c = column; c < column + columnCount; c++) MoveCell(RowCount, c, r, c);
                    break;
                case GARTEDORUndoAction.CellRangeMoveType.Left:
                    // Each cell from column onward takes the cell columnCount to its right.
                    // Sources past the last column read as empty, so the trailing cells are
                    // cleared. ColumnCount is not reduced.
                    for (int c = column; c < ColumnCount; c++) for (int r = row; r < row + rowCount; r++) MoveCell(r, c + columnCount, r, c);
                    break;
                default:
                    // Every other move type, Up included, moves the cells of the block's columns
                    // up by rowCount. The bottom rows read from past the end and become empty, and
                    // RowCount stays.
                    for (int r = row; r < RowCount; r++) for (int c = column; c < column + columnCount; c++) MoveCell(r + rowCount, c, r, c);
                    break;
            }
        }
    }
}
