namespace IxbeNo.MFG.SFS.Common.Core
{
    /// <summary>Shop-floor service return envelope; IxbeNo.MFG.Contracts names it as a return type only.</summary>
    public class SFSReturnInfo<T>
    {
    }
}
