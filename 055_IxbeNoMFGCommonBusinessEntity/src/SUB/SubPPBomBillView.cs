// The views below read and write the named properties of a bill's data object (the ORM names are the
// view's property names, as the bill metadata's property names: "PLBOMENTRY", "PPBomEntry",
// "MrpAdjustData", "ExceptionType", "AdjType", "RLEntryPkId" appear so in the callers).
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.Common.BusinessEntity.SUB
{
    /// <summary>
    /// The subcontract BOM (SUB_PPBOM) and its rows (PPBomEntry).
    /// </summary>
    public class SubPPBomBillView : DynamicObjectView
    {
        /// <summary>A link row (entity FEntity_Link: source bill SBillId, source row SId), as the other bills' link views.</summary>
        public class FEntity_Link : DynamicObjectView
        {
            /// <summary>
            /// Wraps one link row of a BOM entry. Only the conversion from DynamicObject exists,
            /// and null maps to null.
            /// </summary>
            public FEntity_Link(DynamicObject obj) : base(obj) { }

            public static implicit operator FEntity_Link(DynamicObject obj)
            {
                return obj == null ? null : new FEntity_Link(obj);
            }

            /// <summary>The source bill's id (as the generated link views of 055 hold it: text).</summary>
            public string SBillId
            {
                // Convert.ToString gives an empty string when no source bill id is stored, so the
                // value is never null.
                get { return System.Convert.ToString(this.DataEntity["SBillId"]); }
                set { this.DataEntity["SBillId"] = value; }
            }

            /// <summary>The source row's id.</summary>
            public string SId
            {
                // A missing source row id also reads as an empty string. A numeric id reads as its
                // decimal text, so callers must convert it before comparing it with a long.
                get { return System.Convert.ToString(this.DataEntity["SId"]); }
                set { this.DataEntity["SId"] = value; }
            }
        }

        // Members 078 reads (types from their names)
        public long BOMID_Id
        {
            // The bill-level BOMID_Id is its own key. Each PPBomEntry also has a BOMID_Id, and
            // this view does not keep the two in step.
            get { return this.DataEntity["BOMID_Id"] == null || this.DataEntity["BOMID_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["BOMID_Id"]); }
            set { this.DataEntity["BOMID_Id"] = value; }
        }

        public decimal BaseQty
        {
            // BaseQty reads 0 when null or DBNull. Any other value goes through Convert.ToDecimal,
            // which throws for text that does not parse as a number.
            get { return this.DataEntity["BaseQty"] == null || this.DataEntity["BaseQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["BaseQty"]); }
            set { this.DataEntity["BaseQty"] = value; }
        }

        public long BaseUnitID_Id
        {
            // The base unit and the plain unit (UnitID_Id) are separate keys. Nothing here
            // converts BaseQty between them.
            get { return this.DataEntity["BaseUnitID_Id"] == null || this.DataEntity["BaseUnitID_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["BaseUnitID_Id"]); }
            set { this.DataEntity["BaseUnitID_Id"] = value; }
        }

        public string BillNo
        {
            get { return System.Convert.ToString(this.DataEntity["BillNo"]); }
            set { this.DataEntity["BillNo"] = value; }
        }

        public string DocumentStatus
        {
            get { return System.Convert.ToString(this.DataEntity["DocumentStatus"]); }
            set { this.DataEntity["DocumentStatus"] = value; }
        }

        public string MOStatus
        {
            // MOStatus is stored text returned as is, with an empty string when absent. No status
            // values are interpreted here.
            get { return System.Convert.ToString(this.DataEntity["MOStatus"]); }
            set { this.DataEntity["MOStatus"] = value; }
        }

        public long MaterialID_Id
        {
            get { return this.DataEntity["MaterialID_Id"] == null || this.DataEntity["MaterialID_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["MaterialID_Id"]); }
            set { this.DataEntity["MaterialID_Id"] = value; }
        }

        public long ParentOwnerId_Id
        {
            // The parent owner id reads 0 when absent. Its owner type is kept separately as text
            // in ParentOwnerTypeId.
            get { return this.DataEntity["ParentOwnerId_Id"] == null || this.DataEntity["ParentOwnerId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["ParentOwnerId_Id"]); }
            set { this.DataEntity["ParentOwnerId_Id"] = value; }
        }

        public string ParentOwnerTypeId
        {
            get { return System.Convert.ToString(this.DataEntity["ParentOwnerTypeId"]); }
            set { this.DataEntity["ParentOwnerTypeId"] = value; }
        }

        public long SubOrgId_Id
        {
            // A null or DBNull subcontract org id reads as 0.
            get { return this.DataEntity["SubOrgId_Id"] == null || this.DataEntity["SubOrgId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["SubOrgId_Id"]); }
            set { this.DataEntity["SubOrgId_Id"] = value; }
        }

        public string SubReqBillNO
        {
            // The header's SubReq members (bill number, entry id, entry sequence, bill id, type)
            // are each their own key. Rows carry keys with the same names, and nothing here copies
            // values between the header and its rows.
            get { return System.Convert.ToString(this.DataEntity["SubReqBillNO"]); }
            set { this.DataEntity["SubReqBillNO"] = value; }
        }

        public long SubReqEntryId
        {
            get { return this.DataEntity["SubReqEntryId"] == null || this.DataEntity["SubReqEntryId"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["SubReqEntryId"]); }
            set { this.DataEntity["SubReqEntryId"] = value; }
        }

        public int SubReqEntrySeq
        {
            // Convert.ToInt32 throws OverflowException for a stored sequence outside the int
            // range.
            get { return this.DataEntity["SubReqEntrySeq"] == null || this.DataEntity["SubReqEntrySeq"] is System.DBNull ? default(int) : System.Convert.ToInt32(this.DataEntity["SubReqEntrySeq"]); }
            set { this.DataEntity["SubReqEntrySeq"] = value; }
        }

        public long SubReqId
        {
            get { return this.DataEntity["SubReqId"] == null || this.DataEntity["SubReqId"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["SubReqId"]); }
            set { this.DataEntity["SubReqId"] = value; }
        }

        public string SubReqType_Id
        {
            // Unlike the other _Id members, SubReqType_Id is read and written as text. A missing
            // value reads as an empty string, not 0.
            get { return System.Convert.ToString(this.DataEntity["SubReqType_Id"]); }
            set { this.DataEntity["SubReqType_Id"] = value; }
        }

        public long UnitID_Id
        {
            get { return this.DataEntity["UnitID_Id"] == null || this.DataEntity["UnitID_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["UnitID_Id"]); }
            set { this.DataEntity["UnitID_Id"] = value; }
        }

        /// <summary>
        /// Wraps the given BOM object. All members read and write its named keys.
        /// </summary>
        public SubPPBomBillView(DynamicObject obj) : base(obj) { }

        /// <summary>
        /// Null converts to null, so an absent BOM stays null.
        /// </summary>
        public static implicit operator SubPPBomBillView(DynamicObject obj)
        {
            return obj == null ? null : new SubPPBomBillView(obj);
        }

        public long Id
        {
            // Only null is checked here, and it reads as 0. Every other stored value is handed to
            // Convert.ToInt64.
            get { return this.DataEntity["Id"] == null ? default(long) : Convert.ToInt64(this.DataEntity["Id"]); }
            set { this.DataEntity["Id"] = value; }
        }


        public DynamicObjectViewCollection<PPBomEntry> PPBomEntryList
        {
            // A new wrapper is built on each read. When "PPBomEntry" is missing, an empty
            // collection with this BOM as its parent is made, not stored back, and the BOM
            // enumerates no rows.
            get { return new DynamicObjectViewCollection<PPBomEntry>((this.DataEntity["PPBomEntry"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
        }

        /// <summary>
        /// A row of the BOM.
        /// </summary>
        public class PPBomEntry : DynamicObjectView
        {
            // Members 078 reads (types from their names)
            public long AuxPropID_Id
            {
                // The auxiliary property id reads 0 when null or DBNull.
                get { return this.DataEntity["AuxPropID_Id"] == null || this.DataEntity["AuxPropID_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["AuxPropID_Id"]); }
                set { this.DataEntity["AuxPropID_Id"] = value; }
            }

            public decimal BOMDenominator
            {
                // BOMNumerator and BOMDenominator are read independently. No ratio is computed
                // here, so a zero denominator simply reads as 0 and raises no error.
                get { return this.DataEntity["BOMDenominator"] == null || this.DataEntity["BOMDenominator"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["BOMDenominator"]); }
                set { this.DataEntity["BOMDenominator"] = value; }
            }

            public long BOMEntryID
            {
                get { return this.DataEntity["BOMEntryID"] == null || this.DataEntity["BOMEntryID"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["BOMEntryID"]); }
                set { this.DataEntity["BOMEntryID"] = value; }
            }

            public long BOMID_Id
            {
                get { return this.DataEntity["BOMID_Id"] == null || this.DataEntity["BOMID_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["BOMID_Id"]); }
                set { this.DataEntity["BOMID_Id"] = value; }
            }

            public decimal BOMNumerator
            {
                get { return this.DataEntity["BOMNumerator"] == null || this.DataEntity["BOMNumerator"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["BOMNumerator"]); }
                set { this.DataEntity["BOMNumerator"] = value; }
            }

            public string BackFlushType
            {
                // The backflush type is stored text. An absent value reads as an empty string.
                get { return System.Convert.ToString(this.DataEntity["BackFlushType"]); }
                set { this.DataEntity["BackFlushType"] = value; }
            }

            public decimal BaseBOMDenominator
            {
                // The Base-prefixed numerator and denominator pairs are separate keys from
                // BOMNumerator, BOMDenominator, Numerator and Denominator. The view keeps them
                // independent and converts nothing between them.
                get { return this.DataEntity["BaseBOMDenominator"] == null || this.DataEntity["BaseBOMDenominator"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["BaseBOMDenominator"]); }
                set { this.DataEntity["BaseBOMDenominator"] = value; }
            }

            public decimal BaseBOMNumerator
            {
                get { return this.DataEntity["BaseBOMNumerator"] == null || this.DataEntity["BaseBOMNumerator"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["BaseBOMNumerator"]); }
                set { this.DataEntity["BaseBOMNumerator"] = value; }
            }

            public decimal BaseDenominator
            {
                get { return this.DataEntity["BaseDenominator"] == null || this.DataEntity["BaseDenominator"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["BaseDenominator"]); }
                set { this.DataEntity["BaseDenominator"] = value; }
            }

            public decimal BaseFixScrapQTY
            {
                // This key is spelled with upper-case QTY, while the unprefixed member uses
                // "FixScrapQty". Each accessor reads only its own spelling.
                get { return this.DataEntity["BaseFixScrapQTY"] == null || this.DataEntity["BaseFixScrapQTY"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["BaseFixScrapQTY"]); }
                set { this.DataEntity["BaseFixScrapQTY"] = value; }
            }

            public decimal BaseGoodReturnQty
            {
                // Each Base-prefixed quantity sits beside its unprefixed counterpart; for example,
                // BaseGoodReturnQty sits beside GoodReturnQty. Setting one never updates the
                // other.
                get { return this.DataEntity["BaseGoodReturnQty"] == null || this.DataEntity["BaseGoodReturnQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["BaseGoodReturnQty"]); }
                set { this.DataEntity["BaseGoodReturnQty"] = value; }
            }

            public decimal BaseIncDefectReturnQty
            {
                get { return this.DataEntity["BaseIncDefectReturnQty"] == null || this.DataEntity["BaseIncDefectReturnQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["BaseIncDefectReturnQty"]); }
                set { this.DataEntity["BaseIncDefectReturnQty"] = value; }
            }

            public decimal BaseMustQty
            {
                // BaseMustQty reads 0 when absent. It is independent of MustQty and of
                // BaseNeedQty.
                get { return this.DataEntity["BaseMustQty"] == null || this.DataEntity["BaseMustQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["BaseMustQty"]); }
                set { this.DataEntity["BaseMustQty"] = value; }
            }

            public decimal BaseNeedQty
            {
                get { return this.DataEntity["BaseNeedQty"] == null || this.DataEntity["BaseNeedQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["BaseNeedQty"]); }
                set { this.DataEntity["BaseNeedQty"] = value; }
            }

            public decimal BaseNoPickedQty
            {
                // The picked and not-picked base quantities are separate stored values. This view
                // does not derive one from the other, so a caller changing one must set the other
                // itself.
                get { return this.DataEntity["BaseNoPickedQty"] == null || this.DataEntity["BaseNoPickedQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["BaseNoPickedQty"]); }
                set { this.DataEntity["BaseNoPickedQty"] = value; }
            }

            public decimal BaseNumerator
            {
                get { return this.DataEntity["BaseNumerator"] == null || this.DataEntity["BaseNumerator"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["BaseNumerator"]); }
                set { this.DataEntity["BaseNumerator"] = value; }
            }

            public decimal BasePickedQty
            {
                get { return this.DataEntity["BasePickedQty"] == null || this.DataEntity["BasePickedQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["BasePickedQty"]); }
                set { this.DataEntity["BasePickedQty"] = value; }
            }

            public decimal BaseStdQty
            {
                // BaseStdQty reads 0 when null or DBNull. Convert.ToDecimal throws for stored text
                // that is not a number.
                get { return this.DataEntity["BaseStdQty"] == null || this.DataEntity["BaseStdQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["BaseStdQty"]); }
                set { this.DataEntity["BaseStdQty"] = value; }
            }

            public long BaseUnitID_Id
            {
                // The base unit id reads 0 when absent and is kept apart from UnitID_Id.
                get { return this.DataEntity["BaseUnitID_Id"] == null || this.DataEntity["BaseUnitID_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["BaseUnitID_Id"]); }
                set { this.DataEntity["BaseUnitID_Id"] = value; }
            }

            public decimal BaseWipQty
            {
                // BaseWipQty reads 0 when null or DBNull.
                get { return this.DataEntity["BaseWipQty"] == null || this.DataEntity["BaseWipQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["BaseWipQty"]); }
                set { this.DataEntity["BaseWipQty"] = value; }
            }

            public long ChildSupplyOrgId_Id
            {
                // The child supply org id reads 0 when absent. It is separate from SupplyOrg_Id
                // and SrcTransOrgId_Id.
                get { return this.DataEntity["ChildSupplyOrgId_Id"] == null || this.DataEntity["ChildSupplyOrgId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["ChildSupplyOrgId_Id"]); }
                set { this.DataEntity["ChildSupplyOrgId_Id"] = value; }
            }

            public decimal Denominator
            {
                // Denominator is read as stored. A zero reads as 0, and nothing here divides by
                // it.
                get { return this.DataEntity["Denominator"] == null || this.DataEntity["Denominator"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["Denominator"]); }
                set { this.DataEntity["Denominator"] = value; }
            }

            public string DosageType
            {
                // The dosage type is text, empty when absent.
                get { return System.Convert.ToString(this.DataEntity["DosageType"]); }
                set { this.DataEntity["DosageType"] = value; }
            }

            public DynamicObjectViewCollection<FEntity_Link> FEntity_LinkList
            {
                // Same fallback as PPBomEntryList: a row with no "FEntity_Link" collection
                // enumerates an empty, unstored collection.
                get { return new DynamicObjectViewCollection<FEntity_Link>((this.DataEntity["FEntity_Link"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
            }

            public decimal FixScrapQty
            {
                get { return this.DataEntity["FixScrapQty"] == null || this.DataEntity["FixScrapQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["FixScrapQty"]); }
                set { this.DataEntity["FixScrapQty"] = value; }
            }

            public decimal GoodReturnQty
            {
                get { return this.DataEntity["GoodReturnQty"] == null || this.DataEntity["GoodReturnQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["GoodReturnQty"]); }
                set { this.DataEntity["GoodReturnQty"] = value; }
            }

            public long GroupByOwnerID_Id
            {
                // The group-by owner id reads 0 when absent. It is independent of OwnerID_Id.
                get { return this.DataEntity["GroupByOwnerID_Id"] == null || this.DataEntity["GroupByOwnerID_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["GroupByOwnerID_Id"]); }
                set { this.DataEntity["GroupByOwnerID_Id"] = value; }
            }

            public decimal INCDefectReturnQty
            {
                // This key is spelled "INCDefectReturnQty", while the base one is
                // "BaseIncDefectReturnQty". The accessors use exactly these spellings.
                get { return this.DataEntity["INCDefectReturnQty"] == null || this.DataEntity["INCDefectReturnQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["INCDefectReturnQty"]); }
                set { this.DataEntity["INCDefectReturnQty"] = value; }
            }

            public bool IsKeyItem
            {
                // Null or DBNull reads as false. For other values, Convert.ToBoolean treats
                // non-zero numbers as true and accepts "True" or "False" text.
                get { return this.DataEntity["IsKeyItem"] == null || this.DataEntity["IsKeyItem"] is System.DBNull ? default(bool) : System.Convert.ToBoolean(this.DataEntity["IsKeyItem"]); }
                set { this.DataEntity["IsKeyItem"] = value; }
            }

            public string IssueType
            {
                get { return System.Convert.ToString(this.DataEntity["IssueType"]); }
                set { this.DataEntity["IssueType"] = value; }
            }

            public long Lot_Id
            {
                // Lot_Id and Lot_Text are separate keys. Setting the lot number text does not set
                // the id, and setting the id does not set the text.
                get { return this.DataEntity["Lot_Id"] == null || this.DataEntity["Lot_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["Lot_Id"]); }
                set { this.DataEntity["Lot_Id"] = value; }
            }

            public string Lot_Text
            {
                get { return System.Convert.ToString(this.DataEntity["Lot_Text"]); }
                set { this.DataEntity["Lot_Text"] = value; }
            }

            public string MEMO
            {
                get { return System.Convert.ToString(this.DataEntity["MEMO"]); }
                set { this.DataEntity["MEMO"] = value; }
            }

            public string MTONO
            {
                get { return System.Convert.ToString(this.DataEntity["MTONO"]); }
                set { this.DataEntity["MTONO"] = value; }
            }

            public IxbeNo.MFG.Common.BusinessEntity.PRD.MoBillSplitRowView.MATERIAL MaterialID
            {
                // Returns a PRD.MoBillSplitRowView.MATERIAL only when the stored value is a
                // DynamicObject, and null otherwise. The setter writes only "MaterialID", leaving
                // MaterialID_Id as it was.
                get { return this.DataEntity["MaterialID"] is DynamicObject o ? new IxbeNo.MFG.Common.BusinessEntity.PRD.MoBillSplitRowView.MATERIAL(o) : null; }
                set { this.DataEntity["MaterialID"] = value == null ? null : value.DataEntity; }
            }

            public long MaterialID_Id
            {
                get { return this.DataEntity["MaterialID_Id"] == null || this.DataEntity["MaterialID_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["MaterialID_Id"]); }
                set { this.DataEntity["MaterialID_Id"] = value; }
            }

            public string MaterialType
            {
                get { return System.Convert.ToString(this.DataEntity["MaterialType"]); }
                set { this.DataEntity["MaterialType"] = value; }
            }

            public decimal MustQty
            {
                get { return this.DataEntity["MustQty"] == null || this.DataEntity["MustQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["MustQty"]); }
                set { this.DataEntity["MustQty"] = value; }
            }

            public System.DateTime? NeedDate
            {
                // A missing need date reads as null rather than a default date. Text stored here
                // is parsed by Convert.ToDateTime with the current culture.
                get { return this.DataEntity["NeedDate"] == null || this.DataEntity["NeedDate"] is System.DBNull ? (System.DateTime?)null : System.Convert.ToDateTime(this.DataEntity["NeedDate"]); }
                set { this.DataEntity["NeedDate"] = value; }
            }

            public decimal NeedQty
            {
                get { return this.DataEntity["NeedQty"] == null || this.DataEntity["NeedQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["NeedQty"]); }
                set { this.DataEntity["NeedQty"] = value; }
            }

            public decimal NoPickedQty
            {
                // NoPickedQty and PickedQty are both stored values. Neither is computed from
                // MustQty here.
                get { return this.DataEntity["NoPickedQty"] == null || this.DataEntity["NoPickedQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["NoPickedQty"]); }
                set { this.DataEntity["NoPickedQty"] = value; }
            }

            public decimal Numerator
            {
                get { return this.DataEntity["Numerator"] == null || this.DataEntity["Numerator"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["Numerator"]); }
                set { this.DataEntity["Numerator"] = value; }
            }

            public long OwnerID_Id
            {
                // The owner id reads 0 when absent, and its owner type is kept as text in
                // OwnerTypeId.
                get { return this.DataEntity["OwnerID_Id"] == null || this.DataEntity["OwnerID_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["OwnerID_Id"]); }
                set { this.DataEntity["OwnerID_Id"] = value; }
            }

            public string OwnerTypeId
            {
                get { return System.Convert.ToString(this.DataEntity["OwnerTypeId"]); }
                set { this.DataEntity["OwnerTypeId"] = value; }
            }

            public string ParentRowId
            {
                // ParentRowId, RowId and PathEntryID are handled as plain strings. They are
                // compared or joined only by callers, never by this view.
                get { return System.Convert.ToString(this.DataEntity["ParentRowId"]); }
                set { this.DataEntity["ParentRowId"] = value; }
            }

            public string PathEntryID
            {
                get { return System.Convert.ToString(this.DataEntity["PathEntryID"]); }
                set { this.DataEntity["PathEntryID"] = value; }
            }

            public decimal PickedQty
            {
                get { return this.DataEntity["PickedQty"] == null || this.DataEntity["PickedQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["PickedQty"]); }
                set { this.DataEntity["PickedQty"] = value; }
            }

            public string PositionNO
            {
                get { return System.Convert.ToString(this.DataEntity["PositionNO"]); }
                set { this.DataEntity["PositionNO"] = value; }
            }

            public string ProjectNO
            {
                get { return System.Convert.ToString(this.DataEntity["ProjectNO"]); }
                set { this.DataEntity["ProjectNO"] = value; }
            }

            public string ReplaceGroup
            {
                get { return System.Convert.ToString(this.DataEntity["ReplaceGroup"]); }
                set { this.DataEntity["ReplaceGroup"] = value; }
            }

            public string ReplacePolicy
            {
                get { return System.Convert.ToString(this.DataEntity["ReplacePolicy"]); }
                set { this.DataEntity["ReplacePolicy"] = value; }
            }

            public long ReplacePriority
            {
                // ReplacePriority is read as a long. It reads 0 when null or DBNull, which is
                // indistinguishable from a stored priority of 0.
                get { return this.DataEntity["ReplacePriority"] == null || this.DataEntity["ReplacePriority"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["ReplacePriority"]); }
                set { this.DataEntity["ReplacePriority"] = value; }
            }

            public string ReplaceType
            {
                get { return System.Convert.ToString(this.DataEntity["ReplaceType"]); }
                set { this.DataEntity["ReplaceType"] = value; }
            }

            public int RowExpandType
            {
                // Convert.ToInt32 throws for a stored value outside the int range. A fractional
                // value rounds to the nearest integer, with ties going to even.
                get { return this.DataEntity["RowExpandType"] == null || this.DataEntity["RowExpandType"] is System.DBNull ? default(int) : System.Convert.ToInt32(this.DataEntity["RowExpandType"]); }
                set { this.DataEntity["RowExpandType"] = value; }
            }

            public string RowId
            {
                get { return System.Convert.ToString(this.DataEntity["RowId"]); }
                set { this.DataEntity["RowId"] = value; }
            }

            public decimal ScrapRate
            {
                // ScrapRate is returned as stored, with no scaling. A null or DBNull value reads
                // as 0.
                get { return this.DataEntity["ScrapRate"] == null || this.DataEntity["ScrapRate"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["ScrapRate"]); }
                set { this.DataEntity["ScrapRate"] = value; }
            }

            public int Seq
            {
                // The row sequence reads 0 when absent.
                get { return this.DataEntity["Seq"] == null || this.DataEntity["Seq"] is System.DBNull ? default(int) : System.Convert.ToInt32(this.DataEntity["Seq"]); }
                set { this.DataEntity["Seq"] = value; }
            }

            public long SrcTransOrgId_Id
            {
                // The three SrcTrans ids (org, stock, location) each read 0 when absent and are
                // set independently.
                get { return this.DataEntity["SrcTransOrgId_Id"] == null || this.DataEntity["SrcTransOrgId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["SrcTransOrgId_Id"]); }
                set { this.DataEntity["SrcTransOrgId_Id"] = value; }
            }

            public long SrcTransStockId_Id
            {
                get { return this.DataEntity["SrcTransStockId_Id"] == null || this.DataEntity["SrcTransStockId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["SrcTransStockId_Id"]); }
                set { this.DataEntity["SrcTransStockId_Id"] = value; }
            }

            public long SrcTransStockLocId_Id
            {
                get { return this.DataEntity["SrcTransStockLocId_Id"] == null || this.DataEntity["SrcTransStockLocId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["SrcTransStockLocId_Id"]); }
                set { this.DataEntity["SrcTransStockLocId_Id"] = value; }
            }

            public decimal StdQty
            {
                get { return this.DataEntity["StdQty"] == null || this.DataEntity["StdQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["StdQty"]); }
                set { this.DataEntity["StdQty"] = value; }
            }

            public long StockID_Id
            {
                // The stock id and stock location id read 0 when absent. Setting the stock does
                // not clear or change the location.
                get { return this.DataEntity["StockID_Id"] == null || this.DataEntity["StockID_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["StockID_Id"]); }
                set { this.DataEntity["StockID_Id"] = value; }
            }

            public long StockLocID_Id
            {
                get { return this.DataEntity["StockLocID_Id"] == null || this.DataEntity["StockLocID_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["StockLocID_Id"]); }
                set { this.DataEntity["StockLocID_Id"] = value; }
            }

            public string SubReqBillNO
            {
                get { return System.Convert.ToString(this.DataEntity["SubReqBillNO"]); }
                set { this.DataEntity["SubReqBillNO"] = value; }
            }

            /// <summary>
            /// The row-level SubReq keys carry the same names as the header's. Reading a row never
            /// falls back to the header's values.
            /// </summary>
            public long SubReqEntryId
            {
                get { return this.DataEntity["SubReqEntryId"] == null || this.DataEntity["SubReqEntryId"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["SubReqEntryId"]); }
                set { this.DataEntity["SubReqEntryId"] = value; }
            }

            public int SubReqEntrySeq
            {
                get { return this.DataEntity["SubReqEntrySeq"] == null || this.DataEntity["SubReqEntrySeq"] is System.DBNull ? default(int) : System.Convert.ToInt32(this.DataEntity["SubReqEntrySeq"]); }
                set { this.DataEntity["SubReqEntrySeq"] = value; }
            }

            public long SubReqId
            {
                get { return this.DataEntity["SubReqId"] == null || this.DataEntity["SubReqId"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["SubReqId"]); }
                set { this.DataEntity["SubReqId"] = value; }
            }

            public string SubReqType_Id
            {
                // As on the header, the row's SubReqType_Id is text, so an absent value reads as
                // an empty string, not 0.
                get { return System.Convert.ToString(this.DataEntity["SubReqType_Id"]); }
                set { this.DataEntity["SubReqType_Id"] = value; }
            }

            public long SupplyOrg_Id
            {
                // The supply org id reads 0 when null or DBNull.
                get { return this.DataEntity["SupplyOrg_Id"] == null || this.DataEntity["SupplyOrg_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["SupplyOrg_Id"]); }
                set { this.DataEntity["SupplyOrg_Id"] = value; }
            }

            public long UnitID_Id
            {
                get { return this.DataEntity["UnitID_Id"] == null || this.DataEntity["UnitID_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["UnitID_Id"]); }
                set { this.DataEntity["UnitID_Id"] = value; }
            }

            public decimal UseRate
            {
                // UseRate is returned as stored, with no scaling.
                get { return this.DataEntity["UseRate"] == null || this.DataEntity["UseRate"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["UseRate"]); }
                set { this.DataEntity["UseRate"] = value; }
            }

            public decimal WipQty
            {
                // WipQty reads 0 when absent and is independent of BaseWipQty.
                get { return this.DataEntity["WipQty"] == null || this.DataEntity["WipQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["WipQty"]); }
                set { this.DataEntity["WipQty"] = value; }
            }

            /// <summary>
            /// Wraps one BOM row object. Every member above reads and writes that object's keys.
            /// </summary>
            public PPBomEntry(DynamicObject obj) : base(obj) { }

            /// <summary>
            /// Null converts to null, so an absent row stays null.
            /// </summary>
            public static implicit operator PPBomEntry(DynamicObject obj)
            {
                return obj == null ? null : new PPBomEntry(obj);
            }

            public long Id
            {
                // Only a null Id is mapped to 0. Every other stored value goes through
                // Convert.ToInt64.
                get { return this.DataEntity["Id"] == null ? default(long) : Convert.ToInt64(this.DataEntity["Id"]); }
                set { this.DataEntity["Id"] = value; }
            }

        }
    }
}
