using System;
using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using Kingdee.BOS.Workflow.Authoring;
using Kingdee.BOS.Workflow.Contracts;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Models.Template;

namespace Kingdee.BOS.Workflow.Contracts
{
    /// <summary>
    /// WCF contract for workflow models and their versions: saving, publishing, default-version
    /// selection, status changes and lookups. Every operation declares ServiceFault, so server
    /// errors reach the client as that typed fault. Members count as remote operations only when
    /// marked OperationContract, so UpgradeVersion is part of the interface but is not exposed by
    /// this contract. Most operations take the context first, but GetVersions takes it last, so
    /// callers must match that order. A model owns several versions and at most one is the default:
    /// SetDefaultVersion and GetDefaultVersion work on a process definition id, while
    /// VersionStatusChange takes a raw int status. PublishAndCreateTemplate takes the same inputs
    /// as Publish plus a template model. Several lookups return DynamicObjectCollection, whose
    /// fields are not fixed by this contract.
    /// </summary>
    [ServiceContract]
    [RpcServiceError]
    public interface IWorkflowModelService
    {
        #region 保存

        /// <summary>
        /// 保存工作流模型
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="wfModel">工作流模型</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string SaveWorkflowModel(Context ctx, WorkflowModel wfModel);

        /// <summary>
        /// 保存工作流模型
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="wfModel">工作流模型</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string SaveWorkflowModelBase64(Context ctx, WorkflowModel wfModel);

        /// <summary>
        /// 保存工作流模型
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="wfModel">工作流模型</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string SaveWorkflowModel(Context ctx, DynamicObject wfModel);

        #endregion

        /// <summary>
        /// 根据模型标识获取工作流模型
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="wfModelId">模型Id</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        WorkflowModel GetWorkflowModelById(Context ctx, string wfModelId);

        /// <summary>
        /// 发布工作流
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="model">模型对象</param>
        /// <param name="version">版本对象</param>
        /// <param name="setAsDefault">设置为默认版本</param>
        /// <param name="stream">校验字符</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string Publish(Context ctx, WorkflowModel model, WorkflowModelVersion version, bool setAsDefault,
                       ValidationStream stream);

        /// <summary>
        /// 通过版本Id获取流程模型
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="versionId">版本Id</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Process GetProcessByVersionId(Context ctx, string versionId);

        /// <summary>
        /// 根据工作流模型Id获取工作流模型
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="workflowModelId">模型ID</param>
        /// <returns>流程模型</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        WorkflowModel GetModelById(Context ctx, string workflowModelId);

        /// <summary>
        /// 检查编码是否存在
        /// </summary>
        /// <param name="code"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool CheckTheCodeIsExist(Context ctx, string code, string id);

        /// <summary>
        /// 设置默认的模型版本
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="procDefId">流程模型Id</param>
        /// <param name="defaultVersionId">版本Id</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SetDefaultVersion(Context ctx, string procDefId, string defaultVersionId);

        /// <summary>
        /// 版本状态变更
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="versionId">版本ID</param>
        /// <param name="status">状态</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void VersionStatusChange(Context ctx, string versionId, int status);

        /// <summary>
        /// 版本批量状态变更
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="versionIds">版本ID</param>
        /// <param name="status">状态</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void VersionsStatusChange(Context ctx, string[] versionIds, int status);

        /// <summary>
        /// 获取流程模型的默认版本ID
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="procDefId">流程模型ID</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetDefaultVersion(Context ctx, string procDefId);

        /// <summary>
        /// 获取流程定义的序列号
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="procDefId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetVersionSerialNumber(Context ctx, string procDefId);

        /// <summary>
        /// 获取标准工作流模型
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="wfModelId"></param>
        /// <param name="versionId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        WorkflowModel GetDummyWorkflowModel(Context ctx, string wfModelId, string versionId);

        /// <summary>
        /// 根据版本ID获取流程模型
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="versionId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject GetWorkflowModelByVersion(Context ctx, string versionId);

        /// <summary>
        /// 获取版本ById
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="versionId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        WorkflowModelVersion GetVersionById(Context ctx, string versionId);

