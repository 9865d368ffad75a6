namespace Kingdee.BOS.Core.Metadata.QueryElement
{
    /// <summary>
    /// 查询字段可见性
    /// </summary>
    public enum Enu_SelectFieldVisble
    {
        /// <summary>
        /// Bit flags: Filter=1, Sort=2, Column=4. FilterColumn is 1+4=5 and All is 7.
        /// </summary>
        None = 0,
        Filter = 1,
        Sort = 2,
        FilterSort = 3,
        Column = 4,
        FilterColumn = 5,
        SortColumn = 6,
        All = 7
    }
}
