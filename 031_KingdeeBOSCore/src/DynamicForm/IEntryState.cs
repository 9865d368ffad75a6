namespace Kingdee.BOS.Core.DynamicForm
{
    /// <summary>
    /// 分录状态服务
    /// </summary>
    public interface IEntryState
    {
        /// <summary>
        /// 分页显示一页的条数
        /// </summary>
        int PageRows { get; set; }

        /// <summary>
        /// 当前页的索引
        /// </summary>
        int CurrentPageIndex { get; set; }

    }
}
