namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>派工状态</summary>
    public static class SFCDispatchStatusConst
    {
        /// <summary>未开工</summary>
        public const string UnStartStatus = "A";

        /// <summary>开工</summary>
        public const string StartStatus = "B";

        /// <summary>暂停</summary>
        public const string PauseStatus = "C";

        /// <summary>完工</summary>
        public const string FinishStatus = "D";

        /// <summary>计划</summary>
        public const string PlanStatus = "P";
    }
}
