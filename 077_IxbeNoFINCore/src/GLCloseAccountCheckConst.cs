namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// 结账业务检查项目类型ID
    /// </summary>
    public class GLCloseAccountCheckConst
    {
        #region 结账检查项（通用）

        /// <summary>
        /// 是否已完成初始化：
        /// </summary>
        public const string CheckIsEndInit = "IsEndInit";

        /// <summary>
        /// 断号检查
        /// </summary>
        public const string CheckBrokenVchGroupNo = "BrokenVchGroupNo";

        /// <summary>
        /// 存在没有过帐的凭证：请先过帐
        /// </summary>
        public const string CheckNotPostedVoucher = "NotPostedVoucher";

        /// <summary>
        /// 当前录入的凭证未保存 !
        /// </summary>
        public const string CheckNotSavedVoucher = "NotSavedVoucher";

        /// <summary>
        /// 存在未审核的凭证：请先审核
        /// </summary>
        public const string ShowNotPostedVoucher = "ShowNotPostedVoucher";

        /// <summary>
        /// 业务凭证检查
        /// </summary>
        public const string CheckBizVoucher = "BizVoucher";

        /// <summary>
        /// 存在没有结转的损益科目，请至少填制一张结转凭证，平衡各损益账户的余额。
        /// </summary>
        public const string CheckUnBalanceProfitAcct = "UNBALANCEPROFITACCT";

        /// <summary>
        /// 由于其它业务处理过程或原因导致的需要特殊处理的检查项
        /// </summary>
        public const string CheckBizSYSCurrentStatus = "BIZSYSCURRENTSTATUS";

        /// <summary>
        /// 是否平衡 
        /// </summary>
        public const string CheckIsBalance = "IsBalance";

        /// <summary>
        /// 会计平台凭证检查生成（凭证生成检查）
        /// </summary>
        public const string CheckVoucherProduce = "VoucherProduceCheck";

        /// <summary>
        /// 业务总账对账检查
        /// </summary>
        public const string CheckBusinessAndGLBalance = "BusinessAndGLCheckBalance";

        /// <summary>
        /// 业务总账对账检查(不返回核算差异)
        /// </summary>
        public const string CheckBusinessAndGLBalanceWithoutCheckResult = "CheckBusinessAndGLBalanceWithoutCheckResult";

        /// <summary>
        /// 自定义核算差异检测方案中使用自定义检查方案ID
        /// </summary>
        public const string CheckCustomCheckResultUnbalance = "CheckCustomCheckResultUnbalance";

        /// <summary>
        /// 业务核算方案无核算差异需要清理
        /// </summary>
        public const string CheckCustomCheckResultNotResult = "CheckCustomCheckResultNotResult";


        /// <summary>
        /// 科目余额检测
        /// </summary>
        public const string CheckAccountAvailable = "AccountAvailableCheck";

        /// <summary>
        /// 由各个模块自己处理的检查（余额检查等）
        /// </summary>
        public const string CheckBalance = "BalanceCheck";

        /// <summary>
        /// 检查是否已经全部使用汇票
        /// </summary>
        public const string CheckNoticeBillStatus = "CheckNoticeBillStatus";

        /// <summary>
        /// 指定时刻检查汇兑损益结果计算
        /// </summary>
        public const string ActResultSearchtCheck = "ActResultSearchtCheck";

        /// <summary>
        /// 存单据的未审核凭证检查
        /// </summary>
        public const string UnpostedAdjustVoucherCheck = "UnpostedAdjustVoucherCheck";

        /// <summary>
        /// 业务系统新启用年度检查
        /// </summary>
        public const string CheckSetNextYearPeroid = "SetNextYearPeroid";

        /// <summary>
        /// 跨年度检查
        /// </summary>
        public const string CheckOverYear = "OverYear";

        /// <summary>
        /// 已记账总账期间结转凭证检查。
        /// </summary>
        public const string CheckHasPostedVoucher = "HasPostedVoucher";

        /// <summary>
        /// 第3会计期间检查
        /// </summary>
        public const string CheckIsStartYearPeriod = "IsStartYearPeriod";

        /// <summary>
        /// 编报状态检查
        /// </summary>
        public const string CheckReportStatus = "ReportStatus";
        #endregion
    }
}
