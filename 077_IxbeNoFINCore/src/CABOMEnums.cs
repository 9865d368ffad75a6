using System.ComponentModel;

namespace IxbeNo.FIN.Core {
    #region 标准成本

    /// <summary>
    /// 成本计算价格取价原则
    /// </summary>
    public enum CAPriceRule {
        LowerPrice = 0,
        HighestPrice = 1,
        LatestPrice = 2,
        AveragePrice = 3
    }
    /// <summary>
    /// 取价策略数据来源
    /// </summary>
    public enum CA_BillSrcDataType {
        Manual = 0,
        Material = 1,
        ExtrImport = 2,
        BOM = 3,
        ProductResource = 4,
        MatCost = 10,//参考成本
        PurPrice = 11,
        LatestPurInsPrice = 12,
        LatestPurOrderPrice = 13,
        InitWeightedAvePrice = 14,
        OrgIOSPrice = 15,
        PurPriceHighest = 16,//最高价
        PurPriceLower = 17,//最低价
        PurPriceAverage = 18//平均价
    }
    /// <summary>
    /// 系数类型
    /// </summary>
    public enum CA_FactorsType {
        StdHours = 0,
        LostRates = 1,
        PrdRates = 2,
        RateByPrd = 3,
        RateByCC = 4,
        FixScrap = 5
    }
    #endregion

    #region  标准成本查询类型
    /// <summary>
    /// 标准成本查询类型
    /// </summary>
    public enum CA_StdCostQueryType {
        Pre,
        First,
        Next,
        Last,
        Refresh
    }
    #endregion

    /// <summary>
    /// 方案类型
    /// </summary>
    public enum CB_WipStandardSetAllocType {
        /// <summary>
        /// Values are numbered 0 to 7 in declaration order on one line; append new ones at the end.
        /// </summary>
        None = 0, NoWipCost = 1, FinishedQty = 2, Equivalent = 3, BillOfMaterial = 4, RptToInStock = 5, BomWipBalance = 6, SFCRealWipQty=7
    }
    #region 差异结转
    /// <summary>
    /// 暂估差异增减类型
    /// </summary>
    public enum CB_AcountDc {
        None = 0,
        /// <summary>
        /// The sign gives the direction: a debit adds to the estimate and a credit subtracts from
        /// it.
        /// </summary>
        Credit = -1, //暂估减少
        Debit = 1 //暂估增加
    }
    /// <summary>
    /// 差异分类报表显示类型
    /// </summary>
    public enum CBCA_RptCostShowType {
        ByExpItem=0,
        ByCostItem=1,
        ByNoCost=2,
        // Total is CostCalBillRpt's own mode (按显示方式合计金额); the three modes of
        // ProductPerRealCostDiffRpt take the numbers 0-2 of that report's FSHOWWAY combo
        Total = 3,
        Product_Expense = 0,
        Product_CostItem_Expense = 1,
        Product_CostItem_Expense_Material = 2,
        // CostCalBillRpt's other display modes, one each, numbered on from the modes above
        ShowCost = 4,
        ShowByItem = 5,
        ShowByExpense = 6,
        AccountingCost = 7,
        FCostItem = 8,
        Item = 9,
        Expense = 10
    }

