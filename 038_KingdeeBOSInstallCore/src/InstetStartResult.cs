/*
 * Request and reply shapes for the install steps. PreInstallArg sends the package summary, and
 * PreInstallRet returns messages. The begin, report and complete replies add nothing to
 * InstallRetBase. ReportInstallerArg carries logs together with the deploy item, the data center
 * item and the data center ids being updated.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Install.Core
{
    #region 安装前传入信息
    /// <summary>
    /// 安装前传入信息
    /// </summary>
    public class PreInstallArg: InstallerArgBase
    {
        public PkgTopview Data { get; set; }
    }

    /// <summary>
    /// 安装前返回信息
    /// </summary>
    public class PreInstallRet : InstallRetBase
    {
        public List<InstallMsg> Msges { get; set; }
    }

    //开始安装
    public class BeginInstallRet : InstallRetBase
    {
    }

    //汇报过程返回
    public class ReportInstallRet : InstallRetBase
    { 
    }

    //完成安装
    public class CompleteInstallRet : InstallRetBase
    {
    }

    //报告过程参数
    public class ReportInstallerArg: InstallerArgBase
    {
        public List<InstallMsg> Logs { get; set; }
        /// <summary>
        /// 需要升级的组件
        /// </summary>
        public string DeployItem { get; set; }
        /// <summary>
        /// 数据中心更新的组件
        /// </summary>
        public string DCItem { get; set; }
        /// <summary>
        /// 数据中心序号ID
        /// </summary>
        public string DCId { get; set; }

        public string GlobalDCId { get; set; }
    }
    #endregion

}
