using System;

namespace Kingdee.BOS.NotePrinting.Ctrl.Common.Util.List
{
	/// <summary>
	/// 管理对象列表在内存或文件中的存储块
	/// </summary>
	public class BlockTable
	{
		/// <summary>
		/// 指示是否固定每个对象的大小(为了加速内存使用)
		/// </summary>
		private Boolean _isFixedObjectSize;
		/// <summary>
		/// 当前已经使用的大小
		/// </summary>
		private int _currentUsage;
		/// <summary>
		/// 最大允许的容量
		/// </summary>
		private int _maxCapacity;
		/// <summary>
		/// 保存块列表
		/// </summary>
		private System.Collections.ArrayList _blocks;
		/// <summary>
		/// 存储在此表中对象的个数
		/// </summary>
		private int _objectsCount;

		/// <summary>
		/// 返回最大允许存储的容量
		/// </summary>
		public int MaxCapacity
		{
			get{ return _maxCapacity; }
		}
		/// <summary>
		/// 返回创建此对象时是否指定了对象为固定长度
		/// </summary>
		internal Boolean IsFixedObjectSize
		{
			get{ return _isFixedObjectSize;}
		}
		/// <summary>
		/// 返回存储在此表中对象的个数
		/// </summary>
		public int ObjectsCount
		{
			get{ return _objectsCount;}
		}

		/// <summary>
		/// 构造器
		/// </summary>
		/// <param name="maxCapacity">允许的最大容量，-1表示不限制容量</param>
		/// <param name="isFixed">是否为固定长度的对象模型；设置为true表示是定长，
		/// 意味着你的应用只使用位
		/// 设置为false可以提供更好的性能，因为你要关心每个对象的大小</param>
		public BlockTable( int maxCapacity, Boolean isFixed)
		{
			// Blocks are kept in the order of their physical positions; Allocate and FreeBlock
			// both rely on neighbours in this list being adjacent.
			this._blocks = new System.Collections.ArrayList( 50);
			this._maxCapacity = maxCapacity;
			this._currentUsage = 0;
			this._isFixedObjectSize = isFixed;
			this._objectsCount = 0;
		}

		/// <summary>
		/// 清空此表和它包含的块
		/// </summary>
		public void Clear()
		{
			this._blocks.Clear();
			this._currentUsage = 0;
			this._objectsCount = 0;
		}

		/// <summary>
		/// 根据对象的逻辑序号定位包含此序号的块
		/// </summary>
		/// <param name="logicalIndex">对象的逻辑序号</param>
		/// <returns>包含该逻辑序号的块</returns>
		public Block Locate( int logicalIndex)
		{
			// Only indexes from 0 to ObjectsCount - 1 are accepted; an index inside that range
			// that no block covers still returns null.
			if( logicalIndex < 0 || logicalIndex >= this._objectsCount)
				throw new IndexOutOfRangeException();

			int n = this._blocks.Count;
			for( int i = 0; i < n; i ++) {
				Block blk = ( Block) this._blocks[ i];
				if( blk.has( logicalIndex)) {
					/* Found! */
					return blk;
				}
			}
			return null;
		}

