namespace Kingdee.BOS.Core.Objects.CloudObject
{
    /// <summary>
    /// 云存储文件: what a cloud storage plug-in saves, reads (whole or from StartIndex on),
    /// copies (to DestinationFileUrl) or deletes.
    /// </summary>
    public class CloudFile
    {
        public string FileID { get; set; }

        public string FileName { get; set; }

        /// <summary>
        /// Location (key) of the file in the store.
        /// </summary>
        public string FileUrl { get; set; }

        /// <summary>
        /// 上传的目录
        /// </summary>
        public string UploadDir { get; set; }

        /// <summary>
        /// Storage plug-in the file was saved with.
        /// </summary>
        public int FileStoragePluginID { get; set; }

        /// <summary>
        /// First byte of a part download.
        /// </summary>
        public long StartIndex { get; set; }

        /// <summary>
        /// Target location of a copy.
        /// </summary>
        public string DestinationFileUrl { get; set; }
    }
}
