/*
 * Backs the process design center list: BarItemClick routes each toolbar key to a helper that
 * opens a form for creating, editing, publishing, testing or exporting process definitions. Most
 * single-row actions follow one order: ValidateCurrentRow confirms a current row exists,
 * CheckRight asks for permission on that record, then a form opens with the row's primary key.
 * Publish and test load the WorkflowModel and run its design validation before any form opens.
 * BeforeDoOperation removes template-linked definitions from a disable request. Help-assistant
 * data is fetched once, cached in fields, and shared by AfterBindData and ClickBulb.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Web;
using Kingdee.BOS.BusinessEntity.HelpAssistant;
using static Kingdee.BOS.Context;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Model;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Authoring;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.ExcelToolHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.JSON;
using System.Dynamic;
using DynamicObject = Kingdee.BOS.Orm.DataEntity.DynamicObject;
using Kingdee.BOS.Resource;
using Kingdee.BOS;

namespace Kingdee.BOS.Workflow.PlugIns
{
    [System.ComponentModel.Description("流程设计中心")]
    [Kingdee.BOS.Util.HotUpdateAttribute]
    public class ProcManageProcDef : Kingdee.BOS.Core.List.PlugIn.AbstractListPlugIn
    {
        /// <summary>
        /// Returns the row the list view reports as current, or null when the view is not a list
        /// view. The single-row actions read the primary key from here only after
        /// ValidateCurrentRow has confirmed it is not null.
        /// </summary>
        protected Kingdee.BOS.Core.List.ListSelectedRow SelectedRow
        {
            get
            {
                IListView listView = View as IListView;
                return (listView != null) ? listView.CurrentSelectedRowInfo : null;
            }
        }
        public override void OnInitialize(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // _needOpen is false when the list was opened as a lookup, so a double-click there
            // keeps its default behaviour instead of opening the info form. The cast expects the
            // open parameter to be a ListOpenParameter.
            _needOpen = !(e.Paramter as ListOpenParameter).IsLookUp;
        }

        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);
            if (this.Context.IsStandardEdition())
            {
                // In the standard edition the approval-flow create button is hidden, in line with
                // the filter in PrepareFilterParameter that keeps only process type 300.
                this.View.GetMainBarItem("tbcreateaf").Visible = false;
            }
        }
        public override void PrepareFilterParameter(FilterArgs e)
        {
            base.PrepareFilterParameter(e);
            if (Context.IsStandardEdition())
            {
                // Appended to whatever filter the base built: only rows of process type 300
                // remain, and the one definition with the listed id is excluded.
                e.AppendQueryFilter($" FProcessType=300 AND FPROCDEFID<>'WF_Template_0110' ");//标准版不展示审批流
            }
            // Newest definitions come first; this ordering is added in every edition, not only the
            // standard one.
            e.AppendQueryOrderby($" FCreateTime Desc "); 
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // Keys are lowercased before matching, so the "tbTips" item used in AfterBindData
            // still reaches the "tbtips" case. An unknown key matches no case and gets only the
            // base handling.
            switch (e.BarItemKey.ToLower())
            {
                case "tbcreatewf":
                    PopupNewProcessWindow("tbcreatewf", ProcessType.Workflow);
                    break;
                case "tbcreateaf":
                    // Both create buttons pass "tbcreatewf" as the permission key;
                    // CheckRightForFunc maps both create keys to the same permission item, so only
                    // the process type differs between them.
                    PopupNewProcessWindow("tbcreatewf", ProcessType.Approvalflow);
                    break;
                case "tbpublish":
                    PopupPublishWindow();
                    break;
                case "tbeditinfo":
                    PopupProcessInfoWindow();
                    break;
                case "tbeditprocess":
                    NavigateToWorkflowDesigner();
                    break;
                case "tbeditdefaultprocess":
                    NavigateToWorkflowDesignerByVersion();
                    break;
                case "tbtest":
                    PopupTestWindow();
                    break;
                case "tbmultiapprovaldesc":
                    PopupMultiApprovalDescWindow();
                    break;
                case "tbexportworflowdef":
                    ExportWorflowDef();
                    break;
                case "tbmsgconfig":
                    ShowMsgConfig();
                    break;
                case "tbmsgtemplate":
                    ShowMsgTemplate();
                    break;
                case "tbtips":
                    ClickBulb();
                    break;
            }
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // Reading IsExistHelpAssistInfo runs the one-time service lookup that also fills
            // _newhelpinfo. Because && evaluates its left side first, _newhelpinfo is already set
            // when it is tested.
            View.GetMainBarItem("tbTips").Visible = this.IsExistHelpAssistInfo && _newhelpinfo != null;
        }

        /// <summary>
        /// 显示消息配置
        /// </summary>
        private void ShowMsgConfig()
        {
            Kingdee.BOS.Core.DynamicForm.DynamicFormShowParameter showParameter = new Kingdee.BOS.Core.DynamicForm.DynamicFormShowParameter();
            showParameter.FormId = "WF_MsgConfig";
            showParameter.OpenStyle.ShowType = Kingdee.BOS.Core.DynamicForm.ShowType.MainNewTabPage;
            this.View.ShowForm(showParameter);
        }

        /// <summary>
        /// 显示消息模板管理
        /// </summary>
        private void ShowMsgTemplate()
        {
            Kingdee.BOS.Core.List.ListShowParameter showParameter = new Kingdee.BOS.Core.List.ListShowParameter();
            showParameter.FormId = "WF_MsgTemplate";
            showParameter.OpenStyle.ShowType = Kingdee.BOS.Core.DynamicForm.ShowType.MainNewTabPage;
            this.View.ShowForm(showParameter);
        }

        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);

            //禁用
            if (string.Equals(e.Operation.FormOperation.Operation, FormOperationEnum.StatusConvertDisable.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                ProcDisable(e);
            }
        }

        private void ExportWorflowDef()
        {
            // Loads a full model for each selected row in selection order, one service call per
            // row. With no rows selected the list is empty and is still handed to the export
            // helper.
            var modleList = ListView.SelectedRowsInfo
                .Select(ri => ri.PrimaryKeyValue)
                .Select(prcDefID => WorkflowModelServiceHelper.GetModelById(this.Context, prcDefID))
                .ToList();

            // The file is written under the web application's physical root, so this needs a
            // current HTTP request; the temp folder is created on first use.
            string fileTemFolderPath = System.IO.Path.Combine(HttpContext.Current.Request.PhysicalApplicationPath, KeyConst.TEMPFILEPATH);
            if (!Directory.Exists(fileTemFolderPath))
            {
                Directory.CreateDirectory(fileTemFolderPath);
            }
            // A new GUID name keeps exports that run at the same time from overwriting each
            // other's files.
            string fileName = Guid.NewGuid().ToString() + ".xlsx";
            string url = Path.Combine(fileTemFolderPath, fileName);
            ProcManageProcDefExcelHelper.ExportModelList(modleList, url, ExcelSaveFileType.XLSX);
            // The download link is built from the same temp folder constant and the URL-encoded
            // file name, so it points at the file just written.
            string downloadUrl = PathUtils.GetServerPath(KeyConst.TEMPFILEPATH, PathUtils.UrlEncode(fileName));
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.FormId = "BOS_FileDownLoad";
            showParameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
            showParameter.CustomParams.Add("IsExportData", "true");
            showParameter.CustomParams.Add("url", downloadUrl);
            View.ShowForm(showParameter);

        }
        /// <summary>
        /// 禁用
        /// </summary>
        /// <param name="e"></param>
        private void ProcDisable(BeforeDoOperationEventArgs e)
        {
            // With no ids there is nothing to disable, so the whole operation is cancelled rather
            // than run empty.
            if (e.Ids == null || e.Ids.Length == 0)
            {
                e.Cancel = true; //取消后面的操作
                return;
            }

            //查询模板中关联流程
            var dd = WorkflowModelServiceHelper.GetTempalteProc(View.Context, e.Ids);
            var idList = e.Ids.ToList();
            for (int i = 0; i < dd.Count; i++)
            {
                // Each blocked definition gets its own error entry, with the loop index as its row
                // index, and is removed from the id list. For example, ids A, B and C with only B
                // linked to a template yield one error for B and leave A and C to be disabled.
                e.Result.ValidationErrors.Add(new ValidationErrorInfo(
                     dd[i]["FNumber"].ToString(), dd[i]["FProcDefId"].ToString(), i, i, "E1",
                    ResManager.LoadKDString("模板关联的流程不能禁用", "002406030017722", SubSystemType.WF), dd[i]["FNumber"].ToString(), ErrorLevel.Error));
                idList.Remove(dd[i]["FProcDefId"]); //从禁用列表中去掉被关联的流程
            }

            // Writing e.Ids back is what narrows the operation. The array may end up empty here;
            // Cancel is set only in the empty-input case above.
            e.Ids = idList.ToArray();  //对没有模板引用的流程进行禁用
        }

        /// <summary>
        /// True when a current row exists; it does not look at how many rows are selected.
        /// </summary>
        private bool ValidateCurrentRow()
        {
            return (this.SelectedRow != null);
        }

        /// <summary>
        /// 获取当前选中行的单据状态
        /// </summary>
        /// <returns></returns>
        private string GetSelectedEntityStatus()
        {

            // BillEntityType为流程流程管理单据，此处仅取EntityKey和状态字段,同时为了保证此方法的复用，不使用列表界面中取当前界面matainerinfo中的信息
            string _formId = "WF_ProcDefBill";

            string pkV = SelectedRow.PrimaryKeyValue;

            QueryBuilderParemeter queryPropertyParam = new QueryBuilderParemeter()
            {
                FormId = _formId,
                FilterClauseWihtKey = string.Format("{0}='{1}'", View.Model.BillBusinessInfo.GetForm().PkFieldName, (pkV ?? string.Empty).Replace("'", "''")),
                SelectItems = new List<SelectorItemInfo>
                                   {
                                       new SelectorItemInfo("FEnableStatus")
                                   }
            };
            var dTables = QueryServiceHelper.GetDynamicObjectCollection(Context, queryPropertyParam);
            // Returns null when no record matches. The caller compares the result with "1", so
            // null is not treated as disabled.
            if (dTables.Count <= 0) return null;
            return dTables[0]["FEnableStatus"] as string;
        }

        public override void ListRowDoubleClick(ListRowDoubleClickArgs e)
        {
            base.ListRowDoubleClick(e);

            // Only for a list not opened as a lookup: the info form opens and the default
            // double-click action is cancelled. In lookup mode the base handling runs unchanged.
            if (this._needOpen)
            {
                PopupProcessInfoWindow();
                e.Cancel = true;
            }
        }

        /// <summary>
        /// 进入设计中心
        /// </summary>
        private void NavigateToWorkflowDesigner()
        {
            if (!ValidateCurrentRow())
            {
                View.ShowMessage(ResManager.LoadKDString("请从列表选中一个流程", "002406030017725", SubSystemType.WF), MessageBoxType.Notice);
                return;
            }
            string prcDefID = this.SelectedRow.PrimaryKeyValue;
            // CheckRight shows its own message when permission is denied, so the caller just
            // returns.
            if (!CheckRight("tbeditprocess", prcDefID))
            {
                return;
            }

            // Loads only the process type and display name of the definition instead of the whole
            // bill.
            BusinessInfo dataEntityType = this.View.BillBusinessInfo.GetSubBusinessInfo(new List<string> { "FProcessType", "FDisplayName" });
            DynamicObject dynamicObject = Kingdee.BOS.ServiceHelper.BusinessDataServiceHelper.LoadSingle(this.View.Context, prcDefID, dataEntityType.GetDynamicObjectType());
            // An empty process type falls back to "300", the same value the standard-edition
            // filter keeps.
            string processType = ObjectUtils.IsNullOrEmptyOrWhiteSpace(dynamicObject["FProcessType"]) ? "300" : dynamicObject["FProcessType"].ToString();
            string procNameStr = string.Empty;
            LocaleValue procName = dynamicObject["FDisplayName"] as LocaleValue;
            // The display name is localized; it is resolved for the user's locale and stays an
            // empty string when missing.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(procName))
            {
                procNameStr = procName.GetString(this.View.Context.UserLocale.LCID);
            }
            // Opens without a version or version key; NavigateToWorkflowDesignerByVersion fills
            // both from FVersionId.
            WorkflowPlugInHelper.OpenDesignerWindow(this.View, "Edit", prcDefID, processType, procNameStr, "", "");
        }

        /// <summary>
        /// 历史版本选择
        /// </summary>
        private void NavigateToWorkflowDesignerByVersion()
        {
            if (!ValidateCurrentRow())
            {
                View.ShowMessage(ResManager.LoadKDString("请从列表选中一个流程", "002406030017725", SubSystemType.WF), MessageBoxType.Notice);
                return;
            }
            string prcDefID = this.SelectedRow.PrimaryKeyValue;
            if (!CheckRight("tbeditprocess", prcDefID))
            {
                return;
            }

            // Same load as NavigateToWorkflowDesigner plus FVersionId, a reference object whose Id
            // and FVersion identify the version to open.
            BusinessInfo dataEntityType = this.View.BillBusinessInfo.GetSubBusinessInfo(new List<string> { "FProcessType", "FDisplayName","FVersionId"});
            DynamicObject dynamicObject = Kingdee.BOS.ServiceHelper.BusinessDataServiceHelper.LoadSingle(this.View.Context, prcDefID, dataEntityType.GetDynamicObjectType());
            string processType = ObjectUtils.IsNullOrEmptyOrWhiteSpace(dynamicObject["FProcessType"]) ? "300" : dynamicObject["FProcessType"].ToString();
            string procNameStr = string.Empty;
            LocaleValue procName = dynamicObject["FDisplayName"] as LocaleValue;
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(procName))
            {
                procNameStr = procName.GetString(this.View.Context.UserLocale.LCID);
            }
            DynamicObject objVersionObj = dynamicObject["FVersionId"] as DynamicObject;
            string pkValue = string.Empty;
            string version = string.Empty;
            // Without a linked version both values stay empty, so the designer opens with the same
            // arguments as the plain edit action.
            if (objVersionObj != null)
            {
                pkValue = objVersionObj["Id"].ToString();
                version = objVersionObj["FVersion"].ToString();
            }
            WorkflowPlugInHelper.OpenDesignerWindow(this.View, "Edit", prcDefID, processType, procNameStr, version, pkValue);
        }

        private void PopupNewProcessWindow(string barItemKey, ProcessType processsType)
        {
            // Checked against the form as a whole, not a record, since no row exists yet for a new
            // definition.
            if (!CheckRightForFunc(barItemKey))
            {
                return;
            }
            var showParams = new Kingdee.BOS.Core.DynamicForm.DynamicFormShowParameter() { FormId = "WF_ProcDefAdd" };
            showParams.CustomParams.Add("ProcessType", ((int)processsType).ToString());
            //工作流分组
            string workflowcategory = (Model as ITreeListModel).CurrGroupParentId as string;
            showParams.CustomParams.Add("WorkflowCategory", workflowcategory);
            View.ShowForm(showParams);
        }

        private void PopupProcessInfoWindow()
        {
            if (!ValidateCurrentRow())
            {
                View.ShowMessage(ResManager.LoadKDString("请从列表选中一个流程", "002406030017725", SubSystemType.WF), MessageBoxType.Notice);
                return;
            }
            string prcDefID = this.SelectedRow.PrimaryKeyValue;
            if (!CheckRight("tbeditinfo", prcDefID))
            {
                return;
            }
            var showParams = new Kingdee.BOS.Core.Bill.BillShowParameter();
            string _formId = "WF_D_ProcesInfo";
            showParams.FormId = _formId;
            showParams.Status = OperationStatus.EDIT;
            showParams.PKey = prcDefID;
            // The callback runs when the info form closes and refreshes the group tree, so changes
            // made there show up in the tree.
            View.ShowForm(showParams, e =>
            {
                ((ITreeListView)this.ListView).RefreshTree();
            });
        }

        private void PopupPublishWindow()
        {
            if (!ValidateCurrentRow())
            {
                View.ShowMessage(ResManager.LoadKDString("请从列表选中一个流程", "002406030017725", SubSystemType.WF), MessageBoxType.Notice);
                return;
            }
            string prcDefID = this.SelectedRow.PrimaryKeyValue;
            if (!CheckRight("tbpublish", prcDefID))
            {
                return;
            }

            // Status "1" blocks publishing; this is checked before the model is loaded, so no
            // model load happens for such a row.
            string status = GetSelectedEntityStatus();
            if (status == "1")
            {
                View.ShowMessage(ResManager.LoadKDString("对不起，禁用的流程无法发布。请先将其启动。", "002406030017734", SubSystemType.WF), MessageBoxType.Notice);
                return;
            }
            //发布前进行校验，校验不通过不允许发布
            WorkflowModel testModel = WorkflowModelServiceHelper.GetModelById(this.Context, prcDefID);
            // A model without a design definition has nothing to validate, so a single failing
            // result is shown instead.
            if (null == testModel.DesignDefinition)
            {
                this.View.ShowOperateResult(new OperateResultCollection()
                {
                    new OperateResult()
                    {
                        Name = ResManager.LoadKDString("节点", "002406030017737", SubSystemType.WF),
                        Message = ResManager.LoadKDString("当前流程未包含任何节点信息", "002406030017740", SubSystemType.WF),
                        SuccessStatus = false
                    }
                }, "BOS_BatchTips");
                return;
            }
            ValidationStream validateStream = new ValidationStream(true);
            testModel.DesignDefinition.Validate(validateStream);
            // Any validation error stops here and is shown as a batch result; the wizard opens
            // only for a design with no errors.
            if (validateStream.Errors.Count > 0)
            {
                this.View.ShowOperateResult(validateStream.GetOperateResult(), "BOS_BatchTips");
                return;
            }
            // The wizard receives the definition id through CustomParams, and PopupPublishCallback
            // refreshes the list when it returns "true".
            View.ShowForm(GetShowParameter(prcDefID, _formId_PublisherWizard), PopupPublishCallback);
        }

        private void PopupTestWindow()
        {
            if (!ValidateCurrentRow())
            {
                View.ShowMessage(ResManager.LoadKDString("请从列表选中一个流程", "002406030017725", SubSystemType.WF), MessageBoxType.Notice);
                return;
            }
            string prcDefID = this.SelectedRow.PrimaryKeyValue;
            // Testing runs the same design checks as publishing but has no permission or
            // enabled-status step; it needs only a current row.
            WorkflowModel testModel = WorkflowModelServiceHelper.GetModelById(this.Context, prcDefID);
            if (null == testModel.DesignDefinition)
            {
                this.View.ShowOperateResult(new OperateResultCollection()
                {
                    new OperateResult()
                    {
                        Name = ResManager.LoadKDString("节点", "002406030017737", SubSystemType.WF),
                        Message = ResManager.LoadKDString("当前流程未包含任何节点信息", "002406030017740", SubSystemType.WF),
                        SuccessStatus = false
                    }
                }, "BOS_BatchTips");
                return;
            }
            ValidationStream validateStream = new ValidationStream(true);
            testModel.DesignDefinition.Validate(validateStream);
            if (validateStream.Errors.Count > 0)
            {
                this.View.ShowOperateResult(validateStream.GetOperateResult(), "BOS_BatchTips");
                return;
            }
            // GetTestParameter places the test arguments in the view session before the form is
            // shown.
            View.ShowForm(GetTestParameter(testModel));
        }

        private void PopupMultiApprovalDescWindow()
        {
            Kingdee.BOS.Core.List.ListShowParameter showParameter = new Kingdee.BOS.Core.List.ListShowParameter();
            showParameter.OpenStyle.ShowType = Kingdee.BOS.Core.DynamicForm.ShowType.Modal;
            showParameter.FormId = "BOS_MultiApprovalDesc";
            this.View.ShowForm(showParameter);
        }

        #region 检验权限
        /// <summary>
        /// Maps a toolbar key to a permission item and a localized operation name, then asks the
        /// model for a result on that one record. A key missing from the switch returns true with
        /// no check. On denial the result message is formatted with the operation name, shown, and
        /// false is returned.
        /// </summary>
        private bool CheckRight(string barItemKey, string pkValue)
        {
            bool _checkReturn = true;
            System.Collections.Generic.List<Kingdee.BOS.Core.Permission.PermissionAuthResult> results = null;
            string permissionItemId = null;
            string operaterName = null;
            switch (barItemKey)
            {
                case "tbpublish":
                    {
                        permissionItemId = "b6b7e58530d24f60b556a9e1366f2584";
                        operaterName = ResManager.LoadKDString("发布", "002406030017743", SubSystemType.WF);
                    }
                    break;
                case "tbeditinfo":
                    {
                        permissionItemId = "428637a681aa4b52abbc753a6126f834";
                        operaterName = ResManager.LoadKDString("流程信息管理", "002406030017746", SubSystemType.WF);
                    }
                    break;
                case "tbeditprocess":
                    {
                        permissionItemId = "f323992d896745fbaab4a2717c79ce2e";
                        operaterName = ResManager.LoadKDString("修改", "002406030017695", SubSystemType.WF);
                    }
                    break;
            }
            if (permissionItemId != null && operaterName != null)
            {
                // Exactly one key is sent, so only results[0] is read.
                results = base.View.Model.FuncPermissionAuth(new System.Collections.Generic.List<string> { pkValue }.ToArray(), permissionItemId, operaterName, true);
                if (!results[0].Passed)
                {
                    base.View.ShowMessage(string.Format(results[0].Message, operaterName), MessageBoxType.Notice);
                    _checkReturn = false;
                }
            }
            return _checkReturn;
        }

        /// <summary>
        /// 设计中心界面按钮权限控制
        /// </summary>
        /// <param name="barItemKey"></param>
        /// <returns></returns>
        private bool CheckRightForFunc(string barItemKey)
        {
            bool _checkReturn = true;
            // Builds a message pattern with a quoted {0} slot, which is later filled with the
            // operation name.
            var errorMessage = ResManager.LoadKDString("没有", "002406030018010", SubSystemType.WF) + "\"{0}\"" + ResManager.LoadKDString("权限", "002406030017701", SubSystemType.WF);
            // The form is held as dynamic, so its Id is resolved at run time and then cast to
            // string.
            dynamic entityForm = base.View.Model.BillBusinessInfo.GetForm();
            string formId = entityForm.Id as string;
            string permissionItemId = null;
            string operaterName = null;
            switch (barItemKey)
            {
                case "tbcreatewf":
                case "tbcreateaf":
                    {
                        permissionItemId = "fce8b1aca2144beeb3c6655eaf78bc34";
                        operaterName = ResManager.LoadKDString("新增", "002406030017749", SubSystemType.WF);
                    }
                    break;

            }
            if (permissionItemId != null && operaterName != null)
            {
                // Checked against the business object by form id rather than a record, because
                // creation has no record yet.
                var result = PermissionServiceHelper.FuncPermissionAuth(this.View.Context, new Kingdee.BOS.Core.Permission.BusinessObject() { Id = formId }, permissionItemId);
                if (!result.Passed)
                {
                    View.ShowMessage(string.Format(errorMessage, operaterName), MessageBoxType.Notice);
                    _checkReturn = false;
                }
            }
            return _checkReturn;
        }

        #endregion

        #region private methods
        /// <summary>
        /// Builds a direct-open parameter carrying prcDefID in CustomParams; here it is used for
        /// the publish wizard.
        /// </summary>
        private DynamicFormShowParameter GetShowParameter(string prcDefID, string formId)
        {
            var showParams = new DynamicFormShowParameter()
            {
                OpenStyle = { ShowType = ShowType.Direct },
                FormId = formId,
                CustomParams =
                    {
                        { "prcDefID", prcDefID }
                    }
            };
            return showParams;
        }

        private DynamicFormShowParameter GetTestParameter(Kingdee.BOS.Workflow.Authoring.WorkflowModel model)
        {
            var showParams = new Kingdee.BOS.Core.DynamicForm.DynamicFormShowParameter();
            showParams.OpenStyle.ShowType = ShowType.Modal;
            // Mobile clients get a separate test input form; all other client types use the
            // desktop one.
            showParams.FormId = (Context.ClientType == Kingdee.BOS.ClientType.Mobile) ? "WF_TestBillInputH5" : "WF_TESTBILLINPUT";
            var paramObject = new Kingdee.BOS.Workflow.Models.ServiceArgs.WorkFlowTestArgs();
            paramObject.InitArgsForTestDefine(model.ObjectTypeId, model.Id);
            // The test arguments are handed over through the view session under "TestParamObject"
            // instead of CustomParams; a later test call replaces the earlier entry.
            View.Session["TestParamObject"] = paramObject;
            return showParams;

        }

        private void PopupPublishCallback(FormResult e)
        {
            // The wizard is expected to return a string; null or any value other than "true",
            // compared case-insensitively, leaves the list as it is.
            string result = e.ReturnData as string;
            if (result == null)
            {
                return;
            }
            //需要刷新时更新列表
            if (result.Equals("true", StringComparison.OrdinalIgnoreCase))
            {
                this.ListView.Refresh();
            }
        }
        #endregion

        #region help assitant
        private const string _formID = "WF_D_Publisher";//设计中心
        private const string _formId_PublisherWizard = "WF_PublishWizard";

        /// <summary>
        /// Null means not yet computed; the property fills it once and later reads return the
        /// cached value.
        /// </summary>
        private bool? _IsExistHelpAssistInfo = null;

        /// <summary>
        /// Filled together with the flag; stays null when the lookup is skipped or the call fails.
        /// </summary>
        private NewHelpShowInfo _newhelpinfo = null;

        /// <summary>
        /// 是否显示小灯泡图Key
        /// </summary>
        private bool IsExistHelpAssistInfo
        {
            get
            {
                if (!_IsExistHelpAssistInfo.HasValue)
                {
                    // Set to false before any check, so each early exit (no context, another
                    // language, no main page view, empty form id, failed call) caches false and
                    // the service is not asked again.
                    _IsExistHelpAssistInfo = false;
                    if (Context != null)
                    {
                        // Only simplified or traditional Chinese locales query the help service.
                        if (Context.UserLocale.LCID == (int)Kingdee.BOS.Core.Enums.EnumLanguage.CHS || Context.UserLocale.LCID == (int)Kingdee.BOS.Core.Enums.EnumLanguage.CHT)
                        {
                            var view = this.View.GetMainEditPageView();
                            if (view != null)
                            {
                                var param = new HelpAssistFormInfo();
                                param.objectId = this.View.GetFormId();
                                param.HelpType = HelpType.SimpleGuide;
                                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(param.objectId))
                                {
                                    var info = Kingdee.BOS.ServiceHelper.CloudPlat.HelpAssistantServiceHelper.IsExistHelpAssistInfo(this.Context, param);
                                    if (info != null && info.Successful)
                                    {
                                        _IsExistHelpAssistInfo = info.Result.IsExist;
                                        _newhelpinfo = info.Result;
                                    }
                                }
                            }
                        }
                    }
                }
                return _IsExistHelpAssistInfo.Value;
            }
        }

        /// <summary>
        /// 小灯泡图
        /// </summary>
        private void ClickBulb()
        {
            // Reads the cached field, not the property, so the bulb acts only if the flag was
            // already computed as true, which AfterBindData triggers.
            if (_IsExistHelpAssistInfo.HasValue && _IsExistHelpAssistInfo.Value)
            {
                var view = this.View.GetMainEditPageView();
                if (view != null)
                {
                    var jsonPara = new JSONObject();
                    // showred is false when no help info is cached.
                    jsonPara["showred"] = _newhelpinfo != null && _newhelpinfo.IsShowRed;

                    // The action is queued on the main page view and then sent to the client in
                    // the next call.
                    view.AddAction("RaiseHelpAssistant", jsonPara);
                    this.View.SendDynamicFormAction(view);

                    var formInfo = new HelpAssistFormInfo();
                    formInfo.objectId = this.View.GetFormId();
                    // After the assistant is raised, the user's active help version is saved with
                    // the cached help info.
                    Kingdee.BOS.ServiceHelper.CloudPlat.HelpAssistantServiceHelper.SaveUserParameterActiveVersion(this.Context, formInfo, _newhelpinfo);
                }
            }
        }
        #endregion
        /// <summary>
        /// Stays true until OnInitialize sets it from the open parameter.
        /// </summary>
        private bool _needOpen = true;
    }
}
