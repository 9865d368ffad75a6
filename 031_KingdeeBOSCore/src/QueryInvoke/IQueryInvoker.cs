namespace Kingdee.BOS.Core.QueryInvoke
{

    /// <summary>
    /// 查询操作传递信息
    /// </summary>
    public interface IQueryInvoker
    {
        /// <summary>
        /// 添加进度信息
        /// </summary>
        /// <param name="progress">进度</param>
        /// <param name="message">提示信息</param>
        void AddProgressInfo(int progress, string message);
    }
}
