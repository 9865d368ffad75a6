/*
 * Runs work on background tasks and reports the outcome through an AsynResult callback. The
 * QuequeTask overloads start Run, which turns an exception into an unsuccessful result, so those
 * tasks never fault. AddToQueueTask returns a Task<T> that faults when the work throws, but only
 * after the callback has been told. All callbacks go through Notify, which skips a null callback
 * and only logs one that throws.
 */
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
        /// <summary>
        /// Starts Run on a new task and returns at once; the caller gets no handle to wait on, so
        /// the callback is the only way to learn the outcome.
        /// </summary>
        public static void QuequeTask(Action action, Action<AsynResult> callback)
        {
            Task.Factory.StartNew(() => Run(action, callback));
        }

        /// <summary>
        /// 在ctx所属的上下文中执行的任务，不回调
        /// </summary>
        public static void QuequeTask(Context ctx, Action action)
        {
            QuequeTask(ctx, action, null);
        }

        /// <summary>
        /// 在ctx所属的上下文中执行的任务
        /// </summary>
        public static void QuequeTask(Context ctx, Action action, Action<AsynResult> callback)
        {
            Task.Factory.StartNew(() => Run(action, callback));
        }

        /// <summary>
        /// 有返回值的后台任务：完成后回调，并返回任务（任务异常时该任务为失败状态）；ctx所属的上下文
        /// </summary>
        public static Task<T> AddToQueueTask<T>(Func<T> task, Action<AsynResult> callback, Context ctx)
        {
            return Task.Factory.StartNew(() =>
            {
                T value;
                try
                {
                    value = task();
                }
                catch (Exception ex)
                {
                    // The callback hears of the failure first; the rethrow then leaves the
                    // returned task faulted, so waiting on it or reading Result throws.
                    Notify(callback, AsynResult.CreateUnsuccess(ex));
                    throw;
                }
                Notify(callback, AsynResult.CreateSuccess());
                return value;
            });
        }

        /// <summary>
        /// 异常及其内部异常的消息与堆栈，逐层写入sb
        /// </summary>
        /// <summary>As AddToQueueTask(task, callback, ctx); the started task is also kept in tasks under key (see GetTaskResult).</summary>
        public static Task<T> AddToQueueTask<T, TKey>(Func<T> task, Action<AsynResult> callback, Context ctx, System.Collections.Generic.IDictionary<TKey, Task> tasks, TKey key)
        {
            Task<T> started = AddToQueueTask(task, callback, ctx);
            if (tasks != null)
            {
                // Any task already kept under the same key is overwritten; a null dictionary just
                // skips the storing.
                tasks[key] = started;
            }
            return started;
        }

        /// <summary>The result of the task kept under key (a Task&lt;T&gt;); default(T) when there is none or it is of another kind.</summary>
        public static T GetTaskResult<T, TKey>(System.Collections.Generic.IDictionary<TKey, Task> tasks, TKey key)
        {
            Task task;
            if (tasks == null || !tasks.TryGetValue(key, out task))
            {
                return default(T);
            }
            Task<T> typed = task as Task<T>;
            // Result blocks until the task ends and throws an AggregateException if it faulted; a
            // task with another result type gives default(T), not an error.
            return typed == null ? default(T) : typed.Result;
        }

        /// <summary>
        /// 异常及其内部异常的消息，逐层另起一行写入sb（不含堆栈）
        /// </summary>
        public static void BuildExceptionMessage(Exception ex, System.Text.StringBuilder sb)
        {
            // A line break goes before each level, so an exception with one inner exception adds a
            // newline, the outer message, a newline, then the inner message.
            for (Exception e = ex; e != null && sb != null; e = e.InnerException)
            {
                sb.AppendLine().Append(e.Message);
            }
        }

        public static void BuildExcptionMessageWithStack(Exception ex, System.Text.StringBuilder sb)
        {
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                // Message and stack trace each end with a line break, outermost first; an
                // exception that was never thrown has a null StackTrace and yields an empty line.
                sb.AppendLine(e.Message);
                sb.AppendLine(e.StackTrace);
            }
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
            Notify(callback, result);
        }

        private static void Notify(Action<AsynResult> callback, AsynResult result)
        {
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
