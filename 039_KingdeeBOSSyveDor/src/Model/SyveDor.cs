/*
 * Provides the traversal and container types of the workbook model. Iterators walk the stored rows
 * or cells of a KDSheet between two bounds, in either direction. SheetOption holds per-sheet view
 * options, and GARTEDORWorkBook owns an ordered sheet list, the dependency graph, a style map,
 * names and string settings. The iterators turn sheet row and column numbers into positions in the
 * sheet's sorted row and cell arrays, then step through those positions, so only stored rows and
 * cells are visited. The workbook keeps sheet names unique and the active index on the same sheet
 * across inserts, and it keeps report metadata as text in its name list. Merging several books or
 * splitting one into per-sheet books moves the sheet objects themselves between books.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Kingdee.BOS.SyveDor.Util;
using Kingdee.BOS.SyveDor.Model;
using System.Xml;
using System.Drawing;
using System.IO;

namespace Kingdee.BOS.SyveDor.Model {
	///////////////////////////////////////////////////////////////////////
	// RowsIterator class
	public sealed class RowsIterator : IEnumerator {
		#region Members
		/// <summary>
		/// _r is the current position in the sorted row array, not a sheet row number; _r2 is the
		/// last position to visit, inclusive, counted in the walking direction.
		/// </summary>
		private int _r;
		private int _r2;
		private KDRow _row;
		private bool _bDescend;
		private SortedRowArray _rows;
		#endregion Members

		#region Methods
		/// <summary>
		/// Both bounds may be given in either order; they are sorted first, so (5, 2) and (2, 5)
		/// cover the same rows.
		/// </summary>
		public RowsIterator(KDSheet sheet, int row, int row2, bool bDescend) {
			// A negative bound returns with _rows and _row still null; MoveNext then moves _r from
			// 0 to 1 against an _r2 of 0 and returns false without touching _rows.
			if (row < 0 || row2 < 0)
				return;

			_rows = sheet.GetRows();

			_bDescend = bDescend;
			int r = Math.Min(row, row2), r2 = Math.Max(row, row2);
			// GetProperPos is asked for the start with the walking direction and for the end with
			// the opposite one, which gives the inclusive range of stored positions to visit.
			_r = _rows.GetProperPos(bDescend ? r2 : r, bDescend);
			_r2 = _rows.GetProperPos(bDescend ? r : r2, !bDescend);
			// An empty range leaves _row null, so Current is null from the start.
			if (bDescend ? _r >= _r2 : _r <= _r2)
				_row = _rows.GetAt(_r);
		}

		/// <summary>
		/// Current already holds the first row after construction, and MoveNext steps before it
		/// reads. A caller must therefore take Current before its first MoveNext to see that row. A
		/// false result means no row is left.
		/// </summary>
		public bool MoveNext() {
			this._r += _bDescend ? -1 : 1;
			_row = null;
			if (_bDescend ? _r >= _r2 : _r <= _r2)
				_row = _rows.GetAt(_r);
			return _row != null;
		}
		public object Current {
			get {
				return _row;
			}
		}
		public void Reset() {}
		#endregion
	}
	///////////////////////////////////////////////////////////////////////
	// CellsIterator class
	internal sealed class CellsIterator : ICellsIterator, IEnumerator {
		#region Members
		/// <summary>
		/// _cFrom and _cTo are the sheet column numbers where each row's walk starts and ends in
		/// the walking direction; _r and _rTo are row-array positions, and _c and _c2 are the
		/// current and last cell positions inside the row at _r.
		/// </summary>
		private int _cFrom, _cTo, _r, _rTo, _c, _c2;
		private KDRow _row;
		private KDCell _cll;
		private bool _bDescend;
		private KDSheet _sheet;
		#endregion Members
		#region Methods
		internal CellsIterator(KDSheet sheet, int row, int col, int row2, int col2, bool bDescend) {
			init(sheet, row, col, row2, col2, bDescend);
		}
		internal CellsIterator(KDSheet sheet, CellBlock cb, bool bDescend) : this(sheet, cb.Row, cb.Col, cb.Row2, cb.Col2, bDescend) { }
		private void init(KDSheet sheet, int row, int col, int row2, int col2, bool bDescend) {
			_sheet = sheet;
			// A reversed range, or one lying wholly below zero or wholly past ROW_MAX or COL_MAX,
			// returns before any state is set; _row stays null and MoveNext returns false at once.
			if (row > row2 || col > col2
				|| (row < 0 && row2 < 0) || (row > KDSheet.ROW_MAX && row2 > KDSheet.ROW_MAX)
				|| (col < 0 && col2 < 0) || (col > KDSheet.COL_MAX && col2 > KDSheet.COL_MAX))
				return;
			// Each bound goes through GetValidRow or GetValidCol before any positions are looked
			// up.
			row = _sheet.GetValidRow(row);
			col = _sheet.GetValidCol(col);
			row2 = _sheet.GetValidRow(row2);
			col2 = _sheet.GetValidCol(col2);
			_bDescend = bDescend;
			// The local cFrom holds the larger column: descending walks start from it, ascending
			// walks start from the smaller one.
			int c = Math.Min(col, col2), cFrom = Math.Max(col, col2), r = Math.Min(row, row2), rFrom = Math.Max(row, row2);
			_cFrom = _bDescend ? cFrom : c;
			_cTo = _bDescend ? c : cFrom;
			// Row positions use the same scheme as RowsIterator: the start is found with the
			// walking direction, the end with the opposite one.
			_r = _sheet.GetRows().GetProperPos(_bDescend ? rFrom : r, _bDescend);
			_rTo = _sheet.GetRows().GetProperPos(_bDescend ? r : rFrom, !_bDescend);
			if (bDescend ? _r >= _rTo : _r <= _rTo)
				_row = _sheet.GetRows().GetAt(_r);

			// Column positions are computed here only for the first row. getNextCell recomputes
			// them whenever it moves to another row, because each row stores a different set of
			// cells.
			if (_row != null) {
				_c = _row.GetProperPos(_cFrom, _bDescend);
				_c2 = _row.GetProperPos(_cTo, !_bDescend);
			}
		}

		/// <summary>
		/// Reads the cell at _c and then advances _c, so one call yields one cell. Once _c has
		/// passed _c2, the loop moves to the next row position and rebuilds the column window; a
		/// row with no cells in the window leaves _c past _c2 again and is skipped the same way.
		/// Example, ascending: a row whose window is positions 2..4 yields three cells; after the
		/// third, _c is 5, so the next call moves on to the next row.
		/// </summary>
		private void getNextCell() {
			while (_bDescend ? _c < _c2 : _c > _c2) {
				// Leaving the row range breaks out with _c still past _c2, so no cell is read and
				// MoveNext returns false.
				if (_bDescend ? (_r -= 1) < _rTo : (_r += 1) > _rTo)
					break;
				_row = _sheet.GetRows().GetAt(_r);
				_c = _row.GetProperPos(_cFrom, _bDescend);
				_c2 = _row.GetProperPos(_cTo, !_bDescend);
			}
			if (_bDescend ? _c >= _c2 : _c <= _c2)
				_cll = (KDCell)_row.GetAt(_c);
			this._c += _bDescend ? -1 : 1;
		}

		/// <summary>
		/// Clears the previous cell first, so a finished walk reports false; when there is no
		/// starting row there is nothing to visit. Unlike RowsIterator, Current is valid only after
		/// MoveNext has returned true.
		/// </summary>
		public bool MoveNext() {
			_cll = null;
			if (_row != null)
				getNextCell();
			return _cll != null;
		}
		public object Current {
			get {
				return _cll;
			}
		}
		public void Reset() {}
		#endregion Methods 
	}
	///////////////////////////////////////////////////////////////////////
	// ContentCellsIterator class
	internal class ContentCellsIterator : ICellsIterator, IEnumerator {
		#region Members
		/// <summary>
		/// Wraps a CellsIterator over the same bounds and filters its output; it stays null for a
		/// row/column-reversed block, which makes every MoveNext return false.
		/// </summary>
		private CellsIterator _cells;
		private KDCell _cll;
		private KDSheet _sheet;
		#endregion Members

		#region Methods
		internal ContentCellsIterator(KDSheet sheet, int row, int col, int row2, int col2, bool bDescend) {
			_sheet = sheet;
			init(_sheet, row, col, row2, col2, bDescend);
		}
		internal ContentCellsIterator(KDSheet sheet, CellBlock cb, bool bDescend) {
			_sheet = sheet;
			// A reversed block skips init, so _cells stays null and the iterator is empty.
			if (!cb.IsRowColReversed())
				init(sheet, cb.Row, cb.Col, cb.Row2, cb.Col2, bDescend);
		}
		private void init(KDSheet sheet, int row, int col, int row2, int col2, bool bDescend) {
			_sheet = sheet;
			_cells = new CellsIterator(_sheet, row, col, row2, col2, bDescend);
		}
		/// <summary>
		/// Pulls cells from the inner iterator until one whose IsEmptyContent is false turns up; if
		/// the inner walk ends first, _cll is left null.
		/// </summary>
		private void getNextCell() {
			_cll = null;
			while (_cells != null && _cells.MoveNext()) {
				_cll = (KDCell)_cells.Current;
				if(!_cll.IsEmptyContent)
					return;
				_cll = null;
			}
		}

		public bool MoveNext() {
			getNextCell();
			return _cll != null;
		}
		public object Current {
			get { return _cll; }
		}
		public void Reset() {}
		#endregion Methods 
	}
}

namespace Kingdee.BOS.SyveDor.Model {
	///////////////////////////////////////////////////////////////////////
	// SheetOption class
	public class SheetOption {
		/// <summary>
		/// The owning sheet, kept so that Merger can build its MergeBlocks on first use.
		/// </summary>
		private KDSheet _sheet;
		private MergeBlocks _merger;
		private double _scale;
		private Color _gridColor;
		private bool _showHoriLines, _showVertLines;
		private Color _tabColor;
		private bool _selected, _hide;
		private int _firstRow, _firstCol, _firstRow2, _firstCol2, _colSplit, _rowSplit;
		/// <summary>
		/// Default pane index, used until one is set or copied in.
		/// </summary>
		private int _activePane = 3;
		private bool _isFreezed;

		#region Methods
		/// <summary>
		/// New options start at scale 1, a light gray grid colour and both grid-line directions
		/// shown; the tab colour, splits, first rows and columns and the freeze flag keep their
		/// type defaults.
		/// </summary>
		public SheetOption(KDSheet sheet) {
			_sheet = sheet;
			Scale = 1;
			_gridColor = Color.FromArgb(224, 224, 224);
			_showHoriLines = _showVertLines = true;
		}
		/// <summary>
		/// Copies every view setting from so, and copies the merged blocks through Merger.CopyFrom,
		/// but keeps this instance's own sheet; this lets options be copied from one sheet to
		/// another.
		/// </summary>
		public void CopyFrom(SheetOption so) {
			Merger.CopyFrom(so.Merger);
			this.Scale = so.Scale;
			this._gridColor = so._gridColor;
			this._showHoriLines = so._showHoriLines;
			this._showVertLines = so._showVertLines;
			this._tabColor = so._tabColor;
			this._selected = so._selected;
			this._hide = so._hide;
			this._firstRow = so._firstRow;
			this._firstCol = so._firstCol;
			this._firstRow2 = so._firstRow2;
			this._firstCol2 = so._firstCol2;
			this._colSplit = so._colSplit;
			this._rowSplit = so._rowSplit;
			this._activePane = so._activePane;
			this._isFreezed = so._isFreezed;
		}
		#endregion Methods

		#region Properties
		public int ActivePane {
			get { return _activePane; }
			set { _activePane = value; }
		}
		public int FirstRow {
			get { return _firstRow; }
			set { _firstRow = value; }
		}
		public int FirstCol {
			get { return _firstCol; }
			set { _firstCol = value; }
		}
		public int FirstRow2 {
			get { return _firstRow2; }
			set { _firstRow2 = value; }
		}
		public int FirstCol2 {
			get { return _firstCol2; }
			set { _firstCol2 = value; }
		}
		public int ColSplit {
			get { return _colSplit; }
			set { _colSplit = value; }
		}
		public int RowSplit {
			get { return _rowSplit; }
			set { _rowSplit = value; }
		}
		public bool IsFreezed {
			get { return _isFreezed; }
			set { _isFreezed = value; }
		}
		/// <summary>
		/// Created on first access and bound to the owning sheet.
		/// </summary>
		public MergeBlocks Merger {
			get {
				if (_merger == null)
					_merger = new MergeBlocks(_sheet);
				return _merger;
			}
		}
		public Color GridLineColor {
			get { return _gridColor; }
			set { _gridColor = value; }
		}
		public bool ShowHoriLines {
			get { return _showHoriLines; }
			set { _showHoriLines = value; }
		}
		public double Scale {
			get { return _scale; }
			set { _scale = value; }
		}
		public bool ShowVertLines {
			get { return _showVertLines; }
			set { _showVertLines = value; }
		}
		public Color TabColor {
			get { return _tabColor; }
			set { _tabColor = value; }
		}
		public bool Selected {
			get { return _selected; }
			set { _selected = value; }
		}
		public bool Hide {
			get { return _hide; }
			set { _hide = value; }
		}
		#endregion Properties 
	}

	/// <summary>
	/// Maps style names to their definition strings; MergeStyleNew compares these values to find
	/// the same style across two books. The serialization constructor and GetObjectData hand
	/// everything to the Dictionary base.
	/// </summary>
	[Serializable]
	public class KDStylesMap : Dictionary<string, string> ,ISerializable
	{
		public KDStylesMap(){
			
		}

		public KDStylesMap(SerializationInfo info, StreamingContext context): base(info, context){
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context){
			base.GetObjectData(info, context);
		}
	}

	/// <summary>
	/// Owns the ordered sheet list and the state shared across sheets: the Dependents graph that
	/// Calc drives, cross-sheet block dependencies, named objects, the style map, the name list and
	/// the string settings. Each sheet points back to its book through Book, which InsertSheet
	/// sets.
	/// </summary>
	public class GARTEDORWorkBook : IComparable {
		private ArrayList _sheets;
		/// <summary>
		/// A position in _sheets; InsertSheet shifts it so that it keeps pointing at the same
		/// sheet.
		/// </summary>
		private int _activeIndex;
		private bool _isCalculate, _isLoading;
		private string _bookName;

		private string _Author; // 报表作者
		private string _LastAuthor; // 最后保存报表人
		private string _LastSaved; // 最后保存时间
		private string _Created; // 报表创建时间
		private KDStylesMap _styles;
		private KDNameList _names;
		private GARTEDORWorkbookSettings _settings;
		private Dependents _deps;
		private SortedCellBlockNodeArray _3DBlockDeps;
		private SortedNamedObjectNodeArray _nameObjects;
		private int _styleNo;
		
		private CellBlockBuffer _blockBuffer;

		#region Methods
		internal GARTEDORWorkBook(string bookName) 
            : this(bookName, 3) {
		}
		/// <summary>
		/// Seeds the named-object array with the True and False nodes, then adds the sheets
		/// directly. Because _sheets grows by one on each pass, GetNewSheetName returns Sheet1,
		/// Sheet2 and Sheet3 for the default count of 3.
		/// </summary>
		internal GARTEDORWorkBook(string bookName, int initSheetCount) {
			_bookName = bookName;
			_sheets = new ArrayList(initSheetCount);
			_deps = new Dependents();
			_3DBlockDeps = new SortedCellBlockNodeArray();
			_nameObjects = new SortedNamedObjectNodeArray(null);
			_nameObjects.Insert(NamedObjectNode.True);
			_nameObjects.Insert(NamedObjectNode.False);
			for (int i = 0; i < initSheetCount; i++)
				_sheets.Add(new KDSheet(this, GetNewSheetName(null, false)));
		}

		public bool AutoCalculate {
			get {
				// The flag lives in the AutoCalculate name, not in _isCalculate. The setter writes
				// bool.ToString(), which produces "True" or "False", so the getter compares
				// without case. Reading also refreshes _isCalculate, which IsCalculate returns
				// without consulting the name.
				_isCalculate = string.Equals(Names["AutoCalculate"].RefersTo, "true", StringComparison.OrdinalIgnoreCase);
				return _isCalculate;
			}
			set {
				_isCalculate = value;
				Names["AutoCalculate"].RefersTo = _isCalculate.ToString();
			}
		}
		public bool Loading {
			get { return _isLoading; }
			set { _isLoading = value; }
		}

		public string BookName {
			get { return _bookName; }
		}

		// 报表作者
		public string Author {
			get { return _Author; }
			set { _Author = value; }
		}
		
		// 最后保存报表人
		public string LastAuthor {
			get { return _LastAuthor; }
			set { _LastAuthor = value; }
		}

		// 最后保存时间
		public string LastSaved {
			get { return _LastSaved; }
			set { _LastSaved = value; }
		}

		// 报表创建时间
		public string Created {
			get { return _Created; }
			set { _Created = value; }
		}

		public GARTEDORWorkbookSettings Settings {
			get {
				if (_settings == null)
					_settings = new GARTEDORWorkbookSettings();
				return _settings;
			}
			set { _settings = value; }
		}

		internal KDStylesMap StylesMap {
			get {
				if (_styles == null)
					_styles = new KDStylesMap();
				return _styles;
			}
			set { this._styles = value; }
		}

		public KDNameList Names {
			get {
				if (_names == null)
					_names = new KDNameList();
				return _names;
			}
			set {
				if (_names != null)
					_names.Clear();
				this._names = value;
			}
		}
		public SortedNamedObjectNodeArray NameObjects{
			get { return _nameObjects; }
		}
		public Dependents Deps {
			get { return _deps; }
		}
		/// <summary>
		/// Kept as encoded text in Settings["Tag"]. The getter wraps that text in a Tag element and
		/// deserializes an object from it, and returns null when the key is absent. The setter
		/// encodes the value and overwrites or adds the key.
		/// </summary>
		public object Tag {
			get {
				object o = null;
				if (Settings.ContainsKey("Tag")) {
					XmlDocument doc = new XmlDocument();
					XmlNode node = doc.CreateElement("Tag");
					node.InnerText = Settings["Tag"];
					XmlNodeReader nodeReader = new XmlNodeReader(node);
					o = FarPoint.Win.Serializer.CreateObjectInstanceAndDeserialize(FarPoint.Win.Serializer.ExtractNode(nodeReader), typeof(object));
				}
				return o;
			}
			set {
				string s = FarPoint.Win.Serializer.EncodeObject(value);
				if (Settings.ContainsKey("Tag")) {
					Settings["Tag"] = s;
				} else {
					Settings.Add("Tag", s);
				}
			}
		}
		public string KDNamedStyles { get; set; }
		public bool IsCalculate {
			get { return _isCalculate; }
			set { _isCalculate = value; }
		}

		/// <summary>
		/// Appends through InsertSheet, so the sheet is reparented and renamed if its name is
		/// already taken.
		/// </summary>
		public void AddSheet(KDSheet sheet) {
			this.InsertSheet(this.SheetCount, sheet);
		}

		public SortedCellBlockNodeArray Get3DBlockDeps() {
			return _3DBlockDeps;
		}
		
		/// <summary>
		/// Creates the buffer on first use and returns its GetEmptyBuffer result on every call.
		/// </summary>
		private CellBlockBuffer GetCellBlockBuffer() {
			if (_blockBuffer == null)
				_blockBuffer = new CellBlockBuffer();
			return _blockBuffer.GetEmptyBuffer();
		}
		public CellBlockNode setDependent(ICalculable refer, CellBlock3DNode cbReferTo) {
			return _3DBlockDeps.SetDependent(refer, cbReferTo);
		}
		/// <summary>
		/// Drops all sheets and dependency data but leaves names, settings, styles and the active
		/// index untouched. CombinBook and SplitBook call it to remove the default sheets before
		/// inserting their own.
		/// </summary>
		public void Clear() {
			_sheets.Clear();
			_deps.Clear();
			_3DBlockDeps.Clear();
		}
		/// <summary>
		/// Order matters: empty names and the parameter buffer are cleared, each sheet with
		/// calculation enabled is queued, and only then does the dependency graph calculate.
		/// </summary>
		public void Calc() {
			_nameObjects.RemoveEmptyName();
			_deps.ClearParameterBuffer();
			for (int i = 0; i < _sheets.Count; i++) {
				KDSheet sheet = GetSheet(i);
				if (sheet.IsEnableCalculation())
					sheet.Queue();
			}
			_deps.Calc();
		}

		/// <summary>
		/// Without a seed, numbering starts at the sheet count plus one and counts up while the
		/// name is taken; with sheets Sheet1, Sheet2 and Sheet4 it tries Sheet4 and returns Sheet5.
		/// With a seed, the seed itself is tried first, then suffixes from 2: Data(2), Data(3) when
		/// copySign is set, otherwise Data2, Data3.
		/// </summary>
		public string GetNewSheetName(string seedName, bool copySign) {
			string sheetName;
			if (Tools.isEmptyString(seedName)) {
				string seedName1 = "Sheet"; int index = _sheets.Count + 1;
				sheetName = seedName1 + index;
				while (GetSheetIndexByName(sheetName) >= 0)
					sheetName = seedName1 + (++index);
			} else {
				sheetName = seedName;
				int i = 2;
				while (GetSheetIndexByName(sheetName) >= 0) {
					if (copySign)
						sheetName = seedName + "(" + i + ")";
					else
						sheetName = seedName + i;
					i++;
				}
			}
			return sheetName;
		}
		/// <summary>
		/// Case-sensitive search from the last sheet down, so with duplicate names the highest
		/// index wins; names that Tools.isEmptyString accepts give -1.
		/// </summary>
		public int GetSheetIndexByName(string sheetName) {
			if (Tools.isEmptyString(sheetName))
				return -1;

			int index = -1;
			for (int i = _sheets.Count - 1; i >= 0; i--)
				if (string.Compare(GetSheet(i).SheetName, sheetName, false) == 0) {
					index = i; break;
				}

			return index;
		}
		private bool CheckSheetIndex(int index) {
			return index >= 0 && index < _sheets.Count;
		}
		/// <summary>
		/// Out-of-range indexes, including the -1 from a failed name lookup, return null instead of
		/// throwing.
		/// </summary>
		public KDSheet GetSheet(int index) {
			if (CheckSheetIndex(index))
				return (KDSheet)_sheets[index];
			return null;
		}
		public KDSheet GetSheet(string name) {
			return GetSheet(GetSheetIndexByName(name));
		}
		public KDSheet GetActiveSheet() {
			return GetSheet(_activeIndex);
		}
		public int GetActiveSheetIndex() {
			return _activeIndex;
		}
		public int SheetCount {
			get {
				return _sheets.Count;
			}
		}
		public int GetVisibleSheetCount() {
			int count = 0;
			for (int i = 0, len = _sheets.Count; i < len; i++) {
				SheetOption opt = ((KDSheet)_sheets[i]).SheetOption;
				if (!opt.Hide)
					count++;
			}
			return count;
		}
		/// <summary>
		/// The index counts only sheets whose Hide is false but is bounds-checked against the total
		/// count. Example: with sheets A (hidden), B and C, index 1 returns C and index 2 returns
		/// null.
		/// </summary>
		public KDSheet GetVisibleSheet(int index) {
			if (CheckSheetIndex(index)) {
				int i = 0;
				for (int j = 0, len = _sheets.Count; j < len; j++) {
					KDSheet sheet = (KDSheet)_sheets[j];
					SheetOption opt = sheet.SheetOption;
					if (!opt.Hide) {
						if (index == i)
							return sheet;
						i++;
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Returns a new array holding every sheet whose SheetOption.Selected is set, regardless of
		/// Hide.
		/// </summary>
		public SortedSheetArray GetSelectSheets() {
			SortedSheetArray _sel = new SortedSheetArray();
			for (int i = 0, len = this.SheetCount; i < len; i++)
			{
				if (this.GetSheet(i).SheetOption.Selected)
				{
					_sel.Insert(this.GetSheet(i));
				}
			}
			return _sel;
		}

        /// <summary>
        /// 根据起止Sheet, 取得中间的Sheet对象集
        /// </summary>
        /// <param name="sheet"></param>
        /// <param name="sheet2"></param>
        /// <returns></returns>
        public SortedSheetArray GetSheetsArray(KDSheet sheet, KDSheet sheet2) {
            // 根据起止Sheet, 取得中间的Sheet对象集
            int begin = this.GetSheetIndexByName(sheet.SheetName);
            int end = this.GetSheetIndexByName(sheet2.SheetName);
            if (begin > end) { //如果选择的顺序相反，则采用选择的Sheet对象集相反
                //交换开始标识与结束标识
                int swapSheet = begin;
                begin = end;
                end = swapSheet;
            }
            // Both end sheets are included, so passing the same sheet twice yields one sheet.
            SortedSheetArray kSheets = new SortedSheetArray();
            for (; begin <= end; begin++) {
                kSheets.Insert(this.GetSheet(begin));
            }
            return kSheets;
        }

		/// <summary>
		/// A null sheet is replaced by a new default-named sheet. Otherwise the object passed in is
		/// reparented to this book and renamed with a (n) suffix if its name is taken, and the
		/// caller sees both changes on that same object.
		/// </summary>
		public void InsertSheet(int index, KDSheet sheet) {
			// Name of sheet is OK?
			if (sheet == null)
				sheet = new KDSheet(this, GetNewSheetName(null, false));
			else {
				string name = GetNewSheetName(sheet.SheetName, true);
				sheet.Book = this;
				sheet.SheetName = name;
			}

			// An index at or past the end appends, and a negative one inserts at the front. Only
			// an insert strictly before the active sheet shifts _activeIndex: with the active
			// sheet at 2, inserting at 1 moves it to 3.
			if (index >= _sheets.Count) {
				_sheets.Add(sheet);
			} else {
				index = index < 0 ? 0 : index;
				if (index < _activeIndex)
					_activeIndex++;
				_sheets.Insert(index, sheet);
			}

			// Every sheet refreshes its own index, because an insert shifts all later positions.
			UpdateSheetIndex();
		}
		private void UpdateSheetIndex() {
			for (int i = _sheets.Count - 1; i >= 0; i--)
				GetSheet(i).UpdateSheetIndex();
		}
		public static GARTEDORWorkBook Parse(byte[] blob)
		{
			using (MemoryStream ms = new MemoryStream(blob))
			{
				using (XmlTextReader reader = new XmlTextReader(ms))
				{
					// With no resolver, the reader fetches no external DTDs or entities while
					// parsing the blob.
					reader.XmlResolver = null;
					return ParseKml.parseKml(reader);
				}
			}
		}
		/// <summary>
		/// Writes the book as UTF-8 through Book2Fml into memory and returns the stream's bytes.
		/// </summary>
		public byte[] SaveXml()
		{
			using (MemoryStream ms = new MemoryStream())
			{
				using (StreamWriter writer = new StreamWriter(ms, System.Text.Encoding.UTF8))
				{
					Book2Fml.Write2Xml(this, writer);
					return ms.ToArray();
				}
			}
		}
		public void SaveXml(StreamWriter writer)
		{
			Book2Fml.Write2Xml(this, writer);
		}
      
		/// <summary>
		/// Orders books by BookName with the default string comparison. The same instance compares
		/// as 0, and anything that is not a book gives -1.
		/// </summary>
		public int CompareTo(object obj) {
			if (this == obj) return 0;
			if (obj is GARTEDORWorkBook)
				return _bookName.CompareTo(((GARTEDORWorkBook)obj)._bookName);
			return -1;
		}
		/// <summary>
		/// A null path means the Plugin folder beside the executing assembly, and a missing folder
		/// does nothing. Every .dll there, matched by extension without case, is loaded. Each type
		/// marked with KDFunctionAttribute is created through its parameterless constructor, cast
		/// to IFormula and registered with the function manager under the attribute's Group.
		/// </summary>
		public void AddOuterFuctionPath(string assemblePath) {
			string filesPath = assemblePath;
			if (filesPath == null) {
				filesPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
				filesPath = System.IO.Path.GetDirectoryName(filesPath);
				filesPath += "\\Plugin";
			}
			DirectoryInfo di = new DirectoryInfo(filesPath);
			if (di.Exists) {
				foreach (FileInfo fi in di.GetFiles()) {
					if (fi.Extension.ToLowerInvariant() != ".dll")
						continue;

					System.Reflection.Assembly lib = System.Reflection.Assembly.LoadFrom(fi.FullName);
					if (lib != null) {
						Type[] libTypes=lib.GetTypes();
						foreach (Type type in libTypes)
						{
							object[] attrs = type.GetCustomAttributes(typeof(Kingdee.BOS.SyveDor.OuterFunc.KDFunctionAttribute), false);
							if (attrs.Length > 0) {

								Kingdee.BOS.SyveDor.OuterFunc.IFormula kdf = (Kingdee.BOS.SyveDor.OuterFunc.IFormula)lib.CreateInstance(type.FullName);
								Deps.GetFunctionManager().AddOuterFunctionProvider(kdf,((Kingdee.BOS.SyveDor.OuterFunc.KDFunctionAttribute)attrs[0]).Group);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Lets dest's style map hold src's styles and rewrites style names in src's sheets to
		/// match. revStyles maps a definition string to its name in dest and must already hold
		/// every definition in dest, or the lookup in the second pass throws; Add throws if the
		/// same definition is entered twice.
		/// </summary>
		private static void MergeStyleNew(GARTEDORWorkBook src, GARTEDORWorkBook dest, Dictionary<string, string> revStyles) {
			foreach (KeyValuePair<string, string> pair in src.StylesMap) {
				if (pair.Key == "Default" || !dest.StylesMap.ContainsKey(pair.Key) || dest.StylesMap[pair.Key] == pair.Value)
					continue;
				// First pass: a src name that dest already uses for a different definition gets a
				// fresh name from dest's counter that src also lacks. Example: with src s1 = A,
				// dest s1 = B and s5 free, src's s1 references become s5 and dest gains s5 = A.
				string newName = null;
				do {
					newName = dest.GetNewStyleName();
					dest._styleNo++;
				} while (src.StylesMap.ContainsKey(newName));
				Dictionary<string, string> renameMap = new Dictionary<string, string>();
				renameMap[pair.Key] = newName;
				src.RenameStyleID(renameMap);
				dest.StylesMap[newName] = pair.Value;
				revStyles.Add(pair.Value, newName);
			}

			// Second pass: a definition dest already has is mapped to dest's name for it, and a
			// new definition is added under its src name. Neither pass changes src.StylesMap keys,
			// so a key renamed in the first pass comes up here again and maps to the same new
			// name.
			Dictionary<string, string> replaceMap = new Dictionary<string, string>();
			foreach (KeyValuePair<string, string> pair in src.StylesMap) {
				if (pair.Key == "Default")
					continue;
				if (dest.StylesMap.ContainsValue(pair.Value)) {
					if (pair.Key != revStyles[pair.Value])
						replaceMap[pair.Key] = revStyles[pair.Value];
				} else {
					dest.StylesMap[pair.Key] = pair.Value;
					revStyles.Add(pair.Value, pair.Key);
				}
			}
			src.RenameStyleID(replaceMap);
		}
		/// <summary>
		/// Applies the old-to-new names to each sheet's own style and to every stored column, row
		/// and cell style; names missing from replaceMap are left as they are.
		/// </summary>
		private void RenameStyleID(Dictionary<string, string> replaceMap) {
			for (int i = 0; i < SheetCount; i++) {
				KDSheet sheet = GetSheet(i);
				if (sheet.Style != null && replaceMap.ContainsKey(sheet.Style))
					sheet.Style = replaceMap[sheet.Style];

				SortedColumnArray cols = sheet.GetCols();
				for (int c = 0; c < cols.Size; c++) {
					if (cols.GetAt(c).Style != null && replaceMap.ContainsKey(cols.GetAt(c).Style))
						cols.GetAt(c).Style = replaceMap[cols.GetAt(c).Style];
				}

				SortedRowArray rows = sheet.GetRows();
				for (int r = 0; r < rows.Size; r++) {
					if (rows.GetAt(r).Style != null && replaceMap.ContainsKey(rows.GetAt(r).Style))
						rows.GetAt(r).Style = replaceMap[rows.GetAt(r).Style];
				}

				ICellsIterator cells = sheet.GetCellsIterator(null, KDSheet.ASCENT, true);
				while (cells.MoveNext()) {
					KDCell cell = cells.Current as KDCell;
					if (cell.Style != null && replaceMap.ContainsKey(cell.Style))
						cell.Style = replaceMap[cell.Style];
				}
			}
		}
		/// <summary>
		/// Returns the first free s-number name from _styleNo upward. It advances _styleNo past
		/// taken names but not past the name it returns, so the caller must increment it. Example:
		/// _styleNo 3 with s3 and s4 taken returns s5 and leaves _styleNo at 5.
		/// </summary>
		private string GetNewStyleName() {
			string name = "s" + _styleNo.ToString();
			if (StylesMap.ContainsKey(name)) {
				_styleNo++;
				name = GetNewStyleName();
			}
			return name;
		}
		#endregion Methods

        #region StaticMethod

        #region 报表合并

        #region 1. 合并报表
        /// <summary>
        /// 合并多个报表
        /// </summary>
        /// <param name="books">報表數組</param>
        /// <returns></returns>
        public static GARTEDORWorkBook CombinBook(List<GARTEDORWorkBook> books)
        {
            // A single book is returned unchanged as the same instance, and an empty list gives
            // null; only two or more books produce a new book.
            if (books.Count == 1)
            {
                return books[0];
            }
            if (books.Count < 1)
            {
                return null;
            }
            // Clear removes the three default sheets, so the result holds only the merged ones.
            GARTEDORWorkBook book = new GARTEDORWorkBook("book");
            book.Clear();
            //2.合并 所有 Sheet
            CombinBook_AllSheet(books, book);
            //3.合并 所有 Name
            CombinBook_AllNames(books, book);
            //4.合并 所有 Setting
            CombinBook_AllSettings(books, book);
            return book;
        }
        

        /// <summary>
        /// 合并所有报表页
        /// </summary>
        /// <param name="books"></param>
        /// <param name="book"></param>
        private static void CombinBook_AllSheet(List<GARTEDORWorkBook> books, GARTEDORWorkBook book)
        {
            // Sheets are moved, not copied. Each is appended in list order, reparented to book and
            // renamed with a (n) suffix on a name clash, so the source books' sheets now point at
            // the merged book. Null books are skipped.
            int sheetIndex = 0;
            foreach (GARTEDORWorkBook eachbook in books)
            {
                if (eachbook == null)
                    continue;
                for (int i = 0; i < eachbook.SheetCount; i++)
                {
                    book.InsertSheet(sheetIndex++, eachbook.GetSheet(i));
                }
            }
        }
        /// <summary>
        /// 合并报表Name
        /// </summary>
        /// <param name="books"></param>
        /// <param name="book"></param>
        private static void CombinBook_AllNames(List<GARTEDORWorkBook> books, GARTEDORWorkBook book)
        {
            // The first book's name list becomes the merged list itself, so entries added here
            // also appear in that book's Names. Later books add only keys not yet present, so the
            // earliest book wins on a clash.
            book.Names = books[0].Names;
            for (int i = 1; i < books.Count; i++)
            {
                GARTEDORWorkBook curBook = books[i];
                if (curBook == null)
                    continue;
                foreach (KeyValuePair<string, Model.KDName> pair in curBook.Names)
                {
                    if (!book.Names.ContainsKey(pair.Key))
                    {
                        ((Dictionary<string, Model.KDName>)book.Names)[pair.Key] = pair.Value;
                    }
                }
            }
        }
        /// <summary>
        /// 合并报表Setting
        /// </summary>
        /// <param name="books"></param>
        /// <param name="book"></param>
        private static void CombinBook_AllSettings(List<GARTEDORWorkBook> books, GARTEDORWorkBook book)
        {
            // Same first-wins rule as for names. The first book's Settings dictionary is shared
            // rather than copied, and KDNamedStyles comes from the first book only.
            book.Settings = books[0].Settings;
            book.KDNamedStyles = books[0].KDNamedStyles;
            for (int i = 1; i < books.Count; i++)
            {
                GARTEDORWorkBook curBook = books[i];
                if (curBook == null)
                    continue;
                foreach (KeyValuePair<string, string> pair in curBook.Settings)
                {
                    if (!book.Settings.ContainsKey(pair.Key))
                    {
                        book.Settings[pair.Key] = pair.Value;
                    }
                }
            }
        }
        #endregion

        #region 2. 拆分报表
        /// <summary>
        /// 拆分报表
        /// </summary>
        /// <returns></returns>
        public List<GARTEDORWorkBook> SplitBook()
        {
            // Each sheet moves into its own new book, because InsertSheet reparents it; afterwards
            // this book's list still holds the sheets, but their Book points at the split books.
            List<GARTEDORWorkBook> books = new List<GARTEDORWorkBook>();
            for (int i = 0; i < this.SheetCount; i++)
            {
                GARTEDORWorkBook book = new GARTEDORWorkBook("book");
                book.Clear();
                book.InsertSheet(0, this.GetSheet(i));
                books.Add(book);
            }
            // Each split book gets the results of Names.Clone and Settings.Clone; Settings.Clone
            // builds a fresh dictionary with the same pairs.
            foreach(GARTEDORWorkBook book1 in books)
            {
                book1.Names = this.Names.Clone();
                book1.Settings = this.Settings.Clone();
                book1.KDNamedStyles = this.KDNamedStyles;
            }
            return books;
        }
        #endregion

        #endregion

        #endregion

        #region 报表信息属性

        /// <summary>
        ///报表ID
        /// </summary> 
        public Guid FRptID
        {
            // Report metadata is kept as text in the name list. Empty text reads as Guid.Empty,
            // and setting Guid.Empty stores empty text, so the empty value round-trips.
            get
            {
                if (Names["FRptID", true].RefersTo != "")
                    return new Guid(Names["FRptID"].RefersTo);
                else
                    return Guid.Empty;
            }
            set
            {
                if (value == Guid.Empty)
                    Names["FRptID", true].RefersTo = "";
                else
                    Names["FRptID", true].RefersTo = value.ToString();
            }
        }
        /// <summary>
        /// 报表编码
        /// </summary>
        public string FNumber
        {
            get
            {
                return Names["FNumber", true].RefersTo;
            }
            set
            {
                Names["FNumber", true].RefersTo = value;
            }
        }

        /// <summary>
        /// 报表名称
        /// </summary>
        public string FName
        {
            get
            {
                return Names["FName", true].RefersTo;
            }
            set
            {
                Names["FName", true].RefersTo = value;
            }
        }

        /// <summary>
        /// 报表类型
        /// </summary>
        public Kingdee.BOS.MeldaRo.Enums.GARTEDOREnums.enuReportType FRptType
        {
            // Empty text reads as Temporary; otherwise the text is the enum's integer value, as
            // the setter writes it.
            get
            {
                if (Names["FRptType", true].RefersTo == "")
                    return Kingdee.BOS.MeldaRo.Enums.GARTEDOREnums.enuReportType.Temporary;
                else
                    return (Kingdee.BOS.MeldaRo.Enums.GARTEDOREnums.enuReportType)Convert.ToInt32(Names["FRptType"].RefersTo);
            }
            set
            {
                Names["FRptType", true].RefersTo = ((int)value).ToString();
            }
        }

        /// <summary>
        /// 帐套ID
        /// </summary>
        public long FAcctSystemID
        {
            // Empty text reads as 0, here and in FOrgID and FProfitCenterId.
            get
            {
                if (Names["FAcctSystemID", true].RefersTo == "")
                    return 0;
                else
                    return Convert.ToInt32(Names["FAcctSystemID", true].RefersTo);
            }
            set
            {
                Names["FAcctSystemID", true].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// 核算组织ID
        /// </summary>
        public long FOrgID
        {
            get
            {
                if (Names["FOrgID", true].RefersTo == "")
                    return 0;
                else
                    return Convert.ToInt32(Names["FOrgID", true].RefersTo);
            }
            set
            {
                Names["FOrgID", true].RefersTo = value.ToString();
            }
        }



        /// <summary>
        /// 利润中心ID
        /// </summary>
        public long FProfitCenterId
        {
            get
            {
                if (Names["FProfitCenterId", true].RefersTo == "")
                    return 0;
                else
                    return Convert.ToInt32(Names["FProfitCenterId", true].RefersTo);
            }
            set
            {
                Names["FProfitCenterId", true].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// 是否继承范本
        /// </summary>
        public bool FIsSample
        {
            // Booleans are written with bool.ToString and read back with Convert.ToBoolean, and
            // empty text reads as false; IsFileMode, FChecked and FDeleted use the same scheme.
            get
            {
                if (Names["FIsSample", true].RefersTo == "")
                    return false;
                else
                    return Convert.ToBoolean(Names["FIsSample", true].RefersTo);
            }
            set
            {
                Names["FIsSample", true].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// 系统ID
        /// </summary>
        public long FSystemID
        {
            // Unlike the other id properties, empty text here reads as -1, and FItemClassID does
            // the same.
            get
            {
                if (Names["FSystemID", true].RefersTo == "")
                    return -1;
                else
                    return Convert.ToInt64(Names["FSystemID", true].RefersTo);
            }
            set
            {
                Names["FSystemID", true].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// 继承范本ID
        /// </summary>
        public Guid FSampleID
        {
            // Follows the same empty-text convention as FRptID.
            get
            {
                if (Names["FSampleID", true].RefersTo != "")
                    return new Guid(Names["FSampleID"].RefersTo);
                else
                    return Guid.Empty;
            }
            set
            {
                if (value == Guid.Empty)
                    Names["FSampleID", true].RefersTo = "";
                else
                    Names["FSampleID", true].RefersTo = value.ToString();
            }
        }

        public long FItemClassID
        {
            get
            {
                if (Names["FItemClassID", true].RefersTo == "")
                    return -1;
                else
                    return Convert.ToInt32(Names["FItemClassID", true].RefersTo);
            }
            set
            {
                Names["FItemClassID", true].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// 文件类报表标识
        /// F7维度报表
        /// </summary>
        public bool IsFileMode
        {
            get
            {
                if (Names["IsFileMode", true].RefersTo == "")
                    return false;
                else
                    return Convert.ToBoolean(Names["IsFileMode", true].RefersTo);
            }
            set
            {
                Names["IsFileMode", true].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// 报表审核标记
        /// </summary>
        public bool FChecked
        {
            get
            {
                if (Names["FChecked", true].RefersTo == "")
                    return false;
                else
                    return Convert.ToBoolean(Names["FChecked", true].RefersTo);
            }
            set
            {
                Names["FChecked", true].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// 报表删除标记
        /// </summary>
        public bool FDeleted
        {
            get
            {
                if (Names["FDeleted", true].RefersTo == "")
                    return false;
                else
                    return Convert.ToBoolean(Names["FDeleted", true].RefersTo);
            }
            set
            {
                Names["FDeleted", true].RefersTo = value.ToString();
            }
        }

        #endregion
    }

	/// <summary>
	/// A dictionary of string settings whose serialization is handed to the Dictionary base; Clone
	/// copies every pair into a new instance, so the copy can be changed on its own.
	/// </summary>
	[Serializable]
	public class GARTEDORWorkbookSettings : Dictionary<string, string>, ISerializable
	{
		public GARTEDORWorkbookSettings()
		{
		}

		public GARTEDORWorkbookSettings Clone()
		{
			GARTEDORWorkbookSettings values = new GARTEDORWorkbookSettings();
			foreach (KeyValuePair<string, string>  pair in this)
			{
				values.Add(pair.Key, pair.Value );
			}
			return values;
		}

		public GARTEDORWorkbookSettings(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
		}
	}
}
