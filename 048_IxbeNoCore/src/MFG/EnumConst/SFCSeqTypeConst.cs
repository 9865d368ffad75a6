namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>顺序类型</summary>
    public static class SFCSeqTypeConst
    {
        /// <summary>主顺序</summary>
        public const string MainSEQTYPE = "M";

        /// <summary>可选顺序</summary>
        public const string ParallelSEQTYPE = "P";

        /// <summary>替代顺序</summary>
        public const string ALTERNATIVESEQTYPE = "A";

        /// <summary>返工顺序</summary>
        public const string ReWorkSEQTYPE = "R";
    }
}
