using System;

namespace Kingdee.BOS.AI
{
	/// <summary>
	/// Reply of an AI command (AIHelper.DoAITask): success flag, error text, and the reply data.
	/// The lower-case names are the JSON names the AI side reads.
	/// </summary>
	[Serializable]
	public class AIResultInfo<T>
	{
		public bool success { get; set; }

		public string error_desc { get; set; }

		public T data { get; set; }
	}
}
