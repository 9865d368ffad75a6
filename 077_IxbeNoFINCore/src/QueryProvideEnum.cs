namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// Members have no explicit values and count up from zero, so inserting one in the middle
    /// shifts every later number.
    /// </summary>
    public enum VoucherPublishType
    {
        VoucherSearch,
        VoucherAudit,
        CashierRecheck,
        BizSysVoucherSearch,
    }
    public enum VoucherUnionType
    {
        /// <summary>
        /// These names are spelled as they stand and must not be corrected, because they may be
        /// matched by name.
        /// </summary>
        Sigle, UnoinAll, UnoinField,
        // 050 VoucherGeneServiceEdit maps the voucher generate type 0/1/2 to these; values: no evidence, next free numbers
        DontMatchRecord = 3,
        SeperateMatch = 4,
        AmountMatch = 5
    }
}
