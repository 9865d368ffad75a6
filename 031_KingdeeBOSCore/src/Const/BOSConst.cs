/*
 * Provides compile-time string and integer constants that the platform uses as keys for session,
 * interaction and operation-result data, custom parameter names, execution-environment codes,
 * keyboard shortcut strings, report metadata field names and storage plugin type names. The
 * constants are grouped by region and into nested static classes that act only as namespaces for
 * related keys. The only code that runs is ToolBarConst.GetToolBarNewHelpItemConst, which builds a
 * key by appending a fixed suffix to a toolbar key. Because these are const fields, C# copies each
 * value into every assembly that reads it, so changing a value means rebuilding those assemblies
 * as well.
 */
namespace Kingdee.BOS.Core.Const
{
    /// <summary>
    /// 标准产品平台常量定义
    /// </summary>
    public class BOSConst
    {
        /// <summary>
        /// 验证器InitializeContext函数中初始化基础资料验证器服务KEY。
        /// </summary>
        public const string Validator_IsAddNumberInfoKey = "Validator_IsAddNumberInfo";

        #region 列表数据格式化。
        /// <summary>
        /// 指定列表是否使用默认方案
        /// </summary>
        public const string ListOpenUseDefaultScheme = "UseDefaultScheme";

        /// <summary>
        /// 是否允许使用个人默认方案参数Key
        /// </summary>
        public const string EnableCustomDefaultScheme = "EnableCustomDefaultScheme";

        /// <summary>
        /// 列表数据源数据行按主键ID查询方式，如FListOpen(PKList) 
        /// </summary>
        public const string ListOpenPK = "ListOpenPK";

        /// <summary>
        /// 未来请求打开列表服务的FormId的key
        /// </summary>
        public const string ListOpenFormId = "ListOpenFormId";

        /// <summary>
        /// 通用列表打开的方案的LayoutId
        /// </summary>
        public const string ListOpenLayoutId = "ListOpenLayoutId";

        /// <summary>
        /// 未来请求打开列表服务的LayoutId的key
        /// </summary>
        public const string OpenLayoutId = "LayoutId";

        /// <summary>
        /// 下游业务单的单据类型ID，自定义参数项
        /// </summary>
        public const string CustomBillTypeID = "BillTypeID";

        #endregion

        #region 用于会话交互记录交互参数，这些参数是当前交互请求发过来的情况
        /// <summary>
        /// The key text matches the member name exactly, spelling included, so any code that reads
        /// or writes this interaction parameter should use the constant rather than retype the
        /// string.
        /// </summary>
        public const string CurrentFocuedCell = "CurrentFocuedCell";
        #endregion

        #region 交互相关常量，相关见 Operation里的定义
        /// <summary>
        /// 存储当前已发生的交互数据
        /// </summary>
        public const string CST_KEY_InteractionDictData = "_InteractionDictData_";

        /// <summary>
        /// 列表数据分页加载数据时的起始Index
        /// </summary>
        public const string CST_KEY_EntityListStartIndex = "_EntityListStartIndex_";

        /// <summary>
        /// 用于标记当前业务表单操作是否有后续交接流程，如转换操作中，转换操作是否是因为弹出了列表界面，使得目标保存可能需要等待。
        /// </summary>
        public const string CST_KEY_IgnoreInteraction = "_IgnoreInteraction_";

        /// <summary>
        /// 用于当前审核操作标记当想进行后续交互进行的，通常由IR插件所断开的业务流程，使业务操作能继续往下走。
        /// </summary>
        public const string CST_KEY_InteractionAfterOperation = "_InteractionAfterOperation_";

        /// <summary>
        /// 转换过渡界面执行过后的业务表单执行结果
        /// 如果是会话，则需要从交互里获取返回的结果来进行再次保存等
        /// </summary>
        public const string CST_KEY_InteractionFormResult = "_InteractionFormResult_";
        #endregion

        /// <summary>
        /// Like the other CST_KEY_ entries, the value is the name's suffix wrapped in single
        /// underscores, here "_DynamicFormOperationResult_". Writers and readers of the stored
        /// result must use the same text.
        /// </summary>
        public const string CST_KEY_DynamicFormOperationResult = "_DynamicFormOperationResult_";
        #region

        /// <summary>
        /// This is a separate key from CST_KEY_OperationResultForShow below. Data stored under one
        /// is not found under the other.
        /// </summary>
        public const string CST_KEY_OperationResultKey = "_OperationResultKey_";

        /// <summary>
        /// This key uses the same underscore-wrapped form, "_OperationResultForShow_". It is
        /// distinct from CST_KEY_DynamicFormOperationResult and CST_KEY_OperationResultKey, so each
        /// kind of result sits in its own slot.
        /// </summary>
        public const string CST_KEY_OperationResultForShow = "_OperationResultForShow_";

