/*
 * Sets up the workflow runtime and records that setup ran in IsInitialized. The parameterless
 * overload reads the "workflow" section from the application's config, and the path overload reads
 * it from a given file. Both wrap any load failure in InitializeException and then share one path:
 * register entity assemblies with the serialize binder, initialize the service factory, then the
 * environment. The DesignerConfig overload registers only the binder assemblies before setting the
 * flag.
 */
using System;
using System.Configuration;
using Kingdee.BOS.Workflow.Configuration;

namespace Kingdee.BOS.Workflow.Hosting
{
    public class WorkflowLoader
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// A lighter setup that still sets IsInitialized to true, even though it skips the service
        /// factory and environment steps.
        /// </summary>
        public static void Initialize(DesignerConfig config)
        {
            // 设定实体类和实体类类型的映射表。
            WorkflowSerializeBinder.InitializeBinder(config.Assemblies);

            IsInitialized = true;
        }

        /// <summary>
        /// 初始哈工作流运行环境，该方法应该在程序启动时执行。
        /// </summary>
        public static void Initialize()
        {
            WorkflowConfigSection configSection = null;
            try
            {
                configSection = ConfigurationManager.GetSection("workflow") as WorkflowConfigSection ;
            }
            catch (Exception e)
            {
                throw new InitializeException("Fail to load workflow configuration section", e);
            }

            InitializeWithConfiguration(configSection);
        }

        public static void Initialize(string configFilePath)
        {
            WorkflowConfigSection configSection = null;

            try
            {
                // OpenMappedExeConfiguration reads the given config file directly.
                ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap { ExeConfigFilename = configFilePath };
                System.Configuration.Configuration config = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
                configSection = config.GetSection("workflow") as WorkflowConfigSection;
            }
            catch (Exception e)
            {
                throw new InitializeException("Fail to load workflow configuration section", e);
            }

            InitializeWithConfiguration(configSection);
        }

        private static void InitializeWithConfiguration(WorkflowConfigSection configSection)
        {
            // The steps run in this order: binder assemblies, then the service factory built from
            // the loaded WorkflowConfig, then the environment taken from the raw section. The flag
            // is set only if all three return without throwing.
            WorkflowConfig config = WorkflowConfig.Load(configSection);

            // 把工作流程模块内所有的entity类装载到Provider中
            WorkflowSerializeBinder.InitializeBinder(config.Assemblies);

            // 获得所有Provider实例化字段的信息
            ServiceFactoryRuntime.InitializeFactory(config);

            // 初始化runtime
            WorkflowEnvironment.InitializeEnviroment(configSection.Environment);

            IsInitialized = true;
        }
    }
}
