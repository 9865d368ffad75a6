namespace IxbeNo.Core.MFG.SFC.Print
{
    /// <summary>HMI print data; 056 names it as a return type only.</summary>
    public class HmiPrintDataInfos
    {
    }
}
