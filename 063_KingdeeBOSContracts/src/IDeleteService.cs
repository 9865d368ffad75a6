using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System.ServiceModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts
{
	/// <summary>
	/// 通用删除服务
	/// </summary>
    public interface IDeleteService : IOperationService
    {
        /// <summary>
        /// 通过标识字段集合删除指定的数据包
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="Ids"></param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void Delete(Context ctx, object[] Ids, DynamicObjectType dynamicObjectType);
    
        
        /// <summary>
        /// 通过标识字段集合删除指定的数据包
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="info"></param>
        /// <param name="Ids"></param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        IOperationResult Delete(Context ctx, BusinessInfo info, object[] Ids, OperateOption option = null, string operationNumber = "");


        /// <summary>
        /// 通过标识字段集合删除指定的数据包
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formid"></param>
        /// <param name="Ids"></param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        IOperationResult Delete(Context ctx, string formid, object[] Ids, OperateOption option = null, string operationNumber = "");
        
        /// <summary>
        /// 删除表单中子单据体内的若干行（仅删除行）
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="info">业务对象</param>
        /// <param name="groupId">子单据体属性名</param>
        /// <param name="Ids">子单据体主键集合</param>
        /// <returns>操作结果集合</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        OperateResultCollection DeleteFormGroup(Context ctx, BusinessInfo info, string groupId, object[] Ids);

        /// <summary>
        /// 递归删除表单中子单据体内的若干行（仅删除行）
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="info">业务对象</param>
        /// <param name="groupId">子单据体属性名</param>
        /// <param name="id">子单据体主键</param>
        /// <returns>操作结果集合</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        OperateResultCollection DeleteFormGroupRecursive(Context ctx, BusinessInfo info, string groupId, object id);
    }
}
