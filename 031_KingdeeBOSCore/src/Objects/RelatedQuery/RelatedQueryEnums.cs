namespace Kingdee.BOS.Core.Objects.RelatedQuery
{
    /// <summary>
    /// 查询单据范围
    /// </summary>
    public enum QueryBill
    {
        /// <summary>
        /// Query either the selected rows or the whole bill.
        /// </summary>
        SelectRow = 0,
        WholeBill = 1
    }

    /// <summary>
    /// 查询类型
    /// </summary>
    public enum QueryType
    {
        /// <summary>
        /// Match by link or by field value.
        /// </summary>
        Link = 0,
        FieldMatch = 1
    }

    /// <summary>
    /// 方案类型
    /// </summary>
    public enum SchemeType
    {
        /// <summary>
        /// Kingdee is the standard-product scheme.
        /// </summary>
        Custom = 0,
        Enterprise = 1,
        Kingdee = 2
    }

    /// <summary>
    /// 方案更新操作
    /// </summary>
    public enum UpdateSchemeOp
    {
        /// <summary>
        /// Sets the user's default scheme or the system default.
        /// </summary>
        SetUserDefault = 0,
        SetSysDefault = 1
    }
}
