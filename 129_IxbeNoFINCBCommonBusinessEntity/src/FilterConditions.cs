// Assembly IxbeNo.FIN.CB.Common.BusinessEntity (in no part before): the cost reports' filter conditions, as 051's report
// services fill them from the report filter (custom filter values) and read them while building their SQL. Property types
// are those the callers assign and compare; NumberNameId (077) holds a base data object's id, number and name. The base
// class stands in the parent namespace: two of its users import only that one; it derives from 077's ARAP
// AbstractFilterCondition (IxbeNo.FIN.Core.ARAP.FilterCondition), which holds the same system/org/policy ids (joined).
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Parameters;

namespace IxbeNo.FIN.CB.Common.BusinessEntity
{
    /// <summary>The accounting dimension every cost report is filtered by: system, accounting org, policy (and its currency).</summary>
    public abstract class AbstractFilterCondition : IxbeNo.FIN.Core.ARAP.FilterCondition.AbstractFilterCondition
    {
        public long CurrencyId { get; set; }

        /// <summary>Whether the dimension is chosen (system, org and policy all set).</summary>
        public override bool IsValid()
        {
            return this.AcntSystemId > 0 && this.AcntOrgId > 0 && this.AcntPolicyId > 0;
        }
    }

}

namespace IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition
{
    /// <summary>The product dimension profit report.</summary>
    public class ProDimProfitFilterCondition : AbstractFilterCondition
    {
        public List<long> AcctgOrgIds { get; set; }
        public bool CHXTotal { get; set; }
        public string CustomerType { get; set; }
        public long Dimeid { get; set; }
        public long EndAcctgId { get; set; }
        public NumberNameId EndCustomer { get; set; }
        public DateTime EndDate { get; set; }
        public NumberNameId EndMaterial { get; set; }
        public int EndPeriod { get; set; }
        public NumberNameId EndSaler { get; set; }
        public NumberNameId EndSalesDept { get; set; }
        public int EndYear { get; set; }
        public SaleProfitGroupBy GroupBy { get; set; }
        public int Period { get; set; }
        public DynamicObjectCollection PolicyIds { get; set; }
        public long StartAcctgId { get; set; }
        public NumberNameId StartCustomer { get; set; }
        public DateTime StartDate { get; set; }
        public NumberNameId StartMaterial { get; set; }
        public NumberNameId StartSaler { get; set; }
        public NumberNameId StartSalesDept { get; set; }
        public int Year { get; set; }
        public bool isDefaultPoy { get; set; }
    }

    /// <summary>The head of the cost bill reports: the dimension and the chosen and current year/period.</summary>
    public class CommonBillHeadCondition : AbstractFilterCondition
    {
        public int CurPeriod { get; set; }
        public int CurYear { get; set; }
        public int SelectPeriod { get; set; }
        public int SelectYear { get; set; }
    }

    /// <summary>The cost bill reports: ranges of production orders, products, cost centres, allocation standards and work activities.</summary>
    public class CommonBillRptCondition : CommonBillHeadCondition
    {
        public NumberNameId EndAllocCost { get; set; }
        public NumberNameId EndCostCenter { get; set; }
        public string EndProOrderNo { get; set; }
        public NumberNameId EndProduct { get; set; }
        public NumberNameId EndWorkActives { get; set; }
        public string ProOrderTypeStr { get; set; }
        public NumberNameId StartAllocCost { get; set; }
        public NumberNameId StartCostCenter { get; set; }
        public string StartProOrderNo { get; set; }
        public NumberNameId StartProduct { get; set; }
        public NumberNameId StartWorkActives { get; set; }
    }

    /// <summary>The cost calculation bill report.</summary>
    public class CostCalBillFilterCondition : AbstractFilterCondition
    {
        public int AmountDigits { get; set; }
        public List<long> CostItems { get; set; }
        public long DimeId { get; set; }
        public long EndAcctgId { get; set; }
        public string EndBillNo { get; set; }
        public string EndCostCenterNo { get; set; }
        public string EndCostItemNo { get; set; }
        public string EndExpenseItemNo { get; set; }
        public string EndOrderBillNo { get; set; }
        public int EndPeriod { get; set; }
        public string EndProductNumber { get; set; }
        public int EndYear { get; set; }
        public bool IsShowDetailByExpense { get; set; }
        public bool IsShowMaterial { get; set; }
        public bool NoInCompNoShow { get; set; }
        public string OutSrcProductionType { get; set; }
        public int Period { get; set; }
        public string ProductionType { get; set; }
        public bool ShowIndirectExpenseDetial { get; set; }
        public CBCA_RptCostShowType ShowWay { get; set; }
        public long StartAcctgId { get; set; }
        public string StartBillNo { get; set; }
        public string StartCostCenterNo { get; set; }
        public string StartCostItemNo { get; set; }
        public string StartExpenseItemNo { get; set; }
        public string StartOrderBillNo { get; set; }
        public string StartProductNumber { get; set; }
        public string SumGist { get; set; }
        public int Year { get; set; }
    }

