/*
 * Opens the forms that workflow plug-ins need from a view, such as process charts, logs, task
 * handling, the designer, business bills, attachments, image pages and discussion lists, by
 * filling a show parameter and calling view.ShowForm. Bill opening runs a function permission
 * check, an existence check and a data permission check in that order before it shows the bill in
 * view status. Operation results go through CheckOperationResult and its two variants, which pick
 * an interaction dialog, a warning confirmation or a message display and then call the caller's
 * redo or cancel delegates with an OperateOption that may be marked to ignore warnings. Other
 * helpers build SQL filter text for bill types, organizations and opinions, and add menu bar
 * items, including attachment-management items. The only shared state is the ExceptOperations set
 * and the view.Session entries that some methods write for the forms they open.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BarElement;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.ShareCenter.PlugIn.Args;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Msg;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Workflow.Models.ApprovalAssignment;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.Template.Config;
using Kingdee.BOS.Workflow.PlugIns.Expression;
using Kingdee.BOS.Workflow.ServiceHelper;
using Newtonsoft.Json;

namespace Kingdee.BOS.Workflow.PlugIns
{
  /// <summary>
  /// All members are static, so the helpers are called on the class and no instance is ever
  /// created.
  /// </summary>
  public class WorkflowPlugInHelper
  {
    #region  参数名

    /// <summary>
    /// Form id of the design-context dialog that ShowDesignContextDynamicForm opens.
    /// </summary>
    public const string DESIGNCONTEXT_FORMID = "WF_D_ProcessContext";
    /// <summary>
    /// Custom parameter key under which ShowDesignContextDynamicForm hands its JSON string to that
    /// dialog.
    /// </summary>
    public const string DESIGNCONTEXT_DATAID = "DesignContext";
    internal const string SessionKey_CombinationMemberRow = "SessionKey_CombinationMemberRow";

    #endregion

    #region  打开确认操作表单

    /// <summary>
    /// The three chart openers always send the same three keys, ProcInstanceId, VersionId and
    /// ProcDefId, with only the id they were given filled and the other two as empty strings;
    /// ShowWorkflowChartForm then packs them into one parameter.
    /// </summary>
    public static void ShowWorkflowChartFormByVersionId(IDynamicFormView view, string versionId, ShowType showType = ShowType.InContainer)
    {
      var customParams = new JSONObject();
      customParams.Add("ProcInstanceId", "");
      customParams.Add("VersionId", versionId);
      customParams.Add("ProcDefId", "");
      // The process name is used only for the caption that ShowWorkflowChartForm builds.
      var procName = WorkflowChartServiceHelper.GetProcNameByVersionId(view.Context, versionId);
      ShowWorkflowChartForm(view, customParams, showType, procName);
    }
    /// <summary>
    /// Same pattern as the version-based opener, but the process instance id is the filled key and
    /// the name is looked up by instance.
    /// </summary>
    public static void ShowWorkflowChartFormByProcInstId(IDynamicFormView view, string procInstId, ShowType showType = ShowType.InContainer)
    {
      var customParams = new JSONObject();
      customParams.Add("ProcInstanceId", procInstId);
      customParams.Add("VersionId", "");
      customParams.Add("ProcDefId", "");
      var procName = WorkflowChartServiceHelper.GetProcNameByProcInstId(view.Context, procInstId);
      ShowWorkflowChartForm(view, customParams, showType, procName);
    }
    /// <summary>
    /// Same pattern again, with the process definition id as the filled key.
    /// </summary>
    public static void ShowWorkflowChartFormByProcDefId(IDynamicFormView view, string procDefId, ShowType showType = ShowType.InContainer)
    {
      var customParams = new JSONObject();
      customParams.Add("ProcInstanceId", "");
      customParams.Add("VersionId", "");
      customParams.Add("ProcDefId", procDefId);
      var procName = WorkflowChartServiceHelper.GetProcNameByProcDefId(view.Context, procDefId);
      ShowWorkflowChartForm(view, customParams, showType, procName);
    }

    /// <summary>
    /// Opens the workflow log list; when procInstId is null or empty the FProcInstId parameter is
    /// simply not added.
    /// </summary>
    public static void ShowWFLogByProcInstId(IDynamicFormView view, string procInstId, ShowType showType = ShowType.InContainer)
    {
      var showParameter = new ListShowParameter();
      // A new GUID for each call gives every opened log list its own page id.
      var pageId = Guid.NewGuid().ToString();
      showParameter.FormId = WFBillConst.WF_Log;
      if (!ObjectUtils.IsNullOrEmpty(procInstId))
      {
        showParameter.CustomParams.Add("FProcInstId", procInstId);
      }
      showParameter.PageId = pageId;
      showParameter.OpenStyle.ShowType = showType;
      showParameter.FilterSchemeId = "5f63071b3bbcd9";// BD_userparameter.Id--> 用户日志界面的方案Id
      view.ShowForm(showParameter);
    }

    /// <summary>
    /// Shared tail of the three chart openers: the JSON object is serialized into the single string
    /// parameter "ProcKeys" that the chart form receives.
    /// </summary>
    private static void ShowWorkflowChartForm(IDynamicFormView view, JSONObject customPar, ShowType showType, string procName)
    {
      var customParams = new DynamicFormShowParameter();
      customParams.FormId = WFDynamicFormConst.CHART_FORMID;

      customParams.CustomParams.Add("ProcKeys", KDObjectConverter.SerializeObject(customPar));
      // A view with no parent, or a parent with no parent of its own, always opens the chart as a
      // new main tab; only a view nested at least two levels deep uses the showType the caller
      // passed.
      if (view.ParentFormView == null || view.ParentFormView.ParentFormView == null)
      {//如果是从流程查询直接进来的流程图，则在打开TAB页
        customParams.OpenStyle.ShowType = ShowType.MainNewTabPage;
      }
      else
      {
        customParams.OpenStyle.ShowType = showType;
      }

      // The caption is the localized prefix followed by procName; with an empty name only the
      // prefix is shown.
      customParams.Caption = ResManager.LoadKDString("流程图—", "002406030017557", SubSystemType.WF) + procName;
      view.ShowForm(customParams);
    }

    /// <summary>
    /// Builds the flow-way chart parameter but does not show it, so the caller decides where to
    /// open it; hideMenu is sent as the string form of true, and each call gets a fresh page id.
    /// </summary>
    public static DynamicFormShowParameter GetShowParameterChartFlowWay(string procInstId)
    {
      var parameter = new DynamicFormShowParameter
      {
        PageId = Guid.NewGuid().ToString(),
        FormId = WFDynamicFormConst.ChartFlowWay,
      };
      parameter.CustomParams.Add("procInstId", procInstId);
      parameter.CustomParams.Add("hideMenu", true.ToString());
      parameter.OpenStyle.ShowType = ShowType.InContainer;
      return parameter;
    }

    /// <summary>
    /// Opens the start-condition editor with the current condition, and after it closes turns the
    /// returned values into a new ConditionEditParameter that is passed to doReturn.
    /// </summary>
    public static void ShowConditionEditForm(IDynamicFormView view, ConditionEditParameter conditionIn, Action<ConditionEditParameter> doReturn)
    {
      var showParameter = new DynamicFormShowParameter();

      showParameter.FormId = "WF_T_StartCondition";

      showParameter.CustomParams.Add("FormID", conditionIn.FormId);
      showParameter.CustomParams.Add("Filter", conditionIn.GridToJson);
      showParameter.CustomParams.Add("Condition", conditionIn.ConditionExt);
      // Only the description is serialized with Json.NET; the two flags are passed as bool strings
      // and the other values as they are.
      showParameter.CustomParams.Add("Name", JsonConvert.SerializeObject(conditionIn.Description));
      showParameter.CustomParams.Add("IsLoadEntry", conditionIn.IsLoadEntry.ToString());
      showParameter.CustomParams.Add("AddCurrUserToVars", conditionIn.AddCurrUserToVars.ToString());

      view.ShowForm(showParameter, formResult =>
      {
        // Closing the editor without return data ends here, and doReturn is not called.
        if (formResult.ReturnData is null) return;

        // The code reads indexes 0 to 3 of the returned ArrayList in fixed order, so the list must
        // hold at least four items: a LocaleValue description, the grid JSON, the grid SQL and the
        // typed expression.
        var returnData = formResult.ReturnData as System.Collections.ArrayList;
        var description = returnData[0] as LocaleValue;
        var filterGridToJson = returnData[1] as string;
        var filterGridToSql = returnData[2] as string;
        var filterExt = returnData[3] as string;
        // The grid filter SQL is turned into expression form so that it can be combined with the
        // typed expression below.
        var filterGridRulePython = ExpressionUtils.FilterSQLToExpression(filterGridToSql);
        string conditionFull = string.Empty;
        // If one side is blank the other is used alone, and if both are filled they are joined;
        // for example grid "a = 1" and typed "b > 2" give "(a = 1) AND (b > 2)", while two blank
        // sides leave the typed value, which may itself be null.
        if (string.IsNullOrWhiteSpace(filterGridRulePython))
        {
          conditionFull = filterExt;
        }
        else if (string.IsNullOrWhiteSpace(filterExt))
        {
          conditionFull = filterGridRulePython;
        }
        else
        {
          conditionFull = string.Format("({0}) AND ({1})", filterGridRulePython, filterExt);
        }
        var conditionInput = new ConditionEditParameter
        {
          Description = description,
          GridToJson = filterGridToJson,
          GridToSQL = filterGridToSql,//过滤后台Sql
          GridToPython = filterGridRulePython,//过滤后台pyhton
          //对应的是文本框内的表达式
          ConditionExt = filterExt,
          ConditonFull = conditionFull
        };
        // The row index is carried over from the input parameter, since the editor does not return
        // it.
        conditionInput.RowIndex = conditionIn.RowIndex;

        if (doReturn != null)
          doReturn.Invoke(conditionInput);
      });
    }

    /// <summary>
    /// 显示处理任务单的表单
    /// </summary>
    /// <param name="view"></param>
    /// <param name="assignId"></param>
    public static void ShowAssignDealForm(IDynamicFormView view, string assignId, ApprovalItemStatus approvalItemStatus, OperationStatus billStatus, Action<FormResult> callBack)
    {
      // Held items are checked first; a non-null check result means processing is not allowed, so
      // an error is shown, callBack gets FormResult(false) and no form is opened.
      if (approvalItemStatus == ApprovalItemStatus.Hold)//挂起状态，有效性检查
      {
        var checkResult = AssignmentServiceHelper.IsAllowProecss(view.Context, view.Context.UserId, assignId, false);
        if (checkResult != null)
        {
          var title = ResManager.LoadKDString("待办任务处理失败", "002406030017299", SubSystemType.WF);
          title = title + " : " + checkResult.Message;
          view.ShowErrMessage(checkResult.Message, title, MessageBoxType.Notice);
          if (callBack != null)
            callBack(new FormResult(false));

          return;
        }
      }

      var showParameter = new DynamicFormShowParameter();

      // Same parent-depth rule as the chart form, but the nested case always uses InContainer
      // instead of a caller-chosen type.
      if (view.ParentFormView == null || view.ParentFormView.ParentFormView == null)
      {//如果是从流程查询直接进来的待办，则在打开TAB页
        showParameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
      }
      else
      {
        showParameter.OpenStyle.ShowType = ShowType.InContainer;
      }

      // Held items always open WF_ApprovalProcess; other items look up the process type, so
      // approval-flow tasks open AP_ApprovalAssignHandle and all other types open the form named
      // by AssignmentApprovalForm.
      if (approvalItemStatus == ApprovalItemStatus.Hold)
      {
        showParameter.FormId = "WF_ApprovalProcess";
      }
      else
      {//待强行跳转任务，为表单设置具体的FormId值，显示时使用不同的表单进行显示
        var processType = AssignmentServiceHelper.GetProcessTypeByAssginId(view.Context, assignId);
        if (processType == ProcessType.Approvalflow)
        {
          showParameter.FormId = "AP_ApprovalAssignHandle";
        }
        else
        {
          //获取特殊表单id
          showParameter.FormId = Kingdee.BOS.Workflow.Model.WFDynamicFormConst.AssignmentApprovalForm;
        }
      }
      showParameter.CustomParams.Add("AssignId", assignId);
      // Both statuses are sent as their enum names.
      showParameter.CustomParams.Add("Status", approvalItemStatus.ToString());
      showParameter.CustomParams.Add("OperationStatus", billStatus.ToString());

      // With a callBack the opened form's result is delivered to it; without one the form is
      // opened with no result handler.
      if (callBack != null)
      {
        view.ShowForm(showParameter, callBack);
      }
      else
      {
        view.ShowForm(showParameter);
      }
    }
    #endregion
    #region 打开设计器

    /// <summary>
    /// domainModelId must parse as an integer or Convert.ToInt32 throws; only the WorkFlow domain
    /// value gives the workflow designer caption, and any other number gives the approval flow
    /// designer caption.
    /// </summary>
    public static void OpenDesignerWindow(IDynamicFormView view, string editType, string procDefId, string domainModelId, string versionId = "")
    {
      var showParameter = new DynamicFormShowParameter();
      showParameter.FormId = "BOS_FLowDesigner";
      showParameter.OpenStyle.ShowType = ShowType.InContainer;
      showParameter.CustomParams.Add("domainid", domainModelId);
      showParameter.CustomParams.Add("pkValue", procDefId);
      showParameter.CustomParams.Add("versionId", versionId);
      showParameter.CustomParams.Add("editType", "0");
      if (Convert.ToInt32(domainModelId) == (int)ProcessDomainType.WorkFlow)
        showParameter.Caption = ResManager.LoadKDString("工作流设计器", "002406030017560", SubSystemType.WF);
      else
        showParameter.Caption = ResManager.LoadKDString("审批流设计器", "002406030017563", SubSystemType.WF);
      view.ShowForm(showParameter);
    }

    /// <summary>
    /// Same as the shorter overload, with process name and version added to the caption; for
    /// example procName "Leave" and version "2" give "...-Leave[2]", and a blank name with version
    /// "2" still yields "-[2]", because null plus "[2]" is not blank.
    /// </summary>
    public static void OpenDesignerWindow(IDynamicFormView view, string editType, string procDefId, string domainModelId, string procName, string version, string versionId = "")
    {
      var showParameter = new DynamicFormShowParameter();
      showParameter.FormId = "BOS_FLowDesigner";
      showParameter.OpenStyle.ShowType = ShowType.InContainer;
      showParameter.CustomParams.Add("domainid", domainModelId);
      showParameter.CustomParams.Add("pkValue", procDefId);
      showParameter.CustomParams.Add("versionId", versionId);
      showParameter.CustomParams.Add("editType", "0");
      if (Convert.ToInt32(domainModelId) == (int)ProcessDomainType.WorkFlow)
        showParameter.Caption = ResManager.LoadKDString("工作流设计器", "002406030017560", SubSystemType.WF);
      else
        showParameter.Caption = ResManager.LoadKDString("审批流设计器", "002406030017563", SubSystemType.WF);

      if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(version))
      {
        procName = procName + "[" + version + "]";
      }
      if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(procName))
      {
        showParameter.Caption = showParameter.Caption + "-" + procName;
      }
      view.ShowForm(showParameter);
    }
    #endregion
    #region 打开业务单据 [打开业务单据]
    /// <summary>
    /// Returns whether a row with this primary key exists; forms that are neither business bills
    /// nor mobile bills return true without any query.
    /// </summary>
    private static bool ExistBillData(Context ctx, FormMetadata meta, string keyValue)
    {
      var bizInfo = meta.BusinessInfo;
      var form = bizInfo.GetForm();
      if (form.ElementType != FormConst.TABLE_MOBILE_BILL && form.ElementType != FormConst.TABLE_BIZ_BILL)
        return true;
      var pkfieldName = form.PkFieldName;
      string filter = string.Empty;
      // String keys are quoted with single quotes doubled, so "O'Neil" becomes 'O''Neil'; other
      // key types go through Convert.ToInt64, which throws for non-numeric text, and
      // OpenBillWindow's general catch reports that.
      if (form.PkFieldType == EnumPkFieldType.String)
      {
        filter = string.Format("{0} = '{1}'", pkfieldName, (keyValue ?? string.Empty).Replace("'", "''"));
      }
      else
      {
        filter = string.Format("{0} = {1}", pkfieldName, Convert.ToInt64(keyValue));
      }

      QueryBuilderParemeter para = new QueryBuilderParemeter();
      para.BusinessInfo = bizInfo;
      para.FormId = form.Id;
      para.SelectItems.Add(new SelectorItemInfo(pkfieldName));
      para.FilterClauseWihtKey = filter;
      var list =
        QueryServiceHelper.GetDynamicObjectCollection(ctx, para, null);
      // Only the primary key is selected, so any returned row means the bill exists.
      return list.Count() > 0;
    }

    /// <summary>
    /// Function permission check on the form's business object with a fixed permission item id;
    /// forms whose permission control is disabled always pass.
    /// </summary>
    private static bool CheckFunPermission(Context ctx, FormMetadata meta)
    {
      var bizInfo = meta.BusinessInfo;
      var form = bizInfo.GetForm();
      BusinessObject billObject = new BusinessObject();
      billObject.Id = form.Id;
      if (form.SupportPermissionControl == EnumPermissionEnable.Disable)
        return true;
      var permissionResult = PermissionServiceHelper.FuncPermissionAuth(ctx, billObject, "6e44119a58cb4a8e86f6c385e14a17ad");
      if (!permissionResult.Passed)
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Data permission check: forms with permission control disabled, and forms that are not bills,
    /// pass; otherwise the bill is queried with data permission filtering on, so a bill the user
    /// may not see returns no row and gives false.
    /// </summary>
    private static bool CheckDataPermission(Context ctx, FormMetadata meta, object pkValue)
    {
      var bizInfo = meta.BusinessInfo;
      var form = bizInfo.GetForm();
      BusinessObject billObject = new BusinessObject();
      billObject.Id = form.Id;
      if (form.SupportPermissionControl == EnumPermissionEnable.Disable
        || (form.ElementType != FormConst.TABLE_BIZ_BILL && form.ElementType != FormConst.TABLE_MOBILE_BILL))
      {
        return true;
      }
      QueryBuilderParemeter para = new QueryBuilderParemeter();
      para.FormId = form.Id;
      para.BusinessInfo = bizInfo;
      para.RequiresDataPermission = true;//过滤数据权限
      var pkfieldName = form.PkFieldName;
      string filter = string.Empty;
      if (form.PkFieldType == EnumPkFieldType.String)
      {
        filter = string.Format("{0} = '{1}'", pkfieldName, Convert.ToString(pkValue).Replace("'", "''"));
      }
      else
      {
        filter = string.Format("{0} = {1}", pkfieldName, Convert.ToInt64(pkValue));
      }
      // The primary key is selected first and the main org second, because the org is read below
      // by position, as column index 1.
      para.SelectItems.Add(new SelectorItemInfo(pkfieldName));
      if (bizInfo.MainOrgField != null)
      {
        para.SelectItems.Add(new SelectorItemInfo(bizInfo.MainOrgField.Key));
      }
      para.FilterClauseWihtKey = filter;
      var list =
        QueryServiceHelper.GetDynamicObjectCollection(ctx, para, null);
      if (list.Count == 0)
      {
        return false;
      }
      PermissionAuthResult result;
      // With a main org field, the bill's org must appear among the orgs in the function
      // permission result; otherwise access is denied even though the row was returned.
      if (bizInfo.MainOrgField != null)
      {
        result = PermissionServiceHelper.FuncPermissionAuth(ctx, billObject, "6e44119a58cb4a8e86f6c385e14a17ad");
        var orgId = Convert.ToInt64(list[0][1]);
        var org = result.OrgActions.FirstOrDefault(item => item.Id == orgId);
        if (org == null)
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Overload that always checks permissions.
    /// </summary>
    public static void OpenBillWindow(IDynamicFormView view, string formId, string keyValue, MsgType msgType = MsgType.Normal, ShowType showType = ShowType.InContainer)
    {
      OpenBillWindow(view, formId, keyValue, true, msgType, showType);
    }

    /// <summary>
    /// Order of checks: blank ids, metadata load, function permission, existence, data permission,
    /// then show. The existence check runs before the data check because CheckDataPermission also
    /// returns false for a missing row, which would otherwise produce the no-permission message for
    /// a deleted bill.
    /// </summary>
    public static void OpenBillWindow(IDynamicFormView view, string formId, string keyValue, bool checkPermission, MsgType msgType = MsgType.Normal, ShowType showType = ShowType.InContainer)
    {
      try
      {
        if (string.IsNullOrWhiteSpace(formId) || string.IsNullOrWhiteSpace(keyValue))
        {
          view.ShowNotificationMessage(ResManager.LoadKDString("未关联单据，或者关联的单据已经被删除!", "002406030017566", SubSystemType.WF), "", MessageBoxType.Notice);
          return;
        }
        var meta = MetaDataServiceHelper.Load(view.Context, formId, true) as FormMetadata;

        //检查功能权限
        if (checkPermission && !CheckFunPermission(view.Context, meta))
        {
          var tips = ResManager.LoadKDString("对不起，您没有所选单据查看权限!", "002406030017569", SubSystemType.WF);
          view.ShowNotificationMessage(tips, "", MessageBoxType.Notice);
          return;
        }

        // This check runs even when checkPermission is false.
        if (!ExistBillData(view.Context, meta, keyValue))
        {
          view.ShowNotificationMessage(ResManager.LoadKDString("对不起，关联的单据已经被删除!", "002406030047156", SubSystemType.WF), "", MessageBoxType.Notice);
          return;
        }

        //检查数据权限
        if (checkPermission && !CheckDataPermission(view.Context, meta, keyValue))
        {
          var tips = ResManager.LoadKDString("对不起，您没有所选单据的数据查看权限！", "002406030049191", SubSystemType.WF);
          view.ShowNotificationMessage(tips, "", MessageBoxType.Notice);
          return;
        }
        // The bill is always opened read-only in VIEW status with a fresh page id.
        var showParameter = new BillShowParameter();
        showParameter.AllowNavigation = false;
        showParameter.PageId = System.Guid.NewGuid().ToString();
        showParameter.FormId = formId;
        showParameter.PKey = keyValue;

        showParameter.Status = OperationStatus.VIEW;

        // Only mobile messages pick a layout from the bill type, and the layout is set only when
        // one was found.
        if (msgType == MsgType.MOBMessage)
        {
          var curLayoutId = GetLayoutByBillType(view.Context, meta, keyValue);
          if (!string.IsNullOrEmpty(curLayoutId)) showParameter.LayoutId = curLayoutId;
        }

        // Same parent-depth rule as the other openers, with the caller's showType used only for
        // nested views.
        if (view.ParentFormView == null || view.ParentFormView.ParentFormView == null)
        {//如果是从流程查询直接进来的待办，则在打开TAB页
          showParameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
        }
        else
        {
          showParameter.OpenStyle.ShowType = showType;
        }

        view.ShowForm(showParameter);
      }
      catch (KDExceptionLicense ex)
      {
        LoggerWithContext.Error(view.Context, "WF", "OpenBillWindow", ex);
        view.ShowErrMessage(ex.Message, "", MessageBoxType.Notice);
      }
      catch (Exception ex)
      {
        LoggerWithContext.Error(view.Context, "WF", "OpenBillWindow", ex);
        view.ShowErrMessage(ResManager.LoadKDString("单据与单据编码配置错误，请联系管理员!", "002406030017572", SubSystemType.WF),
          ResManager.LoadKDString("单据查看失败", "002406030017575", SubSystemType.WF), MessageBoxType.Notice);
      }
    }

    /// <summary>
    /// Returns the layout solution id of the bill's bill type, or null when any step is missing: no
    /// metadata, no bill type field, no bill found, no bill type entry whose Id matches
    /// case-insensitively, or no LayoutSolution on that entry.
    /// </summary>
    public static string GetLayoutByBillType(Context ctx, FormMetadata formMetadata, string keyValue)
    {
      string result = null;
      if (formMetadata != null)
      {
        var field = formMetadata.BusinessInfo.GetBillTypeField();
        if (field != null)
        {
          var form = formMetadata.BusinessInfo.GetForm();
          // Builds the same primary key filter as ExistBillData, quoting string keys and
          // converting other keys to Int64.
          string filterKeyValue = (form.PkFieldType == EnumPkFieldType.String) ? string.Format("{0}='{1}'", form.PkFieldName, (keyValue ?? string.Empty).Replace("'", "''")) : string.Format("{0}={1}", form.PkFieldName, Convert.ToInt64(keyValue));
          var clauses = OQLFilter.CreateHeadEntityFilter(filterKeyValue);
          List<SelectorItemInfo> selectorItemInfoList = new List<SelectorItemInfo>();
          selectorItemInfoList.Add(new SelectorItemInfo(field.Key));
          // Loads just the bill type field through the cache and keeps the first match.
          var bill = BusinessDataServiceHelper.LoadFromCache(ctx, form.Id, selectorItemInfoList, clauses).FirstOrDefault();

          if (bill != null)
          {
            var billType = Convert.ToString(field.RefIDDynamicProperty.GetValue(bill));
            var meta = field.BillTypeInfo.FirstOrDefault(t => t["Id"].ToString().EqualsIgnoreCase(billType));
            if (meta != null)
            {
              var temp = meta["LayoutSolution"] as DynamicObject;
              if (temp != null)
                result = temp["Id"].ToString();
            }
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Combines the function and data permission checks in one pass and reuses the function
    /// permission result's OrgActions for the org check; unlike CheckDataPermission, it does not
    /// let non-bill forms pass without a query.
    /// </summary>
    private static bool CheckReadRight(Context ctx, string formId, object pkValue)
    {
      var obj = new BusinessObject();
      obj.Id = formId;
      var formMetadata = MetaDataServiceHelper.Load(ctx, formId, true) as FormMetadata;
      BusinessInfo info = formMetadata.BusinessInfo;
      var form = info.GetForm();
      //检查功能权限

      if (form.SupportPermissionControl == EnumPermissionEnable.Disable)
        return true;
      PermissionAuthResult permissionResult = PermissionServiceHelper.FuncPermissionAuth(ctx, obj, "6e44119a58cb4a8e86f6c385e14a17ad");
      if (!permissionResult.Passed)
      {
        return false;
      }

      QueryBuilderParemeter para = new QueryBuilderParemeter();
      para.FormId = formId;
      para.BusinessInfo = info;
      para.RequiresDataPermission = true;//过滤单据自身的数据合法性

      var pkfieldName = form.PkFieldName;
      string filter = string.Empty;
      if (form.PkFieldType == EnumPkFieldType.String)
      {
        filter = string.Format("{0} = '{1}'", pkfieldName, Convert.ToString(pkValue).Replace("'", "''"));
      }
      else
      {
        filter = string.Format("{0} = {1}", pkfieldName, Convert.ToInt64(pkValue));
      }
      para.SelectItems.Add(new SelectorItemInfo(pkfieldName));
      if (info.MainOrgField != null)
      {
        para.SelectItems.Add(new SelectorItemInfo(info.MainOrgField.Key));
      }
      para.FilterClauseWihtKey = filter;
      var list =
        QueryServiceHelper.GetDynamicObjectCollection(ctx, para, null);
      if (list.Count == 0)
      {
        return false;
      }
      if (info.MainOrgField != null)
      {
        var orgId = Convert.ToInt64(list[0][1]);
        var org = permissionResult.OrgActions.FirstOrDefault(item => item.Id == orgId);
        if (org == null)
        {
          return false;
        }
      }
      return true;
    }
    #endregion

    #region 辅助工具

    #region 显示信息

    /// <summary>
    /// Opens the design-context dialog with the JSON string under DesignContext; callBack receives
    /// the dialog's result.
    /// </summary>
    public static void ShowDesignContextDynamicForm(IDynamicFormView view, string customPar, Action<FormResult> callBack)
    {
      var showParameter = new DynamicFormShowParameter();
      showParameter.FormId = DESIGNCONTEXT_FORMID;
      showParameter.CustomParams.Add(DESIGNCONTEXT_DATAID, customPar);
      view.ShowForm(showParameter, callBack);
    }

    /// <summary>
    /// The variable JSON goes in as a string parameter, while the selected field list is passed as
    /// a complex parameter object.
    /// </summary>
    public static void ShowVariableSelectDynamicForm(IDynamicFormView view, string customPar, List<string> selectedField, Action<FormResult> callBack)
    {
      var showParameter = new DynamicFormShowParameter();
      showParameter.FormId = "BAS_SelectVariable";
      showParameter.CustomParams.Add("SelectVariableJson", customPar);
      showParameter.CustomComplexParams.Add("SelectedFields", selectedField);
      view.ShowForm(showParameter, callBack);
    }
    #endregion

    #region 获取单据操作列表

    /// <summary>
    /// Returns the form's operations that workflow may use: a blank formId gives an empty list, and
    /// otherwise each operation is joined to its operation type by OperationId, so an operation
    /// with no matching type is dropped.
    /// </summary>
    public static List<FormOperation> GetValidFormOperations(Context ctx, string formId)
    {
      if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(formId)) return new List<FormOperation>();
      var form = ((FormMetadata)MetaDataServiceHelper.Load(ctx, formId.Trim(), true)).BusinessInfo.GetForm();

      var operations = form.FormOperations;
      var opertionTypes = BusinessDataServiceHelper.Load(ctx, "BOS_FormOperationType");

      // An operation is kept only if its type has a ServiceInvokeClass, its name is not in
      // ExceptOperations (matched without regard to case), and its parameter expression does not
      // contain "IsForbidWFService:1".
      operations = operations.Join(opertionTypes, o => o.OperationId, p => ((FormOperationType)p).Id, (o, p) => new { o, p })
        .Where(a => !String.IsNullOrWhiteSpace(((FormOperationType)a.p).ServiceInvokeClass) &&
        !ExceptOperations.Contains(a.o.Operation)
        && (a.o.Parmeter == null || a.o.Parmeter.ExpressValue == null || !a.o.Parmeter.ExpressValue.Contains("IsForbidWFService:1"))) // IsForbidWFService期望在操作parameter中
        .Select(a => a.o).ToList();

      return operations;
    }

    /// <summary>
    /// 获取操作列表，并扩展添加流程类操作
    /// </summary>
    /// <param name="ctx"></param>
    /// <param name="formId"></param>
    /// <returns></returns>
    public static List<FormOperation> GetValidFormOperationsExtend(Context ctx, string formId)
    {
      // Adds the two abort operations, plain abort and abort with un-audit, only when an operation
      // of the same name, compared case-insensitively, is not already present; their names are
      // localized for the user's LCID.
      var operations = GetValidFormOperations(ctx, formId);
      if (operations == null)
        return operations;
      if (!operations.Exists(p => StringUtils.EqualsIgnoreCase(p.Operation, WFOperationNumber.WFAbortProcInst)))
      {
        operations.Add(new FormOperation
        {
          OperationName = new LocaleValue(ResManager.LoadKDString("流程终止", "002406030034423", SubSystemType.WF), ctx.UserLocale.LCID),
          Operation = WFOperationNumber.WFAbortProcInst
        });
      }

      if (!operations.Exists(p => StringUtils.EqualsIgnoreCase(p.Operation, WFOperationNumber.WFAbortProcInstWithUnAudit)))
      {
        operations.Add(new FormOperation
        {
          OperationName = new LocaleValue(ResManager.LoadKDString("流程终止且反审核", "002406030034424", SubSystemType.WF), ctx.UserLocale.LCID),
          Operation = WFOperationNumber.WFAbortProcInstWithUnAudit
        });
      }
      return operations;
    }
    #endregion

    #region 交互事件
    //执行操作结果返回值的显示Help与交互的共用逻辑
    public static bool CheckOperationResult(IDynamicFormView view, IOperationResult operationResult, OperateOption option,
        Action<FormResult, IInteractionResult, OperateOption> redoAction = null)
    {
      // Overload with no cancel action.
      return CheckOperationResult(view, operationResult, option, redoAction, null);
    }
    /// <summary>
    /// Returns true only when the result succeeded; every other path shows something or calls a
    /// delegate and returns false. A null result is treated as a failure. Branches are tried in
    /// this order: interaction flags, custom message form, single warning, partly successful save,
    /// then the general message display.
    /// </summary>
    public static bool CheckOperationResult(IDynamicFormView view, IOperationResult operationResult, OperateOption option,
        Action<FormResult, IInteractionResult, OperateOption> redoAction, Action<FormResult, IInteractionResult, OperateOption> cancelAction)
    {
      if (operationResult == null)
      {
        operationResult = new OperationResult();
        operationResult.IsSuccess = false;
      }

      if (operationResult.IsSuccess)
        return true;

      if (operationResult.InteractionContext != null && operationResult.InteractionContext.Option.GetInteractionFlag().Count > 0)
      {//需要交互
        // The interaction outcome decides the delegate: continue calls redoAction, anything else
        // calls cancelAction, and the caller's option is passed through.
        InteractionUtil.DoInteraction(view, operationResult, option, (formresult, interresult, op) =>
         {
           if (WorkflowPlugInHelper.InteractionIsContinue(formresult) && redoAction != null)
           {//确认是
             redoAction(formresult, interresult, op);
           }
           else if (!WorkflowPlugInHelper.InteractionIsContinue(formresult) && cancelAction != null)
           {//确认否
             cancelAction(formresult, interresult, op);
           }
         });
        return false;
      }
      if (!string.IsNullOrWhiteSpace(operationResult.CustomMessageFormId))//自定义显示结果
      {
        // The result is stored in the session under _OperationResultKey_ for the custom form to
        // read; only the ShowForm branch clears that entry when the form closes.
        view.Session["_OperationResultKey_"] = operationResult;
        var parameter = operationResult.CustomMessageFormParameter;
        if (parameter == null)
          parameter = new DynamicFormShowParameter();

        parameter.FormId = operationResult.CustomMessageFormId;
        parameter.ParentPageId = view.PageId;
        if (StringUtils.EqualsIgnoreCase(operationResult.CustomMessageFormId, "BOS_K3Displayer"))
        {//使用显示器显示结果
          view.ShowK3Displayer(operationResult.CustomMessageModel);
        }
        else
        {
          view.ShowForm(parameter, formResult =>
          {
            view.Session["_OperationResultKey_"] = null;
            view.Session.Remove("_OperationResultKey_");
          });
        }
        return false;
      }
      //单条错误，且是警告，直接确认是否继续进行
      else if (operationResult.ValidationErrors.Count == 1 && operationResult.ValidationErrors[0].Level == ErrorLevel.Warning)
      {
        var message = operationResult.ValidationErrors[0].Message + "\r\n" + ResManager.LoadKDString("是否继续?", "002420030023182", SubSystemType.WF);
        view.ShowMessage(message, MessageBoxOptions.YesNo, msgResult =>
        {
          if (msgResult == MessageBoxResult.Yes && redoAction != null)
          {//确认是
            if (ReferenceEquals(option, null))
            {
              option = OperateOption.Create();
            }
            OperateOptionUtils.SetIgnoreWarning(option, true);
            bool isWFExeAudit;
            if (option.TryGetVariableValue<bool>("WF_ExeUnAudit", out isWFExeAudit))
            {
              if (isWFExeAudit)
              {
                option.SetVariableValue("WF_UnAuditIgnoreWarning", true);
              }
            }
            redoAction(new FormResult(MessageBoxResult.Yes), operationResult, option);
          }
          else if (cancelAction != null)
          {//确认否
            cancelAction(new FormResult(msgResult), operationResult, option);
          }
        }, string.Empty, MessageBoxType.Notice);
        return false;
      }
      else if (operationResult is SaveOperationResult && !(operationResult as SaveOperationResult).IsSuccess
       && operationResult.OperateResult.Any(r => r.SuccessStatus)
       && operationResult.ValidationErrors.All(r => r.Level != ErrorLevel.Warning)
       && redoAction != null
       )
      {
        if (ReferenceEquals(option, null))
        {
          option = OperateOption.Create();
        }
        redoAction(new FormResult(MessageBoxResult.Yes), operationResult, option);
        return false;
      }

      // Validation errors are merged into OperateResult first, so the message checks below also
      // see them.
      GetFormatValidationInfo(operationResult);
      // When there is no message at all, a generic failure text is shown instead of an empty
      // display.
      if (!operationResult.HasAnyMessage())
      {
        var message = ResManager.LoadKDString("操作失败，当前操作没有返回操作结果，失败的可能原因有：数据不合法、插件异常、环境异常。如果您需要分析失败原因，请联系系统管理员检查服务器事件日志和星空后台日志文件。", "002406030047950", SubSystemType.WF);
        view.ShowErrMessage(message, "", MessageBoxType.Notice);
        return false;
      }
      var title = ResManager.LoadKDString("提示信息", "002024030025303", SubSystemType.WF);
      var k3Model = K3DisplayerModel.Create(view.Context, title);

      //先判断是否有信息
      foreach (var operateResult in operationResult.OperateResult)
      {
        if (operateResult.MessageType == MessageType.Normal)
        {
          k3Model.AddMessage(operateResult.Message);
        }
        else if (operateResult.MessageType == MessageType.Error)
        {
          if (operationResult.OperateResult.Count == 1)
          {
            view.ShowErrMessage(operationResult.OperateResult[0].Message, "", MessageBoxType.Notice);
          }
          else
          {
            view.ShowOperateResult(operationResult.OperateResult, "BOS_BatchTips");
          }
          return false;
        }
      }


      //返回信息都是info类型的
      if (operationResult.OperateResult.All(errorInfo => errorInfo.MessageType == MessageType.NoMessage))
      {
        if (operationResult.OperateResult.Count == 1)
        {
          view.ShowMessage(operationResult.OperateResult[0].Message, MessageBoxType.Notice);
        }
        else
        {
          view.ShowOperateResult(operationResult.OperateResult, "BOS_BatchTips");
        }
        return false;
      }

      // Remaining case: some Normal, warning-level messages and no errors. A Yes/No displayer is
      // shown, and only OK with a redo action retries with warnings ignored; declining calls
      // nothing here.
      var message2 = ResManager.LoadKDString("有多条信息需要您确认，是否继续？", "002024030025304", SubSystemType.WF);
      var yes = ResManager.LoadKDString("是", "002022030011815", SubSystemType.WF);
      var no = ResManager.LoadKDString("否", "002022030011812", SubSystemType.WF);

      // When the displayer has a second column, its width is set to 500 for the user's locale.
      if (k3Model.FieldAppearances.Count() > 1)
        k3Model.FieldAppearances[1].Width[view.Context.UserLocale.LCID] = "500";
      k3Model.Option.SetVariableValue("_FormTitle_", message2);
      k3Model.OKButton.Visible = true;
      k3Model.OKButton.Caption = new LocaleValue(yes);
      k3Model.CancelButton.Visible = true;
      k3Model.CancelButton.Caption = new LocaleValue(no);
      view.ShowK3Displayer(k3Model,
        formResult =>
        {
          if (redoAction != null && formResult != null
            && formResult.ReturnData is K3DisplayerModel
            && (formResult.ReturnData as K3DisplayerModel).IsOK)
          {//确认是
            if (ReferenceEquals(option, null))
            {
              option = OperateOption.Create();
            }
            OperateOptionUtils.SetIgnoreWarning(option, true);
            bool isWFExeAudit;
            if (option.TryGetVariableValue<bool>("WF_ExeUnAudit", out isWFExeAudit))
            {
              if (isWFExeAudit)
              {
                option.SetVariableValue("WF_UnAuditIgnoreWarning", true);
              }
            }
            redoAction(new FormResult(MessageBoxResult.Yes), operationResult, option);
          }
        });
      return false;
    }

    /// <summary>
    /// 检查操作返回值，仅弹出交互，部分操作不会返回false。
    /// 需要不通知/阻止操作继续的时使用，如单据列表/新开页面执行操作后，操作不应该被影响
    /// </summary>
    /// <param name="view"></param>
    /// <param name="operationResult"></param>
    /// <param name="option"></param>
    /// <param name="redoAction"></param>
    public static void CheckInteractOperationResult(IDynamicFormView view, IOperationResult operationResult, OperateOption option,
        Action<FormResult, IInteractionResult, OperateOption> redoAction, Action<FormResult, IInteractionResult, OperateOption> cancelAction,
        Action nonInteractAction)
    {
      // Variant that handles only interactions; a null result does nothing. For a failed result
      // with interaction flags, the interaction's own option, not the caller's, is passed to
      // DoInteraction; success and other failures call nonInteractAction.
      if (operationResult == null)
      {
        return;
      }
      if (!operationResult.IsSuccess
        && operationResult.InteractionContext != null
        && operationResult.InteractionContext.Option.GetInteractionFlag().Count > 0)
      {
        //需要交互
        InteractionUtil.DoInteraction(view, operationResult, operationResult.InteractionContext.Option, (formresult, interresult, op) =>
        {
          if (WorkflowPlugInHelper.InteractionIsContinue(formresult) && redoAction != null)
          {//确认是
            redoAction(formresult, interresult, op);
          }
          else if (!WorkflowPlugInHelper.InteractionIsContinue(formresult) && cancelAction != null)
          {//确认否
            cancelAction(formresult, interresult, op);
          }
        });
      }
      else if (nonInteractAction != null)
      {
        nonInteractAction();
      }
    }

    /// <summary>
    /// 检查操作返回值，仅弹出警告确认，部分操作不会返回false。
    /// 需要不通知/阻止操作继续的时使用，如单据列表/新开页面执行操作后，操作不应该被影响
    /// </summary>
    /// <param name="view"></param>
    /// <param name="operationResult"></param>
    /// <param name="option"></param>
    /// <param name="redoAction"></param>
    /// <param name="cancelAction"></param>
    /// <param name="iteractlAction"></param>
    /// <param name="nonInteractAction"></param>
    public static void CheckWarningOperationResult(IDynamicFormView view, IOperationResult operationResult, OperateOption option,
        Action<FormResult, IInteractionResult, OperateOption> redoAction, Action<FormResult, IInteractionResult, OperateOption> cancelAction,
        Action<IInteractionResult, OperateOption> iteractlAction, Action nonInteractAction)
    {
      // Variant for warnings: a failed result that needs interaction is handed to iteractlAction
      // and nothing is shown. A result with any warning-level validation error, successful or not,
      // gets a Yes/No displayer of its Normal messages. Everything else calls nonInteractAction.
      if (operationResult == null)
      {
        return;
      }

      //找出第一个失败操作，需要交互
      if (!operationResult.IsSuccess
        && operationResult.InteractionContext != null
        && operationResult.InteractionContext.Option.GetInteractionFlag().Count > 0)
      {
        if (iteractlAction != null)
        {
          iteractlAction(operationResult, option);
        }
      }
      else if (!ListUtils.IsEmpty(operationResult.ValidationErrors)
        && operationResult.ValidationErrors.Any(o => o.Level == ErrorLevel.Warning))
      {
        GetFormatValidationInfo(operationResult);

        var title = ResManager.LoadKDString("提示信息", "002024030025303", SubSystemType.WF);
        var k3Model = K3DisplayerModel.Create(view.Context, title);
        foreach (var operateResult in operationResult.OperateResult)
        {
          if (operateResult.MessageType == MessageType.Normal)
          {
            k3Model.AddMessage(operateResult.Message);
          }
        }

        var message2 = ResManager.LoadKDString("有信息需要您确认，是否继续？", "002406030033117", SubSystemType.WF);
        var yes = ResManager.LoadKDString("是", "002022030011815", SubSystemType.WF);
        var no = ResManager.LoadKDString("否", "002022030011812", SubSystemType.WF);

        if (k3Model.FieldAppearances.Count() > 1)
          k3Model.FieldAppearances[1].Width[view.Context.UserLocale.LCID] = "500";
        k3Model.Option.SetVariableValue("_FormTitle_", message2);
        k3Model.OKButton.Visible = true;
        k3Model.OKButton.Caption = new LocaleValue(yes);
        k3Model.CancelButton.Visible = true;
        k3Model.CancelButton.Caption = new LocaleValue(no);
        view.ShowK3Displayer(k3Model,
          formResult =>
          {
            // OK retries with warnings ignored; any other close calls cancelAction with No, but
            // only when redoAction was supplied too.
            if (redoAction != null && formResult != null
              && formResult.ReturnData is K3DisplayerModel
              && (formResult.ReturnData as K3DisplayerModel).IsOK)
            {//确认是
              if (ReferenceEquals(option, null))
              {
                option = OperateOption.Create();
              }
              OperateOptionUtils.SetIgnoreWarning(option, true);
              redoAction(new FormResult(MessageBoxResult.Yes), operationResult, option);
            }
            else if (redoAction != null && formResult != null)
            {//确认否
              if (redoAction != null && cancelAction != null)
              {
                cancelAction(new FormResult(MessageBoxResult.No), operationResult, option);
              }
            }
          });
      }
      else if (nonInteractAction != null)
      {
        nonInteractAction();
      }
    }
    // 交互事件重试是否继续
    public static bool InteractionIsContinue(FormResult formresult)
    {
      return InteractionUtil.IsContinue(formresult);
    }

    /// <summary>
    /// Several results open batch tips, and one result opens a message or an error box; an empty
    /// collection shows nothing.
    /// </summary>
    public static void ShowOperateResultCollection(IDynamicFormView view, OperateResultCollection collection, string errorTitle = null)
    {
      if (collection.Count > 1)
      {
        view.ShowOperateResult(collection, "BOS_BatchTips");
        return;
      }
      if (collection.Count == 1)
      {
        if (collection[0].SuccessStatus)
        {
          view.ShowMessage(collection[0].Message);
        }
        else
        {
          // The title becomes "errorTitle : message"; a null errorTitle gives " : message".
          errorTitle = errorTitle + " : " + collection[0].Message;
          view.ShowErrMessage(collection[0].Message, errorTitle, MessageBoxType.Notice);
        }
      }
    }
    #endregion
    #region 编辑事件


    /// <summary>
    /// A field counts as batch-editable only if it is not a proxy, image, base-property, XML or
    /// multi-XML field and has a DynamicProperty.
    /// </summary>
    public static bool BatchFieldValidate(Field field)
    {
      return !(field is ProxyField
        || field is ImageField
        || field is BasePropertyField
        || field is XMLField
        || field is MultiXMLField

      ) && field.DynamicProperty != null;
    }

    /// <summary>
    /// Appearance counterpart of BatchFieldValidate: it must be a FieldAppearance and must not be
    /// one of the matching excluded appearance types.
    /// </summary>
    public static bool BatchAppearanceValidate(ControlAppearance ap)
    {

      return ap is FieldAppearance
        && !(ap is ProxyFieldAppearance
          || ap is ImageFieldAppearance
          || ap is BasePropertyFieldAppearance
          || ap is XMLFieldAppearance
          || ap is MultiXMLFieldAppearance
        );
    }
    #endregion
    /// <summary>
    /// Runs every form plug-in's PreOpenForm with a show-mode open parameter to find out whether
    /// opening the form would be cancelled. All plug-ins share one event args object in order, so
    /// the Cancel value left after the last one decides; a cancel shows its message and returns
    /// true.
    /// </summary>
    public static bool CancelShowForm(Context ctx, FormMetadata formMetadata, IDynamicFormView view)
    {
      var bizInfo = formMetadata.BusinessInfo;
      var formId = bizInfo.GetForm().Id;
      var layOutId = formMetadata.GetLayoutInfo().Id;
      var plugIns = bizInfo.GetForm().CreateFormPlugIns();
      BillOpenParameter openParam = new BillOpenParameter(formId, layOutId);
      openParam.FormMetaData = formMetadata;
      openParam.CreateFrom = CreateFrom.Show;
      openParam.SetCustomParameter(FormConst.PlugIns, plugIns);
      var preEvent = new PreOpenFormEventArgs(ctx, openParam);

      foreach (var item in plugIns)
      {
        item.PreOpenForm(preEvent);
      }
      if (preEvent.Cancel)
      {
        view.ShowErrMessage(preEvent.CancelMessage, "", MessageBoxType.Notice);
        return true;
      }
      return false;
    }

    #region 判断变量位是否存在
    /// <summary>
    ///判断和修改变量，数据变更事件复用
    /// </summary>
    /// <param name="varView">变量：仅在justActVar为true时使用，用以获得变量类型</param>
    /// <param name="justActVar">是否仅判断活动变量</param>
    /// <param name="wfElement"></param>
    /// <param name="e"></param>
    public static void CheckVariable(ref VariableView varView, bool justActVar, ActionEventExtend wfElement, BeforeUpdateValueEventArgs e)
    {

      // A null or empty value leaves e.Value unchanged and sets varView to null.
      var objValue = e.Value;
      if (objValue != null && objValue.ToString().Length != 0)
      {
        var listVariables = wfElement.VarList;
        // Matches the variable name or the display name case-insensitively, and the first match
        // wins; with justActVar only Process-scope variables qualify.
        var varFind = listVariables.FirstOrDefault(v => (v.VarName.Equals(objValue.ToString(), StringComparison.OrdinalIgnoreCase)
          || (v.DisplayName != null && ((object)v.DisplayName).ToString().EqualsIgnoreCase(objValue.ToString())))
          && (v.Scope == VariableScope.Process || !justActVar));

        if (varFind == null)
        {
          // An entered name that matches no variable is cleared to an empty string.
          e.Value = "";
          varView = null;
          return;
        }
        // The value is normalized to the display name when there is one; for example typing
        // "amount" for a variable named "Amount" with display name "Total" stores "Total".
        var varName = string.IsNullOrWhiteSpace((string)varFind.DisplayName) ? varFind.VarName : ((object)varFind.DisplayName).ToString();
        e.Value = varName;
        varView = varFind;
      }
      else
      {
        varView = null;
      }
    }
    #endregion

    #region 判断子单分录行数据是否存在
    /// <summary>
    /// Counts the entry rows whose keyName value is not null; any non-null value counts, so only
    /// null key values are left out.
    /// </summary>
    public static int GetEntryCount(IDynamicFormView view, string entryName, string keyName)
    {
      int num = view.Model.GetEntryRowCount(entryName);
      int result = 0;

      for (int i = 0; i < num; i++)
      {
        object name = view.Model.GetValue(keyName, i);
        if (name != null)
        {
          result++;
        }
      }
      return result;
    }
    #endregion
    #region 工作流 菜单

    /// <summary>
    /// Adds a web control under preKey for each visible bar item the bar manager knows; locked
    /// items are added disabled, and invisible or unknown items are skipped.
    /// </summary>
    public static MenuControl SetDynamicBarItem(MenuControl menuControl, ElementControlCollection ctls, BarDataManager barManager, string preKey = "")
    {
      if (ctls != null && ctls.BarItemElementCollection != null)
      {
        foreach (var item in ctls.BarItemElementCollection)
        {
          if (item != null && item.IsVisable)
          {
            var barItem = barManager.GetBarItem(item.Key);
            if (barItem != null)
            {
              var menu = barItem.CreateWebControl();
              menu["visible"] = true;
              menu["showTitle"] = true;
              menu["disabled"] = item.IsLock;
              menuControl.AddMenuBarItem(menu, preKey);
            }
          }
        }
      }
      return menuControl;
    }

    public static MenuControl SetDynamicBarItem(FormMetadata metadata, MenuControl menuControl, ElementControlCollection ctls, BarDataManager barManager, string preKey = "")
    {
      // The attachment-management items start as extra candidates, but they are cleared whenever
      // the collection has any items, so extras are added only when ctls or its collection is null
      // or empty.
      var allExtendBarItemDict = GetAttachmentMgrBarDict(metadata, barManager) ?? new ConcurrentDictionary<string, BarItem>();
      //不使用barItemElementDict，但先预留接口
      var barItemElementDict = new ConcurrentDictionary<string, BarItemElementControl>();
      if (ctls != null && ctls.BarItemElementCollection != null)
      {
        if (ctls.BarItemElementCollection.Count > 0)
        {
          allExtendBarItemDict.Clear();
        }

        foreach (var item in ctls.BarItemElementCollection)
        {
          if (item != null && item.IsVisable)
          {
            var barItem = barManager.GetBarItem(item.Key);
            if (barItem != null)
            {
              if (allExtendBarItemDict != null && barItem.Key != null && allExtendBarItemDict.ContainsKey(barItem.Key))
              {
                allExtendBarItemDict.TryRemove(item.Key, out BarItem removeItem);
              }
              var menu = barItem.CreateWebControl();
              menu["visible"] = true;
              menu["showTitle"] = true;
              menu["disabled"] = item.IsLock;
              menuControl.AddMenuBarItem(menu, preKey);
            }
          }
          else if (item != null && !item.IsVisable)
          {
            if (allExtendBarItemDict != null && allExtendBarItemDict.ContainsKey(item.Key))
            {
              allExtendBarItemDict.TryRemove(item.Key, out BarItem removeItem);
            }
          }
        }
      }

      // The element dictionary passed here is empty, so the disabled flag is never set on these
      // extras, and an empty preKey falls back to "tbWFSubmit" inside the callee.
      AddAttachmentMgrMenus(menuControl, allExtendBarItemDict.Values.ToList(), barItemElementDict, null, preKey);

      return menuControl;
    }
    /// <summary>
    /// 获取特定扩展按钮
    /// 获取策略为特定清单类操作，前端uri带参数CanvasId
    /// </summary>
    /// <param name="metadata"></param>
    /// <param name="barManager"></param>
    /// <returns></returns>
    internal static ConcurrentDictionary<string, BarItem> GetAttachmentMgrBarDict(FormMetadata metadata, BarDataManager barManager)
    {
      // Returns a dictionary, never null, of visible bar items keyed by bar key; an item is
      // included when one of its click actions has action id 23 and its first parameter names a
      // form operation of the attachment-management type. Null or empty inputs give an empty
      // dictionary.
      var lambdaBarDict = new ConcurrentDictionary<string, BarItem>();
      if (metadata == null || barManager == null || barManager.BarItems == null || barManager.BarItems.Count <= 0)
      {
        return lambdaBarDict;
      }

      var bizForm = metadata.BusinessInfo.GetForm();
      if (bizForm == null)
      {
        return lambdaBarDict;
      }

      foreach (var itemDynamic in barManager.BarItems)
      {
        if (itemDynamic == null || itemDynamic.Key == null || itemDynamic.ClickActions == null || itemDynamic.Visible == 0)
        {
          continue;
        }

        foreach (var action in itemDynamic.ClickActions)
        {
          if (action is null || action.ActionId != 23L) continue;
          {
            var parameters = action.GetParameters();

            if (parameters == null || parameters.Length <= 0) continue;
            var formOperationCanvas = bizForm.GetOperation(parameters[0]);
            if (formOperationCanvas != null && formOperationCanvas.OperationId == FormOperation.Operation_AttachmentMgr)
            {
              // The first qualifying action is enough, so the loop over that item's actions stops.
              lambdaBarDict[itemDynamic.Key] = itemDynamic;
              break;
            }
          }
        }
      }

      return lambdaBarDict;
    }

    /// <summary>
    /// 向菜单更新控件“附件管理”
    /// </summary>
    /// <param name="menuControl"></param>
    /// <param name="attachmentMgrs"></param>
    /// <param name="barItemElementDict"></param>
    /// <param name="extBarItemKeys"></param>
    /// <param name="preKey"></param>
    internal static void AddAttachmentMgrMenus(MenuControl menuControl, IList<BarItem> attachmentMgrs, ConcurrentDictionary<string, BarItemElementControl> barItemElementDict
      , List<string> extBarItemKeys = null, string preKey = "tbWFSubmit")
    {
      // Null menu or empty list does nothing, and a null or empty preKey falls back to
      // "tbWFSubmit".
      if (menuControl == null || attachmentMgrs == null || attachmentMgrs.Count <= 0)
      {
        return;
      }

      if (ObjectUtils.IsNullOrEmpty(preKey))
      {
        preKey = "tbWFSubmit";
      }

      foreach (var itemDynamic in attachmentMgrs)
      {
        // Items with a blank key are skipped; the disabled flag is set only when the element
        // dictionary has an entry for the key, and added keys are recorded in extBarItemKeys when
        // the caller provides it.
        if (string.IsNullOrWhiteSpace(itemDynamic.Key)) continue;

        var menu = itemDynamic.CreateWebControl();
        menu["visible"] = true;
        menu["showTitle"] = true;

        if (barItemElementDict != null && barItemElementDict.TryGetValue(itemDynamic.Key, out BarItemElementControl itemElementList))
        {
          menu["disabled"] = itemElementList.IsLock;
        }

        menuControl.AddMenuBarItem(menu, preKey);

        if (extBarItemKeys != null)
        {
          extBarItemKeys.Add(itemDynamic.Key);
        }
      }
    }

    /// <summary>
    /// True only when the view has a layout whose form appearance has a menu that contains a bar
    /// item with this name; any missing piece returns false.
    /// </summary>
    internal static bool ExistBarItem(IDynamicFormView view, string name)
    {
      if (view is null || view.LayoutInfo is null || ObjectUtils.IsNullOrEmpty(name))
      {
        return false;
      }

      var formAp = view.LayoutInfo.GetFormAppearance();
      if (formAp is null || formAp.Menu is null)
      {
        return false;
      }

      return formAp.Menu.GetBarItem(name) != null;
    }
    #endregion

    /// <summary>
    /// 格式化验证返回结果
    /// </summary>
    /// <param name="result"></param>
    public static void GetFormatValidationInfo(IOperationResult result)
    {
      // Converts each validation error into an OperateResult marked failed, with warnings as
      // Normal and any other level as Error, and adds it to the same result unless the collection
      // already contains it. This changes the passed result in place.
      var operates = result.OperateResult;
      foreach (var v in result.ValidationErrors)
      {
        OperateResult info = new OperateResult
        {
          PKValue = v.BillPKID,
          RowIndex = v.RowIndex,
          Name = v.Title,
          SuccessStatus = false,
          Message = v.Message,
          MessageType = v.Level == ErrorLevel.Warning ? MessageType.Normal : MessageType.Error,
        };
        if (!operates.Contains(info))
        {
          operates.Add(info);
        }
      }
    }

    /// <summary>
    /// 兼容【874427 - 已强制调整委托处理人时，手工拉回来，该委托任务会自动撤消；BPM】
    /// ！兼容子流程任务被拉回的 10350431
    /// </summary>
    /// <param name="ctx"></param>
    /// <param name="assignContext"></param>
    /// <param name="func"></param>
    public static IOperationResult ForceForwardAssignmentWhenConsignorApproval(Context ctx,
      AssignmentContext assignContext, Func<IOperationResult> func)
    {
      // Single-result wrapper: func's result becomes a one-item list, or null, and the first item
      // of the list overload's answer is returned, or null when that list is null or empty.
      List<IOperationResult> ret = ForceForwardAssignmentWhenConsignorApproval(ctx, assignContext, () =>
      {
        var _ret = func();
        if (_ret != null) return new List<IOperationResult>() { _ret };
        return null;
      });
      if (ret == null || ret.Count <= 0)
        return null;

      return ret[0];
    }

    /// <summary>
    /// ！兼容子流程任务被拉回的 10350431
    /// </summary>
    /// <param name="ctx"></param>
    /// <param name="assignContext"></param>
    /// <param name="func"></param>
    /// <returns></returns>
    public static List<IOperationResult> ForceForwardAssignmentWhenConsignorApproval(Context ctx,
      AssignmentContext assignContext, Func<List<IOperationResult>> func)
    {
      // Forced forwarding runs first; if it returned any results they are returned as they are and
      // func never runs.
      var forceForwardResult = AssignmentServiceHelper.ForceForwardAssignmentWhenConsignorApproval(ctx, ctx.UserId,
        assignContext.ApprovalItems);

      // 强制调整代理人时，不再处理当前待办（审核、撤销审核）
      if (forceForwardResult != null && forceForwardResult.Count > 0)
        return forceForwardResult;

      List<IOperationResult> invokeResult;
      try
      {
        invokeResult = func();
        // Reached only with a null or empty forwarding list. With an empty but non-null list and a
        // failed first result, a success entry reporting that the delegation was revoked is added
        // to that result.
        if (forceForwardResult != null && invokeResult != null && invokeResult.Count > 0 && !invokeResult[0].IsSuccess)
        {
          if (invokeResult[0].OperateResult == null)
          {
            invokeResult[0].OperateResult = new OperateResultCollection();
          }

          invokeResult[0].OperateResult.Add(new OperateResult()
          {
            Message = ResManager.LoadKDString("委托撤销成功！", "002525000007504", SubSystemType.WF),
            Name = ResManager.LoadKDString("委托被撤销", "002525000007505", SubSystemType.WF),
            SuccessStatus = true,
          });
        }
      }
      catch (Exception ex)
      {
        // A non-null forwarding list wraps the exception in WorkflowException, while a null list
        // rethrows it.
        if (forceForwardResult != null)
        {// 顶级处理需要转换
          throw new WorkflowException(ex.Message, ex);
        }
        else
        {// 内部处理已经转换
          throw ex;
        }
      }

      return invokeResult;
    }

    /// <summary>
    /// Null metadata throws. Without an inherit path the filter is an equality on FBILLFORMID;
    /// otherwise it is an IN list of every inherited id plus the form's own id, for example
    /// InheritPath "A,B" and Id "C" give FBILLFORMID in ('A','B','C').
    /// </summary>
    public static string GetBillTypeFilter(FormMetadata metaData)
    {
      if (metaData == null)
      {
        throw new WorkflowException(ResManager.LoadKDString("请先选择关联单据！", "002406030017578", SubSystemType.WF));
      }
      string filter;
      if (string.IsNullOrWhiteSpace(metaData.InheritPath))
      {
        filter = string.Format("FBILLFORMID = '{0}'", metaData.Id);
      }
      else
      {
        var list = GetBillInherit(metaData);
        StringBuilder strBuilder = new StringBuilder();
        foreach (var formId in list)
        {
          strBuilder.Append(string.Format("'{0}',", formId));
        }
        strBuilder.Append(string.Format("'{0}'", metaData.Id));
        filter = string.Format("FBILLFORMID in ({0})", strBuilder);
      }
      return filter;
    }

    /// <summary>
    /// 获取单据的继承关系
    /// </summary>
    /// <param name="metaData">元数据</param>
    /// <returns>继承路径上的元数据标识列表</returns>
    private static List<string> GetBillInherit(FormMetadata metaData)
    {
      List<string> ret = new List<String>();
      if (metaData == null)
      {
        throw new WorkflowException(ResManager.LoadKDString("请先选择关联单据!", "002406030017578", SubSystemType.WF));
      }
      if (metaData.InheritPath != null)
      {
        // Empty entries are dropped, so "A,,B," yields only A and B.
        ret = metaData.InheritPath.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
      }
      return ret;
    }

    /// <summary>
    /// Mobile bills filter on their create-org field and other forms on the main org field; the org
    /// function filter is joined with the base-data control policy filter by AND. Null metadata
    /// gives an empty string.
    /// </summary>
    public static string GetOrgFilter(Context ctx, FormMetadata metaData)
    {
      if (metaData == null)
      {
        return string.Empty;
      }

      BusinessInfo bizInfo = metaData.BusinessInfo;
      Form form = bizInfo.GetForm();
      OrgField orgField = null;
      if (form.ElementType == FormConst.TABLE_MOBILE_BILL)
      {
        if (!string.IsNullOrWhiteSpace(form.CreateOrgFieldKey))
        {
          orgField = bizInfo.GetField(form.CreateOrgFieldKey) as OrgField;
        }
      }
      else
      {
        orgField = bizInfo.MainOrgField;
      }
      var orgFuncFilter = "";
      orgFuncFilter = GetOrgFuncFilter(orgField);
      orgFuncFilter = StringUtils.JoinFilterString(orgFuncFilter, GetBaseDataControlPolicy(ctx, form), "AND");
      return orgFuncFilter;
    }

    /// <summary>
    /// One LIKE clause per comma-separated function; for example "1,2" gives a parenthesized
    /// "FOrgFunctions like '%1%' OR FOrgFunctions like '%2%'", while a single function is returned
    /// without parentheses.
    /// </summary>
    private static string GetOrgFuncFilter(OrgField orgField)
    {
      if (orgField == null || string.IsNullOrWhiteSpace(orgField.OrgFuncs))
      {
        return string.Empty;
      }
      var orgFuncArray = orgField.OrgFuncs.Split(new char[] { ',' });
      List<string> orgFuncsFilterArray = new List<string>();
      foreach (string orgfunc in orgFuncArray)
      {
        orgFuncsFilterArray.Add(string.Format(" FOrgFunctions like '%{0}%'", orgfunc));
      }
      if (orgFuncsFilterArray.Count > 1)
      {
        return " ( " + string.Join(" OR ", orgFuncsFilterArray) + " ) ";
      }
      return string.Join(" OR ", orgFuncsFilterArray);
    }

    /// <summary>
    /// With policy create orgs, the filter allows FOrgId among those orgs or among the target orgs
    /// of control policies for this form's base data type; with none it returns an empty string.
    /// </summary>
    private static string GetBaseDataControlPolicy(Context ctx, Form form)
    {
      var policyCreateOrgList = OrganizationServiceHelper.GetBDPolicyCreateOrg(ctx, form.Id);
      string dataPolicy = "";
      if (policyCreateOrgList.Count > 0)
      {
        var createOrgIds = string.Join(",", policyCreateOrgList);
        var targetOrgSubTableName = "SELECT FTargetOrgId FROM t_Org_BDCtrlPolicy a INNER JOIN t_Org_BDCtrlTOrgEntry b ON a.FPolicyId = b.FPolicyId WHERE a.FBaseDataTypeId = '" + form.Id + "'";
        dataPolicy = $" (FOrgId IN ({createOrgIds}) OR FOrgId IN ({targetOrgSubTableName})) ";
      }
      return dataPolicy.ToString();
    }
    #region 影像扫描
    /// <summary>
    /// 初始化获取扫描点 初始化到WorkflowHelper 
    /// </summary>
    /// <param name="view"></param>
    public static void InitGetScanPoints(IDynamicFormView view)
    {
      // Shows a progress form and moves the session's ProcessRateValue from 50 to 100 in finally,
      // then closes the progress view and sends its action; the view is refreshed only when the
      // call succeeded.
      var parameter = ViewUtils.ShowProcessForm(view, fr => { }, true, ResManager.LoadKDString("正在获取扫描点", "002406000004068", SubSystemType.WF));

      view.Session["ProcessRateValue"] = 50;

      ASCImageGetScanPointsEventArgs args = null;
      try
      {
        args = ShareCenterServiceHelper.InitGetScanPoints(view.Context);

        if (args.OutIsSuccess)
        {//接口成功，初始化成功
          view.ShowMessage(args.OutSuccessMsg);
        }
        else
        {
          view.ShowErrMessage(args.OutFailMsg, "", MessageBoxType.Notice);
        }
      }
      catch (Exception ex)
      {
        // Failures show the configuration hint followed by the exception message and its stack
        // trace.
        var tips = ResManager.LoadKDString("尊敬的用户，接口地址等参数错误，请检查共享中心参数配置！", "002406000004214", SubSystemType.WF);
        view.ShowErrMessage(tips + ex.Message + ExceptionUtils.GetExceptionStackTrace(ex), "", MessageBoxType.Notice);
      }
      finally
      {
        view.Session["ProcessRateValue"] = 100;
        var progressView=view.GetView(parameter.PageId);
        if(progressView != null)
        {
          progressView.Close();
          view.SendDynamicFormAction(progressView);
        }  
        if (args != null && args.OutIsSuccess)
        {
          view.Refresh();
        }
      }
    }

    /// <summary>
    /// 影像扫描 传任务id调用
    /// </summary>
    /// <param name="view"></param>
    /// <param name="ascAssignId"></param>
    public static void ShowImagePage(IDynamicFormView view, long ascAssignId)
    {
      // The assignment supplies the barcode and the bill reference, and all three must be
      // non-blank; otherwise an error is shown and no image call is made.
      var imageInArgs = ShareCenterServiceHelper.GetBarcodeByAssign(view.Context, ascAssignId);

      if (string.IsNullOrWhiteSpace(imageInArgs.Barcode)
                  || string.IsNullOrWhiteSpace(imageInArgs.InContext.ObjectTypeId)
                  || string.IsNullOrWhiteSpace(imageInArgs.InContext.ObjectKeyValue))
      {
        string tips = ResManager.LoadKDString("该任务对应单据尚未启动影像扫描，影像号不存在，无法查看影像！", "002406000004069", SubSystemType.WF);
        view.ShowErrMessage(tips, "", MessageBoxType.Notice);
        return;
      }
      var imageArgs = new ASCImageGetImagePageEventArgs();//InBarCode
      imageArgs.InList.Add(imageInArgs);
      imageInArgs.CanReScan = true;//转工作流显示时能否重新扫描
      DoShowImagePage(view, imageArgs);
    }

    /// <summary>
    /// 影像扫描 传formid，keyvalue调用
    /// </summary>
    /// <param name="view"></param>
    /// <param name="formId"></param>
    /// <param name="keyValue"></param>
    public static void ShowImagePage(IDynamicFormView view, string formId, string keyValue)
    {
      // The form-and-key variant sets no barcode and does no precheck; the image service works
      // from the object type and key alone.
      var imageInArgs = new ASCImageGetImagePageInArgs();//InBarCode
      imageInArgs.InContext.ObjectTypeId = formId;
      imageInArgs.InContext.ObjectKeyValue = keyValue;

      imageInArgs.CanReScan = true;//转工作流显示时能否重新扫描
      var imageArgs = new ASCImageGetImagePageEventArgs();
      imageArgs.InList.Add(imageInArgs);

      DoShowImagePage(view, imageArgs);
    }
    /// <summary>
    /// 影像扫描具体实现
    /// </summary>
    /// <param name="view"></param>
    /// <param name="arg"></param>
    private static void DoShowImagePage(IDynamicFormView view, ASCImageGetImagePageEventArgs arg)
    {
      try
      {
        ShareCenterServiceHelper.InvokeGetImagePage(view.Context, arg);
        // Success needs overall success, a non-empty output list, a successful first item and a
        // non-empty SuccessMsg, which is used as the URL opened in the web browser form.
        if (arg.OutIsSuccess && arg.OutList != null && arg.OutList.Count > 0 && arg.OutList[0].IsSuccess && !string.IsNullOrEmpty(arg.OutList[0].SuccessMsg))
        {//接口成功
          string url = arg.OutList[0].SuccessMsg;
          string title = ResManager.LoadKDString("查看影像", "002406000004039", SubSystemType.WF);
          ShowKDWebBrowseForm(view, url, title);
        }
        else
        {
          // An empty failure message is replaced with a default text, so the error box never shows
          // blank text.
          if (string.IsNullOrEmpty(arg.OutFailMsg))
          {
            arg.OutFailMsg = ResManager.LoadKDString("查看影像接口调用失败，返回值为空！", "002406000004038", SubSystemType.WF);
          }
          view.ShowErrMessage(arg.OutFailMsg, "", MessageBoxType.Notice);
        }
      }
      catch (Exception ex)
      {
        var tips = ResManager.LoadKDString("尊敬的用户，接口地址等参数错误，请检查共享中心参数配置！", "002406000004214", SubSystemType.WF);
        view.ShowErrMessage(tips + ex.Message + ExceptionUtils.GetExceptionStackTrace(ex), "", MessageBoxType.Notice);
      }
    }

    /// <summary>
    /// Wrapper over ViewUtils with a default size of 1024 by 768.
    /// </summary>
    public static void ShowKDWebBrowseForm(IDynamicFormView view, string url, string title, int width = 1024, int height = 768)
    {
      ViewUtils.ShowKDWebBrowseForm(view, url, title, width, height);
    }
    #endregion 
    #region 附件
    public static void ShowAttachList(IDynamicFormView view, WFAttachParams para)
    {
      ListShowParameter listShowParameter = new ListShowParameter();
      listShowParameter.IsLookUp = false;      //虚拟列表需要为false                    
      listShowParameter.OpenStyle.ShowType = ShowType.Default;
      listShowParameter.Caption = ResManager.LoadKDString("附件管理", "002012030003226", SubSystemType.WF);
      // The history flag picks the archived attachment list instead of the current one.
      listShowParameter.FormId = para.IsHistory ? "WF_AttachmentHis" : "WF_Attachment";
      listShowParameter.MultiSelect = true;
      // The page id comes from the parent page and the form id, for example "p1_WF_Attachment_F7",
      // so opening it again from the same view uses the same id.
      listShowParameter.PageId = $"{view.PageId}_{listShowParameter.FormId}_F7";
      listShowParameter.IsShowQuickFilter = false; //不需要快捷查询
      listShowParameter.Width = 800;
      listShowParameter.Height = 500;


      // The parameters object is passed under the key "WFAttachParams".
      listShowParameter.CustomComplexParams.Add(nameof(WFAttachParams), para);

      view.ShowForm(listShowParameter);
    }

    /// <summary>
    /// 相比ExistEditForm，更准确的判定 CanEditAttach 函数，目前来看(2023-11-07)仅用于附件管理判断权限
    /// </summary>
    /// <param name="ctx"></param>
    /// <param name="assignId"></param>
    /// <returns></returns>
    public static bool CanEditAttach(Context ctx, string assignId)
    {
      // Parameterized query: true when the current user is a receiver of this assignment; when no
      // row is found ExecuteScalar gets the default of 0, which gives false.
      var sql = @"SELECT TOP 1 1 FROM V_WF_ASSIGN WHERE FASSIGNID=@FASSIGNID AND FRECEIVERID=@FRECEIVERID";
      var count = DBServiceHelper.ExecuteScalar<int>(ctx, sql, default(int),
         new SqlParam("FASSIGNID", KDDbType.String, assignId),
         new SqlParam("FRECEIVERID", KDDbType.Int32, ctx.UserId)
      );
      return count > 0;
    }

    #endregion
    public static DynamicFormShowParameter GetShowParameterDiscussList(IDynamicFormView parentView,string procInstId)
    {
      // The cache and page id join the parent page id with the process instance id, so each
      // instance gets its own discussion page per parent view.
      var cacheId = parentView.PageId + "_WF_DiscussList_" + procInstId;
      var showParameter = new DynamicFormShowParameter()
      {
        //M端详情会额外加载讨论区表单,导致会话超限问题,所以建议M端仅加载按钮
        FormId = parentView.ClientType == ClientType.Mobile ? "WF_DiscussList" : "WF_DiscussListNew",
        PageId = cacheId,
        ParentPageId = parentView.PageId,
      };

      showParameter.OpenStyle.CacheId = cacheId;
      // The list is switched out at the tbWFShowDiscuss bar item rather than opened as a separate
      // page.
      showParameter.OpenStyle.ShowType = ShowType.SwitchOut;
      showParameter.OpenStyle.TagetKey = "tbWFShowDiscuss";

      showParameter.CustomParams.Add("procInstId", procInstId);

      return showParameter;
    }

    /// <summary>
    /// M端改造后，需要设置右侧菜单为可见
    /// </summary>
    public static void SetMenuDockRight(IDynamicFormView view,string menuKey)
    {
    
      // Sends the SetMainMenubarProperty action with key RightItemKey set to the given menu key.
      var jsonObj = new JSONObject();
      jsonObj["key"] = "RightItemKey";
      jsonObj["value"] = menuKey;


      view.AddAction("SetMainMenubarProperty", jsonObj);
    }


    #region 流程意见

    /// <summary>
    /// 审批的工作单都是手机单据，流程意见业务对象上有单据编码 FObjectTypeId，过滤下，避免调用手机单据表单查看意见时，显示的是其他手机单据的意见录入信息
    /// ＋ public调用
    /// </summary>
    /// <param name="ctx"></param>
    /// <param name="assignIds"></param>
    /// <returns></returns>
    public static string GetOpinionFilter(Context ctx, List<string> assignIds)
    {
      // Builds an opinion filter: each assignment finds the bill of its process instance, and its
      // clause allows opinions with a blank FObjectTypeId or those for that form and bill type, or
      // blank bill type. The clauses are joined by OR, and an empty list allows only blank-type
      // opinions.
      StringBuilder build = new StringBuilder();
      if (!ListUtils.IsEmpty(assignIds))
      {
        string Joincond = " or ";
        var filtersList = assignIds.Select(assignId =>
        {
          // 查询业务数据所属流程实例
          var strSql = (@"SELECT TOP 1 B.FOBJECTTYPEID, B.FKEYVALUE FROM T_WF_ASSIGN A
                                JOIN T_WF_PIBIMAP B ON A.FPROCINSTID = B.FPROCINSTID
                                WHERE A.FASSIGNID = @FASSIGNID");
          var procInfoObj = DBServiceHelper.ExecuteDynamicObject(ctx, strSql
                                , null, null, CommandType.Text
                                , new SqlParam("FASSIGNID", KDDbType.String, assignId)).FirstOrDefault();
          
          if (procInfoObj == null)
          {
            // An assignment with no process mapping adds a clause that matches nothing, so it adds
            // no rows to the OR list.
            return " (1 = 0) ";
          }

          var formId = procInfoObj["FOBJECTTYPEID"].ToString();
          var billKey = procInfoObj["FKEYVALUE"].ToString();
          string billType = "";
          var formMeta = MetaDataServiceHelper.GetFormMetaData(ctx, formId);
          // The whole bill is loaded only to read the Id of its bill type.
          var bizEntity = BusinessDataServiceHelper.LoadSingle(ctx, billKey, formMeta.BusinessInfo.GetDynamicObjectType());
          if (formMeta.BusinessInfo != null)
          {
            var billTypeField = formMeta.BusinessInfo.GetBillTypeField();
            if (billTypeField != null)
            {
              var billTypeObj = bizEntity[billTypeField.PropertyName];
              if (billTypeObj is DynamicObject)
                billType = ObjectUtils.Object2String(((DynamicObject)billTypeObj)["Id"]);
            }
          }

          // For example form "F1" with bill type "T1" gives "(FObjectTypeId = ' ' or (
          // FObjectTypeId = 'F1' and (FBillType = 'T1' or FBillType=' ' )))"; without a bill type
          // only blank bill types match.
          var filter = !ObjectUtils.IsNullOrEmptyOrWhiteSpace(billType)
                                  ? $" FObjectTypeId = '{formId.Replace("'", "''")}' and (FBillType = '{billType.Replace("'", "''")}' or FBillType=' ' )"
                                  : $" FObjectTypeId = '{formId.Replace("'", "''")}' and  FBillType=' ' ";
          if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(filter))
          {
            filter = " FObjectTypeId = ' ' ";
          }
          else
          {
            filter = string.Format(" (FObjectTypeId = ' ' or ({0}))", filter);
          }
          return filter;
        });
        // Blank clauses are dropped before joining, and the result is wrapped in parentheses only
        // when something remains.
        var filtersArr = filtersList.Where(r => !string.IsNullOrWhiteSpace(r)).ToArray();
        var filters = string.Join(Joincond, filtersArr);
        if (!string.IsNullOrWhiteSpace(filters))
        {
          build.AppendFormat(" ({0}) ", filters);
        }
      }
      else
      {
        build.Append("(FObjectTypeId = ' ')");
      }
      
      // 需要过滤掉他人的私有意见：私有的且创建人非当前用户不可见
      build.AppendFormat(" and (FIsPrivate='0' or (FIsPrivate='1' and FCreatorId = {0}))", ctx.UserId);

      // The privacy clause is always appended, with the user id written as a number.
      return build.ToString();
    }
    #endregion 流程意见
    #region 移动端流程意见帮助

    /// <summary>
    /// @供各业务清单（如工作单清单）继承，响应事件调用(类型：内容为空，)；
    /// </summary>
    /// <param name="view"></param>
    /// <param name="filter"></param>
    /// <param name="action"></param>
    public static void ShowMobileApprovalOpinionListForm(IDynamicFormView view, string filter, Action<FormResult> action)
    {
      // Opens the mobile opinion picker over WF_OpinionInfo for the current organization; the
      // caller's filter is applied only when it is non-blank, and the result is passed to action.
      MobileListShowParameter parameter = new MobileListShowParameter();
      parameter.FormId = "MOB_F8Opinion";
      parameter.CustomParams.Add("FormId", "WF_OpinionInfo");
      parameter.CustomParams.Add("ParentFormId", null);
      parameter.SyncCallBackAction = false;
      parameter.UseOrgId = view.Context.CurrentOrganizationInfo.ID;
      parameter.ListType = 2;
      parameter.MutilListUseOrgId = string.Empty;
      if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(filter)) {
        parameter.ListFilterParameter.Filter = filter;
      }
      view.ShowForm(parameter, action);
    }

    /// <summary>
    /// @供各业务清单（如工作单清单）继承，响应事件回调类型
    /// </summary>
    /// <param name="view"></param>
    /// <param name="result"></param>
    /// <param name="key"></param>
    public static void SetMobileOpinionCommentCallBackAction(IDynamicFormView view, FormResult result, string key)
    {
      // Nothing selected leaves the field unchanged; otherwise the first selected row's Name is
      // written to the key field and that field is refreshed.
      var listSelected = result.ReturnData as ListSelectedRowCollection;
      if (listSelected == null || listSelected.Count < 1)
      {
        return;
      }
      if (StringUtils.EqualsIgnoreCase(result.ReturnData.ToString(), "Clear"))
      {
        view.Model.SetValue(key, string.Empty);
        view.UpdateView(key);
        return;
      }
      view.Model.SetValue(key, listSelected[0].Name);
      view.UpdateView(key);
    }
    #endregion

    #region 流程报表打开后台归档单据
    /// <summary>
    /// 报表打开归档的业务表单
    /// </summary>
    /// <param name="view"></param>
    /// <param name="procInstNumber"></param>
    internal static void ReportOpenBackupView(IDynamicFormView view, string procInstNumber)
    {
      // Opens the archived ended-process list in the container, passing the instance number as
      // FNumber.
      var showParameter = new ListShowParameter
      {
        FormId = WFBillConst.ProcManageProcInstEndHis
      };
      showParameter.OpenStyle.ShowType = ShowType.InContainer;
      showParameter.CustomParams.Add("FNumber", procInstNumber);
      view.ShowForm(showParameter);
    }

    /// <summary>
    /// 报表打开流程单据管理的业务表单
    /// </summary>
    /// <param name="view"></param>
    /// <param name="procInstNumber"></param>
    internal static void ReportOpenProcManagerView(IDynamicFormView view, string procInstNumber)
    {
      // Opens the process manager bill in the container, passing the instance number as FNumber.
      var showParameter = new BillShowParameter
      {
        FormId = "WF_ProcManager"
      };
      showParameter.OpenStyle.ShowType = ShowType.InContainer;
      showParameter.CustomParams.Add("FNumber", procInstNumber);
      view.ShowForm(showParameter);
    }
    #endregion

    /// <summary>
    /// 不列入流程可选操作的操作
    /// </summary>
    internal static readonly HashSet<string> ExceptOperations =  new HashSet<string>( new []{
      "PrintExport"
      ,"DoNothingFileOnLineView"
      ,"DoNothingFileDownLoad"
      ,"DoNothingFileOnLinePrint"
      ,"DoNothingNotePrintSetAlluser"
    }, StringComparer.OrdinalIgnoreCase);

    #endregion
  }
}