        /// <summary>
        /// 用于传递前端由插件传回的服务器所选中的行
        /// </summary>
        public const string CST_KEY_BillOperationSelectedRows = "_BillOperationSelectedRows_";

        /// <summary>
        /// 普通操作执行过程中是否从导入操作过来，用于在通过通过校验时打印通过提示信息（在导入时不打印）。
        /// </summary>
        public const string CST_KEY_OperationIsFromImport = "_OperationIsFromImport_";

        /// <summary>
        /// 工作活动实例 描述：工作活动实例实体：WfActivityInstance
        /// </summary>
        public const string CST_KEY_WfActivityInstance = "_WfActivityInstance_";

        /// <summary>
        /// 业务操作是否是由工作流后端代码调用。
        /// </summary>
        public const string CST_KEY_IsWFInvokeFlag = "_IsWFInvokeFlag_";
        /// <summary>
        /// 业务操作是否是由工作流调用(前端盒后端都可能）。
        /// </summary>
        public const string CST_KEY_IsWFCallOperation = "_IsWFCallOperation_";
        /// <summary>
        /// 确认操作是否允许走业务状态更新到后续节点操作。
        /// </summary>
        public const string CST_KEY_WfEnableAfterConfirmOperation = "_WfEnableAfterConfirmOperation_";
        /// <summary>
        /// 移动端通用表单的页面ID
        /// </summary>
        public const string CST_KEY_MobileBillViewPageId = "_MobileBillViewPageId_";

        /// <summary>
        /// 移动端通用表单的无OP的操作执行结果。
        /// </summary>
        public const string CST_KEY_MobileOperationResult = "_MobileOperationResult_";

        /// <summary>
        /// 通用移动端表单的获取交互页面结果
        /// </summary>
        public const string CST_KEY_MobileInteractionViewResult = "_MobileInteractionViewResult_";

        /// <summary>
        /// The stored text drops the trailing "Key" from the member name and is
        /// "_MobWfOperationResult_". A text search for "_MobWfOperationResultKey_" finds nothing,
        /// so refer to the constant instead.
        /// </summary>
        public const string CST_KEY_MobWfOperationResultKey = "_MobWfOperationResult_";

        #endregion

        #region 列表推式下游相关常量
        /// <summary>
        /// 列表推式下游请求标识
        /// </summary>
        public const string CST_ForList_Push = "FORPUSH";
        #endregion

        #region ERP执行环境常量
        /// <summary>
        /// BOS内的FORM中执行，WinForm使用
        /// </summary>
        public const string CST_EXE_BOSIDE = "BOSIDE";
        /// <summary>
        /// BOS内报表设计器中执行，Grid形式报表
        /// </summary>
        public const string CST_EXE_KDSRPT = "KDSRPT";
        /// <summary>
        /// BOS内报表设计器中执行，Report形式报表
        /// </summary>
        public const string CST_EXE_RPTIDE = "RPTIDE";
        /// <summary>
        /// BOS内单据列表界面中执行，动态表单设计器执行，WINFORM执行
        /// </summary>
        public const string CST_EXE_NOTEDESIGNER = "NOTEDESIGNER";
        /// <summary>
        /// BOS内动态表单设计器执行，WINFORM执行
        /// </summary>
        public const string CST_EXE_NOTEDESIGNERFROMIDE = "NOTEDESIGNERFROMIDE";
        /// <summary>
        /// BOS设计器引擎执行
        /// </summary>
        public const string CST_EXE_GUARDRUNTIME = "GUARDRUNTIME";
        /// <summary>
        /// WPF引擎执行环境
        /// </summary>
        public const string CST_EXE_WPFRUNTIME = "WPFRUNTIME";
        /// <summary>
        /// Excel打印上传数据功能，执行环境
        /// </summary>
        public const string CST_EXE_EXCELPRINT = "EXCELPRINT";


        #endregion  ERP执行环境常量

        #region 操作结果附加属性键值
        /// <summary>
        /// 操作返回值中的附加属性，转换过程中取目标单据类型时是否仅取有操作权限的结果。
        /// </summary>
        public const string CST_ConvertValidatePermission = "ValidatePermission";
        /// <summary>
        /// 转换结果中，是否设置了标记通用转换操作验证是否需要进行权限验证。
        /// </summary>
        public const string CST_AutoSubmitVlidatePermission = "AutoSubmitValidatePermission";
        #endregion 操作结果附加属性键值

        #region 数据存储层使用的常量
        /// <summary>
        /// 实体数据对象的主键属性
        /// </summary>
        public const string CST_KeyProperty = "Id";


        /// <summary>
        /// 参考发起人岗位
        /// </summary>
        public const string CST_WF_OriginatorPost = "CST_WF_OriginatorPost";

        /// <summary>
        /// 组织成员类型
        /// </summary>
        public const string CST_WF_OrganizationMemeber = "Organization";

        /// <summary>
        /// 岗位成员类型
        /// </summary>
        public const string CST_WF_PostMemeber = "Post";

