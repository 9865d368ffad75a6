/*
 * Defines a catalogue of string constants that other code can reference instead of spelling out
 * table names as literals. The constants are grouped by the second segment of their names, such as
 * CN, CA, CB, FA, GL, HS and AP, and some groups sit inside regions. There is no logic, no shared
 * mutable state and no required call order. Every member is a compile-time constant whose value is
 * fixed when the referencing code is built.
 */
namespace IxbeNo.FIN.Core.Const
{
    /// <summary>
    /// The class holds only const fields, and C# treats those as static, so callers read them as
    /// TempTableConst.Name without creating an instance. Const values are copied into every
    /// assembly that uses them at build time, so changing a value here has no effect on
    /// already-built dependents until they are recompiled. Identifiers that differ only in letter
    /// case are separate members. The compiler does not require values to be unique:
    /// TM_HS_ACCTRANGEFORINIT and TM_HS_AcctRangeForInit both yield "TM_HS_AcctRangeForInit". Many
    /// values also differ in case from their identifiers, for example TM_CN_BANKBALANCE gives
    /// "TM_CN_BankBalance", so callers should use the constant rather than retyping its name.
    /// </summary>
    public class TempTableConst
    {
        /// <summary> 毛利润分析表明细临时表</summary>>
        public const string TM_IV_JXDETAILRPT_DTL = "TM_IV_JXDETAILRPT_DTL";
        /// <summary> 毛利润分析表汇总临时表</summary>>
        public const string TM_IV_JXDETAILRPT_SUM = "TM_IV_JXDETAILRPT_SUM";
        /// <summary> 来源单据明细</summary>
        public const string TM_IV_SOURCEOPENINFO = "TM_IV_SOURCEOPENINFO";
        /// <summary> 收款情况报表临时表</summary>
        public const string TM_CN_BILLRECREPORT = "TM_CN_BILLRECREPORT";

        /// <summary> 银行存款临时表业务名称</summary>
        public const string TM_CN_BANKBALANCE = "TM_CN_BankBalance";

        /// <summary> 银行销账辅助表业务名称</summary>
        public const string TM_CN_BANKACNTCHECK = "TM_CN_BankAcntCheck";

        /// <summary> 银行流水余额表业务名称</summary>
        public const string TM_CN_ENTBANKSUM = "TM_CN_EntBankSum";

        /// <summary> 交易明细表业务名称 </summary>
        public const string TM_CN_DETAILREPORTBASE = "TM_CN_DetailReportBase";

        /// <summary> 交易明细序时簿业务名称 </summary>
        public const string TM_CN_DETAILSEQREPORTBASE = "TM_CN_DetailSeqReportBase";

        /// <summary> 交易日报表业务名称 </summary>
        public const string TM_CN_DAILYREPORTBASE = "TM_CN_DailyReportBase";

        /// <summary> 余额调节表资金账户期末余额 </summary>
        public const string TM_CN_INNERACCOUNTENDAMOUNT = "TM_CN_InnerAccountEndAmount";

        /// <summary> 余额调节表资金账户期初余额 </summary>
        public const string TM_CN_INNERBALFORPAYORG = "TM_CN_InnerBalForPayOrg";

        /// <summary> 往来对账表内部账户余额 </summary>
        public const string TM_CN_ENDINNERBANK = "TM_CN_EndInnerBank";

        /// <summary> 计算是否有未完结或者未关闭状态的单据使用 </summary>
        public const string TM_CN_ORGFORINITORCLOSE = "TM_CN_OrgForInitOrClose";

        /// <summary> 计算是否有未完结或者未关闭状态的单据使用 </summary>
        public const string TM_CN_AMOUNTFORCLOSEUNCLOSE = "TM_CN_AmountForCloseUnClose";

        /// <summary> 银行交易业务表单列表</summary>
        public const string TM_CN_BANKTRANSBILLDATA = "TM_CN_BankTransBillData";

        /// <summary> 款项结算报表临时表</summary>
        public const string TM_CN_BILLRECEXCREPORT = "TM_CN_BILLRECEXCREPORT";

        /// <summary> 资金分析,待分析银行对账单 </summary>
        public const string TM_CN_FinalReconReport = "TM_CN_FinalReconReport";

        /// <summary> 银企对账,银行对账表业务名称</summary>
        public const string TM_CN_BANKCASHFLOW = "TM_CN_BANKCASHFLOW";

        /// <summary> 资金重支预警单,业务关系 </summary>
        public const string TM_CN_DOUBLEPAYWARNING = "TM_CN_DOUBLEPAYWARNING";

        /// <summary> 资金调拨单生成还款单,临时表 </summary>
        public const string TM_CN_FUNDSTRANSFERREPAY = "TM_CN_FUNDSTRANSFERREPAY";

        #region 工作台

        /// <summary> 银行存款工作台 - 银行账审明细表</summary>
        public const string TM_WB_BANKDETAIL = "TM_WB_BankDetail";

        #endregion

        /// <summary>临时表</summary>
        public const string TM_CA_ROLLUPMATERIAL = "TM_CA_ROLLUPMATERIAL";
        /// <summary>临时表</summary>
        public const string TM_CA_ROLLUPBOMFORWARD = "TM_CA_ROLLUPBOMFORWARD";
        /// <summary>临时表</summary>
        public const string TM_CA_ROLLUPBOMFORWARDMAT = "TM_CA_ROLLUPBOMFORWARDMAT";
        /// <summary>临时表</summary>
        public const string TM_CA_ROLLUPJOINTPRODUCT = "TM_CA_ROLLUPJOINTPRODUCT";
        /// <summary>临时表</summary>
        public const string TM_CA_ROLLUPBOMBACKWARD = "TM_CA_ROLLUPBOMBACKWARD";
        /// <summary>临时表</summary>
        public const string TM_CA_ROLLUPDIMCOUNT = "TM_CA_ROLLUPDIMCOUNT";
        /// <summary>临时表</summary>
        public const string TM_CA_ROLLUPACCTGORG = "TM_CA_ROLLUPACCTGORG";
        /// <summary>临时表</summary>
        public const string TM_CA_PRODUCTPERSTDCOSTDIFF = "TM_CA_PRODUCTPERSTDCOSTDIFF";
        /// <summary>临时表</summary>
        public const string TM_CA_PRODUCTSTDCOSTRPT = "TM_CA_PRODUCTSTDCOSTRPT";
        /// <summary>临时表</summary>
        public const string TM_CA_PROREALCOSTWHCQ = "TM_CA_PROREALCOSTWHCQ";
        /// <summary>临时表</summary>
        public const string TM_CA_PROREALCOSTMATCQ = "TM_CA_PROREALCOSTMATCQ";

