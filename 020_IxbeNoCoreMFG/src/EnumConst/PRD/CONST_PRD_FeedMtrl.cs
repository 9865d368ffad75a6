namespace IxbeNo.Core.MFG.EnumConst.PRD
{
	/// <summary>
	/// 生产领料单常数定义
	/// </summary>
	public static class CONST_PRD_FeedMtrl
	{
		#region 单据属性
		/// <summary> 
		/// 标识
		/// </summary>
		public const string KEY_FFORMID = "FFORMID";
		#endregion 单据属性

		#region 单据头
		/// <summary>
		/// Names for the single header of each document, entity "FBillHead", data-model name
		/// "BillHead", stored in T_PRD_FEEDMTRL. Each field usually has a KEY_ form used on the
		/// screen and in the form model. It also has an ORM_ property name, and reference fields
		/// add an "_Id" form that holds the referenced record's internal id. Some ORM_ values keep
		/// the F prefix and the exact case of the key: "FTransferBizType", "FSTOCKERID" and
		/// "FVmiBusiness". Swapping in the usual prefix-less form would not resolve to the same
		/// property. Fields with no ORM_ partner, such as FID and FBillNo's internal id, are
		/// addressed only by key.
		/// </summary>
		public static class CONST_FBillHead
		{
			/// <summary> 
			/// 单据头
			/// </summary>
			public const string ENTITY_FBillHead = "FBillHead";

			/// <summary> 
			/// ORM单据头
			/// </summary>
			public const string ENTITY_ORM_BillHead = "BillHead";			

			/// <summary> 
			/// 实体对应的表名
			/// </summary>
			public const string ENTITY_TABLE_T_PRD_FEEDMTRL = "T_PRD_FEEDMTRL";

			/// <summary> 
			/// 内码
			/// </summary>
			public const string KEY_FID = "FID";

			/// <summary> 
			/// 单据编号
			/// </summary>
			public const string KEY_FBillNo = "FBillNo";
			/// <summary> 
			/// ORM单据编号
			/// </summary>
			public const string ORM_BillNo = "BillNo";

			/// <summary> 
			/// 单据类型
			/// </summary>
			public const string KEY_FBillType = "FBillType";
			/// <summary> 
			/// ORM单据类型
			/// </summary>
			public const string ORM_BillType = "BillType";
			/// <summary> 
			/// ORM单据类型_Id
			/// </summary>
			public const string ORM_BillType_Id = "BillType_Id";

			/// <summary> 
			/// 单据日期
			/// </summary>
			public const string KEY_FDate = "FDate";
			/// <summary> 
			/// ORM单据日期
			/// </summary>
			public const string ORM_Date = "Date";

			/// <summary> 
			/// 单据状态
			/// </summary>
			public const string KEY_FDocumentStatus = "FDocumentStatus";
			/// <summary> 
			/// ORM单据状态
			/// </summary>
			public const string ORM_DocumentStatus = "DocumentStatus";

			/// <summary> 
			/// 库存组织
			/// </summary>
			public const string KEY_FStockOrgId = "FStockOrgId";
			/// <summary> 
			/// ORM库存组织
			/// </summary>
			public const string ORM_StockOrgId = "StockOrgId";
			/// <summary> 
			/// ORM库存组织_Id
			/// </summary>
			public const string ORM_StockOrgId_Id = "StockOrgId_Id";

			/// <summary> 
			/// 业务类型
			/// </summary>
			public const string KEY_FTransferBizType = "FTransferBizType";
			/// <summary> 
			/// ORM业务类型
			/// </summary>
			public const string ORM_FTransferBizType = "FTransferBizType";
			/// <summary> 
			/// ORM业务类型_Id
			/// </summary>
			public const string ORM_FTransferBizType_Id = "FTransferBizType_Id";

			/// <summary> 
			/// 发料仓库
			/// </summary>
			public const string KEY_FStockId0 = "FStockId0";
			/// <summary> 
			/// ORM发料仓库
			/// </summary>
			public const string ORM_StockId = "StockId";
			/// <summary> 
			/// ORM发料仓库_Id
			/// </summary>
			public const string ORM_StockId_Id = "StockId_Id";

			/// <summary> 
			/// 生产组织
			/// </summary>
			public const string KEY_FPrdOrgId = "FPrdOrgId";
			/// <summary> 
			/// ORM生产组织
			/// </summary>
			public const string ORM_PrdOrgId = "PrdOrgId";
			/// <summary> 
			/// ORM生产组织_Id
			/// </summary>
			public const string ORM_PrdOrgId_Id = "PrdOrgId_Id";

			/// <summary> 
			/// 生产车间
			/// </summary>
			public const string KEY_FWorkShopId = "FWorkShopId";
			/// <summary> 
			/// ORM生产车间
			/// </summary>
			public const string ORM_WorkShopId = "WorkShopId";
			/// <summary> 
			/// ORM生产车间_Id
			/// </summary>
			public const string ORM_WorkShopId_Id = "WorkShopId_Id";

			/// <summary> 
			/// 货主类型
			/// </summary>
			public const string KEY_FOwnerTypeId0 = "FOwnerTypeId0";
			/// <summary> 
			/// ORM货主类型
			/// </summary>
			public const string ORM_OwnerTypeId = "OwnerTypeId";

			/// <summary> 
			/// 货主
			/// </summary>
			public const string KEY_FOwnerId0 = "FOwnerId0";
			/// <summary> 
			/// ORM货主
			/// </summary>
			public const string ORM_OwnerId = "OwnerId";
			/// <summary> 
			/// ORM货主_Id
			/// </summary>
			public const string ORM_OwnerId_Id = "OwnerId_Id";

			/// <summary> 
			/// 领料人
			/// </summary>
			public const string KEY_FPickerId = "FPickerId";
			/// <summary> 
			/// ORM领料人
			/// </summary>
			public const string ORM_PickerId = "PickerId";
			/// <summary> 
			/// ORM领料人_Id
			/// </summary>
			public const string ORM_PickerId_Id = "PickerId_Id";

			/// <summary> 
			/// 仓管员
			/// </summary>
			public const string KEY_FSTOCKERID = "FSTOCKERID";
			/// <summary> 
			/// ORM仓管员
			/// </summary>
			public const string ORM_FSTOCKERID = "FSTOCKERID";
			/// <summary> 
			/// ORM仓管员_Id
			/// </summary>
			public const string ORM_FSTOCKERID_Id = "FSTOCKERID_Id";

			/// <summary> 
			/// 创建人
			/// </summary>
			public const string KEY_FCreatorId = "FCreatorId";
			/// <summary> 
			/// ORM创建人
			/// </summary>
			public const string ORM_CreatorId = "CreatorId";
			/// <summary> 
			/// ORM创建人_Id
			/// </summary>
			public const string ORM_CreatorId_Id = "CreatorId_Id";

			/// <summary> 
			/// 创建日期
			/// </summary>
			public const string KEY_FCreateDate = "FCreateDate";
			/// <summary> 
			/// ORM创建日期
			/// </summary>
			public const string ORM_CreateDate = "CreateDate";

			/// <summary> 
			/// 修改人
			/// </summary>
			public const string KEY_FModifierId = "FModifierId";
			/// <summary> 
			/// ORM修改人
			/// </summary>
			public const string ORM_ModifierId = "ModifierId";
			/// <summary> 
			/// ORM修改人_Id
			/// </summary>
			public const string ORM_ModifierId_Id = "ModifierId_Id";

			/// <summary> 
			/// 修改日期
			/// </summary>
			public const string KEY_FModifyDate = "FModifyDate";
			/// <summary> 
			/// ORM修改日期
			/// </summary>
			public const string ORM_ModifyDate = "ModifyDate";

			/// <summary> 
			/// 审核人
			/// </summary>
			public const string KEY_FApproverId = "FApproverId";
			/// <summary> 
			/// ORM审核人
			/// </summary>
			public const string ORM_ApproverId = "ApproverId";
			/// <summary> 
			/// ORM审核人_Id
			/// </summary>
			public const string ORM_ApproverId_Id = "ApproverId_Id";

			/// <summary> 
			/// 审核日期
			/// </summary>
			public const string KEY_FApproveDate = "FApproveDate";
			/// <summary> 
			/// ORM审核日期
			/// </summary>
			public const string ORM_ApproveDate = "ApproveDate";

			/// <summary> 
			/// 备注
			/// </summary>
			public const string KEY_FDescription = "FDescription";
			/// <summary> 
			/// ORM备注
			/// </summary>
			public const string ORM_Description = "Description";

			/// <summary> 
			/// 作废人
			/// </summary>
			public const string KEY_FCanceler = "FCanceler";
			/// <summary> 
			/// ORM作废人
			/// </summary>
			public const string ORM_CANCELER = "CANCELER";
			/// <summary> 
			/// ORM作废人_Id
			/// </summary>
			public const string ORM_CANCELER_Id = "CANCELER_Id";

			/// <summary> 
			/// 作废日期
			/// </summary>
			public const string KEY_FCancelDate = "FCancelDate";
			/// <summary> 
			/// ORM作废日期
			/// </summary>
			public const string ORM_CancelDate = "CancelDate";

			/// <summary> 
			/// 单据关闭状态
			/// </summary>
			public const string KEY_FCancelStatus = "FCancelStatus";
			/// <summary> 
			/// ORM单据关闭状态
			/// </summary>
			public const string ORM_CancelStatus = "CancelStatus";

			/// <summary> 
			/// 结算币别
			/// </summary>
			public const string KEY_FCurrId = "FCurrId";
			/// <summary> 
			/// ORM结算币别
			/// </summary>
			public const string ORM_CurrId = "CurrId";
			/// <summary> 
			/// ORM结算币别_Id
			/// </summary>
			public const string ORM_CurrId_Id = "CurrId_Id";

			/// <summary> 
			/// 跨组织
			/// </summary>
			public const string KEY_FIsCrossTrade = "FIsCrossTrade";
			/// <summary> 
			/// ORM跨组织
			/// </summary>
			public const string ORM_IsCrossTrade = "IsCrossTrade";

			/// <summary> 
			/// VMI业务单据
			/// </summary>
			public const string KEY_FVmiBusiness = "FVmiBusiness";
			/// <summary> 
			/// ORMVMI业务单据
			/// </summary>
			public const string ORM_FVmiBusiness = "FVmiBusiness";

			/// <summary> 
			/// 扫描盒子
			/// </summary>
			public const string KEY_FScanBox = "FScanBox";
			/// <summary> 
			/// ORM扫描盒子
			/// </summary>
			public const string ORM_ScanBox = "ScanBox";

			/// <summary> 
			/// 期初不切换货主为采购方
			/// </summary>
			public const string KEY_FIsOwnerTInclOrg = "FIsOwnerTInclOrg";
			/// <summary> 
			/// ORM期初不切换货主为采购方
			/// </summary>
			public const string ORM_IsOwnerTInclOrg = "IsOwnerTInclOrg";
		}
		#endregion 单据头

		#region 界面控件
		/// <summary>
		/// Keys of the panels, tabs, group titles and toolbars laid out on the document's screen.
		/// They are matched against control keys as exact strings. "Toolbar" here differs in case
		/// from the "ToolBar" key used in the menu classes below, and the two should not be assumed
		/// interchangeable. Two group titles carry the same description, FGropTitle5 and
		/// FGropTitle8, and so do the P0 and P1 pages of both tab panels. Only the key tells them
		/// apart.
		/// </summary>
		public static class CONST_FControl
		{
			/// <summary> 
			/// 标准面板
			/// </summary>
			public const string KEY__Bill = "_Bill";
			/// <summary> 
			/// 水印
			/// </summary>
			public const string KEY_FWaterMark = "FWaterMark";
			/// <summary> 
			/// 选项卡面板
			/// </summary>
			public const string KEY_FTab = "FTab";
			/// <summary> 
			/// P0
			/// </summary>
			public const string KEY_FTab_P0 = "FTab_P0";
			/// <summary> 
			/// 通用页签
			/// </summary>
			public const string KEY_FTab1 = "FTab1";
			/// <summary> 
			/// P0
			/// </summary>
			public const string KEY_FTab1_P0 = "FTab1_P0";
			/// <summary> 
			/// P1
			/// </summary>
			public const string KEY_FTab1_P1 = "FTab1_P1";
			/// <summary> 
			/// 其它领料P
			/// </summary>
			public const string KEY_FTab_P = "FTab_P";
			/// <summary> 
			/// P1
			/// </summary>
			public const string KEY_FTab_P1 = "FTab_P1";
			/// <summary> 
			/// 基本信息
			/// </summary>
			public const string KEY_FGropTitle2 = "FGropTitle2";
			/// <summary> 
			/// 物料明细
			/// </summary>
			public const string KEY_FGropTitle3 = "FGropTitle3";
			/// <summary> 
			/// 业务关系
			/// </summary>
			public const string KEY_FGropTitle1 = "FGropTitle1";
			/// <summary> 
			/// 财务信息
			/// </summary>
			public const string KEY_FGropTitle = "FGropTitle";
			/// <summary> 
			/// 单据工具条
			/// </summary>
			public const string KEY_Toolbar = "Toolbar";
			/// <summary> 
			/// 分录工具条
			/// </summary>
			public const string KEY_Toolbar1 = "Toolbar1";
			/// <summary> 
			/// 上下分割面板
			/// </summary>
			public const string KEY_FSpliteContainer = "FSpliteContainer";
			/// <summary> 
			/// 序列号信息
			/// </summary>
			public const string KEY_FGropTitle4 = "FGropTitle4";
			/// <summary> 
			/// 货主信息
			/// </summary>
			public const string KEY_FGropTitle5 = "FGropTitle5";
			/// <summary> 
			/// 备注
			/// </summary>
			public const string KEY_FGropTitle6 = "FGropTitle6";
			/// <summary> 
			/// 下游单据信息
			/// </summary>
			public const string KEY_FGropTitle7 = "FGropTitle7";
			/// <summary> 
			/// 序列号页签
			/// </summary>
			public const string KEY_FTabSN = "FTabSN";
			/// <summary> 
			/// 工具条1
			/// </summary>
			public const string KEY_Toolbar2 = "Toolbar2";
			/// <summary> 
			/// 序列号面板
			/// </summary>
			public const string KEY_FPanel = "FPanel";
			/// <summary> 
			/// 货主信息
			/// </summary>
			public const string KEY_FGropTitle8 = "FGropTitle8";
		}
		#endregion 界面控件

		#region 单据体
		/// <summary>
		/// Names for the document lines, entity "FEntity", stored in T_PRD_FEEDMTRLDATA. Several
		/// data-model names here are the same strings as in the header: StockId, WorkShopId,
		/// OwnerId, OwnerTypeId and Description. They only mean something together with the entity
		/// they are read from, so a header object and a line object give different values for
		/// "StockId". Field keys, in contrast, differ between the two levels. The header warehouse
		/// is "FStockId0" and the line warehouse is "FStockId"; the header owner is "FOwnerId0" and
		/// the line owner is "FOwnerId". Keeping those suffixes apart is what lets one form hold
		/// both fields. A few data-model names here are the F-prefixed key itself, such as "FPrice"
		/// and "FAmount", and must be used exactly as written.
		/// </summary>
		public static class CONST_FEntity
		{
			/// <summary> 
			/// 单据体
			/// </summary>
			public const string ENTITY_FEntity = "FEntity";

			/// <summary> 
			/// ORM单据体
			/// </summary>
			public const string ENTITY_ORM_Entity = "Entity";			

			/// <summary> 
			/// 实体对应的表名
			/// </summary>
			public const string ENTITY_TABLE_T_PRD_FEEDMTRLDATA = "T_PRD_FEEDMTRLDATA";

			/// <summary> 
			/// 分录Id
			/// </summary>
			public const string KEY_FEntryID = "FEntryID";

			/// <summary> 
			/// 分录行号
			/// </summary>
			public const string KEY_FSeq = "FSeq";

			/// <summary> 
			/// 配方
			/// </summary>
			public const string KEY_FParentMaterialId = "FParentMaterialId";
			/// <summary> 
			/// ORM配方
			/// </summary>
			public const string ORM_ParentMaterialId = "ParentMaterialId";
			/// <summary> 
			/// ORM配方_Id
			/// </summary>
			public const string ORM_ParentMaterialId_Id = "ParentMaterialId_Id";

			/// <summary> 
			/// 序列号单位
			/// </summary>
			public const string KEY_FSNUnitID = "FSNUnitID";
			/// <summary> 
			/// ORM序列号单位
			/// </summary>
			public const string ORM_SNUnitID = "SNUnitID";
			/// <summary> 
			/// ORM序列号单位_Id
			/// </summary>
			public const string ORM_SNUnitID_Id = "SNUnitID_Id";

			/// <summary> 
			/// 消耗倍数
			/// </summary>
			public const string KEY_FConsome = "FConsome";
			/// <summary> 
			/// ORM消耗倍数
			/// </summary>
			public const string ORM_Consome = "Consome";

			/// <summary> 
			/// 序列号
			/// </summary>
			public const string KEY_FSNQty = "FSNQty";
			/// <summary> 
			/// ORM序列号
			/// </summary>
			public const string ORM_SNQty = "SNQty";

			/// <summary> 
			/// 预留类型
			/// </summary>
			public const string KEY_FReserveType = "FReserveType";
			/// <summary> 
			/// ORM预留类型
			/// </summary>
			public const string ORM_ReserveType = "ReserveType";

			/// <summary> 
			/// 基本单位数量
			/// </summary>
			public const string KEY_FBaseStockActualQty = "FBaseStockActualQty";
			/// <summary> 
			/// ORM基本单位数量
			/// </summary>
			public const string ORM_BaseStockActualQty = "BaseStockActualQty";

			/// <summary> 
			/// 物料编码
			/// </summary>
			public const string KEY_FMaterialId = "FMaterialId";
			/// <summary> 
			/// ORM物料编码
			/// </summary>
			public const string ORM_MaterialId = "MaterialId";
			/// <summary> 
			/// ORM物料编码_Id
			/// </summary>
			public const string ORM_MaterialId_Id = "MaterialId_Id";

			/// <summary> 
			/// 物料名
			/// </summary>
			public const string KEY_FMaterialName = "FMaterialName";
			/// <summary> 
			/// ORM物料名
			/// </summary>
			public const string ORM_MaterialName = "MaterialName";

			/// <summary> 
			/// 规格型号
			/// </summary>
			public const string KEY_FSpecification = "FSpecification";
			/// <summary> 
			/// ORM规格型号
			/// </summary>
			public const string ORM_Specification = "Specification";

			/// <summary> 
			/// 单位
			/// </summary>
			public const string KEY_FUnitID = "FUnitID";
			/// <summary> 
			/// ORM单位
			/// </summary>
			public const string ORM_UnitId = "UnitId";
			/// <summary> 
			/// ORM单位_Id
			/// </summary>
			public const string ORM_UnitId_Id = "UnitId_Id";

			/// <summary> 
			/// 申请数量
			/// </summary>
			public const string KEY_FAppQty = "FAppQty";
			/// <summary> 
			/// ORM申请数量
			/// </summary>
			public const string ORM_AppQty = "AppQty";

			/// <summary> 
			/// 实发数量
			/// </summary>
			public const string KEY_FActualQty = "FActualQty";
			/// <summary> 
			/// ORM实发数量
			/// </summary>
			public const string ORM_ActualQty = "ActualQty";

			/// <summary> 
			/// 报废数量
			/// </summary>
			public const string KEY_FScrapQty = "FScrapQty";
			/// <summary> 
			/// ORM报废数量
			/// </summary>
			public const string ORM_ScrapQty = "ScrapQty";

			/// <summary> 
			/// VMI业务单据
			/// </summary>
			public const string KEY_FEntryVmiBusiness = "FEntryVmiBusiness";
			/// <summary> 
			/// ORMVMI业务单据
			/// </summary>
			public const string ORM_EntryVmiBusiness = "EntryVmiBusiness";

			/// <summary> 
			/// 排序
			/// </summary>
			public const string KEY_FOptQueue = "FOptQueue";
			/// <summary> 
			/// ORM排序
			/// </summary>
			public const string ORM_OptQueue = "OptQueue";

			/// <summary> 
			/// 物料计划单编号
			/// </summary>
			public const string KEY_FOptPlanBillNo = "FOptPlanBillNo";
			/// <summary> 
			/// ORM物料计划单编号
			/// </summary>
			public const string ORM_OptPlanBillNo = "OptPlanBillNo";

			/// <summary> 
			/// 仓库
			/// </summary>
			public const string KEY_FStockId = "FStockId";
			/// <summary> 
			/// ORM仓库
			/// </summary>
			public const string ORM_StockId = "StockId";
			/// <summary> 
			/// ORM仓库_Id
			/// </summary>
			public const string ORM_StockId_Id = "StockId_Id";

			/// <summary> 
			/// 物料计划明细单号
			/// </summary>
			public const string KEY_FOptPlanBillId = "FOptPlanBillId";
			/// <summary> 
			/// ORM物料计划明细单号
			/// </summary>
			public const string ORM_OptPlanBillId = "OptPlanBillId";

			/// <summary> 
			/// 仓位
			/// </summary>
			public const string KEY_FStockLocId = "FStockLocId";
			/// <summary> 
			/// ORM仓位
			/// </summary>
			public const string ORM_StockLocId = "StockLocId";

			/// <summary> 
			/// 工作中心
			/// </summary>
			public const string KEY_FWorkCenterId = "FWorkCenterId";
			/// <summary> 
			/// ORM工作中心
			/// </summary>
			public const string ORM_WorkCenterId = "WorkCenterId";
			/// <summary> 
			/// ORM工作中心_Id
			/// </summary>
			public const string ORM_WorkCenterId_Id = "WorkCenterId_Id";

			/// <summary> 
			/// 操作ID
			/// </summary>
			public const string KEY_FOptDetailId = "FOptDetailId";
			/// <summary> 
			/// ORM操作ID
			/// </summary>
			public const string ORM_OptDetailId = "OptDetailId";

			/// <summary> 
			/// 批号
			/// </summary>
			public const string KEY_FLot = "FLot";
			/// <summary> 
			/// ORM批号
			/// </summary>
			public const string ORM_Lot = "Lot";
			/// <summary> 
			/// ORM批号_Id
			/// </summary>
			public const string ORM_Lot_Id = "Lot_Id";

			/// <summary> 
			/// 工序
			/// </summary>
			public const string KEY_FProcessId = "FProcessId";
			/// <summary> 
			/// ORM工序
			/// </summary>
			public const string ORM_ProcessId = "ProcessId";
			/// <summary> 
			/// ORM工序_Id
			/// </summary>
			public const string ORM_ProcessId_Id = "ProcessId_Id";

			/// <summary> 
			/// BOM版本
			/// </summary>
			public const string KEY_FBomId = "FBomId";
			/// <summary> 
			/// ORMBOM版本
			/// </summary>
			public const string ORM_BomId = "BomId";
			/// <summary> 
			/// ORMBOM版本_Id
			/// </summary>
			public const string ORM_BomId_Id = "BomId_Id";

			/// <summary> 
			/// 需求来源
			/// </summary>
			public const string KEY_FReqSrc = "FReqSrc";
			/// <summary> 
			/// ORM需求来源
			/// </summary>
			public const string ORM_ReqSrc = "ReqSrc";

			/// <summary> 
			/// 需求单据编号
			/// </summary>
			public const string KEY_FReqBillNo = "FReqBillNo";
			/// <summary> 
			/// ORM需求单据编号
			/// </summary>
			public const string ORM_ReqBillNo = "ReqBillNo";

			/// <summary> 
			/// 需求单据内码
			/// </summary>
			public const string KEY_FReqBillId = "FReqBillId";
			/// <summary> 
			/// ORM需求单据内码
			/// </summary>
			public const string ORM_ReqBillId = "ReqBillId";

			/// <summary> 
			/// 需求单据行号
			/// </summary>
			public const string KEY_FReqEntrySeq = "FReqEntrySeq";
			/// <summary> 
			/// ORM需求单据行号
			/// </summary>
			public const string ORM_ReqEntrySeq = "ReqEntrySeq";

			/// <summary> 
			/// 需求单据行内码
			/// </summary>
			public const string KEY_FReqEntryId = "FReqEntryId";
			/// <summary> 
			/// ORM需求单据行内码
			/// </summary>
			public const string ORM_ReqEntryId = "ReqEntryId";

			/// <summary> 
			/// 领料原因
			/// </summary>
			public const string KEY_FFeedReasonId = "FFeedReasonId";
			/// <summary> 
			/// ORM领料原因
			/// </summary>
			public const string ORM_FeedReasonId = "FeedReasonId";
			/// <summary> 
			/// ORM领料原因_Id
			/// </summary>
			public const string ORM_FeedReasonId_Id = "FeedReasonId_Id";

			/// <summary> 
			/// 备注
			/// </summary>
			public const string KEY_FEntrtyDescription = "FEntrtyDescription";
			/// <summary> 
			/// ORM备注
			/// </summary>
			public const string ORM_Description = "Description";

			/// <summary> 
			/// 库存状态
			/// </summary>
			public const string KEY_FStockStatusId = "FStockStatusId";
			/// <summary> 
			/// ORM库存状态
			/// </summary>
			public const string ORM_StockStatusId = "StockStatusId";
			/// <summary> 
			/// ORM库存状态_Id
			/// </summary>
			public const string ORM_StockStatusId_Id = "StockStatusId_Id";

			/// <summary> 
			/// 生产日期
			/// </summary>
			public const string KEY_FProduceDate = "FProduceDate";
			/// <summary> 
			/// ORM生产日期
			/// </summary>
			public const string ORM_ProduceDate = "ProduceDate";

			/// <summary> 
			/// 销售订单号
			/// </summary>
			public const string KEY_FMtoNo = "FMtoNo";
			/// <summary> 
			/// ORM销售订单号
			/// </summary>
			public const string ORM_MTONO = "MTONO";

			/// <summary> 
			/// 项目
			/// </summary>
			public const string KEY_FProjectNo = "FProjectNo";
			/// <summary> 
			/// ORM项目
			/// </summary>
			public const string ORM_ProjectNo = "ProjectNo";

			/// <summary> 
			/// 生产订单编号
			/// </summary>
			public const string KEY_FMoBillNo = "FMoBillNo";
			/// <summary> 
			/// ORM生产订单编号
			/// </summary>
			public const string ORM_MoBillNo = "MoBillNo";

			/// <summary> 
			/// 生产订单分录内码
			/// </summary>
			public const string KEY_FMoEntryId = "FMoEntryId";
			/// <summary> 
			/// ORM生产订单分录内码
			/// </summary>
			public const string ORM_MoEntryId = "MoEntryId";

			/// <summary> 
			/// 工单BOM分录内码
			/// </summary>
			public const string KEY_FPPBomEntryId = "FPPBomEntryId";
			/// <summary> 
			/// ORM工单BOM分录内码
			/// </summary>
			public const string ORM_PPBomEntryId = "PPBomEntryId";

			/// <summary> 
			/// 子件工序
			/// </summary>
			public const string KEY_FOperId = "FOperId";
			/// <summary> 
			/// ORM子件工序
			/// </summary>
			public const string ORM_OperId = "OperId";

			/// <summary> 
			/// 货主类型
			/// </summary>
			public const string KEY_FOwnerTypeId = "FOwnerTypeId";
			/// <summary> 
			/// ORM货主类型
			/// </summary>
			public const string ORM_OwnerTypeId = "OwnerTypeId";

			/// <summary> 
			/// 库存单位申请数量
			/// </summary>
			public const string KEY_FStockAppQty = "FStockAppQty";
			/// <summary> 
			/// ORM库存单位申请数量
			/// </summary>
			public const string ORM_StockAppQty = "StockAppQty";

			/// <summary> 
			/// 库存单位实发数量
			/// </summary>
			public const string KEY_FStockActualQty = "FStockActualQty";
			/// <summary> 
			/// ORM库存单位实发数量
			/// </summary>
			public const string ORM_StockActualQty = "StockActualQty";

			/// <summary> 
			/// 辅单位实发数量
			/// </summary>
			public const string KEY_FSecActualQty = "FSecActualQty";
			/// <summary> 
			/// ORM辅单位实发数量
			/// </summary>
			public const string ORM_SecActualQty = "SecActualQty";

			/// <summary> 
			/// 生产订单内码
			/// </summary>
			public const string KEY_FMoId = "FMoId";
			/// <summary> 
			/// ORM生产订单内码
			/// </summary>
			public const string ORM_MoId = "MoId";

			/// <summary> 
			/// 生产订单行号
			/// </summary>
			public const string KEY_FMoEntrySeq = "FMoEntrySeq";
			/// <summary> 
			/// ORM生产订单行号
			/// </summary>
			public const string ORM_MoEntrySeq = "MoEntrySeq";

			/// <summary> 
			/// 基本单位申请数量
			/// </summary>
			public const string KEY_FBaseAppQty = "FBaseAppQty";
			/// <summary> 
			/// ORM基本单位申请数量
			/// </summary>
			public const string ORM_BaseAppQty = "BaseAppQty";

			/// <summary> 
			/// 库存单位报废数量
			/// </summary>
			public const string KEY_FStockScrapQty = "FStockScrapQty";
			/// <summary> 
			/// ORM库存单位报废数量
			/// </summary>
			public const string ORM_StockScrapQty = "StockScrapQty";

			/// <summary> 
			/// 辅单位报废数量
			/// </summary>
			public const string KEY_FSecScrapQty = "FSecScrapQty";
			/// <summary> 
			/// ORM辅单位报废数量
			/// </summary>
			public const string ORM_SecScrapQty = "SecScrapQty";

			/// <summary> 
			/// 基本单位报废数量
			/// </summary>
			public const string KEY_FBaseScrapQty = "FBaseScrapQty";
			/// <summary> 
			/// ORM基本单位报废数量
			/// </summary>
			public const string ORM_BaseScrapQty = "BaseScrapQty";

			/// <summary> 
			/// 工单BOM编号
			/// </summary>
			public const string KEY_FPPBomBillNo = "FPPBomBillNo";
			/// <summary> 
			/// ORM工单BOM编号
			/// </summary>
			public const string ORM_PPBomBillNo = "PPBomBillNo";

			/// <summary> 
			/// 基本单位
			/// </summary>
			public const string KEY_FBaseUnitId = "FBaseUnitId";
			/// <summary> 
			/// ORM基本单位
			/// </summary>
			public const string ORM_BaseUnitId = "BaseUnitId";
			/// <summary> 
			/// ORM基本单位_Id
			/// </summary>
			public const string ORM_BaseUnitId_Id = "BaseUnitId_Id";

			/// <summary> 
			/// 库存单位
			/// </summary>
			public const string KEY_FStockUnitId = "FStockUnitId";
			/// <summary> 
			/// ORM库存单位
			/// </summary>
			public const string ORM_StockUnitId = "StockUnitId";
			/// <summary> 
			/// ORM库存单位_Id
			/// </summary>
			public const string ORM_StockUnitId_Id = "StockUnitId_Id";

			/// <summary> 
			/// 辅单位
			/// </summary>
			public const string KEY_FSecUnitId = "FSecUnitId";
			/// <summary> 
			/// ORM辅单位
			/// </summary>
			public const string ORM_SecUnitId = "SecUnitId";
			/// <summary> 
			/// ORM辅单位_Id
			/// </summary>
			public const string ORM_SecUnitId_Id = "SecUnitId_Id";

			/// <summary> 
			/// 生产车间
			/// </summary>
			public const string KEY_FEntryWorkShopId = "FEntryWorkShopId";
			/// <summary> 
			/// ORM生产车间
			/// </summary>
			public const string ORM_WorkShopId = "WorkShopId";
			/// <summary> 
			/// ORM生产车间_Id
			/// </summary>
			public const string ORM_WorkShopId_Id = "WorkShopId_Id";

			/// <summary> 
			/// 选择加工退料基本单位申请数量
			/// </summary>
			public const string KEY_FSelPrcdReturnQty = "FSelPrcdReturnQty";
			/// <summary> 
			/// ORM选择加工退料基本单位申请数量
			/// </summary>
			public const string ORM_SelPrcdReturnQty = "SelPrcdReturnQty";

			/// <summary> 
			/// 基本单位加工退料数量
			/// </summary>
			public const string KEY_FBaseSelPrcdReturnQty = "FBaseSelPrcdReturnQty";
			/// <summary> 
			/// ORM基本单位加工退料数量
			/// </summary>
			public const string ORM_BaseSelPrcdReturnQty = "BaseSelPrcdReturnQty";

			/// <summary> 
			/// 库存单位加工退料数量
			/// </summary>
			public const string KEY_FStockSelPrcdReturnQty = "FStockSelPrcdReturnQty";
			/// <summary> 
			/// ORM库存单位加工退料数量
			/// </summary>
			public const string ORM_StockSelPrcdReturnQty = "StockSelPrcdReturnQty";

			/// <summary> 
			/// 辅单位加工退料数量
			/// </summary>
			public const string KEY_FSecSelPrcdReturnQty = "FSecSelPrcdReturnQty";
			/// <summary> 
			/// ORM辅单位加工退料数量
			/// </summary>
			public const string ORM_SecSelPrcdReturnQty = "SecSelPrcdReturnQty";

			/// <summary> 
			/// 基本单位实发数量
			/// </summary>
			public const string KEY_FBaseActualQty = "FBaseActualQty";
			/// <summary> 
			/// ORM基本单位实发数量
			/// </summary>
			public const string ORM_BaseActualQty = "BaseActualQty";

			/// <summary> 
			/// 辅助属性
			/// </summary>
			public const string KEY_FAuxPropId = "FAuxPropId";
			/// <summary> 
			/// ORM辅助属性
			/// </summary>
			public const string ORM_AuxPropId = "AuxPropId";

			/// <summary> 
			/// 保管者类型
			/// </summary>
			public const string KEY_FKeeperTypeId = "FKeeperTypeId";
			/// <summary> 
			/// ORM保管者类型
			/// </summary>
			public const string ORM_KeeperTypeId = "KeeperTypeId";

			/// <summary> 
			/// 保管者
			/// </summary>
			public const string KEY_FKeeperId = "FKeeperId";
			/// <summary> 
			/// ORM保管者
			/// </summary>
			public const string ORM_KeeperId = "KeeperId";
			/// <summary> 
			/// ORM保管者_Id
			/// </summary>
			public const string ORM_KeeperId_Id = "KeeperId_Id";

			/// <summary> 
			/// 库存标志
			/// </summary>
			public const string KEY_FStockFlag = "FStockFlag";
			/// <summary> 
			/// ORM库存标志
			/// </summary>
			public const string ORM_StockFlag = "StockFlag";

			/// <summary> 
			/// 货主
			/// </summary>
			public const string KEY_FOwnerId = "FOwnerId";
			/// <summary> 
			/// ORM货主
			/// </summary>
			public const string ORM_OwnerId = "OwnerId";
			/// <summary> 
			/// ORM货主_Id
			/// </summary>
			public const string ORM_OwnerId_Id = "OwnerId_Id";

			/// <summary> 
			/// 有效期至
			/// </summary>
			public const string KEY_FExpiryDate = "FExpiryDate";
			/// <summary> 
			/// ORM有效期至
			/// </summary>
			public const string ORM_ExpiryDate = "ExpiryDate";

			/// <summary> 
			/// 有效期单位
			/// </summary>
			public const string KEY_FExpUnit = "FExpUnit";
			/// <summary> 
			/// ORM有效期单位
			/// </summary>
			public const string ORM_ExpUnit = "ExpUnit";

			/// <summary> 
			/// 有效期
			/// </summary>
			public const string KEY_FExpPeriod = "FExpPeriod";
			/// <summary> 
			/// ORM有效期
			/// </summary>
			public const string ORM_ExpPeriod = "ExpPeriod";

			/// <summary> 
			/// 来源单据内码
			/// </summary>
			public const string KEY_FEntrySrcInterId = "FEntrySrcInterId";
			/// <summary> 
			/// ORM来源单据内码
			/// </summary>
			public const string ORM_SrcInterId = "SrcInterId";

			/// <summary> 
			/// 来源单据类型
			/// </summary>
			public const string KEY_FEntrySrcBillType = "FEntrySrcBillType";
			/// <summary> 
			/// ORM来源单据类型
			/// </summary>
			public const string ORM_SrcBillType = "SrcBillType";

			/// <summary> 
			/// 来源单据行内码
			/// </summary>
			public const string KEY_FEntrySrcEnteryId = "FEntrySrcEnteryId";
			/// <summary> 
			/// ORM来源单据行内码
			/// </summary>
			public const string ORM_SrcEnteryId = "SrcEnteryId";

			/// <summary> 
			/// 来源单据编号
			/// </summary>
			public const string KEY_FEntrySrcBillNo = "FEntrySrcBillNo";
			/// <summary> 
			/// ORM来源单据编号
			/// </summary>
			public const string ORM_SrcBillNo = "SrcBillNo";

			/// <summary> 
			/// 单价
			/// </summary>
			public const string KEY_FPrice = "FPrice";
			/// <summary> 
			/// ORM单价
			/// </summary>
			public const string ORM_FPrice = "FPrice";

			/// <summary> 
			/// 金额
			/// </summary>
			public const string KEY_FAmount = "FAmount";
			/// <summary> 
			/// ORM金额
			/// </summary>
			public const string ORM_FAmount = "FAmount";

			/// <summary> 
			/// 父项货主类型
			/// </summary>
			public const string KEY_FParentOwnerTypeId = "FParentOwnerTypeId";
			/// <summary> 
			/// ORM父项货主类型
			/// </summary>
			public const string ORM_ParentOwnerTypeId = "ParentOwnerTypeId";

			/// <summary> 
			/// 父项货主
			/// </summary>
			public const string KEY_FParentOwnerId = "FParentOwnerId";
			/// <summary> 
			/// ORM父项货主
			/// </summary>
			public const string ORM_ParentOwnerId = "ParentOwnerId";
			/// <summary> 
			/// ORM父项货主_Id
			/// </summary>
			public const string ORM_ParentOwnerId_Id = "ParentOwnerId_Id";

			/// <summary> 
			/// 来源单据行号
			/// </summary>
			public const string KEY_FEntrySrcEntrySeq = "FEntrySrcEntrySeq";
			/// <summary> 
			/// ORM来源单据行号
			/// </summary>
			public const string ORM_SrcEntrySeq = "SrcEntrySeq";

			/// <summary> 
			/// 流程图
			/// </summary>
			public const string KEY_FBFLowId = "FBFLowId";
			/// <summary> 
			/// ORM流程图
			/// </summary>
			public const string ORM_BFLowId = "BFLowId";
			/// <summary> 
			/// ORM流程图_Id
			/// </summary>
			public const string ORM_BFLowId_Id = "BFLowId_Id";

			/// <summary> 
			/// 上游单据类型
			/// </summary>
			public const string KEY_FSrcBizBillType = "FSrcBizBillType";
			/// <summary> 
			/// ORM上游单据类型
			/// </summary>
			public const string ORM_SrcBizBillType = "SrcBizBillType";
			/// <summary> 
			/// ORM上游单据类型_Id
			/// </summary>
			public const string ORM_SrcBizBillType_Id = "SrcBizBillType_Id";

			/// <summary> 
			/// 上游单据编号
			/// </summary>
			public const string KEY_FSrcBizBillNo = "FSrcBizBillNo";
			/// <summary> 
			/// ORM上游单据编号
			/// </summary>
			public const string ORM_SrcBizBillNo = "SrcBizBillNo";

			/// <summary> 
			/// 上游单据内码
			/// </summary>
			public const string KEY_FSrcBizInterId = "FSrcBizInterId";
			/// <summary> 
			/// ORM上游单据内码
			/// </summary>
			public const string ORM_SrcBizInterId = "SrcBizInterId";

			/// <summary> 
			/// 上游单据行内码
			/// </summary>
			public const string KEY_FSrcBizEntryId = "FSrcBizEntryId";
			/// <summary> 
			/// ORM上游单据行内码
			/// </summary>
			public const string ORM_SrcBizEntryId = "SrcBizEntryId";

			/// <summary> 
			/// 上游单据行号 
			/// </summary>
			public const string KEY_FSrcBizEntrySeq = "FSrcBizEntrySeq";
			/// <summary> 
			/// ORM上游单据行号 
			/// </summary>
			public const string ORM_SrcBizEntrySeq = "SrcBizEntrySeq";
		}
		#endregion 单据体

		#region 关联关系
		/// <summary>
		/// Link rows sit under each line of the document, in table T_PRD_FEEDMTRLDATA_LK. Here the
		/// entity key and the data-model name are the same string, "FEntity_Link". Every field key
		/// repeats that prefix, as in "FEntity_Link_FSBillId", while the data-model names stay
		/// short, as in "SBillId". So a field key looked up on the form and a property read from a
		/// link row are never the same string. The Old/new pairs, BaseActualQtyOld beside
		/// BaseActualQty and BaseScrapQtyOld beside BaseScrapQty, hold two separate stored values
		/// and should be read as separate fields.
		/// </summary>
		public static class CONST_FEntity_Link
		{
			/// <summary> 
			/// 关联关系集合
			/// </summary>
			public const string ENTITY_FEntity_Link = "FEntity_Link";

			/// <summary> 
			/// ORM关联关系集合
			/// </summary>
			public const string ENTITY_ORM_FEntity_Link = "FEntity_Link";

			/// <summary>
			/// 实体对应的表名
			/// </summary>
			public const string ENTITY_TABLE_T_PRD_FEEDMTRLDATA_LK = "T_PRD_FEEDMTRLDATA_LK";

			/// <summary> 
			/// 关联关系内码
			/// </summary>
			public const string KEY_FLinkId = "FLinkId";

			/// <summary> 
			/// 流程ID
			/// </summary>
			public const string KEY_FEntity_Link_FFlowId = "FEntity_Link_FFlowId";
			/// <summary> 
			/// ORM流程ID
			/// </summary>
			public const string ORM_FlowId = "FlowId";

			/// <summary> 
			/// 流程明细ID
			/// </summary>
			public const string KEY_FEntity_Link_FFlowLineId = "FEntity_Link_FFlowLineId";
			/// <summary> 
			/// ORM流程明细ID
			/// </summary>
			public const string ORM_FlowLineId = "FlowLineId";

			/// <summary> 
			/// 规则ID
			/// </summary>
			public const string KEY_FEntity_Link_FRuleId = "FEntity_Link_FRuleId";
			/// <summary> 
			/// ORM规则ID
			/// </summary>
			public const string ORM_RuleId = "RuleId";

			/// <summary> 
			/// 源单表ID
			/// </summary>
			public const string KEY_FEntity_Link_FSTableId = "FEntity_Link_FSTableId";
			/// <summary> 
			/// ORM源单表ID
			/// </summary>
			public const string ORM_STableId = "STableId";

			/// <summary> 
			/// 源单表名
			/// </summary>
			public const string KEY_FEntity_Link_FSTableName = "FEntity_Link_FSTableName";
			/// <summary> 
			/// ORM源单表名
			/// </summary>
			public const string ORM_STableName = "STableName";

			/// <summary> 
			/// 源单内码ID
			/// </summary>
			public const string KEY_FEntity_Link_FSBillId = "FEntity_Link_FSBillId";
			/// <summary> 
			/// ORM源单内码ID
			/// </summary>
			public const string ORM_SBillId = "SBillId";

			/// <summary> 
			/// 源单分录ID
			/// </summary>
			public const string KEY_FEntity_Link_FSId = "FEntity_Link_FSId";
			/// <summary> 
			/// ORM源单分录ID
			/// </summary>
			public const string ORM_SId = "SId";

			/// <summary> 
			/// 操作中最原始的关联量
			/// </summary>
			public const string KEY_FEntity_Link_FBaseActualQtyOld = "FEntity_Link_FBaseActualQtyOld";
			/// <summary> 
			/// ORM操作中最原始的关联量
			/// </summary>
			public const string ORM_BaseActualQtyOld = "BaseActualQtyOld";

			/// <summary> 
			/// 基本单位实发数量
			/// </summary>
			public const string KEY_FEntity_Link_FBaseActualQty = "FEntity_Link_FBaseActualQty";
			/// <summary> 
			/// ORM基本单位实发数量
			/// </summary>
			public const string ORM_BaseActualQty = "BaseActualQty";

			/// <summary> 
			/// 操作中最原始的关联量
			/// </summary>
			public const string KEY_FEntity_Link_FBaseScrapQtyOld = "FEntity_Link_FBaseScrapQtyOld";
			/// <summary> 
			/// ORM操作中最原始的关联量
			/// </summary>
			public const string ORM_BaseScrapQtyOld = "BaseScrapQtyOld";

			/// <summary> 
			/// 基本单位报废数量
			/// </summary>
			public const string KEY_FEntity_Link_FBaseScrapQty = "FEntity_Link_FBaseScrapQty";
			/// <summary> 
			/// ORM基本单位报废数量
			/// </summary>
			public const string ORM_BaseScrapQty = "BaseScrapQty";
		}
		#endregion 关联关系

		#region 单据菜单
		/// <summary>
		/// Keys of the buttons on the document's own toolbar. Handlers compare the clicked item's
		/// key against these strings, so a value has to match the designed button key exactly, case
		/// included. Because these are const, the values are copied into every calling assembly
		/// when it is compiled. Changing a value therefore only takes effect in callers that are
		/// rebuilt. The PSeperator_ and Seperator keys name separators rather than actions.
		/// </summary>
		public static class CONST_FMenuBill
		{
			/// <summary>
			/// The toolbar's own key is "ToolBar" in every menu class here, so it is the menu class
			/// in use that says which toolbar is meant.
			/// </summary>
			public const string KEY_ToolBar = "ToolBar";
			public const string KEY_tbClose = "tbClose";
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
			public const string KEY_tbPara = "tbPara";
			public const string KEY_Seperator_1 = "Seperator_1";
			public const string KEY_tbOption = "tbOption";
			public const string KEY_PSeperator_999_1 = "PSeperator_999_1";
			public const string KEY_Seperator = "Seperator";
			public const string KEY_tbCancel = "tbCancel";
			public const string KEY_tbTrackUp = "tbTrackUp";
			public const string KEY_tbPull = "tbPull";
			/// <summary>
			/// A second new-document button alongside tbNew, with its own key, so a handler for
			/// "tbNew" does not fire for it.
			/// </summary>
			public const string KEY_tbNew_MFG = "tbNew_MFG";
			public const string KEY_tbTrackDown = "tbTrackDown";
			public const string KEY_tbTrack = "tbTrack";
			public const string KEY_tbPush = "tbPush";
			/// <summary>
			/// This key has the same value as the list toolbar's tbViewSN, so both views can be
			/// handled by one comparison.
			/// </summary>
			public const string KEY_tbViewSN = "tbViewSN";
		}
		#endregion 单据菜单

		#region 列表菜单
		/// <summary>
		/// Keys of the buttons on the list view's toolbar. Many share their value with the document
		/// toolbar keys, such as tbCopy and tbApprove, so one handler test can serve both views.
		/// This class also holds "tbWorkflowchart" and "tbWorkFlowChart", which differ only in
		/// letter case. Any key comparison that ignores case would treat those two as one button.
		/// </summary>
		public static class CONST_FMenuList
		{
			public const string KEY_ToolBar = "ToolBar";
			public const string KEY_tbCopy = "tbCopy";
			public const string KEY_tbView = "tbView";
			public const string KEY_tbDelete = "tbDelete";
			public const string KEY_tbFilter = "tbFilter";
			public const string KEY_tbRefresh = "tbRefresh";
			public const string KEY_tbClose = "tbClose";
			public const string KEY_tbNew = "tbNew";
			public const string KEY_tbWBShare = "tbWBShare";
			public const string KEY_tbSplitInput = "tbSplitInput";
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
			public const string KEY_tbPrintAll = "tbPrintAll";
			public const string KEY_tbPrintSelectId = "tbPrintSelectId";
			public const string KEY_tbPreviewAll = "tbPreviewAll";
			public const string KEY_tbPriviewSelected = "tbPriviewSelected";
			public const string KEY_tbMergeAll = "tbMergeAll";
			public const string KEY_tbMergeSelected = "tbMergeSelected";
			public const string KEY_tbMergePreviewAll = "tbMergePreviewAll";
			public const string KEY_tbMergePreviewSelect = "tbMergePreviewSelect";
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
			public const string KEY_tbSplitButton_AddToDataCollection = "tbSplitButton_AddToDataCollection";
			public const string KEY_tbButton_AddToDataCollection = "tbButton_AddToDataCollection";
			public const string KEY_tbButton_OpenDataCollection = "tbButton_OpenDataCollection";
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
			/// <summary>
			/// The list view's close and reopen buttons. They appear only on the list, not in the
			/// document toolbar keys.
			/// </summary>
			public const string KEY_tbBillClose = "tbBillClose";
			public const string KEY_tbUnBillClose = "tbUnBillClose";
			public const string KEY_tbTrack = "tbTrack";
			public const string KEY_Seperator_3 = "Seperator_3";
			public const string KEY_tbNew_MFG = "tbNew_MFG";
			public const string KEY_tbTrackUp = "tbTrackUp";
			public const string KEY_tbTrackDown = "tbTrackDown";
			public const string KEY_tbPush = "tbPush";
			public const string KEY_tbShowFlowChart = "tbShowFlowChart";
			public const string KEY_tbWorkFlowChart = "tbWorkFlowChart";
			public const string KEY_tbButton_1 = "tbButton_1";
			public const string KEY_tbButton_2 = "tbButton_2";
			public const string KEY_tbButton_3 = "tbButton_3";
			public const string KEY_Seperator_2 = "Seperator_2";
			public const string KEY_tbCancel = "tbCancel";
			/// <summary>
			/// The list view's serial-number button; its key is the same string as the document
			/// toolbar's.
			/// </summary>
			public const string KEY_tbViewSN = "tbViewSN";
		}
		#endregion 列表菜单

		#region 表体菜单
		/// <summary>
		/// Keys of the buttons on the toolbar above the document lines. Row actions such as insert,
		/// delete, copy and move act on the entity named by CONST_FEntity.ENTITY_FEntity.
		/// </summary>
		public static class CONST_FMenu_FEntity
		{
			public const string KEY_ToolBar = "ToolBar";
			public const string KEY_tbInsertEntry = "tbInsertEntry";
			public const string KEY_tbDeleteEntry = "tbDeleteEntry";
			public const string KEY_tbBatchFill = "tbBatchFill";
			public const string KEY_tbNewList = "tbNewList";
			public const string KEY_tbNewEntry = "tbNewEntry";
			public const string KEY_tbMoveUp = "tbMoveUp";
			public const string KEY_tbMoveDown = "tbMoveDown";
			public const string KEY_tbESplitBussinessQuery = "tbESplitBussinessQuery";
			public const string KEY_tbQueryStock = "tbQueryStock";
			public const string KEY_Seperator = "Seperator";
			public const string KEY_tbESplitBussinessOpt = "tbESplitBussinessOpt";
			public const string KEY_tbCopyEntryRow = "tbCopyEntryRow";
			public const string KEY_tbLotMaster = "tbLotMaster";
		}
		#endregion 表体菜单

		#region 序列号子单菜单
		/// <summary>
		/// Keys of the buttons on the serial-number toolbar. They act on the rows named by
		/// CONST_FSerialSubEntity.ENTITY_FSerialSubEntity, which belong to the currently selected
		/// document line.
		/// </summary>
		public static class CONST_FMenu_FSerialSubEntity
		{
			public const string KEY_ToolBar = "ToolBar";
			public const string KEY_tbNewSN = "tbNewSN";
			public const string KEY_tbDelSN = "tbDelSN";
			public const string KEY_tbChoseSN = "tbChoseSN";
			public const string KEY_tbBatchSN = "tbBatchSN";
			public const string KEY_tbViewSNMainFile = "tbViewSNMainFile";
		}
		#endregion 序列号子单菜单

		#region 序列号子单
		/// <summary>
		/// Names for the serial-number rows that sit under a document line. The entity key is
		/// "FSerialSubEntity" and the table is T_PRD_FEEDMTRLSERIAL. Unlike the header and line,
		/// the data-model entity name here is "PRD_FEEDMTRLSERIAL" and does not follow the key. The
		/// ids also read in reverse: "FSerialNo" is described as the serial id and "FSerialId" as
		/// the serial number. Only FSerialId has an "_Id" companion, which marks it as the
		/// reference field.
		/// </summary>
		public static class CONST_FSerialSubEntity
		{
			/// <summary> 
			/// 序列号子单
			/// </summary>
			public const string ENTITY_FSerialSubEntity = "FSerialSubEntity";

			/// <summary> 
			/// ORM序列号子单
			/// </summary>
			public const string ENTITY_ORM_PRD_FEEDMTRLSERIAL = "PRD_FEEDMTRLSERIAL";			

			/// <summary> 
			/// 实体对应的表名
			/// </summary>
			public const string ENTITY_TABLE_T_PRD_FEEDMTRLSERIAL = "T_PRD_FEEDMTRLSERIAL";

			/// <summary> 
			/// 序列号子单ID
			/// </summary>
			public const string KEY_FDetailID = "FDetailID";

			/// <summary> 
			/// 序列号顺序号
			/// </summary>
			public const string KEY_FSEQ = "FSEQ";

			/// <summary> 
			/// 序列号id
			/// </summary>
			public const string KEY_FSerialNo = "FSerialNo";
			/// <summary> 
			/// ORM序列号id
			/// </summary>
			public const string ORM_SerialNo = "SerialNo";

			/// <summary> 
			/// 序列号编号
			/// </summary>
			public const string KEY_FSerialId = "FSerialId";
			/// <summary> 
			/// ORM序列号编号
			/// </summary>
			public const string ORM_SerialId = "SerialId";
			/// <summary> 
			/// ORM序列号编号_Id
			/// </summary>
			public const string ORM_SerialId_Id = "SerialId_Id";

			/// <summary> 
			/// 备注
			/// </summary>
			public const string KEY_FSerialNote = "FSerialNote";
			/// <summary> 
			/// ORM备注
			/// </summary>
			public const string ORM_SerialNote = "SerialNote";
		}
		#endregion 序列号子单

	}
}
