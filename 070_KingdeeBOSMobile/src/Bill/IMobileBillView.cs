using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;

namespace Kingdee.BOS.Mobile.Bill
{
	/// <summary>
	/// 移动端单据PagePool的view接口
	/// </summary>
	public interface IMobileBillView : IMobileView, IDynamicFormView
	{
		/// <summary>
		/// 当前视图绑定的BillModel
		/// </summary>
		IBillModel BillModel { get; }

		/// <summary>
		/// 当前视图绑定的BillView
		/// </summary>
		IBillView BillView { get; }

		/// <summary>
		/// 按字段标识，获取实际字段的编辑器，例如：原因附件型（原因+附件）等
		/// </summary>
		/// <param name="key"></param>
		/// <param name="row">明细行</param>
		/// <returns></returns>
		FieldEditor GetRealFieldEditor(string key, int row);

		/// <summary>
		/// 按字段标识，获取实际字段的编辑器，例如：原因附件型（原因+附件）等
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="key"></param>
		/// <param name="row">明细行</param>
		/// <returns></returns>
		T GetRealFieldEditor<T>(string key, int row) where T : FieldEditor;
	}
}
