/*
 * Report project component whose resource list comes from a manifest, not from the project build.
 * LoadResourceItems parses the manifest and replaces the cached list, and
 * GetAllResourceItemsInternal returns that list. Until LoadResourceItems runs the list is empty,
 * and each load discards the previous items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;

namespace Kingdee.BOS.Package.ProductModel
{
    /// <summary>
    /// 统一报表项目
    /// </summary>
    [Serializable]
    public class UniversalReportComponent : DotNetProjectComponent
    {
        /// <summary>
        /// 统一报表名称
        /// </summary>
        public string FReportName { get; set; }

        /// <summary>
        /// 子系统
        /// </summary>
        public string FChildSystem { get; set; }

        /// <summary>
        /// 配置文件
        /// </summary>
        public string FFilePath { get; set; }

        private List<ResourceItem> _items = new List<ResourceItem>();

        public UniversalReportComponent()
        {
        }
        public UniversalReportComponent(string projectfile)
            : base(projectfile)
        {
        }

        public void LoadResourceItems(string manifest)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, loading can't fetch external DTDs or entities.
            doc.XmlResolver = null;
            doc.Load(manifest);
            // Only Item elements under /Project/ItemGroup are read; if the root declared an XML
            // namespace, this unprefixed path would match nothing.
            XmlNodeList nodes = doc.SelectNodes("/Project/ItemGroup/Item");
            _items = new List<ResourceItem>();
            foreach (XmlNode xmlNode in nodes)
            {
                // Forward slashes become backslashes and the file is joined to OutputPath when one
                // is set, so 'cfg/a.xml' under 'out' becomes 'out\cfg\a.xml'; an Item with no
                // Include attribute throws here.
                string file = xmlNode.Attributes["Include"].Value.Replace("/", "\\");
                string path = string.IsNullOrWhiteSpace(this.OutputPath) ? file : Path.Combine(this.OutputPath, file);
                string fullpath = path;
                string condition = null;
                string packName = null;
                ActionType actionType = ActionType.AddOrUpdate;
                // Child names match case-insensitively, a later duplicate overwrites an earlier
                // one, and unknown children are ignored.
                foreach (XmlNode node in xmlNode.ChildNodes)
                {
                    if (node.Name.Equals("OpeType", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Enum.Parse is case-sensitive here and throws on an unknown action name,
                        // which stops the load and leaves only the items parsed so far in the
                        // list.
                        actionType = (ActionType)Enum.Parse(typeof(ActionType), node.InnerText);
                    }
                    else if (node.Name.Equals("Condition", StringComparison.CurrentCultureIgnoreCase))
                    {
                        condition = node.InnerText;
                    }
                    else if (node.Name.Equals("CompilerOutput", StringComparison.CurrentCultureIgnoreCase))
                    {
                        packName = node.InnerText;
                    }
                }
                //资源项，安装目录自动根据类型拼接（或是动态业务代码右动态实现）
                ResourceItem item = new ResourceItem(ResourceType.ContentFile, fullpath);
                item.Condition = condition;
                item.OpeType = actionType;
                // Name is set only from a non-blank CompilerOutput; otherwise the item keeps the
                // name the ResourceItem constructor gave it.
                if (!string.IsNullOrWhiteSpace(packName))
                {
                    item.Name = packName;   //根据名称后缀名控制boscfg和其他内容文件的分开管理
                }
                _items.Add(item);
            }
        }

        protected override IEnumerable<ResourceItem> GetAllResourceItemsInternal()
        {
            // Returns the cached list as it is, without reading the manifest again.
            return _items.AsEnumerable();
        }
    }
}
