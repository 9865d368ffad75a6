using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;

namespace Kingdee.BOS.IBPM.Model.Runtime
{
	/// <summary>
	/// 流程唤醒参数
	/// </summary>
	public class WakeupEngineArgs
	{
		/// <summary>
		/// 活动内码
		/// </summary>
		public string ActInstId { get; set; }
		/// <summary>
		/// 流程版本内码
		/// </summary>
		public string ProcVerId { get; set; }
		/// <summary>
		/// 变量
		/// </summary>
		public Dictionary<string, object> Variables { get; set; }
	}
}
