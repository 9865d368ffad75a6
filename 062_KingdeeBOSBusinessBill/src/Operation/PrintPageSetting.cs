/*
 * For list and system report views, loads the current user's saved print page setting for the
 * business object. It passes that setting, the object id and the view's page id to the grid
 * control's client method of the same key. Any other view does nothing.
 */
using System.ComponentModel;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.JSON;
using Kingdee.BOS.ServiceHelper;

namespace Kingdee.BOS.Business.Bill.Operation
{
	/// <summary>
	/// 打印页面设置
	/// </summary>
	[Description("打印页面设置")]
	public class PrintPageSetting : AbstractDynamicFormOperation
	{
		protected override IOperationResult ExecuteOperation()
		{
			IOperationResult result = null;

			JSONObject jsonResult = new JSONObject();

			if (this.View is IListView || this.View is ISysReportView)
			{
				// Prefers the bill's business info and falls back to the view's own when no bill
				// info is attached.
				string businessObjectId = this.View.BillBusinessInfo == null
											? this.View.BusinessInfo.GetForm().Id
											: this.View.BillBusinessInfo.GetForm().Id;
				string printPageSetting = UserParamterServiceHelper.Load(this.View.Context, businessObjectId, this.View.Context.UserId, KeyConst.PRINTPAGESETTING_KEY);
				jsonResult.Put(KeyConst.BUSINESSOBJECTID_KEY, businessObjectId);
				jsonResult.Put(KeyConst.PRINTPAGESETTING_KEY, printPageSetting);
				// The page id tells the settings window which list or report opened it.
				jsonResult.Put("PageId", this.View.PageId); //传入视图的pageid，以识别是哪个列表打开的设置窗体
				// The JSON object is the single argument of the client-side grid method.
				this.View.GetControl<EntryGrid>(KeyConst.GRID_KEY).InvokeControlMethod(KeyConst.PRINTPAGESETTING_KEY, new object[] { jsonResult });
			}

			// Always null, as in the other setting operations.
			return result;
		}

		public override IFormOperation GetNewInstance()
		{
			return new PrintPageSetting();
		}
	}
}
