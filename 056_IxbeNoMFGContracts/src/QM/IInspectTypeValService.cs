using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.Contracts.QM
{

    /// <summary>
    /// 检验方式价值变更服务
    /// </summary>
    public interface IInspectTypeValService
    {
        /// <summary>
        /// 生产报告单检验方式检验
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns></returns>
        IOperationResult GetAllMoRptsFitConditions(Context ctx);

        /// <summary>
        /// 采购订单校验
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns></returns>
        IOperationResult GetAllReceiveBillFitConditions(Context ctx);
        /// <summary>
        /// 获取对应的记录集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="newValue">是否带出样本检验类型的数据</param>
        /// <returns></returns>
        DynamicObjectCollection GetAllReceiveBillValidate(Context ctx, bool newValue);
    }
}
