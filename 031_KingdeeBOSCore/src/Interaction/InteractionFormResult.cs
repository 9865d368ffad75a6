using Kingdee.BOS.Core.DynamicForm;
using System;

namespace Kingdee.BOS.Core.Interaction
{
	/// <summary>
	/// IsOK is what IsContinue checks first.
	/// </summary>
	[Serializable]
	public class InteractionFormResult : FormResult
	{
		public bool IsOK
		{
			get;
			private set;
		}

		/// <summary>
		/// IsOK is set once and cannot change after construction.
		/// </summary>
		public InteractionFormResult(bool isOK, object returnData)
			: base(returnData)
		{
			IsOK = isOK;
		}
	}
}
