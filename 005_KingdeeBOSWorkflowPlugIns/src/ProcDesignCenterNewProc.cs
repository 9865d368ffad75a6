/*
 * Runs the dialog that creates a new process definition. OnInitialize reads the caller's
 * parameters into fields, and on standard edition the domain is forced to 300. After binding, the
 * type radios, status field, tips label and title are set from the domain, then the template and
 * status-field combos are filled. Field changes keep the copy-source field, template list and
 * status list consistent. Before save, the chosen copy source is passed to the operation. After a
 * successful save, the designer opens in the parent or main view, the dialog closes and a
 * user-behavior log entry is written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Workflow.PlugIns.ProcDesign;
using Kingdee.BOS.Workflow.Contracts;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Workflow.Models.EnumStatus;

using Kingdee.BOS.Orm.DataEntity;

using System.Web;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.ServiceHelper.FileServer;
using Kingdee.BOS.Core.FileServer;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Objects;
using Kingdee.BOS.BusinessEntity.OSS.LogModel;
using Kingdee.BOS.ServiceHelper.OSS;


namespace Kingdee.BOS.Workflow.PlugIns
{
    [HotUpdate]
    public class ProcDesignCenterNewProc : AbstractBillPlugIn
    {
        private string _actionFrom = "";
        private string _workflowCategory = "";

        const string COPYSTRING = "copy";
        string Key_FProcessType = "FProcessType";
        string Key_FCopyTemplate = "FCopyTemplate";
        string Key_FCopySource = "FCopySource";

        const string Key_FObjectTypeId = "FObjectTypeId";

        /// <summary>
        /// The process domain: 0 means no type was passed in. It drives the controls shown, the
        /// template filter, the designer argument and the log label.
        /// </summary>
        int _domainId;

        /// <summary>
        /// A null value means the platform parameter has not been read yet.
        /// </summary>
        bool? _isFullScreenOnlinePreview = null;

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);

            if (e.Paramter.GetCustomParameter("inputData") != null)
            {
                _actionFrom = e.Paramter.GetCustomParameter("inputData").ToString();
                // The parameter holds a JSON-encoded string, so deserializing strips the quoting:
                // the text "\"Add\"" becomes Add.
                _actionFrom = Newtonsoft.Json.JsonConvert.DeserializeObject<string>(_actionFrom);

            }

            if (e.Paramter.GetCustomParameter("WorkflowCategory") != null)
            {
                _workflowCategory = e.Paramter.GetCustomParameter("WorkflowCategory").ToString();
            }

            var type = e.Paramter.GetCustomParameter("ProcessType");
            if (type != null)
            {
                _domainId = Convert.ToInt32(type);
            }


            // On standard edition, any ProcessType passed in is overwritten with 300.
            if (this.Context.IsStandardEdition())
            {
                //第三阶段：去掉流程类型选项，新建的统一为工作流类型，审批流父节点下级只先保留“采购申请处理(标准)”、“固定资产投入使用审批过程(标准)”审批流 
                _domainId = 300;
            }


        }

        public override void AfterCreateNewData(EventArgs e)
        {

            //审批中心跳转过来传递的类型
            if (!string.IsNullOrWhiteSpace(_workflowCategory))
            {
                // A blank category leaves FProcessTypeId at its default.
                this.Model.SetValue("FProcessTypeId", _workflowCategory);
            }

            //流程中心跳转过来传递的类型
            if (_domainId != 0)
            {
                // A domain of 0 leaves the process type for the user to choose.
                this.Model.SetValue(Key_FProcessType, _domainId);
            }

        }


        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {

            if (e.Operation.FormOperation.Operation.Equals("save", StringComparison.OrdinalIgnoreCase))
            {

                // The copy source is worked out before saving and stored on the operation option
                // as "copySource", so the save operation can use it.
                var copySource = GetCopySource();
                e.Option.SetVariableValue("copySource", copySource);
            }

        }

        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {


            // A failed or missing result stops here, so the designer is not opened and nothing is
            // logged.
            if (e.OperationResult == null || !e.OperationResult.IsSuccess)
            {
                return;
            }

            if (e.Operation.Operation.Equals("save", StringComparison.OrdinalIgnoreCase) && e.OperationResult.IsSuccess == true)
            {
                // The domain is re-read from the model because the user may have changed the radio
                // choice since initialization.
                _domainId = Convert.ToInt32(this.Model.GetValue("FProcessType"));
                OpenProcDesignWindow();

                //2023-05-30新建流程用户行为组件日志记录
                WriteUserBehaviorLog();

            }
            if (e.Operation.Operation.Equals("close", StringComparison.OrdinalIgnoreCase) && e.ExecuteResult == true)
            { //取消 --关闭
                // Closing returns Cancel to the caller's dialog callback.
                View.SetClientDialogResult(MessageBoxResult.Cancel);
            }

        }

        public override void AfterBindData(EventArgs e)
        {
            // The tips label starts hidden and is shown only for non-workflow domains below.
            View.GetControl("FlbTips").Visible = false;

            if (_domainId == 0)
            {
                View.GetControl("FRadioAF").Visible = true;
                View.GetControl("FRadioWF").Visible = true;
                // With no type passed in, the user picks one with the radios, and _domainId falls
                // back to the model value (default 0).
                _domainId = Convert.ToInt32(this.Model.GetValue(Key_FProcessType, 0));
            }
            else
            {
                View.GetControl("FRadioAF").Visible = false; //审批中心跳转过来后，不显示选择流程域所以radiobutton 设置为false;
                View.GetControl("FRadioWF").Visible = false;

                // Workflow shows the status field and the workflow title; any other value shows
                // the tips label in red, hides the status field and uses the approval-flow title.
                switch ((ProcessType)_domainId)
                {
                    case ProcessType.Workflow:

                        View.GetControl("FStatusField").Visible = true;
                        View.SetFormTitle(new LocaleValue(ResManager.LoadKDString("新建工作流", "002406030017689", SubSystemType.WORKFLOW), Context.UserLocale.LCID));

                        break;
                    default:

                        View.GetControl("FlbTips").Visible = true;
                        View.GetControl("FlbTips").SetCustomPropertyValue("ForeColor", "#FFFF0000");

                        View.GetControl("FStatusField").Visible = false;
                        View.SetFormTitle(new LocaleValue(ResManager.LoadKDString("新建审批流", "002406030017692", SubSystemType.WORKFLOW), Context.UserLocale.LCID));

                        break;
                }

            }

            // The template combo is filled only when the form's metadata has the template field.
            if (View.BillBusinessInfo.GetField(Key_FCopyTemplate) != null)
            {
                InitTemplateListControl();
            }

            // The status list runs last and depends on the object type currently in the model.
            InitStatusFieldListControl();
        }

        public override void DataChanged(DataChangedEventArgs e)
        {

            // Choosing "copy" enables the copy-source field and makes it required; any other
            // choice disables it, clears the requirement and empties its value.
            if (StringUtils.EqualsIgnoreCase(e.Key, Key_FCopyTemplate))
            {
                string value = Convert.ToString(e.NewValue);

                if (StringUtils.EqualsIgnoreCase(value, COPYSTRING))
                {
                    View.GetControl(Key_FCopySource).Enabled = true;
                    SetFieldMustInput(Key_FCopySource, true);
                }
                else
                {
                    View.GetControl(Key_FCopySource).Enabled = false;
                    SetFieldMustInput(Key_FCopySource, false);

                    Model.SetValue(Key_FCopySource, null);
                }
                return;
            }
            if (StringUtils.EqualsIgnoreCase(e.Key, Key_FProcessType))
            {
                // Templates are filtered by domain, so a type change clears the copy source and
                // rebuilds the template list.
                _domainId = Convert.ToInt32(e.NewValue);

                Model.SetValue(Key_FCopySource, null);

                InitTemplateListControl();
                return;
            }

            if (StringUtils.EqualsIgnoreCase(e.Key, Key_FObjectTypeId))
            {
                // A new object type means a different set of bill status fields.
                InitStatusFieldListControl();
            }
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            if (StringUtils.EqualsIgnoreCase(e.Key, "FLinkWfTip"))
            {
                ShowPdfTips();
            }
        }

        private void OpenProcDesignWindow()
        {
            //打开流程设计窗口
            string actionFrom = "Add";
            // A key that is null or not a string skips opening the designer, and the dialog stays
            // open.
            string billPkid = View.Model.GetPKValue() as string;
            if (billPkid != null)
            {
                IDynamicFormView targetView = View.ParentFormView;
                string workflowName = string.Empty;
                LocaleValue displayName = View.Model.GetValue("FDisplayName") as LocaleValue;
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(displayName))
                {
                    workflowName = displayName.GetString(View.Context.UserLocale.LCID);
                }

                // The parent view is preferred, then the main page view; when neither exists,
                // nothing opens and the dialog stays open.
                if (targetView != null)
                {
                    View.ParentFormView.Refresh();
                    targetView.Refresh();
                    this.View.SendDynamicFormAction(targetView);
                    WorkflowPlugInHelper.OpenDesignerWindow(targetView, actionFrom, billPkid, _domainId.ToString(), workflowName);
                    View.Close();
                }
                else if (View.GetView(FormConst.MainPageId) != null)
                { //超链接打开流程中心树视图，刷新下tree，提供直接设计
                    IDynamicFormView targetView2 = View.GetView(FormConst.MainPageId);
                    targetView2.Refresh();
                    this.View.SendDynamicFormAction(targetView2);
                    WorkflowPlugInHelper.OpenDesignerWindow(targetView2, actionFrom, billPkid, _domainId.ToString(), workflowName);
                    View.Close();
                }
            }
        }

        private void InitStatusFieldListControl()
        {
            List<Field> billStatusFields = new List<Field>();

            // The object type's "Id" is loaded as form metadata, and only header-entity
            // BillStatusField fields are offered.
            var objType = this.Model.GetValue(Key_FObjectTypeId) as DynamicObject;
            if (objType != null)
            {
                var modeId = Convert.ToString(objType["Id"]);
                if (!string.IsNullOrWhiteSpace(modeId))
                {

                    var formMeta = Kingdee.BOS.ServiceHelper.MetaDataServiceHelper.Load(this.Context, modeId) as FormMetadata;
                    if (formMeta != null)
                        billStatusFields = formMeta.BusinessInfo.GetFieldList().Where(i => i.Entity is HeadEntity && i is BillStatusField).ToList();
                }
            }


            List<EnumItem> items = new List<EnumItem>();
            // The blank first entry lets the status field be left unset.
            items.Add(new EnumItem() { EnumId = "", Value = "", Caption = new LocaleValue("") });
            foreach (var item in billStatusFields)
            {
                var enumItem = new EnumItem() { EnumId = item.Key, Value = item.Key, Caption = item.Name };
                items.Add(enumItem);
            }

            ComboFieldEditor combo = this.View.GetFieldEditor<ComboFieldEditor>("FStatusField", 0);
            combo.SetComboItems(items);
        }

        private void InitTemplateListControl()
        {
            ComboFieldEditor combo = this.View.GetFieldEditor<ComboFieldEditor>(Key_FCopyTemplate, 0);

            var templateList = BuildTemlpateList();
            combo.SetComboItems(templateList);

            // The list always starts with the blank item and the "copy" item, so index 2 is the
            // first loaded template. Example: two templates give four items and the first template
            // is preselected; with none, "copy" is preselected.
            if (templateList.Count > 2)
            {
                Model.SetValue(Key_FCopyTemplate, templateList[2].Value);
                combo.SetValue(templateList[2].Value);

            }
            else
            {
                Model.SetValue(Key_FCopyTemplate, templateList[1].Value);
                combo.SetValue(templateList[1].Value);
            }


        }

        private List<EnumItem> BuildTemlpateList()
        {
            List<EnumItem> items = new List<EnumItem>();
            items.Add(new EnumItem() { EnumId = "", Value = "", Caption = new LocaleValue("") });
            items.Add(new EnumItem()
            {
                EnumId = COPYSTRING,
                Value = COPYSTRING,
                Caption = new LocaleValue(ResManager.LoadKDString("复制指定流程图", "002406030025487", SubSystemType.WORKFLOW))
            });

            // Each template becomes one entry after the two fixed ones.
            var srcCol = LoadTemplate();
            foreach (var item in srcCol)
            {
                var enumItem = new EnumItem()
                { EnumId = Convert.ToString(item[0]), Value = Convert.ToString(item[0]), Caption = new LocaleValue(Convert.ToString(item[2])) };
                items.Add(enumItem);
            }


            return items;
        }

        private DynamicObjectCollection LoadTemplate()
        {
            QueryBuilderParemeter param = new QueryBuilderParemeter();
            param.FormId = WFBillConst.ProcDef;
            // Only template definitions of the current domain are queried, and standard edition
            // also drops one fixed definition id.
            var filter = string.Format(" FIsTemplate = '1' and FProcessType = '{0}'", this._domainId);
            //v16版本不加载 采购申请中的2个高端模块审批流
            bool standard = this.Context.IsStandardEdition();
            //不是标准版向上， 加载完整数据
            if (standard)
            {
                filter += " AND FPROCDEFID<>'WF_Template_0110'";
            }
            param.FilterClauseWihtKey = filter;
            param.IsShowApproved = false;
            param.IsShowUsed = false;
            param.SelectItems.Add(new SelectorItemInfo("FProcDefId"));
            param.SelectItems.Add(new SelectorItemInfo("FNumber"));
            param.SelectItems.Add(new SelectorItemInfo("FDisplayName"));
            param.SelectItems.Add(new SelectorItemInfo("FProcessType"));

            var col = QueryServiceHelper.GetDynamicObjectCollection(this.Context, param, null);
            return col;
        }

        private string GetCopySource()
        {

            // A blank choice returns "". "copy" returns the selected source's first property, or
            // "" if no source is selected. Any other value is already a template id and is
            // returned as is.
            var strCopy = Convert.ToString(Model.GetValue(Key_FCopyTemplate));

            var copySource = string.Empty;
            if (string.IsNullOrWhiteSpace(strCopy))
            {
                return copySource;
            }

            if (StringUtils.EqualsIgnoreCase(strCopy, COPYSTRING))
            {
                var obj = Model.GetValue(Key_FCopySource) as DynamicObject;
                if (obj != null)
                {
                    copySource = Convert.ToString(obj[0]);
                }
            }
            else
            {
                copySource = strCopy;
            }

            return copySource;
        }

        private void SetFieldMustInput(string key, bool isMustInput)
        {
            var copySourceFieldEditor = View.GetFieldEditor(key, 0);
            copySourceFieldEditor.MustInput = isMustInput;
            // Both the field editor and its client-side property are updated, so the required
            // marker shows on screen as well.
            copySourceFieldEditor.SetCustomPropertyValue("MustInput", isMustInput);
        }

        //是否打开网页全屏预览
        private bool IsFullScreenOnlinePreview
        {
            get
            {
                // The platform parameter is read once per plugin instance; a null or false value
                // leaves the result false.
                if (_isFullScreenOnlinePreview == null)
                {
                    _isFullScreenOnlinePreview = false;
                    var paramValue = SystemParameterServiceHelper.GetParamter(Context, 0, 0, "BOS_PlatformConfig", "IsFullScreenOnlinePreview");
                    if (paramValue != null && Convert.ToBoolean(paramValue))
                    {
                        _isFullScreenOnlinePreview = true;
                    }
                }
                return _isFullScreenOnlinePreview.Value;
            }
        }

        private void ShowPdfTips()
        {

            // Builds a download URL for the bundled PDF, URL-encodes it and passes it as the file
            // query of the pdf.js viewer page on the same host.
            string host = FileServerHelper.GetAppSiteOuterNetUrl(this.Context, HttpContext.Current.Request);

            string path = PathUtils.GetPhysicalPath("TemplateFiles", "WorkflowTypeDifferent.pdf");
            string dowlUrl = host + FileServerHelper.GetDownloadUrl(this.Context, DownloadIdType.PhysicsPath, path);

            dowlUrl = HttpUtility.UrlEncode(dowlUrl, Encoding.UTF8);

            string url = string.Format("{0}FileUpLoadServices/pdf.js/web/viewer.html?file={1}", host, dowlUrl);

            var param = new Kingdee.BOS.JSON.JSONObject();

            param["source"] = url;
            // Full-screen preview uses the client's available area; otherwise the window is 810
            // wide and 600 high.
            param["height"] = IsFullScreenOnlinePreview ? this.View.Context.ClientInfo.AvailableAreaSize.Height : 600;
            param["width"] = IsFullScreenOnlinePreview ? this.View.Context.ClientInfo.AvailableAreaSize.Width : 810;
            param["isweb"] = false;
            param["ismodal"] = false;
            param["title"] = ResManager.LoadKDString("工作流和审批流的区别", "002406030033790", SubSystemType.WORKFLOW);

            this.View.AddAction("ShowKDWebbrowseForm", param);
            this.View.SendDynamicFormAction(this.View);
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, Key_FObjectTypeId))
            {//基础资料过滤 FID
                ListRegularFilterParameter param = (ListRegularFilterParameter)e.ListFilterParameter;
                // This builds the filter " FID not in
                // ('ORG_Organizations','SEC_KDRoles','BD_ContactObject') ", which removes those
                // three types from the selection list.
                param.Filter = string.Format(" FID not in ('{0}') ", string.Join("','", "ORG_Organizations", "SEC_KDRoles", "BD_ContactObject"));
            }
        }

        //2023-05-30新建流程用户行为组件日志记录
        private void WriteUserBehaviorLog()
        {
            try
            {
                var context = this.View.Context;
                // Any domain other than Workflow is logged as Approvalflow.
                var domainIcon = _domainId == (int)ProcessType.Workflow ? "Workflow" : "Approvalflow";
                var UtcOffset = context.CurrentUserTimeZone.UtcOffset.ToString();
                // The argument order follows the UserBehaviorLog constructor. PrePageId is empty
                // when there is no parent view.
                var userBehaviorLog = new UserBehaviorLog(142, context.KDPassportId,
                    ViewUtils.GetFormId(this.View), "CreateProcDef", domainIcon, 0, this.View.PageId)
                {
                    ErpUserName = context.UserName,
                    GSessionId = context.Gsid,
                    GDCID = context.GDCID,
                    DBID = context.DBId,
                    DBName = context.DataCenterName,
                    TimeZone = UtcOffset.StartsWith("-") ? UtcOffset : "+" + UtcOffset,
                    PrePageId = this.View.ParentFormView == null ? "" : this.View.ParentFormView.PageId // 前一个pageId
                };
                // Any exception from logging is caught and ignored, so the save, designer opening
                // and dialog close already done are not affected.
                OSLogServiceHelper.Put(this.View.Context, userBehaviorLog);
            }
            catch
            {
            }

        }
    }
}
