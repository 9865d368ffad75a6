using System;
using Kingdee.BOS.ServiceHelper;
namespace IxbeNo.FIN.Core {
    /// <summary>
    /// 应收票据操作结果枚举
    /// </summary>
    public enum BillRecOperEndorseType {
        /// <summary>
        /// Values are stored and compared as numbers; 6 and 10 are unused here, so values must not
        /// be renumbered.
        /// </summary>
        ReducePayable = 1,
        TurnAdvancePay = 2,
        TurnReceivable = 3,
        ReduceRefundRec = 4,
        TurnRefundRec = 5,
        Wrong = 0,
        BillRecTurnSettle = 7,
        BillRecTurnRefundRec = 8,
        BillRecTurnReceivable = 9,
        /// <summary>
        /// 应收票据对应的下游资金调出单
        /// </summary>
        BillRecTurnFundDown=11,

    }


    /// <summary>
    /// 暂估调整类型
    /// </summary>
    public enum AdjustBillBusiniessType {
        /// <summary>
        /// -1 stands for no adjustment type, because 0 is already taken by ExceptionBanlance.
        /// </summary>
        Empty = -1,
        ExceptionBanlance = 0,
        CurPeriodStockIn = 1,

        StockOut = 2,

        SaleOut = 3,

        OtherOut = 4,
        /// <summary>
        /// 委外出库暂估
        /// </summary>
        OutStockAcctg = 5,
        OutSourceStockOutAdj = 6,
        /// <summary>
        /// 应付关闭
        /// </summary>
        PayableClose = 7,
        InitStockIn = 8,
        InitAPAdj = 9,
        PreviousStockOut = 10,
        /// <summary>
        /// 存货期初 (052 HSInivExceptionBalanceRpt: FBUSINESSTYPE of the adjustments); value: no evidence, next free number
        /// </summary>
        InventoryInit = 11
    }

    /// <summary>
    /// 暂估状态 用于获取报表中暂估状态图片、描述信息等
    /// 
    /// </summary>
    public enum AccountingStatus {

        /// <summary>
        /// 0 means no status has been set, which is the default for an uninitialised field.
        /// </summary>
        None = 0,
        /// <summary>
        /// 条件满足，保存成功
        /// </summary>
        Success = 1,
        /// <summary>
        /// 条件满足，保存成功，存在提示信息
        /// </summary>
        Warnning = 2,
        /// <summary>
        /// 暂估失败
        /// </summary>
        Error = 3
    }
    public enum ActionStep {
        None = 0,
        Before = 1,
        After = 2
    }
    public enum CalPricePrecisionType {
        DataPrecision = 0,
        PriceDecimal = 1,
        MaxPrecision = 2
    }

    /// <summary>
    /// 成本计算任务类型
    /// </summary>
    public enum CalServiceType {
        /// <summary>
        /// 使用计算任务
        /// </summary>
        UseComputeTask = 0,
        /// <summary>
        /// 使用后台服务
        /// </summary>
        UseBackApp = 1,
        /// <summary>
        /// 开发者计算
        /// </summary>
        DeveloperCal = 2,
        /// <summary>
        /// 调度计算
        /// </summary>
        ScheduleCal = 3,
        /// <summary>
        /// 异步操作
        /// </summary>
        AsyncAction = 4,
        /// <summary>
        /// 成本计算中心计算
        /// </summary>
        QueueCalModel=5,
        // 050 AcctgStencilEdit (outstock accounting service setting); values: no evidence, next free numbers
        /// <summary>
        /// 使用计算服务及计算任务
        /// </summary>
        AcctgServiceK3 = 6,
        /// <summary>
        /// 不使用计算服务
        /// </summary>
        NotUseService = 7,
        /// <summary>
        /// 使用计算服务、不使用计算任务（标准接口）
        /// </summary>
        SandardInteface = 8,
        // 053 (StockCalEdit, OutStockAcctgEdit, OutStockParamEdit, Workbench): aliases where a member of that meaning stands,
        // else next free numbers (no evidence)
        BackgroundComputation = UseBackApp,
        Queue = QueueCalModel,
        QueueCalServiceType = QueueCalModel,
        SynchronousComputation = 9,
        UnitedComputation = 10,
        AcctgCheck = 11,
        IS_TO_CAL_SERVICE1 = 12,
        BillWizard = 13,
        Common = 14

    }

