/*
 * Groups dimension values under a group id and name, keyed by a long id. DimensionCount reads the
 * dictionary's count, so it changes as soon as entries are added to or removed from
 * DicDimensionData, and assigning a new dictionary replaces them all.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.Pivot
{
    [Serializable]
    public class DimensionCombo
    {
        private Dictionary<long, DimensionData> _dicDimensionData = new Dictionary<long, DimensionData>();
        public string GroupId { get; set; }

        public string Group { get; set; }

        public int DimensionCount
        {
            get
            {
                return this._dicDimensionData.Count;
            }

        }

        public Dictionary<long, DimensionData> DicDimensionData
        {
            get
            {
                return _dicDimensionData;
            }

            set
            {
                _dicDimensionData = value;
            }
        }
    }
}
