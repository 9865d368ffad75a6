using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.Core.ListFilter
{
    /// <summary>
    /// 列表普通查询面板模型接口
    /// </summary>
    public interface IListFilterModel : ICommonFilterModel, IDynamicFormModel
    {
        /// <summary>
        /// 单据业务对象
        /// </summary>
        BusinessInfo BillBusinessInfo { get; }
    }
}
