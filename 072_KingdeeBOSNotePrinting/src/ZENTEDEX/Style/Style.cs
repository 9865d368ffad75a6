/*
 * Wraps a complete attribute set with font creation and border access. The constructor copies a
 * full ShareStyleAttributes; getKDFont turns the font slots into a cached System.Drawing.Font
 * through Styles.getFontShell unless a shared default font is set; subtract reduces a copy to the
 * slots differing from another style.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Style
{
	public class Style : ShareStyleAttributes
	{
		private KDFontShell _fs;//fontshell
		private StrokeShell[] _aSS;
		public static System.Drawing.Font DEFAULT_FONT = null;
		
		/// <summary>
		/// The base copy runs first, so null throws there and a partial set throws here; the stroke
		/// array has one entry per position index.
		/// </summary>
		public Style(ShareStyleAttributes ssa) : base(ssa)
		{
			if(!ssa.isFull()) throw new ArgumentException();
			this._aSS = new StrokeShell[6];
		}

		/// <summary>
		/// The same reference means no difference, so null is returned instead of an empty set.
		/// </summary>
		public ShareStyleAttributes subtract(Style style)
		{
			if(this == style) return null;

			StyleAttributes sDiff = Styles.getSA(this);

			// 完全相同的属性归零做成差异属性
			sDiff.clearAttributes(sDiff.sameBits(style , 0 , sDiff.count()));

			// 返回不一样的属性
			return Styles.getSSA(sDiff);
		}

		/// <summary>
		/// Stores a clone; once set, getKDFont on every Style returns it and ignores the style's
		/// own font slots.
		/// </summary>
		public static void setDefaultFont(System.Drawing.Font font)
		{
			Style.DEFAULT_FONT=(System.Drawing.Font)font.Clone();
		}

		//begin Fontshell
		public class KDFontShell
		{
			private String _name;

			private int _fontStyle;

			private float _size;

			private Font _font;

			public KDFontShell(String name , int fontStyle , float size)
			{
				this._name = name;
				this._fontStyle = fontStyle;
				this._size = size;
			}

			public Font getFont()
			{
				if(this._font == null) this._font = new Font(this._name , this._size , (FontStyle) this._fontStyle);

				return this._font;
			}

			/// <summary>
			/// Truncating the size means 10.5 and 10 hash alike while Equals still tells them
			/// apart.
			/// </summary>
			public override int GetHashCode()
			{
				return this._name.GetHashCode() ^ this._fontStyle ^ (int) this._size;
			}

			public override bool Equals(Object obj)
			{
				if(obj == this) return true;
				if(obj is KDFontShell)
				{
					KDFontShell fs = (KDFontShell) obj;
					return this._fontStyle == fs._fontStyle && this._size == fs._size && this._name.Equals(fs._name);
				}
				return false;
			}
		}//end fontshell
		public System.Drawing.Font getKDFont()
		{
			if( Style.DEFAULT_FONT != null)
			{
				return Style.DEFAULT_FONT;
			}

			if(this._fs == null)
			{
				// Sums FontStyle flags: bold 1, italic 2, underline 4, strikeout 8, so bold
				// underline gives 5. The shell is cached on first call.
				int style = 0;
				if(isBold()) style++;
				if(isItalic()) style += 2;
				if(isUnderline()) style += 4;
				if(isStrikeThrough()) style += 8;

				this._fs = Styles.getFontShell(getFontName() , style , getFontSize());
			}
			return this._fs.getFont();
		}

		public float getRotationAngleF()
		{
			return getRotationAngle();
		}
		public int getRotationAngleI()
		{
			return getRotationAngle();
		}

		//端点的形状
		private class StrokeShell
		{
			private PenStyle _ps;
			private LineStyle _ls;

			public StrokeShell(PenStyle ps , LineStyle ls)
			{
				this._ps = ps;
				this._ls = ls;
			}

			public override int GetHashCode()
			{
				return this._ps.GetHashCode() ^ this._ls.GetHashCode();
			}

			public override bool Equals(Object obj)
			{
				if(!(obj is StrokeShell)) return false;
				StrokeShell ssd = (StrokeShell) obj;

				return _ps.Equals((Object)ssd._ps) && _ls.Equals((Object)ssd._ls);
			}
		}

		//获取边框
		public Border getBorder(Position pos)
		{
			return new Border(pos , this);
		}

		//线段端点的形状及其画笔样式
		private StrokeShell getStrokeShell(Position pos)
		{
			int index = pos.getIndex();
			StrokeShell ss = this._aSS[index];
			if(ss == null)
			{
				this._aSS[index] = ss;
			}
			return ss;
		}
	}
}
