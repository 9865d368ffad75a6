namespace Kingdee.BOS.Core.Validation
{
    /// <summary>
    /// 错误级别
    /// </summary>
    public enum ErrorLevel
    {
        /// <summary>
        /// 致命错误，程序崩溃，操作回滚。
        /// </summary>
        FatalError = 0,
        /// <summary>
        /// 警告，操作继续。
        /// </summary>
        Warning = 1,
        /// <summary>
        /// 错误，出错单据不操作，其他单据继续操作。
        /// </summary>
        Error = 2,
        /// <summary>
        /// 系统错误
        /// </summary>
        SysError = 3,
        /// <summary>
        /// 通知
        /// </summary>
        NOTIFICATION = 4,
        /// <summary>
        /// 提示. 5 is the next free number, chosen without evidence.
        /// </summary>
        Prompt = 5,
        /// <summary>警告（同Warning）</summary>
        WARMING = Warning,
        /// <summary>一般错误（同Error）</summary>
        CommonError = Error,
        /// <summary>成功 (078 keeps the entries that are not successes). 6 is the next free number, chosen without evidence.</summary>
        Success = 6
    }
}
