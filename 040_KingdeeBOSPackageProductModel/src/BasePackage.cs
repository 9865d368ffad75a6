/*
 * Abstract base for every package type, adding deployment settings, dependency lists and install
 * messages to BaseModule and handling loading and saving through Serializer. Subclasses supply the
 * resource and component lists, and PreSave turns the component list into update results.
 * ReadFrom(string) inspects the root element to pick AssemblyModel, DataModel or CompositePackage.
 * Every ReadFrom path records ConfigPath, which is not serialized, and then normalizes Deploy
 * through FixHistoryData.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using System.Security;
using Kingdee.BOS.Resource;
using System.Xml.Schema;

namespace Kingdee.BOS.Package.ProductModel
{
    /// <summary>
    /// 包模型
    /// </summary>
    [XmlRoot("Package")]
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(DynamicLinkComponent))]
    public abstract class BasePackage : BaseModule, IResourceEnumerable, IComponentContainer
    {
        #region IResourceEnumerable 成员

        public abstract IEnumerable<ResourceItem> GetAllResourceItems();

        #endregion

		#region IComponentContainer 成员

        public abstract IEnumerable<IComponentItem> GetAllComponentItem();

        /// <summary>
        /// 预处理：包内每个组件都按更新处理
        /// </summary>
        public virtual IEnumerable<PreSaveResult> PreSave()
        {
            // The component enumeration runs only as results are consumed, and in AssemblyModel
            // that also refreshes each component's SCC path.
            foreach (IComponentItem item in GetAllComponentItem())
            {
                yield return new PreSaveResult(item, PreSaveType.Update);
            }
        }

        #endregion


        /// <summary>
        /// These defaults apply to new packages and to loaded ones whose XML lacks the elements,
        /// since XmlSerializer calls this constructor first. Issues, Links, ExclusivePackages and
        /// the message lists get no default and may be null.
        /// </summary>
        public BasePackage()
        {
            this.Deploy = DeployType.Business;
            this.RequiredPackages = new List<RequiredPackage>();
            DeployEdition = "ALL";
            PatchType = "ALL";
        }

        /// <summary>
        /// 要求安装该插件所需的最低小版本
        /// </summary>
        public string BOSVersion { get; set; }

        /// <summary>
        /// 包含文件应该如何CodeBase指向的路径
        /// </summary>
        public string CodeBase { get; set; }

        /// <summary>
        /// 包依赖信息
        /// </summary>
        public List<RequiredPackage> RequiredPackages { get; set; }

        /// <summary>
        /// 本包依赖的包路径
        /// </summary>
        [Obsolete("此方法已废除，请使用RequiredPackages")]
        public List<string> DependentPackages { get; set; }

        /// <summary>
        /// 与之不兼容包列表
        /// </summary>
        public List<string> ExclusivePackages { get; set; }

        /// <summary>
        /// 本升级包是在某一个升级包的基础，基于哪个发布出来的(如以09/10.0.1765.1/BOS_Package_10.0.1765.1_Form.cppkg为基础)
        /// </summary>
        public string ExtendedPackageId { get; set; }

        /// <summary>
        /// 组件标识Rule文件的路径
        /// </summary>
        public string ValidateRule { get; set; }

        /// <summary>
        /// 组件范围Rule文件的路径
        /// </summary>
        public string CustomRule { get; set; }

        /// <summary>
        /// 是否超级升级包
        /// </summary>
        public bool IsSuperPkg { get; set; }

        /// <summary>
        /// 是否包含上次继承升级包内容
        /// </summary>
        public bool IncludedExtended { get; set; }

        /// <summary>
        /// 开发阶段类型
        /// </summary>
        public DevPhases DevPhase { get; set; }

        /// <summary>
        /// 允许中断
        /// </summary>
        public bool CanBeStopped { get; set; }

        /// <summary>
        /// 部署版本
        /// </summary>
        public string DeployEdition { get; set; }

        /// <summary>
        /// 补丁类型
        /// </summary>
        public string PatchType { get; set; }

        /// <summary>
        /// 执行基准版本
        /// </summary>
        public string ExecuteBaseVersion { get; set; }

        /// <summary>
        /// 执行目标版本
        /// </summary>
        public string ExecuteTopVersion { get; set; }


        /// <summary>
        /// 持久化对象
        /// </summary>
        /// <param name="xmlfile"></param>
        public virtual void Save(string xmlfile)
        {
            // XmlIgnore members such as ConfigPath are not written, so a reloaded package takes
            // its ConfigPath from the file it was read from.
            Serializer.SaveObjectToXml(xmlfile, this);
        }

        /// <summary>
        /// 从XML文件中读取指定类型的包
        /// </summary>
        /// <param name="xmlfile"></param>
        /// <returns></returns>
        public static T ReadFrom<T>(string xmlfile) where T : BasePackage
        {
            T config = Serializer.ReadXmlToObject<T>(xmlfile);
            // ConfigPath is XmlIgnore, so it has to be assigned after deserialization.
            // AssemblyModel uses its folder to resolve component paths.
            config.ConfigPath = xmlfile;
            return (T)FixHistoryData(config);
        }

        /// <summary>
        /// 从XML文件中读取指定类型的包
        /// </summary>
        /// <param name="type"></param>
        /// <param name="xmlfile"></param>
        /// <returns></returns>
        public static BasePackage ReadFrom(Type type, string xmlfile)
        {
            var ret = Serializer.ReadXmlToObject(type, xmlfile) as BasePackage;
            ret.ConfigPath = xmlfile;
            return FixHistoryData(ret);
        }

        /// <summary>
        /// 将旧的Management类型的升级包转换为新的格式
        /// </summary>
        /// <param name="package"></param>
        /// <returns></returns>
        private static BasePackage FixHistoryData(BasePackage package)
        {
            // This runs only on loaded packages: any package whose Deploy equals the enum's zero
            // value after deserialization is switched to Management.
            if (package.Deploy == default(DeployType))
            {
                package.Deploy = DeployType.Management;
            }
            return package;
        }

        /// <summary>
        /// 从XML文件中读取指定的组件
        /// </summary>
        /// <param name="xmlfile"></param>
        /// <returns></returns>
        public static BasePackage ReadFrom(string xmlfile)
        {
            XmlDocument doc = new XmlDocument();
            // Clearing XmlResolver keeps the loader from fetching external resources the file
            // refers to, since only the root name is needed here. The file is then read a second
            // time by the typed ReadFrom.
            doc.XmlResolver = null;
            doc.Load(xmlfile);
            // The root element name decides the concrete type, and any other name reaches the
            // exception at the end.
            switch (doc.DocumentElement.Name)
            {
                case "AssemblyModel":
                    return BasePackage.ReadFrom<AssemblyModel>(xmlfile);
                case "DataModel":
                    //DataModel包要获取BusinessObject的FullPath
                    DataModel dataModel = BasePackage.ReadFrom<DataModel>(xmlfile);
                    // Each list's paths are resolved only when that list is present.
                    if (dataModel.LinkBusinessObjects != null)
                    {
                        //原始路径
                        string currentDir = Path.GetDirectoryName(xmlfile);
                        foreach (var link in dataModel.LinkBusinessObjects)
                        {
                            // FullPath is the link's ComponentPath resolved against the package
                            // file's folder, so C:\pkg\model.xml with bo\Sale.bos gives
                            // C:\pkg\bo\Sale.bos.
                            link.FullPath = Path.Combine(currentDir, link.ComponentPath);
                        }
                    }
                    if (dataModel.BusinessObjects != null)
                    {
                        foreach (var item in dataModel.BusinessObjects)
                        {
                            // Business objects use the same resolution as links, so both lists
                            // point at files relative to the package file.
                            string tempDir = Path.GetDirectoryName(xmlfile);
                            item.FullPath = Path.Combine(tempDir, item.ComponentPath);
                        }
                    }
                    return dataModel;
                case "CompositePackage":
                    return BasePackage.ReadFrom<CompositePackage>(xmlfile);
            }
            // Thrown for any root name not matched, including well-formed package XML of a type
            // not handled by the switch.
            throw new Exception("未识别的文档类型:" + doc.DocumentElement.Name);
        }

        /// <summary>
        /// 部署环境
        /// </summary>
        public DeployType Deploy { get; set; }

        /// <summary>
        /// 插件的类型
        /// </summary>
        public PackageCategory PackageCategory { get; set; }

        /// <summary>
        /// 是否替换生产环境的文件
        /// </summary>
        public bool IsReplace { get; set; }

        /// <summary>
        /// 包的语言包类型
        /// </summary>
        public int LocaleId { get; set; }

        /// <summary>
        /// 附加开发者的问题
        /// </summary>
        public List<Issue> Issues { get; set; }

        /// <summary>
        /// 动态链接集合
        /// </summary>
        public List<DynamicLinkComponent> Links { get; set; }

        /// <summary>
        /// 配置文件路径
        /// </summary>
        [XmlIgnore]
        public string ConfigPath { get; set; }

        /// <summary>
        /// 升级前消息
        /// </summary>
        public List<InstallMessage> PreInstallMsg { get; set; }

        /// <summary>
        /// 升级后消息
        /// </summary>
        public List<InstallMessage> AfterInstallMsg { get; set; }
    }
}
