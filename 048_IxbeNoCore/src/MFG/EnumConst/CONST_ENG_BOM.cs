/*
 * Holds fixed string identifiers for the ENG_BOM bill, so other code can refer to its parts
 * without typing literals. For each data entity there is a metadata key (KEY_ prefix), an ORM
 * property name (ORM_ prefix, with _Id variants for the reference's id value), the entity key and
 * the database table. The entities covered are the header, the tree entry, the EntryBOMCOBY entry
 * and the FBOMCHILDLOTBASEDQTY entry. Further groups name toolbar items for the bill form, the
 * list and each entry grid, and the tab, panel and toolbar controls. There are no methods or
 * shared state, and every member is a C# const, so its value is compiled into each caller and any
 * change needs those callers rebuilt.
 */
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.Operation;
using Kingdee.BOS.Core.List;
namespace IxbeNo.Core.MFG.EnumConst
{
    #region BOS单据（窗口）
    /// <summary>
    /// Nests one static class per entity, menu or control group, and callers must go through that
    /// owning class. The same constant name can appear in several of them, such as KEY_FENTRYID,
    /// KEY_FSEQ, ORM_Qty and ORM_AuxPropId. For example, ORM_Qty is "Qty" in both CONST_FBillHead
    /// and CONST_FTreeEntity, but it belongs to a different entity in each. Some ORM_ values keep
    /// the leading F of their field key, such as ORM_FITEMNAME = "FITEMNAME", so read the string
    /// value rather than assume the naming pattern. Bill and list menus repeat many item keys, so
    /// take them from the class matching the view being handled.
    /// </summary>
    public static class CONST_ENG_BOM
    {
        #region 单据编码： ENG_BOM

