/*
 * Adds a temporary table name to the begin-transaction arguments. The data objects go to the base
 * class, and a handler can still change the name.
 */
using Kingdee.BOS.Orm.DataEntity;
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{

	/// <summary>
	/// 分配事务
	/// </summary>
	public class BeginAllocateTransactionArgs : BeginOperationTransactionArgs
	{
		/// <summary>
		/// 临时表
		/// </summary>
		public string TempTableName
		{
			get;
			set;
		}

		public BeginAllocateTransactionArgs(DynamicObject[] objs, string tempTableName)
			: base(objs)
		{
			this.TempTableName = tempTableName;
		}
	}
}
