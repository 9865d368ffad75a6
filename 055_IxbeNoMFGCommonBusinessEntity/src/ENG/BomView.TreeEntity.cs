/*
 * Exposes one row of a bill-of-materials tree entry as typed .NET properties over the
 * DynamicObject held in base.DataEntity. Each getter reads the row through its per-field property
 * descriptor and casts the boxed result to the declared type. Most setters pass that descriptor, a
 * field key string, the row and the value to the inherited SetValue, while the AuxPropId,
 * STOCKLOCID and Seq setters write through the descriptor directly. Links to other records appear
 * as a view-typed property paired with a long _Id property. The only state of its own is a lazily
 * built wrapper for the nested lot-based quantity rows; every other getter reads DataEntity afresh
 * on each call.
 */
namespace IxbeNo.MFG.Common.BusinessEntity.ENG
{
    using System;
    using System.ComponentModel;
    using Kingdee.BOS;
    using Kingdee.BOS.Core;
    using Kingdee.BOS.Core.Util;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Orm.Metadata.DataEntity;

    public partial class BomView : NameNumberMasterIdView 
    {
        public partial class TreeEntity : IdView 
        {
            /// <summary>
            /// [Browsable(false)] on this and every other property keeps them out of designer
            /// property grids and other TypeDescriptor-driven UI; it has no effect on code access
            /// or on the stored data.
            /// </summary>
            [Browsable(false)]
            public decimal ActualQty
            {
                // Unboxing cast: the stored object must be a boxed decimal. A null stored value
                // throws NullReferenceException and a boxed int or double throws
                // InvalidCastException, so this getter never converts between numeric types; for
                // example, a stored boxed 5 (int) fails while a stored 5m returns 5.
                get => 
                    ((decimal) ActualQtyProperty.GetValue(base.DataEntity));
                set
                {
                    // Writes go through the inherited SetValue with the descriptor, the key
                    // "FActualQty", the row and the value, so any handling that method applies per
                    // key happens on each assignment instead of a bare descriptor write.
                    base.SetValue(ActualQtyProperty, "FActualQty", base.DataEntity, value);
                }
            }

            [Browsable(false)]
            public bool ALLOWOVER
            {
                // Same unboxing rule as the decimal fields: a null stored value for this bool
                // throws instead of reading as false.
                get => 
                    ((bool) ALLOWOVERProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(ALLOWOVERProperty, "FALLOWOVER", base.DataEntity, value);
                }
            }

            [Browsable(false)]
            public BD_FLEXSITEMDETAILV AuxPropId
            {
                // The stored value is a raw DynamicObject, not the view type; the inner cast
                // exposes it as DynamicObject and the outer cast relies on the conversion that
                // BD_FLEXSITEMDETAILV declares from DynamicObject to produce the view.
                get => 
                    (BD_FLEXSITEMDETAILV) (DynamicObject) AuxPropIdProperty.GetValue(base.DataEntity);
                // Unwraps the view before storing, so the row keeps holding a raw DynamicObject
                // that the getter can convert back: null clears the link, anything else stores the
                // view's own DataEntity. This bypasses the inherited SetValue, so no field key
                // accompanies the write.
                set => 
                    AuxPropIdProperty.SetValue(base.DataEntity, (value == null) ? null : value.DataEntity);
            }

            /// <summary>
            /// Keeps the same link as a plain long beside the AuxPropId view; unlike the AuxPropId
            /// setter, this one goes through SetValue with the key "FAuxPropId".
            /// </summary>
            [Browsable(false)]
            public long AuxPropId_Id
            {
                get => 
                    ((long) AuxPropId_IdProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(AuxPropId_IdProperty, "FAuxPropId", base.DataEntity, value);
                }
            }

            [Browsable(false)]
            public string BACKFLUSHTYPE
            {
                // Reference cast: a null stored string comes back as null rather than throwing,
                // unlike the numeric and bool getters.
                get => 
                    ((string) BACKFLUSHTYPEProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(BACKFLUSHTYPEProperty, "FBACKFLUSHTYPE", base.DataEntity, value);
                }
            }

