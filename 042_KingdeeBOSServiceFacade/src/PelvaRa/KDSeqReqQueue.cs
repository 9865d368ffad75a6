/*
 * Sends queued requests one at a time. Put enqueues a RequestState and tries Next at once. Under a
 * lock, Next dequeues an item only when no earlier request is marked running, sets the mark, and
 * then posts the item outside the lock. RspReturn clears the mark when the response returns, and
 * Next must be called again to continue. If no response comes, the IsRunning getter drops a stale
 * mark once more than the timeout has passed since the mark was last set, provided that timeout is
 * at least C_Min_Timeout.
 */
using System;
using System.Collections.Concurrent;

namespace Kingdee.BOS.ServiceFacade.PelvaRa
{
    /// <summary>
    /// 轻量队列-以串行方式进行调用请求
    /// 作业：串行请求（无法并行），上一个请求应答之前，当前请求只能入队，等待上一个返回，下一个才能被处理。
    /// </summary>
    class KDSeqReqQueue
    {
        #region Configurabled

        public const int C_Min_Timeout = 5000; //最小超时间值

        #endregion

        private bool _IsRunning = false;

        protected bool IsRunning
        {
            get
            {
                // Returns the value read before any reset, so the read that clears a stale mark
                // still reports running and only a later read sees false. Example: with a timeout
                // of 5000 ms and the mark set 6 s ago, 6000 > 5000 clears it. A timeout below 5000
                // never clears it.
                bool locked = _IsRunning;
                if (locked)
                {
                    //增加判断，如果超时没有应答，则进行解锁            
                    var ts = DateTime.Now - this.LastRequestTime;
                    double TotalMSecs = ts.Duration().TotalMilliseconds;
                    if (TotalMSecs > _timeout && _timeout >= KDSeqReqQueue.C_Min_Timeout) ////单位毫秒
                    {
                        //解锁
                        _IsRunning = false;
                    }
                }
                return locked;
            }
            set
            {
                _IsRunning = value;
                // Both setting and clearing restamp the time, so the timeout counts from the last
                // change of the mark.
                LastRequestTime = DateTime.Now;
            }
        }

        public KDSeqReqQueue(string key, int timeout = KDSeqReqQueue.C_Min_Timeout)
        {
            Key = key;
            _timeout = timeout;
        }

        public string Key { get; private set; }

        private int _timeout = KDSeqReqQueue.C_Min_Timeout;
        protected DateTime LastRequestTime = DateTime.Now;
        private ConcurrentQueue<RequestState> _sq = new ConcurrentQueue<RequestState>();
        private readonly object _syncRoot = new object();

        /// <summary>
        /// 请求队列中压入一个请求
        /// </summary>
        /// <param name="rs"></param>
        /// <returns></returns>
        public bool Put(RequestState rs)
        {
            bool blIsPut = false;

            _sq.Enqueue(rs);
            Start();
            blIsPut = true;

            return blIsPut;
        }

        /// <summary>
        /// 队列中真正的请求发生
        /// </summary>
        public void Start()
        {
            Next();
        }

        /// <summary>
        /// 发起后续请求
        /// </summary>
        /// <returns></returns>
        public bool Next()
        {
            bool blIsDq = false;

            RequestState curq = null;
            bool blCanPost;
            lock (_syncRoot)
            {
                // The dequeue only happens after IsRunning and IsEmpty allow it, so an item never
                // leaves the queue without being posted.
                blCanPost = !IsRunning && !_sq.IsEmpty && _sq.TryDequeue(out curq);
                if (blCanPost)
                {
                    IsRunning = true;
                }
            }
            if (blCanPost)
            {
                // Runs outside the lock, so a synchronous DoRepost, which lasts as long as the
                // remote call, does not hold up other Put or Next callers.
                DoPost(curq);
                blIsDq = true;
            }

            return blIsDq;
        }

        /// <summary>
        /// 响应返回
        /// </summary>
        public void RspReturn()
        {
            IsRunning = false;
        }


        /// <summary>
        /// 执行远程请求
        /// </summary>
        /// <returns></returns>
        private static string DoPost(RequestState reqOpt)
        {
            string ret = string.Empty;
            if (reqOpt.DoRepost != null)
            {
                ret = reqOpt.DoRepost(reqOpt.KDRequest);
            }
            else //异步请求
            {
                reqOpt.DoRepostAsync(reqOpt.KDRequest, reqOpt.Callback);
            }

            return ret;
        }
    }
}
