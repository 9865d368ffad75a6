/*
 * Gets barcode images and widths by one of two routes, chosen on every call. When the base
 * EnabledInputKingdeeXML flag is off, CreateBarcode and CalculateBarcodeWidth hand off to a
 * NewBarcodeServiceProxy built from this proxy's connection settings. When the flag is on, they
 * call this service directly. GetBarcodeConfig ignores the flag and always calls directly.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Log;
using Kingdee.BOS.ServiceFacade.PelvaRaFx;
using System.Collections.Generic;
using System.Drawing;
using Kingdee.BOS;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.Print
{
	public class BarcodeServiceProxy : BaseServiceProxy
	{
		protected override string ServiceName
		{
			get
			{
				return "Kingdee.BOS.ServiceFacade.ServicesStub.Print.BarcodeService";
			}
		}

		/// <summary>
		/// Copies HostURL, Compressed, CompressedApk and Stateless so the delegate reaches the same
		/// host with the same options. A new instance is built on each call and none is kept.
		/// </summary>
		private NewBarcodeServiceProxy GetNewProxy()
		{
			return new NewBarcodeServiceProxy
			{
				HostURL = base.HostURL,
				Compressed = base.Compressed,
				CompressedApk = base.CompressedApk,
				Stateless = base.Stateless
			};
		}

		public Image CreateBarcode(BarcodeParameter setting, string text)
		{
			if (!base.EnabledInputKingdeeXML)
			{
				return GetNewProxy().CreateBarcode(setting, text);
			}
			return base.ExecuteService<Image>("CreateBarcode", new object[]
			{
				setting,
				text
			});
		}

		public decimal CalculateBarcodeWidth(BarcodeParameter setting, string text)
		{
			if (!base.EnabledInputKingdeeXML)
			{
				return GetNewProxy().CalculateBarcodeWidth(setting, text);
			}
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
	}
}