            /// <summary>
            /// Only stores the value; nothing in this class relates BaseDenominator to
            /// BaseNumerator, so setting BaseNumerator to 2 leaves this field as it was and a
            /// caller changing a ratio must assign both parts.
            /// </summary>
            [Browsable(false)]
            public decimal BaseDenominator
            {
                get => 
                    ((decimal) BaseDenominatorProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(BaseDenominatorProperty, "FBaseDenominator", base.DataEntity, value);
                }
            }

            [Browsable(false)]
            public decimal BaseFixscrapQty
            {
                get => 
                    ((decimal) BaseFixscrapQtyProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(BaseFixscrapQtyProperty, "FBaseFixscrapQty", base.DataEntity, value);
                }
            }

            [Browsable(false)]
            public decimal BaseNumerator
            {
                get => 
                    ((decimal) BaseNumeratorProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(BaseNumeratorProperty, "FBaseNumerator", base.DataEntity, value);
                }
            }

            /// <summary>
            /// Cache for the wrapper returned below; null until the first read of
            /// BOMCHILDLOTBASEDQTYList, then reused for the life of this TreeEntity.
            /// </summary>
            private DynamicObjectViewCollection<BOMCHILDLOTBASEDQTY> _BOMCHILDLOTBASEDQTYList;

            /// <summary>
            /// No setter: callers change the lot-based quantity rows through the returned
            /// collection rather than replacing it.
            /// </summary>
            [Browsable(false)]
            public DynamicObjectViewCollection<BOMCHILDLOTBASEDQTY> BOMCHILDLOTBASEDQTYList
            {
                get
                {
                    // Built once via ??: the first read wraps the DynamicObjectCollection taken
                    // from the row, together with base.Model and the key "FBOMCHILDLOTBASEDQTY";
                    // later reads return that same wrapper without reading the row again, so a
                    // collection object swapped into the row afterwards would not be picked up
                    // here.
                    this._BOMCHILDLOTBASEDQTYList = this._BOMCHILDLOTBASEDQTYList ?? new DynamicObjectViewCollection4Model<BOMCHILDLOTBASEDQTY>(base.Model, "FBOMCHILDLOTBASEDQTY", (DynamicObjectCollection) BOMCHILDLOTBASEDQTYListProperty.GetValue(base.DataEntity));
                    return this._BOMCHILDLOTBASEDQTYList;
                }
            }

            [Browsable(false)]
            public string BOMEntrySRC
            {
                get => 
                    ((string) BOMEntrySRCProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(BOMEntrySRCProperty, "FBOMEntrySRC", base.DataEntity, value);
                }
            }

            /// <summary>
            /// Read-only link to a BomView: with no setter, BOMID_Id is the only member of this
            /// class that writes this link.
            /// </summary>
            [Browsable(false)]
            public BomView BOMID =>
                (BomView) (DynamicObject) BOMIDProperty.GetValue(base.DataEntity);

            [Browsable(false)]
            public long BOMID_Id
            {
                get => 
                    ((long) BOMID_IdProperty.GetValue(base.DataEntity));
                set
                {
                    // Routed through SetValue with key "FBOMID"; the BOMID view above is read from
                    // its own descriptor and is not refreshed or checked by this setter.
                    base.SetValue(BOMID_IdProperty, "FBOMID", base.DataEntity, value);
                }
            }

            [Browsable(false)]
            public long CfgBomEntryId
            {
                // Unboxing needs a boxed Int64 here and in the other long getters; a boxed Int32
                // such as 7 throws InvalidCastException rather than widening to 7L.
                get => 
                    ((long) CfgBomEntryIdProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(CfgBomEntryIdProperty, "FCFGBOMENTRYID", base.DataEntity, value);
                }
            }

            [Browsable(false)]
            public long CfgFeatureEntryId
            {
                get => 
                    ((long) CfgFeatureEntryIdProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(CfgFeatureEntryIdProperty, "FCfgFeatureEntryId", base.DataEntity, value);
                }
            }

