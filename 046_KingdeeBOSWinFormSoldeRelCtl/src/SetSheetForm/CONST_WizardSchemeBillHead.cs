namespace Kingdee.BOS.WinForm.SoldeRelCtl.SetSheetForm
{
    /// <summary>
    /// 报表方案
    /// </summary>
    public static class CONST_WizardSchemeBillHead
    {
        /// <summary>
        /// 报表方案->表单标识
        /// </summary>
        public const string ENTITY_FBillHead = "FBillHead";
        /// <summary>
        /// 报表方案->表单ORM
        /// </summary>
        public const string ENTITY_ORM_CR_WizardScheme = "CR_WizardScheme";
        /// <summary>
        /// 报表方案->数据库对应表
        /// </summary>
        public const string ENTITY_TABLE_T_CR_WizardScheme = "T_CR_WizardScheme";

        #region 字段ORM

        /// <summary>
        /// 报表方案->内码
        /// </summary>
        public const string KEY_FID = "FID";
        /// <summary>
        /// 报表方案->编码
        /// </summary>
        public const string KEY_FNumber = "FNumber";
        /// <summary>
        /// 报表方案->编码
        /// </summary>
        public const string ORM_Number = "Number";
        /// <summary>
        /// 报表方案->名称
        /// </summary>
        public const string KEY_FName = "FName";
        /// <summary>
        /// 报表方案->名称
        /// </summary>
        public const string ORM_Name = "Name";
        /// <summary>
        /// 报表方案->报表类型
        /// </summary>
        public const string KEY_FRptType = "FRptType";
        /// <summary>
        /// 报表方案->报表类型
        /// </summary>
        public const string ORM_RptType = "RptType";
        /// <summary>
        /// 报表方案->报表子类型
        /// </summary>
        public const string KEY_FStypeType = "FStypeType";
        /// <summary>
        /// 报表方案->报表子类型
        /// </summary>
        public const string ORM_StypeType = "StypeType";
        /// <summary>
        /// 报表方案->取数方向
        /// </summary>
        public const string KEY_FFillDirection = "FFillDirection";
        /// <summary>
        /// 报表方案->FillDirection
        /// </summary>
        public const string ORM_FillDirection = "FillDirection";
        /// <summary>
        /// 报表方案->是否按科目缩进
        /// </summary>
        public const string KEY_FIsAutoIndent = "FIsAutoIndent";
        /// <summary>
        /// 报表方案->是否按科目缩进
        /// </summary>
        public const string ORM_IsAutoIndent = "IsAutoIndent";
        /// <summary>
        /// 报表方案->是否报表项目
        /// </summary>
        public const string KEY_FIsRptItem = "FIsRptItem";
        /// <summary>
        /// 报表方案->是否报表项目
        /// </summary>
        public const string ORM_IsRptItem = "IsRptItem";
        /// <summary>
        /// 报表方案->是否使用项目数据类型
        /// </summary>
        public const string KEY_FIsItemDataType = "FIsItemDataType";
        /// <summary>
        /// 报表方案->是否使用项目数据类型
        /// </summary>
        public const string ORM_IsItemDataType = "IsItemDataType";
        /// <summary>
        /// 报表方案->使用报表固有取数公式
        /// </summary>
        public const string KEY_FIsItemFormula = "FIsItemFormula";
        /// <summary>
        /// 报表方案->使用报表固有取数公式
        /// </summary>
        public const string ORM_IsItemFormula = "IsItemFormula";
        /// <summary>
        /// 报表方案->取数公式
        /// </summary>
        public const string KEY_FIsAccessFormula = "FIsAccessFormula";
        /// <summary>
        /// 报表方案->取数公式
        /// </summary>
        public const string ORM_IsAccessFormula = "IsAccessFormula";
        /// <summary>
        /// 报表方案->禁用状态
        /// </summary>
        public const string KEY_FForbidStatus = "FForbidStatus";
        /// <summary>
        /// 报表方案->禁用状态
        /// </summary>
        public const string ORM_ForbidStatus = "ForbidStatus";
        /// <summary>
        /// 报表方案->是单体方案
        /// </summary>
        public const string KEY_FIsSingle = "FIsSingle";
        /// <summary>
        /// 报表方案->是单体方案
        /// </summary>
        public const string ORM_IsSingle = "IsSingle";
        /// <summary>
        /// 报表方案->是汇总方案
        /// </summary>
        public const string KEY_FIsSummary = "FIsSummary";
        /// <summary>
        /// 报表方案->是汇总方案
        /// </summary>
        public const string ORM_IsSummary = "IsSummary";
        /// <summary>
        /// 报表方案->是调整方案
        /// </summary>
        public const string KEY_FIsAdjust = "FIsAdjust";
        /// <summary>
        /// 报表方案->是调整方案
        /// </summary>
        public const string ORM_IsAdjust = "IsAdjust";
        /// <summary>
        /// 报表方案->是抵消方案
        /// </summary>
        public const string KEY_FIsElimination = "FIsElimination";
        /// <summary>
        /// 报表方案->是抵消方案
        /// </summary>
        public const string ORM_IsElimination = "IsElimination";
        /// <summary>
        /// 报表方案->是合并方案
        /// </summary>
        public const string KEY_FIsConsolidate = "FIsConsolidate";
        /// <summary>
        /// 报表方案->是合并方案
        /// </summary>
        public const string ORM_IsConsolidate = "IsConsolidate";
        /// <summary>
        /// 报表方案->FFillBy
        /// </summary>
        public const string KEY_FFillBy = "FFillBy";
        /// <summary>
        /// 报表方案->FFillBy
        /// </summary>
        public const string ORM_FillBy = "FillBy";
        /// <summary>
        /// 报表方案->第一列是科目
        /// </summary>
        public const string ORM_ISFIRSTCOLUM = "ISFIRSTCOLUMN";

        /// <summary>
        /// 报表方案->科目取数公式
        /// </summary>
        public const string KEY_FAccessFormula = "FAccessFormula";
        /// <summary>
        /// 报表方案->科目取数公式
        /// </summary>
        public const string ORM_AccessFormula = "AccessFormula";
        /// <summary>
        /// 报表方案->账簿
        /// </summary>
        public const string KEY_FAcctBookId = "FAcctBookId";
        /// <summary>
        /// 报表方案->账簿
        /// </summary>
        public const string ORM_AcctBookId = "AcctBookId";
        /// <summary>
        /// 报表方案->账簿->基础资料属性
        /// </summary>
        public const string ORM_AcctBookId_Id = "AcctBookId_Id";
        /// <summary>
        /// 报表方案->币别
        /// </summary>
        public const string KEY_FCurrencyId = "FCurrencyId";
        /// <summary>
        /// 报表方案->币别
        /// </summary>
        public const string ORM_CurrencyId = "CurrencyId";
        /// <summary>
        /// 报表方案->会计主体
        /// </summary>
        public const string KEY_FAcctOrgId = "FAcctOrgId";
        /// <summary>
        /// 报表方案->会计主体
        /// </summary>
        public const string ORM_AcctOrgId = "AcctOrgId";
        /// <summary>
        /// 报表方案->会计主体->基础资料属性
        /// </summary>
        public const string ORM_AcctOrgId_Id = "AcctOrgId_Id";
        /// <summary>
        /// 报表方案->会计期间
        /// </summary>
        public const string KEY_FCycle = "FCycle";
        /// <summary>
        /// 报表方案->会计期间
        /// </summary>
        public const string ORM_Cycle = "Cycle";
        /// <summary>
        /// 报表方案->金额单位
        /// </summary>
        public const string KEY_FCurrencyUnitId = "FCurrencyUnitId";
        /// <summary>
        /// 报表方案->金额单位
        /// </summary>
        public const string ORM_CurrencyUnitId = "CurrencyUnitId";
        /// <summary>
        /// 报表方案->金额单位->基础资料属性
        /// </summary>
        public const string ORM_CurrencyUnitId_Id = "CurrencyUnitId_Id";
        /// <summary>
        /// 报表方案->汇总选项
        /// </summary>
        public const string KEY_FAdjustOption = "FAdjustOption";
        /// <summary>
        /// 报表方案->汇总选项
        /// </summary>
        public const string ORM_AdjustOption = "AdjustOption";
        /// <summary>
        /// 报表方案->创建人
        /// </summary>
        public const string KEY_FCreatorId = "FCreatorId";
        /// <summary>
        /// 报表方案->创建人
        /// </summary>
        public const string ORM_CreatorId = "CreatorId";
        /// <summary>
        /// 报表方案->创建人->基础资料属性
        /// </summary>
        public const string ORM_CreatorId_Id = "CreatorId_Id";
        /// <summary>
        /// 报表方案->创建日期
        /// </summary>
        public const string KEY_FCreateDate = "FCreateDate";
        /// <summary>
        /// 报表方案->创建日期
        /// </summary>
        public const string ORM_CreateDate = "CreateDate";
        /// <summary>
        /// 报表方案->修改人
        /// </summary>
        public const string KEY_FModifierId = "FModifierId";
        /// <summary>
        /// 报表方案->修改人
        /// </summary>
        public const string ORM_ModifierId = "ModifierId";
        /// <summary>
        /// 报表方案->修改人->基础资料属性
        /// </summary>
        public const string ORM_ModifierId_Id = "ModifierId_Id";
        /// <summary>
        /// 报表方案->修改日期
        /// </summary>
        public const string KEY_FModifyDate = "FModifyDate";
        /// <summary>
        /// 报表方案->FModifyDate
        /// </summary>
        public const string ORM_FModifyDate = "FModifyDate";
        /// <summary>
        /// 报表方案->审核人
        /// </summary>
        public const string KEY_FAuditorID = "FAuditorID";
        /// <summary>
        /// 报表方案->审核人
        /// </summary>
        public const string ORM_AuditorID = "AuditorID";
        /// <summary>
        /// 报表方案->审核人->基础资料属性
        /// </summary>
        public const string ORM_AuditorID_Id = "AuditorID_Id";
        /// <summary>
        /// 报表方案->审核日期
        /// </summary>
        public const string KEY_FAuditDate = "FAuditDate";
        /// <summary>
        /// 报表方案->审核日期
        /// </summary>
        public const string ORM_AuditDate = "AuditDate";
        /// <summary>
        /// 报表方案->数据状态
        /// </summary>
        public const string KEY_FDocumentStatus = "FDocumentStatus";
        /// <summary>
        /// 报表方案->数据状态
        /// </summary>
        public const string ORM_DocumentStatus = "DocumentStatus";
        /// <summary>
        /// 报表方案->备注
        /// </summary>
        public const string KEY_FDescription = "FDescription";
        /// <summary>
        /// 报表方案->备注
        /// </summary>
        public const string ORM_Description = "Description";
        /// <summary>
        /// 报表方案->禁用人
        /// </summary>
        public const string KEY_FForbidderId = "FForbidderId";
        /// <summary>
        /// 报表方案->禁用人
        /// </summary>
        public const string ORM_ForbidderId = "ForbidderId";
        /// <summary>
        /// 报表方案->禁用人->基础资料属性
        /// </summary>
        public const string ORM_ForbidderId_Id = "ForbidderId_Id";
        /// <summary>
        /// 报表方案->禁用日期
        /// </summary>
        public const string KEY_FForbidDate = "FForbidDate";
        /// <summary>
        /// 报表方案->禁用日期
        /// </summary>
        public const string ORM_ForbidDate = "ForbidDate";
        #endregion
    }
}
