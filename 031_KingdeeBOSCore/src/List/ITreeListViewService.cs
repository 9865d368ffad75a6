namespace Kingdee.BOS.Core.List
{
    /// <summary>
    /// 树形列表服务接口
    /// </summary>
    public interface ITreeListViewService
    {
        /// <summary>
        /// 树形列表工具栏按钮事件响应
        /// </summary>
        /// <param name="itemKey">按钮Key</param>
        void ListTreeBarItemClick(string itemKey);
    }
}
