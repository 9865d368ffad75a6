/*
 * Represents a rectangular range of sheet cells by its inclusive first and last row and column,
 * with helpers to build, grow, move, compare, intersect and subtract ranges. The constructor and
 * SetRowCol swap reversed corners so that row <= row2 and col <= col2 afterwards. The property
 * setters and SetRC methods write one bound without that check. Blocks order by top-left corner
 * and then bottom-right corner, which lets them be kept in a SortedCellBlockArray. Split fills
 * such an array with the pieces of one block that another does not cover.
 */
using Kingdee.BOS.SyveDor.Util;
using System;
namespace Kingdee.BOS.SyveDor.Model
{
	public class CellBlock : IComparable
	{
		/// <summary>
		/// CompareToCell returns this when the cell is neither wholly before, inside nor wholly
		/// after the block.
		/// </summary>
		public static readonly int POSITION_UNSURE = 65535;

		internal int _row;

		internal int _col;

		internal int _row2;

		internal int _col2;

		public int Row
		{
			get
			{
				return this._row;
			}
			set
			{
				this._row = value;
			}
		}

		public int Col
		{
			get
			{
				return this._col;
			}
			set
			{
				this._col = value;
			}
		}

		public int Row2
		{
			get
			{
				return this._row2;
			}
			set
			{
				this._row2 = value;
			}
		}

		public int Col2
		{
			get
			{
				return this._col2;
			}
			set
			{
				this._col2 = value;
			}
		}

		/// <summary>
		/// Bounds are inclusive, so a single-cell block has Width and Height 1.
		/// </summary>
		public int Width
		{
			get
			{
				return this._col2 - this._col + 1;
			}
		}

		public int Height
		{
			get
			{
				return this._row2 - this._row + 1;
			}
		}

		/// <summary>
		/// Protected so that callers build blocks through GetNewCellBlock. Both corners are
		/// normalized here.
		/// </summary>
		protected CellBlock(int row, int col, int row2, int col2)
		{
			this.SetRowCol(row, col, row2, col2);
		}

		public static CellBlock GetNewCellBlock(int row, int col, int row2, int col2)
		{
			return new CellBlock(row, col, row2, col2);
		}

		public static CellBlock GetNewCellBlock(int row, int col)
		{
			return new CellBlock(row, col, row, col);
		}

		public static CellBlock GetNewCellBlock(CellBlock cb)
		{
			return CellBlock.GetNewCellBlock(cb._row, cb._col, cb._row2, cb._col2);
		}

		/// <summary>
		/// Orders each pair independently. For example, (5, 1, 2, 3) stores rows 2 to 5 and columns
		/// 1 to 3.
		/// </summary>
		public void SetRowCol(int row, int col, int row2, int col2)
		{
			if (row <= row2)
			{
				this._row = row;
				this._row2 = row2;
			}
			else
			{
				this._row = row2;
				this._row2 = row;
			}
			if (col <= col2)
			{
				this._col = col;
				this._col2 = col2;
				return;
			}
			this._col = col2;
			this._col2 = col;
		}

		public void SetRowCol(CellBlock src)
		{
			this.SetRowCol(src._row, src._col, src._row2, src._col2);
		}

		/// <summary>
		/// Returns a copy grown just enough to include the given cell and leaves the receiver
		/// unchanged. For a block covering rows 2 to 4, ExtendTo(7, 3) gives rows 2 to 7 with the
		/// same columns.
		/// </summary>
		public CellBlock ExtendTo(int row, int col)
		{
			CellBlock cellBlock = CellBlock.GetNewCellBlock(this);
			if (row < cellBlock._row)
			{
				cellBlock._row = row;
			}
			else
			{
				if (row > cellBlock._row2)
				{
					cellBlock._row2 = row;
				}
			}
			if (col < cellBlock._col)
			{
				cellBlock._col = col;
			}
			else
			{
				if (col > cellBlock._col2)
				{
					cellBlock._col2 = col;
				}
			}
			return cellBlock;
		}

