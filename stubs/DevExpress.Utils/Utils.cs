// Stand-in for the DevExpress library's DevExpress.Utils namespace, written from this program's
// callers: boolean/alignment enums, appearance settings, display formats, hash helper and mouse args.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
	/// <summary>
	/// Setting a colour, font or image on an AppearanceObject also turns on its Use flag and raises
	/// Changed, while Assign copies the fields directly and raises Changed once. ApplyTo then
	/// copies only flagged, non-empty values to a DataGridViewCellStyle, turning the two text
	/// alignments into one ContentAlignment bit at position row times four plus column, a value
	/// that DataGridViewContentAlignment shares. FormatInfo treats its format string as a composite
	/// format when it holds a brace, and as an IFormattable format otherwise.
	/// </summary>
	public enum DefaultBoolean
	{
		True,
		False,
		Default
	}

	public enum HorzAlignment
	{
		Default,
		Near,
		Center,
		Far
	}

	public enum VertAlignment
	{
		Default,
		Top,
		Center,
		Bottom
	}

	public enum WordWrap
	{
		Default,
		Wrap,
		NoWrap
	}

	public enum EditorShowMode
	{
		Default,
		MouseDown,
		MouseUp,
		Click,
		MouseDownFocused
	}

	public enum FormatType
	{
		None,
		Numeric,
		DateTime,
		Custom
	}

	/// <summary>Which appearance values are taken from the object instead of the defaults.</summary>
	public class AppearanceOptions
	{
		public bool UseTextOptions { get; set; }

		public bool UseBackColor { get; set; }

		public bool UseForeColor { get; set; }

		public bool UseFont { get; set; }

		public bool UseImage { get; set; }

		public bool UseBorderColor { get; set; }
	}

	public class TextOptions
	{
		public HorzAlignment HAlignment { get; set; }

		public VertAlignment VAlignment { get; set; }

		public WordWrap WordWrap { get; set; }

		/// <summary>The content alignment that the two alignments make together.</summary>
		public ContentAlignment ToContentAlignment()
		{
			int col = HAlignment == HorzAlignment.Center ? 1 : (HAlignment == HorzAlignment.Far ? 2 : 0);
			int row = VAlignment == VertAlignment.Top ? 0 : (VAlignment == VertAlignment.Bottom ? 2 : 1);
			return (ContentAlignment)(1 << (row * 4 + col));
		}
	}

	/// <summary>Colours, font, image and text layout of one visual element.</summary>
	public class AppearanceObject
	{
		private Font font;

		public event EventHandler Changed;

		public AppearanceObject()
		{
			Options = new AppearanceOptions();
			TextOptions = new TextOptions();
		}

		public Color BackColor { get => backColor; set { backColor = value; Options.UseBackColor = true; OnChanged(); } }

		private Color backColor = Color.Empty;

		public Color ForeColor { get => foreColor; set { foreColor = value; Options.UseForeColor = true; OnChanged(); } }

		private Color foreColor = Color.Empty;

		public Color BorderColor { get => borderColor; set { borderColor = value; Options.UseBorderColor = true; OnChanged(); } }

		private Color borderColor = Color.Empty;

		public Font Font { get => font ?? Control.DefaultFont; set { font = value; Options.UseFont = value != null; OnChanged(); } }

		public Image Image { get => image; set { image = value; Options.UseImage = value != null; OnChanged(); } }

		private Image image;

		public AppearanceOptions Options { get; private set; }

		public TextOptions TextOptions { get; private set; }

		public void Assign(AppearanceObject source)
		{
			if (source == null)
			{
				return;
			}
			backColor = source.backColor;
			foreColor = source.foreColor;
			borderColor = source.borderColor;
			font = source.font;
			image = source.image;
			Options.UseBackColor = source.Options.UseBackColor;
			Options.UseForeColor = source.Options.UseForeColor;
			Options.UseFont = source.Options.UseFont;
			Options.UseImage = source.Options.UseImage;
			Options.UseTextOptions = source.Options.UseTextOptions;
			TextOptions.HAlignment = source.TextOptions.HAlignment;
			TextOptions.VAlignment = source.TextOptions.VAlignment;
			TextOptions.WordWrap = source.TextOptions.WordWrap;
			OnChanged();
		}

		/// <summary>Applies the colours and font that were set to a Windows Forms style.</summary>
		public void ApplyTo(DataGridViewCellStyle style)
		{
			if (Options.UseBackColor && !backColor.IsEmpty) style.BackColor = backColor;
			if (Options.UseForeColor && !foreColor.IsEmpty) style.ForeColor = foreColor;
			if (Options.UseFont && font != null) style.Font = font;
			if (Options.UseTextOptions)
			{
				style.Alignment = (DataGridViewContentAlignment)TextOptions.ToContentAlignment();
				if (TextOptions.WordWrap != WordWrap.Default) style.WrapMode = TextOptions.WordWrap == WordWrap.Wrap ? DataGridViewTriState.True : DataGridViewTriState.False;
			}
		}

		protected void OnChanged()
		{
			Changed?.Invoke(this, EventArgs.Empty);
		}
	}

	/// <summary>How an editor turns its value into display text.</summary>
	public class FormatInfo
	{
		public FormatInfo()
		{
			FormatString = string.Empty;
		}

		public string FormatString { get; set; }

		public FormatType FormatType { get; set; }

		public IFormatProvider Format { get; set; }

		public bool IsEmpty => string.IsNullOrEmpty(FormatString) && FormatType == FormatType.None;

		public virtual string GetDisplayText(object val)
		{
			if (val == null || val is DBNull)
			{
				return string.Empty;
			}
			if (!string.IsNullOrEmpty(FormatString) && val is IFormattable f)
			{
				return FormatString.IndexOf('{') >= 0 ? string.Format(Format, FormatString, val) : f.ToString(FormatString, Format);
			}
			return Convert.ToString(val, Format ?? System.Globalization.CultureInfo.CurrentCulture);
		}

		public void Assign(FormatInfo info)
		{
			if (info == null) return;
			FormatString = info.FormatString;
			FormatType = info.FormatType;
			Format = info.Format;
		}
	}

	public static class HashCodeHelper
	{
		/// <summary>Combines the given hash codes into one.</summary>
		public static int CalcHashCode(params int[] codes)
		{
			if (codes == null)
			{
				return 0;
			}
			unchecked
			{
				int hash = 17;
				foreach (int code in codes)
				{
					hash = hash * 31 + code;
				}
				return hash;
			}
		}
	}

	/// <summary>Mouse arguments that a handler can mark as handled.</summary>
	public class DXMouseEventArgs : MouseEventArgs
	{
		public DXMouseEventArgs(MouseButtons buttons, int clicks, int x, int y, int delta)
			: base(buttons, clicks, x, y, delta)
		{
		}

		public bool Handled { get; set; }

		public static DXMouseEventArgs GetMouseArgs(MouseEventArgs e)
		{
			return e as DXMouseEventArgs ?? new DXMouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta);
		}
	}
}