    /// <summary>The reports over inventory costing data (completion quantities, material costs).</summary>
    public class HSRelatedRptCondition : AbstractFilterCondition
    {
        public List<string> BillFormIds { get; set; }
        public string CongfigFilter { get; set; }
        public int CurPeriod { get; set; }
        public int CurYear { get; set; }
        public string EndBillNo { get; set; }
        public string EndBillNumber { get; set; }
        public string EndCostCenterNo { get; set; }
        public DateTime EndDate { get; set; }
        public string EndExpenseItemNo { get; set; }
        public string EndMaterialNumber { get; set; }
        public int EndPeriod { get; set; }
        public string EndProductNumber { get; set; }
        public int EndYear { get; set; }
        public HSRelatedRpt HSRelatedRptEnum { get; set; }
        public bool IsShowDetailByExpense { get; set; }
        public int Period { get; set; }
        public long ProductDimeId { get; set; }
        public int SelectPeriod { get; set; }
        public int SelectYear { get; set; }
        public string StartBillNo { get; set; }
        public string StartBillNumber { get; set; }
        public string StartCostCenterNo { get; set; }
        public DateTime StartDate { get; set; }
        public string StartExpenseItemNo { get; set; }
        public string StartMaterialNumber { get; set; }
        public string StartProductNumber { get; set; }
        public int Year { get; set; }
    }

    /// <summary>The stock-in cost detail report.</summary>
    public class StockInCostDetailRptCondition : HSRelatedRptCondition
    {
    }

    /// <summary>The product cost restore difference report.</summary>
    public class ProReStoreCostDiffFilterCon : AbstractFilterCondition
    {
        public string CurrDiffYearPrieod { get; set; }
        public long DiffEndAcctgId { get; set; }
        public int DiffEndPeriod { get; set; }
        public int DiffEndYear { get; set; }
        public int DiffPeriod { get; set; }
        public long DiffStartAcctgId { get; set; }
        public int DiffYear { get; set; }
        public long DimeId { get; set; }
        public long EndAcctgId { get; set; }
        public string EndCostCenterNumber { get; set; }
        public string EndCostItemNumber { get; set; }
        public string EndExpenseItemNumber { get; set; }
        public int EndPeriod { get; set; }
        public string EndProductNumber { get; set; }
        public int EndYear { get; set; }
        public long FilterMAXSAcctgId { get; set; }
        public long FilterMinSAcctgId { get; set; }
        public string FilterString { get; set; }
        public long[] IncludedCostCenterIds { get; set; }
        public bool IsGetLastData { get; set; }
        public bool IsRestoreJointConsumedMat { get; set; }
        public bool IsShowDetailByExpense { get; set; }
        public bool IsShowDetailMaterial { get; set; }
        public bool IsShowMaterial { get; set; }
        public bool NeedGetDataByNewFilterCon { get; set; }
        public bool OnlyRestoreCompletData { get; set; }
        public int Period { get; set; }
        public string SchemeName { get; set; }
        public CBCA_RptCostShowType_Restore ShowWay { get; set; }
        public string SplitCostCalExpenseDetailTable { get; set; }
        public string SplitCostCalExpenseTable { get; set; }
        public string SplitCostMaterialDetailTable { get; set; }
        public string SplitCostMaterialTable { get; set; }
        public string SplitDiffCostCalExpenseDetailTable { get; set; }
        public string SplitDiffCostCalExpenseTable { get; set; }
        public string SplitDiffCostMaterialDetailTable { get; set; }
        public string SplitDiffCostMaterialTable { get; set; }
        public string SplitDiffInfoTable { get; set; }
        public string SplitInfoTable { get; set; }
        public long StartAcctgId { get; set; }
        public string StartCostCenterNumber { get; set; }
        public string StartCostItemNumber { get; set; }
        public string StartExpenseItemNumber { get; set; }
        public string StartProductNumber { get; set; }
        public int Year { get; set; }
        public bool removeBackOrder { get; set; }
    }

    /// <summary>The product planned/real cost difference report.</summary>
    public class ProPerRealCostDiffFilterCon : AbstractFilterCondition
    {
        public long DiffEndAcctgId { get; set; }
        public int DiffEndPeriod { get; set; }
        public int DiffEndYear { get; set; }
        public int DiffPeriod { get; set; }
        public long DiffStartAcctgId { get; set; }
        public int DiffYear { get; set; }
        public long DimeId { get; set; }
        public long EndAcctgId { get; set; }
        public string EndCostItemNumber { get; set; }
        public string EndExpenseItemNumber { get; set; }
        public int EndPeriod { get; set; }
        public string EndProductNumber { get; set; }
        public int EndYear { get; set; }
        public string FilterString { get; set; }
        public bool IsShowDetailByExpense { get; set; }
        public bool IsShowMaterial { get; set; }
        public bool OnlyRestorcptData { get; set; }
        public int Period { get; set; }
        public CBCA_RptCostShowType ShowWay { get; set; }
        public string SplitCostCalExpenseDetailTable { get; set; }
        public string SplitCostCalExpenseTable { get; set; }
        public string SplitCostMaterialDetailTable { get; set; }
        public string SplitCostMaterialTable { get; set; }
        public string SplitDiffCostCalExpenseDetailTable { get; set; }
        public string SplitDiffCostCalExpenseTable { get; set; }
        public string SplitDiffCostMaterialDetailTable { get; set; }
        public string SplitDiffCostMaterialTable { get; set; }
        public string SplitDiffInfoTable { get; set; }
        public string SplitInfoTable { get; set; }
        public long StartAcctgId { get; set; }
        public string StartCostItemNumber { get; set; }
        public string StartExpenseItemNumber { get; set; }
        public string StartProductNumber { get; set; }
        public int Year { get; set; }
        public bool removeBackOrder { get; set; }
    }

