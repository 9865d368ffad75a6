/*
 * A cell range reference that spans a run of consecutive sheets, from _sheet to _sheet2 in
 * workbook order, reusing the row and column bounds and absolute flags of CellBlockNode.
 * getNewBlock puts the two sheets in order, so every loop over sheet indices runs from the lower
 * index up to the higher one. Evaluation pushes either an error value or the node itself onto the
 * expression stack. Decode turns the node back into 'First:Last'! text followed by the range name.
 */
using System;
using System.Text;
using Kingdee.BOS.SyveDor.Expr;
using Kingdee.BOS.SyveDor.Util;
namespace Kingdee.BOS.SyveDor.Model
{
   /// <summary>
   /// 多张sheet单元格范围，专用于统计公式，说明略
   /// </summary>
   public class CellBlock3DNode : CellBlockNode
   {
      /// <summary>
      /// Last sheet of the span; the inherited _sheet is the first one.
      /// </summary>
      private KDSheet _sheet2;
      /// <summary>
      /// Private, so instances are built through getNewBlock, which orders the two sheets first.
      /// </summary>
      private CellBlock3DNode(KDSheet sheet, KDSheet sheet2, int row, int col, int row2, int col2, int flags)
          : base(sheet, row, col, row2, col2, flags)
      {
         this._sheet = sheet;
         this._sheet2 = sheet2;
      }
      public static CellBlock3DNode getNewBlock(KDSheet sheet, KDSheet sheet2, int row, int col, int row2, int col2, int flags)
      {
         GARTEDORWorkBook b = sheet.Book;
         // Sheets are placed by their position in the book, looked up by name. For example, sheets
         // at positions 3 and 1 are swapped and stored as 1 then 3, so the index of _sheet never
         // exceeds that of _sheet2.
         if (b.GetSheetIndexByName(sheet.SheetName) > b.GetSheetIndexByName(sheet2.SheetName))
         {
            KDSheet sh = sheet; // swap
            sheet = sheet2;
            sheet2 = sh;
         }
         return new CellBlock3DNode(sheet, sheet2, row, col, row2, col2, flags);
      }
      public KDSheet getSheet2()
      {
         return _sheet2;
      }
      public bool containsSheet(KDSheet sheet)
      {
         // Checking the two end sheets by reference first avoids the name lookups.
         if ((object)sheet == (object)_sheet || (object)sheet == (object)_sheet2)
            return true;
         GARTEDORWorkBook b = _sheet.Book;
         int idx2 = b.GetSheetIndexByName(_sheet.SheetName);
         int idx = idx2;
         int idx3 = b.GetSheetIndexByName(_sheet2.SheetName);
         // Every position from the first sheet to the last is checked, both ends included; with
         // ends at 1 and 3, the sheets at 1, 2 and 3 all match.
         for (; idx <= idx3; idx = idx + 1)
         {
            if ((object)b.GetSheet(idx) == (object)sheet)
            {
               return true;
            }
         }
         return false;
      }
      public int CompareTo(object obj)
      {
         if ((object)this == obj)
            return 0;
         int p = -1;
         // Nodes are ordered by first sheet, then last sheet, then the inherited block comparison;
         // any object that is not a CellBlock3DNode gives -1.
         if (obj is CellBlock3DNode)
         {
            CellBlock3DNode block = (CellBlock3DNode)obj;
            p = this._sheet.CompareTo(block._sheet);
            if (p == 0)
            {
               p = this._sheet2.CompareTo(block._sheet2);
               if (p == 0)
               {
                  p = base.CompareTo(block);
               }
            }
         }
         return p;
      }
      public void Action(Dependents.ExprOPStack stack, object exprOwner)
      {
         Variant result = null;
         // A reversed or invalid row or column range becomes a bad-cell-reference error variant
         // with type code 13.
         if (this.IsRowColReversed() || this.IsRowColInvalid())
         {
            result = new Variant(new SyntaxErrorException(ExprErr.BadCellRef), 13);
         }
         else
         {
            GARTEDORWorkBook b = this._sheet.Book;
            // exprOwner is cast to ICalculable, so an owner that does not implement it throws
            // InvalidCastException.
            Kingdee.BOS.SyveDor.Util.InnerHelper.setDependent(b, (ICalculable)exprOwner, this);
            Dependents deps = InnerHelper.getDeps(b);
            int i = b.GetSheetIndexByName(_sheet.SheetName);
            int n = b.GetSheetIndexByName(_sheet2.SheetName);
            for (; i <= n; i++)
            {
               KDSheet sh = b.GetSheet(i);
            }
            // On success the node itself is pushed as a range value with type code 14.
            result = new Variant(this, 14);
         }
         stack.Push(result);
      }
      public string Decode(object exprDomain, object owner)
      {
         if (this.IsRowColReversed() || this.IsRowColInvalid())
         {
            return ExprErr.getString(ExprErr.BadCellRef);
         }
         // When both ends are the same sheet, the single-sheet text from the base class is used.
         if ((object)this._sheet == (object)this._sheet2)
            return base.Decode(exprDomain, owner);
         StringBuilder buff = new StringBuilder();
         buff.Append('\'');
         buff.Append(this._sheet.SheetName);
         buff.Append(':');
         buff.Append(this._sheet2.SheetName);
         buff.Append("'!");
         // Only when _flags is exactly ABS_All is the name written without a base cell; otherwise
         // it is written relative to the owning cell, and an owner that is not a KDCell yields
         // #REF!.
         if (this._flags == CellBlockNode.ABS_All)
         {
            buff.Append(base.GetBlockName(InnerHelper.getDeps(_sheet).IsA1Style, (KDCell)null));
         }
         else if (owner is KDCell)
         {
            buff.Append(GetBlockName(InnerHelper.getDeps(_sheet).IsA1Style, (KDCell)owner));
         }
         else
         {
            buff.Append("#REF!");
         }
         return buff.ToString();
      }
   }
}
