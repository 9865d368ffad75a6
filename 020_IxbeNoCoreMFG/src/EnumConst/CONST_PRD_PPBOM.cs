namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// 表单业务影射加载表常量
    /// </summary>
    public static class CONST_PRD_PPBOM
    {
        /// <summary>
        /// 表单标识
        /// </summary>
        public const string KEY_FFORMID = "FFORMID";

        #region FBillHead CONST
        /// <summary>
        /// 单据头表单标识
        /// </summary>
        public static class CONST_FBillHead
        {
            #region Define

            /// <summary>
            /// 单据头实体
            /// </summary>
            public const string ENTITY_FBillHead = "FBillHead";


            /// <summary>
            /// 单据头业务影射表单标识
            /// </summary>
            public const string ENTITY_ORM_PPBomBillView = "PPBomBillView";


            /// <summary>
            /// 单据头表名
            /// </summary>
            public const string ENTITY_TABLE_T_PRD_PPBOM = "T_PRD_PPBOM";
            #endregion

            #region 影射加载元数据字段Key
            /// <summary>
            /// [内码FId]元数据字段Key
            /// </summary>
            public const string KEY_FID = "FID";

            /// <summary>
            /// [单据编号FBillNo]元数据字段Key
            /// </summary>
            public const string KEY_FBillNo = "FBillNo";

            /// <summary>
            /// [单据编号]影射元数据字段Key
            /// </summary>
            public const string ORM_BillNo = "BillNo";

            /// <summary>
            /// [物料编码FMaterialID]元数据字段Key
            /// </summary>
            public const string KEY_FMaterialID = "FMaterialID";

            /// <summary>
            /// [物料编码]影射元数据字段Key
            /// </summary>
            public const string ORM_MaterialID = "MaterialID";

            /// <summary>
            /// [物料编码_内码]影射元数据字段Key
            /// </summary>
            public const string ORM_MaterialID_Id = "MaterialID_Id";

            /// <summary>
            /// [物料名称FMaterialName]元数据字段Key
            /// </summary>
            public const string KEY_FMaterialName = "FMaterialName";

            /// <summary>
            /// [物料名称]影射元数据字段Key
            /// </summary>
            public const string ORM_MaterialName = "MaterialName";

            /// <summary>
            /// [规格型号FMaterialModel]元数据字段Key
            /// </summary>
            public const string KEY_FMaterialModel = "FMaterialModel";

            /// <summary>
            /// [规格型号]影射元数据字段Key
            /// </summary>
            public const string ORM_MaterialModel = "MaterialModel";

            /// <summary>
            /// [BOM版本FBOMID]元数据字段Key
            /// </summary>
            public const string KEY_FBOMID = "FBOMID";

            /// <summary>
            /// [BOM版本]影射元数据字段Key
            /// </summary>
            public const string ORM_FBOMID = "FBOMID";
            /// <summary>
            /// [BOM版本_内码]影射元数据字段Key
            /// </summary>
            public const string ORM_FBOMID_Id = "FBOMID_Id";

            /// <summary>
            /// [辅助属性FAuxPropIDHead]元数据字段Key
            /// </summary>
            public const string KEY_FAuxPropIDHead = "FAuxPropIDHead";

            /// <summary>
            /// [辅助属性]影射元数据字段Key
            /// </summary>
            public const string ORM_AuxPropIDHead = "AuxPropIDHead";

            /// <summary>
            /// [生产组织FPrdOrgId]元数据字段Key
            /// </summary>
            public const string KEY_FPrdOrgId = "FPrdOrgId";

            /// <summary>
            /// [生产组织]影射元数据字段Key
            /// </summary>
            public const string ORM_PrdOrgId = "PrdOrgId";
            /// <summary>
            /// [生产组织_内码]影射元数据字段Key
            /// </summary>
            public const string ORM_PrdOrgId_Id = "PrdOrgId_Id";

            /// <summary>
            /// [生产车间FWorkshopID]元数据字段Key
            /// </summary>
            public const string KEY_FWorkshopID = "FWorkshopID";

            /// <summary>
            /// [生产车间]影射元数据字段Key
            /// </summary>
            public const string ORM_WorkshopID = "WorkshopID";
            /// <summary>
            /// [生产车间_内码]影射元数据字段Key
            /// </summary>
            public const string ORM_WorkshopID_Id = "WorkshopID_Id";

            /// <summary>
            /// [单位FUnitID]元数据字段Key
            /// </summary>
            public const string KEY_FUnitID = "FUnitID";

            /// <summary>
            /// [单位]影射元数据字段Key
            /// </summary>
            public const string ORM_UnitID = "UnitID";
            /// <summary>
            /// [单位_内码]影射元数据字段Key
            /// </summary>
            public const string ORM_UnitID_Id = "UnitID_Id";

            /// <summary>
            /// [生产数量FQty]元数据字段Key
            /// </summary>
            public const string KEY_FQty = "FQty";

            /// <summary>
            /// [生产数量]影射元数据字段Key
            /// </summary>
            public const string ORM_Qty = "Qty";

            /// <summary>
            /// [生产类型FMOType]元数据字段Key
            /// </summary>
            public const string KEY_FMOType = "FMOType";

            /// <summary>
            /// [生产类型]影射元数据字段Key
            /// </summary>
            public const string ORM_MOType = "MOType";
            /// <summary>
            /// [生产类型_内码]影射元数据字段Key
            /// </summary>
            public const string ORM_MOType_Id = "MOType_Id";

            /// <summary>
            /// [生产订单FMOBillNO]元数据字段Key
            /// </summary>
            public const string KEY_FMOBillNO = "FMOBillNO";

            /// <summary>
            /// [生产订单]影射元数据字段Key
            /// </summary>
            public const string ORM_MOBillNO = "MOBillNO";

            /// <summary>
            /// [生产订单状态FMOStatus]元数据字段Key
            /// </summary>
            public const string KEY_FMOStatus = "FMOStatus";

            /// <summary>
            /// [生产订单状态]影射元数据字段Key
            /// </summary>
            public const string ORM_MOStatus = "MOStatus";

            /// <summary>
            /// [生产订单行号FMOEntrySeq]元数据字段Key
            /// </summary>
            public const string KEY_FMOEntrySeq = "FMOEntrySeq";

            /// <summary>
            /// [生产订单行号]影射元数据字段Key
            /// </summary>
            public const string ORM_MOEntrySeq = "MOEntrySeq";

            /// <summary>
            /// [单据状态FDocumentStatus]元数据字段Key
            /// </summary>
            public const string KEY_FDocumentStatus = "FDocumentStatus";

            /// <summary>
            /// [单据状态]影射元数据字段Key
            /// </summary>
            public const string ORM_DocumentStatus = "DocumentStatus";

            /// <summary>
            /// [备注FDescription]元数据字段Key
            /// </summary>
            public const string KEY_FDescription = "FDescription";

            /// <summary>
            /// [备注]影射元数据字段Key
            /// </summary>
            public const string ORM_Description = "Description";

            /// <summary>
            /// [审核人FApproverId]元数据字段Key
            /// </summary>
            public const string KEY_FApproverId = "FApproverId";

            /// <summary>
            /// [审核人]影射元数据字段Key
            /// </summary>
            public const string ORM_ApproverId = "ApproverId";
            /// <summary>
            /// [审核人_内码]影射元数据字段Key
            /// </summary>
            public const string ORM_ApproverId_Id = "ApproverId_Id";

            /// <summary>
            /// [创建人FCreatorId]元数据字段Key
            /// </summary>
            public const string KEY_FCreatorId = "FCreatorId";

            /// <summary>
            /// [创建人]影射元数据字段Key
            /// </summary>
            public const string ORM_CreatorId = "CreatorId";
            /// <summary>
            /// [创建人_内码]影射元数据字段Key
            /// </summary>
            public const string ORM_CreatorId_Id = "CreatorId_Id";

            /// <summary>
            /// [创建日期FCreateDate]元数据字段Key
            /// </summary>
            public const string KEY_FCreateDate = "FCreateDate";

            /// <summary>
            /// [创建日期]影射元数据字段Key
            /// </summary>
            public const string ORM_CreateDate = "CreateDate";

            /// <summary>
            /// [修改人FModifierId]元数据字段Key
            /// </summary>
            public const string KEY_FModifierId = "FModifierId";

            /// <summary>
            /// [修改人]影射元数据字段Key
            /// </summary>
            public const string ORM_ModifierId = "ModifierId";
            /// <summary>
            /// [修改人_内码]影射元数据字段Key
            /// </summary>
            public const string ORM_ModifierId_Id = "ModifierId_Id";

            /// <summary>
            /// [修改日期FModifyDate]元数据字段Key
            /// </summary>
            public const string KEY_FModifyDate = "FModifyDate";

            /// <summary>
            /// [修改日期]影射元数据字段Key
            /// </summary>
            public const string ORM_ModifyDate = "ModifyDate";

            /// <summary>
            /// [审核日期FApproveDate]元数据字段Key
            /// </summary>
            public const string KEY_FApproveDate = "FApproveDate";

            /// <summary>
            /// [审核日期]影射元数据字段Key
            /// </summary>
            public const string ORM_ApproveDate = "ApproveDate";

            /// <summary>
            /// [生产订单行内码FMOEntryID]元数据字段Key
            /// </summary>
            public const string KEY_FMOEntryID = "FMOEntryID";

            /// <summary>
            /// [生产订单行内码]影射元数据字段Key
            /// </summary>
            public const string ORM_MOEntryID = "MOEntryID";

            /// <summary>
            /// [辅料基本单位数量FBaseQty]元数据字段Key
            /// </summary>
            public const string KEY_FBaseQty = "FBaseQty";

            /// <summary>
            /// [辅料基本单位数量]影射元数据字段Key
            /// </summary>
            public const string ORM_BaseQty = "BaseQty";

            /// <summary>
            /// [生产订单内码FMoId]元数据字段Key
            /// </summary>
            public const string KEY_FMoId = "FMoId";

            /// <summary>
            /// [生产订单内码]影射元数据字段Key
            /// </summary>
            public const string ORM_MoId = "MoId";

            /// <summary>
            /// [基本单位FBaseUnitID]元数据字段Key
            /// </summary>
            public const string KEY_FBaseUnitID = "FBaseUnitID";

            /// <summary>
            /// [基本单位]影射元数据字段Key
            /// </summary>
            public const string ORM_BaseUnitID = "BaseUnitID";
            /// <summary>
            /// [基本单位_内码]影射元数据字段Key
            /// </summary>
            public const string ORM_BaseUnitID_Id = "BaseUnitID_Id";

            /// <summary>
            /// [货主类型FParentOwnerTypeId]元数据字段Key
            /// </summary>
            public const string KEY_FParentOwnerTypeId = "FParentOwnerTypeId";

            /// <summary>
            /// [货主类型]影射元数据字段Key
            /// </summary>
            public const string ORM_ParentOwnerTypeId = "ParentOwnerTypeId";

            /// <summary>
            /// [货主FParentOwnerId]元数据字段Key
            /// </summary>
            public const string KEY_FParentOwnerId = "FParentOwnerId";

            /// <summary>
            /// [货主]影射元数据字段Key
            /// </summary>
            public const string ORM_ParentOwnerId = "ParentOwnerId";
            /// <summary>
            /// [货主_内码]影射元数据字段Key
            /// </summary>
            public const string ORM_ParentOwnerId_Id = "ParentOwnerId_Id";

            /// <summary>
            /// [委外订单组织FEntrustOrgId]元数据字段Key
            /// </summary>
            public const string KEY_FEntrustOrgId = "FEntrustOrgId";

            /// <summary>
            /// [委外订单组织]影射元数据字段Key
            /// </summary>
            public const string ORM_EntrustOrgId = "EntrustOrgId";
            /// <summary>
            /// [委外订单组织_内码]影射元数据字段Key
            /// </summary>
            public const string ORM_EntrustOrgId_Id = "EntrustOrgId_Id";

            /// <summary>
            /// [委外订单镜像FMoEntryMirror]元数据字段Key
            /// </summary>
            public const string KEY_FMoEntryMirror = "FMoEntryMirror";

            /// <summary>
            /// [委外订单镜像]影射元数据字段Key
            /// </summary>
            public const string ORM_MoEntryMirror = "MoEntryMirror";
            /// <summary>
            /// [委外订单镜像_内码]影射元数据字段Key
            /// </summary>
            public const string ORM_MoEntryMirror_Id = "MoEntryMirror_Id";

            /// <summary>
            /// [委外订单状态FMoEntryStatus]元数据字段Key
            /// </summary>
            public const string KEY_FMoEntryStatus = "FMoEntryStatus";

            /// <summary>
            /// [委外订单状态]影射元数据字段Key
            /// </summary>
            public const string ORM_MoEntryStatus = "MoEntryStatus";

            /// <summary>
            /// [销售订单内码FSaleOrderId]元数据字段Key
            /// </summary>
            public const string KEY_FSaleOrderId = "FSaleOrderId";

            /// <summary>
            /// [销售订单内码]影射元数据字段Key
            /// </summary>
            public const string ORM_SaleOrderId = "SaleOrderId";

            /// <summary>
            /// [销售订单行内码FSaleOrderEntryId]元数据字段Key
            /// </summary>
            public const string KEY_FSaleOrderEntryId = "FSaleOrderEntryId";

            /// <summary>
            /// [销售订单行内码]影射元数据字段Key
            /// </summary>
            public const string ORM_SaleOrderEntryId = "SaleOrderEntryId";

            /// <summary>
            /// [销售订单编码FSALEORDERNO]元数据字段Key
            /// </summary>
            public const string KEY_FSALEORDERNO = "FSALEORDERNO";

            /// <summary>
            /// [销售订单编码]影射元数据字段Key
            /// </summary>
            public const string ORM_SALEORDERNO = "SALEORDERNO";

            /// <summary>
            /// [行号FSaleOrderEntrySeq]元数据字段Key
            /// </summary>
            public const string KEY_FSaleOrderEntrySeq = "FSaleOrderEntrySeq";

            /// <summary>
            /// [行号]影射元数据字段Key
            /// </summary>
            public const string ORM_SaleOrderEntrySeq = "SaleOrderEntrySeq";

            /// <summary>
            /// [BOM来源FReqSrc]元数据字段Key
            /// </summary>
            public const string KEY_FReqSrc = "FReqSrc";

            /// <summary>
            /// [BOM来源]影射元数据字段Key
            /// </summary>
            public const string ORM_ReqSrc = "ReqSrc";

            /// <summary>
            /// [库存日期FInventoryDate]元数据字段Key
            /// </summary>
            public const string KEY_FInventoryDate = "FInventoryDate";

            /// <summary>
            /// [库存日期]影射元数据字段Key
            /// </summary>
            public const string ORM_InventoryDate = "InventoryDate";

            /// <summary>
            /// [生成日期FGeneRateDate]元数据字段Key
            /// </summary>
            public const string KEY_FGeneRateDate = "FGeneRateDate";

            /// <summary>
            /// [生成日期]影射元数据字段Key
            /// </summary>
            public const string ORM_GeneRateDate = "GeneRateDate";

            #endregion
        }
        #endregion

        #region FControl CONST
        /// <summary>
        /// 表单控件表单标识
        /// </summary>
        public static class CONST_FControl
        {
            #region FormId

            /// <summary>
            /// KEY_单据编码FBillNo
            /// </summary>
            public const string KEY__Bill = "_Bill";

            /// <summary>
            /// 单据分组框KeyFWaterMark
            /// </summary>
            public const string KEY_FWaterMark = "FWaterMark";

            /// <summary>
            /// 标签容器KeyFTab
            /// </summary>
            public const string KEY_FTab = "FTab";

            /// <summary>
            /// 页签KeyFP0
            /// </summary>
            public const string KEY_FTab_P0 = "FTab_P0";

            /// <summary>
            /// 标签容器KeyFTab1
            /// </summary>
            public const string KEY_FTab1 = "FTab1";

            /// <summary>
            /// 页签KeyFTab1_P0
            /// </summary>
            public const string KEY_FTab1_P0 = "FTab1_P0";

            /// <summary>
            /// 页签KeyFTab1_P1
            /// </summary>
            public const string KEY_FTab1_P1 = "FTab1_P1";

            /// <summary>
            /// 分拆容器KeyFSpliteContainer
            /// </summary>
            public const string KEY_FSpliteContainer = "FSpliteContainer";

            /// <summary>
            /// 生成变更结果KeyFTab_P标签容器KeyFTab
            /// </summary>
            public const string KEY_FTab_P = "FTab_P";

            /// <summary>
            /// KeyFTab_P1生成变更结果标签容器
            /// </summary>
            public const string KEY_FTab_P1 = "FTab_P1";

            /// <summary>
            /// KEY_FTab_P2
            /// </summary>
            public const string KEY_FTab_P2 = "FTab_P2";

            /// <summary>
            /// 分组框KeyFGropTitle
            /// </summary>
            public const string KEY_FGropTitle = "FGropTitle";

            /// <summary>
            /// 分组框KeyFGropTitle1
            /// </summary>
            public const string KEY_FGropTitle1 = "FGropTitle1";

            /// <summary>
            /// 分组框KeyFGropTitle2
            /// </summary>
            public const string KEY_FGropTitle2 = "FGropTitle2";

            /// <summary>
            /// 分组框KeyFGropTitle3
            /// </summary>
            public const string KEY_FGropTitle3 = "FGropTitle3";

            /// <summary>
            /// 工具栏KeyToolbar
            /// </summary>
            public const string KEY_Toolbar11 = "Toolbar11";

            /// <summary>
            /// 工具栏KeyToolbar2
            /// </summary>
            public const string KEY_Toolbar2 = "Toolbar2";

            /// <summary>
            /// Toolbar111
            /// </summary>
            public const string KEY_Toolbar111 = "Toolbar111";

            /// <summary>
            /// 分组框Key标题FGropTitle21
            /// </summary>
            public const string KEY_FGropTitle21 = "FGropTitle21";

            #endregion

        }
        #endregion

        #region FEntity CONST
        /// <summary>
        /// 表体平台字段表单标识
        /// </summary>
        public static class CONST_FEntity
        {
            #region Define

            /// <summary>
            /// 表体平台字段实体
            /// </summary>
            public const string ENTITY_FEntity = "FEntity";


            /// <summary>
            /// 表体平台字段业务影射表单标识
            /// </summary>
            public const string ENTITY_ORM_PPBomEntry = "PPBomEntry";


            /// <summary>
            /// 表体平台字段表名
            /// </summary>
            public const string ENTITY_TABLE_T_PRD_PPBOMENTRY = "T_PRD_PPBOMENTRY";
            #endregion

            #region 影射加载元数据字段Key
            /// <summary>
            /// [分录内码FEntryID]元数据字段Key
            /// </summary>
            public const string KEY_FEntryID = "FEntryID";

            /// <summary>
            /// [行号FSeq]元数据字段Key
            /// </summary>
            public const string KEY_FSeq = "FSeq";

            /// <summary>
            /// [替代组FReplaceGroup]元数据字段Key
            /// </summary>
            public const string KEY_FReplaceGroup = "FReplaceGroup";

            /// <summary>
            /// [替代组]影射元数据字段Key
            /// </summary>
            public const string ORM_ReplaceGroup = "ReplaceGroup";

            /// <summary>
            /// [物料编码FMaterialID2]元数据字段Key
            /// </summary>
            public const string KEY_FMaterialID2 = "FMaterialID2";

            /// <summary>
            /// [物料编码]影射元数据字段Key
            /// </summary>
            public const string ORM_MaterialID = "MaterialID";
            /// <summary>
            /// [物料编码_内码]影射元数据字段Key
            /// </summary>
            public const string ORM_MaterialID_Id = "MaterialID_Id";

            /// <summary>
            /// [物料名称FMaterialName1]元数据字段Key
            /// </summary>
            public const string KEY_FMaterialName1 = "FMaterialName1";

            /// <summary>
            /// [物料名称]影射元数据字段Key
            /// </summary>
            public const string ORM_MaterialName = "MaterialName";

            /// <summary>
            /// [规格型号FMaterialModel1]元数据字段Key
            /// </summary>
            public const string KEY_FMaterialModel1 = "FMaterialModel1";

            /// <summary>
            /// [规格型号]影射元数据字段Key
            /// </summary>
            public const string ORM_MaterialModel1 = "MaterialModel1";

            /// <summary>
            /// [物料属性FMaterialType]元数据字段Key
            /// </summary>
            public const string KEY_FMaterialType = "FMaterialType";

            /// <summary>
            /// [物料属性]影射元数据字段Key
            /// </summary>
            public const string ORM_MaterialType = "MaterialType";

            /// <summary>
            /// [用量类型FDosageType]元数据字段Key
            /// </summary>
            public const string KEY_FDosageType = "FDosageType";

            /// <summary>
            /// [用量类型]影射元数据字段Key
            /// </summary>
            public const string ORM_DosageType = "DosageType";

            /// <summary>
            /// [组合用量比例FUseRate]元数据字段Key
            /// </summary>
            public const string KEY_FUseRate = "FUseRate";

            /// <summary>
            /// [组合用量比例]影射元数据字段Key
            /// </summary>
            public const string ORM_UseRate = "UseRate";

            /// <summary>
            /// [分子FNumerator]元数据字段Key
            /// </summary>
            public const string KEY_FNumerator = "FNumerator";

            /// <summary>
            /// [分子]影射元数据字段Key
            /// </summary>
            public const string ORM_Numerator = "Numerator";

            /// <summary>
            /// [分母FDenominator]元数据字段Key
            /// </summary>
            public const string KEY_FDenominator = "FDenominator";

            /// <summary>
            /// [分母]影射元数据字段Key
            /// </summary>
            public const string ORM_Denominator = "Denominator";

            /// <summary>
            /// [单位FUnitID_2]元数据字段Key
            /// </summary>
            public const string KEY_FUnitID2 = "FUnitID2";

            /// <summary>
            /// [单位]影射元数据字段Key
            /// </summary>
            public const string ORM_UnitID = "UnitID";
            /// <summary>
            /// [单位_内码]影射元数据字段Key
            /// </summary>
            public const string ORM_UnitID_Id = "UnitID_Id";

            /// <summary>
            /// [损耗率FScrapRate]元数据字段Key
            /// </summary>
            public const string KEY_FScrapRate = "FScrapRate";

            /// <summary>
            /// [损耗率]影射元数据字段Key
            /// </summary>
            public const string ORM_ScrapRate = "ScrapRate";

            /// <summary>
            /// [固定损耗FFixScrapQty]元数据字段Key
            /// </summary>
            public const string KEY_FFixScrapQty = "FFixScrapQty";

            /// <summary>
            /// [固定损耗]影射元数据字段Key
            /// </summary>
            public const string ORM_FixScrapQty = "FixScrapQty";

            /// <summary>
            /// [需求日期FNeedDate_2]元数据字段Key
            /// </summary>
            public const string KEY_FNeedDate2 = "FNeedDate2";

            /// <summary>
            /// [需求日期]影射元数据字段Key
            /// </summary>
            public const string ORM_NeedDate = "NeedDate";

            /// <summary>
            /// [标准需求量FStdQty]元数据字段Key
            /// </summary>
            public const string KEY_FStdQty = "FStdQty";

            /// <summary>
            /// [标准需求量]影射元数据字段Key
            /// </summary>
            public const string ORM_StdQty = "StdQty";

            /// <summary>
            /// [需求量FNeedQty_2]元数据字段Key
            /// </summary>
            public const string KEY_FNeedQty2 = "FNeedQty2";

            /// <summary>
            /// [需求量]影射元数据字段Key
            /// </summary>
            public const string ORM_NeedQty = "NeedQty";

            /// <summary>
            /// [应发数量FMustQty]元数据字段Key
            /// </summary>
            public const string KEY_FMustQty = "FMustQty";

            /// <summary>
            /// [应发数量]影射元数据字段Key
            /// </summary>
            public const string ORM_MustQty = "MustQty";

            /// <summary>
            /// [供货组织FSupplyOrg]元数据字段Key
            /// </summary>
            public const string KEY_FSupplyOrg = "FSupplyOrg";

            /// <summary>
            /// [供货组织]影射元数据字段Key
            /// </summary>
            public const string ORM_SupplyOrg = "SupplyOrg";
            /// <summary>
            /// [供货组织_内码]影射元数据字段Key
            /// </summary>
            public const string ORM_SupplyOrg_Id = "SupplyOrg_Id";

            /// <summary>
            /// [是否关键件FIsKeyItem]元数据字段Key
            /// </summary>
            public const string KEY_FIsKeyItem = "FIsKeyItem";

            /// <summary>
            /// [是否关键件]影射元数据字段Key
            /// </summary>
            public const string ORM_IsKeyItem = "IsKeyItem";

            /// <summary>
            /// [是否关键部件FIsKeyComponent]元数据字段Key
            /// </summary>
            public const string KEY_FIsKeyComponent = "FIsKeyComponent";

            /// <summary>
            /// [是否关键部件]影射元数据字段Key
            /// </summary>
            public const string ORM_IsKeyComponent = "IsKeyComponent";

            /// <summary>
            /// [BOM版本FBomId_2]元数据字段Key
            /// </summary>
            public const string KEY_FBomId2 = "FBomId2";

            /// <summary>
            /// [BOM版本]影射元数据字段Key
            /// </summary>
            public const string ORM_BOMID = "BOMID";
            /// <summary>
            /// [BOM版本_内码]影射元数据字段Key
            /// </summary>
            public const string ORM_BOMID_Id = "BOMID_Id";

            /// <summary>
            /// [累计允超欠比FOverRate]元数据字段Key
            /// </summary>
            public const string KEY_FOverRate = "FOverRate";

            /// <summary>
            /// [累计允超欠比]影射元数据字段Key
            /// </summary>
            public const string ORM_OverRate = "OverRate";

            /// <summary>
            /// [允超欠FAllowOver]元数据字段Key
            /// </summary>
            public const string KEY_FAllowOver = "FAllowOver";

            /// <summary>
            /// [允超欠]影射元数据字段Key
            /// </summary>
            public const string ORM_AllowOver = "AllowOver";

            /// <summary>
            /// [工作日历FWorkCalId_2]元数据字段Key
            /// </summary>
            public const string KEY_FWorkCalId2 = "FWorkCalId2";

            /// <summary>
            /// [工作日历]影射元数据字段Key
            /// </summary>
            public const string ORM_WorkCalId = "WorkCalId";
            /// <summary>
            /// [工作日历_内码]影射元数据字段Key
            /// </summary>
            public const string ORM_WorkCalId_Id = "WorkCalId_Id";

            /// <summary>
            /// [业务关联号FMTONO]元数据字段Key
            /// </summary>
            public const string KEY_FMTONO = "FMTONO";

            /// <summary>
            /// [业务关联号]影射元数据字段Key
            /// </summary>
            public const string ORM_MTONO = "MTONO";

            /// <summary>
            /// [BOM子项用量分子FBOMNumerator]元数据字段Key
            /// </summary>
            public const string KEY_FBOMNumerator = "FBOMNumerator";
            /// <summary>
            /// [BOM子项用量分子]影射元数据字段Key
            /// </summary>
            public const string ORM_BOMNumerator = "BOMNumerator";

            /// <summary>
            /// [BOM子项用量分母FBOMDenominator]元数据字段Key
            /// </summary>
            public const string KEY_FBOMDenominator = "FBOMDenominator";

            /// <summary>
            /// [BOM子项用量分母]影射元数据字段Key
            /// </summary>
            public const string ORM_BOMDenominator = "BOMDenominator";

            /// <summary>
            /// [优先级FPriority]元数据字段Key
            /// </summary>
            public const string KEY_FPriority = "FPriority";

            /// <summary>
            /// [优先级]影射元数据字段Key
            /// </summary>
            public const string ORM_Priority = "Priority";

            /// <summary>
            /// [辅料基本单位分子FBaseNumerator]元数据字段Key
            /// </summary>
            public const string KEY_FBaseNumerator = "FBaseNumerator";

            /// <summary>
            /// [辅料基本单位分子]影射元数据字段Key
            /// </summary>
            public const string ORM_BaseNumerator = "BaseNumerator";

            /// <summary>
            /// [基本单位固定损耗FBaseFixScrapQTY]元数据字段Key
            /// </summary>
            public const string KEY_FBaseFixScrapQTY = "FBaseFixScrapQTY";

            /// <summary>
            /// [基本单位固定损耗]影射元数据字段Key
            /// </summary>
            public const string ORM_BaseFixScrapQTY = "BaseFixScrapQTY";

            /// <summary>
            /// [预留类型FReserveType]元数据字段Key
            /// </summary>
            public const string KEY_FReserveType = "FReserveType";

            /// <summary>
            /// [预留类型]影射元数据字段Key
            /// </summary>
            public const string ORM_ReserveType = "ReserveType";

            /// <summary>
            /// [辅料基本单位分母FBASEDENOMINATOR]元数据字段Key
            /// </summary>
            public const string KEY_FBASEDENOMINATOR = "FBASEDENOMINATOR";

            /// <summary>
            /// [辅料基本单位分母]影射元数据字段Key
            /// </summary>
            public const string ORM_BaseDenominator = "BaseDenominator";

            /// <summary>
            /// [替代策略FReplacePolicy]元数据字段Key
            /// </summary>
            public const string KEY_FReplacePolicy = "FReplacePolicy";

            /// <summary>
            /// [替代策略]影射元数据字段Key
            /// </summary>
            public const string ORM_ReplacePolicy = "ReplacePolicy";

            /// <summary>
            /// [替换关系类型FReplaceType]元数据字段Key
            /// </summary>
            public const string KEY_FReplaceType = "FReplaceType";

            /// <summary>
            /// [替换关系类型]影射元数据字段Key
            /// </summary>
            public const string ORM_ReplaceType = "ReplaceType";

            /// <summary>
            /// [替代优先级FReplacePriority]元数据字段Key
            /// </summary>
            public const string KEY_FReplacePriority = "FReplacePriority";

            /// <summary>
            /// [替代优先级]影射元数据字段Key
            /// </summary>
            public const string ORM_ReplacePriority = "ReplacePriority";

            /// <summary>
            /// [辅助属性FAuxPropID]元数据字段Key
            /// </summary>
            public const string KEY_FAuxPropID = "FAuxPropID";

            /// <summary>
            /// [辅助属性]影射元数据字段Key
            /// </summary>
            public const string ORM_AuxPropID = "AuxPropID";

            /// <summary>
            /// [超领控制模式FOverControlMode]元数据字段Key
            /// </summary>
            public const string KEY_FOverControlMode = "FOverControlMode";

            /// <summary>
            /// [超领控制模式]影射元数据字段Key
            /// </summary>
            public const string ORM_OverControlMode = "OverControlMode";

            /// <summary>
            /// [舍入规则FSMId]元数据字段Key
            /// </summary>
            public const string KEY_FSMId = "FSMId";

            /// <summary>
            /// [舍入规则]影射元数据字段Key
            /// </summary>
            public const string ORM_SMId = "SMId";
            /// <summary>
            /// [舍入规则_内码]影射元数据字段Key
            /// </summary>
            public const string ORM_SMId_Id = "SMId_Id";

            /// <summary>
            /// [舍入规则条目FSMEntryId]元数据字段Key
            /// </summary>
            public const string KEY_FSMEntryId = "FSMEntryId";

            /// <summary>
            /// [舍入规则条目]影射元数据字段Key
            /// </summary>
            public const string ORM_SMEntryId = "SMEntryId";

            /// <summary>
            /// [下级供货组织FChildSupplyOrgId]元数据字段Key
            /// </summary>
            public const string KEY_FChildSupplyOrgId = "FChildSupplyOrgId";

            /// <summary>
            /// [下级供货组织]影射元数据字段Key
            /// </summary>
            public const string ORM_ChildSupplyOrgId = "ChildSupplyOrgId";
            /// <summary>
            /// [下级供货组织_内码]影射元数据字段Key
            /// </summary>
            public const string ORM_ChildSupplyOrgId_Id = "ChildSupplyOrgId_Id";

            /// <summary>
            /// [领料顺序FOptQueue]元数据字段Key
            /// </summary>
            public const string KEY_FOptQueue = "FOptQueue";

            /// <summary>
            /// [领料顺序]影射元数据字段Key
            /// </summary>
            public const string ORM_OptQueue = "OptQueue";

            /// <summary>
            /// [库存状态FStockStatusId]元数据字段Key
            /// </summary>
            public const string KEY_FStockStatusId = "FStockStatusId";

            /// <summary>
            /// [库存状态]影射元数据字段Key
            /// </summary>
            public const string ORM_StockStatusId = "StockStatusId";
            /// <summary>
            /// [库存状态_内码]影射元数据字段Key
            /// </summary>
            public const string ORM_StockStatusId_Id = "StockStatusId_Id";

            /// <summary>
            /// [委外领料组织FEntrustPickOrgId]元数据字段Key
            /// </summary>
            public const string KEY_FEntrustPickOrgId = "FEntrustPickOrgId";

            /// <summary>
            /// [委外领料组织]影射元数据字段Key
            /// </summary>
            public const string ORM_EntrustPickOrgId = "EntrustPickOrgId";
            /// <summary>
            /// [委外领料组织_内码]影射元数据字段Key
            /// </summary>
            public const string ORM_EntrustPickOrgId_Id = "EntrustPickOrgId_Id";

            /// <summary>
            /// [工序号FOperID]元数据字段Key
            /// </summary>
            public const string KEY_FOperID = "FOperID";

            /// <summary>
            /// [工序号]影射元数据字段Key
            /// </summary>
            public const string ORM_OperID = "OperID";

            /// <summary>
            /// [批号FLot]元数据字段Key
            /// </summary>
            public const string KEY_FLot = "FLot";

            /// <summary>
            /// [批号]影射元数据字段Key
            /// </summary>
            public const string ORM_Lot = "Lot";
            /// <summary>
            /// [批号_内码]影射元数据字段Key
            /// </summary>
            public const string ORM_Lot_Id = "Lot_Id";

            /// <summary>
            /// [生产位置FPositionNO]元数据字段Key
            /// </summary>
            public const string KEY_FPositionNO = "FPositionNO";

            /// <summary>
            /// [生产位置]影射元数据字段Key
            /// </summary>
            public const string ORM_PositionNO = "PositionNO";

            /// <summary>
            /// [偏置日期FOffsetTime]元数据字段Key
            /// </summary>
            public const string KEY_FOffsetTime = "FOffsetTime";

            /// <summary>
            /// [偏置日期]影射元数据字段Key
            /// </summary>
            public const string ORM_OffsetTime = "OffsetTime";

            /// <summary>
            /// [时间单位FTimeUnit_2]元数据字段Key
            /// </summary>
            public const string KEY_FTimeUnit2 = "FTimeUnit2";

            /// <summary>
            /// [时间单位]影射元数据字段Key
            /// </summary>
            public const string ORM_TimeUnit = "TimeUnit";

            /// <summary>
            /// [适应加工类型FProcessID]元数据字段Key
            /// </summary>
            public const string KEY_FProcessID = "FProcessID";

            /// <summary>
            /// [适应加工类型]影射元数据字段Key
            /// </summary>
            public const string ORM_ProcessID = "ProcessID";
            /// <summary>
            /// [适应加工类型_内码]影射元数据字段Key
            /// </summary>
            public const string ORM_ProcessID_Id = "ProcessID_Id";

            /// <summary>
            /// [备注FMEMO_1]元数据字段Key
            /// </summary>
            public const string KEY_FMEMO1 = "FMEMO1";

            /// <summary>
            /// [备注]影射元数据字段Key
            /// </summary>
            public const string ORM_MEMO = "MEMO";

            /// <summary>
            /// [发料控制方式FIssueType]元数据字段Key
            /// </summary>
            public const string KEY_FIssueType = "FIssueType";

            /// <summary>
            /// [发料控制方式]影射元数据字段Key
            /// </summary>
            public const string ORM_IssueType = "IssueType";

            /// <summary>
            /// [倒冲方式FBackFlushType]元数据字段Key
            /// </summary>
            public const string KEY_FBackFlushType = "FBackFlushType";

            /// <summary>
            /// [倒冲方式]影射元数据字段Key
            /// </summary>
            public const string ORM_BackFlushType = "BackFlushType";

            /// <summary>
            /// [仓库FStockID]元数据字段Key
            /// </summary>
            public const string KEY_FStockID = "FStockID";

            /// <summary>
            /// [仓库]影射元数据字段Key
            /// </summary>
            public const string ORM_StockID = "StockID";
            /// <summary>
            /// [仓库_内码]影射元数据字段Key
            /// </summary>
            public const string ORM_StockID_Id = "StockID_Id";

            /// <summary>
            /// [仓位FStockLOCID]元数据字段Key
            /// </summary>
            public const string KEY_FStockLOCID = "FStockLOCID";

            /// <summary>
            /// [仓位]影射元数据字段Key
            /// </summary>
            public const string ORM_StockLocID = "StockLocID";

            /// <summary>
            /// [移出组织FSrcTransOrgId]元数据字段Key
            /// </summary>
            public const string KEY_FSrcTransOrgId = "FSrcTransOrgId";

            /// <summary>
            /// [移出组织]影射元数据字段Key
            /// </summary>
            public const string ORM_SrcTransOrgId = "SrcTransOrgId";
            /// <summary>
            /// [移出组织_内码]影射元数据字段Key
            /// </summary>
            public const string ORM_SrcTransOrgId_Id = "SrcTransOrgId_Id";

            /// <summary>
            /// [移出仓库FSrcTransStockId]元数据字段Key
            /// </summary>
            public const string KEY_FSrcTransStockId = "FSrcTransStockId";

            /// <summary>
            /// [移出仓库]影射元数据字段Key
            /// </summary>
            public const string ORM_SrcTransStockId = "SrcTransStockId";
            /// <summary>
            /// [移出仓库_内码]影射元数据字段Key
            /// </summary>
            public const string ORM_SrcTransStockId_Id = "SrcTransStockId_Id";

            /// <summary>
            /// [移出仓位FSrcTransStockLocId]元数据字段Key
            /// </summary>
            public const string KEY_FSrcTransStockLocId = "FSrcTransStockLocId";

            /// <summary>
            /// [移出仓位]影射元数据字段Key
            /// </summary>
            public const string ORM_SrcTransStockLocId = "SrcTransStockLocId";

            /// <summary>
            /// [已调拨数量FTranslateQty]元数据字段Key
            /// </summary>
            public const string KEY_FTranslateQty = "FTranslateQty";

            /// <summary>
            /// [已调拨数量]影射元数据字段Key
            /// </summary>
            public const string ORM_TranslateQty = "TranslateQty";

            /// <summary>
            /// [已领料数量FPickedQty]元数据字段Key
            /// </summary>
            public const string KEY_FPickedQty = "FPickedQty";

            /// <summary>
            /// [已领料数量]影射元数据字段Key
            /// </summary>
            public const string ORM_PickedQty = "PickedQty";

            /// <summary>
            /// [已补领数量FRePickedQty]元数据字段Key
            /// </summary>
            public const string KEY_FRePickedQty = "FRePickedQty";

            /// <summary>
            /// [已补领数量]影射元数据字段Key
            /// </summary>
            public const string ORM_RePickedQty = "RePickedQty";

            /// <summary>
            /// [已超损数量FScrapQty]元数据字段Key
            /// </summary>
            public const string KEY_FScrapQty = "FScrapQty";

            /// <summary>
            /// [已超损数量]影射元数据字段Key
            /// </summary>
            public const string ORM_ScrapQty = "ScrapQty";

            /// <summary>
            /// [已良品退库数量FGoodReturnQty]元数据字段Key
            /// </summary>
            public const string KEY_FGoodReturnQty = "FGoodReturnQty";

            /// <summary>
            /// [已良品退库数量]影射元数据字段Key
            /// </summary>
            public const string ORM_GoodReturnQty = "GoodReturnQty";

            /// <summary>
            /// [已加工不良退库数量FProcessDefectReturnQty]元数据字段Key
            /// </summary>
            public const string KEY_FProcessDefectReturnQty = "FProcessDefectReturnQty";

            /// <summary>
            /// [已加工不良退库数量]影射元数据字段Key
            /// </summary>
            public const string ORM_ProcessDefectReturnQty = "ProcessDefectReturnQty";

            /// <summary>
            /// [消耗数量FConsumeQty]元数据字段Key
            /// </summary>
            public const string KEY_FConsumeQty = "FConsumeQty";

            /// <summary>
            /// [消耗数量]影射元数据字段Key
            /// </summary>
            public const string ORM_ConsumeQty = "ConsumeQty";

            /// <summary>
            /// [在制数量FWipQty]元数据字段Key
            /// </summary>
            public const string KEY_FWipQty = "FWipQty";

            /// <summary>
            /// [在制数量]影射元数据字段Key
            /// </summary>
            public const string ORM_WipQty = "WipQty";

            /// <summary>
            /// [参与领料量FSelPickedQty]元数据字段Key
            /// </summary>
            public const string KEY_FSelPickedQty = "FSelPickedQty";

            /// <summary>
            /// [参与领料量]影射元数据字段Key
            /// </summary>
            public const string ORM_SelPickedQty = "SelPickedQty";

            /// <summary>
            /// [参与调拨量FSelTranslateQty]元数据字段Key
            /// </summary>
            public const string KEY_FSelTranslateQty = "FSelTranslateQty";

            /// <summary>
            /// [参与调拨量]影射元数据字段Key
            /// </summary>
            public const string ORM_SelTranslateQty = "SelTranslateQty";

            /// <summary>
            /// [是否跳过FIsSkip]元数据字段Key
            /// </summary>
            public const string KEY_FIsSkip = "FIsSkip";

            /// <summary>
            /// [是否跳过]影射元数据字段Key
            /// </summary>
            public const string ORM_IsSkip = "IsSkip";

            /// <summary>
            /// [参与补领量FSelRePickedQty]元数据字段Key
            /// </summary>
            public const string KEY_FSelRePickedQty = "FSelRePickedQty";

            /// <summary>
            /// [参与补领量]影射元数据字段Key
            /// </summary>
            public const string ORM_SelRePickedQty = "SelRePickedQty";

            /// <summary>
            /// [理论补料点量FISMinIssueQty]元数据字段Key
            /// </summary>
            public const string KEY_FISMinIssueQty = "FISMinIssueQty";

            /// <summary>
            /// [理论补料点量]影射元数据字段Key
            /// </summary>
            public const string ORM_ISMinIssueQty = "ISMinIssueQty";

            /// <summary>
            /// [参与加工不良退库量FSelPrcdReturnQty]元数据字段Key
            /// </summary>
            public const string KEY_FSelPrcdReturnQty = "FSelPrcdReturnQty";

            /// <summary>
            /// [参与加工不良退库量]影射元数据字段Key
            /// </summary>
            public const string ORM_SelPrcdReturnQty = "SelPrcdReturnQty";

            /// <summary>
            /// [是否允许超损FIsGetScrap]元数据字段Key
            /// </summary>
            public const string KEY_FIsGetScrap = "FIsGetScrap";

            /// <summary>
            /// [是否允许超损]影射元数据字段Key
            /// </summary>
            public const string ORM_IsGetScrapd = "IsGetScrapd";

            /// <summary>
            /// [BOM子项类型FPPBomEntryType]元数据字段Key
            /// </summary>
            public const string KEY_FPPBomEntryType = "FPPBomEntryType";

            /// <summary>
            /// [BOM子项类型]影射元数据字段Key
            /// </summary>
            public const string ORM_PPBomEntryType = "PPBomEntryType";

            /// <summary>
            /// [基本单位已建议预留数量FBaseStockReadyQty]元数据字段Key
            /// </summary>
            public const string KEY_FBaseStockReadyQty = "FBaseStockReadyQty";

            /// <summary>
            /// [基本单位已建议预留数量]影射元数据字段Key
            /// </summary>
            public const string ORM_BaseStockReadyQty = "BaseStockReadyQty";

            /// <summary>
            /// [已建议预留数量FStockReadyQty]元数据字段Key
            /// </summary>
            public const string KEY_FStockReadyQty = "FStockReadyQty";

            /// <summary>
            /// [已建议预留数量]影射元数据字段Key
            /// </summary>
            public const string ORM_StockReadyQty = "StockReadyQty";

            /// <summary>
            /// [BOM分录内码FBOMEntryID]元数据字段Key
            /// </summary>
            public const string KEY_FBOMEntryID = "FBOMEntryID";

            /// <summary>
            /// [BOM分录内码]影射元数据字段Key
            /// </summary>
            public const string ORM_BOMEntryID = "BOMEntryID";

            /// <summary>
            /// [父(节点)行内码FParentRowId]元数据字段Key
            /// </summary>
            public const string KEY_FParentRowId = "FParentRowId";

            /// <summary>
            /// [父(节点)行内码]影射元数据字段Key
            /// </summary>
            public const string ORM_ParentRowId = "ParentRowId";

            /// <summary>
            /// [节点标识FRowExpandType]元数据字段Key
            /// </summary>
            public const string KEY_FRowExpandType = "FRowExpandType";

            /// <summary>
            /// [节点标识]影射元数据字段Key
            /// </summary>
            public const string ORM_RowExpandType = "RowExpandType";

            /// <summary>
            /// [树节点行内码FRowId]元数据字段Key
            /// </summary>
            public const string KEY_FRowId = "FRowId";

            /// <summary>
            /// [树节点行内码]影射元数据字段Key
            /// </summary>
            public const string ORM_RowId = "RowId";

            /// <summary>
            /// [项目号FProjectNO]元数据字段Key
            /// </summary>
            public const string KEY_FProjectNO = "FProjectNO";

            /// <summary>
            /// [项目号]影射元数据字段Key
            /// </summary>
            public const string ORM_ProjectNO = "ProjectNO";

            /// <summary>
            /// [基本单位标准需求量FBaseStdQty]元数据字段Key
            /// </summary>
            public const string KEY_FBaseStdQty = "FBaseStdQty";

            /// <summary>
            /// [基本单位标准需求量]影射元数据字段Key
            /// </summary>
            public const string ORM_BaseStdQty = "BaseStdQty";

            /// <summary>
            /// [基本单位需求量FBaseNeedQty]元数据字段Key
            /// </summary>
            public const string KEY_FBaseNeedQty = "FBaseNeedQty";

            /// <summary>
            /// [基本单位需求量]影射元数据字段Key
            /// </summary>
            public const string ORM_BaseNeedQty = "BaseNeedQty";

            /// <summary>
            /// [基本单位FBaseUnitID_1]元数据字段Key
            /// </summary>
            public const string KEY_FBaseUnitID1 = "FBaseUnitID1";

            /// <summary>
            /// [基本单位]影射元数据字段Key
            /// </summary>
            public const string ORM_BaseUnitID = "BaseUnitID";
            /// <summary>
            /// [基本单位_内码]影射元数据字段Key
            /// </summary>
            public const string ORM_BaseUnitID_Id = "BaseUnitID_Id";

            /// <summary>
            /// [基本单位应发数量FBaseMustQty]元数据字段Key
            /// </summary>
            public const string KEY_FBaseMustQty = "FBaseMustQty";

            /// <summary>
            /// [基本单位应发数量]影射元数据字段Key
            /// </summary>
            public const string ORM_BaseMustQty = "BaseMustQty";

            /// <summary>
            /// [基本单位已领料数量FBasePickedQty]元数据字段Key
            /// </summary>
            public const string KEY_FBasePickedQty = "FBasePickedQty";

            /// <summary>
            /// [基本单位已领料数量]影射元数据字段Key
            /// </summary>
            public const string ORM_BasePickedQty = "BasePickedQty";

            /// <summary>
            /// [基本单位已补领数量FBaseRepickedQty]元数据字段Key
            /// </summary>
            public const string KEY_FBaseRepickedQty = "FBaseRepickedQty";

            /// <summary>
            /// [基本单位已补领数量]影射元数据字段Key
            /// </summary>
            public const string ORM_BaseRepickedQty = "BaseRepickedQty";

            /// <summary>
            /// [基本单位已超损数量FBaseScrapQty]元数据字段Key
            /// </summary>
            public const string KEY_FBaseScrapQty = "FBaseScrapQty";

            /// <summary>
            /// [基本单位已超损数量]影射元数据字段Key
            /// </summary>
            public const string ORM_BaseScrapQty = "BaseScrapQty";

            /// <summary>
            /// [基本单位已良品退库数量FBaseGoodReturnQty]元数据字段Key
            /// </summary>
            public const string KEY_FBaseGoodReturnQty = "FBaseGoodReturnQty";

            /// <summary>
            /// [基本单位已良品退库数量]影射元数据字段Key
            /// </summary>
            public const string ORM_BaseGoodReturnQty = "BaseGoodReturnQty";

            /// <summary>
            /// [基本单位已投入不良退库数量FBaseIncDefectReturnQty]元数据字段Key
            /// </summary>
            public const string KEY_FBaseIncDefectReturnQty = "FBaseIncDefectReturnQty";

            /// <summary>
            /// [基本单位已投入不良退库数量]影射元数据字段Key
            /// </summary>
            public const string ORM_BaseIncDefectReturnQty = "BaseIncDefectReturnQty";

            /// <summary>
            /// [基本单位已加工不良品退库数量FBasePrcDefectReturnQty]元数据字段Key
            /// </summary>
            public const string KEY_FBasePrcDefectReturnQty = "FBasePrcDefectReturnQty";

            /// <summary>
            /// [供料类型FSupplyMode]元数据字段Key
            /// </summary>
            public const string KEY_FSupplyMode = "FSupplyMode";

            ///<summary>
            ///供料类型影射元数据字段Key
            ///</summary>
            public const string ORM_SupplyMode = "SupplyMode";

            /// <summary>
            /// [基本单位已加工不良品退库数量]影射元数据字段Key
            /// </summary>
            public const string ORM_BasePrcDefectReturnQty = "BasePrcDefectReturnQty";

            /// <summary>
            /// [基本单位消耗数量FBaseConsumeQty]元数据字段Key
            /// </summary>
            public const string KEY_FBaseConsumeQty = "FBaseConsumeQty";

            /// <summary>
            /// [基本单位消耗数量]影射元数据字段Key
            /// </summary>
            public const string ORM_BaseConsumeQty = "BaseConsumeQty";

            /// <summary>
            /// [基本单位在制数量FBaseWipQty]元数据字段Key
            /// </summary>
            public const string KEY_FBaseWipQty = "FBaseWipQty";

            /// <summary>
            /// [基本单位在制数量]影射元数据字段Key
            /// </summary>
            public const string ORM_BaseWipQty = "BaseWipQty";

            /// <summary>
            /// [基本单位参与良品退库数量FBaseSelGoodReturnQty]元数据字段Key
            /// </summary>
            public const string KEY_FBaseSelGoodReturnQty = "FBaseSelGoodReturnQty";

            /// <summary>
            /// [基本单位参与良品退库数量]影射元数据字段Key
            /// </summary>
            public const string ORM_BaseSelGoodReturnQty = "BaseSelGoodReturnQty";

            /// <summary>
            /// [基本单位参与投入不良退库量FBaseSelIncDefectReturnQty]元数据字段Key
            /// </summary>
            public const string KEY_FBaseSelIncDefectReturnQty = "FBaseSelIncDefectReturnQty";

            /// <summary>
            /// [基本单位参与投入不良退库量]影射元数据字段Key
            /// </summary>
            public const string ORM_BaseSelIncDefectReturnQty = "BaseSelIncDefectReturnQty";

            /// <summary>
            /// [基本单位参与加工不良退库量FBaseSelPrcDefectReturnQty]元数据字段Key
            /// </summary>
            public const string KEY_FBaseSelPrcDefectReturnQty = "FBaseSelPrcDefectReturnQty";

            /// <summary>
            /// [基本单位参与加工不良退库量]影射元数据字段Key
            /// </summary>
            public const string ORM_BaseSelPrcDefectReturnQty = "BaseSelPrcDefectReturnQty";

            /// <summary>
            /// [基本单位参与领料量FBaseSelPickedQty]元数据字段Key
            /// </summary>
            public const string KEY_FBaseSelPickedQty = "FBaseSelPickedQty";

            /// <summary>
            /// [基本单位参与领料量]影射元数据字段Key
            /// </summary>
            public const string ORM_BaseSelPickedQty = "BaseSelPickedQty";

            /// <summary>
            /// [基本单位参与补领量FBaseSelRePickedQty]元数据字段Key
            /// </summary>
            public const string KEY_FBaseSelRePickedQty = "FBaseSelRePickedQty";

            /// <summary>
            /// [基本单位参与补领量]影射元数据字段Key
            /// </summary>
            public const string ORM_BaseSelRePickedQty = "BaseSelRePickedQty";

            /// <summary>
            /// [基本单位参与加工不良退库量FBaseSelPrcdReturnQty]元数据字段Key
            /// </summary>
            public const string KEY_FBaseSelPrcdReturnQty = "FBaseSelPrcdReturnQty";

            /// <summary>
            /// [基本单位参与加工不良退库量]影射元数据字段Key
            /// </summary>
            public const string ORM_BaseSelPrcdReturnQty = "BaseSelPrcdReturnQty";

            /// <summary>
            /// [基本单位参与调拨量FBaseSelTranslateQty]元数据字段Key
            /// </summary>
            public const string KEY_FBaseSelTranslateQty = "FBaseSelTranslateQty";

            /// <summary>
            /// [基本单位参与调拨量]影射元数据字段Key
            /// </summary>
            public const string ORM_BaseSelTranslateQty = "BaseSelTranslateQty";

            /// <summary>
            /// [基本单位已调拨数量FBaseTranslateQty]元数据字段Key
            /// </summary>
            public const string KEY_FBaseTranslateQty = "FBaseTranslateQty";

            /// <summary>
            /// [基本单位已调拨数量]影射元数据字段Key
            /// </summary>
            public const string ORM_BaseTranslateQty = "BaseTranslateQty";

            /// <summary>
            /// [基本单位不合格品退货库存单位数量FBaseReturnNoOkQty]元数据字段Key
            /// </summary>
            public const string KEY_FBaseReturnNoOkQty = "FBaseReturnNoOkQty";

            /// <summary>
            /// [基本单位不合格品退货库存单位数量]影射元数据字段Key
            /// </summary>
            public const string ORM_BaseReturnNoOkQty = "BaseReturnNoOkQty";

            /// <summary>
            /// [不合格品退货库存单位数量FReturnNoOkQty]元数据字段Key
            /// </summary>
            public const string KEY_FReturnNoOkQty = "FReturnNoOkQty";

            /// <summary>
            /// [不合格品退货库存单位数量]影射元数据字段Key
            /// </summary>
            public const string ORM_ReturnNoOkQty = "ReturnNoOkQty";

            /// <summary>
            /// [生产订单类型FMoType_1]元数据字段Key
            /// </summary>
            public const string KEY_FMoType1 = "FMoType1";

            /// <summary>
            /// [生产订单类型]影射元数据字段Key
            /// </summary>
            public const string ORM_MOType = "MOType";
            /// <summary>
            /// [生产订单类型_内码]影射元数据字段Key
            /// </summary>
            public const string ORM_MOType_Id = "MOType_Id";

            /// <summary>
            /// [生产订单编号FMoBillNo_1]元数据字段Key
            /// </summary>
            public const string KEY_FMoBillNo1 = "FMoBillNo1";

            /// <summary>
            /// [生产订单编号]影射元数据字段Key
            /// </summary>
            public const string ORM_MoBillNo = "MoBillNo";

            /// <summary>
            /// [生产订单内码FMoId_1]元数据字段Key
            /// </summary>
            public const string KEY_FMoId1 = "FMoId1";

            /// <summary>
            /// [生产订单内码]影射元数据字段Key
            /// </summary>
            public const string ORM_MoId = "MoId";

            /// <summary>
            /// [生产订单行内码FMoEntryId_1]元数据字段Key
            /// </summary>
            public const string KEY_FMoEntryId1 = "FMoEntryId1";

            /// <summary>
            /// [生产订单行内码]影射元数据字段Key
            /// </summary>
            public const string ORM_MoEntryId = "MoEntryId";

            /// <summary>
            /// [生产订单行号FMoEntrySeq_1]元数据字段Key
            /// </summary>
            public const string KEY_FMoEntrySeq1 = "FMoEntrySeq1";

            /// <summary>
            /// [生产订单行号]影射元数据字段Key
            /// </summary>
            public const string ORM_MoEntrySeq = "MoEntrySeq";

            /// <summary>
            /// [辅料基本单位BOM分子FBaseBOMNumerator]元数据字段Key
            /// </summary>
            public const string KEY_FBaseBOMNumerator = "FBaseBOMNumerator";

            /// <summary>
            /// [辅料基本单位BOM分子]影射元数据字段Key
            /// </summary>
            public const string ORM_BaseBOMNumerator = "BaseBOMNumerator";

            /// <summary>
            /// [货主FOwnerID]元数据字段Key
            /// </summary>
            public const string KEY_FOwnerID = "FOwnerID";

            /// <summary>
            /// [货主]影射元数据字段Key
            /// </summary>
            public const string ORM_OwnerID = "OwnerID";
            /// <summary>
            /// [货主_内码]影射元数据字段Key
            /// </summary>
            public const string ORM_OwnerID_Id = "OwnerID_Id";

            /// <summary>
            /// [子项货主类型FOwnerTypeId]元数据字段Key
            /// </summary>
            public const string KEY_FOwnerTypeId = "FOwnerTypeId";

            /// <summary>
            /// [子项货主类型]影射元数据字段Key
            /// </summary>
            public const string ORM_OwnerTypeId = "OwnerTypeId";

            /// <summary>
            /// [辅料基本单位BOM分母FBASEBOMDENOMINATOR]元数据字段Key
            /// </summary>
            public const string KEY_FBASEBOMDENOMINATOR = "FBASEBOMDENOMINATOR";

            /// <summary>
            /// [辅料基本单位BOM分母]影射元数据字段Key
            /// </summary>
            public const string ORM_BaseBomDenominator = "BaseBomDenominator";

            /// <summary>
            /// [超领申请流程FBFLowId]元数据字段Key
            /// </summary>
            public const string KEY_FBFLowId = "FBFLowId";

            /// <summary>
            /// [超领申请流程]影射元数据字段Key
            /// </summary>
            public const string ORM_BFLowId = "BFLowId";
            /// <summary>
            /// [超领申请流程_内码]影射元数据字段Key
            /// </summary>
            public const string ORM_BFLowId_Id = "BFLowId_Id";

            /// <summary>
            /// [已投入不良退库数量FINCDefectReturnQty]元数据字段Key
            /// </summary>
            public const string KEY_FINCDefectReturnQty = "FINCDefectReturnQty";

            /// <summary>
            /// [已投入不良退库数量]影射元数据字段Key
            /// </summary>
            public const string ORM_INCDefectReturnQty = "INCDefectReturnQty";

            /// <summary>
            /// [最远工序计划外分录内码FPathEntryID]元数据字段Key
            /// </summary>
            public const string KEY_FPathEntryID = "FPathEntryID";

            /// <summary>
            /// [最远工序计划外分录内码]影射元数据字段Key
            /// </summary>
            public const string ORM_PathEntryID = "PathEntryID";

            /// <summary>
            /// [变更人FUPDATERID]元数据字段Key
            /// </summary>
            public const string KEY_FUPDATERID = "FUPDATERID";

            /// <summary>
            /// [变更人]影射元数据字段Key
            /// </summary>
            public const string ORM_UPDATERID = "UPDATERID";
            /// <summary>
            /// [变更人_内码]影射元数据字段Key
            /// </summary>
            public const string ORM_UPDATERID_Id = "UPDATERID_Id";

            /// <summary>
            /// [变更日期FUPDateDate]元数据字段Key
            /// </summary>
            public const string KEY_FUPDateDate = "FUPDateDate";

            /// <summary>
            /// [变更日期]影射元数据字段Key
            /// </summary>
            public const string ORM_UPDateDate = "UPDateDate";

            /// <summary>
            /// [未领料数量FNoPickedQty]元数据字段Key
            /// </summary>
            public const string KEY_FNoPickedQty = "FNoPickedQty";

            /// <summary>
            /// [未领料数量]影射元数据字段Key
            /// </summary>
            public const string ORM_NoPickedQty = "NoPickedQty";

            /// <summary>
            /// [基本单位未领料数量FBaseNoPickedQty]元数据字段Key
            /// </summary>
            public const string KEY_FBaseNoPickedQty = "FBaseNoPickedQty";

            /// <summary>
            /// [基本单位未领料数量]影射元数据字段Key
            /// </summary>
            public const string ORM_BaseNoPickedQty = "BaseNoPickedQty";

            /// <summary>
            /// [预锁定数量FBaseInventoryQty]元数据字段Key
            /// </summary>
            public const string KEY_FBaseInventoryQty = "FBaseInventoryQty";

            /// <summary>
            /// [预锁定数量]影射元数据字段Key
            /// </summary>
            public const string ORM_BaseInventoryQty = "BaseInventoryQty";

            /// <summary>
            ///预锁定数量FInventoryQty元数据字段Key
            /// </summary>
            public const string KEY_FInventoryQty = "FInventoryQty";

            /// <summary>
            ///预锁定数量影射元数据字段Key
            /// </summary>
            public const string ORM_InventoryQty = "InventoryQty";
            #endregion
        }
        #endregion

        #region FEntity_Link CONST
        /// <summary>
        /// 表体映射平台字段字段表单标识
        /// </summary>
        public static class CONST_FEntity_Link
        {
            #region Define

            /// <summary>
            /// FEntity_Link
            /// </summary>
            public const string ENTITY_FEntity_Link = "FEntity_Link";


            /// <summary>
            /// 映射单据FEntity_Link映射表单标识
            /// </summary>
            public const string ENTITY_ORM_FEntity_Link = "FEntity_Link";


            /// <summary>
            /// 表单FEntity_Link映射关联关系表名
            /// </summary>
            public const string ENTITY_TABLE_T_PRD_PPBOMENTRY_LK = "T_PRD_PPBOMENTRY_LK";
            #endregion

            #region 影射加载元数据字段Key
            /// <summary>
            /// [FLinkId]元数据字段Key
            /// </summary>
            public const string KEY_FLinkId = "FLinkId";

            /// <summary>
            /// [FFlowId]元数据字段Key
            /// </summary>
            public const string KEY_FEntity_Link_FFlowId = "FEntity_Link_FFlowId";

            /// <summary>
            /// [FFlowId]影射元数据字段Key
            /// </summary>
            public const string ORM_FlowId = "FlowId";

            /// <summary>
            /// [FFlowLineId]元数据字段Key
            /// </summary>
            public const string KEY_FEntity_Link_FFlowLineId = "FEntity_Link_FFlowLineId";

            /// <summary>
            /// [FFlowLineId]影射元数据字段Key
            /// </summary>
            public const string ORM_FlowLineId = "FlowLineId";

            /// <summary>
            /// [FRuleId]元数据字段Key
            /// </summary>
            public const string KEY_FEntity_Link_FRuleId = "FEntity_Link_FRuleId";

            /// <summary>
            /// [FRuleId]影射元数据字段Key
            /// </summary>
            public const string ORM_RuleId = "RuleId";

            /// <summary>
            /// [FSTableId]元数据字段Key
            /// </summary>
            public const string KEY_FEntity_Link_FSTableId = "FEntity_Link_FSTableId";

            /// <summary>
            /// [来源表内码]影射元数据字段Key
            /// </summary>
            public const string ORM_STableId = "STableId";

            /// <summary>
            /// [FEntity_Link_FSTableName]元数据字段Key
            /// </summary>
            public const string KEY_FEntity_Link_FSTableName = "FEntity_Link_FSTableName";

            /// <summary>
            /// [来源表名]影射元数据字段Key
            /// </summary>
            public const string ORM_STableName = "STableName";

            /// <summary>
            /// [FSBillId]元数据字段Key
            /// </summary>
            public const string KEY_FEntity_Link_FSBillId = "FEntity_Link_FSBillId";

            /// <summary>
            /// [来源单据内码]影射元数据字段Key
            /// </summary>
            public const string ORM_SBillId = "SBillId";

            /// <summary>
            /// [FSId]元数据字段Key
            /// </summary>
            public const string KEY_FEntity_Link_FSId = "FEntity_Link_FSId";

            /// <summary>
            /// [来源单据行内码]影射元数据字段Key
            /// </summary>
            public const string ORM_SId = "SId";

            /// <summary>
            /// [FBaseMustQtyOld]元数据字段Key
            /// </summary>
            public const string KEY_FEntity_Link_FBaseMustQtyOld = "FEntity_Link_FBaseMustQtyOld";

            /// <summary>
            /// [来源数量]影射元数据字段Key
            /// </summary>
            public const string ORM_BaseMustQtyOld = "BaseMustQtyOld";

            /// <summary>
            /// [FBaseMustQty]元数据字段Key
            /// </summary>
            public const string KEY_FEntity_Link_FBaseMustQty = "FEntity_Link_FBaseMustQty";

            /// <summary>
            /// [基本单位数量]影射元数据字段Key
            /// </summary>
            public const string ORM_BaseMustQty = "BaseMustQty";

            /// <summary>
            /// [FLnkTrackerId]元数据字段Key
            /// </summary>
            public const string KEY_FEntity_Link_FLnkTrackerId = "FEntity_Link_FLnkTrackerId";

            /// <summary>
            /// [FLnkTrackerId]影射元数据字段Key
            /// </summary>
            public const string ORM_FLnkTrackerId = "FLnkTrackerId";

            /// <summary>
            /// [FLnkSState]元数据字段Key
            /// </summary>
            public const string KEY_FEntity_Link_FLnkSState = "FEntity_Link_FLnkSState";

            /// <summary>
            /// [FLnkSState]影射元数据字段Key
            /// </summary>
            public const string ORM_FLnkSState = "FLnkSState";

            /// <summary>
            /// [FLnkAmount]元数据字段Key
            /// </summary>
            public const string KEY_FEntity_Link_FLnkAmount = "FEntity_Link_FLnkAmount";

            /// <summary>
            /// [FLnkAmount]影射元数据字段Key
            /// </summary>
            public const string ORM_FLnkAmount = "FLnkAmount";
            #endregion
        }
        #endregion

        #region CONST_FMenuBill
        /// <summary>
        /// 工艺路线BOM新建修改查看详细界面菜单项名称常量
        /// </summary>
        public static class CONST_FMenuBill
        {
            #region Bill
            /// <summary>
            /// 菜单Key:工具栏KeyToolBar
            /// </summary>
            public const string KEY_ToolBar = "ToolBar";

            /// <summary>
            /// 菜单Key:关闭KeytbClose
            /// </summary>
            public const string KEY_tbClose = "tbClose";

            /// <summary>
            /// 菜单Key:KeytbSplitSave
            /// </summary>
            public const string KEY_tbSplitSave = "tbSplitSave";

            /// <summary>
            /// 菜单Key:保存KeytbSave
            /// </summary>
            public const string KEY_tbSave = "tbSave";

            /// <summary>
            /// 菜单Key:暂存KeytbSaveTemp
            /// </summary>
            public const string KEY_tbSaveTemp = "tbSaveTemp";

            /// <summary>
            /// 菜单Key:KeytbAccessory
            /// </summary>
            public const string KEY_tbAccessory = "tbAccessory";

            /// <summary>
            /// 菜单Key:上一个工艺路线BOMKeytbSplitPrevious
            /// </summary>
            public const string KEY_tbSplitPrevious = "tbSplitPrevious";

            /// <summary>
            /// 菜单Key:KeytbPrevious
            /// </summary>
            public const string KEY_tbPrevious = "tbPrevious";

            /// <summary>
            /// 菜单Key:KeytbFirst
            /// </summary>
            public const string KEY_tbFirst = "tbFirst";

            /// <summary>
            /// 菜单Key:下一个KeytbSplitNext
            /// </summary>
            public const string KEY_tbSplitNext = "tbSplitNext";

            /// <summary>
            /// 菜单Key:
            /// </summary>
            public const string KEY_tbNext = "tbNext";

            /// <summary>
            /// 菜单Key:KeytbLast
            /// </summary>
            public const string KEY_tbLast = "tbLast";

            /// <summary>
            /// 菜单Key:KeytbSNew
            /// </summary>
            public const string KEY_tbSNew = "tbSNew";

            /// <summary>
            /// 菜单Key:新增KeytbNew
            /// </summary>
            public const string KEY_tbNew = "tbNew";

            /// <summary>
            /// 菜单Key:KeytbCopy
            /// </summary>
            public const string KEY_tbCopy = "tbCopy";

            /// <summary>
            /// 菜单Key:协同KeytbWBShare
            /// </summary>
            public const string KEY_tbWBShare = "tbWBShare";

            /// <summary>
            /// 菜单Key:列表KeytbCallList
            /// </summary>
            public const string KEY_tbCallList = "tbCallList";

            /// <summary>
            /// 菜单Key:KeytbSplitRelaQuery
            /// </summary>
            public const string KEY_tbSplitRelaQuery = "tbSplitRelaQuery";


            /// <summary>
            /// 菜单Key:KeytbSplitBussinessOpt
            /// </summary>
            public const string KEY_tbSplitBussinessOpt = "tbSplitBussinessOpt";

            /// <summary>
            /// 菜单Key:KeytbSplitBussinessQuery
            /// </summary>
            public const string KEY_tbSplitBussinessQuery = "tbSplitBussinessQuery";


            /// <summary>
            /// 菜单Key:KeytbWorkflowchart
            /// </summary>
            public const string KEY_tbWorkflowchart = "tbWorkflowchart";


            /// <summary>
            /// 菜单Key:选项列表KeytbOptionList
            /// </summary>
            public const string KEY_tbOptionList = "tbOptionList";


            /// <summary>
            /// 菜单Key:打印设置KeytbPrintSet
            /// </summary>
            public const string KEY_tbPrintSet = "tbPrintSet";

            /// <summary>
            /// 菜单Key:打印设置与打印之间的分隔符KeyPSeperator_999_5
            /// </summary>
            public const string KEY_PSeperator_999_5 = "PSeperator_999_5";

            /// <summary>
            /// 菜单Key:打印KeytbPrint
            /// </summary>
            public const string KEY_tbPrint = "tbPrint";

            /// <summary>
            /// 菜单Key:预览KeytbPreview
            /// </summary>
            public const string KEY_tbPreview = "tbPreview";

            /// <summary>
            /// 菜单Key:打印输出之间的分隔符KeyPSeperator_5
            /// </summary>
            public const string KEY_PSeperator_5 = "PSeperator_5";

            /// <summary>
            /// 菜单Key:预览与附件之间的分隔符KeyPSeperator_995
            /// </summary>
            public const string KEY_PSeperator_995 = "PSeperator_995";

            /// <summary>
            /// 菜单Key:下载附件KeytbB_BOS_FileDownLoad
            /// </summary>
            public const string KEY_tbB_BOS_FileDownLoad = "tbB_BOS_FileDownLoad";

            /// <summary>
            /// 菜单Key:在线查看附件KeytbB_BOS_FileOnLineView
            /// </summary>
            public const string KEY_tbB_BOS_FileOnLineView = "tbB_BOS_FileOnLineView";

            /// <summary>
            /// 菜单Key:处理工作流KeytbSplitSubmit
            /// </summary>
            public const string KEY_tbSplitSubmit = "tbSplitSubmit";

            /// <summary>
            /// 菜单Key:KeytbSplitApprove
            /// </summary>
            public const string KEY_tbSplitApprove = "tbSplitApprove";

            /// <summary>
            /// 菜单Key:审批KeytbApprove
            /// </summary>
            public const string KEY_tbApprove = "tbApprove";

            /// <summary>
            /// 菜单Key:驳回KeytbReject
            /// </summary>
            public const string KEY_tbReject = "tbReject";

            /// <summary>
            /// 菜单Key:KeytbSubmit
            /// </summary>
            public const string KEY_tbSubmit = "tbSubmit";

            /// <summary>
            /// 菜单Key:取消指派KeytbCancelAssign
            /// </summary>
            public const string KEY_tbCancelAssign = "tbCancelAssign";

            /// <summary>
            /// 菜单Key:流程跟踪KeytbTrackAllFlows
            /// </summary>
            public const string KEY_tbTrackAllFlows = "tbTrackAllFlows";

            /// <summary>
            /// 菜单Key:参数KeytbPara
            /// </summary>
            public const string KEY_tbPara = "tbPara";

            /// <summary>
            /// 菜单Key:KeySeperator_1
            /// </summary>
            public const string KEY_Seperator_1 = "Seperator_1";


            /// <summary>
            /// 菜单Key:
            /// </summary>
            public const string KEY_tbOption = "tbOption";

            /// <summary>
            /// 菜单Key:KeyPSeperator_999_1
            /// </summary>
            public const string KEY_PSeperator_999_1 = "PSeperator_999_1";

            /// <summary>
            /// 菜单Key:KeytbTrack
            /// </summary>
            public const string KEY_tbTrack = "tbTrack";

            /// <summary>
            /// 菜单Key:KeytbTrackDown
            /// </summary>
            public const string KEY_tbTrackDown = "tbTrackDown";

            /// <summary>
            /// 菜单Key:KeytbPull
            /// </summary>
            public const string KEY_tbPull = "tbPull";

            /// <summary>
            /// 菜单Key:KeytbPush
            /// </summary>
            public const string KEY_tbPush = "tbPush";

            /// <summary>
            /// 菜单Key:菜单分组项KeytbNew_MFG
            /// </summary>
            public const string KEY_tbNew_MFG = "tbNew_MFG";

            /// <summary>
            /// 菜单Key:Key
            /// </summary>
            public const string KEY_Seperator = "Seperator";

            /// <summary>
            /// 菜单Key:KeytbTrackUp
            /// </summary>
            public const string KEY_tbTrackUp = "tbTrackUp";

            /// <summary>
            /// 菜单Key:取消重新打开KeytbCancel
            /// </summary>
            public const string KEY_tbCancel = "tbCancel";

            /// <summary>
            /// 菜单Key:暂存KeytbSingleSave
            /// </summary>
            public const string KEY_tbSingleSave = "tbSingleSave";

            #endregion
        }
        #endregion

        #region CONST_FMenuList
        /// <summary>
        /// 工艺路线BOM列表界面菜单项名称常量
        /// </summary>
        public static class CONST_FMenuList
        {
            #region List

            /// <summary>
            /// 菜单Key:工具栏KeyToolBar
            /// </summary>
            public const string KEY_ToolBar = "ToolBar";

            /// <summary>
            /// KEY_复制KeytbCopy
            /// </summary>
            public const string KEY_tbCopy = "tbCopy";

            /// <summary>
            /// KEY_查看KeytbView
            /// </summary>
            public const string KEY_tbView = "tbView";

            /// <summary>
            /// KEY_删除KeytbDelete
            /// </summary>
            public const string KEY_tbDelete = "tbDelete";

            /// <summary>
            /// KEY_过滤KeytbFilter
            /// </summary>
            public const string KEY_tbFilter = "tbFilter";

            /// <summary>
            /// KEY_刷新KeytbRefresh
            /// </summary>
            public const string KEY_tbRefresh = "tbRefresh";

            /// <summary>
            /// KEY_关闭KeytbClose
            /// </summary>
            public const string KEY_tbClose = "tbClose";


            /// <summary>
            /// 菜单Key:新增KeytbNew
            /// </summary>
            public const string KEY_tbNew = "tbNew";

            /// <summary>
            /// 菜单Key:协同KeytbWBShare
            /// </summary>
            public const string KEY_tbWBShare = "tbWBShare";

            /// <summary>
            /// 菜单Key:数据引入KeytbSplitInput
            /// </summary>
            public const string KEY_tbSplitInput = "tbSplitInput";

            /// <summary>
            /// 菜单Key:打印设置KeytbPrintSet
            /// </summary>
            public const string KEY_tbPrintSet = "tbPrintSet";

            /// <summary>
            /// 菜单Key:KeytbSplitButton_1
            /// </summary>
            public const string KEY_tbSplitButton_1 = "tbSplitButton_1";

            /// <summary>
            /// 菜单Key:KeytbOutput
            /// </summary>
            public const string KEY_tbOutput = "tbOutput";

            /// <summary>
            /// KEY_新增KeytbSNew
            /// </summary>
            public const string KEY_tbSNew = "tbSNew";

            /// <summary>
            /// 菜单Key:KeytbReturn
            /// </summary>
            public const string KEY_tbReturn = "tbReturn";

            /// <summary>
            /// 菜单Key:KeytbInputOutput
            /// </summary>
            public const string KEY_tbInputOutput = "tbInputOutput";

            /// <summary>
            /// 菜单Key:KeytbSplitRelaQuery
            /// </summary>
            public const string KEY_tbSplitRelaQuery = "tbSplitRelaQuery";


            /// <summary>
            /// 菜单Key:KeytbSplitBussinessOpt
            /// </summary>
            public const string KEY_tbSplitBussinessOpt = "tbSplitBussinessOpt";

            /// <summary>
            /// 菜单Key:KeytbSplitBussinessQuery
            /// </summary>
            public const string KEY_tbSplitBussinessQuery = "tbSplitBussinessQuery";


            /// <summary>
            /// 菜单Key:KeytbOutputBillList
            /// </summary>
            public const string KEY_tbOutputBillList = "tbOutputBillList";


            /// <summary>
            /// 菜单Key:KeytbWorkflowchart
            /// </summary>
            public const string KEY_tbWorkflowchart = "tbWorkflowchart";


            /// <summary>
            /// 菜单Key:KeytbOutputData
            /// </summary>
            public const string KEY_tbOutputData = "tbOutputData";

            /// <summary>
            /// 菜单Key:KeytbInput
            /// </summary>
            public const string KEY_tbInput = "tbInput";

            /// <summary>
            /// 菜单Key:KeytbInputTemplate
            /// </summary>
            public const string KEY_tbInputTemplate = "tbInputTemplate";


            /// <summary>
            /// 菜单Key:选项列表KeytbOptionLists
            /// </summary>
            public const string KEY_tbOptionLists = "tbOptionLists";

            /// <summary>
            /// 菜单Key:KeytbPrintAll
            /// </summary>
            public const string KEY_tbPrintAll = "tbPrintAll";

            /// <summary>
            /// 菜单Key:KeytbPrintSelectId
            /// </summary>
            public const string KEY_tbPrintSelectId = "tbPrintSelectId";

            /// <summary>
            /// 菜单Key:KeytbPreviewAll
            /// </summary>
            public const string KEY_tbPreviewAll = "tbPreviewAll";

            /// <summary>
            /// 菜单Key:KeytbPriviewSelected
            /// </summary>
            public const string KEY_tbPriviewSelected = "tbPriviewSelected";

            /// <summary>
            /// 菜单Key:KeytbMergeAll
            /// </summary>
            public const string KEY_tbMergeAll = "tbMergeAll";

            /// <summary>
            /// 菜单Key:KeytbMergeSelected
            /// </summary>
            public const string KEY_tbMergeSelected = "tbMergeSelected";

            /// <summary>
            /// 菜单Key:KeytbMergePreviewAll
            /// </summary>
            public const string KEY_tbMergePreviewAll = "tbMergePreviewAll";

            /// <summary>
            /// 菜单Key:KeytbMergePreviewSelect
            /// </summary>
            public const string KEY_tbMergePreviewSelect = "tbMergePreviewSelect";

            /// <summary>
            /// 菜单Key:KeytbAttachMent
            /// </summary>
            public const string KEY_tbAttachMent = "tbAttachMent";

            /// <summary>
            /// KEY_打印KeytbPrint
            /// </summary>
            public const string KEY_tbPrint = "tbPrint";

            /// <summary>
            /// 菜单Key:KeytbPreview
            /// </summary>
            public const string KEY_tbPreview = "tbPreview";

            /// <summary>
            /// 列表打印设置KeyPLSeperator_999_8与打印之间的分隔符
            /// </summary>
            public const string KEY_PLSeperator_999_8 = "PLSeperator_999_8";

            /// <summary>
            /// 菜单Key:打印设置KeyPLSeperator_999_5与打印之间的分隔符
            /// </summary>
            public const string KEY_PLSeperator_999_5 = "PLSeperator_999_5";

            /// <summary>
            /// 菜单Key:打印输出KeyPLSeperator_3之间的分隔符
            /// </summary>
            public const string KEY_PLSeperator_3 = "PLSeperator_3";

            /// <summary>
            /// 菜单Key:列表分组分隔符KeyPLSeperator_10
            /// </summary>
            public const string KEY_PLSeperator_10 = "PLSeperator_10";

            /// <summary>
            /// 菜单Key:预览与列表打印分隔符KeyPLSeperator_998
            /// </summary>
            public const string KEY_PLSeperator_998 = "PLSeperator_998";

            /// <summary>
            /// 菜单Key:KeytbExportSetting
            /// </summary>
            public const string KEY_tbExportSetting = "tbExportSetting";

            /// <summary>
            /// 菜单Key:打印输出KeytbPrintExport
            /// </summary>
            public const string KEY_tbPrintExport = "tbPrintExport";

            /// <summary>
            /// 菜单Key:打印输出KeytbSplitButton_AddToDataCollection
            /// </summary>
            public const string KEY_tbSplitButton_AddToDataCollection = "tbSplitButton_AddToDataCollection";

            /// <summary>
            /// 菜单Key:KeytbButton_AddToDataCollection
            /// </summary>
            public const string KEY_tbButton_AddToDataCollection = "tbButton_AddToDataCollection";

            /// <summary>
            /// 菜单Key:KeytbButton_OpenDataCollection
            /// </summary>
            public const string KEY_tbButton_OpenDataCollection = "tbButton_OpenDataCollection";

            /// <summary>
            /// 菜单Key:KeytbButton_CloseReturnDatas
            /// </summary>
            public const string KEY_tbButton_CloseReturnDatas = "tbButton_CloseReturnDatas";

            /// <summary>
            /// 菜单Key:处理工作流KeytbSplitSubmit
            /// </summary>
            public const string KEY_tbSplitSubmit = "tbSplitSubmit";

            /// <summary>
            /// 菜单Key:KeytbSplitApprove
            /// </summary>
            public const string KEY_tbSplitApprove = "tbSplitApprove";

            /// <summary>
            /// 菜单Key:审批KeytbApprove
            /// </summary>
            public const string KEY_tbApprove = "tbApprove";

            /// <summary>
            /// 菜单Key:驳回KeytbReject
            /// </summary>
            public const string KEY_tbReject = "tbReject";

            /// <summary>
            /// 菜单Key:KeytbSubmit
            /// </summary>
            public const string KEY_tbSubmit = "tbSubmit";

            /// <summary>
            /// 菜单Key:取消指派KeytbCancelAssign
            /// </summary>
            public const string KEY_tbCancelAssign = "tbCancelAssign";

            /// <summary>
            /// 菜单Key:流程跟踪KeytbTrackAllFlows
            /// </summary>
            public const string KEY_tbTrackAllFlows = "tbTrackAllFlows";

            /// <summary>
            /// 菜单Key:KeySeperator_1
            /// </summary>
            public const string KEY_Seperator_1 = "Seperator_1";

            /// <summary>
            /// 菜单Key:KeytbTrackUp
            /// </summary>
            public const string KEY_tbTrackUp = "tbTrackUp";

            /// <summary>
            /// 菜单Key:取消重新打开KeytbCancel
            /// </summary>
            public const string KEY_tbCancel = "tbCancel";

            /// <summary>
            /// 菜单Key:KeytbPush
            /// </summary>
            public const string KEY_tbPush = "tbPush";

            /// <summary>
            /// 菜单Key:菜单分组项KeytbNew_MFG
            /// </summary>
            public const string KEY_tbNew_MFG = "tbNew_MFG";

            /// <summary>
            /// 菜单Key:KeytbTrackDown
            /// </summary>
            public const string KEY_tbTrackDown = "tbTrackDown";

            /// <summary>
            /// 菜单Key:Key
            /// </summary>
            public const string KEY_Seperator = "Seperator";

            /// <summary>
            /// 菜单Key:列表KeytbTrack
            /// </summary>
            public const string KEY_tbTrack = "tbTrack";

            /// <summary>
            /// 菜单Key:参数KeytbPara
            /// </summary>
            public const string KEY_tbPara = "tbPara";

            /// <summary>
            /// KEY_tbShowFlowChart
            /// </summary>
            public const string KEY_tbShowFlowChart = "tbShowFlowChart";

            /// <summary>
            /// KEY_tbWorkFlowChart
            /// </summary>
            public const string KEY_tbWorkFlowChart = "tbWorkFlowChart";

            /// <summary>
            /// KEY_tbReserveOpt
            /// </summary>
            public const string KEY_tbReserveOpt = "tbReserveOpt";

            /// <summary>
            /// KEY_tbReserveLinkQuery
            /// </summary>
            public const string KEY_tbReserveLinkQuery = "tbReserveLinkQuery";

            /// <summary>
            /// KEY_tbReserveLinkBackTrace
            /// </summary>
            public const string KEY_tbReserveLinkBackTrace = "tbReserveLinkBackTrace";

            #endregion
        }
        #endregion

        #region CONST_FMenu_FEntity
        /// <summary>
        /// 工艺路线BOM物料清单菜单项名称常量
        /// </summary>
        public static class CONST_FMenu_FEntity
        {
            #region FEntity

            /// <summary>
            /// 菜单Key:工具栏KeyToolBar
            /// </summary>
            public const string KEY_ToolBar = "ToolBar";

            /// <summary>
            /// KEY_删除KeytbDeleteEntry
            /// </summary>
            public const string KEY_tbDeleteEntry = "tbDeleteEntry";

            /// <summary>
            /// KEY_批量填充KeytbBatchFill
            /// </summary>
            public const string KEY_tbBatchFill = "tbBatchFill";

            /// <summary>
            /// KEY_上移KeytbMoveUp
            /// </summary>
            public const string KEY_tbMoveUp = "tbMoveUp";

            /// <summary>
            /// KEY_下移KeytbMoveDown
            /// </summary>
            public const string KEY_tbMoveDown = "tbMoveDown";


            /// <summary>
            /// KEY_tbEntityAttachmentMgr
            /// </summary>
            public const string KEY_tbEntityAttachmentMgr = "tbEntityAttachmentMgr";


            /// <summary>
            /// 菜单Key:KeytbESplitBussinessQuery
            /// </summary>
            public const string KEY_tbESplitBussinessQuery = "tbESplitBussinessQuery";

            /// <summary>
            /// 菜单Key:Key
            /// </summary>
            public const string KEY_Seperator = "Seperator";

            /// <summary>
            /// KEY_库存查询KeytbQueryStock
            /// </summary>
            public const string KEY_tbQueryStock = "tbQueryStock";

            /// <summary>
            /// 菜单Key:KeytbESplitBussinessOpt
            /// </summary>
            public const string KEY_tbESplitBussinessOpt = "tbESplitBussinessOpt";

            /// <summary>
            /// 菜单Key:KeytbNewList
            /// </summary>
            public const string KEY_tbNewList = "tbNewList";

            /// <summary>
            /// KEY_复制行KeytbCopyEntryRow
            /// </summary>
            public const string KEY_tbCopyEntryRow = "tbCopyEntryRow";

            /// <summary>
            /// KEY_插入行KeytbInsertEntry
            /// </summary>
            public const string KEY_tbInsertEntry = "tbInsertEntry";

            /// <summary>
            /// KEY_tbReserveOpt
            /// </summary>
            public const string KEY_tbReserveOpt = "tbReserveOpt";

            /// <summary>
            /// KEY_tbReserveLinkQuery
            /// </summary>
            public const string KEY_tbReserveLinkQuery = "tbReserveLinkQuery";

            /// <summary>
            /// KEY_tbReserveLinkBackTrace
            /// </summary>
            public const string KEY_tbReserveLinkBackTrace = "tbReserveLinkBackTrace";

            /// <summary>
            /// KEY_tbFreezeColumn
            /// </summary>
            public const string KEY_tbFreezeColumn = "tbFreezeColumn";

            /// <summary>
            /// KEY_tbReplaceSetup
            /// </summary>
            public const string KEY_tbReplaceSetup = "tbReplaceSetup";

            /// <summary>
            /// KEY_tbReplaceDelete
            /// </summary>
            public const string KEY_tbReplaceDelete = "tbReplaceDelete";

            /// <summary>
            /// KEY_tbExpandNodes
            /// </summary>
            public const string KEY_tbExpandNodes = "tbExpandNodes";

            /// <summary>
            /// KEY_tbCollapseNodes
            /// </summary>
            public const string KEY_tbCollapseNodes = "tbCollapseNodes";
            #endregion
        }
        #endregion
    }
}
