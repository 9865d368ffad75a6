/*
 * Result of converting a file for online preview, sent as a data contract; besides the inherited
 * success and message it carries the file id, the temporary swf location and count, the preview
 * path and the thumbnail id.
 */
using System.Runtime.Serialization;
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.FileServer.Core.Object
{
    /// <summary>
    /// 文件在线预览转换后生成结果
    /// </summary>
    [DataContract]
    public class FileGenerateResult : FileServiceResult
    {
        [DataMember]
        public string FileId { get; set; }

        /// <summary>
        /// swf临时路径
        /// </summary>
        [DataMember]
        public string SwfLocation { get; set; }

        /// <summary>
        /// 生成最终swf的数量
        /// </summary>
        [DataMember]
        public int SwfCount { get; set; }

        /// <summary>
        /// 获取或设置预览路径：每页生成一个临时图片文件，并获取临时图片文件路径；
        /// </summary>
        [DataMember]
        public string PreviewFilePath { get; set; }

        /// <summary>
        /// 获取或设置缩略图文件ID
        /// </summary>
        [DataMember]
        public string ThumbnailId { get; set; }
    }
}
