using System;

namespace Kingdee.BOS.BusinessEntity.ManageCenter
{
    /// <summary>
    /// 文件信息
    /// </summary>
    public class CloudStorageFileInfo
    {
        /// <summary>
        /// 文件名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 文件ID
        /// </summary>
        public string FileId { get; set; }

        /// <summary>
        /// 文件修改时间
        /// </summary>
        public System.DateTime ModifyTime { get; set; }

        /// <summary>
        /// 文件大小
        /// </summary>
        public long Size { get; set; }

        /// <summary>
        /// 文件扩展名
        /// </summary>
        public string Ext { get; set; }

        /// <summary>
        /// 文件skey
        /// </summary>
        public string Skey { get; set; }

        /// <summary>
        /// 是否为文件夹
        /// </summary>
        public bool IsDir { get; set; }

        /// <summary>
        /// 目录ID
        /// </summary>
        public string FolderId { get; set; }

        /// <summary>
        /// 父目录ID, 根目录的Parentid为"0"
        /// </summary>
        public string ParentFolderId { get; set; }
    }
}
