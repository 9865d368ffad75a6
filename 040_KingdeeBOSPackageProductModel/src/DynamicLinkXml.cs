/*
 * Scans the local folder of an XML link, including all subfolders, and returns one BusinessObject
 * of type Xml for each non-empty .xml file. GetResourceItem guards the path and lists the files,
 * and LoadBusinessObj builds the items. Two files with the same name without extension anywhere in
 * the tree make it throw, and the partial list is discarded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Kingdee.BOS.Resource;
using System.IO;

namespace Kingdee.BOS.Package.ProductModel
{
    [Serializable]
    public class DynamicLinkXml : AbstractDynamicLink
    {
        public List<BusinessObject> GetResourceItem()
        {
            Dictionary<string, BusinessObject> dctId = new Dictionary<string, BusinessObject>();
            List<BusinessObject> objects = new List<BusinessObject>();
            // A missing local path or a folder that does not exist gives an empty list, not an
            // error.
            if (string.IsNullOrEmpty(this.FullPath))
            {
                return objects;
            }
            DirectoryInfo di = new DirectoryInfo(this.FullPath == null ? "" : this.FullPath);
            if (di == null || !di.Exists)
            {
                return objects;
            }

            // The extension is checked again because a three-letter search pattern also matches
            // longer extensions that start with .xml. Empty files are dropped.
            IEnumerable<FileInfo> files = di.GetFiles("*.xml", SearchOption.AllDirectories).Where(file => file.Extension.Equals(".xml", StringComparison.OrdinalIgnoreCase) && file.Length > 0);
            LoadBusinessObj(dctId, objects, files);
            return objects;
        }

        private void LoadBusinessObj(Dictionary<string, BusinessObject> dctId, List<BusinessObject> objects, IEnumerable<FileInfo> files)
        {
            foreach (FileInfo file in files)
            {
                string name = Path.GetFileNameWithoutExtension(file.Name);
                // Names are compared case-sensitively across every subfolder, so f.xml in two
                // different folders aborts the scan.
                if (dctId.ContainsKey(name))
                {
                    throw (new System.Exception(string.Format(ResManager.LoadKDString("业务对象{0}的元数据文件在SCC上重复", "002561030021635", SubSystemType.BOS), name)));
                }

                BusinessObject o = new BusinessObject();
                o.Id = name;
                // The SCC path puts ComponentPath in place of the local root. For example, root
                // C:\w\data, ComponentPath bos\data and file C:\w\data\f.xml give bos\data\f.xml.
                // The next line strips the leading backslash left when ComponentPath is empty.
                o.ComponentPath = file.FullName.Replace(this.FullPath, this.ComponentPath);
                o.ComponentPath = o.ComponentPath.TrimStart('\\');
                o.Name = file.Name;
                o.Type = BusinessObjectType.Xml;
                o.FullPath = file.FullName;
                objects.Add(o);
                dctId[name] = o;
            }
        }
    }
}
