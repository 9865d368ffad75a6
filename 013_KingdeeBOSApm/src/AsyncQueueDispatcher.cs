/*
 * Batches monitoring requests in memory and hands them to the request service on a background
 * thread. Dispatch turns a context into a request through DispatcherContextMapper, or takes a
 * ready list, then enqueues and calls Start. Start launches at most one worker per instance. The
 * worker, DoProcess, moves queued items into a batch list and sends once the batch reaches
 * ApmConfig.APMBatchRecordSize or more than APMBatchInterval seconds have passed since the last
 * send, polling every 10 ms. The batch list and _lastSendTime are touched only on the worker
 * thread. Stop clears the flag, and the worker leaves after its current pass.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Threading;

namespace Kingdee.BOS.Apm
{
    /// <summary>
    /// 调度者
    /// </summary>
    public class AsyncQueueDispatcher : IDispatcher
    {
        /// <summary>
        /// 数据队列
        /// </summary>
        private readonly ConcurrentQueue<IDispatcherRequest> _dispatcherQueue;
        /// <summary>
        /// 请求上下文映射
        /// </summary>
        private DispatcherContextMapper _dispatcherContextMapper;
        /// <summary>
        /// 运行状态标志
        /// </summary>
        private volatile bool _running;  // 这里我们将 _running 声明为 volatile，因为会被线程读写
        /// <summary>
        /// 锁静态对象
        /// </summary>
        private static Object objLock = new Object();
        /// <summary>
        /// 是否异步
        /// </summary>
        private bool _isAsyn = false;

        /// <summary>
        /// Current worker thread; assigned in Start and cleared in DoProcess's finally, both under
        /// objLock, which is static and therefore shared by every dispatcher instance.
        /// </summary>
        Thread _thread;
        /// <summary>
        /// 上次发送时间
        /// </summary>
        DateTime _lastSendTime = DateTime.MinValue;
        /// <summary>
        /// APM请求
        /// </summary>
        List<IDispatcherRequest> requests = new List<IDispatcherRequest>();

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="isAsyn">是否异步</param>
        public AsyncQueueDispatcher(bool isAsyn)
        {
            _dispatcherQueue = new ConcurrentQueue<IDispatcherRequest>();
            _dispatcherContextMapper = new DispatcherContextMapper();
            // _isAsyn only decides whether DoProcess calls SendAsync or Send.
            _isAsyn = isAsyn;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public AsyncQueueDispatcher()
        {
            // Leaves _isAsyn false, so batches go through the synchronous Send path.
            _dispatcherQueue = new ConcurrentQueue<IDispatcherRequest>();
            _dispatcherContextMapper = new DispatcherContextMapper();
        }

        /// <summary>
        ///  派发报文：推送到队列中
        /// </summary>
        /// <param name="dispatcherContext"></param>
        /// <returns></returns>
        public bool Dispatch(IDispatcherContext dispatcherContext)
        {
            if (dispatcherContext == null)
            {
                return false;
            }
            // The mapper returns null for an unsupported MonitorType; the call then returns false
            // and nothing is queued.
            IDispatcherRequest dispatcherRequest = _dispatcherContextMapper.Map(dispatcherContext); ;
            if (dispatcherRequest == null)
            {
                return false;
            }
            _dispatcherQueue.Enqueue(dispatcherRequest);

            // Called on every dispatch; once a worker runs, the unlocked _running check makes this
            // cheap.
            this.Start();
            return true;
        }

        /// <summary>
        /// 派发报文：推送到队列中
        /// </summary>
        /// <param name="dispatcherRequests"></param>
        /// <returns></returns>
        public bool Dispatch(List<IDispatcherRequest> dispatcherRequests)
        {
            if (dispatcherRequests == null)
            {
                return false;
            }
            // Elements are enqueued as they are, null entries included; an empty list still
            // returns true and starts the worker.
            dispatcherRequests.ForEach(r =>
            {
                _dispatcherQueue.Enqueue(r);
            });
            this.Start();

            return true;
        }

        /// <summary>
        /// 启动事务
        /// </summary>
        public void Start()
        {
            // Double-checked start: the outer test skips the lock on the common path, and the
            // inner test stops two racing callers from each starting a thread. The volatile field
            // makes the write visible to them.
            if (!_running)
            {
                lock (objLock)
                {
                    if (!_running)
                    {
                        _running = true;
                        _thread = new Thread(DoProcess);
                        // A background thread does not keep the process alive, so requests still
                        // queued at shutdown are never sent.
                        _thread.IsBackground = true;
                        _thread.Start();
                    }
                }
            }
        }

        /// <summary>
        /// 停止事务
        /// </summary>
        public void Stop()
        {
            // The thread is not joined and queued items stay in the queue; the next Dispatch calls
            // Start, which starts a worker again.
            _running = false;
        }

        /// <summary>
        /// 是否能发送
        /// </summary>
        /// <returns></returns>
        private bool IsCanSend()
        {
            // Example with batch size 100 and interval 5: 100 collected items send at once, and 3
            // items wait until more than 5 s have passed since the last send. Because
            // _lastSendTime starts at MinValue, the first pass is always ready. This returns true
            // even for an empty list, and DoProcess checks Count itself.
            if (requests.Count >= ApmConfig.APMBatchRecordSize)
            {
                return true;
            }

            if (DateTime.Now.Subtract(_lastSendTime).TotalSeconds > ApmConfig.APMBatchInterval)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 事务调度处理
        /// </summary>
        private void DoProcess()
        {
            ApmConfig.Config = null;
            try
            {
                while (_running)
                {
                    IDispatcherRequest request;
                    // Draining stops once the list reaches the batch size, leaving the rest queued
                    // for later passes.
                    while (_dispatcherQueue.TryDequeue(out request))
                    {
                        requests.Add(request);
                        if (requests.Count >= ApmConfig.APMBatchRecordSize)
                        {
                            break;
                        }
                    }
                    if (!IsCanSend())
                    {
                        // Not ready yet, so the collected items stay in the list and the loop
                        // keeps adding to it.
                        Thread.Sleep(10);
                        continue;
                    }
                    if (requests.Count > 0)
                    {
                        try
                        {
                            IDispatcherRequestService dispatcherRequestService = ApgaldeRoHelper.GetRequestServiceInst();
                            // The async branch gives the list to SendAsync without disposing
                            // anything. The sync branch disposes each IDisposable request after
                            // Send, then nulls and clears its slots.
                            if (this._isAsyn)
                            {
                                dispatcherRequestService.SendAsync(requests);
                            }
                            else
                            {
                                dispatcherRequestService.Send(requests);
                                for (int index = 0; index < requests.Count; index++)
                                {
                                    if (requests[index] is IDisposable)
                                    {
                                        ((IDisposable)requests[index]).Dispose();
                                    }
                                    requests[index] = null;
                                }
                                requests.Clear();
                            }
                            // Both branches continue with a new list, so a list already handed to
                            // the service is not reused.
                            requests = new List<IDispatcherRequest>();
                            _lastSendTime = DateTime.Now;
                        }
                        catch
                        {
                            // A failed send drops the batch without a retry, and because
                            // _lastSendTime stays unchanged, the next items are sent on the next
                            // pass.
                            requests = new List<IDispatcherRequest>();
                        }
                    }
                    Thread.Sleep(10);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Clearing _thread also resets _running, so after an exception leaves the loop,
                // Start can start a new worker. A newer worker started in the meantime is left alone.
                lock (objLock)
                {
                    if (_thread == Thread.CurrentThread)
                    {
                        _thread = null;
                        _running = false;
                    }
                }
            }
        }
    }
}
