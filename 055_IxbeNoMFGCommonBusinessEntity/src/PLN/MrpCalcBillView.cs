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
        // Members 078 reads (types from their names)
        public DynamicObjectViewCollection<ExceptionData> ExceptionDataList
        {
            // Each read wraps the ExceptionData rows in a new view. When the entity holds no such
            // collection, a new empty collection whose parent is this entity is wrapped instead.
            // That collection is not assigned to the property here, so rows added through it are
            // not seen by the next read.
            get { return new DynamicObjectViewCollection<ExceptionData>((this.DataEntity["ExceptionData"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
        }

        /// <summary>
        /// Same pattern as ExceptionDataList for the MaterialData rows, which are exposed as plain
        /// DynamicObjectView because no typed view is declared for them.
        /// </summary>
        public DynamicObjectViewCollection<DynamicObjectView> MaterialDataList
        {
            get { return new DynamicObjectViewCollection<DynamicObjectView>((this.DataEntity["MaterialData"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
        }

        /// <summary>
        /// Same pattern for the MrpProgressData rows. It follows the same fallback rule, so writes
        /// go into the stored collection only when one exists.
        /// </summary>
        public DynamicObjectViewCollection<DynamicObjectView> MrpProgressDataList
        {
            get { return new DynamicObjectViewCollection<DynamicObjectView>((this.DataEntity["MrpProgressData"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
        }

        /// <summary>
        /// Every property below reads and writes DataEntity by the exact property name, so a
        /// renamed metadata property silently reads as the default.
        /// </summary>
        public MrpCalcBillView(DynamicObject obj) : base(obj) { }

        /// <summary>
        /// A null object converts to a null view rather than to a view over null, so callers can
        /// assign a possibly missing DynamicObject directly and test the result for null.
        /// </summary>
        public static implicit operator MrpCalcBillView(DynamicObject obj)
        {
            return obj == null ? null : new MrpCalcBillView(obj);
        }

        /// <summary>
        /// An adjustment row of an MRP exception (MrpAdjustData).
        /// </summary>
        public class MrpAdjustData : DynamicObjectView
        {
            // Members 078 reads (types from their names)
            public string Id
            {
                // Convert.ToString returns an empty string for null, so the string properties of
                // these views never return null, even for an unset Id.
                get { return System.Convert.ToString(this.DataEntity["Id"]); }
                set { this.DataEntity["Id"] = value; }
            }

            public MrpAdjustData(DynamicObject obj) : base(obj) { }

            /// <summary>
            /// Converts back to the wrapped object, so an adjustment view can be passed where a
            /// DynamicObject is expected. A null view gives null.
            /// </summary>
            public static implicit operator DynamicObject(MrpAdjustData view) // 079 MrpAdjustUtil.cs:603
            {
                return view == null ? null : view.DataEntity;
            }

            /// <summary>
            /// Together with the operator above, this lets adjustment rows move between the typed
            /// view and the raw object in both directions.
            /// </summary>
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
                // Both null and DBNull read as a null date. Setting null stores null, because a
                // null DateTime? boxes to null.
                get { return this.DataEntity["AdjDatetime"] == null || this.DataEntity["AdjDatetime"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["AdjDatetime"]); }
                set { this.DataEntity["AdjDatetime"] = value; }
            }

            public decimal BaseAdjQty
            {
                // A null quantity reads as 0. Any other value goes through Convert.ToDecimal.
                get { return this.DataEntity["BaseAdjQty"] == null ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseAdjQty"]); }
                set { this.DataEntity["BaseAdjQty"] = value; }
            }

            public long AdjDays
            {
                // Null or DBNull reads as 0. Other values go through Convert.ToInt64, so a stored
                // text value that is not a number throws when read.
                get { return this.DataEntity["AdjDays"] == null || this.DataEntity["AdjDays"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["AdjDays"]); }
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


     /// <summary>
     /// The long id properties read 0 for both null and DBNull, so a reader cannot tell a missing
     /// value from a stored 0.
     /// </summary>
     public long AuxPropId
     {
         get { return this.DataEntity["AuxPropId"] == null || this.DataEntity["AuxPropId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["AuxPropId"]); }
         set { this.DataEntity["AuxPropId"] = value; }
     }

     public long BaseUnitId
     {
         get { return this.DataEntity["BaseUnitId"] == null || this.DataEntity["BaseUnitId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BaseUnitId"]); }
         set { this.DataEntity["BaseUnitId"] = value; }
     }

     public long BomId
     {
         get { return this.DataEntity["BomId"] == null || this.DataEntity["BomId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BomId"]); }
         set { this.DataEntity["BomId"] = value; }
     }

     /// <summary>
     /// ComputeId is kept as a string, unlike the long id properties, so it is read and written as
     /// text.
     /// </summary>
     public string ComputeId
     {
         get { return Convert.ToString(this.DataEntity["ComputeId"]); }
         set { this.DataEntity["ComputeId"] = value; }
     }

     public long MaterialId
     {
         get { return this.DataEntity["MaterialId"] == null || this.DataEntity["MaterialId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["MaterialId"]); }
         set { this.DataEntity["MaterialId"] = value; }
     }

     public string MtoNo
     {
         get { return Convert.ToString(this.DataEntity["MtoNo"]); }
         set { this.DataEntity["MtoNo"] = value; }
     }

     public string RelationBillNo
     {
         get { return Convert.ToString(this.DataEntity["RelationBillNo"]); }
         set { this.DataEntity["RelationBillNo"] = value; }
     }

     public string RelationEntryId
     {
         get { return Convert.ToString(this.DataEntity["RelationEntryId"]); }
         set { this.DataEntity["RelationEntryId"] = value; }
     }

     public string RelationFormId
     {
         get { return Convert.ToString(this.DataEntity["RelationFormId"]); }
         set { this.DataEntity["RelationFormId"] = value; }
     }

     public string RelationInterId
     {
         get { return Convert.ToString(this.DataEntity["RelationInterId"]); }
         set { this.DataEntity["RelationInterId"] = value; }
     }

     /// <summary>
     /// Same null handling as AdjStartDate: an unset start date reads as null, not as a minimum
     /// date.
     /// </summary>
     public DateTime? StartDate
     {
         get { return this.DataEntity["StartDate"] == null || this.DataEntity["StartDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["StartDate"]); }
         set { this.DataEntity["StartDate"] = value; }
     }

     /// <summary>
     /// Key and property keep the _Id suffix exactly as written, and the value follows the long id
     /// rule above.
     /// </summary>
     public long SupplyOrgId_Id
     {
         get { return this.DataEntity["SupplyOrgId_Id"] == null || this.DataEntity["SupplyOrgId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyOrgId_Id"]); }
         set { this.DataEntity["SupplyOrgId_Id"] = value; }
     }
        }

        /// <summary>
        /// An exception row of the MRP calculation (ExceptionData).
        /// </summary>
        public class ExceptionData : DynamicObjectView
        {
            // Members 078 reads (types from their names)
            public string Id
            {
                get { return System.Convert.ToString(this.DataEntity["Id"]); }
                set { this.DataEntity["Id"] = value; }
            }

            /// <summary>
            /// Exception rows can only be built from a DynamicObject. No conversion back is
            /// declared, so callers use DataEntity where the raw object is needed.
            /// </summary>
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


            // a live list over the rows (079 MrpAdjustUtil and 078 MrpAdjustService remove rows through it)
            public DynamicObjectViewCollection<MrpAdjustData> MrpAdjustDataList
            {
                get
                {
                    // When the property is absent, an empty collection with no parent is wrapped,
                    // unlike the bill-level lists, which pass this entity as parent. Removals
                    // through the view then change nothing stored on the entity.
                    DynamicObjectCollection rows = this.DataEntity["MrpAdjustData"] as DynamicObjectCollection;
                    return new DynamicObjectViewCollection<MrpAdjustData>(rows ?? new DynamicObjectCollection(null));
                }
            }

     public long AuxPropId
     {
         get { return this.DataEntity["AuxPropId"] == null || this.DataEntity["AuxPropId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["AuxPropId"]); }
         set { this.DataEntity["AuxPropId"] = value; }
     }

     /// <summary>
     /// Null or DBNull reads as 0. Any other value goes through Convert.ToDecimal.
     /// </summary>
     public decimal BaseBillQty
     {
         get { return this.DataEntity["BaseBillQty"] == null || this.DataEntity["BaseBillQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseBillQty"]); }
         set { this.DataEntity["BaseBillQty"] = value; }
     }

     public long BaseUnitId
     {
         get { return this.DataEntity["BaseUnitId"] == null || this.DataEntity["BaseUnitId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BaseUnitId"]); }
         set { this.DataEntity["BaseUnitId"] = value; }
     }

     public long BomId
     {
         get { return this.DataEntity["BomId"] == null || this.DataEntity["BomId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BomId"]); }
         set { this.DataEntity["BomId"] = value; }
     }

     public string ComputeId
     {
         get { return Convert.ToString(this.DataEntity["ComputeId"]); }
         set { this.DataEntity["ComputeId"] = value; }
     }

     /// <summary>
     /// Null or DBNull reads as 0, which is also what a new row without this value shows.
     /// </summary>
     public long ERelationEntrySeq
     {
         get { return this.DataEntity["ERelationEntrySeq"] == null || this.DataEntity["ERelationEntrySeq"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["ERelationEntrySeq"]); }
         set { this.DataEntity["ERelationEntrySeq"] = value; }
     }

     public long ExceptionGroup
     {
         get { return this.DataEntity["ExceptionGroup"] == null || this.DataEntity["ExceptionGroup"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["ExceptionGroup"]); }
         set { this.DataEntity["ExceptionGroup"] = value; }
     }

     /// <summary>
     /// The key is MTONO in upper case here, while the adjustment row uses MtoNo. Each view reads
     /// its own key exactly as written.
     /// </summary>
     public string MTONO
     {
         get { return Convert.ToString(this.DataEntity["MTONO"]); }
         set { this.DataEntity["MTONO"] = value; }
     }

     public long MaterialId
     {
         get { return this.DataEntity["MaterialId"] == null || this.DataEntity["MaterialId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["MaterialId"]); }
         set { this.DataEntity["MaterialId"] = value; }
     }

     public long OrgId
     {
         get { return this.DataEntity["OrgId"] == null || this.DataEntity["OrgId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["OrgId"]); }
         set { this.DataEntity["OrgId"] = value; }
     }

     public string RelationBillNo
     {
         get { return Convert.ToString(this.DataEntity["RelationBillNo"]); }
         set { this.DataEntity["RelationBillNo"] = value; }
     }

     public string RelationEntryId
     {
         get { return Convert.ToString(this.DataEntity["RelationEntryId"]); }
         set { this.DataEntity["RelationEntryId"] = value; }
     }

     /// <summary>
     /// The exception row stores RelationFormId_Id, while the adjustment row stores RelationFormId.
     /// The values are not shared between the two views by name.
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
        }

     /// <summary>
     /// ComputeDate is not nullable, so null or DBNull reads as default(DateTime), that is
     /// DateTime.MinValue. StartDate below reads as null instead.
     /// </summary>
     public DateTime ComputeDate
     {
         get { return this.DataEntity["ComputeDate"] == null || this.DataEntity["ComputeDate"] is DBNull ? default(DateTime) : Convert.ToDateTime(this.DataEntity["ComputeDate"]); }
         set { this.DataEntity["ComputeDate"] = value; }
     }

     public string Description
     {
         get { return Convert.ToString(this.DataEntity["Description"]); }
         set { this.DataEntity["Description"] = value; }
     }

     /// <summary>
     /// Null or DBNull reads as 0, following the same long id rule as the row views.
     /// </summary>
     public long MrpModelId_Id
     {
         get { return this.DataEntity["MrpModelId_Id"] == null || this.DataEntity["MrpModelId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["MrpModelId_Id"]); }
         set { this.DataEntity["MrpModelId_Id"] = value; }
     }

     public DateTime? StartDate
     {
         get { return this.DataEntity["StartDate"] == null || this.DataEntity["StartDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["StartDate"]); }
         set { this.DataEntity["StartDate"] = value; }
     }

     public string Status
     {
         get { return Convert.ToString(this.DataEntity["Status"]); }
         set { this.DataEntity["Status"] = value; }
     }

     /// <summary>
     /// Declared inside MrpCalcBillView, so it is referred to as MrpCalcBillView.DemandEntity_Src.
     /// Like MrpAdjustData, it converts both ways, and null maps to null.
     /// </summary>
     public class DemandEntity_Src : DynamicObjectView
     {
         public DemandEntity_Src(DynamicObject obj) : base(obj) { }

         public static implicit operator DemandEntity_Src(DynamicObject obj)
         {
             return obj == null ? null : new DemandEntity_Src(obj);
         }

         public static implicit operator DynamicObject(DemandEntity_Src view)
         {
             return view == null ? null : view.DataEntity;
         }

         /// <summary>
         /// The key is all upper case, unlike the other DemandSrc keys, and it must match the
         /// stored property name exactly.
         /// </summary>
         public string DEMANDSRCBILLNO
         {
             get { return Convert.ToString(this.DataEntity["DEMANDSRCBILLNO"]); }
             set { this.DataEntity["DEMANDSRCBILLNO"] = value; }
         }

         public string DemandSrcEntryId
         {
             get { return Convert.ToString(this.DataEntity["DemandSrcEntryId"]); }
             set { this.DataEntity["DemandSrcEntryId"] = value; }
         }

         public string DemandSrcFormId
         {
             get { return Convert.ToString(this.DataEntity["DemandSrcFormId"]); }
             set { this.DataEntity["DemandSrcFormId"] = value; }
         }

         public string DemandSrcInterId
         {
             get { return Convert.ToString(this.DataEntity["DemandSrcInterId"]); }
             set { this.DataEntity["DemandSrcInterId"] = value; }
         }

         public string Id
         {
             get { return Convert.ToString(this.DataEntity["Id"]); }
             set { this.DataEntity["Id"] = value; }
         }

         /// <summary>
         /// Null or DBNull reads as 0. Any other value goes through Convert.ToDecimal.
         /// </summary>
         public decimal LinkQty
         {
             get { return this.DataEntity["LinkQty"] == null || this.DataEntity["LinkQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["LinkQty"]); }
             set { this.DataEntity["LinkQty"] = value; }
         }

     }
    }
}
