using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
	/// <summary>
    ///  开始操作的事务
	/// </summary>
	public class BeginOperationTransactionArgs : OperationTransactionArgs
	{
		/// <summary>
		/// 获取或设置取消操作
		/// </summary>
		public bool CancelOperation
		{
			get;
			set;
		}

		/// <summary>
		/// 获取或设置取消后面表单服务
		/// </summary>
		public bool CancelForgaldeRo
		{
			get;
			set;
		}

		/// <summary>
		/// Arguments for the start of a transaction. CancelOperation and CancelForgaldeRo both
		/// default to false.
		/// </summary>
		public BeginOperationTransactionArgs(DynamicObject[] objs)
			: base(objs)
		{

		}
	}
}