        /// <summary>
        /// 角色成员类型
        /// </summary>
        public const string CST_WF_RoleMemeber = "Role";
        #endregion 数据存储层使用的常量

        #region 默认系统时区，东八区，距离格林尼治标准时间偏移8小时
        /// <summary>
        /// 默认系统时区，东八区，距离格林尼治标准时间偏移8小时
        /// </summary>
        public const int DefaultSystemTimeZone = 230;

        /// <summary>
        /// 默认用户区域，中国
        /// </summary>
        public const int DefaultUserUserRegion = 5000;
        #endregion 默认系统时区，东八区，距离格林尼治标准时间偏移8小时

        /// <summary>
        /// 每次的默认最大行长度。
        /// </summary>
        public const int DefaultMaxRowCount = 2000;
        /// <summary>
        /// 表示全部的行数。
        /// </summary>
        public const int DefaultAllRowCount = 1000000000;

        /// <summary>
        /// 缓存系统参数区名称。
        /// </summary>
        public const string Para_Cache_SystemParameterRegion = "Para_Cache_SystemParameterRegion";

        #region 单据转换相关常量
        /// <summary>
        /// The value "ConvertSource" does not follow the member name, so lookups must use the value
        /// through this constant and not a string built from the name.
        /// </summary>
        public const string ConvSourceExtKey = "ConvertSource";
        #endregion  单据转换相关常量

        #region 工作流功能相关常量
        /// <summary>
        /// 业务单据中工作流工具条Key常量。
        /// </summary>
        public const string WF_WorkflowchartMenuKey = "tbWorkflowchart";
        #endregion  工作流功能相关常量
        /// <summary>
        /// Unlike most keys here, the value carries a "Kingdee_BOS_" prefix in front of the name
        /// text, giving "Kingdee_BOS_LIST_PAGESETTINS".
        /// </summary>
        public const string LIST_PAGESETTINS = "Kingdee_BOS_LIST_PAGESETTINS";
        #region 数据校验中Data_Collection通用参数。

        /// <summary>
        /// 数据校验中Data_Collection通用参数
        /// </summary>
        public const string CST_DATA_COLLECTION = "Data_Collection";

        /// <summary>
        /// 界面校验是，对应子单据的Data_Collection
        /// </summary>
        public const string CST_DETAIL_DATA_COLLECTION = "Detail_Data_Collection";
        #endregion 数据校验中Data_Collection通用参数。

        /// <summary>
        /// The value "List_SelectedRowData" uses a different casing and word order from the member
        /// name. Comparisons on string keys are case-sensitive unless the dictionary says
        /// otherwise.
        /// </summary>
        public const string LIST_SELECTED_ROW_DATA = "List_SelectedRowData";
        /// <summary>
        /// The key for list header data has no prefix or underscores, only "ListHeaders".
        /// </summary>
        public const string CST_LISTHEADERS = "ListHeaders";
        /// <summary>
        /// The value is all lower case ("filterschemeid"), so a lookup with "FilterSchemeId"
        /// differs under ordinal comparison.
        /// </summary>
        public const string LIST_FILTERSCHEMEID = "filterschemeid";
        /// <summary>
        /// The key marks whether a request came in through the web API. Its value is
        /// "IsFromWebAPI", distinct from the permission flag key on the next line.
        /// </summary>
        public const string CST_ISFROMWEBAPI = "IsFromWebAPI";
        /// <summary>
        /// The key name differs from its value: the stored text is "IsEnableWebApiFieldPermission".
        /// </summary>
        public const string CST_WEBAPIFIELDPERMISSION = "IsEnableWebApiFieldPermission";
        /// <summary>
        /// The three-character separator "%$%" is a multi-character string. Joining values with it
        /// and splitting on it gives back the parts only when no part itself contains "%$%". For
        /// example, "a%$%b%$%c" splits into "a", "b" and "c".
        /// </summary>
        public const string SplitStr = "%$%";

        #region Apm
        /// <summary>
        /// The key carries an APM trace id; its value matches the member name, "KDApmTraceId".
        /// </summary>
        public  const string CST_KDApmTraceId = "KDApmTraceId";
        #endregion

        /// <summary>
        /// 报表图片缓存Key
        /// </summary>
        public const string DevRpt_Cache_ImageRegion = "DevRpt_Cache_ImageRegion";

        #region 平台请求最大行控制数
        /// <summary>
        /// BOS平台控制，如平台列表表头查询，列表加载数据（含编辑态、分录加载、列表查看）
        /// </summary>
        public const string IsQueryLimited_BOSPlatform = "IsQueryLimited_BOSPlatform";

        /// <summary>
        /// BOS业务层接口下载相关单据点击分录控制，如列表选中下载，打印下载
        /// </summary>
        public const string IsQueryLimited_BillParameter = "IsQueryLimited_BillParameter";

        #endregion

