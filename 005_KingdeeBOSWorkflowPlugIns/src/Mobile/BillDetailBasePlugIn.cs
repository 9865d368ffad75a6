/*
 * Drives a mobile workflow bill-detail page. During initialization it copies opening parameters
 * into a lazily created detail provider and loads the bill data. After binding it renders the
 * name, number, header, body, attachments, approval route and bottom menu through overridable
 * Load…InPage steps. Button, label and client-request events are dispatched by key: moving between
 * tasks of a pending list, sharing or chatting with approvers, permission gates, export, and
 * opening approval forms whose results decide whether to refresh, close or go back to a list. An
 * optional extension plug-in sees each event first, and its exceptions are logged, not rethrown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web;
using Kingdee.BOS.Util;

using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;

using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity.Menu;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Mobile.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity;
using Kingdee.BOS.Workflow.Contracts;
using Kingdee.BOS.Workflow.Enums;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Business.Bill.Service.MobileService;
using System.Diagnostics;
using Kingdee.BOS.Contracts;
using Newtonsoft.Json;
using Kingdee.BOS.Business.PlugIn;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    /// <summary>
    /// Base plug-in for the mobile bill-detail form. Subclasses customise it by overriding
    /// CreateBillDetailProvider, the two provider delegates and the virtual page-loading steps.
    /// </summary>
    [Description("移动单据详情基础插件")]
    public class BillDetailBasePlugIn : AbstractMobilePlugin
    {
        /// <summary>
        /// 单据详情页信息提供类
        /// </summary>
        private MobWorkflowBillDetailProvider _billDetailProvider = null;

        /// <summary>
        /// Resolved in OnInitialize and null when no extension exists or the lookup throws; every
        /// forwarding call below checks it for null inside a try block.
        /// </summary>
        protected AbstractMobileWorkflowExtensionPlugIn ExtensionPlugIn = null;
        #region 属性
        /// <summary>
        /// 单据详情页信息提供类
        /// </summary>
        protected MobWorkflowBillDetailProvider BillDetailProvider
        {
            get
            {
                // Creates the provider through the overridable factory on first read, so the first
                // read needs View to be available. Assigning null through the setter makes the
                // next read build a fresh provider.
                return _billDetailProvider ?? (_billDetailProvider = CreateBillDetailProvider());
            }
            set
            {
                _billDetailProvider = value;
            }
        }

        /// <summary>
        /// Created at the start of OnInitialize; LabelClick uses it to load and show follow-up
        /// records.
        /// </summary>
        protected Kingdee.BOS.Business.Bill.Service.MobileService.MobileTrackService TrackService;

        /// <summary>
        /// Cached workflow provider, filled on the first read of WfProvider.
        /// </summary>
        private MobileWFProvider _wfProvider = null;

        protected MobileWFProvider WfProvider
        {
            get
            {
                // Lookup order: the cached value, then the detail provider's own WfProvider, then
                // a new MobileWFProvider over this view. Reading BillDetailProvider here can
                // create the provider.
                if (_wfProvider != null)
                {
                    return _wfProvider;
                }
                if (BillDetailProvider != null)
                {
                    _wfProvider = BillDetailProvider.WfProvider;
                }
                return _wfProvider ?? (_wfProvider = new MobileWFProvider(this.Context, (IDynamicFormView)this.View));
            }
        }

        /// <summary>
        /// Passed by ref to OnDetialPageBackClose on each activation; ApprovalFormBackAction sets
        /// it to 0 after a successful jump.
        /// </summary>
        private int? _backCloseTime = null;

        /// <summary>
        /// 是否执行了 OnMobilePageActive
        /// </summary>
        /// <param name="e"></param>
        public override void OnMobilePageActive(MobilePageActiveEventArgs e)
        {
            // The base handler runs first, before any menu work.
            base.OnMobilePageActive(e);

            // The feedback menu is rebuilt only when the page is re-activated and the bottom menu
            // is shown; feedback can be null if the tab menu has no FFeedback entry, and it is
            // passed on as is.
            if (e.PageActiveMode == MobilePageActiveEventArgs.ActiveMode.Activated && BillDetailProvider.IsShowBottomMenu)
            {
                #region 添加反馈菜单
                if (BillDetailProvider.TabMenuList != null)
                {
                    BaseTabMenu feedback = BillDetailProvider.TabMenuList.FirstOrDefault(x => x.Id == "FFeedback");

                    WfProvider.SetFeedbackMenu(View, BillDetailProvider.TabMenuList, feedback, BillDetailProvider.CurrInstId, "FTabMenuField");
                }
                #endregion
                
            }
            // Runs for every activation mode, not only Activated, with GoListAction as the
            // callback.
            WfProvider.OnDetialPageBackClose(View, e.PageActiveMode, ref _backCloseTime, GoListAction);
        }
 
        /// <summary>
        /// 绑定当前插件的上下文菜单单
        /// </summary>
        protected System.Nullable<MobApprovalExtOpVisibility> ExtOpVisibility
        {
            // Both accessors go through BillDetailProvider, so using this property can create the
            // provider.
            get { return BillDetailProvider.ExtOpVisibility; }
            set { BillDetailProvider.ExtOpVisibility = value; }
        }
        #endregion

        #region 生命周期
        public override void OnInitialize(InitializeEventArgs e)
        {
            #region 初始化插件
            // TrackService is built before anything else so it exists even if the extension lookup
            // fails.
            TrackService = new MobileTrackService(this.View);
            try
            {
                // The lookup sits inside the try, so a failure is only logged; when it throws, the
                // provider's ExtensionPlugIn is not assigned either.
                ExtensionPlugIn = AbstractMobileWorkflowExtensionPlugIn.GetExtensionPlugIn(this.Context);
                this.BillDetailProvider.ExtensionPlugIn = this.ExtensionPlugIn;
                if (ExtensionPlugIn != null)
                {
                    // The extension is flagged as a detail page and given the context and view
                    // before any event is forwarded to it.
                    this.ExtensionPlugIn.IsDetail = true;
                    this.ExtensionPlugIn.SetContext(this.Context,this.View);
                }
            }
            catch (Exception ex)
            {
                LoggerWithContext.Error(this.Context, "BOS MOBILE", ex.Message, ex);
            }
            #endregion
            
            #region 注册委托
            // Order matters: delegates are registered first, then opening parameters and filter
            // data are copied into the provider, and only then does InitBillDetailData load the
            // bill, so the load sees all of them.
            BillDetailProvider.BeforeBuildTabMenuItemList = BeforeBuildTabMenuItemList;
            BillDetailProvider.AfterLoadFormData = AfterLoadFormData;
            SetBillDetailPropByOpenParameter(e);
            GetFilterParameter(e);
            InitBillDetailData();
            #endregion
        }

        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            base.PreOpenForm(e);
            // An EDIT open request is downgraded to VIEW, so the detail page never opens in edit
            // mode; other statuses pass through unchanged.
            if (e.OpenParameter.Status == OperationStatus.EDIT)
            {
                e.OpenParameter.Status = OperationStatus.VIEW;
            }
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            // The HTML template and language texts are loaded once the data model exists, before
            // data binding.
            LoadHtmlTemplate();
        }

        public override void AfterBindData(EventArgs e)
        {
            // Base binding runs before the page sections are filled.
            base.AfterBindData(e);

            #region 初始化上下文菜单区域
            // Resets the context operation area to None with no entries before the page is
            // rendered.
            MobWorkflowBillDetailProvider.SetExtOpArea(View, MobApprovalExtOpVisibility.None, new Dictionary<string, JSONObject>());
            #endregion

            UpdatePage();

            // The close icon of the masking tip starts hidden; the FMKCTL label click shows it.
            Control ipControl = View.GetControl("FMKTIPSCLOSE");
            ipControl.Visible = false;
            View.GetControl("FMKFLOWLAYOUT").Visible = WfProvider.GetMKTipsVisible();
            // The top menu is shown only when PkList holds at least one task id.
            View.GetControl("FTopMenu").Visible = BillDetailProvider.PkList.Count > 0;
            try
            {
                if (ExtensionPlugIn != null)
                {
                    // The elapsed time of the extension's AfterBindData is handed to
                    // PerformanceInfoLog together with the value 1000.
                    System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
                    sw.Start();
                    ExtensionPlugIn.AfterBindData(e);
                    ExtensionPlugIn.PerformanceInfoLog(sw, "ExtensionPlugIn.AfterBindData", 1000);
                }
            }
            catch (Exception ex)
            {
                LoggerWithContext.Error(this.Context, "BOS MOBILE", ex.Message, ex);
            }
        }
        /// <summary>
        /// 移动终端请求服务端后调用
        /// </summary>
        /// <param name="e"></param>
        public override void AfterMobileClientRequest(MobileClientRequestEventArgs e)
        {
            base.AfterMobileClientRequest(e);
            // The extension sees the request first; since its exceptions are caught, the built-in
            // handling below still runs.
            try
            {
                if (ExtensionPlugIn != null)
                {
                    ExtensionPlugIn.AfterMobileClientRequest(e);
                }
            }
            catch (Exception ex)
            {
                LoggerWithContext.Error(this.Context, "BOS MOBILE", ex.Message, ex);
            }
            // The key comes from the client script; unknown keys are ignored.
            switch (e.Key)
            {
                #region 附件下载
                case "attachmentClick":
                    OnAttachmentClick(e);
                    break;
                case "attachmentFlowClick":
                    OnFlowAttachmentClick(e);
                    break;
                #endregion
                #region 打开影像
                case "imageClick":
                    OnImageSystemClick();
                    break;
                #endregion
                #region 与处理人沟通
                case "chat":
                    OnChatWithXt(e);
                    break;
                #endregion
                #region 展开收起
                case "showDetail":
                    ShowDetail(e);
                    break;
                #endregion
                #region 与处理人沟通之打开个人信息页面
                case "showPersonInfo":
                    ShowPersonInfo(e);
                    break;
                #endregion
                case "showWFChart":
                    // Opens the workflow chart for the current process instance.
                    MobWorkflowBillDetailProvider.ShowWFChart(this.View, BillDetailProvider.BillDetail, this.BillDetailProvider.CurrInstId);
                    break;
            }
        }

        /// <summary>
        /// Resolves which detail form a task id opens in: instance-id lookup when the provider
        /// works with instance ids, assignment lookup otherwise. The entity field returned through
        /// out is discarded.
        /// </summary>
        private string GetFormIdByPkId(string id)
        {
            string formId = string.Empty;
            string entityfield = string.Empty;
            if (BillDetailProvider.IsRunningOrCompletedOrInstId)
            {
                formId = BillDetailUtils.GetNewBillDetailFormIdByInstId(this.Context, id, out entityfield);
            }
            else
            {
                formId = BillDetailUtils.GetNewBillDetailFormId(this.Context, id, out entityfield);
            }

            return formId;
        }

        /// <summary>
        /// Button控件点击后调用
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            // The base handler and the extension run before the null checks, so they also see
            // clicks that return early here.
            base.ButtonClick(e);
            try
            {
                if (ExtensionPlugIn != null)
                {
                    ExtensionPlugIn.ButtonClick(e);
                }
            }
            catch (Exception ex)
            {
                LoggerWithContext.Error(this.Context, "BOS MOBILE", ex.Message, ex);
            }
            // No built-in button handling happens when the bill detail failed to load.
            if (e == null || BillDetailProvider.BillDetail == null)
            {
                return;
            }
            if (StringUtils.EqualsIgnoreCase(e.Key, "FLastAssign"))
            {
                #region 上一条
                // Example: PkList [a, b, c] with AssignPkValue a shows the first-task message.
                // With b, index is 1 and the target is a; if a resolves to the same FormId the
                // page reloads in place, otherwise "LastAssign_0" is returned to the parent and
                // this page closes.
                if (BillDetailProvider.AssignPkValue == this.BillDetailProvider.PkList.FirstOrDefault())
                {
                    this.View.ShowMessage(ResManager.LoadKDString("已是当前任务处理列表的第一条任务！", "002406000003802", Kingdee.BOS.Resource.SubSystemType.MOB), MessageBoxType.Advise);
                    return;
                }
                // If AssignPkValue is not in the list, IndexOf gives -1, index - 1 is negative,
                // and nothing happens.
                var index = this.BillDetailProvider.PkList.IndexOf(this.BillDetailProvider.AssignPkValue);
                if (index - 1 >= 0)
                {
                    var id = this.BillDetailProvider.PkList[index - 1];
                    var nextFormId = GetFormIdByPkId(id);
                    if (this.BillDetailProvider.FormId == nextFormId)
                    {
                        this.BillDetailProvider.AssignPkValue = id;

                        // true resets the masking state as for a newly opened bill.
                        this.RefreshPage(true);
                    }
                    else
                    {
                        // The parent receives the target index in the text and is expected to open
                        // that task in its own form.
                        this.View.ReturnToParentWindow("LastAssign_" + (index - 1));
                        this.View.Close();
                    }

                }
                #endregion
                return;
            }
            if (StringUtils.EqualsIgnoreCase(e.Key, "FNextAssign"))
            {
                #region 下一条
                // Mirrors the previous-task branch: with [a, b, c] and b, index is 1 and c is the
                // target; "NextAssign_2" goes to the parent when c needs a different form.
                if (BillDetailProvider.AssignPkValue == this.BillDetailProvider.PkList.LastOrDefault())
                {
                   this.View.ShowMessage(ResManager.LoadKDString("已是当前任务处理列表的最后一条任务！", "002406030028743", Kingdee.BOS.Resource.SubSystemType.MOB), MessageBoxType.Advise);
                    return;
                }
                // If AssignPkValue is absent, IndexOf gives -1, so the target becomes PkList[0].
                var index = this.BillDetailProvider.PkList.IndexOf(this.BillDetailProvider.AssignPkValue);
                if (index + 1 <= this.BillDetailProvider.PkList.Count - 1)
                {
                    var id = this.BillDetailProvider.PkList[index + 1];
                    var nextFormId = GetFormIdByPkId(id);
                    if (this.BillDetailProvider.FormId == nextFormId)
                    {
                        this.BillDetailProvider.AssignPkValue = id;

                        this.RefreshPage(true);
                    }
                    else
                    {
                        this.View.ReturnToParentWindow("NextAssign_" + (index + 1));
                        this.View.Close();
                    }

                    
                }
                #endregion
                return;
            }
            if (StringUtils.EqualsIgnoreCase(e.Key, "FToBatch"))//当前行批量处理
            {
                // Batch processing of the current row only closes this page.
                this.View.Close();
                return;
            }
            if (StringUtils.EqualsIgnoreCase(e.Key, "FDiscuss"))
            {
                // Both lists stay empty when there are no receivers, so the share is opened with
                // nobody preselected.
                List<string> openIds = new List<string>();
                List<string> userIds = new List<string>();
                if (this.BillDetailProvider.AllApprovalReceiverIds != null && this.BillDetailProvider.AllApprovalReceiverIds.Count > 0)
                {
                    // Receiver ids are turned into distinct strings before their open ids are
                    // looked up.
                    userIds = this.BillDetailProvider.AllApprovalReceiverIds.Select(a => a.ToString()).Distinct().ToList();
                    openIds = UserXunTongServiceHelper.GetXunTongOpenIds(Context, userIds);
                }
                if (ExtensionPlugIn != null)
                {
                    // The extension can handle sharing itself and set "cancel" to true in the same
                    // object to suppress the built-in share; a missing key counts as false.
                    JSONObject parameter = new JSONObject();
                    parameter["userIds"] = userIds;
                    parameter["cancel"] = false;
                    parameter["procInstId"] = this.BillDetailProvider.CurrInstId;
                    parameter["custparam"] = this.BillDetailProvider.InstIdKey;
                    parameter["appId"] = this.BillDetailProvider.LightAppId;
                    ExtensionPlugIn.ShareWith3rd(parameter);
                    parameter.TryGetValue("cancel", false, out bool cancel);
                    if (cancel)
                    {
                        return;
                    }
                }
                ShareWithXt(openIds);
                return;
            }
            if (StringUtils.EqualsIgnoreCase(e.Key, "FFORWARD"))
            {
                #region 转发
                // Forward, add-sign and pass-round are only gated here. When the bill flag is
                // true, no return happens and the click falls through to the generic form opening
                // below.
                if (!BillDetailProvider.BillDetail.ContainsKey("IsAllowForward") || !BillDetailProvider.BillDetail.GetBool("IsAllowForward"))
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("待办任务不允许转发", "002525030016387", Kingdee.BOS.Resource.SubSystemType.MOB));
                    return;
                }
                #endregion
            }
            if (StringUtils.EqualsIgnoreCase(e.Key, "FADDSIGN"))
            {
                #region 加签
                if (!BillDetailProvider.BillDetail.ContainsKey("IsAllowAddsign") || !BillDetailProvider.BillDetail.GetBool("IsAllowAddsign"))
                {
                    View.ShowErrMessage(ResManager.LoadKDString("待办任务不允许加签", "002406000005839", Kingdee.BOS.Resource.SubSystemType.MOB));
                    return;
                }
                #endregion
            }
            if (StringUtils.EqualsIgnoreCase(e.Key, "FPASSROUND"))
            {
                #region 传阅
                if (!BillDetailProvider.BillDetail.ContainsKey("IsAllowPassRound") || !BillDetailProvider.BillDetail.GetBool("IsAllowPassRound"))
                {
                    View.ShowErrMessage(ResManager.LoadKDString("所选任务不允许传阅！", "002406030026739", Kingdee.BOS.Resource.SubSystemType.MOB));
                    return;
                }
                #endregion
            }
            if (StringUtils.EqualsIgnoreCase(e.Key, "FEXPORT"))
            {
                #region 导出
                // A missing KeyValue exports with an empty key.
                string strKeyValue = BillDetailProvider.BillDetail
                    .GetValue<string>("KeyValue", string.Empty);
                this.View.ExportFile(
                    this.BillDetailProvider.BillFormId,
                    strKeyValue,
                    BillDetailProvider._isEnablePrintTemplate,
                    BillDetailProvider._printType
                    );
                #endregion
                return;
            }
            // With no parent, or a parent that is neither of the two workflow list forms, the
            // to-do list is opened; otherwise closing this page returns to the list that opened
            // it.
            if (StringUtils.EqualsIgnoreCase(e.Key, "FTODOLIST"))
            {
                #region 待办列表
                //如果是初次打开单据，则跳转页面到待办列表
                if (this.View.ParentFormView == null ||
                    (this.View.ParentFormView != null &&
                    this.View.ParentFormView.OpenParameter != null &&
                    !StringUtils.EqualsIgnoreCase("MOB_WFTodoListEdit", this.View.ParentFormView.OpenParameter.FormId)&&
                    !StringUtils.EqualsIgnoreCase("MOB_WFListEdit", this.View.ParentFormView.OpenParameter.FormId)
                    ))
                {
                    WfProvider.ShowTodoListForm(this.View);
                }
                else
                {
                    //否则直接返回
                    this.View.Close();
                }
                
                #endregion
                return;
            }

            // Every remaining key gets a show parameter from the provider, even if no form is
            // opened in the end.
            MobileShowParameter showParam = BillDetailProvider.GetMobileShowParameter(e.Key);

            #region quicksubmit enable check
            // Only the first QuickSubmitCount tab menu entries qualify. Example: count 2 with
            // menus [Agree, Reject, Forward] and key Reject adds RequireQuickSubmit; Forward does
            // not. This key comparison is case-sensitive, unlike the checks above.
            if (BillDetailProvider.GetBillDataByKey<bool>("QuickSubmit"))
            {
                int quickSubmitCount = BillDetailProvider.GetBillDataByKey<int>("QuickSubmitCount");
                for (int i = 0; i < quickSubmitCount && i < BillDetailProvider.TabMenuList.Count; i++)
                {
                    if (BillDetailProvider.TabMenuList[i].Key.Equals(e.Key))
                    {
                        showParam.CustomParams.Add("RequireQuickSubmit", true.ToString());
                        break;
                    }
                }
            }
            #endregion

            #region 打开反馈菜单
            if (StringUtils.EqualsIgnoreCase(e.Key, "FFEEDBACK"))
            {
                // After the feedback menu is set there is no return, so the key still goes through
                // the extension-area and default handling below.
                BaseTabMenu feedback = this.BillDetailProvider.TabMenuList.FirstOrDefault(x => x.Id == "FFeedback");
                if (feedback == null)
                {
                    return;
                }
                WfProvider.SetFeedbackMenu(View, this.BillDetailProvider.TabMenuList, feedback, this.BillDetailProvider.CurrInstId, "FTabMenuField");
            }
            #endregion

            #region 绑定扩展区域按钮事件
            // Extension-area keys open their form with ExtOpBackAction and stop. All other keys
            // open a form only when IsShowFormOnButtonClick is set, and then use
            // ApprovalFormBackAction.
            if (BillDetailProvider.ExtOpDict.ContainsKey(e.Key))
            {
                ShowFormOnButtonClick(e, showParam, this.ExtOpBackAction);
                return;
            }
            #endregion

            #region 执行默认界面层的单据详情的按钮事件
            if (BillDetailProvider.IsShowFormOnButtonClick)
            {
                this.ShowFormOnButtonClick(e, showParam, this.ApprovalFormBackAction);
            }
            #endregion
        }
        /// <summary>
        /// Label控件点击后调用
        /// </summary>
        /// <param name="e"></param>
        public override void LabelClick(LabelClickEventArgs e)
        {
            base.LabelClick(e);
            // Reads the field, not the property, so a click before the provider exists neither
            // creates one nor fails.
            if (_billDetailProvider == null)
            {
                return;
            }
            switch (e.Key)
            {

                case "FUPTRACKLABLE"://跟进记录控件单击事件
                    // Both follow-up labels load the same record list for the current bill and
                    // differ only in which page is opened.
                    this.TrackService.GetTrackListByPkValue(this._billDetailProvider.BillFormId, this._billDetailProvider.BillKeyValue);
                    this.TrackService.ShowUpTrackForm();
                    return;

                case "FDOWNTRACKLABLE"://上下游跟进记录控件单击事件
                    this.TrackService.GetTrackListByPkValue(this._billDetailProvider.BillFormId, this._billDetailProvider.BillKeyValue);
                    this.TrackService.ShowDownTrackForm();
                    return;

                case "FMKCTL":
                    // Turning off masked display needs a full data reload and redraw, then the tip
                    // text changes, its close icon appears, and this label hides itself.
                    WfProvider.IsShowMkValue = false;
                    InitBillDetailData();
                    UpdatePage();
                    View.GetControl("FMKTIPS").SetValue(ResManager.LoadKDString("已显示您可以明文查看的所有数据", "002406030043067", Kingdee.BOS.Resource.SubSystemType.MOB));
                    View.GetControl("FMKTIPSCLOSE").Visible = true;
                    View.GetControl("FMKCTL").Visible = false;
                    break;
                case "FMKTIPSCLOSE":
                    // Hides the masking tip for this page; the layout visibility is recomputed
                    // from the provider's current state.
                    WfProvider.IsShowMKTips = false;
                    View.GetControl("FMKFLOWLAYOUT").Visible = WfProvider.GetMKTipsVisible();
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region 委托
        protected virtual MobWorkflowBillDetailProvider CreateBillDetailProvider()
        {
            // Tab menus are not initialized by the provider at construction; subclasses override
            // this to supply their own provider.
            MobWorkflowBillDetailProvider provider = new MobWorkflowBillDetailProvider(View)
            {
                IsInitTabMenuList = false
                
            };
            return provider;
        }

        /// <summary>
        /// Hook registered as a provider delegate in OnInitialize; empty in the base class.
        /// </summary>
        protected virtual void BeforeBuildTabMenuItemList(List<BaseTabMenu> moreMenu)
        {

        }
        /// <summary>
        /// Hook registered as a provider delegate in OnInitialize; empty in the base class.
        /// </summary>
        protected virtual void AfterLoadFormData(DynamicObject data)
        {

        }
        #endregion

        #region 业务方法
        protected virtual void ShowFormOnButtonClick(ButtonClickEventArgs e, DynamicFormShowParameter param, Action<FormResult> action)
        {
            // Default behaviour opens the form with the given callback; subclasses can override it
            // to change how forms open.
            this.View.ShowForm(param, action);

        }
        protected virtual void ExtOpBackAction(FormResult res)
        {
            // Only a JSONObject return is handled; any other or null return leaves the page
            // unchanged.
            JSONObject backParam = res.ReturnData as JSONObject;
            if (backParam == null)
            {
                return;
            }
            // The "action" value picks refresh, close or go back to the list; any other value,
            // including a missing key, does nothing.
            backParam.TryGetValue("action", string.Empty, out string backAction);
            switch (backAction)
            {
                case "refresh":
                    this.RefreshPage();
                    break;
                case "close":
                    this.View.Close();
                    break;
                case "goList":
                    GoListAction();
                    break;
                default:
                    break;
            }
        }
        protected virtual void GoListAction()
        {
            // Branch order decides the outcome. A page not opened from a distribution link, with a
            // parent and a list form id, just closes. App entry closes the hosting webview.
            // Third-party entry, or a distribution link under an OAuth entry, refreshes in place.
            // Everything else closes.
            if (!BillDetailProvider.FromDistribute && this.View.ParentFormView != null && !Kingdee.BOS.Util.ObjectUtils.IsNullOrEmptyOrWhiteSpace(BillDetailProvider.ListFormId))
            {
                #region 关闭当前
                this.View.Close();
                #endregion
            }
            else if (BillDetailProvider.IsFromApp)
            {
                #region 关闭云之家webview
                JSONObject action = new JSONObject();
                // The client needs the page id to know which webview to close.
                action.Put("pageId", View.PageId);
                View.AddAction("closeWebView", action);
                #endregion
            }
            else if (BillDetailProvider.IsFrom3rd)
            {
                #region 刷新待办
                RefreshPage();
                #endregion
            }
            else if (BillDetailProvider.FromDistribute && CommonFunctionUtil.IsOAuthEntry(this.Context))
            {
                #region 刷OAuth流程待办
                RefreshPage();
                #endregion
            }
            else
            {
                #region 关闭当前
                this.View.Close();
                #endregion
            }

        }
        protected virtual void ApprovalFormBackAction(FormResult res)
        {
            bool isExecListForm = false;
            // A jump-type return lets the workflow provider open the next form; a refresh callback
            // is passed along for it to use.
            if (res.ReturnData is MobileApprovalJumpType mobileApprovalJumpType)
            {
                bool isJump = WfProvider.ShowFormByOption(View, mobileApprovalJumpType, BillDetailProvider.KeyValue, BillDetailProvider.ListFormId, ref isExecListForm, () =>
                {
                    this.RefreshPage();
                });
                if (isJump)
                {
                    // After a successful jump, the back-close counter is cleared and no further
                    // handling runs.
                    _backCloseTime = 0;
                    return;
                }
                else
                {
                    BillDetailProvider.IsGotoList = !isExecListForm;
                }

            }

            // Outcome for every non-jump return: text equal to Detail, ignoring case, refreshes
            // the page in place; any other value, including null, goes through GoListAction.
            if (res.ReturnData != null && StringUtils.EqualsIgnoreCase(res.ReturnData.ToString(), "Detail"))
            {
                isExecListForm = true;
                BillDetailProvider.IsGotoList = false;
            }
            else
            {
                BillDetailProvider.IsGotoList = true;
            }
            if (BillDetailProvider.IsGotoList)
            {
                GoListAction();
            }
            else if (isExecListForm)
            {
                RefreshPage();
            }
        }
        protected virtual void RefreshPage(bool IsInit = false)
        {
            // Data is reloaded before the view is refreshed, so the redraw shows the new task.
            InitBillDetailData();
            if (IsInit && WfProvider != null)
            {
                // On a fresh task, masked display is switched back on, the counter is reset to 0
                // and the default masking notice is restored.
                WfProvider.IsShowMkValue = true;
                WfProvider._cvpMkCount = 0;
                 this.View.GetControl("FMKTIPS").SetValue(ResManager.LoadKDString("根据信息安全要求，部分信息已脱敏处理", "002406000008268", Kingdee.BOS.Resource.SubSystemType.MOB));
            }
            this.View.Refresh();
        }
        protected virtual void InitControlVisible()
        {
            // Without bill data, all four content sections are hidden.
            if (BillDetailProvider.BillDetail == null)
            {
                this.View.GetControl("FFlowLayoutBillHead").Visible = false;
                this.View.GetControl("FFlowLayoutBillDetailed").Visible = false;
                this.View.GetControl("FFlowLayoutAttachment").Visible = false;
                this.View.GetControl("FFlowLayoutFlow").Visible = false;
            }
            else
            {
                // Each section is shown only when it has content: header rows, body rows,
                // attachments or image entries, and approval route steps.
                this.View.GetControl("FFlowLayoutBillHead").Visible = this.BillDetailProvider.BillHeaderList != null && this.BillDetailProvider.BillHeaderList.Count > 0
                    || this.BillDetailProvider.BillHeaderOtherList != null && this.BillDetailProvider.BillHeaderOtherList.Count > 0;
                this.View.GetControl("FFlowLayoutBillDetailed").Visible = this.BillDetailProvider.BillBodyListCount > 0;
                this.View.GetControl("FFlowLayoutAttachment").Visible = this.BillDetailProvider.AttachmentCount > 0 || this.BillDetailProvider.ImageSystemDict.Count > 0;
                this.View.GetControl("FFlowLayoutFlow").Visible = this.BillDetailProvider.ApprovalRoutePath != null && this.BillDetailProvider.ApprovalRoutePath.Count > 0;
            }
            // IsShowBottomMenu is read here, after LoadTabMenuInPage has set it during UpdatePage.
            SetTabMenuVisible(BillDetailProvider.IsShowBottomMenu);

            //添加流程跟进按钮
            MobWorkflowBillDetailProvider.ShowTrackBtns(View, BillDetailProvider.BillDetail);
        }
        /// <summary>
        /// 是否显示底部菜单
        /// </summary>
        /// <param name="isVisible"></param>
        /// <param name="isUpdateView"></param>
        private void SetTabMenuVisible(bool isVisible, bool isUpdateView = false)
        {
            // By default the visibility change is not pushed to the client until the next view
            // update.
            SetControlVisible("FTabMenuField", isVisible, isUpdateView);
        }
        /// <summary>
        /// 设置控件隐藏/显示
        /// </summary>
        /// <param name="key"></param>
        /// <param name="isVisible"></param>
        /// <param name="isUpdateView"></param>
        protected void SetControlVisible(string key, bool isVisible, bool isUpdateView = false)
        {
            // A blank key or a control that does not exist on the form is ignored.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(key))
            {
                return;
            }
            Control ctrl = this.View.GetControl(key);
            if (ctrl == null)
            {
                return;
            }
            ctrl.Visible = isVisible;
            if (isUpdateView)
            {
                // Pushes only this control to the client, and only when asked.
                this.View.UpdateView(key);
            }
        }
        /// <summary>
        /// 获取传递过来的参数
        /// </summary>
        /// <param name="e"></param>
        protected virtual void GetFilterParameter(InitializeEventArgs e)
        {
            // The provider's FilterData field is passed by ref so the helper can fill it from the
            // opening arguments.
            MobileHelper.GetFilterParameter(ref BillDetailProvider.FilterData, e);
        }
        /// <summary>
        /// 展开收起
        /// </summary>
        /// <param name="e"></param>
        protected virtual void ShowDetail(MobileClientRequestEventArgs e)
        {
            MobileShowParameter mobileShowParameter = new MobileShowParameter()
            {
                FormId = "MOB_XWFBillEntityDetails",
            };
            // The clicked entry key and the whole body list are passed to the child form through
            // the session.
            var key = (e.Value).ToString();
            View.Session["WFBillEntityKey"] = key;
            View.Session["WFBillEntityDatas"] = BillDetailProvider.BillBodyList;

            View.ShowForm(mobileShowParameter, res =>
            {
                // A null return, or any value other than showDetail, leaves the page unchanged.
                if (res.ReturnData == null) { return; }
                var loadId = (res.ReturnData).ToString();

                switch (loadId)
                {
                    case "showDetail":
                        var obj = View.Session["WFBillEntityKey"] == null ? "" : View.Session["WFBillEntityKey"].ToString();
                        // The client script is called only when the session still holds a
                        // non-blank key.
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(obj))
                        {
                            return;
                        }
                        View.InvokeMobileClientJsMethod("MOB_XWFBillDetailTpl.showDetail", obj);
                        break;
                    default:
                        break;
                }
            });
        }
        /// <summary>
        /// 通知钉钉、微信、云之家处理人
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnChatWithXt(MobileClientRequestEventArgs e)
        {
            if (e.Value == null)
            {
                return;
            }
            // A value that does not parse leaves row at 0, so row 0 is looked up instead of
            // returning.
            int.TryParse(e.Value.ToString(), out int row);

            ChatWithXt(row);
        }
        /// <summary>
        /// 通知钉钉、微信、云之家处理人
        /// </summary>
        /// <param name="row"></param>
        protected virtual void ChatWithXt(int row)
        {
            // Negative rows and rows absent from the receiver dictionary are ignored.
            if (row < 0)
            {
                return;
            }
            if (!BillDetailProvider.ApprovalReceiverDict.TryGetValue(row, out List<string> userIds))
            {
                return;
            }
            List<string> openIds = UserXunTongServiceHelper.GetXunTongOpenIds(Context, userIds);
            // Branches on approver count, not open-id count: one approver opens that person's page
            // if an open id was found, and several approvers open a share with their open ids
            // preselected.
            switch (userIds.Count)
            {
                case 0://无处理人  啥也不干
                    return;
                case 1://1个处理人
                    if (openIds == null || openIds.Count == 0)
                    {
                        return;
                    }
                    ShowPersonInfo(openIds[0]);
                    break;
                default://多处理人
                    ShareWithXt(openIds);
                    break;
            }
        }
        /// <summary>
        /// 通知钉钉、微信、云之家处理人
        /// </summary>
        /// <param name="openIds"></param>
        protected virtual void ShareWithXt(List<string> openIds)
        {
            // Sharing happens only when opened from VelvaLia and a PkValue is present; otherwise
            // the call does nothing.
            if (!BillDetailProvider.IsFormVelvaLia || ObjectUtils.IsNullOrEmptyOrWhiteSpace(BillDetailProvider.PkValue))
            {
                return;
            }
            // The share link is built from the current instance, its key and the light app id.
            string url = MobileBusinessPlugInHelper.GetBillDistributionUrl(Context, BillDetailProvider.CurrInstId, BillDetailProvider.InstIdKey, BillDetailProvider.LightAppId);
            string thumbData = BillDetailProvider.MobileXtProviderHelpr.GetBase64Img("../mobile/images/workflow/icon-workflow.png");
            JSONObject param = new JSONObject();
            #region 先组织shareWithXTParam数据
            //标题
            string appName = ResManager.LoadKDString("业务审批", "002406000005068", SubSystemType.MOB);
            // Cell content is built from the header rows, reading their title and value fields.
            string content = XunTongBusinessPlugInHelper.GetShareContent(BillDetailProvider.BillHeaderList, BillDetailProvider.BillName, 6, "title", "value");

            param.Put("shareType", "4");
            param.Put("text", BillDetailProvider.BillName);
            param.Put("appId", BillDetailProvider.LightAppId);
            param.Put("appName", appName);
            param.Put("lightAppId", BillDetailProvider.LightAppId);
            param.Put("theme", BillDetailProvider.BillName);
            param.Put("title", BillDetailProvider.FormName);
            param.Put("content", BillDetailProvider.BillName);
            param.Put("webpageUrl", url);
            param.Put("thumbData", thumbData);
            param.Put("cellContent", content);
            param.Put("ignore", new List<string>());
            // Recipients found for the bill are preselected and none are excluded.
            param.Put("selected", openIds);
            #endregion
            // The payload is sent to the client as a shareWithXT action; nothing is sent on the
            // server side.
            View.AddAction("shareWithXT", param);
        }
        /// <summary>
        /// 打开处理人个人信息页面
        /// </summary>
        /// <param name="e"></param>
        protected void ShowPersonInfo(MobileClientRequestEventArgs e)
        {
            // Does nothing without a value or without any cached user-to-person entries.
            if (e.Value == null || BillDetailProvider.UserXtPersonDict == null || BillDetailProvider.UserXtPersonDict.Count == 0)
            {
                return;
            }
            // The value must parse to a non-zero user id that has an entry in UserXtPersonDict.
            int.TryParse(e.Value.ToString(), out int userId);
            if (userId == 0 || !BillDetailProvider.UserXtPersonDict.ContainsKey(userId))
            {
                return;
            }
            DynamicObject obj = BillDetailProvider.UserXtPersonDict[userId];
            // The entry must carry a non-blank fopenid before the person page is opened.
            if (!DynamicObjectUtils.Contains(obj, "fopenid"))
            {
                return;
            }
            string openId = obj["fopenid"].ToString();
            if (string.IsNullOrWhiteSpace(openId))
            {
                return;
            }
            ShowPersonInfo(openId);
        }
        /// <summary>
        /// 发送消息到前端打开个人页面
        /// </summary>
        /// <param name="openId"></param>
        protected virtual void ShowPersonInfo(string openId)
        {
            // The client opens the personal page for this open id through a personInfo action.
            View.AddAction("personInfo", openId);
        }
        /// <summary>
        /// 打开影像
        /// </summary>
        protected virtual void OnImageSystemClick()
        {
            // Delegates to the provider.
            BillDetailProvider.ShowImageSystem();
        }
        /// <summary>
        /// 附件下载
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnAttachmentClick(MobileClientRequestEventArgs e)
        {
            if (e.Value == null)
            {
                return;
            }
            string fileId = e.Value.ToString();
            // The clicked file id is passed straight to the provider for download.
            BillDetailProvider.DownLoadAttachment(fileId);
        }
        /// <summary>
        /// 审批流转附件下载
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnFlowAttachmentClick(MobileClientRequestEventArgs e)
        {
            if (e.Value == null)
            {
                return;
            }
            string fileId = e.Value.ToString();
            // true selects the approval-flow attachment download instead of a bill attachment.
            BillDetailProvider.DownLoadAttachment(fileId, true);
        }
        /// <summary>
        /// 通过打开参数设置单据信息提供类中的属性
        /// </summary>
        /// <param name="e"></param>
        protected virtual void SetBillDetailPropByOpenParameter(InitializeEventArgs e)
        {
            // The cast gives null when the page was not opened with mobile parameters, and every
            // later use of paramter checks for null.
            MobileOpenParameter paramter = this.View.OpenParameter as MobileOpenParameter;


            //加载对自定义参数
            object custparam = e.Paramter.GetCustomParameter("custparam");
            if (custparam != null)
            {
                // Custparam must be assigned before CustParamDict is read.
                var customParamStr = custparam.ToString();
                //需要于其他组件保持一直，再调用前进行赋值。
                BillDetailProvider.Custparam = customParamStr;
                var customParams = BillDetailProvider.CustParamDict;
                //当代办任务不存在时，代办将高亮最新的AssginID传递过来。
                if (customParams.TryGetValue("fromDistribute", out string custValue))
                {
                    // If the dictionary has no AssignId, TryGetValue resets assignId to null
                    // before the lookup.
                    var assignId = "";
                    customParams.TryGetValue("AssignId", out assignId);
                    var isPkType = BillDetailProvider.IsInstId();
                    //查询todoId
                    MobileWFProvider mobileWFProvider = new MobileWFProvider(Context);
                    // The real pending-task id is looked up from the distributed assignment id;
                    // the second argument is true when the provider is not in instance-id mode.
                    var ret = mobileWFProvider.GetApprovalDetailRealParameters(assignId, !isPkType);
                    if (ret.Count > 0)
                    {
                        var todoId = ret["pkId"].ToString();
                        if (ret["isAssignIdOpen"].Equals(true))
                        {
                            if (isPkType)
                            {
                                // When the task opens by assignment id in instance-id mode, the
                                // instance markers and the instance key are stripped from the
                                // custom parameter text.
                                customParamStr = customParamStr.Replace("pkType@InstId", "").Replace("formType@msg", "").Replace(BillDetailProvider.InstIdKey, "");
                            }
                        }
                        BillDetailProvider.Custparam = customParamStr;
                        //更新AssignId为todoId
                        BillDetailProvider.CustParamDict["AssignId"] = todoId;
                        BillDetailProvider.CustParamDict["ListFormId"] = ret["ListFormId"].ToString();
                        // The open parameter's PkValue is replaced only if it was the original
                        // assignment id.
                        var isEqualNewToDoId = paramter != null && paramter.PkValue != null && ((object)paramter.PkValue).Equals(assignId);
                        if (isEqualNewToDoId)
                        {
                            paramter.PkValue = todoId;
                        }
                    }
                }
            }

            // Explicit custom parameters below are applied after the custparam handling and
            // override what it set.
            BillDetailProvider.SetDistributionParam(e.Paramter);
            if (paramter != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(paramter.PkValue))
            {
                // PkValue is copied only when it is a string; any other type gives null.
                BillDetailProvider.PkValue = paramter.PkValue as string;
            }

            if (e.Paramter.GetCustomParameter("pkList") != null)
            {
                BillDetailProvider.PkList = e.Paramter.GetCustomParameter("pkList") as List<string>;
            }
            if (e.Paramter.GetCustomParameter("isBatch") != null)
            {
                BillDetailProvider.IsFromBatch = e.Paramter.GetCustomParameter("isBatch").ToString() == "1";
            }
            if (e.Paramter.GetCustomParameter("InstId") != null)
            {
                BillDetailProvider.AssignPkValue = e.Paramter.GetCustomParameter("InstId") as string;
            }
            if (e.Paramter.GetCustomParameter("AssignId") != null)
            {
                // AssignId is read after InstId, so it wins when both are present.
                BillDetailProvider.AssignPkValue = e.Paramter.GetCustomParameter("AssignId") as string;
            }
            if (e.Paramter.GetCustomParameter("ListFormId") != null)
            {
                BillDetailProvider.ListFormId = e.Paramter.GetCustomParameter("ListFormId").ToString();
            }
            if (e.Paramter.GetCustomParameter("formId") != null)
            {
                BillDetailProvider.FormId = e.Paramter.GetCustomParameter("formId").ToString();
            }
            if (e.Paramter.GetCustomParameter("keyValue") != null)
            {
                BillDetailProvider.KeyValue = e.Paramter.GetCustomParameter("keyValue").ToString();
            }
            object fromDistribute = e.Paramter.GetCustomParameter(@"fromDistribute");
            if (fromDistribute != null)
            {
                // Only a boxed boolean true sets the flag; any other value, such as the text
                // "true", sets it to false.
                BillDetailProvider.FromDistribute = (fromDistribute.Equals(true));
            }
        }
        /// <summary>
        /// 初始化单据详情数据
        /// </summary>
        protected virtual void InitBillDetailData()
        {
            // The provider loads first; the extension then receives the loaded form id, key and
            // data.
            BillDetailProvider.InitBillDetailData();
            try
            {
                if (ExtensionPlugIn != null)
                {
                    // The field is read directly because the property has already created the
                    // provider by this point.
                    ExtensionPlugIn.DetailFormId = this._billDetailProvider.BillFormId;
                    ExtensionPlugIn.DetailKeyValue = this._billDetailProvider.BillKeyValue;
                    ExtensionPlugIn.DetailData = this._billDetailProvider.BillDetail;
                }
            }
            catch (Exception ex)
            {
                LoggerWithContext.Error(this.Context, "BOS MOBILE", ex.Message, ex);
            }
        }
        /// <summary>
        /// 更新页面上的单据信息和单据的表头表体数据
        /// </summary>
        protected virtual void UpdatePage()
        {
            #region 单据名称
            SetBillNameInPage();
            #endregion

            #region 单据编码
            SetBillNoInPage();
            #endregion

            #region 显示单据模板配置项
            LoadBillTemplateSettingsInPage();
            #endregion

            #region 显示表头
            LoadBillHeaderListInPage();
            #endregion

            #region 表体
            // The body style chooses the layout: "1" shows cards only when EnableCardStyle is set;
            // "0", blank, or any other value shows the list.
            string style = this.BillDetailProvider.EntrysDisplayStyle;
            if (!String.IsNullOrWhiteSpace(style))
            {
                switch (style)
                {
                    case "0":
                        LoadBillBodyListInPage();
                        break;
                    case "1":
                        if (this.BillDetailProvider.EnableCardStyle)
                            LoadBillBodyCardsInPage();
                        else
                            LoadBillBodyListInPage();
                        break;
                    default:
                        LoadBillBodyListInPage();
                        break;
                }
            }
            else
            {
                LoadBillBodyListInPage();
            }
            #endregion

            #region 显示单据状态
            // The status stamp step is an empty hook in this class.
            LoadBillStatusStmapInPage();
            #endregion

            #region 显示更多
            LoadShowMoreInPage();
            #endregion

            #region 附件列表
            LoadBillAttachmentListInPage();
            #endregion


            #region 审批流程
            LoadApprovalRouteInPage();
            #endregion

            #region 底边按钮
            // Must run before InitControlVisible, which reads the bottom-menu flag set here.
            LoadTabMenuInPage();
            #endregion

            #region 控件的显示
            // Visibility is set last so it reflects everything loaded above.
            InitControlVisible();
            #endregion
        }
        /// <summary>
        /// 底边按钮
        /// </summary>
        protected virtual void LoadTabMenuInPage()
        {
            // The flag is also read by OnMobilePageActive; overriding this without setting it
            // keeps the bottom menu hidden.
            BillDetailProvider.IsShowBottomMenu = true;
        }
        /// <summary>
        /// 单据编码
        /// </summary>
        protected virtual void SetBillNoInPage()
        {
            // The value is set on the control, then the control is pushed to the client.
            this.View.GetControl(@"FBillNo").SetValue(BillDetailProvider.BillNo);
            this.View.UpdateView(@"FBillNo");
        }

        /// <summary>
        /// 单据名称
        /// </summary>
        protected virtual void SetBillNameInPage()
        {
            // The form name, not the bill name, is shown as the page title.
            this.View.GetControl(@"FBillName").SetValue(BillDetailProvider.FormName);
            this.View.UpdateView(@"FBillName");
        }
        /// <summary>
        /// 审批流程
        /// </summary>
        protected virtual void LoadApprovalRouteInPage()
        {
            // The argument is the container key that receives the route.
            BillDetailProvider.LoadApprovalRouteInPage(@"FFLOWLAYOUTFLOW");
        }
        /// <summary>
        /// 附件列表
        /// </summary>
        protected virtual void LoadBillAttachmentListInPage()
        {
            // The argument is the container key that receives the attachments.
            BillDetailProvider.LoadBillAttachmentListInPage(@"FFLOWLAYOUTATTACHMENT");
        }
        /// <summary>
        /// 单据状态图
        /// </summary>
        protected virtual void LoadBillStatusStmapInPage()
        {
        }
        /// <summary>
        /// 单据体
        /// </summary>
        protected virtual void LoadBillBodyListInPage()
        {
            // The argument is the container key that receives the body rows.
            BillDetailProvider.LoadBillBodyListInPage(@"FFLOWLAYOUTBILLDETAILED");
        }
        /// <summary>
        /// 单据体(卡片样式)
        /// </summary>
        protected virtual void LoadBillBodyCardsInPage()
        {
            // Card layout uses a different container key than the list layout.
            BillDetailProvider.LoadBillBodyCardsInPage(@"FFLOWLAYOUTBILLCRADS");
        }
        /// <summary>
        /// 单据头
        /// </summary>
        protected virtual void LoadBillHeaderListInPage()
        {
            // The argument is the container key that receives the header rows.
            BillDetailProvider.LoadBillHeaderListInPage(@"FFLOWLAYOUTBILLHEAD");
        }
        /// <summary>
        /// 展开收起字段显示
        /// </summary>
        protected virtual void LoadShowMoreInPage()
        {
            // The argument is the container key that receives the expandable fields.
            BillDetailProvider.LoadShowMoreInPage(@"FFLOWLAYOUTBILLSHOWMORE");
        }
        protected virtual void LoadLanguage()
        {
            // Called at the end of LoadHtmlTemplate.
            BillDetailProvider.LoadLanguageInPage();
        }
        protected virtual void LoadHtmlTemplate()
        {
            // Template properties are bound to the control before the template is loaded, and
            // language texts come last.
            BillDetailProvider.ControlBindHtmlTemplateProp();
            BillDetailProvider.LoadHtmlTemplateInPage();
            LoadLanguage();
        }
        /// <summary>
        /// 显示单据模板配置项
        /// </summary>
        protected virtual void LoadBillTemplateSettingsInPage()
        {
            // The argument is the container key that receives the template settings.
            BillDetailProvider.LoadBillTemplateSettingsInPage(@"FTEMPLATELAYOUT");
        }
        #endregion
    }
}
