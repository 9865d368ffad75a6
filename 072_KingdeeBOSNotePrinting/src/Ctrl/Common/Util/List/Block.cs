using System;

namespace Kingdee.BOS.NotePrinting.Ctrl.Common.Util.List
{
	/// <summary>
	/// 管理申请的Table的一块小空间
	/// </summary>
	public class Block
	{
		/// <summary>
		/// 持有该块空间的table的引用
		/// </summary>
		private BlockTable blocks;
		/// <summary>
		/// 描述在table中的起始位置
		/// </summary>
		private int startposition;
		/// <summary>
		/// 描述它包含的对象的最小索引
		/// </summary>
		private int startindex;
		/// <summary>
		/// 对象在文件中占用的字节
		/// </summary>
		private int size;
		/// <summary>
		/// 对象的大小（按顺序存储，因而只关心大小而不关心key）
		/// </summary>
		private int[] per_sizes;
		
		/// <summary>
		/// 构造器
		/// </summary>
		/// <param name="blocks">持有该块的对象</param>
		/// <param name="start_position">该块起始位置</param>
		/// <param name="size">该块包含的空间大小</param>
		public Block( BlockTable blocks, int start_position, int size) : this( blocks, start_position, size, -1, 0)
		{
		}
		/// <summary>
		/// 构造器
		/// </summary>
		/// <param name="blocks">持有该块的对象</param>
		/// <param name="start_position">该块起始位置</param>
		/// <param name="size">该块包含的空间大小</param>
		/// <param name="logicalIndex">对象的起始逻辑序号</param>
		/// <param name="objsCount">该块包含的对象的个数</param>
		public Block( BlockTable blocks, int start_position, int size, int logicalIndex, int objsCount) 
			: this( blocks, start_position, size, logicalIndex, 
				(objsCount!=0&&!blocks.IsFixedObjectSize ) 
					? new int[objsCount] 
					:	null)
		{}
		/// <summary>
		/// 构造器
		/// </summary>
		/// <param name="blocks">持有该块的对象</param>
		/// <param name="start_position">该块起始位置</param>
		/// <param name="size">该块包含的空间大小</param>
		/// <param name="logicalIndex">对象的起始逻辑序号</param>
		/// <param name="sizes">该块包含的对象的个数</param>
		public Block( BlockTable blocks, int start_position, int size, int logicalIndex, int[] sizes)
		{
			this.blocks = blocks;
			this.startposition = start_position;
			this.size = size;
			this.startindex = logicalIndex;
			this.per_sizes = sizes;
		}

		/// <summary>
		/// 判断该块是否是空闲的
		/// </summary>
		/// <returns>返回此块是空闲的则返回true, 否则返回false</returns>
		public Boolean isIdleBlock()
		{
			// A start index of -1 marks a free block; every other method treats -1 this way, so no
			// allocated block may start at logical index -1.
			return startindex==-1;
		}

		/// <summary>
		/// 返回此块中最后一个对象的逻辑序号
		/// </summary>
		/// <returns>返回此块中最后一个对象的逻辑序号</returns>
		public int tailIndex()
		{
			// For a block holding objects 5, 6 and 7, startindex is 5 and this returns 5 + 3 - 1 =
			// 7.
			return startindex+this.objectsCount()-1;
		}

		
		/// <summary>
		/// 判断该块的起始序号是否和参数相连(不相交不重复的接续)
		/// </summary>
		/// <param name="logicalIndex">要检测的空间的起始序号</param>
		/// <returns>如果该块的起始序号和该参数相连，则返回true, 否则返回false</returns>
		public Boolean indexSequential(int logicalIndex)
		{
			return this.startindex + this.objectsCount() == logicalIndex;
		}
		/// <summary>
		/// 返回此块包含的对象的个数
		/// </summary>
		/// <returns>返回此块包含的对象的个数</returns>
		public int objectsCount()
		{
			// In fixed-size mode each object takes one unit, so the object count equals the block
			// size; in variable mode per_sizes must not be null here.
			return
				(this.blocks.IsFixedObjectSize )
				? this.size
				: per_sizes.Length;
		}
		
		/// <summary>
		/// 返回此块的包含的空间大小
		/// </summary>
		/// <returns>返回块包含的空间大小</returns>
		public int blockSize()
		{
			return this.size;
		}
		/// <summary>
		/// 返回此块在blocktable中的起始位置
		/// </summary>
		/// <returns>返回此块的起始位置</returns>
		public int startPosition()
		{
			return this.startposition ;
		}
		/// <summary>
		/// 返回此块的起始对象的逻辑序号
		/// </summary>
		/// <returns>返回此块的起始对象的逻辑序号</returns>
		public int startIndex()
		{
			return this.startindex;
		}

