/*
 * Gives callers static entry points to the workflow model service for definitions, their versions,
 * publishing, templates built on them, print-ready process lists and work handover. Each method
 * asks ServiceFactory for an IWorkflowModelService for the given Context, calls the service method
 * of the same name with its arguments unchanged, and closes the service in a finally block whether
 * that call returns or throws. No state is kept between calls, so the methods need no particular
 * order, and each call does its own get and close.
 */
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Workflow.Authoring;
using Kingdee.BOS.Workflow.Contracts;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Models.NotePrint;
using Kingdee.BOS.Workflow.Models.Template;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.ServiceHelper
{
    /// <summary>
    /// Static and without fields, so nothing carries over from one call to the next. The Context
    /// picks the service and is also passed on to it, usually as the first argument.
    /// </summary>
    public static class WorkflowModelServiceHelper
    {
        #region IWorkflowModelService

        /// <summary>
        /// 工作移交: hands the participants over and records the log.
        /// </summary>
        public static void WorkTransfer(Context ctx, Kingdee.BOS.Workflow.Models.WorkTransferLog workTransferLog)
        {
            // The service is fetched before the try, so if the factory throws there is nothing to
            // close and the finally block is never entered.
            IWorkflowModelService service = ServiceFactory.GetWorkflowModelService(ctx);
            try
            {
                // Returns nothing, so a caller learns of a failed handover only through an
                // exception, which still passes through the finally block below.
                service.WorkTransfer(ctx, workTransferLog);
            }
            finally
            {
                // CloseService runs on success and on failure. Without the try/finally, every
                // transfer that threw would leave its service open.
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 发起人移交: hands the started process instances over and records the log.
        /// </summary>
        public static void WorkTransferOriginator(Context ctx, Kingdee.BOS.Workflow.Models.WorkTransferLog workTransferLog)
        {
            IWorkflowModelService service = ServiceFactory.GetWorkflowModelService(ctx);
            try
            {
                // Same shape as WorkTransfer but calls WorkTransferOriginator. Both take the same
                // WorkTransferLog type, so the caller picks the kind of handover by which helper
                // it calls, not by what is in the log.
                service.WorkTransferOriginator(ctx, workTransferLog);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        
        /// <summary>
        /// 保存流程模型
        /// </summary>
        /// <param name="ctx">上下文</param>
        public static string SaveWorkflowModel(Context ctx, WorkflowModel wfModel)
        {
            IWorkflowModelService service = ServiceFactory.GetWorkflowModelService(ctx);
            try
            {
                // The return inside the try is evaluated before the finally block runs, so the
                // service's string is already in hand when CloseService is called.
                return service.SaveWorkflowModel(ctx, wfModel);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 保存流程模型的一个字符串
        /// </summary>
        public static string SaveWorkflowModelBase64(Context ctx, WorkflowModel wfModel)
        {
            IWorkflowModelService service = ServiceFactory.GetWorkflowModelService(ctx);
            try
            {
                // Takes the same WorkflowModel as SaveWorkflowModel but maps to a separate service
                // method. Which string comes back is decided by the service, not here.
                return service.SaveWorkflowModelBase64(ctx, wfModel);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 保存流程模型
        /// </summary>
        public static string SaveWorkflowModel(Context ctx, DynamicObject wfModel)
        {
            IWorkflowModelService service = ServiceFactory.GetWorkflowModelService(ctx);
            try
            {
                // Overload for a model held as a DynamicObject rather than a WorkflowModel. C#
                // chooses between the two SaveWorkflowModel overloads by the static type of
                // wfModel.
                return service.SaveWorkflowModel(ctx, wfModel);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 根据流程模型标识返回流程模型实体
        /// </summary>
        public static WorkflowModel GetWorkflowModelById(Context ctx, string wfModelId)
        {
            IWorkflowModelService service = ServiceFactory.GetWorkflowModelService(ctx);
            try
            {
                // A missing model gives null (005 ProcTemplateManagePlugIn takes the model itself).
                return service.GetWorkflowModelById(ctx, wfModelId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 返回一个任意实例化的流程模型
        /// </summary>
        public static object GetDummyWorkflowModel(Context ctx, string wfModelId, string versionId)
        {
            IWorkflowModelService service = ServiceFactory.GetWorkflowModelService(ctx);
            try
            {
                // Unlike the other helpers, this one does not return the service's WorkflowModel.
                // It reads DataEntity from it and returns that as object, so callers must cast.
                // The property is read inside the try, before the service is closed.
                WorkflowModel model = service.GetDummyWorkflowModel(ctx, wfModelId, versionId);
                return model.DataEntity;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 获取特定版本的流程定义
        /// </summary>
        public static DynamicObject GetWorkflowModelByVersion(Context ctx, string versionId)
        {
            IWorkflowModelService service = ServiceFactory.GetWorkflowModelService(ctx);
            try
            {
                // Looks up by version id alone and returns a DynamicObject, while
                // GetWorkflowModelById takes a model id and returns a WorkflowModel.
                return service.GetWorkflowModelByVersion(ctx, versionId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 发布流程
        /// </summary>
        public static string Publish(Context ctx, WorkflowModel model, WorkflowModelVersion version, bool setAsDefault, ValidationStream stream)
        {
            IWorkflowModelService service = ServiceFactory.GetWorkflowModelService(ctx);
            try
            {
                // setAsDefault and the validation stream go through unchanged. This helper adds no
                // checks of its own before publishing.
                return service.Publish(ctx, model, version, setAsDefault, stream);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 根据定义版本获取流程定义实体
        /// </summary>
        public static Process GetProcessByVersionId(Context ctx, string versionId)
        {
            IWorkflowModelService service = ServiceFactory.GetWorkflowModelService(ctx);
            try
            {
                // Reaches the Process element from a version id. GetProcessByProcInstId at the end
                // of the class reaches one from a process instance instead.
                return service.GetProcessByVersionId(ctx, versionId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 根据模型ID获取模型
        /// </summary>
        public static WorkflowModel GetModelById(Context ctx, string workflowModelId)
        {
            IWorkflowModelService service = ServiceFactory.GetWorkflowModelService(ctx);
            try
            {
                // A second lookup by model id alongside GetWorkflowModelById. Both return
                // WorkflowModel, but each maps to its own service method, and this helper does not
                // merge them.
                return service.GetModelById(ctx, workflowModelId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 检验提交Code是否存在
        /// </summary>
        public static bool CheckTheCodeIsExist(Context ctx, string code, string id)
        {
            IWorkflowModelService service = ServiceFactory.GetWorkflowModelService(ctx);
            try
            {
                // Both code and id are forwarded as strings. No trimming or empty check is done
                // here.
                return service.CheckTheCodeIsExist(ctx, code, id);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 设置某定义为的默认版本，把除此版本外的版本设置为非当前
        /// 并把定义的数据更改为定义版本对应的数据
        /// </summary>
        public static void SetDefaultVersion(Context ctx, string procDefId, string defaultVersionId)
        {
            IWorkflowModelService service = ServiceFactory.GetWorkflowModelService(ctx);
            try
            {
                // Both ids are passed on unchecked. Any check that defaultVersionId belongs to
                // procDefId, and the copying of version data into the definition, is done by the
                // service.
                service.SetDefaultVersion(ctx, procDefId, defaultVersionId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 版本状态变更
        /// </summary>
        public static void VersionStatusChange(Context ctx, string versionId, int status)
        {
            IWorkflowModelService service = ServiceFactory.GetWorkflowModelService(ctx);
            try
            {
                // status is a raw int forwarded as given. Its allowed values are set by the
                // service, not here.
                service.VersionStatusChange(ctx, versionId, status);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 批量版本状态变更
        /// </summary>
        public static void VersionsStatusChange(Context ctx, string[] versionIds, int status)
        {
            IWorkflowModelService service = ServiceFactory.GetWorkflowModelService(ctx);
            try
            {
                // Batch form of VersionStatusChange: one service instance handles all ids, and the
                // single status is passed once for the whole array.
                service.VersionsStatusChange(ctx, versionIds, status);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 取某定义的当前并有效的的版本
        /// </summary>
        public static string GetDefaultVersion(Context ctx, string procDefId)
        {
            IWorkflowModelService service = ServiceFactory.GetWorkflowModelService(ctx);
            try
            {
                // Returns the version id as a string. No lookup by procDefId is done here.
                return service.GetDefaultVersion(ctx, procDefId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 取某定义的最后的版本序号
        /// </summary>
        public static string GetVersionSerialNumber(Context ctx, string procDefId)
        {
            IWorkflowModelService service = ServiceFactory.GetWorkflowModelService(ctx);
            try
            {
                // The serial number comes back as a string, not a number, so callers that compare
                // or increment it must parse it.
                return service.GetVersionSerialNumber(ctx, procDefId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 根据版本Id取版本列表
        /// </summary>
        public static DynamicObjectCollection GetVersions(List<string> verList, Context ctx)
        {
            IWorkflowModelService service = ServiceFactory.GetWorkflowModelService(ctx);
            try
            {
                // The list comes first and the Context last, unlike most methods in this class.
                // This order mirrors the service method.
                return service.GetVersions(verList, ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 验证某版本是否已被模板引用，如果已被引用则返回True;否则返回False
        /// </summary>
        public static bool VerifyVersionByTemplate(Context ctx, string versionId)
        {
            IWorkflowModelService service = ServiceFactory.GetWorkflowModelService(ctx);
            try
            {
                return service.VerifyVersionByTemplate(ctx, versionId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 验证版本名称是否重复，如果重复返回True,否则返回False
        /// </summary>
        public static bool VerifyVersionName(Context ctx, string wfModelId, string versionName)
        {
            IWorkflowModelService service = ServiceFactory.GetWorkflowModelService(ctx);
            try
            {
                // wfModelId scopes the name check. The same name under another model is judged by
                // the service.
                return service.VerifyVersionName(ctx, wfModelId, versionName);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据流程定义取模板
        /// </summary>
        public static DynamicObjectCollection GetTempalteProc(Context ctx, IEnumerable<object> modelIds)
        {
            IWorkflowModelService service = ServiceFactory.GetWorkflowModelService(ctx);
            try
            {
                // modelIds is an IEnumerable<object> handed over without conversion or
                // materialisation, so if it is enumerated, the service does it.
                return service.GetTempalteProc(ctx, modelIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 发布并创建流程模板
        /// </summary>
        public static string PublishAndCreateTemplate(Context ctx, WorkflowModel model, WorkflowModelVersion version, WorkFlowTemplateModel templateModel, bool setAsDefault, ValidationStream stream)
        {
            IWorkflowModelService service = ServiceFactory.GetWorkflowModelService(ctx);
            try
            {
                // One service call in place of Publish followed by a separate template call. The
                // template model travels with the same setAsDefault flag and validation stream.
                return service.PublishAndCreateTemplate(ctx, model, version, templateModel, setAsDefault, stream);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取所有系统模型实体
        /// </summary>
        public static DynamicObjectCollection GetWorkflowModels(Context ctx)
        {
            IWorkflowModelService service = ServiceFactory.GetWorkflowModelService(ctx);
            try
            {
                // Takes only the Context, and the whole set of models comes back in one
                // collection.
                return service.GetWorkflowModels(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 根据流程定义取版本列表
        /// </summary>
        public static DynamicObjectCollection GetVerByProcDef(Context ctx, string procDefId)
        {
            IWorkflowModelService service = ServiceFactory.GetWorkflowModelService(ctx);
            try
            {
                // Lists versions by definition id. GetVersions above lists them by a set of
                // version ids instead.
                return service.GetVerByProcDef(ctx, procDefId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取可套打的流程定义模板结果集
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">单据列表Id</param>
        /// <returns>可套打流程定义列表</returns>
        public static List<NotePrintProcess> GetNotePrintProcessList(Context ctx, string formId)
        {
            var service = ServiceFactory.GetWorkflowModelService(ctx);
            try
            {
                // The list is held in a local and returned as is. Nothing is filtered or copied
                // here.
                var resultList = service.GetNotePrintProcessList(ctx, formId);
                return resultList;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 升级流程版本
        /// </summary>
        /// <param name="ctx">登录上下文</param>
        /// <param name="templateDetailIds">流程明细id列表</param>
        /// <param name="newVersionId">版本id</param>
        /// <returns>升级成功的记录数</returns>
        public static int UpgradeVersion(Context ctx, IEnumerable<long> templateDetailIds, string newVersionId)
        {
            var service = ServiceFactory.GetWorkflowModelService(ctx);
            try
            {
                // The int is the count of upgraded records as the service reports it. An empty
                // templateDetailIds sequence is forwarded without a check, so the result then
                // depends on the service.
                var result = service.UpgradeVersion(ctx, templateDetailIds, newVersionId);
                return result;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 校验管控值是否为当前登录账户
        /// </summary>
        /// <param name="ctx">登录上下文</param>
        /// <param name="ntcObject">管控值</param>
        /// <returns>是否当前登录账户</returns>
        public static bool IsNetworkCtrlEqualCurrentUser(Context ctx, NetworkCtrlObject ntcObject)
        {
            var service = ServiceFactory.GetWorkflowModelService(ctx);
            try
            {
                // The NetworkCtrlObject goes to the service, which compares it with the user in
                // ctx. The helper only relays the bool.
                return service.IsNetworkCtrlEqualCurrentUser(ctx, ntcObject);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取可套打的流程定义模板结果集
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formIdList">单据标识字符串列表</param>
        /// <returns>可套打流程定义列表</returns>
        public static List<NotePrintProcess> GetNotePrintProcessListByIdList(Context ctx, List<string> formIdList)
        {
            var service = ServiceFactory.GetWorkflowModelService(ctx);
            try
            {
                // List form of GetNotePrintProcessList: many form ids in one service call, with
                // one merged list back.
                var resultList = service.GetNotePrintProcessListByIdList(ctx, formIdList);
                return resultList;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 通过继承型套打通用方法传入的单据列表标识字符串与数据包集合获取可套打流程定义结果集
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="processInfoList">单据列表标识与定义明细id集合</param>
        /// <returns>可套打流程定义结果集</returns>
        public static List<NotePrintProcess> GetProcessListByProcessInfo(Context ctx, List<NotePrintProcessInfo> processInfoList)
        {
            var service = ServiceFactory.GetWorkflowModelService(ctx);
            try
            {
                // Takes NotePrintProcessInfo entries instead of bare form ids, so the service can
                // narrow the result beyond what GetNotePrintProcessListByIdList can.
                var resultList = service.GetProcessListByProcessInfo(ctx, processInfoList);
                return resultList;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        /// <summary>流程实例所用的流程图（无：null）</summary>
        public static Kingdee.BOS.Workflow.Elements.Process GetProcessByProcInstId(Context ctx, string procInstId)
        {
            IWorkflowModelService service = ServiceFactory.GetWorkflowModelService(ctx);
            try
            {
                // Sits outside the region but uses the same model service and the same get, call
                // and close pattern. Per its summary, an instance with no process gives null,
                // which this helper returns unchanged.
                return service.GetProcessByProcInstId(ctx, procInstId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
