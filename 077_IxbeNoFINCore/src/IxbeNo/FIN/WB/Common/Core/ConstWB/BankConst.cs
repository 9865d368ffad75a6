namespace IxbeNo.FIN.WB.Common.Core.ConstWB
{
    /// <summary>
    /// 银行对账常量类
    /// </summary>
    public class BankConst
    {
        #region 单据常用列
        /// <summary>
        /// 单据体内码
        /// </summary>
        /// <remarks>字段Id</remarks>
        // DataTable中字段ID与BO字段是_Id不一样，
        // SQL查出的DataTable字段是Id，
        // .NET需要"_Id"，最好还是.NET转成"Id"。更改CheckWebServ 下面的新增，编辑修改新增实体字段 ，
        public const string Id = "Id";
        /// <summary>
        /// Suffix that names the id property on an entity, as opposed to the plain "Id" column
        /// returned by SQL.
        /// </summary>
        public const string _Id = "_Id";
        #endregion

        #region Web服务控制参数常量
        public const string ServiceURL = "ServiceURL";
        public const string FIN_SETURL_ItemID = "ba4969c64cd54473ada97ab90311c027";
        #endregion

        #region 账户使用组织
        /// <summary>
        /// 账户使用组织
        /// </summary>
        /// <remarks>FPAYORGID  FFundsOrgID FSetOrgId</remarks>
        public const string FPAYORGID = "FPAYORGID";
        /// <summary>
        /// The bank account table stores the organisation using the account under this field.
        /// </summary>
        public const string FFundsOrgID = "FFundsOrgID";//银行账户，账户表中使用FFundsOrgID
        /// <summary>
        /// 资金平台 收款单使用FORGID
        /// </summary>
        public const string FORGID = "FORGID";  
        /// <summary>
        /// 结算单位
        /// </summary>
        /// BankStatement.FSETTLEORGID----BS  表头与表尾字段一致，如果抄写时不一致需注意！
        public const string FSETTLEORGID = "FSETTLEORGID";
        /// <summary>
        /// 结算单位SETTLEORGID
        /// </summary>
        /// BankPayapply，收付款单据占用使用的字段
        public const string SETTLEORGID = "SETTLEORGID";
        /// <summary>
        /// 结算单位RecUnit
        /// </summary>
        /// 银行的收单银行单带出付款人信息使用的字段
        public const string FRECTUNIT = "RECTUNIT";

        /// <summary>
        /// 使用组织字段
        /// </summary>
        public const string FUseOrgId = "FUseOrgId";

        #endregion




        #region 批过 批不过_工具栏
        /// <summary>
        /// 拆分_审核
        /// </summary>
        public const string tbSplitApprove="tbSplitApprove";

        /// <summary>
        /// 审核
        /// </summary>
        public const string tbApprove = "tbApprove";

        /// <summary>
        /// 反审核
        /// </summary>
        public const string TBREJECT = "TBREJECT";


        /// <summary>
        /// 提交
        /// </summary>
        public const string TBSUBMITBANK = "TBSUBMITBANK";


        /// <summary>
        /// 撤销
        /// </summary>
        public const string TBCANCELWB = "TBCANCELWB";


        /// <summary>
        /// 同步
        /// </summary>
        public const string TBSYNCHRONISM = "TBSYNCHRONISM";

        /// <summary>
        /// 强制同步
        /// </summary>
        public const string TBENFORCESYNCHRONISM = "TBENFORCESYNCHRONISM";


        /// <summary>
        /// 下载电子回单
        /// </summary>
        public const string tbDownLoadElect = "tbDownLoadElect";

        /// <summary>
        /// 变更核销状态
        /// </summary>
        public const string TBMODIFYBANKSTATUS = "tbModifyBankStatus";


        /// <summary>
        /// 付款确认
        /// </summary>
        public const string TBPAYMENTCONFIRM = "tbPaymentConfirm";

        /// <summary>
        /// 取消付款确认
        /// </summary>
        public const string TBCANCELPAYMENTCONFIRM = "tbCancelPaymentConfirm";

        /// <summary> 
        /// 收款确认
        /// </summary>
        public const string TBENTRYPAYMENTCONFIRM = "tbEntryPaymentConfirm";

        /// <summary>
        /// 取消收款确认
        /// </summary>
        public const string TBENTRYCANCELPAYMENTCONFIRM = "tbEntryCancelPaymentConfirm";


        /// <summary>
        /// 海外框架付款申请单 - 提交 按钮标识
        /// </summary>
        public const string TBOVERSEASSUBMIT = "tbOverseasSubmit";
        #endregion
    }
}
