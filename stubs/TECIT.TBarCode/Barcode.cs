// Stand-in for TBarCode's Barcode class: holds the symbology, data and drawing settings, has the
// symbol encoded by ZXing.Net and draws it (bars or matrix modules, optional label text, rotation) on
// a bitmap at the given resolution. Symbologies that ZXing.Net does not encode (Code 11, the 2 of 5
// variants other than interleaved, Code 32, add-on digits, Flattermarken, Pharmacode, bidirectional
// Plessey, PZN, Telepen) throw NotSupportedException. The licence properties are kept as given.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.Text;
using ZXing;
using ZXing.Common;
using ZXing.Datamatrix.Encoder;

namespace TECIT.TBarCode
{
	public class DataMatrixSettings
	{
		public DataMatrixFormat Format { get; set; }

		public bool IsRectangular { get; set; }

		public bool ShallEnforceBinaryEncoding { get; set; }

		public DataMatrixSize Size { get; set; }
	}

	public class Barcode
	{
		/// <summary>A module of 0.254 mm (10 mil), the usual width for a well-readable symbol.</summary>
		private const double OptimalModuleMillimetres = 0.254;

		public Barcode()
		{
			this.BarcodeType = BarcodeType.Code128;
			this.DataMatrix = new DataMatrixSettings();
			this.IsTextVisible = true;
			this.TextAlignment = Alignment.Center;
			this.Font = new Font("Arial", 8f);
			this.Dpi = 96;
			this.SizeMode = SizeMode.FitToBoundingRectangle;
		}

		public string Licensee { get; set; }

		public string LicenseKey { get; set; }

		public TBarCodeProduct LicensedProduct { get; set; }

		public LicenseType LicenseType { get; set; }

		public int LicenseCount { get; set; }

		public BarcodeType BarcodeType { get; set; }

		public DataMatrixSettings DataMatrix { get; private set; }

		public string Data { get; set; }

		/// <summary>Template applied to Data before encoding: '#' takes the next data character, '&amp;'
		/// all remaining ones, '\' makes the next template character literal, other characters are
		/// literal. Empty: Data as it is.</summary>
		public string Format { get; set; }

		/// <summary>Turns \\, \r, \n, \t, \F (FNC1/GS) and \xHH in the data into the characters they name.</summary>
		public bool TranslateEscapeSequences { get; set; }

		public bool IsTextVisible { get; set; }

		public bool IsTextAbove { get; set; }

		public Alignment TextAlignment { get; set; }

		public Font Font { get; set; }

		public int Dpi { get; set; }

		public SizeMode SizeMode { get; set; }

		/// <summary>Module width in 1/1000 mm, used in CustomModuleWidth mode.</summary>
		public double ModuleWidth { get; set; }

		public Rectangle BoundingRectangle { get; set; }

		public Rotation Rotation { get; set; }

		/// <summary>Kept as given: the label is drawn with the symbol and turns with it.</summary>
		public Rotation TextRotation { get; set; }

		public Size CalculateOptimalBitmapSize(Graphics graphics, int scaleX, int scaleY)
		{
			BitMatrix matrix = this.Encode();
			int module = this.OptimalModulePixels();
			int width = matrix.Width * module * Math.Max(1, scaleX);
			int height = (IsLinear(matrix) ? this.DefaultBarHeight() : matrix.Height * module) * Math.Max(1, scaleY);
			return new Size(width, height + this.TextHeight(matrix));
		}

		public float CalculateBarcodeWidth(Graphics graphics)
		{
			BitMatrix matrix = this.Encode();
			return this.Layout(matrix).Width;
		}

