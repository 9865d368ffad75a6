namespace IxbeNo.FIN.Core.Const
{
    /// <summary>
    /// 资金中心付款申请单业务类型
    /// </summary>
    public class PayReqBusinessType
    {
        /// <summary>
        /// 付款申请
        /// </summary>
        public const string FPurPayReq = "1";
        /// <summary>
        /// 应付暂估
        /// </summary>
        public const string FOtherPayReq = "2";
        /// <summary>
        /// 其他应付
        /// </summary>
        public const string FSaleRecReq = "3";
        /// <summary>
        /// 其他应收
        /// </summary>
        public const string FOtherRecReq = "4";
        /// <summary>
        /// 代发工资单
        /// </summary>
        public const string FSalaryRecReq = "6";
        /// <summary>
        /// 报销单
        /// </summary>
        public const string FExpenseReimbReq = "5";
    }
}
