/*
 * For list and system report views, loads the current user's saved single-page print setting for
 * the business object. It hands the setting, the object id and the view's page id to the grid
 * control's client method of the same key. Other views are left untouched.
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
	/// 单页套打设置
	/// </summary>
	[Description("单页打印设置")]
	public class PrintSetting : AbstractDynamicFormOperation
	{
		protected override IOperationResult ExecuteOperation()
		{
			IOperationResult result = null;

			JSONObject jsonResult = new JSONObject();

			if (this.View is IListView || this.View is ISysReportView)
			{
				// The bill's business info wins; the view's own business info is used only when
				// that is null.
				string businessObjectId = this.View.BillBusinessInfo == null
											? this.View.BusinessInfo.GetForm().Id
											: this.View.BillBusinessInfo.GetForm().Id;
				string printSetting = UserParamterServiceHelper.Load(this.View.Context, businessObjectId, this.View.Context.UserId, KeyConst.PRINTSETTING_KEY);
				jsonResult.Put(KeyConst.BUSINESSOBJECTID_KEY, businessObjectId);
				jsonResult.Put(KeyConst.PRINTSETTING_KEY, printSetting);
				jsonResult.Put("PageId", this.View.PageId); //传入视图的pageid，以识别是哪个列表打开的设置窗体
				// The setting string is passed as loaded, with no parsing on the server side.
				this.View.GetControl<EntryGrid>(KeyConst.GRID_KEY).InvokeControlMethod(KeyConst.PRINTSETTING_KEY, new object[] { jsonResult });
			}

			// Always null; the grid call is the whole effect.
			return result;
		}

		public override IFormOperation GetNewInstance()
		{
			return new PrintSetting();
		}
	}
}
