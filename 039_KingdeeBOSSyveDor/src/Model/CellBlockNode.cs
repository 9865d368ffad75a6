/*
 * An expression node for a rectangular range on one sheet. It combines CellBlock coordinates with
 * bit flags that mark which of the four edges are absolute and whether the block is a range
 * parameter. Action registers the owning formula as a dependent and, while calculation is enabled,
 * brings the referenced cells up to date before pushing a value. Decode and GetBlockName write the
 * range back as A1-style or row/column text, relative to an owner cell or block. _refs holds the
 * formula, or sorted array of formulas, that Queue marks for recalculation.
 */
using System;
using System.Text;
using Kingdee.BOS.SyveDor.Expr;
using Kingdee.BOS.SyveDor.Util;
namespace Kingdee.BOS.SyveDor.Model
{
   /// <summary>
   /// 同一sheet的block
   /// </summary>
   public class CellBlockNode : CellBlock, IExprNode
   {
      /// <summary>
      /// Each flag is its own bit so flags combine with |; ABS_All is 1|2|4|8 = 15.
      /// </summary>
      public static int ABS_Row = 1;
      public static int ABS_Col = 2;
      public static int ABS_Row2 = 4;
      public static int ABS_Col2 = 8;
      public static int Param_Range = 16;//block参数
      public static int ABS_All = ABS_Row | ABS_Col | ABS_Row2 | ABS_Col2;
      protected KDSheet _sheet;
      /// <summary>
      /// Either one ICalculable or a SortedObjectArray of them; Queue picks the cast according to
      /// which it is.
      /// </summary>
      private object _refs;
      protected int _flags;
      public static CellBlockNode GetNewBlock(KDSheet sheet, int row, int col, int row2, int col2, int flags)
      {
         return new CellBlockNode(sheet, row, col, row2, col2, flags);
      }
      public static CellBlockNode GetNewBlock(CellBlockNode cb)
      {
         CellBlockNode block = GetNewBlock(cb._sheet, cb._row, cb._col, cb._row2, cb._col2, cb._flags);
         // The new block shares the same _refs object rather than a duplicate.
         block._refs = cb._refs;
         return block;
      }
      /// <summary>
      /// Example: GetAbsFlags(true, false, false, true) returns 1|8 = 9.
      /// </summary>
      public static int GetAbsFlags(bool absRow, bool absCol, bool absRow2, bool absCol2)
      {
         int rst = 0;
         if (absRow)
            rst |= ABS_Row;
         if (absCol)
            rst |= ABS_Col;
         if (absRow2)
            rst |= ABS_Row2;
         if (absCol2)
            rst |= ABS_Col2;
         return rst;
      }
      protected CellBlockNode(KDSheet sheet, int row, int col, int row2, int col2, int flags)
          : base(row, col, row2, col2)
      {
         this._sheet = sheet;
         this._flags = flags;
      }
      public void SetFlag(int flag, bool set)
      {
         // Clearing uses & ~flag so other bits survive; flags 15 with SetFlag(ABS_Col, false)
         // becomes 13.
         if (set)
            _flags |= flag;
         else
            _flags &= ~flag;
      }
      public bool GetFlag(int flag)
      {
         return (_flags & flag) != 0;
      }
      public void CopyFrom(CellBlockNode src)
      {
         Copy(src);
         // The coordinates are copied before this check, so only _refs and _flags depend on src
         // being non-null.
         if (src == null)
            return;
         _refs = src._refs;
         _flags = src._flags;
      }
      public CellBlockNode GetOffsetCopy(int offsetY, int offsetX)
      {
         CellBlockNode block = GetNewBlock(this);
         // Absolute edges keep their value and relative edges move. For example, rows 2..5 with
         // only ABS_Row set and offsetY 3 become rows 2..8.
         block.Row = GetFlag(ABS_Row) ? _row : _row + offsetY;
         block.Row2 = GetFlag(ABS_Row2) ? _row2 : _row2 + offsetY;
         block.Col = GetFlag(ABS_Col) ? _col : _col + offsetX;
         block.Col2 = GetFlag(ABS_Col2) ? _col2 : _col2 + offsetX;
         return block;
      }
      public bool Equals(object obj)
      {
         if (this == obj)
            return true;
         if (obj is CellBlockNode)
         {
            CellBlockNode block = (CellBlockNode)obj;
            // Sheets are compared by reference, and coordinates by the base class.
            return (object)this._sheet == (object)block._sheet && base.Equals(block);
         }
         return false;
      }
      public int CompareTo(object obj)
      {
         // Blocks at the same position are ordered by their flag value. If the base comparison
         // returns 0 for an object that is not a CellBlockNode, this node is placed first.
         int retVal = base.CompareTo(obj);
         if (retVal == 0)
         {
            if (obj is CellBlockNode)
            {
               CellBlockNode b = (CellBlockNode)obj;
               retVal = _flags > b._flags ? 1 : _flags < b._flags ? -1 : 0;
            }
            else
               retVal = -1;
         }
         return retVal;
      }
      public string ToString()
      {
         return Decode(_sheet, null);
      }
      /// <summary>
      /// 返回表达式化元素的类型
      /// </summary>
      public int GetCustomType()
      {
         return 7;
      }
      /// <summary>
      /// 求值
      /// </summary>
      public void Action(Dependents.ExprOPStack stack, object exprOwner)
      {
         Variant result;
         // A reversed or invalid range, or a disposed sheet, yields a bad-cell-reference error
         // with type code 13.
         if (this.IsRowColReversed() || this.IsRowColInvalid() || this._sheet.IsDisposed())
         {
            result = new Variant(new SyntaxErrorException(ExprErr.BadCellRef), 13);
         }
         else
         {
            InnerHelper.setDependent(_sheet, (ICalculable)exprOwner, this);
            // While calculation is enabled, each content cell in the block is visited in ascending
            // order and recalculated through CalcReferTo before its value is read. A
            // circular-reference error in any cell is rethrown as the wrapped
            // SyntaxErrorException, which ends evaluation.
            if (this._sheet.IsEnableCalculation()) //处于计算环境中
            {
               Dependents deps = InnerHelper.getDeps(_sheet);
               ICellsIterator it = this._sheet.GetCellsIterator(this, KDSheet.ASCENT, KDSheet.CONTENT);
               while (it.MoveNext())
               {
                  KDCell cell = (KDCell)it.Current;
                  deps.CalcReferTo(cell);
                  Variant ret = cell.getValue();
                  if (ret.IsCircleError())
                  {
                     throw (SyntaxErrorException)ret.GetValue();
                  }
               }
            }
            // A single cell that is not flagged as a range parameter evaluates to that cell's
            // value, or to nullVariant when GetCell returns null. Anything else is pushed as the
            // node itself with type code 14.
            if (!this.GetFlag(CellBlockNode.Param_Range) && this.IsSingleCell())
            {
               //单cell
               KDCell cell = this._sheet.GetCell(this._row, this._col, false);
               result = cell != null ? cell.GetValue() : Variant.nullVariant;
            }
            else
               result = new Variant(this, 14);
         }
         stack.Push(result);
      }
      /// <summary>
      /// 反编译该久久元素,得到对应的表达式表示
      /// </summary>
      public string GetBlockName(bool bA1Style, CellBlock block)
      {
         // With no base block, row 0 and column 0 are used as the base.
         int baseRow = block == null ? 0 : block.Row;
         int baseCol = block == null ? 0 : block.Col;
         return this.GetBlockName(bA1Style, baseRow, baseCol);
      }
      /// <summary>
      /// 反编译该久久元素,得到对应的表达式表示
      /// </summary>
      public string GetBlockName(bool bA1Style, KDCell cll)
      {
         int baseRow = cll == null ? 0 : cll.Row;
         int baseCol = cll == null ? 0 : cll.Col;
         return this.GetBlockName(bA1Style, baseRow, baseCol);
      }
      private string GetBlockName(bool bA1Style, int baseRow, int baseCol)
      {
         StringBuilder buff = new StringBuilder();
         bool isRow = this.IsRow();
         bool isCol = this.IsCol();
         // In A1 style the base position is ignored and the column part comes before the row part.
         // A whole-row block omits the column part and a whole-column block omits the row part.
         if (bA1Style)
         {
            if (!isRow)
               buff.Append(KDSheet.GetColumnName(_col, 0, true, GetFlag(CellBlockNode.ABS_Col)));
            if (!isCol)
               buff.Append(KDSheet.GetRowName(_row, 0, true, GetFlag(CellBlockNode.ABS_Row)));
            // The colon and second corner are written only for blocks larger than one cell.
            if (!IsSingleCell())
            {
               buff.Append(':');
               if (!isRow)
                  buff.Append(KDSheet.GetColumnName(_col2, 0, true, GetFlag(CellBlockNode.ABS_Col2)));
               if (!isCol)
                  buff.Append(KDSheet.GetRowName(_row2, 0, true, GetFlag(CellBlockNode.ABS_Row2)));
            }

         }
         else
         {
            // In the other style rows come first, and each part is named relative to baseRow and
            // baseCol unless its absolute flag is set.
            if (!isCol)
               buff.Append(KDSheet.GetRowName(_row, baseRow, false, GetFlag(CellBlockNode.ABS_Row)));
            if (!isRow)
               buff.Append(KDSheet.GetColumnName(_col, baseCol, false, GetFlag(CellBlockNode.ABS_Col)));
            if (!IsSingleCell())
            {
               buff.Append(':');
               if (!isCol)
                  buff.Append(KDSheet.GetRowName(_row2, baseRow, false, GetFlag(CellBlockNode.ABS_Row2)));
               if (!isRow)
                  buff.Append(KDSheet.GetColumnName(_col2, baseCol, false, GetFlag(CellBlockNode.ABS_Col2)));
            }
         }
         return buff.ToString();
      }
      /// <summary>
      /// 反编译该久久元素,得到对应的表达式表示
      /// </summary>
      public string Decode(object exprDomain, object owner)
      {
         if (this.IsRowColReversed() || this.IsRowColInvalid())
         {
            return ExprErr.getString(ExprErr.BadCellRef);
         }
         StringBuilder buff = new StringBuilder();
         // A disposed sheet writes '#REF'! and a sheet other than exprDomain writes its SyntaxName
         // and '!'. A reference to the domain's own sheet gets no prefix.
         if (this._sheet.IsDisposed())
         {
            buff.Append("'#REF'!");
         }
         else if (!this._sheet.Equals(exprDomain))
         {
            buff.Append(_sheet.SyntaxName);
            buff.Append('!');
         }
         bool bA1Style = InnerHelper.getDeps(_sheet).IsA1Style;
         // A block whose four edges are all absolute does not depend on the owner, so base 0,0 is
         // used. Otherwise the owner cell or block gives the base, and any other owner falls back
         // to 0,0.
         if ((this._flags & CellBlockNode.ABS_All) == CellBlockNode.ABS_All)
         {
            buff.Append(GetBlockName(bA1Style, (KDCell)null));
         }
         else if (owner is KDCell)
         {
            buff.Append(GetBlockName(bA1Style, (KDCell)owner));
         }
         else if (owner is CellBlock)
         {
            buff.Append(GetBlockName(bA1Style, (CellBlock)owner));
         }
         else
         {
            buff.Append(GetBlockName(bA1Style, (KDCell)null));
         }
         return buff.ToString();
      }
      public Object GetRefs()
      {
         return _refs;
      }
      public void SetRefs(Object refs)
      {
         this._refs = refs;
      }
      public KDSheet Sheet
      {
         get
         {
            return _sheet;
         }
         set
         {
            _sheet = value;
         }
      }
      public void Queue(bool updateFormula)
      {
         Dependents deps = InnerHelper.getDeps(_sheet);
         // Each referencing formula is flagged for recalculation and then queued. _refs must be
         // non-null here, because a null value goes to the array branch and arr.Size is read.
         if (_refs is ICalculable)
         {
            var calc = (ICalculable)_refs;
            calc.SetNeedRecalc(true);
            deps.Queue(calc, true, updateFormula);
         }
         else
         {
            SortedObjectArray arr = (SortedObjectArray)_refs;
            for (int i = 0, ilen = arr.Size; i < ilen; i++)
            {
               var calc = (ICalculable)arr.GetAt(i);
               calc.SetNeedRecalc(true);
               deps.Queue(calc, true, updateFormula);
            }
         }
      }
   }
}
