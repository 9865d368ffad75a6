// Stand-in for FarPoint Spread's cell types: each turns a cell value into the text shown in the
// cell (general, text, number, currency, percent, date/time, image, hyperlink) and parses typed text
// back into a value. Number-like types keep decimal places, separators, limits and the red-negative
// flag; the image type decodes pictures kept as bytes.
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using FarPoint.Win;

namespace FarPoint.Win.Spread.CellType
{
	public interface ICellType
	{
		/// <summary>The text shown for the value.</summary>
		string Format(object value);

		/// <summary>The value for typed text.</summary>
		object Parse(string text);
	}

	[Serializable]
	public abstract class BaseCellType : ICellType, ICloneable, IDisposable
	{
		public virtual string Format(object value)
		{
			if (value == null)
			{
				return string.Empty;
			}
			if (value is DateTime)
			{
				DateTime date = (DateTime)value;
				return date.TimeOfDay == TimeSpan.Zero ? date.ToString("d", CultureInfo.CurrentCulture) : date.ToString("g", CultureInfo.CurrentCulture);
			}
			if (value is double || value is float || value is decimal)
			{
				return Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString("G15", CultureInfo.CurrentCulture);
			}
			return Convert.ToString(value, CultureInfo.CurrentCulture);
		}

		public virtual object Parse(string text)
		{
			double number;
			if (double.TryParse(text, NumberStyles.Any, CultureInfo.CurrentCulture, out number))
			{
				return number;
			}
			return text;
		}

		public virtual object Clone()
		{
			return this.MemberwiseClone();
		}

		public virtual void Dispose()
		{
		}
	}

	[Serializable]
	public class EditBaseCellType : BaseCellType
	{
		public TextOrientation TextOrientation { get; set; }
	}

	[Serializable]
	public class GeneralCellType : EditBaseCellType
	{
	}

	[Serializable]
	public class TextCellType : EditBaseCellType
	{
		/// <summary>The text wraps onto further lines of the cell.</summary>
		public bool WordWrap { get; set; }

		public override object Parse(string text)
		{
			return text;
		}
	}

	/// <summary>Number text with the decimals and separators of a number or currency cell.</summary>
	internal static class NumberText
	{
		public static NumberFormatInfo Format(int decimalPlaces, string decimalSeparator, string separator)
		{
			NumberFormatInfo format = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
			format.NumberDecimalSeparator = string.IsNullOrEmpty(decimalSeparator) ? "." : decimalSeparator;
			format.NumberGroupSeparator = separator ?? string.Empty;
			format.NumberDecimalDigits = Math.Max(0, Math.Min(15, decimalPlaces));
			return format;
		}

		public static bool IsNumber(object value, out double number)
		{
			number = 0;
			return !(value is string) && FarPoint.CalcEngine.FunctionInfo.TryNumber(value, out number);
		}

		public static object Parse(string text, NumberFormatInfo format, double minimum, double maximum)
		{
			double number;
			if (!double.TryParse(text, NumberStyles.Any, format, out number))
			{
				return text;
			}
			return Math.Max(minimum, Math.Min(maximum, number));
		}
	}

	/// <summary>A number shown with DecimalPlaces decimals, DecimalSeparator, and Separator between
	/// thousands when ShowSeparator is on; parsing keeps the value within MinimumValue..MaximumValue.</summary>
	[Serializable]
	public class NumberCellType : EditBaseCellType
	{
		public NumberCellType()
		{
			this.DecimalPlaces = 2;
			this.DecimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
			this.Separator = CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator;
			this.MinimumValue = -99999999999999.0;
			this.MaximumValue = 99999999999999.0;
		}

		public int DecimalPlaces { get; set; }

		public bool ShowSeparator { get; set; }

		public string Separator { get; set; }

		public string DecimalSeparator { get; set; }

		public bool NegativeRed { get; set; }

		public double MinimumValue { get; set; }

		public double MaximumValue { get; set; }

		public override string Format(object value)
		{
			double number;
			if (!NumberText.IsNumber(value, out number))
			{
				return base.Format(value);
			}
			return number.ToString(this.ShowSeparator ? "N" : "F", NumberText.Format(this.DecimalPlaces, this.DecimalSeparator, this.Separator));
		}

		public override object Parse(string text)
		{
			return NumberText.Parse(text, NumberText.Format(this.DecimalPlaces, this.DecimalSeparator, this.Separator), this.MinimumValue, this.MaximumValue);
		}
	}

