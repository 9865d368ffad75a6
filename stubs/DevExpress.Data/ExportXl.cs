// Stand-in for the DevExpress library's DevExpress.Export.Xl namespace, written from this program's
// callers: the spreadsheet font description that the export uses for body text.
using System.Drawing;

namespace DevExpress.Export.Xl
{
	public enum XlFontFamily
	{
		Auto,
		Roman,
		Swiss,
		Modern,
		Script,
		Decorative
	}

	public enum XlFontSchemeStyles
	{
		None,
		Minor,
		Major
	}

	public enum XlThemeColor
	{
		None = -1,
		Light1,
		Dark1,
		Light2,
		Dark2,
		Accent1,
		Accent2,
		Accent3,
		Accent4,
		Accent5,
		Accent6,
		Hyperlink,
		FollowedHyperlink
	}

	/// <summary>A colour given either as RGB or as a theme colour with a tint.</summary>
	public class XlColor
	{
		public Color Rgb { get; private set; }

		public XlThemeColor ThemeColor { get; private set; } = XlThemeColor.None;

		public double Tint { get; private set; }

		public static XlColor FromTheme(XlThemeColor themeColor, double tint)
		{
			return new XlColor { ThemeColor = themeColor, Tint = tint };
		}

		public static XlColor FromArgb(int argb)
		{
			return new XlColor { Rgb = Color.FromArgb(argb) };
		}

		public static implicit operator XlColor(Color color)
		{
			return new XlColor { Rgb = color };
		}
	}

	public class XlFont
	{
		public string Name { get; set; } = "Calibri";

		public double Size { get; set; } = 11D;

		public bool Bold { get; set; }

		public bool Italic { get; set; }

		public XlFontFamily FontFamily { get; set; }

		public XlFontSchemeStyles SchemeStyle { get; set; }

		public XlColor Color { get; set; } = XlColor.FromTheme(XlThemeColor.Dark1, 0D);

		/// <summary>The default body font of a new spreadsheet.</summary>
		public static XlFont BodyFont()
		{
			return new XlFont { Name = "Calibri", Size = 11D, FontFamily = XlFontFamily.Swiss, SchemeStyle = XlFontSchemeStyles.Minor };
		}
	}
}
