/*
 * Serializable descriptions of installed sites. SiteInfo holds a site's identity, installed
 * packages, services and the deploy items that make it up, and GetDeployItems walks those items in
 * a fixed order. MCSiteInfo adds a file server item to that walk, and BizSiteInfo adds the
 * management center URL. WinService describes one Windows service listed in SiteInfo.Services.
 * SignControlInfo holds a sign-in prompt setting with messages in three languages.
 */
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Kingdee.BOS.Install.Core
{
    /// <summary>
    /// Level chooses between the default login box and a custom one; Url only matters for the
    /// custom case.
    /// </summary>
    public  class SignControlInfo
    {
        /// <summary>
        /// 0 默认登录框 1 自定义验证框
        /// </summary>
        public int Level { set; get; }

        /// <summary>
        /// 中文提示信息
        /// </summary>
        public string CHSMessage { set; get; }

        /// <summary>
        /// 繁体中文提示
        /// </summary>
        public string CHTMessage { set; get; }

        /// <summary>
        /// 英文提示
        /// </summary>
        public string ENMessage { set; get; }

        /// <summary>
        /// 自定义验证的URL
        /// </summary>
        public string Url { set; get; }
    }

    [DataContract]
    [Serializable]
    public class SiteInfo
    {
        [DataMember]
        public String Id { get; set; }


        [DataMember]
        public String Owner { get; set; }

        [DataMember]
        public bool IsCreated { get; set; }

        [DataMember]
        public SiteInfoType Type { get; set; }


        [DataMember]
        public List<StartPkgInfo> InstalledPkgs { get; set; }

        /// <summary>
        /// 安装路径
        /// </summary>
        [DataMember]
        public String InstallPath { get; set; }

        /// <summary>
        /// 部署站点
        /// </summary>
        [DataMember]
        public DeployItem DeploySite { get; set; }
        /// <summary>
        /// 卫士站点
        /// </summary>
        [DataMember]
        public DeployItem GuardSite { get; set; }
        /// <summary>
        /// Click Once工作目录
        /// </summary>
        [DataMember]
        public DeployItem ClickOnceDeploy { get; set; }

        /// <summary>
        /// 计算服务项
        /// </summary>
        [DataMember]
        public DeployItem ComputingService { get; set; }

        /// <summary>
        /// 服务
        /// </summary>
        [DataMember]
        public List<WinService> Services { get; set; }

        /// <summary>
        /// 主目录索引的字符串：{BelongToSite}|{Id}|{Version}|{PatchVersion}|{CommponentVersion}，
        /// 旧版格式：{BelongToSite}|{Id}|{Version}|{PatchVersion}
        /// </summary>
        [DataMember]
        public string MasterKeys { get; set; }

        /// <summary>
        /// 从属站点，当SiteInfoType == Master时为null
        /// </summary>
        [DataMember]
        public String BelongToSite { get; set; }
       

        /// <summary>
        /// It is a DataMember but also XmlIgnore, so DataContractSerializer writes it while
        /// XmlSerializer leaves it out. After an XML round trip it is empty.
        /// </summary>
        [DataMember]
        [XmlIgnore]
        public string RemoteHostName { get; set; }

        /// <summary>
        /// 获取指定站点，部署的运维站点
        /// </summary>
        /// <returns>返回站点站点部署项</returns>
        public virtual IEnumerable<DeployItem> GetDeployItems()
        {

            // DeploySite is yielded with no null check, so callers can receive a null first item.
            // The optional items after it are skipped when null.
            yield return DeploySite;

            // The order is fixed: DeploySite, then ClickOnceDeploy, ComputingService and
            // GuardSite. Because this is an iterator, the properties are read when the sequence is
            // enumerated, not when the method is called, so later changes show up in a later
            // enumeration.
            if (ClickOnceDeploy != null)
                yield return ClickOnceDeploy;

            if (ComputingService != null)
                yield return ComputingService;

            if (GuardSite != null)
                yield return GuardSite;
        }

        /// <summary>
        /// Lists and log output show the site by its Id; an unset Id gives null.
        /// </summary>
        public override string ToString()
        {
            return Id;
        }
    }

    /// <summary>
    /// 管理中心站点
    /// </summary>
    [DataContract]
    [Serializable]
    [KnownType(typeof(MCSiteInfo))]
    [KnownType(typeof(BizSiteInfo))]
    public class MCSiteInfo : SiteInfo
    {
        /// <summary>
        /// 文件服务器部署项
        /// </summary>
        [DataMember]
        public DeployItem FileServer { get; set; }

        /// <summary>
        /// 获取指定站点，部署的运维站点
        /// </summary>
        /// <returns>返回站点站点部署项</returns>
        public override IEnumerable<DeployItem> GetDeployItems()
        {
            // Keeps the base order and appends FileServer last, only when it is set. A management
            // center site with every optional item set yields five items.
            foreach (DeployItem item in base.GetDeployItems())
                yield return item;
            if (FileServer != null)
                yield return FileServer;
        }
    }

    /// <summary>
    /// 业务站点
    /// </summary>
    [DataContract]
    [Serializable]
    [KnownType(typeof(MCSiteInfo))]
    [KnownType(typeof(BizSiteInfo))]
    public class BizSiteInfo : SiteInfo
    {
        /// <summary>
        /// Every BizSiteInfo built with new starts with a local management center URL on port 8000.
        /// DataContractSerializer skips constructors, so a deserialized instance whose data lacks
        /// MCUrl keeps null instead.
        /// </summary>
        public BizSiteInfo()
        {
            MCUrl = "http://localhost:8000";
        }

        /// <summary>
        /// 管理中心URL
        /// </summary>
        [DataMember]
        public String MCUrl { get; set; }
        /// <summary>
        /// 工作流执行服务完整主机名
        /// </summary>
        [DataMember]
        [Obsolete("已废除，请使用Services")]
        public string WorkFlowExeFile { get; set; }
        /// <summary>
        /// 工作流执行计划服务名
        /// </summary>
        [DataMember]
        [Obsolete("已废除，请使用Services")]
        public string WorkFlowServiceName { get; set; }
    }


    /// <summary>
    /// One entry of SiteInfo.Services: the service name and display text, the executable, the
    /// account it runs under, and whether it starts automatically.
    /// </summary>
    [DataContract]
    [Serializable]
    public class WinService
    {
        [DataMember]
        public String Name { get; set; }
        [DataMember]
        public String DisplayName { get; set; }

        [DataMember]
        public String Description { get; set; }

        [DataMember]
        public String ExeableFile { get; set; }

        [DataMember]
        public String User { get; set; }

        [DataMember]
        public String Pwd { get; set; }

        [DataMember]
        public bool AutoStart { get; set; }
    }
}
