/*
 * Holds the serializable product-level descriptions: service component groups, a plug-in with its
 * host and kind, developer and project-type records, and a patch package. KDServices and PlugIn
 * gather resource items by walking their component lists, and KDServices also picks out the
 * components flagged as projects. The resource walks are lazy iterators, so nothing is collected
 * until a caller enumerates them.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Kingdee.BOS.Package.ProductModel
{
    [Serializable]
    public class KDServices : IResourceEnumerable, IProjectEnumerable
    {
        /// <summary>
        /// All five component lists start empty, so the enumerators can loop over them without null
        /// checks unless a caller later assigns null.
        /// </summary>
        public KDServices()
        {
            Resources = new List<KDComponent>();
            DataEntities = new List<KDComponent>();
            Contracts = new List<KDComponent>();
            ServiceHelpers = new List<KDComponent>();
            AppServices = new List<KDComponent>();
        }
        public List<KDComponent> DataEntities { get; set; }
        public List<KDComponent> Contracts { get; set; }
        public List<KDComponent> ServiceHelpers { get; set; }
        public List<KDComponent> AppServices { get; set; }
        public List<KDComponent> Resources { get; set; }

        #region IProjectEnumerable Members

        /// <summary>
        /// Yields the resources of every component in Resources first, then the resources of each
        /// project found by GetAllProjects; a project listed under Resources is reached by both
        /// loops.
        /// </summary>
        public IEnumerable<ResourceItem> GetAllResourceItems()
        {
            foreach (var item in Resources)
            {
                foreach (var r in item.GetAllResourceItems())
                {
                    yield return r;
                }
                
            }
            foreach (var item in GetAllProjects())
            {
                foreach (var r in item.GetAllResourceItems())
                {
                    yield return r;
                }
            }
        }

        #endregion
        /// <summary>
        /// Scans the groups in the order Resources, DataEntities, Contracts, AppServices,
        /// ServiceHelpers and keeps only components whose IsProject flag is set, cast to
        /// DotNetProjectComponent.
        /// </summary>
        public IEnumerable<DotNetProjectComponent> GetAllProjects()
        {
            foreach (var item in Resources)
            {
                if (item.IsProject)
                {
                    yield return item as DotNetProjectComponent;
                }
            }
            foreach (var item in DataEntities)
            {
                if (item.IsProject)
                {
                    yield return item as DotNetProjectComponent;
                }
            }
            foreach (var item in Contracts)
            {
                if (item.IsProject)
                {
                    yield return item as DotNetProjectComponent;
                }
            }
            foreach (var item in AppServices)
            {
                if (item.IsProject)
                {
                    yield return item as DotNetProjectComponent;
                }
            }
            foreach (var item in ServiceHelpers)
            {
                if (item.IsProject)
                {
                    yield return item as DotNetProjectComponent;
                }
            }
        }
    }
    public class PatchPackage : BasePackage
    {
        public override IEnumerable<ResourceItem> GetAllResourceItems()
        {
            throw new NotImplementedException();
        }

        public override IEnumerable<IComponentItem> GetAllComponentItem()
        {
            throw new NotImplementedException();
        }
    }
    [Serializable]
    public class PlugIn : IResourceEnumerable
    {
        /// <summary>
        /// New plug-ins default to the RunTime kind with an empty Resources list; Component is left
        /// unset.
        /// </summary>
        public PlugIn()
        {
            Resources = new List<KDComponent>();
            this.PlugInKind = PlugInKind.RunTime;
        }
        public PlugInKind PlugInKind { get; set; }
        public HostType Type { get; set; }
        //如果菜单插件有多个，菜单插件作为真正运行的插件
        public KDComponent Component { get; set; }
        /// <summary>
        /// 就菜单插件而言，菜单插件必须为component的isMainProject设置为true
        /// </summary>
        //实现依赖于model部署的module（即eas的dll）。
        public List<KDComponent> Resources { get; set; }

        #region IProjectEnumerable Members

        /// <summary>
        /// Returns the resources of the supporting components first and the main Component's
        /// resources last; Component is dereferenced without a check, so it must be set before
        /// enumerating.
        /// </summary>
        public IEnumerable<ResourceItem> GetAllResourceItems()
        {
            foreach (var item in Resources)
            {
                foreach (var r in item.GetAllResourceItems())
                {
                    yield return r;
                }

            }
            foreach (var r in Component.GetAllResourceItems())
            {
                yield return r;
            }
        }

        #endregion
    }

    [Serializable]
    public class ISV
    {
        /// <summary>
        /// A new developer record starts at level 1.
        /// </summary>
        public ISV()
        {
            Level = 1; //默认为1级
        }
        public string Id { get; set; }
        /// <summary>
        /// 开发商编码
        /// </summary>
        public string DevCode { get; set; }
        public int Level { get; set; }
        /// <summary>
        /// 开发商名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 开发商说明
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// 开发商类型
        /// </summary>
        public string ISVType { get; set; }
    }
    [Serializable]
    public class ProjectType
    {
        /// <summary>
        /// ReferencePaths starts empty so paths can be added directly after construction.
        /// </summary>
        public ProjectType()
        {
            ReferencePaths = new List<string>();
        }
        public string Name { get; set; }
        public List<string> ReferencePaths { get; set; }
    }
}
