using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.BusinessEntity.BusinessFlow;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.BusinessFlow.Extend;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
namespace Kingdee.BOS.Contracts
{
	/// <summary>
	/// WCF contract for business-flow definitions: saving and loading, version numbering, status,
	/// default versions and relation tables.
	/// </summary>
	[ServiceContract]
	public interface IBusinessFlowService
	{
		/// <summary>
		/// 保存流程
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="flow"></param>
		/// <returns></returns>
		[OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string SaveFlow(Context ctx, FlowElement flow);

		/// <summary>
		/// 加载流程
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="id"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
        FlowElement LoadFlow(Context ctx, string id);

		/// <summary>
		/// 加载历史版本
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="versionId"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
        FlowElement LoadVersionFlow(Context ctx, string versionId);

        /// <summary>
        /// 获取业务流程版本序号
        /// </summary>
        /// <param name="ctx">上下文对象</param>
        /// <param name="procDefId">业务流程Id</param>
        /// <returns>流程版本号：20160129-001</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetVersionSerialNumber(Context ctx, string procDefId);

        /// <summary>
        /// 校验指定的流程版本编号是否可用
        /// </summary>
        /// <param name="ctx">上下文对象</param>
        /// <param name="procDefId">业务流程Id</param>
        /// <param name="version">被检查的版本编号</param>
        /// <returns>如果可以，返回true</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool ValidateVersionNo(Context ctx, string procDefId, string version);

        /// <summary>
        /// 判断当前流程是否已被引用
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="procDefId">业务流程ID</param>
        /// <returns>若返回false，则未被引用</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool IsFlowUsed(Context ctx, string procDefId);
        /// <summary>
        /// 判断多条流程是否已被引用
        /// </summary>
        /// <param name="ctx">上下文对象</param>
        /// <param name="procDefIds">业务流程ids数组</param>
        /// <returns>被引用业务流程ID的数据集合</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetUsedFlowIds(Context ctx, string[] procDefIds);

        /// <summary>
        /// 转换工具验证UI：查询当前是否存在有效的业务流
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="bfModel"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string[] ValidateConvert(Context ctx, BusinessflowModel bfModel);

        /// <summary>
        /// 加载已发布的业务流程列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sourceFormId">源单标识</param>
        /// <param name="targetFormId">目的单标识</param>
        /// <returns>流程集合</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<FlowElement, List<LineElement>> LoadALinkToBFlows(Context ctx, string sourceFormId, string targetFormId);

        /// <summary>
        /// 获取当前单据的流程名称
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId">单据标识（源单标识）</param>
        /// <param name="billTypeId">单据类型标识</param>
        /// <param name="onlyDefault">是否只获取默认的流程</param>
        /// <returns>流程名称集合</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<string> GetBusinessFlow(Context ctx, string formId, string billTypeId, bool onlyDefault = false);

        /// <summary>
        /// 设置流程版本状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="versionIds">流程版本ID集合</param>
        /// <param name="status">0：反审核 1：注册 2：审核</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SetVersionsStatus(Context ctx, string[] versionIds, int status);
        
        /// <summary>
        /// 设置流程版本为默认版本
        /// </summary>
        /// <param name="ctx">上下文实体</param>
        /// <param name="procDefId">流程Id</param>
        /// <param name="versionId">版本Id</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SetDefaultVersion(Context ctx, string procDefId, string versionId);

        /// <summary>
        /// 加载流程版本元数据
        /// </summary>
        /// <param name="ctx">上下文实体</param>
        /// <param name="versionId">流程版本Id</param>
        /// <returns>流程版本元数据</returns>
        [FaultContract(typeof(ServiceFault))]
        BusinessFlowVersionMetadata LoadFlowVersionMetadata(Context ctx, string versionId);

        /// <summary>
        /// 根据单据标识和实体标识获取关系表定义
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId">单据标识</param>
        /// <param name="entityKey">实体标识</param>
        /// <returns>关系表定义</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        TableDefine LoadTableDefine(Context ctx, string formId, string entityKey);

        /// <summary>
        /// 根据数据库表名获取关系表定义
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tableNumber">数据库表名</param>
        /// <returns>关系表定义</returns>
        [OperationContract(Name = "LoadTableDefineByTableNumber")]
        [FaultContract(typeof(ServiceFault))]
        TableDefine LoadTableDefine(Context ctx, string tableNumber);

        /// <summary>
        /// 加入到常用业务流
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="publishEntryIds">已发布业务流Id</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool AddFavouriteBFlow(Context ctx, long[] publishEntryIds);
        /// <summary>
        /// 从常用业务流删除
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ids">已发布业务流Id</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool DelFavouriteBFlow(Context ctx, long[] ids);

        /// <summary>
        /// 查询流程版本的业务表单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="flowVersoionId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetFlowVersionEntryFormId(Context ctx, string flowVersoionId);

        /// <summary>
        /// 设置单据类型默认业务流
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rowPKId">行主键</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SetBillTypeDefaultFlow(Context ctx, string rowPKId);

        /// <summary>
        /// 获取与流程类型相关的业务流程图（已发布到单据菜单中的）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billTypeId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetBFPublishEntryByBillType(Context ctx, string billTypeId);

        #region 字符串为版本号适用于基础版、标准版，IOC大版本适用于旗舰版
        /// <summary>
        /// 保存流程
        /// </summary>
        /// <param name="ctx">上下文对象</param>
        /// <param name="model">流程模型</param>
        /// <returns>流程版本ID</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string SaveModel(Context ctx, BusinessflowModel model);

        /// <summary>
        /// Saves the model the same way as SaveModel but through a Base64 path. It returns the flow
        /// version id.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string SaveModelBase64(Context ctx, BusinessflowModel model);

        /// <summary>
        /// 按id查询流程数据
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        BusinessflowModel GetModelById(Context ctx, string modelId);

        /// <summary>
        /// 查询空的业务流模型
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="modelId">业务流程模型标识Id</param>
        /// <param name="versionId">业务流程版本标识Id</param>
        /// <returns>业务流程模型</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        BusinessflowModel GetDummyModel(Context ctx, string modelId, string versionId);

        /// <summary>
        /// 查询单据定义
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        TableDefine GetTabelDefineByFormId(Context ctx, string formId);

        /// <summary>
        /// 查询单据
        /// </summary>
        [OperationContract(Name = "LoadTableDefineAddForNotExist")]
        [FaultContract(typeof(ServiceFault))]
        TableDefine LoadTableDefine(Context ctx, string formId, string entityKey, bool addForNotExist);

        #endregion
    }
}
