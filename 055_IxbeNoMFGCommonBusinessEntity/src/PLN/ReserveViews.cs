// Reserve views of the planning (PLN) reserve forms: links, reserve view/edit, link query, trace back.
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
    /// <summary>
    /// A reserve link (PLN_RESERVELINK): the demand at its head, the supplies in its Entity rows.
    /// </summary>
    public class ReserveLinkView : DynamicObjectView4Model
    {
        // Members 078 reads (types from their names)
        public IxbeNo.MFG.Common.BusinessEntity.PRD.MoBillSplitRowView.UNIT BaseDemandUnitId
        {
            // The getter casts with as DynamicObject, so any other kind of value under
            // BaseDemandUnitId, such as a bare unit id number, reads as null rather than throwing.
            // The DynamicObject is then turned into MoBillSplitRowView.UNIT by that type's own
            // conversion. This reference key is separate from BaseDemandUnitId_Id further down,
            // and neither accessor writes the other.
            get { return this.DataEntity["BaseDemandUnitId"] as DynamicObject; }
            // Writing null clears the key. Otherwise the unit's DataEntity is stored, so the link
            // holds the unit's data object and not the view that wrapped it.
            set { this.DataEntity["BaseDemandUnitId"] = value == null ? null : value.DataEntity; }
        }

        /// <summary>The demand head 078 ReserveDataService.GetDemandBillInfo fills (the members it sets).</summary>
        private static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType DemandLinkType = CreateDemandLinkType();

        /// <summary>
        /// Builds the metadata for demand links made by Create: a stand-alone type named
        /// ReserveLink with its own simple properties and an Entity collection. Every property is
        /// registered with a default. A freshly created link therefore reads Id 0, all the text
        /// keys as "", Material_Id, DemandOrgID_Id, Priority and BaseDemandUnitId_Id as 0,
        /// DemandDate as null and BaseDemandQty as 0m before anything is written. Only the keys
        /// registered here belong to this type.
        /// </summary>
        private static Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType CreateDemandLinkType()
        {
            var dt = new Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType("ReserveLink");
            dt.RegisterSimpleProperty("Id", typeof(long), 0L);
            // The five text keys default to "", the same value Convert.ToString gives for an unset
            // key. Reading them on a new link therefore returns the same result whether or not a
            // value was ever written.
            foreach (string name in new[] { "DemandFormID_Id", "DemandInterID", "DemandEntryID", "DemandBillNO", "ReserveType" })
            {
                dt.RegisterSimpleProperty(name, typeof(string), "");
            }
            // These ids and Priority are registered as long with 0L, the same type and default
            // that the long members of this view return when the key is null or DBNull.
            foreach (string name in new[] { "Material_Id", "DemandOrgID_Id", "Priority", "BaseDemandUnitId_Id" })
            {
                dt.RegisterSimpleProperty(name, typeof(long), 0L);
            }
            // DemandDate is registered as DateTime? with null, so the nullable DemandDate member
            // of a new link reads null until a date is set.
            dt.RegisterSimpleProperty("DemandDate", typeof(DateTime?), null);
            // BaseDemandQty is registered as decimal with 0m, so any quantity arithmetic on a new
            // link starts from zero rather than hitting a null.
            dt.RegisterSimpleProperty("BaseDemandQty", typeof(decimal), 0m);
            // The Entity collection is registered with an item type named ReserveLinkEntry, and
            // this method registers no properties on that item type. EntityList on a created link
            // therefore finds a real collection here instead of its fallback.
            dt.RegisterCollectionProperty("Entity", new Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType("ReserveLinkEntry"));
            return dt;
        }

        /// <summary>A new, empty demand link (078 ReserveDataService.DemandBillsAndInventory.cs fills it from a query row).</summary>
        public static ReserveLinkView Create()
        {
            // Each call makes a new DynamicObject over the one shared DemandLinkType, so created
            // links hold separate data but share metadata. Keys that CreateDemandLinkType does not
            // register, such as FFormId, SrcBillNo, GenerateId or the Parent keys, are not
            // declared by that type.
            return new ReserveLinkView(new DynamicObject(DemandLinkType));
        }

        /// <summary>
        /// FFormId is not among the keys CreateDemandLinkType registers, so on a link from Create
        /// this member addresses a key that the created type does not declare. On rows built
        /// elsewhere it reads as text, "" when unset.
        /// </summary>
        public string FFormId
        {
            get { return System.Convert.ToString(this.DataEntity["FFormId"]); }
            set { this.DataEntity["FFormId"] = value; }
        }

        /// <summary>
        /// SrcFomIdPriority is used under exactly this spelling as its key. It reads as long, 0
        /// when null or DBNull, and Convert.ToInt64 rounds a fractional value to even.
        /// </summary>
        public long SrcFomIdPriority
        {
            get { return this.DataEntity["SrcFomIdPriority"] == null || this.DataEntity["SrcFomIdPriority"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["SrcFomIdPriority"]); }
            set { this.DataEntity["SrcFomIdPriority"] = value; }
        }

        /// <summary>
        /// Wraps an existing link row without a form model. Use the second constructor when the
        /// view should carry an IDynamicFormModel as well.
        /// </summary>
        public ReserveLinkView(DynamicObject obj) : base(obj) { }

        /// <summary>
        /// Passes the form model and the row to DynamicObjectView4Model. This class adds no
        /// instance fields, so how the model is used is up to the base class.
        /// </summary>
        public ReserveLinkView(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

        /// <summary>The link row as an id view (079 NetCalcLogicUnit.cs:1118 reads its Id so).</summary>
        public static explicit operator IdView(ReserveLinkView view)
        {
            // The cast is explicit, so code has to write (IdView)link. A null link gives null;
            // otherwise a new IdView is built over this link's DataEntity, so the id view looks at
            // the link's own row.
            return view == null ? null : new IdView(view.DataEntity);
        }

        public static implicit operator ReserveLinkView(DynamicObject obj)
        {
            // Lets a DynamicObject be assigned directly to a ReserveLinkView variable. Null maps
            // to null, so a missing row does not become a view around nothing.
            return obj == null ? null : new ReserveLinkView(obj);
        }

        public static implicit operator DynamicObject(ReserveLinkView view)
        {
            // The reverse conversion hands back the view's DataEntity, so a view can be passed
            // wherever a DynamicObject is expected; a null view gives null.
            return view == null ? null : view.DataEntity;
        }

        public long Id
        {
            // The link's Id reads as long, 0 when null or DBNull, so 0 also marks a link that has
            // not been given an id. A link from Create starts at the registered 0L.
            get { return this.DataEntity["Id"] == null || this.DataEntity["Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["Id"]); }
            set { this.DataEntity["Id"] = value; }
        }

        public DynamicObjectViewCollection<Entity> EntityList
        {
            // Every read builds a new DynamicObjectViewCollection around the Entity collection, so
            // holding on to one wrapper avoids rebuilding it on each access in a loop. When Entity
            // is missing or is not a DynamicObjectCollection, a new empty collection with no item
            // type and this row as its parent is wrapped instead. That collection is not assigned
            // to the row, so the next read builds another fresh one and rows added through the
            // fallback are not found there.
            get { return new DynamicObjectViewCollection<Entity>((this.DataEntity["Entity"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
        }

        public string DemandFormID_Id
        {
            // The demand is named by three text keys: DemandFormID_Id, DemandInterID and
            // DemandEntryID. Each setter writes only its own key, and unset keys read as "", so a
            // link with no demand reads all three as empty text.
            get { return Convert.ToString(this.DataEntity["DemandFormID_Id"]); }
            set { this.DataEntity["DemandFormID_Id"] = value; }
        }

        public string DemandEntryID
        {
            get { return Convert.ToString(this.DataEntity["DemandEntryID"]); }
            set { this.DataEntity["DemandEntryID"] = value; }
        }

        public string DemandInterID
        {
            get { return Convert.ToString(this.DataEntity["DemandInterID"]); }
            set { this.DataEntity["DemandInterID"] = value; }
        }

        /// <summary>
        /// The Parent keys form a second text triple beside the demand one. Each is read with the
        /// empty-string rule, so a link without a parent reads "" for all three, and writing them
        /// leaves the demand keys untouched.
        /// </summary>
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

        public string ParentEntryID
        {
            get { return Convert.ToString(this.DataEntity["ParentEntryID"]); }
            set { this.DataEntity["ParentEntryID"] = value; }
        }

        /// <summary>
        /// The Src triple, SrcFormID_Id, SrcEntryID and SrcInterID, is yet another set of separate
        /// text keys, independent of both the demand and the parent keys, and also reads "" when
        /// unset.
        /// </summary>
        public string SrcFormID_Id
        {
            get { return Convert.ToString(this.DataEntity["SrcFormID_Id"]); }
            set { this.DataEntity["SrcFormID_Id"] = value; }
        }

        public string SrcEntryID
        {
            get { return Convert.ToString(this.DataEntity["SrcEntryID"]); }
            set { this.DataEntity["SrcEntryID"] = value; }
        }

        public string SrcInterID
        {
            get { return Convert.ToString(this.DataEntity["SrcInterID"]); }
            set { this.DataEntity["SrcInterID"] = value; }
        }

        /// <summary>
        /// DemandBillNO and SrcBillNo use different casing in their key names. Each accessor uses
        /// its own spelling, so they are two different keys.
        /// </summary>
        public string DemandBillNO
        {
            get { return Convert.ToString(this.DataEntity["DemandBillNO"]); }
            set { this.DataEntity["DemandBillNO"] = value; }
        }

        public string SrcBillNo
        {
            get { return Convert.ToString(this.DataEntity["SrcBillNo"]); }
            set { this.DataEntity["SrcBillNo"] = value; }
        }

        /// <summary>
        /// The scrap, ratio and rate members all read 0m when unset, so a link without BOM data
        /// reads BaseFixScrapQty, ScrapRate and SupRate as 0 rather than failing.
        /// </summary>
        public decimal BaseFixScrapQty
        {
            get { return this.DataEntity["BaseFixScrapQty"] == null || this.DataEntity["BaseFixScrapQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseFixScrapQty"]); }
            set { this.DataEntity["BaseFixScrapQty"] = value; }
        }

        public string ParentBillNO
        {
            get { return Convert.ToString(this.DataEntity["ParentBillNO"]); }
            set { this.DataEntity["ParentBillNO"] = value; }
        }

        /// <summary>
        /// Org, material and unit ids read as long, 0 for null or DBNull. Material_Id,
        /// DemandOrgID_Id and BaseDemandUnitId_Id are among the keys a created link registers with
        /// 0L.
        /// </summary>
        public long DemandOrgID_Id
        {
            get { return this.DataEntity["DemandOrgID_Id"] == null || this.DataEntity["DemandOrgID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["DemandOrgID_Id"]); }
            set { this.DataEntity["DemandOrgID_Id"] = value; }
        }

        /// <summary>
        /// The demand date is nullable: null or DBNull read as null, and other values go through
        /// Convert.ToDateTime. A link whose demand date was never set therefore reports HasValue
        /// false.
        /// </summary>
        public DateTime? DemandDate
        {
            get { return this.DataEntity["DemandDate"] == null || this.DataEntity["DemandDate"] is System.DBNull ? (System.DateTime?)null : System.Convert.ToDateTime(this.DataEntity["DemandDate"]); }
            set { this.DataEntity["DemandDate"] = value; }
        }

        public long Material_Id
        {
            get { return this.DataEntity["Material_Id"] == null || this.DataEntity["Material_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["Material_Id"]); }
            set { this.DataEntity["Material_Id"] = value; }
        }

        /// <summary>
        /// BaseDemandUnitId_Id holds the unit id as a number, while BaseDemandUnitId above holds
        /// the unit object. They are separate keys, and writing one leaves the other unchanged.
        /// </summary>
        public long BaseDemandUnitId_Id
        {
            get { return this.DataEntity["BaseDemandUnitId_Id"] == null || this.DataEntity["BaseDemandUnitId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BaseDemandUnitId_Id"]); }
            set { this.DataEntity["BaseDemandUnitId_Id"] = value; }
        }

        /// <summary>
        /// The demand quantity reads 0m when unset. A link from Create starts at the registered 0m,
        /// so code subtracting supply quantities from it starts at zero.
        /// </summary>
        public decimal BaseDemandQty
        {
            get { return this.DataEntity["BaseDemandQty"] == null || this.DataEntity["BaseDemandQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseDemandQty"]); }
            set { this.DataEntity["BaseDemandQty"] = value; }
        }

        /// <summary>
        /// BomEntryId reads as long, 0 when unset. Convert.ToInt64 rounds a stored fraction to
        /// even, so 4.5 reads as 4.
        /// </summary>
        public long BomEntryId
        {
            get { return this.DataEntity["BomEntryId"] == null || this.DataEntity["BomEntryId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BomEntryId"]); }
            set { this.DataEntity["BomEntryId"] = value; }
        }

        /// <summary>
        /// An unset BaseNumerator or BaseDenominator reads 0m, and decimal division by a zero
        /// BaseDenominator throws DivideByZeroException. A ratio formed from the two therefore
        /// needs the denominator checked first: 3 divided by an unset denominator throws rather
        /// than giving 0.
        /// </summary>
        public decimal BaseNumerator
        {
            get { return this.DataEntity["BaseNumerator"] == null || this.DataEntity["BaseNumerator"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseNumerator"]); }
            set { this.DataEntity["BaseNumerator"] = value; }
        }

        public decimal BaseDenominator
        {
            get { return this.DataEntity["BaseDenominator"] == null || this.DataEntity["BaseDenominator"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseDenominator"]); }
            set { this.DataEntity["BaseDenominator"] = value; }
        }

        /// <summary>
        /// SupRate keeps its key spelled as written and reads 0m when null or DBNull.
        /// </summary>
        public decimal SupRate
        {
            get { return this.DataEntity["SupRate"] == null || this.DataEntity["SupRate"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["SupRate"]); }
            set { this.DataEntity["SupRate"] = value; }
        }

        /// <summary>
        /// DosageType is text, "" when unset, so code branching on it should compare strings and
        /// treat "" as its own case, not look for null.
        /// </summary>
        public string DosageType
        {
            get { return Convert.ToString(this.DataEntity["DosageType"]); }
            set { this.DataEntity["DosageType"] = value; }
        }

        /// <summary>
        /// ScrapRate reads 0m when unset, so a percentage computed from it on a link without scrap
        /// data comes out as zero.
        /// </summary>
        public decimal ScrapRate
        {
            get { return this.DataEntity["ScrapRate"] == null || this.DataEntity["ScrapRate"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["ScrapRate"]); }
            set { this.DataEntity["ScrapRate"] = value; }
        }

        /// <summary>
        /// ReserveType is registered as text with "" on a created link, and it reads "" whenever it
        /// is null or DBNull.
        /// </summary>
        public string ReserveType
        {
            get { return Convert.ToString(this.DataEntity["ReserveType"]); }
            set { this.DataEntity["ReserveType"] = value; }
        }

        /// <summary>
        /// A supply row of the link, reached through EntityList. Like the head, it keeps every
        /// value in its own DynamicObject and converts to and from DynamicObject, and explicitly to
        /// IdView.
        /// </summary>
        public class Entity : DynamicObjectView4Model
        {
            // Members 078 reads (types from their names)
            public string LinkType
            {
                // LinkType is text under its own key. Unset reads as "", so code that branches on
                // it has to handle "" as a distinct case.
                get { return System.Convert.ToString(this.DataEntity["LinkType"]); }
                set { this.DataEntity["LinkType"] = value; }
            }

            public System.DateTime? ReleaseDate
            {
                // ReleaseDate is nullable: null or DBNull give null, and other values pass through
                // Convert.ToDateTime, which throws for text that is not a date.
                get { return this.DataEntity["ReleaseDate"] == null || this.DataEntity["ReleaseDate"] is System.DBNull ? (System.DateTime?)null : System.Convert.ToDateTime(this.DataEntity["ReleaseDate"]); }
                set { this.DataEntity["ReleaseDate"] = value; }
            }

            /// <summary>
            /// ReserveBillEntryID, ReserveBillInterID and ReserveBillNO are three independent text
            /// keys. None is derived from another, so each must be written by whatever fills the
            /// row.
            /// </summary>
            public string ReserveBillEntryID
            {
                get { return System.Convert.ToString(this.DataEntity["ReserveBillEntryID"]); }
                set { this.DataEntity["ReserveBillEntryID"] = value; }
            }

            public string ReserveBillInterID
            {
                get { return System.Convert.ToString(this.DataEntity["ReserveBillInterID"]); }
                set { this.DataEntity["ReserveBillInterID"] = value; }
            }

            public string ReserveBillNO
            {
                get { return System.Convert.ToString(this.DataEntity["ReserveBillNO"]); }
                set { this.DataEntity["ReserveBillNO"] = value; }
            }

            /// <summary>
            /// SecQty reads 0m for null or DBNull, so a row without this quantity looks the same as
            /// one holding zero.
            /// </summary>
            public decimal SecQty
            {
                get { return this.DataEntity["SecQty"] == null || this.DataEntity["SecQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["SecQty"]); }
                set { this.DataEntity["SecQty"] = value; }
            }

            /// <summary>
            /// The Stock keys StockEntryId, StockFormId_Id and StockInterId are text, and unset
            /// ones read "". The bill row of ReserveBillView.Entity uses StockFormId without the
            /// _Id suffix, so the two rows keep the form id under different keys.
            /// </summary>
            public string StockEntryId
            {
                get { return System.Convert.ToString(this.DataEntity["StockEntryId"]); }
                set { this.DataEntity["StockEntryId"] = value; }
            }

            public string StockFormId_Id
            {
                get { return System.Convert.ToString(this.DataEntity["StockFormId_Id"]); }
                set { this.DataEntity["StockFormId_Id"] = value; }
            }

            public string StockInterId
            {
                get { return System.Convert.ToString(this.DataEntity["StockInterId"]); }
                set { this.DataEntity["StockInterId"] = value; }
            }

            /// <summary>
            /// SupplyPriority reads as long, 0 when unset, so an unset priority and a priority of 0
            /// cannot be told apart through this member.
            /// </summary>
            public long SupplyPriority
            {
                get { return this.DataEntity["SupplyPriority"] == null || this.DataEntity["SupplyPriority"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["SupplyPriority"]); }
                set { this.DataEntity["SupplyPriority"] = value; }
            }

            public string SupplyProjectNO
            {
                get { return System.Convert.ToString(this.DataEntity["SupplyProjectNO"]); }
                set { this.DataEntity["SupplyProjectNO"] = value; }
            }

            /// <summary>
            /// YieldRate reads 0m when unset. A calculation that divides by it would throw
            /// DivideByZeroException on such a row.
            /// </summary>
            public decimal YieldRate
            {
                get { return this.DataEntity["YieldRate"] == null || this.DataEntity["YieldRate"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["YieldRate"]); }
                set { this.DataEntity["YieldRate"] = value; }
            }

            public Entity(DynamicObject obj) : base(obj) { }

            /// <summary>
            /// The model-taking constructor forwards both arguments to DynamicObjectView4Model. The
            /// row class adds no instance fields of its own.
            /// </summary>
            public Entity(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            /// <summary>The row as an id view (079 NetCalcLogicUnit.cs:1119).</summary>
            public static explicit operator IdView(Entity view)
            {
                // An explicit cast to IdView for a supply row: null stays null, otherwise a new
                // IdView is built over the row's DataEntity.
                return view == null ? null : new IdView(view.DataEntity);
            }

            public static implicit operator Entity(DynamicObject obj)
            {
                // Implicit, null-preserving wrap of a DynamicObject, so a supply row from the
                // Entity collection can be assigned straight to an Entity variable.
                return obj == null ? null : new Entity(obj);
            }

            public static implicit operator DynamicObject(Entity view)
            {
                // Unwraps the supply row back to its DynamicObject; a null row gives null.
                return view == null ? null : view.DataEntity;
            }

            /// <summary>
            /// The supply row has its own Src triple (SrcFormID_Id, SrcInterID, SrcEntryID),
            /// separate from the Src keys on the link head. Writing the head's keys does not change
            /// the row's.
            /// </summary>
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

            public string SrcEntryID
            {
                get { return Convert.ToString(this.DataEntity["SrcEntryID"]); }
                set { this.DataEntity["SrcEntryID"] = value; }
            }

            /// <summary>
            /// BaseSupplyQty reads 0m when null or DBNull. It is a per-row value, and no member
            /// here computes the head's BaseDemandQty from the rows.
            /// </summary>
            public decimal BaseSupplyQty
            {
                get { return this.DataEntity["BaseSupplyQty"] == null || this.DataEntity["BaseSupplyQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseSupplyQty"]); }
                set { this.DataEntity["BaseSupplyQty"] = value; }
            }

            /// <summary>
            /// SupplyFormID_Id, SupplyInterID and SupplyEntryID name the supply as three text keys,
            /// each reading "" when unset and each written on its own.
            /// </summary>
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

            public string SupplyEntryID
            {
                get { return Convert.ToString(this.DataEntity["SupplyEntryID"]); }
                set { this.DataEntity["SupplyEntryID"] = value; }
            }

            /// <summary>
            /// SupplyEntityKey is a text key of its own, read as "" when unset.
            /// ReserveBillView.Entity has a member with the same name and key.
            /// </summary>
            public string SupplyEntityKey
            {
                get { return Convert.ToString(this.DataEntity["SupplyEntityKey"]); }
                set { this.DataEntity["SupplyEntityKey"] = value; }
            }

            /// <summary>
            /// BaseSupplyUnitID_Id reads as long, with 0 for null or DBNull, the same rule every
            /// long member here follows.
            /// </summary>
            public long BaseSupplyUnitID_Id
            {
                get { return this.DataEntity["BaseSupplyUnitID_Id"] == null || this.DataEntity["BaseSupplyUnitID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BaseSupplyUnitID_Id"]); }
                set { this.DataEntity["BaseSupplyUnitID_Id"] = value; }
            }

            /// <summary>
            /// The row's own Id, read from the row's DataEntity and separate from the link head's
            /// Id. It reads 0 when unset.
            /// </summary>
            public long Id
            {
                get { return this.DataEntity["Id"] == null || this.DataEntity["Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["Id"]); }
                set { this.DataEntity["Id"] = value; }
            }

            public long SupplyOrgId_Id
            {
                get { return this.DataEntity["SupplyOrgId_Id"] == null || this.DataEntity["SupplyOrgId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyOrgId_Id"]); }
                set { this.DataEntity["SupplyOrgId_Id"] = value; }
            }

            public long SupplyMaterialID_Id
            {
                get { return this.DataEntity["SupplyMaterialID_Id"] == null || this.DataEntity["SupplyMaterialID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyMaterialID_Id"]); }
                set { this.DataEntity["SupplyMaterialID_Id"] = value; }
            }

            public string SupplyBillNO
            {
                get { return Convert.ToString(this.DataEntity["SupplyBillNO"]); }
                set { this.DataEntity["SupplyBillNO"] = value; }
            }

            /// <summary>
            /// SupplyDate is nullable, so a supply without a date reads null. Convert.ToDateTime
            /// accepts stored DateTime values and date text.
            /// </summary>
            public DateTime? SupplyDate
            {
                get { return this.DataEntity["SupplyDate"] == null || this.DataEntity["SupplyDate"] is System.DBNull ? (System.DateTime?)null : System.Convert.ToDateTime(this.DataEntity["SupplyDate"]); }
                set { this.DataEntity["SupplyDate"] = value; }
            }

            public long SupplyStockID_Id
            {
                get { return this.DataEntity["SupplyStockID_Id"] == null || this.DataEntity["SupplyStockID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyStockID_Id"]); }
                set { this.DataEntity["SupplyStockID_Id"] = value; }
            }

            public long SupplyStockLocID_Id
            {
                get { return this.DataEntity["SupplyStockLocID_Id"] == null || this.DataEntity["SupplyStockLocID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyStockLocID_Id"]); }
                set { this.DataEntity["SupplyStockLocID_Id"] = value; }
            }

            public long SupplyBomID_Id
            {
                get { return this.DataEntity["SupplyBomID_Id"] == null || this.DataEntity["SupplyBomID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyBomID_Id"]); }
                set { this.DataEntity["SupplyBomID_Id"] = value; }
            }

            public string SupplyMtoNO
            {
                get { return Convert.ToString(this.DataEntity["SupplyMtoNO"]); }
                set { this.DataEntity["SupplyMtoNO"] = value; }
            }

            /// <summary>
            /// The key is spelled SupplyAuxpropID_Id here, while the supply rows of
            /// ReserveViewDataView and ReserveEditView use SupplyAuxproID_Id. Values copied between
            /// those rows have to map the two names.
            /// </summary>
            public long SupplyAuxpropID_Id
            {
                get { return this.DataEntity["SupplyAuxpropID_Id"] == null || this.DataEntity["SupplyAuxpropID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyAuxpropID_Id"]); }
                set { this.DataEntity["SupplyAuxpropID_Id"] = value; }
            }

            /// <summary>
            /// SupplyLot_Id and SupplyLot_Text are two separate keys, one a number and one text.
            /// Writing one does not update the other.
            /// </summary>
            public long SupplyLot_Id
            {
                get { return this.DataEntity["SupplyLot_Id"] == null || this.DataEntity["SupplyLot_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyLot_Id"]); }
                set { this.DataEntity["SupplyLot_Id"] = value; }
            }

            public string SupplyLot_Text
            {
                get { return Convert.ToString(this.DataEntity["SupplyLot_Text"]); }
                set { this.DataEntity["SupplyLot_Text"] = value; }
            }

     /// <summary>
     /// ConsumPriority reads as long, 0 when unset. It sits beside SupplyPriority, but the two keys
     /// are independent.
     /// </summary>
     public long ConsumPriority
     {
         get { return this.DataEntity["ConsumPriority"] == null || this.DataEntity["ConsumPriority"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["ConsumPriority"]); }
         set { this.DataEntity["ConsumPriority"] = value; }
     }

     /// <summary>
     /// GenerateId on a supply row reads its own row's key. The head has a GenerateId under the
     /// same key name, and no member here links the two values.
     /// </summary>
     public string GenerateId
     {
         get { return Convert.ToString(this.DataEntity["GenerateId"]); }
         set { this.DataEntity["GenerateId"] = value; }
     }
        }

     /// <summary>
     /// The head's GenerateId is text, "" when unset. It is not registered by CreateDemandLinkType,
     /// so it is not among the keys a created link declares.
     /// </summary>
     public string GenerateId
     {
         get { return Convert.ToString(this.DataEntity["GenerateId"]); }
         set { this.DataEntity["GenerateId"] = value; }
     }

     /// <summary>
     /// Priority reads as long. On a link from Create it is registered with 0L, and Convert.ToInt64
     /// rounds a stored fractional value to even, e.g. 2.5 reads as 2.
     /// </summary>
     public long Priority
     {
         get { return this.DataEntity["Priority"] == null || this.DataEntity["Priority"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["Priority"]); }
         set { this.DataEntity["Priority"] = value; }
     }
    }

    /// <summary>
    /// The reserve view form: demand rows (TopEntity) with their supply rows (BottomSubEntity) and BOM rows.
    /// </summary>
    public class ReserveViewDataView : DynamicObjectView4Model
    {
        /// <summary>
        /// Wraps a row of the reserve view form. Like the other views, the class adds no instance
        /// fields, so all values live in that row.
        /// </summary>
        public ReserveViewDataView(DynamicObject obj) : base(obj) { }

        public ReserveViewDataView(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

        /// <summary>
        /// A null-preserving conversion from the form's DynamicObject, so a missing form object
        /// gives a null view.
        /// </summary>
        public static implicit operator ReserveViewDataView(DynamicObject obj)
        {
            return obj == null ? null : new ReserveViewDataView(obj);
        }

        public static implicit operator DynamicObject(ReserveViewDataView view)
        {
            return view == null ? null : view.DataEntity;
        }

        /// <summary>
        /// Each read wraps the TopEntity collection anew. If the collection is missing, an
        /// unattached empty collection with this row as parent is wrapped instead, so iterating
        /// such a view yields no demand rows and rows added to it are not kept.
        /// </summary>
        public DynamicObjectViewCollection<TopEntity> TopEntityList
        {
            get { return new DynamicObjectViewCollection<TopEntity>((this.DataEntity["TopEntity"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
        }

        /// <summary>
        /// A demand row of the view form. Its supply rows sit under it in BottomSubEntityList, one
        /// collection for each demand row.
        /// </summary>
        public class TopEntity : DynamicObjectView4Model
        {
            public TopEntity(DynamicObject obj) : base(obj) { }

            public TopEntity(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator TopEntity(DynamicObject obj)
            {
                return obj == null ? null : new TopEntity(obj);
            }

            public static implicit operator DynamicObject(TopEntity view)
            {
                return view == null ? null : view.DataEntity;
            }

            /// <summary>
            /// SupplyRate reads 0m when null or DBNull, like the BaseNumerator, BaseDenominator,
            /// ScrapRate and BaseFixScrapQty members next to it.
            /// </summary>
            public decimal SupplyRate
            {
                get { return this.DataEntity["SupplyRate"] == null || this.DataEntity["SupplyRate"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["SupplyRate"]); }
                set { this.DataEntity["SupplyRate"] = value; }
            }

            public string DosageType
            {
                get { return Convert.ToString(this.DataEntity["DosageType"]); }
                set { this.DataEntity["DosageType"] = value; }
            }

            public decimal BaseNumerator
            {
                get { return this.DataEntity["BaseNumerator"] == null || this.DataEntity["BaseNumerator"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseNumerator"]); }
                set { this.DataEntity["BaseNumerator"] = value; }
            }

            public decimal BaseDenominator
            {
                get { return this.DataEntity["BaseDenominator"] == null || this.DataEntity["BaseDenominator"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseDenominator"]); }
                set { this.DataEntity["BaseDenominator"] = value; }
            }

            public long DemandOrgID_Id
            {
                get { return this.DataEntity["DemandOrgID_Id"] == null || this.DataEntity["DemandOrgID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["DemandOrgID_Id"]); }
                set { this.DataEntity["DemandOrgID_Id"] = value; }
            }

            public decimal ScrapRate
            {
                get { return this.DataEntity["ScrapRate"] == null || this.DataEntity["ScrapRate"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["ScrapRate"]); }
                set { this.DataEntity["ScrapRate"] = value; }
            }

            public decimal BaseFixScrapQty
            {
                get { return this.DataEntity["BaseFixScrapQty"] == null || this.DataEntity["BaseFixScrapQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseFixScrapQty"]); }
                set { this.DataEntity["BaseFixScrapQty"] = value; }
            }

            /// <summary>
            /// BaseUnitID returns the unit object through as DynamicObject, which gives null when
            /// the key holds anything else. BaseUnitID_Id further down holds the numeric id under a
            /// separate key.
            /// </summary>
            public IxbeNo.MFG.Common.BusinessEntity.PRD.MoBillSplitRowView.UNIT BaseUnitID
            {
                get { return this.DataEntity["BaseUnitID"] as DynamicObject; }
                set { this.DataEntity["BaseUnitID"] = value == null ? null : value.DataEntity; }
            }

            /// <summary>
            /// BaseQty and RealBaseQty are separate keys, both 0m when unset; no member computes
            /// one from the other.
            /// </summary>
            public decimal BaseQty
            {
                get { return this.DataEntity["BaseQty"] == null || this.DataEntity["BaseQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseQty"]); }
                set { this.DataEntity["BaseQty"] = value; }
            }

            public DynamicObjectViewCollection<BottomSubEntity> BottomSubEntityList
            {
                // Each demand row owns its own BottomSubEntity collection. A row without one is
                // given a fresh, unattached empty collection on every read, so supply rows added
                // there are not kept on the row.
                get { return new DynamicObjectViewCollection<BottomSubEntity>((this.DataEntity["BottomSubEntity"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
            }

            public long BomId_Id
            {
                get { return this.DataEntity["BomId_Id"] == null || this.DataEntity["BomId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BomId_Id"]); }
                set { this.DataEntity["BomId_Id"] = value; }
            }

            /// <summary>
            /// DSupplyOrgId has no _Id suffix but reads as a long like the _Id members, 0 when
            /// unset.
            /// </summary>
            public long DSupplyOrgId
            {
                get { return this.DataEntity["DSupplyOrgId"] == null || this.DataEntity["DSupplyOrgId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["DSupplyOrgId"]); }
                set { this.DataEntity["DSupplyOrgId"] = value; }
            }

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

            public string DemandEntryID
            {
                get { return Convert.ToString(this.DataEntity["DemandEntryID"]); }
                set { this.DataEntity["DemandEntryID"] = value; }
            }

            /// <summary>
            /// DemandPlanKey is text, "" when unset. The supply rows carry SupplyPlanKey as a text
            /// key of their own, and no member here compares the two.
            /// </summary>
            public string DemandPlanKey
            {
                get { return Convert.ToString(this.DataEntity["DemandPlanKey"]); }
                set { this.DataEntity["DemandPlanKey"] = value; }
            }

            /// <summary>
            /// The SrcDemand triple, SrcDemandFormId_Id, SrcDemandInterId and SrcDemandEntryId,
            /// sits beside the Demand and Parent triples as separate text keys, each "" when unset.
            /// </summary>
            public string SrcDemandFormId_Id
            {
                get { return Convert.ToString(this.DataEntity["SrcDemandFormId_Id"]); }
                set { this.DataEntity["SrcDemandFormId_Id"] = value; }
            }

            public string SrcDemandInterId
            {
                get { return Convert.ToString(this.DataEntity["SrcDemandInterId"]); }
                set { this.DataEntity["SrcDemandInterId"] = value; }
            }

            public string SrcDemandEntryId
            {
                get { return Convert.ToString(this.DataEntity["SrcDemandEntryId"]); }
                set { this.DataEntity["SrcDemandEntryId"] = value; }
            }

            public long BomEntryId
            {
                get { return this.DataEntity["BomEntryId"] == null || this.DataEntity["BomEntryId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BomEntryId"]); }
                set { this.DataEntity["BomEntryId"] = value; }
            }

            public decimal RealBaseQty
            {
                get { return this.DataEntity["RealBaseQty"] == null || this.DataEntity["RealBaseQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["RealBaseQty"]); }
                set { this.DataEntity["RealBaseQty"] = value; }
            }

            /// <summary>
            /// BaseReservedQty reads 0m when unset, so a demand with nothing reserved looks the
            /// same as one whose value was never filled.
            /// </summary>
            public decimal BaseReservedQty
            {
                get { return this.DataEntity["BaseReservedQty"] == null || this.DataEntity["BaseReservedQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseReservedQty"]); }
                set { this.DataEntity["BaseReservedQty"] = value; }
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

            public string ParentEntryId
            {
                get { return Convert.ToString(this.DataEntity["ParentEntryId"]); }
                set { this.DataEntity["ParentEntryId"] = value; }
            }

            public string ParentBillNo
            {
                get { return Convert.ToString(this.DataEntity["ParentBillNo"]); }
                set { this.DataEntity["ParentBillNo"] = value; }
            }

            public string SrcDemandBillNo
            {
                get { return Convert.ToString(this.DataEntity["SrcDemandBillNo"]); }
                set { this.DataEntity["SrcDemandBillNo"] = value; }
            }

            public string MtoNO
            {
                get { return Convert.ToString(this.DataEntity["MtoNO"]); }
                set { this.DataEntity["MtoNO"] = value; }
            }

            public string DemandBillNO
            {
                get { return Convert.ToString(this.DataEntity["DemandBillNO"]); }
                set { this.DataEntity["DemandBillNO"] = value; }
            }

            /// <summary>
            /// DemandSeqNO reads as long here, while ReserveBillView.Entity keeps SupplySeqNO as
            /// int. A sequence above int.MaxValue fits here but would throw OverflowException
            /// there.
            /// </summary>
            public long DemandSeqNO
            {
                get { return this.DataEntity["DemandSeqNO"] == null || this.DataEntity["DemandSeqNO"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["DemandSeqNO"]); }
                set { this.DataEntity["DemandSeqNO"] = value; }
            }

            /// <summary>
            /// Unlike the nullable DemandDate of ReserveEditView.TopEntity, this one is a plain
            /// DateTime: null or DBNull read as default(DateTime), which is DateTime.MinValue. An
            /// unset date therefore sorts before every real date and passes any "earlier than"
            /// filter.
            /// </summary>
            public DateTime DemandDate
            {
                get { return this.DataEntity["DemandDate"] == null || this.DataEntity["DemandDate"] is DBNull ? default(DateTime) : Convert.ToDateTime(this.DataEntity["DemandDate"]); }
                // The setter boxes a DateTime, so this member cannot store null. A row whose date
                // must be cleared has to be written through DataEntity directly.
                set { this.DataEntity["DemandDate"] = value; }
            }

            /// <summary>
            /// MaterialID_Id holds the material id as a number, while MaterialID below holds the
            /// material object under its own key; neither accessor writes the other.
            /// </summary>
            public long MaterialID_Id
            {
                get { return this.DataEntity["MaterialID_Id"] == null || this.DataEntity["MaterialID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["MaterialID_Id"]); }
                set { this.DataEntity["MaterialID_Id"] = value; }
            }

            public long AuxPropID_Id
            {
                get { return this.DataEntity["AuxPropID_Id"] == null || this.DataEntity["AuxPropID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["AuxPropID_Id"]); }
                set { this.DataEntity["AuxPropID_Id"] = value; }
            }

            public long BaseUnitID_Id
            {
                get { return this.DataEntity["BaseUnitID_Id"] == null || this.DataEntity["BaseUnitID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BaseUnitID_Id"]); }
                set { this.DataEntity["BaseUnitID_Id"] = value; }
            }

            /// <summary>
            /// Returns the material object wrapped as the nested Material view through Material's
            /// implicit conversion, which maps null to null. A row whose MaterialID is unset, or
            /// holds something other than a DynamicObject, therefore reads null.
            /// </summary>
            public Material MaterialID
            {
                get { return this.DataEntity["MaterialID"] as DynamicObject; }
                // Stores the view's DataEntity, or null when the value is null, without touching
                // MaterialID_Id.
                set { this.DataEntity["MaterialID"] = value == null ? null : value.DataEntity; }
            }
        }

        /// <summary>
        /// A supply row under one TopEntity of the view form, with quantities, supply keys and a
        /// choose flag.
        /// </summary>
        public class BottomSubEntity : DynamicObjectView4Model
        {
            public BottomSubEntity(DynamicObject obj) : base(obj) { }

            public BottomSubEntity(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator BottomSubEntity(DynamicObject obj)
            {
                return obj == null ? null : new BottomSubEntity(obj);
            }

            public static implicit operator DynamicObject(BottomSubEntity view)
            {
                return view == null ? null : view.DataEntity;
            }

            public long SupplyOrgID_Id
            {
                get { return this.DataEntity["SupplyOrgID_Id"] == null || this.DataEntity["SupplyOrgID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyOrgID_Id"]); }
                set { this.DataEntity["SupplyOrgID_Id"] = value; }
            }

            public string SupplyPlanKey
            {
                get { return Convert.ToString(this.DataEntity["SupplyPlanKey"]); }
                set { this.DataEntity["SupplyPlanKey"] = value; }
            }

            /// <summary>
            /// SortSupplyFormId is a text key apart from SupplyFormID_Id. Nothing here fills it
            /// from the form id, so the two can differ.
            /// </summary>
            public string SortSupplyFormId
            {
                get { return Convert.ToString(this.DataEntity["SortSupplyFormId"]); }
                set { this.DataEntity["SortSupplyFormId"] = value; }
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

            public string SupplyEntryId
            {
                get { return Convert.ToString(this.DataEntity["SupplyEntryId"]); }
                set { this.DataEntity["SupplyEntryId"] = value; }
            }

            public string SupplyBillNO
            {
                get { return Convert.ToString(this.DataEntity["SupplyBillNO"]); }
                set { this.DataEntity["SupplyBillNO"] = value; }
            }

            /// <summary>
            /// SupplySeqNO is long on this row, so a stored value past int.MaxValue reads without
            /// overflow.
            /// </summary>
            public long SupplySeqNO
            {
                get { return this.DataEntity["SupplySeqNO"] == null || this.DataEntity["SupplySeqNO"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplySeqNO"]); }
                set { this.DataEntity["SupplySeqNO"] = value; }
            }

            /// <summary>
            /// SupplyDemBillNO keeps its key spelled as written and is text, "" when unset.
            /// </summary>
            public string SupplyDemBillNO
            {
                get { return Convert.ToString(this.DataEntity["SupplyDemBillNO"]); }
                set { this.DataEntity["SupplyDemBillNO"] = value; }
            }

            public long SupplyMaterialID_Id
            {
                get { return this.DataEntity["SupplyMaterialID_Id"] == null || this.DataEntity["SupplyMaterialID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyMaterialID_Id"]); }
                set { this.DataEntity["SupplyMaterialID_Id"] = value; }
            }

            public long BaseSupplyUnitID_Id
            {
                get { return this.DataEntity["BaseSupplyUnitID_Id"] == null || this.DataEntity["BaseSupplyUnitID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BaseSupplyUnitID_Id"]); }
                set { this.DataEntity["BaseSupplyUnitID_Id"] = value; }
            }

            /// <summary>
            /// BaseSupplyQty, BaseActSupplyQty, BaseOriSupplyQty, LessReserveQty and
            /// BaseSupplyTotalQty are five independent decimal keys, each 0m when unset. No member
            /// keeps any relation between them, so code that changes one must adjust the others
            /// itself.
            /// </summary>
            public decimal BaseSupplyQty
            {
                get { return this.DataEntity["BaseSupplyQty"] == null || this.DataEntity["BaseSupplyQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseSupplyQty"]); }
                set { this.DataEntity["BaseSupplyQty"] = value; }
            }

            public decimal BaseActSupplyQty
            {
                get { return this.DataEntity["BaseActSupplyQty"] == null || this.DataEntity["BaseActSupplyQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseActSupplyQty"]); }
                set { this.DataEntity["BaseActSupplyQty"] = value; }
            }

            public decimal BaseOriSupplyQty
            {
                get { return this.DataEntity["BaseOriSupplyQty"] == null || this.DataEntity["BaseOriSupplyQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseOriSupplyQty"]); }
                set { this.DataEntity["BaseOriSupplyQty"] = value; }
            }

            /// <summary>
            /// SupplyDate is nullable here, unlike the plain DateTime DemandDate of the demand row
            /// above it, so an unset supply date reads null.
            /// </summary>
            public DateTime? SupplyDate
            {
                get { return this.DataEntity["SupplyDate"] == null || this.DataEntity["SupplyDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["SupplyDate"]); }
                set { this.DataEntity["SupplyDate"] = value; }
            }

            public long SupplyStockID_Id
            {
                get { return this.DataEntity["SupplyStockID_Id"] == null || this.DataEntity["SupplyStockID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyStockID_Id"]); }
                set { this.DataEntity["SupplyStockID_Id"] = value; }
            }

            public long SupplyStockLocID_Id
            {
                get { return this.DataEntity["SupplyStockLocID_Id"] == null || this.DataEntity["SupplyStockLocID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyStockLocID_Id"]); }
                set { this.DataEntity["SupplyStockLocID_Id"] = value; }
            }

            public long SupplyBomID_Id
            {
                get { return this.DataEntity["SupplyBomID_Id"] == null || this.DataEntity["SupplyBomID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyBomID_Id"]); }
                set { this.DataEntity["SupplyBomID_Id"] = value; }
            }

            public long SupplyLot_Id
            {
                get { return this.DataEntity["SupplyLot_Id"] == null || this.DataEntity["SupplyLot_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyLot_Id"]); }
                set { this.DataEntity["SupplyLot_Id"] = value; }
            }

            public string SupplyLot_Text
            {
                get { return Convert.ToString(this.DataEntity["SupplyLot_Text"]); }
                set { this.DataEntity["SupplyLot_Text"] = value; }
            }

            /// <summary>
            /// The key is spelled SupplyAuxproID_Id. ReserveLinkView.Entity's matching member reads
            /// SupplyAuxpropID_Id instead.
            /// </summary>
            public long SupplyAuxproID_Id
            {
                get { return this.DataEntity["SupplyAuxproID_Id"] == null || this.DataEntity["SupplyAuxproID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyAuxproID_Id"]); }
                set { this.DataEntity["SupplyAuxproID_Id"] = value; }
            }

            public decimal LessReserveQty
            {
                get { return this.DataEntity["LessReserveQty"] == null || this.DataEntity["LessReserveQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["LessReserveQty"]); }
                set { this.DataEntity["LessReserveQty"] = value; }
            }

            public decimal BaseSupplyTotalQty
            {
                get { return this.DataEntity["BaseSupplyTotalQty"] == null || this.DataEntity["BaseSupplyTotalQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseSupplyTotalQty"]); }
                set { this.DataEntity["BaseSupplyTotalQty"] = value; }
            }

            public string SupplyMtoNO
            {
                get { return Convert.ToString(this.DataEntity["SupplyMtoNO"]); }
                set { this.DataEntity["SupplyMtoNO"] = value; }
            }

            /// <summary>
            /// choose goes through Convert.ToBoolean. A stored bool comes back as is, and a nonzero
            /// number reads true. Text must be "True" or "False" in any case, and anything else,
            /// such as "1", throws FormatException. Null or DBNull read false.
            /// </summary>
            public bool choose
            {
                get { return this.DataEntity["choose"] == null || this.DataEntity["choose"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["choose"]); }
                set { this.DataEntity["choose"] = value; }
            }
        }

        /// <summary>
        /// BOM rows of the view form. The outer view exposes no list of them, so rows held as
        /// DynamicObject are wrapped through the constructors or the implicit conversion.
        /// </summary>
        public class BomEntity : DynamicObjectView4Model
        {
            public BomEntity(DynamicObject obj) : base(obj) { }

            public BomEntity(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator BomEntity(DynamicObject obj)
            {
                return obj == null ? null : new BomEntity(obj);
            }

            public static implicit operator DynamicObject(BomEntity view)
            {
                return view == null ? null : view.DataEntity;
            }

            /// <summary>
            /// BRowId and SubRowId are text row ids, "" when unset. Comparisons between them are
            /// exact string matches.
            /// </summary>
            public string BRowId
            {
                get { return Convert.ToString(this.DataEntity["BRowId"]); }
                set { this.DataEntity["BRowId"] = value; }
            }

            public string SrcEntryId
            {
                get { return Convert.ToString(this.DataEntity["SrcEntryId"]); }
                set { this.DataEntity["SrcEntryId"] = value; }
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

            public int BBomLevel
            {
                // BBomLevel reads as int, 0 when unset. Convert.ToInt32 rounds fractional values
                // to even and throws OverflowException past int.MaxValue.
                get { return this.DataEntity["BBomLevel"] == null || this.DataEntity["BBomLevel"] is DBNull ? default(int) : Convert.ToInt32(this.DataEntity["BBomLevel"]); }
                set { this.DataEntity["BBomLevel"] = value; }
            }

            public string MaterialType
            {
                get { return Convert.ToString(this.DataEntity["MaterialType"]); }
                set { this.DataEntity["MaterialType"] = value; }
            }

            public string SubRowId
            {
                get { return Convert.ToString(this.DataEntity["SubRowId"]); }
                set { this.DataEntity["SubRowId"] = value; }
            }
        }

        /// <summary>
        /// A view over a material object, returned by TopEntity.MaterialID. It converts both ways
        /// with DynamicObject and maps null to null.
        /// </summary>
        public class Material : DynamicObjectView4Model
        {
            public Material(DynamicObject obj) : base(obj) { }

            public Material(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator Material(DynamicObject obj)
            {
                return obj == null ? null : new Material(obj);
            }

            public static implicit operator DynamicObject(Material view)
            {
                return view == null ? null : view.DataEntity;
            }

            public long Id
            {
                get { return this.DataEntity["Id"] == null || this.DataEntity["Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["Id"]); }
                set { this.DataEntity["Id"] = value; }
            }

            public LocaleValue Name
            {
                // Name is read with as LocaleValue, so a plain string or any other type stored
                // under Name reads as null.
                get { return this.DataEntity["Name"] as LocaleValue; }
                set { this.DataEntity["Name"] = value; }
            }

            public string Number
            {
                get { return Convert.ToString(this.DataEntity["Number"]); }
                set { this.DataEntity["Number"] = value; }
            }

            /// <summary>
            /// The property is MsterID, but both accessors use the key "msterID" with a lower-case
            /// m. It reads as long, 0 when unset.
            /// </summary>
            public long MsterID
            {
                get { return this.DataEntity["msterID"] == null || this.DataEntity["msterID"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["msterID"]); }
                set { this.DataEntity["msterID"] = value; }
            }
        }
    }

    /// <summary>
    /// The reserve edit form: demand rows (TopEntity) with their supply rows (BottomSubEntity) and BOM rows.
    /// </summary>
    public class ReserveEditView : DynamicObjectView4Model
    {
        /// <summary>
        /// Wraps a row of the reserve edit form. The class adds no instance fields, so all values
        /// live in that row.
        /// </summary>
        public ReserveEditView(DynamicObject obj) : base(obj) { }

        public ReserveEditView(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

        public static implicit operator ReserveEditView(DynamicObject obj)
        {
            return obj == null ? null : new ReserveEditView(obj);
        }

        public static implicit operator DynamicObject(ReserveEditView view)
        {
            return view == null ? null : view.DataEntity;
        }

        public DynamicObjectViewCollection<TopEntity> TopEntityList
        {
            // As on the view form, each read wraps TopEntity anew, and a missing collection is
            // replaced by an unattached empty one for that read only.
            get { return new DynamicObjectViewCollection<TopEntity>((this.DataEntity["TopEntity"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
        }

        /// <summary>
        /// The edit form's demand row. It is a different type from ReserveViewDataView.TopEntity,
        /// and no conversion links them. C# does not chain user-defined conversions, so moving a
        /// row takes an explicit step through DynamicObject, e.g. ReserveEditView.TopEntity e =
        /// (DynamicObject)viewRow;
        /// </summary>
        public class TopEntity : DynamicObjectView4Model
        {
            public TopEntity(DynamicObject obj) : base(obj) { }

            public TopEntity(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator TopEntity(DynamicObject obj)
            {
                return obj == null ? null : new TopEntity(obj);
            }

            public static implicit operator DynamicObject(TopEntity view)
            {
                return view == null ? null : view.DataEntity;
            }

            /// <summary>
            /// The Parent triple and ParentBillNo are text keys, each "" when unset, and are
            /// written independently of the demand keys below.
            /// </summary>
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

            public string ParentEntryId
            {
                get { return Convert.ToString(this.DataEntity["ParentEntryId"]); }
                set { this.DataEntity["ParentEntryId"] = value; }
            }

            public string ParentBillNo
            {
                get { return Convert.ToString(this.DataEntity["ParentBillNo"]); }
                set { this.DataEntity["ParentBillNo"] = value; }
            }

            public string DemandBillNO
            {
                get { return Convert.ToString(this.DataEntity["DemandBillNO"]); }
                set { this.DataEntity["DemandBillNO"] = value; }
            }

            public long DemandSeqNO
            {
                get { return this.DataEntity["DemandSeqNO"] == null || this.DataEntity["DemandSeqNO"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["DemandSeqNO"]); }
                set { this.DataEntity["DemandSeqNO"] = value; }
            }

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

            public string DemandEntryID
            {
                get { return Convert.ToString(this.DataEntity["DemandEntryID"]); }
                set { this.DataEntity["DemandEntryID"] = value; }
            }

            public string SrcDemandFormId_Id
            {
                get { return Convert.ToString(this.DataEntity["SrcDemandFormId_Id"]); }
                set { this.DataEntity["SrcDemandFormId_Id"] = value; }
            }

            public string SrcDemandInterId
            {
                get { return Convert.ToString(this.DataEntity["SrcDemandInterId"]); }
                set { this.DataEntity["SrcDemandInterId"] = value; }
            }

            public string SrcDemandEntryId
            {
                get { return Convert.ToString(this.DataEntity["SrcDemandEntryId"]); }
                set { this.DataEntity["SrcDemandEntryId"] = value; }
            }

            public string SrcDemandBillNo
            {
                get { return Convert.ToString(this.DataEntity["SrcDemandBillNo"]); }
                set { this.DataEntity["SrcDemandBillNo"] = value; }
            }

            public long DemandOrgID_Id
            {
                get { return this.DataEntity["DemandOrgID_Id"] == null || this.DataEntity["DemandOrgID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["DemandOrgID_Id"]); }
                set { this.DataEntity["DemandOrgID_Id"] = value; }
            }

            /// <summary>
            /// Here DemandDate is nullable, so an unset date reads null, whereas
            /// ReserveViewDataView.TopEntity reads the same key as DateTime.MinValue. Code copying
            /// between the two forms has to decide how to map null.
            /// </summary>
            public DateTime? DemandDate
            {
                get { return this.DataEntity["DemandDate"] == null || this.DataEntity["DemandDate"] is System.DBNull ? (System.DateTime?)null : System.Convert.ToDateTime(this.DataEntity["DemandDate"]); }
                set { this.DataEntity["DemandDate"] = value; }
            }

            public long MaterialID_Id
            {
                get { return this.DataEntity["MaterialID_Id"] == null || this.DataEntity["MaterialID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["MaterialID_Id"]); }
                set { this.DataEntity["MaterialID_Id"] = value; }
            }

            public string MtoNO
            {
                get { return Convert.ToString(this.DataEntity["MtoNO"]); }
                set { this.DataEntity["MtoNO"] = value; }
            }

            public long BomId_Id
            {
                get { return this.DataEntity["BomId_Id"] == null || this.DataEntity["BomId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BomId_Id"]); }
                set { this.DataEntity["BomId_Id"] = value; }
            }

            public long AuxPropID_Id
            {
                get { return this.DataEntity["AuxPropID_Id"] == null || this.DataEntity["AuxPropID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["AuxPropID_Id"]); }
                set { this.DataEntity["AuxPropID_Id"] = value; }
            }

            public long BaseUnitID_Id
            {
                get { return this.DataEntity["BaseUnitID_Id"] == null || this.DataEntity["BaseUnitID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BaseUnitID_Id"]); }
                set { this.DataEntity["BaseUnitID_Id"] = value; }
            }

            public decimal BaseQty
            {
                get { return this.DataEntity["BaseQty"] == null || this.DataEntity["BaseQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseQty"]); }
                set { this.DataEntity["BaseQty"] = value; }
            }

            /// <summary>
            /// BaseReservedQty reads 0m when unset, and BaseQty above follows the same rule, so an
            /// empty row shows 0 reserved of 0.
            /// </summary>
            public decimal BaseReservedQty
            {
                get { return this.DataEntity["BaseReservedQty"] == null || this.DataEntity["BaseReservedQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseReservedQty"]); }
                set { this.DataEntity["BaseReservedQty"] = value; }
            }

            public long BomEntryId
            {
                get { return this.DataEntity["BomEntryId"] == null || this.DataEntity["BomEntryId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BomEntryId"]); }
                set { this.DataEntity["BomEntryId"] = value; }
            }

            /// <summary>
            /// BaseNumerator and BaseDenominator read 0m when unset. Decimal division by an unset
            /// denominator throws DivideByZeroException, e.g. 2 / 0m.
            /// </summary>
            public decimal BaseNumerator
            {
                get { return this.DataEntity["BaseNumerator"] == null || this.DataEntity["BaseNumerator"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseNumerator"]); }
                set { this.DataEntity["BaseNumerator"] = value; }
            }

            public decimal BaseDenominator
            {
                get { return this.DataEntity["BaseDenominator"] == null || this.DataEntity["BaseDenominator"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseDenominator"]); }
                set { this.DataEntity["BaseDenominator"] = value; }
            }

            public decimal SupplyRate
            {
                get { return this.DataEntity["SupplyRate"] == null || this.DataEntity["SupplyRate"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["SupplyRate"]); }
                set { this.DataEntity["SupplyRate"] = value; }
            }

            public decimal BaseFixScrapQty
            {
                get { return this.DataEntity["BaseFixScrapQty"] == null || this.DataEntity["BaseFixScrapQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseFixScrapQty"]); }
                set { this.DataEntity["BaseFixScrapQty"] = value; }
            }

            public string DosageType
            {
                get { return Convert.ToString(this.DataEntity["DosageType"]); }
                set { this.DataEntity["DosageType"] = value; }
            }

            public decimal ScrapRate
            {
                get { return this.DataEntity["ScrapRate"] == null || this.DataEntity["ScrapRate"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["ScrapRate"]); }
                set { this.DataEntity["ScrapRate"] = value; }
            }

            /// <summary>
            /// ReserveId is text under its own key and reads "" when the demand row has none set.
            /// </summary>
            public string ReserveId
            {
                get { return Convert.ToString(this.DataEntity["ReserveId"]); }
                set { this.DataEntity["ReserveId"] = value; }
            }

            public long DSupplyOrgId
            {
                get { return this.DataEntity["DSupplyOrgId"] == null || this.DataEntity["DSupplyOrgId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["DSupplyOrgId"]); }
                set { this.DataEntity["DSupplyOrgId"] = value; }
            }

            public string DemandPlanKey
            {
                get { return Convert.ToString(this.DataEntity["DemandPlanKey"]); }
                set { this.DataEntity["DemandPlanKey"] = value; }
            }

            public DynamicObjectViewCollection<BottomSubEntity> BottomSubEntityList
            {
                // The supply rows of this demand row. A missing collection gives a fresh,
                // unattached empty one on each read.
                get { return new DynamicObjectViewCollection<BottomSubEntity>((this.DataEntity["BottomSubEntity"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
            }
        }

        /// <summary>
        /// A supply row of the edit form, under one TopEntity, with the same quantity keys as the
        /// view form's supply row plus ReserveEntryId.
        /// </summary>
        public class BottomSubEntity : DynamicObjectView4Model
        {
            public BottomSubEntity(DynamicObject obj) : base(obj) { }

            public BottomSubEntity(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator BottomSubEntity(DynamicObject obj)
            {
                return obj == null ? null : new BottomSubEntity(obj);
            }

            public static implicit operator DynamicObject(BottomSubEntity view)
            {
                return view == null ? null : view.DataEntity;
            }

            public string SupplyPlanKey
            {
                get { return Convert.ToString(this.DataEntity["SupplyPlanKey"]); }
                set { this.DataEntity["SupplyPlanKey"] = value; }
            }

            public string SupplyInterID
            {
                get { return Convert.ToString(this.DataEntity["SupplyInterID"]); }
                set { this.DataEntity["SupplyInterID"] = value; }
            }

            public string SupplyEntryId
            {
                get { return Convert.ToString(this.DataEntity["SupplyEntryId"]); }
                set { this.DataEntity["SupplyEntryId"] = value; }
            }

            public string SupplyFormID_Id
            {
                get { return Convert.ToString(this.DataEntity["SupplyFormID_Id"]); }
                set { this.DataEntity["SupplyFormID_Id"] = value; }
            }

            public decimal BaseSupplyQty
            {
                get { return this.DataEntity["BaseSupplyQty"] == null || this.DataEntity["BaseSupplyQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseSupplyQty"]); }
                set { this.DataEntity["BaseSupplyQty"] = value; }
            }

            public decimal BaseActSupplyQty
            {
                get { return this.DataEntity["BaseActSupplyQty"] == null || this.DataEntity["BaseActSupplyQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseActSupplyQty"]); }
                set { this.DataEntity["BaseActSupplyQty"] = value; }
            }

            public decimal LessReserveQty
            {
                get { return this.DataEntity["LessReserveQty"] == null || this.DataEntity["LessReserveQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["LessReserveQty"]); }
                set { this.DataEntity["LessReserveQty"] = value; }
            }

            public decimal BaseOriSupplyQty
            {
                get { return this.DataEntity["BaseOriSupplyQty"] == null || this.DataEntity["BaseOriSupplyQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseOriSupplyQty"]); }
                set { this.DataEntity["BaseOriSupplyQty"] = value; }
            }

            /// <summary>
            /// ReserveEntryId is text, "" when unset. The edit form's supply row has this key; the
            /// view form's supply row declares no counterpart.
            /// </summary>
            public string ReserveEntryId
            {
                get { return Convert.ToString(this.DataEntity["ReserveEntryId"]); }
                set { this.DataEntity["ReserveEntryId"] = value; }
            }

            /// <summary>
            /// choose follows the Convert.ToBoolean rules: nonzero numbers read true, text must be
            /// True or False, and null or DBNull read false.
            /// </summary>
            public bool choose
            {
                get { return this.DataEntity["choose"] == null || this.DataEntity["choose"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["choose"]); }
                set { this.DataEntity["choose"] = value; }
            }

            public decimal BaseSupplyTotalQty
            {
                get { return this.DataEntity["BaseSupplyTotalQty"] == null || this.DataEntity["BaseSupplyTotalQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseSupplyTotalQty"]); }
                set { this.DataEntity["BaseSupplyTotalQty"] = value; }
            }

            public long SupplyOrgID_Id
            {
                get { return this.DataEntity["SupplyOrgID_Id"] == null || this.DataEntity["SupplyOrgID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyOrgID_Id"]); }
                set { this.DataEntity["SupplyOrgID_Id"] = value; }
            }

            public string SupplyBillNO
            {
                get { return Convert.ToString(this.DataEntity["SupplyBillNO"]); }
                set { this.DataEntity["SupplyBillNO"] = value; }
            }

            public long SupplySeqNO
            {
                get { return this.DataEntity["SupplySeqNO"] == null || this.DataEntity["SupplySeqNO"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplySeqNO"]); }
                set { this.DataEntity["SupplySeqNO"] = value; }
            }

            public long SupplyMaterialID_Id
            {
                get { return this.DataEntity["SupplyMaterialID_Id"] == null || this.DataEntity["SupplyMaterialID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyMaterialID_Id"]); }
                set { this.DataEntity["SupplyMaterialID_Id"] = value; }
            }

            public long BaseSupplyUnitID_Id
            {
                get { return this.DataEntity["BaseSupplyUnitID_Id"] == null || this.DataEntity["BaseSupplyUnitID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BaseSupplyUnitID_Id"]); }
                set { this.DataEntity["BaseSupplyUnitID_Id"] = value; }
            }

            public DateTime? SupplyDate
            {
                get { return this.DataEntity["SupplyDate"] == null || this.DataEntity["SupplyDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["SupplyDate"]); }
                set { this.DataEntity["SupplyDate"] = value; }
            }

            public long SupplyStockID_Id
            {
                get { return this.DataEntity["SupplyStockID_Id"] == null || this.DataEntity["SupplyStockID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyStockID_Id"]); }
                set { this.DataEntity["SupplyStockID_Id"] = value; }
            }

            public long SupplyStockLocID_Id
            {
                get { return this.DataEntity["SupplyStockLocID_Id"] == null || this.DataEntity["SupplyStockLocID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyStockLocID_Id"]); }
                set { this.DataEntity["SupplyStockLocID_Id"] = value; }
            }

            public long SupplyBomID_Id
            {
                get { return this.DataEntity["SupplyBomID_Id"] == null || this.DataEntity["SupplyBomID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyBomID_Id"]); }
                set { this.DataEntity["SupplyBomID_Id"] = value; }
            }

            public long SupplyLot_Id
            {
                get { return this.DataEntity["SupplyLot_Id"] == null || this.DataEntity["SupplyLot_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyLot_Id"]); }
                set { this.DataEntity["SupplyLot_Id"] = value; }
            }

            public string SupplyLot_Text
            {
                get { return Convert.ToString(this.DataEntity["SupplyLot_Text"]); }
                set { this.DataEntity["SupplyLot_Text"] = value; }
            }

            /// <summary>
            /// The key is SupplyAuxproID_Id, as on the view form's supply row, so values move
            /// between those two rows without renaming.
            /// </summary>
            public long SupplyAuxproID_Id
            {
                get { return this.DataEntity["SupplyAuxproID_Id"] == null || this.DataEntity["SupplyAuxproID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyAuxproID_Id"]); }
                set { this.DataEntity["SupplyAuxproID_Id"] = value; }
            }

            public string SupplyMtoNO
            {
                get { return Convert.ToString(this.DataEntity["SupplyMtoNO"]); }
                set { this.DataEntity["SupplyMtoNO"] = value; }
            }

            public string SortSupplyFormId
            {
                get { return Convert.ToString(this.DataEntity["SortSupplyFormId"]); }
                set { this.DataEntity["SortSupplyFormId"] = value; }
            }
        }

        /// <summary>
        /// The edit form's BOM row declares only the Src triple and BBomLevel. BRowId, MaterialType
        /// and SubRowId of the view form's BomEntity are not members here.
        /// </summary>
        public class BomEntity : DynamicObjectView4Model
        {
            public BomEntity(DynamicObject obj) : base(obj) { }

            public BomEntity(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator BomEntity(DynamicObject obj)
            {
                return obj == null ? null : new BomEntity(obj);
            }

            public static implicit operator DynamicObject(BomEntity view)
            {
                return view == null ? null : view.DataEntity;
            }

            public string SrcEntryId
            {
                get { return Convert.ToString(this.DataEntity["SrcEntryId"]); }
                set { this.DataEntity["SrcEntryId"] = value; }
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

            public int BBomLevel
            {
                // BBomLevel reads as int, 0 when null or DBNull, with fractions rounded to even.
                get { return this.DataEntity["BBomLevel"] == null || this.DataEntity["BBomLevel"] is DBNull ? default(int) : Convert.ToInt32(this.DataEntity["BBomLevel"]); }
                set { this.DataEntity["BBomLevel"] = value; }
            }
        }
    }

    /// <summary>
    /// The reserve link query form: the supply (to) and demand (from) trees.
    /// </summary>
    public class ReserveLinkQueryView : DynamicObjectView4Model
    {
        /// <summary>
        /// Wraps a row of the link query form. The nested entry classes are stand-alone wrappers,
        /// and this view has no list property for them.
        /// </summary>
        public ReserveLinkQueryView(DynamicObject obj) : base(obj) { }

        public ReserveLinkQueryView(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

        public static implicit operator ReserveLinkQueryView(DynamicObject obj)
        {
            return obj == null ? null : new ReserveLinkQueryView(obj);
        }

        public static implicit operator DynamicObject(ReserveLinkQueryView view)
        {
            return view == null ? null : view.DataEntity;
        }

        /// <summary>
        /// One node of the to-tree. Rows are wrapped one by one through the constructors or the
        /// implicit conversion from DynamicObject.
        /// </summary>
        public class TreeToEntry : DynamicObjectView4Model
        {
            public TreeToEntry(DynamicObject obj) : base(obj) { }

            public TreeToEntry(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator TreeToEntry(DynamicObject obj)
            {
                return obj == null ? null : new TreeToEntry(obj);
            }

            public static implicit operator DynamicObject(TreeToEntry view)
            {
                return view == null ? null : view.DataEntity;
            }

            /// <summary>
            /// ToLevel is text, not a number, so comparisons on it are string comparisons in which
            /// "10" sorts before "9".
            /// </summary>
            public string ToLevel
            {
                get { return Convert.ToString(this.DataEntity["ToLevel"]); }
                set { this.DataEntity["ToLevel"] = value; }
            }

            /// <summary>
            /// ToRowId and ToParentRowId are text keys read with the empty-string rule, so a node
            /// whose ToParentRowId is unset reads "" there.
            /// </summary>
            public string ToRowId
            {
                get { return Convert.ToString(this.DataEntity["ToRowId"]); }
                set { this.DataEntity["ToRowId"] = value; }
            }

            /// <summary>
            /// ToBaseQty and ToBizQty are separate decimal keys, both 0m when unset; no member
            /// converts one into the other.
            /// </summary>
            public decimal ToBaseQty
            {
                get { return this.DataEntity["ToBaseQty"] == null || this.DataEntity["ToBaseQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["ToBaseQty"]); }
                set { this.DataEntity["ToBaseQty"] = value; }
            }

            public string TopFormId_Id
            {
                get { return Convert.ToString(this.DataEntity["TopFormId_Id"]); }
                set { this.DataEntity["TopFormId_Id"] = value; }
            }

            public string TopBillNoAndSeq
            {
                get { return Convert.ToString(this.DataEntity["TopBillNoAndSeq"]); }
                set { this.DataEntity["TopBillNoAndSeq"] = value; }
            }

            public string ToReserveType
            {
                get { return Convert.ToString(this.DataEntity["ToReserveType"]); }
                set { this.DataEntity["ToReserveType"] = value; }
            }

            /// <summary>
            /// FDate is a plain DateTime, reading DateTime.MinValue when null or DBNull, so an
            /// unset date cannot be told apart from the minimum value.
            /// </summary>
            public DateTime FDate
            {
                get { return this.DataEntity["FDate"] == null || this.DataEntity["FDate"] is DBNull ? default(DateTime) : Convert.ToDateTime(this.DataEntity["FDate"]); }
                set { this.DataEntity["FDate"] = value; }
            }

            public string ToBillNo
            {
                get { return Convert.ToString(this.DataEntity["ToBillNo"]); }
                set { this.DataEntity["ToBillNo"] = value; }
            }

            public long ToMaterialId_Id
            {
                get { return this.DataEntity["ToMaterialId_Id"] == null || this.DataEntity["ToMaterialId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["ToMaterialId_Id"]); }
                set { this.DataEntity["ToMaterialId_Id"] = value; }
            }

            public decimal ToBizQty
            {
                get { return this.DataEntity["ToBizQty"] == null || this.DataEntity["ToBizQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["ToBizQty"]); }
                set { this.DataEntity["ToBizQty"] = value; }
            }

            public long ToBaseUnitId_Id
            {
                get { return this.DataEntity["ToBaseUnitId_Id"] == null || this.DataEntity["ToBaseUnitId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["ToBaseUnitId_Id"]); }
                set { this.DataEntity["ToBaseUnitId_Id"] = value; }
            }

            public long ToBomId_Id
            {
                get { return this.DataEntity["ToBomId_Id"] == null || this.DataEntity["ToBomId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["ToBomId_Id"]); }
                set { this.DataEntity["ToBomId_Id"] = value; }
            }

            public string ToMtoNo
            {
                get { return Convert.ToString(this.DataEntity["ToMtoNo"]); }
                set { this.DataEntity["ToMtoNo"] = value; }
            }

            public long ToLot_Id
            {
                get { return this.DataEntity["ToLot_Id"] == null || this.DataEntity["ToLot_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["ToLot_Id"]); }
                set { this.DataEntity["ToLot_Id"] = value; }
            }

            public long ToAuxpropID_Id
            {
                get { return this.DataEntity["ToAuxpropID_Id"] == null || this.DataEntity["ToAuxpropID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["ToAuxpropID_Id"]); }
                set { this.DataEntity["ToAuxpropID_Id"] = value; }
            }

            public long ToStockId_Id
            {
                get { return this.DataEntity["ToStockId_Id"] == null || this.DataEntity["ToStockId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["ToStockId_Id"]); }
                set { this.DataEntity["ToStockId_Id"] = value; }
            }

            public long ToStockLocId_Id
            {
                get { return this.DataEntity["ToStockLocId_Id"] == null || this.DataEntity["ToStockLocId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["ToStockLocId_Id"]); }
                set { this.DataEntity["ToStockLocId_Id"] = value; }
            }

            public string ToBillSeqNo
            {
                get { return Convert.ToString(this.DataEntity["ToBillSeqNo"]); }
                set { this.DataEntity["ToBillSeqNo"] = value; }
            }

            /// <summary>
            /// ToBillNoAndSeq is a stored text key of its own, not built from ToBillNo and
            /// ToBillSeqNo. Writing either of those leaves it unchanged.
            /// </summary>
            public string ToBillNoAndSeq
            {
                get { return Convert.ToString(this.DataEntity["ToBillNoAndSeq"]); }
                set { this.DataEntity["ToBillNoAndSeq"] = value; }
            }

            public long ToBizOrgId_Id
            {
                get { return this.DataEntity["ToBizOrgId_Id"] == null || this.DataEntity["ToBizOrgId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["ToBizOrgId_Id"]); }
                set { this.DataEntity["ToBizOrgId_Id"] = value; }
            }

            public long ToCustId_Id
            {
                get { return this.DataEntity["ToCustId_Id"] == null || this.DataEntity["ToCustId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["ToCustId_Id"]); }
                set { this.DataEntity["ToCustId_Id"] = value; }
            }

            public long ToSupplierId_Id
            {
                get { return this.DataEntity["ToSupplierId_Id"] == null || this.DataEntity["ToSupplierId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["ToSupplierId_Id"]); }
                set { this.DataEntity["ToSupplierId_Id"] = value; }
            }

            /// <summary>
            /// ToFromId_Id is used under this name as it stands and holds text. TobillInterId
            /// beside it is text as well, with a lower-case b in its key.
            /// </summary>
            public string ToFromId_Id
            {
                get { return Convert.ToString(this.DataEntity["ToFromId_Id"]); }
                set { this.DataEntity["ToFromId_Id"] = value; }
            }

            public string TobillInterId
            {
                get { return Convert.ToString(this.DataEntity["TobillInterId"]); }
                set { this.DataEntity["TobillInterId"] = value; }
            }

            public string ToBillEntryId
            {
                get { return Convert.ToString(this.DataEntity["ToBillEntryId"]); }
                set { this.DataEntity["ToBillEntryId"] = value; }
            }

            public string ToParentRowId
            {
                get { return Convert.ToString(this.DataEntity["ToParentRowId"]); }
                set { this.DataEntity["ToParentRowId"] = value; }
            }
        }

        /// <summary>
        /// One node of the from-tree, with the same layout as TreeToEntry but under From keys.
        /// </summary>
        public class TreeFromEntry : DynamicObjectView4Model
        {
            public TreeFromEntry(DynamicObject obj) : base(obj) { }

            public TreeFromEntry(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator TreeFromEntry(DynamicObject obj)
            {
                return obj == null ? null : new TreeFromEntry(obj);
            }

            public static implicit operator DynamicObject(TreeFromEntry view)
            {
                return view == null ? null : view.DataEntity;
            }

            public string FromLevel
            {
                get { return Convert.ToString(this.DataEntity["FromLevel"]); }
                set { this.DataEntity["FromLevel"] = value; }
            }

            public string FromRowId
            {
                get { return Convert.ToString(this.DataEntity["FromRowId"]); }
                set { this.DataEntity["FromRowId"] = value; }
            }

            public decimal FromBaseQty
            {
                get { return this.DataEntity["FromBaseQty"] == null || this.DataEntity["FromBaseQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["FromBaseQty"]); }
                set { this.DataEntity["FromBaseQty"] = value; }
            }

            public string FromReserveType
            {
                get { return Convert.ToString(this.DataEntity["FromReserveType"]); }
                set { this.DataEntity["FromReserveType"] = value; }
            }

            /// <summary>
            /// FromDate is a plain DateTime and reads DateTime.MinValue when null or DBNull.
            /// </summary>
            public DateTime FromDate
            {
                get { return this.DataEntity["FromDate"] == null || this.DataEntity["FromDate"] is DBNull ? default(DateTime) : Convert.ToDateTime(this.DataEntity["FromDate"]); }
                set { this.DataEntity["FromDate"] = value; }
            }

            public string FromBillNo
            {
                get { return Convert.ToString(this.DataEntity["FromBillNo"]); }
                set { this.DataEntity["FromBillNo"] = value; }
            }

            public long FromMaterialId_Id
            {
                get { return this.DataEntity["FromMaterialId_Id"] == null || this.DataEntity["FromMaterialId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["FromMaterialId_Id"]); }
                set { this.DataEntity["FromMaterialId_Id"] = value; }
            }

            public decimal FromBizQty
            {
                get { return this.DataEntity["FromBizQty"] == null || this.DataEntity["FromBizQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["FromBizQty"]); }
                set { this.DataEntity["FromBizQty"] = value; }
            }

            /// <summary>
            /// The unit key here is FromBaseUnit_Id, while the to-tree uses ToBaseUnitId_Id. The
            /// aux-property keys differ in the same way, FromAuxPropId_Id against ToAuxpropID_Id,
            /// so code mirroring one tree into the other has to map the names.
            /// </summary>
            public long FromBaseUnit_Id
            {
                get { return this.DataEntity["FromBaseUnit_Id"] == null || this.DataEntity["FromBaseUnit_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["FromBaseUnit_Id"]); }
                set { this.DataEntity["FromBaseUnit_Id"] = value; }
            }

            public long FromBomId_Id
            {
                get { return this.DataEntity["FromBomId_Id"] == null || this.DataEntity["FromBomId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["FromBomId_Id"]); }
                set { this.DataEntity["FromBomId_Id"] = value; }
            }

            public string FromMtoNo
            {
                get { return Convert.ToString(this.DataEntity["FromMtoNo"]); }
                set { this.DataEntity["FromMtoNo"] = value; }
            }

            public long FromLot_Id
            {
                get { return this.DataEntity["FromLot_Id"] == null || this.DataEntity["FromLot_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["FromLot_Id"]); }
                set { this.DataEntity["FromLot_Id"] = value; }
            }

            public long FromAuxPropId_Id
            {
                get { return this.DataEntity["FromAuxPropId_Id"] == null || this.DataEntity["FromAuxPropId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["FromAuxPropId_Id"]); }
                set { this.DataEntity["FromAuxPropId_Id"] = value; }
            }

            public long FromStockId_Id
            {
                get { return this.DataEntity["FromStockId_Id"] == null || this.DataEntity["FromStockId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["FromStockId_Id"]); }
                set { this.DataEntity["FromStockId_Id"] = value; }
            }

            public long FromStockLocId_Id
            {
                get { return this.DataEntity["FromStockLocId_Id"] == null || this.DataEntity["FromStockLocId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["FromStockLocId_Id"]); }
                set { this.DataEntity["FromStockLocId_Id"] = value; }
            }

            public string FromSeqNo
            {
                get { return Convert.ToString(this.DataEntity["FromSeqNo"]); }
                set { this.DataEntity["FromSeqNo"] = value; }
            }

            public string FromBillNoAndSeq
            {
                get { return Convert.ToString(this.DataEntity["FromBillNoAndSeq"]); }
                set { this.DataEntity["FromBillNoAndSeq"] = value; }
            }

            public long FromBizOrgId_Id
            {
                get { return this.DataEntity["FromBizOrgId_Id"] == null || this.DataEntity["FromBizOrgId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["FromBizOrgId_Id"]); }
                set { this.DataEntity["FromBizOrgId_Id"] = value; }
            }

            public long FromCustId_Id
            {
                get { return this.DataEntity["FromCustId_Id"] == null || this.DataEntity["FromCustId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["FromCustId_Id"]); }
                set { this.DataEntity["FromCustId_Id"] = value; }
            }

            public long FromSupplierId_Id
            {
                get { return this.DataEntity["FromSupplierId_Id"] == null || this.DataEntity["FromSupplierId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["FromSupplierId_Id"]); }
                set { this.DataEntity["FromSupplierId_Id"] = value; }
            }

            /// <summary>
            /// FromId_Id is text, "" when unset, and is used under this name as it stands.
            /// </summary>
            public string FromId_Id
            {
                get { return Convert.ToString(this.DataEntity["FromId_Id"]); }
                set { this.DataEntity["FromId_Id"] = value; }
            }

            public string FromBillInterId
            {
                get { return Convert.ToString(this.DataEntity["FromBillInterId"]); }
                set { this.DataEntity["FromBillInterId"] = value; }
            }

            public string FromBillEntryId
            {
                get { return Convert.ToString(this.DataEntity["FromBillEntryId"]); }
                set { this.DataEntity["FromBillEntryId"] = value; }
            }

            /// <summary>
            /// FromParentRowId reads "" when unset, under the same text rule as FromRowId.
            /// </summary>
            public string FromParentRowId
            {
                get { return Convert.ToString(this.DataEntity["FromParentRowId"]); }
                set { this.DataEntity["FromParentRowId"] = value; }
            }
        }

        /// <summary>
        /// A top row of the link query form, holding bill keys, ids, a date and a quantity.
        /// </summary>
        public class TopEntity : DynamicObjectView4Model
        {
            public TopEntity(DynamicObject obj) : base(obj) { }

            public TopEntity(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator TopEntity(DynamicObject obj)
            {
                return obj == null ? null : new TopEntity(obj);
            }

            public static implicit operator DynamicObject(TopEntity view)
            {
                return view == null ? null : view.DataEntity;
            }

            public string BillNo
            {
                get { return Convert.ToString(this.DataEntity["BillNo"]); }
                set { this.DataEntity["BillNo"] = value; }
            }

            public long MaterialID_Id
            {
                get { return this.DataEntity["MaterialID_Id"] == null || this.DataEntity["MaterialID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["MaterialID_Id"]); }
                set { this.DataEntity["MaterialID_Id"] = value; }
            }

            public long UnitID_Id
            {
                get { return this.DataEntity["UnitID_Id"] == null || this.DataEntity["UnitID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["UnitID_Id"]); }
                set { this.DataEntity["UnitID_Id"] = value; }
            }

            public long BomId_Id
            {
                get { return this.DataEntity["BomId_Id"] == null || this.DataEntity["BomId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BomId_Id"]); }
                set { this.DataEntity["BomId_Id"] = value; }
            }

            public string MtoNO
            {
                get { return Convert.ToString(this.DataEntity["MtoNO"]); }
                set { this.DataEntity["MtoNO"] = value; }
            }

            public long BillLot_Id
            {
                get { return this.DataEntity["BillLot_Id"] == null || this.DataEntity["BillLot_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BillLot_Id"]); }
                set { this.DataEntity["BillLot_Id"] = value; }
            }

            public long AuxPropId_Id
            {
                get { return this.DataEntity["AuxPropId_Id"] == null || this.DataEntity["AuxPropId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["AuxPropId_Id"]); }
                set { this.DataEntity["AuxPropId_Id"] = value; }
            }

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

            public string BillSeqNo
            {
                get { return Convert.ToString(this.DataEntity["BillSeqNo"]); }
                set { this.DataEntity["BillSeqNo"] = value; }
            }

            /// <summary>
            /// BizDate is a plain DateTime: null or DBNull read as DateTime.MinValue.
            /// </summary>
            public DateTime BizDate
            {
                get { return this.DataEntity["BizDate"] == null || this.DataEntity["BizDate"] is DBNull ? default(DateTime) : Convert.ToDateTime(this.DataEntity["BizDate"]); }
                set { this.DataEntity["BizDate"] = value; }
            }

            public decimal Qty
            {
                get { return this.DataEntity["Qty"] == null || this.DataEntity["Qty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["Qty"]); }
                set { this.DataEntity["Qty"] = value; }
            }

            public long CustId_Id
            {
                get { return this.DataEntity["CustId_Id"] == null || this.DataEntity["CustId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["CustId_Id"]); }
                set { this.DataEntity["CustId_Id"] = value; }
            }

            public long SupplierId_Id
            {
                get { return this.DataEntity["SupplierId_Id"] == null || this.DataEntity["SupplierId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplierId_Id"]); }
                set { this.DataEntity["SupplierId_Id"] = value; }
            }

            /// <summary>
            /// Seq is int, so Convert.ToInt32 rounds a fractional value to even and throws past
            /// int.MaxValue. BillSeqNo above is a separate text key.
            /// </summary>
            public int Seq
            {
                get { return this.DataEntity["Seq"] == null || this.DataEntity["Seq"] is DBNull ? default(int) : Convert.ToInt32(this.DataEntity["Seq"]); }
                set { this.DataEntity["Seq"] = value; }
            }

            public string BillFormId_Id
            {
                get { return Convert.ToString(this.DataEntity["BillFormId_Id"]); }
                set { this.DataEntity["BillFormId_Id"] = value; }
            }

            public string BillNoAndSeq
            {
                get { return Convert.ToString(this.DataEntity["BillNoAndSeq"]); }
                set { this.DataEntity["BillNoAndSeq"] = value; }
            }

            /// <summary>
            /// DstControlEntity is text under its own key, "" when unset.
            /// </summary>
            public string DstControlEntity
            {
                get { return Convert.ToString(this.DataEntity["DstControlEntity"]); }
                set { this.DataEntity["DstControlEntity"] = value; }
            }

            /// <summary>
            /// BillInterId and BillEntryId are text keys next to BillFormId_Id, each "" when unset.
            /// </summary>
            public string BillInterId
            {
                get { return Convert.ToString(this.DataEntity["BillInterId"]); }
                set { this.DataEntity["BillInterId"] = value; }
            }

            public string BillEntryId
            {
                get { return Convert.ToString(this.DataEntity["BillEntryId"]); }
                set { this.DataEntity["BillEntryId"] = value; }
            }
        }
    }

    /// <summary>
    /// A reserve bill.
    /// </summary>
    public class ReserveBillView : DynamicObjectView4Model
    {
        // Read by 078's ReleaseLinkByInvAction.cs:273
        /// <summary>Days a demand may take supply early (078 ReleaseLinkByInvAction.cs:276 adds them to today).</summary>
        public int EarlyDay
        {
            // Convert.ToInt32 gives 0 for null or DBNull and rounds fractions to even, so a stored
            // 2.5 reads as 2 and 1.5 also reads as 2.
            get { return this.DataEntity["EarlyDay"] == null || this.DataEntity["EarlyDay"] is System.DBNull ? default(int) : System.Convert.ToInt32(this.DataEntity["EarlyDay"]); }
            set { this.DataEntity["EarlyDay"] = value; }
        }

        public long UseObjId_Id
        {
            // UseObjId_Id is a long id, 0 when unset; UseObjTypeId below is a separate text key.
            get { return this.DataEntity["UseObjId_Id"] == null || this.DataEntity["UseObjId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["UseObjId_Id"]); }
            set { this.DataEntity["UseObjId_Id"] = value; }
        }

        public string UseObjTypeId
        {
            get { return System.Convert.ToString(this.DataEntity["UseObjTypeId"]); }
            set { this.DataEntity["UseObjTypeId"] = value; }
        }

        // Members 078 reads (types from their names)
        public System.DateTime? ApproveDate
        {
            // ApproveDate, CreateDate, ModifyDate, DemandDate and ReserveEndDate are all nullable
            // here, so an unset date reads null rather than DateTime.MinValue.
            get { return this.DataEntity["ApproveDate"] == null || this.DataEntity["ApproveDate"] is System.DBNull ? (System.DateTime?)null : System.Convert.ToDateTime(this.DataEntity["ApproveDate"]); }
            set { this.DataEntity["ApproveDate"] = value; }
        }

        public long ApproverId_Id
        {
            // Approver, creator and modifier ids read as long, 0 when null or DBNull.
            get { return this.DataEntity["ApproverId_Id"] == null || this.DataEntity["ApproverId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["ApproverId_Id"]); }
            set { this.DataEntity["ApproverId_Id"] = value; }
        }

        public string BillNo
        {
            get { return System.Convert.ToString(this.DataEntity["BillNo"]); }
            set { this.DataEntity["BillNo"] = value; }
        }

        public System.DateTime? CreateDate
        {
            get { return this.DataEntity["CreateDate"] == null || this.DataEntity["CreateDate"] is System.DBNull ? (System.DateTime?)null : System.Convert.ToDateTime(this.DataEntity["CreateDate"]); }
            set { this.DataEntity["CreateDate"] = value; }
        }

        public long CreatorId_Id
        {
            get { return this.DataEntity["CreatorId_Id"] == null || this.DataEntity["CreatorId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["CreatorId_Id"]); }
            set { this.DataEntity["CreatorId_Id"] = value; }
        }

        public System.DateTime? DemandDate
        {
            get { return this.DataEntity["DemandDate"] == null || this.DataEntity["DemandDate"] is System.DBNull ? (System.DateTime?)null : System.Convert.ToDateTime(this.DataEntity["DemandDate"]); }
            set { this.DataEntity["DemandDate"] = value; }
        }

        public long DemandOrgID_Id
        {
            get { return this.DataEntity["DemandOrgID_Id"] == null || this.DataEntity["DemandOrgID_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["DemandOrgID_Id"]); }
            set { this.DataEntity["DemandOrgID_Id"] = value; }
        }

        public string DocumentStatus
        {
            // DocumentStatus and FCancelStatus are text keys, each "" when unset, and nothing here
            // ties one to the other.
            get { return System.Convert.ToString(this.DataEntity["DocumentStatus"]); }
            set { this.DataEntity["DocumentStatus"] = value; }
        }

        public DynamicObjectViewCollection<Entity> EntityList
        {
            // Each read wraps the bill's Entity collection anew. When it is absent, a fresh,
            // unattached empty collection with this bill as parent stands in, so a loop over
            // EntityList of such a bill does nothing.
            get { return new DynamicObjectViewCollection<Entity>((this.DataEntity["Entity"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
        }

        public string FCancelStatus
        {
            get { return System.Convert.ToString(this.DataEntity["FCancelStatus"]); }
            set { this.DataEntity["FCancelStatus"] = value; }
        }

        public string FFormId
        {
            get { return System.Convert.ToString(this.DataEntity["FFormId"]); }
            set { this.DataEntity["FFormId"] = value; }
        }

        public long Id
        {
            // The bill's Id reads as long, 0 when null or DBNull.
            get { return this.DataEntity["Id"] == null || this.DataEntity["Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["Id"]); }
            set { this.DataEntity["Id"] = value; }
        }

        public long MaterialId_Id
        {
            get { return this.DataEntity["MaterialId_Id"] == null || this.DataEntity["MaterialId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["MaterialId_Id"]); }
            set { this.DataEntity["MaterialId_Id"] = value; }
        }

        public long ModifierId_Id
        {
            get { return this.DataEntity["ModifierId_Id"] == null || this.DataEntity["ModifierId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["ModifierId_Id"]); }
            set { this.DataEntity["ModifierId_Id"] = value; }
        }

        public System.DateTime? ModifyDate
        {
            get { return this.DataEntity["ModifyDate"] == null || this.DataEntity["ModifyDate"] is System.DBNull ? (System.DateTime?)null : System.Convert.ToDateTime(this.DataEntity["ModifyDate"]); }
            set { this.DataEntity["ModifyDate"] = value; }
        }

        public System.DateTime? ReserveEndDate
        {
            get { return this.DataEntity["ReserveEndDate"] == null || this.DataEntity["ReserveEndDate"] is System.DBNull ? (System.DateTime?)null : System.Convert.ToDateTime(this.DataEntity["ReserveEndDate"]); }
            set { this.DataEntity["ReserveEndDate"] = value; }
        }

        public string SourceEntryId
        {
            // The Source triple, SourceEntryId, SourceFormId_Id and SourceInterId, is text. Each
            // reads "" when unset, and each setter writes only its own key.
            get { return System.Convert.ToString(this.DataEntity["SourceEntryId"]); }
            set { this.DataEntity["SourceEntryId"] = value; }
        }

        public string SourceFormId_Id
        {
            get { return System.Convert.ToString(this.DataEntity["SourceFormId_Id"]); }
            set { this.DataEntity["SourceFormId_Id"] = value; }
        }

        public string SourceInterId
        {
            get { return System.Convert.ToString(this.DataEntity["SourceInterId"]); }
            set { this.DataEntity["SourceInterId"] = value; }
        }

        public ReserveBillView(DynamicObject obj) : base(obj) { }

        /// <summary>
        /// Wraps an existing bill row together with a form model, which is passed on to
        /// DynamicObjectView4Model.
        /// </summary>
        public ReserveBillView(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

        public static implicit operator ReserveBillView(DynamicObject obj)
        {
            // A null-preserving wrap, so a missing bill object gives a null view.
            return obj == null ? null : new ReserveBillView(obj);
        }

        public static implicit operator DynamicObject(ReserveBillView view)
        {
            // Unwraps to the bill's DataEntity; null gives null.
            return view == null ? null : view.DataEntity;
        }

        /// <summary>
        /// A row of the bill's Entity collection, reached through EntityList.
        /// </summary>
        public class Entity : DynamicObjectView4Model
        {
            // Members 078 reads (types from their names)
            public decimal BaseReserveQty
            {
                // BaseReserveQty and ReserveQty are separate decimal keys, each 0m when unset; no
                // member converts between them.
                get { return this.DataEntity["BaseReserveQty"] == null || this.DataEntity["BaseReserveQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["BaseReserveQty"]); }
                set { this.DataEntity["BaseReserveQty"] = value; }
            }

            public long Id
            {
                get { return this.DataEntity["Id"] == null || this.DataEntity["Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["Id"]); }
                set { this.DataEntity["Id"] = value; }
            }

            public decimal ReserveQty
            {
                get { return this.DataEntity["ReserveQty"] == null || this.DataEntity["ReserveQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["ReserveQty"]); }
                set { this.DataEntity["ReserveQty"] = value; }
            }

            public string StockEntryId
            {
                get { return System.Convert.ToString(this.DataEntity["StockEntryId"]); }
                set { this.DataEntity["StockEntryId"] = value; }
            }

            public string StockFormId
            {
                // StockFormId here has no _Id suffix, unlike StockFormId_Id on
                // ReserveLinkView.Entity, so the two rows keep the form id under different keys.
                get { return System.Convert.ToString(this.DataEntity["StockFormId"]); }
                set { this.DataEntity["StockFormId"] = value; }
            }

            public string StockInterId
            {
                get { return System.Convert.ToString(this.DataEntity["StockInterId"]); }
                set { this.DataEntity["StockInterId"] = value; }
            }

            public string SupplyLot_Text
            {
                // SupplyLot_Text is text next to the numeric SupplyLot_Id further down; the two
                // are separate keys.
                get { return System.Convert.ToString(this.DataEntity["SupplyLot_Text"]); }
                set { this.DataEntity["SupplyLot_Text"] = value; }
            }

            public Entity(DynamicObject obj) : base(obj) { }

            public Entity(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator Entity(DynamicObject obj)
            {
                return obj == null ? null : new Entity(obj);
            }

            public static implicit operator DynamicObject(Entity view)
            {
                return view == null ? null : view.DataEntity;
            }

            public int Seq
            {
                // Seq reads as int, 0 when unset, and Convert.ToInt32 rounds fractions to even.
                get { return this.DataEntity["Seq"] == null || this.DataEntity["Seq"] is DBNull ? default(int) : Convert.ToInt32(this.DataEntity["Seq"]); }
                set { this.DataEntity["Seq"] = value; }
            }

            public string SupplyEntityKey
            {
                get { return Convert.ToString(this.DataEntity["SupplyEntityKey"]); }
                set { this.DataEntity["SupplyEntityKey"] = value; }
            }

            public string SupplyInterID
            {
                get { return Convert.ToString(this.DataEntity["SupplyInterID"]); }
                set { this.DataEntity["SupplyInterID"] = value; }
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

            public string SupplyBillNO
            {
                get { return Convert.ToString(this.DataEntity["SupplyBillNO"]); }
                set { this.DataEntity["SupplyBillNO"] = value; }
            }

            public int SupplySeqNO
            {
                // SupplySeqNO is int on the bill row, so a stored long above int.MaxValue, e.g.
                // 3000000000, throws OverflowException when read. The view and edit forms read the
                // same name as long.
                get { return this.DataEntity["SupplySeqNO"] == null || this.DataEntity["SupplySeqNO"] is DBNull ? default(int) : Convert.ToInt32(this.DataEntity["SupplySeqNO"]); }
                set { this.DataEntity["SupplySeqNO"] = value; }
            }

            public long SupplyOrgID_Id
            {
                get { return this.DataEntity["SupplyOrgID_Id"] == null || this.DataEntity["SupplyOrgID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyOrgID_Id"]); }
                set { this.DataEntity["SupplyOrgID_Id"] = value; }
            }

            public long SupplyMaterialID_Id
            {
                get { return this.DataEntity["SupplyMaterialID_Id"] == null || this.DataEntity["SupplyMaterialID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyMaterialID_Id"]); }
                set { this.DataEntity["SupplyMaterialID_Id"] = value; }
            }

            public long SupplyBomID_Id
            {
                get { return this.DataEntity["SupplyBomID_Id"] == null || this.DataEntity["SupplyBomID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyBomID_Id"]); }
                set { this.DataEntity["SupplyBomID_Id"] = value; }
            }

            public long SupplyAuxpropID_Id
            {
                get { return this.DataEntity["SupplyAuxpropID_Id"] == null || this.DataEntity["SupplyAuxpropID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyAuxpropID_Id"]); }
                set { this.DataEntity["SupplyAuxpropID_Id"] = value; }
            }

            public long SupplyLot_Id
            {
                get { return this.DataEntity["SupplyLot_Id"] == null || this.DataEntity["SupplyLot_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyLot_Id"]); }
                set { this.DataEntity["SupplyLot_Id"] = value; }
            }

            public string SupplyMtoNO
            {
                get { return Convert.ToString(this.DataEntity["SupplyMtoNO"]); }
                set { this.DataEntity["SupplyMtoNO"] = value; }
            }

            public long SupplyStockID_Id
            {
                get { return this.DataEntity["SupplyStockID_Id"] == null || this.DataEntity["SupplyStockID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyStockID_Id"]); }
                set { this.DataEntity["SupplyStockID_Id"] = value; }
            }

            public long SupplyStockLocID_Id
            {
                get { return this.DataEntity["SupplyStockLocID_Id"] == null || this.DataEntity["SupplyStockLocID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyStockLocID_Id"]); }
                set { this.DataEntity["SupplyStockLocID_Id"] = value; }
            }

            public long SupplyUnitID_Id
            {
                // SupplyUnitID_Id and BaseSupplyUnitID_Id are two unit ids under separate keys, as
                // SupplyQty and BaseSupplyQty are two quantities; nothing here converts one into
                // the other.
                get { return this.DataEntity["SupplyUnitID_Id"] == null || this.DataEntity["SupplyUnitID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyUnitID_Id"]); }
                set { this.DataEntity["SupplyUnitID_Id"] = value; }
            }

            public long BaseSupplyUnitID_Id
            {
                get { return this.DataEntity["BaseSupplyUnitID_Id"] == null || this.DataEntity["BaseSupplyUnitID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BaseSupplyUnitID_Id"]); }
                set { this.DataEntity["BaseSupplyUnitID_Id"] = value; }
            }

            public decimal BaseSupplyQty
            {
                get { return this.DataEntity["BaseSupplyQty"] == null || this.DataEntity["BaseSupplyQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseSupplyQty"]); }
                set { this.DataEntity["BaseSupplyQty"] = value; }
            }

            public decimal SupplyQty
            {
                get { return this.DataEntity["SupplyQty"] == null || this.DataEntity["SupplyQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["SupplyQty"]); }
                set { this.DataEntity["SupplyQty"] = value; }
            }

            public DateTime? SupplyDate
            {
                // SupplyDate is nullable and reads null when unset.
                get { return this.DataEntity["SupplyDate"] == null || this.DataEntity["SupplyDate"] is System.DBNull ? (System.DateTime?)null : System.Convert.ToDateTime(this.DataEntity["SupplyDate"]); }
                set { this.DataEntity["SupplyDate"] = value; }
            }

            public string ReserveStatus
            {
                // ReserveStatus is text, "" when unset, so it has to be compared as a string.
                get { return Convert.ToString(this.DataEntity["ReserveStatus"]); }
                set { this.DataEntity["ReserveStatus"] = value; }
            }
        }
    }

    /// <summary>
    /// The reserve trace-back form.
    /// </summary>
    public class ReserveTraceBackView : DynamicObjectView4Model
    {
        /// <summary>
        /// Wraps a row of the trace-back form. The nested classes are wrapped separately, since the
        /// view exposes no list members.
        /// </summary>
        public ReserveTraceBackView(DynamicObject obj) : base(obj) { }

        public ReserveTraceBackView(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

        public static implicit operator ReserveTraceBackView(DynamicObject obj)
        {
            return obj == null ? null : new ReserveTraceBackView(obj);
        }

        public static implicit operator DynamicObject(ReserveTraceBackView view)
        {
            return view == null ? null : view.DataEntity;
        }

        /// <summary>
        /// A Gantt row derived from IdView, so it has IdView's members in addition to those below
        /// and can be passed wherever an IdView is expected without a cast.
        /// </summary>
        public class GanttEntity : IdView
        {
            public GanttEntity(DynamicObject obj) : base(obj) { }

            public GanttEntity(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator GanttEntity(DynamicObject obj)
            {
                return obj == null ? null : new GanttEntity(obj);
            }

            public static implicit operator DynamicObject(GanttEntity view)
            {
                return view == null ? null : view.DataEntity;
            }

            public string RowId
            {
                // RowId and ParentRowId are text row ids, "" when unset, so a row with no parent
                // set reads "" as its ParentRowId.
                get { return Convert.ToString(this.DataEntity["RowId"]); }
                set { this.DataEntity["RowId"] = value; }
            }

            public DateTime? Finish
            {
                // Finish and Start are nullable dates, null when unset. SDate and EDate below are
                // separate text keys that are not derived from them.
                get { return this.DataEntity["Finish"] == null || this.DataEntity["Finish"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["Finish"]); }
                set { this.DataEntity["Finish"] = value; }
            }

            public DateTime? Start
            {
                get { return this.DataEntity["Start"] == null || this.DataEntity["Start"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["Start"]); }
                set { this.DataEntity["Start"] = value; }
            }

            public string BillNoG
            {
                get { return Convert.ToString(this.DataEntity["BillNoG"]); }
                set { this.DataEntity["BillNoG"] = value; }
            }

            public long MaterialIdG_Id
            {
                get { return this.DataEntity["MaterialIdG_Id"] == null || this.DataEntity["MaterialIdG_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["MaterialIdG_Id"]); }
                set { this.DataEntity["MaterialIdG_Id"] = value; }
            }

            public string BillSeqG
            {
                get { return Convert.ToString(this.DataEntity["BillSeqG"]); }
                set { this.DataEntity["BillSeqG"] = value; }
            }

            public string SDate
            {
                // SDate is stored and read as text, "" when unset, and assigning it does not touch
                // Start.
                get { return Convert.ToString(this.DataEntity["SDate"]); }
                set { this.DataEntity["SDate"] = value; }
            }

            public string EDate
            {
                get { return Convert.ToString(this.DataEntity["EDate"]); }
                set { this.DataEntity["EDate"] = value; }
            }

            public long OrgId_Id
            {
                get { return this.DataEntity["OrgId_Id"] == null || this.DataEntity["OrgId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["OrgId_Id"]); }
                set { this.DataEntity["OrgId_Id"] = value; }
            }

            public long UnitIdG_Id
            {
                get { return this.DataEntity["UnitIdG_Id"] == null || this.DataEntity["UnitIdG_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["UnitIdG_Id"]); }
                set { this.DataEntity["UnitIdG_Id"] = value; }
            }

            public decimal QtyG
            {
                get { return this.DataEntity["QtyG"] == null || this.DataEntity["QtyG"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["QtyG"]); }
                set { this.DataEntity["QtyG"] = value; }
            }

            public string BillFormIdG_Id
            {
                get { return Convert.ToString(this.DataEntity["BillFormIdG_Id"]); }
                set { this.DataEntity["BillFormIdG_Id"] = value; }
            }

            public long PlanAreaG_Id
            {
                get { return this.DataEntity["PlanAreaG_Id"] == null || this.DataEntity["PlanAreaG_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["PlanAreaG_Id"]); }
                set { this.DataEntity["PlanAreaG_Id"] = value; }
            }

            public string TaskName
            {
                get { return Convert.ToString(this.DataEntity["TaskName"]); }
                set { this.DataEntity["TaskName"] = value; }
            }

            public int SeqNo
            {
                // SeqNo is int, 0 when unset; fractions round to even, and values past
                // int.MaxValue throw.
                get { return this.DataEntity["SeqNo"] == null || this.DataEntity["SeqNo"] is DBNull ? default(int) : Convert.ToInt32(this.DataEntity["SeqNo"]); }
                set { this.DataEntity["SeqNo"] = value; }
            }

            public string ParentRowId
            {
                get { return Convert.ToString(this.DataEntity["ParentRowId"]); }
                set { this.DataEntity["ParentRowId"] = value; }
            }

            public bool IsTraceDown
            {
                // IsTraceDown and IsMileStone use Convert.ToBoolean, so null or DBNull read false,
                // nonzero numbers read true, and text other than True or False throws
                // FormatException.
                get { return this.DataEntity["IsTraceDown"] == null || this.DataEntity["IsTraceDown"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["IsTraceDown"]); }
                set { this.DataEntity["IsTraceDown"] = value; }
            }

            public string Predecessors
            {
                // Predecessors is kept as one text value, "" when unset; no member here splits it.
                get { return Convert.ToString(this.DataEntity["Predecessors"]); }
                set { this.DataEntity["Predecessors"] = value; }
            }

            public string BillInterIdG
            {
                get { return Convert.ToString(this.DataEntity["BillInterIdG"]); }
                set { this.DataEntity["BillInterIdG"] = value; }
            }

            public string BillEntryIdG
            {
                get { return Convert.ToString(this.DataEntity["BillEntryIdG"]); }
                set { this.DataEntity["BillEntryIdG"] = value; }
            }

            public BillForm BillFormIdG
            {
                // The getter builds the BillForm itself and returns null when the key does not
                // hold a DynamicObject. BillFormIdG_Id above keeps the form id as text under a
                // separate key.
                get { DynamicObject o = this.DataEntity["BillFormIdG"] as DynamicObject; return o == null ? null : new BillForm(o); }
                // Stores the BillForm's DataEntity, or null, without touching BillFormIdG_Id.
                set { this.DataEntity["BillFormIdG"] = value == null ? null : value.DataEntity; }
            }

            public bool IsMileStone
            {
                get { return this.DataEntity["IsMileStone"] == null || this.DataEntity["IsMileStone"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["IsMileStone"]); }
                set { this.DataEntity["IsMileStone"] = value; }
            }
        }

        /// <summary>
        /// An order row of the trace-back form. It has the same bill, material, stock, date and
        /// quantity keys as the link query form's TopEntity, apart from CustId_Id and
        /// SupplierId_Id. The two are unrelated types, so a row moves between them only through
        /// DynamicObject.
        /// </summary>
        public class EntityOrder : DynamicObjectView4Model
        {
            public EntityOrder(DynamicObject obj) : base(obj) { }

            public EntityOrder(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator EntityOrder(DynamicObject obj)
            {
                return obj == null ? null : new EntityOrder(obj);
            }

            public static implicit operator DynamicObject(EntityOrder view)
            {
                return view == null ? null : view.DataEntity;
            }

            public string BillFormId_Id
            {
                get { return Convert.ToString(this.DataEntity["BillFormId_Id"]); }
                set { this.DataEntity["BillFormId_Id"] = value; }
            }

            public string BillInterId
            {
                get { return Convert.ToString(this.DataEntity["BillInterId"]); }
                set { this.DataEntity["BillInterId"] = value; }
            }

            public string BillEntryId
            {
                get { return Convert.ToString(this.DataEntity["BillEntryId"]); }
                set { this.DataEntity["BillEntryId"] = value; }
            }

            public string BillNo
            {
                get { return Convert.ToString(this.DataEntity["BillNo"]); }
                set { this.DataEntity["BillNo"] = value; }
            }

            public long MaterialID_Id
            {
                get { return this.DataEntity["MaterialID_Id"] == null || this.DataEntity["MaterialID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["MaterialID_Id"]); }
                set { this.DataEntity["MaterialID_Id"] = value; }
            }

            public long UnitID_Id
            {
                get { return this.DataEntity["UnitID_Id"] == null || this.DataEntity["UnitID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["UnitID_Id"]); }
                set { this.DataEntity["UnitID_Id"] = value; }
            }

            public long BomId_Id
            {
                get { return this.DataEntity["BomId_Id"] == null || this.DataEntity["BomId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BomId_Id"]); }
                set { this.DataEntity["BomId_Id"] = value; }
            }

            public string MtoNO
            {
                get { return Convert.ToString(this.DataEntity["MtoNO"]); }
                set { this.DataEntity["MtoNO"] = value; }
            }

            public long BillLot_Id
            {
                get { return this.DataEntity["BillLot_Id"] == null || this.DataEntity["BillLot_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BillLot_Id"]); }
                set { this.DataEntity["BillLot_Id"] = value; }
            }

            public long AuxPropId_Id
            {
                get { return this.DataEntity["AuxPropId_Id"] == null || this.DataEntity["AuxPropId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["AuxPropId_Id"]); }
                set { this.DataEntity["AuxPropId_Id"] = value; }
            }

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

            public string BillSeqNo
            {
                get { return Convert.ToString(this.DataEntity["BillSeqNo"]); }
                set { this.DataEntity["BillSeqNo"] = value; }
            }

            public DateTime BizDate
            {
                // BizDate is a plain DateTime and reads DateTime.MinValue when unset.
                get { return this.DataEntity["BizDate"] == null || this.DataEntity["BizDate"] is DBNull ? default(DateTime) : Convert.ToDateTime(this.DataEntity["BizDate"]); }
                set { this.DataEntity["BizDate"] = value; }
            }

            public decimal Qty
            {
                get { return this.DataEntity["Qty"] == null || this.DataEntity["Qty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["Qty"]); }
                set { this.DataEntity["Qty"] = value; }
            }

            public int Seq
            {
                // Seq is int, rounding fractions to even and throwing past int.MaxValue.
                get { return this.DataEntity["Seq"] == null || this.DataEntity["Seq"] is DBNull ? default(int) : Convert.ToInt32(this.DataEntity["Seq"]); }
                set { this.DataEntity["Seq"] = value; }
            }

            public string BillNoAndSeq
            {
                get { return Convert.ToString(this.DataEntity["BillNoAndSeq"]); }
                set { this.DataEntity["BillNoAndSeq"] = value; }
            }

            public string DstControlEntity
            {
                get { return Convert.ToString(this.DataEntity["DstControlEntity"]); }
                set { this.DataEntity["DstControlEntity"] = value; }
            }
        }

        /// <summary>
        /// A form reference view built on NameView, returned by GanttEntity.BillFormIdG.
        /// </summary>
        public class BillForm : NameView
        {
            public BillForm(DynamicObject obj) : base(obj) { }

            public BillForm(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator BillForm(DynamicObject obj)
            {
                return obj == null ? null : new BillForm(obj);
            }

            public static implicit operator DynamicObject(BillForm view)
            {
                return view == null ? null : view.DataEntity;
            }

            public string Id
            {
                // Id here is text, unlike the long Id of the other views. It is returned through
                // Convert.ToString with no numeric conversion, "" when unset.
                get { return Convert.ToString(this.DataEntity["Id"]); }
                set { this.DataEntity["Id"] = value; }
            }
        }
    }

    /// <summary>
    /// The reserve view form parameters.
    /// </summary>
    public class ReserveViewParameter : DynamicObjectView4Model
    {
        /// <summary>
        /// Wraps the parameter object of the reserve view form. The class declares no properties,
        /// so values are reached through the base class or the DynamicObject itself.
        /// </summary>
        public ReserveViewParameter(DynamicObject obj) : base(obj) { }

        public ReserveViewParameter(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

        public static implicit operator ReserveViewParameter(DynamicObject obj)
        {
            // A null-preserving conversion from DynamicObject.
            return obj == null ? null : new ReserveViewParameter(obj);
        }

        public static implicit operator DynamicObject(ReserveViewParameter view)
        {
            // Unwraps to the DataEntity; a null view gives null.
            return view == null ? null : view.DataEntity;
        }
    }
}
