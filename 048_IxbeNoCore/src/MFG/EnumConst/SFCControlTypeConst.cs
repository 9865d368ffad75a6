namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>工序控制类型</summary>
    public static class SFCControlTypeConst
    {
        /// <summary>严格</summary>
        public const string Strict = "C";

        /// <summary>警告</summary>
        public const string Alarm = "B";

        /// <summary>不控制</summary>
        public const string NoControl = "A";
    }
}
