namespace Kingdee.BOS.Log.MutipleDirectoryLog
{
    /// <summary>
    /// Context-bound logger, unlike ILog; it adds Debug, and Error takes both a message and the
    /// exception.
    /// </summary>
    public interface ILogWithContext
    {
        /// <summary>
        /// 输出调试信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="content"></param>
        void Debug(Context ctx, string content);

        /// <summary>
        /// 输出诊断信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="content"></param>
        void Info(Context ctx, string content);

        /// <summary>
        /// 输出错误信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="content"></param>
        void Error(Context ctx, string content, System.Exception ex);
    }
}
