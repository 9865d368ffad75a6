/*
 * Holds the string constants that name the parts of the 报工单 business object, so other code can
 * refer to them by symbol instead of by literal. There is one top-level form key, then nested
 * static classes for the bill header, layout controls, the detail entry, its link records, the
 * bill and list toolbars, the entry and serial toolbars, and the serial sub-entity. Most field
 * constants come as a KEY_ value, which is the field key, plus one or two ORM_ values, which are
 * property names on the mapped entity. Entity classes start with ENTITY_ values that name the
 * entity key, its mapped entity and its table. Nothing here holds state or needs calls in any
 * order; callers just pick the nested class that matches the part they work on. Because these are
 * const strings, C# compiles each value into every assembly that uses it, so a changed value only
 * takes effect after those assemblies are rebuilt.
 */
namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// 【自动生成代码】对象 － 报工单
    /// </summary>
    public static class CONST_PRD_MORPT
    {
        #region Const // 常数, Const 用来定义一些基础性的常数

        /// <summary>
        /// The only constant outside the nested classes, so it is reached as
        /// CONST_PRD_MORPT.KEY_FFORMID rather than through a part-specific class. Its value
        /// "FFORMID" follows the same F-prefixed key style as the field keys below, but it belongs
        /// to no entity and has no ORM_ partner.
        /// </summary>
        public const string KEY_FFORMID = "FFORMID"; 	// 单据类型

        #endregion

        #region Class

        /// <summary>
        /// Constants for the bill header. The first three ENTITY_ values name the header entity,
        /// its mapped entity and its table. Every field after them is given as a KEY_ form key,
        /// followed by one or two ORM_ property names. Where a field also has an ORM_..._Id
        /// constant, the pair is the plain property name and that same name with "_Id" appended. A
        /// new field of that kind needs both constants added, or callers will only be able to use
        /// one of the two names.
        /// </summary>
        public static class CONST_FBillHead
        {
            /// <summary>
            /// The three names follow one pattern, which the entry class repeats. "FBillHead" is
            /// the entity key, "PRD_MORPT" is the mapped entity, and the table is that mapped name
            /// with "T_" in front, "T_PRD_MORPT". Likewise the entry maps "PRD_MORPTENTRY" to
            /// "T_PRD_MORPTENTRY".
            /// </summary>
            public const string ENTITY_FBillHead = "FBillHead";   // 单据头
            public const string ENTITY_ORM_PRD_MORPT = "PRD_MORPT"; // 单据头映射实体
            public const string ENTITY_TABLE_T_PRD_MORPT = "T_PRD_MORPT"; // 单据头映射表
            /// <summary>
            /// The header key "FID" has no ORM_ partner, unlike the fields below it. The
            /// entry-level FEntryID and FSeq, the link-level FLinkId and the serial-level FDetailID
            /// and FSEQ are also given only as keys.
            /// </summary>
            public const string KEY_FID = "FID";   // 单据头内码
            public const string KEY_FBillNo = "FBillNo";           // 单据编号
            public const string ORM_BillNo = "BillNo";           // ORM属性
            /// <summary>
            /// Bill type is one of the fields with three constants: the key "FBillType", the
            /// property "BillType" and the property "BillType_Id". Most ORM_ names are the key with
            /// its leading "F" removed, so "FBillType" becomes "BillType", and the _Id form adds a
            /// suffix to that.
            /// </summary>
            public const string KEY_FBillType = "FBillType";         // 单据类型
            public const string ORM_BillType = "BillType";         // ORM属性
            public const string ORM_BillType_Id = "BillType_Id";         // ORM属性
            public const string KEY_FDocumentStatus = "FDocumentStatus";   // 单据状态
            public const string ORM_DocumentStatus = "DocumentStatus";   // ORM属性
            public const string KEY_FDate = "FDate";            // 单据日期
            public const string ORM_Date = "Date";            // ORM属性
            public const string KEY_FPrdOrgId = "FPrdOrgId";        // 生产组织
            public const string ORM_PrdOrgId = "PrdOrgId";        // ORM属性
            public const string ORM_PrdOrgId_Id = "PrdOrgId_Id";        // ORM属性
            /// <summary>
            /// This key does not follow the strip-the-F rule. "FWorkshipIdH" maps to the properties
            /// "WorkshopId" and "WorkshopId_Id", not to "WorkshipIdH". The entry class has its own
            /// key "FWorkshipId" for its 生产车间 field, and that key maps to the same property
            /// strings. Code that finds the field by property name therefore has to know whether it
            /// is looking at the header or an entry row.
            /// </summary>
            public const string KEY_FWorkshipIdH = "FWorkshipIdH";     // 生产车间
            public const string ORM_WorkshopId = "WorkshopId";     // ORM属性
            public const string ORM_WorkshopId_Id = "WorkshopId_Id";     // ORM属性
            /// <summary>
            /// The header description uses the key "FDescription". The entry description uses
            /// "FDescriptionE", yet both map to the property string "Description". The two
            /// ORM_Description constants live in different nested classes, so their shared C# name
            /// does not clash.
            /// </summary>
            public const string KEY_FDescription = "FDescription";      // 备注
            public const string ORM_Description = "Description";      // ORM属性
            public const string KEY_FCreatorId = "FCreatorId";       // 创建人
            public const string ORM_CreatorId = "CreatorId";       // ORM属性
            public const string ORM_CreatorId_Id = "CreatorId_Id";       // ORM属性
            public const string KEY_FCreateDate = "FCreateDate";       // 创建日期
            public const string ORM_CreateDate = "CreateDate";       // ORM属性
            public const string KEY_FModifyDate = "FModifyDate";       // 修改日期
            public const string ORM_ModifyDate = "ModifyDate";       // ORM属性
            public const string KEY_FApproverId = "FApproverId";       // 审核人
            public const string ORM_ApproverId = "ApproverId";       // ORM属性
            public const string ORM_ApproverId_Id = "ApproverId_Id";       // ORM属性
            public const string KEY_FModifierId = "FModifierId";       // 最后修改人
            public const string ORM_ModifierId = "ModifierId";       // ORM属性
            public const string ORM_ModifierId_Id = "ModifierId_Id";       // ORM属性
            public const string KEY_FApproveDate = "FApproveDate";      // 审核日期
            public const string ORM_ApproveDate = "ApproveDate";      // ORM属性
            /// <summary>
            /// The key "FCanceler" keeps mixed case, while its properties are the upper-case
            /// "CANCELER" and "CANCELER_Id". Copy the strings exactly as they stand instead of
            /// deriving them from the key.
            /// </summary>
            public const string KEY_FCanceler = "FCanceler";         // 作废人
            public const string ORM_CANCELER = "CANCELER";         // ORM属性
            public const string ORM_CANCELER_Id = "CANCELER_Id";         // ORM属性
            public const string KEY_FCancelDate = "FCancelDate";       // 作废日期
            public const string ORM_CancelDate = "CancelDate";       // ORM属性
            /// <summary>
            /// Cancel status, cancel date and canceller form a group of three fields. Document
            /// status and the creator, modifier and approver fields sit above it in the same KEY_
            /// plus ORM_ layout.
            /// </summary>
            public const string KEY_FCancelStatus = "FCancelStatus";     // 作废状态
            public const string ORM_CancelStatus = "CancelStatus";     // ORM属性
        }

        /// <summary>
        /// Keys of layout controls on the form: tabs, tab pages, group titles, toolbars, a splitter
        /// and panels. None of them has an ORM_ partner, and several have no description comment,
        /// so the string value is the only record of which control each one names.
        /// </summary>
        public static class CONST_FControl
        {
            /// <summary>
            /// The value itself begins with an underscore, "_Bill". With the KEY_ prefix added, the
            /// constant name ends up with a double underscore.
            /// </summary>
            public const string KEY__Bill = "_Bill";
            public const string KEY_FWaterMark = "FWaterMark"; 		// 单据审核水印图片
            /// <summary>
            /// The tab keys form two families, one based on "FTab" and one on "FTab1", each with
            /// _P-suffixed page keys. The value alone does not tell a container from a page, so the
            /// side comments are the guide to which is which.
            /// </summary>
            public const string KEY_FTab = "FTab"; 				// 尾附
            public const string KEY_FTab_P0 = "FTab_P0"; 			// 库存
            public const string KEY_FTab1 = "FTab1"; 			// 价税合计
            public const string KEY_FTab1_P0 = "FTab1_P0"; 		// 上游单据
            public const string KEY_FTab1_P1 = "FTab1_P1"; 		// 下游单据
            public const string KEY_FTab_P = "FTab_P"; 			// 财务
            public const string KEY_FTab_P1 = "FTab_P1"; 			// 基本信息
            public const string KEY_FMATERIALGIDTITLE = "FMATERIALGIDTITLE"; 	// 产品信息
            public const string KEY_FTimeTitle = "FTimeTitle"; 		// 工时信息
            public const string KEY_FSourceTitle = "FSourceTitle"; 		// 来源信息
            public const string KEY_FOtherTitle = "FOtherTitle"; 		// 其它产量
            public const string KEY_Toolbar11 = "Toolbar11"; 		// 序列号批次号
            public const string KEY_Toolbar2 = "Toolbar2";
            public const string KEY_FSpliteContainer = "FSpliteContainer"; 	// 产品拆分容器
            public const string KEY_FPanel_Ref = "FPanel_Ref";
            public const string KEY_FTab_AuxSN = "FTab_AuxSN";
            public const string KEY_FPnl_AuxSN = "FPnl_AuxSN";
            public const string KEY_FToorBarAuxSN = "FToorBarAuxSN";
            /// <summary>
            /// Four group-title keys that differ only by a trailing digit: "FGropTitle" and then
            /// "FGropTitle1" to "FGropTitle3". They carry no description, so each one has to be
            /// matched to its control by its exact string.
            /// </summary>
            public const string KEY_FGropTitle = "FGropTitle";
            public const string KEY_FGropTitle1 = "FGropTitle1";
            public const string KEY_FGropTitle2 = "FGropTitle2";
            public const string KEY_FGropTitle3 = "FGropTitle3";
        }

        /// <summary>
        /// Constants for the detail entry (单据体), the main row collection of the bill. It opens with
        /// the entity key, the mapped entity and the table, then lists every row field in the same
        /// KEY_ and ORM_ pattern as the header. This is the largest class, and it covers
        /// quantities, units, source links, demand tracking and work-hour fields.
        /// </summary>
        public static class CONST_FEntity
        {
            public const string ENTITY_FEntity = "FEntity";   // 单据体
            public const string ENTITY_ORM_PRD_MORPTENTRY = "PRD_MORPTENTRY"; // 单据体映射实体
            public const string ENTITY_TABLE_T_PRD_MORPTENTRY = "T_PRD_MORPTENTRY"; // 单据体映射表
            /// <summary>
            /// Row identity keys "FEntryID" and "FSeq" have no ORM_ partner. The serial sub-entity
            /// uses "FSEQ" in upper case for its own row number. It is a different string, so the
            /// two are not interchangeable.
            /// </summary>
            public const string KEY_FEntryID = "FEntryID"; 		// 明细内码
            public const string KEY_FSeq = "FSeq"; 			// 行号
            public const string KEY_FMaterialId = "FMaterialId"; 		// 物料
            public const string ORM_MaterialId = "MaterialId"; 		// ORM属性
            public const string ORM_MaterialId_Id = "MaterialId_Id"; 		// ORM属性
            public const string KEY_FMaterialName = "FMaterialName"; 	// 物料名称
            public const string ORM_MaterialName = "MaterialName"; 	// ORM属性
            public const string KEY_FSpecification = "FSpecification"; 	// 规格型号
            public const string ORM_Specification = "Specification"; 	// ORM属性
            public const string KEY_FProductType = "FProductType"; 	// 产品类型
            public const string ORM_ProductType = "ProductType"; 	// ORM属性
            /// <summary>
            /// Report type, unit, workshop, shift group, department, lot and backflush route each
            /// come as three constants: a key, a property, and that property with "_Id" appended.
            /// For example, "FUnitID" goes with "UnitID" and "UnitID_Id".
            /// </summary>
            public const string KEY_FReportType = "FReportType"; 		// 汇报类型
            public const string ORM_ReportType = "ReportType"; 		// ORM属性
            public const string ORM_ReportType_Id = "ReportType_Id"; 		// ORM属性
            public const string KEY_FUnitID = "FUnitID"; 			// 单位
            public const string ORM_UnitID = "UnitID"; 			// ORM属性
            public const string ORM_UnitID_Id = "UnitID_Id"; 			// ORM属性
            /// <summary>
            /// Quantities mostly come in pairs, one as entered and one in the base unit, where the
            /// base key inserts "Base" after the "F". For example, "FQuaQty" pairs with
            /// "FBaseQuaQty", and "FScrapQty" pairs with "FBaseScrapQty". Both halves of a pair get
            /// ORM_ names built the same way.
            /// </summary>
            public const string KEY_FQuaQty = "FQuaQty"; 			// 合格数量
            public const string ORM_QuaQty = "QuaQty"; 			// ORM属性
            public const string KEY_FFailQty = "FFailQty"; 		// 不合格数量
            public const string ORM_FailQty = "FailQty"; 			// ORM属性
            public const string KEY_FReworkQty = "FReworkQty"; 		// 返工数量
            public const string ORM_ReworkQty = "ReworkQty"; 		// ORM属性
            public const string KEY_FScrapQty = "FScrapQty"; 		// 报废数量
            public const string ORM_ScrapQty = "ScrapQty"; 		// ORM属性
            public const string KEY_FFinishQty = "FFinishQty"; 		// 完工数量
            public const string ORM_FinishQty = "FinishQty"; 		// ORM属性
            public const string KEY_FWorkshipId = "FWorkshipId"; 		// 生产车间
            public const string ORM_WorkshopId = "WorkshopId"; 		// ORM属性
            public const string ORM_WorkshopId_Id = "WorkshopId_Id"; 		// ORM属性
            public const string KEY_FShiftGroupId = "FShiftGroupId"; 	// 班组
            public const string ORM_ShiftGroupId = "ShiftGroupId"; 	// ORM属性
            public const string ORM_ShiftGroupId_Id = "ShiftGroupId_Id"; 	// ORM属性
            public const string KEY_FDeptId = "FDeptId"; 			// 部门
            public const string ORM_DeptId = "DeptId"; 			// ORM属性
            public const string ORM_DeptId_Id = "DeptId_Id"; 			// ORM属性
            public const string KEY_FLot = "FLot"; 			// 批号
            public const string ORM_Lot = "Lot"; 			// ORM属性
            public const string ORM_Lot_Id = "Lot_Id"; 			// ORM属性
            public const string KEY_FBFLowId = "FBFLowId"; 		// 反冲物流路线
            public const string ORM_BFLowId = "BFLowId"; 		// ORM属性
            public const string ORM_BFLowId_Id = "BFLowId_Id"; 		// ORM属性
            public const string KEY_FStockLocId = "FStockLocId"; 	// 仓位
            public const string ORM_StockLocId = "StockLocId"; 	// ORM属性
            public const string KEY_FBaseScrapQty = "FBaseScrapQty"; 	// 基本单位报废数量
            public const string ORM_BaseScrapQty = "BaseScrapQty"; 	// ORM属性
            /// <summary>
            /// The "Sel" quantities (inspection, scrap-in, rework stock-in, qualified and failed
            /// stock-in, stock-in, pick material) follow the same base and non-base pairing. The
            /// words in each value appear in different orders, for example
            /// "FBaseStockInReMadeSelQty" next to "FStockInReMadeSelQty", so copy each string as
            /// written instead of rebuilding it from a pattern.
            /// </summary>
            public const string KEY_FBaseSelInspectQty = "FBaseSelInspectQty"; //库存基本单位检验数量
            public const string ORM_BaseSelInspectQty = "BaseSelInspectQty"; //ORM属性
            public const string KEY_FSelInspectQty = "FSelInspectQty"; //库存检验数量
            public const string ORM_SelInspectQty = "SelInspectQty"; //ORM属性
            public const string KEY_FBaseSelScrapInQty = "FBaseSelScrapInQty"; //入库基本单位报废数量
            public const string ORM_BaseSelScrapInQty = "BaseSelScrapInQty"; //ORM属性
            public const string KEY_FSelScrapInQty = "FSelScrapInQty"; //入库报废数量
            public const string ORM_SelScrapInQty = "SelScrapInQty"; //ORM属性
            public const string KEY_FBaseReMadeQty = "FBaseReMadeQty"; //基本单位重工数量
            public const string ORM_BaseReMadeQty = "BaseReMadeQty"; //ORM属性
            public const string KEY_FReMadeQty = "FReMadeQty"; //重工数量
            public const string ORM_ReMadeQty = "ReMadeQty"; //ORM属性
            public const string KEY_FBaseStockInReMadeSelQty = "FBaseStockInReMadeSelQty"; //基本单位重工入库数量
            public const string ORM_BaseStockInReMadeSelQty = "BaseStockInReMadeSelQty"; //ORM属性
            public const string KEY_FStockInReMadeSelQty = "FStockInReMadeSelQty"; //重工入库数量
            public const string ORM_StockInReMadeSelQty = "StockInReMadeSelQty"; //ORM属性
            public const string KEY_FMtoNo = "FMtoNo"; 			// MTO号
            public const string ORM_MtoNo = "MtoNo"; 			// ORM属性
            public const string KEY_FBaseInspectQty = "FBaseInspectQty"; //基本单位送检数量
            public const string ORM_BaseInspectQty = "BaseInspectQty"; //ORM属性
            public const string KEY_FInspectQty = "FInspectQty"; //送检数量
            public const string ORM_InspectQty = "InspectQty"; //ORM属性
            public const string KEY_FCheckProduct = "FCheckProduct"; 	// 检测产品
            public const string ORM_CheckProduct = "CheckProduct"; 	// ORM属性
            public const string KEY_FQAIP = "FQAIP"; 				// 质检管理
            public const string ORM_QAIP = "QAIP"; 				// ORM属性
            public const string KEY_FIsEntrust = "FIsEntrust"; 		// 委外
            public const string ORM_IsEntrust = "IsEntrust"; 		// ORM属性
            public const string KEY_FSrcBillType = "FSrcBillType"; 	// 源单单据类型
            public const string ORM_SrcBillType = "SrcBillType"; 	// ORM属性
            /// <summary>
            /// Source and production-order references: the order number, the source bill type and
            /// number, and further down the source and order ids with their entry ids and sequence
            /// numbers. Each is a plain key and property pair with no _Id companion.
            /// </summary>
            public const string KEY_FMoBillNo = "FMoBillNo"; 		// 任务单编号
            public const string ORM_MoBillNo = "MoBillNo"; 		// ORM属性
            public const string KEY_FAuxPropId = "FAuxPropId"; 		// 辅助属性
            public const string ORM_AuxPropId = "AuxPropId"; 		// ORM属性
            public const string KEY_FHumanQty = "FHumanQty"; 		// 用工数
            public const string ORM_HumanQty = "HumanQty"; 		// ORM属性
            public const string KEY_FSrcBillNo = "FSrcBillNo"; 		// 来源单据编号
            public const string ORM_SrcBillNo = "SrcBillNo"; 		// ORM属性
            public const string KEY_FInStockType = "FInStockType"; 	// 入库类型
            public const string ORM_InStockType = "InStockType"; 	// ORM属性
            public const string KEY_FMachineQty = "FMachineQty"; 		// 设备数
            public const string ORM_MachineQty = "MachineQty"; 		// ORM属性
            public const string KEY_FMaterialUnitID = "FMaterialUnitID"; // 物料确认单位
            public const string ORM_MaterialUnitID = "MaterialUnitID"; // ORM属性
            public const string ORM_MaterialUnitID_Id = "MaterialUnitID_Id"; // ORM属性
            public const string KEY_FStartTime = "FStartTime"; 		// 开始时间
            public const string ORM_StartTime = "StartTime"; 		// ORM属性
            public const string KEY_FEndTime = "FEndTime"; 		// 完工时间
            public const string ORM_EndTime = "EndTime"; 			// ORM属性
            public const string KEY_FTimeUnitId = "FTimeUnitId"; 		// 时间单位
            public const string ORM_TimeUnitId = "TimeUnitId"; 		// ORM属性
            public const string KEY_FMoEntrySeq = "FMoEntrySeq"; 		// 生产任务单分录行号
            public const string ORM_MoEntrySeq = "MoEntrySeq"; 		// ORM属性
            public const string KEY_FProjectNo = "FProjectNo"; 		// 项目编号
            public const string ORM_ProjectNo = "ProjectNo"; 		// ORM属性
            public const string KEY_FStdManHour = "FStdManHour"; 		// 标准人工小时
            public const string ORM_StdManHour = "StdManHour"; 		// ORM属性
            public const string KEY_FStandHourUnitId = "FStandHourUnitId"; 	// 标准工时单位
            public const string ORM_StandHourUnitId = "StandHourUnitId"; 	// ORM属性
            public const string KEY_FHrPrepareTime = "FHrPrepareTime"; 	// 准备时间
            public const string ORM_HrPrepareTime = "HrPrepareTime"; 	// ORM属性
            public const string KEY_FHrWorkTime = "FHrWorkTime"; 		// 工作时间
            public const string ORM_HrWorkTime = "HrWorkTime"; 		// ORM属性
            public const string KEY_FMacPrepareTime = "FMacPrepareTime"; 	// 机器准备时间
            public const string ORM_MacPrepareTime = "MacPrepareTime"; 	// ORM属性
            public const string KEY_FStockInQuaSelOty = "FStockInQuaSelOty"; // 合格入库数量
            public const string ORM_StockInQuaSelOty = "StockInQuaSelOty"; // ORM属性
            public const string KEY_FMacWorkTime = "FMacWorkTime"; 	// 工作时间
            public const string ORM_MacWorkTime = "MacWorkTime"; 	// ORM属性
            public const string KEY_FStockInFailSelQty = "FStockInFailSelQty"; // 不合格入库数量
            public const string ORM_StockInFailSelQty = "StockInFailSelQty"; // ORM属性
            /// <summary>
            /// The entry description key has an extra "E", "FDescriptionE", but it maps to the same
            /// property string "Description" as the header's "FDescription". Looking up
            /// "Description" alone cannot tell the two fields apart.
            /// </summary>
            public const string KEY_FDescriptionE = "FDescriptionE"; 	// 说明
            public const string ORM_Description = "Description"; 	// ORM属性
            public const string KEY_FSrcInterId = "FSrcInterId"; 		// 源单内码
            public const string ORM_SrcInterId = "SrcInterId"; 		// ORM属性
            public const string KEY_FSrcEntryId = "FSrcEntryId"; 		// 源单分录内码
            public const string ORM_SrcEntryId = "SrcEntryId"; 		// ORM属性
            public const string KEY_FSrcEntrySeq = "FSrcEntrySeq"; 	// 源单分录行号
            public const string ORM_SrcEntrySeq = "SrcEntrySeq"; 	// ORM属性
            public const string KEY_FMoId = "FMoId"; 			// 生产任务单内码
            public const string ORM_MoId = "MoId"; 			// ORM属性
            public const string KEY_FMoEntryId = "FMoEntryId"; 		// 生产任务单分录内码
            public const string ORM_MoEntryId = "MoEntryId"; 		// ORM属性
            public const string KEY_FBaseUnitId = "FBaseUnitId"; 		// 基本单位
            public const string ORM_BaseUnitId = "BaseUnitId"; 		// ORM属性
            public const string ORM_BaseUnitId_Id = "BaseUnitId_Id"; 		// ORM属性
            public const string KEY_FBaseFinishQty = "FBaseFinishQty"; // 基本单位完工数量
            public const string ORM_BaseFinishQty = "BaseFinishQty"; // ORM属性
            public const string KEY_FBaseQuaQty = "FBaseQuaQty"; 		// 基本单位合格数量
            public const string ORM_BaseQuaQty = "BaseQuaQty"; 		// ORM属性
            public const string KEY_FBaseFailQty = "FBaseFailQty"; 	// 基本单位不合格数量
            public const string ORM_BaseFailQty = "BaseFailQty"; 	// ORM属性
            public const string KEY_FBaseReworkQty = "FBaseReworkQty"; 	// 基本单位返工数量
            public const string ORM_BaseReworkQty = "BaseReworkQty"; 	// ORM属性
            public const string KEY_FBaseStockInQuaSelQty = "FBaseStockInQuaSelQty"; // 基本单位合格入库数量
            public const string ORM_BaseStockInQuaSelQty = "BaseStockInQuaSelQty"; // ORM属性
            public const string KEY_FBaseStockInFailSelQty = "FBaseStockInFailSelQty"; // 基本不合格入库数量
            public const string ORM_BaseStockInFailSelQty = "BaseStockInFailSelQty"; // ORM属性
            public const string KEY_FStockInOrgId = "FStockInOrgId"; 	// 入库组织
            public const string ORM_StockInOrgId = "StockInOrgId"; 	// ORM属性
            public const string ORM_StockInOrgId_Id = "StockInOrgId_Id"; 	// ORM属性
            /// <summary>
            /// BOM version, owner, stock and stock-in organisation each have a property and an _Id
            /// property. Owner type, by contrast, has only "OwnerTypeId". It already ends in "Id"
            /// and has no separate "_Id" companion.
            /// </summary>
            public const string KEY_FBomId = "FBomId"; 			// BOM版本
            public const string ORM_BomId = "BomId"; 			// ORM属性
            public const string ORM_BomId_Id = "BomId_Id"; 			// ORM属性
            public const string KEY_FOwnerTypeId = "FOwnerTypeId"; 	// 货主类型
            public const string ORM_OwnerTypeId = "OwnerTypeId"; 	// ORM属性
            public const string KEY_FOwnerId = "FOwnerId"; 		// 货主
            public const string ORM_OwnerId = "OwnerId"; 			// ORM属性
            public const string ORM_OwnerId_Id = "OwnerId_Id"; 		// ORM属性
            public const string KEY_FStockId = "FStockId"; 		// 仓库
            public const string ORM_StockId = "StockId"; 			// ORM属性
            public const string ORM_StockId_Id = "StockId_Id"; 		// ORM属性
            public const string KEY_FCostRate = "FCostRate"; 		// 产量分配比
            public const string ORM_CostRate = "CostRate"; 		// ORM属性
            public const string KEY_FSNUnitID = "FSNUnitID"; 		// 序列号单位
            public const string ORM_SNUnitID = "SNUnitID"; 		// ORM属性
            public const string ORM_SNUnitID_Id = "SNUnitID_Id"; 		// ORM属性
            public const string KEY_FSNQty = "FSNQty"; 			// 序列号数量
            public const string ORM_SNQty = "SNQty"; 			// ORM属性
            public const string KEY_FProduceDate = "FProduceDate"; 	// 生产日期
            public const string ORM_ProduceDate = "ProduceDate"; 	// ORM属性
            public const string KEY_FExpiryDate = "FExpiryDate"; 		// 有效期至
            public const string ORM_ExpiryDate = "ExpiryDate"; 		// ORM属性
            /// <summary>
            /// The key is all upper case, "FISBACKFLUSH", and its property keeps that case,
            /// "ISBACKFLUSH". It does not become "IsBackflush" the way mixed-case keys such as
            /// "FIsEntrust" map to "IsEntrust".
            /// </summary>
            public const string KEY_FISBACKFLUSH = "FISBACKFLUSH"; 	// 倒冲
            public const string ORM_ISBACKFLUSH = "ISBACKFLUSH"; 	// ORM属性
            public const string KEY_FReqSrc = "FReqSrc"; 			// 需求来源
            public const string ORM_ReqSrc = "ReqSrc"; 			// ORM属性
            /// <summary>
            /// Here the key is upper case, "FMOMAINENTRYID", but the property is mixed case,
            /// "MoMainEntryId". Unlike the backflush field above, the case of the key does not
            /// carry over to the property.
            /// </summary>
            public const string KEY_FMOMAINENTRYID = "FMOMAINENTRYID"; 	// 主产品分录
            public const string ORM_MoMainEntryId = "MoMainEntryId"; 	// ORM属性
            /// <summary>
            /// Demand tracking has four fields: the tracking number, the demand bill id, its entry
            /// sequence and its entry id. Each maps to the key with its "F" removed, for example
            /// "FReqEntryId" to "ReqEntryId".
            /// </summary>
            public const string KEY_FReqBillNo = "FReqBillNo"; 		// 需求跟踪号
            public const string ORM_ReqBillNo = "ReqBillNo"; 		// ORM属性
            public const string KEY_FReqBillId = "FReqBillId"; 		// 需求来源单据内码
            public const string ORM_ReqBillId = "ReqBillId"; 		// ORM属性
            public const string KEY_FReqEntrySeq = "FReqEntrySeq"; 	// 需求来源单据分录行号
            public const string ORM_ReqEntrySeq = "ReqEntrySeq"; 	// ORM属性
            public const string KEY_FReqEntryId = "FReqEntryId"; 		// 需求来源单据分录内码
            public const string ORM_ReqEntryId = "ReqEntryId"; 		// ORM属性
            public const string KEY_FIsNew = "FIsNew";           // 新增记录
            public const string ORM_IsNew = "IsNew";           // ORM属性
            public const string KEY_FStockInSelQty = "FStockInSelQty"; 	// 入库数量
            public const string ORM_StockInSelQty = "StockInSelQty"; 	// ORM属性
            public const string KEY_FBaseStockInSelQty = "FBaseStockInSelQty"; // 基本单位入库数量
            public const string ORM_BaseStockInSelQty = "BaseStockInSelQty"; // ORM属性
            public const string KEY_FPickMtrlSelQty = "FPickMtrlSelQty"; //领料数量
            public const string ORM_PickMtrlSelQty = "PickMtrlSelQty"; //ORM属性
            public const string KEY_FBasePickMtrlSelQty = "FBasePickMtrlSelQty"; //基本计量单位领料数量
            public const string ORM_BasePickMtrlSelQty = "BasePickMtrlSelQty"; //ORM属性
            public const string KEY_FIsFirstInspect = "FIsFirstInspect";   // 是否首检
            public const string ORM_IsFirstInspect = "IsFirstInspect";   // ORM属性
        }

        /// <summary>
        /// Constants for the link records under the entry (产品关联关系). Unlike the header and entry,
        /// the entity key and the mapped entity name are the same string. Each field key carries
        /// the full "FEntity_Link_" prefix in front of its own F-prefixed name.
        /// </summary>
        public static class CONST_FEntity_Link
        {
            /// <summary>
            /// ENTITY_FEntity_Link and ENTITY_ORM_FEntity_Link both hold "FEntity_Link", so either
            /// constant gives the same value. The table, "T_PRD_MORPTENTRY_LK", is the entry table
            /// name with "_LK" appended.
            /// </summary>
            public const string ENTITY_FEntity_Link = "FEntity_Link";  // 产品关联关系
            public const string ENTITY_ORM_FEntity_Link = "FEntity_Link";  // 产品关联关系映射实体
            public const string ENTITY_TABLE_T_PRD_MORPTENTRY_LK = "T_PRD_MORPTENTRY_LK"; // 单据体映射表
            public const string KEY_FLinkId = "FLinkId"; 			// 行内码
            /// <summary>
            /// To get the property name, drop both the "FEntity_Link_" prefix and the field's own
            /// "F". For example, "FEntity_Link_FFlowId" becomes "FlowId", and
            /// "FEntity_Link_FSBillId" becomes "SBillId".
            /// </summary>
            public const string KEY_FEntity_Link_FFlowId = "FEntity_Link_FFlowId"; // 汇报流程
            public const string ORM_FlowId = "FlowId"; 					// ORM属性
            public const string KEY_FEntity_Link_FFlowLineId = "FEntity_Link_FFlowLineId"; // 汇报工序
            public const string ORM_FlowLineId = "FlowLineId"; 			// ORM属性
            public const string KEY_FEntity_Link_FRuleId = "FEntity_Link_FRuleId"; // 转换规则
            public const string ORM_RuleId = "RuleId"; 					// ORM属性
            public const string KEY_FEntity_Link_FSTableId = "FEntity_Link_FSTableId"; // 源单类型
            public const string ORM_STableId = "STableId"; 				// ORM属性
            public const string KEY_FEntity_Link_FSTableName = "FEntity_Link_FSTableName"; // 源单类型名称
            public const string ORM_STableName = "STableName"; 			// ORM属性
            public const string KEY_FEntity_Link_FSBillId = "FEntity_Link_FSBillId"; // 源单内码
            public const string ORM_SBillId = "SBillId"; 				// ORM属性
            public const string KEY_FEntity_Link_FSId = "FEntity_Link_FSId"; 	// 源单行内码
            public const string ORM_SId = "SId"; 						// ORM属性
            /// <summary>
            /// Qualified and failed quantities each have an "Old" and a current field, giving four
            /// keys in all. Their properties are "BaseQuaQtyOld", "BaseQuaQty", "BaseFailQtyOld"
            /// and "BaseFailQty". The current names match the entry's own property strings, while
            /// the keys differ because of the "FEntity_Link_" prefix.
            /// </summary>
            public const string KEY_FEntity_Link_FBaseQuaQtyOld = "FEntity_Link_FBaseQuaQtyOld"; // 关联合格数量原
            public const string ORM_BaseQuaQtyOld = "BaseQuaQtyOld"; 	// ORM属性
            public const string KEY_FEntity_Link_FBaseQuaQty = "FEntity_Link_FBaseQuaQty"; // 关联合格数量
            public const string ORM_BaseQuaQty = "BaseQuaQty"; 			// ORM属性
            public const string KEY_FEntity_Link_FBaseFailQtyOld = "FEntity_Link_FBaseFailQtyOld"; // 不合格数量原
            public const string ORM_BaseFailQtyOld = "BaseFailQtyOld"; 	// ORM属性
            public const string KEY_FEntity_Link_FBaseFailQty = "FEntity_Link_FBaseFailQty"; // 不合格数量
            public const string ORM_BaseFailQty = "BaseFailQty"; 		// ORM属性
            /// <summary>
            /// The tracker fields break the drop-the-F rule. "FEntity_Link_FLnkTrackerId" maps to
            /// "FLnkTrackerId", which keeps its leading "F", and the constant names keep it too, as
            /// ORM_FLnkTrackerId.
            /// </summary>
            public const string KEY_FEntity_Link_FLnkTrackerId = "FEntity_Link_FLnkTrackerId"; // 板料跟踪行号
            public const string ORM_FLnkTrackerId = "FLnkTrackerId"; 	// ORM属性
            public const string KEY_FEntity_Link_FLnkSState = "FEntity_Link_FLnkSState"; // 板料跟踪状态
            public const string ORM_FLnkSState = "FLnkSState"; 			// ORM属性
            public const string KEY_FEntity_Link_FLnkAmount = "FEntity_Link_FLnkAmount"; // 实际长度
            public const string ORM_FLnkAmount = "FLnkAmount"; 			// ORM属性
            /// <summary>
            /// A second tracker group repeats the first with "Lnk1" in place of "Lnk". It has the
            /// same three fields, with 实际宽度 against the first group's 实际长度, and the same kept "F"
            /// in its property names.
            /// </summary>
            public const string KEY_FEntity_Link_FLnk1TrackerId = "FEntity_Link_FLnk1TrackerId"; // 板料跟踪行号1
            public const string ORM_FLnk1TrackerId = "FLnk1TrackerId"; 	// ORM属性
            public const string KEY_FEntity_Link_FLnk1SState = "FEntity_Link_FLnk1SState"; // 板料跟踪状态1
            public const string ORM_FLnk1SState = "FLnk1SState"; 		// ORM属性
            public const string KEY_FEntity_Link_FLnk1Amount = "FEntity_Link_FLnk1Amount"; // 实际宽度
            public const string ORM_FLnk1Amount = "FLnk1Amount"; 		// ORM属性
        }

        /// <summary>
        /// Toolbar item keys for the single-bill form, covering navigation, save, print, workflow,
        /// template, tracking, push and pull. Many values are the same as those in CONST_FMenuList,
        /// so the string alone does not show which toolbar an item came from. Items without a
        /// description comment are split buttons, separators or print entries, named only by their
        /// value.
        /// </summary>
        public static class CONST_FMenuBill
        {
            /// <summary>
            /// "ToolBar" is the value of KEY_ToolBar in the bill, list and entry menu classes
            /// alike. The serial toolbar uses "ToolBarSN" instead.
            /// </summary>
            public const string KEY_ToolBar = "ToolBar";
            public const string KEY_tbClose = "tbClose"; 	// 关闭
            public const string KEY_tbSplitSave = "tbSplitSave";
            public const string KEY_tbSave = "tbSave"; 	// 保存
            public const string KEY_tbSaveTemp = "tbSaveTemp"; 	// 暂存
            public const string KEY_tbAccessory = "tbAccessory"; 	// 附件
            public const string KEY_tbSplitPrevious = "tbSplitPrevious";
            public const string KEY_tbPrevious = "tbPrevious"; 	// 上笔
            public const string KEY_tbFirst = "tbFirst"; 	// 首笔
            public const string KEY_tbSplitNext = "tbSplitNext";
            public const string KEY_tbNext = "tbNext"; 	// 下笔
            public const string KEY_tbLast = "tbLast"; 	// 末笔
            public const string KEY_tbSNew = "tbSNew";
            public const string KEY_tbNew = "tbNew"; 	// 新增
            public const string KEY_tbCopy = "tbCopy"; 	// 复制
            public const string KEY_tbWBShare = "tbWBShare"; 	// 文件共享
            public const string KEY_tbCallList = "tbCallList"; 	// 返回列表
            public const string KEY_tbSplitRelaQuery = "tbSplitRelaQuery";
            public const string KEY_tbSplitBussinessOpt = "tbSplitBussinessOpt";
            public const string KEY_tbSplitBussinessQuery = "tbSplitBussinessQuery";
            public const string KEY_tbWorkflowchart = "tbWorkflowchart"; 	// 流程图
            public const string KEY_tbOptionList = "tbOptionList"; 	// 选项列表
            public const string KEY_tbPrintSet = "tbPrintSet"; 	// 打印设置
            /// <summary>
            /// Separator keys are kept exactly as spelled in the values, "PSeperator_" followed by
            /// a numeric suffix. A differently spelled string would not match them.
            /// </summary>
            public const string KEY_PSeperator_999_5 = "PSeperator_999_5";
            public const string KEY_tbPrint = "tbPrint";
            public const string KEY_tbPreview = "tbPreview";
            public const string KEY_PSeperator_5 = "PSeperator_5";
            public const string KEY_PSeperator_995 = "PSeperator_995";
            public const string KEY_tbB_BOS_FileDownLoad = "tbB_BOS_FileDownLoad"; 	// 版本资料下载
            public const string KEY_tbB_BOS_FileOnLineView = "tbB_BOS_FileOnLineView"; 	// 在线打印
            public const string KEY_tbB_BOS_FileOnLinePrint = "tbB_BOS_FileOnLinePrint"; 	// 在线打印(套打)
            public const string KEY_tbB_BOS_NotePrintSetAlluser = "tbB_BOS_NotePrintSetAlluser"; 	// 打印设置
            public const string KEY_tbSplitSubmit = "tbSplitSubmit";
            public const string KEY_tbSplitApprove = "tbSplitApprove";
            /// <summary>
            /// Approve, reject and submit appear here and in the list toolbar with the same strings
            /// "tbApprove", "tbReject" and "tbSubmit". The undo key is "tbCancelAssign", which is
            /// separate from "tbCancel" (作废) further down.
            /// </summary>
            public const string KEY_tbApprove = "tbApprove"; 	// 审核
            public const string KEY_tbReject = "tbReject"; 	// 反审核
            public const string KEY_tbSubmit = "tbSubmit"; 	// 提交
            public const string KEY_tbCancelAssign = "tbCancelAssign"; 	// 撤消
            public const string KEY_tbTrackAllFlows = "tbTrackAllFlows"; 	// 整体追踪关系
            public const string KEY_tbPara = "tbPara"; 	// 业务参数
            public const string KEY_Seperator_1 = "Seperator_1";
            public const string KEY_tbOption = "tbOption"; 	// 业务选项设置
            public const string KEY_PSeperator_999_1 = "PSeperator_999_1";
            public const string KEY_tbnSaveToTemplate = "tbnSaveToTemplate";
            public const string KEY_tbnNewByTemplate = "tbnNewByTemplate";
            public const string KEY_tbnTemplateManage = "tbnTemplateManage"; 	// 模板管理
            public const string KEY_Seperator = "Seperator";
            public const string KEY_tbCancel = "tbCancel"; 	// 作废
            public const string KEY_tbTrackUp = "tbTrackUp"; 	// 上游追踪关系
            /// <summary>
            /// The bill toolbar has both "tbPull" (生成下游单据) and "tbPush" (下推). In the list toolbar,
            /// "tbPush" is the one described as 生成下游单据, so the same label can sit on different keys
            /// in the two classes.
            /// </summary>
            public const string KEY_tbPull = "tbPull"; 	// 生成下游单据
            public const string KEY_tbNew_MFG = "tbNew_MFG";
            public const string KEY_tbTrackDown = "tbTrackDown"; 	// 下游追踪关系
            public const string KEY_tbTrack = "tbTrack"; 	// 关联查询
            public const string KEY_tbPush = "tbPush"; 	// 下推
            public const string KEY_tbBarCodePrint = "tbBarCodePrint"; 	// 条码打印
        }

        /// <summary>
        /// Toolbar item keys for the list view, including list-only actions such as view, delete,
        /// filter, refresh, import and export, data-collection buttons, and bill close and reopen.
        /// It repeats many keys from the bill toolbar with the same values.
        /// </summary>
        public static class CONST_FMenuList
        {
            public const string KEY_ToolBar = "ToolBar";
            public const string KEY_tbCopy = "tbCopy"; 	// 复制
            public const string KEY_tbView = "tbView"; 	// 查看
            public const string KEY_tbDelete = "tbDelete"; 	// 删除
            public const string KEY_tbFilter = "tbFilter"; 	// 过滤
            public const string KEY_tbRefresh = "tbRefresh"; 	// 刷新
            public const string KEY_tbClose = "tbClose"; 	// 关闭
            public const string KEY_tbNew = "tbNew"; 	// 新增
            public const string KEY_tbWBShare = "tbWBShare"; 	// 文件共享
            public const string KEY_tbSplitInput = "tbSplitInput";
            public const string KEY_tbPrintSet = "tbPrintSet"; 	// 打印设置
            public const string KEY_tbSplitButton_1 = "tbSplitButton_1";
            /// <summary>
            /// "tbOutput" and "tbInputOutput" carry the same description, 输入输出, but are different
            /// strings. The data-export item is "tbOutputData", a third key.
            /// </summary>
            public const string KEY_tbOutput = "tbOutput"; 	// 输入输出
            public const string KEY_tbSNew = "tbSNew";
            public const string KEY_tbReturn = "tbReturn"; 	// 返回
            public const string KEY_tbInputOutput = "tbInputOutput"; 	// 输入输出
            public const string KEY_tbSplitRelaQuery = "tbSplitRelaQuery";
            public const string KEY_tbSplitBussinessOpt = "tbSplitBussinessOpt";
            public const string KEY_tbSplitBussinessQuery = "tbSplitBussinessQuery";
            public const string KEY_tbOutputBillList = "tbOutputBillList"; 	// 输出单据列表
            /// <summary>
            /// "tbWorkflowchart" and, further down, "tbWorkFlowChart" differ only in letter case,
            /// yet they name separate items (流程图 and 工作明细). A case-insensitive comparison would
            /// treat them as one key.
            /// </summary>
            public const string KEY_tbWorkflowchart = "tbWorkflowchart"; 	// 流程图
            public const string KEY_tbOutputData = "tbOutputData"; 	// 输出数据
            public const string KEY_tbInput = "tbInput"; 	// 引入数据
            public const string KEY_tbInputTemplate = "tbInputTemplate"; 	// 引入模板
            public const string KEY_tbOptionLists = "tbOptionLists"; 	// 选项列表
            public const string KEY_tbPrintAll = "tbPrintAll"; 	// 打印
            public const string KEY_tbPrintSelectId = "tbPrintSelectId";
            public const string KEY_tbPreviewAll = "tbPreviewAll"; 	// 预览
            public const string KEY_tbPriviewSelected = "tbPriviewSelected"; 	// 预览选中
            public const string KEY_tbMergeAll = "tbMergeAll";
            public const string KEY_tbMergeSelected = "tbMergeSelected";
            public const string KEY_tbMergePreviewAll = "tbMergePreviewAll";
            public const string KEY_tbMergePreviewSelect = "tbMergePreviewSelect";
            public const string KEY_tbAttachMent = "tbAttachMent"; 	// 附件
            public const string KEY_tbPrint = "tbPrint";
            public const string KEY_tbPreview = "tbPreview";
            /// <summary>
            /// The list separators use a "PLSeperator_" prefix, not the bill toolbar's
            /// "PSeperator_". Plain "Seperator", "Seperator_1", "Seperator_2" and "Seperator_3" are
            /// separate keys again.
            /// </summary>
            public const string KEY_PLSeperator_999_8 = "PLSeperator_999_8";
            public const string KEY_PLSeperator_999_5 = "PLSeperator_999_5";
            public const string KEY_PLSeperator_3 = "PLSeperator_3";
            public const string KEY_PLSeperator_10 = "PLSeperator_10";
            public const string KEY_PLSeperator_998 = "PLSeperator_998";
            public const string KEY_tbExportSetting = "tbExportSetting"; 	// 导出设置
            public const string KEY_tbPrintExport = "tbPrintExport"; 	// 打印导出
            public const string KEY_tbSplitButton_AddToDataCollection = "tbSplitButton_AddToDataCollection";
            public const string KEY_tbButton_AddToDataCollection = "tbButton_AddToDataCollection"; 	// 加入数据收集箱
            public const string KEY_tbButton_OpenDataCollection = "tbButton_OpenDataCollection"; 	// 查看数据收集箱
            public const string KEY_tbButton_CloseReturnDatas = "tbButton_CloseReturnDatas"; 	// 关闭并返回收集数据
            public const string KEY_tbButton_ReturnAndClearDatas = "tbButton_ReturnAndClearDatas"; 	// 返回并清空收集数据
            public const string KEY_tbPrintSelectedQuick = "tbPrintSelectedQuick"; 	// 快速打印选中
            public const string KEY_tbPrintAllQuick = "tbPrintAllQuick"; 	// 快速打印
            public const string KEY_tbSplitSubmit = "tbSplitSubmit";
            public const string KEY_tbSplitApprove = "tbSplitApprove";
            public const string KEY_tbApprove = "tbApprove"; 	// 审核
            public const string KEY_tbReject = "tbReject"; 	// 反审核
            public const string KEY_tbSubmit = "tbSubmit"; 	// 提交
            public const string KEY_tbCancelAssign = "tbCancelAssign"; 	// 撤消
            public const string KEY_tbTrackAllFlows = "tbTrackAllFlows"; 	// 整体追踪关系
            public const string KEY_Seperator = "Seperator";
            public const string KEY_tbPara = "tbPara"; 	// 参数设置
            /// <summary>
            /// "tbBillClose" is the list's bill-close action, and "tbUnBillClose" reopens a bill.
            /// The separate "tbClose" closes the list itself.
            /// </summary>
            public const string KEY_tbBillClose = "tbBillClose"; 	// 关闭
            public const string KEY_tbUnBillClose = "tbUnBillClose"; 	// 打开
            public const string KEY_tbTrack = "tbTrack"; 	// 关联查询
            public const string KEY_Seperator_3 = "Seperator_3";
            public const string KEY_tbNew_MFG = "tbNew_MFG";
            public const string KEY_tbTrackUp = "tbTrackUp"; 	// 上游追踪关系
            public const string KEY_tbTrackDown = "tbTrackDown"; 	// 下游追踪关系
            public const string KEY_tbPush = "tbPush"; 	// 生成下游单据
            public const string KEY_tbShowFlowChart = "tbShowFlowChart"; 	// 查看流程图
            public const string KEY_tbWorkFlowChart = "tbWorkFlowChart"; 	// 工作明细
            /// <summary>
            /// Three generic keys, "tbButton_1" to "tbButton_3", which only their side comments tie
            /// to business flow, related query and auxiliary data.
            /// </summary>
            public const string KEY_tbButton_1 = "tbButton_1"; 	// 业务流程
            public const string KEY_tbButton_2 = "tbButton_2"; 	// 关联性查询
            public const string KEY_tbButton_3 = "tbButton_3"; 	// 辅助资料
            public const string KEY_Seperator_2 = "Seperator_2";
            public const string KEY_tbCancel = "tbCancel"; 	// 作废
            public const string KEY_tbListQAIP = "tbListQAIP"; 	// 质检管理
            public const string KEY_Seperator_1 = "Seperator_1";
            public const string KEY_tbShowBackFlush = "tbShowBackFlush"; 	// 生产消耗
            public const string KEY_tbLotSNR = "tbLotSNR";
            public const string KEY_tbBarCodePrint = "tbBarCodePrint"; 	// 条码打印
        }

        /// <summary>
        /// Item keys for the toolbar on the entry grid: row insert, delete, copy and move, batch
        /// fill, stock query, lot generation, inspection, and serial/lot.
        /// </summary>
        public static class CONST_FMenu_FEntity
        {
            public const string KEY_ToolBar = "ToolBar";
            public const string KEY_tbInsertEntry = "tbInsertEntry"; 	// 插入行
            public const string KEY_tbDeleteEntry = "tbDeleteEntry"; 	// 删除行
            public const string KEY_tbBatchFill = "tbBatchFill"; 	// 批量填充
            /// <summary>
            /// "tbNewList" and "tbNewEntry" have the same description, 新增行, but are different
            /// strings, so handling one does not handle the other.
            /// </summary>
            public const string KEY_tbNewList = "tbNewList"; 	// 新增行
            public const string KEY_tbNewEntry = "tbNewEntry"; 	// 新增行
            public const string KEY_tbMoveUp = "tbMoveUp"; 	// 上移行
            public const string KEY_tbMoveDown = "tbMoveDown"; 	// 下移行
            public const string KEY_tbESplitBussinessQuery = "tbESplitBussinessQuery";
            public const string KEY_tbQueryStock = "tbQueryStock"; 	// 库存查询
            public const string KEY_Seperator = "Seperator";
            public const string KEY_tbESplitBussinessOpt = "tbESplitBussinessOpt";
            public const string KEY_tbCopyEntryRow = "tbCopyEntryRow"; 	// 复制行
            public const string KEY_tbGenLot = "tbGenLot"; 	// 生成批号
            public const string KEY_tbEQAIP = "tbEQAIP"; 	// 检验管理
            /// <summary>
            /// "tbLotSNR" also appears in CONST_FMenuList with the same value. Only the entry
            /// toolbar describes it, as 序列号/批号.
            /// </summary>
            public const string KEY_tbLotSNR = "tbLotSNR"; 	// 序列号/批号
        }

        /// <summary>
        /// Item keys for the toolbar on the serial sub-entity grid. That toolbar's own key is
        /// "ToolBarSN", not the "ToolBar" the other menu classes use.
        /// </summary>
        public static class CONST_FMenu_FSerialSubEntity
        {
            public const string KEY_ToolBarSN = "ToolBarSN";
            public const string KEY_tbNewSN = "tbNewSN"; 	// 增加
            public const string KEY_tbDelSN = "tbDelSN"; 	// 删除
            public const string KEY_tbChoseSN = "tbChoseSN"; 	// 序列号选择
            public const string KEY_tbViewSNMainFile = "tbViewSNMainFile"; 	// 序列号指定
            public const string KEY_tbBatchSN = "tbBatchSN"; 	// 序列号生成
        }

        /// <summary>
        /// Constants for the serial sub-entity (序列号). It follows the entity pattern of key, mapped
        /// entity and table, with KEY_ and ORM_ pairs for its fields.
        /// </summary>
        public static class CONST_FSerialSubEntity
        {
            public const string ENTITY_FSerialSubEntity = "FSerialSubEntity"; // 序列号
            public const string ENTITY_ORM_SerialSubEntity = "SerialSubEntity"; // 序列号映射实体
            /// <summary>
            /// This table name is not built from the entity names above it. The entity is
            /// "FSerialSubEntity" and the mapped entity is "SerialSubEntity", but the table is
            /// "T_PRD_MORPTQCDETAIL".
            /// </summary>
            public const string ENTITY_TABLE_T_PRD_MORPTQCDETAIL = "T_PRD_MORPTQCDETAIL"; // 单据体映射表
            public const string KEY_FDetailID = "FDetailID";
            public const string KEY_FSEQ = "FSEQ"; 		// 行号
            /// <summary>
            /// The product and serial-id fields have an _Id property as well as a plain one, for
            /// example "QCMaterialId" and "QCMaterialId_Id". The auxiliary-property, result,
            /// quantity, number and note fields have only a plain property.
            /// </summary>
            public const string KEY_FQCMaterialId = "FQCMaterialId"; // 产品信息
            public const string ORM_QCMaterialId = "QCMaterialId"; // ORM属性
            public const string ORM_QCMaterialId_Id = "QCMaterialId_Id"; // ORM属性
            public const string KEY_FInspectResult = "FInspectResult"; // 检验结果
            public const string ORM_InspectResult = "InspectResult"; // ORM属性
            public const string KEY_FQcAuxPropId = "FQcAuxPropId"; // 辅助属性
            public const string ORM_QcAuxPropId = "QcAuxPropId"; // ORM属性
            /// <summary>
            /// Qualified quantity and qualified stock-in quantity each have a base-unit form
            /// further down, "FBaseQCQty" and "FBaseQCStockInSelQty", built the same way as the
            /// entry-level base quantities.
            /// </summary>
            public const string KEY_FQCQty = "FQCQty"; 	// 合格品数量
            public const string ORM_QCQty = "QCQty"; 	// ORM属性
            public const string KEY_FSerialNo = "FSerialNo"; 	// 序列号
            public const string ORM_SerialNo = "SerialNo"; 	// ORM属性
            public const string KEY_FSerialId = "FSerialId"; 	// 序列号ID
            public const string ORM_SerialId = "SerialId"; 	// ORM属性
            public const string ORM_SerialId_Id = "SerialId_Id"; 	// ORM属性
            public const string KEY_FQCStockInSelQty = "FQCStockInSelQty"; //合格品入库数量
            public const string ORM_QCStockInSelQty = "QCStockInSelQty"; //ORM属性
            public const string KEY_FSerialNote = "FSerialNote"; // 备注
            public const string ORM_SerialNote = "SerialNote"; // ORM属性
            public const string KEY_FBaseQCQty = "FBaseQCQty"; //基本单位合格品数量
            public const string ORM_BaseQCQty = "BaseQCQty"; //ORM属性
            public const string KEY_FBaseQCStockInSelQty = "FBaseQCStockInSelQty"; //基本单位合格品入库数量
            public const string ORM_BaseQCStockInSelQty = "BaseQCStockInSelQty"; //ORM属性
        }

        #endregion
    }
}
