using System;
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.BusinessEntity;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.ENG.Calendar;
using IxbeNo.MFG.Common.BusinessEntity.ENG;

#pragma warning disable
namespace IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand
{
    public partial class BomExpandView : IdView
    {
        public partial class BomExpandResult : IdView
        {
            #region DynamicProperties
            public static readonly DynamicProperty AccuDenominatorProperty = RegisterProperty("FAccuDenominator", typeof(Decimal), typeof(BomExpandResult));
            public static readonly DynamicProperty AccuDisassmbleRateProperty = RegisterProperty("FAccuDisassmbleRate", typeof(Decimal), typeof(BomExpandResult));
            public static readonly DynamicProperty AccuNumeratorProperty = RegisterProperty("FAccuNumerator", typeof(Decimal), typeof(BomExpandResult));
            public static readonly DynamicProperty ActualQtyProperty = RegisterProperty("FActualQty", typeof(Decimal), typeof(BomExpandResult));
            public static readonly DynamicProperty AllowOverProperty = RegisterProperty("FAllowOver", typeof(Boolean), typeof(BomExpandResult));
            public static readonly DynamicProperty AuxPropIdProperty = RegisterProperty("FAuxPropId", typeof(BD_FLEXSITEMDETAILV), typeof(BomExpandResult));
            /// <summary>
            /// Registered under the same key "FAuxPropId" as the reference property above: one view
            /// returns the flex item object and the other returns its Int64 id.
            /// </summary>
            public static readonly DynamicProperty AuxPropId_IdProperty = RegisterProperty("FAuxPropId", typeof(Int64), typeof(BomExpandResult));
            public static readonly DynamicProperty BackFlushTypeProperty = RegisterProperty("FBackFlushType", typeof(String), typeof(BomExpandResult));
            public static readonly DynamicProperty BaseActDenominatorProperty = RegisterProperty("FBaseActDenominator", typeof(Decimal), typeof(BomExpandResult));
            public static readonly DynamicProperty BaseActualQtyProperty = RegisterProperty("FBaseActualQty", typeof(Decimal), typeof(BomExpandResult));
            public static readonly DynamicProperty BaseDenominatorProperty = RegisterProperty("FBaseDenominator", typeof(Decimal), typeof(BomExpandResult));
            public static readonly DynamicProperty BaseExtQtyRProperty = RegisterProperty("FBaseExtQtyR", typeof(Decimal), typeof(BomExpandResult));
            public static readonly DynamicProperty BaseFixScrapQtyProperty = RegisterProperty("FBaseFixScrapQty", typeof(Decimal), typeof(BomExpandResult));
            public static readonly DynamicProperty BaseNumeratorProperty = RegisterProperty("FBaseNumerator", typeof(Decimal), typeof(BomExpandResult));
            public static readonly DynamicProperty BaseQtyProperty = RegisterProperty("FBaseQty", typeof(Decimal), typeof(BomExpandResult));
            public static readonly DynamicProperty BaseUnitIdProperty = RegisterProperty("FBaseUnitId", typeof(UNIT), typeof(BomExpandResult));
            /// <summary>
            /// The id view uses the key "FBaseUnitId2" and the reference uses "FBaseUnitId", so
            /// these two are registered under different keys.
            /// </summary>
            public static readonly DynamicProperty BaseUnitId_IdProperty = RegisterProperty("FBaseUnitId2", typeof(Int64), typeof(BomExpandResult));
            public static readonly DynamicProperty BatchQtyProperty = RegisterProperty("FBatchQty", typeof(Decimal), typeof(BomExpandResult));
            public static readonly DynamicProperty BillAccuDenominatorProperty = RegisterProperty("FBillAccuDenominator", typeof(Decimal), typeof(BomExpandResult));
            public static readonly DynamicProperty BillAccuNumeratorProperty = RegisterProperty("FBillAccuNumerator", typeof(Decimal), typeof(BomExpandResult));
            public static readonly DynamicProperty BillAccuYieldRateProperty = RegisterProperty("FBillAccuYieldRate", typeof(Decimal), typeof(BomExpandResult));
            public static readonly DynamicProperty BomEntryControlProperty = RegisterProperty("FBomEntryControl", typeof(Int64), typeof(BomExpandResult));
            public static readonly DynamicProperty BomEntryGuidProperty = RegisterProperty("FBomEntryGuid", typeof(String), typeof(BomExpandResult));
            public static readonly DynamicProperty BomEntryIdProperty = RegisterProperty("FBomEntryId", typeof(Int64), typeof(BomExpandResult));
            public static readonly DynamicProperty BomIdProperty = RegisterProperty("FBomId", typeof(ENG_BOM), typeof(BomExpandResult));
            public static readonly DynamicProperty BomId_IdProperty = RegisterProperty("FBomId2", typeof(Int64), typeof(BomExpandResult));
            public static readonly DynamicProperty BomLevelProperty = RegisterProperty("FBomLevel", typeof(Int64), typeof(BomExpandResult));
            /// <summary>
            /// Keyed "FDayId2", with the 2 suffix that several other keys here also carry; the
            /// getter and setter below use this same key.
            /// </summary>
            public static readonly DynamicProperty DayIdProperty = RegisterProperty("FDayId2", typeof(Int64), typeof(BomExpandResult));
            public static readonly DynamicProperty DemandOrgIdProperty = RegisterProperty("FDemandOrgId", typeof(Organization), typeof(BomExpandResult));
            public static readonly DynamicProperty DemandOrgId_IdProperty = RegisterProperty("FDemandOrgId2", typeof(Int64), typeof(BomExpandResult));
            public static readonly DynamicProperty DenominatorProperty = RegisterProperty("FDenominator", typeof(Decimal), typeof(BomExpandResult));
            public static readonly DynamicProperty DISASSMBLERATEProperty = RegisterProperty("FDISASSMBLERATE", typeof(Decimal), typeof(BomExpandResult));
            public static readonly DynamicProperty DosageTypeProperty = RegisterProperty("FDosageType", typeof(String), typeof(BomExpandResult));
            public static readonly DynamicProperty EffectDateProperty = RegisterProperty("FEffectDate", typeof(DateTime), typeof(BomExpandResult));
            public static readonly DynamicProperty ErpClsIdProperty = RegisterProperty("FErpClsId", typeof(String), typeof(BomExpandResult));
            public static readonly DynamicProperty ExceptionCodeProperty = RegisterProperty("FExceptionCode", typeof(String), typeof(BomExpandResult));
            public static readonly DynamicProperty ExpireDateProperty = RegisterProperty("FExpireDate", typeof(DateTime), typeof(BomExpandResult));
            public static readonly DynamicProperty FISGETSCRAPProperty = RegisterProperty("FISGETSCRAP", typeof(Boolean), typeof(BomExpandResult));
            public static readonly DynamicProperty FixScrapQtyProperty = RegisterProperty("FFixScrapQty", typeof(Decimal), typeof(BomExpandResult));
            public static readonly DynamicProperty InstockOrgIdProperty = RegisterProperty("FInstockOrgId", typeof(Organization), typeof(BomExpandResult));
            /// <summary>
            /// Shares the key "FInstockOrgId" with the Organization reference above; both read the
            /// same field, typed differently.
            /// </summary>
            public static readonly DynamicProperty InstockOrgId_IdProperty = RegisterProperty("FInstockOrgId", typeof(Int64), typeof(BomExpandResult));
            public static readonly DynamicProperty IsExpandedProperty = RegisterProperty("FIsExpanded", typeof(Boolean), typeof(BomExpandResult));
            public static readonly DynamicProperty IsKeyItemProperty = RegisterProperty("FIsKeyItem", typeof(Boolean), typeof(BomExpandResult));
            public static readonly DynamicProperty ISMinIssueQtyProperty = RegisterProperty("FISMinIssueQty", typeof(Boolean), typeof(BomExpandResult));
            public static readonly DynamicProperty IsMrpRunProperty = RegisterProperty("FIsMrpRun", typeof(Boolean), typeof(BomExpandResult));
            public static readonly DynamicProperty ISSkipProperty = RegisterProperty("FISSkip", typeof(Boolean), typeof(BomExpandResult));
            public static readonly DynamicProperty IsSubsKeyItemProperty = RegisterProperty("FIsSubsKeyItem", typeof(Boolean), typeof(BomExpandResult));
            public static readonly DynamicProperty ISSUETYPEProperty = RegisterProperty("FISSUETYPE", typeof(String), typeof(BomExpandResult));
            public static readonly DynamicProperty MaterialIdProperty = RegisterProperty("FMaterialId", typeof(MATERIAL), typeof(BomExpandResult));
            public static readonly DynamicProperty MaterialId_IdProperty = RegisterProperty("FMaterialId2", typeof(Int64), typeof(BomExpandResult));
            public static readonly DynamicProperty MaterialTypeProperty = RegisterProperty("FMaterialType", typeof(String), typeof(BomExpandResult));
            public static readonly DynamicProperty MemoProperty = RegisterProperty("FMemo", typeof(String), typeof(BomExpandResult));
            public static readonly DynamicProperty MtoNoProperty = RegisterProperty("FMtoNo2", typeof(String), typeof(BomExpandResult));
            public static readonly DynamicProperty NeedDateProperty = RegisterProperty("FNeedDate2", typeof(DateTime), typeof(BomExpandResult));
            public static readonly DynamicProperty NeedQtyProperty = RegisterProperty("FNeedQty2", typeof(Decimal), typeof(BomExpandResult));
            public static readonly DynamicProperty NumeratorProperty = RegisterProperty("FNumerator", typeof(Decimal), typeof(BomExpandResult));
            public static readonly DynamicProperty OffsetTimeProperty = RegisterProperty("FOffsetTime", typeof(Decimal), typeof(BomExpandResult));
            public static readonly DynamicProperty OperIdProperty = RegisterProperty("FOperId", typeof(Int64), typeof(BomExpandResult));
            public static readonly DynamicProperty OPTQUEUEProperty = RegisterProperty("FOPTQUEUE", typeof(String), typeof(BomExpandResult));
            public static readonly DynamicProperty OverControlModeProperty = RegisterProperty("FOverControlMode", typeof(String), typeof(BomExpandResult));
            public static readonly DynamicProperty OverRateProperty = RegisterProperty("FOverRate", typeof(Decimal), typeof(BomExpandResult));
            public static readonly DynamicProperty OWNERIDProperty = RegisterProperty("FOWNERID", typeof(Item), typeof(BomExpandResult));
            /// <summary>
            /// Shares the key "FOWNERID" with the Item reference; the string OWNERTYPEID sits next
            /// to it on the row.
            /// </summary>
            public static readonly DynamicProperty OWNERID_IdProperty = RegisterProperty("FOWNERID", typeof(Int64), typeof(BomExpandResult));
            public static readonly DynamicProperty OWNERTYPEIDProperty = RegisterProperty("FOWNERTYPEID", typeof(String), typeof(BomExpandResult));
            public static readonly DynamicProperty ParentEntryIdProperty = RegisterProperty("FParentEntryId", typeof(String), typeof(BomExpandResult));
            public static readonly DynamicProperty ParentUnitIdProperty = RegisterProperty("FParentUnit", typeof(UNIT), typeof(BomExpandResult));
            /// <summary>
            /// The reference is keyed "FParentUnit" and this id is keyed "FParentUnitId", so the
            /// two names differ.
            /// </summary>
            public static readonly DynamicProperty ParentUnitId_IdProperty = RegisterProperty("FParentUnitId", typeof(Int64), typeof(BomExpandResult));
            public static readonly DynamicProperty PathEntryIdProperty = RegisterProperty("FPathEntryId", typeof(String), typeof(BomExpandResult));
            public static readonly DynamicProperty PickOrgIdProperty = RegisterProperty("FPickOrgId", typeof(Organization), typeof(BomExpandResult));
            public static readonly DynamicProperty PickOrgId_IdProperty = RegisterProperty("FPickOrgId", typeof(Int64), typeof(BomExpandResult));
            public static readonly DynamicProperty PositionNoProperty = RegisterProperty("FPositionNo", typeof(String), typeof(BomExpandResult));
            public static readonly DynamicProperty ProcessIdProperty = RegisterProperty("FProcessId", typeof(ENG_Work), typeof(BomExpandResult));
            public static readonly DynamicProperty ProcessId_IdProperty = RegisterProperty("FProcessId", typeof(Int64), typeof(BomExpandResult));
            public static readonly DynamicProperty QtyProperty = RegisterProperty("FQty", typeof(Decimal), typeof(BomExpandResult));
            public static readonly DynamicProperty ReplaceGroupProperty = RegisterProperty("FReplaceGroup", typeof(String), typeof(BomExpandResult));
            public static readonly DynamicProperty ReplacePolicyProperty = RegisterProperty("FReplacePolicy", typeof(String), typeof(BomExpandResult));
            /// <summary>
            /// Registered as Int32, unlike most ids here, which are Int64; cast accordingly when
            /// comparing.
            /// </summary>
            public static readonly DynamicProperty ReplacePriorityProperty = RegisterProperty("FReplacePriority", typeof(Int32), typeof(BomExpandResult));
            public static readonly DynamicProperty ReplaceTypeProperty = RegisterProperty("FReplaceType", typeof(String), typeof(BomExpandResult));
            public static readonly DynamicProperty RowIdProperty = RegisterProperty("FRowId", typeof(String), typeof(BomExpandResult));
            public static readonly DynamicProperty ScrapRateProperty = RegisterProperty("FScrapRate", typeof(Decimal), typeof(BomExpandResult));
            public static readonly DynamicProperty SrcBillNoProperty = RegisterProperty("FSrcBillNo", typeof(String), typeof(BomExpandResult));
            public static readonly DynamicProperty SrcEntryIdProperty = RegisterProperty("FSrcEntryId", typeof(Int64), typeof(BomExpandResult));
            public static readonly DynamicProperty SrcFormIdProperty = RegisterProperty("FSrcFormId", typeof(BOS_FORMMETA), typeof(BomExpandResult));
            public static readonly DynamicProperty SrcFormId_IdProperty = RegisterProperty("FSrcFormId", typeof(Int64), typeof(BomExpandResult));
            public static readonly DynamicProperty SrcInterIdProperty = RegisterProperty("FSrcInterId", typeof(Int64), typeof(BomExpandResult));
            /// <summary>
            /// Int32 sequence number, registered as such; SrcEntryId and SrcInterId are Int64.
            /// </summary>
            public static readonly DynamicProperty SrcSeqNoProperty = RegisterProperty("FSrcSeqNo", typeof(Int32), typeof(BomExpandResult));
            public static readonly DynamicProperty StartDateProperty = RegisterProperty("FStartDate", typeof(DateTime), typeof(BomExpandResult));
            public static readonly DynamicProperty STOCKIDProperty = RegisterProperty("FSTOCKID", typeof(ENG_MFStock), typeof(BomExpandResult));
            public static readonly DynamicProperty STOCKID_IdProperty = RegisterProperty("FSTOCKID", typeof(Int64), typeof(BomExpandResult));
            public static readonly DynamicProperty STOCKLOCIDProperty = RegisterProperty("FSTOCKLOCID", typeof(ENG_MFLoc), typeof(BomExpandResult));
            public static readonly DynamicProperty STOCKLOCID_IdProperty = RegisterProperty("FSTOCKLOCID", typeof(Int64), typeof(BomExpandResult));
            /// <summary>
            /// Registered as Decimal even though the name reads like a date, so callers get a
            /// number here, not a DateTime.
            /// </summary>
            public static readonly DynamicProperty SupplyDateProperty = RegisterProperty("FSupplyDate", typeof(Decimal), typeof(BomExpandResult));
            public static readonly DynamicProperty SupplyGroupProperty = RegisterProperty("FSupplyGroup", typeof(String), typeof(BomExpandResult));
            public static readonly DynamicProperty SupplyManagerEntryIdProperty = RegisterProperty("FSupplyManagerEntryId", typeof(Int64), typeof(BomExpandResult));
            public static readonly DynamicProperty SupplyManagerIdProperty = RegisterProperty("FSupplyManagerId", typeof(OPERATORDATA), typeof(BomExpandResult));
            public static readonly DynamicProperty SupplyManagerId_IdProperty = RegisterProperty("FSupplyManagerId", typeof(Int64), typeof(BomExpandResult));
            public static readonly DynamicProperty SUPPLYMODEProperty = RegisterProperty("FSUPPLYMODE", typeof(String), typeof(BomExpandResult));
            public static readonly DynamicProperty SupplyOrgIdProperty = RegisterProperty("FSupplyOrgId", typeof(Organization), typeof(BomExpandResult));
            public static readonly DynamicProperty SupplyOrgId_IdProperty = RegisterProperty("FSupplyOrgId", typeof(Int64), typeof(BomExpandResult));
            public static readonly DynamicProperty SupRateProperty = RegisterProperty("FSupRate", typeof(Decimal), typeof(BomExpandResult));
            public static readonly DynamicProperty TimeUnitProperty = RegisterProperty("FTimeUnit", typeof(String), typeof(BomExpandResult));
            public static readonly DynamicProperty TopEntryIdProperty = RegisterProperty("FTopEntryId", typeof(String), typeof(BomExpandResult));
            public static readonly DynamicProperty TotalGroupProperty = RegisterProperty("FTotalGroup", typeof(String), typeof(BomExpandResult));
            public static readonly DynamicProperty UnitIdProperty = RegisterProperty("FUnitId", typeof(UNIT), typeof(BomExpandResult));
            public static readonly DynamicProperty UnitId_IdProperty = RegisterProperty("FUnitId2", typeof(Int64), typeof(BomExpandResult));
            public static readonly DynamicProperty WorkCalIdProperty = RegisterProperty("FWorkCalId", typeof(TD_CALENDAR), typeof(BomExpandResult));
            public static readonly DynamicProperty WorkCalId_IdProperty = RegisterProperty("FWorkCalId", typeof(Int64), typeof(BomExpandResult));
            #endregion DynamicProperties

