using System.Runtime.Serialization;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.FileServer.Core.Object
{
    /// <summary>
    /// 文件分片下载结果
    /// </summary>
    [DataContract]
    public class FileDownloadResult : FileUploadResult
    {
        /// <summary>
        /// 是否分片下载的最后一部分
        /// </summary>
        [DataMember]
        public bool IsLast { get; set; }

        /// <summary>
        /// 下载的文件片段(Base64字符串)
        /// </summary>
        [DataMember]
        public string FilePart { get; set; }

        /// <summary>
        /// 分片起始位置（指定的client请求参数）
        /// </summary>
        [DataMember]
        public long StartIndex { get; set; }

        /// <summary>
        /// 当前分片大小（只有在最后一次读取返回时才有意义）
        /// </summary>
        [DataMember]
        public long FileRealSize { get; set; }
    }
}
