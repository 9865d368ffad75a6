/*
 * Open parameter for a mobile list: it holds the mobile bill's and the source bill's form metadata
 * beside the offset style and layer options that the mobile show and open parameters also carry.
 */
using System;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.Objects;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Globalization;

namespace Kingdee.BOS.Mobile {
	[Serializable]
	public class MobileListOpenParameter : ListOpenParameter {
		public MobileListOpenParameter(string formID, string layoutID) : base(formID, layoutID) {
		}

		public FormMetadata MobileBillFormMetaData {
			get;
			set;
		}

		public FormMetadata SrcBillFormMetaData {
			get;
			set;
		}

		/// <summary>
		/// Plain holders with no checks in this class; null or empty means the value was not set.
		/// </summary>
		public string OffsetStyle {
			get;
			set;
		}

		public JSONObject LayerOptions {
			get;
			set;
		}
	}
}
