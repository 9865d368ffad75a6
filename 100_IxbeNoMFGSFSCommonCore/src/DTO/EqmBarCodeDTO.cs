namespace IxbeNo.MFG.SFS.Common.Core.DTO
{
    /// <summary>Shop-floor data transfer object; IxbeNo.MFG.Contracts names it as a parameter/return type only.</summary>
    public class EqmBarCodeDTO
    {
    }
}