		public CellBlock GetOffsetBlock(int offsetY, int offsetX)
		{
			CellBlock cellBlock = CellBlock.GetNewCellBlock(this);
			cellBlock.Offset(offsetY, offsetX);
			return cellBlock;
		}

		/// <summary>
		/// Addition binds tighter than shift, so this is ((col + col2) &lt;&lt; 16) | (row + row2).
		/// Blocks with the same sums share a value.
		/// </summary>
		public int HashCode()
		{
			return this._col + this._col2 << 16 | this._row + this._row2;
		}

		public new string ToString()
		{
			return KDSheet.GetCellA1Name(this._row, this._col, this._row2, this._col2, false);
		}

		/// <summary>
		/// Compares the first row, then the first column, then the last row, then the last column.
		/// Any object that is not a CellBlock, null included, gets -1.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (this == obj)
			{
				return 0;
			}
			int num = -1;
			if (obj is CellBlock)
			{
				CellBlock cellBlock = (CellBlock)obj;
				int rowOrder = (this._row < cellBlock._row) ? -1 : ((this._row == cellBlock._row) ? 0 : 1);
				num = rowOrder;
				if (rowOrder == 0)
				{
					int colOrder = (this._col < cellBlock._col) ? -1 : ((this._col == cellBlock._col) ? 0 : 1);
					num = colOrder;
					if (colOrder == 0)
					{
						int lastRowOrder = (this._row2 < cellBlock._row2) ? -1 : ((this._row2 == cellBlock._row2) ? 0 : 1);
						num = lastRowOrder;
						if (lastRowOrder == 0)
						{
							num = ((this._col2 < cellBlock._col2) ? -1 : ((this._col2 == cellBlock._col2) ? 0 : 1));
						}
					}
				}
			}
			return num;
		}

		/// <summary>
		/// A null source leaves this block unchanged.
		/// </summary>
		public void Copy(CellBlock src)
		{
			if (src == null)
			{
				return;
			}
			this._row = src._row;
			this._col = src._col;
			this._row2 = src._row2;
			this._col2 = src._col2;
		}

		/// <summary>
		/// Grows this block in place to the bounding rectangle of both blocks. The argument must
		/// not be null.
		/// </summary>
		public void Union(CellBlock block)
		{
			if (this._row > block._row)
			{
				this._row = block._row;
			}
			if (this._col > block._col)
			{
				this._col = block._col;
			}
			if (this._row2 < block._row2)
			{
				this._row2 = block._row2;
			}
			if (this._col2 < block._col2)
			{
				this._col2 = block._col2;
			}
		}

		/// <summary>
		/// bRow selects the row bound when true and the column bound when false, which lets one
		/// code path handle either axis.
		/// </summary>
		public int GetRC(bool bRow)
		{
			if (!bRow)
			{
				return this._col;
			}
			return this._row;
		}

		public void SetRC(bool bRow, int rc)
		{
			if (bRow)
			{
				this._row = rc;
				return;
			}
			this._col = rc;
		}

		public int GetRC2(bool bRow)
		{
			if (!bRow)
			{
				return this._col2;
			}
			return this._row2;
		}

		public void SetRC2(bool bRow, int rc)
		{
			if (bRow)
			{
				this._row2 = rc;
				return;
			}
			this._col2 = rc;
		}

		/// <summary>
		/// Moves the block without changing its size. No range check is done, so the bounds can end
		/// up outside the sheet.
		/// </summary>
		public void Offset(int deltRow, int deltCol)
		{
			this._row += deltRow;
			this._row2 += deltRow;
			this._col += deltCol;
			this._col2 += deltCol;
		}

		public bool IsSingleCell()
		{
			return this._row == this._row2 && this._col == this._col2;
		}

		public bool IsFirstCell(int row, int col)
		{
			return this._row == row && this._col == col;
		}

