/*
 * Gets electronic-signature records for a bill and barcode images from the workflow
 * process-instance service, using explicit argument arrays.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.ServiceFacade.PelvaRaFx;
using Kingdee.BOS.Util;
using System.Collections.Generic;
using System.Drawing;
using Kingdee.BOS;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.Workflow
{
	public class ProcInstServiceProxy : BaseServiceProxy
	{
		protected override string ServiceName
		{
			get
			{
				return "Kingdee.BOS.ServiceFacade.ServicesStub.Workflow.ProcInstService";
			}
		}

		public List<ESignatureInfo> GetPrcESignaturesByBillId(Context ctx, string formId, string billId)
		{
			// Arguments go in the order ctx, formId, billId.
			return base.ExecuteService<List<ESignatureInfo>>("GetPrcESignaturesByBillId", new object[]
			{
				ctx,
				formId,
				billId
			});
		}

		public Image CreateBarcode(BarcodeParameter setting, string text)
		{
			// Asks for an Image directly, with no Base64 step like the one NewBarcodeServiceProxy
			// uses.
			return base.ExecuteService<Image>("CreateBarcode", new object[]
			{
				setting,
				text
			});
		}
	}
}
