using Newtonsoft.Json;

namespace Kingdee.BOS.Core.Objects.OnLineView
{
    /// <summary>
    /// Plain holder for the storage paths and swf page count of one previewed file.
    /// </summary>
    public class OnLineView
    {
        /// <summary>
        /// 文件Id
        /// </summary>
        public string FileId { get; set; }

        /// <summary>
        /// Swf文件存储地址
        /// </summary>
        public string SwfLocationPath { get; set; }
        
        /// <summary>
        /// 预览文件存储地址
        /// </summary>
        public string PreviewFilePath { get; set; }

        /// <summary>
        /// 图片存储地址
        /// </summary>
        public string PictureFilePath { get; set; }

        /// <summary>
        /// Swf文件个数
        /// </summary>
        public int SwfCount { get; set; }
    }
}
