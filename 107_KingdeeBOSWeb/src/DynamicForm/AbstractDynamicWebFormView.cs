// Kingdee.BOS.Web (own logic, written from its callers in 071): the server-side view of a dynamic form page
// opened from the web/mobile client. It holds the page's open parameter, metadata, model and plug-ins and
// gathers the client actions (AddAction) that the page service sends back after each request.
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Cvp.Mk;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Web.Core;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Metadata.BarElement;
using Kingdee.BOS.Core.Msg;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Core.Objects.BillUserParameter;
using Kingdee.BOS.Core.Objects;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Newtonsoft.Json.Linq;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System;

namespace Kingdee.BOS.Web.DynamicForm
{
    /// <summary>
    /// Server-side state and behaviour of one open form page for the web or mobile client.
    /// Initialize builds the page in a fixed order: open parameter, metadata, client state, plug-in
    /// proxy, model, data binder, data, control locks and actions. Handlers such as ButtonClick,
    /// MainBarItemClick and LoadPostBackData route client requests to the plug-ins and the model.
    /// Anything meant for the client is queued as an action in FormState, which the page service
    /// collects through GetActions. Child pages opened with ShowForm, message boxes with callbacks
    /// and page closing all meet through two callback tables, keyed by page id or action id, and
    /// through the user's SessionManager, whose keys take the form pageId&amp;name.
    /// </summary>
    public abstract class AbstractDynamicWebFormView : IDynamicFormView, IDynamicFormViewService
    {
        public virtual ClientType ClientType { get; set; }
        /// <summary>
        /// UserParameterKey, Context and PageId all read through OpenParameter and are null until
        /// Initialize sets it.
        /// </summary>
        public virtual string UserParameterKey { get { return this.OpenParameter == null ? null : this.OpenParameter.FormId; } }
        public virtual BusinessInfo BusinessInfo { get; protected set; }
        public virtual BusinessInfo BillBusinessInfo { get; protected set; }
        public virtual LayoutInfo LayoutInfo { get; protected set; }
        /// <summary>The bill's layout (the page's own layout unless set otherwise).</summary>
        public virtual LayoutInfo BillLayoutInfo { get { return this.billLayoutInfo ?? this.LayoutInfo; } set { this.billLayoutInfo = value; } }
        private LayoutInfo billLayoutInfo;
        public virtual IDynamicFormModel Model { get; protected set; }
        public virtual BOSRuleContainer RuleContainer { get; protected set; }
        public virtual DynamicFormOpenParameter OpenParameter { get; protected set; }
        public virtual Context Context { get { return this.OpenParameter == null ? null : this.OpenParameter.Context; } }
        public virtual IDynamicFormView ParentFormView { get; set; }
        public virtual string PageId { get { return this.OpenParameter == null ? null : this.OpenParameter.PageId; } }
        public virtual string TraceId { get; set; }
        public virtual bool ShowAllCvpMkData { get; set; }
        /// <summary>
        /// With no provider, as before Initialize, this yields default(T); otherwise the provider's
        /// object is cast to T, and the cast throws if the provider returns some other type.
        /// </summary>
        public virtual T GetService<T>() { return this.provider == null ? default(T) : (T)this.provider.GetService(typeof(T)); }
        /// <summary>The view of an open page of the same user (this page when the id is its own).</summary>
        public virtual IDynamicFormView GetView(string pageId)
        {
            // Checked first, so asking for this page's own id never touches the session; when both
            // ids are null this also returns the page itself.
            if (pageId == this.PageId)
            {
                return this;
            }
            SessionManager sm = this.GetSessionManager();
            if (sm == null || string.IsNullOrEmpty(pageId))
            {
                return null;
            }
            foreach (KeyValuePair<string, object> kv in sm.GetAllObjct())
            {
                IDynamicFormView view = kv.Value as IDynamicFormView;
                // The "&" in the prefix keeps page "p1" from matching the keys of page "p10". The
                // first view found under the id is returned.
                if (view != null && kv.Key.StartsWith(pageId + "&", StringComparison.Ordinal))
                {
                    return view;
                }
            }
            return null;
        }
        public virtual Dictionary<string, object> Session { get { return this.session; } set { this.session = value; } }
        public virtual ConcurrentDictionary<string, object> ConcurrentSession { get { return this.concurrentSession; } set { this.concurrentSession = value; } }
        public virtual bool TryGetFormOperation(FormOperationEnum operationType, out IFormOperation operation) { throw new NotSupportedException(); }
        /// <summary>The operation of the form's metadata with this number, ready to run on this page (null when the form has none).</summary>
        public virtual IFormOperation GetFormOperation(string operationNumber)
        {
            // Needs BusinessInfo, which only Initialize sets. An unknown operation number yields
            // null, and a new operation is bound to this view before it is handed out.
            FormOperation fop = this.BusinessInfo.GetForm().GetOperation(operationNumber);
            IFormOperation op = fop == null ? null : fop.CreateOperationService();
            if (op != null)
            {
                op.Initialize(this);
            }
            return op;
        }
        public virtual IFormOperation GetFormOperation(FormOperationEnum operationType) { throw new NotSupportedException(); }
        public virtual bool InvokeFormOperation(string operationNumber)
        {
            IFormOperation op = this.GetFormOperation(operationNumber);
            // An operation the form lacks yields false, and nothing is executed.
            return op != null && this.InvokeFormOperation(op);
        }
        public virtual bool InvokeFormOperation(IFormOperation op)
        {
            return op.Execute();
        }
        public virtual bool InvokeFormOperation(FormOperationEnum operation) { throw new NotSupportedException(); }
        public virtual bool InvokeFormOperation4Wf(InvokeFormOperation4WfParam param, CallBackWfAfterOperation callbackwf) { throw new NotSupportedException(); }
        public virtual void SetFormTitle(LocaleValue titleValue) { }
        public virtual LocaleValue GetFormTitle() { throw new NotSupportedException(); }
        public virtual void SetInnerTitle(LocaleValue innerTitleValue) { }
        public virtual void Print() { }
        public virtual void Print(string formId, string layoutId, string[] pks) { }
        public virtual void LockBill() { }
        public virtual void LockField(string key, bool bEnabled)
        {
            // Passing false disables the control on the client; SetControlStatus uses this to lock
            // the controls of a page opened for viewing.
            this.FormState.SetEnabled(key, bEnabled);
        }
        public virtual IStyleManager StyleManager { get; set; }
        public virtual void Refresh() { }
        public virtual void RefreshByFilter() { }
        public virtual void SetEntityFocusRow(string entityKey, int row)
        {
            // The client receives the entry key and row index as one object under "key" and "row".
            JSONObject para = new JSONObject();
            para.Put("key", entityKey);
            para.Put("row", row);
            this.FormState.SetFocus(para);
        }
        public virtual void SetClientReturnData(object retValue) { }
        public virtual void SetClientDialogResult(MessageBoxResult messageBoxResult) { }
        /// <summary>Closes the page: the plug-ins may cancel; the client is told, the page leaves the session and
        /// the page that opened it gets its result.</summary>
        public virtual void Close()
        {
            // Plug-ins see BeforeClosed first; if any of them cancels, the page stays open and
            // none of the steps below run.
            BeforeClosedEventArgs e = new BeforeClosedEventArgs();
            if (this.EventsProxy != null)
            {
                this.EventsProxy.FireBeforeClosed(e);
            }
            if (e.Cancel)
            {
                return;
            }
            // Queues the Close action for the client, with the page id as its parameter.
            this.AddAction("Close", this.PageId);
            SessionManager sm = this.GetSessionManager();
            // The parent is ParentFormView when that is set, otherwise the page named by the open
            // parameter's ParentPageId. The parent != this check stops a page whose parent id
            // equals its own from feeding its own callback table.
            AbstractDynamicWebFormView parent = (this.ParentFormView ?? (this.OpenParameter == null ? null : this.GetView(this.OpenParameter.ParentPageId))) as AbstractDynamicWebFormView;
            if (parent != null && parent != this)
            {
                // Hands over what ReturnToParentWindow stored, which is null if it was never
                // called; the parent then runs and removes the ShowForm callback it registered
                // under this page id.
                parent.FormClosedCallBack(this.PageId, this.returnData);
            }
            if (sm != null && this.PageId != null)
            {
                foreach (KeyValuePair<string, object> kv in sm.GetAllObjct())
                {
                    if (kv.Key.StartsWith(this.PageId + "&", StringComparison.Ordinal))
                    {
                        // Each session entry of this page is removed by page id and name: the key
                        // "p1&x" becomes Remove("p1", "x"), with the name starting after the "&".
                        sm.Remove(this.PageId, kv.Key.Substring(this.PageId.Length + 1));
                    }
                }
            }
        }
        public virtual void FlexClose() { }
        public virtual void DemoLicControl(string strSubSystemId, string strFormId, Func<Context, string, long> getRecordsFunc = null) { }
        public virtual MenuControl GetMenu(string key) { throw new NotSupportedException(); }
        public virtual MenuControl GetMainMenu() { throw new NotSupportedException(); }
        public virtual BarItemControl GetMainBarItem(string barItemName) { throw new NotSupportedException(); }
        public virtual BarItemControl GetBarItem(string parentKey, string barItemName) { throw new NotSupportedException(); }
        public virtual T GetBarItem<T>(string parentKey, string barItemName) where T : BarItemControl { throw new NotSupportedException(); }
        public virtual IEntryState GetEntryState(string entryKey) { throw new NotSupportedException(); }
        public virtual Control GetControl(string key)
        {
            return this.GetControl<Control>(key);
        }
        /// <summary>The control model of the layout's control with this key, bound to the page's client state.</summary>
        public virtual T GetControl<T>(string key) where T : Control
        {
            // Only appearances that are a ControlAppearance count; a key with none, or a layout
            // that is not loaded, gives null.
            ControlAppearance app = this.LayoutInfo == null ? null : this.LayoutInfo.GetAppearance(key) as ControlAppearance;
            if (app == null)
            {
                return null;
            }
            // Each call creates a fresh T, which needs a public parameterless constructor, bound
            // to the shared FormState. Two calls for the same key therefore return distinct
            // objects acting on the same client state.
            T control = Activator.CreateInstance<T>();
            control.Initializtion(this.FormState, app, this.StyleManager);
            return control;
        }
        public virtual FieldEditor GetFieldEditor(string key, int row)
        {
            return this.GetFieldEditor<FieldEditor>(key, row);
        }
        public virtual T GetFieldEditor<T>(string key, int row) where T : FieldEditor
        {
            // Same pattern as GetControl<T>, with the row passed on so that the editor addresses
            // one entry row.
            FieldAppearance app = this.LayoutInfo == null ? null : this.LayoutInfo.GetFieldAppearance(key);
            if (app == null)
            {
                return null;
            }
            T editor = Activator.CreateInstance<T>();
            editor.Initializtion(this.FormState, app, this.StyleManager, row);
            return editor;
        }
        public virtual FieldEditor GetFieldEditor(FieldAppearance fieldAppearance, int row) { throw new NotSupportedException(); }
        public virtual JSONObject GetLookupConfig(FieldAppearance fieldAppearance) { throw new NotSupportedException(); }
        public virtual void UpdateView(string fieldKey, int row)
        {
            // When no data binder exists yet, or CreateDataBinder returned null, this and the
            // other UpdateView and UpdateViewState calls do nothing.
            if (this.DataBinder != null) this.DataBinder.UpdateView(fieldKey, row);
        }
        public virtual void UpdateView(string key)
        {
            if (this.DataBinder != null) this.DataBinder.UpdateView(key);
        }
        public virtual void UpdateView()
        {
            if (this.DataBinder != null) this.DataBinder.UpdateView();
        }
        public virtual void UpdateView(string key, int row, bool showMkData)
        {
            if (this.DataBinder != null) this.DataBinder.UpdateView(key, row, showMkData);
        }
        public virtual void ResetState(List<string> keys) { }
        public virtual void UpdateViewState()
        {
            if (this.DataBinder != null) this.DataBinder.UpdateViewState();
        }
        public virtual void ShowStatusBarInfo(string sInfo) { }
        public virtual void ShowMessage(string msg, MessageBoxType msgType = MessageBoxType.Notice)
        {
            this.ShowMessage(msg, MessageBoxOptions.OK, null, "", msgType);
        }
        public virtual void ShowMessage(Queue<MsgInnerInfo> qLinkButtionMsgInfo, string msg, MessageBoxType msgType = MessageBoxType.Notice) { }
        /// <summary>A message box on the client; the answer (MessageBoxResult) comes back through AfterConfirm.</summary>
        public virtual void ShowMessage(string msg, MessageBoxOptions options, Action<MessageBoxResult> action, string title = "", MessageBoxType msgType = MessageBoxType.Notice)
        {
            JSONObject para = new JSONObject();
            para.Put("msg", msg);
            para.Put("title", title);
            para.Put("options", (int)options);
            para.Put("type", (int)msgType);
            // The callback is stored under a new action id. The client's answer goes through
            // Convert.ToInt32 before the enum cast, so a numeric string and a number both work,
            // and a null answer becomes 0.
            this.AddAction("ShowMessage", para, action == null ? (Action<object>)null : r => action((MessageBoxResult)Convert.ToInt32(r)));
        }
        public virtual void ShowMessage(Queue<MsgInnerInfo> qLinkButtionMsgInfo, string msg, MessageBoxOptions options, Action<MessageBoxResult> action, string title = "", MessageBoxType msgType = MessageBoxType.Notice) { }
        public virtual void ShowMessage(string msg, MessageBoxOptions options, string title = "", MessageBoxType msgType = MessageBoxType.Notice)
        {
            this.ShowMessage(msg, options, null, title, msgType);
        }
        public virtual void ShowMessage(Queue<MsgInnerInfo> qLinkButtionMsgInfo, string msg, MessageBoxOptions options, string title = "", MessageBoxType msgType = MessageBoxType.Notice) { }
        public virtual void ShowErrMessage(string msg, string title = "", MessageBoxType msgType = MessageBoxType.Notice)
        {
            this.ShowErrMessage(msg, null, title, msgType);
        }
        public virtual void ShowErrMessage(Queue<MsgInnerInfo> qLinkButtionMsgInfo, string msg, string title = "", MessageBoxType msgType = MessageBoxType.Notice) { }
        public virtual void ShowErrMessage(string msg, Action<MessageBoxResult> action, string title = "", MessageBoxType msgType = MessageBoxType.Notice)
        {
            JSONObject para = new JSONObject();
            para.Put("msg", msg);
            para.Put("title", title);
            para.Put("type", (int)msgType);
            // Unlike ShowMessage, no "options" entry is sent.
            this.AddAction("ShowErrMessage", para, action == null ? (Action<object>)null : r => action((MessageBoxResult)Convert.ToInt32(r)));
        }
        public virtual void ShowWarnningMessage(string msg, string title = "", MessageBoxOptions options = MessageBoxOptions.OK, Action<MessageBoxResult> action = null, MessageBoxType msgType = MessageBoxType.Advise)
        {
            // A warning is a message box of type Advise by default, with the same callback
            // handling as ShowMessage.
            this.ShowMessage(msg, options, action, title, msgType);
        }
        public virtual void ShowWarnningMessage(Queue<MsgInnerInfo> qLinkButtionMsgInfo, string msg, string title = "", MessageBoxOptions options = MessageBoxOptions.OK, Action<MessageBoxResult> action = null, MessageBoxType msgType = MessageBoxType.Advise) { }
        public virtual void ShowNotificationMessage(string msg, string title = "", MessageBoxType msgType = MessageBoxType.Notice)
        {
            JSONObject para = new JSONObject();
            para.Put("msg", msg);
            para.Put("title", title);
            para.Put("type", (int)msgType);
            // Registers no callback, because the notification expects no answer.
            this.AddAction("ShowNotificationMessage", para);
        }
        public virtual void ShowNotificationMessage(Queue<MsgInnerInfo> qLinkButtionMsgInfo, string msg, string title = "", MessageBoxType msgType = MessageBoxType.Notice) { }
        public virtual void PopupWindow(string url, string popupMode, string name, string title, int w, int h) { }
        public virtual void ShowForm(DynamicFormShowParameter param)
        {
            this.ShowForm(param, null);
        }
        /// <summary>Opens a form from this page: licence check, the child page's open parameter kept in the
        /// session (with the form's plug-ins), the client told to show it; the callback runs when it closes.</summary>
        public virtual void ShowForm(DynamicFormShowParameter param, Action<FormResult> action)
        {
            // Fills the caller's param in place: a missing PageId gets a new GUID and a missing
            // ParentPageId points to this page, so the caller can read the child's id afterwards.
            if (string.IsNullOrEmpty(param.PageId))
            {
                param.PageId = Guid.NewGuid().ToString();
            }
            if (string.IsNullOrEmpty(param.ParentPageId))
            {
                param.ParentPageId = this.PageId;
            }
            // Runs before anything is stored, so an override that throws stops the open with no
            // session entry or callback left behind.
            this.LicControl(this, param);
            // Metadata comes from the cache; when it is null, the open parameter carries no
            // metadata and no plug-ins.
            FormMetadata meta = FormMetaDataCache.GetCachedFormMetaData(this.Context, param.FormId);
            DynamicFormOpenParameter openParam = new DynamicFormOpenParameter(param.FormId, param.LayoutId);
            openParam.Context = this.Context;
            openParam.PageId = param.PageId;
            openParam.ParentPageId = param.ParentPageId;
            Kingdee.BOS.Core.Bill.BillShowParameter billParam = param as Kingdee.BOS.Core.Bill.BillShowParameter;
            if (billParam != null)
            {
                // Only a bill show parameter carries an operation status; other forms keep the
                // open parameter's default.
                openParam.Status = billParam.Status;
            }
            openParam.FormMetaData = meta;
            foreach (KeyValuePair<string, object> kv in param.CustomComplexParams)
            {
                openParam.SetCustomParameter(kv.Key, kv.Value);
            }
            foreach (KeyValuePair<string, string> kv in param.CustomParams)
            {
                openParam.SetCustomParameter(kv.Key, kv.Value);
            }
            if (meta != null)
            {
                // Plug-ins are created fresh for each opened page and travel in the open
                // parameter, where the child page's InitEventProxy looks them up.
                openParam.SetCustomParameter(FormConst.PlugIns, meta.BusinessInfo.GetForm().CreateFormPlugIns());
            }
            SessionManager sm = this.GetSessionManager();
            if (sm != null)
            {
                // The child's open parameter is stored under its page id; with no session manager,
                // nothing is stored.
                sm.Put(param.PageId, FormConst.OPEN_PARAM, openParam);
            }
            if (action != null)
            {
                // A second ShowForm with the same page id replaces the earlier callback;
                // FormClosedCallBack later runs it and removes it.
                this.showFormCallbacks[param.PageId] = action;
            }
            this.AddChilden(param.PageId);
            JSONObject para = new JSONObject();
            para.Put("formId", param.FormId);
            para.Put("pageId", param.PageId);
            para.Put("parentPageId", param.ParentPageId);
            para.Put("layoutId", param.LayoutId);
            // OpenStyle must be set, since its ShowType is read and sent as an int along with the
            // ids and the caption.
            para.Put("showType", (int)param.OpenStyle.ShowType);
            para.Put("caption", param.Caption);
            this.AddAction("ShowForm", para);
        }
        public virtual void ShowOperateResult(OperateResultCollection operateResults, string formId = "BOS_BatchTips") { }
        public virtual void ShowOperateResult(OperateResultCollection operateResults, Action<FormResult> action, string formId = "BOS_BatchTips") { }
        public virtual void ShowK3Displayer(K3DisplayerModel displayer, Action<FormResult> action = null, string formId = "BOS_K3Displayer") { }
        public virtual void ShowK3Displayer(string title, System.Collections.IEnumerable message, Action<FormResult> action = null, string formTitle = "", string formId = "BOS_K3Displayer") { }
        public virtual void ShowUpload(string entryKey, string fileType, string tplUrl, Action<MessageBoxResult, string, string> action) { }
        public virtual string GetTmpfilePath(string path) { throw new NotSupportedException(); }
        public virtual void ReturnToParentWindow(object param)
        {
            this.ReturnToParentWindow(new FormResult(param));
        }
        /// <summary>Keeps the page's result for the page that opened it (handed over when this page closes).</summary>
        public virtual void ReturnToParentWindow(FormResult formResult)
        {
            // Only stored: a later call overwrites it, and Close passes the last value to the
            // parent.
            this.returnData = formResult;
        }
        public virtual void SendDynamicFormAction(IDynamicFormView view) { }
        public virtual void InvokeFieldUpdateService(string key, int row) { }
        public virtual void SendAynDynamicFormAction(IDynamicFormView view) { }
        public virtual void BroadcastToOnlineUser(JObject data, List<long> users) { }
        public virtual void AddAction(string actionName, object param) { this.AddAction(actionName, param, null); }
        public virtual void AddAction(string actionName, object param, Action<object> callback)
        {
            // A callback gets a new GUID id that travels with the action, and AfterActionCallback
            // later finds the callback by that id. Without a callback, the id stays null.
            string id = null;
            if (callback != null)
            {
                id = Guid.NewGuid().ToString();
                this.actionCallbacks[id] = callback;
            }
            this.FormState.AddAction(actionName, param, id);
        }
        public virtual void RegisterPlugIn(AbstractDynamicFormPlugIn plugIn) { this.EventsProxy.RegisterPlugIn(plugIn); }
        public virtual void RemovePlugIn(AbstractDynamicFormPlugIn plugIn) { this.EventsProxy.RemovePlugIn(plugIn); }
        public virtual List<string> GetChildenPageIds() { return this.childPageIds; }
        /// <summary>
        /// Each child id is kept once, however often it is added.
        /// </summary>
        public virtual void AddChilden(string pageId) { if (!this.childPageIds.Contains(pageId)) this.childPageIds.Add(pageId); }
        public virtual DynamicObjectCollection LoadWaterMarkSetting() { throw new NotSupportedException(); }
        public virtual object GetMkValue(object inputData, string fieldKey, CvpMkShowType cvpMtShowType = CvpMkShowType.IsMkForm) { throw new NotSupportedException(); }
        public virtual void AddLongTaskWatcher(LongTaskWatcher watcher) { }
        public virtual void ReleaseLongTaskWatcher(string watcherId) { }
        public virtual void UpdateLongTaskWatcher(string watcherId, JSONObject updateObj) { }
        /// <summary>Opens the page: metadata, plug-ins, model, data binder, model data, control state.</summary>
        public virtual void Initialize(DynamicFormOpenParameter param, IResourceServiceProvider provider)
        {
            // Order matters: OpenParameter must come first because Context and PageId read it, and
            // provider must be set before InitEventProxy and InitModel look services up in it.
            this.OpenParameter = param;
            this.provider = provider;
            this.TraceId = param.TraceId;
            this.SetBusinessInfo(param);
            // The client state gets the metadata before any plug-in or model code can add actions
            // or control properties.
            this.FormState.SetContext(this.BusinessInfo, this.LayoutInfo);
            this.InitEventProxy();
            // Plug-ins are registered before OnInitialize fires and before the model exists, so
            // they cannot reach the model's data at that point.
            this.EventsProxy.FireOnInitialize(new InitializeEventArgs(param));
            this.InitModel();
            this.DataBinder = this.CreateDataBinder();
            if (this.DataBinder != null)
            {
                // The binder receives the model as IDynamicFormState; a model that does not
                // implement that interface passes null.
                this.DataBinder.Initialize(this.Model as IDynamicFormState, this);
            }
            // Data is bound before controls are locked and before SetActions, so those steps see a
            // filled page.
            this.CreateModelData();
            this.SetControlState();
            this.SetActions();
        }

