namespace IxbeNo.FIN.Core.ForCNConst
{
    /// <summary>
    /// 业务单据头/基本属性
    /// </summary>
    public class CN_SpecialBillType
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
        /// FBILLTYPEID
        /// </summary>
        public const string FBILLTYPEID = "FBILLTYPEID";
        /// <summary>
        /// FDESCRIPTION
        /// </summary>
        public const string FDESCRIPTION = "FDESCRIPTION";
        #endregion
    }
}
