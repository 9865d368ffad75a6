namespace IxbeNo.MFG.SFS.Common.Core
{
    /// <summary>Inner shop-floor service return envelope; IxbeNo.MFG.Contracts names it as a return type only.</summary>
    public class SFSInnerReturnInfo<T>
    {
    }
}
