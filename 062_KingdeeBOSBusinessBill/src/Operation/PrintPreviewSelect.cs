using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using System;

namespace Kingdee.BOS.Business.Bill.Operation
{
	/// <summary>
	/// Sends a print-preview request to the client grid for the rows selected in a list or report
	/// view. It reads the user's saved page settings and print settings for the form. It packs
	/// them, with the form id and page id, into a JSON object for the grid's preview-select control
	/// method. Any other kind of view does nothing, and the operation always returns null.
	/// </summary>
	public class PrintPreviewSelect : AbstractPrintOperation
	{
		private string errorMessage = string.Empty;

		public override IFormOperation GetNewInstance()
		{
			return new PrintPreviewSelect();
		}

		protected override IOperationResult ExecuteOperation()
		{
			IOperationResult result = null;
			JSONObject jSONObject = new JSONObject();
			if (this.View is IListView || this.View is Core.Report.ISysReportView || this.View is Core.Report.ISQLReportView)
			{
				// With no rows selected it shows a notice and stops, so the grid is never called.
				if (this.SelectedRows.Count <= 0)
				{
					this.View.ShowMessage(ResManager.LoadKDString("没有选择任何单据进行预览！", "002012030025346", SubSystemType.BOS, new object[0]), MessageBoxType.Notice);
					return result;
				}
				// Uses the bill's form id when BillBusinessInfo exists and falls back to the
				// view's own BusinessInfo form id when it is null. This id is also the key for
				// both user-parameter lookups.
				string text = (this.View.BillBusinessInfo == null) ? this.View.BusinessInfo.GetForm().Id : this.View.BillBusinessInfo.GetForm().Id;
				string pageSetting = UserParamterServiceHelper.Load(this.View.Context, text, this.View.Context.UserId, KeyConst.PRINTPAGESETTING_KEY);
				string printSetting = UserParamterServiceHelper.Load(this.View.Context, text, this.View.Context.UserId, KeyConst.PRINTSETTING_KEY);
				jSONObject.Put(KeyConst.BUSINESSOBJECTID_KEY, text);
				jSONObject.Put(KeyConst.PRINTPAGESETTING_KEY, pageSetting);
				jSONObject.Put(KeyConst.PRINTSETTING_KEY, printSetting);
				jSONObject.Put("PageId", this.View.PageId);
				// The grid control does the actual preview on the client using the settings passed
				// here.
				this.View.GetControl<EntryGrid>(KeyConst.GRID_KEY).InvokeControlMethod(KeyConst.PRINTPREVIEWSELECT_KEY, new object[]
				{
					jSONObject
				});
			}
			return result;
		}
	}
}
