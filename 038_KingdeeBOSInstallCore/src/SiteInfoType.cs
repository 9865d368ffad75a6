using System;
using System.Runtime.Serialization;

namespace Kingdee.BOS.Install.Core
{
    /// <summary>
    /// 站点类型枚举。
    /// </summary>
    [Serializable]
    [DataContract]
    public enum SiteInfoType
    {
        /// <summary>
        /// 业务站点
        /// </summary>
        [EnumMember]
        BizSite = 0,
        /// <summary>
        /// MC站点
        /// </summary>
        [EnumMember]
        MCSite = 1,
        /// <summary>
        /// 客户端
        /// </summary>
        [EnumMember]
        Client = 2,
        /// <summary>
        /// 文件服务器
        /// </summary>
        [EnumMember]
        FileServer = 3,
        /// <summary>
        /// WebService 站点
        /// </summary>
        [EnumMember]
        WebService = 4,
        /// <summary>
        /// 自定义站点
        /// </summary>
        [EnumMember]
        CustomSite = 5,
        /// <summary>
        /// tomcat站点
        /// </summary>
        [EnumMember]
        TomcatSite = 6
    }
}
