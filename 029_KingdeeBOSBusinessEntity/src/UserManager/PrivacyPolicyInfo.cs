using System;

namespace Kingdee.BOS.BusinessEntity.UserManager
{
    /// <summary>
    /// 隐私政策和用户协议查询显示
    /// </summary>
    public class PrivacyPolicyInfo
    {
        /// <summary>
        /// Type holds the policy kind as an enum, and PlicyType holds it as a string. The two are
        /// set separately, and nothing here keeps them in step. All members stay null or default
        /// until assigned.
        /// </summary>
        public Int64 UserId { get; set; }

        /// <summary>
        /// 同次展示数据的时间
        /// </summary>
        public DateTime DateTime { get; set; }

        /// <summary>
        /// 版本
        /// </summary>
        public string Version { get; set; }
        
        /// <summary>
        /// 状态
        /// </summary>
        public String Status { get; set; }

        /// <summary>
        /// 是否是用户协议
        /// </summary>
        public PlicyType Type { get; set; }

        /// <summary>
        /// 是用户协议还是隐私
        /// </summary>
        public string PlicyType { get; set; }

        /// <summary>
        /// 标志原来是哪个产品
        /// </summary>
        public ProductType ProType { get; set; }

        /// <summary>
        /// 文档地址
        /// </summary>
        public String Url { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// 变更需要踢人
        /// </summary>
        public bool isNeedKickout { get; set; }
        
    }
}
