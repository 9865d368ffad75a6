using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;

namespace Kingdee.BOS.Mobile.PlugIn
{
    /// <summary>
    /// 移动端列表插件
    /// </summary>
    public interface IMobileListModelPlugin : IDynamicFormModelPlugIn
    {
        /// <summary>
        /// 过滤方法
        /// </summary>
        /// <param name="e"></param>
        void PrepareFilterParameter(FilterArgs e);
    }
}
