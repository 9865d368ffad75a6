/*
 * Runs export tasks on a pool of background consumer threads that pull from priority queues keyed
 * by the integer value of each task's ExportLevel. The static constructor creates the shared
 * dictionaries and starts the pool. Each EnqueueTask call first resizes the pool to
 * KDConfiguration's ExportQueueConsumerCount, with a minimum of one, and then adds the task to its
 * level's queue. Consumers take from the highest key that has work, run the task's
 * ExecuteExportTask delegate, store any exception on the task and call Finish on every task they
 * dequeue. A thread being removed stops on its next loop once its switch entry is gone.
 */
namespace Kingdee.BOS.NotePrinting.Util
{
    using Kingdee.BOS.Log;
    using Kingdee.BOS.NotePrinting.Model;
    using Kingdee.BOS.Util;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    /// <summary>
    /// 打印导出队列管理
    /// </summary>
    internal sealed class ExportQueueUtil
    {
        // 队列字典,存储对应的优先级
        private static ConcurrentDictionary<int, ConcurrentQueue<ExportTask>> _queueDic;

        // 消费线程集合
        private static List<Thread> _threads;

        //线程开关
        private static ConcurrentDictionary<int, bool> _threadSwitchDic;

        //锁对象
        private static object _lockObj;

        ///<summary>
        /// 静态构造函数
        ///</summary>
        static ExportQueueUtil()
        {
            // All fields are created before ThreadHandler runs, so the first consumers find the
            // switch dictionary and queues ready.
            _queueDic = new ConcurrentDictionary<int, ConcurrentQueue<ExportTask>>();
            _threads = new List<Thread>();
            _threadSwitchDic = new ConcurrentDictionary<int, bool>();
            _lockObj = new object();
            ThreadHandler();
        }

