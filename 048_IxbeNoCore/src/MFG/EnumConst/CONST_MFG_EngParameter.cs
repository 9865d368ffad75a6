/*
 * Holds the string keys for an engineering parameter form as const strings in nested static
 * classes: the header fields, a BOM modify-log configuration entry and the layout controls.
 * Nothing here runs or keeps state. Most header keys pair a KEY_ value with an ORM_ value that
 * drops the leading "F", for example "FLossFormula" and "LossFormula". Several pairs break that
 * pattern, so each partner should be read from its own constant and not derived. Because these are
 * C# consts, their values are compiled into callers, and callers need a rebuild after any change.
 */
namespace IxbeNo.Core.MFG.EnumConst
{
    public static class CONST_MFG_EngParameter
    {
        public static class CONST_FBillHead
        {
            public const string ENTITY_FBillHead = "FBillHead";

            /// <summary>
            /// The header names its entity with an ENTITY_ORM_ constant; this class has no
            /// table-name constant.
            /// </summary>
            public const string ENTITY_ORM_MFGEngParameter = "MFGEngParameter";

            public const string KEY_FLossFormula = "FLossFormula";

            public const string ORM_LossFormula = "LossFormula";

            public const string KEY_FCanEditApproveBom = "FCanEditApproveBom";

            public const string ORM_CanEditApproveBom = "CanEditApproveBom";

            public const string KEY_FForwardRG = "FForwardRG";

            public const string ORM_ForwardRG = "ForwardRG";

            public const string KEY_FForwardRG1 = "FForwardRG1";

            /// <summary>
            /// The ORM_ value keeps the "F" ("FForwardRG1"), unlike ORM_ForwardRG above, which
            /// drops it. Stripping the "F" from the key would give a wrong value.
            /// </summary>
            public const string ORM_FForwardRG1 = "FForwardRG1";

            /// <summary>
            /// Its ORM_ partner is ORM_FRadio with the value "FRadio", which shares no stem with
            /// "FPrecisonCal". The pairing rests only on the order in which the constants are
            /// written.
            /// </summary>
            public const string KEY_FPrecisonCal = "FPrecisonCal";

            public const string ORM_FRadio = "FRadio";

            /// <summary>
            /// Likewise paired with ORM_FRadio1 ("FRadio1"), whose text shares nothing with
            /// "FFaultTolerantCal".
            /// </summary>
            public const string KEY_FFaultTolerantCal = "FFaultTolerantCal";

            public const string ORM_FRadio1 = "FRadio1";

            public const string KEY_FWeightConvertType = "FWeightConvertType";

            public const string ORM_WeightConvertType = "WeightConvertType";

            public const string KEY_FConvertType = "FConvertType";

            public const string ORM_ConvertType = "ConvertType";

            public const string KEY_FIsBOMDistinct = "FIsBOMDistinct";

            public const string ORM_IsBOMDistinct = "IsBOMDistinct";

            public const string KEY_FIsDiffBOMVersion = "FIsDiffBOMVersion";

            public const string ORM_IsDiffBOMVersion = "IsDiffBOMVersion";

            public const string KEY_FEffectDateType = "FEffectDateType";

            public const string ORM_EffectDateType = "EffectDateType";

            public const string KEY_FEffectDate = "FEffectDate";

            public const string ORM_EffectDate = "EffectDate";

            public const string KEY_FSourceBill = "FSourceBill";

            public const string ORM_SourceBill = "SourceBill";

            public const string KEY_FPriceField = "FPriceField";

            public const string ORM_PriceField = "PriceField";

            public const string KEY_FDateScope = "FDateScope";

            public const string ORM_DateScope = "DateScope";

            public const string KEY_FCostQtyParam = "FCostQtyParam";

            public const string ORM_CostQtyParam = "CostQtyParam";

            public const string KEY_FIsUseBomModifyLog = "FIsUseBomModifyLog";

            public const string ORM_IsUseBomModifyLog = "IsUseBomModifyLog";

            public const string KEY_FSubItemScrapDependOn = "FSubItemScrapDependOn";

            public const string ORM_SubItemScrapDependOn = "SubItemScrapDependOn";

            public const string KEY_FOpeInherit = "FOpeInherit";

            public const string ORM_OpeInherit = "OpeInherit";

            public const string KEY_FIsCheckCurBOMDistinct = "FIsCheckCurBOMDistinct";

            public const string ORM_IsCheckCurBOMDistinct = "IsCheckCurBOMDistinct";

            public const string KEY_FAutoForbiddenBom = "FAutoForbiddenBom";

            public const string ORM_AutoForbiddenBom = "AutoForbiddenBom";

            public const string KEY_FSubMtrlAutoNotReFraction = "FSubMtrlAutoNotReFraction";

            public const string ORM_SubMtrlAutoNotReFraction = "SubMtrlAutoNotReFraction";

            public const string KEY_FAutoCalSubMtrlNumOrDem = "FAutoCalSubMtrlNumOrDem";