        /// <summary>The page's metadata: business info and the layout named by the open parameter.</summary>
        protected virtual void SetBusinessInfo(DynamicFormOpenParameter param)
        {
            FormMetadata fm = param.FormMetaData;
            this.BusinessInfo = fm.BusinessInfo;
            this.BillBusinessInfo = fm.BusinessInfo;
            // An empty LayoutId, or one the lookup does not resolve, falls back to the form's
            // default layout. BillBusinessInfo starts out equal to BusinessInfo.
            this.LayoutInfo = (string.IsNullOrEmpty(param.LayoutId) ? null : fm.GetLayoutInfobyID(param.LayoutId)) ?? fm.GetLayoutInfo();
        }

        /// <summary>The view plug-in proxy: the provider's one, or a plain one, with the form's plug-ins.</summary>
        protected virtual void InitEventProxy()
        {
            // A proxy registered with the provider is used when present, otherwise a plain one;
            // either way it is initialised with this view.
            DynamicFormViewPlugInProxy proxy = this.provider == null ? null : this.provider.GetService(typeof(DynamicFormViewPlugInProxy)) as DynamicFormViewPlugInProxy;
            this.EventsProxy = proxy ?? new DynamicFormViewPlugInProxy();
            this.EventsProxy.Initialize(this.Context, this);
            // Plug-ins are read from the open parameter, where ShowForm and GetBillView put them;
            // a value of any other type is ignored by the as-cast.
            List<AbstractDynamicFormPlugIn> plugIns = this.OpenParameter.GetCustomParameter(FormConst.PlugIns) as List<AbstractDynamicFormPlugIn>;
            if (plugIns != null)
            {
                this.EventsProxy.RegisterPlugIns(plugIns);
            }
        }

