// Written for 055 from 078's reads (PlanOrder/ReleasePurchase.cs): the purchase requisition
// (PUR_Requisition) that a planned order is released into; only the members 078 reads are here.
using System;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.MFG.Common.BusinessEntity.PLN;

namespace IxbeNo.MFG.Common.BusinessEntity.SCM.Requisition
{
    /// <summary>A purchase requisition (PUR_Requisition).</summary>
    public class Requisition : DynamicObjectView
    {
        /// <summary>
        /// Wraps the given bill object. Every property below reads and writes that object's named
        /// keys, so the view holds no field values of its own.
        /// </summary>
        public Requisition(DynamicObject obj) : base(obj) { }

        /// <summary>
        /// Converting null gives null rather than a view over null. A caller can therefore assign a
        /// bill that may be missing straight to a Requisition variable and test the result for
        /// null.
        /// </summary>
        public static implicit operator Requisition(DynamicObject obj)
        {
            return obj == null ? null : new Requisition(obj);
        }

        /// <summary>
        /// Hands back the DataEntity the view reads and writes, and null for a null view. Code that
        /// takes a DynamicObject can therefore be given a Requisition directly.
        /// </summary>
        public static implicit operator DynamicObject(Requisition view)
        {
            return view == null ? null : view.DataEntity;
        }