            #region FormProperties
            /// <summary>
            /// Builds the calendar query from the row's work calendar id only; the calendar id is
            /// the one value copied into the parameter.
            /// </summary>
            public CalendarParameter ToCalendarParameter()
            {
                // CalId is the numeric id of the work calendar, not the TD_CALENDAR reference, so
                // it works even when the reference object has not been loaded.
                var param = new CalendarParameter { CalId = this.WorkCalId_Id };
                var itemID = this.MaterialId;
                return param;
            }
            #endregion

            /// <summary>
            /// Reads the BomEntryControl bitmask of this row, so the enum values are treated as
            /// flags and several of them can be set on one row at once.
            /// </summary>
            public bool HasControlAttribute(IxbeNo.Core.MFG.EnumConst.Enums.BomExpand.Enu_BomExpandRowControl attribute)
            {
                // Bit-flag test: true only when every bit of the attribute is set in
                // BomEntryControl. Example: control 6 (binary 110) with attribute 4 gives 6 & 4 =
                // 4, so true; with attribute 1 it gives 0, so false. An attribute whose value is 0
                // always returns true, because x & 0 == 0.
                return (this.BomEntryControl & (long)attribute) == (long)attribute;
            }
            #region Constructions
            /// <summary>
            /// Wraps an existing data record; the properties below read and write that record
            /// rather than copying it.
            /// </summary>
            public BomExpandResult(DynamicObject obj)
                : base(obj)
            {
            }

