namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// 单据状态: the letters written as FDOCUMENTSTATUS (Z 暂存, A 创建, B 审核中, C 已审核, D 重新审核).
    /// Callers write and compare the member names; the numbers: no evidence.
    /// </summary>
    public enum DocumentStatus
    {
        Z,
        A,
        B,
        C,
        D,
        /// <summary>050 AbstractRefundEdit compares DataObject["DocumentStatus"] with this name; value: no evidence, next free number</summary>
        Save
    }

    /// <summary>
    /// 禁用状态: the letters written as FFORBIDSTATUS (A 否, B 是). Callers write the member names; the numbers: no evidence.
    /// </summary>
    public enum ForbidStatus
    {
        A,
        B
    }
}

namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// 收付款用途业务类型: 050 compares the bill's business-type code with Convert.ToInt32(member).ToString(); numbers: no evidence.
    /// </summary>
    public enum RecPayPurposeBusinessType
    {
        /// <summary>工资发放</summary>
        WagePayment,
        /// <summary>非销售</summary>
        NonSale
    }
}
