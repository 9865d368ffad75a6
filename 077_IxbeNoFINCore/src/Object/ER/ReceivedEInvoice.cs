using System.Collections.Generic;

namespace IxbeNo.FIN.Core.Object.ER
{
    /// <summary>
    /// This is the reply to an invoice fetch. Every scalar, including total and the amounts, stays
    /// a string, so callers must parse them and handle empty values.
    /// </summary>
    public class ReceivedEInvoice
    {
        public string total { get; set; }
        public string decription { get; set; }
        public string errcode { get; set; }
        public List<EInvoiceData> datas { get; set; }
    }
    /// <summary>
    /// One invoice in the reply. Property names are the JSON keys, so renaming a property stops it
    /// binding to its key.
    /// </summary>
    public class EInvoiceData
    {
        /// <summary>
        /// 发票请求唯一流水号 
        /// </summary>
        public string fpqqlsh { get; set; }
        /// <summary>
        /// 订单号（报销单号）
        /// </summary>
        public string ddh { get; set; }
        /// <summary>
        /// 发票类型 1-专票 2-普票 3-二手车票 4-通行费发票 5-数电票（专票） 6-数电票（普票） 7-数电票（收股通行费） 10-数电票（发行费电子专票）
        /// </summary>
        public string kplx { get; set; }
        /// <summary>
        /// 发票代码
        /// </summary>
        public string fpdm { get; set; }
        /// <summary>
        /// 发票号码 
        /// </summary>
        public string fphm { get; set; }
        /// <summary>
        /// 开票日期 （yyyy-MM-dd HH:mm:ss）
        /// </summary>
        public string kprq { get; set; }
        /// <summary>
        /// 税前金额 
        /// </summary>
        public string hjbhsje { get; set; }
        /// <summary>
        /// 税额
        /// </summary>
        public string kphjse { get; set; }
        /// <summary>
        /// 税后金额
        /// </summary>
        public string jshjje { get; set; }
        /// <summary>
        /// 开票人
        /// </summary>
        public string kpy { get; set; }
        /// <summary>
        /// 收款人 
        /// </summary>
        public string sky { get; set; }
        /// <summary>
        /// 复核人
        /// </summary>
        public string fhr { get; set; }
        /// <summary>
        /// 原发票代码
        /// </summary>
        public string yfpdm { get; set; }
        /// <summary>
        /// 原发票号码
        /// </summary>
        public string yfphm { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string bz { get; set; }
        /// <summary>
        /// 销货方纳税人识别号
        /// </summary>
        public string xhf_nsrsbh { get; set; }
        /// <summary>
        /// 销货方名称
        /// </summary>
        public string xhf_mc { get; set; }
        /// <summary>
        /// 销方地址电话（ 销售方地址名称+电话）
        /// </summary>
        public string xhf_dzdh { get; set; }
        /// <summary>
        /// 销方地址开户行及账号（销售方银行名称+账号）
        /// </summary>
        public string xhf_yhzh { get; set; }
        /// <summary>
        /// 购货方纳税人识别号
        /// </summary>
        public string ghf_nsrsbh { get; set; }
        /// <summary>
        /// 购货方名称
        /// </summary>
        public string ghf_mc { get; set; }
        /// <summary>
        /// 购方地址电话
        /// </summary>
        public string ghf_dzdh { get; set; }
        /// <summary>
        /// 购方开户行及账号
        /// </summary>
        public string ghf_yhzh { get; set; }
        /// <summary>
        /// 收件人电话
        /// </summary>
        public string ghf_sj { get; set; }
        /// <summary>
        /// PDF下载地址
        /// </summary>
        public string pdf_url { get; set; }
        /// <summary>
        /// 发票明细
        /// </summary>
        public List<EInvoiceItem> items { get; set; }
    }
    /// <summary>
    /// One line item of an invoice. Amounts, price, quantity and rate are kept as strings.
    /// </summary>
    public class EInvoiceItem
    {
        /// <summary>
        /// 项目单位
        /// </summary>
        public string xmdw { get; set; }
        /// <summary>
        /// 规格型号
        /// </summary>
        public string ggxh { get; set; }
        /// <summary>
        /// 税额 
        /// </summary>
        public string se { get; set; }
        /// <summary>
        /// 项目名称
        /// </summary>
        public string xmmc { get; set; }
        /// <summary>
        /// 项目单价
        /// </summary>
        public string xmdj { get; set; }
        /// <summary>
        /// 项目数量
        /// </summary>
        public string xmsl { get; set; }
        /// <summary>
        /// 项目金额 
        /// </summary>
        public string xmje { get; set; }
        /// <summary>
        /// 税率
        /// </summary>
        public string sl { get; set; }
    }
}