        #region 工作流引擎
        /// <summary>
        /// 工作流引擎规则
        /// </summary>
        public const string BOS_WorkFlowFeatureRule = "BOS_WorkFlowFeatureRule";
        #endregion 工作流引擎

        #region  基础资料 核算项目编码分类与启用编码分类常量
        /// <summary>
        /// 核算项目编码分类标识，默认：1121
        /// </summary>
        public const string Flex_FComboAuxDimFormat = "FComboAuxDimFormat";

        /// <summary>
        /// 仓库编码分类标识，默认：1221
        /// </summary>
        public const string Flex_FComboStockDimFormat = "FComboStockDimFormat";

        /// <summary>
        /// 核算维度编码分类标识，默认：1141
        /// </summary>
        public const string Flex_FComboCheckDimFormat = "FComboCheckDimFormat";
        #endregion

        /// <summary>
        /// 统一的元数据管理器快捷键定义
        /// </summary>
        public const string ApmShortCut = "Control+Alt+Shift+M";

        /// <summary>
        /// 查询时间筛选时，是否是以星期一开始
        /// </summary>
        public const string FirstDayOfWeekIsMonday = "FilterStartDayIsMonday";

        #region 语义搜索相关
        /// <summary>
        /// 语义搜索快捷键
        /// </summary>
        public const string AISearchShortCut = "Control+Shift+S";

        /// <summary>
        /// 语义搜索助手快捷键
        /// </summary>
        public const string AISearchShortCut2 = "Control+Alt+Shift+S";

        /// <summary>
        /// 元数据查看器快捷键
        /// </summary>
        public const string MetaDataWatchShortCut = "Control+Alt+Shift+K";
        #endregion

        #region 快速筛选器相关快捷键定义
        /// <summary>
        /// 快速筛选器的显示控制快捷键。k-控制区域，w-过滤器，y-视图切换，e-快捷筛选器
        /// </summary>
        public const string RqDisplayShortCut = "Control + E";


        /// <summary>
        /// 自定义方案快捷键
        /// </summary>
        public const string RqSchemeSettingShortCut = "Shift + Alt + S";

        /// <summary>
        /// 条件设置快捷键
        /// </summary>
        public const string RqBatchQueryShortCut = "Shift + Alt + Q";  
        #endregion

        /// <summary>
        /// 搜索条件列表显示条件个数设置的枚举ID
        /// </summary>
        public const string SEARCH_PAGESIZE_ENUMFID = "310f71b7-a9b7-4760-9a0c-4c44cd891d0f";

        #region 跨系统通知对接
        /// <summary>
        /// BOS操作提示参数子系统Id
        /// </summary>
        public const string BOS_Operation_OpenParameter_SubSystemId = "BOS_Operation_OpenParameter_SubSystemId";

        /// <summary>
        /// BOS操作名称（Caption_CHS）
        /// </summary>
        public const string BOS_Operation_Name = "BOS_Operation_Name";
        #endregion  跨系统通知对接


        #region  单据追踪
        #region 参数Key
        /// <summary>
        /// 查证追踪过滤模型Session Key
        /// </summary>
        public const string FTrack_FilterModle = "FTrack_FilterModel";

        /// <summary>
        /// 查证追踪列表数据集合SessionKey
        /// </summary>
        public const string FTrack_ListDatas = "FTrack_ListDatas";

        /// <summary>
        /// 笔查上查过滤Key
        /// </summary>
        public const string FTrack_FilterTrackUp = "FilterTrackUp";

        /// <summary>
        /// 笔查下查过滤Key
        /// </summary>
        public const string FTrack_FilterTrackDown = "FilterTrackDown";

        /// <summary>
        /// 笔查会话管理器SessionKey
        /// </summary>
        public const string FTrack_SessionMgr = "FTrack_SessionMgr";

        /// <summary>
        /// 查证追踪过滤服务对象SessionKey
        /// </summary>
        public const string FTrack_FilterService = "FTrack_FilterService";

        /// <summary>
        /// 单据追踪的操作编码
        /// </summary>
        public const string FTrack_OperationNumber = "FTrack_OperationNumber";

        #endregion
        #endregion  单据追踪

        #region  BIllForgaldeRo Parameter Key

        /// <summary>
        /// 不同交互实体ID中，是否将选中的目标实体变更当前BillFormServie中的实体（BF_Operation_OpenParameter 中的FormId)
        /// </summary>
        public const string BF_Operation_IsSwitchEntityBySelectBillQuery = "__BF_Operation_IsSwitchEntityBySelectBillQuery";

        #endregion  BIllForgaldeRo Parameter Key

        #region 属性上传插件下载类型枚举
        /// <summary>
        /// The download-type codes are strings, not an enum. This one is "1", so a comparison
        /// against the integer 1 or against "01" will not match.
        /// </summary>
        public const string CVPMKTYPE_MASKING = "1";
        /// <summary>
        /// The second download-type code is the string "2". Keep it distinct from
        /// CVPMKTYPE_MASKING, which is "1".
        /// </summary>
        public const string CVPMKTYPE_CLICK2VIEW = "2";
        #endregion 属性上传插件下载类型枚举

