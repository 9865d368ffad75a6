/*
 * Holds the string names used by the CONST_MoBillTypeParaSetting form. Most settings on the bill
 * head appear twice: a KEY_ value names the control on the screen (the "FBillHead" entity) and an
 * ORM_ value names the matching property on the business object entity "BILLTYPEPARAMODEL". Code
 * that works on the screen needs the KEY_ string and code that works on the data object needs the
 * ORM_ string, so the two strings of a pair have to stay in step. Every member is a const string,
 * so its value is copied into each assembly that uses it at compile time, and changing one means
 * rebuilding those callers too. No state is kept and no call order matters.
 */
namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// The outer class has no members of its own and only groups the two nested classes, so a
    /// constant is reached as CONST_MoBillTypeParaSetting.CONST_FBillHead.KEY_FIsLink. The nested
    /// name CONST_FBillHead is reused in CONST_PRDSysParameter, so only the outer class name tells
    /// the two sets apart.
    /// </summary>
    public static class CONST_MoBillTypeParaSetting
    {
        /// <summary>
        /// 表头控件标识
        /// </summary>
        public static class CONST_FBillHead
        {
            /// <summary>
            /// The bill head has one name on the screen side and another on the data-object side,
            /// so code that walks the object model has to use ENTITY_ORM_BILLTYPEPARAMODEL rather
            /// than this value.
            /// </summary>
            public const string ENTITY_FBillHead = "FBillHead"; //对应界面实体

            public const string ENTITY_ORM_BILLTYPEPARAMODEL = "BILLTYPEPARAMODEL";  //业务对象实体

            /// <summary>
            ///  FIsLink
            /// </summary>
            public const string KEY_FIsLink = "FIsLink";

            /// <summary>
            /// Most pairs follow one rule: the ORM_ value is the KEY_ value with its leading "F"
            /// removed, so "FIsLink" gives "IsLink". Some pairs further down break this rule, so do
            /// not derive an ORM_ name from a KEY_ name by trimming the first character.
            /// </summary>
            public const string ORM_IsLink = "IsLink";

            /// <summary>
            ///  FRadioALL
            /// </summary>
            public const string KEY_FRadioALL = "FRadioALL";

            /// <summary>
            /// This pair breaks the rule. The control key "FRadioALL" goes with the property
            /// "FRadio", which keeps its F and drops the "ALL" suffix. The next pair maps
            /// "FRadioOne" to "FRadio1" in the same way.
            /// </summary>
            public const string ORM_FRadio = "FRadio";

            /// <summary>
            ///  FRadioOne
            /// </summary>
            public const string KEY_FRadioOne = "FRadioOne";

            public const string ORM_FRadio1 = "FRadio1";

            /// <summary>
            ///  FReturnControl
            /// </summary>
            public const string KEY_FReturnControl = "FReturnControl";

            public const string ORM_ReturnControl = "ReturnControl";

            /// <summary>
            ///  FProductType
            /// </summary>
            public const string KEY_FProductType = "FProductType";

            public const string ORM_ProductType = "ProductType";

            /// <summary>
            ///  FControlScope
            /// </summary>
            public const string KEY_FControlScope = "FControlScope";

            public const string ORM_ControlScope = "ControlScope";

            /// <summary>
            ///  FControlStrength
            /// </summary>
            public const string KEY_FControlStrength = "FControlStrength";

            public const string ORM_ControlStrength = "ControlStrength";

            /// <summary>
            ///  FBackFlushMode
            /// </summary>
            public const string KEY_FBackFlushMode = "FBackFlushMode";

            public const string ORM_BackFlushMode = "BackFlushMode";

            /// <summary>
            ///  FBackFlushTime
            /// </summary>
            public const string KEY_FBackFlushTime = "FBackFlushTime";

            public const string ORM_BackFlushTime = "BackFlushTime";

            /// <summary>
            ///  FReceiveType
            /// </summary>
            public const string KEY_FReceiveType = "FReceiveType";

            public const string ORM_ReceiveType = "ReceiveType";

            /// <summary>
            /// In this class, only ReceiveType has a second ORM_ string with an "_Id" suffix.
            /// "ReceiveType" and "ReceiveType_Id" are different property names, so the caller has
            /// to pick the one that holds the value it expects.
            /// </summary>
            public const string ORM_ReceiveType_Id = "ReceiveType_Id";

            /// <summary>
            ///  FIsUsePPBOMCH
            /// </summary>
            public const string KEY_FIsUsePPBOMCH = "FIsUsePPBOMCH";

            public const string ORM_IsUsePPBOMCH = "IsUsePPBOMCH";

            /// <summary>
            ///  FIsReleaseWhenApprove
            /// </summary>
            public const string KEY_FIsReleaseWhenApprove = "FIsReleaseWhenApprove";

            public const string ORM_IsReleaseWhenApprove = "IsReleaseWhenApprove";

            /// <summary>
            ///  FIsAuitPPBOMWhenRelease
            /// </summary>
            public const string KEY_FIsAuitPPBOMWhenRelease = "FIsAuitPPBOMWhenRelease";

            public const string ORM_IsAuitPPBOMWhenRelease = "IsAuitPPBOMWhenRelease";

            /// <summary>
            ///  FIsStartWhenRelease
            /// </summary>
            public const string KEY_FIsStartWhenRelease = "FIsStartWhenRelease";

            public const string ORM_IsStartWhenRelease = "IsStartWhenRelease";

            /// <summary>
            ///  FIsStartWhenPickMtrl
            /// </summary>
            public const string KEY_FIsStartWhenPickMtrl = "FIsStartWhenPickMtrl";

            public const string ORM_IsStartWhenPickMtrl = "IsStartWhenPickMtrl";

            /// <summary>
            ///  FIsAutoFinish
            /// </summary>
            public const string KEY_FIsAutoFinish = "FIsAutoFinish";

            public const string ORM_IsAutoFinish = "IsAutoFinish";

            /// <summary>
            ///  FMainStkInQtyToLL
            /// </summary>
            public const string KEY_FMainStkInQtyToLL = "FMainStkInQtyToLL";

            public const string ORM_MainStkInQtyToLL = "MainStkInQtyToLL";

            /// <summary>
            ///  FRelateStkInQtyToLL
            /// </summary>
            public const string KEY_FRelateStkInQtyToLL = "FRelateStkInQtyToLL";

            public const string ORM_RelateStkInQtyToLL = "RelateStkInQtyToLL";

            /// <summary>
            ///  FDecuctionTime
            /// </summary>
            public const string KEY_FDecuctionTime = "FDecuctionTime";

            public const string ORM_DecuctionTime = "DecuctionTime";

            /// <summary>
            ///  FDecuctionFormula
            /// </summary>
            public const string KEY_FDecuctionFormula = "FDecuctionFormula";

            public const string ORM_DecuctionFormula = "DecuctionFormula";

            /// <summary>
            ///  FControlIntensity
            /// </summary>
            public const string KEY_FControlIntensity = "FControlIntensity";

            public const string ORM_ControlIntensity = "ControlIntensity";

            /// <summary>
            ///  FControlIntensity1
            /// </summary>
            public const string KEY_FControlIntensity1 = "FControlIntensity1";

            /// <summary>
            /// The numbered twins ControlIntensity and ControlIntensity1, and ControlItem and
            /// ControlItem1, are separate settings, each with its own control key and property. The
            /// digit is part of the name, not an index computed anywhere here.
            /// </summary>
            public const string ORM_ControlIntensity1 = "ControlIntensity1";

            /// <summary>
            ///  FControlItem
            /// </summary>
            public const string KEY_FControlItem = "FControlItem";

            public const string ORM_ControlItem = "ControlItem";

            /// <summary>
            ///  FControlItem1
            /// </summary>
            public const string KEY_FControlItem1 = "FControlItem1";

            public const string ORM_ControlItem1 = "ControlItem1";

            /// <summary>
            ///  FIsProcessTrack
            /// </summary>
            public const string KEY_FIsProcessTrack = "FIsProcessTrack";

            public const string ORM_IsProcessTrack = "IsProcessTrack";

            /// <summary>
            ///  FGeneTiming
            /// </summary>
            public const string KEY_FGeneTiming = "FGeneTiming";

            public const string ORM_GeneTiming = "GeneTiming";

            /// <summary>
            ///  FIsAutoScheduling
            /// </summary>
            public const string KEY_FIsAutoScheduling = "FIsAutoScheduling";

            public const string ORM_IsAutoScheduling = "IsAutoScheduling";

            /// <summary>
            ///  FIsAutoClose
            /// </summary>
            public const string KEY_FIsAutoClose = "FIsAutoClose";

            public const string ORM_IsAutoClose = "IsAutoClose";

            /// <summary>
            ///  FIsEntrust
            /// </summary>
            public const string KEY_FIsEntrust = "FIsEntrust";

            public const string ORM_IsEntrust = "IsEntrust";

            /// <summary>
            ///  FMoRptConfirmSN
            /// </summary>
            public const string KEY_FMoRptConfirmSN = "FMoRptConfirmSN";

            public const string ORM_MoRptConfirmSN = "MoRptConfirmSN";

            /// <summary>
            ///  FMoConfirmSN
            /// </summary>
            public const string KEY_FMoConfirmSN = "FMoConfirmSN";

            public const string ORM_MoConfirmSN = "MoConfirmSN";

            /// <summary>
            ///  FIsOperPickMtrl
            /// </summary>
            public const string KEY_FIsOperPickMtrl = "FIsOperPickMtrl";

            public const string ORM_IsOperPickMtrl = "IsOperPickMtrl";

            /// <summary>
            ///  FIsTransferByIncreaseQty
            /// </summary>
            public const string KEY_FIsTransferByIncreaseQty = "FIsTransferByIncreaseQty";

            public const string ORM_IsTransferByIncreaseQty = "IsTransferByIncreaseQty";

            /// <summary>
            ///  FPPBOMType
            /// </summary>
            public const string KEY_FPPBOMType = "FPPBOMType";

            public const string ORM_PPBOMType = "PPBOMType";

            /// <summary>
            ///  FFlexibleProduce
            /// </summary>
            public const string KEY_FFlexibleProduce = "FFlexibleProduce";

            public const string ORM_FlexibleProduce = "FlexibleProduce";

            /// <summary>
            ///  FIsAuditProcPlanWhenRelease
            /// </summary>
            public const string KEY_FIsAuditProcPlanWhenRelease = "FIsAuditProcPlanWhenRelease";

            public const string ORM_IsAuditProcPlanWhenRelease = "IsAuditProcPlanWhenRelease";

            /// <summary>
            ///  FDefaultBFReturn
            /// </summary>
            public const string KEY_FDefaultBFReturn = "FDefaultBFReturn";

            /// <summary>
            /// This is another exception to the trimming rule: the ORM_ value keeps the leading F,
            /// so it is exactly the same string as its KEY_ value "FDefaultBFReturn".
            /// </summary>
            public const string ORM_FDefaultBFReturn = "FDefaultBFReturn";

            /// <summary>
            ///  FPickMtrlCbo
            /// </summary>
            public const string KEY_FPickMtrlCbo = "FPickMtrlCbo";

            public const string ORM_PickMtrlCbo = "PickMtrlCbo";

            /// <summary>
            ///  FAutoCount
            /// </summary>
            public const string KEY_FAutoCount = "FAutoCount";

            public const string ORM_AutoCount = "AutoCount";

            /// <summary>
            ///  FIsConsiderDesignOutStock
            /// </summary>
            public const string KEY_FIsConsiderDesignOutStock = "FIsConsiderDesignOutStock";

            public const string ORM_IsConsiderDesignOutStock = "IsConsiderDesignOutStock";

            /// <summary>
            ///  FLinkCtrl
            /// </summary>
            public const string KEY_FLinkCtrl = "FLinkCtrl";

            public const string ORM_LinkCtrl = "LinkCtrl";

            /// <summary>
            ///  FReportBackFlush
            /// </summary>
            public const string KEY_FReportBackFlush = "FReportBackFlush";

            public const string ORM_ReportBackFlush = "ReportBackFlush";
        }

        /// <summary>
        /// 辅助类
        /// </summary>
        public static class CONST_FControl
        {
            /// <summary>
            /// These keys name elements of the same form's layout and have no ORM_ partners, so
            /// they refer only to the screen. "_Bill" is the one value in this class that does not
            /// start with F.
            /// </summary>
            public const string KEY__Bill = "_Bill";
            public const string KEY_FGropTitle = "FGropTitle";
            public const string KEY_FGropTitle1 = "FGropTitle1";
            public const string KEY_FGropTitle11 = "FGropTitle11";
            public const string KEY_FGropTitle12 = "FGropTitle12";
            public const string KEY_FGropTitle2 = "FGropTitle2";
            public const string KEY_FGropTitle3 = "FGropTitle3";
            public const string KEY_FPanel = "FPanel";
            public const string KEY_FGropTitle2111 = "FGropTitle2111";
            public const string KEY_FGropTitle2112 = "FGropTitle2112";
            /// <summary>
            /// The digits in these keys do not form a sequence (1, 11, 12, 2, 3, 2111, 2112, 4).
            /// Building a key by appending a number would not reliably hit an existing one, so
            /// write each key out in full where it is used.
            /// </summary>
            public const string KEY_FGropTitle4 = "FGropTitle4";
        }
    }
}
