namespace Kingdee.BOS.BusinessEntity.ManageCenter
{
    /// <summary>
    /// 秒传实体类
    /// </summary>
    public class CloudStorageOperationRecordInfo
    {
        /// <summary>
        /// Starts as a not-uploaded (0) query (0) record; callers change these for backup, restore
        /// or delete.
        /// </summary>
        public CloudStorageOperationRecordInfo()
        {
            this.FSTATUS = 0;//（状态（0：未上传，1：上传中，2：已上传））
            this.FOPERATETYPE = 0;
        }
        /// <summary>
        /// 内码
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 数据中心标识
        /// </summary>
        public string DataCenterID { get; set; }
        /// <summary>
        /// 数据中心编码
        /// </summary>
        public string DataCenterNumber { get; set; }
        /// <summary>
        /// 本地备份文件数据库实体
        /// </summary>
        public string DatabaseEntity { get; set; }
        /// <summary>
        /// 数据库服务器实例
        /// </summary>
        public string ServerInstance { get; set; }
        /// <summary>
        /// 操作类型 0 查询、1 创建（备份）、2 恢复、3 删除
        /// </summary>
        public int FOPERATETYPE { get; set; }
        /// <summary>
        /// 备份文件名称
        /// </summary>
        public string FBACKUPFILENAME { get; set; }
        /// <summary>
        /// 备份状态（0：未上传，1：上传中，2：已上传）
        /// </summary>
        public int FSTATUS { get; set; }
        /// <summary>
        /// 备份类型，0：代表Cloud上传、1：代表MinIo上传——按类型存储（预插Key/Secret获取用）
        /// </summary>
        public int CloudStorageType { get; set; }
    }
}
