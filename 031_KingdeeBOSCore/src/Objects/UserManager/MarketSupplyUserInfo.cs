namespace Kingdee.BOS.Core.Objects.UserManager
{
    /// <summary>
    /// 云需求创建的用户信息
    /// </summary>
    public class MarketSupplyUserInfo
    {
        /// <summary>
        /// Property names are lower camel case, likely to match an external payload's field names,
        /// so renaming them may break mapping.
        /// </summary>
        public long userId { get; set; }

        /// <summary>
        /// Account name of the user created for the marketplace tenant.
        /// </summary>
        public string username { get; set; }

        /// <summary>
        /// 用户Email
        /// </summary>
        public string userEmail { get; set; }


        /// <summary>
        /// 用户手机号
        /// </summary>
        public string userPhone { get; set; }


        /// <summary>
        /// 云帐号
        /// </summary>
        public string kdUid { get; set; }

        /// <summary>
        /// 商家数据库ID
        /// </summary>
        public string dbId { get; set; }

        /// <summary>
        /// 企业名称
        /// </summary>
        public string enterpriseName { get; set; }

        /// <summary>
        /// 地市名称
        /// </summary>
        public string centerName { get; set; }

        /// <summary>
        /// 地市服务中心联系电话
        /// </summary>
        public string centerUserPhone { get; set; }

        /// <summary>
        /// 地市服务中心联系人
        /// </summary>
        public string centerUser { get; set; }
    }
}
