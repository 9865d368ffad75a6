namespace Kingdee.BOS.Core.BaseData
{
    /// <summary>
    /// One detail row in an allocation log, for a single record and allocation organization.
    /// </summary>
    public class AllocationLogDetialInfo
    {
        /// <summary>
        /// 自动分配日志明细ID
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 自动分配日志明细头ID
        /// </summary>
        public long AutoallocLogDetailId { get; set; }

        /// <summary>
        /// 自动分配日志明细头Pkid
        /// </summary>
        public long AutoallocLogDetail_L_PKId { get; set; }

        /// <summary>
        /// 单据编号
        /// </summary>
        public string DataNumber { get; set; }

        /// <summary>
        /// 运行状态 0:成功 1：失败  2：部分成功
        /// </summary>
        public AllocationLogRunStatus Status { get; set; }

        /// <summary>
        /// 创建组织
        /// </summary>
        public long CreateOrgId { get; set; }

        /// <summary>
        /// 分配组织
        /// </summary>
        public long AllocateOrgId { get; set; }

        /// <summary>
        /// 单据Pkid
        /// </summary>
        public string DataPkId { get; set; }

        /// <summary>
        /// 单据名称
        /// </summary>
        public string DataName { get; set; }

        /// <summary>
        /// 提示表题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

    }
}
