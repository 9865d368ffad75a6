namespace Kingdee.BOS.WinForm.SoldeRelCtl.SetSheetForm
{
    /// <summary>
    /// 科目数据
    /// </summary>
    public static class CONST_WizardSchemeItemDataTypeEntity
    {
        /// <summary>
        /// 科目数据->实体标识
        /// </summary>
        public const string ENTITY_FItemDataTypeEntity = "FItemDataTypeEntity";
        /// <summary>
        /// 科目数据->表单ORM
        /// </summary>
        public const string ENTITY_ORM_CR_WizardItemDataType = "CR_WizardItemDataType";
        /// <summary>
        /// 科目数据->数据库对应表
        /// </summary>
        public const string ENTITY_TABLE_T_CR_WizardItemDataType = "T_CR_WizardItemDataType";

        #region 字段ORM

        /// <summary>
        /// 科目数据->内码
        /// </summary>
        public const string KEY_FEntryID = "FEntryID";
        /// <summary>
        /// 科目数据->行号
        /// </summary>
        public const string KEY_FSeq = "FSeq";
        /// <summary>
        /// 科目数据->科目项目名称
        /// </summary>
        public const string KEY_FItemDataTypeId = "FItemDataTypeId";
        /// <summary>
        /// 科目数据->科目项目名称
        /// </summary>
        public const string ORM_ItemDataTypeId = "ItemDataTypeId";
        /// <summary>
        /// 科目数据->科目项目名称.基础资料属性
        /// </summary>
        public const string ORM_ItemDataTypeId_Id = "ItemDataTypeId_Id";
        /// <summary>
        /// 科目数据->明细科目项目名称
        /// </summary>
        public const string KEY_FItemDataTypeName = "FItemDataTypeName";
        /// <summary>
        /// 科目数据->明细科目项目名称
        /// </summary>
        public const string ORM_ItemDataTypeName = "ItemDataTypeName";
        /// <summary>
        /// 科目数据->明细科目数据属性
        /// </summary>
        public const string KEY_FDataProperty = "FDataProperty";
        /// <summary>
        /// 科目数据->明细科目数据属性
        /// </summary>
        public const string ORM_DataProperty = "DataProperty";
        /// <summary>
        /// 科目数据->年份
        /// </summary>
        public const string KEY_FYear = "FYear";
        /// <summary>
        /// 科目数据->年份
        /// </summary>
        public const string ORM_Year = "Year";
        /// <summary>
        /// 科目数据->自动取数
        /// </summary>
        public const string KEY_FAutoFetch = "FAutoFetch";
        /// <summary>
        /// 科目数据->自动取数
        /// </summary>
        public const string ORM_AutoFetch = "AutoFetch";
        /// <summary>
        /// 科目数据->期间
        /// </summary>
        public const string KEY_FPeriod = "FPeriod";
        /// <summary>
        /// 科目数据->期间
        /// </summary>
        public const string ORM_Period = "Period";
        #endregion
    }
}
