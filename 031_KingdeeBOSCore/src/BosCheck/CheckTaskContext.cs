using System.Threading;

namespace Kingdee.BOS.Core.BosCheck
{
    /// <summary>
    /// Carries what one check task run needs: request context, settings, task id and cancellation
    /// token.
    /// </summary>
    public class CheckTaskContext
    {
        /// <summary>
        /// 请求上下文
        /// </summary>
        public Context Context { get; set; }

        /// <summary>
        /// 检测设置
        /// </summary>
        public MetadataCheckSettings CheckSettings { get; set; }

        /// <summary>
        /// 检测任务Id
        /// </summary>
        public string TaskId { get; set; }

        /// <summary>
        /// 取消标记
        /// </summary>
        public CancellationToken Token { get; set; }

        /// <summary>
        /// 取消是否已请求
        /// </summary>
        /// <returns></returns>
        public bool IsCancellationRequested()
        {
            // A default token is never cancelled, so a context built without a token never reports
            // cancellation.
            if (Token.IsCancellationRequested)
            {
                return true;
            }

            return false;
        }
    }
}
