namespace IxbeNo.Core.SCM
{
    /// <summary>
    /// 系统参数实体类
    /// </summary>
    public class SystemProfileRecord
    {
        /// <summary>
        /// 类别
        /// </summary>
        public string FCategory { get; set; }
        /// <summary>
        /// 组织
        /// </summary>
        public long FOrgId { get; set; }
        /// <summary>
        /// 业务组织
        /// </summary>
        public long FBizOrgId { get; set; }
        /// <summary>
        /// 账簿
        /// </summary>
        public long FAcctBookId { get; set; }
        /// <summary>
        /// 参数
        /// </summary>
        public string FKey { get; set; }
        /// <summary>
        /// 值
        /// </summary>
        public string FValue { get; set; }
    }
}