        /// <summary>The model the provider serves for the page, set to the page's context and metadata.</summary>
        protected virtual void InitModel()
        {
            // A model that is already set, for instance by a derived class, is kept; only a
            // missing one is taken from the provider.
            if (this.Model == null && this.provider != null)
            {
                this.Model = this.provider.GetService(typeof(IDynamicFormModelService)) as IDynamicFormModel;
            }
            IDynamicFormModelService modelService = this.Model as IDynamicFormModelService;
            if (modelService != null)
            {
                // Context and business info are set before the bill business info. Models that do
                // not implement IDynamicFormModelService get neither.
                modelService.SetContext(this.Context, this.BusinessInfo, this.provider);
                modelService.SetBillBusinessInfo(this.BillBusinessInfo);
            }
        }

        protected virtual IDynamicFormDataBinder CreateDataBinder()
        {
            return new DataBinder();
        }

        /// <summary>Fills the page's data and binds it to the controls.</summary>
        protected virtual void CreateModelData()
        {
            if (this.DataBinder != null)
            {
                this.DataBinder.BindInitiData();
            }
        }

        protected virtual void SetControlState()
        {
            if (this.LayoutInfo == null)
            {
                return;
            }
            foreach (Appearance app in this.LayoutInfo.Appearances)
            {
                ControlAppearance ctl = app as ControlAppearance;
                if (ctl != null)
                {
                    this.SetControlStatus(ctl);
                }
            }
        }

