namespace IxbeNo.Core.MFG.PRD.ParamOption
{
    /// <summary>Option for updating MO convey dates; 056 names it as a parameter type only.</summary>
    public class UpdateMoConveyDateOption
    {
    }
}
