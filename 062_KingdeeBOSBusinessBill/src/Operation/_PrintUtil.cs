/*
 * Throttles printing per database: a caller enqueues a task into a priority queue keyed by DBId
 * and blocks until a background worker thread starts it or a timeout passes. The worker wakes on
 * each enqueue or at least once a second, drops running tasks that finished or ran past the
 * configured timeout, then starts queued tasks until the configured maximum are running. Bill
 * prints outrank list prints, which outrank background prints, and tasks of equal level go first
 * come, first served. The queue switch, running limit and timeout come from app settings read
 * through a shared cache with randomized expiry.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// Callers receive a PrintTask to wait on and must mark it complete when printing ends, since
    /// its running slot is otherwise freed only by the timeout.
    /// </summary>
    internal class PrintUtil
    {

        private static PrintTask CreatePrintTask(Context ctx)
        {
            // AddPrintTask returns null when ctx is null or queueing is disabled, which here means
            // print at once without waiting.
            var printTask = PrintQueue.AddPrintTask(ctx);

            //立即执行
            if (printTask == null)
            {
                return null;
            }

            // Blocks with no timeout until the worker calls Start on the task.
            printTask.WaitExecute();

            return printTask;
        }

        //timeOutMs: 传入毫秒
        private static bool CreatePrintTaskWithTimeOut(Context ctx, int timeOutMs,
            PrintTaskType printTaskType, out PrintTask printTask)
        {
            printTask = null;

            // The task type's numeric value becomes its priority level, so BillPrint (2) is
            // dequeued ahead of ListPrint (1) and BackgroundPrint (0).
            var pt = PrintQueue.AddPrintTask(ctx, (int)printTaskType);
            //立即执行
            if (pt == null)
            {
                // True with a null task means no queue applies and the caller may print straight
                // away.
                return true;
            }

            // Returns true with the task once the worker starts it within timeOutMs milliseconds.
            if (pt.WaitExecute(timeOutMs))
            {
                printTask = pt;
                return true;
            }

            //超时
            pt.SetComplete(true);
            // The task has just been marked complete, so the worker skips it at dequeue instead of
            // starting it; false tells the caller its wait timed out.
            return false;
        }

        public static bool CreatePrintTaskWithTimeOut(IDynamicFormView view, int timeOutMs, out PrintTask printTask)
        {
            printTask = null;

            // A null view yields false, the same result as a timeout.
            if (view == null)
            {
                return false;
            }

            //单据打印, 列表打印, 点击正常的会传入view (注意:, 打印单据列表方式, 左侧生成单号)
            // 只有调打印服务的接口需要流控(背后创建printView)

            ViewSessionData viewData;

            // 是否启用打印队列
            if (ViewPrintUtils.TryGetValueInSession(view, "NotePrintQueue", out viewData))
            {
                // When the session holds NotePrintQueue and it converts to false, queueing is
                // bypassed and the caller prints at once; if the key is absent the queue is used.
                bool isEnableQueue = ObjectUtils.Object2Bool(viewData.Value, false);
                if (!isEnableQueue)
                {
                    return true;
                }
            }

            // Views that are neither bill nor list views count as background prints, the lowest
            // priority.
            PrintTaskType printTaskType = PrintTaskType.BackgroundPrint;
            if (view is IBillView)
            {
                printTaskType = PrintTaskType.BillPrint;
            }
            else if (view is IListView)
            {
                printTaskType = PrintTaskType.ListPrint;
            }
            return CreatePrintTaskWithTimeOut(view.Context, timeOutMs, printTaskType, out printTask);
        }


        public static int GetQueueSize(Context ctx)
        {
            // Counts only tasks still waiting in the queue, not running ones, and creates the
            // database's queue if it does not exist yet.
            return PrintQueue.GetQueueSize(ctx);
        }

        #region 打印任务

        /// <summary>
        /// Handshake between a waiting caller and the worker: Start releases WaitExecute,
        /// SetComplete releases WaitFinish, and each manual-reset event stays signaled once set.
        /// </summary>
        public class PrintTask : IComparable
        {
            public static PrintTask CreateTask(int level = 0)
            {
                // Each task gets a fresh GUID as TaskId, which keys it in the running-task map.
                return new PrintTask(Guid.NewGuid().ToString(), level);
            }

            private readonly int _level;
            private readonly ManualResetEvent _runCondition;
            private readonly ManualResetEvent _finishcondition;
            private readonly DateTime _createTime;

            //仅能通过CreateTask创建
            private PrintTask(string taskId, int level)
            {
                TaskId = taskId;
                _level = level;
                _runCondition = new ManualResetEvent(false);
                _finishcondition = new ManualResetEvent(false);
                _createTime = DateTime.Now;
            }

            public string TaskId { get; private set; }

            public DateTime? StartTime { get; private set; }

            /// <summary>
            /// Orders tasks for the max-heap: higher level is greater, and at equal level the
            /// earlier-created task is greater, so it leaves first. Example: A created at 10:00:00
            /// and B at 10:00:05 on the same level give A.CompareTo(B) = B.time.CompareTo(A.time) =
            /// 1, so A ranks above B. A null or non-PrintTask argument compares as smaller.
            /// </summary>
            public int CompareTo(object obj)
            {
                var x = obj as PrintTask;
                if (x == null)
                {
                    return 1;
                }

                var levelCmp = _level.CompareTo(x._level);
                if (levelCmp != 0)
                {
                    return levelCmp;
                }

                //创建时间相同(理论不会存在, 原子计算)
                return x._createTime.CompareTo(this._createTime); //大顶堆
            }

            //timeOutMs = -1一直等待
            public bool WaitExecute(int timeOutMs = -1)
            {
                // Waits for Start up to timeOutMs milliseconds; 0 only tests the current state.
                return _runCondition.WaitOne(timeOutMs);
            }

            public void Start()
            {
                // StartTime is set before signaling, so RunTask can measure running time from it.
                StartTime = DateTime.Now;
                _runCondition.Set();
            }

            //timeOutMs = -1一直等待
            public bool WaitFinish(int timeOutMs = -1)
            {
                // WaitFinish(0) serves elsewhere as a non-blocking check for whether the task is
                // done.
                return _finishcondition.WaitOne(timeOutMs);
            }

            public void SetComplete(bool timeOutComplete = false)
            { //超时打印等待不累加队列中
                // Once set, RunTask drops the task from the running set, and a task still queued
                // is skipped at dequeue.
                _finishcondition.Set();
            }
        }

        #endregion


        //线程安全的优先队列
        private class PriorityQueue<T> where T : IComparable
        {
            /// <summary>
            /// Binary heap kept in a list: the node at i has children at 2i+1 and 2i+2, and index 0
            /// holds the greatest element.
            /// </summary>
            private readonly List<T> _vector;

            public PriorityQueue()
            {
                _vector = new List<T>();
            }


            public void Enqueue(T node)
            {
                // Null items are ignored without error.
                if (node == null)
                {
                    return;
                }

                // Enqueue and Dequeue lock the queue instance itself, so the worker and calling
                // threads can use it concurrently.
                lock (this)
                {
                    _vector.Add(node);
                    // The new item starts in the last slot and rises until its parent is not
                    // smaller.
                    SiftUp(this.Size - 1);
                }
            }

            public T Dequeue()
            {
                lock (this)
                {
                    var len = Size;
                    if (len <= 0)
                    {
                        // An empty queue yields default(T), null for PrintTask, which ends the
                        // dequeue loop.
                        return default(T);
                    }

                    var topNode = _vector[0];
                    // The last item moves to the root, the old root is removed from the end, and
                    // the new root sinks to restore order; for [A,B,C] this gives [C,B,A], removes
                    // A, then sifts C down.
                    Swap(0, len - 1);
                    _vector.RemoveAt(len - 1);
                    SiftDown(0);

                    return topNode;
                }
            }

            internal int Size
            {
                get
                {
                    return _vector.Count;
                }
            }

            //0:头节点 n:其他节点
            //parent: (child - 1) >> 1
            private int GetParentIdx(int childNodeIdx)
            {
                if (childNodeIdx <= 0)
                {
                    return -1;
                }

                // Example: child 5 gives (5-1)>>1 = 2, children 1 and 2 both give 0, and the root
                // gets -1.
                return (childNodeIdx - 1) >> 1;
            }

            private int GetLeftChildIdx(int parentNodeIdx)
            {
                // Example: parent 2 has left child 5 and right child 6.
                return (parentNodeIdx << 1) + 1;
            }

            private int GetRightChildIdx(int parentNodeIdx)
            {
                return (parentNodeIdx << 1) + 2;
            }

            private void Swap(int lhs, int rhs)
            {
                if (lhs == rhs)
                {
                    return;
                }

                var temp = _vector[lhs];
                _vector[lhs] = _vector[rhs];
                _vector[rhs] = temp;
            }

            //逐级下降
            //当降到子节点都小于当前节点
            //则完成
            private void SiftDown(int nodeIdx)
            {
                //下标关系：parent小于子节点下标
                var left = GetLeftChildIdx(nodeIdx);
                // Either child index may lie past the end, so each is checked against Size before
                // use.
                var right = GetRightChildIdx(nodeIdx);

                // 如果子节点合法且大于当前节点，则替换当前节点为大的子节点
                // 理论要大于，否则会破环完全二叉树，采用此种实现应保证有足够的判断
                var swapNode = nodeIdx;
                // swapNode tracks the largest of the node and its existing children, so the right
                // child must beat the larger of the node and the left child.
                if (left < Size)
                {
                    var cmpRsp = _vector[swapNode];
                    if (cmpRsp.CompareTo(_vector[left]) < 0) //注意 x.CompareTo
                    {
                        swapNode = left;
                    }
                }

                if (right < Size)
                {
                    if (_vector[swapNode].CompareTo(_vector[right]) < 0)
                    {
                        swapNode = right;
                    }
                }

                // 如果swapNode<>nodeIdx, 标示发生了置换
                if (swapNode != nodeIdx)
                {
                    Swap(nodeIdx, swapNode);
                    // Recurses into the child's position until neither child is greater or the
                    // node is a leaf.
                    SiftDown(swapNode);//递归下升
                }
            }

            //上浮，逐级上升，直到找到合适插入位置为止

            private void SiftUp(int nodeIdx)
            {
                var child = nodeIdx;
                while (true)
                {
                    var parentIdx = GetParentIdx(child);
                    //到达root节点
                    if (parentIdx < 0)
                    {
                        return;
                    }

                    // Stops once the parent is greater or equal, so an equal item does not pass
                    // its parent.
                    if (_vector[parentIdx].CompareTo(_vector[child]) >= 0)
                    {
                        return;
                    }

                    Swap(parentIdx, child);
                    child = parentIdx;
                }
            }
        }

        //打印队列
        private class PrintQueue
        {
            /// <summary>
            /// One PrintQueue per database id, shared by every caller in the process.
            /// </summary>
            private static readonly ConcurrentDictionary<string, PrintQueue> DbPrintQueue;
            private static Thread thread;
            private static readonly AutoResetEvent Condition;
            /// <summary>
            /// Process-wide switch set once in the static constructor; when false EnqueueTask never
            /// queues.
            /// </summary>
            private static bool EnableQueue;

            static PrintQueue()
            {
                DbPrintQueue = new ConcurrentDictionary<string, PrintQueue>();
                // Auto-reset, so one Set wakes a single wait of the worker and then clears.
                Condition = new AutoResetEvent(false); //关闭墙
                EnableQueue = true;

                // When the AutomationTest app setting is present and converts to true, queueing is
                // disabled for the process.
                var enableQueueCfgVal = KDConfiguration.Current.CommonConfiguration.AppSettings.Settings["AutomationTest"];
                if (enableQueueCfgVal != null)
                {
                    var val = ObjectUtils.Object2Bool(enableQueueCfgVal.Value, false);
                    EnableQueue = !val;
                }

                //启动工作线程
                thread = new Thread(x =>
                {
                    while (true)
                    {
                        // Returns on an enqueue signal or after one second, so running tasks are
                        // checked for completion and timeout at least once a second even with no
                        // new work.
                        Condition.WaitOne(TimeSpan.FromSeconds(1)); //Maximum wait 1sec

                        // Walks every database's queue in turn on this single worker thread.
                        foreach (var printQueueSet in DbPrintQueue)
                        {
                            if (printQueueSet.Value == null)
                            {
                                continue;
                            }

                            // An exception from one database's queue is logged and the loop moves
                            // on, so the worker keeps running.
                            try
                            {
                                //wait task end or extron by timeout
                                printQueueSet.Value.RunTask();
                            }
                            catch (Exception exp)
                            {
                                Log.Logger.Error("PrintQueue.Execute",
                                        string.Format("Error Dbid {0}, ErrMsg:{1}", printQueueSet.Key, exp.Message), exp);
                            }
                        }
                    }
                });

                // Started from the static constructor, so the worker exists from the first use of
                // PrintQueue.
                thread.Start();
            }


            public static PrintTask AddPrintTask(Context ctx, int level = 0)
            {
                //polling thread
                if (ctx == null)
                {
                    // A null context yields no task, which callers treat as print at once.
                    return null;
                }

                //正常情况下同一个ctx调用
                DbPrintQueue.AddOrUpdate(ctx.DBId,
                    x => new PrintQueue(ctx),
                    (k, v) => v);
                // The preceding AddOrUpdate keeps any existing queue because the update delegate
                // returns v, so one queue per DBId is reused.
                var printTask = PrintTask.CreateTask(level);
                // Returns null instead of the task when queueing is disabled.
                return DbPrintQueue[ctx.DBId].EnqueueTask(printTask);
            }

            //资源中心仅通过GetSysService来获得单据资源, 未处理资源中心特殊情况(测试通过)
            public static int GetQueueSize(Context ctx)
            {
                if (ctx == null)
                {
                    return 0;
                }

                //正常情况下同一个ctx调用
                DbPrintQueue.AddOrUpdate(ctx.DBId,
                    x => new PrintQueue(ctx),
                    (k, v) => v);

                return DbPrintQueue[ctx.DBId]._printPriorityQueue.Size;
            }

            private readonly Context _ctx;
            private readonly PriorityQueue<PrintTask> _printPriorityQueue;
            private readonly ConcurrentDictionary<string, PrintTask> _runningTask;
            private readonly PrintConfigBase _config;

            private PrintQueue(Context ctx)
            {
                _ctx = ctx;
                // Every database queue reads the shared system-level PrintCommonConfig, not a
                // per-database config.
                _config = PrintCommonConfig.Config;
                _printPriorityQueue = new PriorityQueue<PrintTask>();
                _runningTask = new ConcurrentDictionary<string, PrintTask>();
            }


            private PrintTask EnqueueTask(PrintTask task)
            {
                // Both the process switch and the configured EnableQueue must be on;
                // PrintCommonConfig defaults EnableQueue to false, so queueing stays off unless
                // the EnablePrintQueue app setting enables it.
                if (task == null || !EnableQueue || !_config.EnableQueue)
                {
                    return null;
                }
                // The worker is signaled right after enqueueing, so it does not wait out its
                // one-second poll.
                _printPriorityQueue.Enqueue(task);
                // set condition
                Condition.Set();
                return task;
            }

            private PrintTask TryDequeueTaskAndRun()
            {
                PrintTask printTask;
                do
                {
                    // Skips tasks already complete, such as ones whose callers timed out while
                    // waiting, until it finds one to start or the queue is empty.
                    printTask = _printPriorityQueue.Dequeue();
                    if (printTask == null)
                    {
                        return null;
                    }

                } while (printTask.WaitFinish(0));

                // Start releases the caller blocked in WaitExecute.
                printTask.Start();
                // Registering in _runningTask makes the task count toward MaxRunningCnt until it
                // is removed.
                _runningTask.AddOrUpdate(printTask.TaskId, printTask, (k, v) => printTask);
                return printTask;
            }

            //避免重复进入
            private void RunTask()
            {
                // Limits are read on every pass, so a changed cached value takes effect within
                // about a second.
                var timeOutSecs = _config.RunningTimeOutSec;
                var maxRunning = _config.MaxRunningCnt;

                // The lock keeps two passes over the same database queue from overlapping.
                lock (this)
                {
                    var needRemoveIdx = new List<string>();
                    foreach (var runningPrintTask in _runningTask)
                    {
                        //正常完成的, 踢出
                        if (runningPrintTask.Value.WaitFinish(0))
                        {
                            // Finished tasks free their slot.
                            needRemoveIdx.Add(runningPrintTask.Key);
                        }
                        else
                        {
                            //超时的,踢出
                            if (runningPrintTask.Value.StartTime == null)
                            {
                                //此时的printTask已经Push到runningTask,意味着可以立即打印,所以此处是一个异常
                                needRemoveIdx.Add(runningPrintTask.Key);
                                // A registered task without StartTime is removed and marked
                                // complete.
                                runningPrintTask.Value.SetComplete(true);
                            }
                            else
                            {
                                //已经判断是否有运行中，此处与PrintDispatcher.PrintFinish形成竞争条件

                                var t = (DateTime.Now - runningPrintTask.Value.StartTime.Value);
                                // Example: with the default 60 seconds, a task started at 10:00:00
                                // is evicted on the first pass at or after 10:01:00 and marked
                                // complete, freeing its slot whether or not its caller has
                                // finished.
                                if (t.TotalSeconds >= timeOutSecs)
                                {
                                    needRemoveIdx.Add(runningPrintTask.Key);
                                    //避免这里先调完成
                                    runningPrintTask.Value.SetComplete(true);
                                }
                            }

                        }
                    }

                    foreach (var printTaskKey in needRemoveIdx)
                    {
                        PrintTask removedPrintTask;
                        // Keys are collected during the scan and removed only after it.
                        _runningTask.TryRemove(printTaskKey, out removedPrintTask);
                    }

                    //get and run while less than maxRunning
                    var runningTaskCount = _runningTask.Count;
                    // Example: MaxRunningCnt 4 with one task still running after cleanup starts at
                    // most three queued tasks this pass, fewer if the queue empties.
                    while (runningTaskCount < maxRunning)
                    {
                        var task = TryDequeueTaskAndRun();
                        //no task
                        if (task == null)
                        {
                            break;
                        }
                        runningTaskCount++;
                    }
                }
            }
        }


        //打印队列流控配置
        private abstract class PrintConfigBase
        {
            /// <summary>
            /// Settings shared by both config sources; subclasses supply values and fall back to
            /// the defaults below.
            /// </summary>
            public abstract bool EnableQueue { get; }

            public abstract int MaxRunningCnt { get; }

            public abstract int RunningTimeOutSec { get; }


            /// <summary>
            /// Queueing is off unless a config source enables it.
            /// </summary>
            protected static bool Default_EnableQueue = false;

            //默认最多运行4个线程
            protected static int Default_MaxRunningCnt = 4;

            //默认1分钟超时
            protected static int Default_TimeOutSec = 60;
        }

        //按表单进行打印流控
        private class PrintConfig : PrintConfigBase
        {
            /// <summary>
            /// Per-context settings read from the BOS_PlatformConfig system parameter and cached
            /// under the context's area key in this region.
            /// </summary>
            private const string RegionKey = "PrintUtil.PrintConfig";
            private const string PropKey_FPrintQueue = "FPrintQueueVal";
            private const string PropKey_FPrintMaxRunningCnt = "FPrintMaxRunningCnt";
            private const string PropKey_FPrintTimeOutSec = "FPrintTimeOutSec";

            private readonly Context _ctx;

            public PrintConfig(Context ctx)
            {
                _ctx = ctx;
            }


            public override bool EnableQueue
            {
                get
                {
                    return ObjectUtils.Object2Bool(GetPropValue(PropKey_FPrintQueue), Default_EnableQueue);
                }
            }

            public override int MaxRunningCnt
            {
                get
                {
                    return ObjectUtils.Object2Int(GetPropValue(PropKey_FPrintMaxRunningCnt), Default_MaxRunningCnt);
                }
            }

            public override int RunningTimeOutSec
            {
                get
                {
                    return ObjectUtils.Object2Int(GetPropValue(PropKey_FPrintTimeOutSec), Default_TimeOutSec);
                }
            }

            /// <summary>
            /// A cache miss loads the platform config, which refreshes all three values at once.
            /// </summary>
            private object GetPropValue(string propKey)
            {
                //系统参数会缓存同样的环境
                var val = CacheUtil.GetCache(_ctx.GetAreaCacheKey(), RegionKey, propKey);
                if (val == null)
                {
                    val = LoadBosPlatformConfig(propKey);
                }

                return val;
            }

            private object LoadBosPlatformConfig(string propKey)
            {
                object retVal = null;

                // A null result or a missing property leaves the default for that value.
                var dyBosPlatformConfig = SystemParameterServiceHelper.Load(_ctx,
                   0L, 0L, "BOS_PlatformConfig", 0L, true);

                //EnableQueue
                {
                    var enableQueue = Default_EnableQueue;
                    //from platformConfig
                    if (dyBosPlatformConfig != null && dyBosPlatformConfig.DynamicObjectType.Properties.ContainsKey(PropKey_FPrintQueue))
                    {
                        // The stored flag is inverted: 1 means the queue is disabled and any other
                        // value enables it, so a stored 0 gives true.
                        enableQueue = ObjectUtils.Object2Int(dyBosPlatformConfig[PropKey_FPrintQueue], 0) == 1 ? false : true;
                    }

                    // Each value is cached whichever key was requested, so one load serves later
                    // reads of all three.
                    CacheUtil.SetCache(_ctx.GetAreaCacheKey(), RegionKey, PropKey_FPrintQueue, enableQueue);
                    if (StringUtils.EqualsIgnoreCase(propKey, PropKey_FPrintQueue))
                    {
                        retVal = enableQueue;
                    }
                }

                {
                    var maxRunning = Default_MaxRunningCnt;
                    //from platformConfig
                    if (dyBosPlatformConfig != null && dyBosPlatformConfig.DynamicObjectType.Properties.ContainsKey(PropKey_FPrintMaxRunningCnt))
                    {
                        maxRunning = ObjectUtils.Object2Int(dyBosPlatformConfig[PropKey_FPrintMaxRunningCnt], Default_MaxRunningCnt);
                        // Zero or negative values fall back to the default, so a stored 0 becomes
                        // 4.
                        maxRunning = CheckValForce(maxRunning, Default_MaxRunningCnt);
                    }

                    CacheUtil.SetCache(_ctx.GetAreaCacheKey(), RegionKey, PropKey_FPrintMaxRunningCnt, maxRunning);
                    if (StringUtils.EqualsIgnoreCase(propKey, PropKey_FPrintMaxRunningCnt))
                    {
                        retVal = maxRunning;
                    }
                }


                {
                    var timeoutSec = Default_TimeOutSec;
                    //from platformConfig
                    if (dyBosPlatformConfig != null && dyBosPlatformConfig.DynamicObjectType.Properties.ContainsKey(PropKey_FPrintTimeOutSec))
                    {
                        timeoutSec = ObjectUtils.Object2Int(dyBosPlatformConfig[PropKey_FPrintTimeOutSec], Default_TimeOutSec);
                        // Same rule for the timeout: a stored -10 becomes 60 seconds.
                        timeoutSec = CheckValForce(timeoutSec, Default_TimeOutSec);
                    }

                    CacheUtil.SetCache(_ctx.GetAreaCacheKey(), RegionKey, PropKey_FPrintTimeOutSec, timeoutSec);
                    if (StringUtils.EqualsIgnoreCase(propKey, PropKey_FPrintTimeOutSec))
                    {
                        retVal = timeoutSec;
                    }
                }

                // Null when propKey matches none of the three keys, which the property getters
                // turn into their default.
                return retVal;
            }

            /// <summary>
            /// Returns defaultVal for any value of 0 or less and the value unchanged otherwise.
            /// </summary>
            private int CheckValForce(int retVal, int defaultVal)
            {
                if (retVal <= 0)
                {
                    return defaultVal;
                }

                return retVal;
            }


        }

        //通用的系统级别的配置
        private class PrintCommonConfig : PrintConfigBase
        {
            /// <summary>
            /// Process-wide settings read from app settings under these keys and cached through
            /// PrintCommonCache.
            /// </summary>
            private const string PropKey_FPrintQueue = "EnablePrintQueue";
            private const string PropKey_FPrintMaxRunningCnt = "PrintMaxRunningCnt";
            private const string PropKey_FPrintTimeOutSec = "PrintTimeOutSec";

            public static readonly PrintCommonConfig Config;

            private PrintCommonCache _cache;

            static PrintCommonConfig()
            {
                // Created once in the static constructor and used by every PrintQueue.
                Config = new PrintCommonConfig();
            }

            private PrintCommonConfig()
            {
                _cache = PrintCommonCache.Impl;
                // Reading each property once fills the cache when the config is first used.
                _ = EnableQueue;
                _ = MaxRunningCnt;
                _ = RunningTimeOutSec;
            }

            public override bool EnableQueue
            {
                get
                {
                    return ObjectUtils.Object2Bool(GetConfigValueWithValue(PropKey_FPrintQueue, Default_EnableQueue), Default_EnableQueue);
                }
            }

            public override int MaxRunningCnt
            {
                get
                {
                    return ObjectUtils.Object2Int(GetConfigValueWithValue(PropKey_FPrintMaxRunningCnt, Default_MaxRunningCnt), Default_MaxRunningCnt);
                }
            }

            public override int RunningTimeOutSec
            {
                get
                {
                    return ObjectUtils.Object2Int(GetConfigValueWithValue(PropKey_FPrintTimeOutSec, Default_TimeOutSec), Default_TimeOutSec);
                }
            }

            private object GetConfigValueWithValue(string propKey, object defaultVal)
            {
                // The loaded value is cached with a random lifetime, so a changed app setting is
                // seen only after its entry expires.
                return _cache.GetParameterValue(propKey, x =>
                {
                    return GetConfigValue(propKey, defaultVal);
                });
            }

            private object GetConfigValue(string propKey, object defaultValue)
            {
                // from app.config
                var enableQueueCfgVal = KDConfiguration.Current.CommonConfiguration.AppSettings.Settings[propKey];
                // A present app setting is returned as its raw string value; a missing one gives
                // the default.
                if(enableQueueCfgVal != null)
                {
                    return enableQueueCfgVal.Value;
                }

                return defaultValue;
            }
        }

        /// <summary>
        /// The numeric values serve as priority levels; higher levels are dequeued first.
        /// </summary>
        private enum PrintTaskType
        {
            BackgroundPrint = 0,
            ListPrint = 1,
            BillPrint = 2,
        }

    }

    /// <summary>
    /// Cache helper: subclasses choose the area and region keys, and values are loaded on a miss
    /// and stored with a random lifetime.
    /// </summary>
    internal abstract class PrintCacheConfig
    {
        private static readonly Random Random;

        static PrintCacheConfig()
        {
            // Seeded with the low 16 bits of the current tick count.
            Random = new Random((int)DateTime.Now.Ticks & 0xffff);
        }

        //避免所有进程同事失效



        //通用系统级别缓存
        protected abstract string AreaKey { get; }

        protected abstract string RegionKey { get; }


        //得到参数信息, 并更新到缓存
        public object GetParameterValue(string paramKey, Func<string, object> getValueFunc)
        {
            object paramVal = null;

            paramVal = CacheUtil.GetCache(AreaKey, RegionKey, paramKey);

            // A null cached value counts as a miss, so the loader runs again.
            if(paramVal == null)
            {
                paramVal = getValueFunc(paramKey);
                CacheUtil.SetCache(AreaKey, RegionKey, paramKey, paramVal, GetRandomTimeSpan());
            }

            return paramVal;
        }


        private TimeSpan GetRandomTimeSpan()
        {
            // The upper bound of Random.Next is exclusive, so lifetimes range from 20 to 59 whole
            // minutes.
            var randTick = Random.Next(20, 60);
            return TimeSpan.FromMinutes(randTick);
        }

    }
    /// <summary>
    /// Cache scoped to a context's area key, using the same region name as PrintConfig.
    /// </summary>
    internal class PrintSystemCache : PrintCacheConfig
    {
        private const string CRegionKey = "PrintUtil.PrintConfig";

        private readonly Context _ctx;
        public PrintSystemCache(Context ctx)
        {
            _ctx = ctx;
        }

        protected override string AreaKey
        {
            get
            {
                return _ctx.GetAreaCacheKey();
            }
        }

        protected override string RegionKey
        {
            get
            {
                return CRegionKey;
            }
        }

        /// <summary>
        /// Converts the cached FEnablePersistent entry, with false if it cannot be converted; on a
        /// miss the value is computed from the platform config.
        /// </summary>
        public bool EnablePersistent()
        {
            return ObjectUtils.Object2Bool(GetParameterValue("FEnablePersistent", x =>
            {
                //当取不到, 则返回开启
                return EnablePersistentInner();
            }), false);
        }

        private bool EnablePersistentInner()
        {
            var dyBosPlatformConfig = SystemParameterServiceHelper.Load(_ctx,
                0L, 0L, "BOS_PlatformConfig", 0L, true);
            // A missing platform config or a missing FDisablePersistent property means persistence
            // is on; otherwise the stored disable flag is inverted.
            if (dyBosPlatformConfig == null)
            {
                return true;
            }

            if (!dyBosPlatformConfig.DynamicObjectType.Properties.ContainsKey("FDisablePersistent"))
            {
                return true;
            }

            var disable = ObjectUtils.Object2Bool(dyBosPlatformConfig["FDisablePersistent"], false);
            return !disable;
        }
    }

    /// <summary>
    /// One constant serves as both area and region, so entries do not depend on any context; Impl
    /// is the only instance since the constructor is private.
    /// </summary>
    internal class PrintCommonCache : PrintCacheConfig
    {
        private const string CRegionKey = "PrintUtil.PrintCommonConfig";

        private PrintCommonCache()
        {
        }
        protected override string AreaKey
        {
            get
            {
                return CRegionKey;
            }
        }

        protected override string RegionKey
        {
            get
            {
                return CRegionKey;
            }
        }

        public static PrintCommonCache Impl = new PrintCommonCache();

    }
}
