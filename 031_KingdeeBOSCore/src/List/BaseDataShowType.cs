namespace Kingdee.BOS.Core.List
{
    /// <summary>
    /// 列表的显示方式（ListShowParameter.ListType 取其数值）
    /// </summary>
    public enum BaseDataShowType
    {
        /// <summary>单据列表（同BOSEnums.Enu_ListType.List = 1, the kind ListShowParameter opens by default）</summary>
        BillList = 1
    }
}