            /// <summary>
            /// Base unit link; nothing in this class converts between it and CHILDUNITID, and the
            /// two numerator/denominator pairs are stored independently of both units.
            /// </summary>
            [Browsable(false)]
            public UNIT ChildBaseUnitID =>
                (UNIT) (DynamicObject) ChildBaseUnitIDProperty.GetValue(base.DataEntity);

            [Browsable(false)]
            public long ChildBaseUnitID_Id
            {
                get => 
                    ((long) ChildBaseUnitID_IdProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(ChildBaseUnitID_IdProperty, "FChildBaseUnitID", base.DataEntity, value);
                }
            }

            /// <summary>
            /// ChildSupplyOrgId and SUPPLYORG are two separate organization links, each with its
            /// own descriptor and _Id property; assigning one leaves the other untouched.
            /// </summary>
            [Browsable(false)]
            public Organization ChildSupplyOrgId =>
                (Organization) (DynamicObject) ChildSupplyOrgIdProperty.GetValue(base.DataEntity);

            [Browsable(false)]
            public long ChildSupplyOrgId_Id
            {
                get => 
                    ((long) ChildSupplyOrgId_IdProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(ChildSupplyOrgId_IdProperty, "FChildSupplyOrgId", base.DataEntity, value);
                }
            }

            /// <summary>
            /// Read-only unit view; within this class it can only be changed through CHILDUNITID_Id
            /// below.
            /// </summary>
            [Browsable(false)]
            public UNIT CHILDUNITID =>
                (UNIT) (DynamicObject) CHILDUNITIDProperty.GetValue(base.DataEntity);

            [Browsable(false)]
            public long CHILDUNITID_Id
            {
                get => 
                    ((long) CHILDUNITID_IdProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(CHILDUNITID_IdProperty, "FCHILDUNITID", base.DataEntity, value);
                }
            }

            /// <summary>
            /// Stored as given with no check against zero; this class never divides by it, so a
            /// zero denominator is accepted here without error.
            /// </summary>
            [Browsable(false)]
            public decimal DENOMINATOR
            {
                get => 
                    ((decimal) DENOMINATORProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(DENOMINATORProperty, "FDENOMINATOR", base.DataEntity, value);
                }
            }

            [Browsable(false)]
            public decimal DISASSMBLERATE
            {
                get => 
                    ((decimal) DISASSMBLERATEProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(DISASSMBLERATEProperty, "FDISASSMBLERATE", base.DataEntity, value);
                }
            }

            /// <summary>
            /// Plain string code; nothing here validates its value against other fields such as
            /// NUMERATOR or FIXSCRAPQTY.
            /// </summary>
            [Browsable(false)]
            public string DOSAGETYPE
            {
                get => 
                    ((string) DOSAGETYPEProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(DOSAGETYPEProperty, "FDOSAGETYPE", base.DataEntity, value);
                }
            }

            [Browsable(false)]
            public DateTime? EFFECTDATE
            {
                // Cast to DateTime?, so a null stored value reads as null instead of throwing;
                // assigning null passes null on to SetValue.
                get => 
                    ((DateTime?) EFFECTDATEProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(EFFECTDATEProperty, "FEFFECTDATE", base.DataEntity, value);
                }
            }

            [Browsable(false)]
            public string EntryRowId
            {
                get => 
                    ((string) EntryRowIdProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(EntryRowIdProperty, "FEntryRowId", base.DataEntity, value);
                }
            }

            /// <summary>
            /// No ordering between EFFECTDATE and EXPIREDATE is enforced here; an expire date
            /// earlier than the effect date is stored as given.
            /// </summary>
            [Browsable(false)]
            public DateTime? EXPIREDATE
            {
                get => 
                    ((DateTime?) EXPIREDATEProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(EXPIREDATEProperty, "FEXPIREDATE", base.DataEntity, value);
                }
            }

            [Browsable(false)]
            public bool FISGETSCRAP
            {
                get => 
                    ((bool) FISGETSCRAPProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(FISGETSCRAPProperty, "FISGETSCRAP", base.DataEntity, value);
                }
            }

