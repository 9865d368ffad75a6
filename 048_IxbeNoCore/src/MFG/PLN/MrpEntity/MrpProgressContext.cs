namespace IxbeNo.Core.MFG.PLN.MrpEntity
{
    /// <summary>
    /// MRP进度上下文
    /// </summary>
    public class MrpProgressContext
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public MrpProgressContext() { }

        /// <summary>
        /// 表示执行进度的数值
        /// </summary>
        public decimal ProgressValue { get; set; }

        /// <summary>
        /// 表示执行进度的文本消息
        /// </summary>
        public string ProgressMessage { get; set; }
    }
}
