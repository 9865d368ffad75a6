namespace Kingdee.BOS.Core.FileServer
{
    /// <summary>
    /// 文件预览类型
    /// </summary>
    public enum FilePreviewType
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
        /// 图片字节
        /// </summary>
        ImageBytes = 4
    }
}
