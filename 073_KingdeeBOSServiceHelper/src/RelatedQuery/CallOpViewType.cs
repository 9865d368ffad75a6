namespace Kingdee.BOS.ServiceHelper.RelatedQuery
{
    /// <summary>
    /// 调用关联查询服务端方法时，服务端为了区别调用端是主界面还是关联查询界面
    /// </summary>
    public enum CallOpViewType
    {
        /// <summary>
        /// 主界面(列表界面)
        /// </summary>
        ParentListView = 0,
        /// <summary>
        /// 关联查询界面
        /// </summary>
        RelatedQueryView = 1,
        /// <summary>The list view the related query is called from (the list operations' name for ParentListView).</summary>
        List = ParentListView
    }
}
