/*
 * Collects the string identifiers of a material record's entities, fields, tables, layout controls
 * and toolbar items into nested static classes of constants. Callers can then write a path such as
 * CONST_BD_MATERIAL.CONST_SubHeadEntity1.KEY_FStockId instead of a bare literal. The classes hold
 * no state and run no code, so nothing ties them together except a shared naming scheme. In each
 * entity class, a KEY_ constant holds an F-prefixed field name, an ORM_ constant usually holds the
 * same name without the F, and an ORM_..._Id constant holds the id form of a referenced field.
 * Every member is const, so C# copies its value into each compiled caller, and a changed value
 * only reaches callers after they are rebuilt.
 */
using System;

namespace IxbeNo.Core.BD.Const
{
    #region BOS配置-基础资料
    /// <summary>
    /// Serves only as an outer name for the nested classes. It is static, so it cannot be
    /// instantiated, and it declares no members of its own, so every use goes through a nested
    /// class name such as CONST_BD_MATERIAL.CONST_FBillHead.KEY_FNumber.
    /// </summary>
    public static class CONST_BD_MATERIAL
    {
        /// <summary>
        /// Holds layout control keys, which are kept apart from the field keys, and none of them
        /// has an ORM_ partner. Each value is the constant name with the KEY_ prefix removed. That
        /// rule explains KEY__Bill: its value "_Bill" starts with an underscore, so the name shows
        /// a double underscore.
        /// </summary>
        public static class CONST_FControl
        {
            //表单默认控件列表
            public const string KEY__Bill = "_Bill";
            public const string KEY_FPanel = "FPanel";
            /// <summary>
            /// The FTabItem-prefixed keys follow the same rule. KEY_FTabItem_P and KEY_FTabItem_P2
            /// keep the underscore that appears in their values.
            /// </summary>
            public const string KEY_FTabItem = "FTabItem";
            public const string KEY_FTabItemBase = "FTabItemBase";
            public const string KEY_FTabItemStock = "FTabItemStock";
            public const string KEY_FTabItemSale = "FTabItemSale";
            public const string KEY_FTabItemPurchase = "FTabItemPurchase";
            public const string KEY_FTabItemPlan = "FTabItemPlan";
            public const string KEY_FTabItem_P = "FTabItem_P";
            public const string KEY_FTabItemProduce = "FTabItemProduce";
            public const string KEY_FTabItemAuxPty = "FTabItemAuxPty";
            public const string KEY_FTabItemData = "FTabItemData";
            public const string KEY_FTabItem_P2 = "FTabItem_P2";
            /// <summary>
            /// The FPanel keys are declared in the order FPanel, FPanel2, FPanel1, FPanel4, FPanel5
            /// and, further down, FPanel6. Declaration order means nothing for const members, so
            /// find a key by its value rather than by its position in the list.
            /// </summary>
            public const string KEY_FPanel2 = "FPanel2";
            public const string KEY_FPanel1 = "FPanel1";
            public const string KEY_FPanel4 = "FPanel4";
            public const string KEY_FPanel5 = "FPanel5";
            /// <summary>
            /// The FGropTitle keys differ only in their digit suffixes. For example,
            /// FGropTitle311121 and FGropTitle311131 differ in a single digit, so a copied
            /// neighbouring line needs its suffix checked in both the name and the value. Every
            /// value in this class is currently distinct, and adding a key should keep it that way.
            /// </summary>
            public const string KEY_FGropTitle = "FGropTitle";
            public const string KEY_FGropTitle1 = "FGropTitle1";
            public const string KEY_FGropTitle3 = "FGropTitle3";
            public const string KEY_FGropTitle4 = "FGropTitle4";
            public const string KEY_FGropTitle5 = "FGropTitle5";
            public const string KEY_FGropTitle71 = "FGropTitle71";
            public const string KEY_FGropTitle81 = "FGropTitle81";
            public const string KEY_FGropTitle92 = "FGropTitle92";
            public const string KEY_FGropTitle101 = "FGropTitle101";
            public const string KEY_FGropTitle111 = "FGropTitle111";
            public const string KEY_FGropTitle31 = "FGropTitle31";
            public const string KEY_FGropTitle32 = "FGropTitle32";
            public const string KEY_FGropTitle312 = "FGropTitle312";
            public const string KEY_FGropTitle311131 = "FGropTitle311131";
            public const string KEY_FGropTitle311121 = "FGropTitle311121";
            public const string KEY_FGropTitle3112 = "FGropTitle3112";
            public const string KEY_FGropTitle33 = "FGropTitle33";
            public const string KEY_FGropTitle321 = "FGropTitle321";
            public const string KEY_FPanel6 = "FPanel6";
            public const string KEY_FGropTitle311211 = "FGropTitle311211";
            public const string KEY_FGropTitle3111211 = "FGropTitle3111211";
            public const string KEY_FGropTitle3111212 = "FGropTitle3111212";
            public const string KEY_FGropTitle911 = "FGropTitle911";
            public const string KEY_FGropTitle3211 = "FGropTitle3211";
            public const string KEY_FGropTitle3213 = "FGropTitle3213";
            public const string KEY_FGropTitle3112111 = "FGropTitle3112111";
            /// <summary>
            /// FGropTitle2, FGropTitle6 and FGropTitle7 come after the longer suffixes rather than
            /// with FGropTitle1 to FGropTitle5. As with the panels, do not infer a key from its
            /// neighbours' order.
            /// </summary>
            public const string KEY_FGropTitle2 = "FGropTitle2";
            public const string KEY_FGropTitle6 = "FGropTitle6";
            public const string KEY_FGropTitle3112112 = "FGropTitle3112112";
            public const string KEY_FLabel = "FLabel";
            public const string KEY_FGropTitle7 = "FGropTitle7";
            public const string KEY_FGropTitle311 = "FGropTitle311";
            public const string KEY_FGropTitle51 = "FGropTitle51";
            /// <summary>
            /// The value "FTabItemQM" uses the FTabItem prefix but is declared apart from the other
            /// FTabItem keys near the top of the class.
            /// </summary>
            public const string KEY_FTabItemQM = "FTabItemQM";
            public const string KEY_FLabel1 = "FLabel1";
            /// <summary>
            /// These two keys use zero-padded suffixes, unlike FLabel1 just above. "FQMLabel01" and
            /// "FQMLabel1" are different strings, so the value must be copied exactly as written.
            /// </summary>
            public const string KEY_FQMLabel01 = "FQMLabel01";
            public const string KEY_FQMLabel02 = "FQMLabel02";
            /// <summary>
            /// The FGTQcSet, FGTQcSchemeSet and FGTReQcSet keys, and the later FGTLinkedIn, start
            /// with FGT rather than FGropTitle. The two prefixes are unrelated strings, and a
            /// prefix test for "FGropTitle" does not match any FGT key.
            /// </summary>
            public const string KEY_FGTQcSet = "FGTQcSet";
            public const string KEY_FGTQcSchemeSet = "FGTQcSchemeSet";
            public const string KEY_FGTReQcSet = "FGTReQcSet";
            /// <summary>
            /// FGropState, FGropWeight, FGropVolume and FGropCRM share the FGrop stem with the
            /// FGropTitle keys. A prefix test for "FGrop" therefore matches both sets, while a test
            /// for "FGropTitle" matches only the numbered titles.
            /// </summary>
            public const string KEY_FGropState = "FGropState";
            public const string KEY_FGropWeight = "FGropWeight";
            public const string KEY_FGropVolume = "FGropVolume";
            public const string KEY_FGropCRM = "FGropCRM";
            public const string KEY_FGTLinkedIn = "FGTLinkedIn";
            public const string KEY_FSNManagePanel = "FSNManagePanel";
            /// <summary>
            /// This is the last control key. New keys can go anywhere in the class because nothing
            /// here depends on member order, but each value must be unique to stay consistent with
            /// the rest of the class.
            /// </summary>
            public const string KEY_FWaterMark = "FWaterMark";
        }
        #region 基础资料字段
        /// <summary>
        /// Covers the FBillHead entity. Like every entity class below, it opens with three ENTITY_
        /// constants: the entity key, the object name after ENTITY_ORM_, and the table name after
        /// ENTITY_TABLE_. For this class those are FBillHead, MATERIAL and T_BD_MATERIAL. Field
        /// constants follow the same KEY_/ORM_ layout in each entity class.
        /// </summary>
        public static class CONST_FBillHead
        {
            public const string ENTITY_FBillHead = "FBillHead";
            public const string ENTITY_ORM_MATERIAL = "MATERIAL";
            /// <summary>
            /// This table name is fully upper case, while the other entity classes spell theirs as
            /// t_BD_... or t_bd_.... Ordinal string comparison in C# is case-sensitive, so copy
            /// each table value exactly rather than normalising its case.
            /// </summary>
            public const string ENTITY_TABLE_T_BD_MATERIAL = "T_BD_MATERIAL";

            //字段名称
            public const string KEY_FMATERIALID = "FMATERIALID";
            /// <summary>
            /// A referenced field gets three constants: the F-prefixed key, the ORM name, and the
            /// ORM name with _Id appended. For FCreateOrgId the three values are "FCreateOrgId",
            /// "CreateOrgId" and "CreateOrgId_Id". FUseOrgId below follows the same pattern.
            /// </summary>
            public const string KEY_FCreateOrgId = "FCreateOrgId";
            public const string ORM_CreateOrgId = "CreateOrgId"; //引用基础资料字段

            public const string ORM_CreateOrgId_Id = "CreateOrgId_Id"; //引用基础资料字段Id

            public const string KEY_FUseOrgId = "FUseOrgId";
            public const string ORM_UseOrgId = "UseOrgId"; //引用基础资料字段

            public const string ORM_UseOrgId_Id = "UseOrgId_Id"; //引用基础资料字段Id

