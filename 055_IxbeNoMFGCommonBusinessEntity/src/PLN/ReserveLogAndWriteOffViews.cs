// Written for 055 from 078's callers (declaration level: the rows' members are added when 078 names them).
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace IxbeNo.MFG.Common.BusinessEntity.PLN
{
    /// <summary>
    /// A reserve-link convert log row (table T_PLN_LINKCONVERTLOG, which 078 ReserveDataService.ConvertLogsAndExpandQty.cs reads by FId and
    /// loads, saves and deletes through this type).
    /// </summary>
    public class ReserveLinkConvertLogView : IdView
    {
        // Members 078 reads (types from their names)
        public decimal ConvertQty
        {
            // A missing entry (null) and a database DBNull both read as 0m, so an unset quantity
            // looks the same as a stored zero. Any other value goes through Convert.ToDecimal: a
            // stored int 5 reads as 5m, a string "5.5" is parsed with the current culture, and a
            // value that cannot be converted throws rather than falling back to 0.
            get { return this.DataEntity["ConvertQty"] == null || this.DataEntity["ConvertQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["ConvertQty"]); }
            // The decimal is boxed and stored under the same key the getter reads, so a write
            // followed by a read gives back the same amount, e.g. 12.50m comes back as 12.50m.
            set { this.DataEntity["ConvertQty"] = value; }
        }

        /// <summary>
        /// The string members of these views all read through Convert.ToString, which returns an
        /// empty string for both null and DBNull. An unset ConvertType therefore reads as "" and
        /// never as null, so checks should compare with "" or use string.IsNullOrEmpty. A
        /// non-string value comes back as its text, e.g. a stored 3 reads as "3".
        /// </summary>
        public string ConvertType
        {
            get { return System.Convert.ToString(this.DataEntity["ConvertType"]); }
            // Writing null stores a null reference, but the getter still reports it as "", so
            // through this view a null write and an empty-string write cannot be told apart.
            set { this.DataEntity["ConvertType"] = value; }
        }

        /// <summary>
        /// The Demand, ParentDemand and SrcDemand groups each hold FormId, InterId and EntryId as
        /// separate text keys. Each setter writes only its own key, so changing one member of a
        /// group leaves the other two as they were.
        /// </summary>
        public string DemandEntryId
        {
            get { return System.Convert.ToString(this.DataEntity["DemandEntryId"]); }
            set { this.DataEntity["DemandEntryId"] = value; }
        }

        public string DemandFormId
        {
            get { return System.Convert.ToString(this.DataEntity["DemandFormId"]); }
            set { this.DataEntity["DemandFormId"] = value; }
        }

        public string DemandInterId
        {
            get { return System.Convert.ToString(this.DataEntity["DemandInterId"]); }
            set { this.DataEntity["DemandInterId"] = value; }
        }

        /// <summary>
        /// ID is kept as text under its own key and follows the same empty-string rule, so an unset
        /// ID reads as "" rather than null, and a numeric value stored there comes back as its
        /// digits.
        /// </summary>
        public string ID
        {
            get { return System.Convert.ToString(this.DataEntity["ID"]); }
            set { this.DataEntity["ID"] = value; }
        }

        public string ParentDemandEntryId
        {
            get { return System.Convert.ToString(this.DataEntity["ParentDemandEntryId"]); }
            set { this.DataEntity["ParentDemandEntryId"] = value; }
        }

        public string ParentDemandFormId
        {
            get { return System.Convert.ToString(this.DataEntity["ParentDemandFormId"]); }
            set { this.DataEntity["ParentDemandFormId"] = value; }
        }

        public string ParentDemandInterId
        {
            get { return System.Convert.ToString(this.DataEntity["ParentDemandInterId"]); }
            set { this.DataEntity["ParentDemandInterId"] = value; }
        }

        /// <summary>
        /// ReserveBillEntryId is a plain text key like the others; no member here resolves it to a
        /// bill row, so any lookup by it has to be done by the code that reads this view.
        /// </summary>
        public string ReserveBillEntryId
        {
            get { return System.Convert.ToString(this.DataEntity["ReserveBillEntryId"]); }
            set { this.DataEntity["ReserveBillEntryId"] = value; }
        }

        public string SrcBillNo
        {
            get { return System.Convert.ToString(this.DataEntity["SrcBillNo"]); }
            set { this.DataEntity["SrcBillNo"] = value; }
        }

        public string SrcDemandEntryId
        {
            get { return System.Convert.ToString(this.DataEntity["SrcDemandEntryId"]); }
            set { this.DataEntity["SrcDemandEntryId"] = value; }
        }

        public string SrcDemandFormId
        {
            get { return System.Convert.ToString(this.DataEntity["SrcDemandFormId"]); }
            set { this.DataEntity["SrcDemandFormId"] = value; }
        }

        public string SrcDemandInterId
        {
            get { return System.Convert.ToString(this.DataEntity["SrcDemandInterId"]); }
            set { this.DataEntity["SrcDemandInterId"] = value; }
        }

        public string SrcFormId
        {
            get { return System.Convert.ToString(this.DataEntity["SrcFormId"]); }
            set { this.DataEntity["SrcFormId"] = value; }
        }

        public string SrcInterId
        {
            get { return System.Convert.ToString(this.DataEntity["SrcInterId"]); }
            set { this.DataEntity["SrcInterId"] = value; }
        }

        public string TargetEntryId
        {
            get { return System.Convert.ToString(this.DataEntity["TargetEntryId"]); }
            set { this.DataEntity["TargetEntryId"] = value; }
        }

        public string TargetFormId
        {
            get { return System.Convert.ToString(this.DataEntity["TargetFormId"]); }
            set { this.DataEntity["TargetFormId"] = value; }
        }

        public string TargetInterId
        {
            get { return System.Convert.ToString(this.DataEntity["TargetInterId"]); }
            set { this.DataEntity["TargetInterId"] = value; }
        }

        /// <summary>
        /// The nullable date keeps an unset value apart from a real one: null or DBNull read as
        /// null, and anything else goes through Convert.ToDateTime. That call returns a stored
        /// DateTime unchanged, parses a string with the current culture, and throws FormatException
        /// when the text is not a date.
        /// </summary>
        public System.DateTime? UpateTime
        {
            get { return this.DataEntity["UpateTime"] == null || this.DataEntity["UpateTime"] is System.DBNull ? (System.DateTime?)null : System.Convert.ToDateTime(this.DataEntity["UpateTime"]); }
            // Assigning null boxes to a null reference, so after clearing the value the next read
            // yields null, not DateTime.MinValue.
            set { this.DataEntity["UpateTime"] = value; }
        }

        /// <summary>
        /// The key is written in lower case as srcEntryId, and both accessors use that exact
        /// spelling, unlike the capitalised Src keys above it.
        /// </summary>
        public string srcEntryId
        {
            get { return System.Convert.ToString(this.DataEntity["srcEntryId"]); }
            set { this.DataEntity["srcEntryId"] = value; }
        }

        /// <summary>
        /// Built once, when the class is first used, and shared by every view of this kind. It is
        /// created on top of IdView.IdViewType and carries a DataEntityTypeAttribute whose Alias
        /// names its table.
        /// </summary>
        public static readonly DynamicObjectType DynamicObjectType = new DynamicObjectType("ReserveLinkConvertLog", IdView.IdViewType, null, DataEntityTypeFlag.Class, new DataEntityTypeAttribute() { Alias = "T_PLN_LINKCONVERTLOG" });

        /// <summary>
        /// The class adds no instance fields, so every member reads or writes the passed object
        /// through DataEntity.
        /// </summary>
        public ReserveLinkConvertLogView(DynamicObject obj) : base(obj) { }

        public static implicit operator ReserveLinkConvertLogView(DynamicObject obj)
        {
            // A null object converts to a null view instead of to a view around null. Assigning a
            // missing row therefore leaves the variable null, and the first member access throws
            // NullReferenceException in the caller rather than inside a getter.
            return obj == null ? null : new ReserveLinkConvertLogView(obj);
        }
    }

    /// <summary>
    /// A reserve warning row kept in the database (table T_PLN_RESERVEWARNING, which 078 ReserveLinkQueryService.cs
    /// queries by FTRANID).
    /// </summary>
    public class ReserveWarningViewWithDb : IdView
    {
        // Members 078 reads (types from their names)
        public System.DateTime? CreateTime
        {
            // Null and DBNull read as null, so a warning row without a creation time shows
            // HasValue false. Other values go through Convert.ToDateTime, which accepts a stored
            // DateTime or parses date text.
            get { return this.DataEntity["CreateTime"] == null || this.DataEntity["CreateTime"] is System.DBNull ? (System.DateTime?)null : System.Convert.ToDateTime(this.DataEntity["CreateTime"]); }
            set { this.DataEntity["CreateTime"] = value; }
        }

        public string DemandBillNo
        {
            get { return System.Convert.ToString(this.DataEntity["DemandBillNo"]); }
            set { this.DataEntity["DemandBillNo"] = value; }
        }

        public System.DateTime? DemandDate
        {
            get { return this.DataEntity["DemandDate"] == null || this.DataEntity["DemandDate"] is System.DBNull ? (System.DateTime?)null : System.Convert.ToDateTime(this.DataEntity["DemandDate"]); }
            set { this.DataEntity["DemandDate"] = value; }
        }

        public string DemandEntryId
        {
            get { return System.Convert.ToString(this.DataEntity["DemandEntryId"]); }
            set { this.DataEntity["DemandEntryId"] = value; }
        }

        public int DemandEntrySeqNo
        {
            // Convert.ToInt32 rounds a fractional value to the nearest even integer, so a stored
            // 2.5 reads as 2 and 3.5 as 4. It throws OverflowException for a value above
            // int.MaxValue, such as a long 3000000000. Null and DBNull read as 0.
            get { return this.DataEntity["DemandEntrySeqNo"] == null || this.DataEntity["DemandEntrySeqNo"] is System.DBNull ? default(int) : System.Convert.ToInt32(this.DataEntity["DemandEntrySeqNo"]); }
            set { this.DataEntity["DemandEntrySeqNo"] = value; }
        }

        public string DemandFormId
        {
            get { return System.Convert.ToString(this.DataEntity["DemandFormId"]); }
            set { this.DataEntity["DemandFormId"] = value; }
        }

        public string DemandInterId
        {
            get { return System.Convert.ToString(this.DataEntity["DemandInterId"]); }
            set { this.DataEntity["DemandInterId"] = value; }
        }

        public string ID
        {
            get { return System.Convert.ToString(this.DataEntity["ID"]); }
            set { this.DataEntity["ID"] = value; }
        }

        public long MaterialId
        {
            // Ids read as long, with 0 for null or DBNull, so a 0 here can mean either an unset id
            // or a stored zero.
            get { return this.DataEntity["MaterialId"] == null || this.DataEntity["MaterialId"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["MaterialId"]); }
            set { this.DataEntity["MaterialId"] = value; }
        }

        public string SupplyBillNo
        {
            get { return System.Convert.ToString(this.DataEntity["SupplyBillNo"]); }
            set { this.DataEntity["SupplyBillNo"] = value; }
        }

        public System.DateTime? SupplyDate
        {
            get { return this.DataEntity["SupplyDate"] == null || this.DataEntity["SupplyDate"] is System.DBNull ? (System.DateTime?)null : System.Convert.ToDateTime(this.DataEntity["SupplyDate"]); }
            set { this.DataEntity["SupplyDate"] = value; }
        }

        public string SupplyEntryId
        {
            get { return System.Convert.ToString(this.DataEntity["SupplyEntryId"]); }
            set { this.DataEntity["SupplyEntryId"] = value; }
        }

        public int SupplyEntrySeqNo
        {
            // Same int conversion as DemandEntrySeqNo: fractional values round to even and values
            // past int.MaxValue throw OverflowException.
            get { return this.DataEntity["SupplyEntrySeqNo"] == null || this.DataEntity["SupplyEntrySeqNo"] is System.DBNull ? default(int) : System.Convert.ToInt32(this.DataEntity["SupplyEntrySeqNo"]); }
            set { this.DataEntity["SupplyEntrySeqNo"] = value; }
        }

        public string SupplyFormId
        {
            get { return System.Convert.ToString(this.DataEntity["SupplyFormId"]); }
            set { this.DataEntity["SupplyFormId"] = value; }
        }

        public string SupplyInterId
        {
            get { return System.Convert.ToString(this.DataEntity["SupplyInterId"]); }
            set { this.DataEntity["SupplyInterId"] = value; }
        }

        public decimal SupplyQty
        {
            // The supply quantity reads 0m when unset, so a row with no quantity adds nothing to
            // any code that sums this member.
            get { return this.DataEntity["SupplyQty"] == null || this.DataEntity["SupplyQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["SupplyQty"]); }
            set { this.DataEntity["SupplyQty"] = value; }
        }

        public string TranId
        {
            // TranId comes back as text, "" when unset. Because it is a string key, comparisons on
            // it are exact text matches, so "12" and "012" differ.
            get { return System.Convert.ToString(this.DataEntity["TranId"]); }
            set { this.DataEntity["TranId"] = value; }
        }

        public long UnitId
        {
            get { return this.DataEntity["UnitId"] == null || this.DataEntity["UnitId"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["UnitId"]); }
            set { this.DataEntity["UnitId"] = value; }
        }

        /// <summary>
        /// A shared type, built once, for warning rows. It derives from IdView.IdViewType and
        /// carries a DataEntityTypeAttribute alias, and the parameterless constructor below creates
        /// every new warning row over this same instance.
        /// </summary>
        public static readonly DynamicObjectType DynamicObjectType = new DynamicObjectType("ReserveWarning", IdView.IdViewType, null, DataEntityTypeFlag.Class, new DataEntityTypeAttribute() { Alias = "T_PLN_RESERVEWARNING" });

        /// <summary>A new row of the warning type.</summary>
        public ReserveWarningViewWithDb() : base(new DynamicObject(DynamicObjectType)) { }
    }

    /// <summary>A write-off result row (078 WriteOffService builds it over the result form's type).</summary>
    public class WriteOffResultView : DynamicObjectView
    {
        // Members 078 reads (types from their names)
        public long BaseUnitId_Id
        {
            // Write-off result ids use the _Id keys and read as long, 0 when null or DBNull. Id
            // text such as "100" is parsed by Convert.ToInt64, and text that is not a number
            // throws.
            get { return this.DataEntity["BaseUnitId_Id"] == null || this.DataEntity["BaseUnitId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["BaseUnitId_Id"]); }
            set { this.DataEntity["BaseUnitId_Id"] = value; }
        }

        public long CustId_Id
        {
            get { return this.DataEntity["CustId_Id"] == null || this.DataEntity["CustId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["CustId_Id"]); }
            set { this.DataEntity["CustId_Id"] = value; }
        }

        public decimal DeliCommitQty
        {
            get { return this.DataEntity["DeliCommitQty"] == null || this.DataEntity["DeliCommitQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["DeliCommitQty"]); }
            set { this.DataEntity["DeliCommitQty"] = value; }
        }

        public System.DateTime? DemandDate
        {
            get { return this.DataEntity["DemandDate"] == null || this.DataEntity["DemandDate"] is System.DBNull ? (System.DateTime?)null : System.Convert.ToDateTime(this.DataEntity["DemandDate"]); }
            set { this.DataEntity["DemandDate"] = value; }
        }

        public string DocumentStatus
        {
            // DocumentStatus and SoDocumentStatus are two independent keys on the same row. Each
            // reads as text, "" when unset, and writing one does not change the other.
            get { return System.Convert.ToString(this.DataEntity["DocumentStatus"]); }
            set { this.DataEntity["DocumentStatus"] = value; }
        }

        public decimal ExcuteQty
        {
            // ExcuteQty uses its key spelled exactly as written. Null or DBNull give 0m, and other
            // values go through Convert.ToDecimal.
            get { return this.DataEntity["ExcuteQty"] == null || this.DataEntity["ExcuteQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["ExcuteQty"]); }
            set { this.DataEntity["ExcuteQty"] = value; }
        }

        public string FFormId
        {
            get { return System.Convert.ToString(this.DataEntity["FFormId"]); }
            set { this.DataEntity["FFormId"] = value; }
        }

        public long FoEntryId
        {
            get { return this.DataEntity["FoEntryId"] == null || this.DataEntity["FoEntryId"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["FoEntryId"]); }
            set { this.DataEntity["FoEntryId"] = value; }
        }

        public long FoEntrySeq
        {
            // Sequence numbers here are long, so unlike the int sequences of the warning rows they
            // read values above int.MaxValue without overflow. A stored 7.5 still rounds to even
            // and reads as 8.
            get { return this.DataEntity["FoEntrySeq"] == null || this.DataEntity["FoEntrySeq"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["FoEntrySeq"]); }
            set { this.DataEntity["FoEntrySeq"] = value; }
        }

        public long FoId
        {
            get { return this.DataEntity["FoId"] == null || this.DataEntity["FoId"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["FoId"]); }
            set { this.DataEntity["FoId"] = value; }
        }

        public string FoNo
        {
            get { return System.Convert.ToString(this.DataEntity["FoNo"]); }
            set { this.DataEntity["FoNo"] = value; }
        }

        public long MaterialId_Id
        {
            get { return this.DataEntity["MaterialId_Id"] == null || this.DataEntity["MaterialId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["MaterialId_Id"]); }
            set { this.DataEntity["MaterialId_Id"] = value; }
        }

        public string SoDocumentStatus
        {
            get { return System.Convert.ToString(this.DataEntity["SoDocumentStatus"]); }
            set { this.DataEntity["SoDocumentStatus"] = value; }
        }

        public long SoEntryId
        {
            get { return this.DataEntity["SoEntryId"] == null || this.DataEntity["SoEntryId"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["SoEntryId"]); }
            set { this.DataEntity["SoEntryId"] = value; }
        }

        public long SoEntrySeq
        {
            get { return this.DataEntity["SoEntrySeq"] == null || this.DataEntity["SoEntrySeq"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["SoEntrySeq"]); }
            set { this.DataEntity["SoEntrySeq"] = value; }
        }

        public long SoId
        {
            get { return this.DataEntity["SoId"] == null || this.DataEntity["SoId"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["SoId"]); }
            set { this.DataEntity["SoId"] = value; }
        }

        public string SoNo
        {
            get { return System.Convert.ToString(this.DataEntity["SoNo"]); }
            set { this.DataEntity["SoNo"] = value; }
        }

        public decimal UnWriteOffQty
        {
            // UnWriteOffQty, UnWriteOffSoQty, WriteOffQty and DeliCommitQty are separate keys. No
            // member derives one from another, so code that changes WriteOffQty must update the
            // unwritten quantities itself when they have to follow.
            get { return this.DataEntity["UnWriteOffQty"] == null || this.DataEntity["UnWriteOffQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["UnWriteOffQty"]); }
            set { this.DataEntity["UnWriteOffQty"] = value; }
        }

        public decimal UnWriteOffSoQty
        {
            get { return this.DataEntity["UnWriteOffSoQty"] == null || this.DataEntity["UnWriteOffSoQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["UnWriteOffSoQty"]); }
            set { this.DataEntity["UnWriteOffSoQty"] = value; }
        }

        public System.DateTime? WriteOffDate
        {
            // A missing write-off date reads as null rather than DateTime.MinValue, so HasValue is
            // the test for an unset date.
            get { return this.DataEntity["WriteOffDate"] == null || this.DataEntity["WriteOffDate"] is System.DBNull ? (System.DateTime?)null : System.Convert.ToDateTime(this.DataEntity["WriteOffDate"]); }
            set { this.DataEntity["WriteOffDate"] = value; }
        }

        public long WriteOffOrgId_Id
        {
            get { return this.DataEntity["WriteOffOrgId_Id"] == null || this.DataEntity["WriteOffOrgId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["WriteOffOrgId_Id"]); }
            set { this.DataEntity["WriteOffOrgId_Id"] = value; }
        }

        public decimal WriteOffQty
        {
            get { return this.DataEntity["WriteOffQty"] == null || this.DataEntity["WriteOffQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["WriteOffQty"]); }
            set { this.DataEntity["WriteOffQty"] = value; }
        }

        /// <summary>
        /// This constructor is the only way to build the view. There are no conversion operators,
        /// so a DynamicObject has to be wrapped with new WriteOffResultView(obj), and the class
        /// adds no fields beyond what DynamicObjectView holds.
        /// </summary>
        public WriteOffResultView(DynamicObject obj) : base(obj) { }
    }
}
