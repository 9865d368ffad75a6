using System;
using System.Collections;
using System.IO;
using System.Xml;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Toolbox;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core
{
    /// <summary>
    /// Builds the toolbox item chain that the template XML readers and writers go through (each
    /// item's factory gives the XML transform of one element kind) and that the designer creates
    /// objects from by key. The items are listed in the print node configuration
    /// (R1PrintConfigReader.getNodes: embedded resource r1_print_nodes.xml), one
    /// &lt;node key=".." class=".."/&gt; each, in lookup order.
    /// </summary>
    public static class ToolboxLoader
    {
        /// <summary>
        /// One toolbox item per node of the configuration, in its order; the node's key is set on
        /// the item. The stream is read to its end and closed; a missing configuration (null)
        /// gives an empty chain.
        /// </summary>
        public static ArrayList createXmlTransChain(Stream configStream)
        {
            ArrayList chain = new ArrayList();
            if (configStream == null)
                return chain;
            XmlDocument doc = new XmlDocument();
            using (configStream)
            {
                doc.Load(configStream);
            }
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                XmlElement element = node as XmlElement;
                if (element == null || element.Name != "node")
                    continue;
                string className = element.GetAttribute("class");
                Type type = typeof(ToolboxLoader).Assembly.GetType(className, true);
                IToolboxItem item = (IToolboxItem)Activator.CreateInstance(type, true);
                string key = element.GetAttribute("key");
                if (!string.IsNullOrEmpty(key))
                    item.setKey(key);
                chain.Add(item);
            }
            return chain;
        }
    }
}
