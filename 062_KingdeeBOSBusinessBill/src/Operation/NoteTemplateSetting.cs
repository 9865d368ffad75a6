/*
 * Opens a setup form as a child of the current page. Report views, whether system or SQL, get the
 * statement setup form, and every other view gets the note template setup form.
 */
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Business.Bill.Operation
{
	/// <summary>
	/// 签批模板设置
	/// </summary>
	[Description("套打设置插件")]
	public class NoteTemplateSetting : AbstractDynamicFormOperation
	{
		protected override IOperationResult ExecuteOperation()
		{
			IOperationResult result = null;

			JSONObject jsonResult = new JSONObject();
			DynamicFormShowParameter ffObj = new DynamicFormShowParameter();
			ffObj.ParentPageId = this.View.PageId;
			// The view type alone picks the setup form; the current record plays no part.
			if (this.View is ISysReportView || this.View is ISQLReportView)//如果当前视图是报表
			{
				ffObj.FormId = "BOS_StatementSetup";//打开报表的套打设置表单
			}
			else
			{
				ffObj.FormId = "NoteTemplateSetup";
			}

			View.ShowForm(ffObj);

			// Always null: the work is the form display, not a result.
			return result;
		}

		public override IFormOperation GetNewInstance()
		{
			return new NoteTemplateSetting();
		}
	}
}