            /// <summary>
            /// A plain field gets only a pair. KEY_FNumber holds "FNumber", and ORM_Number holds
            /// "Number", which is the key value with its leading F removed.
            /// </summary>
            public const string KEY_FNumber = "FNumber";
            public const string ORM_Number = "Number";
            public const string KEY_FName = "FName";
            public const string ORM_Name = "Name";
            /// <summary>
            /// Here both constants hold "FBaseProperty", because the ORM value keeps the F.
            /// Stripping the prefix from the key would give "BaseProperty", which no constant in
            /// this class declares.
            /// </summary>
            public const string KEY_FBaseProperty = "FBaseProperty";
            public const string ORM_FBaseProperty = "FBaseProperty"; // 直接取值
            public const string KEY_FSpecification = "FSpecification";
            public const string ORM_Specification = "Specification";
            public const string KEY_FMnemonicCode = "FMnemonicCode";
            public const string ORM_MnemonicCode = "MnemonicCode";
            public const string KEY_FOldNumber = "FOldNumber";
            public const string ORM_OldNumber = "OldNumber";
            public const string KEY_FDescription = "FDescription";
            public const string ORM_Description = "Description";
            public const string KEY_FMaterialGroup = "FMaterialGroup";
            public const string ORM_MaterialGroup = "MaterialGroup"; //引用基础资料字段

            public const string ORM_MaterialGroup_Id = "MaterialGroup_Id"; //引用基础资料字段Id

            /// <summary>
            /// This field carries the referenced-field marker, yet only the ORM name is declared
            /// here. There is no MaterialSRC_Id constant, so code that needs the id form has no
            /// constant to use.
            /// </summary>
            public const string KEY_FMaterialSRC = "FMaterialSRC";
            public const string ORM_MaterialSRC = "MaterialSRC"; //引用基础资料字段

            /// <summary>
            /// Key and ORM name differ by more than the F prefix: the key ends in 1, but the ORM
            /// name is "Image". The ORM name cannot be derived from this key mechanically.
            /// </summary>
            public const string KEY_FImage1 = "FImage1";
            public const string ORM_Image = "Image";
            /// <summary>
            /// FCreatorId through FForbidDate come as four groups. Each group is a referenced id
            /// field with its _Id form followed by a plain date pair: CreatorId with CreateDate,
            /// ModifierId with ModifyDate, ApproverId with ApproveDate, and ForbidderId with
            /// ForbidDate.
            /// </summary>
            public const string KEY_FCreatorId = "FCreatorId";
            public const string ORM_CreatorId = "CreatorId"; //引用基础资料字段

            public const string ORM_CreatorId_Id = "CreatorId_Id"; //引用基础资料字段Id

            public const string KEY_FCreateDate = "FCreateDate";
            public const string ORM_CreateDate = "CreateDate";
            public const string KEY_FModifierId = "FModifierId";
            public const string ORM_ModifierId = "ModifierId"; //引用基础资料字段

            public const string ORM_ModifierId_Id = "ModifierId_Id"; //引用基础资料字段Id

            public const string KEY_FModifyDate = "FModifyDate";
            public const string ORM_ModifyDate = "ModifyDate";
            public const string KEY_FApproverId = "FApproverId";
            public const string ORM_ApproverId = "ApproverId"; //引用基础资料字段

            public const string ORM_ApproverId_Id = "ApproverId_Id"; //引用基础资料字段Id

            public const string KEY_FApproveDate = "FApproveDate";
            public const string ORM_ApproveDate = "ApproveDate";
            public const string KEY_FForbidderId = "FForbidderId";
            public const string ORM_ForbidderId = "ForbidderId"; //引用基础资料字段

            public const string ORM_ForbidderId_Id = "ForbidderId_Id"; //引用基础资料字段Id

            public const string KEY_FForbidDate = "FForbidDate";
            public const string ORM_ForbidDate = "ForbidDate";
            public const string KEY_FPLMMaterialId = "FPLMMaterialId";
            public const string ORM_PLMMaterialId = "PLMMaterialId";
            public const string KEY_FIsValidate = "FIsValidate";
            public const string ORM_IsValidate = "IsValidate";
            /// <summary>
            /// FDocumentStatus and FForbidStatus are plain pairs with no _Id form, even though
            /// FApproverId and FForbidderId above are referenced fields.
            /// </summary>
            public const string KEY_FDocumentStatus = "FDocumentStatus";
            public const string ORM_DocumentStatus = "DocumentStatus";
            public const string KEY_FForbidStatus = "FForbidStatus";
            public const string ORM_ForbidStatus = "ForbidStatus";
            public const string KEY_FImageFileServer = "FImageFileServer";
            public const string ORM_ImageFileServer = "ImageFileServer";
            /// <summary>
            /// FImgStorageType is marked as referenced, but like FMaterialSRC it has no _Id
            /// constant. The two flags after it, FIsImgDataBase and FIsImgFileServer, are plain
            /// pairs.
            /// </summary>
            public const string KEY_FImgStorageType = "FImgStorageType";
            public const string ORM_ImgStorageType = "ImgStorageType"; //引用基础资料字段

            public const string KEY_FIsImgDataBase = "FIsImgDataBase";
            public const string ORM_IsImgDataBase = "IsImgDataBase";
            public const string KEY_FIsImgFileServer = "FIsImgFileServer";
            public const string ORM_IsImgFileServer = "IsImgFileServer";
            public const string KEY_FIsSalseByNet = "FIsSalseByNet";
            public const string ORM_IsSalseByNet = "IsSalseByNet";
        }
        #endregion
        #region 基础资料辅助属性

        /// <summary>
        /// Its entity key begins with FEntity rather than SubHeadEntity. It declares KEY_FEntryID
        /// with a capital D, while the SubHeadEntity classes declare "FEntryId". Under ordinal
        /// comparison the two values differ, so a single string check cannot serve both kinds of
        /// entity.
        /// </summary>
        public static class CONST_FEntityAuxPty
        {
            public const string ENTITY_FEntityAuxPty = "FEntityAuxPty";
            public const string ENTITY_ORM_MaterialAuxPty = "MaterialAuxPty";
            /// <summary>
            /// The table value starts with "t_BD_", in lower-case t with upper-case BD, unlike
            /// "T_BD_MATERIAL" in CONST_FBillHead. The member name copies the value's casing.
            /// </summary>
            public const string ENTITY_TABLE_t_BD_MaterialAuxPty = "t_BD_MaterialAuxPty";

            //字段名称
            public const string KEY_FEntryID = "FEntryID";
            public const string KEY_FAuxPropertyId = "FAuxPropertyId";
            public const string ORM_AuxPropertyId = "AuxPropertyId"; //引用基础资料字段

            public const string ORM_AuxPropertyId_Id = "AuxPropertyId_Id"; //引用基础资料字段Id

            /// <summary>
            /// The key suffix 1 is handled unevenly. FIsEnable1 keeps it in ORM_IsEnable1, but
            /// FIsAffectPrice1, FIsAffectPlan1 and FIsAffectCost1 map to ORM names without it,
            /// namely IsAffectPrice, IsAffectPlan and IsAffectCost.
            /// </summary>
            public const string KEY_FIsEnable1 = "FIsEnable1";
            public const string ORM_IsEnable1 = "IsEnable1";
            public const string KEY_FIsComControl = "FIsComControl";
            public const string ORM_IsComControl = "IsComControl";
            public const string KEY_FIsAffectPrice1 = "FIsAffectPrice1";
            public const string ORM_IsAffectPrice = "IsAffectPrice";
            public const string KEY_FIsAffectPlan1 = "FIsAffectPlan1";
            public const string ORM_IsAffectPlan = "IsAffectPlan";
            public const string KEY_FIsAffectCost1 = "FIsAffectCost1";
            public const string ORM_IsAffectCost = "IsAffectCost";
            /// <summary>
            /// FIsMustInput, FValueSet and FValueType are plain pairs whose ORM names are their
            /// keys without the F.
            /// </summary>
            public const string KEY_FIsMustInput = "FIsMustInput";
            public const string ORM_IsMustInput = "IsMustInput";
            public const string KEY_FValueSet = "FValueSet";
            public const string ORM_ValueSet = "ValueSet";
            public const string KEY_FValueType = "FValueType";
            public const string ORM_ValueType = "ValueType";
        }
        #endregion
        #region 基础资料-库存属性
        /// <summary>
        /// Has the same shape as CONST_FEntityAuxPty and declares the same ORM values
        /// IsAffectPrice, IsAffectPlan and IsAffectCost, but its keys have no 1 suffix. The price
        /// flag, for example, is "FIsAffectPrice" here and "FIsAffectPrice1" there. A key check
        /// written against one class therefore does not match the fields of the other, although an
        /// ORM-name check does.
        /// </summary>
        public static class CONST_FEntityInvPty
        {
            public const string ENTITY_FEntityInvPty = "FEntityInvPty";
            public const string ENTITY_ORM_MaterialInvPty = "MaterialInvPty";
            public const string ENTITY_TABLE_t_BD_MaterialInvPty = "t_BD_MaterialInvPty";

            //字段名称
            public const string KEY_FEntryID = "FEntryID";
            public const string KEY_FInvPtyId = "FInvPtyId";
            public const string ORM_InvPtyId = "InvPtyId"; //引用基础资料字段

            public const string ORM_InvPtyId_Id = "InvPtyId_Id"; //引用基础资料字段Id