        /// <summary>成本核算单取数临时表</summary>
        public const string TM_CB_COSTCALBILLGETDATA = "TM_CB_COSTCALBILLGETDATA";
        /// <summary>临时表</summary>
        public const string TM_CB_PROORDERTYPE = "TM_CB_PROORDERTYPE";
        /// <summary>临时表</summary>
        public const string TM_CB_INITPROORDER = "TM_CB_INITPROORDER";
        /// <summary>临时表</summary>
        public const string TM_CB_RESTOREPRODUCTGROUP = "TM_CB_RESTOREPRODUCTGROUP";
        /// <summary>临时表</summary>
        public const string TM_CB_MATLEVELCALBOM = "TM_CB_MATLEVELCALBOM";
        /// <summary>临时表</summary>
        public const string TM_CB_EXPCOLLALLOCATED = "TM_CB_EXPCOLLALLOCATED";
        /// <summary>临时表</summary>
        public const string TM_CB_EXPCOLLIMPBILLDATA = "TM_CB_EXPCOLLIMPBILLDATA";
        /// <summary>临时表</summary>
        public const string TM_CB_EXPCOLLIMPRESULT = "TM_CB_EXPCOLLIMPRESULT";
        /// <summary>临时表</summary>
        public const string TM_CB_EXPCOLLIMPBILLNODATA = "TM_CB_EXPCOLLIMPBILLNODATA";
        /// <summary>临时表</summary>
        public const string TM_CB_EXPENSEALLOPROORDER = "TM_CB_EXPENSEALLOPROORDER";
        /// <summary>临时表</summary>
        public const string TM_CB_EXPENSEALLOSEND = "TM_CB_EXPENSEALLOSEND";
        /// <summary>临时表</summary>
        public const string TM_CB_EXPENSEALLOREC = "TM_CB_EXPENSEALLOREC";
        /// <summary>临时表</summary>
        public const string TM_CB_COSTALLOSEND = "TM_CB_COSTALLOSEND";
        /// <summary>临时表</summary>
        public const string TM_CB_COSTALLOSENDEXPENSE = "TM_CB_COSTALLOSENDEXPENSE";
        /// <summary>临时表</summary>
        public const string TM_CB_COSTALLOREC = "TM_CB_COSTALLOREC";
        /// <summary>临时表</summary>
        public const string TM_CB_COSTALLORECEXPENSE = "TM_CB_COSTALLORECEXPENSE";
        /// <summary>临时表</summary>
        public const string TM_CB_COSTALLOSENDUPDATE = "TM_CB_COSTALLOSENDUPDATE";
        /// <summary>临时表</summary>
        public const string TM_CB_COSTALLOSENDUPDATEEXP = "TM_CB_COSTALLOSENDUPDATEEXP";
        /// <summary>临时表</summary>
        public const string TM_CB_COSTALLORECUPDATE = "TM_CB_COSTALLORECUPDATE";
        /// <summary>临时表</summary>
        public const string TM_CB_COSTALLORECUPDATEEXP = "TM_CB_COSTALLORECUPDATEEXP";
        /// <summary>临时表</summary>
        public const string TM_CB_MANUALCOSTWEIGHTSEND = "TM_CB_MANUALCOSTWEIGHTSEND";
        /// <summary>临时表</summary>
        public const string TM_CB_MANUALCOSTWEIGHTREC = "TM_CB_MANUALCOSTWEIGHTREC";
        /// <summary>临时表</summary>
        public const string TM_CB_MANUALEXPWEIGHTSEND = "TM_CB_MANUALEXPWEIGHTSEND";
        /// <summary>临时表</summary>
        public const string TM_CB_MANUALEXPWEIGHTREC = "TM_CB_MANUALEXPWEIGHTREC";
        /// <summary>临时表</summary>
        public const string TM_CB_PROPERREALCOSTDIFF     = "TM_CB_PROPERREALCOSTDIFF";
        /// <summary>临时表</summary>
        public const string TM_CB_CURRDIFFWORKHOUR       = "TM_CB_CURRDIFFWORKHOUR";
        /// <summary>临时表</summary>
        public const string TM_CB_MATERIALUSED           = "TM_CB_MATERIALUSED";
        /// <summary>临时表</summary>
        public const string TM_CB_PRORESTORECOSTDIFF     = "TM_CB_PRORESTORECOSTDIFF";
        /// <summary>临时表</summary>
        public const string TM_CB_RESTORECURRDIFFWORKHOUR= "TM_CB_RESTORECURRDIFFWORKHOUR";
        /// <summary>临时表</summary>
        public const string TM_CB_RESTOREMATERIALUSED    = "TM_CB_RESTOREMATERIALUSED";
        /// <summary>临时表</summary>
        public const string TM_CB_PRODIMPROFITRPT    = "TM_CB_PRODIMPROFITRPT";
        /// <summary>临时表</summary>
        public const string TM_CB_SALESPROFITRPT    = "TM_CB_SALESPROFITRPT";
        /// <summary>临时表</summary>
        public const string TM_CB_SALESPROFITRPTSOR    = "TM_CB_SALESPROFITRPTSOR";
        /// <summary>临时表</summary>
        public const string TM_CB_OUTSRCEXPENSERPT    = "TM_CB_OUTSRCEXPENSERPT";
        /// <summary>临时表</summary>
        public const string TM_CB_ORDERCOSTTRACKRPT    = "TM_CB_ORDERCOSTTRACKRPT";
        /// <summary>临时表</summary>
        public const string TM_CB_NONMATCRESULTRPTBYCC    = "TM_CB_NONMATCRESULTRPTBYCC";
        /// <summary>临时表</summary>
        public const string TM_CB_NONMATCRESULTRPTBYNCC    = "TM_CB_NONMATCRESULTRPTBYNCC";
        /// <summary>临时表</summary>
        public const string TM_CB_COSTCALBILLRPT    = "TM_CB_COSTCALBILLRPT";
        /// <summary>临时表</summary>
        public const string TM_CB_CLASSALLOCSTDSETRPT    = "TM_CB_CLASSALLOCSTDSETRPT";
        /// <summary>临时表</summary>
        public const string TM_CB_BYPRDCOSTSYSIMPORT    = "TM_CB_BYPRDCOSTSYSIMPORT";
        /// <summary>临时表</summary>
        public const string TM_CB_ENGBOMRELPRD    = "TM_CB_ENGBOMRELPRD";
        /// <summary>临时表</summary>
        public const string TM_CB_ENGBOMMAINPRD = "TM_CB_ENGBOMMAINPRD";
        /// <summary>临时表</summary>
        public const string TM_CB_SECORDPRD = "TM_CB_SECORDPRD";
        /// <summary>临时表</summary>
        public const string TM_CB_MATERIALTAXRATE = "TM_CB_MATERIALTAXRATE";
        /// <summary>临时表</summary>
        public const string TM_CB_INITPRDSYSIMPORT = "TM_CB_INITPRDSYSIMPORT";
        /// <summary>临时表</summary>
        public const string TM_CB_WIPDATAENTRY = "TM_CB_WIPDATAENTRY";
        /// <summary>临时表</summary>
        public const string TM_CB_EXPENSEALLOCATIONCHECK = "TM_CB_ExpenseAllocationCheck";
        /// <summary>临时表</summary>
        public const string TM_CB_INITADJPRODUCT = "TM_CB_INITADJPRODUCT";
        /// <summary>临时表</summary>
        public const string TM_CB_INITADJPRODUCTEXP = "TM_CB_INITADJPRODUCTEXP";
        /// <summary>临时表</summary>
        public const string TM_CB_INITADJMAT = "TM_CB_INITADJMAT";
        /// <summary>临时表</summary>
        public const string TM_CB_INITADJMATEXP = "TM_CB_INITADJMATEXP";
        /// <summary>临时表</summary>
        public const string TM_CB_RESTORECCPRODUCT = "TM_CB_RESTORECCPRODUCT";
        /// <summary>临时表</summary>
        public const string TM_CB_RESTORECCPRODUCTRECUR = "TM_CB_RESTORECCPRODUCTRECUR";
        /// <summary>临时表</summary>
        public const string TM_CB_PRORESTORECALDATA = "TM_CB_PRORESTORECALDATA";
        /// <summary>临时表</summary>
        public const string TM_CB_RESTCALPRODUCTRANGE = "TM_CB_RESTCALPRODUCTRANGE";
        /// <summary>临时表</summary>
        public const string TM_CB_SFCINOUTPUTBILL = "TM_CB_SFCINOUTPUTBILL";
        /// <summary>临时表:生产用料变更单数据</summary>
        public const string TM_CB_BILLMATERIALDATA = "TM_CB_BILLMATERIALDATA";

