/*
 * Adds no behavior of its own: all state-change work comes from AbstractStateChangeOperation, and
 * GetNewInstance returns a fresh Disable for each use.
 */
using System.ComponentModel;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Business.Bill.Operation
{
	/// <summary>
	/// 禁用
	/// </summary>
	[Description("单据的反禁用操作")]
    public class Disable : AbstractStateChangeOperation
	{
		/// <summary>
		/// 创建新对象
		/// </summary>
		/// <returns></returns>
		public override IFormOperation GetNewInstance()
		{
			return new Disable();
		}
	}
}
