using System;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.FormElement;

namespace Kingdee.BOS.Mobile.Bill
{
	/// <summary>
	/// 移动端单据模型对象
	/// </summary>
	public interface IMobileBillModel : IDynamicFormModel, IDisposable
	{
		/// <summary>
		/// 初始化单据模型
		/// </summary>
		/// <param name="billMode">PC端的billModel</param>
		void InitBillModel(IBillModel billMode);
	}
}