	/// <summary>An amount shown like a number, after CurrencySymbol when ShowCurrencySymbol is on.</summary>
	[Serializable]
	public class CurrencyCellType : EditBaseCellType
	{
		public CurrencyCellType()
		{
			this.DecimalPlaces = 2;
			this.ShowSeparator = true;
			this.DecimalSeparator = CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator;
			this.Separator = CultureInfo.CurrentCulture.NumberFormat.CurrencyGroupSeparator;
			this.CurrencySymbol = CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol;
			this.ShowCurrencySymbol = true;
			this.MinimumValue = -99999999999999.0M;
			this.MaximumValue = 99999999999999.0M;
		}

		public int DecimalPlaces { get; set; }

		public bool ShowSeparator { get; set; }

		public string Separator { get; set; }

		public string DecimalSeparator { get; set; }

		public string CurrencySymbol { get; set; }

		public bool ShowCurrencySymbol { get; set; }

		public bool NegativeRed { get; set; }

		public decimal MinimumValue { get; set; }

		public decimal MaximumValue { get; set; }

		public override string Format(object value)
		{
			double number;
			if (!NumberText.IsNumber(value, out number))
			{
				return base.Format(value);
			}
			string text = Math.Abs(number).ToString(this.ShowSeparator ? "N" : "F", NumberText.Format(this.DecimalPlaces, this.DecimalSeparator, this.Separator));
			if (this.ShowCurrencySymbol)
			{
				text = this.CurrencySymbol + text;
			}
			return number < 0 ? "-" + text : text;
		}

		public override object Parse(string text)
		{
			if (!string.IsNullOrEmpty(this.CurrencySymbol) && text != null)
			{
				text = text.Replace(this.CurrencySymbol, string.Empty);
			}
			return NumberText.Parse(text, NumberText.Format(this.DecimalPlaces, this.DecimalSeparator, this.Separator), (double)this.MinimumValue, (double)this.MaximumValue);
		}
	}

	/// <summary>A fraction shown as a percentage (0.25 as 25%).</summary>
	[Serializable]
	public class PercentCellType : EditBaseCellType
	{
		public PercentCellType()
		{
			this.DecimalPlaces = 0;
		}

		public int DecimalPlaces { get; set; }

		public override string Format(object value)
		{
			double number;
			if (!NumberText.IsNumber(value, out number))
			{
				return base.Format(value);
			}
			return (number * 100).ToString("F" + Math.Max(0, this.DecimalPlaces), CultureInfo.CurrentCulture) + "%";
		}

		public override object Parse(string text)
		{
			double number;
			if (text != null && double.TryParse(text.Trim().TrimEnd('%'), NumberStyles.Any, CultureInfo.CurrentCulture, out number))
			{
				return number / 100;
			}
			return text;
		}
	}

	[Serializable]
	public class DateTimeCellType : EditBaseCellType
	{
		public DateTimeCellType()
		{
			this.DateTimeFormat = "d";
		}

		/// <summary>A .NET date/time format string.</summary>
		public string DateTimeFormat { get; set; }

		public override string Format(object value)
		{
			if (value is DateTime)
			{
				return ((DateTime)value).ToString(this.DateTimeFormat, CultureInfo.CurrentCulture);
			}
			double number;
			if (NumberText.IsNumber(value, out number))
			{
				return DateTime.FromOADate(number).ToString(this.DateTimeFormat, CultureInfo.CurrentCulture);
			}
			return base.Format(value);
		}

		public override object Parse(string text)
		{
			DateTime date;
			if (DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out date))
			{
				return date;
			}
			return text;
		}
	}

	/// <summary>A picture cell: the value is an Image or the bytes of one, drawn as Style says.</summary>
	[Serializable]
	public class ImageCellType : BaseCellType
	{
		public ImageCellType()
		{
		}

		public ImageCellType(RenderStyle style)
		{
			this.Style = style;
		}

		public RenderStyle Style { get; set; }

		public static Image GetImage(byte[] data)
		{
			if (data == null || data.Length == 0)
			{
				return null;
			}
			using (MemoryStream stream = new MemoryStream(data))
			{
				return new Bitmap(Image.FromStream(stream));
			}
		}

		public override string Format(object value)
		{
			return string.Empty;
		}

		public override object Parse(string text)
		{
			return null;
		}
	}

	/// <summary>A link cell: shows Text, or the value when Text is empty.</summary>
	[Serializable]
	public class HyperLinkCellType : BaseCellType
	{
		public string Text { get; set; }

		public override string Format(object value)
		{
			return string.IsNullOrEmpty(this.Text) ? base.Format(value) : this.Text;
		}
	}
}