            /// <summary>
            /// FIsEnable here sits where FIsEnable1 sits in CONST_FEntityAuxPty, and the ORM names
            /// differ as well: IsEnable here, IsEnable1 there.
            /// </summary>
            public const string KEY_FIsEnable = "FIsEnable";
            public const string ORM_IsEnable = "IsEnable";
            public const string KEY_FIsAffectPrice = "FIsAffectPrice";
            public const string ORM_IsAffectPrice = "IsAffectPrice";
            public const string KEY_FIsAffectPlan = "FIsAffectPlan";
            public const string ORM_IsAffectPlan = "IsAffectPlan";
            public const string KEY_FIsAffectCost = "FIsAffectCost";
            public const string ORM_IsAffectCost = "IsAffectCost";
        }
        #endregion
        #region 物料-基本
        /// <summary>
        /// This is the first of eight SubHeadEntity classes: SubHeadEntity, then SubHeadEntity1
        /// through SubHeadEntity7. The number in each class name matches the number in its ENTITY_
        /// value, while the ORM and table names carry the subject, here "MaterialBase" and
        /// "t_BD_MaterialBase". Each of the eight declares KEY_FEntryId with the same value
        /// "FEntryId".
        /// </summary>
        public static class CONST_SubHeadEntity
        {
            public const string ENTITY_SubHeadEntity = "SubHeadEntity";
            public const string ENTITY_ORM_MaterialBase = "MaterialBase";
            public const string ENTITY_TABLE_t_BD_MaterialBase = "t_BD_MaterialBase";

            //字段名称
            public const string KEY_FEntryId = "FEntryId";
            /// <summary>
            /// Upper-case field names such as FBARCODE, FCONFIGTYPE and FGROSSWEIGHT keep their
            /// case in the ORM name. Only the leading F is dropped, so FBARCODE gives "BARCODE".
            /// </summary>
            public const string KEY_FBARCODE = "FBARCODE";
            public const string ORM_BARCODE = "BARCODE";
            public const string KEY_FErpClsID = "FErpClsID";
            public const string ORM_ErpClsID = "ErpClsID";
            public const string KEY_FCONFIGTYPE = "FCONFIGTYPE";
            public const string ORM_CONFIGTYPE = "CONFIGTYPE";
            /// <summary>
            /// FCategoryID, FTaxType, FTaxRateId and FBaseUnitId are referenced fields, and each
            /// has its _Id companion. The ORM names keep the key's casing, so "CategoryID" keeps
            /// its upper-case ID.
            /// </summary>
            public const string KEY_FCategoryID = "FCategoryID";
            public const string ORM_CategoryID = "CategoryID"; //引用基础资料字段

            public const string ORM_CategoryID_Id = "CategoryID_Id"; //引用基础资料字段Id

            public const string KEY_FTaxType = "FTaxType";
            public const string ORM_TaxType = "TaxType"; //引用基础资料字段

            public const string ORM_TaxType_Id = "TaxType_Id"; //引用基础资料字段Id

            public const string KEY_FTaxRateId = "FTaxRateId";
            public const string ORM_TaxRateId = "TaxRateId"; //引用基础资料字段

            public const string ORM_TaxRateId_Id = "TaxRateId_Id"; //引用基础资料字段Id

            public const string KEY_FBaseUnitId = "FBaseUnitId";
            public const string ORM_BaseUnitId = "BaseUnitId"; //引用基础资料字段

            public const string ORM_BaseUnitId_Id = "BaseUnitId_Id"; //引用基础资料字段Id

            /// <summary>
            /// This is a run of plain flag pairs, from FIsPurchase to FIsAsset. Each ORM name is
            /// the key without the F, letter for letter.
            /// </summary>
            public const string KEY_FIsPurchase = "FIsPurchase";
            public const string ORM_IsPurchase = "IsPurchase";
            public const string KEY_FIsInventory = "FIsInventory";
            public const string ORM_IsInventory = "IsInventory";
            public const string KEY_FIsSubContract = "FIsSubContract";
            public const string ORM_IsSubContract = "IsSubContract";
            public const string KEY_FIsRealTimeAccout = "FIsRealTimeAccout";
            public const string ORM_IsRealTimeAccout = "IsRealTimeAccout";
            public const string KEY_FIsSale = "FIsSale";
            public const string ORM_IsSale = "IsSale";
            public const string KEY_FIsProduce = "FIsProduce";
            public const string ORM_IsProduce = "IsProduce";
            public const string KEY_FIsAsset = "FIsAsset";
            public const string ORM_IsAsset = "IsAsset";
            /// <summary>
            /// FTypeID carries the referenced-field marker but declares no TypeID_Id constant.
            /// </summary>
            public const string KEY_FTypeID = "FTypeID";
            public const string ORM_TypeID = "TypeID"; //引用基础资料字段

            /// <summary>
            /// Weight and dimension fields are upper case, and a unit reference closes each group.
            /// FWEIGHTUNITID follows the two weights, and FVOLUMEUNITID follows length, width,
            /// height and volume. Both unit references have _Id forms.
            /// </summary>
            public const string KEY_FGROSSWEIGHT = "FGROSSWEIGHT";
            public const string ORM_GROSSWEIGHT = "GROSSWEIGHT";
            public const string KEY_FNETWEIGHT = "FNETWEIGHT";
            public const string ORM_NETWEIGHT = "NETWEIGHT";
            public const string KEY_FWEIGHTUNITID = "FWEIGHTUNITID";
            public const string ORM_WEIGHTUNITID = "WEIGHTUNITID"; //引用基础资料字段

            public const string ORM_WEIGHTUNITID_Id = "WEIGHTUNITID_Id"; //引用基础资料字段Id

            public const string KEY_FLENGTH = "FLENGTH";
            public const string ORM_LENGTH = "LENGTH";
            public const string KEY_FWIDTH = "FWIDTH";
            public const string ORM_WIDTH = "WIDTH";
            public const string KEY_FHEIGHT = "FHEIGHT";
            public const string ORM_HEIGHT = "HEIGHT";
            public const string KEY_FVOLUME = "FVOLUME";
            public const string ORM_VOLUME = "VOLUME";
            public const string KEY_FVOLUMEUNITID = "FVOLUMEUNITID";
            public const string ORM_VOLUMEUNITID = "VOLUMEUNITID"; //引用基础资料字段

            public const string ORM_VOLUMEUNITID_Id = "VOLUMEUNITID_Id"; //引用基础资料字段Id

            public const string KEY_FIsChange = "FIsChange";
            public const string ORM_IsChange = "IsChange";
        }
        #endregion
        #region 物料-库存
        /// <summary>
        /// Covers the SubHeadEntity1 entity, with object name MaterialStock and table
        /// t_BD_MaterialStock. Its fields follow the same KEY_/ORM_/ORM_..._Id layout as the
        /// classes above.
        /// </summary>
        public static class CONST_SubHeadEntity1
        {
            public const string ENTITY_SubHeadEntity1 = "SubHeadEntity1";
            public const string ENTITY_ORM_MaterialStock = "MaterialStock";
            public const string ENTITY_TABLE_t_BD_MaterialStock = "t_BD_MaterialStock";

            //字段名称
            public const string KEY_FEntryId = "FEntryId";
            /// <summary>
            /// URNum and URNom pairs recur across the entity classes, each with a class-specific
            /// stem. They appear as StoreURNum here, SaleURNum and SalePriceURNum for sale,
            /// PurURNum and PurPriceURNum for purchase, PrdURNum and BOMURNum for produce, and
            /// SUBCONURNUM and SUBCONPRICEURNUM for subcontract. The subcontract forms are fully
            /// upper case.
            /// </summary>
            public const string KEY_FStoreURNum = "FStoreURNum";
            public const string ORM_StoreURNum = "StoreURNum";
            public const string KEY_FStoreURNom = "FStoreURNom";
            public const string ORM_StoreURNom = "StoreURNom";
            public const string KEY_FStoreUnitID = "FStoreUnitID";
            public const string ORM_StoreUnitID = "StoreUnitID"; //引用基础资料字段

            public const string ORM_StoreUnitID_Id = "StoreUnitID_Id"; //引用基础资料字段Id

            public const string KEY_FAuxUnitID = "FAuxUnitID";
            public const string ORM_AuxUnitID = "AuxUnitID"; //引用基础资料字段

            public const string ORM_AuxUnitID_Id = "AuxUnitID_Id"; //引用基础资料字段Id

            public const string KEY_FUnitConvertDir = "FUnitConvertDir";
            public const string ORM_UnitConvertDir = "UnitConvertDir";
            public const string KEY_FStockId = "FStockId";
            public const string ORM_StockId = "StockId"; //引用基础资料字段

            public const string ORM_StockId_Id = "StockId_Id"; //引用基础资料字段Id

            /// <summary>
            /// Unlike FStockId just above, FStockPlaceId gets only a plain pair, with no
            /// referenced-field marker and no _Id form.
            /// </summary>
            public const string KEY_FStockPlaceId = "FStockPlaceId";
            public const string ORM_StockPlaceId = "StockPlaceId";
            public const string KEY_FIsLockStock = "FIsLockStock";
            public const string ORM_IsLockStock = "IsLockStock";
            public const string KEY_FIsCycleCounting = "FIsCycleCounting";
            public const string ORM_IsCycleCounting = "IsCycleCounting";
            public const string KEY_FCountCycle = "FCountCycle";
            public const string ORM_CountCycle = "CountCycle";
            public const string KEY_FCountDay = "FCountDay";
            public const string ORM_CountDay = "CountDay";
            public const string KEY_FIsMustCounting = "FIsMustCounting";
            public const string ORM_IsMustCounting = "IsMustCounting";
            /// <summary>
            /// FIsBatchManage is a plain flag. FBatchRuleID after it is a referenced field whose
            /// ORM names keep the upper-case ID: "BatchRuleID" and "BatchRuleID_Id".
            /// </summary>
            public const string KEY_FIsBatchManage = "FIsBatchManage";
            public const string ORM_IsBatchManage = "IsBatchManage";
            public const string KEY_FBatchRuleID = "FBatchRuleID";
            public const string ORM_BatchRuleID = "BatchRuleID"; //引用基础资料字段

            public const string ORM_BatchRuleID_Id = "BatchRuleID_Id"; //引用基础资料字段Id

