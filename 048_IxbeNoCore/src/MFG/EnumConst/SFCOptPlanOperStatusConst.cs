namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>工序计划单状态</summary>
    public static class SFCOptPlanOperStatusConst
    {
        /// <summary>创建</summary>
        public const string CreateStatus = "0";

        /// <summary>计划</summary>
        public const string PlanStatus = "1";

        /// <summary>发布</summary>
        public const string PlanConfirmStatus = "2";

        /// <summary>下达</summary>
        public const string ReleaseStatus = "3";

        /// <summary>开工</summary>
        public const string BgWorkStatus = "4";

        /// <summary>完工</summary>
        public const string EndWorkStatus = "5";

        /// <summary>结案</summary>
        public const string CloseStatus = "6";
    }
}