		/// <summary>
		/// True for cells on the outer ring: on the first or last row within the column span, or on
		/// the first or last column within the row span.
		/// </summary>
		public bool IsBorderCell(int row, int col)
		{
			return (row == this._row || row == this._row2) ? (col >= this._col && col <= this._col2) : ((col == this._col || col == this._col2) && (row >= this._row && row <= this._row2));
		}

		/// <summary>
		/// A full-row block spans every column from 0 to COL_MAX. IsCol is the same test for rows,
		/// and a block that passes both covers the whole sheet.
		/// </summary>
		public bool IsRow()
		{
			return this._col == 0 && this._col2 == KDSheet.COL_MAX;
		}

		public bool IsCol()
		{
			return this._row == 0 && this._row2 == KDSheet.ROW_MAX;
		}

		public bool NotRowCol()
		{
			return !this.IsRow() && !this.IsCol();
		}

		public bool IsWholeSheet()
		{
			return this.IsRow() && this.IsCol();
		}

		public bool IsVParallel(CellBlock block)
		{
			return this._col == block.Col && this._col2 == block.Col2;
		}

		public bool IsHParallel(CellBlock block)
		{
			return this._row == block.Row && this._row2 == block.Row2;
		}

		public bool Contains(int row, int col)
		{
			return row >= this._row && row <= this._row2 && col >= this._col && col <= this._col2;
		}

		public bool Contains(CellBlock block)
		{
			return block._row >= this._row && block._row2 <= this._row2 && block._col >= this._col && block._col2 <= this._col2;
		}

		/// <summary>
		/// Tests for cells strictly inside, so cells on the border return false and a block less
		/// than three wide or high has no inner cells.
		/// </summary>
		public bool IsInner(int row, int col)
		{
			return row > this._row && row < this._row2 && col > this._col && col < this._col2;
		}

		public bool ContainsRow(int row)
		{
			return row >= this._row && row <= this._row2;
		}

		public bool ContainsRow(CellBlock cb)
		{
			return this._row <= cb._row && this._row2 >= cb._row2;
		}

		public bool ContainsCol(int col)
		{
			return col >= this._col && col <= this._col2;
		}

		public bool ContainsCol(CellBlock cb)
		{
			return this._col <= cb._col && this._col2 >= cb._col2;
		}

		/// <summary>
		/// Works on inclusive bounds, so blocks that only share an edge row or column still
		/// intersect.
		/// </summary>
		public bool IsIntersect(CellBlock cb)
		{
			return this._row <= cb._row2 && this._col <= cb._col2 && this._row2 >= cb._row && this._col2 >= cb._col;
		}

		public bool IsIntersect(int row, int col, int row2, int col2)
		{
			return this._row <= row2 && this._col <= col2 && this._row2 >= row && this._col2 >= col;
		}

		/// <summary>
		/// When yDir is true, tests whether this block covers every column of cb and starts at or
		/// above cb's last row. When yDir is false, it runs the same test with rows and columns
		/// swapped.
		/// </summary>
		public bool IsImpact(CellBlock cb, bool yDir)
		{
			if (!yDir)
			{
				return this._col <= cb._col2 && this._row <= cb._row && this._row2 >= cb._row2;
			}
			return this._row <= cb._row2 && this._col <= cb._col && this._col2 >= cb._col2;
		}

		public CellBlock GetSubBlock(CellBlock block)
		{
			return this.GetSubBlock(block._row, block._col, block._row2, block._col2);
		}

		/// <summary>
		/// Returns the overlapping rectangle as a new block, or null when the two do not intersect.
		/// For example, rows 1 to 5 against rows 3 to 8 give rows 3 to 5.
		/// </summary>
		public CellBlock GetSubBlock(int row, int col, int row2, int col2)
		{
			CellBlock result = null;
			if (this.IsIntersect(row, col, row2, col2))
			{
				result = new CellBlock(Math.Max(this._row, row), Math.Max(this._col, col), Math.Min(this._row2, row2), Math.Min(this._col2, col2));
			}
			return result;
		}

