/*
 * Holds the per-thread tracing settings plus process-wide tables that decide whether calls are
 * traced and which finished records are kept. Config is thread-static, so each thread sees only
 * the copy InitConfig stored on that thread. IsOpenApm, the interceptors, ApmWatcher and
 * ApmDataProcess all read that copy. Page trace ids and per database-user MonitorPara thresholds
 * live in shared static dictionaries keyed by strings joined with underscores. ApmProxyHelper
 * checks IsOpenApm to choose between a Castle class proxy with an APM interceptor and a plain
 * instance.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Kingdee.BOS.Apm
{
    [Serializable()]
    public class ApmConfig
    {
        public static int APMBatchRecordSize = 50;
        public static int APMBatchInterval = 10;

        public IDbInfo DbInfo;
        public string RequestId;
        public string PageId;
        public string FormId;
        public string FormName;
        public string OperateName;
        public long OperateId;
        /// <summary>
        /// 是否过滤日志
        /// </summary>
        public bool FilterLog;

        /// <summary>
        /// 是否启用应用性能跟踪
        /// </summary>
        public bool EnableApmTrace;

        /// <summary>
        /// Has no initializer, so every thread starts with null until InitConfig runs on it. While
        /// it is null, IsOpenApm is false and the interceptors pass calls straight through.
        /// </summary>
        [ThreadStatic]
        public static ApmConfig Config;

        public static bool APMGlobalSwitch;

        private string _traceId = "";
        public string TraceId {
            get
            {
                return _traceId;
            }
            // Any non-empty trace id turns EnableApmTrace on; setting an empty id later leaves the
            // flag as it was.
            set {
                _traceId = value;
                if (!string.IsNullOrEmpty(_traceId))
                {
                    EnableApmTrace = true;
                }
            }
        }
        /// <summary>
        /// Ids of the trace records open on this thread. CreateApmContext pushes and the
        /// interceptor or ApmWatcher pops, so the top is the parent of the next record.
        /// </summary>
        public ConcurrentStack<string> LinkIds = new ConcurrentStack<string>();

        public ApmCollecter ApmCollecter = new ApmCollecter();


        private static ConcurrentDictionary<string, string> OpenApmDbIds = new ConcurrentDictionary<string, string>();
        public static ConcurrentDictionary<string, string> PageTraceIds = new ConcurrentDictionary<string, string>();
        public static ConcurrentDictionary<string, MonitorPara> MonitorParas = new ConcurrentDictionary<string, MonitorPara>();

        public static void SetFilterLog(bool value)
        {
            if (Config != null)
                Config.FilterLog = value;
        }

        public static bool IsFilterLog()
        {
            if (Config != null)
                return Config.FilterLog;
            return false;
        }

        public static bool IsOpenApm()
        {
            if (Config == null)
                return false;

            // A missing DbInfo or a set FilterLog disables tracing before EnableApmTrace or the
            // global switch is looked at.
            if (Config.DbInfo == null || Config.FilterLog)
                return false;
            if (Config.EnableApmTrace)
                return true;

            if (APMGlobalSwitch)
                return true;

            return false;
        }

        public static void InitConfig(ApmConfig config)
        {
            // Stores a deep copy, so later changes to the caller's object do not reach this
            // thread, and replaces the collector serialized with the source by a new empty one.
            Config = CreateCopy(config) as ApmConfig;
            if (Config != null)
                Config.ApmCollecter = new ApmCollecter();
        }

        /// <summary>
        /// Deep-copies an object graph by round-tripping it through BinaryFormatter in memory.
        /// Every type reachable from obj must be marked serializable or Serialize throws. Returns
        /// null for null.
        /// </summary>
        public static object CreateCopy(object obj)
        {
            if (obj == null)
            {
                return null;
            }
            object retobj = null;
            using (Stream objStream = new MemoryStream())
            {
                System.Runtime.Serialization.IFormatter objFormatter = null;
                objFormatter = new BinaryFormatter();
                objFormatter.Serialize(objStream, obj);
                objStream.Position = 0;
                retobj = objFormatter.Deserialize(objStream);
                objStream.Close();
                objStream.Dispose();
                objFormatter = null;
            }
            return retobj;
        }

        public static string FindTraceId(string dbId, long userId, string pageId)
        {

            // The key joins the parts with underscores, e.g. "db1_7_p3" for dbId "db1", user 7 and
            // page "p3"; a missing key yields an empty string.
            string key = dbId + "_" + userId + "_" + pageId;
            string value;
            if (!PageTraceIds.TryGetValue(key, out value))
                value = "";
            return value;
        }

        public static void SetPageTraceId(string dbId, long userId, string pageId, string traceId)
        {
            string key = dbId + "_" + userId + "_" + pageId;
            PageTraceIds.AddOrUpdate(key, traceId, (a, b) =>
            {
                return traceId;
            });
        }

        /// <summary>
        /// Registers the database-user pair. If no MonitorPara is stored yet, it also adds a
        /// default that keeps records of all forms and drops those under 1 ms; an existing
        /// MonitorPara is left unchanged.
        /// </summary>
        public static bool OpenApm(string dbId, string userId)
        {
            OpenApmDbIds.TryAdd(dbId + "_" + userId, "1");
            MonitorPara para = null;
            if (!MonitorParas.TryGetValue(dbId + "_" + userId, out para))
            {
                MonitorParas.TryAdd(dbId + "_" + userId, new MonitorPara()
                {
                    OnlySaveCurrentForm = false,
                    MinTimeConsuming = 1
                });
            }
            return true;
        }

        /// <summary>
        /// Removes only the page's trace id; the database-user registration and its MonitorPara
        /// stay.
        /// </summary>
        public static bool StopApm(string dbId, string userId, string pageId)
        {
            string value;
            string key = dbId + "_" + userId + "_" + pageId;
            PageTraceIds.TryRemove(key, out value);
            return true;
        }

        /// <summary>
        /// With the default empty pageId, the removed key ends in a trailing underscore
        /// (dbId_userId_). MonitorParas entries are not removed.
        /// </summary>
        public static bool StopAllApm(string dbId, string userId, string pageId = "")
        {
            string value;
            OpenApmDbIds.TryRemove(dbId + "_" + userId, out value);
            string key = dbId + "_" + userId + "_" + pageId;
            PageTraceIds.TryRemove(key, out value);
            return true;
        }

        /// <summary>
        /// True means the finished record is dropped. That happens for a zero-duration record from
        /// a non-null, non-SQL interceptor, or, under a stored MonitorPara, for a record with no
        /// trace id while OnlySaveCurrentForm is set, or one faster than MinTimeConsuming. With the
        /// default minimum of 1, a 0.4 ms record is dropped and a 1 ms record kept.
        /// </summary>
        internal static bool IsCanDelete(AbstractApmInterceptor apmInterceptor, string dbId, string userId, string traceId, double timeConsuming)
        {
            if (timeConsuming == 0 && !(apmInterceptor is StandardSqlIntercepter) && apmInterceptor != null)
                return true;

            MonitorPara para;
            if (MonitorParas.TryGetValue(dbId + "_" + userId, out para))
            {
                if (para.OnlySaveCurrentForm && string.IsNullOrEmpty(traceId))
                    return true;
                if (timeConsuming < para.MinTimeConsuming)
                    return true;
            }
            return false;
        }
    }
    /// <summary>
    /// Returns Castle class proxies wired to an APM interceptor while tracing is on for the current
    /// thread, and plain instances when it is off or proxy creation throws. Overloads without an
    /// event proxy use StandardServiceApmEventProxy, and the web overloads use
    /// StandardWebApmEventProxy.
    /// </summary>
    public class ApmProxyHelper
    {
        private static Castle.DynamicProxy.ProxyGenerator generator = new Castle.DynamicProxy.ProxyGenerator();
        public static T CreateProxy<T>()
        {
            return CreateProxy<T>(typeof(T), new object[0]);
        }

        public static T CreateProxy<T>(Type type)
        {
            return ApmProxyHelper.CreateProxy<T>(type, new object[0]);
        }

        public static T CreateProxy<T>(Type type, object[] paras)
        {
            return ApmProxyHelper.CreateProxy<T>(type, paras, new StandardServiceApmEventProxy());
        }

        public static T CreateProxy<T>(object[] paras)
        {
            return ApmProxyHelper.CreateProxy<T>(typeof(T), paras, new StandardServiceApmEventProxy());
        }

        public static T CreateProxy<T>(Type type, AbstractApmEventProxy eventsProxy)
        {
            return ApmProxyHelper.CreateProxy<T>(type, new object[0], eventsProxy);
        }

        public static T CreateProxy<T>(Type type, object[] paras, AbstractApmEventProxy eventsProxy)
        {
            if (ApmConfig.IsOpenApm())
            {
                try
                {
                    StandardServiceInterceptor apmInterceptor = new StandardServiceInterceptor(eventsProxy);
                    return ApmProxyHelper.CreateProxy<T>(type, paras, apmInterceptor);
                }
                catch (Exception ex)
                {
                    return ApmProxyHelper.CreateObject<T>(type, paras);
                }
            }
            else
            {
                return ApmProxyHelper.CreateObject<T>(type, paras);
            }
        }

        public static T CreateSqlProxy<T>(Type type)
        {
            if (ApmConfig.IsOpenApm())
            {
                try
                {
                    return CreateProxy<T>(type, new object[0], new StandardSqlIntercepter());
                }
                catch (Exception ex)
                {
                    return ApmProxyHelper.CreateObject<T>(type);
                }
            }
            else
            {
                return ApmProxyHelper.CreateObject<T>(type);
            }
        }

        public static T CreateWebProxy<T>(Type type)
        {
            return CreateWebProxy<T>(type, new object[0]);
        }

        public static T CreateWebProxy<T>(Type type, object[] paras)
        {
            return ApmProxyHelper.CreateWebProxy<T>(type, paras, new StandardWebApmEventProxy());
        }

        public static T CreateWebProxy<T>(Type type, AbstractApmEventProxy eventsProxy)
        {
            return ApmProxyHelper.CreateWebProxy<T>(type, new object[0], eventsProxy);
        }

        public static T CreateWebProxy<T>(Type type, object[] paras, AbstractApmEventProxy eventsProxy)
        {
            if (ApmConfig.IsOpenApm())
            {
                try
                {
                    StandardWebIntercepter apmInterceptor = new StandardWebIntercepter(eventsProxy);
                    return ApmProxyHelper.CreateProxy<T>(type, paras, apmInterceptor);
                }
                catch (Exception ex)
                {
                    return ApmProxyHelper.CreateObject<T>(type, paras);
                }
            }
            else
            {
                return ApmProxyHelper.CreateObject<T>(type, paras);
            }
        }

        internal static T CreateProxy<T>(Type type, object[] paras, AbstractApmInterceptor interceptor)
        {
            // CreateClassProxy builds a subclass of type at run time, so only virtual members are
            // intercepted and paras must match one of its constructors.
            return (T)generator.CreateClassProxy(type, paras, interceptor);
        }

        private static T CreateObject<T>(Type type)
        {
            try
            {
                return (T)Activator.CreateInstance(type);
            }
            catch (Exception ex)
            {
                return default(T);
            }
        }

        private static T CreateObject<T>(Type type, object[] paras)
        {
            try
            {
                return (T)Activator.CreateInstance(type, paras);
            }
            catch (Exception ex)
            {
                // The logger type is resolved by name and its Error method is called by reflection
                // with a category, a message naming the type, and the exception. If the type does
                // not resolve, nothing is logged.
                Type log = TypesContainer.GetOrRegister("Kingdee.BOS.Log.Logger,Kingdee.BOS");
                if (log == null)
                    return default(T);
                object objLog = Activator.CreateInstance(log);
                var ins = log.GetMethod("Error");
                ins.Invoke(objLog, new object[] { "BOS", string.Format("ApmProxyHelper.CreateInstance():创建[{0}]实例出错。", type.FullName), ex });
              
                return default(T);
            }
        }

    }
}
