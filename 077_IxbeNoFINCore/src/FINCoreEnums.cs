using System;
using Kingdee.BOS.Orm;

namespace IxbeNo.FIN.Core
{
    // Enums and small types of the finance core that its files and the finance parts above it
    // (049-053) name without declaring. Only the members the callers use are written; where no
    // file gives a number, members are numbered in the order written, with None/No first.

    /// <summary>
    /// 成本计算插件类型
    /// </summary>
    public enum CostCalType
    {
        OutAcctg = 0
    }

    /// <summary>
    /// 存货核算检查结果 (stored as its number in FBILLCHECKRESULT; an empty value reads as None)
    /// </summary>
    public enum OutAcctgCheckResult
    {
        None = 0,
        CheckBy = 1,
        No = 2,
        ExceptionNoDetail = 3
    }

    /// <summary>
    /// 存货核算检查明细的展示方式 (stored as its number in the ShowModel column)
    /// </summary>
    public enum OutAcctgCheckShowMode
    {
        ShowNull = 0,
        BillFrom = 1,
        List = 2,
        InStockEstimate = 3,
        AcctgBillQuery = 4,
        InStockEstReport = 5,
        CommonFromShow = 6,
        SysReport = 7,
        WizardBillForm = 8,
        MoveReport = 9
    }

    /// <summary>
    /// 凭证生成从何处进入
    /// </summary>
    public enum JumpFromWhere
    {
        No = 0,
        NormalProcess = 1,
        FIN_PreVoucher = 2
    }

    /// <summary>
    /// 凭证生成日志类型
    /// </summary>
    public enum LogType
    {
        CheckError = 0
    }

    /// <summary>
    /// 源单币别类型: 只有本位币、只有原币、两者都有
    /// </summary>
    public enum EnuSourceBillCyType
    {
        UnKnown = 0,
        CyOnly = 1,
        CyForOnly = 2,
        Both = 3
    }

    /// <summary>
    /// 配置列类型
    /// </summary>
    public enum Enu_ConfigType
    {
        None = 0
    }

    /// <summary>
    /// 明细账排序方式
    /// </summary>
    public enum DetailReportSortType
    {
        None = 0
    }

    /// <summary>
    /// 费用汇总来源
    /// </summary>
    public enum ExpAllocSource
    {
        None = 0,
        SIM = 1,
        InterOrgSrcAllocation = 2,
        HsContractComp = 3
    }

    /// <summary>
    /// 费用分摊标准
    /// </summary>
    public enum ExpAllocCriterion
    {
        None = 0
    }

    /// <summary>
    /// 核算的入库类型 (None is skipped when all types are listed)
    /// </summary>
    public enum InstockCalType
    {
        None = 0,
        HookCal = 1,
        InitCal = 2,
        OverOrgCal = 3,
        CalFromBill = 4,
        OverOrgInstockDiffCal = 5,
        OutExchange = 6,
        StockIn = 7,
        ReturnCostAdjust = 8,
        PriceCostAdjust = 9,
        InExchange = 10
    }

    /// <summary>
    /// 成本计算物料的费用类型 (stored as its number, as text, in FExpType)
    /// </summary>
    public enum ExpCalType
    {
        None = 0
    }

    /// <summary>
    /// 成本中心属性: 主辅生产、服务
    /// </summary>
    public enum CostCenterBizType
    {
        BasicProduction = 0,
        Workshop = 1,
        OverheadFeeCost = 2
    }

    /// <summary>
    /// 费用归集类型 (compared with the EXPENSETYPE column by number)
    /// </summary>
    public enum ExpenseType
    {
        ExpenseItem = 0,
        DirectMaterial = 1,
        Expense = 2,
        IndirectExpense = 3,
        YF = 4
    }

    /// <summary>
    /// Excel引入方式
    /// </summary>
    public enum ExcelImportType
    {
        Append = 0
    }

    /// <summary>
    /// 新增费用到核算费用金额或者评估费用金额; Delete marks an expense that is dropped
    /// </summary>
    public enum InsertType
    {
        Insert = 0,
        Delete = 1
    }

    /// <summary>
    /// 分录收发标识 (written into FINOUTINDEX by number)
    /// </summary>
    public enum InOutIndex
    {
        Other = 0,
        In = 1,
        Out = 2
    }

    /// <summary>
    /// 出入库类型 (written into FOUTINSTOCKTYPE by number)
    /// </summary>
    public enum OutInStockType
    {
        None = 0,
        Withdrawal = 1,
        Production = 2,
        Outsourcing = 3,
        Allocation = 4,
        Assembly = 5,
        Splitbut = 6
    }

    /// <summary>
    /// 出库负成本单据处理方式
    /// </summary>
    public enum MinusCalPriceDealType
    {
        None = 0
    }

    /// <summary>
    /// 暂估选择规则
    /// </summary>
    public enum EstimateType
    {
        None = 0
    }

    /// <summary>
    /// 采用低价先出还是高价先出
    /// </summary>
    public enum FIFONestSelectType
    {
        AutoSkip = 0
    }

    /// <summary>
    /// PP-BOM单耗核算方式
    /// </summary>
    public enum PPBOMCalType
    {
        CalNone = 0
    }

    /// <summary>
    /// 成本汇总方式
    /// </summary>
    public enum ProDuctGroupAlloType
    {
        ByProductingGroup = 0
    }

    /// <summary>
    /// 计算成本的产量来源
    /// </summary>
    public enum InPutQtySrcType
    {
        OperReport = 0
    }

    /// <summary>
    /// 结存金额保存方式
    /// </summary>
    public enum SaveDataType
    {
        BulkInsert = 0
    }

    /// <summary>
    /// 委外费用重查与保留标记
    /// </summary>
    public enum SecondaryAlloType
    {
        CompletedQty = 0
    }

    /// <summary>
    /// 目标成本计算的分组维度: bit flags OR-ed into TargetCostCalParameters.CreateStockDime
    /// </summary>
    [Flags]
    public enum StockDimeFlag : long
    {
        D_Material = 1,
        D_NONEOS = 2,
        D_Category = 4,
        D_BomVersion = 8,
        D_Batch = 16,
        D_POEntry = 32
    }

    /// <summary>
    /// 过账|反过账
    /// </summary>
    public enum PostType
    {
        None = 0
    }

    /// <summary>
    /// 当前计算单据成本的结果状态
    /// </summary>
    public enum OutStcokAcctgState
    {
        None = 0
    }

    /// <summary>
    /// 结账过程中出错的信息的界面KEY
    /// </summary>
    public enum CheckOutItem
    {
        None = 0
    }

    /// <summary>
    /// 存货核算的参数控制选项: named option values handed to the calculation.
    /// </summary>
    [Serializable]
    public class HsOperateOptionParameters : OperateOption
    {
    }
}
