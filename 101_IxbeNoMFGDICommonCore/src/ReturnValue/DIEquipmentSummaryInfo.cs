namespace IxbeNo.MFG.DI.Common.Core.ReturnValue
{
    /// <summary>Equipment data-interface (DI) query result; IxbeNo.MFG.Contracts names it as a return type only.</summary>
    public class DIEquipmentSummaryInfo
    {
    }
}
