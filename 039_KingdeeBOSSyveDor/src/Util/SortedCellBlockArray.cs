/*
 * A sorted array of CellBlock objects that keeps summary state next to the base SortedObjectArray.
 * That state is the bounding block of all entries, whether any two entries intersect, and counts
 * of whole-row, whole-column and ordinary blocks. The lowercase insert and removeByPos wrap the
 * base Insert and RemoveByPos to keep this state current, so additions and removals need to go
 * through them. MergeSelf and Split work in three static scratch arrays, so calls to them must not
 * overlap.
 */
using System;
using Kingdee.BOS.SyveDor.Expr;
using Kingdee.BOS.SyveDor.Model;
namespace Kingdee.BOS.SyveDor.Util
{
   /// <summary>
   /// 有序Block数组: 包括单元格Block,行Block,列Block
   /// </summary>
   public class SortedCellBlockArray : SortedObjectArray
   {
      /// <summary>
      /// Null while the array is empty; created from the first inserted block.
      /// </summary>
      protected CellBlock _bounds;
      protected bool _overlapped = false;
      protected int _rowCount = 0;
      /// <summary>
      /// A block that is both a whole row and a whole column adds to both _rowCount and _colCount.
      /// </summary>
      protected int _colCount = 0;
      protected int _cellCount = 0;
      public SortedCellBlockArray()
      {
         _bounds = null;
      }
      /// <summary>
      /// Scratch arrays shared by MergeSelf and Split; each use clears or overwrites them first.
      /// </summary>
      private static readonly SortedCellBlockArray bufResult = new SortedCellBlockArray();
      private static readonly SortedCellBlockArray compResult = new SortedCellBlockArray();
      private static readonly SortedCellBlockArray remainResult = new SortedCellBlockArray();
      /// <summary>
      /// 返回本数组的一份拷贝
      /// </summary>
      public SortedCellBlockArray getCopy()
      {
         SortedCellBlockArray sa = new SortedCellBlockArray();
         // Blocks and bounds are new copies; an empty source gives an empty array whose bounds
         // stay null.
         if (this._count > 0)
         {
            for (int i = 0; i < this._count; i++)
            {
               sa.insert(CellBlock.GetNewCellBlock(GetBlock(i)));
            }
            sa._bounds = CellBlock.GetNewCellBlock(this._bounds);
         }
         return sa;
      }
      public void CopyFrom(SortedCellBlockArray sa)
      {
         if (sa._array != null)
         {
            // Array.Copy copies references, so both arrays share the same CellBlock objects; only
            // the bounds are cloned.
            _array = new object[sa._array.Length];
            Array.Copy(sa._array, 0, this._array, 0, sa._count);
         }
         if (sa._bounds != null)
            _bounds = CellBlock.GetNewCellBlock(sa._bounds);
         _cellCount = sa._cellCount;
         _colCount = sa._colCount;
         _count = sa._count;
         _overlapped = sa._overlapped;
         _rowCount = sa._rowCount;
      }
      /// <summary>
      /// 按照指定的偏移值偏移所有的block
      /// </summary>
      public void Offset(int deltRow, int deltCol)
      {
         // Bounds are shifted by the same delta so they still enclose every block. The empty case
         // is skipped because _bounds is null then.
         if (this._count > 0)
         {
            for (int i = 0; i < this._count; i++)
               GetBlock(i).Offset(deltRow, deltCol);
            _bounds.Offset(deltRow, deltCol);
         }
      }
      /// <summary>
      /// 返回包含所有block的最小block
      /// </summary>
      public CellBlock GetBounds()
      {
         // Returns a copy, so callers can change it without affecting this array.
         return CellBlock.GetNewCellBlock(_bounds);
      }
      /// <summary>
      /// 获取本数组中所有被给定block包含的block
      /// </summary>
      public SortedCellBlockArray getContainedBlocks(CellBlock block)
      {
         var retArray = new SortedCellBlockArray();
         for (int i = 0; i < this._count; i++)
         {
            CellBlock b = (CellBlock)this._array[i];
            // The matching entries themselves are inserted, not copies.
            if (block.Contains(b))
               retArray.insert(b);
         }
         return retArray;
      }
      /// <summary>
      /// 获取本数组中所有被给定block包含的block
      /// </summary>
      public SortedCellBlockArray GetContainedBlocks(int row, int col, int row2, int col2)
      {
         return getContainedBlocks(CellBlock.GetNewCellBlock(row, col, row2, col2));
      }
      /// <summary>
      /// 本数组中是否存在和给定block相交的block
      /// </summary>
      public bool IsTouched(CellBlock block)
      {
         for (int i = 0; i < this._count; i++)
         {
            CellBlock b = (CellBlock)this._array[i];
            if (b.IsIntersect(block))
               return true;
         }
         return false;
      }
      /// <summary>
      /// 获取本数组中所有和给定block相交的block
      /// </summary>
      public SortedCellBlockArray GetTouchedBlocks(CellBlock block)
      {
         var retArray = new SortedCellBlockArray();
         for (int i = 0; i < this._count; i++)
         {
            CellBlock b = (CellBlock)this._array[i];
            if (b.IsIntersect(block))
               retArray.insert(b);
         }
         return retArray;
      }
      /// <summary>
      /// 获取所有和给定block相交的block
      /// </summary>
      public SortedCellBlockArray GetTouchedBlocks(int row, int col, int row2, int col2)
      {
         return GetTouchedBlocks(CellBlock.GetNewCellBlock(row, col, row2, col2));
      }
      /// <summary>
      /// 是否有相互重叠的block
      /// </summary>
      public bool IsOverlapped()
      {
         return _overlapped;
      }
      /// <summary>
      /// 是否为混合型的block数组: 既含有单元格block又含有行或列block
      /// </summary>
      public bool IsMixedBlocks()
      {
         return _cellCount > 0 && (_rowCount > 0 || _colCount > 0);
      }
      /// <summary>
      /// 是否为行block数组: 其中block均为整行
      /// </summary>
      public bool IsRowBlocks()
      {
         // With all counts at zero, an empty array returns false from this and the other kind
         // checks.
         return _rowCount > 0 && _colCount == 0 && _cellCount == 0;
      }
      /// <summary>
      /// 是否为列block数组: 其中block均为整列
      /// </summary>
      public bool IsColBlocks()
      {
         return _colCount > 0 && _rowCount == 0 && _cellCount == 0;
      }
      /// <summary>
      /// 是否为单元格block数组: 其中block均为单元格
      /// </summary>
      public bool IsCellBlocks()
      {
         return _cellCount > 0 && _rowCount == 0 && _colCount == 0;
      }
      public bool IsSingleBlock()
      {
         return _count == 1;
      }
      public bool isSingleCell()
      {
         return _count == 1 && this.GetBlock(0).IsSingleCell();
      }
      /// <summary>
      /// 返回指定序位的block
      /// </summary>
      public CellBlock GetBlock(int index)
      {
         return (CellBlock)GetAt(index);
      }
      /// <summary>
      /// 获取最后的block
      /// </summary>
      public CellBlock getLastBlock()
      {
         return (CellBlock)this.GetLast();
      }
      /// <summary>
      /// 将一个数据中的所有Block全部加到本数组
      /// </summary>
      public int addAll(SortedCellBlockArray sa)
      {
         if (sa == null || sa._count == 0)
            return 0;
         int rst = 0;
         // Only blocks that insert actually adds are counted. When an equal entry already exists,
         // insert returns that entry, so adding A and B where B is already held returns 1.
         for (int i = sa._count - 1; i >= 0; i--)
         {
            CellBlock b = sa.GetBlock(i);
            if ((object)this.insert(b) == (object)b)
               rst++;
         }
         return rst;
      }
      /// <summary>
      /// 将一个block数组中的所有block加到本数组中
      /// </summary>
      public int addAll(Model.CellBlock[] cbs)
      {
         int rst = 0;
         for (int i = cbs.Length - 1; i >= 0; i--)
         {
            var b = cbs[i];
            if ((object)this.insert(b) == (object)b)
               rst++;
         }
         return rst;
      }
      /// <summary>
      /// 插入一个对象到本数组中
      /// </summary>
      public object insert(object obj)
      {
         CellBlock block = (CellBlock)obj;
         bool oldOverlapped = _overlapped;
         // Overlap is tested before the block is added, because after insertion it would match
         // itself. Once _overlapped is true the scan is skipped.
         if (!_overlapped)
         {
            for (int i = _count - 1; i >= 0; i--)
            {
               if (GetBlock(i).IsIntersect(block))
               {
                  _overlapped = true;
                  break;
               }
            }
         }
         obj = this.Insert(block);
         // The base Insert returned a different object, meaning an equal entry already exists. The
         // overlap flag is restored and the counters and bounds stay unchanged.
         if (obj != (object)block)
         {
            _overlapped = oldOverlapped;
            return obj;
         }
         if (_bounds == null)
         {
            _bounds = CellBlock.GetNewCellBlock(block);
         }
         else
         {
            // Bounds grow to the union, so they always enclose every entry.
            _bounds.Union(block);
         }
         bool isRow = block.IsRow();
         bool isCol = block.IsCol();
         if (isRow || isCol)
         {
            if (isRow)
               _rowCount++;
            if (isCol)
               _colCount++;
         }
         else
         {
            _cellCount++;
         }
         return obj;
      }
      /// <summary>
      /// 将指定位置的block从本数组删除
      /// </summary>
      public object removeByPos(int pos)
      {
         CellBlock block = (CellBlock)this.RemoveByPos(pos);
         // When the base RemoveByPos returns null, no state changes.
         if (block != null)
         {
            bool isRow = block.IsRow();
            bool isCol = block.IsCol();
            if (isRow || isCol)
            {
               if (isRow)
                  --_rowCount;
               if (isCol)
                  --_colCount;
            }
            else
            {
               --_cellCount;
            }
            if (_bounds != null)
            {
               // Bounds are rebuilt only when the removed block shares an edge with them. For
               // example, with bounds rows 1..10, cols 1..10 and a removed block at rows 4..6,
               // cols 3..5, the bounds are kept as they are.
               if (block.Row == _bounds.Row || block.Col == _bounds.Col || block.Row2 == _bounds.Row2 || block.Col2 == _bounds.Col2)
               {
                  // An emptied array goes back to null bounds; otherwise the bounds are rebuilt
                  // from the first block and then unioned with the rest.
                  if (_count == 0)
                  {
                     _bounds = null;
                  }
                  else
                  {
                     _bounds.SetRowCol(GetBlock(0));
                     for (int i = 1; i < _count; i++)
                     {
                        _bounds.Union(GetBlock(i));
                     }
                  }
               }
            }
            // Removal can only clear overlap, so the flag is recomputed by checking each pair of
            // blocks, stopping at the first pair that intersects.
            if (_overlapped)
            {
               _overlapped = false;
               for (int i = 0, j = _count - 1; i < j; i++)
               {
                  if (_overlapped)
                     break;
                  block = GetBlock(i);
                  for (int k = i + 1; k < _count; k++)
                  {
                     if (GetBlock(k).IsIntersect(block))
                     {
                        _overlapped = true;
                        break;
                     }
                  }
               }
            }
         }
         return block;
      }
      /// <summary>
      /// 将指定block从本数组中删除
      /// </summary>
      public CellBlock Remove(CellBlock cb)
      {
         // Search(cb) returns a position, and that position is removed directly.
         return (CellBlock)this.removeByPos(this.Search(cb));
      }
      /// <summary>
      /// 返回包含给定单元格的block的序位;如果没有block包含该单元格,则返回-1
      /// </summary>
      public int SearchBlockIndex(int row, int col)
      {
         if (this.IsEmpty())
            return -1;
         return SearchBlock(0, _count - 1, row, col);
      }
      /// <summary>
      /// 返回包含给定单元格的block; 如果没有block包含该单元格,则返回空
      /// </summary>
      public CellBlock SearchBlock(int row, int col)
      {
         if (this.IsEmpty())
            return null;
         int rst = SearchBlock(0, _count - 1, row, col);
         if (rst >= 0)
            return GetBlock(rst);
         return null;
      }
      /// <summary>
      /// Binary search by CompareToCell. A positive result searches the lower half, a negative one
      /// the upper half, and zero means this block holds the cell.
      /// </summary>
      private int SearchBlock(int low, int high, int row, int col)
      {
         int rst, mid, cmp;
         CellBlock xb;
         while (low <= high)
         {
            mid = (low + high) / 2;
            xb = GetBlock(mid);
            cmp = xb.CompareToCell(row, col);
            // When a block's order relative to the cell cannot be decided, both halves are
            // searched recursively. A hit in the lower half is preferred.
            if (cmp == CellBlock.POSITION_UNSURE)
            {  //暂时的,主要是给面积的block排序而设计
               rst = SearchBlock(low, mid - 1, row, col);
               int rst2 = SearchBlock(mid + 1, high, row, col);
               if (rst != -1)
               {
                  return rst;
               }
               return rst2;
            }
            if (cmp > 0)
            {
               high = mid - 1;
            }
            else if (cmp < 0)
            {
               low = mid + 1;
            }
            else
            {
               return mid;
            }
         }
         return -1;
      }
      /// <summary>
      /// 本数组是否完全包含另一block
      /// </summary>
      public bool Contains(CellBlock block)
      {
         // The bounds test rejects blocks outside all entries quickly. A block counts as contained
         // only if one single entry contains it, so a block covered only by two entries together
         // gives false.
         if (_bounds != null && _bounds.Contains(block))
         {
            for (int i = 0; i < _count; i++)
            {
               if (GetBlock(i).Contains(block))
                  return true;
            }
         }
         return false;
      }
      /// <summary>
      /// 合并本数组中相互重叠的block,使其不再相互重叠
      /// </summary>
      /// <remarks>实际上不再责本数组中block不相交了，因为有些block只是相交，
      /// 但并不存在被包含关系，所以未必能将其消除</remarks>
      public void MergeSelf()
      {
         // bufResult gathers the output, starting with the first block. Each later block is split
         // against each block already gathered, and the pieces in remainResult become the next
         // compResult. If nothing remains, the block is dropped; whatever survives every gathered
         // block is added.
         if (!this.IsOverlapped())
            return;
         bufResult.Clear();
         bufResult.insert(GetBlock(0));
         for (int i = 1; i < _count; i++)
         {
            compResult.Clear();
            compResult.insert(GetBlock(i));
            for (int j = 0, jlen = bufResult._count; j < jlen; j++)
            {
               remainResult.Clear();
               CellBlock b0 = bufResult.GetBlock(j);
               for (int k = 0, klen = compResult._count; k < klen; k++)
               {
                  var b1 = compResult.GetBlock(k);
                  b0.Split(b1, remainResult);
               }
               compResult.Clear();
               if (remainResult.IsEmpty())
                  break;
               // The pieces are copied in because remainResult is cleared on the next pass.
               compResult.CopyFrom(remainResult);
            }
            if (!compResult.IsEmpty())
               bufResult.addAll(compResult);
         }
         // The merged blocks are copied into this array, which shares the block objects held by
         // the static bufResult.
         CopyFrom(bufResult);
      }
      /// <summary>
      /// 使用目标数组的block边界,对本数组的block进行分割的结果
      /// </summary>
      public bool Split(SortedCellBlockArray dst, SortedCellBlockArray result)
      {
         bool splited = false;
         // compResult starts as a copy of dst's blocks. Each block of this array splits every
         // current piece, and the output replaces the pieces. The loop stops early once nothing
         // remains.
         compResult.CopyFrom(dst);
         for (int i = 0; i < _count; i++)
         {
            remainResult.Clear();
            CellBlock b0 = this.GetBlock(i);
            for (int j = 0, jlen = compResult._count; j < jlen; j++)
            {
               bool b = b0.Split(compResult.GetBlock(j), remainResult);
               // Returns true if any single Split call reported a split.
               if (!splited)
                  splited = b;
            }
            compResult.Clear();
            if (remainResult.IsEmpty())
               break;
            compResult.CopyFrom(remainResult);
         }
         // Whatever pieces are left after all blocks are added to result, which is not cleared
         // first.
         result.addAll(compResult);
         return splited;
      }
   }
}
