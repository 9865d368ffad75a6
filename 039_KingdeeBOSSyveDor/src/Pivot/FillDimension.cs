using System;

namespace Kingdee.BOS.SyveDor.Pivot
{
    /// <summary>
    /// One filled row or column dimension member of a pivot model (PivotDataModel.DicFillRowDimension / DicFillColumnDimension), by key.
    /// </summary>
    [Serializable]
    public class FillDimension
    {
    }
}
