namespace Kingdee.BOS.WinForm.SoldeRelCtl.SetSheetForm
{
    /// <summary>
    /// 向导组合方案的科目实体标识
    /// </summary>
    public static class CONST_WizardSchemeItemEntity
    {
        /// <summary>
        /// 向导组合方案的科目实体->实体标识
        /// </summary>
        public const string ENTITY_FItemEntity = "FItemEntity";
        /// <summary>
        /// 向导组合方案的科目实体->表单ORM
        /// </summary>
        public const string ENTITY_ORM_CR_WizardItem = "CR_WizardItem";
        /// <summary>
        /// 向导组合方案的科目实体->数据库对应表
        /// </summary>
        public const string ENTITY_TABLE_T_CR_WizardItem = "T_CR_WizardItem";

        #region 字段ORM

        /// <summary>
        /// 向导组合方案的科目实体->内码
        /// </summary>
        public const string KEY_FEntryID = "FEntryID";
        /// <summary>
        /// 向导组合方案的科目实体->行号
        /// </summary>
        public const string KEY_FSeq = "FSeq";
        /// <summary>
        /// 向导组合方案的科目实体->科目项目名称
        /// </summary>
        public const string KEY_FItemId = "FItemId";
        /// <summary>
        /// 向导组合方案的科目实体->科目项目名称
        /// </summary>
        public const string ORM_ItemId = "ItemId";
        /// <summary>
        /// 向导组合方案的科目实体->科目项目名称.基础资料属性
        /// </summary>
        public const string ORM_ItemId_Id = "ItemId_Id";
        /// <summary>
        /// 向导组合方案的科目实体->明细科目项目名称
        /// </summary>
        public const string KEY_FItemName = "FItemName";
        /// <summary>
        /// 向导组合方案的科目实体->明细科目项目名称
        /// </summary>
        public const string ORM_ItemName = "ItemName";
        /// <summary>
        /// 向导组合方案的科目实体->明细科目项目自定义属性
        /// </summary>
        public const string KEY_FCustomProperty = "FCustomProperty";
        /// <summary>
        /// 向导组合方案的科目实体->明细科目项目自定义属性
        /// </summary>
        public const string ORM_CustomProperty = "CustomProperty";
        /// <summary>
        /// 向导组合方案的科目实体->明细科目项目类型
        /// </summary>
        public const string KEY_FItemType = "FItemType";
        /// <summary>
        /// 向导组合方案的科目实体->明细科目项目类型
        /// </summary>
        public const string ORM_ItemType = "ItemType";
        /// <summary>
        /// 向导组合方案的科目实体->另起一行显示
        /// </summary>
        public const string KEY_FNewLine = "FNewLine";
        /// <summary>
        /// 向导组合方案的科目实体->另起一行显示
        /// </summary>
        public const string ORM_NewLine = "NewLine";
        #endregion
    }
}
