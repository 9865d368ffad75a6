/*
 * Scans the local folder of a business-object link, including subfolders, and turns each non-empty
 * .dym file into a Meta BusinessObject and each non-empty .dymx file into a LanguageRes one.
 * GetComponentItems runs two passes through LoadBusinessObj that append to one shared list. Each
 * pass checks duplicate names only within its own extension. GetResourceItem is an obsolete alias.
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
    public class DynamicLinkBusinessObject : AbstractDynamicLink
    {
        public List<BusinessObject> GetComponentItems()
        {
            Dictionary<string, BusinessObject> dctId = new Dictionary<string, BusinessObject>();
            List<BusinessObject> objects = new List<BusinessObject>();
            // With no local path there is nothing to scan, so an empty list is returned instead of
            // an exception.
            if (string.IsNullOrEmpty(this.FullPath))
            {
                return objects;
            }
            DirectoryInfo di = new DirectoryInfo(this.FullPath == null ? "" : this.FullPath);
            if (di == null || !di.Exists)
            {
                return objects;
            }

            // The Where clause checks the extension again because a search pattern with a
            // three-letter extension also matches longer extensions that start with it, such as
            // .dymx. Zero-length files are dropped.
            IEnumerable<FileInfo> files = di.GetFiles("*.dym", SearchOption.AllDirectories).Where(file => file.Extension.Equals(".dym", StringComparison.OrdinalIgnoreCase) && file.Length > 0);
            // Each pass has its own id dictionary, so A.dym and A.dymx under the same
            // folder tree are both collected.
            LoadBusinessObj(dctId, objects, files, BusinessObjectType.Meta);

            files = di.GetFiles("*.dymx", SearchOption.AllDirectories).Where(file => file.Extension.Equals(".dymx", StringComparison.OrdinalIgnoreCase) && file.Length > 0);
            LoadBusinessObj(new Dictionary<string, BusinessObject>(), objects, files, BusinessObjectType.LanguageRes);

            return objects;
        }

        [Obsolete("请使用GetComponentItems")]
        public List<BusinessObject> GetResourceItem()
        {
            return this.GetComponentItems();
        }

        private void LoadBusinessObj(Dictionary<string, BusinessObject> dctId, List<BusinessObject> objects, IEnumerable<FileInfo> files, BusinessObjectType type)
        {
            foreach (FileInfo file in files)
            {
                string name = Path.GetFileNameWithoutExtension(file.Name);
                // The id is the file name without its extension, compared case-sensitively. A.dym
                // in one subfolder and A.dym in another therefore collide, and the throw abandons
                // the whole scan.
                if (dctId.ContainsKey(name))
                {
                    throw (new System.Exception(string.Format(ResManager.LoadKDString("业务对象{0}的元数据文件在SCC上重复", "002561030021635", SubSystemType.BOS), name)));
                }

                BusinessObject o = new BusinessObject();
                o.Id = name;
                // The SCC path puts ComponentPath in place of the local root. For example, root
                // C:\w\meta, ComponentPath bos\meta and file C:\w\meta\x\A.dym give
                // bos\meta\x\A.dym. With an empty ComponentPath the leading backslash is trimmed,
                // leaving x\A.dym.
                o.ComponentPath = file.FullName.Replace(this.FullPath, this.ComponentPath).TrimStart('\\');
                o.Name = file.Name;
                o.FullPath = file.FullName;
                o.Type = type;

                objects.Add(o);
                dctId[name] = o;
            }
        }
    }
}
