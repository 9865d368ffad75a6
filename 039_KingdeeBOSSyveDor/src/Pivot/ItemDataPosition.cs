using System;

namespace Kingdee.BOS.SyveDor.Pivot
{
    /// <summary>
    /// Where an item data type's cells stand in a pivot model (PivotDataModel.ItemDataPositions), by item key.
    /// </summary>
    [Serializable]
    public class ItemDataPosition
    {
    }
}
