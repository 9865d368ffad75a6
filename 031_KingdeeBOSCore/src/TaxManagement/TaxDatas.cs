/*
 * Groups the tax output items returned by GetData with their data type and object type id.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Core.TaxManagement
{
    public class TaxDatas
    {
        public List<TaxData> TaxDataList { get; set; }
        public string DataType { get; set; }

        public string ObjectTypeId { get; set; }
    }
}
