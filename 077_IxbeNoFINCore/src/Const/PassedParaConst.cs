namespace IxbeNo.FIN.Core.Const
{
    /// <summary>
    /// 传递的参数
    /// </summary>
    public class PassedParaConst
    {
        /// <summary>
        /// 需要修改状态的单据主键
        /// </summary>
        public const string BillPrimaryKeys = "BillPrimaryKeys";

        /// <summary>
        /// 动态表单ID
        /// </summary>
        public const string DynamicFormID = "DynamicFormID";

        /// <summary>
        /// 需要处理的单据数量
        /// </summary>
        public const string WIPCOUNT = "WipCount";

        /// <summary>
        /// 收款单列表自定义过滤类型参数
        /// </summary>
        public enum RecBillListCustomFilterType
        {
            /// <summary>
            /// 待提交
            /// </summary>
            NeedSubmit,
            /// <summary>
            /// 待收款（审核待收款）
            /// </summary>
            NeedRec,
            /// <summary>
            /// 已收款
            /// </summary>
            Receipt
        }

        /// <summary>
        /// 付款单列表自定义过滤类型参数
        /// </summary>
        public enum PayBillListCustomFilterType
        {
            /// <summary>
            /// 待提交
            /// </summary>
            NeedSubmit,
            /// <summary>
            /// 待付款（审核待付款）
            /// </summary>
            NeedPay,
            /// <summary>
            /// 已付款
            /// </summary>
            Paid,
            /// <summary>
            /// 付款中（网银付款中）
            /// </summary>
            Paying,
            /// <summary>
            /// 待提交网银
            /// </summary>
            NeedSubmitEBank,
            /// <summary>
            /// 交易失败
            /// </summary>
            FailTransaction,
            /// <summary>
            /// 待确认交易
            /// </summary>
            UnconfirmedTransaction
        }
    }
}
