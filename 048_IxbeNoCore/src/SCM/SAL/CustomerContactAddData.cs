using System;

namespace IxbeNo.Core.SCM.SAL
{
    /// <summary>
    /// 客户联系人地址数据对象
    /// </summary>
    [Serializable]
    public class CustomerContactAddData
    {
        /// <summary>
        /// 本位标准地址编码
        /// </summary>
        public string BizLocNumber { get; set; }

        /// <summary>
        /// 本位标准地址名称
        /// </summary>
        public string BizLocation { get; set; }

        /// <summary>
        /// 详细地址
        /// </summary>
        public string BizAddress { get; set; }

        /// <summary>
        /// 联系人ID
        /// </summary>
        public long ContactId { get; set; }

        /// <summary>
        /// 常用电话
        /// </summary>
        public string Tel { get; set; }

        /// <summary>
        /// 移动电话
        /// </summary>
        public string Mobile { get; set; }

        /// <summary>
        /// Email
        /// </summary>
        public string Email { get; set; }
    }
}
