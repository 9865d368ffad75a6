/*
 * Supports workflow submission for bills and lists. It checks template permission for the open
 * bill or for the selected list rows, opens the dialogs that pick a template, post, process
 * version or submit opinion, and works out which posts the user may submit under. LoadWFPermission
 * chooses the bill path or the list path. The bill path reads and removes a "TemplateId" session
 * entry and takes the org from the bill's main org field. SubmitParameterInfo holds a done flag
 * and the chosen value for each of these steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.StatusElement;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Workflow.Models.Template;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Util;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Workflow.Models.Template.Auth;
using Kingdee.BOS.Workflow.Models.Util;

namespace Kingdee.BOS.Business.Bill.Operation.Workflow
{
    /// <summary>
    /// 提交辅助类
    /// </summary>
    public static class SubmitHelper
    {
        /// <summary>
        /// Form ids of the dialogs opened by the Show*Form methods below.
        /// </summary>
        private const string FormId_POST = "WF_D_PostList";
        private const string FormId_PROCESS_SELECT = "wf_workflowSelect";
        private const string FormId_WF_TEMPLATE = "wf_TemplateSelect";
        private const string FormId_SubmitOpinion = "WF_SubmitOpinion";
        /// <summary>
        /// Compared with Form.ElementType in GetMainOrgField: only forms of this element type may
        /// use their use-org field as the main org field.
        /// </summary>
        private const int BillFormElementType = 400;

        /// <summary>
        /// 验证单据/列表提交权限
        /// </summary>
        public static PermissionResult[] LoadWFPermission(IDynamicFormView view, FormOperation formOperation)
        {
            PermissionResult[] wfPermissionResults = null;
            // List views are checked for all selected rows in one call; any other view is treated
            // as a single bill and yields a one-element array.
            if (view is IListView)
            {
                // 列表验证权限
                wfPermissionResults = LoadWFPermissionList(view as IListView, formOperation.PermissionItemId);
            }
            else
            {
                // 单据验证权限
                wfPermissionResults = LoadWFPermissionBill(view, formOperation.PermissionItemId);
            }
            return wfPermissionResults;
        }


        /// <summary>
        /// 单据验证权限
        /// </summary>
        private static PermissionResult[] LoadWFPermissionBill(IDynamicFormView view, string permissionItemId)
        {
            // 验证模板权限
            var templateIdObj = null as object;
            // A template chosen earlier arrives through the session. It is removed right after
            // reading, so it applies to this check only and a later check falls back to the
            // default lookup.
            view.Session.TryGetValue("TemplateId", out templateIdObj);
            view.Session.Remove("TemplateId");
            // Starts from the login organization and is replaced by the bill's own org when the
            // main org field exists and holds a value.
            var orgId = view.Context.CurrentOrganizationInfo.ID;
            var orgField = GetMainOrgField(view);
            if (orgField != null)
            {
                var orgDo = view.Model.GetValue(orgField) as DynamicObject;
                if (orgDo != null)
                {
                    // The org value is a base-data object, and its property at index 0 is taken as
                    // the org id.
                    orgId = Convert.ToInt64(orgDo[0]);
                }
            }
            var formId = view.BillBusinessInfo.GetForm().Id;
            var wfPermissionResult = null as PermissionResult;
            // With no template id (null, empty or whitespace), permission is checked against the
            // form's templates for this org. Otherwise it is checked against the chosen template
            // alone, and the org is not passed.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(templateIdObj))
            {
                // 默认
                wfPermissionResult = WorkflowSubmitServiceHelper.ValidatePermission(view.Context, formId, orgId, permissionItemId);
            }
            else
            {
                // 指定模板
                wfPermissionResult = WorkflowSubmitServiceHelper.ValidatePermission(
                    view.Context, templateIdObj.ToString(), permissionItemId);
            }
            // Wrapped in an array so callers handle bill and list results the same way.
            return new[] { wfPermissionResult };
        }

        /// <summary>
        /// 列表验证权限
        /// </summary>
        private static PermissionResult[] LoadWFPermissionList(IListView view, string permissionItemId)
        {
            // The primary keys of the selected rows are sent together in one service call rather
            // than one check per row.
            string[] ids = view.SelectedRowsInfo.Select(t => t.PrimaryKeyValue).ToArray();
            var formId = view.BillBusinessInfo.GetForm().Id;
            var wfPermissionResults = WorkflowSubmitServiceHelper.ValidatePermission(view.Context, formId, ids, permissionItemId);
            return wfPermissionResults;
        }

        /// <summary>
        /// 获取当前form的组织字段
        /// </summary>
        public static OrgField GetMainOrgField(IDynamicFormView view)
        {
            Form form = view.BillBusinessInfo.GetForm();
            OrgField mainOrgField = null;
            // Null when UseOrgFieldKey names no field, or names a field that is not an OrgField,
            // because of the as cast.
            OrgField mainOrg_new = view.BillBusinessInfo.GetField(form.UseOrgFieldKey) as OrgField;

            // The use-org field is used only for forms of BillFormElementType. Otherwise, or when
            // that field is missing, the business info's main org field is returned; it may itself
            // be null, and LoadWFPermissionBill allows for that.
            if (form.ElementType == BillFormElementType && mainOrg_new != null)
            {
                mainOrgField = mainOrg_new;
            }
            else
            {
                mainOrgField = view.BillBusinessInfo.MainOrgField;
            }
            return mainOrgField;
        }

        /// <summary>
        /// 校验单据权限结果
        /// </summary>
        public static bool ValidateTemplatePermission(PermissionResult[] wfPermissionResults, ref string errMessage)
        {
            // errMessage is passed by ref, so the utility can set the text shown when validation
            // fails.
            return WorkFlowModelUtil.ValidateTemplatePermission(wfPermissionResults, ref errMessage);
        }
        /// <summary>
        /// 是否没有可用模板
        /// </summary>
        public static bool IsNoTemplate(PermissionResult[] wfPermissionResults)
        {
            return WorkFlowModelUtil.IsNoTemplate(wfPermissionResults);
        }

        /// <summary>
        /// 模板选择界面
        /// </summary>
        public static void ShowTemplateListForm(IDynamicFormView view, PermissionResult permissionResult, Action<FormResult> callBack)
        {
            // Opens the template list as a single-select lookup with no filter panels, limited to
            // the templates the permission result allows.
            var param = new ListShowParameter()
            {
                FormId = FormId_WF_TEMPLATE,
                IsLookUp = true,
                IsShowFilter = false,
                IsShowQuickFilter = false,
                MultiSelect = false,
                ListType = 2,
                ListFilterParameter =
                {
                    Filter = string.Format("FTMPID In ({0})", string.Join(",", permissionResult.TemplateModels.Select(t => t.ID)))
                }
            };

            param.CustomParams["hiddenDistributeBtn"] = "1";
            view.ShowForm(param, callBack);
        }

        /// <summary>
        /// 打开岗位选择界面
        /// </summary>
        public static void ShowPostListForm(IDynamicFormView view, List<KeyValuePair<int, string>> posts, Action<FormResult> callBack)
        {
            var param = new DynamicFormShowParameter()
            {
                FormId = FormId_POST
            };

            // Custom parameters are strings, so the post list is serialized to text and passed
            // under the "PostList" key.
            param.CustomParams.Add("PostList", KDObjectConverter.SerializeObject(posts));
            view.ShowForm(param, callBack);
        }

        /// <summary>
        /// 打开流程版本选择界面
        /// </summary>
        /// <param name="callBack">回调界面</param>
        /// <param name="caption">窗口标题</param>
        public static void ShowPrcListForm(IDynamicFormView view, List<TemplateVer> PrcList, Action<FormResult> callBack, string caption = "")
        {
            var param = new DynamicFormShowParameter()
            {
                FormId = FormId_PROCESS_SELECT
            };
            // The version list stays in the view session, and the custom parameter carries only
            // the session key. Each call overwrites the previous "PrcList" entry.
            view.Session["PrcList"] = PrcList;
            param.CustomParams.Add("PrcList", "PrcList");
            // A blank or whitespace caption keeps the dialog's default title.
            if (!string.IsNullOrWhiteSpace(caption))
            {
                param.Caption = caption;
            }
            view.ShowForm(param, callBack);
        }

        /// <summary>
        /// 打开提交意见窗口
        /// </summary>
        /// <param name="callBack">回调界面</param>
        public static void ShowSubmitOpinionForm(IDynamicFormView view, Action<FormResult> callBack)
        {
            var param = new DynamicFormShowParameter()
            {
                FormId = FormId_SubmitOpinion,
            };
            // Whatever the dialog returns reaches the caller through callBack.
            view.ShowForm(param, callBack);
        }

        /// <summary>
        /// 获取组织ids
        /// </summary>
        /// <returns>字典（Key=单据主键Value=组织ID）</returns>
        public static Dictionary<string, long> GetMainOrgIds(Context ctx, BusinessInfo businessInfo, string orgFieldKey, string[] ids)
        {
            Dictionary<string, long> result = new Dictionary<string, long>();
            Form form = businessInfo.GetForm();
            string formId = form.Id;
            string tblPkId = "";
            // 因为不知道单据是否存在，所以使用临时表链接查询
            if (ListUtils.IsEmpty(ids))
            {
                return new Dictionary<string, long>();
            }

            var sqlParams = new List<SqlParam>();

            // Forms with integer keys convert every id with Convert.ToInt64 and bind a bigint
            // table parameter; other forms bind the strings as a varchar table. A non-numeric id
            // on an integer-key form throws a FormatException here.
            if (form.PkFieldType == EnumPkFieldType.LONG || form.PkFieldType == EnumPkFieldType.INT)
            {
                var intIds = new long[ids.Length];
                for (var i = 0; i < ids.Length; i++)
                {
                    intIds[i] = Convert.ToInt64(ids[i]);
                }

                // The distinct count is passed to the cardinality helper. For example, ids
                // "5","5","7" give a count of 2, while all three values are still bound.
                var sqlWithCardinality = StringUtils.GetSqlWithCardinality(intIds.Distinct().Count(), "@PKValue", 1, true);
                tblPkId = sqlWithCardinality;
                sqlParams.Add(new SqlParam("@PKValue", KDDbType.udt_inttable, intIds));

            }
            else
            {
                var sqlWithCardinality = StringUtils.GetSqlWithCardinality(ids.Distinct().Count(), "@PKValue", 2, true);
                tblPkId = sqlWithCardinality;
                sqlParams.Add(new SqlParam("@PKValue", KDDbType.udt_varchartable, ids));
            }

            QueryBuilderParemeter parameter = new QueryBuilderParemeter();
            parameter.FormId = formId;
            parameter.BusinessInfo = businessInfo;
            // 第一列为id第二列为orgid
            parameter.SelectItems.Add(new SelectorItemInfo(form.PkFieldName));
            parameter.SelectItems.Add(new SelectorItemInfo(orgFieldKey));
            // 临时表链接条件
            ExtJoinTableDescription join = new ExtJoinTableDescription();
            join.TableName = tblPkId;
            join.TableNameAs = "t";
            join.FieldName = "FID";
            join.ScourceKey = form.PkFieldName;
            parameter.ExtJoinTables.Add(join);
            DynamicObjectCollection dataEntitys = QueryServiceHelper.GetDynamicObjectCollection(ctx, parameter, sqlParams);
            // Only rows the query returns are added, so an id it does not return has no key in the
            // result.
            foreach (DynamicObject dataEntity in dataEntitys)
            {
                string billId = Convert.ToString(dataEntity[0]);
                long orgId = Convert.ToInt64(dataEntity[1]);

                result.Add(billId, orgId);
            }
            return result;
        }

        /// <summary>
        /// 获取可用岗位列表
        /// </summary>
        public static List<KeyValuePair<int, string>> GetValidPosts(Context ctx, WorkFlowTemplateModel model)
        {
            // Allowed posts come from two sources: the posts of the staff in StaffAuth, looked up
            // by service, and the post ids listed in PostAuth.
            var postIds = new List<long>();
            if (model.StaffAuth != null && model.StaffAuth.Count > 0)
            {
                postIds.AddRange(WorkflowParticipantServiceHelper.GetPostByStaff(ctx,
                                model.StaffAuth.Select(t => t.StaffId).ToArray()));
            }

            if (model.PostAuth != null && model.PostAuth.Count > 0)
            {
                postIds.AddRange(model.PostAuth.Select(t => t.PostId));
            }

            var userPosts = WorkflowParticipantServiceHelper.GetUserPostList(ctx, ctx.UserId).ToList();
            // A template with no staff or post restriction allows all of the user's posts.
            if (postIds.Count == 0)
            {
                return userPosts;
            }
            // Keeps the user's posts whose key matches an allowed id. Distinct removes the repeats
            // the join produces when an id appears more than once; for example, user posts {1,2,3}
            // and allowed ids {2,2,9} give {2}.
            var validPosts = userPosts.Join(postIds, p => p.Key, v => v, (p, v) => p).Distinct().ToList();
            if (validPosts.Count > 0)
            {
                return validPosts;
            }
            // When none of the user's posts match, the full user post list is returned rather than
            // an empty one.
            return userPosts;
        }

        /// <summary>
        /// 获取可用岗位列表（基于组织权限）
        /// </summary>
        /// <param name="orgId">组织id</param>
        public static List<KeyValuePair<int, string>> GetValidPosts(Context ctx, WorkFlowTemplateModel model, long orgId)
        {
            var postIds = new List<long>();
            if (model.StaffAuth != null && model.StaffAuth.Count > 0)
            {
                postIds.AddRange(WorkflowParticipantServiceHelper.GetPostByStaff(ctx,
                                model.StaffAuth.Select(t => t.StaffId).ToArray()));
            }

            if (model.PostAuth != null && model.PostAuth.Count > 0)
            {
                postIds.AddRange(model.PostAuth.Select(t => t.PostId));
            }

            // Same filtering as the other overload, but the user's posts are taken only within
            // orgId.
            var userPosts = WorkflowParticipantServiceHelper.GetUserPostListByOrg(ctx, ctx.UserId, orgId).ToList();
            if (postIds.Count == 0)
            {
                return userPosts;
            }
            var validPosts = userPosts.Join(postIds, p => p.Key, v => v, (p, v) => p).Distinct().ToList();
            if (validPosts.Count > 0)
            {
                return validPosts;
            }
            return userPosts;
        }

        /// <summary>
        /// 保存时判断该单据是否是提交工作流
        /// </summary>
        public static void NeedSave(IDynamicFormView view, FormOperation formOperation, OperateOption option, out bool doSave, out bool isBreak)
        {
            // The defaults mean save and continue; only the branches below change them.
            doSave = true;
            isBreak = false;
            // 工作流独立走保存
            StatusConvertItem statusConvert = formOperation.Parmeter as StatusConvertItem;
            // Only status-convert operations that carry a status key are examined; any other
            // operation keeps doSave true.
            if (statusConvert != null && statusConvert.ConvertStatusKey != null)
            {
                BillStatusField bizStatus = (BillStatusField)view.BillBusinessInfo.GetField(statusConvert.ConvertStatusKey);
                // isBreak tells the caller to stop when the status key names no field.
                if (bizStatus == null)
                {
                    isBreak = true;
                    return;
                }
                // 属性名为空或状态为Z时不需要判断
                if (bizStatus.PropertyName == null || view.Model.DataObject[bizStatus.PropertyName].Equals("Z"))
                {
                    return;
                }
                // 数据有变更时需要保存
                if (view.Model.DataChanged)
                {
                    return;
                }
                // Otherwise the save is skipped. The option is marked validate-only and carries a
                // submit parameter, created with NeedCallSave false when none is present.
                IOperationParameter operationParameter = OperateOptionUtils.GetOperationParameter(option);
                if (operationParameter == null)
                {
                    operationParameter = new SubmitExcuteParameter(FormOperationEnum.Submit);
                    ((SubmitExcuteParameter)operationParameter).NeedCallSave = false;
                }
                OperateOptionUtils.SetOperationParameter(option, operationParameter);
                OperateOptionUtils.SetOnlyValidate(option, true);
                doSave = false;
            }
        }

        /// <summary>
        /// 获取通过验证的单据内码
        /// </summary>
        public static string[] GetPassValidateIds(string[] Ids, List<ValidationErrorInfo> errInfo)
        {
            return OperationUtil.GetPassValidateIds(Ids, errInfo);
        }
    }

    /// <summary>
    /// 单据提交工作流参数
    /// </summary>
    public class SubmitParameterInfo
    {
        /// <summary>
        /// 是否已经检查过工作流是否禁用
        /// </summary>
        public bool HadCheckWorkFlowFeature { get; set; }
        /// <summary>
        /// 已经选择模板
        /// </summary>
        public bool HadSelectedTemplate { get; set; }
        /// <summary>
        /// 是否已经选择岗位
        /// </summary>
        public bool HadSelectedPost { get; set; }
        /// <summary>
        /// 是否已经选择流程版本
        /// </summary>
        public bool HadSelectedProcessVer { get; set; }
        /// <summary>
        /// 是否已经输入提交意见
        /// </summary>
        public bool HadSubmitOpinion { get; set; }
        /// <summary>
        /// 选择的模板
        /// </summary>
        public WorkFlowTemplateModel SelectedTemplate { get; set; }
        /// <summary>
        /// 选择的岗位
        /// </summary>
        public int? SelectedPostId { get; set; }

        /// <summary>
        /// 提交工作流
        /// </summary>
        public bool SubmitWorkFlow { get; set; }

        /// <summary>
        /// 选择的流程版本
        /// </summary>
        public TemplateVer SelectedProcessVer { get; set; }

        /// <summary>
        /// 流程选择参数
        /// </summary>
        public List<FindPrcResult> SelectedPrcList { get; set; }

        /// <summary>
        /// 提交意见
        /// </summary>
        public string SubmitOpinion { get; set; }
    }
}
