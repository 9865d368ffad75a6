namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// 能力单位类型
    /// </summary>
    public static class CapacityUnitTypeConst
    {
        /// <summary>
        /// 时间单位
        /// </summary>
        public const string TimeUnit = "10";

        /// <summary>
        /// 非时间单位
        /// </summary>
        public const string NotTimeUnit = "20";
    }
}