        /// <summary>Locks a control when the page's status locks it.</summary>
        protected virtual void SetControlStatus(ControlAppearance ctl)
        {
            // Applies only when there is an open parameter. IsControlLocked decides, and the base
            // version locks every control when the status is VIEW; derived views change the rule
            // by overriding IsControlLocked.
            if (this.OpenParameter != null && this.IsControlLocked(ctl, this.OpenParameter.Status))
            {
                this.LockField(ctl.Key, false);
            }
        }

        protected virtual bool IsControlLocked(ControlAppearance ctl, OperationStatus opStatus)
        {
            return opStatus == OperationStatus.VIEW;
        }

        /// <summary>The actions sent with the opened page; none beyond those already added.</summary>
        protected virtual void SetActions()
        {
        }

        /// <summary>A value posted by the client goes to the model.</summary>
        protected virtual void DoPostBack(string key, int row, object value)
        {
            // Values posted to a model that is not an IDynamicFormModelService are dropped.
            IDynamicFormModelService modelService = this.Model as IDynamicFormModelService;
            if (modelService != null)
            {
                modelService.PostBack(key, value, row);
            }
        }

        protected virtual int GetEntryRowCount(string entryKey)
        {
            // 0 when there is no model.
            return this.Model == null ? 0 : this.Model.GetEntryRowCount(entryKey);
        }