    /// <summary>
    /// 费用分配当前步骤
    /// </summary>
    public enum CalStep {
        NoneCal = 0,
        FirstExpenseAllocate = 1,
        FixCostStockSeqAllocate = 2,
        ProductCostAllocate = 3,
        FixCostForNestBeforeAllocate = 4
    }
    /// <summary>
    /// The values are bits that can be combined; All (-1) has every bit set, so it also covers
    /// flags added later.
    /// </summary>
    [Flags]
    public enum CalFlag : long {
        /// <summary>
        /// Test for a step with HasFlag or a mask; All makes any such test true.
        /// </summary>
        All = -1,
        None = 0x0,
        OutAcctgCheck = 0x1,
        //出库结转
        OutAcctg = 0x2,
        ExpenseAllocationCheck = 0x4,

        ExpenseAllocation = 0x8,
        CostCalCheck = 0x10,
        CostCal = 0x20,
        LevelCal = 0x40,
        // 053 StockCalEdit / OutStockAcctgEdit: OutStockAcctg is the outstock carry-over above; the rest take the next free bits (no evidence)
        OutStockAcctg = OutAcctg,
        IsBuildingVouchers = 0x80,
        IsExpenseAllocate = 0x100,
        IsExpenseVoucher = 0x200,
        IsSalAmountRecord = 0x400,
        IsSalCostCalc = 0x800,
        IsSalCostVoucher = 0x1000,
        Compute = 0x2000,
        Cost = 0x4000

    }
    /// <summary>
    /// 进度类型
    /// </summary>
    public enum CalDataType {
        Begin = 0,

        CurrentOut = 1,

        CurrentIn = 2,

        Balance = 3,

        Result = 4,
        /// <summary>
        /// 月末结存
        /// </summary>
        MonthEndBalance = 5,
        /// <summary>
        /// 暂估调整
        /// </summary>
        Adjust = 6,
        /// <summary>
        /// 期初暂估调整
        /// </summary>
        BeginAdjust = 7,

        EndDiffAdjust = 8
    }

    /// <summary>
    /// 暂估调入原因
    /// </summary>
    public enum AdjustFromType {
        /// <summary>
        /// These codes are persisted as numbers, so new reasons take the next free value rather
        /// than reusing one.
        /// </summary>
        Undefined = 0,
        HandAdd = 1,
        HookAdd = 2,
        MatchAdd = 3,
        InitAdd = 4,
        IOSAdd = 5,
        StockDimeAdd = 6,
        //自动生成的异常出库调整单
        FIFOAutoGenExcept = 7,
        //调拨未入库生成出库调整单
        TransOutNotIn = 8,
        //再分摊
        InterOrgExpense = 9,
        //期末暂估在库序时簿
        EndInIvStockDime = 10,
        //期末暂估核算序时簿
        EndAcctgStockDime = 11,
        //期初暂估在库序时簿
        InitInIvStockDime = 12,
        //期初暂估核算序时簿
        InitAcctgStockDime = 13,
        //产生出库核算单
        OutStockCompute = 14,
        //期初异常调整单
        InitException = 15,
        //出库调整
        CheckOut = 16,
        //入库钩稽应付结算单
        InStockHookApClose = 17,

        /// <summary>
        /// 规则条件，系统类型按系统参数
        /// </summary>
        RelyOnParam = 18,


        /// <summary>
        /// 标准暂估匹配生成暂估调整，
        /// </summary>
        StandardAPMatch = 19,

        /// <summary>
        /// 费用发票暂估匹配生成的暂估调整，不分摊的虚拟物料单据，
        /// </summary>
        ExpenseAPMatch = 20,

        /// <summary>
        /// 期初暂估生成的应付调整，
        /// </summary>
        InitInstockToAP = 21,

        /// <summary>
        /// 期初期初应付匹配生成暂估调整
        /// </summary>
        InitAPMatch = 22,

