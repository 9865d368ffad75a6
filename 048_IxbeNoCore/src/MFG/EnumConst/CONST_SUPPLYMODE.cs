namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// Each supply mode is stored as a single letter.
    /// </summary>
    public static class CONST_SUPPLYMODE
    {
        /// <summary>
        /// 委托
        /// </summary>
        public const string ENTRUSTED = "A";

        /// <summary>
        /// 被委托
        /// </summary>
        public const string TRUSTEED = "B";
    }
}
