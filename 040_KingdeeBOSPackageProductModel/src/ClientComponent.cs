/*
 * Describes a client project whose deployable files are listed in a separate manifest rather than
 * derived from build output. LoadResourceItems parses that manifest into resource items.
 * GetAllResourceItems returns only what the last call loaded, so it yields nothing until
 * LoadResourceItems has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;

namespace Kingdee.BOS.Package.ProductModel
{
    [Serializable]
    public class ClientComponent : DotNetProjectComponent
    {
        public ClientComponent() { }

        public ClientComponent(string projectfile)
            : base(projectfile)
        {
        }

        string _subPath;

        /// <summary>
        /// This field is private and not serialized by XmlSerializer, so a component read from XML
        /// starts empty until LoadResourceItems is called again.
        /// </summary>
        List<ResourceItem> _items = new List<ResourceItem>();

        /// <summary>
        /// 发行者
        /// </summary>
        public string PublisherName { get; set; }
        /// <summary>
        /// 应用程序
        /// </summary>
        public string SuiteName { get; set; }

        /// <summary>
        /// 产品名称
        /// </summary>
        public string ProductName { get; set; }
        /// <summary>
        /// 输出目录的相对路径
        /// </summary>
        public string SubPath
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_subPath))
                {
                    return Path.GetFileNameWithoutExtension(ComponentPath);
                }
                return _subPath;
            }
            set { _subPath = value; }
        }

        public void LoadResourceItems(string manifest)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(manifest);
            // Each Item under Project/ItemGroup becomes one ContentFile resource. The XPath is
            // absolute, so only items at exactly that depth are read.
            var nodes = doc.SelectNodes("/Project/ItemGroup/Item");
            // Any earlier results are replaced rather than appended to, so calling twice does not
            // duplicate items.
            _items = new List<ResourceItem>();
            foreach (XmlNode item in nodes)
            {
                // Include is converted to backslash form, so lib/a.dll becomes lib\a.dll.
                string filePath = item.Attributes["Include"].Value.Replace("/","\\");
                string condition = null;
                string comilerOutput = null;
                ActionType opeType = ActionType.AddOrUpdate;
                foreach (XmlNode child in item.ChildNodes)
                {
                    if (child.Name.Equals("OpeType", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Enum.Parse is case-sensitive here and throws on an unknown name, which
                        // ends the whole load.
                        opeType = (ActionType)Enum.Parse(typeof(ActionType), child.InnerText);
                    }
                    else if (child.Name.Equals("Condition", StringComparison.CurrentCultureIgnoreCase))
                    {
                        condition = child.InnerText;
                    }
                    else if (child.Name.Equals("CompilerOutput", StringComparison.CurrentCultureIgnoreCase))
                    {
                        comilerOutput = child.InnerText;
                    }
                    else if (child.Name.Equals("DeployFileName", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // DeployFileName replaces the Include path outright and is not converted
                        // to backslashes.
                        filePath = child.InnerText;
                    }
                }
                // OutputPath is prefixed when set, so bin with lib\a.dll gives bin\lib\a.dll.
                string fullFilePath = string.IsNullOrWhiteSpace(OutputPath) ? filePath : Path.Combine(OutputPath, filePath);
                ResourceItem resourceItem = new ResourceItem(ResourceType.ContentFile, fullFilePath);
                resourceItem.Condition = condition;
                resourceItem.OpeType = opeType;
                if (!string.IsNullOrWhiteSpace(comilerOutput))
                {
                    resourceItem.Name = comilerOutput;
                }

                _items.Add(resourceItem);
            }
        }

        protected override IEnumerable<ResourceItem> GetAllResourceItemsInternal()
        {
            return _items.AsEnumerable();
        }
    }
}
