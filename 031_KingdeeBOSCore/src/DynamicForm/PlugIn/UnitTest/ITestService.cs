namespace Kingdee.BOS.Core.DynamicForm.PlugIn.UnitTest
{
	/// <summary>
	/// 表单测试服务接口
	/// </summary>
	public interface ITestService
	{
		/// <summary>
		/// 按参数切换到新的视图
		/// </summary>
		/// <param name="para"></param>
		/// <returns></returns>
		IDynamicFormView SwitchToNewView(DynamicFormShowParameter para);
	}

}
