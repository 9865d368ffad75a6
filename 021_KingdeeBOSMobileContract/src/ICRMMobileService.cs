namespace Kingdee.BOS.Mobile.Contract
{
    using global::Kingdee.BOS.BusinessEntity.Mobile;
    using global::Kingdee.BOS.Core.DynamicForm;
	using global::Kingdee.BOS.Core.Permission;
	using global::Kingdee.BOS.Core.Report;
	using global::Kingdee.BOS.Log;
    using global::Kingdee.BOS.Orm;
	using global::Kingdee.BOS.Orm.DataEntity;
	using global::Kingdee.BOS.Rpc;
	using global::Kingdee.BOS.Util;
    using System.ServiceModel;

    /// <summary>
    /// CRM活动服务接口
    /// </summary>
    [ServiceContract]
    [RpcServiceError]
    public interface ICRMMobileService
    {
        /// <summary>
        /// 保存CRM活动
        /// </summary>
        /// <param name="ctx">上下文</param>	
        /// <param name="activity">活动</param>
        /// <returns>结果</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult SaveCRMActivity(Context ctx, CRMActivityInfo activity);
    }
}
