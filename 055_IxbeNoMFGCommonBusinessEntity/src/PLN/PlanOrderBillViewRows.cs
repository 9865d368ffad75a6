// The planned order: more of its properties and its co-product, plan, purchase and material rows.
// Views read and write the named properties of a bill's data object (the ORM names are the view's
// property names, as the callers write them); they convert from and back to DynamicObject.
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.Common.BusinessEntity.PLN
{
    public partial class PlanOrderBillView : DynamicObjectView
    {
        /// <summary>
        /// Wraps a planned order's DynamicObject and its nested rows in typed views whose
        /// properties read and write named entries of the wrapped object, so every value lives in
        /// DataEntity and the views keep no state of their own. Scalar getters turn a null or
        /// DBNull entry into a default (0, false, or a null date) and convert anything else with
        /// System.Convert. Reference getters cast the entry to DynamicObject and let the target
        /// view's implicit operator wrap it, while setters store the wrapped object's DataEntity
        /// back. Row lists are rebuilt as new view collections on every read. The conversions run
        /// both ways, so a view can be passed where a DynamicObject is expected and back again,
        /// with null passing through as null.
        /// </summary>
        public static implicit operator DynamicObject(PlanOrderBillView view)
        {
            return view == null ? null : view.DataEntity;
        }

        /// <summary>
        /// Builds a new view collection over the PLCOBYENTRY entry on each read. When that entry is
        /// missing or is not a DynamicObjectCollection, an empty collection parented to this bill
        /// is made instead, but it is not written into DataEntity, so the next read creates another
        /// empty one.
        /// </summary>
        public DynamicObjectViewCollection<PLCOBYENTRY> PLCOBYENTRYList
        {
            get { return new DynamicObjectViewCollection<PLCOBYENTRY>((this.DataEntity["PLCOBYENTRY"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
        }

        public DateTime? PlanStartDate
        {
            // A null or DBNull entry reads as null rather than DateTime.MinValue. Any other value
            // goes through Convert.ToDateTime, so a string entry is parsed with the current
            // culture, and a value that is neither a date nor parseable text throws.
            get { return this.DataEntity["PlanStartDate"] == null || this.DataEntity["PlanStartDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["PlanStartDate"]); }
            // Assigning null stores a plain null, which the getter reads back as null.
            set { this.DataEntity["PlanStartDate"] = value; }
        }

        public DateTime? FirmStartDate
        {
            // Held under its own key, separate from PlanStartDate. Nothing in this view copies one
            // date into the other.
            get { return this.DataEntity["FirmStartDate"] == null || this.DataEntity["FirmStartDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["FirmStartDate"]); }
            set { this.DataEntity["FirmStartDate"] = value; }
        }

        public long OwnerId_Id
        {
            // A missing id reads as 0, so 0 stands both for no reference and for an absent entry.
            // A decimal entry is rounded by Convert.ToInt64 to the nearest even whole number, for
            // example 2.5 reads as 2 and 3.5 reads as 4.
            get { return this.DataEntity["OwnerId_Id"] == null || this.DataEntity["OwnerId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["OwnerId_Id"]); }
            set { this.DataEntity["OwnerId_Id"] = value; }
        }

        public string ReleaseType
        {
            // Convert.ToString turns a null or DBNull entry into an empty string, so this getter
            // never returns null.
            get { return Convert.ToString(this.DataEntity["ReleaseType"]); }
            set { this.DataEntity["ReleaseType"] = value; }
        }

        public long DemandOrgId_Id
        {
            get { return this.DataEntity["DemandOrgId_Id"] == null || this.DataEntity["DemandOrgId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["DemandOrgId_Id"]); }
            set { this.DataEntity["DemandOrgId_Id"] = value; }
        }

        public Organization SupplyOrgId
        {
            // The as-cast yields null for a missing or non-object entry, and Organization's
            // implicit operator keeps null as null, so a missing organization reads as null rather
            // than as an empty view.
            get { return this.DataEntity["SupplyOrgId"] as DynamicObject; }
            // Stores the view's DataEntity, and assigning null clears the entry.
            set { this.DataEntity["SupplyOrgId"] = value == null ? null : value.DataEntity; }
        }

        public long SupplyMaterialId_Id
        {
            // Read and written under its own key. The SupplyMaterialId setter below writes only
            // the object entry and never touches this id.
            get { return this.DataEntity["SupplyMaterialId_Id"] == null || this.DataEntity["SupplyMaterialId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyMaterialId_Id"]); }
            set { this.DataEntity["SupplyMaterialId_Id"] = value; }
        }

        public MATERIAL SupplyMaterialId
        {
            // Wrapped as MATERIAL, so callers reach the supply material's master id, number and
            // plan and purchase rows through it.
            get { return this.DataEntity["SupplyMaterialId"] as DynamicObject; }
            set { this.DataEntity["SupplyMaterialId"] = value == null ? null : value.DataEntity; }
        }

        public MATERIAL MaterialId
        {
            // The bill's own material, wrapped the same way as SupplyMaterialId but stored under a
            // different key. The two are never compared or synchronised here.
            get { return this.DataEntity["MaterialId"] as DynamicObject; }
            set { this.DataEntity["MaterialId"] = value == null ? null : value.DataEntity; }
        }

        public string DocumentStatus
        {
            get { return Convert.ToString(this.DataEntity["DocumentStatus"]); }
            set { this.DataEntity["DocumentStatus"] = value; }
        }

        public string ReleaseStatus
        {
            // Read as text like DocumentStatus, and a missing value comes back as an empty string
            // rather than null.
            get { return Convert.ToString(this.DataEntity["ReleaseStatus"]); }
            set { this.DataEntity["ReleaseStatus"] = value; }
        }

        public BOM BomId
        {
            // Reads as BOM, which exposes the BOM's master id, number and YIELDRATE. This setter
            // writes only the BomId entry, while BomId_Id is held separately.
            get { return this.DataEntity["BomId"] as DynamicObject; }
            set { this.DataEntity["BomId"] = value == null ? null : value.DataEntity; }
        }

        public DateTime? PlanFinishDate
        {
            get { return this.DataEntity["PlanFinishDate"] == null || this.DataEntity["PlanFinishDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["PlanFinishDate"]); }
            set { this.DataEntity["PlanFinishDate"] = value; }
        }

        public DateTime? FirmFinishDate
        {
            get { return this.DataEntity["FirmFinishDate"] == null || this.DataEntity["FirmFinishDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["FirmFinishDate"]); }
            set { this.DataEntity["FirmFinishDate"] = value; }
        }

        public long UnitID_Id
        {
            // The key spellings differ in case between UnitID_Id and BaseUnitId_Id, and each is
            // used exactly as written.
            get { return this.DataEntity["UnitID_Id"] == null || this.DataEntity["UnitID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["UnitID_Id"]); }
            set { this.DataEntity["UnitID_Id"] = value; }
        }

        public long BaseUnitId_Id
        {
            get { return this.DataEntity["BaseUnitId_Id"] == null || this.DataEntity["BaseUnitId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BaseUnitId_Id"]); }
            set { this.DataEntity["BaseUnitId_Id"] = value; }
        }

        public decimal BaseFirmQty
        {
            // A missing quantity reads as 0, so a firmed quantity of zero and an absent one look
            // the same. Convert.ToDecimal parses a string entry with the current culture.
            get { return this.DataEntity["BaseFirmQty"] == null || this.DataEntity["BaseFirmQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseFirmQty"]); }
            set { this.DataEntity["BaseFirmQty"] = value; }
        }

        public decimal FirmQty
        {
            // Held apart from BaseFirmQty, and this view does no unit conversion between the two.
            get { return this.DataEntity["FirmQty"] == null || this.DataEntity["FirmQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["FirmQty"]); }
            set { this.DataEntity["FirmQty"] = value; }
        }

        public long PrdDeptId_Id
        {
            get { return this.DataEntity["PrdDeptId_Id"] == null || this.DataEntity["PrdDeptId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["PrdDeptId_Id"]); }
            set { this.DataEntity["PrdDeptId_Id"] = value; }
        }

        public long PurDeptId_Id
        {
            get { return this.DataEntity["PurDeptId_Id"] == null || this.DataEntity["PurDeptId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["PurDeptId_Id"]); }
            set { this.DataEntity["PurDeptId_Id"] = value; }
        }

        public string BillNo
        {
            get { return Convert.ToString(this.DataEntity["BillNo"]); }
            set { this.DataEntity["BillNo"] = value; }
        }

        public string FFormId
        {
            get { return Convert.ToString(this.DataEntity["FFormId"]); }
            set { this.DataEntity["FFormId"] = value; }
        }

        public long BomId_Id
        {
            // Id entry kept beside the BomId object under its own key. A missing entry reads as 0.
            get { return this.DataEntity["BomId_Id"] == null || this.DataEntity["BomId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BomId_Id"]); }
            set { this.DataEntity["BomId_Id"] = value; }
        }

        public long AuxPropId_Id
        {
            get { return this.DataEntity["AuxPropId_Id"] == null || this.DataEntity["AuxPropId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["AuxPropId_Id"]); }
            set { this.DataEntity["AuxPropId_Id"] = value; }
        }

        public partial class PLBOMENTRY : DynamicObjectView
        {
            /// <summary>
            /// Lets a BOM row view be passed where a DynamicObject is expected. A null view
            /// converts to null.
            /// </summary>
            public static implicit operator DynamicObject(PLBOMENTRY view)
            {
                return view == null ? null : view.DataEntity;
            }

            public long BOMEntryID
            {
                // A missing entry reads as 0, like the other id getters.
                get { return this.DataEntity["BOMEntryID"] == null || this.DataEntity["BOMEntryID"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BOMEntryID"]); }
                set { this.DataEntity["BOMEntryID"] = value; }
            }

            public MATERIAL MaterialIdChild
            {
                get { return this.DataEntity["MaterialIdChild"] as DynamicObject; }
                set { this.DataEntity["MaterialIdChild"] = value == null ? null : value.DataEntity; }
            }

            /// <summary>
            /// A missing base numerator reads as 0.
            /// </summary>
            public decimal BaseNumerator
            {
                get { return this.DataEntity["BaseNumerator"] == null || this.DataEntity["BaseNumerator"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseNumerator"]); }
                set { this.DataEntity["BaseNumerator"] = value; }
            }

            /// <summary>
            /// A missing base denominator also reads as 0, so any ratio built from BaseNumerator
            /// and BASEDENOMINATOR must check for zero first, because dividing a decimal by zero
            /// throws DivideByZeroException.
            /// </summary>
            public decimal BASEDENOMINATOR
            {
                get { return this.DataEntity["BASEDENOMINATOR"] == null || this.DataEntity["BASEDENOMINATOR"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BASEDENOMINATOR"]); }
                set { this.DataEntity["BASEDENOMINATOR"] = value; }
            }

            public bool ISSkip
            {
                // A null or DBNull entry reads as false. A string entry must be "True" or "False"
                // (case ignored) or Convert.ToBoolean throws FormatException, and a numeric entry
                // reads as true when it is non-zero.
                get { return this.DataEntity["ISSkip"] == null || this.DataEntity["ISSkip"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["ISSkip"]); }
                set { this.DataEntity["ISSkip"] = value; }
            }

            public string PathEntryId
            {
                // Kept as text, so a numeric entry comes back in its string form, and a missing
                // one comes back as an empty string.
                get { return Convert.ToString(this.DataEntity["PathEntryId"]); }
                set { this.DataEntity["PathEntryId"] = value; }
            }

            public long BaseUnitId_Id
            {
                get { return this.DataEntity["BaseUnitId_Id"] == null || this.DataEntity["BaseUnitId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BaseUnitId_Id"]); }
                set { this.DataEntity["BaseUnitId_Id"] = value; }
            }

            public long UnitIDChild_Id
            {
                get { return this.DataEntity["UnitIDChild_Id"] == null || this.DataEntity["UnitIDChild_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["UnitIDChild_Id"]); }
                set { this.DataEntity["UnitIDChild_Id"] = value; }
            }

            /// <summary>
            /// Same zero default as BaseNumerator.
            /// </summary>
            public decimal Numerator
            {
                get { return this.DataEntity["Numerator"] == null || this.DataEntity["Numerator"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["Numerator"]); }
                set { this.DataEntity["Numerator"] = value; }
            }

            /// <summary>
            /// A missing Denominator reads as 0, so it needs the same zero check as BASEDENOMINATOR
            /// before any division.
            /// </summary>
            public decimal Denominator
            {
                get { return this.DataEntity["Denominator"] == null || this.DataEntity["Denominator"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["Denominator"]); }
                set { this.DataEntity["Denominator"] = value; }
            }

            public IxbeNo.MFG.Common.BusinessEntity.PRD.MoBillSplitRowView.UNIT BaseUnitId
            {
                // Typed with the UNIT view nested in MoBillSplitRowView, so this getter relies on
                // that type converting from DynamicObject. BaseUnitId_Id above is held under its
                // own key.
                get { return this.DataEntity["BaseUnitId"] as DynamicObject; }
                set { this.DataEntity["BaseUnitId"] = value == null ? null : value.DataEntity; }
            }

            public DateTime? DemandDate
            {
                // Null or DBNull reads as null, and other values go through Convert.ToDateTime.
                get { return this.DataEntity["DemandDate"] == null || this.DataEntity["DemandDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["DemandDate"]); }
                set { this.DataEntity["DemandDate"] = value; }
            }
        }

        /// <summary>
        /// Row view used as the item type of PLCOBYENTRYList. Every property reads and writes the
        /// wrapped row, and the two-argument constructor also passes a form model to the base
        /// class.
        /// </summary>
        public class PLCOBYENTRY : DynamicObjectView4Model
        {
            // Members 078 reads (types from their names)
            public decimal BaseDemandQty
            {
                get { return this.DataEntity["BaseDemandQty"] == null || this.DataEntity["BaseDemandQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["BaseDemandQty"]); }
                set { this.DataEntity["BaseDemandQty"] = value; }
            }

            public decimal BaseOrderQty
            {
                // Stored separately from OrderQty. No unit conversion between the base and
                // ordinary quantities happens in this view.
                get { return this.DataEntity["BaseOrderQty"] == null || this.DataEntity["BaseOrderQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["BaseOrderQty"]); }
                set { this.DataEntity["BaseOrderQty"] = value; }
            }

            /// <summary>
            /// Wrapped through the UNIT view of MoBillSplitRowView. A missing entry gives null, and
            /// assigning null clears it.
            /// </summary>
            public IxbeNo.MFG.Common.BusinessEntity.PRD.MoBillSplitRowView.UNIT BaseUnitID
            {
                get { return this.DataEntity["BaseUnitID"] as DynamicObject; }
                set { this.DataEntity["BaseUnitID"] = value == null ? null : value.DataEntity; }
            }

            public decimal CobyBaseQty
            {
                // CobyBaseQty, KeyBaseQty and CopyBaseYieldQty are each read from their own entry.
                // The view derives none of them from another, so changing one leaves the others as
                // they were.
                get { return this.DataEntity["CobyBaseQty"] == null || this.DataEntity["CobyBaseQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["CobyBaseQty"]); }
                set { this.DataEntity["CobyBaseQty"] = value; }
            }

            public long CobyEntryId
            {
                // A missing row link reads as 0.
                get { return this.DataEntity["CobyEntryId"] == null || this.DataEntity["CobyEntryId"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["CobyEntryId"]); }
                set { this.DataEntity["CobyEntryId"] = value; }
            }

            public string CopyType
            {
                get { return System.Convert.ToString(this.DataEntity["CopyType"]); }
                set { this.DataEntity["CopyType"] = value; }
            }

            public System.DateTime? DemandDate
            {
                // Null or DBNull reads as null rather than a minimum date.
                get { return this.DataEntity["DemandDate"] == null || this.DataEntity["DemandDate"] is System.DBNull ? (System.DateTime?)null : System.Convert.ToDateTime(this.DataEntity["DemandDate"]); }
                set { this.DataEntity["DemandDate"] = value; }
            }

            public decimal DemandQty
            {
                // A missing demand quantity reads as 0, the same as an explicit zero.
                get { return this.DataEntity["DemandQty"] == null || this.DataEntity["DemandQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["DemandQty"]); }
                set { this.DataEntity["DemandQty"] = value; }
            }

            public System.DateTime? FirmFinishDate
            {
                get { return this.DataEntity["FirmFinishDate"] == null || this.DataEntity["FirmFinishDate"] is System.DBNull ? (System.DateTime?)null : System.Convert.ToDateTime(this.DataEntity["FirmFinishDate"]); }
                set { this.DataEntity["FirmFinishDate"] = value; }
            }

            public decimal FirmQty
            {
                // A missing firm quantity reads as 0. BaseFirmQty further down is its separate
                // base-unit entry.
                get { return this.DataEntity["FirmQty"] == null || this.DataEntity["FirmQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["FirmQty"]); }
                set { this.DataEntity["FirmQty"] = value; }
            }

            public System.DateTime? FirmStartDate
            {
                get { return this.DataEntity["FirmStartDate"] == null || this.DataEntity["FirmStartDate"] is System.DBNull ? (System.DateTime?)null : System.Convert.ToDateTime(this.DataEntity["FirmStartDate"]); }
                set { this.DataEntity["FirmStartDate"] = value; }
            }

            public decimal KeyBaseQty
            {
                get { return this.DataEntity["KeyBaseQty"] == null || this.DataEntity["KeyBaseQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["KeyBaseQty"]); }
                set { this.DataEntity["KeyBaseQty"] = value; }
            }

            public MATERIAL MaterialId
            {
                // Reads the row's material as MATERIAL, so the same plan and purchase lists are
                // reachable from a row as from the bill.
                get { return this.DataEntity["MaterialId"] as DynamicObject; }
                set { this.DataEntity["MaterialId"] = value == null ? null : value.DataEntity; }
            }

            public decimal OrderQty
            {
                get { return this.DataEntity["OrderQty"] == null || this.DataEntity["OrderQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["OrderQty"]); }
                set { this.DataEntity["OrderQty"] = value; }
            }

            public string OutPutOptQueue
            {
                get { return System.Convert.ToString(this.DataEntity["OutPutOptQueue"]); }
                set { this.DataEntity["OutPutOptQueue"] = value; }
            }

            public IxbeNo.MFG.Common.BusinessEntity.PRD.MoBillSplitRowView.UNIT UnitID
            {
                get { return this.DataEntity["UnitID"] as DynamicObject; }
                set { this.DataEntity["UnitID"] = value == null ? null : value.DataEntity; }
            }

            /// <summary>
            /// Wraps a row object with no form model. The implicit conversion from DynamicObject
            /// below always uses this constructor.
            /// </summary>
            public PLCOBYENTRY(DynamicObject obj) : base(obj) { }

            /// <summary>
            /// Also passes a form model to the base class. The conversion operators never use this
            /// constructor, so callers that need the model must call it directly.
            /// </summary>
            public PLCOBYENTRY(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator PLCOBYENTRY(DynamicObject obj)
            {
                // A null object converts to null, so reading a missing row reference never yields
                // an empty view.
                return obj == null ? null : new PLCOBYENTRY(obj);
            }

            public static implicit operator DynamicObject(PLCOBYENTRY view)
            {
                return view == null ? null : view.DataEntity;
            }

     public long AuxPropId_Id
     {
         get { return this.DataEntity["AuxPropId_Id"] == null || this.DataEntity["AuxPropId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["AuxPropId_Id"]); }
         set { this.DataEntity["AuxPropId_Id"] = value; }
     }

     public decimal BaseFirmQty
     {
         get { return this.DataEntity["BaseFirmQty"] == null || this.DataEntity["BaseFirmQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseFirmQty"]); }
         set { this.DataEntity["BaseFirmQty"] = value; }
     }

     /// <summary>
     /// Holds the base unit id separately from the BaseUnitID object above. Setting the object does
     /// not write this entry.
     /// </summary>
     public long BaseUnitID_Id
     {
         get { return this.DataEntity["BaseUnitID_Id"] == null || this.DataEntity["BaseUnitID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BaseUnitID_Id"]); }
         set { this.DataEntity["BaseUnitID_Id"] = value; }
     }

     /// <summary>
     /// A missing value reads as 0.
     /// </summary>
     public decimal CopyBaseYieldQty
     {
         get { return this.DataEntity["CopyBaseYieldQty"] == null || this.DataEntity["CopyBaseYieldQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["CopyBaseYieldQty"]); }
         set { this.DataEntity["CopyBaseYieldQty"] = value; }
     }

     public long Id
     {
         // A missing or DBNull Id reads as 0, so 0 cannot be told apart from an absent key.
         get { return this.DataEntity["Id"] == null || this.DataEntity["Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["Id"]); }
         set { this.DataEntity["Id"] = value; }
     }

     public long MaterialId_Id
     {
         // Id of the row's material, kept apart from the MaterialId object. A missing entry reads
         // as 0.
         get { return this.DataEntity["MaterialId_Id"] == null || this.DataEntity["MaterialId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["MaterialId_Id"]); }
         set { this.DataEntity["MaterialId_Id"] = value; }
     }

     public int Seq
     {
         // Convert.ToInt32 throws OverflowException for a value outside the int range and rounds a
         // fractional value to the nearest even integer, for example 1.5 becomes 2 and 2.5 also
         // becomes 2.
         get { return this.DataEntity["Seq"] == null || this.DataEntity["Seq"] is DBNull ? default(int) : Convert.ToInt32(this.DataEntity["Seq"]); }
         set { this.DataEntity["Seq"] = value; }
     }

     public long UnitID_Id
     {
         get { return this.DataEntity["UnitID_Id"] == null || this.DataEntity["UnitID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["UnitID_Id"]); }
         set { this.DataEntity["UnitID_Id"] = value; }
     }
        }

        /// <summary>
        /// Material view reached from the bill, its BOM rows and its PLCOBYENTRY rows. It exposes
        /// the master id, number, use organization, and the material's MaterialPlan and
        /// MaterialPurchase sub-rows.
        /// </summary>
        public class MATERIAL : DynamicObjectView4Model
        {
            public MATERIAL(DynamicObject obj) : base(obj) { }

            public MATERIAL(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            /// <summary>
            /// A null object converts to null, so a missing material reads as null.
            /// </summary>
            public static implicit operator MATERIAL(DynamicObject obj)
            {
                return obj == null ? null : new MATERIAL(obj);
            }

            public static implicit operator DynamicObject(MATERIAL view)
            {
                return view == null ? null : view.DataEntity;
            }

            /// <summary>The material as the platform's name/number/master-id view (078 SplitService.cs:310 casts it so).</summary>
            public static explicit operator NameNumberMasterIdView(MATERIAL view)
            {
                // Builds a new NameNumberMasterIdView over the same DataEntity on each cast.
                // Because the operator is explicit, callers must write the cast.
                return view == null ? null : new NameNumberMasterIdView(view.DataEntity);
            }

            public long MsterID
            {
                // Reads the entry named msterID, spelled as written with a lower-case first
                // letter. A missing master id reads as 0.
                get { return this.DataEntity["msterID"] == null || this.DataEntity["msterID"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["msterID"]); }
                set { this.DataEntity["msterID"] = value; }
            }

            public DynamicObjectViewCollection<MaterialPlan> MaterialPlanList
            {
                // A new collection is built on every read. When the MaterialPlan entry is missing,
                // a detached empty collection is returned and nothing is written back to the
                // material.
                get { return new DynamicObjectViewCollection<MaterialPlan>((this.DataEntity["MaterialPlan"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
            }

            public DynamicObjectViewCollection<MaterialPurchase> MaterialPurchaseList
            {
                // Same fallback as MaterialPlanList: a missing MaterialPurchase entry gives a new
                // empty collection on each read.
                get { return new DynamicObjectViewCollection<MaterialPurchase>((this.DataEntity["MaterialPurchase"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
            }

            public long UseOrgId_Id
            {
                // A missing use organization reads as 0.
                get { return this.DataEntity["UseOrgId_Id"] == null || this.DataEntity["UseOrgId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["UseOrgId_Id"]); }
                set { this.DataEntity["UseOrgId_Id"] = value; }
            }

            public string Number
            {
                get { return Convert.ToString(this.DataEntity["Number"]); }
                set { this.DataEntity["Number"] = value; }
            }
        }

        /// <summary>
        /// View over one row of the material's MaterialPlan collection. Only MfgPolicyId_Id is
        /// exposed.
        /// </summary>
        public class MaterialPlan : DynamicObjectView4Model
        {
            public MaterialPlan(DynamicObject obj) : base(obj) { }

            public MaterialPlan(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator MaterialPlan(DynamicObject obj)
            {
                return obj == null ? null : new MaterialPlan(obj);
            }

            public static implicit operator DynamicObject(MaterialPlan view)
            {
                return view == null ? null : view.DataEntity;
            }

            public long MfgPolicyId_Id
            {
                // A missing entry reads as 0, so callers cannot tell an unset policy from an
                // absent row field.
                get { return this.DataEntity["MfgPolicyId_Id"] == null || this.DataEntity["MfgPolicyId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["MfgPolicyId_Id"]); }
                set { this.DataEntity["MfgPolicyId_Id"] = value; }
            }
        }

        /// <summary>
        /// View over one row of MaterialPurchaseList, exposing PurchaserId_Id and DefaultVendor_Id.
        /// </summary>
        public class MaterialPurchase : DynamicObjectView4Model
        {
            public MaterialPurchase(DynamicObject obj) : base(obj) { }

            public MaterialPurchase(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator MaterialPurchase(DynamicObject obj)
            {
                return obj == null ? null : new MaterialPurchase(obj);
            }

            public static implicit operator DynamicObject(MaterialPurchase view)
            {
                return view == null ? null : view.DataEntity;
            }

            public long PurchaserId_Id
            {
                // Reads as 0 when the entry is missing or DBNull.
                get { return this.DataEntity["PurchaserId_Id"] == null || this.DataEntity["PurchaserId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["PurchaserId_Id"]); }
                set { this.DataEntity["PurchaserId_Id"] = value; }
            }

            public long DefaultVendor_Id
            {
                // Also reads as 0 when absent, so check for 0 before treating it as a real vendor
                // id.
                get { return this.DataEntity["DefaultVendor_Id"] == null || this.DataEntity["DefaultVendor_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["DefaultVendor_Id"]); }
                set { this.DataEntity["DefaultVendor_Id"] = value; }
            }
        }

        /// <summary>
        /// Organization view that the bill's SupplyOrgId wraps. Only the multi-language Name is
        /// exposed.
        /// </summary>
        public class Organization : DynamicObjectView4Model
        {
            // Members 078 reads (types from their names)
            public LocaleValue Name
            {
                // The as-cast yields null when the entry is missing or is not a LocaleValue, so
                // callers must null-check before reading text in any language.
                get { return this.DataEntity["Name"] as LocaleValue; }
                set { this.DataEntity["Name"] = value; }
            }

            public Organization(DynamicObject obj) : base(obj) { }

            public Organization(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator Organization(DynamicObject obj)
            {
                return obj == null ? null : new Organization(obj);
            }

            public static implicit operator DynamicObject(Organization view)
            {
                return view == null ? null : view.DataEntity;
            }
        }

        /// <summary>
        /// BOM view that the bill's BomId wraps, exposing its master id, yield rate and number.
        /// </summary>
        public class BOM : DynamicObjectView4Model
        {
            public BOM(DynamicObject obj) : base(obj) { }

            public BOM(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator BOM(DynamicObject obj)
            {
                return obj == null ? null : new BOM(obj);
            }

            public static implicit operator DynamicObject(BOM view)
            {
                return view == null ? null : view.DataEntity;
            }

            public long MsterID
            {
                // Uses the same lower-case msterID key as MATERIAL.MsterID. A missing value reads
                // as 0.
                get { return this.DataEntity["msterID"] == null || this.DataEntity["msterID"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["msterID"]); }
                set { this.DataEntity["msterID"] = value; }
            }

            public decimal YIELDRATE
            {
                // A missing yield rate reads as 0, so any quantity divided by YIELDRATE needs a
                // zero check first. The value is returned exactly as stored, with no scaling
                // applied here.
                get { return this.DataEntity["YIELDRATE"] == null || this.DataEntity["YIELDRATE"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["YIELDRATE"]); }
                set { this.DataEntity["YIELDRATE"] = value; }
            }

            public string Number
            {
                // A missing number comes back as an empty string rather than null.
                get { return Convert.ToString(this.DataEntity["Number"]); }
                set { this.DataEntity["Number"] = value; }
            }
        }
    }
}
