/*
 * Show parameter for a mobile list: its web params are the base list params with the form type
 * relabelled and the offset style and layer options added when present.
 */
using System;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.Operation;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Mobile {
	[Serializable()]
	public class MobileListShowParameter : ListShowParameter {

		/// <summary>
		/// 偏移样式
		/// </summary>
		public string OffsetStyle { get; set; }

		public JSONObject LayerOptions { get; set; }

		public MobileListShowParameter() {
		}

		public override JSONObject CreateWebParams() {
			JSONObject param = base.CreateWebParams();
			// The type is overwritten only if the base already wrote that key, so this never adds
			// it; whatever the base put there becomes "mobilelist".
			if (param.ContainsKey(FormConst.FORM_Type)) {
				param[FormConst.FORM_Type] = "mobilelist";
			}
			// An empty offset style or null layer options are left out of the JSON rather than
			// sent as empty values.
			if (!string.IsNullOrEmpty(OffsetStyle))
			{
				param.Put("OffsetStyle", OffsetStyle);
			}
			if (LayerOptions != null)
			{
				param.Put("LayerOptions", LayerOptions);
			}
			return param;
		}
	}
}
