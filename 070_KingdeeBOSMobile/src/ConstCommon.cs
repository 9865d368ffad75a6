/*
 * Holds a user's common-function record plus several groups of named constants: string keys,
 * action names, chart style names, app ids, a default font size and two separator characters.
 * Nothing here runs logic. Other code reads these values by name, so editing a value changes what
 * every reader compares against. For example, MobileListFieldAppearance compares a parsed font
 * size with DEFAULTFONTSIZE to decide whether a font key is emitted.
 */
using System;

namespace Kingdee.BOS.Mobile
{

    #region 用户常用功能

    /// <summary>
    /// 用户常用功能
    /// </summary>
    public class UserCommonFunction
    {
        /// <summary>
        /// Every property in this record is a bare auto property with no checks, so strings start
        /// as null, ints as 0 and bools as false until set.
        /// </summary>
        public int Id
        {
            get;
            set;
        }
        /// <summary>
        /// Held separately from Id; nothing in this class ties the two values together or checks
        /// them against each other.
        /// </summary>
        public int UserId
        {
            get;
            set;
        }
        /// <summary>
        /// Kept as a string, unlike the int keys above, so it is compared as text rather than as a
        /// number.
        /// </summary>
        public string FunctionId
        {
            get;
            set;
        }
        public string FunctionName
        {
            get;
            set;
        }
        /// <summary>
        /// 界面标识
        /// </summary>
        public string FormId
        {
            get;
            set;
        }
        public string AppIcon
        {
            get;
            set;
        }
        /// <summary>
        /// 显示类型：顶部工具栏，全局
        /// </summary>
        public string ShowType
        {
            get;
            set;
        }

        /// <summary>
        /// 操作类型：新增 or 修改
        /// </summary>
        public bool IsAdd
        {
            get;
            set;
        }

        /// <summary>
        /// 防止ID==ID产生矛盾
        /// </summary>
        public string PermissionItemId
        {
            get;
            set;
        }

        /// <summary>
        /// 是否系统预置（系统必须有的，删除时候提示，但增量方案中如果存在一样的则顶替掉）
        /// </summary>
        public bool IsSysPreSet
        {
            get;
            set;
        }
    }
    #endregion

    /// <summary>
    /// 常用功能常量
    /// </summary>
    public class CommonConst
    {
        public const string ShowNaviBar_Ok = "shownavibar_ok";
        /// <summary>
        /// 显示审批流路径 供PC端引用
        /// </summary>
        public const string ShowWorkflowRouterPath = "ShowWorkflowRouterPath";

        /// <summary>
        /// 定位
        /// </summary>
        public const string LOCATE = "Locate";
        /// <summary>
        /// 地图搜索
        /// </summary>
        public const string POISEARCH = "PoiSearch";
        /// <summary>
        /// 扫一扫
        /// </summary>
        public const string CODESCAN = "CodeScan";
        /// <summary>
        /// 显示照片选择框
        /// </summary>
        public const string SHOWSELECTPICWINDOW = "ShowSelectPicWindow";
        /// <summary>
        /// 消息中心
        /// </summary>
        public const string MOILEMESSAGE = "MobileMessage";
        /// <summary>
        /// 打开消息中心界面
        /// </summary>
        public const string OPENMOILEMESSAGEPAGE = "openMobileMessagePage";

        /// <summary>
        /// MobileListFieldAppearance.CreateControl treats this as the default size and leaves the
        /// font out of the JSON when CommonFunctionUtil.GetFontSize returns exactly 20.25. Because
        /// this is exact float equality, any other parsed value, such as 20.2, keeps the font.
        /// </summary>
        public const float DEFAULTFONTSIZE = 20.25F;

        public const string SETPRINTCONFIG = "SetPrintConfig";
    
        /// <summary>
        /// 是否增加在手机端操作时清除缓存的判断。
        /// </summary>
        public const string MOBILEOPERATIONSTATUS = "__mobileOperationStatus";

        /// <summary>
        /// OAUTH验证
        /// </summary>
        public const string OAUTH = "OAuth";
        /// <summary>
        /// Shares the OAuth theme with OAUTH above but holds a different string, so the two keys
        /// never match each other.
        /// </summary>
        public const string OAUTHNEW = "OO";
        /// <summary>
        /// 关闭页面
        /// </summary>
        public const string CLOSELAYER = "closeLayer";
    }

    /// <summary>
    /// 图表样式常量
    /// </summary>
    public class ChartStyleConst
    {
        /// <summary>
        /// 趋势图
        /// </summary>
        public const string POINTLINE = "Line";
        /// <summary>
        /// 柱状图
        /// </summary>
        public const string HISTOGRAM = "Column3D";
        /// <summary>
        /// 饼状图
        /// </summary> 
        public const string PIE = "Pie3D";
    }

    /// <summary>
    /// APP应用常量
    /// </summary>
    public class AppConst
    {
        /// <summary>
        /// BOS移动开发平台
        /// </summary>
        public const int MobileBOSAppId = 10001;
        /// <summary>
        /// 移动CRM
        /// </summary>
        public const int MobileCRMAppId = 10002;
    }

    /// <summary>
    /// Action names are compared as exact strings, and ordinary string comparison is
    /// case-sensitive, so the lower-camel spelling must be kept as written.
    /// </summary>
    public class MobAction
    {
        public const String AddCustomStylesheet = "addCustomStylesheet";
        public const String SetActivePageClassName = "setActivePageClassName";
        public const String SetControlCustomProperty = "setControlCustomProperty";
        public const String AddHtmlFragments = "addHtmlFragments";
        public const String SetActionsheet = "setActionsheet";
        public const String ShowActionsheet = "showActionsheet";
        public const String InvokeMobileClientAction = "invokeMobileClientAction";
        public const String InvokeMobileClientJsMethod = "invokeMobileClientJsMethod";

        /// <summary>
        /// The set, remove and get cache actions are three separate names, so each one must be
        /// matched individually.
        /// </summary>
        public const String SetClientCache = "setClientCache";
        public const String RemoveClientCache = "removeClientCache";
        public const String GetClientCache = "getClientCache";
    }

    /// <summary>
    /// 移动审批流常量
    /// </summary>
    public class MobWorkflowConst
    {
        /// <summary>
        /// Plain string keys; a lookup that uses a different case will not find them.
        /// </summary>
        public const string InstIdKey = "InstId";
        public const string AssignIdKey = "AssignId";

        public const string MsgFormKey = "msg";
        public const string CustParamMsgKey = "formType";
        public const string CustParamPkTypeKey = "pkType";

        /// <summary>
        /// Held as char values despite the Str suffix, so they can be passed straight to
        /// String.Split without building a string array.
        /// </summary>
        public const char CustParamsSplitStr = ';';
        public const char CustParamKeyValSplitStr = '@';
    }
}
