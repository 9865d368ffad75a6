namespace Kingdee.BOS.WinForm.SoldeRelCtl.SetSheetForm
{
    /// <summary>
    /// 取数实体标识
    /// </summary>
    public static class CONST_WizardSchemeFormulaEntity
    {
        /// <summary>
        /// 取数实体->实体标识
        /// </summary>
        public const string ENTITY_FFormulaEntity = "FFormulaEntity";
        /// <summary>
        /// 取数实体->表单ORM
        /// </summary>
        public const string ENTITY_ORM_CR_WizardFormulaEntry = "CR_WizardFormulaEntry";
        /// <summary>
        /// 取数实体->数据库对应表
        /// </summary>
        public const string ENTITY_TABLE_T_CR_WizardFormula = "T_CR_WizardFormula";

        #region 字段ORM

        /// <summary>
        /// 取数实体->内码
        /// </summary>
        public const string KEY_FEntryID = "FEntryID";
        /// <summary>
        /// 取数实体->行号
        /// </summary>
        public const string KEY_FSeq = "FSeq";
        /// <summary>
        ///取数实体-> 科目项目数据源
        /// </summary>
        public const string KEY_FAccessDataTypeId = "FAccessDataTypeId";

        /// <summary>
        ///取数实体->科目项目数据源
        /// </summary>
        public const string ORM_FAccessDataTypeId = "FAccessDataTypeId";
        /// <summary>
        ///取数实体-> 科目项目数据源.基础资料属性
        /// </summary>
        public const string ORM_FAccessDataTypeId_Id = "FAccessDataTypeId_Id";
        /// <summary>
        /// 取数实体->取数方式
        /// </summary>
        public const string KEY_FAccessType = "FAccessType";
        /// <summary>
        /// 取数实体->取数方式
        /// </summary>
        public const string ORM_AccessType = "AccessType";
        /// <summary>
        /// 取数实体->取数年份
        /// </summary>
        public const string KEY_FAccessYear = "FAccessYear";
        /// <summary>
        /// 取数实体->取数年份
        /// </summary>
        public const string ORM_AccessYear = "AccessYear";
        /// <summary>
        /// 取数实体->终止期间
        /// </summary>
        public const string KEY_FAccessEndPeriod = "FAccessEndPeriod";
        /// <summary>
        /// 取数实体->终止期间
        /// </summary>
        public const string ORM_AccessEndPeriod = "AccessEndPeriod";
        /// <summary>
        /// 取数实体->起始期间
        /// </summary>
        public const string KEY_FAccessStarPeriod = "FAccessStarPeriod";
        /// <summary>
        /// 取数实体->起始期间
        /// </summary>
        public const string ORM_AccessStarPeriod = "AccessStarPeriod";
        #endregion
    }
}
