namespace Kingdee.BOS.BusinessEntity.ManageCenter
{
    /// <summary>
    /// All sizes are in bytes. UsedSize is stored separately and is not computed from TotalSize
    /// minus UsableSize.
    /// </summary>
    public class CloudStorageInfo
    {
        /// <summary>
        /// 团队ID
        /// </summary>
        public string TeamId { get; set; }

		public string AppId { get; set; }

		public string AppSecrt { get; set; }

		/// <summary>
		/// 总空间（单位字节）
		/// </summary>
		public long TotalSize { get; set; }

        /// <summary>
        /// 空闲空间（单位为字节）·
        /// </summary>
        public long UsableSize { get; set; }

        /// <summary>
        /// 已使用空间
        /// </summary>
        public long UsedSize { get; set; }
    }
}
