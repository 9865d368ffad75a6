/*
 * Static gateway to the workflow template service: finding the approval process for a bill,
 * per-version activity settings and field controls, drafts, template deletion, and permission and
 * consistency checks. Each method gets an IWorkflowTemplateService for the Context from
 * ServiceFactory, hands the call over unchanged and closes the service in finally. Where a method
 * takes a ref IOperationResult, the reference goes straight through, so the service can replace
 * the caller's result object. Several methods here take Context last rather than first, matching
 * the service signatures.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Workflow.Contracts;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.Template;
using Kingdee.BOS.Workflow.Models.Template.Config;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.ServiceHelper
{
    public static class WorkflowTemplateServiceHelper
    {
        #region IWorkflowTemplateService

        /// <summary>
        /// 根据表单Id取审批流程实例，相同KeyValueList的对象在不同的模板配置下返回的流程实例不同。
        /// </summary>
        public static List<FindPrcResult> GetPrcListByFormID(string FormID, string[] KeyValueList, Context ctx)
        {
            IWorkflowTemplateService service = ServiceFactory.GetWorkflowTemplateService(ctx);
            try
            {
                // KeyValueList is an array of key strings forwarded untouched. This overload
                // passes no OperateOption, and the next one adds it.
                return service.GetPrcListByFormID(FormID, KeyValueList, ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 根据表单Id取审批流程实例，相同KeyValueList的对象在不同的模板配置下返回的流程实例不同。
        /// </summary>
        public static List<FindPrcResult> GetPrcListByFormID(string FormID, string[] KeyValueList, Context ctx, OperateOption option)
        {
            IWorkflowTemplateService service = ServiceFactory.GetWorkflowTemplateService(ctx);
            try
            {
                // Identical to the overload above except that the OperateOption is forwarded for
                // the service to use in the lookup.
                return service.GetPrcListByFormID(FormID, KeyValueList, ctx, option);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 根据单据获取对应的流程模板和流程定义
        /// </summary>
        public static FindPrcResult GetPrcByObject(string formID, DynamicObject obj, Context ctx)
        {
            IWorkflowTemplateService service = ServiceFactory.GetWorkflowTemplateService(ctx);
            try
            {
                // Looks up by one bill object and returns a single FindPrcResult, where
                // GetPrcListByFormID returns a list. GetPrcByObjectAndTemplateId further down also
                // fixes the template.
                return service.GetPrcByObject(formID, obj, ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 获取流程模板版本组态配置实体
        /// </summary>
        public static WorkFlowTemplateVersionModel GetVerConfigModel(long TmpDetailId, string VerId, Context ctx)
        {
            IWorkflowTemplateService service = ServiceFactory.GetWorkflowTemplateService(ctx);
            try
            {
                // The long TmpDetailId and the string VerId together pick the config.
                // SaveVerConfigModel below takes the same model type back.
                return service.GetVerConfigModel(TmpDetailId, VerId, ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 根据任务Id获取审批组态配置
        /// </summary>
        public static ActivityConfig GetActivityConfigByAssignId(Context ctx, string assignId)
        {
            IWorkflowTemplateService service = ServiceFactory.GetWorkflowTemplateService(ctx);
            try
            {
                // Reaches the activity's config from a task id alone, without the template detail
                // and version ids that GetVerConfigModel needs.
                return service.GetActivityConfigByAssignId(ctx, assignId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 保存流程组态配置
        /// </summary>
        public static WorkFlowTemplateVersionModel SaveVerConfigModel(WorkFlowTemplateVersionModel model, Context ctx)
        {
            IWorkflowTemplateService service = ServiceFactory.GetWorkflowTemplateService(ctx);
            try
            {
                // The saved model comes back from the service as the return value, rather than
                // this method returning void.
                return service.SaveVerConfigModel(model, ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 根据流程模板获取对应草稿状态控制信息
        /// </summary>
        public static ElementControlCollection GetDraffStatueControl(long TemplateId, Context ctx)
        {
            IWorkflowTemplateService service = ServiceFactory.GetWorkflowTemplateService(ctx);
            try
            {
                // Draft-state control is keyed by template id alone, with no version or activity,
                // unlike GetActivityControl.
                return service.GetDraffStatueControl(TemplateId, ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 根据任务对应活动，获取设置的单据控制
        /// </summary>
        public static ElementControlCollection GetActivityControl(long TemplateDetailId, string VerId, string ActivityId, Context ctx)
        {
            IWorkflowTemplateService service = ServiceFactory.GetWorkflowTemplateService(ctx);
            try
            {
                // Needs the template detail id, version id and activity id together.
                // GetActivityControlByAssignId below reaches the same kind of collection from a
                // task id alone.
                return service.GetActivityControl(TemplateDetailId, VerId, ActivityId, ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 根据任务Id获取任务所属审批环节单据标识控制
        /// </summary>
        public static ElementControlCollection GetActivityControlByAssignId(Context ctx, string assignId)
        {
            IWorkflowTemplateService service = ServiceFactory.GetWorkflowTemplateService(ctx);
            try
            {
                return service.GetActivityControlByAssignId(ctx, assignId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 删除草稿
        /// </summary>
        public static void DeleteDraft(object pkValue, string templateId, Context ctx)
        {
            IWorkflowTemplateService service = ServiceFactory.GetWorkflowTemplateService(ctx);
            try
            {
                // pkValue is an untyped key and templateId a string. Both go to the service
                // without conversion.
                service.DeleteDraft(pkValue, templateId, ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 暂存草稿
        /// </summary>
        public static IOperationResult AddDraft(DynamicObject[] draftObjs, DynamicObject dataObj, BusinessInfo businessInfo, int saveType, Context ctx)
        {
            IWorkflowTemplateService service = ServiceFactory.GetWorkflowTemplateService(ctx);
            try
            {
                // saveType is a raw int whose meaning is set by the service. The draft objects,
                // the data object and its BusinessInfo go through together, and the
                // IOperationResult comes back for the caller to inspect.
                return service.AddDraft(draftObjs, dataObj, businessInfo, saveType, ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 检查是否存在运行中的流程实例
        /// </summary>
        public static bool CheckRuningProcInst(Context ctx, int detailId)
        {
            IWorkflowTemplateService service = ServiceFactory.GetWorkflowTemplateService(ctx);
            try
            {
                // detailId is an int here, while the template detail ids elsewhere in this class
                // are long, so callers holding a long must narrow it.
                return service.CheckRuningProcInst(ctx, detailId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 删除流程模板
        /// </summary>
        public static void DeleteTemplate(object[] Ids, Context ctx)
        {
            IWorkflowTemplateService service = ServiceFactory.GetWorkflowTemplateService(ctx);
            try
            {
                // Deletes all ids in one service call. An empty array is forwarded as is.
                service.DeleteTemplate(Ids, ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 审批校验是否有权限
        /// </summary>
        public static bool CheckId(Context ctx, object Id, string operationNumber, ref IOperationResult result)
        {
            IWorkflowTemplateService service = ServiceFactory.GetWorkflowTemplateService(ctx);
            try
            {
                // result is passed by ref, so if the service assigns a new IOperationResult, the
                // caller's variable is updated. That holds even when the call then throws and the
                // finally block closes the service.
                return service.CheckId(ctx, Id, operationNumber, ref result);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 批量权限校验
        /// </summary>
        public static object[] CheckIds(Context ctx, object[] ids, string operationNumber, ref IOperationResult result)
        {
            IWorkflowTemplateService service = ServiceFactory.GetWorkflowTemplateService(ctx);
            try
            {
                // Returns an object array from the service. result is passed by ref as in CheckId,
                // so the caller ends up with one result variable for the whole batch.
                return service.CheckIds(ctx, ids, operationNumber, ref result);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 判断是否已有单据关联我的流程模板
        /// </summary>
        public static bool CheckFaverExist(Context ctx, long TmpID, long userId, long orgId)
        {
            IWorkflowTemplateService service = ServiceFactory.GetWorkflowTemplateService(ctx);
            try
            {
                // TmpID, userId and orgId are all longs in that order. A swapped call still
                // compiles, so the argument order must be kept by hand.
                return service.CheckFaverExist(ctx, TmpID, userId, orgId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 工作流模板操作合法性检验
        /// </summary>
        public static bool CheckTemplateOprLegal(Context ctx, DynamicObject obj, object id, ref IOperationResult result)
        {
            IWorkflowTemplateService service = ServiceFactory.GetWorkflowTemplateService(ctx);
            try
            {
                // Takes both the data object and a separate id, with result passed by ref as in
                // CheckId.
                return service.CheckTemplateOprLegal(ctx, obj, id, ref result);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 校验当前流程的审批流程与数据库版本是否一致
        /// </summary>
        public static bool CheckTemplateVersion(Context ctx, string tmpId)
        {
            IWorkflowTemplateService service = ServiceFactory.GetWorkflowTemplateService(ctx);
            try
            {
                // tmpId is a string. The comparison with the stored version is done by the
                // service.
                return service.CheckTemplateVersion(ctx, tmpId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 校验流程模板编码是否重复
        /// </summary>
        public static bool CheckTempNumberRepeat(Context ctx, string number)
        {
            IWorkflowTemplateService service = ServiceFactory.GetWorkflowTemplateService(ctx);
            try
            {
                // The number goes to the service as given. No trimming or empty check is done
                // here.
                return service.CheckTempNumberRepeat(ctx, number);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 获取单据流程的流程模板和流程模板定义（即审批流）
        /// </summary>
        public static FindPrcResult GetPrcByObjectAndTemplateId(Context ctx, string formID, DynamicObject obj, string templateId)
        {
            IWorkflowTemplateService service = ServiceFactory.GetWorkflowTemplateService(ctx);
            try
            {
                // Context comes first here, unlike GetPrcByObject, which takes the same formID and
                // object with Context last. The extra templateId pins the template.
                return service.GetPrcByObjectAndTemplateId(ctx, formID, obj, templateId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 校验是否有单据设计权限
        /// </summary>
        public static bool ValidateUserPermission(Context ctx, string templateId)
        {
            IWorkflowTemplateService service = ServiceFactory.GetWorkflowTemplateService(ctx);
            try
            {
                // templateId is the only input besides the Context. The current user is taken from
                // ctx by the service.
                return service.ValidateUserPermission(ctx, templateId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 获取模板审批状态
        /// </summary>
        public static TemplateStatus GetTemplateStatus(Context ctx, string templateId)
        {
            IWorkflowTemplateService service = ServiceFactory.GetWorkflowTemplateService(ctx);
            try
            {
                // The TemplateStatus value is returned as the service gives it, without mapping.
                return service.GetTemplateStatus(ctx, templateId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion
    }
}
