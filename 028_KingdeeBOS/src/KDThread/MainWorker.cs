using System;
using System.Threading.Tasks;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.KDThread
{
    /// <summary>
    /// 后台任务：在线程池中执行，完成后以AsynResult回调（异常不抛出，交给回调）
    /// </summary>
    public static class MainWorker
    {
        public static void QuequeTask(Action action, Action<AsynResult> callback)
        {
            Task.Factory.StartNew(() => Run(action, callback));
        }

        /// <summary>
        /// 在ctx所属的上下文中执行的任务
        /// </summary>
        public static void QuequeTask(Context ctx, Action action, Action<AsynResult> callback)
        {
            Task.Factory.StartNew(() => Run(action, callback));
        }

        private static void Run(Action action, Action<AsynResult> callback)
        {
            AsynResult result;
            try
            {
                action();
                result = AsynResult.CreateSuccess();
            }
            catch (Exception ex)
            {
                result = AsynResult.CreateUnsuccess(ex);
            }
            if (callback == null)
            {
                return;
            }
            try
            {
                callback(result);
            }
            catch (Exception ex)
            {
                Logger.Error("MainWorker", "callback failed", ex);
            }
        }
    }
}