        /// <summary>Licence check before a form is shown from this page: the licence engine refuses what it does not allow.</summary>
        protected virtual void LicControl(IDynamicFormView mainView, DynamicFormShowParameter param)
        {
        }

        protected virtual void ShowFlexForm(DynamicFormShowParameter para, RelatedFlexGroupField field, int row, List<DynamicObject> objList, Action<FormResult> action)
        {
            this.ShowForm(para, action);
        }

        protected virtual void AfterDoLookUpBuildParam(string key, int row, DynamicFormShowParameter param, ILookUpField lookUpField = null)
        {
        }

        protected virtual void AfterDoLookUpAfterShow(string key, int row, FormResult result)
        {
        }

        public virtual void Initialize(DynamicFormOpenParameter param, IResourceServiceProvider provider, SessionManager sessionManager)
        {
            // The session manager is set before initialisation, so lookups made during Initialize
            // already use it instead of the user's CommonSession.
            this.SessionManager = sessionManager;
            this.Initialize(param, provider);
        }
        /// <summary>The client's changed values ({fieldKey: {"value"/"row"}} items) sent with a request go to the model first.</summary>
        public virtual void LoadPostBackData(JSONArray postDatas)
        {
            if (postDatas == null)
            {
                return;
            }
            foreach (object item in postDatas)
            {
                JSONObject data = item as JSONObject;
                if (data == null)
                {
                    continue;
                }
                foreach (KeyValuePair<string, object> kv in data)
                {
                    JSONObject v = kv.Value as JSONObject;
                    // Accepts only object values that hold "value", and only for keys that are
                    // fields of the form. The item {"F1": {"value": 5, "row": 2}} posts 5 to F1 on
                    // row 2; without "row" the row is 0; unknown keys and other item shapes are
                    // skipped.
                    if (v != null && v.ContainsKey("value") && this.BusinessInfo.GetField(kv.Key) != null)
                    {
                        this.DoPostBack(kv.Key, v.ContainsKey("row") ? Convert.ToInt32(v["row"]) : 0, v["value"]);
                    }
                }
            }
        }
        public virtual JSONArray GetActions()
        {
            return this.FormState.GetActions();
        }
        public virtual void TimerElapsed() { }
        public virtual void ToolBarItemClick(string barName, string itemKey) { }
        public virtual void ButtonClick(string key, string menuKey)
        {
            ButtonClickEventArgs e = new ButtonClickEventArgs(key, menuKey);
            // Plug-ins handle the click; the base view adds nothing of its own.
            this.EventsProxy.FireButtonClick(e);
        }
        public virtual void ChangeHTmlTheme(string key, string themeType) { }
        public virtual void EntryButtonCellClick(string entryKey, string columnKey, int row) { }
        public virtual void EntryButtonCellClickExt(string entryKey, string columnKey, int row, JSONObject extparam) { }
        public virtual void F1Click(string key) { }
        public virtual void FluidDashBoardChanged(string key, JSONArray fluidSetChangedData, JSONArray postDatas) { }
        public virtual void ProcessBillValidateResult(JSONArray validateResultData, JSONArray postDatas) { }
        public virtual void ChangeFormInputMode(string key) { }
        public virtual void F7ButtonClick(string key, string value, int row) { }
        public virtual void CombinedF7ButtonClick(string combinedFieldKey, string baseKey, string value, int row) { }
        public virtual void FilterGridF7ButtonClick(string controlkey, string key, string value, int row) { }
        public virtual void FilterSchemeChanged(string key, string newSchemeId) { }
        public virtual void LanguageChanged() { }
        public virtual void MainBarItemClick(string barItemKey)
        {
            BarItemClickEventArgs e = new BarItemClickEventArgs(barItemKey, "", barItemKey);
            this.EventsProxy.FireBarItemClick(e);
            // A plug-in that cancels BarItemClick suppresses AfterBarItemClick. The parent key is
            // empty for the main bar.
            if (!e.Cancel)
            {
                this.EventsProxy.FireAfterBarItemClick(new AfterBarItemClickEventArgs(barItemKey, "", barItemKey));
            }
        }
        public virtual void ContextMenuClick(string itemKey, JSONArray postDatas) { }
        public virtual void EntryBarItemClick(string entryKey, string barItemKey)
        {
            // Passes no bar data manager, so BarItemClick finds no item and only the plug-in
            // events fire; actionType is 1.
            this.BarItemClick(entryKey, barItemKey, null, 1);
        }
        public virtual void TreeNodeClick(string key, string selectNodeId) { }
        public virtual void TreeNodeDoubleClick(string key, string selectNodeId) { }
        public virtual void ListViewClick(string key, string selectItemId) { }
        public virtual void ListViewAddFavorClick(string key, string selectItemId) { }
        public virtual void ListViewClearClick(string key, string selectItemId) { }
        public virtual void QueryProgressValue(string key, int currentValue) { }
        /// <summary>A page opened from this one (id) has closed: its result goes to the ShowForm callback.</summary>
        public virtual void FormClosedCallBack(string id, bool isSyncCall)
        {
            // Delivers no result: the callback receives an empty FormResult.
            this.FormClosedCallBack(id, (FormResult)null);
        }

