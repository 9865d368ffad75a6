// Stand-in for ThoughtWorks.QRCode's encoder: builds the QR symbol for the text (in the given character
// encoding, at the error-correction level and version asked for; version 0 picks the smallest that
// fits) with ZXing.Net and draws it black on white, QRCodeScale pixels per module, without quiet zone.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using ThoughtWorks.QRCode.Codec.Data;
using ThoughtWorks.QRCode.Codec.Util;
using ZXing;
using ZXing.Common;
using ZXing.QrCode.Internal;

namespace ThoughtWorks.QRCode.Codec
{
	public class QRCodeEncoder
	{
		public enum ENCODE_MODE
		{
			ALPHA_NUMERIC,
			NUMERIC,
			BYTE
		}

		public enum ERROR_CORRECTION
		{
			L,
			M,
			Q,
			H
		}

		public QRCodeEncoder()
		{
			this.QRCodeEncodeMode = ENCODE_MODE.BYTE;
			this.QRCodeErrorCorrect = ERROR_CORRECTION.M;
			this.QRCodeScale = 4;
		}

		/// <summary>The mode of the symbol's data segment; ZXing.Net picks the same or a denser one.</summary>
		public ENCODE_MODE QRCodeEncodeMode { get; set; }

		public ERROR_CORRECTION QRCodeErrorCorrect { get; set; }

		public int QRCodeVersion { get; set; }

		public int QRCodeScale { get; set; }

		public Bitmap Encode(string content, Encoding encoding)
		{
			if (string.IsNullOrEmpty(content))
			{
				throw new ArgumentException("empty data");
			}
			return QRCodeImage.Draw(this.EncodeMatrix(content, encoding), Math.Max(1, this.QRCodeScale));
		}

		private BitMatrix EncodeMatrix(string content, Encoding encoding)
		{
			Dictionary<EncodeHintType, object> hints = new Dictionary<EncodeHintType, object>();
			hints[EncodeHintType.MARGIN] = 0;
			hints[EncodeHintType.CHARACTER_SET] = QRCodeUtility.CharacterSet(encoding);
			hints[EncodeHintType.DISABLE_ECI] = true;
			switch (this.QRCodeErrorCorrect)
			{
				case ERROR_CORRECTION.L:
					hints[EncodeHintType.ERROR_CORRECTION] = ErrorCorrectionLevel.L;
					break;
				case ERROR_CORRECTION.Q:
					hints[EncodeHintType.ERROR_CORRECTION] = ErrorCorrectionLevel.Q;
					break;
				case ERROR_CORRECTION.H:
					hints[EncodeHintType.ERROR_CORRECTION] = ErrorCorrectionLevel.H;
					break;
				default:
					hints[EncodeHintType.ERROR_CORRECTION] = ErrorCorrectionLevel.M;
					break;
			}
			if (this.QRCodeVersion > 0)
			{
				hints[EncodeHintType.QR_VERSION] = this.QRCodeVersion;
			}
			return new MultiFormatWriter().encode(content, BarcodeFormat.QR_CODE, 0, 0, hints);
		}
	}
}

namespace ThoughtWorks.QRCode.Codec.Data
{
	/// <summary>Draws a module matrix: each dark module a square of the given size.</summary>
	internal static class QRCodeImage
	{
		public static Bitmap Draw(BitMatrix matrix, int scale)
		{
			Bitmap bitmap = new Bitmap(matrix.Width * scale, matrix.Height * scale);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.Clear(Color.White);
				for (int y = 0; y < matrix.Height; y++)
				{
					for (int x = 0; x < matrix.Width; x++)
					{
						if (matrix[x, y])
						{
							g.FillRectangle(Brushes.Black, x * scale, y * scale, scale, scale);
						}
					}
				}
			}
			return bitmap;
		}
	}
}

namespace ThoughtWorks.QRCode.Codec.Util
{
	/// <summary>Character-set name of a text encoding, as the encoder hands it to ZXing.Net.</summary>
	internal static class QRCodeUtility
	{
		public static string CharacterSet(Encoding encoding)
		{
			return (encoding ?? Encoding.UTF8).WebName;
		}
	}
}