        /// <summary>临时表 生成新主键ID 8041 固定资产临时表名定义</summary>
        public const string TM_FIN_PRIMARYKEY = "TM_FIN_PRIMARYKEY";

        /// <summary>ACCT_OrgInfo </summary>
        public const string TM_ORG_OrgInfo = "TM_ORG_OrgInfo";

        /// <summary>FA_ASSETSYSTEMPROFILE</summary>
        public const string TM_FA_ASSETSYSTEMPROFILE = "TM_FA_ASSETSYSTEMPROFILE";

        /// <summary>V_ACCT_FA_ORGANDPROLICY</summary>
        public const string TM_FA_ASSETORGANDPROLICY = "TM_FA_ASSETORGANDPROLICY";

        /// <summary>FA_PREONEALTERCARDDATE</summary>
        public const string TM_FA_PREONEALTERCARDDATE = "TM_FA_PREONEALTERCARDDATE";

        /// <summary>由导出折旧明细表使用 TEMPASSETDEPR</summary>
        public const string TM_FA_ASSERTDEPR = "TM_FA_ASSERTDEPR";

        /// <summary>TM_FA_CARDCHECKTABLE</summary>
        public const string TM_FA_CARDCHECKTABLE = "TM_FA_CARDCHECKTABLE";

        /// <summary>TM_FA_PLOICYTEMPTABLE</summary>
        public const string TM_FA_PLOICYTEMPTABLE = "TM_FA_PLOICYTEMPTABLE";

        /// <summary>TM_FA_BALANCETEMPTABLE</summary>
        public const string TM_FA_BALANCETEMPTABLE = "TM_FA_BALANCETEMPTABLE";

        /// <summary>TM_FA_ACCTDEPREXCEPTION</summary>
        public const string TM_FA_ACCTDEPREXCEPTION = "TM_FA_ACCTDEPREXCEPTION";

        /// <summary>TM_FA_DEPRADJUSTPERIOD</summary>
        public const string TM_FA_DEPRADJUSTPERIOD = "TM_FA_DEPRADJUSTPERIOD";

        /// <summary>TM_FA_DEPRADJUSTENTRY</summary>
        public const string TM_FA_DEPRADJUSTENTRY = "TM_FA_DEPRADJUSTENTRY";

        /// <summary>TM_FA_ASSERTDEPRENTRY</summary>
        public const string TM_FA_ASSERTDEPRENTRY = "TM_FA_ASSERTDEPRENTRY";

        /// <summary>TM_FA_ASSERTDEPRENTRMUL</summary>
        public const string TM_FA_ASSERTDEPRENTRMUL = "TM_FA_ASSERTDEPRENTRMUL";

        /// <summary>TM_FA_ASSERTDEPRDETAIL</summary>
        public const string TM_FA_ASSERTDEPRDETAIL = "TM_FA_ASSERTDEPRDETAIL";

        /// <summary>TM_FA_ACCTPOLICY</summary>
        public const string TM_FA_ACCTPOLICY = "TM_FA_ACCTPOLICY";

        /// <summary>TM_FA_ASSETANDALTERID </summary>
        public const string TM_FA_ASSETANDALTERID = "TM_FA_ASSETANDALTERID";

        /// <summary>TM_FA_CARDPOLICY</summary>
        public const string TM_FA_CARDPOLICY = "TM_FA_CARDPOLICY";
        #region 总账
        /// <summary>
        /// The value has no underscore between FOREIGN and CURRENCY, while the identifier has one.
        /// A string built from the identifier's spelling would therefore be
        /// "TM_GL_FOREIGN_CURRENCYID", which does not equal this constant's value,
        /// "TM_GL_FOREIGNCURRENCYID".
        /// </summary>
        public const string TM_GL_FOREIGN_CURRENCYID = "TM_GL_FOREIGNCURRENCYID";
        /// <summary>TM_GL_CASHFLOWINITBALANCE</summary>
        public const string TM_GL_CASHFLOWINITBALANCE = "TM_GL_CASHFLOWINITBALANCE";
        /// <summary>(分录行借方)临时表</summary>
        public const string TM_GL_VOUCHERENTRYSPLITCREDIT = "TM_GL_VOUCHERENTRYSPLITCREDIT";

        /// <summary>(分录行贷方)临时表</summary>
        public const string TM_GL_VOUCHERENTRYSPLITDEBIT = "TM_GL_VOUCHERENTRYSPLITDEBIT";

        /// <summary>凭证录入拆分科目临时表</summary>
        public const string TM_GL_VOUCHERSPLITACCOUNT = "TM_GL_VOUCHERSPLITACCOUNT";

        /// <summary>会计期间临时表(业务名称)</summary>
        public const string TM_GL_VOUCHERYEARPERIOD = "TM_GL_VOUCHERYEARPERIOD";

        /// <summary>出纳复核临时表</summary>
        public const string TM_GL_CASHIERRECHECKVOUCHER = "TM_GL_CASHIERRECHECKVOUCHER";

        /// <summary>保存结转损益设置</summary>
        public const string TM_GL_SAVEACCTPROFITSETTING = "TM_GL_SAVEACCTPROFITSETTING";

        /// <summary>FTBL_VchFilterAll</summary>
        public const string TM_GL_VOUCHERRANGEALL = "TM_GL_VOUCHERRANGEALL";

        /// <summary>FTBL_VchFilterSort</summary>
        public const string TM_GL_VOUCHERRANGESORT = "TM_GL_VOUCHERRANGESORT";

        /// <summary>FTBL_VchFilterNoSort</summary>
        public const string TM_GL_VOUCHERRANGENOSORT = "TM_GL_VOUCHERRANGENOSORT";

        /// <summary>FTBL_VchFilterNewUse</summary>
        public const string TM_GL_VOUCHERRANGENEWUSE = "TM_GL_VOUCHERRANGENEWUSE";

        /// <summary>FTBL_GetVoucherReport</summary>
        public const string TM_GL_GETVOUCHERREPORT = "TM_GL_GETVOUCHERREPORT";

        /// <summary>TM_GL_ACCOUNTBALANCE</summary>
        public const string TM_GL_ACCOUNTBALANCE = "TM_GL_ACCOUNTBALANCE";

        /// <summary>FTBL_ClearBill</summary>
        public const string TM_GL_VOUCHERCLEARBILL = "TM_GL_VOUCHERCLEARBILL";

        /// <summary>临时表:批量删除临时表</summary>
        public const string TM_GL_INVALIDVOUCHERIDS = "TM_GL_INVALIDVOUCHERIDS";

        /// <summary>临时表:凭证生成过渡临时表</summary>
        public const string TM_GL_VOUCHERGROUPNO = "TM_GL_VOUCHERGROUPNO";

        /// <summary>临时表:查询过账凭证临时表,延续现有 </summary>
        public const string TM_GL_PostVoucherID = "TM_GL_POSTVOUCHERID";
        
        /// <summary>临时表:凭证生成子表过渡临时表</summary>
        public const string TM_GL_SUBVOUCHERGROUPNO = "TM_GL_SUBVOUCHERGROUPNO";

        /// <summary>临时表:凭证生成产品查询</summary>
        public const string TM_GL_VOUCHERPRODUCESEARCH = "TM_GL_VOUCHERPRODUCESEARCH";

        /// <summary>临时表:凭证生成产品数据存储</summary>
        public const string TM_GL_VOUCHERPRODUCERESULT = "TM_GL_VOUCHERPRODUCERESULT";

        /// <summary>临时表:凭证生成,单据临时表,延续现有说明 </summary>
        public const string TM_GL_VOUCHERPRODUCEBILL = "TM_GL_VOUCHERPRODUCEBILL";

