/*
 * Adds a temporary table name to the end-transaction arguments. Unlike the begin counterpart, the
 * name is fixed at construction.
 */
using Kingdee.BOS.Orm.DataEntity;
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{

	/// <summary>
	/// 分配事务
	/// </summary>
	public class EndAllocateTransactionArgs : EndOperationTransactionArgs
	{
		/// <summary>
		/// 临时表
		/// </summary>
		public string TempTableName { get; private set; }

		public EndAllocateTransactionArgs(DynamicObject[] objs, string tempTableName)
			: base(objs)
		{
			this.TempTableName = tempTableName;
		}
	}
}
