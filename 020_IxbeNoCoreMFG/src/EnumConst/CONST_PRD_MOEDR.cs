namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// PRD_MOEDR的内部常量集合
    /// </summary>
    public static class CONST_PRD_MOEDR
    {
        #region 单据头

        /// <summary>
        /// 单据头
        /// </summary>
        public static class CONST_FBillHead
        {
            /// <summary>
            /// FBillHead
            /// </summary>
            public const string ENTITY_FBillHead = "FBillHead";

            /// <summary>
            /// BillHead
            /// </summary>
            public const string ENTITY_ORM_BillHead = "BillHead";

            #region 属性键

            /// <summary>
            ///FMOBILLSCOPE
            /// </summary>
            public const string KEY_FMOBILLSCOPE = "FMOBILLSCOPE";

            /// <summary>
            ///MOBILLSCOPE
            /// </summary>
            public const string ORM_MOBILLSCOPE = "MOBILLSCOPE";

            /// <summary>
            ///FMATERIALSCOPE
            /// </summary>
            public const string KEY_FMATERIALSCOPE = "FMATERIALSCOPE";

            /// <summary>
            ///MATERIALSCOPE
            /// </summary>
            public const string ORM_MATERIALSCOPE = "MATERIALSCOPE";

            /// <summary>
            ///FWORKSHOPSCOPE
            /// </summary>
            public const string KEY_FWORKSHOPSCOPE = "FWORKSHOPSCOPE";

            /// <summary>
            ///WORKSHOPSCOPE
            /// </summary>
            public const string ORM_WORKSHOPSCOPE = "WORKSHOPSCOPE";

            /// <summary>
            ///FPLANSTARTDATESCOPE
            /// </summary>
            public const string KEY_FPLANSTARTDATESCOPE = "FPLANSTARTDATESCOPE";

            /// <summary>
            ///PLANSTARTDATESCOPE
            /// </summary>
            public const string ORM_PLANSTARTDATESCOPE = "PLANSTARTDATESCOPE";

            /// <summary>
            ///FPLANFINISHDATESCOPE
            /// </summary>
            public const string KEY_FPLANFINISHDATESCOPE = "FPLANFINISHDATESCOPE";

            /// <summary>
            ///PLANFINISHDATESCOPE
            /// </summary>
            public const string ORM_PLANFINISHDATESCOPE = "PLANFINISHDATESCOPE";

            /// <summary>
            ///FPRDORGSCOPE
            /// </summary>
            public const string KEY_FPRDORGSCOPE = "FPRDORGSCOPE";

            /// <summary>
            ///PRDORGSCOPE
            /// </summary>
            public const string ORM_PRDORGSCOPE = "PRDORGSCOPE";

            /// <summary>
            ///FCONVEYDATESCOPE
            /// </summary>
            public const string KEY_FCONVEYDATESCOPE = "FCONVEYDATESCOPE";

            /// <summary>
            ///CONVEYDATESCOPE
            /// </summary>
            public const string ORM_CONVEYDATESCOPE = "CONVEYDATESCOPE";

            #endregion
        }

        #endregion

        #region 界面控件

        /// <summary>
        /// 界面控件
        /// </summary>
        public static class CONST_FControl
        {
            /// <summary>
            ///_Bill
            /// </summary>
            public const string KEY__Bill = "_Bill";

            /// <summary>
            ///FPanel
            /// </summary>
            public const string KEY_FPanel = "FPanel";

            /// <summary>
            ///FPanelTitle
            /// </summary>
            public const string KEY_FPanelTitle = "FPanelTitle";

            /// <summary>
            ///FPanelList
            /// </summary>
            public const string KEY_FPanelList = "FPanelList";

            /// <summary>
            ///FSpliteContainer
            /// </summary>
            public const string KEY_FSpliteContainer = "FSpliteContainer";
        }

        #endregion

        #region 列表

        /// <summary>
        /// FList
        /// </summary>
        public static class CONST_FList
        {
            /// <summary>
            ///FList
            /// </summary>
            public const string ENTITY_FList = "FList";

            /// <summary>
            ///K6ce674d9
            /// </summary>
            public const string ENTITY_ORM_K6ce674d9 = "K6ce674d9";

            #region 列表自由列属性键
            /// <summary>
            ///FWORKSHOPID
            /// </summary>
            public const string KEY_FWORKSHOPID = "FWORKSHOPID";

            /// <summary>
            ///WORKSHOPID
            /// </summary>
            public const string ORM_WORKSHOPID = "WORKSHOPID";

            /// <summary>
            ///WORKSHOPID_Id
            /// </summary>
            public const string ORM_WORKSHOPID_Id = "WORKSHOPID_Id";

            /// <summary>
            ///FMOBILLTYPEID
            /// </summary>
            public const string KEY_FMOBILLTYPEID = "FMOBILLTYPEID";

            /// <summary>
            ///MOBILLTYPEID
            /// </summary>
            public const string ORM_MOBILLTYPEID = "MOBILLTYPEID";

            /// <summary>
            ///MOBILLTYPEID_Id
            /// </summary>
            public const string ORM_MOBILLTYPEID_Id = "MOBILLTYPEID_Id";

            /// <summary>
            ///FMOBILLNO
            /// </summary>
            public const string KEY_FMOBILLNO = "FMOBILLNO";

            /// <summary>
            ///MOBILLNO
            /// </summary>
            public const string ORM_MOBILLNO = "MOBILLNO";

            /// <summary>
            ///FMOENTRYSEQ
            /// </summary>
            public const string KEY_FMOENTRYSEQ = "FMOENTRYSEQ";

            /// <summary>
            ///MOENTRYSEQ
            /// </summary>
            public const string ORM_MOENTRYSEQ = "MOENTRYSEQ";

            /// <summary>
            ///FMATERIALID
            /// </summary>
            public const string KEY_FMATERIALID = "FMATERIALID";

            /// <summary>
            ///MATERIALID
            /// </summary>
            public const string ORM_MATERIALID = "MATERIALID";

            /// <summary>
            ///MATERIALID_Id
            /// </summary>
            public const string ORM_MATERIALID_Id = "MATERIALID_Id";

            /// <summary>
            ///FMATERIALNAME
            /// </summary>
            public const string KEY_FMATERIALNAME = "FMATERIALNAME";

            /// <summary>
            ///MATERIALNAME
            /// </summary>
            public const string ORM_MATERIALNAME = "MATERIALNAME";

            /// <summary>
            ///FMATERIALMODEL
            /// </summary>
            public const string KEY_FMATERIALMODEL = "FMATERIALMODEL";

            /// <summary>
            ///MATERIALMODEL
            /// </summary>
            public const string ORM_MATERIALMODEL = "MATERIALMODEL";

            /// <summary>
            ///FPRODUCTTYPENAME
            /// </summary>
            public const string KEY_FPRODUCTTYPENAME = "FPRODUCTTYPENAME";

            /// <summary>
            ///FPRODUCTTYPENAME
            /// </summary>
            public const string ORM_FPRODUCTTYPENAME = "FPRODUCTTYPENAME";

            /// <summary>
            ///FAUXPROP
            /// </summary>
            public const string KEY_FAUXPROP = "FAUXPROP";

            /// <summary>
            ///AUXPROP
            /// </summary>
            public const string ORM_AUXPROP = "AUXPROP";

            /// <summary>
            ///FBOMID
            /// </summary>
            public const string KEY_FBOMID = "FBOMID";

            /// <summary>
            ///BOMID
            /// </summary>
            public const string ORM_BOMID = "BOMID";

            /// <summary>
            ///BOMID_Id
            /// </summary>
            public const string ORM_BOMID_Id = "BOMID_Id";

            /// <summary>
            ///FPRDUNITID
            /// </summary>
            public const string KEY_FPRDUNITID = "FPRDUNITID";

            /// <summary>
            ///PRDUNITID
            /// </summary>
            public const string ORM_PRDUNITID = "PRDUNITID";

            /// <summary>
            ///FPLANSTARTDATE
            /// </summary>
            public const string KEY_FPLANSTARTDATE = "FPLANSTARTDATE";

            /// <summary>
            ///PLANSTARTDATE
            /// </summary>
            public const string ORM_PLANSTARTDATE = "PLANSTARTDATE";

            /// <summary>
            ///FPLANFINISHDATE
            /// </summary>
            public const string KEY_FPLANFINISHDATE = "FPLANFINISHDATE";

            /// <summary>
            ///PLANFINISHDATE
            /// </summary>
            public const string ORM_PLANFINISHDATE = "PLANFINISHDATE";

            /// <summary>
            ///FCONVEYDATE
            /// </summary>
            public const string KEY_FCONVEYDATE = "FCONVEYDATE";

            /// <summary>
            ///FCONVEYDATE
            /// </summary>
            public const string ORM_FCONVEYDATE = "FCONVEYDATE";

            /// <summary>
            ///FSTARTDATE
            /// </summary>
            public const string KEY_FSTARTDATE = "FSTARTDATE";

            /// <summary>
            ///STARTDATE
            /// </summary>
            public const string ORM_STARTDATE = "STARTDATE";

            /// <summary>
            ///FFINISHDATE
            /// </summary>
            public const string KEY_FFINISHDATE = "FFINISHDATE";

            /// <summary>
            ///FINISHDATE
            /// </summary>
            public const string ORM_FINISHDATE = "FINISHDATE";

            /// <summary>
            ///FPLANQTY
            /// </summary>
            public const string KEY_FPLANQTY = "FPLANQTY";

            /// <summary>
            ///PLANQTY
            /// </summary>
            public const string ORM_PLANQTY = "PLANQTY";

            /// <summary>
            ///FFINISHQTY
            /// </summary>
            public const string KEY_FFINISHQTY = "FFINISHQTY";

            /// <summary>
            ///FINISHQTY
            /// </summary>
            public const string ORM_FINISHQTY = "FINISHQTY";

            /// <summary>
            ///FSTOCKINQUAQTY
            /// </summary>
            public const string KEY_FSTOCKINQUAQTY = "FSTOCKINQUAQTY";

            /// <summary>
            ///STOCKINQUAQTY
            /// </summary>
            public const string ORM_STOCKINQUAQTY = "STOCKINQUAQTY";

            /// <summary>
            ///FSTOCKINFAILQTY
            /// </summary>
            public const string KEY_FSTOCKINFAILQTY = "FSTOCKINFAILQTY";

            /// <summary>
            ///STOCKINFAILQTY
            /// </summary>
            public const string ORM_STOCKINFAILQTY = "STOCKINFAILQTY";

            /// <summary>
            ///FPLANFINISHPERCENT
            /// </summary>
            public const string KEY_FPLANFINISHPERCENT = "FPLANFINISHPERCENT";

            /// <summary>
            ///FPLANFINISHPERCENT
            /// </summary>
            public const string ORM_FPLANFINISHPERCENT = "FPLANFINISHPERCENT";

            /// <summary>
            ///FQUAPERCENT
            /// </summary>
            public const string KEY_FQUAPERCENT = "FQUAPERCENT";

            /// <summary>
            ///QUAPERCENT
            /// </summary>
            public const string ORM_QUAPERCENT = "QUAPERCENT";

            /// <summary>
            ///FOWNERNAME
            /// </summary>
            public const string KEY_FOWNERNAME = "FOWNERNAME";

            /// <summary>
            ///OWNERNAME
            /// </summary>
            public const string ORM_OWNERNAME = "OWNERNAME";

            #endregion
        }

        #endregion

        #region 菜单

        #region 单据菜单

        /// <summary>
        /// 单据菜单
        /// </summary>
        public static class CONST_FMenuBill
        {
            /// <summary>
            /// ToolBar
            /// </summary>
            public const string KEY_ToolBar = "ToolBar";

            /// <summary>
            /// tbPrint
            /// </summary>
            public const string KEY_tbPrint = "tbPrint";

            /// <summary>
            /// tbRefresh
            /// </summary>
            public const string KEY_tbRefresh = "tbRefresh";

            /// <summary>
            /// btnClose
            /// </summary>
            public const string KEY_btnClose = "btnClose";

            /// <summary>
            /// tbFilter
            /// </summary>
            public const string KEY_tbFilter = "tbFilter";

            /// <summary>
            /// tbParam
            /// </summary>
            public const string KEY_tbParam = "tbParam";

            /// <summary>
            /// tbPrintSplit
            /// </summary>
            public const string KEY_tbPrintSplit = "tbPrintSplit";

            /// <summary>
            /// tbPreview
            /// </summary>
            public const string KEY_tbPreview = "tbPreview";

            /// <summary>
            /// tbButtonExport
            /// </summary>
            public const string KEY_tbButtonExport = "tbButtonExport";

            /// <summary>
            /// tbButtonPrint
            /// </summary>
            public const string KEY_tbButtonPrint = "tbButtonPrint";

            /// <summary>
            /// btnRptConnBill
            /// </summary>
            public const string KEY_btnRptConnBill = "btnRptConnBill";
        }

        #endregion

        #endregion
    }
}
