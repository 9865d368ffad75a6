// Stand-in for FarPoint Spread's cell appearance: StyleInfo holds the properties that were set
// (colours, font, border, alignments, cell type, locking and focus), can merge another style into
// itself and reads/writes itself as XML children of the element it is given; NamedStyle is a style
// with a name that cells refer to, and NamedStyleCollection the named styles of a spread or sheet.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Reflection;
using System.Xml;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread
{
	[Serializable]
	public class StyleInfo
	{
		[Flags]
		private enum Set
		{
			None = 0,
			BackColor = 1,
			ForeColor = 2,
			Font = 4,
			Border = 8,
			HorizontalAlignment = 16,
			VerticalAlignment = 32,
			CellType = 64,
			Locked = 128,
			TabStop = 256,
			CanFocus = 512
		}

		private Set _set;

		private Color _backColor;

		private Color _foreColor;

		private Font _font;

		private IBorder _border;

		private CellHorizontalAlignment _horizontalAlignment;

		private CellVerticalAlignment _verticalAlignment;

		private ICellType _cellType;

		private bool _locked;

		private bool _tabStop = true;

		private bool _canFocus = true;

		public StyleInfo()
		{
		}

		internal StyleInfo(StyleInfo source)
		{
			if (source != null)
			{
				this.Merge(source, true);
				this.Parent = source.Parent;
			}
		}

		public string Parent { get; set; }

		public Color BackColor
		{
			get { return this._backColor; }
			set { this._backColor = value; this._set |= Set.BackColor; }
		}

		public Color ForeColor
		{
			get { return this._foreColor; }
			set { this._foreColor = value; this._set |= Set.ForeColor; }
		}

		public Font Font
		{
			get { return this._font; }
			set { this._font = value; this._set |= Set.Font; }
		}

		public IBorder Border
		{
			get { return this._border; }
			set { this._border = value; this._set |= Set.Border; }
		}

		public CellHorizontalAlignment HorizontalAlignment
		{
			get { return this._horizontalAlignment; }
			set { this._horizontalAlignment = value; this._set |= Set.HorizontalAlignment; }
		}

		public CellVerticalAlignment VerticalAlignment
		{
			get { return this._verticalAlignment; }
			set { this._verticalAlignment = value; this._set |= Set.VerticalAlignment; }
		}

		public ICellType CellType
		{
			get { return this._cellType; }
			set { this._cellType = value; this._set |= Set.CellType; }
		}

		/// <summary>What formats the value: the style's cell type.</summary>
		public object Formatter
		{
			get { return this._cellType; }
		}

		public bool Locked
		{
			get { return this._locked; }
			set { this._locked = value; this._set |= Set.Locked; }
		}

		public bool TabStop
		{
			get { return this._tabStop; }
			set { this._tabStop = value; this._set |= Set.TabStop; }
		}

		public bool CanFocus
		{
			get { return this._canFocus; }
			set { this._canFocus = value; this._set |= Set.CanFocus; }
		}

		public bool IsFontSet()
		{
			return (this._set & Set.Font) != 0;
		}

		public bool IsBorderSet()
		{
			return (this._set & Set.Border) != 0;
		}

		public bool IsCellTypeSet()
		{
			return (this._set & Set.CellType) != 0;
		}

		public bool IsEmpty
		{
			get { return this._set == Set.None && string.IsNullOrEmpty(this.Parent); }
		}

		/// <summary>Copies the properties set in source; with overwrite false, properties already set
		/// here are kept.</summary>
		public void Merge(StyleInfo source, bool overwrite)
		{
			if (source == null)
			{
				return;
			}
			Set take = overwrite ? source._set : source._set & ~this._set;
			if ((take & Set.BackColor) != 0) this.BackColor = source._backColor;
			if ((take & Set.ForeColor) != 0) this.ForeColor = source._foreColor;
			if ((take & Set.Font) != 0) this.Font = source._font;
			if ((take & Set.Border) != 0) this.Border = source._border;
			if ((take & Set.HorizontalAlignment) != 0) this.HorizontalAlignment = source._horizontalAlignment;
			if ((take & Set.VerticalAlignment) != 0) this.VerticalAlignment = source._verticalAlignment;
			if ((take & Set.CellType) != 0) this.CellType = source._cellType;
			if ((take & Set.Locked) != 0) this.Locked = source._locked;
			if ((take & Set.TabStop) != 0) this.TabStop = source._tabStop;
			if ((take & Set.CanFocus) != 0) this.CanFocus = source._canFocus;
		}

		internal void Clear()
		{
			this._set = Set.None;
			this._font = null;
			this._border = null;
			this._cellType = null;
		}

		internal void WriteAttributes(XmlWriter writer)
		{
			if (!string.IsNullOrEmpty(this.Parent))
			{
				writer.WriteAttributeString("Parent", this.Parent);
			}
		}

		/// <summary>Writes the style into the element the writer is in: the Parent attribute, then an
		/// element for each property that is set.</summary>
		public virtual void Serialize(XmlWriter writer)
		{
			this.WriteAttributes(writer);
			this.WriteProperties(writer);
		}

		internal void WriteProperties(XmlWriter writer)
		{
			if ((this._set & Set.BackColor) != 0) writer.WriteElementString("BackColor", ColorTranslator.ToHtml(this._backColor));
			if ((this._set & Set.ForeColor) != 0) writer.WriteElementString("ForeColor", ColorTranslator.ToHtml(this._foreColor));
			if ((this._set & Set.Font) != 0 && this._font != null)
			{
				writer.WriteStartElement("Font");
				writer.WriteElementString("Name", this._font.Name);
				writer.WriteElementString("Size", this._font.Size.ToString(CultureInfo.InvariantCulture));
				writer.WriteElementString("Bold", this._font.Bold.ToString());
				writer.WriteElementString("Italic", this._font.Italic.ToString());
				writer.WriteElementString("Underline", this._font.Underline.ToString());
				writer.WriteElementString("Strikeout", this._font.Strikeout.ToString());
				writer.WriteEndElement();
			}
			if ((this._set & Set.Border) != 0 && this._border is ComplexBorder)
			{
				ComplexBorder border = (ComplexBorder)this._border;
				writer.WriteStartElement("Border");
				writer.WriteAttributeString("class", typeof(ComplexBorder).FullName);
				writer.WriteStartElement("Sides");
				WriteSide(writer, "Left", border.Left);
				WriteSide(writer, "Top", border.Top);
				WriteSide(writer, "Right", border.Right);
				WriteSide(writer, "Bottom", border.Bottom);
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
			if ((this._set & Set.HorizontalAlignment) != 0) writer.WriteElementString("HorizontalAlignment", this._horizontalAlignment.ToString());
			if ((this._set & Set.VerticalAlignment) != 0) writer.WriteElementString("VerticalAlignment", this._verticalAlignment.ToString());
			if ((this._set & Set.CellType) != 0 && this._cellType != null)
			{
				writer.WriteStartElement("CellType");
				writer.WriteAttributeString("class", this._cellType.GetType().AssemblyQualifiedName);
				foreach (PropertyInfo property in this._cellType.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
				{
					if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0 && IsSimple(property.PropertyType))
					{
						object value = property.GetValue(this._cellType, null);
						if (value != null)
						{
							writer.WriteElementString(property.Name, Convert.ToString(value, CultureInfo.InvariantCulture));
						}
					}
				}
				writer.WriteEndElement();
			}
			if ((this._set & Set.Locked) != 0) writer.WriteElementString("Locked", this._locked.ToString());
			if ((this._set & Set.TabStop) != 0) writer.WriteElementString("TabStop", this._tabStop.ToString());
			if ((this._set & Set.CanFocus) != 0) writer.WriteElementString("CanFocus", this._canFocus.ToString());
		}

		private static bool IsSimple(Type type)
		{
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal);
		}

		private static void WriteSide(XmlWriter writer, string name, ComplexBorderSide side)
		{
			if (side == null)
			{
				return;
			}
			writer.WriteStartElement(name);
			writer.WriteElementString("Color", ColorTranslator.ToHtml(side.Color));
			writer.WriteElementString("DashStyle", side.DashStyle.ToString());
			writer.WriteElementString("Draw", (side.Width > 0).ToString());
			writer.WriteElementString("Width", side.Width.ToString(CultureInfo.InvariantCulture));
			writer.WriteEndElement();
		}

		/// <summary>Reads a style from the element the reader is on (as Serialize writes it).</summary>
		public virtual bool Deserialize(XmlReader reader)
		{
			reader.MoveToContent();
			XmlElement element = new XmlDocument().ReadNode(reader) as XmlElement;
			if (element == null)
			{
				return false;
			}
			this.Load(element);
			return true;
		}

		internal virtual void Load(XmlElement element)
		{
			if (element.HasAttribute("Parent"))
			{
				this.Parent = element.GetAttribute("Parent");
			}
			foreach (XmlNode node in element.ChildNodes)
			{
				XmlElement child = node as XmlElement;
				if (child == null)
				{
					continue;
				}
				string text = child.InnerText.Trim();
				switch (child.Name)
				{
					case "BackColor": this.BackColor = ColorTranslator.FromHtml(text); break;
					case "ForeColor": this.ForeColor = ColorTranslator.FromHtml(text); break;
					case "HorizontalAlignment": this.HorizontalAlignment = (CellHorizontalAlignment)Enum.Parse(typeof(CellHorizontalAlignment), text, true); break;
					case "VerticalAlignment": this.VerticalAlignment = (CellVerticalAlignment)Enum.Parse(typeof(CellVerticalAlignment), text, true); break;
					case "Locked": this.Locked = bool.Parse(text); break;
					case "TabStop": this.TabStop = bool.Parse(text); break;
					case "CanFocus": this.CanFocus = bool.Parse(text); break;
					case "Font": this.Font = ReadFont(child); break;
					case "Border": this.Border = ReadBorder(child); break;
					case "CellType": this.CellType = ReadCellType(child); break;
				}
			}
		}

		private static Font ReadFont(XmlElement element)
		{
			string name = Value(element, "Name", "Arial");
			float size = float.Parse(Value(element, "Size", "9"), CultureInfo.InvariantCulture);
			FontStyle style = FontStyle.Regular;
			if (bool.Parse(Value(element, "Bold", "False"))) style |= FontStyle.Bold;
			if (bool.Parse(Value(element, "Italic", "False"))) style |= FontStyle.Italic;
			if (bool.Parse(Value(element, "Underline", "False"))) style |= FontStyle.Underline;
			if (bool.Parse(Value(element, "Strikeout", "False"))) style |= FontStyle.Strikeout;
			return new Font(name, size, style);
		}

		private static IBorder ReadBorder(XmlElement element)
		{
			XmlElement sides = element["Sides"];
			if (sides == null)
			{
				return null;
			}
			return new ComplexBorder(ReadSide(sides["Left"]), ReadSide(sides["Top"]), ReadSide(sides["Right"]), ReadSide(sides["Bottom"]));
		}

		private static ComplexBorderSide ReadSide(XmlElement element)
		{
			if (element == null)
			{
				return null;
			}
			int width = int.Parse(Value(element, "Width", "1"), CultureInfo.InvariantCulture);
			if (!bool.Parse(Value(element, "Draw", "True")))
			{
				width = 0;
			}
			return new ComplexBorderSide(ColorTranslator.FromHtml(Value(element, "Color", "Black")), width, (DashStyle)Enum.Parse(typeof(DashStyle), Value(element, "DashStyle", "Solid")));
		}

		private static ICellType ReadCellType(XmlElement element)
		{
			Type type = Type.GetType(element.GetAttribute("class"), false);
			if (type == null || !typeof(ICellType).IsAssignableFrom(type))
			{
				return null;
			}
			ICellType cellType = (ICellType)Activator.CreateInstance(type);
			foreach (XmlNode node in element.ChildNodes)
			{
				PropertyInfo property = node is XmlElement ? type.GetProperty(node.Name) : null;
				if (property != null && property.CanWrite && IsSimple(property.PropertyType))
				{
					object value = property.PropertyType.IsEnum
						? Enum.Parse(property.PropertyType, node.InnerText)
						: Convert.ChangeType(node.InnerText, property.PropertyType, CultureInfo.InvariantCulture);
					property.SetValue(cellType, value, null);
				}
			}
			return cellType;
		}

		private static string Value(XmlElement element, string name, string fallback)
		{
			XmlElement child = element[name];
			return child == null ? fallback : child.InnerText.Trim();
		}
	}

	[Serializable]
	public class NamedStyle : StyleInfo
	{
		public NamedStyle()
		{
		}

		public NamedStyle(string name)
		{
			this.Name = name;
		}

		public string Name { get; set; }

		public override void Serialize(XmlWriter writer)
		{
			if (!string.IsNullOrEmpty(this.Name))
			{
				writer.WriteAttributeString("Name", this.Name);
			}
			base.Serialize(writer);
		}

		internal override void Load(XmlElement element)
		{
			if (element.HasAttribute("Name"))
			{
				this.Name = element.GetAttribute("Name");
			}
			base.Load(element);
		}
	}

	[Serializable]
	public class NamedStyleCollection : IEnumerable<NamedStyle>
	{
		private readonly List<NamedStyle> _styles = new List<NamedStyle>();

		public int Count
		{
			get { return this._styles.Count; }
		}

		public NamedStyle this[int index]
		{
			get { return this._styles[index]; }
		}

		/// <summary>The style with this name, or null.</summary>
		public NamedStyle this[string name]
		{
			get { return this._styles.Find(s => string.Equals(s.Name, name, StringComparison.Ordinal)); }
		}

		/// <summary>Adds the style, replacing one of the same name.</summary>
		public int Add(NamedStyle style)
		{
			int index = this._styles.FindIndex(s => string.Equals(s.Name, style.Name, StringComparison.Ordinal));
			if (index >= 0)
			{
				this._styles[index] = style;
				return index;
			}
			this._styles.Add(style);
			return this._styles.Count - 1;
		}

		public void Clear()
		{
			this._styles.Clear();
		}

		public IEnumerator<NamedStyle> GetEnumerator()
		{
			return this._styles.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this._styles.GetEnumerator();
		}
	}
}
