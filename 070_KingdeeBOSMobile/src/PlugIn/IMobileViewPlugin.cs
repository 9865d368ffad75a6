using Kingdee.BOS.Core.DynamicForm.PlugIn;

namespace Kingdee.BOS.Mobile.PlugIn
{
    /// <summary>
    /// 移动端视图插件（视图事件同动态表单视图插件）
    /// </summary>
    public interface IMobileViewPlugin : IDynamicFormViewPlugIn
    {
    }
}