        #region  自动生成框接口信息
        /// <summary>
        /// The key for lookup-box settings, wrapped in underscores and all lower case:
        /// "_lookupsetting_".
        /// </summary>
        public const string CST_LOOKUP_SETTING = "_lookupsetting_";

        #endregion 自动生成框接口信息

        #region 打开管理链接配置项
        /// <summary>
        /// The configuration key for showing the call link. Its value has a "KD_" prefix and
        /// differs from the member name.
        /// </summary>
        public const string CST_FLOWCONTROL_SHOWCALLLINK = "KD_FlowControl_ShowCallLink";
        #endregion

        #region 批量单据提交按钮后显示提示 及点击结果按钮后，打开批量提交状态查看页面
        /// <summary>
        /// The key holds batch-commit progress status, which the region describes as used to open
        /// the batch submit status page.
        /// </summary>
        public const string CST_PROGRESSBATCHCOMMITSTATUS = "_ProgressBatchCommitStatus_";
        #endregion

        #region 操作结果提示对话框点击关闭时，触发的回调JS的Key值
        /// <summary>
        /// The key under which the JavaScript callback for closing the operation-result dialog is
        /// stored. The value equals the member name.
        /// </summary>
        public const string BOS_OPResultMsg_CallBackFuncKey = "BOS_OPResultMsg_CallBackFuncKey";
        #endregion

        /// <summary>
        /// The key records the paste-blocking status, in the underscore-wrapped form
        /// "_BlockPastingStatus_".
        /// </summary>
        public const string CST_BLOCKPASTINGSTATUS = "_BlockPastingStatus_";

        /// <summary>
        /// Groups toolbar-related keys. The class is static, so it cannot be instantiated and
        /// exists only to namespace its constant and helper.
        /// </summary>
        public static class ToolBarConst 
        {
            /// <summary>
            /// 新的帮助按钮之后的结尾处理函数
            /// </summary>
            public const string TOOLBAR_NEWHELPERKEYSTUFF = "__defnewhepler__";

            /// <summary>
            /// Builds the key for a toolbar's new help item by appending TOOLBAR_NEWHELPERKEYSTUFF
            /// to toolbarKey. For example, "tbMain" becomes "tbMain__defnewhepler__".
            /// </summary>
            public static string GetToolBarNewHelpItemConst(string toolbarKey)
            {
                // C# string concatenation treats a null toolbarKey as empty, so null gives just
                // "__defnewhepler__" and does not throw. An empty key gives the same result.
                return toolbarKey + TOOLBAR_NEWHELPERKEYSTUFF;
            }
        }

        /// <summary>
        /// Bill option keys used as field-style names. Each value starts with "F" and follows the
        /// member name, for example SaveAndNew maps to "FSaveAndNew".
        /// </summary>
        public static class BillOptionKeyConst 
        {
            /// <summary>
            /// 保存并提交
            /// </summary>
            public const string SaveAndSubmit = "FSaveAndSubmit";

            /// <summary>
            /// 保存并新增
            /// </summary>
            public const string SaveAndNew = "FSaveAndNew";

            /// <summary>
            /// 提交并审核
            /// </summary>
            public const string SubmitAndAudit = "FSubmitAndAudit";

            /// <summary>
            /// 列表打印直接进模板选择界面。
            /// </summary>
            public const string FLISTSHOWSELECTTEMPLATE = "FListShowSelectTemplate";

            /// <summary>
            /// 编辑界面打印直接进模板选择界面。
            /// </summary>
            public const string FSHOWSELECTTEMPLATE = "FShowSelectTemplate";

            /// <summary>
            /// 列表界面打印直接设置打印页数
            /// </summary>
            public const string FLISTSETPRINTNUMBER = "FListSetPrintNumber";
        }

        /// <summary>
        /// Names of custom parameters passed between operations, covering workflow, invalid tree
        /// nodes, the message concentrator and batch submit/audit state.
        /// </summary>
        public static class CustomParaConst 
        {
            /// <summary>
            /// This custom parameter key's value equals its member name.
            /// </summary>
            public const string SIServiceParaKey = "SIServiceParaKey";

            /// <summary>
            /// The custom parameter key for workflow document status.
            /// </summary>
            public const string WorkflowDocumentStatusKey = "WorkflowDocumentStatusKey";

            /// <summary>
            /// The custom parameter key for workflow batch control.
            /// </summary>
            public const string WorkflowBatchControlKey = "WorkflowBatchControlKey";

            /// <summary>
            /// This key has no "Key" suffix in either its name or its value, unlike its neighbours.
            /// </summary>
            public const string WorkflowCancelOperation = "WorkflowCancelOperation";

