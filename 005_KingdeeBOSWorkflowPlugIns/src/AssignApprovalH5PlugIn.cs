/*
 * Runs the H5 and mobile approval form for one workflow assignment. OnInitialize builds
 * assignParam from the view and chooses a workflow or approval-flow helper as basePlugIn.
 * AfterBindData then creates one radio option per allowed action result, picks a default, loads
 * the assignment's attachments and the flow-chart JSON, and enables or disables inputs by view or
 * edit status. Buttons send submit, forward, add-sign and pass-round either to basePlugIn or to
 * AssignmentList. Custom events from the attachment list and the chart panel upload, delete,
 * download and preview WF_Attachment rows scoped by assign id and attachment session id. Closing
 * or disposing the form unlocks the assignment and may refresh the parent view.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.OSS.Enums;
using Kingdee.BOS.BusinessEntity.OSS.LogModel;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Attachment;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.FileServer;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BarElement;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.FileServer.Core;
using Kingdee.BOS.FileServer.Core.Object;
using Kingdee.BOS.FileServer.Core.Object.Enum;
using Kingdee.BOS.FileServer.Core.Utils;
using Kingdee.BOS.FileServer.ProxyService;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.FileServer;
using Kingdee.BOS.ServiceHelper.OSS;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Kernel;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.Chart;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.ServiceHelper;
using Newtonsoft.Json.Linq;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// Nearly every handler reads assignParam and basePlugIn, and both are set in OnInitialize.
    /// Overrides must therefore call base.OnInitialize before relying on them.
    /// </summary>
    [HotUpdate]
    public class AssignApprovalH5PlugIn : AbstractDynamicFormPlugIn
    {
        #region 标识定义
        /// <summary>
        /// 意见标识
        /// </summary>
        protected const string CtrlKey_Disposition = "FDisposition";

        /// <summary>
        /// 常用意见的控件标识
        /// </summary>
        protected const string CtrlKey_OpinionId = "FOpinionId";

        /// <summary>
        /// 允许驳回
        /// </summary>
        protected const string CtrlKey_RejectReturn = "FRejectReturn";

        /// <summary>
        /// 下级处理人
        /// </summary>
        protected const string CtrlKey_NextActHandler = "FNextActHandler";

        /// <summary>
        /// 处理结果容器标识
        /// </summary>
        protected const string CtrlKey_AssignResultContainer = "FContainer";

        /// <summary>
        /// 处理结果组标识
        /// </summary>
        protected const string CtrlKey_AssignResultGroup = "FRadioGroup";

        /// <summary>
        /// Bar item keys used only in the list that SetAllBarItemVisible hides when the form is
        /// hosted inside a case page view.
        /// </summary>
        protected const string Const_tbWFViewProcess = "tbWFViewProcess";
        protected const string Const_tbWFChartFlowWay = "tbWFChartFlowWay";
        #endregion


        #region 附件上传变量定义
        /// <summary>
        /// 附件上传-服务端参数
        /// </summary>
        private const string NewValue = "NewValue";

        /// <summary>
        /// These keys name properties in the JSON that the attachment list control sends and
        /// receives, and fields of WF_Attachment objects. FileBytesLength carries the client byte
        /// count. AttachmentSize holds kilobytes, so sizes are converted through Unit in both
        /// directions.
        /// </summary>
        private const string OldValue = "OldValue";
        private const string FileName = "FileName";
        private const string ServerFileName = "ServerFileName";
        private const string FileLength = "FileLength";
        private const string AttaKey = "Key";
        private const string FileInfos = "FileInfos";
        private const string FileBytesLength = "FileBytesLength";
        private const string AttaId = "Id";
        private const string AttachmentName = "AttachmentName";
        private const string AttachmentSize = "AttachmentSize";
        private const string FileId = "FileID";
        private const string AllowDownLoad = "AllowDownLoad";
        private const string FileStorage = "FileStorage";
        private const string Attachment = "Attachment";
        private const string ExtName = "ExtName";
        private const string AliasFileName = "AliasFileName";
        private const string ThumbnailId = "ThumbnailId";

        /// <summary>
        /// Field names on WF_Attachment rows. Loading and deleting both filter on AssignId plus
        /// SessionId, so a list only ever shows rows stored for this assignment's attachment
        /// session. SessionBatchId groups the rows saved by one upload event.
        /// </summary>
        private const string CstAssignId = "AssignId";
        private const string CstSessionId = "SessionId";
        private const string CstSessionBatchId = "SessionBatchId";
        private const string FCreatorId = "FCreatorId";
        private const string FCreatorId_Id = "FCreatorId_Id";
        private const string FCreateDate = "FCreateDate";
        private const string FModifierId = "FModifierId";
        private const string FModifierId_Id = "FModifierId_Id";
        private const string FModifyDate = "FModifyDate";

        /// <summary>
        /// 附件上传-下载-预览-删除的权限点
        /// </summary>
        private const string FileUploadPermItem = "fc118492fd6945bba5d6b9aad1532828";
        private const string FileDownloadPermItem = "545c2a34761373";
        private const string FileOnlineViewPermItem = "545c2a67761375";
        private const string FileDeletePermItem = "5f5c7f803026e2";

        /// <summary>
        /// 附件大小换算单位
        /// </summary>
        private const decimal Unit = 1024;
        #endregion

        /// <summary>
        /// Built once in OnInitialize. It carries the assign id, process instance id, action
        /// results, item status, operation status and attachment session id that the handlers read.
        /// </summary>
        protected AssignApprovalParam assignParam;
        /// <summary>
        /// Holds AssignApprovalSingleWf or AssignApprovalSingleAp, chosen by process type.
        /// Submission, next-handler selection, the reject-return switch and the opinion filter are
        /// all delegated to it.
        /// </summary>
        protected AssignApprovalSingleBase basePlugIn;


        /// <summary>
        /// 附件存储方式
        /// </summary>
        private int _fileStorageType;

        /// <summary>
        /// 附件表单元数据
        /// </summary>
        private FormMetadata _wfAttachMetadata;

        /// <summary>
        /// Platform configuration object, loaded lazily by BosPlatformParameter. The nullable flags
        /// below cache single options read from it; null means the option has not been read yet.
        /// </summary>
        private DynamicObject _bosPlatformParameter;
        private bool? _isEnableLocalFileOpen;
        private bool? _isUseOtherViewService;
        private bool? _isFullScreenOnlinePreview;
        private bool? _isOtherViewServiceSupportPc;
        #region 初始化
        public override void OnInitialize(InitializeEventArgs e)
        {
            // A NOTSET status is turned into EDIT before base initialization runs, so a form
            // opened without an explicit status behaves as editable.
            if (e.Paramter.Status == OperationStatus.NOTSET)
            {
                e.Paramter.Status = OperationStatus.EDIT;
            }
            base.OnInitialize(e);
            // assignParam is only created when it is still null, so a subclass that assigns its
            // own before this runs keeps it. Init fills it from the view's open parameters.
            if (assignParam == null)
            {
                assignParam = new AssignApprovalParam(this.View);
                assignParam.Init();
            }
            // This must come after assignParam exists, because the helper choice reads ProcessType
            // from it and the helper keeps a reference to it.
            basePlugIn = GetAssignApprovalPlugIn();

            // Storage type 0 makes uploads store file bytes in the Attachment field. Any other
            // value stores only the file service id together with the storage type.
            this._fileStorageType = FileServerHelper.GetFileStorgaeType(base.Context);
            Kingdee.BOS.LocaleValue title = AssignApprovalBaseEdit.CreateFormTitle(this.Context, this.assignParam.ApprovalAssign, this.assignParam.ElementControl);
            View.SetInnerTitle(title);
            View.SetFormTitle(title);
            // Records this form's PageId on the parent's open parameter so the parent can locate
            // the approval form. BeforeClosed resets the value to an empty string.
            if (View.ParentFormView != null && View.ParentFormView.OpenParameter != null)
            {
                View.ParentFormView.OpenParameter.SetCustomParameter("AssignApprovalH5FormPageId", View.PageId);
            }
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // The radio options must be built before SetAssignResultGroupValue selects one.
            // SetOpinionMustInput and the validation flag both read the selected value, so they
            // run later in this method.
            Dictionary<string, string> dicActionOption = InitApprovalActionControls(assignParam.ApprovalAssign.ApprovalAction, assignParam.OperationStatus);
            SetAssignResultGroupValue(dicActionOption);
            basePlugIn.InitNextActHandlerControls();
            // The attachment list is loaded even when LoadAttachmentList hides the control, so its
            // value is always current.
            LoadAttachmentList("FAttachList");
            LoadFlowWay();
            InitOthers();
            ShowDiscuss();
            SetOpinionMustInput();
            //驳回提供动态开关处理
            if (basePlugIn.GetAllowRejectReturn())
            {
                // InitOthers has just shown the reject-return box only in view mode. Here it is
                // also shown whenever the helper allows reject return.
                View.StyleManager.SetVisible(CtrlKey_RejectReturn, "", true);
            }
        }


        #endregion
        #region 按钮事件
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // Keys are matched case-insensitively against the four bottom-panel buttons. Any other
            // key only runs the base handling.
            if (e.Key.EqualsIgnoreCase("FBtnWFSubmit"))
            {
                Submit();
            }
            else if (e.Key.EqualsIgnoreCase("FBtnWFForward"))
            {
                Forward();
            }
            else if (e.Key.EqualsIgnoreCase("FBtnWFAddsign"))
            {
                Addsign();
            }
            else if(e.Key.EqualsIgnoreCase("FBtnWFPassRound"))
            {
                PassRound();
            }
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            if (e.BarItemKey.EqualsIgnoreCase("tbWFShowDiscuss"))
            {
                // Opens the discussion list for the process instance that is resolved from the
                // assign id and the approval item status.
                DynamicFormShowParameter parameter = WorkflowPlugInHelper.GetShowParameterDiscussList(this.View, AssignmentServiceHelper.GetPrcInstByAssignId(base.Context, this.assignParam.AssignId, this.assignParam.ApprovalItemStatus));
                this.View.ShowForm(parameter);
            }
        }
        #endregion

        #region 控件事件

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // Only a change of the result radio group is handled. All generated radio options
            // write their result id into this single group field.
            if (e.Field.Key.EqualsIgnoreCase(CtrlKey_AssignResultGroup))
            {
                // In view mode it returns before the common opinion is cleared and before defaults
                // are applied, so stored values are left untouched.
                if (this.assignParam.OperationStatus == OperationStatus.VIEW) //查看时不进行意见必填、根默认值设置
                {
                    return;
                }
                this.View.Model.SetValue(CtrlKey_OpinionId, ""); //处理结果发生变更时常用意见应该清空            
                // When reject return is not allowed, the box is hidden and reset to false. An
                // earlier tick therefore does not carry over to a result that does not permit it.
                if (basePlugIn.GetAllowRejectReturn() || assignParam.OperationStatus == OperationStatus.VIEW)
                {
                    View.StyleManager.SetVisible(CtrlKey_RejectReturn, "", true);
                }
                else
                {
                    base.View.StyleManager.SetVisible(CtrlKey_RejectReturn, "", false);
                    base.View.Model.SetValue(CtrlKey_RejectReturn, false);
                }
                // Re-applies the opinion must-input rule and default, then the submit validation
                // flag and the next-handler display, all for the new result.
                SetOpinionMustInput();
                SetBarItemValidationProperty();
                basePlugIn.DisplayNextActHandler(true);
                // For Dissent or DissentUnAudit the next handler is cleared and locked under the
                // workflowContol style key. Any other result unlocks it again.
                if (e.NewValue.ToString().EqualsIgnoreCase("Dissent") || e.NewValue.ToString().EqualsIgnoreCase("DissentUnAudit"))
                {
                    View.Model.SetValue(CtrlKey_NextActHandler, "");
                    View.StyleManager.SetEnabled(CtrlKey_NextActHandler, "workflowContol", false);
                }
                else
                {
                    View.StyleManager.SetEnabled(CtrlKey_NextActHandler, "workflowContol", true);
                }
            }
        }

        /// <summary>
        /// 设置意见是否必录
        /// </summary>
        protected virtual void SetOpinionMustInput()
        {
            //非待办续编时也不需要设置                
            if (this.assignParam.ApprovalItem == null || this.assignParam.ApprovalItem.Status == ApprovalItemStatus.Done)
            {
                return;
            }
            // Takes the selected result id, using an empty string when nothing is selected. It
            // then finds the action result with that id case-insensitively.
            string result = (this.View.Model.GetValue(CtrlKey_AssignResultGroup) ?? "").ToString();
            AssignResult assignResult = this.assignParam.ApprovalAssign.ApprovalAction.FirstOrDefault(r => r.Id.EqualsIgnoreCase(result));
            // With no matching result the opinion is made optional and its text is left as it is.
            if (assignResult == null)
            {
                View.GetControl(CtrlKey_Disposition).SetCustomPropertyValue("MustInput", false);
                View.UpdateView(CtrlKey_Disposition);
                return;
            }
            // The matching result decides whether an opinion is required. Its default opinion then
            // overwrites the disposition text, so switching results replaces whatever the user had
            // typed.
            View.GetControl(CtrlKey_Disposition).SetCustomPropertyValue("MustInput", assignResult.OpinionMustInput);
            this.Model.SetValue(CtrlKey_Disposition, assignResult.OpinionDefaultValue);
            View.UpdateView(CtrlKey_Disposition);
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // For the next-handler field, basePlugIn shows its own selection form. For the
            // common-opinion field, a non-blank filter from basePlugIn replaces the lookup list
            // filter.
            if (e.FieldKey.EqualsIgnoreCase(CtrlKey_NextActHandler))
            {
                basePlugIn.ShowNextHandlerForm();
            }
            else if (e.FieldKey.EqualsIgnoreCase(CtrlKey_OpinionId))
            {
                string opinionFilter = basePlugIn.GetOpinionFilter();
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(opinionFilter))
                {
                    // The cast expects the list filter parameter of this lookup to be a
                    // ListRegularFilterParameter.
                    ListRegularFilterParameter p = (ListRegularFilterParameter)e.ListFilterParameter;
                    p.Filter = opinionFilter;
                }
            }
        }
        #endregion

        #region 表单关闭卸载事件
        public override void BeforeClosed(BeforeClosedEventArgs e)
        {
            //手机端流程审批界面访问时加锁明细不为空
            if (!StringUtils.IsEmpty(assignParam.AssignId))
            {
                AssignmentServiceHelper.UnlockAssignmentsByAdmin(View.Context, new List<string> { assignParam.AssignId });
            }
            // A case page view means the form is hosted inside a case page. In that case it
            // returns before refreshing, like the other host checks below.
            IDynamicFormView casePageView = AssignApprovalHelper.GetCasePageView(View);
            //XT环境的H5控制台和列表单据都没有ParentFormView ，不需要考虑刷新
            if (View.ParentFormView == null || View.ParentFormView.Model == null
                || (this.Context.ClientType != ClientType.Phone && FormConst.MainPageId.EqualsIgnoreCase(this.View.ParentFormView.PageId))
                || (this.Context.ClientType == ClientType.Phone && (this.View.ParentFormView.BusinessInfo.GetForm().Id.EqualsIgnoreCase(DataCenterService.IsDeployAsPublicCloud(this.Context) ? "BOS_O2OHtmlConsoleMain" : "BOS_HtmlConsoleMain")))
                || (assignParam.IsOpenBySSO || assignParam.OperationStatus == OperationStatus.VIEW || casePageView != null))
            {
                return;
            }
            if (View.ClientType != ClientType.Phone)
            {
                // A parent opened as BOS_Html5SmartAgencyTaskCard gets a ReLoadMeta client action.
                // Every other parent, including all phone parents, gets a full Refresh.
                if (View.ParentFormView != null && ObjectUtils.GetString(View.ParentFormView.UserParameterKey).EqualsIgnoreCase("BOS_Html5SmartAgencyTaskCard"))
                {
                    View.ParentFormView.AddAction("ReLoadMeta", new JSONObject());
                }
                else
                {
                    View.ParentFormView.Refresh();
                }
            }
            else
            {
                View.ParentFormView.Refresh();
            }
            IDynamicFormView openForm = View.ParentFormView;
            // Pushes the actions queued above to the parent. The AssignApprovalH5FormPageId
            // registered in OnInitialize is then reset to an empty string.
            View.SendDynamicFormAction(openForm);
            if (openForm != null && openForm.OpenParameter != null)
            {
                openForm.OpenParameter.SetCustomParameter("AssignApprovalH5FormPageId", string.Empty);
            }
        }

        public override void Dispose()
        {
            //手机端流程审批界面访问时加锁明细不为空
            if (!StringUtils.IsEmpty(assignParam.AssignId))
            {
                AssignmentServiceHelper.UnlockAssignmentsByAdmin(View.Context, new List<string> { assignParam.AssignId });
            }
        }
        #endregion

        #region 附件上传事件

        public override void CustomEvents(CustomEventsArgs e)
        {
            // Events from FAttachList are routed by event name. The names must match the client
            // strings exactly, apart from case, including the FileDownland spelling.
            if (e.Key.EqualsIgnoreCase("FAttachList"))
            {
                if (e.EventName.EqualsIgnoreCase("FileUpload"))
                {
                    this.FileUploadCustomEvent(e.Key, e.EventArgs);
                }
                else if (e.EventName.EqualsIgnoreCase("FileDelete"))
                {
                    this.FileDeleteCustomEvent(e.Key, e.EventArgs);
                }
                else if (e.EventName.EqualsIgnoreCase("Kingdee.BOS.ImageDownload"))
                {
                    this.ImageDownload(e.Key, e.EventArgs);
                }
                else if (e.EventName.EqualsIgnoreCase("FileDownland"))
                {
                    this.FileDownloadCustomEvent(e.Key, e.EventArgs);
                }
                else if (e.EventName.EqualsIgnoreCase("FilePreview"))
                {
                    this.FilePreviewCustomEvent(e.Key, e.EventArgs);
                }
                else if (e.EventName.EqualsIgnoreCase("KDWebbrowseFormClosed"))
                {
                    KDWebbrowseFormClosed(e);
                }
                else if (e.EventName.EqualsIgnoreCase("StateChanged"))
                {
                    this.StateChangedCustomEvent(e.Key, e.EventArgs);
                }
            }
            //批量操作的按钮事件
            else if (e.Key.EqualsIgnoreCase("FPanelWay"))
            {
                if (e.EventName.EqualsIgnoreCase("FileDownland"))
                {
                    this.FileDownloadForAttachmentList(e.EventArgs);
                }
                else if (e.EventName.EqualsIgnoreCase("FilePreview"))
                {
                    this.FilePreviewForAttachmentList(e.EventArgs);
                }
            }
            // Base handling runs after the plug-in's own routing, for every key.
            base.CustomEvents(e);
        }

        /// <summary>
        /// 获取审批的插件
        /// </summary>
        /// <returns></returns>
        protected virtual AssignApprovalSingleBase GetAssignApprovalPlugIn()
        {
            // ProcessType.Workflow gets the workflow helper, and every other process type gets
            // AssignApprovalSingleAp. The method is virtual so a subclass can supply a different
            // helper.
            if (this.assignParam.ProcessType == ProcessType.Workflow)
            {
                return new AssignApprovalSingleWf(View, assignParam);
            }
            else
            {
                return new AssignApprovalSingleAp(View, assignParam);
            }
        }
        #endregion

        #region 处理审批结果
        /// <summary>
        /// 处理审批结果ui显示
        /// </summary>
        /// <param name="assignResults">审批处理结果集合</param>
        /// <param name="operationStatus"></param>
        /// <returns></returns>
        private Dictionary<string, string> InitApprovalActionControls(AssignResultCollection assignResults, OperationStatus operationStatus)
        {
            // Returns a map from each generated radio key to its action result id. With no results
            // it returns an empty map and leaves the container and panel sizes unchanged.
            Dictionary<string, string> dicActionOption = new Dictionary<string, string>();
            if (ListUtils.IsEmpty(assignResults))
            {
                return dicActionOption;
            }
            Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.Container resultContainer = base.View.GetControl<Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.Container>(CtrlKey_AssignResultContainer);
            // The result container is disabled in view mode, so the radios show the stored result
            // but cannot be changed.
            resultContainer.Enabled = !operationStatus.Equals(Kingdee.BOS.Core.Metadata.OperationStatus.VIEW);
            LayoutInfo layoutInfo = new LayoutInfo();
            // The row counter sets both the key and the position of each radio: row 0 becomes
            // FApprovalOption0, row 1 becomes FApprovalOption1, and so on.
            int row = 0;
            foreach (AssignResult assignResult in assignResults)
            {
                RadioFieldAppearance radioFieldAppearance = this.GetAssignResultFieldAppearance(assignResult, row++);
                layoutInfo.Add(radioFieldAppearance);
                dicActionOption[radioFieldAppearance.Key] = assignResult.Id;
            }
            resultContainer.AddControls(layoutInfo);
            // The container height grows 25 pixels per result. For example, 3 results give 3 × 25
            // + 6 = 81 for the container and 81 + 130 = 211 for FPanelTop.
            int iHeight = assignResults.Count * 25 + 6;
            resultContainer.SetCustomPropertyValue("height", iHeight);
            View.GetControl("FPanelTop").SetCustomPropertyValue("height", iHeight + 130);
            return dicActionOption;
        }
        /// <summary>
        /// 获取处理结果项元数据
        /// </summary>
        /// <param name="assignResult"></param>
        /// <param name="row">结果行数</param>
        /// <returns></returns>
        protected virtual RadioFieldAppearance GetAssignResultFieldAppearance(AssignResult assignResult, int row)
        {
            // The caption uses the current thread culture LCID, while the layout values are keyed
            // by the user locale LCID. Row 2 is placed at top 5 + 2 × 25 = 55 with tab index 3.
            string key = string.Format("FApprovalOption{0}", row);
            RadioFieldAppearance result = new RadioFieldAppearance
            {
                Key = key,
                Caption = new LocaleValue((string)assignResult.Name, base.Context.CurrentThread.CurrentCulture.LCID),
                ToolTip = (string)assignResult.Name,
                Tabindex = row + 1
            };
            result.Left[base.Context.UserLocale.LCID] = "8";
            result.Top[base.Context.UserLocale.LCID] = (5 + row * 25).ToString();
            result.Width[base.Context.UserLocale.LCID] = "350";
            result.Height[base.Context.UserLocale.LCID] = "21";

            // Every radio points at FRadioGroup through ControlFieldKey, with its own result id as
            // EnumValue. Picking one therefore sets the group to that id, and FireUpdateEvent
            // makes the change raise DataChanged.
            result.Field = new RadioField
            {
                Key = key,
                ElementType = 25,
                ControlFieldKey = CtrlKey_AssignResultGroup,
                EnumValue = assignResult.Id,
                FireUpdateEvent = 1
            };
            return result;
        }

        /// <summary>
        /// 设置处理结果
        /// </summary>
        /// <param name="dicActionOption"></param>
        protected virtual void SetAssignResultGroupValue(Dictionary<string, string> dicActionOption)
        {
            // An empty option map leaves the result group unset. In that case SetOpinionMustInput
            // later finds no match and makes the opinion optional.
            if (ListUtils.IsEmpty(dicActionOption))
            {
                return;
            }
            // The item's saved ActionResult takes priority. When it is blank, the assignment's
            // DefaultResult is used.
            string actionDefaultValue = ObjectUtils.IsNullOrEmptyOrWhiteSpace(assignParam.ApprovalItem.ActionResult) ? assignParam.ApprovalAssign.DefaultResult : assignParam.ApprovalItem.ActionResult;
            // When no option carries the default value, including a null default, the first option
            // is chosen. ContainsValue compares exactly, and the matching pair is then looked up
            // case-insensitively.
            var defaultActionOption = dicActionOption.ContainsValue(actionDefaultValue) ? dicActionOption.FirstOrDefault(m => actionDefaultValue.EqualsIgnoreCase(m.Value)) : dicActionOption.FirstOrDefault();
            this.Model.SetValue(CtrlKey_AssignResultGroup, defaultActionOption.Value);

            // Sends the client an UpdateControlStates action naming the chosen radio key in upper
            // case with value true, alongside the model value set above.
            JSONObject data = new JSONObject();
            data.Put("key", defaultActionOption.Key.ToUpper());
            data.Put("value", true);
            View.AddAction("UpdateControlStates", data);
        }

        #endregion

        #region 审批流程图状态

        /// <summary>
        /// 加载审批流程图状态
        /// </summary>
        private void LoadFlowWay()
        {
            // The chart JSON built by SetWorkFlowData becomes the Data property of the FPanelWay
            // control.
            JSONObject data = this.SetWorkFlowData(base.Context, assignParam.ProcInstId);
            View.GetControl("FPanelWay").SetCustomPropertyValue("Data", data);
        }

        /// <summary>
        /// Builds {nodes, items} from the process router. Each item is a chart node carrying its
        /// state, its approver entries and the flow attachments recorded for that activity
        /// instance.
        /// </summary>
        private JSONObject SetWorkFlowData(Context ctx, string procInstId)
        {
            //获取流程图数据
            List<ChartActivityInfo> activityInfos = WorkflowChartServiceHelper.GetProcessRouter(ctx, procInstId);
            //获取流程干系人头像, 人员为空时 用户ID设置为0
            Dictionary<string, string> dicImg = this.GetUserHeadImg(ctx, activityInfos);
            //获取流程图附件 
            DynamicObjectCollection aChartObjectCollection = ProcManageServiceHelper.GetFlowAttachment(View.Context, procInstId, assignParam.IsHistory);
            int hisCount = 0;
            JSONArray jsonArray = new JSONArray();
            // The router list is walked from its end, so the last activity returned comes first in
            // items.
            for (int i = activityInfos.Count - 1; i >= 0; i--)
            {
                // An entry with ActivityId 0 uses the fixed key ActInstId0 and its source activity
                // name, because it has no activity of its own.
                string actInstId = activityInfos[i].ActivityId == 0 ? "ActInstId0" : activityInfos[i].ActInstId;
                string name = activityInfos[i].ActivityId == 0 ? activityInfos[i].SourceActivityName : activityInfos[i].ActivityName;
                string activityStateType = GetActivityStateType(activityInfos[i]);
                JSONArray jsonDatas = GetWorkFlowDataChildren(activityInfos[i].ActivityId, name, activityStateType, activityInfos[i], dicImg);
                JSONObject data = null;
                // With no approver entries the node is bare. A single entry is reused as the node
                // itself, and its key is overwritten with the activity instance id. Several
                // entries are nested under the key chidren.
                if (jsonDatas.Count == 0)
                {
                    data = new JSONObject();
                    data["key"] = actInstId;//处理对应的节点
                    data["nodename"] = name;//电流节点名称
                    data["approvalstatus"] = activityStateType;
                }
                else if (jsonDatas.Count == 1)
                {
                    data = jsonDatas[0] as JSONObject;
                    data["key"] = actInstId;//处理对应的节点
                    data["nodename"] = name;//电流节点名称
                    data["approvalstatus"] = activityStateType;
                }
                else
                {
                    data = new JSONObject();
                    data["key"] = actInstId;//处理对应的节点
                    data["nodename"] = name;//电流节点名称
                    data["approvalstatus"] = activityStateType;
                    data["chidren"] = jsonDatas;
                }
                // 一个节点完成以后 添加该节点的附件
                DynamicObject[] chartObjects = aChartObjectCollection.Where(m => Kingdee.BOS.Util.ObjectUtils.Object2String(m["FACTINSTID"]).EqualsIgnoreCase(actInstId)).ToArray();
                data["attach"] = GetWorkFlowDataAttach(chartObjects);
                jsonArray.Add(data);
                hisCount++;
            }
            JSONObject jsonFormatData = new JSONObject();
            // nodes always equals the number of items, because every router entry adds exactly one
            // item.
            jsonFormatData["nodes"] = hisCount;
            jsonFormatData["items"] = jsonArray;
            return jsonFormatData;
        }

        private string GetActivityStateType(ChartActivityInfo item)
        {
            // Predicted activities report Prediction whatever their state. Only the remaining ones
            // are classified by map state.
            if (item.IsPrediction) 
            {
                return "Prediction";
            }
            else
            {
                switch (item.ActivityStateType)
                {
                    case MapStateResult.Accessed:
                    case MapStateResult.Deleted:
                        // For Accessed or Deleted activities only the first action detail's result
                        // id counts. Abort and Dissent map to Abort, Reject maps to Reject, and
                        // anything else, including no details at all, maps to Consent.
                        string resultId = item.ActionDetails.IsEmpty() ? string.Empty : item.ActionDetails.FirstOrDefault().ActionResultId;
                        if (resultId.EqualsIgnoreCase("Abort") || resultId.EqualsIgnoreCase("Dissent"))
                        {
                            return "Abort";
                        }
                        else if (resultId.EqualsIgnoreCase("Reject"))
                        {
                            return "Reject";
                        }
                        else
                        {
                            return "Consent";
                        }

                    case MapStateResult.Failure: return "Failure";
                    case MapStateResult.AbortSubmitted: return "Abort";
                    case MapStateResult.RejectSubmitted: return "Reject";
                    // Failure, AbortSubmitted and RejectSubmitted keep their own labels. Every
                    // other map state is reported as Idled.
                    default: return "Idled";
                }
            }
        }

        private JSONArray GetWorkFlowDataChildren(int activityId, string activityName, string activityStateType, ChartActivityInfo chartActivityInfo, Dictionary<string, string> dicImg)
        {
            JSONArray jsonChildren = new JSONArray();
            // Returns an empty array when the activity has no action details, which
            // SetWorkFlowData then renders as a bare node.
            if (chartActivityInfo == null || ListUtils.IsEmpty(chartActivityInfo.ActionDetails))
            {
                return jsonChildren;
            }

            var actions = this.GetActionDetails(chartActivityInfo);
            foreach (ChartActionInfo actionInfo in actions)
            {
                JSONObject data = new JSONObject();
                // Entries of an ActivityId 0 node all share the key ApprovalAssignId0. The icon is
                // the Base64 head image found by the receiver id string, or empty when no image
                // was loaded for it.
                data["key"] = activityId == 0 ? "ApprovalAssignId0" : actionInfo.ApprovalAssignId;
                data["nodename"] = activityName;//电流节点名称
                data["icon"] = dicImg.ContainsKey(actionInfo.Receivers) ? dicImg[actionInfo.Receivers].ToString() : string.Empty;
                data["approvalstatus"] = activityStateType;//审批状态
                data["approver"] = actionInfo.ReceiverName;//审批人
                data["opinion"] = actionInfo.ActionResult;//处理结果
                data["comments"] = actionInfo.DisPosition;//意见                
                // The completion time uses the yyyy-MM-dd HH:mm:ss pattern. Unfinished actions get
                // an empty string.
                data["time"] = actionInfo.CompleteTime.HasValue ? actionInfo.CompleteTime.Value.ToString("yyyy-MM-dd HH:mm:ss") : string.Empty;//完成时间 
                jsonChildren.Add(data);
            }
            return jsonChildren;
        }

        private List<ChartActionInfo> GetActionDetails(ChartActivityInfo info)
        {
            List<ChartActionInfo> actions = null;
            // A predicted activity is collapsed into one synthetic entry. It has no receiver, its
            // result is the localized prediction text, and its comment lists all receiver names
            // joined by commas.
            if (info.IsPrediction)
            {
                ChartActionInfo action = info.ActionDetails.FirstOrDefault();
                if (action != null)
                {
                    ChartActionInfo prediction = new ChartActionInfo
                    {
                        ApprovalAssignId = action.ApprovalAssignId,
                        ReceiverName = "",
                        Receivers = "",
                        ActionResult = ResManager.LoadKDString("预测", "00215573030040811", SubSystemType.Workflow),
                        DisPosition = string.Join(",", info.ActionDetails.Select(m=>m.ReceiverName))
                    };
                    actions = new List<ChartActionInfo> { prediction };
                }
            }
            else if (info.ActivityId == 0)
            {
                // ActivityId 0 keeps every action detail unfiltered.
                actions = info.ActionDetails;
            }
            else if (info.ActivityStateType == MapStateResult.Accessed)
            {
                // An accessed activity lists only completed actions that carry a result id. Other
                // states list every action that has an assign id.
                actions = info.ActionDetails.Where(t => t.IsCompleted && !String.IsNullOrWhiteSpace(t.ActionResultId)).ToList();
            }
            else
            {
                actions = info.ActionDetails.Where(t => !string.IsNullOrWhiteSpace(t.AssignId)).ToList();
            }
            // Never returns null. A predicted activity whose detail list is empty yields an empty
            // list.
            return actions ?? new List<ChartActionInfo>();
        }

        private Dictionary<string, string> GetUserHeadImg(Context ctx, List<ChartActivityInfo> activityInfos)
        {
            Dictionary<string, string> dicImg = new Dictionary<string, string>();
            // Receivers are gathered through GetActionDetails, so images are fetched only for
            // entries that will be shown. Only values that parse as a long are kept, without
            // duplicates: "100023" is kept, while "100023,100024" or a blank value is dropped.
            var userIds = activityInfos.SelectMany((m, i) => { return GetActionDetails(m).Select(n => n.Receivers); }).Where(m => !m.IsNullOrEmptyOrWhiteSpace() && long.TryParse(m, out _)).Distinct();
            if (ListUtils.IsEmpty(userIds))
            {
                return dicImg;
            }
            // The ids passed the long check above, so the IN list holds only numbers.
            string sqlQuery = $"SELECT FUSERID,FHEADIMG FROM T_SEC_USER WHERE FUSERID IN ({string.Join(",", userIds)})";
            using (IDataReader dataReader = DBServiceHelper.ExecuteReader(ctx, sqlQuery))
            {
                while (dataReader.Read())
                {
                    byte[] headImg = dataReader["FHEADIMG"] as byte[];
                    // A user with no stored image still gets a key, mapped to an empty string.
                    dicImg[ObjectUtils.Object2String(dataReader["FUSERID"])] = ListUtils.IsEmpty(headImg) ? string.Empty : Convert.ToBase64String(headImg);
                }
            }
            return dicImg;
        }

        private JSONArray GetWorkFlowDataAttach(DynamicObject[] lstAttach)
        {
            JSONArray jsonArray = new JSONArray();
            // Each attachment is reduced to its id, name and size as stored. The size is passed on
            // as the row's text, without conversion.
            if (ListUtils.IsEmpty(lstAttach))
            {
                return jsonArray;
            }
            foreach (DynamicObject dyo in lstAttach)
            {
                JSONObject data = new JSONObject();
                data["key"] = Kingdee.BOS.Util.ObjectUtils.Object2String(dyo["FID"]);
                data["attachmentname"] = Kingdee.BOS.Util.ObjectUtils.Object2String(dyo["FATTACHMENTNAME"]);
                data["attachmentsize"] = Kingdee.BOS.Util.ObjectUtils.Object2String(dyo["FATTACHMENTSIZE"]);
                jsonArray.Add(data);
            }
            return jsonArray;
        }




        #endregion


        #region 按钮事件方法
        protected virtual void Submit()
        {
            // Without a parent view, nothing is submitted.
            if (View.ParentFormView == null)
            {
                return;
            }

            JSONObject jsonParams = new JSONObject();
            //异步下，表单可能存在保存后，还没刷新，JS端的form对象还没准备好，所以需要调用这个方法获取store
            View.ParentFormView.AddAction("getChangeDataForSever", jsonParams, (e) =>
            {
                DoSubmit();
            });
            // Sends the queued getChangeDataForSever action to the parent. The callback above
            // fires only after the client answers.
            View.SendDynamicFormAction(this.View.ParentFormView);
        }

        private void DoSubmit()
        {
            // A non-blank message from the add-sign receiver check turns submission into a Yes/No
            // prompt. Submission then happens only if the user answers Yes.
            string strErr = AssignmentServiceHelper.CheckAddsignReceiveInfo(base.Context, assignParam.AssignId, base.Context.UserId);
            if (!string.IsNullOrWhiteSpace(strErr))
            {
                View.ShowMessage(strErr, MessageBoxOptions.YesNo, (msgBoxResult) =>
                {
                    if (msgBoxResult == MessageBoxResult.Yes)
                    {
                        basePlugIn.Submit();
                        View.SendDynamicFormAction(this.View);
                    }
                });
                // The prompt is queued on this view and pushed through the parent, and the method
                // returns so nothing is submitted before the answer.
                View.ParentFormView.SendDynamicFormAction(this.View);
                return;
            }
            // With no message, basePlugIn submits at once and the resulting actions are sent
            // through the parent.
            basePlugIn.Submit();
            View.ParentFormView.SendDynamicFormAction(this.View);
        }

        protected virtual void Forward()
        {
            // Forward, add-sign and pass-round all do nothing when no assignment is loaded.
            if (this.assignParam.ApprovalAssign == null)
            {
                return;
            }
            IList<string> assignIds = new List<string>() { this.assignParam.AssignId };
            // Forwards this one assignment. After the forward form returns, basePlugIn.IsCloseTab
            // decides about the tab, whatever the operate results were.
            AssignmentList.DoForward(View, assignIds, (operateResults) =>
            {
                basePlugIn.IsCloseTab();
            });
        }

        protected virtual void Addsign()
        {
            if (this.assignParam.ApprovalAssign == null)
            {
                return;
            }
            string actionName = string.Empty;
            // The currently selected result's name, for example the caption of the chosen radio,
            // is passed to the add-sign form. When nothing matches, it stays an empty string.
            string approvalActionId = ObjectUtils.Object2String(this.Model.GetValue(CtrlKey_AssignResultGroup));
            if (this.assignParam.ApprovalAssign.ApprovalAction != null)
            {
                AssignResult approvalAction = this.assignParam.ApprovalAssign.ApprovalAction.FirstOrDefault(i => StringUtils.EqualsIgnoreCase(i.Id, approvalActionId));
                if (approvalAction != null && approvalAction.Name != null)
                {
                    actionName = approvalAction.Name.ToString();
                }
            }
            AssignmentList.DoAddsign(this.View, assignParam.AssignId, (addsignContext) =>
            {
                //直接加签时候，如果外面后设置的结果是同意、驳回，反对，默认会走提交流程
                if (AddsignType.Direct == addsignContext.AddsignType)
                {
                    OperateResultCollection operateResults = AssignmentServiceHelper.AddsignAssignment(base.Context, addsignContext.AssignId, addsignContext.AddReceiverList, addsignContext.AddsignType, addsignContext.Disposition);
                    WorkflowPlugInHelper.ShowOperateResultCollection(View, operateResults, ResManager.LoadKDString("待办任务加签失败", "002406000002873", SubSystemType.Workflow));
                    if (operateResults.Count > 0 && operateResults.All(i => i.SuccessStatus))
                    {
                        basePlugIn.IsCloseTab();
                    }
                }
                else
                {
                    Dictionary<string, AddsignContext> addsignContextDic = new Dictionary<string, AddsignContext>();
                    addsignContextDic.Add(addsignContext.AssignId, addsignContext);
                    basePlugIn.Submit(new SubmitParam { AddsignContextDic = addsignContextDic });
                }
            }, actionName);
        }

        /// <summary>
        /// 传阅
        /// </summary>
        protected virtual void PassRound()
        {
            if (this.assignParam.ApprovalAssign == null)
            {
                return;
            }
            // Opens the pass-round form for the current assignment id. Its outcome is not handled
            // here.
            AssignmentList.ShowPassRoundForm(View, this.assignParam.AssignId);
        }

        #endregion

        #region 初始化H5审批界面控件

        private void InitOthers()
        {
            // visible means editable: it is true outside view mode. It is used both for enabling
            // inputs and for showing the action buttons.
            bool visible = !assignParam.OperationStatus.Equals(OperationStatus.VIEW);
            // The reject-return box is shown only in view mode at this point. AfterBindData may
            // show it afterwards if basePlugIn allows reject return.
            View.StyleManager.SetVisible(CtrlKey_RejectReturn, "", assignParam.OperationStatus.Equals(OperationStatus.VIEW));
            View.StyleManager.SetEnabled(CtrlKey_RejectReturn, "", visible);
            // The result group and next handler use the statueControl style key, while the other
            // inputs use the default key.
            View.StyleManager.SetEnabled(CtrlKey_AssignResultGroup, "statueControl", visible); //只读时不可编辑
            View.StyleManager.SetEnabled(CtrlKey_NextActHandler, "statueControl", visible);
            View.StyleManager.SetEnabled(CtrlKey_Disposition, "", visible);
            View.StyleManager.SetEnabled(CtrlKey_OpinionId, "", visible);
            this.SetMainBarMenu(visible);
            SetBarItemValidationProperty();
            SetButtonVisible(visible);
            //只读时只给用户查看，不可编辑
            if (assignParam.ApprovalItem != null && assignParam.ApprovalItem.Status.Equals(ApprovalItemStatus.Done))
            {
                View.Model.SetValue(CtrlKey_RejectReturn, assignParam.ApprovalItem.RejectReturn);
                View.GetControl(CtrlKey_RejectReturn).SetValue(assignParam.ApprovalItem.RejectReturn);
                View.GetControl(CtrlKey_Disposition).SetValue(assignParam.ApprovalItem.Disposition);
                SetButtonVisible(false);
            }
        }

        /// <summary>
        /// 设置菜单工具栏标题，老web表单，详情是打开web表单，工具栏是另外进行关联的，原有的工具栏需要进行隐藏动作
        /// </summary>
        /// <param name="isVisible"></param>
        private void SetMainBarMenu(bool isVisible)
        {
            //如果云苍穹移动端打开界面下的审批界面， 就不能代用 这些ParentFormView，界面宽泛些
            IDynamicFormView casePageView = AssignApprovalHelper.GetCasePageView(View);
            // Outside a case page, the workflow bar items follow isVisible and the tbWFSubmit item
            // is bound from the bill's menu metadata. Inside a case page, every workflow bar item
            // is hidden and the page gets an UnlockControlView action for ToolBar.
            if (casePageView == null)
            {
                SetBarItemVisible(isVisible);
                MenuControl menu = View.GetMainMenu();
                BarDataManager barMgr = assignParam.BillFormMetaData.GetLayoutInfo().GetFormAppearance().Menu;
                WorkflowPlugInHelper.SetDynamicBarItem(assignParam.BillFormMetaData, menu, assignParam.ElementControl, barMgr, "tbWFSubmit");
            }
            else
            {
                SetAllBarItemVisible(false);
                JSONArray jsonArray = new JSONArray();
                jsonArray.Add("ToolBar");
                casePageView.AddAction("UnlockControlView", jsonArray);
                // The UnlockControlView action is queued on the case page, so it is pushed there
                // rather than left on this view.
                View.SendDynamicFormAction(casePageView);
            }
        }

        private void SetButtonVisible(bool isVisible)
        {
            // The bottom panel and all four action buttons share the same visibility.
            View.GetControl("FPanelBottom").Visible = isVisible;
            View.GetControl("FBtnWFSubmit").Visible = isVisible;
            View.GetControl("FBtnWFForward").Visible = isVisible;
            View.GetControl("FBtnWFAddsign").Visible = isVisible;
            View.GetControl("FBtnWFPassRound").Visible = isVisible;
        }


        #endregion
        #region 设置工具栏操作
        /// <summary>
        /// 设置工具状态，老web表单，详情是打开web表单，其中工具栏不进行隐藏，进行单独状态设置
        /// </summary>
        /// <param name="isVisible"></param>
        private void SetBarItemVisible(bool isVisible)
        {
            // Bar items missing from the main bar are skipped, so hosts without some of these
            // items still work.
            List<string> barItems = new List<string>() { "tbWFSubmit", "tbWFForward", "tbWFAddsign", "tbWFPassRound", "tbWFShowDiscuss" };
            barItems.ForEach(key =>
            {
                BarItemControl control = (BarItemControl)View.GetMainBarItem(key);
                if (control != null)
                {
                    control.Visible = isVisible;
                }
            });
        }
        /// <summary>
        /// 设置工具状态，老web表单，详情是打开web表单，其中工具栏不进行隐藏，进行单独状态设置
        /// </summary>
        /// <param name="isVisible"></param>
        private void SetAllBarItemVisible(bool isVisible)
        {
            // Also hides the close, ToolBar, process view and chart flow items. It is used when a
            // case page hosts the form and supplies its own toolbar.
            List<string> barItems = new List<string>() { "tbWFSubmit", "tbWFForward", "tbWFAddsign", "tbWFPassRound", "tbWFShowDiscuss",
                "tbWFClose", "ToolBar", Const_tbWFViewProcess, Const_tbWFChartFlowWay};
            barItems.ForEach(key =>
            {
                BarItemControl control = (BarItemControl)View.GetMainBarItem(key);
                if (control != null)
                {
                    control.Visible = isVisible;
                }
            });
        }

        private void SetBarItemValidationProperty()
        {
            // Without a parent, or when no action result matches the selection exactly, the submit
            // validation flag is left unchanged.
            if (View.ParentFormView == null)
            {
                return;
            }
            string actionResult = (this.View.Model.GetValue(CtrlKey_AssignResultGroup) ?? "").ToString();
            AssignResult assignResult = this.assignParam.ApprovalAssign.ApprovalAction.FirstOrDefault(r => r.Id == actionResult);
            
            if (assignResult == null)
            {
                return;
            }
            // Validation on tbWFSubmit is switched on when the selected result's bSave is 0, and
            // off for any other value.
            bool validation = assignResult.bSave == 0;

            // Looks among the parent's child pages for the one whose form id is
            // WF_ApprovalProcess. That page receives the same flag as this view.
            IDynamicFormView layoutView = View.ParentFormView.GetChildenPageIds()
                .Select(pageId => View.ParentFormView.GetView(pageId)).FirstOrDefault(
                    view => view != null && view.BusinessInfo.GetForm().Id == "WF_ApprovalProcess");

            IDynamicFormView[] viewArry = { View, layoutView };
            viewArry.Where(r => r != null).ToList().ForEach(view =>
            {
                // The menu's FormState is read by reflection, whether public or not, and the
                // validation property of tbWFSubmit is set on that state directly.
                var menu = view.GetMainMenu();
                var pi = menu.GetType().GetProperty("FormState", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                var realFormState = (IDynamicFormState)pi.GetValue(menu, null);
                realFormState.SetBarItemProperty("", "tbWFSubmit", "validation", validation);
            });

            if (layoutView != null)
            {//需要把变更发送到老的页面，否则老的界面最后的validation值会被修改回原先的默认的
                View.SendDynamicFormAction(layoutView);
            }
        }

        private void ShowDiscuss()
        {
            // The feedback item is docked right. Its caption then shows the unread discussion
            // count: with 3 unread it reads as the feedback text followed by (3), and with none it
            // is the plain text.
            WorkflowPlugInHelper.SetMenuDockRight(View, "tbWFShowDiscuss");
            IDynamicFormView casePageView = AssignApprovalHelper.GetCasePageView(View);
            BarItemControl tbWFShowDiscuss = casePageView == null ? View.GetBarItem("", "tbWFShowDiscuss") : casePageView.GetBarItem("", "tbWFShowDiscuss");
            if (tbWFShowDiscuss != null)
            {
                long lDiscussUnReadMsgID = ProcManageServiceHelper.GetDiscussUnReadCount(base.Context, assignParam.ProcInstId);
                if (lDiscussUnReadMsgID > 0)
                {
                    tbWFShowDiscuss.Text = ResManager.LoadKDString("反馈", "002406030033704", SubSystemType.Workflow) + string.Format("({0})", lDiscussUnReadMsgID.ToString());
                }
                else
                {
                    tbWFShowDiscuss.Text = ResManager.LoadKDString("反馈", "002406030033704", SubSystemType.Workflow);
                }
            }
        }
        #endregion

        #region 附件附件上传事件

        private FormMetadata WfAttachMetadata
        {
            get
            {
                // Metadata for WF_Attachment is fetched from the form metadata cache on first use
                // and kept for the life of this plug-in.
                if (this._wfAttachMetadata == null)
                {
                    this._wfAttachMetadata = FormMetaDataCache.GetCachedFormMetaData(base.Context, "WF_Attachment");
                }
                return this._wfAttachMetadata;
            }
        }


        /// <summary>
        /// 加载附件列表
        /// </summary>
        /// <param name="key">附件列表控件Key</param>
        private void LoadAttachmentList(string key)
        {
            Control attachListControl = View.GetControl(key);
            if (attachListControl == null)
            {
                return;
            }
            // The list is hidden when the item status is set or in view mode, but its value is
            // still loaded below.
            if (assignParam.ApprovalItemStatus != ApprovalItemStatus.NOTSET || assignParam.OperationStatus == OperationStatus.VIEW)
            {
                attachListControl.Visible = false;//流程邮件超链接进入审批界面是新增状态，此时需要根据状态设置附件是否可见
            }
            // With a non-database storage type, the control's upload, extension and download URLs
            // point at the file upload service endpoints.
            if (base.View.Model.GetFileStorgaeType() != 0)
            {
                attachListControl.SetCustomPropertyValue("ExtandUrl", "FileUpLoadServices/FileService.svc/upload2attachment/");
                attachListControl.SetCustomPropertyValue("UpUrl", "FileUpLoadServices/FileServiceHandler.ashx?method=upload2attachment");
                attachListControl.SetCustomPropertyValue("ExDownLoadUrl", "FileUpLoadServices/download.aspx");
            }
                       
            // Loads only rows whose assign id and session id both match this assignment, passed as
            // ANSI string parameters.
            QueryBuilderParemeter queryPara = new QueryBuilderParemeter
            {
                FormId = "WF_Attachment",
                FilterClauseWihtKey = "FASSIGNID=@FASSIGNID AND FSESSIONID=@FSESSIONID"
            };
            queryPara.SqlParams.Add(new SqlParam("@FASSIGNID", KDDbType.AnsiString, this.assignParam.AssignId));
            queryPara.SqlParams.Add(new SqlParam("@FSESSIONID", KDDbType.AnsiString, this.assignParam.AttachSessionId));
                        
            DynamicObject[] attaDynObjs = BusinessDataServiceHelper.Load(Context, WfAttachMetadata.BusinessInfo.GetDynamicObjectType(), queryPara);

            LoadAttachmentList(base.View, attachListControl, attaDynObjs);
        }

        private void LoadAttachmentList(IDynamicFormView view, Control attachListControl, DynamicObject[] attaDynObjs)
        {
            JSONObject jsonValue = new JSONObject();
            // The control value has OldValue null and NewValue holding one entry per row. The list
            // is therefore replaced as a whole each time it is loaded.
            jsonValue[OldValue] = null;
            JSONArray jsonValues = new JSONArray();
            foreach (DynamicObject item in attaDynObjs)
            {
                JSONObject newFileInfo = new JSONObject();
                string attachmentName = ObjectUtils.GetString(item[AttachmentName]);
                newFileInfo[FileName] = attachmentName;
                string fileId = ObjectUtils.GetString(item[FileId]);//附件存储平台或数据库的服务端文件标识，非文件服务附件须为空
                string attaId = ObjectUtils.GetString(item[AttaId]);
                // Database-stored rows have no FileID, so the server file name becomes "id name",
                // for example "12345 report.pdf". FilePreviewForFileUpdateField splits such a name
                // at the first space.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(fileId))
                {
                    fileId = $"{attaId} {attachmentName}";
                }
                newFileInfo[ServerFileName] = fileId;
                //附件列表控件必须通过唯一标识删除附件
                newFileInfo[AttaKey] = attaId;
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(item[AttachmentSize]))
                {
                    // AttachmentSize is stored in kilobytes and the control expects bytes, so 2.5
                    // becomes 2560. A blank size shows as 0.
                    newFileInfo[FileLength] = Convert.ToInt64(decimal.Parse(item[AttachmentSize].ToString()) * Unit);
                }
                else
                {
                    newFileInfo[FileLength] = 0;
                }
                jsonValues.Add(newFileInfo);
            }
            jsonValue[NewValue] = jsonValues;
            attachListControl.SetValue(jsonValue);
            //控制附件列表下载删除是否可用
            this.InitFileMenuStatus(attachListControl);
        }

        /// <summary>
        /// 初始化文件控件菜单栏状态
        /// </summary>
        /// <param name="attachListControl">附件列表控件</param>
        private void InitFileMenuStatus(Control attachListControl)
        {
            // Upload, download, online view and delete are always enabled here, whatever the form
            // status.
            attachListControl.SetCustomPropertyValue("IsCanUpload", true);
            attachListControl.SetCustomPropertyValue("IsCanDownland", true);
            attachListControl.SetCustomPropertyValue("IsCanOnlineView", true);
            attachListControl.SetCustomPropertyValue("IsCanDelete", true);
        }

        private void FileUploadCustomEvent(string key, string eventArgs)
        {
            //表单attachment事件已经走逻辑了,
            AttachmentListAppearance attachmentListAppearance = (base.View as Kingdee.BOS.Web.DynamicForm.AbstractDynamicWebFormView).BillLayoutInfo.GetAppearance(key) as AttachmentListAppearance;
            // Only attachment lists that are not in list display style are handled. Other
            // appearances, or a missing one, return at once.
            if (null == attachmentListAppearance || attachmentListAppearance.IsListDisplayStyle)
            {
                return;
            }

            Control attachmentListControl = View.GetControl(attachmentListAppearance.Key);
            // Upload and delete are re-enabled before the payload is checked, so even an empty or
            // invalid event unlocks the control.
            attachmentListControl.SetCustomPropertyValue("IsCanUpload", true);
            attachmentListControl.SetCustomPropertyValue("IsCanDelete", true);

            if (eventArgs.IsNullOrEmptyOrWhiteSpace())
            {
                return;
            }
            JSONObject jsonArgs = KDObjectConverter.DeserializeObject<JSONObject>(eventArgs);
            if (jsonArgs == null || !jsonArgs.ContainsKey(FileInfos))
            {
                return;
            }
            JArray fileDatas = jsonArgs[FileInfos] as JArray;
            if (fileDatas.IsEmpty())
            {
                return;
            }
            DynamicObjectCollection coll = new DynamicObjectCollection(this.WfAttachMetadata.BusinessInfo.GetDynamicObjectType());

            // A single batch id is shared by every row saved from this one event.
            string sessionBatchId = Guid.NewGuid().ToString();
            foreach (var data in fileDatas)
            {
                string serverFileName = ObjectUtils.GetString(data[ServerFileName]);
                // A blank server file name or a file name rejected by the white list throws. Rows
                // are only saved after the loop, so nothing from the event is stored.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(serverFileName))
                {
                    throw new KDException("BOS", ResManager.LoadKDString("附件上传发生未知异常，附件唯一标识ServerFileName参数值为空。", "002014030035360", SubSystemType.BOS));
                }

                string fileName = ObjectUtils.GetString(data[FileName]);
                FileServiceResult valResult = FileServerHelper.ValidateWhiteList(base.Context, fileName);
                if (!valResult.Success)
                {
                    throw new KDException("BOS", string.Format(ResManager.LoadKDString("附件上传失败，{0}", "00215536030036151", SubSystemType.BOS), valResult.Message));
                }

                DynamicObject newRow = new DynamicObject(this.WfAttachMetadata.BusinessInfo.GetDynamicObjectType());
                // With database storage, the uploaded temp file is read into the Attachment field
                // and deleted, and a thumbnail id is kept for images. Otherwise only the storage
                // type and the file service id are stored.
                if (this._fileStorageType == 0)
                {
                    //缩略图的处理
                    var file = this.GetFile(serverFileName);
                    newRow[Attachment] = file.Item1;
                    newRow[ThumbnailId] = file.Item2;
                }
                else
                {
                    newRow[FileStorage] = this._fileStorageType;
                    newRow[FileId] = serverFileName;
                }
                //扩展名
                int extPos = fileName.LastIndexOf('.');
                if (extPos >= 0)
                {
                    newRow[ExtName] = fileName.Substring(extPos);
                }
                newRow[AttachmentName] = fileName;
                // The byte count is converted to kilobytes and rounded to two places: 1536 bytes
                // become 1.50. A FileBytesLength that is not numeric makes decimal.Parse throw.
                newRow[AttachmentSize] = Math.Round(decimal.Parse(ObjectUtils.GetString(data[FileBytesLength])) / Unit, 2);
                newRow[AllowDownLoad] = true;
                newRow[CstAssignId] = this.assignParam.AssignId; //默设置
                newRow[CstSessionId] = this.assignParam.AttachSessionId; //根据sessionID来加载出关联的文件
                newRow[CstSessionBatchId] = sessionBatchId;
                newRow[FCreatorId_Id] = Convert.ToInt32(base.Context.UserId);
                newRow[FCreateDate] = TimeServiceHelper.GetSystemDateTime(base.Context);
                // The modifier and modify date copy the creator and create date just set.
                newRow[FModifierId_Id] = newRow[FCreatorId];
                newRow[FModifyDate] = newRow[FCreateDate];

                coll.Add(newRow);
            }

            if (coll.Count > 0)
            {
                // Rows are saved in one call, and the list is then reloaded from the database
                // rather than from the client payload.
                BusinessDataServiceHelper.Save(base.Context, coll.ToArray());
                this.LoadAttachmentList(key);
            }
        }

        /// <summary>
        /// 获取客户端上传的文件，如果是图片文件则会转换
        /// </summary>
        /// <param name="serverName"></param>
        /// <returns>
        /// Item1文件的byte
        /// Item2缩略图标识 存储到缩略图表中的ID
        /// </returns>
        private Tuple<byte[], string> GetFile(string serverName)
        {
            string uploadFolder = HttpContext.Current.Server.MapPath("FileUpLoadServices\\UploadFiles");
            string path = HttpContext.Current.Server.MapPath("FileUpLoadServices\\UploadFiles\\" + serverName);
            // The mapped path must lie inside UploadFiles and exist. A name such as
            // "..\\web.config" fails the folder check and throws, like a missing file.
            if (!IsPathInFolder(uploadFolder, path) || !File.Exists(path))
            {
                throw new KDException("GetFile", string.Format(ResManager.LoadKDString("路径为“{0}”的文件不存在。", "002011030031776", SubSystemType.BOS), path));
            }
            // The finally block deletes the uploaded temp file whether or not reading or thumbnail
            // creation succeeds.
            try
            {
                byte[] file;
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    using (BinaryReader br = new BinaryReader(fs))
                    {
                        file = br.ReadBytes(Convert.ToInt32(fs.Length));
                    }
                }

                //缩略图的处理
                var nailId = this.ConvertNail(this.Context, path);

                return new Tuple<byte[], string>(file, nailId);
            }
            finally
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
        }

        private static bool IsPathInFolder(string folder, string path)
        {
            // The root is normalized with exactly one trailing separator, so
            // "...\\UploadFiles2\\x" does not count as inside "...\\UploadFiles". The comparison
            // ignores case.
            string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 如果是图片则等比压缩，不是图片则返回空字符串
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private string ConvertNail(Context ctx, string filePath)
        {
            try
            {
                // Only document types that DocumentTypeHelper marks for thumbnails are converted.
                // Every other type returns an empty id at once.
                string extension = System.IO.Path.GetExtension(filePath);
                DocumentType doctype = DocumentTypeHelper.GetDocumentType(extension);

                if (!DocumentTypeHelper.NeedConvertToNail(doctype))
                    return string.Empty;

                #region 获取文件路径 
                string fpath = Path.GetDirectoryName(filePath);
                // The resized copy is written next to the original under the name "Nail" + a new
                // GUID + the original extension, so it cannot overwrite the upload.
                string fname = "Nail" + Guid.NewGuid() + extension;
                string newfile = Path.Combine(fpath, fname);
                #endregion

                #region 生成缩略图 
                string condition = string.Empty;
                int width = 0;
                int height = 0;

                // Resizing reports the size condition and the width and height. These are stored
                // with the thumbnail content under a fresh GUID.
                ResizePicture.Convert(filePath, newfile, ref condition, out width, out height);
                #endregion

                #region 获取文件内容 
                // If resizing produced no file, the upload proceeds without a thumbnail.
                if (!File.Exists(newfile))
                    return string.Empty;

                byte[] thumbnailContent;
                using (FileStream fs = new FileStream(newfile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    using (BinaryReader br = new BinaryReader(fs))
                    {
                        thumbnailContent = br.ReadBytes(Convert.ToInt32(fs.Length));
                    }
                }
                #endregion  

                #region 保存到文件服务器 
                NailFileInfo uploadInfo = new NailFileInfo
                {
                    ThumbnailId = Guid.NewGuid().ToString(),
                    ThumbnailContent = thumbnailContent,
                    MasterWidth = width,
                    MasterHeight = height,
                    ThumbnailSizeArg = condition
                };
                FileServerHelper.SaveNailInfo(ctx, uploadInfo);
                File.Delete(newfile);
                return uploadInfo.ThumbnailId;
                #endregion
            }
            catch (Exception ex)
            {
                LoggerWithContext.Error(this.Context, "BOS", "图片压缩失败，原图路径为：" + filePath, ex);
            }

            return string.Empty;
        }

        /// <summary>
        /// 删除附件
        /// </summary>
        /// <param name="key"></param>
        /// <param name="eventArgs"></param>
        private void FileDeleteCustomEvent(string key, string eventArgs)
        {
            AttachmentListAppearance attachmentListAppearance = (base.View as Kingdee.BOS.Web.DynamicForm.AbstractDynamicWebFormView).BillLayoutInfo.GetAppearance(key) as AttachmentListAppearance;
            if (null == attachmentListAppearance || attachmentListAppearance.IsListDisplayStyle)
            {
                return;
            }
            // An empty payload, or one without FileInfos or with no files, returns without asking
            // the user.
            if (eventArgs.IsNullOrEmptyOrWhiteSpace())
            {
                return;
            }
            var jsonArgs = KDObjectConverter.DeserializeObject<JSONObject>(eventArgs);
            if (jsonArgs == null || !jsonArgs.ContainsKey(FileInfos))
            {
                return;
            }

            var fileDatas = jsonArgs[FileInfos] as JArray;
            if (fileDatas == null || fileDatas.Count <= 0)
            {
                return;
            }
            //根据操作结果需要设置该控件刷新（例如：删除）
            View.ShowMessage(ResManager.LoadKDString("是否确认删除附件？", "002011000006296", SubSystemType.BOS),
                MessageBoxOptions.YesNo, (msgResult) =>
                {
                    if (msgResult == MessageBoxResult.Yes)
                    {
                        this.DeleteAttachments(key, fileDatas);
                    }
                });
        }

        /// <summary>
        /// 删除附件
        /// </summary>
        /// <param name="key">附件列表控件Key</param>
        /// <param name="fileDatas">控件序列化内容</param>
        private void DeleteAttachments(string key, JArray fileDatas)
        {
            string[] attaIDs = fileDatas.Select(m => ObjectUtils.GetString(m[AttaKey])).ToArray();
            // A single entry without an id is reset by reloading the list from the database,
            // without deleting anything.
            if (attaIDs.Length == 1 && ObjectUtils.IsNullOrEmptyOrWhiteSpace(attaIDs[0]))
            {
                this.LoadAttachmentList(key);
                return;
            }
            // Only rows whose assign id and attachment session id match the current ones count.
            // Ids from other assignments are ignored, and if none match, nothing happens.
            var attachDataArray = BusinessDataServiceHelper.Load(Context, attaIDs, this.WfAttachMetadata.BusinessInfo.GetDynamicObjectType())
                .Where(m => StringUtils.EqualsIgnoreCase(ObjectUtils.Object2String(m[CstAssignId]), this.assignParam.AssignId)
                    && StringUtils.EqualsIgnoreCase(ObjectUtils.Object2String(m[CstSessionId]), this.assignParam.AttachSessionId)).ToArray();
            if (ListUtils.IsEmpty(attachDataArray))
            {
                return;
            }

            OperateResultCollection results = new OperateResultCollection();
            foreach (var data in fileDatas)
            {
                string attaId = ObjectUtils.GetString(data[AttaKey]);
                // m[0] is the row's first property, compared with the id the client sent. Each
                // match is deleted one by one together with its thumbnail record.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(attaId) && attachDataArray.Any(m => attaId.EqualsIgnoreCase(ObjectUtils.Object2String(m[0]))))
                {
                    BusinessDataServiceHelper.Delete(Context, new[] { attaId }, this.WfAttachMetadata.BusinessInfo.GetDynamicObjectType());
                    this.DeleteNailInfoByAttachmentId(base.Context, attaId);
                    //删除文件服务或第三方文件服务器的文件
                    DynamicObject dataEntity = attachDataArray.FirstOrDefault(m => attaId.EqualsIgnoreCase(ObjectUtils.Object2String(m[0])));
                    if (dataEntity != null)
                    {
                        string fileStorage = ObjectUtils.Object2String(dataEntity[FileStorage]);
                        string fileId = ObjectUtils.Object2String(dataEntity["FileId"]);
                        // Rows kept in the database (storage "0") or without a file id need no
                        // remote delete. A failed delete on the file service is logged but not
                        // shown to the user.
                        if (fileStorage != "0" && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(fileId))
                        {
                            //删除由[文件服务]创建的数据
                            TFileInfo tFileInfo = new TFileInfo() { CTX = Context, FileId = fileId };
                            FileServiceResult result = FileServiceContainer.GetUpDownloadService().Delete(tFileInfo);
                            if (!result.Success)
                            {
                                LoggerWithContext.Error(base.Context, "BOS", result.Message, null);
                            }
                        }
                    }
                }
            }

            // The message depends on how many entries the results collection holds: none gives the
            // success notice, one its error message, more the batch tips form. The list is
            // reloaded in every case.
            if (results.Count <= 0)
            {
                View.ShowMessage(ResManager.LoadKDString("附件删除成功。", "002011000006295", SubSystemType.BOS));
            }
            else if (results.Count == 1)
            {
                View.ShowErrMessage(results[0].Message);
            }
            else if (results.Count >= 2)
            {
                View.ShowOperateResult(results, "BOS_BillBatchTips");
            }
            this.LoadAttachmentList(key);
        }

        private void DeleteNailInfoByAttachmentId(Context ctx, string attachmentId)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(attachmentId))
            {
                return;
            }
            // Removes thumbnail rows referenced by the attachment with this id, using a parameter
            // for the id.
            SqlParam sqlParam = new SqlParam("@FID", KDDbType.String, attachmentId);
            DBServiceHelper.Execute(ctx, "DELETE T_BAS_Thumbnail WHERE FThumbnailId in (SELECT FThumbnailId FROM T_BAS_Attachment WHERE FID = @FID)", new List<SqlParam> { sqlParam });
        }

        /// <summary>
        /// 附件列表-下载按钮事件
        /// </summary>
        /// <param name="key">附件列表控件Key</param>        
        private void FileDownloadCustomEvent(string key, string eventArgs)
        {
            if (eventArgs.IsNullOrEmptyOrWhiteSpace())
            {
                return;
            }
            // Flow control stops every download with the platform message before the field type is
            // even examined.
            if (FileServerHelper.GetIsFlowControlled(base.Context))
            {
                View.ShowErrMessage(MessageResource.FlowControlledMessage);
                return;
            }
            AttachmentListAppearance attachmentListAppearance = (base.View as Kingdee.BOS.Web.DynamicForm.AbstractDynamicWebFormView).BillLayoutInfo.GetAppearance(key) as AttachmentListAppearance;
            // A non-list-style attachment list is downloaded through its FileInfos payload and
            // returns here.
            if (null != attachmentListAppearance && !attachmentListAppearance.IsListDisplayStyle)
            {
                this.FileDownloadForAttachmentList(eventArgs);
                return;
            }

            string serverFileName;
            // The argument is either JSON holding ServerFileName or the bare server file name
            // itself.
            if (eventArgs.Trim().StartsWith("{"))
            {//图片控件前端的参数从版本“7.2.208.15.9”开始变更
                var jsonParams = KDObjectConverter.DeserializeObject<JSONObject>(eventArgs);
                if (jsonParams == null || !jsonParams.ContainsKey(ServerFileName))
                {
                    return;
                }
                serverFileName = ObjectUtils.GetString(jsonParams[ServerFileName]);
            }
            else
            {
                serverFileName = eventArgs;
            }

            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(serverFileName))
            {
                return;
            }

            Field field = base.View.BillBusinessInfo.GetField(key);
            ProxyField proxyField = field as ProxyField;
            // A proxy field is dispatched by its ControlField type, using the control field's own
            // key for file-update fields. Fields of other types get no download.
            if (proxyField != null)
            {
                if (proxyField.ControlField is AttachmentField)
                {
                    this.FileDownloadForAttachmentField(serverFileName);
                    return;
                }
                if (proxyField.ControlField is FileUpdateField)
                {
                    this.FileDownloadForFileUpdateField(proxyField.ControlField.Key, serverFileName);
                    return;
                }
            }
            else if (field is AttachmentField)
            {
                this.FileDownloadForAttachmentField(serverFileName);
                return;
            }
            else if (field is FileUpdateField)
            {
                this.FileDownloadForFileUpdateField(key, serverFileName);
                return;
            }
        }

        /// <summary>
        /// 附件列表-下载
        /// </summary>
        /// <param name="eventArgs">客户端传过来的参数</param>
        private void FileDownloadForAttachmentList(string eventArgs)
        {
            var jsonParams = KDObjectConverter.DeserializeObject<JSONObject>(eventArgs);
            if (jsonParams == null || !jsonParams.ContainsKey(FileInfos))
            {
                return;
            }
            var fileDatas = jsonParams[FileInfos] as JArray;
            if (fileDatas == null || fileDatas.Count <= 0)
            {
                return;
            }

            // Only non-blank ids are loaded. One loaded row is downloaded singly, and any other
            // count goes through the batch download.
            List<string> attachIDs = new List<string>();
            foreach (var value in fileDatas)
            {
                string attaId = ObjectUtils.GetString(value[AttaKey]);
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(attaId))
                {
                    attachIDs.Add(attaId);
                }
            }
            if (attachIDs.Count <= 0)
            {
                return;
            }

            DynamicObject[] selectItems = BusinessDataServiceHelper.Load(Context, attachIDs.ToArray(), this.WfAttachMetadata.BusinessInfo.GetDynamicObjectType());
            var downloadService = new AttachmentDownloadService(View);
            if (selectItems.Length == 1)
            {
                downloadService.DownLoadAttachment(selectItems.FirstOrDefault());
            }
            else
            {
                downloadService.DownLoadAttachments(selectItems, null);
            }
        }

        /// <summary>
        /// 附件列表-下载(文件更新与附件数据库字段)-文件服务或第三方文件服务器下载方法
        /// </summary>
        /// <param name="key">附件控件标识</param>
        /// <param name="serverFileName">服务器端文件名</param>
        private void FileDownloadForFileUpdateField(string key, string serverFileName)
        {
            // The database-stored file is first written to the temp folder by GetFilePath. Its
            // physical path is then served with the withWatermark flag set to 1.
            var path = GetFilePath(key, serverFileName);
            var url = FileServerHelper.GetDownloadUrl(base.Context, DownloadIdType.Physical, path, new Dictionary<string, object>() { { "withWatermark", "1" } });
            ViewCommonAction.ShowWebURL(View, url);
        }

        /// <summary>
        /// 附件列表-下载(附件数据库字段)-文件服务或第三方文件服务器下载方法
        /// </summary>
        /// <param name="fileId">文件标识</param>
        private void FileDownloadForAttachmentField(string fileId)
        {
            // For attachment fields the server file name is already a file service id, so a
            // FileUrl download address is built from it directly.
            string url = FileServerHelper.GetDownloadUrl(base.Context, DownloadIdType.FileUrl, fileId, null);
            ViewCommonAction.ShowWebURL(View, url);
        }

        /// <summary>
        /// 图片下载
        /// </summary>
        /// <param name="key">图片控件标识</param>
        /// <param name="eventArgs">客户端传过来的参数</param>
        private void ImageDownload(string key, string eventArgs)
        {
            Field field = base.View.BillBusinessInfo.GetField(key);
            if (field == null)
            {
                return;
            }
            string url = string.Empty;
            // Database image fields are written to a temp file first. File-server and picture
            // fields use the ServerFileName from the event. Proxy fields are resolved by their
            // control field, and unsupported types produce no URL and open nothing.
            if (field is ImageField)
            {
                url = GetDbImageDownloadUrl(key);
            }
            else if (field is ImageFileServerField || field is PictureField)
            {
                url = GetFsImageDownloadUrl(key, eventArgs);
            }
            else if (field is ProxyField)
            {
                if (field.ControlField is ImageField)
                {
                    url = GetDbImageDownloadUrl(field.ControlField.Key);
                }
                else if (field.ControlField is ImageFileServerField || field.ControlField is PictureField)
                {
                    url = GetFsImageDownloadUrl(field.ControlField.Key, eventArgs);
                }
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(url))
            {
                ViewCommonAction.ShowWebURL(View, url);
            }
        }

        /// <summary>
        /// 获取文件服务器图片的下载地址
        /// </summary>
        /// <param name="key">图片控件标识</param>
        /// <param name="eventArgs">客户端传过来的参数</param>
        /// <returns>下载地址</returns>
        private string GetFsImageDownloadUrl(string key, string eventArgs)
        {
            string url = string.Empty;
            // Returns an empty string when the payload or its ServerFileName is missing or blank.
            if (eventArgs.IsNullOrEmptyOrWhiteSpace())
            {
                return url;
            }
            JSONObject jsonParams = KDObjectConverter.DeserializeObject<JSONObject>(eventArgs);
            if (jsonParams == null || !jsonParams.ContainsKey(ServerFileName))
            {
                return url;
            }
            string fileId = ObjectUtils.GetString(jsonParams[ServerFileName]);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(fileId))
            {
                return url;
            }
            url = FileServerHelper.GetDownloadUrl(base.Context, DownloadIdType.FileUrl, fileId, null);
            return url;
        }

        /// <summary>
        /// 获取数据库图片的下载地址
        /// </summary>
        /// <param name="key">图片控件标识</param>
        /// <returns>下载地址</returns>
        private string GetDbImageDownloadUrl(string key)
        {
            string url = string.Empty;
            // Returns an empty string when the field holds no bytes.
            byte[] imageBytes = this.Model.GetValue(key) as byte[];
            if (imageBytes == null)
            {
                return url;
            }
            // A new GUID name with .jpg is written in the temp path. FileMode.CreateNew would fail
            // on an existing name, which the GUID avoids.
            string fileName = Guid.NewGuid() + ".jpg";
            string path = PathUtils.GetPhysicalPath(KeyConst.TEMPFILEPATH, fileName);
            using (FileStream fs = new FileStream(path, FileMode.CreateNew, FileAccess.Write, FileShare.ReadWrite))
            {
                fs.Write(imageBytes, 0, imageBytes.Length);
            }
            return FileServerHelper.GetDownloadUrl(base.Context, DownloadIdType.Physical, path, new Dictionary<string, object>() { { "withWatermark", "1" } });
        }
        #endregion

        #region 附件预览事件

        /// <summary>
        /// 平台参数对象
        /// </summary>
        private DynamicObject BosPlatformParameter
        {
            get
            {
                if (this._bosPlatformParameter == null)
                {
                    // Loads the BOS_PlatformConfig parameter object once per plug-in instance. All
                    // preview flags read from this single object.
                    this._bosPlatformParameter = SystemParameterServiceHelper.Load(base.Context, 0L,
                        0L, "BOS_PlatformConfig",
                        0L, true);
                }
                return this._bosPlatformParameter;
            }
        }


        /// <summary>
        /// 是否启用本地文件打开文件
        /// </summary>
        private bool IsEnableLocalFileOpen
        {
            get
            {
                // The flag is false unless the parameter exists and IsEnableLocalResOpen converts
                // to true. The result is cached after the first read.
                if (!this._isEnableLocalFileOpen.HasValue)
                {
                    this._isEnableLocalFileOpen = false;
                    if (this.BosPlatformParameter != null)
                    {
                        var paraValue = this.BosPlatformParameter["IsEnableLocalResOpen"];
                        if (paraValue != null && Convert.ToBoolean(paraValue))
                        {
                            this._isEnableLocalFileOpen = true;
                        }
                    }
                }
                return this._isEnableLocalFileOpen.Value;
            }
        }

        /// <summary>
        /// 本地文件服务是否支持图片预览
        /// </summary>
        private bool IsLocalSerSupportPicture
        {
            get
            {
                // Unlike the flags around it, this value is not cached and is read from the
                // parameter object on every call.
                if (this.BosPlatformParameter == null)
                {
                    return false;
                }
                var paraValue = this.BosPlatformParameter["SupportPicture"];
                if (paraValue == null)
                {
                    return false;
                }
                return Convert.ToBoolean(paraValue);
            }
        }

        /// <summary>
        /// 是否启用其他文档查看服务
        /// </summary>
        private bool IsUseOtherViewService
        {
            get
            {
                // Cached in the same way: false unless IsUseOtherViewService is set and true.
                if (!this._isUseOtherViewService.HasValue)
                {
                    this._isUseOtherViewService = false;
                    if (this.BosPlatformParameter != null)
                    {
                        var paraValue = this.BosPlatformParameter["IsUseOtherViewService"];
                        if (paraValue != null && Convert.ToBoolean(paraValue))
                        {
                            this._isUseOtherViewService = true;
                        }
                    }
                }
                return this._isUseOtherViewService.Value;
            }
        }

        /// <summary>
        /// 是否全屏分屏
        /// </summary>
        protected bool IsFullScreenOnlinePreview
        {
            get
            {
                // Also cached, and exposed as protected so subclasses can read the full-screen
                // preview option.
                if (!this._isFullScreenOnlinePreview.HasValue)
                {
                    this._isFullScreenOnlinePreview = false;
                    if (this.BosPlatformParameter != null)
                    {
                        var paraValue = this.BosPlatformParameter["IsFullScreenOnlinePreview"];
                        if (paraValue != null && Convert.ToBoolean(paraValue))
                        {
                            this._isFullScreenOnlinePreview = true;
                        }
                    }
                }
                return this._isFullScreenOnlinePreview.Value;
            }
        }

        /// <summary>
        /// 其他文档查看服务是否支持PC
        /// </summary>
        private bool IsOtherViewServiceSupportPc
        {
            get
            {
                // Cached. It is true only when the SupportPC option is set, which decides whether
                // third-party preview may serve this form.
                if (!this._isOtherViewServiceSupportPc.HasValue)
                {
                    this._isOtherViewServiceSupportPc = false;
                    if (this.BosPlatformParameter != null)
                    {
                        var paraValue = this.BosPlatformParameter["SupportPC"];
                        if (paraValue != null && Convert.ToBoolean(paraValue))
                        {
                            this._isOtherViewServiceSupportPc = true;
                        }
                    }
                }
                return this._isOtherViewServiceSupportPc.Value;
            }
        }

        /// <summary>
        /// 在线预览是否支持打印
        /// </summary>
        private bool IsOnLinePrint
        {
            get
            {
                // Always false, and passed to every SetAuth call as its print argument.
                return false;
            }
        }

        /// <summary>
        /// 预览文件入口
        /// </summary>
        /// <param name="key">附件字段Key</param>
        /// <param name="eventArgs">客户端上传的参数内容</param>
        private void FilePreviewCustomEvent(string key, string eventArgs)
        {
            if (eventArgs.IsNullOrEmptyOrWhiteSpace())
            {//客户端传过来空时，返回
                return;
            }
            AttachmentListAppearance attachmentListAppearance = (base.View as Kingdee.BOS.Web.DynamicForm.AbstractDynamicWebFormView).BillLayoutInfo.GetAppearance(key) as AttachmentListAppearance;
            // A non-list-style attachment list is previewed through its FileInfos payload. Other
            // fields need a ServerFileName and are dispatched by field type, just as for
            // downloads.
            if (null != attachmentListAppearance && !attachmentListAppearance.IsListDisplayStyle)
            {
                FilePreviewForAttachmentList(eventArgs);
                return;
            }
            JSONObject jsonArgs = KDObjectConverter.DeserializeObject<JSONObject>(eventArgs);
            if (jsonArgs == null)
            {
                return;
            }
            if (!jsonArgs.ContainsKey(ServerFileName))
            {
                return;
            }
            string serverFileName = ObjectUtils.GetString(jsonArgs[ServerFileName]);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(serverFileName))
            {
                return;
            }

            Field field = base.View.BillBusinessInfo.GetField(key);
            ProxyField proxyField = field as ProxyField;
            if (proxyField != null)
            {
                if (proxyField.ControlField is AttachmentField)
                {
                    this.FilePreviewForAttachmentField(serverFileName);
                    return;
                }
                if (proxyField.ControlField is FileUpdateField)
                {
                    this.FilePreviewForFileUpdateField(proxyField.ControlField.Key, serverFileName);
                    return;
                }
            }
            else if (field is AttachmentField)
            {
                this.FilePreviewForAttachmentField(serverFileName);
                return;
            }
            else if (field is FileUpdateField)
            {
                this.FilePreviewForFileUpdateField(key, serverFileName);
                return;
            }
        }

        /// <summary>
        /// 附件预览
        /// </summary>
        /// <param name="eventArgs">客户端传过来的参数</param>
        private void FilePreviewForAttachmentList(string eventArgs)
        {
            var jsonParams = KDObjectConverter.DeserializeObject<JSONObject>(eventArgs);
            if (jsonParams == null || !jsonParams.ContainsKey(FileInfos))
            {
                return;
            }
            var fileDatas = jsonParams[FileInfos] as JArray;
            if (fileDatas == null || fileDatas.Count <= 0)
            {
                return;
            }
            // Only the first selected file is previewed, even when several were sent.
            JToken fileData = fileDatas[0];
            string attaId = ObjectUtils.GetString(fileData[AttaKey]);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(attaId))
            {
                return;
            }

            DynamicObject[] selectItems = BusinessDataServiceHelper.Load(Context, new[] { attaId }, this.WfAttachMetadata.BusinessInfo.GetDynamicObjectType());
            if (ListUtils.IsEmpty(selectItems))
            {
                return;
            }
            DynamicObject selectItem = selectItems.FirstOrDefault();
            string fileStorage = ObjectUtils.Object2String(selectItem[FileStorage]);
            string attName = ObjectUtils.Object2String(selectItem[AttachmentName]);
            string fileId = ObjectUtils.Object2String(selectItem[FileId]);

            // The preview request uses the attachment id and name with the PreviewWf type and
            // attachtype set to wf.
            FilePreviewInfo filePreviewInfo = new FilePreviewInfo(FilePreviewType.PreviewWf, attaId, attName, new Dictionary<string, object>() { { "attachtype", "wf" } });

            FileServerHelper.PreviewFile(new FilePreviewArgs().SetArgs(View, PreviewSource.Attachment, this.BosPlatformParameter).SetAuth(true, IsOnLinePrint),
                new List<FilePreviewInfo>() { filePreviewInfo });
        }

        /// <summary>
        /// 附件列表-在线预览(附件数据库字段)
        /// </summary>
        /// <param name="fileId">文件标识</param>
        private void FilePreviewForAttachmentField(string fileId)
        {
            // The file record is cached in the area cache under "kdFile" plus the id. A cache miss
            // loads it by id and stores it only if it was found.
            object obj = CacheUtil.GetCache(base.Context.GetAreaCacheKey(), "GetKdFilesFromCache", "kdFile" + fileId);
            KDFile kdFile = obj as KDFile;
            if (kdFile == null)
            {
                kdFile = FileServerHelper.FindById(base.Context, fileId);
                if (kdFile != null)
                {
                    CacheUtil.SetCache(base.Context.GetAreaCacheKey(), "GetKdFilesFromCache", "kdFile" + kdFile.ID, kdFile);
                }
            }

            string fileName = string.Empty;
            if (kdFile != null)
            {
                fileName = kdFile.Name;
            }
            // A blank id, or a file that could not be found and so has no name, shows an error. A
            // name without an extension shows a message instead of a preview.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(fileId)
                || ObjectUtils.IsNullOrEmptyOrWhiteSpace(fileName))
            {
                View.ShowErrMessage(ResManager.LoadKDString("预览失败，文件编码或文件名为空，请关闭单据重新尝试。", "002130030033298", SubSystemType.BOS));
                return;
            }

            string extName = System.IO.Path.GetExtension(fileName);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(extName))
            {
                View.ShowMessage(ResManager.LoadKDString("预览失败，文件后缀为空，请检查文件是否有误。", "002011000005234", SubSystemType.BOS));
                return;
            }

            FilePreviewInfo filePreviewInfo = new FilePreviewInfo(FilePreviewType.PreviewFileServer, fileId, fileName, new Dictionary<string, object>() { { "attachtype", "wf" } });

            FileServerHelper.PreviewFile(new FilePreviewArgs().SetArgs(View, PreviewSource.Attachment, this.BosPlatformParameter).SetAuth(true, IsOnLinePrint),
                new List<FilePreviewInfo>() { filePreviewInfo });
        }

        /// <summary>
        /// 附件列表-在线预览(文件更新与附件数据库字段)
        /// </summary>
        /// <param name="key">附件控件标识</param>
        /// <param name="serverFileName">服务器端文件名</param>
        private void FilePreviewForFileUpdateField(string key, string serverFileName)
        {
            // The name has the form "id name", for example "12345 report.pdf", which splits into
            // "12345" and "report.pdf". A name without a space is logged and nothing is previewed.
            int spacePos = serverFileName.IndexOf(" ", StringComparison.OrdinalIgnoreCase);
            if (spacePos <= -1)
            {
                //常规处理中serverFileName的值格式：key + " " + serverFileName，如果不存在空格，那么可能异常
                LoggerWithContext.Error(this.Context, "BOS", string.Format("标识为“{0}”的附件(数据库)字段预览失败，无法解析参数serverFileName：{1}。", key, serverFileName));
                return;
            }
            string val = serverFileName.Substring(0, spacePos);
            string fileName = serverFileName.Substring(spacePos + 1);

            string extName = System.IO.Path.GetExtension(fileName);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(extName))
            {
                View.ShowMessage(ResManager.LoadKDString("预览失败，文件后缀为空，请检查文件是否有误。", "002011000005234", SubSystemType.BOS));
                return;
            }
            // The extension is lower-cased before the image type lookup, so ".PNG" is compared as
            // ".png".
            extName = extName.ToLower();
            if (this.IsPicAttachment(extName))
            {//2019年4月9日 图片只需要本地文件服务器即可，不开启第三方文件预览服务，利用系统缓存的功能
                // Images are streamed as Base64 bytes unless local file opening is on and the
                // local service supports pictures. In that case they follow the document path
                // below.
                if (!this.IsEnableLocalFileOpen || (this.IsEnableLocalFileOpen && !this.IsLocalSerSupportPicture))
                {
                    byte[] contentByte = GetFileContent(key, serverFileName);
                    if (contentByte == null)
                    {
                        View.ShowErrMessage(ResManager.LoadKDString("文件内容为空", "002130000003954", SubSystemType.BOS));
                        return;
                    }

                    FilePreviewInfo picPreviewInfo = new FilePreviewInfo(FilePreviewType.PreviewPicStream, contentByte.ToBase64(), fileName, new Dictionary<string, object>() { { "attachtype", "wf" } });
                    FileServerHelper.PreviewFile(new FilePreviewArgs().SetArgs(View, PreviewSource.Attachment, this.BosPlatformParameter).SetAuth(true, IsOnLinePrint),
                        new List<FilePreviewInfo>() { picPreviewInfo });
                    return;
                }
            }

            // Documents need either local file opening or a third-party service. The third-party
            // service must also support PC, otherwise an explanatory message is shown instead.
            if (!this.IsEnableLocalFileOpen && !this.IsUseOtherViewService)
            {
                View.ShowMessage(ResManager.LoadKDString("附件（数据库）类型字段不支持在线预览，建议使用本地文件服务预览或第三方预览服务！", "00215536000010640", SubSystemType.BOS));
                return;
            }
            if (!this.IsEnableLocalFileOpen && this.IsUseOtherViewService && !this.IsOtherViewServiceSupportPc)
            {
                View.ShowMessage(ResManager.LoadKDString("附件（数据库）类型字段不支持在线预览，建议使用本地文件服务预览或第三方预览服务！预览方式可以在【参数设置】【基础管理】【BOS平台】【文件服务参数】页面切换，使用第三方预览服务时候需要勾选”支持桌面端。", "00215536000008760", SubSystemType.BOS));
                return;
            }

            // The preview uses the physical temp path written by GetFilePath. An empty path means
            // an error was already shown or the name was rejected.
            string path = GetFilePath(key, serverFileName);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(path))
            {
                return;
            }

            FilePreviewInfo filePreviewInfo = new FilePreviewInfo(FilePreviewType.PreviewPhysical, path, fileName, new Dictionary<string, object>() { { "attachtype", "wf" } });

            FileServerHelper.PreviewFile(new FilePreviewArgs().SetArgs(View, PreviewSource.Attachment, this.BosPlatformParameter).SetAuth(true, IsOnLinePrint),
                new List<FilePreviewInfo>() { filePreviewInfo });
        }
        #endregion

        #region 附件上下载共用方法
        private bool IsPicAttachment(string extName)
        {
            string[] allowImgTypes;
            // Rich and WinForm clients use the Silverlight image list and every other client uses
            // the H5 list. Both are pipe-separated, and extensions are matched exactly, dot
            // included.
            if (base.Context.ClientType == ClientType.RichClient || base.Context.ClientType == ClientType.WinForm)
            {
                allowImgTypes = KDConfiguration.Current.AllowOnLineViewImgTypeListForSL.Split(new[] { '|' });
            }
            else
            {
                allowImgTypes = KDConfiguration.Current.AllowOnLineViewImgTypeListForH5.Split(new[] { '|' });
            }

            return allowImgTypes.Contains(extName);
        }

        /// <summary>
        /// 关闭在线预览窗口点击
        /// </summary>
        /// <param name="e"></param>
        private void KDWebbrowseFormClosed(CustomEventsArgs e)
        {
            var jsonParams = JSONArray.Parse(e.EventArgs);
            if (jsonParams == null || jsonParams.Count <= 0)
            {
                return;
            }
            // Temp preview files live under FileUpLoadsTempfilePath. Nothing happens when the
            // folder is missing or empty.
            string webFilesPath = HttpContext.Current.Server.MapPath("FileUpLoadServices\\FileUpLoadsTempfilePath");
            if (!Directory.Exists(webFilesPath))
            {
                return;
            }
            string[] filePaths = Directory.GetFiles(webFilesPath);
            if (filePaths.Length <= 0)
            {
                return;
            }
            foreach (IDictionary<string, object> item in jsonParams)
            {
                // An entry without PreviewFileName ends the whole loop, so later entries are not
                // processed.
                if (!item.Keys.Contains("PreviewFileName"))
                {
                    return;
                }
                string previewFileName = ObjectUtils.GetString(item["PreviewFileName"]);
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(previewFileName))
                {
                    // Deletes the first temp file whose path contains the preview file name.
                    string filePath = filePaths.FirstOrDefault(path => path.Contains(previewFileName));
                    FileUtil.DeleteFile(filePath);
                }
            }
        }

        /// <summary>
        /// 附件上传状态变化时触发，控制上传和删除是否可用
        /// </summary>
        /// <param name="key"></param>
        /// <param name="eventArgs"></param>
        private void StateChangedCustomEvent(string key, string eventArgs)
        {
            var field = base.View.BillBusinessInfo.GetField(key) as AttachmentField;
            AttachmentListAppearance attachmentListAppearance = (base.View as Kingdee.BOS.Web.DynamicForm.AbstractDynamicWebFormView).BillLayoutInfo.GetAppearance(key) as AttachmentListAppearance;
            // Runs when the key is an attachment field, an attachment list appearance, or both.
            if (field == null && attachmentListAppearance == null)
            {
                return;
            }
            if (eventArgs.IsNullOrEmptyOrWhiteSpace())
            {
                return;
            }
            JSONObject jsonParams = KDObjectConverter.DeserializeObject<JSONObject>(eventArgs);
            if (jsonParams == null || !jsonParams.ContainsKey("State"))
            {
                return;
            }
            int state;
            if (int.TryParse(ObjectUtils.GetString(jsonParams["State"]), out state))
            {
                // State 0 starts an upload on the model and locks upload and delete on a
                // non-list-style attachment list. States 2 and 3 end the upload and unlock them
                // again. Any other state is ignored.
                if (state == 0)
                {//开始上传
                    ((IDynamicFormModelService)this.Model).BeginFileUpload();
                    if (attachmentListAppearance != null && !attachmentListAppearance.IsListDisplayStyle)
                    {
                        Control ctr = View.GetControl(attachmentListAppearance.Key);
                        ctr.SetCustomPropertyValue("IsCanUpload", false);
                        ctr.SetCustomPropertyValue("IsCanDelete", false);
                    }
                }
                else if (state == 2 || state == 3)
                {//上传成功和失败
                    ((IDynamicFormModelService)this.Model).EndFileUpload();
                    if (attachmentListAppearance != null && !attachmentListAppearance.IsListDisplayStyle)
                    {
                        Control ctr = View.GetControl(attachmentListAppearance.Key);
                        ctr.SetCustomPropertyValue("IsCanUpload", true);
                        ctr.SetCustomPropertyValue("IsCanDelete", true);
                    }
                }
            }
        }

        /// <summary>
        /// 获取文件路径
        /// </summary>
        /// <param name="key">附件控件标识</param>
        /// <param name="serverFileName">服务器端文件名</param>
        /// <returns>文件路径</returns>
        private string GetFilePath(string key, string serverFileName)
        {
            if (FileServerHelper.GetIsFlowControlled(base.Context))
            {
                View.ShowErrMessage(MessageResource.FlowControlledMessage);
                return string.Empty;
            }
            // The name must be a bare file name. "sub\\a.txt" differs from its GetFileName result
            // and is rejected, so the temp path cannot point outside the temp folder.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(serverFileName)
                || !string.Equals(Path.GetFileName(serverFileName), serverFileName, StringComparison.Ordinal))
            {
                return string.Empty;
            }
            //附近的标识需要转换成真正的文件路径
            string path = PathUtils.GetPhysicalPath(KeyConst.TEMPFILEPATH, serverFileName);
            // An existing temp copy is reused. Otherwise the bytes held in the field value are
            // written out under the same name.
            if (File.Exists(path))
            {
                return path;
            }
            byte[] contentByte = GetFileContent(key, serverFileName);
            if (contentByte == null)
            {
                View.ShowErrMessage(ResManager.LoadKDString("文件内容为空", "002130000003954", SubSystemType.BOS));
                return string.Empty;
            }

            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
            {
                using (BinaryWriter br = new BinaryWriter(fs))
                {
                    br.Write(contentByte);
                }
            }
            return path;
        }

        /// <summary>
        /// 从附件附件字段中获取文件内容
        /// </summary>
        /// <param name="key">附件控件标识</param>
        /// <param name="serverFileName">服务器端文件名</param>
        /// <returns>文件内容byte[]</returns>
        private byte[] GetFileContent(string key, string serverFileName)
        {
            #region 校验
            // The field value is JSON that DbFileValueUtils turns into an array. The entry whose
            // ServerFileName matches case-insensitively provides FileContent, and each missing
            // step returns null.
            string fileJson = ObjectUtils.GetString(Model.GetValue(key));
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(fileJson))
            {
                return null;
            }
            JSONArray jsonArray = DbFileValueUtils.Deserialize(fileJson);
            if (jsonArray == null)
            {
                return null;
            }
            object obj = jsonArray.Find(m => StringUtils.EqualsIgnoreCase(ObjectUtils.GetString(((JSONObject)m)[ServerFileName]), serverFileName));
            if (obj == null)
            {
                return null;
            }
            object oContent = ((JSONObject)obj).Get("FileContent");
            #endregion
            return (byte[])oContent;
        }
        #endregion

        #region 用户行为记录
        private void WriteOnlineViewUserBehaviorLog(string operateType)
        {
            // The log entry is written on a queued worker task. The task also reads this.View for
            // page ids when it runs, not when it is queued.
            Context cloneCtx = this.Context;
            MainWorker.QuequeTask(cloneCtx, () =>
            {
                string productVersion = DataCenterService.GetProductVersion(cloneCtx);

                // A user behaviour entry is written only when that log type is switched on for
                // code 139.
                if (OSLogServiceHelper.IsOpen(cloneCtx, LogType.UserBehavior, 139))
                {
                    // The UTC offset gets a plus sign unless it is negative: "08:00:00" becomes
                    // "+08:00:00", while "-05:00:00" stays as it is.
                    string offset = cloneCtx.CurrentUserTimeZone.UtcOffset.ToString();
                    UserBehaviorLog log = new UserBehaviorLog(139, cloneCtx.KDPassportId, string.Empty, string.Empty, string.Empty, 0, this.View.PageId)
                    {
                        ErpUserName = cloneCtx.UserName,
                        GSessionId = cloneCtx.Gsid,
                        GDCID = cloneCtx.GDCID,
                        DBID = cloneCtx.DBId,
                        DBName = cloneCtx.DataCenterName,
                        TimeZone = offset.StartsWith("-") ? offset : "+" + offset,
                        ProductVersion = productVersion,
                        OperateType = operateType,
                        PrePageId = this.View.ParentFormView == null ? "" : this.View.ParentFormView.PageId
                    };
                    OSLogServiceHelper.Put(cloneCtx, log);
                }
            }, (ar) =>
            {
                // Failures of the queued task are only written to the log and do not reach the
                // user.
                if (!ar.Success && ar.Exception != null)
                {
                    LoggerWithContext.Error(base.Context, "BAS", "Error Message for Online View Queque Task", ar.Exception);
                }
            });
        }
        #endregion

        private AttachmentKey GetAttachmentKey()
        {
            //通过URL传过来的
            AttachmentKey bindAttachKey = new AttachmentKey();
            // Defaults to EDIT. An AttachmentKey string in the open parameters replaces the whole
            // object, and Metadata is set to BOS_Attachment in either case.
            bindAttachKey.OperationStatus = OperationStatus.EDIT;

            if (View.OpenParameter.GetCustomParameter("AttachmentKey") != null)
            {
                string keyStr = View.OpenParameter.GetCustomParameter("AttachmentKey").ToString();
                bindAttachKey = AttachmentKey.ConvertFromString(keyStr);
            }

            bindAttachKey.Metadata = FormMetaDataCache.GetCachedFormMetaData(base.Context, "BOS_Attachment");
            return bindAttachKey;
        }
    }
}
