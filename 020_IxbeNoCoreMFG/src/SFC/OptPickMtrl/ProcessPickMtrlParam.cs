namespace IxbeNo.Core.MFG.SFC.OptPickMtrl
{
    /// <summary>Parameter of operation material picking; 056 names it as a parameter type only.</summary>
    public class ProcessPickMtrlParam
    {
    }
}