        #region 单据编码常量定义（实体标识）
        /// <summary>
        /// 单据头（BillHead）
        /// </summary>
        public static class CONST_FBillHead
        {
            /// <summary>
            /// 单据头实体标识
            /// </summary>
            public const string ENTITY_FBillHead = "FBillHead";
            /// <summary>
            /// 单据头ORM实体标识
            /// </summary>
            public const string ENTITY_ORM_ENG_BOM = "ENG_BOM";
            /// <summary>
            /// 单据头数据库表
            /// </summary>
            public const string ENTITY_TABLE_T_ENG_BOM = "T_ENG_BOM";
            /// <summary>
            /// 单据头-ID
            /// </summary>
            public const string KEY_FID = "FID";
            /// <summary>
            /// 单据头-创建组织
            /// </summary>
            public const string KEY_FCreateOrgId = "FCreateOrgId";
            /// <summary>
            /// 单据头-创建组织
            /// </summary>
            public const string ORM_CreateOrgId = "CreateOrgId";
            /// <summary>
            /// 单据头-创建组织
            /// </summary>
            public const string ORM_CreateOrgId_Id = "CreateOrgId_Id";
            /// <summary>
            /// 单据头-编码
            /// </summary>
            public const string KEY_FNumber = "FNumber";
            /// <summary>
            /// 单据头-编码
            /// </summary>
            public const string ORM_Number = "Number";
            /// <summary>
            /// 单据头-使用组织
            /// </summary>
            public const string KEY_FUseOrgId = "FUseOrgId";
            /// <summary>
            /// 单据头-使用组织
            /// </summary>
            public const string ORM_UseOrgId = "UseOrgId";
            /// <summary>
            /// 单据头-使用组织
            /// </summary>
            public const string ORM_UseOrgId_Id = "UseOrgId_Id";
            /// <summary>
            /// 单据头-物料清单名称
            /// </summary>
            public const string KEY_FName = "FName";
            /// <summary>
            /// 单据头-物料清单名称
            /// </summary>
            public const string ORM_Name = "Name";
            /// <summary>
            /// 单据头-BOM类型
            /// </summary>
            public const string KEY_FBILLTYPE = "FBILLTYPE";
            /// <summary>
            /// 单据头-BOM类型
            /// </summary>
            public const string ORM_BILLTYPE = "BILLTYPE";
            /// <summary>
            /// 单据头-BOM类型
            /// </summary>
            public const string ORM_BILLTYPE_Id = "BILLTYPE_Id";
            /// <summary>
            /// 单据头-BOM分类
            /// </summary>
            public const string KEY_FBOMCATEGORY = "FBOMCATEGORY";
            /// <summary>
            /// 单据头-BOM分类
            /// </summary>
            public const string ORM_BOMCATEGORY = "BOMCATEGORY";
            /// <summary>
            /// 单据头-BOM用途
            /// </summary>
            public const string KEY_FBOMUSE = "FBOMUSE";
            /// <summary>
            /// 单据头-BOM用途
            /// </summary>
            public const string ORM_BOMUSE = "BOMUSE";
            /// <summary>
            /// 单据头-配置模板
            /// </summary>
            public const string KEY_FCfgBomId = "FCfgBomId";
            /// <summary>
            /// 单据头-配置模板
            /// </summary>
            public const string ORM_CfgBomId = "CfgBomId";
            /// <summary>
            /// 单据头-产出率(%)
            /// </summary>
            public const string KEY_FYIELDRATE = "FYIELDRATE";
            /// <summary>
            /// 单据头-产出率(%)
            /// </summary>
            public const string ORM_YIELDRATE = "YIELDRATE";
            /// <summary>
            /// 单据头-物料
            /// </summary>
            public const string KEY_FMATERIALID = "FMATERIALID";
            /// <summary>
            /// 单据头-物料
            /// </summary>
            public const string ORM_MATERIALID = "MATERIALID";
            /// <summary>
            /// 单据头-物料
            /// </summary>
            public const string ORM_MATERIALID_Id = "MATERIALID_Id";
            /// <summary>
            /// 单据头-物料名称
            /// </summary>
            public const string KEY_FITEMNAME = "FITEMNAME";
            /// <summary>
            /// 单据头-物料名称
            /// </summary>
            public const string ORM_FITEMNAME = "FITEMNAME";
            /// <summary>
            /// 单据头-规格型号
            /// </summary>
            public const string KEY_FITEMMODEL = "FITEMMODEL";
            /// <summary>
            /// 单据头-规格型号
            /// </summary>
            public const string ORM_FITEMMODEL = "FITEMMODEL";
            /// <summary>
            /// 单据头-物料属性
            /// </summary>
            public const string KEY_FITEMPPROPERTY = "FITEMPPROPERTY";
            /// <summary>
            /// 单据头-物料属性
            /// </summary>
            public const string ORM_ITEMPPROPERTY = "ITEMPPROPERTY";
            /// <summary>
            /// 单据头-单位
            /// </summary>
            public const string KEY_FUNITID = "FUNITID";
            /// <summary>
            /// 单据头-单位
            /// </summary>
            public const string ORM_FUNITID = "FUNITID";
            /// <summary>
            /// 单据头-单位
            /// </summary>
            public const string ORM_FUNITID_Id = "FUNITID_Id";
            /// <summary>
            /// 单据头-默认BOM清单
            /// </summary>
            public const string KEY_FISDEFAULT = "FISDEFAULT";
            /// <summary>
            /// 单据头-默认BOM清单
            /// </summary>
            public const string ORM_ISDEFAULT = "ISDEFAULT";
            /// <summary>
            /// 单据头-备注
            /// </summary>
            public const string KEY_FDescription = "FDescription";
            /// <summary>
            /// 单据头-备注
            /// </summary>
            public const string ORM_Description = "Description";
            /// <summary>
            /// 单据头-创建人
            /// </summary>
            public const string KEY_FCreatorId = "FCreatorId";
            /// <summary>
            /// 单据头-创建人
            /// </summary>
            public const string ORM_CreatorId = "CreatorId";
            /// <summary>
            /// 单据头-创建人
            /// </summary>
            public const string ORM_CreatorId_Id = "CreatorId_Id";
            /// <summary>
            /// 单据头-创建日期
            /// </summary>
            public const string KEY_FCreateDate = "FCreateDate";
            /// <summary>
            /// 单据头-创建日期
            /// </summary>
            public const string ORM_CreateDate = "CreateDate";
            /// <summary>
            /// 单据头-修改人
            /// </summary>
            public const string KEY_FModifierId = "FModifierId";
            /// <summary>
            /// 单据头-修改人
            /// </summary>
            public const string ORM_ModifierId = "ModifierId";
            /// <summary>
            /// 单据头-修改人
            /// </summary>
            public const string ORM_ModifierId_Id = "ModifierId_Id";
            /// <summary>
            /// 单据头-修改日期
            /// </summary>
            public const string KEY_FModifyDate = "FModifyDate";
            /// <summary>
            /// 单据头-修改日期
            /// </summary>
            public const string ORM_ModifyDate = "ModifyDate";
            /// <summary>
            /// 单据头-审核人
            /// </summary>
            public const string KEY_FApproverId = "FApproverId";
            /// <summary>
            /// 单据头-审核人
            /// </summary>
            public const string ORM_ApproverId = "ApproverId";
            /// <summary>
            /// 单据头-审核人
            /// </summary>
            public const string ORM_ApproverId_Id = "ApproverId_Id";
            /// <summary>
            /// 单据头-审核日期
            /// </summary>
            public const string KEY_FApproveDate = "FApproveDate";
            /// <summary>
            /// 单据头-审核日期
            /// </summary>
            public const string ORM_ApproveDate = "ApproveDate";
            /// <summary>
            /// 单据头-数据状态
            /// </summary>
            public const string KEY_FDocumentStatus = "FDocumentStatus";
            /// <summary>
            /// 单据头-数据状态
            /// </summary>
            public const string ORM_DocumentStatus = "DocumentStatus";
            /// <summary>
            /// 单据头-禁用人
            /// </summary>
            public const string KEY_FForbidderId = "FForbidderId";
            /// <summary>
            /// 单据头-禁用人
            /// </summary>
            public const string ORM_ForbidderId = "ForbidderId";
            /// <summary>
            /// 单据头-禁用人
            /// </summary>
            public const string ORM_ForbidderId_Id = "ForbidderId_Id";
            /// <summary>
            /// 单据头-禁用日期
            /// </summary>
            public const string KEY_FForbidDate = "FForbidDate";
            /// <summary>
            /// 单据头-禁用日期
            /// </summary>
            public const string ORM_ForbidDate = "ForbidDate";
            /// <summary>
            /// 单据头-禁用状态
            /// </summary>
            public const string KEY_FForbidStatus = "FForbidStatus";
            /// <summary>
            /// 单据头-禁用状态
            /// </summary>
            public const string ORM_ForbidStatus = "ForbidStatus";
            /// <summary>
            /// 单据头-基本数量(BasicQty)
            /// </summary>
            public const string KEY_FQty = "FQty";
            /// <summary>
            /// 单据头-基本数量(BasicQty)
            /// </summary>
            public const string ORM_Qty = "Qty";
            /// <summary>
            /// 单据头-基本数量
            /// </summary>
            public const string KEY_FBaseQty = "FBaseQty";
            /// <summary>
            /// 单据头-基本数量
            /// </summary>
            public const string ORM_BaseQty = "BaseQty";
            /// <summary>
            /// 单据头-基本单位
            /// </summary>
            public const string KEY_FBaseUnitId = "FBaseUnitId";
            /// <summary>
            /// 单据头-基本单位
            /// </summary>
            public const string ORM_BaseUnitId = "BaseUnitId";
            /// <summary>
            /// 单据头-基本单位
            /// </summary>
            public const string ORM_BaseUnitId_Id = "BaseUnitId_Id";
            /// <summary>
            /// 单据头-父项属性组合
            /// </summary>
            public const string KEY_FParentAuxPropId = "FParentAuxPropId";
            /// <summary>
            /// 单据头-父项属性组合
            /// </summary>
            public const string ORM_ParentAuxPropId = "ParentAuxPropId";
            /// <summary>
            /// 单据头-父项属性组合
            /// </summary>
            public const string ORM_ParentAuxPropId_Id = "ParentAuxPropId_Id";
            /// <summary>
            /// 单据头-有变更
            /// </summary>
            public const string KEY_FIsChange = "FIsChange";
            /// <summary>
            /// 单据头-有变更
            /// </summary>
            public const string ORM_IsChange = "IsChange";
        }
        /// <summary>
        /// 明细实体（TreeEntity）
        /// </summary>
        public static class CONST_FTreeEntity
        {
            /// <summary>
            /// 明细实体实体标识
            /// </summary>
            public const string ENTITY_FTreeEntity = "FTreeEntity";
            /// <summary>
            /// 明细实体ORM实体标识
            /// </summary>
            public const string ENTITY_ORM_TreeEntity = "TreeEntity";
            /// <summary>
            /// 明细实体数据库表
            /// </summary>
            public const string ENTITY_TABLE_T_ENG_BOMCHILD = "T_ENG_BOMCHILD";
            /// <summary>
            /// 明细实体-明细内码
            /// </summary>
            public const string KEY_FENTRYID = "FENTRYID";
            /// <summary>
            /// 明细实体-单据体-序号
            /// </summary>
            public const string KEY_FSEQ = "FSEQ";
            /// <summary>
            /// 明细实体-单据体-序号
            /// </summary>
            public const string ORM_SEQ = "SEQ";
            /// <summary>
            /// 明细实体-单据体-替代组
            /// </summary>
            public const string KEY_FReplaceGroup = "FReplaceGroup";
            /// <summary>
            /// 明细实体-单据体-替代组
            /// </summary>
            public const string ORM_ReplaceGroup = "ReplaceGroup";
            /// <summary>
            /// 明细实体-单据体-源单关联行
            /// </summary>
            public const string KEY_FEntryRowId = "FEntryRowId";
            /// <summary>
            /// 明细实体-单据体-源单关联行
            /// </summary>
            public const string ORM_EntryRowId = "EntryRowId";
            /// <summary>
            /// 明细实体-子项物料编码
            /// </summary>
            public const string KEY_FMATERIALIDCHILD = "FMATERIALIDCHILD";
            /// <summary>
            /// 明细实体-子项物料编码
            /// </summary>
            public const string ORM_MATERIALIDCHILD = "MATERIALIDCHILD";
            /// <summary>
            /// 明细实体-子项物料编码
            /// </summary>
            public const string ORM_MATERIALIDCHILD_Id = "MATERIALIDCHILD_Id";
            /// <summary>
            /// 明细实体-子项物料名称
            /// </summary>
            public const string KEY_FCHILDITEMNAME = "FCHILDITEMNAME";
            /// <summary>
            /// 明细实体-子项物料名称
            /// </summary>
            public const string ORM_CHILDITEMNAME = "CHILDITEMNAME";
            /// <summary>
            /// 明细实体-子项物料规格型号
            /// </summary>
            public const string KEY_FCHILDITEMMODEL = "FCHILDITEMMODEL";
            /// <summary>
            /// 明细实体-子项物料规格型号
            /// </summary>
            public const string ORM_CHILDITEMMODEL = "CHILDITEMMODEL";
            /// <summary>
            /// 明细实体-子项物料属性
            /// </summary>
            public const string KEY_FCHILDITEMPROPERTY = "FCHILDITEMPROPERTY";
            /// <summary>
            /// 明细实体-子项物料属性
            /// </summary>
            public const string ORM_CHILDITEMPROPERTY = "CHILDITEMPROPERTY";
            /// <summary>
            /// 明细实体-物料类型
            /// </summary>
            public const string KEY_FMATERIALTYPE = "FMATERIALTYPE";
            /// <summary>
            /// 明细实体-物料类型
            /// </summary>
            public const string ORM_MATERIALTYPE = "MATERIALTYPE";
            /// <summary>
            /// 明细实体-子项单位
            /// </summary>
            public const string KEY_FCHILDUNITID = "FCHILDUNITID";
            /// <summary>
            /// 明细实体-子项单位
            /// </summary>
            public const string ORM_CHILDUNITID = "CHILDUNITID";
            /// <summary>
            /// 明细实体-子项单位
            /// </summary>
            public const string ORM_CHILDUNITID_Id = "CHILDUNITID_Id";
            /// <summary>
            /// 明细实体-用量类型
            /// </summary>
            public const string KEY_FDOSAGETYPE = "FDOSAGETYPE";
            /// <summary>
            /// 明细实体-用量类型
            /// </summary>
            public const string ORM_DOSAGETYPE = "DOSAGETYPE";
            /// <summary>
            /// 明细实体-用量分子
            /// </summary>
            public const string KEY_FNUMERATOR = "FNUMERATOR";
            /// <summary>
            /// 明细实体-用量分子
            /// </summary>
            public const string ORM_NUMERATOR = "NUMERATOR";
            /// <summary>
            /// 明细实体-用量分母
            /// </summary>
            public const string KEY_FDENOMINATOR = "FDENOMINATOR";
            /// <summary>
            /// 明细实体-用量分母
            /// </summary>
            public const string ORM_DENOMINATOR = "DENOMINATOR";
            /// <summary>
            /// 明细实体-固定损耗
            /// </summary>
            public const string KEY_FFIXSCRAPQTY = "FFIXSCRAPQTY";
            /// <summary>
            /// 明细实体-固定损耗
            /// </summary>
            public const string ORM_FIXSCRAPQTY = "FIXSCRAPQTY";
            /// <summary>
            /// 明细实体-变动损耗%(ScrapRate)
            /// </summary>
            public const string KEY_FSCRAPRATE = "FSCRAPRATE";
            /// <summary>
            /// 明细实体-变动损耗%(ScrapRate)
            /// </summary>
            public const string ORM_FSCRAPRATE = "FSCRAPRATE";
            /// <summary>
            /// 明细实体-供应用组织
            /// </summary>
            public const string KEY_FCHILDSUPPLYORGID = "FCHILDSUPPLYORGID";
            /// <summary>
            /// 明细实体-供应用组织
            /// </summary>
            public const string ORM_FCHILDSUPPLYORGID = "CHILDSUPPLYORGID";
            /// <summary>
            /// 明细实体-子项用料清单
            /// </summary>
            public const string KEY_FBOMID = "FBOMID";
            /// <summary>
            /// 明细实体-子项用料清单
            /// </summary>
            public const string ORM_BOMID = "BOMID";
            /// <summary>
            /// 明细实体-子项用料清单
            /// </summary>
            public const string ORM_BOMID_Id = "BOMID_Id";
            /// <summary>
            /// 明细实体-备注
            /// </summary>
            public const string KEY_FMEMO = "FMEMO";
            /// <summary>
            /// 明细实体-备注
            /// </summary>
            public const string ORM_MEMO = "MEMO";
            /// <summary>
            /// 明细实体-子项基本单位
            /// </summary>
            public const string KEY_FChildBaseUnitID = "FChildBaseUnitID";
            /// <summary>
            /// 明细实体-子项基本单位
            /// </summary>
            public const string ORM_ChildBaseUnitID = "ChildBaseUnitID";
            /// <summary>
            /// 明细实体-子项基本单位
            /// </summary>
            public const string ORM_ChildBaseUnitID_Id = "ChildBaseUnitID_Id";
            /// <summary>
            /// 明细实体-基本分子
            /// </summary>
            public const string KEY_FBaseNumerator = "FBaseNumerator";
            /// <summary>
            /// 明细实体-基本分子
            /// </summary>
            public const string ORM_BaseNumerator = "BaseNumerator";
            /// <summary>
            /// 明细实体-基本数量
            /// </summary>
            public const string KEY_FBaseFixscrapQty = "FBaseFixscrapQty";
            /// <summary>
            /// 明细实体-基本数量
            /// </summary>
            public const string ORM_BaseFixscrapQty = "BaseFixscrapQty";
            /// <summary>
            /// 明细实体-基本分母
            /// </summary>
            public const string KEY_FBaseDenominator = "FBaseDenominator";
            /// <summary>
            /// 明细实体-基本分母
            /// </summary>
            public const string ORM_BaseDenominator = "BaseDenominator";
            /// <summary>
            /// 明细实体-超发控制方式
            /// </summary>
            public const string KEY_FOverControlMode = "FOverControlMode";
            /// <summary>
            /// 明细实体-超发控制方式
            /// </summary>
            public const string ORM_OverControlMode = "OverControlMode";
            /// <summary>
            /// 明细实体-仓库
            /// </summary>
            public const string KEY_FSTOCKID = "FSTOCKID";
            /// <summary>
            /// 明细实体-仓库
            /// </summary>
            public const string ORM_STOCKID = "STOCKID";
            /// <summary>
            /// 明细实体-仓库
            /// </summary>
            public const string ORM_STOCKID_Id = "STOCKID_Id";
            /// <summary>
            /// 明细实体-默认仓位
            /// </summary>
            public const string KEY_FSTOCKLOCID = "FSTOCKLOCID";
            /// <summary>
            /// 明细实体-默认仓位
            /// </summary>
            public const string ORM_STOCKLOCID = "STOCKLOCID";
            /// <summary>
            /// 明细实体-允许超发
            /// </summary>
            public const string KEY_FALLOWOVER = "FALLOWOVER";
            /// <summary>
            /// 明细实体-允许超发
            /// </summary>
            public const string ORM_ALLOWOVER = "ALLOWOVER";
            /// <summary>
            /// 明细实体-配置特征ID
            /// </summary>
            public const string KEY_FCfgFeatureEntryId = "FCfgFeatureEntryId";
            /// <summary>
            /// 明细实体-配置特征ID
            /// </summary>
            public const string ORM_CfgFeatureEntryId = "CfgFeatureEntryId";
            /// <summary>
            /// 明细实体-最小领料批量(MinIssueQty)
            /// </summary>
            public const string KEY_FMinIssueQty = "FMinIssueQty";
            /// <summary>
            /// 明细实体-最小领料批量(MinIssueQty)
            /// </summary>
            public const string ORM_MinIssueQty = "MinIssueQty";
            /// <summary>
            /// 明细实体-是否可选
            /// </summary>
            public const string KEY_FIsCanChoose = "FIsCanChoose";
            /// <summary>
            /// 明细实体-是否可选
            /// </summary>
            public const string ORM_IsCanChoose = "IsCanChoose";
            /// <summary>
            /// 明细实体-是否可编辑
            /// </summary>
            public const string KEY_FIsCanEdit = "FIsCanEdit";
            /// <summary>
            /// 明细实体-是否可编辑
            /// </summary>
            public const string ORM_IsCanEdit = "IsCanEdit";
            /// <summary>
            /// 明细实体-配置特征（视图层）
            /// </summary>
            public const string KEY_FCFGBOMENTRYID = "FCFGBOMENTRYID";
            /// <summary>
            /// 明细实体-配置BOM分录标识
            /// </summary>
            public const string ORM_CfgBomEntryId = "CfgBomEntryId";
            /// <summary>
            /// 明细实体-IsCanReplace
            /// </summary>
            public const string KEY_FIsCanReplace = "FIsCanReplace";
            /// <summary>
            /// 明细实体-IsCanReplace
            /// </summary>
            public const string ORM_IsCanReplace = "IsCanReplace";
            /// <summary>
            /// 明细实体-生效日期
            /// </summary>
            public const string KEY_FEFFECTDATE = "FEFFECTDATE";
            /// <summary>
            /// 明细实体-生效日期
            /// </summary>
            public const string ORM_EFFECTDATE = "EFFECTDATE";
            /// <summary>
            /// 明细实体-失效日期
            /// </summary>
            public const string KEY_FEXPIREDATE = "FEXPIREDATE";
            /// <summary>
            /// 明细实体-失效日期
            /// </summary>
            public const string ORM_EXPIREDATE = "EXPIREDATE";
            /// <summary>
            /// 明细实体-替代生效
            /// </summary>
            public const string KEY_FReplacePolicy = "FReplacePolicy";
            /// <summary>
            /// 明细实体-替代生效
            /// </summary>
            public const string ORM_ReplacePolicy = "ReplacePolicy";
            /// <summary>
            /// 明细实体-替代类型
            /// </summary>
            public const string KEY_FReplaceType = "FReplaceType";
            /// <summary>
            /// 明细实体-替代类型
            /// </summary>
            public const string ORM_ReplaceType = "ReplaceType";
            /// <summary>
            /// 明细实体-替代优先级
            /// </summary>
            public const string KEY_FReplacePriority = "FReplacePriority";
            /// <summary>
            /// 明细实体-替代优先级
            /// </summary>
            public const string ORM_ReplacePriority = "ReplacePriority";
            /// <summary>
            /// 明细实体-MRP优先级
            /// </summary>
            public const string KEY_FMRPPriority = "FMRPPriority";
            /// <summary>
            /// 明细实体-MRP优先级
            /// </summary>
            public const string ORM_MRPPriority = "MRPPriority";
            /// <summary>
            /// 明细实体-关键件
            /// </summary>
            public const string KEY_FIskeyItem = "FIskeyItem";
            /// <summary>
            /// 明细实体-关键件
            /// </summary>
            public const string ORM_IskeyItem = "IskeyItem";
            /// <summary>
            /// 明细实体-替代清单主体
            /// </summary>
            public const string KEY_FSubstitutionId = "FSubstitutionId";
            /// <summary>
            /// 明细实体-替代清单主体
            /// </summary>
            public const string ORM_SubstitutionId = "SubstitutionId";
            /// <summary>
            /// 明细实体-替代清单主体
            /// </summary>
            public const string ORM_SubstitutionId_Id = "SubstitutionId_Id";
            /// <summary>
            /// 明细实体-替代方案名称
            /// </summary>
            public const string KEY_FSubstitutionName = "FSubstitutionName";
            /// <summary>
            /// 明细实体-替代方案名称
            /// </summary>
            public const string ORM_FSubstitutionName = "FSubstitutionName";
            /// <summary>
            /// 明细实体-替代行ID
            /// </summary>
            public const string KEY_FSTEntryId = "FSTEntryId";
            /// <summary>
            /// 明细实体-替代行ID
            /// </summary>
            public const string ORM_STEntryId = "STEntryId";
            /// <summary>
            /// 明细实体-父行记录 
            /// </summary>
            public const string KEY_FParentRowId = "FParentRowId";
            /// <summary>
            /// 明细实体-父行记录 
            /// </summary>
            public const string ORM_ParentRowId = "ParentRowId";
            /// <summary>
            /// 明细实体-展开方式
            /// </summary>
            public const string KEY_FRowExpandType = "FRowExpandType";
            /// <summary>
            /// 明细实体-展开方式
            /// </summary>
            public const string ORM_RowExpandType = "RowExpandType";
            /// <summary>
            /// 明细实体-物料清单行ID
            /// </summary>
            public const string KEY_FRowId = "FRowId";
            /// <summary>
            /// 明细实体-物料清单行ID
            /// </summary>
            public const string ORM_RowId = "RowId";
            /// <summary>
            /// 明细实体-发料方式
            /// </summary>
            public const string KEY_FISSUETYPE = "FISSUETYPE";
            /// <summary>
            /// 明细实体-发料方式
            /// </summary>
            public const string ORM_ISSUETYPE = "ISSUETYPE";
            /// <summary>
            /// 明细实体-倒冲类型
            /// </summary>
            public const string KEY_FBACKFLUSHTYPE = "FBACKFLUSHTYPE";
            /// <summary>
            /// 明细实体-倒冲类型
            /// </summary>
            public const string ORM_BACKFLUSHTYPE = "BACKFLUSHTYPE";
            /// <summary>
            /// 明细实体-供料组织
            /// </summary>
            public const string KEY_FSUPPLYORG = "FSUPPLYORG";
            /// <summary>
            /// 明细实体-供料组织
            /// </summary>
            public const string ORM_SUPPLYORG = "SUPPLYORG";
            /// <summary>
            /// 明细实体-供料组织
            /// </summary>
            public const string ORM_SUPPLYORG_Id = "SUPPLYORG_Id";
            /// <summary>
            /// 明细实体-可领取损耗
            /// </summary>
            public const string KEY_FISGETSCRAP = "FISGETSCRAP";
            /// <summary>
            /// 明细实体-可领取损耗
            /// </summary>
            public const string ORM_FISGETSCRAP = "FISGETSCRAP";
            /// <summary>
            /// 明细实体-工序偏置时间(OffSetTime)
            /// </summary>
            public const string KEY_FOFFSETTIME = "FOFFSETTIME";
            /// <summary>
            /// 明细实体-工序偏置时间(OffSetTime)
            /// </summary>
            public const string ORM_OFFSETTIME = "OFFSETTIME";
            /// <summary>
            /// 明细实体-偏置单位
            /// </summary>
            public const string KEY_FTIMEUNIT = "FTIMEUNIT";
            /// <summary>
            /// 明细实体-偏置单位
            /// </summary>
            public const string ORM_FTIMEUNIT = "FTIMEUNIT";
            /// <summary>
            /// 明细实体-关键工序物料
            /// </summary>
            public const string KEY_FISKEYCOMPONENT = "FISKEYCOMPONENT";
            /// <summary>
            /// 明细实体-关键工序物料
            /// </summary>
            public const string ORM_ISKEYCOMPONENT = "ISKEYCOMPONENT";
            /// <summary>
            /// 明细实体-工序(OperationId)
            /// </summary>
            public const string KEY_FOPERID = "FOPERID";
            /// <summary>
            /// 明细实体-工序(OperationId)
            /// </summary>
            public const string ORM_OPERID = "OPERID";
            /// <summary>
            /// 明细实体-工序(ProcessId)
            /// </summary>
            public const string KEY_FPROCESSID = "FPROCESSID";
            /// <summary>
            /// 明细实体-工序(ProcessId)
            /// </summary>
            public const string ORM_PROCESSID = "PROCESSID";
            /// <summary>
            /// 明细实体-工序(ProcessId)
            /// </summary>
            public const string ORM_PROCESSID_Id = "PROCESSID_Id";
            /// <summary>
            /// 明细实体-位置号
            /// </summary>
            public const string KEY_FPOSITIONNO = "FPOSITIONNO";
            /// <summary>
            /// 明细实体-位置号
            /// </summary>
            public const string ORM_POSITIONNO = "POSITIONNO";
            /// <summary>
            /// 明细实体-货主类型
            /// </summary>
            public const string KEY_FOWNERTYPEID = "FOWNERTYPEID";
            /// <summary>
            /// 明细实体-货主类型
            /// </summary>
            public const string ORM_OWNERTYPEID = "OWNERTYPEID";
            /// <summary>
            /// 明细实体-货主
            /// </summary>
            public const string KEY_FOWNERID = "FOWNERID";
            /// <summary>
            /// 明细实体-货主
            /// </summary>
            public const string ORM_OWNERID = "OWNERID";
            /// <summary>
            /// 明细实体-货主
            /// </summary>
            public const string ORM_OWNERID_Id = "OWNERID_Id";
            /// <summary>
            /// 明细实体-工序能力组(AuxPropId)
            /// </summary>
            public const string KEY_FAuxPropId = "FAuxPropId";
            /// <summary>
            /// 明细实体-工序能力组(AuxPropId)
            /// </summary>
            public const string ORM_AuxPropId = "AuxPropId";
            /// <summary>
            /// 明细实体-拆卸比率
            /// </summary>
            public const string KEY_FDISASSMBLERATE = "FDISASSMBLERATE";
            /// <summary>
            /// 明细实体-拆卸比率
            /// </summary>
            public const string ORM_DISASSMBLERATE = "DISASSMBLERATE";
            /// <summary>
            /// 明细实体-重复定额
            /// </summary>
            public const string KEY_FQty2 = "FQty2";
            /// <summary>
            /// 明细实体-重复定额
            /// </summary>
            public const string ORM_Qty = "Qty";
            /// <summary>
            /// 明细实体-当前批次用量
            /// </summary>
            public const string KEY_FActualQty = "FActualQty";
            /// <summary>
            /// 明细实体-当前批次用量
            /// </summary>
            public const string ORM_ActualQty = "ActualQty";
            /// <summary>
            /// 明细实体-优先级
            /// </summary>
            public const string KEY_FOptQueue = "FOptQueue";
            /// <summary>
            /// 明细实体-优先级
            /// </summary>
            public const string ORM_OptQueue = "OptQueue";
            /// <summary>
            /// 明细实体-需求来源
            /// </summary>
            public const string KEY_FSupplyType = "FSupplyType";
            /// <summary>
            /// 明细实体-需求来源
            /// </summary>
            public const string ORM_SupplyType = "SupplyType";
            /// <summary>
            /// 明细实体-NetDemandRate
            /// </summary>
            public const string KEY_FNETDEMANDRATE = "FNETDEMANDRATE";
            /// <summary>
            /// 明细实体-NetDemandRate
            /// </summary>
            public const string ORM_NETDEMANDRATE = "NETDEMANDRATE";
            /// <summary>
            /// 明细实体-允许跳统计
            /// </summary>
            public const string KEY_FISSkip = "FISSkip";
            /// <summary>
            /// 明细实体-允许跳统计
            /// </summary>
            public const string ORM_ISSkip = "ISSkip";
            /// <summary>
            /// 明细实体-自动执行最小领料量
            /// </summary>
            public const string KEY_FISMinIssueQty = "FISMinIssueQty";
            /// <summary>
            /// 明细实体-自动执行最小领料量
            /// </summary>
            public const string ORM_ISMinIssueQty = "ISMinIssueQty";
        }
        /// <summary>
        /// BOM协作生产(EntryBOMCOBY)
        /// </summary>
        public static class CONST_FEntryBOMCOBY
        {
            /// <summary>
            /// BOM协作生产(EntryBOMCOBY)实体标识
            /// </summary>
            public const string ENTITY_FEntryBOMCOBY = "FEntryBOMCOBY";
            /// <summary>
            /// BOM协作生产(EntryBOMCOBY)ORM实体标识
            /// </summary>
            public const string ENTITY_ORM_EntryBOMCOBY = "EntryBOMCOBY";
            /// <summary>
            /// BOM协作生产(EntryBOMCOBY)数据库表
            /// </summary>
            public const string ENTITY_TABLE_T_ENG_BOMCOBY = "T_ENG_BOMCOBY";
            /// <summary>
            /// BOM协作生产(EntryBOMCOBY)-分录内码
            /// </summary>
            public const string KEY_FENTRYID = "FENTRYID";
            /// <summary>
            /// BOM协作生产(EntryBOMCOBY)-序号
            /// </summary>
            public const string KEY_FSEQ = "FSEQ";
            /// <summary>
            /// BOM协作生产(EntryBOMCOBY)-分派类型
            /// </summary>
            public const string KEY_FCOBYTYPE = "FCOBYTYPE";
            /// <summary>
            /// BOM协作生产(EntryBOMCOBY)-分派类型
            /// </summary>
            public const string ORM_COBYTYPE = "COBYTYPE";
            /// <summary>
            /// BOM协作生产(EntryBOMCOBY)-子项物料
            /// </summary>
            public const string KEY_FMATERIALIDCOBY = "FMATERIALIDCOBY";
            /// <summary>
            /// BOM协作生产(EntryBOMCOBY)-子项物料
            /// </summary>
            public const string ORM_MATERIALIDCOBY = "MATERIALIDCOBY";
            /// <summary>
            /// BOM协作生产(EntryBOMCOBY)-子项物料
            /// </summary>
            public const string ORM_MATERIALIDCOBY_Id = "MATERIALIDCOBY_Id";
            /// <summary>
            /// BOM协作生产(EntryBOMCOBY)-子项物料名称
            /// </summary>
            public const string KEY_FMATERIALNAMECOBY = "FMATERIALNAMECOBY";
            /// <summary>
            /// BOM协作生产(EntryBOMCOBY)-子项物料名称
            /// </summary>
            public const string ORM_FMATERIALNAMECOBY = "FMATERIALNAMECOBY";
            /// <summary>
            /// BOM协作生产(EntryBOMCOBY)-子项物料规格型号
            /// </summary>
            public const string KEY_FMATERIALMODELCOBY = "FMATERIALMODELCOBY";
            /// <summary>
            /// BOM协作生产(EntryBOMCOBY)-子项物料规格型号
            /// </summary>
            public const string ORM_FMATERIALMODELCOBY = "FMATERIALMODELCOBY";
            /// <summary>
            /// BOM协作生产(EntryBOMCOBY)-子项属性
            /// </summary>
            public const string KEY_FAuxPropIdCoby = "FAuxPropIdCoby";
            /// <summary>
            /// BOM协作生产(EntryBOMCOBY)-子项属性
            /// </summary>
            public const string ORM_AuxPropId = "AuxPropId";
            /// <summary>
            /// BOM协作生产(EntryBOMCOBY)-子项单位
            /// </summary>
            public const string KEY_FUNITIDCOBY = "FUNITIDCOBY";
            /// <summary>
            /// BOM协作生产(EntryBOMCOBY)-子项单位
            /// </summary>
            public const string ORM_UNITIDCOBY = "UNITIDCOBY";
            /// <summary>
            /// BOM协作生产(EntryBOMCOBY)-子项单位
            /// </summary>
            public const string ORM_UNITIDCOBY_Id = "UNITIDCOBY_Id";
            /// <summary>
            /// BOM协作生产(EntryBOMCOBY)-协作数量
            /// </summary>
            public const string KEY_FQTYCOBY = "FQTYCOBY";
            /// <summary>
            /// BOM协作生产(EntryBOMCOBY)-协作数量
            /// </summary>
            public const string ORM_QTYCOBY = "QTYCOBY";
            /// <summary>
            /// BOM协作生产(EntryBOMCOBY)-工价费率
            /// </summary>
            public const string KEY_FCOSTRATECOBY = "FCOSTRATECOBY";
            /// <summary>
            /// BOM协作生产(EntryBOMCOBY)-工价费率
            /// </summary>
            public const string ORM_COSTRATECOBY = "COSTRATECOBY";
            /// <summary>
            /// BOM协作生产(EntryBOMCOBY)-父项工序
            /// </summary>
            public const string KEY_FPPROCESSID = "FPPROCESSID";
            /// <summary>
            /// BOM协作生产(EntryBOMCOBY)-父项工序
            /// </summary>
            public const string ORM_PPROCESSID = "PPROCESSID";
            /// <summary>
            /// BOM协作生产(EntryBOMCOBY)-子项工序
            /// </summary>
            public const string KEY_FTASKIDCOBY = "FTASKIDCOBY";
            /// <summary>
            /// BOM协作生产(EntryBOMCOBY)-子项工序
            /// </summary>
            public const string ORM_TASKIDCOBY = "TASKIDCOBY";
            /// <summary>
            /// BOM协作生产(EntryBOMCOBY)-子项工序
            /// </summary>
            public const string ORM_TASKIDCOBY_Id = "TASKIDCOBY_Id";
            /// <summary>
            /// BOM协作生产(EntryBOMCOBY)-生效日期
            /// </summary>
            public const string KEY_FEFFECTDATECOBY = "FEFFECTDATECOBY";
            /// <summary>
            /// BOM协作生产(EntryBOMCOBY)-生效日期
            /// </summary>
            public const string ORM_EFFECTDATECOBY = "EFFECTDATECOBY";
            /// <summary>
            /// BOM协作生产(EntryBOMCOBY)-失效日期
            /// </summary>
            public const string KEY_FEXPIREDATECOBY = "FEXPIREDATECOBY";
            /// <summary>
            /// BOM协作生产(EntryBOMCOBY)-失效日期
            /// </summary>
            public const string ORM_EXPIREDATECOBY = "EXPIREDATECOBY";
            /// <summary>
            /// BOM协作生产(EntryBOMCOBY)-备注
            /// </summary>
            public const string KEY_FNOTECOBY = "FNOTECOBY";
            /// <summary>
            /// BOM协作生产(EntryBOMCOBY)-备注
            /// </summary>
            public const string ORM_NOTECOBY = "NOTECOBY";
            /// <summary>
            /// BOM协作生产(EntryBOMCOBY)-基本协作数量
            /// </summary>
            public const string KEY_FBaseQtyCoby = "FBaseQtyCoby";
            /// <summary>
            /// BOM协作生产(EntryBOMCOBY)-基本协作数量
            /// </summary>
            public const string ORM_BaseQtyCoby = "BaseQtyCoby";
            /// <summary>
            /// BOM协作生产(EntryBOMCOBY)-基本单位
            /// </summary>
            public const string KEY_FBaseUnitIdCoby = "FBaseUnitIdCoby";
            /// <summary>
            /// BOM协作生产(EntryBOMCOBY)-基本单位
            /// </summary>
            public const string ORM_BaseUnitIdCoby = "BaseUnitIdCoby";
            /// <summary>
            /// BOM协作生产(EntryBOMCOBY)-基本单位
            /// </summary>
            public const string ORM_BaseUnitIdCoby_Id = "BaseUnitIdCoby_Id";
        }
        /// <summary>
        /// FBOMCHILDLOTBASEDQTY
        /// </summary>
        public static class CONST_FBOMCHILDLOTBASEDQTY
        {
            /// <summary>
            /// FBOMCHILDLOTBASEDQTY实体标识
            /// </summary>
            public const string ENTITY_FBOMCHILDLOTBASEDQTY = "FBOMCHILDLOTBASEDQTY";
            /// <summary>
            /// FBOMCHILDLOTBASEDQTYORM实体标识
            /// </summary>
            public const string ENTITY_ORM_BOMCHILDLOTBASEDQTY = "BOMCHILDLOTBASEDQTY";
            /// <summary>
            /// FBOMCHILDLOTBASEDQTY数据库表
            /// </summary>
            public const string ENTITY_TABLE_T_ENG_BOMCHILDLOTBASEDQTY = "T_ENG_BOMCHILDLOTBASEDQTY";
            /// <summary>
            /// FBOMCHILDLOTBASEDQTY-分录内码
            /// </summary>
            public const string KEY_FDETAILID = "FDETAILID";
            /// <summary>
            /// FBOMCHILDLOTBASEDQTY-序号
            /// </summary>
            public const string KEY_FSeq = "FSeq";
            /// <summary>
            /// FBOMCHILDLOTBASEDQTY-子项物料编码
            /// </summary>
            public const string KEY_FMATERIALIDLOTBASED = "FMATERIALIDLOTBASED";
            /// <summary>
            /// FBOMCHILDLOTBASEDQTY-子项物料编码
            /// </summary>
            public const string ORM_MATERIALIDLOTBASED = "MATERIALIDLOTBASED";
            /// <summary>
            /// FBOMCHILDLOTBASEDQTY-子项物料编码
            /// </summary>
            public const string ORM_MATERIALIDLOTBASED_Id = "MATERIALIDLOTBASED_Id";
            /// <summary>
            /// FBOMCHILDLOTBASEDQTY-子项批量变化值名称
            /// </summary>
            public const string KEY_FCHILDITEMNAMELOT = "FCHILDITEMNAMELOT";
            /// <summary>
            /// FBOMCHILDLOTBASEDQTY-子项批量变化值名称
            /// </summary>
            public const string ORM_FCHILDITEMNAMELOT = "FCHILDITEMNAMELOT";
            /// <summary>
            /// FBOMCHILDLOTBASEDQTY-子项批量变化值
            /// </summary>
            public const string KEY_FCHILDITEMMODELLOT = "FCHILDITEMMODELLOT";
            /// <summary>
            /// FBOMCHILDLOTBASEDQTY-子项批量变化值
            /// </summary>
            public const string ORM_FCHILDITEMMODELLOT = "FCHILDITEMMODELLOT";
            /// <summary>
            /// FBOMCHILDLOTBASEDQTY-起始数量(StartQty)
            /// </summary>
            public const string KEY_FSTARTQTY = "FSTARTQTY";
            /// <summary>
            /// FBOMCHILDLOTBASEDQTY-起始数量(StartQty)
            /// </summary>
            public const string ORM_STARTQTY = "STARTQTY";
            /// <summary>
            /// FBOMCHILDLOTBASEDQTY-截至数量
            /// </summary>
            public const string KEY_FENDQTY = "FENDQTY";
            /// <summary>
            /// FBOMCHILDLOTBASEDQTY-截至数量
            /// </summary>
            public const string ORM_ENDQTY = "ENDQTY";
            /// <summary>
            /// FBOMCHILDLOTBASEDQTY-子项单位
            /// </summary>
            public const string KEY_FUNITIDLOT = "FUNITIDLOT";
            /// <summary>
            /// FBOMCHILDLOTBASEDQTY-子项单位
            /// </summary>
            public const string ORM_UNITIDLOT = "UNITIDLOT";
            /// <summary>
            /// FBOMCHILDLOTBASEDQTY-子项单位
            /// </summary>
            public const string ORM_UNITIDLOT_Id = "UNITIDLOT_Id";
            /// <summary>
            /// FBOMCHILDLOTBASEDQTY-固定损耗
            /// </summary>
            public const string KEY_FFIXSCRAPQTYLOT = "FFIXSCRAPQTYLOT";
            /// <summary>
            /// FBOMCHILDLOTBASEDQTY-固定损耗
            /// </summary>
            public const string ORM_FIXSCRAPQTYLOT = "FIXSCRAPQTYLOT";
            /// <summary>
            /// FBOMCHILDLOTBASEDQTY-变动损耗率
            /// </summary>
            public const string KEY_FSCRAPRATELOT = "FSCRAPRATELOT";
            /// <summary>
            /// FBOMCHILDLOTBASEDQTY-变动损耗率
            /// </summary>
            public const string ORM_SCRAPRATELOT = "SCRAPRATELOT";
            /// <summary>
            /// FBOMCHILDLOTBASEDQTY-用量分子
            /// </summary>
            public const string KEY_FNUMERATORLOT = "FNUMERATORLOT";
            /// <summary>
            /// FBOMCHILDLOTBASEDQTY-用量分子
            /// </summary>
            public const string ORM_NUMERATORLOT = "NUMERATORLOT";
            /// <summary>
            /// FBOMCHILDLOTBASEDQTY-用量分母
            /// </summary>
            public const string KEY_FDENOMINATORLOT = "FDENOMINATORLOT";
            /// <summary>
            /// FBOMCHILDLOTBASEDQTY-用量分母
            /// </summary>
            public const string ORM_DENOMINATORLOT = "DENOMINATORLOT";
            /// <summary>
            /// FBOMCHILDLOTBASEDQTY-备注
            /// </summary>
            public const string KEY_FNOTELOT = "FNOTELOT";
            /// <summary>
            /// FBOMCHILDLOTBASEDQTY-备注
            /// </summary>
            public const string ORM_NOTELOT = "NOTELOT";
            /// <summary>
            /// FBOMCHILDLOTBASEDQTY-基本用量分子
            /// </summary>
            public const string KEY_FBASENUMERATORLOT = "FBASENUMERATORLOT";
            /// <summary>
            /// FBOMCHILDLOTBASEDQTY-基本用量分子
            /// </summary>
            public const string ORM_BASENUMERATORLOT = "BASENUMERATORLOT";
            /// <summary>
            /// FBOMCHILDLOTBASEDQTY-基本起始数量
            /// </summary>
            public const string KEY_FBASESTARTQTY = "FBASESTARTQTY";
            /// <summary>
            /// FBOMCHILDLOTBASEDQTY-基本起始数量
            /// </summary>
            public const string ORM_BASESTARTQTY = "BASESTARTQTY";
            /// <summary>
            /// FBOMCHILDLOTBASEDQTY-基本截至数量
            /// </summary>
            public const string KEY_FBASEENDQTY = "FBASEENDQTY";
            /// <summary>
            /// FBOMCHILDLOTBASEDQTY-基本截至数量
            /// </summary>
            public const string ORM_BASEENDQTY = "BASEENDQTY";
            /// <summary>
            /// FBOMCHILDLOTBASEDQTY-基本固定损耗
            /// </summary>
            public const string KEY_FBASEFIXSCRAPQTYLOT = "FBASEFIXSCRAPQTYLOT";
            /// <summary>
            /// FBOMCHILDLOTBASEDQTY-基本固定损耗
            /// </summary>
            public const string ORM_BASEFIXSCRAPQTYLOT = "BASEFIXSCRAPQTYLOT";
            /// <summary>
            /// FBOMCHILDLOTBASEDQTY-基本子项单位
            /// </summary>
            public const string KEY_FBASEUNITIDLOT = "FBASEUNITIDLOT";
            /// <summary>
            /// FBOMCHILDLOTBASEDQTY-基本子项单位
            /// </summary>
            public const string ORM_BASEUNITIDLOT = "BASEUNITIDLOT";
            /// <summary>
            /// FBOMCHILDLOTBASEDQTY-基本子项单位
            /// </summary>
            public const string ORM_BASEUNITIDLOT_Id = "BASEUNITIDLOT_Id";
            /// <summary>
            /// FBOMCHILDLOTBASEDQTY-基本用量分母
            /// </summary>
            public const string KEY_FBASEDENOMINATORLOT = "FBASEDENOMINATORLOT";
            /// <summary>
            /// FBOMCHILDLOTBASEDQTY-基本用量分母
            /// </summary>
            public const string ORM_BASEDENOMINATORLOT = "BASEDENOMINATORLOT";
        }
        #endregion

