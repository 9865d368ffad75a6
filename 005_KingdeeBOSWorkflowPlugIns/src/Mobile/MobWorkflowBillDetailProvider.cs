/*
 * Builds the data behind a mobile approval and bill detail page and sends it to the client page
 * script. A caller sets the identifiers (AssignId or InstId, KeyValue or PkValue, ListFormId,
 * Custparam) and calls InitBillDetailData. That method loads the bill detail JSON and resolves the
 * process instance id. It then fills the attachment and image lists, the header and entry JSON,
 * the approval route and the bottom menu, in an order where later steps read what earlier ones
 * stored. The Load…InPage methods then push the accumulated JSON objects to the client through
 * InvokeMobileClientJsMethod, and GetMobileShowParameter turns a clicked menu key into the
 * parameters of the form to open. Shared state includes BillDetail and BillData, the pk type and
 * _procInstId, and AttachmentDict and FileDict; header building, entry building, route receivers
 * and downloads all read the same entries. Many helpers are static so other pages can reuse them
 * with their own view and bill detail.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.ShareCenter.PlugIn.Args;
using Kingdee.BOS.FileServer.Core;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity.Menu;
using Kingdee.BOS.Mobile.Web;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.FileServer;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Engine;
using Kingdee.BOS.Workflow.Enums;
using Kingdee.BOS.Workflow.Kernel;
using Kingdee.BOS.Workflow.Models.Chart;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.Mobile;
using Kingdee.BOS.Workflow.Models.NotePrint;
using Kingdee.BOS.Workflow.Runtime;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    /// <summary>
    /// 移动审批流单据详情 - 供给数据
    /// </summary>
    public class MobWorkflowBillDetailProvider
    {
        #region Const

        /// <summary>
        /// XFORM-跟踪布局key
        /// </summary>
        public const string FTRACKLAYOUTKEY = "FTRACKLAYOUT";

        /// <summary>
        /// XFORM-上跟踪按钮key
        /// </summary>
        public const string FUPTRACKBTNKEY = "FUPTRACKLABLE";

        /// <summary>
        /// XFORM-下跟踪按钮key
        /// </summary>
        public const string FDOWNTRACKBTNKEY = "FDOWNTRACKLABLE";

        /// <summary>
        /// XFORM-底部扩展按钮布局
        /// </summary>
        public const string FEXTENDLAYOUTKEY = "FEXTENDLAYOUT";

        /// <summary>
        /// XFORM-底部扩展按钮文本
        /// </summary>
        public const string FEXTENDLABLEKEY = "FEXTENDLABLE";

        /// <summary>
        /// XFORM-MK控件
        /// </summary>
        public const string FMKCTLKEY = "FMKCTL";

        /// <summary>
        /// XFORM-MK提示关闭按钮
        /// </summary>
        public const string FMKTIPSCLOSEKEY = "FMKTIPSCLOSE";

        /// <summary>
        /// XFORM-MK布局
        /// </summary>
        public const string FMKFLOWLAYOUTKEY = "FMKFLOWLAYOUT";

        /// <summary>
        /// XFORM-MK提示标签
        /// </summary>
        public const string FMKTIPSKEY = "FMKTIPS";

        #endregion Const

        #region Field

        #region Params

        /// <summary>
        /// Raw custom parameter string. The Custparam setter splits it into _custParamDict through
        /// GetCustParamDict every time it is assigned.
        /// </summary>
        private string _custparam;

        /// <summary>
        /// Map built from Custparam. Each ';'-separated piece is a "key@value" pair, and a piece
        /// with no '@' maps the key to itself.
        /// </summary>
        private Dictionary<string, string> _custParamDict;

        /// <summary>
        /// 最大单据体显示行数，超过该行数的单据体全部折叠
        /// </summary>
        private int _maxBillBodyRow;

        /// <summary>
        /// 单据体默认最大显示行数
        /// </summary>
        private int _defaultMaxBillBodyRow = 10;

        public string LightAppId = "10681";

        /// <summary>
        /// Name of the property inside the bill's DocBody object that holds the main entry rows. It
        /// is also the key under which the main body is stored in BillBodyList, so main-body
        /// lookups use this value, not the entry key.
        /// </summary>
        public string BillBodyKey = "BillBody";

        /// <summary>
        /// Layout and menu control keys that ControlBindHtmlTemplateProp decorates with CSS class
        /// names. Setting any of them to blank skips that control.
        /// </summary>
        public string BillInfoLayoutKey = "FFLOWLAYOUTBILLINFO";

        public string BillContentLayoutKey = "FFLOWLAYOUTBILLCONTENT";

        public string BillHeadMainLayoutKey = "FFLOWLAYOUTBILLHEADMAIN";

        public string TabMenuKey = "FTABMENUFIELD";

        public string TopMenuKey = "FTOPMENU";

        public string ListFormId = string.Empty;

        /// <summary>
        /// Copied into every show parameter by GetMobileShowParameter through
        /// MobileHelper.SetFilterParameter.
        /// </summary>
        public FilterData FilterData = new FilterData();

        /// <summary>
        /// Section switches read by InitBillDetailData, and for header and body also by
        /// InitBillData. Turning one off skips both the cache-clearing step and the load for that
        /// section.
        /// </summary>
        public bool IsInitBillData = true;

        public bool IsInitImageSystemData = true;

        public bool IsInitAttachmentData = true;

        public bool IsInitApprovalRoutePathData = true;

        public bool IsInitTabMenuList = true;

        public bool IsInitBillHeaderData = true;

        public bool IsInitBillBodyData = true;

        /// <summary>
        /// Passed to WfProvider.InitBillHeaderData as its header row limit.
        /// </summary>
        public int MaxBillHeadRow = 4;

        #endregion Params

        #region 表单相关属性

        /// <summary>
        /// 单据体实体列表
        /// 每个单据体别包装成一个Json对象包含数据表格相关信息
        /// Key为单据体标识，Value为单据体数据表格Json
        /// </summary>
        private readonly Dictionary<string, JSONObject> _billBodyList = new Dictionary<string, JSONObject>();

        /// <summary>
        /// Three-state flag. The IsMobileApproval getter reads null as true, but the key-value
        /// branch of GetBillDetailData reads null as false and then chooses BillView visibility.
        /// </summary>
        private bool? _isMobileApproval;

        /// <summary>
        /// Cache behind WfUserSettingModel. Its ApprovalRouteSort decides the order in which
        /// GetFlowInfoJsonData emits activities and receivers.
        /// </summary>
        private MobileWfUserSettingModel _wfUserSettingModel;

        private MobileWFProvider _wfProvider;

        /// <summary>
        /// Outer key is an entry key, as InitBillBodyData looks it up for each body. It is filled
        /// by reference when GetAttachment calls the WfProvider attachment loaders.
        /// </summary>
        private ConcurrentDictionary<string, ConcurrentDictionary<string, JSONArray>> _entryAttachmentDict;

        /// <summary>
        /// Optional extension. When set, its IsShowDiscussMenu receives the computed flag and its
        /// answer decides whether the discuss menu is added.
        /// </summary>
        public AbstractMobileWorkflowExtensionPlugIn ExtensionPlugIn;

        /// <summary>
        /// Set in InitTabMenuList from FEnablePrintTemplate, but only when the mobile form config
        /// enables export. Otherwise it keeps its earlier value.
        /// </summary>
        public bool _isEnablePrintTemplate;

        private DynamicObject _businessData;

        /// <summary>
        /// Callback handed to both XBillDetailService loaders in GetBillDetailData.
        /// </summary>
        public Action<DynamicObject> AfterLoadFormData;

        private readonly MobileXTProvider _mobileXtProviderHelpr;

        /// <summary>
        /// Photo map built at the end of GetFlowInfoJsonData and sent as userPhotos by
        /// LoadApprovalRouteInPage. It stays null until a non-empty route has been processed.
        /// </summary>
        private JSONObject _approvalReceiverPhotos;

        /// <summary>
        /// Context that decides which extension buttons are visible. SetDistributionParam may set
        /// it from custom parameters first; GetBillDetailData then sets or completes it from the
        /// open mode and assignment status; SetExtOpMenuVisibility reads it.
        /// </summary>
        private MobApprovalExtOpVisibility? _extOpVisibility;

        private readonly AttachmentWrapper _attachmentWrapperHelper;

        /// <summary>
        /// Count returned by GetFilesInFileServer plus GetFilesInDataBase during
        /// InitAttachmentData. It is part of AttachmentCount.
        /// </summary>
        private int _fileTotalInFileServer;

        /// <summary>
        /// Result of the image page permission check, computed on the first ShowImageSystem call
        /// and reused afterwards together with _ascGetImagePageMessge.
        /// </summary>
        private bool? _ascGetImagePagePassed;

        private string _ascGetImagePageMessge;

        /// <summary>
        /// Callback given the "more" menu list in InitTabMenuList just before the bottom menu is
        /// assembled, so a caller can add, remove or reorder items.
        /// </summary>
        public Action<List<BaseTabMenu>> BeforeBuildTabMenuItemList;

        #endregion 表单相关属性

        #region 页面展示相关属性

        #region 单据体列表

        /// <summary>
        /// 单据表头列表
        /// 单据表头被组织成标签<名称,文本>
        /// </summary>
        public JSONArray BillHeaderList = new JSONArray();

        /// <summary>
        /// 更多单据表头信息
        /// </summary>
        public JSONArray BillHeaderOtherList = new JSONArray();


        #endregion 单据体列表

        #region 单据体

        /// <summary>
        /// 移动端生成PDF/图片格式
        /// </summary>
        public string _printType = "pdf";

        /// <summary>
        /// 单据名称
        /// </summary>
        public string BillName = string.Empty;

        /// <summary>
        /// 单据编号
        /// </summary>
        public string BillNo = string.Empty;

        /// <summary>
        /// 单据数据
        /// </summary>
        public JSONObject BillData = new JSONObject();

        /// <summary>
        /// 多维单据体集合
        /// </summary>
        public readonly ConcurrentDictionary<string, JSONObject> BillMultiBodyDict = new ConcurrentDictionary<string, JSONObject>();

        /// <summary>
        /// 印章
        /// 用于存储已检查过的语言印章图片，避免重复检查
        /// <语言印章图片路径，是否存在该图片>
        /// </summary>
        public readonly IDictionary<string, bool> StampDict = new Dictionary<string, bool>();

        #endregion 单据体

        #region 底部菜单

        /// <summary>
        /// 是否以卡片样式显示分录
        /// </summary>
        public bool EnableCardStyle = true;

        /// <summary>
        /// 最多显示的标签菜单数量
        /// </summary>
        public int DefaultDisplayTabMenuNum = 2;

        /// <summary>
        /// 是否加载讨论菜单
        /// </summary>
        public bool IsLoadDiscussMenu = true;

        /// <summary>
        /// 是否显示底部菜单
        /// </summary>
        public bool IsShowBottomMenu = true;


        /// <summary>
        /// 是否显示审批流底部菜单
        /// </summary>
        private bool _showFlowBottomMenu = true;

        /// <summary>
        /// 底部菜单列表
        /// </summary>
        public List<BaseTabMenu> TabMenuList = new List<BaseTabMenu>();

        /// <summary>
        /// 审批扩展按钮
        /// </summary>
        public readonly Dictionary<string, JSONObject> ExtOpDict = new Dictionary<string, JSONObject>();

        #endregion 底部菜单

        #region 审批菜单

        /// <summary>
        /// 是否启用单据体行点击
        /// key：单据体标识
        /// </summary>
        public readonly Dictionary<string, bool> EnableRowClickByEntryKeys = new Dictionary<string, bool>();

        /// <summary>
        /// Upper-cased keys of the actions in the bill's DealList, filled by InitTabMenuList.
        /// GetMobileShowParameter uses it to decide whether an approval action shows its form.
        /// </summary>
        private readonly Dictionary<string, bool> _approvalTabMenuKeyDict = new Dictionary<string, bool>();

        #endregion 审批菜单

        #region 审批路线

        /// <summary>
        /// Handed with the receiver ids to MobileXtProviderHelpr.GetPersonImgsByUserIds when route
        /// photos are fetched.
        /// </summary>
        public readonly IDictionary<int, DynamicObject> UserXtPersonDict = new Dictionary<int, DynamicObject>();

        /// <summary>
        /// Receiver id strings per activity, keyed by activityRound, i.e. the activity's position
        /// in ApprovalRouteList.
        /// </summary>
        public readonly IDictionary<int, List<string>> ApprovalReceiverDict = new Dictionary<int, List<string>>();

        /// <summary>
        /// Every positive receiver id met while building the route, duplicates included.
        /// GetAllApprovalReceiverIds removes the duplicates before use.
        /// </summary>
        public readonly IList<int> AllApprovalReceiverIds = new List<int>();

        /// <summary>
        /// Activity list behind the route. InitApprovalRoutePath replaces it only when the service
        /// returns a non-null list.
        /// </summary>
        public IList<ChartActivityInfo> ApprovalRoutePath = new List<ChartActivityInfo>();

        /// <summary>
        /// One JSON object per activity in display order. GetFlowInfoJsonData clears and rebuilds
        /// it on each call.
        /// </summary>
        public readonly IList<JSONObject> ApprovalRouteList = new List<JSONObject>();

        #endregion 审批路线

        #region 附件图片

        /// <summary>
        /// Optional pending loads keyed by section. Each Init method takes the result of its entry
        /// and removes it, and falls back to a direct load when no entry exists.
        /// </summary>
        public readonly ConcurrentDictionary<MobWorkflowBillDetailProvider.TaskKeyType, Task> TaskDict = new ConcurrentDictionary<MobWorkflowBillDetailProvider.TaskKeyType, Task>();

        public readonly Dictionary<string, JSONObject> ImageSystemDict = new Dictionary<string, JSONObject>();

        /// <summary>
        /// Attachment JSON keyed by attID. It is shared with header and body building, route
        /// receiver attachments and DownLoadAttachment, which resolve clicked attachments through
        /// it.
        /// </summary>
        public readonly Dictionary<string, JSONObject> AttachmentDict = new Dictionary<string, JSONObject>();

        public readonly List<JSONObject> ImgAttachmentList = new List<JSONObject>();

        public readonly List<JSONObject> FileAttachmentList = new List<JSONObject>();

        /// <summary>
        /// Raw database field items, including their byte "value", keyed by the generated attID.
        /// GetDownloadFileUrlByDataBase writes these bytes to a temp file when the user downloads
        /// one.
        /// </summary>
        public readonly Dictionary<string, JSONObject> FileDict = new Dictionary<string, JSONObject>();

        #endregion 附件图片

        #region 页面数据

        /// <summary>
        /// Payload objects kept across calls. Each Load…InPage method overwrites its keys and
        /// passes the object to the client script.
        /// </summary>
        public readonly JSONObject StatusStampJson = new JSONObject();

        public readonly JSONObject AttachmentInfoJson = new JSONObject();

        public readonly JSONObject FlowInfoJson = new JSONObject();

        public readonly JSONObject BillHeaderJson = new JSONObject();

        public readonly JSONObject BillBodyJson = new JSONObject();

        #endregion 页面数据

        #endregion 页面展示相关属性

        #region 服务标识

        /// <summary>
        /// 根据工作流引擎id查询单据时的标识
        /// </summary>
        public string InstIdKey = "InstId";

        /// <summary>
        /// 根据待办id查询单据时的标识
        /// </summary>
        public string AssignIdKey = "AssignId";

        /// <summary>
        /// 待办id或流程实例id
        /// </summary>
        public string AssignPkValue = string.Empty;

        #endregion 服务标识

        /// <summary>
        /// 获取单据分录整行数据集合的pk集合
        /// </summary>
        public List<string> PkList = new List<string>();

        /// <summary>
        /// Host view. It is the source of Context and the target of every client script call,
        /// control lookup and form opening.
        /// </summary>
        private readonly Kingdee.BOS.Mobile.IMobileView _view;


        /// <summary>
        /// 是否在按钮单击后展示表单，false时，下一步操作在按钮操作事件中业务方控制
        /// </summary>
        public bool IsShowFormOnButtonClick = false;

        #endregion Field

        #region Property

        /// <summary>
        /// Pk值类型
        /// </summary>
        private string _pkValueType = string.Empty;

        /// <summary>
        /// 当前流程实例id
        /// </summary>
        protected string _procInstId = "";

        /// <summary>
        /// 是否需要进入每个分录行的详情页
        /// </summary>
        public bool IsGotoList = true;

        /// <summary>
        /// 单据名称
        /// </summary>
        public string FormName = string.Empty;

        /// <summary>
        /// 单据的Pk值
        /// </summary>
        public string PkValue { get; set; }

        /// <summary>
        /// 当前Pk值的类型
        /// </summary>
        public string PkValueType
        {
            get
            {
                // Set only by the InstId and AssignId setters and by GetBillDetailData. A blank
                // value means the bill was opened by key value, and InitTabMenuList then builds
                // only the "more" menus.
                return _pkValueType;
            }
        }

        /// <summary>
        /// 表单标识
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 单据详情对象json中的单据标识
        /// </summary>
        public string BillFormId
        {
            get
            {
                // Empty before BillDetail has loaded. Afterwards it is the FormId stored in the
                // detail JSON, or empty if that key is absent.
                if (BillDetail == null)
                {
                    return string.Empty;
                }

                string billFormId;
                BillDetail.TryGetValue("FormId", string.Empty, out billFormId);
                return billFormId;
            }
        }

        /// <summary>
        /// 单据主键
        /// </summary>
        public string KeyValue { get; set; }

        /// <summary>
        /// 单据详情对象json中的单据主键
        /// </summary>
        public string BillKeyValue
        {
            get
            {
                // Same pattern as BillFormId. GetBillDetailData copies this into KeyValue after
                // loading by assignment or instance id.
                if (BillDetail == null)
                {
                    return string.Empty;
                }

                string billKeyValue;
                BillDetail.TryGetValue("KeyValue", string.Empty, out billKeyValue);
                return billKeyValue;
            }
        }

        /// <summary>
        /// 自定义参数
        /// </summary>
        public string Custparam
        {
            get
            {
                return _custparam;
            }
            set
            {
                // Assigning rebuilds the dictionary at once, so CustParamDict never lags behind
                // the string.
                _custparam = value;
                InitCustParamDict();
            }
        }

        /// <summary>
        /// 自定义参数字典
        /// </summary>
        public Dictionary<string, string> CustParamDict
        {
            get
            {
                // A read before any assignment builds from a null Custparam. GetCustParams then
                // yields one null piece, which GetCustParamDict skips, giving an empty dictionary.
                if (_custParamDict == null)
                {
                    InitCustParamDict();
                }

                return _custParamDict;
            }
        }

        /// <summary>
        /// 域名
        /// </summary>
        public string Domain { get; set; }

        /// <summary>
        /// 是否从分发打开
        /// </summary>
        public bool FromDistribute { get; set; }

        /// <summary>
        /// 语言文本信息
        /// </summary>
        public JSONObject Language { get; set; }
        public IMobileView View
        {
            get
            {
                return _view;
            }
        }

        /// <summary>
        /// 上下文对象
        /// </summary>
        public Context Context
        {
            get
            {
                return View.Context;
            }
        }

        /// <summary>
        /// 批量审批专用
        /// </summary>
        public bool IsFromBatch;

        /// <summary>
        /// 是否是移动审批界面
        /// </summary>
        public bool IsMobileApproval
        {
            get
            {
                // An unset flag counts as true.
                return !_isMobileApproval.HasValue || _isMobileApproval.Value;
            }
            set
            {
                _isMobileApproval = value;
            }
        }

        protected MobileWfUserSettingModel WfUserSettingModel
        {
            get
            {
                // Loaded once per provider. A null from the service is replaced by a default
                // model, so callers never see null.
                if (_wfUserSettingModel != null)
                {
                    return _wfUserSettingModel;
                }

                _wfUserSettingModel = MobileServiceHelper.LoadWorkflowUserSettings(Context, Context.UserId) ?? new MobileWfUserSettingModel();
                return _wfUserSettingModel;
            }
        }

        /// <summary>
        /// 移动工作流
        /// </summary>
        public MobileWFProvider WfProvider
        {
            get
            {
                // Created on first use with this provider's context and view, then reused by all
                // header, body, attachment and menu helpers.
                return _wfProvider ?? (_wfProvider = new MobileWFProvider(Context, View));
            }
        }

        /// <summary>
        /// 每个分录下的附件
        /// </summary>
        protected ConcurrentDictionary<string, ConcurrentDictionary<string, JSONArray>> EntryAttachmentDict
        {
            get
            {
                return _entryAttachmentDict;
            }
            set
            {
                _entryAttachmentDict = value;
            }
        }

        /// <summary>
        /// 单据体分页显示行数，为0或负数且单据体大于0行时，默认为10行
        /// </summary>
        public int MaxBillBodyRow
        {
            get
            {
                // Zero until InitBillBodyData fills it from DetailLineNum (default 10), unless a
                // caller first sets a positive value, which is then kept.
                return _maxBillBodyRow;
            }

            set
            {
                _maxBillBodyRow = value;
            }
        }

        /// <summary>
        /// 单据详情数据(单据数据,操作按钮列表,附件图片列表)
        /// </summary>
        public JSONObject BillDetail { get; set; }

        /// <summary>
        /// 单据状态值
        /// </summary>
        public string BillStatus { get; set; }

        /// <summary>
        /// 单据体数量
        /// </summary>
        public int BillBodyListCount { get; set; }

        /// <summary>
        /// 主-明细单据体
        /// </summary>
        public Dictionary<string, JSONObject> BillBodyList
        {
            get
            {
                return _billBodyList;
            }
        }

        /// <summary>
        /// 是否显示全部单据表头信息
        /// </summary>
        public bool IsShowAllBillHead { get; set; }

        /// <summary>
        /// 单据原体
        /// </summary>
        public DynamicObject BusinessData
        {
            get
            {
                // Returns the cached object, or null when BillDetail is missing or has no
                // "BillData" entry. Otherwise it reads the entry once and caches it.
                if (_businessData != null || BillDetail == null || !BillDetail.ContainsKey("BillData"))
                {
                    return _businessData;
                }

                return _businessData ?? (_businessData = DictionaryUtils.GetValue<DynamicObject>(BillDetail, "BillData"));
            }
        }

        /// <summary>
        ///  分录展示样式
        /// </summary>
        public string EntrysDisplayStyle
        {
            get
            {
                if (BillData == null)
                {
                    return string.Empty;
                }

                string style;
                // Sent to the client as "style" by LoadBillBodyInPage. It is empty when BillData
                // is not loaded or lacks the key.
                BillData.TryGetValue("EntrysDisplayStyle", string.Empty, out style);
                return style;
            }
        }

        /// <summary>
        /// 协同服务
        /// </summary>
        public MobileXTProvider MobileXtProviderHelpr
        {
            get
            {
                return _mobileXtProviderHelpr;
            }
        }

        /// <summary>
        /// 是否由XT打开表单
        /// </summary>
        public bool IsFormVelvaLia
        {
            get
            {
                // Case-insensitive comparison of the entry role with "XT". InitTabMenuList uses it
                // to decide whether the discuss menu is offered.
                return StringUtils.EqualsIgnoreCase(View.Context.EntryRole, "XT");
            }
        }

        /// <summary>
        /// 是否云之家|钉钉|企业微信等应用打开
        /// </summary>
        public bool IsFromApp
        {
            get
            {
                // True for the entry roles xt, dd, c_dd, wp, ww and wx, compared
                // case-insensitively. False when there is no context or role.
                return Context != null && Context.EntryRole != null &&
                (
                    (StringUtils.EqualsIgnoreCase(Context.EntryRole, "xt"))
                    || (StringUtils.EqualsIgnoreCase(Context.EntryRole, "dd"))
                    || (StringUtils.EqualsIgnoreCase(Context.EntryRole, "c_dd"))
                    || (StringUtils.EqualsIgnoreCase(Context.EntryRole, "wp"))
                    || (StringUtils.EqualsIgnoreCase(Context.EntryRole, "ww"))
                    || (StringUtils.EqualsIgnoreCase(Context.EntryRole, "wx"))
                );
            }
        }

        /// <summary>
        /// 是否第三方系接入打开
        /// </summary>
        public bool IsFrom3rd
        {
            get
            {
                // Any entry role that starts with "c_" after lower-casing counts, so "C_DD" and
                // "c_dd" both give true.
                return Context != null && Context.EntryRole != null && Context.EntryRole.ToLower().StartsWith("c_");
            }
        }

        /// <summary>
        /// 根据工作流引擎id查询单据时的值
        /// </summary>
        public string InstId
        {
            get
            {
                return AssignPkValue;
            }

            set
            {
                // InstId and AssignId share the backing AssignPkValue. Whichever setter runs last
                // decides PkValueType.
                AssignPkValue = value;
                _pkValueType = InstIdKey;
            }
        }

        /// <summary>
        /// 当前流程实例id
        /// </summary>
        public string CurrInstId
        {
            get
            {
                return _procInstId;
            }
        }

        /// <summary>
        /// 根据待办id查询单据时的值
        /// </summary>
        public string AssignId
        {
            get
            {
                return AssignPkValue;
            }

            set
            {
                AssignPkValue = value;
                _pkValueType = AssignIdKey;
            }
        }

        /// <summary>
        /// 处理结果
        /// </summary>
        public string AssignResult
        {
            get
            {
                if (BillDetail == null)
                {
                    return string.Empty;
                }

                string assignResult;
                BillDetail.TryGetValue("AssignResult", string.Empty, out assignResult);
                return assignResult;
            }
        }

        /// <summary>
        /// 运行中已完成我参与列表 或者是流程实例id
        /// </summary>
        public bool IsRunningOrCompletedOrInstId
        {
            get
            {
                // Delegates to IsInstId, which also checks the list id and custom parameters, not
                // only the pk type.
                return IsInstId();
            }
        }


        /// <summary>
        /// 当前是否是待办明细
        /// </summary>
        public bool IsTodoAssig
        {
            get
            {
                // AssignStatus is filled by GetBillDetailData only in assignment mode, so in other
                // modes this sees a null status.
                return BillDetailUtils.IsTodoAssign(ListFormId, AssignResult, AssignStatus);
            }
        }

        /// <summary>
        /// 待办状态值
        /// </summary>
        public string AssignStatus { get; set; }

        /// <summary>
        /// 审批扩展按钮可见性
        /// </summary>
        public MobApprovalExtOpVisibility? ExtOpVisibility
        {
            get
            {
                return _extOpVisibility;
            }
            set
            {
                _extOpVisibility = value;
            }
        }

        public AttachmentWrapper AttachmentWrapperHelper
        {
            get
            {
                return _attachmentWrapperHelper;
            }
        }

        /// <summary>
        /// 附件总数
        /// </summary>
        public int AttachmentCount
        {
            get
            {
                // Sums the image list, the file list, the image system entries and the field-file
                // count stored by InitAttachmentData.
                return ImgAttachmentList.Count + FileAttachmentList.Count + ImageSystemDict.Count + FileTotalInFileServer;
            }
        }

        public int FileTotalInFileServer
        {
            get
            {
                return _fileTotalInFileServer;
            }
        }

        /// <summary>
        /// Builds the parameters for the form a bottom-menu button opens. Every parameter carries
        /// AssignPkValue under InstId or AssignId, plus ListFormId and BillName. Keys found in
        /// ExtOpDict (the "EXTID_" keys made by CreateExtOpMenu) are handed to
        /// SetExtOpMobileShowParameter and return early, leaving IsShowFormOnButtonClick unchanged.
        /// </summary>
        public MobileShowParameter GetMobileShowParameter(string btnKey)
        {
            bool hasExtend = false;
            var param = new MobileShowParameter();
            // The parameter name follows the open mode: in instance-id mode the same AssignPkValue
            // travels as InstId, otherwise as AssignId.
            param.CustomParams.Add(IsRunningOrCompletedOrInstId ? InstIdKey : AssignIdKey, AssignPkValue);
            param.CustomParams.Add("ListFormId", ListFormId);
            param.CustomParams.Add("BillName", BillName);
            MobileHelper.SetFilterParameter(FilterData, param);

            JSONObject extOpItem;
            if (ExtOpDict.TryGetValue(btnKey, out extOpItem))
            {
                SetExtOpMobileShowParameter(BillDetail, extOpItem, param, BillFormId, View);
                return param;
            }

            // Matching uses the upper-cased key, so "FForward" and "FFORWARD" both open the
            // forward form.
            var keyText = btnKey.ToUpper();
            switch (keyText)
            {
                case "FFORWARD":
                    param.FormId = "MOB_XWFForward";
                    break;
                case "FREMIND":
                    param.FormId = "MOB_WFRemind";
                    break;
                case "FADDSIGN":
                    param.FormId = "MOB_XWFAddSign";
                    break;
                case "FPASSROUND":
                    param.FormId = "MOB_WFPassRound";
                    break;
                case "FPASSROUNDRECORDS":
                    param.FormId = "MOB_WFPassRoundRecords";
                    // The pass-round records open as a popup anchored to this page at the bottom
                    // with a fixed height of 260.
                    param.OpenStyle.ShowType = ShowType.Popup;
                    param.ParentPageId = View.PageId;
                    param.OffsetStyle = "b";
                    param.Height = 260;
                    break;
                case "FPASSROUNDREPLY":
                    param.FormId = "MOB_WFPassRound";
                    param.CustomParams.Add("PassRoundType", PassRoundType.Reply.ToString());
                    break;
                case "FPASSROUNDCONTINUE":
                    param.FormId = "MOB_WFPassRound";
                    param.CustomParams.Add("PassRoundType", PassRoundType.Continue.ToString());
                    break;
                case "FFEEDBACK":
                    param.FormId = "MOB_WFFeedbackEdit";
                    param.OpenStyle.ShowType = ShowType.Popup;
                    param.ParentPageId = View.PageId;
                    param.OffsetStyle = "b";
                    // The popup size comes from the "_Bill" appearance of the first layout in the
                    // feedback form's metadata. If there is no layout or no such appearance, the
                    // parameter's default size remains.
                    var metadata = FormMetaDataCache.GetCachedFormMetaData(Context, param.FormId);
                    var layouts = metadata.GetLayoutInfos();
                    if (layouts != null && layouts.Count > 0)
                    {
                        var layout = layouts.FirstOrDefault();
                        var appearance = layout.Appearances.FirstOrDefault(x => x.Key == "_Bill");
                        if (appearance != null)
                        {
                            param.Width = (int)appearance.Width;
                            param.Height = (int)appearance.Height;
                        }
                    }

                    // Skipped when the parameters already carry an instId, so an existing value is
                    // kept. Otherwise the feedback form gets the instance resolved by
                    // GetProcInstId.
                    if (!param.CustomParams.ContainsKey("instId"))
                    {
                        param.CustomParams.Add("instId", _procInstId);
                    }
                    break;
                case "FCANCEL":
                    param.FormId = "MOB_XWFCancel";
                    break;
                case "FPATH":
                    param.FormId = "MOB_WFRouterPath";
                    break;
                default:
                    // Any other key counts as an approval action. The key travels as ActionResult
                    // and its caption, looked up in TabMenuList, as ActionName, so InitTabMenuList
                    // must have run first or the name is empty.
                    hasExtend = true;
                    param.FormId = "MOB_XWFApproval";
                    param.CustomParams.Add("ActionResult", btnKey);
                    param.CustomParams.Add("ActionName", GetMenuName(btnKey));
                    break;
            }

            // Built-in buttons always show their form. Approval actions show it only when their
            // key came from the bill's DealList, so for example "FFORWARD" gives true, while a
            // custom key absent from the deal list gives false and leaves the next step to the
            // button event.
            bool hasKey;
            _approvalTabMenuKeyDict.TryGetValue(keyText, out hasKey);
            IsShowFormOnButtonClick = hasExtend ? hasKey : true;
            param.SyncCallBackAction = false;
            return param;
        }

        /// <summary>
        /// Same as the overload below without a view, so ParentPageId is left untouched.
        /// </summary>
        public static void SetExtOpMobileShowParameter(JSONObject billDetail, JSONObject extOp, MobileShowParameter param, string formId)
        {
            SetExtOpMobileShowParameter(billDetail, extOp, param, formId, null);
        }

        /// <summary>
        /// Points a show parameter at an extension operation's form. Nothing happens when
        /// billDetail, extOp or param is null.
        /// </summary>
        public static void SetExtOpMobileShowParameter(JSONObject billDetail, JSONObject extOp, MobileShowParameter param, string formId, IMobileView view)
        {
            if (billDetail == null || extOp == null || param == null)
            {
                return;
            }

            string extFormId;
            // An extension entry without "formId" keeps whatever FormId the parameter already had.
            if (extOp.TryGetValue("formId", (string)null, out extFormId))
            {
                param.FormId = extFormId;
            }

            string keyValue;
            // When the detail has a key value, the target form opens in view status on that bill
            // and also receives the value as pkValue.
            if (billDetail.TryGetValue("KeyValue", (string)null, out keyValue))
            {
                param.PKey = keyValue;
                param.CustomComplexParams["pkValue"] = keyValue;
                param.Status = OperationStatus.VIEW;
            }

            if (view != null)
            {
                param.ParentPageId = view.PageId;
            }

            // The whole detail JSON and the bill form id travel as complex parameters, so the
            // target form can read the bill without reloading it.
            param.CustomComplexParams["billDetail"] = billDetail;
            param.CustomComplexParams["billFormId"] = formId;
            param.SyncCallBackAction = false;
        }

        /// <summary>
        /// Collects the localized texts the client template shows. Entries such as totalDetails and
        /// waitAuditers carry {0} and {1} placeholders for counts and names.
        /// </summary>
        public JSONObject GetLanguage()
        {
            var language = new JSONObject();
            language.Add("seeMore", ResManager.LoadKDString("查看更多", "002406030037599", SubSystemType.FORM));
            language.Add("takeUp", ResManager.LoadKDString("收起", "002406030037600", SubSystemType.FORM));
            language.Add("listDisplay", ResManager.LoadKDString("列表显示", "002406030037601", SubSystemType.FORM));
            language.Add("loadMore", ResManager.LoadKDString("加载更多", "002406030037602", SubSystemType.FORM));

            language.Add("viewTheImage", ResManager.LoadKDString("查看影像", "002406000004039", SubSystemType.FORM));
            language.Add("approvalRoute", ResManager.LoadKDString("审批路线", "002406030037603", SubSystemType.FORM));
            language.Add("image", ResManager.LoadKDString("图片", "002406030031799", SubSystemType.FORM));
            language.Add("attachment", ResManager.LoadKDString("附件", "002406030031800", SubSystemType.FORM));

            language.Add("showDetialInfo", ResManager.LoadKDString("查看全部明细", "002406030031830", SubSystemType.FORM));
            language.Add("totalDetails", ResManager.LoadKDString("共{0}个明细", "002406030031802", SubSystemType.FORM));
            language.Add("totalUser", ResManager.LoadKDString("共{0}人", "002406030031803", SubSystemType.FORM));
            language.Add("waitAuditer", ResManager.LoadKDString("待{0}处理", "00215424030043965", SubSystemType.FORM));
            language.Add("waitAuditers", ResManager.LoadKDString("待{0}等{1}人处理", "00215424030043966", SubSystemType.FORM));
            language.Add("summary", ResManager.LoadKDString("汇总", "002406030031765", SubSystemType.FORM));
            language.Add("showWFChart", ResManager.LoadKDString("查看完整流程", "002406030034006", SubSystemType.FORM));
            return language;
        }
        /// <summary>
        /// Writes target["expanded"] from a numeric setting in data, where any value above zero
        /// expands. For example "1" gives true and "0" gives false; a blank value keeps
        /// defalutValue; a non-numeric value fails to parse, stays 0 and collapses. A null object
        /// or an absent key leaves target untouched.
        /// </summary>
        public static void SetExpanedAttr(JSONObject target, JSONObject data, string key, bool defalutValue)
        {
            if (data == null || target == null || !data.ContainsKey(key))
            {
                return;
            }

            bool expanded = defalutValue;
            var temp = data[key].ToString();
            if (!string.IsNullOrWhiteSpace(temp))
            {
                int value;
                int.TryParse(data[key].ToString(), out value);
                expanded = value > 0;
            }
            target["expanded"] = expanded;
        }

        /// <summary>
        /// Uses the view's context. Returns an empty string for a null time.
        /// </summary>
        public string GetCompleteTimeStr(DateTime? dateTime)
        {
            return GetCompleteTimeStr(View.Context, dateTime);
        }

        /// <summary>
        /// Converts the time from the system time zone to the user's time zone and compares its
        /// year with the user's current time. A time in the current year prints as month/day
        /// hour:minute; one from another year gets the four-digit year in front.
        /// </summary>
        public static string GetCompleteTimeStr(Context ctx, DateTime? dateTime)
        {
            if (ctx == null || !dateTime.HasValue)
            {
                return string.Empty;
            }

            var currTime = TimeServiceHelper.GetUserDateTime(ctx);
            var completeTime = ctx.SystemTimeZone.ConvertTime(dateTime.Value, ctx.CurrentUserTimeZone);
            if (currTime.Year != completeTime.Year)
            {
                return completeTime.ToString("yyyy/MM/dd HH:mm");
            }

            return completeTime.ToString("MM/dd HH:mm");
        }

        #endregion Property

        #region ctor

        /// <summary>
        /// Creates the collaboration and attachment helpers from the view. It builds Language once
        /// and takes Domain from the attachment wrapper's current URL.
        /// </summary>
        public MobWorkflowBillDetailProvider(IMobileView view)
        {
            _view = view;
            var context = _view.Context;
            _mobileXtProviderHelpr = new MobileXTProvider(context);
            _attachmentWrapperHelper = new AttachmentWrapper(_view);
            Language = GetLanguage();
            Domain = _attachmentWrapperHelper.GetCurrentUrl();

        }
        #endregion

        #region Public Operater
        /// <summary>
        /// 初始化获取单据详情
        /// </summary>
        public void InitBillDetailData()
        {
            // Cleared first because attachments, header fields and route receivers all add to it
            // during this load.
            AttachmentDict.Clear();

            // Sets BillDetail, the pk type, KeyValue and extension visibility. A null detail ends
            // the load with nothing else filled.
            GetBillDetailData();
            if (BillDetail == null)
            {
                return;
            }
            // BillData is read here, ahead of InitBillData, because InitAttachmentData passes it
            // to the field-file helpers.
            BillDetail.TryGetValue("Data", (JSONObject)null, out BillData);

            #region 数据初始化

            // The Create…Task steps only drop stale task entries (CreateImageTask also clears the
            // image dictionary). The matching Init steps then use a task result if one was stored
            // in between, or load directly.
            if (IsInitAttachmentData)
            {
                CreateAttachmentTask();
            }

            if (IsInitImageSystemData)
            {
                CreateImageTask();
            }

            if (IsInitApprovalRoutePathData)
            {
                CreateApprovalRoutePathTask();
            }

            // The process instance id must be known before the route step (archive check, flow
            // attachments) and the menu step (feedback button). It also writes ProcInstStatus into
            // BillDetail.
            GetProcInstId();

            if (IsInitImageSystemData)
            {
                InitImageSystemData();
            }

            // Attachments are built before the bill data so that AttachmentDict, FileDict and the
            // entry attachments exist when header and entry JSON are built.
            if (IsInitAttachmentData)
            {
                InitAttachmentData();
            }

            if (IsInitBillData)
            {
                InitBillData();
            }

            if (IsInitApprovalRoutePathData)
            {
                InitApprovalRoutePath();
            }

            // Menus come last because they depend on _extOpVisibility, _showFlowBottomMenu and
            // _procInstId set by the earlier steps.
            if (IsInitTabMenuList)
            {
                InitTabMenuList();
            }
            #endregion
        }

        /// <summary>
        /// 初始化影像信息
        /// </summary>
        public void InitImageSystemData()
        {
            Dictionary<string, JSONObject> imageSystemDict;
            if (TaskDict.ContainsKey(TaskKeyType.ImageSystem))
            {
                // The stored task's result is taken and its entry removed, so a later call loads
                // directly.
                imageSystemDict = KDThread.MainWorker.GetTaskResult<Dictionary<string, JSONObject>, TaskKeyType>(TaskDict, TaskKeyType.ImageSystem);
                ClearTask(TaskKeyType.ImageSystem);
            }
            else
            {
                imageSystemDict = GetImageSystemDict();
            }
            if (imageSystemDict == null || imageSystemDict.Count < 1)
            {
                return;
            }

            // Dictionary.Add throws on a key already present, so this relies on ImageSystemDict
            // having been emptied first, as CreateImageTask does.
            foreach (var kv in imageSystemDict)
            {
                ImageSystemDict.Add(kv.Key, kv.Value);
            }
        }

        /// <summary>
        /// 加载单据表头、单据体json数据
        /// </summary>
        public void InitBillData()
        {
            if (BillDetail == null)
            {
                return;
            }

            // BillData is re-read here. If "Data" is missing, no header, body, names or status are
            // set.
            if (!BillDetail.TryGetValue("Data", (JSONObject)null, out BillData))
            {
                return;
            }

            if (IsInitBillHeaderData)
            {
                InitBillHeaderData();
            }

            if (IsInitBillBodyData)
            {
                InitBillBodyData();
            }

            BillDetail.TryGetValue("FormName", "", out FormName);
            BillDetail.TryGetValue("BillNo", "", out BillNo);
            // Joins form name and bill number with a space; for example "Purchase Order" and
            // "PO001" give "Purchase Order PO001".
            BillName = string.Format("{0} {1}", FormName, BillNo);
            string billStatus;
            // BillStatus later decides the stamp in LoadBillStatusStmapInPage, where "C" means
            // approved.
            BillDetail.TryGetValue("BillStatusVal", "", out billStatus);
            BillStatus = billStatus;
        }

        /// <summary>
        /// 生成附件Json数据
        /// 附件分别分为图片附件及文件附件
        /// </summary>
        public void InitAttachmentData()
        {
            // Both lists are cleared so that a repeated call does not duplicate entries.
            // AttachmentDict is left alone here because InitBillDetailData clears it.
            ImgAttachmentList.Clear();
            FileAttachmentList.Clear();
            JSONObject attachmentResult;
            if (TaskDict != null && TaskDict.ContainsKey(TaskKeyType.Attachment))
            {
                attachmentResult = KDThread.MainWorker.GetTaskResult<JSONObject, TaskKeyType>(TaskDict, TaskKeyType.Attachment);
                ClearTask(TaskKeyType.Attachment);
            }
            else
            {
                attachmentResult = GetAttachment();
            }
            JSONArray dataList = null;
            if (attachmentResult != null)
            {
                // A result without a "Data" array adds nothing from this source, but the
                // field-file steps below still run.
                attachmentResult.TryGetValue("Data", (JSONArray)null, out dataList);
            }

            if (dataList != null && dataList.Count > 0)
            {
                foreach (JSONObject val in dataList)
                {
                    string attName =
                        val.ContainsKey("AttName") ? val["AttName"].ToString() : string.Empty;
                    string attID = val.ContainsKey("AttID") ? val["AttID"].ToString() : string.Empty;
                    string attSize =
                        val.ContainsKey("AttSize") ? val["AttSize"].ToString() : string.Empty;

                    // An entry without a name is dropped, since its suffix, and so its image or
                    // file kind, cannot be decided.
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(attName))
                    {
                        continue;
                    }

                    var extdoc = AttachmentWrapper.GetFileSuffix(attName);
                    string type = AttachmentWrapper.GetFileSuffixType(extdoc);
                    var item = new JSONObject();
                    item["attID"] = attID;
                    // Images need an attID to form the handler URL, so images without one are
                    // dropped. Images go only to ImgAttachmentList, not to AttachmentDict.
                    if (AttachmentWrapper.IsImage(extdoc))
                    {
                        if (!string.IsNullOrWhiteSpace(attID))
                        {
                            // The database id is appended to the URL and becomes empty when the
                            // context or its DBId is null.
                            var dbId = this.Context != null ? (this.Context.DBId ?? string.Empty) : string.Empty;
                            var imgAttachment = new JSONObject();
                            imgAttachment["attid"] = attID;
                            imgAttachment["height"] = 100;
                            imgAttachment["width"] = 100;

                            //图片附件
                            imgAttachment["name"] = attName;
                            imgAttachment["extdoc"] = type;
                            imgAttachment["url"] =
                                string.Format("../xmobile/XMobileAttachmentHandler.ashx?method=goImageURL&attid={0}&dbid={1}", attID, dbId);
                            ImgAttachmentList.Add(imgAttachment);
                        }
                    }
                    else
                    {
                        //文件附件
                        item["name"] = attName;
                        item["type"] = type;
                        item["size"] = attSize;
                        FileAttachmentList.Add(item);
                        // Files are keyed by attID. A repeated id replaces the dictionary entry,
                        // while both copies stay in FileAttachmentList.
                        AttachmentDict[attID] = item;
                    }
                }
            }

            // 从FileServer获取附件数据到Json
            _fileTotalInFileServer = GetFilesInFileServer(Context, BillData, ImgAttachmentList, FileAttachmentList, AttachmentDict);
            
            // 从数据库获取附件数据到Json
            _fileTotalInFileServer += GetFilesInDataBase(Context, BillData, ImgAttachmentList, FileAttachmentList, AttachmentDict, FileDict);
        }

        /// <summary>
        /// 封装单据头Json数据，以标签列表方式展示
        /// </summary>
        public void InitBillHeaderData()
        {
            bool isShowAllBillHead;
            // The lists are passed by ref so the provider may replace them. The flag that comes
            // back tells the client whether all header rows are already shown.
            WfProvider.InitBillHeaderData(BillDetail, ref BillHeaderList, ref BillHeaderOtherList, AttachmentDict, FileDict,MaxBillHeadRow, out isShowAllBillHead);
            IsShowAllBillHead = isShowAllBillHead;
        }

        /// <summary>
        /// 封装单据体详情
        /// </summary>
        public void InitBillBodyData()
        {
            if (BillData == null)
            {
                return;
            }

            // Cleared so that a rebuild does not keep bodies from a previous load.
            // BillMultiBodyDict is not cleared, and its TryAdd keeps the first entry seen for a
            // key.
            _billBodyList.Clear();
            JSONObject billBodyExtend;
            JSONArray multiBodyList;
            bool enableMultEntry;
            JSONArray billBodyList = new JSONArray();
            BillData.TryGetValue("EnableMultEntry", false, out enableMultEntry);
            if (BillData.TryGetValue("DocBody", (JSONObject)null, out billBodyExtend))
            {
                JSONArray bigBody;
                string bName;

                #region 单据体
                string billBodyKey;
                billBodyExtend.TryGetValue(BillBodyKey, (JSONArray)null, out bigBody);
                // Falls back to a localized "bill details" title when the body has no name.
                billBodyExtend.TryGetValue("Name", ResManager.LoadKDString("单据明细", "002406000002689", SubSystemType.FORM), out bName);
                billBodyExtend.TryGetValue("EntryKey", string.Empty, out billBodyKey);
                // The body is stored under BillBodyKey, while billBodyKey, the real entry key, is
                // used for entry attachments and reported to the client as entryKey.
                var billBody = GetPageBillBodyJson(bigBody, bName, BillBodyKey, billBodyKey);
                if (billBody != null)
                {
                    // The main body starts collapsed unless MainDetailExpanded holds a positive
                    // number.
                    SetExpanedAttr(billBody, BillData, "MainDetailExpanded", false);
                    billBody["isShowList"] = billBodyExtend.GetBool("TIsShowList");
                    Dictionary<string, JSONObject> templates;
                    billBodyExtend.TryGetValue("TSummarys", (Dictionary<string, JSONObject>)null, out templates);
                    ConcurrentDictionary<string, JSONArray> entryAttDirTemp = null;
                    if (EntryAttachmentDict != null)
                    {
                        EntryAttachmentDict.TryGetValue(billBodyKey, out entryAttDirTemp);
                    }
                    // The table uses the FListViewColWidthPer width setting, the body's TSummarys
                    // templates and the attachments recorded for this entry.
                    JSONObject table = BillDetailUtils.CreateBillEntityTable(bigBody, "FListViewColWidthPer", templates, entryAttDirTemp, WfProvider);
                    billBody["table"] = table;
                    billBody["entryKey"] = billBodyKey;
                    string entryName;
                    billBodyExtend.TryGetValue("EntryName", string.Empty, out entryName);
                    billBody["entryName"] = entryName;
                    billBodyList.Add(billBody);
                    _billBodyList[BillBodyKey] = billBody;
                }
                #endregion
            }

            #region 多维度分录

            // Multi-dimension bodies are used only when EnableMultEntry is true. Null items are
            // skipped, and each body's own "Key" is both its storage key and its entry key.
            if (enableMultEntry
                && BillData.TryGetValue("MultiBody", (JSONArray)null, out multiBodyList))
            {
                foreach (var multiBody in multiBodyList.Cast<JSONObject>().Where(multiItem => multiItem != null))
                {
                    JSONArray multiItemBillBody;
                    string multiBodyName;
                    string multiBodyKey;
                    string multiBodyEntityName;
                    multiBody.TryGetValue("BillBody", (JSONArray)null, out multiItemBillBody);
                    multiBody.TryGetValue("Name", string.Empty, out multiBodyName);
                    multiBody.TryGetValue("Key", string.Empty, out multiBodyKey);
                    multiBody.TryGetValue("EntryName", string.Empty, out multiBodyEntityName);
                    var multiBillBody = GetPageBillBodyJson(multiItemBillBody, multiBodyName, multiBodyKey, multiBodyKey);
                    if (multiBillBody != null)
                    {
                        multiBillBody["isShowList"] = multiBody.GetBool("TIsShowList");
                        BillMultiBodyDict.TryAdd(multiBodyKey, multiBody);
                        Dictionary<string, JSONObject> multiItemBillBodyTemplates;
                        multiBody.TryGetValue("TSummarys", (Dictionary<string, JSONObject>)null, out multiItemBillBodyTemplates);
                        ConcurrentDictionary<string, JSONArray> entryAttDirTemp = null;
                        if (EntryAttachmentDict != null)
                        {
                            EntryAttachmentDict.TryGetValue(multiBodyKey, out entryAttDirTemp);
                        }
                        JSONObject table = BillDetailUtils.CreateBillEntityTable(multiItemBillBody,
                            "FMultEntryColWidthPer", multiItemBillBodyTemplates, entryAttDirTemp, WfProvider);
                        multiBillBody["table"] = table;
                        multiBillBody["entryKey"] = multiBodyKey;
                        multiBillBody["entryName"] = multiBodyEntityName;
                        billBodyList.Add(multiBillBody);
                        // A multi body whose key equals BillBodyKey would replace the main body
                        // here.
                        _billBodyList[multiBodyKey] = multiBillBody;
                    }
                }
            }

            #endregion

            // The count covers the main and multi bodies that produced JSON. With none, the row
            // limit is left as it was.
            BillBodyListCount = billBodyList.Count;
            if (billBodyList.Count == 0)
            {
                return;
            }

            // A positive value set earlier by a caller wins over the bill's own setting.
            if (_maxBillBodyRow > 0)
            {
                return;
            }

            // Falls back to DetailLineNum, and to 10 when the key is missing. For example, with no
            // preset and DetailLineNum 5, the client gets maxLine 5.
            BillData.TryGetValue("DetailLineNum", _defaultMaxBillBodyRow, out _maxBillBodyRow);
        }

        /// <summary>
        /// 初始化审批流路径数据
        /// </summary>
        public void InitApprovalRoutePath()
        {
            IList<ChartActivityInfo> activityInfos;
            if (TaskDict.ContainsKey(TaskKeyType.Flow))
            {
                activityInfos = KDThread.MainWorker.GetTaskResult<IList<ChartActivityInfo>, TaskKeyType>(TaskDict, TaskKeyType.Flow);
                ClearTask(TaskKeyType.Flow);
            }
            else
            {
                activityInfos = GetApprovalRoutePath();
            }

            // A null result keeps the previous path. GetFlowInfoJsonData then returns at once if
            // that path is empty.
            if (activityInfos != null)
            {
                ApprovalRoutePath = activityInfos;
            }
            GetFlowInfoJsonData(ApprovalRoutePath);
        }

        /// <summary>
        /// 根据单据主键加载审批路线数据
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="keyValue"></param>
        public void LoadApprovalRoutePathhByKeyValue(string formId, string keyValue)
        {
            // Finds the bill's current process instance and loads its route the same way as
            // instance-id mode (mode 2). Nothing changes when the view or key is null or no
            // instance is found.
            if (View == null || keyValue == null)
            {
                return;
            }

            string[] path;
            var procInstId = WorkflowChartServiceHelper.GetCurrentProcInstIdByBill(View.Context, formId, keyValue, out path);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(procInstId))
            {
                return;
            }

            ApprovalRoutePath = MobileServiceHelper.GetRouterPath(View.Context, procInstId, 2);
            GetFlowInfoJsonData(ApprovalRoutePath);
        }

        /// <summary>
        /// Checks whether the instance exists in T_WF_PROCINSTHIS. A missing row returns the
        /// default 0, so only a scalar of 1 means archived; the flag tells GetFlowAttachment where
        /// to read from.
        /// </summary>
        private bool IsHistory(string procInstId)
        {
            string sql = "SELECT 1 FROM T_WF_PROCINSTHIS WHERE FPROCINSTID=@FPROCINSTID";
            return DBServiceHelper.ExecuteScalar<long>(View.Context, sql, 0L, new SqlParam[] { new SqlParam("FPROCINSTID", KDDbType.String, procInstId) }) == 1L;
        }

        /// <summary>
        /// 获取审批流步骤数据
        /// </summary>
        /// <param name="approvalRoutePath"></param>
        public void GetFlowInfoJsonData(IList<ChartActivityInfo> approvalRoutePath)
        {
            // Turns the activity list into ApprovalRouteList, one JSON object per activity with
            // its receivers, result, opinion, time and attachments. It also fills the receiver
            // maps, photos and e-signature paths. BillDetail and _procInstId must already be set.
            if (approvalRoutePath == null || approvalRoutePath.Count == 0)
            {
                return;
            }
            // The loop below walks backwards, so the setting flips the output. For a path [A, B,
            // C], ascending emits C, B, A; descending first reverses to [C, B, A] and emits A, B,
            // C.
            if (WfUserSettingModel.ApprovalRouteSort == MobileApprovalRouteSortType.Desc)
            {
                approvalRoutePath = approvalRoutePath.Reverse().ToList();
            }
            var activityRound = 0;
            ApprovalRouteList.Clear();
            //单据pkvalue
            string keyValue;
            BillDetail.TryGetValue("KeyValue", string.Empty, out keyValue);
            string formId;
            BillDetail.TryGetValue("FormId", string.Empty, out formId);
            // E-signature settings are looked up once per bill, by the bill's form id and key
            // taken from BillDetail.
            NotePrintEsignatureValidation esignatures = ProcManageServiceHelper.GetEsignatureValidationByBillId(View.Context, formId, keyValue);
            var isHistory = IsHistory(_procInstId);
            // Flow attachments are fetched once, from the archive or the live tables, and then
            // matched per receiver and per activity.
            var attachments = ProcManageServiceHelper.GetFlowAttachment(View.Context, _procInstId, isHistory);
            for (var i = approvalRoutePath.Count - 1; i > -1; i--)
            {
                #region 单个审批节点下的所有操作人处理

                var activity = approvalRoutePath[i];
                var activityJson = new JSONObject();
                var receivers = new List<JSONObject>();
                var opinion = "";
                var dealResultId = "";
                var dealResult = "";
                var date = "";
                var time = "";
                var receiverCount = 0;

                DateTime? lastCompleteTime = null;
                var useEsignature = false;
                if (esignatures != null)
                {
                    useEsignature = IsUseEsignature(esignatures, activity);
                }
                // Running is handled together with the completed states: its shown detail comes
                // from completed actions, and the pending text and creation time are filled in
                // further down.
                if (activity.ActivityStateType == MapStateResult.Completed
                    || activity.ActivityStateType == MapStateResult.CompletedAutoPassed
                    || activity.ActivityStateType == MapStateResult.CompletedSubFlowDone
                    || activity.ActivityStateType == MapStateResult.Running)
                {
                    ChartActionInfo actionInfo = null;

                    #region 已完成步骤处理

                    // Activity id 0 is the start node. Its first action detail is shown as the
                    // submitter with a localized submitted result, and it gets no receiver
                    // attachments.
                    if (activity.ActivityId == 0)//工作流开始
                    {
                        actionInfo = activity.ActionDetails[0];
                        dealResult = ResManager.LoadKDString("已提交", "002406000001939", SubSystemType.FORM);
                        ApprovalReceiverDict[activityRound] = new List<string> { actionInfo.Receivers };

                        AddToAllApprovalReceiver(actionInfo.Receivers);
                        var receiverItem = new JSONObject();
                        receiverItem["name"] = actionInfo.ReceiverName;
                        receiverItem["id"] = actionInfo.Receivers;
                        receiverItem["actionResultId"] = actionInfo.ActionResultId;
                        receiverItem["actionResult"] = actionInfo.ActionResult;
                        receiverItem["disPosition"] = actionInfo.DisPosition;
                        receiverItem["consignNames"] = StringUtils.IsEmpty(actionInfo.ConsignNames) ? string.Empty : string.Format(ResManager.LoadKDString("(委托人：{0})", "002406000008618", SubSystemType.FORM), actionInfo.ConsignNames);
                        receiverItem["completeTime"] = GetCompleteTimeStr(actionInfo.CompleteTime);
                        receiverItem["isEsignature"] = actionInfo.ActionResultId == null ? false : useEsignature;
                        receiverItem["mobileEsignature"] = actionInfo.MobileEsignature == null ? string.Empty : Convert.ToBase64String(actionInfo.MobileEsignature);
                        receivers.Add(receiverItem);
                        opinion = actionInfo.DisPosition;
                        dealResultId = actionInfo.ActionResultId;
                        receiverCount = receivers.Count;
                    }
                    else
                    {
                        var completeActionInfos = GetActionDetailsOfCompleted(activity);

                        // Both sort orders pick the same detail to drive the activity's result,
                        // namely the last completed one. Ascending points at the last index;
                        // descending reverses the list and points at index 0, which now holds that
                        // same detail.
                        var indexOfShow = completeActionInfos.Count - 1;
                        if (WfUserSettingModel.ApprovalRouteSort == MobileApprovalRouteSortType.Desc)
                        {
                            completeActionInfos.Reverse();
                            indexOfShow = 0;
                        }

                        for (var j = completeActionInfos.Count - 1; j >= 0; j--)
                        {
                            if (j == indexOfShow)
                            {
                                actionInfo = completeActionInfos[j];
                                // A chosen detail with neither result text nor result id adds no
                                // receiver, leaving dealResult blank.
                                if (actionInfo != null
                                    && (!string.IsNullOrWhiteSpace(actionInfo.ActionResult)
                                    || !string.IsNullOrWhiteSpace(actionInfo.ActionResultId)))
                                {
                                    ApprovalReceiverDict[activityRound] = new List<string> { actionInfo.Receivers };
                                    AddToAllApprovalReceiver(actionInfo.Receivers);
                                    var receiverItem = new JSONObject();
                                    receiverItem["name"] = actionInfo.ReceiverName;
                                    receiverItem["id"] = actionInfo.Receivers;
                                    receiverItem["actionResultId"] = actionInfo.ActionResultId;//操作的结果Id
                                    receiverItem["actionResult"] = actionInfo.ActionResult;
                                    receiverItem["disPosition"] = actionInfo.DisPosition;
                                    receiverItem["consignNames"] = StringUtils.IsEmpty(actionInfo.ConsignNames) ? string.Empty : string.Format(ResManager.LoadKDString("(委托人：{0})", "002406000008618", SubSystemType.FORM), actionInfo.ConsignNames);
                                    receiverItem["completeTime"] = GetCompleteTimeStr(actionInfo.CompleteTime);//完成时间
                                    receiverItem["isEsignature"] = actionInfo.ActionResultId == null ? false : useEsignature;
                                    receiverItem["mobileEsignature"] = actionInfo.MobileEsignature == null ? string.Empty : Convert.ToBase64String(actionInfo.MobileEsignature);
                                    WfProvider.GetReceiverAttachment(Context, actionInfo.AssignId, actionInfo.Receivers, attachments, receiverItem, AttachmentDict);
                                    receivers.Add(receiverItem);

                                    // Result text is preferred, and the result id is used only
                                    // when the text is blank.
                                    dealResult = !string.IsNullOrWhiteSpace(actionInfo.ActionResult) ? actionInfo.ActionResult : actionInfo.ActionResultId;
                                    opinion = actionInfo.DisPosition;
                                    dealResultId = actionInfo.ActionResultId;
                                    receiverCount = receivers.Count;
                                }
                            }
                            else
                            {
                                // temp holds the count before the add, and SetReceiverEsignature
                                // uses it as the index of the entry to flag.
                                var temp = receiverCount;
                                receiverCount = AddApprovalRouteNodeInfo(receivers, receiverCount, completeActionInfos[j], useEsignature, attachments);

                                SetReceiverEsignature(receivers, temp, useEsignature);
                            }
                        }
                    }


                    // The activity's time comes from the shown detail. Without one, non-completed
                    // states fall back to the creation time below.
                    if (actionInfo != null)
                    {
                        lastCompleteTime = actionInfo.CompleteTime;
                    }
                    #endregion
                }
                else
                {
                    #region 当前待审批人处理
                    // Pending receivers are details that are neither completed nor carry a
                    // disposition. Anything completed or with a disposition text is listed
                    // afterwards as already handled.
                    var actionDetailsOfCurr = activity.ActionDetails.Where(t => !t.IsCompleted && ObjectUtils.IsNullOrEmptyOrWhiteSpace(t.DisPosition));
                    var actionDetailsOfCompleted = activity.ActionDetails.Where(t => t.IsCompleted || !ObjectUtils.IsNullOrEmptyOrWhiteSpace(t.DisPosition)).ToArray();
                    if (WfUserSettingModel.ApprovalRouteSort == MobileApprovalRouteSortType.Desc)
                    {
                        actionDetailsOfCompleted = actionDetailsOfCompleted.Reverse().ToArray();
                    }

                    // Uses the sequence as a list when it already is one, otherwise materializes
                    // it, so it can be reversed and counted.
                    var actionDetailOfCurrs = actionDetailsOfCurr as IList<ChartActionInfo> ?? actionDetailsOfCurr.ToList();
                    if (actionDetailOfCurrs != null)
                    {
                        if (WfUserSettingModel.ApprovalRouteSort == MobileApprovalRouteSortType.Desc)
                        {
                            actionDetailOfCurrs = actionDetailOfCurrs.Reverse().ToList();
                        }
                        // For pending activities the map keeps only the receivers still waiting,
                        // not those who have already acted.
                        ApprovalReceiverDict[activityRound] = actionDetailOfCurrs.Select(t => t.Receivers).ToList();
                        receivers.AddRange(actionDetailOfCurrs.Select(t =>
                        {
                            AddToAllApprovalReceiver(t.Receivers);
                            var receiverItem = new JSONObject();
                            receiverItem["name"] = t.ReceiverName;
                            receiverItem["id"] = t.Receivers;
                            receiverItem["actionResultId"] = t.ActionResultId;
                            receiverItem["actionResult"] = t.ActionResult;
                            receiverItem["disPosition"] = t.DisPosition;
                            receiverItem["consignNames"] = StringUtils.IsEmpty(t.ConsignNames) ? string.Empty : string.Format(ResManager.LoadKDString("(委托人：{0})", "002406000008618", SubSystemType.FORM), t.ConsignNames);
                            receiverItem["completeTime"] = GetCompleteTimeStr(t.CompleteTime);
                            receiverItem["isEsignature"] = t.ActionResultId == null ? false : useEsignature;
                            receiverItem["mobileEsignature"] = t.MobileEsignature == null ? string.Empty : Convert.ToBase64String(t.MobileEsignature);
                            WfProvider.GetReceiverAttachment(Context, t.AssignId, t.Receivers, attachments, receiverItem, AttachmentDict);
                            return receiverItem;
                        }));
                        // The count starts at the number of pending receivers and grows by one for
                        // each handled detail added below.
                        receiverCount = actionDetailOfCurrs.Count;
                    }

                    for (var j = actionDetailsOfCompleted.Length - 1; j >= 0; j--)
                    {
                        var temp = receiverCount;
                        receiverCount = AddApprovalRouteNodeInfo(receivers, receiverCount, actionDetailsOfCompleted[j], useEsignature, attachments);
                        SetReceiverEsignature(receivers, temp, useEsignature);
                    }
                    #endregion
                }

                // Any state that is not fully completed, Running included, gets the localized
                // pending text when no result was found, and the creation time when no completion
                // time exists.
                if (activity.ActivityStateType != MapStateResult.Completed
                    && activity.ActivityStateType != MapStateResult.CompletedAutoPassed
                    && activity.ActivityStateType != MapStateResult.CompletedSubFlowDone)
                {
                    if (string.IsNullOrWhiteSpace(dealResult))
                    {
                        dealResult = ResManager.LoadKDString("待处理", "002406030037428", SubSystemType.FORM);
                    }

                    if (!lastCompleteTime.HasValue)
                    {
                        lastCompleteTime = activity.CreateTime;
                    }
                }

                if (lastCompleteTime.HasValue)
                {
                    date = lastCompleteTime.Value.ToString("yyyy-MM-dd");
                    time = lastCompleteTime.Value.ToString("HH:mm");
                }
                // A count of zero falls back to the number of receivers actually listed.
                receiverCount = receiverCount == 0 ? receivers.Count : receiverCount;
                activityJson["receivers"] = receivers;
                activityJson["activityName"] = activity.ActivityName;
                activityJson["opinion"] = opinion;//操作意见
                activityJson["actionResultId"] = dealResultId;//审批结果ID
                activityJson["actionResult"] = dealResult;//操作结果
                activityJson["flowDate"] = date;
                activityJson["flowTime"] = time;
                activityJson["activityState"] = activity.ActivityStateType;//详情映射状态值
                activityJson["receiverCount"] = receiverCount;
                activityJson["activityId"] = activity.ActivityId; // 活动节点id

                // Attaches the activity-level flow attachments and registers them in
                // AttachmentDict so clicks can resolve them.
                WfProvider.GetFlowItemAttachment(Context, activity, attachments, activityJson, AttachmentDict);
                ApprovalRouteList.Add(activityJson);
                activityRound++;

                #endregion
            }
            // Ids are de-duplicated once for both the photo lookup and the e-signature path
            // lookup.
            var allApprovalReceiverIds = GetAllApprovalReceiverIds();
            _approvalReceiverPhotos = GetApprovalReceiverPhotos(allApprovalReceiverIds);
            FlowInfoJson["eSignature"] = GetESignatures(Context, esignatures, allApprovalReceiverIds);
        }
        /// <summary>
        /// True only when the activity id appears among the keys of UseEsignatureActIdFowrad. A
        /// null argument, a blank activity id or an empty map gives false.
        /// </summary>
        public static bool IsUseEsignature(NotePrintEsignatureValidation esignatures, ChartActivityInfo info)
        {
            if (info == null || esignatures == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(info.ActivityId) || esignatures.UseEsignatureActIdFowrad == null || esignatures.UseEsignatureActIdFowrad.Count < 1)
            {
                return false;
            }
            return esignatures.UseEsignatureActIdFowrad.Any(item => item.Key.Equals(info.ActivityId));
        }

        /// <summary>
        /// Sets the "esignature" flag on the receiver at the given index, and returns without
        /// change when the index is larger than the list's count.
        /// </summary>
        public static void SetReceiverEsignature(List<JSONObject> receivers, int index, bool useEsignature)
        {
            if (receivers.Count < index)
            {
                return;
            }
            receivers[index]["esignature"] = useEsignature;
        }

        /// <summary>
        /// Returns an empty list for a null activity or the UnCompleted state, and otherwise the
        /// details marked completed, in their original order.
        /// </summary>
        internal static List<ChartActionInfo> GetActionDetailsOfCompleted(ChartActivityInfo info)
        {
            if (info == null || info.ActivityStateType == MapStateResult.UnCompleted)
            {
                return new List<ChartActionInfo>();
            }

            return info.ActionDetails.Where(t => t.IsCompleted).ToList();
        }

        /// <summary>
        /// 初始化底部菜单列表
        /// </summary>
        public void InitTabMenuList()
        {
            // Builds TabMenuList from built-in buttons, the bill's deal list, extension operations
            // and the caller's callback. It needs both BillDetail and BillData.
            if (BillDetail == null || BillData == null)
            {
                return;
            }

            #region 批量处理

            // In batch mode the only button returns to the batch approval page, and all other
            // menus are skipped.
            if (IsFromBatch)
            {
                var menus = new List<BaseTabMenu>();
                var menu = new BaseTabMenu();
                menu.Id = "FToBatch";
                menu.Key = "FToBatch";
                menu.Caption = new LocaleValue(ResManager.LoadKDString("返回批量审批界面", "002406030049232", SubSystemType.FORM));
                menu.Type = "click";
                menus.Add(menu);
                TabMenuList = menus;
                return;
            }

            #endregion

            #region 基础按钮初始化(单据体与单据头)

            string assignResult = string.Empty;
            int showCount = 0;
            List<BaseTabMenu> topMenus = new List<BaseTabMenu>();
            List<BaseTabMenu> moreMenus = new List<BaseTabMenu>();
            // A missing DealList becomes an empty array, so the menu builders can still run.
            JSONArray dealList = (BillData["DealList"] as JSONArray) ?? new JSONArray();
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(PkValueType))
            {
                foreach (var item in dealList.Cast<JSONObject>().SelectMany(deal => deal.Keys).Where(a => a != null))
                {
                    // Keys are upper-cased to match the upper-cased button key checked in
                    // GetMobileShowParameter.
                    _approvalTabMenuKeyDict[item.ToUpper()] = true;
                }


                if (AssignStatus == "1" && string.IsNullOrWhiteSpace(AssignResult)
                    && StringUtils.EqualsIgnoreCase(ListFormId, "MOB_WFTodoList")
                    )
                {
                    //审批流已审批，当前人编辑的状态下没有审批流操作按钮
                    _showFlowBottomMenu = false;
                }

                // The bill's ShowCount is used only when ShowDefaultItem is true; otherwise
                // DefaultDisplayTabMenuNum, 2 by default, decides how many buttons show directly.
                showCount = GetBillDataByKey<int>("ShowCount");
                bool showDefaultItem = GetBillDataByKey<bool>("ShowDefaultItem");
                if (!showDefaultItem)
                {
                    showCount = DefaultDisplayTabMenuNum;
                }

                #region 自带按钮按组装

                // Feedback needs a resolved process instance. SetFeedbackMenu may adjust the menu
                // and TabMenuList before the caption is set.
                if (!StringUtils.IsEmpty(_procInstId))
                {
                    var menu = new BaseTabMenu();
                    menu.Id = "FFeedback";
                    menu.Key = "FFeedback";
                    WfProvider.SetFeedbackMenu(View, TabMenuList, menu, CurrInstId, "FTabMenuField");
                    menu.Caption = new LocaleValue(ResManager.LoadKDString("反馈", "002406030033704", SubSystemType.FORM));
                    menu.Type = "click";
                    topMenus.Add(menu);
                }

                // Reuses the ProcInstStatus written by GetProcInstId. The same value is later
                // passed to CanCancelAssign.
                BillDetail.TryGetValue("ProcInstStatus", string.Empty, out assignResult);
                // Remind is offered only to the instance originator on the running list while the
                // instance is in the Running state.
                if (_showFlowBottomMenu && StringUtils.EqualsIgnoreCase(ListFormId, "MOB_WFRunningList")
                    && IsProcInstOriginator(Context, BillDetail)
                    && StringUtils.EqualsIgnoreCase(assignResult, ProcessStateType.Running.ToString()))
                {
                    var remindMenu = new BaseTabMenu();
                    remindMenu.Id = "FRemind";
                    remindMenu.Key = "FRemind";
                    remindMenu.Caption = new LocaleValue(ResManager.LoadKDString("催办", "002406030032700", SubSystemType.FORM));
                    remindMenu.Type = "click";
                    topMenus.Add(remindMenu);
                }


                // The to-do list shortcut is added to the "more" menus unconditionally.
                var discussMenu = new BaseTabMenu();
                discussMenu.Id = "FTodoList";
                discussMenu.Key = "FTodoList";
                discussMenu.Caption = new LocaleValue(ResManager.LoadKDString("待办列表", "002406030037742", SubSystemType.FORM));
                discussMenu.Type = "click";
                moreMenus.Add(discussMenu);

                // Discuss needs IsLoadDiscussMenu and an "XT" entry role, unless an extension
                // plug-in overrides the result.
                bool isLoadDiscussMenu = IsLoadDiscussMenu && IsFormVelvaLia;
                isLoadDiscussMenu = ExtensionPlugIn == null ? isLoadDiscussMenu : ExtensionPlugIn.IsShowDiscussMenu(isLoadDiscussMenu);

                if (isLoadDiscussMenu)
                {
                    var discuss = new BaseTabMenu
                    {
                        Id = "FDiscuss",
                        Key = "FDiscuss",
                        Caption = new LocaleValue(ResManager.LoadKDString("讨论", "002406030031820", SubSystemType.FORM)),
                        Type = "click"
                    };
                    moreMenus.Add(discuss);
                }

                //审批流更多按钮操作
                if (_showFlowBottomMenu && !IsRunningOrCompletedOrInstId)
                {
                    var passRoundMenu = new BaseTabMenu();
                    passRoundMenu.Id = "FPassRound";
                    passRoundMenu.Key = "FPassRound";
                    passRoundMenu.Caption = new LocaleValue(ResManager.LoadKDString("传阅", "002525030026766", SubSystemType.FORM));
                    passRoundMenu.Type = "click";
                    moreMenus.Add(passRoundMenu);
                }
                //移动单据导出功能
                var mobileConfig = XBillDetailService.GetMobileFormConfig(Context, BillFormId);
                if (mobileConfig != null
                    && DynamicObjectUtils.Contains(mobileConfig, "FEnablePrint")
                    && mobileConfig["FEnablePrint"].Equals(true))
                {
                    //移动单据导出功能按钮
                    var exportMenu = new BaseTabMenu();
                    exportMenu.Id = "FExport";
                    exportMenu.Key = "FExport";
                    exportMenu.Caption = new LocaleValue(ResManager.LoadKDString("导出", "002406030031951", SubSystemType.FORM));
                    exportMenu.Type = "click";
                    moreMenus.Add(exportMenu);
                    //是否启用打印模板
                    _isEnablePrintTemplate = DynamicObjectUtils.Contains(mobileConfig, "FEnablePrintTemplate") && mobileConfig["FEnablePrintTemplate"].Equals(true);

                    //导出类型从移动审批设置上取值
                    _printType = DynamicObjectUtils.Contains(mobileConfig, "FPrintType") && !ObjectUtils.IsNullOrEmpty(mobileConfig["FPrintType"]) ? mobileConfig["FPrintType"].ToString() : _printType;
                }

                //审批菜单扩展按钮
                CreateExtOpMenu(BillDetail, ExtOpDict, moreMenus);
                // Adds the extension operations and then removes those not meant for the current
                // visibility, or placed outside the menu area.
                SetExtOpMenuVisibility(_extOpVisibility, ExtOpDict, moreMenus);

                #endregion
            }

            #endregion

            #region 自定义按钮初始化

            if (BeforeBuildTabMenuItemList != null)
            {
                // The callback runs after all built-in "more" items are in, and before they are
                // merged into TabMenuList.
                BeforeBuildTabMenuItemList(moreMenus);
            }

            #endregion

            #region 从详情按钮解析按钮集合

            // With no pk type the bill was opened by key value, so only the "more" menus are
            // built.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(PkValueType))
            {
                TabMenuList = new List<BaseTabMenu>();
                BillDetailUtils.BuildMoreMenus(TabMenuList, moreMenus, null);
            }
            else
            {
                if (_showFlowBottomMenu)
                {
                    // Cancel-assign is never offered from the completed list. Otherwise WfProvider
                    // decides from the instance status and ids.
                    bool showCancelAssign = !StringUtils.EqualsIgnoreCase(ListFormId, "MOB_WFCompletedList") && WfProvider.CanCancelAssign(assignResult, AssignId, InstId, PkValueType);
                    TabMenuList = BillDetailUtils.BuildTabMenuItemList(dealList, ListFormId, AssignResult, showCount, AssignStatus, (LocaleValue)null, topMenus, moreMenus, showCancelAssign);
                }
                else
                {
                    TabMenuList = new List<BaseTabMenu>();
                    BillDetailUtils.BuildTabMenuItemList((LocaleValue)null, topMenus, moreMenus, TabMenuList);
                }
            }

            // A null result hides the bottom menu entirely.
            if (TabMenuList == null)
            {
                IsShowBottomMenu = false;
                return;
            }

            // When the builder produced nothing but top menus exist, the top menus alone are
            // shown.
            if (TabMenuList.Count == 0 && topMenus.Count > 0)
            {
                TabMenuList.AddRange(topMenus);
            }

            if (TabMenuList.Count < 1)
            {
                IsShowBottomMenu = false;
                return;
            }

            // Colors are RGB triples as text, one for top-level items and a slightly different one
            // for sub-items.
            TabMenuList.ForEach(a =>
            {
                a.TextColor = "51,51,51";
                if (a.sub_button != null && a.sub_button.Count > 0)
                {
                    a.sub_button.ForEach(s => s.TextColor = "63,63,63");
                }
            });

            #endregion
        }

        /// <summary>
        /// 创建审批菜单-自定义按钮
        /// </summary>
        /// <param name="billDetail"></param>
        /// <param name="extOpDict"></param>
        /// <param name="menuList"></param>
        public static void CreateExtOpMenu(JSONObject billDetail, Dictionary<string, JSONObject> extOpDict, List<BaseTabMenu> menuList)
        {
            // Turns the bill's ExtOpList into menu items and ExtOpDict entries. Rows missing any
            // of ExtOPName, Id, ExtOPObjectTypeID_Id or Seq, or with a blank id, name or form id,
            // are skipped.
            List<DynamicObject> extOpList;
            if (billDetail.TryGetValue("ExtOpList", (List<DynamicObject>)null, out extOpList)
                && extOpList.Count > 0)
            {
                foreach (var item in extOpList)
                {
                    if (DynamicObjectUtils.Contains(item, "ExtOPName")
                        && DynamicObjectUtils.Contains(item, "Id")
                        && DynamicObjectUtils.Contains(item, "ExtOPObjectTypeID_Id")
                        && DynamicObjectUtils.Contains(item, "Seq"))
                    {
                        var id = item["Id"].ToString();
                        var name = item["ExtOPName"].ToString();
                        var formId = item["ExtOPObjectTypeID_Id"].ToString();
                        var seq = item["Seq"].ToString();
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(id)
                            && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(name)
                            && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(formId))
                        {
                            // The key is "EXTID_" plus the operation id, for example "EXTID_5".
                            // GetMobileShowParameter finds the entry again through this key.
                            var key = "EXTID_" + id;
                            var menu = new BaseTabMenu
                            {
                                Id = id,
                                Key = key,
                                Caption = item["ExtOPName"] as LocaleValue ?? new LocaleValue(name),
                                Type = "click"
                            };
                            var info = new JSONObject();
                            info["id"] = id;
                            info["name"] = name;
                            info["formId"] = formId;
                            info["seq"] = seq;
                            info["menu"] = menu;
                            if (DynamicObjectUtils.Contains(item, "EXTOPVISIBILITY")
                                && item["EXTOPVISIBILITY"] != null)
                            {
                                // The visibility setting is a comma-separated list and is stored
                                // split. SetExtOpMenuVisibility and SetExtOpArea match the current
                                // visibility against its parts.
                                info["extOpVisibilitys"] = item["EXTOPVISIBILITY"].ToString().Split(',');
                            }

                            if (DynamicObjectUtils.Contains(item, "EXTOPAREA")
                                && item["EXTOPAREA"] != null)
                            {
                                info["extOpArea"] = item["EXTOPAREA"].ToString();
                            }

                            // A repeated id replaces the dictionary entry, while the menu list
                            // receives both items.
                            extOpDict[key] = info;
                            menuList.Add(menu);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 根据审批扩展菜单可见性设置，设置审批扩展按钮可见性
        /// </summary>
        /// <param name="extOpVisibility"></param>
        /// <param name="extOpDict"></param>
        /// <param name="menuList"></param>
        public static void SetExtOpMenuVisibility(MobApprovalExtOpVisibility? extOpVisibility, Dictionary<string, JSONObject> extOpDict, List<BaseTabMenu> menuList)
        {
            // A null visibility defaults to PendingApp whenever there are menus to filter.
            if (!extOpVisibility.HasValue && menuList.Count > 0)
            {
                extOpVisibility = MobApprovalExtOpVisibility.PendingApp;
            }

            if (extOpDict == null || extOpDict.Values.Count < 1 || menuList == null || menuList.Count < 1)
            {
                return;
            }

            if (!extOpVisibility.HasValue)
            {
                menuList.Clear();
            }

            // The current visibility is turned into text through its hash code and compared with
            // the split EXTOPVISIBILITY parts.
            var key = extOpVisibility.GetHashCode().ToString();
            foreach (var item in extOpDict)
            {
                BaseTabMenu menu;
                if (item.Value != null && item.Value.TryGetValue("menu", (BaseTabMenu)null, out menu))
                {
                    string[] visibilitys;
                    // An entry with no visibility list, or whose list lacks the current key, is
                    // removed from the menu.
                    if (!item.Value.TryGetValue("extOpVisibilitys", (string[])null, out visibilitys)
                        || visibilitys == null || !visibilitys.Contains(key))
                    {
                        menuList.Remove(menu);
                    }

                    // Entries that survive stay in the menu only when they have no area or area
                    // "0". Other areas are left to SetExtOpArea, which places area "1" entries in
                    // the bottom extension layouts.
                    if (menuList.Contains(menu))
                    {
                        string area;
                        if (item.Value.TryGetValue("extOpArea", (string)null, out area))
                        {
                            if (area != "0")
                            {
                                menuList.Remove(menu);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 根据审批扩展菜单可见性设置审批扩展按钮布局区域
        /// </summary>
        /// <param name="view"></param>
        /// <param name="extOpVisibility"></param>
        /// <param name="extOpDict"></param>
        public static void SetExtOpArea(IMobileView view, MobApprovalExtOpVisibility? extOpVisibility, Dictionary<string, JSONObject> extOpDict)
        {
            // All three extension layouts are hidden first, so only matching entries become
            // visible again.
            ShowControl(view, "FEXTENDLAYOUT1", false);
            ShowControl(view, "FEXTENDLAYOUT2", false);
            ShowControl(view, "FEXTENDLAYOUT3", false);
            if (!extOpVisibility.HasValue)
            {
                extOpVisibility = MobApprovalExtOpVisibility.PendingApp;
            }

            if (extOpDict == null || extOpDict.Values.Count < 1)
            {
                return;
            }

            // Uses the same hash-code text key as SetExtOpMenuVisibility, with the same PendingApp
            // default.
            var key = extOpVisibility.GetHashCode().ToString();
            foreach (var item in extOpDict)
            {
                string[] visibilitys;
                string seq;
                string area;
                if (item.Value != null
                    && item.Value.TryGetValue("extOpVisibilitys", (string[])null, out visibilitys)
                    && visibilitys != null && visibilitys.Contains(key)
                    && item.Value.TryGetValue("seq", (string)null, out seq)
                    && item.Value.TryGetValue("extOpArea", (string)null, out area))
                {
                    // Area "1" entries show the layout FEXTENDLAYOUT plus their seq and put their
                    // name into FEXTENDLABLE plus seq; for example seq "2" uses FEXTENDLAYOUT2 and
                    // FEXTENDLABLE2.
                    if (area == "1")
                    {
                        ShowControl(view, FEXTENDLAYOUTKEY + seq, true);
                        string name;
                        if (item.Value.TryGetValue("name", (string)null, out name)
                            && view != null && view.LayoutInfo != null
                            && view.LayoutInfo.GetAppearance(FEXTENDLAYOUTKEY + seq) != null
                            && view.GetControl(FEXTENDLAYOUTKEY + seq) != null)
                        {
                            view.GetControl(FEXTENDLABLEKEY + seq).SetValue(name);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 根据处理状态计算审批扩展按钮可见性
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static MobApprovalExtOpVisibility? GetExtOpVisibilityByAssignStatus(string status)
        {
            // Status "0" maps to PendingAppDone, "1" to PendingAppProcessed, and anything else,
            // null included, to RouterPathBtn.
            switch (status)
            {
                case "0":
                    return MobApprovalExtOpVisibility.PendingAppDone;
                case "1":
                    return MobApprovalExtOpVisibility.PendingAppProcessed;
                default:
                    return MobApprovalExtOpVisibility.RouterPathBtn;
            }
        }

        /// <summary>
        /// 根据自定义属性获取审批扩展按钮可见性
        /// </summary>
        /// <param name="openParameter"></param>
        /// <param name="custParamDict"></param>
        /// <param name="extOpVisibility"></param>
        public static void SetExtOpVisibilityByCustParam(DynamicFormOpenParameter openParameter, Dictionary<string, string> custParamDict, ref MobApprovalExtOpVisibility? extOpVisibility)
        {
            // Forms opened from a message (formType "msg" or a non-blank messageId) use
            // RouterPathBtn visibility. Otherwise the ref value is left as it was.
            if (openParameter == null || custParamDict == null)
            {
                return;
            }

            string formType;
            custParamDict.TryGetValue("formType", out formType);
            var messageId = Convert.ToString(openParameter.GetCustomParameter("messageId"));
            if (StringUtils.EqualsIgnoreCase("msg", formType) || !ObjectUtils.IsNullOrEmptyOrWhiteSpace(messageId))
            {
                extOpVisibility = MobApprovalExtOpVisibility.RouterPathBtn;
            }
        }

        #endregion

        #region 数据获取

        private void GetProcInstId()
        {
            string[] path;
            // Instance-id mode uses the id directly.
            if (_pkValueType == InstIdKey && !StringUtils.IsEmpty(InstId))
            {
                _procInstId = InstId;
            }
            else if (_pkValueType == AssignIdKey && !StringUtils.IsEmpty(AssignId))
            {
                // Assignment mode asks the service for the instance of the assignment, passing the
                // Approved item status.
                _procInstId = AssignmentServiceHelper.GetPrcInstByAssignId(Context, AssignId, ApprovalItemStatus.Approved);
            }
            else
            {
                // Otherwise the instance is the bill's current one, found through its form id and
                // key from the detail JSON.
                _procInstId = WorkflowChartServiceHelper.GetCurrentProcInstIdByBill(View.Context, BillFormId, BillKeyValue, out path);
            }

            // When the service returns an instance, its state and number are written into
            // BillDetail, where the menu, stamp and route code read them.
            ProcInstAssign procInst = ProcManageServiceHelper.GetProcInstStatus(Context, new[] { _procInstId })?.FirstOrDefault();
            if (procInst != null)
            {
                BillDetail["ProcInstStatus"] = procInst.State.ToString();
                BillDetail["ProcInstNumber"] = procInst.Number;
            }
        }

        /// <summary>
        /// Removes the task stored for the key and returns it, or null when none was stored.
        /// </summary>
        public Task ClearTask(TaskKeyType key)
        {
            Task task;
            TaskDict.TryRemove(key, out task);
            return task;
        }

        /// <summary>
        /// A blank input gives a one-element list holding that input unchanged. Any other input is
        /// split on ';', keeping empty pieces for the caller to skip.
        /// </summary>
        public static IList<string> GetCustParams(string custParam)
        {
            var custParams = new List<string>();
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(custParam))
            {
                custParams.Add(custParam);
                return custParams;
            }

            custParams = custParam.Split(';').ToList();
            return custParams;
        }

        /// <summary>
        /// Builds the custom parameter map. For example "a@1;b;;c@2" gives a→1, b→b and c→2; the
        /// empty piece is skipped.
        /// </summary>
        public static Dictionary<string, string> GetCustParamDict(string custParam)
        {
            var dict = new Dictionary<string, string>();
            var custParams = GetCustParams(custParam);
            if (custParams == null || custParams.Count < 1)
            {
                return dict;
            }

            foreach (var item in custParams)
            {
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(item))
                {
                    continue;
                }

                // Only the first two '@' parts matter, so "a@b@c" gives a→b. A key that repeats
                // keeps its last value.
                var pair = item.Split('@');
                if (pair.Length >= 1)
                {
                    var key = pair[0];
                    var value = pair.Length < 2 ? key : pair[1];
                    dict[key] = value;
                }
            }

            return dict;
        }

        /// <summary>
        /// Rebuilds the map when the string changed, or when the map is still null for an unchanged
        /// string.
        /// </summary>
        public static void UpdateCustParamDict(string custparam, ref string oldCustParam, ref Dictionary<string, string> custParamDict)
        {
            if (oldCustParam != custparam)
            {
                oldCustParam = custparam;
                custParamDict = GetCustParamDict(custparam);
                return;
            }

            if (custParamDict == null)
            {
                custParamDict = GetCustParamDict(custparam);
            }
        }

        private void InitCustParamDict()
        {
            _custParamDict = GetCustParamDict(Custparam);
        }

        /// <summary>
        /// Applies message-based visibility and copies the distribution values into the open
        /// parameter. FromDistribute, once true, stays true.
        /// </summary>
        public void SetDistributionParam(DynamicFormOpenParameter openParamter)
        {
            SetExtOpVisibilityByCustParam(openParamter, CustParamDict, ref _extOpVisibility);
            bool fromDistribute;
            SetDistributionParam(openParamter, CustParamDict, out fromDistribute);
            FromDistribute = FromDistribute || fromDistribute;
        }

        /// <summary>
        /// Copies AssignId, messageId and ListFormId from the custom parameters into the open
        /// parameter when a fromDistribute entry exists. The output is true only for the value
        /// "true", compared case-insensitively, while the open parameter's flag is set to true
        /// whenever the key is present.
        /// </summary>
        public static void SetDistributionParam(DynamicFormOpenParameter openParamter, Dictionary<string, string> custParamDict, out bool fromDistribute)
        {
            fromDistribute = false;
            if (openParamter == null || custParamDict == null)
            {
                return;
            }

            string fromDistributeValue;
            if (custParamDict.TryGetValue("fromDistribute", out fromDistributeValue))
            {
                string assignId;
                if (custParamDict.TryGetValue("AssignId", out assignId))
                {
                    openParamter.SetCustomParameter("AssignId", assignId);
                }

                string messageId;
                if (custParamDict.TryGetValue("messageId", out messageId))
                {
                    openParamter.SetCustomParameter("messageId", messageId);
                }

                string listFormId;
                if (custParamDict.TryGetValue("ListFormId", out listFormId))
                {
                    openParamter.SetCustomParameter("ListFormId", listFormId);
                }

                fromDistribute = StringUtils.EqualsIgnoreCase(fromDistributeValue, "true");
                openParamter.SetCustomParameter("fromDistribute", true);
            }
        }

        /// <summary>
        /// Sets a control's visibility only when the layout has an appearance for the key and the
        /// view has the control. The view is refreshed only when isUpdateView is true.
        /// </summary>
        public static void ShowControl(IMobileView view, string key, bool isShow, bool isUpdateView = false)
        {
            if (view == null || view.LayoutInfo == null)
            {
                return;
            }

            var appearance = view.LayoutInfo.GetAppearance(key);
            if (appearance == null)
            {
                return;
            }

            var control = view.GetControl(key);
            if (control == null)
            {
                return;
            }

            control.Visible = isShow;
            if (!isUpdateView)
            {
                return;
            }

            view.UpdateView(key);
        }

        /// <summary>
        /// Prefers a stamp image for the user's language and falls back to the default name. For
        /// example "../images/mobile/workflow/", "icon-stamp-approved" and "zh-cn" look for
        /// "…icon-stamp-approved_zh-cn.png" before "…icon-stamp-approved.png".
        /// </summary>
        public string GetStmapImgUrl(string stampDir, string fileName, string language)
        {
            var defaultUrl = stampDir + fileName + ".png";
            var localeUrl = stampDir + fileName + "_" + language + ".png";
            if (StampDict.ContainsKey(localeUrl))
            {
                // The cached existence check is reused, so the disk is checked once per language
                // URL for this provider.
                return StampDict[localeUrl] ? localeUrl : defaultUrl;
            }

            // Without a web request there is no way to map the path, so the default is returned
            // and nothing is cached.
            if (HttpContext.Current == null)
            {
                return defaultUrl;
            }

            // Marked missing before the check, so a language file that is not found is remembered
            // as absent.
            StampDict[localeUrl] = false;
            var localePath = HttpContext.Current.Server.MapPath(localeUrl);
            if (!File.Exists(localePath))
            {
                return defaultUrl;
            }

            StampDict[localeUrl] = true;
            return localeUrl;
        }

        public void GetBillDetailData()
        {
            // Instance-id mode loads by instance (mode 2). Non-originators lose the flow buttons;
            // originators get Originator visibility if none is set; RouterPathBtn is the final
            // default.
            if (IsRunningOrCompletedOrInstId && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(AssignPkValue))
            {
                _pkValueType = InstIdKey;
                BillDetail = XBillDetailService.GetBillDetail(View.Context, AssignPkValue, 2, View, AfterLoadFormData, IsMobileApproval);
                KeyValue = BillKeyValue;
                if (!IsProcInstOriginator(Context, BillDetail))
                {
                    _showFlowBottomMenu = false;
                }
                else if (!_extOpVisibility.HasValue)
                {
                    _extOpVisibility = MobApprovalExtOpVisibility.Originator;
                }

                if (!_extOpVisibility.HasValue)
                {
                    _extOpVisibility = MobApprovalExtOpVisibility.RouterPathBtn;
                }
            }
            else if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(AssignPkValue))
            {
                _pkValueType = AssignIdKey;
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(ListFormId))
                {
                    ListFormId = "MOB_WFTodoList";
                }

                BillDetail = XBillDetailService.GetBillDetail(View.Context, AssignPkValue, 1, View, AfterLoadFormData, IsMobileApproval);
                KeyValue = BillKeyValue;
                AssignStatus = MobileServiceHelper.GetAssignStatus(View.Context, View.Context.UserId, AssignPkValue);
                _extOpVisibility = GetExtOpVisibilityByAssignStatus(AssignStatus);
                // A processed assignment whose detail reports CurrUserApprovalStatus "0" (also the
                // default when the key is absent) hides the flow buttons.
                if (BillDetail != null && AssignStatus == "1")
                {
                    string currUserApprovalStatus;
                    BillDetail.TryGetValue("CurrUserApprovalStatus", "0", out currUserApprovalStatus);
                    if (currUserApprovalStatus == "0")
                    {
                        _showFlowBottomMenu = false;
                    }
                }
            }
            else if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(KeyValue) || !ObjectUtils.IsNullOrEmptyOrWhiteSpace(PkValue))
            {
                // Key-value mode treats an unset approval flag as false, unlike the
                // IsMobileApproval getter.
                bool isMobileApproval = _isMobileApproval.HasValue ? _isMobileApproval.Value : false;
                // KeyValue wins over PkValue. When only PkValue was given, KeyValue is filled from
                // the loaded detail.
                var keyValue = ObjectUtils.IsNullOrEmptyOrWhiteSpace(KeyValue) ? PkValue : KeyValue;
                BillDetail = XBillDetailService.GetBillDetailByFromKeyValue(View.Context, FormId, keyValue, View, AfterLoadFormData, isMobileApproval);
                string billKeyValue;
                if (BillDetail != null && ObjectUtils.IsNullOrEmptyOrWhiteSpace(KeyValue) && BillDetail.TryGetValue("KeyValue", string.Empty, out billKeyValue))
                {
                    KeyValue = billKeyValue;
                }

                // Outside mobile approval the visibility is always BillView; inside it,
                // RouterPathBtn is only a default.
                if (!_isMobileApproval.HasValue || !_isMobileApproval.Value)
                {
                    _extOpVisibility = MobApprovalExtOpVisibility.BillView;
                }
                else if (!_extOpVisibility.HasValue)
                {
                    _extOpVisibility = MobApprovalExtOpVisibility.RouterPathBtn;
                }
            }

            // Runs in every case, including when no identifier matched and BillDetail is still
            // null, in which case BillFormId is empty.
            WfProvider.InitCvpMkScheme(Context, BillFormId);
        }

        /// <summary>
        /// Reads a value from BillData and converts it with Convert.ChangeType, so a stored "3"
        /// read as int gives 3. A missing or null value gives default(T), and a value that cannot
        /// be converted throws. BillData must be loaded.
        /// </summary>
        public T GetBillDataByKey<T>(string key)
        {
            object value;
            BillData.TryGetValue(key, out value);
            if (value == null)
            {
                return default(T);
            }

            return (T)Convert.ChangeType(value, typeof(T));
        }

        /// <summary>
        /// Turns raw entry rows into the simple client shape {title, count, key, data}. Null rows
        /// and non-object cells are skipped, but count reports the raw row count.
        /// </summary>
        public static JSONObject GetBillBodyJson(JSONArray dataList, string billBodyName, string key)
        {
            var billBody = new JSONObject();
            billBody["title"] = billBodyName;
            billBody["count"] = dataList.Count;
            billBody["key"] = key;
            var rows = new JSONArray();
            billBody["data"] = rows;
            foreach (JSONArray row in dataList)
            {
                if (row == null)
                {
                    continue;
                }

                var rowJson = new JSONArray();
                rows.Add(rowJson);
                foreach (var cell in row)
                {
                    var cellData = cell as JSONObject;
                    if (cellData == null)
                    {
                        continue;
                    }

                    var cellJson = new JSONObject();
                    string id;
                    string cellKey;
                    string name;
                    string value;
                    cellData.TryGetValue("Id", string.Empty, out id);
                    cellData.TryGetValue("Key", string.Empty, out cellKey);
                    cellData.TryGetValue("Name", string.Empty, out name);
                    cellData.TryGetValue("Value", string.Empty, out value);
                    cellJson["id"] = id;
                    cellJson["key"] = cellKey;
                    cellJson["title"] = name;
                    cellJson["text"] = value;
                    rowJson.Add(cellJson);
                }
            }

            return billBody;
        }

        /// <summary>
        /// Delegates to WfProvider with this provider's attachment maps, so field attachments in
        /// the rows resolve against the same dictionaries.
        /// </summary>
        protected JSONObject GetPageBillBodyJson(JSONArray dataList, string billBodyName, string key, string entryKey)
        {
            return WfProvider.GetPageBillBodyJson(dataList, billBodyName, key, entryKey, AttachmentDict, FileDict, EntryAttachmentDict);
        }

        public bool IsInstId()
        {
            return IsInstId(ListFormId, Custparam, CustParamDict, PkValueType, InstIdKey);
        }

        /// <summary>
        /// Also stores listFormId into ListFormId before checking, so the value persists for later
        /// calls.
        /// </summary>
        public bool IsInstId(string listFormId)
        {
            ListFormId = listFormId;
            return IsInstId(ListFormId, Custparam, CustParamDict, PkValueType, InstIdKey);
        }

        /// <summary>
        /// Instance-id mode holds when any of these hold: the list is the running or completed
        /// list; custparam equals instIdKey; the dictionary has an instIdKey entry; its pkType
        /// equals instIdKey; or pkValueType equals instIdKey. For example custparam "pkType@InstId"
        /// gives true through the pkType check. All comparisons ignore case except the dictionary
        /// key lookups.
        /// </summary>
        public static bool IsInstId(string listFormId, string custparam, IDictionary<string, string> custParamDict, string pkValueType = "", string instIdKey = "InstId")
        {
            bool isInstId = listFormId != null
                && (StringUtils.EqualsIgnoreCase(listFormId, "MOB_WFRunningList") || StringUtils.EqualsIgnoreCase(listFormId, "MOB_WFCompletedList"));
            isInstId = isInstId || custparam != null && StringUtils.EqualsIgnoreCase(custparam, instIdKey);
            string instId;
            if (custParamDict != null && custParamDict.TryGetValue(instIdKey, out instId))
            {
                isInstId = true;
            }

            string pkType;
            if (custParamDict != null && custParamDict.TryGetValue("pkType", out pkType))
            {
                isInstId = isInstId || StringUtils.EqualsIgnoreCase(pkType, instIdKey);
            }

            isInstId = isInstId || pkValueType != null && StringUtils.EqualsIgnoreCase(pkValueType, instIdKey);
            return isInstId;
        }

        public static bool IsMsgForm(IDictionary<string, string> custParamDict)
        {
            string formType;
            // True only when the custom parameters contain formType "msg", compared
            // case-insensitively.
            return custParamDict != null && custParamDict.TryGetValue("formType", out formType) && StringUtils.EqualsIgnoreCase(formType, "msg");
        }

        public static bool IsProcInstOriginator(Context ctx, JSONObject billDetail)
        {
            long instOriginatorId;
            return IsProcInstOriginator(ctx, billDetail, out instOriginatorId);
        }

        /// <summary>
        /// Compares ProcInstOriginatorId in the detail with the current user id. A null context,
        /// null detail or missing key gives false with an id of 0.
        /// </summary>
        public static bool IsProcInstOriginator(Context ctx, JSONObject billDetail, out long instOriginatorId)
        {
            instOriginatorId = 0L;
            if (ctx == null || billDetail == null || !billDetail.TryGetValue("ProcInstOriginatorId", 0L, out instOriginatorId))
            {
                return false;
            }

            return instOriginatorId == ctx.UserId;
        }

        public static string GetBillHeadTitleWidthInBillData(JSONObject billData)
        {
            return GetValueInBillData(billData, "BillHeadTitleWidth", string.Empty);
        }

        /// <summary>
        /// Returns defVal for a null object or a missing key.
        /// </summary>
        public static T GetValueInBillData<T>(JSONObject billData, string key, T defVal)
        {
            if (billData == null)
            {
                return defVal;
            }

            T value;
            billData.TryGetValue(key, defVal, out value);
            return value;
        }

        /// <summary>
        /// Looks up the caption of the menu with the given key in TabMenuList. It returns an empty
        /// string when there is no such menu.
        /// </summary>
        public string GetMenuName(string key)
        {
            var menu = BillDetailUtils.GetTabMenuItemByKey(TabMenuList, key);
            if (menu == null)
            {
                return "";
            }

            return menu.Caption.ToString();
        }

        /// <summary>
        /// Only removes any stored route task, so InitApprovalRoutePath later loads the route
        /// directly unless a new task is stored in between.
        /// </summary>
        public void CreateApprovalRoutePathTask()
        {
            ClearTask(TaskKeyType.Flow);
        }

        /// <summary>
        /// Returns null without an assignment or instance id. Otherwise it loads the route by
        /// assignment (mode 1) or, in instance-id mode, by instance (mode 2).
        /// </summary>
        public IList<ChartActivityInfo> GetApprovalRoutePath()
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(AssignPkValue))
            {
                return null;
            }

            if (!IsRunningOrCompletedOrInstId)
            {
                return MobileServiceHelper.GetRouterPath(View.Context, AssignPkValue, 1);
            }

            return MobileServiceHelper.GetRouterPath(View.Context, AssignPkValue, 2);
        }

        public JSONObject GetApprovalReceiverPhotos()
        {
            var userIds = GetAllApprovalReceiverIds();
            return GetApprovalReceiverPhotos(userIds);
        }

        /// <summary>
        /// Fetches photos for the given ids and passes UserXtPersonDict along to the collaboration
        /// helper.
        /// </summary>
        public JSONObject GetApprovalReceiverPhotos(List<int> userIds)
        {
            return MobileXtProviderHelpr.GetPersonImgsByUserIds(userIds, UserXtPersonDict);
        }

        /// <summary>
        /// Returns null instead of an empty list when no receiver was recorded. Otherwise it
        /// returns the distinct ids in first-seen order.
        /// </summary>
        private List<int> GetAllApprovalReceiverIds()
        {
            if (AllApprovalReceiverIds == null || AllApprovalReceiverIds.Count <= 0)
            {
                return null;
            }

            return AllApprovalReceiverIds.Distinct().ToList();
        }

        /// <summary>
        /// Returns null when no activity uses e-signatures. Otherwise it maps the user ids to
        /// signature image paths, logging any failure and returning null.
        /// </summary>
        public static Dictionary<long, string> GetESignatures(Context ctx, NotePrintEsignatureValidation esignatures, List<int> userIds)
        {
            if (esignatures == null || esignatures.UseEsignatureActIdFowrad == null || esignatures.UseEsignatureActIdFowrad.Count <= 0)
            {
                return null;
            }

            try
            {
                return ProcManageServiceHelper.GetESignatureImageRelativePaths(ctx, userIds.Select(Convert.ToInt64).ToList());
            }
            catch (Exception ex)
            {
                LoggerWithContext.Error(ctx, "BOS MOBILE", ex.Message, ex);
            }

            return null;
        }

        /// <summary>
        /// Adds a receiver entry with name, ids, result, disposition and time, records its ids, and
        /// returns the count plus one.
        /// </summary>
        public int AddApprovalRouteNodeInfo(List<JSONObject> receivers, int receiverCount, ChartActionInfo actionInfo)
        {
            AddToAllApprovalReceiver(actionInfo.Receivers);
            var receiverItem = new JSONObject();
            receiverItem["name"] = actionInfo.ReceiverName;
            receiverItem["id"] = actionInfo.Receivers;
            receiverItem["actionResultId"] = actionInfo.ActionResultId;
            receiverItem["actionResult"] = actionInfo.ActionResult;
            receiverItem["disPosition"] = actionInfo.DisPosition;
            receiverItem["completeTime"] = GetCompleteTimeStr(actionInfo.CompleteTime);
            receivers.Add(receiverItem);
            receiverCount++;
            return receiverCount;
        }

        /// <summary>
        /// Like the basic overload, and also sets the e-signature flag (only when a result id
        /// exists) and the mobile signature image as Base64.
        /// </summary>
        public int AddApprovalRouteNodeInfo(List<JSONObject> receivers, int receiverCount, ChartActionInfo actionInfo, bool useEsignature)
        {
            AddToAllApprovalReceiver(actionInfo.Receivers);
            var receiverItem = new JSONObject();
            receiverItem["name"] = actionInfo.ReceiverName;
            receiverItem["id"] = actionInfo.Receivers;
            receiverItem["actionResultId"] = actionInfo.ActionResultId;
            receiverItem["actionResult"] = actionInfo.ActionResult;
            receiverItem["disPosition"] = actionInfo.DisPosition;
            receiverItem["completeTime"] = GetCompleteTimeStr(actionInfo.CompleteTime);
            receiverItem["isEsignature"] = actionInfo.ActionResultId == null ? false : useEsignature;
            receiverItem["mobileEsignature"] = actionInfo.MobileEsignature == null ? string.Empty : Convert.ToBase64String(actionInfo.MobileEsignature);
            receivers.Add(receiverItem);
            receiverCount++;
            return receiverCount;
        }

        /// <summary>
        /// The fullest overload, used by GetFlowInfoJsonData. It adds the delegator names and the
        /// receiver's own flow attachments, which are registered in AttachmentDict.
        /// </summary>
        public int AddApprovalRouteNodeInfo(List<JSONObject> receivers, int receiverCount, ChartActionInfo actionInfo, bool useEsignature, DynamicObjectCollection attachments)
        {
            AddToAllApprovalReceiver(actionInfo.Receivers);
            var receiverItem = new JSONObject();
            receiverItem["name"] = actionInfo.ReceiverName;
            receiverItem["id"] = actionInfo.Receivers;
            receiverItem["actionResultId"] = actionInfo.ActionResultId;
            receiverItem["actionResult"] = actionInfo.ActionResult;
            receiverItem["disPosition"] = actionInfo.DisPosition;
            receiverItem["consignNames"] = StringUtils.IsEmpty(actionInfo.ConsignNames) ? string.Empty : string.Format(ResManager.LoadKDString("(委托人：{0})", "002406000008618", SubSystemType.FORM), actionInfo.ConsignNames);
            receiverItem["completeTime"] = GetCompleteTimeStr(actionInfo.CompleteTime);
            receiverItem["isEsignature"] = actionInfo.ActionResultId == null ? false : useEsignature;
            receiverItem["mobileEsignature"] = actionInfo.MobileEsignature == null ? string.Empty : Convert.ToBase64String(actionInfo.MobileEsignature);
            WfProvider.GetReceiverAttachment(Context, actionInfo.AssignId, actionInfo.Receivers, attachments, receiverItem, AttachmentDict);
            receivers.Add(receiverItem);
            receiverCount++;
            return receiverCount;
        }

        /// <summary>
        /// Parses a comma-separated id list and keeps only positive integers. For example
        /// "12,abc,0,15" records 12 and 15, because failed parses leave 0.
        /// </summary>
        public void AddToAllApprovalReceiver(string receiverList)
        {
            if (string.IsNullOrWhiteSpace(receiverList))
            {
                return;
            }

            var receiverIds = receiverList.Split(',');
            foreach (var receiver in receiverIds)
            {
                int receiverId;
                int.TryParse(receiver, out receiverId);
                if (receiverId > 0)
                {
                    AllApprovalReceiverIds.Add(receiverId);
                }
            }
        }

        /// <summary>
        /// Only removes any stored attachment task, so InitAttachmentData loads directly unless a
        /// task is stored in between.
        /// </summary>
        public void CreateAttachmentTask()
        {
            ClearTask(TaskKeyType.Attachment);
        }

        /// <summary>
        /// Without a key value it loads attachments by assignment or instance. With one, it loads
        /// by bill, preferring the detail's form id over FormId. Both paths fill
        /// _entryAttachmentDict by reference.
        /// </summary>
        public JSONObject GetAttachment()
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(KeyValue))
            {
                return WfProvider.GetAttachment(View.Context, AssignPkValue, IsRunningOrCompletedOrInstId, BillDetail, ref _entryAttachmentDict);
            }

            var formId = ObjectUtils.IsNullOrEmptyOrWhiteSpace(BillFormId) ? FormId : BillFormId;
            return WfProvider.GetAttachmentByKeyValue(Context, BillDetail, formId, KeyValue, ref _entryAttachmentDict);
        }

        public static bool GetFileListPermissionPassed(JSONObject billDetail)
        {
            if (billDetail == null)
            {
                return false;
            }

            bool passed;
            // A detail without the flag counts as permitted. Only a null detail or an explicit
            // false denies.
            billDetail.TryGetValue("FileListPermissionPassed", true, out passed);
            return passed;
        }

        public void DownLoadAttachment(string attId)
        {
            DownLoadAttachment(attId, false);
        }

        /// <summary>
        /// Resolves the clicked id through AttachmentDict and FileDict, so InitAttachmentData must
        /// have run for field and database files to be found.
        /// </summary>
        public void DownLoadAttachment(string attId, bool isFlowFile)
        {
            WfProvider.ExecAttachmentClick(View, attId, isFlowFile, AttachmentDict, FileDict);
        }

        /// <summary>
        /// Empties the image dictionary and drops any stored image task before a reload.
        /// </summary>
        public void CreateImageTask()
        {
            ImageSystemDict.Clear();
            ClearTask(TaskKeyType.ImageSystem);
        }

        public Dictionary<string, JSONObject> GetImageSystemDict()
        {
            if (BillDetail == null)
            {
                return null;
            }

            string assignId = string.Empty;
            var imageDict = new Dictionary<string, JSONObject>();
            // Image entries are built only when the FUseImageSystem parameter equals True,
            // ignoring case. Otherwise the missing configuration is logged and an empty dictionary
            // is returned.
            var useImageSystem = SystemParameterServiceHelper.GetParamter(View.Context, 0L, 0L, "ASC_SysParameter", "FUseImageSystem", 0L);
            if (useImageSystem == null || !StringUtils.EqualsIgnoreCase(useImageSystem.ToString(), true.ToString()))
            {
                LoggerWithContext.Info(Context, "ASCImage-Config", ResManager.LoadKDString("未启用共享中心查看影像。", "002406000005840", SubSystemType.FORM));
            }
            else if (BillDetail.TryGetValue("AssignId", string.Empty, out assignId)
                || !ObjectUtils.IsNullOrEmptyOrWhiteSpace(AssignPkValue) && PkValueType == AssignIdKey)
            {
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(assignId))
                {
                    assignId = AssignPkValue;
                }

                DynamicObject billData;
                BillDetail.TryGetValue("BillData", (DynamicObject)null, out billData);
                if (billData != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(assignId) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(BillFormId))
                {
                    imageDict = BillDetailUtils.GetImageArgDict(View, BillFormId, assignId, billData);
                }
            }
            else if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(KeyValue))
            {
                // Without any assignment, the entries are built from the bill's form id and key
                // alone.
                imageDict = BillDetailUtils.GetImageArgDict(Context, BillFormId, KeyValue);
            }

            return imageDict;
        }

        #endregion

        #region 字段附件

        /// <summary>
        /// Adds one file-server file to the file list and to the attachment map under "fileId_"
        /// plus its id. The URL carries the file name as URL-encoded Base64. Null arguments other
        /// than the map add nothing.
        /// </summary>
        private static void CreateFileJsonItemToList(Context context, KDFile fileItem, IList<JSONObject> fileList, IDictionary<string, JSONObject> attachmentDict)
        {
            if (context == null || fileItem == null || fileList == null)
            {
                return;
            }

            var attId = "fileId_" + fileItem.ID;
            var item = new JSONObject();
            item["attID"] = attId;
            item["fileId"] = fileItem.ID;
            item["name"] = fileItem.Name;
            item["type"] = fileItem.suffix;
            item["size"] = FileSizeCeiling(fileItem.FileSize);
            item["fileSize"] = fileItem.FileSize;
            item["isFileServer"] = true;
            item["storageType"] = FileStorageType.FileServer;
            item["isFieldFile"] = true;
            var nameBytes = Encoding.Default.GetBytes(fileItem.Name);
            if (nameBytes != null)
            {
                var attName = HttpUtility.UrlEncode(Convert.ToBase64String(nameBytes));
                item["url"] = string.Format("../xmobile/XMobileAttachmentHandler.ashx?method=getfile&attid={0}&attname={1}&isFieldFile={2}", fileItem.ID, attName, true);
            }
            else
            {
                item["url"] = string.Empty;
            }

            fileList.Add(item);
            if (attachmentDict != null)
            {
                attachmentDict[attId] = item;
            }
        }

        /// <summary>
        /// Turns bytes into kilobytes rounded up to two decimals. For example 1500 bytes gives
        /// 1500/1024×100 = 146.48, rounded up to 147, so 1.47.
        /// </summary>
        private static double FileSizeCeiling(double val)
        {
            return Math.Ceiling(val / 1024d * 100d) / 100d;
        }

        /// <summary>
        /// Adds one file-server image to the image list under "fileId_" plus its id, with the same
        /// handler URL shape as files. Images are not entered in the attachment map.
        /// </summary>
        private static void CreateImgFileJsonItemToList(Context context, KDFile fileItem, IList<JSONObject> imgList)
        {
            if (context == null || fileItem == null || imgList == null)
            {
                return;
            }

            var attId = "fileId_" + fileItem.ID;
            var item = new JSONObject();
            item["attid"] = attId;
            item["fileId"] = fileItem.ID;
            item["name"] = fileItem.Name;
            item["extdoc"] = fileItem.suffix;
            item["isFileServer"] = false;
            item["storageType"] = FileStorageType.FileServer;
            item["size"] = FileSizeCeiling(fileItem.FileSize);
            item["isFieldFile"] = true;
            var nameBytes = Encoding.UTF8.GetBytes(fileItem.Name);
            if (nameBytes != null)
            {
                var attName = HttpUtility.UrlEncode(Convert.ToBase64String(nameBytes));
                item["url"] = string.Format("../xmobile/XMobileAttachmentHandler.ashx?method=getfile&attid={0}&attname={1}&isFieldFile={2}", fileItem.ID, attName, true);
            }
            else
            {
                item["url"] = string.Empty;
            }

            imgList.Add(item);
        }

        /// <summary>
        /// Resolves the ids in ImgFileIds and FileFileIds through the file server. Every file from
        /// ImgFileIds is listed as an image; a file from FileFileIds becomes an image or a file by
        /// its suffix. It returns how many files the server returned from both lists.
        /// </summary>
        public static int GetFilesInFileServer(Context context, JSONObject billData, IList<JSONObject> imgList, IList<JSONObject> fileList, IDictionary<string, JSONObject> attachmentDict)
        {
            int count = 0;
            if (context == null)
            {
                return count;
            }

            List<string> imgFileIds;
            billData.TryGetValue("ImgFileIds", (List<string>)null, out imgFileIds);
            List<string> fileFileIds;
            billData.TryGetValue("FileFileIds", (List<string>)null, out fileFileIds);
            if (imgList != null && imgFileIds != null && imgFileIds.Count > 0)
            {
                var imgFiles = FileServerHelper.FindByIds(context, imgFileIds);
                if (imgFiles != null && imgFiles.Count > 0)
                {
                    foreach (var imgFile in imgFiles)
                    {
                        CreateImgFileJsonItemToList(context, imgFile, imgList);
                    }

                    count += imgFiles.Count;
                }
            }

            if (fileFileIds == null || fileFileIds.Count <= 0)
            {
                return count;
            }

            var files = FileServerHelper.FindByIds(context, fileFileIds);
            if (files == null || files.Count <= 0)
            {
                return count;
            }

            foreach (var file in files)
            {
                if (AttachmentWrapper.IsImage(file.suffix))
                {
                    CreateImgFileJsonItemToList(context, file, imgList);
                }
                else
                {
                    CreateFileJsonItemToList(context, file, fileList, attachmentDict);
                }
            }

            count += files.Count;
            return count;
        }

        /// <summary>
        /// Downloads an attachment that carries a storage type and returns true. It returns false
        /// when there is none, leaving the download to the caller. Database files go through a
        /// temp-file URL and file-server files download directly; with an empty URL nothing is
        /// downloaded, yet true is still returned.
        /// </summary>
        public static bool IsFileServerOrDbFileDownload(IMobileView view, JSONObject item, string extdoc, IDictionary<string, JSONObject> fileDict)
        {
            FileStorageType storageType;
            if (view == null || item == null || !item.TryGetValue("storageType", FileStorageType.None, out storageType) || storageType == FileStorageType.None)
            {
                return false;
            }

            string attId;
            item.TryGetValue("attID", string.Empty, out attId);
            string url;
            switch (storageType)
            {
                case FileStorageType.DataBase:
                    url = GetDownloadFileUrlByDataBase(view, fileDict, attId);
                    break;
                case FileStorageType.FileServer:
                    DownloadFileByFileServer(view, item);
                    return true;
                default:
                    item.TryGetValue("url", string.Empty, out url);
                    break;
            }

            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(url))
            {
                return true;
            }

            view.DownLoadFile(url, extdoc);
            return true;
        }

        /// <summary>
        /// Passes the stored id, name, size and type to the attachment wrapper's file-server
        /// download.
        /// </summary>
        private static void DownloadFileByFileServer(IMobileView view, JSONObject item)
        {
            string fileId;
            item.TryGetValue("fileId", string.Empty, out fileId);
            string name;
            item.TryGetValue("name", string.Empty, out name);
            string fileSize;
            item.TryGetValue("fileSize", string.Empty, out fileSize);
            string type;
            item.TryGetValue("type", string.Empty, out type);
            AttachmentWrapper.DownloadFileByFileServer(view, fileId, name, fileSize, type);
        }

        /// <summary>
        /// Writes the stored bytes of a database field file to a temp file and builds a handler
        /// URL. The temp name is escaped, UTF-8 encoded, turned into Base64 and escaped again. It
        /// returns an empty string when the item or its bytes are missing.
        /// </summary>
        private static string GetDownloadFileUrlByDataBase(IMobileView view, IDictionary<string, JSONObject> fileDict, string id)
        {
            string url = string.Empty;
            JSONObject fileItem;
            if (fileDict == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(id) || !fileDict.TryGetValue(id, out fileItem))
            {
                return url;
            }

            object value;
            fileItem.TryGetValue("value", (object)null, out value);
            string name;
            fileItem.TryGetValue("name", string.Empty, out name);
            string fileName;
            fileItem.TryGetValue("fileName", string.Empty, out fileName);
            var fileBytes = value as byte[];
            if (fileBytes == null || fileBytes.Length < 1)
            {
                return url;
            }

            fileName = AttachmentWrapper.CreateTempFile(view.Context, fileBytes, fileName);
            var aliasName = Uri.EscapeDataString(name);
            var escapedFileName = Uri.EscapeDataString(fileName);
            var attName = Uri.EscapeDataString(Extentions.ToBase64(Extentions.GetUtf8Bytes(escapedFileName)));
            url = string.Format("../xmobile/XMobileAttachmentHandler.ashx?method=getfile&attName={0}&attAliasName={1}&attSize={2}", attName, aliasName, fileBytes.Length);
            return url;
        }

        /// <summary>
        /// Pulls name, file name, line number and suffix (".jpg" when absent) from a database image
        /// item. It returns null when there are no bytes.
        /// </summary>
        private static JSONObject CreateDbImgFileJsonItemToList(Context context, Field field, JSONObject item, IList<JSONObject> list)
        {
            if (context == null || list == null || field == null || item == null)
            {
                return null;
            }

            object value;
            item.TryGetValue("value", (object)null, out value);
            string name;
            item.TryGetValue("name", string.Empty, out name);
            string fileName;
            item.TryGetValue("fileName", string.Empty, out fileName);
            int lineNumber;
            item.TryGetValue("lineNumber", 0, out lineNumber);
            string suffix;
            item.TryGetValue("suffix", ".jpg", out suffix);
            var fileBytes = value as byte[];
            if (fileBytes == null || fileBytes.Length < 1)
            {
                return null;
            }

            return CreateDbImgFileJsonItemToList(context, field, list, fileBytes, fileName, lineNumber, name, suffix);
        }

        /// <summary>
        /// Reads the bitmap size, writes a temp file and adds an image entry keyed "filedKey_" plus
        /// field key, line number and list count, for example "filedKey_FImage_2_3". Missing inputs
        /// return an empty, unlisted object; any exception, such as bytes that are not an image, is
        /// logged and returns null.
        /// </summary>
        private static JSONObject CreateDbImgFileJsonItemToList(Context context, Field field, IList<JSONObject> list, byte[] fileBytes, string fileName, int lineNumber, string name, string fileSuffix)
        {
            var item = new JSONObject();
            try
            {
                if (context == null || field == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(field.Key) || list == null || fileBytes == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(fileName))
                {
                    return item;
                }

                using (var stream = new MemoryStream(fileBytes))
                {
                    using (var bitmap = new Bitmap(stream))
                    {
                        item["height"] = bitmap.Height;
                        item["width"] = bitmap.Width;
                    }
                }

                var tempFile = AttachmentWrapper.CreateTempFile(context, fileName, fileBytes);
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(tempFile.Name))
                {
                    return item;
                }

                var attId = "filedKey_" + field.Key + "_" + lineNumber + "_" + list.Count;
                item["attid"] = attId;
                item["filedKey"] = field.Key;
                item["name"] = name;
                item["extdoc"] = fileSuffix;
                item["storageType"] = FileStorageType.DataBase;
                item["size"] = FileSizeCeiling(tempFile.FileSize);
                item["isFieldFile"] = true;
                var escapedName = Uri.EscapeDataString(tempFile.Name);
                var attName = Uri.EscapeDataString(Extentions.ToBase64(Extentions.GetUtf8Bytes(escapedName)));
                item["url"] = string.Format("../xmobile/XMobileAttachmentHandler.ashx?method=goImageURL&attname={0}", attName);
                item["attName"] = attName;
                list.Add(item);
            }
            catch (Exception ex)
            {
                LoggerWithContext.Error(context, "BOS MOBILE", ex.Message, ex);
                return null;
            }

            return item;
        }

        /// <summary>
        /// Builds a database file entry, or hands images to the image builder by suffix. The suffix
        /// is taken from the file name when none is stored. A missing file name or missing bytes
        /// returns null.
        /// </summary>
        private static JSONObject CreateDbFileJsonItemToList(Context context, Field field, JSONObject item, IList<JSONObject> fileList, IList<JSONObject> imgList, IDictionary<string, JSONObject> attachmentDict, IDictionary<string, JSONObject> fileDict)
        {
            if (context == null || fileList == null || field == null || item == null)
            {
                return null;
            }

            object value;
            item.TryGetValue("value", (object)null, out value);
            string name;
            item.TryGetValue("name", string.Empty, out name);
            string fileName;
            item.TryGetValue("fileName", string.Empty, out fileName);
            int lineNumber;
            item.TryGetValue("lineNumber", 0, out lineNumber);
            string suffix;
            item.TryGetValue("suffix", string.Empty, out suffix);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(fileName))
            {
                return null;
            }

            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(suffix))
            {
                suffix = AttachmentWrapper.GetFileSuffix(fileName);
            }

            var fileBytes = value as byte[];
            if (fileBytes == null || fileBytes.Length < 1)
            {
                return null;
            }

            if (AttachmentWrapper.IsImage(suffix))
            {
                return CreateDbImgFileJsonItemToList(context, field, imgList, fileBytes, fileName, lineNumber, name, suffix);
            }

            var fileItem = new JSONObject();
            var attId = "filedKey_" + field.Key + "_" + lineNumber + "_" + fileList.Count;
            fileItem["attID"] = attId;
            fileItem["filedKey"] = field.Key;
            fileItem["name"] = name;
            fileItem["fileName"] = fileName;
            fileItem["type"] = suffix;
            fileItem["storageType"] = FileStorageType.DataBase;
            // Here the size comes from the byte count, so for example 2048 bytes shows as 2.
            fileItem["size"] = FileSizeCeiling(fileBytes.Length);
            fileItem["isFieldFile"] = true;
            fileList.Add(fileItem);
            if (attachmentDict != null)
            {
                attachmentDict[attId] = fileItem;
            }

            if (fileDict != null)
            {
                // FileDict keeps the original item with its bytes, not the display entry, so a
                // later download can write the file out.
                fileDict[attId] = item;
            }

            return fileItem;
        }

        /// <summary>
        /// Walks DbFileList and builds entries for image fields and file-upload fields, ignoring
        /// other field types. It counts every entry for which a non-null object came back.
        /// </summary>
        public static int GetFilesInDataBase(Context context, JSONObject billData, IList<JSONObject> imgList, IList<JSONObject> fileList, IDictionary<string, JSONObject> attachmentDict, IDictionary<string, JSONObject> fileDict)
        {
            int count = 0;
            if (context == null)
            {
                return count;
            }

            List<JSONObject> dbFileList;
            billData.TryGetValue("DbFileList", (List<JSONObject>)null, out dbFileList);
            if (dbFileList == null || dbFileList.Count < 1)
            {
                return count;
            }

            foreach (var item in dbFileList)
            {
                Field field;
                item.TryGetValue("filed", (Field)null, out field);
                if (field is ImageField)
                {
                    if (CreateDbImgFileJsonItemToList(context, field, item, imgList) != null)
                    {
                        count++;
                    }
                }
                else if (field is FileUpdateField
                    && CreateDbFileJsonItemToList(context, field, item, fileList, imgList, attachmentDict, fileDict) != null)
                {
                    count++;
                }
            }

            return count;
        }

        #endregion

        #region CreateOptionParameters

        /// <summary>
        /// 显示单据影像
        /// </summary>
        public void ShowImageSystem()
        {
            // Shows an error when no image entries exist, and stops quietly, apart from an
            // optional message, when the permission check fails.
            if (ListUtils.IsEmpty(ImageSystemDict))
            {
                View.ShowErrMessage(ResManager.LoadKDString("未配置影像参数。", "002406000005270", SubSystemType.FORM));
                return;
            }

            if (!_ascGetImagePagePassed.HasValue)
            {
                _ascGetImagePagePassed = BillDetailUtils.CheckAscGetImagePagePermission(Context, BillFormId, BusinessData, BillKeyValue, out _ascGetImagePageMessge);
            }

            if (!_ascGetImagePagePassed.Value)
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(_ascGetImagePageMessge))
                {
                    View.ShowMessage(_ascGetImagePageMessge);
                }

                return;
            }

            // A single entry opens its image page directly. Several entries are put into the
            // session so that the MOB_ASCImageView picker can list them, and the picked one is
            // opened from the callback.
            if (ImageSystemDict.Count == 1)
            {
                var imageItem = ImageSystemDict.Values.FirstOrDefault();
                if (imageItem == null)
                {
                    return;
                }

                var arg = imageItem.Get("ASCImageArgs") as ASCImageGetImagePageEventArgs;
                if (arg != null)
                {
                    BillDetailUtils.InvokeASCImage(View, arg);
                }
                else
                {
                    LoggerWithContext.Info(View.Context, "ASCImage-NoArgs", "Count : 1, Arg : null");
                }
            }
            else
            {
                var imageParams = new MobileShowParameter();
                imageParams.ParentPageId = View.PageId;
                imageParams.FormId = "MOB_ASCImageView";
                View.Session["ASCImageDict"] = ImageSystemDict;
                View.ShowForm(imageParams, result =>
                {
                    if (result != null && result.ReturnData is ASCImageGetImagePageEventArgs)
                    {
                        var arg = (ASCImageGetImagePageEventArgs)result.ReturnData;
                        BillDetailUtils.InvokeASCImage(View, arg);
                    }
                    else
                    {
                        LoggerWithContext.Info(View.Context, "ASCImage-Callback", "result is null or result.ReturnData is not ASCImageGetImagePageEventArgs");
                    }
                });
            }
        }

        /// <summary>
        /// 加载单据审批状态图章至页面
        /// 如果未传入图章路径，使用默认图章路径；
        /// 优先使用当前语言的印章图片
        /// </summary>
        /// <param name="isApproved"></param>
        /// <param name="stampDir">移动工作流图章路径</param>
        /// <param name="fileName">移动工作流图章名称</param>
        public void LoadBillStatusStmapInPage(bool? isApproved = null, string stampDir = null, string fileName = null)
        {
            // Does nothing without a detail or a bill status. By default the bill counts as
            // approved when its status is "C".
            if (BillDetail == null || string.IsNullOrWhiteSpace(BillStatus))
            {
                return;
            }

            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(stampDir))
            {
                stampDir = "../images/mobile/workflow/";
            }

            if (isApproved == null)
            {
                isApproved = StringUtils.EqualsIgnoreCase(BillStatus, "C");
            }

            var locale = View.Context.UserLocale.Name.ToLower();
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(fileName))
            {
                // The default stamp names are chosen from the approval state, and GetStmapImgUrl
                // then prefers a language-specific version.
                fileName = isApproved.Value ? "icon-stamp-approved" : "icon-stamp-approving";
            }

            var stmapImgUrl = GetStmapImgUrl(stampDir, fileName, locale);
            LoadBillStatusStmapInPage(isApproved.Value, stmapImgUrl);
        }

        /// <summary>
        /// 加载单据审批状态图章至页面
        /// </summary>
        /// <param name="isApproved"></param>
        /// <param name="stampUrl"></param>
        /// <param name="kdid"></param>
        public void LoadBillStatusStmapInPage(bool isApproved, string stampUrl, string kdid = "FFLOWLAYOUTBILLHEADMAIN")
        {
            // Fills StatusStampJson and sends it only when the instance is neither Queuing nor
            // Draft, so those states show no stamp.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(kdid))
            {
                return;
            }

            StatusStampJson["kdid"] = kdid;
            StatusStampJson["url"] = stampUrl;
            StatusStampJson["class"] = isApproved ? "approved" : "approving";
            string instStatus = BillDetail.GetString("ProcInstStatus");
            if (!StringUtils.EqualsIgnoreCase(instStatus, ProcessStateType.Queuing.ToString()) && !StringUtils.EqualsIgnoreCase(instStatus, ProcessStateType.Draft.ToString()))
            {
                View.InvokeMobileClientJsMethod("MOB_XWFBillDetailTpl.loadStamp", StatusStampJson);
            }
        }

        /// <summary>
        /// 加载单据/审批单附件至页面
        /// </summary>
        /// <param name="kdid"></param>
        public void LoadBillAttachmentListInPage(string kdid = "FFLOWLAYOUTATTACHMENT")
        {
            // Sends the image and file lists, the comma-joined image ids, the total count and the
            // domain. The section starts expanded unless AttachmentExpand holds 0.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(kdid))
            {
                return;
            }
            var imgIds = ImgAttachmentList.Select(a => a.GetString("attid")).ToList();
            // hasImage also requires the shared-center check below, not just image entries.
            AttachmentInfoJson["hasImage"] = IsExistsAscProcInst(Context, ImageSystemDict.Count, BillFormId, BillKeyValue);
            AttachmentInfoJson["kdid"] = kdid;
            AttachmentInfoJson["count"] = AttachmentCount;
            AttachmentInfoJson["imgList"] = ImgAttachmentList;
            AttachmentInfoJson["imgIds"] = imgIds.Count > 0 ? String.Join(",", imgIds) : string.Empty;
            AttachmentInfoJson["fileList"] = FileAttachmentList;
            AttachmentInfoJson["domain"] = Domain;
            SetExpanedAttr(AttachmentInfoJson, BillData, "AttachmentExpand", true);
            View.InvokeMobileClientJsMethod("MOB_XWFBillDetailTpl.loadBillAttachmentList", AttachmentInfoJson);
        }

        /// <summary>
        /// 判断单据是否存在共享中心影像审批单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="imageSystemCount"></param>
        /// <param name="formId"></param>
        /// <param name="keyValue"></param>
        /// <returns></returns>
        public static bool IsExistsAscProcInst(Context ctx, int imageSystemCount, string formId, string keyValue)
        {
            // Returns false without a context, image entries, form id or key; otherwise the
            // service decides.
            if (ctx == null || imageSystemCount < 1 || ObjectUtils.IsNullOrEmpty(formId) || ObjectUtils.IsNullOrEmpty(keyValue))
            {
                return false;
            }

            bool isExists = AssignmentServiceHelper.IsExistsAscProcInst(ctx, formId, keyValue);
            return isExists;
        }

        /// <summary>
        /// 加载审批路线至页面
        /// </summary>
        /// <param name="kdid"></param>
        public void LoadApprovalRouteInPage(string kdid = "FFLOWLAYOUTFLOW")
        {
            // Sends the route built by GetFlowInfoJsonData with photos, locale, instance status
            // and number, and the route sort read from a new MobileWFProvider. The section starts
            // collapsed unless FlowWayExpand is positive.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(kdid))
            {
                return;
            }
            FlowInfoJson["userPhotos"] = _approvalReceiverPhotos;
            FlowInfoJson["isShowWFChart"] = IsWorkflowPredictionEnable(Context);
            FlowInfoJson["kdid"] = kdid;
            FlowInfoJson["count"] = ApprovalRouteList.Count;
            FlowInfoJson["flowList"] = ApprovalRouteList;
            FlowInfoJson["lcid"] = View.Context.UserLocale.LCID;
            FlowInfoJson["procInstStatus"] = BillDetail.GetString("ProcInstStatus");
            FlowInfoJson["procInstNumber"] = BillDetail.GetString("ProcInstNumber");
            FlowInfoJson["routeSort"] = new MobileWFProvider(View.Context, View).WfUserSettingModel.ApprovalRouteSort.ToString();
            SetExpanedAttr(FlowInfoJson, BillData, "FlowWayExpand", false);
            View.InvokeMobileClientJsMethod("MOB_XWFBillDetailTpl.loadBillFlowList", FlowInfoJson);
        }

        /// <summary>
        /// 加载查看更多至页面
        /// </summary>
        /// <param name="kdid"></param>
        public void LoadShowMoreInPage(string kdid = "FFLOWLAYOUTBILLSHOWMORE")
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(kdid))
            {
                return;
            }
            var json = new JSONObject();
            json["kdid"] = kdid;
            View.InvokeMobileClientJsMethod("MOB_XWFBillDetailTpl.loadShowMore", json);
        }

        /// <summary>
        /// 加载单据/审批单语言
        /// </summary>
        public void LoadLanguageInPage()
        {
            View.InvokeMobileClientJsMethod("MOB_XWFBillDetailTpl.setLanguage", Language);
        }

        /// <summary>
        /// 绑定页面Html模板
        /// </summary>
        public void ControlBindHtmlTemplateProp()
        {
            // Adds the page class and gives each configured layout or menu control its CSS
            // classes. Blank keys are skipped.
            View.SetActivePageClassName("kd-mob-xwfbilldetail-wrap");

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(BillInfoLayoutKey))
            {
                View.SetControlCustomProperty(BillInfoLayoutKey, "className", "kd-mob-xwfbillinfo-wrap kd-mob-xwf-billdetail-more-wrap");
            }

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(BillContentLayoutKey))
            {
                View.SetControlCustomProperty(BillContentLayoutKey, "className", "kd-mob-xwf-billdetail-content-wrap more-info");
            }

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(BillHeadMainLayoutKey))
            {
                View.SetControlCustomProperty(BillHeadMainLayoutKey, "className", "kd-mob-xwfbilldetailinfo-wrap");
            }

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(TabMenuKey))
            {
                View.SetControlCustomProperty(TabMenuKey, "className", "kd-mob-xwf-bottom-menu-wrap kd-billd-bottom-menu");
            }

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(TopMenuKey))
            {
                View.SetControlCustomProperty(TopMenuKey, "className", "kd-mob-xwf-top-menu-wrap");
            }
        }

        /// <summary>
        /// 添加静态HTMl模板
        /// </summary>
        public void LoadHtmlTemplateInPage()
        {
            View.AddHtmlFragments("../mobile/template/wf/billDetailTpl.html", "");
        }

        /// <summary>
        /// 加载单据/审批单表头信息至页面
        /// </summary>
        /// <param name="kdid"></param>
        public void LoadBillHeaderListInPage(string kdid = "FFLOWLAYOUTBILLHEAD")
        {
            // Sends the header rows, the extra rows and the show-all flag built by
            // InitBillHeaderData.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(kdid))
            {
                return;
            }

            BillHeaderJson["kdid"] = kdid;
            BillHeaderJson["list"] = BillHeaderList;
            BillHeaderJson["otherList"] = BillHeaderOtherList;
            BillHeaderJson["showAll"] = IsShowAllBillHead;
            View.InvokeMobileClientJsMethod("MOB_XWFBillDetailTpl.loadBillHeaderListHtml", BillHeaderJson);
        }

        /// <summary>
        /// 加载单据/审批单单据体信息至页面
        /// </summary>
        /// <param name="kdid"></param>
        public void LoadBillBodyListInPage(string kdid = "FFLOWLAYOUTBILLDETAILED")
        {
            LoadBillBodyInPage(kdid);
        }

        /// <summary>
        /// 加载单据/审批单单据体信息至页面
        /// </summary>
        /// <param name="kdid"></param>
        public void LoadBillBodyInPage(string kdid)
        {
            // Shared by the list and card variants. Only the target layout key differs, and the
            // client receives every body with the row limit and display settings.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(kdid))
            {
                return;
            }
            BillBodyJson["kdid"] = kdid;
            BillBodyJson["list"] = BillBodyList.Values.ToList();
            BillBodyJson["maxLine"] = MaxBillBodyRow;
            BillBodyJson["enableRowClickKeys"] = EnableRowClickByEntryKeys;
            BillBodyJson["style"] = EntrysDisplayStyle;
            BillBodyJson["enableCardStyle"] = EnableCardStyle;
            View.InvokeMobileClientJsMethod("MOB_XWFBillDetailTpl.loadBillDetaileList", BillBodyJson);
        }

        /// <summary>
        /// 按卡片样式加载单据体信息至页面
        /// </summary>
        /// <param name="kdid"></param>
        public void LoadBillBodyCardsInPage(string kdid = "FFLOWLAYOUTBILLCRADS")
        {
            LoadBillBodyInPage(kdid);
        }

        /// <summary>
        /// 加载底部菜单列表至页面
        /// </summary>
        /// <param name="kdid"></param>
        public void LoadTabMenuInPage(string kdid = "FTABMENUFIELD")
        {
            // Serializes TabMenuList with BaseMenuManager and writes it as the menu control's
            // custom value. The control must exist on the view.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(kdid))
            {
                return;
            }

            var templ = BaseMenuManager.ParseToString(TabMenuList);
            View.GetControl(kdid).SetCustomPropertyValue("value", templ);
        }

        /// <summary>
        /// 加载单据模板设置
        /// </summary>
        /// <param name="kdid"></param>
        public void LoadBillTemplateSettingsInPage(string kdid = "FTEMPLATELAYOUT")
        {
            LoadBillTemplateSettingsInPage(kdid, BillDetail, View);
        }

        /// <summary>
        /// Turns the bill's template settings into page classes. For example a BillFontIncrease of
        /// "2" adds "kd-mob-xwfbilldetail-font-2", while "0" or blank adds nothing. All values are
        /// then sent to the client.
        /// </summary>
        public static void LoadBillTemplateSettingsInPage(string kdid, JSONObject billDetail, IMobileView view)
        {
            if (string.IsNullOrWhiteSpace(kdid)
                || billDetail == null
                || view == null)
            {
                return;
            }

            var fontSize = GetValueInBillData(billDetail, "BillFontIncrease", string.Empty);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(fontSize) && fontSize != "0")
            {
                view.SetActivePageClassName("kd-mob-xwfbilldetail-font-" + fontSize);
            }

            var headColumnWidthType = GetBillHeadTitleWidthInBillData(billDetail);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(headColumnWidthType))
            {
                view.SetActivePageClassName("kd-mob-xwfbilldetail-wth-" + headColumnWidthType);
            }

            var cardColumnWidthType = GetValueInBillData(billDetail, "CardTitltWidth", string.Empty);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(cardColumnWidthType))
            {
                view.SetActivePageClassName("kd-mob-xwfbilldetail-cardwth-" + cardColumnWidthType);
            }

            var cardAlign = GetValueInBillData(billDetail, "CardTextAlign", string.Empty);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(cardAlign))
            {
                view.SetActivePageClassName("kd-mob-xwfbilldetail-cardalign-" + cardAlign);
            }

            var json = new JSONObject();
            json["kdid"] = kdid;
            json["headTitleWidth"] = headColumnWidthType;
            json["billFontIncrease"] = fontSize;
            json["cardTitltWidth"] = cardColumnWidthType;
            json["cardTextAlign"] = cardAlign;
            view.InvokeMobileClientJsMethod("MOB_XWFBillDetailTpl.loadBillTemplateSettings", json);
        }

        /// <summary>
        /// 在移动端打开审批流转图表页面
        /// </summary>
        /// <param name="view"></param>
        /// <param name="billDetail"></param>
        public static void ShowWFChart(IMobileView view, JSONObject billDetail)
        {
            ShowWFChart(view, billDetail, null);
        }

        /// <summary>
        /// 在移动端打开审批流转图表页面
        /// </summary>
        /// <param name="view"></param>
        /// <param name="billDetail"></param>
        /// <param name="instId">指定打开哪个流程实例</param>
        public static void ShowWFChart(IMobileView view, JSONObject billDetail, string instId)
        {
            // Missing keys become empty strings. A null instId leaves the choice of instance to
            // CommonHelper.ShowWFChart.
            string keyValue;
            billDetail.TryGetValue("KeyValue", string.Empty, out keyValue);
            string formId;
            billDetail.TryGetValue("FormId", string.Empty, out formId);
            CommonHelper.ShowWFChart(view,formId,keyValue,instId);
        }

        /// <summary>
        /// 是否开启显示审批流转图
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool IsWorkflowPredictionEnable(Context ctx)
        {
            // Convert.ToBoolean turns a null parameter into false.
            var paramValue = SystemParameterServiceHelper.GetParamter(ctx, 0L, 0L, "WF_SystemParameter", "FWorkflowPredictionEnable", 0L);
            return Convert.ToBoolean(paramValue);
        }

        /// <summary>
        /// 显示上下跟踪按钮
        /// </summary>
        /// <param name="view"></param>
        /// <param name="billDetail"></param>
        public static void ShowTrackBtns(IMobileView view, JSONObject billDetail)
        {
            if (view == null || billDetail == null)
            {
                return;
            }

            // The track layout shows when either direction is enabled, and each button follows its
            // own flag.
            bool upTrack = GetValueInBillData(billDetail, "EnableUpTrack", false);
            bool downTrack = GetValueInBillData(billDetail, "EnableDownTrack", false);
            bool showLayout = upTrack || downTrack;
            ShowControl(view, FTRACKLAYOUTKEY, showLayout);
            ShowControl(view, FUPTRACKBTNKEY, upTrack);
            ShowControl(view, FDOWNTRACKBTNKEY, downTrack);
        }

        #endregion

        #region Enums

        /// <summary>
        /// Storage type stored on attachment entries. IsFileServerOrDbFileDownload switches on it,
        /// and None means the caller must handle the download.
        /// </summary>
        public enum FileStorageType
        {
            None = 0,
            FileServer = 1,
            DataBase = 2,
        }

        public enum PassRoundType
        {
            Reply = 0,
            Continue = 1,
        }

        /// <summary>
        /// Keys of TaskDict, one per section that can be loaded ahead of its Init method.
        /// </summary>
        public enum TaskKeyType
        {
            ImageSystem = 0,
            Attachment = 1,
            Flow = 2,
        }

        #endregion
    }
}