            /// <summary>
            /// FIXSCRAPQTY and BaseFixscrapQty are kept as separate fields; setting one does not
            /// recompute the other in this class.
            /// </summary>
            [Browsable(false)]
            public decimal FIXSCRAPQTY
            {
                get => 
                    ((decimal) FIXSCRAPQTYProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(FIXSCRAPQTYProperty, "FFIXSCRAPQTY", base.DataEntity, value);
                }
            }

            /// <summary>
            /// Stored as given; the rate is not applied to Qty or any other quantity by this class.
            /// </summary>
            [Browsable(false)]
            public decimal FSCRAPRATE
            {
                get => 
                    ((decimal) FSCRAPRATEProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(FSCRAPRATEProperty, "FSCRAPRATE", base.DataEntity, value);
                }
            }

            [Browsable(false)]
            public string FTIMEUNIT
            {
                get => 
                    ((string) FTIMEUNITProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(FTIMEUNITProperty, "FTIMEUNIT", base.DataEntity, value);
                }
            }

            /// <summary>
            /// IsCanChoose, IsCanEdit and IsCanReplace are plain stored flags; none of the setters
            /// in this class consult them before writing.
            /// </summary>
            [Browsable(false)]
            public bool IsCanChoose
            {
                get => 
                    ((bool) IsCanChooseProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(IsCanChooseProperty, "FIsCanChoose", base.DataEntity, value);
                }
            }

            [Browsable(false)]
            public bool IsCanEdit
            {
                get => 
                    ((bool) IsCanEditProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(IsCanEditProperty, "FIsCanEdit", base.DataEntity, value);
                }
            }

            [Browsable(false)]
            public bool IsCanReplace
            {
                get => 
                    ((bool) IsCanReplaceProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(IsCanReplaceProperty, "FIsCanReplace", base.DataEntity, value);
                }
            }

            [Browsable(false)]
            public bool ISKEYCOMPONENT
            {
                get => 
                    ((bool) ISKEYCOMPONENTProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(ISKEYCOMPONENTProperty, "FISKEYCOMPONENT", base.DataEntity, value);
                }
            }

            /// <summary>
            /// ISKEYCOMPONENT and IskeyItem are two independent bool fields with different keys;
            /// setting one does not change the other.
            /// </summary>
            [Browsable(false)]
            public bool IskeyItem
            {
                get => 
                    ((bool) IskeyItemProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(IskeyItemProperty, "FIskeyItem", base.DataEntity, value);
                }
            }

            [Browsable(false)]
            public bool ISMinIssueQty
            {
                get => 
                    ((bool) ISMinIssueQtyProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(ISMinIssueQtyProperty, "FISMinIssueQty", base.DataEntity, value);
                }
            }

            [Browsable(false)]
            public bool ISSkip
            {
                get => 
                    ((bool) ISSkipProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(ISSkipProperty, "FISSkip", base.DataEntity, value);
                }
            }

            [Browsable(false)]
            public string ISSUETYPE
            {
                get => 
                    ((string) ISSUETYPEProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(ISSUETYPEProperty, "FISSUETYPE", base.DataEntity, value);
                }
            }

            /// <summary>
            /// Read-only material view; MATERIALIDCHILD_Id below holds the same link as a long and
            /// is the only member here that writes it.
            /// </summary>
            [Browsable(false)]
            public MATERIAL MATERIALIDCHILD =>
                (MATERIAL) (DynamicObject) MATERIALIDCHILDProperty.GetValue(base.DataEntity);

            [Browsable(false)]
            public long MATERIALIDCHILD_Id
            {
                get => 
                    ((long) MATERIALIDCHILD_IdProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(MATERIALIDCHILD_IdProperty, "FMATERIALIDCHILD", base.DataEntity, value);
                }
            }

            [Browsable(false)]
            public string MATERIALTYPE
            {
                get => 
                    ((string) MATERIALTYPEProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(MATERIALTYPEProperty, "FMATERIALTYPE", base.DataEntity, value);
                }
            }

            [Browsable(false)]
            public LocaleValue MEMO
            {
                // Reference cast to LocaleValue, so a missing memo reads as null rather than
                // throwing.
                get => 
                    ((LocaleValue) MEMOProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(MEMOProperty, "FMEMO", base.DataEntity, value);
                }
            }