        #region 单据编码菜单常量定义（菜单标识）
        /// <summary>
        /// 单据界面菜单标识
        /// </summary>
        public static class CONST_FMenuBill
        {
            /// <summary>
            /// 按钮-工具条
            /// </summary>
            public const string KEY_ToolBar = "ToolBar";
            /// <summary>
            /// 菜单-新增
            /// </summary>
            public const string KEY_tbNew = "tbNew";
            /// <summary>
            /// 菜单-关闭
            /// </summary>
            public const string KEY_tbClose = "tbClose";
            /// <summary>
            /// 菜单-操作
            /// </summary>
            public const string KEY_tbSplitSubmit = "tbSplitSubmit";
            /// <summary>
            /// 菜单-操作
            /// </summary>
            public const string KEY_tbSplitNew = "tbSplitNew";
            /// <summary>
            /// 菜单-操作
            /// </summary>
            public const string KEY_tbSplitBussinessOpt = "tbSplitBussinessOpt";
            /// <summary>
            /// 菜单-附件
            /// </summary>
            public const string KEY_tbAccessory = "tbAccessory";
            /// <summary>
            /// 菜单-操作
            /// </summary>
            public const string KEY_tbSplitSave = "tbSplitSave";
            /// <summary>
            /// 菜单-保存
            /// </summary>
            public const string KEY_tbSave = "tbSave";
            /// <summary>
            /// 菜单-暂存
            /// </summary>
            public const string KEY_tbSaveTemp = "tbSaveTemp";
            /// <summary>
            /// 菜单-操作
            /// </summary>
            public const string KEY_tbSplitApprove = "tbSplitApprove";
            /// <summary>
            /// 菜单-审核
            /// </summary>
            public const string KEY_tbApprove = "tbApprove";
            /// <summary>
            /// 菜单-反审核
            /// </summary>
            public const string KEY_tbReject = "tbReject";
            /// <summary>
            /// 菜单-操作
            /// </summary>
            public const string KEY_tbSplitPrevious = "tbSplitPrevious";
            /// <summary>
            /// 菜单-上一条
            /// </summary>
            public const string KEY_tbPrevious = "tbPrevious";
            /// <summary>
            /// 菜单-首页
            /// </summary>
            public const string KEY_tbFirst = "tbFirst";
            /// <summary>
            /// 菜单-操作
            /// </summary>
            public const string KEY_tbSplitNext = "tbSplitNext";
            /// <summary>
            /// 菜单-下一条
            /// </summary>
            public const string KEY_tbNext = "tbNext";
            /// <summary>
            /// 菜单-末页
            /// </summary>
            public const string KEY_tbLast = "tbLast";
            /// <summary>
            /// 菜单-复制
            /// </summary>
            public const string KEY_tbCopy = "tbCopy";
            /// <summary>
            /// 菜单-参数
            /// </summary>
            public const string KEY_tbPara = "tbPara";
            /// <summary>
            /// 菜单-返回列表
            /// </summary>
            public const string KEY_tbCallList = "tbCallList";
            /// <summary>
            /// 菜单-禁用
            /// </summary>
            public const string KEY_tbForbid = "tbForbid";
            /// <summary>
            /// 菜单-启用
            /// </summary>
            public const string KEY_tbEnable = "tbEnable";
            /// <summary>
            /// 菜单-操作
            /// </summary>
            public const string KEY_tbSplitRelaQuery = "tbSplitRelaQuery";
            /// <summary>
            /// 菜单-工作流图
            /// </summary>
            public const string KEY_tbWorkflowchart = "tbWorkflowchart";
            /// <summary>
            /// 菜单-撤销分派
            /// </summary>
            public const string KEY_tbCancelAssign = "tbCancelAssign";
            /// <summary>
            /// 菜单-生成下游
            /// </summary>
            public const string KEY_tbSubmit = "tbSubmit";
            /// <summary>
            /// 菜单-分配查询
            /// </summary>
            public const string KEY_tbAllocateInquire = "tbAllocateInquire";
            /// <summary>
            /// 菜单-分配
            /// </summary>
            public const string KEY_tbAllocate = "tbAllocate";
            /// <summary>
            /// 菜单-取消分配
            /// </summary>
            public const string KEY_tbCancelAllocate = "tbCancelAllocate";
            /// <summary>
            /// 菜单-占用库存BOM
            /// </summary>
            public const string KEY_tbBtnUseBOM = "tbBtnUseBOM";
            /// <summary>
            /// 菜单-释放库存BOM
            /// </summary>
            public const string KEY_tbUnUseBom = "tbUnUseBom";
            /// <summary>
            /// 菜单-取消BOM替代
            /// </summary>
            public const string KEY_tbBtnUnUse = "tbBtnUnUse";
            /// <summary>
            /// 菜单-操作
            /// </summary>
            public const string KEY_tbSplitUseBOM = "tbSplitUseBOM";
            /// <summary>
            /// 菜单-操作
            /// </summary>
            public const string KEY_tbSplitPrint = "tbSplitPrint";
            /// <summary>
            /// 菜单-打印
            /// </summary>
            public const string KEY_tbPrint = "tbPrint";
            /// <summary>
            /// 菜单-预览
            /// </summary>
            public const string KEY_tbPreview = "tbPreview";
            /// <summary>
            /// 菜单-[套打设置]
            /// </summary>
            public const string KEY_tbNoteTemplateSetting = "tbNoteTemplateSetting";
            /// <summary>
            /// 菜单-[BOM同步变更]
            /// </summary>
            public const string KEY_tbBomSynUpdate = "tbBomSynUpdate";
        }
        #endregion

