using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.Contracts.PLN
{
    /// <summary>
    /// 计划订单拆分服务
    /// </summary>
    public interface ISplitService
    {
        /// <summary>
        /// 计划订单生成拆单数据模型
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="planOrderItem">计划订单FPlanOrderFItem数据包</param>
        /// <returns>计划订单拆单数据模型</returns>
        DynamicObject BuildSplitDataModel(Context ctx, DynamicObject planOrderItem);

        /// <summary>
        /// 拆单核心处理
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="pkId">计划订单内码</param>
        /// <param name="splitEntrys">拆单录录界面录入数据包</param>
        /// <returns>操作结果</returns>
        IOperationResult SplitAction(Context ctx, long pkId, DynamicObjectCollection splitEntrys);
    }
}
