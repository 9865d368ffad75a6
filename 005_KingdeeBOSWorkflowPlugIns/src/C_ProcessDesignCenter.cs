/*
 * Collects the string constants for the process design form: its form id, the toolbar button keys,
 * the enable-status field key with its three status codes, and two permission item ids. All of
 * them are compile-time constants, so changing a value means rebuilding every assembly that
 * references it.
 */
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// 单据设计中心相关常量
    /// </summary>
    public static class C_ProcessDesignCenter
    {
        /// <summary>
        /// 单据标识
        /// </summary>
        public const string FORM_ID = "WF_ProcDefBill";

        #region 按钮标识
        public const string BTN_CREATEWF = "tbcreatewf";
        public const string BTN_CREATEAF = "tbcreateaf";
        public const string BTN_PUBLISH = "tbpublish";
        public const string BTN_EDIT_INFO = "tbeditinfo";
        public const string BTN_EDIT_PROCESS = "tbeditprocess";
        public const string BTN_EDIT_DEFAULTPROCESS = "tbeditdefaultprocess";
        public const string BTN_EDIT_MULTIAPPROVAL = "tbmultiapprovaldesc";
        public const string BTN_TEST = "tbtest";
        #endregion

        #region 控件标识
        /// <summary>
        /// The status codes that follow are the strings "0", "1" and "2", so they match text values
        /// only, not integers.
        /// </summary>
        public const string F_ENABLE_STATUS = "FEnableStatus";
        #endregion

        #region 单据状态
        /// <summary>
        /// 单据已发布
        /// </summary>
        public const string ENABLE_STATUS_ENABLED = "0";
        /// <summary>
        /// 单据已禁用
        /// </summary>
        public const string ENABLE_STATUS_DISABLED = "1";
        /// <summary>
        /// 单据编辑中
        /// </summary>
        public const string ENABLE_STATUS_DRAFT = "2";
        #endregion

        #region 权限点
        /// <summary>
        /// 业务流程设计中心发布禁用权限
        /// </summary>
        public const string DESIGNCENTER_RIGHT_PUBLIST = "b6b7e58530d24f60b556a9e1366f2584";
        /// <summary>
        /// 业务流程设计中心编辑基础权限
        /// </summary>
        public const string DESIGNCENTER_RIGHT_EDITINFO = "428637a681aa4b52abbc753a6126f834";
        #endregion

    }
}
