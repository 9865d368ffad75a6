/*
 * A keyed collection of "service" elements, keyed by service name, that supplies the element tag
 * for each entry.
 */
using System.Configuration;

namespace Kingdee.BOS.Workflow.Configuration
{
    /// <summary>
    /// 服务集合节点
    /// </summary>
    public class ServiceElementCollection : ConfigurationElementCollection<ServiceElement>
    {
        /// <summary>
        /// Entries are told apart only by service name; the implementation type plays no part in
        /// the key.
        /// </summary>
        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((ServiceElement)element).ServiceName;
        }

        protected override string ElementName
        {
            get { return "service"; }
        }
    }
}
