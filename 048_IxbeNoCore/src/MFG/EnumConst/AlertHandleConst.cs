namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// 警告处理类型常量
    /// </summary>
    public static class AlertHandleConst
    {
        /// <summary>
        /// 呼叫
        /// </summary>
        public const string Call = "A";

        /// <summary>
        /// 受理
        /// </summary>
        public const string Accept = "B";

        /// <summary>
        /// 签到
        /// </summary>
        public const string Sign = "C";

        /// <summary>
        /// 转单
        /// </summary>
        public const string Transfer = "D";

        /// <summary>
        /// 关闭
        /// </summary>
        public const string Close = "E";

        /// <summary>
        /// 结案
        /// </summary>
        public const string Finish = "F";

        /// <summary>
        /// 驳回
        /// </summary>
        public const string Reject = "G";

        /// <summary>
        /// 受理关闭
        /// </summary>
        public const string AcceptanceClosed = "I";

        /// <summary>
        /// 推迟处理
        /// </summary>
        public const string Delayed = "J";

        /// <summary>
        /// 更新警告单
        /// </summary>
        public const string UpdateAlert = "K";
    }
}