            public const string KEY_FIsKFPeriod = "FIsKFPeriod";
            public const string ORM_IsKFPeriod = "IsKFPeriod";
            public const string KEY_FIsExpParToFlot = "FIsExpParToFlot";
            public const string ORM_IsExpParToFlot = "IsExpParToFlot";
            public const string KEY_FExpUnit = "FExpUnit";
            public const string ORM_ExpUnit = "ExpUnit";
            public const string KEY_FExpPeriod = "FExpPeriod";
            public const string ORM_ExpPeriod = "ExpPeriod";
            public const string KEY_FOnlineLife = "FOnlineLife";
            public const string ORM_OnlineLife = "OnlineLife";
            public const string KEY_FRefCost = "FRefCost";
            public const string ORM_RefCost = "RefCost";
            public const string KEY_FCurrencyId = "FCurrencyId";
            public const string ORM_CurrencyId = "CurrencyId"; //引用基础资料字段

            public const string ORM_CurrencyId_Id = "CurrencyId_Id"; //引用基础资料字段Id

            /// <summary>
            /// The four enable flags come before the five quantity fields. The quantities are
            /// listed as MinStock, SafeStock, ReOrderGood, EconReOrderQty and MaxStock, which is
            /// not the order of the flags, so pair a flag with a quantity by name, not by position.
            /// </summary>
            public const string KEY_FIsEnableMinStock = "FIsEnableMinStock";
            public const string ORM_IsEnableMinStock = "IsEnableMinStock";
            public const string KEY_FIsEnableMaxStock = "FIsEnableMaxStock";
            public const string ORM_IsEnableMaxStock = "IsEnableMaxStock";
            public const string KEY_FIsEnableSafeStock = "FIsEnableSafeStock";
            public const string ORM_IsEnableSafeStock = "IsEnableSafeStock";
            public const string KEY_FIsEnableReOrder = "FIsEnableReOrder";
            public const string ORM_IsEnableReOrder = "IsEnableReOrder";
            public const string KEY_FMinStock = "FMinStock";
            public const string ORM_MinStock = "MinStock";
            public const string KEY_FSafeStock = "FSafeStock";
            public const string ORM_SafeStock = "SafeStock";
            public const string KEY_FReOrderGood = "FReOrderGood";
            public const string ORM_ReOrderGood = "ReOrderGood";
            public const string KEY_FEconReOrderQty = "FEconReOrderQty";
            public const string ORM_EconReOrderQty = "EconReOrderQty";
            public const string KEY_FMaxStock = "FMaxStock";
            public const string ORM_MaxStock = "MaxStock";
            /// <summary>
            /// Among the FSN-prefixed fields, FSNCodeRule and FSNUnit are referenced fields with
            /// _Id forms, and the rest are plain pairs. The control key FSNManagePanel in
            /// CONST_FControl shares the FSN prefix but belongs to a different class.
            /// </summary>
            public const string KEY_FIsSNManage = "FIsSNManage";
            public const string ORM_IsSNManage = "IsSNManage";
            public const string KEY_FIsSNPRDTracy = "FIsSNPRDTracy";
            public const string ORM_IsSNPRDTracy = "IsSNPRDTracy";
            public const string KEY_FSNCodeRule = "FSNCodeRule";
            public const string ORM_SNCodeRule = "SNCodeRule"; //引用基础资料字段

            public const string ORM_SNCodeRule_Id = "SNCodeRule_Id"; //引用基础资料字段Id

            public const string KEY_FSNUnit = "FSNUnit";
            public const string ORM_SNUnit = "SNUnit"; //引用基础资料字段

            public const string ORM_SNUnit_Id = "SNUnit_Id"; //引用基础资料字段Id

            public const string KEY_FSNManageType = "FSNManageType";
            public const string ORM_SNManageType = "SNManageType";
            public const string KEY_FSNGenerateTime = "FSNGenerateTime";
            public const string ORM_SNGenerateTime = "SNGenerateTime";
        }
        #endregion
        #region 物料-销售
        /// <summary>
        /// Covers the MaterialSale entity. Besides the usual pairs, it holds FWARRANTY,
        /// FWARRANTYUNITID and FOutLmtUnit, whose ORM constants do not follow the plain or
        /// referenced pattern, as noted at each field.
        /// </summary>
        public static class CONST_SubHeadEntity2
        {
            public const string ENTITY_SubHeadEntity2 = "SubHeadEntity2";
            public const string ENTITY_ORM_MaterialSale = "MaterialSale";
            public const string ENTITY_TABLE_t_BD_MaterialSale = "t_BD_MaterialSale";

            //字段名称
            public const string KEY_FEntryId = "FEntryId";
            public const string KEY_FSaleURNum = "FSaleURNum";
            public const string ORM_SaleURNum = "SaleURNum";
            public const string KEY_FSaleURNom = "FSaleURNom";
            public const string ORM_SaleURNom = "SaleURNom";
            public const string KEY_FSalePriceURNum = "FSalePriceURNum";
            public const string ORM_SalePriceURNum = "SalePriceURNum";
            public const string KEY_FSalePriceURNom = "FSalePriceURNom";
            public const string ORM_SalePriceURNom = "SalePriceURNom";
            /// <summary>
            /// FSaleUnitId and FSalePriceUnitId are referenced fields with _Id forms, which sets
            /// them apart from FWARRANTYUNITID further down.
            /// </summary>
            public const string KEY_FSaleUnitId = "FSaleUnitId";
            public const string ORM_SaleUnitId = "SaleUnitId"; //引用基础资料字段

            public const string ORM_SaleUnitId_Id = "SaleUnitId_Id"; //引用基础资料字段Id

            public const string KEY_FSalePriceUnitId = "FSalePriceUnitId";
            public const string ORM_SalePriceUnitId = "SalePriceUnitId"; //引用基础资料字段

            public const string ORM_SalePriceUnitId_Id = "SalePriceUnitId_Id"; //引用基础资料字段Id

            public const string KEY_FOrderQty = "FOrderQty";
            public const string ORM_OrderQty = "OrderQty";
            public const string KEY_FMinQty = "FMinQty";
            public const string ORM_MinQty = "MinQty";
            public const string KEY_FMaxQty = "FMaxQty";
            public const string ORM_MaxQty = "MaxQty";
            public const string KEY_FOutStockLmtH = "FOutStockLmtH";
            public const string ORM_OutStockLmtH = "OutStockLmtH";
            public const string KEY_FOutStockLmtL = "FOutStockLmtL";
            public const string ORM_OutStockLmtL = "OutStockLmtL";
            public const string KEY_FAgentSalReduceRate = "FAgentSalReduceRate";
            public const string ORM_AgentSalReduceRate = "AgentSalReduceRate";
            public const string KEY_FIsATPCheck = "FIsATPCheck";
            public const string ORM_IsATPCheck = "IsATPCheck";
            public const string KEY_FIsReturnPart = "FIsReturnPart";
            public const string ORM_IsReturnPart = "IsReturnPart";
            public const string KEY_FIsInvoice = "FIsInvoice";
            public const string ORM_IsInvoice = "IsInvoice";
            public const string KEY_FIsReturn = "FIsReturn";
            public const string ORM_IsReturn = "IsReturn";
            public const string KEY_FAllowPublish = "FAllowPublish";
            public const string ORM_AllowPublish = "AllowPublish";
            public const string KEY_FISAFTERSALE = "FISAFTERSALE";
            public const string ORM_ISAFTERSALE = "ISAFTERSALE";
            public const string KEY_FISPRODUCTFILES = "FISPRODUCTFILES";
            public const string ORM_ISPRODUCTFILES = "ISPRODUCTFILES";
            public const string KEY_FISWARRANTED = "FISWARRANTED";
            public const string ORM_ISWARRANTED = "ISWARRANTED";
            /// <summary>
            /// ORM_FWARRANTY keeps the leading F, as ORM_FBaseProperty does, so both constants for
            /// this field hold "FWARRANTY".
            /// </summary>
            public const string KEY_FWARRANTY = "FWARRANTY";
            public const string ORM_FWARRANTY = "FWARRANTY";
            /// <summary>
            /// The ORM name "WARRANTYUNITID" has no referenced-field marker and no _Id companion,
            /// unlike the other unit ids in this class such as SaleUnitId.
            /// </summary>
            public const string KEY_FWARRANTYUNITID = "FWARRANTYUNITID";
            public const string ORM_WARRANTYUNITID = "WARRANTYUNITID";
            /// <summary>
            /// This field is marked as referenced but declares no OutLmtUnit_Id constant. It is
            /// also the last member of the class.
            /// </summary>
            public const string KEY_FOutLmtUnit = "FOutLmtUnit";
            public const string ORM_OutLmtUnit = "OutLmtUnit"; //引用基础资料字段
        }
        #endregion
        #region 物料-采购
        /// <summary>
        /// Covers the MaterialPurchase entity. Its table constant is spelled
        /// "t_bd_MaterialPurchase", with a lower-case "bd", unlike "t_BD_" in most sibling classes,
        /// and the member name follows the value's spelling. CONST_SubHeadEntity7 uses the same
        /// lower-case form.
        /// </summary>
        public static class CONST_SubHeadEntity3
        {
            public const string ENTITY_SubHeadEntity3 = "SubHeadEntity3";
            public const string ENTITY_ORM_MaterialPurchase = "MaterialPurchase";
            public const string ENTITY_TABLE_t_bd_MaterialPurchase = "t_bd_MaterialPurchase";

            //字段名称
            public const string KEY_FEntryId = "FEntryId";
            /// <summary>
            /// FBaseMinSplitQty here and FMinSplitQty further down are distinct keys with distinct
            /// ORM names, "BaseMinSplitQty" and "MinSplitQty".
            /// </summary>
            public const string KEY_FBaseMinSplitQty = "FBaseMinSplitQty";
            public const string ORM_BaseMinSplitQty = "BaseMinSplitQty";
            public const string KEY_FPurURNum = "FPurURNum";
            public const string ORM_PurURNum = "PurURNum";
            public const string KEY_FPurURNom = "FPurURNom";
            public const string ORM_PurURNom = "PurURNom";
            public const string KEY_FPurPriceURNum = "FPurPriceURNum";
            public const string ORM_PurPriceURNum = "PurPriceURNum";
            public const string KEY_FPurPriceURNom = "FPurPriceURNom";
            public const string ORM_PurPriceURNom = "PurPriceURNom";
            /// <summary>
            /// The key ends in "Id", but the ORM names end in "ID": "PurchaseUnitID" and
            /// "PurchaseUnitID_Id". Matching the two forms must not assume equal case once the F is
            /// removed.
            /// </summary>
            public const string KEY_FPurchaseUnitId = "FPurchaseUnitId";
            public const string ORM_PurchaseUnitID = "PurchaseUnitID"; //引用基础资料字段

