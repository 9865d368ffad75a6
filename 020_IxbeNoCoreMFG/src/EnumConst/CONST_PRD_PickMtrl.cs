/*
 * Defines string constants that name the parts of a bill whose header table is T_PRD_PICKMTRL.
 * They cover field keys and ORM names for the header, entry, link and serial sub-entity, plus
 * control keys and toolbar button keys for the bill, list, entry and serial menus. Every member is
 * a public const string inside a nested static class, so callers read values such as
 * CONST_PRD_PickMtrl.CONST_FEntity.KEY_FMaterialId, and nothing here holds state or runs code. The
 * same member name, and sometimes the same value, appears in more than one nested class, so
 * callers must always name the enclosing class. Because the members are const, the compiler copies
 * each value into the assemblies that use it, so a changed value reaches them only after they are
 * rebuilt.
 */
namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// The outer class is only a container. It has one constant of its own, KEY_FFORMID, and every
    /// other constant sits in a nested class for the section it describes, so a value is reached
    /// through two levels of qualification.
    /// </summary>
    public static class CONST_PRD_PickMtrl
    {
        /// <summary>
        /// Declared on the outer class rather than in a section class, so it is read as
        /// CONST_PRD_PickMtrl.KEY_FFORMID. Its value is entirely upper case, unlike most of the
        /// F-prefixed keys below.
        /// </summary>
        public const string KEY_FFORMID = "FFORMID";
        #region FBillHead 单据头
        /// <summary>
        /// Header section. Most fields come as a pair: a KEY_ constant whose value starts with F,
        /// and an ORM_ constant with the same text minus that F, e.g. KEY_FDate "FDate" with
        /// ORM_Date "Date". Several pairs below break this rule, so always use the constant rather
        /// than deriving one name from the other.
        /// </summary>
        public static class CONST_FBillHead
        {

            /// <summary>
            /// The three ENTITY_ constants name the header three ways: the entity key used with the
            /// KEY_ field keys, the ORM entity name and the database table. The three strings
            /// differ, so one cannot stand in for another.
            /// </summary>
            public const string ENTITY_FBillHead = "FBillHead";
            public const string ENTITY_ORM_BillHead = "BillHead";
            /// <summary>
            /// The entry and link tables extend this value with DATA and DATA_LK, so all three
            /// upper-case table names share the T_PRD_PICKMTRL stem.
            /// </summary>
            public const string ENTITY_TABLE_T_PRD_PICKMTRL = "T_PRD_PICKMTRL";
            /// <summary>
            /// Header id key. Like the other section id keys it has no ORM_ partner; the entry,
            /// link and serial sections use their own id keys FEntryID, FLinkId and FDetailID
            /// instead.
            /// </summary>
            public const string KEY_FID = "FID";
            
            /// <summary>
            /// 领料单编号,制造订单编码
            /// </summary>
            public const string KEY_FBillNo = "FBillNo";
            public const string ORM_BillNo = "BillNo";
            
            /// <summary>
            /// 单据类型
            /// </summary>
            public const string KEY_FBillType = "FBillType";
            public const string ORM_BillType = "BillType";
            /// <summary>
            /// Fields with a companion _Id constant have two ORM names: the plain name and the same
            /// name with _Id appended, here BillType and BillType_Id. Fields such as Date or
            /// DocumentStatus below have only the plain name.
            /// </summary>
            public const string ORM_BillType_Id = "BillType_Id";
            
            /// <summary>
            /// 日期
            /// </summary>
            public const string KEY_FDate = "FDate";
            public const string ORM_Date = "Date";
            
            /// <summary>
            /// 单据状态
            /// </summary>
            public const string KEY_FDocumentStatus = "FDocumentStatus";
            public const string ORM_DocumentStatus = "DocumentStatus";
            
            /// <summary>
            /// 库存组织
            /// </summary>
            public const string KEY_FStockOrgId = "FStockOrgId";
            public const string ORM_StockOrgId = "StockOrgId";
            public const string ORM_StockOrgId_Id = "StockOrgId_Id";
            
            /// <summary>
            /// This header key ends in 0, but its ORM names StockId and StockId_Id carry no 0 and
            /// equal the entry section's ORM_StockId pair. The header and entry stock fields are
            /// therefore told apart only by their keys, FStockId0 and FStockId.
            /// </summary>
            public const string KEY_FStockId0 = "FStockId0";
            public const string ORM_StockId = "StockId";
            public const string ORM_StockId_Id = "StockId_Id";
            
            /// <summary>
            /// 生产组织
            /// </summary>
            public const string KEY_FPrdOrgId = "FPrdOrgId";
            public const string ORM_PrdOrgId = "PrdOrgId";
            public const string ORM_PrdOrgId_Id = "PrdOrgId_Id";
            
            /// <summary>
            /// 生产车间
            /// </summary>
            public const string KEY_FWorkShopId = "FWorkShopId";
            public const string ORM_WorkShopId = "WorkShopId";
            public const string ORM_WorkShopId_Id = "WorkShopId_Id";
            
            /// <summary>
            /// 表头货主类型
            /// </summary>
            public const string KEY_FOwnerTypeId0 = "FOwnerTypeId0";
            /// <summary>
            /// The header owner-type key also ends in 0, while its ORM value OwnerTypeId equals
            /// CONST_FEntity.ORM_OwnerTypeId. The owner pair below, FOwnerId0 with OwnerId and
            /// OwnerId_Id, matches the entry's owner ORM names in the same way.
            /// </summary>
            public const string ORM_OwnerTypeId = "OwnerTypeId";
            
            /// <summary>
            /// 货主
            /// </summary>
            public const string KEY_FOwnerId0 = "FOwnerId0";
            public const string ORM_OwnerId = "OwnerId";
            public const string ORM_OwnerId_Id = "OwnerId_Id";
            
            /// <summary>
            /// 业务类型
            /// </summary>
            public const string KEY_FTransferBizType = "FTransferBizType";
            public const string ORM_TransferBizType = "TransferBizType";
            public const string ORM_TransferBizType_Id = "TransferBizType_Id";
            
            /// <summary>
            /// 领料人
            /// </summary>
            public const string KEY_FPickerId = "FPickerId";
            public const string ORM_PickerId = "PickerId";
            public const string ORM_PickerId_Id = "PickerId_Id";
            
            /// <summary>
            /// 仓管员
            /// </summary>
            public const string KEY_FSTOCKERID = "FSTOCKERID";
            /// <summary>
            /// This pair breaks the drop-the-F rule: the key and the ORM name both hold FSTOCKERID
            /// in upper case, and the _Id form is FSTOCKERID_Id. Building ORM names by stripping
            /// the leading F would give the wrong string here.
            /// </summary>
            public const string ORM_FSTOCKERID = "FSTOCKERID";
            public const string ORM_FSTOCKERID_Id = "FSTOCKERID_Id";
            
            /// <summary>
            /// 创建人
            /// </summary>
            public const string KEY_FCreatorId = "FCreatorId";
            /// <summary>
            /// Creator, modifier and approver each have both ORM forms, while their date fields
            /// just below have only the plain name.
            /// </summary>
            public const string ORM_CreatorId = "CreatorId";
            public const string ORM_CreatorId_Id = "CreatorId_Id";
            
            /// <summary>
            /// 创建日期
            /// </summary>
            public const string KEY_FCreateDate = "FCreateDate";
            public const string ORM_CreateDate = "CreateDate";
            
            /// <summary>
            /// 修改人
            /// </summary>
            public const string KEY_FModifierId = "FModifierId";
            public const string ORM_ModifierId = "ModifierId";
            public const string ORM_ModifierId_Id = "ModifierId_Id";
            
            /// <summary>
            /// 修改日期
            /// </summary>
            public const string KEY_FModifyDate = "FModifyDate";
            public const string ORM_ModifyDate = "ModifyDate";
            
            /// <summary>
            /// 审核人
            /// </summary>
            public const string KEY_FApproverId = "FApproverId";
            public const string ORM_ApproverId = "ApproverId";
            public const string ORM_ApproverId_Id = "ApproverId_Id";
            
            /// <summary>
            /// 审核日期
            /// </summary>
            public const string KEY_FApproveDate = "FApproveDate";
            public const string ORM_ApproveDate = "ApproveDate";
            
            /// <summary>
            /// 备注
            /// </summary>
            public const string KEY_FDescription = "FDescription";
            public const string ORM_Description = "Description";
            
            /// <summary>
            /// 作废人
            /// </summary>
            public const string KEY_FCanceler = "FCanceler";
            /// <summary>
            /// The ORM names are upper case, CANCELER and CANCELER_Id, while the key is the
            /// mixed-case FCanceler. The ORM value is therefore not the key minus its F, and the
            /// constant names match their values.
            /// </summary>
            public const string ORM_CANCELER = "CANCELER";
            public const string ORM_CANCELER_Id = "CANCELER_Id";
            
            /// <summary>
            /// 作废日期
            /// </summary>
            public const string KEY_FCancelDate = "FCancelDate";
            public const string ORM_CancelDate = "CancelDate";
            
            /// <summary>
            /// 作废状态
            /// </summary>
            public const string KEY_FCancelStatus = "FCancelStatus";
            /// <summary>
            /// Cancel status and the cancel date above carry only plain ORM names.
            /// </summary>
            public const string ORM_CancelStatus = "CancelStatus";
            
            /// <summary>
            /// 币别
            /// </summary>
            public const string KEY_FCurrId = "FCurrId";
            /// <summary>
            /// Currency has both ORM forms, CurrId and CurrId_Id.
            /// </summary>
            public const string ORM_CurrId = "CurrId";
            public const string ORM_CurrId_Id = "CurrId_Id";
            
            /// <summary>
            /// 跨组领料
            /// </summary>
            public const string KEY_FIsCrossTrade = "FIsCrossTrade";
            public const string ORM_IsCrossTrade = "IsCrossTrade";
            
            /// <summary>
            /// VMI业务
            /// </summary>
            public const string KEY_FVmiBusiness = "FVmiBusiness";
            /// <summary>
            /// The ORM value keeps the F prefix here too: both constants equal FVmiBusiness. The
            /// entry section has a separate key, FEntryVmiBusiness, whose ORM name EntryVmiBusiness
            /// does drop the F.
            /// </summary>
            public const string ORM_FVmiBusiness = "FVmiBusiness";
            
            /// <summary>
            /// The source-type key has no summary. It pairs with SourceType by the drop-the-F rule,
            /// and no _Id variant is defined for it.
            /// </summary>
            public const string KEY_FSourceType = "FSourceType";
            public const string ORM_SourceType = "SourceType";
            
            /// <summary>
            /// 是否包含货主类型
            /// </summary>
            public const string KEY_FIsOwnerTInclOrg = "FIsOwnerTInclOrg";
            public const string ORM_IsOwnerTInclOrg = "IsOwnerTInclOrg";
            
            /// <summary>
            /// 盘点截止日期
            /// </summary>
            public const string KEY_FInventoryDate = "FInventoryDate";
            /// <summary>
            /// The inventory date is the header's only Inventory constant; the inventory quantities
            /// sit in the entry section.
            /// </summary>
            public const string ORM_InventoryDate = "InventoryDate";
        }
        #endregion
        
        #region FControl 控件集合
        /// <summary>
        /// Keys of layout controls: tabs and tab pages, group titles, toolbars, a split container
        /// and a panel. They have no ORM_ partners and no ENTITY_ names, and their values keep the
        /// spellings shown, such as Grop and Splite.
        /// </summary>
        public static class CONST_FControl
        {
            /// <summary>
            /// The only key in this class that starts with an underscore instead of F; its value is
            /// _Bill.
            /// </summary>
            public const string KEY__Bill = "_Bill";
            public const string KEY_FWaterMark = "FWaterMark";
            public const string KEY_FTab = "FTab";
            public const string KEY_FTab_P0 = "FTab_P0";
            public const string KEY_FTab1 = "FTab1";
            public const string KEY_FTab1_P0 = "FTab1_P0";
            public const string KEY_FTab1_P1 = "FTab1_P1";
            /// <summary>
            /// FTab_P and FTab_P1 are declared after FTab1's pages, apart from FTab_P0. The order
            /// of const declarations does not affect their values, so these lines can be regrouped
            /// without any effect.
            /// </summary>
            public const string KEY_FTab_P = "FTab_P";
            public const string KEY_FTab_P1 = "FTab_P1";
            public const string KEY_FGropTitle = "FGropTitle";
            public const string KEY_FGropTitle1 = "FGropTitle1";
            public const string KEY_FGropTitle2 = "FGropTitle2";
            public const string KEY_FGropTitle3 = "FGropTitle3";
            /// <summary>
            /// Toolbar1 and Toolbar have no F prefix. Toolbar differs only in letter case from the
            /// menu classes' KEY_ToolBar value ToolBar, so an ordinal string comparison treats them
            /// as different keys.
            /// </summary>
            public const string KEY_Toolbar1 = "Toolbar1";
            public const string KEY_Toolbar = "Toolbar";
            public const string KEY_FGropTitle4 = "FGropTitle4";
            public const string KEY_FGropTitle5 = "FGropTitle5";
            public const string KEY_FGropTitle6 = "FGropTitle6";
            public const string KEY_FGropTitle8 = "FGropTitle8";
            public const string KEY_FSpliteContainer = "FSpliteContainer";
            public const string KEY_FTab_SN = "FTab_SN";
            public const string KEY_FToolbarSN = "FToolbarSN";
            public const string KEY_FPanel = "FPanel";
        }
        #endregion
        #region FEntity 表单普通分录
        /// <summary>
        /// Entry section, with table T_PRD_PICKMTRLDATA. Its KEY_/ORM_ pairs follow the header's
        /// drop-the-F rule, apart from the exceptions noted below. Several ORM values here equal
        /// header ORM values, so the key is what separates an entry field from a header field.
        /// </summary>
        public static class CONST_FEntity
        {
            public const string ENTITY_FEntity = "FEntity";
            public const string ENTITY_ORM_Entity = "Entity";
            public const string ENTITY_TABLE_T_PRD_PICKMTRLDATA = "T_PRD_PICKMTRLDATA";
            /// <summary>
            /// The entry id and sequence keys have no ORM_ partners. The serial sub-entity spells
            /// its sequence key FSEQ in upper case, which is a different string from FSeq under
            /// ordinal comparison.
            /// </summary>
            public const string KEY_FEntryID = "FEntryID";
            public const string KEY_FSeq = "FSeq";
            
            /// <summary>
            /// 父项物料编码
            /// </summary>
            public const string KEY_FParentMaterialId = "FParentMaterialId";
            public const string ORM_ParentMaterialId = "ParentMaterialId";
            public const string ORM_ParentMaterialId_Id = "ParentMaterialId_Id";
            
            /// <summary>
            /// 实发数量(基本)
            /// </summary>
            public const string KEY_FBaseStockActualQty = "FBaseStockActualQty";
            /// <summary>
            /// The summaries on FBaseStockActualQty and on FBaseActualQty further down give the
            /// same description. They are still different keys with different ORM names,
            /// BaseStockActualQty and BaseActualQty, so choose by key value, not by description.
            /// </summary>
            public const string ORM_BaseStockActualQty = "BaseStockActualQty";
            
            /// <summary>
            /// 限额领料单编码
            /// </summary>
            public const string KEY_FFPMBillNo = "FFPMBillNo";
            /// <summary>
            /// The key has a doubled F, FFPMBillNo, and the ORM name drops both to give PMBillNo.
            /// This pair is therefore not related by removing one leading F.
            /// </summary>
            public const string ORM_PMBillNo = "PMBillNo";
            
            /// <summary>
            /// 附属品
            /// </summary>
            public const string KEY_FConsome = "FConsome";
            public const string ORM_Consome = "Consome";
            
            /// <summary>
            /// 序列号单位
            /// </summary>
            public const string KEY_FSNUnitID = "FSNUnitID";
            public const string ORM_SNUnitID = "SNUnitID";
            public const string ORM_SNUnitID_Id = "SNUnitID_Id";
            
            /// <summary>
            /// 操作顺序
            /// </summary>
            public const string KEY_FOptQueue = "FOptQueue";
            public const string ORM_OptQueue = "OptQueue";
            
            /// <summary>
            /// 序列号数量
            /// </summary>
            public const string KEY_FSNQty = "FSNQty";
            public const string ORM_SNQty = "SNQty";
            
            /// <summary>
            /// 预留类型
            /// </summary>
            public const string KEY_FReserveType = "FReserveType";
            public const string ORM_ReserveType = "ReserveType";
            
            /// <summary>
            /// The material, name, specification and unit keys have no summaries. The unit key is
            /// spelled FUnitID with a capital D, while its ORM names are UnitId and UnitId_Id, so
            /// the case of Id changes between key and ORM name.
            /// </summary>
            public const string KEY_FMaterialId = "FMaterialId";
            public const string ORM_MaterialId = "MaterialId";
            public const string ORM_MaterialId_Id = "MaterialId_Id";
            public const string KEY_FMaterialName = "FMaterialName";
            public const string ORM_MaterialName = "MaterialName";
            public const string KEY_FSpecification = "FSpecification";
            public const string ORM_Specification = "Specification";
            public const string KEY_FUnitID = "FUnitID";
            public const string ORM_UnitId = "UnitId";
            public const string ORM_UnitId_Id = "UnitId_Id";
            
            /// <summary>
            /// 申请数量
            /// </summary>
            public const string KEY_FAppQty = "FAppQty";
            public const string ORM_AppQty = "AppQty";
            
            /// <summary>
            /// 实发数量(领料)
            /// </summary>
            public const string KEY_FActualQty = "FActualQty";
            /// <summary>
            /// Actual quantity comes in four unit forms, each with its own key: FActualQty here,
            /// FStockActualQty, FSecActualQty and FBaseActualQty. The allowed-over and returned
            /// quantities follow the same plain, Stock, Sec and Base naming, and none of these
            /// quantity fields has an _Id form.
            /// </summary>
            public const string ORM_ActualQty = "ActualQty";
            
            /// <summary>
            /// 仓库
            /// </summary>
            public const string KEY_FStockId = "FStockId";
            /// <summary>
            /// ORM_StockId and ORM_StockId_Id hold the same values as the header's ORM_StockId
            /// pair. They are separate constants in separate classes, so changing one leaves the
            /// other as it is.
            /// </summary>
            public const string ORM_StockId = "StockId";
            public const string ORM_StockId_Id = "StockId_Id";
            
            /// <summary>
            /// 仓位
            /// </summary>
            public const string KEY_FStockLocId = "FStockLocId";
            /// <summary>
            /// Stock location has only the plain ORM name StockLocId, with no _Id companion, unlike
            /// the stock, lot and unit fields around it.
            /// </summary>
            public const string ORM_StockLocId = "StockLocId";
            
            /// <summary>
            /// 批号
            /// </summary>
            public const string KEY_FLot = "FLot";
            public const string ORM_Lot = "Lot";
            public const string ORM_Lot_Id = "Lot_Id";
            
            /// <summary>
            /// 工序
            /// </summary>
            public const string KEY_FProcessId = "FProcessId";
            public const string ORM_ProcessId = "ProcessId";
            public const string ORM_ProcessId_Id = "ProcessId_Id";
            
            /// <summary>
            /// BOM版本
            /// </summary>
            public const string KEY_FBomId = "FBomId";
            /// <summary>
            /// BOM version, process and stock status each have both ORM forms.
            /// </summary>
            public const string ORM_BomId = "BomId";
            public const string ORM_BomId_Id = "BomId_Id";
            
            /// <summary>
            /// 库存状态
            /// </summary>
            public const string KEY_FStockStatusId = "FStockStatusId";
            public const string ORM_StockStatusId = "StockStatusId";
            public const string ORM_StockStatusId_Id = "StockStatusId_Id";
            
            /// <summary>
            /// 生产日期
            /// </summary>
            public const string KEY_FProduceDate = "FProduceDate";
            public const string ORM_ProduceDate = "ProduceDate";
            
            /// <summary>
            /// 备注
            /// </summary>
            public const string KEY_FEntrtyMemo = "FEntrtyMemo";
            /// <summary>
            /// The key keeps the spelling FEntrtyMemo while the ORM name is just Memo. The pair
            /// shares only the tail of the key, so the ORM name must be looked up here, not
            /// derived.
            /// </summary>
            public const string ORM_Memo = "Memo";
            
            /// <summary>
            /// 计划跟踪号
            /// </summary>
            public const string KEY_FMtoNo = "FMtoNo";
            /// <summary>
            /// The ORM name MTONO is upper case while the key is FMtoNo, so the ORM value is not
            /// the key minus its F.
            /// </summary>
            public const string ORM_MTONO = "MTONO";
            
            /// <summary>
            /// 项目编号
            /// </summary>
            public const string KEY_FProjectNo = "FProjectNo";
            public const string ORM_ProjectNo = "ProjectNo";
            
            /// <summary>
            /// 生产订单
            /// </summary>
            public const string KEY_FMoBillNo = "FMoBillNo";
            /// <summary>
            /// The manufacturing-order number, entry id, order id and row sequence (FMoBillNo,
            /// FMoEntryId, FMoId, FMoEntrySeq) are four separate keys spread through this class.
            /// All four follow the drop-the-F rule and have no _Id form.
            /// </summary>
            public const string ORM_MoBillNo = "MoBillNo";
            
            /// <summary>
            /// 生产订单分录内码
            /// </summary>
            public const string KEY_FMoEntryId = "FMoEntryId";
            public const string ORM_MoEntryId = "MoEntryId";
            
            /// <summary>
            /// 生产用料清单分录内码
            /// </summary>
            public const string KEY_FPPBomEntryId = "FPPBomEntryId";
            /// <summary>
            /// The production BOM entry id and the FPPBomBillNo key further down pair the same
            /// plain way, PPBomEntryId and PPBomBillNo.
            /// </summary>
            public const string ORM_PPBomEntryId = "PPBomEntryId";
            
            /// <summary>
            /// 操作
            /// </summary>
            public const string KEY_FOperId = "FOperId";
            public const string ORM_OperId = "OperId";
            
            /// <summary>
            /// 货主类型
            /// </summary>
            public const string KEY_FOwnerTypeId = "FOwnerTypeId";
            /// <summary>
            /// The entry owner-type key has no 0 suffix, unlike the header's FOwnerTypeId0, but its
            /// ORM value OwnerTypeId is the same as the header's. The entry owner pair FOwnerId
            /// with OwnerId and OwnerId_Id mirrors the header's FOwnerId0 pair in the same way.
            /// </summary>
            public const string ORM_OwnerTypeId = "OwnerTypeId";
            
            /// <summary>
            /// 库存单位
            /// </summary>
            public const string KEY_FStockUnitId = "FStockUnitId";
            public const string ORM_StockUnitId = "StockUnitId";
            public const string ORM_StockUnitId_Id = "StockUnitId_Id";
            
            /// <summary>
            /// 申请数量(库存)
            /// </summary>
            public const string KEY_FStockAppQty = "FStockAppQty";
            /// <summary>
            /// The application quantity has plain, Stock and Base keys (FAppQty, FStockAppQty,
            /// FBaseAppQty), each with a plain ORM name.
            /// </summary>
            public const string ORM_StockAppQty = "StockAppQty";
            
            /// <summary>
            /// 实发数量(库存)
            /// </summary>
            public const string KEY_FStockActualQty = "FStockActualQty";
            public const string ORM_StockActualQty = "StockActualQty";
            
            /// <summary>
            /// 允许超领数量(库存)
            /// </summary>
            public const string KEY_FStockAllowOverQty = "FStockAllowOverQty";
            public const string ORM_StockAllowOverQty = "StockAllowOverQty";
            
            /// <summary>
            /// 辅助单位
            /// </summary>
            public const string KEY_FSecUnitId = "FSecUnitId";
            public const string ORM_SecUnitId = "SecUnitId";
            /// <summary>
            /// The auxiliary unit has both ORM forms, SecUnitId and SecUnitId_Id, while the Sec
            /// quantities that follow carry only plain names.
            /// </summary>
            public const string ORM_SecUnitId_Id = "SecUnitId_Id";
            
            /// <summary>
            /// 实发数量(辅助)
            /// </summary>
            public const string KEY_FSecActualQty = "FSecActualQty";
            public const string ORM_SecActualQty = "SecActualQty";
            
            /// <summary>
            /// 允许超领数量(辅助)
            /// </summary>
            public const string KEY_FSecAllowOverQty = "FSecAllowOverQty";
            public const string ORM_SecAllowOverQty = "SecAllowOverQty";
            
            /// <summary>
            /// 生产订单ID
            /// </summary>
            public const string KEY_FMoId = "FMoId";
            public const string ORM_MoId = "MoId";
            
            /// <summary>
            /// 生产订单行号
            /// </summary>
            public const string KEY_FMoEntrySeq = "FMoEntrySeq";
            public const string ORM_MoEntrySeq = "MoEntrySeq";
            
            /// <summary>
            /// 允许超领数量
            /// </summary>
            public const string KEY_FAllowOverQty = "FAllowOverQty";
            public const string ORM_AllowOverQty = "AllowOverQty";
            
            /// <summary>
            /// 生产用料清单源单编号
            /// </summary>
            public const string KEY_FPPBomBillNo = "FPPBomBillNo";
            public const string ORM_PPBomBillNo = "PPBomBillNo";
            
            /// <summary>
            /// 基本单位
            /// </summary>
            public const string KEY_FBaseUnitId = "FBaseUnitId";
            /// <summary>
            /// The base unit has both ORM forms. The Base quantity keys that follow (application,
            /// actual, allowed-over and returned) carry only plain ORM names.
            /// </summary>
            public const string ORM_BaseUnitId = "BaseUnitId";
            public const string ORM_BaseUnitId_Id = "BaseUnitId_Id";
            
            /// <summary>
            /// 申请数量(基本)
            /// </summary>
            public const string KEY_FBaseAppQty = "FBaseAppQty";
            public const string ORM_BaseAppQty = "BaseAppQty";
            
            /// <summary>
            /// 实发数量(基本)
            /// </summary>
            public const string KEY_FBaseActualQty = "FBaseActualQty";
            public const string ORM_BaseActualQty = "BaseActualQty";
            
            /// <summary>
            /// 允许超领数量(基本)
            /// </summary>
            public const string KEY_FBaseAllowOverQty = "FBaseAllowOverQty";
            public const string ORM_BaseAllowOverQty = "BaseAllowOverQty";
            
            /// <summary>
            /// 已退补数量(基本)
            /// </summary>
            public const string KEY_FBaseSelPrcdReturnQty = "FBaseSelPrcdReturnQty";
            public const string ORM_BaseSelPrcdReturnQty = "BaseSelPrcdReturnQty";
            
            /// <summary>
            /// 领料车间
            /// </summary>
            public const string KEY_FEntryWorkShopId = "FEntryWorkShopId";
            /// <summary>
            /// The key FEntryWorkShopId drops both the F and Entry in its ORM names, WorkShopId and
            /// WorkShopId_Id. These are the same values as the header's workshop ORM names, so the
            /// entry and header workshop fields differ only by key.
            /// </summary>
            public const string ORM_WorkShopId = "WorkShopId";
            public const string ORM_WorkShopId_Id = "WorkShopId_Id";
            
            /// <summary>
            /// 已退补数量
            /// </summary>
            public const string KEY_FSelPrcdReturnQty = "FSelPrcdReturnQty";
            public const string ORM_SelPrcdReturnQty = "SelPrcdReturnQty";
            
            /// <summary>
            /// 已退补数量(库存)
            /// </summary>
            public const string KEY_FStockSelPrcdReturnQty = "FStockSelPrcdReturnQty";
            public const string ORM_StockSelPrcdReturnQty = "StockSelPrcdReturnQty";
            
            /// <summary>
            /// 已退补数量(辅助)
            /// </summary>
            public const string KEY_FSecSelPrcdReturnQty = "FSecSelPrcdReturnQty";
            public const string ORM_SecSelPrcdReturnQty = "SecSelPrcdReturnQty";
            
            /// <summary>
            /// 辅助属性
            /// </summary>
            public const string KEY_FAuxPropId = "FAuxPropId";
            /// <summary>
            /// The aux property and keeper type have only plain ORM names, while the keeper below
            /// has both KeeperId and KeeperId_Id.
            /// </summary>
            public const string ORM_AuxPropId = "AuxPropId";
            
            /// <summary>
            /// 保管者类型
            /// </summary>
            public const string KEY_FKeeperTypeId = "FKeeperTypeId";
            public const string ORM_KeeperTypeId = "KeeperTypeId";
            
            /// <summary>
            /// 保管者
            /// </summary>
            public const string KEY_FKeeperId = "FKeeperId";
            public const string ORM_KeeperId = "KeeperId";
            public const string ORM_KeeperId_Id = "KeeperId_Id";
            
            /// <summary>
            /// 库存标志
            /// </summary>
            public const string KEY_FStockFlag = "FStockFlag";
            public const string ORM_StockFlag = "StockFlag";
            
            /// <summary>
            /// 货主
            /// </summary>
            public const string KEY_FOwnerId = "FOwnerId";
            public const string ORM_OwnerId = "OwnerId";
            public const string ORM_OwnerId_Id = "OwnerId_Id";
            
            /// <summary>
            /// 有效期至
            /// </summary>
            public const string KEY_FExpiryDate = "FExpiryDate";
            /// <summary>
            /// The expiry date, expiry unit and expiry period keys all pair by the plain drop-the-F
            /// rule.
            /// </summary>
            public const string ORM_ExpiryDate = "ExpiryDate";
            
            /// <summary>
            /// 保质期单位
            /// </summary>
            public const string KEY_FExpUnit = "FExpUnit";
            public const string ORM_ExpUnit = "ExpUnit";
            
            /// <summary>
            /// 保质期
            /// </summary>
            public const string KEY_FExpPeriod = "FExpPeriod";
            public const string ORM_ExpPeriod = "ExpPeriod";
            
            /// <summary>
            /// 源单类型
            /// </summary>
            public const string KEY_FSrcBillType = "FSrcBillType";
            public const string ORM_SrcBillType = "SrcBillType";
            
            /// <summary>
            /// 源单编号
            /// </summary>
            public const string KEY_FSrcBillNo = "FSrcBillNo";
            public const string ORM_SrcBillNo = "SrcBillNo";
            
            /// <summary>
            /// 计划单价
            /// </summary>
            public const string KEY_FPrice = "FPrice";
            /// <summary>
            /// Price and amount keep the F prefix in their ORM values, FPrice and FAmount, which
            /// equal their keys.
            /// </summary>
            public const string ORM_FPrice = "FPrice";
            
            /// <summary>
            /// 金额
            /// </summary>
            public const string KEY_FAmount = "FAmount";
            public const string ORM_FAmount = "FAmount";
            
            /// <summary>
            /// 源单内码
            /// </summary>
            public const string KEY_FEntrySrcInterId = "FEntrySrcInterId";
            /// <summary>
            /// The entry's source-id keys start with FEntrySrc, and their ORM names drop the whole
            /// FEntry prefix. FEntrySrcInterId maps to SrcInterId, FEntrySrcEnteryId to SrcEnteryId
            /// and FEntrySrcEntrySeq to SrcEntrySeq, each keeping the spelling shown.
            /// </summary>
            public const string ORM_SrcInterId = "SrcInterId";
            
            /// <summary>
            /// 源单分录内码
            /// </summary>
            public const string KEY_FEntrySrcEnteryId = "FEntrySrcEnteryId";
            public const string ORM_SrcEnteryId = "SrcEnteryId";
            
            /// <summary>
            /// 源单行号
            /// </summary>
            public const string KEY_FEntrySrcEntrySeq = "FEntrySrcEntrySeq";
            public const string ORM_SrcEntrySeq = "SrcEntrySeq";
            
            /// <summary>
            /// 父项货主类型
            /// </summary>
            public const string KEY_FParentOwnerTypeId = "FParentOwnerTypeId";
            public const string ORM_ParentOwnerTypeId = "ParentOwnerTypeId";
            
            /// <summary>
            /// 父项货主
            /// </summary>
            public const string KEY_FParentOwnerId = "FParentOwnerId";
            /// <summary>
            /// The parent owner has both ORM forms, while the parent owner type above has only the
            /// plain name, matching how the header and entry owner fields are paired.
            /// </summary>
            public const string ORM_ParentOwnerId = "ParentOwnerId";
            public const string ORM_ParentOwnerId_Id = "ParentOwnerId_Id";
            
            /// <summary>
            /// 联查类型
            /// </summary>
            public const string KEY_FSRCBIZBILLTYPE = "FSRCBIZBILLTYPE";
            /// <summary>
            /// The SRCBIZ group is upper case in both key and ORM name. Only the bill type has an
            /// _Id variant, SRCBIZBILLTYPE_Id.
            /// </summary>
            public const string ORM_SRCBIZBILLTYPE = "SRCBIZBILLTYPE";
            public const string ORM_SRCBIZBILLTYPE_Id = "SRCBIZBILLTYPE_Id";
            
            /// <summary>
            /// 联查单据号
            /// </summary>
            public const string KEY_FSRCBIZBILLNO = "FSRCBIZBILLNO";
            public const string ORM_SRCBIZBILLNO = "SRCBIZBILLNO";
            
            /// <summary>
            /// 联查单据主键
            /// </summary>
            public const string KEY_FSRCBIZINTERID = "FSRCBIZINTERID";
            public const string ORM_SRCBIZINTERID = "SRCBIZINTERID";
            
            /// <summary>
            /// 联查行主键
            /// </summary>
            public const string KEY_FSRCBIZENTRYID = "FSRCBIZENTRYID";
            public const string ORM_SRCBIZENTRYID = "SRCBIZENTRYID";
            
            /// <summary>
            /// 联查行号
            /// </summary>
            public const string KEY_FSRCBIZENTRYSEQ = "FSRCBIZENTRYSEQ";
            public const string ORM_SRCBIZENTRYSEQ = "SRCBIZENTRYSEQ";
            
            /// <summary>
            /// 拣货状态
            /// </summary>
            public const string KEY_FPickingStatus = "FPickingStatus";
            public const string ORM_PickingStatus = "PickingStatus";
            
            /// <summary>
            /// 业务流程
            /// </summary>
            public const string KEY_FBFLowId = "FBFLowId";
            public const string ORM_BFLowId = "BFLowId";
            /// <summary>
            /// The business flow has both ORM forms, BFLowId and BFLowId_Id, keeping the
            /// capitalisation of the key.
            /// </summary>
            public const string ORM_BFLowId_Id = "BFLowId_Id";
            
            /// <summary>
            /// 业务类型
            /// </summary>
            public const string KEY_FEntryVmiBusiness = "FEntryVmiBusiness";
            /// <summary>
            /// The entry-level VMI key keeps Entry in its ORM name, EntryVmiBusiness, unlike
            /// FEntryWorkShopId, whose ORM name drops Entry.
            /// </summary>
            public const string ORM_EntryVmiBusiness = "EntryVmiBusiness";
            
            /// <summary>
            /// The group-row key has no summary. Its ORM name GroupRow follows the drop-the-F rule.
            /// </summary>
            public const string KEY_FGroupRow = "FGroupRow";
            public const string ORM_GroupRow = "GroupRow";
            
            /// <summary>
            /// 上游业务类型
            /// </summary>
            public const string KEY_FSrcBusinessType = "FSrcBusinessType";
            public const string ORM_SrcBusinessType = "SrcBusinessType";
            
            /// <summary>
            /// 盘点数量
            /// </summary>
            public const string KEY_FInventoryQty = "FInventoryQty";
            /// <summary>
            /// The inventory quantity is defined in plain and Base forms only, each with a plain
            /// ORM name.
            /// </summary>
            public const string ORM_InventoryQty = "InventoryQty";
            
            /// <summary>
            /// 盘点数量(基本)
            /// </summary>
            public const string KEY_FBaseInventoryQty = "FBaseInventoryQty";
            public const string ORM_BaseInventoryQty = "BaseInventoryQty";
        }
        #endregion

        #region FEntity_Link 关联关系分录
        /// <summary>
        /// Link section. Its field keys put the prefix FEntity_Link_ before an F-name, and the ORM
        /// names drop that whole prefix and the F, e.g. FEntity_Link_FRuleId maps to RuleId.
        /// </summary>
        public static class CONST_FEntity_Link
        {
            public const string ENTITY_FEntity_Link = "FEntity_Link";
            /// <summary>
            /// Here the ORM entity name equals the entity key, both FEntity_Link. In the header and
            /// entry sections the two differ: FBillHead against BillHead, and FEntity against
            /// Entity.
            /// </summary>
            public const string ENTITY_ORM_FEntity_Link = "FEntity_Link";
            public const string ENTITY_TABLE_T_PRD_PICKMTRLDATA_LK = "T_PRD_PICKMTRLDATA_LK";
            /// <summary>
            /// FLinkId is the only field key in this class without the FEntity_Link_ prefix, and it
            /// has no ORM_ partner.
            /// </summary>
            public const string KEY_FLinkId = "FLinkId";
            
            /// <summary>
            /// 流程ID
            /// </summary>
            public const string KEY_FEntity_Link_FFlowId = "FEntity_Link_FFlowId";
            public const string ORM_FlowId = "FlowId";
            
            /// <summary>
            /// 流程管理流程一单流转明细表的内码
            /// </summary>
            public const string KEY_FEntity_Link_FFlowLineId = "FEntity_Link_FFlowLineId";
            public const string ORM_FlowLineId = "FlowLineId";
            
            /// <summary>
            /// 规则ID
            /// </summary>
            public const string KEY_FEntity_Link_FRuleId = "FEntity_Link_FRuleId";
            public const string ORM_RuleId = "RuleId";
            
            /// <summary>
            /// 源单元数据的子体的表内码
            /// </summary>
            public const string KEY_FEntity_Link_FSTableId = "FEntity_Link_FSTableId";
            public const string ORM_STableId = "STableId";
            
            /// <summary>
            /// 源单元数据的子体的表名
            /// </summary>
            public const string KEY_FEntity_Link_FSTableName = "FEntity_Link_FSTableName";
            public const string ORM_STableName = "STableName";
            
            /// <summary>
            /// 源单的单据内码
            /// </summary>
            public const string KEY_FEntity_Link_FSBillId = "FEntity_Link_FSBillId";
            public const string ORM_SBillId = "SBillId";
            
            /// <summary>
            /// 源单的事务内码
            /// </summary>
            public const string KEY_FEntity_Link_FSId = "FEntity_Link_FSId";
            public const string ORM_SId = "SId";
            
            /// <summary>
            /// 修改前的转换数量
            /// </summary>
            public const string KEY_FEntity_Link_FBaseActualQtyOld = "FEntity_Link_FBaseActualQtyOld";
            public const string ORM_BaseActualQtyOld = "BaseActualQtyOld";
            
            /// <summary>
            /// 修改后的转换数量
            /// </summary>
            public const string KEY_FEntity_Link_FBaseActualQty = "FEntity_Link_FBaseActualQty";
            /// <summary>
            /// ORM_BaseActualQty here has the same value as CONST_FEntity.ORM_BaseActualQty, while
            /// the keys differ: FEntity_Link_FBaseActualQty against FBaseActualQty.
            /// BaseActualQtyOld just above has no counterpart in the entry section.
            /// </summary>
            public const string ORM_BaseActualQty = "BaseActualQty";
        }
        #endregion

        #region FMenu_FBillHead 单据菜单
        /// <summary>
        /// Toolbar button keys for the bill form. They are bare keys with no ORM names, and
        /// separators are listed as keys too, using the Seperator spelling of their values. Values
        /// such as tbCopy, tbApprove and tbPush also appear in the list menu class, so a value
        /// alone does not show which menu a button belongs to.
        /// </summary>
        public static class CONST_FMenuBill
        {
            public const string KEY_ToolBar = "ToolBar";
            
            /// <summary>
            /// 关闭
            /// </summary>
            public const string KEY_tbClose = "tbClose";
            /// <summary>
            /// The split keys, such as tbSplitSave, tbSplitPrevious and tbSplitNext, sit next to
            /// plain buttons with the same stem, such as tbSave, tbPrevious and tbNext. Each is a
            /// separate string.
            /// </summary>
            public const string KEY_tbSplitSave = "tbSplitSave";
            public const string KEY_tbSave = "tbSave";
            public const string KEY_tbSaveTemp = "tbSaveTemp";
            public const string KEY_tbAccessory = "tbAccessory";
            public const string KEY_tbSplitPrevious = "tbSplitPrevious";
            public const string KEY_tbPrevious = "tbPrevious";
            public const string KEY_tbFirst = "tbFirst";
            public const string KEY_tbSplitNext = "tbSplitNext";
            public const string KEY_tbNext = "tbNext";
            public const string KEY_tbLast = "tbLast";
            public const string KEY_tbSNew = "tbSNew";
            public const string KEY_tbNew = "tbNew";
            public const string KEY_tbCopy = "tbCopy";
            public const string KEY_tbWBShare = "tbWBShare";
            public const string KEY_tbCallList = "tbCallList";
            public const string KEY_tbSplitRelaQuery = "tbSplitRelaQuery";
            public const string KEY_tbSplitBussinessOpt = "tbSplitBussinessOpt";
            public const string KEY_tbSplitBussinessQuery = "tbSplitBussinessQuery";
            public const string KEY_tbWorkflowchart = "tbWorkflowchart";
            public const string KEY_tbOptionList = "tbOptionList";
            public const string KEY_tbPrintSet = "tbPrintSet";
            public const string KEY_PSeperator_999_5 = "PSeperator_999_5";
            public const string KEY_tbPrint = "tbPrint";
            public const string KEY_tbPreview = "tbPreview";
            
            public const string KEY_PSeperator_5 = "PSeperator_5";
            public const string KEY_PSeperator_995 = "PSeperator_995";
            public const string KEY_tbB_BOS_FileDownLoad = "tbB_BOS_FileDownLoad";
            public const string KEY_tbB_BOS_FileOnLineView = "tbB_BOS_FileOnLineView";
            public const string KEY_tbSplitSubmit = "tbSplitSubmit";
            public const string KEY_tbSplitApprove = "tbSplitApprove";
            public const string KEY_tbApprove = "tbApprove";
            public const string KEY_tbReject = "tbReject";
            public const string KEY_tbSubmit = "tbSubmit";
            public const string KEY_tbCancelAssign = "tbCancelAssign";
            public const string KEY_tbTrackAllFlows = "tbTrackAllFlows";
            
            /// <summary>
            /// 参数设置
            /// </summary>
            public const string KEY_tbPara = "tbPara";
            public const string KEY_Seperator_1 = "Seperator_1";
            
            /// <summary>
            /// 选项
            /// </summary>
            public const string KEY_tbOption = "tbOption";
            public const string KEY_PSeperator_999_1 = "PSeperator_999_1";
            public const string KEY_Seperator = "Seperator";
            
            /// <summary>
            /// 作废
            /// </summary>
            public const string KEY_tbCancel = "tbCancel";
            public const string KEY_tbTrackUp = "tbTrackUp";
            public const string KEY_tbPull = "tbPull";
            /// <summary>
            /// tbNew_MFG is defined in both the bill and list menus alongside plain tbNew. The two
            /// values differ, so an equality test on one never matches the other.
            /// </summary>
            public const string KEY_tbNew_MFG = "tbNew_MFG";
            public const string KEY_tbTrackDown = "tbTrackDown";
            public const string KEY_tbTrack = "tbTrack";
            public const string KEY_tbPush = "tbPush";
            public const string KEY_tbViewSN = "tbViewSN";
            public const string KEY_tbStockSplit = "tbStockSplit";
            /// <summary>
            /// The bill menu's inventory refresh key is tbInventoryRefresh, while the list menu
            /// uses tbBtInventoryRefresh. The strings differ, so each menu needs its own constant.
            /// </summary>
            public const string KEY_tbInventoryRefresh = "tbInventoryRefresh";
        }
        #endregion

        #region FMenu_FlistBotton 列表菜单
        /// <summary>
        /// Toolbar keys for the list view. Most of its numbered separators use a PLSeperator_
        /// prefix rather than the bill menu's PSeperator_, and Seperator, Seperator_2 and
        /// Seperator_3 appear as well.
        /// </summary>
        public static class CONST_FMenuList
        {
            public const string KEY_ToolBar = "ToolBar";
            
            /// <summary>
            /// 带单复制
            /// </summary>
            public const string KEY_tbCopy = "tbCopy";
            public const string KEY_tbView = "tbView";
            public const string KEY_tbDelete = "tbDelete";
            public const string KEY_tbFilter = "tbFilter";
            public const string KEY_tbRefresh = "tbRefresh";
            public const string KEY_tbClose = "tbClose";
            
            /// <summary>
            /// 直接新增
            /// </summary>
            public const string KEY_tbNew = "tbNew";
            public const string KEY_tbWBShare = "tbWBShare";
            /// <summary>
            /// The input and output keys (tbSplitInput, tbOutput, tbInputOutput, tbInput,
            /// tbInputTemplate, tbOutputData, tbOutputBillList) are separate strings that share
            /// stems, so match them exactly.
            /// </summary>
            public const string KEY_tbSplitInput = "tbSplitInput";
            
            /// <summary>
            /// 打印参数设置
            /// </summary>
            public const string KEY_tbPrintSet = "tbPrintSet";
            
            public const string KEY_tbSplitButton_1 = "tbSplitButton_1";
            public const string KEY_tbOutput = "tbOutput";
            public const string KEY_tbSNew = "tbSNew";
            public const string KEY_tbReturn = "tbReturn";
            public const string KEY_tbInputOutput = "tbInputOutput";
            public const string KEY_tbSplitRelaQuery = "tbSplitRelaQuery";
            public const string KEY_tbSplitBussinessOpt = "tbSplitBussinessOpt";
            public const string KEY_tbSplitBussinessQuery = "tbSplitBussinessQuery";
            public const string KEY_tbOutputBillList = "tbOutputBillList";
            public const string KEY_tbWorkflowchart = "tbWorkflowchart";
            public const string KEY_tbOutputData = "tbOutputData";
            public const string KEY_tbInput = "tbInput";
            public const string KEY_tbInputTemplate = "tbInputTemplate";
            public const string KEY_tbOptionLists = "tbOptionLists";
            
            /// <summary>
            /// 打印
            /// </summary>
            public const string KEY_tbPrintAll = "tbPrintAll";
            /// <summary>
            /// The print, preview and merge keys come in All and Selected or SelectId forms, each
            /// with its own value; tbPriviewSelected keeps the spelling shown.
            /// </summary>
            public const string KEY_tbPrintSelectId = "tbPrintSelectId";
            public const string KEY_tbPreviewAll = "tbPreviewAll";
            public const string KEY_tbPriviewSelected = "tbPriviewSelected";
            public const string KEY_tbMergeAll = "tbMergeAll";
            public const string KEY_tbMergeSelected = "tbMergeSelected";
            public const string KEY_tbMergePreviewAll = "tbMergePreviewAll";
            public const string KEY_tbMergePreviewSelect = "tbMergePreviewSelect";
            
            /// <summary>
            /// 附件
            /// </summary>
            public const string KEY_tbAttachMent = "tbAttachMent";
            public const string KEY_tbPrint = "tbPrint";
            public const string KEY_tbPreview = "tbPreview";
            
            public const string KEY_PLSeperator_999_8 = "PLSeperator_999_8";
            
            public const string KEY_PLSeperator_999_5 = "PLSeperator_999_5";
            public const string KEY_PLSeperator_3 = "PLSeperator_3";
            public const string KEY_PLSeperator_10 = "PLSeperator_10";
            
            public const string KEY_PLSeperator_998 = "PLSeperator_998";
            public const string KEY_tbExportSetting = "tbExportSetting";
            public const string KEY_tbPrintExport = "tbPrintExport";
            /// <summary>
            /// The data-collection keys share the AddToDataCollection and OpenDataCollection stems,
            /// with tbSplitButton_ and tbButton_ prefixes marking separate entries.
            /// </summary>
            public const string KEY_tbSplitButton_AddToDataCollection = "tbSplitButton_AddToDataCollection";
            public const string KEY_tbButton_AddToDataCollection = "tbButton_AddToDataCollection";
            public const string KEY_tbButton_OpenDataCollection = "tbButton_OpenDataCollection";
            
            /// <summary>
            /// 关闭返回
            /// </summary>
            public const string KEY_tbButton_CloseReturnDatas = "tbButton_CloseReturnDatas";
            public const string KEY_tbSplitSubmit = "tbSplitSubmit";
            public const string KEY_tbSplitApprove = "tbSplitApprove";
            public const string KEY_tbApprove = "tbApprove";
            public const string KEY_tbReject = "tbReject";
            public const string KEY_tbSubmit = "tbSubmit";
            public const string KEY_tbCancelAssign = "tbCancelAssign";
            public const string KEY_tbTrackAllFlows = "tbTrackAllFlows";
            
            public const string KEY_Seperator = "Seperator";
            public const string KEY_tbPara = "tbPara";
            public const string KEY_tbBillClose = "tbBillClose";
            public const string KEY_tbUnBillClose = "tbUnBillClose";
            public const string KEY_tbTrack = "tbTrack";
            
            public const string KEY_Seperator_3 = "Seperator_3";
            public const string KEY_tbNew_MFG = "tbNew_MFG";
            public const string KEY_tbTrackUp = "tbTrackUp";
            public const string KEY_tbTrackDown = "tbTrackDown";
            public const string KEY_tbPush = "tbPush";
            
            /// <summary>
            /// 显示工作流程图
            /// </summary>
            public const string KEY_tbShowFlowChart = "tbShowFlowChart";
            /// <summary>
            /// This list menu holds both tbWorkflowchart and tbWorkFlowChart, values that differ
            /// only in letter case. Under ordinal comparison they are distinct keys, and the bill
            /// menu defines only the first.
            /// </summary>
            public const string KEY_tbWorkFlowChart = "tbWorkFlowChart";
            /// <summary>
            /// The numbered buttons tbButton_1 to tbButton_3 have no summaries, so only their
            /// values tell them apart.
            /// </summary>
            public const string KEY_tbButton_1 = "tbButton_1";
            public const string KEY_tbButton_2 = "tbButton_2";
            public const string KEY_tbButton_3 = "tbButton_3";
            public const string KEY_Seperator_2 = "Seperator_2";
            public const string KEY_tbCancel = "tbCancel";
            public const string KEY_tbViewSN = "tbViewSN";
            public const string KEY_tbBtInventoryRefresh = "tbBtInventoryRefresh";
        }
        #endregion

        #region 表单CONST_FMenu_FEntity 分录菜单
        /// <summary>
        /// Toolbar keys for the entry grid. Every menu class here sets KEY_ToolBar to the same
        /// value, ToolBar, so the enclosing class, not the value, tells the toolbars apart.
        /// </summary>
        public static class CONST_FMenu_FEntity
        {
            public const string KEY_ToolBar = "ToolBar";
            
            /// <summary>
            /// 插入分录
            /// </summary>
            public const string KEY_tbInsertEntry = "tbInsertEntry";
            public const string KEY_tbDeleteEntry = "tbDeleteEntry";
            public const string KEY_tbBatchFill = "tbBatchFill";
            
            /// <summary>
            /// 追加明细
            /// </summary>
            public const string KEY_tbNewList = "tbNewList";
            public const string KEY_tbNewEntry = "tbNewEntry";
            public const string KEY_tbMoveUp = "tbMoveUp";
            public const string KEY_tbMoveDown = "tbMoveDown";
            /// <summary>
            /// The entry menu's business query and option keys start with tbESplit, not the tbSplit
            /// prefix the bill and list menus use for tbSplitBussinessQuery and
            /// tbSplitBussinessOpt.
            /// </summary>
            public const string KEY_tbESplitBussinessQuery = "tbESplitBussinessQuery";
            public const string KEY_tbQueryStock = "tbQueryStock";
            public const string KEY_Seperator = "Seperator";
            public const string KEY_tbESplitBussinessOpt = "tbESplitBussinessOpt";
            public const string KEY_tbCopyEntryRow = "tbCopyEntryRow";
            public const string KEY_tbLotMaster = "tbLotMaster";
            public const string KEY_tbScanSN = "tbScanSN";
        }
        #endregion
        
        #region 表单CONST_FMenu_FSerialSubEntity 序列号子单据体菜单

        /// <summary>
        /// Toolbar keys for the serial sub-entity grid. Apart from ToolBar, no value here equals a
        /// key in the other menu classes; tbViewSNMainFile is a different string from the bill and
        /// list menus' tbViewSN.
        /// </summary>
        public static class CONST_FMenu_FSerialSubEntity
        {
            public const string KEY_ToolBar = "ToolBar";
            public const string KEY_tbNewSN = "tbNewSN";
            public const string KEY_tbDelSN = "tbDelSN";
            public const string KEY_tbChoiceSN = "tbChoiceSN";
            public const string KEY_tbBatchSN = "tbBatchSN";
            public const string KEY_tbViewSNMainFile = "tbViewSNMainFile";
        }

        #endregion


        #region FSerialSubEntity 序列号子单据体

        /// <summary>
        /// Serial sub-entity section, with its own id and sequence keys and KEY_/ORM_ pairs for the
        /// serial number, serial id and note.
        /// </summary>
        public static class CONST_FSerialSubEntity
        {
            public const string ENTITY_FSerialSubEntity = "FSerialSubEntity";
            /// <summary>
            /// The ORM entity name PRD_PickMtrlSerial and the table name T_PRD_PickMtrlSerial are
            /// mixed case, unlike the upper-case header, entry and link table names. The ORM name
            /// is also not the entity key minus its F.
            /// </summary>
            public const string ENTITY_ORM_PRD_PickMtrlSerial = "PRD_PickMtrlSerial";
            public const string ENTITY_TABLE_T_PRD_PickMtrlSerial = "T_PRD_PickMtrlSerial";
            /// <summary>
            /// FDetailID has no ORM_ partner. FSEQ is upper case here, while the entry section uses
            /// FSeq.
            /// </summary>
            public const string KEY_FDetailID = "FDetailID";
            public const string KEY_FSEQ = "FSEQ";
            public const string KEY_FSerialNo = "FSerialNo";
            public const string ORM_SerialNo = "SerialNo";
            /// <summary>
            /// The serial id has both SerialId and SerialId_Id ORM names, while the serial number
            /// and note have only plain ones.
            /// </summary>
            public const string KEY_FSerialId = "FSerialId";
            public const string ORM_SerialId = "SerialId";
            public const string ORM_SerialId_Id = "SerialId_Id";
            public const string KEY_FSerialNote = "FSerialNote";
            public const string ORM_SerialNote = "SerialNote";
        }

        #endregion
    }
}
