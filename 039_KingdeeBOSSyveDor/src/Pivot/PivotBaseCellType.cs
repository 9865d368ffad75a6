using System;

namespace Kingdee.BOS.SyveDor.Pivot
{
    /// <summary>
    /// Base of the pivot cell formats (text, number, currency, percent, date); PivotStyle picks
    /// the format string by the runtime type.
    /// </summary>
    [Serializable]
    public class PivotBaseCellType
    {
    }
}
