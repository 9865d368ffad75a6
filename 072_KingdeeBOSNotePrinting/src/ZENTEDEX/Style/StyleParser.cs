/*
 * Converts cell style attribute sets to and from XML for the note-printing layout. On the write
 * path, writeStyles stamps the root with version "1.0" and adds one Style element per entry. Each
 * element is built by getStyleElement and its writeXML_* helpers. Any non-system border pen styles
 * are collected and written once in a trailing PenStyles block. On the read path, Upgrade is meant
 * to run on the root first so that older markup is converted. ParseSA then turns each Style
 * element back into a StyleAttributes. The colour helpers on both paths share one text form:
 * "#RRGGBB", with an optional trailing alpha pair.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Xml;
using Kingdee.BOS.Resource;
namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Style
{
	public class StyleParser
	{
		private const int Filter_V0 = 0;
		private const int Filter_V1 = 1;
		/// <summary>
		/// Maps a styles "version" attribute value to a filter number for Upgrade; only "1.0" is
		/// registered, and it maps to 1.
		/// </summary>
		private static Hashtable _filters;
		/// <summary>
		/// Named colours that stringToColor accepts, keyed in lower case so lookups are
		/// case-insensitive.
		/// </summary>
		private static Hashtable _colors;
		static StyleParser()
		{
			StyleParser._filters = new Hashtable();
			StyleParser._filters.Add("1.0", 1);
			StyleParser._colors = new Hashtable();
			StyleParser._colors.Add("black", Color.Black);
			StyleParser._colors.Add("silver", Color.Silver);
			StyleParser._colors.Add("gray", Color.Gray);
			StyleParser._colors.Add("white", Color.White);
			StyleParser._colors.Add("maroon", Color.Maroon);
			StyleParser._colors.Add("red", Color.Red);
			StyleParser._colors.Add("purple", Color.Purple);
			StyleParser._colors.Add("fuchsia", Color.Fuchsia);
			StyleParser._colors.Add("green", Color.Green);
			StyleParser._colors.Add("lime", Color.Lime);
			StyleParser._colors.Add("olive", Color.Olive);
			StyleParser._colors.Add("yellow", Color.Yellow);
			StyleParser._colors.Add("navy", Color.Navy);
			StyleParser._colors.Add("blue", Color.Blue);
			StyleParser._colors.Add("teal", Color.Teal);
			StyleParser._colors.Add("aqua", Color.Aqua);
		}
		private StyleParser()
		{
		}
		/// <summary>
		/// iterStyles is enumerated as DictionaryEntry, so it must be a dictionary-like collection.
		/// Its keys become Style ids and its values must be ShareStyleAttributes.
		/// </summary>
		public static void writeStyles(XmlElement eleStyles, string ns, ICollection iterStyles)
		{
			XmlAttribute XmlAttribute = eleStyles.OwnerDocument.CreateAttribute("version");
			XmlAttribute.Value = "1.0";
			eleStyles.Attributes.Append(XmlAttribute);
			Hashtable hashtable = new Hashtable();
			// The Hashtable keys pen styles by name, so a custom pen used by several borders or
			// styles is recorded once.
			foreach (DictionaryEntry dictionaryEntry in iterStyles)
			{
				ShareStyleAttributes shareStyleAttributes = (ShareStyleAttributes)dictionaryEntry.Value;
				string key = dictionaryEntry.Key.ToString();
				XmlElement styleElement = StyleParser.getStyleElement(shareStyleAttributes, key, ns, eleStyles);
				eleStyles.AppendChild(styleElement);
				if (shareStyleAttributes.hasBordersAttributes())
				{
					StyleParser.getCustomPenStyle(hashtable, shareStyleAttributes, Position.LEFT);
					StyleParser.getCustomPenStyle(hashtable, shareStyleAttributes, Position.TOP);
					StyleParser.getCustomPenStyle(hashtable, shareStyleAttributes, Position.RIGHT);
					StyleParser.getCustomPenStyle(hashtable, shareStyleAttributes, Position.BOTTOM);
					StyleParser.getCustomPenStyle(hashtable, shareStyleAttributes, Position.DIAGONALLEFT);
					StyleParser.getCustomPenStyle(hashtable, shareStyleAttributes, Position.DIAGONALRIGHT);
				}
			}
			// Runs after the loop so that the PenStyles block follows every Style element and
			// covers all of them.
			StyleParser.writeCustomPenStyle(eleStyles, ns, hashtable);
		}
		/// <summary>
		/// Records the border's pen style only when it exists and is not a system pen; a later pen
		/// with the same name overwrites an earlier one.
		/// </summary>
		private static void getCustomPenStyle(Hashtable customPenStyles, ShareStyleAttributes ssa, Position pos)
		{
			PenStyle borderPenStyle = ssa.getBorderPenStyle(pos);
			if (borderPenStyle != null && !borderPenStyle.isSystem())
			{
				customPenStyles[borderPenStyle.getName()] = borderPenStyle;
			}
		}
		/// <summary>
		/// Writes lowercase hex with each channel padded to two digits, in R, G, B order, and adds
		/// alpha last only when it is not 255. Example: ARGB(128, 10, 255, 0) gives "#0aff0080",
		/// and the opaque version gives "#0aff00", which is the layout hexToColor reads.
		/// </summary>
		public static string colorToHex(Color color)
		{
			StringBuilder stringBuilder = new StringBuilder("#");
			string text = color.R.ToString("x");
			if (text.Length < 2)
			{
				stringBuilder.Append("0");
			}
			stringBuilder.Append(text);
			text = color.G.ToString("x");
			if (text.Length < 2)
			{
				stringBuilder.Append("0");
			}
			stringBuilder.Append(text);
			text = color.B.ToString("x");
			if (text.Length < 2)
			{
				stringBuilder.Append("0");
			}
			stringBuilder.Append(text);
			// A fully opaque colour keeps the six-digit form, so hexToColor takes its
			// three-argument branch and rebuilds alpha 255.
			if (color.A != 255)
			{
				text = color.A.ToString("x");
				if (text.Length < 2)
				{
					stringBuilder.Append("0");
				}
				stringBuilder.Append(text);
			}
			return stringBuilder.ToString();
		}
		/// <summary>
		/// The Style element is created in namespace ns, so ParseSA later finds its children
		/// through the element's own NamespaceURI. The id comes from ssaName.
		/// </summary>
		public static XmlElement getStyleElement(ShareStyleAttributes ssa, string ssaName, string ns, XmlElement xml)
		{
			XmlElement xmlElement = xml.OwnerDocument.CreateElement("Style", ns);
			XmlAttribute xmlAttribute = xml.OwnerDocument.CreateAttribute("id");
			xmlAttribute.Value = ssaName;
			xmlElement.Attributes.Append(xmlAttribute);
			// Layer and OutputPosition are written only when they are set and non-empty, so an
			// empty value reads back as unset.
			if (ssa.hasAttributes(ShareStyleAttributes.LAYER_ID))
			{
				string layerID = ssa.GetLayerID();
				if (!string.IsNullOrEmpty(layerID))
				{
					XmlAttribute xmlAttribute2 = xml.OwnerDocument.CreateAttribute("Layer");
					xmlAttribute2.Value = layerID;
					xmlElement.Attributes.Append(xmlAttribute2);
				}
			}
			if (ssa.hasAttributes(ShareStyleAttributes.OutputPosition))
			{
				string outputPos = ssa.GetOutputPos();
				if (!string.IsNullOrEmpty(outputPos))
				{
					XmlAttribute xmlAttribute2 = xml.OwnerDocument.CreateAttribute("OutputPosition");
					xmlAttribute2.Value = outputPos;
					xmlElement.Attributes.Append(xmlAttribute2);
				}
			}
			// The order of children is Font, Borders, Interior, Alignment, Protection, then the
			// number elements. ParseSA looks each child up by name, so this order is not needed
			// when reading.
			StyleParser.writeXML_Font(ssa, xmlElement, ns);
			StyleParser.writeXML_Borders(ssa, xmlElement, ns);
			StyleParser.writeXML_Interior(ssa, xmlElement, ns);
			StyleParser.writeXML_Alignment(ssa, xmlElement, ns);
			StyleParser.writeXML_Protection(ssa, xmlElement, ns);
			if (ssa.hasAttributes(ShareStyleAttributes.NUMBER_FORMAT))
			{
				string numberFormat = ssa.getNumberFormat();
				XmlElement xmlElement2 = xml.OwnerDocument.CreateElement("NumberFormat", ns);
				xmlElement.AppendChild(xmlElement2);
				xmlElement2.InnerText = numberFormat;
				XmlAttribute xmlAttribute3 = xml.OwnerDocument.CreateAttribute("notShowZero");
				xmlAttribute3.Value = ssa.isNotShowZero().ToString();
				xmlElement2.Attributes.Append(xmlAttribute3);
			}
			// IgnoreDecimal and IgnoreZero are emitted only when true. A false value is therefore
			// absent from the XML and stays unset after parsing.
			if (ssa.hasAttributes(ShareStyleAttributes.IGNORE_DECIMAL))
			{
				bool ignoreDecimal = ssa.isIgnoreDecimal();
				if (ignoreDecimal)
				{
					XmlElement xmlElement2 = xml.OwnerDocument.CreateElement("IgnoreDecimal", ns);
					xmlElement.AppendChild(xmlElement2);
					xmlElement2.InnerText = ignoreDecimal.ToString();
				}
			}
			if (ssa.hasAttributes(ShareStyleAttributes.IGNORE_ZERO))
			{
				bool ignoreZero = ssa.isIgnoreZero();
				if (ignoreZero)
				{
					XmlElement xmlElement2 = xml.OwnerDocument.CreateElement("IgnoreZero", ns);
					xmlElement.AppendChild(xmlElement2);
					xmlElement2.InnerText = ignoreZero.ToString();
				}
			}
			return xmlElement;
		}
		/// <summary>
		/// The Font element appears only if some font attribute is set, and each XML attribute is
		/// written only for a set value.
		/// </summary>
		private static void writeXML_Font(ShareStyleAttributes ssa, XmlElement eleStyle, string ns)
		{
			if (ssa.hasFontAttributes())
			{
				XmlElement xmlElement = eleStyle.OwnerDocument.CreateElement("Font", ns);
				eleStyle.AppendChild(xmlElement);
				StyleParser.setXMLAttribute(ssa, ShareStyleAttributes.FONT_NAME, "fontName", xmlElement);
				StyleParser.setXMLAttribute(ssa, ShareStyleAttributes.FONT_SIZE, "size", xmlElement);
				StyleParser.setXMLColorAttribute(ssa, ShareStyleAttributes.FONT_COLOR, "color", xmlElement);
				StyleParser.setXMLAttribute(ssa, ShareStyleAttributes.FONT_BOLD, "bold", xmlElement);
				StyleParser.setXMLAttribute(ssa, ShareStyleAttributes.FONT_UNDERLINE, "underline", xmlElement);
				StyleParser.setXMLAttribute(ssa, ShareStyleAttributes.FONT_ITALIC, "italic", xmlElement);
				StyleParser.setXMLAttribute(ssa, ShareStyleAttributes.FONT_STRIKETHROUGH, "strikethrough", xmlElement);
				StyleParser.setXMLAttribute(ssa, ShareStyleAttributes.FONT_WEIGHT, "weight", xmlElement);
				StyleParser.setXMLAttribute(ssa, ShareStyleAttributes.LANGUAGE_ID, "language", xmlElement);
				StyleParser.setXMLAttribute(ssa, ShareStyleAttributes.ROTATION_ANGLE, "rotationangle", xmlElement);
			}
		}
		/// <summary>
		/// Writes nothing for a side with no border attributes. A missing pen style is written as
		/// PS_SOLID and a missing line style as NULL_LINE, so penStyle and lineStyle are always
		/// present.
		/// </summary>
		private static void writeXML_Border(ShareStyleAttributes ssa, Position pos, XmlElement eleBorders, string ns)
		{
			if (!ssa.hasBorderAttributes(pos))
			{
				return;
			}
			XmlElement xmlElement = eleBorders.OwnerDocument.CreateElement("Border", ns);
			eleBorders.AppendChild(xmlElement);
			XmlAttribute xmlAttribute = eleBorders.OwnerDocument.CreateAttribute("position");
			xmlAttribute.Value = pos.getName();
			xmlElement.Attributes.Append(xmlAttribute);
			Color borderColor = ssa.getBorderColor(pos);
			// Border colour goes through colorToHex, so it always comes out as hex, which
			// stringToColor reads back.
			xmlElement.SetAttribute("color", StyleParser.colorToHex(borderColor));
			PenStyle borderPenStyle = ssa.getBorderPenStyle(pos);
			xmlElement.SetAttribute("penStyle", (borderPenStyle == null) ? PenStyle.PS_SOLID.getName() : borderPenStyle.getName());
			LineStyle borderLineStyle = ssa.getBorderLineStyle(pos);
			xmlElement.SetAttribute("lineStyle", (borderLineStyle == null) ? LineStyle.NULL_LINE.getName() : borderLineStyle.getName());
		}
		/// <summary>
		/// Visits the six sides in a fixed order: left, top, right, bottom, diagonal-left,
		/// diagonal-right.
		/// </summary>
		private static void writeXML_Borders(ShareStyleAttributes ssa, XmlElement eleStyle, string ns)
		{
			if (!ssa.hasBordersAttributes())
			{
				return;
			}
			XmlElement xmlElement = eleStyle.OwnerDocument.CreateElement("Borders", ns);
			eleStyle.AppendChild(xmlElement);
			StyleParser.writeXML_Border(ssa, Position.LEFT, xmlElement, ns);
			StyleParser.writeXML_Border(ssa, Position.TOP, xmlElement, ns);
			StyleParser.writeXML_Border(ssa, Position.RIGHT, xmlElement, ns);
			StyleParser.writeXML_Border(ssa, Position.BOTTOM, xmlElement, ns);
			StyleParser.writeXML_Border(ssa, Position.DIAGONALLEFT, xmlElement, ns);
			StyleParser.writeXML_Border(ssa, Position.DIAGONALRIGHT, xmlElement, ns);
		}
		private static void writeXML_Interior(ShareStyleAttributes ssa, XmlElement eleStyle, string ns)
		{
			if (ssa.hasInteriorAttributes())
			{
				XmlElement xmlElement = eleStyle.OwnerDocument.CreateElement("Interior", ns);
				eleStyle.AppendChild(xmlElement);
				StyleParser.setXMLColorAttribute(ssa, ShareStyleAttributes.BACKGROUND_COLOR, "color", xmlElement);
				StyleParser.setXMLAttribute(ssa, ShareStyleAttributes.PATTERN, "pattern", xmlElement);
				StyleParser.setXMLColorAttribute(ssa, ShareStyleAttributes.PATTERN_COLOR, "patternColor", xmlElement);
			}
		}
		private static void writeXML_Alignment(ShareStyleAttributes ssa, XmlElement eleStyle, string ns)
		{
			if (ssa.hasAlignmentAttributes())
			{
				XmlElement xmlElement = eleStyle.OwnerDocument.CreateElement("Alignment", ns);
				eleStyle.AppendChild(xmlElement);
				StyleParser.setXMLAttribute(ssa, ShareStyleAttributes.HORIZONTAL_ALIGN, "horizontal", xmlElement);
				StyleParser.setXMLAttribute(ssa, ShareStyleAttributes.VERTICAL_ALIGN, "vertical", xmlElement);
				StyleParser.setXMLAttribute(ssa, ShareStyleAttributes.WRAP_TEXT, "wrapText", xmlElement);
				StyleParser.setXMLAttribute(ssa, ShareStyleAttributes.ROTATION, "rotate", xmlElement);
				StyleParser.setXMLAttribute(ssa, ShareStyleAttributes.SHRINK_TEXT, "shrink", xmlElement);
				StyleParser.setXMLAttribute(ssa, ShareStyleAttributes.LINE_SPACING, "lineSpace", xmlElement);
				StyleParser.setXMLAttribute(ssa, ShareStyleAttributes.WORD_SPACING, "wordSpace", xmlElement);
				StyleParser.setXMLAttribute(ssa, ShareStyleAttributes.PADDING, "padding", xmlElement);
				StyleParser.setXMLAttribute(ssa, ShareStyleAttributes.AUTO_CLIP, "clip", xmlElement);
			}
		}
		private static void writeXML_Protection(ShareStyleAttributes ssa, XmlElement eleStyle, string ns)
		{
			if (ssa.hasProtectionAttributes())
			{
				XmlElement xmlElement = eleStyle.OwnerDocument.CreateElement("Protection", ns);
				eleStyle.AppendChild(xmlElement);
				StyleParser.setXMLAttribute(ssa, ShareStyleAttributes.PROTECTION_HIDDED, "hidden", xmlElement);
				StyleParser.setXMLAttribute(ssa, ShareStyleAttributes.PROTECTION_LOCKED, "locked", xmlElement);
			}
		}
		/// <summary>
		/// Values are written with ToString, so booleans become "True" or "False", which bool.Parse
		/// accepts when reading back.
		/// </summary>
		private static void setXMLAttribute(ShareStyleAttributes ssa, int index, string key, XmlElement ele)
		{
			if (ssa.hasAttributes(index))
			{
				object value = ssa.get(index);
				string text = value.ToString();
				// Font size is rounded to a whole number away from zero before writing. For
				// example, 10.5 becomes "11" and 9.4 becomes "9", so fractional sizes are lost in
				// the round trip.
				if (index == ShareStyleAttributes.FONT_SIZE)
				{
					text = Math.Round((double)float.Parse(text), MidpointRounding.AwayFromZero).ToString();
				}
				ele.SetAttribute(key, text);
			}
		}
		/// <summary>
		/// The stored value is cast to Color, so it must hold a Color for any index passed here.
		/// </summary>
		private static void setXMLColorAttribute(ShareStyleAttributes ssa, int index, string key, XmlElement ele)
		{
			if (ssa.hasAttributes(index))
			{
				object color = ssa.get(index);
				ele.SetAttribute(key, StyleParser.colorToHex((Color)color));
			}
		}
		/// <summary>
		/// Does nothing for an empty table, so no empty PenStyles element appears.
		/// </summary>
		public static void writeCustomPenStyle(XmlElement eleStyles, string ns, Hashtable customPenStyles)
		{
			if (customPenStyles.Count <= 0)
			{
				return;
			}
			// PenStyles and PenStyle are created with no namespace, unlike the Style elements.
			// Each entry carries the pen's name and its dash string.
			XmlElement xmlElement = eleStyles.OwnerDocument.CreateElement("PenStyles");
			eleStyles.AppendChild(xmlElement);
			foreach (DictionaryEntry dictionaryEntry in customPenStyles)
			{
				PenStyle penStyle = (PenStyle)dictionaryEntry.Value;
				XmlElement xmlElement2 = eleStyles.OwnerDocument.CreateElement("PenStyle");
				XmlAttribute xmlAttribute = eleStyles.OwnerDocument.CreateAttribute("name");
				xmlAttribute.Value = penStyle.getName();
				xmlElement2.Attributes.Append(xmlAttribute);
				xmlAttribute = eleStyles.OwnerDocument.CreateAttribute("dash");
				xmlAttribute.Value = penStyle.getDashString();
				xmlElement2.Attributes.Append(xmlAttribute);
				xmlElement.AppendChild(xmlElement2);
			}
		}
		/// <summary>
		/// Builds the result on a fresh, empty StyleAttributes, so only what the XML holds is set.
		/// getStyle later fills any gaps from the defaults.
		/// </summary>
		public static StyleAttributes ParseSA(XmlElement eleStyle)
		{
			StyleAttributes emptySA = Styles.getEmptySA();
			string namespaceURI = eleStyle.NamespaceURI;
			StyleAttributes result;
			try
			{
				if (eleStyle.Attributes["Layer"] != null)
				{
					emptySA.setLayerId(eleStyle.Attributes["Layer"].Value);
				}
				if (eleStyle.Attributes["OutputPosition"] != null)
				{
					emptySA.setOutputPos(eleStyle.Attributes["OutputPosition"].Value);
				}
				XmlElement xmlElement;
				// Only children named "Border" are parsed, and each must carry a position
				// attribute.
				if ((xmlElement = (eleStyle["Borders", namespaceURI] as XmlElement)) != null)
				{
					foreach (XmlElement item in xmlElement)
					{
						if (item.Name == "Border")
						{
							StyleParser.ParseBorder(item, emptySA, namespaceURI);
						}
					}
				}
				if ((xmlElement = (eleStyle["Font", namespaceURI] as XmlElement)) != null)
				{
					StyleParser.ParseFont(xmlElement, emptySA, namespaceURI);
				}
				if ((xmlElement = (eleStyle["Protection", namespaceURI] as XmlElement)) != null)
				{
					StyleParser.parseProtection(xmlElement, emptySA, namespaceURI);
				}
				if ((xmlElement = (eleStyle["Interior", namespaceURI] as XmlElement)) != null)
				{
					StyleParser.parseInterior(xmlElement, emptySA, namespaceURI);
				}
				if ((xmlElement = (eleStyle["Alignment", namespaceURI] as XmlElement)) != null)
				{
					StyleParser.parseAlignment(xmlElement, emptySA, namespaceURI);
				}
				// InnerText of an element is never null, so a present NumberFormat always sets the
				// format, even to "".
				if ((xmlElement = (eleStyle["NumberFormat", namespaceURI] as XmlElement)) != null)
				{
					string innerText;
					if ((innerText = xmlElement.InnerText) != null)
					{
						emptySA.setNumberFormat(innerText);
					}
					string attribute;
					// The attribute is looked up without a namespace, matching how it is written.
					if (!string.IsNullOrEmpty(attribute = xmlElement.GetAttribute("notShowZero")))
					{
						emptySA.setShowZero(Convert.ToBoolean(xmlElement.GetAttribute("notShowZero")));
					}
				}
				// bool.Parse accepts only "True" or "False" in any case, apart from surrounding
				// whitespace. Any other text throws out of ParseSA.
				if ((xmlElement = (eleStyle["IgnoreDecimal", namespaceURI] as XmlElement)) != null)
				{
					string innerText;
					if ((innerText = xmlElement.InnerText) != null)
					{
						emptySA.setIgnoreDecimal(bool.Parse(innerText));
					}
				}
				if ((xmlElement = (eleStyle["IgnoreZero", namespaceURI] as XmlElement)) != null)
				{
					string innerText;
					if ((innerText = xmlElement.InnerText) != null)
					{
						emptySA.setIsIgnoreZero(bool.Parse(innerText));
					}
				}
				result = emptySA;
			}
			catch (Exception ex)
			{
				throw ex;
			}
			return result;
		}
		/// <summary>
		/// Each of color, penStyle and lineStyle is applied only when present, so a missing one
		/// leaves that side's value unset.
		/// </summary>
		private static void ParseBorder(XmlElement eleBorder, StyleAttributes sa, string ns)
		{
			Position pos = Position.Parse(eleBorder.Attributes["position"].Value);
			XmlAttribute xmlAttribute;
			if ((xmlAttribute = eleBorder.Attributes["color"]) != null)
			{
				sa.setBorderColor(pos, StyleParser.stringToColor(xmlAttribute.Value));
			}
			if ((xmlAttribute = eleBorder.Attributes["penStyle"]) != null)
			{
				sa.setBorderPenStyle(pos, PenStyle.getPenStyle(xmlAttribute.Value));
			}
			if ((xmlAttribute = eleBorder.Attributes["lineStyle"]) != null)
			{
				sa.setBorderLineStyle(pos, LineStyle.getLineStyle(xmlAttribute.Value));
			}
		}
		/// <summary>
		/// Parsing is the reverse of writeXML_Font. Size and weight go through float.Parse and the
		/// rotation angle through int.Parse.
		/// </summary>
		private static void ParseFont(XmlElement eleFont, StyleAttributes sa, string ns)
		{
			XmlAttribute xmlAttribute;
			if ((xmlAttribute = eleFont.Attributes["fontName"]) != null)
			{
				sa.setFontName(xmlAttribute.Value);
			}
			if ((xmlAttribute = eleFont.Attributes["size"]) != null)
			{
				sa.setFontSize(float.Parse(xmlAttribute.Value));
			}
			if ((xmlAttribute = eleFont.Attributes["color"]) != null)
			{
				sa.setFontColor(StyleParser.stringToColor(xmlAttribute.Value));
			}
			if ((xmlAttribute = eleFont.Attributes["bold"]) != null)
			{
				sa.setBold(bool.Parse(xmlAttribute.Value));
			}
			if ((xmlAttribute = eleFont.Attributes["italic"]) != null)
			{
				sa.setItalic(bool.Parse(xmlAttribute.Value));
			}
			if ((xmlAttribute = eleFont.Attributes["strikethrough"]) != null)
			{
				sa.setStrikeThrough(bool.Parse(xmlAttribute.Value));
			}
			if ((xmlAttribute = eleFont.Attributes["underline"]) != null)
			{
				sa.setUnderline(bool.Parse(xmlAttribute.Value));
			}
			if ((xmlAttribute = eleFont.Attributes["weight"]) != null)
			{
				sa.setWeight(float.Parse(xmlAttribute.Value));
			}
			if ((xmlAttribute = eleFont.Attributes["language"]) != null)
			{
				sa.setLanguageID(xmlAttribute.Value);
			}
			if ((xmlAttribute = eleFont.Attributes["rotationangle"]) != null)
			{
				sa.setRotationAngle(int.Parse(xmlAttribute.Value));
			}
		}
		private static void parseProtection(XmlElement eleProtection, StyleAttributes sa, string ns)
		{
			XmlAttribute xmlAttribute;
			if ((xmlAttribute = eleProtection.Attributes["locked"]) != null)
			{
				sa.setLocked(bool.Parse(xmlAttribute.Value));
			}
			if ((xmlAttribute = eleProtection.Attributes["hidden"]) != null)
			{
				sa.setHided(bool.Parse(xmlAttribute.Value));
			}
		}
		/// <summary>
		/// Colours go through stringToColor, so named, rgb() and hex forms are all accepted here.
		/// </summary>
		private static void parseInterior(XmlElement eleInterior, StyleAttributes sa, string ns)
		{
			string value;
			if (eleInterior.Attributes["color"] != null && (value = eleInterior.Attributes["color"].Value) != null)
			{
				sa.setBackground(StyleParser.stringToColor(value));
			}
			if (eleInterior.Attributes["pattern"] != null && (value = eleInterior.Attributes["pattern"].Value) != null)
			{
				sa.setPattern(Pattern.getPattern(value));
			}
			if (eleInterior.Attributes["patternColor"] != null && (value = eleInterior.Attributes["patternColor"].Value) != null)
			{
				sa.setPatternColor(StyleParser.stringToColor(value));
			}
		}
		/// <summary>
		/// The padding text is handed to Rect.valueOf, and the spacing values to float.Parse.
		/// </summary>
		private static void parseAlignment(XmlElement eleAlign, StyleAttributes sa, string ns)
		{
			string value;
			if (eleAlign.Attributes["rotate"] != null && (value = eleAlign.Attributes["rotate"].Value) != null)
			{
				sa.setRotation(int.Parse(value));
			}
			if (eleAlign.Attributes["horizontal"] != null && (value = eleAlign.Attributes["horizontal"].Value) != null)
			{
				sa.setHorizontalAlign(HorizontalAlignment.getAlignment(value));
			}
			if (eleAlign.Attributes["vertical"] != null && (value = eleAlign.Attributes["vertical"].Value) != null)
			{
				sa.setVerticalAlign(VerticalAlignment.getAlignment(value));
			}
			if (eleAlign.Attributes["lineSpace"] != null && (value = eleAlign.Attributes["lineSpace"].Value) != null)
			{
				sa.setLinespacing(float.Parse(value));
			}
			if (eleAlign.Attributes["wordSpace"] != null && (value = eleAlign.Attributes["wordSpace"].Value) != null)
			{
				sa.setWordspacing(float.Parse(value));
			}
			if (eleAlign.Attributes["wrapText"] != null && (value = eleAlign.Attributes["wrapText"].Value) != null)
			{
				sa.setWrapText(bool.Parse(value));
			}
			if (eleAlign.Attributes["shrink"] != null && (value = eleAlign.Attributes["shrink"].Value) != null)
			{
				sa.setShrinkText(bool.Parse(value));
			}
			if (eleAlign.Attributes["padding"] != null && (value = eleAlign.Attributes["padding"].Value) != null)
			{
				sa.setPadding(Rect.valueOf(value));
			}
			if (eleAlign.Attributes["clip"] != null && (value = eleAlign.Attributes["clip"].Value) != null)
			{
				sa.setClip(bool.Parse(value));
			}
		}
		/// <summary>
		/// Resolves the forms in this order: an empty string gives Black; "rgb(" prefix; leading
		/// '#'; a case-insensitive colour name; otherwise hex. For example, "RED" gives Color.Red
		/// and "#00ff99" gives (0, 255, 153).
		/// </summary>
		public static Color stringToColor(string str)
		{
			Color color = Color.Empty;
			if (str.Length == 0)
			{
				color = Color.Black;
			}
			else
			{
				if (str.StartsWith("rgb("))
				{
					color = StyleParser.parseRGB(str);
				}
				else
				{
					if (str[0] == '#')
					{
						color = StyleParser.hexToColor(str);
					}
					else
					{
						object obj = StyleParser._colors[str.ToLowerInvariant()];
						if (obj != null)
						{
							color = (Color)obj;
						}
						else
						{
							// A string that is not a known name still goes through hexToColor,
							// which skips the first character. For example, "x00ff99" parses like
							// "#00ff99", and "pink" raises the ArgumentException.
							color = StyleParser.hexToColor(str);
						}
					}
				}
			}
			return color;
		}
		/// <summary>
		/// Takes fixed two-character slices at positions 1, 3 and 5, plus 7 for alpha when the
		/// string is longer than 7. Example: "#00ff9980" gives ARGB(128, 0, 255, 153).
		/// </summary>
		public static Color hexToColor(string strColor)
		{
			Color result = Color.Empty;
			try
			{
				string redHex = strColor.Substring(1, 2);
				string greenHex = strColor.Substring(3, 2);
				string blueHex = strColor.Substring(5, 2);
				if (strColor.Length > 7)
				{
					string alphaHex = strColor.Substring(7, 2);
					result = Color.FromArgb(Convert.ToInt32(alphaHex, 16), Convert.ToInt32(redHex, 16), Convert.ToInt32(greenHex, 16), Convert.ToInt32(blueHex, 16));
				}
				else
				{
					result = Color.FromArgb(Convert.ToInt32(redHex, 16), Convert.ToInt32(greenHex, 16), Convert.ToInt32(blueHex, 16));
				}
			}
			catch (Exception)
			{
				// Any slicing or hex conversion failure, such as a short string or a non-hex
				// digit, is reported as one ArgumentException with a localized message.
				throw new ArgumentException(ResManager.LoadKDString("输入的颜色表达式不合法，正确格式如：#00ff99", "002024030006601", SubSystemType.SERVICE, new object[0]));
			}
			return result;
		}
		/// <summary>
		/// The one-element array acts as a shared cursor, so the three calls read successive
		/// numbers. It starts at 4, just past "rgb(". Example: "rgb(255, 50%, 0)" gives 255, then
		/// 127 (50 * 255 / 100 = 127.5, truncated), then 0.
		/// </summary>
		public static Color parseRGB(string str)
		{
			int[] index = new int[]
			{
				4
			};
			int colorComponent = StyleParser.getColorComponent(str, index);
			int colorComponent2 = StyleParser.getColorComponent(str, index);
			int colorComponent3 = StyleParser.getColorComponent(str, index);
			return Color.FromArgb(colorComponent, colorComponent2, colorComponent3);
		}
		/// <summary>
		/// Skips to the next '-', digit or '.', then consumes an optional sign, digits and an
		/// optional fraction, leaving the cursor after the number and any '%'.
		/// </summary>
		private static int getColorComponent(string str, int[] index)
		{
			int length = str.Length;
			while (index[0] < length)
			{
				char c;
				if ((c = str[index[0]]) == '-' || char.IsDigit(c) || c == '.')
				{
					break;
				}
				index[0]++;
			}
			int num = index[0];
			// num marks where the number starts, so the substring parsed below includes the sign.
			if (num < length && str[index[0]] == '-')
			{
				index[0]++;
			}
			while (index[0] < length && char.IsDigit(str[index[0]]))
			{
				index[0]++;
			}
			if (index[0] < length && str[index[0]] == '.')
			{
				index[0]++;
				while (index[0] < length && char.IsDigit(str[index[0]]))
				{
					index[0]++;
				}
			}
			int result;
			// If nothing was consumed, as when fewer than three numbers are present, the component
			// is 0.
			if (num == index[0])
			{
				result = 0;
			}
			else
			{
				try
				{
					float channelValue = float.Parse(str.Substring(num, index[0] - num));
					if (index[0] < length && str[index[0]] == '%')
					{
						index[0]++;
						// A percentage scales 0–100 onto 0–255 before truncation.
						channelValue = channelValue * 255f / 100f;
					}
					// Truncates toward zero and clamps to 0–255, so "-5" gives 0 and "300" gives
					// 255. A lone "-" or "." fails float.Parse and gives 0 through the catch.
					result = Math.Min(255, Math.Max(0, (int)channelValue));
				}
				catch (Exception)
				{
					result = 0;
				}
			}
			return result;
		}
		/// <summary>
		/// A null root is a no-op.
		/// </summary>
		public static void Upgrade(XmlElement eleStyles)
		{
			if (eleStyles == null)
			{
				return;
			}
			string value = eleStyles.Attributes["version"].Value;
			object obj = (value == null) ? null : StyleParser._filters[value];
			// A version missing from _filters falls to case 0, and StyleFilterV0 rewrites the
			// markup. Version "1.0" maps to 1 and is left as is.
			switch ((obj == null) ? 0 : Convert.ToInt32(obj))
			{
			case 0:
				new StyleFilterV0().Upgrade(eleStyles);
				return;
			case 1:
				break;
			default:
				return;
			}
		}
	}
}
