// The views below read and write the named properties of a bill's data object (the ORM names are the
// view's property names, as the bill metadata's property names: "PLBOMENTRY", "PPBomEntry",
// "MrpAdjustData", "ExceptionType", "AdjType", "RLEntryPkId" appear so in the callers).
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS;

namespace IxbeNo.MFG.Common.BusinessEntity.PLN
{
    /// <summary>
    /// The planned order (PLN_PLANORDER) seen through its properties.
    /// </summary>
    public partial class PlanOrderBillView : DynamicObjectView
    {
        // Members 078 reads (types from their names)
        public System.DateTime? ApproveDate
        {
            // A missing approval date stays null.
            get { return this.DataEntity["ApproveDate"] == null || this.DataEntity["ApproveDate"] is System.DBNull ? (System.DateTime?)null : System.Convert.ToDateTime(this.DataEntity["ApproveDate"]); }
            set { this.DataEntity["ApproveDate"] = value; }
        }

        public long ApproverId_Id
        {
            // A missing approver id reads as 0.
            get { return this.DataEntity["ApproverId_Id"] == null || this.DataEntity["ApproverId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["ApproverId_Id"]); }
            set { this.DataEntity["ApproverId_Id"] = value; }
        }

        public IxbeNo.MFG.Common.BusinessEntity.PRD.MoBillSplitRowView.UNIT BaseUnitId
        {
            // The as cast gives null when the value is missing or not a DynamicObject. The result
            // reaches the UNIT return type through an implicit conversion from DynamicObject,
            // which UNIT must declare for this line to compile.
            get { return this.DataEntity["BaseUnitId"] as DynamicObject; }
            // Stores the view's DataEntity, or null. Nothing here updates a unit id key to match.
            set { this.DataEntity["BaseUnitId"] = value == null ? null : value.DataEntity; }
        }

        public string DataSource
        {
            // Passed through as text.
            get { return System.Convert.ToString(this.DataEntity["DataSource"]); }
            set { this.DataEntity["DataSource"] = value; }
        }

        /// <summary>The head's link rows (entity FBillHead_Link; 078 reads, clears and walks them).</summary>
        public DynamicObjectViewCollection<FBillHead_Link> FBillHead_LinkList
        {
            // Each read builds a new wrapper. When no FBillHead_Link collection exists, a new
            // empty one with this object as parent is wrapped but not stored back, so rows added
            // to it are not seen on a later read.
            get { return new DynamicObjectViewCollection<FBillHead_Link>((this.DataEntity["FBillHead_Link"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
        }

        /// <summary>A link row of the head (source bill SBillId, source row SId).</summary>
        public class FBillHead_Link : DynamicObjectView
        {
            /// <summary>
            /// Wraps one link row.
            /// </summary>
            public FBillHead_Link(DynamicObject obj) : base(obj) { }

            /// <summary>
            /// Only the conversion from DynamicObject is declared here. A null object gives a null
            /// view.
            /// </summary>
            public static implicit operator FBillHead_Link(DynamicObject obj)
            {
                return obj == null ? null : new FBillHead_Link(obj);
            }

            /// <summary>The source bill's id (as the generated link views of 055 hold it: text).</summary>
            public string SBillId
            {
                // Read through Convert.ToString, so a stored long 100234 reads as "100234".
                // Matching it against a numeric bill id needs a conversion on one side.
                get { return System.Convert.ToString(this.DataEntity["SBillId"]); }
                set { this.DataEntity["SBillId"] = value; }
            }

            /// <summary>The source row's id.</summary>
            public string SId
            {
                // Read as text in the same way as SBillId, and a missing value gives an empty
                // string.
                get { return System.Convert.ToString(this.DataEntity["SId"]); }
                set { this.DataEntity["SId"] = value; }
            }
        }

        /// <summary>The planned order's fields named in validation errors (078 Merge/StatusValidator.cs reads their Name).</summary>
        private static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType PlanOrderFieldsType = new Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType("PlanOrderBillView");

        /// <summary>
        /// Static initializers run in textual order, so PlanOrderFieldsType, declared above,
        /// already exists when this property is registered. Moving these fields above it would call
        /// RegisterSimpleProperty on null. The property lives on that standalone type, not on the
        /// bill's own metadata.
        /// </summary>
        public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FirmFinishDateProperty = PlanOrderFieldsType.RegisterSimpleProperty("FirmFinishDate", typeof(System.DateTime?));

        /// <summary>
        /// Registered on the same PlanOrderFieldsType as FirmFinishDateProperty, so it shares the
        /// same ordering rule.
        /// </summary>
        public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FirmStartDateProperty = PlanOrderFieldsType.RegisterSimpleProperty("FirmStartDate", typeof(System.DateTime?));

        public decimal OrderQty
        {
            // A missing quantity reads as 0m. This key is separate from BaseOrderQty, and nothing
            // here converts between the two units.
            get { return this.DataEntity["OrderQty"] == null || this.DataEntity["OrderQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["OrderQty"]); }
            set { this.DataEntity["OrderQty"] = value; }
        }

        public long PlanerId_Id
        {
            // The key is PlanerId_Id, spelled as it stands. A missing value reads as 0.
            get { return this.DataEntity["PlanerId_Id"] == null || this.DataEntity["PlanerId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["PlanerId_Id"]); }
            set { this.DataEntity["PlanerId_Id"] = value; }
        }

        public decimal SugQty
        {
            // The suggested quantity is a separate key from OrderQty and BaseSugQty.
            get { return this.DataEntity["SugQty"] == null || this.DataEntity["SugQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["SugQty"]); }
            set { this.DataEntity["SugQty"] = value; }
        }

        public IxbeNo.MFG.Common.BusinessEntity.PRD.MoBillSplitRowView.UNIT UnitID
        {
            // Read and written the same way as BaseUnitId, but under the key UnitID.
            get { return this.DataEntity["UnitID"] as DynamicObject; }
            set { this.DataEntity["UnitID"] = value == null ? null : value.DataEntity; }
        }

        /// <summary>
        /// Builds a view over the planned order's head data object. The properties on this page
        /// read and write that object by key.
        /// </summary>
        public PlanOrderBillView(DynamicObject obj) : base(obj) { }

        /// <summary>
        /// A null object gives a null view.
        /// </summary>
        public static implicit operator PlanOrderBillView(DynamicObject obj)
        {
            return obj == null ? null : new PlanOrderBillView(obj);
        }

        public long Id
        {
            // Only null maps to 0 here. A DBNull value is handed to Convert.ToInt64 like any other
            // value, unlike the getters that test for DBNull.
            get { return this.DataEntity["Id"] == null ? default(long) : Convert.ToInt64(this.DataEntity["Id"]); }
            set { this.DataEntity["Id"] = value; }
        }

        public string MtoNo
        {
            // Convert.ToString gives an empty string when the value is missing.
            get { return Convert.ToString(this.DataEntity["MtoNo"]); }
            set { this.DataEntity["MtoNo"] = value; }
        }

        public long SupplyOrgId_Id
        {
            // Only null maps to 0 here, as in Id.
            get { return this.DataEntity["SupplyOrgId_Id"] == null ? default(long) : Convert.ToInt64(this.DataEntity["SupplyOrgId_Id"]); }
            set { this.DataEntity["SupplyOrgId_Id"] = value; }
        }


        /// <summary>The BOM rows (057 adds, removes and clears them through this list).</summary>
        public DynamicObjectViewCollection<PLBOMENTRY> PLBOMENTRYList
        {
            get
            {
                // rows is null when the key holds nothing or holds something other than a
                // collection.
                DynamicObjectCollection rows = this.DataEntity["PLBOMENTRY"] as DynamicObjectCollection;
                // The fallback collection has this data object as its parent but is not stored
                // under PLBOMENTRY, so the row-editing calls only reach the bill when the
                // collection already exists.
                return new DynamicObjectViewCollection<PLBOMENTRY>(rows ?? new DynamicObjectCollection(null, this.DataEntity));
            }
        }

        /// <summary>
        /// A BOM row of the planned order (entity PLBOMENTRY).
        /// </summary>
        public partial class PLBOMENTRY : DynamicObjectView
        {
            // Members 078 reads (types from their names)
            public long Lot_Id
            {
                // A missing lot id reads as 0.
                get { return this.DataEntity["Lot_Id"] == null || this.DataEntity["Lot_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["Lot_Id"]); }
                set { this.DataEntity["Lot_Id"] = value; }
            }

            public string Lot_Text
            {
                // The lot's text form is kept apart from Lot_Id, so writing one does not change
                // the other.
                get { return System.Convert.ToString(this.DataEntity["Lot_Text"]); }
                set { this.DataEntity["Lot_Text"] = value; }
            }

            /// <summary>
            /// Wraps one BOM row. Its keys are looked up on the row's own data object.
            /// </summary>
            public PLBOMENTRY(DynamicObject obj) : base(obj) { }

            public static implicit operator PLBOMENTRY(DynamicObject obj)
            {
                // A null row object gives a null view.
                return obj == null ? null : new PLBOMENTRY(obj);
            }

            public string BKFLTime
            {
                // BKFLTime is stored and read as text.
                get { return Convert.ToString(this.DataEntity["BKFLTime"]); }
                set { this.DataEntity["BKFLTime"] = value; }
            }

            public long BOMId_Id
            {
                // Only null maps to 0 here. Other values go straight to Convert.ToInt64.
                get { return this.DataEntity["BOMId_Id"] == null ? default(long) : Convert.ToInt64(this.DataEntity["BOMId_Id"]); }
                set { this.DataEntity["BOMId_Id"] = value; }
            }

            public decimal BaseFixScrapQTY
            {
                // The key is spelled BaseFixScrapQTY and is separate from FixScrap. A missing
                // value reads as 0m.
                get { return this.DataEntity["BaseFixScrapQTY"] == null ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseFixScrapQTY"]); }
                set { this.DataEntity["BaseFixScrapQTY"] = value; }
            }

            public decimal BaseMustQty
            {
                // A missing base must-quantity reads as 0m.
                get { return this.DataEntity["BaseMustQty"] == null ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseMustQty"]); }
                set { this.DataEntity["BaseMustQty"] = value; }
            }

            public decimal BaseNeedQty
            {
                // A missing base need-quantity reads as 0m. This key is separate from NeedQty.
                get { return this.DataEntity["BaseNeedQty"] == null ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseNeedQty"]); }
                set { this.DataEntity["BaseNeedQty"] = value; }
            }

            public decimal BaseStdQty
            {
                // Kept apart from STDQty, and nothing here converts between them.
                get { return this.DataEntity["BaseStdQty"] == null ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseStdQty"]); }
                set { this.DataEntity["BaseStdQty"] = value; }
            }

            public long ChildSupplyOrgId_Id
            {
                // The child's supply org is kept per row, apart from the head's SupplyOrgId_Id.
                get { return this.DataEntity["ChildSupplyOrgId_Id"] == null ? default(long) : Convert.ToInt64(this.DataEntity["ChildSupplyOrgId_Id"]); }
                set { this.DataEntity["ChildSupplyOrgId_Id"] = value; }
            }

            public LocaleValue Description
            {
                // The as cast gives null for a missing value or one of another type.
                get { return this.DataEntity["Description"] as LocaleValue; }
                set { this.DataEntity["Description"] = value; }
            }

            public string DosageType
            {
                // Passed through as text.
                get { return Convert.ToString(this.DataEntity["DosageType"]); }
                set { this.DataEntity["DosageType"] = value; }
            }

            public bool IsGetScrap
            {
                // Null reads as false, and a nonzero number reads as true.
                get { return this.DataEntity["IsGetScrap"] == null ? default(bool) : Convert.ToBoolean(this.DataEntity["IsGetScrap"]); }
                set { this.DataEntity["IsGetScrap"] = value; }
            }

            public bool IsKeyItem
            {
                // Read the same way as IsGetScrap.
                get { return this.DataEntity["IsKeyItem"] == null ? default(bool) : Convert.ToBoolean(this.DataEntity["IsKeyItem"]); }
                set { this.DataEntity["IsKeyItem"] = value; }
            }

            public bool IsKitting
            {
                get { return this.DataEntity["IsKitting"] == null ? default(bool) : Convert.ToBoolean(this.DataEntity["IsKitting"]); }
                set { this.DataEntity["IsKitting"] = value; }
            }

            public long IssueOrgId_Id
            {
                // A missing issue org reads as 0.
                get { return this.DataEntity["IssueOrgId_Id"] == null ? default(long) : Convert.ToInt64(this.DataEntity["IssueOrgId_Id"]); }
                set { this.DataEntity["IssueOrgId_Id"] = value; }
            }

            public string IssueType
            {
                get { return Convert.ToString(this.DataEntity["IssueType"]); }
                set { this.DataEntity["IssueType"] = value; }
            }

            public string MTONo
            {
                // The row key MTONo differs in case from the head key MtoNo. Keys are passed
                // exactly as written.
                get { return Convert.ToString(this.DataEntity["MTONo"]); }
                set { this.DataEntity["MTONo"] = value; }
            }

            public long MaterialIdChild_Id
            {
                // A missing child material id reads as 0.
                get { return this.DataEntity["MaterialIdChild_Id"] == null ? default(long) : Convert.ToInt64(this.DataEntity["MaterialIdChild_Id"]); }
                set { this.DataEntity["MaterialIdChild_Id"] = value; }
            }

            public string MaterialType
            {
                get { return Convert.ToString(this.DataEntity["MaterialType"]); }
                set { this.DataEntity["MaterialType"] = value; }
            }

            public decimal MustQty
            {
                // A missing must-quantity reads as 0m. This key is separate from BaseMustQty.
                get { return this.DataEntity["MustQty"] == null ? default(decimal) : Convert.ToDecimal(this.DataEntity["MustQty"]); }
                set { this.DataEntity["MustQty"] = value; }
            }

            public decimal NeedQty
            {
                // No relation to MustQty is computed here. Each value is stored exactly as
                // written.
                get { return this.DataEntity["NeedQty"] == null ? default(decimal) : Convert.ToDecimal(this.DataEntity["NeedQty"]); }
                set { this.DataEntity["NeedQty"] = value; }
            }

            public string OverType
            {
                get { return Convert.ToString(this.DataEntity["OverType"]); }
                set { this.DataEntity["OverType"] = value; }
            }

            /// <summary>
            /// A missing owner id reads as 0.
            /// </summary>
            public long OwnerId_Id
            {
                get { return this.DataEntity["OwnerId_Id"] == null ? default(long) : Convert.ToInt64(this.DataEntity["OwnerId_Id"]); }
                set { this.DataEntity["OwnerId_Id"] = value; }
            }

            public string PositionNo
            {
                get { return Convert.ToString(this.DataEntity["PositionNo"]); }
                set { this.DataEntity["PositionNo"] = value; }
            }

            public long ReplaceGroup
            {
                // Read as long, not text. A missing group reads as 0.
                get { return this.DataEntity["ReplaceGroup"] == null ? default(long) : Convert.ToInt64(this.DataEntity["ReplaceGroup"]); }
                set { this.DataEntity["ReplaceGroup"] = value; }
            }

            public string ReplacePolicy
            {
                get { return Convert.ToString(this.DataEntity["ReplacePolicy"]); }
                set { this.DataEntity["ReplacePolicy"] = value; }
            }

            public long ReplacePriority
            {
                // A missing priority reads as 0.
                get { return this.DataEntity["ReplacePriority"] == null ? default(long) : Convert.ToInt64(this.DataEntity["ReplacePriority"]); }
                set { this.DataEntity["ReplacePriority"] = value; }
            }

            public string ReplaceType
            {
                get { return Convert.ToString(this.DataEntity["ReplaceType"]); }
                set { this.DataEntity["ReplaceType"] = value; }
            }

            public string ReserveType
            {
                get { return Convert.ToString(this.DataEntity["ReserveType"]); }
                set { this.DataEntity["ReserveType"] = value; }
            }

            public decimal STDQty
            {
                // The key is spelled STDQty and is separate from BaseStdQty.
                get { return this.DataEntity["STDQty"] == null ? default(decimal) : Convert.ToDecimal(this.DataEntity["STDQty"]); }
                set { this.DataEntity["STDQty"] = value; }
            }

            public decimal ScrapRate
            {
                // No range is enforced and the value is stored as given: a stored 5 reads as 5m
                // whatever scale the caller uses.
                get { return this.DataEntity["ScrapRate"] == null ? default(decimal) : Convert.ToDecimal(this.DataEntity["ScrapRate"]); }
                set { this.DataEntity["ScrapRate"] = value; }
            }

            public long SrcTransLocId_Id
            {
                get { return this.DataEntity["SrcTransLocId_Id"] == null ? default(long) : Convert.ToInt64(this.DataEntity["SrcTransLocId_Id"]); }
                set { this.DataEntity["SrcTransLocId_Id"] = value; }
            }

            public long SrcTransOrgId_Id
            {
                get { return this.DataEntity["SrcTransOrgId_Id"] == null ? default(long) : Convert.ToInt64(this.DataEntity["SrcTransOrgId_Id"]); }
                set { this.DataEntity["SrcTransOrgId_Id"] = value; }
            }

            public long SrcTransStockId_Id
            {
                get { return this.DataEntity["SrcTransStockId_Id"] == null ? default(long) : Convert.ToInt64(this.DataEntity["SrcTransStockId_Id"]); }
                set { this.DataEntity["SrcTransStockId_Id"] = value; }
            }

            public long StockId_Id
            {
                // A missing stock id reads as 0.
                get { return this.DataEntity["StockId_Id"] == null ? default(long) : Convert.ToInt64(this.DataEntity["StockId_Id"]); }
                set { this.DataEntity["StockId_Id"] = value; }
            }

            public long StockLocId_Id
            {
                get { return this.DataEntity["StockLocId_Id"] == null ? default(long) : Convert.ToInt64(this.DataEntity["StockLocId_Id"]); }
                set { this.DataEntity["StockLocId_Id"] = value; }
            }

            public decimal UseRate
            {
                // Stored and read unchanged, with no range check.
                get { return this.DataEntity["UseRate"] == null ? default(decimal) : Convert.ToDecimal(this.DataEntity["UseRate"]); }
                set { this.DataEntity["UseRate"] = value; }
            }

            public long ExtendControl
            {
                // Read as long. A missing value reads as 0.
                get { return this.DataEntity["ExtendControl"] == null ? default(long) : Convert.ToInt64(this.DataEntity["ExtendControl"]); }
                set { this.DataEntity["ExtendControl"] = value; }
            }

            public int Seq
            {
                // Only null maps to 0 here. Convert.ToInt32 throws OverflowException for values
                // outside the int range.
                get { return this.DataEntity["Seq"] == null ? default(int) : Convert.ToInt32(this.DataEntity["Seq"]); }
                set { this.DataEntity["Seq"] = value; }
            }


     public long AuxPropIdChild_Id
     {
         // From here on, the row getters also map DBNull to 0.
         get { return this.DataEntity["AuxPropIdChild_Id"] == null || this.DataEntity["AuxPropIdChild_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["AuxPropIdChild_Id"]); }
         set { this.DataEntity["AuxPropIdChild_Id"] = value; }
     }

     public decimal FixScrap
     {
         // A separate key from BaseFixScrapQTY, and nothing keeps the two in step.
         get { return this.DataEntity["FixScrap"] == null || this.DataEntity["FixScrap"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["FixScrap"]); }
         set { this.DataEntity["FixScrap"] = value; }
     }

     public long Id
     {
         // Unlike the head's Id getter, this one also maps DBNull to 0.
         get { return this.DataEntity["Id"] == null || this.DataEntity["Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["Id"]); }
         set { this.DataEntity["Id"] = value; }
     }

     public decimal OffSetTime
     {
         // Read together with OffSetTimeType, which is kept as text. A missing offset reads as 0m.
         get { return this.DataEntity["OffSetTime"] == null || this.DataEntity["OffSetTime"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["OffSetTime"]); }
         set { this.DataEntity["OffSetTime"] = value; }
     }

     public string OffSetTimeType
     {
         get { return Convert.ToString(this.DataEntity["OffSetTimeType"]); }
         set { this.DataEntity["OffSetTimeType"] = value; }
     }

     public long OperId
     {
         // The key is OperId, with no _Id suffix. A missing value reads as 0.
         get { return this.DataEntity["OperId"] == null || this.DataEntity["OperId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["OperId"]); }
         set { this.DataEntity["OperId"] = value; }
     }

     public string OptQueue
     {
         get { return Convert.ToString(this.DataEntity["OptQueue"]); }
         set { this.DataEntity["OptQueue"] = value; }
     }

     public string OwnerTypeId
     {
         // This is the row's own key, separate from the head's OwnerTypeId.
         get { return Convert.ToString(this.DataEntity["OwnerTypeId"]); }
         set { this.DataEntity["OwnerTypeId"] = value; }
     }

     public long Priority
     {
         get { return this.DataEntity["Priority"] == null || this.DataEntity["Priority"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["Priority"]); }
         set { this.DataEntity["Priority"] = value; }
     }

     public long ProcessId_Id
     {
         get { return this.DataEntity["ProcessId_Id"] == null || this.DataEntity["ProcessId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["ProcessId_Id"]); }
         set { this.DataEntity["ProcessId_Id"] = value; }
     }

     public string ProjectNo
     {
         // The row's project number is kept apart from the head's ProjectNo.
         get { return Convert.ToString(this.DataEntity["ProjectNo"]); }
         set { this.DataEntity["ProjectNo"] = value; }
     }

     public long SMId_Id
     {
         // A missing value reads as 0.
         get { return this.DataEntity["SMId_Id"] == null || this.DataEntity["SMId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SMId_Id"]); }
         set { this.DataEntity["SMId_Id"] = value; }
     }

     public long SupplyGroup
     {
         // Read as long, and a missing value reads as 0.
         get { return this.DataEntity["SupplyGroup"] == null || this.DataEntity["SupplyGroup"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyGroup"]); }
         set { this.DataEntity["SupplyGroup"] = value; }
     }

     public long WorkCalId_Id
     {
         get { return this.DataEntity["WorkCalId_Id"] == null || this.DataEntity["WorkCalId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["WorkCalId_Id"]); }
         set { this.DataEntity["WorkCalId_Id"] = value; }
     }
        }

     /// <summary>
     /// PLBOMENTRY closes just above, so this property and the ones after it belong to the head
     /// view, whatever their indentation.
     /// </summary>
     public decimal BaseDemandQty
     {
         get { return this.DataEntity["BaseDemandQty"] == null || this.DataEntity["BaseDemandQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseDemandQty"]); }
         set { this.DataEntity["BaseDemandQty"] = value; }
     }

     /// <summary>
     /// A separate key from OrderQty, and nothing here converts between them.
     /// </summary>
     public decimal BaseOrderQty
     {
         get { return this.DataEntity["BaseOrderQty"] == null || this.DataEntity["BaseOrderQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseOrderQty"]); }
         set { this.DataEntity["BaseOrderQty"] = value; }
     }

     /// <summary>
     /// A separate key from SugQty.
     /// </summary>
     public decimal BaseSugQty
     {
         get { return this.DataEntity["BaseSugQty"] == null || this.DataEntity["BaseSugQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseSugQty"]); }
         set { this.DataEntity["BaseSugQty"] = value; }
     }

     public string ComputeId
     {
         // Passed through as text.
         get { return Convert.ToString(this.DataEntity["ComputeId"]); }
         set { this.DataEntity["ComputeId"] = value; }
     }

     public string ComputerNo
     {
         get { return Convert.ToString(this.DataEntity["ComputerNo"]); }
         set { this.DataEntity["ComputerNo"] = value; }
     }

     public DateTime CreateDate
     {
         // Non-nullable, so a missing value reads as DateTime.MinValue, unlike ModifyDate below,
         // which reads as null.
         get { return this.DataEntity["CreateDate"] == null || this.DataEntity["CreateDate"] is DBNull ? default(DateTime) : Convert.ToDateTime(this.DataEntity["CreateDate"]); }
         set { this.DataEntity["CreateDate"] = value; }
     }

     public long CreatorId_Id
     {
         get { return this.DataEntity["CreatorId_Id"] == null || this.DataEntity["CreatorId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["CreatorId_Id"]); }
         set { this.DataEntity["CreatorId_Id"] = value; }
     }

     public DateTime? DemandDate
     {
         // A missing demand date stays null.
         get { return this.DataEntity["DemandDate"] == null || this.DataEntity["DemandDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["DemandDate"]); }
         set { this.DataEntity["DemandDate"] = value; }
     }

     public decimal DemandQty
     {
         // A missing demand quantity reads as 0m. This key is separate from BaseDemandQty.
         get { return this.DataEntity["DemandQty"] == null || this.DataEntity["DemandQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["DemandQty"]); }
         set { this.DataEntity["DemandQty"] = value; }
     }

     public string DemandType
     {
         get { return Convert.ToString(this.DataEntity["DemandType"]); }
         set { this.DataEntity["DemandType"] = value; }
     }

     public string FBillTypeID_Id
     {
         // The bill type id is read as text, not as a number.
         get { return Convert.ToString(this.DataEntity["FBillTypeID_Id"]); }
         set { this.DataEntity["FBillTypeID_Id"] = value; }
     }

     public long InStockOrgId_Id
     {
         // A missing in-stock org reads as 0.
         get { return this.DataEntity["InStockOrgId_Id"] == null || this.DataEntity["InStockOrgId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["InStockOrgId_Id"]); }
         set { this.DataEntity["InStockOrgId_Id"] = value; }
     }

     public long MaterialId_Id
     {
         get { return this.DataEntity["MaterialId_Id"] == null || this.DataEntity["MaterialId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["MaterialId_Id"]); }
         set { this.DataEntity["MaterialId_Id"] = value; }
     }

     public long ModifierId_Id
     {
         get { return this.DataEntity["ModifierId_Id"] == null || this.DataEntity["ModifierId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["ModifierId_Id"]); }
         set { this.DataEntity["ModifierId_Id"] = value; }
     }

     public DateTime? ModifyDate
     {
         // Nullable here, unlike MrpLogView.ModifyDate, which reads a missing value as
         // DateTime.MinValue.
         get { return this.DataEntity["ModifyDate"] == null || this.DataEntity["ModifyDate"] is System.DBNull ? (System.DateTime?)null : System.Convert.ToDateTime(this.DataEntity["ModifyDate"]); }
         set { this.DataEntity["ModifyDate"] = value; }
     }

     public string OwnerTypeId
     {
         // This is the head's owner type. BOM rows carry their own key of the same name.
         get { return Convert.ToString(this.DataEntity["OwnerTypeId"]); }
         set { this.DataEntity["OwnerTypeId"] = value; }
     }

     public DynamicObjectViewCollection<PLSubHead> PLSubHeadList
     {
         // Each read builds a new wrapper. When no PLSubHead collection exists, the empty fallback
         // is not stored back into the data object.
         get { return new DynamicObjectViewCollection<PLSubHead>((this.DataEntity["PLSubHead"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
     }

     public string ProjectNo
     {
         get { return Convert.ToString(this.DataEntity["ProjectNo"]); }
         set { this.DataEntity["ProjectNo"] = value; }
     }

     public long SaleOrderEntryId
     {
         // A missing entry id reads as 0.
         get { return this.DataEntity["SaleOrderEntryId"] == null || this.DataEntity["SaleOrderEntryId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SaleOrderEntryId"]); }
         set { this.DataEntity["SaleOrderEntryId"] = value; }
     }

     public int SaleOrderEntrySeq
     {
         // Convert.ToInt32 throws OverflowException for a stored value outside the int range.
         get { return this.DataEntity["SaleOrderEntrySeq"] == null || this.DataEntity["SaleOrderEntrySeq"] is DBNull ? default(int) : Convert.ToInt32(this.DataEntity["SaleOrderEntrySeq"]); }
         set { this.DataEntity["SaleOrderEntrySeq"] = value; }
     }

     public long SaleOrderId
     {
         // A missing sale order id reads as 0.
         get { return this.DataEntity["SaleOrderId"] == null || this.DataEntity["SaleOrderId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SaleOrderId"]); }
         set { this.DataEntity["SaleOrderId"] = value; }
     }

     public string SaleOrderNo
     {
         // Kept as text apart from SaleOrderId, and nothing keeps the two in step.
         get { return Convert.ToString(this.DataEntity["SaleOrderNo"]); }
         set { this.DataEntity["SaleOrderNo"] = value; }
     }

     public long SupplierId_Id
     {
         // A missing supplier id reads as 0.
         get { return this.DataEntity["SupplierId_Id"] == null || this.DataEntity["SupplierId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplierId_Id"]); }
         set { this.DataEntity["SupplierId_Id"] = value; }
     }

     /// <summary>
     /// Wraps one row of the head's PLSubHead collection, with conversions declared in both
     /// directions.
     /// </summary>
     public class PLSubHead : DynamicObjectView
     {
         // Members 078 reads (types from their names)
         public long Id
         {
             // A missing id reads as 0.
             get { return this.DataEntity["Id"] == null || this.DataEntity["Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["Id"]); }
             set { this.DataEntity["Id"] = value; }
         }

         public string ReleaseBillType_Id
         {
             // The bill type id is read as text.
             get { return System.Convert.ToString(this.DataEntity["ReleaseBillType_Id"]); }
             set { this.DataEntity["ReleaseBillType_Id"] = value; }
         }

         /// <summary>
         /// Builds a view over one sub-head row.
         /// </summary>
         public PLSubHead(DynamicObject obj) : base(obj) { }

         public static implicit operator PLSubHead(DynamicObject obj)
         {
             return obj == null ? null : new PLSubHead(obj);
         }

         public static implicit operator DynamicObject(PLSubHead view)
         {
             return view == null ? null : view.DataEntity;
         }

         public decimal BaseYieldQty
         {
             // A missing value reads as 0m. Nothing here derives it from YieldRate.
             get { return this.DataEntity["BaseYieldQty"] == null || this.DataEntity["BaseYieldQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseYieldQty"]); }
             set { this.DataEntity["BaseYieldQty"] = value; }
         }

         public string MrpNote
         {
             // Passed through as text.
             get { return Convert.ToString(this.DataEntity["MrpNote"]); }
             set { this.DataEntity["MrpNote"] = value; }
         }

         public decimal YieldRate
         {
             // Stored as given with no range check, and no yield quantity is computed from it
             // here.
             get { return this.DataEntity["YieldRate"] == null || this.DataEntity["YieldRate"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["YieldRate"]); }
             set { this.DataEntity["YieldRate"] = value; }
         }

     }
    }
}
