// The production order (PRD_MO).
// Views read and write the named properties of a bill's data object (the ORM names are the view's
// property names, as the callers write them); they convert from and back to DynamicObject.
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.Common.BusinessEntity.PRD
{
    /// <summary>
    /// A production order (PRD_MO) with its rows (TreeEntity).
    /// </summary>
    public class MoBillView : DynamicObjectView4Model
    {
        /// <summary>A link row (entity FTREEENTITY_Link: source bill SBillId, source row SId), as the other bills' link views.</summary>
        public class FTREEENTITY_Link : DynamicObjectView
        {
            /// <summary>
            /// The view keeps no state of its own; every property reads and writes straight through
            /// to the given row object.
            /// </summary>
            public FTREEENTITY_Link(DynamicObject obj) : base(obj) { }

            /// <summary>
            /// Lets a raw DynamicObject, such as an item of FTREEENTITY_LinkList, be assigned to
            /// this type without calling the constructor.
            /// </summary>
            public static implicit operator FTREEENTITY_Link(DynamicObject obj)
            {
                // A null row gives a null view rather than a view around null, so callers can
                // null-test the result before reading properties.
                return obj == null ? null : new FTREEENTITY_Link(obj);
            }

            /// <summary>The source bill's id (as the generated link views of 055 hold it: text).</summary>
            public string SBillId
            {
                // Convert.ToString turns null or DBNull into an empty string, never null, so an
                // unlinked row reads as "" and callers must test for empty text.
                get { return System.Convert.ToString(this.DataEntity["SBillId"]); }
                // Stores the text exactly as given, null included; nothing here checks that it
                // names an existing bill.
                set { this.DataEntity["SBillId"] = value; }
            }

            /// <summary>The source row's id.</summary>
            public string SId
            {
                // Follows the same rule as SBillId: a link with no source row reads as "", not
                // null.
                get { return System.Convert.ToString(this.DataEntity["SId"]); }
                set { this.DataEntity["SId"] = value; }
            }
        }

        // Members 078 reads (types from their names)
        public string BillType_Id
        {
            // An unset bill type reads as "", unlike BillNo, which returns null for the same case.
            get { return System.Convert.ToString(this.DataEntity["BillType_Id"]); }
            set { this.DataEntity["BillType_Id"] = value; }
        }

        public string DocumentStatus
        {
            // Status text passes through unchanged; no allowed set of codes is checked, so
            // comparisons must use whatever codes the stored data holds.
            get { return System.Convert.ToString(this.DataEntity["DocumentStatus"]); }
            set { this.DataEntity["DocumentStatus"] = value; }
        }

        public long ENTrustOrgId_Id
        {
            // Null and DBNull both read as 0, so 0 stands for no organization; a stored value that
            // Convert.ToInt64 cannot convert throws instead.
            get { return this.DataEntity["ENTrustOrgId_Id"] == null || this.DataEntity["ENTrustOrgId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["ENTrustOrgId_Id"]); }
            set { this.DataEntity["ENTrustOrgId_Id"] = value; }
        }

        public bool IsEntrust
        {
            // Convert.ToBoolean accepts a bool, any number (non-zero is true) or the text
            // True/False in any case; other text throws FormatException, and a missing value reads
            // as false.
            get { return this.DataEntity["IsEntrust"] == null || this.DataEntity["IsEntrust"] is System.DBNull ? default(bool) : System.Convert.ToBoolean(this.DataEntity["IsEntrust"]); }
            // Writes the boxed bool back, so the next read returns it through Convert.ToBoolean
            // unchanged.
            set { this.DataEntity["IsEntrust"] = value; }
        }

        /// <summary>
        /// Wraps a data object with no form model; the second constructor also hands a form model
        /// to the base class, for views built inside a running form.
        /// </summary>
        public MoBillView(DynamicObject obj) : base(obj) { }

        public MoBillView(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

        public long Id
        {
            // A new order with no stored key reads as 0, which is how callers can tell it has not
            // been saved yet.
            get { return this.DataEntity["Id"] == null || this.DataEntity["Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["Id"]); }
            set { this.DataEntity["Id"] = value; }
        }

        public string BillNo
        {
            // Unlike the Convert.ToString readers, this returns null, not "", when no number is
            // set, so callers must handle null.
            get { return this.DataEntity["BillNo"] == null || this.DataEntity["BillNo"] is DBNull ? null : Convert.ToString(this.DataEntity["BillNo"]); }
            set { this.DataEntity["BillNo"] = value; }
        }

        public DateTime? Date
        {
            // A missing value gives a null date rather than DateTime.MinValue; stored text is
            // parsed by Convert.ToDateTime under the current culture.
            get { return this.DataEntity["Date"] == null || this.DataEntity["Date"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["Date"]); }
            // Assigning null stores null, which the getter reads back as null.
            set { this.DataEntity["Date"] = value; }
        }

        public long PrdOrgId_Id
        {
            // Every *_Id reader follows this pattern: a missing value reads as 0, anything else
            // goes through Convert.ToInt64.
            get { return this.DataEntity["PrdOrgId_Id"] == null || this.DataEntity["PrdOrgId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["PrdOrgId_Id"]); }
            set { this.DataEntity["PrdOrgId_Id"] = value; }
        }

        public long WorkShopID_Id
        {
            get { return this.DataEntity["WorkShopID_Id"] == null || this.DataEntity["WorkShopID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["WorkShopID_Id"]); }
            set { this.DataEntity["WorkShopID_Id"] = value; }
        }

        public long PlannerID_Id
        {
            // The planner's numeric key. It is a separate field from the PlannerID object below,
            // and each accessor touches only its own field.
            get { return this.DataEntity["PlannerID_Id"] == null || this.DataEntity["PlannerID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["PlannerID_Id"]); }
            set { this.DataEntity["PlannerID_Id"] = value; }
        }

        public DynamicObject PlannerID
        {
            // The cast yields null when the value is absent or is not a DynamicObject, so a bare
            // key stored here also reads as null.
            get { return this.DataEntity["PlannerID"] as DynamicObject; }
            // Writes only the PlannerID field; PlannerID_Id is not touched by this setter.
            set { this.DataEntity["PlannerID"] = value; }
        }

        public long WorkGroupId_Id
        {
            get { return this.DataEntity["WorkGroupId_Id"] == null || this.DataEntity["WorkGroupId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["WorkGroupId_Id"]); }
            set { this.DataEntity["WorkGroupId_Id"] = value; }
        }

        public DynamicObjectViewCollection<TreeEntity> TreeEntityList
        {
            // Builds a new wrapper on every read. With no TreeEntity collection, the fallback is
            // an empty collection made for this call only and never stored, so rows added to it do
            // not reach the order.
            get { return new DynamicObjectViewCollection<TreeEntity>((this.DataEntity["TreeEntity"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
        }

        public static implicit operator MoBillView(DynamicObject obj)
        {
            // Allows MoBillView bill = someDynamicObject; a null object gives a null view.
            return obj == null ? null : new MoBillView(obj);
        }

        public static implicit operator DynamicObject(MoBillView view)
        {
            // Returns the wrapped object itself, so edits through the view and through the
            // returned DynamicObject land on the same data.
            return view == null ? null : view.DataEntity;
        }

        /// <summary>
        /// One row of the order's TreeEntity collection, read and written through like the order;
        /// Parent leads back to the owning order.
        /// </summary>
        public class TreeEntity : DynamicObjectView4Model
        {
            // Members 078 reads (types from their names)
            public long AuxPropId_Id
            {
                // A row with no auxiliary property reads as 0, so 0 means none here.
                get { return this.DataEntity["AuxPropId_Id"] == null || this.DataEntity["AuxPropId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["AuxPropId_Id"]); }
                set { this.DataEntity["AuxPropId_Id"] = value; }
            }

            public decimal BaseNoStockInQty
            {
                // Decimal readers map null and DBNull to 0m, so callers cannot tell a missing
                // quantity from a zero one; stored values go through Convert.ToDecimal.
                get { return this.DataEntity["BaseNoStockInQty"] == null || this.DataEntity["BaseNoStockInQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["BaseNoStockInQty"]); }
                set { this.DataEntity["BaseNoStockInQty"] = value; }
            }

            public decimal BaseStockInScrapQty
            {
                get { return this.DataEntity["BaseStockInScrapQty"] == null || this.DataEntity["BaseStockInScrapQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["BaseStockInScrapQty"]); }
                set { this.DataEntity["BaseStockInScrapQty"] = value; }
            }

            public bool CheckProduct
            {
                // Uses the same Convert.ToBoolean rules as IsEntrust: false when missing, an
                // exception for unconvertible text.
                get { return this.DataEntity["CheckProduct"] == null || this.DataEntity["CheckProduct"] is System.DBNull ? default(bool) : System.Convert.ToBoolean(this.DataEntity["CheckProduct"]); }
                set { this.DataEntity["CheckProduct"] = value; }
            }

            public long CopyEntryId
            {
                // Reads as 0 when the row was not copied from another, since a missing value and 0
                // look the same.
                get { return this.DataEntity["CopyEntryId"] == null || this.DataEntity["CopyEntryId"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["CopyEntryId"]); }
                set { this.DataEntity["CopyEntryId"] = value; }
            }

            public decimal CostRate
            {
                get { return this.DataEntity["CostRate"] == null || this.DataEntity["CostRate"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["CostRate"]); }
                set { this.DataEntity["CostRate"] = value; }
            }

            public string CreateType
            {
                // Empty string when unset, never null.
                get { return System.Convert.ToString(this.DataEntity["CreateType"]); }
                set { this.DataEntity["CreateType"] = value; }
            }

            public DynamicObjectViewCollection<FTREEENTITY_Link> FTREEENTITY_LinkList
            {
                // Link rows wrap the same way as TreeEntityList: the fallback collection is
                // attached to this row for the call only and not stored, so links added to it are
                // lost.
                get { return new DynamicObjectViewCollection<FTREEENTITY_Link>((this.DataEntity["FTREEENTITY_Link"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
            }

            public System.DateTime? FinishDate
            {
                // Null when no finish date is stored; text is parsed under the current culture.
                get { return this.DataEntity["FinishDate"] == null || this.DataEntity["FinishDate"] is System.DBNull ? (System.DateTime?)null : System.Convert.ToDateTime(this.DataEntity["FinishDate"]); }
                set { this.DataEntity["FinishDate"] = value; }
            }

            public string FirstInspectStatus
            {
                get { return System.Convert.ToString(this.DataEntity["FirstInspectStatus"]); }
                set { this.DataEntity["FirstInspectStatus"] = value; }
            }

            public string FirstQCControlType
            {
                get { return System.Convert.ToString(this.DataEntity["FirstQCControlType"]); }
                set { this.DataEntity["FirstQCControlType"] = value; }
            }

            public long Group
            {
                // Read as a long under the missing-as-0 rule, so an ungrouped row and group 0 read
                // the same.
                get { return this.DataEntity["Group"] == null || this.DataEntity["Group"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["Group"]); }
                set { this.DataEntity["Group"] = value; }
            }

            public bool ISENABLESCHEDULE
            {
                // Reads the field under this exact name and uses the same boolean rules as
                // IsEntrust, false when missing.
                get { return this.DataEntity["ISENABLESCHEDULE"] == null || this.DataEntity["ISENABLESCHEDULE"] is System.DBNull ? default(bool) : System.Convert.ToBoolean(this.DataEntity["ISENABLESCHEDULE"]); }
                set { this.DataEntity["ISENABLESCHEDULE"] = value; }
            }

            public bool IsFirstInspect
            {
                get { return this.DataEntity["IsFirstInspect"] == null || this.DataEntity["IsFirstInspect"] is System.DBNull ? default(bool) : System.Convert.ToBoolean(this.DataEntity["IsFirstInspect"]); }
                set { this.DataEntity["IsFirstInspect"] = value; }
            }

            public string MTONo
            {
                // MTO number text, "" when unset.
                get { return System.Convert.ToString(this.DataEntity["MTONo"]); }
                set { this.DataEntity["MTONo"] = value; }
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

            public string OutPutOptQueue
            {
                // The queue text is returned as stored; nothing here splits or checks it.
                get { return System.Convert.ToString(this.DataEntity["OutPutOptQueue"]); }
                set { this.DataEntity["OutPutOptQueue"] = value; }
            }

            public string ParentRowId
            {
                // A row with no parent reads as "", not null, so a parent test must compare
                // against empty text.
                get { return System.Convert.ToString(this.DataEntity["ParentRowId"]); }
                set { this.DataEntity["ParentRowId"] = value; }
            }

            public System.DateTime? PlanConfirmDate
            {
                get { return this.DataEntity["PlanConfirmDate"] == null || this.DataEntity["PlanConfirmDate"] is System.DBNull ? (System.DateTime?)null : System.Convert.ToDateTime(this.DataEntity["PlanConfirmDate"]); }
                set { this.DataEntity["PlanConfirmDate"] = value; }
            }

            public long ProcessId_Id
            {
                get { return this.DataEntity["ProcessId_Id"] == null || this.DataEntity["ProcessId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["ProcessId_Id"]); }
                set { this.DataEntity["ProcessId_Id"] = value; }
            }

            public string ProjectNo
            {
                get { return System.Convert.ToString(this.DataEntity["ProjectNo"]); }
                set { this.DataEntity["ProjectNo"] = value; }
            }

            public long RoutingId_Id
            {
                get { return this.DataEntity["RoutingId_Id"] == null || this.DataEntity["RoutingId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["RoutingId_Id"]); }
                set { this.DataEntity["RoutingId_Id"] = value; }
            }

            public string RowId
            {
                get { return System.Convert.ToString(this.DataEntity["RowId"]); }
                set { this.DataEntity["RowId"] = value; }
            }

            public long SrcBillEntryId
            {
                // Source ids here are longs, while the link rows hold SBillId and SId as text, so
                // matching the two needs a conversion on one side.
                get { return this.DataEntity["SrcBillEntryId"] == null || this.DataEntity["SrcBillEntryId"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["SrcBillEntryId"]); }
                set { this.DataEntity["SrcBillEntryId"] = value; }
            }

            public long SrcBillId
            {
                get { return this.DataEntity["SrcBillId"] == null || this.DataEntity["SrcBillId"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["SrcBillId"]); }
                set { this.DataEntity["SrcBillId"] = value; }
            }

            public string Status
            {
                // Row status text, "" when unset, passed through without checking its code.
                get { return System.Convert.ToString(this.DataEntity["Status"]); }
                set { this.DataEntity["Status"] = value; }
            }

            public long StockId_Id
            {
                get { return this.DataEntity["StockId_Id"] == null || this.DataEntity["StockId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["StockId_Id"]); }
                set { this.DataEntity["StockId_Id"] = value; }
            }

            public decimal StockInFailAuxQty
            {
                get { return this.DataEntity["StockInFailAuxQty"] == null || this.DataEntity["StockInFailAuxQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["StockInFailAuxQty"]); }
                set { this.DataEntity["StockInFailAuxQty"] = value; }
            }

            public decimal StockInQuaAuxQty
            {
                get { return this.DataEntity["StockInQuaAuxQty"] == null || this.DataEntity["StockInQuaAuxQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["StockInQuaAuxQty"]); }
                set { this.DataEntity["StockInQuaAuxQty"] = value; }
            }

            public decimal StockInQuaQty
            {
                get { return this.DataEntity["StockInQuaQty"] == null || this.DataEntity["StockInQuaQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["StockInQuaQty"]); }
                set { this.DataEntity["StockInQuaQty"] = value; }
            }

            public decimal StockInScrapQty
            {
                get { return this.DataEntity["StockInScrapQty"] == null || this.DataEntity["StockInScrapQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["StockInScrapQty"]); }
                set { this.DataEntity["StockInScrapQty"] = value; }
            }

            public decimal StockInUlRatio
            {
                // Reads as 0m when no ratio is stored, so a missing ratio and a zero ratio look
                // the same.
                get { return this.DataEntity["StockInUlRatio"] == null || this.DataEntity["StockInUlRatio"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["StockInUlRatio"]); }
                set { this.DataEntity["StockInUlRatio"] = value; }
            }

            public long StockLocId_Id
            {
                get { return this.DataEntity["StockLocId_Id"] == null || this.DataEntity["StockLocId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["StockLocId_Id"]); }
                set { this.DataEntity["StockLocId_Id"] = value; }
            }

            public decimal YieldRate
            {
                get { return this.DataEntity["YieldRate"] == null || this.DataEntity["YieldRate"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["YieldRate"]); }
                set { this.DataEntity["YieldRate"] = value; }
            }

            public TreeEntity(DynamicObject obj) : base(obj) { }

            public TreeEntity(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            /// <summary>The order the row belongs to.</summary>
            public MoBillView Parent
            {
                // Makes a new MoBillView on every read, around the same parent object; gives null
                // when the row is detached or its parent is not a DynamicObject.
                get { DynamicObject p = this.DataEntity.Parent as DynamicObject; return p == null ? null : new MoBillView(p); }
            }

            public long Id
            {
                // A row not yet saved reads as 0.
                get { return this.DataEntity["Id"] == null || this.DataEntity["Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["Id"]); }
                set { this.DataEntity["Id"] = value; }
            }

            public int Seq
            {
                // Convert.ToInt32 throws OverflowException for a stored value outside the int
                // range; a missing sequence reads as 0.
                get { return this.DataEntity["Seq"] == null || this.DataEntity["Seq"] is DBNull ? default(int) : Convert.ToInt32(this.DataEntity["Seq"]); }
                set { this.DataEntity["Seq"] = value; }
            }

            public long MaterialId_Id
            {
                get { return this.DataEntity["MaterialId_Id"] == null || this.DataEntity["MaterialId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["MaterialId_Id"]); }
                set { this.DataEntity["MaterialId_Id"] = value; }
            }

            public long BomId_Id
            {
                get { return this.DataEntity["BomId_Id"] == null || this.DataEntity["BomId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BomId_Id"]); }
                set { this.DataEntity["BomId_Id"] = value; }
            }

            public string ProductType
            {
                // Returns null when unset, unlike the "" text readers such as Status.
                get { return this.DataEntity["ProductType"] == null || this.DataEntity["ProductType"] is DBNull ? null : Convert.ToString(this.DataEntity["ProductType"]); }
                set { this.DataEntity["ProductType"] = value; }
            }

            public long StockInOrgId_Id
            {
                get { return this.DataEntity["StockInOrgId_Id"] == null || this.DataEntity["StockInOrgId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["StockInOrgId_Id"]); }
                set { this.DataEntity["StockInOrgId_Id"] = value; }
            }

            public long InStockOwnerId_Id
            {
                get { return this.DataEntity["InStockOwnerId_Id"] == null || this.DataEntity["InStockOwnerId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["InStockOwnerId_Id"]); }
                set { this.DataEntity["InStockOwnerId_Id"] = value; }
            }

            public string InStockOwnerTypeId
            {
                // Returns null when unset, so it differs from the "" readers.
                get { return this.DataEntity["InStockOwnerTypeId"] == null || this.DataEntity["InStockOwnerTypeId"] is DBNull ? null : Convert.ToString(this.DataEntity["InStockOwnerTypeId"]); }
                set { this.DataEntity["InStockOwnerTypeId"] = value; }
            }

            public decimal StockReady
            {
                // Reads as 0m when nothing is stored.
                get { return this.DataEntity["StockReady"] == null || this.DataEntity["StockReady"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["StockReady"]); }
                set { this.DataEntity["StockReady"] = value; }
            }

            public decimal BaseStockReady
            {
                get { return this.DataEntity["BaseStockReady"] == null || this.DataEntity["BaseStockReady"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseStockReady"]); }
                set { this.DataEntity["BaseStockReady"] = value; }
            }

            public decimal RepQuaSelAuxQty
            {
                get { return this.DataEntity["RepQuaSelAuxQty"] == null || this.DataEntity["RepQuaSelAuxQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["RepQuaSelAuxQty"]); }
                set { this.DataEntity["RepQuaSelAuxQty"] = value; }
            }

            public decimal RepFailSelAuxQty
            {
                get { return this.DataEntity["RepFailSelAuxQty"] == null || this.DataEntity["RepFailSelAuxQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["RepFailSelAuxQty"]); }
                set { this.DataEntity["RepFailSelAuxQty"] = value; }
            }

            public decimal StockInQuaSelAuxQty
            {
                get { return this.DataEntity["StockInQuaSelAuxQty"] == null || this.DataEntity["StockInQuaSelAuxQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["StockInQuaSelAuxQty"]); }
                set { this.DataEntity["StockInQuaSelAuxQty"] = value; }
            }

            public decimal StockInFailSelAuxQty
            {
                get { return this.DataEntity["StockInFailSelAuxQty"] == null || this.DataEntity["StockInFailSelAuxQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["StockInFailSelAuxQty"]); }
                set { this.DataEntity["StockInFailSelAuxQty"] = value; }
            }

            public decimal StockInReMadeSelQty
            {
                get { return this.DataEntity["StockInReMadeSelQty"] == null || this.DataEntity["StockInReMadeSelQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["StockInReMadeSelQty"]); }
                set { this.DataEntity["StockInReMadeSelQty"] = value; }
            }

            public decimal StockInScrapSelQty
            {
                get { return this.DataEntity["StockInScrapSelQty"] == null || this.DataEntity["StockInScrapSelQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["StockInScrapSelQty"]); }
                set { this.DataEntity["StockInScrapSelQty"] = value; }
            }

            /// <summary>
            /// A null row gives a null view, matching the order's conversion.
            /// </summary>
            public static implicit operator TreeEntity(DynamicObject obj)
            {
                return obj == null ? null : new TreeEntity(obj);
            }

            public static implicit operator DynamicObject(TreeEntity view)
            {
                // Returns the wrapped row itself, so changes made through the view show in the
                // order's TreeEntity collection.
                return view == null ? null : view.DataEntity;
            }

            public decimal BaseUnitQty
            {
                get { return this.DataEntity["BaseUnitQty"] == null || this.DataEntity["BaseUnitQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseUnitQty"]); }
                set { this.DataEntity["BaseUnitQty"] = value; }
            }

            public decimal StockInQuaSelQty
            {
                get { return this.DataEntity["StockInQuaSelQty"] == null || this.DataEntity["StockInQuaSelQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["StockInQuaSelQty"]); }
                set { this.DataEntity["StockInQuaSelQty"] = value; }
            }

            public decimal RepQuaSelQty
            {
                get { return this.DataEntity["RepQuaSelQty"] == null || this.DataEntity["RepQuaSelQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["RepQuaSelQty"]); }
                set { this.DataEntity["RepQuaSelQty"] = value; }
            }

            public decimal BaseYieldQty
            {
                get { return this.DataEntity["BaseYieldQty"] == null || this.DataEntity["BaseYieldQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseYieldQty"]); }
                set { this.DataEntity["BaseYieldQty"] = value; }
            }

            public decimal BaseStockInLimitH
            {
                get { return this.DataEntity["BaseStockInLimitH"] == null || this.DataEntity["BaseStockInLimitH"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseStockInLimitH"]); }
                set { this.DataEntity["BaseStockInLimitH"] = value; }
            }

            public IxbeNo.MFG.Common.BusinessEntity.PRD.MoBillSplitRowView.MATERIAL MaterialId
            {
                // The cast gives null for a missing value or one that is not a DynamicObject, and
                // the result becomes MoBillSplitRowView.MATERIAL through that type's implicit
                // conversion from DynamicObject.
                get { return this.DataEntity["MaterialId"] as DynamicObject; }
                // Stores the view's DataEntity, or null when assigned null; MaterialId_Id is not
                // written here.
                set { this.DataEntity["MaterialId"] = value == null ? null : value.DataEntity; }
            }

            public decimal BaseStockInLimitL
            {
                get { return this.DataEntity["BaseStockInLimitL"] == null || this.DataEntity["BaseStockInLimitL"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseStockInLimitL"]); }
                set { this.DataEntity["BaseStockInLimitL"] = value; }
            }

            public DateTime? PlanStartDate
            {
                get { return this.DataEntity["PlanStartDate"] == null || this.DataEntity["PlanStartDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["PlanStartDate"]); }
                set { this.DataEntity["PlanStartDate"] = value; }
            }

            public DateTime? PlanFinishDate
            {
                get { return this.DataEntity["PlanFinishDate"] == null || this.DataEntity["PlanFinishDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["PlanFinishDate"]); }
                set { this.DataEntity["PlanFinishDate"] = value; }
            }

            public long WorkShopID_Id
            {
                get { return this.DataEntity["WorkShopID_Id"] == null || this.DataEntity["WorkShopID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["WorkShopID_Id"]); }
                set { this.DataEntity["WorkShopID_Id"] = value; }
            }

            public IxbeNo.MFG.Common.BusinessEntity.PRD.MoBillSplitRowView.UNIT BaseUnitId
            {
                // Same read path as MaterialId: null when absent, converted to
                // MoBillSplitRowView.UNIT otherwise.
                get { return this.DataEntity["BaseUnitId"] as DynamicObject; }
                // Writes only the BaseUnitId object; BaseUnitId_Id is read and written by its own
                // accessor.
                set { this.DataEntity["BaseUnitId"] = value == null ? null : value.DataEntity; }
            }

            public long BaseUnitId_Id
            {
                get { return this.DataEntity["BaseUnitId_Id"] == null || this.DataEntity["BaseUnitId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BaseUnitId_Id"]); }
                set { this.DataEntity["BaseUnitId_Id"] = value; }
            }

            public long UnitId_Id
            {
                get { return this.DataEntity["UnitId_Id"] == null || this.DataEntity["UnitId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["UnitId_Id"]); }
                set { this.DataEntity["UnitId_Id"] = value; }
            }

            public decimal Qty
            {
                // Reads as 0m when unset.
                get { return this.DataEntity["Qty"] == null || this.DataEntity["Qty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["Qty"]); }
                set { this.DataEntity["Qty"] = value; }
            }

            public decimal YieldQty
            {
                get { return this.DataEntity["YieldQty"] == null || this.DataEntity["YieldQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["YieldQty"]); }
                set { this.DataEntity["YieldQty"] = value; }
            }

            public decimal StockInLimitH
            {
                get { return this.DataEntity["StockInLimitH"] == null || this.DataEntity["StockInLimitH"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["StockInLimitH"]); }
                set { this.DataEntity["StockInLimitH"] = value; }
            }

            public decimal StockInLimitL
            {
                get { return this.DataEntity["StockInLimitL"] == null || this.DataEntity["StockInLimitL"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["StockInLimitL"]); }
                set { this.DataEntity["StockInLimitL"] = value; }
            }

            public decimal PickMtlQty
            {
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
                // Picking status text, "" when unset; Convert.ToString never returns null here.
                get { return Convert.ToString(this.DataEntity["PickMtrlStatus"]); }
                set { this.DataEntity["PickMtrlStatus"] = value; }
            }
        }
    }
}
