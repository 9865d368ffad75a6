/*
 * Builds a mobile page that shows a workflow task or process instance together with its business
 * bill, and lets the user act on it. OnInitialize reads the open and custom parameters, then
 * GetBillDetail loads the bill detail JSON either by instance id or by assignment id.
 * AfterCreateNewData loads the HTML template and runs InitBillDetailData, which renders the
 * header, entry tables, attachments, approval route, status stamp and bottom menu by calling
 * client-side script methods. Most of these steps share the `_billDetail`, `_billData`,
 * `AttachmentDict` and `FileDict` state, so they must run in that order. Button, label and
 * client-request handlers open follow-up forms and refresh or close the page when those forms
 * return.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using Kingdee.BOS;
using Kingdee.BOS.Business.Bill.Service.MobileService;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity.Menu;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Mobile.PlugIn.Args;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Engine;
using Kingdee.BOS.Workflow.Enums;
using Kingdee.BOS.Workflow.Kernel;
using Kingdee.BOS.Workflow.Models.Chart;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.NotePrint;
using Kingdee.BOS.Workflow.Runtime;
using Kingdee.BOS.Workflow.ServiceHelper;
using DynamicFormShowParameter = Kingdee.BOS.Core.DynamicForm.DynamicFormShowParameter;
using Kingdee.BOS.Business.PlugIn;

#nullable disable

namespace Kingdee.BOS.Workflow.PlugIns.Mobile;

/// <summary>
/// Mobile form plug-in for the workflow bill detail page. Subclasses override the virtual steps
/// (GetBillDetail, InitBillDetailData, CreateTabMenu and others) to change how the page is built.
/// </summary>
[Description("工作流单据详情插件7.2")]
public class XWFBillDetailEdit : AbstractMobilePlugin
{
  /// <summary>
  /// Key under which the main entry table is stored in `_billBodyList`; multi-entry tables use
  /// their own keys instead.
  /// </summary>
  protected const string SBillBodyKey = "BillBody";
  protected const string InstIdKey = "InstId";
  protected const string AssignIdKey = "AssignId";
  /// <summary>
  /// Bill detail JSON returned by XBillDetailService; null when nothing was found, in which case
  /// most builders return early and AfterBindData hides every section.
  /// </summary>
  protected JSONObject _billDetail;
  /// <summary>
  /// Total attachment count from SendAttachmentAction (attachment service, file server and database
  /// files); AfterBindData uses it to decide whether the attachment section is shown.
  /// </summary>
  protected int _docCount;
  /// <summary>
  /// Number of entry tables rendered by CreateBillDetail; zero hides the entry section.
  /// </summary>
  protected int _billBodyListCount;
  /// <summary>
  /// Action list taken from `_billData["DealList"]`, from which BuildTabMenuItemList derives the
  /// approval buttons.
  /// </summary>
  protected JSONArray _dealList;
  /// <summary>
  /// True when the custom parameter "isBatch" is "1"; the bottom menu is then only a single button
  /// that returns to batch approval.
  /// </summary>
  protected bool _isFromBatch;
  protected JSONArray _billHeaderList;
  protected JSONArray _billHeaderOtherList;
  protected bool _isEnablePrintTemplate;
  /// <summary>
  /// The "Data" object inside `_billDetail`, holding header, entries, display settings and the
  /// action list; it is set in CreateBody, so CreateDeal and SendAttachmentAction depend on
  /// CreateBody having run first.
  /// </summary>
  protected JSONObject _billData;
  /// <summary>
  /// Last custom-parameter string parsed into `_custParamDict`, passed by ref to
  /// UpdateCustParamDict together with the dictionary.
  /// </summary>
  private string _oldCustParam;
  private Dictionary<string, string> _custParamDict;
  protected MobileXTProvider _mobileXTProviderHelpr;
  /// <summary>
  /// Approval route nodes loaded by CreateFlowData; BindFlowData may replace it with a reversed
  /// copy when the user prefers reverse route order.
  /// </summary>
  protected IList<ChartActivityInfo> _routerPath;
  /// <summary>
  /// Which extended operations are visible; null until set from the custom parameters, the
  /// assignment status or the originator check in GetBillDetail.
  /// </summary>
  private MobApprovalExtOpVisibility? _extOpVisibility;
  protected string _formId;
  protected string _keyValue;
  protected string _hideMenuKeys;
  protected string BillFormId;
  /// <summary>
  /// Attachments per entry, keyed first by entry key; filled through the ref argument of
  /// GetAttachment in CreateAttachment and read when entry tables are built.
  /// </summary>
  private ConcurrentDictionary<string, ConcurrentDictionary<string, JSONArray>> _entryAttachmentDict;
  private bool _fromDistribute;
  protected AbstractMobileWorkflowExtensionPlugIn ExtensionPlugIn;
  protected MobileTrackService TrackService;
  private MobileWFProvider _wfProvider;
  /// <summary>
  /// Passed by ref to OnDetialPageBackClose; the approval callback sets it to 0 after
  /// ShowFormByOption has navigated elsewhere.
  /// </summary>
  private int? _backCloseTime;
  /// <summary>
  /// Cached result of the image-page permission check; null means not checked yet, and RefreshPage
  /// resets it so the check runs again for the new task.
  /// </summary>
  private bool? _ascGetImagePagePassed;
  private string _ascGetImagePageMessge;


  /// <summary>
  /// Parsed custom parameters, built lazily on first read from `_custparam`; `_custparam` must
  /// therefore be assigned before the first access, which OnInitialize does.
  /// </summary>
  protected Dictionary<string, string> CustParamDict
  {
    get
    {
      if (this._custParamDict == null)
        MobWorkflowBillDetailProvider.UpdateCustParamDict(this._custparam, ref this._oldCustParam, ref this._custParamDict);
      return this._custParamDict;
    }
  }

  /// <summary>
  /// Provider created on first use from the view context; BindFlowData and ShareWithXT use it for
  /// user photos and the share thumbnail.
  /// </summary>
  public MobileXTProvider MobileXTProviderHelpr
  {
    get
    {
      if (this._mobileXTProviderHelpr == null)
        this._mobileXTProviderHelpr = new MobileXTProvider(this.View.Context);
      return this._mobileXTProviderHelpr;
    }
    set => this._mobileXTProviderHelpr = value;
  }

  /// <summary>
  /// Sent as the application id in share payloads and in the distribution URL built by ShareWithXT
  /// and the discuss button.
  /// </summary>
  protected readonly string _lightAppId = "<LIGHT_APP_ID>";
  /// <summary>
  /// Entry table JSON keyed by entry key; ShowDetail hands the whole dictionary to the
  /// entity-detail form through the session.
  /// </summary>
  protected Dictionary<string, JSONObject> _billBodyList = new Dictionary<string, JSONObject>();
  protected string _pkValue = string.Empty;
  /// <summary>
  /// Ordered task ids from the list page, used for previous/next navigation; an empty list hides
  /// the top navigation menu.
  /// </summary>
  protected List<string> _pkList = new List<string>();
  protected string _pkValueType = string.Empty;
  protected FilterData _filterData = new FilterData();
  /// <summary>
  /// Image-system arguments keyed per image source; a count of 1 opens the image directly, more
  /// than 1 opens a picker form.
  /// </summary>
  protected Dictionary<string, JSONObject> _imageArgDict = new Dictionary<string, JSONObject>();
  protected string _listFormId = "MOB_WFTodoList";
  protected List<BaseTabMenu> _tabMenuList = new List<BaseTabMenu>();
  /// <summary>
  /// Set by the approval callback; true means the page leaves for the list after the called form
  /// returns instead of refreshing.
  /// </summary>
  protected bool _gotoList = true;
  protected string _status = string.Empty;
  protected string _formName = string.Empty;
  protected string _billName = string.Empty;
  protected string _printType = "pdf";
  protected string _custparam = string.Empty;
  /// <summary>
  /// Raw multi-entry JSON objects keyed by entry key; TryAdd keeps the first object when two
  /// entries share a key.
  /// </summary>
  protected readonly ConcurrentDictionary<string, JSONObject> _billMultiBodyDict = new ConcurrentDictionary<string, JSONObject>();
  protected bool _isShowBottomMenu = true;
  private bool _showFlowBottomMenu = true;
  /// <summary>
  /// Receiver user id strings per rendered route row, keyed by the row position in the route list
  /// the client receives; ChatWithXt looks rows up here.
  /// </summary>
  protected IDictionary<int, List<string>> _dicReceivers = (IDictionary<int, List<string>>) new Dictionary<int, List<string>>();
  protected IDictionary<int, DynamicObject> _userDict = (IDictionary<int, DynamicObject>) new Dictionary<int, DynamicObject>();
  /// <summary>
  /// Positive user ids of every receiver shown on the route; duplicates are allowed here and
  /// removed with Distinct before photos are fetched or a discussion is shared.
  /// </summary>
  protected IList<int> _allReceiverIds = (IList<int>) new List<int>();
  protected string _assignId = "";
  protected string _instId = "";
  protected string _procInstId = "";
  /// <summary>
  /// Task slots per TaskKeyType; the Create*Task and ClearTask methods only remove entries from it.
  /// </summary>
  protected readonly ConcurrentDictionary<XWFBillDetailEdit.TaskKeyType, Task> _tasks = new ConcurrentDictionary<XWFBillDetailEdit.TaskKeyType, Task>();
  protected string _doman = string.Empty;
  /// <summary>
  /// Caches whether a localized stamp image file exists, so the file system is checked once per
  /// path.
  /// </summary>
  protected IDictionary<string, bool> _stampDict = (IDictionary<string, bool>) new Dictionary<string, bool>();
  /// <summary>
  /// Attachment and file lookups filled while building header, entries and route; click handlers
  /// resolve a clicked file id through them, so they must be filled before clicks arrive.
  /// </summary>
  protected readonly Dictionary<string, JSONObject> AttachmentDict = new Dictionary<string, JSONObject>();
  protected readonly Dictionary<string, JSONObject> FileDict = new Dictionary<string, JSONObject>();
  /// <summary>
  /// Extended operations keyed by button key; filled by CreateExtOpMenu and used to route button
  /// and label clicks to the configured forms.
  /// </summary>
  public readonly Dictionary<string, JSONObject> ExtOpDict = new Dictionary<string, JSONObject>();
  protected readonly JSONObject FlowInfoJson = new JSONObject();
  protected readonly JSONObject AttachmentInfoJson = new JSONObject();
  protected readonly JSONObject StatusStampJson = new JSONObject();
  protected readonly JSONObject BillHeaderJson = new JSONObject();
  protected readonly JSONObject BillBodyJson = new JSONObject();

  protected MobApprovalExtOpVisibility? ExtOpVisibility { get => this._extOpVisibility; set => this._extOpVisibility = value; }

  protected ConcurrentDictionary<string, ConcurrentDictionary<string, JSONArray>> EntryAttachmentDict
  {
    get => this._entryAttachmentDict;
    set => this._entryAttachmentDict = value;
  }

  /// <summary>
  /// True only for entry role "XT", compared without case; controls whether the discuss menu is
  /// shown when no extension plug-in decides.
  /// </summary>
  protected bool IsFormVelvaLia => this.Context != null && this.Context.EntryRole != null && StringUtils.EqualsIgnoreCase(this.Context.EntryRole, "XT");

  /// <summary>
  /// True for entry roles xt, dd, c_dd, wp, ww and wx; in GoListAction such clients get a
  /// closeWebView action instead of a page close.
  /// </summary>
  protected bool IsFromApp => this.Context != null && this.Context.EntryRole != null && (StringUtils.EqualsIgnoreCase(this.Context.EntryRole, "xt") || StringUtils.EqualsIgnoreCase(this.Context.EntryRole, "dd") || StringUtils.EqualsIgnoreCase(this.Context.EntryRole, "c_dd") || StringUtils.EqualsIgnoreCase(this.Context.EntryRole, "wp") || StringUtils.EqualsIgnoreCase(this.Context.EntryRole, "ww") || StringUtils.EqualsIgnoreCase(this.Context.EntryRole, "wx"));

  /// <summary>
  /// True for any entry role starting with "c_"; "c_dd" is also IsFromApp, and GoListAction tests
  /// IsFromApp first.
  /// </summary>
  protected bool IsFrom3rd => this.Context != null && this.Context.EntryRole != null && this.Context.EntryRole.ToLower().StartsWith("c_");

  /// <summary>
  /// Created on first read and then reused, so settings like IsShowMkValue persist across refreshes
  /// of this page.
  /// </summary>
  protected MobileWFProvider WfProvider => this._wfProvider ?? (this._wfProvider = new MobileWFProvider(this.Context, (IDynamicFormView) this.View));

  /// <summary>
  /// Runs when the page becomes active again; on return from a child form it refreshes the feedback
  /// menu, then lets the provider handle back-close timing.
  /// </summary>
  public override void OnMobilePageActive(MobilePageActiveEventArgs e)
  {
    base.OnMobilePageActive(e);
    // Only applies when returning and a bottom menu exists; SetFeedbackMenu receives the existing
    // feedback item, which may be null if none was built.
    if (e.PageActiveMode == MobilePageActiveEventArgs.ActiveMode.RETURN && this._isShowBottomMenu && this._tabMenuList != null)
        {
            BaseTabMenu baseTabMenu = this._tabMenuList.FirstOrDefault<BaseTabMenu>((Func<BaseTabMenu, bool>)(x => x.Id == "FFeedback"));
            this.WfProvider.SetFeedbackMenu(this.View, this._tabMenuList, baseTabMenu, _procInstId, "FTabMenuField");
        }
    // Also runs for non-return activations; GoListAction is passed so the provider can leave to
    // the list when closing back is required.
    this.WfProvider.OnDetialPageBackClose(this.View, e.PageActiveMode, ref this._backCloseTime, new Action(this.GoListAction));
  }

  /// <summary>
  /// Reads every open parameter into fields before calling GetBillDetail, because GetBillDetail
  /// relies on `_pkValue`, `_listFormId` and `_custparam` to choose the lookup mode.
  /// </summary>
  public override void OnInitialize(InitializeEventArgs e)
  {
    this.TrackService = new MobileTrackService((IDynamicFormView) this.View);
    try
    {
      // An extension plug-in failure is logged and the page still opens without it.
      this.ExtensionPlugIn = AbstractMobileWorkflowExtensionPlugIn.GetExtensionPlugIn(this.Context);
      AbstractMobileWorkflowExtensionPlugIn extensionPlugIn = this.ExtensionPlugIn;
      if (extensionPlugIn != null)
      {
        extensionPlugIn.IsDetail = true;
        extensionPlugIn.SetContext(this.Context, this.View);
      }
    }
    catch (Exception ex)
    {
      LoggerWithContext.Error(this.Context, "BOS MOBILE", ex.Message, ex);
    }
    // Cast with as, so openParameter is null when the page was not opened with mobile parameters;
    // the distribution block below dereferences it without a check.
    MobileOpenParameter openParameter = ((IDynamicFormView) this.View).OpenParameter as MobileOpenParameter;
    object customParameter1 = e.Paramter.GetCustomParameter("custparam");
    if (customParameter1 != null)
    {
      this._custparam = customParameter1.ToString();
      string strParam;
      // Distributed links may carry an id that has to be resolved first:
      // GetApprovalDetailRealParameters returns the real pkId, whether the link opens by
      // assignment, and the list form id.
      if (this.CustParamDict.TryGetValue("fromDistribute", out strParam))
      {
        string s = "";
        this.CustParamDict.TryGetValue("AssignId", out s);
        bool isInstId = MobWorkflowBillDetailProvider.IsInstId(this._listFormId, this._custparam, (IDictionary<string, string>) this.CustParamDict, "", InstIdKey);
        MobileWFProvider mobileWfProvider = new MobileWFProvider(this.Context);
        // The second argument asks for a lookup by assignment id when the custom parameters do not
        // mark the id as an instance id.
        JSONObject reaPkIdAndIsQueryByAssignId = mobileWfProvider.GetApprovalDetailRealParameters(s, !isInstId);
        if (reaPkIdAndIsQueryByAssignId.Count > 0)
        {
          string objectId = ((Dictionary<string, object>) reaPkIdAndIsQueryByAssignId)["pkId"].ToString();
          // When the link resolves to an assignment but was marked as an instance, the instance
          // markers are removed from both the dictionary and the raw string, so later IsInstId
          // checks treat the page as an assignment page.
          if (((Dictionary<string, object>) reaPkIdAndIsQueryByAssignId)["isAssignIdOpen"].Equals((object) true) && isInstId)
          {
            this.CustParamDict.Remove("InstId");
            this.CustParamDict.Remove("pkType");
            this.CustParamDict.Remove("formType");
            this._custparam = this._custparam.Replace("pkType@InstId", "").Replace("formType@msg", "").Replace("InstId", "");
          }
          // The resolved id replaces AssignId, and PkValue is replaced too when it still holds the
          // original id, so `_pkValue` below picks up the resolved value.
          this.CustParamDict["AssignId"] = objectId;
          this.CustParamDict["ListFormId"] = ((Dictionary<string, object>) reaPkIdAndIsQueryByAssignId)["ListFormId"].ToString();
          if (openParameter.PkValue.Equals((object) s))
            openParameter.PkValue = (object) objectId;
        }
      }
    }
    // Applied before GetBillDetail; for assignment pages GetBillDetail overwrites this value again
    // from the assignment status.
    MobWorkflowBillDetailProvider.SetExtOpVisibilityByCustParam(openParameter, this.CustParamDict, ref this._extOpVisibility);
    bool isDistribute;
    MobWorkflowBillDetailProvider.SetDistributionParam(e.Paramter, this.CustParamDict, out isDistribute);
    // PkValue is read with as string, so a non-string key leaves `_pkValue` null.
    if (openParameter != null && !openParameter.PkValue.IsNullOrEmptyOrWhiteSpace())
      this._pkValue = openParameter.PkValue as string;
    if (e.Paramter.GetCustomParameter("pkList") != null)
      this._pkList = e.Paramter.GetCustomParameter("pkList") as List<string>;
    if (e.Paramter.GetCustomParameter("isBatch") != null)
      this._isFromBatch = e.Paramter.GetCustomParameter("isBatch").ToString() == "1";
    if (e.Paramter.GetCustomParameter("ListFormId") != null)
      this._listFormId = e.Paramter.GetCustomParameter("ListFormId").ToString();
    if (e.Paramter.GetCustomParameter("formId") != null)
      this._formId = e.Paramter.GetCustomParameter("formId").ToString();
    if (e.Paramter.GetCustomParameter("keyValue") != null)
      this._keyValue = e.Paramter.GetCustomParameter("keyValue").ToString();
    object customParameter2 = e.Paramter.GetCustomParameter("fromDistribute");
    if (customParameter2 != null)
      this._fromDistribute = customParameter2.Equals((object) true);
    // Either the "fromDistribute" open parameter or SetDistributionParam can mark the page as
    // distributed, which changes how GoListAction leaves the page.
    this._fromDistribute = this._fromDistribute || isDistribute;
    object customParameter3 = e.Paramter.GetCustomParameter("isShowBottomMenu");
    if (customParameter3 != null)
      this._isShowBottomMenu = customParameter3.Equals((object) true);
    if (e.Paramter.GetCustomParameter("hideMenuKeys") != null)
      this._hideMenuKeys = e.Paramter.GetCustomParameter("hideMenuKeys").ToString();
    // Filter data is read here and passed again to every child form through SetFilterParameter.
    MobileHelper.GetFilterParameter(ref this._filterData, e);
    // Loads the bill before AfterCreateNewData renders it; the attachment domain is read after
    // this because only the view is needed.
    this.GetBillDetail();
    this._doman = new AttachmentWrapper(this.View).GetCurrentUrl();
  }

  /// <summary>
  /// An EDIT open is switched to ADDNEW; the page content is built in AfterCreateNewData.
  /// </summary>
  public override void PreOpenForm(PreOpenFormEventArgs e)
  {
    base.PreOpenForm(e);
    if (e.OpenParameter.Status != OperationStatus.EDIT)
      return;
    e.OpenParameter.Status = OperationStatus.ADDNEW;
  }

  /// <summary>
  /// Localized captions sent once to the client template, including placeholder formats such as a
  /// total count of details or users.
  /// </summary>
  protected JSONObject LoadLanguage()
  {
    JSONObject jsonObject = new JSONObject();
        ((Dictionary<string, object>)jsonObject).Add("seeMore", (object)ResManager.LoadKDString("查看更多", "002406030037599", (SubSystemType)2, new object[0]));
        ((Dictionary<string, object>)jsonObject).Add("takeUp", (object)ResManager.LoadKDString("收起", "002406030037600", (SubSystemType)2, new object[0]));
        ((Dictionary<string, object>)jsonObject).Add("listDisplay", (object)ResManager.LoadKDString("列表显示", "002406030037601", (SubSystemType)2, new object[0]));
        ((Dictionary<string, object>)jsonObject).Add("loadMore", (object)ResManager.LoadKDString("加载更多", "002406030037602", (SubSystemType)2, new object[0]));
        ((Dictionary<string, object>)jsonObject).Add("viewTheImage", (object)ResManager.LoadKDString("查看影像", "002406000004039", (SubSystemType)2, new object[0]));
        ((Dictionary<string, object>)jsonObject).Add("approvalRoute", (object)ResManager.LoadKDString("审批路线", "002406030037603", (SubSystemType)2, new object[0]));
        ((Dictionary<string, object>)jsonObject).Add("image", (object)ResManager.LoadKDString("图片", "002406030031799", (SubSystemType)2, new object[0]));
        ((Dictionary<string, object>)jsonObject).Add("attachment", (object)ResManager.LoadKDString("附件", "002406030031800", (SubSystemType)2, new object[0]));
        ((Dictionary<string, object>)jsonObject).Add("showDetialInfo", (object)ResManager.LoadKDString("查看全部明细", "002406030031830", (SubSystemType)2, new object[0]));
        ((Dictionary<string, object>)jsonObject).Add("totalDetails", (object)ResManager.LoadKDString("共{0}个明细", "002406030031802", (SubSystemType)2, new object[0]));
        ((Dictionary<string, object>)jsonObject).Add("totalUser", (object)ResManager.LoadKDString("共{0}人", "002406030031803", (SubSystemType)2, new object[0]));
        ((Dictionary<string, object>)jsonObject).Add("waitAuditer", (object)ResManager.LoadKDString("待{0}处理", "00215424030043965", (SubSystemType)2, new object[0]));
        ((Dictionary<string, object>)jsonObject).Add("waitAuditers", (object)ResManager.LoadKDString("待{0}等{1}人处理", "00215424030043966", (SubSystemType)2, new object[0]));
        ((Dictionary<string, object>)jsonObject).Add("summary", (object)ResManager.LoadKDString("汇总", "002406030031765", (SubSystemType)2, new object[0]));
        ((Dictionary<string, object>)jsonObject).Add("showWFChart", (object)ResManager.LoadKDString("查看完整流程", "002406030034006", (SubSystemType)2, new object[0]));
        return jsonObject;
  }

  /// <summary>
  /// Sets CSS classes on layout controls, adds the bill detail HTML template and then sends the
  /// captions, so client methods called later find the template loaded.
  /// </summary>
  protected void LoadHtmlTemplate()
  {
    this.View.SetActivePageClassName("kd-mob-xwfbilldetail-wrap");
    this.View.SetControlCustomProperty("FFLOWLAYOUTBILLINFO", "className", (object) "kd-mob-xwfbillinfo-wrap kd-mob-xwf-billdetail-more-wrap");
    this.View.SetControlCustomProperty("FFLOWLAYOUTBILLCONTENT", "className", (object) "kd-mob-xwf-billdetail-content-wrap more-info");
    this.View.SetControlCustomProperty("FFLOWLAYOUTBILLHEADMAIN", "className", (object) "kd-mob-xwfbilldetailinfo-wrap");
    this.View.SetControlCustomProperty("FTOPMENU", "className", (object) "kd-mob-xwf-top-menu-wrap");
    this.View.SetControlCustomProperty("FTABMENUFIELD", "className", (object) "kd-mob-xwf-bottom-menu-wrap kd-billd-bottom-menu");
    // Must run before any MOB_XWFBillDetailTpl method is invoked, which is why AfterCreateNewData
    // calls this before InitBillDetailData.
    this.View.AddHtmlFragments("../mobile/template/wf/billDetailTpl.html", "");
    JSONObject language = this.LoadLanguage();
    this.View.InvokeMobileClientJsMethod("MOB_XWFBillDetailTpl.setLanguage", (object) language);
  }

  /// <summary>
  /// Loads `_billDetail` in one of two modes: mode 2 by process instance id for running/completed
  /// lists, mode 1 by assignment id otherwise, and sets which flow actions and extended operations
  /// are available.
  /// </summary>
  protected virtual void GetBillDetail()
  {
    // Instance mode: a non-originator gets no flow bottom menu; an originator gets BL visibility
    // unless set earlier; any remaining unset case falls back to ALL.
    if (this.IsRunningOrCompletedFormId())
    {
      this._pkValueType = "InstId";
      this._billDetail = XBillDetailService.GetBillDetail(this.Context, this._pkValue, 2, this.View);
      this._instId = this._pkValue;
      if (!MobWorkflowBillDetailProvider.IsProcInstOriginator(this.Context, this._billDetail))
        this._showFlowBottomMenu = false;
      else if (!this._extOpVisibility.HasValue)
        this._extOpVisibility = new MobApprovalExtOpVisibility?(MobApprovalExtOpVisibility.BL);
      // Reached only for non-originators without a preset visibility, giving them ALL.
      if (!this._extOpVisibility.HasValue)
        this._extOpVisibility = new MobApprovalExtOpVisibility?(MobApprovalExtOpVisibility.ALL);
    }
    else
    {
      // Assignment mode: the visibility always comes from the current user's assignment status,
      // replacing any value set from the custom parameters.
      this._pkValueType = "AssignId";
      this._billDetail = XBillDetailService.GetBillDetail(this.Context, this._pkValue, 1, this.View);
      this._assignId = this._pkValue;
      this._status = MobileServiceHelper.GetAssignStatus(this.Context, this.Context.UserId, this._pkValue);
      this._extOpVisibility = MobWorkflowBillDetailProvider.GetExtOpVisibilityByAssignStatus(this._status);
      // For status "1", a current-user approval status of "0" (or missing, which defaults to "0")
      // hides the flow bottom menu.
      if (this._billDetail != null && this._status == "1")
      {
        string str = string.Empty;
        this._billDetail.TryGetValue<string>("CurrUserApprovalStatus", "0", out str);
        if (str == "0")
          this._showFlowBottomMenu = false;
      }
    }
    // Everything below needs the loaded detail; a missing detail leaves BillFormId and the
    // extension plug-in data unchanged.
    string s = string.Empty;
    if (this._billDetail == null)
      return;
    this._billDetail.TryGetValue<string>("AssignResult", "", out s);
    this._billDetail.TryGetValue<string>("FormId", string.Empty, out this.BillFormId);
    this._billDetail.TryGetValue<string>("KeyValue", string.Empty, out this._keyValue);
    // Must run after BillFormId is read, since the masking scheme is set per bill form.
    this.WfProvider.InitCvpMkScheme(this.Context, this.BillFormId);
    // Flow actions stay hidden when the bill has no current process instance.
    if (this._showFlowBottomMenu)
    {
      string[] phase;
      string curProcInst = WorkflowChartServiceHelper.GetCurrentProcInstIdByBill(this.Context, this.BillFormId, this._keyValue, out phase);
      if (string.IsNullOrWhiteSpace(curProcInst))
        this._showFlowBottomMenu = false;
    }
    // Hands the loaded bill to the extension plug-in; a failure is logged and the page continues.
    try
    {
      if (this.ExtensionPlugIn != null)
      {
        this.ExtensionPlugIn.DetailFormId = this.BillFormId;
        this.ExtensionPlugIn.DetailKeyValue = this._keyValue;
        this.ExtensionPlugIn.DetailData = this._billDetail;
      }
    }
    catch (Exception ex)
    {
      LoggerWithContext.Error(this.Context, "BOS MOBILE", ex.Message, ex);
    }
  }

  /// <summary>
  /// True when the page shows a process instance (running list, completed list or custparam marked
  /// as instance) rather than an assignment; several methods choose between InstId and AssignId
  /// with it.
  /// </summary>
  protected bool IsRunningOrCompletedFormId()
  {
    return MobWorkflowBillDetailProvider.IsInstId(this._listFormId, this._custparam, (IDictionary<string, string>) this.CustParamDict, "", InstIdKey) || StringUtils.EqualsIgnoreCase(this._listFormId, "MOB_WFRunningList") || StringUtils.EqualsIgnoreCase(this._listFormId, "MOB_WFCompletedList") || StringUtils.EqualsIgnoreCase(this._custparam, "InstId");
  }

  /// <summary>
  /// Template first, data second: InitBillDetailData calls client template methods that exist only
  /// after LoadHtmlTemplate has run.
  /// </summary>
  public override void AfterCreateNewData(EventArgs e)
  {
    this.LoadHtmlTemplate();
    this.InitBillDetailData();
  }

  /// <summary>
  /// Renders every page section from `_billDetail`; the order matters because later steps read
  /// state filled by earlier ones, and LabelClick calls it again to rebuild the page unmasked.
  /// </summary>
  protected virtual void InitBillDetailData()
  {
    if (this._billDetail == null)
      return;
    // Cleared so a rebuild does not keep file entries from the previous render; header, entries
    // and route add to it again below.
    this.AttachmentDict.Clear();
    this.LoadBillTemplateSettingsInPage();
    // Sets `_procInstId` and the ProcInstStatus/ProcInstNumber values that BindFlowData,
    // SetApproveStatus and the tab menu read.
    this.GetProcInstId();
    this.CreateImageTask();
    this.CreateAttachmentTask();
    this.CreateFlowDataTask();
    // Fetched before CreateBody because it fills `_entryAttachmentDict`, which CreateBillDetail
    // reads when building entry tables.
    JSONObject attachment = this.CreateAttachment(this.Context, this._pkValue);
    // Image arguments are needed before SendAttachmentAction, which uses their count for the
    // hasImage flag.
    this._imageArgDict = this.GetImage();
    // Sets `_billData`; CreateDeal reads DealList from it and SendAttachmentAction reads file
    // settings from it.
    this.CreateBody();
    // Builds the bottom menu; needs `_billData` and ProcInstStatus, so it runs after CreateBody
    // and GetProcInstId.
    this.CreateDeal();

    this._billDetail.TryGetValue<string>("FormName", "", out _formName);
    string billNo;
    this._billDetail.TryGetValue<string>("BillNo", "", out billNo);
    this.View.GetControl("FBillName").SetValue((object) this._formName);
    this.View.GetControl("FBillNo").SetValue((object) billNo);
    this.View.UpdateView("FBillName");
    this.View.UpdateView("FBillNo");
    this._billName = string.Format("{0} {1}", (object) this._formName, (object) billNo);

    // Attachments are sent only now, after the header and entries have added their files to
    // AttachmentDict.
    this.ClearTask(XWFBillDetailEdit.TaskKeyType.ImageSystem);
    this.SendAttachmentAction(attachment);
    this.ClearTask(XWFBillDetailEdit.TaskKeyType.Attachment);
    // Uses the ids that CreateFlowDataTask set; an assignment id takes precedence over an instance
    // id.
    this._routerPath = this.CreateFlowData(this.Context, this._assignId, this._instId);

    this.BindFlowData();
    this.ClearTask(XWFBillDetailEdit.TaskKeyType.Flow);
    // Status stamp is sent last, using the BillStatusVal and ProcInstStatus values already in
    // `_billDetail`.
    this.SetApproveStatus();
    JSONObject JSONObject = new JSONObject();
    ((Dictionary<string, object>)JSONObject)["kdid"] = (object)"FFLOWLAYOUTBILLSHOWMORE";
    this.View.InvokeMobileClientJsMethod("MOB_XWFBillDetailTpl.loadShowMore", (object) JSONObject);
  }

  /// <summary>
  /// Resolves the process instance id from the page key: directly in instance mode, by lookup from
  /// the assignment id otherwise, then copies the instance state and number into `_billDetail`.
  /// </summary>
  private void GetProcInstId()
  {
    if (this.IsRunningOrCompletedFormId())
      this._procInstId = this._pkValue;
    else if (!StringUtils.IsEmpty(this._pkValue))
      this._procInstId = AssignmentServiceHelper.GetPrcInstByAssignId(this.Context, this._pkValue);
    // No status found leaves the detail without ProcInstStatus, and later string comparisons then
    // see it as empty.
    ProcInstAssign procInstStatus = ProcManageServiceHelper.GetProcInstStatus(this.Context, new[] { this._procInstId })?.FirstOrDefault();
    if (procInstStatus == null)
      return;
    this._billDetail["ProcInstStatus"] = (object) procInstStatus.State.ToString();
    this._billDetail["ProcInstNumber"] = (object) procInstStatus.Number;
  }

  /// <summary>
  /// Removes the slot for the key and returns its task, or null if none was stored.
  /// </summary>
  protected Task ClearTask(XWFBillDetailEdit.TaskKeyType key)
  {
    Task result;
    this._tasks.TryRemove(key, out result);
    return result;
  }

  /// <summary>
  /// Shows an approved or approving stamp based on BillStatusVal ("c" counts as completed, any
  /// other non-blank value as approving); recalled or abolished instances get no stamp.
  /// </summary>
  protected virtual void SetApproveStatus()
  {
    string str;
    this._billDetail.TryGetValue<string>("BillStatusVal", "", out str);
    // No bill status value means no stamp at all.
    if (str.IsNullOrEmptyOrWhiteSpace())
      return;
    bool isCompleted = StringUtils.EqualsIgnoreCase(str, "c");
    string stampDir = "../images/mobile/workflow/";
    // Locale name in lower case selects a localized stamp image, for example a name of "en-us"
    // yields a path ending in "_en-us.png".
    string language = this.View.Context.UserLocale.Name.ToLower();
    string src = isCompleted ? this.GetStmapImgUrl(stampDir, "icon-stamp-approved", language) : this.GetStmapImgUrl(stampDir, "icon-stamp-approving", language);
    this.StatusStampJson["kdid"] = (object) "FFLOWLAYOUTBILLHEADMAIN";
    this.StatusStampJson["url"] = (object) src;
    this.StatusStampJson["class"] = isCompleted ? (object) "approved" : (object) "approving";
    // StatusStampJson is filled even when this returns early; only the client call is skipped.
    string statusString = this._billDetail.GetString("ProcInstStatus");
    if (StringUtils.EqualsIgnoreCase(statusString, ProcessStateType.RECALL.ToString()) || StringUtils.EqualsIgnoreCase(statusString, ProcessStateType.ABOLISH.ToString()))
      return;
    this.View.InvokeMobileClientJsMethod("MOB_XWFBillDetailTpl.loadStamp", (object) this.StatusStampJson);
  }

  /// <summary>
  /// Returns the localized stamp path when that file exists, otherwise the default path; for
  /// fileName "icon-stamp-approved" the default is stampDir + "icon-stamp-approved.png".
  /// </summary>
  protected string GetStmapImgUrl(string stampDir, string fileName, string language)
  {
    string stampUrl = stampDir + fileName + ".png";
    string key = stampDir + fileName + "_" + language + ".png";
    // Cached answer: true returns the localized path, false the default, without touching the file
    // system again.
    if (this._stampDict.ContainsKey(key))
    {
      if (!this._stampDict[key])
        return stampUrl;
      return key;
    }
    // Without an HTTP context nothing is cached, so the check is repeated on the next call.
    if (HttpContext.Current == null || HttpContext.Current.Server == null)
      return stampUrl;
    // Marked missing before the check so a failed lookup is remembered as the default path.
    this._stampDict[key] = false;
    string path = HttpContext.Current.Server.MapPath(key);
    if (File.Exists(path))
    {
      stampUrl = key;
      this._stampDict[key] = true;
    }
    return stampUrl;
  }

  /// <summary>
  /// Stores the page key as either the instance id or the assignment id for CreateFlowData, then
  /// empties the flow task slot.
  /// </summary>
  protected virtual void CreateFlowDataTask()
  {
    if (this.IsRunningOrCompletedFormId())
      this._instId = this._pkValue;
    else
      this._assignId = this._pkValue;
    this.ClearTask(XWFBillDetailEdit.TaskKeyType.Flow);
  }

  /// <summary>
  /// Loads route nodes by assignment (mode 1) when `_assignId` is set, else by instance (mode 2);
  /// returns null when both are blank.
  /// </summary>
  protected IList<ChartActivityInfo> CreateFlowData(Context context, string assignId, string instId)
  {
    List<ChartActivityInfo> routerPath = (List<ChartActivityInfo>) null;
    // The fields decide the mode while the parameters supply the ids, so callers pass the same
    // values as the fields.
    if (!string.IsNullOrWhiteSpace(this._assignId))
      routerPath = MobileServiceHelper.GetRouterPath(context, assignId, 1);
    else if (!string.IsNullOrWhiteSpace(this._instId))
      routerPath = MobileServiceHelper.GetRouterPath(context, instId, 2);
    return (IList<ChartActivityInfo>) routerPath;
  }

  /// <summary>
  /// Takes the action list from `_billData` and builds the bottom menu with the current assignment
  /// result.
  /// </summary>
  protected virtual void CreateDeal()
  {
    this._dealList = this._billData["DealList"] as JSONArray;
    string str;
    this._billDetail.TryGetValue<string>("AssignResult", "", out str);
    this.CreateTabMenu(str);
  }

  protected virtual void CreateTabMenu(string assignResul)
  {
    // In batch mode `_isShowBottomMenu` is not checked, so the return button is always set.
    if (this._isFromBatch)
    {
      List<BaseTabMenu> batchMenus = new List<BaseTabMenu>();
      List<BaseTabMenu> batchMenuList = batchMenus;
            BaseTabMenu toBatchMenu = new BaseTabMenu();
            toBatchMenu.Id = "FToBatch";
            toBatchMenu.Key = "FToBatch";
            toBatchMenu.Caption = new LocaleValue(ResManager.LoadKDString("返回批量审批界面", "002406030049232", (SubSystemType)2, new object[0]));
            toBatchMenu.Type = "click";
      BaseTabMenu toBatchMenuItem = toBatchMenu;
      batchMenuList.Add(toBatchMenuItem);
      this._tabMenuList = batchMenus;
      string tabMenuString = BaseMenuManager.ParseToString(this._tabMenuList);
      this.View.GetControl("FTabMenuField").SetCustomPropertyValue("value", (object) tabMenuString);
    }
    else
    {
      if (!this._isShowBottomMenu)
        return;
      if (this._status == "1" && assignResul.IsNullOrEmptyOrWhiteSpace() && StringUtils.EqualsIgnoreCase(this._listFormId, "MOB_WFTodoList"))
        this._showFlowBottomMenu = false;
      // Number of actions shown directly in the bar; when ShowDefaultItem is false it is fixed at
      // 2, whatever ShowCount says.
      int quickSubmitCount = (int) this._billData["ShowCount"];
      if (!((bool) this._billData["ShowDefaultItem"]))
        quickSubmitCount = 2;
      List<BaseTabMenu> feedbackMenus = new List<BaseTabMenu>()
            {
                new BaseTabMenu()
                {
                    Id = "FFeedback",//反馈
                    Key = "FFeedback",
                }
            };
      BaseTabMenu feedbackMenu = feedbackMenus[0];
      // Lets the provider update the feedback item using the menu list as it is before this method
      // replaces it.
      this.WfProvider.SetFeedbackMenu(this.View, this._tabMenuList, feedbackMenu, _procInstId, "FTabMenuField");
      feedbackMenu.Caption = new LocaleValue(ResManager.LoadKDString("反馈", "002406030033704", (SubSystemType) 2, new object[0]));
      feedbackMenu.Type = "click";
      string statusString;
      this._billDetail.TryGetValue<string>("ProcInstStatus", string.Empty, out statusString);
      // Remind is offered only on the running list, to the process originator, while the instance
      // state is Running, and when flow actions are allowed.
      if (this._showFlowBottomMenu && StringUtils.EqualsIgnoreCase(this._listFormId, "MOB_WFRunningList") && MobWorkflowBillDetailProvider.IsProcInstOriginator(this.Context, this._billDetail) && StringUtils.EqualsIgnoreCase(statusString, ProcessStateType.Running.ToString()))
      {
        BaseTabMenu baseTabMenu = new BaseTabMenu()
        {
          Id = "FRemind",//催办
          Key = "FRemind"
        };
        baseTabMenu.Caption = new LocaleValue(ResManager.LoadKDString("催办", "002406030032700", (SubSystemType) 2, new object[0]));
        baseTabMenu.Type = "click";
        feedbackMenus.Add(baseTabMenu);
      }
      List<BaseTabMenu> moreMenus = new List<BaseTabMenu>();
            BaseTabMenu todoListMenu = new BaseTabMenu();
            todoListMenu.Id = "FTodoList";//待办列表
            todoListMenu.Key = "FTodoList";
            todoListMenu.Caption = new LocaleValue(ResManager.LoadKDString("待办列表", "002406030037742", (SubSystemType)2, new object[0]));
            todoListMenu.Type = "click";
      BaseTabMenu todoListMenuItem = todoListMenu;
      moreMenus.Add(todoListMenuItem);
      // The extension plug-in can override the discuss decision; without one, only IsFormVelvaLia
      // shows it.
      bool showDiscussMenu = this.ExtensionPlugIn == null ? this.IsFormVelvaLia : this.ExtensionPlugIn.IsShowDiscussMenu(this.IsFormVelvaLia);
      if (showDiscussMenu)
            {
                BaseTabMenu discussMenu = new BaseTabMenu()
                {
                    Id = "FDiscuss",
                    Key = "FDiscuss"
                };
                discussMenu.Caption = new LocaleValue(ResManager.LoadKDString("讨论", "002406030031820", (SubSystemType)2, new object[0]));
                discussMenu.Type = "click";
        moreMenus.Add(discussMenu);
            }
      // Pass-round applies to assignment pages only, never to instance pages.
      if (this._showFlowBottomMenu && !this.IsRunningOrCompletedFormId())
            {
                BaseTabMenu passRoundMenu = new BaseTabMenu()
                {
                    Id = "FPassRound",//传阅
                    Key = "FPassRound"
                };
                passRoundMenu.Caption = new LocaleValue(ResManager.LoadKDString("传阅", "002525030026766", (SubSystemType)2, new object[0]));
                passRoundMenu.Type = "click";
        moreMenus.Add(passRoundMenu);
            }
      // Export and its print settings come from the mobile form config; `_printType` keeps "pdf"
      // unless FPrintType has a value.
      DynamicObject mobileFormConfig = XBillDetailService.GetMobileFormConfig(this.Context, this.BillFormId);
      if (mobileFormConfig != null && Kingdee.BOS.Util.DynamicObjectUtils.Contains(mobileFormConfig, "FEnablePrint") && mobileFormConfig["FEnablePrint"].Equals((object) true))
      {
        BaseTabMenu exportMenu = new BaseTabMenu()
        {
          Id = "FExport",
          Key = "FExport"
        };
        exportMenu.Caption = new LocaleValue(ResManager.LoadKDString("导出", "002406030031951", (SubSystemType) 2, new object[0]));
        exportMenu.Type = "click";
        BaseTabMenu exportMenuItem = exportMenu;
        moreMenus.Add(exportMenuItem);
        // These settings are read later by the FEXPORT button handler.
        this._isEnablePrintTemplate = Kingdee.BOS.Util.DynamicObjectUtils.Contains(mobileFormConfig, "FEnablePrintTemplate") && mobileFormConfig["FEnablePrintTemplate"].Equals((object) true);
        this._printType = Kingdee.BOS.Util.DynamicObjectUtils.Contains(mobileFormConfig, "FPrintType") && !mobileFormConfig["FPrintType"].IsNullOrEmpty() ? mobileFormConfig["FPrintType"].ToString() : this._printType;
      }
      // Extended operations are appended to the "more" group and registered in ExtOpDict, then
      // filtered by `_extOpVisibility`.
      MobWorkflowBillDetailProvider.CreateExtOpMenu(this._billDetail, this.ExtOpDict, moreMenus);
      MobWorkflowBillDetailProvider.SetExtOpMenuVisibility(this._extOpVisibility, this.ExtOpDict, moreMenus);
      // With flow actions, the approval buttons are built from DealList; cancel is offered only
      // outside the completed list and when the provider allows it for this state and id type.
      if (this._showFlowBottomMenu)
      {
        bool canCancelAssign = !StringUtils.EqualsIgnoreCase(this._listFormId, "MOB_WFCompletedList") && this.WfProvider.CanCancelAssign(statusString, this._assignId, this._instId, this._pkValueType);
        this._tabMenuList = BillDetailUtils.BuildTabMenuItemList(this._dealList, this._listFormId, assignResul, quickSubmitCount, this._status, (LocaleValue) null, feedbackMenus, moreMenus, canCancelAssign);
      }
      else
      {
        this._tabMenuList = new List<BaseTabMenu>();
        BillDetailUtils.BuildTabMenuItemList((LocaleValue) null, feedbackMenus, moreMenus, this._tabMenuList);
      }
      // A null result hides the bottom menu; an empty one falls back to the feedback items, and is
      // hidden only if still empty.
      if (this._tabMenuList == null)
      {
        this._isShowBottomMenu = false;
      }
      else
      {
        if (this._tabMenuList.Count == 0 && feedbackMenus.Count > 0)
          this._tabMenuList.AddRange((IEnumerable<BaseTabMenu>) feedbackMenus);
        if (this._tabMenuList.Count < 1)
        {
          this._isShowBottomMenu = false;
        }
        else
        {
          // All items and sub-items get fixed RGB text colours before serialization.
          this._tabMenuList.ForEach((Action<BaseTabMenu>) (a =>
          {
            a.TextColor = "51,51,51";
            if (a.sub_button == null || a.sub_button.Count <= 0)
              return;
            a.sub_button.ForEach((Action<BaseTabMenu>) (s => s.TextColor = "63,63,63"));
          }));
          string tabMenuString = BaseMenuManager.ParseToString(this._tabMenuList);
          this.View.GetControl("FTabMenuField").SetCustomPropertyValue("value", (object) tabMenuString);
          // Keys listed in hideMenuKeys are hidden by style, not removed; for "FExport,FDiscuss"
          // the style object maps each of the two keys to "display: none;".
          if (this._hideMenuKeys.IsNullOrEmptyOrWhiteSpace())
            return;
          string[] strArray = this._hideMenuKeys.Split(',');
          JSONObject JSONObject = new JSONObject();
          foreach (string index in strArray)
            ((Dictionary<string, object>)JSONObject)[index] = (object)"display: none;";
          this.View.GetControl("FTabMenuField").SetCustomPropertyValue("tabMenuStyle", (object) JSONObject);
        }
      }
    }
  }

  /// <summary>
  /// True when exactly one row for the instance exists in the history table, ExecuteScalar
  /// returning 0 when there is none; the result selects which store flow attachments are read from.
  /// </summary>
  private bool IsHistory(string procInstId)
  {
    string sql = "SELECT 1 FROM T_WF_PROCINSTHIS WHERE FPROCINSTID=@FPROCINSTID";
    return DBServiceHelper.ExecuteScalar<long>(this.View.Context, sql, 0L, new SqlParam("FPROCINSTID", KDDbType.AnsiString, (object) procInstId)) == 1L;
  }

  /// <summary>
  /// Converts the route into the flowList JSON the client renders: one entry per activity with
  /// receivers, result, opinion, date, time and attachments, plus user photos and e-signatures for
  /// every receiver.
  /// </summary>
  protected void BindFlowData()
  {
    if (this._routerPath == null || this._routerPath.Count == 0)
      return;
    // With reverse sorting the list is reversed, and the loop below walks from the end, so for a
    // path A,B,C the client gets C,B,A normally and A,B,C in reverse mode.
    if (this.WfProvider.WfUserSettingModel.ApprovalRouteSort == MobileApprovalRouteSortType.Reverse)
      this._routerPath = (IList<ChartActivityInfo>) this._routerPath.Reverse<ChartActivityInfo>().ToList<ChartActivityInfo>();
    JSONArray jsonArray = new JSONArray();
    int activityIndex = 0;
    IDictionary<int, List<string>> dicReceivers = (IDictionary<int, List<string>>) new Dictionary<int, List<string>>();
    string source1;
    this._billDetail.TryGetValue<string>("KeyValue", string.Empty, out source1);
    string source2;
    this._billDetail.TryGetValue<string>("FormId", string.Empty, out source2);
    // E-signature settings for the bill decide per activity whether receivers show an e-signature.
    NotePrintEsignatureValidation esignatureResult = ProcManageServiceHelper.GetEsignatureValidationByBillId(this.View.Context, source2, source1);
    bool isHistory = this.IsHistory(_procInstId);
    DynamicObjectCollection flowAttachment = ProcManageServiceHelper.GetFlowAttachment(this.View.Context, _procInstId, isHistory);
    // activityIndex counts rows in output order, so `_dicReceivers` keys match the row numbers the
    // client later sends with a chat request.
    for (int index = this._routerPath.Count - 1; index > -1; --index)
    {
      ChartActivityInfo routerPath = this._routerPath[index];
      JSONObject activity = new JSONObject();
      List<JSONObject> jsonObjectList = new List<JSONObject>();
      string disPosition = "";
      string actionResultId = "";
      string actionResult = "";
      string empty1 = "";
      string empty2 = "";
      int item = 0;
      DateTime? nullable1 = new DateTime?();
      bool useEsignature = false;
      // Without e-signature settings, no receiver on this activity is marked as signed.
      if (esignatureResult != null)
        useEsignature = MobWorkflowBillDetailProvider.IsUseEsignature(esignatureResult, routerPath);
      // Completed-like activities (including skipped and jumped ones) list who acted; everything
      // else is handled as pending in the else branch.
      if (routerPath.ActivityStateType == MapStateResult.Completed || routerPath.ActivityStateType == MapStateResult.NONAPPROVER || routerPath.ActivityStateType == MapStateResult.SEL_NONAPPROVER || routerPath.ActivityStateType == MapStateResult.JUMP)
      {
        ChartActionInfo actionInfo = null;
        // ActivityId 0 is the submission step: its first action detail becomes the single receiver
        // and the result is the submitted caption.
        if (routerPath.ActivityId == 0)
        {
          actionInfo = routerPath.ActionDetails[0];
          actionResult = ResManager.LoadKDString("已提交", "002406000001939", (SubSystemType) 2, new object[0]);
          dicReceivers[activityIndex] = new List<string>()
          {
            actionInfo.Receivers
          };
          this.addToAllReceiver(actionInfo.Receivers);
          JSONObject receiver = new JSONObject();
          ((Dictionary<string, object>) receiver)["name"] = (object) actionInfo.ReceiverName;
          ((Dictionary<string, object>) receiver)["id"] = (object) actionInfo.Receivers;
          ((Dictionary<string, object>) receiver)["actionResultId"] = (object) actionInfo.ActionResultId;
          ((Dictionary<string, object>) receiver)["actionResult"] = (object) actionInfo.ActionResult;
          ((Dictionary<string, object>) receiver)["disPosition"] = (object) actionInfo.DisPosition;
          ((Dictionary<string, object>) receiver)["consignNames"] = (object) (!StringUtils.IsEmpty(actionInfo.ConsignNames) ? string.Format(ResManager.LoadKDString("(委托人：{0})", "002406000008618", (SubSystemType) 2, new object[0]), (object) actionInfo.ConsignNames) : string.Empty);
          ((Dictionary<string, object>) receiver)["completeTime"] = (object) this.GetCompleteTimeStr(actionInfo.CompleteTime);
          ((Dictionary<string, object>) receiver)["isEsignature"] = (object) (actionInfo.ActionResultId != null ? useEsignature : false);
                    ((Dictionary<string, object>)receiver)["mobileEsignature"] = (object)(actionInfo.MobileEsignature != null ? Convert.ToBase64String(actionInfo.MobileEsignature) : string.Empty);
          jsonObjectList.Add(receiver);
          disPosition = actionInfo.DisPosition;
          actionResultId = actionInfo.ActionResultId;
          item = jsonObjectList.Count;
        }
        else
        {
          // For other completed activities, one action detail is the lead whose result and opinion
          // represent the activity; the rest are appended as extra receivers.
          List<ChartActionInfo> detailsOfCompleted = MobWorkflowBillDetailProvider.GetActionDetailsOfCompleted(routerPath);
          int index1 = detailsOfCompleted.Count - 1;
          // Normal order takes the last detail as lead and, since the loop runs backwards, it is
          // added first; reverse order takes index 0, which is then added last.
          if (this.WfProvider.WfUserSettingModel.ApprovalRouteSort == MobileApprovalRouteSortType.Reverse)
          {
            detailsOfCompleted.Reverse();
            index1 = 0;
          }
          // Walks from the last detail to the first; `item` holds the receiver count so far.
          for (int index2 = detailsOfCompleted.Count - 1; index2 >= 0; --index2)
          {
            if (index2 == index1)
            {
              actionInfo = detailsOfCompleted[index2];
              // The lead is used only when it has a result text or id; otherwise the activity
              // keeps empty result fields and no receiver entry for it.
              if (actionInfo != null && (!string.IsNullOrWhiteSpace(actionInfo.ActionResult) || !string.IsNullOrWhiteSpace(actionInfo.ActionResultId)))
              {
                dicReceivers[activityIndex] = new List<string>()
                {
                  actionInfo.Receivers
                };
                this.addToAllReceiver(actionInfo.Receivers);
                JSONObject receiver = new JSONObject();
                ((Dictionary<string, object>) receiver)["name"] = (object) actionInfo.ReceiverName;
                ((Dictionary<string, object>) receiver)["id"] = (object) actionInfo.Receivers;
                ((Dictionary<string, object>) receiver)["actionResultId"] = (object) actionInfo.ActionResultId;
                ((Dictionary<string, object>) receiver)["actionResult"] = (object) actionInfo.ActionResult;
                ((Dictionary<string, object>) receiver)["disPosition"] = (object) actionInfo.DisPosition;
                ((Dictionary<string, object>) receiver)["consignNames"] = (object) (!StringUtils.IsEmpty(actionInfo.ConsignNames) ? string.Format(ResManager.LoadKDString("(委托人：{0})", "002406000008618", (SubSystemType) 2, new object[0]), (object) actionInfo.ConsignNames) : string.Empty);
                ((Dictionary<string, object>) receiver)["completeTime"] = (object) this.GetCompleteTimeStr(actionInfo.CompleteTime);
                ((Dictionary<string, object>) receiver)["isEsignature"] = (object) (actionInfo.ActionResultId != null ? useEsignature : false);
                                ((Dictionary<string, object>)receiver)["mobileEsignature"] = (object)(actionInfo.MobileEsignature != null ? Convert.ToBase64String(actionInfo.MobileEsignature) : string.Empty);
                                this.WfProvider.GetReceiverAttachment(this.Context, actionInfo.AssignId, actionInfo.Receivers, flowAttachment, receiver, this.AttachmentDict);
                jsonObjectList.Add(receiver);
                actionResult = !string.IsNullOrWhiteSpace(actionInfo.ActionResult) ? actionInfo.ActionResult : actionInfo.ActionResultId;
                disPosition = actionInfo.DisPosition;
                actionResultId = actionInfo.ActionResultId;
                item = jsonObjectList.Count;
              }
            }
            else
            {
              // The count before adding tells SetReceiverEsignature which receiver was just
              // appended.
              int receiverCount = item;
              item = this.AddActionDetails(jsonObjectList, item, detailsOfCompleted[index2], useEsignature, flowAttachment);
              MobWorkflowBillDetailProvider.SetReceiverEsignature(jsonObjectList, receiverCount, useEsignature);
            }
          }
        }
        // The activity time is the lead's completion time; it stays null when no lead was found.
        if (actionInfo != null)
          nullable1 = actionInfo.CompleteTime;
      }
      else
      {
        // Pending activities split details into waiting receivers (not completed, no opinion) and
        // those who already acted or left an opinion.
        ChartActionInfo[] array = routerPath.ActionDetails.Where<ChartActionInfo>((Func<ChartActionInfo, bool>) (t => !t.IsCompleted && t.DisPosition.IsNullOrEmptyOrWhiteSpace())).ToArray<ChartActionInfo>();
        ChartActionInfo[] actionInfoArray = ((IEnumerable<ChartActionInfo>) routerPath.ActionDetails).Where<ChartActionInfo>((Func<ChartActionInfo, bool>) (t => t.IsCompleted || !t.DisPosition.IsNullOrEmptyOrWhiteSpace())).ToArray<ChartActionInfo>();
        if (this.WfProvider.WfUserSettingModel.ApprovalRouteSort == MobileApprovalRouteSortType.Reverse)
          actionInfoArray = ((IEnumerable<ChartActionInfo>) actionInfoArray).Reverse<ChartActionInfo>().ToArray<ChartActionInfo>();
        // An array always matches this pattern, so this block runs for every pending activity; it
        // only gives an IList view for reversing.
        if (array is IList<ChartActionInfo> actionInfoList1)
        {
          if (this.WfProvider.WfUserSettingModel.ApprovalRouteSort == MobileApprovalRouteSortType.Reverse)
            actionInfoList1 = (IList<ChartActionInfo>) actionInfoList1.Reverse<ChartActionInfo>().ToList<ChartActionInfo>();
          dicReceivers[activityIndex] = actionInfoList1.Select<ChartActionInfo, string>((Func<ChartActionInfo, string>) (t => t.Receivers)).ToList<string>();
          jsonObjectList.AddRange(actionInfoList1.Select<ChartActionInfo, JSONObject>((Func<ChartActionInfo, JSONObject>) (t =>
          {
            this.addToAllReceiver(t.Receivers);
            JSONObject receiver = new JSONObject();
            ((Dictionary<string, object>) receiver)["name"] = (object) t.ReceiverName;
            ((Dictionary<string, object>) receiver)["id"] = (object) t.Receivers;
            ((Dictionary<string, object>) receiver)["actionResultId"] = (object) t.ActionResultId;
            ((Dictionary<string, object>) receiver)["actionResult"] = (object) t.ActionResult;
            ((Dictionary<string, object>) receiver)["disPosition"] = (object) t.DisPosition;
            ((Dictionary<string, object>) receiver)["consignNames"] = (object) (!StringUtils.IsEmpty(t.ConsignNames) ? string.Format(ResManager.LoadKDString("(委托人：{0})", "002406000008618", (SubSystemType) 2, new object[0]), (object) t.ConsignNames) : string.Empty);
            ((Dictionary<string, object>) receiver)["completeTime"] = (object) this.GetCompleteTimeStr(t.CompleteTime);
            ((Dictionary<string, object>) receiver)["isEsignature"] = (object) (t.ActionResultId != null ? useEsignature : false);
                        ((Dictionary<string, object>)receiver)["mobileEsignature"] = (object)(t.MobileEsignature != null ? Convert.ToBase64String(t.MobileEsignature) : string.Empty);
                        this.WfProvider.GetReceiverAttachment(this.Context, t.AssignId, t.Receivers, flowAttachment, receiver, this.AttachmentDict);
            return receiver;
          })));
          item = actionInfoList1.Count;
        }
        // Receivers who already acted are appended after the waiting ones, from the last to the
        // first element.
        for (int index3 = actionInfoArray.Length - 1; index3 >= 0; --index3)
        {
          int receiverCount = item;
          item = this.AddActionDetails(jsonObjectList, item, actionInfoArray[index3], useEsignature, flowAttachment);
          MobWorkflowBillDetailProvider.SetReceiverEsignature(jsonObjectList, receiverCount, useEsignature);
        }
      }
      // JUMP activities went through the completed branch above yet count as pending here, so they
      // get the pending caption when no result was set and their creation time when no completion
      // time was found.
      bool isPending = routerPath.ActivityStateType != MapStateResult.Completed && routerPath.ActivityStateType != MapStateResult.NONAPPROVER && routerPath.ActivityStateType != MapStateResult.SEL_NONAPPROVER;
      if (isPending && string.IsNullOrWhiteSpace(actionResult))
        actionResult = ResManager.LoadKDString("待处理", "002406030037428", (SubSystemType) 2, new object[0]);
      if (isPending && !nullable1.HasValue)
        nullable1 = routerPath.CreateTime;
      // Date and time are sent separately, for example "2024-03-05" and "14:07".
      if (nullable1.HasValue)
      {
        empty1 = nullable1.Value.ToString("yyyy-MM-dd");
        empty2 = nullable1.Value.ToString("HH:mm");
      }
      // Uses the running count when set, else the list length; both match when AddActionDetails
      // added every receiver.
      int receiverTotal = item != 0 ? item : jsonObjectList.Count;
      ((Dictionary<string, object>) activity)["receivers"] = (object) jsonObjectList;
      ((Dictionary<string, object>) activity)["activityName"] = (object) routerPath.ActivityName;
      ((Dictionary<string, object>) activity)["opinion"] = (object) disPosition;
      ((Dictionary<string, object>) activity)["actionResultId"] = (object) actionResultId;
      ((Dictionary<string, object>) activity)["actionResult"] = (object) actionResult;
      ((Dictionary<string, object>) activity)["flowDate"] = (object) empty1;
      ((Dictionary<string, object>) activity)["flowTime"] = (object) empty2;
      ((Dictionary<string, object>) activity)["activityState"] = (object) routerPath.ActivityStateType;
      ((Dictionary<string, object>) activity)["receiverCount"] = (object) receiverTotal;
      ((Dictionary<string, object>) activity)["activityId"] = (object) routerPath.ActivityId;
      this.WfProvider.GetFlowItemAttachment(this.Context, routerPath, flowAttachment, (JSONObject) activity, this.AttachmentDict);
            ((List<object>)jsonArray).Add((object)activity);
      ++activityIndex;
    }
    // Replaced as a whole, so rows from an earlier render do not remain.
    this._dicReceivers = dicReceivers;
    // Photos and signatures are loaded only when at least one positive receiver id was collected.
    if (this._allReceiverIds != null && this._allReceiverIds.Count > 0)
    {
      List<int> intList = this._allReceiverIds.Distinct<int>().ToList<int>();
      JSONObject personImgsByUserIds = this.MobileXTProviderHelpr.GetPersonImgsByUserIds(intList, this._userDict);
      ((Dictionary<string, object>) this.FlowInfoJson)["userPhotos"] = (object) personImgsByUserIds;
      ((Dictionary<string, object>) this.FlowInfoJson)["eSignature"] = (object) MobWorkflowBillDetailProvider.GetESignatures(this.Context, esignatureResult, intList);
    }
    ((Dictionary<string, object>) this.FlowInfoJson)["isShowWFChart"] = (object) MobWorkflowBillDetailProvider.IsWorkflowPredictionEnable(this.Context);
    ((Dictionary<string, object>) this.FlowInfoJson)["kdid"] = (object) "FFLOWLAYOUTFLOW";
    ((Dictionary<string, object>) this.FlowInfoJson)["count"] = (object) this._routerPath.Count;
    ((Dictionary<string, object>) this.FlowInfoJson)["flowList"] = (object) jsonArray;
    ((Dictionary<string, object>) this.FlowInfoJson)["lcid"] = (object) this.Context.UserLocale.LCID;
    ((Dictionary<string, object>) this.FlowInfoJson)["procInstStatus"] = (object) this._billDetail.GetString("ProcInstStatus");
    ((Dictionary<string, object>) this.FlowInfoJson)["procInstNumber"] = (object) this._billDetail.GetString("ProcInstNumber");
    ((Dictionary<string, object>) this.FlowInfoJson)["routeSort"] = (object) this.WfProvider.WfUserSettingModel.ApprovalRouteSort.ToString();
    // Expanded state of the route section comes from FlowWayExpand in `_billData`, defaulting to
    // collapsed.
    XWFBillDetailEdit.SetExpanedAttr(this.FlowInfoJson, this._billData, "FlowWayExpand", false);
    this.View.InvokeMobileClientJsMethod("MOB_XWFBillDetailTpl.loadBillFlowList", (object) this.FlowInfoJson);
  }

  /// <summary>
  /// Adds one receiver without consign names, e-signature data or attachments, and returns the
  /// count plus one.
  /// </summary>
  protected int AddActionDetails(
    List<JSONObject> receivers,
    int receiverCount,
    ChartActionInfo detail)
  {
    this.addToAllReceiver(detail.Receivers);
    JSONObject jsonObject = new JSONObject();
    ((Dictionary<string, object>) jsonObject)["name"] = (object) detail.ReceiverName;
    ((Dictionary<string, object>) jsonObject)["id"] = (object) detail.Receivers;
    ((Dictionary<string, object>) jsonObject)["actionResultId"] = (object) detail.ActionResultId;
    ((Dictionary<string, object>) jsonObject)["actionResult"] = (object) detail.ActionResult;
    ((Dictionary<string, object>) jsonObject)["disPosition"] = (object) detail.DisPosition;
    ((Dictionary<string, object>) jsonObject)["completeTime"] = (object) this.GetCompleteTimeStr(detail.CompleteTime);
    ((Dictionary<string, object>) jsonObject)["isEsignature"] = (object) false;
    receivers.Add(jsonObject);
    ++receiverCount;
    return receiverCount;
  }

  /// <summary>
  /// Same as the three-argument form, plus the e-signature flag and the base64 mobile signature
  /// image.
  /// </summary>
  public int AddActionDetails(
    List<JSONObject> receivers,
    int receiverCount,
    ChartActionInfo detail,
    bool useEsignature)
  {
    this.addToAllReceiver(detail.Receivers);
    JSONObject jsonObject = new JSONObject();
    ((Dictionary<string, object>) jsonObject)["name"] = (object) detail.ReceiverName;
    ((Dictionary<string, object>) jsonObject)["id"] = (object) detail.Receivers;
    ((Dictionary<string, object>) jsonObject)["actionResultId"] = (object) detail.ActionResultId;
    ((Dictionary<string, object>) jsonObject)["actionResult"] = (object) detail.ActionResult;
    ((Dictionary<string, object>) jsonObject)["disPosition"] = (object) detail.DisPosition;
    ((Dictionary<string, object>) jsonObject)["completeTime"] = (object) this.GetCompleteTimeStr(detail.CompleteTime);
    ((Dictionary<string, object>) jsonObject)["isEsignature"] = (object) (detail.ActionResultId != null ? useEsignature : false);
        ((Dictionary<string, object>)jsonObject)["mobileEsignature"] = (object)(detail.MobileEsignature != null ? Convert.ToBase64String(detail.MobileEsignature) : string.Empty);
    receivers.Add(jsonObject);
    ++receiverCount;
    return receiverCount;
  }

  /// <summary>
  /// Full receiver entry as used by BindFlowData: consign names, e-signature and flow attachments
  /// for the detail's assignment; returns the count plus one.
  /// </summary>
  public int AddActionDetails(
    List<JSONObject> receivers,
    int receiverCount,
    ChartActionInfo detail,
    bool useEsignature,
    DynamicObjectCollection attachments)
  {
    this.addToAllReceiver(detail.Receivers);
    JSONObject jsonObject = new JSONObject();
    ((Dictionary<string, object>) jsonObject)["name"] = (object) detail.ReceiverName;
    ((Dictionary<string, object>) jsonObject)["id"] = (object) detail.Receivers;
    ((Dictionary<string, object>) jsonObject)["actionResultId"] = (object) detail.ActionResultId;
    ((Dictionary<string, object>) jsonObject)["actionResult"] = (object) detail.ActionResult;
    ((Dictionary<string, object>) jsonObject)["disPosition"] = (object) detail.DisPosition;
    ((Dictionary<string, object>) jsonObject)["consignNames"] = (object) (!StringUtils.IsEmpty(detail.ConsignNames) ? string.Format(ResManager.LoadKDString("(委托人：{0})", "002406000008618", (SubSystemType) 2, new object[0]), (object) detail.ConsignNames) : string.Empty);
    ((Dictionary<string, object>) jsonObject)["completeTime"] = (object) this.GetCompleteTimeStr(detail.CompleteTime);
    ((Dictionary<string, object>) jsonObject)["isEsignature"] = (object) (detail.ActionResultId != null ? useEsignature : false);
        ((Dictionary<string, object>)jsonObject)["mobileEsignature"] = (object)(detail.MobileEsignature != null ? Convert.ToBase64String(detail.MobileEsignature) : string.Empty);
    // Attachments for this receiver are also registered in AttachmentDict so the
    // attachmentFlowClick handler can open them.
    this.WfProvider.GetReceiverAttachment(this.Context, detail.AssignId, detail.Receivers, attachments, jsonObject, this.AttachmentDict);
    receivers.Add(jsonObject);
    ++receiverCount;
    return receiverCount;
  }

  /// <summary>
  /// Splits a comma-separated receiver id string and keeps only positive integers; for "12,abc,0,7"
  /// it adds 12 and 7.
  /// </summary>
  protected void addToAllReceiver(string receiverList)
  {
    if (string.IsNullOrWhiteSpace(receiverList))
      return;
    string[] str = receiverList.Split(',');
    int result;
    foreach (string s in str)
    {
      result = 0;
      // A failed parse leaves 0, which the check below drops.
      int.TryParse(s, out result);
      if (result > 0)
        this._allReceiverIds.Add(result);
    }
  }

  /// <summary>
  /// Sets target["expanded"] from an integer setting in data: "1" gives true, "0" or a non-number
  /// gives false, blank keeps the default; a missing key or null object leaves target unchanged.
  /// </summary>
  protected static void SetExpanedAttr(JSONObject target, JSONObject data, string key, bool defalutValue)
  {
    if (data == null || target == null || !((Dictionary<string, object>) data).ContainsKey(key))
      return;
    bool isExpanded = defalutValue;
    // A null value at the key would throw here; only absence of the key is guarded.
    string str = ((Dictionary<string, object>) data)[key].ToString();
    if (!string.IsNullOrWhiteSpace(str))
    {
      int result;
      int.TryParse(((Dictionary<string, object>) data)[key].ToString(), out result);
      isExpanded = result > 0;
    }
    ((Dictionary<string, object>) target)["expanded"] = (object) isExpanded;
  }

  /// <summary>
  /// Formats completion times through the provider using the view context.
  /// </summary>
  protected string GetCompleteTimeStr(DateTime? dateTime)
  {
    return MobWorkflowBillDetailProvider.GetCompleteTimeStr(this.View.Context, dateTime);
  }

  /// <summary>
  /// Loads `_billData` from the "Data" entry and builds header then entries; without "Data" neither
  /// is rendered.
  /// </summary>
  protected void CreateBody()
  {
    if (this._billDetail == null)
      return;
    string BillStatus;
    this._billDetail.TryGetValue<string>("BillStatus", string.Empty, out BillStatus);
    // `_billData` keeps its previous value when the lookup fails, since the out variable is
    // written only on success.
    if (!this._billDetail.TryGetValue<JSONObject>("Data", (JSONObject) null, out this._billData))
      return;
    this.CreateBillHeader();
    this.CreateBillDetail();
  }

  /// <summary>
  /// Builds the main entry table and, when EnableMultEntry is true, every multi-entry table,
  /// registers them in `_billBodyList`, and sends them to the client as one list.
  /// </summary>
  protected void CreateBillDetail()
  {
    if (this._billData == null)
      return;
    this._billBodyList.Clear();
    JSONArray jsonArray = new JSONArray();
    bool enableMultEntry;
    // Multi entries are rendered only when this flag is true, even if MultiBody data exists.
    this._billData.TryGetValue<bool>("EnableMultEntry", false, out enableMultEntry);
    JSONObject docBody;
    if (this._billData.TryGetValue<JSONObject>("DocBody", (JSONObject) null, out docBody))
    {
      JSONArray billBody;
      docBody.TryGetValue<JSONArray>("BillBody", (JSONArray) null, out billBody);
      string bodyName;
      docBody.TryGetValue<string>("Name", ResManager.LoadKDString("单据明细", "002406000002689", (SubSystemType) 2, new object[0]), out bodyName);
      string mainEntryKey;
      docBody.TryGetValue<string>("EntryKey", string.Empty, out mainEntryKey);
      // Main entries fall back to a localized default title and are stored under the "BillBody"
      // key, while the entry key goes into the table JSON.
      JSONObject bodyJson = this.GetPageBillBodyJson(billBody, bodyName, "BillBody", mainEntryKey);
      if (bodyJson != null)
      {
        XWFBillDetailEdit.SetExpanedAttr(bodyJson, this._billData, "MainDetailExpanded", false);
        ((Dictionary<string, object>) bodyJson)["isShowList"] = (object) docBody.GetBool("TIsShowList");
        Dictionary<string, JSONObject> summarys = new Dictionary<string, JSONObject>();
        docBody.TryGetValue<Dictionary<string, JSONObject>>("TSummarys", (Dictionary<string, JSONObject>) null, out summarys);
        ConcurrentDictionary<string, JSONArray> concurrentDictionary = (ConcurrentDictionary<string, JSONArray>) null;
        // Per-entry attachments come from `_entryAttachmentDict`, which CreateAttachment must have
        // filled earlier to show attachment columns.
        if (this.EntryAttachmentDict != null)
          this.EntryAttachmentDict.TryGetValue(mainEntryKey, out concurrentDictionary);
        JSONObject billEntityTable = BillDetailUtils.CreateBillEntityTable(billBody, "FListViewColWidthPer", summarys, concurrentDictionary, this.WfProvider);
        ((Dictionary<string, object>) bodyJson)["table"] = (object) billEntityTable;
        ((Dictionary<string, object>) bodyJson)["entryKey"] = (object) mainEntryKey;
        string mainEntryName;
        docBody.TryGetValue<string>("EntryName", string.Empty, out mainEntryName);
        ((Dictionary<string, object>) bodyJson)["entryName"] = (object) mainEntryName;
                        ((List<object>)jsonArray).Add((object)bodyJson);
        this._billBodyList["BillBody"] = bodyJson;
      }
    }
    // Multi-entry objects that are null are skipped; each table uses its own Key as both list key
    // and entry key.
    if (enableMultEntry)
    {
      JSONArray target;
      if (this._billData.TryGetValue<JSONArray>("MultiBody", (JSONArray) null, out target))
      {
        foreach (JSONObject dataObject in ((IEnumerable) target).Cast<JSONObject>().Where<JSONObject>((Func<JSONObject, bool>) (multiItem => multiItem != null)))
        {
          JSONArray multiBillBody;
          dataObject.TryGetValue<JSONArray>("BillBody", (JSONArray) null, out multiBillBody);
          string multiName;
          dataObject.TryGetValue<string>("Name", string.Empty, out multiName);
          string multiKey;
          dataObject.TryGetValue<string>("Key", string.Empty, out multiKey);
          string multiEntryName;
          dataObject.TryGetValue<string>("EntryName", string.Empty, out multiEntryName);
          JSONObject json = this.GetPageBillBodyJson(multiBillBody, multiName, multiKey, multiKey);
          if (json != null)
          {
            ((Dictionary<string, object>) json)["isShowList"] = (object) dataObject.GetBool("TIsShowList");
            // Each multi entry is remembered by key and later stored in `_billBodyList` under the
            // same key, overwriting an earlier table with that key.
            this._billMultiBodyDict.TryAdd(multiKey, dataObject);
            Dictionary<string, JSONObject> multiSummarys = new Dictionary<string, JSONObject>();
            dataObject.TryGetValue<Dictionary<string, JSONObject>>("TSummarys", (Dictionary<string, JSONObject>) null, out multiSummarys);
            ConcurrentDictionary<string, JSONArray> concurrentDictionary = (ConcurrentDictionary<string, JSONArray>) null;
            if (this.EntryAttachmentDict != null)
              this.EntryAttachmentDict.TryGetValue(multiKey, out concurrentDictionary);
            JSONObject billEntityTable = BillDetailUtils.CreateBillEntityTable(multiBillBody, "FMultEntryColWidthPer", multiSummarys, concurrentDictionary, this.WfProvider);
            ((Dictionary<string, object>) json)["table"] = (object) billEntityTable;
            ((Dictionary<string, object>) json)["entryKey"] = (object) multiKey;
            ((Dictionary<string, object>) json)["entryName"] = (object) multiEntryName;
                            ((List<object>)jsonArray).Add((object)json);
            this._billBodyList[multiKey] = json;
          }
        }
      }
    }
    // Stored before the empty check so AfterBindData hides the section when no tables were built.
    this._billBodyListCount = ((List<object>) jsonArray).Count;
    if (((List<object>) jsonArray).Count == 0)
      return;
    int lineNum;
    // Visible row limit, defaulting to 10 when DetailLineNum is missing.
    this._billData.TryGetValue<int>("DetailLineNum", 10, out lineNum);
    string data13;
    this._billData.TryGetValue<string>("EntrysDisplayStyle", string.Empty, out data13);
    string key;
    // Style "1" targets the card layout control; "0", empty or any other value uses the detailed
    // list layout.
    switch (data13)
    {
            case "0":
                key = "FFLOWLAYOUTBILLDETAILED";
                break;
            case "1":
                key = "FFLOWLAYOUTBILLCRADS";
                break;
            default:
                key = "FFLOWLAYOUTBILLDETAILED";
                break;
    }
    ((Dictionary<string, object>) this.BillBodyJson)["kdid"] = (object) key;
    ((Dictionary<string, object>) this.BillBodyJson)["list"] = (object) jsonArray;
    ((Dictionary<string, object>) this.BillBodyJson)["maxLine"] = (object) lineNum;
    ((Dictionary<string, object>) this.BillBodyJson)["style"] = (object) data13;
    this.View.InvokeMobileClientJsMethod("MOB_XWFBillDetailTpl.loadBillDetaileList", (object) this.BillBodyJson);
  }

  /// <summary>
  /// Converts rows of {Name, Value} cells into {title, text} cells under "data"; null rows and
  /// non-object cells are skipped.
  /// </summary>
  protected static JSONObject GetBillBodyJson(JSONArray dataList, string billBodyName, string key)
  {
    JSONObject jsonObject = new JSONObject();
    // Count includes null rows even though they produce no output row.
    int num = ((List<object>) dataList).Count;
    ((Dictionary<string, object>) jsonObject)["title"] = (object) billBodyName;
    ((Dictionary<string, object>) jsonObject)["count"] = (object) num;
    ((Dictionary<string, object>) jsonObject)["key"] = (object) key;
    JSONArray JSONArray = new JSONArray();
    ((Dictionary<string, object>) jsonObject)["data"] = (object) JSONArray;
    // Every element is cast to JSONArray by the foreach, so an element of another type throws.
    foreach (JSONArray jsonArray in (List<object>) dataList)
    {
      if (jsonArray != null)
      {
        JSONArray row = new JSONArray();
                ((List<object>)JSONArray).Add((object)row);
                foreach (object obj in (List<object>)jsonArray)
        {
          if (obj is JSONObject jsonObject1)
          {
            JSONObject jsonObject2 = new JSONObject();
            string data1;
            jsonObject1.TryGetValue<string>("Name", string.Empty, out data1);
            string data2;
            jsonObject1.TryGetValue<string>("Value", string.Empty, out data2);
            ((Dictionary<string, object>) jsonObject2)["title"] = (object) data1;
            ((Dictionary<string, object>) jsonObject2)["text"] = (object) data2;
                        ((List<object>)row).Add((object)jsonObject2);
          }
        }
      }
    }
    return jsonObject;
  }

  /// <summary>
  /// Delegates to the provider, which also records files it finds into AttachmentDict, FileDict and
  /// EntryAttachmentDict.
  /// </summary>
  protected JSONObject GetPageBillBodyJson(
    JSONArray dataList,
    string billBodyName,
    string key,
    string entryKey)
  {
    return this.WfProvider.GetPageBillBodyJson(dataList, billBodyName, key, entryKey, this.AttachmentDict, this.FileDict, this.EntryAttachmentDict);
  }

  /// <summary>
  /// Rebuilds both header lists from scratch and lets the provider fill them; the out flag decides
  /// whether all header fields are shown.
  /// </summary>
  protected void CreateBillHeader()
  {
    this._billHeaderList = new JSONArray();
    this._billHeaderOtherList = new JSONArray();
    bool data;
    // The value 4 is passed through to the provider unchanged.
    this.WfProvider.InitBillHeaderData(this._billDetail, ref this._billHeaderList, ref this._billHeaderOtherList, this.AttachmentDict, this.FileDict, 4, out data);
    this.LoadBillHeaderListInPage(data);
  }

  /// <summary>
  /// Sends the main and other header fields; AfterBindData shows the header section when either
  /// list has items.
  /// </summary>
  protected virtual void LoadBillHeaderListInPage(bool detailsDisplay)
  {
    ((Dictionary<string, object>) this.BillHeaderJson)["kdid"] = (object) "FFLOWLAYOUTBILLHEAD";
    ((Dictionary<string, object>) this.BillHeaderJson)["list"] = (object) this._billHeaderList;
    ((Dictionary<string, object>) this.BillHeaderJson)["otherList"] = (object) this._billHeaderOtherList;
    ((Dictionary<string, object>) this.BillHeaderJson)["showAll"] = (object) detailsDisplay;
    this.View.InvokeMobileClientJsMethod("MOB_XWFBillDetailTpl.loadBillHeaderListHtml", (object) this.BillHeaderJson);
  }

  /// <summary>
  /// Only empties the attachment task slot.
  /// </summary>
  protected void CreateAttachmentTask()
  {
    this.ClearTask(XWFBillDetailEdit.TaskKeyType.Attachment);
  }

  /// <summary>
  /// Fetches attachments for the page key; also fills `_entryAttachmentDict` by ref for entry
  /// tables.
  /// </summary>
  protected virtual JSONObject CreateAttachment(Context context, string pkValue)
  {
    return this.WfProvider.GetAttachment(context, pkValue, this.IsRunningOrCompletedFormId(), this._billDetail, ref this._entryAttachmentDict);
  }

  /// <summary>
  /// Merges attachment service files, file-server files and database files into image and file
  /// lists, totals them into `_docCount`, and sends the attachment section.
  /// </summary>
  protected void SendAttachmentAction(JSONObject attachmentDoc)
  {
    int attachmentCount = 0;
    List<JSONObject> source1 = new List<JSONObject>();
    List<JSONObject> source2 = new List<JSONObject>();
    JSONArray jsonArray = (JSONArray) null;
    if (attachmentDoc != null)
      attachmentDoc.TryGetValue<JSONArray>("Data", (JSONArray) null, out jsonArray);
    string doman = this._doman;
    string imgIds = "";
    // Service attachments are split into images and files and their image ids collected; with no
    // data the count stays 0.
    if (jsonArray != null && ((List<object>) jsonArray).Count > 0)
    {
      this.WfProvider.CreateAttachmentItemToList(jsonArray, source1, source2, this.AttachmentDict, out imgIds);
      attachmentCount = ((List<object>) jsonArray).Count;
    }
    // File-server and database files are appended to the same lists; the total is for example 2 +
    // 1 + 3 = 6.
    int fileServerCount = MobWorkflowBillDetailProvider.GetFilesInFileServer(this.Context, this._billData, source1, source2, this.AttachmentDict);
    int totalDocCount = attachmentCount + (fileServerCount + MobWorkflowBillDetailProvider.GetFilesInDataBase(this.Context, this._billData, source1, source2, this.AttachmentDict, this.FileDict));
    this._docCount = totalDocCount;
    string billFormId = string.Empty;
    string billPkValue = string.Empty;
    if (this._billDetail != null)
    {
      this._billDetail.TryGetValue<string>("FormId", string.Empty, out billFormId);
      this._billDetail.TryGetValue<string>("KeyValue", string.Empty, out billPkValue);
    }
    ((Dictionary<string, object>) this.AttachmentInfoJson)["hasImage"] = (object) MobWorkflowBillDetailProvider.IsExistsAscProcInst(this.Context, this._imageArgDict.Count, billFormId, billPkValue);
    ((Dictionary<string, object>) this.AttachmentInfoJson)["kdid"] = (object) "FFLOWLAYOUTATTACHMENT";
    ((Dictionary<string, object>) this.AttachmentInfoJson)["count"] = (object) totalDocCount;
    ((Dictionary<string, object>) this.AttachmentInfoJson)["imgList"] = (object) source1;
    ((Dictionary<string, object>) this.AttachmentInfoJson)["imgIds"] = (object) imgIds;
    ((Dictionary<string, object>) this.AttachmentInfoJson)["fileList"] = (object) source2;
    ((Dictionary<string, object>) this.AttachmentInfoJson)["domain"] = (object) doman;
    // The attachment section defaults to expanded when AttachmentExpand is missing.
    XWFBillDetailEdit.SetExpanedAttr(this.AttachmentInfoJson, this._billData, "AttachmentExpand", true);
    this.View.InvokeMobileClientJsMethod("MOB_XWFBillDetailTpl.loadBillAttachmentList", (object) this.AttachmentInfoJson);
  }

  /// <summary>
  /// Empties the image arguments before GetImage refills them; with no detail the old arguments are
  /// kept.
  /// </summary>
  protected void CreateImageTask()
  {
    if (this._billDetail == null)
      return;
    this._imageArgDict.Clear();
    this.ClearTask(XWFBillDetailEdit.TaskKeyType.ImageSystem);
  }

  /// <summary>
  /// Returns image arguments when the ASC image system is enabled; otherwise logs and returns an
  /// empty dictionary, which hides the image entry.
  /// </summary>
  protected virtual Dictionary<string, JSONObject> GetImage()
  {
    string assignId = string.Empty;
    Dictionary<string, JSONObject> imageArgDict = new Dictionary<string, JSONObject>();
    // Read before the detail check, so the setting is fetched even when there is no bill.
    object paramter = SystemParameterServiceHelper.GetParamter(this.View.Context, 0L, 0L, "ASC_SysParameter", "FUseImageSystem", 0L);
    if (this._billDetail == null)
      return imageArgDict;
    // Enabled only when the setting's text equals "True", ignoring case.
    if (paramter == null || !StringUtils.EqualsIgnoreCase(paramter.ToString(), true.ToString()))
    {
      LoggerWithContext.Info(this.Context, "ASCImage-Config", ResManager.LoadKDString("未启用共享中心查看影像。", "002406000005840", (SubSystemType) 2, new object[0]));
    }
    else
    {
      // Prefers the detail's AssignId, then the page key in assignment mode; in that case the
      // arguments are built from the form id, assignment id and bill data.
      if (this._billDetail.TryGetValue<string>("AssignId", string.Empty, out assignId) || !Kingdee.BOS.Util.ObjectUtils.IsNullOrEmptyOrWhiteSpace((object) this._pkValue) && this._pkValueType == "AssignId")
      {
        if (this._billDetail.ContainsKey("AssignId"))
          assignId = this._billDetail.Get("AssignId").ToString();
        else
          assignId = this._pkValue;
        string data1 = this._billDetail.Get("FormId").ToString();
        DynamicObject data2 = (DynamicObject) this._billDetail.Get("BillData");
        imageArgDict = BillDetailUtils.GetImageArgDict((IDynamicFormView) this.View, data1, assignId, data2);
      }
      else if (!Kingdee.BOS.Util.ObjectUtils.IsNullOrEmptyOrWhiteSpace((object) this._keyValue))
      {
        // Without an assignment, arguments are built from the form id and bill key, using
        // BillFormId when the detail has no FormId.
        string formId;
        if (!this._billDetail.TryGetValue<string>("FormId", string.Empty, out formId))
          formId = this.BillFormId;
        imageArgDict = BillDetailUtils.GetImageArgDict(this.Context, formId, this._keyValue);
      }
    }
    return imageArgDict;
  }

  /// <summary>
  /// Sets section visibility from what the render steps produced, then runs the extension plug-in's
  /// AfterBindData with timing logging.
  /// </summary>
  public override void AfterBindData(EventArgs e)
  {
    base.AfterBindData(e);
    // A missing bill hides every content section; the other controls keep their default
    // visibility.
    if (this._billDetail == null)
    {
      this.View.GetControl("FFlowLayoutBillHead").Visible = false;
      this.View.GetControl("FFlowLayoutBillDetailed").Visible = false;
      this.View.GetControl("FFlowLayoutAttachment").Visible = false;
      this.View.GetControl("FFlowLayoutFlow").Visible = false;
    }
    else
    {
      // Task navigation appears only when a task list was passed in.
      this.View.GetControl("FTopMenu").Visible = this._pkList.Count > 0;
      this.View.GetControl("FFlowLayoutBillHead").Visible = this._billHeaderList != null && ((List<object>) this._billHeaderList).Count > 0 || this._billHeaderOtherList != null && ((List<object>) this._billHeaderOtherList).Count > 0;
      this.View.GetControl("FFlowLayoutBillDetailed").Visible = this._billBodyListCount > 0;
      // Shown when there are files or at least one image source.
      this.View.GetControl("FFlowLayoutAttachment").Visible = this._docCount > 0 || this._imageArgDict.Count > 0;
      this.View.GetControl("FFlowLayoutFlow").Visible = this._routerPath != null && this._routerPath.Count > 0;
      this.View.GetControl("FTabMenuField").Visible = this._isShowBottomMenu;
      MobWorkflowBillDetailProvider.ShowTrackBtns(this.View, this._billDetail);
      MobWorkflowBillDetailProvider.SetExtOpArea(this.View, this._extOpVisibility, this.ExtOpDict);
      this.View.GetControl("FMKTIPSCLOSE").Visible = false;
      this.View.GetControl("FMKFLOWLAYOUT").Visible = this.WfProvider.GetMKTipsVisible();
      // Extension failures are logged and do not affect the page.
      try
      {
        if (this.ExtensionPlugIn == null)
          return;
        Stopwatch stopwatch = new Stopwatch();
        stopwatch.Start();
        this.ExtensionPlugIn.AfterBindData(e);
        this.ExtensionPlugIn.PerformanceInfoLog(stopwatch, "ExtensionPlugIn.AfterBindData", 1000);
      }
      catch (Exception ex)
      {
        LoggerWithContext.Error(this.Context, "BOS MOBILE", ex.Message, ex);
      }
    }
  }

  /// <summary>
  /// Lets the extension plug-in see the request first, then dispatches client requests by key;
  /// unknown keys are ignored.
  /// </summary>
  public override void AfterMobileClientRequest(MobileClientRequestEventArgs e)
  {
    base.AfterMobileClientRequest(e);
    // An exception from the extension is logged so the built-in handling still runs.
    try
    {
      if (this.ExtensionPlugIn != null)
        this.ExtensionPlugIn.AfterMobileClientRequest(e);
    }
    catch (Exception ex)
    {
      LoggerWithContext.Error(this.Context, "BOS MOBILE", ex.Message, ex);
    }
    // Each key matches an action sent by the client template, such as attachmentClick with a file
    // id or chat with a route row number.
    string key = e.Key;
    if (key != null)
    {
      switch (key)
      {
        case "attachmentClick":
          this.ExecAttachmentClick(e);
          break;
        case "attachmentFlowClick":
          this.ExecAttachmentClick(e, true);
          break;
        case "imageClick":
          this.ExecImageClick();
          break;
        case "chat":
          this.ExecChatWithXt(e);
          break;
        case "showDetail":
          this.ShowDetail(e);
          break;
        case "showPersonInfo":
          this.ShowPersonInfo(e);
          break;
        case "showWFChart":
          MobWorkflowBillDetailProvider.ShowWFChart(this.View, this._billDetail, this._procInstId);
          break;
      }
    }
  }

  /// <summary>
  /// Opens the entity-detail form for one entry; the entry key and all entry tables travel through
  /// the view session.
  /// </summary>
  protected void ShowDetail(MobileClientRequestEventArgs e)
  {
    MobileShowParameter showParameter = new MobileShowParameter();
    showParameter.FormId = "MOB_XWFBillEntityDetails";
    string entityKey = e.Value.ToString();
    // The child form may change this session key; when it returns "showDetail", the current value
    // is sent back to the client to open that entry.
    this.View.Session["WFBillEntityKey"] = (object) entityKey;
    this.View.Session["WFBillEntityDatas"] = (object) this._billBodyList;
    this.View.ShowForm((DynamicFormShowParameter) showParameter, (Action<FormResult>) (res =>
    {
      if (res.ReturnData == null)
        return;
      string returnData = res.ReturnData.ToString();
      string s;
      // Any other return value, or an empty key, does nothing.
      if ((s = returnData) == null || !(s == "showDetail"))
        return;
      string methodParamJson = this.View.Session["WFBillEntityKey"] == null ? "" : this.View.Session["WFBillEntityKey"].ToString();
      if (methodParamJson.IsNullOrEmptyOrWhiteSpace())
        return;
      this.View.InvokeMobileClientJsMethod("MOB_XWFBillDetailTpl.showDetail", (object) methodParamJson);
    }));
  }

  /// <summary>
  /// Parses the route row number from the request; an unparsable value becomes row 0.
  /// </summary>
  protected void ExecChatWithXt(MobileClientRequestEventArgs e)
  {
    if (e.Value == null)
      return;
    int row = 0;
    int.TryParse(e.Value.ToString(), out row);
    this.ChatWithXt(row);
  }

  /// <summary>
  /// Opens image-system pages: reports a missing configuration, checks permission once per loaded
  /// bill, then opens a single source directly or a picker for several.
  /// </summary>
  protected void ExecImageClick()
  {
    if (Kingdee.BOS.Util.ListUtils.IsEmpty<KeyValuePair<string, JSONObject>>((IEnumerable<KeyValuePair<string, JSONObject>>) this._imageArgDict))
    {
      this.View.ShowErrMessage(ResManager.LoadKDString("未配置影像参数。", "002406000005270", (SubSystemType) 2, new object[0]));
    }
    else
    {
      // The permission result and message are cached until RefreshPage clears them.
      if (!this._ascGetImagePagePassed.HasValue)
      {
        string formId = string.Empty;
        string keyValue = string.Empty;
        DynamicObject billData = (DynamicObject) null;
        if (this._billDetail != null)
        {
          this._billDetail.TryGetValue<string>("FormId", string.Empty, out formId);
          this._billDetail.TryGetValue<string>("KeyValue", string.Empty, out keyValue);
          this._billDetail.TryGetValue<DynamicObject>("BillData", (DynamicObject) null, out billData);
        }
        this._ascGetImagePagePassed = new bool?(BillDetailUtils.CheckAscGetImagePagePermission(this.Context, formId, billData, keyValue, out this._ascGetImagePageMessge));
      }
      // A denied check shows its message only when one was returned.
      if (!this._ascGetImagePagePassed.Value)
      {
        if (!Kingdee.BOS.Util.ObjectUtils.IsNullOrEmptyOrWhiteSpace((object) this._ascGetImagePageMessge))
          this.View.ShowMessage(this._ascGetImagePageMessge, MessageBoxType.Notice);
      }
      else if (this._imageArgDict.Count == 1)
      {
        // A single source whose arguments are not of the expected type is only logged.
        JSONObject jsonObject = this._imageArgDict.Values.FirstOrDefault<JSONObject>();
        if (jsonObject == null)
          return;
        if (jsonObject.Get("ASCImageArgs") is Kingdee.BOS.Core.ShareCenter.PlugIn.Args.ASCImageGetImagePageEventArgs eventArgs)
        {
          BillDetailUtils.InvokeASCImage(this.View, eventArgs);
        }
        else
        {
          LoggerWithContext.Info(this.Context, "ASCImage-NoArgs", "Count : 1, Arg : null");
        }
      }
      else
      {
        // Several sources: the picker reads them from the session and returns the chosen
        // arguments, which are then opened.
        MobileShowParameter showParameter = new MobileShowParameter()
        {
          ParentPageId = this.View.PageId,
          FormId = "MOB_ASCImageView"
        };
        this.View.Session["ASCImageDict"] = (object) this._imageArgDict;
        this.View.ShowForm((DynamicFormShowParameter) showParameter, (Action<FormResult>) (result =>
        {
          if (result is FormResult formResult && formResult.ReturnData is Kingdee.BOS.Core.ShareCenter.PlugIn.Args.ASCImageGetImagePageEventArgs)
          {
            Kingdee.BOS.Core.ShareCenter.PlugIn.Args.ASCImageGetImagePageEventArgs data = (Kingdee.BOS.Core.ShareCenter.PlugIn.Args.ASCImageGetImagePageEventArgs) formResult.ReturnData;
            BillDetailUtils.InvokeASCImage(this.View, data);
          }
          else
          {
            LoggerWithContext.Info(this.Context, "ASCImage-Callback", "result is null or result.ReturnData is not ASCImageGetImagePageEventArgs");
          }
        }));
      }
    }
  }

  /// <summary>
  /// Plain attachment clicks are bill files, not flow files.
  /// </summary>
  protected void ExecAttachmentClick(MobileClientRequestEventArgs e)
  {
    this.ExecAttachmentClick(e, false);
  }

  /// <summary>
  /// Resolves the clicked file id through AttachmentDict and FileDict; flow files are those added
  /// while building the route.
  /// </summary>
  protected void ExecAttachmentClick(MobileClientRequestEventArgs e, bool isFlowFile)
  {
    if (e.Value == null)
      return;
    string fileId = e.Value.ToString();
    this.WfProvider.ExecAttachmentClick(this.View, fileId, isFlowFile, this.AttachmentDict, this.FileDict);
  }

  /// <summary>
  /// Contacts the receivers of one route row: one receiver opens their profile, several open a
  /// share, and a negative or unknown row does nothing.
  /// </summary>
  protected void ChatWithXt(int row)
  {
    if (row < 0)
      return;
    List<string> source;
    if (!this._dicReceivers.TryGetValue(row, out source))
      return;
    List<string> xunTongOpenIds = UserXunTongServiceHelper.GetXunTongOpenIds(this.Context, source);
    // The branch follows the number of receiver ids, not of open ids found; with one receiver and
    // no open id nothing happens.
    switch (source.Count)
    {
      case 0:
        break;
      case 1:
        if (xunTongOpenIds == null || xunTongOpenIds.Count == 0)
          break;
        this.ShowPersonInfo(xunTongOpenIds[0]);
        break;
      default:
        this.ShareWithXT(xunTongOpenIds);
        break;
    }
  }

  /// <summary>
  /// Shares a card for the process instance, with the bill name as text and a summary of header
  /// fields, preselecting the given open ids.
  /// </summary>
  protected virtual void ShareWithXT(List<string> openIds)
  {
    string str = MobileBusinessPlugInHelper.GetBillDistributionUrl(this.Context, this._procInstId, "InstId", this._lightAppId);
    string data = this.MobileXTProviderHelpr.GetBase64Img("../mobile/images/workflow/icon-workflow.png");
    JSONObject jsonObject = new JSONObject();
    string shareAppName = ResManager.LoadKDString("业务审批", "002406000005068", (SubSystemType) 2, new object[0]);
    // The summary is built from the header list with 6 passed as a limit and "{0}: {1}" as the
    // line format.
    string shareContent = XunTongBusinessPlugInHelper.GetShareContent(this._billHeaderList, this._billName, 6, "title", "value", "{0}: {1}");
    jsonObject.Put("shareType", "4");
    jsonObject.Put("text", this._billName);
    jsonObject.Put("appId", this._lightAppId);
    jsonObject.Put("appName", shareAppName);
    jsonObject.Put("lightAppId", this._lightAppId);
    jsonObject.Put("theme", this._billName);
    jsonObject.Put("title", this._formName);
    jsonObject.Put("content", this._billName);
    jsonObject.Put("webpageUrl", str);
    jsonObject.Put("thumbData", data);
    jsonObject.Put("cellContent", shareContent);
    jsonObject.Put("ignore", new List<string>());
    // The client gets the share through the "shareWithXT" action; "ignore" is always empty.
    jsonObject.Put("selected", openIds);
    this.View.AddAction("shareWithXT", jsonObject);
  }

  /// <summary>
  /// Opens a profile for a user id from the client, using the fopenid of the user record in
  /// `_userDict`, which is passed to GetPersonImgsByUserIds in BindFlowData.
  /// </summary>
  protected void ShowPersonInfo(MobileClientRequestEventArgs e)
  {
    if (e.Value == null || this._userDict == null || this._userDict.Count == 0)
      return;
    int userId = 0;
    int.TryParse(e.Value.ToString(), out userId);
    // Id 0, a parse failure or an unknown user ends here.
    if (userId == 0 || !this._userDict.ContainsKey(userId))
      return;
    DynamicObject user = this._userDict[userId];
    if (!Kingdee.BOS.Util.DynamicObjectUtils.Contains(user, "fopenid"))
      return;
    string str = user["fopenid"].ToString();
    if (string.IsNullOrWhiteSpace(str))
      return;
    this.ShowPersonInfo(str);
  }

  /// <summary>
  /// Sends the open id to the client through the "personInfo" action.
  /// </summary>
  protected void ShowPersonInfo(string openId)
  {
    new JSONObject();
    this.View.AddAction("personInfo", (object) openId);
  }

  /// <summary>
  /// Finds which detail form a task id opens, by instance or by assignment; the assignment id out
  /// value is not used here.
  /// </summary>
  private string GetFormIdByPkId(string id)
  {
    string formId = string.Empty;
    string assignId = string.Empty;
    if (this.IsRunningOrCompletedFormId())
      formId = BillDetailUtils.GetNewBillDetailFormIdByInstId(this.Context, id, out assignId);
    else
      formId = BillDetailUtils.GetNewBillDetailFormId(this.Context, id, out assignId);
    return formId;
  }

  public override void ButtonClick(ButtonClickEventArgs e)
  {
    try
    {
      this.ExtensionPlugIn?.ButtonClick(e);
    }
    catch (Exception ex)
    {
      LoggerWithContext.Error(this.Context, "BOS MOBILE", ex.Message, ex);
    }
    // Nothing is handled without a loaded bill, except what the extension plug-in did above.
    if (e == null || this._billDetail == null)
      return;
    if (StringUtils.EqualsIgnoreCase(e.Key, "FLastAssign"))
    {
      // Previous task: with list [a, b, c] and current b it moves to a; it reloads in place when a
      // opens the same form as `_formId`, else returns "LastAssign_0" to the parent and closes.
      if (this._pkValue == this._pkList.FirstOrDefault<string>())
      {
        this.View.ShowMessage(ResManager.LoadKDString("已是当前任务处理列表的第一条任务！", "002406000003802", (SubSystemType) 2, new object[0]));
      }
      else
      {
        // When the current key is not in the list, IndexOf gives -1 and the check below stops.
        int num = this._pkList.IndexOf(this._pkValue);
        if (num - 1 < 0)
          return;
        string pkValue = this._pkList[num - 1];
        string formIdByPkId = this.GetFormIdByPkId(pkValue);
        // `_formId` is the formId custom parameter, so the comparison decides whether this page
        // can show the neighbouring task.
        if (this._formId == formIdByPkId)
        {
          this._pkValue = pkValue;
          this.RefreshPage(true);
        }
        else
        {
          this.View.ReturnToParentWindow((object) ("LastAssign_" + (object) (num - 1)));
          this.View.Close();
        }
      }
    }
    else if (StringUtils.EqualsIgnoreCase(e.Key, "FNextAssign"))
    {
      // Next task works the same way; a current key missing from the list gives index -1, so the
      // first task is opened.
      if (this._pkValue == this._pkList.LastOrDefault<string>())
      {
        this.View.ShowMessage(ResManager.LoadKDString("已是当前任务处理列表的最后一条任务！", "002406030028743", (SubSystemType) 2, new object[0]));
      }
      else
      {
        // For list [a, b, c] and current a, num is 0 and the next key is b; the parent receives
        // "NextAssign_1" when the form differs.
        int num = this._pkList.IndexOf(this._pkValue);
        if (num + 1 > this._pkList.Count - 1)
          return;
        string pkValue = this._pkList[num + 1];
        string formIdByPkId = this.GetFormIdByPkId(pkValue);
        if (this._formId == formIdByPkId)
        {
          this._pkValue = pkValue;
          this.RefreshPage(true);
        }
        else
        {
          this.View.ReturnToParentWindow((object) ("NextAssign_" + (object) (num + 1)));
          this.View.Close();
        }
      }
    }
    else if (StringUtils.EqualsIgnoreCase(e.Key, "FToBatch"))
    {
      // Closing returns the user to the batch approval page that opened this one.
      this.View.Close();
    }
    else
    {
      // Discuss shares with every distinct route receiver; an extension plug-in may handle it
      // itself and set "cancel" to stop the default share.
      if (StringUtils.EqualsIgnoreCase(e.Key, "FDiscuss"))
      {
        List<string> stringList1 = new List<string>();
        List<string> source = new List<string>();
        if (this._allReceiverIds != null || this._allReceiverIds.Count > 0)
        {
          source = this._allReceiverIds.Select<int, string>((Func<int, string>) (a => a.ToString())).Distinct<string>().ToList<string>();
          stringList1 = UserXunTongServiceHelper.GetXunTongOpenIds(this.Context, source);
        }
        // The extension receives receiver ids, the instance id and the application id and can
        // change the object in place.
        if (this.ExtensionPlugIn != null)
        {
          JSONObject JSONObject = new JSONObject();
          ((Dictionary<string, object>) JSONObject)["userIds"] = (object) source;
          ((Dictionary<string, object>) JSONObject)["cancel"] = (object) false;
          ((Dictionary<string, object>) JSONObject)["procInstId"] = (object) this._procInstId;
          ((Dictionary<string, object>) JSONObject)["custparam"] = (object) "InstId";
          ((Dictionary<string, object>) JSONObject)["appId"] = (object) this._lightAppId;
          JSONObject JSONObject1 = JSONObject;
          this.ExtensionPlugIn.ShareWith3rd(JSONObject1);
          bool data;
          JSONObject1.TryGetValue<bool>("cancel", false, out data);
          if (data)
            return;
        }
        this.ShareWithXT(stringList1);
      }
      else
      {
        if (StringUtils.EqualsIgnoreCase(e.Key, "FFORWARD"))
        {
          // Forward, add-sign and pass-round each require their permission flag in `_billDetail`;
          // a missing flag counts as not allowed and shows an error.
          if (!this._billDetail.ContainsKey("IsAllowForward") || !this._billDetail.GetBool("IsAllowForward"))
          {
            this.View.ShowErrMessage(ResManager.LoadKDString("待办任务不允许转发", "002525030016387", (SubSystemType) 2, new object[0]));
            return;
          }
        }
        if (StringUtils.EqualsIgnoreCase(e.Key, "FADDSIGN"))
        {
          if (!this._billDetail.ContainsKey("IsAllowAddsign") || !this._billDetail.GetBool("IsAllowAddsign"))
          {
            this.View.ShowErrMessage(ResManager.LoadKDString("待办任务不允许加签", "002406000005839", (SubSystemType) 2, new object[0]));
            return;
          }
        }
        if (StringUtils.EqualsIgnoreCase(e.Key, "FPASSROUND"))
        {
          if (!this._billDetail.ContainsKey("IsAllowPassRound") || !this._billDetail.GetBool("IsAllowPassRound"))
          {
            this.View.ShowErrMessage(ResManager.LoadKDString("所选任务不允许传阅！", "002406030026739", (SubSystemType) 2, new object[0]));
            return;
          }
        }
        // Export uses the bill key and the print settings read in CreateTabMenu.
        if (StringUtils.EqualsIgnoreCase(e.Key, "FEXPORT"))
        {
          string data = this._billDetail.GetValue<string>("KeyValue", string.Empty);
          this.View.ExportFile(this.BillFormId, data, this._isEnablePrintTemplate, this._printType);
        }
        else
        {
          if (StringUtils.EqualsIgnoreCase(e.Key, "FTODOLIST"))
          {
            if (this.View.ParentFormView == null || this.View.ParentFormView != null && this.View.ParentFormView.OpenParameter != null && !StringUtils.EqualsIgnoreCase("MOB_WFTodoListEdit", this.View.ParentFormView.OpenParameter.FormId) && !StringUtils.EqualsIgnoreCase("MOB_WFListEdit", this.View.ParentFormView.OpenParameter.FormId))
              this.WfProvider.ShowTodoListForm(this.View);
            else
              this.View.Close();
            return;
          }
          // All remaining keys open a form; the parameter carries the page key, list form id, bill
          // name and filters.
          MobileShowParameter mobileShowParameter = this.GetMobileShowParameter(e.Key);
          // With QuickSubmit on, a key among the first QuickSubmitCount menu items asks the
          // approval form for quick submit.
          if (this._billDetail.GetValue<JSONObject>("Data").GetValue<bool>("QuickSubmit"))
          {
            int num = this._billDetail.GetValue<JSONObject>("Data").GetValue<int>("QuickSubmitCount");
            for (int index = 0; index < num && index < this._tabMenuList.Count; ++index)
            {
              if (this._tabMenuList[index].Key.Equals(e.Key))
              {
                ((DynamicFormShowParameter) mobileShowParameter).CustomParams.Add("RequireQuickSubmit", true.ToString());
                break;
              }
            }
          }
          // Feedback refreshes its menu item first; without a feedback item nothing opens.
          if (StringUtils.EqualsIgnoreCase(e.Key, "FFEEDBACK"))
          {
            BaseTabMenu baseTabMenu = this._tabMenuList.FirstOrDefault<BaseTabMenu>((Func<BaseTabMenu, bool>) (x => x.Id == "FFeedback"));
            if (baseTabMenu == null)
              return;
            this.WfProvider.SetFeedbackMenu(this.View, this._tabMenuList, baseTabMenu, _procInstId, "FTabMenuField");
          }
          // Extended operations return an action object handled by ExtOpBackAction; other forms
          // use the callback below.
          if (this.ExtOpDict.ContainsKey(e.Key))
          {
            this.ShowFormOnButtonClick(e, mobileShowParameter, new Action<FormResult>(this.ExtOpBackAction));
          }
          else
          {
            // The approval callback decides what follows: a jump option may navigate away,
            // "Detail" reloads this page, anything else goes back to the list.
            this.ShowFormOnButtonClick(e, mobileShowParameter, (Action<FormResult>) (res =>
            {
              bool isDetail = false;
              if (res.ReturnData is MobileApprovalJumpType)
              {
                MobileApprovalJumpType returnData = (MobileApprovalJumpType) res.ReturnData;
                // When the provider has navigated, `_backCloseTime` is set to 0 and the
                // list/refresh logic is skipped.
                if (this.WfProvider.ShowFormByOption(this.View, returnData, this._keyValue, this._listFormId, ref isDetail, (Action) (() => this.RefreshPage())))
                {
                  this._backCloseTime = new int?(0);
                  return;
                }
                // A jump that was not handled goes back to the list unless the provider asked to
                // stay on the detail page.
                this._gotoList = !isDetail;
              }
              else if (res.ReturnData != null && StringUtils.EqualsIgnoreCase(res.ReturnData.ToString(), "Detail"))
              {
                isDetail = true;
                this._gotoList = false;
              }
              else
                this._gotoList = true;
              // When staying, the page is refreshed only if isDetail was set.
              if (this._gotoList)
              {
                this.GoListAction();
              }
              else
              {
                if (!isDetail)
                  return;
                this.RefreshPage();
              }
            }));
          }
        }
      }
    }
  }

  /// <summary>
  /// Handles label clicks for extended operations 1 to 3, upstream/downstream tracking, and the
  /// masked-data controls.
  /// </summary>
  public override void LabelClick(LabelClickEventArgs e)
  {
    base.LabelClick(e);
    string key = e.Key;
    if (key != null)
    {
      switch (key)
      {
        case "FEXTENDLABLE1":
          this.ShowExtForm("1");
          break;
        case "FEXTENDLABLE2":
          this.ShowExtForm("2");
          break;
        case "FEXTENDLABLE3":
          this.ShowExtForm("3");
          break;
        case "FUPTRACKLABLE":
          this.GetTrackListByPkValue();
          this.TrackService.ShowUpTrackForm();
          break;
        case "FDOWNTRACKLABLE":
          this.GetTrackListByPkValue();
          this.TrackService.ShowDownTrackForm();
          break;
        // Turns masking off and rebuilds all sections so unmasked values appear, then swaps the
        // tip text and controls.
        case "FMKCTL":
          this.WfProvider.IsShowMkValue = false;
          this.InitBillDetailData();
          this.View.GetControl("FMKTIPS").SetValue((object) ResManager.LoadKDString("已显示您可以明文查看的所有数据", "002406030043067", (SubSystemType) 2, new object[0]));
          this.View.GetControl("FMKTIPSCLOSE").Visible = true;
          this.View.GetControl("FMKCTL").Visible = false;
          break;
        // Hides the masking tip box; its visibility is recomputed by the provider.
        case "FMKTIPSCLOSE":
          this.WfProvider.IsShowMKTips = false;
          this.View.GetControl("FMKFLOWLAYOUT").Visible = this.WfProvider.GetMKTipsVisible();
          break;
      }
    }
  }

  /// <summary>
  /// Opens the extended operation whose "seq" value equals the label number, comparing as strings;
  /// no match opens nothing.
  /// </summary>
  public void ShowExtForm(string seq)
  {
    MobileShowParameter showParameter = new MobileShowParameter();
    if (this.IsRunningOrCompletedFormId())
      showParameter.CustomParams.Add("InstId", this._pkValue);
    else
      showParameter.CustomParams.Add("AssignId", this._pkValue);
    showParameter.CustomParams.Add("ListFormId", this._listFormId);
    showParameter.CustomParams.Add("BillName", this._billName);
    MobileHelper.SetFilterParameter(this._filterData, showParameter);
    // The Count check and ListUtils.IsEmpty both guard against an empty dictionary before
    // searching.
    if (this.ExtOpDict.Count > 0 && !Kingdee.BOS.Util.ListUtils.IsEmpty<JSONObject>((IEnumerable<JSONObject>) this.ExtOpDict.Values))
    {
      JSONObject jsonObject = this.ExtOpDict.Values.FirstOrDefault<JSONObject>((Func<JSONObject, bool>) (x => x.ContainsKey("seq") && x["seq"] != null && System.Convert.ToString(x["seq"]) == seq));
      if (jsonObject != null)
      {
        MobWorkflowBillDetailProvider.SetExtOpMobileShowParameter(this._billDetail, jsonObject, showParameter, this.BillFormId, this.View);
        this.View.ShowForm((DynamicFormShowParameter) showParameter, new Action<FormResult>(this.ExtOpBackAction));
      }
    }
  }

  /// <summary>
  /// Reloads BillFormId from the detail and loads the tracking list before the up or down tracking
  /// form is shown.
  /// </summary>
  private void GetTrackListByPkValue()
  {
    if (this._billDetail == null)
      return;
    this._billDetail.TryGetValue<string>("FormId", string.Empty, out this.BillFormId);
    string data;
    this._billDetail.TryGetValue<string>("KeyValue", string.Empty, out data);
    this.TrackService.GetTrackListByPkValue(this.BillFormId, data);
  }

  /// <summary>
  /// Reloads the bill for the current `_pkValue` and refreshes the view; IsInit is set when moving
  /// to another task so masking and its tip are reset.
  /// </summary>
  protected virtual void RefreshPage(bool IsInit = false)
  {
    // Cleared so the image permission is checked again for the newly loaded bill.
    this._ascGetImagePagePassed = new bool?();
    this._ascGetImagePageMessge = (string) null;
    this.GetBillDetail();
    // Masking is restored and its counter zeroed only for task navigation, not after an approval
    // returns.
    if (IsInit && this.WfProvider != null)
    {
      this.WfProvider.IsShowMkValue = true;
      this.WfProvider._cvpMkCount = 0L;
      this.View.GetControl("FMKTIPS").SetValue((object) ResManager.LoadKDString("根据信息安全要求，部分信息已脱敏处理", "002406000008268", (SubSystemType) 2, new object[0]));
    }
    this.View.Refresh();
  }

  /// <summary>
  /// Overridable point for how button-triggered forms are shown; the default shows the form with
  /// the given callback.
  /// </summary>
  protected virtual void ShowFormOnButtonClick(
    ButtonClickEventArgs e,
    DynamicFormShowParameter param,
    Action<FormResult> action)
  {
    this.View.ShowForm(param, action);
  }

  /// <summary>
  /// Reacts to an extended operation's returned "action": refresh, close or goList; other values or
  /// a non-JSON result do nothing.
  /// </summary>
  protected virtual void ExtOpBackAction(FormResult res)
  {
    if (!(res.ReturnData is JSONObject jsonObject))
      return;
    string data;
    jsonObject.TryGetValue<string>("action", string.Empty, out data);
    switch (data)
    {
      case "refresh":
        this.RefreshPage();
        break;
      case "close":
        this.View.Close();
        break;
      case "goList":
        this.GoListAction();
        break;
    }
  }

  /// <summary>
  /// Leaves the page after an action: a page opened from a list closes; distributed or app pages
  /// close the web view, refresh, or close depending on the entry.
  /// </summary>
  protected virtual void GoListAction()
  {
    // Closing is enough when a parent list form exists and the page was not opened from a
    // distributed link.
    if (!this._fromDistribute && this.View.ParentFormView != null && !this._listFormId.IsNullOrEmptyOrWhiteSpace())
    {
      this.View.Close();
    }
    else
    {
      // Order matters: app clients get closeWebView first, then third-party entries and
      // distributed OAuth entries reload in place, and any other case closes.
      if (this.IsFromApp)
      {
        JSONObject JSONObject = new JSONObject();
        JSONObject.Put("pageId", (object) this.View.PageId);
        this.View.AddAction("closeWebView", (object) JSONObject);
      }
      else if (this.IsFrom3rd)
        this.RefreshPage();
      else if (this._fromDistribute && CommonFunctionUtil.IsOAuthEntry(this.Context))
        this.RefreshPage();
      else
        this.View.Close();
    }
  }

  /// <summary>
  /// Builds the open parameter for a button key: common ids and filters, then either the extended
  /// operation's own settings or a built-in form chosen by key.
  /// </summary>
  protected MobileShowParameter GetMobileShowParameter(string btnKey)
  {
    MobileShowParameter showParameter = new MobileShowParameter();
    if (this.IsRunningOrCompletedFormId())
      showParameter.CustomParams.Add("InstId", this._pkValue);
    else
      showParameter.CustomParams.Add("AssignId", this._pkValue);
    showParameter.CustomParams.Add("ListFormId", this._listFormId);
    showParameter.CustomParams.Add("BillName", this._billName);
    MobileHelper.SetFilterParameter(this._filterData, showParameter);
    JSONObject JSONObject;
    // Extended operations return here, so SyncCallBackAction stays at its default for them.
    if (this.ExtOpDict.TryGetValue(btnKey, out JSONObject))
    {
      MobWorkflowBillDetailProvider.SetExtOpMobileShowParameter(this._billDetail, JSONObject, showParameter, this.BillFormId, this.View);
      return showParameter;
    }
    // Keys are compared in upper case; any unlisted key is treated as an approval action.
    switch (btnKey.ToUpper())
    {
      case "FFORWARD":
        showParameter.FormId = "MOB_XWFForward";
        break;
      case "FREMIND":
        showParameter.FormId = "MOB_WFRemind";
        break;
      case "FADDSIGN":
        showParameter.FormId = "MOB_XWFAddSign";
        break;
      case "FPASSROUND":
        showParameter.FormId = "MOB_WFPassRound";
        break;
      case "FPASSROUNDRECORDS":
        showParameter.FormId = "MOB_WFPassRoundRecords";
        showParameter.OpenStyle.ShowType = ShowType.Modal;
        showParameter.ParentPageId = this.View.PageId;
        showParameter.OffsetStyle = "b";
        showParameter.Height = 260;
        break;
      case "FFEEDBACK":
        showParameter.FormId = "MOB_WFFeedbackEdit";
        showParameter.OpenStyle.ShowType = ShowType.Modal;
        showParameter.ParentPageId = this.View.PageId;
        showParameter.OffsetStyle = "b";
        // Feedback opens as a bottom modal sized from the "_Bill" appearance of its first layout,
        // and gets the process instance id unless one is already present.
        FormMetadata cachedFormMetaData = FormMetaDataCache.GetCachedFormMetaData(this.Context, showParameter.FormId);
        List<LayoutInfo> layoutInfos = cachedFormMetaData.GetLayoutInfos();
        if (layoutInfos != null && layoutInfos.Count > 0)
        {
          LayoutInfo layoutInfo = layoutInfos.FirstOrDefault<LayoutInfo>();
          Appearance appearance = layoutInfo.Appearances.FirstOrDefault<Appearance>((Func<Appearance, bool>) (x => x.Key == "_Bill"));
          if (appearance != null)
          {
            showParameter.Width = (int) appearance.Width;
            showParameter.Height = (int) appearance.Height;
          }
        }
        // An existing "instId" parameter is kept as it is.
        if (showParameter.CustomParams.ContainsKey("instId"))
          break;
        showParameter.CustomParams.Add("instId", this._procInstId);
        break;
      case "FCANCEL":
        showParameter.FormId = "MOB_XWFCancel";
        break;
      case "FPATH":
        showParameter.FormId = "MOB_WFRouterPath";
        break;
      // Approval actions pass the button key as ActionResult and its menu caption as ActionName.
      default:
        showParameter.FormId = "MOB_XWFApproval";
        showParameter.CustomParams.Add("ActionResult", btnKey);
        showParameter.CustomParams.Add("ActionName", this.GetMenuValue(btnKey));
        break;
    }
    // Applied to every built-in form, so their callbacks run asynchronously.
    showParameter.SyncCallBackAction = false;
    return showParameter;
  }

  /// <summary>
  /// Returns the caption of the menu item with this key, or an empty string when no item matches.
  /// </summary>
  protected string GetMenuValue(string key)
  {
    BaseTabMenu tabMenuItemByKey = BillDetailUtils.GetTabMenuItemByKey(this._tabMenuList, key);
    return tabMenuItemByKey != null ? tabMenuItemByKey.Caption.ToString() : "";
  }

  /// <summary>
  /// Applies the bill's template settings to the FTEMPLATELAYOUT control before the other sections
  /// are rendered.
  /// </summary>
  protected virtual void LoadBillTemplateSettingsInPage()
  {
    MobWorkflowBillDetailProvider.LoadBillTemplateSettingsInPage("FTEMPLATELAYOUT", this._billDetail, this.View);
  }

  /// <summary>
  /// Keys for the task slots in `_tasks`: images, attachments and route data.
  /// </summary>
  protected enum TaskKeyType
  {
    ImageSystem,
    Attachment,
    Flow,
  }
}