		/// <summary>
		/// SetRowCol keeps bounds ordered, but the property setters and SetRC methods do not, so a
		/// reversed pair can exist.
		/// </summary>
		public bool IsRowColReversed()
		{
			return this._row > this._row2 || this._col > this._col2;
		}

		public bool IsRowColInvalid()
		{
			return this._row < 0 || this._row > KDSheet.ROW_MAX || this._col < 0 || this._col > KDSheet.COL_MAX || this._row2 < 0 || this._row2 > KDSheet.ROW_MAX || this._col2 < 0 || this._col2 > KDSheet.COL_MAX;
		}

		/// <summary>
		/// Places a cell relative to the block. It returns 1 if the cell is before the block (above
		/// it and not right of its first column, or within its rows and left of it), 0 if inside,
		/// and -1 if after (the mirror case). Otherwise it returns POSITION_UNSURE. For rows and
		/// columns 2 to 4, (1, 1) gives 1, (3, 5) gives -1 and (1, 5) gives POSITION_UNSURE.
		/// </summary>
		public int CompareToCell(int row, int col)
		{
			int result = CellBlock.POSITION_UNSURE;
			if (row < this._row)
			{
				if (col <= this._col)
				{
					result = 1;
				}
			}
			else
			{
				if (row > this._row2)
				{
					if (col >= this._col2)
					{
						result = -1;
					}
				}
				else
				{
					if (col < this._col)
					{
						result = 1;
					}
					else
					{
						if (col > this._col2)
						{
							result = -1;
						}
						else
						{
							result = 0;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Subtracts this block from dst. If dst lies wholly inside, nothing is added. If the
		/// blocks do not meet, dst itself is inserted and false is returned. Otherwise the
		/// uncovered pieces are inserted. The result is true whenever the blocks overlap.
		/// </summary>
		public bool Split(CellBlock dst, SortedCellBlockArray result)
		{
			bool result2;
			if (this.Contains(dst))
			{
				result2 = true;
			}
			else
			{
				if (!dst.IsIntersect(this))
				{
					result.Insert(dst);
					result2 = false;
				}
				else
				{
					this.SplitForIntersect(dst, result);
					result2 = true;
				}
			}
			return result2;
		}

		/// <summary>
		/// Branches on whether this block starts at or before dst in columns and rows, then on
		/// whether it ends before dst. It inserts up to four non-overlapping pieces of dst: a band
		/// above, strips left and right within this block's rows, and a band below. For this block
		/// at rows 0-2, columns 0-2 and dst at rows 1-4, columns 1-4, it inserts rows 1-2, columns
		/// 3-4 and rows 3-4, columns 1-4.
		/// </summary>
		private void SplitForIntersect(CellBlock dst, SortedCellBlockArray result)
		{
			if (this._col <= dst._col && this._row <= dst._row)
			{
				if (this._col2 < dst._col2)
				{
					if (this._row2 < dst._row2)
					{
						result.Insert(CellBlock.GetNewCellBlock(dst._row, this._col2 + 1, this._row2, dst._col2));
						result.Insert(CellBlock.GetNewCellBlock(this._row2 + 1, dst._col, dst._row2, dst._col2));
					}
					else
					{
						result.Insert(CellBlock.GetNewCellBlock(dst._row, this._col2 + 1, dst._row2, dst._col2));
					}
				}
				else
				{
					result.Insert(CellBlock.GetNewCellBlock(this._row2 + 1, dst._col, dst._row2, dst._col2));
				}
			}
			else
			{
				// In this branch the block starts right of dst's first column, so every case
				// produces a strip to its left.
				if (this._row <= dst._row)
				{
					if (this._col2 < dst._col2)
					{
						if (this._row2 < dst._row2)
						{
							result.Insert(CellBlock.GetNewCellBlock(dst._row, dst._col, this._row2, this._col - 1));
							result.Insert(CellBlock.GetNewCellBlock(dst._row, this._col2 + 1, this._row2, dst._col2));
							result.Insert(CellBlock.GetNewCellBlock(this._row2 + 1, dst._col, dst._row2, dst._col2));
						}
						else
						{
							result.Insert(CellBlock.GetNewCellBlock(dst._row, dst._col, dst._row2, this._col - 1));
							result.Insert(CellBlock.GetNewCellBlock(dst._row, this._col2 + 1, dst._row2, dst._col2));
						}
					}
					else
					{
						if (this._row2 < dst._row2)
						{
							result.Insert(CellBlock.GetNewCellBlock(dst._row, dst._col, this._row2, this._col - 1));
							result.Insert(CellBlock.GetNewCellBlock(this._row2 + 1, dst._col, dst._row2, dst._col2));
						}
						else
						{
							result.Insert(CellBlock.GetNewCellBlock(dst._row, dst._col, dst._row2, this._col - 1));
						}
					}
				}
				else
				{
					// In this branch the block starts below dst's first row, so every case first
					// produces a band above it.
					if (this._col <= dst._col)
					{
						if (this._col2 < dst._col2)
						{
							if (this._row2 < dst._row2)
							{
								result.Insert(CellBlock.GetNewCellBlock(dst._row, dst._col, this._row - 1, dst._col2));
								result.Insert(CellBlock.GetNewCellBlock(this._row, this._col2 + 1, this._row2, dst._col2));
								result.Insert(CellBlock.GetNewCellBlock(this._row2 + 1, dst._col, dst._row2, dst._col2));
							}
							else
							{
								result.Insert(CellBlock.GetNewCellBlock(dst._row, dst._col, this._row - 1, dst._col2));
								result.Insert(CellBlock.GetNewCellBlock(this._row, this._col2 + 1, dst._row2, dst._col2));
							}
						}
						else
						{
							if (this._row2 < dst._row2)
							{
								result.Insert(CellBlock.GetNewCellBlock(dst._row, dst._col, this._row - 1, dst._col2));
								result.Insert(CellBlock.GetNewCellBlock(this._row2 + 1, dst._col, dst._row2, dst._col2));
							}
							else
							{
								result.Insert(CellBlock.GetNewCellBlock(dst._row, dst._col, this._row - 1, dst._col2));
							}
						}
					}
					else
					{
						if (this._col2 < dst._col2)
						{
							if (this._row2 < dst._row2)
							{
								result.Insert(CellBlock.GetNewCellBlock(dst._row, dst._col, this._row - 1, dst._col2));
								result.Insert(CellBlock.GetNewCellBlock(this._row, dst._col, this._row2, this._col - 1));
								result.Insert(CellBlock.GetNewCellBlock(this._row, this._col2 + 1, this._row2, dst._col2));
								result.Insert(CellBlock.GetNewCellBlock(this._row2 + 1, dst._col, dst._row2, dst._col2));
							}
							else
							{
								result.Insert(CellBlock.GetNewCellBlock(dst._row, dst._col, this._row - 1, dst._col2));
								result.Insert(CellBlock.GetNewCellBlock(this._row, dst._col, dst._row2, this._col - 1));
								result.Insert(CellBlock.GetNewCellBlock(this._row, this._col2 + 1, dst._row2, dst._col2));
							}
						}
						else
						{
							if (this._row2 < dst._row2)
							{
								result.Insert(CellBlock.GetNewCellBlock(dst._row, dst._col, this._row - 1, dst._col2));
								result.Insert(CellBlock.GetNewCellBlock(this._row2 + 1, dst._col, dst._row2, dst._col2));
								result.Insert(CellBlock.GetNewCellBlock(this._row, dst._col, this._row2, this._col - 1));
							}
							else
							{
								result.Insert(CellBlock.GetNewCellBlock(dst._row, dst._col, this._row - 1, dst._col2));
								result.Insert(CellBlock.GetNewCellBlock(this._row, dst._col, dst._row2, this._col - 1));
							}
						}
					}
				}
			}
		}
	}
}
