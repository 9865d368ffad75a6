namespace IxbeNo.Core.SCM.CRE
{
    /// <summary>
    /// Holds a stored encrypted password with its salt, and the passwords passed in for the created
    /// and allocated document states.
    /// </summary>
    public class CreditSpecPermissionObj
    {
        /// <summary>
        /// 创建组织
        /// </summary>
        public long CreateOrgId { get; set; }

        /// <summary>
        /// 用户
        /// </summary>
        public long UserId { get; set; }

        /// <summary>
        /// 加密密码
        /// </summary>
        public string EncryptedPW { get; set; }

        /// <summary>
        /// 扰码
        /// </summary>
        public string Salt { get; set; }

        /// <summary>
        /// 单据状态
        /// </summary>
        public string DocumentStatus { get; set; }

        /// <summary>
        /// 创建状态下传入的密码
        /// </summary>
        public string NewEnPW { get; set; }

        /// <summary>
        /// 已分配状态下传入的密码
        /// </summary>
        public string CheckNewPW { get; set; }

    }
}
