using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.UnitTest
{
	/// <summary>
	/// 测试模块的向表单内发起的请求服务
	/// </summary>
	public interface IRequestService
	{
		/// <summary>
		/// 调用表单的服务
		/// </summary>
		/// <param name="serviceName"></param>
		/// <param name="pageId"></param>
		/// <param name="methodName"></param>
		/// <param name="pparams"></param>
		/// <returns></returns>
		object CallDynamicForgaldeRo(string serviceName, string pageId, string methodName, params object[] pparams);

		/// <summary>
		/// 打开指定的form
		/// </summary>
		/// <param name="actions">打开前要操作的action</param>
		/// <param name="formId"></param>
		/// <returns>动态表单视图</returns>
		IDynamicFormView OpenForm(JSONArray actions, string formId);

		/// <summary>
		/// 关闭指定的form
		/// </summary>
		/// <param name="serviceName"></param>
		/// <param name="pageId"></param>
		void CloseForm(string serviceName, string pageId);

		/// <summary>
		/// 获取的view
		/// </summary>
		/// <param name="pageId"></param>
		/// <returns></returns>
		IDynamicFormView GetView(string pageId);
	}
}
