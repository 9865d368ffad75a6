/*
 * Carries one automatic task's inputs to the code that runs it: the activity instance context, the
 * activity id, the action id, its configuration string and the action model.
 */
using Kingdee.BOS.IBPM.Model.Designer;

namespace Kingdee.BOS.IBPM.Model.Runtime
{
	/// <summary>
	/// 自动任务参数
	/// </summary>
	public class ActionArgs
	{
		public ActInstContext ActInstContext { get; set; }
		public int ActivityId { get; set; }
		public string ActionConfig { get; set; }
		public string ActionId { get; set; }
        public ActionModel ActionModel { get; set; }
	}
}