            /// <summary>
            /// Wraps a record that belongs to a form model. Setters that go through SetValue pass
            /// the field key along with the value.
            /// </summary>
            public BomExpandResult(IDynamicFormModel model, DynamicObject dataEntity)
                : base(model, dataEntity)
            {
            }

            /// <summary>
            /// Lets a DynamicObject be passed where a BomExpandResult is expected. A null object
            /// gives null rather than a wrapper around null, so callers can test the result for
            /// null.
            /// </summary>
            public static implicit operator BomExpandView.BomExpandResult(DynamicObject obj)
            {
                if (obj != null)
                {
                    // Each conversion builds a new wrapper over the same DynamicObject, so changes
                    // made through any of the wrappers land in that one data record.
                    return new BomExpandView.BomExpandResult(obj);
                }
                return null;
            }
            #endregion

            #region PublicProperties
            public Decimal AccuDenominator
            {
                // Unboxes straight to Decimal, so a null stored in this field throws here. The
                // other value-type getters in this class unbox the same way.
                get { return (Decimal)AccuDenominatorProperty.GetValue(this.DataEntity); }
                set { this.SetValue(AccuDenominatorProperty, "FAccuDenominator", this.DataEntity, value); }
            }
            public Decimal AccuDisassmbleRate
            {
                get { return (Decimal)AccuDisassmbleRateProperty.GetValue(this.DataEntity); }
                set { this.SetValue(AccuDisassmbleRateProperty, "FAccuDisassmbleRate", this.DataEntity, value); }
            }
            public Decimal AccuNumerator
            {
                get { return (Decimal)AccuNumeratorProperty.GetValue(this.DataEntity); }
                set { this.SetValue(AccuNumeratorProperty, "FAccuNumerator", this.DataEntity, value); }
            }
            public Decimal ActualQty
            {
                get { return (Decimal)ActualQtyProperty.GetValue(this.DataEntity); }
                set { this.SetValue(ActualQtyProperty, "FActualQty", this.DataEntity, value); }
            }
            public Boolean AllowOver
            {
                get { return (Boolean)AllowOverProperty.GetValue(this.DataEntity); }
                set { this.SetValue(AllowOverProperty, "FAllowOver", this.DataEntity, value); }
            }
            /// <summary>
            /// Reference view of the auxiliary property. To change only the id, use AuxPropId_Id.
            /// </summary>
            public BD_FLEXSITEMDETAILV AuxPropId
            {
                get { return (BD_FLEXSITEMDETAILV)AuxPropIdProperty.GetValue(this.DataEntity); }
                // Writes the inner DataEntity of the given object straight to the field without
                // SetValue, so no field key is passed. Assigning null clears the reference.
                set { AuxPropIdProperty.SetValue(this.DataEntity, value == null ? null : value.DataEntity); }
            }

