/*
 * Central table of permission item ids held as string constants. They are grouped loosely into
 * list operations, metadata and file actions, security, and cloud service subscription, and
 * permission entries are compared against these values by exact string. Because they are const,
 * each value is compiled into every assembly that uses it, so a changed value takes effect only
 * where callers are rebuilt. The class also holds one shared static object instance.
 */
namespace Kingdee.BOS.Core.Permission
{
    /// <summary>
    /// Static, so it cannot be instantiated; members are reached only through the class name.
    /// </summary>
    public static class PermissionConst
    {
        #region 列表操作权限

        /// <summary>
        /// 查看
        /// </summary>
        public const string View = "6e44119a58cb4a8e86f6c385e14a17ad";
        /// <summary>
        /// 新增
        /// </summary>
        public const string New = "fce8b1aca2144beeb3c6655eaf78bc34";
        /// <summary>
        /// 修改
        /// </summary>
        public const string Modify = "f323992d896745fbaab4a2717c79ce2e";
        /// <summary>
        /// 提交
        /// </summary>
        public const string Submit = "dd4d4cb1f143409da5777ec417cff26b";
        /// <summary>
        /// 取消分配
        /// </summary>
        public const string CancelAssign = "4ce350fdd203407cab4939d50f0022cc";
        /// <summary>
        /// 删除
        /// </summary>
        public const string Delete = "24f64c0dbfa945f78a6be123197a63f5";
        /// <summary>
        /// 复制
        /// </summary>
        public const string Copy = "5aca03ef63434e8cbc85c7c5a6f182b5";
        /// <summary>
        /// 查询
        /// </summary>
        public const string Find = "aee73c50a73b4c7c82deb2d80f5aab65";
        /// <summary>
        /// 打印
        /// </summary>
        public const string Print = "8dfa91ae26774d7ea46b29e29ecb3044";
        /// <summary>
        /// 输出
        /// </summary>
        public const string Export = "1ce1e2c39990476d900a34b07d664343";
        /// <summary>
        /// 导入
        /// </summary>
        public const string Import = "e74ced203de9497f84724e86b17fde13";
        /// <summary>
        /// 下达
        /// </summary>
        public const string Issue = "ae71a4d16d41448a89aeb042ce5e6875";
        /// <summary>
        /// 取消下达
        /// </summary>
        public const string CancelIssue = "be642ef970a947ceac9306e07d1dd20c";
        /// <summary>
        /// 审核
        /// </summary>
        public const string Audit = "47afe3d45bc84016b416a1206e121d45";
        /// <summary>
        /// 反审核
        /// </summary>
        public const string Unaudit = "e4d6cdd9125a4ee5a32a4c27c12dadc9";
        /// <summary>
        /// 禁用
        /// </summary>
        public const string Disable = "2c45dcba62b4438c9aedcf0a715a4e26";
        /// <summary>
        /// 启用
        /// </summary>
        public const string Enable = "9e304c9893744573b4e3708e99e14877";
        /// <summary>
        /// 编辑
        /// </summary>
        public const string Edit = "fae2446c-66e3-4cfe-83ab-5c7c1409d177";
        /// <summary>
        /// 分配
        /// </summary>
        public const string Allocate = "b53a6f0e0fe549daa1458ca49576ed70";

