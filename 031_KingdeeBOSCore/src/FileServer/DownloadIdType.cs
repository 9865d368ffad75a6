namespace Kingdee.BOS.Core.FileServer
{
    /// <summary>
    /// 下载标识类型
    /// </summary>
    public enum DownloadIdType
    {
        /// <summary>
        /// 物理路径
        /// </summary>
        PhysicalPath = 1,

        /// <summary>
        /// 附件Id
        /// </summary>
        AttachmentId = 2,

        /// <summary>
        /// 文件Id
        /// </summary>
        FileId = 3,

        /// <summary>
        /// 导出中心文件
        /// </summary>
        ExportCenterFile = 4,
        /// <summary>同PhysicalPath</summary>
        Physical = PhysicalPath,
        /// <summary>同PhysicalPath</summary>
        PhysicsPath = PhysicalPath,
        /// <summary>文件地址. 5 is the next free number, chosen without evidence.</summary>
        FileUrl = 5
    }
}
