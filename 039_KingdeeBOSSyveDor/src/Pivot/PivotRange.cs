/*
 * Keeps one rectangular block of pivot cells as a dictionary of rows keyed by relative row index,
 * with each row holding cells by column index. A second dictionary maps each non-total cell's Tag
 * to its relative (column, row) position. Row operations keep both dictionaries and the cells' own
 * X/Y positions in step: insert and delete shift later rows by one key, rewrite their tag
 * positions and adjust YPosition. Cells built here get absolute coordinates by adding the block's
 * StartX/StartY. Getters and setters address cells by relative (column, row) and do nothing, or
 * return an empty value, when that slot does not exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows.Forms;

namespace Kingdee.BOS.SyveDor.Pivot
{
    public class PivotRange
    {
        /// <summary>
        /// 透视范围的位置信息,行数列数起始位置等
        /// </summary>
        private PivotPosition _position = new PivotPosition();
        /// <summary>
        /// 范围类型
        /// </summary>
        private RangeType _rangeType = RangeType.DataRange;
        /// <summary>
        /// Area stamped onto every cell that AddPivotRow creates; it stays HeadArea when the first
        /// constructor is used or when the range type matches no case in the switch.
        /// </summary>
        private PivotArea _pivotArea = PivotArea.HeadArea;
        /// <summary>
        /// 透视范围的数据
        /// </summary>
        private Dictionary<int, PivotRow> _rows = new Dictionary<int, PivotRow>();
        /// <summary>
        /// 单元格位置存储,存储的是此单元格真实位置位置
        /// </summary>
        private Dictionary<string, Tuple<int, int>> _cellPosition = new Dictionary<string, Tuple<int, int>>();


        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="position"></param>
        public PivotRange(PivotPosition position)
        {
            // This constructor builds no cells and leaves the range type at DataRange and the area
            // at HeadArea, so callers fill it later through AddRow or AddCells.
            _position = position;
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="position"></param>
        public PivotRange(PivotPosition position, RangeType rangeType, bool isAutoCreate)
        {
            _position = position;
            _rangeType = rangeType;
            // Each range type maps to the area of the same name, and that area is then copied onto
            // the generated cells.
            switch (rangeType)
            {
                case RangeType.ColumnRange:
                    _pivotArea = PivotArea.ColumnArea;
                    break;
                case RangeType.RowRange:
                    _pivotArea = PivotArea.RowArea;
                    break;
                case RangeType.HeadRange:
                    _pivotArea = PivotArea.HeadArea;
                    break;
                case RangeType.DataRange:
                    _pivotArea = PivotArea.DataArea;
                    break;
                case RangeType.TitleRange:
                    _pivotArea = PivotArea.TitleArea;
                    break;
            }

            // Builds RowCount rows of ColumnCount empty cells with keys 0..RowCount-1, for example
            // a 3x4 position gives rows 0, 1 and 2, each holding columns 0 to 3.
            if (isAutoCreate)
            {
                _rows.Clear();
                _cellPosition.Clear();
                for (int i = 0; i < position.RowCount; i++)
                {
                    // False is passed because RowCount already counts these rows; incrementing it
                    // here would double the count.
                    AddPivotRow(i, false);
                }
            }
        }

        /// <summary>
        /// 范围类型
        /// </summary>
        public RangeType RangeType
        {
            get { return _rangeType; }
            set { _rangeType = value; }
        }
        /// <summary>
        /// 透视范围的范围定位信息
        /// </summary>
        public PivotPosition Position
        {
            get { return _position; }
            set { _position = value; }
        }
        /// <summary>
        /// 透视范围的数据
        /// </summary>
        public Dictionary<int, PivotRow> Rows
        {
            get { return _rows; }
            set { _rows = value; }
        }
        /// <summary>
        /// 存储单元格位置, Key为Tag标签，对应为行列位置
        /// </summary>
        public Dictionary<string, Tuple<int, int>> CellPosition { get => _cellPosition; set => _cellPosition = value; }
        /// <summary>
        /// 取行
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public PivotRow GetRow(int row)
        {
            if (_rows.ContainsKey(row))
            {
                return _rows[row];
            }
            return null;
        }
        /// <summary>
        /// 新增一行
        /// </summary>
        public void AddRow()
        {
            // The new row goes at key RowCount, one past the last row; with RowCount 3 it becomes
            // row 3 and RowCount becomes 4.
            int rc = _position.RowCount;
            AddPivotRow(rc);
        }

        /// <summary>
        /// 增加一行内容
        /// </summary>
        /// <param name="row"></param>
        private void AddPivotRow(int row, bool isAddRowCount = true)
        {
            // One cell is made per column with relative X = column and Y = row. With ColumnCount 0
            // no row entry is created, but RowCount is still incremented when isAddRowCount is
            // true.
            for (int i = 0; i < _position.ColumnCount; i++)
            {
                PivotCell cell = new PivotCell();
                cell.XPosition = i;
                cell.YPosition = row;
                cell.PivotArea = _pivotArea;
                AddCell(cell);
            }

            // Only AddRow and InsertRow increment the count; the auto-create constructor passes
            // false.
            if (isAddRowCount)
            {
                this.Position.RowCount += 1;
            }

        }

        /// <summary>
        /// 插入一行
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public bool InsertRow(int position)
        {
            int rc = _position.RowCount;
            // Only positions below RowCount are accepted, so appending at the end must go through
            // AddRow; InsertRow(RowCount) returns false and changes nothing.
            if (position < rc)
            {
                // Rows are shifted first, then cells are built at the inserted position and
                // RowCount grows by one.
                MoveDownRow(position);
                // After the shift the same PivotRow object is stored under both position and
                // position+1. Removing the key makes AddCell create a fresh PivotRow instead of
                // adding the new cells into the shifted one. For example, with rows 0-2 and an
                // insert at 1, rows 2 and 1 move to keys 3 and 2, key 1 is cleared and rebuilt,
                // and RowCount goes from 3 to 4.
                _rows.Remove(position);
                AddPivotRow(position);
                return true;
            }
            return false;
        }

        public bool DeleteRow(int position)
        {
            int rc = _position.RowCount;
            if (_rows.ContainsKey(position))
            {
                // A tag is dropped only when the map still points at this row, so a tag that was
                // reassigned to a cell on another row keeps its entry.
                foreach (PivotCell cell in _rows[position])
                {
                    if (!cell.IsTotal && GetCellPosition(cell.Tag)?.Item2 == position)
                    {
                        _cellPosition.Remove(cell.Tag);
                    }
                }
                // MoveUpRow overwrites the deleted row with the ones below it and drops the last
                // key, and the count then shrinks to match. For example, rows 0-3 minus row 1
                // leaves rows 0-2.
                MoveUpRow(position);
                _position.RowCount -= 1;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 清除行
        /// </summary>
        /// <param name="row"></param>
        private void RemovePivotRow(int row)
        {

        }

        /// <summary>
        /// 下移一行
        /// </summary>
        /// <param name="row"></param>
        public void MoveDownRow(int row)
        {
            // Descending order moves the highest row first, so each row is copied into a key that
            // has already been vacated and none is overwritten before it is moved.
            List<int> rowKey = _rows.Keys.OrderByDescending(p => p).ToList();
            foreach (int i in rowKey)
            {
                if (i >= row)
                {
                    // Only the reference moves; key i still points at the same row until the next
                    // lower row overwrites it or InsertRow removes it.
                    _rows[i + 1] = _rows[i];

                    for (int j = 0; j < _position.ColumnCount; j++)
                    {
                        if (_rows[i + 1].ContainsKey(j))
                        {
                            // The tag position comes from the loop indices, and every cell present
                            // in the first ColumnCount columns is rewritten, total cells included,
                            // while its YPosition is raised to match the new key.
                            CellPosition[_rows[i + 1][j].Tag] = new Tuple<int, int>(j, i + 1);
                            _rows[i + 1][j].YPosition += 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 上移一行
        /// </summary>
        /// <param name="row"></param>
        public void MoveUpRow(int row)
        {
            // Ascending order pulls each row up from the next key before that key is itself
            // overwritten.
            List<int> rowKey = _rows.Keys.OrderBy(p => p).ToList();
            foreach (int i in rowKey)
            {
                if (i >= row)
                {
                    // The highest key has no row below it, so it is dropped rather than copied;
                    // this is how the row count shrinks by one.
                    if (!_rows.ContainsKey(i + 1))
                    {
                        _rows.Remove(i);
                        continue;
                    }
                    // The row at i+1 is now stored under key i; its cells' tag positions and
                    // YPosition are lowered by one to match.
                    _rows[i] = _rows[i + 1];
                    for (int j = 0; j < _position.ColumnCount; j++)
                    {
                        if (_rows[i].ContainsKey(j))
                        {
                            CellPosition[_rows[i][j].Tag] = new Tuple<int, int>(j, i);
                            _rows[i][j].YPosition -= 1;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 新增单元格，相对于透视范围的绝对位置
        /// </summary>
        /// <param name="cell"></param>
        private void AddCell(PivotCell cell)
        {
            // Absolute position is the relative position plus the block's start; for example
            // StartX 2 and XPosition 3 give XAbsolutePosition 5.
            cell.XAbsolutePosition = cell.XPosition + _position.StartX;
            cell.YAbsolutePosition = cell.YPosition + _position.StartY;

            // A row entry is created on demand the first time a cell is added for that Y.
            if (_rows.ContainsKey(cell.YPosition))
            {
                _rows[cell.YPosition].Add(cell);
            }
            else
            {
                _rows[cell.YPosition] = new PivotRow();
                _rows[cell.YPosition].Add(cell);
            }

            // Total cells are stored in the grid but are not indexed by tag.
            if (!cell.IsTotal)
            {
                _cellPosition[cell.Tag] = new Tuple<int, int>(cell.XPosition, cell.YPosition);
            }
        }

        public void AddCells(List<PivotCell> cells)
        {
            foreach (PivotCell cell in cells)
            {
                AddCell(cell);
            }
        }

        /// <summary>
        /// 设值-单元格,需同步行列扩展与记录单元格位置内容
        /// </summary>
        /// <param name="xPostion"></param>
        /// <param name="yPosition"></param>
        /// <param name="cell"></param>
        public void SetValue(int xPostion, int yPosition, PivotCell cell)
        {
            // The cell is replaced only if the slot already exists. Its tag position is taken from
            // the cell's own XPosition/YPosition, not from the arguments, and absolute positions
            // and area are not set here. The replaced cell's tag entry is not removed from the
            // map.
            if (_rows.ContainsKey(yPosition) && _rows[yPosition].ContainsKey(xPostion))
            {
                _rows[yPosition][xPostion] = cell;

                //此更改与同步
                if (!cell.IsTotal)
                {
                    _cellPosition[cell.Tag] = new Tuple<int, int>(cell.XPosition, cell.YPosition);
                }

            }
        }
        /// <summary>
        /// 设值-值
        /// </summary>
        /// <param name="xPostion"></param>
        /// <param name="yPosition"></param>
        /// <param name="cell"></param>
        /// 
        public void SetValue(int xPostion, int yPosition, string value)
        {
            // This and the following property setters change an existing cell in place and
            // silently do nothing when the row or column is absent.
            if (_rows.ContainsKey(yPosition) && _rows[yPosition].ContainsKey(xPostion))
            {
                _rows[yPosition][xPostion].Value = value;
            }
        }


        /// <summary>
        /// 设值-序号-组织信息改变-是否序号
        /// </summary>
        /// <param name="xPostion"></param>
        /// <param name="yPosition"></param>
        /// <param name="cell"></param>
        /// 
        public void SetCellSeqSign(int xPosition, int yPosition)
        {
            if (_rows.ContainsKey(yPosition) && _rows[yPosition].ContainsKey(xPosition))
            {
                // Sets the flag only; there is no call here that clears it again.
                _rows[yPosition][xPosition].IsSeqNum = true;
            }
        }

        /// <summary>
        /// 设值-公式
        /// </summary>
        /// <param name="xPostion"></param>
        /// <param name="yPosition"></param>
        /// <param name="formula"></param>
        /// 
        public void SetFormula(int xPostion, int yPosition, string formula)
        {
            if (_rows.ContainsKey(yPosition) && _rows[yPosition].ContainsKey(xPostion))
            {
                _rows[yPosition][xPostion].Formula = formula;
            }
        }

        /// <summary>
        /// 设值-升降序公式
        /// </summary>
        /// <param name="xPostion"></param>
        /// <param name="yPosition"></param>
        /// <param name="formula"></param>
        /// 
        public void SetSjFormula(int xPostion, int yPosition, string sjFormula)
        {
            if (_rows.ContainsKey(yPosition) && _rows[yPosition].ContainsKey(xPostion))
            {
                _rows[yPosition][xPostion].SJFormula = sjFormula;
            }
        }

        /// <summary>
        /// 设值-批注
        /// </summary>
        /// <param name="xPostion"></param>
        /// <param name="yPosition"></param>
        /// <param name="note"></param>
        /// 
        public void SetNote(int xPostion, int yPosition, string note)
        {
            if (_rows.ContainsKey(yPosition) && _rows[yPosition].ContainsKey(xPostion))
            {
                _rows[yPosition][xPostion].Note = note;
            }
        }

        /// <summary>
        /// 设值-Tag
        /// </summary>
        /// <param name="xPostion"></param>
        /// <param name="yPosition"></param>
        /// <param name="tag"></param>
        /// 
        public void SetTag(int xPostion, int yPosition, string tag)
        {
            if (_rows.ContainsKey(yPosition) && _rows[yPosition].ContainsKey(xPostion))
            {
                // The new tag is mapped to the given coordinates; any entry under the cell's
                // previous tag stays in the map.
                _rows[yPosition][xPostion].Tag = tag;

                //此更改与同步
                if (!_rows[yPosition][xPostion].IsTotal)
                {
                    _cellPosition[_rows[yPosition][xPostion].Tag] = new Tuple<int, int>(xPostion, yPosition);
                }
            }
        }

        /// <summary>
        /// 设值-合并
        /// </summary>
        /// <param name="xPostion"></param>
        /// <param name="yPosition"></param>
        /// <param name="xSpan"></param>
        /// <param name="ySpan"></param>
        public void SetSpan(int xPostion, int yPosition, int xSpan = 1, int ySpan = 1)
        {
            // A span of 0 is treated as 1, so SetSpan(x, y, 0, 3) stores XSpan 1 and YSpan 3;
            // other values, negatives included, are stored as given.
            if (xSpan == 0)
            {
                xSpan = 1;
            }
            if (ySpan == 0)
            {
                ySpan = 1;
            }

            if (_rows.ContainsKey(yPosition) && _rows[yPosition].ContainsKey(xPostion))
            {
                _rows[yPosition][xPostion].XSpan = xSpan;
                _rows[yPosition][xPostion].YSpan = ySpan;
            }
        }
        /// <summary>
        /// 设值-样式
        /// </summary>
        /// <param name="xPostion"></param>
        /// <param name="yPosition"></param>
        /// <param name="styleName"></param>
        public void SetStyle(int xPostion, int yPosition, string styleName)
        {
            if (_rows.ContainsKey(yPosition) && _rows[yPosition].ContainsKey(xPostion))
            {
                _rows[yPosition][xPostion].StyleName = styleName;
            }
        }
        /// <summary>
        /// 设值-数据类型属性设置-由外部直接赋值
        /// </summary>
        /// <param name="xPostion"></param>
        /// <param name="yPosition"></param>
        /// <param name="itemData"></param>
        public void SetItemData(int xPostion, int yPosition, ItemData itemData)
        {
            if (_rows.ContainsKey(yPosition) && _rows[yPosition].ContainsKey(xPostion))
            {
                // The two fields are copied into the cell's existing ItemDataType object instead
                // of replacing that object.
                _rows[yPosition][xPostion].Property.ItemDataType.Key = itemData.Key;
                _rows[yPosition][xPostion].Property.ItemDataType.DataProperty = itemData.DataProperty;
            }
        }

        /// <summary>
        /// 取单元格值
        /// </summary>
        /// <param name="xPostion"></param>
        /// <param name="yPosition"></param>
        /// <returns></returns>
        public string GetValue(int xPostion, int yPosition)
        {
            // These getters return string.Empty, not null, when the slot does not exist, so a
            // missing cell cannot be told apart from an empty value.
            if (_rows.ContainsKey(yPosition) && _rows[yPosition].ContainsKey(xPostion))
            {
                return _rows[yPosition][xPostion].Value;
            }
            return string.Empty;
        }
        /// <summary>
        /// 取单元格公式
        /// </summary>
        /// <param name="xPostion"></param>
        /// <param name="yPosition"></param>
        /// <returns></returns>
        public string GetFormula(int xPostion, int yPosition)
        {
            if (_rows.ContainsKey(yPosition) && _rows[yPosition].ContainsKey(xPostion))
            {
                return _rows[yPosition][xPostion].Formula;
            }
            return string.Empty;
        }
        /// <summary>
        /// 取单元格名称
        /// </summary>
        /// <param name="xPostion"></param>
        /// <param name="yPosition"></param>
        /// <returns></returns>
        public string GetTag(int xPostion, int yPosition)
        {
            if (_rows.ContainsKey(yPosition) && _rows[yPosition].ContainsKey(xPostion))
            {
                return _rows[yPosition][xPostion].Tag;
            }
            return string.Empty;
        }
        /// <summary>
        /// 取单元格样式
        /// </summary>
        /// <param name="xPostion"></param>
        /// <param name="yPosition"></param>
        /// <returns></returns>
        public string GetStyle(int xPostion, int yPosition)
        {
            if (_rows.ContainsKey(yPosition) && _rows[yPosition].ContainsKey(xPostion))
            {
                return _rows[yPosition][xPostion].StyleName;
            }
            return string.Empty;
        }

        /// <summary>
        /// 通过Key取单元格位置，
        /// </summary>
        /// <param name="key"></param>
        /// <returns>Key存的是Tag标签,值存的是真实的行和列位置</returns>
        public Tuple<int, int> GetCellPosition(string key)
        {
            // Returns null for an unknown tag, which callers such as DeleteRow handle with the
            // null-conditional operator.
            if (_cellPosition.ContainsKey(key))
            {
                return _cellPosition[key];
            }
            return null;
        }

        /// <summary>
        /// 检查单元格位置是否有错
        /// </summary>
        /// <returns></returns>
        public bool CheckErrorCell()
        {
            List<PivotCell> errCell = new List<PivotCell>();
            // Assumes row keys run 0..Count-1 and column keys 0..row.Count-1; a gap makes the
            // dictionary indexer throw. A true result means at least one cell's X/Y differs from
            // its slot.
            for (int i = 0; i < _rows.Count; i++)
            {
                for (int j = 0; j < _rows[i].Count; j++)
                {
                    PivotCell cell = _rows[i][j];
                    if (cell.XPosition != j || cell.YPosition != i)
                    {
                        errCell.Add(cell);
                    }
                }
            }
            return errCell.Count > 0;
        }
        /// <summary>
        /// 取数据单元格
        /// </summary>
        /// <returns></returns>
        public List<PivotCell> GetDataCells()
        {
            List<PivotCell> cells = new List<PivotCell>();
            // Cells come back in dictionary enumeration order, not sorted by row or column.
            foreach (PivotRow row in _rows.Values)
            {
                foreach (PivotCell cell in row)
                {
                    if (!cell.IsTotal)
                    {
                        cells.Add(cell);
                    }
                }
            }
            return cells;
        }

        /// <summary>
        /// 通过绝对位置取单元格
        /// </summary>
        /// <param name="xPosition"></param>
        /// <param name="yPosition"></param>
        /// <returns></returns>
        public PivotCell GetCellByAbsolutePosition(int xPosition, int yPosition)
        {
            // Converts to relative coordinates first; for example, with StartX 3 and StartY 2,
            // absolute (5, 4) reads relative cell (2, 2).
            int xpos = xPosition - this.Position.StartX;
            int ypos = yPosition - this.Position.StartY;
            return GetCell(xpos, ypos);
        }
        /// <summary>
        /// 通过相对位置取单元格
        /// </summary>
        /// <param name="xPostion"></param>
        /// <param name="yPosition"></param>
        /// <returns></returns>
        public PivotCell GetCell(int xPostion, int yPosition)
        {
            // Returns null rather than throwing when either index is outside the stored cells.
            if (_rows.ContainsKey(yPosition) && _rows[yPosition].ContainsKey(xPostion))
            {
                return _rows[yPosition][xPostion];
            }
            return null;
        }

        /// <summary>
        /// Builds a tag-to-cell lookup over the non-total cells, stripping a two-character prefix
        /// from tags that start with 'T' or 'F'.
        /// </summary>
        public Dictionary<string, PivotCell> GetTagCells()
        {
            Dictionary<string, PivotCell> resultCell = new Dictionary<string, PivotCell>();

            foreach (PivotRow row in _rows.Values)
            {
                foreach (PivotCell cell in row)
                {
                    if (!cell.IsTotal)
                    {
                    string tag = cell.Tag;
                    int indexT = cell.Tag.IndexOf('T');
                    int indexF = cell.Tag.IndexOf('F');
                    // A tag starting with 'T' or 'F' loses its first two characters, so "F1AB" is
                    // stored under "AB"; other tags are kept unchanged.
                    if (indexT == 0 || indexF == 0 )
                    {
                        tag = cell.Tag.Substring(2, cell.Tag.Length - 2);
                    }
                    // When two cells end up with the same key, the one enumerated later wins.
                    resultCell[tag] = cell;
                    }
                }
            }
            return resultCell;
        }

        /// <summary>
        /// Produces a diagnostic table with string columns named "0".."ColumnCount-1" and one row
        /// per stored row, read by keys 0..Rows.Count-1.
        /// </summary>
        public DataTable ToDataTable()
        {
            DataTable resultTable = new DataTable();
            //添加列
            for (int i = 0; i < Position.ColumnCount; i++)
            {
                resultTable.Columns.Add(new DataColumn(i.ToString(), typeof(string)));
            }
            for (int i = 0; i < Rows.Count; i++)
            {
                DataRow resultRow = resultTable.NewRow();
                for (int j = 0; j < Rows[i].Count; j++)
                {
                    PivotCell cell = Rows[i][j];
                    // Each cell is rendered as Value_X_Y_XSpan_YSpan; for example value "12" at
                    // column 1, row 0 with 1x1 spans becomes "12_1_0_1_1".
                    resultRow[j.ToString()] = cell.Value + "_" + cell.XPosition + "_" + cell.YPosition + "_" + cell.XSpan + "_" + cell.YSpan;
                }
                resultTable.Rows.Add(resultRow);
            }
            return resultTable;
        }

    }
}
