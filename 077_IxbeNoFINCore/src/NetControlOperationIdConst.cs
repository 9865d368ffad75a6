namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// 财务系统接口操作ID
    /// </summary>
    public class NetControlOperationIdConst
    {
        #region 总账
        /// <summary>
        /// 期初-期初现金流量表
        /// </summary>
        public static readonly string GL_InitCashflow = "QA5CC895E53E8MJKL1D9F70145F14C7F";

        /// <summary>
        /// 期末-结转损益表
        /// </summary>
        public static readonly string GL_TransferPL = "EA5CC505E53E4ACAB1D9F70232F14C7F";

        /// <summary>
        /// 系统设置-期初录入-结束初始化
        /// </summary>
        public static readonly string GL_EndInit = "2EB3B30A3D6A48F1A6854344FD865236";

        /// <summary>
        /// 期初-反初始化
        /// </summary>
        public static readonly string GL_AntiInit = "EDFB37C17C644367A85DE7318B74AA7B";

        /// <summary>
        /// 期末-重分类
        /// </summary>
        public static readonly string GL_Allocate = "CB81C2EACE6A408FB161F881B75D71FD";

        /// <summary>
        /// 期末-结账
        /// </summary>
        public static readonly string GL_ClosingAccount = "669F2FA4104C45EC9DB4960858B8AFAF";

        /// <summary>
        /// 期末-反结账
        /// </summary>
        public static readonly string GL_AntiClosingAccount = "15E42DB4F05C486AB7348C9A1567D4A1";

        /// <summary>
        /// 期末-自动转账
        /// </summary>
        public static readonly string GL_AutoTransfer = "cfd8d098-5bf5-4159-9e78-3eb2c289fc96";

        /// <summary>
        /// 期末-凭证计提
        /// </summary>
        public static readonly string GL_VoucherProvision = "34FB7552-2B3E-49FE-8B9E-B8FEF9D7BA16";

        /// <summary>
        /// 期末-凭证摊销
        /// </summary>
        public static readonly string GL_VoucherAmortize = "33139B36-A8E4-40AA-8F98-27CFB4E9F795";
        #endregion

        #region 成本管理

        /// <summary>
        /// 成本管理-订单匹配
        /// </summary>
        public static readonly string Match = "59c5e82ba0344251b3a27d24f7627ea5";

        #endregion
    }
}
