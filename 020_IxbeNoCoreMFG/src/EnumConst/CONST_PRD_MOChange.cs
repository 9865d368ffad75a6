namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// PRD_MOCHANGE的内部常量集合
    /// </summary>
    public static class CONST_PRD_MOChange
    {
        /// <summary>
        ///实体和控件通用键
        /// </summary>
        public const string KEY_FFORMID = "FFORMID";

        #region 单据头

        /// <summary>
        /// 单据头
        /// </summary>
        public static class CONST_FBillHead
        {
            /// <summary>
            /// FBillHead
            /// </summary>
            public const string ENTITY_FBillHead = "FBillHead";

            /// <summary>
            /// BillHead
            /// </summary>
            public const string ENTITY_ORM_BillHead = "BillHead";

            /// <summary>
            /// T_PRD_MOCHANGE
            /// </summary>
            public const string ENTITY_TABLE_T_PRD_MOCHANGE = "T_PRD_MOCHANGE";

            /// <summary>
            ///FID
            /// </summary>
            public const string KEY_FID = "FID";

            #region 属性键

            /// <summary>
            ///FBillNo
            /// </summary>
            public const string KEY_FBillNo = "FBillNo";

            /// <summary>
            ///BillNo
            /// </summary>
            public const string ORM_BillNo = "BillNo";

            /// <summary>
            ///FBillType
            /// </summary>
            public const string KEY_FBillType = "FBillType";

            /// <summary>
            ///BillType
            /// </summary>
            public const string ORM_BillType = "BillType";

            /// <summary>
            ///BillType_Id
            /// </summary>
            public const string ORM_BillType_Id = "BillType_Id";

            /// <summary>
            ///FDate
            /// </summary>
            public const string KEY_FDate = "FDate";

            /// <summary>
            ///Date
            /// </summary>
            public const string ORM_Date = "Date";

            /// <summary>
            ///FPrdOrgId
            /// </summary>
            public const string KEY_FPrdOrgId = "FPrdOrgId";

            /// <summary>
            ///PrdOrgId
            /// </summary>
            public const string ORM_PrdOrgId = "PrdOrgId";

            /// <summary>
            ///PrdOrgId_Id
            /// </summary>
            public const string ORM_PrdOrgId_Id = "PrdOrgId_Id";

            /// <summary>
            ///FWorkShopID
            /// </summary>
            public const string KEY_FWorkShopID = "FWorkShopID";

            /// <summary>
            ///WorkShopID
            /// </summary>
            public const string ORM_WorkShopID = "WorkShopID";

            /// <summary>
            ///WorkShopID_Id
            /// </summary>
            public const string ORM_WorkShopID_Id = "WorkShopID_Id";

            /// <summary>
            ///FChangeReason
            /// </summary>
            public const string KEY_FChangeReason = "FChangeReason";

            /// <summary>
            ///ChangeReason
            /// </summary>
            public const string ORM_ChangeReason = "ChangeReason";

            /// <summary>
            ///ChangeReason_Id
            /// </summary>
            public const string ORM_ChangeReason_Id = "ChangeReason_Id";

            /// <summary>
            ///FDocumentStatus
            /// </summary>
            public const string KEY_FDocumentStatus = "FDocumentStatus";

            /// <summary>
            ///DocumentStatus
            /// </summary>
            public const string ORM_DocumentStatus = "DocumentStatus";

            /// <summary>
            ///FDescription
            /// </summary>
            public const string KEY_FDescription = "FDescription";

            /// <summary>
            ///Description
            /// </summary>
            public const string ORM_Description = "Description";

            /// <summary>
            ///FCreatorId
            /// </summary>
            public const string KEY_FCreatorId = "FCreatorId";

            /// <summary>
            ///CreatorId
            /// </summary>
            public const string ORM_CreatorId = "CreatorId";

            /// <summary>
            ///CreatorId_Id
            /// </summary>
            public const string ORM_CreatorId_Id = "CreatorId_Id";

            /// <summary>
            ///FCreateDate
            /// </summary>
            public const string KEY_FCreateDate = "FCreateDate";

            /// <summary>
            ///CreateDate
            /// </summary>
            public const string ORM_CreateDate = "CreateDate";

            /// <summary>
            ///FModifierId
            /// </summary>
            public const string KEY_FModifierId = "FModifierId";

            /// <summary>
            ///ModifierId
            /// </summary>
            public const string ORM_ModifierId = "ModifierId";

            /// <summary>
            ///ModifierId_Id
            /// </summary>
            public const string ORM_ModifierId_Id = "ModifierId_Id";

            /// <summary>
            ///FModifyDate
            /// </summary>
            public const string KEY_FModifyDate = "FModifyDate";

            /// <summary>
            ///ModifyDate
            /// </summary>
            public const string ORM_ModifyDate = "ModifyDate";

            /// <summary>
            ///FApproverId
            /// </summary>
            public const string KEY_FApproverId = "FApproverId";

            /// <summary>
            ///ApproverId
            /// </summary>
            public const string ORM_ApproverId = "ApproverId";

            /// <summary>
            ///ApproverId_Id
            /// </summary>
            public const string ORM_ApproverId_Id = "ApproverId_Id";

            /// <summary>
            ///FApproveDate
            /// </summary>
            public const string KEY_FApproveDate = "FApproveDate";

            /// <summary>
            ///ApproveDate
            /// </summary>
            public const string ORM_ApproveDate = "ApproveDate";

            #endregion
        }

        #endregion

        #region 界面控件

        /// <summary>
        /// 界面控件
        /// </summary>
        public static class CONST_FControl
        {
            /// <summary>
            ///_Bill
            /// </summary>
            public const string KEY__Bill = "_Bill";

            /// <summary>
            ///标识
            /// </summary>
            public const string KEY_FWaterMark = "FWaterMark";

            /// <summary>
            ///选项卡
            /// </summary>
            public const string KEY_FTab = "FTab";

            /// <summary>
            ///选项卡通用
            /// </summary>
            public const string KEY_FTab_P0 = "FTab_P0";

            /// <summary>
            ///详细签章
            /// </summary>
            public const string KEY_FTab1 = "FTab1";

            /// <summary>
            ///详细签章
            /// </summary>
            public const string KEY_FTab1_P0 = "FTab1_P0";

            /// <summary>
            ///详细签章
            /// </summary>
            public const string KEY_FTab1_P1 = "FTab1_P1";

            /// <summary>
            ///FSpliteContainer
            /// </summary>
            public const string KEY_FSpliteContainer = "FSpliteContainer";

            /// <summary>
            ///FTab_P
            /// </summary>
            public const string KEY_FTab_P = "FTab_P";

            /// <summary>
            ///FMATERIALGIDTITLE
            /// </summary>
            public const string KEY_FMATERIALGIDTITLE = "FMATERIALGIDTITLE";

            /// <summary>
            ///FAuxPropIdTitle
            /// </summary>
            public const string KEY_FAuxPropIdTitle = "FAuxPropIdTitle";

            /// <summary>
            ///FQtyTitle
            /// </summary>
            public const string KEY_FQtyTitle = "FQtyTitle";

            /// <summary>
            ///FStockTitle
            /// </summary>
            public const string KEY_FStockTitle = "FStockTitle";

            /// <summary>
            ///FContrasTitle
            /// </summary>
            public const string KEY_FContrasTitle = "FContrasTitle";

            /// <summary>
            ///FStatusTitle
            /// </summary>
            public const string KEY_FStatusTitle = "FStatusTitle";

            /// <summary>
            ///Toolbar
            /// </summary>
            public const string KEY_Toolbar = "Toolbar";
        }

        #endregion

        #region 单据体

        /// <summary>
        /// FEntity
        /// </summary>
        public static class CONST_FEntity
        {
            /// <summary>
            ///FEntity
            /// </summary>
            public const string ENTITY_FEntity = "FEntity";

            /// <summary>
            ///Entity
            /// </summary>
            public const string ENTITY_ORM_Entity = "Entity";

            /// <summary>
            ///T_PRD_MOCHANGEENTRY
            /// </summary>
            public const string ENTITY_TABLE_T_PRD_MOCHANGEENTRY = "T_PRD_MOCHANGEENTRY";

            /// <summary>
            ///FEntryID
            /// </summary>
            public const string KEY_FEntryID = "FEntryID";

            #region 属性键

            /// <summary>
            ///FSeq
            /// </summary>
            public const string KEY_FSeq = "FSeq";

            /// <summary>
            ///FChangeType
            /// </summary>
            public const string KEY_FChangeType = "FChangeType";

            /// <summary>
            ///ChangeType
            /// </summary>
            public const string ORM_ChangeType = "ChangeType";

            /// <summary>
            ///FProductType
            /// </summary>
            public const string KEY_FProductType = "FProductType";

            /// <summary>
            ///ProductType
            /// </summary>
            public const string ORM_ProductType = "ProductType";

            /// <summary>
            ///FMaterialId
            /// </summary>
            public const string KEY_FMaterialId = "FMaterialId";

            /// <summary>
            ///MaterialId
            /// </summary>
            public const string ORM_MaterialId = "MaterialId";

            /// <summary>
            ///MaterialId_Id
            /// </summary>
            public const string ORM_MaterialId_Id = "MaterialId_Id";

            /// <summary>
            ///FMaterialName
            /// </summary>
            public const string KEY_FMaterialName = "FMaterialName";

            /// <summary>
            ///MaterialName
            /// </summary>
            public const string ORM_MaterialName = "MaterialName";

            /// <summary>
            ///FSpecification
            /// </summary>
            public const string KEY_FSpecification = "FSpecification";

            /// <summary>
            ///Specification
            /// </summary>
            public const string ORM_Specification = "Specification";

            /// <summary>
            ///FWorkShopId1
            /// </summary>
            public const string KEY_FWorkShopId1 = "FWorkShopId1";

            /// <summary>
            ///WorkShop1
            /// </summary>
            public const string ORM_WorkShop1 = "WorkShop1";

            /// <summary>
            ///WorkShop1_Id
            /// </summary>
            public const string ORM_WorkShop1_Id = "WorkShop1_Id";

            /// <summary>
            ///FMoNo
            /// </summary>
            public const string KEY_FMoNo = "FMoNo";

            /// <summary>
            ///MoNo
            /// </summary>
            public const string ORM_MoNo = "MoNo";

            /// <summary>
            ///FMoEntrySeq
            /// </summary>
            public const string KEY_FMoEntrySeq = "FMoEntrySeq";

            /// <summary>
            ///MoEntrySeq
            /// </summary>
            public const string ORM_MoEntrySeq = "MoEntrySeq";

            /// <summary>
            ///FUnitId
            /// </summary>
            public const string KEY_FUnitId = "FUnitId";

            /// <summary>
            ///UnitId
            /// </summary>
            public const string ORM_UnitId = "UnitId";

            /// <summary>
            ///UnitId_Id
            /// </summary>
            public const string ORM_UnitId_Id = "UnitId_Id";

            /// <summary>
            ///FQty
            /// </summary>
            public const string KEY_FQty = "FQty";

            /// <summary>
            ///Qty
            /// </summary>
            public const string ORM_Qty = "Qty";

            /// <summary>
            ///FStatus
            /// </summary>
            public const string KEY_FStatus = "FStatus";

            /// <summary>
            ///Status
            /// </summary>
            public const string ORM_Status = "Status";

            /// <summary>
            ///FPlanStartDate
            /// </summary>
            public const string KEY_FPlanStartDate = "FPlanStartDate";

            /// <summary>
            ///PlanStartDate
            /// </summary>
            public const string ORM_PlanStartDate = "PlanStartDate";

            /// <summary>
            ///FPlanFinishDate
            /// </summary>
            public const string KEY_FPlanFinishDate = "FPlanFinishDate";

            /// <summary>
            ///PlanFinishDate
            /// </summary>
            public const string ORM_PlanFinishDate = "PlanFinishDate";

            /// <summary>
            ///FBomId
            /// </summary>
            public const string KEY_FBomId = "FBomId";

            /// <summary>
            ///BomId
            /// </summary>
            public const string ORM_BomId = "BomId";

            /// <summary>
            ///BomId_Id
            /// </summary>
            public const string ORM_BomId_Id = "BomId_Id";

            /// <summary>
            ///FRequestOrgId
            /// </summary>
            public const string KEY_FRequestOrgId = "FRequestOrgId";

            /// <summary>
            ///RequestOrgId
            /// </summary>
            public const string ORM_RequestOrgId = "RequestOrgId";

            /// <summary>
            ///RequestOrgId_Id
            /// </summary>
            public const string ORM_RequestOrgId_Id = "RequestOrgId_Id";

            /// <summary>
            ///FGroup
            /// </summary>
            public const string KEY_FGroup = "FGroup";

            /// <summary>
            ///Group
            /// </summary>
            public const string ORM_Group = "Group";

            /// <summary>
            ///FLot
            /// </summary>
            public const string KEY_FLot = "FLot";

            /// <summary>
            ///Lot
            /// </summary>
            public const string ORM_Lot = "Lot";

            /// <summary>
            ///Lot_Id
            /// </summary>
            public const string ORM_Lot_Id = "Lot_Id";

            /// <summary>
            ///FStockInUlRatio
            /// </summary>
            public const string KEY_FStockInUlRatio = "FStockInUlRatio";

            /// <summary>
            ///StockInUlRatio
            /// </summary>
            public const string ORM_StockInUlRatio = "StockInUlRatio";

            /// <summary>
            ///FBaseStockInLimitH
            /// </summary>
            public const string KEY_FBaseStockInLimitH = "FBaseStockInLimitH";

            /// <summary>
            ///BaseStockInLimitH
            /// </summary>
            public const string ORM_BaseStockInLimitH = "BaseStockInLimitH";

            /// <summary>
            ///FStockInLlRatio
            /// </summary>
            public const string KEY_FStockInLlRatio = "FStockInLlRatio";

            /// <summary>
            ///StockInLlRatio
            /// </summary>
            public const string ORM_StockInLlRatio = "StockInLlRatio";

            /// <summary>
            ///FMoId
            /// </summary>
            public const string KEY_FMoId = "FMoId";

            /// <summary>
            ///MoId
            /// </summary>
            public const string ORM_MoId = "MoId";

            /// <summary>
            ///FMoEntryId
            /// </summary>
            public const string KEY_FMoEntryId = "FMoEntryId";

            /// <summary>
            ///MoEntryId
            /// </summary>
            public const string ORM_MoEntryId = "MoEntryId";

            /// <summary>
            ///FBaseStockInLimitL
            /// </summary>
            public const string KEY_FBaseStockInLimitL = "FBaseStockInLimitL";

            /// <summary>
            ///BaseStockInLimitL
            /// </summary>
            public const string ORM_BaseStockInLimitL = "BaseStockInLimitL";

            /// <summary>
            ///FProjectNo
            /// </summary>
            public const string KEY_FProjectNo = "FProjectNo";

            /// <summary>
            ///ProjectNo
            /// </summary>
            public const string ORM_ProjectNo = "ProjectNo";

            /// <summary>
            ///FReqType
            /// </summary>
            public const string KEY_FReqType = "FReqType";

            /// <summary>
            ///ReqType
            /// </summary>
            public const string ORM_ReqType = "ReqType";

            /// <summary>
            ///FMTONO
            /// </summary>
            public const string KEY_FMTONO = "FMTONO";

            /// <summary>
            ///MTONo
            /// </summary>
            public const string ORM_MTONo = "MTONo";

            /// <summary>
            ///FPriority
            /// </summary>
            public const string KEY_FPriority = "FPriority";

            /// <summary>
            ///Priority
            /// </summary>
            public const string ORM_Priority = "Priority";

            /// <summary>
            ///FMemoItem
            /// </summary>
            public const string KEY_FMemoItem = "FMemoItem";

            /// <summary>
            ///Memo
            /// </summary>
            public const string ORM_Memo = "Memo";

            /// <summary>
            ///FRoutingId
            /// </summary>
            public const string KEY_FRoutingId = "FRoutingId";

            /// <summary>
            ///RoutingId
            /// </summary>
            public const string ORM_RoutingId = "RoutingId";

            /// <summary>
            ///RoutingId_Id
            /// </summary>
            public const string ORM_RoutingId_Id = "RoutingId_Id";

            /// <summary>
            ///FBaseQty
            /// </summary>
            public const string KEY_FBaseQty = "FBaseQty";

            /// <summary>
            ///BaseQty
            /// </summary>
            public const string ORM_BaseQty = "BaseQty";

            /// <summary>
            ///FBaseUnitId
            /// </summary>
            public const string KEY_FBaseUnitId = "FBaseUnitId";

            /// <summary>
            ///BaseUnitId
            /// </summary>
            public const string ORM_BaseUnitId = "BaseUnitId";

            /// <summary>
            ///BaseUnitId_Id
            /// </summary>
            public const string ORM_BaseUnitId_Id = "BaseUnitId_Id";

            /// <summary>
            ///FStockInOrgId
            /// </summary>
            public const string KEY_FStockInOrgId = "FStockInOrgId";

            /// <summary>
            ///StockInOrgId
            /// </summary>
            public const string ORM_StockInOrgId = "StockInOrgId";

            /// <summary>
            ///StockInOrgId_Id
            /// </summary>
            public const string ORM_StockInOrgId_Id = "StockInOrgId_Id";

            /// <summary>
            ///FSrcBillType
            /// </summary>
            public const string KEY_FSrcBillType = "FSrcBillType";

            /// <summary>
            ///SrcBillType
            /// </summary>
            public const string ORM_SrcBillType = "SrcBillType";

            /// <summary>
            ///FSrcBillNo
            /// </summary>
            public const string KEY_FSrcBillNo = "FSrcBillNo";

            /// <summary>
            ///SrcBillNo
            /// </summary>
            public const string ORM_SrcBillNo = "SrcBillNo";

            /// <summary>
            ///FSrcBillId
            /// </summary>
            public const string KEY_FSrcBillId = "FSrcBillId";

            /// <summary>
            ///SrcBillId
            /// </summary>
            public const string ORM_SrcBillId = "SrcBillId";

            /// <summary>
            ///FSrcBillEntryId
            /// </summary>
            public const string KEY_FSrcBillEntryId = "FSrcBillEntryId";

            /// <summary>
            ///SrcBillEntryId
            /// </summary>
            public const string ORM_SrcBillEntryId = "SrcBillEntryId";

            /// <summary>
            ///FSrcBillEntrySeq
            /// </summary>
            public const string KEY_FSrcBillEntrySeq = "FSrcBillEntrySeq";

            /// <summary>
            ///SrcBillEntrySeq
            /// </summary>
            public const string ORM_SrcBillEntrySeq = "SrcBillEntrySeq";

            /// <summary>
            ///FStockId
            /// </summary>
            public const string KEY_FStockId = "FStockId";

            /// <summary>
            ///StockId
            /// </summary>
            public const string ORM_StockId = "StockId";

            /// <summary>
            ///StockId_Id
            /// </summary>
            public const string ORM_StockId_Id = "StockId_Id";

            /// <summary>
            ///FStockInLimitH
            /// </summary>
            public const string KEY_FStockInLimitH = "FStockInLimitH";

            /// <summary>
            ///StockInLimitH
            /// </summary>
            public const string ORM_StockInLimitH = "StockInLimitH";

            /// <summary>
            ///FStockLocId
            /// </summary>
            public const string KEY_FStockLocId = "FStockLocId";

            /// <summary>
            ///StockLocId
            /// </summary>
            public const string ORM_StockLocId = "StockLocId";

            /// <summary>
            ///FStockInLimitL
            /// </summary>
            public const string KEY_FStockInLimitL = "FStockInLimitL";

            /// <summary>
            ///StockInLimitL
            /// </summary>
            public const string ORM_StockInLimitL = "StockInLimitL";

            /// <summary>
            ///FOperId
            /// </summary>
            public const string KEY_FOperId = "FOperId";

            /// <summary>
            ///OperId
            /// </summary>
            public const string ORM_OperId = "OperId";

            /// <summary>
            ///FProcessId
            /// </summary>
            public const string KEY_FProcessId = "FProcessId";

            /// <summary>
            ///ProcessId
            /// </summary>
            public const string ORM_ProcessId = "ProcessId";

            /// <summary>
            ///ProcessId_Id
            /// </summary>
            public const string ORM_ProcessId_Id = "ProcessId_Id";

            /// <summary>
            ///FCostRate
            /// </summary>
            public const string KEY_FCostRate = "FCostRate";

            /// <summary>
            ///CostRate
            /// </summary>
            public const string ORM_CostRate = "CostRate";

            /// <summary>
            ///FAuxPropId
            /// </summary>
            public const string KEY_FAuxPropId = "FAuxPropId";

            /// <summary>
            ///AuxPropId
            /// </summary>
            public const string ORM_AuxPropId = "AuxPropId";

            /// <summary>
            ///FInStockOwnerTypeId
            /// </summary>
            public const string KEY_FInStockOwnerTypeId = "FInStockOwnerTypeId";

            /// <summary>
            ///InStockOwnerTypeId
            /// </summary>
            public const string ORM_InStockOwnerTypeId = "InStockOwnerTypeId";

            /// <summary>
            ///FInStockOwnerId
            /// </summary>
            public const string KEY_FInStockOwnerId = "FInStockOwnerId";

            /// <summary>
            ///InStockOwnerId
            /// </summary>
            public const string ORM_InStockOwnerId = "InStockOwnerId";

            /// <summary>
            ///InStockOwnerId_Id
            /// </summary>
            public const string ORM_InStockOwnerId_Id = "InStockOwnerId_Id";

            /// <summary>
            ///FYieldRate
            /// </summary>
            public const string KEY_FYieldRate = "FYieldRate";

            /// <summary>
            ///YieldRate
            /// </summary>
            public const string ORM_YieldRate = "YieldRate";

            /// <summary>
            ///FBaseYieldQty
            /// </summary>
            public const string KEY_FBaseYieldQty = "FBaseYieldQty";

            /// <summary>
            ///BaseYieldQty
            /// </summary>
            public const string ORM_BaseYieldQty = "BaseYieldQty";

            /// <summary>
            ///FYieldQty
            /// </summary>
            public const string KEY_FYieldQty = "FYieldQty";

            /// <summary>
            ///YieldQty
            /// </summary>
            public const string ORM_YieldQty = "YieldQty";

            /// <summary>
            ///FBFLowId
            /// </summary>
            public const string KEY_FBFLowId = "FBFLowId";

            /// <summary>
            ///BFLowId
            /// </summary>
            public const string ORM_BFLowId = "BFLowId";

            /// <summary>
            ///BFLowId_Id
            /// </summary>
            public const string ORM_BFLowId_Id = "BFLowId_Id";

            #endregion
        }

        #endregion

        #region FEntity_Link

        /// <summary>
        /// FEntity_Link
        /// </summary>
        public static class CONST_FEntity_Link
        {
            /// <summary>
            ///FEntity_Link
            /// </summary>
            public const string ENTITY_FEntity_Link = "FEntity_Link";

            /// <summary>
            ///FEntity_Link
            /// </summary>
            public const string ENTITY_ORM_FEntity_Link = "FEntity_Link";

            /// <summary>
            ///T_PRD_MOCHANGEENTRY_LK
            /// </summary>
            public const string ENTITY_TABLE_T_PRD_MOCHANGEENTRY_LK = "T_PRD_MOCHANGEENTRY_LK";

            /// <summary>
            ///FLinkId
            /// </summary>
            public const string KEY_FLinkId = "FLinkId";

            #region 属性键

            /// <summary>
            ///FEntity_Link_FFlowId
            /// </summary>
            public const string KEY_FEntity_Link_FFlowId = "FEntity_Link_FFlowId";

            /// <summary>
            ///FlowId
            /// </summary>
            public const string ORM_FlowId = "FlowId";

            /// <summary>
            ///FEntity_Link_FFlowLineId
            /// </summary>
            public const string KEY_FEntity_Link_FFlowLineId = "FEntity_Link_FFlowLineId";

            /// <summary>
            ///FlowLineId
            /// </summary>
            public const string ORM_FlowLineId = "FlowLineId";

            /// <summary>
            ///FEntity_Link_FRuleId
            /// </summary>
            public const string KEY_FEntity_Link_FRuleId = "FEntity_Link_FRuleId";

            /// <summary>
            ///RuleId
            /// </summary>
            public const string ORM_RuleId = "RuleId";

            /// <summary>
            ///FEntity_Link_FSTableId
            /// </summary>
            public const string KEY_FEntity_Link_FSTableId = "FEntity_Link_FSTableId";

            /// <summary>
            ///STableId
            /// </summary>
            public const string ORM_STableId = "STableId";

            /// <summary>
            ///FEntity_Link_FSTableName
            /// </summary>
            public const string KEY_FEntity_Link_FSTableName = "FEntity_Link_FSTableName";

            /// <summary>
            ///STableName
            /// </summary>
            public const string ORM_STableName = "STableName";

            /// <summary>
            ///FEntity_Link_FSBillId
            /// </summary>
            public const string KEY_FEntity_Link_FSBillId = "FEntity_Link_FSBillId";

            /// <summary>
            ///SBillId
            /// </summary>
            public const string ORM_SBillId = "SBillId";

            /// <summary>
            ///FEntity_Link_FSId
            /// </summary>
            public const string KEY_FEntity_Link_FSId = "FEntity_Link_FSId";

            /// <summary>
            ///SId
            /// </summary>
            public const string ORM_SId = "SId";

            /// <summary>
            ///FEntity_Link_FBaseQtyOld
            /// </summary>
            public const string KEY_FEntity_Link_FBaseQtyOld = "FEntity_Link_FBaseQtyOld";

            /// <summary>
            ///BaseQtyOld
            /// </summary>
            public const string ORM_BaseQtyOld = "BaseQtyOld";

            /// <summary>
            ///FEntity_Link_FBaseQty
            /// </summary>
            public const string KEY_FEntity_Link_FBaseQty = "FEntity_Link_FBaseQty";

            /// <summary>
            ///BaseQty
            /// </summary>
            public const string ORM_BaseQty = "BaseQty";

            #endregion
        }

        #endregion

        #region 菜单

        #region 单据菜单

        /// <summary>
        /// 单据菜单
        /// </summary>
        public static class CONST_FMenuBill
        {
            /// <summary>
            /// ToolBar
            /// </summary>
            public const string KEY_ToolBar = "ToolBar";

            /// <summary>
            /// tbClose
            /// </summary>
            public const string KEY_tbClose = "tbClose";

            /// <summary>
            /// tbSplitSave
            /// </summary>
            public const string KEY_tbSplitSave = "tbSplitSave";

            /// <summary>
            /// tbSave
            /// </summary>
            public const string KEY_tbSave = "tbSave";

            /// <summary>
            /// tbSaveTemp
            /// </summary>
            public const string KEY_tbSaveTemp = "tbSaveTemp";

            /// <summary>
            /// tbAccessory
            /// </summary>
            public const string KEY_tbAccessory = "tbAccessory";

            /// <summary>
            /// tbSplitPrevious
            /// </summary>
            public const string KEY_tbSplitPrevious = "tbSplitPrevious";

            /// <summary>
            /// tbPrevious
            /// </summary>
            public const string KEY_tbPrevious = "tbPrevious";

            /// <summary>
            /// tbFirst
            /// </summary>
            public const string KEY_tbFirst = "tbFirst";

            /// <summary>
            /// tbSplitNext
            /// </summary>
            public const string KEY_tbSplitNext = "tbSplitNext";

            /// <summary>
            /// tbNext
            /// </summary>
            public const string KEY_tbNext = "tbNext";

            /// <summary>
            /// tbLast
            /// </summary>
            public const string KEY_tbLast = "tbLast";

            /// <summary>
            /// tbSNew
            /// </summary>
            public const string KEY_tbSNew = "tbSNew";

            /// <summary>
            /// tbNew
            /// </summary>
            public const string KEY_tbNew = "tbNew";

            /// <summary>
            /// tbCopy
            /// </summary>
            public const string KEY_tbCopy = "tbCopy";

            /// <summary>
            /// tbWBShare
            /// </summary>
            public const string KEY_tbWBShare = "tbWBShare";

            /// <summary>
            /// tbCallList
            /// </summary>
            public const string KEY_tbCallList = "tbCallList";

            /// <summary>
            /// tbSplitRelaQuery
            /// </summary>
            public const string KEY_tbSplitRelaQuery = "tbSplitRelaQuery";

            /// <summary>
            /// tbSplitBussinessOpt
            /// </summary>
            public const string KEY_tbSplitBussinessOpt = "tbSplitBussinessOpt";

            /// <summary>
            /// tbSplitBussinessQuery
            /// </summary>
            public const string KEY_tbSplitBussinessQuery = "tbSplitBussinessQuery";

            /// <summary>
            /// tbWorkflowchart
            /// </summary>
            public const string KEY_tbWorkflowchart = "tbWorkflowchart";

            /// <summary>
            /// tbOptionList
            /// </summary>
            public const string KEY_tbOptionList = "tbOptionList";

            /// <summary>
            /// tbPrintSet
            /// </summary>
            public const string KEY_tbPrintSet = "tbPrintSet";

            /// <summary>
            /// PSeperator_999_5
            /// </summary>
            public const string KEY_PSeperator_999_5 = "PSeperator_999_5";

            /// <summary>
            /// tbPrint
            /// </summary>
            public const string KEY_tbPrint = "tbPrint";

            /// <summary>
            /// tbPreview
            /// </summary>
            public const string KEY_tbPreview = "tbPreview";

            /// <summary>
            /// PSeperator_5
            /// </summary>
            public const string KEY_PSeperator_5 = "PSeperator_5";

            /// <summary>
            /// PSeperator_995
            /// </summary>
            public const string KEY_PSeperator_995 = "PSeperator_995";

            /// <summary>
            /// tbSplitSubmit
            /// </summary>
            public const string KEY_tbSplitSubmit = "tbSplitSubmit";

            /// <summary>
            /// tbSplitApprove
            /// </summary>
            public const string KEY_tbSplitApprove = "tbSplitApprove";

            /// <summary>
            /// tbApprove
            /// </summary>
            public const string KEY_tbApprove = "tbApprove";

            /// <summary>
            /// tbReject
            /// </summary>
            public const string KEY_tbReject = "tbReject";

            /// <summary>
            /// tbSubmit
            /// </summary>
            public const string KEY_tbSubmit = "tbSubmit";

            /// <summary>
            /// tbCancelAssign
            /// </summary>
            public const string KEY_tbCancelAssign = "tbCancelAssign";

            /// <summary>
            /// tbTrackAllFlows
            /// </summary>
            public const string KEY_tbTrackAllFlows = "tbTrackAllFlows";

            /// <summary>
            /// tbPara
            /// </summary>
            public const string KEY_tbPara = "tbPara";

            /// <summary>
            /// Seperator_1
            /// </summary>
            public const string KEY_Seperator_1 = "Seperator_1";

            /// <summary>
            /// tbOption
            /// </summary>
            public const string KEY_tbOption = "tbOption";

            /// <summary>
            /// PSeperator_999_1
            /// </summary>
            public const string KEY_PSeperator_999_1 = "PSeperator_999_1";

            /// <summary>
            /// tbPull
            /// </summary>
            public const string KEY_tbPull = "tbPull";

            /// <summary>
            /// tbPush
            /// </summary>
            public const string KEY_tbPush = "tbPush";

            /// <summary>
            /// tbTrackUp
            /// </summary>
            public const string KEY_tbTrackUp = "tbTrackUp";

            /// <summary>
            /// tbTrackDown
            /// </summary>
            public const string KEY_tbTrackDown = "tbTrackDown";

            /// <summary>
            /// Seperator
            /// </summary>
            public const string KEY_Seperator = "Seperator";

            /// <summary>
            /// tbTrack
            /// </summary>
            public const string KEY_tbTrack = "tbTrack";

            /// <summary>
            /// tbRevoke
            /// </summary>
            public const string KEY_tbRevoke = "tbRevoke";

            /// <summary>
            /// tbNews
            /// </summary>
            public const string KEY_tbNews = "tbNews";

            /// <summary>
            /// tbApproves
            /// </summary>
            public const string KEY_tbApproves = "tbApproves";
        }

        #endregion

        #region 列表菜单

        /// <summary>
        /// 列表菜单
        /// </summary>
        public static class CONST_FMenuList
        {
            /// <summary>
            /// ToolBar
            /// </summary>
            public const string KEY_ToolBar = "ToolBar";

            /// <summary>
            /// tbCopy
            /// </summary>
            public const string KEY_tbCopy = "tbCopy";

            /// <summary>
            /// tbView
            /// </summary>
            public const string KEY_tbView = "tbView";

            /// <summary>
            /// tbDelete
            /// </summary>
            public const string KEY_tbDelete = "tbDelete";

            /// <summary>
            /// tbFilter
            /// </summary>
            public const string KEY_tbFilter = "tbFilter";

            /// <summary>
            /// tbRefresh
            /// </summary>
            public const string KEY_tbRefresh = "tbRefresh";

            /// <summary>
            /// tbClose
            /// </summary>
            public const string KEY_tbClose = "tbClose";

            /// <summary>
            /// tbNew
            /// </summary>
            public const string KEY_tbNew = "tbNew";

            /// <summary>
            /// tbWBShare
            /// </summary>
            public const string KEY_tbWBShare = "tbWBShare";

            /// <summary>
            /// tbSplitInput
            /// </summary>
            public const string KEY_tbSplitInput = "tbSplitInput";

            /// <summary>
            /// tbPrintSet
            /// </summary>
            public const string KEY_tbPrintSet = "tbPrintSet";

            /// <summary>
            /// tbSplitButton_1
            /// </summary>
            public const string KEY_tbSplitButton_1 = "tbSplitButton_1";

            /// <summary>
            /// tbOutput
            /// </summary>
            public const string KEY_tbOutput = "tbOutput";

            /// <summary>
            /// tbSNew
            /// </summary>
            public const string KEY_tbSNew = "tbSNew";

            /// <summary>
            /// tbReturn
            /// </summary>
            public const string KEY_tbReturn = "tbReturn";

            /// <summary>
            /// tbInputOutput
            /// </summary>
            public const string KEY_tbInputOutput = "tbInputOutput";

            /// <summary>
            /// tbSplitRelaQuery
            /// </summary>
            public const string KEY_tbSplitRelaQuery = "tbSplitRelaQuery";

            /// <summary>
            /// tbSplitBussinessOpt
            /// </summary>
            public const string KEY_tbSplitBussinessOpt = "tbSplitBussinessOpt";

            /// <summary>
            /// tbSplitBussinessQuery
            /// </summary>
            public const string KEY_tbSplitBussinessQuery = "tbSplitBussinessQuery";

            /// <summary>
            /// tbOutputBillList
            /// </summary>
            public const string KEY_tbOutputBillList = "tbOutputBillList";

            /// <summary>
            /// tbWorkflowchart
            /// </summary>
            public const string KEY_tbWorkflowchart = "tbWorkflowchart";

            /// <summary>
            /// tbOutputData
            /// </summary>
            public const string KEY_tbOutputData = "tbOutputData";

            /// <summary>
            /// tbInput
            /// </summary>
            public const string KEY_tbInput = "tbInput";

            /// <summary>
            /// tbInputTemplate
            /// </summary>
            public const string KEY_tbInputTemplate = "tbInputTemplate";

            /// <summary>
            /// tbOptionLists
            /// </summary>
            public const string KEY_tbOptionLists = "tbOptionLists";

            /// <summary>
            /// tbPrintAll
            /// </summary>
            public const string KEY_tbPrintAll = "tbPrintAll";

            /// <summary>
            /// tbPrintSelectId
            /// </summary>
            public const string KEY_tbPrintSelectId = "tbPrintSelectId";

            /// <summary>
            /// tbPreviewAll
            /// </summary>
            public const string KEY_tbPreviewAll = "tbPreviewAll";

            /// <summary>
            /// tbPriviewSelected
            /// </summary>
            public const string KEY_tbPriviewSelected = "tbPriviewSelected";

            /// <summary>
            /// tbMergeAll
            /// </summary>
            public const string KEY_tbMergeAll = "tbMergeAll";

            /// <summary>
            /// tbMergeSelected
            /// </summary>
            public const string KEY_tbMergeSelected = "tbMergeSelected";

            /// <summary>
            /// tbMergePreviewAll
            /// </summary>
            public const string KEY_tbMergePreviewAll = "tbMergePreviewAll";

            /// <summary>
            /// tbMergePreviewSelect
            /// </summary>
            public const string KEY_tbMergePreviewSelect = "tbMergePreviewSelect";

            /// <summary>
            /// tbAttachMent
            /// </summary>
            public const string KEY_tbAttachMent = "tbAttachMent";

            /// <summary>
            /// tbPrint
            /// </summary>
            public const string KEY_tbPrint = "tbPrint";

            /// <summary>
            /// tbPreview
            /// </summary>
            public const string KEY_tbPreview = "tbPreview";

            /// <summary>
            /// PLSeperator_999_8
            /// </summary>
            public const string KEY_PLSeperator_999_8 = "PLSeperator_999_8";

            /// <summary>
            /// PLSeperator_999_5
            /// </summary>
            public const string KEY_PLSeperator_999_5 = "PLSeperator_999_5";

            /// <summary>
            /// PLSeperator_3
            /// </summary>
            public const string KEY_PLSeperator_3 = "PLSeperator_3";

            /// <summary>
            /// PLSeperator_10
            /// </summary>
            public const string KEY_PLSeperator_10 = "PLSeperator_10";

            /// <summary>
            /// PLSeperator_998
            /// </summary>
            public const string KEY_PLSeperator_998 = "PLSeperator_998";

            /// <summary>
            /// tbExportSetting
            /// </summary>
            public const string KEY_tbExportSetting = "tbExportSetting";

            /// <summary>
            /// tbSplitSubmit
            /// </summary>
            public const string KEY_tbSplitSubmit = "tbSplitSubmit";

            /// <summary>
            /// tbSplitApprove
            /// </summary>
            public const string KEY_tbSplitApprove = "tbSplitApprove";

            /// <summary>
            /// tbApprove
            /// </summary>
            public const string KEY_tbApprove = "tbApprove";

            /// <summary>
            /// tbReject
            /// </summary>
            public const string KEY_tbReject = "tbReject";

            /// <summary>
            /// tbSubmit
            /// </summary>
            public const string KEY_tbSubmit = "tbSubmit";

            /// <summary>
            /// tbCancelAssign
            /// </summary>
            public const string KEY_tbCancelAssign = "tbCancelAssign";

            /// <summary>
            /// tbTrackAllFlows
            /// </summary>
            public const string KEY_tbTrackAllFlows = "tbTrackAllFlows";

            /// <summary>
            /// tbButton
            /// </summary>
            public const string KEY_tbButton = "tbButton";

            /// <summary>
            /// tbPara
            /// </summary>
            public const string KEY_tbPara = "tbPara";

            /// <summary>
            /// tbShowFlowChart
            /// </summary>
            public const string KEY_tbShowFlowChart = "tbShowFlowChart";

            /// <summary>
            /// Seperator
            /// </summary>
            public const string KEY_Seperator = "Seperator";

            /// <summary>
            /// tbTrack
            /// </summary>
            public const string KEY_tbTrack = "tbTrack";

            /// <summary>
            /// tbWorkFlowChart
            /// </summary>
            public const string KEY_tbWorkFlowChart = "tbWorkFlowChart";

            /// <summary>
            /// tbTrackUp
            /// </summary>
            public const string KEY_tbTrackUp = "tbTrackUp";

            /// <summary>
            /// tbTrackDown
            /// </summary>
            public const string KEY_tbTrackDown = "tbTrackDown";

            /// <summary>
            /// tbPush
            /// </summary>
            public const string KEY_tbPush = "tbPush";

            /// <summary>
            /// tbSplitPull
            /// </summary>
            public const string KEY_tbSplitPull = "tbSplitPull";

            /// <summary>
            /// tbRevoke
            /// </summary>
            public const string KEY_tbRevoke = "tbRevoke";

            /// <summary>
            /// tbNews
            /// </summary>
            public const string KEY_tbNews = "tbNews";

            /// <summary>
            /// tbApproves
            /// </summary>
            public const string KEY_tbApproves = "tbApproves";
        }

        #endregion

        #region 子表菜单

        /// <summary>
        /// 子表菜单
        /// </summary>
        public static class CONST_FMenu_FEntity
        {
            /// <summary>
            /// ToolBar
            /// </summary>
            public const string KEY_ToolBar = "ToolBar";

            /// <summary>
            /// tbInsertEntry
            /// </summary>
            public const string KEY_tbInsertEntry = "tbInsertEntry";

            /// <summary>
            /// tbDeleteEntry
            /// </summary>
            public const string KEY_tbDeleteEntry = "tbDeleteEntry";

            /// <summary>
            /// tbBatchFill
            /// </summary>
            public const string KEY_tbBatchFill = "tbBatchFill";

            /// <summary>
            /// tbNewList
            /// </summary>
            public const string KEY_tbNewList = "tbNewList";

            /// <summary>
            /// tbNewEntry
            /// </summary>
            public const string KEY_tbNewEntry = "tbNewEntry";

            /// <summary>
            /// tbMoveDown
            /// </summary>
            public const string KEY_tbMoveDown = "tbMoveDown";

            /// <summary>
            /// tbMoveUp
            /// </summary>
            public const string KEY_tbMoveUp = "tbMoveUp";

            /// <summary>
            /// tbESplitBussinessQuery
            /// </summary>
            public const string KEY_tbESplitBussinessQuery = "tbESplitBussinessQuery";

            /// <summary>
            /// Seperator
            /// </summary>
            public const string KEY_Seperator = "Seperator";

            /// <summary>
            /// tbQueryStock
            /// </summary>
            public const string KEY_tbQueryStock = "tbQueryStock";

            /// <summary>
            /// tbESplitBussinessOpt
            /// </summary>
            public const string KEY_tbESplitBussinessOpt = "tbESplitBussinessOpt";

            /// <summary>
            /// tbCopyEntryRow
            /// </summary>
            public const string KEY_tbCopyEntryRow = "tbCopyEntryRow";

            /// <summary>
            /// tbChange
            /// </summary>
            public const string KEY_tbChange = "tbChange";

            /// <summary>
            /// tbGenLot
            /// </summary>
            public const string KEY_tbGenLot = "tbGenLot";
        }

        #endregion

        #endregion
    }
}
