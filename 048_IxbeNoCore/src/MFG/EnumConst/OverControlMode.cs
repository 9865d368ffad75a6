namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>超发控制方式类型，存在”最小发料数量控制“，"不控制”，”不允超发“，”损耗率控制“四种方式。不包含最小发料数量时，不用判断是否为最小发料整数倍</summary>
    public static class OverControlMode
    {
        /// <summary>最小发料数量控制</summary>
        public const string MinIssue = "1";

        /// <summary>不控制</summary>
        public const string UnControl = "2";

        /// <summary>不允超发</summary>
        public const string NoAllow = "3";

        /// <summary>损耗率控制</summary>
        public const string LossRate = "4";
    }
}
