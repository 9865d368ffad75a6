/*
 * Keeps an ordered list of objects in serialized storage, using a BlockTable that maps each list
 * index to a block and to a position and size inside it. Subclasses supply the raw storage through
 * PureWriteObject, PureReadObject and PureClearObject, and may report a fixed store size per
 * object through PureGetObjectStoreSize. A known size lets an insert request space up front. A
 * size of -1 means the object must be written before its size is known, which the list accepts
 * only when MaxSize is -1. Batch reads and removals first collect consecutive positions and sizes
 * across blocks, then touch the storage.
 */
using System;
using System.Collections;

namespace Kingdee.BOS.NotePrinting.Ctrl.Common.Util.List
{

    public abstract class BasicList
    {
        /// <summary>对象占据的空间应该与其容量不能超出
        /// </summary>
        protected BlockTable blockTable;

        /// <summary>
        /// Releases the stored bytes of one object; callers pass the position and size the block
        /// table recorded for it.
        /// </summary>
        protected abstract void PureClearObject(int position, int size);

        /// <summary>写数据的接口
        /// </summary>
        /// <param name="position">待写入的位置</param>
        /// <param name="obj">待写入的对象</param>
        /// <returns>对象序列化后的大小</returns>
        protected abstract int PureWriteObject(int position, Object obj);


        /// <summary>读数据接口
        /// </summary>
        /// <param name="position">对象起始位置</param>
        /// <param name="size">对象序列化的存储大小</param>
        /// <returns>硬盘上一段存储的数据，返回的数据可能是单个数据对象，也可能是对象合集，
        /// 这依赖于序列化的方法和对象类型</returns>
        protected abstract Object PureReadObject(int position, int size);

        /// <summary>
        /// capacity and fixedObjectSize go straight to the BlockTable, which does all index
        /// bookkeeping.
        /// </summary>
        public BasicList(int capacity, bool fixedObjectSize)
        {
            blockTable = new BlockTable(capacity, fixedObjectSize);
        }

        /// <summary>
        /// Returns the table's maximum capacity; -1 is the value that allows variable-size objects.
        /// </summary>
        public virtual int MaxSize()
        {
            return blockTable.MaxCapacity;
        }

        /// <summary>
        /// Reading or replacing needs 0 &lt;= index &lt; count, while inserting also allows index
        /// == count to append. With 5 objects, Get(5) throws and Insert(5, x) appends.
        /// </summary>
        private void CheckBound(int index, bool forAdd)
        {
            if (!forAdd)
            {
                if (index < 0 || index >= blockTable.ObjectsCount)
                    throw new System.IndexOutOfRangeException("Index out of bounds: " + (index < 0 ? index + "<0" : index + ">=" + blockTable.ObjectsCount));
            }
            else
            {
                if (index < 0 || index > blockTable.ObjectsCount)
                    throw new System.IndexOutOfRangeException("Index out of bounds: " + (index < 0 ? index + "<0" : index + ">" + blockTable.ObjectsCount));
            }
        }

        /// <summary>操作，得到连续数据块的位置和大小, 操作结果通过参数返回
        /// </summary>
        private int GetSequentialBlockInfoes(int index, int len, ArrayList blockList, int[] positions, int[] sizes)
        {
            // Walks the blocks covering index to index+len-1, filling positions and sizes for each
            // item. Returns how many were filled, which is less than len if Locate returns null.
            int i = 0;
            while (i < len)
            {
                Block b = blockTable.Locate(index + i);
                if (b != null)
                {
                    if (blockList != null) blockList.Add(b);

                    // Counts the items left in this block from the current index: for a block
                    // ending at 4 and a current index of 3, that is 4 - 3 + 1 = 2.
                    int tailIndex = b.tailIndex() - (index + i) + 1;

                    // Items within a block lie back to back, so each next position is the previous
                    // position plus its size.
                    int p = b.objectPosition(index + i);

                    for (int j = 0; j < tailIndex; j++)
                    {
                        // Stops mid-block once len items are filled, when the range ends inside
                        // this block.
                        if (i == len) break;
                        sizes[i] = b.objectSize(index + i);
                        positions[i] = p;
                        p += sizes[i];
                        i++;
                    }
                }
                else
                {
                    break;
                }
            }

            return i;
        }

        #region -----------------BasicList<E>的修改方法---------------------------
        /// <summary>获得指定位置的数据
        /// </summary>
        /// <param name="index">数据的位置</param>
        public virtual Object Get(int index)
        {
            // An out-of-range index throws IndexOutOfRangeException before the table is consulted.
            CheckBound(index, false);
            Block b = blockTable.Locate(index);
            return PureReadObject(b.objectPosition(index), b.objectSize(index));
        }

