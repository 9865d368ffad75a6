/*
 * Implements a web API submit for bills. It collects the keys of the requested bills and checks
 * submit permission, which also reports the applicable workflow templates. It then either submits
 * the bills directly or launches them into one matching workflow process. Execute drives the whole
 * path: GetPKs supplies the keys, and CreateTemplateParameter builds the lookup used to find
 * processes. Each path that does not throw stores its result in ServiceContext.OperationResult.
 * When matching is ambiguous, with several templates, mixed match results or several process
 * versions, it throws a KDException instead of choosing.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.OperationWebService;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.Template;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.WebApi.ForgaldeRo
{
    public class Submit : OperationWebServiceBase
    {
		/// <summary>
		/// Keys of the bills to submit; Execute fills this from GetPKs before any other step reads
		/// it.
		/// </summary>
		protected object[] SelectedIDs
		{
			get;
			set;
		}
		/// <summary>
		/// Virtual so a subclass can supply the keys another way; the base reads them from the
		/// service context and model.
		/// </summary>
		protected virtual object[] GetPKs()
		{
			return OperationUtil.GetPKValues(this.ServiceContext, this.Model);
		}
		public override void Execute()
		{
			this.SelectedIDs = this.GetPKs();
			// A null or empty key list ends the call with a failed result holding one message, and
			// no permission or workflow call is made.
			if (this.SelectedIDs == null || this.SelectedIDs.Length == 0)
			{
				this.ServiceContext.OperationResult = new OperationResult();
				this.ServiceContext.OperationResult.IsSuccess = false;
				this.ServiceContext.OperationResult.OperateResult.Add(new OperateResult
				{
					SuccessStatus = false,
					Message = ResManager.LoadKDString("没有查询到任何数据，请检查查询条件。", "0022915000002841", SubSystemType.BD, new object[0])
				});
			}
			else
			{
				// Only array[0] is read below, so the templates reported for the first entry
				// decide the workflow path for all selected bills.
				PermissionResult[] array = WorkflowSubmitServiceHelper.ValidatePermission(this.Model.Context, this.BillBusinessInfo.GetForm().Id, this.SelectedIDs, this.BillBusinessInfo.GetForm().GetOperation("Submit").PermissionItemId);
				// With no workflow template, the bills go through the plain submit service with
				// the request's operation and options.
				if (Kingdee.BOS.Business.Bill.Operation.Workflow.SubmitHelper.IsNoTemplate(array))
				{
					this.ServiceContext.OperationResult = BusinessDataServiceHelper.Submit(this.Model.Context, this.BillBusinessInfo, this.SelectedIDs, this.ServiceContext.FormOperation.Operation, this.Option);
				}
				else
				{
					Kingdee.BOS.Business.Bill.Operation.Workflow.SubmitParameterInfo submitParameterInfo = new Kingdee.BOS.Business.Bill.Operation.Workflow.SubmitParameterInfo();
					// Exactly one template is accepted; zero or several templates throws.
					if (array[0].TemplateModels.Length == 1)
					{
						submitParameterInfo.SelectedTemplate = array[0].TemplateModels[0];
					}
					else
					{
						throw new KDException("###", ResManager.LoadKDString("缺少适用的工作流模板或需要选择流程模板。", "002012030027227", SubSystemType.BD, new object[0]));
					}
					List<KeyValuePair<int, string>> validPosts = Kingdee.BOS.Business.Bill.Operation.Workflow.SubmitHelper.GetValidPosts(this.Model.Context, submitParameterInfo.SelectedTemplate);
					// With no valid post the originator post is null, and with one post its key is
					// used. With two or more, SelectedPostId keeps the new object's default value.
					if (validPosts.Count <= 1)
					{
						submitParameterInfo.SelectedPostId = null;
						if (validPosts.Count == 1)
						{
							submitParameterInfo.SelectedPostId = new int?(validPosts[0].Key);
						}
					}
					TemplateParameter parameter = this.CreateTemplateParameter(submitParameterInfo.SelectedTemplate, submitParameterInfo.SelectedPostId);
					List<FindPrcResult> templateProcessList = WorkflowSubmitServiceHelper.GetTemplateProcessList(this.Model.Context, parameter, this.SelectedIDs);
					// Grouping by Result counts distinct result types across the entries. For
					// example, one bill matching a process and another reporting NotFoundProcess
					// gives two groups and throws.
					if (templateProcessList.GroupBy((FindPrcResult t) => t.Result).Count<IGrouping<TemplateResultType, FindPrcResult>>() > 1)
					{
						throw new KDException("###", ResManager.LoadKDString("匹配到多个流程，请在单据中发起流程。", "002012030003571", SubSystemType.BD, new object[0]));
					}
					List<TemplateVer> prcIdList = new List<TemplateVer>();
					// Flattens the process versions of every entry into one list.
					templateProcessList.ForEach(delegate(FindPrcResult t)
					{
						prcIdList.AddRange(t.ProcessIdList);
					});
					// Because all entries share one result type after the check above, the first
					// entry's Result stands for all of them. Only a NotFoundProcess result with no
					// versions falls back to plain submit.
					if (prcIdList.Count == 0 && templateProcessList[0].Result == TemplateResultType.NotFoundProcess)
					{
						this.ServiceContext.OperationResult = BusinessDataServiceHelper.Submit(this.Model.Context, this.BillBusinessInfo, this.SelectedIDs, this.ServiceContext.FormOperation.Operation, this.Option);
					}
					else
					{
						if (prcIdList.Count == 0)
						{
							throw new KDException("###", ResManager.LoadKDString("没有符合条件的流程。", "002012030003565", SubSystemType.BD, new object[0]));
						}
						// With several entries, every collected version must share one VersionID.
						// For example, two bills both on version V pass, while V and W throw.
						if (templateProcessList.Count > 1)
						{
							if (prcIdList.GroupBy((TemplateVer t) => t.VersionID).Count<IGrouping<string, TemplateVer>>() > 1)
							{
								throw new KDException("###", ResManager.LoadKDString("匹配到多个流程，请在单据中发起流程。", "002012030003571", SubSystemType.BD, new object[0]));
							}
						}
						// The first entry that has processes supplies the selected version. The
						// whole entry list goes to ListSubmit together with the chosen post.
						FindPrcResult findPrcResult = templateProcessList.FirstOrDefault((FindPrcResult t) => t.ProcessIdList.Count > 0);
						if (findPrcResult != null)
						{
							submitParameterInfo.SelectedProcessVer = findPrcResult.ProcessIdList[0];
							submitParameterInfo.SelectedPrcList = templateProcessList;
						}
						this.ServiceContext.OperationResult = BOSWorkflowServiceHelper.ListSubmit(this.Model.Context, this.BillBusinessInfo, submitParameterInfo.SelectedPostId, this.SelectedIDs, submitParameterInfo.SelectedPrcList, this.Option);
					}
				}
			}
		}
		/// <summary>
		/// Bundles the template, the model's business info and the chosen post, which may be null,
		/// into the parameter used for the process lookup.
		/// </summary>
		private TemplateParameter CreateTemplateParameter(WorkFlowTemplateModel templateModel, int? postId)
		{
			return new TemplateParameter
			{
				TemplateModel = templateModel,
				BillBusinessInfo = this.Model.BillBusinessInfo,
				OriginatorPost = postId
			};
		}
	}
}
