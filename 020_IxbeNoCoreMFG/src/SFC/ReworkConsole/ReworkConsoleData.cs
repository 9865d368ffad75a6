namespace IxbeNo.Core.MFG.SFC.ReworkConsole
{
    /// <summary>Rework console data; 056 names it as a parameter/return type only.</summary>
    public class ReworkConsoleData
    {
    }
}
