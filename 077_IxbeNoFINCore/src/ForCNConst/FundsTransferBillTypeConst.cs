namespace IxbeNo.FIN.Core.ForCNConst
{
    /// <summary>
    /// 资金调拨单 单据类型编码
    /// </summary>
    public class FundsTransferBillTypeConst
    {
        /// <summary>
        /// 银行账户
        /// </summary>
        public const string BankAccount = "546d4a78d26794";

        /// <summary>
        /// 往来内部账户
        /// </summary>
        public const string PayRecInnerAccount = "552b12170c0fac";

        /// <summary>
        /// 现金内部账户
        /// </summary>
        public const string CashInnerAccount = "552b125d0c0fe0";

        /// <summary>
        /// 预付-付款内部账户
        /// </summary>
        public const string InnerajpayAccount = "5697070c0d3f0c";
       
    }
    /// <summary>
    /// 转账借款业务类型 业务类型编码
    /// </summary>
    public class TransferRepayBusinessTypeConst
    {
        /// <summary>
        /// 银行账户
        /// </summary>
        public const string BankAccount = "546d4a78d26794";

        /// <summary>
        /// 往来内部账户
        /// </summary>
        public const string PayRecInnerAccount = "552b12170c0fac";

        /// <summary>
        /// 现金内部账户
        /// </summary>
        public const string CashInnerAccount = "552b125d0c0fe0";
    }
}
