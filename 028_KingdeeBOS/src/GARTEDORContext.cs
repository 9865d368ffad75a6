namespace Kingdee.BOS
{
    /// <summary>
    /// 报表引擎的调用上下文：调用它的子系统
    /// </summary>
    public class GARTEDORContext
    {
        /// <summary>
        /// 调用的子系统名（如 GARTEDOR、CR、BM）
        /// </summary>
        public string SubSystemName { get; set; }

        /// <summary>
        /// 是否由CR子系统调用
        /// </summary>
        public bool IsFromCR
        {
            get { return SubSystemName == "CR"; }
        }
    }
}
