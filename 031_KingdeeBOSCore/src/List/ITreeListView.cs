using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Core.List
{
    /// <summary>
    /// 树形列表视图接口
    /// </summary>
    public interface ITreeListView : IListView, IDynamicFormView
    {
        /// <summary>
        /// 刷新树形列表的树
        /// </summary>
        void RefreshTree();
        /// <summary>
        /// 刷新列表中数据 
        /// </summary>
        void RefreshList();
    }
}
