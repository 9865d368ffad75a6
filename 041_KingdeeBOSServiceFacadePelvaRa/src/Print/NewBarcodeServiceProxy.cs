/*
 * Gets barcode data through a JSON-format service. CreateBarcode receives the image as a Base64
 * string and turns it into an Image locally through GetImageFormBase64. A blank or undecodable
 * reply becomes null rather than an exception. The width and config calls return the service's
 * value unchanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.ServiceFacade.PelvaRaFx;
using Kingdee.BOS;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.Print
{
	public class NewBarcodeServiceProxy : BaseServiceProxy
	{
		public NewBarcodeServiceProxy()
		{
			// Every call from this instance uses JSON, which is why CreateBarcode asks for a
			// string rather than an Image.
			base.Format = MessageFormats.Json;
		}

		protected override string ServiceName
		{
			get
			{
				return "Kingdee.BOS.ServiceFacade.ServicesStub.Print.NewBarcodeService";
			}
		}

		public Image CreateBarcode(BarcodeParameter setting, string text)
		{
			string base64 = base.ExecuteService<string>("CreateBarcode", new object[]
			{
				setting,
				text
			});
			// A null, empty or whitespace reply returns null before any decoding is attempted.
			if (string.IsNullOrWhiteSpace(base64))
			{
				return null;
			}
			Image imageFormBase = GetImageFormBase64(base64);
			return imageFormBase;
		}

		public decimal CalculateBarcodeWidth(BarcodeParameter setting, string text)
		{
			return base.ExecuteService<decimal>("CalculateBarcodeWidth", new object[]
			{
				setting,
				text
			});
		}

		public List<string> GetBarcodeConfig(string key)
		{
			return base.ExecuteService<List<string>>("GetBarcodeConfig", new object[]
			{
				key
			});
		}

		/// <summary>
		/// Repeats the blank check, so the helper also returns null for blank input when called on
		/// its own.
		/// </summary>
		private static Image GetImageFormBase64(string base64)
		{
			if (string.IsNullOrWhiteSpace(base64))
			{
				return null;
			}
			Image result;
			// Bad Base64 or bytes that are not an image are both caught here and give null, so a
			// caller cannot tell a failed decode from an empty reply.
			try
			{
				byte[] buffer = Convert.FromBase64String(base64);
				// The stream is not disposed here; Image.FromStream needs its source stream to
				// stay open for the lifetime of the image.
				MemoryStream stream = new MemoryStream(buffer);
				Image image = Image.FromStream(stream);
				result = image;
			}
			catch (Exception)
			{
				result = null;
			}
			return result;
		}
	}
}