        /// <summary>
        /// 增/删线程
        /// </summary>
        private static void ThreadHandler()
        {
            if (_threads == null)
                _threads = new List<Thread>();

            // A configured count of zero or less, for example 0 or -3, becomes one consumer.
            var needThreadCount = KDConfiguration.Current.ExportQueueConsumerCount;
            if (!(needThreadCount > 0))
            {
                needThreadCount = 1;
            }

            // Checked twice. The compare outside the lock skips locking when the pool already has
            // the right size. The compare inside the lock stops two callers from both resizing.
            if (_threads.Count != needThreadCount)
            {
                lock (_lockObj)
                {
                    if (_threads.Count != needThreadCount)
                    {
                        var diffVal = needThreadCount - _threads.Count;
                        // 增加线程
                        if (diffVal > 0)
                        {
                            int len = diffVal;
                            for (int i = 0; i < len; i++)
                            {
                                Thread thread = new Thread(new ThreadStart(QueueConsumer));
                                thread.IsBackground = true;
                                // The switch is set to true before Start, so the new consumer's
                                // first check lets it run. If Start throws, the thread is not
                                // added to _threads, and the next resize tries again to reach the
                                // count.
                                _threadSwitchDic[thread.ManagedThreadId] = true;
                                try
                                {
                                    thread.Start();
                                    _threads.Add(thread);
                                }
                                catch (Exception ex)
                                {
                                    Logger.Error("BOS", "ExportQueueUtil Thread Start Error!", ex);
                                }
                            }
                        }
                        else
                        {
                            // 减少线程
                            var absDiff = Math.Abs(diffVal);
                            for (int i = 0; i < absDiff; i++)
                            {
                                bool isExist = false;
                                //会在线程下一次循环执行时关闭线程
                                var thread = _threads[0];
                                _threads.Remove(thread);
                                _threadSwitchDic[thread.ManagedThreadId] = false;
                                _threadSwitchDic.TryRemove(thread.ManagedThreadId, out isExist);
                                thread = null;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 创建导出任务
        /// </summary>
        /// <param name="sourceType"></param>
        /// <returns></returns>
        internal static ExportTask CreateExportTask(Kingdee.BOS.Core.NotePrint.ExportSourceType sourceType)
        {
            // Form exports get High, list exports get Normal, and report exports or any other
            // source get Low. The level chooses which queue the task joins.
            ExportTask task = null;
            switch (sourceType)
            {
                //表单导出
                case Kingdee.BOS.Core.NotePrint.ExportSourceType.Export:
                    {
                        task = new ExportTask(ExportLevel.High);
                        break;
                    }
                //列表导出
                case Kingdee.BOS.Core.NotePrint.ExportSourceType.ListExport:
                    {
                        task = new ExportTask(ExportLevel.Normal);
                        break;
                    }
                //报表导出/未知导出类型
                case Kingdee.BOS.Core.NotePrint.ExportSourceType.ReportExport:
                default:
                    {
                        task = new ExportTask(ExportLevel.Low);
                        break;
                    }
            }
            return task;
        }

        /// <summary>
        /// 任务入队
        /// </summary>
        /// <param name="task">导出任务</param>
        internal static void EnqueueTask(ExportTask task)
        {
            if (task == null) return;
            if (_queueDic == null) return;
            // Resizing on each enqueue keeps the pool matched to the configured count whenever
            // work arrives.
            ThreadHandler();
            if (!_queueDic.ContainsKey((int)task.Level))
            {
                // GetOrAdd keeps a single queue per level even if two callers both pass the
                // ContainsKey check.
                _queueDic.GetOrAdd((int)task.Level, new ConcurrentQueue<ExportTask>());
            }
            _queueDic[(int)task.Level].Enqueue(task);
        }

        /// <summary>
        /// 获取任务
        /// </summary>
        /// <returns>导出任务</returns>
        private static ExportTask GetExportTask()
        {
            ExportTask task = null;
            // Keys are sorted from high to low, so a task in a lower-valued queue runs only when
            // every higher queue is empty. For example, with tasks under keys 2 and 0, the key-2
            // task is taken first.
            var keys = _queueDic.Keys.OrderByDescending(k => k).ToArray();
            if (keys != null && keys.Length > 0)
            {
                int keysLen = keys.Length;
                for (int i = 0; i < keysLen; i++)
                {
                    int key = keys[i];
                    var queue = _queueDic[key];
                    if (queue == null || queue.Count == 0)
                        continue;
                    // TryDequeue can still fail if another consumer emptied the queue after the
                    // Count check. The loop then moves on to the next key.
                    if (queue.TryDequeue(out task))
                    {
                        break;
                    }
                }
            }
            return task;
        }

        /// <summary>
        /// 队列消费者
        /// </summary>
        private static void QueueConsumer()
        {
            bool switchFlag = true;
            while (switchFlag)
            {
                ExportTask task = null;
                try
                {
                    int curId = Thread.CurrentThread.ManagedThreadId;
                    // A missing id means ThreadHandler has removed this thread, so it stops.
                    if (_threadSwitchDic.ContainsKey(curId))
                    {
                        switchFlag = _threadSwitchDic[curId];
                    }
                    else
                    {
                        switchFlag = false;
                    }
                    if (!switchFlag)
                        break;//如果是减少线程，即时关闭
                    task = GetExportTask();
                    if (task == null)
                    {
                        // With no work, the thread sleeps one second before polling again.
                        Thread.Sleep(TimeSpan.FromSeconds(1));
                        continue;
                    }
                    // A task without a delegate is logged and skipped, but the finally block still
                    // calls Finish on it.
                    if (task.ExecuteExportTask == null)
                    {
                        Logger.Error("BOS", "ExportQueue.ExecuteExportTask is null");
                        continue;
                    }
                    task.ExecuteExportTask();
                }
                catch (Exception ex)
                {
                    // Exceptions from the task are logged and stored with SetException, and the
                    // consumer loop keeps running.
                    Logger.Error("BOS", "ExportQueue.Execute Error", ex);
                    if (task != null)
                        task.SetException(ex);
                }
                finally
                {
                    // Finish runs for every dequeued task, whether it succeeded, threw or had no
                    // delegate.
                    if (task != null)
                        task.Finish();
                }
            }
        }
    }
}
