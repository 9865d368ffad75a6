/*
 * Submits bills named by number in a web service request, either directly or by starting a
 * workflow. It resolves numbers to keys, then checks the submit permission, which also returns the
 * applicable workflow templates. With no template, bills are submitted plainly. Otherwise it
 * requires exactly one template and picks an originator post. It then looks up processes for every
 * selected bill and rejects results that are mixed or point to more than one process version. Only
 * then does it submit through the workflow list submit, or submit plainly when no process needs to
 * take part.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.OperationWebService;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Log;

using Kingdee.BOS.DataEntity.Metadata.Service;

using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.Core.CommonFilter;

using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Business.Bill.Operation.Workflow;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.Template;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Workflow.ServiceHelper;

namespace Kingdee.BOS.Business.Bill.OperationService
{
    /// <summary>
    /// 提交
    /// </summary>
    public class Submit : OperationWebServiceBase
    {
         /// <summary>
         /// Resolved bill keys, shared by the permission check, the process lookup and every submit
         /// call in Execute.
         /// </summary>
         private object[] SelectedIDs { set; get; }
        public override void Execute()
        {
            DTOProperty property = base.ServiceContext.ServiceModel.RequestDTOType["Numbers"];
            IEnumerable commandIds = (IEnumerable)property.GetValue(base.ServiceContext.RequestDTO);
            DTOProperty property2 = base.ServiceContext.ServiceModel.RequestDTOType["CreateOrgId"];
            int orgId = ObjectUtils.Object2Int(property2.GetValue(base.ServiceContext.RequestDTO), 0);
            this.SelectedIDs = OperationUtil.GetPkByNumbers(base.Model.Context, base.BillBusinessInfo, commandIds, orgId);
            // The permission item comes from the form's Submit operation; each result also carries
            // the workflow templates that apply.
            PermissionResult[] results = WorkflowSubmitServiceHelper.ValidatePermission(base.Model.Context, base.BillBusinessInfo.GetForm().Id, this.SelectedIDs, base.BillBusinessInfo.GetForm().GetOperation("Submit").PermissionItemId);
            if (SubmitHelper.IsNoTemplate(results))
            {
                base.ServiceContext.OperationResult = BusinessDataServiceHelper.Submit(base.Model.Context, base.BillBusinessInfo, this.SelectedIDs, base.ServiceContext.FormOperation.Operation, base.Option);
            }
            else
            {
                SubmitParameterInfo submitParameterInfo = new SubmitParameterInfo();
                // Only the first permission result is read, and it must offer exactly one
                // template; zero or two or more templates throw.
                if (results[0].TemplateModels.Length == 1)
                {
                    submitParameterInfo.SelectedTemplate = results[0].TemplateModels[0];
                }
                else
                {
                    throw new KDException("###", ResManager.LoadKDString("缺少适用的工作流模板或需要选择流程模板。", "002012030027227", SubSystemType.BOS, new object[0]));
                }
                List<KeyValuePair<int, string>> validPosts = SubmitHelper.GetValidPosts(this.Model.Context, submitParameterInfo.SelectedTemplate);
                // Zero valid posts gives a null originator post and one gives that post's key;
                // with two or more, SelectedPostId is left as SubmitParameterInfo holds it.
                if (validPosts.Count <= 1)
                {
                    submitParameterInfo.SelectedPostId = null;
                    if (validPosts.Count == 1)
                    {
                        submitParameterInfo.SelectedPostId = new int?(validPosts[0].Key);
                    }
                }
                TemplateParameter templateParameter = this.CreateTemplateParameter(submitParameterInfo.SelectedTemplate, submitParameterInfo.SelectedPostId);
                List<FindPrcResult> templateProcessList = WorkflowSubmitServiceHelper.GetTemplateProcessList(this.Model.Context, templateParameter, this.SelectedIDs);
                // Every bill must yield the same result type; for example, one bill needing no
                // process and another matching a process throws.
                if (templateProcessList.GroupBy((FindPrcResult t) => t.Result).Count<IGrouping<TemplateResultType, FindPrcResult>>() > 1)
                {
                    throw new KDException("###", ResManager.LoadKDString("匹配到多个流程，请在单据中发起流程。", "002012030003571", SubSystemType.BOS, new object[0]));
                }
                List<TemplateVer> prcIdList = new List<TemplateVer>();
                // Gathers the process versions of all bills into one list for the checks below.
                templateProcessList.ForEach(delegate (FindPrcResult t)
                {
                    prcIdList.AddRange(t.ProcessIdList);
                });
                // Since the result types already agree, checking the first one covers every bill;
                // no process and no participation means a plain submit, as in the no-template
                // branch.
                if (prcIdList.Count == 0 && templateProcessList[0].Result == TemplateResultType.NotNeedToParticipate)
                {
                    base.ServiceContext.OperationResult = BusinessDataServiceHelper.Submit(base.Model.Context, base.BillBusinessInfo, this.SelectedIDs, base.ServiceContext.FormOperation.Operation, base.Option);
                    return;
                }
                if (prcIdList.Count == 0)
                {
                    throw new KDException("###", ResManager.LoadKDString("没有符合条件的流程。", "002012030003565", SubSystemType.BOS, new object[0]));
                }
                // With results for several bills, all process versions must share one VersionID;
                // versions A and B for two bills throw.
                if (templateProcessList.Count > 1)
                {
                    if (prcIdList.GroupBy((TemplateVer t) => t.VersionID).Count<IGrouping<string, TemplateVer>>() > 1)
                    {
                        throw new KDException("###", ResManager.LoadKDString("匹配到多个流程，请在单据中发起流程。", "002012030003571", SubSystemType.BOS, new object[0]));
                    }
                }
                // prcIdList is not empty at this point, so some result has processes and this
                // search finds one.
                FindPrcResult result = templateProcessList.FirstOrDefault((FindPrcResult t) => t.ProcessIdList.Count > 0);
                if (result != null)
                {
                    submitParameterInfo.SelectedProcessVer = result.ProcessIdList[0];
                    submitParameterInfo.SelectedPrcList = templateProcessList; 
                }
                // The workflow submit receives the whole process list and the post, not only the
                // chosen process version.
                base.ServiceContext.OperationResult = BOSWorkflowServiceHelper.ListSubmit(base.Model.Context, base.BillBusinessInfo, submitParameterInfo.SelectedPostId, this.SelectedIDs, submitParameterInfo.SelectedPrcList, base.Option);
            }
        }

        /// <summary>
        /// Bundles the chosen template, the model's bill business info and the originator post for
        /// the process lookup.
        /// </summary>
        private TemplateParameter CreateTemplateParameter(WorkFlowTemplateModel templateModel, int? postId)
        {
            TemplateParameter templateParameter = new TemplateParameter()
            {
                TemplateModel = templateModel,
                BillBusinessInfo = base.Model.BillBusinessInfo,
                OriginatorPost = postId
            };
            return templateParameter;
        }
    }
}