            /// <summary>
            /// The custom parameter key for workflow submit status; value and member name are the
            /// same text.
            /// </summary>
            public const string WorkflowSubmitStatusKey = "WorkflowSubmitStatusKey";

            /// <summary>
            /// 无效共单据范围域的TreeView节点的Key
            /// </summary>
            public const string TreeNodeInvalid = "invalid";

            /// <summary>
            /// 消息集中器是否需要抓取全集
            /// </summary>
            public const string MessageConcentratorGetProKey = "_GetMessage_";

            /// <summary>
            /// The value adds a "BOS_" prefix in front of the member name, giving
            /// "BOS_IsBusyBySubmitAudit".
            /// </summary>
            public const string IsBusyBySubmitAudit = "BOS_IsBusyBySubmitAudit";

            /// <summary>
            /// 批量工作流提交审核画面的当前列表页面的过滤条件为空时引起的数据行藏匿问题。
            /// </summary>
            public const string ListFirstInNoQueryData = "ListFirstInNoQueryData";
        }

        /// <summary>
        /// Holds two families of strings. Restult_ members are field names in an upload result, and
        /// Convert_ members are file conversion states.
        /// </summary>
        public static class FileServerConst 
        {
            /// <summary>
            /// The field name in an upload result that holds the upload outcome. It is spelled
            /// "UploadResult" even though the member prefix is Restult_.
            /// </summary>
            public const string Restult_UploadResult = "UploadResult";

            /// <summary>
            /// The field name "Success" inside the upload result.
            /// </summary>
            public const string Restult_Success = "Success";

            /// <summary>
            /// The field name "FileId" inside the upload result, which identifies the stored file.
            /// </summary>
            public const string Restult_FileId = "FileId";

            /// <summary>
            /// This conversion state's value, "NotSupportFileReview", is longer than its member
            /// name suggests, so match against the constant.
            /// </summary>
            public const string Convert_NotSupport = "NotSupportFileReview";

            /// <summary>
            /// This state starts with a lower-case letter ("convertError"), unlike the other
            /// Convert_ values. Case-sensitive comparisons must use this exact text.
            /// </summary>
            public const string Convert_Error = "convertError";

            /// <summary>
            /// The conversion state "Converting", which marks a conversion still in progress.
            /// </summary>
            public const string Convert_Converting = "Converting";

            /// <summary>
            /// The conversion state "NotConvert".
            /// </summary>
            public const string Convert_NotConvert = "NotConvert";
        }

        /// <summary>
        /// Names of plugin methods. Each value is a method name as plain text, for example
        /// "LoadData".
        /// </summary>
        public  static class MethodNameConst 
        {
            /// <summary>
            /// 获取列表业务数据的插件方法
            /// </summary>
            public const string MethodName_LoadData = "LoadData";
            /// <summary>
            /// 取消传参前获取列表业务数据的插件方法
            /// </summary>
            public const string MethodName_CloseForm = "CloseForm";
        }

        /// <summary>
        /// Field and setting names for report metadata. Most are "F"-prefixed column-style names,
        /// and several come in _CHS, _CHT and _EN variants for each display language.
        /// </summary>
        public static class ReportTable 
        {
            /// <summary>
            /// The report setting key "AccordingName", with a value equal to its name.
            /// </summary>
            public const string AccordingName = "AccordingName";

            /// <summary>
            /// CrossColumnFields and CrossRowFields are separate keys for the two axes of a cross
            /// table.
            /// </summary>
            public const string CrossColumnFields = "CrossColumnFields";

            /// <summary>
            /// The key for fields placed on the row axis of a cross table.
            /// </summary>
            public const string CrossRowFields = "CrossRowFields";

            /// <summary>
            /// The report setting that says whether the filter is hidden.
            /// </summary>
            public const string DoNotShowFilter = "DoNotShowFilter";

            /// <summary>
            /// The report field for the base class type id.
            /// </summary>
            public const string FBaseClassTypeID = "FBaseClassTypeID";

            /// <summary>
            /// FBaseDataSourceID and FBaseDataSourceType are two keys, one for the id and one for
            /// the type.
            /// </summary>
            public const string FBaseDataSourceID = "FBaseDataSourceID";

            /// <summary>
            /// The key for the base data source type.
            /// </summary>
            public const string FBaseDataSourceType = "FBaseDataSourceType";

            public const string FCanInput = "FCanInput";

            /// <summary>
            /// FCaption is the caption field without a language suffix. The next three members add
            /// _CHS, _CHT and _EN for each language.
            /// </summary>
            public const string FCaption = "FCaption";

            public const string FCaption_CHS = "FCaption_CHS";

            public const string FCaption_CHT = "FCaption_CHT";

            public const string FCaption_EN = "FCaption_EN";

            /// <summary>
            /// The column caption field without a language suffix. Its language variants follow the
            /// same three-suffix pattern as FCaption.
            /// </summary>
            public const string FColCaption = "FColCaption";

