/*
 * Holds the string keys for a report identified as PRD_MOPickedDetailRpt in four nested static
 * classes: head range fields, layout controls, list columns and toolbar menu items. Head and list
 * fields are KEY_/ORM_ pairs in which the ORM_ text is normally the key without its leading F.
 * Some columns (workshop, bill type, material, BOM, child material) add a third name ending in
 * _Id. The list columns span order data, planned dates, produced, reported and stocked quantities,
 * child-item ratios, and picking, return, consumption and WIP quantities. Values are compile-time
 * constants copied into callers.
 */
namespace IxbeNo.Core.MFG.EnumConst
{
    public static class CONST_PRD_MOPickedDetailRpt
    {
        // 主单据信息实体
        public static class CONST_FBillHead
        {
            public const string ENTITY_FBillHead = "FBillHead";
            /// <summary>
            /// Property-level head name, paired with the form key above as in CONST_PRD_MOESR.
            /// </summary>
            public const string ENTITY_ORM_BillHead = "BillHead";

            #region 

            // 排产开始日期范围
            public const string KEY_FPLANSTARTDATESCOPE = "FPLANSTARTDATESCOPE";
            public const string ORM_PLANSTARTDATESCOPE = "PLANSTARTDATESCOPE";

            // 生产组织范围
            public const string KEY_FPRDORGSCOPE = "FPRDORGSCOPE";
            public const string ORM_PRDORGSCOPE = "PRDORGSCOPE";

            // 排产结束日期范围
            public const string KEY_FPLANFINISHDATESCOPE = "FPLANFINISHDATESCOPE";
            public const string ORM_PLANFINISHDATESCOPE = "PLANFINISHDATESCOPE";

            // 计划产出日期范围
            public const string KEY_FCONVEYDATESCOPE = "FCONVEYDATESCOPE";
            public const string ORM_CONVEYDATESCOPE = "CONVEYDATESCOPE";

            // 车间范围
            public const string KEY_FWORKSHOPSCOPE = "FWORKSHOPSCOPE";
            public const string ORM_WORKSHOPSCOPE = "WORKSHOPSCOPE";

            // 物料范围
            public const string KEY_FMATERIALSCOPE = "FMATERIALSCOPE";
            public const string ORM_MATERIALSCOPE = "MATERIALSCOPE";

            // 生产订单范围
            public const string KEY_FMOBILLSCOPE = "FMOBILLSCOPE";
            public const string ORM_MOBILLSCOPE = "MOBILLSCOPE";



            #endregion


        }

        public static class CONST_FControl
        {
            public const string KEY__Bill = "_Bill";

            public const string KEY_FPanel = "FPanel";
            public const string KEY_FPanelTitle = "FPanelTitle";
            public const string KEY_FPanelList = "FPanelList";
            public const string KEY_FSpliteContainer = "FSpliteContainer";
            /// <summary>
            /// Progress-bar key; CONST_PRD_MOESR.CONST_FControl has no such entry, but the other
            /// four keys here match it.
            /// </summary>
            public const string KEY_FProgressBar = "FProgressBar";
        }
        public static class CONST_FList
        {
            public const string ENTITY_FList = "FList";
            /// <summary>
            /// Same string as the ENTITY_ORM_K6ce674d9 constants of CONST_PRD_MOESR and
            /// CONST_PRD_MOPickedDiffRpt, and it is used exactly as written.
            /// </summary>
            public const string ENTITY_ORM_K6ce674d9 = "K6ce674d9";

