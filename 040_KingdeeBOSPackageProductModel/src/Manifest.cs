/*
 * Describes an installable package as an XML document rooted at Package: identity, version,
 * compatibility lists, dependencies and the resource items it carries. Create copies these values
 * from a BasePackage and collects every resource item the package yields. ReadFrom and Save move a
 * manifest to and from XML through Serializer, and Clone makes a copy limited to selected
 * resources. PackageType and EnumPackageType are worked out on read from the stored type name and
 * have empty setters, so they never hold state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Package.ProductModel
{
    /// <summary>
    /// 描述文件
    /// </summary>
    [Serializable]
    [XmlRoot("Package")]
    [XmlInclude(typeof(KDComponent))]
    [XmlInclude(typeof(DataModel))]
    [XmlInclude(typeof(AssemblyModel))]
    [XmlInclude(typeof(CompositePackage))]
    public class Manifest
    {
        public static Manifest Create(BasePackage package)
        {
            Manifest m = new Manifest();
            m.PackageId = package.Id;
            m.ISVId = package.Developer.Id;
            m.MasterId = package.MasterId;
            m.Version = package.Version == null ? "1.0.0.0" : package.Version.ToString();
            m.Deploy = package.Deploy;
            m.PackageName = package.Name;
            m.PackageCategory = package.PackageCategory;
            // The assembly-qualified name is stored so that PackageType can rebuild the package
            // class when the manifest is read back.
            m.packageType = package.GetType().AssemblyQualifiedName;
            // Without a version policy, CompatibleVersions and NonCompatibleVersions stay null
            // instead of becoming empty lists.
            if (package.VersionPolicy != null)
            {
                m.CompatibleVersions = package.VersionPolicy.CompatibleVersions.Select(v => v.ToString()).ToList();
                m.NonCompatibleVersions = package.VersionPolicy.NonCompatibleVersions.Select(v => v.ToString()).ToList();
            }
            m.DependentPackageIds = package.DependentPackages;
            m.RequiredPackages = package.RequiredPackages;
            m.ExclusivePackageIds = package.ExclusivePackages;
            m.ExtendedPackageId = package.ExtendedPackageId;
            m.BOSVersion = package.BOSVersion;
            m.IsReplace = package.IsReplace;
            m.IsSuperPkg = package.IsSuperPkg;
            m.ValidateRule = package.ValidateRule;
            m.CustomRule = package.CustomRule;
            m.ExecuteBaseVersion = package.ExecuteBaseVersion;
            m.ExecuteTopVersion = package.ExecuteTopVersion;
           
            // Resource items are appended to the empty list made by the constructor, in the order
            // GetAllResourceItems yields them.
            foreach (ResourceItem r in package.GetAllResourceItems())
            {
                m.ResourceItems.Add(r);
            }
            return m;
        }

        public Manifest()
        {
            // XmlSerializer runs this constructor before it applies attributes, so a document
            // without Deploy or PackageCategory keeps Business and FuncPackage. ResourceItems
            // starts as an empty list rather than null.
            this.ResourceItems = new List<ResourceItem>();
            this.Deploy = DeployType.Business;
            this.PackageCategory = PackageCategory.FuncPackage;
        }

        /// <summary>
        /// 包Id
        /// </summary>
        [XmlAttribute("Id")]
        public string PackageId { get; set; }

        /// <summary>
        /// 包名
        /// </summary>
        [XmlAttribute("PackageName")]
        public string PackageName { get; set; }
        /// <summary>
        /// 主包名，如对于BOS组件，都要指向BOS的Id
        /// </summary>
        [XmlAttribute("Master")]
        public string MasterId { get; set; }

        /// <summary>
        /// 版本号，如4.8.8.0.7
        /// </summary>
        [XmlAttribute("Version")]
        public string Version { get; set; }

        /// <summary>
        /// 自定义校验规则
        /// </summary>
        public string ValidateRule { get; set; }

        /// <summary>
        /// 自定义校验
        /// </summary>
        public string CustomRule { get; set; }

        /// <summary>
        /// 是否超级包
        /// </summary>
        [XmlAttribute]
        public bool IsSuperPkg { get; set; }

        /// <summary>
        /// 兼容的版本
        /// </summary>
        public List<string> CompatibleVersions
        {
            get;
            set;
        }

        /// <summary>
        /// Filled by Create next to CompatibleVersions and left null when the package has no
        /// version policy.
        /// </summary>
        public List<string> NonCompatibleVersions { get; set; }

        /// <summary>
        /// 软件开发商Id
        /// </summary>
        [XmlElement("ISV")]
        public string ISVId { get; set; }

        /// <summary>
        /// 必须依赖的包
        /// </summary>
        public List<RequiredPackage> RequiredPackages { get; set; }

        /// <summary>
        /// 必须依赖的包Id
        /// </summary>
        [Obsolete("此属性已废除，请使用RequiredPackages")]
        public List<string> DependentPackageIds
        {
            get;
            set;
        }

        /// <summary>
        /// 排斥的包
        /// </summary>
        public List<string> ExclusivePackageIds
        {
            get;
            set;
        }

        /// <summary>
        /// 基础技术部门维护的包，在升级bos时替代的客制化包类型
        /// </summary>
        public string ExtendedPackageId
        {
            get;
            set;
        }

        /// <summary>
        /// 是否包含替换的前置包
        /// 如在这种替换场景下
        /// ManifestAddon1(替换插件1)
        ///     extends ManifestAddon2(插件2)
        ///     Included=false
        /// ManifestAddonPatch(替换前置补丁)
        ///     extends ManifestAddon1
        ///     Included=true
        /// </summary>
        public bool IncludedExtended
        {
            get;
            set;
        }

        /// <summary>
        /// 兼容的BOS框架版本
        /// </summary>
        public string BOSVersion
        {
            get;
            set;
        }

        /// <summary>
        /// 资源文件项
        /// </summary>
        [XmlArray("Resource")]
        public List<ResourceItem> ResourceItems { get; set; }

        /// <summary>
        /// 作用区域，生产，开发或测试
        /// </summary>
        [XmlAttribute("Deploy")]
        public DeployType Deploy { get; set; }

        /// <summary>
        /// 用户隐藏
        /// </summary>
        [XmlAttribute("Hidden")]
        public bool Hidden { get; set; }

        /// <summary>
        /// 包类别,由于是枚举，默认值为0，与当前类别不兼容，因此默认值设置为1
        /// </summary>
        [XmlAttribute("PackageCategory")]
        public PackageCategory PackageCategory
        {
            get;
            set;
        }

        /// <summary>
        /// 按照名称空间+类全名，如Kingdee.BOS.Package.ProductModel.Package
        /// </summary>
        [XmlAttribute("Type")]
        public string packageType { get; set; }

        /// <summary>
        /// 组件包签名
        /// </summary>
        public Signature Signature { get; set; }

        /// <summary>
        /// 签名文字
        /// </summary>
        public SignVerifyContent SignVerifyContent { get; set; }

        /// <summary>
        /// 执行的基础版本，小于该版本不执行
        /// </summary>
        public string ExecuteBaseVersion { get; set; }

        /// <summary>
        /// 执行的最高版本，如果空则总是执行
        /// 如果大于该版本，就不会执行，如果低于该版本并在执行基础版本之上，则允许执行
        /// </summary>
        public string ExecuteTopVersion { get; set; }

        /// <summary>
        /// The getter takes the text before the first comma, keeps its last dot-separated segment
        /// and looks that class up in BasePackage's namespace and assembly. For example,
        /// "X.Y.DataModel, Other" resolves to DataModel beside BasePackage. A class not found there
        /// gives null, and a blank name throws. The setter discards values.
        /// </summary>
        [XmlIgnore]
        public System.Type PackageType
        {
            set
            {
            }
            get
            {
                string fulName = this.packageType.Split(',').FirstOrDefault();
                if (string.IsNullOrWhiteSpace(fulName))
                {
                    throw new Exception(ResManager.LoadKDString("未知的类型:", "002561030021636", SubSystemType.BOS) + packageType);
                }
                string[] objs = fulName.Split('.');
                string className = objs[objs.Length - 1];
                var e = typeof(BasePackage);
                string typeString = e.Namespace + "." + className + ", " + e.Assembly.GetName().Name;
                return Type.GetType(typeString);
            }
        }

        [XmlIgnore]
        public LinkedList<string> ExtendedPackageList { get; set; }

        /// <summary>
        /// Maps the resolved class to the enum. Only AssemblyModel, DataModel and CompositePackage
        /// are recognised; any other result, including null, throws. Each branch recomputes
        /// PackageType, and the setter ignores values.
        /// </summary>
        [XmlIgnore]
        public PackageType EnumPackageType
        {
            get
            {
                PackageType pkgtype = Kingdee.BOS.Package.ProductModel.PackageType.AssemblyModel;
                if (PackageType == typeof(AssemblyModel))
                {
                    pkgtype = Kingdee.BOS.Package.ProductModel.PackageType.AssemblyModel;
                }
                else if (PackageType == typeof(DataModel))
                {
                    pkgtype = Kingdee.BOS.Package.ProductModel.PackageType.DataModel;
                }
                else if (PackageType == typeof(CompositePackage))
                {
                    pkgtype = Kingdee.BOS.Package.ProductModel.PackageType.CompositePackage;
                }
                else
                {
                    throw (new NotImplementedException());
                }
                return pkgtype;
            }
            set
            {
            }
        }

        public bool IsReplace { get; set; }

        [XmlIgnore]
        public Dictionary<int, string> Names { get; set; }

        [XmlIgnore]
        public Dictionary<int, string> Descriptions { get; set; }

        /// <summary>
        /// 判断是否超级组合包
        /// </summary>
        /// <returns></returns>
        public bool CheckSupper()
        {
            // A package counts as a super combo package if its flag is set or if its Master id
            // equals SUPERCOMBOPACK, compared without case under the current culture.
            return this.IsSuperPkg || "SUPERCOMBOPACK".Equals(this.MasterId, StringComparison.CurrentCultureIgnoreCase);
        }

        public static Manifest ReadFrom(string file)
        {
            return Serializer.ReadXmlToObject<Manifest>(file);
        }

        public static Manifest ReadFrom(Stream stream)
        {
            return Serializer.ReadXmlToObject<Manifest>(stream);
        }

        public void Save(string file)
        {
            Serializer.SaveObjectToXml(file, this);
        }

        /// <summary>
        /// MemberwiseClone is shallow, so the version lists, package lists, Signature and name
        /// dictionaries stay shared with the original. Only ResourceItems becomes a new list,
        /// holding the same items for which filter returns true.
        /// </summary>
        public Manifest Clone(Func<ResourceItem, bool> filter)
        {
            Manifest p = this.MemberwiseClone() as Manifest;
            p.ResourceItems = this.ResourceItems.Where(r => filter(r)).ToList();
            return p;
        }
    }
}
