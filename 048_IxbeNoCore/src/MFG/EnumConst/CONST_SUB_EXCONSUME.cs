using System;

namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// Every member is a const string, so C# copies its value into each calling assembly at build
    /// time. If a value here changes, every assembly that uses it must be rebuilt, or it keeps the
    /// old text.
    /// </summary>
    public static class CONST_SUB_EXCONSUME
    {
        #region 报表参数的KEY值及CMD命令.

        /// <summary>
        /// This sits outside the nested classes, so code that reads report parameters can use it
        /// without picking a head, entry or menu group.
        /// </summary>
        public const string KEY_FFORMID = "FFORMID";

        /// <summary>
        /// Key names for the bill head. KEY_ constants carry the F-prefixed field key. ORM_
        /// constants carry the same name without the F, for the data-object property.
        /// </summary>
        public static class CONST_FBillHead
        {
            /// <summary>
            /// This entity key keeps the F prefix. ENTITY_ORM_BillHead drops it, so pass each one
            /// only where its own naming style is expected.
            /// </summary>
            public const string ENTITY_FBillHead = "FBillHead";
            public const string ENTITY_ORM_BillHead = "BillHead";
            /// <summary>
            /// This is the physical table behind the head. Renaming it here changes only this text,
            /// not the table.
            /// </summary>
            public const string ENTITY_TABLE_T_SUB_EXCONSUME = "T_SUB_EXCONSUME";
            /// <summary>
            /// The head primary key has no ORM_ partner in this class.
            /// </summary>
            public const string KEY_FID = "FID";
            /// <summary>
            /// FBillNo
            /// 单据编号
            /// text
            /// </summary>
            public const string KEY_FBillNo = "FBillNo";
            /// <summary>
            /// The property name is the field key with the leading F removed, for example FBillNo
            /// to BillNo. Most pairs below follow the same rule.
            /// </summary>
            public const string ORM_BillNo = "BillNo";

            /// <summary>
            /// FDocumentStatus
            /// 单据状态
            /// combo
            /// Enumeration.SubBillStatus.SubBillStatusEnum
            /// Enum
            /// 关闭 = F
            /// 创建 = Z
            /// 审核中 =C
            /// 已审核 =B
            /// 重新审核 =D
            /// </summary> 
            public const string KEY_FDocumentStatus = "FDocumentStatus";
            /// <summary>
            /// The status values listed above (Z, B, C, D, F) are single letters, so compare this
            /// property against those letters, not against the Chinese captions.
            /// </summary>
            public const string ORM_DocumentStatus = "DocumentStatus";

            /// <summary>
            /// FSupplierId
            /// 供应商
            /// ValueMapper
            /// BD_Supplier
            /// </summary>
            public const string KEY_FSupplierId = "FSupplierId";
            /// <summary>
            /// A base-data field has two property names. The plain name holds the referenced
            /// object, and the _Id suffix holds its key.
            /// </summary>
            public const string ORM_SupplierId = "SupplierId";
            /// <summary>
            /// This pairing is used for every reference field in this file: ORM_X holds the object
            /// and ORM_X_Id holds the key.
            /// </summary>
            public const string ORM_SupplierId_Id = "SupplierId_Id";

            /// <summary>
            /// @岗位(已弃用)
            /// 
            /// FStockerId 
            /// 保管员
            /// ValueMapper
            /// SAL_Stocker
            /// Refer
            /// BD_Stock
            /// Key.Equals("FSTOCKERID")
            /// Data
            /// </summary> 
            public const string KEY_FSTOCKERID = "FSTOCKERID";
            /// <summary>
            /// Unlike its neighbours, this key and its property are all upper case. The doc comment
            /// above marks the field as no longer used.
            /// </summary>
            public const string ORM_STOCKERID = "STOCKERID";
            /// <summary>
            /// This follows the upper-case form of ORM_STOCKERID, so the names differ from the
            /// mixed-case pattern.
            /// </summary>
            public const string ORM_STOCKERID_Id = "STOCKERID_Id";

            /// <summary>
            /// FDescription
            /// 备注
            /// text
            /// </summary>
            public const string KEY_FDescription = "FDescription";
            /// <summary>
            /// This is a plain text field, so it has no _Id partner.
            /// </summary>
            public const string ORM_Description = "Description";

            /// <summary>
            /// FCreatorId
            /// 制单人
            /// ValueMapper
            /// BOS_Users
            /// </summary>
            public const string KEY_FCreatorId = "FCreatorId";
            /// <summary>
            /// This user reference follows the object and _Id pair.
            /// </summary>
            public const string ORM_CreatorId = "CreatorId";
            /// <summary>
            /// This holds the key of the user who created the bill.
            /// </summary>
            public const string ORM_CreatorId_Id = "CreatorId_Id";

            /// <summary>
            /// FCreateDate
            /// 制单日期
            /// DateTime
            /// </summary>
            public const string KEY_FCreateDate = "FCreateDate";
            /// <summary>
            /// Date fields have no _Id partner.
            /// </summary>
            public const string ORM_CreateDate = "CreateDate";

            /// <summary>
            /// FModifyDate
            /// 修改日期
            /// DateTime
            /// </summary>
            public const string KEY_FModifyDate = "FModifyDate";
            /// <summary>
            /// This is the date of the last change, separate from the create date.
            /// </summary>
            public const string ORM_ModifyDate = "ModifyDate";

            /// <summary>
            /// FApproverId
            /// 审核人
            /// ValueMapper
            /// BOS_Users
            /// </summary>
            public const string KEY_FApproverId = "FApproverId";
            /// <summary>
            /// The approver reference is paired the same way as the creator.
            /// </summary>
            public const string ORM_ApproverId = "ApproverId";
            /// <summary>
            /// This holds the key of the approving user.
            /// </summary>
            public const string ORM_ApproverId_Id = "ApproverId_Id";

            /// <summary>
            /// FModifierId
            /// 修改人
            /// ValueMapper
            /// BOS_Users
            /// 
            /// Key.Equals("FMODIFIERID")
            /// Data
            /// </summary>
            public const string KEY_FModifierId = "FModifierId";
            /// <summary>
            /// The modifier reference follows the object and _Id pair.
            /// </summary>
            public const string ORM_ModifierId = "ModifierId";
            /// <summary>
            /// This holds the key of the modifying user.
            /// </summary>
            public const string ORM_ModifierId_Id = "ModifierId_Id";

            /// <summary>
            /// FApproveDate
            /// 审核日期
            /// DateTime
            /// </summary>
            public const string KEY_FApproveDate = "FApproveDate";
            /// <summary>
            /// This is the approval date, stored with no _Id partner.
            /// </summary>
            public const string ORM_ApproveDate = "ApproveDate";

            /// <summary>
            /// FCanceler
            /// 作废人
            /// ValueMapper
            /// BOS_Users
            /// </summary>
            public const string KEY_FCanceler = "FCanceler";
            /// <summary>
            /// The key is mixed case (FCanceler) but the property names are upper case, so these
            /// two cannot be made by stripping the F from the key.
            /// </summary>
            public const string ORM_CANCELER = "CANCELER";
            /// <summary>
            /// This follows the upper-case CANCELER form.
            /// </summary>
            public const string ORM_CANCELER_Id = "CANCELER_Id";

            /// <summary>
            /// FCancelDate
            /// 作废日期
            /// DateTime
            /// </summary>
            public const string KEY_FCancelDate = "FCancelDate";
            /// <summary>
            /// This is the cancellation date.
            /// </summary>
            public const string ORM_CancelDate = "CancelDate";

            /// <summary>
            /// FCancelStatus
            /// 作废状态
            /// combo
            /// Enumeration.Base.CancelStatus
            /// Enum
            /// </summary>
            public const string KEY_FCancelStatus = "FCancelStatus";
            /// <summary>
            /// This is the cancel status, a combo field with no _Id partner.
            /// </summary>
            public const string ORM_CancelStatus = "CancelStatus";

            /// <summary>
            /// FBillType
            /// 单据类型
            /// ValueMapper
            /// BOS_BillType
            /// 
            /// Key.Equals("FBILLTYPEID")
            /// Data
            /// </summary>
            public const string KEY_FBillType = "FBillType";
            /// <summary>
            /// The key is FBillType, while the doc comment above mentions FBILLTYPEID. Use the
            /// value held in this constant.
            /// </summary>
            public const string ORM_BillType = "BillType";
            /// <summary>
            /// This holds the key of the bill type.
            /// </summary>
            public const string ORM_BillType_Id = "BillType_Id";

            /// <summary>
            /// FDate
            /// 退料日期
            /// DateTime
            /// </summary>
            public const string KEY_FDate = "FDate";
            /// <summary>
            /// FDate here is the return date of the bill, not the create date.
            /// </summary>
            public const string ORM_Date = "Date";

            /// <summary>
            /// FSubOrgId
            /// 核算组织
            /// ValueMapper
            /// ORG_Organizations
            /// 
            /// Refer
            /// BD_Users
            /// Key.Equals(""SUBORGID") ||Key.Equals("SUBORGID
            /// </summary>
            public const string KEY_FSubOrgId = "FSubOrgId";
            /// <summary>
            /// This is the accounting organisation, paired as object and _Id.
            /// </summary>
            public const string ORM_SubOrgId = "SubOrgId";
            /// <summary>
            /// This holds the key of the accounting organisation.
            /// </summary>
            public const string ORM_SubOrgId_Id = "SubOrgId_Id";

            /// <summary>
            /// FPurOrgId
            /// 采购组织
            /// ValueMapper
            /// ORG_Organizations
            /// </summary>
            public const string KEY_FPurOrgId = "FPurOrgId";
            /// <summary>
            /// This is the purchasing organisation.
            /// </summary>
            public const string ORM_PurOrgId = "PurOrgId";
            /// <summary>
            /// This holds the key of the purchasing organisation.
            /// </summary>
            public const string ORM_PurOrgId_Id = "PurOrgId_Id";

            /// <summary>
            /// FStockOrgId
            /// 发料组织
            /// ValueMapper
            /// ORG_Organizations
            /// </summary>
            public const string KEY_FStockOrgId = "FStockOrgId";
            /// <summary>
            /// This is the issuing stock organisation.
            /// </summary>
            public const string ORM_StockOrgId = "StockOrgId";
            /// <summary>
            /// This holds the key of the issuing organisation.
            /// </summary>
            public const string ORM_StockOrgId_Id = "StockOrgId_Id";

            /// <summary>
            /// FPICKERID
            /// 领料人
            /// ValueMapper
            /// HR_EMPINFO
            /// 
            /// Refer
            /// BD_Users
            /// Key.Equals(""MRPPLANERID") ||Key.Equals("PLANERID") ||Key.Equals("WORKERID") ||Key.Equals("BARCODEERID") ||Key.Equals("REVIEWERID") ||Key.Equals("APPLIERID") ||Key.Equals("BUYERID") ||Key.Equals("INSPECTORID") ||Key.Equals("FStarter") ||Key.Equals("FStartDAPPLIERIDDId") ||Key.Equals("DAPPLIERIDId") ||Key.Equals("DAPPLIERIDStarter") ||Key.Equals("DAPPLIERID") ||Key.Equals("ZAPPLIERIDId") ||Key.Equals("ZAPPLIERID") ||Key.Equals("ZAPPLIERIDStarter") ||Key.Equals("EAPPLIERIDId") ||Key.Equals("EAPPLIERID") ||Key.Equals("EAPPLIERIDStarter") ||Key.Equals("STRUCK_QTY_UINTPLAINERID") ||Key.Equals("MRPUsePlanerId") ||Key.Equals("BAR_CODER") ||Key.Equals("MPSPLANERID") ||Key.Equals("UPDATERId") ||Key.Equals("UPDATER") ||Key.Equals("PICKERID") ||Key.Equals("SALESMANID
            /// </summary>
            public const string KEY_FPICKERID = "FPICKERID";
            /// <summary>
            /// Like STOCKERID, the picker key and its properties are upper case.
            /// </summary>
            public const string ORM_PICKERID = "PICKERID";
            /// <summary>
            /// This holds the key of the picker.
            /// </summary>
            public const string ORM_PICKERID_Id = "PICKERID_Id";

            /// <summary>
            /// FCurrId
            /// 币别
            /// text
            /// Refer
            /// BD_Currency
            /// Key.Equals("FCURRENCYID")
            /// Data
            /// 1 = CNY
            /// 0 = Unknown
            /// </summary>
            public const string KEY_FCurrId = "FCurrId";
            /// <summary>
            /// This is the currency reference. The doc comment above calls the control text, but it
            /// still has an _Id partner.
            /// </summary>
            public const string ORM_CurrId = "CurrId";
            /// <summary>
            /// This holds the key of the currency.
            /// </summary>
            public const string ORM_CurrId_Id = "CurrId_Id";
            /// <summary>
            /// FScanBox
            /// 扫码装箱
            /// CheckBox
            /// </summary>
            public const string KEY_FScanBox = "FScanBox";
            /// <summary>
            /// Unlike the other ORM_ names, this one keeps the F prefix and equals the field key.
            /// </summary>
            public const string ORM_FScanBox = "FScanBox";

            /// <summary>
            /// FTranferBizType
            /// 调拨业务类型
            /// ComboMember
            /// Enumeration.ComReceipt.TranferBizType
            /// Enum
            /// OnlyTransfer=LocalOnlyTransfer
            /// SaleOrder=LocalSaleOrder
            /// </summary>
            public const string KEY_FTransferBizType = "FTransferBizType";
            /// <summary>
            /// The caption above reads FTranferBizType, but the value used is FTransferBizType,
            /// spelled with an s.
            /// </summary>
            public const string ORM_TransferBizType = "TransferBizType";
            /// <summary>
            /// This holds the key of the transfer business type.
            /// </summary>
            public const string ORM_TransferBizType_Id = "TransferBizType_Id";

            /// <summary>
            /// FSettlementOrgId
            /// 付方库存组织
            /// ValueMapper
            /// ORG_Organizations
            /// </summary>
            public const string KEY_FSettlementOrgId = "FSettlementOrgId";
            /// <summary>
            /// The settlement organisation is shown as the paying-side stock organisation.
            /// </summary>
            public const string ORM_SettlementOrgId = "SettlementOrgId";
            /// <summary>
            /// This holds the key of the settlement organisation.
            /// </summary>
            public const string ORM_SettlementOrgId_Id = "SettlementOrgId_Id";
        }

        #region 操作控件KEY值
        /// <summary>
        /// Keys of layout controls such as panels, tabs, group boxes and toolbars. These are not
        /// data fields, so none of them has an ORM_ partner.
        /// </summary>
        public static class CONST_FControl
        {
            /// <summary>
            /// _Bill
            /// 单据布局
            /// panelap
            /// 
            /// </summary>
            public const string KEY__Bill = "_Bill";
            /// <summary>
            /// FWaterMark
            /// 水印
            /// image
            /// 
            /// </summary>
            public const string KEY_FWaterMark = "FWaterMark";
            /// <summary>
            /// FTab
            /// FTab
            /// tab
            /// 
            /// </summary>
            public const string KEY_FTab = "FTab";
            /// <summary>
            /// FTab_P0
            /// 基本
            /// tabpage
            /// 
            /// </summary>
            public const string KEY_FTab_P0 = "FTab_P0";
            /// <summary>
            /// FTab1
            /// FTab1
            /// tab
            /// 
            /// </summary>
            public const string KEY_FTab1 = "FTab1";
            /// <summary>
            /// FTab1_P0
            /// 基本
            /// tabpage
            /// 
            /// </summary>
            public const string KEY_FTab1_P0 = "FTab1_P0";
            /// <summary>
            /// FTab1_P1
            /// 流水日志
            /// tabpage
            /// 
            /// </summary>
            public const string KEY_FTab1_P1 = "FTab1_P1";
            /// <summary>
            /// FTab_P
            /// FTab_P
            /// tab
            /// 
            /// </summary>
            public const string KEY_FTab_P = "FTab_P";
            /// <summary>
            /// FTab_P1
            /// 基本
            /// tabpage
            /// 
            /// </summary>
            public const string KEY_FTab_P1 = "FTab_P1";
            /// <summary>
            /// FTab_P2
            /// 序列号
            /// tabpage
            /// 
            /// </summary>
            public const string KEY_FTab_P2 = "FTab_P2";
            /// <summary>
            /// FTab_P3
            /// 流水日志
            /// tabpage
            /// 
            /// </summary>
            public const string KEY_FTab_P3 = "FTab_P3";
            /// <summary>
            /// FGropTitle
            /// FGropTitle
            /// groupbox
            /// 
            /// </summary>
            public const string KEY_FGropTitle = "FGropTitle";
            /// <summary>
            /// FGropTitle1
            /// FGropTitle1
            /// groupbox
            /// 
            /// </summary>
            public const string KEY_FGropTitle1 = "FGropTitle1";
            /// <summary>
            /// FGropTitle2
            /// FGropTitle2
            /// groupbox
            /// 
            /// </summary>
            public const string KEY_FGropTitle2 = "FGropTitle2";
            /// <summary>
            /// FGropTitle4
            /// FGropTitle4
            /// groupbox
            /// 
            /// </summary>
            public const string KEY_FGropTitle4 = "FGropTitle4";
            /// <summary>
            /// Toolbar121
            /// Toolbar121
            /// toolbarap
            /// 
            /// </summary>
            public const string KEY_Toolbar121 = "Toolbar121";
            /// <summary>
            /// Toolbar1211
            /// Toolbar1211
            /// toolbarap
            /// 
            /// </summary>
            public const string KEY_Toolbar1211 = "Toolbar1211";

            /// <summary>
            /// FPanel
            /// 底部操作状态栏
            /// panelap
            /// 
            /// </summary>
            public const string KEY_FPanel = "FPanel";
            /// <summary>
            /// FToolBarSN
            /// 序列号工具栏
            /// toolbarap
            /// 
            /// </summary>
            public const string KEY_FToolBarSN = "FToolBarSN";
        }
        #endregion
        /// <summary>
        /// FEntity
        /// 
        /// entryentity
        /// FBillNo == '_Bill' and FEntryId == '136'
        /// 表体
        /// 
        /// </summary>
        public static class CONST_FEntity
        {
            /// <summary>
            /// Key names for the entry rows, one row per returned material line.
            /// </summary>
            public const string ENTITY_FEntity = "FEntity";
            /// <summary>
            /// This is the property name of the entry collection on the bill object.
            /// </summary>
            public const string ENTITY_ORM_Entity = "Entity";
            /// <summary>
            /// This is the physical table for the entry rows.
            /// </summary>
            public const string ENTITY_TABLE_T_SUB_EXCONSUMEENTRY = "T_SUB_EXCONSUMEENTRY";
            /// <summary>
            /// This is the entry primary key. Link rows and serial rows hang under it.
            /// </summary>
            public const string KEY_FEntryID = "FEntryID";

            /// <summary>
            /// FSeq is the row order number shown to the user. It is not the entry key.
            /// </summary>
            public const string KEY_FSeq = "FSeq";

            /// <summary>
            /// FMaterialId
            /// 物料编码
            /// int
            /// 
            /// Key.Equals("FMATERIALID")
            /// Data
            /// </summary>
            public const string KEY_FMaterialId = "FMaterialId";
            /// <summary>
            /// This is the material reference, paired as object and _Id.
            /// </summary>
            public const string ORM_MaterialId = "MaterialId";
            /// <summary>
            /// This holds the key of the material.
            /// </summary>
            public const string ORM_MaterialId_Id = "MaterialId_Id";

            /// <summary>
            /// FMaterialName
            /// 物料名称
            /// text
            /// 
            /// Key.Equals("FMATERIALNAME")
            /// Data
            /// </summary>
            public const string KEY_FMaterialName = "FMaterialName";
            /// <summary>
            /// The material name is stored as text on the row.
            /// </summary>
            public const string ORM_MaterialName = "MaterialName";

            /// <summary>
            /// FSpecification
            /// 规格型号
            /// text
            /// </summary>
            public const string KEY_FSpecification = "FSpecification";
            /// <summary>
            /// The specification is a text copy with no reference.
            /// </summary>
            public const string ORM_Specification = "Specification";

            /// <summary>
            /// FUnitID
            /// 单位
            /// ValueMapper
            /// BD_UNIT
            /// Key.Equals("FBASEUNITID")
            /// Data
            /// </summary>
            public const string KEY_FUnitID = "FUnitID";
            /// <summary>
            /// The return unit is separate from FStockUnitId and FBaseUnitId, so quantities in
            /// different units must not be mixed.
            /// </summary>
            public const string ORM_UnitID = "UnitID";
            /// <summary>
            /// This holds the key of the return unit.
            /// </summary>
            public const string ORM_UnitID_Id = "UnitID_Id";

            /// <summary>
            /// FConsumeQty
            /// 退料数量
            /// decimal
            /// </summary>
            public const string KEY_FConsumeQty = "FConsumeQty";
            /// <summary>
            /// This quantity is in the unit given by FUnitID. FBaseUnitQty holds the same return in
            /// the base unit.
            /// </summary>
            public const string ORM_ConsumeQty = "ConsumeQty";

            /// <summary>
            /// FLot
            /// 批号
            /// ValueMapper
            /// BD_BATCHMAIN
            /// </summary>
            public const string KEY_FLot = "FLot";
            /// <summary>
            /// This is the lot reference.
            /// </summary>
            public const string ORM_Lot = "Lot";
            /// <summary>
            /// This holds the key of the lot.
            /// </summary>
            public const string ORM_Lot_Id = "Lot_Id";

            /// <summary>
            /// FStockID
            /// 仓库
            /// ValueMapper
            /// BD_STOCK
            /// Key.Equals("FLOCID")
            /// Data
            /// </summary>
            public const string KEY_FStockID = "FStockID";
            /// <summary>
            /// This is the warehouse reference.
            /// </summary>
            public const string ORM_StockID = "StockID";
            /// <summary>
            /// This holds the key of the warehouse.
            /// </summary>
            public const string ORM_StockID_Id = "StockID_Id";

            /// <summary>
            /// FStockLOCID
            /// 仓位
            /// ValueMapper
            /// BD_STOCKLOCATION
            /// </summary>
            public const string KEY_FStockLOCID = "FStockLOCID";
            /// <summary>
            /// This location has no _Id constant.
            /// </summary>
            public const string ORM_StockLOCID = "StockLOCID";

            /// <summary>
            /// FAuxPropID
            /// 辅助属性
            /// int
            /// </summary>
            public const string KEY_FAuxPropID = "FAuxPropID";
            /// <summary>
            /// The auxiliary property is an int field with no _Id constant.
            /// </summary>
            public const string ORM_AuxPropID = "AuxPropID";

            /// <summary>
            /// FExpUnit
            /// 有效期单位
            /// ValueMapper
            /// BD_TIMEUNIT
            /// Ref
            /// BD_TimeUnit
            /// </summary>
            public const string KEY_FExpUnit = "FExpUnit";
            /// <summary>
            /// This is the expiry period unit. It has no _Id constant.
            /// </summary>
            public const string ORM_ExpUnit = "ExpUnit";

            /// <summary>
            /// FExpPeriod
            /// 保质期
            /// int
            /// </summary>
            public const string KEY_FExpPeriod = "FExpPeriod";
            /// <summary>
            /// This is the shelf-life length. Its unit comes from FExpUnit.
            /// </summary>
            public const string ORM_ExpPeriod = "ExpPeriod";

            /// <summary>
            /// FKeeperTypeId
            /// 保管者类型
            /// combo
            /// BASE
            /// Data
            /// </summary>
            public const string KEY_FKeeperTypeId = "FKeeperTypeId";
            /// <summary>
            /// The keeper type decides which base data FKeeperId points to.
            /// </summary>
            public const string ORM_KeeperTypeId = "KeeperTypeId";

            /// <summary>
            /// FKeeperId
            /// 保管者
            /// ValueMapper
            /// BD_Supplier
            /// 
            /// Refer
            /// BD_Stock
            /// Key.Equals("FKEEPERID")
            /// Data
            /// 
            /// Refer
            /// HR_EMPINFO
            /// Key.Equals("FKEEPERID")
            /// Data
            /// </summary>
            public const string KEY_FKeeperId = "FKeeperId";
            /// <summary>
            /// The doc comment above lists several possible referenced objects, so read the keeper
            /// type before resolving this.
            /// </summary>
            public const string ORM_KeeperId = "KeeperId";
            /// <summary>
            /// This holds the key of the keeper.
            /// </summary>
            public const string ORM_KeeperId_Id = "KeeperId_Id";

            /// <summary>
            /// FStockStatusId
            /// 库存状态
            /// ValueMapper
            /// BOS_ASSISTANTDATAENTRY
            /// 
            /// Refer
            /// BD_STOCK
            /// Key.Equals("FSHIPMENTORCONSUMESTYPE") && Table.Equals("BD_MATERIAL")
            /// Data
            /// </summary>
            public const string KEY_FStockStatusId = "FStockStatusId";
            /// <summary>
            /// This is the stock status reference.
            /// </summary>
            public const string ORM_StockStatusId = "StockStatusId";
            /// <summary>
            /// This holds the key of the stock status.
            /// </summary>
            public const string ORM_StockStatusId_Id = "StockStatusId_Id";

            /// <summary>
            /// FProduceDate
            /// 生产日期
            /// DateTime
            /// </summary>
            public const string KEY_FProduceDate = "FProduceDate";
            /// <summary>
            /// This is the production date. It is a separate field from FExpiryDate.
            /// </summary>
            public const string ORM_ProduceDate = "ProduceDate";

            /// <summary>
            /// FExpiryDate
            /// 有效期至
            /// 
            /// Key.Equals("FEXPIRYDATE")
            /// Data
            /// </summary>
            public const string KEY_FExpiryDate = "FExpiryDate";
            /// <summary>
            /// This is the expiry date.
            /// </summary>
            public const string ORM_ExpiryDate = "ExpiryDate";

            /// <summary>
            /// FOwnerTypeId
            /// 货主类型
            /// combo
            /// BD_SupplierTypeSel
            /// BD_CustomerSel
            /// BD_KFOrgSel
            /// BD_DeptSel
            /// BD_OwnerOrg
            /// Data
            /// </summary>
            public const string KEY_FOwnerTypeId = "FOwnerTypeId";
            /// <summary>
            /// The owner type decides which base data FOwnerId refers to.
            /// </summary>
            public const string ORM_OwnerTypeId = "OwnerTypeId";

            /// <summary>
            /// FOwnerId
            /// 货主
            /// ValueMapper
            /// BD_Supplier
            /// </summary>
            public const string KEY_FOwnerId = "FOwnerId";
            /// <summary>
            /// This is the owner reference.
            /// </summary>
            public const string ORM_OwnerId = "OwnerId";
            /// <summary>
            /// This holds the key of the owner.
            /// </summary>
            public const string ORM_OwnerId_Id = "OwnerId_Id";

            /// <summary>
            /// FStockUnitId
            /// 基本单位
            /// int
            /// Key.Equals("FBASEUNITID")
            /// Data
            /// </summary>
            public const string KEY_FStockUnitId = "FStockUnitId";
            /// <summary>
            /// This is the stock unit reference.
            /// </summary>
            public const string ORM_StockUnitId = "StockUnitId";
            /// <summary>
            /// This holds the key of the stock unit.
            /// </summary>
            public const string ORM_StockUnitId_Id = "StockUnitId_Id";

            /// <summary>
            /// FStockActualQty
            /// 实存数量 (基本)
            /// decimal
            /// 
            /// </summary>
            public const string KEY_FStockActualQty = "FStockActualQty";
            /// <summary>
            /// This is the actual stock quantity, distinct from the returned quantity.
            /// </summary>
            public const string ORM_StockActualQty = "StockActualQty";

            /// <summary>
            /// FSecUnitId
            /// 辅助单位
            /// ValueMapper
            /// BD_UNIT
            /// Key.Equals("FUNITID")
            /// Data
            /// </summary>
            public const string KEY_FSecUnitId = "FSecUnitId";
            /// <summary>
            /// The secondary unit goes with FSecActualQty.
            /// </summary>
            public const string ORM_SecUnitId = "SecUnitId";
            /// <summary>
            /// This holds the key of the secondary unit.
            /// </summary>
            public const string ORM_SecUnitId_Id = "SecUnitId_Id";

            /// <summary>
            /// FSecActualQty
            /// 退料数量2
            /// decimal
            /// </summary>
            public const string KEY_FSecActualQty = "FSecActualQty";
            /// <summary>
            /// This quantity is in the secondary unit.
            /// </summary>
            public const string ORM_SecActualQty = "SecActualQty";

            /// <summary>
            /// FBFLowId
            /// 业务流程
            /// ValueMapper
            /// ENG_BUSINESSFLOW
            /// 
            /// Key.Equals("FBFLOWID")
            /// Data
            /// </summary>
            public const string KEY_FBFLowId = "FBFLowId";
            /// <summary>
            /// This is the business flow reference.
            /// </summary>
            public const string ORM_BFLowId = "BFLowId";
            /// <summary>
            /// This holds the key of the business flow.
            /// </summary>
            public const string ORM_BFLowId_Id = "BFLowId_Id";

            /// <summary>
            /// FSInStatus
            /// 状态
            /// combo
            /// FSInStatusEnm
            /// Enum
            /// 预检 = N
            /// 待加工 = A
            /// 加工中 =S
            /// 待质检 =Q
            /// 待入库 =W
            /// 完成 =F
            /// 退回 =K
            /// 维修 =Z
            /// 编辑(维修中) =Y
            /// </summary>
            public const string KEY_FSInStatus = "FSInStatus";
            /// <summary>
            /// The status values are the single letters listed in the comment above.
            /// </summary>
            public const string ORM_SInStatus = "SInStatus";

            /// <summary>
            /// FSNUnitID
            /// 序列号单位
            /// text
            /// </summary>
            public const string KEY_FSNUnitID = "FSNUnitID";
            /// <summary>
            /// This is the serial number unit.
            /// </summary>
            public const string ORM_SNUnitID = "SNUnitID";
            /// <summary>
            /// This holds the key of the serial number unit.
            /// </summary>
            public const string ORM_SNUnitID_Id = "SNUnitID_Id";

            /// <summary>
            /// FSNQty
            /// 序列号数
            /// 
            /// </summary>
            public const string KEY_FSNQty = "FSNQty";
            /// <summary>
            /// This is the serial number count in the serial number unit.
            /// </summary>
            public const string ORM_SNQty = "SNQty";

            /// <summary>
            /// FBaseUnitId
            /// 父物料基本单位
            /// ValueMapper
            /// BD_UNIT
            /// Key.Equals("FBASEUNITID")
            /// Data
            /// </summary>
            public const string KEY_FBaseUnitId = "FBaseUnitId";
            /// <summary>
            /// The doc comment above calls this the parent material base unit.
            /// </summary>
            public const string ORM_BaseUnitId = "BaseUnitId";
            /// <summary>
            /// This holds the key of that base unit.
            /// </summary>
            public const string ORM_BaseUnitId_Id = "BaseUnitId_Id";

            /// <summary>
            /// FBaseUnitQty
            /// 退料数量(基本)
            /// decimal
            /// </summary>
            public const string KEY_FBaseUnitQty = "FBaseUnitQty";
            /// <summary>
            /// This is the returned quantity expressed in the FBaseUnitId unit.
            /// </summary>
            public const string ORM_BaseUnitQty = "BaseUnitQty";

            /// <summary>
            /// FMTONO
            /// 工单号
            /// text
            /// </summary>
            public const string KEY_FMTONO = "FMTONO";
            /// <summary>
            /// The caption above calls this the work order number.
            /// </summary>
            public const string ORM_MTONO = "MTONO";

            /// <summary>
            /// FBaseStockActualQty
            /// 实存数量(基本)
            /// decimal
            /// </summary>
            public const string KEY_FBaseStockActualQty = "FBaseStockActualQty";
            /// <summary>
            /// This is the actual stock quantity in the base unit.
            /// </summary>
            public const string ORM_BaseStockActualQty = "BaseStockActualQty";

            /// <summary>
            /// FBaseSNQty
            /// 序列号数(基本单位)
            /// decimal
            /// </summary>
            public const string KEY_FBaseSNQty = "FBaseSNQty";
            /// <summary>
            /// Here the property name is upper case at the start (BASESNQty), unlike
            /// KEY_FBaseSNQty.
            /// </summary>
            public const string ORM_BASESNQty = "BASESNQty";

            /// <summary>
            /// FStockFlag
            /// 库存状态
            /// combo
            /// InOutStockFlagSelect
            /// Data
            /// 良品 = INSTOCK
            /// 不良品 = OUTTOCK
            /// 已出库 = SENDTOCK
            /// 待入库 =OUTTOBAD
            /// 锁定 =LOCK
            /// 不良已出库= BADSENDTOCK
            /// 不良锁定 =BADLOCK
            /// </summary>
            public const string KEY_FStockFlag = "FStockFlag";
            /// <summary>
            /// The values are the codes listed above, such as INSTOCK, not the captions.
            /// </summary>
            public const string ORM_StockFlag = "StockFlag";

            /// <summary>
            /// FBomId
            /// 物料BOM版本
            /// ValueMapper
            /// ENG_BOM
            /// </summary>
            public const string KEY_FBomId = "FBomId";
            /// <summary>
            /// This is the BOM version reference.
            /// </summary>
            public const string ORM_BomId = "BomId";
            /// <summary>
            /// This holds the key of the BOM version.
            /// </summary>
            public const string ORM_BomId_Id = "BomId_Id";

            /// <summary>
            /// FSrcBillType
            /// 来源单据类型
            /// 
            /// Key.Equals("FSrcBillType")
            /// </summary>
            public const string KEY_FSrcBillType = "FSrcBillType";
            /// <summary>
            /// FSrcBillType, FSrcBillNo, FSrcInterId, FSrcEntrySeq and FSrcEntryId together
            /// describe the source row.
            /// </summary>
            public const string ORM_SrcBillType = "SrcBillType";

            /// <summary>
            /// FSrcBillNO
            /// 来源单据编号
            /// 
            /// Key.Equals("FSrcBillNO")
            /// </summary>
            public const string KEY_FSrcBillNo = "FSrcBillNo";
            /// <summary>
            /// The constant name and value use Src, BillNo, with lower-case o, while the caption
            /// writes FSrcBillNO.
            /// </summary>
            public const string ORM_SrcBillNo = "SrcBillNo";

            /// <summary>
            /// FSrcInterId
            /// 来源单内码
            /// text
            /// Key.Equals("FSrcInterId")
            /// </summary>
            public const string KEY_FSrcInterId = "FSrcInterId";
            /// <summary>
            /// This is the internal code of the source bill.
            /// </summary>
            public const string ORM_SrcInterId = "SrcInterId";

            /// <summary>
            /// FSrcEntrySeq
            /// 来源单据分录号
            /// 
            /// Key.Equals("FSrcEntrySeq") && Seq.Equals("9")
            /// </summary>
            public const string KEY_FSrcEntrySeq = "FSrcEntrySeq";
            /// <summary>
            /// This is the row sequence number on the source bill.
            /// </summary>
            public const string ORM_SrcEntrySeq = "SrcEntrySeq";

            /// <summary>
            /// FSrcEntryId
            /// 来源单据分录内码
            /// 
            /// Key.Equals("FSrcEntryId")
            /// </summary>
            public const string KEY_FSrcEntryId = "FSrcEntryId";
            /// <summary>
            /// This is the internal code of the source entry row.
            /// </summary>
            public const string ORM_SrcEntryId = "SrcEntryId";

            /// <summary>
            /// FPrice
            /// 含税单价
            /// decimal
            /// Key.Equals("FTAXPRICE")
            /// </summary>
            public const string KEY_FPrice = "FPrice";
            /// <summary>
            /// The caption above calls this the tax-inclusive unit price.
            /// </summary>
            public const string ORM_Price = "Price";

            /// <summary>
            /// FAccRecQty
            /// 验收成功数
            /// decimal
            /// </summary>
            public const string KEY_FAccRecQty = "FAccRecQty";
            /// <summary>
            /// This is the count that passed acceptance.
            /// </summary>
            public const string ORM_AccRecQty = "AccRecQty";

            /// <summary>
            /// FMemo
            /// 备注
            /// text
            /// </summary>
            public const string KEY_FMemo = "FMemo";
            /// <summary>
            /// This is the row memo, separate from the head FDescription.
            /// </summary>
            public const string ORM_Memo = "Memo";

            /// <summary>
            /// FAmount
            /// 金额
            /// decimal
            /// 
            /// 
            /// </summary>
            public const string KEY_FAmount = "FAmount";
            /// <summary>
            /// Like ORM_FScanBox, this property name keeps the F prefix.
            /// </summary>
            public const string ORM_FAmount = "FAmount";
        }

        /// <summary>
        /// Keys for the link rows, which tie each entry row to its source row.
        /// </summary>
        public static class CONST_FEntity_Link
        {
            /// <summary>
            /// The KEY_ constants in this class carry the entity name as a prefix, as in
            /// FEntity_Link_FFlowId.
            /// </summary>
            public const string ENTITY_FEntity_Link = "FEntity_Link";
            /// <summary>
            /// This ORM entity name equals the entity key and keeps the F prefix.
            /// </summary>
            public const string ENTITY_ORM_FEntity_Link = "FEntity_Link";
            /// <summary>
            /// This is the physical table for the link rows.
            /// </summary>
            public const string ENTITY_TABLE_T_SUB_EXCONSUMEENTRY_LK = "T_SUB_EXCONSUMEENTRY_LK";
            /// <summary>
            /// This is the link row primary key.
            /// </summary>
            public const string KEY_FLinkId = "FLinkId";

            /// <summary>
            /// FFlowId
            /// 流程组ID
            /// </summary>
            public const string KEY_FEntity_Link_FFlowId = "FEntity_Link_FFlowId";
            /// <summary>
            /// This is the flow group id.
            /// </summary>
            public const string ORM_FlowId = "FlowId";

            /// <summary>
            /// FFlowLineId
            /// BOS线索内码
            /// </summary>
            public const string KEY_FEntity_Link_FFlowLineId = "FEntity_Link_FFlowLineId";
            /// <summary>
            /// This is the flow line internal code.
            /// </summary>
            public const string ORM_FlowLineId = "FlowLineId";

            /// <summary>
            /// FRuleId
            /// 规则ID
            /// </summary>
            public const string KEY_FEntity_Link_FRuleId = "FEntity_Link_FRuleId";
            /// <summary>
            /// This is the conversion rule id.
            /// </summary>
            public const string ORM_RuleId = "RuleId";

            /// <summary>
            /// FSTableId
            /// 源单表
            /// </summary>
            public const string KEY_FEntity_Link_FSTableId = "FEntity_Link_FSTableId";
            /// <summary>
            /// This is the source table id.
            /// </summary>
            public const string ORM_STableId = "STableId";

            /// <summary>
            /// FSTableName
            /// 源单表
            /// </summary>
            public const string KEY_FEntity_Link_FSTableName = "FEntity_Link_FSTableName";
            /// <summary>
            /// This is the source table name.
            /// </summary>
            public const string ORM_STableName = "STableName";

            /// <summary>
            /// FSBillId
            /// 源单ID
            /// </summary>
            public const string KEY_FEntity_Link_FSBillId = "FEntity_Link_FSBillId";
            /// <summary>
            /// This is the source bill id.
            /// </summary>
            public const string ORM_SBillId = "SBillId";

            /// <summary>
            /// FSId
            /// 源单分录ID
            /// </summary>
            public const string KEY_FEntity_Link_FSId = "FEntity_Link_FSId";
            /// <summary>
            /// This is the source entry id.
            /// </summary>
            public const string ORM_SId = "SId";

            /// <summary>
            /// FBaseUnitQtyOld
            /// 基本单位 - 前基数
            /// </summary>
            public const string KEY_FEntity_Link_FBaseUnitQtyOld = "FEntity_Link_FBaseUnitQtyOld";
            /// <summary>
            /// Together with BaseUnitQty below, this holds an old base quantity and a new one for
            /// the same link.
            /// </summary>
            public const string ORM_BaseUnitQtyOld = "BaseUnitQtyOld";

            /// <summary>
            /// FBaseUnitQty
            /// 基本单位 - 数量
            /// </summary>
            public const string KEY_FEntity_Link_FBaseUnitQty = "FEntity_Link_FBaseUnitQty";
            /// <summary>
            /// This property name is the same text as CONST_FEntity.ORM_BaseUnitQty, but it belongs
            /// to a different entity.
            /// </summary>
            public const string ORM_BaseUnitQty = "BaseUnitQty";
        }
        #endregion

        #region 工具条ToolBar

        #region 单据菜单

        /// <summary>
        /// Button keys for the single-bill form toolbar. Several values, such as tbNew and tbPrint,
        /// also appear in CONST_FMenuList, so a handler must also check which form raised the
        /// click.
        /// </summary>
        public static class CONST_FMenuBill
        {
            /// <summary>
            /// ToolBar
            /// 工具栏
            /// combo
            /// 
            /// </summary>
            public const string KEY_ToolBar = "ToolBar";
            /// <summary>
            /// tbClose
            /// 关闭
            /// button
            /// 
            /// </summary>
            public const string KEY_tbClose = "tbClose";
            /// <summary>
            /// tbSplitSave
            /// 保存
            /// splitbutton
            /// 
            /// </summary>
            public const string KEY_tbSplitSave = "tbSplitSave";
            /// <summary>
            /// tbSave
            /// 保存
            /// button
            /// 
            /// </summary>
            public const string KEY_tbSave = "tbSave";
            /// <summary>
            /// tbSaveTemp
            /// 暂存
            /// button
            /// 
            /// </summary>
            public const string KEY_tbSaveTemp = "tbSaveTemp";
            /// <summary>
            /// tbAccessory
            /// 附件
            /// button
            /// 
            /// </summary>
            public const string KEY_tbAccessory = "tbAccessory";
            /// <summary>
            /// tbSplitPrevious
            /// 上一张
            /// splitbutton
            /// 
            /// </summary>
            public const string KEY_tbSplitPrevious = "tbSplitPrevious";
            /// <summary>
            /// tbPrevious
            /// 上一张
            /// button
            /// 
            /// </summary>
            public const string KEY_tbPrevious = "tbPrevious";
            /// <summary>
            /// tbFirst
            /// 第一张
            /// button
            /// 
            /// </summary>
            public const string KEY_tbFirst = "tbFirst";
            /// <summary>
            /// tbSplitNext
            /// 下一张
            /// splitbutton
            /// 
            /// </summary>
            public const string KEY_tbSplitNext = "tbSplitNext";
            /// <summary>
            /// tbNext
            /// 下一张
            /// button
            /// 
            /// </summary>
            public const string KEY_tbNext = "tbNext";
            /// <summary>
            /// tbLast
            /// 最后一张
            /// button
            /// 
            /// </summary>
            public const string KEY_tbLast = "tbLast";
            /// <summary>
            /// tbSNew
            /// 新增
            /// splitbutton
            /// 
            /// </summary>
            public const string KEY_tbSNew = "tbSNew";
            /// <summary>
            /// tbNew
            /// 新增
            /// button
            /// 
            /// </summary>
            public const string KEY_tbNew = "tbNew";
            /// <summary>
            /// tbCopy
            /// 复制
            /// button
            /// 
            /// </summary>
            public const string KEY_tbCopy = "tbCopy";
            /// <summary>
            /// tbWBShare
            /// 网版明细
            /// button
            /// 网版明细
            /// </summary>
            public const string KEY_tbWBShare = "tbWBShare";
            /// <summary>
            /// tbCallList
            /// 列表
            /// button
            /// 
            /// </summary>
            public const string KEY_tbCallList = "tbCallList";
            /// <summary>
            /// tbSplitRelaQuery
            /// 关联查询
            /// splitbutton
            /// 
            /// </summary>
            public const string KEY_tbSplitRelaQuery = "tbSplitRelaQuery";
            /// <summary>
            /// tbSplitBussinessOpt
            /// 业务操作
            /// splitbutton
            /// 
            /// </summary>
            public const string KEY_tbSplitBussinessOpt = "tbSplitBussinessOpt";
            /// <summary>
            /// tbSplitBussinessQuery
            /// 业务查询
            /// splitbutton
            /// 
            /// </summary>
            public const string KEY_tbSplitBussinessQuery = "tbSplitBussinessQuery";
            /// <summary>
            /// tbWorkflowchart
            /// 流程图
            /// button
            /// 
            /// </summary>
            public const string KEY_tbWorkflowchart = "tbWorkflowchart";
            /// <summary>
            /// tbOptionList
            /// 选项
            /// button
            /// 
            /// </summary>
            public const string KEY_tbOptionList = "tbOptionList";
            /// <summary>
            /// tbPrintSet
            /// 打印设置
            /// button
            /// 打印设置
            /// </summary>
            public const string KEY_tbPrintSet = "tbPrintSet";
            /// <summary>
            /// PSeperator_999_5
            /// 分隔符
            /// separator
            /// 
            /// </summary>
            public const string KEY_PSeperator_999_5 = "PSeperator_999_5";
            /// <summary>
            /// tbPrint
            /// 打印
            /// button
            /// 
            /// </summary>
            public const string KEY_tbPrint = "tbPrint";
            /// <summary>
            /// tbPreview
            /// 预览
            /// button
            /// 
            /// </summary>
            public const string KEY_tbPreview = "tbPreview";
            /// <summary>
            /// PSeperator_5
            /// 分隔符
            /// separator
            /// 
            /// </summary>
            public const string KEY_PSeperator_5 = "PSeperator_5";

            /// <summary>
            /// PSeperator_995
            /// 分隔符
            /// separator
            /// 
            /// </summary>
            public const string KEY_PSeperator_995 = "PSeperator_995";

            /// <summary>
            /// tbB_BOS_FileDownLoad
            /// 文件下载
            /// button
            /// 
            /// </summary>
            public const string KEY_tbB_BOS_FileDownLoad = "tbB_BOS_FileDownLoad";
            /// <summary>
            /// tbB_BOS_FileOnLineView
            /// 文件在线查看
            /// button
            /// 
            /// </summary>
            public const string KEY_tbB_BOS_FileOnLineView = "tbB_BOS_FileOnLineView";
            /// <summary>
            /// tbB_BOS_FileOnLinePrint
            /// 文件在线套打
            /// button
            /// 
            /// </summary>
            public const string KEY_tbB_BOS_FileOnLinePrint = "tbB_BOS_FileOnLinePrint";
            /// <summary>
            /// tbB_BOS_NotePrintSetAlluser
            /// 共享设置
            /// button
            /// 
            /// </summary>
            public const string KEY_tbB_BOS_NotePrintSetAlluser = "tbB_BOS_NotePrintSetAlluser";
            /// <summary>
            /// tbSplitSubmit
            /// 提交
            /// splitbutton
            /// 
            /// </summary>
            public const string KEY_tbSplitSubmit = "tbSplitSubmit";
            /// <summary>
            /// tbSplitApprove
            /// 审核
            /// splitbutton
            /// 
            /// </summary>
            public const string KEY_tbSplitApprove = "tbSplitApprove";
            /// <summary>
            /// tbApprove
            /// 审核
            /// button
            /// 
            /// </summary>
            public const string KEY_tbApprove = "tbApprove";
            /// <summary>
            /// tbReject
            /// 反审核
            /// button
            /// 
            /// </summary>
            public const string KEY_tbReject = "tbReject";
            /// <summary>
            /// tbSubmit
            /// 提交
            /// button
            /// 
            /// </summary>
            public const string KEY_tbSubmit = "tbSubmit";
            /// <summary>
            /// tbCancelAssign
            /// 撤销
            /// button
            /// 
            /// </summary>
            public const string KEY_tbCancelAssign = "tbCancelAssign";
            /// <summary>
            /// tbTrackAllFlows
            /// 整单查询
            /// button
            /// 
            /// </summary>
            public const string KEY_tbTrackAllFlows = "tbTrackAllFlows";
            /// <summary>
            /// tbPara
            /// 重填
            /// button
            /// 
            /// </summary>
            public const string KEY_tbPara = "tbPara";
            /// <summary>
            /// Seperator_1
            /// 分割线
            /// seperator
            /// 
            /// </summary>
            public const string KEY_Seperator_1 = "Seperator_1";
            /// <summary>
            /// tbOption
            /// 选项
            /// button
            /// 改单中不支持
            /// </summary>
            public const string KEY_tbOption = "tbOption";
            /// <summary>
            /// PSeperator_999_1
            /// 
            /// separator
            /// 
            /// </summary>
            public const string KEY_PSeperator_999_1 = "PSeperator_999_1";
            /// <summary>
            /// Seperator
            /// 分割线
            /// seperator
            /// 
            /// </summary>
            public const string KEY_Seperator = "Seperator";
            /// <summary>
            /// tbCancel
            /// 作废
            /// button
            /// 已生成下游关联的单据，不允许作废
            /// </summary>
            public const string KEY_tbCancel = "tbCancel";
            /// <summary>
            /// tbTrackUp
            /// 上查
            /// button
            /// 
            /// </summary>
            public const string KEY_tbTrackUp = "tbTrackUp";

            /// <summary>
            /// tbPull
            /// 下推
            /// button
            /// 
            /// </summary>
            public const string KEY_tbPull = "tbPull";
            /// <summary>
            /// tbNew_MFG
            /// 新增
            /// button
            /// 
            /// </summary>
            public const string KEY_tbNew_MFG = "tbNew_MFG";
            /// <summary>
            /// tbTrackDown
            /// 下查
            /// button
            /// 
            /// </summary>
            public const string KEY_tbTrackDown = "tbTrackDown";
            /// <summary>
            /// tbTrack
            /// 跟踪
            /// button
            /// 不可转换。
            /// </summary>
            public const string KEY_tbTrack = "tbTrack";
            /// <summary>
            /// tbPush
            /// 转换
            /// button
            /// 1）需要先选择要转换的对象；
            /// 2）已转换一次的对象，不可再次转换
            /// </summary>
            public const string KEY_tbPush = "tbPush";

            /// <summary>
            /// tbViewSN
            /// 查看序列号
            /// 
            /// </summary>
            public const string KEY_tbViewSN = "tbViewSN";
            /// <summary>
            /// tbViewBizVoucher
            /// 查看单据凭证
            /// 
            /// </summary>
            public const string KEY_tbViewBizVoucher = "tbViewBizVoucher";
            /// <summary>
            /// tbViewGlVoucher
            /// 查看总账凭证
            /// 
            /// </summary>
            public const string KEY_tbViewGlVoucher = "tbViewGlVoucher";
        }
        #endregion

        #region 列表菜单

        /// <summary>
        /// Button keys for the list form toolbar. Equal values in CONST_FMenuBill name a different
        /// button on another form.
        /// </summary>
        public static class CONST_FMenuList
        {
            /// <summary>
            /// ToolBar
            /// 工具栏
            /// combo
            /// 
            /// </summary>
            public const string KEY_ToolBar = "ToolBar";
            /// <summary>
            /// tbCopy
            /// 复制
            /// button
            /// 
            /// </summary>
            public const string KEY_tbCopy = "tbCopy";
            /// <summary>
            /// tbView
            /// 查看
            /// button
            /// 
            /// </summary>
            public const string KEY_tbView = "tbView";
            /// <summary>
            /// tbDelete
            /// 删除
            /// button
            /// 
            /// </summary>
            public const string KEY_tbDelete = "tbDelete";
            /// <summary>
            /// tbFilter
            /// 过滤
            /// combo
            /// 
            /// </summary>
            public const string KEY_tbFilter = "tbFilter";
            /// <summary>
            /// tbRefresh
            /// 刷新
            /// button
            /// 
            /// </summary>
            public const string KEY_tbRefresh = "tbRefresh";

            /// <summary>
            /// tbClose
            /// 关闭
            /// button
            /// 
            /// </summary>
            public const string KEY_tbClose = "tbClose";
            /// <summary>
            /// tbNew
            /// 新增
            /// button
            /// 
            /// </summary>
            public const string KEY_tbNew = "tbNew";
            /// <summary>
            /// tbWBShare
            /// 网版明细
            /// button
            /// 网版明细
            /// </summary>
            public const string KEY_tbWBShare = "tbWBShare";
            /// <summary>
            /// tbSplitInput
            /// 引入
            /// splitbutton
            /// 
            /// </summary>
            public const string KEY_tbSplitInput = "tbSplitInput";

            /// <summary>
            /// tbPrintSet
            /// 打印设置
            /// button
            /// 打印设置
            /// </summary>
            public const string KEY_tbPrintSet = "tbPrintSet";

            /// <summary>
            /// tbSplitButton_1
            /// 输出
            /// splitbutton
            /// 
            /// </summary>
            public const string KEY_tbSplitButton_1 = "tbSplitButton_1";
            /// <summary>
            /// tbOutput
            /// 输出
            /// button
            /// msg
            /// 打开打印界面
            /// </summary>
            public const string KEY_tbOutput = "tbOutput";
            /// <summary>
            /// tbSNew
            /// 新增
            /// button
            /// 
            /// </summary>
            public const string KEY_tbSNew = "tbSNew";
            /// <summary>
            /// tbReturn
            /// 返回
            /// button
            /// 
            /// </summary>
            public const string KEY_tbReturn = "tbReturn";
            /// <summary>
            /// tbInputOutput
            /// 输入输出
            /// button
            /// 
            /// </summary>
            public const string KEY_tbInputOutput = "tbInputOutput";
            /// <summary>
            /// tbSplitRelaQuery
            /// 关联查询
            /// splitbutton
            /// 
            /// </summary>
            public const string KEY_tbSplitRelaQuery = "tbSplitRelaQuery";
            /// <summary>
            /// tbSplitBussinessOpt
            /// 业务操作
            /// splitbutton
            /// 
            /// </summary>
            public const string KEY_tbSplitBussinessOpt = "tbSplitBussinessOpt";
            /// <summary>
            /// tbSplitBussinessQuery
            /// 业务查询
            /// splitbutton
            /// 
            /// </summary>
            public const string KEY_tbSplitBussinessQuery = "tbSplitBussinessQuery";
            /// <summary>
            /// tbOutputBillList
            /// 输出单据列表
            /// button
            /// 
            /// </summary>
            public const string KEY_tbOutputBillList = "tbOutputBillList";
            /// <summary>
            /// tbWorkFlowChart
            /// 流程图
            /// button
            /// 
            /// </summary>
            public const string KEY_tbWorkFlowChart = "tbWorkFlowChart";
            /// <summary>
            /// tbOutputData
            /// 输出数据
            /// button
            /// 
            /// </summary>
            public const string KEY_tbOutputData = "tbOutputData";
            /// <summary>
            /// tbInput
            /// 引入
            /// button
            /// 
            /// </summary>
            public const string KEY_tbInput = "tbInput";
            /// <summary>
            /// tbInputTemplate
            /// 引入模板
            /// button
            /// 
            /// </summary>
            public const string KEY_tbInputTemplate = "tbInputTemplate";
            /// <summary>
            /// tbOptionLists
            /// 选项
            /// menu
            /// 
            /// </summary>
            public const string KEY_tbOptionLists = "tbOptionLists";
            /// <summary>
            /// tbPrintAll
            /// 打印全部
            /// button
            /// 
            /// </summary>
            public const string KEY_tbPrintAll = "tbPrintAll";
            /// <summary>
            /// tbPrintSelectId
            /// 打印选中
            /// button
            /// 
            /// </summary>
            public const string KEY_tbPrintSelectId = "tbPrintSelectId";
            /// <summary>
            /// tbPreviewAll
            /// 预览
            /// button
            /// 
            /// </summary>
            public const string KEY_tbPreviewAll = "tbPreviewAll";
            /// <summary>
            /// tbPriviewSelected
            /// 预览选择
            /// button
            /// 
            /// </summary>
            public const string KEY_tbPriviewSelected = "tbPriviewSelected";
            /// <summary>
            /// tbMergeAll
            /// 合并打印全部
            /// button
            /// 
            /// </summary>
            public const string KEY_tbMergeAll = "tbMergeAll";
            /// <summary>
            /// tbMergeSelected
            /// 合并打印选中
            /// button
            /// 
            /// </summary>
            public const string KEY_tbMergeSelected = "tbMergeSelected";
            /// <summary>
            /// tbMergePreviewAll
            /// 合并预览全部
            /// button
            /// 
            /// </summary>
            public const string KEY_tbMergePreviewAll = "tbMergePreviewAll";
            /// <summary>
            /// tbMergePreviewSelect
            /// 合并预览选中
            /// button
            /// 
            /// </summary>
            public const string KEY_tbMergePreviewSelect = "tbMergePreviewSelect";
            /// <summary>
            /// tbAttachMent
            /// 附件管理
            /// button
            /// 
            /// </summary>
            public const string KEY_tbAttachMent = "tbAttachMent";
            /// <summary>
            /// tbPrint
            /// 打印
            /// button
            /// 
            /// </summary>
            public const string KEY_tbPrint = "tbPrint";
            /// <summary>
            /// tbPreview
            /// 预览
            /// button
            /// 
            /// </summary>
            public const string KEY_tbPreview = "tbPreview";
            /// <summary>
            /// PLSeperator_999_8
            /// 分隔符
            /// separator
            /// 
            /// </summary>
            public const string KEY_PLSeperator_999_8 = "PLSeperator_999_8";
            /// <summary>
            /// PLSeperator_999_5
            /// 分隔符
            /// separator
            /// 
            /// </summary>
            public const string KEY_PLSeperator_999_5 = "PLSeperator_999_5";
            /// <summary>
            /// PLSeperator_3
            /// 分隔符
            /// separator
            /// 
            /// </summary>
            public const string KEY_PLSeperator_3 = "PLSeperator_3";
            /// <summary>
            /// PLSeperator_10
            /// 分隔符
            /// separator
            /// 
            /// </summary>
            public const string KEY_PLSeperator_10 = "PLSeperator_10";
            /// <summary>
            /// PLSeperator_998
            /// 分隔符
            /// separator
            /// 
            /// </summary>
            public const string KEY_PLSeperator_998 = "PLSeperator_998";
            /// <summary>
            /// tbExportSetting
            /// 导出设置
            /// button
            /// 导出列表数据时选择导出的字段
            /// </summary>
            public const string KEY_tbExportSetting = "tbExportSetting";
            /// <summary>
            /// tbPrintExport
            /// Excel打印导出
            /// button
            /// Excel打印导出
            /// </summary>
            public const string KEY_tbPrintExport = "tbPrintExport";
            /// <summary>
            /// tbSplitButton_AddToDataCollection
            /// 新建数据集
            /// splitbutton
            /// 新建数据集
            /// </summary>
            public const string KEY_tbSplitButton_AddToDataCollection = "tbSplitButton_AddToDataCollection";
            /// <summary>
            /// tbButton_AddToDataCollection
            /// 添加到数据集
            /// button
            /// 添加到数据集
            /// </summary>
            public const string KEY_tbButton_AddToDataCollection = "tbButton_AddToDataCollection";
            /// <summary>
            /// tbButton_OpenDataCollection
            /// 打开数据集
            /// button
            /// 打开数据集
            /// </summary>
            public const string KEY_tbButton_OpenDataCollection = "tbButton_OpenDataCollection";
            /// <summary>
            /// tbButton_CloseReturnDatas
            /// 单据内乘单
            /// button
            /// 单据内乘单
            /// </summary>
            public const string KEY_tbButton_CloseReturnDatas = "tbButton_CloseReturnDatas";
            /// <summary>
            /// tbButton_ReturnAndClearDatas
            /// 关闭并返回清除数据
            /// button
            /// 关闭并返回清除数据
            /// </summary>
            public const string KEY_tbButton_ReturnAndClearDatas = "tbButton_ReturnAndClearDatas";

            /// <summary>
            /// tbPrintSelectedQuick
            /// 打印选中【快】
            /// button
            /// 
            /// </summary>
            public const string KEY_tbPrintSelectedQuick = "tbPrintSelectedQuick";
            /// <summary>
            /// tbPrintAllQuick
            /// 打印全部【快】
            /// button
            /// 
            /// </summary>
            public const string KEY_tbPrintAllQuick = "tbPrintAllQuick";
            /// <summary>
            /// tbSplitSubmit
            /// 提交
            /// splitbutton
            /// 
            /// </summary>
            public const string KEY_tbSplitSubmit = "tbSplitSubmit";
            /// <summary>
            /// tbSplitApprove
            /// 审核
            /// splitbutton
            /// 
            /// </summary>
            public const string KEY_tbSplitApprove = "tbSplitApprove";
            /// <summary>
            /// tbApprove
            /// 审核
            /// button
            /// 
            /// </summary>
            public const string KEY_tbApprove = "tbApprove";
            /// <summary>
            /// tbReject
            /// 反审核
            /// button
            /// 
            /// </summary>
            public const string KEY_tbReject = "tbReject";
            /// <summary>
            /// tbSubmit
            /// 提交
            /// button
            /// 
            /// </summary>
            public const string KEY_tbSubmit = "tbSubmit";
            /// <summary>
            /// tbCancelAssign
            /// 撤销
            /// button
            /// 
            /// </summary>
            public const string KEY_tbCancelAssign = "tbCancelAssign";
            /// <summary>
            /// tbTrackAllFlows
            /// 整单查询
            /// button
            /// 
            /// </summary>
            public const string KEY_tbTrackAllFlows = "tbTrackAllFlows";

            /// <summary>
            /// Seperator
            /// 分割线
            /// seperator
            /// 
            /// </summary>
            public const string KEY_Seperator = "Seperator";
            /// <summary>
            /// tbPara
            /// 参数
            /// button
            /// 
            /// </summary>
            public const string KEY_tbPara = "tbPara";
            /// <summary>
            /// tbBillClose
            /// 关闭单据
            /// button
            /// 
            /// </summary>
            public const string KEY_tbBillClose = "tbBillClose";
            /// <summary>
            /// tbUnBillClose
            /// 开启单据
            /// button
            /// 
            /// </summary>
            public const string KEY_tbUnBillClose = "tbUnBillClose";
            /// <summary>
            /// tbTrack
            /// 跟踪
            /// button
            /// 系统权限不支持
            /// </summary>
            public const string KEY_tbTrack = "tbTrack";
            /// <summary>
            /// Seperator_3
            /// 
            /// seperator
            /// 
            /// </summary>
            public const string KEY_Seperator_3 = "Seperator_3";
            /// <summary>
            /// tbNew_MFG
            /// 新增
            /// button
            /// 
            /// </summary>
            public const string KEY_tbNew_MFG = "tbNew_MFG";
            /// <summary>
            /// tbTrackUp
            /// 上查
            /// button
            /// 上查
            /// </summary>
            public const string KEY_tbTrackUp = "tbTrackUp";
            /// <summary>
            /// tbTrackDown
            /// 下查
            /// button
            /// 下查
            /// </summary>
            public const string KEY_tbTrackDown = "tbTrackDown";
            /// <summary>
            /// tbPush
            /// 下推
            /// button
            /// 下推
            /// </summary>
            public const string KEY_tbPush = "tbPush";
            /// <summary>
            /// tbShowFlowChart
            /// 工作流查看
            /// button
            /// 工作流查看
            /// </summary>
            public const string KEY_tbShowFlowChart = "tbShowFlowChart";
            /// <summary>
            /// tbButton_1
            /// 生成序列号
            /// button
            /// 
            /// </summary>
            public const string KEY_tbButton_1 = "tbButton_1";
            /// <summary>
            /// tbButton_2
            /// 终止序列号
            /// button
            /// 
            /// </summary>
            public const string KEY_tbButton_2 = "tbButton_2";
            /// <summary>
            /// tbButton_3
            /// 序列号明细
            /// button
            /// 
            /// </summary>
            public const string KEY_tbButton_3 = "tbButton_3";
            /// <summary>
            /// Seperator_2
            /// 分隔符
            /// seperator
            /// 
            /// </summary>
            public const string KEY_Seperator_2 = "Seperator_2";
            /// <summary>
            /// tbCancel
            /// 作废
            /// button
            /// 已生成下游关联的单据，不允许作废
            /// </summary>
            public const string KEY_tbCancel = "tbCancel";
            /// <summary>
            /// tbButton
            /// 查询存货
            /// button
            /// 
            /// </summary>
            public const string KEY_tbButton = "tbButton";
            /// <summary>
            /// tbButton_4
            /// 终止入库
            /// button
            /// 
            /// </summary>
            public const string KEY_tbButton_4 = "tbButton_4";
            /// <summary>
            /// tbButton_5
            /// 入库明细
            /// button
            /// 
            /// </summary>
            public const string KEY_tbButton_5 = "tbButton_5";
        }

        #endregion

        #endregion

        #region 表体菜单FEntity

        /// <summary>
        /// Button keys for the entry grid toolbar.
        /// </summary>
        public static class CONST_FMenu_FEntity
        {
            /// <summary>
            /// ToolBar
            /// 工具栏
            /// combo
            /// 
            /// </summary>
            public const string KEY_ToolBar = "ToolBar";
            /// <summary>
            /// tbInsertEntry
            /// 插入行
            /// button
            /// 
            /// </summary>
            public const string KEY_tbInsertEntry = "tbInsertEntry";
            /// <summary>
            /// tbDeleteEntry
            /// 删除行
            /// button
            /// 
            /// </summary>
            public const string KEY_tbDeleteEntry = "tbDeleteEntry";
            /// <summary>
            /// tbBatchFill
            /// 批量填充
            /// button
            /// 
            /// </summary>
            public const string KEY_tbBatchFill = "tbBatchFill";
            /// <summary>
            /// tbNewList
            /// 新增
            /// button
            /// 
            /// </summary>
            public const string KEY_tbNewList = "tbNewList";
            /// <summary>
            /// tbNewEntry
            /// 新增行
            /// button
            /// 
            /// </summary>
            public const string KEY_tbNewEntry = "tbNewEntry";
            /// <summary>
            /// tbMoveUp
            /// 上移一行
            /// button
            /// 
            /// </summary>
            public const string KEY_tbMoveUp = "tbMoveUp";
            /// <summary>
            /// tbMoveDown
            /// 下移一行
            /// button
            /// 
            /// </summary>
            public const string KEY_tbMoveDown = "tbMoveDown";
            /// <summary>
            /// tbESplitBussinessQuery
            /// 业务查询
            /// splitbutton
            /// 
            /// </summary>
            public const string KEY_tbESplitBussinessQuery = "tbESplitBussinessQuery";
            /// <summary>
            /// tbQueryStock
            /// 库存查询
            /// button
            /// 
            /// </summary>
            public const string KEY_tbQueryStock = "tbQueryStock";
            /// <summary>
            /// Seperator
            /// 分隔符
            /// seperator
            /// 
            /// </summary>
            public const string KEY_Seperator = "Seperator";
            /// <summary>
            /// tbESplitBussinessOpt
            /// 业务操作
            /// splitbutton
            /// 
            /// </summary>
            public const string KEY_tbESplitBussinessOpt = "tbESplitBussinessOpt";
            /// <summary>
            /// tbCopyEntryRow
            /// 复制行
            /// button
            /// 
            /// </summary>
            public const string KEY_tbCopyEntryRow = "tbCopyEntryRow";
            /// <summary>
            /// tbQueryLot
            /// 查询批次
            /// button
            /// 
            /// </summary>
            public const string KEY_tbQueryLot = "tbQueryLot";
        }
        #endregion

        #region 表体序列号菜单FSerialSubEntity

        /// <summary>
        /// Button keys for the serial number sub-grid toolbar.
        /// </summary>
        public static class CONST_FMenu_FSerialSubEntity
        {
            /// <summary>
            /// ToolBar
            /// 工具栏
            /// combo
            /// 
            /// </summary>
            public const string KEY_ToolBar = "ToolBar";
            /// <summary>
            /// tbNewSN
            /// 新增序列号
            /// 
            /// 
            /// </summary>
            public const string KEY_tbNewSN = "tbNewSN";
            /// <summary>
            /// tbDelSn
            /// 删除序列号
            /// 
            /// 
            /// </summary>
            public const string KEY_tbDelSn = "tbDelSn";
            /// <summary>
            /// tbChoseSN
            /// 选择序列号
            /// 
            /// 
            /// </summary>
            public const string KEY_tbChoseSN = "tbChoseSN";
            /// <summary>
            /// tbBatchSN
            /// 批量生成序列号
            /// 
            /// 
            /// </summary>
            public const string KEY_tbBatchSN = "tbBatchSN";
            /// <summary>
            /// tbViewSNMainFile
            /// 查看序列号卡片
            /// 
            /// 
            /// </summary>
            public const string KEY_tbViewSNMainFile = "tbViewSNMainFile";

        }
        #endregion

        #region 表体序列号FSerialSubEntity

        /// <summary>
        /// Keys for the serial number rows under each entry row.
        /// </summary>
        public static class CONST_FSerialSubEntity
        {
            /// <summary>
            /// This is the serial sub-entity key.
            /// </summary>
            public const string ENTITY_FSerialSubEntity = "FSerialSubEntity";
            /// <summary>
            /// Unlike the other entities, this ORM name is upper case and does not come from the
            /// entity key.
            /// </summary>
            public const string ENTITY_ORM_SUB_EXCONSUMESERIAL = "SUB_EXCONSUMESERIAL";
            /// <summary>
            /// This is the physical table for the serial rows.
            /// </summary>
            public const string ENTITY_TABLE_T_SUB_EXCONSUMESERIAL = "T_SUB_EXCONSUMESERIAL";
            /// <summary>
            /// The serial rows use FDetailID as their key, not FEntryID.
            /// </summary>
            public const string KEY_FDetailID = "FDetailID";
            /// <summary>
            /// This key is upper case, unlike CONST_FEntity.KEY_FSeq.
            /// </summary>
            public const string KEY_FSEQ = "FSEQ";

            /// <summary>
            /// FSerialNo
            /// 序列号编码
            /// 
            /// </summary>
            public const string KEY_FSerialNo = "FSerialNo";
            /// <summary>
            /// This is the serial number text.
            /// </summary>
            public const string ORM_SerialNo = "SerialNo";

            /// <summary>
            /// FSerialId
            /// 序列号ID
            /// 
            /// </summary>
            public const string KEY_FSerialId = "FSerialId";
            /// <summary>
            /// This is the serial number reference.
            /// </summary>
            public const string ORM_SerialId = "SerialId";
            /// <summary>
            /// This holds the key of the serial number.
            /// </summary>
            public const string ORM_SerialId_Id = "SerialId_Id";


            /// <summary>
            /// FSerialNote
            /// 备注
            /// text
            /// </summary>
            public const string KEY_FSerialNote = "FSerialNote";
            /// <summary>
            /// This is the serial row note.
            /// </summary>
            public const string ORM_SerialNote = "SerialNote";

        }
        #endregion
    }
}
