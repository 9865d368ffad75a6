/*
 * Gives typed read and write access to one result row of a bill-of-materials expansion, whose data
 * lives in a DynamicObject held by the IdView base as DataEntity. Each getter reads through a
 * static DynamicProperty descriptor and casts the raw value to the declared type. Most setters
 * pass the descriptor, a field key string, DataEntity and the value to the base SetValue method.
 * Most reference fields (material, BOM, units, organizations, owner) are read-only objects paired
 * with a writable _Id property, so a reference is changed by writing its id. Besides the
 * accessors, a row can test bits of its BomEntryControl flags and build a CalendarParameter, and a
 * DynamicObject converts implicitly into this wrapper.
 */
using System;
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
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
            /// <summary>
            /// Field descriptors shared by every instance; each accessor below hands DataEntity to
            /// one of them to read a value. Being static readonly, they can only be assigned in a
            /// static initializer or static constructor of this class, and every accessor depends
            /// on them.
            /// </summary>
            public static readonly DynamicProperty AccuDenominatorProperty;
            public static readonly DynamicProperty AccuDisassmbleRateProperty;
            public static readonly DynamicProperty AccuNumeratorProperty;
            public static readonly DynamicProperty ActualQtyProperty;
            public static readonly DynamicProperty AllowOverProperty;
            public static readonly DynamicProperty AuxPropIdProperty;
            /// <summary>
            /// Descriptors whose names end in _IdProperty pair with the reference descriptor just
            /// above them and carry that reference's numeric id, as the ID.* summaries on the _Id
            /// properties state.
            /// </summary>
            public static readonly DynamicProperty AuxPropId_IdProperty;
            public static readonly DynamicProperty BackFlushTypeProperty;
            public static readonly DynamicProperty BaseActDenominatorProperty;
            public static readonly DynamicProperty BaseActualQtyProperty;
            public static readonly DynamicProperty BaseDenominatorProperty;
            public static readonly DynamicProperty BaseExtQtyRProperty;
            public static readonly DynamicProperty BaseFixScrapQtyProperty;
            public static readonly DynamicProperty BaseNumeratorProperty;
            public static readonly DynamicProperty BaseQtyProperty;
            public static readonly DynamicProperty BaseUnitIdProperty;
            public static readonly DynamicProperty BaseUnitId_IdProperty;
            public static readonly DynamicProperty BatchQtyProperty;
            public static readonly DynamicProperty BillAccuDenominatorProperty;
            public static readonly DynamicProperty BillAccuNumeratorProperty;
            public static readonly DynamicProperty BillAccuYieldRateProperty;
            public static readonly DynamicProperty BomEntryControlProperty;
            public static readonly DynamicProperty BomEntryGuidProperty;
            public static readonly DynamicProperty BomEntryIdProperty;
            public static readonly DynamicProperty BomIdProperty;
            public static readonly DynamicProperty BomId_IdProperty;
            /// <summary>
            /// BomLevel, like BomEntryId, BomId_Id and the other ids, is read back as Int64, so the
            /// entity must store these as boxed longs.
            /// </summary>
            public static readonly DynamicProperty BomLevelProperty;
            public static readonly DynamicProperty DayIdProperty;
            public static readonly DynamicProperty DemandOrgIdProperty;
            public static readonly DynamicProperty DemandOrgId_IdProperty;
            public static readonly DynamicProperty DenominatorProperty;
            public static readonly DynamicProperty DISASSMBLERATEProperty;
            public static readonly DynamicProperty DosageTypeProperty;
            public static readonly DynamicProperty EffectDateProperty;
            public static readonly DynamicProperty ErpClsIdProperty;
            public static readonly DynamicProperty ExceptionCodeProperty;
            public static readonly DynamicProperty ExpireDateProperty;
            public static readonly DynamicProperty FISGETSCRAPProperty;
            public static readonly DynamicProperty FixScrapQtyProperty;
            public static readonly DynamicProperty InstockOrgIdProperty;
            public static readonly DynamicProperty InstockOrgId_IdProperty;
            public static readonly DynamicProperty IsExpandedProperty;
            public static readonly DynamicProperty IsKeyItemProperty;
            public static readonly DynamicProperty ISMinIssueQtyProperty;
            public static readonly DynamicProperty IsMrpRunProperty;
            public static readonly DynamicProperty ISSkipProperty;
            public static readonly DynamicProperty IsSubsKeyItemProperty;
            public static readonly DynamicProperty ISSUETYPEProperty;
            public static readonly DynamicProperty MaterialIdProperty;
            public static readonly DynamicProperty MaterialId_IdProperty;
            public static readonly DynamicProperty MaterialTypeProperty;
            public static readonly DynamicProperty MemoProperty;
            public static readonly DynamicProperty MtoNoProperty;
            public static readonly DynamicProperty NeedDateProperty;
            public static readonly DynamicProperty NeedQtyProperty;
            public static readonly DynamicProperty NumeratorProperty;
            public static readonly DynamicProperty OffsetTimeProperty;
            public static readonly DynamicProperty OperIdProperty;
            public static readonly DynamicProperty OPTQUEUEProperty;
            public static readonly DynamicProperty OverControlModeProperty;
            public static readonly DynamicProperty OverRateProperty;
            public static readonly DynamicProperty OWNERIDProperty;
            public static readonly DynamicProperty OWNERID_IdProperty;
            public static readonly DynamicProperty OWNERTYPEIDProperty;
            public static readonly DynamicProperty ParentEntryIdProperty;
            public static readonly DynamicProperty ParentUnitIdProperty;
            public static readonly DynamicProperty ParentUnitId_IdProperty;
            public static readonly DynamicProperty PathEntryIdProperty;
            public static readonly DynamicProperty PickOrgIdProperty;
            public static readonly DynamicProperty PickOrgId_IdProperty;
            public static readonly DynamicProperty PositionNoProperty;
            public static readonly DynamicProperty ProcessIdProperty;
            public static readonly DynamicProperty ProcessId_IdProperty;
            public static readonly DynamicProperty QtyProperty;
            public static readonly DynamicProperty ReplaceGroupProperty;
            public static readonly DynamicProperty ReplacePolicyProperty;
            public static readonly DynamicProperty ReplacePriorityProperty;
            public static readonly DynamicProperty ReplaceTypeProperty;
            /// <summary>
            /// RowId, ParentEntryId, PathEntryId and TopEntryId descriptors sit together here; of
            /// these, only ParentEntryId has an accessor in this class, typed String.
            /// </summary>
            public static readonly DynamicProperty RowIdProperty;
            public static readonly DynamicProperty ScrapRateProperty;
            public static readonly DynamicProperty SrcBillNoProperty;
            public static readonly DynamicProperty SrcEntryIdProperty;
            public static readonly DynamicProperty SrcFormIdProperty;
            public static readonly DynamicProperty SrcFormId_IdProperty;
            public static readonly DynamicProperty SrcInterIdProperty;
            public static readonly DynamicProperty SrcSeqNoProperty;
            public static readonly DynamicProperty StartDateProperty;
            public static readonly DynamicProperty STOCKIDProperty;
            public static readonly DynamicProperty STOCKID_IdProperty;
            public static readonly DynamicProperty STOCKLOCIDProperty;
            public static readonly DynamicProperty STOCKLOCID_IdProperty;
            public static readonly DynamicProperty SupplyDateProperty;
            public static readonly DynamicProperty SupplyGroupProperty;
            public static readonly DynamicProperty SupplyManagerEntryIdProperty;
            public static readonly DynamicProperty SupplyManagerIdProperty;
            public static readonly DynamicProperty SupplyManagerId_IdProperty;
            public static readonly DynamicProperty SUPPLYMODEProperty;
            public static readonly DynamicProperty SupplyOrgIdProperty;
            public static readonly DynamicProperty SupplyOrgId_IdProperty;
            public static readonly DynamicProperty SupRateProperty;
            public static readonly DynamicProperty TimeUnitProperty;
            public static readonly DynamicProperty TopEntryIdProperty;
            public static readonly DynamicProperty TotalGroupProperty;
            public static readonly DynamicProperty UnitIdProperty;
            public static readonly DynamicProperty UnitId_IdProperty;
            public static readonly DynamicProperty WorkCalIdProperty;
            public static readonly DynamicProperty WorkCalId_IdProperty;
            #endregion DynamicProperties

            #region FormProperties
            /// <summary>
            /// Builds a calendar parameter from this row, filling only CalId from the work calendar
            /// id; any other CalendarParameter members keep whatever the object initializer leaves
            /// them as, so callers must set them on the returned object themselves.
            /// </summary>
            public CalendarParameter ToCalendarParameter()
            {
                var param = new CalendarParameter { CalId = this.WorkCalId_Id };
                var itemID = this.MaterialId;
                return param;
            }
            #endregion

            /// <summary>
            /// Tests whether every bit of the given flag is set in BomEntryControl. Example:
            /// BomEntryControl = 6 (binary 110); attribute 2 gives 6 &amp; 2 = 2, so true;
            /// attribute 1 gives 0, so false; a combined attribute of 3 gives 6 &amp; 3 = 2, not 3,
            /// so false. An attribute whose value is 0 always returns true.
            /// </summary>
            public bool HasControlAttribute(IxbeNo.Core.MFG.EnumConst.Enums.BomExpand.Enu_BomExpandRowControl attribute)
            {
                // Both sides are cast to long because BomEntryControl is Int64 and the bitwise AND
                // must run on matching integer types.
                return (this.BomEntryControl & (long)attribute) == (long)attribute;
            }
            #region Constructions
            /// <summary>
            /// Wraps an existing row object; the accessors then read and write the base's
            /// DataEntity, so changes through this wrapper land on that row.
            /// </summary>
            public BomExpandResult(DynamicObject obj)
                : base(obj)
            {
            }

            /// <summary>
            /// Variant that also hands the form model to the base, for rows that belong to an open
            /// dynamic form; what the base does with the model is up to IdView.
            /// </summary>
            public BomExpandResult(IDynamicFormModel model, DynamicObject dataEntity)
                : base(model, dataEntity)
            {
            }

            /// <summary>
            /// Lets a DynamicObject be used wherever a BomExpandResult is expected, for example
            /// when assigning a row from an entity collection. Each conversion builds a new
            /// wrapper, so two conversions of the same row give two distinct wrapper objects.
            /// </summary>
            public static implicit operator BomExpandView.BomExpandResult(DynamicObject obj)
            {
                // A null row converts to a null wrapper instead of a wrapper around null, so
                // callers still need a null check after the conversion.
                if (obj != null)
                {
                    return new BomExpandView.BomExpandResult(obj);
                }
                return null;
            }
            #endregion

            #region PublicProperties
            /// <summary>
            /// Getters unbox the stored value straight to Decimal, so the entity must hold a boxed
            /// decimal; a null value makes the cast throw NullReferenceException and a boxed value
            /// of another numeric type makes it throw InvalidCastException.
            /// </summary>
            public Decimal AccuDenominator
            {
                get { return (Decimal)AccuDenominatorProperty.GetValue(this.DataEntity); }
                // The string is the field key passed to the base SetValue next to the descriptor;
                // it is kept separately from the property name, so renaming the property must not
                // change it.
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
            /// <summary>
            /// Boolean getters unbox in the same way, so a null stored value throws rather than
            /// reading as false.
            /// </summary>
            public Boolean AllowOver
            {
                get { return (Boolean)AllowOverProperty.GetValue(this.DataEntity); }
                set { this.SetValue(AllowOverProperty, "FAllowOver", this.DataEntity, value); }
            }
            /// <summary>
            /// The only reference field in this class with a setter. Assigning a wrapper stores its
            /// DataEntity, and assigning null stores null.
            /// </summary>
            public BD_FLEXSITEMDETAILV AuxPropId
            {
                get { return (BD_FLEXSITEMDETAILV)AuxPropIdProperty.GetValue(this.DataEntity); }
                // This setter calls the descriptor's SetValue directly and skips the keyed base
                // SetValue that every other setter here uses, so whatever that base method does
                // beyond storing the value does not happen for this field.
                set { AuxPropIdProperty.SetValue(this.DataEntity, value == null ? null : value.DataEntity); }
            }

            /// <summary>
            /// ID.AuxPropId
            /// </summary>
            public Int64 AuxPropId_Id
            {
                get { return (Int64)AuxPropId_IdProperty.GetValue(this.DataEntity); }
                // Writes the id under key FAuxPropId; the object setter above does not go through
                // this key.
                set { this.SetValue(AuxPropId_IdProperty, "FAuxPropId", this.DataEntity, value); }
            }
            /// <summary>
            /// Code-like fields such as BackFlushType, DosageType and ISSUETYPE are plain strings;
            /// a String cast passes null through, so an empty field reads as null.
            /// </summary>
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
            /// Read-only here; to change the base unit, write BaseUnitId_Id. A cast to a reference
            /// type passes null through, so this returns null when no unit object is loaded.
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
                // The key FBaseUnitId2 differs from the property name; the same pattern appears
                // for BomId, DayId, DemandOrgId, MaterialId, MtoNo, NeedDate and NeedQty, so
                // always copy the key string exactly.
                set { this.SetValue(BaseUnitId_IdProperty, "FBaseUnitId2", this.DataEntity, value); }
            }
            public Decimal BatchQty
            {
                get { return (Decimal)BatchQtyProperty.GetValue(this.DataEntity); }
                set { this.SetValue(BatchQtyProperty, "FBatchQty", this.DataEntity, value); }
            }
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
            public Decimal BillAccuYieldRate
            {
                get { return (Decimal)BillAccuYieldRateProperty.GetValue(this.DataEntity); }
                set { this.SetValue(BillAccuYieldRateProperty, "FBillAccuYieldRate", this.DataEntity, value); }
            }
            /// <summary>
            /// Bit flags read by HasControlAttribute. The setter replaces the whole value, so to
            /// add one flag combine it with the current value, for example BomEntryControl =
            /// BomEntryControl | (long)flag.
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
            /// Read-only like the other reference getters; change the BOM through BomId_Id.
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
                // Written under key FBomId2, not FBomId.
                set { this.SetValue(BomId_IdProperty, "FBomId2", this.DataEntity, value); }
            }
            public Int64 BomLevel
            {
                get { return (Int64)BomLevelProperty.GetValue(this.DataEntity); }
                set { this.SetValue(BomLevelProperty, "FBomLevel", this.DataEntity, value); }
            }
            public Int64 DayId
            {
                get { return (Int64)DayIdProperty.GetValue(this.DataEntity); }
                // Written under key FDayId2.
                set { this.SetValue(DayIdProperty, "FDayId2", this.DataEntity, value); }
            }
            /// <summary>
            /// Read-only; the demand organization changes only through DemandOrgId_Id below.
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
                // Written under key FDemandOrgId2, while InstockOrgId_Id below uses FInstockOrgId
                // without the suffix.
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
            /// EffectDate, ExpireDate and NeedDate are cast to DateTime?, so an empty date reads as
            /// null, unlike the Decimal, Int64 and Boolean accessors, which throw on null.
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
            public DateTime? ExpireDate
            {
                get { return (DateTime?)ExpireDateProperty.GetValue(this.DataEntity); }
                set { this.SetValue(ExpireDateProperty, "FExpireDate", this.DataEntity, value); }
            }
            public Boolean FISGETSCRAP
            {
                get { return (Boolean)FISGETSCRAPProperty.GetValue(this.DataEntity); }
                // The key is FISGETSCRAP, the same as the property name, because the name already
                // starts with F and no further prefix is added.
                set { this.SetValue(FISGETSCRAPProperty, "FISGETSCRAP", this.DataEntity, value); }
            }
            public Decimal FixScrapQty
            {
                get { return (Decimal)FixScrapQtyProperty.GetValue(this.DataEntity); }
                set { this.SetValue(FixScrapQtyProperty, "FFixScrapQty", this.DataEntity, value); }
            }
            /// <summary>
            /// Read-only; change it through InstockOrgId_Id.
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
                // The property name and key both begin with ISMinIssueQty in upper case; use the
                // same spelling when looking the field up by key elsewhere.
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
            /// Read-only material reference, read by ToCalendarParameter; change the material
            /// through MaterialId_Id.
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
                // Written under key FMaterialId2.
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
                // Written under key FMtoNo2.
                set { this.SetValue(MtoNoProperty, "FMtoNo2", this.DataEntity, value); }
            }
            public DateTime? NeedDate
            {
                get { return (DateTime?)NeedDateProperty.GetValue(this.DataEntity); }
                // Written under key FNeedDate2, and null is allowed because the value is
                // DateTime?.
                set { this.SetValue(NeedDateProperty, "FNeedDate2", this.DataEntity, value); }
            }
            public Decimal NeedQty
            {
                get { return (Decimal)NeedQtyProperty.GetValue(this.DataEntity); }
                // Written under key FNeedQty2.
                set { this.SetValue(NeedQtyProperty, "FNeedQty2", this.DataEntity, value); }
            }
            public Decimal Numerator
            {
                get { return (Decimal)NumeratorProperty.GetValue(this.DataEntity); }
                set { this.SetValue(NumeratorProperty, "FNumerator", this.DataEntity, value); }
            }
            /// <summary>
            /// OffsetTime is a Decimal and holds no unit itself; the row also has a TimeUnit
            /// descriptor.
            /// </summary>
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
                // The key FOptQueue uses different letter case from the property name OPTQUEUE, so
                // keep the key exactly as written.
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
            /// Read-only owner reference typed as Item; change it through OWNERID_Id.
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
                // Written under key FOWNERID, with no suffix.
                set { this.SetValue(OWNERID_IdProperty, "FOWNERID", this.DataEntity, value); }
            }
            /// <summary>
            /// Stored as a string next to the owner id and read back as null when empty.
            /// </summary>
            public String OWNERTYPEID
            {
                get { return (String)OWNERTYPEIDProperty.GetValue(this.DataEntity); }
                set { this.SetValue(OWNERTYPEIDProperty, "FOWNERTYPEID", this.DataEntity, value); }
            }
            /// <summary>
            /// Stored as a String, unlike the Int64 BomEntryId, so comparing a parent entry with
            /// entry ids needs a conversion. A null or empty value reads back unchanged.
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