            public const string ORM_PurchaseUnitID_Id = "PurchaseUnitID_Id"; //引用基础资料字段Id

            public const string KEY_FPurchasePriceUnitId = "FPurchasePriceUnitId";
            public const string ORM_PurchasePriceUnitId = "PurchasePriceUnitId"; //引用基础资料字段

            public const string ORM_PurchasePriceUnitId_Id = "PurchasePriceUnitId_Id"; //引用基础资料字段Id

            /// <summary>
            /// FPurchaseOrgId, FPurchaseGroupId, FPurchaserId, FDefaultVendor and FChargeID follow
            /// as referenced fields, and each has its _Id form.
            /// </summary>
            public const string KEY_FPurchaseOrgId = "FPurchaseOrgId";
            public const string ORM_PurchaseOrgId = "PurchaseOrgId"; //引用基础资料字段

            public const string ORM_PurchaseOrgId_Id = "PurchaseOrgId_Id"; //引用基础资料字段Id

            public const string KEY_FPurchaseGroupId = "FPurchaseGroupId";
            public const string ORM_PurchaseGroupId = "PurchaseGroupId"; //引用基础资料字段

            public const string ORM_PurchaseGroupId_Id = "PurchaseGroupId_Id"; //引用基础资料字段Id

            public const string KEY_FPurchaserId = "FPurchaserId";
            public const string ORM_PurchaserId = "PurchaserId"; //引用基础资料字段

            public const string ORM_PurchaserId_Id = "PurchaserId_Id"; //引用基础资料字段Id

            public const string KEY_FDefaultVendor = "FDefaultVendor";
            public const string ORM_DefaultVendor = "DefaultVendor"; //引用基础资料字段

            public const string ORM_DefaultVendor_Id = "DefaultVendor_Id"; //引用基础资料字段Id

            public const string KEY_FChargeID = "FChargeID";
            public const string ORM_ChargeID = "ChargeID"; //引用基础资料字段

            public const string ORM_ChargeID_Id = "ChargeID_Id"; //引用基础资料字段Id

            public const string KEY_FIsQuota = "FIsQuota";
            public const string ORM_IsQuota = "IsQuota";
            public const string KEY_FQuotaType = "FQuotaType";
            public const string ORM_QuotaType = "QuotaType";
            public const string KEY_FMinSplitQty = "FMinSplitQty";
            public const string ORM_MinSplitQty = "MinSplitQty";
            /// <summary>
            /// The flags from FIsVmiBusiness to FIsSourceControl are plain pairs. FEnableSL is a
            /// flag whose name does not start with Is.
            /// </summary>
            public const string KEY_FIsVmiBusiness = "FIsVmiBusiness";
            public const string ORM_IsVmiBusiness = "IsVmiBusiness";
            public const string KEY_FEnableSL = "FEnableSL";
            public const string ORM_EnableSL = "EnableSL";
            public const string KEY_FIsVendorQualification = "FIsVendorQualification";
            public const string ORM_IsVendorQualification = "IsVendorQualification";
            public const string KEY_FIsPR = "FIsPR";
            public const string ORM_IsPR = "IsPR";
            public const string KEY_FIsReturnMaterial = "FIsReturnMaterial";
            public const string ORM_IsReturnMaterial = "IsReturnMaterial";
            public const string KEY_FIsSourceControl = "FIsSourceControl";
            public const string ORM_IsSourceControl = "IsSourceControl";
            public const string KEY_FReceiveMaxScale = "FReceiveMaxScale";
            public const string ORM_ReceiveMaxScale = "ReceiveMaxScale";
            public const string KEY_FReceiveMinScale = "FReceiveMinScale";
            public const string ORM_ReceiveMinScale = "ReceiveMinScale";
            public const string KEY_FReceiveAdvanceDays = "FReceiveAdvanceDays";
            public const string ORM_ReceiveAdvanceDays = "ReceiveAdvanceDays";
            public const string KEY_FReceiveDelayDays = "FReceiveDelayDays";
            public const string ORM_ReceiveDelayDays = "ReceiveDelayDays";
            public const string KEY_FAgentPurPlusRate = "FAgentPurPlusRate";
            public const string ORM_AgentPurPlusRate = "AgentPurPlusRate";
        }
        #endregion
        #region 物料-计划
        /// <summary>
        /// Covers the MaterialPlan entity. It declares seven referenced-field triples: MfgPolicyId,
        /// PlanWorkshop, PlanGroupId, PlanerID, SupplySourceId, TimeFactorId and QtyFactorId.
        /// </summary>
        public static class CONST_SubHeadEntity4
        {
            public const string ENTITY_SubHeadEntity4 = "SubHeadEntity4";
            public const string ENTITY_ORM_MaterialPlan = "MaterialPlan";
            public const string ENTITY_TABLE_t_BD_MaterialPlan = "t_BD_MaterialPlan";


            //字段名称
            public const string KEY_FEntryId = "FEntryId";
            public const string KEY_FPlanMode = "FPlanMode";
            public const string ORM_PlanMode = "PlanMode";
            /// <summary>
            /// FBaseVarLeadTimeLotSize here and FVarLeadTimeLotSize further down are both declared.
            /// They are distinct keys with distinct ORM names.
            /// </summary>
            public const string KEY_FBaseVarLeadTimeLotSize = "FBaseVarLeadTimeLotSize";
            public const string ORM_BaseVarLeadTimeLotSize = "BaseVarLeadTimeLotSize";
            public const string KEY_FPlanningStrategy = "FPlanningStrategy";
            public const string ORM_PlanningStrategy = "PlanningStrategy";
            public const string KEY_FMfgPolicyId = "FMfgPolicyId";
            public const string ORM_MfgPolicyId = "MfgPolicyId"; //引用基础资料字段

            public const string ORM_MfgPolicyId_Id = "MfgPolicyId_Id"; //引用基础资料字段Id

            public const string KEY_FOrderPolicy = "FOrderPolicy";
            public const string ORM_OrderPolicy = "OrderPolicy";
            public const string KEY_FPlanWorkshop = "FPlanWorkshop";
            public const string ORM_PlanWorkshop = "PlanWorkshop"; //引用基础资料字段

            public const string ORM_PlanWorkshop_Id = "PlanWorkshop_Id"; //引用基础资料字段Id

            /// <summary>
            /// Each time value has a matching Type key. The Type key follows its value for
            /// FFixLeadTime, FVarLeadTime and FCheckLeadTime, but it comes first for
            /// FOrderIntervalTime and FPlanOffsetTime, so do not pair them by position.
            /// </summary>
            public const string KEY_FFixLeadTime = "FFixLeadTime";
            public const string ORM_FixLeadTime = "FixLeadTime";
            public const string KEY_FFixLeadTimeType = "FFixLeadTimeType";
            public const string ORM_FixLeadTimeType = "FixLeadTimeType";
            public const string KEY_FVarLeadTime = "FVarLeadTime";
            public const string ORM_VarLeadTime = "VarLeadTime";
            public const string KEY_FVarLeadTimeType = "FVarLeadTimeType";
            public const string ORM_VarLeadTimeType = "VarLeadTimeType";
            public const string KEY_FCheckLeadTime = "FCheckLeadTime";
            public const string ORM_CheckLeadTime = "CheckLeadTime";
            public const string KEY_FCheckLeadTimeType = "FCheckLeadTimeType";
            public const string ORM_CheckLeadTimeType = "CheckLeadTimeType";
            public const string KEY_FOrderIntervalTimeType = "FOrderIntervalTimeType";
            public const string ORM_OrderIntervalTimeType = "OrderIntervalTimeType";
            public const string KEY_FOrderIntervalTime = "FOrderIntervalTime";
            public const string ORM_OrderIntervalTime = "OrderIntervalTime";
            /// <summary>
            /// FMaxPOQty, FMinPOQty, FIncreaseQty and FEOQ are plain pairs. FEOQ keeps its
            /// upper-case letters in the ORM name "EOQ".
            /// </summary>
            public const string KEY_FMaxPOQty = "FMaxPOQty";
            public const string ORM_MaxPOQty = "MaxPOQty";
            public const string KEY_FMinPOQty = "FMinPOQty";
            public const string ORM_MinPOQty = "MinPOQty";
            public const string KEY_FIncreaseQty = "FIncreaseQty";
            public const string ORM_IncreaseQty = "IncreaseQty";
            public const string KEY_FEOQ = "FEOQ";
            public const string ORM_EOQ = "EOQ";
            public const string KEY_FVarLeadTimeLotSize = "FVarLeadTimeLotSize";
            public const string ORM_VarLeadTimeLotSize = "VarLeadTimeLotSize";
            public const string KEY_FPlanIntervalsDays = "FPlanIntervalsDays";
            public const string ORM_PlanIntervalsDays = "PlanIntervalsDays";
            public const string KEY_FPlanBatchSplitQty = "FPlanBatchSplitQty";
            public const string ORM_PlanBatchSplitQty = "PlanBatchSplitQty";
            public const string KEY_FRequestTimeZone = "FRequestTimeZone";
            public const string ORM_RequestTimeZone = "RequestTimeZone";
            public const string KEY_FPlanTimeZone = "FPlanTimeZone";
            public const string ORM_PlanTimeZone = "PlanTimeZone";
            public const string KEY_FPlanGroupId = "FPlanGroupId";
            public const string ORM_PlanGroupId = "PlanGroupId"; //引用基础资料字段

