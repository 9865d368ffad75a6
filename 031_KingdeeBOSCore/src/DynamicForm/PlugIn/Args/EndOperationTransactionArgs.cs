/*
 * Passes the data objects straight to the base arguments class and adds nothing of its own.
 */
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
	/// <summary>
    ///  结束操作的事务
	/// </summary>
	public class EndOperationTransactionArgs : OperationTransactionArgs
	{

		public EndOperationTransactionArgs(DynamicObject[] objs)
			: base(objs)
		{

		}
	}
}
