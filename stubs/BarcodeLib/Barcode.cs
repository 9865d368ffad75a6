// Stand-in for BarcodeLib's Barcode class: encodes a linear symbol with ZXing.Net and draws it into an
// image of the requested size (300 x 150 by default), bars stretched to the width left after the
// alignment, with an optional label and a final rotate/flip. Symbologies that ZXing.Net does not
// encode (UPC 2/5-digit supplements, PostNet, Code 11, Standard 2 of 5, Telepen, FIM, Pharmacode)
// throw NotSupportedException.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using ZXing;
using ZXing.Common;

namespace BarcodeLib
{
	/// <summary>
	/// Encode checks the data, lets ZXing.Net write one row of modules with no quiet-zone margin,
	/// and gives every module the same whole number of pixels, so the symbol can come out narrower
	/// than Width, with the spare pixels going to whichever side the alignment leaves. A label
	/// takes its measured height out of the bar height and is drawn on a white backing whatever the
	/// back colour. Bookland and MSI data are rewritten before encoding, and the CODE128A, CODE128B
	/// and CODE128C types force their code set through the last letter of the type name.
	/// </summary>
	public enum TYPE
	{
		UNSPECIFIED,
		UPCA,
		UPCE,
		UPC_SUPPLEMENTAL_2DIGIT,
		UPC_SUPPLEMENTAL_5DIGIT,
		EAN13,
		JAN13,
		EAN8,
		ITF14,
		Codabar,
		PostNet,
		BOOKLAND,
		CODE11,
		CODE39,
		CODE39Extended,
		CODE93,
		LOGMARS,
		MSI_Mod10,
		Interleaved2of5,
		Standard2of5,
		CODE128,
		CODE128A,
		CODE128B,
		CODE128C,
		TELEPEN,
		FIM,
		PHARMACODE
	}

	public enum AlignmentPositions
	{
		CENTER,
		LEFT,
		RIGHT
	}

	public enum LabelPositions
	{
		TOPLEFT,
		TOPCENTER,
		TOPRIGHT,
		BOTTOMLEFT,
		BOTTOMCENTER,
		BOTTOMRIGHT
	}

	public class Barcode
	{
		public Barcode()
		{
			this.Width = 300;
			this.Height = 150;
			this.Alignment = AlignmentPositions.CENTER;
			this.LabelPosition = LabelPositions.BOTTOMCENTER;
			this.LabelFont = new Font("Microsoft Sans Serif", 10f, FontStyle.Bold);
			this.RotateFlipType = RotateFlipType.RotateNoneFlipNone;
		}

		public int Width { get; set; }

		public int Height { get; set; }

		public AlignmentPositions Alignment { get; set; }

		public bool IncludeLabel { get; set; }

		public LabelPositions LabelPosition { get; set; }

		public Font LabelFont { get; set; }

		public RotateFlipType RotateFlipType { get; set; }

		public Image Encode(TYPE type, string data, Color foreColor, Color backColor, int width, int height)
		{
			this.Width = width;
			this.Height = height;
			return this.Encode(type, data, foreColor, backColor);
		}

		public Image Encode(TYPE type, string data, Color foreColor, Color backColor)
		{
			if (string.IsNullOrEmpty(data))
			{
				throw new ArgumentException("Input data not allowed to be blank.");
			}
			bool[] modules = EncodeModules(type, ref data);
			if (this.Width < modules.Length)
			{
				throw new ArgumentException("Image size specified not large enough to draw image. (Bar size determined to be less than 1 pixel)");
			}
			Bitmap bitmap = new Bitmap(this.Width, Math.Max(1, this.Height));
			using (Graphics g = Graphics.FromImage(bitmap))
			using (Brush bars = new SolidBrush(foreColor))
			{
				g.Clear(backColor);
				int moduleWidth = this.Width / modules.Length;
				int symbolWidth = moduleWidth * modules.Length;
				int left = this.Alignment == AlignmentPositions.LEFT ? 0 : this.Alignment == AlignmentPositions.RIGHT ? this.Width - symbolWidth : (this.Width - symbolWidth) / 2;
				int labelHeight = this.IncludeLabel && this.LabelFont != null ? (int)Math.Ceiling(g.MeasureString(data, this.LabelFont).Height) : 0;
				bool labelOnTop = this.LabelPosition == LabelPositions.TOPLEFT || this.LabelPosition == LabelPositions.TOPCENTER || this.LabelPosition == LabelPositions.TOPRIGHT;
				int top = labelOnTop ? labelHeight : 0;
				int barHeight = Math.Max(1, this.Height - labelHeight);
				for (int i = 0; i < modules.Length; i++)
				{
					if (modules[i])
					{
						g.FillRectangle(bars, left + i * moduleWidth, top, moduleWidth, barHeight);
					}
				}
				if (labelHeight > 0)
				{
					using (StringFormat format = new StringFormat())
					{
						switch (this.LabelPosition)
						{
							case LabelPositions.TOPLEFT:
							case LabelPositions.BOTTOMLEFT:
								format.Alignment = StringAlignment.Near;
								break;
							case LabelPositions.TOPRIGHT:
							case LabelPositions.BOTTOMRIGHT:
								format.Alignment = StringAlignment.Far;
								break;
							default:
								format.Alignment = StringAlignment.Center;
								break;
						}
						RectangleF area = new RectangleF(left, labelOnTop ? 0 : barHeight, symbolWidth, labelHeight);
						g.FillRectangle(Brushes.White, area);
						g.DrawString(data, this.LabelFont, bars, area, format);
					}
				}
			}
			bitmap.RotateFlip(this.RotateFlipType);
			return bitmap;
		}

