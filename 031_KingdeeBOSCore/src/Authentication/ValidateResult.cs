namespace Kingdee.BOS.Core.Authentication
{
    /// <summary>
    /// 认证结果
    /// </summary>
    public enum ValidateResult
    {
        /// <summary>
        /// Zero value, meaning no result yet; Success and Failure are 1 and -1, so a default value
        /// is neither.
        /// </summary>
        None,

        /// <summary>
        /// 成功
        /// </summary>
        Success = 1,

        /// <summary>
        /// 失败
        /// </summary>
        Failure = -1

    }
}
