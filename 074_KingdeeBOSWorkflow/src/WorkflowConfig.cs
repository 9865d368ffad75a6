/*
 * Turns a WorkflowConfigSection into loaded assemblies and resolved service types. Load walks both
 * collections by index, so the result arrays follow the order of the configuration. A failure on
 * any single entry throws InitializeException wrapping the cause, and no partial result is
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Kingdee.BOS.Workflow.Configuration;

namespace Kingdee.BOS.Workflow
{
    /// <summary>
    /// 工作流配置加载器
    /// </summary>
    public class WorkflowConfig
    {
        #region Methods

        /// <summary>
        /// Starting with zero-length arrays means a section with no assemblies or services still
        /// yields non-null arrays from Load.
        /// </summary>
        private WorkflowConfig()
        {
            Assemblies = new Assembly[0];
            Services = new KeyValuePair<string, Type>[0];
        }

        /// <summary>
        /// 获取程序集列表
        /// </summary>
        public Assembly[] Assemblies { get; set; }

        /// <summary>
        /// 获取服务列表
        /// </summary>
        public KeyValuePair<string, Type>[] Services { get; set; }

        /// <summary>
        /// 加载指定的配置节点
        /// </summary>
        public static WorkflowConfig Load(WorkflowConfigSection configSection)
        {
            if (configSection == null)
            {
                throw new System.ArgumentNullException("configSection");
            }
            int assemblyCount = configSection.Assemblies.Count;
            int serviceCount = configSection.Services.Count;
            WorkflowConfig result = new WorkflowConfig();
            // A count of zero skips allocation and keeps the empty array from the constructor.
            if (assemblyCount > 0)
            {
                result.Assemblies = new Assembly[assemblyCount];
                for (int i = 0; i < assemblyCount; i++)
                {
                    string item = configSection.Assemblies[i].AssemblyName;
                    try
                    {
                        // Each name goes to Assembly.Load; for example, two entries fill slots 0
                        // and 1, and if the second fails the whole load throws.
                        result.Assemblies[i] = Assembly.Load(item);
                    }
                    catch (Exception ex)
                    {
                        throw new InitializeException("Fail to load assembly: " + item, ex);
                    }
                }
            }
            if (serviceCount > 0)
            {
                // Each slot pairs the configured service name with its resolved implementation
                // type, in configuration order.
                result.Services = new KeyValuePair<string, Type>[serviceCount];
                for (int i = 0; i < serviceCount; i++)
                {
                    ServiceElement item = configSection.Services[i];
                    try
                    {
                        // Type.GetType throws for a type it cannot find, so the entry never
                        // holds a null type.
                        result.Services[i] = new KeyValuePair<string, Type>(item.ServiceName, Type.GetType(item.Implementation, true));
                    }
                    catch (Exception ex)
                    {
                        throw new InitializeException("Fail to load type of service impl: " + item.Implementation, ex);
                    }
                }
            }
            return result;
        }
        #endregion
    }
}
