namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// Field keys (F-prefixed) and ORM property names for the outsourcing order form. The two kinds
    /// must not be mixed: a field key addresses the form model and an ORM name addresses the data
    /// object property. The entry here is a tree entity, not the usual FEntity.
    /// </summary>
    public static class Consts_SUB_SUBREQORDER
    {
        /// <summary>
        /// Form id used to open or look up the outsourcing order. Changing it breaks every lookup
        /// by this id.
        /// </summary>
        public const string FormId = "SUB_SUBREQORDER";//窗体ID
        /// <summary>
        /// Parameter-setting form id for bill-type parameters. It is distinct from FormId.
        /// </summary>
        public const string BillTypeParamId = "SubReqOrderParamSetting";//单据Id
        /// <summary>
        /// User parameter form id that holds the reference conditions checked on unaudit.
        /// </summary>
        public const string UserTypeParamId = "SUB_RO_UserBillParameter";//反审核引用条件

        #region
        public const string FKEY_ID = "FID";//表头内码
        public const string FKEY_BILLNO = "FBillNo";//单据编号
        public const string FKEY_BILLTYPE = "FBillType";//单据类型
        public const string FKEY_BILLDATE = "FDate";//业务日期
        public const string FKEY_SUBORGID = "FSubOrgId";//委外组织
        public const string FKEY_WORKGROUPID = "FWorkGroupId";//工作组
        public const string FKEY_PLANNERID = "FPlannerID";//计划员
        public const string FKEY_OWNERTYPE = "FOwnerTypeId";//货主类型
        public const string FKEY_OWNERID = "FOwnerId";//货主
        public const string FKEY_DOCUMENTSTATUS = "FDocumentStatus";//单据状态
        public const string FKEY_CREATORID = "FCreatorId";//创建人
        public const string FKEY_CREATEDATE = "FCreateDate";//创建日期
        public const string FKEY_MODIFIERID = "FModifierId";//修改人
        public const string FKEY_MODIFYDATE = "FModifyDate";//修改日期
        public const string FKEY_APPROVERID = "FApproverId";//审核人
        public const string FKEY_APPROVEDATE = "FApproveDate";//审核日期
        public const string FKEY_CANCELER = "FCanceler";//作废人
        public const string FKEY_CANCELDATE = "FCancelDate";//作废日期
        public const string FKEY_CANCELSTATUS = "FCancelStatus";//作废

        /// <summary>
        /// Each tree row carries its own GUID and its parent's GUID. The parent-child structure of
        /// the tree entry is rebuilt from this pair.
        /// </summary>
        public const string FKEY_ENTRY_ROWGUID = "FROWGUID";//行GUID
        public const string FKEY_ENTRY_PARENTROWGUID = "FPARENTROWGUID";//父行GUID
        /// <summary>
        /// Expand type of the row within the tree, read together with the row and parent GUIDs.
        /// </summary>
        public const string FKEY_ENTRY_ROWEXPANDTYPE = "FROWEXPANDTYPE";//分录行展开类型
        public const string FKEY_ENTRY_SEQ = "FSEQ";//分录行序号
        public const string FKEY_ENTRYID = "FEntryID";//明细内码
        /// <summary>
        /// The entry key is FTreeEntity, not FEntity. Code that assumes FEntity will not find this
        /// entry.
        /// </summary>
        public const string FKEY_ENTRY_TREEENTITY = "FTreeEntity";//树形分录，树形标识是FTreeEntity，非树形是正常FEntity
        /// <summary>
        /// ORM name of the tree entry; it pairs with FKEY_ENTRY_TREEENTITY. FKEY_ENTITY below holds
        /// the same field key.
        /// </summary>
        public const string ORM_ENTITY = "TreeEntity";//树形分录，树形标识是FTreeEntity，非树形是正常FEntity
        public const string FKEY_ENTRY_MEMO = "FMemoItem";//备注
        public const string FKEY_ENTRY_PRODUCTTYPE = "FProductType";//产出类型
        public const string FKEY_ENTRY_MATERIALID = "FMaterialId";//物料代码
        public const string FKEY_ENTRY_AUXPROPID = "FAuxPropID";//物料代码.辅助属性
        public const string FKEY_ENTRY_UNITID = "FUnitID";//单位
        public const string FKEY_ENTRY_QTY = "FQty";//数量
        public const string FKEY_ENTRY_STOCKINQTY = "FStockInQty";//实收数量
        public const string FKEY_ENTRY_STATUS = "FStatus";//状态
        public const string FKEY_PLANSTARTDATE = "FPlanStartDate";//计划开工日期
        public const string FKEY_PLANFINISHDATE = "FPlanFinishDate";//计划完工日期
        public const string FKEY_ENTRY_BOMID = "FBomId";//物料代码.BOM版本
        public const string FKEY_ENTRY_SUPPLIERID = "FSupplierId";//开单供应商
        public const string FKEY_ENTRY_PURORGID = "FPurorgId";//汇总采购组织
        public const string FKEY_ENTRY_ISSUSPEND = "FIsSuspend";//启用挂起
        public const string FKEY_ENTRY_REQUESTORGID = "FRequestOrgId";//需求组织
        public const string FKEY_ENTRY_ROUTINGID = "FRoutingId";//工艺路线
        public const string FKEY_ENTRY_YIELDRATE = "FYieldRate";//良品率
        /// <summary>
        /// Upper and lower ratios bound the quantity planned for stock-in. The base-unit copies
        /// further down hold the same limits in the base unit.
        /// </summary>
        public const string FKEY_ENTRY_STOCKINLIMITH = "FStockInLimitH";//计划入库上限比例
        public const string FKEY_ENTRY_STOCKINLIMITL = "FStockInLimitL";//计划完工入库下限比例
        public const string FKEY_ENTRY_STOCKINORGID = "FStockInOrgId";//库存组织
        public const string FKEY_ENTRY_STOCKID = "FStockID";//仓库
        public const string FKEY_ENTRY_STOCKLOCID = "FStockLOCID";//仓位
        public const string FKEY_PLANCONFIRMDATE = "FPlanConfirmDate";//标准确认日期
        public const string FKEY_CONVEYDATE = "FConveyDate";//实际开工日期
        public const string FKEY_FINISHDATE = "FFinishDate";//实际完工日期
        public const string FKEY_CLOSEDATE = "FCloseDate";//结案日期
        /// <summary>
        /// These four keys differ from the header date keys above only in letter case. A
        /// case-sensitive comparison treats them as different strings.
        /// </summary>
        public const string FKEY_ENTRY_PLANCONFIRMDATE = "FPLANCONFIRMDATE";
        public const string FKEY_ENTRY_CONVEYDATE = "FCONVEYDATE";
        public const string FKEY_ENTRY_FINISHDATE = "FFINISHDATE";
        public const string FKEY_ENTRY_CLOSEDATE = "FCLOSEDATE";
        /// <summary>
        /// Same value as FKEY_ENTRY_BOMID, so both constants address one field.
        /// </summary>
        public const string FKEY_BOMID = "FBomId";//BOMId
        /// <summary>
        /// Same value as FKEY_ENTRY_TREEENTITY.
        /// </summary>
        public const string FKEY_ENTITY = "FTreeEntity";//树形分录ID标识
        public const string FKEY_ENTRY_GROUP = "FGroup";//工序组
        public const string FKEY_ENTRY_COSTRATE = "FCostRate";//成本分配率
        public const string FKEY_ENTRY_OPERID = "FOperId";//工序
        public const string FKEY_ENTRY_PROCESSID = "FProcessId";//工序名称
        public const string FKEY_ENTRY_BASEUNITID = "FBaseUnitId";//单位
        public const string FKEY_ENTRY_BASEUNITQTY = "FBaseUnitQty";//换算后的数量
        public const string FKEY_ENTRY_LOTNO = "FLot";//批号
        public const string FKEY_ENTRY_PROJECTNO = "FProjectNo";//项目号
        public const string FKEY_ENTRY_MTONO = "FMTONO";//计划跟踪号
        /// <summary>
        /// Set on rows copied during a split, so a copied row can be traced to the row it came
        /// from.
        /// </summary>
        public const string FKEY_ENTRY_COPYENTRYID = "FCopyEntryId";//拆分时的复制行
        public const string FKEY_ENTRY_SALEORDERENTRYID = "FSaleOrderEntryId";//销售订单行ID

        /// <summary>
        /// The _A table holds the multi-value fields of the sub-BOM entry table.
        /// </summary>
        public const string T_SUB_PPBOMENTRY_A = "T_SUB_PPBOMENTRY_A"; //多值字段表名
        public const string T_SUB_PPBOMENTRY = "T_SUB_PPBOMENTRY";

        /// <summary>
        /// The T_SUB_SOENTRY names map to the REQORDERENTRY tables, not to tables named SOENTRY.
        /// Use the value, not the constant name, when writing SQL.
        /// </summary>
        public const string T_SUB_SOENTRY = "T_SUB_REQORDERENTRY";//表名
        /// <summary>
        /// _A holds multi-value fields and _L holds multi-language text. Both are keyed by
        /// FEntryId, which links them to the main entry table.
        /// </summary>
        public const string T_SUB_SOENTRY_A = "T_SUB_REQORDERENTRY_A";//多值字段表名.FEntryId
        public const string T_SUB_SOENTRY_L = "T_SUB_REQORDERENTRY_L";//多语言表名.FEntryId

        /// <summary>
        /// Same value as ORM_BaseUnitQty further down.
        /// </summary>
        public const string ORMKEY_BASEUNITQTY = "BaseUnitQty";//基本单位数量(ORM字段名)
        public const string ORMKEY_GROUP = "Group";
        public const string ORMKEY_PRODUCTTYPE = "ProductType";
        public const string ORMKEY_STATUS = "Status";
        public const string ORMKEY_PlANSTARTDATE = "PlanStartDate";
        public const string ORMKEY_PLANFINISHDATE = "PlanFinishDate";
        public const string ORMKEY_QTY = "Qty";

        public const string ORM_BILLNO = "BillNo";//单据编号
        public const string ORM_DOCUMENTSTATUS = "DocumentStatus";
        public const string ORM_CANCELSTATUS = "CancelStatus";
        public const string ORM_ENTRY_STATUS = "Status";
        public const string ORM_SEQ = "Seq";
        public const string ORM_ENTRY_ISSUSPEND = "IsSuspend";
        /// <summary>
        /// The value is upper-case "ID", unlike the "Id" used by other ORM keys. A case-sensitive
        /// property lookup needs this exact spelling.
        /// </summary>
        public const string ORM_ENTRYID = "ID";
        public const string ORM_ENTITY_MATERIALID = "MaterialId";
        public const string ORM_ENTITY_AUXPROPID = "AuxPropID";

        /// <summary>
        /// 领料状态FLD名
        /// </summary>
        public const string KEY_FPickMtrlStatus = "FPickMtrlStatus";
        /// <summary>
        /// 领料状态Orm名
        /// </summary>
        public const string ORM_PickMtrlStatus = "PickMtrlStatus";

        /// <summary>
        /// 源单表单FLD名
        /// </summary>
        public const string KEY_FFORMID = "FFORMID";
        /// <summary>
        /// 源单表单Orm名
        /// </summary>
        public const string ORM_FORMID = "FORMID";

        /// <summary>
        /// 日期FLD名
        /// </summary>
        public const string KEY_FDATE = "FDATE";

        /// <summary>
        /// 日期Orm名
        /// </summary>
        public const string ORM_Date = "Date";

        /// <summary>
        /// 实际投料数量基本单位FLD名
        /// </summary>
        public const string KEY_FBaseYieldQty = "FBaseYieldQty";
        /// <summary>
        /// 实际投料数量基本单位Orm名
        /// </summary>
        public const string ORM_BaseYieldQty = "BaseYieldQty";
        /// <summary>
        /// 实际投料数量FLD名
        /// </summary>
        public const string KEY_FYieldQty = "FYieldQty";
        /// <summary>
        /// 实际投料数量Orm名
        /// </summary>
        public const string ORM_YieldQty = "YieldQty";

        /// <summary>
        /// BOM_Entry.Id Orm Key
        /// </summary>
        public const string ORM_BomId_Id = "BomId_Id";
        /// <summary>
        /// Bare names give the referenced base-data object. The matching "_Id" names give its
        /// internal id ("eid" in the comments). This pairing holds for every reference field in
        /// this class.
        /// </summary>
        public const string ORM_BomId = "BomId";
        /// <summary>
        /// 物料.Id Orm Key
        /// </summary>
        public const string ORM_ENTITY_MATERIALID_ID = "MaterialId_Id";
        /// <summary>
        /// 仓库eid Orm
        /// </summary>
        public const string ORM_StockID_Id = "StockID_Id";
        /// <summary>
        /// 仓位Orm Key
        /// </summary>
        public const string ORM_StockLOCID = "StockLOCID";
        /// <summary>
        /// 仓位eid Orm
        /// </summary>
        public const string ORM＿StockLOCID_Id = "StockLOCID_Id";
        //*****货主类型*****//
        /// <summary>
        /// 入库货主类型
        /// </summary>
        public const string KEY_FInStockOwnerTypeId = "FInStockOwnerTypeId";
        /// <summary>
        /// 入库货主类型Orm
        /// </summary>
        public const string ORM_InStockOwnerTypeId = "InStockOwnerTypeId";
        /// <summary>
        /// 入库货主类型eid Orm
        /// </summary>
        public const string ORM_InStockOwnerTypeId_Id = "InStockOwnerTypeId_Id";
        //*****货主*****//
        /// <summary>
        /// 入库货主
        /// </summary>
        public const string KEY_FInStockOwnerId = "FInStockOwnerId";
        /// <summary>
        /// 入库货主Orm
        /// </summary>
        public const string ORM_InStockOwnerId = "InStockOwnerId";
        /// <summary>
        /// 入库货主eid  Orm
        /// </summary>
        public const string ORM_InStockOwnerId_Id = "InStockOwnerId_Id";

        /// <summary>
        /// 入库组织
        /// </summary>
        public const string KEY_FStockInOrgId = "FStockInOrgId";
        /// <summary>
        /// 入库组织Orm
        /// </summary>
        public const string ORM_StockInOrgId = "StockInOrgId";
        /// <summary>
        /// 入库组织eid Orm
        /// </summary>
        public const string ORM_StockInOrgId_Id = "StockInOrgId_Id";

        //*****创建方式*****//
        /// <summary>
        /// 创建方式FLD名
        /// </summary>
        public const string KEY_FCreateType = "FCreateType";


        /// <summary>
        /// 创建方式Orm名
        /// </summary>
        public const string ORM_CreateType = "CreateType";
        //*****供应商*****//
        /// <summary>
        /// 供应商FLD名
        /// </summary>
        public const string KEY_FSupplierId = "FSupplierId";
        /// <summary>
        /// 供应商Orm名
        /// </summary>
        public const string ORM_SupplierId = "SupplierId";
        /// <summary>
        /// 供应商eid Orm名
        /// </summary>
        public const string ORM_SupplierId_Id = "SupplierId_Id";
        /// <summary>
        /// 基本单位数量OrmFLD名
        /// </summary>
        public const string ORM_BaseUnitQty = "BaseUnitQty";
        /// <summary>
        /// 创建日期Orm名
        /// </summary>
        public const string ORM_CreateDate = "CreateDate";
        //*****创建人*****//
        /// <summary>
        /// 创建人Orm名
        /// </summary>
        public const string ORM_CreatorId = "CreatorId";

        /// <summary>
        /// Internal id of the creator; ORM_CreatorId gives the creator object.
        /// </summary>
        public const string ORM_CreatorId_Id = "CreatorId_Id";
        //*****委外组织*****//
        public const string ORM_SUBORGID_ID = "SubOrgId_Id";
        /// <summary>
        /// 委外组织Orm名
        /// </summary>
        public const string ORM_SUBORGID = "SubOrgId";
        /// <summary>
        /// 委外单类型Orm名
        /// </summary>
        public const string ORM_BillType = "BillType";
        /// <summary>
        /// 委外单类型eid Orm名
        /// </summary>
        public const string ORM_BillType_Id = "BillType_Id";
        //*****工作组*****//
        /// <summary>
        /// 工作组Orm名
        /// </summary>
        public const string ORM_WorkGroupId = "WorkGroupId";

        /// <summary>
        /// Internal id of the work group; it pairs with ORM_WorkGroupId.
        /// </summary>
        public const string ORM_WorkGroupId_Id = "WorkGroupId_Id";
        /// <summary>
        /// 计划员Orm名
        /// </summary>
        public const string ORM_PlannerID = "PlannerID";

        /// <summary>
        /// Internal id of the planner; it pairs with ORM_PlannerID.
        /// </summary>
        public const string ORM_PlannerID_Id = "PlannerID_Id";
        /// <summary>
        /// 单据状态Orm名
        /// </summary>
        public const string ORM_DocumentStatus = "DocumentStatus";

        //*****来源拆分单单号*****//
        /// <summary>
        /// 来源拆分单单号Orm名
        /// </summary>
        public const string ORM_SrcSplitBillNo = "SrcSplitBillNo";
        /// <summary>
        /// 来源拆分单单号FLD名
        /// </summary>
        public const string FKEY_FSrcSplitBillNo = "FSrcSplitBillNo";
        //*****来源拆分单内码*****//
        /// <summary>
        /// 来源拆分单内码Orm名
        /// </summary>
        public const string ORM_SrcSplitId = "SrcSplitId";
        /// <summary>
        /// 来源拆分单内码FLD名
        /// </summary>
        public const string FKEY_FSrcSplitId = "FSrcSplitId";
        //*****来源拆分单行号*****//
        /// <summary>
        /// 来源拆分单行号Orm名
        /// </summary>
        public const string ORM_SrcSplitSeq = "SrcSplitSeq";
        /// <summary>
        /// 来源拆分单行号FLD名
        /// </summary>
        public const string FKEY_FSrcSplitSeq = "FSrcSplitSeq";
        //*****来源拆分单行内码*****//
        /// <summary>
        /// 来源拆分单行内码Orm名
        /// </summary>
        public const string ORM_SrcSplitEntryId = "SrcSplitEntryId";
        /// <summary>
        /// 来源拆分单行内码FLD名
        /// </summary>
        public const string FKEY_FSrcSplitEntryId = "FSrcSplitEntryId";
        ///<summary>计划入库上限比例FLD名</summary>
        public const string KEY_FStockInLimitH = "FStockInLimitH";
        /// <summary>
        /// 计划入库上限比例Orm名
        /// </summary>
        public const string ORM_StockInLimitH = "StockInLimitH";
        /// <summary>
        /// 良品率FLD名
        /// </summary>
        public const string KEY_FYieldRate = "FYieldRate";
        /// <summary>
        /// 良品率Orm名
        /// </summary>
        public const string ORM_YieldRate = "YieldRate";
        ///<summary>计划入库下限比例FLD名</summary>
        public const string KEY_FStockInLimitL = "FStockInLimitL";
        /// <summary>
        /// 计划入库下限比例Orm名
        /// </summary>
        public const string ORM_StockInLimitL = "StockInLimitL";
        /// <summary>
        /// 计划入库上限比例基本单位FLD名
        /// </summary>
        public const string KEY_FBaseStockInLimitH = "FBaseStockInLimitH";
        /// <summary>
        /// 计划入库上限比例基本单位Orm名
        /// </summary>
        public const string ORM_BaseStockInLimitH = "BaseStockInLimitH";
        /// <summary>
        /// 计划入库下限比例基本单位FLD名
        /// </summary>
        public const string KEY_FBaseStockInLimitL = "FBaseStockInLimitL";
        /// <summary>
        /// 计划入库下限比例基本单位Orm名
        /// </summary>
        public const string ORM_BaseStockInLimitL = "BaseStockInLimitL";
        /// <summary>
        /// 委外采购组织Orm名
        /// </summary>
        public const string ORM_PurOrgId = "PurOrgId";
        /// <summary>
        /// 委外采购组织id Orm名
        /// </summary>
        public const string ORM_PurOrgId_Id = "PurOrgId_Id";
        /// <summary>
        /// 标准确认日期Orm名
        /// </summary>
        public const string ORM_PlanConfirmDate = "PlanConfirmDate";
        /// <summary>
        /// 基本单位Orm名
        /// </summary>
        public const string ORM_BaseUnitId = "BaseUnitId";

        /// <summary>
        /// Internal id of the base unit; it pairs with ORM_BaseUnitId.
        /// </summary>
        public const string ORM_BaseUnitId_Id = "BaseUnitId_Id";
        /// <summary>
        /// 辅助属性Orm名
        /// </summary>
        public const string ORM_ENTITY_AuxPropId = "AuxPropId";

        /// <summary>
        /// Internal id of the auxiliary property; it pairs with ORM_ENTITY_AuxPropId.
        /// </summary>
        public const string ORM_ENTITY_AuxPropId_Id = "AuxPropId_Id";
        /// <summary>
        /// 计划跟踪号Orm名
        /// </summary>
        public const string ORM_ENTRY_MTONO = "MTONO";
        /// <summary>
        /// 项目号Orm名
        /// </summary>
        public const string ORM_ENTRY_PROJECTNO = "ProjectNo";
        #endregion
        #region 行形态字段
        /// <summary>
        /// Row-shape fields use ROWID and PARENTROWID. These are different names from FROWGUID and
        /// FPARENTROWGUID above, so the two sets are not interchangeable.
        /// </summary>
        public const string ORM_ROWID = "ROWID";//本行ID
        public const string ORM_PARENTROWID = "PARENTROWID";//本行的父行ID
        public const string ORM_ROWEXPANDTYPE = "ROWEXPANDTYPE";//行类型
        /// <summary>
        /// Field keys matching the three ORM names above. Each F-prefixed key must stay in step
        /// with its ORM name.
        /// </summary>
        public const string FKEY_ROWID = "FROWID";//本行ID
        public const string FKEY_PARENTROWID = "FPARENTROWID";//本行的父行ID
        public const string FKEY_ROWEXPANDTYPE = "FROWEXPANDTYPE";//行类型
        #endregion
    }
}
