/*
 * Upload result sent as a data contract, adding the stored file's id, name, size in bytes and URL
 * to the inherited success flag and message.
 */
using System.Runtime.Serialization;
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.FileServer.Core
{
    [DataContract]
    public class FileUploadResult : FileServiceResult
    {
        /// <summary>
        /// 文件ID
        /// </summary>
        [DataMember]
        public string FileId { get; set; }

        /// <summary>
        /// 文件名称
        /// </summary>
        [DataMember]
        public string FileName { get; set; }

        /// <summary>
        /// 文件大小，以字节为单位
        /// </summary>
        [DataMember]
        public long FileSize { get; set; }

        [DataMember]
        public string Url { get; set; }
    }
}
