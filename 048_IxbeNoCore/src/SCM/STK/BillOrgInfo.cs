namespace IxbeNo.Core.SCM.STK
{
    /// <summary>
    /// 单据组织使用信息
    /// </summary>
    public class BillOrgInfo
    {
        /// <summary>
        /// 单据类型
        /// </summary>
        public string BillType { get; set; } = "";
        /// <summary>
        /// 单据 Id
        /// </summary>
        public long BillId { get; set; }
        /// <summary>
        /// 单据分录Id
        /// </summary>
        public long BillEntryId { get; set; }
        /// <summary>
        /// 组织Id
        /// </summary>
        public long OrgId { get; set; }
        /// <summary>
        /// 组织编码
        /// </summary>
        public string OrgNumber { get; set; } = "";
        /// <summary>
        /// 当前区域组织名称
        /// </summary>
        public string OrgCurCultureName { get; set; } = "";
    }
}
