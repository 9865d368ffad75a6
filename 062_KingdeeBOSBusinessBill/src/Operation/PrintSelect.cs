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
	/// Follows the same path as the preview operation, but asks the list or report grid to print
	/// the selected rows. On list, system-report and SQL-report views it checks the selection,
	/// loads the user's page settings and print settings for the form, and sends them in a JSON
	/// object to the grid's print-select control method. Every path returns null.
	/// </summary>
	public class PrintSelect : AbstractPrintOperation
	{
		public override IFormOperation GetNewInstance()
		{
			return new PrintSelect();
		}

		protected override IOperationResult ExecuteOperation()
		{
			IOperationResult result = null;
			JSONObject jSONObject = new JSONObject();
			if (this.View is IListView || this.View is Core.Report.ISysReportView || this.View is Core.Report.ISQLReportView)
			{
				// An empty selection shows a notice and returns before any settings are loaded.
				if (this.SelectedRows.Count <= 0)
				{
					this.View.ShowMessage(ResManager.LoadKDString("没有选择任何单据进行打印！", "002012030025345", SubSystemType.BOS, new object[0]), MessageBoxType.Notice);
					return result;
				}
				// BillBusinessInfo's form id takes priority, and the view's BusinessInfo is used
				// only when it is null.
				string text = (this.View.BillBusinessInfo == null) ? this.View.BusinessInfo.GetForm().Id : this.View.BillBusinessInfo.GetForm().Id;
				string pageSetting = UserParamterServiceHelper.Load(this.View.Context, text, this.View.Context.UserId, KeyConst.PRINTPAGESETTING_KEY);
				string printSetting = UserParamterServiceHelper.Load(this.View.Context, text, this.View.Context.UserId, KeyConst.PRINTSETTING_KEY);
				jSONObject.Put(KeyConst.BUSINESSOBJECTID_KEY, text);
				jSONObject.Put(KeyConst.PRINTPAGESETTING_KEY, pageSetting);
				jSONObject.Put(KeyConst.PRINTSETTING_KEY, printSetting);
				jSONObject.Put("PageId", this.View.PageId);
				// The grid is the client control named by GRID_KEY, and printing is delegated to
				// its PRINTSELECT_KEY method.
				this.View.GetControl<EntryGrid>(KeyConst.GRID_KEY).InvokeControlMethod(KeyConst.PRINTSELECT_KEY, new object[]
				{
					jSONObject
				});
			}
			return null;
		}
	}
}