        /// <summary>顺序获得一批数据
        /// </summary>
        /// <param name="index">起始位置</param>
        /// <param name="len">批量数据的个数</param>
        public virtual int GetBatch(int index, Object[] objs, int from, int len)
        {
            // A non-positive len returns 0 without checking index; otherwise both ends of the
            // range are checked.
            if (len <= 0) return 0;
            CheckBound(index, false);
            CheckBound(index + len - 1, false);

            int[] positions = new int[len];
            int[] sizes = new int[len];

            int realLen = GetSequentialBlockInfoes(index, len, null, positions, sizes);

            // Results go into objs starting at offset from; only realLen slots are written.
            for (int i = 0; i < realLen; i++) objs[from + i] = PureReadObject(positions[i], sizes[i]);

            return realLen;
        }


        /// <summary>将对象插入到列表的尾部，等价于 Insert(Size(), e);
        /// </summary>
        /// <param name="obj">要插入的数据</param>
        public virtual void Insert(Object value)
        {
            // Uses the current count, the one index that CheckBound accepts only for insertion.
            int index = blockTable.ObjectsCount;
            Insert(index, value);
        }

        public virtual void Insert(int index, Object obj)
        {
            CheckBound(index, true);

            Block b;

            // Any value other than -1, including 0, is used directly as the byte size.
            int size = PureGetObjectStoreSize(obj);

            if (size != -1)
            {
                // A null block means the table could not place the object, which is reported as
                // IndexOutOfRangeException.
                b = blockTable.Allocate(index, 1, size, false, false);
                if (b != null)
                {
                    b.setObjectSize(index, size);
                    PureWriteObject(b.objectPosition(index), obj);
                }
                else
                    throw new System.IndexOutOfRangeException();
            }
            else
            {
                // Variable-size path, allowed only when MaxSize is -1. A first Allocate with size
                // 1 and both flags true gives a block whose start position receives the write. A
                // second Allocate with the measured size and the second flag false then records
                // that size.
                if (MaxSize() != -1) throw new System.IndexOutOfRangeException();
                b = blockTable.Allocate(index, 1, 1, true, true);
                size = PureWriteObject(b.startPosition(), obj);
                blockTable.Allocate(index, 1, size, true, false);
            }
        }

        public virtual void InsertBatch(int index, Object[] objs, int from, int len)
        {
            CheckBound(index, true);

            // Becomes true as soon as one object reports -1; the whole batch then takes the
            // variable-size path.
            bool theLastOneIsArrangeable = false;

            int totalObjectStoreSize = 0;

            int i = 0;
            int tempSize;
            for (; i < len; i++)
            {
                tempSize = PureGetObjectStoreSize(objs[i + from]);
                if (tempSize == -1)
                {
                    theLastOneIsArrangeable = true;
                    break;
                }
                else
                    totalObjectStoreSize += tempSize;
            }

            Block b;

            if (!theLastOneIsArrangeable)	//不是隔离开的数据
            {
                // One allocation covers the summed size of all len objects, which are then written
                // back to back from the first object's position.
                b = blockTable.Allocate(index, len, totalObjectStoreSize, false, false);
                if (b != null)
                {
                    int p = b.objectPosition(index);
                    for (i = 0; i < len; i++)
                    {
                        // Sizes are requested again here, so PureGetObjectStoreSize must give the
                        // same answer for the same object.
                        tempSize = PureGetObjectStoreSize(objs[i + from]);
                        b.setObjectSize(index + i, tempSize);
                        PureWriteObject(p, objs[i + from]);
                        p += tempSize;
                    }
                }
                else
                    throw new System.IndexOutOfRangeException();
            }
            else
            {
                if (MaxSize() != -1) throw new System.IndexOutOfRangeException();
                b = blockTable.Allocate(index, len, 1, true, true);
                // 指向当前区块中下一次写入objs的位置.
                int p = b.startPosition();
                for (i = 0; i < len; i++)
                {
                    // Each write returns its size, so p moves past it. After the loop, p minus the
                    // start is the batch's total size: writes of 10 and 6 bytes from start 100
                    // leave p at 116 and a size of 16.
                    p += PureWriteObject(p, objs[i + from]);
                }
                b = blockTable.Allocate(index, len, p - b.startPosition(), true, false);
            }
        }

        public virtual void InsertBatch(int index, Object[] objs)
        {
            // Inserts the whole array at index.
            InsertBatch(index, objs, 0, objs.Length);
        }

        public virtual void InsertBatch(Object[] objs)
        {
            // Appends the whole array at the end.
            InsertBatch(blockTable.ObjectsCount, objs);
        }


