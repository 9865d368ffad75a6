/*
 * Opening parameters for a base-data form; it adds nothing to BillOpenParameter, and the
 * constructor only passes on the form ID and layout ID.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Permission;
using System;

namespace Kingdee.BOS.Core.Base
{
	/// <summary>
	/// 基础资料打开界面参数
	/// </summary>
	[Serializable]
	public class BaseOpenParameter : BillOpenParameter
	{
		public BaseOpenParameter(string formID, string layoutID)
			: base(formID, layoutID)
		{

		}

	}
}
