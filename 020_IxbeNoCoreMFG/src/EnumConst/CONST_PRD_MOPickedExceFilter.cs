namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// Key names for the filter form of the production order picking exception report. Each field
    /// has two names: a KEY_ value that starts with "F" and an ORM_ value that is the same name
    /// without the leading "F". Begin and end pairs bound a range. A form field renamed in the form
    /// metadata needs both constants updated together, or lookups by key will miss the field.
    /// KEY_FWorkShopID holds "FWorkShopIDS" with a trailing S, matching the ORM name "WorkShopIDS".
    /// The member name and its string differ, so the string is what has to match the form field.
    /// The _Id constants name the stored id of a base data field, separate from the field's own
    /// object. The begin and end material and chkitem fields each carry one.
    /// </summary>
    public static class CONST_PRD_MOPickedExceFilter
    {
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
            /// 属性名:生产订单结束编号
            /// </summary>
            public const string KEY_FEndMONumber = "FEndMONumber";
            /// <summary>
            /// ORM属性名:生产订单结束编号
            /// </summary>
            public const string ORM_EndMONumber = "EndMONumber";
            /// <summary>
            /// 属性名:生产订单起始编号
            /// </summary>
            public const string KEY_FBeginMONumber = "FBeginMONumber";
            /// <summary>
            /// ORM属性名:生产订单起始编号
            /// </summary>
            public const string ORM_BeginMONumber = "BeginMONumber";


            /// <summary>
            /// 属性名:核算体系
            /// </summary>
            public const string KEY_Fchkscheme = "Fchkscheme";
            /// <summary>
            /// ORM属性名:核算体系
            /// </summary>
            public const string ORM_chkscheme = "chkscheme";

            /// <summary>
            /// 属性名:结束核算项目
            /// </summary>
            public const string KEY_FEndChItemId = "FEndChItemId";
            /// <summary>
            /// ORM属性名:结束核算项目
            /// </summary>
            public const string ORM_EndChItemId = "EndChItemId";
            /// <summary>
            /// 数据ID
            /// </summary>
            public const string ORM_EndChItemId_Id = "EndChItemId_Id";

            /// <summary>
            /// 属性名:起始核算项目
            /// </summary>
            public const string KEY_FBeginChItemId = "FBeginChItemId";
            /// <summary>
            /// ORM属性名:起始核算项目
            /// </summary>
            public const string ORM_BeginChItemId = "BeginChItemId";
            /// <summary>
            /// 数据ID
            /// </summary>
            public const string ORM_BeginChItemId_Id = "BeginChItemId_Id";


            /// <summary>
            /// 属性名:生产订单状态
            /// </summary>
            public const string KEY_FStatus = "FStatus";
            /// <summary>
            /// ORM属性名:生产订单状态
            /// </summary>
            public const string ORM_Status = "Status";
            /// <summary>
            /// 属性名:汇总依据
            /// </summary>
            public const string KEY_FSummaryBasis = "FSummaryBasis";
            /// <summary>
            /// ORM属性名:汇总依据
            /// </summary>
            public const string ORM_SummaryBasis = "SummaryBasis";
            /// <summary>
            /// 属性名:生产组织
            /// </summary>
            public const string KEY_FPrdOrgId = "FPrdOrgId";
            /// <summary>
            /// ORM属性名:生产组织
            /// </summary>
            public const string ORM_PrdOrgId = "PrdOrgId";
            /// <summary>
            /// 属性名:生产车间
            /// </summary>
            public const string KEY_FWorkShopID = "FWorkShopIDS";
            /// <summary>
            /// ORM属性名:生产车间
            /// </summary>
            public const string ORM_WorkShopID = "WorkShopIDS";
            /// <summary>
            /// 属性名:订单类型
            /// </summary>
            public const string KEY_FMOBillType = "FMOBillType";
            /// <summary>
            /// ORM属性名:订单类型
            /// </summary>
            public const string ORM_MOBillType = "MOBillType";
            /// <summary>
            /// 属性名:调整挂起
            /// </summary>
            public const string KEY_FIsSuspend = "FIsSuspend";
            /// <summary>
            /// ORM属性名:调整挂起
            /// </summary>
            public const string ORM_IsSuspend = "IsSuspend";

            /// <summary>
            /// 属性名:控制项目
            /// </summary>
            public const string KEY_FCtrlItem = "FCtrlItem";
            /// <summary>
            /// ORM属性名:控制项目
            /// </summary>
            public const string ORM_CtrlItem = "CtrlItem";

            /// <summary>
            /// 属性名:起始投产日期
            /// </summary>
            public const string KEY_FBeginConveyDate = "FBeginConveyDate";
            /// <summary>
            /// ORM属性名:起始投产日期
            /// </summary>
            public const string ORM_BeginConveyDate = "BeginConveyDate";
            /// <summary>
            /// 属性名:结束投产日期
            /// </summary>
            public const string KEY_FEndConveyDate = "FEndConveyDate";
            /// <summary>
            /// ORM属性名:结束投产日期
            /// </summary>
            public const string ORM_EndConveyDate = "EndConveyDate";

            /// <summary>
            /// 属性名:起始物料内码
            /// </summary>
            public const string KEY_FBeginMaterialId = "FBeginMaterialId";
            /// <summary>
            /// ORM属性名:起始物料内码
            /// </summary>
            public const string ORM_BeginMaterialId = "BeginMaterialId";
            /// <summary>
            /// 数据Id属性名:起始物料内码
            /// </summary>
            public const string ORM_BeginMaterialId_Id = "BeginMaterialId_Id";
            /// <summary>
            /// 属性名:结束物料内码
            /// </summary>
            public const string KEY_FEndMaterialId = "FEndMaterialId";
            /// <summary>
            /// ORM属性名:结束物料内码
            /// </summary>
            public const string ORM_EndMaterialId = "EndMaterialId";
            /// <summary>
            /// 数据Id属性名:结束物料内码
            /// </summary>
            public const string ORM_EndMaterialId_Id = "EndMaterialId_Id";
        }
    }
}
