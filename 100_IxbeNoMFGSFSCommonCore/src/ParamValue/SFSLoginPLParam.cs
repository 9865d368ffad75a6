namespace IxbeNo.MFG.SFS.Common.Core.ParamValue
{
    /// <summary>Shop-floor service parameter; IxbeNo.MFG.Contracts names it as a parameter type only.</summary>
    public class SFSLoginPLParam
    {
    }
}
