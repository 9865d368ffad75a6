using System;

namespace Kingdee.BOS.Core.ShareCenter.Enum
{
    /// <summary>
    /// Same names and numbers as ASCBillType; keep the two in step, since the values may be
    /// converted between them.
    /// </summary>
    public enum ASCImageGetImagePageType
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 报账
        /// </summary>
        Bill = 1,
        /// <summary>
        /// 资金
        /// </summary>
        Fund = 2,
        /// <summary>
        /// 合同
        /// </summary>
        Contract = 3,
        /// <summary>
        /// 付款申请
        /// </summary>
        Draft = 4,
        /// <summary>
        /// 发票
        /// </summary>
        Invoice = 5,
        /// <summary>
        /// 发票（另名）
        /// </summary>
        VOUCHER = Invoice,
        /// <summary>
        /// 付款申请（另名）
        /// </summary>
        DRAFT = Draft,
        /// <summary>
        /// 合同（另名）
        /// </summary>
        CONTRACT = Contract
    }

    /// <summary>
    /// Values match ASCImageGetImagePageType member for member, so a value added to one needs the
    /// same number in the other.
    /// </summary>
    public enum ASCBillType
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 报账
        /// </summary>
        Bill = 1,
        /// <summary>
        /// 资金
        /// </summary>
        Fund = 2,
        /// <summary>
        /// 合同
        /// </summary>
        Contract = 3,
        /// <summary>
        /// 付款申请
        /// </summary>
        Draft = 4,

        /// <summary>
        /// 发票
        /// </summary>
        Invoice = 5,
        /// <summary>
        /// 发票（另名）
        /// </summary>
        Ticket = Invoice,
        /// <summary>
        /// 发票（另名）
        /// </summary>
        VOUCHER = Invoice
    }

    /// <summary>
    /// 客户端类型
    /// </summary>
    public enum ASCImageClientType
    {
        /// <summary>
        /// None (0) is the value an unset field takes by default.
        /// </summary>
        None = 0,
        PC = 1,
        Mobile = 2,
        /// <summary>
        /// 移动端（另名）
        /// </summary>
        JO = Mobile
    }
}