		/// <summary>
		/// 申请内存
		/// </summary>
		/// <param name="logicalIndex">对象的逻辑序号</param>
		/// <param name="objsCount">请求的对象的数目</param>
		/// <param name="size">要请求的内存量</param>
		/// <param name="atTail">是否在表的最后申请</param>
		/// <param name="onlyTest">是否只是测试是否可以申请，如果设为true则只是测试，不会真正的创建对象</param>
		/// <returns>申请的对象所管理的块</returns>
		public Block Allocate( int logicalIndex, int objsCount, int size, Boolean atTail, Boolean onlyTest)
		{
			// An index equal to ObjectsCount appends; anything larger leaves a gap and is
			// rejected.
			if( logicalIndex > this._objectsCount) 
			{
				// "illegal index";
				throw new IndexOutOfRangeException();
			}
			
			if( this.IsFixedObjectSize ) 
			{
				/* Each object uses one unit size for fixed size object case */
				size = objsCount;
			}

			/* Can't create a Block due to the restriction of the capacity of the Table
			 */
			if( this._maxCapacity != -1 && this._currentUsage + size > this._maxCapacity) return null;
			
			Block dest=null;
			Block former=null; /* 是要申请的块之前的块， 即在dest之前 */
			Block latter=null; /* 是要申请的块之后的块， 即在dest之后 */
			
			int n = this._blocks.Count;
			int postion=-1; /* where dest is located in the blocklist */
			int formerpos= -1;
			int allIdleObjsSize= 0;
			Boolean merge = false;
			
			if( atTail) 
			{
				/* afterused space*/
				if( n > 0) 
				{
					former = (Block) this._blocks[ n - 1];

					
					if( former.isIdleBlock() ) 
					{
						/* if idle,  find latter*/
						if( n > 1) 
						{
							latter = (Block) this._blocks[ n - 2];
							// The free tail block can only be merged into the previous allocated
							// block when that block's last index comes right before the new one.
							if( latter.tailIndex()== logicalIndex -1) merge = true;
							else latter = null;
						}
					} 
					else 
					{
						latter = former;
					}

				} 
				
			} 
			else 
			{
				/* 
				 * first find a blank suitable, if not find, then null
				 */

				for( int i = 0; i < n; i ++) 
				{
					former = (Block) this._blocks[ i];
					if( former.startIndex() == -1) 
					{
						/* If it is a idle block */
						if( former.blockSize() >= size) 
						{

							formerpos = i;
							dest = former;
							
							if ( latter!=null&&latter.tailIndex()+1 == logicalIndex )
							{
								merge = true;
								break;
							}

						}
						else allIdleObjsSize += former.blockSize();
						latter = null;
					} 
					else 
					{
						/* is not a idle block, and dest != null,then*/
						if( dest != null)
						{
							if( formerpos == i-1 && former.startIndex() == logicalIndex) 
							{
								merge = true;
								break;
							}
						}
						latter = former;
					}
				}
			}
			
			/* dest not found, we have to insert it into the block chain
			 */
			if( dest == null) 
			{
				if( this._maxCapacity == -1 || allIdleObjsSize+this._currentUsage+size <=  this._maxCapacity)
				{
					/* 有足够的已知的idle的空间(idle>size OR unknown_space+idle = size),
					 * NO! dest == null and former has no startIndex == -1:  */
					if( latter != null || former == null)
					{
						// A new block starts right after the last allocated block, or at position
						// 0 when the table is empty.
						int pos = ( former == null)? 0 : ( latter.startPosition() + latter.blockSize());
						dest = new Block( this, pos, size);
					
						/* return directly
						 */
						if( onlyTest ) return dest;

						this._blocks.Add( dest);
						postion = n;
					
						/* connect tails*/
						if( latter != null && latter.indexSequential(logicalIndex)) merge = true;
						
						n++;
					} 
					else if( former != null)
					{
						if ( onlyTest ) return former;
						// The trailing free block is grown to exactly the requested size and
						// reused instead of adding a new block.
						former.increaseSize( size - former.blockSize());
						dest = former;
						postion = n-1;
					}
				}
				else return null;
			}
			else
			{
				
				if ( onlyTest ) return dest;
				postion = formerpos;

			}

			int larger= -1; 
			// Every allocated block at or past the insertion index moves up by objsCount; a block
			// that straddles the index is remembered so it can be split.
			if( logicalIndex <= this._objectsCount) 
			{
				
				/* find block to update size */
				for (  int i = 0; i < n; i ++) 
				{
					former = (Block) this._blocks[ i];
					if( former.startIndex() == -1) continue; 
					if( former.tailIndex() < logicalIndex) continue;
					
					if( former.startIndex() < logicalIndex) 
						larger = i;
					else former.offsetStartIndex( objsCount);
				}
			}
			/* new block should be splitted */
			if( larger != -1) 
			{
				// Splitting inserts a block before dest when the straddling block comes earlier,
				// so dest's list position moves by one.
				if( larger < postion) postion++;

				Block [] splits =  ((Block)this._blocks[ larger]).splits( logicalIndex);
				this._blocks[ larger] = splits[ 0];
				splits[ 1].offsetStartIndex( objsCount);
				if( larger == n-1) 
					this._blocks.Add( splits[ 1]);
				else
					this._blocks.Insert( larger + 1, splits[ 1]);
			}

			if( merge) 
			{
				if( latter != null)
				{
					latter.addObjects( size, objsCount);
					// If the free block is larger than needed only its front is consumed;
					// otherwise it is removed from the list.
					if( dest.blockSize() != size)
						dest.cutFront( size);
					else this._blocks.RemoveAt( postion);
					
					dest = latter;

					/* update blocks*/
					if (postion >= 0 && postion < this._blocks.Count)
					{
						// After removal the block now at postion may be the next allocated run,
						// which is joined to keep the list compact.
						if( dest.unit(( Block) this._blocks[ postion])) 
							this._blocks.RemoveAt( postion);
					}
				} 
				else 
				{
					Block obj = ( Block) this._blocks[postion + 1];
					Block res = dest.cutFrontAsBlock( dest.blockSize() - size);
					if( res == dest || res == null) 
					{
						this._blocks.RemoveAt( postion);
						postion --;
					} 
					else this._blocks[postion] = res;
					dest.setAllocated( logicalIndex, objsCount);
					dest.unit( obj);
					this._blocks[ postion + 1] = dest;
				}
			} 
			else 
			{
				former = dest.cutFrontAsBlock( size);
				former.setAllocated( logicalIndex, objsCount);
				// cutFrontAsBlock returns dest itself when the whole free block is used, so
				// nothing new needs inserting.
				if( ! Object.Equals(former, dest)) 
					this._blocks.Insert( postion, former);
				dest = former;

			}
			dest.setObjectSize( logicalIndex, size);
			// Usage and object count are updated only here, after a real allocation; test runs
			// return earlier and change nothing.
			this._currentUsage += size;
			this._objectsCount += objsCount;
			return dest;
		}

