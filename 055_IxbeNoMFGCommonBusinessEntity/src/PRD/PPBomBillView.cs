// The views below read and write the named properties of a bill's data object (the ORM names are the
// view's property names, as the bill metadata's property names: "PLBOMENTRY", "PPBomEntry",
// "MrpAdjustData", "ExceptionType", "AdjType", "RLEntryPkId" appear so in the callers).
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.Common.BusinessEntity.PRD
{
    /// <summary>
    /// The production BOM (PRD_PPBOM) and its rows (PPBomEntry).
    /// </summary>
    public class PPBomBillView : DynamicObjectView
    {
        public PPBomBillView(DynamicObject obj) : base(obj) { }

        public static implicit operator PPBomBillView(DynamicObject obj)
        {
            return obj == null ? null : new PPBomBillView(obj);
        }

        public long Id
        {
            get { return this.DataEntity["Id"] == null ? default(long) : Convert.ToInt64(this.DataEntity["Id"]); }
            set { this.DataEntity["Id"] = value; }
        }


        public IEnumerable<PPBomEntry> PPBomEntryList
        {
            get
            {
                DynamicObjectCollection rows = this.DataEntity["PPBomEntry"] as DynamicObjectCollection;
                return rows == null ? Enumerable.Empty<PPBomEntry>() : rows.Select(r => new PPBomEntry(r)).ToList();
            }
        }

        /// <summary>
        /// A row of the BOM.
        /// </summary>
        public class PPBomEntry : DynamicObjectView
        {
            public PPBomEntry(DynamicObject obj) : base(obj) { }

            public static implicit operator PPBomEntry(DynamicObject obj)
            {
                return obj == null ? null : new PPBomEntry(obj);
            }

            public long Id
            {
                get { return this.DataEntity["Id"] == null ? default(long) : Convert.ToInt64(this.DataEntity["Id"]); }
                set { this.DataEntity["Id"] = value; }
            }

        }
    }
}