        #region 单据编码菜单常量定义（列表标识）
        /// <summary>
        /// 单据列表菜单菜单标识
        /// </summary>
        public static class CONST_FMenuList
        {
            /// <summary>
            /// 按钮-工具条
            /// </summary>
            public const string KEY_ToolBar = "ToolBar";
            /// <summary>
            /// 菜单-新增
            /// </summary>
            public const string KEY_tbNew = "tbNew";
            /// <summary>
            /// 菜单-查看
            /// </summary>
            public const string KEY_tbView = "tbView";
            /// <summary>
            /// 菜单-删除
            /// </summary>
            public const string KEY_tbDelete = "tbDelete";
            /// <summary>
            /// 菜单-过滤
            /// </summary>
            public const string KEY_tbFilter = "tbFilter";
            /// <summary>
            /// 菜单-返回
            /// </summary>
            public const string KEY_tbReturn = "tbReturn";
            /// <summary>
            /// 菜单-刷新
            /// </summary>
            public const string KEY_tbRefresh = "tbRefresh";
            /// <summary>
            /// 菜单-关闭
            /// </summary>
            public const string KEY_tbClose = "tbClose";
            /// <summary>
            /// 菜单-操作
            /// </summary>
            public const string KEY_tbSplitSubmit = "tbSplitSubmit";
            /// <summary>
            /// 菜单-操作
            /// </summary>
            public const string KEY_tbSplitNew = "tbSplitNew";
            /// <summary>
            /// 菜单-附件
            /// </summary>
            public const string KEY_tbAccessory = "tbAccessory";
            /// <summary>
            /// 菜单-操作
            /// </summary>
            public const string KEY_tbSplitApprove = "tbSplitApprove";
            /// <summary>
            /// 菜单-审核
            /// </summary>
            public const string KEY_tbApprove = "tbApprove";
            /// <summary>
            /// 菜单-撤销
            /// </summary>
            public const string KEY_tbReject = "tbReject";
            /// <summary>
            /// 菜单-操作
            /// </summary>
            public const string KEY_tbSplitPrint = "tbSplitPrint";
            /// <summary>
            /// 菜单-打印
            /// </summary>
            public const string KEY_tbPrint = "tbPrint";
            /// <summary>
            /// 菜单-预览
            /// </summary>
            public const string KEY_tbPreview = "tbPreview";
            /// <summary>
            /// 菜单-输入/输出
            /// </summary>
            public const string KEY_tbInputAndOutPut = "tbInputAndOutPut";
            /// <summary>
            /// 菜单-列表输出
            /// </summary>
            public const string KEY_tbOutputList = "tbOutputList";
            /// <summary>
            /// 菜单-批量打印
            /// </summary>
            public const string KEY_tbExportBillList = "tbExportBillList";
            /// <summary>
            /// 菜单-复制
            /// </summary>
            public const string KEY_tbCopy = "tbCopy";
            /// <summary>
            /// 菜单-参数
            /// </summary>
            public const string KEY_tbPara = "tbPara";
            /// <summary>
            /// 菜单-操作
            /// </summary>
            public const string KEY_tbSplitInput = "tbSplitInput";
            /// <summary>
            /// 菜单-操作
            /// </summary>
            public const string KEY_tbSplitBussinessOpt = "tbSplitBussinessOpt";
            /// <summary>
            /// 菜单-禁用
            /// </summary>
            public const string KEY_tbForbid = "tbForbid";
            /// <summary>
            /// 菜单-启用
            /// </summary>
            public const string KEY_tbEnabe = "tbEnabe";
            /// <summary>
            /// 菜单-批量编辑
            /// </summary>
            public const string KEY_tbBulkEdit = "tbBulkEdit";
            /// <summary>
            /// 菜单-导入/导出
            /// </summary>
            public const string KEY_tbInput = "tbInput";
            /// <summary>
            /// 菜单-导入模板生成
            /// </summary>
            public const string KEY_tbImportTemplate = "tbImportTemplate";
            /// <summary>
            /// 菜单-SplitButton
            /// </summary>
            public const string KEY_tbSplitButton = "tbSplitButton";
            /// <summary>
            /// 菜单-工作流状态
            /// </summary>
            public const string KEY_tbWorkflowchart = "tbWorkflowchart";
            /// <summary>
            /// 菜单-生成下游单据
            /// </summary>
            public const string KEY_tbSubmit = "tbSubmit";
            /// <summary>
            /// 菜单-撤销分派
            /// </summary>
            public const string KEY_tbCancelAssign = "tbCancelAssign";
            /// <summary>
            /// 菜单-列表导出
            /// </summary>
            public const string KEY_tbExportData = "tbExportData";
            /// <summary>
            /// 菜单-分配
            /// </summary>
            public const string KEY_tbAllocate = "tbAllocate";
            /// <summary>
            /// 菜单-取消分配
            /// </summary>
            public const string KEY_tbCancelAllocate = "tbCancelAllocate";
            /// <summary>
            /// 菜单-分配查询
            /// </summary>
            public const string KEY_tbAllocateInquire = "tbAllocateInquire";
            /// <summary>
            /// 菜单-操作
            /// </summary>
            public const string KEY_tbSplitUseBOM = "tbSplitUseBOM";
            /// <summary>
            /// 菜单-占用库存BOM
            /// </summary>
            public const string KEY_tbBtnUseBOM = "tbBtnUseBOM";
            /// <summary>
            /// 菜单-取消BOM替代
            /// </summary>
            public const string KEY_tbBtnUnUse = "tbBtnUnUse";
            /// <summary>
            /// 菜单-批量打印
            /// </summary>
            public const string KEY_tbPrintAll = "tbPrintAll";
            /// <summary>
            /// 菜单-打印选中
            /// </summary>
            public const string KEY_tbPrintSelected = "tbPrintSelected";
            /// <summary>
            /// 菜单-批量预览
            /// </summary>
            public const string KEY_tbPreviewAll = "tbPreviewAll";
            /// <summary>
            /// 菜单-预览选中
            /// </summary>
            public const string KEY_tbPriviewSelected = "tbPriviewSelected";
            /// <summary>
            /// 菜单-按钮
            /// </summary>
            public const string KEY_tbButton = "tbButton";
            /// <summary>
            /// 菜单-[BOM结构图]
            /// </summary>
            public const string KEY_tbBomTree = "tbBomTree";
            /// <summary>
            /// 菜单-[BOM构建器]
            /// </summary>
            public const string KEY_tbBomConfig = "tbBomConfig";
            /// <summary>
            /// 菜单-[BOM同步变更列表]
            /// </summary>
            public const string KEY_tbBomSynUpdateList = "tbBomSynUpdateList";
        }
        #endregion

