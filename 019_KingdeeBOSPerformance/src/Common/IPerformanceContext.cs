using System;
using System.Threading;

namespace Kingdee.BOS.Performance.Common
{
    /// <summary>
    /// Per-call context read by the transactions and events. Its DatabaseType value decides the
    /// date syntax in every generated INSERT.
    /// </summary>
    public interface IPerformanceContext
    {
        /// <summary>
        /// 当前线程
        /// </summary>
        Thread CurrentThread { get; }
        /// <summary>
        /// 当前用户的交互事务ID。
        /// 登录的时候是空值，单据加载的时候是首个RPC的Id，保存时是保存时首个RPC的Id
        /// </summary>
        String UserTransactionId { get; set; }

        /// <summary>
        /// 当前线程的用户名
        /// </summary>
        String UserName { get; set; }

        /// <summary>
        /// 当前客户端数据中心
        /// </summary>
        String DataCenterName { get; set; }

        /// <summary>
        /// 当前服务端服务器名称
        /// </summary>
        String CurrentServerName { get; set; }

        /// <summary>
        /// 当前功能模块名称
        /// </summary>
        String ModuleName { get; set; }

        /// <summary>
        /// 当前的调用方法的名称
        /// </summary>
        String CallerName { get; set; }

        /// <summary>
        /// 当前事务的CallStack
        /// </summary>
        string CallStack { get; set; }

        /// <summary>
        /// 当前配置的DBID
        /// </summary>
        String DBId { get; set; }
        /// <summary>
        /// 当前发起方的Ip地址
        /// </summary>
        String IpAddress { get; set; }
        /// <summary>
        /// 当前发起方的主机名
        /// </summary>
        String ComputerName { get; set; }

        /// <summary>
        /// 记录当前服务器链接的数据库类型
        /// </summary>
        Int32 DatabaseType { get; set; }

    }
    /// <summary>
    /// 事务参数的采集方式
    /// </summary>
    public enum PerfArgsCollectionType
    {
        /// <summary>
        /// 基础平台的AOP拦截方式取得
        /// </summary>
        InterceptByAOP,
        /// <summary>
        /// 应用开发平台的直接调用进程方式采集
        /// </summary>
        CallDirectly,
        /// <summary>
        /// Httpmodule拦截请求的方式采集性能事务
        /// </summary>
        InterceptByHttpModule,
        /// <summary>
        /// 未知类型
        /// </summary>
        Unknown
    }
    public enum PerformanceExceptionType
    {
        /// <summary>
        /// 错误信息，会弹出消息框提示用户
        /// </summary>
        Error,
        /// <summary>
        /// 警告信息，可能不会影响到最基本的使用
        /// </summary>
        Warning,
        /// <summary>
        /// 提示信息，不弹出提示框
        /// </summary>
        Information
    }
}
