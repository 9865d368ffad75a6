/*
 * Holds, in settable properties with no logic, a list of data rows, one data object, a list of
 * long ids and a string.
 */
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.MFG.PRD.MoDirectSending
{
    public class QueryPickParam
    {
        public List<DynamicObject> stockInRows { get; set; }

        public DynamicObject viewData { get; set; }
        public List<long> viewPPBOMEntryIds { get; set; }
        
        public string accessPickMtrl { get; set; }
    }
}