            /// <summary>
            /// ID.AuxPropId
            /// </summary>
            public Int64 AuxPropId_Id
            {
                get { return (Int64)AuxPropId_IdProperty.GetValue(this.DataEntity); }
                set { this.SetValue(AuxPropId_IdProperty, "FAuxPropId", this.DataEntity, value); }
            }
            public String BackFlushType
            {
                get { return (String)BackFlushTypeProperty.GetValue(this.DataEntity); }
                set { this.SetValue(BackFlushTypeProperty, "FBackFlushType", this.DataEntity, value); }
            }
            public Decimal BaseActDenominator
            {
                get { return (Decimal)BaseActDenominatorProperty.GetValue(this.DataEntity); }
                set { this.SetValue(BaseActDenominatorProperty, "FBaseActDenominator", this.DataEntity, value); }
            }
            public Decimal BaseActualQty
            {
                get { return (Decimal)BaseActualQtyProperty.GetValue(this.DataEntity); }
                set { this.SetValue(BaseActualQtyProperty, "FBaseActualQty", this.DataEntity, value); }
            }
            /// <summary>
            /// Base-unit counterpart of Denominator, stored separately so the two units are never
            /// converted into each other here.
            /// </summary>
            public Decimal BaseDenominator
            {
                get { return (Decimal)BaseDenominatorProperty.GetValue(this.DataEntity); }
                set { this.SetValue(BaseDenominatorProperty, "FBaseDenominator", this.DataEntity, value); }
            }
            public Decimal BaseExtQtyR
            {
                get { return (Decimal)BaseExtQtyRProperty.GetValue(this.DataEntity); }
                set { this.SetValue(BaseExtQtyRProperty, "FBaseExtQtyR", this.DataEntity, value); }
            }
            public Decimal BaseFixScrapQty
            {
                get { return (Decimal)BaseFixScrapQtyProperty.GetValue(this.DataEntity); }
                set { this.SetValue(BaseFixScrapQtyProperty, "FBaseFixScrapQty", this.DataEntity, value); }
            }
            public Decimal BaseNumerator
            {
                get { return (Decimal)BaseNumeratorProperty.GetValue(this.DataEntity); }
                set { this.SetValue(BaseNumeratorProperty, "FBaseNumerator", this.DataEntity, value); }
            }
            public Decimal BaseQty
            {
                get { return (Decimal)BaseQtyProperty.GetValue(this.DataEntity); }
                set { this.SetValue(BaseQtyProperty, "FBaseQty", this.DataEntity, value); }
            }
            /// <summary>
            /// Read-only reference. The unit is changed through BaseUnitId_Id, which writes
            /// "FBaseUnitId2".
            /// </summary>
            public UNIT BaseUnitId
            {
                get { return (UNIT)BaseUnitIdProperty.GetValue(this.DataEntity); }
            }

