/*
 * Holds the string identifiers used to address a material-shortage calculation bill: its form, its
 * header, five detail entities with their database table names, its tab and panel controls, and
 * the items of four toolbars. Each nested static class groups one area. Within an entity, a KEY_
 * constant holds a field key and the ORM_ constant next to it holds the property name on the
 * object model, sometimes with a second _Id form. The classes have no state and need no call
 * order. Because every member is const, C# copies its value into each referencing assembly at
 * compile time, so changing a value means rebuilding those callers too.
 */
using System;

namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// 缺料计算
    /// </summary>
    public static class CONST_PRD_PREPAREMTRLCALCBILL
    {
        /// <summary>
        /// 主窗体标识
        /// </summary>
        public const string KEY_FFormId = "FFormId";
        /// <summary>
        /// 主表
        /// </summary>
        public static class CONST_FBillHead
        {
            /// <summary>
            /// 主表标识
            /// </summary>
            public const string ENTITY_FBillHead = "FBillHead";
            /// <summary>
            /// 主表ORM
            /// </summary>
            public const string ENTITY_ORM_PrepareMtrlCalcBillView = "PrepareMtrlCalcBillView";
            /// <summary>
            /// 主表表名
            /// </summary>
            public const string ENTITY_TABLE_T_PRD_PMCOMPUTE = "T_PRD_PMCOMPUTE";
            /// <summary>
            /// 内码属性 
            /// </summary>
            public const string KEY_FID = "FID";
            /// <summary>
            /// 单据说明属性名
            /// </summary>
            public const string KEY_FDescription = "FDescription";
            /// <summary>
            /// Object-model name for the description. It is the field key with its leading F
            /// removed. Most pairs in this class follow that pattern but several do not, so look up
            /// the ORM constant instead of deriving it from the key.
            /// </summary>
            public const string ORM_Description = "Description";

            /// <summary>
            /// 单据编号属性
            /// </summary>
            public const string KEY_FBillNo = "FBillNo";
            /// <summary>
            /// Code that reads through the object model uses this name, while KEY_FBillNo is the
            /// field key. The two strings differ only by the leading F.
            /// </summary>
            public const string ORM_BillNo = "BillNo";


        }

        /// <summary>
        /// 计算参数
        /// </summary>
        public static class CONST_FComputeEntity
        {
            /// <summary>
            /// 计算参数分录标识
            /// </summary>
            public const string ENTITY_FComputeEntity = "FComputeEntity";
            /// <summary>
            /// 计算参数分录ORM
            /// </summary>
            public const string ENTITY_ORM_ComputeData = "ComputeData";
            /// <summary>
            /// 缺料计算参数分录对应表名
            /// </summary>
            public const string ENTITY_TABLE_T_PRD_PMCOMPUTEDATA = "T_PRD_PMCOMPUTEDATA";
            /// <summary>
            /// 分录内码
            /// </summary>
            public const string KEY_FEntryID = "FEntryID";
            /// <summary>
            /// 源单编号
            /// </summary>
            public const string KEY_FRelationBillNo = "FRelationBillNo";
            /// <summary>
            /// In this entity the relation fields keep the Relation prefix on both sides.
            /// FRelationBillNo maps to RelationBillNo.
            /// </summary>
            public const string ORM_RelationBillNo = "RelationBillNo";
            /// <summary>
            /// 源单内码
            /// </summary>
            public const string KEY_FRelationInterId = "FRelationInterId";
            public const string ORM_RelationInterId = "RelationInterId";
            /// <summary>
            /// 源单分录内码
            /// </summary>
            public const string KEY_FRelationEntryId = "FRelationEntryId";
            /// <summary>
            /// The exception and supply entities reuse the same ORM names RelationInterId,
            /// RelationEntryId and RelationBillNo under their own FE and FS keys. Each of those is
            /// a separate constant with an equal value, so renaming one here leaves the others
            /// unchanged.
            /// </summary>
            public const string ORM_RelationEntryId = "RelationEntryId";
            /// <summary>
            /// 源单行号
            /// </summary>
            public const string KEY_FRelationEntrySeq = "FRelationEntrySeq";
            /// <summary>
            /// The exception entity's counterpart is ERelationEntrySeq rather than
            /// RelationEntrySeq. One constant cannot serve both entities for this property.
            /// </summary>
            public const string ORM_RelationEntrySeq = "RelationEntrySeq";
            /// <summary>
            /// 班组日历
            /// </summary>
            public const string KEY_FRelationWorkCalId = "FRelationWorkCalId";
            /// <summary>
            /// The key carries Relation but the ORM name does not: FRelationWorkCalId maps to
            /// WorkCalId. The material entity uses that same ORM name under the key FWorkCalId.
            /// </summary>
            public const string ORM_WorkCalId = "WorkCalId";
            /// <summary>
            /// The _Id form is a separate property string from WorkCalId. Code has to use whichever
            /// of the two it actually reads, and a rename on the model has to update both.
            /// </summary>
            public const string ORM_WorkCalId_Id = "WorkCalId_Id";

            /// <summary>
            /// 缺料计算模型
            /// </summary>
            public const string KEY_FBComputeId = "FBComputeId";
            /// <summary>
            /// FBComputeId maps to ComputeId, dropping the B. ComputeId is also the ORM name in the
            /// exception, material and supply entities, under the keys FEComputeId, FComputeId and
            /// FSComputeId. Only the key tells those fields apart.
            /// </summary>
            public const string ORM_ComputeId = "ComputeId";

            /// <summary>
            /// 源单标识
            /// </summary>
            public const string KEY_FRelationFormId = "FRelationFormId";
            /// <summary>
            /// RelationFormId and RelationFormId_Id recur with identical values in the exception
            /// and supply entities. Those are independent constants, so an edit here does not carry
            /// over to them.
            /// </summary>
            public const string ORM_RelationFormId = "RelationFormId";
            public const string ORM_RelationFormId_Id = "RelationFormId_Id";
            /// <summary>
            /// BOM版本
            /// </summary>
            public const string KEY_FBBomId = "FBBomId";
            /// <summary>
            /// FBBomId maps to BomId. The material entity's default BOM (FBomId) and the supply
            /// entity's FSBomId map to the same BomId / BomId_Id pair, so the key is what
            /// distinguishes the three fields.
            /// </summary>
            public const string ORM_BomId = "BomId";
            public const string ORM_BomId_Id = "BomId_Id";

            /// <summary>
            /// 源物料ID
            /// </summary>
            public const string KEY_FRelationMaterialId = "FRelationMaterialId";
            /// <summary>
            /// These ORM names keep the Relation prefix, unlike the work calendar above, which
            /// drops it.
            /// </summary>
            public const string ORM_RelationMaterialId = "RelationMaterialId";
            public const string ORM_RelationMaterialId_Id = "RelationMaterialId_Id";
        }
        /// <summary>
        /// 控件定义
        /// </summary>
        public static class CONST_FControl
        {
            /// <summary>
            /// 单据体页签
            /// </summary>
            public const string KEY__Bill = "_Bill";
            /// <summary>
            /// 面板
            /// </summary>
            public const string KEY_FPanel1 = "FPanel1";
            /// <summary>
            /// 标签
            /// </summary>
            public const string KEY_FLabel = "FLabel";
            /// <summary>
            /// 缺料模拟
            /// </summary>
            public const string KEY_FPrepareMtrlSimulate = "FPrepareMtrlSimulate";

            /// <summary>
            /// 查询结果页签
            /// </summary>
            public const string KEY_FTab = "FTab";

            /// <summary>
            /// 供应数据页签
            /// </summary>
            public const string KEY_FTab_P0 = "FTab_P0";
            /// <summary>
            /// 异常消息页签
            /// </summary>
            public const string KEY_FTab_P1 = "FTab_P1";
            /// <summary>
            /// 进度消息页签
            /// </summary>
            public const string KEY_FTab_P = "FTab_P";
            /// <summary>
            /// 供应需求分析页签
            /// </summary>
            public const string KEY_FTab_P6 = "FTab_P6";
            /// <summary>
            /// 物料页签
            /// </summary>
            public const string KEY_FTab_P2 = "FTab_P2";
            /// <summary>
            /// 计算参数页签
            /// </summary>
            public const string KEY_FTab_P3 = "FTab_P3";
            /// <summary>
            /// 供应列表页签
            /// </summary>
            public const string KEY_FTab_P5 = "FTab_P5";

            /// <summary>
            /// 模拟结果页签
            /// </summary>
            public const string KEY_FTab1 = "FTab1";

            /// <summary>
            /// 供应数据
            /// </summary>
            public const string KEY_FTab1_P = "FTab1_P";
            /// <summary>
            /// 模拟结果
            /// </summary>
            public const string KEY_FPanel = "FPanel";
            /// <summary>
            /// 标签
            /// </summary>
            public const string KEY_FLable = "FLable";
            /// <summary>
            /// 标签
            /// </summary>
            public const string KEY_FLable1 = "FLable1";
            /// <summary>
            /// 标签
            /// </summary>
            public const string KEY_FLable11 = "FLable11";
            /// <summary>
            /// 参考供应页签
            /// </summary>
            public const string KEY_FTab1_P1 = "FTab1_P1";
            /// <summary>
            /// 参数
            /// </summary>
            public const string KEY_FTab1_P3 = "FTab1_P3";
            /// <summary>
            /// 标签
            /// </summary>
            public const string KEY_FLable2 = "FLable2";

        }
        /// <summary>
        /// 异常消息
        /// </summary>
        public static class CONST_FExceptionEntity
        {
            /// <summary>
            /// 缺料计算异常分录标识
            /// </summary>
            public const string ENTITY_FExceptionEntity = "FExceptionEntity";
            /// <summary>
            /// 缺料计算异常分录ORM
            /// </summary>
            public const string ENTITY_ORM_ExceptionData = "ExceptionData";
            /// <summary>
            /// 缺料计算异常分录对应表名
            /// </summary>
            public const string ENTITY_TABLE_T_PRD_PMEXCEPTIONDATA = "T_PRD_PMEXCEPTIONDATA";
            /// <summary>
            /// 分录内码
            /// </summary>
            public const string KEY_FEntryId = "FEntryId";
            /// <summary>
            /// 异常类型
            /// </summary>
            public const string KEY_FExceptionType = "FExceptionType";
            /// <summary>
            /// This key and the entry key follow the plain pattern. The other keys in this class
            /// add an E after the F, which their ORM names then drop.
            /// </summary>
            public const string ORM_ExceptionType = "ExceptionType";

            /// <summary>
            /// 源单标识
            /// </summary>
            public const string KEY_FERelationFormId = "FERelationFormId";
            /// <summary>
            /// FERelationFormId maps to RelationFormId. The E exists only in the key, so the key
            /// differs from the compute entity's FRelationFormId while the ORM names match.
            /// </summary>
            public const string ORM_RelationFormId = "RelationFormId";
            public const string ORM_RelationFormId_Id = "RelationFormId_Id";
            /// <summary>
            /// 源单内码
            /// </summary>
            public const string KEY_FERelationInterId = "FERelationInterId";
            /// <summary>
            /// FERelationInterId maps to RelationInterId, the same ORM name used in the compute and
            /// supply entities.
            /// </summary>
            public const string ORM_RelationInterId = "RelationInterId";
            /// <summary>
            /// 源单分录内码
            /// </summary>
            public const string KEY_FERelationEntryId = "FERelationEntryId";
            /// <summary>
            /// FERelationEntryId maps to RelationEntryId. As above, the E is dropped on the ORM
            /// side.
            /// </summary>
            public const string ORM_RelationEntryId = "RelationEntryId";
            /// <summary>
            /// 源单编号
            /// </summary>
            public const string KEY_FERelationBillNo = "FERelationBillNo";
            public const string ORM_RelationBillNo = "RelationBillNo";
            /// <summary>
            /// 源单行号
            /// </summary>
            public const string KEY_FERelationEntrySeq = "FERelationEntrySeq";
            /// <summary>
            /// This is the one relation field in this entity whose ORM name keeps the E
            /// (ERelationEntrySeq). The compute and supply entities use RelationEntrySeq, so moving
            /// a row sequence between these entities needs an explicit name mapping.
            /// </summary>
            public const string ORM_ERelationEntrySeq = "ERelationEntrySeq";
            /// <summary>
            /// 消息
            /// </summary>
            public const string KEY_FEDescription = "FEDescription";
            /// <summary>
            /// The message text uses the ORM name Description, the same value as the header's
            /// description constant. They are separate constants, and the key FEDescription is what
            /// identifies this field.
            /// </summary>
            public const string ORM_Description = "Description";

            /// <summary>
            /// 计算ID
            /// </summary>
            public const string KEY_FEComputeId = "FEComputeId";
            /// <summary>
            /// Maps to the same ComputeId name as the other entities. The key FEComputeId is what
            /// separates it from them.
            /// </summary>
            public const string ORM_ComputeId = "ComputeId";
        }
        /// <summary>
        /// 物料信息
        /// </summary>
        public static class CONST_FMaterialEntity
        {
            /// <summary>
            ///缺料计算物料分录标识
            /// </summary>
            public const string ENTITY_FMaterialEntity = "FMaterialEntity";
            /// <summary>
            ///缺料计算物料分录ORM
            /// </summary>
            public const string ENTITY_ORM_MaterialData = "MaterialData";
            /// <summary>
            ///缺料计算物料分录对应表名
            /// </summary>
            public const string ENTITY_TABLE_T_PRD_PMMATERIALDATA = "T_PRD_PMMATERIALDATA";

            /// <summary>
            /// 分录内码
            /// </summary>
            public const string KEY_FEntryID = "FEntryID";
            /// <summary>
            /// 计划方案
            /// </summary>
            public const string KEY_FMasterId = "FMasterId";
            /// <summary>
            /// MasterId is a single name with no _Id companion. Most of the reference fields that
            /// follow in this entity do have one.
            /// </summary>
            public const string ORM_MasterId = "MasterId";
            /// <summary>
            /// 使用组织
            /// </summary>
            public const string KEY_FUseOrgId = "FUseOrgId";
            /// <summary>
            /// UseOrgId and UseOrgId_Id are two distinct strings. Code must choose the one matching
            /// the property it reads.
            /// </summary>
            public const string ORM_UseOrgId = "UseOrgId";
            public const string ORM_UseOrgId_Id = "UseOrgId_Id";
            /// <summary>
            /// 物料
            /// </summary>
            public const string KEY_FMaterialId = "FMaterialId";
            /// <summary>
            /// The supply entity names its material FSMaterialId but maps it to this same
            /// MaterialId / MaterialId_Id pair. Only the key prefix differs.
            /// </summary>
            public const string ORM_MaterialId = "MaterialId";
            public const string ORM_MaterialId_Id = "MaterialId_Id";
            /// <summary>
            /// 物料属性
            /// </summary>
            public const string KEY_FErpClsId = "FErpClsId";
            /// <summary>
            /// Single ORM name with no _Id form, like the flags and quantities below.
            /// </summary>
            public const string ORM_ErpClsId = "ErpClsId";
            
            /// <summary>
            /// 生产车间
            /// </summary>
            public const string KEY_FWorkShopId = "FWorkShopId";
            /// <summary>
            /// WorkShopId is paired with WorkShopId_Id, following the same two-name pattern as the
            /// organisation and material fields.
            /// </summary>
            public const string ORM_WorkShopId = "WorkShopId";
            public const string ORM_WorkShopId_Id = "WorkShopId_Id";
            /// <summary>
            /// 计划区域
            /// </summary>
            public const string KEY_FBPlanAreaId = "FBPlanAreaId";
            /// <summary>
            /// FBPlanAreaId maps to PlanAreaId without the B. FBStartDate and FBEndDate below drop
            /// their B in the same way.
            /// </summary>
            public const string ORM_PlanAreaId = "PlanAreaId";
            public const string ORM_PlanAreaId_Id = "PlanAreaId_Id";
            

            /// <summary>
            /// 缺省BOM
            /// </summary>
            public const string KEY_FBomId = "FBomId";
            /// <summary>
            /// The key is FBomId here but FBBomId in the compute entity and FSBomId in the supply
            /// entity, while the ORM pair is identical in all three.
            /// </summary>
            public const string ORM_BomId = "BomId";
            public const string ORM_BomId_Id = "BomId_Id";
            /// <summary>
            /// 工厂日历
            /// </summary>
            public const string KEY_FWorkCalId = "FWorkCalId";
            /// <summary>
            /// Uses the same WorkCalId / WorkCalId_Id pair as the compute entity's calendar, which
            /// sits under the key FRelationWorkCalId.
            /// </summary>
            public const string ORM_WorkCalId = "WorkCalId";
            public const string ORM_WorkCalId_Id = "WorkCalId_Id";

            /// <summary>
            /// 是否计划
            /// </summary>
            public const string KEY_FIsMrpComReq = "FIsMrpComReq";
            /// <summary>
            /// IsMrpComReq is a single-name property. The key keeps the same spelling after its F.
            /// </summary>
            public const string ORM_IsMrpComReq = "IsMrpComReq";
            /// <summary>
            /// 展开步骤
            /// </summary>
            public const string KEY_FLowLevelCode = "FLowLevelCode";
            /// <summary>
            /// LowLevelCode is a single-name property. Its key is the same string with a leading F.
            /// </summary>
            public const string ORM_LowLevelCode = "LowLevelCode";
            /// <summary>
            /// 基本单位
            /// </summary>
            public const string KEY_FBaseUnitID = "FBaseUnitID";
            /// <summary>
            /// The key and ORM name end in uppercase ID, while the companion ends in _Id. These
            /// strings have to be used exactly as written.
            /// </summary>
            public const string ORM_BaseUnitID = "BaseUnitID";
            public const string ORM_BaseUnitID_Id = "BaseUnitID_Id";
            /// <summary>
            /// 最小起订量
            /// </summary>
            public const string KEY_FMinPOQty = "FMinPOQty";
            /// <summary>
            /// MinPOQty and IncreaseQty each have one ORM name and no _Id form.
            /// </summary>
            public const string ORM_MinPOQty = "MinPOQty";
            /// <summary>
            /// 请购/投产增量
            /// </summary>
            public const string KEY_FIncreaseQty = "FIncreaseQty";
            public const string ORM_IncreaseQty = "IncreaseQty";
            /// <summary>
            /// 固定提前期类型
            /// </summary>
            public const string KEY_FFixLeadTimeType = "FFixLeadTimeType";
            /// <summary>
            /// Lead times come as type/value pairs: FixLeadTimeType with FixLeadTime, and
            /// VarLeadTimeType with VarLeadTime. Each has one ORM name and no _Id form.
            /// </summary>
            public const string ORM_FixLeadTimeType = "FixLeadTimeType";
            /// <summary>
            /// 固定提前期
            /// </summary>
            public const string KEY_FFixLeadTime = "FFixLeadTime";
            public const string ORM_FixLeadTime = "FixLeadTime";
            /// <summary>
            /// 变动提前期类型
            /// </summary>
            public const string KEY_FVarLeadTimeType = "FVarLeadTimeType";
            public const string ORM_VarLeadTimeType = "VarLeadTimeType";
            /// <summary>
            /// 变动提前期
            /// </summary>
            public const string KEY_FVarLeadTime = "FVarLeadTime";
            public const string ORM_VarLeadTime = "VarLeadTime";
            /// <summary>
            /// 变动提前期批量
            /// </summary>
            public const string KEY_FVarLeadTimeLotSize = "FVarLeadTimeLotSize";
            /// <summary>
            /// VarLeadTimeLotSize follows the same single-name pattern as the variable lead-time
            /// pair above.
            /// </summary>
            public const string ORM_VarLeadTimeLotSize = "VarLeadTimeLotSize";
            /// <summary>
            /// 省EOQ
            /// </summary>
            public const string KEY_FEOQ = "FEOQ";
            public const string ORM_EOQ = "EOQ";
            /// <summary>
            /// 订货间隔期类型
            /// </summary>
            public const string KEY_FOrderIntervalTimeType = "FOrderIntervalTimeType";
            /// <summary>
            /// OrderIntervalTimeType and OrderIntervalTime form a type/value pair like the lead
            /// times.
            /// </summary>
            public const string ORM_OrderIntervalTimeType = "OrderIntervalTimeType";
            /// <summary>
            /// 订货间隔期
            /// </summary>
            public const string KEY_FOrderIntervalTime = "FOrderIntervalTime";
            public const string ORM_OrderIntervalTime = "OrderIntervalTime";
            /// <summary>
            /// 需求计划策略
            /// </summary>
            public const string KEY_FPlanningStrategy = "FPlanningStrategy";
            /// <summary>
            /// PlanningStrategy and OrderPolicy each have one ORM name. The key is the same string
            /// with a leading F.
            /// </summary>
            public const string ORM_PlanningStrategy = "PlanningStrategy";
            /// <summary>
            /// 订货策略
            /// </summary>
            public const string KEY_FOrderPolicy = "FOrderPolicy";
            public const string ORM_OrderPolicy = "OrderPolicy";
            /// <summary>
            /// 扩展控制间隔期
            /// </summary>
            public const string KEY_FExtendControl = "FExtendControl";
            /// <summary>
            /// The supply entity has a separate ExtendControl property under FSExtendControl with
            /// the same ORM value. The key decides which entity's field is meant.
            /// </summary>
            public const string ORM_ExtendControl = "ExtendControl";
            /// <summary>
            /// 需求时界（天）
            /// </summary>
            public const string KEY_FDTFDays = "FDTFDays";
            /// <summary>
            /// The demand time fence appears twice, as DTFDays here and DTFDate below. The same
            /// holds for the planning fence with PTFDays and PTFDate. Each is its own property.
            /// </summary>
            public const string ORM_DTFDays = "DTFDays";
            /// <summary>
            /// 计划时界（天）
            /// </summary>
            public const string KEY_FPTFDays = "FPTFDays";
            public const string ORM_PTFDays = "PTFDays";
            /// <summary>
            /// BOM生效日期
            /// </summary>
            public const string KEY_FBStartDate = "FBStartDate";
            /// <summary>
            /// FBStartDate maps to StartDate, and the supply entity also maps FSStartDate to
            /// StartDate. The ORM name alone does not say which entity's date is meant.
            /// </summary>
            public const string ORM_StartDate = "StartDate";
            /// <summary>
            /// BOM失效日期
            /// </summary>
            public const string KEY_FBEndDate = "FBEndDate";
            /// <summary>
            /// FBEndDate maps to EndDate. The supply entity's FSEndDate maps to the same value.
            /// </summary>
            public const string ORM_EndDate = "EndDate";
            /// <summary>
            /// 需求时界（日期）
            /// </summary>
            public const string KEY_FDTFDate = "FDTFDate";
            /// <summary>
            /// DTFDate is the date form of the demand fence and is separate from the day count
            /// DTFDays.
            /// </summary>
            public const string ORM_DTFDate = "DTFDate";
            /// <summary>
            /// 计划时界（日期）
            /// </summary>
            public const string KEY_FPTFDate = "FPTFDate";
            public const string ORM_PTFDate = "PTFDate";

            /// <summary>
            /// 仓库
            /// </summary>
            public const string KEY_FStockId = "FStockId";
            /// <summary>
            /// StockId has an _Id companion but StockLocId below does not. The supply entity
            /// repeats the same split.
            /// </summary>
            public const string ORM_StockId = "StockId";
            public const string ORM_StockId_Id = "StockId_Id";
            /// <summary>
            /// 仓位
            /// </summary>
            public const string KEY_FStockLocId = "FStockLocId";
            /// <summary>
            /// StockLocId is a single name with no _Id form.
            /// </summary>
            public const string ORM_StockLocId = "StockLocId";
            /// <summary>
            /// 生产策略
            /// </summary>
            public const string KEY_FMfgPolicyId = "FMfgPolicyId";
            /// <summary>
            /// MfgPolicyId and MfgPolicyId_Id follow the usual two-name pattern.
            /// </summary>
            public const string ORM_MfgPolicyId = "MfgPolicyId";
            public const string ORM_MfgPolicyId_Id = "MfgPolicyId_Id";
            /// <summary>
            /// 供应负责人
            /// </summary>
            public const string KEY_FSupplyManagerId = "FSupplyManagerId";
            /// <summary>
            /// SupplyManagerId and SupplyManagerId_Id form a pair like the other reference fields.
            /// </summary>
            public const string ORM_SupplyManagerId = "SupplyManagerId";
            public const string ORM_SupplyManagerId_Id = "SupplyManagerId_Id";
            /// <summary>
            /// 采购单位
            /// </summary>
            public const string KEY_FPurUnitId = "FPurUnitId";
            /// <summary>
            /// The purchase, production and subcontract units each get their own key and ORM pair.
            /// They end in Id, unlike BaseUnitID, which ends in ID.
            /// </summary>
            public const string ORM_PurUnitId = "PurUnitId";
            public const string ORM_PurUnitId_Id = "PurUnitId_Id";
            /// <summary>
            /// 生产单位
            /// </summary>
            public const string KEY_FPrdUnitId = "FPrdUnitId";
            public const string ORM_PrdUnitId = "PrdUnitId";
            public const string ORM_PrdUnitId_Id = "PrdUnitId_Id";
            /// <summary>
            /// 委外单位
            /// </summary>
            public const string KEY_FSubUnitId = "FSubUnitId";
            public const string ORM_SubUnitId = "SubUnitId";
            public const string ORM_SubUnitId_Id = "SubUnitId_Id";
            /// <summary>
            /// 默认供应商
            /// </summary>
            public const string KEY_FDefSupplierId = "FDefSupplierId";
            /// <summary>
            /// DefSupplierId is paired with DefSupplierId_Id.
            /// </summary>
            public const string ORM_DefSupplierId = "DefSupplierId";
            public const string ORM_DefSupplierId_Id = "DefSupplierId_Id";
            /// <summary>
            /// 接受MTO影响
            /// </summary>
            public const string KEY_FIsMtoAffectPlan = "FIsMtoAffectPlan";
            /// <summary>
            /// IsMtoAffectPlan and IsBomAffectPlan are single-name properties.
            /// </summary>
            public const string ORM_IsMtoAffectPlan = "IsMtoAffectPlan";
            /// <summary>
            /// 计划员
            /// </summary>
            public const string KEY_FPlanerId = "FPlanerId";
            /// <summary>
            /// PlanerId is paired with PlanerId_Id and is spelled as shown in both strings.
            /// </summary>
            public const string ORM_PlanerId = "PlanerId";
            public const string ORM_PlanerId_Id = "PlanerId_Id";
            /// <summary>
            /// 接受BOM影响
            /// </summary>
            public const string KEY_FIsBomAffectPlan = "FIsBomAffectPlan";
            public const string ORM_IsBomAffectPlan = "IsBomAffectPlan";
            /// <summary>
            /// 计算ID
            /// </summary>
            public const string KEY_FComputeId = "FComputeId";
            /// <summary>
            /// The key here is FComputeId with no letter after the F. The compute, exception and
            /// supply entities use FBComputeId, FEComputeId and FSComputeId for the same ORM name.
            /// </summary>
            public const string ORM_ComputeId = "ComputeId";
            /// <summary>
            /// 预留方式
            /// </summary>
            public const string KEY_FReserveType = "FReserveType";
            /// <summary>
            /// ReserveType is a single-name property.
            /// </summary>
            public const string ORM_ReserveType = "ReserveType";
        }
        /// <summary>
        /// 菜单-单据体工具栏
        /// </summary>
        public static class CONST_FMenuBill
        {
            /// <summary>
            /// 工具栏标识
            /// </summary>
            public const string KEY_ToolBar = "ToolBar";
            /// <summary>
            /// 新增
            /// </summary>
            public const string KEY_tbNew = "tbNew";
            /// <summary>
            /// 保存
            /// </summary>
            public const string KEY_tbSave = "tbSave";
            /// <summary>
            /// 缺料模拟
            /// </summary>
            public const string KEY_tbMrpSimulate = "tbMrpSimulate";
            /// <summary>
            /// 分隔符
            /// </summary>
            public const string KEY_Seperator = "Seperator";
            /// <summary>
            /// 刷新
            /// </summary>
            public const string KEY_tbRefresh = "tbRefresh";
        }

        /// <summary>
        /// 菜单-单据列表
        /// </summary>
        public static class CONST_FMenuList
        {
            /// <summary>
            /// The list toolbar reuses ToolBar, tbNew, tbMrpSimulate and tbRefresh with the same
            /// values as the bill toolbar. Only the enclosing class records which menu a constant
            /// belongs to.
            /// </summary>
            public const string KEY_ToolBar = "ToolBar";
            public const string KEY_tbNew = "tbNew";
            /// <summary>
            /// tbDelete, tbViewBill and tbEditBill appear in no other menu class in this file.
            /// </summary>
            public const string KEY_tbDelete = "tbDelete";
            public const string KEY_tbViewBill = "tbViewBill";
            public const string KEY_tbEditBill = "tbEditBill";
            public const string KEY_tbMrpSimulate = "tbMrpSimulate";
            public const string KEY_tbRefresh = "tbRefresh";
        }

        /// <summary>
        /// 菜单-计算参数
        /// </summary>
        public static class CONST_FMenu_FComputeEntity
        {
            /// <summary>
            /// The toolbar id is the same ToolBar string as in the other menus, so the id alone
            /// does not identify this menu.
            /// </summary>
            public const string KEY_ToolBar = "ToolBar";
            /// <summary>
            /// Two delete commands are kept apart: tbDelAllRow and tbDelRow.
            /// </summary>
            public const string KEY_tbDelAllRow = "tbDelAllRow";
            public const string KEY_tbDelRow = "tbDelRow";
            /// <summary>
            /// Two selection commands, tbSelBill and tbSelPrepareMtrl, are distinct ids in this
            /// menu.
            /// </summary>
            public const string KEY_tbSelBill = "tbSelBill";
            public const string KEY_tbSelPrepareMtrl = "tbSelPrepareMtrl";
        }

        /// <summary>
        /// 菜单-进度信息
        /// </summary>
        public static class CONST_FMenu_FProgressEntity
        {
            /// <summary>
            /// The progress menu also uses the ToolBar id and has a single item, tbRefreshProgress.
            /// </summary>
            public const string KEY_ToolBar = "ToolBar";
            public const string KEY_tbRefreshProgress = "tbRefreshProgress";
        }

        /// <summary>
        /// 进度消息
        /// </summary>
        public static class CONST_FProgressEntity
        {
            /// <summary>
            ///缺料计算进度消息分录标识
            /// </summary>
            public const string ENTITY_FProgressEntity = "FProgressEntity";
            /// <summary>
            ///缺料计算进度消息分录ORM
            /// </summary>
            public const string ENTITY_ORM_ProgressData = "ProgressData";
            /// <summary>
            ///缺料计算进度消息分录对应表名
            /// </summary>
            public const string ENTITY_TABLE_T_PRD_PMPROGRESSDATA = "T_PRD_PMPROGRESSDATA";

            /// <summary>
            /// 分录内码
            /// </summary>
            public const string KEY_FEntryID = "FEntryID";
            /// <summary>
            /// 消息
            /// </summary>
            public const string KEY_FMessage = "FMessage";
            /// <summary>
            /// FMessage maps to Message, following the strip-the-F pattern.
            /// </summary>
            public const string ORM_Message = "Message";

            /// <summary>
            /// 值
            /// </summary>
            public const string KEY_FValue = "FValue";
            /// <summary>
            /// FValue maps to Value.
            /// </summary>
            public const string ORM_Value = "Value";

            /// <summary>
            /// 类型
            /// </summary>
            public const string KEY_FType = "FType";

            /// <summary>
            /// FType maps to Type. These three are the only data fields defined for the progress
            /// entity besides its entry key.
            /// </summary>
            public const string ORM_Type = "Type";
        }

        /// <summary>
        /// 供需信息
        /// </summary>
        public static class CONST_FSupplyEntity
        {
            /// <summary>
            ///缺料计算供应分录标识
            /// </summary>
            public const string ENTITY_FSupplyEntity = "FSupplyEntity";
            /// <summary>
            ///缺料计算供应分录ORM
            /// </summary>
            public const string ENTITY_ORM_SupplyData = "SupplyData";
            /// <summary>
            ///缺料计算供应分录对应表名
            /// </summary>
            public const string ENTITY_TABLE_T_PRD_PMSUPPLYDATA = "T_PRD_PMSUPPLYDATA";

            /// <summary>
            /// 分录内码
            /// </summary>
            public const string KEY_FEntryID = "FEntryID";
            /// <summary>
            /// 供需物料
            /// </summary>
            public const string KEY_FSMaterialId = "FSMaterialId";
            /// <summary>
            /// FSMaterialId maps to the same MaterialId / MaterialId_Id pair as the material
            /// entity's FMaterialId. The FS prefix belongs only to the key.
            /// </summary>
            public const string ORM_MaterialId = "MaterialId";
            public const string ORM_MaterialId_Id = "MaterialId_Id";

            /// <summary>
            /// 基本需求数量
            /// </summary>
            public const string KEY_FSBaseQty = "FSBaseQty";
            /// <summary>
            /// BaseQty, BaseSupplyQty and BaseTotalQty are the base-unit demand, supply and net
            /// quantities. Qty, SupplyQty and TotalQty further down are separate properties with
            /// the same roles.
            /// </summary>
            public const string ORM_BaseQty = "BaseQty";
            /// <summary>
            /// 基本供应数量
            /// </summary>
            public const string KEY_FSBaseSupplyQty = "FSBaseSupplyQty";
            public const string ORM_BaseSupplyQty = "BaseSupplyQty";
            /// <summary>
            /// 净需求数量
            /// </summary>
            public const string KEY_FSBaseTotalQty = "FSBaseTotalQty";
            public const string ORM_BaseTotalQty = "BaseTotalQty";

            /// <summary>
            /// 需求日期
            /// </summary>
            public const string KEY_FSSupplyDate = "FSSupplyDate";
            /// <summary>
            /// Each date here has a separate day-id property: SupplyDate with SupplyDayId,
            /// StartDate with StartDayId, and EndDate with EndDayId.
            /// </summary>
            public const string ORM_SupplyDate = "SupplyDate";
            /// <summary>
            /// 需求日期ID
            /// </summary>
            public const string KEY_FSSupplyDayId = "FSSupplyDayId";
            public const string ORM_SupplyDayId = "SupplyDayId";
            /// <summary>
            /// 开始日期
            /// </summary>
            public const string KEY_FSStartDate = "FSStartDate";
            public const string ORM_StartDate = "StartDate";
            /// <summary>
            /// 开始日期ID
            /// </summary>
            public const string KEY_FSStartDayId = "FSStartDayId";
            public const string ORM_StartDayId = "StartDayId";
            /// <summary>
            /// 结束日期
            /// </summary>
            public const string KEY_FSEndDate = "FSEndDate";
            public const string ORM_EndDate = "EndDate";
            /// <summary>
            /// 结束日期ID
            /// </summary>
            public const string KEY_FSEndDayId = "FSEndDayId";
            public const string ORM_EndDayId = "EndDayId";

            /// <summary>
            /// 需求组织
            /// </summary>
            public const string KEY_FSOrgId = "FSOrgId";
            /// <summary>
            /// The demand organisation maps to OrgId, and the supply organisation below maps to
            /// SupplyOrgId. Both are paired with _Id forms.
            /// </summary>
            public const string ORM_OrgId = "OrgId";
            public const string ORM_OrgId_Id = "OrgId_Id";
            /// <summary>
            /// 需求时间
            /// </summary>
            public const string KEY_FSDate = "FSDate";
            /// <summary>
            /// FSDate maps to BillDate rather than Date. The ORM name here cannot be derived from
            /// the key.
            /// </summary>
            public const string ORM_BillDate = "BillDate";
            /// <summary>
            /// 源单标识
            /// </summary>
            public const string KEY_FSRelationFormId = "FSRelationFormId";
            /// <summary>
            /// Same ORM values as the compute and exception entities' source-form constants,
            /// defined again in this class.
            /// </summary>
            public const string ORM_RelationFormId = "RelationFormId";
            public const string ORM_RelationFormId_Id = "RelationFormId_Id";
            /// <summary>
            /// 源单类型
            /// </summary>
            public const string KEY_FSRelationBillTypeId = "FSRelationBillTypeId";
            /// <summary>
            /// RelationBillTypeId has no _Id companion, unlike RelationFormId just above.
            /// </summary>
            public const string ORM_RelationBillTypeId = "RelationBillTypeId";
            /// <summary>
            /// 源单ID
            /// </summary>
            public const string KEY_FSRelationInterId = "FSRelationInterId";
            public const string ORM_RelationInterId = "RelationInterId";
            /// <summary>
            /// 源单分录ID
            /// </summary>
            public const string KEY_FSRelationEntryId = "FSRelationEntryId";
            public const string ORM_RelationEntryId = "RelationEntryId";
            /// <summary>
            /// 源单分录行号
            /// </summary>
            public const string KEY_FSRelationEntrySeq = "FSRelationEntrySeq";
            /// <summary>
            /// Uses RelationEntrySeq like the compute entity, not the exception entity's
            /// ERelationEntrySeq.
            /// </summary>
            public const string ORM_RelationEntrySeq = "RelationEntrySeq";
            /// <summary>
            /// 源单单据编号
            /// </summary>
            public const string KEY_FSRelationBillNo = "FSRelationBillNo";
            public const string ORM_RelationBillNo = "RelationBillNo";
            /// <summary>
            /// 源单SQE表关键字
            /// </summary>
            public const string KEY_FSRelationEntityKey = "FSRelationEntityKey";
            /// <summary>
            /// RelationEntityKey is a single name. The key keeps the same spelling after FS.
            /// </summary>
            public const string ORM_RelationEntityKey = "RelationEntityKey";
            /// <summary>
            /// 优先级
            /// </summary>
            public const string KEY_FSPriority = "FSPriority";
            public const string ORM_Priority = "Priority";
            /// <summary>
            /// 扩展控制的结果
            /// </summary>
            public const string KEY_FSExtendControl = "FSExtendControl";
            /// <summary>
            /// Shares the ORM name ExtendControl with the material entity's FExtendControl. The key
            /// FSExtendControl is what separates the two.
            /// </summary>
            public const string ORM_ExtendControl = "ExtendControl";
            
            /// <summary>
            /// 计算ID
            /// </summary>
            public const string KEY_FSComputeId = "FSComputeId";
            /// <summary>
            /// Another ComputeId mapping, here under the key FSComputeId.
            /// </summary>
            public const string ORM_ComputeId = "ComputeId";
            /// <summary>
            /// 单位
            /// </summary>
            public const string KEY_FSUnitId = "FSUnitId";
            /// <summary>
            /// UnitId and UnitId_Id form a pair, while BaseUnitID further down ends in uppercase
            /// ID.
            /// </summary>
            public const string ORM_UnitId = "UnitId";
            public const string ORM_UnitId_Id = "UnitId_Id";
            /// <summary>
            /// 需求数量
            /// </summary>
            public const string KEY_FSQty = "FSQty";
            public const string ORM_Qty = "Qty";
            /// <summary>
            /// 供应数量
            /// </summary>
            public const string KEY_FSSUPPLYQty = "FSSUPPLYQty";
            /// <summary>
            /// The key spells SUPPLY in upper case while the ORM name is SupplyQty. Using the
            /// constants avoids retyping either spelling.
            /// </summary>
            public const string ORM_SupplyQty = "SupplyQty";
            /// <summary>
            /// 净需求数量
            /// </summary>
            public const string KEY_FSTotalQty = "FSTotalQty";
            public const string ORM_TotalQty = "TotalQty";
            /// <summary>
            /// 供应组织
            /// </summary>
            public const string KEY_FSSupplyOrgId = "FSSupplyOrgId";
            /// <summary>
            /// SupplyOrgId is distinct from the demand organisation OrgId, and each has its own _Id
            /// form.
            /// </summary>
            public const string ORM_SupplyOrgId = "SupplyOrgId";
            public const string ORM_SupplyOrgId_Id = "SupplyOrgId_Id";
            /// <summary>
            /// 辅助属性
            /// </summary>
            public const string KEY_FSAuxPropId = "FSAuxPropId";
            /// <summary>
            /// AuxPropId is a single name with no _Id companion.
            /// </summary>
            public const string ORM_AuxPropId = "AuxPropId";
            /// <summary>
            /// BOMID
            /// </summary>
            public const string KEY_FSBomId = "FSBomId";
            public const string ORM_BomId = "BomId";
            public const string ORM_BomId_Id = "BomId_Id";
            /// <summary>
            /// 批号
            /// </summary>
            public const string KEY_FSLot = "FSLot";
            /// <summary>
            /// Lot has an _Id companion, while MtoNo and ProjectNo below each have only one name.
            /// </summary>
            public const string ORM_Lot = "Lot";
            public const string ORM_Lot_Id = "Lot_Id";
            /// <summary>
            /// MTO号
            /// </summary>
            public const string KEY_FSMtoNo = "FSMtoNo";
            public const string ORM_MtoNo = "MtoNo";
            /// <summary>
            /// 项目号
            /// </summary>
            public const string KEY_FSProjectNo = "FSProjectNo";
            public const string ORM_ProjectNo = "ProjectNo";
            /// <summary>
            /// 仓库
            /// </summary>
            public const string KEY_FSStockId = "FSStockId";
            /// <summary>
            /// StockId is paired with StockId_Id, while StockLocId below is single, the same split
            /// as in the material entity.
            /// </summary>
            public const string ORM_StockId = "StockId";
            public const string ORM_StockId_Id = "StockId_Id";
            /// <summary>
            /// 仓位
            /// </summary>
            public const string KEY_FSStockLocId = "FSStockLocId";
            public const string ORM_StockLocId = "StockLocId";
            /// <summary>
            /// 计划开工日期
            /// </summary>
            public const string KEY_FSPlanStartDate = "FSPlanStartDate";
            /// <summary>
            /// PlanStartDate and PlanFinishDate are single-name properties.
            /// </summary>
            public const string ORM_PlanStartDate = "PlanStartDate";
            /// <summary>
            /// 计划完工日期
            /// </summary>
            public const string KEY_FSPlanFinishDate = "FSPlanFinishDate";
            public const string ORM_PlanFinishDate = "PlanFinishDate";

            /// <summary>
            /// 基本计量单位
            /// </summary>
            public const string KEY_FSBaseUnitID = "FSBaseUnitID";
            /// <summary>
            /// Same ORM pair BaseUnitID / BaseUnitID_Id as the material entity, under the key
            /// FSBaseUnitID.
            /// </summary>
            public const string ORM_BaseUnitID = "BaseUnitID";
            public const string ORM_BaseUnitID_Id = "BaseUnitID_Id";
            /// <summary>
            ///货主类型
            /// </summary>
            public const string KEY_FOwnerTypeId = "FOwnerTypeId";
            /// <summary>
            /// ORM 货主类型ID
            /// </summary>
            public const string ORM_OwnerTypeId = "OwnerTypeId";
            /// <summary>
            /// 货主
            /// </summary>
            public const string KEY_FOwnerId = "FOwnerId";
            /// <summary>
            /// FOwnerId, like FOwnerTypeId above it, lacks the FS prefix the other keys in this
            /// entity carry, so a search by that prefix misses the owner fields. It maps to OwnerId
            /// and OwnerId_Id.
            /// </summary>
            public const string ORM_OwnerId = "OwnerId";
            public const string ORM_OwnerId_Id = "OwnerId_Id";
        }
    }
}
