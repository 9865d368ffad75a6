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

        /// <summary>
        /// 可选择的查询实体（单据头、单据体、子单据体）及其选中状态
        /// </summary>
        EntityObject EntityObject { get; }

        /// <summary>
        /// 过滤方案所属的表单标识
        /// </summary>
        string FormId { get; set; }
    }
}
