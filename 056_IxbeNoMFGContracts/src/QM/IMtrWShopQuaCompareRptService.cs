using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using IxbeNo.Core.MFG.QM.ParamOption;

namespace IxbeNo.MFG.Contracts.QM
{

    /// <summary>
    /// 车间物料质量统计表
    /// </summary>
    public interface IMtrWShopQuaCompareRptService
    {
        /// <summary>
        /// 车间物料质量统计表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="wShopQueryOption">车间物料质量统计表查询option</param>
        /// <param name="taskId">任务记录id</param>
        IOperationResult GetEntityData(Context ctx, WShopQueryOption wShopQueryOption, string taskId);
    }
}
