namespace IxbeNo.Core.MFG.PLN.ParamOption
{
    /// <summary>Arguments for computing a finish date; 056 names it as a parameter type only.</summary>
    public class ComputeFinishDateArgs
    {
    }
}
