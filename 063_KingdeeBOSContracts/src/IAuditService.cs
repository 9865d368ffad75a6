using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System.ServiceModel;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts
{
	/// <summary>
	/// 审核接口
	/// </summary>
	public interface IAuditService
	{

        /// <summary>
        /// 审核
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billInfo"></param>
        /// <param name="PKIds"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
		[OperationContract]
		IOperationResult Audit(Context ctx, BusinessInfo billInfo, object[] PKIds, OperateOption option);

        /// <summary>
        /// 反审核
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billInfo"></param>
        /// <param name="PKIds"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
		[OperationContract]
		IOperationResult UnAudit(Context ctx, BusinessInfo billInfo, object[] PKIds, OperateOption option);

        /// <summary>
        /// 审核操作
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billInfo"></param>
        /// <param name="dataEntities"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
		[OperationContract]
		IOperationResult Audit(Context ctx, BusinessInfo billInfo, DynamicObject[] dataEntities, OperateOption option);

        /// <summary>
        /// 反审核操作
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billInfo"></param>
        /// <param name="dataEntities"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
		[OperationContract]
		IOperationResult UnAudit(Context ctx, BusinessInfo billInfo, DynamicObject[] dataEntities, OperateOption option);

    }
}