        /// <summary>临时表:科目余额表核算项目因子表 TM_GL_ACCOUNTITEMBALANCE</summary>
        public const string TM_GL_ACCOUNTITEMBALANCE = "TM_GL_ACCOUNTITEMBALANCE";

        /// <summary>临时表：临时表保存辅助账信息(TM_GL_ACCOUNTITEMUSEDFLEX)</summary>
        public const string TM_GL_ACCOUNTITEMUSEDFLEX = "TM_GL_ACCOUNTITEMUSEDFLEX";

        /// <summary>临时表：生成凭证使用 TM_GL_VOUCHERCASHFLOWDATA</summary>
        public const string TM_GL_VOUCHERCASHFLOWDATA = "TM_GL_VOUCHERCASHFLOWDATA";

        /// <summary>临时表:生成凭证过滤数据 TM_GL_VOUCHERCASHFLOWFILTER</summary>
        public const string TM_GL_VOUCHERCASHFLOWFILTER = "TM_GL_VOUCHERCASHFLOWFILTER";

        /// <summary>临时表：导入会计科目初始化数据使用</summary>
        public const string TM_GL_INITEACCOUNTIMPORT = "TM_GL_INITEACCOUNTIMPORT";

        /// <summary>XT_TubleName BOS帐套初始化中使用的临时表写成 TM_GL_VoucherData</summary>
        public const string TM_GL_VoucherData = "TM_GL_VoucherData";

        /// <summary>XT_TubleName BOS帐套初始化中使用的临时表写成 TM_GL_SumVoucherData</summary>
        public const string TM_GL_SumVoucherData = "TM_GL_SumVoucherData";

        /// <summary>XT_TubleName BOS帐套初始化中使用的临时表写成 TM_GL_OrderVoucherData</summary>
        public const string TM_GL_OrderVoucherData = "TM_GL_OrderVoucherData";

        /// <summary>TM_GL_VOUCHERINVALID</summary>
        public const string TM_GL_VOUCHERINVALID = "TM_GL_VOUCHERINVALID";

        /// <summary>临时表:期初余额试算平衡临时表名(不在替换范围):(科目余额+核算项目余额+辅助账余额)</summary>
        public const string TM_GL_INITEBALANCEPROFIT = "TM_GL_INITEBALANCEPROFIT";

        /// <summary>临时表:科目余额表查询核算维度ID </summary>
        public const string TM_GL_DETAILID = "TM_GL_DETAILID";

        /// <summary>临时表:id,保存的科目此段更改,延续现有代码语法</summary>
        public const string TM_GL_SAVEBALANCEPROFIT = "TM_GL_SAVEBALANCEPROFIT";

        /// <summary>临时表:凭证临时表,暂时保存期初余额核算项目余额发生额</summary>
        public const string TM_GL_VcHGroupDetail = "TM_GL_VcHGroupDetail";

        /// <summary>临时表:数据表单ID,保存数据表单ID </summary>
        public const string TM_GL_BillDataID = "TM_GL_BillDataID";

        /// <summary>临时表:期初余额试算平衡临时表,保存科目余额和核算项目余额,暂时不用改</summary>
        public const string TM_GL_BALANCEPROFIT = "TM_GL_BALANCEPROFIT";

        /// <summary>临时表:期初余额试算平衡临时表名(不在替换范围):保存期初余额</summary>
        public const string TM_GL_BALANCE = "TM_GL_BALANCE";

        /// <summary>临时表:科目余额表试算平衡临时信息表</summary>
        public const string TM_GL_TrialBalance = "TM_GL_TrialBalance";

        /// <summary>临时表：凭证过滤后的临时表</summary>
        public const string TM_GL_VoucherEntry = "TM_GL_VoucherEntry";

        /// <summary>临时表：起始日期余额 StartOrEndDateBalance</summary>
        public const string TM_GL_StartOrEndDateBalance = "TM_GL_StartOrEndDateBalance";

        /// <summary>临时表：明细账临时数据表(凭证查询明细账界面的中间数据表)分页中使用</summary>
        public const string TM_GL_VoucherPag = "TM_GL_VoucherPag";

        /// <summary>临时表:总账凭证表头,延续现有代码,不修改</summary>
        public const string TM_GL_EXPLANVOUCHERENTRY = "TM_GL_EXPLANVOUCHERENTRY";

        /// <summary>临时表：凭证过滤后的临时表</summary>
        public const string TM_GL_VCHENTRYCOUNT = "TM_GL_VCHENTRYCOUNT";

        /// <summary>对方科目临时表:对方科目临时表，保存对方科目信息</summary>
        public const string TM_GL_OTHERSIDEENTRYINFOR = "TM_GL_OTHERSIDEENTRYINFOR";

        /// <summary>临时表:对方科目数据表，延续现有语法，不改动</summary>
        public const string TM_GL_OTHERSIDEINFOR = "TM_GL_OTHERSIDEINFOR";

        /// <summary>临时表:对方科目临时表</summary>
        public const string TM_GL_TEMPTBLSIDEINFOR = "TM_GL_TEMPTBLSIDEINFOR";

        /// <summary>临时表:数据表单信息，延续现有语法，不改动</summary>
        public const string TM_GL_BILLDATAINFOR = "TM_GL_BILLDATAINFOR";

        /// <summary>临时表:临时表中间表</summary>
        public const string TM_GL_TRANSTEMPTABLE = "TM_GL_TRANSTEMPTABLE";

        /// <summary>临时表:反写PK,临时表中间表</summary>
        public const string TM_GL_TEMPTABLERESULT = "TM_GL_TEMPTABLERESULT";

        /// <summary>临时表：总账凭证汇总分录</summary>
        public const string TM_GL_SUMPRINTVOUCHERENTRY = "TM_GL_SUMPRINTVOUCHERENTRY";

        /// <summary>TM_GL_SEQLIST</summary>
        public const string TM_GL_SEQLIST = "TM_GL_SEQLIST";

        /// <summary>临时表:得到总账凭证断号的临时表，凭证汇总列表界面使用</summary>
        public const string TM_GL_BROKENVCHGROUPNO = "TM_GL_BROKENVCHGROUPNO";

        /// <summary>临时表:得到总账凭证断号的号段，凭证汇总列表界面使用</summary>
        public const string TM_GL__BROKENVCHNO = "TM_GL_BROKENVCHNO";

        /// <summary>临时表:重排临时表</summary>
        public const string TM_GL_ORDERVCHGROUPNO = "TM_GL_ORDERVCHGROUPNO";

        /// <summary>临时表:临时表凭证组号GROUPNO</summary>
        public const string TM_GL_VOUCHERGROUPNOLIST = "TM_GL_VOUCHERGROUPNOLIST";

        /// <summary>临时查询表，保存新的分录顺序表</summary>
        public const string TM_GL_VOUCHERSEQGROUPNO = "TM_GL_VOUCHERSEQGROUPNO";

        /// <summary>临时表:临时表，保存选中的单据顺序，顺序上在使用</summary>
        public const string TM_GL_VCHNOUSEGROUPNO = "TM_GL_VCHNOUSEGROUPNO";

        /// <summary>临时表:过账临时表</summary>
        public const string TM_GL_POSTBALANCEITEM = "TM_GL_POSTBALANCEITEM";

        /// <summary>临时表:总账凭证上一个表结构</summary>
        public const string TM_GL_VOUCHERPOST = "TM_GL_VOUCHERPOST";

        /// <summary>临时表:总账凭证分录</summary>
        public const string TM_GL_VOUCHERPOSTENTRY = "TM_GL_VOUCHERPOSTENTRY";

        /// <summary>临时表:计算过账余额表中间表</summary>
        public const string TM_GL_VOUCHERPOSTBALANCE = "TM_GL_VOUCHERPOSTBALANCE";

