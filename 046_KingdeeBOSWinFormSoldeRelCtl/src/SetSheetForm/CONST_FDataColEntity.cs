namespace Kingdee.BOS.WinForm.SoldeRelCtl.SetSheetForm
{
    /// <summary>
    /// 向导组合方案的数据列实体标识
    /// </summary>
    public static class CONST_FDataColEntity
    {
        /// <summary>
        /// 向导组合方案的数据列实体->实体标识
        /// </summary>
        public const string ENTITY_FDataColEntity = "FDataColEntity";
        /// <summary>
        /// 向导组合方案的数据列实体->表单ORM
        /// </summary>
        public const string ENTITY_ORM_CR_WizardAddDataCol = "CR_WizardAddDataCol";
        /// <summary>
        /// 向导组合方案的数据列实体->数据库对应表
        /// </summary>
        public const string ENTITY_TABLE_t_CR_WizardAddDataCol = "t_CR_WizardAddDataCol";

        #region 字段ORM

        /// <summary>
        /// 向导组合方案的数据列实体->明细数据列ID
        /// </summary>
        public const string KEY_FAddColEryID = "FAddColEryID";

        /// <summary>
        /// 向导组合方案的数据列实体->明细科目项目数据源(ID)
        /// </summary>
        public const string KEY_FAddItemDataTypeId = "FAddItemDataTypeId";
                /// <summary>
        /// 向导组合方案的数据列实体->明细科目项目数据源
        /// </summary>
        public const string ORM_AddItemDataTypeId = "AddItemDataTypeId";

        /// <summary>
        /// 向导组合方案的数据列实体->明细科目项目数据源.基础资料属性
        /// </summary>
        public const string ORM_AddItemDataTypeId_Id = "AddItemDataTypeId_Id";
        #endregion
    }
}