		public Bitmap DrawBitmap()
		{
			BitMatrix matrix = this.Encode();
			SizeF size = this.Layout(matrix);
			int textHeight = this.TextHeight(matrix);
			int width = Math.Max(1, (int)Math.Ceiling(size.Width));
			int height = Math.Max(1, (int)Math.Ceiling(size.Height));
			Bitmap bitmap = new Bitmap(width, height);
			bitmap.SetResolution(this.Dpi, this.Dpi);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.Clear(Color.White);
				g.SmoothingMode = SmoothingMode.None;
				float symbolTop = this.IsTextAbove ? textHeight : 0;
				float symbolHeight = height - textHeight;
				float moduleX = size.Width / matrix.Width;
				float moduleY = IsLinear(matrix) ? symbolHeight : symbolHeight / matrix.Height;
				for (int y = 0; y < (IsLinear(matrix) ? 1 : matrix.Height); y++)
				{
					for (int x = 0; x < matrix.Width; x++)
					{
						if (matrix[x, y])
						{
							g.FillRectangle(Brushes.Black, x * moduleX, symbolTop + y * moduleY, moduleX, moduleY);
						}
					}
				}
				if (textHeight > 0)
				{
					using (StringFormat format = new StringFormat())
					{
						format.Alignment = this.TextAlignment == Alignment.Left ? StringAlignment.Near : this.TextAlignment == Alignment.Right ? StringAlignment.Far : StringAlignment.Center;
						RectangleF area = new RectangleF(0, this.IsTextAbove ? 0 : symbolHeight, width, textHeight);
						g.DrawString(this.PrepareData(), this.Font, Brushes.Black, area, format);
					}
				}
			}
			switch (this.Rotation)
			{
				case Rotation.Rotate90:
					bitmap.RotateFlip(RotateFlipType.Rotate270FlipNone);
					break;
				case Rotation.Rotate180:
					bitmap.RotateFlip(RotateFlipType.Rotate180FlipNone);
					break;
				case Rotation.Rotate270:
					bitmap.RotateFlip(RotateFlipType.Rotate90FlipNone);
					break;
			}
			return bitmap;
		}

		/// <summary>Size of the drawing (symbol and label) before rotation.</summary>
		private SizeF Layout(BitMatrix matrix)
		{
			int textHeight = this.TextHeight(matrix);
			Rectangle box = this.BoundingRectangle;
			if (this.SizeMode == SizeMode.FitToBoundingRectangle && box.Width > 0 && box.Height > 0)
			{
				if (IsLinear(matrix))
				{
					return new SizeF(box.Width, box.Height);
				}
				float scale = Math.Min((float)box.Width / matrix.Width, (float)(box.Height - textHeight) / matrix.Height);
				return new SizeF(matrix.Width * scale, matrix.Height * scale + textHeight);
			}
			double module = this.SizeMode == SizeMode.CustomModuleWidth && this.ModuleWidth > 0
				? Math.Max(1.0, this.ModuleWidth / 1000.0 / 25.4 * this.Dpi)
				: this.OptimalModulePixels();
			float symbolHeight = IsLinear(matrix)
				? (box.Height > textHeight ? box.Height - textHeight : this.DefaultBarHeight())
				: (float)(matrix.Height * module);
			return new SizeF((float)(matrix.Width * module), symbolHeight + textHeight);
		}

		private int OptimalModulePixels()
		{
			return Math.Max(1, (int)Math.Round(OptimalModuleMillimetres / 25.4 * this.Dpi));
		}

		/// <summary>Half an inch of bars for a linear symbol without a given height.</summary>
		private int DefaultBarHeight()
		{
			return Math.Max(20, this.Dpi / 2);
		}

		private int TextHeight(BitMatrix matrix)
		{
			if (!this.IsTextVisible || !IsLinear(matrix) || this.Font == null)
			{
				return 0;
			}
			return (int)Math.Ceiling(this.Font.SizeInPoints / 72f * this.Dpi * 1.2f);
		}

		private static bool IsLinear(BitMatrix matrix)
		{
			return matrix.Height == 1;
		}

		private string PrepareData()
		{
			string data = this.Data ?? string.Empty;
			if (this.TranslateEscapeSequences)
			{
				data = Unescape(data);
			}
			if (!string.IsNullOrEmpty(this.Format))
			{
				data = ApplyFormat(this.Format, data);
			}
			return data;
		}