        protected virtual void FormClosedCallBack(string id, FormResult result)
        {
            Action<FormResult> action;
            // TryRemove makes each callback run at most once; an unknown or null id does nothing.
            if (id != null && this.showFormCallbacks.TryRemove(id, out action))
            {
                action(result ?? new FormResult(null));
            }
        }
        public virtual void AfterConfirm(string id, int returnOption)
        {
            // The client's int answer becomes the object passed to the callback that ShowMessage
            // registered.
            this.AfterActionCallback(id, returnOption);
        }
        public virtual void AfterActionCallback(string id, object result)
        {
            Action<object> callback;
            // The same run-once rule as for the form callbacks applies here.
            if (id != null && this.actionCallbacks.TryRemove(id, out callback))
            {
                callback(result);
            }
        }
        public virtual void AfterShowCustomerPage(string senderId) { }
        public virtual void AfterShowUpload(string id, int returnOption, string entryKey, string uploadFile) { }
        public virtual void TreeDragDrop(string sourceKey, string targetKey, string curParentId, string ids) { }
        public virtual void EntityRowClick(string entryKey, int row) { }
        public virtual void EntryCellFocued(string entryKey, string filedKey, int oldRow, int newRow, string oldfiledKey) { }
        public virtual void FieldEditorFocued(string newFiledKey, string oldfiledKey, int newRow, int oldRow) { }
        public virtual void EntryRowDoubleClick(string entryKey, int row, string fieldKey = "") { }
        public virtual void EntrySwitchPage(string entryKey, string cmd) { }
        public virtual void EntryGotoPage(string entryKey, int pageIndex) { }
        public virtual void EntrySetPageSize(string entryKey, int pageRows) { }
        public virtual void TabItemSelectedChange(string key, int tabIndex, string tabkey, int preTabIndex) { }
        public virtual void RowExpanding(string entryKey, int row) { }
        public virtual void HeaderCellClick(string entryKey, string key, int row) { }
        public virtual void NaviOperAction(string actionKey, string key, int index, string selectItemId, JSONObject data) { }
        public virtual void FieldLabelClick(string key, int row, object value) { }
        public virtual void CustomEvents(string key, string eventName, string eventArgs) { }
        public virtual void DoKDMessageConcentratorData(string doArgs) { }
        public virtual void AfterPrintEvents(string key, string eventName, string eventArgs) { }
        public virtual void MsgInnerControlEvent(string key, string eventName, JSONObject para) { }
        public virtual void LoadData()
        {
            // Loads nothing itself; it refreshes every view element from the model through the
            // data binder.
            this.UpdateView();
        }
        public virtual void FlexTriggerClick(string key, string value, int row) { }
        public virtual JSONObject GetLookupList(string key, string value, int row) { throw new NotSupportedException(); }
        public virtual JSONObject GetLookupList2More(string key, string value, int row, int start, int limit) { throw new NotSupportedException(); }
        public virtual JSONObject GetFilterLookupList(string filterKey, string key, string value, int row) { throw new NotSupportedException(); }
        public virtual JSONObject GetFilterLookupList2More(string filterKey, string key, string value, int row, int start, int limit) { throw new NotSupportedException(); }
        public virtual JSONObject GetFilterLookupList2MoreV2(string filterKey, string key, string value, int row, int start, int limit, JSONArray postDatas) { throw new NotSupportedException(); }
        public virtual JSONObject GetEntryData(string key, int start, int limit, string groupRows) { throw new NotSupportedException(); }
        public virtual JSONObject GetEntryPrintData(string key, int start, int limit, string operation) { throw new NotSupportedException(); }
        public virtual List<TreeNode> GetTreeViewData(string key, string parentNodeId) { throw new NotSupportedException(); }
        /// <summary>A value the client changed: it goes to the model, and the view shows the model's value.</summary>
        public virtual void UpdateValue(string key, int row, object value)
        {
            // The model takes the value first, and then only that cell is refreshed, so the client
            // sees the model's result, which may differ from what was posted.
            this.DoPostBack(key, row, value);
            this.UpdateView(key, row);
        }
        public virtual string GetFileServerUrl() { throw new NotSupportedException(); }
        public virtual void SetItemValueByID(string key, object id, int row) { }
        public virtual void SetItemValueByIDFromClient(string key, object id, int row) { }
        public virtual void SetItemValueByIDFromClientIsText(string key, object id, int row) { }
        public virtual void SetItemValueByNumber(string key, string number, int row) { }
        public virtual void SetItemValueByField(string key, string fieldValue, int row) { }
        public virtual void BatchSetItemValueByNumber(string key, string strNumbers, int row) { }
        public virtual void EntityBlockPasting(string startKey, int startRow, string blockValue) { }
        public virtual void EntityBlockPastingAutoAssign(string startKey, int startRow, string blockValue) { }
        public virtual JSONObject GetCustomFormMetaData(string callBackId, string layoutId, string parentPageId) { throw new NotSupportedException(); }
        public virtual void SaveFormParameter(string setting) { }
        public virtual void SaveFormParaSetting(FormParaSetting setting) { }
        public virtual void MicroBlogButtonClick(string key, int row) { }
        public virtual void GroupSearchMenuPanelAction(JSONObject para) { }
        public virtual void ProductsPanelAction(JSONObject para) { }
        public virtual void PortDataReceived(string key, JSONObject para) { }
        public virtual void H5RequestInternetHttp(string key, JSONObject data) { }
        public virtual void ExportNotePrint(PrintExportInfo pExInfo) { }
        public virtual void ExportNotePrintWithOption(PrintExportInfo pExInfo, ConcurrentDictionary<string, object> option) { }
        public virtual string GetExcelExportFile(LoginExcelPrintParam excelPrintParam) { throw new NotSupportedException(); }
        public virtual string ProcessViewPageId { get; set; }
        public virtual void SetViewCloseHandler(Action act) { }
        public virtual void ClearViewCloseHandler() { }
        public virtual void ShowCVPFieldData(string fieldKey, int row) { }
        public virtual void ShowCVPAllFieldData(bool isMk) { }
        public virtual bool IsNeedMk(string fieldKey, CvpMkShowType showType = CvpMkShowType.IsMkForm) { throw new NotSupportedException(); }
        public virtual CvpMkSchemeInfo GetFieldMkScheme(string fieldKey) { throw new NotSupportedException(); }
        public virtual void LoadTipsContent() { }
        public virtual bool IsBarItemButtonBusy(string barItemButtonKey) { throw new NotSupportedException(); }
        public virtual void Dispose()
        {
            // Releases only the data binder; callbacks and session entries are left to Close.
            if (this.DataBinder != null)
            {
                this.DataBinder.Release();
            }
        }

