using System;

namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// Every member is a const or static readonly string and there are no instance members, so the
    /// Serializable attribute adds no state. Const values are copied into each calling assembly
    /// when it compiles, so changing a value here only takes effect after those callers are
    /// rebuilt.
    /// </summary>
    [Serializable]
    public class BusinessObjectConst
    {
        /// <summary>
        /// 批量主文件
        /// </summary>
        public const string BD_BatchMainFile = "BD_BatchMainFile";
        /// <summary>
        /// 现金流量分配进度表
        /// </summary>
        public const string FIN_SCHEDULEINFO = "FIN_SCHEDULEINFO";
        /// <summary>
        /// 匹配类型定义
        /// </summary>
        public const string MatchTypeConfig = "MatchTypeConfig";
        /// <summary>
        /// This name and the next differ only in their middle letters, and each value repeats its
        /// name exactly. Check which one a caller means before swapping them.
        /// </summary>
        public const string BD_FLEXSITEMDETAILV = "BD_FLEXSITEMDETAILV";
        /// <summary>
        /// The value matches the name character for character, unlike several entries below whose
        /// value casing differs from the name.
        /// </summary>
        public const string BD_FLEXVALUESDETAIL = "BD_FLEXVALUESDETAIL";

        /// <summary>
        /// The value is mixed case while the name is all capitals. Any comparison made elsewhere
        /// works on the value, so keep the value's casing as it is.
        /// </summary>
        public const string BD_ACCOUNT = "BD_Account";
        /// <summary>
        /// The value's casing differs from the name, as with BD_ACCOUNT above.
        /// </summary>
        public const string BD_ACCOUNTBOOK = "BD_AccountBook";
        /// <summary>
        /// 账簿筛选器
        /// </summary>
        public const string BD_AccountBookFilter = "BD_AccountBookFilter";
        /// <summary>
        /// Unlike its neighbours, the value here is all capitals, matching the name.
        /// </summary>
        public const string BD_ACCOUNTCALENDAR = "BD_ACCOUNTCALENDAR";
        /// <summary>
        /// The value is mixed case. Do not bring it into line with the all-capitals name.
        /// </summary>
        public const string BD_ACCOUNTGROUP = "BD_AccountGroup";
        /// <summary>
        /// The value keeps mixed case while the name is all capitals.
        /// </summary>
        public const string BD_ACCOUNTGROUPTABLE = "BD_AccountGroupTable";
        /// <summary>
        /// The value keeps mixed case while the name is all capitals.
        /// </summary>
        public const string BD_ACCOUNTTABLE = "BD_AccountTable";
        /// <summary>
        /// The value keeps mixed case while the name is all capitals.
        /// </summary>
        public const string BD_ACCOUNTTYPE = "BD_AccountType";
        /// <summary>
        /// The value keeps mixed case while the name is all capitals.
        /// </summary>
        public const string BD_CURRENCY = "BD_Currency";
        /// <summary>
        /// The value keeps mixed case while the name is all capitals.
        /// </summary>
        public const string BD_RATE = "BD_Rate";
        /// <summary>
        /// The value keeps mixed case while the name is all capitals.
        /// </summary>
        public const string BD_RATETYPE = "BD_RateType";

        /// <summary>
        /// The value keeps mixed case while the name is all capitals.
        /// </summary>
        public const string BD_EXPENSE = "BD_Expense";

        /// <summary>
        /// The value is all capitals, matching the name exactly.
        /// </summary>
        public const string BD_SETTLETYPE = "BD_SETTLETYPE";
        /// <summary>
        /// The value is all capitals, matching the name exactly.
        /// </summary>
        public const string BD_VOUCHERGROUP = "BD_VOUCHERGROUP";
        /// <summary>
        /// The value is all capitals, matching the name exactly.
        /// </summary>
        public const string BD_FLEXITEMGROUP = "BD_FLEXITEMGROUP";
        /// <summary>
        /// This carries the GL prefix but sits among the BD entries. Code that groups identifiers
        /// by prefix will place it with the GL entries.
        /// </summary>
        public const string GL_VOUCHERREDIRECT = "GL_VOUCHERREDIRECT";
        /// <summary>
        /// The value is all capitals, matching the name exactly.
        /// </summary>
        public const string BD_MATERIAL = "BD_MATERIAL";

        /// <summary>
        /// 数据库标准格式日期
        /// </summary>
        public const string DB_DateFormat = "yyyy-M-d HH:mm:ss";

        /// <summary>
        /// 日记账单据类型
        /// </summary>
        public const string BOS_BILLTYPE = "BOS_BillType";

        /// <summary>
        /// GL_Explanation further down holds this same value under a name that differs only in
        /// case. C# names are case-sensitive, so both compile, and either can be used for the same
        /// identifier.
        /// </summary>
        public const string GL_EXPLANATION = "GL_Explanation";

        /// <summary>
        /// The value is all capitals, matching the name exactly.
        /// </summary>
        public const string BD_STOCK = "BD_STOCK";

        /// <summary>
        /// The name and value share the same mixed casing.
        /// </summary>
        public const string BD_TaxRate = "BD_TaxRate";

        /// <summary>
        /// The value is all capitals, matching the name exactly.
        /// </summary>
        public const string BD_BANK = "BD_BANK";

        /// <summary>
        /// 银行账户
        /// </summary>
        public const string CN_BANKACCT = "CN_BANKACNT";

        /// <summary>
        /// The value is all capitals, matching the name exactly.
        /// </summary>
        public const string CN_CASHACCOUNT = "CN_CASHACCOUNT";

        #region 往来单位通用
        /// <summary>
        /// 客户
        /// </summary>
        public const string BD_CUSTOMER = "BD_Customer";

        /// <summary>
        /// 其他往来单位
        /// </summary>
        public const string FIN_OTHERS = "FIN_OTHERS";

        /// <summary>
        /// 供应商
        /// </summary>
        public const string BD_Supplier = "BD_Supplier";

        /// <summary>
        /// 部门
        /// </summary>
        public const string BD_Department = "BD_Department";
        /// <summary>
        /// 人员信息
        /// </summary>
        public const string BD_NEWSTAFF = "BD_NEWSTAFF";
        /// <summary>
        /// 员工信息
        /// </summary>
        public const string BD_Empinfo = "BD_Empinfo";

        /// <summary>
        /// 会计体系
        /// </summary>
        public const string Org_AccountSystem = "Org_AccountSystem";
        /// <summary>
        /// The value is all capitals, matching the name exactly.
        /// </summary>
        public const string BD_UNIT = "BD_UNIT";
        /// <summary>
        /// The value is mixed case while the name is all capitals.
        /// </summary>
        public const string BD_SALEGROUP = "BD_SaleGroup";
        /// <summary>
        /// The value is mixed case while the name is all capitals.
        /// </summary>
        public const string BD_SALER = "BD_Saler";
        /// <summary>
        /// The value is all capitals, matching the name exactly.
        /// </summary>
        public const string BD_BUYER = "BD_BUYER";
        /// <summary>
        /// 业务员
        /// </summary>
        public const string FIN_BusinessStaff = "FIN_BusinessStaff";

        /// <summary>
        /// 核算组织
        /// </summary>
        public const string BD_OPERATORGROUP = "BD_OperatorGroup"; 

        /// <summary>
        /// 单据类型
        /// </summary>
        public const string BOS_BillType = "BOS_BillType";

        /// <summary>
        /// 报表项目（指标定义）
        /// </summary>
        public const string GARTEDOR_RptItem = "GARTEDOR_RptItem";

        #endregion

        #region 应收应付核销

        /// <summary>
        /// The ER entries that follow repeat their names exactly as their values.
        /// </summary>
        public const string ER_MatchScheme = "ER_MatchScheme";
        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string ER_MatchWizard = "ER_MatchWizard";

        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string ER_SpecialMatch = "ER_SpecialMatch";

        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string ER_MatchLogList = "ER_MatchLogList";

        /// <summary>
        /// The travel variant on the line below adds a suffix to this value. The two are separate
        /// identifiers, not one value plus a modifier.
        /// </summary>
        public const string ER_ExpReimbursement = "ER_ExpReimbursement";

        /// <summary>
        /// This is a separate identifier from ER_ExpReimbursement, not a value built from it.
        /// </summary>
        public const string ER_ExpReimbursement_Travel = "ER_ExpReimbursement_Travel";

        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string ER_MatchBill = "ER_MatchBill";

        /// <summary>
        /// The next constant extends this value with "Bill". Each is its own identifier.
        /// </summary>
        public const string ER_HisBorrow = "ER_HisBorrow";

        /// <summary>
        /// This is a separate identifier from ER_HisBorrow.
        /// </summary>
        public const string ER_HisBorrowBill = "ER_HisBorrowBill";

        /// <summary>
        /// The travel variant below is a separate identifier, not a value built from this one.
        /// </summary>
        public const string ER_ExpenseRequest = "ER_ExpenseRequest";

        /// <summary>
        /// This is a separate identifier from ER_ExpenseRequest.
        /// </summary>
        public const string ER_ExpenseRequest_Travel = "ER_ExpenseRequest_Travel";

        //声明事由
        public const string ER_ReasonsRequest = "ER_ReasonsRequest";


        /// <summary>
        /// 费用明细
        /// </summary>
        public const string ER_EXPENSEDETAIL = "ER_EXPENSEDETAIL";

        /// <summary>
        /// 区域类型
        /// </summary>
        public const string ER_AreaInfo = "ER_AreaInfo";
        /// <summary>
        /// This sits beside ER_AreaInfo, whose summary reads as a type, and its value is distinct
        /// from that one.
        /// </summary>
        public const string ER_AreaType = "ER_AreaType";

        #endregion


        /// <summary>
        /// The name ends in PARAMENTER while the value ends in "Parameter". Callers must match the
        /// value, not the spelling of the name.
        /// </summary>
        public const string GL_SYSTEMPARAMENTER = "GL_SystemParameter";
        /// <summary>
        /// The value is all capitals, matching the name exactly.
        /// </summary>
        public const string GL_VOUCHER = "GL_VOUCHER";
        /// <summary>
        /// The GL entries from here down mostly repeat their names as values; exceptions are noted
        /// where they occur.
        /// </summary>
        public const string GL_InitBalance = "GL_InitBalance";
        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string GL_CheckInitBalance = "GL_CheckInitBalance";
        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string GL_VoucherReport = "GL_VoucherReport";
        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string GL_VoucherArrange = "GL_VoucherArrange";        /*凭证整理*/
        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string GL_VoucherArrangeLog = "GL_VoucherArrangeLog";  /*凭证整理日志*/
        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string GL_AccountBookCalendar = "GL_AccountBookCalendar";
        /// <summary>
        /// GL_INITBALFLEXITEMTRACT further down holds a value that begins with this one. The two
        /// are distinct identifiers.
        /// </summary>
        public const string GL_InitBalFlexItem = "GL_InitBalFlexItem";
        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string GL_InitBalOption = "GL_InitBalOption";
        /// <summary>
        /// The next constant adds "NoCon" to this value. Each is its own identifier.
        /// </summary>
        public const string GL_InitBalBatchFill = "GL_InitBalBatchFill";
        /// <summary>
        /// This is a separate identifier from GL_InitBalBatchFill.
        /// </summary>
        public const string GL_NoConInitBalBatchFill = "GL_NoConInitBalBatchFill";
        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string GL_ImportInitAcctFlex = "GL_ImportInitAcctFlex";
        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string GL_AccountAgeDataImport = "GL_AccountAgeDataImport";
        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string GL_BatchRecheck = "GL_BatchRecheck";
        /// <summary>
        /// GL_EndInitialization and GL_AntiInitialization below hold their own distinct values,
        /// unlike the HS entries, where three names share one value.
        /// </summary>
        public const string GL_EndOrAntiInit = "GL_EndOrAntiInit";
        /// <summary>
        /// This value differs from GL_EndOrAntiInit.
        /// </summary>
        public const string GL_EndInitialization = "GL_EndInitialization";
        /// <summary>
        /// This value differs from GL_EndOrAntiInit.
        /// </summary>
        public const string GL_AntiInitialization = "GL_AntiInitialization";
        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string GL_VoucherListFilter = "GL_VoucherListFilter";
        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string GL_VoucherOption = "GL_VoucherOption";
        /// <summary>
        /// This holds the same value as GL_EXPLANATION above.
        /// </summary>
        public const string GL_Explanation = "GL_Explanation";
        /// <summary>
        /// AR_AllocateExchange and AP_AllocateExchange hold parallel values with different
        /// prefixes.
        /// </summary>
        public const string GL_AllocateExchange = "GL_AllocateExchange";
        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string GL_TransferPL = "GL_TransferPL";
        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string GL_ExchangeScheme = "GL_ExchangeScheme";
        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string GL_PLScheme = "GL_PLScheme";
        /// <summary>
        /// GL_VoucherPostAndUnPost and GL_VoucherPostOption hold separate values that start with
        /// this one.
        /// </summary>
        public const string GL_VoucherPost = "GL_VoucherPost";
        /// <summary>
        /// This is a separate identifier from GL_VoucherPost.
        /// </summary>
        public const string GL_VoucherPostAndUnPost = "GL_VoucherPostAndUnPost";
        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string GL_AllocateCashFlow = "GL_AllocateCashFlow";
        /// <summary>
        /// GL_CashFlowItemTable below extends this value but is declared static readonly rather
        /// than const.
        /// </summary>
        public const string GL_CashFlow = "GL_CashFlow";
        /// <summary>
        /// As static readonly, this is read at run time, so callers see a changed value without
        /// being rebuilt. It cannot be used in a case label or an attribute argument.
        /// </summary>
        public static readonly string GL_CashFlowItemTable = "GL_CashFlowItemTable";
        /// <summary>
        /// The value carries an extra "Rpt_" segment that the name lacks, so it is not GL_ prefix
        /// plus the name.
        /// </summary>
        public const string GL_CashflowQuery = "GL_Rpt_CashflowQuery";
        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string GL_VoucherDeposit = "GL_VoucherDeposit";        /*凭证入账*/
        /// <summary>
        /// The name and value both spell "Desposit", unlike GL_VoucherDeposit above. Matching code
        /// must use this spelling.
        /// </summary>
        public const string GL_VoucherDespositRecord = "GL_VoucherDespositRecord"; /*凭证入账记录*/
        /// <summary>
        /// The option form below extends this value and is a separate identifier.
        /// </summary>
        public const string GL_InitCashflow = "GL_InitCashflow";
        /// <summary>
        /// This is a separate identifier from GL_InitCashflow.
        /// </summary>
        public const string GL_InitCashflowOption = "GL_InitCashflowOption";

        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string GL_VoucherPostOption = "GL_VoucherPostOption";

        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string GL_Init = "GL_Init";
        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string GL_AntiOrClosingAccount = "GL_AntiOrClosingAccount";

        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string GL_ExportInitBalance = "GL_ExportInitBalance";
        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string GL_VoucherGenerate = "GL_VoucherGenerate";
        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string GL_ContrastScheme = "GL_ContrastScheme";
        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string GL_CheckActResultSearch = "GL_CheckActResultSearch";
        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string GL_AutoTransfer = "GL_AutoTransfer";
        /// <summary>
        /// The value repeats the name, and it uses the BAS prefix rather than GL.
        /// </summary>
        public const string BAS_VchTemplate = "BAS_VchTemplate";
        /// <summary>
        /// The name and value both spell "Paramenter" with a mixed-case "Bas" prefix. Match them
        /// exactly as written.
        /// </summary>
        public const string Bas_VchSysParamenter = "Bas_VchSysParamenter";
        /// <summary>
        /// GL_CHECKBALANCE further down uses mixed case in its value while this value stays all
        /// capitals.
        /// </summary>
        public const string GL_CHECKSCHEME = "GL_CHECKSCHEME";
        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string GL_CheckingAccount = "GL_CheckingAccount";
        /// <summary>
        /// The related amortization table constant on the next line holds a value that shares no
        /// stem with this one.
        /// </summary>
        public const string GL_VoucherAmortize = "GL_VoucherAmortize";
        /// <summary>
        /// The value is "GL_AmortizationScheme", which does not follow from the name.
        /// </summary>
        public const string GL_VoucherAmortizeTbl = "GL_AmortizationScheme";
        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string GL_VoucherProvision = "GL_VoucherProvision";
        /// <summary>
        /// As static readonly, this is read at run time and cannot be used where a compile-time
        /// constant is required. Its value is all capitals while the name is mixed case.
        /// </summary>
        public static readonly string GL_TAccount = "GL_TACCOUNT";
        /// <summary>
        /// The name reads "TVocher" but the value is "GL_TAccountFilter". Go by the value.
        /// </summary>
        public static readonly string GL_TVocherFilter = "GL_TAccountFilter";
        /// <summary>
        /// This is static readonly, so it is not usable in case labels or attribute arguments.
        /// </summary>
        public static readonly string GL_TAccountProgressBar = "GL_TAccountProgressBar";
        /// <summary>
        /// This is static readonly, so it is not usable in case labels or attribute arguments.
        /// </summary>
        public static readonly string GL_CashFlowItemBatchSet = "GL_CashFlowItemBatchSet";
        /// <summary>
        /// The name and value both spell "Slect". This is static readonly, like the entries above
        /// it.
        /// </summary>
        public static readonly string GL_SlectFlexItem = "GL_SlectFlexItem";
        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string GL_AccountBudget = "GL_AccountBudget";
        /// <summary>
        /// The value is all capitals, matching the name exactly.
        /// </summary>
        public const string GL_ADJUSTPERIOD = "GL_ADJUSTPERIOD";
        /// <summary>
        /// The value is all capitals, matching the name exactly.
        /// </summary>
        public const string GL_REPORTSELECTACCOUNT = "GL_REPORTSELECTACCOUNT";
        /// <summary>
        /// The value is all capitals, matching the name exactly.
        /// </summary>
        public const string GL_YEARPERIODBATCHFILL = "GL_YEARPERIODBATCHFILL";

        /// <summary>
        /// The value is all capitals, matching the name exactly.
        /// </summary>
        public const string GL_CUSTOMCHECKSCHEME = "GL_CUSTOMCHECKSCHEME";
        /// <summary>
        /// The value is mixed case while the name is all capitals, and it begins with the value of
        /// GL_InitBalFlexItem.
        /// </summary>
        public const string GL_INITBALFLEXITEMTRACT = "GL_InitBalFlexItemTract";


        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string GL_BillOcrTemplate = "GL_BillOcrTemplate";
        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string GL_ScannerSign = "GL_ScannerSign";

        /// <summary>
        /// The next constant holds a separate value with the same stem.
        /// </summary>
        public const string GL_OcrBillBase = "GL_OcrBillBase";
        /// <summary>
        /// This is a separate identifier from GL_OcrBillBase.
        /// </summary>
        public const string GL_OcrResultBase = "GL_OcrResultBase";

        /// <summary>
        /// The next constant differs from this value only in its final letters. Confirm which one a
        /// caller needs.
        /// </summary>
        public const string GL_YHHDFK = "GL_YHHDFK";
        /// <summary>
        /// This differs from GL_YHHDFK only in its final letters.
        /// </summary>
        public const string GL_YHHDSK = "GL_YHHDSK";

        /// <summary>
        /// The OCR result constant two lines below shares this stem but is a separate identifier.
        /// </summary>
        public const string GL_AddedTaxBill = "GL_AddedTaxBill";

        /// <summary>
        /// This is a separate identifier from GL_AddedTaxBill.
        /// </summary>
        public const string GL_AddedTaxOcrResult = "GL_AddedTaxOcrResult";

        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string GL_DepositScheme = "GL_DepositScheme";

        /// <summary>
        /// The value is mixed case while the name is all capitals.
        /// </summary>
        public const string GL_CHECKBALANCE = "GL_CheckBalance";

        /// <summary>
        /// The detail constant below extends this value and is a separate identifier.
        /// </summary>
        public const string GL_AGINGSCHEDULE = "GL_AgingSchedule";

        /// <summary>
        /// The value is mixed case while the name is all capitals.
        /// </summary>
        public const string GL_AGINGSCHEDULEDETAIL = "GL_AgingScheduleDetail";

        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string GL_RPT_MultiSubLedger = "GL_RPT_MultiSubLedger";  /* 多账簿明细账 */

        /*多账簿现金流量表*/
        public const string GL_RPT_MultiCashflowReport = "GL_RPT_MultiCashflowReport";
        /// <summary>
        /// 凭证分录列表
        /// </summary>
        public const string GL_Voucher_New = "GL_Voucher_New";
        /// <summary>
        /// 内部往来互转通知
        /// </summary>
        public const string GL_InternalComNotice = "GL_InternalComNotice";

        #region 影像平台
        /// <summary>
        /// 参数
        /// </summary>
        public const string ITC_SystemParameter = "ITC_SystemParameter";
        #endregion

        /// <summary>
        /// 报表样本
        /// </summary>
        public const string BM_ReportSample = "BM_ReportSample";

        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string GL_BillFields = "GL_BillFields";

        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string BAS_BusinessVoucher = "BAS_BusinessVoucher";
        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string BAS_VchEntryType = "BAS_VchEntryType";
        /// <summary>
        /// The value uses "Bas" in mixed case while the name uses "BAS".
        /// </summary>
        public const string BAS_BuildVchReport = "Bas_BuildVchReport";
        /// <summary>
        /// The name and value share the mixed-case "Bas" prefix.
        /// </summary>
        public const string Bas_MakeBizVchWizard = "Bas_MakeBizVchWizard";
        /// <summary>
        /// （报表）科目余额表
        /// </summary>
        public const string GL_RPT_AccountBalance = "GL_RPT_AccountBalance";
        /// <summary>
        /// （报表）总账（普通）
        /// </summary>
        public const string GL_RPT_GeneralLedger = "GL_RPT_GeneralLedger";
        /// <summary>
        /// （报表）数量总账
        /// </summary>
        public const string GL_RPT_QtyGeneralLedger = "GL_RPT_QTYGeneralLedger";
        /// <summary>
        /// （报表）明细账（普通）
        /// </summary>
        public const string GL_RPT_SubLedger = "GL_RPT_SubLedger";
        /// <summary>
        /// （报表）总账（数量）
        /// </summary>
        public const string GL_RPT_QtySubLedger = "GL_RPT_QtySubLedger";
        /// <summary>
        /// （报表）试算平衡表
        /// </summary>
        public const string GL_RPT_TrialBalance = "GL_RPT_TrialBalance";
        /// <summary>
        /// （报表）结账前试算表
        /// </summary>
        public const string GL_RPT_ClosingAccountReport = "GL_RPT_CLOSINGACCOUNTREPORT";
        /// <summary>
        /// （报表）核算项目明细账
        /// </summary>
        public const string GL_RPT_SubledgerForAcctItems = "GL_RPT_SubledgerForAcctItems";
        /// <summary>
        /// (报表)多栏账
        /// </summary>
        public const string GL_RPT_MultiColumnLedger = "GL_RPT_MultiColumnLedger";
        /// <summary>
        /// (报表)现金流量表
        /// </summary>
        public const string GL_RPT_CashFlow = "GL_Rpt_CashFlow";
        /// <summary>
        /// 多主体核算项目核算明细表
        /// </summary>
        public const string GL_RPT_MulAcctBookFlexSubledger = "GL_RPT_MulAcctBookFlexSubledger";
        /// <summary>
        /// (报表)总账（多账簿方案）
        /// </summary>
        public const string GL_RPT_MulAcctBookSummary = "GL_RPT_MulAcctBookSummary";
        /// <summary>
        /// (报表)核算项目明细账（多级）
        /// </summary>
        public const string GL_RPT_MultFlexAccountDetail = "GL_RPT_MultFlexAccountDetail";
        /// <summary>
        /// (报表)多账簿核算项目余额表
        /// </summary>
        public const string GL_RPT_MulBookFlexItemsBalance = "GL_RPT_MulBookFlexItemsBalance";
        /// <summary>
        /// (报表)多级日报
        /// </summary>
        public const string GL_RPT_MultiDailyReport = "GL_RPT_MultiDailyReport";
        /// <summary>
        /// 日报
        /// </summary>
        public const string GL_RPT_DailyReport = "GL_RPT_DailyReport";
        /// <summary>
        /// (报表)凭证汇总表
        /// </summary>
        public const string GL_Rpt_VchGroupDetail = "GL_Rpt_VchGroupDetail";
        /// <summary>
        /// (报表)明细账（分页）
        /// </summary>
        public const string GL_Rpt_SubLedgerPrintSummary = "GL_RPT_SubLedgerPrintSummary";
        /// <summary>
        /// (报表)汇总表
        /// </summary>
        public const string GL_Rpt_Summary = "GL_RPT_Summary";

        /// <summary>
        /// （报表）核算项目余额表
        /// </summary>
        public const string GL_Rpt_AccountingItemsBalance = "GL_RPT_AccountingItemsBalance";
        /// <summary>
        /// From here the values use "GL_RPT_" in capitals while the names use "GL_Rpt_".
        /// </summary>
        public const string GL_Rpt_GLForAccountingItems = "GL_RPT_GLForAccountingItems";
        /// <summary>
        /// The value uses "GL_RPT_" in capitals while the name uses "GL_Rpt_".
        /// </summary>
        public const string GL_Rpt_AccountingItemSummary = "GL_RPT_AccountingItemSummary";
        /// <summary>
        /// The value uses "GL_RPT_" in capitals while the name uses "GL_Rpt_".
        /// </summary>
        public const string GL_Rpt_AccountingItemDetails = "GL_RPT_AccountingItemDetails";
        /// <summary>
        /// The value uses "GL_RPT_" in capitals while the name uses "GL_Rpt_".
        /// </summary>
        public const string GL_Rpt_ForeignCyAdjustmentReport = "GL_RPT_ForeignCyAdjustmentReport";
        /// <summary>
        /// Unlike its neighbours, this value keeps "GL_Rpt_" as in the name.
        /// </summary>
        public const string GL_Rpt_VoucherSummary = "GL_Rpt_VoucherSummary";
        /// <summary>
        /// 科目对账方案查询
        /// </summary>
        public const string GL_CustomCheckAccount = "GL_CustomCheckAccount";

        /// <summary>
        /// 科目对账方案查询
        /// </summary>
        public const string GL_CustomCheckAccountDetail = "GL_CustomCheckAccountDetail";


        /// <summary>
        /// 对账单查询
        /// </summary>
        public const string GL_CustomCheckAccountBills = "GL_CustomCheckAccountBills";

        /// <summary>
        /// 核对结果详情
        /// </summary>
        public const string GL_CUSTOMCHECKRESULT = "GL_CUSTOMCHECKRESULT";

        #region 应收应付核销及票据冲销方案

        /// <summary>
        /// 销核过程
        /// </summary>
        public const string FIN_MATCHPROCESS = "FIN_MatchProcess";

        /// <summary>
        /// 可退款余额参数
        /// </summary>
        public const string AR_RECREFUNDBTPARA = "AR_RECREFUNDBTPARA";

        /// <summary>
        /// 应收款单据类型参数
        /// </summary>
        public const string AR_RECABLEBILLTYPEPARA = "AR_RecableBillTypePara";

        /// <summary>
        /// 应收款
        /// </summary>
        public const string AR_RECEIVABLE = "AR_receivable";

        /// <summary>
        /// 期初应收款
        /// </summary>
        public const string AR_INITRECEIVABLE = "AR_INITreceivable";

        /// <summary>
        /// 收款单
        /// </summary>
        public const string AR_RECEIVEBILL = "AR_RECEIVEBILL";

        /// <summary>
        /// 期初收款单
        /// </summary>
        public const string AR_INITRECEIVEBILL = "AR_INITRECEIVEBILL";

        /// <summary>
        /// 退款单
        /// </summary>
        public const string AR_REFUNDBILL = "AR_REFUNDBILL";

        /// <summary>
        /// 期初退款单
        /// </summary>
        public const string AR_INITREFUNDBILL = "AR_INITREFUNDBILL";

        /// <summary>
        /// 应收款收款单自动生成_单据类型参数
        /// </summary>
        public const string AR_ReceivableToRecWizard = "AR_ReceivableToRecWizard";

        /// <summary>
        /// 应收款销售发票自动生成_单据类型参数
        /// </summary>
        public const string AR_ReceivableToSaleWizard = "AR_ReceivableToSaleWizard";

        /// <summary>
        /// 应收开票匹配方案
        /// </summary>
        public const string AR_BillingMatck = "AR_BillingMatck";

        /// <summary>
        /// 预收款收款转换
        /// </summary>
        public const string AR_PreRecToRecWizard = "AR_PreRecToRecWizard";

        /// <summary>
        ///按单张单据转应收款收款单
        /// </summary>
        public const string AR_ReceToRecTplByBill = "AR_ReceToRecTplByBill";

        /// <summary>
        /// 按往来单位轮回应收款收款单
        /// </summary>
        public const string AR_ReceToRecTplByCustomer = "AR_ReceToRecTplByCustomer";

        /// <summary>
        /// 按分录选单应收款收款单
        /// </summary>
        public const string AR_ReceToRecTplByEntry = "AR_ReceToRecTplByEntry";

        /// <summary>
        /// 按计划选单应收款收款单
        /// </summary>
        public const string AR_ReceToRecTplByPlan = "AR_ReceToRecTplByPlan";

        /// <summary>
        /// 按自动生成方案应收款销售发票
        /// </summary>
        public const string AR_ReceivableToSaleByTpl = "AR_ReceivableToSaleByTpl";

        /// <summary>
        ///  应收款核销
        /// </summary>
        public const string AR_VerificationFilter = "AR_VerificationFilter";

        /// <summary>
        ///  应收款核销界面
        /// </summary>
        public const string AR_Verification = "AR_Verification";

        /// <summary>
        /// AP_Open holds the parallel value with the AP prefix.
        /// </summary>
        public const string AR_Open = "AR_Open";
        /// <summary>
        /// 应收核销查询通用过滤可选字段
        /// </summary>
        public const string AR_ReceivableToRecCommonFilter = "AR_ReceivableToRecCommonFilter";

        /// <summary>
        /// 应收核销查询通用过滤可选字段
        /// </summary>
        public const string AR_ReceivableToSaleCommonFilter = "AR_ReceivableToSaleCommonFilter";

        /// <summary>
        /// 应收款单核销记录
        /// </summary>
        public const string AR_RECABLEVERIFY = "AR_RECABLEVERIFY";

        /// <summary>
        ///  应收款核销记录
        /// </summary>
        public const string AR_ReceivableRecord = "AR_ReceivableRecord";

        /// <summary>
        /// 开票核销记录
        /// </summary>
        public const string AR_OpenRecord = "AR_OpenRecord";

        /// <summary>
        /// 销售发票单核销记录
        /// </summary>
        public const string AR_SALEVERIFY = "AR_SALEVERIFY";

        /// <summary>
        /// 收款条件
        /// </summary>
        public const string AR_PaySetCondition = "AR_PaySetCondition";

        /// <summary>
        /// 应收应付红冲核销方案
        /// </summary>
        public const string AR_ArHedgeAp = "AR_ArHedgeAp";

        /// <summary>
        /// 应付应付红冲核销方案
        /// </summary>
        public const string AR_ARHedgeAPAP = "AR_ARHedgeAPAP";

        /// <summary>
        /// 应收应付红冲冲销方案
        /// </summary>
        public const string AR_ARHedgeAPAR = "AR_ARHedgeAPAR";

        /// <summary>
        /// 业务启用，启用日期
        /// </summary>
        public const string AR_StartDate = "AR_StartDate";

        /// <summary>
        /// 应收账款 锁定账期
        /// </summary>
        public const string AR_LOCKACCOUNT = "AR_LOCKACCOUNT";

        /// <summary>
        /// 应收账款 解锁账期
        /// </summary>
        public const string AR_UNLOCKACCOUNT = "AR_UNLOCKACCOUNT";

        /// <summary>
        /// 应收账款 月结
        /// </summary>
        public const string AR_CLOSINGACCOUNT = "AR_CLOSINGACCOUNT";

        /// <summary>
        /// 应收账款 反结账期
        /// </summary>
        public const string AR_UNCLOSINGACCOUNT = "AR_UNCLOSINGACCOUNT";

        /// <summary>
        /// 反初始化
        /// </summary>
        public const string AR_UNINITIAL = "AR_UNINITIAL";

        /// <summary>
        /// 初始化
        /// </summary>
        public const string AR_INITIAL = "AR_INITIAL";

        /// <summary>
        /// 坏账损失
        /// </summary>
        public const string AR_BADDEBTLOSS = "AR_BADDEBTLOSS";

        /// <summary>
        /// 坏账回收
        /// </summary>
        public const string AR_BADDEBTRECOVERY = "AR_BADDEBTRECOVERY";

        /// <summary>
        /// 其他应收单
        /// </summary>
        public const string AR_OtherRecAble = "AR_OtherRecAble";

        /// <summary>
        /// 其他应收单期初
        /// </summary>
        public const string AR_INITOtherRecAble = "AR_INITOtherRecAble";

        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string AR_INITBADDEBTLOSS = "AR_INITBADDEBTLOSS";
        /// <summary>
        /// This has the AP prefix although it sits among the AR constants.
        /// </summary>
        public const string AP_INITOtherPayable = "AP_INITOtherPayable";

        /// <summary>
        /// 收款明细报表
        /// </summary>
        public const string AR_PAYDETAILREPORT = "AR_PAYDETAILREPORT";

        /// <summary>
        /// The name and value both spell "Matck". AR_BillingMatck and AP_PayMatck use the same
        /// spelling.
        /// </summary>
        public const string AR_Matck = "AR_Matck";

        #region 往来结算

        /// <summary>
        /// 往来结算应收处理
        /// </summary>
        public const string AR_InnerIVClear = "AR_InnerIVClear";

        /// <summary>
        /// 专项结算
        /// </summary>
        public const string AR_PaySpecialInner = "AR_PaySpecialInner";

        /// <summary>
        /// 往来结算记录
        /// </summary>
        public const string AR_InnerClearRecord = "AR_InnerClearRecord";

        /// <summary>
        /// 往来结算应收方录单
        /// </summary>
        public const string AR_InnerRecClear = "AR_InnerRecClear";

        /// <summary>
        /// 往来处理记录
        /// </summary>
        public const string AR_IVClearRecord = "AR_IVClearRecord";

        /// <summary>
        /// 往来处理记录
        /// </summary>
        public const string AR_WriteOffRecord = "AR_WriteOffRecordDynamicForm";

        /// <summary>
        /// 往来核销
        /// </summary>
        public const string AR_MatchScheme = "AR_MatchScheme";

        /// <summary>
        /// 应收应付红冲方案
        /// </summary>
        public const string AR_BillingMatchScheme = "AR_BillingMatchScheme";

        /// <summary>
        /// 往来结算应收记录
        /// </summary>
        public const string AR_MatchRecRecord = "AR_MatchRecRecord";

        /// <summary>
        /// 往来存量应收记录
        /// </summary>
        public const string AR_MatchOpenRecord = "AR_MatchOpenRecord";

        /// <summary>
        /// 往来结算应收方
        /// </summary>
        public const string AR_RecSpecial = "AR_RecSpecial";

        /// <summary>
        /// 往来红冲
        /// </summary>
        public const string AR_BillingSpecial = "AR_BillingSpecial";

        /// <summary>
        /// 应收应付窗口引用标识
        /// </summary>
        public const string AR_Match = "AR_Match";

        /// <summary>
        /// 往来结算红冲引用标识
        /// </summary>
        public const string AR_MatchEntry = "AR_MatchEntry";

        /// <summary>
        /// 系统参数设置
        /// </summary>
        public const string AR_SystemParameter = "AR_SystemParameter";

        /// <summary>
        /// 往来核对表
        /// </summary>
        public const string AR_CONTACTBAL = "AR_CONTACTBAL";

        /// <summary>
        /// 往来核对明细表
        /// </summary>
        public const string AR_ContactDetail = "AR_ContactDetail";

        /// <summary>
        /// 汇兑损益调整（应收）
        /// </summary>
        public const string AR_AdjustExchangeRate = "AR_AdjustExchangeRate";

        /// <summary>
        /// 汇兑损益调最终汇率（应收）
        /// </summary>
        public const string AR_AdFinalExchangeRate = "AR_AdFinalExchangeRate";

        /// <summary>
        /// 应收核销汇兑损益分摊方案
        /// </summary>
        public const string AR_AllocateExchange = "AR_AllocateExchange";

        /// <summary>
        /// 其他应收单核销  坏账
        /// </summary>
        public const string AR_Write_Off = "AR_Write_Off";

        /// <summary>
        /// 专项核算项目
        /// </summary>
        public const string FIN_SpecialInfo = "FIN_SpecialInfo";

        /// <summary>
        /// 其他往来单位
        /// </summary>
        public const string OtherContacunit = "FOTHERCONTACTUNIT";

        /// <summary>
        /// 往来计量单位
        /// </summary>
        public const string FMatUnit = "FMatUnit";

        /// <summary>
        /// 往来计量单位类型
        /// </summary>
        public const string FMatUnitType = "FMatUnitType";

        /// <summary>
        /// 往来结算-往来对象关联
        /// </summary>
        public const string FCONTATCTMASTERID = "FCONTATCTMASTERID";
        #endregion

        /// <summary>
        /// 可退款余额参数
        /// </summary>
        public const string AP_PAYREFUNDBTPARA = "AP_PAYREFUNDBTPARA";

        /// <summary>
        /// 应付款单据类型参数
        /// </summary>
        public const string AP_PAYABLEBILLTYPE = "AP_PayableBillType";

        /// <summary>
        /// 应付款
        /// </summary>
        public const string AP_PAYABLE = "AP_Payable";

        /// <summary>
        /// 期初应付款
        /// </summary>
        public const string AP_INITPAYABLE = "AP_INITPayable";

        /// <summary>
        /// 付款单
        /// </summary>
        public const string AP_PAYBILL = "AP_PAYBILL";

        /// <summary>
        /// 期初付款单
        /// </summary>
        public const string AP_INITPAYBILL = "AP_INITPAYBILL";

        /// <summary>
        /// 退款单
        /// </summary>
        public const string AP_REFUNDBILL = "AP_REFUNDBILL";

        /// <summary>
        /// 期初退款单
        /// </summary>
        public const string AP_INITREFUNDBILL = "AP_INITREFUNDBILL";

        /// <summary>
        /// 应付款付款单自动生成_单据类型参数
        /// </summary>
        public const string AP_PayableToPayWizard = "AP_PayableToPayWizard";

        /// <summary>
        /// 应付款采购发票自动生成_单据类型参数
        /// </summary>
        public const string AP_PayableToPurchaseWizard = "AP_PayableToPurchaseWizard";

        /// <summary>
        /// 预付款付款转换
        /// </summary>
        public const string AP_PrePayToPayWizard = "AP_PrePayToPayWizard";

        /// <summary>
        /// 应付应收转换单张单据转应付款付款单
        /// </summary>
        public const string AP_PayableToPayTplByBill = "AP_PayableToPayTplByBill";

        /// <summary>
        /// 按往来单位转应付款付款单
        /// </summary>
        public const string AP_PayableToPayTplByCustomer = "AP_PayableToPayTplByCustomer";

        /// <summary>
        /// 按计划转应付款付款单
        /// </summary>
        public const string AP_PayableToPayTplByPlan = "AP_PayableToPayTplByPlan";

        /// <summary>
        /// 按分录转应付款付款单
        /// </summary>
        public const string AP_PayableToPayTplByEntry = "AP_PayableToPayTplByEntry";

        /// <summary>
        /// 按自动生成方案转应付款采购发票
        /// </summary>
        public const string AP_PayableToPurchaseByTpl = "AP_PayableToPurchaseByTpl";

        /// <summary>
        /// 应付款核销通用查询过滤参数
        /// </summary>
        public const string AP_VerificationFilter = "AP_VerificationFilter";

        /// <summary>
        /// 应付款核销
        /// </summary>
        public const string AP_Verification = "AP_Verification";

        /// <summary>
        /// AR_Open holds the parallel value with the AR prefix.
        /// </summary>
        public const string AP_Open = "AP_Open";

        /// <summary>
        /// 证明核销单据界面统数据为全部实体， 及获取可选可用字段参数标示为CN_JOINVERIFYBILLENTITY
        /// </summary>
        public const string FJoinVerifyBillEntity = "FJoinVerifyBillEntity";

        /// <summary>
        /// 应付款核销通用查询过滤
        /// </summary>
        public const string FVerifyRelationAndPriority = "FVerifyRelationAndPriority";

        /// <summary>
        /// 应付款核销通用查询过滤
        /// </summary>
        public const string FMatchCondition = "FMatchCondition";

        /// <summary>
        /// 应付核销查询通用过滤可选字段
        /// </summary>
        public const string FVerifyManner = "FVerifyManner";

        /// <summary>
        /// 应付核销查询通用过滤可选字段
        /// </summary>
        public const string AP_PayableToPayCommonFilter = "AP_PayableToPayCommonFilter";

        /// <summary>
        /// 应付核销查询通用过滤可选字段
        /// </summary>
        public const string AP_PayableToPurchaseCommonFilter = "AP_PayableToPurchaseCommonFilter";
        /// <summary>
        /// 应付款单核销记录
        /// </summary>
        public const string AP_PAYABLEVERIFY = "AP_PAYABLEVERIFY";

        /// <summary>
        ///  应付款核销记录
        /// </summary>
        public const string AP_PayableRecord = "AP_PayableRecord";

        /// <summary>
        /// 开票核销记录
        /// </summary>
        public const string AP_OpenRecord = "AP_OpenRecord";

        /// <summary>
        ///  采购发票核销记录
        /// </summary>
        public const string AP_PURCHASEVERIFY = "AP_PURCHASEVERIFY";

        /// <summary>
        /// 应付开票匹配方案
        /// </summary>
        public const string AP_BillingMatck = "AP_BillingMatck";

        /// <summary>
        /// 付款条件
        /// </summary>
        public const string AP_PaySetCondition = "AP_PaySetCondition";

        #region 往来结算

        /// <summary>
        /// 往来结算付款记录
        /// </summary>
        public const string AP_MatchPayRecord = "AP_MatchPayRecord";

        /// <summary>
        /// 往来存量应付记录
        /// </summary>
        public const string AP_MatchOpenRecord = "AP_MatchOpenRecord";
        #endregion

        /// <summary>
        /// 应付核销方案标识
        /// </summary>
        public const string AP_PayMatck = "AP_PayMatck";
        /// <summary>
        /// The FD entries from here down each have an FC counterpart further on with the same
        /// suffix. Add or rename them in pairs so the two sides stay in step.
        /// </summary>
        public const string FDebitEntry = "FDebitEntry";
        /// <summary>
        /// Its FC counterpart is FCSupplierNumber.
        /// </summary>
        public const string FDSupplierNumber = "FDSupplierNumber";
        /// <summary>
        /// Its FC counterpart is FCSupplier.
        /// </summary>
        public const string FDSupplier = "FDSupplier";
        /// <summary>
        /// Its FC counterpart is FCBillTypeName.
        /// </summary>
        public const string FDBillTypeName = "FDBillTypeName";
        /// <summary>
        /// Its FC counterpart is FCBillNo.
        /// </summary>
        public const string FDBillNo = "FDBillNo";
        /// <summary>
        /// Its FC counterpart is FCDocumentDate.
        /// </summary>
        public const string FDDocumentDate = "FDDocumentDate";
        /// <summary>
        /// Its FC counterpart is FCFinanceDate.
        /// </summary>
        public const string FDFinanceDate = "FDFinanceDate";
        /// <summary>
        /// Its FC counterpart is FCCurrencyName.
        /// </summary>
        public const string FDCurrencyName = "FDCurrencyName";
        /// <summary>
        /// Its FC counterpart is FCPayTotalAmount.
        /// </summary>
        public const string FDPayTotalAmount = "FDPayTotalAmount";
        /// <summary>
        /// Its FC counterpart is FCWrittenOffAmount.
        /// </summary>
        public const string FDWrittenOffAmount = "FDWrittenOffAmount";
        /// <summary>
        /// Its FC counterpart is FCNotWrittenOffAmount.
        /// </summary>
        public const string FDNotWrittenOffAmount = "FDNotWrittenOffAmount";
        /// <summary>
        /// Its FC counterpart is FCCurWrittenOffAmount.
        /// </summary>
        public const string FDCurWrittenOffAmount = "FDCurWrittenOffAmount";
        /// <summary>
        /// Its FC counterpart is FCPurchaseOrg.
        /// </summary>
        public const string FDPurchaseOrg = "FDPurchaseOrg";
        /// <summary>
        /// Its FC counterpart is FCReceiveOrg.
        /// </summary>
        public const string FDReceiveOrg = "FDReceiveOrg";
        /// <summary>
        /// Its FC counterpart is FCSettleOrg.
        /// </summary>
        public const string FDSettleOrg = "FDSettleOrg";
        /// <summary>
        /// Its FC counterpart is FCPayOrg.
        /// </summary>
        public const string FDPayOrg = "FDPayOrg";
        /// <summary>
        /// Its FC counterpart is FCDeptName.
        /// </summary>
        public const string FDDeptName = "FDDeptName";
        /// <summary>
        /// Its FC counterpart is FCSalesPerson.
        /// </summary>
        public const string FDSalesPerson = "FDSalesPerson";
        /// <summary>
        /// Its FC counterpart is FCSettleTypeName.
        /// </summary>
        public const string FDSettleTypeName = "FDSettleTypeName";
        /// <summary>
        /// The FC entries from here mirror the FD entries above one for one and in the same order.
        /// </summary>
        public const string FCreditEntry = "FCreditEntry";
        /// <summary>
        /// This mirrors FDSupplierNumber.
        /// </summary>
        public const string FCSupplierNumber = "FCSupplierNumber";
        /// <summary>
        /// This mirrors FDSupplier.
        /// </summary>
        public const string FCSupplier = "FCSupplier";
        /// <summary>
        /// This mirrors FDBillTypeName.
        /// </summary>
        public const string FCBillTypeName = "FCBillTypeName";
        /// <summary>
        /// This mirrors FDBillNo.
        /// </summary>
        public const string FCBillNo = "FCBillNo";
        /// <summary>
        /// This mirrors FDDocumentDate.
        /// </summary>
        public const string FCDocumentDate = "FCDocumentDate";
        /// <summary>
        /// This mirrors FDFinanceDate.
        /// </summary>
        public const string FCFinanceDate = "FCFinanceDate";
        /// <summary>
        /// This mirrors FDCurrencyName.
        /// </summary>
        public const string FCCurrencyName = "FCCurrencyName";
        /// <summary>
        /// This mirrors FDPayTotalAmount.
        /// </summary>
        public const string FCPayTotalAmount = "FCPayTotalAmount";
        /// <summary>
        /// This mirrors FDWrittenOffAmount.
        /// </summary>
        public const string FCWrittenOffAmount = "FCWrittenOffAmount";
        /// <summary>
        /// This mirrors FDNotWrittenOffAmount.
        /// </summary>
        public const string FCNotWrittenOffAmount = "FCNotWrittenOffAmount";
        /// <summary>
        /// This mirrors FDCurWrittenOffAmount.
        /// </summary>
        public const string FCCurWrittenOffAmount = "FCCurWrittenOffAmount";
        /// <summary>
        /// This mirrors FDPurchaseOrg.
        /// </summary>
        public const string FCPurchaseOrg = "FCPurchaseOrg";
        /// <summary>
        /// This mirrors FDReceiveOrg.
        /// </summary>
        public const string FCReceiveOrg = "FCReceiveOrg";
        /// <summary>
        /// This mirrors FDSettleOrg.
        /// </summary>
        public const string FCSettleOrg = "FCSettleOrg";
        /// <summary>
        /// This mirrors FDPayOrg.
        /// </summary>
        public const string FCPayOrg = "FCPayOrg";
        /// <summary>
        /// This mirrors FDDeptName.
        /// </summary>
        public const string FCDeptName = "FCDeptName";
        /// <summary>
        /// This mirrors FDSalesPerson.
        /// </summary>
        public const string FCSalesPerson = "FCSalesPerson";
        /// <summary>
        /// This mirrors FDSettleTypeName.
        /// </summary>
        public const string FCSettleTypeName = "FCSettleTypeName";

        /// <summary>
        /// 业务启用，启用日期
        /// </summary>
        public const string AP_STARTDATE = "AP_STARTDATE";

        /// <summary>
        /// 应付账款 锁定账期
        /// </summary>
        public const string AP_LOCKACCOUNT = "AP_LOCKACCOUNT";

        /// <summary>
        /// 应付账款 解锁账期
        /// </summary>
        public const string AP_UNLOCKACCOUNT = "AP_UNLOCKACCOUNT";

        /// <summary>
        /// 应付账款 月结
        /// </summary>
        public const string AP_CLOSINGACCOUNT = "AP_CLOSINGACCOUNT";

        /// <summary>
        /// 应付账款 反结账期
        /// </summary>
        public const string AP_UNCLOSINGACCOUNT = "AP_UNCLOSINGACCOUNT";

        /// <summary>
        /// 反初始化
        /// </summary>
        public const string AP_UNINITIAL = "AP_UNINITIAL";

        /// <summary>
        /// 初始化
        /// </summary>
        public const string AP_INITIAL = "AP_INITIAL";

        /// <summary>
        /// 其他应付单
        /// </summary>
        public const string AP_OtherPayable = "AP_OtherPayable";

        /// <summary>
        /// 付款明细报表
        /// </summary>
        public const string AP_PAYDETAILREPORT = "AP_PAYDETAILREPORT";

        /// <summary>
        /// 往来核销
        /// </summary>
        public const string AP_PaySpecialInner = "AP_PaySpecialInner";

        /// <summary>
        /// 往来结算应付处理
        /// </summary>
        public const string AP_InnerIVClear = "AP_InnerIVClear";

        /// <summary>
        /// 往来处理记录
        /// </summary>
        public const string AP_IVClearRecord = "AP_IVClearRecord";

        /// <summary>
        /// 往来结算记录
        /// </summary>
        public const string AP_InnerClearRecord = "AP_InnerClearRecord";

        /// <summary>
        /// 往来处理记录
        /// </summary>
        public const string AP_WriteOffRecord = "AP_WriteOffRecordDynamicForm";


        /// <summary>
        /// 往来核销冲销方案
        /// </summary>
        public const string AP_MatchScheme = "AP_MatchScheme";

        /// <summary>
        /// 应收应付红冲冲销方案
        /// </summary>
        public const string AP_BillingMatchScheme = "AP_BillingMatchScheme";

        /// <summary>
        /// 往来专项处理
        /// </summary>
        public const string AP_PaySpecial = "AP_PaySpecial";

        /// <summary>
        /// 往来红冲录单
        /// </summary>
        public const string AP_BillingSpecial = "AP_BillingSpecial";

        /// <summary>
        /// 账龄分析表
        /// </summary>
        public const string AP_SumReport = "AP_SumReport";

        /// <summary>
        /// 账龄分析表
        /// </summary>
        public const string AR_SumReport = "AR_SumReport";

        /// <summary>
        /// 冲销引用标识
        /// </summary>
        public const string AP_Match = "AP_Match";

        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string AP_OrgIsolationFilter = "AP_OrgIsolationFilter";
        /// <summary>
        /// 汇兑损益调整（应收）
        /// </summary>
        public const string AP_AdjustExchangeRate = "AP_AdjustExchangeRate";

        /// <summary>
        /// 汇兑损益调最终汇率（应收）
        /// </summary>
        public const string AP_AdFinalExchangeRate = "AP_AdFinalExchangeRate";

        /// <summary>
        /// 应收核销汇兑损益分摊方案
        /// </summary>
        public const string AP_AllocateExchange = "AP_AllocateExchange";

        /// <summary>
        /// 通用核销选择列
        /// </summary>
        public const string AP_CHOOSEFIELD = "AP_ChooseField";

        /// <summary>
        ///  其他应付单核销  坏账
        /// </summary>
        public const string AP_Write_Off = "AP_Write_Off";

        /// <summary>
        /// 快速生成付款单
        /// </summary>
        public const string AP_QUICKGENPAYBILL = "AP_QuickGenPayBill";

        /// <summary>
        /// 参数
        /// </summary>
        public const string AP_SystemParameter = "AP_SystemParameter";

        /// <summary>
        /// 往来结算付款方录单
        /// </summary>
        public const string AP_InnerPayClear = "AP_InnerPayClear";

        #region 余额核对表
        /// <summary>
        /// The value is mixed case, while the AR counterpart AR_CONTACTBAL is all capitals. Each
        /// side must be matched as written.
        /// </summary>
        public const string AP_ContactBal = "AP_ContactBal";

        /// <summary>
        /// AR_ContactDetail holds the parallel value with the AR prefix.
        /// </summary>
        public const string AP_ContactDetail = "AP_ContactDetail";
        #endregion
        #endregion



        #region 资金管理
        /// <summary>
        /// 银行转账
        /// </summary>
        public const string CN_BANKTRANSPARA = "CN_BANKTRANSPARA";

        /// <summary>
        /// 票面金额定义
        /// </summary>
        public const string CN_PARVALUEDEFINE = "CN_PARVALUEDEFINE";

        /// <summary>
        /// 票面金额定义
        /// </summary>
        public const string V_CN_PARVALUEENTRY = "V_CN_PARVALUEENTRY";

        /// <summary>
        /// 资金用途
        /// </summary>
        public const string CN_RECPAYPURPOSE = "CN_RECPAYPURPOSE";

        /// <summary>
        /// 银行调账单
        /// </summary>
        public const string CN_BALADJUSTMENT = "CN_BALADJUSTMENT";

        /// <summary>
        /// 内部账户调整
        /// </summary>
        public const string CN_InnerAccountAdjust = "CN_InnerAccountAdjust";
        
        /// <summary>
        /// 应收票据数据集成
        /// </summary>
        public const string V_CN_BILLRECEIVABLE = "V_CN_BILLRECEIVABLE";

        
        /// <summary>
        /// 应付票据数据集成
        /// </summary>
        public const string V_CN_BILLPAYABLE = "V_CN_BILLPAYABLE";
        
        
        /// <summary>
        /// 银行转账票据流转控制
        /// </summary>
        public const string CN_BANKTRANSCFG = "CN_BANKTRANSCFG";

        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string CN_SystemParameter = "CN_SystemParameter";

        /// <summary>
        /// 现金余额初始化
        /// </summary>
        public const string CN_CASHBALINIT = "CN_CASHBALINIT";

        /// <summary>
        /// 银行账户余额初始化
        /// </summary>
        public const string CN_BANKACNTBALINIT = "CN_BANKACNTBALINIT";

        /// <summary>
        /// 银行未达账期初录入
        /// </summary>
        public const string CN_INITNOTREACH = "CN_INITNOTREACH";

        /// <summary>
        /// 对账单录入
        /// </summary>
        public const string CN_INITACCOUNTCHECK = "CN_INITACCOUNTCHECK";

        /// <summary>
        /// 应收票据
        /// </summary>
        public const string CN_BILLRECEIVABLE = "CN_BILLRECEIVABLE";

        /// <summary>
        /// 预收票据
        /// </summary>
        public const string CN_BILLRECSETTLE = "CN_BILLRECSETTLE";

        /// <summary>
        /// 票据变更
        /// </summary>
        public const string CN_BILLRECCHANGE = "CN_BILLRECCHANGE";

        /// <summary>
        /// 托收银行
        /// </summary>
        public const string CN_DUERECEIVE = "CN_DUERECEIVE";

        /// <summary>
        /// 贴现
        /// </summary>
        public const string CN_DISCOUNT = "CN_DISCOUNT";

        /// <summary>
        /// 批量贴现
        /// </summary>
        public const string CN_BATCHDISCOUNT = "CN_BATCHDISCOUNT";

        /// <summary>
        ///  批量委托收款
        /// </summary>
        public const string CN_BATCHDUERECEIVE = "CN_BATCHDUERECEIVE";

        /// <summary>
        /// 背书转让
        /// </summary>
        public const string CN_ENDORSE = "CN_ENDORSE";

        /// <summary>
        /// 贴现背书退回
        /// </summary>
        public const string CN_ENDORSERETURN = "CN_ENDORSERETURN";

        /// <summary>
        /// 票据退回
        /// </summary>
        public const string CN_RETURNBILL = "CN_RETURNBILL";

        /// <summary>
        /// 应付票据
        /// </summary>
        public const string CN_BILLPAYABLE = "CN_BILLPAYABLE";

        /// <summary>
        /// 预付票据
        /// </summary>
        public const string CN_BILLPAYSETTLE = "CN_BILLPAYSETTLE";

        /// <summary>
        /// 委托付款
        /// </summary>
        public const string CN_DUEPAY = "CN_DUEPAY";
        /// <summary>
        /// 批量委托付款
        /// </summary>
        public const string CN_BATCHDUEPAY = "CN_BATCHDUEPAY";

        /// <summary>
        /// 付款人主动退票
        /// </summary>
        public const string CN_PAYRETURNBILL = "CN_PAYRETURNBILL";

        /// <summary>
        /// 业务启用
        /// </summary>
        public const string CN_STARTDATE = "CN_STARTDATE";
        /// <summary>
        /// 银行对账 接受对账信息
        /// </summary>
        public const string CN_RECEIVEFROMBANKFILTER = "CN_ReceiveFromBankFilter";

        /// <summary>
        /// 定时接收参数设置
        /// </summary>
        public const string CN_RECEIVEFROMBANKSETTINGS = "CN_ReceiveFromBankSettings";

        /// <summary>
        /// 启用或初始化
        /// </summary>
        public const string CN_ENDORANTIINIT = "CN_EndOrAntiInit";

        /// <summary>
        /// 银行账户关闭状态
        /// </summary>
        public const string CN_BANKACNTSTATE = "CN_BANKACNTSTATE";

        /// <summary>
        /// 关闭账期
        /// </summary>
        public const string CN_CLOSEUNCLOSEACCOUNT = "CN_CLOSEUNCLOSEACCOUNT";

        /// <summary>
        /// 银行转账
        /// </summary>
        public const string CN_BANKTRANSBILL = "CN_BANKTRANSBILL";

        /// <summary>
        /// 现金存取
        /// </summary>
        public const string CN_CASHACCESSBILL = "CN_CASHACCESSBILL";

        /// <summary>
        /// 现金存取转账单类型参数
        /// </summary>
        public const string CN_CASHACCESSBILLPARA = "CN_CASHACCESSBILLTYPEPARA";

        /// <summary>
        /// 凭证入账单据类型参数
        /// </summary>
        public const string CN_JOURNALPARA = "CN_JOURNALPARA";

        /// <summary>
        /// 银企对账
        /// </summary>
        public const string CN_BANKCHECK = "CN_BANKCHECK";   
        /// <summary>
        /// 银行对账过滤界面
        /// </summary>
        public const string CN_BANKCHECKFILTER = "CN_BANKCHECKFILTER";

        /// <summary>
        /// 自动匹配参数
        /// </summary>
        public const string CN_AUTOBLENDSETTING = "CN_AUTOBLENDSETTING";
        
        /// <summary>
        /// 自动清账参数
        /// </summary>
        public const string CN_AUTOSEARCHSETTING = "CN_AUTOSEARCHSETTING";

        /// <summary>
        /// 现金余额
        /// </summary>
        public const string CN_CASHBALANCE = "CN_CASHBALANCE";

        /// <summary>
        /// 现金余额
        /// </summary>
        public const string CN_CASHBALANCEENTY = "CN_CASHBALANCEENTY";

        /// <summary>
        /// 银行账户余额
        /// </summary>
        public const string CN_BANKACNTBAL = "CN_BANKACNTBAL";

        /// <summary>
        /// 银行账户余额
        /// </summary>
        public const string CN_BANKACNTBALENTY = "CN_BANKACNTBALENTY";

        /// <summary>
        /// 手工匹配
        /// </summary>
        public const string CN_BLENDDATA = "CN_BLENDDATA";

        /// <summary>
        /// 银行账户余额
        /// </summary>
        public const string CN_BANKSTATEIMPORT = "CN_BANKSTATEIMPORT";

        /// <summary>
        /// 导入银行账户余额
        /// </summary>
        public const string CN_BANKSTATEMULIMPORT = "CN_BANKSTATEMULIMPORT";

        /// <summary>
        /// 对账方案
        /// </summary>
        public const string CN_BANKSTATESOLUTION = "CN_BANKSTATESOLUTION";
        /// <summary>
        /// 银行日记账报表
        /// </summary>
        public const string CN_BANKDETAILREPORT = "CN_BankDetailReport";

        /// <summary>
        /// 现金日记账报表
        /// </summary>
        public const string CN_CASHDETAILREPORT = "CN_CashDetailReport";

        /// <summary>
        /// 资金头寸表
        /// </summary>
        public const string CN_FundPositionReport = "CN_FundPositionReport";

        /// <summary>
        /// 银行日报表
        /// </summary>
        public const string CN_BankDailyReport = "CN_BankDailyReport";

        /// <summary>
        /// 银行日记账
        /// </summary>
        public const string CN_BankJournal = "CN_BankJournal";

        /// <summary>
        /// 现金日记账
        /// </summary>
        public const string CN_CashDailyReport = "CN_CashDailyReport";

        /// <summary>
        /// 资金日记账
        /// </summary>
        public const string CN_CashJournal = "CN_CashJournal";

        /// <summary>
        /// 付款申请
        /// </summary>
        public const string CN_PAYAPPLY = "CN_PAYAPPLY";

        /// <summary>
        /// 付款申请
        /// </summary>
        public const string CN_PAYAPPLYPARA = "CN_PAYAPPLYPARA";

        /// <summary>
        /// 内部账户 
        /// </summary>
        public const string CN_INNERACCOUNT = "CN_INNERACCOUNT";
        /// <summary>
        /// 内部账户 票据
        /// </summary>
        public const string CN_INNERBillACCOUNT = "CN_INNERBillACCOUNT";
        /// <summary>
        /// 内部账户开户申请
        /// </summary>
        public const string CN_OPENAPPLY = "CN_OPENAPPLY";
        /// <summary>
        /// 设置内部账户资金方账户
        /// </summary>
        public const string CN_SetBankAcnt = "CN_SetBankAcnt";

        /// <summary>
        /// 特殊账户类型
        /// </summary>
        public const string CN_SpecialBillType = "CN_SpecialBillType";
        /// <summary>
        /// 业务类型
        /// </summary>
        public const string FBUSINESSTYPE = "FBUSINESSTYPE";
        /// <summary>
        /// 往来结算启用日期
        /// </summary>
        public const string CN_ErStartDate = "CN_ErStartDate";

        /// <summary>
        /// 资金管理日记账
        /// </summary>
        public const string CN_JOURNAL = "CN_JOURNAL";

        /// <summary>
        /// 存出往来资金余额表
        /// </summary>
        public const string CN_InnerBankBal = "CN_InnerBankBal";

        /// <summary>
        /// 初始化往来资金余额表
        /// </summary>
        public const string CN_INNERACTINIT = "CN_INNERACTINIT";

        /// <summary>
        /// 资金信息控制策略
        /// </summary>
        public const string ORG_BaseDataControlPolicy = "ORG_BaseDataControlPolicy";

        /// <summary>
        /// 往来结算付款方查询
        /// </summary>
        public const string CN_InnerBalForPayOrg = "CN_InnerBalForPayOrg";

        /// <summary>
        /// 自动对账设置
        /// </summary>
        public const string CN_AUTOCHECKSETTING = "CN_AUTOCHECKSETTING";

        /// <summary>
        /// 对账差异分析表
        /// </summary>
        public const string CN_DIFFCHECKREPORT = "CN_DIFFCHECKREPORT";

        

        /// <summary>
        /// 现金转账
        /// </summary>
        public const string CN_CASHTRANSPARA = "CN_CASHTRANSPARA";

        /// <summary>
        /// 现金转账
        /// </summary>
        public const string CN_CASHTRANSBILL = "CN_CASHTRANSBILL";

        /// <summary>
        /// 外币兑换
        /// </summary>
        public const string CN_CASHFEXCHANGBILL = "CN_CASHFEXCHANGBILL";

        /// <summary>
        /// 余额分析报表
        /// </summary>
        public const string CN_InnerActAnalysicReport = "CN_InnerActAnalysicReport";

        #region 批量受托/质押/解除功能参数
        /// <summary>
        /// 批量受托
        /// </summary>
        public const string CN_BATCHTRUSTEESHIP = "CN_BATCHTRUSTEESHIP";

        /// <summary>
        /// 批量质押
        /// </summary>
        public const string CN_BATCHSPLEDGE = "CN_BATCHSPLEDGE";

        /// <summary>
        /// 批量解除托管
        /// </summary>
        public const string CN_BATCHWITHDRAWAL = "CN_BATCHWITHDRAWAL";
        #endregion

        #region 回单登记
        /// <summary>
        /// 回单登记单据工作流变更参数
        /// </summary>
        public const string CN_CHANGERECEIVEBANK = "CN_CHANGERECEIVEBANK";
        /// <summary>
        /// 回单登记
        /// </summary>
        public const string CN_MobRecBill = "CN_MobRecBill";
        #endregion

        /// <summary>
        /// 回单登记配置
        /// </summary>
        public const string CN_MobRecConfigure = "CN_MobRecConfigure";

        /// <summary>
        /// 智能匹对报表
        /// </summary>
        public const string CN_INTELLIGENTBLENDRPT = "CN_INTELLIGENTBLENDRPT";

        /// <summary>
        /// 编辑备注
        /// </summary>
        public const string CN_EDITREMARK = "CN_EDITREMARK";

        /// <summary>
        /// 票据贴现申请单单据标识
        /// </summary>
        public const string CN_DISCOUNTAPPLY = "CN_DISCOUNTAPPLY";

        /// <summary>
        /// 批量编辑备注
        /// </summary>
        public const string CN_BATCHEDITREMARK = "CN_BATCHEDITREMARK";

        /// <summary>
        /// 收款方变更
        /// </summary>
        public const string CN_PAYINFOCHANGEREC = "CN_PAYINFOCHANGEREC";

        /// <summary>
        /// 票据承兑入账
        /// </summary>
        public const string CN_RECCLAIMBILL = "CN_RECCLAIMBILL";

        /// <summary>
        /// 拆分收款单
        /// </summary>
        public const string CN_SplitRecBill = "CN_SplitRecBill";

        #endregion

        #region 发票管理
        /// <summary>
        /// IP采购发票模板
        /// </summary>
        public const string IV_PURCHASEICTEMPLATE = "IV_PURCHASEICTEMPLATE";
        /// <summary>
        /// 采购发票
        /// </summary>
        public const string IV_PURCHASEOC = "IV_PURCHASEOC";
        /// <summary>
        /// 采购发票明细
        /// </summary>
        public const string IV_PURCHASEIC = "IV_PURCHASEIC";
        /// <summary>
        /// 采购费用发票
        /// </summary>
        public const string IV_PUREXPINV = "IV_PUREXPINV";
        /// <summary>
        /// 采购费用增值税发票
        /// </summary>
        public const string IV_PUREXVATIN = "IV_PUREXVATIN";

        /// <summary>
        /// IP采购发票模板
        /// </summary>
        public const string IV_SALESICTEMPLATE = "IV_SALESICTEMPLATE";
        /// <summary>
        /// 销售发票
        /// </summary>
        public const string IV_SALESOC = "IV_SALESOC";
        /// <summary>
        /// 采购发票明细
        /// </summary>
        public const string IV_SALESIC = "IV_SALESIC";
        /// <summary>
        /// 销售费用发票
        /// </summary>
        public const string IV_SALEEXINV = "IV_SALEEXINV";
        /// <summary>
        /// 销售费用增值税发票
        /// </summary>
        public const string IV_SALEEXVATIN = "IV_SALEEXVATIN";

        /// <summary>
        /// 采购发票生成方案 生产采购收票
        /// </summary>
        public const string IV_PRODUCEPURIVQKLY = "IV_ProducePurIVQkly";
        /// <summary>
        /// 采购发票生成方案 系统参数设置
        /// </summary>
        public const string IV_SYSTEMPARAMETER = "IV_SystemParameter";
        /// <summary>
        /// 增值税发票
        /// </summary>
        public const string IV_GTINVOICE = "IV_GTINVOICE";
        /// <summary>
        /// 设置发票归档信息
        /// </summary>
        public const string IV_SETARCHIVE = "IV_SETARCHIVE";
        /// <summary>
        /// 发票认证表
        /// </summary>
        public const string IV_ReceivedInvoice = "IV_ReceivedInvoice";
        /// <summary>
        /// 发票自动认证表
        /// </summary>
        public const string IV_AutoReceiveInvoice = "IV_AutoReceiveInvoice";
        /// <summary>
        /// 发票红冲关系信息表
        /// </summary>
        public const string IV_RedInvInfoTable = "IV_RedInvInfoTable";

        #endregion

        #region 成本模块

        #region 费用项目设置
        /// <summary>
        /// 费用项目设置
        /// </summary>     
        public const string HS_COSTEXPITEMREL = "HS_COSTEXPITEMREL";

        #endregion

        #region 成本会计
        
        /// <summary>
        /// 出入库会计处理差错数据表单
        /// </summary>
        public const string HS_AcctgErrorDetail = "HS_AcctgErrorDetail";

        /// <summary>
        /// 出入库会计处理差错统计表汇总单
        /// </summary>
        public const string HS_AcctgErrorLogSum = "HS_AcctgErrorLogSum";

        /// <summary>
        /// 入库核算汇总表
        /// </summary>
        public const string HS_INOUTSTOCKSUMMARYRPT = "HS_INOUTSTOCKSUMMARYRPT";

        /// <summary>
        /// 物料明细表
        /// </summary>
        public const string HS_INOUTSTOCKDETAILRPT = "HS_INOUTSTOCKDETAILRPT";

        /// <summary>
        /// 核算单价类型-初始平均价
        /// </summary>
        public const string InitAveragePrice = "1";

        /// <summary>
        /// 核算单价类型-新平均价
        /// </summary>
        public const string NewInPrice = "2";

        /// <summary>
        /// 核算单价类型-全月平均价
        /// </summary>
        public const string NewOutPrice = "3";

        /// <summary>
        /// 核算单价类型-参考价
        /// </summary>
        public const string MaterRefPrice = "4";

        /// <summary>
        /// 核算单价类型-历史采购入库价
        /// </summary>
        public const string PurchasePrice = "5";

        /// <summary>
        /// 核算单价类型-结算价
        /// </summary>
        public const string SettlementPrice = "6";

        #endregion

        #region 直接平移

        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string HS_HSBillList = "HS_HSBillList";

        /// <summary>
        /// 核算引擎上游行序列内码
        /// </summary>
        public const string BeginSeqEntryId = "FBeginSeqEntryId";

        /// <summary>
        /// 期初暂估导入
        /// </summary>
        public const string HS_ESTIMATE_IMPORTBYACCTSYS = "HS_ESTIMATE_IMPORTBYACCTSYS";

        /// <summary>
        /// 核算方案
        /// </summary>
        public const string FVALUATIONMETHOD = "FVALUATIONMETHOD";

        /// <summary>
        /// 调整差异金额
        /// </summary>
        public const string AdjAmount = "FAdjAmount";

        /// <summary>
        /// 账存数量
        /// </summary>
        public const string SurplusQty = "FSurplusQty";

        /// <summary>
        /// 账存金额
        /// </summary>
        public const string SurplusAmount = "FSurplusAmount";

        /// <summary>
        /// 库存维度
        /// </summary>
        public const string StockDimeEntryId = "FStockDimeEntryId";

        /// <summary>
        /// 库存维度Id
        /// </summary>
        public const string FDimensionId = "FDimensionId";

        /// <summary>
        /// 库存维度动态对象
        /// </summary>
        public const string HS_StockDimension = "HS_StockDimension";

        /// <summary>
        /// 库存组织
        /// </summary>
        public const string FSTOCKORGID = "FSTOCKORGID";

        /// <summary>
        /// 核算成本调整类型
        /// </summary>
        public const string FAdjCostBillType = "FAdjCostBillType";

        /// <summary>
        /// 核算成本调整单顺序号
        /// </summary>
        public const string FOrderNumberSeq = "FOrderNumberSeq";

        /// <summary>
        /// 是否会计处理单
        /// </summary>
        public const string FIsAcctgBill = "FIsAcctgBill";

        /// <summary>
        /// 前期调整标志
        /// </summary>
        public const string PROPHASEADJSIGN = "FProphaseAdjSign";

        /// <summary>
        /// 库存状态
        /// </summary>
        public const string FStockState = "FStockState";

        /// <summary>
        /// 先进先出法下的出库剩余量
        /// </summary>
        public const string FOUTSTOCKQTY = "FOutStockQty";

        /// <summary>
        /// 租拼装下的上游分录内码
        /// </summary>
        public const string FENTRYID = "FEntryId";

        /// <summary>
        /// 核算引擎
        /// </summary>
        public const string HS_AcctgPlugIn = "HS_AcctgPlugIn";

        /// <summary>
        /// 暂估差异分摊方案
        /// </summary>
        public const string HS_ValuationConfig = "HS_ValuationConfig";

        /// <summary>
        /// 核算项目
        /// </summary>
        public const string HS_CALDIMENSIONS = "HS_CALDIMENSIONS";

        /// <summary>
        /// 核算方案
        /// </summary>
        public const string HS_QUOTEPROPERTY = "HS_QuoteProperty";

        /// <summary>
        /// 核心出（入）库单
        /// </summary>
        public const string HS_OutInStockHead = "HS_OutInStockHead";

        /// <summary>
        /// 核心出（入）库明细
        /// </summary>
        public const string HS_OutInStockEntry = "HS_OutInStockEntry";

        /// <summary>
        /// 出库检查结果
        /// </summary>
        public const string HS_OutStockCheckResult = "HS_OutStockCheckResult";

        /// <summary>
        /// 核心错误消息
        /// </summary>
        public const string HS_AcctgErrEntry = "HS_AcctgErrEntry";

        /// <summary>
        /// 核心出（入）库单行索引表
        /// </summary>
        public const string HS_InOutStockIndex = "InOutStockIndex";

        /// <summary>
        /// 核心出（入）库单行索引表-核算数据类型
        /// </summary>
        public const string FCalDataType = "FCalDataType";

        /// <summary>
        /// 核算范围
        /// </summary>
        public const string HS_ACCTGRANGE = "HS_ACCTGRANGE";

        /// <summary>
        /// 核算范围分录
        /// </summary>
        public const string HS_ACCTGRANGEENTRY = "HS_ACCTGRANGEENTRY";

        /// <summary>
        /// 核算方案
        /// </summary>
        public const string HS_VALUATIONMETHOD = "HS_VALUATIONMETHOD";

        /// <summary>
        /// 核算方案分录
        /// </summary>
        public const string HS_VALUATIONMETHODENTRY = "HS_VALUATIONMETHODENTRY";

        /// <summary>
        /// 勾稽数据查询参数标识
        /// </summary>
        public const string HS_HookSearch = "HS_HookSearch";

        /// <summary>
        /// 勾稽动态表单标识
        /// </summary>
        public const string HS_Hook_Stock = "HS_Hook_Stock";

        /// <summary>
        /// 单据编号
        /// </summary>
        public const string FBillNo = "FBillNo";

        /// <summary>
        /// 入库单估价入账单
        /// </summary>
        public const string FSStorageBill = "FSStorageBill";

        /// <summary>
        /// 核心估价入账单
        /// </summary>
        public const string HS_StoragePrice = "HS_STORAGEPRICE";

        /// <summary>
        /// 核心出（入）库单行索引表标识
        /// </summary>
        public const string HS_OutInStockIndex = "HS_OutInStockIndex";

        /// <summary>
        /// 核心估价入账单
        /// </summary>
        public const string HS_StoragePriceEntry = "HS_STORAGEPRICEENTRY";

        /// <summary>
        /// 勾稽自动选单
        /// </summary>
        public const string AutomaticSelectBill = "FAutomaticSelectBill";
        /// <summary>
        /// 选单时自动关联物料
        /// </summary>
        public const string SelectJoinBill = "FSelectJoinBill";

        /// <summary>
        /// 严格匹配成本对象
        /// </summary>
        public const string StrictlyMatch = "FStrictlyMatch";

        /// <summary>
        /// 勾稽参数动态表单
        /// </summary>
        public const string HS_ArticulationOption = "HS_ArticulationOption";

        /// <summary>
        /// 发票与出入库比对分析表
        /// </summary>
        public const string InvoiceVsStock = "InvoiceVsStock";

        /// <summary>
        /// 期初暂估核算单
        /// </summary>
        public const string HS_INITCALCULATE = "HS_INITCALCULATE";
        /// <summary>
        /// 期初暂估核算单
        /// </summary>
        public const string HS_INITCALCULATEENTRY = "HS_INITCALCULATEENTRY";
        /// <summary>
        /// 期初暂估明细表
        /// </summary>
        public const string HS_INITEXPENSEDETAIL = "HS_INITEXPENSEDETAIL";
        /// <summary>
        /// 暂估月末结存导入比对表
        /// </summary>
        public const string HS_INITCOMPARERPT = "HS_INITCOMPARERPT";
        /// <summary>
        /// 入库成本暂估单
        /// </summary>
        public const string HS_INSTOCKESTIMATE = "HS_INSTOCKESTIMATE";
        /// <summary>
        /// 入库成本暂估单过滤
        /// </summary>
        public const string HS_INSTOCKESTIMATE_FILTER = "HS_INSTOCKESTIMATE_FILTER";
        /// <summary>
        /// 入库成本暂估参数表
        /// </summary>
        public const string HS_INSTOCKESTIMATE_PARAMTER = "HS_INSTOCKESTIMATE_PARAMTER";
        /// <summary>
        /// 入库成本暂估单费用项目
        /// </summary>
        public const string HS_INSTOCKESTIMATE_EXPENSE = "HS_INSTOCKESTIMATE_EXPENSE";
        /// <summary>
        /// 委外抛转暂估成本
        /// </summary>
        public const string HS_OutSrcInStockCal = "HS_OutSrcInStockCal";
        /// <summary>
        /// 顺序号
        /// </summary>
        public const string FOrderNumber = "FOrderNumber";

        /// <summary>
        /// 核心库粗状态域
        /// </summary>
        public const string FStockStateType = "FStockStateType";

        /// <summary>
        /// 库存状态字段
        /// </summary>
        public const string FSTOCKSTATUSFIELD = "FSTOCKSTATUSFIELD";

        /// <summary>
        /// 库存状态ID
        /// </summary>
        public const string FSTOCKSTATUSID = "FSTOCKSTATUSID";

        

        /// <summary>
        /// 库存余额表
        /// </summary>
        public const string HS_STOCKINLIST = "HS_STORAGEACCTLIST";

        /// <summary>
        /// 委外抛转暂估成本
        /// </summary>
        public const string HS_STORAGEACCTLISTFILTER = "HS_STORAGEACCTLISTFILTER";
        /// <summary>
        /// 费用类型
        /// </summary>
        public const string HS_EXPENSEITEM = "HS_EXPENSEITEM";

        /// <summary>
        /// 委外抛转暂估成本 - 费用
        /// </summary>
        public const string HS_OutSrcInStockCal_Expense = "HS_OutSrcInStockCalFee";
        /// <summary>
        /// 委外抛转暂估成本 - 过滤
        /// </summary>
        public const string HS_OutSrcInStockCal_Filter = "HS_OutSrcInStockCalFilter";
        /// <summary>
        /// 其他入库成本调整清单过滤
        /// </summary>
        public const string HS_OtherStorageCalList_Filter = "HS_OTHERSTOCKCALFILTER";
        /// <summary>
        /// 其他入库成本调整清单
        /// </summary>
        public const string HS_OTHERSTOCKCALLIST = "HS_OTHERSTOCKCALLIST";
        /// <summary>
        /// 其他入库成本调整
        /// </summary>
        public const string HS_OTHERSTORAGECALWIZARD = "HS_OTHERSTORAGEACCOUNT";

        /// <summary>
        /// 核算错误日志
        /// </summary>
        public const string HS_HSErrorLog = "HS_HSErrorLog";
        /// <summary>
        /// 期间开启关闭
        /// </summary>
        public const string HS_AcctOpenClose = "HS_AccountOpenClose";
        /// <summary>
        /// 启用初始化
        /// </summary>
        public const string HS_InitOrAntiInit = "HS_EndOrAntiInit";
        /// <summary>
        /// 启用核算
        /// </summary>
        public const string HS_EndInitialization = "HS_EndOrAntiInit";
        /// <summary>
        /// 反初始化
        /// </summary>
        public const string HS_AntiInitialization = "HS_EndOrAntiInit";

        /// <summary>
        /// 差异调整单结账开关
        /// </summary>
        public const string HS_CheckOutUNCheckOut = "HS_CheckOut_UNCheckOut";

        /// <summary>
        /// 结存余额期初导入
        /// </summary>
        public const string HS_OutStockAcctg = "HS_OutStockAcctg";

        /// <summary>
        /// 采购费用分摊
        /// </summary>
        public const string HS_PurchaseExpenseAllocation = "HS_PurchaseExpenseAllocation";

        /// <summary>
        /// 启用核算向导
        /// </summary>
        public const string HS_STARTHS = "HS_STARTHS";

        /// <summary>
        /// 出入库成本计算
        /// </summary>
        public const string HS_CALSTOCKIN = "HS_CALSTOCKIN";

        /// <summary>
        /// 行号
        /// </summary>
        public const string Index = "FIndex";

        /// <summary>
        /// 勾稽查询界面
        /// </summary>
        public const string HS_Hook_StockArticulation = "HS_Hook_StockArticulation";

        /// <summary>
        /// 单据编号
        /// </summary>
        public const string CoreBillNo = "FCoreBillNo";

        /// <summary>
        /// 勾稽数量
        /// </summary>
        public const string ArticulationQty = "FArticulationQty";

        /// <summary>
        /// 勾稽金额
        /// </summary>
        public const string ArticulationAmount = "FArticulationAmount";

        /// <summary>
        /// 未勾稽数量
        /// </summary>
        public const string NoArticulationQty = "FNoArticulationQty";

        /// <summary>
        /// 未勾稽金额
        /// </summary>
        public const string NoArticulationAmount = "FNoArticulationAmount";

        /// <summary>
        /// 核心出（入）库单分录内码
        /// </summary>
        public const string EntryId = "EntryId";

        /// <summary>
        /// 结算价
        /// </summary>
        public const string Price = "FPrice";

        /// <summary>
        /// 列表选择框
        /// </summary>
        public const string CheckBox = "FCheckBox";

        /// <summary>
        /// 核对，相符，不相符
        /// </summary>
        public const string CheckOk = "FCheckOk";

        /// <summary>
        /// 借方科目 凭证
        /// </summary>
        public const string DebitField = "DebitField";

        /// <summary>
        /// 贷方科目 凭证
        /// </summary>
        public const string CreditField = "CreditField";

        /// <summary>
        /// 料品Key ，供应商，计价单位，批号，库存状态，仓库
        /// </summary>
        public const string BillKey = "BillKey";

        /// <summary>
        /// 勾稽参数界面
        /// </summary>
        public const string HSArticulationOption = "HSArticulationOption";

        /// <summary>
        /// 勾稽类型
        /// </summary>
        public const string ArticulationType = "ArticulationType";

        /// <summary>
        /// 包括关联取数单据
        /// </summary>
        public const string IsRelatedGetData = "RelatedGetData";

        /// <summary>
        /// 发票暂估勾稽
        /// </summary>
        public const string HandArticulation = "HandArticulation";

        /// <summary>
        /// 采购费用分摊费用分配清单
        /// </summary>
        public const string HandExpenseAllocation = "HandExpenseAllocation";

        /// <summary>
        /// 采购费用分摊
        /// </summary>
        public const string AutoExpenseAllocation = "AutoExpenseAllocation";

        /// <summary>
        /// 委外加工费分摊采购发票
        /// </summary>
        public const string OutSrcExpenseAllocation = "OutSrcExpenseAllocation";

        /// <summary>
        /// VMI赊销出库单费用分摊发票
        /// </summary>
        public const string VMICGExpAllocation = "VMICGExpAllocation";

        /// <summary>
        /// 核心成本调整单
        /// </summary>
        public const string HS_CostAdjustmentBill = "HS_AdjustmentBill";

        /// <summary>
        /// 成本设置
        /// </summary>
        public const string HS_AutoInStockEstiSetting = "HS_AutoInStockEstiSetting";

        /// <summary>
        /// 核算体系ID
        /// </summary>
        public const string AcctgSysId = "FAcctgSysId";

        /// <summary>
        /// 核算体系ID
        /// </summary>
        public const string AcctgOrgId = "FAcctgOrgId";

        /// <summary>
        /// 财务结算组织
        /// </summary>
        public const string SettleOrgId = "FSettleOrgId";
        /// <summary>
        /// 供应商/科目
        /// </summary>
        public const string SupplierId = "FSUPPLIERID";

        /// <summary>
        /// 生产维度ID
        /// </summary>
        public const string ProductDimeId = "FProductDimeId";

        /// <summary>
        /// 币别
        /// </summary>
        public const string CurrencyId = "FCURRENCYID";

        /// <summary>
        /// 物料
        /// </summary>
        public const string MaterialId = "FMATERIALID";

        /// <summary>
        /// 货主组织
        /// </summary>
        public const string ReceiveOrgId = "FReceiveOrgId";

        /// <summary>
        /// 货主ID
        /// </summary>
        public const string OWNERID = "FOWNERID";
        #endregion

        #region 核算查询


        /// <summary>
        /// 核算汇总表
        /// </summary>
        public const string HS_HSSummary = "HS_HSSummary";

        /// <summary>
        /// 核算明细表
        /// </summary>
        public const string HS_HSDetailReport = "HS_HSDetailReport";

        /// <summary>
        /// 异常核算汇总表
        /// </summary>
        public const string HS_ExceptionSummaryReport = "HS_ExceptionSummaryReport";

        /// <summary>
        /// 成本项目
        /// </summary>
        public const string HS_CostItem = "HS_CostItem";

        #endregion

        /// <summary>
        /// 费用项目
        /// </summary>
        public const string HS_CostExpItemRel = "HS_COSTEXPITEMREL";

        /// <summary>
        /// 取数方案快照：取期初库存成本初始化(IsGetInitDataFromSTK_INVINIT)
        /// </summary>
        public const string IsGetInitDataFromSTK_INVINIT = "IsGetInitDataFromSTK_INVINIT";

        /// <summary>
        /// 核算起始日期
        /// </summary>
        public const string STARTDATE = "StartDate";

        /// <summary>
        /// 核算截止日期
        /// </summary>
        public const string ENDDATE = "EndDate";

        /// <summary>
        /// 源业务类型
        /// </summary>
        public const string FBILLFROMID = "FBillFromId";

        /// <summary>
        /// 单据类型
        /// </summary>
        public const string FBILLFORMID = "FBillFormId";

        /// <summary>
        /// 业务单据分录ID
        /// </summary>
        public const string FBILLENTRYID = "FBillEntryId";

        /// <summary>
        /// 物料成本_本位币
        /// </summary>
        public const string FCOSTAMOUNT = "FAMOUNT_LC";

        /// <summary>
        /// 单据内码
        /// </summary>
        public const string FBILLID = "FBillId";

        /// <summary>
        /// 单据编码
        /// </summary>
        public const string FBILLNO = "FBillNo";

        /// <summary>
        /// 核算体系
        /// </summary>
        public const string FACCTGSYSID = "FAcctgSysId";

        /// <summary>
        /// 核算组织
        /// </summary>
        public const string FACCTGORGID = "FAcctgOrgId";

        /// <summary>
        /// 业务类型ID
        /// </summary>
        public const string FBILLTYPEID = "FBillTypeId";

        /// <summary>
        /// 出入库类型
        /// </summary>
        public const string FINOUTINDEX = "FInOutIndex";

        /// <summary>
        /// 序号
        /// </summary>
        public const string FSEQ = "FSeq";

        /// <summary>
        /// 出入库业务类型
        /// </summary>
        public const string FOUTINSTOCKTYPE = "FOutInStockType";

        /// <summary>
        /// 核算工序生产入库单分录ID
        /// </summary>
        public const string FPROCESSENTRYID = "FProcessEntryId";

        /// <summary>
        /// 核算工序信息表分录ID
        /// </summary>
        public const string FSEQENTRYID = "FSeqEntryId";

        /// <summary>
        /// 收入数量
        /// </summary>
        public const string FINCOME = "FIncome";

        /// <summary>
        /// 发出数量
        /// </summary>
        public const string FISSUE = "FIssue";

        /// <summary>
        /// 结存数量
        /// </summary>
        public const string FBALANCE = "FBalance";

        /// <summary>
        /// 排序号
        /// </summary>
        public const string FORDERBYSEQ = "FOrdetBySeq";

        #region 记录对象来源层级
        /// <summary>
        /// 层级
        /// </summary>
        public const string FLEVEL = "FLevel";
        #endregion

        #region 记录BOM跟踪对象
        /// <summary>
        /// BOM版本ID
        /// </summary>
        public const string FBOMID = "FBOMId";
        #endregion

        #region 记录生产跟踪维度
        /// <summary>
        /// 生产跟踪维度ID
        /// </summary>
        public const string FDIMEENTRYID = "FDimeEntryId";
        #endregion

        /// <summary>
        /// 核算单价
        /// </summary>
        public const string FACCTGPRICE = "FAcctgPrice";

        /// <summary>
        /// 核算金额
        /// </summary>
        public const string FACCTGAMOUNT = "FAcctgAmount";

        /// <summary>
        /// 核心成本（出\入库明细）单据日期
        /// </summary>
        public const string FBILLDATE = "FBillDate";

        /// <summary>
        /// 单据行内码
        /// </summary>
        public const string FBILLSEQID = "FBillSeqId";

        /// <summary>
        /// 仓库
        /// </summary>
        public const string FSTOCKID = "FStockId";

        /// <summary>
        /// 仓位
        /// </summary>
        public const string FSTOCKLOCID = "FStockLocId";

        /// <summary>
        /// 基本单位
        /// </summary>
        public const string FBASEUNITID = "FBaseUnitId";

        /// <summary>
        /// 批号
        /// </summary>
        public const string FLOT = "FLOT";

        /// <summary>
        /// 辅助属性
        /// </summary>
        public const string FAUXPROPID = "FAuxPropId";

        /// <summary>
        /// 数量（基本单位上的数量）
        /// </summary>
        public const string FQTY = "FQty";

        /// <summary>
        /// 单价
        /// </summary>
        public const string FPRICE = "FPrice";

        /// <summary>
        /// 金额
        /// </summary>
        public const string FAMOUNT = "FAmount";

        /// <summary>
        /// 存货核算范围（BS组织存货核算范围表）
        /// </summary>
        public const string FACCTGRANGEID = "FAcctgRangeId";

        /// <summary>
        /// 成本辅助属性
        /// </summary>
        public const string FCOSTAUXPROPID = "FCostAuxPropId";

        /// <summary>
        /// MTO号
        /// </summary>
        public const string FMTONO = "FMtoNo";

        /// <summary>
        /// 项目号
        /// </summary>
        public const string FPROJECTNO = "FPROJECTNO";

        /// <summary>
        /// 成本金额是否是固定金额
        /// </summary>
        public const string FISFIXEDAMOUNT = "FIsFixedAmount";

        /// <summary>
        /// 成本-仓库
        /// </summary>
        public const string FCOSTSTOCKID = "FCostStockId";

        /// <summary>
        /// 成本-仓位
        /// </summary>
        public const string FCOSTSTOCKLOCID = "FCostStockLocId";

        /// <summary>
        /// 成本-批号
        /// </summary>
        public const string FCOSTLot = "FCostLot";

        /// <summary>
        /// 成本-BOM版本
        /// </summary>
        public const string FCOSTBOMID = "FCostBOMId";

        /// <summary>
        /// 成本-MTO号
        /// </summary>
        public const string FCOSTMTONO = "FCostMtoNo";

        /// <summary>
        /// 项目号-成本
        /// </summary>
        public const string FCOSTPROJECTNO = "FCostPROJECTNO";

        /// <summary>
        /// 期初单据标识
        /// </summary>
        public const string FISBENGIN = "FIsBegin";

        /// <summary>
        /// 核算更新状态
        /// </summary>
        public const string FACCTGSTATE = "FAcctgState";

        /// <summary>
        /// 费用项目ID
        /// </summary>
        public const string FCOSTEXPENSEID = "FEXPENSEID";

        /// <summary>
        /// 成本金额-本位币
        /// </summary>
        public const string FCOSTEXPAMOUNT = "FAMOUNT_LC";

        /// <summary>
        /// 凭证链接
        /// </summary>
        public const string FVOUCHERLOG = "FVoucherLog";

        /// <summary>
        /// 成本费用是否结算
        /// </summary>
        public const string FISSETTLE = "FIsSettle";

        /// <summary>
        /// 发票费用项目费用ID
        /// </summary>
        public const string FEXPENSESITEMID = "FExpensesItemId";

        /// <summary>
        /// 发票费用项目金额
        /// </summary>
        public const string FEXPENSESAMOUNT = "FExpensesAmount";

        /// <summary>
        /// 路损数量
        /// </summary>
        public const string PATHLOSSQTY = "FPathLossQty";

        /// <summary>
        /// 分摊Id
        /// </summary>
        public const string FMASTERID = "FMASTERID";

        /// <summary>
        /// 暂估分摊产生的索引分录内码
        /// </summary>
        public const string FINDEXENTRYID = "FIndexEntryId";

        /// <summary>
        /// 精度
        /// </summary>
        public const string FPRECISION = "FPRECISION";

        /// <summary>
        /// 核心取数过滤条件
        /// </summary>
        public const string FACCTGFITERTEXT = "FAcctgFiterText";

        /// <summary>
        /// 上级出入库单据
        /// </summary>
        public const string FUPLEVELTABLE = "FUpLevelTable";

        /// <summary>
        /// 差异调整方向
        /// </summary>
        public const string FTRANSFERDIRECT = "FTransferDirect";

        /// <summary>
        /// 差异调整方式
        /// </summary>
        public const string FTRANSFERMODE = "FTransferMode";

        /// <summary>
        /// 差异调整业务类型
        /// </summary>
        public const string FTRANSFERBIZTYPE = "FTransferBizType";

        /// <summary>
        /// 单据状态
        /// </summary>
        public const string FDOCUMENTSTATUS = "FDocumentStatus";

        /// <summary>
        /// 核算日期字段
        /// </summary>
        public const string FBILLDATEFIELD = "FBillDateField";

        /// <summary>
        /// 仓库
        /// </summary>
        public const string FSTOCKFIELD = "FStockField";
        
        /// <summary>
        /// 物料
        /// </summary>
        public const string FMATERIALFIELD = "FMaterialField";

        /// <summary>
        /// 单据基本计量单位
        /// </summary>
        public const string FBASICUNITFIELD = "FBasicUnitField";
        
        /// <summary>
        /// 批号
        /// </summary>
        public const string FBATCHFIELD = "FBatchField";

        /// <summary>
        /// 辅助属性
        /// </summary>
        public const string FAIDPROPERTYFIELD = "FAidPropertyField";
        
        /// <summary>
        /// 数量
        /// </summary>
        public const string FQTYFIELD = "FQtyField";

        /// <summary>
        /// 单价
        /// </summary>
        public const string FPRICEFIELD = "FPriceField";
        
        /// <summary>
        /// 单价
        /// </summary>
        public const string FRATEFIELD = "FRateField";
        
        /// <summary>
        /// 金额
        /// </summary>
        public const string FAMOUNTFIELD = "FAmountField";

        /// <summary>
        /// 取数参数控制的过滤条件
        /// </summary>
        public const string FFILTERTEXT = "FFilterText";

        /// <summary>
        /// 单据状态
        /// </summary>
        public const string FBILLSTATE = "FBillState";

        /// <summary>
        /// 插件
        /// </summary>
        public const string FPLUGIN = "FPlugIn";

        /// <summary>
        /// 货主类型
        /// </summary>
        public const string FCARGOOWNERTYPE = "FCargoOwnerType";

        /// <summary>
        /// 货主
        /// </summary>
        public const string FCARGOOWNERID = "FCargoOwnerId";

        /// <summary>
        /// 发票取数时取的额外字段
        /// </summary>
        public const string FGETOTHERFIELD = "FGetOtherField";

        /// <summary>
        /// 发票取数时更新的额外字段
        /// </summary>
        public const string FUPDATEOTHERFIELD = "FUpdateOtherField";

        /// <summary>
        /// 单据内码
        /// </summary>
        public const string FBILLIDKEY = "FBillIdKey";

        /// <summary>
        /// 出入库单据
        /// </summary>
        public const string FMATERIALTABLE = "FMaterialTable";

        /// <summary>
        /// 分录内码
        /// </summary>
        public const string FENTRYIDKEY = "FEntryIdKey";

        /// <summary>
        /// 仓位
        /// </summary>
        public const string FSTOCKLOCFIELD = "FStockLocField";

        /// <summary>
        /// 库存组织
        /// </summary>
        public const string FSTOCKORGFIELD = "FStockOrgField";
        
        /// <summary>
        /// 供应商
        /// </summary>
        public const string FSUPPLIERFIELD = "FSupplierField";

        /// <summary>
        /// The entries from here to FCOSTACCTGTABLE repeat their names in mixed case.
        /// </summary>
        public const string FISCOSTESTIMATE = "FIsCostEstimate";
        /// <summary>
        /// The value is mixed case while the name is all capitals.
        /// </summary>
        public const string FISRAWMATERIALACCTG = "FIsRawMaterialAcctg";
        /// <summary>
        /// The value ends in lower-case "products", unlike the name.
        /// </summary>
        public const string FISSEMIPRODUCTS = "FIsSemiproducts";
        /// <summary>
        /// The value has lower-case "products" after "FIs".
        /// </summary>
        public const string FISPRODUCTSACCTG = "FIsproductsAcctg";
        /// <summary>
        /// The value is mixed case while the name is all capitals.
        /// </summary>
        public const string FBILLNOKEY = "FBillNoKey";
        /// <summary>
        /// The value is mixed case while the name is all capitals.
        /// </summary>
        public const string FBILLSEQKEY = "FBillSeqKey";
        /// <summary>
        /// The name and value both spell "Qutry".
        /// </summary>
        public const string FENTRYQUTRYKEY = "FEntryQutryKey";
        /// <summary>
        /// The value is mixed case while the name is all capitals.
        /// </summary>
        public const string FCOSTACCTGTABLE = "FCostAcctgTable";

        /// <summary>
        /// 费用项目
        /// </summary>
        public const string FEXPENSEITEMFIELD = "FExpenseItemField";

        /// <summary>
        /// 费用金额
        /// </summary>
        public const string FEXPENSEAMOUNTFIELD = "FExpenseAmountField";
        /// <summary>
        /// The value is mixed case while the name is all capitals.
        /// </summary>
        public const string FEXPENSEINTABLE = "FExpenseInTable";
        /// <summary>
        /// The value is mixed case while the name is all capitals.
        /// </summary>
        public const string FEXPENSEACCTGTABLE = "FExpenseAcctgTable";
        /// <summary>
        /// The query variant on the next line extends this value and is a separate identifier.
        /// </summary>
        public const string FDETAILSKEY = "FDetailsKey";
        /// <summary>
        /// The name and value both spell "Qury".
        /// </summary>
        public const string FDETAILSQURYKEY = "FDetailsQuryKey";
        /// <summary>
        /// The value is mixed case while the name is all capitals.
        /// </summary>
        public const string FISACCTGEXPENSE = "FIsAcctgExpense";

        /// <summary>
        /// 消耗的上游单据
        /// </summary>
        public const string FSOURCEFROMID = "FSourceFromId";

        /// <summary>
        /// 消耗的上游单据
        /// </summary>
        public const string FSOURCEBILLID = "FSourceBillId";

        /// <summary>
        /// 消耗上游单据分录ID
        /// </summary>
        public const string FSOURCEBILLENTRYID = "FSourceBillEntryId";

        /// <summary>
        /// BOM版本
        /// </summary>
        public const string FBOMNUMBERFIELD = "FBOMNumberField";

        /// <summary>
        /// 效期
        /// </summary>
        public const string FSHELFLIFEFIELD = "FShelfLifeField";

        /// <summary>
        /// 计划跟踪号
        /// </summary>
        public const string FPLANTRACKFIELD = "FPlanTrackField";

        /// <summary>
        /// 箱号
        /// </summary>
        public const string FITEMNUMBERFIELD = "FItemNumberField";

        /// <summary>
        /// 是否其他核算处理单
        /// </summary>
        public const string FISOTHERACCTG = "FIsOtherAcctg";

        /// <summary>
        /// The name spells "FELID" but the value is "FCreateDateField". Go by the value.
        /// </summary>
        public const string FCREATEDATEFELID = "FCreateDateField";
        /// <summary>
        /// The value is mixed case while the name is all capitals.
        /// </summary>
        public const string FLOCALCURRFIELD = "FLocalCurrField";
        /// <summary>
        /// The value is mixed case while the name is all capitals.
        /// </summary>
        public const string FSETTLECURRFIELD = "FSettleCurrField";
        /// <summary>
        /// The value is mixed case while the name is all capitals.
        /// </summary>
        public const string FLOCALCURRTABLE = "FLocalCurrTable";
        /// <summary>
        /// The value is mixed case while the name is all capitals.
        /// </summary>
        public const string FACCTGUPDATEFIELD = "FAcctgUpdateField";

        /// <summary>
        /// 赠品标识
        /// </summary>
        public const string FGIVEAWAYFIELD = "FGiveAwayField";

        /// <summary>
        /// 是否IOS出入库单
        /// </summary>
        public const string FISGENFORIOSFIELD = "FISGENFORIOSFIELD";

        /// <summary>
        /// 部门
        /// </summary>
        public const string FDEPTFIELD = "FDEPTFIELD";
        /// <summary>
        /// The value is all capitals, matching the name, like FDEPTFIELD and FISGENFORIOSFIELD
        /// above it.
        /// </summary>
        public const string FAPPROVEDATEFIELD = "FAPPROVEDATEFIELD";

        #region 成本体系调整

        #region 成本调整单
        /// <summary>
        /// 核算组织的主键
        /// </summary>
        public const string CBTZ_Id = "Id";
        /// <summary>
        /// 核算组织的编号
        /// </summary>
        public const string CBTZ_FBillNo = "BillNo";
        /// <summary>
        /// 核算体系
        /// </summary>
        public const string CBTZ_FACCTGSYSTEMID = "ACCTGSYSTEMID_Id";
        /// <summary>
        /// 核算组织
        /// </summary>
        public const string CBTZ_FAcctgOrgID = "AcctOrgID_Id";
        /// <summary>
        /// 存货核算方案
        /// </summary>
        public const string CBTZ_FACCTPOLICYID = "FACCTPOLICYID_Id";
        /// <summary>
        /// 单据类型
        /// </summary>
        public const string CBTZ_FBillTYpe = "BillTYpe";
        /// <summary>
        /// 单据日期
        /// </summary>
        public const string CBTZ_FDate = "BillDate";
        /// <summary>
        /// 财务日期
        /// </summary>
        public const string CBTZ_FFinanceDate = "FinanceDate";
        /// <summary>
        /// 币别
        /// </summary>
        public const string CBTZ_FCurrencyID = "CurrencyID_Id";
        /// <summary>
        /// 供应商
        /// </summary>
        public const string CBTZ_FSupplierID = "SUPPLIERID_Id";
        /// <summary>
        /// 创建日期
        /// </summary>
        public const string CBTZ_FCreateDate = "CreateDate";
        /// <summary>
        /// 创建组织
        /// </summary>
        public const string CBTZ_FCreateOrgId = "CreateOrgId_Id";
        /// <summary>
        /// 单据状态
        /// </summary>
        public const string CBTZ_FDocumentStatus = "DocumentStatus";
        /// <summary>
        /// 审核日期
        /// </summary>
        public const string CBTZ_FAuditDate = "AuditDate";
        /// <summary>
        /// 修改日期
        /// </summary>
        public const string CBTZ_FModifyDate = "FModifyDate";
        /// <summary>
        /// 创建人
        /// </summary>
        public const string CBTZ_FCreatorId = "CreatorId_Id";
        /// <summary>
        /// 审核人
        /// </summary>
        public const string CBTZ_FAuditorID = "AuditorID_Id";
        /// <summary>
        /// 禁用人
        /// </summary>
        public const string CBTZ_FForbidderID = "ForbidderID_Id";
        /// <summary>
        /// 禁用状态
        /// </summary>
        public const string CBTZ_FForbidStatus = "ForbidStatus";
        /// <summary>
        /// 禁用日期
        /// </summary>
        public const string CBTZ_FForbidDate = "ForbidDate";
        /// <summary>
        /// 修改人ID
        /// </summary>
        public const string CBTZ_FModifierId = "ModifierId_Id";
        /// <summary>
        /// 业务类型
        /// </summary>
        public const string CBTZ_FBUSINESSTYPE = "OperationType";
        /// <summary>
        /// 调整原因
        /// </summary>
        public const string CBTZ_FAdjustmentReason = "AdjustmentReason";
        /// <summary>
        /// 单据来源
        /// </summary>
        public const string CBTZ_FGenerateMode = "GenerateMode";

        /// <summary>
        /// 分录内码
        /// </summary>
        public const string CBTZ_Entry_FId = "Id";
        /// <summary>
        /// 行号
        /// </summary>
        public const string CBTZ_Entry_FSeq = "Seq";
        /// <summary>
        /// 存货核算范围
        /// </summary>
        public const string CBTZ_Entry_FAcctgRangeID = "AcctgRangeID_Id";
        /// <summary>
        /// 要调整的存货范围的核算组织。
        /// </summary>
        public const string CBTZ_Entry_FAcctgOrgID = "AcctgOrgID_Id";
        /// <summary>
        /// 仓库
        /// </summary>
        public const string CBTZ_Entry_FStockID = "StockID_Id";
        /// <summary>
        /// 物料
        /// </summary>
        public const string CBTZ_Entry_FMaterialID = "MaterialID_Id";
        /// <summary>
        /// 调整方向
        /// </summary>
        public const string CBTZ_Entry_FAdjustmentDirection = "AdjustmentDirection";
        /// <summary>
        /// 调整金额
        /// </summary>
        public const string CBTZ_Entry_FAdjustmentAmount = "AdjustmentAmount";
        /// <summary>
        /// 调整金额（外币）
        /// </summary>
        public const string CBTZ_Entry_FAdjustmentAmountFor = "AdjustmentAMOUNTFor";
        /// <summary>
        /// 数量
        /// </summary>
        public const string CBTZ_Entry_FQty = "Qty";
        /// <summary>
        /// 单价
        /// </summary>
        public const string CBTZ_Entry_FPrice = "Price";
        /// <summary>
        /// 源单类型
        /// </summary>
        public const string CBTZ_Entry_FSrcBillTypeID = "SrcBillTypeID_Id";
        /// <summary>
        /// 源单内码
        /// </summary>
        public const string CBTZ_Entry_FSrcBillID = "SrcBillID";
        /// <summary>
        /// 源单编码
        /// </summary>
        public const string CBTZ_Entry_FSrcBillNo = "SrcBillNo";
        /// <summary>
        /// 源单分录内码
        /// </summary>
        public const string CBTZ_Entry_FSrcEntryID = "SrcEntryID";
        /// <summary>
        /// 源单行号
        /// </summary>
        public const string CBTZ_Entry_FSrcSeq = "SrcSeq";
        /// <summary>
        /// 基本单位
        /// </summary>
        public const string CBTZ_Entry_FMaterialUnit = "BASICUNITID_Id";
        /// <summary>
        /// 批号
        /// </summary>
        public const string CBTZ_Entry_FBatchNo = "BatchNo";
        /// <summary>
        /// 用于暂估开票差异调整的原币币别ID。
        /// </summary>
        public const string CBTZ_Entry_FOriginalCurrencyId = "OriginalCurrencyId_Id";
        /// <summary>
        /// 库存汇率
        /// </summary>
        public const string CBTZ_Entry_FStockRate = "StockRate";
        /// <summary>
        /// 开票汇率
        /// </summary>
        public const string CBTZ_Entry_FInvoiceRate = "InvoiceRate";
        /// <summary>
        /// 货款差异
        /// </summary>
        public const string CBTZ_Entry_FPriceDiff = "PriceDiff";
        /// <summary>
        /// 货主类型
        /// </summary>
        public const string CBTZ_Entry_FOWNERTYPEID = "OwnerTypeId_Id";
        /// <summary>
        /// 货主
        /// </summary>
        public const string CBTZ_Entry_FOwnerID = "OwnerID";
        /// <summary>
        /// 库存组织
        /// </summary>
        public const string CBTZ_Entry_FStockOrgID = "StockOrgID_Id";
        /// <summary>
        /// 生产跟踪维度
        /// </summary>
        public const string CBTZ_Entry_FDimeEntryId = "DimeEntryId";
        /// <summary>
        /// 核算跟踪维度
        /// </summary>
        public const string CBTZ_Entry_FAcctgDimeEntryId = "AcctgDimeEntryId";
        /// <summary>
        /// 库存状态
        /// </summary>
        public const string CBTZ_Entry_FStockStatusID = "FStockStatusID_Id";
        /// <summary>
        /// 汇差
        /// </summary>
        public const string CBTZ_Entry_FRateDiff = "RateDiff";
        /// <summary>
        /// 库存汇率类型
        /// </summary>
        public const string CBTZ_Entry_FStockRateTypeID = "StockRateTypeID_Id";
        /// <summary>
        /// 用于暂估开票差异调整中的开票汇率类型。
        /// </summary>
        public const string CBTZ_Entry_FInvoiceRateTypeID = "InvoiceRateTypeID_Id";
        /// <summary>
        /// 物料对应的仓位
        /// </summary>
        public const string CBTZ_Entry_FBinLocationID = "BinLocationID_Id";
        /// <summary>
        /// BOM版本
        /// </summary>
        public const string CBTZ_Entry_FBOMId = "BOMId_Id";
        /// <summary>
        ///效期
        /// </summary>
        public const string CBTZ_Entry_FShelfLife = "ShelfLife";
        /// <summary>
        /// 计划跟踪号
        /// </summary>
        public const string CBTZ_Entry_FPlanTrack = "PlanTrack";
        /// <summary>
        /// 箱号
        /// </summary>
        public const string CBTZ_Entry_FItemNumber = "ItemNumber";
        /// <summary>
        /// 辅助属性
        /// </summary>
        public const string CBTZ_Entry_FAUXPROPERTYID = "AUXPROPERTYID_Id";

        /// <summary>
        /// 调整费用
        /// </summary>
        public const string CBTZ_Expense_FExpenseEntryID = "Id";
        /// <summary>
        /// 费用序号
        /// </summary>
        public const string CBTZ_Expense_FSeq = "Seq";
        /// <summary>
        /// 费用ID
        /// </summary>
        public const string CBTZ_Expense_FExpenseID = "ExpenseID_Id";
        /// <summary>
        /// 调整费用值 
        /// </summary>
        public const string CBTZ_Expense_FExpenseAmount = "ExpenseAmount";
        #endregion

        #endregion

        /// <summary>
        /// 部门
        /// </summary>
        public const string FDepartmentId = "FDepartmentId";

        #region 跨组织调拨平均
        /// <summary>
        /// 跨组织调出汇总表
        /// </summary>
        public const string HS_InterOrgStockView = "HS_InterOrgStockView";

        /// <summary>
        /// 跨组织调配分摊算结果表
        /// </summary>
        public const string HS_InterOrgAllocationResult = "HS_InterOrgAllocationResult";
        /// <summary>
        /// 跨往来组织调配分摊结果表
        /// </summary>
        public const string HS_ContractCompResult = "HS_ContractCompAllocationResult";
        /// <summary>
        /// 跨往来组织调配分摊算表
        /// </summary>
        public const string HS_ContractCompAllocation = "HS_ContractCompAllocation";
        #endregion

        #region 暂估差异汇总统计表导出配置
        /// <summary>
        /// 暂估差异汇总统计表导出配置
        /// </summary>
        public const string HS_InStockEstRPTSUMExportSetting = "HS_InStockEstRPTSUMExportSetting";
        #endregion

        #region 存量核算维度
        /// <summary>
        /// 设置库存核算维度
        /// </summary>
        public const string HS_StartMatDime = "HS_StartMatDime";
        /// <summary>
        ///  批量设置核算维度
        /// </summary>
        public const string HS_BatchSetMatDime = "HS_BatchSetMatDime";
        /// <summary>
        /// 物料核算维度设置
        /// </summary>
        public const string HS_MatDimeSet = "HS_MatDimeSet";
        /// <summary>
        /// 核算维度变更物料核算维度表单
        /// </summary>
        public const string HS_MatDimeChange = "HS_MatDimeChange";
        /// <summary>
        /// 物料核算维度表单
        /// </summary>
        public const string HS_MATERIALDIME = "HS_MATERIALDIME";
        /// <summary>
        /// 存货核算方案
        /// </summary>
        public const string BD_ACCTPOLICY = "BD_ACCTPOLICY";
        #endregion

        #endregion

        #region 固定资产
        /// <summary>
        /// 以固定资产类别维度的采购发票
        /// </summary>
        public const string FA_PURCHASEINVOICEVIEW = "FA_PURCHASEINVOICEVIEW";

        /// <summary>
        /// 卡片表单
        /// </summary>
        public const string FA_CARD = "FA_CARD";
            /// <summary>
        /// 卡片状态
        /// </summary>
        public const string FA_STATUS= "FA_STATUS";   
        /// <summary>
        /// 固定资产类别
        /// </summary>
        public const string FA_ASSETTYPE= "FA_ASSETTYPE";

        /// <summary>
        /// 盘点方案
        /// </summary>
        public const string FA_InventScheme = "FA_InventScheme";
        /// <summary>
        /// 盘点报告单
        /// </summary>
        public const string FA_CountingReport = "FA_CountingReport";
        /// <summary>
        /// 盘点单
        /// </summary>
        public const string FA_CountingSheet = "FA_CountingSheet";
        /// <summary>
        /// 盘点单
        /// </summary>
        public const string FA_COUNTINGSHEET = "FA_COUNTINGSHEET";
        /// <summary>
        /// 资产调拨出库
        /// </summary>
        public const string FA_DELIVERY = "FA_DELIVERY";

        /// <summary>
        /// 资产调拨入库
        /// </summary>
        public const string FA_RECEIPT = "FA_RECEIPT";
        /// <summary>
        /// 资产变动
        /// </summary>
        public const string FA_CHANGE = "FA_CHANGE";
        /// <summary>
        /// 资产合并分割单
        /// </summary>
        public const string FA_MERGESPLIT = "FA_MERGESPLIT";
        /// <summary>
        /// 资产处置
        /// </summary>
        public const string FA_DISPOSAL = "FA_DISPOSAL";

        /// <summary>
        /// 折旧及摊销计提
        /// </summary>
        public const string FA_DEPR = "FA_DEPR";

        /// <summary>
        /// 折旧及摊销调整
        /// </summary>
        public const string FA_ADJUST = "FA_ADJUST";

        /// <summary>
        /// 折旧及摊销异常调整单
        /// </summary>
        public const string FA_DEPREXCEPTION = "FA_DEPREXCEPTION";

        /// <summary>
        /// 固定资产期初余额
        /// </summary>
        public const string FA_LASTBALANCE = "FA_LASTBALANCE";

        /// <summary>
        /// 变更记录
        /// </summary>
        public const string FA_CHANGERECORD = "FA_ChangeRecord";
        /// <summary>
        /// 批量修改状态
        /// </summary>
        public const string FA_BATCHCHANGESTATUS = "FA_BATCHCHANGESTATUS";
        /// <summary>
        /// 批量修改名称
        /// </summary>
        public const string FA_BATCHCHANGENAME = "FA_BATCHCHANGENAME";
        /// <summary>
        /// 批量修改资产来源
        /// </summary>
        public const string FA_BATCHCHANGEALLOC = "FA_BATCHCHANGEALLOC";
        /// <summary>
        /// 批量修改卡片位置
        /// </summary>
        public const string FA_BATCHCHANGEPOSITION = "FA_BATCHCHANGEPOSITION";
        /// <summary>
        /// 拆分生成
        /// </summary>
        public const string FA_SPLITRECTRACKUP = "FA_SplitRecTrackUp";
        /// <summary>
        /// 合并生成
        /// </summary>
        public const string FA_MERGERECTRACKUP = "FA_MergeRecTrackUp";
        /// <summary>
        /// 变更方式
        /// </summary>
        public const string FA_ALTERMODE = "FA_ALTERMODE"; 
        /// <summary>
        /// 卡片变更记录
        /// </summary>
        public const string FA_RPT_CardChangeRecord = "FA_RPT_CardChangeRecord";

        /// <summary>
        /// The value repeats the name exactly.
        /// </summary>
        public const string FA_TRANSFER = "FA_TRANSFER";

        /// <summary>
        /// 资产报废申请单
        /// </summary>
        public const string FA_DISPOSEDAPPLY = "FA_DISPOSEDAPPLY";

        /// <summary>
        /// 资产领用申请单
        /// </summary>
        public const string FA_PICKINGAPPLY = "FA_PICKINGAPPLY";

        /// <summary>
        /// 个人盘点报告单
        /// </summary>
        public const string FA_PersonalCountingReport = "FA_PersonalCountingReport";

        /// <summary>
        /// 资产盘点-我的资产
        /// </summary>
        public const string FA_MYASSETS = "FA_MyAssets";

        /// <summary>
        /// 卡片H5
        /// </summary>
        public const string FA_WORKBENCHH5CARD = "FA_WorkBenchH5Card";
        #endregion



        #region 报表平台
        /// <summary>
        /// 报表范围
        /// </summary>
        public const string CR_Scope = "CR_Scope";
        /// <summary>
        /// 报表范围选择
        /// </summary>
        public const string CR_ConsolidationScopeSelect = "CR_ConsolidationScopeSelect";
        /// <summary>
        /// 合并组织选择
        /// </summary>
        public const string CR_ConsolidationOrgSelect = "CR_ConsolidationOrgSelect";
        
        /// <summary>
        /// 报表范围类型
        /// </summary>
        public const string CR_ScopeType = "CR_ScopeType";
        /// <summary>
        /// 报表个别报表
        /// </summary>
        public const string CR_SingleRptSample = "CR_SingleRptSample";
        /// <summary>
        /// 报表合并报表
        /// </summary>
        public const string CR_ConsdtRptSample = "CR_ConsdtRptSample";
        /// <summary>
        /// 报表个别报表分发
        /// </summary>
        public const string CR_SinglRptSampleDistribute = "CR_SinglRptSampleDistribute";
        /// <summary>
        /// 报表合并报表分发
        /// </summary>
        public const string CR_ConsdtSampleDistribute = "CR_ConsdtSampleDistribute";
        /// <summary>
        /// 报表（改报表创建的实例）
        /// </summary>
        public const string CR_Report = "CR_Report";
        /// <summary>
        /// 单体报表
        /// </summary>
        public const string CR_SingleRpt = "CR_SingleRpt";
        /// <summary>
        /// 报表（改报表创建的实例）
        /// </summary>
        public const string CR_Sheet = "GARTEDOR_Sheet";
        /// <summary>
        /// 报表分发
        /// </summary>
        public const string CR_SampleDistribute = "CR_SampleDistribute";
        /// <summary>
        /// 抵消分录模板
        /// </summary>
        public const string CR_EliminationSample = "CR_EliminationSample";
        /// <summary>
        /// 抵消分录分发
        /// </summary>
        public const string CR_EliminationSmpDistribute = "CR_EliminationSmpDistribute";
        /// <summary>
        /// 报表分发
        /// </summary>
        public const string CR_DynamicRptData = "CR_DynamicRptData";
        /// <summary>
        /// 利润中心
        /// </summary>
        public const string BD_ProfitCenter = "BD_ProfitCenter";
        /// <summary>
        /// 报表向导
        /// </summary>
        public const string CR_WizardScheme = "CR_WizardScheme";

        #endregion

        #region 网银对账
        /// <summary>
        /// 银行单据类型
        /// </summary>
        public const string WB_BankType = "WB_BankType";
        /// <summary>
        /// 工作台-财资中心-网银对账-银行交易明细
        /// </summary>
        public const string WB_BankDetailList = "WB_BankDetailList";
        /// <summary>
        /// 业务对账单－相关拓展
        /// </summary>
        public const string WB_City = "WB_City";
        /// <summary>
        /// 省份
        /// </summary>
        public const string WB_Province = "WB_Province";
        /// <summary>
        /// 区/县
        /// </summary>
        public const string WB_Distrit = "WB_Distrit";
        /// <summary>
        /// 页面历史银行信息
        /// </summary>
        public const string WB_HistoryBankInfo = "WB_HistoryBankInfo";
        /// <summary>
        /// 银企系统配置
        /// </summary>
        public const string WB_SystemProfile = "WB_SystemProfile";
        /// <summary>
        /// 银行地址传参
        /// </summary>
        public const string WB_GetURLParam = "WB_GetURLParam";
        /// <summary>
        /// 银行付款
        /// </summary>
        public const string WB_BankPay = "WB_BankPay";
        /// <summary>
        /// 基础余额查询
        /// </summary>
        public const string WB_BasiceBalance = "WB_BasiceBalance";
        /// <summary>
        /// 银行交易明细
        /// </summary>
        public const string WB_BankTradeDetail = "WB_BankTradeDetail";
        /// <summary>
        /// 下载电子回单
        /// </summary>
        public const string WB_DownElectBill = "WB_DownElectBill";
        /// <summary>
        /// 回单校验
        /// </summary>
        public const string WB_ElectCheck = "WB_ElectCheck";
        /// <summary>
        /// 电票基础设置
        /// </summary>
        public const string WB_BankEPSetBasic = "WB_BankEPSetBasic";
        /// <summary>
        /// 电票参数设置
        /// </summary>
        public const string WB_BankEPSet = "WB_BankEPSet";
        /// <summary>
        /// 银行账号电票参数设置
        /// </summary>
        public const string WB_BankEPSetBill = "WB_BankEPSetBill";
        /// <summary>
        /// 上次银行配对信息
        /// </summary>
        public const string WB_BankDetail = "WB_BankDetail";
        /// <summary>
        /// 工作台财资中心同步老版银行交易明细
        /// </summary>
        public const string WB_SyncOldBankDetail = "WB_SyncOldBankDetail";
        /// <summary>
        /// 云上数据同步至工作台财资中心
        /// </summary>
        public const string WB_SyncCloudBankDetail = "WB_SyncCloudBankDetail";
        /// <summary>
        /// 银行重试失败数据清单
        /// </summary>
        public const string WB_K3Displayer = "WB_K3Displayer";
        /// <summary>
        /// 银行重试失败数据清单子表单
        /// </summary>
        public const string WB_K3DisplayerSub = "WB_K3DisplayerSub";
        /// <summary>
        /// 银企登录银行服务
        /// </summary>
        public const string WB_BankServiceLoginList = "WB_BankServiceLoginList";
        /// <summary>
        /// 银行付款回单
        /// </summary>
        public const string WB_ReceiptBill = "WB_ReceiptBill";
        /// <summary>
        /// 工作台-财资中心-网银对账-考核表
        /// </summary>
        public const string WB_RecBankTradeDetail = "WB_RecBankTradeDetail";
        /// <summary>
        /// 交易对账结果自动确认
        /// </summary>
        public const string WB_TradeDetailAutoConfirm = "WB_TradeDetailAutoConfirm";
        /// <summary>
        /// 手工对账确认
        /// </summary>
        public const string WB_HandConfirm = "WB_HandConfirm";
        /// <summary>
        /// 电票企业划回申请
        /// </summary>
        public const string WB_InvoiceElectronicBill = "WB_InvoiceElectronicBill";
        /// <summary>
        /// 电票企业贴现申请
        /// </summary>
        public const string WB_DiscountElectronicBill = "WB_DiscountElectronicBill";
        /// <summary>
        /// 我的签收电子票据
        /// </summary>
        public const string WB_SigningElectronicBill = "WB_SigningElectronicBill";
        #endregion

        #region 在产品
        /// <summary>
        /// 在产品成本调整单
        /// </summary>
        public const string CB_INITWIPADJUST = "CB_INITWIPADJUST";
        /// <summary>
        /// 在产品成本调整单
        /// </summary>
        public const string CB_INITWIPADJUSTFILTER = "CB_INITWIPADJUSTFILTER";
        /// <summary>
        /// 成本的系数调整
        /// </summary>
        public const string CB_INITPRODUCECOSTADJ = "CB_INITPRODUCECOSTADJ";
        /// <summary>
        /// 应付款数据集成结果
        /// </summary>
        public const string CB_CHECKRESULT = "CB_CHECKRESULT";
        /// <summary>
        /// 报表过滤条件非物料报表
        /// </summary>
        public const string CB_NONMATALLOCRESULTRTP = "CB_NONMATALLOCRESULTRTP";
        /// <summary>
        /// 报表过滤物料报表
        /// </summary>
        public const string CB_MATALLOCRESULTRPT = "CB_MATALLOCRESULTRPT";
        /// <summary>
        /// 报表过滤条件物料清单
        /// </summary>
        public const string CB_STOCKINCOSTDETAILRPT = "CB_STOCKINCOSTDETAILRPT";
        /// <summary>
        /// 成本分摊准则
        /// </summary>
        public const string CB_COSTALLOCCRITERIA = "CB_COSTALLOCCRITERIA";
        /// <summary>
        /// 标准设置
        /// </summary>
        public const string CB_STANDARDSET = "CB_STANDARDSET";
        /// <summary>
        /// 作业活动
        /// </summary>
        public const string CB_WORKACTIVITIES = "CB_WORKACTIVITIES";
        /// <summary>
        /// 成本核算组
        /// </summary>
        public const string CB_PROACNTGROUP = "CB_PROACNTGROUP";
        /// <summary>
        /// 成本中心
        /// </summary>
        public const string CB_COSTCENTER = "CB_COSTCENTER";
        /// <summary>
        /// 成本中心组
        /// </summary>
        public const string CB_COSTCENTERGROUP = "CB_COSTCENTERGROUP";
        /// <summary>
        /// 归集汇总
        /// </summary>
        public const string CB_EXPENSECOLLECTION = "CB_EXPENSECOLLECTION";
        /// <summary>
        /// 归集汇总结果
        /// </summary>
        public const string CB_EXPENSECOLLRPT = "CB_EXPENSECOLLRPT";
        /// <summary>
        /// 归集汇总明细结果
        /// </summary>
        public const string CB_EXPCOLLDETAILRPT = "CB_EXPCOLLDETAILRPT";
        /// <summary>
        /// 费用数据导入
        /// </summary>
        public const string CB_EXPENSEIMPORT = "CB_EXPENSEIMPORT";
        /// <summary>
        /// 归集成本过滤参数
        /// </summary>
        public const string CB_EXPENSECOLLECTIONFILTER = "CB_EXPENSECOLLECTIONFILTER";
        /// <summary>
        /// 费用数据导入方案
        /// </summary>
        public const string CB_EXPENSEIMPSOLUTION = "CB_EXPENSEIMPSOLUTION";
        /// <summary>
        /// 委外加工费用统计表
        /// </summary>
        public const string CB_OUTSRCEXPENSERPT = "CB_OUTSRCEXPENSERPT";
        /// <summary>
        /// 委外加工费用统计表过滤
        /// </summary>
        public const string CB_OUTSRCEXFILTER = "CB_OUTSRCEXFILTER";
        /// <summary>
        /// 费用集合
        /// </summary>
        public const string CB_EXPENSECOLLCFG = "CB_EXPENSECOLLCFG";
        /// <summary>
        /// 生产订单类型
        /// </summary>
        public const string V_CB_PROORDERTYPE = "V_CB_PROORDERTYPE";
        /// <summary>
        /// 归集成本选择生产订单
        /// </summary>
        public const string V_CB_PROORDER = "V_CB_PROORDER";
        /// <summary>
        /// 费用追踪联查生产订单
        /// </summary>
        public const string V_CB_SIMPLEPROORDER = "V_CB_SIMPLEPROORDER";
        /// <summary>
        /// 委外加工订单
        /// </summary>
        public const string V_CB_OUTSRCPROORDER = "V_CB_OUTSRCPROORDER";
        /// <summary>
        /// 费用追踪至订单改为出库单和退货单
        /// </summary>
        [Obsolete("费用追踪至订单改为出库单和退货单")]
        public const string V_CB_SALESPROORDER = "V_CB_SALESPROORDER";
        /// <summary>
        /// 费用追踪至出库单
        /// </summary>
        public const string V_CB_SALOUTSTOCK = "V_CB_SALOUTSTOCK";
        /// <summary>
        /// 费用追踪至退货单
        /// </summary>
        public const string V_CB_SALRETURNSTOCK = "V_CB_SALRETURNSTOCK";
        /// <summary>
        /// 分摊标准数据集
        /// </summary>
        public const string CB_ALLOCSTANDARDDATA = "CB_ALLOCSTANDARDDATA";
        /// <summary>
        /// 分摊标准数据报表
        /// </summary>
        public const string CB_ALLOCSTANDARDDATARPT = "CB_ALLOCSTANDARDDATARPT";
        /// <summary>
        /// 分摊标准数据过滤
        /// </summary>
        public const string CB_ALLOCSTANDARDDATAFILTER = "CB_ALLOCSTANDARDDATAFILTER";
        /// <summary>
        /// 导入分摊标准数据
        /// </summary>
        public const string CB_IMPORTALLOCSTANDARDDATA = "CB_IMPORTALLOCSTANDARDDATA";
        /// <summary>
        /// 工作量标准维护作业量数
        /// </summary>
        public const string CB_MAINTAINWORK = "CB_MAINTAINWORK";
        /// <summary>
        /// 工作量标准维护作业量数报表
        /// </summary>
        public const string CB_MAINTAINWORKRPT = "CB_MAINTAINWORKRPT";
        /// <summary>
        /// 工作量标准维护作业量数过滤
        /// </summary>
        public const string CB_MAINTAINWORKFILTER = "CB_MAINTAINWORKFILTER";
        /// <summary>
        /// 导入工作量标准维护作业量数
        /// </summary>
        public const string CB_IMPORTALLOCMainTainWork = "CB_IMPORTALLOCMainTainWork";
        /// <summary>
        /// 统计工作量数据至工作量标准维护列表
        /// </summary>
        public const string CB_PUTINTOCOLLECTION = "CB_PUTINTOCOLLECTION";
        /// <summary>
        /// 成本中心投入信息维护表
        /// </summary>
        public const string CB_INPUTINFOPRT = "CB_INPUTINFOPRT";
        /// <summary>
        /// 分摊工时归集
        /// </summary>
        public const string CB_WORKHOURSCOLL = "CB_WORKHOURSCOLL";
        /// <summary>
        /// 分摊工时归集过滤
        /// </summary>
        public const string CB_WORKHOURSCOLLFILTER = "CB_WORKHOURSCOLLFILTER";
        /// <summary>
        /// 分摊工时归集报表
        /// </summary>
        public const string CB_WORKHOURSCOLLRPT = "CB_WORKHOURSCOLLRPT";
        /// <summary>
        /// 作业分摊指令
        /// </summary>
        public const string CB_COSTCALL = "CB_CostCall";
        /// <summary>
        /// 分类分摊标准表过滤
        /// </summary>
        public const string CB_CLASSALLOSTDSETFILTER = "CB_CLASSALLOSTDSETFILTER";
        /// <summary>
        /// 分类分摊标准设置表
        /// </summary>
        public const string CB_CLASSALLOCSTDSET = "CB_CLASSALLOCSTDSET";
        /// <summary>
        /// 分类分摊标准设置表
        /// </summary>
        public const string CB_CLASSALLOCSTDSETRPT = "CB_CLASSALLOCSTDSETRPT";
        /// <summary>
        /// 费用分摊过程表
        /// </summary>
        public const string CB_ALLOEXPENSEPROCESS = "CB_ALLOEXPENSEPROCESS";
        /// <summary>
        /// 费用分摊结果
        /// </summary>
        public const string CB_ALLOEXPENSERESULT = "CB_ALLOEXPENSERESULT";
        /// <summary>
        /// 费用分摊标准集
        /// </summary>
        public const string CB_ALLOPROTEMPLATE = "CB_ALLOPROTEMPLATE";
        /// <summary>
        /// 费用分摊结果模板
        /// </summary>
        public const string CB_ALLORESULTTEM = "CB_ALLORESULTTEM";
        /// <summary>
        /// 成分解分摊过程表
        /// </summary>
        public const string CB_ALLOCOSTPROCESS = "CB_ALLOCOSTPROCESS";
        /// <summary>
        /// 成分解分摊结果表
        /// </summary>
        public const string CB_ALLOCOSTRESULT = "CB_ALLOCOSTRESULT";
        /// <summary>
        /// 月末在产品约当产量明细表
        /// </summary>
        public const string CB_PRODUCTINGCOUNT = "CB_PRODUCTINGCOUNT";
        /// <summary>
        /// 月末在产品约当产量明细表
        /// </summary>
        public const string CB_PRODUCTINGCOUNTFILTER = "CB_PRODUCTINGCOUNTFILTER";
        /// <summary>
        /// 完工率标准设置
        /// </summary>
        public const string CB_WIPSTANDARDSET = "CB_WIPSTANDARDSET";
        /// <summary>
        /// 完工率标准设置
        /// </summary>
        public const string CB_WIPSTANDARDSETREPORTFILTER = "CB_WIPSTANDARDSETRPTFILTER";
        /// <summary>
        /// 完工率标准设置
        /// </summary>
        public const string CB_WIPSTANDARDSETREPORT = "CB_WIPSTANDARDSETREPORT";
        /// <summary>
        /// 定额系数设置
        /// </summary>
        public const string CB_EQUIVALCOEFFICIENT = "CB_EQUIVALCOEFFICIENT";
        /// <summary>
        /// 定额系数报表过虑
        /// </summary>
        public const string CB_EQUIVALCOEFCFILTER = "CB_EQUIVALCOEFCFILTER";
        /// <summary>
        /// 定额系数报表
        /// </summary>
        public const string CB_EQUIVALCOEFCRPT = "CB_EQUIVALCOEFCRPT";
        /// <summary>
        /// 联副产品成本分配
        /// </summary>
        public const string CB_BYPRODUCTCOST = "CB_BYPRODUCTCOST";
        /// <summary>
        /// 联副产品成本报表过滤
        /// </summary>
        public const string CB_BYPRORPTFILTER = "CB_BYPRORPTFILTER";
        /// <summary>
        /// 联副产品成本报表
        /// </summary>
        public const string CB_BYPROCOSTRPT = "CB_BYPROCOSTRPT";
        /// <summary>
        /// 成本计算单
        /// </summary>
        public const string CB_CostCalBill = "CB_CostCalBill";
        /// <summary>
        /// 报表标识 物料收支 统计 报表
        /// </summary>
        public const string CB_MATERIALCOSTRPT = "CB_MATERIALCOSTRPT";
        /// <summary>
        /// 已发出分摊单, 待接收的工作量分摊
        /// </summary>
        public const string V_CB_MATALLOCREVINSEND = "V_CB_MATALLOCREVINSEND";
        /// <summary>
        /// 待发出的工作量分摊
        /// </summary>
        public const string V_CB_MATALLOCREVUNINSEND = "V_CB_MATALLOCREVUNINSEND";

        /// <summary>
        /// 跨组织成本计算开关
        /// </summary>
        public const string V_CB_MATALLOCCROSSORG = "V_CB_MATALLOCCROSSORG";

        /// <summary>
        /// 已发出分摊单, 待接收的费用分摊
        /// </summary>
        public const string V_CB_EXPALLOCREVINSEND = "V_CB_EXPALLOCREVINSEND";
        /// <summary>
        /// 待发出的费用分摊
        /// </summary>
        public const string V_CB_EXPALLOCREVUNINSEND = "V_CB_EXPALLOCREVUNINSEND";

        /// <summary>
        /// 跨组织成本计算开关
        /// </summary>
        public const string V_CB_EXPALLOCCROSSORG = "V_CB_EXPALLOCCROSSORG";
        /// <summary>
        /// 启动开关
        /// </summary>
        public const string CB_STARTENABLE = "CB_STARTENABLE";
        /// <summary>
        /// 成本计算开关
        /// </summary>
        public const string CB_STOPCB = "CB_STOPCB";
        /// <summary>
        /// 初始生产成本
        /// </summary>
        public const string CB_INITPRODUCECOST = "CB_INITPRODUCECOST";
        /// <summary>
        /// 初始化生产成本报表标识
        /// </summary>
        public const string CB_INITPRODUCECOSTRPT = "CB_INITPRODUCECOSTRPT";
        /// <summary>
        /// 初始化生产成本过滤标识
        /// </summary>
        public const string CB_INITPRODUCECOSTFILTER = "CB_INITPRODUCECOSTFILTER";
        /// <summary>
        /// 首次模拟初始成本引入
        /// </summary>
        public const string CB_IMPORTINITPRODUCEMATCOST = "CB_IMPORTINITPRODUCEMATCOST";
        /// <summary>
        /// 期初录入，启用，反初始化
        /// </summary>
        public const string CB_ENDORANTIINIT = "CB_ENDORANTIINIT";
        /// <summary>
        /// 引入联副产品单
        /// </summary>
        public const string CB_IMPORTBYPRODUCTCOST = "CB_IMPORTBYPRODUCTCOST";
        /// <summary>
        /// 引入期初生产成本
        /// </summary>
        public const string CB_IMPORTINITPRODUCECOST = "CB_IMPORTINITPRODUCECOST";
        /// <summary>
        /// 成本中心及工厂关系报表标识
        /// </summary>
        public const string CB_CCWARELATIONRPT = "CB_CCWARELATIONRPT";
        /// <summary>
        /// 引入数据至业务表单
        /// </summary>
        public const string CB_ImportDataIntoDynamicForm = "CB_ImportDataIntoDynamicForm";
        /// <summary>
        /// 成本计算-产量计算参数控制
        /// </summary>
        public const string CB_WORKQTYAUTOGEN = "CB_WORKQTYAUTOGEN";
        /// <summary>
        /// 系数调整调整单
        /// </summary>
        public const string CB_QUOTAFACTOR = "CB_QUOTAFACTOR";
        /// <summary>
        /// 联副产品反冲明细
        /// </summary>
        public const string CB_BYPRODUCTFEEDLIST = "CB_BYPRODUCTFEEDLIST";
        /// <summary>
        /// 成本对象还原过滤
        /// </summary>
        public const string CB_WIPBOM = "CB_WipBom";
        /// <summary>
        /// 成本对象(生产)还原
        /// </summary>
        public const string CB_PRDRESTOREDETAIL = "CB_PRDRESTOREDETAIL";
        /// <summary>
        /// 生产成本更新回报表
        /// </summary>
        public const string CB_WRITEBACKTODB = "CB_WRITEBACKTODB";
        /// <summary>
        /// 结转生产成本调整
        /// </summary>
        public const string CB_TRANSFERPRODUCECOSTS = "CB_TRANSFERPRODUCECOSTS";
        /// <summary>
        /// 期末核放本月发生额(成本)
        /// </summary>
        public const string CB_ENDPROCOSTADJ = "CB_ENDPROCOSTADJ";
        /// <summary>
        /// 生产物料成本还原
        /// </summary>
        public const string CB_PRDRESTOREMATDETAIL = "CB_PRDRESTOREMATDETAIL";
        /// <summary>
        /// 引入初始化生产成本调整分录
        /// </summary>
        public const string CB_INITPROCOSTADJVOUCHER = "CB_INITPROCOSTADJVOUCHER";
        /// <summary>
        /// 引入期末核放本月发生额(成本)
        /// </summary>
        public const string CB_ENDPROCOSTADJVOUCHER = "CB_ENDPROCOSTADJVOUCHER";
        /// <summary>
        /// abc成本数据集成费用分摊反写过滤条件
        /// </summary>
        public const string CB_EXPALLOCREVINSEND = "V_CB_EXPALLOCREVINSEND";
        /// <summary>
        /// abc成本数据集成工作量分摊反写过滤条件
        /// </summary>
        public const string CB_MATALLOCREVINSEND = "V_CB_MATALLOCREVINSEND";
        /// <summary>
        /// 在成品中心地成本中计算
        /// </summary>
        public const string CB_COMPLETIONCOST = "CB_COMPLETIONCOST";
        /// <summary>
        /// 成品中心各成本元素数量金额报表
        /// </summary>
        public const string CB_COMPLETIONCOSTQTYAMT = "CB_COMPLETIONCOSTQTYAMT";

        #endregion

        #region 成本管理标准数据
        /// <summary>
        /// 不受控基础资料模板单据
        /// </summary>
        public const string CA_UNCTRLBASEDATATEMPLATE = "CA_UNCTRLBASEDATATEMPLATE";

        /// <summary>
        /// 策略模板方案
        /// </summary>
        public const string CA_BILLTEMPLATE = "CA_BILLTEMPLATE";

        /// <summary>
        /// 策略模板单据策略方案
        /// </summary>
        public const string CA_BILLTEMPLATEPOLICY = "CA_BILLTEMPLATEPOLICY";

        /// <summary>
        /// 模板策略过滤界面
        /// </summary>
        public const string CA_FILTERTEMPLATE = "CA_FILTERTEMPLATE";

        /// <summary>
        /// 采购受控价格
        /// </summary>
        public const string CA_PURSTDPRICE = "CA_PURSTDPRICE";

        /// <summary>
        /// 采购受控价格报表标识
        /// </summary>
        public const string CA_PURSTDPRICERPT = "CA_PURSTDPRICERPT";

        /// <summary>
        /// 标准成本版本
        /// </summary>
        public const string CA_STDCOSTVERSION = "CA_STDCOSTVERSION";

        /// <summary>
        /// 标准工时设置
        /// </summary>
        public const string CA_STDHOURSETTING = "CA_STDHOURSETTING";

        /// <summary>
        /// 同步数据到成本管理
        /// </summary>
        public const string CA_SYNCDATA = "CA_SYNCDATA";

        /// <summary>
        /// 同步数据到成本管理P
        /// </summary>
        public const string CA_SYNCDATAWITHP = "CA_SYNCDATAWITHP";

        /// <summary>
        /// 采购价格及来源维护
        /// </summary>
        public const string CA_PURPRICESRCIMP = "CA_PURPRICESRCIMP";

        /// <summary>
        /// 委外加工费用维护表
        /// </summary>
        public const string CA_OUTSRCFEEMAINTAIN = "CA_OUTSRCFEEMAINTAIN";

        /// <summary>
        /// 委外加工费用维护表过滤表
        /// </summary>
        public const string CA_OUTSRCFEEMAINTAINFILTER = "CA_OUTSRCFEEMAINTAINFILTER";

        /// <summary>
        /// 委外加工费用维护表报表
        /// </summary>
        public const string CA_OUTSRCFEEMAINTAINRPT = "CA_OUTSRCFEEMAINTAINRPT";

        /// <summary>
        /// 标准费率设置
        /// </summary>
        public const string CA_STDRATESETTING = "CA_STDRATESETTING";

        /// <summary>
        /// 标准费率设置过滤
        /// </summary>
        public const string CA_STDRATESETTINGFILTER = "CA_STDRATESETTINGFILTER";

        /// <summary>
        /// 标准费率设置报表
        /// </summary>
        public const string CA_STDRATESETTINGRPT = "CA_STDRATESETTINGRPT";

        /// <summary>
        /// BOM设置
        /// </summary>
        public const string CA_BOMSET = "CA_BOMSET";

        /// <summary>
        /// 批量引入期初数据
        /// </summary>
        public const string CA_BATCHIMPORT = "CA_BATCHIMPORT";

        /// <summary>
        /// 批量引入期初数据
        /// </summary>
        public const string CA_BATCHIMPORTWITHP = "CA_BATCHIMPORTWITHP";

        /// <summary>
        /// 成本滚算结果过滤
        /// </summary>
        public const string CA_ROLLUPRESULTFITLER = "CA_RollupResultFitler";

        /// <summary>
        /// 核对结果明细
        /// </summary>
        public const string CA_ROLLUPCHECKRESULTDETIAL = "CA_RollupCheckResultDetial";

        /// <summary>
        /// 成本滚算核对结果
        /// </summary>
        public const string CA_COSTROLLUPCHECKRESULT = "CA_CostRollupCheckResult";

        /// <summary>
        /// 生产成本查询多账簿
        /// </summary>
        public const string CA_PRODUCTCOSTMULTIQUERY = "CA_PRODUCTCOSTMULTIQUERY";

        /// <summary>
        /// 生产成本查询多账簿过滤界面
        /// </summary>
        public const string CA_PRODUCTCOSTMULTIFILTER = "CA_PRODUCTCOSTMULTIFILTER";

        







        /// <summary>
        /// 云平台调用本地成本服务过滤面板
        /// </summary>
        public const string CCT_COSTCLOUDTESTFILTER = "CCT_COSTCLOUDTESTFILTER";
        #endregion
        #region 生产
        /// <summary>
        /// 喂料计划单
        /// </summary>
        public const string PRD_FeedMtrl = "PRD_FeedMtrl";

        /// <summary>
        /// 生产领料
        /// </summary>
        public const string PRD_PickMtrl = "PRD_PickMtrl";

        /// <summary>
        /// 生产退料
        /// </summary>
        public const string PRD_ReturnMtrl = "PRD_ReturnMtrl";

        /// <summary>
        /// 生产入库
        /// </summary>
        public const string SP_InStock = "SP_InStock";

        /// <summary>
        /// 生产入库
        /// </summary>
        public const string SP_OUTSTOCK = "SP_OUTSTOCK";

        /// <summary>
        /// 生产入库
        /// </summary>
        public const string PRD_InStock = "PRD_INSTOCK";

        /// <summary>
        /// 退料单
        /// </summary>
        public const string PRD_RetStock = "PRD_RetStock";

        /// <summary>
        /// 生产订单
        /// </summary>
        public const string PRD_MO = "PRD_MO";

        /// <summary>
        /// 发料变更单
        /// </summary>
        public const string PRD_MOChange = "PRD_MOChange";

        /// <summary>
        /// 生产任务查询报表
        /// </summary>
        public const string PRD_MORPT = "PRD_MORPT";

        /// <summary>
        /// 生产任务状态报表
        /// </summary>
        public const string SFC_OperationReport = "SFC_OperationReport";

        /// <summary>
        /// 生产领料（引用生产订单）
        /// </summary>
        public const string SP_PickMtrl = "SP_PickMtrl";

        /// <summary>
        /// 生产退料（引用生产订单）
        /// </summary>
        public const string SP_ReturnMtrl = "SP_ReturnMtrl";

        /// <summary>
        /// 委外发料（编辑界面）
        /// </summary>
        public const string SUB_FEEDMTRL = "SUB_FEEDMTRL";

        /// <summary>
        /// 委外领料（编辑界面）
        /// </summary>
        public const string SUB_PickMtrl = "SUB_PickMtrl";

        /// <summary>
        /// 委外退料（编辑界面）
        /// </summary>
        public const string SUB_RETURNMTRL = "SUB_RETURNMTRL";

        /// <summary>
        /// 委外订单（编辑界面）
        /// </summary>
        public const string SUB_SUBREQORDER = "SUB_SUBREQORDER";

        /// <summary>
        /// 委外入库
        /// </summary>
        public const string REM_INSTOCK = "REM_INSTOCK";

        /// <summary>
        /// 委外出库单
        /// </summary>
        public const string REM_OUTSTOCK = "REM_OUTSTOCK";

        /// <summary>
        /// 委外领料
        /// </summary>
        public const string REM_PickMtrl = "REM_PickMtrl";

        /// <summary>
        /// 委外退料
        /// </summary>
        public const string REM_ReturnMtrl = "REM_ReturnMtrl";

        /// <summary>
        /// 委外加工调拨
        /// </summary>
        public const string REM_TransferDirect = "REM_TransferDirect";
        #endregion

        #region 供应链
        /// <summary>
        /// 采购入库
        /// </summary>
        public const string STK_InStock = "STK_InStock";

        /// <summary>
        /// 期初采购入库
        /// </summary>
        public const string STK_InitInStock = "STK_InitInStock";

        /// <summary>
        /// 报表标识 - 采购入库单
        /// </summary>
        public const string STK_V_INSTOCK = "STK_V_INSTOCK";

        /// <summary>
        /// 报表标识 - 销售出库单
        /// </summary>
        public const string SAL_V_OUTRETURNSTOCK = "SAL_V_OUTRETURNSTOCK";

        /// <summary>
        /// 其它出入库单
        /// </summary>
        public const string STK_MISCELLANEOUS = "STK_MISCELLANEOUS";

        /// <summary>
        /// 采购退料单
        /// </summary>
        public const string PUR_MRB = "PUR_MRB";

        /// <summary>
        /// 采购入库改类
        /// </summary>
        public const string PUR_PropertyConvert = "PUR_PropertyConvert";

        /// <summary>
        ///  期初采购退料单
        /// </summary>
        public const string PUR_InitMRB = "PUR_InitMRB";

        /// <summary>
        ///  期初采购入库单
        /// </summary>
        public const string PUR_InitMRS = "PUR_InitMRS";

        /// <summary>
        /// 直接调拨单
        /// </summary>
        public const string STK_TransferDirect = "STK_TransferDirect";

        /// <summary>
        /// 移仓入库单
        /// </summary>
        public const string STK_TRANSFERIN = "STK_TRANSFERIN";

        /// <summary>
        /// 移仓出库单
        /// </summary>
        public const string STK_TRANSFEROUT = "STK_TRANSFEROUT";

        /// <summary>
        /// 转仓单
        /// </summary>
        public const string STK_StockConvert = "STK_StockConvert";

        /// <summary>
        /// 状态转换单
        /// </summary>
        public const string STK_StatusConvert = "STK_StatusConvert";

        /// <summary>
        /// 批号调整单
        /// </summary>
        public const string STK_LOTADJUST = "STK_LOTADJUST";

        /// <summary>
        /// 形态转换单
        /// </summary>
        public const string STK_AssembledApp = "STK_AssembledApp";

        /// <summary>
        /// 直接调拨单
        /// </summary>
        public const string STK_MisDelivery = "STK_MisDelivery";

        /// <summary>
        /// 采购订单
        /// </summary>
        public const string PUR_PurchaseOrder = "PUR_PurchaseOrder";

        /// <summary>
        /// 收料
        /// </summary>
        public const string PUR_ReceiveBill = "PUR_ReceiveBill";

        /// <summary>
        /// 销售订单
        /// </summary>
        public const string SAL_SaleOrder = "SAL_SaleOrder";

        /// <summary>
        /// 退货单
        /// </summary>
        public const string SAL_RETURNSTOCK = "SAL_RETURNSTOCK";

        /// <summary>
        /// 销售出库单
        /// </summary>
        public const string SAL_OUTSTOCK = "SAL_OUTSTOCK";

        /// <summary>
        /// 委外用料清单
        /// </summary>
        public const string SUB_EXCONSUME = "SUB_EXCONSUME";
        
        /// <summary>
        /// 期初销售出库单
        /// </summary>
        public const string SAL_INITOUTSTOCK = "SAL_INITOUTSTOCK";

        /// <summary>
        /// 调拨表
        /// </summary>
        public const string IOS_SettleTranLst = "IOS_SettleTranLst";

        /// <summary>
        /// 报损单
        /// </summary>
        public const string STK_StockCountLoss = "STK_StockCountLoss";
        #endregion

        #region 资金流程单
        /// <summary>
        /// 资金上划方案
        /// </summary>
        public const string SC_AutoFundsUp = "SC_AutoFundsUp";
        /// <summary>
        /// 资金上划
        /// </summary>
        public const string SC_FundsUp = "SC_FundsUp";
        /// <summary>
        /// 资金调度
        /// </summary>
        public const string SC_FundsTransfer = "SC_FundsTransf";
        /// <summary>
        /// 调度归还申请单
        /// </summary>
        public const string SC_TransferRepay = "SC_TransferRepay";
        /// <summary>
        /// 资金申请
        /// </summary>
        public const string SC_FundsApply = "SC_FundsApply";
        /// <summary>
        /// 资金下拨
        /// </summary>
        public const string SC_FundsDown = "SC_FundsDown";
        /// <summary>
        /// 银行授信
        /// </summary> 
        public const string SC_Credit = "SC_Credit";
        /// <summary>
        /// 上划期初导入
        /// </summary>
        public const string SC_INNERACTINIT = "SC_INNERACTINIT";

        /// <summary>
        /// 计算策略
        /// </summary>
        public const string SC_InterestCalcParams = "SC_InterestCalcParams";

        /// <summary>
        /// 年利率录入
        /// </summary>
        public const string SC_YearRateInput = "SC_YearRateInput";

        /// <summary>
        /// 计息单计息类型
        /// </summary>
        public const string SC_InterestObject = "SC_InterestObject";

        /// <summary>
        /// 计息单
        /// </summary>
        public const string SC_Interest = "SC_Interest";
        /// <summary>
        /// 资金管理-参数设置
        /// </summary>
        public const string SC_SystemParameter = "SC_SystemParameter";
        #endregion

        #region 结算管理

        #region 结算利率
        /// <summary>
        /// 基础利率
        /// </summary>
        public const string SC_BaseRate = "SC_BaseRate";

        /// <summary>
        /// 利率方案
        /// </summary>
        public const string SC_RateScheme = "SC_RateScheme";
        #endregion

        #region 计(预)付息单
        /// <summary>
        /// 计(预)付息单
        /// </summary>
        public const string SC_RecSettleBill = "SC_RECEIVESETTLEBILL";

        /// <summary>
        /// 计(预)付息单
        /// </summary>
        public const string SC_PAYSETTLEBILL = "SC_PAYSETTLEBILL";

        /// <summary>
        /// 计息记录
        /// </summary>
        public const string SC_BorrowInterest = "SC_BorrowInterest";

        /// <summary>
        /// 计提利息单
        /// </summary>
        public const string SC_AccruedInterest = "SC_AccruedInterest";

        /// <summary>
        /// 利息关联付款单
        /// </summary>
        public const string SC_LINKPAYBILL = "SC_LINKPAYBILL";
        #endregion

        #region 付息单
        /// <summary>
        /// 付息单
        /// </summary>
        public const string SC_FUNSINTEREST = "SC_FUNSINTEREST";
        #endregion

        #endregion
        #region 资金管理
        /// <summary>
        /// 参数
        /// </summary>
        public const string TM_SystemParameter = "TM_SystemParameter";
        #endregion

        #region 组织

        /// <summary>
        /// 组织
        /// </summary>
        public const string ORG_Organizations = "ORG_Organizations";

        /// <summary>
        /// 财务组织（组织的父类单据标识-org.core里的orgs单据标识会报错，故新建对象单据标识）
        /// </summary>
        public const string ORG_OrganizationsForSelect = "ORG_OrganizationsForSelect";

        #endregion
        #region 公共单据类型参数
        /// <summary>
        /// 按分录引用单据类型参数
        /// </summary>
        public const string BOS_BillUserParameter = "BOS_BillUserParameter";
        #endregion


        /// <summary>
        /// 费用分摊标识
        /// </summary>
        public const string HR_PA_FeeAllocate = "HR_PA_FeeAllocate";
    }
}
