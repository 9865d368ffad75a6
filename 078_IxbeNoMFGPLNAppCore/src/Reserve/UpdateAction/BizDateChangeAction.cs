/*
 * Declares a reserve update unit that takes the date change rows from classification, together
 * with the PPBom and quantity change lists, which it declares as both inputs and outputs.
 */
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.UpdateAction
{
    public class BizDateChangeAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        [InputProperty]
        public ReserveLinkPlugInProxy EventProxy { get; set; }

        [InputProperty]
        public Context Context { get; set; }

        [InputProperty]
        public OperateOption Option { get; set; }

        [InputProperty]
        public FormMetadata LinkMetaData { get; set; }

        [InputProperty]
        public ReserveDataService DataService { get; set; }

        [InputProperty]
        public List<ReserveChangeRow> DateChangeRows { get; set; }

        [InputProperty]
        [OutputProperty]
        public List<ReserveChangeRow> PPBomChangeRows { get; set; }
        
        /// <summary>
        /// Do never assigns this list or PPBomChangeRows, so both leave the unit exactly as they
        /// came in.
        /// </summary>
        [InputProperty]
        [OutputProperty]
        public List<ReserveChangeRow> QtyChangeRows { get; set; }

        public override string Name { get; }="BizDateChangeAction";

        public override void Do()
        {
            // Do returns at once when DateChangeRows is empty. When the list is not empty, it
            // still ends without reading the rows or changing any property.
            if (DateChangeRows.IsEmpty())
            {
                return;
            }
        }

    }

}
