/*
 * Holds open trace contexts keyed by record id. One background thread dispatches any context
 * running for more than 5 seconds, so long calls are reported before they end. FinishApmLog later
 * pops the id, and a missing entry tells it the record was already sent.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Kingdee.BOS.Apm
{
    [Serializable()]
    internal class ApmTaskWatcher
    {
        private readonly Dictionary<int,int> _dictRequestCountCheck= new Dictionary<int, int>
        {
            {5000,0},
            {6000,50},
            {7000,100}
        };
        private static readonly ConcurrentDictionary<string, DispatcherSegmentContext> _waitProcessData = new ConcurrentDictionary<string, DispatcherSegmentContext>();

        private static readonly ConcurrentDictionary<string, int> _dictRequestCount = new ConcurrentDictionary<string, int>();

        private static readonly object _objLock = new object();
        private static bool _isRunning = false;
        private static Thread _checkThread;

        /// <summary>
        /// Checks the flag again under the lock, so concurrent first calls start only one thread;
        /// as a background thread, it does not keep the process alive.
        /// </summary>
        public static void StartCheckThread()
        {
            if (_isRunning) return;
             
            bool lockTaken = false;
            try
            {
                Monitor.Enter(_objLock, ref lockTaken);
                if (_isRunning) return;
                _checkThread = new Thread(ProcessTimeOutData);
                _checkThread.IsBackground = true;
                _checkThread.Start();
                _isRunning=true;
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(_objLock);
            }
        }

        private static void ProcessTimeOutData()
        {
            try
            {
                IDispatcher dispatcher = ApgaldeRoHelper.GetQueueDispatcherInst();
                while (true)
                {
                    // Collector-owned contexts are skipped. A context begun at 0 s is sent on the
                    // first pass after 5 s, so no later than about 10 s.
                    var list = _waitProcessData.Values.Where(a => DateTime.Now.Subtract(a.MonitorData.BeginTime).TotalMilliseconds > 5000 && !a.MonitorData.IsHasApmCollecter).ToList();

                    foreach (DispatcherSegmentContext ctx in list)
                    {
                        dispatcher.Dispatch(ctx);
                        _waitProcessData.TryRemove(ctx.MonitorData.FID, out var remove);
                    }
                    Thread.Sleep(5000);
                }
            }
            catch (Exception ex)
            {
            }
        }

        public static void AddTask(DispatcherSegmentContext ctxDispatcher)
        {
            // Stores the context by record id, replacing any entry with the same id.
            _waitProcessData[ctxDispatcher.MonitorData.FID] = ctxDispatcher;
        }

        /// <summary>
        /// Returns null when the id is absent.
        /// </summary>
        public static DispatcherSegmentContext TryPopTask(string monitorDataId)
        {
            DispatcherSegmentContext ctx;
            _waitProcessData.TryRemove(monitorDataId, out ctx);
            return ctx;
        }
    }
}
