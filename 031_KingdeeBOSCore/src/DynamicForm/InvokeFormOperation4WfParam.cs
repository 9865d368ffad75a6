/*
 * Names a form operation for a workflow to invoke, together with a permission-check flag.
 */
namespace Kingdee.BOS.Core.DynamicForm
{
	public class InvokeFormOperation4WfParam
	{
		public bool IsAuthPermission
		{
			get;
			set;
		}

		public string OperationKey
		{
			get;
			set;
		}

		public InvokeFormOperation4WfParam(string operationKey, bool isAuthPermission)
			: this(operationKey)
		{
			IsAuthPermission = isAuthPermission;
		}

		public InvokeFormOperation4WfParam(string operationKey)
			: this()
		{
			OperationKey = operationKey;
		}

		/// <summary>
		/// Every constructor chains here, so IsAuthPermission is true unless the two-argument
		/// overload sets it.
		/// </summary>
		public InvokeFormOperation4WfParam()
		{
			IsAuthPermission = true;
		}
	}
}
