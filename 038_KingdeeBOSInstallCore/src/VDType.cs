using System;
using System.Runtime.Serialization;
namespace Kingdee.BOS.Install.Core
{
    /// <summary>
    /// 虚拟目录类型
    /// </summary>
    [Serializable]
    [DataContract]
    public enum VDType
    {
        /// <summary>
        /// 未知
        /// </summary>
        None = 0,
        /// <summary>
        /// 业务站点
        /// </summary>
        Business = 1,
        /// <summary>
        /// 管理中心站点
        /// </summary>
        Management = 2,
        /// <summary>
        /// 动态控件站点
        /// </summary>
        ClickOnce = 3,
        /// <summary>
        /// Web站点（部署项）
        /// </summary>
        WEB = 4,
        /// <summary>
        /// 应用服务站点（应用程序集包在其中应用）
        /// </summary>
        ApplicationObjectServer = 5
    }
}
