/*
 * Collects the rows for one cost center's weight data: parent rows, expanded rows grouped by
 * source bill number, and entry rows by long id. Both dictionaries start empty so callers can use
 * them at once, while ParentRows stays null until set.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.FIN.Core.Object.CostCal
{
    public class CostCenterWeightData
    {
        public CostCenterWeightData()
        {
            this.BomExpandResultRows = new Dictionary<string, IEnumerable<DynamicObject>>();
            this.AcctgDimeEntryRows = new Dictionary<long, DynamicObject>();
        }

        public long ConstCenterId { get; set; }

        public DynamicObjectCollection ParentRows { get; set; }

        public Dictionary<string, IEnumerable<DynamicObject>> BomExpandResultRows { get; private set; }

        public Dictionary<long, DynamicObject> AcctgDimeEntryRows { get; set; }

        public void SetExpandResultRows(IEnumerable<DynamicObject> expandResultRows)
        {
            if (ListUtils.IsEmpty(expandResultRows))
            {
                return;
            }

            // Replaces the map rather than merging into it, so rows from an earlier call are
            // dropped; empty input returns first and leaves the old map in place.
            this.BomExpandResultRows = new Dictionary<string, IEnumerable<DynamicObject>>();
            // Groups by the SrcBillNo text: rows with SrcBillNo A, A and B give key A with two
            // rows and key B with one. GroupBy yields distinct keys, so Add never meets a
            // duplicate.
            foreach (var g in expandResultRows.GroupBy(o => o["SrcBillNo"].ToString()))
            {
                this.BomExpandResultRows.Add(g.Key, g);
            }
        }
    }
}
