// The views below read and write the named properties of a bill's data object (the ORM names are the
// view's property names, as the bill metadata's property names: "PLBOMENTRY", "PPBomEntry",
// "MrpAdjustData", "ExceptionType", "AdjType", "RLEntryPkId" appear so in the callers).
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel
{
    /// <summary>
    /// An MRP business model (MRP_BUSINESSMODEL).
    /// </summary>
    public class MrpModelView : DynamicObjectView
    {
        /// <summary>
        /// Wraps a business model object. The two conversions below move between this view and the
        /// raw DynamicObject, mapping null to null both ways.
        /// </summary>
        public MrpModelView(DynamicObject obj) : base(obj) { }

        public static implicit operator DynamicObject(MrpModelView view) // 079 MrpModelUtil.cs:136
        {
            return view == null ? null : view.DataEntity;
        }

        public static implicit operator MrpModelView(DynamicObject obj)
        {
            return obj == null ? null : new MrpModelView(obj);
        }

        public long Id
        {
            // A null Id reads as 0; any other value goes through Convert.ToInt64.
            get { return this.DataEntity["Id"] == null ? default(long) : Convert.ToInt64(this.DataEntity["Id"]); }
            set { this.DataEntity["Id"] = value; }
        }

        public string Number
        {
            get { return Convert.ToString(this.DataEntity["Number"]); }
            set { this.DataEntity["Number"] = value; }
        }


     /// <summary>
     /// Builds a new view collection on every read. When the entity holds no MrpModelEntry
     /// collection, it wraps a fresh empty collection parented to this entity. That collection is
     /// not stored back in the property, so an absent entry list simply reads as empty.
     /// </summary>
     public DynamicObjectViewCollection<MrpModelEntry> MrpModelEntryList
     {
         get { return new DynamicObjectViewCollection<MrpModelEntry>((this.DataEntity["MrpModelEntry"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
     }

     public string MrpPlugIn
     {
         get { return Convert.ToString(this.DataEntity["MrpPlugIn"]); }
         set { this.DataEntity["MrpPlugIn"] = value; }
     }

     /// <summary>
     /// One row of the model's entry list, pairing a logic unit reference with its order value.
     /// </summary>
     public class MrpModelEntry : DynamicObjectView
     {
         public MrpModelEntry(DynamicObject obj) : base(obj) { }

         public static implicit operator MrpModelEntry(DynamicObject obj)
         {
             return obj == null ? null : new MrpModelEntry(obj);
         }

         public static implicit operator DynamicObject(MrpModelEntry view)
         {
             return view == null ? null : view.DataEntity;
         }

         public MrpLogicView LogicUnitId
         {
             // Wraps the referenced logic unit in a new MrpLogicView on every read. Anything that
             // is not a DynamicObject, null included, reads as null.
             get { DynamicObject o = this.DataEntity["LogicUnitId"] as DynamicObject; return o == null ? null : new MrpLogicView(o); }
             // Stores the view's underlying object, or null. This setter writes only LogicUnitId
             // and leaves LogicUnitId_Id as it was.
             set { this.DataEntity["LogicUnitId"] = value == null ? null : value.DataEntity; }
         }

         public long LogicUnitId_Id
         {
             // Both null and DBNull read as 0, so a row with no logic unit key gives 0 instead of
             // failing in Convert.ToInt64.
             get { return this.DataEntity["LogicUnitId_Id"] == null || this.DataEntity["LogicUnitId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["LogicUnitId_Id"]); }
             set { this.DataEntity["LogicUnitId_Id"] = value; }
         }

         /// <summary>The row's sequence number (079 MrpModelUtil runs the rows in its ascending order).</summary>
         public int Order
         {
             // Both null and DBNull read as 0, so a row with no stored value counts as order 0.
             get { return this.DataEntity["Order"] == null || this.DataEntity["Order"] is DBNull ? default(int) : Convert.ToInt32(this.DataEntity["Order"]); }
             set { this.DataEntity["Order"] = value; }
         }

     }
    }

    /// <summary>
    /// An MRP logic unit (MRP_LOGICUNIT).
    /// </summary>
    public partial class MrpLogicView : DynamicObjectView
    {
        /// <summary>
        /// Only the conversion from DynamicObject is declared for this view; a null object gives a
        /// null view.
        /// </summary>
        public MrpLogicView(DynamicObject obj) : base(obj) { }

        public static implicit operator MrpLogicView(DynamicObject obj)
        {
            return obj == null ? null : new MrpLogicView(obj);
        }

        public long Id
        {
            get { return this.DataEntity["Id"] == null ? default(long) : Convert.ToInt64(this.DataEntity["Id"]); }
            set { this.DataEntity["Id"] = value; }
        }

        public string Number
        {
            get { return Convert.ToString(this.DataEntity["Number"]); }
            set { this.DataEntity["Number"] = value; }
        }

    }

    /// <summary>
    /// An MRP data policy (MRP_DATAPOLICY).
    /// </summary>
    public partial class MrpPolicyView : DynamicObjectView
    {
        /// <summary>
        /// The conversion back to DynamicObject and the LinkEntity row type are declared in the
        /// other part of this partial class.
        /// </summary>
        public MrpPolicyView(DynamicObject obj) : base(obj) { }

        public static implicit operator MrpPolicyView(DynamicObject obj)
        {
            return obj == null ? null : new MrpPolicyView(obj);
        }

        public long Id
        {
            get { return this.DataEntity["Id"] == null ? default(long) : Convert.ToInt64(this.DataEntity["Id"]); }
            set { this.DataEntity["Id"] = value; }
        }

        public string Number
        {
            get { return Convert.ToString(this.DataEntity["Number"]); }
            set { this.DataEntity["Number"] = value; }
        }


     public string DstControlEntity
     {
         get { return Convert.ToString(this.DataEntity["DstControlEntity"]); }
         set { this.DataEntity["DstControlEntity"] = value; }
     }

     /// <summary>
     /// The filter is held as a plain string; a null stored value reads as an empty string.
     /// </summary>
     public string DstFilter
     {
         get { return Convert.ToString(this.DataEntity["DstFilter"]); }
         set { this.DataEntity["DstFilter"] = value; }
     }

     /// <summary>
     /// DstFormId_Id and SrcFormId_Id are read and written as strings, unlike the long Id.
     /// </summary>
     public string DstFormId_Id
     {
         get { return Convert.ToString(this.DataEntity["DstFormId_Id"]); }
         set { this.DataEntity["DstFormId_Id"] = value; }
     }

     public DynamicObjectViewCollection<LinkEntity> LinkEntityList
     {
         // Follows the same pattern as MrpModelEntryList: a new wrapper over
         // MrpPolicyView.LinkEntity rows on each read, and an empty, unstored collection when
         // LinkEntity is absent.
         get { return new DynamicObjectViewCollection<LinkEntity>((this.DataEntity["LinkEntity"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
     }

     public string SrcControlEntity
     {
         get { return Convert.ToString(this.DataEntity["SrcControlEntity"]); }
         set { this.DataEntity["SrcControlEntity"] = value; }
     }

     public string SrcFormId_Id
     {
         get { return Convert.ToString(this.DataEntity["SrcFormId_Id"]); }
         set { this.DataEntity["SrcFormId_Id"] = value; }
     }
    }
}