            public const string ORM_PlanGroupId_Id = "PlanGroupId_Id"; //引用基础资料字段Id

            /// <summary>
            /// The key and ORM names keep the spelling and the upper-case ID of the value, giving
            /// "PlanerID" and "PlanerID_Id".
            /// </summary>
            public const string KEY_FPlanerID = "FPlanerID";
            public const string ORM_PlanerID = "PlanerID"; //引用基础资料字段

            public const string ORM_PlanerID_Id = "PlanerID_Id"; //引用基础资料字段Id

            public const string KEY_FIsMrpComReq = "FIsMrpComReq";
            public const string ORM_IsMrpComReq = "IsMrpComReq";
            /// <summary>
            /// The three-field group FCanLeadDays, FLeadExtendDay and FAllowPartAhead is mirrored
            /// later by FCanDelayDays, FDelayExtendDay and FAllowPartDelay, with FReserveType and
            /// FPlanSafeStockQty between them.
            /// </summary>
            public const string KEY_FCanLeadDays = "FCanLeadDays";
            public const string ORM_CanLeadDays = "CanLeadDays";
            public const string KEY_FLeadExtendDay = "FLeadExtendDay";
            public const string ORM_LeadExtendDay = "LeadExtendDay";
            public const string KEY_FReserveType = "FReserveType";
            public const string ORM_ReserveType = "ReserveType";
            public const string KEY_FAllowPartAhead = "FAllowPartAhead";
            public const string ORM_AllowPartAhead = "AllowPartAhead";
            /// <summary>
            /// Both the member and the value of the ORM constant are fully upper case,
            /// "PLANSAFESTOCKQTY", while the key keeps mixed case. A case-sensitive lookup must use
            /// each value exactly as written.
            /// </summary>
            public const string KEY_FPlanSafeStockQty = "FPlanSafeStockQty";
            public const string ORM_PLANSAFESTOCKQTY = "PLANSAFESTOCKQTY";
            public const string KEY_FCanDelayDays = "FCanDelayDays";
            public const string ORM_CanDelayDays = "CanDelayDays";
            public const string KEY_FDelayExtendDay = "FDelayExtendDay";
            public const string ORM_DelayExtendDay = "DelayExtendDay";
            public const string KEY_FAllowPartDelay = "FAllowPartDelay";
            public const string ORM_AllowPartDelay = "AllowPartDelay";
            public const string KEY_FPlanOffsetTimeType = "FPlanOffsetTimeType";
            public const string ORM_PlanOffsetTimeType = "PlanOffsetTimeType";
            public const string KEY_FPlanOffsetTime = "FPlanOffsetTime";
            public const string ORM_PlanOffsetTime = "PlanOffsetTime";
            public const string KEY_FSupplySourceId = "FSupplySourceId";
            public const string ORM_SupplySourceId = "SupplySourceId"; //引用基础资料字段

            public const string ORM_SupplySourceId_Id = "SupplySourceId_Id"; //引用基础资料字段Id

            public const string KEY_FTimeFactorId = "FTimeFactorId";
            public const string ORM_TimeFactorId = "TimeFactorId"; //引用基础资料字段

            public const string ORM_TimeFactorId_Id = "TimeFactorId_Id"; //引用基础资料字段Id

            public const string KEY_FQtyFactorId = "FQtyFactorId";
            public const string ORM_QtyFactorId = "QtyFactorId"; //引用基础资料字段

            public const string ORM_QtyFactorId_Id = "QtyFactorId_Id"; //引用基础资料字段Id
        }
        #endregion
        #region 物料-生产
        /// <summary>
        /// Covers the MaterialProduce entity with table t_BD_MaterialProduce. It has eight
        /// referenced fields with _Id forms: WorkShopId, ProduceUnitId, ProduceBillType,
        /// OrgTrustBillType, BOMUnitId, PickStockId, DefaultRouting and MinIssueUnitId.
        /// </summary>
        public static class CONST_SubHeadEntity5
        {
            public const string ENTITY_SubHeadEntity5 = "SubHeadEntity5";
            public const string ENTITY_ORM_MaterialProduce = "MaterialProduce";
            public const string ENTITY_TABLE_t_BD_MaterialProduce = "t_BD_MaterialProduce";

            //字段名称
            public const string KEY_FEntryId = "FEntryId";
            public const string KEY_FPrdURNum = "FPrdURNum";
            public const string ORM_PrdURNum = "PrdURNum";
            public const string KEY_FPrdURNom = "FPrdURNom";
            public const string ORM_PrdURNom = "PrdURNom";
            /// <summary>
            /// Here the Nom constant comes before the Num constant, the reverse of the Prd pair
            /// just above it.
            /// </summary>
            public const string KEY_FBOMURNom = "FBOMURNom";
            public const string ORM_BOMURNom = "BOMURNom";
            public const string KEY_FBOMURNum = "FBOMURNum";
            public const string ORM_BOMURNum = "BOMURNum";
            public const string KEY_FWorkShopId = "FWorkShopId";
            public const string ORM_WorkShopId = "WorkShopId"; //引用基础资料字段

            public const string ORM_WorkShopId_Id = "WorkShopId_Id"; //引用基础资料字段Id

            public const string KEY_FProduceUnitId = "FProduceUnitId";
            public const string ORM_ProduceUnitId = "ProduceUnitId"; //引用基础资料字段

            public const string ORM_ProduceUnitId_Id = "ProduceUnitId_Id"; //引用基础资料字段Id

            public const string KEY_FFinishReceiptOverRate = "FFinishReceiptOverRate";
            public const string ORM_FinishReceiptOverRate = "FinishReceiptOverRate";
            public const string KEY_FFinishReceiptShortRate = "FFinishReceiptShortRate";
            public const string ORM_FinishReceiptShortRate = "FinishReceiptShortRate";
            public const string KEY_FProduceBillType = "FProduceBillType";
            public const string ORM_ProduceBillType = "ProduceBillType"; //引用基础资料字段

            public const string ORM_ProduceBillType_Id = "ProduceBillType_Id"; //引用基础资料字段Id

            public const string KEY_FOrgTrustBillType = "FOrgTrustBillType";
            public const string ORM_OrgTrustBillType = "OrgTrustBillType"; //引用基础资料字段

            public const string ORM_OrgTrustBillType_Id = "OrgTrustBillType_Id"; //引用基础资料字段Id

            public const string KEY_FIsProductLine = "FIsProductLine";
            public const string ORM_IsProductLine = "IsProductLine";
            public const string KEY_FBOMUnitId = "FBOMUnitId";
            public const string ORM_BOMUnitId = "BOMUnitId"; //引用基础资料字段

            public const string ORM_BOMUnitId_Id = "BOMUnitId_Id"; //引用基础资料字段Id

            public const string KEY_FConsumVolatility = "FConsumVolatility";
            public const string ORM_ConsumVolatility = "ConsumVolatility";
            public const string KEY_FIsMainPrd = "FIsMainPrd";
            public const string ORM_IsMainPrd = "IsMainPrd";
            public const string KEY_FIsCoby = "FIsCoby";
            public const string ORM_IsCoby = "IsCoby";
            public const string KEY_FIsECN = "FIsECN";
            public const string ORM_IsECN = "IsECN";
            public const string KEY_FIssueType = "FIssueType";
            public const string ORM_IssueType = "IssueType";
            public const string KEY_FBKFLTime = "FBKFLTime";
            public const string ORM_BKFLTime = "BKFLTime";
            public const string KEY_FPickStockId = "FPickStockId";
            public const string ORM_PickStockId = "PickStockId"; //引用基础资料字段

            public const string ORM_PickStockId_Id = "PickStockId_Id"; //引用基础资料字段Id

            /// <summary>
            /// FPickBinId is a plain pair, although the FPickStockId before it is a referenced
            /// field with an _Id form.
            /// </summary>
            public const string KEY_FPickBinId = "FPickBinId";
            public const string ORM_PickBinId = "PickBinId";
            public const string KEY_FOverControlMode = "FOverControlMode";
            public const string ORM_OverControlMode = "OverControlMode";
            /// <summary>
            /// FMinIssueQty and FISMinIssueQty differ only by the upper-case IS in the second name.
            /// They are separate fields with separate ORM names, "MinIssueQty" and "ISMinIssueQty".
            /// </summary>
            public const string KEY_FMinIssueQty = "FMinIssueQty";
            public const string ORM_MinIssueQty = "MinIssueQty";
            public const string KEY_FISMinIssueQty = "FISMinIssueQty";
            public const string ORM_ISMinIssueQty = "ISMinIssueQty";
            public const string KEY_FIsKitting = "FIsKitting";
            public const string ORM_IsKitting = "IsKitting";
            public const string KEY_FIsCompleteSet = "FIsCompleteSet";
            public const string ORM_IsCompleteSet = "IsCompleteSet";
            public const string KEY_FDefaultRouting = "FDefaultRouting";
            public const string ORM_DefaultRouting = "DefaultRouting"; //引用基础资料字段

            public const string ORM_DefaultRouting_Id = "DefaultRouting_Id"; //引用基础资料字段Id

            /// <summary>
            /// The five standard-time fields, from FPerUnitStandHour to FStdMachineProcessTime, are
            /// plain pairs. Their ORM names are the keys without the F.
            /// </summary>
            public const string KEY_FPerUnitStandHour = "FPerUnitStandHour";
            public const string ORM_PerUnitStandHour = "PerUnitStandHour";
            public const string KEY_FStdLaborPrePareTime = "FStdLaborPrePareTime";
            public const string ORM_StdLaborPrePareTime = "StdLaborPrePareTime";
            public const string KEY_FStdLaborProcessTime = "FStdLaborProcessTime";
            public const string ORM_StdLaborProcessTime = "StdLaborProcessTime";
            public const string KEY_FStdMachinePrepareTime = "FStdMachinePrepareTime";
            public const string ORM_StdMachinePrepareTime = "StdMachinePrepareTime";
            public const string KEY_FStdMachineProcessTime = "FStdMachineProcessTime";
            public const string ORM_StdMachineProcessTime = "StdMachineProcessTime";
            public const string KEY_FMinIssueUnitId = "FMinIssueUnitId";
            public const string ORM_MinIssueUnitId = "MinIssueUnitId"; //引用基础资料字段

