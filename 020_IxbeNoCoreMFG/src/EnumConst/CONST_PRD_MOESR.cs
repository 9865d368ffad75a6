/*
 * Holds the string keys for a report identified as PRD_MOESR in four nested static classes: head
 * fields (CONST_FBillHead), layout controls (CONST_FControl), list columns (CONST_FList) and
 * toolbar items (CONST_FMenuBill). Head and list constants come in KEY_/ORM_ pairs, where the ORM_
 * text usually drops the key's leading F. Some list fields also get a third _Id name. Head ranges
 * here are single upper-case SCOPE fields, not the Begin/End pairs of CONST_PRD_MOESF. All values
 * are compile-time constants, so callers carry copies of them.
 */
namespace IxbeNo.Core.MFG.EnumConst
{
    public static class CONST_PRD_MOESR
    {
        // 主单据信息实体
        public static class CONST_FBillHead
        {
            public const string ENTITY_FBillHead = "FBillHead";
            /// <summary>
            /// Property-level name of the head entity, BillHead, declared beside the form key
            /// FBillHead.
            /// </summary>
            public const string ENTITY_ORM_BillHead = "BillHead";
            // 排产开始日期范围
            public const string KEY_FPLANSTARTDATESCOPE = "FPLANSTARTDATESCOPE";
            public const string ORM_PLANSTARTDATESCOPE = "PLANSTARTDATESCOPE";
            // 排产结束日期范围
            public const string KEY_FPLANFINISHDATESCOPE = "FPLANFINISHDATESCOPE";
            public const string ORM_PLANFINISHDATESCOPE = "PLANFINISHDATESCOPE";
            // 生产订单范围
            public const string KEY_FMOBILLSCOPE = "FMOBILLSCOPE"; 
            public const string ORM_MOBILLSCOPE = "MOBILLSCOPE"; 
            // 物料范围
            public const string KEY_FMATERIALSCOPE = "FMATERIALSCOPE"; //物料范围
            public const string ORM_MATERIALSCOPE = "MATERIALSCOPE"; 
            // 生产组织
            public const string KEY_FPRDORGSCOPE = "FPRDORGSCOPE";
            public const string ORM_PRDORGSCOPE = "PRDORGSCOPE";
            // 车间范围
            public const string KEY_FWORKSHOPSCOPE = "FWORKSHOPSCOPE";  //车间
            public const string ORM_WORKSHOPSCOPE = "WORKSHOPSCOPE";     //车间

            // 汇总方式
            public const string KEY_FSUMMARYBASIS = "FSUMMARYBASIS";
            /// <summary>
            /// This ORM_ value keeps the leading F, so it equals the key text FSUMMARYBASIS instead
            /// of following the drop-the-F rule used above.
            /// </summary>
            public const string ORM_FSUMMARYBASIS = "FSUMMARYBASIS";

        }

        public static class CONST_FControl
        {
            /// <summary>
            /// Control keys carry no ORM_ partner and are matched by their exact text.
            /// </summary>
            public const string KEY__Bill = "_Bill";

            public const string KEY_FPanel = "FPanel";  //数据过滤面板
            public const string KEY_FPanelTitle = "FPanelTitle";    //数据过滤面板标题
            public const string KEY_FPanelList = "FPanelList";    //表格面板

            public const string KEY_FSpliteContainer = "FSpliteContainer";
        }
        public static class CONST_FList
        {
            public const string ENTITY_FList = "FList";
            /// <summary>
            /// Property-level name of the list entity, a fixed string that does not follow the
            /// FList naming. The same literal appears in CONST_PRD_MOPickedDetailRpt and
            /// CONST_PRD_MOPickedDiffRpt.
            /// </summary>
            public const string ENTITY_ORM_K6ce674d9 = "K6ce674d9";

            public const string KEY_FWORKSHOPID = "FWORKSHOPID";
            public const string ORM_WORKSHOPID = "WORKSHOPID";
            /// <summary>
            /// Workshop, material and BOM columns get an extra _Id name (e.g. WORKSHOPID_Id).
            /// Material name, model, product type, auxiliary property, unit and the quantity
            /// columns have only the plain pair.
            /// </summary>
            public const string ORM_WORKSHOPID_Id = "WORKSHOPID_Id";
            public const string KEY_FMATERIALID = "FMATERIALID";
            public const string ORM_MATERIALID = "MATERIALID";
            public const string ORM_MATERIALID_Id = "MATERIALID_Id";
            public const string KEY_FMATERIALNAME = "FMATERIALNAME";
            public const string ORM_MATERIALNAME = "MATERIALNAME";
            public const string KEY_FMATERIALMODEL = "FMATERIALMODEL";
            public const string ORM_MATERIALMODEL = "MATERIALMODEL";
            public const string KEY_FPRODUCTTYPENAME = "FPRODUCTTYPENAME";
            public const string ORM_PRODUCTTYPENAME = "PRODUCTTYPENAME";
            public const string KEY_FAUXPROP = "FAUXPROP";
            public const string ORM_AUXPROP = "AUXPROP";
            public const string KEY_FBOMID = "FBOMID";
            public const string ORM_BOMID = "BOMID";
            public const string ORM_BOMID_Id = "BOMID_Id";
            public const string KEY_FPRDUNITID = "FPRDUNITID";
            public const string ORM_PRDUNITID = "PRDUNITID";
            public const string KEY_FPLANQTY = "FPLANQTY";
            public const string ORM_PLANQTY = "PLANQTY";
            /// <summary>
            /// Stock-in quantity columns follow the drop-the-F rule: FSTOCKINQUAQTY gives
            /// STOCKINQUAQTY.
            /// </summary>
            public const string KEY_FSTOCKINQUAQTY = "FSTOCKINQUAQTY";
            public const string ORM_STOCKINQUAQTY = "STOCKINQUAQTY";
            public const string KEY_FSTOCKINFAILQTY = "FSTOCKINFAILQTY";
            public const string ORM_STOCKINFAILQTY = "STOCKINFAILQTY";
        }
        public static class CONST_FMenuBill
        {
            /// <summary>
            /// Menu keys have no ORM_ partner. The values mix tb and btn prefixes and must be
            /// matched exactly as written.
            /// </summary>
            public const string KEY_ToolBar = "ToolBar";
            public const string KEY_tbPrint = "tbPrint";
            public const string KEY_tbRefresh = "tbRefresh";
            public const string KEY_btnClose = "btnClose";
            public const string KEY_tbFilter = "tbFilter";

            public const string KEY_tbParam = "tbParam";
            public const string KEY_tbPrintSplit = "tbPrintSplit";
            public const string KEY_tbPreview = "tbPreview";
            public const string KEY_tbButtonExport = "tbButtonExport";
            public const string KEY_tbButtonPrint = "tbButtonPrint";
            public const string KEY_btnRptConnBill = "btnRptConnBill";//关联单据
        }
    }
}
