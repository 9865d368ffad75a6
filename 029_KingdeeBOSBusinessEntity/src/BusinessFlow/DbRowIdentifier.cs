namespace Kingdee.BOS.BusinessEntity.BusinessFlow
{
    /// <summary>
    /// 打断行类型
    /// </summary>
    public enum BreakRowType
    {
        /// <summary>
        /// The stored number is the contract; reordering members would change what persisted values
        /// mean.
        /// </summary>
        ByTId = 0,

        BySIdTId = 1
    }

    /// <summary>
    /// KDRV数据状态
    /// </summary>
    public enum EnumDataStatus
    {
        /// <summary>
        /// 默认
        /// </summary>
        Default = 0,

        /// <summary>
        /// 历史数据
        /// </summary>
        His = 1,

        /// <summary>
        /// 备份数据
        /// </summary>
        BackUp = 2,

        /// <summary>
        /// 文件数据
        /// </summary>
        File = 3
    }

    /// <summary>
    /// KDRV数据打断操作业务类型
    /// </summary>
    public enum WriteBackOpType
    {
        /// <summary>
        /// None
        /// </summary>
        None = 0x00,

        /// <summary>
        /// 保存
        /// </summary>
        Save = 0x01,

        /// <summary>
        /// 删除
        /// </summary>
        Delete = 0x02,

        /// <summary>
        /// 审核
        /// </summary>
        Audit = 0x04,

        /// <summary>
        /// 反审核
        /// </summary>
        UnAudit = 0x08,

        /// <summary>
        /// 作废
        /// </summary>
        Cancel = 0x010,

        /// <summary>
        /// 反作废
        /// </summary>
        UnCancel = 0x020,

        /// <summary>
        /// 下推后未保存
        /// </summary>
        Draft = 0x040,

        /// <summary>
        /// 仅记录关联，反写数量为零
        /// </summary>
        Record = 0x080,
    }
}
