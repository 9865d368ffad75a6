/*
 * A builder plug-in that sets the enforcemerge and willMerge flags on the "FLEntity" control when
 * it is created, before the base builder runs.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using System;
using System.ComponentModel;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
	[Description("订单进度跟踪构建插件")]
	public class ProScheDuleTrackBulider : AbstractMFGBillBuilderPlugIn
	{
		public override void CreateControl(CreateControlEventArgs e)
		{
			AbstractElement element = (AbstractElement)e.ControlAppearance;
			if (element.Key.Equals("FLEntity"))
			{
				e.Control["enforcemerge"] = true;
				e.Control["willMerge"] = true;
			}
			base.CreateControl(e);
		}
	}
}