        #region 单据编码菜单常量定义（分录标识）
        /// <summary>
        /// 子菜单
        /// </summary>
        public static class CONST_FMenu_FTreeEntity
        {
            /// <summary>
            /// 按钮-工具条
            /// </summary>
            public const string KEY_FEntityToolBar = "FEntityToolBar";
            /// <summary>
            /// 菜单-新增分录
            /// </summary>
            public const string KEY_tbNewEntry = "tbNewEntry";
            /// <summary>
            /// 菜单-插入分录
            /// </summary>
            public const string KEY_tbInsertEntryRow = "tbInsertEntryRow";
            /// <summary>
            /// 菜单-删除分录
            /// </summary>
            public const string KEY_tbDeleteEntry = "tbDeleteEntry";
            /// <summary>
            /// 菜单-复制分录
            /// </summary>
            public const string KEY_tbCopyEntryRow = "tbCopyEntryRow";
            /// <summary>
            /// 菜单-上移
            /// </summary>
            public const string KEY_tbMoveUp = "tbMoveUp";
            /// <summary>
            /// 菜单-下移
            /// </summary>
            public const string KEY_tbMoveDown = "tbMoveDown";
            /// <summary>
            /// 菜单-[设为替代]
            /// </summary>
            public const string KEY_tbSetupRep = "tbSetupRep";
            /// <summary>
            /// 菜单-[取消替代]
            /// </summary>
            public const string KEY_tbRemoveRep = "tbRemoveRep";
            /// <summary>
            /// 菜单-[更换物料]
            /// </summary>
            public const string KEY_tbPstChange = "tbPstChange";
        }
        /// <summary>
        /// 子菜单
        /// </summary>
        public static class CONST_FMenu_FEntryBOMCOBY
        {
            /// <summary>
            /// 按钮-工具条
            /// </summary>
            public const string KEY_ToolBar_1 = "ToolBar_1";
            /// <summary>
            /// 菜单-增加行
            /// </summary>
            public const string KEY_tbBtnNewEntry = "tbBtnNewEntry";
            /// <summary>
            /// 菜单-插入行
            /// </summary>
            public const string KEY_tbBtnInsertEntry = "tbBtnInsertEntry";
            /// <summary>
            /// 菜单-删除行
            /// </summary>
            public const string KEY_tbBtnDeleteEntry = "tbBtnDeleteEntry";
            /// <summary>
            /// 菜单-复制行
            /// </summary>
            public const string KEY_tbBtnCopyEntry = "tbBtnCopyEntry";
        }
        /// <summary>
        /// 子菜单
        /// </summary>
        public static class CONST_FMenu_FBOMCHILDLOTBASEDQTY
        {
            /// <summary>
            /// 按钮-工具条
            /// </summary>
            public const string KEY_ToolBar_1 = "ToolBar_1";
            /// <summary>
            /// 菜单-删除当前行
            /// </summary>
            public const string KEY_tbBtnDelRow = "tbBtnDelRow";
            /// <summary>
            /// 菜单-复制当前行
            /// </summary>
            public const string KEY_tbBtnCopyRow = "tbBtnCopyRow";
            /// <summary>
            /// 菜单-上移
            /// </summary>
            public const string KEY_tbMoveUp = "tbMoveUp";
            /// <summary>
            /// 菜单-下移
            /// </summary>
            public const string KEY_tbMoveDown = "tbMoveDown";
        }
        #endregion

