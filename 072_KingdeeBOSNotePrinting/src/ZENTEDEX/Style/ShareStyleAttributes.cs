/*
 * Defines a fixed catalogue of 48 numbered style attribute slots for note printing, and a value
 * object that holds one value per slot. Static initializers number the slots in declaration order,
 * and the static constructor then builds group bit masks (each border side, font, interior,
 * alignment, protection) and a two-way table between slot indices and text names. Each instance
 * keeps an object array indexed by slot plus two 64-bit masks, one marking present slots and one
 * marking dirty slots. Comparison helpers (crashBits, sameBits, Equals) walk these masks to find
 * slots whose values conflict or match across two instances, and typed getters unbox single slots.
 */
using System;
using System.Text;
using System.Collections;
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Style
{
	public class ShareStyleAttributes
	{
		/// <summary>
		/// Shared sentinel meaning a slot's value is undetermined; hasAttributes and isUnsureValue
		/// recognise it by reference, so only this instance counts, not any other Unknown.
		/// </summary>
		public static ShareStyleAttributes.Unknown UNKOWN_VALUE = new ShareStyleAttributes.Unknown();

		public class Unknown
		{
			public override String ToString()
			{
				return "Unknown";
			}
		}

		/// <summary>
		/// Running counter for slot numbers. Static field initializers run in textual order, and
		/// each x = _index++ takes the current value before advancing it, so START and FONT_NAME
		/// are both 0, FONT_SIZE is 1 and SHOW_ZERO ends at 29. Inserting a field anywhere shifts
		/// every later index and every mask built from them.
		/// </summary>
		protected static int _index = 0;
		public static int START = ShareStyleAttributes._index;

		public static int FONT_NAME = ShareStyleAttributes._index++;
		public static int FONT_SIZE = ShareStyleAttributes._index++;
		public static int FONT_COLOR = ShareStyleAttributes._index++;
		public static int FONT_BOLD = ShareStyleAttributes._index++;
		public static int FONT_WEIGHT = ShareStyleAttributes._index++;
		public static int FONT_ITALIC = ShareStyleAttributes._index++;
		public static int FONT_UNDERLINE = ShareStyleAttributes._index++;
		public static int FONT_STRIKETHROUGH = ShareStyleAttributes._index++;
		public static int LANGUAGE_ID = ShareStyleAttributes._index++;
		public static int ROTATION_ANGLE = ShareStyleAttributes._index++;

		public static int BACKGROUND_COLOR = ShareStyleAttributes._index++;
		public static int PATTERN = ShareStyleAttributes._index++;
		public static int PATTERN_COLOR = ShareStyleAttributes._index++;

		public static int NUMBER_FORMAT = ShareStyleAttributes._index++;

		public static int PROTECTION_LOCKED = ShareStyleAttributes._index++;
		public static int PROTECTION_HIDDED = ShareStyleAttributes._index++;
	
		public static int HORIZONTAL_ALIGN = ShareStyleAttributes._index++;
		public static int VERTICAL_ALIGN = ShareStyleAttributes._index++;
		public static int WRAP_TEXT = ShareStyleAttributes._index++;
		public static int SHRINK_TEXT = ShareStyleAttributes._index++;
		public static int ROTATION = ShareStyleAttributes._index++;
		public static int LINE_SPACING = ShareStyleAttributes._index++;
		public static int WORD_SPACING = ShareStyleAttributes._index++;
		public static int PADDING = ShareStyleAttributes._index++;
		public static int AUTO_CLIP = ShareStyleAttributes._index++;
		public static int LAYER_ID = ShareStyleAttributes._index++;
		public static int OutputPosition=ShareStyleAttributes._index++;
		public static int IGNORE_DECIMAL = ShareStyleAttributes._index++;
		public static int IGNORE_ZERO = ShareStyleAttributes._index++;
		public static int SHOW_ZERO = ShareStyleAttributes._index++;

		/// <summary>
		/// Read before any border field advances the counter: BEFORE_BORDER is 29 (SHOW_ZERO) and
		/// BORDER_START is 30. Each side then takes three consecutive slots in line style, pen
		/// style, colour order: left 30-32, top 33-35, right 36-38, bottom 39-41, diagonal-left
		/// 42-44, diagonal-right 45-47.
		/// </summary>
		public static int BEFORE_BORDER = ShareStyleAttributes._index - 1;
		public static int BORDER_START = ShareStyleAttributes._index;

		public static int BORDER_LEFT_LINESTYLE = ShareStyleAttributes._index++;
		public static int BORDER_LEFT_PENSTYLE = ShareStyleAttributes._index++;
		public static int BORDER_LEFT_COLOR = ShareStyleAttributes._index++;

		public static int BORDER_TOP_LINESTYLE = ShareStyleAttributes._index++;
		public static int BORDER_TOP_PENSTYLE = ShareStyleAttributes._index++;
		public static int BORDER_TOP_COLOR = ShareStyleAttributes._index++;

		public static int BORDER_RIGHT_LINESTYLE = ShareStyleAttributes._index++;
		public static int BORDER_RIGHT_PENSTYLE = ShareStyleAttributes._index++;
		public static int BORDER_RIGHT_COLOR = ShareStyleAttributes._index++;

		public static int BORDER_BOTTOM_LINESTYLE = ShareStyleAttributes._index++;
		public static int BORDER_BOTTOM_PENSTYLE = ShareStyleAttributes._index++;
		public static int BORDER_BOTTOM_COLOR = ShareStyleAttributes._index++;

		public static int BORDER_DIAGONALLEFT_LINESTYLE = ShareStyleAttributes._index++;
		public static int BORDER_DIAGONALLEFT_PENSTYLE = ShareStyleAttributes._index++;
		public static int BORDER_DIAGONALLEFT_COLOR = ShareStyleAttributes._index++;

		public static int BORDER_DIAGONALRIGHT_LINESTYLE = ShareStyleAttributes._index++;
		public static int BORDER_DIAGONALRIGHT_PENSTYLE = ShareStyleAttributes._index++;
		public static int BORDER_DIAGONALRIGHT_COLOR = ShareStyleAttributes._index++;

		/// <summary>
		/// Total slot count, 48; it sizes every instance's array and the name array and bounds the
		/// range checks in get and hasAttributes. It has to stay at most 63 so every slot fits in
		/// one long mask below the sign bit.
		/// </summary>
		public static int ATTRS_COUNT = ShareStyleAttributes._index;

		/// <summary>
		/// Mask with the low ATTRS_COUNT bits set: long.MaxValue has 63 one bits, and shifting it
		/// right by 64 - 48 - 1 = 15 leaves 48, bits 0 through 47. It relies on being declared
		/// after the last border field, when _index is already 48.
		/// </summary>
		protected static long _bitsAll = long.MaxValue >> (64 - ShareStyleAttributes._index - 1);
		protected static long _topBorderBits;
		protected static long _leftBorderBits;
		protected static long _bottomBorderBits;
		protected static long _rightBorderBits;
		protected static long _dleftBorderBits;
		protected static long _drightBorderBits;
		protected static long _allLineStyleBits;
		protected static long _allBorderBits;
		protected static long _outerBorderBits;
		protected static long _fontBits;
		protected static long _interiorBits;
		protected static long _alignmentBits;
		protected static long _protectionBits;

		/// <summary>
		/// Runs after every static field initializer, including those declared below it, so all
		/// indices, _name2Index and _attrNames exist here. Group masks are ORs of single-slot bits;
		/// the outer mask is the four sides and the all-border mask adds both diagonals.
		/// NUMBER_FORMAT, PADDING, IGNORE_DECIMAL, IGNORE_ZERO and SHOW_ZERO fall in no group, so
		/// the hasXxxAttributes checks ignore them.
		/// </summary>
		static ShareStyleAttributes()
		{
			ShareStyleAttributes._topBorderBits = bits(BORDER_TOP_LINESTYLE)
				| bits(BORDER_TOP_PENSTYLE)
				| bits(BORDER_TOP_COLOR);

			ShareStyleAttributes._leftBorderBits = bits(BORDER_LEFT_LINESTYLE)
				| bits(BORDER_LEFT_PENSTYLE)
				| bits(BORDER_LEFT_COLOR);

			ShareStyleAttributes._bottomBorderBits = bits(BORDER_BOTTOM_LINESTYLE)
				| bits(BORDER_BOTTOM_PENSTYLE)
				| bits(BORDER_BOTTOM_COLOR);

			ShareStyleAttributes._rightBorderBits = bits(BORDER_RIGHT_LINESTYLE)
				| bits(BORDER_RIGHT_PENSTYLE)
				| bits(BORDER_RIGHT_COLOR);

			ShareStyleAttributes._dleftBorderBits = bits(BORDER_DIAGONALLEFT_LINESTYLE)
				| bits(BORDER_DIAGONALLEFT_PENSTYLE)
				| bits(BORDER_DIAGONALLEFT_COLOR);

			ShareStyleAttributes._drightBorderBits = bits(BORDER_DIAGONALRIGHT_LINESTYLE)
				| bits(BORDER_DIAGONALRIGHT_PENSTYLE)
				| bits(BORDER_DIAGONALRIGHT_COLOR);

			ShareStyleAttributes._allLineStyleBits = bits(BORDER_LEFT_LINESTYLE)
				| bits(BORDER_TOP_LINESTYLE)
				| bits(BORDER_RIGHT_LINESTYLE)
				| bits(BORDER_BOTTOM_LINESTYLE)
				| bits(BORDER_DIAGONALLEFT_LINESTYLE)
				| bits(BORDER_DIAGONALRIGHT_LINESTYLE);

			ShareStyleAttributes._outerBorderBits = ShareStyleAttributes._topBorderBits
				| ShareStyleAttributes._leftBorderBits
				| ShareStyleAttributes._bottomBorderBits
				| ShareStyleAttributes._rightBorderBits;

			ShareStyleAttributes._allBorderBits = ShareStyleAttributes._outerBorderBits | ShareStyleAttributes._dleftBorderBits | ShareStyleAttributes._drightBorderBits;

			ShareStyleAttributes._fontBits = bits(FONT_NAME)
				| bits(FONT_SIZE)
				| bits(FONT_COLOR)
				| bits(FONT_BOLD)
				| bits(FONT_WEIGHT)
				| bits(FONT_ITALIC)
				| bits(FONT_UNDERLINE)
				| bits(FONT_STRIKETHROUGH)
				| bits(FONT_ITALIC)
				| bits(LANGUAGE_ID)
				| bits(ROTATION_ANGLE);

			ShareStyleAttributes._interiorBits = bits(BACKGROUND_COLOR)
				| bits(PATTERN)
				| bits(PATTERN_COLOR);

			ShareStyleAttributes._alignmentBits = bits(HORIZONTAL_ALIGN)
				| bits(VERTICAL_ALIGN)
				| bits(WRAP_TEXT)
				| bits(SHRINK_TEXT)
				| bits(ROTATION)
				| bits(LINE_SPACING)
				| bits(WORD_SPACING)
				| bits(AUTO_CLIP);

			// The protection group also covers LAYER_ID and OutputPosition, so
			// hasProtectionAttributes is true when only one of those is present.
			ShareStyleAttributes._protectionBits = bits(PROTECTION_HIDDED)
				| bits(PROTECTION_LOCKED)
				| bits(LAYER_ID)
				| bits(OutputPosition);

			// Registers each slot's text name in both directions. LAYER_ID, OutputPosition,
			// IGNORE_DECIMAL, IGNORE_ZERO and SHOW_ZERO get no name, so getAttributeName returns
			// null for them and getIndex cannot find them.
			buildName("font-name" , FONT_NAME);
			buildName("font-size" , FONT_SIZE);
			buildName("font-color" , FONT_COLOR);
			buildName("font-bold" , FONT_BOLD);
			buildName("font-weight" , FONT_WEIGHT);
			buildName("font-italic" , FONT_ITALIC);
			buildName("font-underline" , FONT_UNDERLINE);
			buildName("font-StrikeThrough" , FONT_STRIKETHROUGH);
			buildName("font-language" , LANGUAGE_ID);
			buildName("font-rotationangle" , ROTATION_ANGLE);

			buildName("border-top-linestyle" , BORDER_TOP_LINESTYLE);
			buildName("border-top-penstyle" , BORDER_TOP_PENSTYLE);
			buildName("border-top-color" , BORDER_TOP_COLOR);

			buildName("border-left-linestyle" , BORDER_LEFT_LINESTYLE);
			buildName("border-left-penstyle" , BORDER_LEFT_PENSTYLE);
			buildName("border-left-color" , BORDER_LEFT_COLOR);

			buildName("border-bottom-linestyle" , BORDER_BOTTOM_LINESTYLE);
			buildName("border-bottom-penstyle" , BORDER_BOTTOM_PENSTYLE);
			buildName("border-bottom-color" , BORDER_BOTTOM_COLOR);

			buildName("border-right-linestyle" , BORDER_RIGHT_LINESTYLE);
			buildName("border-right-penstyle" , BORDER_RIGHT_PENSTYLE);
			buildName("border-right-color" , BORDER_RIGHT_COLOR);

			buildName("border-diagonalright-linestyle" , BORDER_DIAGONALRIGHT_LINESTYLE);
			buildName("border-diagonalright-penstyle" , BORDER_DIAGONALRIGHT_PENSTYLE);
			buildName("border-diagonalright-color" , BORDER_DIAGONALRIGHT_COLOR);

			buildName("border-diagonalleft-linestyle" , BORDER_DIAGONALLEFT_LINESTYLE);
			buildName("border-diagonalleft-penstyle" , BORDER_DIAGONALLEFT_PENSTYLE);
			buildName("border-diagonalleft-color" , BORDER_DIAGONALLEFT_COLOR);

			buildName("background-color" , BACKGROUND_COLOR);
			buildName("pattern" , PATTERN);
			buildName("pattern-color" , PATTERN_COLOR);
			buildName("string-format" , NUMBER_FORMAT);

			buildName("protection-locked" , PROTECTION_LOCKED);
			buildName("protection-hided" , PROTECTION_HIDDED);
			
			buildName("text-align" , HORIZONTAL_ALIGN);
			buildName("vertical-align" , VERTICAL_ALIGN);
			buildName("wrap-text" , WRAP_TEXT);
			buildName("shrink-text" , SHRINK_TEXT);
			buildName("rotation" , ROTATION);
			buildName("line_space" , LINE_SPACING);
			buildName("word_space" , WORD_SPACING);
			buildName("padding" , PADDING);
			buildName("clip" , AUTO_CLIP);
		}

		/// <summary>
		/// Hashtable.Add throws ArgumentException on a repeated name, so each name can be
		/// registered once; the reverse array just overwrites by index.
		/// </summary>
		private static void buildName(String name , int index)
		{
			ShareStyleAttributes._name2Index.Add(name , index);
			ShareStyleAttributes._attrNames[index] = name;
		}

		/// <summary>
		/// Initialized before the static constructor body even though declared after it, because
		/// all static field initializers run first; the array size comes from ATTRS_COUNT, declared
		/// earlier and so already 48.
		/// </summary>
		private static Hashtable _name2Index = new Hashtable();
		private static String[] _attrNames = new String[ShareStyleAttributes.ATTRS_COUNT];

		//////////////////////////////////////////////////////////////
		// 外部接口
		//////////////////////////////////////////////////////////////

		public static String getAttributeName(int index)
		{
			// Indices past the last slot give String.Empty, others the registered name, e.g. 1
			// gives "font-size"; unnamed slots give null.
			return index >= ShareStyleAttributes.ATTRS_COUNT ? String.Empty : ShareStyleAttributes._attrNames[index];
		}

		public static long bits(int index)
		{
			// Single-slot mask: bits(FONT_SIZE) is 1L << 1 = 2, bits(BORDER_LEFT_COLOR) is 1L <<
			// 32. C# uses only the low six bits of a long shift count, so indices above 63 wrap
			// around.
			return (1L << index);
		}

		/// <summary>
		/// Everything except the left, top, right and bottom sides: slots 0-29 plus the diagonals
		/// 42-47.
		/// </summary>
		public static long getBitsExceptOuterBorder()
		{
			return ShareStyleAttributes._bitsAll & ~(
				ShareStyleAttributes._topBorderBits
				|
				ShareStyleAttributes._leftBorderBits
				|
				ShareStyleAttributes._bottomBorderBits
				|
				ShareStyleAttributes._rightBorderBits);
		}

		public static long getAllLineStyleBits()
		{
			return ShareStyleAttributes._allLineStyleBits;
		}

		public static long getAllBits()
		{
			return ShareStyleAttributes._bitsAll;
		}

		/// <summary>
		/// Low count bits set, by the same shift as _bitsAll: count 3 gives long.MaxValue &gt;&gt;
		/// 60 = 7. Meaningful for count 0 to 63.
		/// </summary>
		public static long getAllBits(int count)
		{
			return long.MaxValue >> (64-count-1);
		}

		/// <summary>
		/// Counts shifts until the mask is empty, which gives the highest set bit's position plus
		/// one, not the number of set bits: 0b1010 gives 4. Expects a non-negative mask, because
		/// &gt;&gt; on a long copies the sign bit and a negative value never reaches zero.
		/// </summary>
		public static int getIndexCount(long bits)
		{
			int c = 0;
			while(bits != 0L)
			{
				c++;
				bits = bits >> 1;
			}
			return c;
		}

		public static long getAllBorderBits()
		{
			return ShareStyleAttributes._allBorderBits;
		}

		public static long getOuterBorderBits()
		{
			return ShareStyleAttributes._outerBorderBits;
		}

		/// <summary>
		/// Unions the masks getBorderBits returns for the two inner positions; positions matching
		/// no case there take its default branch.
		/// </summary>
		public static long getAllInnerBorderBits()
		{
			return getBorderBits(Position.INNER_H) | getBorderBits(Position.INNER_V);
		}

		/// <summary>
		/// Maps a position to its three-slot side mask. Any index not listed lands in the default
		/// branch and gets the diagonal-right mask.
		/// </summary>
		public static long getBorderBits(Position pos)
		{
			long result = 0L;
			switch(pos.getIndex())
			{
				case Position.IDX_RIGHT:
					result = _rightBorderBits;
					break;
				case Position.IDX_BOTTOM:
					result = _bottomBorderBits;
					break;
				case Position.IDX_LEFT:
					result = _leftBorderBits;
					break;
				case Position.IDX_TOP:
					result = _topBorderBits;
					break;
				case Position.IDX_DIAGONALLEFT:
					result = _dleftBorderBits;
					break;
				default:
					result = _drightBorderBits;
					break;
			}
			return result;
		}

		/// <summary>
		/// Unlike getBorderBits, the default branch here and in the line-style and colour lookups
		/// below resolves to diagonal-left; diagonal-right is an explicit case.
		/// </summary>
		public static int getBorderPenStyleIndex(Position pos)
		{
			int result;
			switch(pos.getIndex())
			{
				case Position.IDX_LEFT:
					result = ShareStyleAttributes.BORDER_LEFT_PENSTYLE;
					break;
				case Position.IDX_TOP:
					result = ShareStyleAttributes.BORDER_TOP_PENSTYLE;
					break;
				case Position.IDX_RIGHT:
					result = ShareStyleAttributes.BORDER_RIGHT_PENSTYLE;
					break;
				case Position.IDX_BOTTOM:
					result = ShareStyleAttributes.BORDER_BOTTOM_PENSTYLE;
					break;
				case Position.IDX_DIAGONALRIGHT:
					result = ShareStyleAttributes.BORDER_DIAGONALRIGHT_PENSTYLE;
					break;
				default:
					result = ShareStyleAttributes.BORDER_DIAGONALLEFT_PENSTYLE;
					break;
			}
			return result;
		}

		public static int getBorderLineStyleIndex(Position pos)
		{
			int result;
			switch(pos.getIndex())
			{
				case Position.IDX_LEFT:
					result = ShareStyleAttributes.BORDER_LEFT_LINESTYLE;
					break;
				case Position.IDX_TOP:
					result = ShareStyleAttributes.BORDER_TOP_LINESTYLE;
					break;
				case Position.IDX_RIGHT:
					result = ShareStyleAttributes.BORDER_RIGHT_LINESTYLE;
					break;
				case Position.IDX_BOTTOM:
					result = ShareStyleAttributes.BORDER_BOTTOM_LINESTYLE;
					break;
				case Position.IDX_DIAGONALRIGHT:
					result = ShareStyleAttributes.BORDER_DIAGONALRIGHT_LINESTYLE;
					break;
				default:
					result = ShareStyleAttributes.BORDER_DIAGONALLEFT_LINESTYLE;
					break;
			}
			return result;
		}

		public static int getBorderColorIndex(Position pos)
		{
			int result;
			switch(pos.getIndex())
			{
				case Position.IDX_LEFT:
					result = ShareStyleAttributes.BORDER_LEFT_COLOR;
					break;
				case Position.IDX_TOP:
					result = ShareStyleAttributes.BORDER_TOP_COLOR;
					break;
				case Position.IDX_RIGHT:
					result = ShareStyleAttributes.BORDER_RIGHT_COLOR;
					break;
				case Position.IDX_BOTTOM:
					result = ShareStyleAttributes.BORDER_BOTTOM_COLOR;
					break;
				case Position.IDX_DIAGONALRIGHT:
					result = ShareStyleAttributes.BORDER_DIAGONALRIGHT_COLOR;
					break;
				default:
					result = ShareStyleAttributes.BORDER_DIAGONALLEFT_COLOR;
					break;
			}
			return result;
		}

		/// <summary>
		/// Treats a null reference the same as an instance with no present slots.
		/// </summary>
		public static bool isEmptySSA(ShareStyleAttributes ssa)
		{
			return ssa == null || ssa.isEmpty();
		}

		//////////////////////////////////////////////////////////////

		internal Object[] _attrs;//属性的集合
		/// <summary>
		/// Bit i set means slot i counts as present. isEmpty, isFull, Equals and the crash/same
		/// comparisons read this mask instead of testing _attrs for null, so mask and array have to
		/// be kept in step.
		/// </summary>
		internal long _attrsBits = 0;//属性的bit状态集合
		/// <summary>
		/// Independent of the presence mask: setDirty ORs in whole masks while clearDirtyFlag(long)
		/// clears by index, and crashBits can compare against this mask instead of presence.
		/// </summary>
		internal long _dirtyBits = 0;//初始为未改变状态

		/// <summary>
		/// Every instance gets exactly ATTRS_COUNT slots, so any slot constant indexes in bounds;
		/// -1 marks the cached hash as not yet computed.
		/// </summary>
		internal ShareStyleAttributes()
        {
			this._attrs = new Object[ShareStyleAttributes.ATTRS_COUNT];
			this._hashCode = -1;
		}

		/// <summary>
		/// this() runs first to allocate the array, then slot references, presence and dirty masks
		/// are copied. Array.CopyTo copies references, so mutable slot values are shared with ssa;
		/// _uid stays -1 and the hash cache stays unset.
		/// </summary>
		internal ShareStyleAttributes(ShareStyleAttributes ssa) : this()
        {
			if(ssa == null) throw new ArgumentException();
			ssa._attrs.CopyTo(this._attrs , 0);
			this._attrsBits = ssa._attrsBits;
			this._dirtyBits = ssa._dirtyBits;
        }

		/// <summary>
		/// Reads only the static name table, so the instance does not matter: "font-size" gives 1,
		/// and an unregistered name throws ArgumentException.
		/// </summary>
		public int getIndex(String id)
		{
			Object index = ShareStyleAttributes._name2Index[id];
			if(index == null) throw new ArgumentException();
			return (int) index;
		}

		public bool isDirty()
		{
			return !(this._dirtyBits == 0);
		}

		// 清理全部的dirty名称
		public void clearDirtyFlag()
		{
			// Clears every dirty bit at once without resetting the hash cache.
			this._dirtyBits = 0L;
		}

		//若属性不等于0（存在），则去除相应属性
		public void clearDirtyFlag(long index)
		{
			// Takes a slot index, not a mask: index 1 becomes bit 2. The hash cache is reset only
			// when that bit was actually set.
			long bit = 1L << (int)index;

			if((this._dirtyBits & bit) != 0)
			{
				this._dirtyBits &= ~bit;
				this._hashCode = -1;
			}
		}

		//增加属性值
		public void setDirty(long bit)
		{
			// Takes a ready mask, e.g. bits(FONT_SIZE) = 2 or getBorderBits(pos) for a whole side,
			// unlike clearDirtyFlag(long), which takes an index.
			this._dirtyBits |= bit;
			this._hashCode = -1;
		}

		//判断是否存在某属性（index）
		public bool isDirtyAttribute(int index)
		{
			return !((this._dirtyBits & (1L << index)) == 0);
		}

		//判断是否存在某个位置的边框属性
		public bool isDirtyBorder(Position pos)
		{
			long bits = getBorderBits(pos);
			return !((this._dirtyBits & bits) == 0);
		}

		public bool isDirtyBorder()
		{
			return !((this._dirtyBits & ShareStyleAttributes._allBorderBits) == 0);
		}

		//判断是为第一个dirty
		public int getFirstDirtyIndex()
		{
			// Returns 0 when nothing is dirty, the same result as FONT_NAME being the first dirty
			// slot, so check isDirty first. Otherwise shifts until the low bit is 1, e.g. 0b1100
			// gives 2.
			if(_dirtyBits == 0) return 0;

			int index = 0;
			long dirtyBits = _dirtyBits;
			while(( dirtyBits & 1L) != 1L )
			{
				index ++ ;
				dirtyBits >>= 1;
			}

			return index;
		}

		public long getAttrsBits()
		{
			return this._attrsBits;
		}

		public long getAllDirtyBits()
		{
			return this._dirtyBits;
		}

		//判断是否存在某属性（index）
		public bool hasAttributes(int index)
		{
			// Reads the slot itself, not the presence mask: a slot holding null or the
			// UNKOWN_VALUE sentinel reports false even when its presence bit is set.
			if(index >= ShareStyleAttributes.ATTRS_COUNT || index <0) throw new ArgumentException();
			Object obj = this._attrs[index];
			return obj != null && !(obj == ShareStyleAttributes.UNKOWN_VALUE);
		}

		/// <summary>
		/// Full means the presence mask equals all 48 bits exactly.
		/// </summary>
		public bool isFull()
		{
			return _bitsAll == this._attrsBits;
		}

		/// <summary>
		/// Exact equality, not a subset test: against getAllBorderBits(), an instance that also has
		/// font slots present is not full.
		/// </summary>
		public bool isFull(long bits)
		{
			return bits == this._attrsBits;
		}

		public bool isEmpty()
		{
			return this._attrsBits == 0;
		}

		/// <summary>
		/// Always ATTRS_COUNT, since both constructors allocate that length; it counts slots, not
		/// present attributes.
		/// </summary>
		public int count()
		{
			return this._attrs.Length;
		}

		/// <summary>
		/// Stays -1 until setUID is called; copies made by the copy constructor do not inherit it.
		/// </summary>
		private int _uid = -1;

		public int getUID()
		{
			return this._uid;
		}

		public void setUID(int uid)
		{
			this._uid = uid;
		}

		protected int _hashCode;

		/// <summary>
		/// Lazily folds every non-null slot into h = 37 * h + slot hash and caches the result until
		/// setDirty or clearDirtyFlag(long) resets it. Because -1 marks "not computed", a result
		/// equal to -1 is recomputed on each call. Unrelated to the GetHashCode override.
		/// </summary>
		public int hashCode()
		{
			if(this._hashCode == -1)
			{
				this._hashCode = 0;

				for(int i = 0; i < this._attrs.Length; ++i)
				{
					Object attr = this._attrs[i];
					if(attr != null) this._hashCode = (37 * this._hashCode) + attr.GetHashCode();
				}
			}
			return this._hashCode;
		}

		/// <summary>
		/// Equal means same presence mask and every slot equal by Equals, two nulls counting as
		/// equal; dirty bits and UID are not compared.
		/// </summary>
		public override bool Equals(Object obj)
		{
			if(this == obj) return true;
			if(!(obj is ShareStyleAttributes)) return false;

			ShareStyleAttributes sa = (ShareStyleAttributes)obj;
			if(this._attrsBits != sa._attrsBits) return false;

			Object[] attrs = sa._attrs;
			for(int i = 0; i < this._attrs.Length; i++)
			{
				Object s = this._attrs[i];
				Object d = attrs[i];
				if(s != null ? !s.Equals(d) : d != null) return false;
			}
			return true;
		}

		//Object.GetHashCode 最好复写
		public override int GetHashCode()
		{
			// Hashes the ToString text, so instances differing only in slots outside the four
			// outer borders hash alike.
			return this.ToString().GetHashCode();
		}

		/// <summary>
		/// Produces "[Full]" or "[Empty]" (neither for a partial set) followed by one bracket group
		/// per outer side with any slot present; diagonals are not shown.
		/// </summary>
		public override String ToString()
		{
			System.Text.StringBuilder sb = new StringBuilder();
			if(isFull()) sb.Append("[Full]");
			else 
			if(isEmpty()) sb.Append("[Empty]");
			appendBorderName(sb , Position.LEFT);
			appendBorderName(sb , Position.TOP);
			appendBorderName(sb , Position.RIGHT);
			appendBorderName(sb , Position.BOTTOM);
			return sb.ToString();
		}

		private void appendBorderName(System.Text.StringBuilder sb , Position pos)
		{
			if(hasBorderAttributes(pos))
			{
				// Each group starts with the upper-cased first letter of the position's toString;
				// present line style and pen style follow, each ended by '|'.
				sb.Append(" [" + pos.toString().Substring(0, 1).ToUpperInvariant() + "-");
				int index = getBorderLineStyleIndex(pos);
				if(hasAttributes(index)) sb.Append(get(index).ToString() + "|");
				index = getBorderPenStyleIndex(pos);
				if(hasAttributes(index)) sb.Append(get(index).ToString() + "|");
				index = getBorderColorIndex(pos);
				// Formats the colour's ARGB int as hex; an opaque colour is a negative int and
				// prints as eight digits, e.g. red gives FFFF0000, and Substring(2) drops the
				// alpha pair, leaving FF0000.
				if(hasAttributes(index)) sb.Append(string.Format("{0:x2}", ((Color)get(index)).ToArgb()).ToUpperInvariant().Substring(2));
				sb.Append(']');
			}
		}

		/// <summary>
		/// Negative indices and indices of 48 and up throw ArgumentException.
		/// </summary>
		public Object get(int index)
		{
			if(index >= ShareStyleAttributes.ATTRS_COUNT || index <0) throw new ArgumentException();

			return this._attrs[index];
		}

		/// <summary>
		/// Skips the range check that get applies, so callers must pass 0 to 47.
		/// </summary>
		internal Object _get(int index)
		{
			return this._attrs[index];
		}

		/// <summary>
		/// True only for the shared UNKOWN_VALUE instance itself, compared by reference; the range
		/// check comes from get.
		/// </summary>
		public bool isUnsureValue(int index)
		{
			Object obj = this.get(index);
			return obj != null && obj == ShareStyleAttributes.UNKOWN_VALUE;
		}

		public long crashBits(ShareStyleAttributes ssa , bool crashDirty)
		{
			if(ssa == null || ssa.isEmpty()) return 0L;

			long state = 0L;
			// Candidates are slots present here and either dirty in ssa (crashDirty) or present in
			// ssa. A null ssa, or one with no present slots, gives 0 even if ssa has dirty bits.
			long crashBits = this._attrsBits & (crashDirty ? ssa._dirtyBits : ssa._attrsBits);

			if(crashBits != 0L)
			{
				long bit = 1L;
				for(int i = 0; i < count(); i++)
				{
					if((crashBits & bit) != 0L)
					{
						Object ownAttr = this._attrs[i];
						Object otherAttr = ssa._attrs[i];

						// A candidate whose values differ by Equals adds its bit. Example: here
						// FONT_SIZE is 10, ssa has FONT_SIZE 12 marked dirty; the candidate mask
						// is 2, the values differ, and the result is 2.
						if((ownAttr == null && otherAttr != null) || !ownAttr.Equals(otherAttr)) state |= bit;

						// Clearing each handled bit lets the loop stop after the highest candidate
						// instead of walking all 48 slots.
						crashBits &= ~bit;
						if(crashBits == 0L)
						{
							break;
						}
					}
					bit <<= 1;
				}
			}
			return state;
		}

		/// <summary>
		/// Lists the names of set bits from lowest to highest, each followed by a comma: 0b11 gives
		/// "font-name,font-size,". Unnamed slots add only the comma, and the mask has to be
		/// non-negative for the loop to end.
		/// </summary>
		public static String crashName(long bits)
		{
			StringBuilder sb = new StringBuilder();

			int i = 0;
			while(bits != 0)
			{
				if((bits & 0x01) != 0x00)
				{
					sb.Append(getAttributeName(i));
					sb.Append(',');
				}

				i++;
				bits = bits >> 1;
			}

			return sb.ToString();
		}

		public long sameBits(ShareStyleAttributes ssa , int countTo)
		{
			// Compares from slot 0 up to, not including, countTo.
			return sameBits(ssa , 0 , countTo);
		}

		/// <summary>
		/// Returns the mask of slots in [countFrom, countTo) present in both instances whose values
		/// are equal; the bit starts at countFrom to line up with i. Present slots here are
		/// expected to hold non-null values, since Equals is called on this instance's value.
		/// </summary>
		public long sameBits(ShareStyleAttributes ssa , int countFrom , int countTo)
		{
			if(ssa == null || ssa.isEmpty()) return 0L;

			long state = 0L;
			long crashBits = this._attrsBits & ssa._attrsBits;

			if(crashBits != 0L)
			{
				long bit = 1L << countFrom;
				for(int i = countFrom; i < countTo; i++)
				{
					if((crashBits & bit) != 0L)
					{
						if(this._attrs[i].Equals(ssa._attrs[i]))
						{
							state |= bit;
						}

						crashBits &= ~bit;
						if(crashBits == 0L)
						{
							break;
						}
					}
					bit <<= 1;
				}
			}

			return state;
		}
         
		public bool hasBordersAttributes()
		{
			return !((_attrsBits & _allBorderBits) == 0L);
		}

		//是否存在边框属性
		public bool hasBorderAttributes(Position pos)
		{
			// Any one of the side's three slots being present is enough.
			return !((_attrsBits & getBorderBits(pos)) == 0L);
		}

		//是否存在边框所有属性
		public bool hasBorderAllAttributes(Position pos)
		{
			// True only if the side's line style, pen style and colour are all present.
			long borderBits = getBorderBits(pos);
			return (_attrsBits & borderBits) == borderBits;
		}

		/// <summary>
		/// A border exists when its line-style slot is set and is not the LineStyle.NULL_LINE
		/// instance, compared by reference.
		/// </summary>
		public bool hasBorder(Position pos)
		{
			Object obj = this._attrs[getBorderLineStyleIndex(pos)];
			return obj != null  && !(obj == LineStyle.NULL_LINE);
		}

		/// <summary>
		/// An alignment that is the HorizontalAlignment.NORMAL instance counts as none.
		/// </summary>
		public bool hasHorizontalAlign()
		{
			Object obj = this._attrs[ShareStyleAttributes.HORIZONTAL_ALIGN];
			return obj != null && !(obj == HorizontalAlignment.NORMAL);
		}

		/////////////////////////////Font attribute//////////////////////////
		public bool hasFontAttributes()
		{
			return !((_attrsBits & _fontBits) == 0L);
		}

		/// <summary>
		/// This and the typed getters below cast or unbox the slot directly, so the slot must hold
		/// that type; a null slot makes value-type unboxing throw NullReferenceException, and here
		/// ToString on null throws.
		/// </summary>
		public String getFontName()
		{
			return this._attrs[FONT_NAME].ToString();
		}

		/// <summary>
		/// Returns String.Empty instead of throwing for a null slot; GetLayerID and GetOutputPos do
		/// the same.
		/// </summary>
		public String getLanguageID()
		{
			return this._attrs[LANGUAGE_ID] == null ? String.Empty : this._attrs[LANGUAGE_ID].ToString(); 
		}

		public int getRotationAngle()
		{
			return (int) this._attrs[ROTATION_ANGLE];
		}

		/// <summary>
		/// Parses the slot's text with the current culture, so any stored type whose ToString
		/// yields a number works, e.g. 10 or 10.5.
		/// </summary>
		public float getFontSize()
		{
			return float.Parse(this._attrs[FONT_SIZE].ToString());
		}

		public bool isBold()
		{
			return (bool) this._attrs[FONT_BOLD];
		}

		public bool isItalic()
		{
			return (bool) this._attrs[FONT_ITALIC];
		}

		public bool isUnderline()
		{
			return (bool) this._attrs[FONT_UNDERLINE];
		}

		public bool isStrikeThrough()
		{
			return (bool) this._attrs[FONT_STRIKETHROUGH];
		}

		public float getWeight()
		{
			return (float) this._attrs[FONT_WEIGHT];
		}

		public System.Drawing.Color getFontColor()
		{
			return (System.Drawing.Color) this._attrs[FONT_COLOR];
		}

		/////////////////////////////protection attribute//////////////////////////
		public bool hasProtectionAttributes()
		{
			return !((_attrsBits & _protectionBits) == 0L);
		}

		public String GetLayerID()
		{
			return this._attrs[LAYER_ID] == null ? String.Empty : this._attrs[LAYER_ID].ToString(); 
		}
		public String GetOutputPos()
		{
			return this._attrs[OutputPosition] == null ? String.Empty : this._attrs[OutputPosition].ToString(); 
		}
		public bool isLocked()
		{
			return (bool) this._attrs[PROTECTION_LOCKED];
		}

		public bool isHided()
		{
			return (bool) this._attrs[PROTECTION_HIDDED];
		}

		/////////////////////////////interior attribute//////////////////////////
		public bool hasInteriorAttributes()
		{
			return !((_attrsBits & _interiorBits) == 0L);
		}

		public System.Drawing.Color getBackground()
		{
			return (System.Drawing.Color) this._attrs[BACKGROUND_COLOR];
		}

		public Pattern getPattern()
		{
			return (Pattern) this._attrs[PATTERN];
		}

		public System.Drawing.Color getPatternColor()
		{
			return (System.Drawing.Color) this._attrs[PATTERN_COLOR];
		}
		
		////////////////////////////Alignment attribute/////////////////////////
		public bool hasAlignmentAttributes()
		{
			return !((_attrsBits & _alignmentBits) == 0L);
		}

		public HorizontalAlignment getHorizontalAlign()
		{
			return (HorizontalAlignment) this._attrs[ShareStyleAttributes.HORIZONTAL_ALIGN];
		}

		public VerticalAlignment getVerticalAlign()
		{
			return (VerticalAlignment) this._attrs[ShareStyleAttributes.VERTICAL_ALIGN];
		}

		public bool isWrapText()
		{
			return (bool) this._attrs[ShareStyleAttributes.WRAP_TEXT];
		}

		public bool isShrinkText()
		{
			return (bool) this._attrs[ShareStyleAttributes.SHRINK_TEXT];
		}

		public bool isClip()
		{
			return (bool) this._attrs[ShareStyleAttributes.AUTO_CLIP];
		}

		public int getRotation()
		{
			return (int) this._attrs[ShareStyleAttributes.ROTATION];
		}

		public float getLinespacing()
		{
			return (float) this._attrs[ShareStyleAttributes.LINE_SPACING];
		}

		public float getWordspacing()
		{
			return (float) this._attrs[ShareStyleAttributes.WORD_SPACING];
		}

		public Rect getPadding()
		{
			return (Rect) this._attrs[ShareStyleAttributes.PADDING];
		}

		/// <summary>
		/// A missing padding rectangle counts as 0 on every side instead of throwing.
		/// </summary>
		public int getPadding(Dir dir)
		{
			Rect rect = this.getPadding();
			return (rect != null) ? rect.get(dir) : 0;
		}

		// Format Attribute
		public String getNumberFormat()
		{
			return (String) this._attrs[NUMBER_FORMAT];
		}

		/// <summary>
		/// This and the next two flags read false for a null slot instead of failing on unboxing.
		/// </summary>
		public bool isIgnoreDecimal()
		{
			 return this._attrs[IGNORE_DECIMAL] != null&& (bool) this._attrs[IGNORE_DECIMAL];
		}
		public bool isIgnoreZero()
		{
			 return this._attrs[IGNORE_ZERO] != null&&(bool) this._attrs[IGNORE_ZERO];
		}
		public bool isNotShowZero()
		{
			return this._attrs[SHOW_ZERO] != null &&(bool) this._attrs[SHOW_ZERO];
		}
		
		/// <summary>
		/// The three border getters pick the side's slot through the index lookups, so unmatched
		/// positions read diagonal-left slots.
		/// </summary>
		public PenStyle getBorderPenStyle(Position pos)
		{
			return (PenStyle) this._attrs[getBorderPenStyleIndex(pos)];	
		}

		public LineStyle getBorderLineStyle(Position pos)
		{
			return (LineStyle) this._attrs[getBorderLineStyleIndex(pos)];
		}

		public Color getBorderColor(Position pos)
		{
			return (Color) this._attrs[getBorderColorIndex(pos)];
		}

		/// <summary>
		/// Leaves the null-style test on this side's line style to LineStyle.isNull.
		/// </summary>
		public bool isNullBorder(Position pos)
		{
			return LineStyle.isNull(getBorderLineStyle(pos));
		}
	}
}
