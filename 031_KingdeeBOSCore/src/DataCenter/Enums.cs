using System;

namespace Kingdee.BOS.Core.DataCenter
{
    /// <summary>
    /// 数据中心运维状态
    /// </summary>
    [Serializable]
    public enum DataCenterStatusType
    {
        /// <summary>
        /// 正常状态
        /// </summary>
        Normal,
        /// <summary>
        /// 运维状态，表示正在进行某一种运维操作，此时不能登录
        /// </summary>
        Maintenance
    }

    /// <summary>
    /// Clients are listed in a fixed order, so add new ones at the end; UnKnown is the default
    /// value.
    /// </summary>
    public enum RequestClientType
    {
        /// <summary>
        /// 未知
        /// </summary>
        UnKnown,
        /// <summary>
        /// 客户端
        /// </summary>
        WPF,
        /// <summary>
        /// web层
        /// </summary>
        Silverlight,
        /// <summary>
        /// 轻表单
        /// </summary>
        JavaScript,
        /// <summary>
        /// 移动设备
        /// </summary>
        Mobile,
        /// <summary>
        /// Html5客户端
        /// </summary>
        Html,
        /// <summary>
        /// webApi调用
        /// </summary>
        WebApi,
        /// <summary>
        /// 设计器
        /// </summary>
        BOSIDE,
        /// <summary>
        /// 单据打印
        /// </summary>
        NotePrint,
        /// <summary>
        /// 报表设计器
        /// </summary>
        DevReport,
        /// <summary>
        /// 表单播放器
        /// </summary>
        Speaker,
    }

    /// <summary>
    /// Numbers are set explicitly, and None is 2, not 0.
    /// </summary>
    public enum TenantType
    {
        Multiple = 0,
        Single=1,
        None = 2,
    }

}
