// Written for 055 from 078's reads: views of forms 078 names that stand in 055 under no other name.
// Each view reads and writes the named properties of the form's data object; only the members 078 reads are here.
using System;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.Common.BusinessEntity.PLN
{
    /// <summary>The planned-order split form (078 PlanOrder SplitService.cs builds and reads it).</summary>
    public class PlanOrderSplitView : DynamicObjectView
    {
        /// <summary>
        /// Builds a view over the split form's data object. Every property below reads and writes
        /// that object by key, and the view holds no state of its own.
        /// </summary>
        public PlanOrderSplitView(DynamicObject obj) : base(obj) { }

        /// <summary>
        /// Lets a DynamicObject be used wherever a PlanOrderSplitView is expected. A null object
        /// gives a null view rather than a view over null, so the result can be tested for null.
        /// </summary>
        public static implicit operator PlanOrderSplitView(DynamicObject obj)
        {
            return obj == null ? null : new PlanOrderSplitView(obj);
        }

        /// <summary>
        /// Hands back the wrapped DataEntity so a view can go straight to APIs that take
        /// DynamicObject. A null view converts to null.
        /// </summary>
        public static implicit operator DynamicObject(PlanOrderSplitView view)
        {
            return view == null ? null : view.DataEntity;
        }

        public long MaterialId_Id
        {
            // A null or DBNull value reads as 0, so an unset material looks the same as id 0. Any
            // other value goes through Convert.ToInt64; for example, a stored int 1001 reads as
            // 1001L.
            get { return this.DataEntity["MaterialId_Id"] == null || this.DataEntity["MaterialId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["MaterialId_Id"]); }
            set { this.DataEntity["MaterialId_Id"] = value; }
        }

        public long FUnitID_Id
        {
            // Uses the same rule as MaterialId_Id: null or DBNull reads as 0, and anything else
            // goes through Convert.ToInt64.
            get { return this.DataEntity["FUnitID_Id"] == null || this.DataEntity["FUnitID_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["FUnitID_Id"]); }
            set { this.DataEntity["FUnitID_Id"] = value; }
        }

        public string PlanOrderNo
        {
            // Convert.ToString turns a missing value into an empty string and reads DBNull as
            // empty too, so this getter never returns null.
            get { return System.Convert.ToString(this.DataEntity["PlanOrderNo"]); }
            set { this.DataEntity["PlanOrderNo"] = value; }
        }

        public DateTime? FirmFinishDate
        {
            // Unlike the id and quantity getters, a missing finish date stays null rather than
            // falling back to a default. Callers must check HasValue before using it.
            get { return this.DataEntity["FirmFinishDate"] == null || this.DataEntity["FirmFinishDate"] is System.DBNull ? (DateTime?)null : System.Convert.ToDateTime(this.DataEntity["FirmFinishDate"]); }
            // Writing null stores null, which the getter reads back as null.
            set { this.DataEntity["FirmFinishDate"] = value; }
        }

        public DateTime? FirmStartDate
        {
            // Read the same way as FirmFinishDate. The view does not check that the start comes
            // before the finish.
            get { return this.DataEntity["FirmStartDate"] == null || this.DataEntity["FirmStartDate"] is System.DBNull ? (DateTime?)null : System.Convert.ToDateTime(this.DataEntity["FirmStartDate"]); }
            set { this.DataEntity["FirmStartDate"] = value; }
        }

        public long PrdDptId_Id
        {
            // A missing value reads as 0, the same as the other id keys.
            get { return this.DataEntity["PrdDptId_Id"] == null || this.DataEntity["PrdDptId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["PrdDptId_Id"]); }
            set { this.DataEntity["PrdDptId_Id"] = value; }
        }

        public string ReleaseType
        {
            // The value is passed through as text, and no allowed values are checked here.
            get { return System.Convert.ToString(this.DataEntity["ReleaseType"]); }
            set { this.DataEntity["ReleaseType"] = value; }
        }

        public decimal RemainQty
        {
            // A missing value reads as 0m, so an unset remainder cannot be told from a real zero.
            // A stored double 12.5 reads as 12.5m.
            get { return this.DataEntity["RemainQty"] == null || this.DataEntity["RemainQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["RemainQty"]); }
            set { this.DataEntity["RemainQty"] = value; }
        }

        public decimal TotalQty
        {
            // This view keeps no sum rule between TotalQty, RemainQty and the rows' SplitQty. Each
            // value is stored exactly as written.
            get { return this.DataEntity["TotalQty"] == null || this.DataEntity["TotalQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["TotalQty"]); }
            set { this.DataEntity["TotalQty"] = value; }
        }

        public long RqDptId_Id
        {
            // RqDptId_Id is its own key, separate from PrdDptId_Id, and the two are read and
            // written independently.
            get { return this.DataEntity["RqDptId_Id"] == null || this.DataEntity["RqDptId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["RqDptId_Id"]); }
            set { this.DataEntity["RqDptId_Id"] = value; }
        }

        public DynamicObjectViewCollection<SplitEntry> SplitEntryList
        {
            // Each read builds a new wrapper. If the data object holds no SplitEntry collection,
            // it wraps a new empty collection whose parent is this object, but that collection is
            // not stored back, so rows added to it are not seen by a later read.
            get { return new DynamicObjectViewCollection<SplitEntry>((this.DataEntity["SplitEntry"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
        }

        /// <summary>A split row: the quantity and dates of one new planned order.</summary>
        public class SplitEntry : DynamicObjectView
        {
            /// <summary>
            /// Wraps one row of the SplitEntry collection. Its keys are looked up on the row's own
            /// data object, not the head's.
            /// </summary>
            public SplitEntry(DynamicObject obj) : base(obj) { }

            /// <summary>
            /// As on the head view, a null row object becomes a null view.
            /// </summary>
            public static implicit operator SplitEntry(DynamicObject obj)
            {
                return obj == null ? null : new SplitEntry(obj);
            }

            public static implicit operator DynamicObject(SplitEntry view)
            {
                return view == null ? null : view.DataEntity;
            }

            public int Seq
            {
                // Convert.ToInt32 throws OverflowException for a stored value outside the int
                // range. A decimal is rounded to the nearest even integer, so 2.5m reads as 2.
                get { return this.DataEntity["Seq"] == null || this.DataEntity["Seq"] is System.DBNull ? default(int) : System.Convert.ToInt32(this.DataEntity["Seq"]); }
                set { this.DataEntity["Seq"] = value; }
            }

            public decimal SplitQty
            {
                // A missing split quantity reads as 0m. Nothing here checks that it is positive or
                // that it fits within the head's RemainQty.
                get { return this.DataEntity["SplitQty"] == null || this.DataEntity["SplitQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["SplitQty"]); }
                set { this.DataEntity["SplitQty"] = value; }
            }

            public DateTime? ChildFirmStartDate
            {
                // A missing date stays null. The child dates are separate keys from the head's
                // FirmStartDate and FirmFinishDate, and nothing here copies one to the other.
                get { return this.DataEntity["ChildFirmStartDate"] == null || this.DataEntity["ChildFirmStartDate"] is System.DBNull ? (DateTime?)null : System.Convert.ToDateTime(this.DataEntity["ChildFirmStartDate"]); }
                set { this.DataEntity["ChildFirmStartDate"] = value; }
            }

            public DateTime? ChildFirmFinishDate
            {
                get { return this.DataEntity["ChildFirmFinishDate"] == null || this.DataEntity["ChildFirmFinishDate"] is System.DBNull ? (DateTime?)null : System.Convert.ToDateTime(this.DataEntity["ChildFirmFinishDate"]); }
                set { this.DataEntity["ChildFirmFinishDate"] = value; }
            }

            public long ChildPrdDptId_Id
            {
                // The child's production department is kept per row, apart from the head's
                // PrdDptId_Id.
                get { return this.DataEntity["ChildPrdDptId_Id"] == null || this.DataEntity["ChildPrdDptId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["ChildPrdDptId_Id"]); }
                set { this.DataEntity["ChildPrdDptId_Id"] = value; }
            }

            public long ChildRqPrdId_Id
            {
                // Stored under the key ChildRqPrdId_Id, which is not the head's RqDptId_Id key. A
                // missing value reads as 0.
                get { return this.DataEntity["ChildRqPrdId_Id"] == null || this.DataEntity["ChildRqPrdId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["ChildRqPrdId_Id"]); }
                set { this.DataEntity["ChildRqPrdId_Id"] = value; }
            }
        }
    }

    /// <summary>A planning dimension (form PLN_PlanDimensionModel): material and auxiliary property (078 Reserve/ReserveChangeAnalysis.cs).</summary>
    public class PlanDimensionModelView : DynamicObjectView
    {
        /// <summary>
        /// Builds a view over one planning-dimension data object.
        /// </summary>
        public PlanDimensionModelView(DynamicObject obj) : base(obj) { }

        public static implicit operator PlanDimensionModelView(DynamicObject obj)
        {
            return obj == null ? null : new PlanDimensionModelView(obj);
        }

        public static implicit operator DynamicObject(PlanDimensionModelView view)
        {
            return view == null ? null : view.DataEntity;
        }

        public long MaterialId_Id
        {
            // A missing material id reads as 0.
            get { return this.DataEntity["MaterialId_Id"] == null || this.DataEntity["MaterialId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["MaterialId_Id"]); }
            set { this.DataEntity["MaterialId_Id"] = value; }
        }

        public long AuxProId_Id
        {
            // The key is AuxProId_Id, spelled as it stands. A missing value reads as 0.
            get { return this.DataEntity["AuxProId_Id"] == null || this.DataEntity["AuxProId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["AuxProId_Id"]); }
            set { this.DataEntity["AuxProId_Id"] = value; }
        }

        public PlanOrderBillView.MATERIAL MaterialId
        {
            // Returns a new MATERIAL view only when the stored value is a DynamicObject. Null or
            // any other type gives null, and each read builds a separate view object.
            get { return this.DataEntity["MaterialId"] is DynamicObject o ? new PlanOrderBillView.MATERIAL(o) : null; }
            // Stores the view's DataEntity, or null. This setter does not touch MaterialId_Id, so
            // the reference and the id key must be kept in step separately.
            set { this.DataEntity["MaterialId"] = value == null ? null : value.DataEntity; }
        }
    }

    /// <summary>An MRP run log (078 MrpLogToDbService.cs fills its head and rows).</summary>
    public class MrpLogView : DynamicObjectView
    {
        /// <summary>
        /// Builds a view over the log's head data object.
        /// </summary>
        public MrpLogView(DynamicObject obj) : base(obj) { }

        public static implicit operator MrpLogView(DynamicObject obj)
        {
            return obj == null ? null : new MrpLogView(obj);
        }

        public static implicit operator DynamicObject(MrpLogView view)
        {
            return view == null ? null : view.DataEntity;
        }

        public long Id
        {
            // A missing id reads as 0.
            get { return this.DataEntity["Id"] == null || this.DataEntity["Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["Id"]); }
            set { this.DataEntity["Id"] = value; }
        }

        public string ComputeId
        {
            // Kept as text, and a missing value reads as an empty string.
            get { return System.Convert.ToString(this.DataEntity["ComputeId"]); }
            set { this.DataEntity["ComputeId"] = value; }
        }

        public long CreatorId_Id
        {
            get { return this.DataEntity["CreatorId_Id"] == null || this.DataEntity["CreatorId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["CreatorId_Id"]); }
            set { this.DataEntity["CreatorId_Id"] = value; }
        }

        public DateTime CreateDate
        {
            // Non-nullable, so a missing value reads as default(DateTime), that is
            // DateTime.MinValue, and cannot be told from a stored MinValue.
            get { return this.DataEntity["CreateDate"] == null || this.DataEntity["CreateDate"] is System.DBNull ? default(DateTime) : System.Convert.ToDateTime(this.DataEntity["CreateDate"]); }
            set { this.DataEntity["CreateDate"] = value; }
        }

        public string Number
        {
            get { return System.Convert.ToString(this.DataEntity["Number"]); }
            set { this.DataEntity["Number"] = value; }
        }

        public LocaleValue Name
        {
            // The as cast gives null when the value is missing or of another type, instead of
            // throwing.
            get { return this.DataEntity["Name"] as LocaleValue; }
            set { this.DataEntity["Name"] = value; }
        }

        public LocaleValue Description
        {
            get { return this.DataEntity["Description"] as LocaleValue; }
            set { this.DataEntity["Description"] = value; }
        }

        public string DocumentStatus
        {
            // Status codes are passed through as text without being checked.
            get { return System.Convert.ToString(this.DataEntity["DocumentStatus"]); }
            set { this.DataEntity["DocumentStatus"] = value; }
        }

        public string ForbidStatus
        {
            get { return System.Convert.ToString(this.DataEntity["ForbidStatus"]); }
            set { this.DataEntity["ForbidStatus"] = value; }
        }

        public long ModifierId_Id
        {
            // A missing modifier id reads as 0.
            get { return this.DataEntity["ModifierId_Id"] == null || this.DataEntity["ModifierId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["ModifierId_Id"]); }
            set { this.DataEntity["ModifierId_Id"] = value; }
        }

        public DateTime ModifyDate
        {
            get { return this.DataEntity["ModifyDate"] == null || this.DataEntity["ModifyDate"] is System.DBNull ? default(DateTime) : System.Convert.ToDateTime(this.DataEntity["ModifyDate"]); }
            set { this.DataEntity["ModifyDate"] = value; }
        }

        public DateTime StartDate
        {
            // A missing start reads as DateTime.MinValue, and the view does not check it against
            // EndDate.
            get { return this.DataEntity["StartDate"] == null || this.DataEntity["StartDate"] is System.DBNull ? default(DateTime) : System.Convert.ToDateTime(this.DataEntity["StartDate"]); }
            set { this.DataEntity["StartDate"] = value; }
        }

        public DateTime EndDate
        {
            // Read the same way as StartDate.
            get { return this.DataEntity["EndDate"] == null || this.DataEntity["EndDate"] is System.DBNull ? default(DateTime) : System.Convert.ToDateTime(this.DataEntity["EndDate"]); }
            set { this.DataEntity["EndDate"] = value; }
        }

        public long SchemeId_Id
        {
            get { return this.DataEntity["SchemeId_Id"] == null || this.DataEntity["SchemeId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["SchemeId_Id"]); }
            set { this.DataEntity["SchemeId_Id"] = value; }
        }

        public DateTime WillEffectDate
        {
            // A missing value reads as DateTime.MinValue rather than null.
            get { return this.DataEntity["WillEffectDate"] == null || this.DataEntity["WillEffectDate"] is System.DBNull ? default(DateTime) : System.Convert.ToDateTime(this.DataEntity["WillEffectDate"]); }
            set { this.DataEntity["WillEffectDate"] = value; }
        }

        /// <summary>A log row (entity LogEntry).</summary>
        public class LogEntry : DynamicObjectView
        {
            /// <summary>
            /// Wraps one log row.
            /// </summary>
            public LogEntry(DynamicObject obj) : base(obj) { }

            public static implicit operator LogEntry(DynamicObject obj)
            {
                return obj == null ? null : new LogEntry(obj);
            }

            public static implicit operator DynamicObject(LogEntry view)
            {
                return view == null ? null : view.DataEntity;
            }

            public int Seq
            {
                // Convert.ToInt32 throws OverflowException for values outside the int range.
                get { return this.DataEntity["Seq"] == null || this.DataEntity["Seq"] is System.DBNull ? default(int) : System.Convert.ToInt32(this.DataEntity["Seq"]); }
                set { this.DataEntity["Seq"] = value; }
            }

            public DateTime DateTime
            {
                // The property has the same name as its type. In type positions such as
                // default(DateTime), the name still means System.DateTime, because lookup there
                // considers only types.
                get { return this.DataEntity["DateTime"] == null || this.DataEntity["DateTime"] is System.DBNull ? default(DateTime) : System.Convert.ToDateTime(this.DataEntity["DateTime"]); }
                set { this.DataEntity["DateTime"] = value; }
            }

            public string LogContent
            {
                get { return System.Convert.ToString(this.DataEntity["LogContent"]); }
                set { this.DataEntity["LogContent"] = value; }
            }

            public string LogClass
            {
                get { return System.Convert.ToString(this.DataEntity["LogClass"]); }
                set { this.DataEntity["LogClass"] = value; }
            }

            public string LogDetailClass
            {
                get { return System.Convert.ToString(this.DataEntity["LogDetailClass"]); }
                set { this.DataEntity["LogDetailClass"] = value; }
            }

            public bool IsSuperLink
            {
                // Null or DBNull reads as false, and a nonzero number reads as true. Text must be
                // "True" or "False" in any case, or Convert.ToBoolean throws FormatException.
                get { return this.DataEntity["IsSuperLink"] == null || this.DataEntity["IsSuperLink"] is System.DBNull ? default(bool) : System.Convert.ToBoolean(this.DataEntity["IsSuperLink"]); }
                set { this.DataEntity["IsSuperLink"] = value; }
            }

            public string FDetail
            {
                // Kept as text under the key FDetail.
                get { return System.Convert.ToString(this.DataEntity["FDetail"]); }
                set { this.DataEntity["FDetail"] = value; }
            }

            public string LogGroup
            {
                // Grouping text is passed through unchecked.
                get { return System.Convert.ToString(this.DataEntity["LogGroup"]); }
                set { this.DataEntity["LogGroup"] = value; }
            }
        }
    }

    /// <summary>The forecast change bill (078 FOChangeService.cs copies a change row onto the forecast row).</summary>
    public class PlnFOChangeView
    {
        /// <summary>A change row of the bill.</summary>
        public class Entity : DynamicObjectView
        {
            /// <summary>
            /// Only a conversion to DynamicObject is declared, so a change row can be wrapped only
            /// through this constructor.
            /// </summary>
            public Entity(DynamicObject obj) : base(obj) { }

            public static implicit operator DynamicObject(Entity view)
            {
                // A null view converts to null, and otherwise gives the wrapped row.
                return view == null ? null : view.DataEntity;
            }
        }
    }
}

namespace IxbeNo.MFG.Common.BusinessEntity.PLN.WriteOff
{
    /// <summary>A requirement data policy: the source/target forms and their field mapping rows (078 WriteOffDataPolicyUtil.cs).</summary>
    public class ReqDataPolicyView : DynamicObjectView
    {
        /// <summary>
        /// Builds a view over one policy data object.
        /// </summary>
        public ReqDataPolicyView(DynamicObject obj) : base(obj) { }

        public static implicit operator ReqDataPolicyView(DynamicObject obj)
        {
            return obj == null ? null : new ReqDataPolicyView(obj);
        }

        public static implicit operator DynamicObject(ReqDataPolicyView view)
        {
            return view == null ? null : view.DataEntity;
        }

        public string SrcFormId_Id
        {
            // The form id is read as text, unlike the numeric _Id keys in the PLN views.
            get { return System.Convert.ToString(this.DataEntity["SrcFormId_Id"]); }
            set { this.DataEntity["SrcFormId_Id"] = value; }
        }

        public string DstFormId_Id
        {
            // The target form id is read the same way as SrcFormId_Id.
            get { return System.Convert.ToString(this.DataEntity["DstFormId_Id"]); }
            set { this.DataEntity["DstFormId_Id"] = value; }
        }

        public DynamicObjectViewCollection<LinkEntity> LinkEntityList
        {
            // Each read builds a new wrapper. When no LinkEntity collection exists, the empty
            // fallback is not stored back into the data object.
            get { return new DynamicObjectViewCollection<LinkEntity>((this.DataEntity["LinkEntity"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
        }

        /// <summary>A field mapping row: source entity and field, target field, mapping type.</summary>
        public class LinkEntity : DynamicObjectView
        {
            /// <summary>
            /// Wraps one mapping row.
            /// </summary>
            public LinkEntity(DynamicObject obj) : base(obj) { }

            public static implicit operator LinkEntity(DynamicObject obj)
            {
                return obj == null ? null : new LinkEntity(obj);
            }

            public static implicit operator DynamicObject(LinkEntity view)
            {
                return view == null ? null : view.DataEntity;
            }

            public string SrcEntityKey
            {
                // A missing value reads as an empty string, never null.
                get { return System.Convert.ToString(this.DataEntity["SrcEntityKey"]); }
                set { this.DataEntity["SrcEntityKey"] = value; }
            }

            public string SrcFieldKey
            {
                get { return System.Convert.ToString(this.DataEntity["SrcFieldKey"]); }
                set { this.DataEntity["SrcFieldKey"] = value; }
            }

            public string DstFieldKey
            {
                get { return System.Convert.ToString(this.DataEntity["DstFieldKey"]); }
                set { this.DataEntity["DstFieldKey"] = value; }
            }

            public string MapType
            {
                // The mapping type is plain text, and no allowed values are checked here.
                get { return System.Convert.ToString(this.DataEntity["MapType"]); }
                set { this.DataEntity["MapType"] = value; }
            }
        }
    }
}
