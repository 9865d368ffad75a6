/*
 * Reports, after a workflow callback, which operation key ran and whether that operation
 * succeeded.
 */
namespace Kingdee.BOS.Core.DynamicForm
{
	public class CallBackWfAfterOperationEventArgs
	{
		public bool IsSuccess
		{
			get;
			set;
		}

		public string OperationKey
		{
			get;
			set;
		}

		public CallBackWfAfterOperationEventArgs(string operationKey, bool success)
		{
			OperationKey = operationKey;
			IsSuccess = success;
		}
	}
}
