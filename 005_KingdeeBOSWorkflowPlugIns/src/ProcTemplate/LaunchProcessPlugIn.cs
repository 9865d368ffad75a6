/*
 * Embeds a business bill in a floating container so that a workflow template can be launched from
 * it, and routes toolbar clicks either to workflow actions or to the embedded bill. On initialize
 * it reads the form id, template id, primary key, bill type and organization from the open
 * parameters. After binding, it shows the bill in a child view under a fixed page id, adds the
 * template's extra menu items, and enables or disables the submit, draft and save buttons. Submit,
 * draft and save clicks are deferred through a custom client request and come back through
 * CustomEvents, which runs the matching operation on the child view. Every other bar item is
 * forwarded to the child view's own toolbar, and changes made on the child view reach the client
 * only through SendDynamicFormAction.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Workflow.Models.Template.Config;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using System;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core.Metadata.BarElement;
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.Workflow.PlugIns.ProcTemplate
{
    /// <summary>
    /// 流程模板-从单据发起,发起页面插件
    /// </summary>
    public class LaunchProcessPlugIn : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 显示容器的控件key
        /// </summary>
        private const string BillCONTAINER_KEY = "FBillContainer";
        #region 草稿保存使用的对象标识
        /// <summary>
        /// Form key of the draft metadata that Save(int) loads; the four keys after it are property
        /// names on that form's dynamic object type.
        /// </summary>
        private const string DRAFFROM_KEY = "wf_Draft";
        private const string DRAFT_TEMPLATE_KEY = "Template_Id";
        private const string DRAFT_FUSERID_KEY = "UserId_Id";
        private const string DRAFT_FORGID_KEY = "OrgId_Id";
        private const string DRAFT_FCREATEDTIME_KEY = "CreatedTime";
        #endregion
        #region 工具栏上提交、保存菜单标识
        private const string TOOLBAR_KEY = "ToolBar";
        private const string WF_SUBMIT_ITEM_KEY = "tbWF_Submit";
        private const string WF_DRAFT_ITEM_KEY = "tbWF_Draft";
        private const string WF_SAVE_ITEM_KEY = "tbWF_Save";
        /// <summary>
        /// Prefix of the workflow menu items; BillOperationDeal ignores any key that starts with
        /// it, so these keys never reach the child bill.
        /// </summary>
        private const string WF_ITEM_PREFIXSTR = "tbWF_";
        #endregion

        private string _templateId = "";
        private string _formId = "";
        private object _pkValue;
        /// <summary>
        /// Page id of the child bill view, generated once per plug-in instance; every later
        /// View.GetView lookup uses it, so it must stay equal to the PageId set in ShowBillForm.
        /// </summary>
        private string _pageId = Guid.NewGuid().ToString();
        private string _billType = "";
        private string _orgId = "";
        private FormMetadata _draftMeta;
        /// <summary>模板的暂存提交配置</summary>
        private ElementControlCollection m_elementControl;
        /// <summary>
        /// Guards the lazy load below; it is cleared after the first read even when the service
        /// returns null, so a null config is also cached and not requested again.
        /// </summary>
        private bool isFirstRead = true;
        private ElementControlCollection ElementControl
        {
            get
            {
                if (this.isFirstRead)
                {
                    // A null template id converts to 0, and a non-numeric string such as an empty
                    // one makes Convert.ToInt64 throw.
                    this.m_elementControl = WorkflowTemplateServiceHelper.GetDraffStatueControl(Convert.ToInt64(this._templateId), base.View.Context);
                    this.isFirstRead = false;
                }
                return this.m_elementControl;
            }
        }

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // The as cast turns any non-string parameter value into null; pkValue is kept as an
            // object and only turned into text where it is used.
            _formId = e.Paramter.GetCustomParameter("formId", true) as string;
            _templateId = e.Paramter.GetCustomParameter("TemplateId", true) as string;
            _pkValue = e.Paramter.GetCustomParameter("pkValue", true);
            _billType = e.Paramter.GetCustomParameter("billType", true) as string;
            _orgId = e.Paramter. GetCustomParameter("orgId", true) as string;
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // ShowBillForm runs first because LockMenuButton falls back to the child view's Id
            // when no primary key was passed and returns early if that view is missing.
            ShowBillForm();
            SetMainBarItem();
            LockMenuButton();
        }

        /// <summary>
        /// 工具栏消息处理
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            switch (e.BarItemKey)
            {
                // The three workflow keys are not run here; BarItemClickAsync queues a client
                // request that comes back as a custom event with the same key.
                case WF_SUBMIT_ITEM_KEY://提交
                    {
                        BarItemClickAsync(WF_SUBMIT_ITEM_KEY);
                        break;
                    }
                case WF_DRAFT_ITEM_KEY://暂存 
                    {
                        BarItemClickAsync(WF_DRAFT_ITEM_KEY);
                        break;
                    }
                case WF_SAVE_ITEM_KEY://保存 
                    {
                        BarItemClickAsync(WF_SAVE_ITEM_KEY);
                        break;
                    }
                default:
                    {
                        // Every other key belongs to the embedded bill's own operations.
                        BillOperationDeal(e.BarItemKey);
                        break;
                    }
            }
        }

        /// <summary>
        /// 自定义工具栏消息处理
        /// </summary>
        /// <param name="e"></param>
        public override void CustomEvents(CustomEventsArgs e)
        {
            base.CustomEvents(e);
            //处理发起表单上自己回调的工作流操作消息，控制单据操作栏的交互
            if (StringUtils.EqualsIgnoreCase(e.Key, WF_SUBMIT_ITEM_KEY))//提交
            {
                Submit();
            }
            else if (StringUtils.EqualsIgnoreCase(e.Key, WF_DRAFT_ITEM_KEY))//暂存
            {
                Draft();
            }
            else if (StringUtils.EqualsIgnoreCase(e.Key, WF_SAVE_ITEM_KEY))//保存
            {
                Save();
            }
            // Runs after every custom event, so buttons disabled in BarItemClickAsync are enabled
            // again unless an unfinished process instance now exists for the bill.
            LockMenuButton();
        }
        //处理单据上单据操作栏发的操作按钮消息
        private void BillOperationDeal(string barItemKey)
        {
            //若菜单编码为“tbWF_”开头，则为流程设计处理保留的菜单编码，其它地方不进行处理
            if (barItemKey.StartsWith(WF_ITEM_PREFIXSTR) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(barItemKey))
            {
                return;
            }
            //操作行点击事件，将工具栏按钮事件传到后台
            IDynamicFormView view = View.GetView(_pageId);
            // The child view can be missing, for example if the bill form was not shown; the click
            // is then dropped.
            if (view == null)
            {
                return;
            }
            (view as IDynamicFormViewService).MainBarItemClick(barItemKey);
            this.View.SendDynamicFormAction(view);// 如果不加这句服务端填充不会执行
        }

        /// <summary>
        /// 显示单据界面
        /// </summary>
        private void ShowBillForm()
        {
            var showParam = new BillShowParameter();
            showParam.PageId = this._pageId;
            // An existing key opens the bill for editing, e.g. pkValue 100001 gives PKey "100001"
            // and status EDIT; with no key a new bill is created.
            if (this._pkValue != null)
            {
                showParam.PKey = this._pkValue.ToString();
                showParam.Status = OperationStatus.EDIT;
            }
            else
            {
                showParam.Status = OperationStatus.ADDNEW;
            }
            // 把templateId和ControlType传到业务单据插件，用于业务单据检查是否符合条件。
            showParam.CustomParams.Add("TemplateId", this._templateId);
            showParam.CustomParams.Add("ControlType", "0");
            showParam.CustomParams.Add("workflowHandled", "1"); // 存放标识，供框架按钮点击事件处理
            showParam.CustomParams.Add("billType", _billType);
            showParam.CustomParams.Add("orgId", _orgId);
            showParam.CreateFrom = CreateFrom.UnLimited;
            showParam.FormId = _formId;
            // Reading ElementControl here triggers the lazy load; the layout id is then taken from
            // the cached field.
            if (this.ElementControl != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.ElementControl.LayoutId))
            {
                //将流程模版配置的表单布局ID传给显示界面插件
                showParam.LayoutId = this.m_elementControl.LayoutId;
            }
            // Floating into FBillContainer places the bill inside this form instead of opening a
            // separate page.
            showParam.OpenStyle.ShowType = ShowType.Floating;
            showParam.OpenStyle.TagetKey = BillCONTAINER_KEY;
            // 将表单元数据的子系统编码传给显示界面
            FormMetadata billMeta = FormMetaDataCache.GetCachedFormMetaData(base.Context, _formId);
            if (billMeta != null)
            {
                showParam.SubSystemId = billMeta.SubSystemId;
            }
            base.View.ShowForm(showParam);
        }

        #region    启动流程按钮处理
        /// <summary>
        /// 菜单点击
        /// 使点击动作异步执行，由于点击动作后台需要传送单据数据，对用户体验影响很大，此处将加载过程异步。
        /// </summary>
        private void BarItemClickAsync(string key)
        {
            // Builds a fireCustomRequest action whose key, eventName and delay of 800 are sent to
            // the client, which later raises the custom event that CustomEvents dispatches by key.
            JSONObject jsonObject = new JSONObject();
            jsonObject["key"] = key;
            jsonObject["eventName"] = "BarItemClick";
            jsonObject["data"] = new JSONObject();
            jsonObject["delay"] = 800;
            View.AddAction("fireCustomRequest", jsonObject);
            //禁用按钮，防止误操作
            View.GetMainBarItem(key).Enabled = false;
        }
        /// <summary>
        /// 点击菜单触发的提交操作
        /// </summary>
        private void Submit()
        {
            // Without the child view there is nothing to submit, and no message is shown.
            IDynamicFormView view = View.GetView(_pageId);
            if (view == null)
            {
                return;
            }
            //主业务组织字段
            var orgItem = view.BusinessInfo.MainOrgField;

            // Writes the current template id into the child view's session, replacing an existing
            // entry instead of adding a duplicate key.
            if (view.Session.ContainsKey("TemplateId"))
            {
                view.Session["TemplateId"] = _templateId;
            }
            else
            {
                view.Session.Add("TemplateId", _templateId);
            }
            DoSubmit(view);
        }
        //提交
        private void DoSubmit(IDynamicFormView view)
        {
            // Picks the bill's operation with OperationId 9; if the form defines none, nothing
            // runs and the user sees no message.
            FormOperation formOp = view.BusinessInfo.GetForm().FormOperations.Where(p => p.OperationId == 9L).FirstOrDefault();
            // UpdateView and SendDynamicFormAction below run even when InvokeFormOp finds no menu
            // item for the operation.
            if (formOp != null)
            {
                // 执行表单操作
                InvokeFormOp(formOp, view);
                // 如果不加这句，服务端执行的界面修改不会生效
                view.UpdateView();
                // 如果不加这句服务端填充不会执行
                View.SendDynamicFormAction(view);
            }
        }
        /// <summary>
        /// 点击菜单触发的保存操作
        /// </summary>
        /// <param name="saveType"></param>
        private void Save(int saveType)
        {
            // The draft metadata is loaded once and reused by later calls.
            if (_draftMeta == null)
            {
                _draftMeta = MetaDataServiceHelper.Load(View.Context, DRAFFROM_KEY) as FormMetadata;
            }
            BusinessInfo business = _draftMeta.BusinessInfo;
            // Builds a draft header record holding the template id, current organization, user and
            // server time; it is passed together with the bill's data to AddDraft.
            DynamicObject draftData = new DynamicObject(business.GetDynamicObjectType());
            DateTime dtTimer = TimeServiceHelper.GetSystemDateTime(this.View.Context);
            business.GetDynamicObjectType().Properties[DRAFT_TEMPLATE_KEY].SetValue(draftData, this._templateId);
            business.GetDynamicObjectType().Properties[DRAFT_FORGID_KEY].SetValue(draftData, View.Context.CurrentOrganizationInfo.ID);
            business.GetDynamicObjectType().Properties[DRAFT_FUSERID_KEY].SetValue(draftData, View.Context.UserId);
            business.GetDynamicObjectType().Properties[DRAFT_FCREATEDTIME_KEY].SetValue(draftData, dtTimer);

            IDynamicFormView view = View.GetView(_pageId);
            // Empty entry rows are removed before the bill data is handed over.
            view.Model.ClearNoDataRow();
            DynamicObject data = view.Model.DataObject;
            var result = WorkflowTemplateServiceHelper.AddDraft(new DynamicObject[] { draftData }, data, view.BusinessInfo, saveType, View.Context);
            if (result.IsSuccess)
            {
                // The primary key comes from the first operate result when there is one, otherwise
                // from the bill's own Id; the view is then switched to EDIT so it is no longer
                // treated as new.
                if (result.OperateResult.Count > 0)
                {
                    (view as IBillView).Model.SetPKValue(result.OperateResult[0].PKValue);
                }
                else
                {
                    (view as IBillView).Model.SetPKValue(data["Id"]);
                }
                view.OpenParameter.Status = OperationStatus.EDIT;
                view.ShowMessage(ResManager.LoadKDString("保存到草稿箱", "002406030017836", Kingdee.BOS.Resource.SubSystemType.FORM), MessageBoxType.Notice);
                // 还原界面为编辑状态
                view.UpdateView();
                View.SendDynamicFormAction(view);
            }
            else if (result.ValidationErrors.Count > 0)  // 有数据校验错误
            {
                // All validation messages are joined, one per line, into a single error box.
                StringBuilder errString = new StringBuilder();
                foreach (ValidationErrorInfo valErr in result.ValidationErrors)
                {
                    errString.AppendLine(valErr.Message);
                }
                view.ShowErrMessage(errString.ToString(), ResManager.LoadKDString("数据校验失败", "002406030017839", Kingdee.BOS.Resource.SubSystemType.FORM), MessageBoxType.Error);
                View.SendDynamicFormAction(view);
            }
            else
            {
                // With exactly one operate result its message is shown directly; zero or several
                // results go to the operate-result list.
                if (result.OperateResult.Count == 1)
                {
                    view.ShowErrMessage(result.OperateResult[0].Message, "");
                    View.SendDynamicFormAction(view);
                }
                else
                {
                    view.ShowOperateResult(result.OperateResult);
                    View.SendDynamicFormAction(view);
                }
            }
        }
        /// <summary>
        /// 菜单点击时触发的暂存操作
        /// </summary>
        private void Draft()
        {
            IDynamicFormView view = View.GetView(_pageId);
            if (view == null)
            {
                return;
            }
            // Unlike submit, a bill without a draft operation is reported to the user.
            FormOperation formOp = view.BusinessInfo.GetForm().FormOperations.Where(p => p.OperationId == FormOperation.Operation_Draft).FirstOrDefault();
            if (formOp != null)
            {
                // 执行表单操作
                InvokeFormOp(formOp, view);
            }
            else
            {
                view.ShowErrMessage(ResManager.LoadKDString("该单据没有关联暂存操作,不支持暂存!", "002406030017842", Kingdee.BOS.Resource.SubSystemType.FORM), ResManager.LoadKDString("暂存出错！", "002406030017845", Kingdee.BOS.Resource.SubSystemType.FORM));
                View.SendDynamicFormAction(view);
            }
        }
        /// <summary>
        /// 点击菜单触保存操作
        /// </summary>
        private void Save()
        {
            IDynamicFormView view = View.GetView(_pageId);
            if (view == null)
            {
                return;
            }
            FormOperation formOp = view.BusinessInfo.GetForm().FormOperations.Where(p => p.OperationId == FormOperation.Operation_Save).FirstOrDefault();
            if (formOp != null)
            {
                // Saves through the bill model instead of a menu item, passing workflowHandled and
                // TemplateId as option variables.
                OperateOption option = OperateOption.Create();
                option.SetVariableValue("workflowHandled", true);
                option.SetVariableValue("TemplateId", _templateId);
                IOperationResult result = (view.Model as IBillModel).Save(option);
                if (result.IsSuccess)
                {
                    // The success message is shown on this host view, while the failure and
                    // missing-operation messages use the child view.
                    View.ShowMessage(ResManager.LoadKDString("保存成功！", "002406030017848", Kingdee.BOS.Resource.SubSystemType.FORM), MessageBoxType.Notice);
                    view.UpdateView();// 如果不加这句，服务端执行的界面修改不会生效
                    View.SendDynamicFormAction(view);
                }
                else
                {
                    // On failure only validation messages are shown, joined by semicolons; if
                    // there are none, no message appears, but the view is still sent.
                    string str = string.Join(";", result.ValidationErrors.Select(t => t.Message));
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(str))
                    {
                        View.ShowErrMessage(str, "");
                    }
                    View.SendDynamicFormAction(view);
                }
            }
            else
            {
                view.ShowErrMessage(ResManager.LoadKDString("该单据没有关联保存操作,不支持保存!", "002406030017851", Kingdee.BOS.Resource.SubSystemType.FORM), ResManager.LoadKDString("保存出错！", "002406030017854", Kingdee.BOS.Resource.SubSystemType.FORM));
                View.SendDynamicFormAction(view);
            }
        }
        /// <summary>
        /// 禁用菜单按钮
        /// </summary>
        private void LockMenuButton()
        {
            // Picks the id to check: the passed primary key, or for a new bill the child view's
            // current Id. Without a page id or child view the buttons keep their current state.
            string id = Convert.ToString(_pkValue);
            if (string.IsNullOrWhiteSpace(id))
            {
                if (string.IsNullOrWhiteSpace(_pageId))
                {
                    return;
                }
                // 影响背景：打开编辑页面（修改流程单据）时，提交按钮置灰，并且无法弹起操作弹框点击操作按钮
                // 原因：打开编辑界面时id等于空
                // 解决措施：当pk为空时，判断是编辑界面时，把编辑框界面的id设置进去
                IDynamicFormView billView = View.GetView(_pageId);
                if (billView == null)
                {
                    return;
                }
                id = Convert.ToString(billView.Model.DataObject["Id"]);
            }

            // Submit, draft and save are disabled together while this form and id have an
            // unfinished process instance, and enabled otherwise.
            var isLock = ProcManageServiceHelper.CheckUnCompletePrcInstExsit(base.View.Context, _formId, id);
            base.View.GetMainBarItem(WF_SUBMIT_ITEM_KEY).Enabled = !isLock;
            base.View.GetMainBarItem(WF_DRAFT_ITEM_KEY).Enabled = !isLock;
            base.View.GetMainBarItem(WF_SAVE_ITEM_KEY).Enabled = !isLock;
        }
        /// <summary>
        /// 执行表单业务服务操作
        /// </summary>
        /// <param name="formOp"></param>
        /// <param name="view"></param>
        private void InvokeFormOp(FormOperation formOp, IDynamicFormView view)
        {
            // Finds the child bill's menu item that runs the given operation and clicks it, so the
            // bill follows its normal toolbar path.
            BarDataManager barManager = view.LayoutInfo.GetFormAppearance().Menu;
            string barItemKey = "";
            foreach (var barItem in barManager.BarItems)
            {
                // 只处理菜单项
                if (barItem.ElementType != 2005)
                {
                    continue;
                }
                // 若菜单项的单击动作没有绑定逻辑，则跳过（如，菜单分组项）
                if (ListUtils.IsEmpty(barItem.ClickActions))
                {
                    continue;
                }
                // Only the first parameter of the first click action is used; it is resolved to
                // one of the bill's operations and matched by OperationId.
                var parameters = barItem.ClickActions.First().GetParameters();
                if (ListUtils.IsEmpty(parameters))
                {
                    continue;
                }
                FormOperation operation = view.BillBusinessInfo.GetForm().GetOperation(parameters[0]);
                if (operation != null && operation.OperationId == formOp.OperationId)
                {
                    barItemKey = barItem.Key;
                    break;
                }
            }
            // If no menu item runs the operation, nothing is clicked or sent.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(barItemKey))
            {
                (view as IDynamicFormViewService).MainBarItemClick(barItemKey);
                // 如果不加这句，服务端执行的界面修改不会生效
                view.UpdateView();
                // 如果不加这句服务端填充不会执行
                this.View.SendDynamicFormAction(view);
            }
        }
        #endregion

        /// <summary>
        /// 根据流程模版均和 添加自定义的菜单项
        /// </summary>
        private void SetMainBarItem()
        {
            var billMenu = View.GetMainMenu();
            // The bill's own menu layout is read from its metadata and combined with the template
            // config, which is loaded here if it has not been read yet.
            FormMetadata billMeta = MetaDataServiceHelper.GetFormMetaData(View.Context, _formId);
            BarDataManager billMainBarDataManager = billMeta.GetLayoutInfo().GetFormAppearance().Menu;
            //添加自定义的菜单项
            billMenu = WorkflowPlugInHelper.SetDynamicBarItem(billMenu, ElementControl, billMainBarDataManager, WF_SAVE_ITEM_KEY);
        }
    }
}
