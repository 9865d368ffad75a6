// IxbeNo.MFG.PRD.Common: production enums and keys 080 names that stand in no lower part (values from 080's own uses).
namespace IxbeNo.MFG.PRD.Common.EnumConst.PRD
{
    /// <summary>
    /// 缺料分析单行的订单类型 (FSelOrderType, stored as the name): A a production order, B a subcontract order
    /// (080 LackBillEdit.SelectAndForms.cs takes the production BOM use for "A", the subcontract one otherwise).
    /// </summary>
    public enum OrderType
    {
        A,
        B
    }

    /// <summary>缺料分析单行类型 (FRowType): 1 a row entered by hand; rows of the analysis are "0".</summary>
    public enum RowType
    {
        Manual = 1
    }

    /// <summary>单据状态 as the filters write it (FDocumentStatus = 'C': audited).</summary>
    public enum BillDocumentStatus
    {
        C = 'C'
    }

    /// <summary>下推规则与表单标识 (value = name).</summary>
    public static class PkEnumConst
    {
        /// <summary>用料清单下推直接调拨单的规则 (PRD_PPBOM-STK_TransferDirect_PM, as 080 MOBillEdit.ConvertOptions.cs names it).</summary>
        public const string STK_TransferDirect_PM = "STK_TransferDirect_PM";

        /// <summary>排程异常日志 (080 MoSchedule.cs opens the same form id).</summary>
        public const string PRD_MoScheduleException = "PRD_MoScheduleException";
    }
}