        /// <summary>临时表:计算过账余额表中间表</summary>
        public const string TM_GL_VOUCHERPOSTPROFIT = "TM_GL_VOUCHERPOSTPROFIT";

        /// <summary>临时表:虚拟过账余额临时表TM_GL_VIRTUALPOSTBALANCE</summary>
        public const string TM_GL_VIRTUALPOSTBALANCE = "TM_GL_VIRTUALPOSTBALANCE";

        /// <summary>临时表：现金流量临时表</summary>
        public const string TM_GL_CASHFLOWBALDATA = "TM_GL_CASHFLOWBALDATA";

        /// <summary>临时表：现金流量明细表</summary>
        public const string TM_GL_CASHFLOWBALDETAILDATA = "TM_GL_CASHFLOWBALDETAILDATA";

        /// <summary>临时表:数量金额凭证余额表TM_GL_VOUCHERBALANCE</summary>
        public const string TM_GL_VOUCHERBALANCE = "TM_GL_VOUCHERBALANCE";

        /// <summary>临时表:实现明细化帐表数量金额账</summary>
        public const string TM_GL_VoucherDetailData = "TM_GL_VoucherDetailData";

        /// <summary>临时表:实现明细化帐表数量金额账</summary>
        public const string TM_GL_QTYVOUCHERDETAILDATA = "TM_GL_QTYVOUCHERDETAILDATA";

        /// <summary>实现明细化帐表的临时表</summary>
        public const string TM_GL_BalanceFor = "TM_GL_BalanceFor";

        /// <summary>临时表：Dimensionid临时表</summary>
        public const string TM_GL_DimensionID = "TM_GL_DimensionID";

        /// <summary>AccountDataForPag</summary>
        public const string TM_GL_AccountDataForPag = "TM_GL_AccountDataForPag";

        /// <summary> TM_GL_AcctDataForPag, </summary>
        public const string TM_GL_AcctDataForPag = "TM_GL_AcctDataForPag";

        /// <summary>临时表:辅助账明细数据</summary>
        public const string TM_GL_FLEXITEMDETAIL = "TM_GL_FLEXITEMDETAIL";
        
        /// <summary>临时表:科目结账表,结账报告数据 TM_GL_CLOSINGACCOUNTREPORT</summary>
        public const string TM_GL_CLOSINGACCOUNTREPORT = "TM_GL_CLOSINGACCOUNTREPORT";

        /// <summary>INTO TM_GL_DimensionIDs</summary>
        public const string TM_GL_DimensionIDs = "TM_GL_DimensionIDs";

        /// <summary>TM_GL_AcctDataForPaging</summary>
        public const string TM_GL_AcctDataForPaging = "TM_GL_AcctDataForPaging";

        /// <summary>临时表：现金流量项目分配表</summary>
        public const string TM_GL_CASHFLOWALLOCATE = "TM_GL_CASHFLOWALLOCATE";

        /// <summary>临时表:TM_GL_BasicDetailID</summary>
        public const string TM_GL_BasicDetailID = "TM_GL_BasicDetailID";

        /// <summary>临时表:现金流量项目检查科目统计表SubItem</summary>
        public const string TM_GL_CASHFLOWCHECKSUBITEM = "TM_GL_CASHFLOWCHECKSUBITEM";

        /// <summary>临时表:凭证生成报告单</summary>
        public const string TM_GL_VOUCHERBUILDREPORT = "TM_GL_VOUCHERBUILDREPORT";

        /// <summary>临时表:凭证生成分录（总账业务处理生成凭证报告单）</summary>
        public const string TM_GL_VOUCHERBUILDREPORTENTRY = "TM_GL_VOUCHERBUILDREPORTENTRY";

        /// <summary>临时表:凭证生成顺序（总账业务处理生成凭证报告单）</summary>
        public const string TM_GL_VOUCHERBUILDENTRYSEQ = "TM_GL_VOUCHERBUILDENTRYSEQ";

        /// <summary>临时表:GL_MULTICOLUMNLEDGER</summary>
        public const string TM_GL_MULTICOLUMNLEDGER = "TM_GL_MULTICOLUMNLEDGER";

        /// <summary>临时表:TM_GL_BALANCEFROMVCHENTRY</summary>
        public const string TM_GL_BALANCEFROMVCHENTRY = "TM_GL_BALANCEFROMVCHENTRY";

        /// <summary>临时表:辅助账汇总表临时表</summary>
        public const string TM_GL_SUBLEDGERFORACCTITEMS = "TM_GL_SUBLEDGERFORACCTITEMS";

        /// <summary>临时表:辅助账汇总表,本期余额临时表</summary>
        public const string TM_GL_SUBLEDGEDEALENDBALANCE = "TM_GL_SUBLEDGEDEALENDBALANCE";

        /// <summary>临时表:TM_GL_AcctVchBalance</summary>
        public const string TM_GL_AcctVchBalance = "TM_GL_AcctVchBalance";

        /// <summary>临时表:TM_GL_ACCOUNTINFOMATION</summary>
        public const string TM_GL_ACCOUNTINFOMATION = "TM_GL_ACCOUNTINFOMATION";

        /// <summary>临时表:科目明细余额表 外币查询 TM_GL_ACCOUNTOFFOREIGNCY</summary>
        public const string TM_GL_ACCOUNTOFFOREIGNCY = "TM_GL_ACCOUNTOFFOREIGNCY";

        /// <summary>总账临时表:TM_GL_ACCOUTINITIALDATA</summary>
        public const string TM_GL_ACCOUTINITIALDATA = "TM_GL_ACCOUTINITIALDATA";

        /// <summary>临时表：期初余额查询 TM_GL_BALANCEINITIAL</summary>
        public const string TM_GL_BALANCEINITIAL = "TM_GL_BALANCEINITIAL";

        /// <summary>临时表:凭证附件编号  TM_GL_VchBillNos</summary>
        public const string TM_GL_VchBillNos = "TM_GL_VchBillNos";

        /// <summary>临时表:凭证余额转账,延续现有语法 TM_GL_GROUPAMOUNTBYACCTCY</summary>
        public const string TM_GL_GROUPAMOUNTBYACCTCY = "TM_GL_GROUPAMOUNTBYACCTCY";

        /// <summary>临时表:临时保存凭证,存平行记账的对方科目数据 TM_GL_SAVETEMPVCHENTRY</summary>
        public const string TM_GL_SAVETEMPVCHENTRY = "TM_GL_SAVETEMPVCHENTRY";

        /// <summary>TM_GL_DumplicateSideAccount</summary>
        public const string TM_GL_DUMPLICATESIDEACCOUNT = "TM_GL_DUMPLICATESIDEACCOUNT";

        /// <summary>临时表:TM_GL_AMOUNT</summary>
        public const string TM_GL_AMOUNT = "TM_GL_AMOUNT";

        /// <summary>临时表：凭证序时簿序列</summary>
        public const string TM_GL_VOUCHERSEQUENCE = "TM_GL_VOUCHERSEQUENCE";

        /// <summary>临时表:总账凭证表头TM_GL_MaxAmount</summary>
        public const string TM_GL_MaxAmount = "TM_GL_MaxAmount";

        /// <summary>临时表:总账凭证表头</summary>
        public const string TM_GL_VOUCHERHEADTABLE = "TM_GL_VOUCHERHEADTABLE";

        /// <summary>临时表:凭证ID</summary>
        public const string TM_GL_VoucherID = "TM_GL_VoucherID";

        /// <summary>临时表:凭证汇总列表顺序表</summary>
        public const string TM_GL_VchID = "TM_GL_VchID";

        /// <summary>临时表:凭证报告总账凭证表头 TM_GL_VOUCHERREPORTTABLE</summary>
        public const string TM_GL_VOUCHERREPORTTABLE = "TM_GL_VOUCHERREPORTTABLE";

