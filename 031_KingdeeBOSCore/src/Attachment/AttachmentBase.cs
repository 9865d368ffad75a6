using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.Attachment
{
    /// <summary>
    /// 附件数据
    /// 通用附件类
    /// </summary>
    public class AttachmentBase
    {
        /// <summary>
        /// 附件Id
        /// </summary>
        public int Id { get; set; }
        
        /// <summary>
        /// 文件名称
        /// </summary>
        public String FileName { get; set; }
        
        /// <summary>
        /// 文件后缀
        /// </summary>
        public String FileExtName { get; set; }
        
        /// <summary>
        /// 附件存储标识
        /// </summary>
        public String FileStorage { get; set; }
        
        /// <summary>
        /// 文件Id
        /// </summary>
        public String FileId { get; set; }
        
        /// <summary>
        /// 文件内容
        /// </summary>
        public byte[] FileContent { get; set; }
        
        /// <summary>
        /// 是否允许直接下载附件,用于控制附件是否允许直接从地址访问下载，以及是否允许转存第三方系统
        /// </summary>
        public bool AllowDownLoad { get; set; }
    }
}