        /// <summary>
        /// Overwrites in place when the new size equals the stored one. Otherwise it frees the
        /// slot, clears the old bytes, and allocates again by the fixed or variable path. Returns
        /// true or throws.
        /// </summary>
        public virtual bool set(int index, Object obj)
        {
            CheckBound(index, false);

            Block b = blockTable.Locate(index);

            if (b != null)
            {
                int objectStoreSizeDefinedInTheStrategy = PureGetObjectStoreSize(obj);

                int objectStoreSizeInCurrentOperation = b.objectSize(index);

                if (objectStoreSizeDefinedInTheStrategy == -1)
                {
                    // A variable-size replacement is refused unless MaxSize is -1.
                    if (MaxSize() != -1) throw new System.IndexOutOfRangeException();
                }

                //直接替换原有（同等大小）的数据
                int position = b.objectPosition(index);
                if (objectStoreSizeInCurrentOperation == objectStoreSizeDefinedInTheStrategy)
                {
                    PureWriteObject(position, obj);
                }
                else
                {
                    //先释放原有的数据块，再写入据
                    blockTable.FreeBlock(b, index, 1);
                    // The old position was saved before FreeBlock, so the old bytes are cleared at
                    // their original place.
                    PureClearObject(position, objectStoreSizeInCurrentOperation);
                    if (objectStoreSizeDefinedInTheStrategy != -1)
                    {
                        b = blockTable.Allocate(index, 1, objectStoreSizeDefinedInTheStrategy, false, false);
                        if (b != null)
                            PureWriteObject(b.objectPosition(index), obj);
                        else
                            throw new System.IndexOutOfRangeException();
                    }
                    else
                    {
                        b = blockTable.Allocate(index, 1, 1, true, true);
                        objectStoreSizeDefinedInTheStrategy = PureWriteObject(b.startPosition(), obj);
                        blockTable.Allocate(index, 1, objectStoreSizeDefinedInTheStrategy, true, false);
                    }
                }

                return true;
            }
            else
                throw new System.IndexOutOfRangeException();
        }

        /// <summary>
        /// Clears the object's bytes first, then frees its slot in the block.
        /// </summary>
        public virtual void Remove(int index)
        {
            CheckBound(index, false);

            Block b = blockTable.Locate(index);
            PureClearObject(b.objectPosition(index), b.objectSize(index));
            blockTable.FreeBlock(b, index, 1);
        }

        /// <summary>批量删除数据
        /// </summary>
        /// <param name="index">指定的下标位置</param>
        /// <param name="len">个数</param>
        public virtual int RemoveBatch(int index, int len)
        {
            // A non-positive len removes nothing; otherwise both ends of the range must exist.
            if (len <= 0) return 0;
            CheckBound(index, false);
            CheckBound(index + len - 1, false);

            int[] positions = new int[len];
            int[] sizes = new int[len];

            ArrayList blockList = new ArrayList();
            int realLen = GetSequentialBlockInfoes(index, len, blockList, positions, sizes);

            int i;

            // All stored bytes are cleared before any block is freed, using positions collected
            // while the table was intact.
            for (i = 0; i < realLen; i++) PureClearObject(positions[i], sizes[i]);

            // 开始移除数据块.
            int tailIndex = index + realLen - 1;
            int blocksNum = blockList.Count;
            int lastValidItems = -1;

            if (blocksNum > 0)
            {
                Block lastBlock = (Block)blockList[blocksNum - 1];
                // lastValidItems is set only when the range ends inside the last block, as the
                // number of items from that block's start to the range end.
                if (lastBlock.tailIndex() > tailIndex) lastValidItems = tailIndex - lastBlock.startIndex() + 1;

                int offset = 0;
                for (i = 0; i < blocksNum; i++)
                {
                    Block b = (Block)blockList[i];

                    // Example with blocks 0-4 and 5-9, removing 4 items from index 3: tailIndex is
                    // 6 and lastValidItems is 6 - 5 + 1 = 2. The first block frees items 3 to 4,
                    // and the last block frees items 5 to 6. When the range lies inside a single
                    // longer block, i is 0 and index through tailIndex is freed.
                    if (b == lastBlock && lastValidItems != -1)
                    {
                        if (i == 0)
                            blockTable.FreeBlock(b, index, tailIndex - index + 1);
                        else
                            blockTable.FreeBlock(b, b.startIndex(), lastValidItems);
                        break;
                    }

                    if (i == 0)
                        blockTable.FreeBlock(b, index, offset = b.tailIndex() - index + 1);
                    else
                    {
                        // Middle blocks lie wholly inside the range and are freed entirely.
                        blockTable.FreeBlock(b);
                        offset += b.objectsCount();
                    }
                }
            }

            blockList = null;

            return realLen;
        }

        #endregion

        #region-------------SingleList<E>---------------------------------
        /// <summary>获得存储数据独享的存储大小
        /// </summary>
        /// <remarks>
        /// 返回0，表示定长，在实现中提高效率。
        /// 返回-1，表示变长。
        /// 返回其他负数，表示buffer内的数据不足以解析。需要继续读入后再解析，这模块的默认处理是默认解析失败，丢弃。
        /// </remarks>
        /// <param name="obj">被存储的对象
        /// </param>
        /// <returns>
        /// 存储大小。
        /// 0表示定长
        /// -1表示变长
        /// </returns>
        protected virtual int PureGetObjectStoreSize(Object obj)
        {
            // By default every object is variable size, so a subclass that does not override this
            // needs MaxSize to be -1.
            return -1;
        }


        public virtual void Clear()
        {
            // Removes all objects through RemoveBatch; on an empty list len is 0 and nothing
            // happens.
            RemoveBatch(0, blockTable.ObjectsCount);
        }

        public virtual int Size()
        {
            // Counts objects, not stored bytes.
            return blockTable.ObjectsCount;
        }
        #endregion
    }
}