            public const string FColCaption_CHS = "FColCaption_CHS";

            public const string FColCaption_CHT = "FColCaption_CHT";

            public const string FColCaption_EN = "FColCaption_EN";

            /// <summary>
            /// The column name field. It is distinct from FFieldName and FDSPFieldName, which name
            /// other field roles.
            /// </summary>
            public const string FColName = "FColName";

            public const string FColType = "FColType";

            public const string FCommonFilter = "FCommonFilter";

            public const string FCompareType = "FCompareType";

            /// <summary>
            /// The report key for a filter condition.
            /// </summary>
            public const string FCondition = "FCondition";

            public const string FContrlExt = "FContrlExt";

            public const string FCtlType = "FCtlType";

            /// <summary>
            /// FDataSourceID is a separate key from FBaseDataSourceID. The two must not be swapped.
            /// </summary>
            public const string FDataSourceID = "FDataSourceID";

            /// <summary>
            /// The stored key is "FDataSourceType", without the "ID" that the member name carries.
            /// </summary>
            public const string FDataSourceTypeID = "FDataSourceType";

            public const string FDefaultFilter = "FDefaultFilter";

            /// <summary>
            /// The plain description field; its language variants are the members that follow.
            /// </summary>
            public const string FDescription = "FDescription";

            public const string FDescription_CHT = "FDescription_CHT";

            public const string FDescription_EN = "FDescription_EN";

            public const string FDisplayValue = "FDisplayValue";

            public const string FDSPFieldName = "FDSPFieldName";

            /// <summary>
            /// The report key for a field name.
            /// </summary>
            public const string FFieldName = "FFieldName";

            public const string FFieldType = "FFieldType";

            public const string FFilter = "FFilter";

            public const string FFixFilter = "FFixFilter";

            public const string FFNDFieldName = "FFNDFieldName";

            public const string FFormat = "FFormat";

            /// <summary>
            /// The generic key "FID", used for a report record id.
            /// </summary>
            public const string FID = "FID";

            public const string FIndex = "FIndex";

            public const string FKey = "FKey";

            public const string FKeyword = "FKeyword";

            public const string FKeywordType = "FKeywordType";

            /// <summary>
            /// The report key for the list template id.
            /// </summary>
            public const string FListTplID = "FListTplID";

            public const string FLookUpClassID = "FLookUpClassID";

            public const string FLookUpType = "FLookUpType";

            /// <summary>
            /// The report key for whether a field must be filled in.
            /// </summary>
            public const string FMustInput = "FMustInput";

            /// <summary>
            /// The name field without a language suffix. The next three members are its _CHS, _CHT
            /// and _EN variants.
            /// </summary>
            public const string FName = "FName";

            public const string FName_CHS = "FName_CHS";

            public const string FName_CHT = "FName_CHT";

            public const string FName_EN = "FName_EN";

            public const string FNeedFilter = "FNeedFilter";

            public const string FObjectTypeID = "FObjectTypeID";

            public const string FPrintDirect = "FPrintDirect";

            public const string FReport = "FReport";

            public const string FReportID = "FReportID";

            public const string FReportType = "FReportType";

            public const string FReportView = "FReportView";

            public const string FRightObjectType = "FRightObjectType";

            public const string FSchemeID = "FSchemeID";

            public const string FSelectedPage = "FSelectedPage";

            /// <summary>
            /// The key for report SQL text. UseTestSql, further down, is a separate flag key.
            /// </summary>
            public const string FSQL = "FSQL";

            public const string FSRCFieldName = "FSRCFieldName";

            public const string FSRCTableName = "FSRCTableName";

            /// <summary>
            /// The value "FSRCTableNameAS" ends in "AS", which keeps it distinct from FSRCTableName
            /// on the line above.
            /// </summary>
            public const string FSRCTableNameAS = "FSRCTableNameAS";

            /// <summary>
            /// FSubSysID and FSubSystemID are two distinct keys, and data written under one is not
            /// read under the other.
            /// </summary>
            public const string FSubSysID = "FSubSysID";

            /// <summary>
            /// The key for the subsystem id, spelled out in full.
            /// </summary>
            public const string FSubSystemID = "FSubSystemID";

            public const string FTableID = "FTableID";

            public const string FTableName = "FTableName";

            public const string FTopClassID = "FTopClassID";

            public const string FUserDefine = "FUserDefine";

            public const string FValue = "FValue";

            public const string FValueType = "FValueType";

            public const string FVisible = "FVisible";

            public const string FWizardProfile = "FWizardProfile";

            public const string HasBaseFiler = "HasBaseFiler";

            /// <summary>
            /// Unlike most ReportTable members, this value is a table-style name,
            /// "t_BOS_DevReport", rather than a copy of the member name.
            /// </summary>
            public const string ICClassDevReport = "t_BOS_DevReport";


            /// <summary>
            /// This value is also a table-style name, "t_BOS_DevReportDataSource".
            /// </summary>
            public const string ICClassDevReportDataSource = "t_BOS_DevReportDataSource";


