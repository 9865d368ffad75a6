using System;

namespace Kingdee.BOS.BusinessEntity
{
    /// <summary>
    /// 产品线上注册信息信息	
    /// </summary>
    public class KDProductServiceInfo
    {
        /// <summary>
        /// 线上注册唯一编码
        /// </summary>
        public string ProductRegNO { get; set; }

        /// <summary>
        /// 产品线上授权ID
        /// </summary>
        public string ProductID { get; set; }

        /// <summary>
        /// 产品补充信息 json	
        /// </summary>
        public string AdditionalInfo { get; set; }

        /// <summary>
        /// 授权类型	
        /// </summary>
        public string LicenseType { get; set; }

        /// <summary>
        /// 有效截止日期
        /// </summary>
        public DateTime ServiceEndDate { get; set; }
    }
}
