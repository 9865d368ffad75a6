// The views below read and write the named properties of a bill's data object (the ORM names are the
// view's property names, as the bill metadata's property names: "PLBOMENTRY", "PPBomEntry",
// "MrpAdjustData", "ExceptionType", "AdjType", "RLEntryPkId" appear so in the callers).
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.Common.BusinessEntity.PRD
{
    /// <summary>
    /// The production BOM (PRD_PPBOM) and its rows (PPBomEntry).
    /// </summary>
    public class PPBomBillView : DynamicObjectView4Model
    {
        public PPBomBillView(DynamicObject obj) : base(obj) { }

        public PPBomBillView(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

        public string BillNo
        {
            get { return this.DataEntity["BillNo"] == null || this.DataEntity["BillNo"] is DBNull ? null : Convert.ToString(this.DataEntity["BillNo"]); }
            set { this.DataEntity["BillNo"] = value; }
        }

        public string MoId
        {
            get { return this.DataEntity["MoId"] == null || this.DataEntity["MoId"] is DBNull ? null : Convert.ToString(this.DataEntity["MoId"]); }
            set { this.DataEntity["MoId"] = value; }
        }

        public string MOBillNO
        {
            get { return this.DataEntity["MOBillNO"] == null || this.DataEntity["MOBillNO"] is DBNull ? null : Convert.ToString(this.DataEntity["MOBillNO"]); }
            set { this.DataEntity["MOBillNO"] = value; }
        }

        public long MOEntryID
        {
            get { return this.DataEntity["MOEntryID"] == null || this.DataEntity["MOEntryID"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["MOEntryID"]); }
            set { this.DataEntity["MOEntryID"] = value; }
        }

        public int MOEntrySeq
        {
            get { return this.DataEntity["MOEntrySeq"] == null || this.DataEntity["MOEntrySeq"] is DBNull ? default(int) : Convert.ToInt32(this.DataEntity["MOEntrySeq"]); }
            set { this.DataEntity["MOEntrySeq"] = value; }
        }

        public string MOType_Id
        {
            get { return this.DataEntity["MOType_Id"] == null || this.DataEntity["MOType_Id"] is DBNull ? null : Convert.ToString(this.DataEntity["MOType_Id"]); }
            set { this.DataEntity["MOType_Id"] = value; }
        }

        public long MaterialID_Id
        {
            get { return this.DataEntity["MaterialID_Id"] == null || this.DataEntity["MaterialID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["MaterialID_Id"]); }
            set { this.DataEntity["MaterialID_Id"] = value; }
        }

        public MoBillSplitRowView.MATERIAL MaterialID
        {
            get { DynamicObject o = this.DataEntity["MaterialID"] as DynamicObject; return o == null ? null : new MoBillSplitRowView.MATERIAL(o); }
            set { this.DataEntity["MaterialID"] = value == null ? null : value.DataEntity; }
        }

        public long BaseUnitID_Id
        {
            get { return this.DataEntity["BaseUnitID_Id"] == null || this.DataEntity["BaseUnitID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BaseUnitID_Id"]); }
            set { this.DataEntity["BaseUnitID_Id"] = value; }
        }

        public long UnitID_Id
        {
            get { return this.DataEntity["UnitID_Id"] == null || this.DataEntity["UnitID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["UnitID_Id"]); }
            set { this.DataEntity["UnitID_Id"] = value; }
        }

        public long EntrustOrgId_Id
        {
            get { return this.DataEntity["EntrustOrgId_Id"] == null || this.DataEntity["EntrustOrgId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["EntrustOrgId_Id"]); }
            set { this.DataEntity["EntrustOrgId_Id"] = value; }
        }

        public long WorkshopID_Id
        {
            get { return this.DataEntity["WorkshopID_Id"] == null || this.DataEntity["WorkshopID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["WorkshopID_Id"]); }
            set { this.DataEntity["WorkshopID_Id"] = value; }
        }

        public decimal Qty
        {
            get { return this.DataEntity["Qty"] == null || this.DataEntity["Qty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["Qty"]); }
            set { this.DataEntity["Qty"] = value; }
        }

        public static implicit operator DynamicObject(PPBomBillView view)
        {
            return view == null ? null : view.DataEntity;
        }

        public static implicit operator PPBomBillView(DynamicObject obj)
        {
            return obj == null ? null : new PPBomBillView(obj);
        }

        public long Id
        {
            get { return this.DataEntity["Id"] == null ? default(long) : Convert.ToInt64(this.DataEntity["Id"]); }
            set { this.DataEntity["Id"] = value; }
        }


        public IEnumerable<PPBomEntry> PPBomEntryList
        {
            get
            {
                DynamicObjectCollection rows = this.DataEntity["PPBomEntry"] as DynamicObjectCollection;
                return rows == null ? Enumerable.Empty<PPBomEntry>() : rows.Select(r => new PPBomEntry(r)).ToList();
            }
        }

        /// <summary>
        /// A row of the BOM.
        /// </summary>
        public class PPBomEntry : DynamicObjectView4Model
        {
            public PPBomEntry(DynamicObject obj) : base(obj) { }

            public PPBomEntry(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public long AuxPropID_Id
            {
                get { return this.DataEntity["AuxPropID_Id"] == null || this.DataEntity["AuxPropID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["AuxPropID_Id"]); }
                set { this.DataEntity["AuxPropID_Id"] = value; }
            }

            public long BOMID_Id
            {
                get { return this.DataEntity["BOMID_Id"] == null || this.DataEntity["BOMID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BOMID_Id"]); }
                set { this.DataEntity["BOMID_Id"] = value; }
            }

            public decimal BaseDenominator
            {
                get { return this.DataEntity["BaseDenominator"] == null || this.DataEntity["BaseDenominator"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseDenominator"]); }
                set { this.DataEntity["BaseDenominator"] = value; }
            }

            public decimal BaseNumerator
            {
                get { return this.DataEntity["BaseNumerator"] == null || this.DataEntity["BaseNumerator"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseNumerator"]); }
                set { this.DataEntity["BaseNumerator"] = value; }
            }

            public decimal BaseGoodReturnQty
            {
                get { return this.DataEntity["BaseGoodReturnQty"] == null || this.DataEntity["BaseGoodReturnQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseGoodReturnQty"]); }
                set { this.DataEntity["BaseGoodReturnQty"] = value; }
            }

            public decimal BaseIncDefectReturnQty
            {
                get { return this.DataEntity["BaseIncDefectReturnQty"] == null || this.DataEntity["BaseIncDefectReturnQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseIncDefectReturnQty"]); }
                set { this.DataEntity["BaseIncDefectReturnQty"] = value; }
            }

            public decimal GoodReturnQty
            {
                get { return this.DataEntity["GoodReturnQty"] == null || this.DataEntity["GoodReturnQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["GoodReturnQty"]); }
                set { this.DataEntity["GoodReturnQty"] = value; }
            }

            public decimal INCDefectReturnQty
            {
                get { return this.DataEntity["INCDefectReturnQty"] == null || this.DataEntity["INCDefectReturnQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["INCDefectReturnQty"]); }
                set { this.DataEntity["INCDefectReturnQty"] = value; }
            }

            public long ChildSupplyOrgId_Id
            {
                get { return this.DataEntity["ChildSupplyOrgId_Id"] == null || this.DataEntity["ChildSupplyOrgId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["ChildSupplyOrgId_Id"]); }
                set { this.DataEntity["ChildSupplyOrgId_Id"] = value; }
            }

            public string DosageType
            {
                get { return this.DataEntity["DosageType"] == null || this.DataEntity["DosageType"] is DBNull ? null : Convert.ToString(this.DataEntity["DosageType"]); }
                set { this.DataEntity["DosageType"] = value; }
            }

            public long EntrustPickOrgId_Id
            {
                get { return this.DataEntity["EntrustPickOrgId_Id"] == null || this.DataEntity["EntrustPickOrgId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["EntrustPickOrgId_Id"]); }
                set { this.DataEntity["EntrustPickOrgId_Id"] = value; }
            }

            public decimal FixScrapQty
            {
                get { return this.DataEntity["FixScrapQty"] == null || this.DataEntity["FixScrapQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["FixScrapQty"]); }
                set { this.DataEntity["FixScrapQty"] = value; }
            }

            public bool IsGetScrapd
            {
                get { return this.DataEntity["IsGetScrapd"] != null && !(this.DataEntity["IsGetScrapd"] is DBNull) && Convert.ToBoolean(this.DataEntity["IsGetScrapd"]); }
                set { this.DataEntity["IsGetScrapd"] = value; }
            }

            public string IssueType
            {
                get { return this.DataEntity["IssueType"] == null || this.DataEntity["IssueType"] is DBNull ? null : Convert.ToString(this.DataEntity["IssueType"]); }
                set { this.DataEntity["IssueType"] = value; }
            }

            public string MTONO
            {
                get { return this.DataEntity["MTONO"] == null || this.DataEntity["MTONO"] is DBNull ? null : Convert.ToString(this.DataEntity["MTONO"]); }
                set { this.DataEntity["MTONO"] = value; }
            }

            public DateTime? NeedDate
            {
                get { return this.DataEntity["NeedDate"] == null || this.DataEntity["NeedDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["NeedDate"]); }
                set { this.DataEntity["NeedDate"] = value; }
            }

            public long OperID
            {
                get { return this.DataEntity["OperID"] == null || this.DataEntity["OperID"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["OperID"]); }
                set { this.DataEntity["OperID"] = value; }
            }

            public string OptQueue
            {
                get { return this.DataEntity["OptQueue"] == null || this.DataEntity["OptQueue"] is DBNull ? null : Convert.ToString(this.DataEntity["OptQueue"]); }
                set { this.DataEntity["OptQueue"] = value; }
            }

            public string PositionNO
            {
                get { return this.DataEntity["PositionNO"] == null || this.DataEntity["PositionNO"] is DBNull ? null : Convert.ToString(this.DataEntity["PositionNO"]); }
                set { this.DataEntity["PositionNO"] = value; }
            }

            public long ProcessID_Id
            {
                get { return this.DataEntity["ProcessID_Id"] == null || this.DataEntity["ProcessID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["ProcessID_Id"]); }
                set { this.DataEntity["ProcessID_Id"] = value; }
            }

            public long OwnerID_Id
            {
                get { return this.DataEntity["OwnerID_Id"] == null || this.DataEntity["OwnerID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["OwnerID_Id"]); }
                set { this.DataEntity["OwnerID_Id"] = value; }
            }

            public string OwnerTypeId
            {
                get { return this.DataEntity["OwnerTypeId"] == null || this.DataEntity["OwnerTypeId"] is DBNull ? null : Convert.ToString(this.DataEntity["OwnerTypeId"]); }
                set { this.DataEntity["OwnerTypeId"] = value; }
            }

            public long ReplaceGroup
            {
                get { return this.DataEntity["ReplaceGroup"] == null || this.DataEntity["ReplaceGroup"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["ReplaceGroup"]); }
                set { this.DataEntity["ReplaceGroup"] = value; }
            }

            public string ReplacePolicy
            {
                get { return this.DataEntity["ReplacePolicy"] == null || this.DataEntity["ReplacePolicy"] is DBNull ? null : Convert.ToString(this.DataEntity["ReplacePolicy"]); }
                set { this.DataEntity["ReplacePolicy"] = value; }
            }

            public int ReplacePriority
            {
                get { return this.DataEntity["ReplacePriority"] == null || this.DataEntity["ReplacePriority"] is DBNull ? default(int) : Convert.ToInt32(this.DataEntity["ReplacePriority"]); }
                set { this.DataEntity["ReplacePriority"] = value; }
            }

            public string ReplaceType
            {
                get { return this.DataEntity["ReplaceType"] == null || this.DataEntity["ReplaceType"] is DBNull ? null : Convert.ToString(this.DataEntity["ReplaceType"]); }
                set { this.DataEntity["ReplaceType"] = value; }
            }

            public string RowId
            {
                get { return this.DataEntity["RowId"] == null || this.DataEntity["RowId"] is DBNull ? null : Convert.ToString(this.DataEntity["RowId"]); }
                set { this.DataEntity["RowId"] = value; }
            }

            public decimal ScrapRate
            {
                get { return this.DataEntity["ScrapRate"] == null || this.DataEntity["ScrapRate"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["ScrapRate"]); }
                set { this.DataEntity["ScrapRate"] = value; }
            }

            public decimal UseRate
            {
                get { return this.DataEntity["UseRate"] == null || this.DataEntity["UseRate"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["UseRate"]); }
                set { this.DataEntity["UseRate"] = value; }
            }

            public string SupplyMode
            {
                get { return this.DataEntity["SupplyMode"] == null || this.DataEntity["SupplyMode"] is DBNull ? null : Convert.ToString(this.DataEntity["SupplyMode"]); }
                set { this.DataEntity["SupplyMode"] = value; }
            }

            public long SupplyOrg_Id
            {
                get { return this.DataEntity["SupplyOrg_Id"] == null || this.DataEntity["SupplyOrg_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyOrg_Id"]); }
                set { this.DataEntity["SupplyOrg_Id"] = value; }
            }

            public static implicit operator DynamicObject(PPBomEntry view)
            {
                return view == null ? null : view.DataEntity;
            }

            public static implicit operator PPBomEntry(DynamicObject obj)
            {
                return obj == null ? null : new PPBomEntry(obj);
            }

            public long Id
            {
                get { return this.DataEntity["Id"] == null ? default(long) : Convert.ToInt64(this.DataEntity["Id"]); }
                set { this.DataEntity["Id"] = value; }
            }

        }
    }
}