        /// <summary>
        /// 期初入库匹配生成暂估调整
        /// </summary>
        InitInstockMatch = 23,

        // 052 (HSInivExceptionBalanceRpt, InitStockDimeAdjReport) compares FFROMTYPE with these; values: no evidence, next free numbers
        /// <summary>
        /// 销售成本
        /// </summary>
        COGS = 24,
        /// <summary>
        /// 委外加工入库
        /// </summary>
        OutSourceCustomInv = 25,
        /// <summary>
        /// 期初核算维度调整
        /// </summary>
        InitDimeAdj = 26,
        // 053 AdjustmentBillEdit: 手工新增
        ByHand = HandAdd

    }

    /// <summary>
    /// 暂估类型  hs 暂估调整
    /// CB 暂估成本差异
    /// </summary>
    public enum ApplyFunction {
        HS = 0,
        CB = 1
    }
    /// <summary>
    /// 出库入库业务类型
    /// </summary>
    public enum APInstockBusType {
        CG = 0,
        WW = 1,
        DRPSALE = 2,
        VMI = 3,
        ZYCG = 4
    }
    /// <summary>
    /// 暂估异常初始化类别
    /// </summary>
    public enum AdjustInitType {
        /// <summary>
        /// No explicit values, so the members are numbered 0 to 4 by order; reordering changes
        /// stored values.
        /// </summary>
        InitPayToFP,
        InitStockToPay,
        InitStockToPayToFP,
        InitStockToZGToCW,
        InitPayToCW
    }
    /// <summary>
    /// Implicitly 0 and 1 by order.
    /// </summary>
    public enum CancelStatus {
        /// <summary>
        /// 待审批
        /// </summary>
        A,
        /// <summary>
        /// 已审批
        /// </summary>
        B,
        // 050 compares DataObject["CancelStatus"] with these names (AbstractRecPayEdit, AbstractRefundEdit); values: no evidence, next free numbers
        Canceled = 2,
        Cancel = 3
    }
    public enum AcctgStockState {
        Eligibility,
        Badness,
        Waster
    }

    /// <summary>
    /// 核算日期类型
    /// </summary>
    public enum AcountDayConfirmType {
        TransactionDate = 1,
        TheEndOfMonth = 2,
        FixedDate = 3,
        ManualToDetermine = 4,
        AfterSeveralDay = 5,
        TheEndOfMonthAfterSeveralDay = 6,
        FixedDateAfterSeveralDay = 7,
        NotNaturalMonths = 8,
        TheEndOfMonthNotNaturalMonths = 9,

        FixedDateNotNaturalMonths = 10,

    }

    /// <summary>
    /// 现金类型
    /// </summary>
    public enum CashBankBusinessType {
        /// <summary>
        /// Implicit values 0 to 3 follow declaration order.
        /// </summary>
        Cash,//现金
        Bank,//银行
        SettleOrgInnerAcct,//内部账户(结算)
        PayOrgInnerAcct//内部账户(付款)
    }

    public enum BillType {
        /// <summary>
        /// 0 selects every bill type, so real bill types start at 1.
        /// </summary>
        All = 0,
        AP_PayAbleBill = 1,
        AP_PayBill = 2,
        AP_RefundBill = 3,
        IV_PurchaseIC = 4,
        AR_ReceivableBill = 5,
        AR_ReceiveBill = 6,
        AR_RefundBill = 7,
        IV_SALESIC = 8,
    }

