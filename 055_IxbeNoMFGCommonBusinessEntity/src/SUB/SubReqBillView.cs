// The subcontract requisition (SUB_SUBREQORDER).
// Views read and write the named properties of a bill's data object (the ORM names are the view's
// property names, as the callers write them); they convert from and back to DynamicObject.
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.Common.BusinessEntity.SUB
{
    /// <summary>
    /// A subcontract requisition with its rows (TreeEntity).
    /// </summary>
    public class SubReqBillView : DynamicObjectView4Model
    {
        /// <summary>A link row (entity FTreeEntity_Link: source bill SBillId, source row SId), as the other bills' link views.</summary>
        public class FTreeEntity_Link : DynamicObjectView
        {
            /// <summary>
            /// Every property of this link view reads and writes the wrapped object's indexer by
            /// name, so the view keeps no values of its own.
            /// </summary>
            public FTreeEntity_Link(DynamicObject obj) : base(obj) { }

            /// <summary>
            /// A null object converts to null rather than to a view around null, so a missing link
            /// row stays null for the caller instead of failing later on the first property read.
            /// </summary>
            public static implicit operator FTreeEntity_Link(DynamicObject obj)
            {
                return obj == null ? null : new FTreeEntity_Link(obj);
            }

            /// <summary>The source bill's id (as the generated link views of 055 hold it: text).</summary>
            public string SBillId
            {
                // Convert.ToString turns both null and DBNull into an empty string, so this getter
                // never returns null and needs no separate null check; the setter stores whatever
                // string it is given, null included.
                get { return System.Convert.ToString(this.DataEntity["SBillId"]); }
                set { this.DataEntity["SBillId"] = value; }
            }

            /// <summary>The source row's id.</summary>
            public string SId
            {
                // Same rule as SBillId: a missing source row id reads as an empty string, never
                // null.
                get { return System.Convert.ToString(this.DataEntity["SId"]); }
                set { this.DataEntity["SId"] = value; }
            }
        }

        // Members 078 reads (types from their names)
        public string BillNo
        {
            // Text members use Convert.ToString directly, so an unset bill number reads as an
            // empty string while the numeric members below read an unset value as zero.
            get { return System.Convert.ToString(this.DataEntity["BillNo"]); }
            set { this.DataEntity["BillNo"] = value; }
        }

        public string BillType_Id
        {
            // The value is read back only as text, so whatever the bill object holds under this
            // key is turned into a string with Convert.ToString.
            get { return System.Convert.ToString(this.DataEntity["BillType_Id"]); }
            set { this.DataEntity["BillType_Id"] = value; }
        }

        public string DocumentStatus
        {
            // The status is returned exactly as stored, converted to text; nothing here checks it
            // against a set of allowed values.
            get { return System.Convert.ToString(this.DataEntity["DocumentStatus"]); }
            set { this.DataEntity["DocumentStatus"] = value; }
        }

        public long Id
        {
            // Null and DBNull both read as 0; any other value goes through Convert.ToInt64, so a
            // stored int, decimal or numeric string such as "12" gives 12, while a non-numeric
            // string throws FormatException. A result of 0 therefore cannot tell an unset id from
            // a stored 0.
            get { return this.DataEntity["Id"] == null || this.DataEntity["Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["Id"]); }
            // The setter stores a boxed long; nothing here checks the value or keeps it in line
            // with other fields.
            set { this.DataEntity["Id"] = value; }
        }

        public long SubOrgId_Id
        {
            // Same null and DBNull rule as Id: a missing organization value reads as 0.
            get { return this.DataEntity["SubOrgId_Id"] == null || this.DataEntity["SubOrgId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["SubOrgId_Id"]); }
            set { this.DataEntity["SubOrgId_Id"] = value; }
        }

        public DynamicObjectViewCollection<TreeEntity> TreeEntityList
        {
            // Each get builds a new collection view. If "TreeEntity" is missing or not a
            // DynamicObjectCollection, a fresh empty collection owned by this bill is wrapped
            // instead, but it is never written back under "TreeEntity", so rows added to it do not
            // become part of the bill.
            get { return new DynamicObjectViewCollection<TreeEntity>((this.DataEntity["TreeEntity"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
        }

        /// <summary>
        /// Creates a view without a form model; this is the constructor the implicit conversion
        /// below uses.
        /// </summary>
        public SubReqBillView(DynamicObject obj) : base(obj) { }

        /// <summary>
        /// The model is passed on to DynamicObjectView4Model together with the object; views made
        /// by the implicit conversion never get one.
        /// </summary>
        public SubReqBillView(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

        public static implicit operator SubReqBillView(DynamicObject obj)
        {
            // Null maps to null, so a null DynamicObject can be assigned to a SubReqBillView
            // variable without throwing.
            return obj == null ? null : new SubReqBillView(obj);
        }

        public static implicit operator DynamicObject(SubReqBillView view)
        {
            // Returns the wrapped DataEntity itself, so a view can be passed wherever a
            // DynamicObject is expected, and a null view becomes null.
            return view == null ? null : view.DataEntity;
        }

        /// <summary>
        /// View over one requisition row; like the bill view it holds only the row object and reads
        /// every member from it by name.
        /// </summary>
        public class TreeEntity : DynamicObjectView4Model
        {
            // Members 078 reads (types from their names)
            public long AuxPropID_Id
            {
                // Null or DBNull reads as 0, and other values go through Convert.ToInt64 as in the
                // bill's Id.
                get { return this.DataEntity["AuxPropID_Id"] == null || this.DataEntity["AuxPropID_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["AuxPropID_Id"]); }
                set { this.DataEntity["AuxPropID_Id"] = value; }
            }

            public decimal BaseNoStockInQty
            {
                // Decimal members read null and DBNull as 0m and convert anything else with
                // Convert.ToDecimal, so a non-numeric string throws FormatException rather than
                // reading as zero.
                get { return this.DataEntity["BaseNoStockInQty"] == null || this.DataEntity["BaseNoStockInQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["BaseNoStockInQty"]); }
                set { this.DataEntity["BaseNoStockInQty"] = value; }
            }

            public decimal BaseStockInLimitH
            {
                // Read and written independently of BaseStockInLimitL; nothing here keeps one of
                // the two above or below the other.
                get { return this.DataEntity["BaseStockInLimitH"] == null || this.DataEntity["BaseStockInLimitH"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["BaseStockInLimitH"]); }
                set { this.DataEntity["BaseStockInLimitH"] = value; }
            }

            public decimal BaseStockInLimitL
            {
                get { return this.DataEntity["BaseStockInLimitL"] == null || this.DataEntity["BaseStockInLimitL"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["BaseStockInLimitL"]); }
                set { this.DataEntity["BaseStockInLimitL"] = value; }
            }

            public decimal BaseStockInQty
            {
                // Same decimal rule; this view does not derive the value from the quantities
                // beside it.
                get { return this.DataEntity["BaseStockInQty"] == null || this.DataEntity["BaseStockInQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["BaseStockInQty"]); }
                set { this.DataEntity["BaseStockInQty"] = value; }
            }

            public long BomId_Id
            {
                get { return this.DataEntity["BomId_Id"] == null || this.DataEntity["BomId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["BomId_Id"]); }
                set { this.DataEntity["BomId_Id"] = value; }
            }

            public long CopyEntryId
            {
                // Read as long with the same zero default, so a row with no stored value looks
                // like one holding 0.
                get { return this.DataEntity["CopyEntryId"] == null || this.DataEntity["CopyEntryId"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["CopyEntryId"]); }
                set { this.DataEntity["CopyEntryId"] = value; }
            }

            public decimal CostRate
            {
                // Stored and returned as decimal with no range check, so negative or very large
                // rates pass through unchanged.
                get { return this.DataEntity["CostRate"] == null || this.DataEntity["CostRate"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["CostRate"]); }
                set { this.DataEntity["CostRate"] = value; }
            }

            public string CreateType
            {
                // Text member: unset reads as an empty string.
                get { return System.Convert.ToString(this.DataEntity["CreateType"]); }
                set { this.DataEntity["CreateType"] = value; }
            }

            public DynamicObjectViewCollection<FTreeEntity_Link> FTreeEntity_LinkList
            {
                // Same fallback as TreeEntityList: when the row has no "FTreeEntity_Link"
                // collection, links added through the returned view stay in a collection the row
                // never stores.
                get { return new DynamicObjectViewCollection<FTreeEntity_Link>((this.DataEntity["FTreeEntity_Link"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
            }

            public System.DateTime? FinishDate
            {
                // Dates read null or DBNull as null rather than DateTime.MinValue; other values go
                // through Convert.ToDateTime, so a date string is parsed and an unparsable one
                // throws FormatException.
                get { return this.DataEntity["FinishDate"] == null || this.DataEntity["FinishDate"] is System.DBNull ? (System.DateTime?)null : System.Convert.ToDateTime(this.DataEntity["FinishDate"]); }
                // Assigning null stores a null reference, because a boxed empty DateTime? is null,
                // so the date reads back as null.
                set { this.DataEntity["FinishDate"] = value; }
            }

            public long Group
            {
                // Read by the exact key "Group"; same long rule with 0 for unset.
                get { return this.DataEntity["Group"] == null || this.DataEntity["Group"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["Group"]); }
                set { this.DataEntity["Group"] = value; }
            }

            public bool ISENABLESCHEDULE
            {
                // Convert.ToBoolean turns a bool or number into a bool (any nonzero number gives
                // true) and accepts only the strings "True" and "False", so a stored string "1"
                // throws FormatException; null and DBNull read as false.
                get { return this.DataEntity["ISENABLESCHEDULE"] == null || this.DataEntity["ISENABLESCHEDULE"] is System.DBNull ? default(bool) : System.Convert.ToBoolean(this.DataEntity["ISENABLESCHEDULE"]); }
                set { this.DataEntity["ISENABLESCHEDULE"] = value; }
            }

            public long Id
            {
                // The row's own id, kept apart from the bill's Id on SubReqBillView; both read 0
                // when unset.
                get { return this.DataEntity["Id"] == null || this.DataEntity["Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["Id"]); }
                set { this.DataEntity["Id"] = value; }
            }

            public long MaterialId_Id
            {
                get { return this.DataEntity["MaterialId_Id"] == null || this.DataEntity["MaterialId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["MaterialId_Id"]); }
                set { this.DataEntity["MaterialId_Id"] = value; }
            }

            public decimal NoStockInQty
            {
                get { return this.DataEntity["NoStockInQty"] == null || this.DataEntity["NoStockInQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["NoStockInQty"]); }
                set { this.DataEntity["NoStockInQty"] = value; }
            }

            public long OperId
            {
                get { return this.DataEntity["OperId"] == null || this.DataEntity["OperId"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["OperId"]); }
                set { this.DataEntity["OperId"] = value; }
            }

            public string ParentRowId
            {
                // Held as text, like RowId, so the two compare as strings; an unset parent reads
                // as an empty string.
                get { return System.Convert.ToString(this.DataEntity["ParentRowId"]); }
                set { this.DataEntity["ParentRowId"] = value; }
            }

            public System.DateTime? PlanConfirmDate
            {
                // Nullable like the other dates, so callers must handle null for an unset date.
                get { return this.DataEntity["PlanConfirmDate"] == null || this.DataEntity["PlanConfirmDate"] is System.DBNull ? (System.DateTime?)null : System.Convert.ToDateTime(this.DataEntity["PlanConfirmDate"]); }
                set { this.DataEntity["PlanConfirmDate"] = value; }
            }

            public long ProcessId_Id
            {
                get { return this.DataEntity["ProcessId_Id"] == null || this.DataEntity["ProcessId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["ProcessId_Id"]); }
                set { this.DataEntity["ProcessId_Id"] = value; }
            }

            public string ProductType
            {
                get { return System.Convert.ToString(this.DataEntity["ProductType"]); }
                set { this.DataEntity["ProductType"] = value; }
            }

            public string ProjectNo
            {
                get { return System.Convert.ToString(this.DataEntity["ProjectNo"]); }
                set { this.DataEntity["ProjectNo"] = value; }
            }

            public string RowId
            {
                get { return System.Convert.ToString(this.DataEntity["RowId"]); }
                set { this.DataEntity["RowId"] = value; }
            }

            public int Seq
            {
                // Convert.ToInt32 rounds a decimal to the nearest even integer (2.5 gives 2, 3.5
                // gives 4) and throws OverflowException for values outside the int range.
                get { return this.DataEntity["Seq"] == null || this.DataEntity["Seq"] is System.DBNull ? default(int) : System.Convert.ToInt32(this.DataEntity["Seq"]); }
                set { this.DataEntity["Seq"] = value; }
            }

            public long SrcBillEntryId
            {
                // Read as long, while the link view's SId is read as text, so comparing the two
                // needs a conversion on one side.
                get { return this.DataEntity["SrcBillEntryId"] == null || this.DataEntity["SrcBillEntryId"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["SrcBillEntryId"]); }
                set { this.DataEntity["SrcBillEntryId"] = value; }
            }

            public long SrcBillId
            {
                // Same long rule; the link view's SBillId holds its id as a string instead.
                get { return this.DataEntity["SrcBillId"] == null || this.DataEntity["SrcBillId"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["SrcBillId"]); }
                set { this.DataEntity["SrcBillId"] = value; }
            }

            public string Status
            {
                // Text status of the row, kept apart from the bill's DocumentStatus; neither is
                // checked against the other.
                get { return System.Convert.ToString(this.DataEntity["Status"]); }
                set { this.DataEntity["Status"] = value; }
            }

            public long StockID_Id
            {
                get { return this.DataEntity["StockID_Id"] == null || this.DataEntity["StockID_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["StockID_Id"]); }
                set { this.DataEntity["StockID_Id"] = value; }
            }

            public decimal StockInLimitH
            {
                // Paired with StockInLimitL; each is read and written on its own, with 0m when
                // unset.
                get { return this.DataEntity["StockInLimitH"] == null || this.DataEntity["StockInLimitH"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["StockInLimitH"]); }
                set { this.DataEntity["StockInLimitH"] = value; }
            }

            public decimal StockInLimitL
            {
                get { return this.DataEntity["StockInLimitL"] == null || this.DataEntity["StockInLimitL"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["StockInLimitL"]); }
                set { this.DataEntity["StockInLimitL"] = value; }
            }

            public long StockInOrgId_Id
            {
                // Same long rule with 0 for unset.
                get { return this.DataEntity["StockInOrgId_Id"] == null || this.DataEntity["StockInOrgId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["StockInOrgId_Id"]); }
                set { this.DataEntity["StockInOrgId_Id"] = value; }
            }

            public decimal StockInQty
            {
                // No link to BaseStockInQty is kept here; setting one leaves the other as it was.
                get { return this.DataEntity["StockInQty"] == null || this.DataEntity["StockInQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["StockInQty"]); }
                set { this.DataEntity["StockInQty"] = value; }
            }

            public long StockLOCID_Id
            {
                get { return this.DataEntity["StockLOCID_Id"] == null || this.DataEntity["StockLOCID_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["StockLOCID_Id"]); }
                set { this.DataEntity["StockLOCID_Id"] = value; }
            }

            public decimal YieldRate
            {
                get { return this.DataEntity["YieldRate"] == null || this.DataEntity["YieldRate"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["YieldRate"]); }
                set { this.DataEntity["YieldRate"] = value; }
            }

            public string mtono
            {
                // Read by the exact name "mtono", in lower case as written, so renaming the
                // property must not change the key.
                get { return System.Convert.ToString(this.DataEntity["mtono"]); }
                set { this.DataEntity["mtono"] = value; }
            }

            /// <summary>
            /// Row view without a form model; the implicit conversion below uses this constructor.
            /// </summary>
            public TreeEntity(DynamicObject obj) : base(obj) { }

            public TreeEntity(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator TreeEntity(DynamicObject obj)
            {
                // Null maps to null, so an empty slot in a row collection converts without
                // throwing.
                return obj == null ? null : new TreeEntity(obj);
            }

            public static implicit operator DynamicObject(TreeEntity view)
            {
                // Returns the wrapped row object itself, or null for a null view.
                return view == null ? null : view.DataEntity;
            }

            public decimal BaseUnitQty
            {
                // Same rule as the decimal members above, here written with the unqualified DBNull
                // and Convert from the System namespace.
                get { return this.DataEntity["BaseUnitQty"] == null || this.DataEntity["BaseUnitQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseUnitQty"]); }
                set { this.DataEntity["BaseUnitQty"] = value; }
            }

            public decimal BasePurSelQty
            {
                get { return this.DataEntity["BasePurSelQty"] == null || this.DataEntity["BasePurSelQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BasePurSelQty"]); }
                set { this.DataEntity["BasePurSelQty"] = value; }
            }

            public decimal BaseYieldQty
            {
                get { return this.DataEntity["BaseYieldQty"] == null || this.DataEntity["BaseYieldQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseYieldQty"]); }
                set { this.DataEntity["BaseYieldQty"] = value; }
            }

            public DateTime? PlanStartDate
            {
                // Nullable like FinishDate; this view does not check it against PlanFinishDate.
                get { return this.DataEntity["PlanStartDate"] == null || this.DataEntity["PlanStartDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["PlanStartDate"]); }
                set { this.DataEntity["PlanStartDate"] = value; }
            }

            public DateTime? PlanFinishDate
            {
                get { return this.DataEntity["PlanFinishDate"] == null || this.DataEntity["PlanFinishDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["PlanFinishDate"]); }
                set { this.DataEntity["PlanFinishDate"] = value; }
            }

            public long PurorgId_Id
            {
                // Same long rule with 0 for unset.
                get { return this.DataEntity["PurorgId_Id"] == null || this.DataEntity["PurorgId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["PurorgId_Id"]); }
                set { this.DataEntity["PurorgId_Id"] = value; }
            }

            public long SupplierId_Id
            {
                get { return this.DataEntity["SupplierId_Id"] == null || this.DataEntity["SupplierId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplierId_Id"]); }
                set { this.DataEntity["SupplierId_Id"] = value; }
            }

            public IxbeNo.MFG.Common.BusinessEntity.PRD.MoBillSplitRowView.UNIT BaseUnitId
            {
                // The stored value is cast with `as`, so anything that is not a DynamicObject
                // reads as null before it reaches the conversion to the UNIT view type.
                get { return this.DataEntity["BaseUnitId"] as DynamicObject; }
                // Stores the unit view's DataEntity, or null; this does not update BaseUnitId_Id,
                // which is a separate key.
                set { this.DataEntity["BaseUnitId"] = value == null ? null : value.DataEntity; }
            }

            public long BaseUnitId_Id
            {
                // Kept under its own key apart from BaseUnitId, so the id and the referenced
                // object can disagree if only one is set.
                get { return this.DataEntity["BaseUnitId_Id"] == null || this.DataEntity["BaseUnitId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BaseUnitId_Id"]); }
                set { this.DataEntity["BaseUnitId_Id"] = value; }
            }

            public long UnitId_Id
            {
                get { return this.DataEntity["UnitId_Id"] == null || this.DataEntity["UnitId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["UnitId_Id"]); }
                set { this.DataEntity["UnitId_Id"] = value; }
            }

            public IxbeNo.MFG.Common.BusinessEntity.PRD.MoBillSplitRowView.MATERIAL MaterialId
            {
                // Same `as` cast as BaseUnitId: a non-DynamicObject value reads as null.
                get { return this.DataEntity["MaterialId"] as DynamicObject; }
                // Writes only "MaterialId"; MaterialId_Id is not changed here.
                set { this.DataEntity["MaterialId"] = value == null ? null : value.DataEntity; }
            }

            public decimal Qty
            {
                // Same decimal rule; no unit conversion to BaseUnitQty is done in this view.
                get { return this.DataEntity["Qty"] == null || this.DataEntity["Qty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["Qty"]); }
                set { this.DataEntity["Qty"] = value; }
            }

            public decimal YieldQty
            {
                get { return this.DataEntity["YieldQty"] == null || this.DataEntity["YieldQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["YieldQty"]); }
                set { this.DataEntity["YieldQty"] = value; }
            }

            public decimal PickMtlQty
            {
                // Kept apart from BasePickMtlQty; setting one leaves the other unchanged.
                get { return this.DataEntity["PickMtlQty"] == null || this.DataEntity["PickMtlQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["PickMtlQty"]); }
                set { this.DataEntity["PickMtlQty"] = value; }
            }

            public decimal BasePickMtlQty
            {
                get { return this.DataEntity["BasePickMtlQty"] == null || this.DataEntity["BasePickMtlQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BasePickMtlQty"]); }
                set { this.DataEntity["BasePickMtlQty"] = value; }
            }

            public string PickMtrlStatus
            {
                // Text member like Status: unset reads as an empty string.
                get { return Convert.ToString(this.DataEntity["PickMtrlStatus"]); }
                set { this.DataEntity["PickMtrlStatus"] = value; }
            }
        }
    }
}
