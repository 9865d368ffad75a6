using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using System.ServiceModel;

namespace IxbeNo.MFG.Contracts.SFC
{
    /// <summary>
    /// 现场在制接口
    /// </summary>
    public interface ISiteWipService
    {
        /// <summary>
        /// 更新现场在制
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="returnMtrlDataEntitys"></param>
        /// <param name="operDirection">操作方向  1 -> 增加 -1 -> 减少</param>
 
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void UpdateSiteWIPBill(Context ctx, DynamicObject[] returnMtrlDataEntitys, int operDirection);

        /// <summary>
        /// 根据计划连接更新现场在制
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="linkDataObjs"></param>
        /// <param name="operDirection">操作方向  1 -> 增加 -1 -> 减少</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void UpdateSiteWIPBillByLink(Context ctx, DynamicObject[] linkDataObjs, int operDirection);

        /// <summary>
        /// 更新现场在制并回写投料单数量
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="feedMtrls"></param>
        /// <param name="operationNumber">工序号</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void UpdateSiteWIPBill4Feed(Context ctx, DynamicObject[] feedMtrls, string operationNumber);

        /// <summary>
        /// 更新现场在制并回写补料单数量
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="feedMtrls">产品</param>
        /// <param name="operationNumber">工序号</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void UpdateSiteWIPBill4Return(Context ctx, DynamicObject[] feedMtrls, string operationNumber);
    }
}