    public enum APARBillNature {
        BZYF = 1,
        JXTZ = 2,
        DXTZ = 3,
    }
    public enum BankInitBalance {
        IsBalance = 1,
        NoBalance = 2
    }
    public enum BookAccountType {
        SubBookAccount = 0,//下级组织核算账簿类型
        MainBookAccount = 1,//本级组织核算账簿类型
    }
    public enum BillRecSettleStatus {
        Nothing = 0,//未结算
        DueReceive = 1,//到期收款
        Discount = 2,//贴现
        Endorse = 3,//背书
        Return = 4,//退票
        ReturnBill = 5,//退款冲应收票据
        PartialSplit = 6, //部分拆分
        CompleteSplit = 7,//完全拆分
        SplitRecBill = 8//拆分应收票据
    }
    public enum BillPaySettleStatus {
        Nothing = 0,//未结算
        DuePay = 1,//到期付款
        ReturnBill = 2,//退票冲应付票据
        PartialDuePay = 3//到期部分付款
    }
    public enum BankPayComFrom {
        AP_PAYBILL = 1,//付款单
        AR_REFUNDBILL = 2,//收款退款单
        CN_BANKTRANSBILL = 3,//内部转账单
        SC_FundsUp = 4,//调入资金向上借款
        SC_FundsDown = 5,//调出资金向下借款
        SC_FundsTransfer = 6,
        SC_TransferRepay = 7,
        CN_InnerAccountAdjust = 8,
        SC_PAYSETTLEBILL = 9,
        SC_LinkPayBill = 10
    }

    public enum AcctBillType : int {
        /// <summary>
        /// 不需更新，只需记录
        /// </summary>
        NoUpdate = 0,
        /// <summary>
        /// 更新预估单金额
        /// </summary>
        StockInEstimateUpdate = 1,
        /// <summary>
        /// 更新入库单金额
        /// </summary>
        StockInUpdate = 2,
        /// <summary>
        /// 修改业务单据金额
        /// </summary>
        AcctgBillEdit = 3,
        /// <summary>
        /// 更新委外入库单金额
        /// </summary>
        OutsourceInUpdate=4
    }

    public enum BDTIMEUNIT {
        None = 0,
        /// <summary>
        /// These are fixed unit codes, not a scale; compare them only for equality.
        /// </summary>
        Hour = 80507,
        Minute = 80506,
        Second = 80505

    }
    /// <summary>
    /// 暂估调整增减分类
    /// </summary>

    public enum BalAdjustReportRowType {
        /// <summary>
        /// 期初结存
        /// </summary>
        BalanceAmount = 1,
        /// <summary>
        /// 增加的总金额
        /// </summary>
        DebitSumAmount = 2,
        /// <summary>
        /// 增加的详细金额（匹配、入库等）
        /// </summary>
        DebitDetailAmount = 3,
        /// <summary>
        /// 减少的总金额
        /// </summary>
        CreditSumAmount = 4,
        /// <summary>
        /// 减少的详细金额（出库等）
        /// </summary>
        CreditDetailAmount = 5,
        /// <summary>
        /// 暂估调整总计
        /// </summary>
        AdjustAmount = 6
    }

    public enum AcceptanceBillType {
        BankAcceptance = 1,
        TradeAcceptance = 2
    }

    public enum AcctCalenderPeriodRange {
        MinDateTime = 1,
        MaxDateTime = 2
    }

