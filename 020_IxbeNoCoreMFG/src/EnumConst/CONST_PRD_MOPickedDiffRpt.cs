/*
 * Holds the string keys for a report identified as PRD_MOPickedDiffRpt. CONST_FBillHead lists
 * SCOPE range fields and CONST_FList lists the result columns, both as KEY_/ORM_ pairs. No control
 * or menu keys are defined here. The ORM_ text normally drops the key's leading F, and columns
 * that also have an _Id name get a third constant. The list covers workshop, product item, BOM,
 * supply organisation, stock and material columns, then order, date, unit and quantity columns,
 * including picked, need-pick and backflush amounts with their differences.
 */
namespace IxbeNo.Core.MFG.EnumConst
{
    public static class CONST_PRD_MOPickedDiffRpt
    {
        // 主单据信息实体
        public static class CONST_FBillHead
        {
            public const string ENTITY_FBillHead = "FBillHead";
            /// <summary>
            /// Property-level head name BillHead beside the form key FBillHead, as in the other
            /// report classes.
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
            public const string KEY_FMATERIALSCOPE = "FMATERIALSCOPE";
            public const string ORM_MATERIALSCOPE = "MATERIALSCOPE";
            // 生产组织
            public const string KEY_FPRDORGSCOPE = "FPRDORGSCOPE";
            public const string ORM_PRDORGSCOPE = "PRDORGSCOPE";
            // 车间范围
            public const string KEY_FWORKSHOPSCOPE = "FWORKSHOPSCOPE";
            public const string ORM_WORKSHOPSCOPE = "WORKSHOPSCOPE";

            // 汇总方式
            public const string KEY_FSUMMARYBASIS = "FSUMMARYBASIS";
            /// <summary>
            /// ORM_FSUMMARYBASIS keeps the leading F, so its value equals the key, as in
            /// CONST_PRD_MOESR.
            /// </summary>
            public const string ORM_FSUMMARYBASIS = "FSUMMARYBASIS";

            //子项供料方式
            public const string KEY_FBACKFLUSHTYPESCOPE = "FBACKFLUSHTYPESCOPE";
            public const string ORM_BACKFLUSHTYPESCOPE = "BACKFLUSHTYPESCOPE";

            //产品编码范围
            public const string KEY_FCHITEMSCOPE = "FCHITEMSCOPE";
            public const string ORM_CHITEMSCOPE = "CHITEMSCOPE";

        }

        public static class CONST_FList
        {
            public const string ENTITY_FList = "FList";
            /// <summary>
            /// Same fixed list-entity string as the ENTITY_ORM_K6ce674d9 constants of the other
            /// report classes.
            /// </summary>
            public const string ENTITY_ORM_K6ce674d9 = "K6ce674d9";

            /// <summary>
            /// Workshop is a name column (WORKSHOPNAME) that still has an _Id variant.
            /// CONST_PRD_MOESR uses WORKSHOPID instead.
            /// </summary>
            public const string KEY_FWORKSHOPNAME = "FWORKSHOPNAME";
            public const string ORM_WORKSHOPNAME = "WORKSHOPNAME";
            public const string ORM_WORKSHOPNAME_Id = "WORKSHOPNAME_Id";
            public const string KEY_FCHITEMNUMBER = "FCHITEMNUMBER";
            public const string ORM_CHITEMNUMBER = "CHITEMNUMBER"; 
            public const string ORM_CHITEMNUMBER_Id = "CHITEMNUMBER_Id";
            /// <summary>
            /// Both the product-item number and name columns have _Id variants; the model column
            /// has only the plain pair.
            /// </summary>
            public const string KEY_FCHITEMNAME = "FCHITEMNAME";
            public const string ORM_CHITEMNAME = "CHITEMNAME";
            public const string ORM_CHITEMNAME_Id = "CHITEMNAME_Id";
            public const string KEY_FCHITEMMODEL = "FCHITEMMODEL";
            public const string ORM_CHITEMMODEL = "CHITEMMODEL";
            public const string KEY_FBACKFLUSHTYPE = "FBACKFLUSHTYPE";
            public const string ORM_BACKFLUSHTYPE = "BACKFLUSHTYPE";
            /// <summary>
            /// The BOM column here is BOMNUMBER with an _Id variant, where CONST_PRD_MOESR uses
            /// BOMID.
            /// </summary>
            public const string KEY_FBOMNUMBER = "FBOMNUMBER";
            public const string ORM_BOMNUMBER = "BOMNUMBER"; 
            public const string ORM_BOMNUMBER_Id = "BOMNUMBER_Id";
            /// <summary>
            /// FAUXPROP is paired with ORM_FText, not AUXPROP, so the drop-the-F rule does not give
            /// its property name here; use the constant.
            /// </summary>
            public const string KEY_FAUXPROP = "FAUXPROP";
            public const string ORM_FText = "FText";
            public const string KEY_FSUPPLYORGNAME = "FSUPPLYORGNAME";
            public const string ORM_SUPPLYORGNAME = "SUPPLYORGNAME";
             public const string ORM_SUPPLYORGNAME_Id = "SUPPLYORGNAME_Id";
            public const string KEY_FSTOCKNAME = "FSTOCKNAME";
            public const string ORM_STOCKNAME = "STOCKNAME";
            public const string ORM_STOCKNAME_Id = "STOCKNAME_Id";
            /// <summary>
            /// Stock location has only the plain pair, while stock name above has an _Id variant.
            /// </summary>
            public const string KEY_FSTOCKLOC = "FSTOCKLOC";
            public const string ORM_STOCKLOC = "STOCKLOC";
            public const string KEY_FMATERIALNUMBER = "FMATERIALNUMBER";
            public const string ORM_MATERIALNUMBER = "MATERIALNUMBER"; 
            public const string ORM_MATERIALNUMBER_Id = "MATERIALNUMBER_Id";

