/*
 * Keeps cell block nodes in sorted order, each holding the calculable objects that depend on its
 * block. A node's refs are null, a single ICalculable, or a SortedObjectArray once a second
 * distinct dependent is added. SetDependent builds these refs, and RemoveBlockRefs collects them
 * from every node covering a cell. Insdel moves or resizes blocks for a row or column insert or
 * delete and returns the changed nodes with pre-change copies, which ResumeBlocks uses to put them
 * back.
 */
using System;
using System.Collections;
using Kingdee.BOS.SyveDor.Util;

namespace Kingdee.BOS.SyveDor.Model {
    public class SortedCellBlockNodeArray : SortedObjectArray {

        public SortedCellBlockNodeArray() : base() {}

        /**
         * 获取指定位置的节点实例
         * @param index 节点的数组索引
         * @return 指定的节点
         * @return null 所指定数组索引无节点
         */
        public CellBlockNode GetBlockNode(int index) {
            return (CellBlockNode)GetAt(index);
        }

        /**
         * 设置依赖引用关系
         * @param refer 被引用的可计算实体
         * @param cbReferTo 指定块
         * @return 依赖的指定块
         */
        public CellBlockNode SetDependent(ICalculable refer, CellBlockNode cbReferTo) {
            // A non-negative result means an equal node is already stored, and that stored node,
            // not the argument, takes the dependent and is returned. A negative result is the
            // not-found value passed on to Insert.
            int i = Search(cbReferTo);
            if(i >= 0) {/*表示存在*/
                cbReferTo = GetBlockNode(i);
                object oRefs = cbReferTo.GetRefs();
                if(oRefs == null) {
                    cbReferTo.SetRefs(refer);
                }else if(oRefs is SortedObjectArray) {
                    ((SortedObjectArray)oRefs).Insert(refer);
                }else {
                    // Registering the same instance a second time leaves the single reference
                    // unchanged.
                    if(refer != oRefs) {
                        SortedObjectArray arr = new SortedObjectArray();
                        arr.Insert(oRefs);
                        arr.Insert(refer);
                        cbReferTo.SetRefs(arr);
                    }
                }
            }else{
                cbReferTo.SetRefs(refer);
                Insert(i, cbReferTo);
            }
            return cbReferTo;
        }
        
        /**
         * 移除块引用
         */
        public SortedObjectArray RemoveBlockRefs(int row, int col) {
            if(_array == null || _count == 0)
                return null;
            SortedObjectArray refs = null;
            for(int i = 0; i < _count; i++) {
                CellBlockNode node = (CellBlockNode)_array[i];
                // Stops at the first node whose top row is below the target row, so the scan
                // relies on nodes being ordered by top row.
                if(node.Row > row)
                    break;
                if(node.Contains(row, col)) {
                    // Matched slots are nulled instead of removed so the loop's indices stay
                    // valid. Reduce runs once afterwards, and the result is null when nothing
                    // matched.
                    _array[i] = null;
                    if(refs == null) {
                        refs = new SortedObjectArray();
                    }
                    
                    object oRefs = node.GetRefs();
                    if(oRefs is ICalculable) {
                        refs.Insert(oRefs);
                    }else{
                        refs.InsertAll(((SortedObjectArray)oRefs)._array);
                    }
                }
            }
            if(refs != null) { Reduce(); }
            return refs;
        }

        /**
         * 行/列操作时 更新块 
         * 删除,替换相交的块,且移动位于操作区域后的块
         * @param block 行/列操作区域
         * @param bRow flag of row
         * @return 操作前的相交块/受影响的变化块
         */
        public ArrayList[] Insdel(CellBlock block, bool bInsert, bool bRow) {
            int n = bRow ? block.Height : block.Width;
            ArrayList oldBlocks = new ArrayList();
            ArrayList newBlocks = new ArrayList();
            int row = block.Row;
            int col = block.Col;
            int row2 = block.Row2;
            int col2 = block.Col2;
            int rcMax = bRow ? KDSheet.ROW_MAX : KDSheet.COL_MAX;
            // Runs backwards because RemoveByPos shifts later entries down.
            for (int i = _count - 1; i >= 0; i--)
            {
                CellBlockNode node = (CellBlockNode)_array[i];
                // For rows, a node is affected when it ends at or below the operation's first row
                // and its columns lie inside the block's columns; columns mirror this.
                if (bRow ? (row <= node.Row2 && col <= node.Col && col2 >= node.Col2)
                        : (col <= node.Col2 && row <= node.Row && row2 >= node.Row2))
                {
                    // Copies the node before any coordinate changes; ResumeBlocks restores from
                    // this copy.
                    newBlocks.Add(CellBlockNode.GetNewBlock(node));
                    int rc2 = node.GetRC2(bRow);
                    // Example: deleting rows 5 to 7 (n = 3) from a node on rows 6 to 10 gives end
                    // max(4, 7) = 7 and start max(5, 3) = 5. Inserting 2 rows at row 3 moves rows
                    // 4 to 6 to rows 6 to 8.
                    node.SetRC2(bRow, bInsert ? Math.Min(rcMax, rc2 + n)
                                              : Math.Max((bRow ? row - 1 : col - 1), rc2 - n));
                    int rc = node.GetRC(bRow);
                    // The start moves only when it is at or after the operation's first row or
                    // column.
                    if ((bRow ? row : col) <= rc)
                    {
                        node.SetRC(bRow, bInsert ? Math.Min(rcMax + 1, rc + n)
                                                 : Math.Max((bRow ? row : col), rc - n));
                    }
                    oldBlocks.Add(RemoveByPos(i));
                }
            }
            ArrayList[] ret = null;
            if(oldBlocks.Count > 0) {
                // Null when no node was touched; otherwise {changed nodes, pre-change copies},
                // aligned by index.
                ret = new ArrayList[]{oldBlocks, newBlocks};
                for (int i = oldBlocks.Count - 1; i >= 0; i--) {
                    ((CellBlockNode)oldBlocks[i]).Queue(true);
                }
            }
            return ret;
        }

        /// <summary>
        /// Undoes Insdel: each changed node is removed, gets its old coordinates back from the copy
        /// at the same index, and is queued again. A null argument does nothing.
        /// </summary>
        public void ResumeBlocks(ArrayList[] blocks) {
            if(blocks == null)
                return;
            ArrayList oldBlocks = blocks[0], newBlocks = blocks[1];
            for (int i = 0; i < oldBlocks.Count; i++) {
                CellBlockNode node = (CellBlockNode)oldBlocks[i];
                Remove(node);
                
                node.CopyFrom((CellBlockNode)newBlocks[i]);
                node.Queue(true);
            }
        }

        /// <summary>
        /// Inserts every node into a SortedCellBlockArray, so the result follows that array's own
        /// ordering.
        /// </summary>
        public SortedCellBlockArray toCellBlockArray() {
            SortedCellBlockArray arr = new SortedCellBlockArray();
            for(int i = 0, cnt = this.Size; i < cnt; i++) {
                arr.Insert(GetAt(i));
            }
            return arr;
        }

    }

}
