using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Kingdee.BOS.Install.Core
{
    /// <summary>
    /// Options for one install run. The lists are not created here, so they are null until
    /// assigned.
    /// </summary>
    public class InstallStartInfo
    {
        /// <summary>
        /// 部署自动重启iis
        /// </summary>
        public Boolean AutoRun { get; set; }

        /// <summary>
        /// 部署时不重做老PKG，记录的时候再清空
        /// </summary>
        public Boolean NotRunMCPkg { get; set; }

        /// <summary>
        /// 重启iis执行
        /// </summary>
        public Boolean ForeRestartIIS { get; set; }

        /// <summary>
        /// 记录设置，相同源路径是否重复导入
        /// </summary>
        public Boolean ImportSamePkg { get; set; }

        /// <summary>
        /// 记录设置，相同PKG补丁是否重做
        /// </summary>
        public Boolean RunSamePkg { get; set; }
        /// <summary>
        /// 部署站点信息
        /// </summary>
        public List<DeploySiteInfo> DeploySites { get; set; }

        /// <summary>
        /// 数据中心列表
        /// </summary>
        public List<DeployCenter> DeployCenters { get; set; }

    }

    /// <summary>
    /// Data centre target of a deployment. AcctType and DBType hold the codes listed below as
    /// strings, not as enums.
    /// </summary>
    public class DeployCenter
    {
        /// <summary>
        /// 数据中心Id
        /// </summary>
        public String Id { get; set; }

        /// <summary>
        /// 数据中心编码
        /// </summary>
        public String Number { get; set; }

        /// <summary>
        /// 数据中心名称
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// 数据中心管理类型【None 默认 ；SaaS 公有云 ; Standalone 单机版中的数据中心；Stand Standalone版数据库；MC 私有云 ；
        /// AcctMC 财务私有云 ; MPC 轻量化私有云 ; Platform 高阶私有云 ; DockerHost Docker宿主机 ; DockerAdmin docker管理器 ; AzureMC Azure私有云】
        /// </summary>
        public String AcctType { get; set; }

        /// <summary>
        /// 数据库类型【0 SQLServer ; 1 Oracle ;2 DB2】
        /// </summary>
        public String DBType { get; set; }

        /// <summary>
        /// 租户Id
        /// </summary>
        public String TenantId { get; set; }

        /// <summary>
        /// 数据中心GDCId
        /// </summary>
        public String GDCID { get; set; }
    }

    /// <summary>
    /// Site target of a deployment. Type holds a class name such as BizSiteInfo or MCSiteInfo, so
    /// renaming those classes breaks matching.
    /// </summary>
    public class DeploySiteInfo
    {
        /// <summary>
        /// 站点Id
        /// </summary>
        public String Id { get; set; }

        /// <summary>
        /// 站点类型【BizSiteInfo的类名、MCSiteInfo的类名】
        /// </summary>
        public String Type { get; set; }

        /// <summary>
        /// 站点路径
        /// </summary>
        public String InstallPath { get; set; }

        /// <summary>
        /// 服务器Ip
        /// </summary>
        public String HostName { get; set; }

        /// <summary>
        /// Web网站名称
        /// </summary>
        public String RemoteHostName { get; set; }

        /// <summary>
        /// 访问地址
        /// </summary>
        public String SiteUrl { get; set; }
    }
}
