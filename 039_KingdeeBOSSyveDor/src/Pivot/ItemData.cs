using System;

namespace Kingdee.BOS.SyveDor.Pivot
{
    /// <summary>
    /// The item data type of a pivot cell (DataProperty.ItemDataType); its Key is part of the
    /// cell's data key.
    /// </summary>
    [Serializable]
    public class ItemData
    {
        public string Key { get; set; }

        public ItemDataProperty DataProperty { get; set; }
    }
}
