using System;

namespace Kingdee.BOS.Mobile.Metadata.ControlDataEntity
{
    /// <summary>
    /// 文件上传服务的返回值
    /// </summary>
    [Serializable]
    public class FiledUploadEntity
    {
        /// <summary>
        /// Empty constructor for use by serialization.
        /// </summary>
        public FiledUploadEntity()
        {
        }

        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 是否上传成功
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// 原文件名
        /// </summary>
        public string OldName { get; set; }

        /// <summary>
        /// 附件标识
        /// </summary>
        public string FileId { get; set; }

        /// <summary>
        /// 附件显示顺序，可用于排序，目前没有用到，已废弃
        /// </summary>
        public int FileIndex { get; set; }
    }
}
