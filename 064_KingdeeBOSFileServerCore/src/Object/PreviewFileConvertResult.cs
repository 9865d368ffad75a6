namespace Kingdee.BOS.FileServer.Core.Object
{
    /// <summary>
    /// 预览文件转换结果
    /// </summary>
    public class PreviewFileConvertResult : FileServiceResult
    {
        /// <summary>
        /// 转换后的文件内容
        /// </summary>
        public byte[] ContentBytes { get; set; }
    }
}