    /// <summary>
    /// 差异分类报表,恢复后显示类型
    /// </summary>
    public enum CBCA_RptCostShowType_Restore {
        ByExpItem=0,
        ByCostItem = 1,
        // 051 ProductRestoreCostDiffRpt*: each its own display mode; values without evidence (next free numbers)
        Forward = 2,
        Reverse = 3,
        CostObj = 4,
        Product = 5,
        MatExpense = 6,
        MatCostType = 7,
        ByHsItem = 8,
        ByProItem = 9,
        FBillItemView = 10,
        ExpandCostItem = 11,
        Normal = 12,
        Cost = 13,
        NoRestore = 14,
        Restore = 15,
        // alias: the same mode as ByCostItem (spelling variant) - .9.cs InsertCostItemToTable guards on CostItem where its
        // twin .11.cs InsertCalCostItemToTable guards on ByCostItem, both "only when shown by cost item"
        CostItem = ByCostItem
    }
    #endregion
    #region 费用分配
    /// <summary>
    /// 费用分配分组类型，仅用于审核过账的费用分配单
    /// </summary>
    public enum CB_AllocResultGroupBy {
        /// <summary>
        /// -1 means no grouping, leaving 0 free for the cost-centre grouping.
        /// </summary>
        Non = -1, ByCostCenter = 0, BySrcBill = 1, ByProOrder = 2, ByCategory = 3
    }
    /// <summary>
    /// 费用分配业务类型
    /// </summary>
    public enum CB_ExpenseAlloBizType {
        ExpenseAllocateStd = 0,
        ProductAllocateStd = 1
    }
    /// <summary>
    /// 费用分步阶段
    /// </summary>
    public enum CB_ExpenseAllocateStep {
        NotWork = 0,
        /// <summary>
        /// NotWorkSecond is placed out of numeric order with value 7, so the member order does not
        /// show the step sequence.
        /// </summary>
        NotWorkSecond = 7,
        Assi_First = 1,
        Assi_Second = 2,
        Assi_Third = 3,
        Assi_Fourth = 4,
        BaseWork = 5,
        MainJoinSec = 6
    }
    #endregion
    #region 工单
    /// <summary>
    /// 方案类型
    /// </summary>
    public enum CB_AllocateType {
        Order = 0,
        Manual = 1,
        Quota = 2,
        AllocateStd = 3
    }
    /// <summary>
    /// 生产订单状态
    /// </summary>
    public enum CB_ProductionOrderState {
        None = 0,
        Plan = 1,
        PlanVerify = 2,
        Release = 3,
        StartWorking = 4,
        CompleteWorking = 5,
        CaseClosed = 6,
        Account = 7
    }

    [Description("引用MFG_变更类型")]
    public enum CB_ChangeType {
        None = 0,
        New = 1,
        Before = 2,
        After = 3
    }

    #endregion

    #region 计算后单据状态
    /// <summary>
    /// 产品类别
    /// </summary>
    [Description("使用的是制造的MFG_订单产品类型")]
    public enum CB_ProductType {
        None = 0,
        MainPro = 1,
        JoinPro = 2,
        SecondaryPro = 3
    }
    /// <summary>
    /// 计算后单据状态
    /// </summary>
    public enum CB_AllocatedStatus {
        /// <summary>
        /// The description groups statuses into normal (0 to 2) and abnormal (3 to 4); new statuses
        /// need the right group.
        /// </summary>
        [Description("正常")]
        Unfinished = 0,
        [Description("正常")]
        Finished = 1,
        [Description("正常")]
        CrossOrg = 2,
        [Description("异常")]
        NoWeight = 3,
        [Description("异常")]
        NoStdSet = 4
    }

    /// <summary>
    /// 入库类型
    /// </summary>
    public enum CB_InstockType {
        /// <summary>
        /// Implicit values: Qualified = 0, Disqualification = 1, Waste = 2.
        /// </summary>
        Qualified, Disqualification, Waste
    }

    [Description("投入产量数据来源类型")]
    public enum CB_InputQtySrcDataType {
        Normal = 0,

        RowSplit = 1,

        ChangeBill = 2
    }

    #endregion

    #region 标准

    /// <summary>
    /// 标准来源
    /// </summary>
    public enum CB_StdSrcFromType {
        /// <summary>
        /// The implicit values follow declaration order, so new sources go at the end.
        /// </summary>
        Customization, WorkHourColl, ProCheckData, PutInColl, CompletionQty, ExpenseStdSet, EquCoefficient, EquProQty
    }
    #endregion

    #region 主副并联标识 新增/移除并联校验生成任务
    /// <summary>
    /// 主副产品来源
    /// </summary>
    public enum CB_GroupBy {
        MJS, Level, Other
    }
    /// <summary>
    /// 标准来源是否参与成本分配
    /// </summary>
    public enum CB_JoinCostAlloc {
        UnJoin, Join
    }
    /// <summary>
    /// 确认方式
    /// </summary>
    public enum CB_MWSrcDataType {
        ByManual, ByAcctSystem, BySetting
    }
    #endregion

}