            /// <summary>
            /// This member's value equals its name, unlike the two table-style values above it.
            /// </summary>
            public const string ICClassSqlReport = "ICClassSqlReport";

            public const string ICClassSqlReportDesc = "ICClassSqlReportDesc";

            /// <summary>
            /// The setting for the report view mode of a list report.
            /// </summary>
            public const string ListReportViewMode = "ListReportViewMode";

            public const string OrderByFields = "OrderByFields";

            public const string ReportDesignMode = "ReportDesignMode";

            public const string SelPage = "SelPage";

            /// <summary>
            /// SumBasicFields and SumFields are separate keys for two sets of summed fields.
            /// </summary>
            public const string SumBasicFields = "SumBasicFields";

            public const string SumFields = "SumFields";

            public const string TableInfo = "TableInfo";

            /// <summary>
            /// The key that holds a row count limit for the report.
            /// </summary>
            public const string TopCount = "TopCount";

            /// <summary>
            /// The flag key that says whether the test SQL is used.
            /// </summary>
            public const string UseTestSql = "UseTestSql";
        }

        /// <summary>
        /// Report type codes. Every value uses the prefix "TREPORT_", while the member names use
        /// "TYPEREPORT_".
        /// </summary>
        public static class ReportType 
        {
            /// <summary>
            /// The report type code for a bill report.
            /// </summary>
            public const string TYPEREPORT_BILL = "TREPORT_BILL";

            /// <summary>
            /// The report type code for a data-source report.
            /// </summary>
            public const string TYPEREPORT_DataSource = "TREPORT_DataSource";

            /// <summary>
            /// The report type code for a list report.
            /// </summary>
            public const string TYPEREPORT_LIST = "TREPORT_LIST";

            /// <summary>
            /// The spelling "SimlpeSQL" is part of the stored value, so comparisons must use this
            /// exact text.
            /// </summary>
            public const string TYPEREPORT_SimlpeSQL = "TREPORT_SimlpeSQL";

            /// <summary>
            /// The report type code for a plain SQL report.
            /// </summary>
            public const string TYPEREPORT_SQL = "TREPORT_SQL";

            /// <summary>
            /// The report type code for a table report.
            /// </summary>
            public const string TYPEREPORT_TABLE = "TREPORT_TABLE";
        }

        /// <summary>
        /// FileServer is the registry key name under which a file-server class name is stored.
        /// Every other member is an assembly-qualified type name in "Namespace.Type, Assembly"
        /// form, all in the Kingdee.BOS.Business.PlugIn assembly. That form is what Type.GetType
        /// accepts to load a type from a named assembly.
        /// </summary>
        public static class StorageServicePlugIn
        {
            //服务注册表key
            public const string FileServer = "FileServerClassName";

            /// <summary>
            /// 云存储类路径
            /// </summary>
            public const string KingdeeStorage = "Kingdee.BOS.Business.PlugIn.FileServer.KingdeeCloudStorageServicePlugin, Kingdee.BOS.Business.PlugIn";

            /// <summary>
            /// AWS S3类路径
            /// </summary>
            public const string AWSStoragea = "Kingdee.BOS.Business.PlugIn.FileServer.AWSCloudStorageServicePlugin, Kingdee.BOS.Business.PlugIn";

            /// <summary>
            /// 企业云存储类路径
            /// </summary>
            public const string KingdeeEntpStorage = "Kingdee.BOS.Business.PlugIn.FileServer.KingdeeEntpCloudStorageServicePlugin, Kingdee.BOS.Business.PlugIn";

            /// <summary>
            /// 华为Obs存储类路径
            /// </summary>
            public const string HuaWeiObs = "Kingdee.BOS.Business.PlugIn.FileServer.HuaWeiObsServicePlugin, Kingdee.BOS.Business.PlugIn";

            /// <summary>
            /// 阿里Oss存储类路径
            /// </summary>
            public const string ALiOss = "Kingdee.BOS.Business.PlugIn.FileServer.ALiOssServicePlugin, Kingdee.BOS.Business.PlugIn";

            /// <summary>
            /// 腾讯Cos存储类路径
            /// </summary>
            public const string TencentCos = "Kingdee.BOS.Business.PlugIn.FileServer.TencentCosServicePlugin, Kingdee.BOS.Business.PlugIn";

            /// <summary>
            /// 天翼Zos存储类路径
            /// </summary>
            public const string TianYiZos = "Kingdee.BOS.Business.PlugIn.FileServer.TianYiZosServicePlugin, Kingdee.BOS.Business.PlugIn";

            /// <summary>
            /// Ftp文件服务类路径
            /// </summary>
            public const string FtpFile = "Kingdee.BOS.Business.PlugIn.FileServer.FtpFileServicePlugin, Kingdee.BOS.Business.PlugIn";

        }

    }


}
