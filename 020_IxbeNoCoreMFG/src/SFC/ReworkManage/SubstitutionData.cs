namespace IxbeNo.Core.MFG.SFC.ReworkManage
{
    /// <summary>Rework substitution data; 056 names it as a parameter/return type only.</summary>
    public class SubstitutionData
    {
    }
}
