/*
 * Keeps an editable set of cell style attributes in the indexed slot array inherited from
 * ShareStyleAttributes, alongside bit masks for slots that hold a value, slots that changed
 * (dirty) and, added here, slots whose merged sources disagreed. Every single-value setter funnels
 * into _put, which stores a value only when it differs from the current one, updates the bits and
 * then calls update(). Group setters copy selected slots from another attribute set while _owner
 * is temporarily null, so only one update() at the end can act. The merge methods differ in how
 * they treat occupied slots: append and appendAll fill empty slots only, replace and replaceDirty
 * overwrite, and mix/putMix turn disagreeing slots into UNKOWN_VALUE. Border data takes three
 * slots per Position (pen style, line style, colour), found through the index helpers and handled
 * as a group.
 */
using System;

namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Style
{
    public class StyleAttributes : ShareStyleAttributes
    {
        #region 格式属性方法

		/// <summary>
		/// update() only acts while this is non-null, which is why the group setters clear it for
		/// the length of a batch and restore it afterwards.
		/// </summary>
		private Object _owner = null;
		private Object _listener = null;
		/// <summary>
		/// One bit per attribute index, set when merged sources held conflicting values; such a
		/// slot holds UNKOWN_VALUE.
		/// </summary>
		protected long _mixedBits;

		public StyleAttributes()
		{
		}

		internal StyleAttributes(ShareStyleAttributes ssa) : base(ssa)
		{
		}

		/// <summary>
		/// The base constructor receives the shared state, and the mixed-value bits are copied here
		/// on top of it.
		/// </summary>
		internal StyleAttributes(StyleAttributes sa) : base((ShareStyleAttributes)sa)
		{
			_mixedBits = sa._mixedBits;
		}

		public Object getOwner()
		{
			return _owner;
		}
		public void setOwner(Object owner)
		{
			_owner = owner; 
		}

		/// <summary>
		/// Acts only when an owner and a listener are both present and something is dirty; its one
		/// effect is to clear the dirty flag.
		/// </summary>
		public void update(){
			if (_owner!=null && _listener!=null && isDirty())
			{
				clearDirtyFlag();
			}
		}

		//格式化习惯用法
		public void setFont(ShareStyleAttributes ssa)
		{
			// Nulling _owner makes the update() call inside each _put do nothing, so the dirty
			// state built up by the batch survives until the single update() at the end.
			Object owner=_owner;
			_owner=null;

			// Only attributes that ssa actually holds are copied; anything ssa lacks keeps its
			// current value here.
			if (ssa.hasAttributes(FONT_NAME))           setFontName(ssa.getFontName());
			if (ssa.hasAttributes(FONT_ITALIC))         setItalic(ssa.isItalic());
			if (ssa.hasAttributes(FONT_UNDERLINE))      setUnderline(ssa.isUnderline());
			if (ssa.hasAttributes(FONT_BOLD))           setBold(ssa.isBold());
			if (ssa.hasAttributes(FONT_SIZE))           setFontSize(ssa.getFontSize());
			if (ssa.hasAttributes(FONT_WEIGHT))         setWeight(ssa.getWeight());
			if (ssa.hasAttributes(FONT_STRIKETHROUGH))  setStrikeThrough(ssa.isStrikeThrough());
			if (ssa.hasAttributes(FONT_COLOR))			setFontColor(ssa.getFontColor());
			if (ssa.hasAttributes(LANGUAGE_ID))			setLanguageID(ssa.getLanguageID());
			if (ssa.hasAttributes(ROTATION_ANGLE))		setRotationAngle(ssa.getRotationAngle());
			
			_owner=owner;
			update();
		}

		/// <summary>
		/// Takes six properties from the Font and does not suspend the owner, so the update()
		/// inside each setter can act after every step.
		/// </summary>
		public void setFont(System.Drawing.Font awtFont)
		{
			setFontName(awtFont.Name);
			setFontSize(awtFont.Size);
			setBold(awtFont.Bold);
			setItalic(awtFont.Italic);
			setUnderline(awtFont.Underline);
		    setStrikeThrough(awtFont.Strikeout);
		}

		public void setProtection(ShareStyleAttributes ssa)
		{
			Object owner=_owner;
			_owner=null;

			if (ssa.hasAttributes(PROTECTION_HIDDED))   setHided(ssa.isHided());
			if (ssa.hasAttributes(PROTECTION_LOCKED))   setLocked(ssa.isLocked());

			_owner=owner;
			update();
		}

		public void setInterior(ShareStyleAttributes ssa)
		{
			Object owner=_owner;
			_owner=null;

			if (ssa.hasAttributes(BACKGROUND_COLOR))    setBackground(ssa.getBackground());
			if (ssa.hasAttributes(PATTERN))             setPattern(ssa.getPattern());
			if (ssa.hasAttributes(PATTERN_COLOR))       setPatternColor(ssa.getPatternColor());

			_owner=owner;
			update();
		}

		public void setAlignment(ShareStyleAttributes ssa)
		{
			Object owner=_owner;
			_owner=null;

			if (ssa.hasAttributes(HORIZONTAL_ALIGN))    setHorizontalAlign(ssa.getHorizontalAlign());
			if (ssa.hasAttributes(VERTICAL_ALIGN))      setVerticalAlign(ssa.getVerticalAlign());
			if (ssa.hasAttributes(LINE_SPACING))     	setLinespacing(ssa.getLinespacing());
			if (ssa.hasAttributes(WORD_SPACING))     	setWordspacing(ssa.getWordspacing());
			if (ssa.hasAttributes(ROTATION))		setRotation(ssa.getRotation());
			if (ssa.hasAttributes(SHRINK_TEXT))		setShrinkText(ssa.isShrinkText());
			if (ssa.hasAttributes(WRAP_TEXT))		setWrapText(ssa.isWrapText());

			_owner=owner;
			update();
		}

		public void setBorder(ShareStyleAttributes ssa)
		{
			// The nested per-position calls save and restore the already-null owner, so their own
			// update() calls do nothing and only the final one here can act.
			Object owner=_owner;
			_owner=null;

			setBorder(Position.LEFT,ssa);
			setBorder(Position.TOP,ssa);
			setBorder(Position.RIGHT,ssa);
			setBorder(Position.BOTTOM,ssa);
			setBorder(Position.DIAGONALRIGHT,ssa);
			setBorder(Position.DIAGONALLEFT,ssa);

			_owner=owner;
			update();
		}

		public void setBorder(Position pos,ShareStyleAttributes ssa)
		{
			Object owner=_owner;
			_owner=null;

			// Each of the three border slots for pos is copied only if ssa holds it.
			if (ssa.hasAttributes(getBorderPenStyleIndex(pos)))   setBorderPenStyle(pos,ssa.getBorderPenStyle(pos));
			if (ssa.hasAttributes(getBorderLineStyleIndex(pos)))  setBorderLineStyle(pos,ssa.getBorderLineStyle(pos));
			if (ssa.hasAttributes(getBorderColorIndex(pos))) 	  setBorderColor(pos,ssa.getBorderColor(pos));

			_owner=owner;
			update();
		}

		public void setBorder(Border bdr)
		{
			// The border is applied at the position the Border object reports for itself.
			setBorder(bdr,bdr.getPosition());
		}

		public void setBorder(Border bdr,Position pos)
		{
			Object owner=_owner;
			_owner=null;

			// Unlike the ShareStyleAttributes overload, all three values are written
			// unconditionally, so whatever bdr returns replaces the current ones.
			setBorderPenStyle(pos,bdr.getPenStyle());
			setBorderLineStyle(pos,bdr.getLineStyle());
		    setBorderColor(pos,bdr.getColor());

			_owner=owner;
			update();
		}

		public void put(int index, Object attr)
		{
			// Rejects indexes outside 0..ATTRS_COUNT-1 before the raw array write in _put.
			if ((index >= ATTRS_COUNT || index < 0))
				throw new ArgumentException(); 
			
			_put(index,attr);
	    }

		public void put(String id, Object attr)
		{
			_put(getIndex(id), attr);
		}

		/**
		 * @return 1 succeed
		 *         0 no change because the new value equals the old value
		 */
		private int _put(int index, Object newAttr)
		{
			int ret = 0;
			Object oldAttr = _attrs[index];
			// Putting null into an empty slot changes nothing and returns 0.
			if (oldAttr == null)
			{	// oldAttr==null
				// newAttr may be null
				if (newAttr!=null)
				{
					_attrs[index] = newAttr;
					// Each index owns one bit; index 3 gives bits = 8.
					long bits = 1L<<index;
					
					_attrsBits |= bits;
					setDirty(bits);
					ret = 1;
				}


			}
			else
			{
				// A null newAttr counts as different here, so it clears an occupied slot.
				if (!oldAttr.Equals(newAttr))
				{
					_attrs[index] = newAttr;
					long bits = 1L<<index;

				    // XOR clears the bit because an occupied slot always has its bit set at this
				    // point.
				    if (newAttr==null)
						_attrsBits ^= bits;
					
					setDirty(bits);

				    ret = 1;
				}
			}
			
			// Runs even when nothing changed.
			update();

			return ret;
		}

	/**
	 * @return  0=no put 1=put as a definite attribute 2=put as a mixed attribute
	 */
	public int putMix(int index,Object newAttr)
	{
		long bits = 0L;

		Object oldAttr = _attrs[index];

		// An empty slot simply takes the new value as a definite attribute.
		if (oldAttr==null)
		{		
			if (newAttr!=null)
			{
				_attrs[index] = newAttr;

				bits = 1L<<index;
			    _attrsBits|=bits;
				
				setDirty(bits);

				return 1;
			}
		}
		else
		{
			// A null newAttr never disturbs an existing value; a different non-null one, such as
			// 12 meeting 10, turns the slot into UNKOWN_VALUE. _attrsBits is left as it is because
			// the slot was already occupied.
			if (newAttr!=null && !oldAttr.Equals(newAttr))
			{	// Mix

				_attrs[index] = UNKOWN_VALUE;

				bits = 1L<<index;
				setDirty(bits);

				_mixedBits |= bits;
				
				return 2;
			}
		}

		return 0;
	}

	public bool isMixedAttribute(int index)
	{
		return ((_mixedBits & (1L<<index))!=0L);
	}

	public bool isEntireMixedBorder(Position pos)
	{
		return isAllMixed(getBorderBits(pos));
	}

	/// <summary>
	/// True only when every requested bit is mixed; with bits 0b110 and _mixedBits 0b010 the result
	/// is false.
	/// </summary>
	public bool isAllMixed(long bits)
	{
		return ((_mixedBits & bits)==bits);
	}

	public int append(ShareStyleAttributes ssa, bool bChangeDirtyFlag)
	{
		return append(ssa,bChangeDirtyFlag,count());
	}

	/**
	 *   将ssa的内容complete到自己身上，
	 *   从第0个属性到第（count-1）个属性
	 *   无此属性或者不设置则跳过
	 *   @param ssa 被添加对象
	 *   @param bChangeDirtyFlag true时设置dirty属性。
	 *   @param count 0 to count
	 *   @return 实际添加的属性个数
	 */
	public int append(ShareStyleAttributes ssa, bool bChangeDirtyFlag, int count)
	{
		// Returns early when ssa holds nothing or when isFull reports the first count slots as
		// already taken.
		if (ssa._attrsBits == 0L || isFull(getAllBits(count)))	        
			return 0;

		int len=0;

		for(int i=0; i<count; i++)
			if (appendAttribute(ssa,i,bChangeDirtyFlag)) len++;

		update();

		return len;
	}

	public bool appendAttribute(ShareStyleAttributes ssa, int index, bool bChangeDirtyFlag)
	{
	    Object attr=ssa._attrs[index];
	    // Copies only known values into empty slots here; occupied slots and UNKOWN_VALUE sources
	    // are skipped.
	    if (attr!=null && attr!=UNKOWN_VALUE && _attrs[index]==null) 
	    {
	    	_attrs[index]=attr;
			long bits=1L<<index;
	    	_attrsBits|=bits;
	    	if (bChangeDirtyFlag) setDirty(bits);
	    	return true;
	    }
		return  false;
	}

	public int appendAll(ShareStyleAttributes ssa, bool bChangeDirtyFlag, int count)
	{
		// Unlike append, an UNKOWN_VALUE source is copied too, and its slot is recorded as mixed
		// here.
		if (ssa._attrsBits == 0L || isFull(getAllBits(count)))	        
			return 0;

		int len=0;

		for(int i=0; i<count; i++)
		{
			Object attr=ssa._attrs[i];
			if (attr != null && _attrs[i] == null) 
			{
				_attrs[i] = attr;
				long bits = 1L<<i;
				_attrsBits |= bits;
				if (bChangeDirtyFlag) setDirty(bits);
				if (attr==UNKOWN_VALUE) _mixedBits |= bits;
				len++;
			}
		}

		update();
		return len;
	}

	public int appendBorderAttributes(ShareStyleAttributes ssa, Position posSrc, Position posDst)
	{
		int len=0;

		// Despite its name, srcIndex holds the destination slot, and the value comes from the
		// matching posSrc slot of ssa. Only destination slots that are still empty are filled, and
		// _put's 1 or 0 adds to the count.
		int srcIndex = getBorderLineStyleIndex(posDst);
		if (!hasAttributes(srcIndex))
			len+=_put(srcIndex,ssa._get(getBorderLineStyleIndex(posSrc)));

		srcIndex = getBorderPenStyleIndex(posDst);
		if (!hasAttributes(srcIndex))
			len+=_put(srcIndex,ssa._get(getBorderPenStyleIndex(posSrc)));

		srcIndex = getBorderColorIndex(posDst);
		if (!hasAttributes(srcIndex))
			len+=_put(srcIndex,ssa._get(getBorderColorIndex(posSrc)));
		
		return len;
	}

	/**
	 *  用posSrc位置的Border替换posDst位置的border
	 *
	 */
	public bool copyBorderAttributes(ShareStyleAttributes ssa, Position posSrc, Position posDst)
	{
		// For the same position, values, presence bits, dirty bits and (when ssa is a
		// StyleAttributes) mixed bits are all copied as they stand, including nulls.
		if (posSrc==posDst)
		{
			int i   = getBorderLineStyleIndex(posSrc);
			_attrs[i] = ssa._attrs[i];

			i   = getBorderPenStyleIndex(posSrc);
			_attrs[i] = ssa._attrs[i];

			i   = getBorderColorIndex(posSrc);
			_attrs[i] = ssa._attrs[i];

			long bits=getBorderBits(posSrc);
			_attrsBits &=~bits;
			_attrsBits |= ssa._attrsBits & bits;

			_dirtyBits &=~bits;
			_dirtyBits |= ssa._dirtyBits & bits;

			// When ssa is a plain ShareStyleAttributes, this object's mixed bits for the group
			// stay unchanged.
			if (ssa is StyleAttributes)
			{
				StyleAttributes  _sa=(StyleAttributes)ssa;
				
				_mixedBits &= ~bits;
				_mixedBits |=  _sa._mixedBits & bits;
			}
		}
		else
		{
			int indexDst   = getBorderLineStyleIndex(posDst);
			int indexSrc   = getBorderLineStyleIndex(posSrc);
			_attrs[indexDst] = ssa._attrs[indexSrc];

			_attrs[getBorderPenStyleIndex(posDst)] = ssa._attrs[getBorderPenStyleIndex(posSrc)];

			_attrs[getBorderColorIndex(posDst)] = ssa._attrs[getBorderColorIndex(posSrc)];

			long bitsDst=getBorderBits(posDst);
			long bitsSrc=getBorderBits(posSrc);
			
			_attrsBits &=~bitsDst;
			// Shifts the source group by the gap between the two line-style indexes, so the pen
			// and colour bits must sit at the same offsets from their line-style index in both
			// positions. With indexes 20 and 23, a bit at 21 lands at 24.
			_attrsBits |= (ssa._attrsBits & bitsSrc) >>indexSrc<<indexDst;

			_dirtyBits &=~bitsDst;
			_dirtyBits |= (ssa._dirtyBits & bitsSrc) >>indexSrc<<indexDst;

			if (ssa is StyleAttributes)
			{
				StyleAttributes  _sa=(StyleAttributes)ssa;

				_mixedBits &= ~bitsDst;
				_mixedBits |= (_sa._mixedBits & bitsSrc) >>indexSrc<<indexDst;
			}
		}
		// No update() runs here, and the result is true in both branches.
		return true;
	}

	/*
	 *   把dirty属性替换到自己身上，
	 *   从第0个属性到第（count-1）个属性无此属性或者不需要修改则跳过
	 */
	public int replaceDirty(ShareStyleAttributes ssa)
	{
		// The range is inclusive, so count()-1 covers every attribute.
		return replaceDirty(ssa,0,count()-1,true);
	}

	/*
	 *   把dirty属性替换到自己身上，
	 *   从第from个属性到第to个属性无此属性或者不需要修改则跳过
	 */
	public int replaceDirty(ShareStyleAttributes ssa, int from, int to)
	{
		return replaceDirty(ssa,from,to,true);
	}

	/*
	 *   把dirty属性替换到自己身上，
	 *   从第0个属性到第（count-1）个属性无此属性或者不需要修改则跳过
	 */
	public int replaceDirty(ShareStyleAttributes ssa, bool replaceNull)
	{
		return replaceDirty(ssa,0,count()-1,replaceNull);
	}

	/*
	 *   把dirty属性替换到自己身上，
	 *   从第from个属性到第to个属性无此属性或者不需要修改则跳过
	 */
	private int replaceDirty(ShareStyleAttributes ssa, int from, int to, bool replaceNull)
	{
		// Nothing is done unless ssa is dirty.
		if (!ssa.isDirty())
			return 0;

		int len=0;

		for(int i=from; i<=to; i++)
			if (replaceDirtyAttribute(ssa,i,replaceNull)) len++;

        update();
				
		return len;      
	}

	public int replaceDirty(ShareStyleAttributes ssa, ShareStyleAttributes referSSA)
	{
		if (!ssa.isDirty())
			return 0;

		int len=0;
		
		// Each slot is compared against referSSA before an empty slot here is filled.
		for (int i=0; i<count(); i++)
			if (replaceDirtyAttribute(ssa,i,referSSA)) len++;

        update();
				
		return len;      
	}	

	public bool replaceDirtyAttribute(ShareStyleAttributes ssa, int i)
	{
		return replaceDirtyAttribute(ssa,i,true);
	}

	public bool replaceDirtyAttribute(ShareStyleAttributes ssa, int i, bool replaceNull)
	{
		// Only slots that ssa marks dirty are considered, and UNKOWN_VALUE is never copied. A
		// dirty null in ssa clears an occupied slot here.
		if (ssa.isDirtyAttribute(i))
		{
			Object attr=ssa._attrs[i];
			if (attr!=UNKOWN_VALUE)
			{
				Object _attrHere=_attrs[i];
				if (_attrHere==null)
				{
					// Whether an empty slot here may take ssa's value, including a null, is
					// decided by replaceNull.
					if (replaceNull)
					{
						_attrs[i]=attr;
						long bits = 1L<<i;
		        		if (attr!=null) _attrsBits|=bits;
		        		else _attrsBits &=~bits;
						setDirty(bits);				
		        		return true;
					}
				}
				else
				{
				    if (!_attrHere.Equals(attr)) 
				    {
	        			_attrs[i]=attr;
						long bits = 1L<<i;
		        		if (attr!=null) _attrsBits|=bits;
		        		else _attrsBits &=~bits;
						setDirty(bits);				
	        			return true;
				    }
				}
			}
		}
		return  false;
	}

	public bool replaceDirtyAttribute(ShareStyleAttributes ssa, int i, ShareStyleAttributes referSSA)
	{
		if (ssa.isDirtyAttribute(i))
		{
			Object attr=ssa._attrs[i];
			if (attr!=UNKOWN_VALUE)
			{
				Object _attrHere=_attrs[i];
				if (_attrHere==null)
				{
					if (attr!=null)
					{
						// An empty slot is filled only if referSSA holds a different non-null
						// value: with ssa bold=true and referSSA bold=false it is filled, with
						// referSSA bold=true or null it stays empty.
						if (referSSA!=null && referSSA._attrs[i]!=null && !attr.Equals(referSSA._attrs[i]))
						{
							_attrs[i]=attr;
							long bits = 1L<<i;
		        			_attrsBits|=bits;
							setDirty(bits);				
		        			return true;
						}
					}
				}
				else
				{
				    if (!_attrHere.Equals(attr)) 
				    {
	        			_attrs[i]=attr;
	        			long bits = 1L<<i;
	        			// As in the two-argument overload, a null attr here clears the
	        			// bit in _attrsBits.
	        			if (attr!=null) _attrsBits |= bits;
	        			else _attrsBits &= ~bits;
						setDirty(bits);				
	        			return true;
				    }
				}
			}
		}
		return  false;
	}	

	public int replaceDirtyBorder(ShareStyleAttributes ssa, Position pos)
	{
		int len=0;
		
		// Uses the replaceNull=true overload, and no update() follows beyond what the callees do.
		if (replaceDirtyAttribute(ssa,getBorderPenStyleIndex(pos))) len++;
		if (replaceDirtyAttribute(ssa,getBorderLineStyleIndex(pos))) len++;
		if (replaceDirtyAttribute(ssa,getBorderColorIndex(pos))) len++;
		return len;
	}

	public int replaceDirtyBorder(ShareStyleAttributes ssa, Position posFrom, Position posTo)
	{
		int len=0;

		int i=getBorderLineStyleIndex(posFrom);
		// Goes through _put, so a dirty null at posFrom clears the posTo slot and every change
		// runs update().
		if (ssa.isDirtyAttribute(i)) len+=_put(getBorderLineStyleIndex(posTo),ssa._get(i));

		i=getBorderPenStyleIndex(posFrom);
		if (ssa.isDirtyAttribute(i)) len+=_put(getBorderPenStyleIndex(posTo),ssa._get(i));

		i=getBorderColorIndex(posFrom);
		if (ssa.isDirtyAttribute(i)) len+=_put(getBorderColorIndex(posTo),ssa._get(i));

		return len;
	}

	/*
	 *    replace用来即attr属性的值非unknown，就替换
	 *                被替换属性非exist，无badbits，改变dirtybits，无listener等。
	 */
	public int replace(ShareStyleAttributes ssa)
	{
		int len=0;

		for(int i=0; i<count(); i++)
		{
			Object attr = ssa._attrs[i];

			// Null and UNKOWN_VALUE sources are skipped, so this overload never clears a slot.
			if (attr!=null && attr != UNKOWN_VALUE)
			{
				Object _attrHere=_attrs[i];
				if (_attrHere==null || !_attrHere.Equals(attr)) 
				{
					_attrs[i] = attr;
					long bits = 1L<<i;
					_attrsBits |= bits;
					setDirty(bits);
                    len++;
				}
			}
		}
			
		update();

		return len;
	}


	/*
	 *  按位，把非空属性字段赋值到自身。
	 *  
	 *  @return 替换了几个属性
	 */
	public int replace(ShareStyleAttributes ssa, long bits)
	{	
		int len=0;

		long mask = 1L;

		for(int i=0; i<count(); i++)
		{
			// mask walks one bit per index: bits = 5 selects indexes 0 and 2.
			if ( (bits & mask) != 0L )
			{
				Object attr=ssa._attrs[i];
				if (attr!=null && attr!=UNKOWN_VALUE)
				{
					// No equality check is made, so a selected slot is marked dirty even when its
					// value is unchanged.
					_attrs[i]=attr;
					_attrsBits |= mask;
					setDirty(mask);
					len++;
				}
			}
			mask<<=1;
		}
		update();
		return len;
	}


	/*
	 * 添加在不冲突的基础上 ，相当于合并两格式，
	 *
	 * @return 属性存在冲突的个数
	 */
	public int mix(ShareStyleAttributes ssa, bool bExceptBorder)
	{
		if (ssa==null) return 0;

		int c=0;
		
		// With bExceptBorder, only slots below BORDER_START are merged, the same boundary that
		// clearBorderAttribures uses for border slots.
		int n = bExceptBorder?BORDER_START:count();

		for(int i=0; i<n; i++)
		{
			// Slots already mixed stay mixed and are not counted again.
			if (!isMixedAttribute(i))
			{
				if (putMix(i,ssa._get(i)) > 1) c++;
			}
		}

		return c;
	}

	public int mix(ShareStyleAttributes[] aSSA, bool bExceptBorder)
	{
		if (aSSA==null || aSSA.Length==0) return 0;

		int c=0;
		
		int n = bExceptBorder?BORDER_START:count();
		for(int i=0; i<n; i++)
		{
			if (!isMixedAttribute(i))
			{
				for(int j=0; j<aSSA.Length; j++)
				{
					// The first source to conflict stops the inner loop. Sources 10, 10, 12 on an
					// empty slot store 10, skip the second 10 and count one conflict at 12.
					if (putMix(i,aSSA[j]._get(i)) > 1)	{c++; break;}
				}
			}
		}	

		return c;
	}

	public int mixBorder(Border bdr, Position pos)
	{
		int len=0;
		int index=getBorderLineStyleIndex(pos);
		// Each of the three border slots is merged against bdr's value unless it is already mixed.
		if (!isMixedAttribute(index))
		{
			if (putMix(index,bdr.getLineStyle()) > 1)  
				len++;
		}
		
		index=getBorderPenStyleIndex(pos);
		if (!isMixedAttribute(index))
			if (putMix(index,bdr.getPenStyle()) > 1)    
				len++;
		
		index=getBorderColorIndex(pos);
		if (!isMixedAttribute(index))
		{
			if (putMix(index,bdr.getColor()) > 1)    
				len++;
		}		

		return len;
	}


	/*
	 * clear all border attrs
	 */
	public void clearBorderAttribures()
	{
		for(int i = BORDER_START; i < ATTRS_COUNT; i++)
			_attrs[i] = null;
    
		// Clears the presence, dirty and mixed bits for every border slot at once.
		long mask = ~_allBorderBits;
    
		_attrsBits &= mask;
		_dirtyBits &= mask;
		_mixedBits &= mask;
	}

	/**
	 * clear one border attrs
	 */
	public void clearBorderAttribures(Position pos, bool setDirty)
	{
		int index=getBorderLineStyleIndex(pos);
		_attrs[index] = null;
		_attrs[getBorderPenStyleIndex(pos)] = null;
		_attrs[getBorderColorIndex(pos)] = null;
		
		long bits = getBorderBits(pos);
		
		_attrsBits &=~bits;
		// The bool parameter shadows the setDirty method and chooses whether the cleared group is
		// marked dirty or clean.
		if (setDirty)
			_dirtyBits |= bits;
		else
			_dirtyBits &= ~bits;
		_mixedBits &=~bits;
	}

	public void clearAttributes()
	{
		 // An empty set returns early, so _listener and _hashCode are then left as they were.
		 if (isEmpty()) return;

		 for(int i=0; i<_attrs.Length; i++)
			 _attrs[i] = null;

		_attrsBits = 0L;
		_dirtyBits = 0L;
		_mixedBits = 0L;
        _listener = null;
        _hashCode = -1;
	}

	public void clearAttributes(long bits)
	{
		if (isEmpty() || bits==0L) return;

		long mask = 1L;

		for(int i=0, n=count(); i<n; i++)
		{
			if ( (bits & mask) != 0L )
			{
				_attrs[i] = null;
				_attrsBits &=~mask;
				_mixedBits &=~mask;
				// Cleared slots are marked dirty so that later dirty-based copies carry the
				// removal.
				_dirtyBits |= mask;

				// The loop stops once nothing is held, so later selected bits are not marked
				// dirty.
				if (_attrsBits == 0L)
				{
					break;
				}
			}
			mask<<=1;
		}
        _hashCode = -1;
	}

	public void validateBorderAttributes()
	{   
		// Only the four sides are checked, not the diagonals. A side whose line style is NULL_LINE
		// with no pen style and no colour has that line style removed through _put.
		if (!hasBordersAttributes()) return;

		if ((LineStyle)_get(BORDER_LEFT_LINESTYLE) == LineStyle.NULL_LINE && 
			_get(BORDER_LEFT_PENSTYLE) == null && 
			_get(BORDER_LEFT_COLOR) == null)
			_put(BORDER_LEFT_LINESTYLE, null);

		if ((LineStyle)_get(BORDER_TOP_LINESTYLE) == LineStyle.NULL_LINE &&
			_get(BORDER_TOP_PENSTYLE) == null && 
			_get(BORDER_TOP_COLOR) == null)
			_put(BORDER_TOP_LINESTYLE, null);

		if ((LineStyle)_get(BORDER_RIGHT_LINESTYLE) == LineStyle.NULL_LINE && 
			_get(BORDER_RIGHT_PENSTYLE) == null && 
			_get(BORDER_RIGHT_COLOR) == null)
			_put(BORDER_RIGHT_LINESTYLE, null);

		if ((LineStyle)_get(BORDER_BOTTOM_LINESTYLE) == LineStyle.NULL_LINE && 
			_get(BORDER_BOTTOM_PENSTYLE) == null && 
			_get(BORDER_BOTTOM_COLOR) == null)
			_put(BORDER_BOTTOM_LINESTYLE, null);
	}

	public void setFontName(String name)
	{
		_put(FONT_NAME,name);
	}

	public void setLanguageID(String id)
	{
		_put(LANGUAGE_ID,id);
	}

	public void setRotationAngle(int angle)
	{
		_put(ROTATION_ANGLE,angle);
	}

	public void setFontSize(float size)
	{
		_put(FONT_SIZE,size);
	}

	public void setFontSizeF(float size)
	{
		_put(FONT_SIZE,size);
	}

	public void setBold(bool bBold)
	{
		_put(FONT_BOLD,bBold);
	}

	public void setItalic(bool bItalic)
	{
		_put(FONT_ITALIC,bItalic);
	}

	public void setUnderline(bool bUnderline)
	{
		_put(FONT_UNDERLINE,bUnderline);
	}

	public void setStrikeThrough(bool bStrikeThrough)
	{
		_put(FONT_STRIKETHROUGH,bStrikeThrough);
	}

	public void setWeight(float weight)
	{
		_put(FONT_WEIGHT,weight);
	}

	public void setFontColor(System.Drawing.Color clr)
	{
		_put(FONT_COLOR,clr);
	}

	public void setBackground(System.Drawing.Color clr)
	{
		_put(BACKGROUND_COLOR,clr);

		/* 当单元格背景色有效而填充样式未定义或无效时，应设置填充样式。
		   但如果填充样式不等于Pattern.None，则无需设置 */
    	if(!Styles.isNullColor(clr)){
			// A real colour needs a fill, so Solid is set when no pattern is held or the pattern
			// is None.
			if(!hasAttributes(ShareStyleAttributes.PATTERN) || getPattern() == Pattern.None)
				setPattern(Pattern.Solid);
			// PATTERN is marked dirty even when the pattern already was Solid.
			setDirty(1L << ShareStyleAttributes.PATTERN);
		}
    	else{
    		// A null colour turns any held pattern other than None back to None.
    		if(hasAttributes(ShareStyleAttributes.PATTERN) && getPattern() != Pattern.None)
    			setPattern(Pattern.None);
    	}
	}

	public void setPattern(Pattern ptn)
	{
		_put(PATTERN,ptn);
	}

	public void setPatternColor(System.Drawing.Color clr)
	{
		_put(PATTERN_COLOR,clr);
	}

	public void setHorizontalAlign(HorizontalAlignment hAlign)
	{
		_put(HORIZONTAL_ALIGN,hAlign);
	}

	public void setVerticalAlign(VerticalAlignment vAlign)
	{
		_put(VERTICAL_ALIGN,vAlign);
	}

	public void setWrapText(bool bWrapText)
	{
		_put(WRAP_TEXT,bWrapText);
	}

	public void setShrinkText(bool bShrinkText)
	{
		_put(SHRINK_TEXT,bShrinkText);
	}


	public void setClip(bool bClip)
	{
		_put(AUTO_CLIP,bClip);
	}

	public void setRotation(int rotation)
	{
		// Values are kept within -90..90 by remainder: 100 becomes 9 and -100 becomes -9.
		_put(ROTATION, rotation % 91);
	}

	public void setLinespacing(float lineSpacing)
	{
		_put(LINE_SPACING,lineSpacing);
	}

	public  void setWordspacing(float wordSpacing)
	{
		_put(WORD_SPACING,wordSpacing);
	}

	/**
	 *  设置Rect四周的边缺
	 *  @param pad 可以为空
	 */
	public void setPadding(Rect pad)
	{
		_put(PADDING,pad);
	}

	public void setPadding(Dir dir, int pad)
	{
		// A new Rect is built instead of editing the stored one: editing it in place would make
		// _put compare the object with itself, see it as equal and record no change.
		Rect padding = (Rect)_get(PADDING);
		if (padding == null || padding.@get(dir) != pad)
		{
			if (padding == null)
				padding = new Rect(0, 0, 0, 0);
			else
				padding = padding.getCopy();

			padding.@set(dir, pad);
			_put(PADDING, padding);
		}
	}

	/**
	 *  图层
	 *  @param layerId 可以为空
	 */
	public void setLayerId(String layerId)
	{
		_put(LAYER_ID, layerId);
	}

	/**
	 *  单元格打印后内容的位置
	 *  @param position 可以为空
	 */
	public void setOutputPos(String position)
	{
		_put(OutputPosition, position);
	}
	
	public void setLocked(bool bLocked)
	{
		_put(PROTECTION_LOCKED,bLocked);
	}

	public void setHided(bool bHided)
	{
		_put(PROTECTION_HIDDED,bHided);
	}

	/*********************number的属性*******************/
	public void setNumberFormat(String fmt)
	{
		_put(NUMBER_FORMAT,fmt);
	}

	public void setIgnoreDecimal(bool bIgnoreDecimal)
	{
		_put(IGNORE_DECIMAL,bIgnoreDecimal);
	}
    public void setIsIgnoreZero(bool bIgnoreZero)
    {
        _put(IGNORE_ZERO, bIgnoreZero);
    }

	public void setShowZero(bool bShowZero)
	{
		_put(SHOW_ZERO,bShowZero);
	}

	/**
	 * 以下的方法在底层是一样的。属性名不一样
	 * @param pos :LEFT/TOP/RIGHT/BOTTOM/DIAGONAL
	 */
	public void setBorderPenStyle(Position pos, PenStyle ps)
	{
		// All three border setters map pos to its slot index and share _put's change and dirty
		// handling.
		_put(getBorderPenStyleIndex(pos), ps);
	}
	public void setBorderLineStyle(Position pos, LineStyle ls)
	{
		_put(getBorderLineStyleIndex(pos), ls);
	}
	public void setBorderColor(Position pos, System.Drawing.Color clr)
	{
		_put(getBorderColorIndex(pos), clr);
	}
	#endregion
    }
}