            /// <summary>
            /// ID.BaseUnitId
            /// </summary>
            public Int64 BaseUnitId_Id
            {
                get { return (Int64)BaseUnitId_IdProperty.GetValue(this.DataEntity); }
                set { this.SetValue(BaseUnitId_IdProperty, "FBaseUnitId2", this.DataEntity, value); }
            }
            public Decimal BatchQty
            {
                get { return (Decimal)BatchQtyProperty.GetValue(this.DataEntity); }
                set { this.SetValue(BatchQtyProperty, "FBatchQty", this.DataEntity, value); }
            }
            /// <summary>
            /// Bill-level accumulated denominator, stored apart from AccuDenominator; the two are
            /// set independently.
            /// </summary>
            public Decimal BillAccuDenominator
            {
                get { return (Decimal)BillAccuDenominatorProperty.GetValue(this.DataEntity); }
                set { this.SetValue(BillAccuDenominatorProperty, "FBillAccuDenominator", this.DataEntity, value); }
            }
            public Decimal BillAccuNumerator
            {
                get { return (Decimal)BillAccuNumeratorProperty.GetValue(this.DataEntity); }
                set { this.SetValue(BillAccuNumeratorProperty, "FBillAccuNumerator", this.DataEntity, value); }
            }
            /// <summary>
            /// Stored as a Decimal rate field. Nothing in this class derives it from the numerator
            /// or denominator.
            /// </summary>
            public Decimal BillAccuYieldRate
            {
                get { return (Decimal)BillAccuYieldRateProperty.GetValue(this.DataEntity); }
                set { this.SetValue(BillAccuYieldRateProperty, "FBillAccuYieldRate", this.DataEntity, value); }
            }
            /// <summary>
            /// Raw bitmask that HasControlAttribute reads; write the combined flags here rather
            /// than one enum value if several flags must stay set.
            /// </summary>
            public Int64 BomEntryControl
            {
                get { return (Int64)BomEntryControlProperty.GetValue(this.DataEntity); }
                set { this.SetValue(BomEntryControlProperty, "FBomEntryControl", this.DataEntity, value); }
            }
            public String BomEntryGuid
            {
                get { return (String)BomEntryGuidProperty.GetValue(this.DataEntity); }
                set { this.SetValue(BomEntryGuidProperty, "FBomEntryGuid", this.DataEntity, value); }
            }
            public Int64 BomEntryId
            {
                get { return (Int64)BomEntryIdProperty.GetValue(this.DataEntity); }
                set { this.SetValue(BomEntryIdProperty, "FBomEntryId", this.DataEntity, value); }
            }
            /// <summary>
            /// Read-only reference. The BOM is changed through BomId_Id.
            /// </summary>
            public ENG_BOM BomId
            {
                get { return (ENG_BOM)BomIdProperty.GetValue(this.DataEntity); }
            }

