/*
 * Declares one configured assembly as an "assembly" configuration element whose required "name"
 * attribute holds the assembly name that WorkflowConfig.Load passes to Assembly.Load.
 */
using System.Configuration;


namespace Kingdee.BOS.Workflow.Configuration
{
    /// <summary>
    /// 程序集节点
    /// </summary>
    public class AssemblyElement : ConfigurationElement
    {
        /// <summary>
        /// Same tag that AssemblyElementCollection.ElementName returns, so each entry in the
        /// assemblies collection is written as this element.
        /// </summary>
        internal const string ELEMENT_NAME = "assembly";

        private const string PROP_ASSEMBLYNAME = "name";

        #region Properties

        /// <summary>
        /// 获取程序集名称
        /// </summary>
        [ConfigurationProperty(PROP_ASSEMBLYNAME, IsRequired = true)]
        public string AssemblyName
        {
            get { return (string)this[PROP_ASSEMBLYNAME]; }
            set { this[PROP_ASSEMBLYNAME] = value; }
        }

        #endregion
    }
}