        /// <summary>临时表:TM_GL_VchEntryData</summary>
        public const string TM_GL_VchEntryData = "TM_GL_VchEntryData";

        /// <summary>临时表:总账凭证分录</summary>
        public const string TM_GL_VOUCHERENTRYTABLE = "TM_GL_VOUCHERENTRYTABLE";

        /// <summary>临时表:凭证理序 TM_GL_VOUCHERSEQTABLE</summary>
        public const string TM_GL_VOUCHERSEQTABLE = "TM_GL_VOUCHERSEQTABLE";

        /// <summary>临时表:总账凭证表头更新表</summary>
        public const string TM_GL_VOUCHERUPDATETABLE = "TM_GL_VOUCHERUPDATETABLE";

        /// <summary>临时表：凭证摘要汇总 o TM_GL_VOUCHERUNIONEXPLANATION</summary>
        public const string TM_GL_VOUCHERUNIONEXPLANATION = "TM_GL_VOUCHERUNIONEXPLANATION";

        /// <summary>临时表:总账凭证表头COMPRESS_KNwof TM_GL_VOUCHERHEADUNION</summary>
        public const string TM_GL_VOUCHERHEADUNION = "TM_GL_VOUCHERHEADUNION";

        /// <summary>临时表:凭证组号</summary>
        public const string TM_GL_UPDATEVOUCHERGROUPNO = "TM_GL_UPDATEVOUCHERGROUPNO";

        /// <summary>临时表:凭证组号有序列表</summary>
        public const string TM_GL_VOUCHERGROUPSEQ = "TM_GL_VOUCHERGROUPSEQ";

        /// <summary>临时表:期初余额返回临时表名</summary>
        public const string TM_GL_IniAccBalance = "TM_GL_IniAccBalance";

        /// <summary>临时表:期初余额返回临时表名</summary>
        public const string TM_GL_IniAccBalance_Ret = "TM_GL_IniAccBalance_Ret";

        /// <summary>业务单据:经济业务事项报表</summary>
        public const string TM_GL_VchReport = "TM_GL_VchReport";

        /// <summary>临时表:临时表保存跟走凭证数据</summary>
        public const string TM_GL_RebuildVch = "TM_GL_RebuildVch";

        /// <summary>临时表：保存本位币多价格套账的临时表(新)(TM_GL_MULTIVOUCHERENTRY)</summary>
        public const string TM_GL_MULTIVOUCHERENTRY = "TM_GL_MULTIVOUCHERENTRY";

        /// <summary>临时表：保存本位币多价格套账导出的临时信息</summary>
        public const string TM_GL_MULTIEXPVOUCHERENTRY = "TM_GL_MULTIEXPVOUCHERENTRY";

        /// <summary>临时表:多主账簿保存期间(新)(TM_GL_MULTIGETYEARPERIOD)</summary>
        public const string TM_GL_MULTIGETYEARPERIOD = "TM_GL_MULTIGETYEARPERIOD";

        /// <summary>临时表:数量金额凭证明细账</summary>
        public const string TM_GL_VCHARRAVCHDATA = "TM_GL_VCHARRAVCHDATA";

        /// <summary>临时表</summary>
        public const string TM_GL_VCHARRASORT = "TM_GL_VCHARRASORT";

        /// <summary>临时表:数量金额凭证明细账</summary>
        public const string TM_GL_VCHARRAFINAL = "TM_GL_VCHARRAFINAL";

        /// <summary>临时表:TM_GL_CHECKINGACCOUNTDATA</summary>
        public const string TM_GL_CHECKINGACCOUNTDATA = "TM_GL_CHECKINGACCOUNTDATA";

        /// <summary>临时表:TM_GL_CHECKINGACCOUNTGL</summary>
        public const string TM_GL_CHECKINGACCOUNTGL = "TM_GL_CHECKINGACCOUNTGL";

        /// <summary>临时表:TM_GL_VOUCHERPOSTBALANCEQTY</summary>
        public const string TM_GL_VOUCHERPOSTBALANCEQTY = "TM_GL_VOUCHERPOSTBALANCEQTY";

        /// <summary>临时表:TM_GL_ALLOCATEEXCHANGE</summary>
        public const string TM_GL_ALLOCATEEXCHANGE = "TM_GL_ALLOCATEEXCHANGE";
        #endregion

        #region 存货核算

        /// <summary>删除凭证禁反写临时表名</summary>
        public const string TM_HS_ACCTGCONFIGANTIWRITE = "TM_HS_AcctgConfigAntiWrite";

        /// <summary>ACCTRANG</summary>
        public const string TM_HS_ACCTGRANGE = "TM_HS_ACCTGRANG";

        /// <summary>TM_HS_AcctRangeForInit</summary>
        public const string TM_HS_ACCTRANGEFORINIT = "TM_HS_AcctRangeForInit";

        /// <summary>临时表 TM_HS_MaterialInAcctgRange --临时表名</summary>
        public const string TM_HS_MATERIALINACCTGRANGE = "TM_HS_MaterialInAcctgRange";

        /// <summary>临时表 TM_HS_MasterlInAcctgRange --临时表名</summary>
        public const string TM_HS_MASTERLINACCTGRANGE = "TM_HS_MasterlInAcctgRange";

        /// <summary> 临时表 TM_HS_OutAcctgSeq -- 出库核算序时工作底表</summary>
        public const string TM_HS_OUTACCTGSEQ = "TM_HS_OutAcctgSeq";

        /// <summary>临时表 TM_HS_AcctgDimension --临时表名</summary>
        public const string TM_HS_ACCTGDIMENSION = "TM_HS_AcctgDimension";

        /// <summary>临时表 TM_HS_UpdatePreStockCost  </summary>
        public const string TM_HS_UPDATEPRESTOCKCOST = "TM_HS_UpdatePreStockCost";

        /// <summary>临时表 TM_HS_UpdatePreStockCostBak</summary>
        public const string TM_HS_UPDATEPRESTOCKCOSTBAK = "TM_HS_UpdatePreStockCostBak";

        /// <summary>临时表 TM_HS_OutStockAcctgData -- 出库核算临时表</summary>
        public const string TM_HS_OUTSTOCKACCTGDATA = "TM_HS_OutStockAcctgData";

        /// <summary>临时表 TM_HS_OutStockAcctgSeq -- 出库核算序时簿临时表 </summary>
        public const string TM_HS_OUTSTOCKACCTGSEQ = "TM_HS_OutStockAcctgSeq";

        /// <summary>临时表 TM_HS_AcctgOrgDetail --临时表名</summary>
        public const string TM_HS_ACCTGORGDETAIL = "TM_HS_AcctgOrgDetail";

        /// <summary>临时表 TM_HS_OwnerStockAcctgRange --临时表名</summary>
        public const string TM_HS_OWNERSTOCKACCTGRANGE = "TM_HS_OwnerStockAcctgRange";

        /// <summary>临时表 TM_HS_MaterialRange --物料</summary>
        public const string TM_HS_MATERIALRANGE = "TM_HS_MaterialRange";

        /// <summary>临时表 TM_HS_MaterialTable</summary>
        public const string TM_HS_MATERIALTABLE = "TM_HS_MaterialTable";

        /// <summary>临时表 TM_HS_MaterialType</summary>
        public const string TM_HS_MATERIALTYPE = "TM_HS_MaterialType";

        /// <summary>临时表 TM_HS_STORAGEACCTLIST</summary>
        public const string TM_HS_STORAGEACCTLIST = "TM_HS_STORAGEACCTLIST";

        /// <summary>临时表 TM_HS_TEMPORGCLOSEDATE </summary>
        public const string TM_HS_TEMPORGCLOSEDATE = "TM_HS_TEMPORGCLOSEDATE";

