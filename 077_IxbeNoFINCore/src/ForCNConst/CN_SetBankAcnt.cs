namespace IxbeNo.FIN.Core.ForCNConst
{
    /// <summary>
    /// 业务单据头/基本属性
    /// </summary>
    public class CN_SetBankAcnt
    {
        #region 业务属性
        /// <summary>
        /// 业务单据头
        /// </summary>
        public const string FBillHead = "FBillHead";
        /// <summary>
        /// FBillNo
        /// </summary>
        public const string FBillNo = "FBillNo";
        /// <summary>
        /// FCanNew
        /// </summary>
        public const string FCanNew = "FCanNew";
        #endregion
    }
}
