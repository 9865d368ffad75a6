using System;

namespace IxbeNo.FIN.Core.Object.IV
{
    /// <summary>
    /// Response from a company lookup; errcode carries the result code as text and company holds
    /// the details.
    /// </summary>
    public class GetCompanyResult
    {
        /// <summary>
        /// 返回代码
        /// </summary>
        public string errcode { get; set; }
        /// <summary>
        /// 错误描述
        /// </summary>
        public string description { get; set; }
        /// <summary>
        /// 企业信息
        /// </summary>
        public CompanyInfo company { get; set; }
    }

    /// <summary>
    /// 企业信息
    /// </summary>
    public class CompanyInfo
    {
        /// <summary>
        /// 企业名称
        /// </summary>
        public string salesName { get; set; }

        /// <summary>
        /// 纳税人识别号
        /// </summary>
        public string salesTaxerNum { get; set; }

        /// <summary>
        /// 地址及电话
        /// </summary>
        public string salesAddrPhone { get; set; }

        /// <summary>
        /// 开户行及账号
        /// </summary>
        public string salesBankNum { get; set; }
    }
}
