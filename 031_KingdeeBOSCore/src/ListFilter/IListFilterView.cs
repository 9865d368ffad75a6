using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Core.ListFilter
{
    /// <summary>
    /// 列表过滤界面接口
    /// </summary>
    public interface IListFilterView : ICommonFilterView, IDynamicFormView
    {
        /// <summary>
        /// 业务视图
        /// </summary>
        new IListFilterModel Model { get; }

        /// <summary>
        /// 打开参数
        /// </summary>
        new ListFilterOpenParameter OpenParameter { get; }

    }
}
