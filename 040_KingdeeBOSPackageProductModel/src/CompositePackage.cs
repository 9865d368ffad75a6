/*
 * Models a package made of child packages. ChildPkgDefs point by relative ComponentPath to child
 * package files, while Children holds package resource items whose packages are kept in a private
 * lookup keyed by package Id. ReadFrom and Save walk the child definitions only when recur is
 * true. The enumeration methods yield lazily, so they see the lists as they are when iterated.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Kingdee.BOS.Package.ProductModel
{
    [Serializable]
    [KnownType(typeof(DataModel))]
    [KnownType(typeof(AssemblyModel))]
    [XmlInclude(typeof(ContentComponent))]
    public class CompositePackage : BasePackage
    {
        /// <summary>
        /// Neither serializer writes this lookup, so it holds only packages added through
        /// AddResourceItem on this instance.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        private Dictionary<string, BasePackage> packages = new Dictionary<string, BasePackage>();
        public CompositePackage()
        {
            Children = new List<ResourceItem>();
            ChildPkgDefs = new List<ChildExtPkgItem>();
        }

        public IEnumerable<BasePackage> GetChildrenPackage()
        {
            return this.packages.Values;
        }

        /// <summary>
        /// A package whose Id is already present replaces the stored one. Composite packages are
        /// rejected, so this lookup holds leaf packages only.
        /// </summary>
        protected void AddOrUpdate(BasePackage package)
        {
            if (package is CompositePackage)
            {
                throw new Exception("Can't add a Composite Package " + package.Name);
            }
            if (!packages.ContainsKey(package.Id))
            {
                this.packages.Add(package.Id, package);
            }
            else
            {
                this.packages[package.Id] = package;
            }
        }

        /// <summary>
        /// True when the IsSuperPkg flag is set, or when MasterId equals "SUPERCOMBOPACK" ignoring
        /// case; a null MasterId just fails the second test.
        /// </summary>
        public bool CheckSupper()
        {
            return this.IsSuperPkg || "SUPERCOMBOPACK".Equals(this.MasterId, StringComparison.CurrentCultureIgnoreCase);
        }

        public List<ChildExtPkgItem> ChildPkgDefs { get; set; }

        public List<LinkExtPkgItem> LinkPkgDefs { get; set; }

        /// <summary>
        /// The type check runs first, so a rejected item changes neither Children nor the package
        /// lookup.
        /// </summary>
        public void AddResourceItem(ResourceItem item, BasePackage pkg)
        {
            if (item.ResourceType != ResourceType.Package)
            {
                throw new Exception("Only a pakcage can be add as child resource item!");
            }
            Children.Add(item);
            AddOrUpdate(pkg);
        }

        /// <summary>
        /// Leaves the item's package in the lookup returned by GetChildrenPackage.
        /// </summary>
        public void RemoveResourceItem(ResourceItem item)
        {
            Children.Remove(item);
        }

        public List<ResourceItem> Children { get; set; }
        public List<KDComponent> Resources { get; set; }
        public string ProductPkgId { get; set; }
        public LicenseModel LicenseModel { get; set; }
        public List<PlugIn> InstallPlugIns { get; set; }
        public string PatchNum { get; set; }
        public List<string> ChildPkgIds { get; set; }

        /// <summary>
        /// Order is Children, then the license model's items, then each install plug-in's items,
        /// then each resource component's items. A null license model, plug-in list or resource
        /// list is skipped.
        /// </summary>
        public override IEnumerable<ResourceItem> GetAllResourceItems()
        {
            foreach (ResourceItem res in this.Children)
            {
                yield return res;
            }
            if (this.LicenseModel != null)
                foreach (ResourceItem res in this.LicenseModel.GetAllResourceItems())
                {
                    yield return res;
                }
            if (this.InstallPlugIns != null)
            {
                foreach (PlugIn plugin in this.InstallPlugIns)
                {
                    foreach (ResourceItem res in plugin.GetAllResourceItems())
                    {
                        yield return res;
                    }
                }
            }
            if (this.Resources != null)
            {
                foreach (KDComponent com in this.Resources)
                {
                    foreach (ResourceItem res in com.GetAllResourceItems())
                    {
                        yield return res;
                    }
                }
            }
        }

        /// <summary>
        /// Each child definition comes right before its package's items, so children A and B give
        /// A, A's items, B, B's items. Every child needs a loaded Package, which ReadFrom sets only
        /// for child files that exist.
        /// </summary>
        public override IEnumerable<IComponentItem> GetAllComponentItem()
        {
            foreach (ChildExtPkgItem com in ChildPkgDefs)
            {
                yield return com;
                foreach (IComponentItem item in com.Package.GetAllComponentItem())
                {
                    yield return item;
                }
            }
        }
        public override IEnumerable<PreSaveResult> PreSave()
        {
            foreach (ChildExtPkgItem item in ChildPkgDefs)
            {
                PreSaveType tp = PreSaveType.Update;
                yield return new PreSaveResult(item, tp);
                if (item is IComponentContainer)
                {
                    foreach (PreSaveResult it in (item as IComponentContainer).PreSave())
                    {
                        yield return it;
                    }
                }
            }
        }

        /// <summary>
        /// With recur, each child's ComponentPath is resolved against the composite file's folder,
        /// and the child is loaded only when it has a Type and the file exists. Any failure is
        /// rethrown naming the composite and child paths, with the inner exception kept.
        /// </summary>
        public static T ReadFrom<T>(string file, bool recur = true)
            where T : CompositePackage
        {
            T cp = BasePackage.ReadFrom<T>(file);
            string parentDir = System.IO.Path.GetDirectoryName(file);
            if (recur)
            {
                foreach (ChildExtPkgItem comRef in cp.ChildPkgDefs)
                {
                    // Stays empty in the error message if Path.Combine itself fails.
                    string childFile = "";
                    try
                    {
                        string pkgFile = System.IO.Path.Combine(parentDir, comRef.ComponentPath);
                        childFile = pkgFile;
                        if (comRef.Type != null && System.IO.File.Exists(pkgFile))
                        {
                            comRef.Package = BasePackage.ReadFrom(pkgFile);
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(string.Format("Fail to load Child Package {0}({1})", file, childFile) + ex.Message, ex);
                    }
                }
            }
            return cp;
        }

        /// <summary>
        /// Writes this composite first. With recur, each child's folder below the same directory is
        /// created even when the child has no Package, but only loaded children are written.
        /// </summary>
        public void Save(string file, bool recur = false)
        {
            Serializer.SaveObjectToXml(file, this);
            string parentDir = System.IO.Path.GetDirectoryName(file);
            if (recur)
            {
                foreach (ChildExtPkgItem comRef in this.ChildPkgDefs)
                {
                    string pkgFile = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(file), comRef.ComponentPath);
                    string parentChildDire = System.IO.Path.GetDirectoryName(pkgFile);
                    if (!System.IO.Directory.Exists(parentChildDire))
                    {
                        System.IO.Directory.CreateDirectory(parentChildDire);
                    }
                    if (comRef.Package != null)
                    {
                        comRef.Package.Save(pkgFile);
                    }
                }
            }
        }
    }
}