            [Browsable(false)]
            public long MRPPriority
            {
                get => 
                    ((long) MRPPriorityProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(MRPPriorityProperty, "FMRPPriority", base.DataEntity, value);
                }
            }

            [Browsable(false)]
            public decimal NUMERATOR
            {
                get => 
                    ((decimal) NUMERATORProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(NUMERATORProperty, "FNUMERATOR", base.DataEntity, value);
                }
            }

            /// <summary>
            /// Plain long; no unit is applied here, and FTIMEUNIT is a separate string that this
            /// class never combines with it.
            /// </summary>
            [Browsable(false)]
            public long OFFSETTIME
            {
                get => 
                    ((long) OFFSETTIMEProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(OFFSETTIMEProperty, "FOFFSETTIME", base.DataEntity, value);
                }
            }

            [Browsable(false)]
            public long OPERID
            {
                get => 
                    ((long) OPERIDProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(OPERIDProperty, "FOPERID", base.DataEntity, value);
                }
            }

            [Browsable(false)]
            public string OptQueue
            {
                get => 
                    ((string) OptQueueProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(OptQueueProperty, "FOptQueue", base.DataEntity, value);
                }
            }

            [Browsable(false)]
            public string OverControlMode
            {
                get => 
                    ((string) OverControlModeProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(OverControlModeProperty, "FOverControlMode", base.DataEntity, value);
                }
            }

            /// <summary>
            /// OWNERTYPEID below is a separate string; nothing in this class ties the kind of owner
            /// to the record this view points at.
            /// </summary>
            [Browsable(false)]
            public Item OWNERID =>
                (Item) (DynamicObject) OWNERIDProperty.GetValue(base.DataEntity);

            [Browsable(false)]
            public long OWNERID_Id
            {
                get => 
                    ((long) OWNERID_IdProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(OWNERID_IdProperty, "FOWNERID", base.DataEntity, value);
                }
            }

            [Browsable(false)]
            public string OWNERTYPEID
            {
                get => 
                    ((string) OWNERTYPEIDProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(OWNERTYPEIDProperty, "FOWNERTYPEID", base.DataEntity, value);
                }
            }

            /// <summary>
            /// RowId, ParentRowId and EntryRowId are plain strings to this class; nothing here
            /// checks that a ParentRowId names an existing RowId.
            /// </summary>
            [Browsable(false)]
            public string ParentRowId
            {
                get => 
                    ((string) ParentRowIdProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(ParentRowIdProperty, "FParentRowId", base.DataEntity, value);
                }
            }

            [Browsable(false)]
            public string PLMBOMEntryId
            {
                get => 
                    ((string) PLMBOMEntryIdProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(PLMBOMEntryIdProperty, "FPLMBOMEntryId", base.DataEntity, value);
                }
            }

            [Browsable(false)]
            public string POSITIONNO
            {
                get => 
                    ((string) POSITIONNOProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(POSITIONNOProperty, "FPOSITIONNO", base.DataEntity, value);
                }
            }

            [Browsable(false)]
            public ENG_PROCESS PROCESSID =>
                (ENG_PROCESS) (DynamicObject) PROCESSIDProperty.GetValue(base.DataEntity);

            [Browsable(false)]
            public long PROCESSID_Id
            {
                get => 
                    ((long) PROCESSID_IdProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(PROCESSID_IdProperty, "FPROCESSID", base.DataEntity, value);
                }
            }

            [Browsable(false)]
            public decimal Qty
            {
                get => 
                    ((decimal) QtyProperty.GetValue(base.DataEntity));
                set
                {
                    // The key passed here is "FQty2" rather than the property name with an F
                    // prefix, as most other setters use, so code looking this field up by key must
                    // use that spelling.
                    base.SetValue(QtyProperty, "FQty2", base.DataEntity, value);
                }
            }

