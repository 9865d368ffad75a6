/*
 * Builds and serves the process-wide registry of workflow service instances. InitializeFactory
 * first scans the configured assemblies for types marked with WorkflowServiceAttribute and
 * registers each service name and marked type with a null placeholder. It then creates,
 * initializes and stores an instance for every name listed in the configured services. Get<T>
 * looks instances up by marked type and Get(string) by service name; both read the two static
 * dictionaries that InitializeFactory fills.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Workflow.Providers;
using System.Reflection;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Workflow.Hosting;

namespace Kingdee.BOS.Workflow
{
    /// <summary>
    /// 工作流服务工厂
    /// </summary>
    public static class ServiceFactoryRuntime
    {
        private const int DEFAULT_DIC_CAPACITY = 3;

        private static readonly Type T_ATTR_WORKFLOWSERVICE = typeof(WorkflowServiceAttribute);
        /// <summary>
        /// Keyed by service name; a name stays mapped to null when the configured services do not
        /// list it, so a lookup by that name returns null.
        /// </summary>
        private static Dictionary<string, IWorkflowService> _serviceImplementDicByName = new Dictionary<string, IWorkflowService>(DEFAULT_DIC_CAPACITY);
        /// <summary>
        /// Keyed by the type carrying WorkflowServiceAttribute, which Get&lt;T&gt; matches against
        /// typeof(T).
        /// </summary>
        private static Dictionary<Type, IWorkflowService> _serviceImplementDicByType = new Dictionary<Type, IWorkflowService>(DEFAULT_DIC_CAPACITY);

        internal static void InitializeFactory(WorkflowConfig config)
        {
            // Local map from service name to its marked type; when two marked types share a name,
            // the first one found is kept.
            Dictionary<string, Type> serviceTypeDic = new Dictionary<string, Type>(DEFAULT_DIC_CAPACITY);

            foreach (Assembly assm in config.Assemblies)
            {
                foreach (Type var in assm.GetTypes())
                {
                    if (var == null) continue;

                    WorkflowServiceAttribute attr = Attribute.GetCustomAttribute(var, T_ATTR_WORKFLOWSERVICE) as WorkflowServiceAttribute;
                    if (attr == null) continue;

                    // The ContainsKey checks stop repeated scans and shared names from making Add
                    // throw on a duplicate key.
                    if (!_serviceImplementDicByName.ContainsKey(attr.ServiceName))
                    {
                        _serviceImplementDicByName.Add(attr.ServiceName, null);
                    }

                    if (!_serviceImplementDicByType.ContainsKey(var))
                    {
                       _serviceImplementDicByType.Add(var, null);
                    }

                    if (!serviceTypeDic.ContainsKey(attr.ServiceName))
                    {
                        serviceTypeDic.Add(attr.ServiceName, var);
                    }
                }
            }

            // Each configured entry pairs a service name with the implementation type to
            // instantiate.
            foreach (KeyValuePair<string, Type> kv in config.Services)
            {
                Type serviceInterface = null;
                if (serviceTypeDic.TryGetValue(kv.Key, out serviceInterface))
                {
                    try
                    {
                        // The implementation type needs a public parameterless constructor and
                        // must implement IWorkflowService; otherwise initialization stops with an
                        // InitializeException.
                        IWorkflowService instance = Activator.CreateInstance(kv.Value) as IWorkflowService;
                        if (instance == null)
                        {
                            throw new InitializeException(
                                string.Format(ResManager.LoadKDString("服务{0}的实现类无效，请确认web.config文件配置正确，且指定的组件实现了IWorkflowService接口！", "002524030022946", SubSystemType.WF)
                                , kv.Key)
                                );
                        }

                        try
                        {
                            instance.Initialize(config);
                        }
                        catch (Exception ex)
                        {
                            throw new InitializeException(
                                string.Format(ResManager.LoadKDString("初始化服务{0}的实现类实例失败，请确认web.config文件配置正确！", "002524030022947", SubSystemType.WF)
                                , kv.Key)
                                , ex);
                        }

                        // The instance is stored under both the name and the marked type, and only
                        // after Initialize succeeds.
                        _serviceImplementDicByName[kv.Key] = instance;
                        _serviceImplementDicByType[serviceInterface] = instance;
                    }
                    catch (Exception ex)
                    {
                        // This outer catch also wraps the two InitializeExceptions thrown above,
                        // so callers see the creation message with the specific failure as its
                        // inner exception.
                        throw new InitializeException(
                            string.Format(ResManager.LoadKDString("创建服务{0}的实现类实例失败，请确认web.config文件配置正确！", "002524030022948", SubSystemType.WF)
                            , kv.Key)
                            , ex);
                    }

                }
                else
                {
                    // A configured name with no marked type in the scanned assemblies stops
                    // initialization as a configuration error.
                    throw new InitializeException(
                        string.Format(ResManager.LoadKDString("未能找到服务{0}对应的组件，请确认web.config文件配置正确！", "002524030022949", SubSystemType.WF)
                        , kv.Key)
                        );
                }
            }
        }

        /// <summary>
        /// 获取工作流服务实例（可能为空）
        /// </summary>
        /// <typeparam name="T">服务类型；
        /// 该类需可以实例化，实现<see cref="IWorkflowService"/>接口，且使用了<see cref="WorkflowServiceAttribute"/>标定
        /// </typeparam>
        /// <returns></returns>
        public static T Get<T>()
            where T : class, IWorkflowService
        {
            IWorkflowService instance = null;
            // An empty type map triggers WorkflowLoader.Initialize before the lookup; an unknown
            // type, or a marked type with no configured implementation, returns null.
            if (_serviceImplementDicByType.Count == 0)
            {
                WorkflowLoader.Initialize();
            }
            if (_serviceImplementDicByType.TryGetValue(typeof(T), out instance))
                return instance as T;

            return default(T);
        }

        /// <summary>
        /// 获取工作流服务实例（可能为空）
        /// </summary>
        /// <param name="serviceName">服务名称</param>
        /// <returns></returns>
        public static IWorkflowService Get(string serviceName)
        {
            IWorkflowService instance = null;
            // Unlike Get<T>, this lookup never triggers initialization, so it returns null before
            // the factory has been filled.
            if (_serviceImplementDicByName.TryGetValue(serviceName, out instance))
                return instance;

            return null;
        }
    }
}