            #region 添加的字段
            /// <summary>
            /// Columns in this region follow the drop-the-F rule except ORM_FRPTQTY, and none of
            /// them has an _Id variant.
            /// </summary>
            public const string KEY_FMATERIALNAME = "FMATERIALNAME";
            public const string ORM_MATERIALNAME = "MATERIALNAME";
            public const string KEY_FMATERIALMODEL = "FMATERIALMODEL";
            public const string ORM_MATERIALMODEL = "MATERIALMODEL";
            public const string KEY_FMOBILLNO = "FMOBILLNO";
            public const string ORM_MOBILLNO = "MOBILLNO";
            public const string KEY_FMOENTRYSEQ = "FMOENTRYSEQ";
            public const string ORM_MOENTRYSEQ = "MOENTRYSEQ";
            public const string KEY_FPLANSTARTDATE = "FPLANSTARTDATE";
            public const string ORM_PLANSTARTDATE = "PLANSTARTDATE";
            public const string KEY_FPLANFINISHDATE = "FPLANFINISHDATE";
            public const string ORM_PLANFINISHDATE = "PLANFINISHDATE";
            public const string KEY_FPRDUNITNAME = "FPRDUNITNAME";
            public const string ORM_PRDUNITNAME = "PRDUNITNAME";
            public const string KEY_FPLANQTY = "FPLANQTY";
            public const string ORM_PLANQTY = "PLANQTY";
            /// <summary>
            /// ORM_FRPTQTY keeps the F and equals the key text FRPTQTY.
            /// </summary>
            public const string KEY_FRPTQTY = "FRPTQTY";
            public const string ORM_FRPTQTY = "FRPTQTY";
            public const string KEY_FSTOCKINQUAQTY = "FSTOCKINQUAQTY";
            public const string ORM_STOCKINQUAQTY = "STOCKINQUAQTY";
            public const string KEY_FSTOCKINFAILQTY = "FSTOCKINFAILQTY";
            public const string ORM_STOCKINFAILQTY = "STOCKINFAILQTY";
            /// <summary>
            /// A stock unit name column sits beside the production unit name column FPRDUNITNAME;
            /// they are separate keys.
            /// </summary>
            public const string KEY_FSTKUNITNAME = "FSTKUNITNAME";
            public const string ORM_STKUNITNAME = "STKUNITNAME";
            /// <summary>
            /// Picked and backflush quantities each come as three columns: the needed amount, the
            /// done amount and a DIFF column. The difference is its own key and is not computed
            /// here.
            /// </summary>
            public const string KEY_FNEEDPICKQTY = "FNEEDPICKQTY";
            public const string ORM_NEEDPICKQTY = "NEEDPICKQTY";
            public const string KEY_FPICKEDQTY = "FPICKEDQTY";
            public const string ORM_PICKEDQTY = "PICKEDQTY";
            public const string KEY_FPICKEDDIFFQTY = "FPICKEDDIFFQTY";
            public const string ORM_PICKEDDIFFQTY = "PICKEDDIFFQTY";
            public const string KEY_FNEEDBACKFLUSHQTY = "FNEEDBACKFLUSHQTY";
            public const string ORM_NEEDBACKFLUSHQTY = "NEEDBACKFLUSHQTY";
            public const string KEY_FBACKFLUSHEDQTY = "FBACKFLUSHEDQTY";
            public const string ORM_BACKFLUSHEDQTY = "BACKFLUSHEDQTY";
            public const string KEY_FBACKFLUSHEDDIFFQTY = "FBACKFLUSHEDDIFFQTY";
            public const string ORM_BACKFLUSHEDDIFFQTY = "BACKFLUSHEDDIFFQTY";
            #endregion
        }
    }
}