        /// <summary>临时表 TM_HS_ORGCLOSEPERIOD</summary>
        public const string TM_HS_ORGCLOSEPERIOD = "TM_HS_ORGCLOSEPERIOD";

        /// <summary>临时表 TM_HS_ORGCLOSEDATE</summary>
        public const string TM_HS_ORGCLOSEDATE = "TM_HS_ORGCLOSEDATE";

        /// <summary>TM_HS_MATEXPPRICE --临时表名</summary>
        public const string TM_HS_MATEXPPRICE = "TM_HS_MATEXPPRICE";

        /// <summary>TM_HS_CheckOutPeriod</summary>
        public const string TM_HS_CHECKOUTPERIOD = "TM_HS_CHECKOUTPERIOD";

        /// <summary>TM_HS_CheckOutCheckBill</summary>
        public const string TM_HS_CHECKOUTCHECKBILL = "TM_HS_CHECKOUTCHECKBILL";

        /// <summary>TM_HS_HOOKLOGYEARPERIOD</summary>
        public const string TM_HS_HOOKLOGYEARPERIOD = "TM_HS_HOOKLOGYEARPERIOD";

        /// <summary>TM_HS_ENDINITOUTSTOCKSEQ</summary>
        public const string TM_HS_ENDINITOUTSTOCKSEQ = "TM_HS_ENDINITOUTSTOCKSEQ";

        /// <summary>TM_HS_RangeCrossVail</summary>
        public const string TM_HS_RANGECROSSVAIL = "TM_HS_RANGECROSSVAIL";

        /// <summary>TM_HS_RangeRepeatVail</summary>
        public const string TM_HS_RANGEREPEATVAIL = "TM_HS_RANGEREPEATVAIL";

        /// <summary>TM_HS_MatChangeRange</summary>
        public const string TM_HS_MATCHANGERANGE = "TM_HS_MATCHANGERANGE";

        /// <summary>TM_HS_MatChangeMaster</summary>
        public const string TM_HS_MATCHANGEMASTER = "TM_HS_MATCHANGEMASTER";

        /// <summary>TM_HS_AcctgRange</summary>
        public const string TM_HS_AcctgRange = "TM_HS_AcctgRange";

        /// <summary>HS_StockInvForInit</summary>
        public const string TM_HS_StockInvForInit = "TM_HS_StockInvForInit";

        /// <summary>TM_HS_AcctRangeForInit</summary>
        public const string TM_HS_AcctRangeForInit = "TM_HS_AcctRangeForInit";

        /// <summary>TM_HS_HOOKRELATION</summary>
        public const string TM_HS_HookRelation = "TM_HS_HookRelation";

        /// <summary>TM_HS_HOOKPAYABLEBILL</summary>
        public const string TM_HS_HookPayableBill = "TM_HS_HookPayableBill";

        /// <summary>TM_HS_HOOKSTOCKBILL</summary>
        public const string TM_HS_HookStockBill = "TM_HS_HookStockBill";

        /// <summary>TM_HS_HOOKPAYBILLTOHOOK</summary>
        public const string TM_HS_HookPayBillToHook = "TM_HS_HookPayBillToHook";

        /// <summary>TM_HS_HOOKDIFFCAL</summary>
        public const string TM_HS_HookDiffCal = "TM_HS_HookDiffCal";

        /// <summary>TM_HS_CALSTOCKFORADJUST</summary>
        public const string TM_HS_CalStockForAdjust = "TM_HS_CalStockForAdjust";

        /// <summary>TM_HS_CALSTOCKFORPAYBILL</summary>
        public const string TM_HS_CalStockForPayBill = "TM_HS_CalStockForPayBill";

        /// <summary>TM_HS_CalStockForRelateAdj</summary>
        public const string TM_HS_CalStockForRelateAdj = "TM_HS_CalStockForRelateAdj";

        /// <summary>TM_HS_CalStockForStockData</summary>
        public const string TM_HS_CalStockForStockData = "TM_HS_CalStockForStockData";

        /// <summary>TM_HS_CalStockHookLog</summary>
        public const string TM_HS_CalStockHookLog = "TM_HS_CalStockHookLog";

        /// <summary>TM_HS_UpdateStockForFormula</summary>
        public const string TM_HS_UpdateStockForFormula = "TM_HS_UpdateStockForFormula";

        /// <summary>TM_HS_OTHERCALEXPENSEDATA</summary>
        public const string TM_HS_OtherCalExpenseData = "TM_HS_OtherCalExpenseData";

        /// <summary>TM_HS_OTHERCALEXPORT</summary>
        public const string TM_HS_OtherCalExport = "TM_HS_OtherCalExport";

        /// <summary>TM_HS_OTHERCALFORBILL</summary>
        public const string TM_HS_OtherCalForBill = "TM_HS_OtherCalForBill";

        /// <summary>TM_HS_OtherCalForMat</summary>
        public const string TM_HS_OtherCalForMat = "TM_HS_OtherCalForMat";

        /// <summary>TM_HS_OTHERCALWEIGHT</summary>
        public const string TM_HS_OtherCalWeight = "TM_HS_OtherCalWeight";

        /// <summary>TM_HS_OUTINBILLPRICE</summary>
        public const string TM_HS_OutInBillPrice = "TM_HS_OutInBillPrice";

        /// <summary>TM_HS_UPDATESETTLEAMOUNT</summary>
        public const string TM_HS_UPDATESETTLEAMOUNT = "TM_HS_UPDATESETTLEAMOUNT";

        /// <summary>TM_HS_UPDATERATEFORCAL</summary>
        public const string TM_HS_UPDATERATEFORCAL = "TM_HS_UPDATERATEFORCAL";

        /// <summary>TM_HS_UPDATESUMAMOUNTFORCAL</summary>
        public const string TM_HS_UPDATESUMAMOUNTFORCAL = "TM_HS_UPDATESUMAMOUNTFORCAL";

        /// <summary>TM_HS_BillReport</summary>
        public const string TM_HS_BillReport = "TM_HS_BillReport";

        /// <summary>TM_HS_DetailReport</summary>
        public const string TM_HS_DetailReport = "TM_HS_DetailReport";

        /// <summary>TM_HS_ExceptionData</summary>
        public const string TM_HS_ExceptionData = "TM_HS_ExceptionData";

        /// <summary>TM_HS_EXCEPTIONTEMPDATA</summary>
        public const string TM_HS_ExceptionTempData = "TM_HS_ExceptionTempData";

        /// <summary>TM_HS_SummaryReport</summary>
        public const string TM_HS_SummaryReport = "TM_HS_SummaryReport";

        /// <summary>TM_HS_StockInDetailAdjReport</summary>
        public const string TM_HS_StockInDetailAdjReport = "TM_HS_StockInDetailAdjReport";

        /// <summary>TM_HS_StockInDetailList</summary>
        public const string TM_HS_StockInDetailList = "TM_HS_StockInDetailList";

        /// <summary>TM_HS_StockInDetailSum</summary>
        public const string TM_HS_StockInDetailSum = "TM_HS_StockInDetailSum";

        /// <summary>TM_HS_STOCKINDETAILRET</summary>
        public const string TM_HS_StockInDetailRet = "TM_HS_StockInDetailRet";

        /// <summary>TM_HS_StockInSummaryAdjData</summary>
        public const string TM_HS_StockInSummaryAdjData = "TM_HS_StockInSummaryAdjData";

        /// <summary>TM_HS_StockInSummaryAdjDim</summary>
        public const string TM_HS_StockInSummaryAdjDim = "TM_HS_StockInSummaryAdjDim";

        /// <summary>TM_HS_StockInSummaryData</summary>
        public const string TM_HS_StockInSummaryData = "TM_HS_StockInSummaryData";

