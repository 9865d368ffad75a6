namespace Kingdee.BOS.Core.List
{
    /// <summary>
    /// Values of ListOpenParameter.ListType. 1 to 4 are the kinds ListOpenParameter tests itself
    /// (common, base data, selection, tracking list); the F7/F8 lookup kinds come after them.
    /// </summary>
    public static class ListType
    {
        /// <summary>
        /// 通用业务列表（IsCommonList）
        /// </summary>
        public const int BillDynamicList = 1;

        /// <summary>
        /// 选单列表：目标单据挂起新增，等待选单返回（IsSelBillList）
        /// </summary>
        public const int SuspendAddNew = 3;

        /// <summary>
        /// 单据F7选择列表
        /// </summary>
        public const int BillF7 = 5;

        /// <summary>
        /// 基础资料F7选择列表
        /// </summary>
        public const int BaseDataF7 = 6;

        /// <summary>
        /// F7单选列表
        /// </summary>
        public const int F7SingleSelect = 7;

        /// <summary>
        /// F7多选列表
        /// </summary>
        public const int F7MultiselectType = 8;

        /// <summary>
        /// F8查找列表
        /// </summary>
        public const int F8Lookup = 9;

        /// <summary>
        /// 杂项列表
        /// </summary>
        public const int MiscellaneousType = 10;
    }
}