            /// <summary>
            /// ID.BomId
            /// </summary>
            public Int64 BomId_Id
            {
                get { return (Int64)BomId_IdProperty.GetValue(this.DataEntity); }
                set { this.SetValue(BomId_IdProperty, "FBomId2", this.DataEntity, value); }
            }
            /// <summary>
            /// Depth of this row in the expansion tree, kept as Int64 as registered.
            /// </summary>
            public Int64 BomLevel
            {
                get { return (Int64)BomLevelProperty.GetValue(this.DataEntity); }
                set { this.SetValue(BomLevelProperty, "FBomLevel", this.DataEntity, value); }
            }
            public Int64 DayId
            {
                get { return (Int64)DayIdProperty.GetValue(this.DataEntity); }
                set { this.SetValue(DayIdProperty, "FDayId2", this.DataEntity, value); }
            }
            /// <summary>
            /// Read-only reference. The demand organisation is changed through DemandOrgId_Id.
            /// </summary>
            public Organization DemandOrgId
            {
                get { return (Organization)DemandOrgIdProperty.GetValue(this.DataEntity); }
            }

            /// <summary>
            /// ID.DemandOrgId
            /// </summary>
            public Int64 DemandOrgId_Id
            {
                get { return (Int64)DemandOrgId_IdProperty.GetValue(this.DataEntity); }
                set { this.SetValue(DemandOrgId_IdProperty, "FDemandOrgId2", this.DataEntity, value); }
            }
            public Decimal Denominator
            {
                get { return (Decimal)DenominatorProperty.GetValue(this.DataEntity); }
                set { this.SetValue(DenominatorProperty, "FDenominator", this.DataEntity, value); }
            }
            public Decimal DISASSMBLERATE
            {
                get { return (Decimal)DISASSMBLERATEProperty.GetValue(this.DataEntity); }
                set { this.SetValue(DISASSMBLERATEProperty, "FDISASSMBLERATE", this.DataEntity, value); }
            }
            public String DosageType
            {
                get { return (String)DosageTypeProperty.GetValue(this.DataEntity); }
                set { this.SetValue(DosageTypeProperty, "FDosageType", this.DataEntity, value); }
            }
            /// <summary>
            /// Nullable: a stored null comes back as null rather than DateTime.MinValue, so test
            /// HasValue before using it.
            /// </summary>
            public DateTime? EffectDate
            {
                get { return (DateTime?)EffectDateProperty.GetValue(this.DataEntity); }
                set { this.SetValue(EffectDateProperty, "FEffectDate", this.DataEntity, value); }
            }
            public String ErpClsId
            {
                get { return (String)ErpClsIdProperty.GetValue(this.DataEntity); }
                set { this.SetValue(ErpClsIdProperty, "FErpClsId", this.DataEntity, value); }
            }
            public String ExceptionCode
            {
                get { return (String)ExceptionCodeProperty.GetValue(this.DataEntity); }
                set { this.SetValue(ExceptionCodeProperty, "FExceptionCode", this.DataEntity, value); }
            }
            /// <summary>
            /// Nullable like EffectDate; a null expiry date reaches the caller unchanged.
            /// </summary>
            public DateTime? ExpireDate
            {
                get { return (DateTime?)ExpireDateProperty.GetValue(this.DataEntity); }
                set { this.SetValue(ExpireDateProperty, "FExpireDate", this.DataEntity, value); }
            }
            public Boolean FISGETSCRAP
            {
                get { return (Boolean)FISGETSCRAPProperty.GetValue(this.DataEntity); }
                set { this.SetValue(FISGETSCRAPProperty, "FISGETSCRAP", this.DataEntity, value); }
            }
            public Decimal FixScrapQty
            {
                get { return (Decimal)FixScrapQtyProperty.GetValue(this.DataEntity); }
                set { this.SetValue(FixScrapQtyProperty, "FFixScrapQty", this.DataEntity, value); }
            }
            /// <summary>
            /// Read-only reference. The in-stock organisation is changed through InstockOrgId_Id.
            /// </summary>
            public Organization InstockOrgId
            {
                get { return (Organization)InstockOrgIdProperty.GetValue(this.DataEntity); }
            }

