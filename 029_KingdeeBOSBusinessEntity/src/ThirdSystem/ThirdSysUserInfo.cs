namespace Kingdee.BOS.BusinessEntity.ThirdSystem
{

    /// <summary>
    /// 简道云用户信息返回实体类
    /// </summary>
    public class ThirdSysUserInfo
    {
        /// <summary>
        /// 企业微信二维码
        /// </summary>
        public string qr_code { get; set; }
        /// <summary>
        /// 头像
        /// </summary>
        public string avatar { get; set; }
        /// <summary>
        /// 企业id
        /// </summary>
        public string unitId { get; set; }
        /// <summary>
        /// 1 男  0 女  -1未知
        /// </summary>
        public string gender { get; set; }
        /// <summary>
        /// 企业微信部门Code
        /// </summary>
        public string deptCode { get; set; }
        /// <summary>
        /// 邮箱
        /// </summary>
        public string userEmail { get; set; }
        /// <summary>
        /// 电话
        /// </summary>
        public string mobileNumber { get; set; }
        /// <summary>
        /// 英文
        /// </summary>
        public string userNameEn { get; set; }
        /// <summary>
        /// 中文
        /// </summary>
        public string userNameCn { get; set; }
        /// <summary>
        /// 当前openId
        /// </summary>
        public string openId { get; set; }
        /// <summary>
        /// 对应简道云企业Id
        /// </summary>
        public string eid { get; set; }
        /// <summary>
        /// 对应简道云账号ID
        /// </summary>
        public long userId { get; set; }
        /// <summary>
        /// 对应简道云站点
        /// </summary>
        public string entryrole { get; set; }
        /// <summary>
        /// 状态 0 关联成功 1 关联过了 2 关联失败
        /// </summary>
        public string Status { get; set; }
    }
}
