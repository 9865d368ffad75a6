using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using Kingdee.BOS.Workflow.Contracts;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.Template;
using Kingdee.BOS.Workflow.Models.Template.Config;
using OperateOption = Kingdee.BOS.Orm.OperateOption;

namespace Kingdee.BOS.Workflow.Contracts
{
    /// <summary>
    /// WCF contract for process templates, per-version node configuration, drafts and template
    /// deletion checks. Unlike the other contracts, many operations here take the context as the
    /// last parameter, so argument order has to be checked per method. CheckId, CheckIds and
    /// CheckTemplateOprLegal take the operation result by ref. WCF sends ref arguments back to the
    /// caller, so validation messages added on the server come back in that same object. CheckIds
    /// returns only the ids that passed. A template detail id ties one process version to one node,
    /// which is why GetVerConfigModel and GetActivityControl need both the detail id and the
    /// version id.
    /// </summary>
    [ServiceContract]
    [RpcServiceError]
    public interface IWorkflowTemplateService
    {
        #region 流程参与配置

        /// <summary>
        /// 获取表单匹配流程模板
        /// </summary>
        /// <param name="formID">表单标识</param>
        /// <param name="KeyValueList">表单关键字键值对列表</param>
        /// <param name="ctx">上下文</param>
        /// <returns>表单匹配的流程模板实例</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<FindPrcResult> GetPrcListByFormID(string formID, string[] KeyValueList, Context ctx);

        /// <summary>
        /// 获取流程取值结构列表
        /// </summary>
        /// <param name="formID">表单ID</param>
        /// <param name="KeyValueList">辅助属性关键字</param>
        /// <param name="ctx"></param>
        /// <param name="option">参数</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<FindPrcResult> GetPrcListByFormID(string formID, string[] KeyValueList, Context ctx, OperateOption option);

        /// <summary>
        /// 获取流程取值结构
        /// </summary>
        /// <param name="formID">表单ID</param>
        /// <param name="obj">数据对象</param>
        /// <param name="ctx">上下文</param>
        /// <returns>流程取值结构</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        FindPrcResult GetPrcByObject(string formID, DynamicObject obj, Context ctx);


        /// <summary>
        /// 获取一个流程配置模型
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        WorkFlowTemplateVersionModel GetVerConfigModel(long tmpDetailId, string verId, Context ctx);

        /// <summary>
        /// 输入流程任务ID 是的该审批节点配置信息
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Kingdee.BOS.Workflow.Models.ActivityConfig GetActivityConfigByAssignId(Context ctx, string assignId);

        /// <summary>
        /// 保存一个流程配置模型
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        WorkFlowTemplateVersionModel SaveVerConfigModel(WorkFlowTemplateVersionModel model, Context ctx);

        /// <summary>
        /// 获取草稿状态聚合控制
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ElementControlCollection GetDraffStatueControl(long templateId, Context ctx);

        /// <summary>
        /// 获取环节聚合控制
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ElementControlCollection GetActivityControl(long templateDetailId, string verId, string activityId, Context ctx);

        /// <summary>
        /// 任务ID获取聚合控制配置
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ElementControlCollection GetActivityControlByAssignId(Context ctx, string assignId);
        #endregion

        /// <summary>
        /// 删除草稿箱内容
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void DeleteDraft(object pkValue, string templateId, Context ctx);

        /// <summary>
        /// 给对应草稿箱添加草稿
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult AddDraft(DynamicObject[] draftObjs, DynamicObject dataObj, BusinessInfo businessInfo, int saveType, Context ctx);

        /// <summary>
        /// 通过模板明细的ID来判断是否有流程模板的流程结点实例存在
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="detailId">模板明细的id(一种流程版本对应一环节对应唯一的id)</param>
        /// <returns>如果有流程存在返回true,反之返回false</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool CheckRuningProcInst(Context ctx, int detailId);

        /// <summary>
        /// 根据Id删除流程模板
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="Ids">流程模板Ids</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void DeleteTemplate(object[] Ids, Context ctx);

        /// <summary>
        /// 获取节点配置ID集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tmpIds">流程模板ID集合</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetProcInstTemplateIds(Context ctx, long[] tmpIds);

        /// <summary>
        /// 删除节点配置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ids">流程模板配置ids</param>     
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void DeleteActivityConfig(object[] ids, Context ctx);

        /// <summary>
        /// 检查单个流程模板Id
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="Id"></param>
        /// <param name="operationNumber"></param>
        /// <param name="result"></param>
        /// <returns>是否验证成功</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool CheckId(Context ctx, object Id, string operationNumber, ref IOperationResult result);

        /// <summary>
        /// 检查多个流程模板Id
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ids"></param>
        /// <param name="operationNumber"></param>
        /// <param name="result"></param>
        /// <returns>验证通过的Ids</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        object[] CheckIds(Context ctx, object[] ids, string operationNumber, ref IOperationResult result);

        /// <summary>
        /// 检查流程管理员是否存在
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="TmpID"></param>
        /// <param name="userId"></param>
        /// <param name="orgId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool CheckFaverExist(Context ctx, long TmpID, long userId, long orgId);

        /// <summary>
        /// 检查流程模板删除的合法性
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="obj"></param>
        /// <param name="Id"></param>
        /// <param name="result">验证失败信息添加到该IOpertionResult中</param>
        /// <returns>是否验证成功</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool CheckTemplateOprLegal(Context ctx, DynamicObject obj, object Id, ref IOperationResult result);

        /// <summary>
        /// 检查流程模板版本是否存在
        /// </summary>
        /// <param name="tmpId"></param>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool CheckTemplateVersion(Context ctx, string tmpId);

        /// <summary>
        /// 流程模板编码是否重复
        /// </summary>
        /// <param name="number"></param>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool CheckTempNumberRepeat(Context ctx, string number);

        /// <summary>
        /// 获取包含即时参与者的模板流程取值结构对象
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formID"></param>
        /// <param name="obj"></param>
        /// <param name="templateId">要取值的模板ID</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        FindPrcResult GetPrcByObjectAndTemplateId(Context ctx, string formID, DynamicObject obj, string templateId);

        /// <summary>
        /// 验证用户是否有更新模板的权限
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="templateId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool ValidateUserPermission(Context ctx, string templateId);

        /// <summary>
        /// 获取本单模板状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="templateId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Models.EnumStatus.TemplateStatus GetTemplateStatus(Context ctx, string templateId);
    }
}
