/*
 * Holds the string keys for a form that changes how material images are stored. Nested static
 * classes group the keys for the header, the entry, the toolbar items and a control. Each entry
 * field appears twice: once as a KEY_ value starting with F, and once as an ORM_ value without
 * that prefix.
 */
namespace IxbeNo.Core.BD.Const
{
    /// <summary>
    /// 图片信息转存管理的常量类
    /// </summary>
    public static class CONST_BD_MaterialImgStorageTransfer
    {
        /// <summary>
        /// 单据头
        /// </summary>
        public static class CONST_FBillHead
        {
            public const string ENTITY_FBillHead = "FBillHead";
            public const string ENTITY_ORM_BillHead = "BillHead";
        }

        /// <summary>
        /// 单据体
        /// </summary>
        public static class CONST_FEntity
        {
            /// <summary>
            /// Each KEY_ constant pairs with an ORM_ constant that is the key minus its leading F,
            /// e.g. FSeq and Seq.
            /// </summary>
            public const string ENTITY_FEntity = "FEntity";
            public const string ENTITY_ORM_Entity = "Entity";
            public const string KEY_FCheckBox = "FCheckBox";
            public const string ORM_CheckBox = "CheckBox";
            public const string KEY_FSeq = "FSeq";
            public const string ORM_Seq = "Seq";
            public const string KEY_FMaterialId = "FMaterialId";
            public const string ORM_MaterialId = "MaterialId";
            /// <summary>
            /// MaterialId, CreateOrgId and UseOrgId also get an ORM name ending in _Id, which has
            /// no KEY_ counterpart.
            /// </summary>
            public const string ORM_MaterialId_Id = "MaterialId_Id";
            public const string KEY_FMaterialName = "FMaterialName";
            public const string ORM_MaterialName = "MaterialName";
            public const string KEY_FImageStorageType = "FImageStorageType";
            public const string ORM_ImageStorageType = "ImageStorageType";
            public const string KEY_FCreateOrgId = "FCreateOrgId";
            public const string ORM_CreateOrgId = "CreateOrgId";
            public const string ORM_CreateOrgId_Id = "CreateOrgId_Id";
            public const string KEY_FUseOrgId = "FUseOrgId";
            public const string ORM_UseOrgId = "UseOrgId";
            public const string ORM_UseOrgId_Id = "UseOrgId_Id";
        }

        /// <summary>
        /// Keys for the toolbar and its refresh, change-storage and quit items; unlike entry
        /// fields, these have no ORM pair.
        /// </summary>
        public static class CONST_FMenuBill
        {
            public const string KEY_ToolBar = "ToolBar";
            public const string KEY_tbRefresh = "tbRefresh";
            public const string KEY_tbChangeStorage = "tbChangeStorage";
            public const string KEY_tbQuit = "tbQuit";
        }

        public static class CONST_FControl
        {
            public const string KEY__Bill = "_Bill";
        }
    }
}
