/*
 * Keys management-center configuration elements by DataCenterID and names each child element
 * "add", so two entries with the same DataCenterID share one key.
 */
using System.Configuration;

namespace Kingdee.BOS
{
    /// <summary>
    /// 管理中心（多语言中心）数据中心配置集合，按DataCenterID区分
    /// </summary>
    public class ManagementCenterCollection : ElementCollection<ManagementCenterElement>
    {
        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((ManagementCenterElement)element).DataCenterID;
        }

        protected override string ElementName
        {
            get { return "add"; }
        }
    }
}
