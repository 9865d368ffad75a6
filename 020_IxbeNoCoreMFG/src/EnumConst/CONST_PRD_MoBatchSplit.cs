namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// 未知。(PRD_MoBatchSplit)生产订单批量拆分业务常量定义类。
    /// 动态表达式类型：1、ORM字段名（区分大小写）；2、ENTITY(实体)、SUB_ENTITY(子实体)、TABLE(表)；3、KEY_(Key值)
    /// 注意：完全按照实际的字段宿主去定义。
    /// </summary>
    public static class CONST_PRD_MoBatchSplit
    {
        #region 实体:单据头
        /// <summary>
        /// 实体:单据头
        /// </summary>
        public static class CONST_FBillHead
        {
            /// <summary>
            /// 动态表达式类型:ENTITY
            /// 实体:单据头
            /// 表标识1
            /// </summary>
            public const string ENTITY_FBillHead = "FBillHead";
            /// <summary>
            /// 动态表达式类型:ORM表名称
            /// 
            /// </summary>
            public const string ENTITY_ORM_K8caca7efc703d4e2 = "K8caca7efc703d4e2";

            /// <summary>
            /// Form key of the total split quantity on the batch split header; its ORM property is
            /// ORM_SplitQty.
            /// </summary>
            public const string KEY_FSplitQty = "FSplitQty";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 拆分总数
            /// </summary>
            public const string ORM_SplitQty = "SplitQty";
            /// <summary>
            /// Form key of the unit field on the header. ORM_UnitID reads the object and
            /// ORM_UnitID_Id reads its id.
            /// </summary>
            public const string KEY_FUnitID = "FUnitID";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 转换系数
            /// </summary>
            public const string ORM_UnitID = "UnitID";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// (UNIT)_(ID)
            /// </summary>
            public const string ORM_UnitID_Id = "UnitID_Id";
            /// <summary>
            /// Form key of the row count field on the header; its ORM property is ORM_RowCount.
            /// </summary>
            public const string KEY_FRowCount = "FRowCount";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 拆分数量
            /// </summary>
            public const string ORM_RowCount = "RowCount";
            /// <summary>
            /// Form key of the quantity field on the header; its ORM property is ORM_Qty.
            /// </summary>
            public const string KEY_FQty = "FQty";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 拆分数量
            /// </summary>
            public const string ORM_Qty = "Qty";
        }
        #endregion

        #region 表单控件:暂无
        /// <summary>
        /// 表单控件:暂无
        /// </summary>
        public static class CONST_FControl
        {

            /// <summary>
            /// 动态表达式类型:Key值
            /// 容器:背景图控件
            /// </summary>
            public const string KEY__Bill = "_Bill";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 容器:基础面板
            /// </summary>
            public const string KEY_FBottomPnl = "FBottomPnl";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 按钮:确定
            /// </summary>
            public const string KEY_FOK = "FOK";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 按钮:取消
            /// </summary>
            public const string KEY_FCancel = "FCancel";
        }
        #endregion
    }
}