    /// <summary>The expense allocation result reports.</summary>
    public class ExpenseAllocResultConditon : AbstractFilterCondition
    {
        public string BillTypes { get; set; }
        public string EndBillNo { get; set; }
        public NumberNameId EndCostCenter { get; set; }
        public NumberNameId EndCostItem { get; set; }
        public NumberNameId EndExpenseItem { get; set; }
        public NumberNameId EndMat { get; set; }
        public int EndPeriod { get; set; }
        public NumberNameId EndProduct { get; set; }
        public int EndYear { get; set; }
        public string ExpenseType { get; set; }
        public int GroupBy { get; set; }
        public bool IsShowDetailExpense { get; set; }
        public NumberNameId MaterType { get; set; }
        public string ProOrderTypeStr { get; set; }
        public long ProductDimeId { get; set; }
        public int SelectPeriod { get; set; }
        public int SelectYear { get; set; }
        public string StartBillNo { get; set; }
        public NumberNameId StartCostCenter { get; set; }
        public NumberNameId StartCostItem { get; set; }
        public NumberNameId StartExpenseItem { get; set; }
        public NumberNameId StartMat { get; set; }
        public int StartPeriod { get; set; }
        public NumberNameId StartProduct { get; set; }
        public int StartYear { get; set; }
    }

    /// <summary>The expense collection reports.</summary>
    public class ExpenseFilterInfo : AbstractFilterCondition
    {
        public string EndBillNo { get; set; }
        public NumberNameId EndCostCenter { get; set; }
        public NumberNameId EndExpenseItem { get; set; }
        public int SelectPeriod { get; set; }
        public int SelectYear { get; set; }
        public string StartBillNo { get; set; }
        public NumberNameId StartCostCenter { get; set; }
        public NumberNameId StartExpenseItem { get; set; }
        public bool UnAllocateExpData { get; set; }
    }

    /// <summary>The order cost tracking report.</summary>
    public class OrderCostTrackCondition : AbstractFilterCondition
    {
        public int AmountDigits { get; set; }
        public long DimeId { get; set; }
        public long EndAcctgId { get; set; }
        public string EndBillNo { get; set; }
        public DateTime EndDate { get; set; }
        public int EndPeriod { get; set; }
        public string EndProductNumber { get; set; }
        public int EndYear { get; set; }
        public int Period { get; set; }
        public bool ShowCostItem { get; set; }
        public long StartAcctgId { get; set; }
        public string StartBillNo { get; set; }
        public DateTime StartDate { get; set; }
        public string StartProductNumber { get; set; }
        public bool Synthetical { get; set; }
        public int Year { get; set; }
    }

    /// <summary>The outsourcing reports.</summary>
    public class OurSrcFilterCondition : AbstractFilterCondition
    {
        public string EndBillNo { get; set; }
        public DateTime? EndDateTime { get; set; }
        public string EndMaterialNumber { get; set; }
        public string SrcBillFormId { get; set; }
        public string StartBillNo { get; set; }
        public DateTime? StartDateTime { get; set; }
        public string StartMaterialNumber { get; set; }
    }

    /// <summary>The sales profit report.</summary>
    public class SalesProfitCondition : AbstractFilterCondition
    {
        public string EndBillNo { get; set; }
        public NumberNameId EndCustomer { get; set; }
        public DateTime? EndDateTime { get; set; }
        public NumberNameId EndMaterial { get; set; }
        public int EndPeriod { get; set; }
        public NumberNameId EndSaler { get; set; }
        public NumberNameId EndSalesDept { get; set; }
        public int EndYear { get; set; }
        public SaleProfitGroupBy GroupBy { get; set; }
        public bool OnTime { get; set; }
        public bool ShowPeriodExpDetail { get; set; }
        public SaleProfitShowType ShowType { get; set; }
        public string StartBillNo { get; set; }
        public NumberNameId StartCustomer { get; set; }
        public DateTime? StartDateTime { get; set; }
        public NumberNameId StartMaterial { get; set; }
        public int StartPeriod { get; set; }
        public NumberNameId StartSaler { get; set; }
        public NumberNameId StartSalesDept { get; set; }
        public int StartYear { get; set; }
    }


}