            /// <summary>
            /// Workshop column spelled in mixed case, WorkShopID, while CONST_PRD_MOESR uses
            /// FWORKSHOPID; the strings differ in case.
            /// </summary>
            public const string KEY_FWorkShopID = "FWorkShopID";
            public const string ORM_WorkShopID = "WorkShopID";
            public const string ORM_WorkShopID_Id = "WorkShopID_Id";
            /// <summary>
            /// Bill type gets an _Id name, as the workshop does, while order number, entry sequence
            /// and status name have only the plain pair.
            /// </summary>
            public const string KEY_FMOBILLTYPEID = "FMOBILLTYPEID";
            public const string ORM_MOBILLTYPEID = "MOBILLTYPEID";
            public const string ORM_MOBILLTYPEID_Id = "MOBILLTYPEID_Id";
            public const string KEY_FMOBILLNO = "FMOBILLNO";
            public const string ORM_MOBILLNO = "MOBILLNO";
            public const string KEY_FMOENTRYSEQ = "FMOENTRYSEQ";
            public const string ORM_MOENTRYSEQ = "MOENTRYSEQ";
            public const string KEY_FSTATUSNAME = "FSTATUSNAME";
            public const string ORM_STATUSNAME = "STATUSNAME";
            public const string KEY_FMATERIALID = "FMATERIALID";
            public const string ORM_MATERIALID = "MATERIALID";
            public const string ORM_MATERIALID_Id = "MATERIALID_Id";
            public const string KEY_FMATERIALNAME = "FMATERIALNAME";
            public const string ORM_MATERIALNAME = "MATERIALNAME";
            public const string KEY_FMATERIALMODEL = "FMATERIALMODEL";
            public const string ORM_MATERIALMODEL = "MATERIALMODEL";
            public const string KEY_FAUXPROP = "FAUXPROP";
            public const string ORM_AUXPROP = "AUXPROP";
            public const string KEY_FBOMID = "FBOMID";
            public const string ORM_BOMID = "BOMID";
            public const string ORM_BOMID_Id = "BOMID_Id";
            public const string KEY_FPRDUNITID = "FPRDUNITID";
            public const string ORM_PRDUNITID = "PRDUNITID";
            /// <summary>
            /// Planned start, finish and convey dates are list columns, each with one ORM_ name
            /// formed by dropping the F.
            /// </summary>
            public const string KEY_FPLANSTARTDATE = "FPLANSTARTDATE";
            public const string ORM_PLANSTARTDATE = "PLANSTARTDATE";
            public const string KEY_FPLANFINISHDATE = "FPLANFINISHDATE";
            public const string ORM_PLANFINISHDATE = "PLANFINISHDATE";
            public const string KEY_FCONVEYDATE = "FCONVEYDATE"; //计划产出日期
            public const string ORM_CONVEYDATE = "CONVEYDATE"; 
            /// <summary>
            /// ORM_FPRDQTY keeps the leading F, so its value is FPRDQTY, the same as the key,
            /// unlike neighbours such as ORM_REPORTQTY.
            /// </summary>
            public const string KEY_FPRDQTY = "FPRDQTY";
            public const string ORM_FPRDQTY = "FPRDQTY";
            public const string KEY_FREPORTQTY = "FREPORTQTY";
            public const string ORM_REPORTQTY = "REPORTQTY";
            public const string KEY_FSTOCKINQTY = "FSTOCKINQTY";
            public const string ORM_STOCKINQTY = "STOCKINQTY";
            /// <summary>
            /// Mixed-case keys such as FReStkQty sit among upper-case ones. The ORM_ name still
            /// drops only the leading F, giving ReStkQty.
            /// </summary>
            public const string KEY_FReStkQty = "FReStkQty";
            public const string ORM_ReStkQty = "ReStkQty";
            public const string KEY_FPICKMTRLQTY = "FPICKMTRLQTY";
            public const string ORM_PICKMTRLQTY = "PICKMTRLQTY";
            /// <summary>
            /// The child material column has an _Id name like MATERIALID, while the child name,
            /// specification and unit columns have only the plain pair.
            /// </summary>
            public const string KEY_FCHILDMATERIALNUMBER = "FCHILDMATERIALNUMBER";
            public const string ORM_CHILDMATERIALNUMBER = "CHILDMATERIALNUMBER";
            public const string ORM_CHILDMATERIALNUMBER_Id = "CHILDMATERIALNUMBER_Id";
            public const string KEY_FChildMaterialName = "FChildMaterialName";
            public const string ORM_ChildMaterialName = "ChildMaterialName";
            public const string KEY_FSpecification = "FSpecification";
            public const string ORM_Specification = "Specification";
            public const string KEY_FCHILDUNITNAME = "FCHILDUNITNAME";
            public const string ORM_CHILDUNITNAME = "CHILDUNITNAME";
            
            /// <summary>
            /// Numerator, denominator and scrap rate are separate column keys with plain ORM_ pairs
            /// and no _Id variant.
            /// </summary>
            public const string KEY_FNumerator = "FNumerator";
            public const string ORM_Numerator = "Numerator";
            public const string KEY_FDenominator = "FDenominator";
            public const string ORM_Denominator = "Denominator";
            public const string KEY_FScrapRate = "FScrapRate";
            public const string ORM_ScrapRate = "ScrapRate";

