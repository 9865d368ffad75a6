#region


#endregion

namespace Kingdee.BOS.Install.Core
{
    /// <summary>
    /// All is a separate value 0, not a combination of the other kinds.
    /// </summary>
    public enum SiteKind
    {
        /// <summary>
        /// 所有
        /// </summary>
        All = 0,

        /// <summary>
        /// 业务站点
        /// </summary>
        Business = 1,

        /// <summary>
        /// 管理中心站点
        /// </summary>
        ManagerCenter = 2,

        /// <summary>
        /// 工具站点
        /// </summary>
        Tools = 3
    }

    /// <summary>
    /// There are no explicit values, so None is 0, the default.
    /// </summary>
    public enum SiteMode
    {
        None,
        VirtualDirectory,
        Website,
        FtpSite,
        FtpVirtualDirectory,
        TomcatSite
    }

    /// <summary>
    /// 站点端口
    /// </summary>
    public enum SitePort
    {
        /// <summary>
        /// The other values are port numbers. FTP uses the standard port 21.
        /// </summary>
        None = 0,

        /// <summary>
        /// 业务站点
        /// </summary>
        Business = 8001,

        /// <summary>
        /// 管理中心站点
        /// </summary>
        ManagerCenter = 8002,

        /// <summary>
        /// 工具站点
        /// </summary>
        Tools = 8003,

        /// <summary>
        /// FTP
        /// </summary>
        Ftp = 21
    }
}