		private static bool[] EncodeModules(TYPE type, ref string data)
		{
			Dictionary<EncodeHintType, object> hints = new Dictionary<EncodeHintType, object>();
			hints[EncodeHintType.MARGIN] = 0;
			BarcodeFormat format;
			switch (type)
			{
				case TYPE.UPCA:
					format = BarcodeFormat.UPC_A;
					break;
				case TYPE.UPCE:
					format = BarcodeFormat.UPC_E;
					break;
				case TYPE.EAN13:
				case TYPE.JAN13:
					format = BarcodeFormat.EAN_13;
					break;
				case TYPE.BOOKLAND:
					format = BarcodeFormat.EAN_13;
					data = ToBookland(data);
					break;
				case TYPE.EAN8:
					format = BarcodeFormat.EAN_8;
					break;
				case TYPE.ITF14:
				case TYPE.Interleaved2of5:
					format = BarcodeFormat.ITF;
					break;
				case TYPE.Codabar:
					format = BarcodeFormat.CODABAR;
					break;
				case TYPE.CODE39:
				case TYPE.LOGMARS:
				case TYPE.CODE39Extended:
					format = BarcodeFormat.CODE_39;
					break;
				case TYPE.CODE93:
					format = BarcodeFormat.CODE_93;
					break;
				case TYPE.MSI_Mod10:
					format = BarcodeFormat.MSI;
					data = data + Mod10(data);
					break;
				case TYPE.CODE128:
					format = BarcodeFormat.CODE_128;
					break;
				case TYPE.CODE128A:
				case TYPE.CODE128B:
				case TYPE.CODE128C:
					format = BarcodeFormat.CODE_128;
					hints[EncodeHintType.FORCE_CODE_SET] = type.ToString().Substring(7);
					break;
				default:
					throw new NotSupportedException("The symbology " + type + " is not drawn by this BarcodeLib stand-in.");
			}
			BitMatrix matrix = new MultiFormatWriter().encode(data, format, 0, 0, hints);
			bool[] modules = new bool[matrix.Width];
			for (int x = 0; x < matrix.Width; x++)
			{
				modules[x] = matrix[x, 0];
			}
			return modules;
		}

		/// <summary>An ISBN (9 or 10 digits, or 12/13 starting 978) as the 12 digits of its EAN-13.</summary>
		private static string ToBookland(string data)
		{
			StringBuilder digits = new StringBuilder();
			foreach (char c in data)
			{
				if (char.IsDigit(c))
				{
					digits.Append(c);
				}
			}
			string d = digits.ToString();
			if (d.Length == 9 || d.Length == 10)
			{
				return "978" + d.Substring(0, 9);
			}
			return d;
		}

		/// <summary>The MSI Mod 10 check digit (Luhn).</summary>
		private static string Mod10(string data)
		{
			int sum = 0;
			bool doubled = true;
			for (int i = data.Length - 1; i >= 0; i--)
			{
				int d = data[i] - '0';
				if (d < 0 || d > 9)
				{
					throw new ArgumentException("MSI only encodes digits.");
				}
				if (doubled)
				{
					d *= 2;
					if (d > 9)
					{
						d -= 9;
					}
				}
				sum += d;
				doubled = !doubled;
			}
			return ((10 - sum % 10) % 10).ToString();
		}
	}
}
