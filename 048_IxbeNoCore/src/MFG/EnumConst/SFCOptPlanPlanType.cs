namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>工序计划类型</summary>
    public static class SFCOptPlanPlanType
    {
        /// <summary>主计划</summary>
        public const string MainPlan = "A";

        /// <summary>首工序计划</summary>
        public const string FirstOper = "B";

        /// <summary>中间工序计划</summary>
        public const string MiddleOper = "C";

        /// <summary>尾工序计划</summary>
        public const string SelectOper = "D";
    }
}
