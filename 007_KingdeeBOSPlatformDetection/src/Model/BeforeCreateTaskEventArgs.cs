using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.PlatformDetection.Contracts;

namespace Kingdee.BOS.PlatformDetection.Model
{
	/// <summary>
	/// 创建检测任务前事件参数。
	/// </summary>
	public class BeforeCreateTaskEventArgs
	{
		/// <summary>
		/// 当前环境上下文。
		/// </summary>
		public Context Context { get; set; }

		/// <summary>
		/// 当前表单视图。
		/// </summary>
		public IDynamicFormView View { get; set; }

		/// <summary>
		/// 检测方案模型对象。
		/// </summary>
		public IDectionProjectModel ProjectModel { get; set; }

		/// <summary>
		/// 取消事件，即不创建检测任务。
		/// </summary>
		public bool Cancel { get; set; }
	}
}
