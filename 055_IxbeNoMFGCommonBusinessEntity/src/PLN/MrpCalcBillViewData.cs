// The MRP calculation bill: its compute, demand, supply and plan-area rows.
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
    public partial class MrpCalcBillView : DynamicObjectView
    {
        public static implicit operator DynamicObject(MrpCalcBillView view)
        {
            return view == null ? null : view.DataEntity;
        }

        /// <summary>
        /// Each read wraps the DemandData entry in a new collection view, so two reads give two
        /// wrapper objects over the same stored collection when one exists. If the entry is missing
        /// or holds something other than a DynamicObjectCollection, the view is built over a fresh
        /// empty collection whose parent is this bill's DataEntity. That fallback is created again
        /// on every read, and this getter never assigns it back to the entry.
        /// </summary>
        public DynamicObjectViewCollection<DemandData> DemandDataList
        {
            get { return new DynamicObjectViewCollection<DemandData>((this.DataEntity["DemandData"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
        }

        /// <summary>
        /// Uses the same wrapping and fallback rules as DemandDataList, applied to the SupplyData
        /// entry. Rows come back typed as SupplyData through the collection's generic argument.
        /// </summary>
        public DynamicObjectViewCollection<SupplyData> SupplyDataList
        {
            get { return new DynamicObjectViewCollection<SupplyData>((this.DataEntity["SupplyData"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
        }

        /// <summary>
        /// Convert.ToString turns a missing or DBNull entry into an empty string instead of null,
        /// so a caller testing for an absent number should use string.IsNullOrEmpty rather than a
        /// null check.
        /// </summary>
        public string BillNo
        {
            get { return Convert.ToString(this.DataEntity["BillNo"]); }
            set { this.DataEntity["BillNo"] = value; }
        }

        /// <summary>
        /// The Id is read as text whatever type is stored, so a stored number 1001 reads back as
        /// "1001". The setter writes a string, so after a set the entry holds a string even if it
        /// held a number before.
        /// </summary>
        public string Id
        {
            get { return Convert.ToString(this.DataEntity["Id"]); }
            set { this.DataEntity["Id"] = value; }
        }

        /// <summary>
        /// Uses the same new-wrapper-per-read and empty-fallback rules as DemandDataList, over the
        /// PlanAreaData entry.
        /// </summary>
        public DynamicObjectViewCollection<PlanAreaData> PlanAreaDataList
        {
            get { return new DynamicObjectViewCollection<PlanAreaData>((this.DataEntity["PlanAreaData"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
        }

        /// <summary>
        /// Uses the same rules again, over the ComputeData entry. Callers that add rows should read
        /// the property once and keep the wrapper, because each read builds a new one.
        /// </summary>
        public DynamicObjectViewCollection<ComputeData> ComputeDataList
        {
            get { return new DynamicObjectViewCollection<ComputeData>((this.DataEntity["ComputeData"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
        }

        public string FFormId
        {
            get { return Convert.ToString(this.DataEntity["FFormId"]); }
            set { this.DataEntity["FFormId"] = value; }
        }

        /// <summary>
        /// Both null and DBNull read back as null, and any other value goes through
        /// Convert.ToDateTime. A stored string is parsed with the current culture, and one that
        /// can't be parsed throws FormatException. The setter stores the nullable as given:
        /// assigning null writes null, never DBNull, while assigning a date writes a boxed
        /// DateTime.
        /// </summary>
        public DateTime? EndDate
        {
            get { return this.DataEntity["EndDate"] == null || this.DataEntity["EndDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["EndDate"]); }
            set { this.DataEntity["EndDate"] = value; }
        }

        /// <summary>
        /// A missing or DBNull entry reads as false, so an unset flag and an explicit false look
        /// the same to callers. Convert.ToBoolean accepts bools and numbers, where nonzero is true,
        /// and the strings "True" and "False"; a stored string such as "1" throws FormatException.
        /// </summary>
        public bool IsMpsPlan
        {
            get { return this.DataEntity["IsMpsPlan"] == null || this.DataEntity["IsMpsPlan"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["IsMpsPlan"]); }
            set { this.DataEntity["IsMpsPlan"] = value; }
        }

        /// <summary>
        /// Follows the same rules as IsMpsPlan. The two flags are read and written on their own,
        /// and nothing here stops both from being true or both false.
        /// </summary>
        public bool IsMrpPlan
        {
            get { return this.DataEntity["IsMrpPlan"] == null || this.DataEntity["IsMrpPlan"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["IsMrpPlan"]); }
            set { this.DataEntity["IsMrpPlan"] = value; }
        }

        /// <summary>
        /// A missing or DBNull entry gives 0, so 0 means both "not set" and a stored zero.
        /// Convert.ToInt64 rounds fractional values to even: a stored 2.5m reads as 2 and 3.5m as
        /// 4. A value outside the long range throws OverflowException.
        /// </summary>
        public long PlanSchemaId_Id
        {
            get { return this.DataEntity["PlanSchemaId_Id"] == null || this.DataEntity["PlanSchemaId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["PlanSchemaId_Id"]); }
            set { this.DataEntity["PlanSchemaId_Id"] = value; }
        }

        /// <summary>
        /// The as cast yields null both when the entry is missing and when it holds anything other
        /// than a byte array, so a null result does not tell these two cases apart.
        /// </summary>
        public byte[] ContextXml
        {
            get { return this.DataEntity["ContextXml"] as byte[]; }
            set { this.DataEntity["ContextXml"] = value; }
        }

        /// <summary>
        /// Wraps one row of the compute collection. Every member reads and writes the wrapped row
        /// by key on each call, with nothing cached in the view, so a change made straight on the
        /// DynamicObject shows at once through the view and the other way round.
        /// </summary>
        public class ComputeData : DynamicObjectView4Model
        {
            /// <summary>
            /// Both constructors only forward to the base class, and the second also supplies a
            /// form model. Neither constructor checks obj for null here.
            /// </summary>
            public ComputeData(DynamicObject obj) : base(obj) { }

            public ComputeData(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            /// <summary>
            /// Null stays null, and any other row gets a new view on each conversion. Converting
            /// the same row twice therefore gives two distinct view objects that share one
            /// DynamicObject.
            /// </summary>
            public static implicit operator ComputeData(DynamicObject obj)
            {
                return obj == null ? null : new ComputeData(obj);
            }

            /// <summary>
            /// Unwraps to DataEntity and maps null to null, so a row can pass from view to
            /// DynamicObject and back without its data being rebuilt.
            /// </summary>
            public static implicit operator DynamicObject(ComputeData view)
            {
                return view == null ? null : view.DataEntity;
            }

            /// <summary>
            /// The four Relation text fields are each read with Convert.ToString, so a missing
            /// entry reads as an empty string. They are separate keys, and setting one never fills
            /// in the others.
            /// </summary>
            public string RelationBillNo
            {
                get { return Convert.ToString(this.DataEntity["RelationBillNo"]); }
                set { this.DataEntity["RelationBillNo"] = value; }
            }

            public string RelationFormId_Id
            {
                get { return Convert.ToString(this.DataEntity["RelationFormId_Id"]); }
                set { this.DataEntity["RelationFormId_Id"] = value; }
            }

            public string RelationInterId
            {
                get { return Convert.ToString(this.DataEntity["RelationInterId"]); }
                set { this.DataEntity["RelationInterId"] = value; }
            }

            public string RelationEntryId
            {
                get { return Convert.ToString(this.DataEntity["RelationEntryId"]); }
                set { this.DataEntity["RelationEntryId"] = value; }
            }

            /// <summary>
            /// A missing or DBNull entry reads as 0, so a sequence of 0 cannot be told apart from
            /// an unset one.
            /// </summary>
            public long RelationEntrySeq
            {
                get { return this.DataEntity["RelationEntrySeq"] == null || this.DataEntity["RelationEntrySeq"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["RelationEntrySeq"]); }
                set { this.DataEntity["RelationEntrySeq"] = value; }
            }

            /// <summary>
            /// Holds only the numeric id. The compute row has no object-valued material entry,
            /// unlike DemandData and SupplyData, which hold a MaterialId object as well.
            /// </summary>
            public long RelationMaterialId_Id
            {
                get { return this.DataEntity["RelationMaterialId_Id"] == null || this.DataEntity["RelationMaterialId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["RelationMaterialId_Id"]); }
                set { this.DataEntity["RelationMaterialId_Id"] = value; }
            }

            /// <summary>
            /// The numeric getters from here on share one pattern. Null or DBNull gives 0, anything
            /// else goes through Convert.ToInt64, and a value that can't be converted throws.
            /// </summary>
            public long WorkCalId_Id
            {
                get { return this.DataEntity["WorkCalId_Id"] == null || this.DataEntity["WorkCalId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["WorkCalId_Id"]); }
                set { this.DataEntity["WorkCalId_Id"] = value; }
            }

            public long BomId_Id
            {
                get { return this.DataEntity["BomId_Id"] == null || this.DataEntity["BomId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BomId_Id"]); }
                set { this.DataEntity["BomId_Id"] = value; }
            }

            public long DemandOrgId_Id
            {
                get { return this.DataEntity["DemandOrgId_Id"] == null || this.DataEntity["DemandOrgId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["DemandOrgId_Id"]); }
                set { this.DataEntity["DemandOrgId_Id"] = value; }
            }

            /// <summary>
            /// Reads the key AuxPropID, not AuxPropId_Id as the demand and supply rows do. Keys are
            /// matched exactly as written, so a value stored under one name is not seen under the
            /// other.
            /// </summary>
            public long AuxPropID
            {
                get { return this.DataEntity["AuxPropID"] == null || this.DataEntity["AuxPropID"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["AuxPropID"]); }
                set { this.DataEntity["AuxPropID"] = value; }
            }

     /// <summary>
     /// The ComputeId key also appears on demand and supply rows. This setter writes only this row,
     /// and nothing here keeps the copies in step.
     /// </summary>
     public string ComputeId
     {
         get { return Convert.ToString(this.DataEntity["ComputeId"]); }
         set { this.DataEntity["ComputeId"] = value; }
     }
        }

        /// <summary>
        /// Wraps one demand row. Most members map one key each, but BomId, MaterialId and
        /// BaseUnitID hold a referenced object next to a separate numeric _Id entry.
        /// </summary>
        public class DemandData : DynamicObjectView4Model
        {
            // Members 078 reads (types from their names)
            public IxbeNo.MFG.Common.BusinessEntity.PRD.MoBillSplitRowView.UNIT BaseUnitID
            {
                // The entry is cast with as, so any value that is not a DynamicObject reaches the
                // conversion to the unit view type as null.
                get { return this.DataEntity["BaseUnitID"] as DynamicObject; }
                // The setter stores only the wrapped object. The separate BaseUnitID_Id entry is
                // left as it was, so the two can disagree until both are set.
                set { this.DataEntity["BaseUnitID"] = value == null ? null : value.DataEntity; }
            }

            public string DosageType
            {
                get { return System.Convert.ToString(this.DataEntity["DosageType"]); }
                set { this.DataEntity["DosageType"] = value; }
            }

            /// <summary>
            /// Returns 0 when the entry is absent, which is the same value callers get for a stored
            /// organisation id of 0.
            /// </summary>
            public long OrgId_Id
            {
                get { return this.DataEntity["OrgId_Id"] == null || this.DataEntity["OrgId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["OrgId_Id"]); }
                set { this.DataEntity["OrgId_Id"] = value; }
            }

            /// <summary>
            /// Both constructors only forward to the base class, and the two-argument form also
            /// passes the form model along.
            /// </summary>
            public DemandData(DynamicObject obj) : base(obj) { }

            public DemandData(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            /// <summary>
            /// Builds a new DemandData each time, so identity checks between converted views
            /// compare wrappers rather than rows.
            /// </summary>
            public static implicit operator DemandData(DynamicObject obj)
            {
                return obj == null ? null : new DemandData(obj);
            }

            /// <summary>
            /// Unwraps back to DataEntity, and a null view gives null.
            /// </summary>
            public static implicit operator DynamicObject(DemandData view)
            {
                return view == null ? null : view.DataEntity;
            }

            /// <summary>
            /// The relation reference is held as text (form, entry and inter id), while
            /// RelationEntrySeq further down is numeric. Missing text entries read as empty
            /// strings.
            /// </summary>
            public string RelationFormId_Id
            {
                get { return Convert.ToString(this.DataEntity["RelationFormId_Id"]); }
                set { this.DataEntity["RelationFormId_Id"] = value; }
            }

            public string RelationEntryId
            {
                get { return Convert.ToString(this.DataEntity["RelationEntryId"]); }
                set { this.DataEntity["RelationEntryId"] = value; }
            }

            public string RelationInterId
            {
                get { return Convert.ToString(this.DataEntity["RelationInterId"]); }
                set { this.DataEntity["RelationInterId"] = value; }
            }

     /// <summary>
     /// Numeric key with the _Id suffix, unlike the compute row's AuxPropID. A missing entry reads
     /// as 0.
     /// </summary>
     public long AuxPropId_Id
     {
         get { return this.DataEntity["AuxPropId_Id"] == null || this.DataEntity["AuxPropId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["AuxPropId_Id"]); }
         set { this.DataEntity["AuxPropId_Id"] = value; }
     }

     /// <summary>
     /// Decimal getters share one pattern: null or DBNull gives 0m, and anything else goes through
     /// Convert.ToDecimal. A stored double 0.1 therefore reads as 0.1m, and a string is parsed with
     /// the current culture.
     /// </summary>
     public decimal BaseDemandQty
     {
         get { return this.DataEntity["BaseDemandQty"] == null || this.DataEntity["BaseDemandQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseDemandQty"]); }
         set { this.DataEntity["BaseDemandQty"] = value; }
     }

     /// <summary>
     /// The numerator and denominator are stored and read separately, and nothing here computes a
     /// ratio. A missing denominator reads as 0m, so a caller dividing BaseNumerator by it must
     /// guard against zero or get DivideByZeroException.
     /// </summary>
     public decimal BaseDenominator
     {
         get { return this.DataEntity["BaseDenominator"] == null || this.DataEntity["BaseDenominator"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseDenominator"]); }
         set { this.DataEntity["BaseDenominator"] = value; }
     }

     /// <summary>
     /// Each base quantity is its own entry next to its plain counterpart (ExecQty, GrossQty,
     /// OrderQty, DemandQty, Qty). Setting one never updates the other, so a caller changing a
     /// quantity must write both if both are read later.
     /// </summary>
     public decimal BaseExecQty
     {
         get { return this.DataEntity["BaseExecQty"] == null || this.DataEntity["BaseExecQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseExecQty"]); }
         set { this.DataEntity["BaseExecQty"] = value; }
     }

     public decimal BaseFixScrapQty
     {
         get { return this.DataEntity["BaseFixScrapQty"] == null || this.DataEntity["BaseFixScrapQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseFixScrapQty"]); }
         set { this.DataEntity["BaseFixScrapQty"] = value; }
     }

     public decimal BaseGrossQty
     {
         get { return this.DataEntity["BaseGrossQty"] == null || this.DataEntity["BaseGrossQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseGrossQty"]); }
         set { this.DataEntity["BaseGrossQty"] = value; }
     }

     public decimal BaseNumerator
     {
         get { return this.DataEntity["BaseNumerator"] == null || this.DataEntity["BaseNumerator"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseNumerator"]); }
         set { this.DataEntity["BaseNumerator"] = value; }
     }

     public decimal BaseOrderQty
     {
         get { return this.DataEntity["BaseOrderQty"] == null || this.DataEntity["BaseOrderQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseOrderQty"]); }
         set { this.DataEntity["BaseOrderQty"] = value; }
     }

     public decimal BaseParentDemandQty
     {
         get { return this.DataEntity["BaseParentDemandQty"] == null || this.DataEntity["BaseParentDemandQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseParentDemandQty"]); }
         set { this.DataEntity["BaseParentDemandQty"] = value; }
     }

     public decimal BaseQty
     {
         get { return this.DataEntity["BaseQty"] == null || this.DataEntity["BaseQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseQty"]); }
         set { this.DataEntity["BaseQty"] = value; }
     }

     /// <summary>
     /// Independent of the BaseUnitID object above. Writing this id does not replace the referenced
     /// unit object, and writing the object does not change this id.
     /// </summary>
     public long BaseUnitID_Id
     {
         get { return this.DataEntity["BaseUnitID_Id"] == null || this.DataEntity["BaseUnitID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BaseUnitID_Id"]); }
         set { this.DataEntity["BaseUnitID_Id"] = value; }
     }

     public long BomEntryId
     {
         get { return this.DataEntity["BomEntryId"] == null || this.DataEntity["BomEntryId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BomEntryId"]); }
         set { this.DataEntity["BomEntryId"] = value; }
     }

     /// <summary>
     /// Unlike BaseUnitID, this getter builds the NameNumberMasterIdView itself. It returns null
     /// when the entry is missing or not a DynamicObject, and builds a new view on every read.
     /// </summary>
     public NameNumberMasterIdView BomId
     {
         get { DynamicObject o = this.DataEntity["BomId"] as DynamicObject; return o == null ? null : new NameNumberMasterIdView(o); }
         // Stores only the view's DataEntity, and leaves the BomId_Id entry below untouched.
         set { this.DataEntity["BomId"] = value == null ? null : value.DataEntity; }
     }

     public long BomId_Id
     {
         get { return this.DataEntity["BomId_Id"] == null || this.DataEntity["BomId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BomId_Id"]); }
         set { this.DataEntity["BomId_Id"] = value; }
     }

     public string ComputeId
     {
         get { return Convert.ToString(this.DataEntity["ComputeId"]); }
         set { this.DataEntity["ComputeId"] = value; }
     }

     /// <summary>
     /// DPlanDimKey and PlanDimKey are two separate text keys on the same row. They are read and
     /// written independently, and empty when absent.
     /// </summary>
     public string DPlanDimKey
     {
         get { return Convert.ToString(this.DataEntity["DPlanDimKey"]); }
         set { this.DataEntity["DPlanDimKey"] = value; }
     }

     public string DataSource
     {
         get { return Convert.ToString(this.DataEntity["DataSource"]); }
         set { this.DataEntity["DataSource"] = value; }
     }

     /// <summary>
     /// Missing or DBNull gives null. The setter stores null rather than DBNull when cleared.
     /// </summary>
     public DateTime? DemandDate
     {
         get { return this.DataEntity["DemandDate"] == null || this.DataEntity["DemandDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["DemandDate"]); }
         set { this.DataEntity["DemandDate"] = value; }
     }

     /// <summary>
     /// Nested collection of the demand row itself. When absent, the fallback collection is
     /// parented to this demand row's DataEntity rather than to the bill, and as with the
     /// bill-level lists it is rebuilt on each read and not stored.
     /// </summary>
     public DynamicObjectViewCollection<MrpCalcBillView.DemandEntity_Src> DemandEntity_SrcList
     {
         get { return new DynamicObjectViewCollection<MrpCalcBillView.DemandEntity_Src>((this.DataEntity["DemandEntity_Src"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
     }

     public long DemandOrgId_Id
     {
         get { return this.DataEntity["DemandOrgId_Id"] == null || this.DataEntity["DemandOrgId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["DemandOrgId_Id"]); }
         set { this.DataEntity["DemandOrgId_Id"] = value; }
     }

     public decimal DemandQty
     {
         get { return this.DataEntity["DemandQty"] == null || this.DataEntity["DemandQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["DemandQty"]); }
         set { this.DataEntity["DemandQty"] = value; }
     }

     public string DemandType
     {
         get { return Convert.ToString(this.DataEntity["DemandType"]); }
         set { this.DataEntity["DemandType"] = value; }
     }

     public decimal ExecQty
     {
         get { return this.DataEntity["ExecQty"] == null || this.DataEntity["ExecQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["ExecQty"]); }
         set { this.DataEntity["ExecQty"] = value; }
     }

     /// <summary>
     /// Read as a long, so a stored fractional value is rounded to even by Convert.ToInt64, and a
     /// missing entry reads as 0.
     /// </summary>
     public long ExtendControl
     {
         get { return this.DataEntity["ExtendControl"] == null || this.DataEntity["ExtendControl"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["ExtendControl"]); }
         set { this.DataEntity["ExtendControl"] = value; }
     }

     public decimal GrossQty
     {
         get { return this.DataEntity["GrossQty"] == null || this.DataEntity["GrossQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["GrossQty"]); }
         set { this.DataEntity["GrossQty"] = value; }
     }

     /// <summary>
     /// Reads the row id as text, so a numeric id 42 reads as "42". The setter replaces it with a
     /// string.
     /// </summary>
     public string Id
     {
         get { return Convert.ToString(this.DataEntity["Id"]); }
         set { this.DataEntity["Id"] = value; }
     }

     /// <summary>
     /// The supply row keeps its receiving organisation under a differently spelled key,
     /// InStockOrgId, without the _Id suffix. Code that copies between row types must map the two
     /// names by hand.
     /// </summary>
     public long InstockOrgId_Id
     {
         get { return this.DataEntity["InstockOrgId_Id"] == null || this.DataEntity["InstockOrgId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["InstockOrgId_Id"]); }
         set { this.DataEntity["InstockOrgId_Id"] = value; }
     }

     /// <summary>
     /// Same null-or-new-view behaviour as BomId. The paired MaterialId_Id is a separate entry that
     /// this setter does not change.
     /// </summary>
     public NameNumberMasterIdView MaterialId
     {
         get { DynamicObject o = this.DataEntity["MaterialId"] as DynamicObject; return o == null ? null : new NameNumberMasterIdView(o); }
         set { this.DataEntity["MaterialId"] = value == null ? null : value.DataEntity; }
     }

     public long MaterialId_Id
     {
         get { return this.DataEntity["MaterialId_Id"] == null || this.DataEntity["MaterialId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["MaterialId_Id"]); }
         set { this.DataEntity["MaterialId_Id"] = value; }
     }

     public string MaterialType
     {
         get { return Convert.ToString(this.DataEntity["MaterialType"]); }
         set { this.DataEntity["MaterialType"] = value; }
     }

     public string MergeRowId
     {
         get { return Convert.ToString(this.DataEntity["MergeRowId"]); }
         set { this.DataEntity["MergeRowId"] = value; }
     }

     public string MtoNo
     {
         get { return Convert.ToString(this.DataEntity["MtoNo"]); }
         set { this.DataEntity["MtoNo"] = value; }
     }

     public decimal OrderQty
     {
         get { return this.DataEntity["OrderQty"] == null || this.DataEntity["OrderQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["OrderQty"]); }
         set { this.DataEntity["OrderQty"] = value; }
     }

     /// <summary>
     /// The owner id and owner type are separate entries. A caller setting the owner should set
     /// both, since neither setter touches the other.
     /// </summary>
     public long OwnerId_Id
     {
         get { return this.DataEntity["OwnerId_Id"] == null || this.DataEntity["OwnerId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["OwnerId_Id"]); }
         set { this.DataEntity["OwnerId_Id"] = value; }
     }

     public string OwnerTypeId
     {
         get { return Convert.ToString(this.DataEntity["OwnerTypeId"]); }
         set { this.DataEntity["OwnerTypeId"] = value; }
     }

     /// <summary>
     /// The Parent fields hold the parent reference as text. ParentBomId_Id is the only numeric one
     /// among them, and it reads as 0 when absent.
     /// </summary>
     public string ParentBillNo
     {
         get { return Convert.ToString(this.DataEntity["ParentBillNo"]); }
         set { this.DataEntity["ParentBillNo"] = value; }
     }

     public long ParentBomId_Id
     {
         get { return this.DataEntity["ParentBomId_Id"] == null || this.DataEntity["ParentBomId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["ParentBomId_Id"]); }
         set { this.DataEntity["ParentBomId_Id"] = value; }
     }

     public string ParentEntryId
     {
         get { return Convert.ToString(this.DataEntity["ParentEntryId"]); }
         set { this.DataEntity["ParentEntryId"] = value; }
     }

     public string ParentFormId_Id
     {
         get { return Convert.ToString(this.DataEntity["ParentFormId_Id"]); }
         set { this.DataEntity["ParentFormId_Id"] = value; }
     }

     public string ParentInterId
     {
         get { return Convert.ToString(this.DataEntity["ParentInterId"]); }
         set { this.DataEntity["ParentInterId"] = value; }
     }

     public string ParentRowId
     {
         get { return Convert.ToString(this.DataEntity["ParentRowId"]); }
         set { this.DataEntity["ParentRowId"] = value; }
     }

     public string PlanDimKey
     {
         get { return Convert.ToString(this.DataEntity["PlanDimKey"]); }
         set { this.DataEntity["PlanDimKey"] = value; }
     }

     /// <summary>
     /// The start and finish dates are independent nullable entries. Nothing here checks that the
     /// start falls on or before the finish.
     /// </summary>
     public DateTime? PlanFinishDate
     {
         get { return this.DataEntity["PlanFinishDate"] == null || this.DataEntity["PlanFinishDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["PlanFinishDate"]); }
         set { this.DataEntity["PlanFinishDate"] = value; }
     }

     public DateTime? PlanStartDate
     {
         get { return this.DataEntity["PlanStartDate"] == null || this.DataEntity["PlanStartDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["PlanStartDate"]); }
         set { this.DataEntity["PlanStartDate"] = value; }
     }

     /// <summary>
     /// The priority reads as 0 when absent, which callers cannot tell apart from an explicit 0.
     /// </summary>
     public long Priority
     {
         get { return this.DataEntity["Priority"] == null || this.DataEntity["Priority"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["Priority"]); }
         set { this.DataEntity["Priority"] = value; }
     }

     public decimal Qty
     {
         get { return this.DataEntity["Qty"] == null || this.DataEntity["Qty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["Qty"]); }
         set { this.DataEntity["Qty"] = value; }
     }

     public string RelationBillNo
     {
         get { return Convert.ToString(this.DataEntity["RelationBillNo"]); }
         set { this.DataEntity["RelationBillNo"] = value; }
     }

     public long RelationEntrySeq
     {
         get { return this.DataEntity["RelationEntrySeq"] == null || this.DataEntity["RelationEntrySeq"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["RelationEntrySeq"]); }
         set { this.DataEntity["RelationEntrySeq"] = value; }
     }

     public string ReleaseType
     {
         get { return Convert.ToString(this.DataEntity["ReleaseType"]); }
         set { this.DataEntity["ReleaseType"] = value; }
     }

     /// <summary>
     /// Numeric group value that reads as 0 when absent. Rows with no group and rows stored under
     /// group 0 therefore read the same.
     /// </summary>
     public long ReplaceGroup
     {
         get { return this.DataEntity["ReplaceGroup"] == null || this.DataEntity["ReplaceGroup"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["ReplaceGroup"]); }
         set { this.DataEntity["ReplaceGroup"] = value; }
     }

     public string ReserveType
     {
         get { return Convert.ToString(this.DataEntity["ReserveType"]); }
         set { this.DataEntity["ReserveType"] = value; }
     }

     /// <summary>
     /// RowId, ParentRowId, SrcRowId and MergeRowId are all plain text, and linking rows by them
     /// depends on exact string equality.
     /// </summary>
     public string RowId
     {
         get { return Convert.ToString(this.DataEntity["RowId"]); }
         set { this.DataEntity["RowId"] = value; }
     }

     public long SMId_Id
     {
         get { return this.DataEntity["SMId_Id"] == null || this.DataEntity["SMId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SMId_Id"]); }
         set { this.DataEntity["SMId_Id"] = value; }
     }

     /// <summary>
     /// The sale order fields are read as longs (SaleOrderId, SaleOrderEntryId, SaleOrderEntrySeq),
     /// while SaleOrderNo is text. Missing numbers read as 0 and a missing number text reads as
     /// empty.
     /// </summary>
     public long SaleOrderEntryId
     {
         get { return this.DataEntity["SaleOrderEntryId"] == null || this.DataEntity["SaleOrderEntryId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SaleOrderEntryId"]); }
         set { this.DataEntity["SaleOrderEntryId"] = value; }
     }

     public long SaleOrderEntrySeq
     {
         get { return this.DataEntity["SaleOrderEntrySeq"] == null || this.DataEntity["SaleOrderEntrySeq"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SaleOrderEntrySeq"]); }
         set { this.DataEntity["SaleOrderEntrySeq"] = value; }
     }

     public long SaleOrderId
     {
         get { return this.DataEntity["SaleOrderId"] == null || this.DataEntity["SaleOrderId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SaleOrderId"]); }
         set { this.DataEntity["SaleOrderId"] = value; }
     }

     public string SaleOrderNo
     {
         get { return Convert.ToString(this.DataEntity["SaleOrderNo"]); }
         set { this.DataEntity["SaleOrderNo"] = value; }
     }

     /// <summary>
     /// Like the other decimals, a missing rate reads as 0m. A caller applying it as a multiplier
     /// then gets no scrap rather than an error.
     /// </summary>
     public decimal ScrapRate
     {
         get { return this.DataEntity["ScrapRate"] == null || this.DataEntity["ScrapRate"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["ScrapRate"]); }
         set { this.DataEntity["ScrapRate"] = value; }
     }

     /// <summary>
     /// SortDate is its own entry, separate from DemandDate, so changing DemandDate through this
     /// view does not change it.
     /// </summary>
     public DateTime? SortDate
     {
         get { return this.DataEntity["SortDate"] == null || this.DataEntity["SortDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["SortDate"]); }
         set { this.DataEntity["SortDate"] = value; }
     }

     /// <summary>
     /// The source reference uses the same text-plus-numeric-sequence layout as the relation
     /// fields. SrcEntrySeq reads as 0 when absent.
     /// </summary>
     public string SrcBillNo
     {
         get { return Convert.ToString(this.DataEntity["SrcBillNo"]); }
         set { this.DataEntity["SrcBillNo"] = value; }
     }

     public string SrcEntryId
     {
         get { return Convert.ToString(this.DataEntity["SrcEntryId"]); }
         set { this.DataEntity["SrcEntryId"] = value; }
     }

     public long SrcEntrySeq
     {
         get { return this.DataEntity["SrcEntrySeq"] == null || this.DataEntity["SrcEntrySeq"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SrcEntrySeq"]); }
         set { this.DataEntity["SrcEntrySeq"] = value; }
     }

     public string SrcFormId_Id
     {
         get { return Convert.ToString(this.DataEntity["SrcFormId_Id"]); }
         set { this.DataEntity["SrcFormId_Id"] = value; }
     }

     public string SrcInterId
     {
         get { return Convert.ToString(this.DataEntity["SrcInterId"]); }
         set { this.DataEntity["SrcInterId"] = value; }
     }

     public string SrcRowId
     {
         get { return Convert.ToString(this.DataEntity["SrcRowId"]); }
         set { this.DataEntity["SrcRowId"] = value; }
     }

     /// <summary>
     /// Reads as 0m when absent, like ScrapRate.
     /// </summary>
     public decimal SupRate
     {
         get { return this.DataEntity["SupRate"] == null || this.DataEntity["SupRate"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["SupRate"]); }
         set { this.DataEntity["SupRate"] = value; }
     }

     public long SupplyOrgId_Id
     {
         get { return this.DataEntity["SupplyOrgId_Id"] == null || this.DataEntity["SupplyOrgId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyOrgId_Id"]); }
         set { this.DataEntity["SupplyOrgId_Id"] = value; }
     }

     /// <summary>
     /// UnitId_Id and BaseUnitID_Id are separate ids, and no conversion between them happens in
     /// this view.
     /// </summary>
     public long UnitId_Id
     {
         get { return this.DataEntity["UnitId_Id"] == null || this.DataEntity["UnitId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["UnitId_Id"]); }
         set { this.DataEntity["UnitId_Id"] = value; }
     }

     public long WorkCalId_Id
     {
         get { return this.DataEntity["WorkCalId_Id"] == null || this.DataEntity["WorkCalId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["WorkCalId_Id"]); }
         set { this.DataEntity["WorkCalId_Id"] = value; }
     }
        }

        /// <summary>
        /// Wraps one supply row. Its quantity, date and id getters follow the same null-or-DBNull
        /// defaults as DemandData, except ProjectNo, which returns null.
        /// </summary>
        public class SupplyData : DynamicObjectView4Model
        {
            // Members 078 reads (types from their names)
            public PlanOrderBillView.BOM BomId
            {
                // Cast with as before the implicit conversion to the BOM view type, so a
                // non-DynamicObject entry reaches that conversion as null.
                get { return this.DataEntity["BomId"] as DynamicObject; }
                // Writes only the object entry and leaves BomId_Id below unchanged.
                set { this.DataEntity["BomId"] = value == null ? null : value.DataEntity; }
            }

            /// <summary>
            /// SubsPriority is a separate entry from Priority further down, so each reads as 0 when
            /// absent and they are set independently.
            /// </summary>
            public long SubsPriority
            {
                get { return this.DataEntity["SubsPriority"] == null || this.DataEntity["SubsPriority"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["SubsPriority"]); }
                set { this.DataEntity["SubsPriority"] = value; }
            }

            /// <summary>
            /// Both constructors forward to the base class, and the second also hands over the form
            /// model.
            /// </summary>
            public SupplyData(DynamicObject obj) : base(obj) { }

            public SupplyData(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            /// <summary>
            /// A new SupplyData is built per conversion, and null maps to null.
            /// </summary>
            public static implicit operator SupplyData(DynamicObject obj)
            {
                return obj == null ? null : new SupplyData(obj);
            }

            /// <summary>
            /// Unwraps to DataEntity, and a null view gives null.
            /// </summary>
            public static implicit operator DynamicObject(SupplyData view)
            {
                return view == null ? null : view.DataEntity;
            }

            /// <summary>
            /// Unlike the other text getters in this file, null and DBNull give null rather than an
            /// empty string, so callers can tell an absent project number from an empty one.
            /// </summary>
            public string ProjectNo
            {
                get { return this.DataEntity["ProjectNo"] == null || this.DataEntity["ProjectNo"] is DBNull ? null : Convert.ToString(this.DataEntity["ProjectNo"]); }
                set { this.DataEntity["ProjectNo"] = value; }
            }

            /// <summary>
            /// A missing yield rate reads as 0m. A caller dividing a quantity by it must guard
            /// against zero.
            /// </summary>
            public decimal YieldRate
            {
                get { return this.DataEntity["YieldRate"] == null || this.DataEntity["YieldRate"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["YieldRate"]); }
                set { this.DataEntity["YieldRate"] = value; }
            }

            /// <summary>
            /// BaseSupplyQty, BaseTotalQty and the plain SupplyQty and TotalQty further down are
            /// four separate entries. Setting one leaves the others as they were.
            /// </summary>
            public decimal BaseSupplyQty
            {
                get { return this.DataEntity["BaseSupplyQty"] == null || this.DataEntity["BaseSupplyQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseSupplyQty"]); }
                set { this.DataEntity["BaseSupplyQty"] = value; }
            }

            public decimal BaseTotalQty
            {
                get { return this.DataEntity["BaseTotalQty"] == null || this.DataEntity["BaseTotalQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseTotalQty"]); }
                set { this.DataEntity["BaseTotalQty"] = value; }
            }

            public decimal Qty
            {
                get { return this.DataEntity["Qty"] == null || this.DataEntity["Qty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["Qty"]); }
                set { this.DataEntity["Qty"] = value; }
            }

            public long SupplyOrgId_Id
            {
                get { return this.DataEntity["SupplyOrgId_Id"] == null || this.DataEntity["SupplyOrgId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyOrgId_Id"]); }
                set { this.DataEntity["SupplyOrgId_Id"] = value; }
            }

            /// <summary>
            /// The key has no _Id suffix and differs from DemandData's InstockOrgId_Id. It reads as
            /// 0 when absent.
            /// </summary>
            public long InStockOrgId
            {
                get { return this.DataEntity["InStockOrgId"] == null || this.DataEntity["InStockOrgId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["InStockOrgId"]); }
                set { this.DataEntity["InStockOrgId"] = value; }
            }

            /// <summary>
            /// The relation text fields read as empty strings when absent. RelationEntrySeq and
            /// RelationEntityKey further down complete the reference.
            /// </summary>
            public string RelationFormId_Id
            {
                get { return Convert.ToString(this.DataEntity["RelationFormId_Id"]); }
                set { this.DataEntity["RelationFormId_Id"] = value; }
            }

            public string RelationInterId
            {
                get { return Convert.ToString(this.DataEntity["RelationInterId"]); }
                set { this.DataEntity["RelationInterId"] = value; }
            }

            public string RelationEntryId
            {
                get { return Convert.ToString(this.DataEntity["RelationEntryId"]); }
                set { this.DataEntity["RelationEntryId"] = value; }
            }

            public string RelationBillNo
            {
                get { return Convert.ToString(this.DataEntity["RelationBillNo"]); }
                set { this.DataEntity["RelationBillNo"] = value; }
            }

            public long RelationEntrySeq
            {
                get { return this.DataEntity["RelationEntrySeq"] == null || this.DataEntity["RelationEntrySeq"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["RelationEntrySeq"]); }
                set { this.DataEntity["RelationEntrySeq"] = value; }
            }

            public long MaterialId_Id
            {
                get { return this.DataEntity["MaterialId_Id"] == null || this.DataEntity["MaterialId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["MaterialId_Id"]); }
                set { this.DataEntity["MaterialId_Id"] = value; }
            }

            public long BaseUnitID_Id
            {
                get { return this.DataEntity["BaseUnitID_Id"] == null || this.DataEntity["BaseUnitID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BaseUnitID_Id"]); }
                set { this.DataEntity["BaseUnitID_Id"] = value; }
            }

            /// <summary>
            /// Missing or DBNull gives null, and a cleared date is stored as null.
            /// </summary>
            public DateTime? SupplyDate
            {
                get { return this.DataEntity["SupplyDate"] == null || this.DataEntity["SupplyDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["SupplyDate"]); }
                set { this.DataEntity["SupplyDate"] = value; }
            }

            /// <summary>
            /// The stock and stock location ids are independent, and each reads as 0 when absent.
            /// </summary>
            public long StockId_Id
            {
                get { return this.DataEntity["StockId_Id"] == null || this.DataEntity["StockId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["StockId_Id"]); }
                set { this.DataEntity["StockId_Id"] = value; }
            }

            public long StockLocId_Id
            {
                get { return this.DataEntity["StockLocId_Id"] == null || this.DataEntity["StockLocId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["StockLocId_Id"]); }
                set { this.DataEntity["StockLocId_Id"] = value; }
            }

            public long BomId_Id
            {
                get { return this.DataEntity["BomId_Id"] == null || this.DataEntity["BomId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BomId_Id"]); }
                set { this.DataEntity["BomId_Id"] = value; }
            }

            /// <summary>
            /// Lot_Id and Lot_Text are two entries for the lot. Writing one does not fill in the
            /// other.
            /// </summary>
            public long Lot_Id
            {
                get { return this.DataEntity["Lot_Id"] == null || this.DataEntity["Lot_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["Lot_Id"]); }
                set { this.DataEntity["Lot_Id"] = value; }
            }

            public string Lot_Text
            {
                get { return Convert.ToString(this.DataEntity["Lot_Text"]); }
                set { this.DataEntity["Lot_Text"] = value; }
            }

            public long AuxPropId_Id
            {
                get { return this.DataEntity["AuxPropId_Id"] == null || this.DataEntity["AuxPropId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["AuxPropId_Id"]); }
                set { this.DataEntity["AuxPropId_Id"] = value; }
            }

            public string MtoNo
            {
                get { return Convert.ToString(this.DataEntity["MtoNo"]); }
                set { this.DataEntity["MtoNo"] = value; }
            }

            public string RelationEntityKey
            {
                get { return Convert.ToString(this.DataEntity["RelationEntityKey"]); }
                set { this.DataEntity["RelationEntityKey"] = value; }
            }

            /// <summary>
            /// Same as-cast pattern as BomId, converting to the material view type. The
            /// MaterialId_Id entry is kept separately.
            /// </summary>
            public IxbeNo.MFG.Common.BusinessEntity.PRD.MoBillSplitRowView.MATERIAL MaterialId
            {
                get { return this.DataEntity["MaterialId"] as DynamicObject; }
                set { this.DataEntity["MaterialId"] = value == null ? null : value.DataEntity; }
            }

            public long UnitId_Id
            {
                get { return this.DataEntity["UnitId_Id"] == null || this.DataEntity["UnitId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["UnitId_Id"]); }
                set { this.DataEntity["UnitId_Id"] = value; }
            }

            public DateTime? PlanFinishDate
            {
                get { return this.DataEntity["PlanFinishDate"] == null || this.DataEntity["PlanFinishDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["PlanFinishDate"]); }
                set { this.DataEntity["PlanFinishDate"] = value; }
            }

            public long Priority
            {
                get { return this.DataEntity["Priority"] == null || this.DataEntity["Priority"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["Priority"]); }
                set { this.DataEntity["Priority"] = value; }
            }

            public string DataSource
            {
                get { return Convert.ToString(this.DataEntity["DataSource"]); }
                set { this.DataEntity["DataSource"] = value; }
            }

     public decimal BaseQty
     {
         get { return this.DataEntity["BaseQty"] == null || this.DataEntity["BaseQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseQty"]); }
         set { this.DataEntity["BaseQty"] = value; }
     }

     /// <summary>
     /// Unlike DemandData.BaseUnitID, this getter constructs the unit view directly. It returns
     /// null when the entry is missing or not a DynamicObject, and a new view on each read.
     /// </summary>
     public IxbeNo.MFG.Common.BusinessEntity.PRD.MoBillSplitRowView.UNIT BaseUnitID
     {
         get { DynamicObject o = this.DataEntity["BaseUnitID"] as DynamicObject; return o == null ? null : new IxbeNo.MFG.Common.BusinessEntity.PRD.MoBillSplitRowView.UNIT(o); }
         set { this.DataEntity["BaseUnitID"] = value == null ? null : value.DataEntity; }
     }

     public string ComputeId
     {
         get { return Convert.ToString(this.DataEntity["ComputeId"]); }
         set { this.DataEntity["ComputeId"] = value; }
     }

     /// <summary>
     /// The EndDate and EndDayId entries, like StartDate with StartDayId and SupplyDate with
     /// SupplyDayId, are stored apart. Nothing here derives the day id from the date.
     /// </summary>
     public DateTime? EndDate
     {
         get { return this.DataEntity["EndDate"] == null || this.DataEntity["EndDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["EndDate"]); }
         set { this.DataEntity["EndDate"] = value; }
     }

     public long EndDayId
     {
         get { return this.DataEntity["EndDayId"] == null || this.DataEntity["EndDayId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["EndDayId"]); }
         set { this.DataEntity["EndDayId"] = value; }
     }

     public long ExtendControl
     {
         get { return this.DataEntity["ExtendControl"] == null || this.DataEntity["ExtendControl"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["ExtendControl"]); }
         set { this.DataEntity["ExtendControl"] = value; }
     }

     public string Id
     {
         get { return Convert.ToString(this.DataEntity["Id"]); }
         set { this.DataEntity["Id"] = value; }
     }

     public long OrgId_Id
     {
         get { return this.DataEntity["OrgId_Id"] == null || this.DataEntity["OrgId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["OrgId_Id"]); }
         set { this.DataEntity["OrgId_Id"] = value; }
     }

     /// <summary>
     /// PlanStartDate and StartDate are separate entries. They are read and written independently
     /// and are null when absent.
     /// </summary>
     public DateTime? PlanStartDate
     {
         get { return this.DataEntity["PlanStartDate"] == null || this.DataEntity["PlanStartDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["PlanStartDate"]); }
         set { this.DataEntity["PlanStartDate"] = value; }
     }

     public string RelationBillTypeId
     {
         get { return Convert.ToString(this.DataEntity["RelationBillTypeId"]); }
         set { this.DataEntity["RelationBillTypeId"] = value; }
     }

     /// <summary>
     /// Text key for the supply side, separate from DemandData's DPlanDimKey and PlanDimKey. It
     /// reads as empty when absent.
     /// </summary>
     public string SPlanDimKey
     {
         get { return Convert.ToString(this.DataEntity["SPlanDimKey"]); }
         set { this.DataEntity["SPlanDimKey"] = value; }
     }

     public DateTime? StartDate
     {
         get { return this.DataEntity["StartDate"] == null || this.DataEntity["StartDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["StartDate"]); }
         set { this.DataEntity["StartDate"] = value; }
     }

     public long StartDayId
     {
         get { return this.DataEntity["StartDayId"] == null || this.DataEntity["StartDayId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["StartDayId"]); }
         set { this.DataEntity["StartDayId"] = value; }
     }

     public long SupplyDayId
     {
         get { return this.DataEntity["SupplyDayId"] == null || this.DataEntity["SupplyDayId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyDayId"]); }
         set { this.DataEntity["SupplyDayId"] = value; }
     }

     /// <summary>
     /// SupplyQty and TotalQty are independent decimals. Neither is computed from the other here,
     /// and both read as 0m when absent.
     /// </summary>
     public decimal SupplyQty
     {
         get { return this.DataEntity["SupplyQty"] == null || this.DataEntity["SupplyQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["SupplyQty"]); }
         set { this.DataEntity["SupplyQty"] = value; }
     }

     public decimal TotalQty
     {
         get { return this.DataEntity["TotalQty"] == null || this.DataEntity["TotalQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["TotalQty"]); }
         set { this.DataEntity["TotalQty"] = value; }
     }
        }

        /// <summary>
        /// Wraps one plan area row. It has only a text Id and a numeric PlanAreaId_Id, both read
        /// directly from the wrapped row.
        /// </summary>
        public class PlanAreaData : DynamicObjectView4Model
        {
            // Members 078 reads (types from their names)
            public string Id
            {
                // Reads the id as text, so a stored number 7 reads as "7", and a missing entry
                // reads as an empty string.
                get { return System.Convert.ToString(this.DataEntity["Id"]); }
                set { this.DataEntity["Id"] = value; }
            }

            /// <summary>
            /// Both constructors forward to the base class, and the second also supplies the form
            /// model.
            /// </summary>
            public PlanAreaData(DynamicObject obj) : base(obj) { }

            public PlanAreaData(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            /// <summary>
            /// Null maps to null, and any other row gets a new PlanAreaData.
            /// </summary>
            public static implicit operator PlanAreaData(DynamicObject obj)
            {
                return obj == null ? null : new PlanAreaData(obj);
            }

            /// <summary>
            /// Unwraps to DataEntity, and a null view gives null.
            /// </summary>
            public static implicit operator DynamicObject(PlanAreaData view)
            {
                return view == null ? null : view.DataEntity;
            }

            /// <summary>
            /// A missing or DBNull entry reads as 0, so a row without an area and one stored with
            /// area id 0 read the same.
            /// </summary>
            public long PlanAreaId_Id
            {
                get { return this.DataEntity["PlanAreaId_Id"] == null || this.DataEntity["PlanAreaId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["PlanAreaId_Id"]); }
                set { this.DataEntity["PlanAreaId_Id"] = value; }
            }
        }
    }
}
