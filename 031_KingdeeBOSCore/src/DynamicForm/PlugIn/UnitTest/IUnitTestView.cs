namespace Kingdee.BOS.Core.DynamicForm.PlugIn.UnitTest
{
    /// <summary>
    /// 单元测试界面规范
    /// </summary>
    public interface IUnitTestView
    {
        /// <summary>
        /// 获取窗体状态
        /// </summary>
        IDynamicFormState GetFormState();
    }
}
