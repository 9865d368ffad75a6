namespace IxbeNo.MFG.SFS.Common.Core.ReturnValue
{
    /// <summary>Shop-floor service result; IxbeNo.MFG.Contracts names it as a type argument only.</summary>
    public class SFSDIShutdownResult
    {
    }
}
