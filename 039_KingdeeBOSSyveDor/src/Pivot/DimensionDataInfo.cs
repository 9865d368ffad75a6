/*
 * Pairs a DynamicObject holding a data record with a string Id and Name.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.SyveDor.Pivot
{
    [Serializable]
    public class DimensionDataInfo
    {
        public DynamicObject DataInfo { get; set; }

        public String Id { get; set; }

        public String Name { get; set; }
    }
}