		private BitMatrix Encode()
		{
			string data = this.PrepareData();
			if (data.Length == 0)
			{
				throw new ArgumentException("No bar code data specified");
			}
			Dictionary<EncodeHintType, object> hints = new Dictionary<EncodeHintType, object>();
			hints[EncodeHintType.MARGIN] = 0;
			BarcodeFormat format;
			switch (this.BarcodeType)
			{
				case BarcodeType.Code128:
					format = BarcodeFormat.CODE_128;
					break;
				case BarcodeType.Code128A:
				case BarcodeType.Code128B:
				case BarcodeType.Code128C:
					format = BarcodeFormat.CODE_128;
					hints[EncodeHintType.FORCE_CODE_SET] = this.BarcodeType.ToString().Substring(7);
					break;
				case BarcodeType.EAN128:
				case BarcodeType.UCC128:
					format = BarcodeFormat.CODE_128;
					hints[EncodeHintType.GS1_FORMAT] = true;
					data = data.Replace("(", string.Empty).Replace(")", string.Empty);
					break;
				case BarcodeType.EAN14:
					format = BarcodeFormat.CODE_128;
					hints[EncodeHintType.GS1_FORMAT] = true;
					data = "01" + WithCheckDigit(Digits(data), 14);
					break;
				case BarcodeType.Nve18:
				case BarcodeType.Sscc18:
					format = BarcodeFormat.CODE_128;
					hints[EncodeHintType.GS1_FORMAT] = true;
					data = "00" + WithCheckDigit(Digits(data), 18);
					break;
				case BarcodeType.Code2Of5I:
					format = BarcodeFormat.ITF;
					break;
				case BarcodeType.Itf14:
					format = BarcodeFormat.ITF;
					data = WithCheckDigit(Digits(data), 14);
					break;
				case BarcodeType.Code39:
				case BarcodeType.Logmars:
				case BarcodeType.Vin:
					format = BarcodeFormat.CODE_39;
					break;
				case BarcodeType.Code39FullAscii:
					format = BarcodeFormat.CODE_39;
					data = ToCode39FullAscii(data);
					break;
				case BarcodeType.Code93:
				case BarcodeType.Code93FullAscii:
					format = BarcodeFormat.CODE_93;
					break;
				case BarcodeType.EAN13:
				case BarcodeType.ISBN13:
				case BarcodeType.Ismn:
				case BarcodeType.Issn:
					format = BarcodeFormat.EAN_13;
					data = Digits(data);
					break;
				case BarcodeType.EAN8:
					format = BarcodeFormat.EAN_8;
					data = Digits(data);
					break;
				case BarcodeType.UPC12:
				case BarcodeType.UpcA:
					format = BarcodeFormat.UPC_A;
					data = Digits(data);
					break;
				case BarcodeType.UpcE:
					format = BarcodeFormat.UPC_E;
					data = Digits(data);
					break;
				case BarcodeType.Msi:
					format = BarcodeFormat.MSI;
					break;
				case BarcodeType.Plessey:
					format = BarcodeFormat.PLESSEY;
					break;
				case BarcodeType.Pdf417:
					format = BarcodeFormat.PDF_417;
					hints[EncodeHintType.CHARACTER_SET] = "UTF-8";
					break;
				case BarcodeType.DataMatrix:
					format = BarcodeFormat.DATA_MATRIX;
					this.AddDataMatrixHints(hints);
					break;
				default:
					throw new NotSupportedException("The symbology " + this.BarcodeType + " is not drawn by this TBarCode stand-in.");
			}
			BitMatrix matrix = new MultiFormatWriter().encode(data, format, 0, 0, hints);
			if (matrix.Height > 1 && format != BarcodeFormat.PDF_417 && format != BarcodeFormat.DATA_MATRIX)
			{
				BitMatrix row = new BitMatrix(matrix.Width, 1);
				for (int x = 0; x < matrix.Width; x++)
				{
					if (matrix[x, 0])
					{
						row[x, 0] = true;
					}
				}
				matrix = row;
			}
			return matrix;
		}

		private void AddDataMatrixHints(Dictionary<EncodeHintType, object> hints)
		{
			hints[EncodeHintType.DATA_MATRIX_SHAPE] = this.DataMatrix.IsRectangular ? SymbolShapeHint.FORCE_RECTANGLE : SymbolShapeHint.FORCE_SQUARE;
			if (this.DataMatrix.ShallEnforceBinaryEncoding)
			{
				hints[EncodeHintType.DATA_MATRIX_DEFAULT_ENCODATION] = Encodation.BASE256;
			}
			if (this.DataMatrix.Format == DataMatrixFormat.Gs1)
			{
				hints[EncodeHintType.GS1_FORMAT] = true;
			}
			if (this.DataMatrix.Size != DataMatrixSize.Default)
			{
				string[] rowsByColumns = this.DataMatrix.Size.ToString().Substring(4).Split('x');
				Dimension dimension = new Dimension(int.Parse(rowsByColumns[1]), int.Parse(rowsByColumns[0]));
				hints[EncodeHintType.DATA_MATRIX_SHAPE] = SymbolShapeHint.FORCE_NONE;
				hints[EncodeHintType.MIN_SIZE] = dimension;
				hints[EncodeHintType.MAX_SIZE] = dimension;
			}
		}

