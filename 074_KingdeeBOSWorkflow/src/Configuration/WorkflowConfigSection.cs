/*
 * Defines the "workflow" configuration section, which holds a services collection, an assemblies
 * collection and an environment element. WorkflowConfig.Load reads the two collections from it and
 * resolves them into Type and Assembly objects. The constructor sets an empty value for each
 * property, so readers get empty collections rather than null when the configuration omits the
 * child elements.
 */
using System;
using System.Configuration;
using System.Xml.Serialization;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.Workflow.Configuration
{
    /// <summary>
    /// 工作流配置节点
    /// </summary>
    [Serializable()]
    public class WorkflowConfigSection : ConfigurationSection
    {
        #region Members

        /// <summary>
        /// 工作流配置节点名称
        /// </summary>
        public const string SECTION_NAME = "workflow";

        /// <summary>
        /// These three names are both the child element names in the configuration file and the
        /// keys used to index the base ConfigurationSection.
        /// </summary>
        internal const string PROP_SERVICES = "services";

        internal const string PROP_ASSEMBLIES = "assemblies";

        internal const string PROP_ENVIRONMENT = "environment";

        #endregion

        #region constructors

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public WorkflowConfigSection()
        {
            // Empty defaults let WorkflowConfig.Load read Services.Count and Assemblies.Count
            // without a null check when the section has no such children.
            Services = new ServiceElementCollection();
            Assemblies = new AssemblyElementCollection();
            Environment = new EnvironmentConfiguration();
        }

        #endregion

        #region properties

        /// <summary>
        /// 获取工作流引擎配置的服务集合。
        /// </summary>
        [ConfigurationProperty(PROP_SERVICES)]
        [ConfigurationCollection(typeof(ServiceElementCollection))]
        public ServiceElementCollection Services
        {
            get { return (ServiceElementCollection)this[PROP_SERVICES]; }
            set { this[PROP_SERVICES] = value; }
        }

        /// <summary>
        /// 获取工作流引擎配置的程序集集合。
        /// </summary>
        [ConfigurationProperty(PROP_ASSEMBLIES)]
        [ConfigurationCollection(typeof(AssemblyElementCollection))]
        public AssemblyElementCollection Assemblies
        {
            get { return (AssemblyElementCollection)this[PROP_ASSEMBLIES]; }
            set { this[PROP_ASSEMBLIES] = value; }
        }

        /// <summary>
        /// 环境配置
        /// </summary>
        [ConfigurationProperty(PROP_ENVIRONMENT)]
        public EnvironmentConfiguration Environment
        {
            get { return (EnvironmentConfiguration)this[PROP_ENVIRONMENT]; }
            set { this[PROP_ENVIRONMENT] = value; }
        }

        #endregion
    }
}