            public const string ORM_MinIssueUnitId_Id = "MinIssueUnitId_Id"; //引用基础资料字段Id
        }
        #endregion
        #region 物料-质量
        /// <summary>
        /// Covers the MaterialQM entity. Its table "T_BD_MATERIALQUALITY" is fully upper case and
        /// does not contain the QM of the object name, so the table name cannot be built from the
        /// ORM name.
        /// </summary>
        public static class CONST_SubHeadEntity6
        {
            public const string ENTITY_SubHeadEntity6 = "SubHeadEntity6";
            public const string ENTITY_ORM_MaterialQM = "MaterialQM";
            public const string ENTITY_TABLE_T_BD_MATERIALQUALITY = "T_BD_MATERIALQUALITY";

            //字段名称
            public const string KEY_FEntryId = "FEntryId";
            /// <summary>
            /// The five FCheck flags, Incoming, Product, Stock, Return and Delivery, are plain
            /// pairs.
            /// </summary>
            public const string KEY_FCheckIncoming = "FCheckIncoming";
            public const string ORM_CheckIncoming = "CheckIncoming";
            public const string KEY_FCheckProduct = "FCheckProduct";
            public const string ORM_CheckProduct = "CheckProduct";
            public const string KEY_FCheckStock = "FCheckStock";
            public const string ORM_CheckStock = "CheckStock";
            public const string KEY_FCheckReturn = "FCheckReturn";
            public const string ORM_CheckReturn = "CheckReturn";
            public const string KEY_FCheckDelivery = "FCheckDelivery";
            public const string ORM_CheckDelivery = "CheckDelivery";
            /// <summary>
            /// "FEnableCyclistQCSTKEW" is the "FEnableCyclistQCSTK" value with "EW" appended. A
            /// StartsWith or Contains test on the shorter value also matches the longer one, so
            /// compare whole strings.
            /// </summary>
            public const string KEY_FEnableCyclistQCSTK = "FEnableCyclistQCSTK";
            public const string ORM_EnableCyclistQCSTK = "EnableCyclistQCSTK";
            public const string KEY_FStockCycle = "FStockCycle";
            public const string ORM_StockCycle = "StockCycle";
            public const string KEY_FEnableCyclistQCSTKEW = "FEnableCyclistQCSTKEW";
            public const string ORM_EnableCyclistQCSTKEW = "EnableCyclistQCSTKEW";
            public const string KEY_FEWLeadDay = "FEWLeadDay";
            public const string ORM_EWLeadDay = "EWLeadDay";
            /// <summary>
            /// The four referenced fields FIncSampSchemeId, FIncQcSchemeId, FInspectGroupId and
            /// FInspectorId close the class, and each has an _Id form.
            /// </summary>
            public const string KEY_FIncSampSchemeId = "FIncSampSchemeId";
            public const string ORM_IncSampSchemeId = "IncSampSchemeId"; //引用基础资料字段

            public const string ORM_IncSampSchemeId_Id = "IncSampSchemeId_Id"; //引用基础资料字段Id

            public const string KEY_FIncQcSchemeId = "FIncQcSchemeId";
            public const string ORM_IncQcSchemeId = "IncQcSchemeId"; //引用基础资料字段

            public const string ORM_IncQcSchemeId_Id = "IncQcSchemeId_Id"; //引用基础资料字段Id

            public const string KEY_FInspectGroupId = "FInspectGroupId";
            public const string ORM_InspectGroupId = "InspectGroupId"; //引用基础资料字段

            public const string ORM_InspectGroupId_Id = "InspectGroupId_Id"; //引用基础资料字段Id

            public const string KEY_FInspectorId = "FInspectorId";
            public const string ORM_InspectorId = "InspectorId"; //引用基础资料字段

            public const string ORM_InspectorId_Id = "InspectorId_Id"; //引用基础资料字段Id
        }
        #endregion
        #region 物料-委外
        /// <summary>
        /// Covers the MaterialSubcon entity with table "t_bd_MaterialSubcon". Its field keys mix
        /// fully upper-case names such as FSUBCONURNUM with mixed-case ones such as FSubconUnitId.
        /// </summary>
        public static class CONST_SubHeadEntity7
        {
            public const string ENTITY_SubHeadEntity7 = "SubHeadEntity7";
            public const string ENTITY_ORM_MaterialSubcon = "MaterialSubcon";
            public const string ENTITY_TABLE_t_bd_MaterialSubcon = "t_bd_MaterialSubcon";

            //字段名称
            public const string KEY_FEntryId = "FEntryId";
            public const string KEY_FSUBCONURNUM = "FSUBCONURNUM";
            public const string ORM_SUBCONURNUM = "SUBCONURNUM";
            public const string KEY_FSUBCONURNOM = "FSUBCONURNOM";
            public const string ORM_SUBCONURNOM = "SUBCONURNOM";
            public const string KEY_FSUBCONPRICEURNUM = "FSUBCONPRICEURNUM";
            public const string ORM_SUBCONPRICEURNUM = "SUBCONPRICEURNUM";
            public const string KEY_FSUBCONPRICEURNOM = "FSUBCONPRICEURNOM";
            public const string ORM_SUBCONPRICEURNOM = "SUBCONPRICEURNOM";
            public const string KEY_FSubconUnitId = "FSubconUnitId";
            public const string ORM_SubconUnitId = "SubconUnitId"; //引用基础资料字段

            public const string ORM_SubconUnitId_Id = "SubconUnitId_Id"; //引用基础资料字段Id

            public const string KEY_FSubconPriceUnitId = "FSubconPriceUnitId";
            public const string ORM_SubconPriceUnitId = "SubconPriceUnitId"; //引用基础资料字段

            public const string ORM_SubconPriceUnitId_Id = "SubconPriceUnitId_Id"; //引用基础资料字段Id

            /// <summary>
            /// The key is mixed case, but both ORM values are upper case: "SUBBILLTYPE" and
            /// "SUBBILLTYPE_Id".
            /// </summary>
            public const string KEY_FSubBillType = "FSubBillType";
            public const string ORM_SUBBILLTYPE = "SUBBILLTYPE"; //引用基础资料字段

            public const string ORM_SUBBILLTYPE_Id = "SUBBILLTYPE_Id"; //引用基础资料字段Id
        }
        #endregion
        #region Fmenu

        /// <summary>
        /// Holds toolbar item keys for the FMenuBill menu, starting with the "ToolBar" key itself,
        /// and none of them has an ORM or table form. Many values, such as tbNew, tbCopy and
        /// tbForbid, have the same text in CONST_FMenuList, so a check on one of those values
        /// cannot tell which menu it came from. Others, such as tbSave and tbSaveTemp, are declared
        /// only here.
        /// </summary>
        public static class CONST_FMenuBill
        {
            public const string KEY_ToolBar = "ToolBar";
            public const string KEY_tbNew = "tbNew";
            public const string KEY_tbClose = "tbClose";
            public const string KEY_tbSplitSubmit = "tbSplitSubmit";
            public const string KEY_tbSplitNew = "tbSplitNew";
            public const string KEY_tbSplitBussinessOpt = "tbSplitBussinessOpt";
            public const string KEY_tbSplitSave = "tbSplitSave";
            public const string KEY_tbSave = "tbSave";
            public const string KEY_tbSaveTemp = "tbSaveTemp";
            public const string KEY_tbSplitApprove = "tbSplitApprove";
            public const string KEY_tbApprove = "tbApprove";
            public const string KEY_tbReject = "tbReject";
            /// <summary>
            /// Split keys such as tbSplitPrevious and tbSplitNext are separate values from the
            /// plain tbPrevious, tbFirst, tbNext and tbLast items declared next to them.
            /// </summary>
            public const string KEY_tbSplitPrevious = "tbSplitPrevious";
            public const string KEY_tbPrevious = "tbPrevious";
            public const string KEY_tbFirst = "tbFirst";
            public const string KEY_tbSplitNext = "tbSplitNext";
            public const string KEY_tbNext = "tbNext";
            public const string KEY_tbLast = "tbLast";
            public const string KEY_tbCopy = "tbCopy";
            public const string KEY_tbAccessory = "tbAccessory";
            public const string KEY_tbCallList = "tbCallList";
            public const string KEY_tbForbid = "tbForbid";
            /// <summary>
            /// The value is "tbEnable", while CONST_FMenuList declares KEY_tbEnabe with the value
            /// "tbEnabe". Under ordinal comparison the two never match.
            /// </summary>
            public const string KEY_tbEnable = "tbEnable";
            public const string KEY_tbSplitRelaQuery = "tbSplitRelaQuery";
            public const string KEY_tbWorkflowchart = "tbWorkflowchart";
            public const string KEY_tbCancelAssign = "tbCancelAssign";
            public const string KEY_tbSubmit = "tbSubmit";
            /// <summary>
            /// The value is "tbLangTextTransla", while CONST_FMenuList uses "tbBLangTextTranslate".
            /// Likewise, tbParaList and tbPara below correspond by name to tbParaLists and tbParas
            /// there, but the strings differ.
            /// </summary>
            public const string KEY_tbLangTextTransla = "tbLangTextTransla";
            public const string KEY_tbParaList = "tbParaList";
            public const string KEY_tbPara = "tbPara";
            /// <summary>
            /// The PSeperator_ keys keep the spelling of their values. CONST_FMenuList uses the
            /// PLSeperator_ prefix instead, so separator keys from the two classes never coincide.
            /// </summary>
            public const string KEY_PSeperator_5 = "PSeperator_5";
            public const string KEY_PSeperator_995 = "PSeperator_995";
            public const string KEY_PSeperator_999_2 = "PSeperator_999_2";
            public const string KEY_tbB_BOS_FileDownLoad = "tbB_BOS_FileDownLoad";
            public const string KEY_tbB_BOS_FileOnLineView = "tbB_BOS_FileOnLineView";
            public const string KEY_tbB_BOS_FileOnLinePrint = "tbB_BOS_FileOnLinePrint";
            public const string KEY_tbB_BOS_NotePrintSetAlluser = "tbB_BOS_NotePrintSetAlluser";
            /// <summary>
            /// This class uses plural forms, tbAllocateInquires, tbAllocates and tbCancelAllocates,
            /// while CONST_FMenuList declares the singular tbAllocateInquire, tbAllocate and
            /// tbCancelAllocate.
            /// </summary>
            public const string KEY_tbAllocateInquires = "tbAllocateInquires";
            public const string KEY_tbAllocates = "tbAllocates";
            public const string KEY_tbCancelAllocates = "tbCancelAllocates";
            public const string KEY_PSeperator_7_3 = "PSeperator_7_3";
            public const string KEY_PSeperator_7_7 = "PSeperator_7_7";
            public const string KEY_tbStockSearch = "tbStockSearch";
            /// <summary>
            /// The value is "tbBomQuery", with lower-case "om", but CONST_FMenuList holds
            /// "tbBOMQuery". tbBOMSearch, tbBOMList and tbBomTree, by contrast, have identical text
            /// in both classes.
            /// </summary>
            public const string KEY_tbBomQuery = "tbBomQuery";
            public const string KEY_tbBOMSearch = "tbBOMSearch";
            public const string KEY_tbBOMList = "tbBOMList";
            public const string KEY_tbBomTree = "tbBomTree";
            public const string KEY_tbSafeStock = "tbSafeStock";
            public const string KEY_Seperator = "Seperator";
            /// <summary>
            /// Unlike its neighbours, this value begins with FBTN rather than tb. CONST_FMenuList
            /// declares "tbUnitConvert" instead, so the two values differ.
            /// </summary>
            public const string KEY_FBTNUnitConvert = "FBTNUnitConvert";
            public const string KEY_tbSetTemplate = "tbSetTemplate";
        }


