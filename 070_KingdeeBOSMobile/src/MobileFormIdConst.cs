namespace Kingdee.BOS.Mobile
{
    /// <summary>
    /// 手机移动云专用的FormId
    /// </summary>
    public class MobileFormIdConst
    {
        #region Mobile自带的表单
        /// <summary>
        /// 移动控制台
        /// </summary>
        public const string CoreConsole_FormId = "MOB_CoreConsole";

        /// <summary>
        /// 移动工作台
        /// </summary>
        public const string CoreMetroConsole_FormId = "MOB_CoreMetroConsole";

        /// <summary>
        /// 工作台-添加功能界面
        /// </summary>
        public const string AddFunction_FormId = "MOB_AddFunction";

        /// <summary>
        /// 用于展示K/3服务的相关信息的业务实体
        /// </summary>
        public const string CoreConsoleAbout_FormId = "MOB_CoreConsoleAbout";

        /// <summary>
        /// 已发布功能详情
        /// </summary>
        public const string PublishFuncDetail_FormId = "MOB_PublishFuncDetail";

        /// <summary>
        /// “我的功能”列表界面，现已不用
        /// </summary>
        public const string UserCommonFunction_FormId = "MOB_UserCommonFunction";

        /// <summary>
        /// 用户无权限REASON
        /// </summary>
        public const string MOB_SignInInfo = "MOB_SignInInfo";

        /// <summary>
        /// 选择账套和组织
        /// </summary>
        public const string MOB_ChangeCurrentOrg = "MOB_ChangeCurrentOrg";

        /// <summary>
        /// 分录编辑界面
        /// </summary>
        public const string MOB_EntryDetail = "MOB_EntryDetail";

        /// <summary>
        /// 附件列表界面(只读）
        /// </summary>
        public const string MOB_AttachmentList = "MOB_AttachmentList";

        /// <summary>
        /// 下拉框列表界面
        /// </summary>
        public const string MOB_F8List = "MOB_F8List";

        /// <summary>
        /// 套打模板
        /// </summary>
        public const string Mob_PrintTemplate = "MOB_PrintTemplate";

        /// <summary>
        /// 关闭当前视图FormId 在服务器中使用
        /// </summary>
        public const string Mob_ViewClose = "MobileViewClose";
        #endregion
    }
}