        /// <summary>
        /// Hands the participants of a process definition from the log's old user to its new user
        /// (the new definition XML is in the log) and records the log.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WorkTransfer(Context ctx, Kingdee.BOS.Workflow.Models.WorkTransferLog workTransferLog);

        /// <summary>
        /// Hands the running process instances started by the log's old user to its new user and
        /// records the log.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WorkTransferOriginator(Context ctx, Kingdee.BOS.Workflow.Models.WorkTransferLog workTransferLog);

        /// <summary>
        /// 通过版本ID获取集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="verList">版本列表</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetVersions(List<string> verList, Context ctx);

        /// <summary>
        /// 验证这个版本是否被模板引用
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="versionId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool VerifyVersionByTemplate(Context ctx, string versionId);

        /// <summary>
        /// 验证所有版本中是否有相同的names的数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="wfModelId">wfmodelid</param>
        /// <param name="versionName"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool VerifyVersionName(Context ctx, string wfModelId, string versionName);

        /// <summary>
        /// 通过id集合返回包含流程模型id、标识、版本名称及其相关信息的集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="modelIds">流程模型的id集合</param>
        /// <returns>含有模型id、标识、版本名称及其相关信息的集合</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetTempalteProc(Context ctx, IEnumerable<Object> modelIds);

        /// <summary>
        /// 发布工作流
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="model">模型对象</param>
        /// <param name="version">版本对象</param>
        /// <param name="templateModel">模板对象</param>
        /// <param name="setAsDefault">设置为默认版本</param>
        /// <param name="stream">校验字符</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string PublishAndCreateTemplate(Context ctx, WorkflowModel model, WorkflowModelVersion version, WorkFlowTemplateModel templateModel, bool setAsDefault,
                                        ValidationStream stream);

        /// <summary>
        /// 升级流程版本
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="templateDetailIds">流程模板的版本信息表的Id集合</param>
        /// <param name="newVersionId">新的流程版本的Id</param>
        /// <returns></returns>
        int UpgradeVersion(Context ctx, IEnumerable<long> templateDetailIds, string newVersionId);

        /// <summary>
        /// 获取流程模型对象集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns>流程模型对象集合</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetWorkflowModels(Context ctx);

        /// <summary>
        /// 根据流程定义获取流程版本
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="procDefId">流程定义Id</param>
        /// <returns>流程版本</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetVerByProcDef(Context ctx, string procDefId);

        /// <summary>
        /// 通过BOSId获取有关联审批流程的单据集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId">表单ID</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<NotePrintProcess> GetNotePrintProcessList(Context ctx, string formId);

        /// <summary>
        /// 判断NetworkCtrlObject是否与当前用户ID和locationId相同
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="ntcObject">websocket消息对应的数据对象</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool IsNetworkCtrlEqualCurrentUser(Context ctx, Kingdee.BOS.Core.NetworkCtrl.NetworkCtrlObject ntcObject);

        /// <summary>
        /// 通过关联流程的ID获取流程定义ID
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ids"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetConfigProcDefIds(Context ctx, string[] ids);

        /// <summary>
        /// 通过流程属性id获取版本所需信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="procDefIds"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetVersionIds(Context ctx, string[] procDefIds);

        /// <summary>
        /// 通过TmpID集合获取存在的流程SchemeId
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ids">TmpID集合</param>
        /// <returns>存在的流程SchemeId</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetProcInstProcDefIds(Context ctx, string[] ids);

        /// <summary>
        /// 通过formIdList集合获取存在的流程
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formIdList">BosIdList集合</param>
        /// <returns>存在的流程</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<NotePrintProcess> GetNotePrintProcessListByIdList(Context ctx, List<string> formIdList);

        /// <summary>
        /// 批量获取审批流程
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="processInfoList"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<NotePrintProcess> GetProcessListByProcessInfo(Context ctx, List<Models.NotePrint.NotePrintProcessInfo> processInfoList);

        /// <summary>流程实例所用的流程图（无：null）</summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        Kingdee.BOS.Workflow.Elements.Process GetProcessByProcInstId(Context ctx, string procInstId);
    }
}
