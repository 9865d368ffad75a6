// (written for 055) Views over the MRP computation's data objects as 079 reads and writes them
// (ORM property name = view property name), from 079's uses. Members only the callers use.
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel
{
    public partial class MrpLogicView
    {
        /// <summary>The logic unit's class list, separated by ';' (079 MrpModelUtil.cs:226).</summary>
        public string LogicUnit
        {
            // Convert.ToString turns both null and DBNull into an empty string, so this getter
            // never returns null, even when the entity has no value stored under "LogicUnit".
            get { return Convert.ToString(this.DataEntity["LogicUnit"]); }
            set { this.DataEntity["LogicUnit"] = value; }
        }
    }

    public partial class MrpLogicView
    {
        /// <summary>
        /// Each read makes a new view collection over the entity's "LogicUnitEntry" rows, so two
        /// reads share the rows but not the wrapper object.
        /// </summary>
        public DynamicObjectViewCollection<LogicUnitEntry> LogicUnitEntryList
        {
            // If "LogicUnitEntry" is missing or is not a DynamicObjectCollection, a new empty
            // collection with this entity as parent is wrapped. That collection is never written
            // back into the entity, so each such read gives a separate empty list and rows added
            // to it cannot be reached by a later read.
            get { return new DynamicObjectViewCollection<LogicUnitEntry>((this.DataEntity["LogicUnitEntry"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
        }

        /// <summary>
        /// Typed view over one row of MrpLogicView.LogicUnitEntryList. Every property reads and
        /// writes the row's DynamicObject by the same property name, so the view keeps no state of
        /// its own.
        /// </summary>
        public class LogicUnitEntry : DynamicObjectView
        {
            public LogicUnitEntry(DynamicObject obj) : base(obj) { }

            /// <summary>
            /// Lets a DynamicObject row be used where a LogicUnitEntry is expected. Null maps to
            /// null, so a missing row gives a null view and not a view over nothing.
            /// </summary>
            public static implicit operator LogicUnitEntry(DynamicObject obj)
            {
                return obj == null ? null : new LogicUnitEntry(obj);
            }

            /// <summary>
            /// The reverse conversion hands back the wrapped DynamicObject. Null maps to null, so a
            /// null view can be stored without a check.
            /// </summary>
            public static implicit operator DynamicObject(LogicUnitEntry view)
            {
                return view == null ? null : view.DataEntity;
            }

            public MrpPolicyView DataPolicyId
            {
                // Each read builds a new MrpPolicyView over the referenced object. Null, or any
                // value that is not a DynamicObject, reads as null.
                get { DynamicObject obj = this.DataEntity["DataPolicyId"] as DynamicObject; return obj == null ? null : new MrpPolicyView(obj); }
                // Only the reference property is written here, and DataPolicyId_Id is left as it
                // was. Code that changes the policy through this setter must keep the id property
                // in step itself.
                set { this.DataEntity["DataPolicyId"] = value == null ? null : value.DataEntity; }
            }

            public long DataPolicyId_Id
            {
                // Null and DBNull read as 0, so a missing id cannot be told apart from id 0. Any
                // other value goes through Convert.ToInt64: a stored string "42" gives 42, a
                // non-numeric string throws FormatException, and a value outside the long range
                // throws OverflowException.
                get { return this.DataEntity["DataPolicyId_Id"] == null || this.DataEntity["DataPolicyId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["DataPolicyId_Id"]); }
                set { this.DataEntity["DataPolicyId_Id"] = value; }
            }

            /// <summary>The row's sequence number (079 MrpModelUtil runs the rows in its ascending order).</summary>
            public int Order
            {
                // An unset Order reads 0, the same as an explicit 0. Two rows with no order
                // therefore compare as equal and both sort before every row with a positive order.
                get { return this.DataEntity["Order"] == null || this.DataEntity["Order"] is DBNull ? default(int) : Convert.ToInt32(this.DataEntity["Order"]); }
                set { this.DataEntity["Order"] = value; }
            }

        }

        /// <summary>
        /// Typed row view that MrpPolicyView.ClassEntityList uses for its rows, even though it is
        /// declared inside MrpLogicView. Like the other views, it only passes reads and writes
        /// through to the wrapped DynamicObject.
        /// </summary>
        public class ClassEntity : DynamicObjectView
        {
            public ClassEntity(DynamicObject obj) : base(obj) { }

            /// <summary>
            /// Null-preserving conversion from a DynamicObject row, so the rows of a collection can
            /// be wrapped without a null check.
            /// </summary>
            public static implicit operator ClassEntity(DynamicObject obj)
            {
                return obj == null ? null : new ClassEntity(obj);
            }

            /// <summary>
            /// Returns the wrapped DynamicObject, or null for a null view.
            /// </summary>
            public static implicit operator DynamicObject(ClassEntity view)
            {
                return view == null ? null : view.DataEntity;
            }

            public string ClassName
            {
                // Null and DBNull read as an empty string, never null.
                get { return Convert.ToString(this.DataEntity["ClassName"]); }
                set { this.DataEntity["ClassName"] = value; }
            }

            public int Seq
            {
                // Seq reads 0 when it is unset, so an unset row and a row with sequence 0 compare
                // as equal.
                get { return this.DataEntity["Seq"] == null || this.DataEntity["Seq"] is DBNull ? default(int) : Convert.ToInt32(this.DataEntity["Seq"]); }
                set { this.DataEntity["Seq"] = value; }
            }

        }

    }

    public partial class MrpPolicyView
    {
        public string DataPolicy
        {
            // An absent policy value reads as an empty string through Convert.ToString, never as
            // null.
            get { return Convert.ToString(this.DataEntity["DataPolicy"]); }
            set { this.DataEntity["DataPolicy"] = value; }
        }

        /// <summary>
        /// Rows come from the policy's "ClassEntity" property and are typed with
        /// MrpLogicView.ClassEntity.
        /// </summary>
        public DynamicObjectViewCollection<MrpLogicView.ClassEntity> ClassEntityList
        {
            // Same fallback as LogicUnitEntryList: a missing collection is replaced by a fresh
            // empty one that is not stored on the entity, so rows added to it are not kept.
            get { return new DynamicObjectViewCollection<MrpLogicView.ClassEntity>((this.DataEntity["ClassEntity"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
        }
    }

    /// <summary>
    /// View over one reserve-link object: header fields that name a demand (its bill, entry, form,
    /// organization, quantity and unit) and, in EntityList, the supply rows linked to it. Reference
    /// properties such as Material and their _Id counterparts are separate keys and are set
    /// independently.
    /// </summary>
    public class MrpReserveLinkView : DynamicObjectView
    {
        // Members 078 reads (types from their names)
        public IxbeNo.MFG.Common.BusinessEntity.PRD.MoBillSplitRowView.UNIT BaseDemandUnitId
        {
            // The DynamicObject stored under "BaseDemandUnitId" is turned into the declared view
            // type by that type's own implicit conversion. A value that is not a DynamicObject is
            // reduced to null by the as cast before that conversion runs.
            get { return this.DataEntity["BaseDemandUnitId"] as DynamicObject; }
            // Only the reference is stored here, and BaseDemandUnitId_Id is not updated with it.
            set { this.DataEntity["BaseDemandUnitId"] = value == null ? null : value.DataEntity; }
        }

        public decimal BaseOpenStockQty
        {
            // Missing or DBNull quantities read as 0m. Any other value goes through
            // Convert.ToDecimal, which throws on text that is not a number.
            get { return this.DataEntity["BaseOpenStockQty"] == null || this.DataEntity["BaseOpenStockQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["BaseOpenStockQty"]); }
            set { this.DataEntity["BaseOpenStockQty"] = value; }
        }

        public PlanOrderBillView.MATERIAL Material
        {
            // Like BaseDemandUnitId, this converts the stored DynamicObject to the declared view
            // type. The setter writes only "Material", so Material_Id has to be set on its own.
            get { return this.DataEntity["Material"] as DynamicObject; }
            set { this.DataEntity["Material"] = value == null ? null : value.DataEntity; }
        }

        public string PkId
        {
            // The key is held as a string. An unset key reads as an empty string, not null, so a
            // null check alone does not detect it.
            get { return System.Convert.ToString(this.DataEntity["PkId"]); }
            set { this.DataEntity["PkId"] = value; }
        }

        public MrpReserveLinkView(DynamicObject obj) : base(obj) { }

        public static implicit operator MrpReserveLinkView(DynamicObject obj)
        {
            return obj == null ? null : new MrpReserveLinkView(obj);
        }

        public static implicit operator DynamicObject(MrpReserveLinkView view)
        {
            return view == null ? null : view.DataEntity;
        }

        public decimal BaseDemandQty
        {
            // The demand quantity reads 0m when unset, so a zero quantity and a missing one look
            // the same to callers.
            get { return this.DataEntity["BaseDemandQty"] == null || this.DataEntity["BaseDemandQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseDemandQty"]); }
            set { this.DataEntity["BaseDemandQty"] = value; }
        }

        public long BaseDemandUnitId_Id
        {
            // Numeric id of the demand unit, read separately from the BaseDemandUnitId reference;
            // both are stored in the entity independently.
            get { return this.DataEntity["BaseDemandUnitId_Id"] == null || this.DataEntity["BaseDemandUnitId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BaseDemandUnitId_Id"]); }
            set { this.DataEntity["BaseDemandUnitId_Id"] = value; }
        }

        public decimal BaseDenominator
        {
            // Reads 0m when unset. If a quantity is derived as BaseNumerator / BaseDenominator, an
            // unset denominator makes the decimal division throw DivideByZeroException, so callers
            // have to check it first.
            get { return this.DataEntity["BaseDenominator"] == null || this.DataEntity["BaseDenominator"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseDenominator"]); }
            set { this.DataEntity["BaseDenominator"] = value; }
        }

        public decimal BaseFixScrapQty
        {
            // Fixed scrap quantity. It reads 0m when unset, so an unset row behaves as if it had
            // no fixed scrap.
            get { return this.DataEntity["BaseFixScrapQty"] == null || this.DataEntity["BaseFixScrapQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseFixScrapQty"]); }
            set { this.DataEntity["BaseFixScrapQty"] = value; }
        }

        public decimal BaseNumerator
        {
            // Numerator of the same pair as BaseDenominator. It also reads 0m when unset.
            get { return this.DataEntity["BaseNumerator"] == null || this.DataEntity["BaseNumerator"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseNumerator"]); }
            set { this.DataEntity["BaseNumerator"] = value; }
        }

        public long BomEntryId
        {
            // Reads 0 when the row has no BOM entry id.
            get { return this.DataEntity["BomEntryId"] == null || this.DataEntity["BomEntryId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BomEntryId"]); }
            set { this.DataEntity["BomEntryId"] = value; }
        }

        public string ComputeId
        {
            get { return Convert.ToString(this.DataEntity["ComputeId"]); }
            set { this.DataEntity["ComputeId"] = value; }
        }

        public string DemandBillNO
        {
            get { return Convert.ToString(this.DataEntity["DemandBillNO"]); }
            set { this.DataEntity["DemandBillNO"] = value; }
        }

        public DateTime? DemandDate
        {
            // Null or DBNull read as null, not DateTime.MinValue, so callers can tell a missing
            // date from a real one. Writing a null DateTime? boxes to a null reference, so the
            // entity value is cleared.
            get { return this.DataEntity["DemandDate"] == null || this.DataEntity["DemandDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["DemandDate"]); }
            set { this.DataEntity["DemandDate"] = value; }
        }

        public string DemandEntryID
        {
            get { return Convert.ToString(this.DataEntity["DemandEntryID"]); }
            set { this.DataEntity["DemandEntryID"] = value; }
        }

        /// <summary>
        /// Unlike the numeric _Id properties, this form id is a string, and an unset value reads as
        /// an empty string.
        /// </summary>
        public string DemandFormID_Id
        {
            get { return Convert.ToString(this.DataEntity["DemandFormID_Id"]); }
            set { this.DataEntity["DemandFormID_Id"] = value; }
        }

        public string DemandInterID
        {
            get { return Convert.ToString(this.DataEntity["DemandInterID"]); }
            set { this.DataEntity["DemandInterID"] = value; }
        }

        public long DemandOrgID_Id
        {
            // The demand organization id reads 0 when it is unset.
            get { return this.DataEntity["DemandOrgID_Id"] == null || this.DataEntity["DemandOrgID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["DemandOrgID_Id"]); }
            set { this.DataEntity["DemandOrgID_Id"] = value; }
        }

        public string DosageType
        {
            // Raw string code kept exactly as stored. This view does not check it against any set
            // of values.
            get { return Convert.ToString(this.DataEntity["DosageType"]); }
            set { this.DataEntity["DosageType"] = value; }
        }

        /// <summary>
        /// Supply rows linked to this demand, wrapped as Entity views over the "Entity" collection.
        /// </summary>
        public DynamicObjectViewCollection<Entity> EntityList
        {
            // A missing "Entity" collection yields a fresh empty collection that is not stored on
            // the entity, so rows added through it are not kept on the link.
            get { return new DynamicObjectViewCollection<Entity>((this.DataEntity["Entity"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
        }

        public string FFormId
        {
            get { return Convert.ToString(this.DataEntity["FFormId"]); }
            set { this.DataEntity["FFormId"] = value; }
        }

        public string GenerateId
        {
            get { return Convert.ToString(this.DataEntity["GenerateId"]); }
            set { this.DataEntity["GenerateId"] = value; }
        }

        public long Id
        {
            // The header's numeric id. It reads 0 when it is unset.
            get { return this.DataEntity["Id"] == null || this.DataEntity["Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["Id"]); }
            set { this.DataEntity["Id"] = value; }
        }

        public long Material_Id
        {
            // Numeric id of the material, kept apart from the Material reference and not updated
            // when Material is set.
            get { return this.DataEntity["Material_Id"] == null || this.DataEntity["Material_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["Material_Id"]); }
            set { this.DataEntity["Material_Id"] = value; }
        }

        public string ParentBillNO
        {
            get { return Convert.ToString(this.DataEntity["ParentBillNO"]); }
            set { this.DataEntity["ParentBillNO"] = value; }
        }

        public string ParentEntryID
        {
            get { return Convert.ToString(this.DataEntity["ParentEntryID"]); }
            set { this.DataEntity["ParentEntryID"] = value; }
        }

        public string ParentFormID_Id
        {
            get { return Convert.ToString(this.DataEntity["ParentFormID_Id"]); }
            set { this.DataEntity["ParentFormID_Id"] = value; }
        }

        public string ParentInterID
        {
            get { return Convert.ToString(this.DataEntity["ParentInterID"]); }
            set { this.DataEntity["ParentInterID"] = value; }
        }

        public long Priority
        {
            // Same null and DBNull handling as the other long properties, with the types written
            // out in full. An unset priority reads 0.
            get { return this.DataEntity["Priority"] == null || this.DataEntity["Priority"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["Priority"]); }
            set { this.DataEntity["Priority"] = value; }
        }

        public string ReserveType
        {
            get { return Convert.ToString(this.DataEntity["ReserveType"]); }
            set { this.DataEntity["ReserveType"] = value; }
        }

        public decimal ScrapRate
        {
            // An unset scrap rate reads 0m, the same as an explicit rate of zero.
            get { return this.DataEntity["ScrapRate"] == null || this.DataEntity["ScrapRate"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["ScrapRate"]); }
            set { this.DataEntity["ScrapRate"] = value; }
        }

        public string SrcBillNo
        {
            get { return Convert.ToString(this.DataEntity["SrcBillNo"]); }
            set { this.DataEntity["SrcBillNo"] = value; }
        }

        public string SrcEntryID
        {
            get { return Convert.ToString(this.DataEntity["SrcEntryID"]); }
            set { this.DataEntity["SrcEntryID"] = value; }
        }

        public int SrcFomIdPriority
        {
            // Stored as an int. A stored value outside the int range makes Convert.ToInt32 throw
            // OverflowException.
            get { return this.DataEntity["SrcFomIdPriority"] == null || this.DataEntity["SrcFomIdPriority"] is DBNull ? default(int) : Convert.ToInt32(this.DataEntity["SrcFomIdPriority"]); }
            set { this.DataEntity["SrcFomIdPriority"] = value; }
        }

        public string SrcFormID_Id
        {
            get { return Convert.ToString(this.DataEntity["SrcFormID_Id"]); }
            set { this.DataEntity["SrcFormID_Id"] = value; }
        }

        public string SrcInterID
        {
            get { return Convert.ToString(this.DataEntity["SrcInterID"]); }
            set { this.DataEntity["SrcInterID"] = value; }
        }

        public decimal SupRate
        {
            // Reads 0m when unset. This view applies no range check to the rate.
            get { return this.DataEntity["SupRate"] == null || this.DataEntity["SupRate"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["SupRate"]); }
            set { this.DataEntity["SupRate"] = value; }
        }

        /// <summary>
        /// View over one supply row of a reserve link: which bill, entry, material, lot, stock
        /// location and quantity supply the demand, plus the priorities and dates used to rank that
        /// supply.
        /// </summary>
        public class Entity : DynamicObjectView
        {
            // Members 078 reads (types from their names)
            public long ConsumPriority
            {
                // Consumption priority of this supply row. It reads 0 when unset, so unset rows
                // rank the same as rows with priority 0.
                get { return this.DataEntity["ConsumPriority"] == null || this.DataEntity["ConsumPriority"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["ConsumPriority"]); }
                set { this.DataEntity["ConsumPriority"] = value; }
            }

            public string GenerateId
            {
                // The row has its own GenerateId, separate from the link header's GenerateId.
                // Writing one never changes the other.
                get { return System.Convert.ToString(this.DataEntity["GenerateId"]); }
                set { this.DataEntity["GenerateId"] = value; }
            }

            public long Id
            {
                // The row's numeric id, separate from the header Id. It reads 0 when unset.
                get { return this.DataEntity["Id"] == null || this.DataEntity["Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["Id"]); }
                set { this.DataEntity["Id"] = value; }
            }

            public string SupplyBillNO
            {
                // An unset supply bill number reads as an empty string through Convert.ToString.
                get { return System.Convert.ToString(this.DataEntity["SupplyBillNO"]); }
                set { this.DataEntity["SupplyBillNO"] = value; }
            }

            public Entity(DynamicObject obj) : base(obj) { }

            /// <summary>
            /// Null-preserving conversion, so EntityList items can be treated as DynamicObjects or
            /// Entity views either way round.
            /// </summary>
            public static implicit operator Entity(DynamicObject obj)
            {
                return obj == null ? null : new Entity(obj);
            }

            /// <summary>
            /// Returns the wrapped row, or null for a null view.
            /// </summary>
            public static implicit operator DynamicObject(Entity view)
            {
                return view == null ? null : view.DataEntity;
            }

            public decimal BaseSupplyQty
            {
                // Supply quantity in the base unit. It reads 0m when unset.
                get { return this.DataEntity["BaseSupplyQty"] == null || this.DataEntity["BaseSupplyQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseSupplyQty"]); }
                set { this.DataEntity["BaseSupplyQty"] = value; }
            }

            public long BaseSupplyUnitID_Id
            {
                // Numeric id of the supply unit. It reads 0 when unset.
                get { return this.DataEntity["BaseSupplyUnitID_Id"] == null || this.DataEntity["BaseSupplyUnitID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BaseSupplyUnitID_Id"]); }
                set { this.DataEntity["BaseSupplyUnitID_Id"] = value; }
            }

            public string EntryPkId
            {
                get { return Convert.ToString(this.DataEntity["EntryPkId"]); }
                set { this.DataEntity["EntryPkId"] = value; }
            }

            public string LinkType
            {
                // Raw link type string, with no check on its value here.
                get { return Convert.ToString(this.DataEntity["LinkType"]); }
                set { this.DataEntity["LinkType"] = value; }
            }

            public string ReserveBillEntryID
            {
                get { return Convert.ToString(this.DataEntity["ReserveBillEntryID"]); }
                set { this.DataEntity["ReserveBillEntryID"] = value; }
            }

            public string ReserveBillInterID
            {
                get { return Convert.ToString(this.DataEntity["ReserveBillInterID"]); }
                set { this.DataEntity["ReserveBillInterID"] = value; }
            }

            public string StockEntryId
            {
                // The stock link is held in three string parts (StockFormId_Id, StockInterId,
                // StockEntryId). Each reads an empty string when unset.
                get { return Convert.ToString(this.DataEntity["StockEntryId"]); }
                set { this.DataEntity["StockEntryId"] = value; }
            }

            public string StockFormId_Id
            {
                get { return Convert.ToString(this.DataEntity["StockFormId_Id"]); }
                set { this.DataEntity["StockFormId_Id"] = value; }
            }

            public string StockInterId
            {
                get { return Convert.ToString(this.DataEntity["StockInterId"]); }
                set { this.DataEntity["StockInterId"] = value; }
            }

            public long SupplyAuxpropID_Id
            {
                get { return this.DataEntity["SupplyAuxpropID_Id"] == null || this.DataEntity["SupplyAuxpropID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyAuxpropID_Id"]); }
                set { this.DataEntity["SupplyAuxpropID_Id"] = value; }
            }

            public long SupplyBomID_Id
            {
                get { return this.DataEntity["SupplyBomID_Id"] == null || this.DataEntity["SupplyBomID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyBomID_Id"]); }
                set { this.DataEntity["SupplyBomID_Id"] = value; }
            }

            public DateTime? SupplyDate
            {
                // Same as DemandDate: a missing value reads null, and writing null clears the
                // stored value.
                get { return this.DataEntity["SupplyDate"] == null || this.DataEntity["SupplyDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["SupplyDate"]); }
                set { this.DataEntity["SupplyDate"] = value; }
            }

            public string SupplyEntityKey
            {
                get { return Convert.ToString(this.DataEntity["SupplyEntityKey"]); }
                set { this.DataEntity["SupplyEntityKey"] = value; }
            }

            public string SupplyEntryID
            {
                get { return Convert.ToString(this.DataEntity["SupplyEntryID"]); }
                set { this.DataEntity["SupplyEntryID"] = value; }
            }

            public string SupplyFormID_Id
            {
                get { return Convert.ToString(this.DataEntity["SupplyFormID_Id"]); }
                set { this.DataEntity["SupplyFormID_Id"] = value; }
            }

            public string SupplyInterID
            {
                get { return Convert.ToString(this.DataEntity["SupplyInterID"]); }
                set { this.DataEntity["SupplyInterID"] = value; }
            }

            public long SupplyLot_Id
            {
                // The lot is kept both as a numeric id and as text (SupplyLot_Text). Each is read
                // and written on its own, so a caller that changes one has to set the other as
                // well.
                get { return this.DataEntity["SupplyLot_Id"] == null || this.DataEntity["SupplyLot_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyLot_Id"]); }
                set { this.DataEntity["SupplyLot_Id"] = value; }
            }

            public string SupplyLot_Text
            {
                get { return Convert.ToString(this.DataEntity["SupplyLot_Text"]); }
                set { this.DataEntity["SupplyLot_Text"] = value; }
            }

            public long SupplyMaterialID_Id
            {
                get { return this.DataEntity["SupplyMaterialID_Id"] == null || this.DataEntity["SupplyMaterialID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyMaterialID_Id"]); }
                set { this.DataEntity["SupplyMaterialID_Id"] = value; }
            }

            public string SupplyMtoNO
            {
                get { return Convert.ToString(this.DataEntity["SupplyMtoNO"]); }
                set { this.DataEntity["SupplyMtoNO"] = value; }
            }

            public long SupplyOrgId_Id
            {
                get { return this.DataEntity["SupplyOrgId_Id"] == null || this.DataEntity["SupplyOrgId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyOrgId_Id"]); }
                set { this.DataEntity["SupplyOrgId_Id"] = value; }
            }

            public long SupplyPriority
            {
                // Supply priority. It reads 0 when unset, the same as an explicit 0.
                get { return this.DataEntity["SupplyPriority"] == null || this.DataEntity["SupplyPriority"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyPriority"]); }
                set { this.DataEntity["SupplyPriority"] = value; }
            }

            public long SupplyStockID_Id
            {
                get { return this.DataEntity["SupplyStockID_Id"] == null || this.DataEntity["SupplyStockID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyStockID_Id"]); }
                set { this.DataEntity["SupplyStockID_Id"] = value; }
            }

            public long SupplyStockLocID_Id
            {
                // The stock location id reads 0 when unset, which is the same as an explicit 0.
                get { return this.DataEntity["SupplyStockLocID_Id"] == null || this.DataEntity["SupplyStockLocID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyStockLocID_Id"]); }
                set { this.DataEntity["SupplyStockLocID_Id"] = value; }
            }

            public decimal YieldRate
            {
                // Yield rate as stored. It reads 0m when unset, and this view does not check it
                // against a range.
                get { return this.DataEntity["YieldRate"] == null || this.DataEntity["YieldRate"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["YieldRate"]); }
                set { this.DataEntity["YieldRate"] = value; }
            }

        }

    }

    /// <summary>
    /// Flat view over a material's planning settings. It wraps either rows of its own
    /// DynamicObjectType, built below, or other material rows that have the same property names.
    /// Only SupplyManagerId adjusts to the second shape; every other property reads its own name
    /// directly.
    /// </summary>
    public class MrpMaterialDataForDSView : DynamicObjectView
    {
        public MrpMaterialDataForDSView(DynamicObject obj) : base(obj) { }

        public static implicit operator MrpMaterialDataForDSView(DynamicObject obj)
        {
            return obj == null ? null : new MrpMaterialDataForDSView(obj);
        }

        public static implicit operator DynamicObject(MrpMaterialDataForDSView view)
        {
            return view == null ? null : view.DataEntity;
        }

        public int AllowStockAheadDay
        {
            // Day counts read as int. They are 0 when unset, so missing values act as no allowed
            // advance or delay.
            get { return this.DataEntity["AllowStockAheadDay"] == null || this.DataEntity["AllowStockAheadDay"] is DBNull ? default(int) : Convert.ToInt32(this.DataEntity["AllowStockAheadDay"]); }
            set { this.DataEntity["AllowStockAheadDay"] = value; }
        }

        public int AllowStockDelayDay
        {
            get { return this.DataEntity["AllowStockDelayDay"] == null || this.DataEntity["AllowStockDelayDay"] is DBNull ? default(int) : Convert.ToInt32(this.DataEntity["AllowStockDelayDay"]); }
            set { this.DataEntity["AllowStockDelayDay"] = value; }
        }

        public decimal CheckLeadTime
        {
            // Decimal value read with the same zero default when unset.
            get { return this.DataEntity["CheckLeadTime"] == null || this.DataEntity["CheckLeadTime"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["CheckLeadTime"]); }
            set { this.DataEntity["CheckLeadTime"] = value; }
        }

        public string CheckLeadTimeType
        {
            get { return Convert.ToString(this.DataEntity["CheckLeadTimeType"]); }
            set { this.DataEntity["CheckLeadTimeType"] = value; }
        }

        public bool CsdScrap
        {
            // Null or DBNull read as false. A number gives true when it is nonzero, and a string
            // has to be "True" or "False" in any letter case, or Convert.ToBoolean throws
            // FormatException.
            get { return this.DataEntity["CsdScrap"] == null || this.DataEntity["CsdScrap"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["CsdScrap"]); }
            set { this.DataEntity["CsdScrap"] = value; }
        }

        public bool CsdYieldRate
        {
            // Same conversion as CsdScrap: unset reads false, so an unset flag acts the same as a
            // cleared one.
            get { return this.DataEntity["CsdYieldRate"] == null || this.DataEntity["CsdYieldRate"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["CsdYieldRate"]); }
            set { this.DataEntity["CsdYieldRate"] = value; }
        }

        public string ErpClsId
        {
            get { return Convert.ToString(this.DataEntity["ErpClsId"]); }
            set { this.DataEntity["ErpClsId"] = value; }
        }

        public long MasterId
        {
            // Reads 0 when the row has no master id.
            get { return this.DataEntity["MasterId"] == null || this.DataEntity["MasterId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["MasterId"]); }
            set { this.DataEntity["MasterId"] = value; }
        }

        public string OrderPolicy
        {
            get { return Convert.ToString(this.DataEntity["OrderPolicy"]); }
            set { this.DataEntity["OrderPolicy"] = value; }
        }

        public string PlanMode
        {
            get { return Convert.ToString(this.DataEntity["PlanMode"]); }
            set { this.DataEntity["PlanMode"] = value; }
        }

        public string ReserveType
        {
            get { return Convert.ToString(this.DataEntity["ReserveType"]); }
            set { this.DataEntity["ReserveType"] = value; }
        }

        public DateTime? StartDate
        {
            // A missing start date reads as null, not as DateTime.MinValue.
            get { return this.DataEntity["StartDate"] == null || this.DataEntity["StartDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["StartDate"]); }
            set { this.DataEntity["StartDate"] = value; }
        }

        /// <summary>
        /// The supply source's id. The view wraps the scope query's rows (SupplyManagerId is the id) and the calc bill's
        /// material rows (SupplyManagerId is the base-data object, SupplyManagerId_Id its id): the id property is read where the row has it.
        /// </summary>
        public long SupplyManagerId
        {
            get
            {
                // TryGetValue shows whether the row defines "SupplyManagerId_Id", which decides
                // which of the two row shapes this is.
                object value;
                // For example, a material row holding SupplyManagerId_Id = 1001 returns 1001 here.
                // A row of the type from CreateDynamicObjectType has no such property, so the read
                // falls through to "SupplyManagerId". If the _Id property exists but holds null,
                // the result is 0 and there is no fallback.
                if (!this.DataEntity.TryGetValue("SupplyManagerId_Id", out value))
                {
                    value = this.DataEntity["SupplyManagerId"];
                }
                return value == null || value is DBNull ? default(long) : Convert.ToInt64(value);
            }
            set
            {
                object id;
                // The setter tests the same property as the getter, so a written value always
                // lands where the next read takes it from. The out value is not used.
                this.DataEntity[this.DataEntity.TryGetValue("SupplyManagerId_Id", out id) ? "SupplyManagerId_Id" : "SupplyManagerId"] = value;
            }
        }

        public long WorkCalId
        {
            // Work calendar id. It reads 0 when unset.
            get { return this.DataEntity["WorkCalId"] == null || this.DataEntity["WorkCalId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["WorkCalId"]); }
            set { this.DataEntity["WorkCalId"] = value; }
        }

        public long WorkShopId
        {
            // Workshop id. It reads 0 when unset.
            get { return this.DataEntity["WorkShopId"] == null || this.DataEntity["WorkShopId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["WorkShopId"]); }
            set { this.DataEntity["WorkShopId"] = value; }
        }

        public long UseOrgId
        {
            // Using organization id. It reads 0 when unset.
            get { return this.DataEntity["UseOrgId"] == null || this.DataEntity["UseOrgId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["UseOrgId"]); }
            set { this.DataEntity["UseOrgId"] = value; }
        }

        public long MaterialId
        {
            // Material id. It reads 0 when unset.
            get { return this.DataEntity["MaterialId"] == null || this.DataEntity["MaterialId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["MaterialId"]); }
            set { this.DataEntity["MaterialId"] = value; }
        }

        public string PlanningStrategy
        {
            // An unset strategy reads as an empty string through Convert.ToString.
            get { return Convert.ToString(this.DataEntity["PlanningStrategy"]); }
            set { this.DataEntity["PlanningStrategy"] = value; }
        }

        /// <summary>The row type of the material rows the DS scope query reads (its column aliases are these names).</summary>
        public static readonly DynamicObjectType DynamicObjectType = CreateDynamicObjectType();

        /// <summary>
        /// Runs once, from the static field's initializer. The registered names have to match the
        /// view's property names exactly, because the properties index rows by those names. A
        /// property added to the view without a registration here has no slot in rows of this type.
        /// </summary>
        private static DynamicObjectType CreateDynamicObjectType()
        {
            // The type is named MrpMaterialDataForDS, and every property is registered as a simple
            // scalar with no reference properties.
            DynamicObjectType dt = new DynamicObjectType("MrpMaterialDataForDS");
            dt.RegisterSimpleProperty("AllowStockAheadDay", typeof(int));
            dt.RegisterSimpleProperty("AllowStockDelayDay", typeof(int));
            dt.RegisterSimpleProperty("CheckLeadTime", typeof(decimal));
            dt.RegisterSimpleProperty("CheckLeadTimeType", typeof(string));
            dt.RegisterSimpleProperty("CsdScrap", typeof(bool));
            dt.RegisterSimpleProperty("CsdYieldRate", typeof(bool));
            dt.RegisterSimpleProperty("ErpClsId", typeof(string));
            dt.RegisterSimpleProperty("MasterId", typeof(long));
            dt.RegisterSimpleProperty("OrderPolicy", typeof(string));
            dt.RegisterSimpleProperty("PlanMode", typeof(string));
            dt.RegisterSimpleProperty("ReserveType", typeof(string));
            // StartDate is registered as a non-nullable DateTime, while the view reads and writes
            // it as DateTime?.
            dt.RegisterSimpleProperty("StartDate", typeof(DateTime));
            // Only "SupplyManagerId" is registered and there is no "SupplyManagerId_Id". That is
            // why the SupplyManagerId property falls back to this name for rows of this type.
            dt.RegisterSimpleProperty("SupplyManagerId", typeof(long));
            dt.RegisterSimpleProperty("WorkCalId", typeof(long));
            dt.RegisterSimpleProperty("WorkShopId", typeof(long));
            dt.RegisterSimpleProperty("UseOrgId", typeof(long));
            dt.RegisterSimpleProperty("MaterialId", typeof(long));
            dt.RegisterSimpleProperty("PlanningStrategy", typeof(string));
            return dt;
        }

    }

    /// <summary>
    /// Minimal view over a requirement-order object that exposes only its key.
    /// </summary>
    public class MrpRequirementOrderView : DynamicObjectView
    {
        public MrpRequirementOrderView(DynamicObject obj) : base(obj) { }

        public static implicit operator MrpRequirementOrderView(DynamicObject obj)
        {
            return obj == null ? null : new MrpRequirementOrderView(obj);
        }

        public static implicit operator DynamicObject(MrpRequirementOrderView view)
        {
            return view == null ? null : view.DataEntity;
        }

        /// <summary>
        /// Key held as a string. An unset key reads as an empty string through Convert.ToString.
        /// </summary>
        public string PkId
        {
            get { return Convert.ToString(this.DataEntity["PkId"]); }
            set { this.DataEntity["PkId"] = value; }
        }

    }
}