            public const string ORM_AutoCalSubMtrlNumOrDem = "AutoCalSubMtrlNumOrDem";

            public const string KEY_FSourceRate = "FSourceRate";

            public const string ORM_SourceRate = "SourceRate";

            public const string KEY_FNotDelConfBomAldCreBom = "FNotDelConfBomAldCreBom";

            public const string ORM_NotDelConfBomAldCreBom = "NotDelConfBomAldCreBom";

            public const string KEY_FExistInvAndFinishBillNoForbid = "FExistInvAndFinishBillNoForbid";

            public const string ORM_ExistInvAndFinishBillNoForbid = "ExistInvAndFinishBillNoForbid";

            public const string KEY_FSubCarryMainValue = "FSubCarryMainValue";

            public const string ORM_SubCarryMainValue = "SubCarryMainValue";

            /// <summary>
            /// The key is spelled "FIsFillAuxpropId" with a lower-case "p", while the ORM_ value is
            /// "IsFillAuxPropId" with a capital "P". Removing the "F" alone does not turn one into
            /// the other.
            /// </summary>
            public const string KEY_FIsFillAuxpropId = "FIsFillAuxpropId";

            public const string ORM_IsFillAuxPropId = "IsFillAuxPropId";

            public const string KEY_FBatchEcnOrderStatus = "FBatchEcnOrderStatus";

            public const string ORM_BatchEcnOrderStatus = "BatchEcnOrderStatus";

            public const string KEY_FCheckAffetPlanPtyTimePoint = "FCheckAffetPlanPtyTimePoint";

            public const string ORM_CheckAffetPlanPtyTimePoint = "CheckAffetPlanPtyTimePoint";

            public const string KEY_FUpdateBOM = "FUpdateBOM";

            public const string ORM_UpdateBOM = "UpdateBOM";

            public const string KEY_FExcSetAccountTpye = "FExcSetAccountTpye";

            public const string ORM_ExcSetAccountTpye = "ExcSetAccountTpye";

            public const string KEY_FOrderByDateField = "FOrderByDateField";

            public const string ORM_OrderByDateField = "OrderByDateField";
        }

        /// <summary>
        /// Keys for the modify-log configuration entry grid. Each row's field key, name and
        /// property name are kept alongside flags for showing, system setting and base data.
        /// </summary>
        public static class CONST_FBomModifyLogConfig
        {
            public const string ENTITY_FBomModifyLogConfig = "FBomModifyLogConfig";

            public const string ENTITY_ORM_BomModifyLogConfig = "BomModifyLogConfig";

            /// <summary>
            /// FEntryID and FSeq have no ORM_ partners; the remaining keys in this class each have
            /// one.
            /// </summary>
            public const string KEY_FEntryID = "FEntryID";

            public const string KEY_FSeq = "FSeq";

            public const string KEY_FFieldKey = "FFieldKey";

            public const string ORM_FieldKey = "FieldKey";

            public const string KEY_FFieldName = "FFieldName";

            public const string ORM_FieldName = "FieldName";

            public const string KEY_FIsShow = "FIsShow";

            public const string ORM_IsShow = "IsShow";

            public const string KEY_FIsSystemSet = "FIsSystemSet";

            public const string ORM_IsSystemSet = "IsSystemSet";

            public const string KEY_FFieldPropertyName = "FFieldPropertyName";

            public const string ORM_FieldPropertyName = "FieldPropertyName";

            public const string KEY_FIsBaseDataField = "FIsBaseDataField";

            public const string ORM_IsBaseDataField = "IsBaseDataField";
        }

        /// <summary>
        /// Layout control keys, mostly group titles and panels. The numbered suffixes, as in
        /// FGropTitle2, FGropTitle21 and FGropTitle22, make each key a separate string.
        /// </summary>
        public static class CONST_FControl
        {
            public const string KEY__Bill = "_Bill";

            public const string KEY_FTab = "FTab";

            /// <summary>
            /// The tab page keys here follow the tab key plus "_P" form, giving "FTab_P2" and
            /// "FTab_P".
            /// </summary>
            public const string KEY_FTab_P2 = "FTab_P2";

            public const string KEY_FPanel4 = "FPanel4";

            public const string KEY_FGropTitle2 = "FGropTitle2";

            public const string KEY_FGropTitle21 = "FGropTitle21";

            public const string KEY_FForWardGT = "FForWardGT";

            public const string KEY_FUnitConvertGT = "FUnitConvertGT";

            public const string KEY_FGropTitle = "FGropTitle";

            public const string KEY_FGropTitle22 = "FGropTitle22";

            public const string KEY_FGropTitle1 = "FGropTitle1";

            public const string KEY_FTab_P = "FTab_P";

            public const string KEY_FSpliteContainer = "FSpliteContainer";

            public const string KEY_FPanel = "FPanel";

            public const string KEY_FGropTitle3 = "FGropTitle3";

            public const string KEY_FGropTitle11 = "FGropTitle11";
        }
    }
}
