/*
 * Keeps one shared instance per string key and hands them out through ApgaldeRoHelper. The static
 * constructor fills a static concurrent dictionary once, when the type is first used: two
 * AsyncQueueDispatcher instances (the second built with isAsyn true) and a request service created
 * by reflection. ApgaldeRoHelper builds a new ServiceContainer on every call, but all containers
 * read the same static dictionary, so callers always get the same three objects. An unknown key
 * gives null, and the `as` casts in the helper also give null if the stored object does not
 * implement the requested interface.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime;

namespace Kingdee.BOS.Apm
{
    /// <summary>
    /// IOC容器
    /// </summary>
    public class ServiceContainer
    {
        /// <summary>
        /// Assembly-qualified "type, assembly" name that Type.GetType resolves at runtime; if it
        /// cannot be loaded, GetType returns null, CreateInstance throws, and every later use of
        /// ServiceContainer throws TypeInitializationException.
        /// </summary>
        private const string Const_DispatcherRequestServiceType = "Kingdee.BOS.Apm.Client.DispatcherRequestProxy,Kingdee.BOS.Apm.Client";
        private const string Const_DataChangeAnalyzeServiceType = "Kingdee.BOS.Apm.Client.DataChangeAnalyzeService,Kingdee.BOS.Apm.Client";
        /// <summary>
        /// 单例对象容器缓冲
        /// </summary>
        private static ConcurrentDictionary<string, object> interfacesSingleObjs = new ConcurrentDictionary<string, object>();


        /// <summary>
        /// IOC容器静态构造函数: 用于初始化一些单例对象
        /// </summary>
        static ServiceContainer()
        {

            InitSingleObjs();
        }

        private static void InitSingleObjs()
        {

            // The update delegate (key, value) => value returns the existing value, so an already
            // present key keeps its object; on the empty dictionary here each call simply adds.
            interfacesSingleObjs.AddOrUpdate("IDispatcher", new AsyncQueueDispatcher(), (key, value) => value);
            interfacesSingleObjs.AddOrUpdate("IDispatcherSendAsync", new AsyncQueueDispatcher(true), (key, value) => value);
            interfacesSingleObjs.AddOrUpdate("IDispatcherRequestService", Activator.CreateInstance(Type.GetType(Const_DispatcherRequestServiceType)), (key, value) => value);
        }

        /// <summary>
        /// 取单例对象
        /// </summary>
        /// <param name="key">对象类型标识</param>
        /// <returns>具体对象</returns>
        public object GetSingleInst(string key)
        {
            // The class never removes entries, so a key that passes ContainsKey is still present
            // for the indexer.
            if (interfacesSingleObjs.ContainsKey(key))
            {
                return interfacesSingleObjs[key];
            }
            return null;
        }
    }

    /// <summary>
    /// 业务队列派发器类型应用辅助
    /// </summary>
    public class ApgaldeRoHelper
    {

        /// <summary>
        /// 取队列调度器
        /// </summary>
        /// <param name="isAsync">是否异步</param>
        /// <returns>调度器实体对象</returns>
        public static IDispatcher GetQueueDispatcherInst(bool isAsync)
        {
            // true selects the instance built with isAsyn true, whose worker hands batches to
            // SendAsync; false falls back to the synchronous instance.
            if (isAsync)
            {
                return new ServiceContainer().GetSingleInst("IDispatcherSendAsync") as IDispatcher;
            }
            return GetQueueDispatcherInst();
        }

        /// <summary>
        /// 取队列调度器
        /// </summary>
        /// <returns>调度器实体对象</returns>
        public static IDispatcher GetQueueDispatcherInst()
        {
            return new ServiceContainer().GetSingleInst("IDispatcher") as IDispatcher;
        }


        /// <summary>
        /// 能力中心请求服务
        /// </summary>
        /// <returns>调度器请求发送服务</returns>
        public static IDispatcherRequestService GetRequestServiceInst()
        {
            return new ServiceContainer().GetSingleInst("IDispatcherRequestService") as IDispatcherRequestService;
        }
    }
}
