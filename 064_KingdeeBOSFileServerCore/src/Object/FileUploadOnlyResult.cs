/*
 * Upload-only result sent as a data contract, adding the file id, the directory id and location
 * reported by the file server, and the relative path to the inherited success and message.
 */
using System.Runtime.Serialization;
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.FileServer.Core.Object
{
    /// <summary>
    /// 文件上传结果
    /// </summary>
    [DataContract]
    public class FileUploadOnlyResult : FileServiceResult
    {
        [DataMember]
        public string FileId { get; set; }

        /// <summary>
        /// 文件服务器上传返回的路径
        /// </summary>
        [DataMember]
        public string FileServerDirId { get; set; }

        /// <summary>
        ///  文件服务器上传后的文件位置
        /// </summary>
        [DataMember]
        public string Location { get; set; }

        /// <summary>
        /// 文件相对路径
        /// </summary>
        [DataMember]
        public string RelativePath { get; set; }
    }
}