		private static string Digits(string data)
		{
			StringBuilder digits = new StringBuilder();
			foreach (char c in data)
			{
				if (c >= '0' && c <= '9')
				{
					digits.Append(c);
				}
			}
			return digits.ToString();
		}

		/// <summary>Adds the GS1 mod-10 check digit when the number is one digit short of its length.</summary>
		private static string WithCheckDigit(string digits, int length)
		{
			if (digits.Length != length - 1)
			{
				return digits;
			}
			int sum = 0;
			for (int i = 0; i < digits.Length; i++)
			{
				int d = digits[digits.Length - 1 - i] - '0';
				sum += (i % 2 == 0) ? d * 3 : d;
			}
			return digits + ((10 - sum % 10) % 10).ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>Full-ASCII Code 39: each character outside the basic set becomes a pair of basic ones.</summary>
		private static string ToCode39FullAscii(string data)
		{
			const string basic = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. ";
			StringBuilder result = new StringBuilder();
			foreach (char c in data)
			{
				if (basic.IndexOf(c) >= 0)
				{
					result.Append(c);
				}
				else if (c == 0)
				{
					result.Append("%U");
				}
				else if (c >= 1 && c <= 26)
				{
					result.Append('$').Append((char)('A' + c - 1));
				}
				else if (c >= 27 && c <= 31)
				{
					result.Append('%').Append((char)('A' + c - 27));
				}
				else if (c >= 'a' && c <= 'z')
				{
					result.Append('+').Append((char)(c - 32));
				}
				else if (c == '$' || c == '%' || c == '+' || c == '/')
				{
					result.Append(c == '/' ? "/O" : c == '+' ? "/K" : c == '$' ? "/D" : "/E");
				}
				else if ((c >= '!' && c <= ',') || c == ':')
				{
					result.Append('/').Append((char)('A' + c - '!'));
				}
				else if (c >= ';' && c <= '?')
				{
					result.Append('%').Append((char)('F' + c - ';'));
				}
				else if (c == '@')
				{
					result.Append("%V");
				}
				else if (c >= '[' && c <= '_')
				{
					result.Append('%').Append((char)('K' + c - '['));
				}
				else if (c == '`')
				{
					result.Append("%W");
				}
				else if (c >= '{' && c <= 127)
				{
					result.Append('%').Append((char)('P' + c - '{'));
				}
				else
				{
					throw new ArgumentException("Code 39 Full ASCII cannot encode the character '" + c + "'.");
				}
			}
			return result.ToString();
		}

		private static string Unescape(string data)
		{
			StringBuilder result = new StringBuilder();
			for (int i = 0; i < data.Length; i++)
			{
				char c = data[i];
				if (c != '\\' || i + 1 >= data.Length)
				{
					result.Append(c);
					continue;
				}
				char next = data[++i];
				switch (next)
				{
					case 'r': result.Append('\r'); break;
					case 'n': result.Append('\n'); break;
					case 't': result.Append('\t'); break;
					case 'F': result.Append('\u001d'); break;
					case 'x':
						if (i + 2 < data.Length && int.TryParse(data.Substring(i + 1, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int code))
						{
							result.Append((char)code);
							i += 2;
						}
						else
						{
							result.Append("\\x");
						}
						break;
					default: result.Append(next); break;
				}
			}
			return result.ToString();
		}

		private static string ApplyFormat(string template, string data)
		{
			StringBuilder result = new StringBuilder();
			int next = 0;
			for (int i = 0; i < template.Length; i++)
			{
				char c = template[i];
				if (c == '\\' && i + 1 < template.Length)
				{
					result.Append(template[++i]);
				}
				else if (c == '#')
				{
					if (next < data.Length)
					{
						result.Append(data[next++]);
					}
				}
				else if (c == '&')
				{
					result.Append(data.Substring(Math.Min(next, data.Length)));
					next = data.Length;
				}
				else
				{
					result.Append(c);
				}
			}
			return result.ToString();
		}
	}
}
