/*
 * Keeps process-wide caches, in synchronized hashtables, of shared style attribute sets, built
 * Style objects and font shells, so equal values resolve to one shared instance. The static
 * constructor registers an empty attribute set and then builds a fully populated default set,
 * interned through getSSA, along with its Style. getStyle fills unset attributes from that default
 * before lookup, so every cached Style is complete. Each new shared set and Style gets a number
 * from the getUID counter.
 */
using Kingdee.BOS.Resource;
using System;
using System.Collections;
using System.Drawing;
namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Style
{
	public class Styles
	{
		/// <summary>
		/// A fully transparent white, ARGB(0, 255, 255, 255), used as the default background.
		/// </summary>
		private static Color NULL_COLOR;
		private static Hashtable _SSAs;
		private static Hashtable _styles;
		private static Hashtable _fonts;
		private static Hashtable _strokes;
		private static ShareStyleAttributes _defaultSSA;
		private static ShareStyleAttributes _emptySSA;
		private static int _uid;
		private static Style _defaultStyle;
		/// <summary>
		/// Order matters here. The tables and the counter must exist before the first getUID and
		/// getSSA calls, and _defaultSSA must be assigned before getStyle, whose fill step appends
		/// it.
		/// </summary>
		static Styles()
		{
			NULL_COLOR = Color.FromArgb(0, 255, 255, 255);
			Styles._SSAs = Hashtable.Synchronized(new Hashtable());
			Styles._styles = Hashtable.Synchronized(new Hashtable());
			Styles._fonts = Hashtable.Synchronized(new Hashtable());
			Styles._strokes = Hashtable.Synchronized(new Hashtable());
			Styles._uid = 0;
			Styles._emptySSA = new ShareStyleAttributes();
			Styles._emptySSA.setUID(Styles.getUID());
			Styles._SSAs[Styles._emptySSA] = Styles._emptySSA;
			StyleAttributes styleAttributes = new StyleAttributes();
			styleAttributes.setItalic(false);
			styleAttributes.setFontName(ResManager.LoadKDString("宋体", "002024030006604", SubSystemType.SERVICE, new object[0]));
			styleAttributes.setUnderline(false);
			styleAttributes.setWeight(400f);
			styleAttributes.setBold(false);
			styleAttributes.setFontSize(9f);
			styleAttributes.setStrikeThrough(false);
			styleAttributes.setFontColor(Color.Black);
			styleAttributes.setLanguageID("");
			styleAttributes.setRotationAngle(0);
			styleAttributes.setNumberFormat("");
			styleAttributes.setIgnoreDecimal(false);
			styleAttributes.setIsIgnoreZero(false);
			styleAttributes.setShowZero(false);
			styleAttributes.setHided(false);
			styleAttributes.setLocked(false);
			// The default background is the transparent NULL_COLOR. The six borders get a solid
			// pen, NULL_LINE and black.
			styleAttributes.setBackground(Styles.NULL_COLOR);
			styleAttributes.setPattern(Pattern.None);
			styleAttributes.setPatternColor(Color.Black);
			styleAttributes.setHorizontalAlign(HorizontalAlignment.CENTER);
			styleAttributes.setRotation(0);
			styleAttributes.setLinespacing(0f);
			styleAttributes.setWordspacing(0f);
			styleAttributes.setPadding(new Rect(1, 1, 1, 1));
			styleAttributes.setShrinkText(false);
			styleAttributes.setWrapText(false);
			styleAttributes.setVerticalAlign(VerticalAlignment.MIDDLE);
			styleAttributes.setClip(true);
			styleAttributes.setBorderPenStyle(Position.RIGHT, PenStyle.PS_SOLID);
			styleAttributes.setBorderLineStyle(Position.RIGHT, LineStyle.NULL_LINE);
			styleAttributes.setBorderColor(Position.RIGHT, Color.Black);
			styleAttributes.setBorderPenStyle(Position.BOTTOM, PenStyle.PS_SOLID);
			styleAttributes.setBorderLineStyle(Position.BOTTOM, LineStyle.NULL_LINE);
			styleAttributes.setBorderColor(Position.BOTTOM, Color.Black);
			styleAttributes.setBorderPenStyle(Position.LEFT, PenStyle.PS_SOLID);
			styleAttributes.setBorderLineStyle(Position.LEFT, LineStyle.NULL_LINE);
			styleAttributes.setBorderColor(Position.LEFT, Color.Black);
			styleAttributes.setBorderPenStyle(Position.TOP, PenStyle.PS_SOLID);
			styleAttributes.setBorderLineStyle(Position.TOP, LineStyle.NULL_LINE);
			styleAttributes.setBorderColor(Position.TOP, Color.Black);
			styleAttributes.setBorderPenStyle(Position.DIAGONALRIGHT, PenStyle.PS_SOLID);
			styleAttributes.setBorderLineStyle(Position.DIAGONALRIGHT, LineStyle.NULL_LINE);
			styleAttributes.setBorderColor(Position.DIAGONALRIGHT, Color.Black);
			styleAttributes.setBorderPenStyle(Position.DIAGONALLEFT, PenStyle.PS_SOLID);
			styleAttributes.setBorderLineStyle(Position.DIAGONALLEFT, LineStyle.NULL_LINE);
			styleAttributes.setBorderColor(Position.DIAGONALLEFT, Color.Black);
			styleAttributes.setLayerId("");
			styleAttributes.setOutputPos("");
			// Runs after all setters and before the set is interned as the default.
			styleAttributes.clearDirtyFlag();
			Styles._defaultSSA = Styles.getSSA(styleAttributes);
			Styles._defaultStyle = Styles.getStyle(Styles._defaultSSA);
		}
		public static Color getNullColor()
		{
			return Styles.NULL_COLOR;
		}
		public static StyleAttributes getEmptySA()
		{
			return new StyleAttributes();
		}
		public static StyleAttributes getDefaultSA()
		{
			return Styles.getSA(Styles._defaultSSA);
		}
		public static Style getDefaultStyle()
		{
			return Styles._defaultStyle;
		}
		/// <summary>
		/// Starts from an empty set and mixes the given sets into it. The result is a new
		/// StyleAttributes that is not interned.
		/// </summary>
		public static StyleAttributes mixSA(ShareStyleAttributes[] aSSA)
		{
			StyleAttributes emptySA = Styles.getEmptySA();
			emptySA.mix(aSSA, false);
			return emptySA;
		}
		/// <summary>
		/// A null or empty array returns the shared empty set. Otherwise it copies the first set
		/// and appends the rest in order, stopping once isFull returns true, then interns the
		/// result.
		/// </summary>
		public static ShareStyleAttributes mergeSSA(ShareStyleAttributes[] aSSA)
		{
			if (aSSA == null || aSSA.Length == 0)
			{
				return Styles._emptySSA;
			}
			StyleAttributes sA = Styles.getSA(aSSA[0]);
			for (int i = 1; i < aSSA.Length; i++)
			{
				if (sA.isFull())
				{
					break;
				}
				sA.append(aSSA[i], false);
			}
			return Styles.getSSA(sA);
		}
		/// <summary>
		/// Tests only Color.IsEmpty rather than comparing with NULL_COLOR.
		/// </summary>
		public static bool isNullColor(Color clr)
		{
			return clr.IsEmpty;
		}
		public static StyleAttributes getSA(ShareStyleAttributes ssa)
		{
			return new StyleAttributes(ssa);
		}
		/// <summary>
		/// Looks sa up by key in _SSAs. On a miss, it builds a new ShareStyleAttributes from sa,
		/// numbers it, and stores it keyed by itself, so later equal lookups return that same
		/// instance.
		/// </summary>
		public static ShareStyleAttributes getSSA(StyleAttributes sa)
		{
			if (sa == null)
			{
				throw new ArgumentException();
			}
			ShareStyleAttributes shareStyleAttributes;
			object obj = Styles._SSAs[sa];
			if (obj == null)
			{
				shareStyleAttributes = new ShareStyleAttributes((ShareStyleAttributes)sa);
				shareStyleAttributes.setUID(Styles.getUID());
				Styles._SSAs[shareStyleAttributes] = shareStyleAttributes;
			}
			else
			{
				shareStyleAttributes = (ShareStyleAttributes)obj;
			}
			return shareStyleAttributes;
		}
		/// <summary>
		/// When the counter reaches int.MaxValue, it renumbers every key of _SSAs and then of
		/// _styles from 0 upward. It then returns the next number and advances the counter.
		/// </summary>
		public static int getUID()
		{
			if (Styles._uid == 2147483647)
			{
				Styles._uid = 0;
				foreach (DictionaryEntry dictionaryEntry in Styles._SSAs)
				{
					((ShareStyleAttributes)dictionaryEntry.Key).setUID(Styles._uid++);
				}
				foreach (DictionaryEntry dictionaryEntry in Styles._styles)
				{
					((ShareStyleAttributes)dictionaryEntry.Key).setUID(Styles._uid++);
				}
			}
			return Styles._uid++;
		}
		/// <summary>
		/// A set that is not full is first completed from the default set, so the lookup key and
		/// any new Style use complete attributes. A new Style is numbered and stored only if no
		/// equal key is already present.
		/// </summary>
		public static Style getStyle(ShareStyleAttributes ssa)
		{
			if (!ssa.isFull())
			{
				StyleAttributes sA = Styles.getSA(ssa);
				sA.append(Styles._defaultSSA, false);
				ssa = sA;
			}
			Style sharedStyle;
			object obj = Styles._styles[ssa];
			if (obj == null)
			{
				Style style = new Style(ssa);
				style.setUID(Styles.getUID());
				if (!Styles._styles.Contains(style))
				{
					Styles._styles[style] = style;
				}
				sharedStyle = style;
			}
			else
			{
				sharedStyle = (Style)obj;
			}
			return sharedStyle;
		}
		/// <summary>
		/// The cache key joins the name, style and size as text. For example, ("Arial", 1, 9f)
		/// becomes "Arial19". A new shell is built on every call but is returned only on a cache
		/// miss.
		/// </summary>
		public static Style.KDFontShell getFontShell(string name, int style, float size)
		{
			Style.KDFontShell kDFontShell = new Style.KDFontShell(name, style, size);
			string key = name + style.ToString() + size.ToString();
			object obj = Styles._fonts[key];
			if (obj == null)
			{
				Styles._fonts[key] = kDFontShell;
			}
			else
			{
				kDFontShell = (Style.KDFontShell)obj;
			}
			return kDFontShell;
		}
		public static ShareStyleAttributes getDefaultSSA()
		{
			return Styles._defaultSSA;
		}
	}
}
