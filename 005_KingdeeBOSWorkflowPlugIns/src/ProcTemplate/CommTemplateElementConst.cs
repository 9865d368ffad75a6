namespace Kingdee.BOS.Workflow.PlugIns.ProcTemplate
{
    /// <summary>
    /// 参与者模板控件标识常量
    /// </summary>
    internal static class CommTemplateElementConst
    {
        /// <summary>
        /// 参与者模板名称字段标识
        /// </summary>
        public const string NAME_KEY = "FName";

        /// <summary>
        /// 参与者模板编码字段标识
        /// </summary>
        public const string NUMBER_KEY = "FNumber";

        /// <summary>
        /// 参与者模板所在单据表单标识
        /// </summary>
        public const string BILL_KEY = "FFormID";

        /// <summary>
        /// 所属组织ID字段标识
        /// </summary>
        public const string ORG_KEY = "FOrgId";

        /// <summary>
        /// Field keys for the without-organisation option and its tip text.
        /// </summary>
        public const string WITHOUTORG_KEY = "FWithoutOrg";

        public const string WITHOUTORGTIPS_KEY = "FWithoutOrgTips";

        /// <summary>
        /// 策略字段标识
        /// </summary>
        public const string POLICY_KEY = "FPolicy";

        /// <summary>
        /// 模板类型Key
        /// </summary>
        public const string TEMPLATETYPE_KEY = "FTemplateType";

        /// <summary>
        /// 是否可继承字段标识
        /// </summary>
        public const string CANINHERIT_KEY = "FCanInherit";

        /// <summary>
        /// 备注字段标识
        /// </summary>
        public const string DESCRIPTION_KEY = "FDescription";

        /// <summary>
        /// 处理类型Key
        /// </summary>
        public const string PROCESSTYPE_KEY = "FProcessType";

        /// <summary>
        /// 参与者树控件标识
        /// </summary>
        public const string TEMP_TREEVIEW = "FAuthTreeView";

        #region 个人用户分录

        /// <summary>
        /// 个人用户分录标识
        /// </summary>
        public const string TEMP_USER_ENTRY = "FUsers";

        /// <summary>
        /// 个人用户分录-个人用户字段标识
        /// </summary>
        public const string TEMP_USER_KEY = "FBaseUser";

        #endregion

        #region 角色分录

        /// <summary>
        /// 角色分录标识
        /// </summary>
        public const string TEMP_ROLE_ENTRY = "FRoles";

        /// <summary>
        /// 角色分录-角色字段标识
        /// </summary>
        public const string TEMP_ROLE_KEY = "FBaseRole";

        #endregion

        #region 组织分录

        /// <summary>
        /// 组织分录标识
        /// </summary>
        public const string TEMP_ORG_ENTRY = "FORGS";

        /// <summary>
        /// 组织分录——行政组织字段标识
        /// </summary>
        public const string TEMP_ORG_KEY = "FEntryOrgId";

        #endregion

        #region 岗位分录

        /// <summary>
        /// 岗位分录标识
        /// </summary>
        public const string TEMP_POST_ENTRY = "FPOSTS";

        /// <summary>
        /// 岗位分录——岗位字段标识
        /// </summary>
        public const string TEMP_POST_KEY = "FBasePost";

        #endregion

        #region 部门分录

        /// <summary>
        /// 部门分录标识
        /// </summary>
        public const string TEMP_DEPARTMENT_ENTRY = "FDepartments";

        /// <summary>
        /// 部门分录——部门字段标识
        /// </summary>
        public const string TEMP_DEPARTMENT_KEY = "FDepartmentKey";

        /// <summary>
        /// 部门分录——下属部门字段标识
        /// </summary>
        public const string TEMP_DEPARTMENT_INCLUDESUB = "FIsIncludeSub";

        /// <summary>
        /// 部门分录——职级字段标识
        /// </summary>
        public const string TEMP_DEPARTMENT_LATITUDE = "FLatitude";

        #endregion

        #region 人员分录


        /// <summary>
        /// 人员分录标识
        /// </summary>
        public const string TEMP_STAFF_ENTRY = "FStaffs";

        /// <summary>
        /// 人员分录——人员字段标识
        /// </summary>
        public const string TEMP_STAFF_KEY = "FBaseStaff";

        #endregion


        /// <summary>
        /// 单据标识
        /// </summary>
        public const string BILLVALUE_KEY = "FormID";

        /// <summary>
        /// Name of the custom event raised when loading completes, and the key under which the
        /// process type is passed.
        /// </summary>
        public const string LOADCOMPLETE_EVENTNAME = "LoadingCompleted";
        public const string PROCESSTYPE = "ProcessType";
    }
}