		/// <summary>
		/// 释放一块内存
		/// </summary>
		/// <param name="blk">要被释放的块</param>
		/// <param name="logicalIndex">被释放的对象的起始逻辑序号</param>
		/// <param name="objsCount">释放的对象的个数</param>
		public void FreeBlock( Block blk, int logicalIndex, int objsCount)
		{
			int n = this._blocks.Count;
			int pos = -1;
			Block [] comp_blks= null;

			for( int i = 0; i < n; i ++) 
			{
				Block tmp = ( Block) this._blocks[ i];
				if( tmp.startIndex() == -1) continue;
				// Blocks are matched by start index, so blk must be the very block in the table
				// that holds the range being freed.
				if( blk.startIndex() == tmp.startIndex()) 
				{
					comp_blks = blk.freeObjects( logicalIndex, objsCount);
					pos = i;
				} 
				else 
				{
					// Allocated blocks after the freed range move down so logical indexes stay
					// without gaps.
					if( tmp.startIndex() > blk.tailIndex()) 
					{
						/* move lesser indexes by objsCount */
						tmp.offsetStartIndex( -objsCount);
					}
				}
			}

			int start = pos - 1;
			int end;
			if( comp_blks[ 0] == null && comp_blks[ 2] == null) 
			{
				this._blocks[ pos] = comp_blks[ 1];
				end = pos +1;
			}
			else
			{
				if( comp_blks[ 0] == null)
				{
					this._blocks[ pos] = comp_blks[ 1];
					this._blocks.Insert( pos + 1, comp_blks[ 2]);
					end = pos + 2;
				}
				else 
				{
					this._blocks[ pos] = comp_blks[ 0];
					this._blocks.Insert( pos + 1, comp_blks[ 1]);
					if( comp_blks[2] != null) this._blocks.Insert( pos +2, comp_blks[ 2]);
					end = pos + ( comp_blks[ 2]==null?2:3);
				}
			}

			// Neighbours from one before the changed range to its end are rejoined; each join
			// removes a block, so the loop index and end step back.
			for( int i = start; i < end; i++) 
			{
				/* Compute Joining */
				if( i < 0
					|| i >= this._blocks.Count - 1) continue;

				Block head = ( Block) this._blocks[ i];
				Block tail = ( Block) this._blocks[ i+ 1];
				if( head.unit( tail)) 
				{
					this._blocks.RemoveAt( i+1);
					end --;
					i--;
				}
			}

			this._objectsCount -= objsCount;
			// Usage drops by the physical size of the freed piece, which in variable mode is the
			// sum of the freed objects' sizes.
			this._currentUsage -= comp_blks[ 1].blockSize();
		}

		/// <summary>
		/// 释放一块内存
		/// </summary>
		/// <param name="blk">要被释放的块</param>
		/// <param name="logicalIndex">被释放的对象的起始逻辑序号</param>
		public void FreeBlock( Block blk, int logicalIndex)
		{
			// Frees from logicalIndex through the block's last object.
			FreeBlock( blk, logicalIndex, blk.tailIndex() - logicalIndex + 1);
			
		}

		/// <summary>
		/// 释放一块内存
		/// </summary>
		/// <param name="blk">要被释放的块</param>
		public void FreeBlock( Block blk)
		{
			FreeBlock( blk, blk.startIndex());
		}

		/// <summary>
		/// 输出块列表的信息
		/// </summary>
		/// <returns>描述块列表的信息</returns>
		public override string ToString()
		{
			return this._blocks.ToString();
		}
	}
}
