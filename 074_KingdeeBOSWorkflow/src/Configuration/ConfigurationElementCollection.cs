/*
 * Base for the typed workflow configuration collections: it creates empty T elements while the
 * section is parsed and gives typed, index-based access that WorkflowConfig.Load uses to read
 * entries in order.
 */
using System.Configuration;


namespace Kingdee.BOS.Workflow.Configuration
{
    /// <summary>
    /// 工作流引擎配置节点集合
    /// </summary>
    public abstract class ConfigurationElementCollection<T> : ConfigurationElementCollection where T : ConfigurationElement, new()
    {
        public override ConfigurationElementCollectionType CollectionType
        {
            get { return ConfigurationElementCollectionType.BasicMap; }
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new T();
        }

        /// <summary>
        /// The setter removes whatever element sits at the index and then inserts the new one at
        /// that same position, so the entry is replaced and no extra one is added.
        /// </summary>
        public T this[int index]
        {
            get { return (T)BaseGet(index); }
            set
            {
                if (BaseGet(index) != null)
                {
                    BaseRemoveAt(index);
                }
                BaseAdd(index, value);
            }
        }

    }
}
