/*
 * Runs a push that turns the bills selected in the current view into the downstream bill named in
 * the operation's parameters. Push calls BuildPushArgs first. That method gathers the selected
 * rows and the target bills the user may add through PushHelper, checks add permission and the
 * configured target, source and conversion rule, and lets plug-ins replace the rule. It then works
 * out the target bill type and main business organization. Any failed step returns null with an
 * error message, which Push shows as a notice. With valid arguments, Push calls
 * ConvertServiceHelper.Push and shows the created bills or the validation errors in the view.
 */
using Kingdee.BOS.Business.Bill.Utils;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Kingdee.BOS.Business.Bill.Operation
{
  public class SpecPush : AbstractDynamicFormOperationExt
  {
    /// <summary>
    /// Gives the framework a fresh instance; the class has no fields, so nothing carries over
    /// between runs.
    /// </summary>
    public override IFormOperation GetNewInstance()
    {
      return new SpecPush();
    }

    /// <summary>
    /// 执行操作
    /// </summary>
        protected override IOperationResult ExecuteOperation()
    {
      this.Push();
      // The outcome reaches the user through messages and the result display on the view, not
      // through a returned operation result.
      return null;
    }

        #region 下推

    private void Push()
    {
      string errorMessage = string.Empty;
      // 构建下推的服务参数
      PushArgs pushArgs = this.BuildPushArgs(ref errorMessage);
      // A null result means a check failed; if that check left no message text, the push ends
      // silently.
      if (pushArgs == null)
      {
        if (!string.IsNullOrWhiteSpace(errorMessage))
        {
          // 直接提示错误信息
          this.View.ShowMessage(errorMessage, MessageBoxType.Notice);
        }
        return;
      }

      ConvertOperationResult convertOperationResult = null;
      try
      {
        // Both variables go on the shared option before the service call so the convert service
        // gets them with this push; SelectByBillId depends on the view and on the rule's source
        // form.
        this.Option.SetVariableValue("SelectByBillId", CommonUtils.IsSelectByBillId(this.View, pushArgs.ConvertRule.SourceFormId));
        this.Option.SetVariableValue("ConvertType", "SpecPush");
        convertOperationResult = ConvertServiceHelper.Push(this.View.Context, pushArgs, this.Option);
      }
      catch (KDExceptionValidate kdEx)
      {
        // Validation exceptions show their detail text beside the message, while other platform
        // exceptions show only the message; either way no result display follows.
        this.View.ShowErrMessage(kdEx.Message, kdEx.ValidateString, MessageBoxType.Notice);
        return;
      }
      catch (KDException kdEx)
      {
        this.View.ShowErrMessage(kdEx.Message, "", MessageBoxType.Notice);
        return;
      }
      catch
      {
        // Exceptions outside the platform's own types are rethrown to the caller.
        throw;
      }

      // Unwraps each converted entity into its data object so the result display receives the
      // plain target bills.
      DynamicObject[] targetObjs = convertOperationResult.TargetDataEntities.Select(p => p.DataEntity).ToArray();
      PushHelper.ShowResult(this.View, targetObjs, pushArgs.ConvertRule.TargetFormId, convertOperationResult);

      // Adds a warning only when no bill was created and validation errors exist; for example,
      // errors "a" and "b" are shown as "a" and "b" joined by a semicolon and a line break.
      if (targetObjs.Length <= 0 && convertOperationResult.ValidationErrors != null && convertOperationResult.ValidationErrors.Count > 0)
      {
        string message = string.Join(";\r\n", convertOperationResult.ValidationErrors.Select(t => t.Message));
        this.View.ShowWarnningMessage(message, "", MessageBoxOptions.OK, null, MessageBoxType.SimpleMessageBox);
      }
    }

    /// <summary>
    /// 构建下推服务参数
    /// </summary>
    /// <param name="errorMessage"></param>
    /// <returns></returns>
    private PushArgs BuildPushArgs(ref string errorMessage)
    {
      ListSelectedRow[] selectedRows;
      ListSelectedRow[] allSelectedRows;

      GetConvertBusinessFlowsResult getConvertBusinessFlowsResult;
      List<ConvertBillElement> bills;
      List<ReplaceRelation> replaceRelations;
      Dictionary<string, List<long>> invalidBillData;

      // 获取当前页面选择的目标单据数据以及数据包
      if (!PushHelper.GetTargetBills(this.View, this.FormOperation, ref errorMessage, out getConvertBusinessFlowsResult, out bills, out replaceRelations, out invalidBillData, out selectedRows, out allSelectedRows))
      {
        // GetTargetBills also supplies the flow result, the allowed target bills, the replace
        // relations and both row sets used below; when it fails, errorMessage holds whatever it
        // set.
        return null;
      }

      // 当前用户是否有权新增下推的目标单
      if (!CommonUtils.CheckBillsPermission(bills, "fce8b1aca2144beeb3c6655eaf78bc34", this.View.Context))
      {
        // Checks the candidate target bills against a fixed permission item; the same item is used
        // later when listing permitted organizations.
        errorMessage = ResManager.LoadKDString("无权新增下游单据！", "002012030003487", SubSystemType.BOS);
        return null;
      }

      // 转换为自定义的操作参数
      ConvertOperateParameter parameter = this.FormOperation.Parmeter as ConvertOperateParameter;

      // 下推的转换规则
      List<ConvertRuleElement> rules;
      ConvertRuleElement rule;

      // 校验操操作参数
      if (!this.CheckOperateParameter(parameter, bills, replaceRelations, ref errorMessage, out rules, out rule))
      {
        // CheckOperateParameter also assigns the rule list and the configured rule, which the
        // plug-in event below receives.
        return null;
      }

      // 触发获取转换规则插件事件，将转换规则传递到插件中
      rule = PushHelper.FireOnGetConvertRuleEvent(this.View,
                    parameter.TargetFormId, parameter.RealSourceFormId,
                    rules, rule, selectedRows, ref allSelectedRows);
      // The plug-in event may swap the rule and may replace allSelectedRows through ref; a null
      // rule here means no usable rule remains.
      if (rule == null)
      {
        errorMessage = ResManager.LoadKDString("规则不存在或者没有指定“默认”转换规则！", "002012030003094", SubSystemType.BOS);
        return null;
      }

      // 下游单据
      BusinessInfo targetBillInfo = PushHelper.ReadBusinessInfo(this.View.Context, rule.TargetFormId);

      // 下游单据类型
      string targetBillTypeId = this.GetTargetBillTypeId(targetBillInfo, rule, replaceRelations, getConvertBusinessFlowsResult.SrcBillTypeId);

      // 校验单据类型
      if (!this.CheckBillType(targetBillInfo, targetBillTypeId))
      {
        // Reached only when the target form defines bill types but no type id could be chosen for
        // it.
        errorMessage = ResManager.LoadKDString("受源单所选单据类型限制，不允许下推目标单！", "002013030003742", SubSystemType.BOS);
        return null;
      }

      // 下游单据主业务组织
      long targetOrgId = 0;
      // Runs after the bill type step and uses allSelectedRows as the plug-in event may have
      // changed it.
      if (!this.TryGetTargetOrgId(targetBillInfo, rule, allSelectedRows, getConvertBusinessFlowsResult.SrcMainOrgId, ref targetOrgId, ref errorMessage))
      {
        errorMessage = ResManager.LoadKDString("下游单据主业务组织无法确定，不允许下推目标单！", "002012030021072", SubSystemType.BOS);
        return null;
      }

      // An empty custom parameter map is passed with the arguments.
      Dictionary<string, object> customParams = new Dictionary<string, object>();

      // 下推服务参数
      PushArgs args = new PushArgs(rule, allSelectedRows)
      {
        TargetOrgId = targetOrgId,
        TargetBillTypeId = targetBillTypeId,
        CustomParams = customParams
      };

      return args;
    }

    /// <summary>
    /// 校验操作参数
    /// </summary>
    /// <param name="parameter"></param>
    /// <param name="bills"></param>
    /// <param name="errorMessage"></param>
    /// <param name="rules"></param>
    /// <param name="rule"></param>
    /// <returns></returns>
    private bool CheckOperateParameter(ConvertOperateParameter parameter, List<ConvertBillElement> bills, List<ReplaceRelation> replaceRelations, ref string errorMessage, out List<ConvertRuleElement> rules, out ConvertRuleElement rule)
    {
      // Both outs are set first, so every early false return leaves an empty rule list and a null
      // rule.
      rules = new List<ConvertRuleElement>();
      rule = null;

      if (parameter == null)
      {
        errorMessage = ResManager.LoadKDString("操作参数未配置，无法下推", "002012030021073", SubSystemType.BOS);
        return false;
      }

      // 三单组合下推
      bool thirdBillPush = parameter.ThirdBillPush;

      // 下游单据
      string targetFormId = parameter.TargetFormId;

      // 引用来源
      string realSourceFormId = parameter.RealSourceFormId;

      // 转换规则标识
      string ruleKey = parameter.ConvertRuleKey;

      if (string.IsNullOrWhiteSpace(targetFormId))
      {
        errorMessage = ResManager.LoadKDString("下游单据未配置，无法下推", "002012030021074", SubSystemType.BOS);
        return false;
      }

      // The configured target must be among the bills the user may add; the form id match ignores
      // case.
      ConvertBillElement billInfo = bills.FirstOrDefault(item => StringUtils.EqualsIgnoreCase(item.FormID, targetFormId));
      if (billInfo == null)
      {
        errorMessage = ResManager.LoadKDString("操作配置的下游单据，没有出现在允许您新增的单据列表中", "002012030021075", SubSystemType.BOS);
        return false;
      }

      if (string.IsNullOrWhiteSpace(realSourceFormId))
      {
        errorMessage = ResManager.LoadKDString("上游单据未配置，无法下推", "002012030021076", SubSystemType.BOS);
        return false;
      }

      // Unless the push combines three bills, the source must be the form open in this view; with
      // ThirdBillPush set, any configured source is accepted.
      if (!thirdBillPush && !StringUtils.EqualsIgnoreCase(realSourceFormId, this.View.BillBusinessInfo.GetForm().Id))
      {
        errorMessage = ResManager.LoadKDString("直接下推，上游单据必须是本单", "002012030021077", SubSystemType.BOS);
        return false;
      }

      if (string.IsNullOrWhiteSpace(ruleKey))
      {
        errorMessage = ResManager.LoadKDString("转换规则未配置，无法下推", "002012030021078", SubSystemType.BOS);
        return false;
      }

      rules = ConvertServiceHelper.GetConvertRules(this.View.Context, realSourceFormId, targetFormId);
      // Rules are read for the configured source and target pair; the key match ignores case and
      // the first match wins.
      rule = rules.FirstOrDefault(t => t.Key.Equals(ruleKey, StringComparison.OrdinalIgnoreCase));

      if (rule == null)
      {
        errorMessage = ResManager.LoadKDString("配置的转换规则已经不存在或不允许使用，无法下推", "002012030021079", SubSystemType.BOS);
        return false;
      }

      return true;
    }

    private bool CheckBillType(BusinessInfo targetBillInfo, string billTypeId)
    {
      // Passes when the target form has no bill type field or no bill types at all; otherwise it
      // passes only if a type id was chosen, so an empty id with three defined types fails.
      BillTypeField field = targetBillInfo.GetFieldList().FirstOrDefault(item => item is BillTypeField) as BillTypeField;
      // 如果不存在单据类型字段类型，当单据类型校验通过
      if (field == null)
      {
        return true;
      }
      // 如果没有任何状态，不再做单据类型校验
      if (field.BillTypeInfo.Count == 0)
      {
        return true;
      }

      if (string.IsNullOrWhiteSpace(billTypeId))
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// 获取下推目标单据类型
    /// </summary>
    /// <param name="targetBillInfo"></param>
    /// <param name="rule"></param>
    /// <param name="replaceRelations"></param>
    /// <param name="srcBillTypeId"></param>
    /// <returns></returns>
    private string GetTargetBillTypeId(BusinessInfo targetBillInfo, ConvertRuleElement rule, List<ReplaceRelation> replaceRelations, string srcBillTypeId)
    {
      string billTypeId = "";

      if (rule == null)
      {
        return billTypeId;
      }

      // Without a bill type field there is no type to set, so an empty id is returned.
      BillTypeField billTypeField = targetBillInfo.GetFieldList().FirstOrDefault(item => item is BillTypeField) as BillTypeField;
      if (billTypeField == null)
      {
        return "";
      }

      // The first bill type mapping policy on the rule decides the path; without one, the type is
      // picked from all normal types with nothing excluded.
      BillTypeMapPolicyElement billTypeMapPolicy = rule.Policies.FirstOrDefault(item => item is BillTypeMapPolicyElement) as BillTypeMapPolicyElement;
      if (billTypeMapPolicy == null)
      {
        billTypeId = this.GetBillTypeEnumListWithOutPolicy(rule, billTypeField, new List<string>());
      }
      else
      {
        billTypeId = this.GetBillTypeEnumListWithPolicy(rule, billTypeField, billTypeMapPolicy, replaceRelations, srcBillTypeId);
      }

      return billTypeId;
    }

    /// <summary>
    /// 没有配置业务关联策略时，获取单据类型列表
    /// </summary>
    /// <returns></returns>
    private string GetBillTypeEnumListWithOutPolicy(ConvertRuleElement rule, BillTypeField billTypeField, List<string> cannotSelectedTypes)
    {
      if (cannotSelectedTypes == null)
      {
        cannotSelectedTypes = new List<string>();
      }
      string defaultTypeId = string.Empty;
      // Normal types are scanned in Number order. The first allowed type is kept unless a default
      // appears, and the first default ends the scan. For example, A, B (default) and C give B;
      // with no default, they give A. Excluded ids are skipped.
      foreach (DynamicObject billType in billTypeField.BillTypeInfo.Where(p => billTypeField.BillTypeIsNormal(p)).OrderBy(p => p["Number"]).ToArray())
      {
        if (billType != null)
        {
          string typeId = billType["Id"] as string;
          if (!cannotSelectedTypes.Contains(typeId))
          {
            if (string.IsNullOrWhiteSpace(defaultTypeId))
            {
              defaultTypeId = billType["Id"] as string;
            }

            bool isDefault = Convert.ToBoolean(billType["IsDefault"]);
            if (isDefault)
            {
              defaultTypeId = billType["Id"] as string;
              break;
            }
          }
        }
      }
      return defaultTypeId;
    }

    /// <summary>
    /// 按照配置的业务关联策略返回单据类型
    /// </summary>
    /// <returns></returns>
    private string GetBillTypeEnumListWithPolicy(ConvertRuleElement rule, BillTypeField billTypeField, BillTypeMapPolicyElement billTypeMapPolicy, List<ReplaceRelation> replaceRelations, string srcBillTypeId)
    {
      string defaultTypeId = string.Empty;
      // A replace relation for this target form can override the source bill type before the
      // policy is asked.
      string curSrcBillTypeId = GetSrcBillTypeId(rule, replaceRelations, srcBillTypeId);
      List<BillTypeMapElement> canPushTypeMaps = new List<BillTypeMapElement>();
      bool hasMutliSrcType = false;
      bool isFitNotice = false;
      List<string> cannotSelectedTypes = null;
      // 获取可以下推的单据类型映射关系，如果没有可下推单据类型，下推零单
      canPushTypeMaps = billTypeMapPolicy.GetCanPushBillTypeMap(curSrcBillTypeId, out hasMutliSrcType, out isFitNotice, out cannotSelectedTypes);
      // When the policy reports isFitNotice, no type is chosen; the empty id then fails
      // CheckBillType, because the target form has bill types here.
      if (isFitNotice)
      {
        return defaultTypeId;
      }
      // Several source types, or no mapped target types, fall back to the policy-free choice,
      // which still skips the types the policy marks as not selectable.
      if (hasMutliSrcType || canPushTypeMaps.Count == 0)
      {
        defaultTypeId = this.GetBillTypeEnumListWithOutPolicy(rule, billTypeField, cannotSelectedTypes);
        return defaultTypeId;
      }
      // Candidates are limited to the mapped target types, then chosen the same way as the
      // fallback; for example, mapped T2 and T3 with T3 as default give T3.
      List<string> billTypeIds = canPushTypeMaps.Select(p => p.TargetBillTypeId).ToList();
      foreach (DynamicObject billType in billTypeField.BillTypeInfo.Where(p => billTypeField.BillTypeIsNormal(p)).OrderBy(p => p["Number"]).ToArray())
      {
        if (billType != null)
        {
          string typeId = billType["Id"] as string;
          if (billTypeIds.Contains(typeId) && !cannotSelectedTypes.Contains(typeId))
          {
            if (string.IsNullOrWhiteSpace(defaultTypeId))
            {
              defaultTypeId = billType["Id"] as string;
            }

            bool isDefault = Convert.ToBoolean(billType["IsDefault"]);
            if (isDefault)
            {
              defaultTypeId = billType["Id"] as string;
              break;
            }
          }
        }
      }
      return defaultTypeId;
    }

    /// <summary>
    /// 获取来源单据类型
    /// </summary>
    /// <param name="rule"></param>
    /// <param name="replaceRelations"></param>
    /// <param name="srcBillTypeId"></param>
    /// <returns></returns>
    private string GetSrcBillTypeId(ConvertRuleElement rule, List<ReplaceRelation> replaceRelations, string srcBillTypeId)
    {
      if (replaceRelations == null)
      {
        return srcBillTypeId;
      }
      // The first relation whose target form id matches exactly, with case counted, supplies the
      // source type; with none, the type from the flow result is used.
      ReplaceRelation relation = replaceRelations.FirstOrDefault(o => o.TargetFormId == rule.TargetFormId);
      if (relation == null)
      {
        return srcBillTypeId;
      }
      return relation.SourceBillTypeId;
    }

    /// <summary>
    /// 获取目标单主业务组织
    /// </summary>
    /// <returns></returns>
    private bool TryGetTargetOrgId(BusinessInfo targetBillInfo, ConvertRuleElement rule, ListSelectedRow[] selectedRows, long srcOrgId, ref long targetOrgId, ref string errorMessage)
    {
      targetOrgId = 0;
      bool needOrg = false;

      // In a single-organization context no organization is needed, so targetOrgId stays 0 and the
      // method returns true.
      if (this.View.Context.IsMultiOrg)
      {
        needOrg = true;
        List<long> permissionOrgIds = this.GetPermissionOrgIds(targetBillInfo);
        List<long> validOrgIds = this.OrgfunctionFilter(permissionOrgIds, targetBillInfo);
        // With no valid organization, needOrg stays true and targetOrgId stays 0, so the check
        // below fails.
        if (validOrgIds != null && validOrgIds.Count > 0)
        {
          targetOrgId = this.GetDefaultOrgId(rule, selectedRows, validOrgIds, srcOrgId, ref needOrg);
        }
      }
      else
      {
        needOrg = false;
      }

      if (needOrg && targetOrgId == 0)
      {
        errorMessage = ResManager.LoadKDString("请选择目标组织。", "002013030003739", SubSystemType.BOS);
        return false;
      }

      return true;
    }

    /// <summary>
    /// 获取有权限的组织列表
    /// </summary>
    /// <returns></returns>
    private List<long> GetPermissionOrgIds(BusinessInfo businessInfo)
    {
      // Forms under permission control list the organizations where the user holds the add
      // permission item; other forms list every organization of the user.
      if (businessInfo.GetForm().SupportPermissionControl == 1)
      {
        return PermissionServiceHelper.GetPermissionOrg(this.View.Context, new BusinessObject { Id = businessInfo.GetForm().Id }, "fce8b1aca2144beeb3c6655eaf78bc34");
      }
      else
      {
        return PermissionServiceHelper.GetUserOrg(this.View.Context).Select(t => t.Id).ToList();
      }

    }

    /// <summary>
    /// 单据组织机构特征过滤
    /// </summary>
    /// <param name="businessInfo"></param>
    /// <returns></returns>
    private List<long> OrgfunctionFilter(List<long> permissionOrgIds, BusinessInfo businessInfo)
    {
      OrgField orgField = businessInfo.MainOrgField;
      if (orgField == null)
      {
        return permissionOrgIds;
      }
      // 组织机构特征为空，过滤后和过滤前的数据相同
      if (string.IsNullOrWhiteSpace(orgField.OrgFuncs))
      {
        return permissionOrgIds;
      }

      string orgFuncs = orgField.OrgFuncs;

      long[] orgIdsByFuncId = OrganizationServiceHelper.GetOrgIdsByFuncId(this.View.Context, orgFuncs);

      // The intersection keeps the order of the permission list; for example, permitted 3, 5, 8
      // and function organizations 8, 3 give 3, 8.
      return permissionOrgIds.Join(orgIdsByFuncId, p => p, f => f, (p, f) => p).ToList();
    }

    /// <summary>
    /// 获取目标单据默认的多租主业务组织
    /// </summary>
    /// <returns></returns>
    private long GetDefaultOrgId(ConvertRuleElement rule, ListSelectedRow[] selectedRows, List<long> validOrgIds, long srcOrgId, ref bool needOrg)
    {
      long defaultOrgId = 0;
      // 判断是否单组织
      if (!this.View.Context.IsMultiOrg)
      {
        // A single-organization context uses the current organization.
        defaultOrgId = this.View.Context.CurrentOrganizationInfo.ID;
      }
      else
      {
        // Copies the rows into the collection type the convert service takes.
        ListSelectedRowCollection selectedRowCols = new ListSelectedRowCollection();
        foreach (ListSelectedRow selectedRow in selectedRows)
        {
          selectedRowCols.Add(selectedRow);
        }

        // 判断组织映射值是否皆为空
        needOrg = ConvertServiceHelper.IsOrgMapValueEmpty(this.View.Context, rule, selectedRowCols);
        // needOrg is true only when the rule's organization mappings give no value. Then the
        // source organization is used if it is valid, else the first valid one: with valid 5 and
        // 7, source 7 gives 7 and source 9 gives 5. When the mappings supply a value, the result
        // is 0 and needOrg is false, so the caller passes.
        if (needOrg && srcOrgId != 0 && validOrgIds.Contains(srcOrgId))
        {
          defaultOrgId = srcOrgId;
        }
        else if (needOrg && validOrgIds.Count > 0)
        {
          defaultOrgId = validOrgIds[0];
        }
      }

      return defaultOrgId;
    }

    #endregion

  }
}
