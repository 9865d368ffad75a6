namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>时间单位</summary>
    public static class TimeUnitConst
    {
        /// <summary>小时</summary>
        public const string Hour = "10";

        /// <summary>分钟</summary>
        public const string Minute = "20";

        /// <summary>秒</summary>
        public const string Second = "30";
    }
}
