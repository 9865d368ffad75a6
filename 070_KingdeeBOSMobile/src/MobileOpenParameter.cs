/*
 * Open parameter for mobile forms. After the base reads the common open params, the override takes
 * the operation status from the client JSON: an explicit "status" wins, otherwise a present "pk"
 * means view and an absent one means add new. It also keeps the primary key, offset style and
 * layer options from that JSON.
 */
using System;
using System.Text;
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
	public class MobileOpenParameter : DynamicFormOpenParameter {
		public MobileOpenParameter(string formID, string layoutID) : base(formID, layoutID) {
		}

		/// <summary>
		/// Bill options share the custom-parameter store, so the key is passed straight to
		/// GetCustomParameter.
		/// </summary>
		public object GetBillOptionParameter(string billOptionConstKey) {
			return GetCustomParameter(billOptionConstKey);
		}

		public object PkValue {
			get;
			set;
		}

		public string OffsetStyle { get; set; }

		public JSONObject LayerOptions { get; set; }

		/// <summary>
		/// 移动端和PC端不同，传入字符串status，来确定状态；
		/// </summary>
		/// <param name="paramObject"></param>
		/// <param name="formMetadata"></param>
		public override void SetDynamicFormOpenParams(JSONObject paramObject, FormMetadata formMetadata) {
			base.SetDynamicFormOpenParams(paramObject, formMetadata);

			#region 新状态管理相关的属性
			object oStatus = paramObject.Get("status");
			string sStatus = null;
			if (oStatus != null)
			{
				sStatus = oStatus.ToString();
			}
			// Must stay ahead of the default below, which tests PkValue for null.
			this.PkValue = paramObject.GetString("pk");
			if (sStatus == null)
			{
				if (this.PkValue == null)
					sStatus = "addnew";
				else
					sStatus = "view";
			}
			// Enum.Parse here is case-sensitive, so the text is upper-cased first: "view" becomes
			// "VIEW" and "addnew" becomes "ADDNEW". A status naming no OperationStatus member
			// throws ArgumentException after the base settings are already applied.
			this.Status = (OperationStatus)Enum.Parse(typeof(OperationStatus), sStatus.ToUpper());
			this.OffsetStyle = paramObject.GetString("OffsetStyle");
			this.LayerOptions = paramObject.GetJSONObject("LayerOptions");

			#endregion
		}
	}
}
