namespace Kingdee.BOS.Core.FileServer
{
    /// <summary>
    /// 文件预览的来源
    /// </summary>
    public enum PreviewSource
    {
        /// <summary>附件</summary>
        Attachment = 0
    }
}
