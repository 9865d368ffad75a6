using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Core.List
{
    /// <summary>
    /// 列表过滤服务接口
    /// </summary>
    public interface IListFilterTrackWebService : IListViewService, IDynamicFormView
    {
        /// <summary>
        /// 获取表头单据数
        /// </summary>
        int GetBillCount();

    }
}
