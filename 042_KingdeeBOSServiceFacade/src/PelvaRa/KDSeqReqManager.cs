/*
 * Keeps one KDSeqReqQueue for each non-blank key in a concurrent dictionary, so requests that
 * share a key run one at a time. Put creates or reuses the key's queue and hands it the request.
 * RspReturn clears the queue's running mark when a response arrives, and Next asks the queue to
 * send its oldest waiting request. EnabledSeqReq stores a global on/off flag and the timeout that
 * new queues get. A separate lock-guarded counter and id string hand out request numbers through
 * FetchSeqSeek and GetSeqReqId, and ResetSeqSeek restarts them at zero.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceFacade.PelvaRa
{
    /// <summary>
    /// 具备顺序处理的请求管理者
    /// </summary>
    static class KDSeqReqManager
    {
        /// <summary>
        /// 定义数据队列
        /// </summary>
        private static ConcurrentDictionary<string, KDSeqReqQueue> _serialQueue = new ConcurrentDictionary<string, KDSeqReqQueue>();

        /// <summary>
        /// Caps the retries of the TryAdd loop in Put. idx only grows after a failed TryAdd and the
        /// loop exits when idx reaches 10, so at most 11 TryAdd calls are made before GetOrAdd.
        /// </summary>
        private const int C_LoopLmt = 10;

        private static bool _IsSeqReq = false;

        /// <summary>
        /// Timeout in milliseconds that Put passes to each queue it creates from now on; queues
        /// that already exist keep the value they were built with.
        /// </summary>
        private static int _timeout = KDSeqReqQueue.C_Min_Timeout;

        /// <summary>
        /// Returns false only for a null, empty or whitespace key. Otherwise the request is queued
        /// under that key and true is returned; KDSeqReqQueue.Put sends it at once if the queue is
        /// idle.
        /// </summary>
        public static bool Put(string qkey, RequestState rs)
        {
            bool blRes = false;

            if (String.IsNullOrWhiteSpace(qkey))
                return blRes;

            KDSeqReqQueue sreq = null;

            if (!_serialQueue.TryGetValue(qkey, out sreq))
            {
                // The TryAdd loop stops after C_LoopLmt failures; if another thread added the key
                // first, the stored queue is taken and gets the put.
                sreq = new KDSeqReqQueue(qkey, _timeout);
                int idx = 0;
                while (!_serialQueue.TryAdd(qkey, sreq) && idx++ < C_LoopLmt)
                {
                }
                sreq = _serialQueue.GetOrAdd(qkey, sreq);
            }

            if (sreq != null)
            {
                sreq.Put(rs);
                blRes = true;
            }

            return blRes;
        }

        /// <summary>
        /// Only clears the running mark of the key's queue and does not send anything itself, so a
        /// following Next or Put is what moves the queue on. A blank or unknown key is ignored.
        /// </summary>
        public static void RspReturn(string qkey)
        {
            if (String.IsNullOrWhiteSpace(qkey))
                return;

            KDSeqReqQueue sreq = null;
            if (_serialQueue.TryGetValue(qkey, out sreq) && sreq != null)
            {
                sreq.RspReturn();
            }
        }

        /// <summary>
        /// Sends the oldest waiting request of the key's queue, but only when that queue is not
        /// running. A blank or unknown key does nothing.
        /// </summary>
        public static bool Next(string qkey)
        {
            bool blRes = false;
            if (String.IsNullOrWhiteSpace(qkey))
                return blRes;

            KDSeqReqQueue sreq = null;
            if (_serialQueue.TryGetValue(qkey, out sreq) && sreq != null)
            {
                sreq.Next();
            }

            return blRes;
        }

        /// <summary>
        /// 激活顺序请求处理
        /// </summary>
        /// <param name="enb">是否启用</param>
        public static void EnabledSeqReq(bool enb, int timeout = KDSeqReqQueue.C_Min_Timeout)
        {
            // The flag is only stored here and read back through IsSeqReq; Put does not check it
            // before queuing.
            _IsSeqReq = enb;
            _timeout = timeout; //单位毫秒，最小限制值
        }

        /// <summary>
        /// 获取是否已激活顺序请求处理
        /// </summary>
        /// <returns></returns>
        public static bool IsSeqReq()
        {
            return _IsSeqReq;
        }

        private static object _SeqSeekLock = new object();
        private static long _SeqSeek = C_SeqReqSeek_Init;
        private const long C_SeqReqSeek_Init = 0;
        private static string _seqId = String.Empty;

        /// <summary>
        /// 重置有序请求处理器
        /// </summary>
        /// <param name="enabled"></param>
        /// <param name="seqId"></param>
        private static void ResetSeqSeek(bool enabled, string seqId = "X-WPF-SEQ-REQ")
        {
            // sync_ records whether Monitor.Enter actually took the lock, so the finally block
            // calls Exit only when the lock is held.
            bool sync_ = false;
            try
            {
                System.Threading.Monitor.Enter(_SeqSeekLock, ref sync_);
                // Called without a timeout, so a reset also puts the timeout for new queues back
                // to C_Min_Timeout (5000 ms).
                EnabledSeqReq(enabled);
                _seqId = seqId;
                _SeqSeek = C_SeqReqSeek_Init; //重置
            }
            finally
            {
                if (sync_)
                    System.Threading.Monitor.Exit(_SeqSeekLock);
            }
        }

        /// <summary>
        /// 获取请求标识Id
        /// </summary>
        /// <returns></returns>
        public static string GetSeqReqId()
        {
            return _seqId;
        }

        /// <summary>
        /// 获取请求序号
        /// </summary>
        /// <returns></returns>
        public static long FetchSeqSeek()
        {
            long _oldval = 0;

            bool sync_ = false;
            try
            {
                System.Threading.Monitor.Enter(_SeqSeekLock, ref sync_);
                // Returns the value from before the increment, so after a reset the first call
                // yields 0, the next 1, and so on. The lock keeps two callers from getting the
                // same number.
                _oldval = _SeqSeek;
                _SeqSeek++;
            }
            finally
            {
                if (sync_)
                    System.Threading.Monitor.Exit(_SeqSeekLock);
            }

            return _oldval;
        }
    }
}
