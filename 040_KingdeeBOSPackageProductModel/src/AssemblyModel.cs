/*
 * Models an assembly package as several lists of components plus a KDServices block, and flattens
 * them for packaging and building. GetAllResourceItems gathers every component's output files once
 * and caches them. GetAllProjects picks out the components that report IsProject so they can be
 * compiled. GetAllComponents walks all the lists and, as it goes, rewrites each component's
 * SccComponentPath from the package's ConfigPath. ConfigPath has to be set first, which
 * BasePackage.ReadFrom does, or the SCC paths are left untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Diagnostics.Contracts;
using System.IO;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Package.ProductModel
{
    /// <summary>
    /// The XmlInclude attributes let XmlSerializer read and write the derived component types held
    /// in the List&lt;KDComponent&gt; properties. The KnownType attributes list the same types for
    /// DataContractSerializer.
    /// </summary>
    [Serializable]
    //KDComponent所有的子类
    [XmlInclude(typeof(ConentComponent))]
    [XmlInclude(typeof(ConentProjectComponent))]
    [XmlInclude(typeof(ContentProjectComponent))]
    [System.Runtime.Serialization.KnownType(typeof(SilverlightProjectComponent))]
    [XmlInclude(typeof(DotNetProjectComponent))]
    [System.Runtime.Serialization.KnownType(typeof(ClickOnceComponent))]
    [XmlInclude(typeof(ContentComponent))]
    [XmlInclude(typeof(AssemblyComponent))]
    [XmlInclude(typeof(ClickOnceComponent))]
    [System.Runtime.Serialization.KnownType(typeof(DotNetProjectComponent))]
    [XmlInclude(typeof(SilverlightProjectComponent))]
    [System.Runtime.Serialization.KnownType(typeof(ConentComponent))]
    [System.Runtime.Serialization.KnownType(typeof(ContentComponent))]
    [System.Runtime.Serialization.KnownType(typeof(AssemblyComponent))]
    [System.Runtime.Serialization.KnownType(typeof(ConentProjectComponent))]
    [System.Runtime.Serialization.KnownType(typeof(ContentProjectComponent))]
    public class AssemblyModel : BasePackage, IProjectEnumerable
    {
        /// <summary>
        /// Every list and KDServices start non-null, so the loops in this class can run on a
        /// freshly built package. XmlSerializer also runs this constructor before filling
        /// properties, so lists absent from the XML stay empty.
        /// </summary>
        public AssemblyModel()
        {
            PlugIns = new List<PlugIn>();
            Resources = new List<KDComponent>();
            TestPlugIns = new List<KDComponent>();
            OtherComponents = new List<KDComponent>();
            BusinessPlugIns = new List<KDComponent>();
            KDServices = new KDServices();
        }

        /// <summary>
        /// 升级后插件
        /// </summary>
        public List<PlugIn> PlugIns { get; set; }

        /// <summary>
        /// 服务模块
        /// </summary>
        public KDServices KDServices { get; set; }

        /// <summary>
        /// 其他组件
        /// </summary>
        public List<KDComponent> OtherComponents { get; set; }

        /// <summary>
        /// 测试插件
        /// </summary>
        public List<KDComponent> TestPlugIns { get; set; }

        /// <summary>
        /// 资源文件
        /// </summary>
        public List<KDComponent> Resources { get; set; }

        /// <summary>
        /// 业务插件集合
        /// </summary>
        public List<KDComponent> BusinessPlugIns { get; set; }

        /// <summary>
        /// 资源
        /// </summary>
        List<ResourceItem> ResourceItems { get; set; }

        /// <summary>
        /// Items are added in the order Resources, KDServices, PlugIns, OtherComponents,
        /// TestPlugIns, BusinessPlugIns, then Links, and duplicates are kept.
        /// </summary>
        public override IEnumerable<ResourceItem> GetAllResourceItems()
        {
            // The list is built on the first call and returned as is afterwards, so components
            // added to any list later are not reflected.
            if (ResourceItems != null)
            {
                return ResourceItems.AsEnumerable();
            }

            ResourceItems = new List<ResourceItem>();

            foreach (var component in Resources)
            {
                //添加资源文件夹
                foreach (var item in component.GetAllResourceItems())
                {
                    ResourceItems.Add(item);
                }
            }

            foreach (var item in KDServices.GetAllResourceItems())
            {
                ResourceItems.Add(item);
            }

            foreach (var item in PlugIns)
            {
                foreach (var resItem in item.GetAllResourceItems())
                {
                    ResourceItems.Add(resItem);
                }
            }

            foreach (var item in OtherComponents)
            {
                foreach (var resItem in item.GetAllResourceItems())
                {
                    ResourceItems.Add(resItem);
                }
            }

            foreach (var item in TestPlugIns)
            {
                foreach (var resItem in item.GetAllResourceItems())
                {
                    ResourceItems.Add(resItem);
                }
            }

            foreach (var item in BusinessPlugIns)
            {
                foreach (var resItem in item.GetAllResourceItems())
                {
                    ResourceItems.Add(resItem);
                }
            }

            // Links comes from BasePackage with no default, so it is null when the XML has no
            // Links element.
            if (Links != null)
            {
                foreach (var item in Links)
                {
                    foreach (var resItem in item.GetAllResourceItems())
                    {
                        ResourceItems.Add(resItem);
                    }
                }
            }

            return ResourceItems;
        }

        #region IProjectEnumerable 成员

        /// <summary>
        /// This is a lazy iterator, so nothing runs until it is enumerated. A PlugIn with a null
        /// Component throws only when the loop reaches it, after earlier projects have already been
        /// yielded. Resources are never inspected. ContentProjectComponent reports IsProject false,
        /// so it is skipped even though it derives from DotNetProjectComponent.
        /// </summary>
        public IEnumerable<DotNetProjectComponent> GetAllProjects()
        {
            foreach (var item in OtherComponents)
            {
                if (item.IsProject)
                {
                    yield return item as DotNetProjectComponent;
                }
            }

            foreach (var item in KDServices.GetAllProjects())
            {
                yield return item;
            }

            foreach (var item in PlugIns)
            {
                if (item.Component == null)
                {
                    throw new Exception(string.Format("{0}{1}", ResManager.LoadKDString("插件的Component属性不能为空:", "002561030021632", SubSystemType.BOS), item.Type));
                }
                if (item.Component.IsProject)
                {
                    yield return item.Component as DotNetProjectComponent;
                }
            }

            foreach (var item in TestPlugIns)
            {
                if (item.IsProject)
                {
                    yield return item as DotNetProjectComponent;
                }
            }

            foreach (var item in BusinessPlugIns)
            {
                if (item.IsProject)
                {
                    yield return item as DotNetProjectComponent;
                }
            }


        }

        #endregion

        #region IComponentContainer 成员

        /// <summary>
        /// Components are yielded in the order OtherComponents, KDServices projects, plugin
        /// components, TestPlugIns, BusinessPlugIns, then Resources. Each enumeration calls
        /// FormateSccPath before yielding an item, so enumerating again rebuilds the SCC paths.
        /// Unlike GetAllProjects, this includes Resources and non-project items.
        /// </summary>
        public IEnumerable<KDComponent> GetAllComponents()
        {

            foreach (var item in OtherComponents)
            {
                FormateSccPath(item);
                yield return item;
            }

            foreach (var item in KDServices.GetAllProjects())
            {
                FormateSccPath(item);
                yield return item;
            }

            foreach (var item in PlugIns)
            {

                FormateSccPath(item.Component);
                yield return item.Component;
            }

            foreach (var item in TestPlugIns)
            {
                FormateSccPath(item);
                yield return item;
            }

            foreach (var item in BusinessPlugIns)
            {
                FormateSccPath(item);
                yield return item;
            }

            foreach (var item in Resources)
            {
                FormateSccPath(item);
                yield return item;
            }
        }
        /// <summary>
        /// Replaces SccComponentPath with a one-entry list holding ComponentPath resolved against
        /// the folder of the package file. For example, ConfigPath C:\pkg\app.xml and ComponentPath
        /// src\A.csproj give C:\pkg\src\A.csproj. A rooted ComponentPath is kept as is, because
        /// that is how Path.Combine behaves.
        /// </summary>
        void FormateSccPath(KDComponent item)
        {
            //配置文件路径为空的情况，多出现在反序列化为编译对象的时候
            if (ConfigPath is null || ConfigPath.Length == 0) return;
            item.SccComponentPath = new List<string>();
            string str = Path.Combine(Path.GetDirectoryName(ConfigPath), item.ComponentPath);
            item.SccComponentPath.Add(str);
        }

        /// <summary>
        /// BasePackage.PreSave enumerates this, so it marks each component for update and triggers
        /// the same SCC path refresh.
        /// </summary>
        public override IEnumerable<IComponentItem> GetAllComponentItem()
        {
            return GetAllComponents();
        }

        #endregion
    }
}