            /// <summary>
            /// Issue type and backflush type are name columns (ending in NAME) with no _Id variant.
            /// </summary>
            public const string KEY_FISSUETYPENAME = "FISSUETYPENAME";
            public const string ORM_ISSUETYPENAME = "ISSUETYPENAME";
            public const string KEY_FBACKFLUSHTYPENAME = "FBACKFLUSHTYPENAME";
            public const string ORM_BACKFLUSHTYPENAME = "BACKFLUSHTYPENAME";

            /// <summary>
            /// From MustQty through WipQty every ORM_ name drops only the leading F. FMustQty,
            /// FGoodReturnQty, FConsumeQty and FWipQty keep mixed case in both the key and the ORM_
            /// name.
            /// </summary>
            public const string KEY_FMustQty = "FMustQty";
            public const string ORM_MustQty = "MustQty";
            public const string KEY_FPICKEDQTY = "FPICKEDQTY";
            public const string ORM_PICKEDQTY = "PICKEDQTY";
            public const string KEY_FREPICKEDQTY = "FREPICKEDQTY";
            public const string ORM_REPICKEDQTY = "REPICKEDQTY";
            public const string KEY_FSCRAPQTY = "FSCRAPQTY";
            public const string ORM_SCRAPQTY = "SCRAPQTY";
            public const string KEY_FGoodReturnQty = "FGoodReturnQty";
            public const string ORM_GoodReturnQty = "GoodReturnQty";
            public const string KEY_FINCDEFECTRETURNQTY = "FINCDEFECTRETURNQTY";
            public const string ORM_INCDEFECTRETURNQTY = "INCDEFECTRETURNQTY";
            public const string KEY_FPRCDEFECTRETURNQTY = "FPRCDEFECTRETURNQTY";
            public const string ORM_PRCDEFECTRETURNQTY = "PRCDEFECTRETURNQTY";
            public const string KEY_FConsumeQty = "FConsumeQty";
            public const string ORM_ConsumeQty = "ConsumeQty";
            public const string KEY_FWipQty = "FWipQty";
            public const string ORM_WipQty = "WipQty";
        }
        public static class CONST_FMenuBill
        {
            /// <summary>
            /// Menu keys have no ORM_ partner. This set holds every item of
            /// CONST_PRD_MOESR.CONST_FMenuBill except tbPrintSplit. It adds list print and export,
            /// print and export settings, chart items and three separator keys.
            /// </summary>
            public const string KEY_ToolBar = "ToolBar";
            public const string KEY_tbPrint = "tbPrint";
            public const string KEY_tbRefresh = "tbRefresh";
            public const string KEY_btnClose = "btnClose";
            public const string KEY_tbFilter = "tbFilter";

            public const string KEY_tbButtonPrint = "tbButtonPrint";
            public const string KEY_tbButtonExportList = "tbButtonExportList";
            public const string KEY_btnRptConnBill = "btnRptConnBill";
            public const string KEY_tbParamList = "tbParamList";
            public const string KEY_tbPreview = "tbPreview";
            /// <summary>
            /// The separator suffixes (9, 999_5, 999_1) are part of each literal, and the Seperator
            /// spelling must be matched as written; nothing here builds these keys from numbers.
            /// </summary>
            public const string KEY_FPSeperator_9 = "FPSeperator_9";
            public const string KEY_FPSeperator_999_5 = "FPSeperator_999_5";
            public const string KEY_tbParam = "tbParam";
            public const string KEY_FPSeperator_999_1 = "FPSeperator_999_1";
            public const string KEY_tbPrintList = "tbPrintList";
            public const string KEY_tbPrintSetting = "tbPrintSetting";
            public const string KEY_tbPrintSelectPreview = "tbPrintSelectPreview";
            public const string KEY_tbPrintSelectId = "tbPrintSelectId";
            public const string KEY_tbExportSetting = "tbExportSetting";
            public const string KEY_tbButtonExport = "tbButtonExport";
            /// <summary>
            /// tbChatConfig and tbChartQuery differ in the spelling of their stem, so retyping
            /// either by hand risks a mismatch; use the constants.
            /// </summary>
            public const string KEY_tbChatConfig = "tbChatConfig";//图表配置
            public const string KEY_tbChartQuery = "tbChartQuery";
        }
    }
}
