using System.ServiceModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;

namespace IxbeNo.MFG.Contracts.SFC
{
    /// <summary>
    /// 报工单各类型数量策略工厂
    /// </summary>
    public interface IOptRptQtyCalcFactoryService
    {
        /// <summary>
        /// 创建报工单数量策略
        /// </summary>
        /// <param name="operPlanInfo"></param>
        /// <param name="row"></param>
        /// <param name="checkQty"></param>
        /// <param name="isCheckFailSave"></param>
        /// <param name="billTypePara"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOptRptQtyCalcStrategyService CreateStrategy(DynamicObject operPlanInfo, DynamicObject row,ref bool checkQty, ref bool isCheckFailSave, DynamicObject billTypePara);
    }
}