		/// <summary>
		/// 把此块中对象的逻辑序号偏移偏移量指定的数目
		/// </summary>
		/// <param name="off">偏移量(对象的个数)</param>
		/// <returns>偏移后的新起始序号</returns>
		public int offsetStartIndex(int off)
		{
			return (this.startindex += off);
		}

		/// <summary>
		/// 判断此块拥有的对象中是否包含有指定逻辑序号的对象,并返回是或否
		/// </summary>
		/// <param name="logicalIndex">要检验的对象的逻辑序号</param>
		/// <returns>如果此块中包含有该序号的对象则返回true, 否则返回false</returns>
		public Boolean has( int logicalIndex)
		{
			// Free blocks never contain an index, whatever their range would compute to.
			return (this.startindex != -1)
				&& (this.startindex <= logicalIndex)
				&& !(this.tailIndex() < logicalIndex);
		}

		/// <summary>
		/// 把此块的内存大小增加指定数量的字节
		/// </summary>
		/// <param name="size_diff">增加的大小</param>
		public void increaseSize( int size_diff)
		{
			this.size += size_diff;
		}
		/// <summary>
		/// 设置此块起始的对象的逻辑序号，对象的数目，以及新增每个对象的大小。
		/// </summary>
		/// <param name="logicalIndex">要设置的起始序号(必须是已空闲的块)</param>
		/// <param name="objsCount">对象数目</param> 
		public void setAllocated( int logicalIndex, int objsCount) 
		{
			if( this.startindex == -1) 
			{
				this.startindex = logicalIndex;
				if( !this.blocks.IsFixedObjectSize ) {
					this.per_sizes = new int[ objsCount];
				}
			} 
		}
		/// <summary>
		/// 把对象添加到此块中
		/// </summary>
		/// <param name="objsSize">对象的大小</param>
		/// <param name="objsCount">对象的数目</param>
		public void addObjects( int objsSize, int objsCount) 
		{
			// New entries in per_sizes start at zero; the caller must fill them, for example
			// through setObjectSize or by copying.
			this.size += objsSize;
			if( !this.blocks.IsFixedObjectSize ) {
				int [] tmp = new int[ this.per_sizes.Length + objsCount];
				this.per_sizes.CopyTo( tmp, 0);
				this.per_sizes = tmp;
			}
		}
		/// <summary>
		/// 把此块的前段切出一个新的子块，并返回这块,原来的块将损失掉这个子块的区域。
		/// </summary>
		/// <param name="cutSize">切出的子块的大小</param>
		/// <returns>切出的子块</returns>
		public Block cutFrontAsBlock( int cutSize) 
		{
			Block ret = null;
			
			/* The front part of the region is returned as Block,
			 * the rest of part is kept in this object.
			 */
			if( cutSize < this.size) 
			{
				if( cutSize != 0) 
				{
					ret = new Block(this.blocks, startposition, cutSize);
					cutFront( cutSize);
				}
			} 
			else 
			{
				ret = this;
			}
			
			return ret;
		}
		/// <summary>
		/// 把此块的前段切出一个新的子块
		/// </summary>
		/// <param name="cutSize">切出的子块的大小</param>
		public void cutFront( int cutSize) 
		{
			this.startposition += cutSize;
			this.size -= cutSize;
		}
		/// <summary>
		/// 把此块的尾段切掉
		/// </summary>
		/// <param name="cutSize">切掉的大小</param>
	
		private void cutTail( int cutSize) 
		{
			this.size -= cutSize;
		}
		/// <summary>
		/// 在指定逻辑序号处把此块拆分为两块
		/// </summary>
		/// <param name="logicalIndex">拆分处的逻辑序号</param>
		/// <returns>拆分得到的前后两块</returns>
		public Block [] splits( int logicalIndex) 
		{
			// Either half is null when it would hold no objects, for example when splitting at the
			// block's own start index.
			return new Block [] {
				                    pickUp( this.startindex, logicalIndex - this.startindex),
				                    pickUp( logicalIndex, this.tailIndex() + 1 - logicalIndex)};
		}

