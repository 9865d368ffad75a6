using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.Mobile.PlugIn
{
	/// <summary>
	/// 移动端自定义打开参数
	/// </summary>
	public interface ICustomizeMobParameterProvider
	{
		/// <summary>
		/// 自定义设置移动端打开传递的参数
		/// </summary>
		/// <param name="view"></param>
		/// <param name="sourceParam">手机端对应pc打开时候的参数</param>
		/// <param name="mobileParam">手机端已经处理好的打开参数</param>
		/// <returns></returns>
		DynamicFormShowParameter CustomizeFormShowParameter(IMobileView view, DynamicFormShowParameter sourceParam, DynamicFormShowParameter mobileParam);
	}
}
