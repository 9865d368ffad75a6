using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Core.SystemParameter
{
    /// <summary>
    /// 系统参数显示界面
    /// </summary>
    public interface ISystemParameterView:IDynamicFormView
    {
        /// <summary>
        ///界面打开参数
        /// </summary>
        SystemParameterOpenParameter OpenParameter { get; }
        /// <summary>
        /// 系统参数视图
        /// </summary>
        IBillModel Model { get; }
    }
}
