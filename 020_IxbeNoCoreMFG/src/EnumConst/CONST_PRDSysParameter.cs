/*
 * Holds the string names for the CONST_PRDSysParameter form, laid out in the same two-sided way.
 * KEY_ values name controls on the bill head, and ORM_ values name properties of the
 * "MFGProducutonParameter" business object. CONST_FControl lists layout keys that have no data
 * side. All members are compile-time constants, so callers carry their own copies of the values
 * and have to be rebuilt when one changes.
 */
namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// 单据常量
    /// </summary>
    public static class CONST_PRDSysParameter
    {
        /// <summary>
        /// 表头控件标识
        /// </summary>
        public static class CONST_FBillHead
        {
            public const string ENTITY_FBillHead = "FBillHead"; //对应界面实体

            /// <summary>
            /// This object entity name differs from the one in CONST_MoBillTypeParaSetting, but
            /// ENTITY_FBillHead is the same string "FBillHead" in both classes. The screen-side
            /// name alone therefore does not say which parameter object is meant.
            /// </summary>
            public const string ENTITY_ORM_MFGProducutonParameter = "MFGProducutonParameter";  //业务对象实体

            /// <summary>
            ///  FIsMContainReplace
            /// </summary>
            public const string KEY_FIsMContainReplace = "FIsMContainReplace";

            public const string ORM_IsMContainReplace = "IsMContainReplace";

            /// <summary>
            ///  FIsInspectedToInstock
            /// </summary>
            public const string KEY_FIsInspectedToInstock = "FIsInspectedToInstock";

            public const string ORM_IsInspectedToInstock = "IsInspectedToInstock";

            /// <summary>
            ///  FIsDefectAuditToInstock
            /// </summary>
            public const string KEY_FIsDefectAuditToInstock = "FIsDefectAuditToInstock";

            public const string ORM_IsDefectAuditToInstock = "IsDefectAuditToInstock";

            /// <summary>
            ///  FIncDefectState
            /// </summary>
            public const string KEY_FIncDefectState = "FIncDefectState";

            public const string ORM_IncDefectState = "IncDefectState";

            /// <summary>
            /// Eight settings in this class carry two ORM_ strings, the plain name and the same
            /// name with "_Id" appended. They are separate property names, so code has to choose
            /// the one matching the value it reads or writes.
            /// </summary>
            public const string ORM_IncDefectState_Id = "IncDefectState_Id";

            /// <summary>
            ///  FPrcDefectState
            /// </summary>
            public const string KEY_FPrcDefectState = "FPrcDefectState";

            public const string ORM_PrcDefectState = "PrcDefectState";

            public const string ORM_PrcDefectState_Id = "PrcDefectState_Id";

            /// <summary>
            ///  FStockInFailState
            /// </summary>
            public const string KEY_FStockInFailState = "FStockInFailState";

            public const string ORM_StockInFailState = "StockInFailState";

            public const string ORM_StockInFailState_Id = "StockInFailState_Id";

            /// <summary>
            ///  FStockInScrapState
            /// </summary>
            public const string KEY_FStockInScrapState = "FStockInScrapState";

            public const string ORM_StockInScrapState = "StockInScrapState";

            public const string ORM_StockInScrapState_Id = "StockInScrapState_Id";

            /// <summary>
            /// StockInReMadeState has both ORM_ names but, unlike its neighbours, no KEY_ control
            /// key, so this class gives it no screen identifier to pair with.
            /// </summary>
            public const string ORM_StockInReMadeState = "StockInReMadeState";

            public const string ORM_StockInReMadeState_Id = "StockInReMadeState_Id";

            /// <summary>
            ///  FPickerId
            /// </summary>
            public const string KEY_FPickerId = "FPickerId";

            public const string ORM_PickerId = "PickerId";

            public const string ORM_PickerId_Id = "PickerId_Id";

            /// <summary>
            ///  FReturnerId
            /// </summary>
            public const string KEY_FReturnerId = "FReturnerId";

            public const string ORM_ReturnerId = "ReturnerId";

            public const string ORM_ReturnerId_Id = "ReturnerId_Id";

            /// <summary>
            ///  FStockerId
            /// </summary>
            public const string KEY_FStockerId = "FStockerId";

            public const string ORM_StockerId = "StockerId";

            public const string ORM_StockerId_Id = "StockerId_Id";

            /// <summary>
            ///  FIsSnBatchValidate
            /// </summary>
            public const string KEY_FIsSnBatchValidate = "FIsSnBatchValidate";

            public const string ORM_IsSnBatchValidate = "IsSnBatchValidate";
        }

        /// <summary>
        /// 辅助类
        /// </summary>
        public static class CONST_FControl
        {
            /// <summary>
            /// As in the other parameter class, "_Bill" is the only key here without a leading F.
            /// FGropTitle4 and FGropTitle also appear there with the same values, so which form
            /// they belong to depends only on the outer class used to reach them.
            /// </summary>
            public const string KEY__Bill = "_Bill";
            public const string KEY_FTab = "FTab";
            public const string KEY_FTab_P2 = "FTab_P2";
            public const string KEY_FPanel5 = "FPanel5";
            public const string KEY_FGropTitle4 = "FGropTitle4";
            public const string KEY_FPanel6 = "FPanel6";
            public const string KEY_FGropTitle = "FGropTitle";
        }
    }
}