        /// <summary>TM_HS_STOCKINSUMMARYINITDATA</summary>
        public const string TM_HS_StockInSummaryInitData = "TM_HS_StockInSummaryInitData";

        /// <summary>TM_HS_STOCKINSUMMARYTOTAL</summary>
        public const string TM_HS_StockInSummaryTotal = "TM_HS_StockInSummaryTotal";

        /// <summary>TM_HS_StockInSummaryCurAdj</summary>
        public const string TM_HS_StockInSummaryCurAdj = "TM_HS_StockInSummaryCurAdj";

        /// <summary>TM_HS_StockInSummaryCurData</summary>
        public const string TM_HS_StockInSummaryCurData = "TM_HS_StockInSummaryCurData";

        /// <summary>TM_HS_ESTIMATEPRICEBYDIM</summary>
        public const string TM_HS_ESTIMATEPRICEBYDIM = "TM_HS_ESTIMATEPRICEBYDIM";

        /// <summary>TM_HS_CARGOOWNER</summary>
        public const string TM_HS_CARGOOWNER = "TM_HS_CARGOOWNER";

        /// <summary>TM_HS_StockInSeqReport</summary>
        public const string TM_HS_StockInSeqReport = "TM_HS_StockInSeqReport";

        /// <summary>TM_HS_STOCKINSUMMARYREPORT</summary>
        public const string TM_HS_StockInSummaryReport = "TM_HS_StockInSummaryReport";

        /// <summary>TM_HS_CHECKBILLCAL</summary>
        public const string TM_HS_CHECKBILLCAL = "TM_HS_CHECKBILLCAL";

        /// <summary>TM_HS_BillCostAnalysis</summary>
        public const string TM_HS_BillCostAnalysis = "TM_HS_BILLCOSTANALYSIS";

        /// <summary>TM_HS_OTHERINOUTSTOCK</summary>
        public const string TM_HS_OtherInOutStock = "TM_HS_OTHERINOUTSTOCK";

        /// <summary>TM_HS_PAYINITBALADJ</summary>
        public const string TM_HS_PAYINITBALADJ = "TM_HS_PAYINITBALADJ";

        /// <summary>TM_HS_INSTOCKINITBALADJ</summary>
        public const string TM_HS_INSTOCKINITBALADJ = "TM_HS_INSTOCKINITBALADJ";

        /// <summary>TM_HS_INITADJDELTEMP</summary>
        public const string TM_HS_INITADJDELTEMP = "TM_HS_INITADJDELTEMP";

        /// <summary>TM_HS_InStockEstimateDetail</summary>
        public const string TM_HS_InStockEstimateDetail = "TM_HS_INSTOCKESTIMATEDETAIL";

        /// <summary>TM_HS_InStockEstimateSummary</summary>
        public const string TM_HS_InStockEstimateSummary = "TM_HS_INSTOCKESTIMATESUMMARY";

        /// <summary>TM_HS_OTHERINOUTSTOCKSUM</summary>
        public const string TM_HS_OTHERINOUTSTOCKSUM = "TM_HS_OTHERINOUTSTOCKSUM";

        /// <summary>TM_HS_ASSEMBLYBILLLEVEL</summary>
        public const string TM_HS_ASSEMBLYBILLLEVEL = "TM_HS_ASSEMBLYBILLLEVEL";

        /// <summary>TM_HS_OUTSTOCKESTIMATE</summary>
        public const string TM_HS_OUTSTOCKESTIMATE = "TM_HS_OUTSTOCKESTIMATE";

        /// <summary>TM_HS_InitStockDimeAdj</summary>
        public const string TM_HS_INITSTOCKDIMEADJ = "TM_HS_INITSTOCKDIMEADJ";

        /// <summary>TM_HS_TRANSOUTNOTINDETAILRPT</summary>
        public const string TM_HS_TRANSOUTNOTINDETAILRPT = "TM_HS_TRANSOUTNOTINDETAILRPT";

        /// <summary>TM_HS_ENDINIVBALANCEADJ</summary>
        public const string TM_HS_ENDINIVBALANCEADJ = "TM_HS_ENDINIVBALANCEADJ";

        /// <summary>TM_HS_FIFODETAILACCOUNT</summary>
        public const string TM_HS_FIFODETAILACCOUNT = "TM_HS_FIFODETAILACCOUNT";

        /// <summary>TM_HS_SELLOUTSTOCKREPORT</summary>
        public const string TM_HS_SELLOUTSTOCKREPORT = "TM_HS_SELLOUTSTOCKREPORT";

        /// <summary>TM_HS_MATERIALCOSTLIBRARY</summary>
        public const string TM_HS_MATERIALCOSTLIBRARY = "TM_HS_MATERIALCOSTLIBRARY";

        /// <summary>TM_HS_INCOMETEMTABLE</summary>
        public const string TM_HS_INCOMETEMTABLE = "TM_HS_INCOMETEMTABLE";

        /// <summary>TM_HS_PRICECONTRASTTMP</summary>
        public const string TM_HS_PRICECONTRASTTMP = "TM_HS_PRICECONTRASTTMP";
        #endregion

        #region 应收、应付临时表TM_AP
        /// <summary>TM_AP_MATCHFORMIDID</summary>
        public const string TM_AP_MATCHFORMIDID = "TM_AP_MATCHFORMIDID";
        /// <summary>TM_AP_MATCHJOINSALORDER</summary>
        public const string TM_AP_MATCHJOINSALORDER = "TM_AP_MATCHJOINSALORDER";
        /// <summary>TM_AP_MATCHSOURCETARGET</summary>
        public const string TM_AP_MATCHSOURCETARGET = "TM_AP_MATCHSOURCETARGET";
        /// <summary>TM_AP_MATCHPAYRECBILLID</summary>
        public const string TM_AP_MATCHPAYRECBILLID = "TM_AP_MATCHPAYRECBILLID";
        /// <summary>TM_AP_MATCHTARGETFORM</summary>
        public const string TM_AP_MATCHTARGETFORM = "TM_AP_MATCHTARGETFORM";
        /// <summary>TM_AP_INSTANCEMASTER</summary>
        public const string TM_AP_INSTANCEMASTER = "TM_AP_INSTANCEMASTER";
        /// <summary>TM_AP_INSTANCEENTRY</summary>
        public const string TM_AP_INSTANCEENTRY = "TM_AP_INSTANCEENTRY";
        /// <summary>TM_AP_INSTANCEAMOUNT</summary>
        public const string TM_AP_INSTANCEAMOUNT = "TM_AP_INSTANCEAMOUNT";
        /// <summary>TM_AP_INSTANCEOBJS</summary>
        public const string TM_AP_INSTANCEOBJS = "TM_AP_INSTANCEOBJS";
        /// <summary>TM_AP_WRITEOFFBATCH</summary>
        public const string TM_AP_WRITEOFFBATCH = "TM_AP_WriteOffBatch";
        /// <summary>TM_AP_MATCHDATATEMP</summary>
        public const string TM_AP_MatchDataTemp = "TM_AP_MatchDataTemp";
        /// <summary>TM_AP_WriteAmountLocalTemp</summary>
        public const string TM_AP_WriteAmountLocalTemp = "TM_AP_WriteAmountLocalTemp";
        /// <summary>TM_AP_NOTVERIFICATEAmountTemp</summary>
        public const string TM_AP_NOTVERIFICATEAmountTemp = "TM_AP_NOTVERIFICATEAmountTemp";
        /// <summary>TM_AP_WriteBDLossAmountTemp</summary>
        public const string TM_AP_WriteBDLossAmountTemp = "TM_AP_WriteBDLossAmountTemp";
        #endregion
    }
}
