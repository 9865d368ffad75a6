/*
 * Declares one configured service as a "service" element with two required attributes: the service
 * name and the name of its implementation type.
 */
using System.Configuration;


namespace Kingdee.BOS.Workflow.Configuration
{
    /// <summary>
    /// 服务节点
    /// </summary>
    public class ServiceElement : ConfigurationElement
    {
        internal const string ELEMENT_NAME = "service";

        private const string PROP_SERVICENAME = "name";

        /// <summary>
        /// WorkflowConfig.Load resolves this value with Type.GetType and throwOnError set to true,
        /// so it must resolve at load time, for example as an assembly-qualified type name;
        /// otherwise loading fails.
        /// </summary>
        private const string PROP_IMPLEMENTATION = "impl";

        #region Properties

        /// <summary>
        /// 获取服务名称
        /// </summary>
        [ConfigurationProperty(PROP_SERVICENAME, IsRequired = true)]
        public string ServiceName
        {
            get { return (string)this[PROP_SERVICENAME]; }
            set { this[PROP_SERVICENAME] = value; }
        }

        /// <summary>
        /// 获取实现类型名称
        /// </summary>
        [ConfigurationProperty(PROP_IMPLEMENTATION, IsRequired = true)]
        public string Implementation
        {
            get { return (string)this[PROP_IMPLEMENTATION]; }
            set { this[PROP_IMPLEMENTATION] = value; }
        }

        #endregion
    }
}
