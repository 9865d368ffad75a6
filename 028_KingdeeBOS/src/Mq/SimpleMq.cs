/*
 * Runs one in-process consumer over a concurrent queue. Enqueue wraps each context and payload in
 * an MqMessage. Start launches a main task that takes at most one message per pass, hands it to
 * the supplied action and sleeps 100 ms, plus a watchdog task that restarts the main task if it
 * has finished while the running flag is still set. Stop only clears that flag.
 */
using Kingdee.BOS;
using Kingdee.BOS.Log;
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Kingdee.BOS.Mq
{
    public class SimpleMq<TData>
    {
        private Task mainTask;
        private Task checkTask;
        private ConcurrentQueue<MqMessage<TData>> queue;
        private bool runnig;

        public SimpleMq()
        {
            this.queue = new ConcurrentQueue<MqMessage<TData>>();
        }

        public bool IsRunning
        {
            get
            {
                return runnig;
            }
            set
            {
                runnig = value;
            }
        }

        public void Enqueue(Context ctx, TData data)
        {
            MqMessage<TData> msg = new MqMessage<TData>(ctx, data);
            queue.Enqueue(msg);
        }

        /// <summary>
        /// 启动队列任务
        /// </summary>
        /// <param name="funcProcessData">处理队列的方法</param>
        public void Start(Action<Context, TData> funcProcessData)
        {
            this.StartMainTask(funcProcessData);
            this.StartCheckTask(funcProcessData);
        }

        /// <summary>
        /// 启动执行主任务
        /// </summary>
        private void StartMainTask(Action<Context, TData> funcProcessData)
        {
            // The flag is set before the task starts, so the loop condition holds on its first
            // check.
            this.runnig = true;
            mainTask = new TaskFactory().StartNew(() =>
            {
                while (runnig)
                {
                    try
                    {

                        MqMessage<TData> item;
                        // With the 100 ms sleep after every pass, one main task handles at most
                        // about ten messages a second; an empty queue just sleeps.
                        if (this.queue.TryDequeue(out item))
                        {
                            funcProcessData(item.Context, item.Data);
                        }
                        // 每0.1秒检索一次，如果时间过长，系统数据交互延迟就会比较大；如果过短，CPU又可能一直处于活跃状态；需要找一个合适的时间点。

                        Thread.Sleep(100);


                    }
                    catch (Exception ex)
                    {
                        // A throwing handler skips the sleep, so the loop retries at once; the
                        // failed message was already dequeued and is not processed again.
                        Logger.Error("SimpleMq", "处理消息队列数据异常。", ex);//本身is running为true,还是会循环执行
                    }
                }
            });
        }

        /// <summary>
        /// 启动检查任务
        /// </summary>
        private void StartCheckTask(Action<Context, TData> funcProcessData)
        {
            checkTask = new TaskFactory().StartNew(() =>
            {
                // This loop never exits. Every 10 seconds it starts a new main task if the current
                // one has completed while the queue has not been stopped.
                while (true)
                {
                    // 每10秒检查一次
                    if (runnig && mainTask.IsCompleted)
                    {
                        // Replaces mainTask with a fresh loop over the same handler; after Stop
                        // the flag check keeps this from firing.
                        StartMainTask(funcProcessData);
                    }
                    Thread.Sleep(10000);
                }
            });
        }

        /// <summary>
        /// 停止执行
        /// </summary>
        public void Stop()
        {
            // The main loop ends after its current pass; queued messages stay in the queue and the
            // watchdog keeps polling.
            this.runnig = false;
        }

    }
}
