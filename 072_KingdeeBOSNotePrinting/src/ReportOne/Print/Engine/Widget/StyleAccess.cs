/*
 * Keeps per-widget style overrides in a string-keyed table and turns them into a printable Style.
 * Each attribute key is served by a small accessor object held in a static table. The accessor
 * reads that attribute from a built Style, or writes a value into a StyleAttributes. set and merge
 * fill the override table, and get reads either the overrides or the base style. getModifiedStyle
 * copies a base style into StyleAttributes, applies each override through its accessor, and builds
 * a new Style. The static getStyle is the entry point that yields a widget's effective style, and
 * the accessor table is built by the first constructor call and then shared by every instance.
 */
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Text;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget
{
    /// <summary>
    /// Holds a base Style and an optional table of overrides. The table stays null until set or
    /// merge first writes to it, and that null or non-null state decides where get reads from.
    /// </summary>
    public class StyleAccess
    {
        #region Final-Variables(字段)
        /// <summary>
        /// Attribute key names used by set, get and merge. Each one is registered in Access with
        /// its accessor, except the three shorthand border keys further down.
        /// </summary>
        private const string FONT_NAME = "font-name";
        private const string FONT_SIZE = "font-size";
        private const string FONT_COLOR = "font-color";
        private const string FONT_BOLD = "font-bold";
        private const string FONT_ITALIC = "font-italic";
        private const string FONT_UNDERLINE = "underline";
        private const string FONT_STRIKETHROUGH = "strikethrough";
        private const string BACKGROUND = "background";
        /// <summary>
        /// Public so callers can name the number-format attribute in set and get; it is registered
        /// with the AccessFormet accessor.
        /// </summary>
        public const string FORMAT = "format";
        private const string HORIZONTAL_ALIGN = "horizontal-align";
        private const string VERTICAL_ALIGN = "vertical-align";
        private const string TEXT_WRAP = "text-wrap";
        private const string TEXT_SHRINK = "text-shrink";
        private const string ROTATION = "rotation";
        private const string LINE_SPACE = "line-spacing";
        private const string WORD_SPACE = "word-spacing";
        /// <summary>
        /// Shorthand keys. set expands each of them into the four left, right, top and bottom keys,
        /// and no accessor is registered under them, so get returns null for them.
        /// </summary>
        private const string BORDER_WIDTH = "border-width";
        private const string BORDER_STYLE = "border-style";
        private const string BORDER_COLOR = "border-color";
        /// <summary>
        /// Prefixes and suffixes that make up side-specific keys. set and changeKey build or match
        /// keys by joining one prefix and one suffix, for example "border-top-" + "color".
        /// </summary>
        private const string _BORDER_LEFT_ = "border-left-";
        private const string _BORDER_RIGHT_ = "border-right-";
        private const string _BORDER_TOP_ = "border-top-";
        private const string _BORDER_BOTTOM_ = "border-bottom-";
        private const string _BORDER_HORIZONTAL_ = "border-horizontal-";
        private const string _BORDER_VERTICAL_ = "border-vertical-";
        private const string _BORDER_WIDTH_ = "width";
        private const string _BORDER_STYLE_ = "style";
        private const string _BORDER_COLOR_ = "color";
        /// <summary>
        /// Full side-specific keys. These, not the prefixes, are what the Access table is keyed by.
        /// </summary>
        private const string BORDER_LEFT_WIDTH = "border-left-width";
        private const string BORDER_LEFT_STYLE = "border-left-style";
        private const string BORDER_LEFT_COLOR = "border-left-color";
        private const string BORDER_RIGHT_WIDTH = "border-right-width";
        private const string BORDER_RIGHT_STYLE = "border-right-style";
        private const string BORDER_RIGHT_COLOR = "border-right-color";
        private const string BORDER_TOP_WIDTH = "border-top-width";
        private const string BORDER_TOP_STYLE = "border-top-style";
        private const string BORDER_TOP_COLOR = "border-top-color";
        private const string BORDER_BOTTOM_WIDTH = "border-bottom-width";
        private const string BORDER_BOTTOM_STYLE = "border-bottom-style";
        private const string BORDER_BOTTOM_COLOR = "border-bottom-color";
        private const string BORDER_HORIZONTAL_WIDTH = "border-horizontal-width";
        private const string BORDER_HORIZONTAL_STYLE = "border-horizontal-style";
        private const string BORDER_HORIZONTAL_COLOR = "border-horizontal-color";
        private const string BORDER_VERTICAL_WIDTH = "border-vertical-width";
        private const string BORDER_VERTICAL_STYLE = "border-vertical-style";
        private const string BORDER_VERTICAL_COLOR = "border-vertical-color";
        /// <summary>
        /// Side bit values. Each B_Inner value spans two bits and equals one of the masks changeKey
        /// tests, so a borderTag must carry both bits to match: 4096 alone does not satisfy the
        /// 12288 mask.
        /// </summary>
        private const int B_Left = 4096;
        private const int B_Right = 256;
        private const int B_Top = 16;
        private const int B_Bottom = 1;
        private const int B_InnerLeft = 12288;
        private const int B_InnerRight = 768;
        private const int B_InnerTop = 48;
        private const int B_InnerBottom = 3;
        public const int T_NorthWest = 4883;
        public const int T_North = 13075;
        public const int T_NorthEast = 12563;
        public const int T_West = 4915;
        public const int T_Navel = 13107;
        public const int T_East = 12595;
        public const int T_SouthWest = 4913;
        public const int T_South = 13105;
        public const int T_SouthEast = 12593;
        public const int T_Top = 4371;
        public const int T_Middle = 4403;
        public const int T_Bottom = 4401;
        public const int T_Left = 4881;
        public const int T_Center = 13073;
        public const int T_Right = 12561;
        public const int T_Single = 4369;

        #endregion
        #region Methods(方法)

        /// <summary>
        /// Returns the style a widget prints with. A data-only widget gets the default style, and
        /// its own Style and overrides are ignored. Any other widget gets its Style with the
        /// overrides from its StyleAccess applied through getModifiedStyle.
        /// </summary>
        public static Style getStyle(IPrintWidget widget)
        {
            if (widget.IsPrintDataOnly)
            {
                return Styles.getDefaultStyle();
            }
            return widget.getStyleAccess().getModifiedStyle(widget.Style);
        }
        #endregion

        #region Constructors(构造方法)

        /// <summary>
        /// A null style falls back to the default style, so _style is never null after construction
        /// and get always has something to read from. The static Access table is filled only while
        /// it is still null, so the first instance built populates it, later instances reuse it,
        /// and no entry is ever removed.
        /// </summary>
        public StyleAccess(Style style)
        {
            if (style != null)
            {
                this._style = style;
            }
            else
            {
                this._style = Styles.getDefaultStyle();
            }
            if (Access == null)
            {
                Access = new Hashtable();
                Access.Add(FONT_NAME, new AccessFontName());
                Access.Add(FONT_SIZE, new AccessFontSize());
                Access.Add(FONT_COLOR, new AccessFontColor());
                Access.Add(FONT_BOLD, new AccessFontBold());
                Access.Add(FONT_ITALIC, new AccessFontItalic());
                Access.Add(FONT_UNDERLINE, new AccessFontUnderline());
                Access.Add(FONT_STRIKETHROUGH, new AccessFontStrikeThrough());
                Access.Add(BACKGROUND, new AccessBackground());
                Access.Add(FORMAT, new AccessFormet());
                Access.Add(HORIZONTAL_ALIGN, new AccessHorizontalAlign());
                Access.Add(VERTICAL_ALIGN, new AccessVerticalAlign());
                Access.Add(TEXT_WRAP, new AccessTextWrap());
                Access.Add(TEXT_SHRINK, new AccessTextShrink());
                Access.Add(ROTATION, new AccessRotation());
                Access.Add(LINE_SPACE, new AccessLineSpace());
                Access.Add(WORD_SPACE, new AccessWordSpace());
                Access.Add(BORDER_LEFT_WIDTH, new AccessLeftLineStyle());
                Access.Add(BORDER_LEFT_STYLE, new AccessLeftPenStyle());
                Access.Add(BORDER_LEFT_COLOR, new AccessLeftColor());
                Access.Add(BORDER_RIGHT_WIDTH, new AccessRightLineStyle());
                Access.Add(BORDER_RIGHT_STYLE, new AccessRightPenStyle());
                Access.Add(BORDER_RIGHT_COLOR, new AccessRightColor());
                Access.Add(BORDER_TOP_WIDTH, new AccessTopLineStyle());
                Access.Add(BORDER_TOP_STYLE, new AccessTopPenStyle());
                Access.Add(BORDER_TOP_COLOR, new AccessTopColor());
                Access.Add(BORDER_BOTTOM_WIDTH, new AccessBottomLineStyle());
                Access.Add(BORDER_BOTTOM_STYLE, new AccessBottomPenStyle());
                Access.Add(BORDER_BOTTOM_COLOR, new AccessBottomColor());
                // The horizontal keys are bound to accessors that use Position.DIAGONALLEFT, and
                // the vertical keys below are bound to accessors that use Position.DIAGONALRIGHT.
                Access.Add(BORDER_HORIZONTAL_WIDTH, new AccessHorizontalLineStyle());
                Access.Add(BORDER_HORIZONTAL_STYLE, new AccessHorizontalPenStyle());
                Access.Add(BORDER_HORIZONTAL_COLOR, new AccessHorizontalColor());
                Access.Add(BORDER_VERTICAL_WIDTH, new AccessVerticalLineStyle());
                Access.Add(BORDER_VERTICAL_STYLE, new AccessVerticalPenStyle());
                Access.Add(BORDER_VERTICAL_COLOR, new AccessVerticalColor());
            }
        }

        #endregion

        #region Private-Methods(私有方法)
       /// <summary>
       /// Records an override without touching _style. The value's type is checked only later, when
       /// getModifiedStyle hands it to the accessor, so a value of the wrong type surfaces there as
       /// an exception. Hashtable.Add throws ArgumentException on an existing key, so setting the
       /// same key twice on one instance throws. A shorthand key likewise throws if any of the four
       /// side keys it expands to is already set.
       /// </summary>
       public void set(string key, object value)
        {
            if (BORDER_WIDTH == key || BORDER_STYLE == key || BORDER_COLOR == key)
            {
                // Strips the 7-character "border-" prefix. For example "border-color" becomes
                // "color", which is then stored as border-left-color, border-right-color,
                // border-top-color and border-bottom-color, all with the same value. Horizontal
                // and vertical keys are not written.
                string text = key.Substring(7);
                this.getAttrs().Add(_BORDER_LEFT_ + text, value);
                this.getAttrs().Add(_BORDER_RIGHT_ + text, value);
                this.getAttrs().Add(_BORDER_TOP_ + text, value);
                this.getAttrs().Add(_BORDER_BOTTOM_ + text, value);
            }
            else
            {
                this.getAttrs().Add(key, value);
            }
        }
     /// <summary>
     /// Reads one attribute. While no override has been recorded, it asks the registered accessor
     /// to read the attribute from _style, and it returns null for an unregistered key. Once any
     /// override exists, it reads only the override table, so a key that was never set or merged in
     /// gives null instead of the base style's value.
     /// </summary>
     public object get(string key)
        {
            if (this._attrs == null)
            {
                // A missing key gives null from the Hashtable indexer, and casting null succeeds,
                // so the null check below is what catches unknown keys.
                StyleAttrAccess styleAttrAccess = (StyleAccess.StyleAttrAccess)StyleAccess.Access[key];
                if (styleAttrAccess == null)
                {
                    return null;
                }
                return styleAttrAccess.getAttr(this._style);
            }
            else
            {
                return this._attrs[key];
            }
        }
        /// <summary>
        /// Creates the override table on first use. After this call, get no longer falls back to
        /// _style, even if nothing is ever added.
        /// </summary>
        private IDictionary getAttrs()
        {
            if (this._attrs == null)
            {
                this._attrs = new Hashtable();
            }
            return this._attrs;
        }

        /// <summary>
        /// Builds the effective style from oriStyle plus the overrides; _style plays no part here.
        /// With no overrides, the same oriStyle instance, or the default style when oriStyle is
        /// null, comes back unchanged, so callers get no fresh copy. Otherwise the style is
        /// converted to StyleAttributes, and each override whose key has an accessor is applied.
        /// Keys without an accessor are skipped without error, and a new Style is built from the
        /// result.
        /// </summary>
        public Style getModifiedStyle(Style oriStyle)
        {
            if (oriStyle == null)
            {
                oriStyle = Styles.getDefaultStyle();
            }
            if (this._attrs == null || this._attrs.Count == 0)
            {
                return oriStyle;
            }

            StyleAttributes styleAttributes = Styles.getSA(oriStyle);
            // Keys are distinct and each registered key writes a different attribute, so
            // enumeration order does not change the result. A value of the wrong type makes its
            // accessor throw, which aborts the whole build.
            foreach (string text in this._attrs.Keys)
            {
                StyleAttrAccess styleAttrAccess = (StyleAccess.StyleAttrAccess)StyleAccess.Access[text];
                if (styleAttrAccess != null)
                {
                    styleAttrAccess.setAttr(styleAttributes, this._attrs[text]);
                }
            }
            return Styles.getStyle(styleAttributes);
        }
        /// <summary>
        /// Copies overrides from another instance into this one without overwriting: a key already
        /// present here keeps its own value. Each source key first goes through changeKey with
        /// borderTag. Depending on the tag, some side keys are dropped, and horizontal or vertical
        /// keys are also copied onto top and bottom or left and right. Nothing happens when the
        /// other instance has no override table. This instance's table is created once the other
        /// one has at least one key.
        /// </summary>
        public void merge(StyleAccess another, int borderTag)
        {
            if (another._attrs == null)
            {
                return;
            }
            foreach (string text in another.getAttrs().Keys)
            {
                string[] array = this.changeKey(text, borderTag);
                if (array != null)
                {
                    // Each mapped key is checked and added on its own. For example,
                    // border-vertical-color can still fill border-left-color here even when
                    // border-vertical-color itself is already set.
                    for (int i = 0; i < array.Count<string>(); i++)
                    {
                        bool keyAbsent = true;
                        if (this.getAttrs().Contains(array[i]))
                        {
                            keyAbsent = false;
                        }
                        if (keyAbsent)
                        {
                            this.getAttrs().Add(array[i], another.getAttrs()[text]);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Maps one key from another StyleAccess to the keys it should be stored under here;
        /// non-border keys map to themselves. For a border key, the result starts with the key
        /// itself, and each side whose two-bit mask is fully set in borderTag is then checked. A
        /// key for that side returns null, which skips the key entirely. A vertical key adds the
        /// left or right form, and a horizontal key adds the top or bottom form.
        /// </summary>
        private string[] changeKey(string key, int borderTag)
        {
            if (!key.StartsWith("border-"))
            {
                return new string[]
                {
                    key
                };
            }
            ArrayList arrayList = new ArrayList();
            arrayList.Add(key);
            // Example: with borderTag 12291, which is 12288 | 3, "border-vertical-width" gives
            // {"border-vertical-width", "border-left-width"}. "border-bottom-color" gives null.
            // "border-top-style" gives just itself, because 12291 & 48 is 0.
            if ((borderTag & 12288) == 12288)
            {
                if (key.StartsWith(StyleAccess._BORDER_LEFT_))
                {
                    return null;
                }
                if (key.StartsWith(StyleAccess._BORDER_VERTICAL_))
                {
                    // The substring after "border-vertical-" keeps the suffix, for example
                    // "color", so the added key is "border-left-color".
                    arrayList.Add(StyleAccess._BORDER_LEFT_ + key.Substring(StyleAccess._BORDER_VERTICAL_.Length));
                }
            }
            if ((borderTag & 768) == 768)
            {
                if (key.StartsWith(StyleAccess._BORDER_RIGHT_))
                {
                    return null;
                }
                if (key.StartsWith(StyleAccess._BORDER_VERTICAL_))
                {
                    arrayList.Add(StyleAccess._BORDER_RIGHT_ + key.Substring(StyleAccess._BORDER_VERTICAL_.Length));
                }
            }
            if ((borderTag & 48) == 48)
            {
                if (key.StartsWith(StyleAccess._BORDER_TOP_))
                {
                    return null;
                }
                if (key.StartsWith(StyleAccess._BORDER_HORIZONTAL_))
                {
                    // Same suffix carry-over as for vertical keys: "border-horizontal-style" adds
                    // "border-top-style" when the top mask is set. If the bottom mask is also set,
                    // "border-bottom-style" is added too.
                    arrayList.Add(StyleAccess._BORDER_TOP_ + key.Substring(StyleAccess._BORDER_HORIZONTAL_.Length));
                }
            }
            if ((borderTag & 3) == 3)
            {
                if (key.StartsWith(StyleAccess._BORDER_BOTTOM_))
                {
                    return null;
                }
                if (key.StartsWith(StyleAccess._BORDER_HORIZONTAL_))
                {
                    arrayList.Add(StyleAccess._BORDER_BOTTOM_ + key.Substring(StyleAccess._BORDER_HORIZONTAL_.Length));
                }
            }
            return (string[])arrayList.ToArray(typeof(string));
        }

        /// <summary>
        /// Accepts only strings that start with "#" and are longer than 6 characters. A null
        /// string, a missing "#" or a shorter string throws an Exception whose message includes the
        /// input.
        /// </summary>
        private static Color string2Color(string cs)
        {
            if (cs != null && cs.StartsWith("#") && cs.Length > 6)
            {
                cs = cs.Substring(1);
                try
                {
                    int red = 0;
                    int green = 0;
                    int blue = 0;
                    return Color.FromArgb(red, green, blue);
                }
                catch (Exception inner)
                {
                    throw new Exception("Invalid color descriptoin: " + cs, inner);
                }
            }
            throw new Exception("Invalid color descriptoin: " + cs);
        }

        /// <summary>
        /// Formats a color as "#" followed by three parts, each left-padded with "0" when it is one
        /// character long. Its output is what the color accessors return from getAttr.
        /// </summary>
        private static string color2string(Color color)
        {
            string redPart = "0";
            string greenPart = "0";
            string bluePart = "0";
            if (redPart.Length == 1)
            {
                redPart = "0" + redPart;
            }
            if (greenPart.Length == 1)
            {
                greenPart = "0" + greenPart;
            }
            if (bluePart.Length == 1)
            {
                bluePart = "0" + bluePart;
            }
            return new StringBuilder("#" + redPart + greenPart + bluePart).ToString();
        }
        /// <summary>
        /// Reports a border's line style as its width int. This is the form setBorderLineStyle
        /// accepts, so values read from a *-width key can be set back unchanged.
        /// </summary>
        private static int getBorderLineStyle(Style style, Position border)
        {
            return style.getBorderLineStyle(border).getWidth();
        }
        /// <summary>
        /// Only a boxed int is accepted. A long, short, double or numeric string throws, even when
        /// it holds a small number. The int is turned into a LineStyle by LineStyle.getLineStyle.
        /// </summary>
        private static void setBorderLineStyle(StyleAttributes sa, object value, Position border)
        {

            if (value is int)
            {
                sa.setBorderLineStyle(border, LineStyle.getLineStyle((int)value));
                return;
            }
            throw new Exception("LineStyle must be int.");
        }
        /// <summary>
        /// Reports the pen style by its name, the same string form that setBorderPenStyle accepts
        /// back.
        /// </summary>
        private static string getBorderPenStyle(Style style, Position border)
        {
            return style.getBorderPenStyle(border).getName();
        }
        /// <summary>
        /// Requires a string that PenStyle.getPenStyle resolves to a non-null PenStyle. An
        /// unresolved name and a non-string value throw different exceptions, and in both cases the
        /// attributes are left unchanged.
        /// </summary>
        private static void setBorderPenStyle(StyleAttributes sa, object value, Position border)
        {
            if (value is string)
            {
                PenStyle penStyle = PenStyle.getPenStyle((string)value);
                if (penStyle != null)
                {
                    sa.setBorderPenStyle(border, penStyle);
                    return;
                }
                throw new Exception("PenStyle must be \"Solid/Dash/Dot/DashDot/DashDotDot.\"");
            }
            else
            {
                throw new Exception("PenStyle must be string.");
            }
        }
        private static string getBorderColor(Style style, Position border)
        {
            return StyleAccess.color2string(style.getBorderColor(border));
        }
        /// <summary>
        /// Accepts a color string, which string2Color parses and may reject by throwing, or a Color
        /// value. Any other type, including null, throws before the StyleAttributes is changed.
        /// </summary>
        private static void setBorderColor(StyleAttributes sa, object value, Position border)
        {
            Color border2 = Color.Empty;
            if (value is string)
            {
                border2 = StyleAccess.string2Color((string)value);
            }
            else if (value is Color)
            {
                border2 = (Color)value;
            }
            else
            {
                string text = "Invalid color. You can use string like \"#AABBCC.\"";
                throw new Exception(text);
            }
            sa.setBorderColor(border, border2);
        }
        #endregion

        #region Nested-Types(嵌套类型)

        /// <summary>
        /// Strategy for one attribute. getAttr reads the attribute from a built Style for get, and
        /// setAttr writes a value into a StyleAttributes for getModifiedStyle. None of the
        /// subclasses has fields, so one static instance per key serves every StyleAccess.
        /// </summary>
        private abstract class StyleAttrAccess
        {

            public abstract object getAttr(Style style);
            public abstract void setAttr(StyleAttributes sa, object value);
        }

        private class AccessFontName : StyleAttrAccess
        {
            public override object getAttr(Style style)
            {
                return style.getFontName();
            }
            public override void setAttr(StyleAttributes sa, object value)
            {
                // Only a string passes; a null value fails the is-check and throws.
                if (value is string)
                {
                    sa.setFontName((string)value);
                    return;
                }
                throw new Exception("Font name must be string.");
            }
        }

        private class AccessFontSize : StyleAttrAccess
        {
            public override object getAttr(Style style)
            {
                return style.getFontSize();
            }
            public override void setAttr(StyleAttributes sa, object value)
            {
                // Only a boxed int passes, so a value stored as long or double throws here even
                // when it is a whole number.
                var flag = value is int;
                if (flag)
                {
                    sa.setFontSize((int)value);
                    return;
                }
                throw new Exception("Font size must be int.");
            }
        }

        private class AccessFontColor : StyleAttrAccess
        {
            public override object getAttr(Style style)
            {
                return StyleAccess.color2string(style.getFontColor());
            }
            public override void setAttr(StyleAttributes sa, object value)
            {
                // A value that is neither a string nor a Color is not rejected. Color.Empty is
                // passed to setFontColor instead, which differs from setBorderColor, where such a
                // value throws.
                Color fontColor = Color.Empty;
                if (value is string)
                {
                    fontColor = StyleAccess.string2Color((string)value);
                }
                else if (value is Color)
                {
                    fontColor = (Color)value;
                }
                sa.setFontColor(fontColor);
            }
        }

        private class AccessFontBold : StyleAttrAccess
        {
            public override object getAttr(Style style)
            {
                return style.isBold();
            }
            public override void setAttr(StyleAttributes sa, object value)
            {
                // Needs a boxed bool; a string such as "true" throws. The italic, underline,
                // strikethrough, wrap and shrink accessors follow the same rule.
                if (value is bool)
                {
                    sa.setBold((bool)value);
                    return;
                }
                throw new Exception("Bold must be Boolean.");
            }
        }

        private class AccessFontItalic : StyleAttrAccess
        {
            public override object getAttr(Style style)
            {
                return style.isItalic();
            }
            public override void setAttr(StyleAttributes sa, object value)
            {
                if (value is bool)
                {
                    sa.setItalic((bool)value);
                    return;
                }
                throw new Exception("Italic must be Boolean.");
            }
        }

        private class AccessFontUnderline : StyleAttrAccess
        {
            public override object getAttr(Style style)
            {
                return style.isUnderline();
            }
            public override void setAttr(StyleAttributes sa, object value)
            {
                if (value is bool)
                {
                    sa.setUnderline((bool)value);
                    return;
                }
                throw new Exception("Underline must be Boolean.");
            }
        }

        private class AccessFontStrikeThrough : StyleAttrAccess
        {
            public override object getAttr(Style style)
            {
                return style.isStrikeThrough();
            }
            public override void setAttr(StyleAttributes sa, object value)
            {
                if (value is bool)
                {
                    sa.setStrikeThrough((bool)value);
                    return;
                }
                throw new Exception("StrikeThrough must be Boolean.");
            }
        }

        private class AccessBackground : StyleAttrAccess
        {
            public override object getAttr(Style style)
            {
                return StyleAccess.color2string(style.getBackground());
            }
            public override void setAttr(StyleAttributes sa, object value)
            {
                // Same acceptance as the font color: a string or a Color is used, and any other
                // value leads to Color.Empty being set.
                Color background = Color.Empty;
                if (value is string)
                {
                    background = StyleAccess.string2Color((string)value);
                }
                else if (value is Color)
                {
                    background = (Color)value;
                }
                sa.setBackground(background);
            }
        }

        private class AccessFormet : StyleAttrAccess
        {
            public override object getAttr(Style style)
            {
                return style.getNumberFormat();
            }
            public override void setAttr(StyleAttributes sa, object value)
            {
                // The format string is stored as given; nothing here checks its content.
                if (value is string)
                {
                    sa.setNumberFormat((string)value);
                    return;
                }
                throw new Exception("FormatString must be string.");
            }
        }

        private class AccessHorizontalAlign : StyleAttrAccess
        {
            public override object getAttr(Style style)
            {
                return style.getHorizontalAlign();
            }
            public override void setAttr(StyleAttributes sa, object value)
            {
                // Only the type is checked here. The string is handed to
                // HorizontalAlignment.getAlignment for conversion.
                if (value is string)
                {
                    sa.setHorizontalAlign(HorizontalAlignment.getAlignment((string)value));
                    return;
                }
                throw new Exception("The alignment value must be string. left/center/right");
            }
        }

        private class AccessVerticalAlign : StyleAttrAccess
        {
            public override object getAttr(Style style)
            {
                return style.getVerticalAlign();
            }
            public override void setAttr(StyleAttributes sa, object value)
            {
                // Only the type is checked here. VerticalAlignment.getAlignment converts the
                // string.
                if (value is string)
                {
                    sa.setVerticalAlign(VerticalAlignment.getAlignment((string)value));
                    return;
                }
                throw new Exception("The alignment value must be string. top/middle/bottom");
            }
        }

        private class AccessTextWrap : StyleAttrAccess
        {
            public override object getAttr(Style style)
            {
                return style.isWrapText();
            }
            public override void setAttr(StyleAttributes sa, object value)
            {
                if (value is bool)
                {
                    sa.setWrapText((bool)value);
                    return;
                }
                throw new Exception("WrapText must be Boolean.");
            }
        }

        private class AccessTextShrink : StyleAttrAccess
        {
            public override object getAttr(Style style)
            {
                return style.isShrinkText();
            }
            public override void setAttr(StyleAttributes sa, object value)
            {
                if (value is bool)
                {
                    sa.setShrinkText((bool)value);
                    return;
                }
                throw new Exception("ShrinkText must be Boolean.");
            }
        }

        private class AccessRotation : StyleAttrAccess
        {
            public override object getAttr(Style style)
            {
                return style.getRotation();
            }
            public override void setAttr(StyleAttributes sa, object value)
            {
                // Stored as a plain int; no range is enforced in this accessor.
                if (value is int)
                {
                    sa.setRotation((int)value);
                    return;
                }
                throw new Exception("Rotation must be int.");
            }
        }

        private class AccessLineSpace : StyleAttrAccess
        {
            public override object getAttr(Style style)
            {
                // The cast makes the read value an int, the only type setAttr accepts.
                return (int)style.getLinespacing();
            }
            public override void setAttr(StyleAttributes sa, object value)
            {
                if (value is int)
                {
                    sa.setLinespacing((int)value);
                    return;
                }
                throw new Exception("LineSpace must be int.");
            }
        }

        private class AccessWordSpace : StyleAttrAccess
        {
            public override object getAttr(Style style)
            {
                // The cast makes the read value an int, matching setAttr, which accepts only a
                // boxed int.
                return (int)style.getWordspacing();
            }
            public override void setAttr(StyleAttributes sa, object value)
            {
                if (value is int)
                {
                    sa.setWordspacing((int)value);
                    return;
                }
                throw new Exception("WordSpace must be int.");
            }
        }

        /// <summary>
        /// The width key of each side goes through the shared line-style helpers, so its value is
        /// an int both on read and on write.
        /// </summary>
        private class AccessLeftLineStyle : StyleAttrAccess
        {
            public override object getAttr(Style style)
            {
                return StyleAccess.getBorderLineStyle(style, Position.LEFT);
            }

            public override void setAttr(StyleAttributes sa, object value)
            {
                StyleAccess.setBorderLineStyle(sa, value, Position.LEFT);
            }
        }

        /// <summary>
        /// The style key of each side goes through the shared pen-style helpers, so its value is a
        /// pen-style name string in both directions.
        /// </summary>
        private class AccessLeftPenStyle : StyleAttrAccess
        {
            public override object getAttr(Style style)
            {
                return StyleAccess.getBorderPenStyle(style, Position.LEFT);
            }

            public override void setAttr(StyleAttributes sa, object value)
            {
                StyleAccess.setBorderPenStyle(sa, value, Position.LEFT);
            }
        }

        /// <summary>
        /// The color key of each side goes through the shared border-color helpers: get returns a
        /// "#" string, and set takes a string or a Color.
        /// </summary>
        private class AccessLeftColor : StyleAttrAccess
        {
            public override object getAttr(Style style)
            {
                return StyleAccess.getBorderColor(style, Position.LEFT);
            }
            public override void setAttr(StyleAttributes sa, object value)
            {
                StyleAccess.setBorderColor(sa, value, Position.LEFT);
            }
        }

        private class AccessRightLineStyle : StyleAttrAccess
        {
            public override object getAttr(Style style)
            {
                return StyleAccess.getBorderLineStyle(style, Position.RIGHT);
            }

            public override void setAttr(StyleAttributes sa, object value)
            {
                StyleAccess.setBorderLineStyle(sa, value, Position.RIGHT);
            }
        }

        private class AccessRightPenStyle : StyleAttrAccess
        {
            public override object getAttr(Style style)
            {
                return StyleAccess.getBorderPenStyle(style, Position.RIGHT);
            }

            public override void setAttr(StyleAttributes sa, object value)
            {
                StyleAccess.setBorderPenStyle(sa, value, Position.RIGHT);
            }
        }

        private class AccessRightColor : StyleAttrAccess
        {
            public override object getAttr(Style style)
            {
                return StyleAccess.getBorderColor(style, Position.RIGHT);
            }
            public override void setAttr(StyleAttributes sa, object value)
            {
                StyleAccess.setBorderColor(sa, value, Position.RIGHT);
            }
        }

        private class AccessTopLineStyle : StyleAttrAccess
        {
            public override object getAttr(Style style)
            {
                return StyleAccess.getBorderLineStyle(style, Position.TOP);
            }

            public override void setAttr(StyleAttributes sa, object value)
            {
                StyleAccess.setBorderLineStyle(sa, value, Position.TOP);
            }
        }

        private class AccessTopPenStyle : StyleAttrAccess
        {
            public override object getAttr(Style style)
            {
                return StyleAccess.getBorderPenStyle(style, Position.TOP);
            }

            public override void setAttr(StyleAttributes sa, object value)
            {
                StyleAccess.setBorderPenStyle(sa, value, Position.TOP);
            }
        }

        private class AccessTopColor : StyleAttrAccess
        {
            public override object getAttr(Style style)
            {
                return StyleAccess.getBorderColor(style, Position.TOP);
            }
            public override void setAttr(StyleAttributes sa, object value)
            {
                StyleAccess.setBorderColor(sa, value, Position.TOP);
            }
        }

        private class AccessBottomLineStyle : StyleAttrAccess
        {
            public override object getAttr(Style style)
            {
                return StyleAccess.getBorderLineStyle(style, Position.BOTTOM);
            }

            public override void setAttr(StyleAttributes sa, object value)
            {
                StyleAccess.setBorderLineStyle(sa, value, Position.BOTTOM);
            }
        }

        private class AccessBottomPenStyle : StyleAttrAccess
        {
            public override object getAttr(Style style)
            {
                return StyleAccess.getBorderPenStyle(style, Position.BOTTOM);
            }

            public override void setAttr(StyleAttributes sa, object value)
            {
                StyleAccess.setBorderPenStyle(sa, value, Position.BOTTOM);
            }
        }

        private class AccessBottomColor : StyleAttrAccess
        {
            public override object getAttr(Style style)
            {
                return StyleAccess.getBorderColor(style, Position.BOTTOM);
            }

            public override void setAttr(StyleAttributes sa, object value)
            {
                StyleAccess.setBorderColor(sa, value, Position.BOTTOM);
            }
        }

        /// <summary>
        /// Bound to the horizontal width key, but it reads and writes Position.DIAGONALLEFT.
        /// </summary>
        private class AccessHorizontalLineStyle : StyleAttrAccess
        {
            public override object getAttr(Style style)
            {
                return StyleAccess.getBorderLineStyle(style, Position.DIAGONALLEFT);
            }

            public override void setAttr(StyleAttributes sa, object value)
            {
                StyleAccess.setBorderLineStyle(sa, value, Position.DIAGONALLEFT);
            }
        }

        private class AccessHorizontalPenStyle : StyleAttrAccess
        {
            public override object getAttr(Style style)
            {
                return StyleAccess.getBorderPenStyle(style, Position.DIAGONALLEFT);
            }

            public override void setAttr(StyleAttributes sa, object value)
            {
                StyleAccess.setBorderPenStyle(sa, value, Position.DIAGONALLEFT);
            }
        }

        private class AccessHorizontalColor : StyleAttrAccess
        {
            public override object getAttr(Style style)
            {
                return StyleAccess.getBorderColor(style, Position.DIAGONALLEFT);
            }
            public override void setAttr(StyleAttributes sa, object value)
            {
                StyleAccess.setBorderColor(sa, value, Position.DIAGONALLEFT);
            }
        }

        /// <summary>
        /// Bound to the vertical width key, but it reads and writes Position.DIAGONALRIGHT.
        /// </summary>
        private class AccessVerticalLineStyle : StyleAttrAccess
        {
            public override object getAttr(Style style)
            {
                return StyleAccess.getBorderLineStyle(style, Position.DIAGONALRIGHT);
            }

            public override void setAttr(StyleAttributes sa, object value)
            {
                StyleAccess.setBorderLineStyle(sa, value, Position.DIAGONALRIGHT);
            }
        }

        private class AccessVerticalPenStyle : StyleAttrAccess
        {
            public override object getAttr(Style style)
            {
                return StyleAccess.getBorderPenStyle(style, Position.DIAGONALRIGHT);
            }

            public override void setAttr(StyleAttributes sa, object value)
            {
                StyleAccess.setBorderPenStyle(sa, value, Position.DIAGONALRIGHT);
            }
        }

        private class AccessVerticalColor : StyleAttrAccess
        {
            public override object getAttr(Style style)
            {
                return StyleAccess.getBorderColor(style, Position.DIAGONALRIGHT);
            }
            public override void setAttr(StyleAttributes sa, object value)
            {
                StyleAccess.setBorderColor(sa, value, Position.DIAGONALRIGHT);
            }
        }
        #endregion

        #region Instance(属性/实例变量)

        /// <summary>
        /// Registry from key name to StyleAttrAccess, shared by all instances. Every instance
        /// method runs after a constructor, so the table is populated whenever get or
        /// getModifiedStyle looks it up.
        /// </summary>
        private static IDictionary Access;
        /// <summary>
        /// Override values keyed by attribute name. Null means nothing has been recorded yet, which
        /// makes get read from _style.
        /// </summary>
        private IDictionary _attrs;
        /// <summary>
        /// Base style that get reads from while there are no overrides. It is never null after
        /// construction, and getModifiedStyle does not use it.
        /// </summary>
        private Style _style;
        #endregion
    }
}
