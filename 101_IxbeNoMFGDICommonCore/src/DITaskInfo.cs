namespace IxbeNo.MFG.DI.Common.Core
{
    /// <summary>Equipment data-interface (DI) info; IxbeNo.MFG.Contracts names it as a parameter/return type only.</summary>
    public class DITaskInfo
    {
    }
}