        public long Id
        {
            // A null or DBNull Id reads as 0, so a bill with no Id stored looks the same as one
            // whose Id is 0. Any other value goes through Convert.ToInt64, which throws if the
            // stored value cannot be converted to a long.
            get { return this.DataEntity["Id"] == null || this.DataEntity["Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["Id"]); }
            set { this.DataEntity["Id"] = value; }
        }

        public string BillNo
        {
            // Convert.ToString turns a null stored value into an empty string, so BillNo never
            // reads as null. Callers that need to tell an absent number apart must check for
            // emptiness, not null.
            get { return System.Convert.ToString(this.DataEntity["BillNo"]); }
            set { this.DataEntity["BillNo"] = value; }
        }

        public string DocumentStatus
        {
            // The status is read as whatever text is stored. No status values are checked or
            // mapped here, and the setter accepts any string.
            get { return System.Convert.ToString(this.DataEntity["DocumentStatus"]); }
            set { this.DataEntity["DocumentStatus"] = value; }
        }

        public long ApplicationOrgId_Id
        {
            // The org, department, applicant and currency ids follow the Id rule: a null or DBNull
            // value reads as 0. A caller cannot tell an unset reference from a stored 0 through
            // these members.
            get { return this.DataEntity["ApplicationOrgId_Id"] == null || this.DataEntity["ApplicationOrgId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["ApplicationOrgId_Id"]); }
            set { this.DataEntity["ApplicationOrgId_Id"] = value; }
        }

        public long ApplicationDeptId_Id
        {
            get { return this.DataEntity["ApplicationDeptId_Id"] == null || this.DataEntity["ApplicationDeptId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["ApplicationDeptId_Id"]); }
            set { this.DataEntity["ApplicationDeptId_Id"] = value; }
        }

        public long ApplicantId_Id
        {
            get { return this.DataEntity["ApplicantId_Id"] == null || this.DataEntity["ApplicantId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["ApplicantId_Id"]); }
            set { this.DataEntity["ApplicantId_Id"] = value; }
        }

        public long CurrencyId_Id
        {
            get { return this.DataEntity["CurrencyId_Id"] == null || this.DataEntity["CurrencyId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["CurrencyId_Id"]); }
            set { this.DataEntity["CurrencyId_Id"] = value; }
        }

        public DynamicObjectViewCollection<ReqEntry> ReqEntryList
        {
            // Each read builds a new wrapper. When "ReqEntry" is absent or is not a
            // DynamicObjectCollection, an empty collection with this bill as its parent is made on
            // the spot and never assigned back into DataEntity. Iterating then yields no rows
            // instead of throwing.
            get { return new DynamicObjectViewCollection<ReqEntry>((this.DataEntity["ReqEntry"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
        }

        /// <summary>A link row of an entry (entity FEntity_Link: source bill SBillId, source row SId).</summary>
        public class FEntity_Link : DynamicObjectView
        {
            /// <summary>
            /// Wraps one link row of a requisition entry. Only the conversion from DynamicObject is
            /// defined for this type, so it cannot be converted back to a DynamicObject implicitly.
            /// </summary>
            public FEntity_Link(DynamicObject obj) : base(obj) { }

            public static implicit operator FEntity_Link(DynamicObject obj)
            {
                return obj == null ? null : new FEntity_Link(obj);
            }

            public string SBillId
            {
                // The source ids are read as text. A numeric id stored here, for example 100234,
                // reads as "100234", so comparing it with a long Id needs a conversion by the
                // caller.
                get { return System.Convert.ToString(this.DataEntity["SBillId"]); }
                set { this.DataEntity["SBillId"] = value; }
            }

            public string SId
            {
                get { return System.Convert.ToString(this.DataEntity["SId"]); }
                set { this.DataEntity["SId"] = value; }
            }
        }

        /// <summary>A requisition row (entity ReqEntry).</summary>
        public class ReqEntry : DynamicObjectView
        {
            /// <summary>
            /// Wraps one requisition row. Its members follow the same null and DBNull rules as the
            /// bill-level accessors.
            /// </summary>
            public ReqEntry(DynamicObject obj) : base(obj) { }

            public static implicit operator ReqEntry(DynamicObject obj)
            {
                return obj == null ? null : new ReqEntry(obj);
            }

            public static implicit operator DynamicObject(ReqEntry view)
            {
                return view == null ? null : view.DataEntity;
            }

            public long Id
            {
                get { return this.DataEntity["Id"] == null || this.DataEntity["Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["Id"]); }
                set { this.DataEntity["Id"] = value; }
            }

            public int Seq
            {
                // Convert.ToInt32 throws OverflowException for a stored value outside the int
                // range. It rounds fractional values to the nearest integer, with ties going to
                // even, so 2.5 reads as 2.
                get { return this.DataEntity["Seq"] == null || this.DataEntity["Seq"] is System.DBNull ? default(int) : System.Convert.ToInt32(this.DataEntity["Seq"]); }
                set { this.DataEntity["Seq"] = value; }
            }

            public long MaterialId_Id
            {
                get { return this.DataEntity["MaterialId_Id"] == null || this.DataEntity["MaterialId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["MaterialId_Id"]); }
                set { this.DataEntity["MaterialId_Id"] = value; }
            }

            public PlanOrderBillView.MATERIAL MaterialId
            {
                // Returns a PlanOrderBillView.MATERIAL only when the stored value is a
                // DynamicObject, and null otherwise. The setter writes only the "MaterialId" key
                // and leaves MaterialId_Id unchanged, so the two can disagree after a write.
                get { return this.DataEntity["MaterialId"] is DynamicObject o ? new PlanOrderBillView.MATERIAL(o) : null; }
                set { this.DataEntity["MaterialId"] = value == null ? null : value.DataEntity; }
            }

            public bool PlanConfirm
            {
                // Null or DBNull reads as false. Convert.ToBoolean accepts "True" or "False" text,
                // and treats numbers as true when they are non-zero, so a stored 1 reads as true.
                get { return this.DataEntity["PlanConfirm"] == null || this.DataEntity["PlanConfirm"] is System.DBNull ? default(bool) : System.Convert.ToBoolean(this.DataEntity["PlanConfirm"]); }
                set { this.DataEntity["PlanConfirm"] = value; }
            }

            public long BaseUnitId_Id
            {
                get { return this.DataEntity["BaseUnitId_Id"] == null || this.DataEntity["BaseUnitId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["BaseUnitId_Id"]); }
                set { this.DataEntity["BaseUnitId_Id"] = value; }
            }

            public decimal FBaseUnitQty
            {
                // The base-unit quantity reads as 0 when absent. It is kept beside BaseUnitId_Id
                // as a separate key, and no unit conversion happens in this view.
                get { return this.DataEntity["FBaseUnitQty"] == null || this.DataEntity["FBaseUnitQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["FBaseUnitQty"]); }
                set { this.DataEntity["FBaseUnitQty"] = value; }
            }

            public long AuxpropId_Id
            {
                get { return this.DataEntity["AuxpropId_Id"] == null || this.DataEntity["AuxpropId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["AuxpropId_Id"]); }
                set { this.DataEntity["AuxpropId_Id"] = value; }
            }

            public long BOMNoId_Id
            {
                get { return this.DataEntity["BOMNoId_Id"] == null || this.DataEntity["BOMNoId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["BOMNoId_Id"]); }
                set { this.DataEntity["BOMNoId_Id"] = value; }
            }

            public DateTime? ArrivalDate
            {
                // Unlike the numeric members, a missing date reads as null rather than a default.
                // Text stored here is parsed by Convert.ToDateTime using the current culture.
                // Assigning a null DateTime? stores null.
                get { return this.DataEntity["ArrivalDate"] == null || this.DataEntity["ArrivalDate"] is System.DBNull ? (DateTime?)null : System.Convert.ToDateTime(this.DataEntity["ArrivalDate"]); }
                set { this.DataEntity["ArrivalDate"] = value; }
            }

            public string MtoNo
            {
                // MtoNo reads as an empty string when nothing is stored, never as null.
                get { return System.Convert.ToString(this.DataEntity["MtoNo"]); }
                set { this.DataEntity["MtoNo"] = value; }
            }

            public DynamicObjectViewCollection<FEntity_Link> FEntity_LinkList
            {
                // Follows the ReqEntryList rule: a fresh wrapper on every read, and an unstored
                // empty collection when "FEntity_Link" is missing. A row without links therefore
                // enumerates nothing.
                get { return new DynamicObjectViewCollection<FEntity_Link>((this.DataEntity["FEntity_Link"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
            }
        }
    }
}
