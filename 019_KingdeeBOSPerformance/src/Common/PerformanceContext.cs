/*
 * Carries per-call identity and environment data (user, data center, server, module, database,
 * client address) that callers attach to performance transactions and events. The Create factories
 * set the collection type, the creating thread and the machine name; everything else is filled in
 * later through setters. The thread and the parameters object are excluded from serialization, so
 * a deserialized copy returns null for CurrentThread and Parameters.
 */
using System;
using System.Threading;

namespace Kingdee.BOS.Performance.Common
{
    /// <summary>
    /// 事务和事件的运行上下文，由调用方创建后传给事务、事件及登录等服务
    /// </summary>
    [Serializable]
    public class PerformanceContext : IPerformanceContext
    {
        [NonSerialized]
        private Thread _currentThread;

        [NonSerialized]
        private object _parameters;

        /// <summary>
        /// 创建直接调用方式采集的上下文
        /// </summary>
        public static PerformanceContext Create()
        {
            // Defaults to CallDirectly when the caller names no collection type.
            return Create(PerfArgsCollectionType.CallDirectly);
        }

        /// <summary>
        /// 创建指定采集方式的上下文，记录当前线程和服务器名称
        /// </summary>
        public static PerformanceContext Create(PerfArgsCollectionType collectionType)
        {
            var ctx = new PerformanceContext();
            ctx.CollectionType = collectionType;
            // Records the thread that called Create, so CurrentThread still returns this thread
            // when the context is read from another thread.
            ctx._currentThread = Thread.CurrentThread;
            // Defaults to the local machine name; callers can overwrite it through the setter.
            ctx.CurrentServerName = Environment.MachineName;
            return ctx;
        }

        public Thread CurrentThread { get { return _currentThread; } }

        public String UserTransactionId { get; set; }

        public String UserName { get; set; }

        public String DataCenterName { get; set; }

        public String CurrentServerName { get; set; }

        public String ModuleName { get; set; }

        public String CallerName { get; set; }

        public string CallStack { get; set; }

        public String DBId { get; set; }

        public String IpAddress { get; set; }

        public String ComputerName { get; set; }

        public Int32 DatabaseType { get; set; }

        /// <summary>
        /// 当前用户的组织
        /// </summary>
        public String OU { get; set; }

        /// <summary>
        /// 事务参数的采集方式
        /// </summary>
        public PerfArgsCollectionType CollectionType { get; set; }

        /// <summary>
        /// 采集方式对应的参数（如 RpcPerfEventParameters），由 PerfExtractorFactory 解析
        /// </summary>
        public object Parameters { get { return _parameters; } set { _parameters = value; } }
    }
}