        #endregion   
        /// <summary>
        /// The constants from here on have no doc comments, so their names are the only
        /// description. The values are opaque ids; copy them exactly rather than retyping them or
        /// reading meaning into their text.
        /// </summary>
        public const string ViewSubData = "1aef314349a1454c9519f793490bd9e1";
        public const string ViewAmount = "1ff7fbd3148440809820b8f039a228a9";
        public const string DiffAnalyseView = "5a0291ae73a54fee9abcdca6c5309ce6";
        public const string DiffAnalyseExport = "cee8a905ab20428485498c761ae7a3a1";
        public const string IssueQuery = "5b6f8dc01a5c43388cf7d93c3063f924";
        /// <summary>
        /// LangTextTranslate and BOS_LANGTEXTTRANSLATE hold the identical string, so either name
        /// matches the same permission item. A switch statement cannot list both as separate case
        /// labels.
        /// </summary>
        public const string LangTextTranslate = "005056941481a34f11e3240b4f178b21";
        public const string Bpm_Activity = "06392ee0a61143de86232dcc4e9d9344";
        public const string BOS_MetaNew1 = "54d03c82ff055f";
        public const string BOS_MetaDel1 = "54d03cceff0561";
        public const string BOS_MetaEdit1 = "54d03d19ff0563";
        public const string BOS_MetaImportExport1 = "54d03e87ff0565";
        public const string BOS_MetaPublish1 = "54d03ed7ff0567";
        public const string BOS_MetaConvert1 = "54d021adff0498";
        public const string BOS_MetaPackage1 = "54d02fdaff0535";
        /// <summary>
        /// Unlike its neighbours, this value is a dotted, namespace-qualified name rather than an
        /// id, so it does not belong in comparisons against item ids.
        /// </summary>
        public const string PermissionAllocateRegion = "Kingdee.BOS.App.Security.Permission.Batch.PermissionAllocateProxy";
        public const string BOS_NoteNew1 = "55a62b4a8f8205";
        public const string BOS_ReportNew1 = "55a6330b8f8212";
        public const string AttachmentMgr = "e48e2e1e5eb94f058306a5e88a8019ed";
        public const string BOS_ForbidFuzzySearch = "493230ede4624838b1b0e61246fa9b18";
        public const string BOS_ShowAdvancedSetup = "5f99153a136c94";
        public const string BOS_BPM_Resume = "1db9e19d1f98491789aeb1cdb9b6244a";
        /// <summary>
        /// Id lengths vary across this table, so code handling these values should not assume a
        /// fixed length or format.
        /// </summary>
        public const string BOS_Test = "5f9b6af394dc0d203d";
        public const string BOS_ConfigMsg = "5f9b6b90e4f57f";
        public const string BAS_SendSMS = "5a98af51d126d2";
        public const string BOS_TRACK = "054bfd75d1c24294ac6d904c1e6c255d";
        public const string BATCHMODIFY = "951536e27d97449ea84e68df6cd8435d";
        public const string BOS_LANGTEXTTRANSLATE = "005056941481a34f11e3240b4f178b21";
        public const string BOS_CANCELALLOCATE = "6798a01b338c4f6689a469434d1e85d8";
        public const string BOS_GROUP_VIEW = "43da5e07837a498bb1d6994e3a16c43d";
        public const string BOS_GROUP_ADD = "ff6cd13a502f43fc9b3c2614d43e382d";
        public const string BOS_GROUP_DELETE = "59f6bff0ff6042ada2510b50c65fa131";
        public const string BOS_GROUP_MODIFY = "f17a85251d634f70888cd972502729fa";
        #region 安全
        /// <summary>
        /// Security-area item ids; the existing inline notes name only some of them, and the rest
        /// are described by their constant names alone.
        /// </summary>
        public const string SEC_FORCEPWDCHANGE = "5f71aaa007f7df";//强制修改密码
        public const string SEC_PWDRESET = "5f71aba807f7e1";
        public const string SEC_GRANT = "5f6d5f40f443fb";
        public const string SEC_USERSYNCHRONIZATION = "5f71ac2e07f7e5";
        //更改所属人员组
        public const string SEC_CHANGEFORMGROUP = "5fb611e26b0c39";
        public const string SEC_USERLOCK = "5fb628766b1b42";
        //人员基本信息查看
        public const string SEC_STAFFINFO_VIEW = "5fb62d746b1b4b";
        #endregion
        #region 云权限
        #region 服务管理
        //订阅申请
        public const string CS_CLOUD_SERVICE_APPLY_SUB = "606bf5c78c5708";
        //取消订阅
        public const string CS_CLOUD_SERVICE_CANCEL_SUB = "606bf67e8c570c";
        //订阅设置
        public const string CS_CLOUD_SERVICE_SUB_SETTING = "606bf6538c570a";
        #endregion
        #endregion
        /// <summary>
        /// Tracking, attachment file and Excel-metadata item ids follow. Name casing is mixed
        /// (BOS_Excel_MetaNew sits beside BOS_EXCEL_MetaDel), and C# names are case-sensitive, so
        /// use each name exactly as declared.
        /// </summary>
        public const string BOS_TRACKUP = "b2f631e51ab041d491ff0aa345ce67f8";
        public const string BOS_TRACKDOWN = "85a827bc453e4393b78806ec5c8e2042";
        public const string BOS_UPLOAD = "fc118492fd6945bba5d6b9aad1532828";
        public const string BOS_FILEEDIT = "5f5c7f6f3026e0";
        public const string BOS_FILEDELETE = "5f5c7f803026e2";
        public const string BOS_FILEDOWNLOAD = "545c2a34761373";
        public const string BOS_FILEONLINEVIEW = "545c2a67761375";
        public const string BOS_FILEONLINEPRINT = "55923a351cfac8";
        public const string BOS_Excel_MetaNew = "5fe42b8e60c5b9";
        public const string BOS_EXCEL_MetaDel = "5fe42d3c60c5bb";
        public const string BOS_EXCEL_MetaImport = "5fe42ee960c5bd";
        public const string BOS_EXCEL_MetaExport = "5fe4300360c5bf";
        public const string BOS_Excel_MetaImportNote = "6048b7a495eeb8";

        /// <summary>
        /// Static, so every caller sees the same instance; the object carries no data, only its
        /// identity.
        /// </summary>
        public static object AsynSaveObjet = new object();
    }
}
