/*
 * Declares a remote service contract for inspection schemes: two operations receive an array of
 * scheme data objects and return nothing, and one returns a collection; each operation declares
 * ServiceFault as its fault type.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using System.ServiceModel;
namespace IxbeNo.MFG.Contracts.QM
{

    /// <summary>
    /// 检验方案组合对应的服务
    /// </summary>
	public interface IQCSchemeService
    {
        /// <summary>
        /// 设置组合关键字
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="qcsDatas">检验方案集合</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SetCombineKey(Context ctx, DynamicObject[] qcsDatas);

        /// <summary>
        /// 设置组合值
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="qcsDatas">检验方案集合</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SetCombineVal(Context ctx, DynamicObject[] qcsDatas);
        /// <summary>
        /// Unlike the two setters above, this operation receives only the context, with no ids or
        /// scheme objects to narrow it.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetQcSchemeMaterialInfo(Context ctx);
    }
}