        /// <summary>
        /// Holds toolbar item keys for the FMenuList menu, each followed by a caption comment. It
        /// shares the "ToolBar" key and many tb values with CONST_FMenuBill, and the differences
        /// are noted there.
        /// </summary>
        public static class CONST_FMenuList
        {
            public const string KEY_ToolBar = "ToolBar";
            public const string KEY_tbNew = "tbNew"; //新增
            public const string KEY_tbView = "tbView"; //查看
            public const string KEY_tbDelete = "tbDelete"; //删除
            public const string KEY_tbFilter = "tbFilter"; //过滤
            public const string KEY_tbReturnData = "tbReturnData"; //采集数据
            public const string KEY_tbRefresh = "tbRefresh"; //刷新
            public const string KEY_tbClose = "tbClose"; //关闭
            /// <summary>
            /// Some keys here carry the same caption comment but are distinct values. tbSplitSubmit
            /// and tbSubmit differ, as do tbSplitInput and tbInput, and tbOutputList, tbOutputData
            /// and tbPrint are three separate items.
            /// </summary>
            public const string KEY_tbSplitSubmit = "tbSplitSubmit"; //提交
            public const string KEY_tbSplitNew = "tbSplitNew"; //新建
            public const string KEY_tbSplitApprove = "tbSplitApprove"; //审核
            public const string KEY_tbApprove = "tbApprove"; //审批
            public const string KEY_tbReject = "tbReject"; //驳回
            public const string KEY_tbSplitInput = "tbSplitInput"; //导入
            public const string KEY_tbImportTemplate = "tbImportTemplate"; //导入模版
            public const string KEY_tbInput = "tbInput"; //导入
            public const string KEY_tbAccessory = "tbAccessory"; //附件
            public const string KEY_tbCopy = "tbCopy"; //复制
            public const string KEY_tbInputAndOutPut = "tbInputAndOutPut"; //引入引出
            public const string KEY_tbPSplitBussinessOpt = "tbPSplitBussinessOpt"; //业务操作
            public const string KEY_tbForbid = "tbForbid"; //禁用
            public const string KEY_tbEnabe = "tbEnabe"; //启用
            public const string KEY_tbBulkEdit = "tbBulkEdit"; //批量修改
            public const string KEY_tbExportBillList = "tbExportBillList"; //下载
            public const string KEY_tbOutputList = "tbOutputList"; //打印
            public const string KEY_tbSplitRelaQuery = "tbSplitRelaQuery"; //关联查询
            public const string KEY_tbWorkflowchart = "tbWorkflowchart"; //流程图
            public const string KEY_tbSubmit = "tbSubmit"; //提交
            public const string KEY_tbCancelAssign = "tbCancelAssign"; //撤销分配
            public const string KEY_tbBLangTextTranslate = "tbBLangTextTranslate"; //多语言文本新增
            public const string KEY_tbParaLists = "tbParaLists"; //参数设置列表视图
            public const string KEY_tbParas = "tbParas"; //参数设置分组视图
            public const string KEY_tbOutputData = "tbOutputData"; //打印
            public const string KEY_tbPrint = "tbPrint"; //打印
            public const string KEY_tbPreview = "tbPreview"; //预览
            public const string KEY_PLSeperator_3 = "PLSeperator_3"; //分隔符
            public const string KEY_PLSeperator_9 = "PLSeperator_9"; //分隔符
            public const string KEY_PLSeperator_998 = "PLSeperator_998"; //分隔符
            public const string KEY_PLSeperator_999_1 = "PLSeperator_999_1"; //分隔符
            public const string KEY_PLSeperator_999_4 = "PLSeperator_999_4"; //分隔符
            public const string KEY_PLSeperator_999_7 = "PLSeperator_999_7"; //分隔符
            public const string KEY_tbExportSetting = "tbExportSetting"; //导出设置
            public const string KEY_tbReturn = "tbReturn"; //返回
            public const string KEY_tbReturnInsertData = "tbReturnInsertData"; //插入选中值
            /// <summary>
            /// tbSplitButton_AddToDataCollection and tbButton_AddToDataCollection share a caption
            /// but are separate values, differing by the Split in the first.
            /// </summary>
            public const string KEY_tbSplitButton_AddToDataCollection = "tbSplitButton_AddToDataCollection"; //添加到返回数据
            public const string KEY_tbButton_AddToDataCollection = "tbButton_AddToDataCollection"; //添加到返回数据
            public const string KEY_tbButton_OpenDataCollection = "tbButton_OpenDataCollection"; //打开已经返回的数据集合
            public const string KEY_tbButton_CloseReturnDatas = "tbButton_CloseReturnDatas"; //关闭时返回已经选中的数据
            public const string KEY_tbButton_ReturnAndClearDatas = "tbButton_ReturnAndClearDatas"; //清除选单快速返回数据按钮
            /// <summary>
            /// These are the singular allocation keys. Their plural counterparts in CONST_FMenuBill
            /// are different strings.
            /// </summary>
            public const string KEY_tbAllocate = "tbAllocate"; //货位分配-分配
            public const string KEY_tbCancelAllocate = "tbCancelAllocate"; //货位分配-取消
            public const string KEY_tbAllocateInquire = "tbAllocateInquire"; //货位分配-查询
            public const string KEY_PLSeperator_13_3 = "PLSeperator_13_3"; //货位分配-分隔栏
            public const string KEY_PLSeperator_13_7 = "PLSeperator_13_7"; //货位分配-分隔栏
            public const string KEY_tbUnAllocate = "tbUnAllocate"; //取消分配
            public const string KEY_tbAutoAllocInfo = "tbAutoAllocInfo"; //分配信息
            public const string KEY_tbStockSearch = "tbStockSearch"; //库存查询
            public const string KEY_tbBOMQuery = "tbBOMQuery"; //Bom查询
            public const string KEY_tbBOMList = "tbBOMList"; //Bom清单
            public const string KEY_tbBOMSearch = "tbBOMSearch"; //Bom结构
            public const string KEY_tbBomTree = "tbBomTree"; //可视化展开
            public const string KEY_tbSpecialImport = "tbSpecialImport"; //引入（特殊）
            public const string KEY_tbSpecialImportTmp = "tbSpecialImportTmp"; //导入模版（特殊）
            public const string KEY_tbUnitConvert = "tbUnitConvert"; //单位换算
            /// <summary>
            /// "tbButton" is also the leading part of the four tbButton_ values above. A prefix
            /// match on it would hit those as well, so compare whole strings.
            /// </summary>
            public const string KEY_tbButton = "tbButton"; //按钮
            public const string KEY_tbSpecialExport = "tbSpecialExport"; //导出（特殊）
        }

        /// <summary>
        /// Holds keys for a separate toolbar, tied by name to the FEntityAuxPty entity. It repeats
        /// the "ToolBar" value, so that string appears in all three menu classes and cannot by
        /// itself tell them apart.
        /// </summary>
        public static class CONST_FMenu_FEntityAuxPty
        {
            public const string KEY_ToolBar = "ToolBar";
            /// <summary>
            /// The three item keys use three different prefixes and casings: tb, FBTN and the fully
            /// upper-case TB. "TBAUXPTYVALUEBATCHSET" does not equal a mixed-case "tbAuxPty..."
            /// string under ordinal comparison.
            /// </summary>
            public const string KEY_tbAuxPtySet = "tbAuxPtySet";
            public const string KEY_FBTNPropertyCombine = "FBTNPropertyCombine";
            public const string KEY_TBAUXPTYVALUEBATCHSET = "TBAUXPTYVALUEBATCHSET";
        }

        #endregion
    }
    #endregion
}
