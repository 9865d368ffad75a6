/*
 * Pools CellBlock objects for reuse. GetEmptyBuffer pushes every held block onto the _recycle
 * stack and clears the sorted array. GetCellBlock then pops a recycled block, or creates one at
 * -1,-1 if the stack is empty, and inserts it into the array.
 */
using Kingdee.BOS.SyveDor.Util;
namespace Kingdee.BOS.SyveDor.Model
{
   /// <summary>
   /// CellBlock缓存
   /// </summary>
   public class CellBlockBuffer : SortedCellBlockArray
   {
      private ObjectStack _recycle = new ObjectStack();	//回收站
      public CellBlockBuffer()
      {
      }
      /// <summary>
      /// 形成一个新的空缓存
      /// </summary>
      public CellBlockBuffer GetEmptyBuffer()
      {
         for (int i = 0, j = this.Size; i < j; i++)
         {
            _recycle.Push(this.GetAt(i));
         }
         Clear();
         return this;
      }
      /// <summary>
      /// 返回一个新建的或从"回收站"中拿出的CellBlock
      /// </summary>
      public CellBlock GetCellBlock()
      {
         CellBlock cb;
         if (_recycle.Count == 0)
         {
            cb = CellBlock.GetNewCellBlock(-1, -1);
         }
         else
         {
            cb = (CellBlock)_recycle.Pop();
         }
         insert(cb);
         return cb;
      }
   }
}