		/// <summary>
		/// 释放此块中开始于指定序号的一段内存
		/// </summary>
		/// <param name="logicalIndex">起始序号</param>
		/// <param name="objsCount">要释放个数</param>
		/// <returns>拆分得到的前段、被释放的空闲段和后段，前段或后段不存在时为null</returns>
		public Block [] freeObjects( int logicalIndex, int objsCount) 
		{
			Block [] comp_blks = new Block[ 3];
			
			comp_blks[ 0] = pickUp( this.startindex, logicalIndex - this.startindex);
			comp_blks[ 1] = pickUp( logicalIndex, objsCount);
			// The middle piece becomes free: it keeps its position and size but loses its index
			// and per-object sizes.
			comp_blks[ 1].startindex = -1;
			comp_blks[ 1].per_sizes = null;
			comp_blks[ 2] = pickUp( logicalIndex + objsCount,
				this.startindex + this.objectsCount() - ( logicalIndex + objsCount));
			// The tail piece moves down by the freed count so logical indexes stay contiguous,
			// e.g. freeing 2 of objects 0..5 from index 2 gives a tail that starts at 2 instead of
			// 4.
			if( comp_blks[ 2] != null) comp_blks[ 2].startindex -= objsCount;
			
			return comp_blks;
		}
		/// <summary>
		/// 将此块和另一块合并对象
		/// </summary>
		/// <param name="blk">要被合并的块</param>
		/// <returns>如果块空闲处在此块的尾端的话则返回true, 否则返回false</returns>
		public Boolean unit( Block blk)
		{
			if( blk == null) return false;
			// Only two free blocks, or two allocated blocks, can join, and only when this block
			// ends exactly where the other begins.
			if( this.startindex == -1  
				&&  blk.startindex == -1) 
			{
				if( this.startposition + this.size == blk.startPosition()) 
				{
					this.size += blk.blockSize();
					return true;
				}
			} 
			else if( this.startindex != -1 
				&&  blk.startindex != -1) 
			{


				// Allocated blocks must also continue each other's logical indexes, so that
				// position order and index order stay in step.
				if( this.startposition + this.size == blk.startPosition()
					&& this.tailIndex() + 1 == blk.startindex) 
				{
					int oldsize = this.objectsCount();
					addObjects(  blk.blockSize(), blk.objectsCount());
					// addObjects has already widened per_sizes, so the other block's sizes go in
					// right after the old count.
					if( !this.blocks.IsFixedObjectSize ) blk.per_sizes.CopyTo( this.per_sizes, oldsize);
					return true;
				}

			} 
			return false;
		}

		/// <summary>
		/// 根据对象的逻辑序号切割很大的内存块
		/// </summary>
		/// <param name="index">切割的逻辑序号位置</param>
		/// <param name="objsCount">要切割的对象的数目</param>
		/// <returns>切割得到的内存块</returns>
		private Block pickUp( int index, int objsCount) 
		{
			// A non-positive count yields null, which splits and freeObjects rely on to signal an
			// empty side.
			if( objsCount <= 0) return null;
			
			int[] picked_sizes= null;
			int picked_size=0;
			if( !this.blocks.IsFixedObjectSize ) 
			{
				/* it is not in fixed size model */
		
				picked_sizes = new int[ objsCount];
				Array.Copy( per_sizes, index - this.startindex, picked_sizes, 0, objsCount);
				for( int i = 0; i < objsCount; i ++) 
					picked_size += per_sizes[ i + index - this.startindex];
			} 
			else 
			{
				/* it is in fixed size model */
				picked_size = objsCount;
			}
			// The new block starts at this object's physical offset, so positions of the pieces
			// stay where the data already is.
			return new Block( this.blocks, this.objectPosition(index), picked_size, index, picked_sizes);
		}
		/// <summary>
		/// 返回以逻辑序号对象的大小
		/// </summary>
		/// <param name="logicalIndex"></param>
		/// <returns>对象的大小</returns>
		public int objectSize(int logicalIndex) 
		{
			return 
				(this.blocks.IsFixedObjectSize )
				? 1
				: per_sizes[ logicalIndex - this.startindex];
		}
		/// <summary>
		/// 以逻辑号设定对象的大小
		/// </summary>
		/// <param name="logicalIndex">对象的逻辑序号</param>
		/// <param name="size">大小</param>
		public void setObjectSize( int logicalIndex, int size) 
		{
			if( !this.blocks.IsFixedObjectSize ) per_sizes[ logicalIndex - this.startindex] = size;
		}
		/// <summary>
		/// 以逻辑号求对象的在块内的起始位置
		/// </summary>
		/// <param name="logicalIndex">对象的逻辑序号</param>
		/// <returns>计算出的起始位置</returns>
		public int objectPosition(int logicalIndex) 
		{
			int pos = this.startposition;

			if( this.blocks.IsFixedObjectSize ) 
			{
				// In fixed mode each object is one unit wide, so object 7 in a block starting at
				// index 5 and position 100 lies at 102.
				pos += ( logicalIndex - this.startindex) ;
			} 
			else 
			{
				for( int i = this.startindex; i < logicalIndex; i++) 
				{
					// In variable mode the offset is the sum of the sizes of all earlier objects
					// in the block, so the cost grows with the distance from the start.
					pos += per_sizes[ i-this.startindex];
				}
			}
			
			return pos;
		}

		/// <summary>
		/// 输出描述信息
		/// </summary>
		/// <returns>描述块的信息</returns>
		public override String ToString() 
		{
			String s = "";
			s = "position=" + this.startposition + ",size=" + this.size;
			if( !( this.startindex == -1)) 
			{
				s += ",index="+ this.startindex +",objsCount=" +  objectsCount(); 
			}
			return s+ "\r\n";
		}
	}
}