        /// <summary>
        /// Given by Initialize and used by GetService, the plug-in proxy and the model.
        /// </summary>
        protected IResourceServiceProvider provider;

        private Dictionary<string, object> session = new Dictionary<string, object>();

        private ConcurrentDictionary<string, object> concurrentSession = new ConcurrentDictionary<string, object>();

        /// <summary>
        /// Created together with the view, so it exists before Initialize, which only hands it the
        /// metadata.
        /// </summary>
        private IDynamicFormState formState = new DynamicFormState();

        /// <summary>The client state of the page: control properties and the actions waiting for the client.</summary>
        protected IDynamicFormState FormState { get { return this.formState; } set { this.formState = value; } }

        /// <summary>
        /// Runs the click actions of bar items in BarItemClick.
        /// </summary>
        protected BusinessServiceCaller _businessServiceCaller = new BusinessServiceCaller();

        /// <summary>Set while a flexible-field form opened from the page is open.</summary>
        public bool IsFlexBusy { get; set; }

        /// <summary>A bar item of an entry (or of the main bar) clicked: the plug-ins are told, then the item's click actions run for the entry's focus row.</summary>
        protected virtual void BarItemClick(string parentKey, string barItemKey, BarDataManager barDataManager, int actionType)
        {
            BarItemClickEventArgs e = new BarItemClickEventArgs(barItemKey, parentKey, barItemKey);
            // Plug-ins see the entry bar click first and may cancel the whole click, including the
            // After event.
            this.EventsProxy.FireEntryBarItemClick(e);
            if (e.Cancel)
            {
                return;
            }
            BarItem item = barDataManager == null ? null : barDataManager.GetBarItem(barItemKey);
            if (item != null)
            {
                // Click actions run against the entry's focus row as FormState reports it. When no
                // item matches, this is skipped, but the After event still fires.
                this._businessServiceCaller.InvokeFormBusiness(this, item, item.ClickActions, actionType, parentKey, this.FormState.GetFocusRowIndex(parentKey));
            }
            this.EventsProxy.FireAfterEntryBarItemClick(new AfterBarItemClickEventArgs(barItemKey, parentKey, barItemKey));
        }

