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
        ImageBytes = 4,
        /// <summary>附件（同AttachmentId）</summary>
        Attachment = AttachmentId,
        /// <summary>预览物理文件（同PhysicalPath）</summary>
        PreviewPhysical = PhysicalPath,
        /// <summary>预览文件服务器文件（同FileId）</summary>
        PreviewFileServer = FileId,
        /// <summary>预览图片流（同ImageBytes）</summary>
        PreviewPicStream = ImageBytes,
        /// <summary>数据库文件. 5 is the next free number, chosen without evidence.</summary>
        DatabaseId = 5,
        /// <summary>预览工作流文件. 6 is the next free number, chosen without evidence.</summary>
        PreviewWf = 6
    }
}
