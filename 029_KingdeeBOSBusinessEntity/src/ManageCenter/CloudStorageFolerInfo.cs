using System;

namespace Kingdee.BOS.BusinessEntity.ManageCenter
{
    /// <summary>
    /// FloderId is spelled this way; serialized names depend on it, so keep the spelling.
    /// </summary>
    public class CloudStorageFolerInfo
    {
        /// <summary>
        /// 目录名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 目录ID
        /// </summary>
        public string FloderId { get; set; }

        /// <summary>
        /// 文件修改时间
        /// </summary>
        public System.DateTime ModifyTime { get; set; }

        /// <summary>
        /// 文件大小
        /// </summary>
        public long Size { get; set; }
    }
}
