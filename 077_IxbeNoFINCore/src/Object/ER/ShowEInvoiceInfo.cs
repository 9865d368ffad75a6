using System;

namespace IxbeNo.FIN.Core.Object.ER
{
    /// <summary>
    /// A flat view that joins invoice fields with the fields of the reimbursement bill it is linked
    /// to. Account and FTaxSubmitAmt are decimals and default to 0 when not set.
    /// </summary>
    public class ShowEInvoiceInfo
    {
        /// <summary>
        /// 合计价税
        /// </summary>
        public Decimal Account { get; set; }

        /// <summary>
        /// 发票号码
        /// </summary>
        public string InvoiceNo { get; set; }

        /// <summary>
        /// 发票代码
        /// </summary>
        public string InvoiceCode { get; set; }

        /// <summary>
        /// 纳税人识别号
        /// </summary>
        public string TaxNumber { get; set; }

        /// <summary>
        /// 收件人手机号，与appId组合查询，查询用户自己的发票
        /// </summary>
        public string TelephoneNo { get; set; }

        /// <summary>
        /// 公司名称，与appId组合查询，查询单位下所有员工的发票
        /// </summary>
        public string CompanyName { get; set; }

        /// <summary>
        /// 报销单号
        /// </summary>
        public string OrderNo { get; set; }

        /// <summary>
        /// 开票日期 （yyyy-MM-dd HH:mm:ss）
        /// </summary>
        public string InvoiceDate { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 在线发票标识
        /// </summary>
        public string SwiftNumber { get; set; }

        /// <summary>
        /// 校验码
        /// </summary>
        public string RandomCode { get; set; }
        /// <summary>
        /// 授权码
        /// </summary>
        public string ClientId { get; set; }

        /// <summary>
        /// 密钥
        /// </summary>
        public string ClientSecret { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// 单据编号
        /// </summary>
        public string FBillNo { get; set; }

        /// <summary>
        /// 申请人
        /// </summary>
        public string FName { get; set; }

        /// <summary>
        /// 申请人账号
        /// </summary>
        public string FUserName { get; set; }

        /// <summary>
        /// 报销总金额
        /// </summary>
        public Decimal FTaxSubmitAmt { get; set; }

        /// <summary>
        /// 业务操作员
        /// </summary>
        public string Operator { get; set; }

        /// <summary>
        /// 申请组织
        /// </summary>
        public string AdminOrg { get; set; }

        /// <summary>
        /// 签批意见
        /// </summary>
        public string Advice { get; set; }

        /// <summary>
        /// 费用报销单Fid
        /// </summary>
        public long Fid { get; set; }

        /// <summary>
        /// 单据状态
        /// </summary>
        public string DocumentStatus { get; set; }
    }
}
