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
        All = 7,
        /// <summary>不可见（同None）</summary>
        Invisble = None,
        /// <summary>不可见（同None）</summary>
        SFV_None = None,
        /// <summary>列表显示（同Column: 057 tests it with the list visibility）</summary>
        Visible = Column,
        /// <summary>列表显示（同Column）</summary>
        ListShow = Column,
        /// <summary>列表显示（同Column）</summary>
        SFV_ShowList = Column,
        /// <summary>排序（同Sort: 057 tests it with the sort visibility）</summary>
        OrderBy = Sort,
        /// <summary>排序（同Sort）</summary>
        SFV_ShowOrderBy = Sort
    }
}
