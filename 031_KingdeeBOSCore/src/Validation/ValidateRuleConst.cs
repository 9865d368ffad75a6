namespace Kingdee.BOS.Core.Validation
{
    /// <summary>
    /// 校验规则的常量
    /// </summary>
    public static class ValidateRuleConst
    {
        /// <summary>
        /// 校验的时点
        /// </summary>
        public static class TimingPoint
        {
            /// <summary>
            /// 删除校验器的时点
            /// </summary>
            public const Enum_TimingPoint DeleteValidator = Enum_TimingPoint.Delete;
        }
    }
}
