using System;

namespace Kingdee.BOS
{
    /// <summary>
    /// Serializable holder of licence, tenant and client settings. No member checks its value.
    /// LicEndDate is a DateTime, so if it is never set it stays DateTime.MinValue rather than null.
    /// </summary>
    [Serializable]
    public class ClientMcInfo
    {
        /// <summary>
        /// 是否是免费公有云
        /// </summary>
        public Boolean IsPublic { set; get; }

        /// <summary>
        /// 机器认证码
        /// </summary>
        public string MachineKey { set; get; }

        /// <summary>
        /// 版本
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// 授权时间
        /// </summary>
        public DateTime LicEndDate { set; get; }

        /// <summary>
        /// 授权类型
        /// </summary>
        public string LicType { set; get; }

        /// <summary>
        /// 租户ID
        /// </summary>
        public string Tenantid { set; get; }

        /// <summary>
        /// 租户名称
        /// </summary>
        public string TenantidName { set; get; }

        /// <summary>
        /// 编号
        /// </summary>
        public string Number { set; get; }

        public string Host { set; get; }
        public string KDSVCDefaultFormat { set; get; }

        /// <summary>
        /// These hold a switch and a length as strings, not bool and int, so consumers must parse
        /// them. An unset value is null.
        /// </summary>
        public string EnabledKDSVCDataCheckSum { set; get; }
        public string KDSVCCheckSumLength { set; get; }

        public string DataCenterName { set; get; }
        public string DataCenterId { set; get; }

        /// <summary>
        /// BeginPostRequest客户端Net底层拦截器禁用关键字列表, 支持英文逗号分隔
        /// 例如：RDLFileName,LanguageId
        /// </summary>
        public string BPRCtxBKWs { set; get; }

        /// <summary>
        /// Json解析扩展功能禁用关键字列表
        /// </summary>
        public string ExcludeJsonReqKWs { set; get; }
        public string HandshakeReqKWs { set; get; }

        /// <summary>
        /// 扩展Json解析功能Converter, 支持英文逗号分隔
        /// </summary>
        public string JsonExtConverters { set; get; }

        /// <summary>
        /// 功能开关: 启用Json解析器
        /// </summary>
        public Boolean EnableKDSVCJsonProg { set; get; }

        /// <summary>
        /// 客户端安装版本号
        /// </summary>
        public string InstallVer { set; get; }
    }
}
