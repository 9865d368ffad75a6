namespace Kingdee.BOS.Core.Regular
{
    /// <summary>
    /// 比较符ID常量
    /// </summary>
    public static class CompareIdConst
    {
        /// <summary>
        /// 等于
        /// </summary>
        public const string EQUAL = "67";

        /// <summary>
        /// =
        /// </summary>
        public const string EQUAL_S = "76";

        /// <summary>
        /// 不等于
        /// </summary>
        public const string UNEQUAL = "83";

        /// <summary>
        /// <>
        /// </summary>
        public const string UNEQUAL_S = "70";

        /// <summary>
        /// 大于
        /// </summary>
        public const string GREATER = "72";

        /// <summary>
        /// >
        /// </summary>
        public const string GREATER_S = "21";

        /// <summary>
        /// 大于等于
        /// </summary>
        public const string GREATER_EQUAL = "42";

        /// <summary>
        /// >=
        /// </summary>
        public const string GREATER_EQUAL_S = "65";

        /// <summary>
        /// 小于
        /// </summary>
        public const string SMALLER = "44";

        /// <summary>
        /// &lt;
        /// </summary>
        public const string SMALLER_S = "36";

        /// <summary>
        /// 小于等于
        /// </summary>
        public const string SMALLER_EQUAL = "56";

        /// <summary>
        /// &lt;=
        /// </summary>
        public const string SMALLER_EQUAL_S = "19";

        /// <summary>
        /// 为空
        /// </summary>
        public const string EMPTY = "100";

        /// <summary>
        /// 不为空
        /// </summary>
        public const string NOTEMPTY = "52";

        /// <summary>
        /// 包含
        /// </summary>
        public const string CONTAINS = "17";

        /// <summary>
        /// 不包含
        /// </summary>
        public const string NOTCONTAINS = "34";
    }
}
