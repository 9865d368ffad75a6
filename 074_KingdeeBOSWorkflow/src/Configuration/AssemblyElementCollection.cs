/*
 * A keyed collection of "assembly" elements that supplies the element tag and the key for each
 * entry.
 */
using System.Configuration;

namespace Kingdee.BOS.Workflow.Configuration
{
    /// <summary>
    /// 程序集集合节点
    /// </summary>
    public class AssemblyElementCollection : ConfigurationElementCollection<AssemblyElement>
    {
        /// <summary>
        /// The key is the assembly name, so within this map two entries are the same entry when
        /// their names match.
        /// </summary>
        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((AssemblyElement)element).AssemblyName;
        }

        protected override string ElementName
        {
            get { return "assembly"; }
        }
    }
}