            /// <summary>
            /// ID.InstockOrgId
            /// </summary>
            public Int64 InstockOrgId_Id
            {
                get { return (Int64)InstockOrgId_IdProperty.GetValue(this.DataEntity); }
                set { this.SetValue(InstockOrgId_IdProperty, "FInstockOrgId", this.DataEntity, value); }
            }
            public Boolean IsExpanded
            {
                get { return (Boolean)IsExpandedProperty.GetValue(this.DataEntity); }
                set { this.SetValue(IsExpandedProperty, "FIsExpanded", this.DataEntity, value); }
            }
            public Boolean IsKeyItem
            {
                get { return (Boolean)IsKeyItemProperty.GetValue(this.DataEntity); }
                set { this.SetValue(IsKeyItemProperty, "FIsKeyItem", this.DataEntity, value); }
            }
            /// <summary>
            /// ISMinIssueQty
            /// </summary>
            public Boolean ISMinIssueQty
            {
                get { return (Boolean)ISMinIssueQtyProperty.GetValue(this.DataEntity); }
                set { this.SetValue(ISMinIssueQtyProperty, "FISMinIssueQty", this.DataEntity, value); }
            }
            public Boolean IsMrpRun
            {
                get { return (Boolean)IsMrpRunProperty.GetValue(this.DataEntity); }
                set { this.SetValue(IsMrpRunProperty, "FIsMrpRun", this.DataEntity, value); }
            }
            public Boolean ISSkip
            {
                get { return (Boolean)ISSkipProperty.GetValue(this.DataEntity); }
                set { this.SetValue(ISSkipProperty, "FISSkip", this.DataEntity, value); }
            }
            public Boolean IsSubsKeyItem
            {
                get { return (Boolean)IsSubsKeyItemProperty.GetValue(this.DataEntity); }
                set { this.SetValue(IsSubsKeyItemProperty, "FIsSubsKeyItem", this.DataEntity, value); }
            }
            public String ISSUETYPE
            {
                get { return (String)ISSUETYPEProperty.GetValue(this.DataEntity); }
                set { this.SetValue(ISSUETYPEProperty, "FISSUETYPE", this.DataEntity, value); }
            }
            /// <summary>
            /// Read-only reference. The material is changed through MaterialId_Id.
            /// </summary>
            public MATERIAL MaterialId
            {
                get { return (MATERIAL)MaterialIdProperty.GetValue(this.DataEntity); }
            }