            /// <summary>
            /// ReplaceGroup, ReplacePolicy, ReplacePriority and ReplaceType are stored
            /// independently; no grouping or priority rule is enforced in this class.
            /// </summary>
            [Browsable(false)]
            public long ReplaceGroup
            {
                get => 
                    ((long) ReplaceGroupProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(ReplaceGroupProperty, "FReplaceGroup", base.DataEntity, value);
                }
            }

            [Browsable(false)]
            public string ReplacePolicy
            {
                get => 
                    ((string) ReplacePolicyProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(ReplacePolicyProperty, "FReplacePolicy", base.DataEntity, value);
                }
            }

            [Browsable(false)]
            public long ReplacePriority
            {
                get => 
                    ((long) ReplacePriorityProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(ReplacePriorityProperty, "FReplacePriority", base.DataEntity, value);
                }
            }

            [Browsable(false)]
            public string ReplaceType
            {
                get => 
                    ((string) ReplaceTypeProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(ReplaceTypeProperty, "FReplaceType", base.DataEntity, value);
                }
            }

            /// <summary>
            /// Long code stored as given; no range is checked here.
            /// </summary>
            [Browsable(false)]
            public long RowExpandType
            {
                get => 
                    ((long) RowExpandTypeProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(RowExpandTypeProperty, "FRowExpandType", base.DataEntity, value);
                }
            }

            [Browsable(false)]
            public string RowId
            {
                get => 
                    ((string) RowIdProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(RowIdProperty, "FRowId", base.DataEntity, value);
                }
            }

            [Browsable(false)]
            public int Seq
            {
                // Seq is an int, not a long: the stored value must be a boxed Int32, so a boxed
                // long such as 3L throws InvalidCastException.
                get => 
                    ((int) SeqProperty.GetValue(base.DataEntity));
                // Writes straight through the descriptor, skipping SetValue and passing no key, in
                // the same way as the AuxPropId and STOCKLOCID setters.
                set => 
                    SeqProperty.SetValue(base.DataEntity, value);
            }

            /// <summary>
            /// Read-only warehouse view; STOCKID_Id is the keyed long used to change this link.
            /// </summary>
            [Browsable(false)]
            public BD_Stock STOCKID =>
                (BD_Stock) (DynamicObject) STOCKIDProperty.GetValue(base.DataEntity);

            [Browsable(false)]
            public long STOCKID_Id
            {
                get => 
                    ((long) STOCKID_IdProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(STOCKID_IdProperty, "FSTOCKID", base.DataEntity, value);
                }
            }

            [Browsable(false)]
            public BD_FLEXVALUESDETAIL STOCKLOCID
            {
                get => 
                    (BD_FLEXVALUESDETAIL) (DynamicObject) STOCKLOCIDProperty.GetValue(base.DataEntity);
                // Mirrors the AuxPropId setter: null clears the link, otherwise the view's
                // DataEntity is stored; STOCKLOCID_Id below is the keyed long for the same link.
                set => 
                    STOCKLOCIDProperty.SetValue(base.DataEntity, (value == null) ? null : value.DataEntity);
            }

            [Browsable(false)]
            public long STOCKLOCID_Id
            {
                get => 
                    ((long) STOCKLOCID_IdProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(STOCKLOCID_IdProperty, "FSTOCKLOCID", base.DataEntity, value);
                }
            }

            [Browsable(false)]
            public Organization SUPPLYORG =>
                (Organization) (DynamicObject) SUPPLYORGProperty.GetValue(base.DataEntity);

            [Browsable(false)]
            public long SUPPLYORG_Id
            {
                get => 
                    ((long) SUPPLYORG_IdProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(SUPPLYORG_IdProperty, "FSUPPLYORG", base.DataEntity, value);
                }
            }

            /// <summary>
            /// Plain long with no matching view property; like the other long getters it needs a
            /// boxed Int64, and its setter passes the key "FTreeEntryIdBak" to SetValue.
            /// </summary>
            [Browsable(false)]
            public long TreeEntryIdBak
            {
                get => 
                    ((long) TreeEntryIdBakProperty.GetValue(base.DataEntity));
                set
                {
                    base.SetValue(TreeEntryIdBakProperty, "FTreeEntryIdBak", base.DataEntity, value);
                }
            }
        }
    }
}
