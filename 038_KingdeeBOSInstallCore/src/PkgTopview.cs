/*
 * Simplified view of a package for display and transfer. It copies summary fields such as ISV,
 * ids, version, publish date and patch and install types, and keeps the full package objects,
 * signature and install messages alongside. Properties marked JsonIgnore stay out of Json.NET
 * output, so serialized JSON holds only the summary, UpgradeSelfItems, MCInfo and
 * InstallStartInfo. PreInstallArg sends one as its Data.
 */
using Kingdee.BOS.Package.ProductModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Web;

namespace Kingdee.BOS.Install.Core
{
    /// <summary>
    /// 对外展示Package信息，使用展示专家的Package做简化封装
    /// </summary>
    public class PkgTopview
    {
        public string Description { get; set; }

        /// <summary>
        /// Only Description goes into JSON; DisplayDescription exists in memory only.
        /// </summary>
        [JsonIgnore]
        public string DisplayDescription { get; set; }

        /// <summary>
        /// 服务提供商全称
        /// </summary>
        public string ISV { get; set; }

        /// <summary>
        /// 服务提供商编码
        /// </summary>
        public string ISVCode { get; set; }

        /// <summary>
        /// 服务提供商名称
        /// </summary>
        public string ISVName { get; set; }
        public string PkgId { get; set; }
        public string PkgName { get; set; }
        public string PkgVersion { get; set; }
        public DateTime PublishDate { get; set; }
        public string ToolVersion { get; set; }
        /// <summary>
        /// 部署版本
        /// </summary>
        public string DeployEdition { get; set; }

        /// <summary>
        ///  补丁类型[ALPHA:公测补丁;SP:Service pack;HF:hotfix]
        /// </summary>
        public string PatchType { get; set; }

        /// <summary>
        /// SNAPSHOT 0  (镜像/快照)
        /// </summary>
        public int EnvmentEdition { get; set; }

        /// <summary>
        /// [NONE:无;FORCE:强制安装;CANCEL:取消安装]
        /// </summary>
        public string InstallType { get; set; }
        /// <summary>
        /// The signature, verification content, package and manifest are in memory only. After a
        /// JSON round trip they are null and must be loaded again before anything reads them.
        /// </summary>
        [JsonIgnore]
        public Signature Signature { get; set; }
        [JsonIgnore]
        public SignVerifyContent SignVerifyContent { get; set; }
        [JsonIgnore]
        public BasePackage PkgInfo { get; set; }
        [JsonIgnore]
        public Manifest Manifest { get; set; }
        /// <summary>
        /// 升级自身勾中内容，如核心框架
        /// </summary>
        public List<string> UpgradeSelfItems { get; set; }
        [JsonIgnore]
        public List<InstallMessage> PreInstallMsg { get; set; } //安装前通知
        [JsonIgnore]
        public List<InstallMessage> AfterInstallMsg { get; set; } //安装后通知

        public MCInfo MCInfo { get; set; }

        public List<InstallStartInfo> InstallStartInfo { get; set; }
    }
}
