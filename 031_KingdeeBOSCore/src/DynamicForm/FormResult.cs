/*
 * Wraps a form's return data as a serializable result that only its constructor can set.
 */
using System;

namespace Kingdee.BOS.Core.DynamicForm
{
	[Serializable]
	public class FormResult
	{
		public object ReturnData
		{
			get;
			private set;
		}

		public FormResult(object returnData)
		{
			ReturnData = returnData;
		}
	}
}
