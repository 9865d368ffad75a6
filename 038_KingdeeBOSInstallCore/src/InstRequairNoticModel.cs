/*
 * Data contracts that carry deployment state between installer steps. RequairComponent describes
 * one deployed file or data resource with its paths, hash and backup location, and RequairPackage
 * describes one installed patch package. RequairPackageState gathers lists of both for a single
 * data center, with flags that record how far collecting and checking got. DynInitParams is the
 * request for an initialization run over data centers (given as RequairPackageState entries) and
 * sites, and it owns the DynInitResult that the run fills with an overall outcome plus
 * DynInitSubResult entries naming a data center or site. EnvVersion reports one looked-up version
 * and whether it was found. None of these types has methods, so their only behaviour is the
 * constructor defaults that let callers add to lists straight away.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;

namespace Kingdee.BOS.Install.Core
{
    #region 部署资源实体
    /// <summary>
    /// 部署组件资源
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute]
    [Serializable]
    public class RequairComponent
    {
        /// <summary>
        /// 部署组件ID
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Id { get; set; }

        /// <summary>
        /// 部署项：站点、
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Deploy { get; set; }

        /// <summary>
        /// 所在站点
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OutputPath { get; set; }


        /// <summary>
        /// HashCode
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HashCode { get; set; }

        /// <summary>
        /// 最后修改时间
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DateTime LastWriteTime { get; set; }

        /// <summary>
        /// 操作类型：替换文件、数据导入、扩展文件
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ActionType { get; set; }

        /// <summary>
        /// 资源类型：文件、数据
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ResourceType { get; set; }

        /// <summary>
        /// 下载路径
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DownLoadPath { get; set; }


        /// <summary>
        /// 资源ID
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ResourceId { get; set; }

        /// <summary>
        /// 名字
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name { get; set; }

        /// <summary>
        /// 本地路径
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LocalPath { get; set; }

        /// <summary>
        /// 是否覆盖过
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsCopyed { get; set; }

        /// <summary>
        /// 备份路径
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BakPath { get; set; }
    }

    /// <summary>
    /// 获取PKG使用的资源类
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute]
    [Serializable]
    public class RequairPackage
    {
        #region 属性

        /// <summary>
        /// 补丁主键Id
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Id { get; set; }

        /// <summary>
        /// 包ID
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PkgId { get; set; }

        /// <summary>
        /// 版本
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Version { get; set; }

        /// <summary>
        /// 补丁号ID
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PatchId { get; set; }

        /// <summary>
        /// 资源服务器ID
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ResouceId { get; set; }

        /// <summary>
        /// 包名称
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name { get; set; }

        /// <summary>
        /// 安装时间
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DateTime InstallTime { get; set; }

        /// <summary>
        /// 服务提供商
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ISV { get; set; }

        /// <summary>
        /// 下载位置
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DownLoadPath { get; set; }
        #endregion
    }
    #endregion

    #region 场景规范资源状态记录
    /// <summary>
    /// 场景部署资源状态记录
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute]
    [Serializable]
    public class RequairPackageState
    {
        #region 构造函数
        /// <summary>
        /// Creates both lists empty so a new state can collect packages and components at once.
        /// DataContractSerializer does not run constructors when it deserializes, so on a state
        /// read back from data these lists hold whatever the data held and are null when the data
        /// left them out.
        /// </summary>
        public RequairPackageState()
        {
            // Filled with the packages recorded as installed for this data center. An empty list
            // alone does not tell whether reading succeeded; that is kept separately in
            // IsSuccessGet and ErrorMessage.
            this.RequairPackageList = new List<RequairPackage>();
            // Components are kept apart from packages. Each RequairComponent carries its own
            // OutputPath, HashCode, LocalPath and BakPath, so one entry holds the location, hash
            // and backup path of that single resource.
            this.RequairComponentList = new List<RequairComponent>();
        }
        #endregion

        #region 属性

        /// <summary>
        /// 部署ID
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ID { get; set; }

        /// <summary>
        /// 最后一次安装时间
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DateTime LastInstallTime { get; set; }

        /// <summary>
        /// 版本号
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Version { get; set; }

        /// <summary>
        /// 包初始化时间
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DateTime PackageInitDateTime { get; set; }

        /// <summary>
        /// 组件的版本号
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ComVersion { get; set; }

        /// <summary>
        /// 组件初始化时间
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DateTime ComInitDateTime { get; set; }

        /// <summary>
        /// 数据中心ID
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DataCenterId { get; set; }
        /// <summary>
        /// 数据中心名称
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DataCenterName { get; set; }


        /// <summary>
        /// 安装ID
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string InstallID { get; set; }

        /// <summary>
        /// 租户ID
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TenateId { get; set; }

        /// <summary>
        /// 手否完成包记录
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsInited { get; set; }

        /// <summary>
        /// 是否获取到配置文件：WebConfig
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsGetDllComfig { get; set; }

        /// <summary>
        /// 是否检查通过
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsValidSuccess { get; set; }

        /// <summary>
        /// 已安装的补丁集合
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public List<RequairPackage> RequairPackageList { get; set; }

        /// <summary>
        /// 已安装的组件的集合
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public List<RequairComponent> RequairComponentList { get; set; }

        /// <summary>
        /// 是否获取数据中心组件
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsGetComponents { get; set; }

        /// <summary>
        /// Has no DataMember attribute and is ignored by XmlSerializer and Json.NET, so it is left
        /// out of every serialization this class uses. It only lives in memory: after any
        /// serialization round trip it is null, and the receiving side has to assign a context
        /// again before code that needs database access can use it.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [Newtonsoft.Json.JsonIgnore()]
        public Context DBContext { get; set; }

        /// <summary>
        /// 是否获取成功
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsSuccessGet { get; set; }

        /// <summary>
        /// 获取数据异常消息
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ErrorMessage { get; set; }
        #endregion
    }
    #endregion

    #region 动态库初始化参数

    /// <summary>
    /// 动态库初始化参数
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute]
    [Serializable]
    public class DynInitParams
    {
        #region 构造函数
        /// <summary>
        /// The defaults describe a request that covers all sites, selects no data center yet, does
        /// not re-initialize and does a real run rather than a check only. IsAllSites is set to
        /// true, while IsAllDataCenter, ReInit and OnlyCheck keep the bool default false.
        /// DataCenters and Sites are not created here and stay null until the caller assigns them.
        /// </summary>
        public DynInitParams()
        {
            // The result object exists before the run starts, so code handed these parameters can
            // record outcomes into InitResult directly. A fresh DynInitResult means IsSuccess is
            // true and the sub-result list is empty.
            this.InitResult = new DynInitResult();
            // Example: new DynInitParams() gives IsAllSites true and Sites null. A caller that
            // fills Sites still has IsAllSites true unless it clears it. Data centers work the
            // other way round: IsAllDataCenter starts false, so covering all of them has to be
            // asked for explicitly.
            this.IsAllSites = true;
            // Starts empty, so a request that names no components to upgrade has a zero-length
            // list rather than null.
            this.NeedComponentList = new List<RequairComponent>();
        }
        #endregion

        #region 属性
        /// <summary>
        /// 是否初始化所有的数据中心
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsAllDataCenter { get; set; }

        /// <summary>
        /// 是否初始化所有站点
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsAllSites { get; set; }

        /// <summary>
        /// 数据中心列表
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public List<RequairPackageState> DataCenters { get; set; }

        /// <summary>
        /// 站点列表
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public List<string> Sites { get; set; }

        /// <summary>
        /// 是否重新初始化
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ReInit { get; set; }

        /// <summary>
        /// 执行结果返回
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DynInitResult InitResult { get; set; }

        /// <summary>
        /// 只检查是否通过验证
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool OnlyCheck { get; set; }

        /// <summary>
        /// 需要升级的组件
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public List<RequairComponent> NeedComponentList { get; set; }
        #endregion
    }
    #endregion

    #region 动态库初始化结果
    /// <summary>
    /// 动态库初始化结果
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute]
    [Serializable]
    public class DynInitResult
    {
        #region 构造函数
        /// <summary>
        /// Starts as a success with no sub-results, Code 0 and ErrorMessage null. A failure shows
        /// only once something sets IsSuccess to false or adds entries. Deserialization through
        /// DataContractSerializer skips this constructor, so data that omits IsSuccess yields
        /// false, and data that omits DynSubResult yields null.
        /// </summary>
        public DynInitResult()
        {
            // An empty run reports success. DynInitSubResult has no constructor, so each new
            // sub-result starts with IsSuccess false, the opposite default. Code that builds a
            // successful sub-result has to set it.
            this.IsSuccess = true;
            // Holds the per data center or per site entries. Each DynInitSubResult names its
            // DataCenterId or SiteId and carries an ErrorType code.
            this.DynSubResult = new List<DynInitSubResult>();
        }
        #endregion

        #region 属性

        /// <summary>
        /// 总的部分
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsSuccess { get; set; }

        /// <summary>
        /// 部署不通过的结果编码
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Code { get; set; }

        /// <summary>
        /// 错误消息
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ErrorMessage { get; set; }

        /// <summary>
        /// 子制度结果
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public List<DynInitSubResult> DynSubResult { get; set; }
        #endregion
    }
    #endregion

    #region 脚本执行具体不返回失败说明
    /// <summary>
    /// 动态库初始化子结果
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute]
    [Serializable]
    public class DynInitSubResult
    {
        /// <summary>
        /// 错误类型  1：数据库 2：IIS 3：文件 4:无法访问数据中心
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ErrorType { get; set; }

        /// <summary>
        /// 是否成功
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsSuccess { get; set; }

        /// <summary>
        /// 数据中心Id
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DataCenterId { get; set; }

        /// <summary>
        /// 数据中心名称
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DataCenterName { get; set; }

        /// <summary>
        /// 站点Id
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SiteId { get; set; }

        /// <summary>
        /// 站点名称
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SiteName { get; set; }

        /// <summary>
        /// 返回消息
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Message { get; set; }

        /// <summary>
        /// 返回时间
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DateTime OccurTime { get; set; }
    }
    #endregion

    #region 获取部署站点版本信息
    /// <summary>
    /// 数据中心环境版本信息
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute]
    [Serializable]
    public class EnvVersion
    {
        /// <summary>
        /// 站点
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string VersionType { get; set; }
        /// <summary>
        /// 键值
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Key { get; set; }
        /// <summary>
        /// 版本号
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Version { get; set; }
        /// <summary>
        /// 是否获取到
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsGetVersion { get; set; }
        /// <summary>
        /// 异常原因说明
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Message { get; set; }
    }

    /// <summary>
    /// 数据中心环境版本参数
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute]
    [Serializable]
    public class EnvVersionParam
    {

    }
    #endregion

    #region 请求补丁参数
    /// <summary>
    /// 请求补丁参数
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute]
    [Serializable]
    public class PatchRequestParam
    {

    } 
    #endregion
}
