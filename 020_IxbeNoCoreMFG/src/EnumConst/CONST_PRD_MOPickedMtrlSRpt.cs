namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// 领料执行统计报表常量
    /// </summary>
    public static class CONST_PRD_MOPickedMtrlSRpt
    {
        #region CONST_FBillHead
        /// <summary>
        /// 单据头
        /// </summary>
        public static class CONST_FBillHead
        {
            /// <summary>
            /// 实体:单据头
            /// </summary>
            public const string ENTITY_FBillHead = "FBillHead";
            /// <summary>
            /// ORM实体:生产管理 生产订单 单据头
            /// </summary>
            public const string ENTITY_ORM_BillHead = "BillHead";
            /// <summary>
            /// 属性名:计划开工日期范围
            /// </summary>
            public const string KEY_FPLANSTARTDATESCOPE = "FPLANSTARTDATESCOPE";
            /// <summary>
            /// ORM属性名:计划开工日期范围
            /// </summary>
            public const string ORM_PLANSTARTDATESCOPE = "PLANSTARTDATESCOPE";
            /// <summary>
            /// 属性名:计划完工日期范围
            /// </summary>
            public const string KEY_FPLANFINISHDATESCOPE = "FPLANFINISHDATESCOPE";
            /// <summary>
            /// ORM属性名:计划完工日期范围
            /// </summary>
            public const string ORM_PLANFINISHDATESCOPE = "PLANFINISHDATESCOPE";
           
            /// <summary>
            /// 属性名:生产订单范围
            /// </summary>
            public const string KEY_FMOBILLSCOPE = "FMOBILLSCOPE";
            /// <summary>
            /// ORM属性名:生产订单范围
            /// </summary>
            public const string ORM_MOBILLSCOPE = "MOBILLSCOPE";
            /// <summary>
            /// 属性名:物料范围
            /// </summary>
            public const string KEY_FMATERIALSCOPE = "FMATERIALSCOPE";
            /// <summary>
            /// ORM属性名:物料范围
            /// </summary>
            public const string ORM_MATERIALSCOPE = "MATERIALSCOPE";
            /// <summary>
            /// 属性名:生产组织范围
            /// </summary>
            public const string KEY_FPRDORGSCOPE = "FPRDORGSCOPE";
            /// <summary>
            /// ORM属性名:生产组织范围
            /// </summary>
            public const string ORM_PRDORGSCOPE = "PRDORGSCOPE";
            /// <summary>
            /// 属性名:生产车间范围
            /// </summary>
            public const string KEY_FWORKSHOPSCOPE = "FWORKSHOPSCOPE";
            /// <summary>
            /// ORM属性名:生产车间范围
            /// </summary>
            public const string ORM_WORKSHOPSCOPE = "WORKSHOPSCOPE";
            /// <summary>
            /// 属性名:统计依据
            /// </summary>
            public const string KEY_FSUMMARYBASIS = "FSUMMARYBASIS";
            /// <summary>
            /// ORM属性名:统计依据
            /// </summary>
            public const string ORM_FSUMMARYBASIS = "FSUMMARYBASIS";
            /// <summary>
            /// 属性名:控制项目范围
            /// </summary>
            public const string KEY_FCTRLITEMSCOPE = "FCTRLITEMSCOPE";
            /// <summary>
            /// ORM属性名:控制项目范围
            /// </summary>
            public const string ORM_CTRLITEMSCOPE = "CTRLITEMSCOPE";
            /// <summary>
            /// 属性名:完工入库累计领料额度(%)范围
            /// </summary>
            public const string KEY_FPICKEDRATESCOPE = "FPICKEDRATESCOPE";
            /// <summary>
            /// ORM属性名:完工入库累计领料额度(%)范围
            /// </summary>
            public const string ORM_PICKEDRATESCOPE = "PICKEDRATESCOPE";
        }
        #endregion

        #region CONST_FControl
        /// <summary>
        /// Control keys on the statistics report screen. The two strings shared with the filter
        /// form, "_Bill" and "FSpliteContainer", mean the same control names on a different form.
        /// They do not refer to the filter form's controls.
        /// </summary>
        public static class CONST_FControl
        {
            /// <summary>
            /// 属性名:单据
            /// </summary>
            public const string KEY__Bill = "_Bill";
            /// <summary>
            /// 属性名:Panel
            /// </summary>
            public const string KEY_FPanel = "FPanel";
            /// <summary>
            /// 属性名:FPanelTitle
            /// </summary>
            public const string KEY_FPanelTitle = "FPanelTitle";
            /// <summary>
            /// 属性名:FPanelList
            /// </summary>
            public const string KEY_FPanelList = "FPanelList";
            /// <summary>
            /// 属性名:SplitContainer
            /// </summary>
            public const string KEY_FSpliteContainer = "FSpliteContainer";
        }
        #endregion

        #region CONST_FList
        /// <summary>
        /// Column keys for the result rows of the statistics report. It uses the same ORM entity
        /// name "K6ce674d9" as the exception report's rows. Workshop, material, work group and
        /// planner have an _Id constant because each column holds a stored id besides its display
        /// value. PICKEDRATE is the completion rate column, and FPICKEDRATESCOPE in the header
        /// filters it. PLANPICKEDQTY (planned usage) and PICKEDQTY (actually issued) are the two
        /// quantities the rate compares. The other quantity columns hold plan, qualified stock-in
        /// and failed stock-in, each shown in the production unit column.
        /// </summary>
        public static class CONST_FList
        {
            /// <summary>
            /// 实体:
            /// </summary>
            public const string ENTITY_FList = "FList";
            /// <summary>
            /// ORM实体:查询行
            /// </summary>
            public const string ENTITY_ORM_K6ce674d9 = "K6ce674d9";
            /// <summary>
            /// 属性名:车间
            /// </summary>
            public const string KEY_FWORKSHOPID = "FWORKSHOPID";
            /// <summary>
            /// ORM属性名:车间
            /// </summary>
            public const string ORM_WORKSHOPID = "WORKSHOPID";
            /// <summary>
            /// 数据ID
            /// </summary>
            public const string ORM_WORKSHOPID_Id = "WORKSHOPID_Id";
            /// <summary>
            /// 属性名:成品代码
            /// </summary>
            public const string KEY_FMATERIALID = "FMATERIALID";
            /// <summary>
            /// ORM属性名:成品代码
            /// </summary>
            public const string ORM_MATERIALID = "MATERIALID";
            /// <summary>
            /// 数据ID
            /// </summary>
            public const string ORM_MATERIALID_Id = "MATERIALID_Id";
            /// <summary>
            /// 属性名:成品名称
            /// </summary>
            public const string KEY_FMATERIALNAME = "FMATERIALNAME";
            /// <summary>
            /// ORM属性名:成品名称
            /// </summary>
            public const string ORM_MATERIALNAME = "MATERIALNAME";
            /// <summary>
            /// 属性名:规格型号
            /// </summary>
            public const string KEY_FMATERIALMODEL = "FMATERIALMODEL";
            /// <summary>
            /// ORM属性名:规格型号
            /// </summary>
            public const string ORM_MATERIALMODEL = "MATERIALMODEL";
            /// <summary>
            /// 属性名:单据编号
            /// </summary>
            public const string KEY_FMOBILLNO = "FMOBILLNO";
            /// <summary>
            /// ORM属性名:单据编号
            /// </summary>
            public const string ORM_MOBILLNO = "MOBILLNO";
            /// <summary>
            /// 属性名:序号
            /// </summary>
            public const string KEY_FMOENTRYSEQ = "FMOENTRYSEQ";
            /// <summary>
            /// ORM属性名:序号
            /// </summary>
            public const string ORM_MOENTRYSEQ = "MOENTRYSEQ";
            /// <summary>
            /// 属性名:计划开工日期
            /// </summary>
            public const string KEY_FPLANSTARTDATE = "FPLANSTARTDATE";
            /// <summary>
            /// ORM属性名:计划开工日期
            /// </summary>
            public const string ORM_PLANSTARTDATE = "PLANSTARTDATE";
            /// <summary>
            /// 属性名:计划完工日期
            /// </summary>
            public const string KEY_FPLANFINISHDATE = "FPLANFINISHDATE";
            /// <summary>
            /// ORM属性名:计划完工日期
            /// </summary>
            public const string ORM_PLANFINISHDATE = "PLANFINISHDATE";
            /// <summary>
            /// 属性名:单位
            /// </summary>
            public const string KEY_FPRDUNITID = "FPRDUNITID";
            /// <summary>
            /// ORM属性名:单位
            /// </summary>
            public const string ORM_PRDUNITID = "PRDUNITID";
            /// <summary>
            /// 属性名:计划生产数量
            /// </summary>
            public const string KEY_FPLANQTY = "FPLANQTY";
            /// <summary>
            /// ORM属性名:计划生产数量
            /// </summary>
            public const string ORM_PLANQTY = "PLANQTY";
            /// <summary>
            /// 属性名:合格品入库数量
            /// </summary>
            public const string KEY_FSTOCKINQUAQTY = "FSTOCKINQUAQTY";
            /// <summary>
            /// ORM属性名:合格品入库数量
            /// </summary>
            public const string ORM_STOCKINQUAQTY = "STOCKINQUAQTY";
            /// <summary>
            /// 属性名:不合格品入库数量
            /// </summary>
            public const string KEY_FSTOCKINFAILQTY = "FSTOCKINFAILQTY";
            /// <summary>
            /// ORM属性名:不合格品入库数量
            /// </summary>
            public const string ORM_STOCKINFAILQTY = "STOCKINFAILQTY";
            /// <summary>
            /// 属性名:计划用量
            /// </summary>
            public const string KEY_FPLANPICKEDQTY = "FPLANPICKEDQTY";
            /// <summary>
            /// ORM属性名:计划用量
            /// </summary>
            public const string ORM_PLANPICKEDQTY = "PLANPICKEDQTY";
            /// <summary>
            /// 属性名:实发数
            /// </summary>
            public const string KEY_FPICKEDQTY = "FPICKEDQTY";
            /// <summary>
            /// ORM属性名:实发数
            /// </summary>
            public const string ORM_PICKEDQTY = "PICKEDQTY";
            /// <summary>
            /// 属性名:完成率
            /// </summary>
            public const string KEY_FPICKEDRATE = "FPICKEDRATE";
            /// <summary>
            /// ORM属性名:完成率
            /// </summary>
            public const string ORM_PICKEDRATE = "PICKEDRATE";
            /// <summary>
            /// 属性名:责任车间名称
            /// </summary>
            public const string KEY_FOWNERNAME = "FOWNERNAME";
            /// <summary>
            /// ORM属性名:责任车间名称
            /// </summary>
            public const string ORM_OWNERNAME = "OWNERNAME";
            /// <summary>
            /// 属性名:生产班组
            /// </summary>
            public const string KEY_FWORKGROUPID = "FWORKGROUPID";
            /// <summary>
            /// ORM属性名:生产班组
            /// </summary>
            public const string ORM_WORKGROUPID = "WORKGROUPID";
            /// <summary>
            /// 数据ID
            /// </summary>
            public const string ORM_WORKGROUPID_Id = "WORKGROUPID_Id";
            /// <summary>
            /// 属性名:计划员
            /// </summary>
            public const string KEY_FPLANNERID = "FPLANNERID";
            /// <summary>
            /// ORM属性名:计划员
            /// </summary>
            public const string ORM_PLANNERID = "PLANNERID";
            /// <summary>
            /// 数据ID
            /// </summary>
            public const string ORM_PLANNERID_Id = "PLANNERID_Id";
        }

        #endregion

        #region CONST_FMenuBill
        /// <summary>
        /// Toolbar item keys of the statistics report. The toolbar is "ToolBar" with a capital B,
        /// while the filter form's control is "Toolbar". Using one key on the other form does not
        /// find the toolbar. KEY_tbPrint and KEY_tbButtonPrint both read as print in their
        /// summaries but are different item keys. tbPrintSplit is the separator in the print group,
        /// not a command.
        /// </summary>
        public static class CONST_FMenuBill
        {
            /// <summary>
            /// 属性名:工具栏
            /// </summary>
            public const string KEY_ToolBar = @"ToolBar";
            /// <summary>
            /// 属性名:打印
            /// </summary>
            public const string KEY_tbPrint = @"tbPrint";
            /// <summary>
            /// 属性名:刷新
            /// </summary>
            public const string KEY_tbRefresh = @"tbRefresh";
            /// <summary>
            /// 属性名:关闭
            /// </summary>
            public const string KEY_btnClose = @"btnClose";
            /// <summary>
            /// 属性名:过滤
            /// </summary>
            public const string KEY_tbFilter = @"tbFilter";
            /// <summary>
            /// 属性名:参数
            /// </summary>
            public const string KEY_tbParam = @"tbParam";
            /// <summary>
            /// 属性名:打印设置工具栏分割符
            /// </summary>
            public const string KEY_tbPrintSplit = @"tbPrintSplit";
            /// <summary>
            /// 属性名:预览
            /// </summary>
            public const string KEY_tbPreview = @"tbPreview";
            /// <summary>
            /// 属性名:导出
            /// </summary>
            public const string KEY_tbButtonExport = @"tbButtonExport";
            /// <summary>
            /// 属性名:打印
            /// </summary>
            public const string KEY_tbButtonPrint = @"tbButtonPrint";
            /// <summary>
            /// 属性名:查单
            /// </summary>
            public const string KEY_btnRptConnBill = @"btnRptConnBill";
        }
        #endregion
    }
}
