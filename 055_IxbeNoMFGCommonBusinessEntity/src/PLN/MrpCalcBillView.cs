// The views below read and write the named properties of a bill's data object (the ORM names are the
// view's property names, as the bill metadata's property names: "PLBOMENTRY", "PPBomEntry",
// "MrpAdjustData", "ExceptionType", "AdjType", "RLEntryPkId" appear so in the callers).
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.Common.BusinessEntity.PLN
{
    /// <summary>
    /// The MRP calculation bill seen through its properties; its exception and adjustment rows are
    /// the nested views (057/078 use it as a class; 022 imports the nested views with `using static`).
    /// </summary>
    public partial class MrpCalcBillView : DynamicObjectView
    {
        public MrpCalcBillView(DynamicObject obj) : base(obj) { }

        public static implicit operator MrpCalcBillView(DynamicObject obj)
        {
            return obj == null ? null : new MrpCalcBillView(obj);
        }

        /// <summary>
        /// An adjustment row of an MRP exception (MrpAdjustData).
        /// </summary>
        public class MrpAdjustData : DynamicObjectView
        {
            public MrpAdjustData(DynamicObject obj) : base(obj) { }

            public static implicit operator MrpAdjustData(DynamicObject obj)
            {
                return obj == null ? null : new MrpAdjustData(obj);
            }

            public string AdjType
            {
                get { return Convert.ToString(this.DataEntity["AdjType"]); }
                set { this.DataEntity["AdjType"] = value; }
            }

            public DateTime? AdjDatetime
            {
                get { return this.DataEntity["AdjDatetime"] == null || this.DataEntity["AdjDatetime"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["AdjDatetime"]); }
                set { this.DataEntity["AdjDatetime"] = value; }
            }

            public decimal BaseAdjQty
            {
                get { return this.DataEntity["BaseAdjQty"] == null ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseAdjQty"]); }
                set { this.DataEntity["BaseAdjQty"] = value; }
            }

            public int AdjDays
            {
                get { return this.DataEntity["AdjDays"] == null ? default(int) : Convert.ToInt32(this.DataEntity["AdjDays"]); }
                set { this.DataEntity["AdjDays"] = value; }
            }

            public DateTime? AdjStartDate
            {
                get { return this.DataEntity["AdjStartDate"] == null || this.DataEntity["AdjStartDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["AdjStartDate"]); }
                set { this.DataEntity["AdjStartDate"] = value; }
            }

            public DateTime? Datetime
            {
                get { return this.DataEntity["Datetime"] == null || this.DataEntity["Datetime"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["Datetime"]); }
                set { this.DataEntity["Datetime"] = value; }
            }

            public string RLEntryPkId
            {
                get { return Convert.ToString(this.DataEntity["RLEntryPkId"]); }
                set { this.DataEntity["RLEntryPkId"] = value; }
            }

        }

        /// <summary>
        /// An exception row of the MRP calculation (ExceptionData).
        /// </summary>
        public class ExceptionData : DynamicObjectView
        {
            public ExceptionData(DynamicObject obj) : base(obj) { }

            public static implicit operator ExceptionData(DynamicObject obj)
            {
                return obj == null ? null : new ExceptionData(obj);
            }

            public string ExceptionType
            {
                get { return Convert.ToString(this.DataEntity["ExceptionType"]); }
                set { this.DataEntity["ExceptionType"] = value; }
            }


            public IEnumerable<MrpAdjustData> MrpAdjustDataList
            {
                get
                {
                    DynamicObjectCollection rows = this.DataEntity["MrpAdjustData"] as DynamicObjectCollection;
                    return rows == null ? Enumerable.Empty<MrpAdjustData>() : rows.Select(r => new MrpAdjustData(r)).ToList();
                }
            }
        }
    }
}
