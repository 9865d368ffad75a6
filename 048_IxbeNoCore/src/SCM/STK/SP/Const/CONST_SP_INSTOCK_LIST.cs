/*
 * Names the form keys for an in-stock list: a panel key, header fields for a split group and for
 * expanding purchased and virtual materials, and the list entry entity.
 */
namespace IxbeNo.Core.SCM.STK.SP.Const
{
    public static class CONST_SP_INSTOCK_LIST
    {
        public const string FExpandParaPanel = "FExpandParaPanel"; // 是否展开虚拟件&采购件

        /// <summary>
        /// FBillHead 实体，即表单头部分自定义实体
        /// </summary>
        public static class CONST_FBillHead
        {
            #region FBillHead
            public const string ENTITY_FBillHead = "FBillHead"; // FBillHead实体，即表单头部分自定义实体

            /// <summary>
            /// In these pairs, the ORM name is the key with its leading F dropped.
            /// </summary>
            public const string KEY_FGroupType = "FGroupType"; // 拆分分组 - 枚举
            public const string ORM_GroupType = "GroupType"; // 拆分分组 - 枚举
            public const string KEY_FQkIsExpandPurchaseMtrl = "FQkIsExpandPurchaseMtrl"; // 是否展开采购物料_QK - 布尔
            public const string ORM_QkIsExpandPurchaseMtrl = "QkIsExpandPurchaseMtrl"; // 是否展开采购物料_QK - 布尔
            public const string KEY_FQkIsExpandVirtualMtrl = "FQkIsExpandVirtualMtrl"; // 是否展开虚拟件_QK - 布尔
            public const string ORM_QkIsExpandVirtualMtrl = "QkIsExpandVirtualMtrl"; // 是否展开虚拟件_QK - 布尔
            #endregion
        }

        /// <summary>
        /// FList实体，即表单表体的子单据体实体
        /// </summary>
        public static class CONST_FList
        {

            #region 生产订单例子单据体
            /// <summary>
            /// Unlike the requisition entities, the form key and the ORM name for this entity are
            /// the same string.
            /// </summary>
            public const string ENTITY_FList = "FList";
            public const string ENTITY_ORM_FList = "FList"; // 单据体标识 - ORM对象名
            #endregion
        }
    }
}
