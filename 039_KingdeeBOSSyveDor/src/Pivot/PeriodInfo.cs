using System;

namespace Kingdee.BOS.SyveDor.Pivot
{
    /// <summary>
    /// The period range of a pivot model (PivotDataModel.PeriodInfo, RptSchemeInfo).
    /// </summary>
    [Serializable]
    public class PeriodInfo
    {
    }
}
