using System;

namespace IxbeNo.FIN.Core.Object.IV.GoldenTax
{
    // Element types of the e-invoice cloud's request/result lists (GTCreateIVResult.lists,
    // GTCheckInvoicePara.invoices, CheckInvoicesResult.data, GTExamineInvoiceResult.data).
    // No file reads or sets a member of them, so they carry none.

    /// <summary>
    /// 票之云_开具发票_返回结果的明细行
    /// </summary>
    [Serializable]
    public class GTCreateIVResultItem
    {
    }

    /// <summary>
    /// 勾选发票请求中的一张发票
    /// </summary>
    [Serializable]
    public class GTCheckInvoiceParaInvoice
    {
    }

    /// <summary>
    /// 勾选发票返回结果的一行
    /// </summary>
    [Serializable]
    public class GTCheckInvoiceResultData
    {
    }

    /// <summary>
    /// 发票查验返回的发票数据
    /// </summary>
    [Serializable]
    public class GTExamineInvoiceResultData
    {
    }
}
