/*
 * Shows a caption passed in by the opener, then on any button click saves the form's data as user
 * parameters, tells the parent whether the confirm button was clicked, and closes.
 */
using Kingdee.BOS;
using Kingdee.BOS.Authentication;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.Util;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.ComponentModel;

namespace IxbeNo.FIN.Business.PlugIn.Match
{
	[Description("蓝海提示")]
	public class SpecialInfoEdit : AbstractDynamicFormPlugIn
	{
		public override void AfterBindData(EventArgs e)
		{
			base.AfterBindData(e);
			// Kept for ButtonClick, which passes it as the last argument when saving the user
			// parameters.
			this._specialFromId = this.View.OpenParameter.GetCustomParameter("FromId").ToString();
			string text = this.View.OpenParameter.GetCustomParameter("TitelInfo").ToString();
			this.View.GetControl("FLabel").Text = text;
		}

		public override void ButtonClick(ButtonClickEventArgs e)
		{
			base.ButtonClick(e);
			// Only the FDetermine key yields true; any other button, including FCancel, gives
			// false, yet the save below still runs.
			bool flag = e.Key.Equals("FDetermine", StringComparison.OrdinalIgnoreCase);
			UserParamterServiceHelper.Save(this.Context, this.View.BusinessInfo, this.View.Model.DataObject, this.View.Model.BusinessInfo.GetForm().Id, this.Context.UserId, this._specialFromId);
			// The parent window receives this flag as the dialog's result.
			this.View.ReturnToParentWindow(flag);
			this.View.InvokeFormOperation(FormOperationEnum.Close);
		}

        private const string FDownNoRemind = "FDownNoRemind";

		public const string FDetermine = "FDetermine";

		public const string FCancel = "FCancel";

		private string _specialFromId;
	}
}
