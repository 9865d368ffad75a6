namespace Kingdee.BOS.BizTipsInfo
{
    /// <summary>
    /// 带异常信息的对象
    /// </summary>
    public interface IWithException
    {
        /// <summary>
        /// 异常信息
        /// </summary>
        ExceptionInfo ExceptionInfo { get; set; }
    }
}
