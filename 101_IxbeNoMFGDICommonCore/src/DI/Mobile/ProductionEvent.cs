namespace IxbeNo.MFG.DI.Common.Core.DI.Mobile
{
    /// <summary>Mobile/HMI equipment data; IxbeNo.MFG.Contracts names it as a return type only.</summary>
    public class ProductionEvent
    {
    }
}