            /// <summary>
            /// ID.MaterialId
            /// </summary>
            public Int64 MaterialId_Id
            {
                get { return (Int64)MaterialId_IdProperty.GetValue(this.DataEntity); }
                set { this.SetValue(MaterialId_IdProperty, "FMaterialId2", this.DataEntity, value); }
            }
            public String MaterialType
            {
                get { return (String)MaterialTypeProperty.GetValue(this.DataEntity); }
                set { this.SetValue(MaterialTypeProperty, "FMaterialType", this.DataEntity, value); }
            }
            public String Memo
            {
                get { return (String)MemoProperty.GetValue(this.DataEntity); }
                set { this.SetValue(MemoProperty, "FMemo", this.DataEntity, value); }
            }
            public String MtoNo
            {
                get { return (String)MtoNoProperty.GetValue(this.DataEntity); }
                set { this.SetValue(MtoNoProperty, "FMtoNo2", this.DataEntity, value); }
            }
            /// <summary>
            /// Nullable date read from "FNeedDate2"; callers must handle null.
            /// </summary>
            public DateTime? NeedDate
            {
                get { return (DateTime?)NeedDateProperty.GetValue(this.DataEntity); }
                set { this.SetValue(NeedDateProperty, "FNeedDate2", this.DataEntity, value); }
            }
            /// <summary>
            /// Read from "FNeedQty2", a separate field from Qty and BaseQty.
            /// </summary>
            public Decimal NeedQty
            {
                get { return (Decimal)NeedQtyProperty.GetValue(this.DataEntity); }
                set { this.SetValue(NeedQtyProperty, "FNeedQty2", this.DataEntity, value); }
            }
            /// <summary>
            /// Numerator and Denominator are stored as two Decimal fields, not a single ratio.
            /// Example: numerator 3 and denominator 2 describe 1.5 per parent unit; keep the
            /// denominator non-zero before dividing.
            /// </summary>
            public Decimal Numerator
            {
                get { return (Decimal)NumeratorProperty.GetValue(this.DataEntity); }
                set { this.SetValue(NumeratorProperty, "FNumerator", this.DataEntity, value); }
            }
            public Decimal OffsetTime
            {
                get { return (Decimal)OffsetTimeProperty.GetValue(this.DataEntity); }
                set { this.SetValue(OffsetTimeProperty, "FOffsetTime", this.DataEntity, value); }
            }
            public Int64 OperId
            {
                get { return (Int64)OperIdProperty.GetValue(this.DataEntity); }
                set { this.SetValue(OperIdProperty, "FOperId", this.DataEntity, value); }
            }
            public String OPTQUEUE
            {
                get { return (String)OPTQUEUEProperty.GetValue(this.DataEntity); }
                set { this.SetValue(OPTQUEUEProperty, "FOptQueue", this.DataEntity, value); }
            }
            public String OverControlMode
            {
                get { return (String)OverControlModeProperty.GetValue(this.DataEntity); }
                set { this.SetValue(OverControlModeProperty, "FOverControlMode", this.DataEntity, value); }
            }
            public Decimal OverRate
            {
                get { return (Decimal)OverRateProperty.GetValue(this.DataEntity); }
                set { this.SetValue(OverRateProperty, "FOverRate", this.DataEntity, value); }
            }
            /// <summary>
            /// Read-only reference. The owner is changed through OWNERID_Id; OWNERTYPEID is held in
            /// a separate field.
            /// </summary>
            public Item OWNERID
            {
                get { return (Item)OWNERIDProperty.GetValue(this.DataEntity); }
            }

            /// <summary>
            /// ID.OWNERID
            /// </summary>
            public Int64 OWNERID_Id
            {
                get { return (Int64)OWNERID_IdProperty.GetValue(this.DataEntity); }
                set { this.SetValue(OWNERID_IdProperty, "FOWNERID", this.DataEntity, value); }
            }
            public String OWNERTYPEID
            {
                get { return (String)OWNERTYPEIDProperty.GetValue(this.DataEntity); }
                set { this.SetValue(OWNERTYPEIDProperty, "FOWNERTYPEID", this.DataEntity, value); }
            }
            /// <summary>
            /// String id of the parent row; PathEntryId and TopEntryId are kept as strings in the
            /// same way.
            /// </summary>
            public String ParentEntryId
            {
                get { return (String)ParentEntryIdProperty.GetValue(this.DataEntity); }
                set { this.SetValue(ParentEntryIdProperty, "FParentEntryId", this.DataEntity, value); }
            }
            #endregion PublicProperties
        }
    }
}
