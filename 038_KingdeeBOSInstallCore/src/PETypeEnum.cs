namespace Kingdee.BOS.Install.Core
{
    /// <summary>
    /// Windows进程类型枚举。
    /// </summary>
    public enum PETypeEnum
    {
        /// <summary>
        /// 未知
        /// </summary>
        None = 0,
        /// <summary>
        /// 32位
        /// </summary>
        X86 = 32,
        /// <summary>
        /// 64位
        /// </summary>
        X64 = 64
    }
}
