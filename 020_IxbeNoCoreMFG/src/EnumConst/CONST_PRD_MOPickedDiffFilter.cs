/*
 * Holds head field keys for a filter form identified as PRD_MOPickedDiffFilter in a single nested
 * class, CONST_FBillHead. Unlike CONST_PRD_MOESF and CONST_PRD_MOPickedDetailFilter, it defines no
 * control keys. Fields are KEY_/ORM_ pairs, each ORM_ being the key without its leading F. After
 * the order-number, date and material ranges, the fields are grouped by section comments into
 * basic information, management attributes, product information, child-item information and
 * summary settings.
 */
namespace IxbeNo.Core.MFG.EnumConst
{
    public static class CONST_PRD_MOPickedDiffFilter
    {
        // 主单据信息实体
        public static class CONST_FBillHead
        {
            /// <summary>
            /// No ENTITY_ORM_BillHead is defined here, matching CONST_PRD_MOESF.
            /// </summary>
            public const string ENTITY_FBillHead = "FBillHead";

            public const string KEY_FEndMONumber = "FEndMONumber";
            public const string ORM_EndMONumber = "EndMONumber";
            public const string KEY_FBeginMONumber = "FBeginMONumber";
            public const string ORM_BeginMONumber = "BeginMONumber";

            // 方案列表
            public const string KEY_Fchkscheme = "Fchkscheme";
            public const string ORM_chkscheme = "chkscheme";

            // 过滤条件实体
            public const string KEY_FBeginPlanFinishDate="FBeginPlanFinishDate";
            public const string ORM_BeginPlanFinishDate="BeginPlanFinishDate";
            public const string KEY_FEndPlanFinishDate="FEndPlanFinishDate";
            public const string ORM_EndPlanFinishDate="EndPlanFinishDate";
            public const string KEY_FBeginPlanStartDate="FBeginPlanStartDate";
            public const string ORM_BeginPlanStartDate="BeginPlanStartDate";
            public const string KEY_FEndPlanStartDate="FEndPlanStartDate";
            public const string ORM_EndPlanStartDate="EndPlanStartDate";

            public const string KEY_FEndMaterialId = "FEndMaterialId";
            public const string ORM_EndMaterialId = "EndMaterialId";
            public const string ORM_EndMaterialId_Id = "EndMaterialId_Id";
            public const string KEY_FBeginMaterialId = "FBeginMaterialId";
            public const string ORM_BeginMaterialId = "BeginMaterialId";
            public const string ORM_BeginMaterialId_Id = "BeginMaterialId_Id";

            // 折叠分组-基本信息
            public const string KEY_FStatus = "FStatus";
            public const string ORM_Status = "Status";
            public const string KEY_FSummaryBasis = "FSummaryBasis";
            public const string ORM_SummaryBasis = "SummaryBasis";

            public const string KEY_FPrdOrgId = "FPrdOrgId";
            public const string ORM_PrdOrgId = "PrdOrgId";

            /// <summary>
            /// The constant names end in ID, but their values are FWorkShopIDS and WorkShopIDS.
            /// These are the same strings as KEY_FWorkShopIDS and ORM_WorkShopIDS in
            /// CONST_PRD_MOESF.
            /// </summary>
            public const string KEY_FWorkShopID = "FWorkShopIDS";
            public const string ORM_WorkShopID = "WorkShopIDS";

            // 折叠分组-管理属性
            public const string KEY_FMOBillType = "FMOBillType";
            public const string ORM_MOBillType = "MOBillType";
            public const string KEY_FIsSuspend="FIsSuspend";
            public const string ORM_IsSuspend="IsSuspend";
            /// <summary>
            /// Control-item field, shared with CONST_PRD_MOESF but absent from
            /// CONST_PRD_MOPickedDetailFilter.
            /// </summary>
            public const string KEY_FCtrlItem = "FCtrlItem";
            public const string ORM_CtrlItem = "CtrlItem";

            // 折叠分组-产品信息
            public const string KEY_FEndChItemId="FEndChItemId";
            public const string ORM_EndChItemId="EndChItemId";
            public const string ORM_EndChItemId_Id="EndChItemId_Id";
            public const string KEY_FBeginChItemId="FBeginChItemId";
            public const string ORM_BeginChItemId="BeginChItemId";
            public const string ORM_BeginChItemId_Id="BeginChItemId_Id";

            // 折叠分组-子项信息
            public const string KEY_FBackFlushType="FBackFlushType";
            public const string ORM_BackFlushType="BackFlushType";

            //折叠分组-汇总设置
            public const string KEY_FNoShowNoPickedDiffQty="FNoShowNoPickedDiffQty";
            public const string ORM_NoShowNoPickedDiffQty="NoShowNoPickedDiffQty";
            public const string KEY_FOnlyShowSummaryRow="FOnlyShowSummaryRow";
            public const string ORM_OnlyShowSummaryRow="OnlyShowSummaryRow";
        }

    }
}