        /// <summary>A bill view of the form (its first layout, view status), opened in the user's context; e.g. for printing.</summary>
        protected virtual IDynamicFormView GetBillView(Context ctx, FormMetadata meta)
        {
            // The view gets a fresh page id, VIEW status and the default layout, since no layout
            // id is given. It is not registered with any session manager, so its GetSessionManager
            // falls back to the user's CommonSession.
            BillOpenParameter param = new BillOpenParameter(meta.Id, null);
            param.Context = ctx;
            param.FormMetaData = meta;
            param.Status = OperationStatus.VIEW;
            param.PageId = Guid.NewGuid().ToString();
            param.SetCustomParameter(FormConst.PlugIns, meta.BusinessInfo.GetForm().CreateFormPlugIns());
            Kingdee.BOS.Web.Bill.BillView view = new Kingdee.BOS.Web.Bill.BillView();
            // The provider is the one the form's GetForgaldeRoProvider returns. The new view
            // initialises fully before it is returned, so its controls are already locked for
            // viewing.
            view.Initialize(param, meta.BusinessInfo.GetForm().GetForgaldeRoProvider());
            return view;
        }

        protected virtual bool IsExistPlugIn(List<AbstractDynamicFormPlugIn> plugIns)
        {
            return plugIns.Exists(p => p is FlexFormPlugIn);
        }

        /// <summary>Adds the plug-in of a flexible-field form (it hands the edited data back on closing).</summary>
        protected virtual void InitFlexPlugIn(List<AbstractDynamicFormPlugIn> plugIns)
        {
            // Adds without checking, so calling this twice gives two plug-ins; IsExistPlugIn tells
            // whether one is already there.
            plugIns.Add(new FlexFormPlugIn());
        }

        /// <summary>
        /// Callbacks waiting for a client answer, keyed by action id; each entry leaves when it is
        /// answered.
        /// </summary>
        private readonly ConcurrentDictionary<string, Action<object>> actionCallbacks = new ConcurrentDictionary<string, Action<object>>();

        /// <summary>
        /// A plain list of child page ids, unlike the concurrent callback tables.
        /// </summary>
        private readonly List<string> childPageIds = new List<string>();

        /// <summary>
        /// ShowForm callbacks keyed by child page id, each removed when that child closes.
        /// </summary>
        private readonly ConcurrentDictionary<string, Action<FormResult>> showFormCallbacks = new ConcurrentDictionary<string, Action<FormResult>>();

        /// <summary>
        /// Null until ReturnToParentWindow sets it; passed to the parent on Close.
        /// </summary>
        private FormResult returnData;

        /// <summary>The page objects of the user: the view's own, else the user's session's.</summary>
        protected SessionManager GetSessionManager()
        {
            // The session manager given at initialisation wins. Otherwise this uses the one of the
            // user's current CommonSession, found by the context's user token, and returns null
            // when there is no context.
            if (this.SessionManager != null)
            {
                return this.SessionManager;
            }
            CommonSession cs = this.Context == null ? null : CommonSession.GetCurrent(this.Context.UserToken);
            return cs == null ? null : cs.SessionManager;
        }

        protected DynamicFormViewPlugInProxy EventsProxy { get; set; }

        protected IDynamicFormDataBinder DataBinder { get; set; }

        /// <summary>The objects of the user's open pages.</summary>
        public SessionManager SessionManager { get; protected set; }
    }

    /// <summary>
    /// A concrete page view that inherits all of its behaviour unchanged.
    /// </summary>
    public class DynamicWebFormView : AbstractDynamicWebFormView
    {
    }
}