        #region 单据编码控件常量定义（Tab定义）
        /// <summary>
        /// bos_billcontrol业务控件定义
        /// </summary>
        public static class CONST_FControl
        {

            /// <summary>
            /// FormId
            /// </summary>
            public const string KEY__Bill = "_Bill";
            /// <summary>
            /// 单据头标识-tabControl
            /// </summary>
            public const string KEY_FTabHead = "FTabHead";
            /// <summary>
            /// 单据头标识-tabPageExt
            /// </summary>
            public const string KEY_FTabHeadGeneral = "FTabHeadGeneral";
            /// <summary>
            /// 单据头标识-tabPageExt
            /// </summary>
            public const string KEY_FTabHeadOther = "FTabHeadOther";
            /// <summary>
            /// 单据头标识-background
            /// </summary>
            public const string KEY_FPanel = "FPanel";
            /// <summary>
            /// 单据头标识-background
            /// </summary>
            public const string KEY_FPanel1 = "FPanel1";
            /// <summary>
            /// 视图层标识-tabControl
            /// </summary>
            public const string KEY_FTabEntry = "FTabEntry";
            /// <summary>
            /// 视图层标识-tabPageExt
            /// </summary>
            public const string KEY_FTabEntryGeneral = "FTabEntryGeneral";
            /// <summary>
            /// 其他属性-基本信息
            /// </summary>
            public const string KEY_FTabHead_P = "FTabHead_P";
            /// <summary>
            /// 其他属性-明细信息
            /// </summary>
            public const string KEY_FTabEntry_P = "FTabEntry_P";
            /// <summary>
            /// 其他属性-协作信息
            /// </summary>
            public const string KEY_FTabEntry_P1 = "FTabEntry_P1";
            /// <summary>
            /// 其他属性-其他信息
            /// </summary>
            public const string KEY_FTabEntry_P2 = "FTabEntry_P2";
            /// <summary>
            /// 单据头表头-供料组(SUPPLYTITLE)
            /// </summary>
            public const string KEY_FSUPPLYTITLE = "FSUPPLYTITLE";
            /// <summary>
            /// 单据头表头-替代组(REPLACETITLE)
            /// </summary>
            public const string KEY_FREPLACETITLE = "FREPLACETITLE";
            /// <summary>
            /// 单据头表头-子项物料信息(ISSUETYPETITLE11)
            /// </summary>
            public const string KEY_FISSUETYPETITLE11 = "FISSUETYPETITLE11";
            /// <summary>
            /// 单据头表头-时间偏置(OFFSETTITLE1)
            /// </summary>
            public const string KEY_FOFFSETTITLE1 = "FOFFSETTITLE1";
            /// <summary>
            /// 单据头表头-辅助属性(AUXPROPTITLE2)
            /// </summary>
            public const string KEY_FAUXPROPTITLE2 = "FAUXPROPTITLE2";
            /// <summary>
            /// 单据头表头-数量控制(OFFSETTITLE11)
            /// </summary>
            public const string KEY_FOFFSETTITLE11 = "FOFFSETTITLE11";
            /// <summary>
            /// 单据头表头-关联操作标准(OFFSETTITLE12)
            /// </summary>
            public const string KEY_FOFFSETTITLE12 = "FOFFSETTITLE12";
            /// <summary>
            /// 单据头表头-辅助属性(AUXPROPTITLE1)
            /// </summary>
            public const string KEY_FAUXPROPTITLE1 = "FAUXPROPTITLE1";
            /// <summary>
            /// 单据头表头-Toolbar(Toolbar1)
            /// </summary>
            public const string KEY_Toolbar1 = "Toolbar1";
            /// <summary>
            /// 单据头表头-Toolbar(Toolbar11)
            /// </summary>
            public const string KEY_Toolbar11 = "Toolbar11";
            /// <summary>
            /// 单据头表头-background
            /// </summary>
            public const string KEY_FPanel2 = "FPanel2";
            /// <summary>
            /// 单据头表头-SpliteContainer(FSpliteContainer)
            /// </summary>
            public const string KEY_FSpliteContainer = "FSpliteContainer";
            /// <summary>
            /// 单据头表头-ButtonEdit(FConfiguration)
            /// </summary>
            public const string KEY_FConfiguration = "FConfiguration";
        }
        #endregion
    }
    #endregion
    #endregion
}
