namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// Key names for the picking exception report itself. Its header holds one scope field per
    /// range on the filter form: order number, chkitem, organization, workshop, control item,
    /// convey date and material. It also holds the summary basis. Here ORM_FSUMMARYBASIS keeps the
    /// leading "F", unlike every other ORM_ name in this class. Its value matches
    /// KEY_FSUMMARYBASIS, so anything that strips the "F" to derive the ORM name would not find it.
    /// ENTITY_FBillHead and ENTITY_ORM_BillHead name the same header: the first is the form entity
    /// key and the second the ORM entity name. They are not interchangeable.
    /// </summary>
    public static class CONST_PRD_MOPickedExceRpt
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
            /// 属性名:生产订单范围
            /// </summary>
            public const string KEY_FMOBILLSCOPE = "FMOBILLSCOPE";
            /// <summary>
            /// ORM属性名:生产订单范围
            /// </summary>
            public const string ORM_MOBILLSCOPE = "MOBILLSCOPE";

            /// <summary>
            /// 属性名:核算项目范围
            /// </summary>
            public const string KEY_FCHITEMSCOPE = "FCHITEMSCOPE";
            /// <summary>
            /// ORM属性名:核算项目范围
            /// </summary>
            public const string ORM_CHITEMSCOPE = "CHITEMSCOPE";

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
            /// 属性名:计划投产日期范围
            /// </summary>
            public const string KEY_FCONVEYDATESCOPE = "FCONVEYDATESCOPE";
            /// <summary>
            /// ORM属性名:计划投产日期范围
            /// </summary>
            public const string ORM_CONVEYDATESCOPE = "CONVEYDATESCOPE";

            /// <summary>
            /// 属性名:物料范围
            /// </summary>
            public const string KEY_FMATERIALSCOPE = "FMATERIALSCOPE";
            /// <summary>
            /// ORM属性名:物料范围
            /// </summary>
            public const string ORM_MATERIALSCOPE = "MATERIALSCOPE";
        }
        #endregion

        #region CONST_FList
        /// <summary>
        /// Column keys for the result rows of the exception report. The ORM entity name "K6ce674d9"
        /// is used as it stands and has to match the report metadata exactly. The CHITEM* columns
        /// and the MATERIAL* columns are separate columns even though their summaries both read as
        /// material code and name. Picking one in place of the other targets a different column.
        /// Only some columns have an _Id constant: workshop name, chkitem number, chkitem name,
        /// stock unit and material number. Only those carry a stored id as well as a display value.
        /// The quantity columns hold four separate quantities: incoming defect return, process
        /// defect return, re-pick and scrap. They are not parts of one total.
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
            /// 属性名:车间名称
            /// </summary>
            public const string KEY_FWORKSHOPNAME = "FWORKSHOPNAME";
            /// <summary>
            /// ORM属性名:车间名称
            /// </summary>
            public const string ORM_WORKSHOPNAME = "WORKSHOPNAME";
            /// <summary>
            /// 数据ID
            /// </summary>
            public const string ORM_WORKSHOPNAME_Id = "WORKSHOPNAME_Id";
           
            /// <summary>
            /// 属性名:物料编码
            /// </summary>
            public const string KEY_FCHITEMNUMBER = "FCHITEMNUMBER";
            /// <summary>
            /// ORM属性名:物料编码
            /// </summary>
            public const string ORM_CHITEMNUMBER = "CHITEMNUMBER";
            /// <summary>
            /// 数据ID
            /// </summary>
            public const string ORM_CHITEMNUMBER_Id = "CHITEMNUMBER_Id";

            /// <summary>
            /// 属性名:物料名称
            /// </summary>
            public const string KEY_FCHITEMNAME = "FCHITEMNAME";
            /// <summary>
            /// ORM属性名:物料名称
            /// </summary>
            public const string ORM_CHITEMNAME = "CHITEMNAME";
            /// <summary>
            /// 数据ID
            /// </summary>
            public const string ORM_CHITEMNAME_Id = "CHITEMNAME_Id";

            /// <summary>
            /// 属性名:规格型号
            /// </summary>
            public const string KEY_FCHITEMMODEL = "FCHITEMMODEL";
            /// <summary>
            /// ORM属性名:规格型号
            /// </summary>
            public const string ORM_CHITEMMODEL = "CHITEMMODEL";
            /// <summary>
            /// 属性名:库存单位
            /// </summary>
            public const string KEY_FSTKUNITNAME = "FSTKUNITNAME";
            /// <summary>
            /// ORM属性名:库存单位
            /// </summary>
            public const string ORM_STKUNITNAME = "STKUNITNAME";
            /// <summary>
            /// 数据ID
            /// </summary>
            public const string ORM_STKUNITNAME_Id = "STKUNITNAME_Id";

            /// <summary>
            /// 属性名:来料不良退料数量
            /// </summary>
            public const string KEY_FINCDEFECTRETURNQTY = "FINCDEFECTRETURNQTY";
            /// <summary>
            /// ORM属性名:来料不良退料数量
            /// </summary>
            public const string ORM_INCDEFECTRETURNQTY = "INCDEFECTRETURNQTY";

            /// <summary>
            /// 属性名:作业不良退料数量
            /// </summary>
            public const string KEY_FPRCDEFECTRETURNQTY = "FPRCDEFECTRETURNQTY";
            /// <summary>
            /// ORM属性名:作业不良退料数量
            /// </summary>
            public const string ORM_PRCDEFECTRETURNQTY = "PRCDEFECTRETURNQTY";
            /// <summary>
            /// 属性名:补料数量
            /// </summary>
            public const string KEY_FREPICKEDQTY = "FREPICKEDQTY";
            /// <summary>
            /// ORM属性名:补料数量
            /// </summary>
            public const string ORM_REPICKEDQTY = "REPICKEDQTY";
            /// <summary>
            /// 属性名:报废数量
            /// </summary>
            public const string KEY_FSCRAPQTY = "FSCRAPQTY";
            /// <summary>
            /// ORM属性名:报废数量
            /// </summary>
            public const string ORM_SCRAPQTY = "SCRAPQTY";

            /// <summary>
            /// 属性名:生产订单编号
            /// </summary>
            public const string KEY_FMOBILLNO = "FMOBILLNO";
            /// <summary>
            /// ORM属性名:生产订单编号
            /// </summary>
            public const string ORM_MOBILLNO = "MOBILLNO";

            /// <summary>
            /// 属性名:生产订单行号
            /// </summary>
            public const string KEY_FMOENTRYSEQ = "FMOENTRYSEQ";
            /// <summary>
            /// ORM属性名:生产订单行号
            /// </summary>
            public const string ORM_MOENTRYSEQ = "MOENTRYSEQ";
            /// <summary>
            /// 属性名:物料编码
            /// </summary>
            public const string KEY_FMATERIALNUMBER = "FMATERIALNUMBER";
            /// <summary>
            /// ORM属性名:物料编码
            /// </summary>
            public const string ORM_MATERIALNUMBER = "MATERIALNUMBER";
            /// <summary>
            /// 数据Id属性名:物料编码
            /// </summary>
            public const string ORM_MATERIALNUMBER_Id = "MATERIALNUMBER_Id";

            /// <summary>
            /// 属性名:物料名称
            /// </summary>
            public const string KEY_FMATERIALNAME = "FMATERIALNAME";
            /// <summary>
            /// ORM属性名:物料名称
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
            /// 属性名:投产日期
            /// </summary>
            public const string KEY_FCONVERTDATE = "FCONVERTDATE";
            /// <summary>
            /// ORM属性名:投产日期
            /// </summary>
            public const string ORM_CONVERTDATE = "CONVERTDATE";
        }
        #endregion
    }
}