    public enum AcctgPriceSource {
        /// <summary>
        /// Two-digit values extend the one-digit family with the same leading digit, and
        /// three-digit values add a residual-value variant, e.g. 12 -&gt; 121.
        /// Estimate_NestedReworkNoValue = 10 does not follow this pattern.
        /// </summary>
        Undefined = 0,
        Estimate = 1,
        Estimate_InitWeightAvg = 11,
        Estimate_NewInPrice = 12,
        Estimate_NewOutPrice = 13,
        Estimate_MaterialPrice = 14,
        Estimate_NewPurOrderPrice = 15,
        InterOrgSettle = 16,
        Estimate_ZeroCostList = 17,
        Estimate_IOSPriceList = 18,
        Estimate_NestedReworkNoValue = 10,
        Estimate_InitWeightAvg_ResidualValue = 111,
        Estimate_NewInPrice_ResidualValue = 121,
        Estimate_NewOutPrice_ResidualValue = 131,
        Estimate_MaterialPrice_ResidualValue = 141,
        Estimate_NewPurOrderPrice_ResidualValue = 151,
        InterOrgSettle_ResidualValue = 161,
        Estimate_ZeroCostList_ResidualValue = 171,
        Estimate_IOSPriceList_ResidualValue = 181,
        ValuationMethodCal = 2,
        ValuationMethodCal_WeightAVG = 21,
        ValuationMethodCal_FIFO = 22,
        ValuationMethodCal_MoveAVG = 23,
        OtherCal = 24,
        ValuationMethodCal_NestedCalFixed = 25,
        ValuationMethodCal_ResidualValueForCal = 26,
        ValuationMethodCal_NestedCalFirstFixed = 27,
        ValuationMethodCal_UseZeroWhenMinus = 28,
        HandModify = 3,
        HandModify_InStockEstimate = 31,
        HandModify_HSBill = 32,
        HandModify_OtherAcctg = 33,
        HandModify_WWInStockAcctg = 34,
        HandModify_OutStockEstimate = 35,
        HandModify_BillInput = 36,
        HandModify_InStockEstimateRpt = 37,
        InStockHook = 4,
        UpBillTake = 5,
        UpBillTake_ResidualValueForSrcCost = 51,
        Nested_InitWeightAvg = 61,
        Nested_NewInPrice = 62,
        Nested_NewOutPrice = 63,
        Nested_MaterialPrice = 64,
        Nested_NewPurOrderPrice = 65,
        Nested_ZeroCostList = 67,
        Nested_IOSPriceList = 68,
        Nested_NoValue = 60,
        Nested_InitWeightAvg_ResidualValueForSrcCost = 611,
        Nested_NewInPrice_ResidualValueForSrcCost = 621,
        Nested_NewOutPrice_ResidualValueForSrcCost = 631,
        Nested_MaterialPrice_ResidualValueForSrcCost = 641,
        Nested_NewPurOrderPrice_ResidualValueForSrcCost = 651,
        Nested_ZeroCostList_ResidualValueForSrcCost = 671,
        Nested_IOSPriceList_ResidualValueForSrcCost = 681,
        Nested_NoValue_ResidualValueForSrcCost = 601,
        ReworkLoopCal = 7,
        Rework_InitWeightAvg = 71,
        Rework_NewInPrice = 72,
        Rework_NewOutPrice = 73,
        Rework_MaterialPrice = 74,
        Rework_NewPurOrderPrice = 75,
        Rework_ZeroCostList = 77,
        Rework_IOSPriceList = 78,
        Rework_NoValue = 70,
        Rework_InitWeightAvg_ResidualValueForSrcCost = 711,
        Rework_NewInPrice_ResidualValueForSrcCost = 721,
        Rework_NewOutPrice_ResidualValueForSrcCost = 731,
        Rework_MaterialPrice_ResidualValueForSrcCost = 741,
        Rework_NewPurOrderPrice_ResidualValueForSrcCost = 751,
        Rework_ZeroCostList_ResidualValueForSrcCost = 771,
        Rework_IOSPriceList_ResidualValueForSrcCost = 781,
        Rework_NoValue_ResidualValueForSrcCost = 701,
        CostCalInStock = 8,
        PreviousWeightAvg = 9,
        PreviousWeightAvg_ResidualValueForSrcCost = 91
    }

    public enum AcctgSeqType {
        None = 0,
        AcctgByCreateDate = 1,
        AcctgByAuditDate = 2
    }

    public enum AdvancePayProjectType {
        Supplier = 1,
        PurchaseOrder = 2
    }

    public enum AmountDir {
        GENERAL = 0,
        RETURN = 1
    }

    public enum AppearanceVisible {
        /// <summary>
        /// Hide uses a specific code rather than a boolean, so compare it only for equality.
        /// </summary>
        Show = -1,
        Hide = 29
    }

    public enum CALossformula {
        Add = 1,
        Subtraction = 2
    }

    public enum CNBillType {
        BankBill = 1,
        BuinessBill = 2,
        // 050 AbstractRecPayEdit compares the bill type number with these; values: no evidence, next free numbers
        Refund = 3,
        ReturnBill = 4
    }

    public enum CNSettleType {
        BuinessSettle = 6,
        BankSettle = 7,
        // 050 AbstractRecPayEdit sets/compares the settle type id with these; values: no evidence, next free numbers
        MATERIALPAY = 8,
        OCCUPYBACK = 9,
        ACCOUNTING = 10
    }
}
